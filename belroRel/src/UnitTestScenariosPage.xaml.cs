/*
 * Lists the test scenarios for one page. A tap opens the chosen scenario, and any error is
 * reported in an alert.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using beldeLin.Utilities.AppSettings;

namespace belroRel
{
	public partial class UnitTestScenariosPage : ContentPage
	{
		public UnitTestScenariosPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs the tapped row's ViewPageCommand, then clears the selection so the same row can be
		/// tapped again.
		/// </summary>
		async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			try
			{

				ListView lView = sender as ListView;
				UnitTestScenariosItemViewModel item = lView.SelectedItem as UnitTestScenariosItemViewModel;
				if (item != null)
				{
					item.ViewPageCommand.Execute(null);
				}

				lView.SelectedItem = null;
			}
			catch (System.Exception ex)
			{
				await DisplayAlert("Error", ex.Message, "OK");
			}



		}

	}
}
