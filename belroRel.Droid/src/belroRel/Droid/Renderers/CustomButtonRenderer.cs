/*
 * Registers a renderer that shows the shared CustomButton as a native Android button. It sets the
 * text color when the native control is created and again whenever IsEnabled changes.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;

[assembly: ExportRenderer(typeof(belroRel.CustomControls.CustomButton), typeof(belroRel.Droid.Renderers.CustomButtonRenderer))]
namespace belroRel.Droid.Renderers
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> args)
        {
            base.OnElementChanged(args);
            // Control is the native button; the color can only be set once it exists.
            if (Control != null)
                SetColors();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);
            if (args.PropertyName == "IsEnabled")
                SetColors();
        }

        void SetColors()
        {
            // Both branches give white, so the text stays white whether the button is enabled or
            // disabled.
            Control.SetTextColor(Element.IsEnabled ? Android.Graphics.Color.White : Android.Graphics.Color.White);
        }
    }
}
