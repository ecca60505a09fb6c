/*
 * Builds a list row for wound items as a two-column grid: a text stack on the left and an
 * accessory stack on the right. The constructor creates the accessory images and the labels,
 * groups them into the two stacks, places both in the grid's first row and makes that grid the
 * cell's view. Nothing here binds data, so every label shows its placeholder text until a caller
 * binds or sets it through the public fields.
 */
using System;

using beldeLin.Styles;
using beldeLin.Languages;

using Xamarin.Forms;
using FFImageLoading.Forms;

namespace beldeLin.Controls
{
    /// <summary>
    /// Standalone wound row that is not derived from ListCell: no left icons and no divider, and
    /// the grid has a 10-unit margin on every side.
    /// </summary>
    public class ListCellWound : ViewCell
    {
        /// <summary>
        /// Key passed to Internationalization.Translate to produce the text of accesorylabel, which
        /// starts hidden.
        /// </summary>
        public const String New = "New";
        /// <summary>
        /// Starts hidden, and no gesture recognizer is attached to it in this class, so showing it
        /// gives only an image.
        /// </summary>
        public CustomCachedImage approvedUserRef;

        /// <summary>
        /// accesory and accesoryOff share the right column. Only accesoryOff is visible by default,
        /// so a caller that shows accesory should also hide accesoryOff or both arrows appear.
        /// </summary>
        public CustomCachedImage accesory;
        public CustomCachedImage accesoryOff;


        public Label accesorylabel;
        public Label label1;
        public Label label2;
        public Label label3;
        /// <summary>
        /// Stays hidden while sitting in the text stack, so binding a value to it adds no visible
        /// line to the row.
        /// </summary>
        public Label labelEntityId;

        public Grid myContent;

        /// <summary>
        /// imageStyle is accepted but not used by this layout.
        /// </summary>
        public ListCellWound(CellImageTypeStyle imageStyle, CellTypeViewStyle viewStyle)
        {
            approvedUserRef =
                new CustomCachedImage(0, 0)
                {
                    Source = "AccesoryCellArrowOff.png",
                    CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };

            accesory =
                new CustomCachedImage(0, 0)
                {
                    Source = "AccesoryCellArrowOff.png",
                    CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };
            accesoryOff =
                new CustomCachedImage(0, 0)
                {
                    Source = "AccesoryCellArrowOff.png",
                    CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                    VerticalOptions = LayoutOptions.Center
                };

            accesorylabel =
                new Label
                {
                    Text = Internationalization.Translate(New),
                    Style = IonStyles.CellAccesoryLabelBigStyle,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };
            // label1 and label2 share the same bold big style, so the first two lines render at
            // equal size, and label3 uses the medium bold style.
            label1 =
                new Label
                {
                    Text = "Label 1",
                    Style = IonStyles.CellLabelBigStyleBold
                };

            label2 =
                new Label
                {
                    Text = "Label 2",
                    Style = IonStyles.CellLabelBigStyleBold
                };

            label3 =
                new Label
                {
                    Text = "Label 3",
                    Style = IonStyles.CellLabelMediumStyleBold
                };

            // Uses the small style only for its layout, since IsVisible is false and its text
            // never shows.
            labelEntityId =
                new Label
                {
                    Text = "Label Entity Id",
                    Style = IonStyles.CellLabelSmallStyle,
                    IsVisible = false
                };

            // The left column holds only the text stack; there are no image slots, so callers must
            // not expect image or imageOff on this cell.
            StackLayout stackLeft =
                new StackLayout()
                {
                    Style = IonStyles.GetCellTypeViewStyle(viewStyle),
                    BackgroundColor = Color.Transparent,
                    Children = {
                        new StackLayout()
                        {
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(4, 4, 4, 4),
                            Spacing = 0,
                            BackgroundColor = Color.Transparent,
                            Children = { label1, label2, label3, labelEntityId }
                        }
                }
                };

            // Visible children stack in this order: accesorylabel, approvedUserRef, accesory, then
            // accesoryOff, arranged by the viewStyle style.
            StackLayout stackRight =
                new StackLayout()
                {
                    Style = IonStyles.GetCellTypeViewStyle(viewStyle),
                    BackgroundColor = Color.Transparent,
                    Children = { accesorylabel, approvedUserRef, accesory, accesoryOff }
                };

            // No row definitions are given, so rows size automatically and the content height
            // follows the labels rather than a fixed 60.
            myContent = new Grid()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 10,
                ColumnSpacing = 0,
                BackgroundColor = Color.Transparent,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            // Both stacks go into row 0. Column 1 is sized to the accessory stack and column 0
            // takes whatever width remains.
            myContent.Children.Add(stackLeft, 0, 0);
            myContent.Children.Add(stackRight, 1, 0);

            // The view is assigned only after the grid holds both stacks, so the cell receives the
            // complete layout.
            this.View = myContent;
        }
    }
}
