/*
 * Builds a list row whose views are bound to the row's fields by the ListCell base's styled views.
 * Each icon comes in a pair, image/imageOff and accesory/accesoryOff: the first shows when
 * OpenIndicator is true and its twin shows when it is false, through a negating converter, so one
 * of each pair is visible. Three labels show the description, facility name and creation time. A
 * "new" label follows NewIndicator, and a hidden label carries EntityId.
 */
using Xamarin.Forms;

using beldeLin.Styles;

using beldeLin.Languages;

using FFImageLoading.Forms;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace beldeLin.Controls
{
  public class ConnectConsultCell : ListCell
  {
    private bool isOn = false;

    public ConnectConsultCell()
        : base(CellImageTypeStyle.CellImageStyle, CellTypeViewStyle.CellViewStyle)
    {

      // iOS binds the plain Image and Android binds the cached image, so each platform fills only
      // its own image view. The icons only read EntityType (one way): the converters give back an
      // empty string, which would clear the row's EntityType that the tap handler reads.
      if (Device.RuntimePlatform == "iOS")
      {
        image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true), null));
      }

      if (Device.RuntimePlatform == "Android")
      {
        image.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true), null));
      }

      // Shown only while the row is open; imageOff below uses the negated flag so the two swap.
      image.SetBinding(VisualElement.IsVisibleProperty, "OpenIndicator");

      if (Device.RuntimePlatform == "iOS")
      {
        imageOff.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false), null));
      }

      if (Device.RuntimePlatform == "Android")
      {
        imageOff.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false), null));
      }

      imageOff.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.TwoWay, new NegateBooleanConverter(), null));

      label1.SetBinding(Label.TextProperty, "Description");
      label2.SetBinding(Label.TextProperty, "FacilityName");
      label3.SetBinding(Label.TextProperty, "CreatedOn");

      accesorylabel.TextColor = IonColors.ConnectThemeBackgroundColor;
      // Appears only for rows flagged as new, in the theme background colour.
      accesorylabel.SetBinding(VisualElement.IsVisibleProperty, "NewIndicator");

      if (Device.RuntimePlatform == "iOS")
      {
        accesory.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellAccesoryImageConverter(true), null));
      }
      if (Device.RuntimePlatform == "Android")
      {
        accesory.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellAccesoryImageConverter(true), null));
      }

      // Visible only when open; accesoryOff takes the opposite state through the negating
      // converter.
      accesory.SetBinding(VisualElement.IsVisibleProperty, "OpenIndicator");

      accesoryOff.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.TwoWay, new NegateBooleanConverter(), null));

      labelEntityId.SetBinding(Label.TextProperty, "EntityId");
      // Bound but hidden, so the cell holds the entity id without displaying it.
      labelEntityId.IsVisible = false;
    }
  }
}
