/*
 * Empty transparent two-column grid: the default columns share width equally, so at 367 units wide
 * each gets (367 - 7) / 2 = 180; it asks for at least 550 units of height.
 */
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class HomePairButtonsGrid : Grid
    {
     
        public HomePairButtonsGrid() : base()
        {
                HorizontalOptions = LayoutOptions.FillAndExpand;
                VerticalOptions = LayoutOptions.FillAndExpand;

                MinimumHeightRequest = 550;

                Padding = 0;
                Margin = 0;
                ColumnSpacing = 7;

                BackgroundColor = Color.Transparent;

            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition());
        }
    }
}
