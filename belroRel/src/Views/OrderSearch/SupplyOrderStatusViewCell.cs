/*
 * Builds one row of an order-tracking timeline in code: a date on the left, a status marker column
 * in the middle, and the status text with an info button on the right. The constructor stores an
 * OrderStatusDisplay, makes it the BindingContext and then calls SetLayout. SetLayout reads
 * orderStatusStr and IsStatusBold directly, once, to choose the row geometry and font. Text,
 * visibility and image sources stay bound to the display object. The info button's handler looks
 * up localized help text and publishes it through MessagingCenter so that a page can show it.
 */
using System;
using beldeLin.Controls;
using beldeLin.Styles;
using Xamarin.Forms;
using beldeLin.Languages;
using belroRel.Helpers;

namespace belroRel.Views.OrderSearch
{
    public class SupplyOrderStatusViewCell : ContentView
    {
        /// <summary>
        /// Backing store for orderStatus; SetLayout and the info button's click handler read the
        /// display object through this field.
        /// </summary>
        OrderTrackingPage.OrderStatusDisplay _orderStatusValue;

        OrderTrackingPage.OrderStatusDisplay orderStatus
        {
            get { return _orderStatusValue; }
            set
            {
                // Assigning an equal value returns early, so a no-op set raises no
                // PropertyChanged.
                if (Equals(_orderStatusValue, value))
                {
                    return;
                }
                _orderStatusValue = value;
                OnPropertyChanged(nameof(orderStatus));
            }
        }

        public SupplyOrderStatusViewCell(OrderTrackingPage.OrderStatusDisplay _orderStatus)
        {
            // The display object must be stored before SetLayout runs, because SetLayout
            // dereferences it directly to pick the row layout and the font.
            orderStatus = _orderStatus;
            BindingContext = orderStatus;
            SetLayout();
        }

        /// <summary>
        /// Rebuilds the whole row and assigns it to Content, replacing any earlier build. The
        /// status string and bold flag are read only here, so a later change to them updates the
        /// bound text but not the grid geometry or the font choice.
        /// </summary>
        public void SetLayout()
        {
            #region labels
            // Android gets 15 instead of 16; the date label and the status label share this size.
            int fontSizeStatus = 16;

            if (Device.RuntimePlatform == Device.Android)
            {
                fontSizeStatus = 15;
            }

            // Date column label. It starts hidden, so only the dateVisible binding shows it.
            // Device.OnPlatform picks the iOS font name, the Android font file, or null (the
            // default font) on any other platform.
            var dateLbl = new Label
            {
                FontSize = fontSizeStatus,
                TextColor = IonColors.EntryColor,
                Margin = new Thickness(5, 0, 2, 0),
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.End,
                IsVisible = false,
            };
            // nameof yields only the member name, e.g. "dateLabel", and that becomes the binding
            // path on the OrderStatusDisplay inherited as BindingContext once the label is placed
            // under this view.
            dateLbl.SetBinding(Label.TextProperty, new Binding(nameof(orderStatus.dateLabel)));
            dateLbl.SetBinding(Label.IsVisibleProperty, new Binding(nameof(orderStatus.dateVisible)));

            var statusLineImage = new Image
            {
                Source = orderStatus.ImageStatusLine,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // The initial Source is read straight from the object; the binding to the same
            // property lets later changes reach the image if the object notifies them.
            statusLineImage.SetBinding(Image.SourceProperty, new Binding(nameof(orderStatus.ImageStatusLine)));

            var imageIcon = new Image
            {
                Source = "order_status_tick_mark.png",
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // The tick-mark file set above is overwritten by the imageIcon binding's value once
            // the image inherits this view's BindingContext.
            imageIcon.SetBinding(Image.SourceProperty, new Binding(nameof(orderStatus.imageIcon)));

            #endregion

            // Marker column: 30 wide with one column and zero spacing, so the absolute row heights
            // below add up exactly.
            var imageGrid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                WidthRequest = 30,
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Default marker-column height. The Ordered case lowers it to 20, the sum of its 8 + 4
            // + 8 rows.
            int heightOfImageGrid = 70;
            var statusLbl = orderStatus.orderStatusStr;

            // Exact, case-sensitive match on the raw status string. Any other value, Shipped
            // included, falls to the final branch.
            if (statusLbl == "Ordered")
            {
                statusLineImage.IsVisible = false;
                heightOfImageGrid = 20;

                // With no star row, the absolute rows 8 + 4 + 8 = 20 match the 20 height. The icon
                // (rows 0 up to 3) fills all of them, and the line image is hidden and never
                // added.
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });

                imageGrid.Children.Add(imageIcon, 0, 1, 0, 3);
            }
            else if (statusLbl == "Delivered")
            {
                // The top star row takes what the 70 height leaves after 20 absolute pixels, i.e.
                // 50, for the line image coming down from the previous step.
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                imageGrid.HeightRequest = heightOfImageGrid;

                // Children.Add(view, left, right, top, bottom) uses exclusive end indices: the
                // line spans rows 0 and 1, overlapping the icon's first row, and the icon spans
                // rows 1 to 3.
                imageGrid.Children.Add(statusLineImage, 0, 1, 0, 2);
                imageGrid.Children.Add(imageIcon, 0, 1, 1, 4);
            }
            else
            {
                // Same geometry as Delivered. With a single star row, its weight (1 here, 2 there)
                // leaves the size unchanged at 70 − 20 = 50.
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
                imageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                imageGrid.HeightRequest = heightOfImageGrid;

                imageGrid.Children.Add(statusLineImage, 0, 1, 0, 2);
                imageGrid.Children.Add(imageIcon, 0, 1, 1, 4);
            }

            // Applied after the branches so that the Ordered case, which never sets HeightRequest
            // itself, also gets its 20.
            imageGrid.HeightRequest = heightOfImageGrid;

            var statusLineView = new StackLayout
            {
                Spacing = 3,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
            };

            // Horizontal pair of status text and info button, 10 apart, nested in the vertical
            // statusLineView.
            var statusView = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
            };

