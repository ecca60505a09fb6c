/*
 * Builds the page's XAML-defined view and, when the configuration reports a simulator, tints the
 * scanner control lime.
 */
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;

namespace belroRel
{
    public partial class DocumentScannerPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// The "as" cast yields null when the binding context is unset or another type.
        /// </summary>
        public DocumentScannerViewModel Model => BindingContext as DocumentScannerViewModel;

        public DocumentScannerPage()
        {
            // Must precede the simulator check, which uses the scanner control this creates.
            InitializeComponent();
            if (EnvironmentHelper.Configuration.IsSimulator)
            {
                scanner.BackgroundColor = Color.Lime; // Renders for simulator only. 
            }
        }
    }
}
