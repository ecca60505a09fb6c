/*
 * Page model for the document photo edit page, with no behaviour yet.
 */
using FreshMvvm;

namespace belroRel
{
	public class DocumentPhotoEditViewModel : BaseViewModel
	{
		public DocumentPhotoEditViewModel ()
		{
		}
	}
}
