/*
 * Attached properties that let any view ask for a custom font through an effect. Setting either
 * the font file name or the font values dictionary runs the same change handler. On a View, that
 * handler appends a routing effect that resolves to a platform effect registered under its id. On
 * a bindable object that is not a View, the handler does nothing.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace beldeLin.Controls.Effects
{
    public static class CustomFont
    {
        public static readonly BindableProperty FontFileNameProperty =
            BindableProperty.CreateAttached("FontFileName", typeof(string), typeof(CustomFont), "",
                propertyChanged: OnFileNameChanged);
        public static readonly BindableProperty FontValuesProperties =
            BindableProperty.CreateAttached("FontValues", typeof(Dictionary<string, string>), typeof(CustomFont), null,
                propertyChanged: OnFileNameChanged);

        public static void SetFontValues(BindableObject view, Dictionary<string, string> values)
        {
            view.SetValue(FontValuesProperties, values);
        }
        public static Dictionary<string, string> GetFontFontValues(BindableObject view)
        {
            return (Dictionary<string, string>)view.GetValue(FontValuesProperties);
        }
        public static string GetFontFileName(BindableObject view)
        {
            return (string)view.GetValue(FontFileNameProperty);
        }
        public static void SetFontFileName(BindableObject view, string value)
        {
            view.SetValue(FontFileNameProperty, value);
        }
        /// <summary>
        /// Bindable properties raise this only when the stored value actually changes, and each
        /// such change appends another effect instance.
        /// </summary>
        static void OnFileNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            View view = bindable as View;

            if (view == null)
                return;

            view.Effects.Add(new FontEffect());
        }

        /// <summary>
        /// The base constructor resolves the effect by its combined group-and-name id.
        /// </summary>
        public class FontEffect : RoutingEffect
        {
            public FontEffect() : base("Xamarin.FontEffect")
            { }
        }
    }
}
