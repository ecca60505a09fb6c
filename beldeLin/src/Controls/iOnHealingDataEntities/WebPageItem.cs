/*
 * Describes a web page link with a display title, a separate tracking title, a URL and a theme
 * color. ToString yields the title for display.
 */
using Xamarin.Forms;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class WebPageItem
    {
        public WebPageItem()
        {
        }

        /// <summary>
        /// Reuses the title as the tracking title, so both match; the four-argument overload sets
        /// them separately.
        /// </summary>
        public WebPageItem(string _title,string _url,Color _themecolor)
        {
            title = _title;
            trackabletitle = _title;
            url = _url;
            themecolor = _themecolor;
        }

        public WebPageItem(string _title, string _trackabletitle, string _url, Color _themecolor)
        {
            trackabletitle = _trackabletitle;
            title = _title;
            url = _url;
            themecolor = _themecolor;
        }

        public string trackabletitle { get; set; }
        public string title { get; set; }
        public string url { get; set; }


        public override string ToString()
        {
            return title;
        }

        public Color themecolor { get; set; }
    }
}
