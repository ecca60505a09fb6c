/*
 * Builds one row of a printable-forms list as a Xamarin.Forms view: a logo on the left, a header
 * with up to two description lines in the middle, and a navigation arrow on the right with a
 * popup-menu image over it. Both constructors pass everything to SetLayout, which stores the
 * optional PrintableFormFile, creates every child view, wires the menu image's events and replaces
 * Content. Selections, popup appearance and popup dismissal from the menu image are re-raised as
 * this view's own events, so a page subscribes here rather than to the inner control. ItemId and
 * printableFormEachItem raise change notifications only when the value differs.
 */
using System;

using Xamarin.Forms;

using beldeLin.Styles;
using beldeLin.Controls.Controls;

namespace belroRel
{
    public class PrintableFormItem : ContentView
    {
        string itemId;
        public string ItemId
        {
            get { return itemId; }
            set
            {
                // string.Equals treats two nulls as equal, so assigning null twice raises no
                // notification.
                if (string.Equals(itemId, value))
                    return;
                itemId = value;
                OnPropertyChanged("ItemId");
            }
        }
        public StackLayout iContent;
        public StackLayout rightLayout;

        public Grid nameAndIconsLayout;
        public StackLayout rightImageButtonsLayout;
        public Image imgViewPdf;
        /// <summary>
        /// Assigned in SetLayout, so it stays null until a constructor has run SetLayout.
        /// </summary>
        public Label lblHeader;

        PrintableFormFile printableFormEachItemValue;
        public PrintableFormFile printableFormEachItem
        {
            get => this.printableFormEachItemValue;
            set
            {
                // PrintableFormFile does not override Equals, so this compares references: a
                // different instance with identical field values still counts as a change.
                if (object.Equals(printableFormEachItemValue, value))
                    return;
                printableFormEachItemValue = value;
                OnPropertyChanged("printableFormEachItem");
            }
        }

        /// <summary>
        /// Raised only for a non-empty option, with this view as sender; MenuAppeared and
        /// MenuDismissed instead pass on the inner menu image as sender.
        /// </summary>
        public event EventHandler<OptionSelectedEventArgs> MenuOptionSelected;
        public event EventHandler<EventArgs> MenuAppeared;
        public event EventHandler<EventArgs> MenuDismissed;

        public PrintableFormItem(string header, string description, string descriptionExtd, double segmentHeight, double segmentWidth, string logoSource,
            string naviImageSource, Page callerPage)
        {
            // Passes null as the form file, so printableFormEachItem stays null for rows built
            // this way.
            SetLayout(header, description, descriptionExtd, segmentHeight, segmentWidth, logoSource, naviImageSource, callerPage, null);


        }
        public PrintableFormItem(string header, string description, string descriptionExtd, double segmentHeight, double segmentWidth, string logoSource,
         string naviImageSource, Page callerPage, PrintableFormFile _printableFormEachItem)
        {
            SetLayout(header, description, descriptionExtd, segmentHeight, segmentWidth, logoSource, naviImageSource, callerPage, _printableFormEachItem);
        }

        public void SetLayout(string header, string description, string descriptionExtd, double segmentHeight, double segmentWidth, string logoSource,
            string naviImageSource, Page callerPage, PrintableFormFile _printableFormEachItem)
        {
            // Assigned before any view is built, so its change notification fires before the new
            // Content exists.
            printableFormEachItem = _printableFormEachItem;

            var headerImage = new Image { Source = logoSource, HeightRequest = 40, WidthRequest = 40, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
            var imageSection = new StackLayout() { Children = { headerImage }, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };

            lblHeader = new Label { Text = header, Style = IonStyles.CellAccesoryLabelBigStyle, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            // The description labels are hidden when their text is null or empty, so the header
            // then stands alone in the middle column.
            var lblDescription = new Label { Text = description, Style = IonStyles.CellLabelMediumStyle, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, IsVisible = !(string.IsNullOrEmpty(description)) };
            var lblDescriptionExtd = new Label { Text = descriptionExtd, Style = IonStyles.CellLabelMediumStyle, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, IsVisible = !(string.IsNullOrEmpty(descriptionExtd)) };

            var nameSection = new StackLayout()
            {
                Children = { lblHeader, lblDescription, lblDescriptionExtd },
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10, 00, 0, 10),
                Spacing = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var rightImage = new Image { Source = naviImageSource, HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
            var rightSection = new StackLayout() { Children = { rightImage }, HorizontalOptions = LayoutOptions.CenterAndExpand };

            var menuImage = new ImageWithPopupMenu
            {
                ParentPage = callerPage,
                AutomationId = this.AutomationId + "img",
                HeightRequest = 60,
                WidthRequest = 20,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            menuImage.OnOptionSelected += (sender, args) =>
            {
                try
                {
                    // Null or empty selections are dropped here and never reach MenuOptionSelected
                    // subscribers.
                    if (!string.IsNullOrEmpty(args.OptionSelected))
                        MenuOptionSelected?.Invoke(this, args);
                }
                catch (Exception exp)
                {
                    var msgStr = exp.Message + "\n" + exp.StackTrace;
                }
            };

            menuImage.OnPopupAppeared += async (sender, e) =>
            {
                try
                {
                    MenuAppeared?.Invoke(sender, e);
                }
                catch (Exception exp)
                {
                    var msgStr = exp.Message + "\n" + exp.StackTrace;
                }
            };

            menuImage.OnPopupDismissed += async (sender, e) =>
            {
                try
                {
                    MenuDismissed?.Invoke(sender, e);
                }
                catch (Exception exp)
                {
                    var msgStr = exp.Message + "\n" + exp.StackTrace;
                }
            };


            // The star widths split the row in the ratio 0.8 : 6.6 : 0.8 (total 8.2); at 328 units
            // wide that gives 32, 264 and 32.
            var nameAndIconsGrid = new Grid()
            {
                Padding = new Thickness(0, 0, 0, 0),
                RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } },
                ColumnDefinitions = {
                                        new ColumnDefinition {Width = new GridLength (0.8, GridUnitType.Star)},
                                        new ColumnDefinition {Width = new GridLength (6.6, GridUnitType.Star)},
                                        new ColumnDefinition {Width = new GridLength (0.8, GridUnitType.Star)},
                                     },
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            nameAndIconsGrid.Children.Add(imageSection, 0, 1, 0, 1);
            nameAndIconsGrid.Children.Add(nameSection, 1, 2, 0, 1);
            // Arguments are left, right, top and bottom, so each view fills exactly one column of
            // the single row.
            nameAndIconsGrid.Children.Add(rightSection, 2, 3, 0, 1);
            // Shares the arrow's cell and is added after it, so it sits above the arrow; its
            // transparent background keeps the arrow visible.
            nameAndIconsGrid.Children.Add(menuImage, 2, 3, 0, 1);

            var layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(10, 10, 5, 10),
                VerticalOptions = LayoutOptions.Center,
                Children = { nameAndIconsGrid }
            };

            // Calling SetLayout again builds a fresh tree and replaces this one, and the previous
            // menu image's handlers stay on that discarded image.
            this.Content = layout;
        }
    }
}
