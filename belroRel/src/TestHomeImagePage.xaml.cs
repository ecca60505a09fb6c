/*
 * Code-behind that only loads the page's XAML markup.
 */
using Xamarin.Forms;


namespace belroRel
{
    public partial class TestHomeImagePage : ContentPage
    {
        public TestHomeImagePage()
        {
            InitializeComponent();
        }
    }
}
