/*
 * Single style key for radio button views, with value zero.
 */
namespace beldeLin.Styles
{
    public enum RadioButtonTypeViewStyle
    {
        RadioButtonViewStyle = 0
    }
}
