/*
 * Static bitmap helpers for the crop screen: loading from a path or Uri, scaling so the longer
 * side meets a target while keeping the aspect ratio, and rotating by an angle.
 */
using System;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using Net.Doo.Snap.Util.Bitmap;
using Net.Doo.Snap.Util;

namespace belroRel.Droid
{

    public class ScanBotImageUtils
    {
        public static Bitmap LoadImage(String imagePath)
        {
            return BitmapUtils.DecodeQuietly(imagePath, null);
        }

        public static Bitmap LoadImage(Android.Net.Uri imageUri, Activity activity)
        {
            // Resolves the Uri to a file path through the activity, then loads from that path.
            return LoadImage(FileChooserUtils.GetPath(activity, imageUri));
        }

        public static Bitmap ResizeImage(Bitmap originalImage, float width, float height)
        {
            // Passes through JPEG at quality 100, so the returned bitmap is a decoded JPEG copy
            // without transparency.
            var resizedImg = ResizeImage(originalImage, width, height, 100);
            return BitmapFactory.DecodeByteArray(resizedImg, 0, resizedImg.Length);
        }

        /// <summary>
        /// The scale comes from the longer side. For example, 4000x3000 with targets 1000,1000
        /// gives scale 0.25 and 1000x750. Square images use the height target, and smaller images
        /// are enlarged. The sizes are truncated to int, and the result is JPEG bytes at the given
        /// quality.
        /// </summary>
        public static byte[] ResizeImage(Bitmap originalImage, float width, float height, int quality)
        {
            var originalWidth = originalImage.Width;
            var originalHeight = originalImage.Height;
            float scale = 0;

            if (originalWidth > originalHeight)
            {
                scale = width / originalWidth;
            }
            else
            {
                scale = height / originalHeight;
            }

            var targetHeight = originalHeight * scale;
            var targetWidth = originalWidth * scale;

            var resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, (int)targetWidth, (int)targetHeight, false);

            using (var ms = new MemoryStream())
            {
                resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, ms);
                return ms.ToArray();
            }
        }

        public static Bitmap RotateBitmap(Bitmap source, float angle)
        {
            var matrix = new Matrix();
            matrix.PostRotate(angle);

            // The rotated copy is created with filtering on, and the source bitmap is returned to
            // the caller unchanged.
            var retVal =Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);

            matrix.Dispose();
            GC.Collect();

            return retVal;
        }
    }

}
