/*
 * Builds a list row on the ListCell base in which the pictures follow the bound item's EntityType
 * and OpenIndicator, and the text shows Description, FacilityName and CreatedOn. Each picture
 * comes as an on and off pair. The on element binds OpenIndicator directly, and the off element
 * binds it through NegateBooleanConverter. Picture sources are bound to a different inner element
 * on iOS than on Android.
 */
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
	public class InternalUserConnectConsultCell : ListCell
	{

		private bool isOn = false;

		public InternalUserConnectConsultCell() : base(CellImageTypeStyle.CellImageStyle, CellTypeViewStyle.CellViewStyle)
		{
            // The same EntityType binding targets a different inner element on each platform, and
            // on a platform that is neither iOS nor Android no image source is bound.
            if (Device.OS == TargetPlatform.iOS)
            {
                image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            }

            if (Device.OS == TargetPlatform.Android)
            {
                image.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            }

            image.SetBinding(Image.IsVisibleProperty, "OpenIndicator");

			if (Device.OS == TargetPlatform.iOS)
			{
                // imageOff passes false to CellImageConverter where image passes true, so the two
                // pictures can show different artwork for the same EntityType.
                imageOff.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            }

			if (Device.OS == TargetPlatform.Android)
			{
                imageOff.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            }

            imageOff.SetBinding(Image.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter(), null));

            label1.SetBinding(Label.TextProperty, "Description");
            label2.SetBinding(Label.TextProperty, "FacilityName");
			label3.SetBinding(Label.TextProperty, "CreatedOn");
            // Only the color and the visibility of accesorylabel are set here, and its visibility
            // follows the item's NewIndicator.
            accesorylabel.TextColor = IonColors.ConnectThemeBackgroundColor;
			accesorylabel.SetBinding(Label.IsVisibleProperty, "NewIndicator");

			if (Device.OS == TargetPlatform.iOS)
			{
                accesory.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellAccesoryImageConverter(true)));
            }

			if (Device.OS == TargetPlatform.Android)
			{
                accesory.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellAccesoryImageConverter(true)));
            }

            accesory.SetBinding(Image.IsVisibleProperty, "OpenIndicator");

            accesoryOff.SetBinding(Image.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter(), null));

			// Not visible, but bound to pass the id information to Open Method
			labelEntityId.SetBinding(Label.TextProperty, "EntityId");
			labelEntityId.IsVisible = false;
		}
	}
}
