// Stand-in for XamSvg (XamSvg.XamForms.SvgImage): an image view that draws an SVG, recoloured
// by ColorMapping, and can be tapped. Here it is a Xamarin.Forms Image whose Source is a
// FileImageSource of the Svg string (so the device prints it); a tap raises Clicked and runs
// Command with CommandParameter.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace XamSvg.XamForms
{
    public class SvgImage : Image
    {
        public static readonly BindableProperty SvgProperty = BindableProperty.Create(
            nameof(Svg), typeof(string), typeof(SvgImage), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SvgImage)bindable).Source = new FileImageSource { File = (string)newValue });

        public static readonly BindableProperty ColorMappingProperty = BindableProperty.Create(
            nameof(ColorMapping), typeof(string), typeof(SvgImage), null);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(SvgImage), null);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter), typeof(object), typeof(SvgImage), null);

        public event EventHandler Clicked;

        public SvgImage()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTapped;
            GestureRecognizers.Add(tap);
        }

        // The SVG to show, e.g. "res:images.icon-close.svg" (an embedded resource).
        public string Svg
        {
            get { return (string)GetValue(SvgProperty); }
            set { SetValue(SvgProperty, value); }
        }

        // Colour replacements such as "000000 = d4d9da" (from = to, hex RGB).
        public string ColorMapping
        {
            get { return (string)GetValue(ColorMappingProperty); }
            set { SetValue(ColorMappingProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        private void OnTapped(object sender, EventArgs e)
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            ICommand command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }
    }
}
