/*
 * Configures a ListCell to show a patient wound: type, location and last assessment in the labels,
 * a hidden entity id, a visible arrow, and one of two EntityType icons picked by the bound
 * OpenIndicator.
 */
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using beldeLin.Styles;
namespace beldeLin.Controls
{
    public class SolreVexPatientWoundCell : ListCell
    {
        public SolreVexPatientWoundCell() : base(CellImageTypeStyle.CellImageStyle, CellTypeViewStyle.CellViewStyle)
        {
            // As in the account cell, the icon binding targets Image on iOS and CachedImage on
            // Android; other platforms get no icon source.
            if (Device.OS == TargetPlatform.iOS)
                image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            if (Device.OS == TargetPlatform.Android)
                image.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            this.image.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator"));

            if (Device.OS == TargetPlatform.iOS)
                imageOff.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            if (Device.OS == TargetPlatform.Android)
                imageOff.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            // The negating converter makes the two icons mutually exclusive: with OpenIndicator
            // true, image shows and imageOff hides; with false, the reverse, each drawing its
            // source through its own converter flag.
            this.imageOff.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter()));

            this.label1.SetBinding(Label.TextProperty, new Binding("WoundType"));
            this.label2.SetBinding(Label.TextProperty, new Binding("WoundLocation"));
            this.label3.SetBinding(Label.TextProperty, new Binding("LastAssessment"));
            this.labelEntityId.SetBinding(Label.TextProperty, new Binding("EntityId"));
            this.labelEntityId.IsVisible = false;

            accesory.Source = "AccesoryCellArrowOnManageOutcomes.png";
            this.accesory.IsVisible = true;

            this.accesoryOff.IsVisible = false;
        }
    }
}
