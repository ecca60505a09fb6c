/*
 * Style keys for switch labels, numbered 0 to 33. Values 0 to 5 mirror the radio button label
 * layout of off, error and on states with small twins. Null is an ordinary member with value 29,
 * not a null reference.
 */
namespace beldeLin.Styles
{
    public enum SwitchLabelTypeStyle
    {
        SwitchOffLabelStyle = 0,
        SwitchOffSmallLabelStyle = 1,
        SwitchErrorLabelStyle = 2,
        SwitchErrorSmallLabelStyle = 3,
        SwitchOnLabelStyle = 4,
        SwitchOnSmallLabelStyle = 5,
        Default = 6,
        LightWithThemeBG = 7,
        SmallDark = 8,
        XSmallDark = 9,
        Medium = 10,
        Off = 11,
        Disabled = 12,
        Style3 = 13,
        Style5 = 14,
        FirstRow = 15,
        Line = 16,
        Title1 = 17,
        Value1 = 18,
        Value3 = 19,
        FullContent = 20,
        HideLabel = 21,
        Huge = 22,
        LabelPlainTheme = 23,
        Large = 24,
        LeftLableFieldNoOuterFrame = 25,
        LeftLableOnly = 26,
        MediumRegularText = 27,
        NormalStyle = 28,
        Null = 29,
        Regular = 30,
        Right = 31,
        SectionHeaderDescription = 32,
        XLargeRegularTextInput = 33
    }
}
