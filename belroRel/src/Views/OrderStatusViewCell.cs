/*
 * Builds one row of an order-tracking timeline from a single OrderStatusDisplay: a date column, a
 * vertical connector line with a status icon, and the status text with delay and info buttons. The
 * constructor stores the display object, makes it the BindingContext, then calls SetLayout.
 * SetLayout reads that object directly to choose the row shape and the bolding, and binds the
 * remaining values by property name. The status string picks the line geometry, and when the info
 * button is tapped it also picks the translated help text. Both buttons report through
 * MessagingCenter under "AlertMessage" with a two-string array, so showing the alert is left to
 * whatever subscribes.
 */
using System;
using beldeLin.Styles;
using Xamarin.Forms;

namespace belroRel.Views
{
    public class OrderStatusViewCell : ContentView
	{
		private OrderTrackingPage.OrderStatusDisplay orderStatusDisplay;

		/// <summary>
		/// The setter skips the notification when the new value Equals the old one; the constructor
		/// sets it here, and SetLayout and the info-button handler read it.
		/// </summary>
		private OrderTrackingPage.OrderStatusDisplay orderStatus
		{
			get
			{
				return orderStatusDisplay;
			}
			set
			{
				if (Equals(orderStatusDisplay, value)) return;
				orderStatusDisplay = value;
				OnPropertyChanged("orderStatus");
			}
		}

        public OrderStatusViewCell(OrderTrackingPage.OrderStatusDisplay _orderStatus)
		{
			// Must run before SetLayout, which dereferences orderStatus for orderStatusStr,
			// IsStatusBold and ImageStatusLine.
			orderStatus = _orderStatus;
            // Every SetBinding path below (dateLabel, dateVisible, ImageStatusLine, imageIcon,
            // orderStatusStr, delayVisible) resolves against this object.
            BindingContext = orderStatus;
			SetLayout();
		}

        /// <summary>
        /// Builds the view tree once, so the row shape and font weight reflect orderStatusStr and
        /// IsStatusBold as they were at this call; only the bound properties follow later values.
        /// </summary>
        public void SetLayout()
        {
            // Shared by the date and status labels: 16 by default, 15 on Android.
            var labelFontSize = 16;

            if (Device.RuntimePlatform == Device.Android)
            {
                labelFontSize = 15;  
            }

            var dateLabel = new Label
            {
                FontSize = labelFontSize,
                TextColor = IonColors.EntryColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 0, 2, 0),
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.End,
                IsVisible = false
            };
            dateLabel.SetBinding(Label.TextProperty, "dateLabel");
            // The IsVisible = false in the initializer only holds until this binding supplies a
            // value.
            dateLabel.SetBinding(IsVisibleProperty, "dateVisible");

            var statusLine = new Image
            {
                Source = this.orderStatus.ImageStatusLine,
				HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // The binding takes over from the Source set in the initializer, which gives the line
            // an image before the binding resolves.
            statusLine.SetBinding(Image.SourceProperty, "ImageStatusLine");

            var imageScr = new Image
            {
                Source = "order_status_tick_mark.png",
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            imageScr.SetBinding(Image.SourceProperty, "imageIcon");

            // A single-column grid, 30 wide, that stacks the connector line above the status icon;
            // its rows depend on the status below.
            Grid lineGrid = new Grid
            {
                ColumnDefinitions =
                            {
                                 new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                            },
                WidthRequest = 30,
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Height of the line column: 70 for most statuses, 20 for Received, which shows no
            // line above its icon.
            var drawHeight = 70;
            if (orderStatus.orderStatusStr == "Received")
            {
                statusLine.IsVisible = false;
                drawHeight = 20;
                // The rows add up to 8 + 4 + 8 = 20 absolute units, which matches drawHeight, so
                // the icon spanning rows 0 to 2 fills the whole grid.
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                lineGrid.Children.Add(imageScr, 0, 1, 0, 3);
            }
            else if (orderStatus.orderStatusStr == "Therapy")
            {
                // This star row has weight 2, but as the only star row it still takes all of the
                // 70 - 20 = 50 units left, so the result matches the default branch.
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                lineGrid.HeightRequest = drawHeight;
                // Add(view, left, right, top, bottom) uses exclusive ends: the line covers rows 0
                // and 1 (the star row plus the first 8 units), running into the top of the icon,
                // while the icon covers rows 1 to 3, the bottom 20 units.
                lineGrid.Children.Add(statusLine, 0, 1, 0, 2);
                lineGrid.Children.Add(imageScr, 0, 1, 1, 4);
            }
            else
            {
                // The single star row takes the 50 units left after the 20 absolute ones in the
                // 70-high grid.
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
                lineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Absolute) });
                lineGrid.HeightRequest = drawHeight;
                lineGrid.Children.Add(statusLine, 0, 1, 0, 2);
                lineGrid.Children.Add(imageScr, 0, 1, 1, 4);
            }
            // Applied after every branch, so Received also gets its 20-unit height.
            lineGrid.HeightRequest = drawHeight;

