/*
 * A tappable row view that shows, depending on the chosen layout, an icon with an optional row of
 * counter dots, a translated label with an optional sublabel, and an optional accessory image, all
 * under a top separator. The constructors store the images and counter settings first, then hand
 * the field id to one layout builder, which splits it on "[]", builds the view tree and creates
 * the single tap recognizer. Taps only reach the CommandLabelTapped event after RegisterEvents,
 * and UnRegisterEvents detaches them. Afterwards UpdateCounter, SetImageOn, AccessoryImage,
 * HiddenTopSeparator and inError change the built parts in place.
 */
using beldeLin.Controls.Controls;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class CommandLabel : ContentView
    {
        /// <summary>
        /// Icon image, created only by the full, icons-only and image-label-accessory layouts, so
        /// it stays null for the label-only and label-with-accessory layouts.
        /// </summary>
        public Image myButton;
        public Label myLabel;
        public Label mySubLabel;
        /// <summary>
        /// Number of counter dots built at layout time; 0 hides the dot row and turns UpdateCounter
        /// into a no-op. The dot row is sized from this value once, so changing it after
        /// construction would make UpdateCounter index past or short of the dots.
        /// </summary>
        public int MaxCounter = 0;
        /// <summary>
        /// imageIndicators holds the dot images in order, and UpdateCounter addresses them by
        /// position; imageIndicatorsAll wraps it so the whole row can be hidden.
        /// </summary>
        StackLayout imageIndicators, imageIndicatorsAll;
        public string imageIndicatorNo;
        public string imageIndicatorYes;
        public string ImageOn;
        public string ImageOff;
        private Color ThemeColor;

        /// <summary>
        /// One shared instance placed at the top of every layout builder's outer stack, which is
        /// what HiddenTopSeparator toggles.
        /// </summary>
        Separator TopSeparator = new Separator();
        TapGestureRecognizer tapGestureRecognizer;

        /// <summary>
        /// Created only by the two accessory layouts; the AccessoryImage setter needs one of them
        /// to have run.
        /// </summary>
        private CustomCachedImage Accessory;

        /// <summary>
        /// imageNo and imageYes are the dot images for unreached and reached counts; accessoryImage
        /// is only used by the accessory layout types.
        /// </summary>
        public CommandLabel(string fieldId, string image, string imageOff, int maxCounter = 0, string imageNo = "PhotoCounterNo.png",
            string imageYes = "PhotoCounterNo.png", CommandLabelType commandType = CommandLabelType.FullLayout, string accessoryImage = "")
        {
            // Both ids receive the whole field id, including any "[]" separator and sublabel key,
            // not just the translated text.
            AutomationId = fieldId;
            StyleId = fieldId;

            // These fields are assigned before the switch because the builders read ImageOn,
            // MaxCounter and imageIndicatorNo while building.
            MaxCounter = maxCounter;
            imageIndicatorNo = imageNo;
            imageIndicatorYes = imageYes;

            ImageOn = image;
            ImageOff = imageOff;

            // Vertical and SmallIcon build the same view as FullLayout here, and an enum value not
            // listed leaves Content unset and no recognizer created.
            switch (commandType)
            {
                case CommandLabelType.Vertical:
                case CommandLabelType.FullLayout:
                case CommandLabelType.SmallIcon:
                    GetFullLayout(fieldId);
                    break;
                case CommandLabelType.IconsOnly:
                    GetLayoutWithIconsOnly(fieldId);
                    break;
                case CommandLabelType.LabelOnly:
                    GetLayoutWithLableOnly(fieldId);
                    break;
                case CommandLabelType.LabelWithAccessory:
                case CommandLabelType.BlueCarretWithText:
                    GetLayoutWithLabelAndAccessoryOnly(fieldId, accessoryImage);
                    break;
                case CommandLabelType.FullDescriptionWithAccessoryImage:
                    GetLayoutWithImageLabelAccessory(fieldId, accessoryImage);
                    break;
                // Same builder as FullDescriptionWithAccessoryImage, but with an empty accessory
                // source instead of the passed accessoryImage.
                case CommandLabelType.ImageLabelAccessory:
                    GetLayoutWithImageLabelAccessory(fieldId, "");
                    break;
            }
        }

        /// <summary>
        /// ImageOn, ImageOff and MaxCounter are never set by this constructor, so an icon layout
        /// gets an image with no source and no counter dots; only three layout types build
        /// anything.
        /// </summary>
        public CommandLabel(string fieldId, Color themeColor, CommandLabelType commandType = CommandLabelType.FullLayout)
        {
            AutomationId = fieldId;
            StyleId = fieldId;

            ThemeColor = themeColor;

            switch (commandType)
            {
                case CommandLabelType.FullLayout:
                    GetFullLayout(fieldId);
                    break;
                case CommandLabelType.IconsOnly:
                    GetLayoutWithIconsOnly(fieldId);
                    break;
                case CommandLabelType.LabelOnly:
                    GetLayoutWithLableOnly(fieldId);
                    break;
            }
        }

        /// <summary>
        /// Accepts only LabelOnly and LabelWithAccessory; any other type builds no content and
        /// leaves the tap recognizer null.
        /// </summary>
        public CommandLabel(string fieldId, Color themeColor, string AccessoryImage, CommandLabelType commandType = CommandLabelType.LabelWithAccessory)
        {
            AutomationId = fieldId;
            StyleId = fieldId;

            ThemeColor = themeColor;

            switch (commandType)
            {

                case CommandLabelType.LabelOnly:
                    GetLayoutWithLableOnly(fieldId);
                    break;

                case CommandLabelType.LabelWithAccessory:
                    GetLayoutWithLabelAndAccessoryOnly(fieldId, AccessoryImage);
                    break;
            }
        }

        private void GetFullLayout(string fieldId)
        {
            // Splits the id into a main text key and an optional sublabel key, e.g.
            // "Photos[]Optional" gives ["Photos", "Optional"], each passed to Translate, while
            // "Photos" gives one element and an empty sublabel.
            var fields = fieldId.Split(new string[] { "[]" }, System.StringSplitOptions.None);

            myButton = new Image { Source = ImageOn, HeightRequest = 35, WidthRequest = 35, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };

            myLabel = new Label() { Text = Languages.Internationalization.Translate(fields[0]), Style = Styles.IonStyles.CommandLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };
            mySubLabel = new Label() { Text = fields.Length > 1 ? Languages.Internationalization.Translate(fields[1]) : string.Empty, Style = Styles.IonStyles.CommandSubLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };

            imageIndicators = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };

            // Visibility is fixed here from MaxCounter; a later change to MaxCounter does not show
            // or hide the dot row.
            imageIndicatorsAll = new StackLayout
            {
                Children = { imageIndicators },
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = MaxCounter > 0 ? true : false
            };

            // Left group is the icon followed by the dots, right group the label and sublabel,
            // which expands to take the remaining width.
            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,

                Children = {
                    new StackLayout{ Padding = new Thickness(0), Margin = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,HorizontalOptions = LayoutOptions.Start,
                        Children = { myButton, imageIndicatorsAll }},
                    new StackLayout { Padding = new Thickness(0), Margin = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center,
                         HorizontalOptions = LayoutOptions.FillAndExpand, Children = {
                            myLabel, mySubLabel
                        },
                    }
                },
                Style = Styles.IonStyles.RadioButtonViewStyle
            };

            var mylayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0, Children = { TopSeparator, stackLayout } };

            Content = mylayout;

            // One recognizer per view; every builder attaches it the same way, and RegisterEvents
            // subscribes to it.
            tapGestureRecognizer = new TapGestureRecognizer();

            GestureRecognizers.Add(tapGestureRecognizer);

            // On iOS the same recognizer instance is also put on the inner row and the content is
            // made input-transparent, so the content itself does not take the touch and taps
            // arrive at a recognizer that raises OnTapped.
            if (Device.OS == TargetPlatform.iOS)
            {
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
                Content.InputTransparent = true;
            }

            // All dots start with the "no" image at 5x5; UpdateCounter later switches them by
            // index.
            for (int i = 0; i < MaxCounter; i++)
            {
                imageIndicators.Children.Add(
                    new Image()
                    {
                        Source = imageIndicatorNo,
                        HeightRequest = 5,
                        WidthRequest = 5
                    });
            }
        }

        private void GetLayoutWithIconsOnly(string fieldId)
        {
            var fields = fieldId.Split(new string[] { "[]" }, System.StringSplitOptions.None);

            // Unlike the full layout, the icon sits directly in the row, followed by a separator
            // and the label, with no counter dots even when MaxCounter is above zero.
            myButton = new Image { Source = ImageOn, HeightRequest = 35, WidthRequest = 35, BackgroundColor = Color.Transparent };

            myLabel = new Label() { Text = Languages.Internationalization.Translate(fields[0]), Style = Styles.IonStyles.CommandLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalTextAlignment = TextAlignment.Center };

            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,

                Children = {
                    myButton,
                    new Separator(){Padding = new Thickness(5, 0, 5, 0)},
                    myLabel
                },
                Style = Styles.IonStyles.RadioButtonViewStyle
            };

            var mylayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0, Children = { TopSeparator, stackLayout } };

            Content = mylayout;

            tapGestureRecognizer = new TapGestureRecognizer();

            GestureRecognizers.Add(tapGestureRecognizer);

            if (Device.OS == TargetPlatform.iOS)
            {
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
                Content.InputTransparent = true;
            }
        }

        private void GetLayoutWithLableOnly(string fieldId)
        {

            var fields = fieldId.Split(new string[] { "[]" }, System.StringSplitOptions.None);

            // The only child of the row; CenterAndExpand centres it instead of starting it on the
            // left as the other layouts do.
            myLabel = new Label() { Text = Languages.Internationalization.Translate(fields[0]), Style = Styles.IonStyles.CommandLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };

            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,

                Children = {
                    myLabel
                },
                Style = Styles.IonStyles.RadioButtonViewStyle
            };

            var mylayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0, Children = { TopSeparator, stackLayout } };

            Content = mylayout;

            tapGestureRecognizer = new TapGestureRecognizer();

            GestureRecognizers.Add(tapGestureRecognizer);

            if (Device.OS == TargetPlatform.iOS)
            {
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
                Content.InputTransparent = true;
            }
        }

        private void GetLayoutWithLabelAndAccessoryOnly(string fieldId, string AccessoryImage)
        {
            var fields = fieldId.Split(new string[] { "[]" }, System.StringSplitOptions.None);

            // A bold CustomLabel, but still stored in the Label field, so inError replaces its
            // Style like any other layout's label.
            myLabel = new CustomLabel() { Text = Languages.Internationalization.Translate(fields[0]), Style = Styles.IonStyles.CommandLabelStyle, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.StartAndExpand };
            mySubLabel = new Label() { Text = fields.Length > 1 ? Languages.Internationalization.Translate(fields[1]) : string.Empty, Style = Styles.IonStyles.CommandSubLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };

            // The accessory is placed at the right end after a spacing separator, and this row
            // gets 10 units of padding on each side, which the other layouts do not set.
            Accessory = new CustomCachedImage(0, 0) { Source = AccessoryImage, CStyle = Styles.IonStyles.CellImageTypeStyles.CellAccesoryStyle, VerticalOptions = LayoutOptions.Center };


            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,

                Children = {
                    new StackLayout{ Padding = new Thickness(0), Margin = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { myLabel, mySubLabel }},
                    new Separator(){Padding = new Thickness(5, 0, 5, 0)},
                    Accessory,
                },
                Style = Styles.IonStyles.RadioButtonViewStyle,
                Padding = new Thickness(10, 10, 10, 10)
            };

            var mylayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0, Children = { TopSeparator, stackLayout } };


            Content = mylayout;

            tapGestureRecognizer = new TapGestureRecognizer();

            GestureRecognizers.Add(tapGestureRecognizer);

            if (Device.OS == TargetPlatform.iOS)
            {
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
                Content.InputTransparent = true;
            }
        }

        /// <summary>
        /// Combines the full layout's icon, dots and labels with a right-hand accessory framed by a
        /// separator on each side; an empty _AccessoryImage gives an accessory with no picture.
        /// </summary>
        private void GetLayoutWithImageLabelAccessory(string fieldId, string _AccessoryImage)
        {

            var fields = fieldId.Split(new string[] { "[]" }, System.StringSplitOptions.None);

            myButton = new Image { Source = ImageOn, HeightRequest = 35, WidthRequest = 35, BackgroundColor = Color.Transparent };
            myLabel = new Label() { Text = Languages.Internationalization.Translate(fields[0]), Style = Styles.IonStyles.CommandLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };
            mySubLabel = new Label() { Text = fields.Length > 1 ? Languages.Internationalization.Translate(fields[1]) : string.Empty, Style = Styles.IonStyles.CommandSubLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };

            imageIndicators = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };

            imageIndicatorsAll = new StackLayout
            {
                Children = { imageIndicators },
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = MaxCounter > 0 ? true : false
            };

            Accessory = new CustomCachedImage(0, 0) { Source = _AccessoryImage, CStyle = Styles.IonStyles.CellImageTypeStyles.CellAccesoryStyle, VerticalOptions = LayoutOptions.Center };



            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,

                Children = {
                    new StackLayout{ Padding = new Thickness(0), Margin = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,HorizontalOptions = LayoutOptions.Start,
                        Children = { myButton, imageIndicatorsAll }},
                        new StackLayout{ Padding = new Thickness(0), Margin = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Center,HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { myLabel, mySubLabel }},
                        new Separator(){Padding = new Thickness(5, 0, 5, 0)},
                        Accessory,
                        new Separator(){Padding = new Thickness(5, 0, 5, 0)},
                },
                Style = Styles.IonStyles.RadioButtonViewStyle
            };


            var mylayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = 0, Margin = 0, Spacing = 0, Children = { TopSeparator, stackLayout } };


            Content = mylayout;

            tapGestureRecognizer = new TapGestureRecognizer();

            GestureRecognizers.Add(tapGestureRecognizer);

            if (Device.OS == TargetPlatform.iOS)
            {
                stackLayout.GestureRecognizers.Add(tapGestureRecognizer);
                Content.InputTransparent = true;
            }

            // Same dot filling as in the full layout, so UpdateCounter works the same for both.
            for (int i = 0; i < MaxCounter; i++)
            {
                imageIndicators.Children.Add(
                    new Image()
                    {
                        Source = imageIndicatorNo,
                        HeightRequest = 5,
                        WidthRequest = 5
                    });
            }
        }

        /// <summary>
        /// Write-only; replaces the accessory picture after construction and needs one of the
        /// accessory layouts to have created Accessory.
        /// </summary>
        public string AccessoryImage
        {
            set
            {
                Accessory.Source = value;
            }
        }
        /// <summary>
        /// Dot i is shown as reached when currentcounter is at least i + 1. With MaxCounter 3 and
        /// currentcounter 2, dots 0 and 1 get the yes image and dot 2 the no image, and since 3
        /// &gt; 2 the icon stays ImageOn. At currentcounter 3 or more every dot is reached and the
        /// icon becomes ImageOff; a negative count leaves every dot at no.
        /// </summary>
        public void UpdateCounter(int currentcounter)
        {
            // The early return also keeps layouts without an icon or dots from being touched here.
            if (MaxCounter == 0)
                return;

            for (int i = 0; i < MaxCounter; i++)
            {
                if (currentcounter < i + 1)
                {
                    ((Image)imageIndicators.Children[i]).Source = imageIndicatorNo;
                }
                else
                {

                    ((Image)imageIndicators.Children[i]).Source = imageIndicatorYes;
                }
            }

            // The icon switches to ImageOff only once the count reaches MaxCounter.
            if (MaxCounter > currentcounter)
            {
                myButton.Source = ImageOn;
            }
            else
            {

                myButton.Source = ImageOff;
            }

        }

        /// <summary>
        /// Sets the icon directly and is overwritten by the next UpdateCounter call, or overwrites
        /// it, whichever runs last; needs a layout with an icon.
        /// </summary>
        public void SetImageOn(bool OnOff)
        {

            myButton.Source = OnOff ? ImageOn : ImageOff;
        }

        /// <summary>
        /// Write-only; true hides the shared top separator, for instance on the first row of a
        /// list.
        /// </summary>
        public bool HiddenTopSeparator
        {
            set
            {
                TopSeparator.IsVisible = !value;
            }
        }
        /// <summary>
        /// Each call adds OnTapped once more, so calling it twice makes every tap raise
        /// CommandLabelTapped twice; pair each call with UnRegisterEvents. The null check covers
        /// constructor paths where no layout was built.
        /// </summary>
        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;
        }
        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;
        }
        /// <summary>
        /// Re-raises the tap with this view as sender instead of the recognizer, so handlers can
        /// tell which row was tapped.
        /// </summary>
        public void OnTapped(object sender, System.EventArgs e)
        {
            if (CommandLabelTapped != null)
            {
                CommandLabelTapped(this, e);
            }
        }
        public event System.EventHandler<System.EventArgs> CommandLabelTapped;

        #region inError Getter setter

        /// <summary>
        /// The propertyChanging callback sends values arriving through bindings into the inError
        /// setter, so the label styles follow bound values as well as direct assignments.
        /// </summary>
        public static BindableProperty inErrorProperty = BindableProperty.Create<CommandLabel, bool>(p => p.inError, false, BindingMode.OneWay,
                                                                        propertyChanging: (bindable, oldvalue, newvalue) =>
                                                                        {
                                                                            var page = (CommandLabel)bindable;
                                                                            page.inError = newvalue;
                                                                        });

        /// <summary>
        /// True switches the label and sublabel to their error styles, false switches them back to
        /// the normal styles that the layouts first gave them.
        /// </summary>
        public bool inError
        {
            get
            {
                return (bool)GetValue(inErrorProperty);
            }
            set
            {
                // The value is stored first, then the styles are swapped; myLabel must exist,
                // which needs a layout to have been built.
                SetValue(inErrorProperty, value);

                if (value)
                {
                    myLabel.Style = Styles.IonStyles.CommandLabelErrorStyle;
                    // The sublabel exists only in the full, label-with-accessory and
                    // image-label-accessory layouts, hence the null check.
                    if (mySubLabel != null)
                        mySubLabel.Style = Styles.IonStyles.CommandSubLabelErrorStyle;
                }
                else
                {
                    myLabel.Style = Styles.IonStyles.CommandLabelStyle;
                    if (mySubLabel != null)
                        mySubLabel.Style = Styles.IonStyles.CommandSubLabelStyle;
                }

            }
        }

        #endregion
    }

}
