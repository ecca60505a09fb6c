/*
 * Runs a two-option patient search and answers through four full-page overlay popups. The user
 * fills either an order number with a birth date, or a last name, birth date and ZIP code;
 * FormEnableDisable locks the other option, Validate checks the chosen one, and
 * GetPatientInfoFromMuleService sends the request and shows a popup for the reply.
 * OnPopupButtonsClicked handles every popup button: fetching order status, adding the patient to
 * the user's list, opening the overview, starting a manual entry or dialing support. Page fields
 * carry results between steps, so GetOrderStatusAndDate must run before AddPatientToCurretDB.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using beldeLin;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using static beldeLin.Controls.Validators;
using beldeLin.Languages;
using beldeLin.Styles;
using belroRel.Views.OrderSearch;
using belroRel.WebServices;
using Newtonsoft.Json;
using Xamarin.Forms;
using Order = belroRel.Views.OrderSearch.Order;

namespace belroRel.Views
{
	/// <summary>
	/// The page keeps no model object; the search state lives in the private fields below and is
	/// overwritten by each search, popup click or status lookup. ThemeColor, EntriesList, the
	/// IsProcessing flag and the wait overlay calls come from outside this class, and the page only
	/// coordinates them.
	/// </summary>
	public class FindAPatientPage : iOnHEALINGBasePage
	{

		/// <summary>
		/// These two strings are never shown to the user. They are passed as callerName to
		/// GetOrderStatusAndDate and compared there with ==, which for strings compares the text,
		/// so any other caller string only updates the status fields and does nothing more.
		/// </summary>
		private readonly string addPatientToDB = "Add Patient To DB";
		/// <summary>
		/// The marker for the path that opens the overview page after the status lookup without
		/// adding the patient to the list.
		/// </summary>
		private readonly string seePatientOverview = "Go To Overview Page";

        #region GLOBAL VARIABLES

        #region localizations
        /// <summary>
        /// The constants in this group up to the button labels are localization keys. Each is
        /// passed to Internationalization.Translate before display, and the two search-button keys
        /// also serve as StyleId and AutomationId.
        /// </summary>
        private const string FindAPatientPageTitle = "FindAPatientPageTitle";
        private const string FindAPatientPageSend = "FindAPatientPageSend";
        private const string FindAPatientPageBackTitle = "FindAPatientPageBackTitle";
        private const string FindAPatientPageHeader = "FindAPatientPageHeader";
        private const string FindAPatientPageOutcomesHeader = "FindAPatientPageOutcomesHeader";
        private const string FindAPatientPageSearchOption1Header = "FindAPatientPageSearchOption1Header";
        private const string FindAPatientPageOption1DateOfBirth = "FindAPatientPageOption1DateOfBirth";
        private const string FindAPatientPageOption1VACRentalOrderNo = "FindAPatientPageOption1VACRentalOrderNo";
        private const string FindAPatientPageSearchOption2Header = "FindAPatientPageSearchOption2Header";
        private const string FindAPatientPageOption2LastName = "FindAPatientPageOption2LastName";
        private const string FindAPatientPageOption2DateOfBirth = "FindAPatientPageOption2DateOfBirth";
        private const string FindAPatientPageOption2ZIPCode = "FindAPatientPageOption2ZIPCode";
        /// <summary>
        /// These two keys select the search button text: the first for the default theme, the
        /// second for the Manage Outcomes theme, as chosen in the constructor.
        /// </summary>
        private const string FindAPatientPageSearchForPatient = "FindAPatientPageSearchForPatient";
        private const string FindAPatientPageSearchForManageOutcomesPatient = "FindAPatientPageSearchForManageOutcomesPatient";
        /// <summary>
        /// The found-popup header key is used twice. Its translation, plus a "_NotAvail" or
        /// "_Avail" suffix, forms the PopupID of the two found popups, and it is also their visible
        /// header.
        /// </summary>
        private const string PopupPatientFoundHeader = "FindAPatientPopupPatientFoundHeader";
        private const string PopupPatientFoundNotAvailableSuggestionText = "FindAPatientPopupPatientFoundNotAvailableSuggestionText";
        private const string PopupPatientFoundAvailableSuggestionText = "FindAPatientPopupPatientFoundAvailableSuggestionText";
        private const string PopupPatientFoundPositiveText = "FindAPatientPopupPatientFoundPositiveText";
        /// <summary>
        /// From here the button constants hold display text, not keys. They are handed to
        /// FindAPatientPopup as labels and matched again by the switch statements in
        /// OnPopupButtonsClicked, so editing one of them changes both the label and the case that
        /// handles it.
        /// </summary>
        private const string PopupPatientFoundNotAvailableAddBtnText = "ADD PATIENT AND CONTINUE";
        private const string PopupPatientFoundNotAvailableDoNotAddBtnText = "DO NOT ADD PATIENT AND CONTINUE";
        private const string PopupPatientFoundNotAvailableCancelBtnText = "CANCEL";
        private const string PopupPatientFoundAvailableContinueBtnText = "CONTINUE";
        /// <summary>
        /// This label has the same text as PopupPatientNotFoundSearchAgainBtnText. The two never
        /// clash, because each switch in OnPopupButtonsClicked runs only inside the branch for its
        /// own PopupID.
        /// </summary>
        private const string PopupPatientFoundAvailableSearchAgainBtnText = "SEARCH AGAIN";
        private const string PopupPatientMultipleFoundHeader = "PopupPatientMultipleFoundHeader";
        private const string PopupPatientMultipleFoundSuggestionText = "FindAPatientPopupPatientMultipleFoundSuggestionText";
        /// <summary>
        /// Besides labelling the multiple-found popup, this text is reused as the positive button
        /// of every error alert on the page, so changing it changes those alerts too.
        /// </summary>
        private const string PopupPatientMultipleFoundOKBtnText = "OK";
        private const string PopupPatientMultipleFoundCallSOLVALIABtnText = "CALL PELDERIO";
        /// <summary>
        /// The not-found popup's PopupID is its translated header with no suffix, and
        /// OnPopupButtonsClicked compares against that same translation.
        /// </summary>
        private const string PopupPatientNotFoundHeader = "FindAPatientPopupPatientNotFoundHeader";
        private const string PopupPatientNotFoundSuggestionTextOne = "FindAPatientPopupPatientNotFoundSuggestionTextOne";
        private const string PopupPatientNotFoundSuggestionTextTwo = "FindAPatientPopupPatientNotFoundSuggestionTextTwo";
        private const string PopupPatientNotFoundSearchAgainBtnText = "SEARCH AGAIN";
        private const string PopupPatientNotFoundAddSupplyOrderBtnText = "SUBMIT MANUAL SUPPLY ORDER";
        private const string PopupPatientNotFoundAddWoundAssessmentBtnText = "SUBMIT MANUAL WOUND ASSESSEMENT";
        private const string PopupPatientNotFoundCallSOLVALIABtnText = "CALL PELDERIO";
        private const string PopupPatientNotFoundPositiveText = "FindAPatientPopupPatientNotFoundPositiveText";
        private const string PopupPatientNotFoundClickableText = "FindAPatientPopupPatientNotFoundClickableText";
        private const string FindAPatientValidationErrorMessage = "FindAPatientValidationErrorMessage";
        /// <summary>
        /// The display texts for order status. GetOrderStatusAndDate assigns one of them to
        /// OrderStatus, and the search callback compares a list entry's OrderStatus with
        /// STATUS_CLOSED_DISPLAY_TEXT to decide the closed flag.
        /// </summary>
        public const string STATUS_RECEIVED_DISPLAY_TEXT = "Received";
        public const string STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT = "Benefits Verified";
        public const string STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT = "Release to Ship";
        public const string STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT = "Out for Delivery";
        public const string STATUS_DELIVERED_DISPLAY_TEXT = "Delivered";
        public const string STATUS_THERAPY_DISPLAY_TEXT = "Therapy";
        public const string STATUS_CLOSED_DISPLAY_TEXT = "Closed";
        #endregion
        /// <summary>
        /// Request types for the lockout service. UpdateFindAPatientLockOut compares its argument
        /// with FAILURE to decide whether to show the not-found popup; SUCCESS is only reported.
        /// </summary>
        private const string FAILURE = "FAILURE";
        private const string SUCCESS = "SUCCESS";
        /// <summary>
        /// A localization key whose translation is sent as the item type to the wound-type service
        /// and also passed to the wound page constructor.
        /// </summary>
        private const string MWPF = "MWPFText";
        /// <summary>
        /// The key for the phone number dialed from error alerts. The popup buttons dial the key
        /// "CustomerSupportPhoneNumber" instead, so the two call paths can reach different numbers.
        /// </summary>
        private const string SupportContactNumber = "SupportContactNumber";
		#endregion

		#region UI Elements

		/// <summary>
		/// The information header at the top of the form; the constructor picks its text key by
		/// theme.
		/// </summary>
		InfoHeader				Header;

		/// <summary>
		/// The option 1 controls: the section header, which Validate and FormEnableDisable flag or
		/// clear through inError, then the birth-date picker and the order-number field.
		/// </summary>
		Header					SearchOption1Header;
		AdvancedDatePickerField	Option1DateOfBirth;
		TextEntryField			Option1VACRentalOrderNo;

		/// <summary>
		/// Holds the centered "OR" label placed between the two search options.
		/// </summary>
		StackLayout				orLabelStack;

		/// <summary>
		/// The option 2 controls: section header, last name, birth date and ZIP code. All three
		/// inputs must hold a value before FormEnableDisable re-enables option 1.
		/// </summary>
		Header					SearchOption2Header;
		TextEntryField			Option2LastName;
		AdvancedDatePickerField	Option2DateOfBirth;
		TextEntryField			Option2ZIPCode;

		/// <summary>
		/// Built in the constructor with a theme-dependent label; SetPhoneLayout attaches
		/// SearchPatientClicked to its Clicked event.
		/// </summary>
		Button					SearchForPatientButton;

		#endregion

		#region Buttons command events

		Command popupButtonCommand;
		/// <summary>
		/// Raises PropertyChanged only when the command instance actually changes.
		/// </summary>
		public Command PopupButtonCommand
		{
			get => popupButtonCommand;
			set
			{
				// The static object.Equals returns true when both values are null or are the same
				// instance, so assigning the current command again raises no PropertyChanged.
				if (Equals(popupButtonCommand, value))
				{
					return; ;
				}
				else
				{
					popupButtonCommand = value;
					// The name passed here must match the property name exactly for bindings to
					// pick up the change.
					OnPropertyChanged("PopupButtonCommand");
				}
			}
		}
        #endregion
        /// <summary>
        /// The four result popups are created in SetPhoneLayout and stay null until then, which is
        /// why RegisterEvents and UnRegisterEvents check each one before touching its event.
        /// </summary>
        FindAPatientPopup PopupPatientFound_NotAvailableStack;
		FindAPatientPopup PopupPatientFound_AvailableStack;
		FindAPatientPopup PopupPatientMultipleFoundStack;
        FindAPatientPopup PopupPatientNotFoundStack;

		#region Helper variables
		/// <summary>
		/// The picked birth date as an upper-case "dd-MMM-yyyy" string, written by
		/// OnDateSelectedEvent. It stays empty until a picker fires, and it is both sent as the
		/// request DOB and compared with the DOB in the reply.
		/// </summary>
		private string patientDOB = "";
        /// <summary>
        /// These three fields, with OrderStatusDate, are filled by GetOrderStatusAndDate and read
        /// by AddPatientToCurretDB and the overview path. They start empty and keep their last
        /// values between lookups.
        /// </summary>
        private string OrderStatus = "";
        private string orderEntrySource="";
        private string OrderCreationDate = "";
       
        /// <summary>
        /// The single patient taken from the last search reply. The found popups' buttons read its
        /// order number and DOB, and AddPatientToCurretDB builds its request from it.
        /// </summary>
        private beldeLin.Controls.iOnHealingDataEntities.Patient obtainedPatientInfo; 
		/// <summary>
		/// Records the values sent in each search request; it is created once and overwritten on
		/// every search.
		/// </summary>
		PatientInfoValues patientInfoValues;

        /// <summary>
        /// Unlike the three fields above, this one has no initializer, so it is null until the
        /// first status lookup sets it.
        /// </summary>
        private string OrderStatusDate;
        /// <summary>
        /// The patient passed to the overview page. Each search resets it to null, then sets it
        /// either to the user's list entry or to a new object built from the reply.
        /// </summary>
        private GetPatientInfo patientItem;
        /// <summary>
        /// Set to true only when the list entry's status equals the closed display text; the
        /// Continue button uses it to open the overview in its closed form.
        /// </summary>
        private bool isClosedOrder;

        /// <summary>
        /// Holds the body text from the wound-type service, passed to the wound page when the
        /// manual wound assessment path runs.
        /// </summary>
        string WoundTypeCodeText;

        #endregion

        #region Page Layout
        /// <summary>
        /// Find a patient page.
        /// </summary>
        /// <remarks>Create a new find a patient page.</remarks>
        public FindAPatientPage(Color themeColor) : base()
		{
			//Setting The Header Colors Based on the theme.

			ThemeColor = themeColor;

            // The page title and the back-button title of pages pushed on top of this one are both
            // translated keys.
            Title = Internationalization.Translate(FindAPatientPageTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(FindAPatientPageBackTitle));

            // Comparing ThemeColor with the Manage Outcomes color is what switches the header,
            // button label and not-found actions between the two flows.
            if (ThemeColor == beldeLin.Styles.IonColors.ManageOutcomesThemeBackgroundColor)
            {
                // In the Manage Outcomes theme the header shows the outcomes text, and the button
                // below uses the outcomes key for its text, StyleId and AutomationId.
                Header = new InfoHeader(FindAPatientPageOutcomesHeader, "InformationHelp.png");
                // BackgroundColor is set to ThemeColor explicitly, so the button follows the
                // flow's color on top of the shared colored style.
                SearchForPatientButton = new Button { StyleId = FindAPatientPageSearchForManageOutcomesPatient, AutomationId = FindAPatientPageSearchForManageOutcomesPatient, Text = Internationalization.Translate(FindAPatientPageSearchForManageOutcomesPatient), Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };
            }
            else
            {
                // The default flow uses the plain header and search-button keys, with the same
                // help icon.
                Header = new InfoHeader(FindAPatientPageHeader, "InformationHelp.png");
                SearchForPatientButton = new Button { StyleId = FindAPatientPageSearchForPatient, AutomationId = FindAPatientPageSearchForPatient, Text = Internationalization.Translate(FindAPatientPageSearchForPatient), Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };
            }

            // One PatientInfoValues is created per page and reused by every search.
            patientInfoValues = new PatientInfoValues();

			//Setting The Controlls for Option 1.
			SearchOption1Header = new Header(FindAPatientPageSearchOption1Header, true);

			// The date range is 115 years ago through today. The "unselected" value is tomorrow,
			// which lies outside that range, so an untouched picker is distinct from any real
			// date; its empty TextValue is what FormEnableDisable tests.
			Option1DateOfBirth				= new AdvancedDatePickerField(FindAPatientPageOption2DateOfBirth, PickerFieldTypeStyle.Optional, PickerFieldTypeStyle.Mandatory, PickerFieldTypeViewStyle.Dark, DateTime.Now.Date.AddYears(-115), DateTime.Now.Date, "PickerDateShortFormat", true, false, false, true){ withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, UnselectedDateValue = DateTime.Now.Date.AddDays(1), Value = DateTime.Now.Date.AddDays(1), KeyboardAccesoryThemeColor = ThemeColor };
			// Order numbers are limited to exactly 8 digits, from 10000000 to 99999999, so a
			// leading zero cannot pass the numeric range.
			Option1VACRentalOrderNo			= new TextEntryField(FindAPatientPageOption1VACRentalOrderNo, EntryFieldTypeStyle.Optional, EntryFieldTypeStyle.Mandatory, EntryFieldTypeViewStyle.Dark, true, false, "", "", ""){ Keyboard = Keyboard.Numeric, withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 8, Validator = ValidatorType.Numeric, NumericFormat = "########", MinNumericValue = 10000000, MaxNumericValue = 99999999, KeyboardAccesoryThemeColor = ThemeColor };



			//Setting the 'OR' stack up
			orLabelStack = new StackLayout { Children = {new Label { Text = "OR", Style = beldeLin.Styles.IonStyles.LabelTypeStyles.HeaderStyle, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center }}, Padding = new Thickness(0, 12, 0, 12), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };



			//Setting the controlls for Option 2.
			SearchOption2Header = new Header(FindAPatientPageSearchOption2Header, true);

			// The last-name field allows at most 14 characters. withPrev is false, so keyboard
			// navigation cannot step back from option 2 into option 1.
			Option2LastName = new TextEntryField(FindAPatientPageOption2LastName, EntryFieldTypeStyle.Optional, EntryFieldTypeStyle.Mandatory, EntryFieldTypeViewStyle.Dark, true, false, "", "", ""){ Keyboard = Keyboard.Text, withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 14, HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor };

			// Uses the same 115-year range and the same tomorrow-as-unselected convention as the
			// option 1 picker. It sits between last name and ZIP, so both withPrev and withNext
			// are true.
			Option2DateOfBirth				= new AdvancedDatePickerField(FindAPatientPageOption2DateOfBirth, PickerFieldTypeStyle.Optional, PickerFieldTypeStyle.Mandatory, PickerFieldTypeViewStyle.Dark, DateTime.Now.Date.AddYears(-115), DateTime.Now.Date, "PickerDateShortFormat", true, false, false, true){ withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, UnselectedDateValue = DateTime.Now.Date.AddDays(1), Value = DateTime.Now.Date.AddDays(1), KeyboardAccesoryThemeColor = ThemeColor };
			// The ZIP validator needs the localization set before SetValidationOptions is called
			// below.
			Option2ZIPCode					= new TextEntryField(FindAPatientPageOption2ZIPCode, EntryFieldTypeStyle.Optional, EntryFieldTypeStyle.Mandatory, EntryFieldTypeViewStyle.Dark, true, false, "", "", ""){ Keyboard = Keyboard.Numeric, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, InLocalization = new Localization(){ Country = beldeLin.Utilities.AppSettings.AppSettings.Country, Language = beldeLin.Utilities.AppSettings.AppSettings.Language }, Validator = ValidatorType.PostalCode, KeyboardAccesoryThemeColor = ThemeColor };
			// Applies the postal-code rules that match the country and language just set in
			// InLocalization, so Validate later checks the ZIP against that locale.
			Option2ZIPCode.SetValidationOptions();

			//Clean up Pach OFC Scanner Path and Image Path
			App.CleanUpSessionMediaAndChatMessages();

			// Setlayout is called last because the phone layout adds every field created above to
			// EntriesList.
			Setlayout();
		}

		/// <summary>
		/// No tablet-specific layout is defined here; the base layout is used as is.
		/// </summary>
		public override void SetTabletLayout()
		{
			//Tablet Layout If Implemented, Base Layout is used by Default
			base.SetTabletLayout();
		}

		/// <summary>
		/// Builds the page content: it registers the fields for keyboard navigation, stacks the
		/// form inside a scroll view, builds the four popups and lays everything into one
		/// AbsoluteLayout.
		/// </summary>
		public override void SetPhoneLayout()
		{
			// The base phone layout runs before the fields are added to EntriesList.
			base.SetPhoneLayout();

			//Assigning Controlls to list of controlls for easy acccess.
			EntriesList.Add(Option1DateOfBirth);
			// EntriesList order is the order used by the keyboard previous/next navigation, which
			// matches the withPrev/withNext flags set on each field.
			EntriesList.Add(Option1VACRentalOrderNo);

			// Option1VACRentalOrderNo has withNext false and Option2LastName has withPrev false,
			// so even though the five fields share one list, next and previous stay within each
			// option.
			EntriesList.Add(Option2LastName);
			EntriesList.Add(Option2DateOfBirth);
			EntriesList.Add(Option2ZIPCode);

            AssignTagId();

			//Setting the layout for the views to the content of the page.            
			var formStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0, Children = {new ContentView {HeightRequest = 10}, new ContentVerticalStartLayout(new List<View>() { new ContentFrame(new List<View> { Header }) { SetBackgroundColor = ThemeColor }, new ContentView { HeightRequest = 10 }, SearchOption1Header, new ContentFrame(new List<View> { Option1DateOfBirth, Option1VACRentalOrderNo }), new ContentView { HeightRequest = 10 }, orLabelStack, SearchOption2Header, new ContentFrame(new List<View> { Option2LastName, Option2DateOfBirth, Option2ZIPCode })}), new ContentView {HeightRequest = 30}}};
			// The form scrolls while the search button and footer stay fixed below it. The
			// FillAndExpand spacer takes up leftover height, pushing the button to the bottom on
			// tall screens.
			var pageStack = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, Children = { new ScrollView { Content = formStack }, new ContentView { VerticalOptions = LayoutOptions.FillAndExpand }, SearchForPatientButton, SetiPhoneXFooter() }};

			// PopupID is the translated header plus a suffix, because both found popups share one
			// header. OnPopupButtonsClicked relies on these exact IDs.
			PopupPatientFound_NotAvailableStack = new FindAPatientPopup(this, Internationalization.Translate(PopupPatientFoundHeader) + "_NotAvail", Internationalization.Translate(PopupPatientFoundHeader), ThemeColor, new string[] {PopupPatientFoundNotAvailableAddBtnText, PopupPatientFoundNotAvailableDoNotAddBtnText, PopupPatientFoundNotAvailableCancelBtnText }, Internationalization.Translate(PopupPatientFoundNotAvailableSuggestionText), ButtonsAlignment.Vertical, true) { IsVisible = false, Padding = new Thickness(0, 0, 0, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			// The available popup takes its suggestion as a FormattedString with one span, while
			// the other popups take a plain translated string.
			var formattedString2 = new FormattedString();
			formattedString2.Spans.Add(new Span() { Text = Internationalization.Translate(PopupPatientFoundAvailableSuggestionText) }); ; 
			// The "_Avail" suffix separates this popup from the not-available one, which shares
			// the same translated header.
			PopupPatientFound_AvailableStack = new FindAPatientPopup(this, Internationalization.Translate(PopupPatientFoundHeader) + "_Avail", Internationalization.Translate(PopupPatientFoundHeader), ThemeColor, new string[]{PopupPatientFoundAvailableContinueBtnText, PopupPatientFoundAvailableSearchAgainBtnText}, formattedString2, ButtonsAlignment.Vertical, false) { IsVisible = false, Padding = new Thickness(0, 0, 0, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			// The multiple-found popup shows its two buttons side by side, and its PopupID is the
			// translated header alone.
			PopupPatientMultipleFoundStack = new FindAPatientPopup(this, Internationalization.Translate(PopupPatientMultipleFoundHeader), Internationalization.Translate(PopupPatientMultipleFoundHeader), ThemeColor, new string[]{PopupPatientMultipleFoundOKBtnText, PopupPatientMultipleFoundCallSOLVALIABtnText }, Internationalization.Translate(PopupPatientMultipleFoundSuggestionText), ButtonsAlignment.Horizontal, true) { IsVisible = false, Padding = new Thickness(0, 0, 0, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            // The second suggestion line goes into the popup's own suggestion slot; the first line
            // is placed in ChildrenItems further down.
            var notFoundSuggestionText = Internationalization.Translate(PopupPatientNotFoundSuggestionTextTwo);
            // The not-found popup's middle button depends on the theme: a manual wound assessment
            // for Manage Outcomes, a manual supply order otherwise. Both labels are handled in the
            // click handler.
            string[] buttons = new string[3];
            // The same theme comparison as in the constructor, so the button set always matches
            // the header and search button chosen there.
            if (ThemeColor == beldeLin.Styles.IonColors.ManageOutcomesThemeBackgroundColor)
            {
                // Manage Outcomes: search again, manual wound assessment, call support.
                buttons = new string[] { PopupPatientNotFoundSearchAgainBtnText, PopupPatientNotFoundAddWoundAssessmentBtnText, PopupPatientNotFoundCallSOLVALIABtnText };
            }
            else
            {
                // Default flow: search again, manual supply order, call support.
                buttons = new string[] { PopupPatientNotFoundSearchAgainBtnText, PopupPatientNotFoundAddSupplyOrderBtnText, PopupPatientNotFoundCallSOLVALIABtnText };
            }

            // Its ID is the translated not-found header, the same value OnPopupButtonsClicked
            // compares against.
            PopupPatientNotFoundStack = new FindAPatientPopup(this, Internationalization.Translate(PopupPatientNotFoundHeader), Internationalization.Translate(PopupPatientNotFoundHeader), ThemeColor, buttons, notFoundSuggestionText, ButtonsAlignment.Vertical, true) { IsVisible = false, Padding = new Thickness(0, 0, 0, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			// A centered label holding the first suggestion line, wrapped in a padded stack below.
			var notFoundLabel = new Label { Text = Internationalization.Translate(PopupPatientNotFoundSuggestionTextOne), HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			// ChildrenItems replaces the popup's body with the first suggestion line; the second
			// line was passed as the suggestion text.
			PopupPatientNotFoundStack.ChildrenItems = new List<View>
			{
				new StackLayout()
				{
					Children =
					{
						notFoundLabel
					},
					Margin = new Thickness(20, 20, 20, 20),
					Spacing = 20,
					HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand
				}
			};

            // The button handler is attached here, once, rather than in RegisterEvents, so
            // UnRegisterEvents never removes it and it stays attached for the page's lifetime.
            SearchForPatientButton.Clicked += SearchPatientClicked;

			// Each popup fills the whole page through proportional bounds (0,0,1,1), and all
			// popups start hidden. Children added later are drawn above the form.
			var FindAPatientAbsoluteLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			// The page content is added first, so it is at the bottom of the AbsoluteLayout's
			// drawing order and every popup covers it when made visible.
			AbsoluteLayout.SetLayoutBounds(pageStack, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(pageStack, AbsoluteLayoutFlags.All);
			FindAPatientAbsoluteLayout.Children.Add(pageStack);

			// The remaining blocks repeat the same bounds, flags and add for each popup. The order
			// of adding matters only if two popups were visible at once; the later one would be
			// drawn on top.
			AbsoluteLayout.SetLayoutBounds(PopupPatientFound_NotAvailableStack, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(PopupPatientFound_NotAvailableStack, AbsoluteLayoutFlags.All);
			FindAPatientAbsoluteLayout.Children.Add(PopupPatientFound_NotAvailableStack);

			AbsoluteLayout.SetLayoutBounds(PopupPatientFound_AvailableStack, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(PopupPatientFound_AvailableStack, AbsoluteLayoutFlags.All);
			FindAPatientAbsoluteLayout.Children.Add(PopupPatientFound_AvailableStack);

			AbsoluteLayout.SetLayoutBounds(PopupPatientMultipleFoundStack, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(PopupPatientMultipleFoundStack, AbsoluteLayoutFlags.All);
			FindAPatientAbsoluteLayout.Children.Add(PopupPatientMultipleFoundStack);

			AbsoluteLayout.SetLayoutBounds(PopupPatientNotFoundStack, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(PopupPatientNotFoundStack, AbsoluteLayoutFlags.All);
			FindAPatientAbsoluteLayout.Children.Add(PopupPatientNotFoundStack);

			// The AbsoluteLayout becomes the whole page content, replacing anything the base
			// layout set.
			Content = FindAPatientAbsoluteLayout;

		}

		/// <summary>
		/// userData must hold name, address, DOB and order number at indexes 0 to 3. Each call
		/// replaces the popup body, so reusing a popup shows only the latest match.
		/// </summary>
		void AddPatientDataToPopup(FindAPatientPopup parent, string[] userData)
		{
			// The field titles are fixed English text, not translated keys.
			var nameTitle = new Label() {Text = "Name", TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start};
			var addressTitle = new Label() {Text = "Address", TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start};
			var dobTitle = new Label() {Text = "DOB", TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start};
			var ronTitle = new Label() {Text = "RO #", TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start};
			// Values are read by fixed index, so an array shorter than four items throws
			// IndexOutOfRangeException before anything is shown.
			var nameValue = new Label() {Text = userData[0], TextColor = Color.Black};
			var addressValue = new Label() {Text = userData[1], TextColor = Color.Black};
			var dobValue = new Label() {Text = userData[2], TextColor = Color.Black};
			var ronValue = new Label() {Text = userData[3], TextColor = Color.Black};
			// Two star columns in a 1 : 2.5 ratio give the titles 1/3.5, about 29 percent, of the
			// width and the values about 71 percent. The four Auto rows size to their text, so a
			// two-line address makes its row taller.
			var innerGrid = new Grid()
			{
				RowDefinitions =
				{
					new RowDefinition() {Height = GridLength.Auto},
					new RowDefinition() {Height = GridLength.Auto},
					new RowDefinition() {Height = GridLength.Auto},
					new RowDefinition() {Height = GridLength.Auto},
				},
				ColumnDefinitions =
				{
					new ColumnDefinition() {Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition() {Width = new GridLength(2.5, GridUnitType.Star)}
				},
				Padding = new Thickness(10, 10, 10, 10),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			// Grid.Children.Add takes the column first and the row second, so titles go in column
			// 0 and values in column 1 on rows 0 to 3.
			innerGrid.Children.Add(nameTitle, 0, 0);
			innerGrid.Children.Add(addressTitle, 0, 1);
			innerGrid.Children.Add(dobTitle, 0, 2);
			innerGrid.Children.Add(ronTitle, 0, 3);
			innerGrid.Children.Add(nameValue, 1, 0);
			innerGrid.Children.Add(addressValue, 1, 1);
			innerGrid.Children.Add(dobValue, 1, 2);
			innerGrid.Children.Add(ronValue, 1, 3);
			// A gray-bordered white frame with no shadow or rounding sets the patient block apart
			// on the popup.
			var innerFrame = new Frame()
			{
				Content = innerGrid,
				Padding = 0,
				Margin = 0,
				BorderColor = Color.Gray,
				BackgroundColor = Color.White,
				HasShadow = false,
				CornerRadius = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			var stackLayout = new StackLayout
			{
				Children =
				{
					innerFrame
				},
				Padding = new Thickness(20, 0, 20, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			// Replacing ChildrenItems discards the earlier content, so the popup always shows the
			// last call's data.
			parent.ChildrenItems = new List<View> { stackLayout };
		}

        #endregion

        #region EVENTS REGISTRATION

        /// <summary>
        /// Each field and popup is checked for null because registration may run before the phone
        /// layout has built them. UnRegisterEvents mirrors this list, so handlers must be added and
        /// removed in pairs to avoid duplicate calls on reappearance.
        /// </summary>
        public override void RegisterEvents()
		{
			// The base registration runs before the page's own handlers are attached.
			base.RegisterEvents();

			//Subscribing The Events On The Various Controlls.
			if (Option1DateOfBirth != null)
			{
				// Each field registers its internal events, then the page attaches its accessory
				// handler and a change handler.
				Option1DateOfBirth.RegisterEvents();
				Option1DateOfBirth.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The date pickers report changes through DateSelectedEvent, while text fields use
				// TextChanged; both end in FormEnableDisable.
				Option1DateOfBirth.DateSelectedEvent += OnDateSelectedEvent;
			}
			if (Option1VACRentalOrderNo != null)
			{
				Option1VACRentalOrderNo.RegisterEvents();
				Option1VACRentalOrderNo.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// Every keystroke in the order number re-runs FormEnableDisable, so option 2 is
				// locked as soon as one digit is typed.
				Option1VACRentalOrderNo.TextChanged += TextChangedEvent;
			}
			if (Option2LastName != null)
			{
				Option2LastName.RegisterEvents();
				Option2LastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
				Option2LastName.TextChanged += TextChangedEvent;
			}
			if (Option2DateOfBirth != null)
			{
				Option2DateOfBirth.RegisterEvents();
				Option2DateOfBirth.AccessoryClickedEvent += OnAccessoryClickedEvent;
				Option2DateOfBirth.DateSelectedEvent += OnDateSelectedEvent;
			}
			if (Option2ZIPCode != null)
			{
				Option2ZIPCode.RegisterEvents();
				Option2ZIPCode.AccessoryClickedEvent += OnAccessoryClickedEvent;
				Option2ZIPCode.TextChanged += TextChangedEvent;
			}

			// All four popups share one click handler, which tells them apart by PopupID.
			if (PopupPatientFound_AvailableStack != null)
			{
				PopupPatientFound_AvailableStack.OnPopupOptionButtonClicked += OnPopupButtonsClicked;
			}

			if (PopupPatientFound_NotAvailableStack != null)
			{
				PopupPatientFound_NotAvailableStack.OnPopupOptionButtonClicked += OnPopupButtonsClicked;
			}

			if (PopupPatientMultipleFoundStack != null)
			{
				PopupPatientMultipleFoundStack.OnPopupOptionButtonClicked += OnPopupButtonsClicked;
			}

			if (PopupPatientNotFoundStack != null)
			{
				PopupPatientNotFoundStack.OnPopupOptionButtonClicked += OnPopupButtonsClicked;
			}
		}

		public override void UnRegisterEvents()
		{
			// Mirrors RegisterEvents handler for handler, so a page that appears again does not
			// receive each event twice.
			base.UnRegisterEvents();

			//Un-Subscribing The Events On The Various Controlls.
			if (Option1DateOfBirth != null)
			{
				// The field's own UnRegisterEvents runs before the page handlers are removed, the
				// same order used when registering.
				Option1DateOfBirth.UnRegisterEvents();
				Option1DateOfBirth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
				Option1DateOfBirth.DateSelectedEvent -= OnDateSelectedEvent;
			}
			if (Option1VACRentalOrderNo != null)
			{
				Option1VACRentalOrderNo.UnRegisterEvents();
				Option1VACRentalOrderNo.AccessoryClickedEvent -= OnAccessoryClickedEvent;
				Option1VACRentalOrderNo.TextChanged -= TextChangedEvent;
			}
			if (Option2LastName != null)
			{
				Option2LastName.UnRegisterEvents();
				Option2LastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
				Option2LastName.TextChanged -= TextChangedEvent;
			}
			if (Option2DateOfBirth != null)
			{
				Option2DateOfBirth.UnRegisterEvents();
				Option2DateOfBirth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
				Option2DateOfBirth.DateSelectedEvent -= OnDateSelectedEvent;
			}
			if (Option2ZIPCode != null)
			{
				Option2ZIPCode.UnRegisterEvents();
				Option2ZIPCode.AccessoryClickedEvent -= OnAccessoryClickedEvent;
				Option2ZIPCode.TextChanged -= TextChangedEvent;
			}

			// Popup click handlers are removed the same way, so clicks after the page is
			// unregistered do nothing.
			if (PopupPatientFound_AvailableStack != null)
			{
				PopupPatientFound_AvailableStack.OnPopupOptionButtonClicked -= OnPopupButtonsClicked;
			}

			if (PopupPatientFound_NotAvailableStack != null)
			{
				PopupPatientFound_NotAvailableStack.OnPopupOptionButtonClicked -= OnPopupButtonsClicked;
			}

			if (PopupPatientMultipleFoundStack != null)
			{
				PopupPatientMultipleFoundStack.OnPopupOptionButtonClicked -= OnPopupButtonsClicked;
			}

			if (PopupPatientNotFoundStack != null)
			{
				PopupPatientNotFoundStack.OnPopupOptionButtonClicked -= OnPopupButtonsClicked;
			}
		}
		#endregion


		/// <summary>
		/// Every popup routes here. The popup is identified by its PopupID, which is built from the
		/// translated header plus a "_NotAvail" or "_Avail" suffix, so these comparisons must use
		/// the same strings as the constructors in SetPhoneLayout. The button is matched by its raw
		/// label constant, and any button click hides the popup at the end.
		/// </summary>
		private async void OnPopupButtonsClicked(object sender, EventArgs e)
		{
            try
            {
                // The cast throws if the sender is not a FindAPatientPopup; the outer catch
                // absorbs that.
                var popupStackObject = (FindAPatientPopup)sender;



                // The ID is rebuilt with Translate on each click and must produce the same text as
                // the constructor in SetPhoneLayout; for example, a header "Patient Found" gives
                // IDs "Patient Found_NotAvail" and "Patient Found_Avail".
                if (popupStackObject.PopupID == Internationalization.Translate(PopupPatientFoundHeader) + "_NotAvail")
                {
                    // CallerButtonText holds the raw label constant the popup was built with, so
                    // it can be matched directly by the case labels.
                    switch (popupStackObject.CallerButtonText)
                    {
                        // Cancel does nothing here; the popup is hidden after the switch.
                        case PopupPatientFoundNotAvailableCancelBtnText:
                            break;
                        // The add path needs a parseable PatientDOB from the last search reply in
                        // obtainedPatientInfo.
                        case PopupPatientFoundNotAvailableAddBtnText:
                            // DateTime.Parse throws on an unparsable DOB; the outer catch then
                            // swallows the error and the popup stays open.
                            var msdata2 = DateTime.Parse(obtainedPatientInfo.PatientDOB);
                            // The add path first fetches the order status, which then calls
                            // AddPatientToCurretDB with the fields it has just set.
                            GetOrderStatusAndDate(obtainedPatientInfo.ron, msdata2.ToString(Internationalization.Translate("DisplayDOBFormat")), addPatientToDB);

                            // GetOrderStatusAndDate is async void, so it is not awaited; the popup
                            // is hidden right after this while the status lookup continues.
                            break;
                        // The do-not-add path makes the same status lookup but asks for the
                        // overview page instead of adding to the list.
                        case PopupPatientFoundNotAvailableDoNotAddBtnText:
                            // nothing to add but just to go the patient overview page
                            
                            var msdata = DateTime.Parse(obtainedPatientInfo.PatientDOB);
                            // The DOB is reformatted with the translated "DisplayDOBFormat"
                            // pattern before being sent to the status service, the same way as on
                            // the add path.
                            GetOrderStatusAndDate(obtainedPatientInfo.ron, msdata.ToString(Internationalization.Translate("DisplayDOBFormat")), seePatientOverview);
                            
                            break;
                    }
                }
                else if (popupStackObject.PopupID == Internationalization.Translate(PopupPatientFoundHeader) + "_Avail")
                {
                    switch (popupStackObject.CallerButtonText)
                    {
                        // Search again only hides the popup, keeping the entered values in the
                        // form.
                        case PopupPatientFoundAvailableSearchAgainBtnText:
                            // just close the dialog
                            break;
                        case PopupPatientFoundAvailableContinueBtnText:
                            // patientItem is the list entry stored by the search; isClosedOrder
                            // was reset at the start of that search.
                            if (patientItem != null)
                            {
                                if (isClosedOrder)
                                {
                                    // The second argument tells the overview page the order is
                                    // closed; it comes from isClosedOrder, set during the search.
                                    Navigation.PushAsync(new PatientOverViewPage(patientItem, true));
                                }
                                else
                                {
                                    Navigation.PushAsync(new PatientOverViewPage(patientItem,false));
                                }
                            }
                            break;
                    }
                }
                else if (popupStackObject.PopupID == Internationalization.Translate(PopupPatientMultipleFoundHeader))
                {
                    switch (popupStackObject.CallerButtonText)
                    {
                        case PopupPatientMultipleFoundOKBtnText:
                            break;
                        case PopupPatientMultipleFoundCallSOLVALIABtnText:
                            // A "tel:" URI opens the phone dialer with the translated number; the
                            // user still confirms the call.
                            Device.OpenUri(new Uri("tel:" + Internationalization.Translate("CustomerSupportPhoneNumber")));
                            break;
                    }

                }
                else if (popupStackObject.PopupID == Internationalization.Translate(PopupPatientNotFoundHeader))
                {
                    switch (popupStackObject.CallerButtonText)
                    {
                        // Only closes the popup so the user can change the search fields.
                        case PopupPatientNotFoundSearchAgainBtnText:
                            // Nothing
                            break;
                        // Reached only in the default theme, because only that theme's not-found
                        // popup has this label.
                        case PopupPatientNotFoundAddSupplyOrderBtnText:
                            // The null arguments mean the order page is opened with no patient
                            // preselected.
                            await Navigation.PushAsync(new CreateOrderDisposablesPage(null, null, true), true);
                            break;
                        // Reached only in the Manage Outcomes theme. DownloadRequiredFiles hides
                        // this popup itself on success.
                        case PopupPatientNotFoundAddWoundAssessmentBtnText:
                            // The wound assessment path fetches the wound-type text first, and
                            // navigation happens only after that text arrives.
                            await DownloadRequiredFiles(Internationalization.Translate(MWPF));
                            break;
                        // Uses the same support number key as the multiple-found popup.
                        case PopupPatientNotFoundCallSOLVALIABtnText:
                            Device.OpenUri(new Uri("tel:" + Internationalization.Translate("CustomerSupportPhoneNumber")));
                            break;
                    }
                }
                // Runs after every handled click, after the awaited navigation or download
                // finishes on those paths. An exception skips it, leaving the popup visible.
                popupStackObject.IsVisible = false;
            }
            catch (Exception ex)
            {
                // The exception text is put into a local string only; the handler then ends
                // without telling the user.
                var k = ex.Message + "\n" + ex.StackTrace;
            }
			
		}

       
        /// <summary>
        /// Fetches the body text for ItemType and opens the manual wound assessment page with it. A
        /// null response only clears the overlay, so the user stays on the not-found popup with no
        /// message.
        /// </summary>
        async Task DownloadRequiredFiles(string ItemType)
        {
            // The wait overlay appears before the service call; each callback below dismisses it
            // on its own path.
            WaitShow("PleaseWait");
            // The short delay lets the wait overlay render before the service call starts.
            await Task.Delay(100);
            try
            {
                // ProviderServices calls take a success callback, then three failure callbacks: a
                // generic failure, an HTTP response error and a message error. The same pattern
                // recurs in every service method on this page.
                var ProviderSvc = new ProviderServices();
                         await ProviderSvc.GetWoundTypeInfoText
                             (ItemType,
                                 new Command<WoundTypeResponse>(async (WoundTypeInfoData) =>
                                 {
                                     // A null reply is not an error here; it only clears
                                     // processing and the overlay.
                                     if (WoundTypeInfoData != null)
                                     {
                                         // The wound-type text is kept in WoundTypeCodeText and
                                         // passed to the wound page below.
                                         WoundTypeCodeText = WoundTypeInfoData.Body_Text;
                                         // Processing is turned off and the overlay dismissed
                                         // before navigating, so neither is still showing when the
                                         // user comes back.
                                         IsProcessingOff();
                                         await Task.Delay(100);
                                         await WaitDismiss();
                                         // Hiding the not-found popup first means it is gone when
                                         // the user returns from the wound page.
                                         PopupPatientNotFoundStack.IsVisible = false;
                                         await Navigation.PushAsync(new SolreVexCreatePatientWoundPage(null, null, null, "1",
                                             null, null, Internationalization.Translate(MWPF),
                                             WoundTypeCodeText, null, null, false), true);
                                     }
                                     else
                                     {
                                         // Processing and the overlay are cleared the same way as
                                         // on success, but there is no navigation.
                                         IsProcessingOff();
                                         await Task.Delay(100);
                                         await WaitDismiss();

                                     }
                                 }), new Command(async (o) =>
                                 {
                                     // This Command callback awaits the alert answer. The alert is
                                     // named positive/negative, and a false answer dials support.
                                     if (
                                         !await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                             Internationalization.Translate("OOPSErrorMessage"),
                                             PopupPatientMultipleFoundOKBtnText, "Call PELDERIO"))
                                     {
                                         // The generic failure dials the SupportContactNumber key,
                                         // not the popup's "CustomerSupportPhoneNumber" key.
                                         Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                     }
                                     IsProcessingOff();
                                 }), new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
                                 {
                                     // Connectivity handling shows its own message; processing is
                                     // turned off only after it completes.
                                     await HandleConnectivityError(ionrestResponse);
                                     IsProcessingOff();
                                 }), new Command<string>(async (strMessage) =>
                                 {
                                     await HandleConnectivityError(strMessage);
                                     IsProcessingOff();
                                 })
                                 );
            }
            catch (Exception e)
            {
                // An exception from the call itself clears processing and the overlay with no
                // message.
                IsProcessingOff();
                await WaitDismiss();
            }
        }

        /// <summary>
        /// Handles on appearing event
        /// </summary>
        protected override void OnAppearing()
		{
			// The base appearing logic runs first.
			base.OnAppearing();

			// The navigation bar theme is applied only while the session has not timed out.
			if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
			{
				// The cast requires App.MasterPage.Detail to be a NavigationPage; any other page
				// type throws InvalidCastException here.
				SetColorTheme((NavigationPage)App.MasterPage.Detail, beldeLin.Styles.IonColors.BarColor, ThemeColor);
			}

			// Clears the scanner name that is stored in the app properties each time the page
			// shows.
			Application.Current.Properties["DocScannerName"] = string.Empty;
		}

		private void OnDateSelectedEvent(object sender, EventArgs e)
		{
			try
			{
				// If the sender matches neither picker, FormName stays empty and FormEnableDisable
				// only clears the header errors.
				var FormName = "";
				// The pickers are compared by reference, so only these two field instances are
				// recognized.
				var pickerObject = (AdvancedDatePickerField)sender;
				if (pickerObject == Option1DateOfBirth)
				{
					FormName = "Form1";
				}
				else if (pickerObject == Option2DateOfBirth)
				{
					FormName = "Form2";
				}
				// Both pickers write to the same patientDOB, so whichever picker fired last
				// supplies the date sent in the search request. Upper-casing makes the month match
				// the response DOB format used in the comparison, e.g. "05-MAR-1950".
				patientDOB = pickerObject.Value.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
				// ToUpper affects only the month abbreviation; the InvariantCulture format gives
				// English month names, for example "05-Mar-1950" becomes "05-MAR-1950".
				patientDOB = patientDOB.ToUpper();
				// Recomputes the lock on the other option after the date change.
				FormEnableDisable(FormName);
			}
			catch (Exception ex)
			{
                var k = ex.Message + "\n" + ex.StackTrace;
			}
		}

		private void TextChangedEvent(object sender, EventArgs e)
		{
			try
			{
				// The form name tells FormEnableDisable which option was edited.
				var FormName = "";
				var textObject = (TextEntryField)sender;
				// The order number belongs to option 1, so a change here can lock or unlock option
				// 2.
				if (textObject == Option1VACRentalOrderNo)
				{
					FormName = "Form1";
				}
				else if (textObject == Option2LastName)
				{
					// Last name and ZIP both belong to option 2 and share the same form name.
					FormName = "Form2";
				}
				else if (textObject == Option2ZIPCode)
				{
					FormName = "Form2";
				}
				// Runs even for an unrecognized sender, clearing the header errors only.
				FormEnableDisable(FormName);
			}
			catch (Exception ex)
			{
                var k = ex.Message + "\n" + ex.StackTrace;
			}
		}


		/// <summary>
		/// Keeps the two search options mutually exclusive: typing into one form disables the other
		/// until every field in the typing form is empty again. Any edit also clears the error
		/// highlight on both section headers.
		/// </summary>
		private void FormEnableDisable(string formName)
		{
			// Only the edited option's fields decide whether the other option is unlocked; the
			// other option's own fields are not read.
			if (formName == "Form1")
			{
				// A single '&' evaluates both sides, so Option1VACRentalOrderNo.Value is always
				// read even when the date text is non-empty. The option 2 fields are re-enabled
				// only when both option 1 inputs are empty.
				if (Option1DateOfBirth.TextValue.Length == 0 & string.IsNullOrEmpty(Option1VACRentalOrderNo.Value))
				{
					// Both option 1 inputs are empty, so all three option 2 fields are unlocked.
					Option2LastName.IsEnabled = true;
					Option2DateOfBirth.IsEnabled = true;
					Option2ZIPCode.IsEnabled = true;
				}
				else
				{
					// Any option 1 input locks every option 2 field, including ones that already
					// hold text.
					Option2LastName.IsEnabled = false;
					Option2DateOfBirth.IsEnabled = false;
					Option2ZIPCode.IsEnabled = false;
				}
			}
			else if (formName == "Form2")
			{
				// Here && short-circuits, so the later fields are read only while the earlier ones
				// are empty; option 1 is unlocked only when all three option 2 inputs are empty.
				if (string.IsNullOrEmpty(Option2LastName.Value) && Option2DateOfBirth.TextValue.Length == 0 && string.IsNullOrEmpty(Option2ZIPCode.Value))
				{
					Option1DateOfBirth.IsEnabled = true;
					Option1VACRentalOrderNo.IsEnabled = true;
				}
				else
				{
					// One non-empty option 2 input locks both option 1 fields.
					Option1DateOfBirth.IsEnabled = false;
					Option1VACRentalOrderNo.IsEnabled = false;
				}
			}
			// Any edit clears the error flags that Validate set on both headers.
			SearchOption1Header.inError = false;
			SearchOption2Header.inError = false;
		}

		/// <remarks>method that handles search for patient button tap click event</remarks>
		private async void SearchPatientClicked(object sender, EventArgs e)
		{
			try
			{

                // GetPatientInfoFromMuleService is async void, so its exceptions are not delivered
                // to this catch; that method wraps its own work in try blocks.
                GetPatientInfoFromMuleService();
            }
            catch (Exception ex)
			{
                var k = ex.Message + "\n" + ex.StackTrace;
                IsProcessingOff();
			}
		}

		/// <summary>
		/// Looks up an order number in the user's own patient list. It returns null when not found
		/// and also on any failure, after the failure callback has already dismissed the wait
		/// overlay and shown an alert.
		/// </summary>
		private async Task<GetPatientInfo> CheckPatient(string RONumber)
		{
			// A fresh ProviderServices is created per call, as in every service method on this
			// page.
			var ProviderSvc = new ProviderServices();
			// Captured by the success callback below and returned after the await.
			GetPatientInfo patientResponse = null;
			try
			{
				// The success callback only records response.data, and the method returns whatever
				// was captured once the service call has been awaited. A null result means either
				// that the order number is not in the user's list or that a failure callback ran,
				// and the caller treats both the same way.
				await ProviderSvc.CheckRONumberInIonHealing(RONumber,
																						  new Command<CheckPatientResponse>(async (response) =>
																						  {
																							  // A reply whose data is null leaves the result null,
																							  // which the caller treats as "not in the list".
																							  if (response.data != null)
																							  {
																								  patientResponse = response.data;
																							  }
																						  }),
																						  new Command(async (o) =>
																						  {
                                                                                              // The generic failure clears the overlay and
                                                                                              // processing, then offers to dial support when the
                                                                                              // alert's second button is chosen.
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              if (
                                                                                                  !await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                                                                                      Internationalization.Translate("OOPSErrorMessage"),
                                                                                                      PopupPatientMultipleFoundOKBtnText, "Call PELDERIO"))
                                                                                              {
                                                                                                  Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                                                                              }
																						  }),
																						  new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
																						  {
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              await HandleConnectivityError(ionrestResponse);
																						  }),
																						  new Command<string>(async (strMessage) =>
																						  {
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              await HandleConnectivityError(strMessage);
																						  })
																					  );
				// The search callback reads this result to choose between the available and
				// not-available popups.
				return patientResponse;
			}
			catch (Exception e)
			{
                // An exception during the call also returns null, after clearing processing.
                var k = e.Message + "\n" + e.StackTrace;
				IsProcessingOff();
				return patientResponse;
			}

		}

		/// <summary>
		/// Runs the search. The IsProcessing guard drops repeat taps while a search is running.
		/// Each path through the callbacks must call IsProcessingOff, or later taps are ignored.
		/// </summary>
		private async void GetPatientInfoFromMuleService()
		{
			// A second tap while a search is running returns here with no feedback.
			if (IsProcessing)
				return;
			// Processing is turned on before the overlay and validation, so the guard above
			// applies from this point.
			IsProcessingOn();

			// The overlay shows during validation too; the validation-failure branch dismisses it.
			WaitShow("PleaseWait");
			// The short delay lets the overlay render before validation and the request.
			await Task.Delay(100);
			// Validate returns "Success" or a message for the alert; it also scrolls to the first
			// invalid field.
			var validationRespose = await Validate();
			// The comparison is exact, so any other return value, including the translated generic
			// message, goes to the alert branch.
			if (validationRespose == "Success")
			{
				try
				{
					// The request carries all four fields; the option not used is sent with empty
					// strings.
					var ProviderSvc = new ProviderServices();
					GetPatientInfoIfAvailableReq getPatientInfoReq = new GetPatientInfoIfAvailableReq();
                    // Unused option fields are sent as empty strings rather than null, so one
                    // request type serves both search options.
                    getPatientInfoReq.lastName = Option2LastName.Value??""; ;
                    // patientDOB holds the date from whichever picker fired last, so it belongs to
                    // the option being searched only if that option's picker was used last.
                    getPatientInfoReq.dob = patientDOB;
                    getPatientInfoReq.zipCode = Option2ZIPCode.Value??""; ;
                    // The order number is empty when option 2 is used, which is how the two search
                    // kinds differ in the request.
                    getPatientInfoReq.ron = Option1VACRentalOrderNo.Value??"";

					// The request values are copied into patientInfoValues before the call.
					patientInfoValues.LastName = getPatientInfoReq.lastName;
					patientInfoValues.DateOfBirth = getPatientInfoReq.dob;
					patientInfoValues.ZipCode = getPatientInfoReq.zipCode;
					patientInfoValues.VACRentalOrderNo = getPatientInfoReq.ron;

                          // The reply callback picks the popup; the three failure callbacks clear
                          // the overlay and processing and show an alert or connectivity message.
                          await ProviderSvc.GetPatientInfoIfAvailable(getPatientInfoReq,
																						  new Command<GetPatientInfoIfAvailableResp>(async (formVersionResponse) =>
																						  {
                                                                                              try
                                                                                              {
                                                                                                  // Results from the previous search are cleared
                                                                                                  // before the new reply is read.
                                                                                                  patientItem = null;
                                                                                                  isClosedOrder = false;
                                                                                                  // A non-null reply is always answered by the lockout
                                                                                                  // call; a null reply is reported as FAILURE in the
                                                                                                  // else branch.
                                                                                                  if (formVersionResponse != null)
                                                                                                  {
                                                                                                      // Exactly one match proceeds to the DOB check and
                                                                                                      // the list lookup. More than one match shows the
                                                                                                      // multiple-found popup. Zero matches with a non-null
                                                                                                      // response are reported to the lockout service as a failure.
                                                                                                      if (formVersionResponse.patients.Count > 0 &&
                                                                                                          formVersionResponse.patients.Count == 1)
                                                                                                      {
                                                                                                          // One match counts as a success for the lockout
                                                                                                          // service even if the DOB check below fails.
                                                                                                          UpdateFindAPatientLockOut(SUCCESS);
                                                                                                          // The display name and address are read from the
                                                                                                          // first patient for the popup.
                                                                                                          var patientFirstAndLastName =
                                                                                                              formVersionResponse.patients[0].patientName
                                                                                                                  .PatientDisplayName;
                                                                                                          // ShipAddress supplies street, city, state and ZIP
                                                                                                          // for the two-line address.
                                                                                                          var addressObject =
                                                                                                              formVersionResponse.patients[0].ShipAddress;
                                                                                                          // For example "1 Main St, \nSpringfield, IL 62701":
                                                                                                          // the street goes on the first line, and city, state
                                                                                                          // and ZIP go on the second.
                                                                                                          var address = String.Format("{0}, \n{1}, {2} {3}",
                                                                                                                addressObject.streetAddress1,
                                                                                                                  addressObject.city, addressObject.state,
                                                                                                              addressObject.ZipCode);

                                                                                                          // strPatientDOB is the display form in the popup;
                                                                                                          // strResponsePatientDOB is the comparison form.
                                                                                                          var strPatientDOB = "";
                                                                                                          var strResponsePatientDOB = "";
                                                                                                          try
                                                                                                          {
                                                                                                              // When the DOB cannot be parsed, both strings stay
                                                                                                              // empty. The comparison below then fails and the
                                                                                                              // not-found popup is shown.
                                                                                                              var varDate = Convert.ToDateTime(
                                                                                                                  formVersionResponse.patients[0].PatientDOB);
                                                                                                              // The same format as patientDOB: "dd-MMM-yyyy" in
                                                                                                              // invariant culture, then upper-cased.
                                                                                                              strResponsePatientDOB =
                                                                                                                  varDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture)
                                                                                                                      .ToUpper();
                                                                                                              // In a custom format "/" is the current culture's
                                                                                                              // date separator, so under a culture using "." a
                                                                                                              // birth date of 5 March 1950 shows as "03.05.1950".
                                                                                                              strPatientDOB = varDate.ToString("MM/dd/yyyy");
                                                                                                          }
                                                                                                          catch (Exception ex)
                                                                                                          {
                                                                                                              var k = ex.Message + "\n" + ex.StackTrace;
                                                                                                          }


                                                                                                          // The order number from the reply is shown in the
                                                                                                          // popup's "RO #" row.
                                                                                                          var ron = formVersionResponse.patients[0].ron;

                                                                                                          // The selected birth date is kept as "dd-MMM-yyyy"
                                                                                                          // in upper case, so the returned DOB is formatted
                                                                                                          // the same way before comparing; for example a
                                                                                                          // picked 5 March 1950 and a returned "1950-03-05"
                                                                                                          // both become "05-MAR-1950". A mismatch shows the
                                                                                                          // not-found popup even though the service returned
                                                                                                          // one patient.
                                                                                                          if (patientDOB.ToUpper() == strResponsePatientDOB.ToUpper())
                                                                                                          {
                                                                                                              // The matched patient is kept for the popup buttons,
                                                                                                              // which later read its order number, DOB and
                                                                                                              // address.
                                                                                                              obtainedPatientInfo = formVersionResponse.patients[0];
                                                                                                              // The array order, name, address, DOB, order number,
                                                                                                              // matches the indexes AddPatientDataToPopup reads.
                                                                                                              var patientData = new string[]
                                                                                                              {
                                                                                                                                          patientFirstAndLastName, address,
                                                                                                                                          strPatientDOB, ron
                                                                                                              };
                                                                                                              try
                                                                                                              {
                                                                                                                  // A second service call checks whether this order
                                                                                                                  // number is already in the user's list.
                                                                                                                  var patientInPatientInfoList =
                                                                                                                      await CheckPatient(obtainedPatientInfo.ron);

                                                                                                                  // A patient already in the list gets the
                                                                                                                  // continue/search-again popup. Otherwise a
                                                                                                                  // GetPatientInfo is built from the search result and
                                                                                                                  // the add / do-not-add popup is shown.
                                                                                                                  if (patientInPatientInfoList != null)
                                                                                                                  {
                                                                                                                      // The list entry is used as is for the Continue
                                                                                                                      // button.
                                                                                                                      patientItem = patientInPatientInfoList;
                                                                                                                      // The available popup is filled before it is shown
                                                                                                                      // below.
                                                                                                                      AddPatientDataToPopup(PopupPatientFound_AvailableStack, patientData);
                                                                                                                      // A null order number skips the closed check,
                                                                                                                      // leaving isClosedOrder false.
                                                                                                                      if (obtainedPatientInfo.ron != null)
                                                                                                                      {
                                                                                                                          // OrderStatus here comes from the list entry, and
                                                                                                                          // the value "Closed" selects the closed form of the
                                                                                                                          // overview page.
                                                                                                                          if (patientInPatientInfoList.OrderStatus.Equals(
                                                                                                                                  STATUS_CLOSED_DISPLAY_TEXT))
                                                                                                                          {
                                                                                                                              isClosedOrder = true;
                                                                                                                          }
                                                                                                                      }
                                                                                                                      // Shown only after the closed flag has been settled.
                                                                                                                      PopupPatientFound_AvailableStack.IsVisible =
                                                                                                                          true;
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                      // For a patient not in the list, a GetPatientInfo is
                                                                                                                      // built from the reply; GetOrderStatusAndDate later
                                                                                                                      // adds the order fields before the overview opens.
                                                                                                                      patientItem = new GetPatientInfo();
                                                                                                                      if (patientItem != null)
                                                                                                                      {
                                                                                                                          // RequestorID is sent empty for a patient built from
                                                                                                                          // the search reply.
                                                                                                                          patientItem.RequestorID = "";
                                                                                                                          patientItem.PatientFirstName =
                                                                                                                              formVersionResponse.patients[0].patientName
                                                                                                                                  .firstName;
                                                                                                                          patientItem.PatientLastName =
                                                                                                                              formVersionResponse.patients[0].patientName
                                                                                                                                  .lastName;
                                                                                                                          // Convert.ToDateTime throws when the DOB is
                                                                                                                          // unparsable, and the catch below then leaves
                                                                                                                          // patientItem partly filled with no popup shown.
                                                                                                                          patientItem.PatientDOB =
                                                                                                                              Convert.ToDateTime(
                                                                                                                                  formVersionResponse.patients[0].PatientDOB)
                                                                                                                                  .ToString("MM/dd/yyyy");
                                                                                                                          // The order number from the reply becomes RONumber,
                                                                                                                          // used later for the assessment lookup.
                                                                                                                          patientItem.RONumber =
                                                                                                                              formVersionResponse.patients[0].ron;



                                                                                                                      }
                                                                                                                      // The not-available popup gets the same four values
                                                                                                                      // and offers add, do not add or cancel.
                                                                                                                      AddPatientDataToPopup(PopupPatientFound_NotAvailableStack, patientData);
                                                                                                                      PopupPatientFound_NotAvailableStack.IsVisible =
                                                                                                                          true;
                                                                                                                  }
                                                                                                              }
                                                                                                              catch (Exception ex)
                                                                                                              {
                                                                                                                  // An exception from the list check or the object
                                                                                                                  // building is recorded locally; no popup is shown
                                                                                                                  // and the flow continues to the overlay dismissal.
                                                                                                                  var k = ex.Message + "\n" + ex.StackTrace;
                                                                                                              }

                                                                                                          }
                                                                                                          else
                                                                                                          {
                                                                                                              // A DOB mismatch makes no lockout call of its own,
                                                                                                              // and SUCCESS was already sent above.
                                                                                                              PopupPatientNotFoundStack.IsVisible = true;
                                                                                                          }
                                                                                                      }
                                                                                                      else if (formVersionResponse.patients.Count > 1)
                                                                                                      {
                                                                                                          // Several matches also count as a success for the
                                                                                                          // lockout service.
                                                                                                          UpdateFindAPatientLockOut(SUCCESS);
                                                                                                          // Only the first patient is kept when several match;
                                                                                                          // the multiple-found popup offers no action that
                                                                                                          // uses it.
                                                                                                          obtainedPatientInfo = formVersionResponse.patients[0];
                                                                                                          // The popup only offers OK or a support call.
                                                                                                          PopupPatientMultipleFoundStack.IsVisible = true;
                                                                                                      }
                                                                                                      else
                                                                                                      {
                                                                                                          // Zero patients: the lockout callback, not this
                                                                                                          // code, shows the not-found popup or a locked alert.
                                                                                                          UpdateFindAPatientLockOut(FAILURE);
                                                                                                      }

                                                                                                      // The overlay and processing are cleared after any
                                                                                                      // of the three match cases.
                                                                                                      await WaitDismiss();
                                                                                                      IsProcessingOff();
                                                                                                  }
                                                                                                  else
                                                                                                  {
                                                                                                      // A null reply clears processing here; the FAILURE
                                                                                                      // lockout callback dismisses the overlay and shows
                                                                                                      // the not-found popup.
                                                                                                      IsProcessingOff();
                                                                                                      UpdateFindAPatientLockOut(FAILURE);
                                                                                                  }

                                                                                              }
                                                                                              catch (Exception ex)
                                                                                              {
                                                                                                  // An exception while reading the reply clears the
                                                                                                  // overlay and processing with no message.
                                                                                                  await WaitDismiss();
                                                                                                  IsProcessingOff();
                                                                                                  var k = ex.Message + "\n" + ex.StackTrace;
                                                                                              }
																						  }),
																						  new Command(async (o) =>
																						  {
                                                                                              // The generic failure clears the overlay and
                                                                                              // processing before the alert, so the alert is not
                                                                                              // hidden behind the overlay.
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              // The short delay lets the overlay close before the
                                                                                              // alert opens.
                                                                                              await Task.Delay(100);
                                                                                              if (
                                                                                                  !await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                                                                                      Internationalization.Translate("OOPSErrorMessage"),
                                                                                                      PopupPatientMultipleFoundOKBtnText, "Call PELDERIO"))
                                                                                              {
                                                                                                  // Dials the support number only when the alert's
                                                                                                  // second button is chosen.
                                                                                                  Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                                                                              }
                                                                                          }),
																						  new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
																						  {
                                                                                              // HTTP errors go to the shared connectivity handler
                                                                                              // after clearing the overlay.
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              await Task.Delay(100);
                                                                                              await HandleConnectivityError(ionrestResponse);
																						  }),
																						  new Command<string>(async (strMessage) =>
																						  {
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              await Task.Delay(100);
                                                                                              await HandleConnectivityError(strMessage);
																						  })
																					  );
				}
				catch (Exception ex)
				{
					// An exception building or sending the request clears the overlay and
					// processing.
					await WaitDismiss();
					IsProcessingOff();
                    var k = ex.Message + "\n" + ex.StackTrace;
				}
			}
			else
			{
				// On validation failure processing is cleared first, then the overlay, then the
				// alert shows the returned message.
				IsProcessingOff();
				await WaitDismiss();
				await Task.Delay(100);
				// The title is a key; the message is either the "ValidationMessage" key or the
				// already translated generic text from Validate.
				DisplayOKAlert("ValidationTitle", validationRespose,false);
			}
			// This runs as soon as the service call returns, so the callbacks above end processing
			// on their own as well.
			IsProcessingOff();
		}


		/// <summary>
		/// Sends the matched patient and the last fetched order status to the service for the
		/// user's list. The page must have run GetOrderStatusAndDate first so that OrderStatus,
		/// OrderStatusDate, OrderCreationDate and orderEntrySource belong to this patient. On
		/// success it hides the popup and pops back off this page.
		/// </summary>
		private async void AddPatientToCurretDB()
		{
			// With no matched patient the method only clears the overlay and processing.
			if (obtainedPatientInfo != null)
			{
				try
				{
					// The request is a flat dictionary of string values, sent as one patient
					// record.
					var ProviderSvc = new ProviderServices();
					var iOnPatientItemObject = new Dictionary<string, string>();
                    // Names come from the search reply, not from the form fields.
                    iOnPatientItemObject.Add("PatientFirstName", obtainedPatientInfo.patientName.firstName);
                    iOnPatientItemObject.Add("PatientLastName", obtainedPatientInfo.patientName.lastName);
                    // The DOB is sent exactly as the search reply gave it, not in the display
                    // format used for the status lookup.
                    iOnPatientItemObject.Add("PatientDOB", obtainedPatientInfo.PatientDOB);
                    // The ZIP comes from the shipping address in the reply, which may differ from
                    // the ZIP typed in option 2.
                    iOnPatientItemObject.Add("PatientZipCode", obtainedPatientInfo.ShipAddress.ZipCode);
                    // The order number ties this record to the status fetched by
                    // GetOrderStatusAndDate.
                    iOnPatientItemObject.Add("RONumber", obtainedPatientInfo.ron);
                    // These three values are the page fields set by the last status lookup.
                    iOnPatientItemObject.Add("OrderStatus", OrderStatus);
                    iOnPatientItemObject.Add("OrderStatusDate", OrderStatusDate);
                    iOnPatientItemObject.Add("OrderCreationDate", OrderCreationDate);
                    // Dictionary.Add throws on a duplicate key, so every key in this request must
                    // appear only once.
                    iOnPatientItemObject.Add("ActivePatient", "Y");
                    // LastViewedDate, AddedDate and RemovedDate are sent empty.
                    iOnPatientItemObject.Add("LastViewedDate", "");
                    // The owner email and the creator name come from the signed-in session
                    // profile.
                    iOnPatientItemObject.Add("EmailId", App.SessionState.Profile.EmailAddress);
                    iOnPatientItemObject.Add("OrderEntrySource", orderEntrySource);
                    iOnPatientItemObject.Add("AddedDate", "");
                    iOnPatientItemObject.Add("RemovedDate", "");
                    // CreatedBy joins first and last name with one space, for example "Ann" and
                    // "Lee" become "Ann Lee".
                    iOnPatientItemObject.Add("CreatedBy", App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName);
                    // The session ID is sent in the body under "key" together with the patient
                    // fields.
                    iOnPatientItemObject.Add("key", App.SessionState.Session.SessionID);



                        // Only the success callback leaves the page; every failure callback keeps
                        // the user on it.
                        await ProviderSvc.AddPatientInfo(iOnPatientItemObject,
																						  new Command<AddPatientInfoResp>(async (formVersionResponse) =>
																						  {
                                                                                              try
                                                                                              {
                                                                                                  // The popup is hidden before leaving so it is not
                                                                                                  // showing if the page is seen again.
                                                                                                  PopupPatientFound_NotAvailableStack.IsVisible = false;
                                                                                                  // PopAsync is not awaited, so the overlay is
                                                                                                  // dismissed while the page is leaving.
                                                                                                  Navigation.PopAsync();
                                                                                                  await WaitDismiss();
                                                                                                  IsProcessingOff();
                                                                                              }
                                                                                              catch (Exception ex)
                                                                                              {
                                                                                                  await WaitDismiss();
                                                                                                  IsProcessingOff();
                                                                                                  var k = ex.Message + "\n" + ex.StackTrace;
                                                                                              }
																						  }),
																						  new Command(async (o) =>
																						  {
                                                                                              // The generic failure offers a support call the same
                                                                                              // way as the search failure.
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              await Task.Delay(100);
                                                                                              if (
                                                                                                  !await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                                                                                      Internationalization.Translate("OOPSErrorMessage"),
                                                                                                      PopupPatientMultipleFoundOKBtnText, "Call PELDERIO"))
                                                                                              {
                                                                                                  Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                                                                              }
                                                                                          }),
																						  new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
																						  {
                                                                                              // Connectivity errors clear the overlay and
                                                                                              // processing before the shared handler.
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              await Task.Delay(100);
                                                                                              await HandleConnectivityError(ionrestResponse);
																						  }),
																						  new Command<string>(async (strMessage) =>
																						  {
                                                                                              await WaitDismiss();
                                                                                              IsProcessingOff();
                                                                                              await Task.Delay(100);
                                                                                              await HandleConnectivityError(strMessage);
																						  })
																					  );


				}
				catch (Exception ex)
				{
                  // An exception building the request clears the overlay and processing with no
                  // message.
                  await  WaitDismiss();
                   IsProcessingOff();
                    var k = ex.Message + "\n" + ex.StackTrace;
				}

			}
			else
			{
               // No matched patient: the overlay and processing are cleared and nothing is sent.
               await WaitDismiss();
               IsProcessingOff();
				await Task.Delay(100);
			}
			// Processing is turned off again once the service call returns.
			IsProcessingOff();
		}


		/// <summary>
		/// Reports each search outcome to the lockout service. "SUCCESS" is sent when at least one
		/// patient is returned. "FAILURE" shows the not-found popup unless the service answers that
		/// the feature is unavailable, in which case a locked alert is shown instead.
		/// </summary>
		public async void UpdateFindAPatientLockOut(string requestType)
		{
			// A fresh service object is made for each report.
			var ProviderSvc = new ProviderServices();
			// The call is not awaited, so this method returns at once and its outcome shows only
			// when a callback runs.
			ProviderSvc.FindPatientLockout(App.SessionState.Session.SessionID,requestType,
				 new Command<List<LockoutResponse>>(async (LockoutResponseList) =>
				 {
					 // Only FAILURE reports dismiss the overlay here; on SUCCESS the search
					 // callback dismisses it itself.
					 if (requestType == FAILURE)
					 {
						 await WaitDismiss();
					 }
					 // The response list is indexed at [0] only when it holds an entry.
					 if (LockoutResponseList != null && LockoutResponseList.Count > 0 && LockoutResponseList[0] != null)
					 {
						 // The availability flag is compared as the exact upper-case string
						 // "FALSE".
						 if (LockoutResponseList[0].IsFeatureAvailable == "FALSE")
						 {
							 // A locked feature shows the locked alert instead of any popup, for
							 // SUCCESS and FAILURE alike.
							 DisplayOKAlert("FunctionLockedTitle", "FunctionLockedMsg",true);
						 }
						 else
						 {
							 // An available feature with FAILURE shows the not-found popup;
							 // SUCCESS shows nothing more.
							 if (requestType == FAILURE)
							 {
								 PopupPatientNotFoundStack.IsVisible = true;
							 }
						 }
					 }
					 else
					 {
						 // An empty or null lockout list is treated like an available feature.
						 if (requestType == FAILURE)
						 {
							 PopupPatientNotFoundStack.IsVisible = true;
						 }
					 }

				 }),
				 new Command(async (o) =>
				 {
					 // The generic failure dismisses the overlay for both request types.
					 await WaitDismiss();
					 // With a FAILURE request, every error path still shows the not-found popup,
					 // so a failed lockout call never leaves the user without an outcome.
					 if (requestType == FAILURE)
					 {
						 PopupPatientNotFoundStack.IsVisible = true;
					 }
				 }),
				 new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
				 {
					 // HTTP errors follow the same rule: overlay dismissed, not-found popup only
					 // for FAILURE.
					 await WaitDismiss();
					 if (requestType == FAILURE)
					 {
						 PopupPatientNotFoundStack.IsVisible = true;
					 }
				 }),
				 new Command<string>(async (strMessage) =>
				 {
					 // Message errors behave the same way as the other failure callbacks.
					 await WaitDismiss();
					 if (requestType == FAILURE)
					 {
						 PopupPatientNotFoundStack.IsVisible = true;
					 }
				 })
			 );
		}

        /// <summary>
        /// Turns the order's status flags into a single display status and its date, then either
        /// adds the patient to the list or opens the overview, depending on callerName. The results
        /// are stored in page fields that AddPatientToCurretDB reads afterwards, so those fields
        /// must be set before that call.
        /// </summary>
        private async void GetOrderStatusAndDate(string ron, string patientDOB, string callerName)
        {
            // The overlay stays up until one of the callbacks below, or AddPatientToCurretDB on
            // the add path, dismisses it.
            WaitShow("PleaseWait");

            // A fresh service object per lookup.
            var ProviderSvc = new ProviderServices();
            // The order number and the reformatted DOB identify the order for the status service.
            await ProviderSvc.GetOrderStatus(ron, patientDOB,
                                  new Command<OrderStatusResponse>(async (orderStatusResponse) =>
                                  {

                                      // A reply without an OrderStatus only clears the overlay and
                                      // processing; nothing is added or opened.
                                      if (orderStatusResponse != null && orderStatusResponse.OrderStatus != null)
                                      {
                                          try
                                          {
                                              // Reading the order flags below assumes Order is
                                              // present; a null Order throws and the catch shows
                                              // the server error alert.
                                              Order order = orderStatusResponse.OrderStatus.Order;
                                              // The entry source is kept for the list record and
                                              // the overview item.
                                              orderEntrySource = order.orderEntrySource;
                                              // Order matters: each later stage flagged "Y"
                                              // overwrites an earlier one, so the furthest stage
                                              // wins, and a closed order, checked last, wins over
                                              // every flag. When no flag matches, OrderStatus and
                                              // the dates keep their values from the previous lookup.
                                              if (order.ReceivedFlag != null && order.ReceivedFlag.Equals("Y"))
                                              {
                                                  // For example, an order with ReceivedFlag,
                                                  // ValidatedFlag and DeliveredFlag all "Y" passes
                                                  // through "Received" and "Benefits Verified" and
                                                  // ends as "Delivered" with DeliveredDate.
                                                  // OrderCreationDate is ReceiveDate in every branch.
                                                  OrderStatus = STATUS_RECEIVED_DISPLAY_TEXT;
                                                  OrderStatusDate = order.ReceiveDate;
                                                  OrderCreationDate = order.ReceiveDate;
                                              }
                                              if (order.ValidatedFlag != null && order.ValidatedFlag.Equals("Y"))
                                              {
                                                  // "Benefits Verified" uses the benefits completion
                                                  // date as its status date.
                                                  OrderStatus = STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT;
                                                  OrderStatusDate = order.BenefitsComplDate;
                                                  OrderCreationDate = order.ReceiveDate;
                                              }
                                              if (order.ReleaseToShipFlag != null && order.ReleaseToShipFlag.Equals("Y"))
                                              {
                                                  // Release to ship uses ReleaseDate.
                                                  OrderStatus = STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT;
                                                  OrderStatusDate = order.ReleaseDate;
                                                  OrderCreationDate = order.ReceiveDate;
                                              }
                                              if (order.outForDeliveryFlag != null && order.outForDeliveryFlag.Equals("Y"))
                                              {
                                                  // Out for delivery uses outDeliveryDate.
                                                  OrderStatus = STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT;
                                                  OrderStatusDate = order.outDeliveryDate;
                                                  OrderCreationDate = order.ReceiveDate;
                                              }
                                              if (order.DeliveredFlag != null && order.DeliveredFlag.Equals("Y"))
                                              {
                                                  // Delivered uses DeliveredDate.
                                                  OrderStatus = STATUS_DELIVERED_DISPLAY_TEXT;
                                                  OrderStatusDate = order.DeliveredDate;
                                                  OrderCreationDate = order.ReceiveDate;
                                              }
                                              if (order.TherapyFlag != null && order.TherapyFlag.Equals("Y"))
                                              {
                                                  // Therapy is the furthest flag stage and uses
                                                  // TherapyDate.
                                                  OrderStatus = STATUS_THERAPY_DISPLAY_TEXT;
                                                  OrderStatusDate = order.TherapyDate;
                                                  OrderCreationDate = order.ReceiveDate;
                                              }
                                              // A "CLO" status code overrides every flag, with the
                                              // closed date as the status date.
                                              if (order.StatusCode != null && order.StatusCode.Equals("CLO"))
                                              {
                                                  OrderStatus = STATUS_CLOSED_DISPLAY_TEXT;
                                                  OrderStatusDate = order.OrderClosedDate;
                                                  OrderCreationDate = order.ReceiveDate;
                                              }
    
                                              // callerName is compared with the page's own two
                                              // marker strings; any other value only updates the
                                              // status fields.
                                              if (callerName == addPatientToDB)
                                              {
                                                  // AddPatientToCurretDB is async void and not
                                                  // awaited; its callbacks dismiss the overlay and
                                                  // clear processing.
                                                  AddPatientToCurretDB();
                                              }
                                              else if (callerName == seePatientOverview)
                                              {
                                                  // A null patientItem means no overview opens and the
                                                  // overlay stays up on this path.
                                                  if (patientItem != null)
                                                  {
                                                      // patientItem for this path was built in the search
                                                      // callback from the search response, so the order
                                                      // fields are filled in here before navigating.
                                                      patientItem.OrderID = orderStatusResponse.OrderStatus.Order.OrderID;
                                                      // The status fields just computed are copied onto
                                                      // the item the overview page receives.
                                                      patientItem.OrderCreationDate = OrderCreationDate;
                                                      patientItem.OrderStatus = OrderStatus;
                                                      patientItem.OrderStatusDate = OrderStatusDate;
                                                      patientItem.OrderEntrySource = orderEntrySource;
                                                      patientItem.AddedDate = "";
                                                      // The provider email comes from the session profile.
                                                      patientItem.ProviderEmail = App.SessionState.Profile.EmailAddress;
													  patientItem.IsClinicalInfoExist = "";

                                                      // The overlay is dismissed before the assessment
                                                      // lookup, so that lookup runs with no wait overlay.
                                                      await WaitDismiss();
                                                      IsProcessingOff();

                                                      // GetDueAssessmentListByRo can return null, and Data
                                                      // may be empty; the lines below index Data[0]
                                                      // without a check and rely on the surrounding catch
                                                      // to show the server error alert.
                                                      var responseData = await GetDueAssessmentListByRo(patientItem.RONumber);
                                                      // The pending flag and response data come from the
                                                      // first assessment entry only.
                                                      patientItem.isAssessmentPending = responseData.Data[0].isAssessmentPending;
                                                      patientItem.ResponseData = responseData.Data[0].ResponseData;

                                                      // The closed flag sent to the overview comes from
                                                      // the freshly fetched status code here, not from
                                                      // isClosedOrder.
                                                      if (order.StatusCode != null && order.StatusCode.Equals("CLO"))
                                                      {
                                                         // PushAsync is not awaited, so the callback ends
                                                         // while the overview page is still being pushed.
                                                         Navigation.PushAsync(new PatientOverViewPage(patientItem, true));
                                                      }
                                                      else
                                                      {
                                                         Navigation.PushAsync(new PatientOverViewPage(patientItem, false));
                                                      }
                                                  }
                                              }
                                          }
                                          catch (Exception ex)
                                          {
                                              // Any exception in this block dismisses the overlay
                                              // and shows the translated server error alert.
                                              await WaitDismiss();
                                              var k = ex.Message + "\n" + ex.StackTrace;
                                              // The title is a key and the message is already
                                              // translated.
                                              DisplayOKAlert("ErrorMeesageTitle", Internationalization.Translate("ServerErrorMsg"),false);
                                              IsProcessingOff();
                                          }
                                      }
                                      else
                                      {
                                          // No order status: the overlay and processing are
                                          // cleared with no message.
                                          await WaitDismiss();
                                          IsProcessingOff();
                                      }
                                  }),
                                  new Command(async (o) =>
                                  {
                                      // The generic failure clears the overlay and processing with
                                      // no alert on this path.
                                      await WaitDismiss();
                                      IsProcessingOff();
                                  }),
                                  new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
                                  {
                                      // Connectivity errors dismiss the overlay before the shared
                                      // handler, and clear processing after it.
                                      await WaitDismiss();
                                      await HandleConnectivityError(ionrestResponse);
                                      IsProcessingOff();
                                  }),
                                  new Command<string>(async (strMessage) =>
                                  {
                                      await WaitDismiss();
                                      await HandleConnectivityError(strMessage);
                                      IsProcessingOff();
                                  })
                              );
        }

		/// <summary>
		/// Returns "Success" or a message key or text shown in the validation alert. A non-empty
		/// order number selects option 1 even if option 2 fields hold text. Option 2 needs a
		/// non-null last name and a non-empty ZIP; otherwise both headers are flagged and the
		/// generic error text is returned.
		/// </summary>
		public async Task<string> Validate()
		{
			var option1DateOfBirth = Option1DateOfBirth.Value;


			// A non-empty order number selects option 1; whitespace counts as non-empty here.
			if (!string.IsNullOrEmpty(Option1VACRentalOrderNo.Value))
			{
				//option1
				Option1DateOfBirth.Validate(false);
				// Both option 1 fields are validated before either error is checked, so both can
				// show their error state.
				Option1VACRentalOrderNo.Validate(false);

				// Fields are checked in layout order and the first field in error wins, so the
				// page scrolls to the top-most invalid field.
				if (ScrollIfError(Option1DateOfBirth))
				{
					// The date picker is checked first because it comes first in the layout.
					return "ValidationMessage";
				}
				if (ScrollIfError(Option1VACRentalOrderNo))
				{
					return "ValidationMessage";
				}
			}
			else if (Option2LastName.Value != null)
			{
				// A last name that is empty but not null still reaches this branch, and the ZIP
				// then decides.
				var option2DateOfBirth = Option2DateOfBirth.Value;
				// With a ZIP present all three option 2 fields are validated, for example last
				// name "Lee", a picked date and ZIP "62701".
				if (!string.IsNullOrEmpty(Option2ZIPCode.Value))
				{
				//option2
					Option2LastName.Validate(false);
					// The option 2 fields are validated in layout order before any error is
					// checked.
					Option2DateOfBirth.Validate(false);
					Option2ZIPCode.Validate(false);

					// Last name, date and ZIP are checked in the same order they appear.
					if (ScrollIfError(Option2LastName))
					{
						return "ValidationMessage";
					}
					if (ScrollIfError(Option2DateOfBirth))
					{
						return "ValidationMessage";
					}
					if (ScrollIfError(Option2ZIPCode))
					{
						return "ValidationMessage";
					}
				}
				else
				{
					// A missing ZIP flags both headers, the same as an empty search.
					SearchOption1Header.inError = true;
					SearchOption2Header.inError = true;


					// This is the translated message, not a key, while the field errors above
					// return the key "ValidationMessage"; both go into the same alert call.
					return Internationalization.Translate(FindAPatientValidationErrorMessage);
				}
			}
			else
			{
				// Neither option has its key field filled: both headers are flagged in error.
				SearchOption1Header.inError = true;
				SearchOption2Header.inError = true;


				return Internationalization.Translate(FindAPatientValidationErrorMessage);
			}

			// Reached only when the chosen option's fields all passed validation.
			return "Success";
		}

        /// <summary>
        /// Loads the assessment info for an order number. It returns null on any failure, so
        /// callers that index into Data must allow for a null result.
        /// </summary>
        private async Task<ResponseData> GetDueAssessmentListByRo(string RONumber)
        {
            // A fresh service object per lookup.
            var ProviderSvc = new ProviderServices();
            // Captured by the success callback and returned after the await.
            ResponseData patientResponse = null;
            try
            {
                // The success callback keeps the reply; the failure callbacks clear the overlay
                // and processing and show an alert or connectivity message.
                await ProviderSvc.GetPatientAssessmentInfoByRO(RONumber,
                                                                new Command<ResponseData>(async (response) =>
                                                                {
                                                                    // A null reply leaves the result null for the
                                                                    // caller.
                                                                    if (response != null)
                                                                    {
                                                                        patientResponse = response;
                                                                    }
                                                                }),
                                                                new Command(async (o) =>
                                                                {
                                                                    // The generic failure offers a support call the same
                                                                    // way as the other lookups.
                                                                    await WaitDismiss();
                                                                    IsProcessingOff();
                                                                    if (
                                                                        !await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                                                            Internationalization.Translate("OOPSErrorMessage"),
                                                                            PopupPatientMultipleFoundOKBtnText, "Call PELDERIO"))
                                                                    {
                                                                        Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                                                    }
                                                                }),
                                                                new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
                                                                {
                                                                    await WaitDismiss();
                                                                    IsProcessingOff();
                                                                    await HandleConnectivityError(ionrestResponse);
                                                                }),
                                                                new Command<string>(async (strMessage) =>
                                                                {
                                                                    await WaitDismiss();
                                                                    IsProcessingOff();
                                                                    await HandleConnectivityError(strMessage);
                                                                })
                                                            );
                // The overview path reads Data[0] from this result right away.
                return patientResponse;
            }
            catch (Exception e)
            {
                // An exception also returns null after clearing processing.
                var k = e.Message + "\n" + e.StackTrace;
                IsProcessingOff();
                return patientResponse;
            }

        }

    }
}
