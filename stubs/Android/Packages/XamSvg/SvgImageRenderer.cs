// Stand-in for XamSvg's Forms renderer on Android (XamSvg.XamForms.Droid.SvgImageRenderer
// .InitializeForms): readies the SVG image control. The control (XamSvg.XamForms in
// stubs/Packages) is a plain Image, which the Forms platform shows itself, so there is nothing
// to ready.
namespace XamSvg.XamForms.Droid
{
    public class SvgImageRenderer
    {
        private static bool initialized;

        public static void InitializeForms()
        {
            initialized = true;
        }
    }
}
