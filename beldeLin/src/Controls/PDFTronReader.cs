/*
 * A Xamarin.Forms PDF reader view wraps a Syncfusion SfPdfViewer and lays a hidden search bar and
 * a bottom navigation bar (back, paging slider, page label, search toggle) over it in one grid
 * cell. The paging slider holds the current page: document load, page-count and scroll
 * notifications write its Value, and its ValueChanged handler moves the viewer and refreshes the
 * "x of y" label. None of the input handlers act until RegisterEvents is called, and
 * UnRegisterEvents detaches the same set; each handler re-raises a public event so the host can
 * respond. PDFTronReaderContentView turns writes to its Pages and ScrolledToPage setters into
 * events whose argument types match the reader's OnPagesEvent and OnScrolledToPageEvent.
 * PhoneButton shows a translated label and number and opens a tel: URI on tap.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using beldeLin.Languages;
using beldeLin.Styles;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace beldeLin.Controls
{
    /// <summary>
    /// Controls are public fields so a host can reach into them directly; the constructor only
    /// builds the layout and attaches no handlers.
    /// </summary>
    public class PDFTronReader : ContentView
    {
        /// <summary>
        /// Passed as the first argument of the TextEntryField constructor for the search entry.
        /// </summary>
        const string Search = "Search";

        public SfPdfViewer PDFViewer;
        public CustomSlider PagingSlider;
        public Label PageNumber;
        public iOnImageButton BackButton;

        public iOnImageButton SearchButton;
        public iOnImageButton SearchNextButton;
        public iOnImageButton SearchDismissButton;
        public StackLayout SearchBar;
        /// <summary>
        /// Base offsets for the search bar slide in SetVisibilitySearchBar; nothing shown here
        /// changes them from 0, so the bar moves between its own position and one bar height lower.
        /// </summary>
        double SearchX = 0;
        double SearchY = 0;

        StackLayout NavBar;

        public TextEntryField SearchText;

        /// <summary>
        /// When true, 60 units at the bottom are kept for NavBar, matching its HeightRequest, and
        /// Resize shortens the viewer by that amount.
        /// </summary>
        bool WithNavBar = true;

        /// <summary>
        /// Sizes only the viewer, not the bars. Example: with the nav bar, a 400 by 800 size lays
        /// out the viewer at 400 by 740; without it, 400 by 800. Does nothing if PDFViewer is null.
        /// </summary>
        public void Resize(Size size)
        {
            if (PDFViewer != null)
            {
                PDFViewer.Layout(new Rectangle(new Point(0, 0), new Size(size.Width, size.Height - (WithNavBar ? 60 : 0))));
                PDFViewer.HeightRequest = size.Height - (WithNavBar ? 60 : 0);
                PDFViewer.WidthRequest = size.Width;
            }
        }

        /// <summary>
        /// _file must not be null, because its Themecolor is read for both bar backgrounds.
        /// withClose only controls whether the back button is visible.
        /// </summary>
        public PDFTronReader(Size size, PDFFileItem _file, bool withClose = false, bool withNavBar = true)
        {
            WithNavBar = withNavBar;
            PDFViewer = new SfPdfViewer();

            BackButton = new iOnImageButton()
            {
                Image = "BackArrow.png",
                WidthRequest = 30,
                HeightRequest = 30,
                IsVisible = withClose
            };

            // Placeholder range until a document reports its page count. PDFViewer_DocumentLoaded
            // or OnPagesEvent then resets it through SetPageRange.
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
            // Starts as a single space so the label keeps its height until UpdatePageNumber writes
            // the first "x of y" text; 70 units of width hold that text.
            PageNumber = new Label
            {
                TextColor = Color.White,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
                FontSize = Device.OnPlatform<int>(14, 12, 14),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = Device.OnPlatform<int>(70, 70, 70),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                Text = " "
            };

            SearchButton = new iOnImageButton()
            {
                Image = "Search.png",
                WidthRequest = 30,
                HeightRequest = 30,
                IsVisible = true
            };

            SearchText = new TextEntryField(Search, EntryFieldTypeStyle.FieldEntrySearchStyle, EntryFieldTypeStyle.FieldEntrySearchStyle, EntryFieldTypeViewStyle.FieldSearchEntryViewStyle, false, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 25,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 0,
                HiddenTopSeparator = true,
                Opacity = 1
            };
            // Sits inside SearchBar, not the nav bar, and only raises OnNextSearch; the reader
            // itself runs no search.
            SearchNextButton = new iOnImageButton()
            {
                Image = "Search.png",
                WidthRequest = 30,
                HeightRequest = 30,
            };

            SearchDismissButton = new iOnImageButton()
            {
                Image = "SearchDismiss.png",
                WidthRequest = 30,
                HeightRequest = 30,
            };
            // The dismiss button takes SearchButton as its binding source, so its IsVisible
            // follows SearchButton's IsVisible through NegateBooleanConverter, OneWay.
            SearchDismissButton.BindingContext = SearchButton;
            // OnSearchEvent and OnSearchDismissEvent flip SearchButton.IsVisible, and this binding
            // carries each flip over to the dismiss button.
            SearchDismissButton.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));

            // Hidden at start and pinned to the top of the shared grid cell, so when shown it
            // covers the top of the page at 0.7 opacity.
            SearchBar = new StackLayout
            {
                Style = IonStyles.ClearBarViewStyle,
                BackgroundColor = _file.Themecolor,
                Opacity = 0.7,
                HeightRequest = 45,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Children =
                {
                    new Frame
                    {
                         Padding = new Thickness(10,0,10,0),
                        Margin = new Thickness(10,10,10,10),
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Content = SearchText,
                        IsClippedToBounds = true,
                        BackgroundColor = Color.White,
                        OutlineColor = Color.Transparent,
                        HasShadow = false
                    },
                    SearchNextButton
                }
            };
            // Bottom-aligned in the same cell as the viewer; its 60-unit height is the amount
            // Resize subtracts.
            NavBar = new StackLayout
            {
                IsVisible = WithNavBar,
                Style = IonStyles.ClearBarViewStyle,
                BackgroundColor = _file.Themecolor,
                Opacity = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 60,
                Children =
                {
                    BackButton,
                    PagingSlider,
                    PageNumber,
                    SearchButton,
                    SearchDismissButton
                }
            };
            // A single star row and column, so every child fills the same cell and overlaps;
            // children added later draw on top of earlier ones.
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = GridLength.Star
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = GridLength.Star
                    }
                },
                Padding = 0
            };
            // Add order sets stacking: viewer at the back, then the search bar, then the nav bar
            // in front.
            grid.Children.Add(PDFViewer, 0, 0);
            grid.Children.Add(SearchBar, 0, 0);
            // The nav bar is left out of the tree entirely, not just hidden, when withNavBar is
            // false.
            if (WithNavBar)
            {
                grid.Children.Add(NavBar, 0, 0);
            }
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = grid;
        }

        public event EventHandler<System.EventArgs> OnStartedLoading;
        /// <summary>
        /// Public handler for a host to attach; re-raises the arguments as OnStartedLoading with
        /// this reader as sender.
        /// </summary>
        public void OnDocStartedLoadingEvent(object sender, DocLoadingEventArgs e)
        {
            OnStartedLoading?.Invoke(this, e);
        }

        public event EventHandler<System.EventArgs> OnFinishedLoaded;
        /// <summary>
        /// Same relay pattern for the end of loading, raised as OnFinishedLoaded;
        /// PDFViewer_DocumentLoaded also raises OnFinishedLoaded directly.
        /// </summary>
        public void OnDocFinishedLoadedEvent(object sender, DocLoadingEventArgs e)
        {
            OnFinishedLoaded?.Invoke(this, e);
        }


        /// <summary>
        /// Must run after construction for paging, search and back to work. C# events keep
        /// duplicates, so calling this twice without UnRegisterEvents makes each handler run twice
        /// per event.
        /// </summary>
        public void RegisterEvents()
        {
            if (PDFViewer != null)
            {
                PDFViewer.DocumentLoaded += PDFViewer_DocumentLoaded;
            }
            if (PagingSlider != null)
            {
                PagingSlider.ValueChanged += OnSliderEvent;
            }
            if (BackButton != null)
            {
                // The button's own RegisterEvents runs before Clicked is attached, and the same
                // order is used for every button below.
                BackButton.RegisterEvents();
                BackButton.Clicked += OnBackEvent;
            }

            if (SearchButton != null)
            {
                SearchButton.RegisterEvents();
                SearchButton.Clicked += OnSearchEvent;
            }
            if (SearchNextButton != null)
            {
                SearchNextButton.RegisterEvents();
                SearchNextButton.Clicked += OnSearchNextEvent;
            }
            if (SearchDismissButton != null)
            {
                SearchDismissButton.RegisterEvents();
                SearchDismissButton.Clicked += OnSearchDismissEvent;
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents handler for handler; call it before discarding the reader so the
        /// subscriptions it added are removed.
        /// </summary>
        public void UnRegisterEvents()
        {
            if (PDFViewer != null)
            {
                PDFViewer.DocumentLoaded -= PDFViewer_DocumentLoaded;
            }
            if (PagingSlider != null)
            {
                PagingSlider.ValueChanged -= OnSliderEvent;
            }
            if (BackButton != null)
            {
                BackButton.UnRegisterEvents();
                BackButton.Clicked -= OnBackEvent;
            }


            if (SearchButton != null)
            {
                SearchButton.UnRegisterEvents();
                SearchButton.Clicked -= OnSearchEvent;
            }
            if (SearchNextButton != null)
            {
                SearchNextButton.UnRegisterEvents();
                SearchNextButton.Clicked -= OnSearchNextEvent;
            }
            if (SearchDismissButton != null)
            {
                SearchDismissButton.UnRegisterEvents();
                SearchDismissButton.Clicked -= OnSearchDismissEvent;
            }
        }

        void PDFTronView_PageChanged(object sender, PageChangedEventArgs args)
        {
        }

        /// <summary>
        /// Raised from both OnPagesEvent and PDFViewer_DocumentLoaded, each time with the total
        /// page count.
        /// </summary>
        public event EventHandler<PagesEventArgs> OnPageNumberEvent;
        public void OnPagesEvent(object sender, PagesEventArgs e)
        {
            // SetPageRange keeps Minimum below Maximum, as the Xamarin.Forms Slider requires. Setting
            // Value here raises ValueChanged, which moves the viewer to page 1 once events are
            // registered.
            SetPageRange(PagingSlider, e.PagesTotal);
            PagingSlider.Value = 1;
            UpdatePageNumber();
            if (OnPageNumberEvent != null)
            {
                OnPageNumberEvent.Invoke(this, e);
            }
        }

        // Sets a paging slider to 1..pages. With one page or none the slider needs Minimum below
        // Maximum, so it keeps 0..1 and is disabled.
        public static void SetPageRange(Slider slider, int pages)
        {
            // Minimum goes to 0 before Maximum changes so the range never inverts midway. Example:
            // from 1..10 to a one-page document, Minimum 0 then Maximum 1 gives 0..1; from 0..4 to
            // 10 pages, Maximum 10 then Minimum 1 gives 1..10.
            slider.Minimum = 0;
            slider.Maximum = Math.Max(pages, 1);
            if (pages > 1) slider.Minimum = 1;
            slider.IsEnabled = pages > 1;
        }

        /// <summary>
        /// Hands the stream to the viewer without disposing it; the page range is updated later by
        /// PDFViewer_DocumentLoaded, once RegisterEvents has attached it.
        /// </summary>
        public void LoadDocument(System.IO.Stream documenStream)
        {
            PDFViewer.LoadDocument(documenStream);
        }

        void PDFViewer_DocumentLoaded(object sender, EventArgs args)
        {
            try
            {
                // Same range update as OnPagesEvent, but taken from the loaded document. Any
                // exception is swallowed below, and then neither OnFinishedLoaded nor
                // OnPageNumberEvent is raised.
                SetPageRange(PagingSlider, PDFViewer.PageCount);
                // Setting Value raises ValueChanged, so OnSliderEvent writes the same page back to
                // the viewer and raises OnPageSliderChanged.
                PagingSlider.Value = PDFViewer.PageNumber;
                UpdatePageNumber();
                if (OnFinishedLoaded != null)
                {
                    OnFinishedLoaded.Invoke(this, EventArgs.Empty);
                }
                if (OnPageNumberEvent != null)
                {
                    OnPageNumberEvent.Invoke(this, new PagesEventArgs() { PagesTotal = PDFViewer.PageCount });
                }
            }
            catch (Exception)
            {
            }
        }


        public event EventHandler<ScrolledToPageEventArgs> OnScrollToPageEvent;
        /// <summary>
        /// The index goes straight into the slider, which clamps it to Minimum..Maximum; the
        /// resulting ValueChanged then moves the viewer through OnSliderEvent.
        /// </summary>
        public void OnScrolledToPageEvent(object sender, ScrolledToPageEventArgs e)
        {
            PagingSlider.Value = e.ScrolledToPageIndex;
            UpdatePageNumber();
            if (OnScrollToPageEvent != null)
            {
                OnScrollToPageEvent.Invoke(this, e);
            }
        }

        /// <summary>
        /// Reads both numbers from the slider, so the label shows the slider's state. Example:
        /// Value 3 and Maximum 12 give "3 of 12"; a one-page or empty document shows "x of 1".
        /// Exceptions are ignored.
        /// </summary>
        public void UpdatePageNumber()
        {
            try
            {
                if (PageNumber != null && PagingSlider != null)
                {
                    PageNumber.Text = string.Format("{0} of {1}", PagingSlider.Value, PagingSlider.Maximum);
                }
            }
            catch { }
        }

        public event EventHandler<System.EventArgs> OnPageSliderChanged;
        /// <summary>
        /// Rounds to a whole page with banker's rounding: 3.6 becomes 4 and 2.5 becomes 2. Writing
        /// the rounded Value back re-enters this handler once with the whole number; that inner
        /// call sets the same Value, which raises no further event.
        /// </summary>
        public void OnSliderEvent(object sender, ValueChangedEventArgs e)
        {
            PagingSlider.Value = (int)(Math.Round(e.NewValue));
            // For a fractional drag, the nested call and then this outer call both set the page
            // and raise OnPageSliderChanged, so the host sees the event twice.
            PDFViewer.PageNumber = (int)PagingSlider.Value;
            UpdatePageNumber();
            if (OnPageSliderChanged != null)
            {
                OnPageSliderChanged.Invoke(this, e);
            }
        }


        public event EventHandler<System.EventArgs> OnClose;
        /// <summary>
        /// Only relays the click as OnClose; closing or popping the view is left to the host.
        /// </summary>
        public void OnBackEvent(object sender, EventArgs e)
        {
            if (OnClose != null)
            {
                OnClose.Invoke(this, e);
            }
        }

        public event EventHandler<System.EventArgs> OnSearch;
        /// <summary>
        /// Flips the search button rather than hiding it, and shows the bar at once without the
        /// SetVisibilitySearchBar animation; the search itself is left to OnSearch handlers.
        /// </summary>
        public void OnSearchEvent(object sender, EventArgs e)
        {
            SearchButton.IsVisible = !SearchButton.IsVisible;
            SearchBar.IsVisible = true;
            if (OnSearch != null)
            {
                OnSearch.Invoke(this, e);
            }
        }

        public event EventHandler<System.EventArgs> OnNextSearch;
        /// <summary>
        /// Relay only; a handler can read the query from the public SearchText field.
        /// </summary>
        public void OnSearchNextEvent(object sender, EventArgs e)
        {
            if (OnNextSearch != null)
            {
                OnNextSearch.Invoke(this, e);
            }
        }

        public event EventHandler<System.EventArgs> OnSearchDismiss;
        /// <summary>
        /// Hides the bar at once, without the fade and slide that SetVisibilitySearchBar uses.
        /// </summary>
        public void OnSearchDismissEvent(object sender, EventArgs e)
        {
            SearchButton.IsVisible = !SearchButton.IsVisible;
            SearchBar.IsVisible = false;
            if (OnSearchDismiss != null)
            {
                OnSearchDismiss.Invoke(this, e);
            }
        }

        /// <summary>
        /// Fade and slide run together over 500 ms. When showing, the bar is made visible first so
        /// the animation can be seen; when hiding, it is made invisible only after the slide down
        /// by its own height finishes. Both branches return true once the animations complete.
        /// </summary>
        public async Task<bool> SetVisibilitySearchBar(bool inshow)
        {
            if (inshow)
            {
                SearchBar.IsVisible = true;
                // Fades to full opacity, not the 0.7 set in the constructor, so after this the bar
                // stays opaque.
                await Task.WhenAll(
                    SearchBar.FadeTo(1, 500, Easing.SinIn),
                    SearchBar.TranslateTo(SearchX, SearchY, 500, Easing.SinIn)
                );
            }
            else
            {
                await Task.WhenAll(
                    SearchBar.FadeTo(0, 500, Easing.SinIn),
                    SearchBar.TranslateTo(SearchX, SearchY + SearchBar.Height, 500, Easing.SinIn)
                );
                SearchBar.IsVisible = false;
            }
            return true;
        }
    }
    /// <summary>
    /// Plain data holder for a document entry; PDFTronReader reads only Themecolor from it.
    /// </summary>
    public class PDFFileItem
    {
        public PDFFileItem()
        {
        }

        public PDFFileItem(string _pagetitle, string _url, Color _themecolor)
        {
            Pagetitle = _pagetitle;
            Url = _url;
            Themecolor = _themecolor;
        }

        /// <summary>
        /// Same as the three-argument constructor plus trackabletitle, which the other constructors
        /// leave null.
        /// </summary>
        public PDFFileItem(string _pagetitle, string _trackabletitle, string _url, Color _themecolor)
        {
            trackabletitle = _trackabletitle;
            Pagetitle = _pagetitle;
            Url = _url;
            Themecolor = _themecolor;
        }

        public string trackabletitle { get; set; }
        public string Pagetitle { get; set; }
        public string Url { get; set; }
        public Color Themecolor { get; set; }


    }
    /// <summary>
    /// Fixes its requested size to the given size and centers itself; strFile and ThemeColor are
    /// stored for the caller and not read again in this class.
    /// </summary>
    public class PDFTronReaderContentView : ContentView
    {
        public string strFile;
        public Color ThemeColor;
        public PDFTronReaderContentView(Size size, string _strfile, Color themecolor)
        {
            WidthRequest = size.Width;
            HeightRequest = size.Height;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            strFile = _strfile;
            ThemeColor = themecolor;
        }

        public static BindableProperty SearchTextProperty = BindableProperty.Create<PDFTronReaderContentView, string>(p => p.SearchText, string.Empty, BindingMode.TwoWay, propertyChanging: (bindable, oldvalue, newvalue) =>
        {
            var mybindable = (PDFTronReaderContentView)bindable;
            mybindable.SearchText = newvalue;
        });

        /// <summary>
        /// Stored in a bindable property, empty by default, with TwoWay as the default binding mode
        /// so a bound source also gets changes made here.
        /// </summary>
        public string SearchText
        {
            get
            {
                return (string)GetValue(SearchTextProperty);
            }
            set { SetValue(SearchTextProperty, value); }
        }

        public static BindableProperty CurrentPageProperty = BindableProperty.Create<PDFTronReaderContentView, int>(p => p.CurrentPage, default(int), BindingMode.TwoWay, propertyChanging: (bindable, oldvalue, newvalue) =>
        {
            var mybindable = (PDFTronReaderContentView)bindable;
            mybindable.CurrentPage = newvalue;
        });

        /// <summary>
        /// Bindable, default 0, TwoWay by default like SearchText.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return (int)GetValue(CurrentPageProperty);
            }
            set { SetValue(CurrentPageProperty, value); }
        }

        public static BindableProperty LayoutChangedProperty = BindableProperty.Create<PDFTronReaderContentView, bool>(p => p.LayoutChanged, default(bool), BindingMode.TwoWay, propertyChanging: (bindable, oldvalue, newvalue) =>
        {
            var mybindable = (PDFTronReaderContentView)bindable;
            mybindable.LayoutChanged = newvalue;
        });

        /// <summary>
        /// Bindable, default false, TwoWay by default.
        /// </summary>
        public bool LayoutChanged
        {
            get
            {
                return (bool)GetValue(LayoutChangedProperty);
            }
            set { SetValue(LayoutChangedProperty, value); }
        }

        /// <summary>
        /// Write-only and stores nothing: each assignment, even of the same count, raises
        /// PagesEvent when it has subscribers, and does nothing otherwise.
        /// </summary>
        public int Pages
        {
            set
            {
                if (PagesEvent != null)
                {
                    PagesEventArgs context = new PagesEventArgs
                    {
                        PagesTotal = value
                    };
                    PagesEvent(this, context);
                }
            }
        }


        public event EventHandler<PagesEventArgs> PagesEvent;
        /// <summary>
        /// used for scrolling
        /// </summary>
        public int ScrolledToPage
        {
            set
            {
                // A value of 0 is ignored, so assigning 0 never raises ScrolledToPageEvent.
                if (value == 0) return;
                if (ScrolledToPageEvent != null)
                {
                    ScrolledToPageEventArgs context = new ScrolledToPageEventArgs
                    {
                        ScrolledToPageIndex = value
                    };
                    ScrolledToPageEvent(this, context);
                }
            }
        }

       

        public event EventHandler<ScrolledToPageEventArgs> ScrolledToPageEvent;

        public event EventHandler DocFinishedLoadedEvent;
    }
    /// <summary>
    /// Read by PDFTronReader.OnScrolledToPageEvent as the slider value, and therefore as the
    /// viewer's page number.
    /// </summary>
    public class ScrolledToPageEventArgs : EventArgs
    {
        public int ScrolledToPageIndex;
    }

    public class DocLoadingEventArgs : EventArgs
    {
        public bool FinishedLoading;
    }

    /// <summary>
    /// Page count that PDFTronReader passes to SetPageRange; values of 1 or less leave the slider
    /// disabled.
    /// </summary>
    public class PagesEventArgs : EventArgs
    {
        public int PagesTotal;
    }

    /// <summary>
    /// Label, translated number and underline in a horizontal row; the whole view is the tap
    /// target.
    /// </summary>
    public class PhoneButton : ContentView
    {
        TapGestureRecognizer tapGestureRecognizer;
        public string PhoneNumber;
        Label PhoneNumberText;
        ContentView Underline;

        public PhoneButton(string label, string phonenumbertext, string phonenumber)
        {          
            // The number is stored after passing through Internationalization.Translate, and
            // OnTapped passes the stored value through it again before dialing.
            PhoneNumber = Languages.Internationalization.Translate(phonenumber);
            PhoneNumberText = new Label()
            {
                Text = Languages.Internationalization.Translate(phonenumbertext),
                Style = IonStyles.LabelTypeStyles.AnnotationStyle,
            };
            // A one-unit strip whose color, together with the number text, is set through
            // SetThemeColor.
            Underline = new ContentView()
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,             
                BackgroundColor = IonColors.DefaultThemeBackgroundColor
            };

            Style = IonStyles.LabelTypeViewStyles.AnnotationViewStyle;
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0,
                Margin = 0,
                Padding = 0,
                Children =
                {
                    new Label()
                    {
                       Text = Languages.Internationalization.Translate(label),
                       Style = IonStyles.LabelTypeStyles.AnnotationStyle
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.Start,
                        Spacing = 0,
                        Margin = 0,
                        Padding = 0,
                        Children =
                        {
                            PhoneNumberText, Underline
                        }
                    }
                }
            };
            // Attached to the view with no handler; taps do nothing until RegisterEvents
            // subscribes OnTapped.
            tapGestureRecognizer = new TapGestureRecognizer();
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// The getter reads the underline color, which the setter keeps equal to the number's text
        /// color.
        /// </summary>
        public Color SetThemeColor
        {
            get
            {
                return Underline.BackgroundColor;
            }
            set
            {
                PhoneNumberText.TextColor = value;
                Underline.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Calling this twice without UnRegisterEvents subscribes OnTapped twice, so one tap would
        /// open the URI twice.
        /// </summary>
        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;
        }

        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;
        }
        public void OnTapped(object sender, EventArgs e)
        {
            // Builds a tel: URI from the number and hands it to the platform through
            // Device.OpenUri.
            Device.OpenUri(new Uri("tel:" + Languages.Internationalization.Translate(PhoneNumber)));
        }
    }
}
