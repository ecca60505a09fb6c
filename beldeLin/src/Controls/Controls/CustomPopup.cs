/*
 * Builds a modal-style popup as a single view: a white six-row grid, wrapped in a padded,
 * full-size backdrop stack, holds a bold title, a content area supplied by the caller, an optional
 * formatted suggestion and the buttons. The constructor lays everything out once through
 * SetUILayout, which places the suggestion and then the buttons into fixed grid rows. Each button
 * tap stores its text in CallerButtonText and raises OnPopupButtonTapped carrying that text. The
 * content area is rebuilt from ChildrenItems only when a property-change notification named
 * "ChildrenItems" is raised, and assigning the auto-property alone raises none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using beldeLin.Controls.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace beldeLin.Controls.Controls
{
    /// <summary>
    /// Custom popup which is dynamic in layout change.
    /// </summary>
    public class CustomPopup : ContentView
    {
        /// <summary>
        /// Views shown in the content row, read in list order only when the "ChildrenItems"
        /// notification arrives.
        /// </summary>
        public IList<View> ChildrenItems { get; set; }

        public StackLayout popUpStack;
        public StackLayout suggestionLabelsStack;
        public StackLayout buttonHolderStack;
        public StackLayout dynamicPopupStack;
        Label PopupTitle;
        private Label suggestionLabel;
        /// <summary>
        /// Indicates which button is pressed by the user.
        /// </summary>
        public string CallerButtonText { get; set; }

        Grid popupGrid;
        public string PopupID { get; set; }

        /// <summary>
        /// Raised for every button tap. ButtonText is the only thing that tells buttons apart, so
        /// two buttons with the same text look identical to subscribers.
        /// </summary>
        public event EventHandler<CustomPopupEventArgs> OnPopupButtonTapped;

        /// <summary>
        /// ChildrenItems starts as an empty list, so the content row stays empty until it is filled
        /// and the notification is raised.
        /// </summary>
        public CustomPopup(string popupId, string popupTitle, Color popThemeColor, string[] buttonsText = null, FormattedString suggestionText = null, bool IsEqualSizeButtons = true)
        {
            PopupID = popupId;

            ChildrenItems = new List<View>();
            SetUILayout(popupTitle, popThemeColor, buttonsText, suggestionText, IsEqualSizeButtons);
            BackgroundColor = Color.Transparent;
        }

        private void SetUILayout(string popupTitle, Color popThemeColor, string[] buttonsText = null,
            FormattedString suggestionText = null, bool IsEqualSizeButtons = true)
        {
            PopupTitle = new Label
            {
                Text = popupTitle,
                TextColor = popThemeColor,
                Margin = new Thickness(0, 15, 0, 5),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            Separator PopupTitleSeparator = new Separator();

            dynamicPopupStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };


            Separator separator1 = new Separator();
            suggestionLabel = new Label
            {
                Margin = new Thickness(15, 15, 15, 15),
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start
            };
            buttonHolderStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2
            };


            // Row plan: 0 is the title, 1 and 3 are fixed at one unit, 2 is content, 4 is the
            // suggestion and 5 holds the buttons. The two star columns split the width evenly, so
            // each of two equal-size buttons gets half.
            popupGrid = new Grid
            {
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                BackgroundColor = Color.White,
                ColumnSpacing = 2,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Children.Add(view, left, right, top, bottom) treats right and bottom as exclusive
            // edges, so (0, 2, 0, 1) spans both columns of row 0 only.
            popupGrid.Children.Add(PopupTitle, 0, 2, 0, 1);
            popupGrid.Children.Add(dynamicPopupStack, 0, 2, 2, 3);

            // Without suggestion text, row 4 gets no child and, being Auto, collapses to zero
            // height.
            if (suggestionText != null)
            {
                separator1.IsVisible = true;
                suggestionLabel.IsVisible = true;
                // Start alignment overrides the method's Center default.
                ChangeSuggestionTextDynamically(suggestionText, TextAlignment.Start);
                popupGrid.Children.Add(suggestionLabel, 0, 2, 4, 5);
            }
            else
            {
                separator1.IsVisible = false;
                suggestionLabel.IsVisible = false;
            }

            // Buttons are placed before Content is set. CreateDynamicButtons contains no await, so
            // this async call runs to the end synchronously and the grid is complete when the
            // constructor returns.
            SetPopupButtons(buttonsText, popThemeColor, IsEqualSizeButtons);

            popUpStack = new StackLayout
            {
                Children = { popupGrid },
                BackgroundColor = Color.FromHex("#60000000"),
                Padding = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Content = popUpStack;
        }

        /// <summary>
        /// A null array leaves row 5 empty. Exactly two buttons are laid out side by side, and any
        /// other count, including one or an empty array, is stacked vertically.
        /// </summary>
        private async void SetPopupButtons(string[] buttonsText, Color popThemeColor = default, bool IsEqualSizeButtons = true)
        {
            if (buttonsText == null)
                return;
            if (buttonsText.Count() == 2)
            {
                buttonHolderStack.Orientation = StackOrientation.Horizontal;
            }
            else
            {
                buttonHolderStack.Orientation = StackOrientation.Vertical;
            }
            try
            {
                var i = 0;
                foreach (var item in buttonsText)
                {
                    Button button = await CreateDynamicButtons(item, popThemeColor, IsEqualSizeButtons);

                    // For an equal-size pair, the first button goes to column 0 and the second to
                    // column 1 of row 5, bypassing the holder stack. Example: {"No", "Yes"} puts
                    // "No" on the left and "Yes" on the right, each half the width.
                    if (IsEqualSizeButtons && buttonsText.Count() == 2)
                    {
                        popupGrid.Children.Add(button, i, i + 1, 5, 6);
                        i++;
                    }
                    else
                    {
                        buttonHolderStack.Children.Add(button);
                    }
                }
                // The holder is added only if it received buttons, so in the equal-size pair case
                // it never enters the grid. Example: three buttons end up as a vertical stack
                // spanning both columns.
                if (buttonHolderStack.Children.Count > 0)
                {
                    popupGrid.Children.Add(buttonHolderStack, 0, 2, 5, 6);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async Task<Xamarin.Forms.Button> CreateDynamicButtons(string buttonText, Color popThemeColor = default, bool IsEqualSizeButtons = true)
        {
            Button popupButton = new Button
            {
                Text = buttonText,
                TextColor = Color.White,
                BackgroundColor = popThemeColor,
                CommandParameter = this,
                CornerRadius = 0,
                BorderColor = Color.White,
                BorderWidth = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The text is read from the sender at click time, so a later change to a button's Text
            // is what gets reported.
            popupButton.Clicked += delegate (object sender, EventArgs e)
            {
                var button = (Button)sender;
                CallerButtonText = button.Text;

                CustomPopupEventArgs customPopupEventArgs = new CustomPopupEventArgs();
                customPopupEventArgs.ButtonText = button.Text;

                OnPopupButtonTapped?.Invoke(this, customPopupEventArgs);
            };

            return popupButton;

        }

        /// <summary>
        /// Replaces the formatted text and alignment of the single suggestion label, and leaves its
        /// visibility and grid placement unchanged.
        /// </summary>
        private void ChangeSuggestionTextDynamically(FormattedString suggestionText, TextAlignment textAlignment = TextAlignment.Center)
        {

            suggestionLabel.FormattedText = suggestionText;
            suggestionLabel.HorizontalTextAlignment = textAlignment;
        }

        /// <summary>
        /// The base call comes first so the change is published before the content area is rebuilt.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "ChildrenItems")
            {
                NewChildrenAdded();
            }
        }

        /// <summary>
        /// Clears the content area and re-adds each view from ChildrenItems in order. A null list
        /// leaves the area empty.
        /// </summary>
        private void NewChildrenAdded()
        {
            try
            {
                dynamicPopupStack.Children.Clear();

                if (ChildrenItems != null)
                {
                    dynamicPopupStack.Children.Clear();
                    foreach (var item in ChildrenItems)
                    {
                        dynamicPopupStack.Children.Add(item);
                    }
                }
                else
                {
                    dynamicPopupStack.Children.Clear();
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message + "\n" + ex.StackTrace;
            }
        }

    }
}
