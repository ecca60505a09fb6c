// Stand-in for the document scanner SDK's page detector (Net.Doo.Snap.Lib.Detector:
// ContourDetector, DetectionResult, Line2D). It finds the page on a picture as the bounding box
// of the pixels whose luminance differs clearly from the picture's border (the background the
// page lies on): Ok when the box covers at least a quarter of the picture, OkButTooSmall when it
// covers less, ErrorNothingDetected when no pixel stands out, ErrorTooDark when the picture as a
// whole is very dark. The polygon is the box's four corners, clockwise from the top left,
// relative to the picture (0..1). ProcessImageAndRelease crops a picture to a polygon's bounding
// box.
using System;
using System.Collections.Generic;
using Android.Graphics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using PointF = Android.Graphics.PointF;

namespace Net.Doo.Snap.Lib.Detector
{
    public enum DetectionResult
    {
        Ok,
        OkBarcode,
        OkButBadAngles,
        OkButBadAspectRatio,
        OkButTooSmall,
        ErrorNothingDetected,
        ErrorTooDark,
        ErrorTooNoisy
    }

    /// <summary>
    /// An edge of the detected page, relative to the picture (0..1).
    /// </summary>
    public class Line2D
    {
        public Line2D(PointF start, PointF end)
        {
            Start = start;
            End = end;
        }

        public PointF Start { get; }

        public PointF End { get; }
    }

    public class ContourDetector
    {
        // Samples at most about this many pixels of a picture.
        private const int MaxSamples = 250000;
        // Luminance (0..255) that a page pixel differs from the background by at least.
        private const int DifferenceThreshold = 48;
        // Mean luminance below which the picture counts as too dark.
        private const int DarkThreshold = 35;
        // Share of the picture the page covers at least to be Ok.
        private const double MinimumPageArea = 0.25;

        public ContourDetector()
        {
            PolygonF = new List<PointF>();
            HorizontalLines = new List<Line2D>();
            VerticalLines = new List<Line2D>();
        }

        /// <summary>
        /// The page found by the last Detect: four corners relative to the picture, or none.
        /// </summary>
        public IList<PointF> PolygonF { get; private set; }

        /// <summary>
        /// The top and bottom edges of the page found by the last Detect.
        /// </summary>
        public IList<Line2D> HorizontalLines { get; private set; }

        /// <summary>
        /// The left and right edges of the page found by the last Detect.
        /// </summary>
        public IList<Line2D> VerticalLines { get; private set; }

        public DetectionResult Detect(Bitmap bitmap)
        {
            return Detect(bitmap.Image);
        }

        internal DetectionResult Detect(Image<Rgba32> image)
        {
            PolygonF = new List<PointF>();
            HorizontalLines = new List<Line2D>();
            VerticalLines = new List<Line2D>();

            int width = image.Width;
            int height = image.Height;
            int step = Math.Max(1, (int)Math.Ceiling(Math.Sqrt((double)width * height / MaxSamples)));
            int columns = (width + step - 1) / step;
            int rows = (height + step - 1) / step;

            var luminance = new byte[rows, columns];
            long total = 0;
            image.ProcessPixelRows(pixels =>
            {
                for (int row = 0; row < rows; row++)
                {
                    Span<Rgba32> line = pixels.GetRowSpan(row * step);
                    for (int column = 0; column < columns; column++)
                    {
                        Rgba32 pixel = line[column * step];
                        byte value = (byte)((299 * pixel.R + 587 * pixel.G + 114 * pixel.B) / 1000);
                        luminance[row, column] = value;
                        total += value;
                    }
                }
            });

            if (total / ((long)rows * columns) < DarkThreshold)
            {
                return DetectionResult.ErrorTooDark;
            }

            int background = BorderLuminance(luminance, rows, columns);

            var rowCounts = new int[rows];
            var columnCounts = new int[columns];
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    if (Math.Abs(luminance[row, column] - background) >= DifferenceThreshold)
                    {
                        rowCounts[row]++;
                        columnCounts[column]++;
                    }
                }
            }

