/*
 * Contract for an asynchronous gallery import, given a photo limit and the current photo count.
 */
using System.Threading.Tasks;

namespace belroRel
{
    public interface IGalleryService
    {
        Task ImportFromGallery(int MaxPhotoLimit, int PhotoCount);
    }
}
