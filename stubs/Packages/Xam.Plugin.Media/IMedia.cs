// Stand-in for Xam.Plugin.Media (IMedia): the camera and the photo gallery.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}
