namespace beldeLin.Controls.Views
{
    /// <summary>
    /// Whether a view blocks the page beneath it.
    /// </summary>
    public enum ModalType
    {
        Modal,
        NonModal,
        BackgroundOverlay,
        Camera,
        Feature,
        FromMenu,
        GeneralFeedback,
        Page,
        ProductAppResponse,
        Rate,
        Rating
    }
}
