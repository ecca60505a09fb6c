/*
 * Shows a tracking row on the ListCell base. EntityType drives the left picture on iOS and
 * Android, three lines show Description, FacilityName and CreatedOn, and the arrow is a fixed
 * picture.
 */
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
	public class QuickTrackCell : ListCell
	{
		public QuickTrackCell() : base (CellImageTypeStyle.CellImageStyle, CellTypeViewStyle.CellViewStyle)
		{
			if (Device.OS == TargetPlatform.iOS)
			{
				image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
			}

			if (Device.OS == TargetPlatform.Android)
			{
				image.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
			}

			// Visibility is fixed instead of bound to OpenIndicator, so every row shows the on
			// image and the on arrow.
			image.IsVisible = true;
			imageOff.IsVisible = false;

			label1.SetBinding(Label.TextProperty, "Description");
			label2.SetBinding(Label.TextProperty, "FacilityName");
			label3.SetBinding(Label.TextProperty, "CreatedOn");

			accesory.Source = "AccesoryCellArrowOnManageOutcomes.png";
			accesory.IsVisible = true;
			accesoryOff.IsVisible = false;

			// Not visible, but bound to pass the id information to Open Method
			labelEntityId.SetBinding(Label.TextProperty, "EntityId");
			labelEntityId.IsVisible = false;
		}
	}
}
