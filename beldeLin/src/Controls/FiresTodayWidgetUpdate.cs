/*
 * A Button holding a bindable BadgeValue that Update sets; BadgeKey, WidgetController and
 * SharedSettings are plain strings that are only stored here.
 */
using Xamarin.Forms;

using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class FiresTodayWidgetUpdate : Button
    {
        public static BindableProperty BadgeValueProperty = BindableProperty.Create<FiresTodayWidgetUpdate, int>(o => o.BadgeValue, 0, BindingMode.TwoWay);

        public string BadgeKey;
        public string WidgetController;
        public string SharedSettings;

        public FiresTodayWidgetUpdate()
        {
        }

        public int BadgeValue
        {
            get
            {
                return (int)GetValue(BadgeValueProperty);
            }
            set
            {
                SetValue(BadgeValueProperty, value);
            }
        }

        /// <summary>
        /// Sets BadgeValue through the bindable property, so anything bound to it sees the change.
        /// </summary>
        public void Update(int badgeValue)
        {
            BadgeValue = badgeValue;
        }
    }

}
