/*
 * An Image subclass whose measure invalidation only runs the base Image implementation.
 */
using Xamarin.Forms;

namespace belroRel
{
    public class ImageSize : Image
    {
        protected override void InvalidateMeasure()
        {
            base.InvalidateMeasure();

        }
    }
}
