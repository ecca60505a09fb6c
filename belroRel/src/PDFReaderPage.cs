/*
 * Shows a PDF, downloaded from a file item's URL, in a PDFTronReader, with a back button, a page
 * slider, a page label and a pair of search buttons. The constructor builds the controls and ties
 * the dismiss button's visibility to the opposite of the search button's. It then attaches the
 * handlers and lays out the page. OnAppearing downloads the file and hands the stream to the
 * reader. From then on the reader's events drive the wait indicator, the slider range and the "x
 * of y" label, while moving the slider sets the reader's page.
 */
using System;
using System.IO;
using Xamarin.Forms;
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Styles;
using System.Net.Http;
using beldeLin.Controls.Services;

namespace belroRel
{
    public class PDFReaderPage : iOnHEALINGBasePage
    {
        public void OnCloseDocument(object sender, EventArgs e)
        {
            // Both the reader's OnClose event and the back button's Clicked event lead here.
            ClosePage();
        }

        public void OnDocStartedLoading(object sender, EventArgs e)
        {
            // The wait indicator shown here stays up until the reader raises OnFinishedLoaded,
            // which leads to OnDocFinishedLoaded.
            WaitShow("PleaseWait");
        }

        public async void OnDocFinishedLoaded(object sender, EventArgs e)
        {
            await WaitDismiss();
        }

        public void UpdatePageNumber()
        {
            try
            {
                // Any exception while formatting is swallowed, leaving the label's text as it was.
                if (PageNumber != null && PagingSlider != null)
                {
                    // A slider at 3 with a maximum of 12 gives "3 of 12".
                    PageNumber.Text = string.Format("{0} of {1}", PagingSlider.Value, PagingSlider.Maximum);
                }
            }
            catch
            {
            }
        }

        public void OnSliderEvent(object sender, ValueChangedEventArgs e)
        {
            // Rounds the slider to a whole page, so 2.6 becomes 3. Writing the rounded value back
            // raises ValueChanged once more, but that pass rounds to the same number and so causes
            // no further change.
            PagingSlider.Value = (int)Math.Round(e.NewValue);
            // This is how slider movement reaches the viewer; the reader's own scrolling comes
            // back through OnScrolledToPage.
            PDFreader.PDFViewer.PageNumber = (int)PagingSlider.Value;
            UpdatePageNumber();
        }

        public void OnScrolledToPage(object sender, ScrolledToPageEventArgs e)
        {
            // If this changes the slider's value, OnSliderEvent runs as well and writes the same
            // page back to the viewer.
            PagingSlider.Value = e.ScrolledToPageIndex;
            UpdatePageNumber();
        }

        public void OnPageNumber(object sender, PagesEventArgs e)
        {
            // Once the document reports its page count the slider runs from 1 to that count and
            // starts at 1, replacing the 0 to 4 range set in the constructor; a 12 page document
            // shows "1 of 12". With one page or none the slider keeps 0 to 1 and is disabled, as
            // Minimum must stay below Maximum.
            PDFTronReader.SetPageRange(PagingSlider, e.PagesTotal);
            // Like OnScrolledToPage, this can raise OnSliderEvent, which then moves the viewer to
            // page 1.
            PagingSlider.Value = 1;
            UpdatePageNumber();
        }

        public void OnSearchEvent(object sender, EventArgs e)
        {
            // Only the search button's visibility is flipped here; the dismiss button follows
            // through its negating binding, so the two always swap places.
            SearchButton.IsVisible = !SearchButton.IsVisible;
            PDFreader.OnSearchEvent(null, null);
        }

