namespace beldeLin.Styles
{
    /// <summary>
    /// Left is 0 and is also the default.
    /// </summary>
    public enum iOnTextAlignment
    {
        Left = 0,
        Right = 1,
        Center = 2,
        End = 3,
        Default = Left
    }
}
