/*
 * Keys for eight section theme background colors, numbered 0 to 7. The enum holds only keys, not
 * Color values.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    public enum ThemeColors
    {
        StartThemeBackgroundColor = 0,
        ConnectThemeBackgroundColor = 1,
        OrdersThemeBackgroundColor = 2,
        OutcomesThemeBackgroundColor = 3,
        ProductNavigatorThemeBackgroundColor = 4,
        ProductPortfolioThemeBackgroundColor = 5,
        ProductVideosThemeBackgroundColor = 6,
        ProfileThemeBackgroundColor = 7
    }
}
