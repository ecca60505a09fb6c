/*
 * Builds a list cell row from styled images and labels, and keeps each view it creates in a public
 * field so a subclass can bind and restyle them after this constructor runs. The constructor first
 * creates the views and then nests them. A left stack holds imageOff beside a vertical stack of
 * label1, label2, label3 and labelEntityId, and a right stack holds assessmentDueLbl and accesory.
 * Both stacks go into a two-column grid, and that grid sits above a thin separator line inside the
 * stack that becomes the cell's View. The two constructor arguments choose the image style and the
 * left stack's style.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using beldeLin.Languages;
using beldeLin.Styles;


namespace beldeLin.Controls.Controls
{
    /// <summary>
    /// The wound list cell.
    /// </summary>
    public class ListCellWound : ViewCell
    {
        /// <summary>
        /// Translation key for accesorylabel's text; Internationalization.Translate is called with
        /// it each time a cell is built.
        /// </summary>
        public const string New = "New";

        public CustomCachedImage image;
        public CustomCachedImage imageOff;
        public CustomCachedImage approvedUserRef;
        public CustomCachedImage accesory;
        public CustomCachedImage accesoryOff;

        public Label accesorylabel;
        /// <summary>
        /// label1 to label3 keep the placeholder texts set below until something replaces them, for
        /// example WoundCell's bindings.
        /// </summary>
        public Label label1;
        public Label label2;
        public Label label3;
        public Label label4;
        public Label label5;
        public Label labelEntityId;
        public BoxView boxview;

        /// <summary>
        /// Two-column grid holding both stacks; it is public so a subclass can change its options,
        /// as WoundCell does with VerticalOptions.
        /// </summary>
        public Grid myContent;
        public Label assessmentDueLbl;

        /// <summary>
        /// imageStyle is passed through IonStyles.GetCellImageTypeStyle for image and imageOff;
        /// viewStyle is passed through IonStyles.GetCellTypeViewStyle for the left stack.
        /// </summary>
        public ListCellWound(CellImageTypeStyle imageStyle, CellTypeViewStyle viewStyle)
        {
            // A strip 2 units high that fills the width; it is added after the grid, so it draws a
            // separator under each row.
            boxview = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Color.FromHex("E6EBED"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // image and imageOff share the style derived from imageStyle; image starts hidden
            // while imageOff starts visible.
            image = new CustomCachedImage(0, 0)
            {
                Source = "PatientInvertedCellOff.png",
                CStyle = IonStyles.GetCellImageTypeStyle(imageStyle),
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
            };
            imageOff = new CustomCachedImage(0, 0)
            {
                Source = "Connect.png",
                CStyle = IonStyles.GetCellImageTypeStyle(imageStyle),
                VerticalOptions = LayoutOptions.Center,
            };
            // Same arrow asset and accessory style as accesory, plus an AutomationId so UI tests
            // can locate it.
            approvedUserRef = new CustomCachedImage(0, 0)
            {
                Source = "AccesoryCellArrowOff.png",
                CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                AutomationId = "ApprovedUserRefImage"
            };
            accesory = new CustomCachedImage(0, 0)
            {
                Source = "AccesoryCellArrowOff.png",
                CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
            };
            accesoryOff = new CustomCachedImage(0, 0)
            {
                Source = "AccesoryCellArrowOff.png",
                CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                VerticalOptions = LayoutOptions.Center,
            };
            // Hidden by default; its text is the translated New key.
            accesorylabel = new Label()
            {
                Text = Internationalization.Translate(New),
                Style = IonStyles.CellAccesoryLabelBigStyle,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
            };
            // FontSize set here overrides any size in the style, because a local value takes
            // precedence over a style setter; label3 sets none and keeps its style's size.
            label1 = new Label()
            {
                Text = "Label 1",
                Style = IonStyles.CellLabelBigStyleBold,
                FontSize = 13,
                AutomationId = "WoundName"
            };
            label2 = new Label()
            {
                Text = "Label 2",
                Style = IonStyles.CellLabelMediumStyleBold,
                FontSize = 12,
                AutomationId = "WoundType"
            };

            label3 = new Label()
            {
                Text = "Label 3",
                Style = IonStyles.CellLabelMediumStyle,
                AutomationId = "WoundAssessedDate"
            };

            labelEntityId = new Label()
            {
                Text = "Label Entity Id",
                Style = IonStyles.CellLabelSmallStyle,
                IsVisible = false,
            };

            // Starts hidden; when shown it sits left of the arrow in the right column.
            assessmentDueLbl = new Label()
            {
                Text = "ASSESSMENT DUE",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = IonColors.ManageOutcomesThemeBackgroundColor,
                IsVisible = false
            };

            // Left column content: imageOff, then the label column, which expands to take the
            // width this stack has left over.
            var myLayOut = new StackLayout
            {
                Style = IonStyles.GetCellTypeViewStyle(viewStyle),
                Children =
                {
                    imageOff,

                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions=LayoutOptions.FillAndExpand,
                        Padding = 5,
                        Spacing=0,
                        BackgroundColor = Color.Transparent,
                        Children =
                        {
                            label1,
                            label2,
                            label3,
                            labelEntityId,
                        }
                    },
                }
            };

            // Right column content; the 5-unit right padding keeps the arrow away from the cell
            // edge.
            var myLayOutAcc = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 5, 0),
                Children = { assessmentDueLbl, accesory }
            };

            myContent = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.Transparent
            };

            // Column 0 takes all the width that column 1, sized to its content, leaves. For
            // example, in a row 375 wide with an accessory stack measuring 80, the labels get 295,
            // since padding and column spacing are 0.
            myContent.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            myContent.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

            // With no coordinates given, the view goes to column 0, row 0.
            myContent.Children.Add(myLayOut);
            // Column 1, row 0.
            myContent.Children.Add(myLayOutAcc, 1, 0);

            // Outer stack places the grid above the separator line.
            var myStackLayoutContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { myContent, boxview }
            };

            // Makes this stack the cell's content; subclasses reach it through View once the base
            // constructor returns.
            View = myStackLayoutContent;
        }
    }
}
