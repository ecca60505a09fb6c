namespace beldeLin.Styles
{
    /// <summary>
    /// Numeric values are set explicitly so any stored or mapped values keep their meaning when
    /// members are reordered.
    /// </summary>
    public enum LabelTypeStyle
    {
        TitlePopupUpStyle = 0,
        MessagePopupUpStyle = 1,
        TitleStyle = 2,
        TitleBoldStyle = 3,
        HeaderStyle = 4,
        HeaderErrorStyle = 5,
        AnnotationStyle = 6,
        AnnotationCenteredStyle = 7,
        VersionStyle = 8,
        VersionLightStyle = 9,
        InfoStyle = 10
    }
}
