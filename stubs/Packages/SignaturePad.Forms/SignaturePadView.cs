// Stand-in for SignaturePad.Forms (SignaturePadView, ImageConstructionSettings,
// SignatureImageFormat): a pad the user signs on with a finger.
// Here it is a ContentView that shows its caption, prompt and clear link as Labels and the
// number of strokes drawn; the device draws a stroke with DeviceDraw(). GetImageStreamAsync
// paints the strokes into a JPEG with ImageSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Point = Xamarin.Forms.Point;

namespace SignaturePad.Forms
{
    /// <summary>
    /// Only Jpeg exists in this stub, unlike SignaturePad.Forms, which also offers Png.
    /// </summary>
    public enum SignatureImageFormat
    {
        Jpeg
    }

    public class ImageConstructionSettings
    {
        public Color? BackgroundColor { get; set; }

        public Color? StrokeColor { get; set; }

        public float? StrokeWidth { get; set; }
    }

    public class SignaturePadView : ContentView
    {
        // Size of the picture when the pad has not been laid out.
        private const int DefaultWidth = 400;
        private const int DefaultHeight = 200;

        // Points are kept relative to the pad: 0..1 across and down.
        private readonly List<List<Point>> strokes = new List<List<Point>>();

        private readonly Label strokesLabel = new Label { IsVisible = false };
        private readonly Label promptLabel = new Label { IsVisible = false };
        private readonly BoxView signatureLine = new BoxView { HeightRequest = 1, Color = Color.Gray };
        private readonly Label captionLabel = new Label { IsVisible = false };
        private readonly Label clearLabel = new Label { IsVisible = false, HorizontalOptions = LayoutOptions.End };

        private string clearText;

        public SignaturePadView()
        {
            var clearTap = new TapGestureRecognizer();
            clearTap.Tapped += (sender, e) => Clear();
            clearLabel.GestureRecognizers.Add(clearTap);

            Content = new StackLayout
            {
                Children = { clearLabel, strokesLabel, promptLabel, signatureLine, captionLabel }
            };
        }

        public string CaptionText
        {
            get { return captionLabel.Text; }
            set
            {
                captionLabel.Text = value;
                captionLabel.IsVisible = !string.IsNullOrEmpty(value);
            }
        }

        public Color CaptionTextColor
        {
            get { return captionLabel.TextColor; }
            set { captionLabel.TextColor = value; }
        }

        public string PromptText
        {
            get { return promptLabel.Text; }
            set
            {
                promptLabel.Text = value;
                UpdateLabels();
            }
        }

        public Color PromptTextColor
        {
            get { return promptLabel.TextColor; }
            set { promptLabel.TextColor = value; }
        }

        public string ClearText
        {
            get { return clearText; }
            set
            {
                clearText = value;
                UpdateLabels();
            }
        }

        public Color ClearTextColor
        {
            get { return clearLabel.TextColor; }
            set { clearLabel.TextColor = value; }
        }

        public Color SignatureLineColor
        {
            get { return signatureLine.Color; }
            set { signatureLine.Color = value; }
        }

        public Color StrokeColor { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 2f;

        public bool IsBlank
        {
            get { return strokes.Count == 0; }
        }

        // Device hook: the person draws one stroke across the pad.
        public void DeviceDraw()
        {
            // Each stroke is a wave across the pad, shifted a little from the one before.
            int index = strokes.Count;
            var stroke = new List<Point>();
            for (int i = 0; i <= 40; i++)
            {
                double x = 0.1 + 0.8 * i / 40.0;
                double y = 0.5 + 0.1 * index + 0.2 * Math.Sin(i / 40.0 * 4 * Math.PI + index);
                stroke.Add(new Point(x, Math.Max(0.05, Math.Min(0.95, y))));
            }
            strokes.Add(stroke);
            UpdateLabels();
        }

        /// <summary>
        /// The format argument is ignored in this stub, so the stream always holds a JPEG. Drawing
        /// runs on a copy of each stroke, so a later DeviceDraw or Clear does not change an image
        /// already being drawn.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, ImageConstructionSettings settings)
        {
            settings = settings ?? new ImageConstructionSettings();
            int width = Width > 0 ? (int)Math.Round(Width) : DefaultWidth;
            int height = Height > 0 ? (int)Math.Round(Height) : DefaultHeight;
            Rgb24 background = ToPixel(settings.BackgroundColor ?? BackgroundColor, new Rgb24(255, 255, 255));
            Rgb24 ink = ToPixel(settings.StrokeColor ?? StrokeColor, new Rgb24(0, 0, 0));
            float strokeWidth = settings.StrokeWidth ?? StrokeWidth;
            int radius = Math.Max(0, (int)Math.Round(strokeWidth / 2));

            var strokesToDraw = strokes.ConvertAll(s => new List<Point>(s));
            return Task.Run<Stream>(() =>
            {
                using (var image = new Image<Rgb24>(width, height, background))
                {
                    foreach (List<Point> stroke in strokesToDraw)
                    {
                        for (int i = 1; i < stroke.Count; i++)
                        {
                            DrawLine(image, ink, radius,
                                (int)(stroke[i - 1].X * (width - 1)), (int)(stroke[i - 1].Y * (height - 1)),
                                (int)(stroke[i].X * (width - 1)), (int)(stroke[i].Y * (height - 1)));
                        }
                    }
                    var stream = new MemoryStream();
                    image.SaveAsJpeg(stream);
                    stream.Position = 0;
                    return stream;
                }
            });
        }

        private void Clear()
        {
            strokes.Clear();
            UpdateLabels();
        }

        private void UpdateLabels()
        {
            strokesLabel.Text = strokes.Count == 1 ? "1 stroke" : strokes.Count + " strokes";
            strokesLabel.IsVisible = !IsBlank;
            promptLabel.IsVisible = !string.IsNullOrEmpty(promptLabel.Text);
            clearLabel.Text = clearText;
            clearLabel.IsVisible = !IsBlank && !string.IsNullOrEmpty(clearText);
        }

        private static Rgb24 ToPixel(Color color, Rgb24 fallback)
        {
            // Color.Default has negative parts and a transparent colour has no ink: use the fallback.
            if (color.R < 0 || color.A <= 0)
            {
                return fallback;
            }
            return new Rgb24((byte)Math.Round(color.R * 255), (byte)Math.Round(color.G * 255), (byte)Math.Round(color.B * 255));
        }

        // Bresenham's line, with a square pen of the given radius at every point.
        private static void DrawLine(Image<Rgb24> image, Rgb24 ink, int radius, int x0, int y0, int x1, int y1)
        {
            int dx = Math.Abs(x1 - x0);
            int dy = -Math.Abs(y1 - y0);
            int sx = x0 < x1 ? 1 : -1;
            int sy = y0 < y1 ? 1 : -1;
            int error = dx + dy;
            while (true)
            {
                for (int py = y0 - radius; py <= y0 + radius; py++)
                {
                    for (int px = x0 - radius; px <= x0 + radius; px++)
                    {
                        if (px >= 0 && py >= 0 && px < image.Width && py < image.Height)
                        {
                            image[px, py] = ink;
                        }
                    }
                }
                if (x0 == x1 && y0 == y1)
                {
                    break;
                }
                int doubled = 2 * error;
                if (doubled >= dy)
                {
                    error += dy;
                    x0 += sx;
                }
                if (doubled <= dx)
                {
                    error += dx;
                    y0 += sy;
                }
            }
        }
    }
}
