using System;
using System.IO;
using Android.Graphics;
using beldeLin.Helpers.ImageResizer;
using belroRel.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidImageResizer))]
namespace belroRel.Droid.Helpers
{
    /// <summary>
    /// Scales pictures down before they are sent, and reads a picture's size without decoding it.
    /// </summary>
    public class AndroidImageResizer : IImageResizer
    {
        /// <summary>
        /// Scales the picture so that its shorter side is newminsize, keeping its proportions, and
        /// returns it as JPEG. A picture that is already smaller is only re-encoded.
        /// </summary>
        public byte[] ResizeImage(byte[] imageData, float newminsize)
        {
            Bitmap original = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            float scale = Math.Min(1f, newminsize / Math.Min(original.Width, original.Height));
            Bitmap resized = Bitmap.CreateScaledBitmap(original, (int)(original.Width * scale), (int)(original.Height * scale), true);
            using (MemoryStream output = new MemoryStream())
            {
                resized.Compress(Bitmap.CompressFormat.Jpeg, 90, output);
                return output.ToArray();
            }
        }

        public Xamarin.Forms.Size FindImageSize(byte[] imageData)
        {
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
            return new Xamarin.Forms.Size(options.OutWidth, options.OutHeight);
        }
    }
}
