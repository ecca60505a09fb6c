/*
 * Text entry with four bindable settings: whether it stays focused, and the colour, width and
 * corner radius of its border.
 */
using System.Linq.Expressions;
using Xamarin.Forms;
namespace beldeLin.Controls
{
    public class ChatMessageEntry : Entry
    {
        /// <summary>
        /// Each property is registered with its default here: StayOnFocus true, a transparent
        /// border colour, border width 0 and radius 0.
        /// </summary>
        public static BindableProperty StayOnFocusProperty = BindableProperty.Create<ChatMessageEntry, bool>(o => o.StayOnFocus, true);
        public static BindableProperty BorderColorProperty = BindableProperty.Create<ChatMessageEntry, Color>(o => o.BorderColor, Color.Transparent);
        public static BindableProperty BorderWidthProperty = BindableProperty.Create<ChatMessageEntry, float>(o => o.BorderWidth, 0);
        public static BindableProperty BorderRadiusProperty = BindableProperty.Create<ChatMessageEntry, float>(o => o.BorderRadius, 0);

        /// <summary>
        /// These properties only read and write the bindable values, so bindings, styles and code
        /// all set the same stored value.
        /// </summary>
        public bool StayOnFocus
        {
            set { SetValue(StayOnFocusProperty, value); }
            get { return (bool)GetValue(StayOnFocusProperty); }
        }
        public Color BorderColor
        {
            set { SetValue(BorderColorProperty, value); }
            get { return (Color)GetValue(BorderColorProperty); }
        }
        public float BorderWidth
        {
            set { SetValue(BorderWidthProperty, value); }
            get { return (float)GetValue(BorderWidthProperty); }
        }
        public float BorderRadius
        {
            set { SetValue(BorderRadiusProperty, value); }
            get { return (float)GetValue(BorderRadiusProperty); }
        }
        public ChatMessageEntry()
        {
        }
    }
}
