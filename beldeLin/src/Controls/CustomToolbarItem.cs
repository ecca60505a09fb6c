/*
 * ToolbarItem subtype that adds no behaviour beyond its base class.
 */
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class CustomToolbarItem : ToolbarItem
    {
        public CustomToolbarItem()
        {
        }
    }
}
