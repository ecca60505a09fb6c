/*
 * Builds a horizontal header row with a 45 by 45 icon on the left and a caption beside it, on a
 * transparent background. One constructor takes a plain text id and hands it to a Header in the
 * info style. The other takes a FormattedString and shows it in a bold label. The two also differ
 * in layout: the formatted version adds a 5-unit gap right of the icon, centres and expands
 * vertically, and pads evenly at 10 horizontally and 5 vertically.
 */
using Xamarin.Forms;

using beldeLin.Languages;
using beldeLin.Styles;

namespace beldeLin.Controls
{
  public class InfoHeader : ContentView
  {

    public InfoHeader(string objectId, string image)
    {

      // The padding here is uneven, 10 left and bottom and 5 top and right.
      Content = new StackLayout
      {
        Children =
                {
                    new Image
                    {
                        // The string is converted implicitly to an ImageSource, as a file name or
                        // URI.
                        Source = image,
                        WidthRequest = 45,
                        HeightRequest = 45,
                        Aspect = Aspect.AspectFit,

                    },
                    new Header(objectId, true, LabelTypeStyle.InfoStyle, LabelTypeViewStyle.InfoViewStyle)
                },
        Orientation = StackOrientation.Horizontal,
        VerticalOptions = LayoutOptions.Center,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Padding = new Thickness(10, 5, 5, 10),
        Spacing = 5,
        BackgroundColor = Color.Transparent,
      };

    }

    public InfoHeader(FormattedString objectId, string image)
    {
      // Uses FormattedText, so spans keep their own fonts and colours inside the bold base style.
      Label cellLabel = new Label
      {
        FormattedText = objectId,

        VerticalOptions = LayoutOptions.Center,
        HorizontalOptions = LayoutOptions.Start,

        Style = IonStyles.CellLabelMediumStyleBold,
      };

      Content = new StackLayout
      {
        Children =
                {
                    new Image
                    {
                        Source = image,
                        WidthRequest = 45,
                        HeightRequest = 45,
                        Margin = new Thickness(0,0,5,0),
                        Aspect = Aspect.AspectFit,
                    },
                    cellLabel
                },
        Orientation = StackOrientation.Horizontal,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Padding = new Thickness(10, 5, 10, 5),
        Spacing = 5,
        BackgroundColor = Color.Transparent,
      };

    }
  }
}
