/*
 * Code-behind for a list page that runs the tapped row's ViewPageCommand. It then clears the
 * selection, and any exception is shown in an alert.
 */
using System;
using Xamarin.Forms;

namespace belroRel
{
    public partial class UnitTestsPage : ContentPage
    {
        public UnitTestsPage()
        {
            InitializeComponent();
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var listView = (sender as ListView);
                if (listView != null)
                {
                    // Reads the list's SelectedItem rather than the tapped item carried by the
                    // event arguments.
                    var item = listView.SelectedItem as UnitTestsItemViewModel;
                    if (item != null)
                    {
                        item.ViewPageCommand.Execute(null);
                        // Clearing the selection lets the same row fire again when it is tapped
                        // next.
                        listView.SelectedItem = null;
                    }
                }

            }
            catch (Exception ex)
            {
                // Because the handler is async void, catching here keeps failures from escaping
                // unobserved.
                await DisplayAlert("Error", ex.Message, "OK");
            }

        }
    }
}
