/*
 * Style keys for picker field views, numbered 0 to 18 with no gaps. Renumbering changes what
 * stored integer values map to.
 */
namespace beldeLin.Styles
{
    public enum PickerFieldTypeViewStyle
    {
        PickerFieldViewStyle = 0,
        FieldView = 1,
        NoRightComponent = 2,
        Style1 = 3,
        BottomLine = 4,
        None = 5,
        Lighter = 6,
        Combined = 7,
        Default = 8,
        DefaultCentered = 9,
        FullTray = 10,
        Grouped = 11,
        Normal = 12,
        Unredered = 13,
        Dark = 14,
        ExtraPadding = 15,
        IndentOne = 16,
        Info = 17,
        NoUnderLine = 18
    }
}
