/*
 * Builds a full-screen, horizontally paged slide show in which each slide is a page of image,
 * title and text, with page-dot indicators and Skip/Next/Start/Done buttons laid over it. The
 * constructors call Init, which stacks the scroll view, the navigation row and the optional Start
 * and Done blocks in one grid cell. AddImage then appends a slide and re-lays out the strip, and
 * RegisterEvents must be called to connect the buttons and scroll notifications. Scroll positions
 * or reported indexes feed UpdatePage, which marks the current dot and chooses whether the Start,
 * Done or navigation controls are shown.
 */
using System;
using Xamarin.Forms;

namespace beldeLin.Controls {
    public class ImageSlider : StackLayout {
        private const double scaleWithIndicator = 0.7;
        private const double scaleWithOutIndicator = 0.8;

        private const int ImageIndicatorSize = 7;

        /// <summary>
        /// Size of one slide page, used both to size every slide and to convert scroll offsets into
        /// page numbers.
        /// </summary>
        private Size ViewSize;

        /// <summary>
        /// Single-cell grid whose children overlap; later children are drawn above earlier ones.
        /// </summary>
        private Grid ScrollingContainer;

        /// <summary>
        /// Horizontal strip holding one child per slide, in the order AddImage added them.
        /// </summary>
        private StackLayout HorizontalImages;

        /// <summary>
        /// Scroll view hosting the slide strip; its ScrolledToEvent and Scrolled events drive page
        /// changes.
        /// </summary>
        private CustomImageingScrollView myHorScrollableContent;

        private StackLayout NavLayout;

        /// <summary>
        /// Holds one dot image per slide, so its child count doubles as the slide count in
        /// UpdatePage.
        /// </summary>
        StackLayout imageIndicators;

        /// <summary>
        /// Wrapper around the dots that is hidden whenever the Start or Done button is shown.
        /// </summary>
        StackLayout imageIndicatorsAll;

        private Button DoneButton;

        private Button StartButton;

        private Button SkipButton;

        private Button NextButton;

        private bool WithDone;

        private bool WithStart;

        private bool WithSkip;

        private bool WithNext;

        /// <summary>
        /// Filler views shown under the Start and Done buttons; they take the button colours so the
        /// area below each button matches it.
        /// </summary>
        public ContentView StartiPhoneXFooter;
        public ContentView DoneiPhoneXFooter;
        public ContentView NaviPhoneXFooter;

        /// <summary>
        /// Dots are only added while this is true, and UpdatePage does nothing when it is false,
        /// including button visibility changes.
        /// </summary>
        public bool WithImageIndicator = true;

        /// <summary>
        /// Last page computed from Android scroll offsets, so UpdatePage runs only when the page
        /// actually changes.
        /// </summary>
        int currentPage = 0;

        /// <summary>
        /// Uses white buttons with the theme colours as text colours.
        /// </summary>
        public ImageSlider(Size _size, bool withDone, string idDone, bool withStart, string idStart, bool withSkip, string idSkip, bool withNext, string idNext) {
            Init(_size, withDone, idDone, withStart, idStart, withSkip, idSkip, withNext, idNext, Color.White, Styles.IonColors.StartThemeBackgroundColor, Color.White, Styles.IonColors.ProfileThemeBackgroundColor);
        }

        public ImageSlider(Size _size, bool withDone, string idDone, bool withStart, string idStart, bool withSkip, string idSkip, bool withNext, string idNext, Color starButtonColor, Color startButonTextColor, Color doneButtonColor, Color doneButonTextColor) {
            Init(_size, withDone, idDone, withStart, idStart, withSkip, idSkip, withNext, idNext, starButtonColor, startButonTextColor, doneButtonColor, doneButonTextColor);
        }

