/*
 * Style keys for picker fields, explicitly numbered 0 to 34 with no gaps. Appending at the end
 * keeps existing numbers. Inserting or renumbering changes what any stored or compared integer
 * maps to. Gray and Grey are separate members with values 29 and 30.
 */
namespace beldeLin.Styles
{
    public enum PickerFieldTypeStyle
    {
        PickerFieldStyle = 0,
        PickerFieldErrorStyle = 1,
        Enable = 2,
        EnableView = 3,
        ListValueComment = 4,
        ListValueMedium = 5,
        Style1 = 6,
        Style2 = 7,
        Dark = 8,
        Full = 9,
        H5Dark = 10,
        Modal = 11,
        Medium = 12,
        Title1 = 13,
        Value1 = 14,
        Huge = 15,
        Small = 16,
        Default = 17,
        Validated = 18,
        ActiveBox = 19,
        FullFieldEntry = 20,
        Information = 21,
        LabelOnLeft = 22,
        LeftLableLong = 23,
        Normal = 24,
        Regular = 25,
        Mandatory = 26,
        Optional = 27,
        Filled = 28,
        Gray = 29,
        Grey = 30,
        LightGreen = 31,
        Required = 32,
        Selectable = 33,
        Underlined = 34
    }
}
