// Stand-in for the document scanner SDK's bitmap helper (Net.Doo.Snap.Util.Bitmap.BitmapUtils):
// decodes a picture file, giving null instead of failing.
using System;
using Android.Graphics;

namespace Net.Doo.Snap.Util.Bitmap
{
    public static class BitmapUtils
    {
        public static Android.Graphics.Bitmap DecodeQuietly(string path, BitmapFactory.Options options)
        {
            try
            {
                return BitmapFactory.DecodeFile(path, options);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
