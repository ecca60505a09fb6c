/*
 * Subclass of the Xamarin.Forms Button that adds no behaviour; its constructor is empty.
 */
using Xamarin.Forms;

namespace belroRel.CustomControls
{
    public class CustomButton : Button
    {
        public CustomButton()
        {
        }
    }
}