            var statusLbltxt = new Label
            {
                FontSize = fontSizeStatus,
                TextColor = IonColors.EntryColor,
                Margin = new Thickness(10, 0, 10, 0),
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };

            // Only the text stays bound; the branch above and the bold check below used the value
            // as it was at build time.
            statusLbltxt.SetBinding(Label.TextProperty, new Binding(nameof(orderStatus.orderStatusStr)));

            #region Set font Media

            // When IsStatusBold is set, the label switches to the medium face plus the bold
            // attribute; otherwise it keeps the regular face from its initializer.
            if (orderStatus.IsStatusBold)
            {
                statusLbltxt.FontFamily = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null);
                statusLbltxt.FontAttributes = FontAttributes.Bold;
            }

            #endregion Set font Media

            // Icon-only info button. Its white background and transparent border match the row.
            Button tootTip = new Button
            {
                HeightRequest = 20,
                WidthRequest = 20,
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent,
                Image = new FileImageSource
                {
                    File = "InfoPurple.png"
                },
                Margin = new Thickness(5, 0, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            statusView.Children.Add(statusLbltxt);
            statusView.Children.Add(tootTip);

            tootTip.Clicked += (sender, e) =>
            {
                // Read at click time rather than build time, so the handler reflects whatever
                // display object is stored when tapped.
                string currentStatus = orderStatus.orderStatusStr;
                string toottipTitle = "";
                string toottipbody = "";

                // Only three statuses have help text. Any other status leaves the body empty, but
                // the title is still sent.
                switch (currentStatus)
                {
                    case "Ordered":
                        toottipbody = Internationalization.Translate("StatusReceivedInfo");
                        break;
                    case "Shipped":
                        toottipbody = Internationalization.Translate("StatusReleaseToShipInfo");
                        break;
                    case "Delivered":
                        toottipbody = Internationalization.Translate("StatusDeliveredInfo");
                        break;
                }

                // For example, "Shipped" becomes the title "SHIPPED"; ToUpper uses the current
                // culture.
                toottipTitle = currentStatus.ToUpper();

                String[] toottipDetails = new String[] { toottipTitle, toottipbody };

                // The sender is this view cell. Subscribers registered for this message name with
                // an object sender and string[] arguments receive {title, body}; if nobody is
                // subscribed, nothing happens.
                MessagingCenter.Send<object, String[]>(this, "SuppliesOrderTrackingPageAlertMessage", toottipDetails);

            };

            statusLineView.Children.Add(statusView);

            // The remaining width is split 1:2 between the date and status columns, with the
            // auto-sized marker column between them. On a 300-wide row with the 30-wide marker,
            // the date gets 90 and the status 180, before margins.
            var satusLineGrid = new Grid()
            {
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                },

                ColumnDefinitions = {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(0.4, GridUnitType.Auto) },
                        new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star) },
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            satusLineGrid.Children.Add(dateLbl, 0, 0);
            satusLineGrid.Children.Add(imageGrid, 1, 0);
            satusLineGrid.Children.Add(statusLineView, 2, 0);

            #region BoxView

            // Separator, 1 high, under the row. It is created hidden, and nothing in this class
            // shows it.
            var lneView = new BoxView
            {
                BackgroundColor = IonColors.OrderTrackLineSeperatorColor,
                HeightRequest = 1,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            #endregion BoxView

            // Zero spacing keeps the separator directly under the row grid.
            var StatusGrid = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };

            StatusGrid.Children.Add(satusLineGrid);
            StatusGrid.Children.Add(lneView);

            Content = StatusGrid;
        }
    }
}
