/*
 * Code-behind for the document reorder page; it only loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace belroRel
{
	public partial class DocumentReorderPage : ContentPage
	{
		public DocumentReorderPage()
		{
			InitializeComponent();
		}
	}
}
