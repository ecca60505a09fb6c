/*
 * Builds a list row showing an account: an icon chosen from the bound EntityType, a column of
 * three bold labels bound to AccountName, Address1 and Address2, a hidden label carrying EntityId,
 * and a right-hand column holding two arrow images. Everything is created and wired in the
 * constructor, and the finished Grid becomes the cell's View. The row's content therefore comes
 * only from the BindingContext the list assigns to each cell.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class AccountSiteCell : ViewCell
    {
        /// <summary>
        /// The public fields let code outside the constructor reach single parts of the row, for
        /// example to change an image source or its visibility after construction.
        /// </summary>
        public CustomCachedImage image;
        public CustomCachedImage imageOff;

        public Label label1;
        public Label label2;
        public Label label3;
        public Label labelEntityId;
        public CustomCachedImage accesory;
        public CustomCachedImage accesoryOff;

        public Grid myContent;

        public AccountSiteCell()
        {
            labelEntityId = new Label() { Text = "Label Entity Id", Style = IonStyles.CellLabelSmallStyle, IsVisible = false };            
            label1 = new Label() { Text = "Label 1", Style = IonStyles.CellLabelBigStyleBold };
            label2 = new Label() { Text = "Label 2", Style = IonStyles.CellLabelBigStyleBold };
            label3 = new Label() { Text = "Label 3", Style = IonStyles.CellLabelMediumStyleBold };

            image = new CustomCachedImage(0, 0) { VerticalOptions = LayoutOptions.Center, CStyle = IonStyles.CellImageTypeStyles.CellImageStyle, IsVisible = true };
            imageOff = new CustomCachedImage(0, 0) { CStyle = IonStyles.CellImageTypeStyles.CellImageStyle, VerticalOptions = LayoutOptions.Center };
            accesory = new CustomCachedImage(0, 0) { Source = "AccesoryCellArrowOff.png", CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle, VerticalOptions = LayoutOptions.Center, IsVisible = false };
            accesoryOff = new CustomCachedImage(0, 0) { Source = "AccesoryCellArrowOff.png", CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle, VerticalOptions = LayoutOptions.Center };
            // The icon source is bound on a different inner element per platform: an Image on iOS
            // and a CachedImage on Android. On any other platform no icon binding is made.
            if (Device.OS == TargetPlatform.iOS)
                image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            if (Device.OS == TargetPlatform.Android)
                image.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            this.image.IsVisible = true;
            this.imageOff.IsVisible = false;
            this.label1.SetBinding(Label.TextProperty, new Binding("AccountName"));
            this.label2.SetBinding(Label.TextProperty, new Binding("Address1"));
            this.label3.SetBinding(Label.TextProperty, new Binding("Address2"));
            this.labelEntityId.SetBinding(Label.TextProperty, new Binding("EntityId"));
            this.labelEntityId.IsVisible = false;

            // This replaces the arrow source set in the initializer, yet both arrows end hidden,
            // so showing one is left to whoever sets IsVisible on these fields.
            accesory.Source = "AccesoryCellArrowOnOrders.png";
            this.accesory.IsVisible = false;
            this.accesoryOff.IsVisible = false;

            var stack = new StackLayout { Orientation = StackOrientation.Horizontal };
            stack.Children.Add(image);
            stack.Children.Add(imageOff);

            var dstack1 = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 4, Spacing = 0, BackgroundColor = Color.Transparent };
            dstack1.Children.Add(label1);            
            dstack1.Children.Add(label2);
            dstack1.Children.Add(label3);
            dstack1.Children.Add(labelEntityId);
            stack.Children.Add(dstack1);
            var e = stack;

            var stack2 = new StackLayout { BackgroundColor = Color.Transparent };
            stack2.Children.Add(accesory);
            stack2.Children.Add(accesoryOff);
            var f = stack2;
            // Column 0 is star-sized and takes the width left after column 1, which is sized to
            // the arrow column's content; e lands in column 0 through the default Add, f in column
            // 1, both in row 0.
            myContent = new Grid() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Margin = 10, ColumnSpacing = 0, BackgroundColor = Color.Transparent };
            myContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            myContent.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            myContent.Children.Add(e);
            myContent.Children.Add(f, 1, 0);

            View = myContent;
        }
    }
}
