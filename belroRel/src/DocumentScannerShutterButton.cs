/*
 * A button that asks for exactly the space it is offered. The base measurement still runs but its
 * result is discarded, and an infinite constraint yields an infinite request.
 */
using Xamarin.Forms;

namespace belroRel
{
    public class DocumentScannerShutterButton : Button
    {
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            base.OnMeasure(widthConstraint, heightConstraint);

            return new SizeRequest(
                new Size(widthConstraint, heightConstraint),
                new Size(widthConstraint, heightConstraint)
            );
        }
    }
}
