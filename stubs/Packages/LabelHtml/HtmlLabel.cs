// Stand-in for LabelHtml.Forms.Plugin (HtmlLabel): a Label whose Text is HTML that the real
// control renders as formatted text. Here it is a plain Label that keeps Text as set.
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
    }
}
