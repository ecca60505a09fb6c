/*
 * Slider subclass that only adds a stored ThemeColor property.
 */
using Xamarin.Forms; 

namespace beldeLin.Controls
{
    public class CustomSlider : Slider
    {
        public Color ThemeColor { get; set; }
    }
}
