/*
 * A content view that wraps one VR360ViewerContentView, built from an item's url and theme color,
 * in a one-cell star-sized grid that fills its parent. It can resize that inner view later.
 */
using Xamarin.Forms;


namespace beldeLin.Controls
{
    public class VR360Viewer : ContentView
    {
        public VR360ViewerContentView VR360View;

        /// <summary>
        /// Lays the inner view out at the origin with the new size and also updates its size
        /// requests, so later layout passes keep that size. Does nothing if VR360View has been set
        /// to null.
        /// </summary>
        public void Resize(Size size)
        {
            if (VR360View != null)
            {
                VR360View.Layout(new Rectangle(new Point(0, 0), new Size(size.Width, size.Height)));
                VR360View.HeightRequest = size.Height;
                VR360View.WidthRequest = size.Width;
            }
        }

        public VR360Viewer(Size size, VR360PageItem _file)
        {
            // Throws NullReferenceException if _file is null, since its url and themecolor are
            // read here.
            VR360View = new VR360ViewerContentView(new Size(size.Width, size.Height), _file.url, _file.themecolor);
            Grid grid = new Grid();
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            grid.Padding = new Thickness(0, 0, 0, 0);
            grid.Children.Add(this.VR360View, 0, 0);

            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = grid;
        }

        public void RegisterEvents()
        {
            if (VR360View != null)
            {

            }
        }

        public void UnRegisterEvents()
        {
            if (VR360View != null)
            {

            }
        }

    }
}