            // A row or column belongs to the page when enough of it stands out, so that a few
            // stray pixels do not stretch the box.
            int top, bottom, left, right;
            if (!Span(rowCounts, Math.Max(2, columns / 50), out top, out bottom)
                || !Span(columnCounts, Math.Max(2, rows / 50), out left, out right))
            {
                return DetectionResult.ErrorNothingDetected;
            }

            float x0 = (float)(left * step) / width;
            float y0 = (float)(top * step) / height;
            float x1 = (float)Math.Min(width, (right + 1) * step) / width;
            float y1 = (float)Math.Min(height, (bottom + 1) * step) / height;

            PolygonF = new List<PointF>
            {
                new PointF(x0, y0),
                new PointF(x1, y0),
                new PointF(x1, y1),
                new PointF(x0, y1)
            };
            HorizontalLines = new List<Line2D>
            {
                new Line2D(new PointF(x0, y0), new PointF(x1, y0)),
                new Line2D(new PointF(x0, y1), new PointF(x1, y1))
            };
            VerticalLines = new List<Line2D>
            {
                new Line2D(new PointF(x0, y0), new PointF(x0, y1)),
                new Line2D(new PointF(x1, y0), new PointF(x1, y1))
            };

            return (x1 - x0) * (y1 - y0) >= MinimumPageArea ? DetectionResult.Ok : DetectionResult.OkButTooSmall;
        }

        /// <summary>
        /// Crops the picture to the bounding box of the polygon (corners relative to the picture;
        /// none means the whole picture) and releases the picture. The mode (image filter) 0
        /// leaves the colours as they are, the only mode asked for.
        /// </summary>
        public Bitmap ProcessImageAndRelease(Bitmap image, IList<PointF> polygon, int mode)
        {
            Bitmap cropped = Crop(image, polygon);
            image.Recycle();
            return cropped;
        }

        internal static Bitmap Crop(Bitmap bitmap, IList<PointF> polygon)
        {
            Image<Rgba32> image = bitmap.Image;
            Rectangle box = new Rectangle(0, 0, image.Width, image.Height);
            if (polygon != null && polygon.Count > 0)
            {
                float minX = 1, minY = 1, maxX = 0, maxY = 0;
                foreach (PointF point in polygon)
                {
                    minX = Math.Min(minX, Clamp(point.X));
                    minY = Math.Min(minY, Clamp(point.Y));
                    maxX = Math.Max(maxX, Clamp(point.X));
                    maxY = Math.Max(maxY, Clamp(point.Y));
                }
                int x = (int)Math.Floor(minX * image.Width);
                int y = (int)Math.Floor(minY * image.Height);
                int right = Math.Min(image.Width, (int)Math.Ceiling(maxX * image.Width));
                int bottom = Math.Min(image.Height, (int)Math.Ceiling(maxY * image.Height));
                if (right - x >= 1 && bottom - y >= 1)
                {
                    box = new Rectangle(x, y, right - x, bottom - y);
                }
            }
            return Bitmap.FromImage(image.Clone(context => context.Crop(box)));
        }

        private static float Clamp(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }

        /// <summary>
        /// The median luminance of the outermost sampled rows and columns.
        /// </summary>
        private static int BorderLuminance(byte[,] luminance, int rows, int columns)
        {
            var histogram = new int[256];
            int count = 0;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    if (row == 0 || row == rows - 1 || column == 0 || column == columns - 1)
                    {
                        histogram[luminance[row, column]]++;
                        count++;
                    }
                }
            }
            int seen = 0;
            for (int value = 0; value < 256; value++)
            {
                seen += histogram[value];
                if (seen * 2 >= count)
                {
                    return value;
                }
            }
            return 255;
        }

        /// <summary>
        /// The first and last index whose count reaches the threshold.
        /// </summary>
        private static bool Span(int[] counts, int threshold, out int first, out int last)
        {
            first = -1;
            last = -1;
            for (int i = 0; i < counts.Length; i++)
            {
                if (counts[i] >= threshold)
                {
                    if (first < 0)
                    {
                        first = i;
                    }
                    last = i;
                }
            }
            return first >= 0;
        }
    }
}
