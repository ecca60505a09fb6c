/*
 * Declares image resizing and size lookup over raw image bytes.
 */
using Xamarin.Forms;

namespace beldeLin.Helpers.ImageResizer
{
    public interface IImageResizer
    {
        byte[] ResizeImage(byte[] imageData, float newminsize);
        Size FindImageSize(byte[] imageData);
    }
}