        public void OnSearchDismissEvent(object sender, EventArgs e)
        {
            SearchButton.IsVisible = !SearchButton.IsVisible;
            PDFreader.OnSearchDismissEvent(null, null);
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children = { PDFreader }
            };
            // On iOS the reader's stack is wrapped in a CustomScrollView; on other platforms the
            // stack is the content itself.
            if (Device.OS == TargetPlatform.iOS)
            {
                Content = new CustomScrollView
                {
                    Content = content
                };
            }
            else
            {
                Content = content;
            }
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children = { PDFreader }
            };
            scrollView = new CustomScrollView
            {
                Content = content,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var fullPageLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { scrollView }
            };
            // On phones the page content is the reader alone.
            Content = PDFreader;
        }

        /// <summary>
        /// If a page deals with different layouts for phone a tablet
        /// Where width and height change with Os switching
        /// Then use this event hendler when the page os the same height and width excat
        /// ie - Tabs and Pages with scrollable content
        /// </summary>
        public override void ResizeOnViewLayoutChanged()
        {
            base.ResizeOnViewLayoutChanged();
            if (PDFreader != null)
            {
                // Passes the page's current Width and Height so the reader is sized to the whole
                // page after a layout change.
                PDFreader.Resize(new Size(Width, Height));
            }
        }

        public override void RegisterEvents()
        {
            // The flag keeps the handlers from being attached twice, which would make every event
            // run its handler twice.
            if (!RegisteredEvents)
            {
                RegisteredEvents = true;

                base.RegisterEvents();

                if (PDFreader != null)
                {
                    // The reader registers its own events before the page subscribes to the
                    // reader's.
                    PDFreader.RegisterEvents();
                    PDFreader.OnClose += OnCloseDocument;
                    PDFreader.OnStartedLoading += OnDocStartedLoading;
                    PDFreader.OnFinishedLoaded += OnDocFinishedLoaded;
                    PDFreader.OnScrollToPageEvent += OnScrolledToPage;
                    PDFreader.OnPageNumberEvent += OnPageNumber;
                }

                if (PagingSlider != null)
                {
                    PagingSlider.ValueChanged += OnSliderEvent;
                }

                if (BackButton != null)
                {
                    BackButton.RegisterEvents();
                    BackButton.Clicked += OnCloseDocument;
                }

                if (SearchButton != null)
                {
                    SearchButton.RegisterEvents();
                    SearchButton.Clicked += OnSearchEvent;
                }

                if (SearchDismissButton != null)
                {
                    SearchDismissButton.RegisterEvents();
                    SearchDismissButton.Clicked += OnSearchDismissEvent;
                }
            }
        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            // This runs without checking the flag and clears it, so the next RegisterEvents
            // attaches everything again. Removing a handler that was never added does nothing in
            // C#.
            RegisteredEvents = false;

            if (PDFreader != null)
            {
                PDFreader.UnRegisterEvents();
                PDFreader.OnClose -= OnCloseDocument;
                PDFreader.OnStartedLoading -= OnDocStartedLoading;
                PDFreader.OnFinishedLoaded -= OnDocFinishedLoaded;
                PDFreader.OnScrollToPageEvent -= OnScrolledToPage;
                PDFreader.OnPageNumberEvent -= OnPageNumber;
            }

            if (PagingSlider != null)
            {
                PagingSlider.ValueChanged -= OnSliderEvent;
            }

            if (BackButton != null)
            {
                BackButton.UnRegisterEvents();
                BackButton.Clicked -= OnCloseDocument;
            }

            if (SearchButton != null)
            {
                SearchButton.UnRegisterEvents();
                SearchButton.Clicked -= OnSearchEvent;
            }

            if (SearchDismissButton != null)
            {
                SearchDismissButton.UnRegisterEvents();
                SearchDismissButton.Clicked -= OnSearchDismissEvent;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Resizes the reader before loading, so it matches the page as it appears.
            ResizeOnViewLayoutChanged();
            if (App.MasterPage != null)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
            try
            {
                // The file name passed along is the last segment of the URL, so a URL ending in
                // /docs/guide.pdf gives guide.pdf.
                var stream = Downloader.DownloadWebStream(PDFFile.Url, Path.GetFileName(PDFFile.Url));
                PDFreader.LoadDocument(stream);
            }
            catch (Exception ex)
            {
                // Any failure to download or load is shown to the user as an alert with the
                // exception's message, and the page stays open.
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        PDFTronReader PDFreader;
        StackLayout NavBar;
        public iOnImageButton BackButton;
        public CustomSlider PagingSlider;
        public Label PageNumber;
        public iOnImageButton SearchButton;
        public iOnImageButton SearchDismissButton;
        IDownloader Downloader;
        PDFFileItem PDFFile;
        /// <summary>
        /// Set by RegisterEvents and cleared by UnRegisterEvents.
        /// </summary>
        bool RegisteredEvents = false;

        public PDFReaderPage(PDFFileItem PDFFile, bool withDocClose = false)
        {
            // Keeps the page inside the iOS safe area.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // The downloader comes from the FreshMvvm IoC container, so it must be registered
            // there before this page is built.
            Downloader = FreshMvvm.FreshIOC.Container.Resolve<IDownloader>();
            
            this.PDFFile = PDFFile;
            Title = PDFFile.Pagetitle;
            ThemeColor = PDFFile.Themecolor;
            // The back button is visible only when the caller passes withDocClose as true.
            BackButton = new iOnImageButton()
            {
                Image = (FileImageSource)"BackArrow.png",
                WidthRequest = 30,
                HeightRequest = 30,
                IsVisible = withDocClose
            };
            // This 0 to 4 range only serves until OnPageNumber sets the range from the document's
            // page count.
            PagingSlider = new CustomSlider
            {
                Minimum = 0,
                Maximum = 4,
                Value = 0,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                ThemeColor = Color.White
            };
            PageNumber = new Label()
            {
                TextColor = Color.White,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
                FontSize = Device.OnPlatform<int>(14, 12, 14),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = Device.OnPlatform<int>(70, 70, 70),
                BackgroundColor = Color.Transparent,
                Text = " "
            };
            SearchButton = new iOnImageButton()
            {
                Image = (FileImageSource)"Search.png",
                WidthRequest = 30,
                HeightRequest = 30,
                IsVisible = true
            };
            SearchDismissButton = new iOnImageButton()
            {
                Image = (FileImageSource)"Search.png",
                WidthRequest = 30,
                HeightRequest = 30
            };
            // When the SearchButton IsVisible... visa versa for this
            SearchDismissButton.BindingContext = SearchButton;
            // The binding is OneWay from SearchButton.IsVisible through NegateBooleanConverter, so
            // the dismiss button is shown exactly when the search button is hidden.
            SearchDismissButton.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));
            NavBar = new StackLayout
            {
                Style = beldeLin.Styles.IonStyles.ClearBarViewStyle,
                BackgroundColor = this.ThemeColor,
                Opacity = 1.0,
                HeightRequest = 60,
                Children = {
                    BackButton,
                    PagingSlider,
                    PageNumber,
                    SearchButton,
                    SearchDismissButton
                }
            };
            // The reader is requested at the full screen width and the screen height less 120, so
            // an 800 high screen gives 680.
            PDFreader = new PDFTronReader(new Size(App.ScreenSize.Width, App.ScreenSize.Height - 60 - 60), PDFFile, withDocClose, false)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Handlers are attached before the layout is set, and the flag makes any later
            // RegisterEvents call do nothing until UnRegisterEvents runs.
            RegisterEvents();
            Setlayout();
        }
    }
}
