/*
 * Single style key for switch views, with value zero.
 */
namespace beldeLin.Styles
{
    public enum SwitchTypeViewStyle
    {
        SwitchViewStyle = 0
    }
}
