/*
 * Style keys for radio button labels, numbered 0 to 33. Values 0 to 5 pair the off, error and on
 * states, each with a small twin. The rest are general style names. Explicit numbers keep existing
 * values stable when members are appended.
 */
namespace beldeLin.Styles
{
    public enum RadioButtonLabelTypeStyle
    {
        RadioButtonOffLabelStyle = 0,
        RadioButtonOffSmallLabelStyle = 1,
        RadioButtonErrorLabelStyle = 2,
        RadioButtonErrorSmallLabelStyle = 3,
        RadioButtonOnLabelStyle = 4,
        RadioButtonOnSmallLabelStyle = 5,
        Default = 6,
        Huge = 7,
        Medium = 8,
        SectionHeaderDescription = 9,
        Line = 10,
        List = 11,
        Value1 = 12,
        Value3 = 13,
        Value4 = 14,
        GroupLabelStyle = 15,
        SubContent = 16,
        Annotation = 17,
        Bold = 18,
        Booking = 19,
        Confirmation = 20,
        Current = 21,
        Disabled = 22,
        Disclaimer = 23,
        Error = 24,
        General = 25,
        Heading = 26,
        Large = 27,
        Light = 28,
        Option = 29,
        RegularBlack = 30,
        SingleSelectHeader = 31,
        Style3 = 32,
        Style4 = 33
    }
}
