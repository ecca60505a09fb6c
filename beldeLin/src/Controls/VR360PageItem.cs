/*
 * A plain data item that pairs a title and url with a theme color for a 360 view page.
 */
namespace beldeLin.Controls
{
    public class VR360PageItem
    {
        public VR360PageItem()
        {
        }

        public VR360PageItem(string _title, string _url, Xamarin.Forms.Color _themecolor)
        {
            title = _title;
            url = _url;
            themecolor = _themecolor;
        }

        public string title { get; set; }
        public string url { get; set; }

        /// <summary>
        /// Returns the title, so controls that show items by ToString display it. Returns null when
        /// no title was set.
        /// </summary>
        public override string ToString()
        {
            return title;
        }

        public Xamarin.Forms.Color themecolor { get; set; }
    }
}
