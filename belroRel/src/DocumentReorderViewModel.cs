/*
 * Page model for the document reorder page, with no behaviour yet.
 */
using FreshMvvm;

namespace belroRel
{
	public class DocumentReorderViewModel : BaseViewModel
	{
		public DocumentReorderViewModel ()
		{
		}
	}
}
