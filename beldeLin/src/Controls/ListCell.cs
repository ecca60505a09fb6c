/*
 * Builds a reusable row layout that subclasses adapt by setting sources, bindings and visibility
 * on its public fields. The constructor creates every image and label. It puts the leading images
 * and a vertical stack of four labels in a left column and the accessory items in a right column,
 * with a thin separator across both columns underneath. Images come in visible and hidden pairs
 * (image with imageOff, accesory with accesoryOff), so a subclass flips IsVisible to choose which
 * one shows. Subclass constructors can use these fields because the base constructor has already
 * filled them.
 */
using System;

using beldeLin.Styles;
using beldeLin.Languages;

using Xamarin.Forms;
using FFImageLoading.Forms;

namespace beldeLin.Controls
{
    public class ListCell : ViewCell
    {
        /// <summary>
        /// Key passed to Internationalization.Translate to get the accessory label's text.
        /// </summary>
        public const String New = "New";
        public CustomCachedImage image;
        public CustomCachedImage imageOff;

        public CustomCachedImage approvedUserRef;

        public CustomCachedImage accesory;
        public CustomCachedImage accesoryOff;


        public Label accesorylabel;
        public Label label1;
        public Label label2;
        public Label label3;
        public Label labelEntityId;
        public BoxView boxview;

        public Grid myContent;

        /// <summary>
        /// imageStyle picks the leading images' style through IonStyles.GetCellImageTypeStyle, and
        /// viewStyle styles both side stacks.
        /// </summary>
        public ListCell(CellImageTypeStyle imageStyle, CellTypeViewStyle viewStyle)
        {
            // Starts hidden while its twin imageOff starts visible, so a cell shows the "off"
            // image unless a subclass switches them.
            image =
                new CustomCachedImage(0, 0)
                {
                    Source = "Connect.png",
                    CStyle = IonStyles.GetCellImageTypeStyle(imageStyle),
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };

            imageOff =
                new CustomCachedImage(0, 0)
                {
                    Source = "Connect.png",
                    CStyle = IonStyles.GetCellImageTypeStyle(imageStyle),
                    VerticalOptions = LayoutOptions.Center
                };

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

            // Hidden by default, so the translated "New" text appears only where a subclass makes
            // it visible.
            accesorylabel =
                new Label
                {
                    Text = Internationalization.Translate(New),
                    Style = IonStyles.CellAccesoryLabelBigStyle,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };
            // The placeholder text stays on screen unless a subclass sets or binds Text.
            label1 = 
                new Label
                {
                    Text = "Label 1",
                    Style = IonStyles.CellLabelBigStyle,
                    AutomationId = "NameLbl"
                };

            label2 =
                new Label
                {
                    Text = "Label 2",
                    Style = IonStyles.CellLabelMediumStyle,
                    AutomationId = "DesclLbl"
                };

            label3 =
                new Label
                {
                    Text = "Label 3",
                    Style = IonStyles.CellLabelSmallStyle,
                    AutomationId = "DateLbl"
                };

            // Kept in the layout but hidden, so a bound entity id is held by the cell without
            // being shown.
            labelEntityId =
                new Label
                {
                    Text = "Label Entity Id",
                    Style = IonStyles.CellLabelSmallStyle,
                    IsVisible = false
                };

            // One unit high, so it draws as a thin divider line below the row.
            boxview =
                new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromHex("E6EBED"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

            // Children are laid out in this order: both leading images, then the padded stack of
            // the four labels.
            StackLayout stackLeft =
                new StackLayout()
                {
                    Style = IonStyles.GetCellTypeViewStyle(viewStyle),
                    Children = { image, imageOff, 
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

            StackLayout stackRight =
                new StackLayout()
                {
                    Style = IonStyles.GetCellTypeViewStyle(viewStyle),
                    Children = { accesorylabel, approvedUserRef, accesory, accesoryOff }
                };

            // Row 0 is a fixed 60 units high for the content and row 1 sizes to the separator.
            // Column 0 takes all remaining width and column 1 is only as wide as the accessories.
            myContent = new Grid()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.Transparent,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute)},
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            myContent.Children.Add(stackLeft, 0, 0);
            myContent.Children.Add(stackRight, 1, 0);
            // This overload takes left, right, top and bottom bounds with exclusive ends. Columns
            // 0 to 2 and rows 1 to 2 make the separator span both columns in the second row.
            myContent.Children.Add(boxview, 0, 2, 1, 2);

            myContent.BackgroundColor = Color.Transparent;

            // The grid becomes the cell's whole visual content.
            this.View = myContent;
        }
    }
}
