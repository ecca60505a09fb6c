// Stand-in for the document scanner SDK's shared types (ScanbotSDK.Xamarin:
// DocumentDetectionResult, DocumentDetectionStatus and its IsOk, ImageFilter): the outcome of
// a page detection on a picture, and the picture filters.
namespace ScanbotSDK.Xamarin
{
    public enum DocumentDetectionStatus
    {
        Ok,
        OkBadAngles,
        OkBadAspectRatio,
        OkBadQuality,
        ErrorNothingDetected,
        ErrorTooSmall,
        ErrorTooDark
    }

    public static class DocumentDetectionStatusExtensions
    {
        /// <summary>
        /// Whether a page was found, good or not so good.
        /// </summary>
        public static bool IsOk(this DocumentDetectionStatus status)
        {
            return status == DocumentDetectionStatus.Ok
                || status == DocumentDetectionStatus.OkBadAngles
                || status == DocumentDetectionStatus.OkBadAspectRatio
                || status == DocumentDetectionStatus.OkBadQuality;
        }
    }

    public class DocumentDetectionResult
    {
        public DocumentDetectionStatus Status { get; set; }

        /// <summary>
        /// The page cut out of the picture (an Android.Graphics.Bitmap) when one was found, else
        /// null.
        /// </summary>
        public object Image { get; set; }
    }

    public enum ImageFilter
    {
        Grayscale
    }
}