        /// <summary>
        /// Footers are stored before Init so that its null-coalescing keeps them instead of
        /// creating new ones.
        /// </summary>
        public ImageSlider(Size _size, bool withDone, string idDone, bool withStart, string idStart, bool withSkip, string idSkip, bool withNext, string idNext, Color starButtonColor, Color startButonTextColor, Color doneButtonColor, Color doneButonTextColor, ContentView _StartiPhoneXFooter, ContentView _DoneiPhoneXFooter, ContentView _NaviPhoneXFooter) {
            StartiPhoneXFooter = _StartiPhoneXFooter;
            DoneiPhoneXFooter = _DoneiPhoneXFooter;
            NaviPhoneXFooter = _NaviPhoneXFooter;

            Init(_size, withDone, idDone, withStart, idStart, withSkip, idSkip, withNext, idNext, starButtonColor, startButonTextColor, doneButtonColor, doneButonTextColor);
        }

        /// <summary>
        /// All buttons start hidden; nothing becomes visible until AddImage calls UpdatePage. The
        /// id strings are used as StyleId, AutomationId and translation keys.
        /// </summary>
        public void Init(Size _size, bool withDone, string idDone, bool withStart, string idStart, bool withSkip, string idSkip, bool withNext, string idNext, Color starButtonColor, Color startButonTextColor, Color doneButtonColor, Color doneButonTextColor) {
            // Footers not supplied by the third constructor are replaced with empty views so later
            // property sets never hit null.
            StartiPhoneXFooter = StartiPhoneXFooter ?? new ContentView();
            DoneiPhoneXFooter = DoneiPhoneXFooter ?? new ContentView();
            NaviPhoneXFooter = NaviPhoneXFooter ?? new ContentView();

            StartiPhoneXFooter.BackgroundColor = starButtonColor;
            DoneiPhoneXFooter.BackgroundColor = doneButtonColor;
            NaviPhoneXFooter.BackgroundColor = Color.Transparent;

            StartiPhoneXFooter.IsVisible = false;
            DoneiPhoneXFooter.IsVisible = false;
            NaviPhoneXFooter.IsVisible = false;

            this.WithSkip = withSkip;
            this.WithNext = withNext;
            this.WithDone = withDone;
            this.WithStart = withStart;

            ViewSize = _size;
            ScrollingContainer = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            ScrollingContainer.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            ScrollingContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });

            HorizontalImages = new StackLayout() { Orientation = StackOrientation.Horizontal, Padding = new Thickness(0, 0, 0, 0), Spacing = 0 };


            myHorScrollableContent = new CustomImageingScrollView() {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = HorizontalImages
            };

            // Added first so the navigation row and button blocks added later sit on top of the
            // slides.
            ScrollingContainer.Children.Add(myHorScrollableContent, 0, 0);

