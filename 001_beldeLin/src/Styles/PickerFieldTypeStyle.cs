namespace beldeLin.Styles
{
    /// <summary>
    /// The error variant is 1; the default 0 is the normal style.
    /// </summary>
    public enum PickerFieldTypeStyle
    {
        PickerFieldStyle = 0,
        PickerFieldErrorStyle = 1
    }
}
