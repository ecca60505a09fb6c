// Stand-in for the document scanner SDK's entry points (ScanbotSDK.Xamarin.Android.SBSDK):
// page detection and cropping on a picture, picture filters (ImageSharp) and making a PDF of
// pictures (PDFsharp), one page per picture, each page the size of its picture (a pixel to a
// point).
using System;
using System.IO;
using Net.Doo.Snap.Lib.Detector;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using ScanbotSDK.Xamarin;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Uri = global::Android.Net.Uri;

namespace ScanbotSDK.Xamarin.Android
{
    public static class SBSDK
    {
        /// <summary>
        /// Looks for the page on the picture; when one is found, Image is the page cut out of it
        /// (a new Bitmap). The picture itself is left as it is.
        /// </summary>
        public static DocumentDetectionResult DocumentDetection(global::Android.Graphics.Bitmap bitmap)
        {
            var detector = new ContourDetector();
            DetectionResult detection = detector.Detect(bitmap);

            var result = new DocumentDetectionResult();
            switch (detection)
            {
                case DetectionResult.Ok:
                    result.Status = DocumentDetectionStatus.Ok;
                    break;
                case DetectionResult.OkButBadAngles:
                    result.Status = DocumentDetectionStatus.OkBadAngles;
                    break;
                case DetectionResult.OkButBadAspectRatio:
                    result.Status = DocumentDetectionStatus.OkBadAspectRatio;
                    break;
                case DetectionResult.OkButTooSmall:
                    result.Status = DocumentDetectionStatus.ErrorTooSmall;
                    break;
                case DetectionResult.ErrorTooDark:
                    result.Status = DocumentDetectionStatus.ErrorTooDark;
                    break;
                default:
                    result.Status = DocumentDetectionStatus.ErrorNothingDetected;
                    break;
            }
            if (result.Status.IsOk())
            {
                result.Image = ContourDetector.Crop(bitmap, detector.PolygonF);
            }
            return result;
        }

        /// <summary>
        /// A new picture: the given one with the filter applied.
        /// </summary>
        public static global::Android.Graphics.Bitmap ApplyImageFilter(global::Android.Graphics.Bitmap bitmap, ImageFilter filter)
        {
            Image<Rgba32> filtered = bitmap.Image.Clone(context =>
            {
                switch (filter)
                {
                    case ImageFilter.Grayscale:
                        context.Grayscale();
                        break;
                }
            });
            return global::Android.Graphics.Bitmap.FromImage(filtered);
        }

        /// <summary>
        /// Writes a PDF at the output's path with one page for each picture, in order. Fails
        /// when a picture cannot be read.
        /// </summary>
        public static void CreatePDF(Uri[] images, Uri output)
        {
            string outputPath = PathOf(output);
            string folder = System.IO.Path.GetDirectoryName(outputPath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            using (var document = new PdfDocument())
            {
                foreach (Uri picture in images)
                {
                    using (var jpeg = new MemoryStream())
                    {
                        using (Image image = Image.Load(PathOf(picture)))
                        {
                            image.Save(jpeg, new JpegEncoder { Quality = 90 });
                        }
                        jpeg.Position = 0;
                        using (XImage pageImage = XImage.FromStream(jpeg))
                        {
                            PdfPage page = document.AddPage();
                            page.Width = XUnit.FromPoint(pageImage.PixelWidth);
                            page.Height = XUnit.FromPoint(pageImage.PixelHeight);
                            using (XGraphics graphics = XGraphics.FromPdfPage(page))
                            {
                                graphics.DrawImage(pageImage, 0, 0, pageImage.PixelWidth, pageImage.PixelHeight);
                            }
                        }
                    }
                }
                document.Save(outputPath);
            }
        }

        /// <summary>
        /// The file a Uri names: a file Uri's path, or a plain path parsed as a Uri.
        /// </summary>
        private static string PathOf(Uri uri)
        {
            string path = uri.Path;
            return string.IsNullOrEmpty(path) ? uri.ToString() : path;
        }
    }
}
