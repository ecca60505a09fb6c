namespace beldeLin.Styles
{
    /// <summary>
    /// Off, Error and On each come in normal and small forms, in pairs from 0 to 5.
    /// </summary>
    public enum SwitchLabelTypeStyle
    {
        SwitchOffLabelStyle = 0,
        SwitchOffSmallLabelStyle = 1,
        SwitchErrorLabelStyle = 2,
        SwitchErrorSmallLabelStyle = 3,
        SwitchOnLabelStyle = 4,
        SwitchOnSmallLabelStyle = 5
    }
}
