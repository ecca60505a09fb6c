/*
 * Label subclass with no added behavior, giving labels their own type.
 */
using Xamarin.Forms;

namespace beldeLin.Controls.Controls
{
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
        }
    }
}
