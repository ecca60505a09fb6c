/*
 * Supplies the PDF viewer with a document stream chosen by the form of the URL. A web address is
 * downloaded, a file URL is read from disk, and anything else is loaded as an embedded resource.
 * Init only stores the input and title; the load happens in ViewIsAppearing, so it runs again each
 * time the view appears. Failures in either step are shown to the user in an alert.
 */
using System;
using System.IO;
using beldeLin.Controls.Services;
using Xamarin.Forms;

namespace belroRel
{
    public class PDFViewerViewModel : BaseViewModel
    {
        public class Input
        {
            public string Url { get; set; }
            public string Title { get; set; }
        }


        /// <summary>
        /// Backing field for DocumentStream; bindings see a change only when a different stream
        /// object is assigned.
        /// </summary>
        Stream documentStream;
        /// <summary>
        /// Gets or sets document stream of 'SfPdfViewer'.
        /// </summary>
        public Stream DocumentStream
        {
            get { return documentStream; }
            set
            {
                if (object.Equals(documentStream, value))
                {
                    return;
                }

                documentStream = value;
                RaisePropertyChanged("DocumentStream");
            }
        }

        /// <summary>
        /// Kept from Init for use when the view appears.
        /// </summary>
        private PDFViewerViewModel.Input data;

        internal readonly IDownloader Downloader;

        public override async void Init(object initData)
        {
            base.Init(initData);
            try
            {
                data = initData as PDFViewerViewModel.Input;
                if (data != null)
                {
                    Title = data.Title;
                }
            }
            catch (Exception ex)
            {
                await CoreMethods.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            try
            {
                if (data != null && !string.IsNullOrEmpty(data.Url))
                {
                    if (data.Url.ToLower().StartsWith("http"))
                    {
                        DocumentStream = Downloader.DownloadWebStream(data.Url, Path.GetFileName(data.Url));
                    }
                    else if (data.Url.ToLower().StartsWith("file"))
                    {
                        //Local File
                        IDownloader downloader = FreshMvvm.FreshIOC.Container.Resolve<IDownloader>();
                        // On iOS the downloader turns the URL into an absolute path; elsewhere the
                        // first six characters, the length of "file:/", are dropped.
                        string filepath = data.Url;
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            filepath = await downloader.GetAbsolutePathForiOS(data.Url);
                        }
                        else
                        {
                            filepath = filepath.Remove(0, 6);
                        }
                        Stream stream = new MemoryStream();
                        // The file is copied into a MemoryStream, which stays usable after the
                        // using block closes the file.
                        using (FileStream file = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                        {
                            file.CopyTo(stream);
                            DocumentStream = stream;
                        }
                    }
                    else
                    {
                        // The URL is treated as a resource name inside the "belroRel.Assets.PDF"
                        // namespace.
                        DocumentStream = ResourceHelper.GetStream(data.Url, "belroRel.Assets.PDF");
                    }
                }
            }
            catch (Exception ex)
            {
                await CoreMethods.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Only the web branch uses this injected downloader; the file branch resolves its own from
        /// the FreshMvvm container.
        /// </summary>
        public PDFViewerViewModel(IDownloader downloader)
        {
            Downloader = downloader;
        }
    }
}
