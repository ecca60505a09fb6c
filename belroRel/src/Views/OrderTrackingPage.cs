/*
 * Shows the tracking screen for one rental order. The screen has a six-stage status timeline built
 * from the flags and dates in an OrderStatusResponse, plus tracking links, contact details, delay
 * reasons and entry points to the clinical pages. The constructor picks theme images and builds
 * the layout: SetPhoneLayout fills the timeline, then UpdateOrderTrackingPageContent rebuilds the
 * contact and action section. When no order object was given, that section fetches the order and
 * then its clinical information by order number. CheckClinicalInfo and those later asynchronous
 * results decide whether the add or review clinical-information frames show. RegisterEvents must
 * follow every rebuild so taps reach the new labels, and a finished scan matched by the page's
 * string form leads to a confirmed upload in AddClinicalDocuments.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using beldeLin.Controls;
using beldeLin.Controls.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;

using belroRel.Views.OrderSearch;
using belroRel.WebServices;

using Rg.Plugins.Popup.Services;

using GetLatestOrdersResponse = beldeLin.Controls.iOnHealingDataEntities.GetLatestOrdersResponse;
using Order = beldeLin.Controls.iOnHealingDataEntities.Order;
using beldeLin.Utilities.ScanBot;

namespace belroRel.Views
{
	/// <summary>
	/// State here is shared by the layout builder, the asynchronous fetch callbacks and the tap
	/// handlers: most fields are filled while the layout is built and read later by event code.
	/// </summary>
	public class OrderTrackingPage : iOnHEALINGBasePage
	{
		/// <summary>
		/// Section headings shown as literal text above the action frames, unlike the translation
		/// keys passed to Internationalization.Translate elsewhere.
		/// </summary>
		private const string VACTherapyOverViewToDOHeader = "UPDATE ORDER";

		public const string StatusReceivedInfo = "StatusReceivedInfo";
		public const string StatusBenifitsVerifiedInfo = "StatusBenifitsVerifiedInfo";
		public const string StatusReleaseToShipInfo = "StatusReleaseToShipInfo";
		public const string StatusOutForDeliveryInfo = "StatusOutForDeliveryInfo";
		public const string StatusDeliveredInfo = "StatusDeliveredInfo";
		public const string StatusTherapyInfo = "StatusTherapyInfo";

		/// <summary>
		/// Translation key for the page title; the constants just below are shown as literal text
		/// without translation.
		/// </summary>
		public const string OrderTrackingTitle = "OrderTrackingTitle";
		public const string DelayreasonsWarningText = "DelayreasonsWarningText";
		public const string DelayreasonText = "DelayreasonText";

		public const string TrackPackageText = "Track Package:";
		public const string OrderStatusText = "ORDER STATUS";
		public const string PatientNameText = "Patient Name: ";
		public const string RentalOrderText = "Rental Order: ";
		public const string TrackOrderText = "Track Order";

		#region  Order Status Labels
		public const string STATUS_RECEIVED = "RECEIVED";
		public const string STATUS_BENIFITS_VERIFIED = "BENEFITS VERIFIED";
		public const string STATUS_RELEASE_TO_SHIP = "RELEASE TO SHIP";
		public const string STATUS_DELIVERED = "DELIVERED";
		public const string STATUS_THERAPY = "THERAPY";

		/// <summary>
		/// Literal row titles put into OrderStatusDisplay.orderStatusStr, one per timeline row, in
		/// the order the rows are added to headerLayout.
		/// </summary>
		public const string STATUS_RECEIVED_DISPLAY_TEXT = "Received";
		public const string STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT = "Benefits Verified";
		public const string STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT = "Release to Ship";
		public const string STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT = "Out for Delivery";
		public const string STATUS_DELIVERED_DISPLAY_TEXT = "Delivered";
		public const string STATUS_THERAPY_DISPLAY_TEXT = "Therapy";
		#endregion

		private const string VACTherapyOverViewScanDocumentsHeader = "Add Clinical Documents";
		private const string VACTherapyOverViewScanDocumentsDescription = "Scan clinical documents to add to this patient's order.";
		private CommandLabel ScanDocumentsHeader;

		private const string VACTherapyOverAddClinicalInformationHeader = "Add Clinical Information";
		private const string VACTherapyOverAddClinicalInformationDescription = "Submit clinical information for this patient.";
		private CommandLabel AddClinicalInformationHeader;

		private const string OrderTracking16DayValidationPopupHeader = "OrderTracking16DayValidationPopupHeader";
		private const string OrderTracking16DayValidationPopupMessage = "OrderTracking16DayValidationPopupMessage";

		private const string VACTherapyOverViewDoneHeader = "REVIEW ORDER";
		private const string VACTherapyOverViewVACTherapyOrderHeader = "V.A.C.® Therapy Order";
		private const string VACTherapyOverViewVACTherapyOrderDescription = "Review the initial order placed for this patient and check order status.";
		private CommandLabel VACTherapyOrderHeader;

		private const string VACTherapyOverViewClinicalInformationHeader = "Clinical Information";
		private const string VACTherapyOverViewClinicalInformationDescription = "Review the clinical information submitted for this patient's order.";
		private CommandLabel ClinicalInformationHeader;

		/// <summary>
		/// Translation key for the confirmation prompt shown before clinical documents are
		/// uploaded.
		/// </summary>
		private const string OrderTrackingApproveClinicalDocuments = "OrderTrackingApproveClinicalDocuments";
		/// <summary>
		/// These two messages are passed through Internationalization.Translate when the upload
		/// result is reported.
		/// </summary>
		private const string ClinicalDocumentsSubmissionSuccess = "The clinical documents have been added successfully.";
		private const string ClinicalDocumentsSubmissionFailue = "An error occured while adding the documents please try again.";
		private const string ClinicalDocuments = "Documents";
		private const string WaitMessage = "Please stand by as we process your request";

		/// <summary>
		/// Status response given to the constructor; its Order supplies the stage flags, dates,
		/// tracking numbers, contact fields and the order number used by both fetches.
		/// </summary>
		OrderStatusResponse orderResponse;
		List<OrderStatusDisplay> obj = new List<OrderStatusDisplay>();
		/// <summary>
		/// Starts as an empty placeholder in SetPhoneLayout; LoadDelayData replaces it with the
		/// delay section it adds to the page, and later stage blocks hide whichever layout it holds
		/// at that point.
		/// </summary>
		StackLayout delayResonEntireLayout;
		/// <summary>
		/// Container for the contact and action section; UpdateOrderTrackingPageContent clears and
		/// refills it on every call.
		/// </summary>
		StackLayout orderDetailsStack;
		/// <summary>
		/// Full order object, either given by the caller or fetched by getOrderDetailsByRon when
		/// null, and replaced by modifiedVACOrder in OnAppearing; its PrimaryWoundType decides the
		/// fallback clinical view.
		/// </summary>
		Order vacOrder;
		/// <summary>
		/// Set only through setOrderId and passed on to OrderStatusOverviewPage; it stays 0 if
		/// setOrderId is never called.
		/// </summary>
		int orderId;
		/// <summary>
		/// Static handoff read by OnAppearing: when non-null on a page built with shallPopTwice
		/// false, it replaces vacOrder once and is then reset to null.
		/// </summary>
		public static Order modifiedVACOrder;
		/// <summary>
		/// Fixed at construction and true by default, in which case OnAppearing ignores
		/// modifiedVACOrder.
		/// </summary>
		readonly bool shallPopTwice;
		/// <summary>
		/// Static, so each new page's constructor overwrites the value seen by every instance; the
		/// purple variant is chosen under the orders theme.
		/// </summary>
		public static string Infoicon;
		/// <summary>
		/// Per-page image names for a completed stage, the tick icon and the solid connecting line,
		/// both switched to purple variants under the orders theme.
		/// </summary>
		public string OrderStatusTickMark;
		public string FilledLine;

		/// <summary>
		/// frame2 holds the add clinical information action and frame4 the review clinical
		/// information action; CheckClinicalInfo hides both first, and it, GetClinicalInfoByRON or
		/// CheckForDotNetOrder may show them later.
		/// </summary>
		ContentFrame frame2;
		ContentFrame frame4;
		/// <summary>
		/// Patient record used by the clinical visibility rules and as the source of the RO number
		/// and order id for uploads.
		/// </summary>
		GetPatientInfo patientItem;
		/// <summary>
		/// Points at the most recently constructed page, assigned only after its layout is built.
		/// </summary>
		public static OrderTrackingPage orderTrackingPage;
		/// <summary>
		/// Holds the translated title, which is also passed as the owner label of alerts in the
		/// upload flow.
		/// </summary>
		string pageName;

		/// <summary>
		/// Row model for one timeline stage, handed to OrderStatusViewCell; SetPhoneLayout sets
		/// only the icon, line image, title, date, bold, date-visibility and delay-marker members.
		/// </summary>
		public class OrderStatusDisplay
		{
			public string dateLabel { get; set; }
			public string imageIcon { get; set; }
			public string ImageStatusLine { get; set; }
			public string orderStatusStr { get; set; }
			public string infoText { get; set; }
			public bool delayVisible { get; set; }
			public bool dateVisible { get; set; }
			public string StatusIndicationTopLine { get; set; }
			public string StatusIndicationBottomLine { get; set; }
			public Color Color { get; set; }
			public double CellHeight { get; set; }
			public bool IsStatusBold { get; set; }
		}

		#region CSR Info
		/// <summary>
		/// Translation keys passed to the CSR Header and FieldView controls; their values come from
		/// the order's CSR fields in UpdateOrderTrackingPageContent.
		/// </summary>
		const string OrderTherapyOverviewRentalCSRHeader = "OrderTherapyOverviewRentalCSRHeader";
		const string OrderTherapyOverviewRentalCSRName = "OrderTherapyOverviewRentalCSRName";
		const string OrderTherapyOverviewRentalCSRPhone = "OrderTherapyOverviewRentalCSRPhone";
		const string OrderTherapyOverviewRentalCSREmail = "OrderTherapyOverviewRentalCSREmail";
		const string OrderTherapyOverviewRentalCSREmailSubject = "OrderTherapyOverviewRentalCSREmailSubject";
		const string OrderTherapyOverviewRentalCSREmailBody = "OrderTherapyOverviewRentalCSREmailBody";
		const string OrderTherapyOverviewRentalCSREmailSalutation = "OrderTherapyOverviewRentalCSREmailSalutation";
		/// <summary>
		/// Recreated on every UpdateOrderTrackingPageContent call, as are the sales-rep views
		/// below.
		/// </summary>
		Header CSRHeader;
		ContentFrame CSRFrame;
		FieldView CSRName;
		FieldView CSRPhone;
		FieldView CSREmail;
		#endregion

		#region SR Info
		const string OrderTherapyOverviewRentalSRHeader = "OrderTherapyOverviewRentalSRHeader";
		const string OrderTherapyOverviewRentalSRName = "OrderTherapyOverviewRentalSRName";
		const string OrderTherapyOverviewRentalSRPhoneNumber = "OrderTherapyOverviewRentalSRPhoneNumber";
		const string OrderTherapyOverviewRentalSREmail = "OrderTherapyOverviewRentalSREmail";
		Header SRHeader;
		ContentFrame SRFrame;
		FieldView SRName;
		FieldView SREmail;
		FieldView SRPhoneNumber;
		#endregion

		OrderSearch.Order order;

		/// <summary>
		/// order may be null, in which case UpdateOrderTrackingPageContent fetches it by order
		/// number; ThemeColor and the image names are assigned before Setlayout so the layout built
		/// afterwards sees the chosen theme.
		/// </summary>
		public OrderTrackingPage(OrderStatusResponse _orderResponse, Order order, GetPatientInfo _patientItem, Color ThemeColor, bool _shallPopTwice = true)
		{
			shallPopTwice = _shallPopTwice;
			orderResponse = _orderResponse;
			patientItem = _patientItem;
			this.ThemeColor = ThemeColor;
			// Title and pageName share one translated string.
			Title = pageName = Internationalization.Translate(OrderTrackingTitle);
			NavigationPage.SetBackButtonTitle(this, "");
			vacOrder = order;
			Infoicon = "infoicon.png";
			OrderStatusTickMark = "order_status_tick_mark.png";
			FilledLine = "FillLine.png";
			// The same equality test against the orders theme color is repeated in
			// UpdateOrderTrackingPageContent to switch the action icons.
			if (ThemeColor == IonColors.OrdersThemeBackgroundColor)
			{
				Infoicon = "InfoPurple.png";
				OrderStatusTickMark = "order_status_tick_purple.png";
				FilledLine = "FillLinePurple.png";
			}
			Setlayout();
			// Assigned after the layout is built, so the static reference only ever points at a
			// fully built page.
			orderTrackingPage = this;
		}

		/// <summary>
		/// Builds the page top-down. A white card holds the patient name, order number, six-row
		/// timeline and optional tracking list; the contact and action section follows via
		/// UpdateOrderTrackingPageContent, all inside a scroll view filling the page.
		/// </summary>
		public override void SetPhoneLayout()
		{
			base.SetPhoneLayout();

			delayResonEntireLayout = new StackLayout();

			Label OrderStatusHeading = new Label { Text = OrderStatusText, Style = IonStyles.labelHeadingStyle };

			string patientName = orderResponse.OrderStatus.Order.PatientName;
			string orderNumber = orderResponse.OrderStatus.Order.OrderNumber;

			Label lbl_PatientName = new Label { Text = PatientNameText + patientName, FontSize = 16, TextColor = IonColors.EntryColor, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, FontFamily = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null) };
			Label lbl_RentalOrder = new Label { Text = RentalOrderText + orderNumber, FontSize = 16, TextColor = IonColors.EntryColor, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, FontFamily = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null) };

			BoxView boxHeaderTopSeperator = new BoxView { Style = IonStyles.boxViewLineStyle };

			StackLayout orderTitleLayout = new StackLayout
			{
				Spacing = 5,
				Padding = new Thickness(0, 0, 0, 8),
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children =
						{
								lbl_PatientName,
							lbl_RentalOrder
						}
			};

			StackLayout headerLayout = new StackLayout
			{
				Spacing = 0,
				Padding = new Thickness(10, 0, 10, 5),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White
			};

			BoxView boxHeaderBottomSeperator = new BoxView { Style = IonStyles.boxViewLineStyle, BindingContext = null };

			// Starts hidden; only the release-to-ship and later stage blocks can show it, and only
			// when TrackingNumber is non-empty.
			StackLayout trackOrder = new StackLayout
			{
				IsVisible = false,
				Spacing = 10,
				Padding = new Thickness(10, 10, 10, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand

			};
			// The lower separator follows trackOrder's visibility through this binding, so it
			// shows only while tracking links do; the null BindingContext from the initializer is
			// replaced here.
			boxHeaderBottomSeperator.BindingContext = trackOrder;
			boxHeaderBottomSeperator.SetBinding(IsVisibleProperty, new Binding("IsVisible"));



			StackLayout headingStackFinal = new StackLayout
			{
				Children =
				{
					orderTitleLayout,
					boxHeaderTopSeperator,
					headerLayout,
					boxHeaderBottomSeperator,
					trackOrder
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness(0, 10, 0, 10),
				BackgroundColor = Color.White
			};

			Frame headerFrameFinal = new Frame
			{
				Content = headingStackFinal,
				Padding = new Thickness(0, 0, 0, 0),
				HasShadow = false,
				CornerRadius = 5,
				BorderColor = Color.White,
				VerticalOptions = LayoutOptions.Start
			};



			orderDetailsStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 0
			};

			// Outer column; LoadDelayData appends the delay section to it, so that section appears
			// after the order details.
			StackLayout originalLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 0,
				Children =
				{
					new ContentView {HeightRequest = 10},
					new ContentVerticalStartLayout(new List<View>
					{
						OrderStatusHeading,
						new ContentFrame(new List<View>
						{
							headerFrameFinal
						}),
						new ContentView {HeightRequest = 10},
						orderDetailsStack
					})
				}
			};

			ScrollView orderTrackingScrollView = new ScrollView { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.StartAndExpand, Content = originalLayout };


			// Every stage starts as pending: no-tick icon, dotted line, no date and no delay
			// marker. The flag blocks below run in stage order, each marking its own row and all
			// earlier ones, so the furthest "Y" flag decides how many rows are ticked.
			var orderStatusRecievedHeader = new OrderStatusDisplay() { orderStatusStr = STATUS_RECEIVED_DISPLAY_TEXT, ImageStatusLine = "DottedLine.png", delayVisible = false, imageIcon = "notickmark.png" };
			var orderStatusBenifitsVerifiedHeader = new OrderStatusDisplay() { orderStatusStr = STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT, ImageStatusLine = "DottedLine.png", delayVisible = false, imageIcon = "notickmark.png" };
			var orderStatusReleaseToShip = new OrderStatusDisplay() { orderStatusStr = STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT, ImageStatusLine = "DottedLine.png", delayVisible = false, imageIcon = "notickmark.png" };
			var orderStatusoutForDelivery = new OrderStatusDisplay() { orderStatusStr = STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT, ImageStatusLine = "DottedLine.png", delayVisible = false, imageIcon = "notickmark.png" };
			var orderStatusDelivered = new OrderStatusDisplay() { orderStatusStr = STATUS_DELIVERED_DISPLAY_TEXT, ImageStatusLine = "DottedLine.png", delayVisible = false, imageIcon = "notickmark.png" };
			var orderStatustherapy = new OrderStatusDisplay() { orderStatusStr = STATUS_THERAPY_DISPLAY_TEXT, ImageStatusLine = "DottedLine.png", delayVisible = false, imageIcon = "notickmark.png" };

			OrderSearch.Order orderstatus = orderResponse.OrderStatus.Order;
			// Flags must equal "Y" exactly; null or any other value skips the block. Each block
			// sets a date only on its own row, so with only TherapyFlag set, all six rows are
			// ticked and date-visible but only Therapy has a date label.
			if (orderstatus.ReceivedFlag != null && orderstatus.ReceivedFlag.Equals("Y"))
			{
				orderStatusRecievedHeader.imageIcon = OrderStatusTickMark;
				orderStatusRecievedHeader.ImageStatusLine = FilledLine;
				if (orderstatus.ReceiveDate != null)
				{
					// DateTime.Parse reads the server string with the current culture and throws
					// on text it cannot read; the result is reformatted with the translated
					// OrderStatusDateFormat pattern.
					DateTime formatdate = DateTime.Parse(orderstatus.ReceiveDate);
					orderStatusRecievedHeader.dateLabel = formatdate.ToString(Internationalization.Translate("OrderStatusDateFormat"));
				}
				orderStatusRecievedHeader.IsStatusBold = true;
				orderStatusRecievedHeader.dateVisible = true;
				// The delay section is built only from this Received block; LoadDelayData replaces
				// delayResonEntireLayout, so both IsVisible settings made before the call land on
				// the placeholder.
				delayResonEntireLayout.IsVisible = false;
				if (orderResponse.OrderStatus.Order.StatusDelayReasons != null && orderResponse.OrderStatus.Order.StatusDelayReasons.Count > 0)
				{
					orderStatusRecievedHeader.delayVisible = true;
					delayResonEntireLayout.IsVisible = true;
					LoadDelayData(originalLayout, orderResponse.OrderStatus.Order.StatusDelayReasons);
				}

			}
			// With benefits verified, the delay marker moves from the Received row to the Benefits
			// Verified row when delay reasons exist; this block builds no delay section, so
			// without ReceivedFlag "Y" only the row marker appears.
			if (orderstatus.ValidatedFlag != null && orderstatus.ValidatedFlag.Equals("Y"))
			{
				orderStatusRecievedHeader.imageIcon = OrderStatusTickMark;
				orderStatusBenifitsVerifiedHeader.imageIcon = OrderStatusTickMark;

				orderStatusRecievedHeader.ImageStatusLine = FilledLine;
				orderStatusBenifitsVerifiedHeader.ImageStatusLine = FilledLine;

				if (orderstatus.BenefitsComplDate != null)
				{
					DateTime formatdate1 = DateTime.Parse(orderstatus.BenefitsComplDate);
					orderStatusBenifitsVerifiedHeader.dateLabel = formatdate1.ToString(Internationalization.Translate("OrderStatusDateFormat"));
				}
				orderStatusRecievedHeader.IsStatusBold = true;
				orderStatusBenifitsVerifiedHeader.IsStatusBold = true;
				orderStatusRecievedHeader.dateVisible = true;
				orderStatusBenifitsVerifiedHeader.dateVisible = true;

				if (orderResponse.OrderStatus.Order.StatusDelayReasons != null && orderResponse.OrderStatus.Order.StatusDelayReasons.Count > 0)
				{
					orderStatusBenifitsVerifiedHeader.delayVisible = true;
					orderStatusRecievedHeader.delayVisible = false;
				}
			}

			// From release to ship onward, each block clears the Benefits Verified marker, hides
			// the delay section and shows tracking only with a non-empty TrackingNumber. Example:
			// Received, Validated and ReleaseToShip all "Y" with two delay reasons gives three
			// ticked rows, no markers and no delay section.
			if (orderstatus.ReleaseToShipFlag != null && orderstatus.ReleaseToShipFlag.Equals("Y"))
			{
				orderStatusRecievedHeader.imageIcon = OrderStatusTickMark;
				orderStatusBenifitsVerifiedHeader.imageIcon = OrderStatusTickMark;
				orderStatusReleaseToShip.imageIcon = OrderStatusTickMark;

				orderStatusRecievedHeader.ImageStatusLine = FilledLine;
				orderStatusBenifitsVerifiedHeader.ImageStatusLine = FilledLine;
				orderStatusReleaseToShip.ImageStatusLine = FilledLine;

				if (orderstatus.ReleaseDate != null)
				{
					DateTime formatdate2 = DateTime.Parse(orderstatus.ReleaseDate);
					orderStatusReleaseToShip.dateLabel = formatdate2.ToString(Internationalization.Translate("OrderStatusDateFormat"));
				}

				orderStatusRecievedHeader.IsStatusBold = true;
				orderStatusBenifitsVerifiedHeader.IsStatusBold = true;
				orderStatusReleaseToShip.IsStatusBold = true;

				orderStatusRecievedHeader.dateVisible = true;
				orderStatusBenifitsVerifiedHeader.dateVisible = true;
				orderStatusReleaseToShip.dateVisible = true;

				orderStatusBenifitsVerifiedHeader.delayVisible = false;
				delayResonEntireLayout.IsVisible = false;

				if (!String.IsNullOrEmpty(orderResponse.OrderStatus.Order.TrackingNumber))
				{
					trackOrder.IsVisible = true;
				}
				else
				{
					trackOrder.IsVisible = false;
				}
			}
			if (orderstatus.outForDeliveryFlag != null && orderstatus.outForDeliveryFlag.Equals("Y"))
			{
				orderStatusRecievedHeader.imageIcon = OrderStatusTickMark;
				orderStatusBenifitsVerifiedHeader.imageIcon = OrderStatusTickMark;
				orderStatusReleaseToShip.imageIcon = OrderStatusTickMark;
				orderStatusoutForDelivery.imageIcon = OrderStatusTickMark;

				orderStatusRecievedHeader.ImageStatusLine = FilledLine;
				orderStatusBenifitsVerifiedHeader.ImageStatusLine = FilledLine;
				orderStatusReleaseToShip.ImageStatusLine = FilledLine;
				orderStatusoutForDelivery.ImageStatusLine = FilledLine;

				if (orderstatus.outDeliveryDate != null)
				{
					DateTime formatdate3 = DateTime.Parse(orderstatus.outDeliveryDate);
					orderStatusoutForDelivery.dateLabel = formatdate3.ToString(Internationalization.Translate("OrderStatusDateFormat"));
				}
				orderStatusRecievedHeader.IsStatusBold = true;
				orderStatusBenifitsVerifiedHeader.IsStatusBold = true;
				orderStatusReleaseToShip.IsStatusBold = true;
				orderStatusoutForDelivery.IsStatusBold = true;

				orderStatusRecievedHeader.dateVisible = true;
				orderStatusBenifitsVerifiedHeader.dateVisible = true;
				orderStatusReleaseToShip.dateVisible = true;
				orderStatusoutForDelivery.dateVisible = true;

				orderStatusBenifitsVerifiedHeader.delayVisible = false;
				delayResonEntireLayout.IsVisible = false;

				if (!String.IsNullOrEmpty(orderResponse.OrderStatus.Order.TrackingNumber))
				{
					trackOrder.IsVisible = true;
				}
				else
				{
					trackOrder.IsVisible = false;
				}
			}
			if (orderstatus.DeliveredFlag != null && orderstatus.DeliveredFlag.Equals("Y"))
			{
				orderStatusRecievedHeader.imageIcon = OrderStatusTickMark;
				orderStatusBenifitsVerifiedHeader.imageIcon = OrderStatusTickMark;
				orderStatusReleaseToShip.imageIcon = OrderStatusTickMark;
				orderStatusoutForDelivery.imageIcon = OrderStatusTickMark;
				orderStatusDelivered.imageIcon = OrderStatusTickMark;

				orderStatusRecievedHeader.ImageStatusLine = FilledLine;
				orderStatusBenifitsVerifiedHeader.ImageStatusLine = FilledLine;
				orderStatusReleaseToShip.ImageStatusLine = FilledLine;
				orderStatusoutForDelivery.ImageStatusLine = FilledLine;
				orderStatusDelivered.ImageStatusLine = FilledLine;

				if (orderstatus.DeliveredDate != null)
				{
					DateTime formatdate4 = DateTime.Parse(orderstatus.DeliveredDate);
					orderStatusDelivered.dateLabel = formatdate4.ToString(Internationalization.Translate("OrderStatusDateFormat"));
				}
				// With no out-for-delivery date, the Out for Delivery row shows the delivered date
				// instead.
				if (orderstatus.outDeliveryDate == null && orderstatus.DeliveredDate != null)
				{
					DateTime formatdate5 = DateTime.Parse(orderstatus.DeliveredDate);
					orderStatusoutForDelivery.dateLabel = formatdate5.ToString(Internationalization.Translate("OrderStatusDateFormat"));
				}
				orderStatusRecievedHeader.IsStatusBold = true;
				orderStatusBenifitsVerifiedHeader.IsStatusBold = true;
				orderStatusReleaseToShip.IsStatusBold = true;
				orderStatusoutForDelivery.IsStatusBold = true;
				orderStatusDelivered.IsStatusBold = true;

				orderStatusRecievedHeader.dateVisible = true;
				orderStatusBenifitsVerifiedHeader.dateVisible = true;
				orderStatusReleaseToShip.dateVisible = true;
				orderStatusoutForDelivery.dateVisible = true;
				orderStatusDelivered.dateVisible = true;
				orderStatusBenifitsVerifiedHeader.delayVisible = false;
				delayResonEntireLayout.IsVisible = false;

				if (!String.IsNullOrEmpty(orderResponse.OrderStatus.Order.TrackingNumber))
				{
					trackOrder.IsVisible = true;
				}
				else
				{
					trackOrder.IsVisible = false;
				}
			}
			if (orderstatus.TherapyFlag != null && orderstatus.TherapyFlag.Equals("Y"))
			{
				orderStatusRecievedHeader.imageIcon = OrderStatusTickMark;
				orderStatusBenifitsVerifiedHeader.imageIcon = OrderStatusTickMark;
				orderStatusReleaseToShip.imageIcon = OrderStatusTickMark;
				orderStatusoutForDelivery.imageIcon = OrderStatusTickMark;
				orderStatusDelivered.imageIcon = OrderStatusTickMark;
				orderStatustherapy.imageIcon = OrderStatusTickMark;


				orderStatusRecievedHeader.ImageStatusLine = FilledLine;
				orderStatusBenifitsVerifiedHeader.ImageStatusLine = FilledLine;
				orderStatusReleaseToShip.ImageStatusLine = FilledLine;
				orderStatusoutForDelivery.ImageStatusLine = FilledLine;
				orderStatusDelivered.ImageStatusLine = FilledLine;
				orderStatustherapy.ImageStatusLine = FilledLine;

				if (orderstatus.TherapyDate != null)
				{
					DateTime formatdate6 = DateTime.Parse(orderstatus.TherapyDate);
					orderStatustherapy.dateLabel = formatdate6.ToString(Internationalization.Translate("OrderStatusDateFormat"));
				}
				orderStatusRecievedHeader.IsStatusBold = true;
				orderStatusBenifitsVerifiedHeader.IsStatusBold = true;
				orderStatusReleaseToShip.IsStatusBold = true;
				orderStatusoutForDelivery.IsStatusBold = true;
				orderStatusDelivered.IsStatusBold = true;
				orderStatustherapy.IsStatusBold = true;

				orderStatusRecievedHeader.dateVisible = true;
				orderStatusBenifitsVerifiedHeader.dateVisible = true;
				orderStatusReleaseToShip.dateVisible = true;
				orderStatusoutForDelivery.dateVisible = true;
				orderStatusDelivered.dateVisible = true;
				orderStatustherapy.dateVisible = true;

				orderStatusBenifitsVerifiedHeader.delayVisible = false;
				delayResonEntireLayout.IsVisible = false;

				if (!String.IsNullOrEmpty(orderResponse.OrderStatus.Order.TrackingNumber))
				{
					trackOrder.IsVisible = true;
				}
				else
				{
					trackOrder.IsVisible = false;
				}
			}

			// Rows are added in stage order between a top and a bottom padding view;
			// OrderStatusViewCell renders each model.
			headerLayout.Children.Add(new ContentView { Padding = new Thickness(0, 20, 0, 0) });
			headerLayout.Children.Add(new OrderStatusViewCell(orderStatusRecievedHeader));
			headerLayout.Children.Add(new OrderStatusViewCell(orderStatusBenifitsVerifiedHeader));
			headerLayout.Children.Add(new OrderStatusViewCell(orderStatusReleaseToShip));
			headerLayout.Children.Add(new OrderStatusViewCell(orderStatusoutForDelivery));
			headerLayout.Children.Add(new OrderStatusViewCell(orderStatusDelivered));
			headerLayout.Children.Add(new OrderStatusViewCell(orderStatustherapy));
			headerLayout.Children.Add(new ContentView { Padding = new Thickness(0, 12, 0, 0) });

			Label trackPackageLbl = new Label
			{
				Text = TrackPackageText,
				FontSize = 14,
				TextColor = IonColors.EntryColor,
				FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start
			};

			StackLayout trackOrderStackLayout = new StackLayout
			{
				Spacing = 20,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			trackOrder.Children
			   .Add(trackPackageLbl);

			trackOrder.Children
				.Add(trackOrderStackLayout);

			String trackNumberExisits = orderResponse.OrderStatus.Order.TrackingNumber;
			if (!String.IsNullOrEmpty(trackNumberExisits))
			{
				// TrackingNumber and TrackingLink are comma lists matched by position.
				// A tracking number without a matching link gets an empty link.
				string[] tracknumbers = orderResponse.OrderStatus.Order.TrackingNumber.Split(',');
				string[] trackinglinks = (orderResponse.OrderStatus.Order.TrackingLink ?? string.Empty).Split(',');

				// Example: TrackingNumber "A,B" with TrackingLink "linkA" gives two labels, the
				// second with an empty link; Split does not trim, so a space after a comma stays
				// in the label text.
				for (int i = 0; i < tracknumbers.Length; i++)
				{
					LinkedLabel trackListlabel = new LinkedLabel
					{
						Text = tracknumbers[i],
						FontSize = 14,
						TextColor = ThemeColor,
						Link = i < trackinglinks.Length ? trackinglinks[i] : string.Empty,
						FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalTextAlignment = TextAlignment.Center,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Start
					};

					TapGestureRecognizer trackListItemFind_TapGestureRecognizer = new TapGestureRecognizer();
					trackListItemFind_TapGestureRecognizer.NumberOfTapsRequired = 1;
					// The handler reads the link from the tapped label rather than from the loop
					// variable, and opens it in WebViewerPage with the default theme color
					// whatever the page theme is.
					trackListItemFind_TapGestureRecognizer.Tapped += (sender, e) =>
					{
						LinkedLabel currentLabel = (LinkedLabel)sender;

						Navigation.PushAsync(new WebViewerPage(new WebPageItem(TrackOrderText, currentLabel.Link, IonColors.DefaultThemeBackgroundColor)), true);
					};

					trackListlabel.GestureRecognizers.Add(trackListItemFind_TapGestureRecognizer);
					trackOrderStackLayout
						.Children
							.Add(trackListlabel);
				}
			}

			// Runs after the timeline so that orderDetailsStack, created above, already exists
			// when it is filled.
			UpdateOrderTrackingPageContent(orderstatus);

			AbsoluteLayout topStack = new AbsoluteLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

			// Proportional bounds (0,0,1,1) with all flags set make the scroll view fill the
			// absolute layout at any size.
			AbsoluteLayout.SetLayoutBounds(orderTrackingScrollView, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(orderTrackingScrollView, AbsoluteLayoutFlags.All);
			topStack.Children.Add(orderTrackingScrollView);

			ContentView bodyContentFrame = new ContentView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				Content = topStack
			};

			Content = bodyContentFrame;

			App.CleanUpSessionMediaAndChatMessages();
		}

		/// <summary>
		/// Updates the order tracking page content.
		/// </summary>
		/// <param name="order">OrderSearch's Order.</param>
		public void UpdateOrderTrackingPageContent(OrderSearch.Order order)
		{
			// Rebuilds the section from scratch: four action labels, the CSR and sales-rep frames
			// and their values. The label fields are replaced, so after a rebuild RegisterEvents
			// must run again, as OnAppearing does; an exception is caught here and can leave the
			// section partly built.
			try
			{
				string AddClinicalDocuments = "AddDocument.png";
				string clinicalInfoIcon = "ViewDocument.png";
				string VACTherapyOrderIcon = "VACTherapy.png";

				// Same orders-theme test as the constructor, here choosing the action icons.
				if (ThemeColor == IonColors.OrdersThemeBackgroundColor)
				{
					AddClinicalDocuments = "ScanOrders.png";
					clinicalInfoIcon = "ViewClinicalInfo.png";
					VACTherapyOrderIcon = "OrderTherapyCell.png";
				}

				// Clearing first prevents a second section from stacking up when OnAppearing calls
				// this again.
				orderDetailsStack.Children.Clear();

				Header doneHeader = new Header(VACTherapyOverViewToDOHeader, true, LabelTypeStyle.header, LabelTypeViewStyle.header);
				// Title and description reach CommandLabel as one string joined by "[]"; all four
				// labels get the same accessory arrow, theme text color and image state.
				ScanDocumentsHeader = new CommandLabel(VACTherapyOverViewScanDocumentsHeader + "[]" + VACTherapyOverViewScanDocumentsDescription, AddClinicalDocuments, AddClinicalDocuments, 0, "", "", CommandLabelType.FullDescriptionWithAccessoryImage, "");
				ScanDocumentsHeader.myLabel.TextColor = ThemeColor;
				ScanDocumentsHeader.AccessoryImage = "AccesoryCellArrowOff.png";
				ScanDocumentsHeader.SetImageOn(true);
				AddClinicalInformationHeader = new CommandLabel(VACTherapyOverAddClinicalInformationHeader + "[]" + VACTherapyOverAddClinicalInformationDescription, clinicalInfoIcon, clinicalInfoIcon, 0, "", "", CommandLabelType.FullDescriptionWithAccessoryImage, "");
				AddClinicalInformationHeader.myLabel.TextColor = ThemeColor;
				AddClinicalInformationHeader.AccessoryImage = "AccesoryCellArrowOff.png";
				AddClinicalInformationHeader.SetImageOn(true);

				Header VACtherapyHeader = new Header(VACTherapyOverViewDoneHeader, true, LabelTypeStyle.header, LabelTypeViewStyle.header);
				ClinicalInformationHeader = new CommandLabel(VACTherapyOverViewClinicalInformationHeader + "[]" + VACTherapyOverViewClinicalInformationDescription, clinicalInfoIcon, clinicalInfoIcon, 0, "", "", CommandLabelType.FullDescriptionWithAccessoryImage, "");
				ClinicalInformationHeader.myLabel.TextColor = ThemeColor;
				ClinicalInformationHeader.AccessoryImage = "AccesoryCellArrowOff.png";
				ClinicalInformationHeader.SetImageOn(true);
				VACTherapyOrderHeader = new CommandLabel(VACTherapyOverViewVACTherapyOrderHeader + "[]" + VACTherapyOverViewVACTherapyOrderDescription, VACTherapyOrderIcon, VACTherapyOrderIcon, 0, "", "", CommandLabelType.FullDescriptionWithAccessoryImage, "");
				VACTherapyOrderHeader.myLabel.TextColor = ThemeColor;
				VACTherapyOrderHeader.AccessoryImage = "AccesoryCellArrowOff.png";
				VACTherapyOrderHeader.SetImageOn(true);

				CSRHeader = new Header(OrderTherapyOverviewRentalCSRHeader, true, LabelTypeStyle.header, LabelTypeViewStyle.header);
				CSRName = new FieldView(OrderTherapyOverviewRentalCSRName, false) { HiddenTopSeparator = true };
				// The CSR phone dials with an extension and a pause, first taken from a translated
				// default and then overridden from the session lookups.
				CSRPhone = new FieldView(OrderTherapyOverviewRentalCSRPhone, true) { linkType = FieldView.LinkType.Phone, formatType = FieldView.FormatType.Phone, InLocalization = new Localization { Country = AppSettings.Country, Language = AppSettings.Language }, WithExtension = true, DialPause = Internationalization.Translate("LOOKUP_SOLVALIA800_DIAL_PAUSE") };
				try
				{
					// First throws when no lookup has that type; the empty catch then keeps the
					// translated default. Types are compared upper-cased, so the match ignores
					// case on the lookup side.
					CSRPhone.DialPause = App.SessionState.Lookups.Lookup.First(item => item.LookupType.ToUpper() == "SOLVALIA800_DIAL_PAUSE").LookupValue;
				}
				catch { }
				CSREmail = new FieldView(OrderTherapyOverviewRentalCSREmail, true) { linkType = FieldView.LinkType.Email };

				SRHeader = new Header(OrderTherapyOverviewRentalSRHeader, true, LabelTypeStyle.header, LabelTypeViewStyle.header);
				SRName = new FieldView(OrderTherapyOverviewRentalSRName, false) { HiddenTopSeparator = true };
				SRPhoneNumber = new FieldView(OrderTherapyOverviewRentalSRPhoneNumber, false);
				try
				{
					// The sales-rep phone gets no translated default first, so a missing lookup
					// leaves DialPause as the FieldView sets it.
					SRPhoneNumber.DialPause = App.SessionState.Lookups.Lookup.First(item => item.LookupType.ToUpper() == "SOLVALIA800_DIAL_PAUSE").LookupValue;
				}
				catch (Exception ex)
				{
					String.Concat(ex.Message, "\n", ex.StackTrace);
				}
				SREmail = new FieldView(OrderTherapyOverviewRentalSREmail, false);

				ContentFrame ScanDocumentFrame = new ContentFrame(new List<View> { ScanDocumentsHeader });

				frame2 = new ContentFrame(new List<View> { AddClinicalInformationHeader });

				ContentFrame VactherapyFrame = new ContentFrame(new List<View> { VACTherapyOrderHeader });

				frame4 = new ContentFrame(new List<View> { ClinicalInformationHeader });

				CSRFrame = new ContentFrame(new List<View> { CSRName, CSRPhone, CSREmail });

				SRFrame = new ContentFrame(new List<View> { SRName, SRPhoneNumber, SREmail });

				// Display order is CSR contact, sales-rep contact, the update actions (scan
				// documents, add clinical information), then the review actions (order, clinical
				// information).
				orderDetailsStack.Children.Add(CSRHeader);
				orderDetailsStack.Children.Add(CSRFrame);
				orderDetailsStack.Children.Add(SRHeader);
				orderDetailsStack.Children.Add(SRFrame);
				orderDetailsStack.Children.Add(doneHeader);
				orderDetailsStack.Children.Add(ScanDocumentFrame);
				orderDetailsStack.Children.Add(frame2);
				orderDetailsStack.Children.Add(VACtherapyHeader);
				orderDetailsStack.Children.Add(VactherapyFrame);
				orderDetailsStack.Children.Add(frame4);
				orderDetailsStack.Children.Add(new ContentView { Padding = new Thickness(0, 10, 0, 0) });

				// Values come from the order passed in; both callers in this class pass
				// orderResponse.OrderStatus.Order.
				CSRName.Value = order.CSRName;
				CSREmail.Value = order.CSREmail;
				CSRPhone.Value = order.CSRPhone;
				SRName.Value = order.SalesRepName;
				SRPhoneNumber.Value = order.SalesRepPhone;
				SREmail.Value = order.SalesRepEmail;

				// getOrderDetailsByRon is async void and returns at its first await, so
				// CheckClinicalInfo below runs before the fetch and clinical lookup finish; their
				// callbacks may later show frame4 after CheckClinicalInfo hid it.
				if (vacOrder == null)
				{
					getOrderDetailsByRon(orderResponse);
				}

				CheckClinicalInfo(patientItem);
			}
			catch (Exception ex)
			{
				String.Concat(ex.Message, "\n", ex.StackTrace);
			}
		}

		internal void setOrderId(int _orderId)
		{
			orderId = _orderId;
		}

		/// <summary>
		/// Both frames are hidden, then at most one is shown. Review shows when IsClinicalInfoExist
		/// is non-empty. Otherwise add shows only if the provider email equals the signed-in
		/// profile email, the lower-cased OrderEntrySource is one of the two listed values, and
		/// OrderID is non-empty; a null patient leaves both hidden.
		/// </summary>
		public async void CheckClinicalInfo(GetPatientInfo _patientItem)
		{
			frame4.IsVisible = false;
			frame2.IsVisible = false;
			if (_patientItem != null)
			{
				if (!String.IsNullOrEmpty(_patientItem.IsClinicalInfoExist))
				{
					frame4.IsVisible = true;
				}
				else if (!String.IsNullOrEmpty(_patientItem.ProviderEmail) && _patientItem.ProviderEmail == App.SessionState.Profile.EmailAddress && !String.IsNullOrEmpty(_patientItem.OrderEntrySource))
				{
					if (_patientItem.OrderEntrySource.ToLower() == "ioh" || _patientItem.OrderEntrySource.ToLower() == "*oh")
					{
						if (!String.IsNullOrEmpty(_patientItem.OrderID))
						{
							frame2.IsVisible = true;
						}
					}
				}
			}
		}


		/// <summary>
		/// Builds the delay section (heading, framed list of up to three cells, VIEW ALL link),
		/// appends it to mainStackLayout and stores it in delayResonEntireLayout so later stage
		/// blocks can hide it.
		/// </summary>
		public void LoadDelayData(StackLayout mainStackLayout, List<StatusDelayReason1> delayReasons)
		{
			Label delayLocalTimeline = new Label { Text = "DELAY REASON(S)", Style = IonStyles.labelHeadingStyle };
			Frame delayFrame = new Frame
			{
				Padding = new Thickness(0, 0, 0, 0),
				HasShadow = false,
				CornerRadius = 5,
				BorderColor = Color.Transparent,
				VerticalOptions = LayoutOptions.Start
			};

			StackLayout delayStackLayout = new StackLayout
			{
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 1,
				BackgroundColor = IonColors.OrderTrackLineSeperatorColor,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			StackLayout delayStackLayout2 = new StackLayout
			{
				Children = { delayStackLayout },
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness(10, 10, 10, 10),
				BackgroundColor = Color.Transparent,
			};

			delayFrame.Content = delayStackLayout2;

			CustomLabel delayStackLayoutViewAll = new CustomLabel { Text = "VIEW ALL", FontSize = 16, Margin = new Thickness(0, 10, 10, 10), TextColor = Color.FromHex("#696C6D"), HorizontalOptions = LayoutOptions.End, FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null) };
			TapGestureRecognizer delayStackLayoutViewAll_TapGestureRecognizer = new TapGestureRecognizer();
			delayStackLayoutViewAll_TapGestureRecognizer.NumberOfTapsRequired = 1;
			// The lambda captures the delayReasons parameter itself, so the page it opens receives
			// the filtered list assigned below, not the list passed in.
			delayStackLayoutViewAll_TapGestureRecognizer.Tapped += (sender, e) =>
			{
				App.MasterPage.Detail.Navigation.PushAsync(new DelayReasons(delayReasons), true);
			};
			delayStackLayoutViewAll.GestureRecognizers.Add(delayStackLayoutViewAll_TapGestureRecognizer);
			delayResonEntireLayout = new ContentVerticalStartLayout(new List<View> {
				delayLocalTimeline, new ContentFrame(new List<View> { delayFrame }),
				delayStackLayoutViewAll
			});
			mainStackLayout.Children.Add(delayResonEntireLayout);


			// Only reasons whose first entry has a non-empty DelayReason are kept; the counts and
			// cells below all use this filtered list.
			delayReasons = delayReasons.Where(X => !string.IsNullOrEmpty(X.StatusDelayReason[0]?.DelayReason)).ToList();
			// Example: five kept reasons give three collapsed cells plus VIEW ALL; three or fewer
			// hide VIEW ALL and expand every cell.
			if (delayReasons?.Count <= 3)
			{
				delayStackLayoutViewAll.IsVisible = false;
			}
			for (int i = 0; i < delayReasons?.Count; i++)
			{
				delayReasons[i].StatusDelayReason[0].moreVisible = true;
				// Reason and detail are expanded only when the whole list fits in the three
				// visible cells; otherwise every entry stays collapsed.
				if (delayReasons?.Count <= 3)
				{
					delayReasons[i].StatusDelayReason[0].DelayDetailVisible = true;
					delayReasons[i].StatusDelayReason[0].DelayReasonVisible = true;
				}
				else
				{
					delayReasons[i].StatusDelayReason[0].DelayDetailVisible = false;
					delayReasons[i].StatusDelayReason[0].DelayReasonVisible = false;
				}

				// A missing DelayDate gives an empty formatted date; a present one is parsed and
				// reformatted with the translated DelayReasonDateFormat pattern.
				if (delayReasons[i].StatusDelayReason[0]?.DelayDate != null)
				{
					DateTime formatdate = DateTime.Parse(delayReasons[i].StatusDelayReason[0]?.DelayDate);
					delayReasons[i].StatusDelayReason[0].FormatedDelayDate = formatdate.ToString(Internationalization.Translate("DelayReasonDateFormat"));
				}
				else
				{
					delayReasons[i].StatusDelayReason[0].FormatedDelayDate = string.Empty;
				}
			}

			// Only the first three entries, in list order, become cells.
			for (int i = 0; i < delayReasons?.Count; i++)
				if (i < 3)
				{
					delayStackLayout.Children.Add(new DelayStatusViewCell(delayReasons[i]?.StatusDelayReason[0]));
				}
		}

		/// <summary>
		/// Pushes the document page on this page's own navigation stack, passing the patient record
		/// and this page.
		/// </summary>
		public async void NavigateToAddClinicalDoc(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new AddClinicalDocument(patientItem, this));
		}

		public void AddClinicalInformationClicked(object sender, EventArgs e)
		{
			// Uses the master detail's navigation stack, unlike the document and tracking-link
			// handlers, which use this page's Navigation.
			App.MasterPage.Detail.Navigation.PushAsync(new CreateOrderTherapyPageClinicalInfo(vacOrder, patientItem, false, ThemeColor, false), true);
		}

		/// <summary>
		/// Picks a view in order of preference: the fetched clinical response, then the order's own
		/// clinical data when PrimaryWoundType is set, else an alert. The alert is reached when
		/// frame4 was shown by IsClinicalInfoExist alone and neither source is present.
		/// </summary>
		public void ClinicalInformationClicked(object sender, EventArgs e)
		{
			if (clinicalInfoMuleResponse != null)
			{
				App.MasterPage.Detail.Navigation.PushAsync(new ClinicalInfoOverviewPages(clinicalInfoMuleResponse, ThemeColor), true);
			}
			else if (!String.IsNullOrEmpty(vacOrder?.PrimaryWoundType))
			{
				App.MasterPage.Detail.Navigation.PushAsync(new ClinicalInfoOverviewPage(vacOrder, ThemeColor), true);
			}
			else
			{
				DisplayOKAlert(VACTherapyOverViewClinicalInformationHeader, "Clinical informaion is not available for this order.");
			}
		}

		public void VACTherapyOrderClicked(object sender, EventArgs e)
		{
			// orderId is 0 here unless setOrderId was called first.
			App.MasterPage.Detail.Navigation.PushAsync(new OrderStatusOverviewPage(orderId, orderResponse, vacOrder, ThemeColor), true);
		}

		/// <summary>
		/// Set only by GetClinicalInfoByRON when the response carries clinical or wound data.
		/// </summary>
		ClinicalInfoResponse clinicalInfoMuleResponse;

		/// <summary>
		/// Requests clinical information by order number with four callbacks: success, failure,
		/// HTTP error and message error. Each dismisses the wait indicator and clears the
		/// processing flag; every path except a populated success falls back to
		/// CheckForDotNetOrder.
		/// </summary>
		public async void GetClinicalInfoByRON()
		{
			try
			{
				ProviderServices providerServices = new ProviderServices();

				ClinicalInfoRequest clinicalInfoRequest = new ClinicalInfoRequest { ron = orderResponse.OrderStatus.Order.OrderNumber };

				await providerServices.GetClinicalInformationByRONumber(clinicalInfoRequest,
					new Command<ClinicalInfoResponse>(async (clinicalInfoResponseObject) =>
					{
						try
						{
							await WaitDismiss();
							IsProcessingOff();
							await Task.Delay(100);
							if (clinicalInfoResponseObject != null)
							{
								// A section counts as populated when its first entry's
								// not-available field is empty or holds any other text than the
								// not-available marker. Example: clinical field empty and wound
								// field "WOUND NOT AVAILABLE" still counts as populated, so the
								// response is kept.
								bool isClinicalInfoPopulated = false;
								if (!String.IsNullOrEmpty(clinicalInfoResponseObject.ClinicalInformation.clinicalData[0].CLINICAL_INFO_NOT_AVAILABLE))
								{
									if (!clinicalInfoResponseObject.ClinicalInformation.clinicalData[0].CLINICAL_INFO_NOT_AVAILABLE.Equals("CLINICAL INFO NOT AVAILABLE"))
									{
										isClinicalInfoPopulated = true;
									}
								}
								else
								{
									isClinicalInfoPopulated = true;
								}

								bool isWoundInfoPopulated = false;
								if (!String.IsNullOrEmpty(clinicalInfoResponseObject.ClinicalInformation.wound1data[0].WOUND_NOT_AVAILABLE))
								{
									if (!clinicalInfoResponseObject.ClinicalInformation.wound1data[0].WOUND_NOT_AVAILABLE.Equals("WOUND NOT AVAILABLE"))
									{
										isWoundInfoPopulated = true;
									}
								}
								else
								{
									isWoundInfoPopulated = true;
								}

								// The response is dropped only when both sections are unpopulated;
								// otherwise it is stored and frame4 is shown, and
								// ClinicalInformationClicked prefers it.
								if (!isClinicalInfoPopulated && !isWoundInfoPopulated)
								{
									CheckForDotNetOrder();
								}
								else
								{
									clinicalInfoMuleResponse = clinicalInfoResponseObject;
									frame4.IsVisible = true;
								}
							}
							else
							{
								CheckForDotNetOrder();
							}
						}
						catch (Exception)
						{
							await WaitDismiss();
							await Task.Delay(100);
							IsProcessingOff();
							CheckForDotNetOrder();
						}
					}),
					new Command(async (o) =>
					{
						await WaitDismiss();
						IsProcessingOff();
						await Task.Delay(100);
						CheckForDotNetOrder();
					}),
					new Command<HttpResponseMessage>(async (ionrestResponse) =>
					{
						await WaitDismiss();
						IsProcessingOff();
						await Task.Delay(100);
						CheckForDotNetOrder();
					}),
					new Command<string>(async (strMessage) =>
					{
						await WaitDismiss();
						IsProcessingOff();
						await Task.Delay(100);
						CheckForDotNetOrder();
					})
				);
			}
			catch (Exception)
			{
				await WaitDismiss();
				IsProcessingOff();
				await Task.Delay(100);
				CheckForDotNetOrder();
			}
		}

		/// <summary>
		/// frame4 ends visible exactly when vacOrder exists with a non-empty PrimaryWoundType, the
		/// second case ClinicalInformationClicked can open; otherwise it is hidden, overriding any
		/// earlier show by CheckClinicalInfo.
		/// </summary>
		private void CheckForDotNetOrder()
		{
			if (vacOrder != null)
			{
				if (!String.IsNullOrEmpty(vacOrder?.PrimaryWoundType))
				{
					frame4.IsVisible = true;
				}
				else
				{
					frame4.IsVisible = false;
				}
			}
			else
			{
				frame4.IsVisible = false;
			}
		}

		/// <summary>
		/// Attaches tap handlers to whichever label instances the fields hold at the time; the null
		/// checks let it run before the section exists.
		/// </summary>
		public override void RegisterEvents()
		{
			base.RegisterEvents();

			// The payload must hold at least two entries, used as alert title and message.
			MessagingCenter.Subscribe<Object, string[]>(this, "AlertMessage",
				(sender, values) =>
				{
					DisplayOKAlert(values[0], values[1], "OK");
				});


			if (ScanDocumentsHeader != null)
			{
				ScanDocumentsHeader.RegisterEvents();
				ScanDocumentsHeader.CommandLabelTapped += NavigateToAddClinicalDoc;
			}

			if (AddClinicalInformationHeader != null)
			{
				AddClinicalInformationHeader.RegisterEvents();
				AddClinicalInformationHeader.CommandLabelTapped += AddClinicalInformationClicked;
			}

			if (ClinicalInformationHeader != null)
			{
				ClinicalInformationHeader.RegisterEvents();
				ClinicalInformationHeader.CommandLabelTapped += ClinicalInformationClicked;
			}

			if (VACTherapyOrderHeader != null)
			{
				VACTherapyOrderHeader.RegisterEvents();
				VACTherapyOrderHeader.CommandLabelTapped += VACTherapyOrderClicked;
			}

			try
			{
				// Only a page whose string form equals the broadcast value reacts; OnAppearing
				// stores this same string under DocScannerName in Application.Current.Properties.
				MessagingCenter.Subscribe<DocScanHomePage, string>(this, "ScanCompletedTotally", (sender, args) =>
				{
					if (args.ToString() == this.ToString())
					{
						AddDocumentsToClinicalInfo();
					}
				});
			}
			catch (Exception ex)
			{
				String.Concat(ex.Message, "\n", ex.StackTrace);
			}

		}

		/// <summary>
		/// Mirrors RegisterEvents, detaching from the label instances the fields hold when it is
		/// called.
		/// </summary>
		public override void UnRegisterEvents()
		{
			base.UnRegisterEvents();

			MessagingCenter.Unsubscribe<Object, string[]>(this, "AlertMessage");

			if (ScanDocumentsHeader != null)
			{
				ScanDocumentsHeader.UnRegisterEvents();
				ScanDocumentsHeader.CommandLabelTapped -= NavigateToAddClinicalDoc;
			}

			if (AddClinicalInformationHeader != null)
			{
				AddClinicalInformationHeader.UnRegisterEvents();
				AddClinicalInformationHeader.CommandLabelTapped -= AddClinicalInformationClicked;
			}

			if (ClinicalInformationHeader != null)
			{
				ClinicalInformationHeader.UnRegisterEvents();
				ClinicalInformationHeader.CommandLabelTapped -= ClinicalInformationClicked;
			}

			if (VACTherapyOrderHeader != null)
			{
				VACTherapyOrderHeader.UnRegisterEvents();
				VACTherapyOrderHeader.CommandLabelTapped -= VACTherapyOrderClicked;
			}
			try
			{
				MessagingCenter.Unsubscribe<DocScanHomePage, string>(this, "ScanCompletedTotally");
			}
			catch (Exception ex)
			{
				String.Concat(ex.Message, "\n", ex.StackTrace);
			}
		}

		/// <summary>
		/// On Android, returns early unless the top of the navigation stack has this page's type
		/// name, skipping theme, handoff and scanner name while another page is on top; a failure
		/// reading the stack is ignored and the method continues.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (Device.RuntimePlatform == "Android")
			{
				try
				{
					if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].ToString() != "belroRel.Views.OrderTrackingPage")
						return;
				}
				catch (Exception)
				{
				}
			}

			// Theme colors are applied to the detail navigation page unless the session has timed
			// out.
			if (!AppSettings.TimedOut)
			{
				SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
			}

			// Example: a page built with shallPopTwice false reappears after modifiedVACOrder was
			// set. vacOrder takes it, the section is rebuilt without a fetch, the handoff is
			// cleared so later appearances skip this, and RegisterEvents wires the new labels.
			if (!shallPopTwice && modifiedVACOrder != null)
			{
				vacOrder = modifiedVACOrder;
				UpdateOrderTrackingPageContent(orderResponse.OrderStatus.Order);
				modifiedVACOrder = null;
				RegisterEvents();
			}
			Application.Current.Properties["DocScannerName"] = this.ToString();

		}

		/// <summary>
		/// Shows the wait indicator, fetches orders by order number and keeps the first as
		/// vacOrder. The wait is dismissed here only when Orders is non-null, and an empty list
		/// leaves vacOrder null. GetClinicalInfoByRON runs in every case, and its callbacks dismiss
		/// the wait too.
		/// </summary>
		private async void getOrderDetailsByRon(OrderStatusResponse ordersResponse)
		{
			base.WaitShow("PleaseWait");
			ProviderServices providerServices = new ProviderServices();
			GetLatestOrdersResponse response = await providerServices.GetOrderByRON(App.SessionState.Session.SessionID, ordersResponse.OrderStatus.Order.OrderNumber);
			if (response.Orders != null)
			{
				await WaitDismiss();

				List<Order> vacOrders = response.Orders;

				if (vacOrders.Count > 0)
				{

					Order orderForRON = vacOrders[0];
					vacOrder = orderForRON;
				}
			}
			GetClinicalInfoByRON();
		}


		#region Add Documents to Clinical Information
		/// <summary>
		/// Waits 500 ms, then uploads when there are scanned pages or pictures; with neither,
		/// nothing happens.
		/// </summary>
		private async void AddDocumentsToClinicalInfo()
		{
			await Task.Delay(500);
			if (App.SessionState.ScannedDocPages.Count > 0)
			{
				AddClinicalDocuments();
			}
			else if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count > 0)
			{
				AddClinicalDocuments();
			}
		}
		/// <summary>
		/// Uploads the scanned PDF and the picture bytes after the user confirms. docTypeID is read
		/// from the session before the re-entry guard.
		/// </summary>
		public async void AddClinicalDocuments()
		{
			int docTypeID = App.SessionState.docType;
			try
			{
				// A call that arrives while an upload is already processing returns at once.
				if (IsProcessing)
				{
					return;
				}
				IsProcessingOn();

				byte[] mediaFile = null;
				// The loop keeps only the last picture's bytes. Example: three pictures give the
				// third picture's bytes and, below, a page count of 3.
				if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count > 0)
				{
					foreach (BasePhoto item in App.SessionState.Pictures)
					{
						mediaFile = item.ByteArray;
					}
				}


				// The PDF is rebuilt from the scanned pages before its bytes are read. If there
				// are no scanned pages, the old file at PDFDOCFileName is deleted and none is read.
				CreateScannedDocument();
				byte[] pdffile = Xamarin.Forms.DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().GetBytes(App.SessionState.PDFDOCFileName);


				// Declining skips the upload entirely and goes to the else branch, which clears
				// scanned pages.
				if (await DisplayOKCancelAlert("PleaseConfirm", Internationalization.Translate(OrderTrackingApproveClinicalDocuments), pageName))
				{
					WaitShow(WaitMessage);
					ProviderServices providerServices = new ProviderServices();
					// An empty OrderID becomes -1; a non-numeric one makes Convert.ToInt32 throw,
					// and the outer catch reports that as a submission error.
					int orderID = string.IsNullOrEmpty(patientItem.OrderID) ? -1 : Convert.ToInt32(patientItem.OrderID);
					int noOfPages = 0;
					// The page count follows the media type: the picture count when a picture
					// exists, otherwise the scanned page count, even if a PDF was also produced.
					if (mediaFile != null)
					{ noOfPages = App.SessionState.Pictures.Count; }
					else { noOfPages = App.SessionState.ScannedDocPages.Count; }

					// Callbacks in order: success, failure, HTTP error and message error; each
					// dismisses the wait and clears the processing flag.
					await providerServices.SaveClinicalDocPDF(patientItem.RONumber, App.SessionState.Session.SessionID.ToString(), mediaFile, pdffile, orderID, docTypeID, noOfPages, "Healing",
						new Command(async o =>
						{
							TrackElapsedSendTime();
							await WaitDismiss();
							// ScanbotSdkFeatureService is assigned only when CreateScannedDocument
							// ran with pages, so scanned pages are cleared only after a PDF was
							// made.
							if (ScanbotSdkFeatureService != null)
							{ ClearScannedDocPages(); }
							DisplayOKAlert(Internationalization.Translate(ClinicalDocuments), Internationalization.Translate(ClinicalDocumentsSubmissionSuccess), false, pageName);
							IsProcessingOff();

						}),
						new Command(async o =>
						{
							await WaitDismiss();
							if (ScanbotSdkFeatureService != null)
							{ ClearScannedDocPages(); }
							// On failure the AppSettings rating counter is incremented and session
							// media is cleared before the error alert.
							AppSettings.Rating++;
							App.CleanUpSessionMediaAndChatMessages();

							DisplayOKAlert("ErrorMeesageTitle", Internationalization.Translate(ClinicalDocumentsSubmissionFailue), false, pageName);
							IsProcessingOff();
						}),
						new Command<HttpResponseMessage>(async (ionrestResponse) =>
						{
							await WaitDismiss();
							await HandleConnectivityError(ionrestResponse);
							App.CleanUpSessionMediaAndChatMessages();
							IsProcessingOff();
						}),
						new Command<string>(async (strMessage) =>
						{
							await WaitDismiss();
							await HandleConnectivityError(strMessage);
							App.CleanUpSessionMediaAndChatMessages();
							IsProcessingOff();
						})
					);
				}
				else
				{
					// Declining clears scanned pages but leaves any pictures in the session.
					if (App.SessionState.ScannedDocPages.Count > 0)
					{
						App.SessionState.ScannedDocPages.Clear();
					}
					await WaitDismiss();
					IsProcessingOff();
				}

			}
			catch
			{
				// Any exception, including from the PDF read or the confirmation dialog, ends with
				// an error alert, the processing flag off and session media cleared.
				await WaitDismiss();
				DisplayOKAlert("ErrorMeesageTitle", "An Error occured during submission,please try again");
				IsProcessingOff();
				App.CleanUpSessionMediaAndChatMessages();
			}
		}

		/// <summary>
		/// Set only inside CreateScannedDocument and read by the upload callbacks to decide whether
		/// scanned pages are cleared; it stays null on a page that never produced a PDF.
		/// </summary>
		IScanbotSdkFeatureService ScanbotSdkFeatureService;
		/// <summary>
		/// Writes the scanned pages to PDFDOCFileName as a PDF. The old file is deleted first so a
		/// stale document cannot be uploaded. With no pages it only deletes the old file; with no
		/// scanner service registered it does nothing.
		/// </summary>
		private void CreateScannedDocument()
		{
			if (App.SessionState.ScannedDocPages.Count == 0)
			{
				Xamarin.Forms.DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
				return;
			}

			ScanbotSdkFeatureService = Xamarin.Forms.DependencyService.Get<IScanbotSdkFeatureService>();

			if (ScanbotSdkFeatureService != null)
			{
				Xamarin.Forms.DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
				ScanbotSdkFeatureService.SavePDF(App.SessionState.ScannedDocPages, App.SessionState.PDFDOCFileName);
			}
		}
		/// <summary>
		/// Failures from Clear are caught so the upload callbacks still reach IsProcessingOff.
		/// </summary>
		void ClearScannedDocPages()
		{
			try
			{
				App.SessionState.ScannedDocPages.Clear();
			}
			catch (Exception ex)
			{
				String.Concat(ex.Message, "\n", ex.StackTrace);
			}
		}
		#endregion

	}
}
