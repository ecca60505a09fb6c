// Stand-in for Mono.Android's Android.Widget.ImageView and ImageButton: a view that shows a
// picture (a bitmap, a URI or, from a layout, a drawable), optionally tinted. Here the picture
// is kept and described for the device.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The attribute set is dropped in this stub, so attributes such as src or tint in a layout
        /// are not read by this constructor, unlike Android's ImageView.
        /// </summary>
        public ImageView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        // What the view shows, for the device (stand-in member).
        internal string Source { get; private set; }

        internal Bitmap Bitmap { get; private set; }

        public Color? ColorFilter { get; private set; }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            Bitmap = bm;
            Source = bm == null ? null : "bitmap " + bm.Width + "x" + bm.Height;
            RequestLayout();
        }

        public virtual void SetImageURI(Android.Net.Uri uri)
        {
            Bitmap = null;
            Source = uri == null ? null : uri.ToString();
            RequestLayout();
        }

        internal void SetImageName(string source)
        {
            Bitmap = null;
            Source = source;
        }

        public void SetColorFilter(Color color)
        {
            ColorFilter = color;
        }

        internal override void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            if (Bitmap != null && Bitmap.Width > 0 && Bitmap.Height > 0)
            {
                double scale = Math.Min(1.0, Math.Min(availableWidth > 0 ? (double)availableWidth / Bitmap.Width : 1.0, availableHeight > 0 ? (double)availableHeight / Bitmap.Height : 1.0));
                width = (int)(Bitmap.Width * scale);
                height = (int)(Bitmap.Height * scale);
                return;
            }
            width = Source == null ? 0 : Dp(48);
            height = Source == null ? 0 : Dp(48);
        }

        public override string DeviceDescription()
        {
            return Source == null ? null : "image " + Source;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public override string DeviceDescription()
        {
            return Source == null ? "image button" : "image button " + Source;
        }
    }
}
