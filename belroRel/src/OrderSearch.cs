/*
 * Builds a page where the user enters an eight-digit order number and a date of birth, checks
 * both, and asks ProviderServices for that order's status. The constructor creates the header,
 * fields and button and then calls Setlayout. RegisterEvents and UnRegisterEvents attach and
 * detach the field accessory handler and the button handler. When the status lookup succeeds, the
 * page fetches the session's order list, stores it in App.SessionState.Orders, picks the order
 * whose number matches, and pushes an OrderTrackingPage. Each failure path dismisses the wait
 * indicator and shows an alert.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using beldeLin.Utilities;
using beldeLin.Styles;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using static beldeLin.Controls.Validators;

using Syncfusion.SfChart.XForms;

using belroRel.Views;
using belroRel.Views.OrderSearch;
using belroRel.WebServices;
using System.Net.Http;
using AppSettings = beldeLin.Utilities.AppSettings;

namespace belroRel
{
    public class OrderSearch : iOnHEALINGBasePage
    {
        /// <summary>
        /// These constants are translation keys passed to Internationalization.Translate, not the
        /// text shown on screen.
        /// </summary>
        const string OrderSearchTitle = "FindAnOrderTitle";
        const string FindOrderButtonText = "FindOrderButtonText";

        const string OrderSearchHeader = "OrderSearchHeader";

        const string OrderSearchRequestorHeader = "OrderSearchRequestorHeader";
		const string OrderSearchRequestOrderNumber = "OrderSearchRequestOrderNumber";
		const string OrderSearchPatientDOB = "OrderSearchPatientDOB";

        const string ErrorMessageNoOrdersTitle = "ErrorMessageNoOrdersTitle";

        const string ErrorMessageNoMatchingOrdersTitle = "ErrorMessageNoMatchingOrdersTitle";

        const string ErrorMessageNoMatchingOrdersMsg = "ErrorMessageNoMatchingOrdersMsg";

        const string OrderSearchStandAloneErrorMsg = "OrderSearchStandAloneErrorMsg";

        const string OrderSearchNonSOLVALIAErrorMsg = "OrderSearchNonSOLVALIAErrorMsg";

        const string ErrorMessageNoOrdersMsg = "ErrorMessageNoOrdersMsg";

        const string ErrorMessageCallForStatusTitle = "OrderSearchPopupErrorMsgTitle";
        InfoHeader Header;

        Header RequestorHeader;

		TextEntryField OrderNumber;
		AdvancedDatePickerField DateOfBirth;

		Button SearchOrder;

        public OrderSearch()
        {
            ThemeColor = IonColors.ProfileThemeBackgroundColor;

            Title = Internationalization.Translate(OrderSearchTitle);
            NavigationPage.SetBackButtonTitle(this, "");
            Header = new InfoHeader(Internationalization.Translate(OrderSearchHeader), "InformationHelp.png");
			RequestorHeader = new Header(Internationalization.Translate(OrderSearchRequestorHeader), true, LabelTypeStyle.Header, LabelTypeViewStyle.IncludeUnderLine);

			SearchOrder = new Button()
            {
                Text = Internationalization.Translate(FindOrderButtonText),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };
            
            // inputLimit caps entry at eight characters, and the numeric range 10000000 to
            // 99999999 covers exactly the eight-digit numbers whose first digit is not zero.
            OrderNumber = new TextEntryField(Internationalization.Translate(OrderSearchRequestOrderNumber), EntryFieldTypeStyle.Small, EntryFieldTypeStyle.Grey, EntryFieldTypeViewStyle.NoUnderLine, true, false, "", "", "")
			{
				Keyboard = Keyboard.Numeric,
				withPrev = false,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Next,
				inputLimit = 8,
                Validator = ValidatorType.OrderNumberCheck,
				NumericFormat = "########",
				MinNumericValue = 10000000,
				MaxNumericValue = 99999999,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
			};

			// Selectable dates run from 115 years before today up to today.
			DateOfBirth = new AdvancedDatePickerField(Internationalization.Translate(OrderSearchPatientDOB),
				PickerFieldTypeStyle.Small,
				PickerFieldTypeStyle.Grey,
				PickerFieldTypeViewStyle.NoUnderLine,
				DateTime.Now.Date.AddYears(-115), DateTime.Now.Date, 
				"PickerDateShortFormat",
				true, false,
				false, true)
			{
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,

				UnselectedDateValue = DateTime.Now.Date.AddDays(1),
				Value = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor
			};

			Setlayout();
		}

		/// <summary>
		/// Both fields are validated before either is checked, so each can show its own error
		/// state. The order number is checked first, so when both are wrong the page scrolls to the
		/// upper field and stops there.
		/// </summary>
		public bool Validate()
		{
			OrderNumber.Validate();

			DateOfBirth.Validate();

			if (ScrollIfError(OrderNumber))
			{
				return false;
			}

			if (ScrollIfError(DateOfBirth))
			{
				return false;
			}

			return true;
		}
        /// <summary>
        /// Handlers are added only for fields that exist. Every subscription here must have a
        /// matching removal in UnRegisterEvents, or a second registration would run each handler
        /// twice.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (OrderNumber != null)
            {
                OrderNumber.RegisterEvents();
                OrderNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

			if (DateOfBirth != null)
			{
				DateOfBirth.RegisterEvents();
				DateOfBirth.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}

            if (SearchOrder != null)
            {
                SearchOrder.Clicked += OnSearchOrderEvent;
            }
        }

        /// <summary>
        /// This mirrors RegisterEvents and detaches the same three handlers.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

			if (DateOfBirth != null)
			{
				DateOfBirth.UnRegisterEvents();
				DateOfBirth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}

            if (OrderNumber != null)
            {
                OrderNumber.UnRegisterEvents();
                OrderNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (SearchOrder != null)
            {
                SearchOrder.Clicked -= OnSearchOrderEvent;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

			// The navigation bar is recoloured only while the session has not timed out. The cast
			// assumes App.MasterPage.Detail is a NavigationPage.
			if (!AppSettings.AppSettings.TimedOut)
			{
				SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
			}
        }


        /// <summary>
        /// After validation, GetOrderStatus receives four callbacks: a success callback, a message
        /// callback, an HTTP-response callback and a string callback. The date of birth is sent as
        /// DateTime.ToString(), so its text follows the current culture's formatting.
        /// </summary>
        public async void OnSearchOrderEvent(object sender, EventArgs e)
        {
			if (Validate())
			{
                WaitShow("PleaseWait");

                var service = new ProviderServices();
                //Call get order status webservice
                await service.GetOrderStatus(OrderNumber.Value, DateOfBirth.Value.ToString(), new Command<OrderStatusResponse>(async (OrderStatusResponse orderStatusResponse) =>
                {
                        //Handle success
                        if (orderStatusResponse != null && orderStatusResponse.OrderStatus != null)
                        {
                            // The try block covers the second request, the number parse and the
                            // page creation. An exception in any of them ends in the server-error
                            // alert.
                            try
                            {
                                //call for getting list of orders
                                GetLatestOrdersResponse ordersResponse = await service.GetOrders(App.SessionState.Session.SessionID);

                                beldeLin.Controls.iOnHealingDataEntities.Order selectedOrderInfo = null;
                                await WaitDismiss();
                                IsProcessingOff();

                                // The loop does not stop at the first match, so if several orders
                                // share the number, the last one wins. If none match,
                                // selectedOrderInfo stays null and is passed to the tracking page
                                // as null.
                                if (ordersResponse.Orders != null)
                                {
                                    App.SessionState.Orders = ordersResponse.Orders;
                                    foreach (beldeLin.Controls.iOnHealingDataEntities.Order orderInfo in ordersResponse.Orders)
                                    {
                                        if (orderInfo.CustomerRentalOrderNo == OrderNumber.Value)
                                        {
                                            selectedOrderInfo = orderInfo;
                                        }
                                    }
                                }
                                else
                                {
                                    // After this alert, execution still continues to the tracking
                                    // page below, with selectedOrderInfo null.
                                    await WaitDismiss();
                                    IsProcessingOff();
                                    DisplayOKAlert(Internationalization.Translate(ErrorMessageNoMatchingOrdersTitle), Internationalization.Translate(ErrorMessageNoMatchingOrdersMsg));

                                }

                                //push order details page
                                OrderTrackingPage orderTrackingPage = new OrderTrackingPage
                                    (orderStatusResponse, selectedOrderInfo, null, this.ThemeColor, false);
                                // Any eight-digit value fits in an Int32 (99999999 is below
                                // 2147483647). A non-numeric value makes Parse throw, which the
                                // catch block handles.
                                int j = Int32.Parse(OrderNumber.Value);
                                orderTrackingPage.setOrderId(j);
                                // PushAsync is not awaited, so the callback finishes while
                                // navigation is still in progress.
                                App.MasterPage.Detail.Navigation.PushAsync(orderTrackingPage);
                            }
                            catch (Exception)
                            {
                                // The wait indicator is dismissed before the alert so that the
                                // alert is not covered by it.
                                await WaitDismiss();
                                DisplayOKAlert("ErrorMeesageTitle", Internationalization.Translate("ServerErrorMsg"));

                                IsProcessingOff();
                            }
                        }
                        //no order present with order number  OrderNumber.Value
                        else
                        {
                            await WaitDismiss();
                            IsProcessingOff();
                            DisplayOKAlert(Internationalization.Translate(ErrorMessageNoOrdersTitle), Internationalization.Translate(ErrorMessageNoOrdersMsg));
                        }
                }), new Command(async (serviceMessage) =>
                {
                    // This callback reports a service message with a generic error alert and
                    // ignores the message's content.
                    await WaitDismiss();
                    DisplayOKAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"));
                    IsProcessingOff();
                }), new Command<HttpResponseMessage>(async (ionrestResponse) =>
                {
                    // The HTTP response is handed to HandleConnectivityError so it can decide
                    // which connectivity alert to show.
                    await WaitDismiss();
                    await HandleConnectivityError(ionrestResponse);

                    IsProcessingOff();
                }), new Command<String>(async (strMessage) =>
                {
                    await WaitDismiss();
                    // This does the same for a string error message.
                    await HandleConnectivityError(strMessage);

                    IsProcessingOff();
                }));

			}
			else
			{
                // When validation fails, the processing flag is cleared so the button can be used
                // again.
                IsProcessingOff();
                DisplayOKAlert("ValidationTitle", "ValidationMessage");
			}
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // The fields are added in the same order as their prev/next flags: OrderNumber has no
            // previous field and DateOfBirth has one. The list is filled before AssignTagId runs.
            EntriesList.Add(OrderNumber);
			EntriesList.Add(DateOfBirth);


            AssignTagId();

            StackLayout mainLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,

                Children =
                {
                    new ContentView(){HeightRequest = 10},
                    new ContentVerticalStartLayout(new List<View>()
                    {
									new ContentFrame(new List<View>()
									{
										Header
									})
									{
										// Only the info header's frame takes the theme colour. The
										// requestor header and the input frame keep their own
										// styling.
										SetBackgroundColor = ThemeColor
									},
									RequestorHeader,
									new ContentFrame(new List<View>()
			                        {
				                        OrderNumber,
				                        DateOfBirth
			                        })
                    }),
                    new ContentView(){HeightRequest = 30}
                }
            };

			// The form scrolls inside scrollView while the button stays outside it.
			scrollView = new CustomScrollView
			{
				Content = mainLayout,
			};

            // The FillAndExpand spacer takes up the remaining height, which keeps SearchOrder and
            // the footer at the bottom of the screen whatever the form's height.
            StackLayout containerLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,

                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    scrollView,
                    new ContentView() {VerticalOptions = LayoutOptions.FillAndExpand},
                    SearchOrder,
                    SetiPhoneXFooter()
                }
            };

            this.Content = containerLayout;
        }
    }
}
