namespace beldeLin.Styles
{
    /// <summary>
    /// Values start at 0 with no gaps.
    /// </summary>
    public enum LabelTypeViewStyle
    {
        TitleViewStyle = 0,
        HeaderViewStyle = 1,
        AnnotationViewStyle = 2,
        VersionViewStyle = 3,
        InfoViewStyle = 4
    }
}
