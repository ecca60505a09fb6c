/*
 * Declares opening a gallery with a theme color and limit, and clearing files.
 */
namespace beldeLin.Utilities.Media
{
	
    public interface IMediaService
    {
		System.Threading.Tasks.Task OpenGallery(Xamarin.Forms.Color themeColor,int Limit);
        void ClearFiles(System.Collections.Generic.List<string> filePaths);
	}
}
