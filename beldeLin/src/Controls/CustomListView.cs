/*
 * ListView subtype that defaults to element recycling with a transparent background and adds a
 * bindable ThemeColor property.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
namespace beldeLin.Controls
{
    public class CustomListView : ListView
    {
        public CustomListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            this.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves BackgroundColor at its default.
        /// </summary>
        public CustomListView(ListViewCachingStrategy strategy) : base(strategy)
        {
        }


        /// <summary>
        /// Reads as Silver when never set.
        /// </summary>
        public static BindableProperty ThemeColorProperty = BindableProperty.Create<CustomListView, Color>(o => o.ThemeColor, Color.Silver);
        public Color ThemeColor
        {
            get { return (Color)GetValue(ThemeColorProperty); }
            set { SetValue(ThemeColorProperty, value); }
        }
    }
}
