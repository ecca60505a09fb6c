/*
 * Empty list cell type whose constructor sets nothing.
 */
using Xamarin.Forms;
namespace beldeLin.Controls
{
    public class ChatViewCell : ViewCell
    {
        public ChatViewCell()
        {
        }    
    }
}
