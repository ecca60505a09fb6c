/*
 * Shows a product row on the ListCell base. The picture is bound straight to the item's Image, one
 * text line comes from Label, and the accessory arrow follows Type through
 * CellAccesoryImageConverter.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
	public class ProductCell : ListCell
	{
        public ProductCell() : base(CellImageTypeStyle.CellImageProductStyle, CellTypeViewStyle.CellViewProductStyle)
        {

			if (Device.OS == TargetPlatform.iOS)
				image.image.SetBinding(Image.SourceProperty, "Image");

            if (Device.OS == TargetPlatform.Android)
				image.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "Image");
            
            // Visibility is fixed rather than bound, so the on image always shows and imageOff
            // never does.
            image.IsVisible = true;
            imageOff.IsVisible = false;

            label1.SetBinding(Label.TextProperty, "Label");
            // Only one text line is used, so the second and third labels are hidden.
            label2.IsVisible = false;
            label3.IsVisible = false;

			if (Device.OS == TargetPlatform.iOS)
				accesory.image.SetBinding(Image.SourceProperty, new Binding("Type", BindingMode.OneWay, new CellAccesoryImageConverter(true)));

			if (Device.OS == TargetPlatform.Android)
				accesory.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("Type", BindingMode.OneWay, new CellAccesoryImageConverter(true)));
			
			accesory.IsVisible = true;
            accesoryOff.IsVisible = false;

        }
	}
}