            var grinImgStr= new StackLayout
			{
				Spacing = 3,
                Padding = new Thickness(0, 0, 0, 0),
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.End
			};

            // Horizontal row of status text, delay button and info button, aligned to the bottom
            // like the date label so the text lines up with it.
            StackLayout strLayout = new StackLayout
            {
                Spacing = 10,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0,0,0,0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };

            Label orderStrlbl = new Label
            {
                FontSize = labelFontSize,
                TextColor = IonColors.EntryColor,
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            orderStrlbl.SetBinding(Label.TextProperty, "orderStatusStr");

            // Bolding is decided once from IsStatusBold, using a medium face per platform; it is
            // not bound, so later changes to the flag do not restyle the label.
            if (orderStatus.IsStatusBold)
            {
                orderStrlbl.FontFamily= Device.OnPlatform("Gesta-Medium",
                                             "GestaMedium.otf",
                                          	null);
                orderStrlbl.FontAttributes = FontAttributes.Bold;
            }
            var delayIcon = new Button
			{
				Image = "warningicon.png",
				HeightRequest = 20,
				WidthRequest = 20,
				BackgroundColor = Color.Transparent,
				BorderColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
			};
            delayIcon.SetBinding(IsVisibleProperty, "delayVisible");
			delayIcon.Clicked += (sender, e) => 
			{
				// Sends the two translated delay strings with this view as sender; a subscriber
				// receives them only if it registers for "AlertMessage" with the same object and
				// string[] type arguments.
				var warningMsgs = new string[] { beldeLin.Languages.Internationalization.Translate("DelayreasonText"),
					beldeLin.Languages.Internationalization.Translate("DelayreasonsWarningText") };
				
					MessagingCenter.Send<object, string[]>(this, "AlertMessage", warningMsgs);
				return; 
			};

            // InfoIcon
            var statusInfo = new Button
            {
                Image = OrderTrackingPage.Infoicon,
                HeightRequest = 20,
                WidthRequest = 20,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent,
				Margin = new Thickness(5, 0, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };

            strLayout.Children.Add(orderStrlbl);
            strLayout.Children.Add(delayIcon);
            strLayout.Children.Add(statusInfo);

            statusInfo.Clicked += (sender, e) =>
            {
                // Reads orderStatus when tapped, not when built. Each known English status maps to
                // a translation key, and any other value leaves message empty, so the alert then
                // shows only the upper-cased status.
                var infoIconValue = orderStatus.orderStatusStr;
                var message = "";
                switch (infoIconValue)
                {
                    case "Received":
                        message = beldeLin.Languages.Internationalization.Translate("StatusReceivedInfo");
                        break;
                    case "Benefits Verified":
                        message = beldeLin.Languages.Internationalization.Translate("StatusBenifitsVerifiedInfo");
                        break;

                    case "Release to Ship":
                        message = beldeLin.Languages.Internationalization.Translate("StatusReleaseToShipInfo");
						break;
                    case "Out for Delivery":
                        message = beldeLin.Languages.Internationalization.Translate("StatusOutForDeliveryInfo");
						break;
                    case "Delivered":
                        message = beldeLin.Languages.Internationalization.Translate("StatusDeliveredInfo");
						break;
                    case "Therapy":
                        message = beldeLin.Languages.Internationalization.Translate("StatusTherapyInfo");
						break;
					default:
					break;
                }
                // The first element is the status in upper case (for example, "Out for Delivery"
                // becomes "OUT FOR DELIVERY") and the second is the help text, the same shape as
                // the delay alert.
                var warningMsgs = new string[] { infoIconValue.ToUpper(),
                    message };
                MessagingCenter.Send<object, string[]>(this, "AlertMessage", warningMsgs);
            };
            grinImgStr.Children.Add(strLayout);

            // Three columns: date (1 star), line grid (auto, sized by its WidthRequest of 30) and
            // text (2 star); the two star columns split the remaining width 1:2.
            Grid mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                },
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.Children.Add(dateLabel, 0, 0);
            mainGrid.Children.Add(lineGrid, 1, 0);
            mainGrid.Children.Add(grinImgStr, 2, 0);

            // A one-unit separator in the separator colour, created hidden.
            var underLineVw = new BoxView
            {
                BackgroundColor = IonColors.OrderTrackLineSeperatorColor,
                HeightRequest = 1,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout mainStrwithLine = new StackLayout
            {
                Spacing = 0.0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            mainStrwithLine.Children.Add(mainGrid);
            mainStrwithLine.Children.Add(underLineVw);

            Content = mainStrwithLine;

        }
    }
}
