// Stand-in for Xam.Plugin.Media (PickMediaOptions, StoreCameraMediaOptions, PhotoSize): how a
// taken or picked photo is stored. PhotoSize scales the picture (Medium 50%, Large 75%) and
// CompressionQuality (0-100) is the JPEG quality it is saved with.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        // The default: the picture keeps its size.
        Full,
        Medium,
        Large
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CompressionQuality { get; set; } = 100;

        public bool SaveToAlbum { get; set; }
    }
}
