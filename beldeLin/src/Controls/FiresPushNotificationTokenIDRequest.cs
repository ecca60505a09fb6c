/*
 * A Button subclass that adds nothing beyond a parameterless constructor.
 */
using Xamarin.Forms;

using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class FiresPushNotificationTokenIDRequest : Button
    {
        public FiresPushNotificationTokenIDRequest()
        {
        }
    }
}
