namespace beldeLin.Controls.Views
{
    /// <summary>
    /// Whether a view blocks the page beneath it. The kinds after NonModal name what a page pushed
    /// on the navigation stack is for; each is shown, and closed, as NonModal.
    /// </summary>
    public enum ModalType
    {
        Modal,
        NonModal,
        BackgroundOverlay = NonModal,
        Camera = NonModal,
        Feature = NonModal,
        FromMenu = NonModal,
        GeneralFeedback = NonModal,
        Page = NonModal,
        ProductAppResponse = NonModal,
        Rate = NonModal,
        Rating = NonModal
    }
}
