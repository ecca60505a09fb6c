// Stand-in for Mono.Android's Android.Widget.ImageView and ImageButton: a view that shows a
// picture (a bitmap, a URI or a drawable resource), optionally tinted. Here the picture is kept
// and described for the device.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        // What the view shows, for the device (stand-in member).
        internal string Source { get; private set; }

        internal Bitmap Bitmap { get; private set; }

        public Color? ColorFilter { get; private set; }

        internal ScaleType CurrentScaleType { get; private set; }

        public bool AdjustViewBounds { get; set; }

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

        public virtual void SetImageResource(int resId)
        {
            Bitmap = null;
            var name = AppResources.GetName(resId);
            Source = name == null ? "resource 0x" + resId.ToString("x") : "@" + name.Value.Key + "/" + name.Value.Value;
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

        public void ClearColorFilter()
        {
            ColorFilter = null;
        }

        public void SetScaleType(ScaleType scaleType)
        {
            CurrentScaleType = scaleType;
        }

        public ScaleType GetScaleType()
        {
            return CurrentScaleType ?? ScaleType.FitCenter;
        }

        public sealed class ScaleType : Java.Lang.Object
        {
            public static readonly ScaleType Matrix = new ScaleType("MATRIX");
            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            public static readonly ScaleType FitStart = new ScaleType("FIT_START");
            public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
            public static readonly ScaleType FitEnd = new ScaleType("FIT_END");
            public static readonly ScaleType Center = new ScaleType("CENTER");
            public static readonly ScaleType CenterCrop = new ScaleType("CENTER_CROP");
            public static readonly ScaleType CenterInside = new ScaleType("CENTER_INSIDE");

            readonly string name;

            ScaleType(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return name;
            }
        }

        public void SetAdjustViewBounds(bool adjustViewBounds)
        {
            AdjustViewBounds = adjustViewBounds;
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