            // Dot spacing equals the dot size, so dots are separated by one dot width.
            imageIndicators = new StackLayout() { Spacing = ImageIndicatorSize, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            imageIndicatorsAll = new StackLayout { Children = { imageIndicators }, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, IsVisible = false };
            DoneButton = new Button() { StyleId = idDone, AutomationId = idDone, Text = Languages.Internationalization.Translate(idDone), Style = Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle, IsVisible = false, TextColor = doneButonTextColor, BackgroundColor = doneButtonColor, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End };
            StartButton = new Button() { StyleId = idStart, AutomationId = idStart, Text = Languages.Internationalization.Translate(idStart), Style = Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle, IsVisible = false, TextColor = startButonTextColor, BackgroundColor = starButtonColor, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End };
            // OnPlatform picks the iOS font name, the Android font file, or null on other
            // platforms.
            SkipButton = new Button() { StyleId = idSkip, AutomationId = idSkip, Text = Languages.Internationalization.Translate(idSkip), Style = Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle, IsVisible = false, BackgroundColor = Color.Transparent, TextColor = Color.White, FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null), FontSize = 14 };
            NextButton = new Button() { StyleId = idNext, AutomationId = idNext, Text = Languages.Internationalization.Translate(idNext), Style = Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle, IsVisible = false, BackgroundColor = Color.Transparent, TextColor = Color.White, FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null), FontSize = 14 };

            // The two expanding empty views on either side of the dots keep them centred between
            // Skip and Next.
            NavLayout = new StackLayout {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(10, 0, 0, 10),
                Margin = 0,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,

                Children = {
                        SkipButton,
                        new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand },
                        imageIndicatorsAll,
                        new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand },
                        NextButton
                        }
            };

            ScrollingContainer.Children.Add(NavLayout, 0, 0);
            // The Start and Done blocks are only created when enabled, but the buttons exist
            // either way, so UpdatePage can still set their visibility.
            if (WithStart) {
                ScrollingContainer.Children.Add(new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End, Padding = 0,
                    Margin = 0,
                    Spacing = 0,
                    Children = {
                        StartButton,
                        StartiPhoneXFooter
                        }
                }, 0, 0);
            }
            if (WithDone) {
                ScrollingContainer.Children.Add(new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End, Padding = 0,
                    Margin = 0,
                    Spacing = 0,
                    Children = {
                        DoneButton,
                        DoneiPhoneXFooter
                        }
                }, 0, 0);
            }
            // The grid is the slider's only direct child.
            Children.Add(ScrollingContainer);
        }

        /// <summary>
        /// Lays slides side by side, each one view wide; for example, 3 slides at width 375 give a
        /// strip 1125 wide, with slides at x = 0, 375 and 750.
        /// </summary>
        public void Resize(Size _size) {
            ViewSize = _size;
            if (HorizontalImages != null) {
                HorizontalImages.WidthRequest = ViewSize.Width * HorizontalImages.Children.Count;
                HorizontalImages.HeightRequest = ViewSize.Height;
                for (int x = 0; x < HorizontalImages.Children.Count; x++) {
                    // Places each child at once and also sets its size requests, so later layout
                    // passes keep the same size.
                    HorizontalImages.Children[x].Layout(new Rectangle(x * ViewSize.Width, 0, ViewSize.Width, ViewSize.Height));
                    HorizontalImages.Children[x].WidthRequest = _size.Width;
                    HorizontalImages.Children[x].HeightRequest = _size.Height;
                }
            }
        }


        /// <summary>
        /// Scales a value and truncates toward zero, e.g. 375 × 0.7 = 262.5 returns 262.
        /// </summary>
        private int Calculate(double currentValue, double percent) {
            int nResult = (int)(currentValue * percent);
            return (nResult);
        }

        /// <summary>
        /// Must be called before the buttons or scrolling have any effect. Skip raises
        /// DoneButtonClicked just like Done, and Start advances one page just like Next.
        /// </summary>
        public void RegisterEvents() {
            if (DoneButton != null)
                DoneButton.Clicked += OnDoneButtonClicked;
            if (StartButton != null)
                StartButton.Clicked += OnNextButtonClicked;
            if (SkipButton != null)
                SkipButton.Clicked += OnDoneButtonClicked;
            if (NextButton != null)
                NextButton.Clicked += OnNextButtonClicked;
            if (myHorScrollableContent != null) {
                myHorScrollableContent.ScrolledToEvent += OnScrolledToEvent;

                myHorScrollableContent.Scrolled += OnScrolledEvent;
            }
        }

        /// <summary>
        /// Detaches exactly the handlers RegisterEvents attached; calling RegisterEvents twice
        /// without this would run each handler twice.
        /// </summary>
        public void UnRegisterEvents() {
            if (DoneButton != null)
                DoneButton.Clicked -= OnDoneButtonClicked;
            if (StartButton != null)
                StartButton.Clicked -= OnNextButtonClicked;
            if (SkipButton != null)
                SkipButton.Clicked -= OnDoneButtonClicked;
            if (NextButton != null)
                NextButton.Clicked -= OnNextButtonClicked;
            if (myHorScrollableContent != null) {
                myHorScrollableContent.ScrolledToEvent -= OnScrolledToEvent;

                myHorScrollableContent.Scrolled -= OnScrolledEvent;
            }
        }

        /// <summary>
        /// The page must be a valid index into the dots, or the indexer throws. With 3 slides, page
        /// 0 shows Start, page 1 shows the navigation row and page 2 shows Done.
        /// </summary>
        public void UpdatePage(int page) {
            if (!WithImageIndicator)
                return;

            // Every dot is reset to the plain image before the current one is marked, so only one
            // dot is ever highlighted.
            for (int x = 0; x < imageIndicators.Children.Count; x++) {
                ((Image)imageIndicators.Children[x]).Source = "ScrollImageIndicator.png";
            }
            ((Image)imageIndicators.Children[page]).Source = "ScrollImageIndicatorCurrent.png";

            if (page == 0) {
                StartButton.IsVisible = WithStart;
                StartiPhoneXFooter.IsVisible = WithStart;
                DoneButton.IsVisible = false;
                DoneiPhoneXFooter.IsVisible = false;
            }

            // A single slide is both first and last, so Done replaces Start; for page 0 the check
            // below gives the same result.
            if (page == 0 && page + 1 == imageIndicators.Children.Count) {
                StartButton.IsVisible = false;
                StartiPhoneXFooter.IsVisible = false;
                DoneButton.IsVisible = WithDone;
                DoneiPhoneXFooter.IsVisible = WithDone;
            }

            // Middle pages hide both blocks so the navigation row is shown.
            if (page > 0 && page + 1 < imageIndicators.Children.Count) {
                StartButton.IsVisible = false;
                StartiPhoneXFooter.IsVisible = false;
                DoneButton.IsVisible = false;
                DoneiPhoneXFooter.IsVisible = false;
            }

            // The last page always shows Done when enabled, overriding the first-page rule.
            if (page + 1 == imageIndicators.Children.Count) {
                StartButton.IsVisible = false;
                StartiPhoneXFooter.IsVisible = false;
                DoneButton.IsVisible = WithDone;
                DoneiPhoneXFooter.IsVisible = WithDone;
            }


            // The navigation row and dots are shown exactly when neither block is visible, e.g. on
            // page 0 with Start disabled.
            imageIndicatorsAll.IsVisible = !DoneButton.IsVisible && !StartButton.IsVisible;
            NextButton.IsVisible = !DoneButton.IsVisible && !StartButton.IsVisible;
            SkipButton.IsVisible = !DoneButton.IsVisible && !StartButton.IsVisible;
            NaviPhoneXFooter.IsVisible = !DoneButton.IsVisible && !StartButton.IsVisible;
        }

        /// <summary>
        /// Only acts on Android; other platforms rely on ScrolledToEvent for page changes.
        /// </summary>
        public void OnScrolledEvent(object sender, ScrolledEventArgs e) {
            if (Device.OS == TargetPlatform.Android) {
                // Rounds to the nearest page, e.g. ScrollX 560 at width 375 gives 1.49 and page 1,
                // while 750 gives page 2.
                int page = (int)Math.Round(e.ScrollX / ViewSize.Width);
                if (currentPage != page) {
                    currentPage = page;
                    UpdatePage(currentPage);
                }
            }
        }


        /// <summary>
        /// The index comes from whoever sets ScrolledToIndex on the scroll view, and it is passed
        /// straight through.
        /// </summary>
        void OnScrolledToEvent(object sender, ScrolledToEventArgs e) {
            UpdatePage(e.ScrolledToIndex);
        }

        #region evernt finishsettings

        /// <summary>
        /// Raised by both the Done and Skip buttons, with the slider as sender.
        /// </summary>
        public event EventHandler<EventArgs> DoneButtonClicked;

        /// <summary>
        /// Copies the delegate to a local first so a handler removed between the null check and the
        /// call is not invoked on null.
        /// </summary>
        protected virtual void OnDoneButtonClicked(object sender, EventArgs e) {
            EventHandler<EventArgs> handler = DoneButtonClicked;

            if (handler != null) {
                handler(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Scrolls one page right without animation. On the last page this targets beyond the
        /// strip's width.
        /// </summary>
        protected virtual void OnNextButtonClicked(object sender, EventArgs e) {
            // Acts only when resting on a page boundary: at width 375, ScrollX 750 leaves 0 and
            // scrolls to 1125, while 800 leaves 50 and the tap is ignored.
            if ((int)(myHorScrollableContent.ScrollX % ViewSize.Width) == 0) {
                myHorScrollableContent.ScrollToAsync(myHorScrollableContent.ScrollX + ViewSize.Width, 0, false);
            }
        }

        /// <summary>
        /// Defaults the text colour to white.
        /// </summary>
        public void AddImage(string title, string info, SlideImage imgage, Color themeColor, double scaleFactor) {
            AddImage(title, info, imgage, themeColor, scaleFactor, Color.White);
        }

        /// <summary>
        /// The title is shown as given, while info is treated as a translation key. Every addition
        /// resets the indicators and buttons to page 0.
        /// </summary>
        public void AddImage(string title, string info, SlideImage imgage, Color themeColor, double scaleFactor, Color fontColor) {

            // The top spacer height scales with scaleFactor, e.g. 0.5 gives 50. The last expanding
            // spacer pushes the content toward the top.
            StackLayout StackLayoutMain = new StackLayout {
                Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 0, 0, 0), Margin = 0, Spacing = 0, BackgroundColor = themeColor, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new ContentView() { HeightRequest = 100*scaleFactor },
                    new CustomCachedImage(imgage.size.Width, imgage.size.Height) { Source = imgage.image, WidthRequest = imgage.size.Width, HeightRequest = imgage.size.Height, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center},
                    new Label { Text = title, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, FontSize = 24, HorizontalTextAlignment = TextAlignment.Center, TextColor = fontColor, FontFamily = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null) },
                    new ContentView() { HeightRequest = 20 },
                    new Label { Text = Languages.Internationalization.Translate(info), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, FontSize = 20, HorizontalTextAlignment = TextAlignment.Center, TextColor = fontColor, FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null), Margin = new Thickness(30,0,30,0)},
                    new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand},
                } };

            // Resize runs after each addition so the strip width and every slide's position take
            // the new count into account.
            HorizontalImages.Children.Add(StackLayoutMain);
            Resize(ViewSize);

            // The first dot added is marked current, and later ones start plain.
            if (WithImageIndicator)
                imageIndicators.Children.Add(new Image() { Source = (imageIndicators.Children.Count == 0) ? "ScrollImageIndicatorCurrent.png" : "ScrollImageIndicator.png", HeightRequest = ImageIndicatorSize, WidthRequest = ImageIndicatorSize });
            UpdatePage(0);
        }

    }

    /// <summary>
    /// Describes one slide's picture; size sets both the requested image size and the cached
    /// image's constructor arguments.
    /// </summary>
    public class SlideImage {
        public string image;
        public bool filledup;
        public Size size;

    }

    /// <summary>
    /// Scroll view that reports a page index through ScrolledToEvent whenever ScrolledToIndex is
    /// assigned.
    /// </summary>
    public class CustomImageingScrollView : ScrollView {
        public int _ScrolledToIndex;
        public int ScrolledToIndex {
            get {
                return (_ScrolledToIndex);
            }
            set {
                // The value is stored only when there is a subscriber, and only after the event
                // runs, so handlers reading the property still see the previous index.
                if (ScrolledToEvent != null) {
                    ScrolledToEventArgs args = new ScrolledToEventArgs() { ScrolledToIndex = value };
                    ScrolledToEvent(this, args);
                    _ScrolledToIndex = value;
                }
            }
        }

        public event EventHandler<ScrolledToEventArgs> ScrolledToEvent;
    }

    /// <summary>
    /// Carries the page index that UpdatePage receives.
    /// </summary>
    public class ScrolledToEventArgs : EventArgs {
        public int ScrolledToIndex;
    }
}
