// Stand-in for Mono.Android's Android.Graphics.Bitmap (with Bitmap.CompressFormat) and
// BitmapFactory (with its Options): pictures in memory, decoded from
// and compressed to JPEG or PNG, cropped, scaled and turned. Here a Bitmap holds a
// SixLabors.ImageSharp Image<Rgba32>, which does the work; other stand-ins reach it through the
// stand-in members Image and FromImage. As on Android, a picture that cannot be decoded gives
// null, and decoding only the bounds gives null with the size in the options.
using System;
using System.IO;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        Image<Rgba32> image;
        readonly int width;
        readonly int height;

        Bitmap(Image<Rgba32> image)
        {
            this.image = image ?? throw new ArgumentNullException(nameof(image));
            width = image.Width;
            height = image.Height;
        }

        // Stand-in member: a bitmap of an ImageSharp picture (which it then owns).
        public static Bitmap FromImage(Image<Rgba32> image)
        {
            return new Bitmap(image);
        }

        // Stand-in member: the ImageSharp picture this bitmap holds.
        public Image<Rgba32> Image
        {
            get
            {
                if (image == null)
                {
                    throw new Java.Lang.IllegalStateException("Can't call getPixels() on a recycled bitmap");
                }
                return image;
            }
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public void Recycle()
        {
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Recycle();
            }
        }

        // Writes the picture to the stream as JPEG (at the quality, 0 to 100) or PNG.
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (quality < 0 || quality > 100)
            {
                throw new Java.Lang.IllegalArgumentException("quality must be 0..100");
            }
            // Any format other than Png is written as JPEG in this stub, while Android also offers
            // WebP formats; a quality of 0 reaches the encoder as 1.
            IImageEncoder encoder = format == CompressFormat.Png
                ? (IImageEncoder)new PngEncoder()
                : new JpegEncoder { Quality = Math.Max(1, quality) };
            Image.Save(stream, encoder);
            return true;
        }

        // The part (x, y, width, height) of the source, then transformed by the matrix's scale and
        // rotation; a quarter turn swaps width and height.
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
            {
                throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width() and y + height must be <= bitmap.height()");
            }
            // The result is always a new bitmap here; Android returns the source itself when it is
            // immutable, uncut and the matrix is null or identity.
            Image<Rgba32> result = source.Image.Clone(c =>
            {
                if (x != 0 || y != 0 || width != source.Width || height != source.Height)
                {
                    c.Crop(new Rectangle(x, y, width, height));
                }
            });
            // Only scale, a horizontal mirror and rotation are taken from the matrix in this stub,
            // so its translation and skew have no effect, unlike Android, which draws through the
            // whole matrix.
            if (m != null && !m.IsIdentity)
            {
                double m00, m01, m10, m11;
                m.GetLinear(out m00, out m01, out m10, out m11);
                double scaleX = Math.Sqrt(m00 * m00 + m10 * m10);
                double scaleY = Math.Sqrt(m01 * m01 + m11 * m11);
                double degrees = Math.Atan2(m10, m00) * 180 / Math.PI;
                bool mirrored = m00 * m11 - m01 * m10 < 0;
                // The filter flag picks bicubic resampling in this stub, where Android applies
                // bilinear filtering.
                IResampler sampler = filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor;
                result.Mutate(c =>
                {
                    if (Math.Abs(scaleX - 1) > 1e-6 || Math.Abs(scaleY - 1) > 1e-6)
                    {
                        c.Resize(Math.Max(1, (int)Math.Round(width * scaleX)), Math.Max(1, (int)Math.Round(height * scaleY)), sampler);
                    }
                    if (mirrored)
                    {
                        c.Flip(FlipMode.Horizontal);
                    }
                    double turn = ((degrees % 360) + 360) % 360;
                    if (Math.Abs(turn - 90) < 1e-6)
                    {
                        c.Rotate(RotateMode.Rotate90);
                    }
                    else if (Math.Abs(turn - 180) < 1e-6)
                    {
                        c.Rotate(RotateMode.Rotate180);
                    }
                    else if (Math.Abs(turn - 270) < 1e-6)
                    {
                        c.Rotate(RotateMode.Rotate270);
                    }
                    else if (turn > 1e-6)
                    {
                        c.Rotate((float)turn, sampler);
                    }
                });
            }
            return new Bitmap(result);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0)
            {
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            }
            // Equal sizes still give a new bitmap here, unlike Android, which can return the
            // source itself.
            IResampler sampler = filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor;
            return new Bitmap(src.Image.Clone(c => c.Resize(dstWidth, dstHeight, sampler)));
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat("JPEG");
            public static readonly CompressFormat Png = new CompressFormat("PNG");

            readonly string name;

            CompressFormat(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return name;
            }
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return DecodeByteArray(data, offset, length, null);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var stream = new MemoryStream(data, offset, length, false))
            {
                return Decode(stream, opts);
            }
        }

        public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length, Options opts)
        {
            return Task.Run(() => DecodeByteArray(data, offset, length, opts));
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                Android.Util.Log.Error("BitmapFactory", "Unable to decode stream: java.io.FileNotFoundException: " + pathName + ": open failed: ENOENT (No such file or directory)");
                if (opts != null)
                {
                    opts.OutWidth = -1;
                    opts.OutHeight = -1;
                }
                return null;
            }
            using (Stream stream = File.OpenRead(pathName))
            {
                return Decode(stream, opts);
            }
        }

        static Bitmap Decode(Stream stream, Options opts)
        {
            if (opts != null)
            {
                opts.OutWidth = -1;
                opts.OutHeight = -1;
                opts.OutMimeType = null;
            }
            try
            {
                if (opts != null && opts.InJustDecodeBounds)
                {
                    IImageFormat format;
                    IImageInfo info = SixLabors.ImageSharp.Image.Identify(stream, out format);
                    if (info == null)
                    {
                        return null;
                    }
                    opts.OutWidth = info.Width;
                    opts.OutHeight = info.Height;
                    opts.OutMimeType = format == null ? null : format.DefaultMimeType;
                    return null;
                }
                IImageFormat decodedFormat;
                Image<Rgba32> image = SixLabors.ImageSharp.Image.Load<Rgba32>(stream, out decodedFormat);
                int sample = opts == null ? 1 : SampleSize(opts.InSampleSize);
                if (sample > 1)
                {
                    image.Mutate(c => c.Resize(Math.Max(1, image.Width / sample), Math.Max(1, image.Height / sample)));
                }
                if (opts != null)
                {
                    opts.OutWidth = image.Width;
                    opts.OutHeight = image.Height;
                    opts.OutMimeType = decodedFormat == null ? null : decodedFormat.DefaultMimeType;
                }
                return Bitmap.FromImage(image);
            }
            catch (Exception e) when (e is UnknownImageFormatException || e is InvalidImageContentException || e is NotSupportedException)
            {
                Android.Util.Log.Debug("skia", "--- Failed to create image decoder with message '" + e.Message + "'");
                return null;
            }
        }

        // The largest power of two not above the requested sample size, as Android uses.
        static int SampleSize(int requested)
        {
            int sample = 1;
            while (sample * 2 <= requested)
            {
                sample *= 2;
            }
            return sample;
        }

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutWidth { get; set; }

            public int OutHeight { get; set; }

            public string OutMimeType { get; set; }
        }
    }
}
