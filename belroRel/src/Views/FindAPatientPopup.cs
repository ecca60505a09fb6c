/*
 * Builds a popup view: a white two-column grid with a title, a host area for views the caller
 * supplies, optional formatted suggestion text, optional white action buttons and a group of
 * theme-coloured option buttons, all set on a dimmed full-screen backdrop. The constructor sets
 * the binding context and ID, then builds the grid and finally assigns Content. Every button
 * shares one click path: it records the tapped text in CallerButtonText and then raises
 * OnPopupOptionButtonClicked with the popup as sender, so one subscriber can tell buttons apart by
 * text and popups by PopupID. Assigning a new ChildrenItems list replaces the views in the host
 * area. PatientInfoValues is a separate holder for four search fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using beldeLin.Controls;
using beldeLin.Styles;
using Xamarin.Forms;


namespace belroRel.Views
{
    public class FindAPatientPopup : ContentView
    {
        private IList<View> childrenItems;
        private string callerButtonText, popupId;
        private Label PopupTitle, suggestionLabel, suggestionLabelTwo;
        /// <summary>
        /// Public so callers can reach the built layouts after construction, for example to add
        /// more views to the host area or the button stacks.
        /// </summary>
        public StackLayout popUpStack, suggestionLabelsStack, buttonHolderStack, actionButtonsStackLayout, dynamicPopupStack;
        private Grid popupGrid;
        public IList<View> ChildrenItems
        {
            get { return childrenItems; }
            set
            {
                // object.Equals compares lists by reference, so changing the current list and
                // assigning the same instance again is ignored; a new list must be assigned to
                // refresh the host area.
                if (Equals(childrenItems, value))
                    return;
                childrenItems = value;
                OnPropertyChanged("ChildrenItems");
            }
        }
        public string CallerButtonText
        {
            get { return callerButtonText; }
            set
            {
                // With ordinal comparison, tapping the same button twice raises no second
                // PropertyChanged, although the click event itself still fires each time.
                if (string.Equals(callerButtonText, value, StringComparison.Ordinal))
                    return;
                callerButtonText = value;
                OnPropertyChanged("CallerButtonText");
            }
        }
        public string PopupID
        {
            get { return popupId; }
            set
            {
                if (string.Equals(popupId, value, StringComparison.Ordinal))
                    return;
                popupId = value;
                OnPropertyChanged("PopupID");
            }
        }
        public FindAPatientPopup(Page parentPage, string popupId, string popupTitle, Color popThemeColor, string[] buttonsText = null, FormattedString suggestionText = null,
                        ButtonsAlignment buttonsAlignment = ButtonsAlignment.None,
                        bool IsEqualSizeButtons = true,
                        string[] actionButtonTexts = null)
        {
            Initialize(parentPage, popupId, popupTitle, popThemeColor, buttonsText, suggestionText, buttonsAlignment, IsEqualSizeButtons, actionButtonTexts);
        }

        private void Initialize(Page parentPage, string popupId, string popupTitle, Color popThemeColor, string[] buttonsText = null, FormattedString suggestionText = null,
                                ButtonsAlignment buttonsAlignment = ButtonsAlignment.None, bool IsEqualSizeButtons = true, string[] actionButtonTexts = null)
        {
            //current page reference, so that we can receive button click events
            BindingContext = parentPage;
            PopupID = popupId;
            ChildrenItems = new List<View>();

            //setup layouts
            SetUILayout(popupTitle, popThemeColor, buttonsText, suggestionText, buttonsAlignment, IsEqualSizeButtons, actionButtonTexts);

            //keeping background color as transparent for creative background effects
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Built in this order because the buttons are placed into popupGrid before popupGrid is
        /// wrapped in popUpStack and assigned to Content.
        /// </summary>
        private void SetUILayout(string popupTitle, Color popThemeColor, string[] buttonsText = null, FormattedString suggestionText = null,
                                 ButtonsAlignment buttonsAlignment = ButtonsAlignment.None, bool IsEqualSizeButtons = true, string[] actionButtonTexts = null)
        {
            //title
            PopupTitle = new Label { Text = popupTitle, TextColor = popThemeColor, Margin = new Thickness(0, 15, 0, 15), FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            Separator topSeparator = new Separator();

            dynamicPopupStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
            Separator separator = new Separator();

            // Device.OnPlatform takes the iOS font name, the Android font file, or null on other
            // platforms.
            suggestionLabel = new Label { Margin = new Thickness(15, 15, 15, 15), FontSize = 16d, HorizontalTextAlignment = TextAlignment.Start, TextColor = IonColors.EntryColor, FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null) };
            actionButtonsStackLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, 15) };
            buttonHolderStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 2 };

            // Rows 0 to 6 hold the title, a 1-unit gap, the host area, another 1-unit gap, the
            // suggestion, the action buttons and a spare auto row. The two equal star columns let
            // horizontal equal-size buttons take one column each, while the other parts span both.
            popupGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                BackgroundColor = Color.White,
                ColumnSpacing = 2,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand,
            };


            // Children.Add(view, left, right, top, bottom) treats right and bottom as exclusive,
            // so 0, 2, 0, 1 spans both columns of row 0.
            popupGrid.Children.Add(PopupTitle, 0, 2, 0, 1);
            popupGrid.Children.Add(dynamicPopupStack, 0, 2, 2, 3);
            // Without suggestion text the label is never placed in the grid, so later calls to
            // ChangeSuggestionTextDynamically change nothing on screen.
            if (suggestionText != null)
            {
                separator.IsVisible = true;
                suggestionLabel.IsVisible = true;
                // Passes Center, which replaces the label's initial Start alignment; later calls
                // fall back to Start unless an alignment is given.
                ChangeSuggestionTextDynamically(suggestionText, TextAlignment.Center);
                popupGrid.Children.Add(suggestionLabel, 0, 2, 4, 5);
            }
            else
            {
                separator.IsVisible = false;
                suggestionLabel.IsVisible = false;
            }
            if (actionButtonTexts != null)
            {
                // Action buttons sit in row 5, above the option buttons, and are created only when
                // an array is passed.
                SetupButtons(actionButtonTexts, popThemeColor);
            }
            SetPopupButtons(buttonsText, popThemeColor, buttonsAlignment, IsEqualSizeButtons);

            //setup
            popUpStack = new StackLayout { Children = { popupGrid }, BackgroundColor = Color.FromHex("#60000000"), Padding = new Thickness(20, 0, 20, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            Content = popUpStack;
        }

        async void SetupButtons(string[] butonTexts, Color textColor)
        {
            // The negative spacing pulls the stacked action buttons 6 units together so that their
            // edges overlap.
            actionButtonsStackLayout.Spacing = -6;
            foreach (string buttonText in butonTexts)
            {
                // CreateDynamicButtons contains no await, so its task is already complete and this
                // loop runs synchronously inside SetUILayout. The colours are inverted here: a
                // white background with theme-coloured text.
                Button btn = await CreateDynamicButtons(buttonText, Color.White, textColor, false);
                actionButtonsStackLayout.Children.Add(btn);
            }
            // The stack is added only if it received at least one button, so an empty array leaves
            // row 5 empty.
            if (actionButtonsStackLayout.Children.Count > 0)
            {
                popupGrid.Children.Add(actionButtonsStackLayout, 0, 2, 5, 6);
            }
        }
        async void SetPopupButtons(string[] buttonsText, Color popThemeColor, ButtonsAlignment buttonsAlignment = ButtonsAlignment.None, bool IsEqualSizeButtons = true)
        {
            // Null means no option buttons, and nothing is placed in row 7.
            if (buttonsText == null)
            {
                return;
            }

            // Any alignment other than Horizontal, None included, stacks the buttons vertically.
            if (buttonsAlignment == ButtonsAlignment.Horizontal)
            {
                buttonHolderStack.Orientation = StackOrientation.Horizontal;
            }
            else
            {
                buttonHolderStack.Orientation = StackOrientation.Vertical;
            }
            // An exception stops the loop and is discarded, so the buttons already placed stay
            // where they are.
            try
            {
                int Col = 0;
                foreach (string buttonText in buttonsText)
                {
                    Button btn = await CreateDynamicButtons(buttonText, popThemeColor, Color.White, IsEqualSizeButtons);
                    // Only equal-size horizontal buttons go straight into the grid, one per
                    // column. For example, Cancel and Search put Cancel in column 0 and Search in
                    // column 1, leaving buttonHolderStack empty and unplaced.
                    if (IsEqualSizeButtons && buttonsAlignment == ButtonsAlignment.Horizontal)
                    {
                        popupGrid.Children.Add(btn, Col, Col + 1, 7, 8);
                        Col += 1;
                    }
                    else
                    {
                        buttonHolderStack.Children.Add(btn);
                    }
                }
                if (buttonHolderStack.Children.Count > 0)
                {
                    // In every other case the holder stack spans both columns in row 7.
                    popupGrid.Children.Add(buttonHolderStack, 0, 2, 7, 8);
                }
            }
            catch (Exception)
            {
            }
        }
        async Task<Button> CreateDynamicButtons(string buttonText, Color popThemeColor, Color textColor, bool IsEqualSizeButtons = true)
        {
            // CommandParameter carries the popup itself, but no Command is assigned here; clicks
            // are handled through the Clicked handler below.
            Button btn = new Button
            {
                Text = buttonText,
                TextColor = textColor,
                BackgroundColor = popThemeColor,
                CommandParameter = this,
                CornerRadius = 0,
                BorderColor = Color.White,
                BorderWidth = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // The popup, not the button, is passed on as sender, together with the original
            // EventArgs.
            btn.Clicked += (sender, e) =>
            {
                var button = (Button)sender;
                // Set before the event is raised so that handlers can read from the sender popup
                // which button was tapped.
                CallerButtonText = button.Text;
                // bubble the event up
                OnPopupOptionButtonClicked?.Invoke(this, e);
            };
            return btn;
        }
        /// <summary>
        /// Can be called after construction to replace the suggestion text.
        /// </summary>
        public void ChangeSuggestionTextDynamically(FormattedString suggestionText, TextAlignment suggestionTextHorizontalTextAlignment = TextAlignment.Start)
        {
            suggestionLabel.FormattedText = suggestionText;
            suggestionLabel.HorizontalTextAlignment = suggestionTextHorizontalTextAlignment;
        }
        #region UI Methods
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only ChildrenItems triggers a rebuild; every other property change just goes to the
            // base class.
            if (propertyName == "ChildrenItems")
                NewChildrenAdded();
        }
        void NewChildrenAdded()
        {
            try
            {
                // Clearing first makes the host area match ChildrenItems exactly, and a null list
                // leaves it empty.
                dynamicPopupStack.Children.Clear();
                if (ChildrenItems != null)
                {
                    dynamicPopupStack.Children.Clear();
                    // Views are added in list order, which becomes their top-to-bottom order in
                    // the vertical host stack.
                    foreach (View v in ChildrenItems)
                    {
                        dynamicPopupStack.Children.Add(v);
                    }
                }
                else
                {
                    dynamicPopupStack.Children.Clear();
                }
            }
            catch (Exception ex)
            {
                // The message and stack trace are kept only in this local and then dropped.
                string debug = ex.Message + "\n" + ex.StackTrace;
            }
        }
        #endregion
        /// <summary>
        /// Raised for a click on any button in either group; subscribers read CallerButtonText and
        /// PopupID from the sender.
        /// </summary>
        public event EventHandler<EventArgs> OnPopupOptionButtonClicked;
    }
    /// <summary>
    /// Holds patient search fields. Every value, date of birth and zip code included, is kept as a
    /// plain string.
    /// </summary>
    public class PatientInfoValues
    {
        public string LastName { get; set; }
        public string VACRentalOrderNo { get; set; }
        public string DateOfBirth { get; set; }
        public string ZipCode { get; set; }
    }
}
