/*
 * Wraps a CollectionContentView that holds a theme color and a list of GalleryImage items and is
 * sized from the constructor's size. Resize lays the inner view out at the origin, updates its
 * size requests and then flips its LayoutChanged bindable property, so anything watching that
 * property sees a change on each resize.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class ImageCollectionView : ContentView
    {
        public CollectionContentView PicCollView;
        public Color ThemeColor;
        private List<GalleryImage> Items;
        /// <summary>
        /// Passes the same list reference to the inner view, so both views share one item list.
        /// </summary>
        public ImageCollectionView(Size size, Color themeColor, List<GalleryImage> items)
        {
            ThemeColor = themeColor;
            Items = items;
            PicCollView = new CollectionContentView(new Size(size.Width, size.Height), ThemeColor, Items);
            Content = PicCollView;
        }

        public void Resize(Size size)
        {
            if (PicCollView != null)
            {
                PicCollView.Layout(new Rectangle(new Point(0, 0), new Size(size.Width, size.Height)));
                PicCollView.HeightRequest = size.Height;
                PicCollView.WidthRequest = size.Width;
                // Flipping instead of assigning true makes the new value differ from the old one
                // every time, and a bindable property raises its change notification only when its
                // value actually changes.
                PicCollView.LayoutChanged = !PicCollView.LayoutChanged;
            }
        }

        public void RegisterEvents()
        {
            if (PicCollView != null)
            {
            }
        }

        public void UnRegisterEvents()
        {
            if (PicCollView != null)
            {
            }
        }
    }

    public class CollectionContentView : ContentView
    {
        public Color ThemeColor;
        public List<GalleryImage> Items;

        public CollectionContentView(Size size, Color themecolor, List<GalleryImage> items)
        {
            WidthRequest = size.Width;
            HeightRequest = size.Height;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            ThemeColor = themecolor;
            Items = items;
        }

        public bool LayoutChanged
        {
            get { return (bool)GetValue(LayoutChangedProperty); }
            set { SetValue(LayoutChangedProperty, value); }
        }

        /// <summary>
        /// Defaults to false; the change callback writes the new value back onto the control.
        /// </summary>
        public static BindableProperty LayoutChangedProperty = BindableProperty.Create<CollectionContentView, bool>(p => p.LayoutChanged, false, BindingMode.OneWay, null, null,
            (bindable, oldvalue, newvalue) =>
         {
             var control = (CollectionContentView)bindable;
             control.LayoutChanged = newvalue;
         });
    }
}
