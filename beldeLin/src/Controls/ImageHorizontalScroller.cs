/*
 * Shows a row of option cards (image, label, sublabel) in a horizontally scrolling strip, snaps
 * the card nearest the centre into place and reports it as selected. The constructor builds the
 * scroll view and stack. SetPickerOptions then fills the stack with cards placed between blank
 * placeholder images. RegisterEvents must be called after that to hook scrolling, deceleration and
 * taps and to make the first snap. ScrollHandler maps the scroll offset to a child index in
 * selected, DecelerationEnded and taps scroll that child to the centre, and IndexChanged and
 * OnIndexSelectedTapped tell the owner about a new selection or a tap on the current one.
 * Selection is stored as a child index of the stack, and GetSelectionIndex turns it into an option
 * index by subtracting the BufferCount leading placeholders.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using Size = Xamarin.Forms.Size;
using beldeLin.Styles;
using Xamarin.Essentials;
using System.Threading.Tasks;
namespace beldeLin.Controls
{
    public class ImageHorizontalScroller : ContentView
    {
        private double allocatedWidth;
        private double ItemWidth;
        private double ImageHeight;
        /// <summary>
        /// Number of options from the last SetPickerOptions call; it is zero until then, which
        /// leaves the tap loops in OnTapped with nothing to visit.
        /// </summary>
        private int imageCount;
        private bool ZoomEnabled;
        /// <summary>
        /// Android only: maps each option index to the Id string of that card's inner wrapper, so
        /// OnTapped can tell which card the shared recognizer fired for.
        /// </summary>
        IDictionary<int, string> tapGestureItems;
        /// <summary>
        /// Count of placeholder children before the first card and after the last, and so also the
        /// child index of the first card. It starts at 1 and SetPickerOptions only ever raises it.
        /// </summary>
        public int BufferCount = 1;
        /// <summary>
        /// Static, so every instance writes the same value; it is read only inside ScrollHandler,
        /// right after being set.
        /// </summary>
        static double currentPos;
        const double ScaleHigh = 1.0;
        const double ScaleLow = 0.85;
        /// <summary>
        /// Step per scroll event for the zoom animation: going from ScaleLow to ScaleHigh takes
        /// about six events, during which opacity only climbs from 0.5 to about 0.8.
        /// </summary>
        const double ScaleFactor = 0.025;
        const double OpacityFactor = 0.05;
        const double OpacityLow = 0.5;
        const double OpacityHigh = 1.0;
        /// <summary>
        /// Added to ItemWidth to give the stride from one child to the next that all the position
        /// arithmetic uses.
        /// </summary>
        const int ScrollExtaPad = 20;
        public double ViewWidth = 0;
        /// <summary>
        /// A single recognizer shared by every card; OnTapped tells the cards apart by the sender.
        /// </summary>
        TapGestureRecognizer tapGestureRecognizer;
        CustomScrollView StackScroll;
        StackLayout GridStack;
        /// <summary>
        /// Child index in GridStack of the selected card, not an option index.
        /// </summary>
        int selected = 1;
        /// <summary>
        /// Last index reported through IndexChanged; it starts at -1 so that the first report
        /// always differs.
        /// </summary>
        int previousselected = -1;
        int counter = 0;
        /// <summary>
        /// True until the first tap; while it is set, Android snaps to the first card and forces
        /// that card into focus.
        /// </summary>
        bool firstLoad = false;

        /// <summary>
        /// ImageSize sets each card's width and image height; ZoomAnimation turns on the shrinking
        /// and fading of cards away from the centre.
        /// </summary>
        public ImageHorizontalScroller (Size ImageSize, bool ZoomAnimation)
        {
            Init(ImageSize, ZoomAnimation);
            MinimumHeightRequest = 300;
        }

        void Init(Size ImageSize, bool ZoomAnimation)
        {
            firstLoad = true;
            tapGestureItems = new Dictionary<int, string>();
            tapGestureRecognizer = new TapGestureRecognizer();
            ZoomEnabled = ZoomAnimation;
            ItemWidth = ImageSize.Width;
            ImageHeight = ImageSize.Height;
            Padding = new Thickness(0);
            Margin = new Thickness(10, 0, 10, 0);

            // Holds, in order, the leading placeholders, the cards and the trailing placeholders;
            // every index in this class refers to its children.
            GridStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = 0,
                Padding = 0
            };

            //Add a dummy to the front to ensure the scroll starts at the right place
            GridStack.Children.Add(new CustomCachedImage ()
            {
                WidthRequest = ItemWidth,
                HeightRequest = ImageHeight
            });

            // The CustomScrollView supplies the DecelerationEndedEvent used for snapping.
            StackScroll = new CustomScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = GridStack,
                BackgroundColor = Color.Transparent,
                Margin = 0,
                Padding = 0
            };

            Content = StackScroll;
        }

        /// <summary>
        /// Builds one card per option, then the placeholders, and selects the first card. A
        /// positive viewWidth decides how many placeholders surround the cards; at zero,
        /// BufferCount keeps its current value.
        /// </summary>
        public void SetPickerOptions(List<ScrollingOption> ItemsList, Color ColorTheme, double viewWidth = 0)
        {
            ViewWidth = viewWidth;
            imageCount = ItemsList.Count;
            CustomCachedImage image = null;
            Label label = null;
            Label sublabel = null;
            for (var i = 0; i < imageCount; i++)
            {
                image = new CustomCachedImage()
                {
                    HeightRequest = ImageHeight,
                    WidthRequest = ImageHeight,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Source = ItemsList[i].Image
                };

                label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = ItemsList[i].Label,
                    Style =  IonStyles.ImageScrollerTextStyle,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = ColorTheme,
                    Margin = new Thickness(20, 0, 20, 0)
                };

                sublabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = ItemsList[i].SubLabel,
                    Style = IonStyles.ImageScrollerSubTextStyle,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(20, 0, 20, 0)
                };

                StackLayout gestureWrapper = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Vertical,
                    Margin = 0,
                    WidthRequest = ItemWidth,
                    Spacing = 0,
                    Padding = new Thickness(0, 23, 0, 20),
                    Children = { image, label, sublabel }
                };

                // The frame is the child that goes into the stack, while the wrapper inside it
                // carries the Android tap.
                ContentFrame cf = new ContentFrame(new List<View> { gestureWrapper })
                {
                    SetBackgroundColor = Color.White
                };

                GridStack.Children.Add(cf);

                // Android registers the tap on the inner wrapper and records the wrapper's Id for
                // lookup in OnTapped.
                if (Device.RuntimePlatform == "Android")
                {
                    gestureWrapper.GestureRecognizers.Add(tapGestureRecognizer);
                    tapGestureItems.Add(i, gestureWrapper.Id.ToString());
                }

                if (Device.RuntimePlatform == "iOS")
                {
                    // iOS registers the tap on the frame itself, at i+1 because Init's dummy is
                    // still the only child in front of the cards at this point.
                    GridStack.Children[i+1].GestureRecognizers.Add(tapGestureRecognizer);
                }
            }

            // iOS workaround to allow centering of images
            
            if (ViewWidth > 0)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    // Each passing test overwrites the one before, so BufferCount ends at the
                    // largest n from 1 to 4 for which half the view exceeds n+0.3 strides.
                    // Example: ViewWidth 600 and ItemWidth 100 give a stride of 120; half width
                    // 300 passes 156 and 276 but not 396, so BufferCount is 2.
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 1.3)
                        BufferCount = 1;
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 2.3)
                        BufferCount = 2;
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 3.3)
                        BufferCount = 3;
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 4.3)
                        BufferCount = 4;
                }
                else
                {
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 1.3)
                        BufferCount = 1;
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 2.3)
                        BufferCount = 2;
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 3.3)
                        BufferCount = 3;
                    if (ViewWidth / 2 > (ItemWidth + ScrollExtaPad) * 4.3)
                        BufferCount = 4;
                }
            }
            

            // Starts at 1 because Init's dummy already counts as one leading placeholder; the loop
            // adds BufferCount-1 at each end, and the add below brings the trailing count to
            // BufferCount. With BufferCount 2 and three options the children are placeholder,
            // dummy, three cards, placeholder, placeholder, so the cards sit at 2 to 4.
            for (int i = 1; i < BufferCount; i++)
            {
                //Insert buffer at start
                GridStack.Children.Insert(0, new CustomCachedImage() 
                {
                    WidthRequest = ItemWidth,
                    HeightRequest = ImageHeight
               });

                //Add buffer at end
                GridStack.Children.Add(new CustomCachedImage()
                {
                    WidthRequest = ItemWidth,
                    HeightRequest = ImageHeight
                });
            }

            GridStack.Children.Add(new CustomCachedImage()
            {
                WidthRequest = ItemWidth,
                HeightRequest = ImageHeight
            });

            // Shrinks and fades every child, placeholders included; only the first card's scale is
            // restored below, so it stays faded until scroll handling or the Android first-load
            // focus raises its opacity.
            if (ZoomEnabled)
            {
                for (int i = 0; i < GridStack.Children.Count; i++)
                {
                    GridStack.Children[i].Scale = ScaleLow;
                    GridStack.Children[i].Opacity = OpacityLow;
                }
            }
            //Ensure the 1st image is in focus
            selected = BufferCount;
            GridStack.Children[BufferCount].Scale = ScaleHigh;
            // Raises IndexChanged once up front since selected (BufferCount) differs from
            // previousselected (-1).
            OnIndexChanged(new EventArgs());
        }

        /// <summary>
        /// Turns the scroll offset into a fractional child index: the offset plus half the width
        /// left beside one item, divided by the stride. Example: with Width 600 and ItemWidth 100,
        /// ScrollX 0 gives (0 + 260) / 120 = 2.17.
        /// </summary>
        void ScrollHandler(object sender, ScrolledEventArgs e)
        {
            //Determine the index to be selected
            currentPos = (e.ScrollX + (Width - ItemWidth + ScrollExtaPad) / 2) / (ItemWidth + ScrollExtaPad);
            // Changes selected only when the position is within 0.3 of a whole index, so a card
            // halfway between two slots doesn't flip the selection. A value of 2.17 has fraction
            // 0.17 and rounds to 2, while 2.5 leaves selected alone; for a small negative
            // overscroll the cast truncates to 0, so the absolute value is what gets tested.
            if ((Math.Abs(currentPos) - (int)currentPos > 0.7 || Math.Abs(currentPos) - (int)currentPos < 0.3))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    selected = (int)Math.Round(currentPos);
                    // IndexChanged fires only if the rounded index differs from the last one
                    // reported.
                    OnIndexChanged(new EventArgs());
                }
                else
                {
                    selected = (int)Math.Round(currentPos);
                    OnIndexChanged(new EventArgs());
                }
            }

            if (ZoomEnabled)
            {
                // Each scroll event moves the left neighbour down, the selected card up and the
                // right neighbour down by one step, stopping at the scale limits. When selected is
                // the first or last child, a neighbour index falls outside the stack; the access
                // then throws and the empty catch skips the rest of that event's animation.
                try
                {
                    //Check for left hand animation - unselect
                    if (GridStack.Children[selected - 1].Scale > ScaleLow)
                    {
                        GridStack.Children[selected - 1].Opacity -= OpacityFactor;
                        GridStack.Children[selected - 1].Scale -= ScaleFactor;
                    }

                    //Check for mid layer animation - select
                    if (GridStack.Children[selected].Scale < ScaleHigh)
                    {
                        GridStack.Children[selected].Opacity += OpacityFactor;
                        GridStack.Children[selected].Scale += ScaleFactor;
                    }

                    //Check for right hand animation - unselect
                    if (GridStack.Children[selected + 1].Scale > ScaleLow)
                    {
                        GridStack.Children[selected + 1].Opacity -= OpacityFactor;
                        GridStack.Children[selected + 1].Scale -= ScaleFactor;
                    }

                    // Within 0.05 of a whole index, iOS sets the three cards to their exact end
                    // values, which also lifts the selected card's opacity to 1 through ScaleHigh.
                    if ((Math.Abs(currentPos) - (int)currentPos > 0.95 || Math.Abs(currentPos) - (int)currentPos < OpacityFactor))
                    {
                        //Ensure opacities are correct
                        if (Device.RuntimePlatform == "iOS")
                        {
                            GridStack.Children[selected - 1].Opacity = OpacityLow;
                            GridStack.Children[selected - 1].Scale = ScaleLow;
                            GridStack.Children[selected].Opacity = ScaleHigh;
                            GridStack.Children[selected].Scale = ScaleHigh;
                            GridStack.Children[selected + 1].Opacity = OpacityLow;
                            GridStack.Children[selected + 1].Scale = ScaleLow;
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Snaps the strip so the selected card is centred. The scroll view calls it when a fling
        /// stops, RegisterEvents calls it for the first snap, and OnTapped calls it with null
        /// sender and args.
        /// </summary>
        public void DecelerationEnded(object sender, EventArgs e)
        {
            try
            {
                // iOS clamps selected into the card range, so a fling that ends over placeholders
                // snaps back to the first or last card; with BufferCount 2 and three options the
                // range is 2 to 4.
                if (Device.RuntimePlatform == "iOS")
                {
                    if (selected < BufferCount)
                        selected = BufferCount;
                    if (selected >= imageCount + BufferCount)
                        selected = imageCount + BufferCount - 1;
                }

                // The scroll is queued on the main thread, so this method and its caller go on
                // before the snap happens.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(10);
                    // The position is worked out only now: on Android a fresh page appears, and
                    // RegisterEvents snaps, before the layout gives the control its Width.
                    double posX = 0;
                    if (Device.RuntimePlatform == "iOS")
                        posX = ((GetSelectionIndex() + BufferCount) * (ItemWidth + ScrollExtaPad)) - ((Width - ItemWidth + ScrollExtaPad) / 2);
                    else
                        posX = ((GetSelectionIndexAndroid() + BufferCount) * (ItemWidth + ScrollExtaPad)) - ((Width - ItemWidth + ScrollExtaPad) / 2);
                    double posY = StackScroll.Y;
                    posX = Math.Round(posX);
                    posY = Math.Round(posY);
                    // The scroll is animated, so the Scrolled events it raises run ScrollHandler
                    // and update selection and zoom along the way.
                    await StackScroll.ScrollToAsync(posX, posY, true);
                });

                if (Device.RuntimePlatform == "Android" && firstLoad)
                {
                    //Ensure the selected image is in focus since the Width of our image may not
                    //perfectly fit the actual item witdh causing ScrollHandler to kick in later
                    GridStack.Children[selected].Opacity = 1.0;
                    GridStack.Children[selected].Scale = ScaleHigh;
                }
            }
            catch { }
        }

        /// <summary>
        /// Option index of the selected card; only on iOS does DecelerationEnded clamp selected
        /// into the card range first.
        /// </summary>
        public int GetSelectionIndex()
        {
            return selected - BufferCount;
        }

        /// <summary>
        /// Reports 0 until the first tap so the initial snap centres the first card; afterwards it
        /// returns the selected card's option index.
        /// </summary>
        public int GetSelectionIndexAndroid()
        {
            if (firstLoad)
                return 0;
            else
                return GetSelectionIndex();
        }

        public event EventHandler<EventArgs> IndexChanged;
        /// <summary>
        /// Raises IndexChanged only when a handler is attached and the index differs from the last
        /// one raised; with no handler, previousselected stays as it was, so the next change after
        /// subscribing is still reported.
        /// </summary>
        protected virtual void OnIndexChanged(EventArgs e)
        {
            var handler = IndexChanged;
            if (handler != null)
            {
                if (selected != previousselected)
                {
                    previousselected = selected;
                    handler(this, e);
                }
            }
        }

        public event EventHandler<EventArgs> OnIndexSelectedTapped;
        /// <summary>
        /// Raised when the card that is already selected is tapped; the event args passed are null.
        /// </summary>
        protected virtual void IndexSelectedTapped()
        {
            EventHandler<EventArgs> handler = OnIndexSelectedTapped;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        /// <summary>
        /// Handler for the shared recognizer. A tap on the selected card raises
        /// OnIndexSelectedTapped, and a tap on any other card selects it and snaps it to the
        /// centre.
        /// </summary>
        public void OnTapped(object sender, EventArgs e)
        {
            try
            {
                // Clearing firstLoad makes GetSelectionIndexAndroid follow selected from now on.
                firstLoad = false;
                if (Device.RuntimePlatform == "Android")
                {
                    Xamarin.Forms.View view = sender as Xamarin.Forms.View;
                    if (view == null)
                        return;

                    // The sender is the wrapper that carries the recognizer, so its Id matches one
                    // recorded in SetPickerOptions.
                    string guid = view.Id.ToString();
                    for (int i = 0; i < imageCount; i++)
                    {
                        if (tapGestureItems[i] == guid)
                        {
                            if (GetSelectionIndex() == i)
                            {
                                IndexSelectedTapped();
                                return;
                            }
                            // The tapped card's child index.
                            selected = i + BufferCount;
                            // IndexChanged is not raised here directly; it comes from the Scrolled
                            // events of the snap.
                            DecelerationEnded(null, null);
                        }
                    }
                }

                if (Device.RuntimePlatform == "iOS")
                {
                    // The upper bound stops at child index imageCount+BufferCount-1, the last
                    // card, so the trailing placeholders are never compared.
                    for (int i = 0; i < imageCount + BufferCount; i++)
                    {
                        if (sender == GridStack.Children[i])
                        {
                            if (GetSelectionIndex() + BufferCount == i)
                            {
                                IndexSelectedTapped();
                                return;
                            }
                            selected = i;
                            DecelerationEnded(null, null);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Call after SetPickerOptions. Each call adds the handlers again, so pair it with
        /// UnRegisterEvents to keep handlers from running twice; the final call makes the first
        /// snap.
        /// </summary>
        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null)
                tapGestureRecognizer.Tapped += OnTapped;

            if (StackScroll != null)
            {
                StackScroll.Scrolled += ScrollHandler;
                StackScroll.DecelerationEndedEvent += DecelerationEnded;
                DecelerationEnded(null, null);
            }
        }

        /// <summary>
        /// Detaches the handlers RegisterEvents added and leaves layout and selection as they are.
        /// </summary>
        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null)
                tapGestureRecognizer.Tapped -= OnTapped;

            if (StackScroll != null)
            {
                StackScroll.Scrolled -= ScrollHandler;
                StackScroll.DecelerationEndedEvent -= DecelerationEnded;
            }
        }
    }
}
