/*
 * Button subclass that adds no behavior, giving buttons their own type.
 */
using Xamarin.Forms;

namespace beldeLin.Controls.Controls
{
    public class CustomButton : Button
    {
        public CustomButton()
        {
        }
    }
}
