/*
 * A sized, centred view that keeps the file string and theme color it was built with in public
 * fields. It sets no child content of its own.
 */
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class VR360ViewerContentView : ContentView
    {
        public VR360ViewerContentView(Size size, string _strfile,Color themecolor)
        {
            WidthRequest = size.Width;
            HeightRequest = size.Height;
            HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            strFile = _strfile;
            ThemeColor = themecolor;
        }

        public string strFile;

        public Color ThemeColor;
    }
}
