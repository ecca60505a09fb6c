namespace beldeLin.Styles
{
    /// <summary>
    /// Off, Error and On each come in normal and small forms, in pairs from 0 to 5.
    /// </summary>
    public enum RadioButtonLabelTypeStyle
    {
        RadioButtonOffLabelStyle = 0,
        RadioButtonOffSmallLabelStyle = 1,
        RadioButtonErrorLabelStyle = 2,
        RadioButtonErrorSmallLabelStyle = 3,
        RadioButtonOnLabelStyle = 4,
        RadioButtonOnSmallLabelStyle = 5
    }
}
