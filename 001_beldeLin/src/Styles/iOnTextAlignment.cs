namespace beldeLin.Styles
{
    /// <summary>
    /// Only Left and Right exist; Left is 0 and is also the default.
    /// </summary>
    public enum iOnTextAlignment
    {
        Left = 0,
        Right = 1
    }
}
