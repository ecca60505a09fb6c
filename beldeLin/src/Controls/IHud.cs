/*
 * Declares show and dismiss calls, with an optional message or content view.
 */
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public interface IHud
    {
        void Show();
        void Show(string message);
        void Show(ContentView cv);
        void Dismiss();
    }
}
