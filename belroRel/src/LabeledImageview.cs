/*
 * Builds a row view with a translated label and an optional translated sublabel on the left and a
 * 50 by 50 image at the end, with a separator above. The constructor does all the work through
 * SetLayout, which splits the field id on "[]" to get the label and sublabel keys.
 */
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Styles;
using beldeLin.Languages;

namespace belroRel
{
    public class LabeledImageview : ContentView
    {
        Label myLabel;
        Label mySubLabel;
        CustomCachedImage image;
        Separator TopSeparator = new Separator();

        public LabeledImageview(string fieldId, string imageSource)
        {
            SetLayout(fieldId, imageSource);
        }

        void SetLayout(string fieldId, string imageSource)
        {
            // With StringSplitOptions.None, "Title[]Sub" gives ["Title", "Sub"]. An id without
            // "[]" gives one element, so the sublabel stays empty.
            string[] labelSplitter = fieldId.Split(new string[] { "[]" }, System.StringSplitOptions.None);

            myLabel = new Label() { Text = Internationalization.Translate(labelSplitter[0]), Style = IonStyles.CommandLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };
            mySubLabel = new Label() { Text = labelSplitter.Length > 1 ? Internationalization.Translate(labelSplitter[1]) : string.Empty, Style = IonStyles.CommandSubLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };
            
            // Applied through CStyle, this style fits the image inside a 50 by 50 box on a
            // transparent background.
            var ImageStyle = new Style(typeof(Image))
            {
                Setters = {

                    new Setter { Property = Image.AspectProperty, Value = Aspect.AspectFit },
                    new Setter { Property = WidthRequestProperty, Value = 50 },
                    new Setter { Property = HeightRequestProperty, Value = 50 },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent},
                    }
            };
            image = new CustomCachedImage(0, 0) { Source = imageSource, CStyle = ImageStyle, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };

            StackLayout stack = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            // The inner vertical stack has zero spacing, which keeps the label and sublabel tight,
            // and it fills the spare width so the image sits at the end.
            stack.Children.Add(new StackLayout()
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { myLabel, mySubLabel }
            });
            // Separators with 5 units of left and right padding sit on each side of the image.
            stack.Children.Add(new Separator() { Padding = new Thickness(5, 0, 5, 0) });
            stack.Children.Add(image);
            stack.Children.Add(new Separator() { Padding = new Thickness(5, 0, 5, 0) });
            stack.Style = IonStyles.RadioButtonViewStyle;

            // An outer vertical stack with no padding, margin or spacing puts TopSeparator above
            // the row.
            base.Content = new StackLayout() { Padding = 0, Margin = 0, Spacing = 0, Orientation = StackOrientation.Vertical, Children = { TopSeparator, stack } };
        }
    }
}
