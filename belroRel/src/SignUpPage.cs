/*
 * Runs the provider sign-up form. The constructor builds every field, a base-class Setlayout call
 * places them, and Populate then fills the license and facility-type pickers from one lookup
 * request. Changing the ZIP starts a city lookup that fills the city picker. Ticking the SMS
 * option hides the separate mobile-number field. On submit, Validate checks every field and
 * reports the topmost error, or a Provider is built and sent through
 * ProviderServices.ProviderSignup. Its success callback saves facility details to settings
 * (AES-encrypted on iOS), copies the response into App.SessionState and opens verification
 * modally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Helpers.PasswordStorage;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;
using belroRel.Views;
using belroRel.WebServices;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Essentials;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;
using Controls = beldeLin.Controls;

namespace belroRel
{
    /// <summary>
    /// The sign-up page. Its controls are created once in the constructor and kept in fields. The
    /// layout, validation and event methods all work on those same instances, so any field they
    /// touch must be built before Setlayout runs.
    /// </summary>
    public class SignUpPage : iOnHEALINGBasePage
    {
        #region Constants

        #region Class Specific Constants
        /// <summary>
        /// These constants are translation keys, not display text. They go either to
        /// Internationalization.Translate or to a control constructor that takes a key, so changing
        /// a value changes which translated string appears.
        /// </summary>
        public const string SignUpTitle = "SignUpTitle";
        public const string SignUpBackTitle = "SignUpBackTitle";

        /// <summary>
        /// Header and field label keys. Each one is passed as the first argument of the matching
        /// Header, TextEntryField or TextPickerField constructor.
        /// </summary>
        public const string SignUpHeader = "SignUpHeader";
        public const string SignUpProviderHeader = "SignUpProviderHeader";
        public const string SignUpProviderFirstName = "SignUpProviderFirstName";
        public const string SignUpProviderLastName = "SignUpProviderLastName";
        public const string SignUpProviderEmail = "SignUpProviderEmail";
        public const string SignUpProviderPhoneNumber = "SignUpProviderPhoneNumber";
        public const string SignUpProviderMobilePhoneNumber = "SignUpProviderMobilePhoneNumber";
        public const string SignUpLicenseType = "SignUpLicenseType";
        public const string SignUpLicenseNPI = "SignUpLicenseNPI";

        public const string SignUpFacilityHeader = "SignUpFacilityHeader";
        public const string SignUpFacilityName = "SignUpFacilityName";
        public const string SignUpFacilityType = "SignUpFacilityType";
        public const string SignUpFacilityAddress1 = "SignUpFacilityAddress1";
        public const string SignUpFacilityAddress2 = "SignUpFacilityAddress2";
        public const string SignUpFacilityZIP = "SignUpFacilityZIP";
        public const string SignUpFacilityCity = "SignUpFacilityCity";

        public const string SignUpPasswordHeader = "SignUpPasswordHeader";
        public const string SignUpPassword = "SignUpPassword";
        public const string SignUpPasswordConfirm = "SignUpPasswordConfirm";
        public const string PasswordNote = "PasswordNote";

        public const string SignUpEULAHeader = "SignUpEULAHeader";
        public const string SignUpEULA = "SignUpEULA";
        public const string SignUpEULALink = "SignUpEULALink";

        public const string SignUpSubmit = "SignUpSubmit";

        /// <summary>
        /// SignUpErrorTitle is the alert title used by the generic failure callback in
        /// OnSubmitEvent.
        /// </summary>
        public const string SignUpErrorTitle = "SignUpErrorTitle";
        public const string SignUpEULATitle = "SignUpEULATitle";
        public const string EULAiOS = "EULAiOS";
        public const string EULAAndroid = "EULAAndroid";

        /// <summary>
        /// Keys for the verification-code popup built in SetPhoneLayout. The header key is also
        /// translated in OnPopupButtonsClicked and compared with the popup's PopupID.
        /// </summary>
        private const string SignUpEnterVerificationCodePopupHeader = "SignUpEnterVerificationCodePopupHeader";
        private const string SignUpEnterVerificationCodePopupSuggestionText = "SignUpEnterVerificationCodePopupSuggestionText";
        private const string SignUpEnterVerificationCodePopupOKBtnText = "SignUpEnterVerificationCodePopupOKBtnText";
        /// <summary>
        /// The translation of this key is compared with LicenseType.Description. That comparison is
        /// how the "Other" license choice is recognised in Validate, OnSubmitEvent and the picker
        /// handler.
        /// </summary>
        private const string OtherText = "OtherText";

        /// <summary>
        /// The translation of this key is the number dialled from the SMS terms failure alert.
        /// </summary>
        private const string SupportContactNumber = "SupportContactNumber";

        #endregion Class Specific Constants
        #endregion

        #region Sign Up Page
        #region Variables
        /// <summary>
        /// Form controls shared by the constructor, SetPhoneLayout, Validate, OnSubmitEvent and
        /// RegisterEvents/UnRegisterEvents.
        /// </summary>
        private InfoHeader Header;
        private Header ProviderHeader;
        private TextEntryField ProviderFirstName;
        private TextEntryField ProviderLastName;
        private TextEntryField ProviderEmail;
        private TextEntryField ProviderPhoneNumber;

        /// <summary>
        /// LicenseType.Value holds the chosen lookup id as a string, which OnSubmitEvent parses
        /// with int.Parse. LicenseType.Description holds the display text that is compared with the
        /// "Other" translation.
        /// </summary>
        private TextPickerField LicenseType;
        /// <summary>
        /// Free-text license entry. It is visible only while the "Other" license is selected and is
        /// sent as AdditionalLicenseTypeOrJobRole.
        /// </summary>
        private TextEntryField OtherLicenseField;

        private TextEntryField LicenseNPI;

        /// <summary>
        /// A group holding one checkbox-style option. When it is checked, ProviderPhoneNumber
        /// serves as both phone and mobile number and ProviderMobilePhoneNumber is hidden and
        /// skipped in Validate.
        /// </summary>
        private RadioButtonGroup SMSVerificationRadioButton;

        private TextEntryField ProviderMobilePhoneNumber;

        /// <summary>
        /// The terms sentence, the bold link text and a thin underline. Together they form one
        /// tappable row that opens the SMS terms.
        /// </summary>
        private Label SMSTermsConditions;
        private Label SMSTermsConditionsLink;
        private ContentView Underline;

        private StackLayout SMSTermsConditionsLayout;

        private Header FacilityHeader;
        private TextEntryField FacilityName;
        private TextPickerField FacilityType;
        private TextEntryField FacilityAddress1;
        private TextEntryField FacilityAddress2;
        private TextEntryField FacilityZIP;
        /// <summary>
        /// City picker filled by OnZIPChanged. Its Value is expected in "City, ST" form, and
        /// OnSubmitEvent splits it on the comma.
        /// </summary>
        private TextPickerField FacilityCity;


        private Header PasswordHeader;
        private TextEntryField Password;
        private TextEntryField PasswordConfirm;
        private Header PasswordHelp;

        private PhoneButton CustomerSupportHelp;

        private Button Submit;

        /// <summary>
        /// Overlay popup created hidden in SetPhoneLayout and added on top of the form.
        /// </summary>
        private SignUpPopupOKAlert popupPage;
        private string licenseType;

        /// <summary>
        /// Public string fields that hold translation keys for the SMS option text, the terms row
        /// and the terms page title. They are translated when used.
        /// </summary>
        public string SMSVerificationMessage = "SMSVerificationMessage";
        public string SMSTermsConditionsText = "SMSTermsConditionsText1";
        public string SMSTermsConditionsLinkText = "SMSTermsConditionsTextLink";
        public string SMSTERMSDocumentPageTitle = "SMSTERMSDocumentPageTitle";
        /// <summary>
        /// SITECORE lookup items loaded by Populate. The terms tap handler searches them for the
        /// SMS_TERMS entry, whose LookupDescription is the item id to fetch.
        /// </summary>
        private List<LookupItem> siteCoreLookupTypes;

        #endregion
        /// <summary>
        /// This is replaced with a new instance on each submit.
        /// </summary>
        Provider provider = new Provider();
        #region Page Constructor
        /// <summary>
        /// Builds every control, then lays them out and starts loading the lookups. Populate is
        /// async void, so the constructor returns at its first await and the pickers fill in later.
        /// </summary>
        public SignUpPage()
        {

            // ThemeColor is set first because every field initializer below reads it for its
            // keyboard accessory, and the link label and Submit button read it too.
            ThemeColor = IonColors.DefaultThemeBackgroundColor;
            //set titles
            Title = Internationalization.Translate(SignUpTitle);
            // Sets the text shown on the back button of the next page pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SignUpBackTitle));

            Header = new InfoHeader(SignUpHeader, "InformationHelp.png");

            ProviderHeader = new Header(SignUpProviderHeader, true, LabelTypeStyle.Heading4, LabelTypeViewStyle.DefaultCentered);
            // First field in the keyboard navigation order, so it has no "previous" button. Input
            // is capped at 25 characters.
            ProviderFirstName = new TextEntryField(SignUpProviderFirstName, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                inputLimit = 25,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            ProviderLastName = new TextEntryField(SignUpProviderLastName, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Email keyboard with a 40-character limit. No Validator is set here, so its checking
            // is left to the field's own Validate.
            ProviderEmail = new TextEntryField(SignUpProviderEmail, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                Keyboard = Keyboard.Email,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Main phone number, allowing an extension. Country and language come from
            // AppSettings, so the Phone validator checks the number against the app's configured
            // locale.
            ProviderPhoneNumber = new TextEntryField(SignUpProviderPhoneNumber, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {

                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withExtension = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                InLocalization = new beldeLin.Languages.Localization()
                {
                    Country = beldeLin.Utilities.AppSettings.AppSettings.Country,
                    Language = beldeLin.Utilities.AppSettings.AppSettings.Language
                },
                Validator = Controls.Validators.ValidatorType.Phone,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            // Validation options depend on the Validator and localization set in the initializer,
            // so this call has to come after it.
            ProviderPhoneNumber.SetValidationOptions();

            // License type picker. Its options arrive from Populate. Until then it has no choices,
            // and Validate reports it in error.
            LicenseType = new TextPickerField(SignUpLicenseType, PickerFieldTypeStyle.Regular, PickerFieldTypeStyle.ActiveBox, PickerFieldTypeViewStyle.DefaultCentered, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // This reuses the license-type label key. It stays hidden until "Other" is picked.
            OtherLicenseField = new TextEntryField(SignUpLicenseType, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                IsVisible = false,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // NPI field, validated with the NPI validator for the configured locale. It starts
            // hidden, and Validate treats an empty value as acceptable.
            LicenseNPI = new TextEntryField(SignUpLicenseNPI, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {

                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                InLocalization = new beldeLin.Languages.Localization()
                {
                    Country = beldeLin.Utilities.AppSettings.AppSettings.Country,
                    Language = beldeLin.Utilities.AppSettings.AppSettings.Language
                },
                Validator = Controls.Validators.ValidatorType.NPI,
                IsVisible = false

            };
            // Applies the NPI validator and locale set in the initializer, as for the phone field.
            LicenseNPI.SetValidationOptions();



            // WithSingleSelection is false, so the single option works as a toggle rather than one
            // of several exclusive choices.
            SMSVerificationRadioButton = new RadioButtonGroup(RadioButtonLabelTypeStyle.RegularBlack, RadioButtonLabelTypeStyle.Annotation, RadioButtonLabelTypeStyle.Confirmation)
            {
                WithSingleSelection = false,
                HiddenTopSeparator = true,
                SelectedColorTheme = "BlueCircleSelected.png"
            };

            // This is a single checkbox-style option; its checked value drives which phone fields
            // are used.
            SMSVerificationRadioButton.SetOption(Internationalization.Translate(SMSVerificationMessage), false, "", "", "", 1, 1);

            // Separate mobile number without an extension, capped at 10 characters. It is sent as
            // MobilePhoneNo only while the SMS option is unchecked.
            ProviderMobilePhoneNumber = new TextEntryField(SignUpProviderMobilePhoneNumber, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withExtension = false,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                InLocalization = new beldeLin.Languages.Localization()
                {
                    Country = beldeLin.Utilities.AppSettings.AppSettings.Country,
                    Language = beldeLin.Utilities.AppSettings.AppSettings.Language
                },
                Validator = Controls.Validators.ValidatorType.Phone,
                KeyboardAccesoryThemeColor = ThemeColor,
                IsVisible = true,
                inputLimit = 10
            };

            // Applies the Phone validator and locale set in the initializer.
            ProviderMobilePhoneNumber.SetValidationOptions();

            SMSTermsConditions = new Label() { Text = Internationalization.Translate(SMSTermsConditionsText) };

            SMSTermsConditions.Style = IonStyles.LabelTypeStyles.AnnotationStyle;

            // The leading space separates the link text from the preceding sentence, because the
            // row's Spacing is zero.
            SMSTermsConditionsLink = new Label() { Text = " " + Internationalization.Translate(SMSTermsConditionsLinkText) };
            SMSTermsConditionsLink.Style = IonStyles.LabelTypeStyles.AnnotationStyle;

            SMSTermsConditionsLink.FontAttributes = FontAttributes.Bold;

            // The link uses the page theme color so it stands out from the annotation-styled
            // sentence.
            SMSTermsConditionsLink.TextColor = ThemeColor;

            // A 1-unit-high bar placed under the link label in a vertical stack, which draws the
            // link's underline.
            Underline = new ContentView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = IonColors.DefaultThemeBackgroundColor,
                Margin = new Thickness(5, 0, 0, 0)
            };

            // A horizontal row holding the sentence and a vertical stack of link plus underline.
            // The 15/10 margin lines it up under the provider frame.
            SMSTermsConditionsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Margin = new Thickness(15, 10, 0, 0),
                Padding = 0,
                BackgroundColor = Color.Transparent,
                Children =
                {SMSTermsConditions,
                new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Spacing = 0,
                    Margin = 0,
                    Padding = 0,
                    Children = {SMSTermsConditionsLink, Underline} }

                } };

            TapGestureRecognizer SMSTermsConditionsLinkTGR = new TapGestureRecognizer();
            // The tap is attached to the whole row, so tapping the plain text also opens the
            // terms.
            SMSTermsConditionsLayout.GestureRecognizers.Add(SMSTermsConditionsLinkTGR);
            // The async lambda runs on tap. Its exceptions are caught inside it, so a failing
            // lookup or fetch only dismisses the wait indicator.
            SMSTermsConditionsLinkTGR.Tapped += async (object s, EventArgs e) =>
            {
                // The wait indicator stays up while the lookup and fetch run. It is dismissed
                // either here before the terms page opens, in the catch, or by the callbacks in
                // GetSiteCoreSMSContent.
                WaitShow("PleaseWait");


                try
                {
                    // First throws when no SMS_TERMS lookup has loaded. The catch below then
                    // ends the tap without showing the terms.
                    string lookupItemId = siteCoreLookupTypes.First(item => item.LookupValue.ToUpper() == "SMS_TERMS").LookupDescription;
                    // This returns a new empty response, never null, when the request fails, so
                    // the null check does not detect a failure.
                    SiteCoreSMSTermsResponse response = await GetSiteCoreSMSContent(lookupItemId);

                    if (response != null)
                    {
                        // The indicator is dismissed before the modal terms page is pushed, so it
                        // does not stay over the new page.
                        await WaitDismiss();
                        await DisplayFiles(response.TermsandConditions);
                    }
                }
                catch (Exception) { await WaitDismiss(); }

            };

            // Facility section. Its fields feed the Provider on submit and, after a successful
            // sign-up, AppSettings and the session's LocalSettings.
            FacilityHeader = new Header(SignUpFacilityHeader, true, LabelTypeStyle.Heading4, LabelTypeViewStyle.DefaultCentered);
            // Facility name, capped at 45 characters, the longest limit on the form.
            FacilityName = new TextEntryField(SignUpFacilityName, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                inputLimit = 45,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Facility type picker, filled from COMPANY_TYPE lookups in Populate. Its Value is
            // parsed as an int on submit.
            FacilityType = new TextPickerField(SignUpFacilityType, PickerFieldTypeStyle.Regular, PickerFieldTypeStyle.ActiveBox, PickerFieldTypeViewStyle.DefaultCentered, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            FacilityAddress1 = new TextEntryField(SignUpFacilityAddress1, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Second address line. Validate does not check it, so it may be left empty.
            FacilityAddress2 = new TextEntryField(SignUpFacilityAddress2, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = ThemeColor
            };


            // ZIP field checked by the Zip validator for the configured locale. Its text changes
            // drive the city lookup in OnZIPChanged once RegisterEvents has attached that handler.
            FacilityZIP = new TextEntryField(SignUpFacilityZIP, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                InLocalization = new beldeLin.Languages.Localization()
                {
                    Country = beldeLin.Utilities.AppSettings.AppSettings.Country,
                    Language = beldeLin.Utilities.AppSettings.AppSettings.Language
                },
                Validator = Controls.Validators.ValidatorType.Zip,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            // Applies the ZIP validator and locale set in the initializer.
            FacilityZIP.SetValidationOptions();

            // City picker. The user sees no options until a ZIP lookup returns results.
            FacilityCity = new TextPickerField(SignUpFacilityCity,
PickerFieldTypeStyle.Regular, PickerFieldTypeStyle.ActiveBox,
PickerFieldTypeViewStyle.DefaultCentered, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            PasswordHeader = new Header(SignUpPasswordHeader, true, LabelTypeStyle.Heading4, LabelTypeViewStyle.DefaultCentered);
            // Masked password entry checked by the Password validator. Validate also compares it
            // with PasswordConfirm.
            Password = new TextEntryField(SignUpPassword, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                IsPassword = true,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Next,
                Validator = Controls.Validators.ValidatorType.Password,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            Password.SetValidationOptions();
            // Last field in EntriesList, so it has no "next" button and its return key is Done.
            PasswordConfirm = new TextEntryField(SignUpPasswordConfirm, EntryFieldTypeStyle.Regular, EntryFieldTypeStyle.ActiveBox, EntryFieldTypeViewStyle.DefaultCentered, true)
            {
                IsPassword = true,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = beldeLin.Controls.ReturnKey.Done,
                Validator = Controls.Validators.ValidatorType.Password,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            // PasswordConfirm gets the same validator rules as Password, so each field is checked
            // on its own before the equality check in Validate.
            PasswordConfirm.SetValidationOptions();
            // A centered note under the password frame, built from the PasswordNote key.
            PasswordHelp = new Header(PasswordNote, true, LabelTypeStyle.BodyTextCenter2, LabelTypeViewStyle.DefaultCentered2);

            // The three strings are keys for the support button's label, its number text and the
            // number. The button handles its own events through RegisterEvents.
            CustomerSupportHelp = new PhoneButton("CustomerSupport", "CustomerSupportPhoneNumberText", "CustomerSupportPhoneNumber")
            {
                StyleId = "CustomerSupport",
                AutomationId = "CustomerSupport",
                SetThemeColor = this.ThemeColor
            };

            // The submit key is reused as StyleId and AutomationId, so UI tests find the button by
            // the same key.
            Submit = new Button() { StyleId = SignUpSubmit, AutomationId = SignUpSubmit, Text = Internationalization.Translate(SignUpSubmit), Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };

            // Layout runs before Populate so the pickers Populate fills are already in the page.
            Setlayout();
            Populate();
        }
        #endregion

        #region Setting Layout
        /// <summary>
        /// Adds nothing to the base tablet layout. The form's own content is built only in
        /// SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// The order in EntriesList sets prev/next keyboard navigation. It runs the license fields
        /// before email, which differs from the visual order inside the frame.
        /// </summary>
        public override void SetPhoneLayout()
        {
            // The base layout runs before anything is added to EntriesList, which belongs to the
            // base page.
            base.SetPhoneLayout();
            //add editable items at respective postion in list
            EntriesList.Add(ProviderFirstName);
            EntriesList.Add(ProviderLastName);
            EntriesList.Add(LicenseType);
            EntriesList.Add(OtherLicenseField);
            EntriesList.Add(LicenseNPI);
            EntriesList.Add(ProviderEmail);
            EntriesList.Add(ProviderPhoneNumber);
            EntriesList.Add(ProviderMobilePhoneNumber);
            EntriesList.Add(FacilityName);
            EntriesList.Add(FacilityType);
            EntriesList.Add(FacilityAddress1);
            EntriesList.Add(FacilityAddress2);
            EntriesList.Add(FacilityZIP);
            EntriesList.Add(FacilityCity);
            EntriesList.Add(Password);
            EntriesList.Add(PasswordConfirm);

            // Tags are assigned after the list is complete, so every field gets its position.
            AssignTagId();

            //into page content

            StackLayout content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children =
                {
                    new ContentView()
                    {
                        // Top spacer above the info header frame.
                        HeightRequest=10
                    },
                    new ContentFrame(new List<View>() { Header })
                    {
                        // Only the info header frame takes the theme color; the other frames keep
                        // their default background.
                        SetBackgroundColor = this.ThemeColor
                    },
                    ProviderHeader,
                    new ContentFrame(new List<View>() { ProviderFirstName, ProviderLastName, LicenseType, OtherLicenseField, LicenseNPI, ProviderEmail, ProviderPhoneNumber,SMSVerificationRadioButton,ProviderMobilePhoneNumber }),
                    SMSTermsConditionsLayout,
                    FacilityHeader,
                    new ContentFrame(new List<View>() { FacilityName, FacilityType, FacilityAddress1, FacilityAddress2, FacilityZIP ,FacilityCity}),
                    PasswordHeader,
                    new ContentFrame(new List<View>() { Password, PasswordConfirm}),
                    PasswordHelp, CustomerSupportHelp,
                    new ContentView()
                    {
                        HeightRequest=30
                    },
                    new ContentView()
                    {
                        HeightRequest=30
                    },
                    new ContentView()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    }
                }
            };

            // scrollView is a base-class member. Assigning it here wraps the whole form in that
            // scroll view.
            scrollView = new CustomScrollView()
            {
                Content = content
            };

            // Submit sits outside the scroll view, so it stays below the form rather than
            // scrolling with it. The base footer is added last.
            StackLayout buttonStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children =
                {
                    scrollView,
                    new ContentView()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    },
                    Submit,
                    base.SetiPhoneXFooter()
                }
            };

            // The popup starts hidden. It sits in the same AbsoluteLayout as the form, filling it,
            // so it can overlay the page.
            popupPage = new SignUpPopupOKAlert(SignUpEnterVerificationCodePopupHeader, SignUpEnterVerificationCodePopupSuggestionText, ThemeColor, SignUpEnterVerificationCodePopupOKBtnText)
            {
                IsVisible = false
            };

            // The popup is added after the form, so it draws above it.
            AbsoluteLayout page = new AbsoluteLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // With AbsoluteLayoutFlags.All the rectangle is proportional, and (0, 0, 1, 1) makes
            // the child fill the whole layout.
            AbsoluteLayout.SetLayoutBounds(buttonStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(buttonStack, AbsoluteLayoutFlags.All);
            page.Children.Add(buttonStack);

            AbsoluteLayout.SetLayoutBounds(popupPage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupPage, AbsoluteLayoutFlags.All);
            page.Children.Add(popupPage);

            // The AbsoluteLayout becomes the page content, replacing whatever the base layout set.
            Content = page;

        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the submit button. After validation passes, it builds a new Provider from the
        /// form and stores it in the session before the call, then sends the sign-up request. The
        /// four commands are the success, generic failure, HTTP error and message error callbacks,
        /// in that order.
        /// </summary>
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            // The catch covers Validate, the int.Parse and Split calls and the awaited
            // ProviderSignup call, and shows the exception message in a plain alert.
            try
            {

                // Validate also scrolls to the first field in error and may clear both password
                // fields.
                if (Validate())
                {
                    // Shown only after validation passes. The failure callbacks and the outer
                    // catch each dismiss it.
                    WaitShow("PleaseWait");

                    provider = new Provider();
                    // The stamp is built from local time with a two-digit year, down to the
                    // second. For example, 5 Mar 2024 14:07:09 becomes "240305140709".
                    provider.Stamp = string.Format("{0:yyMMddHHmmss}", DateTime.Now);
                    // Field values are copied as they are; Validate has already run on them.
                    provider.FirstName = ProviderFirstName.Value;
                    provider.LastName = ProviderLastName.Value;
                    provider.EmailAddress = ProviderEmail.Value;

                    // Validate and this branch read the same flag, so the validated number is the
                    // one sent here.
                    if (SMSVerificationRadioButton.LabeledRadioButton.Value)
                    {
                        // When the SMS option is checked the mobile field is hidden, so the main
                        // phone number is sent as both the phone and the mobile number. Validate
                        // caps that number at 16 characters in this case.
                        provider.PhoneNo = provider.MobilePhoneNo = ProviderPhoneNumber.Value;
                    }
                    else
                    {
                        // Both numbers are sent separately; the mobile field was validated because
                        // the option is unchecked.
                        provider.PhoneNo = ProviderPhoneNumber.Value;
                        provider.MobilePhoneNo = ProviderMobilePhoneNumber.Value;
                    }

                    // The picker values are lookup ids stored as strings. Validate has already
                    // checked that a value was picked; a value that is not numeric would make
                    // int.Parse throw into the outer catch.
                    provider.LicenseType = int.Parse(LicenseType.Value);
                    // The "Other" choice is matched by its translated display text, not by its id.
                    // The free-text field therefore only counts while the translation of OtherText
                    // equals the picker description shown for that item.
                    provider.AdditionalLicenseTypeOrJobRole = LicenseType.Description == Internationalization.Translate(OtherText) ? OtherLicenseField.Value : LicenseType.Description;

                    // Same parsing rule as the license type: the picker value must be a numeric
                    // lookup id.
                    provider.FacilityType = int.Parse(FacilityType.Value);

                    // The NPI may be empty, because Validate allows an empty NPI.
                    provider.ProviderNPI = LicenseNPI.Value;
                    provider.FacilityName = FacilityName.Value;
                    provider.FacilityZip = FacilityZIP.Value;
                    provider.Password = Password.Value;

                    // Device details come from AppSettings. AppId is sent as the device token and
                    // is also the username under which the fingerprint is stored on success.
                    provider.DeviceModel = AppSettings.PhoneModel;
                    provider.DeviceToken = AppSettings.AppId;
                    provider.DeviceVendorID = AppSettings.PhoneId;
                    provider.DeviceType = AppSettings.Platform;
                    provider.DeviceVersion = AppSettings.OsVersion;
                    // Fixed values sent on every sign-up from this page.
                    provider.MobileDeviceID = "1";
                    provider.ContactPreference = 1;
                    provider.CompanyAddressLine1 = FacilityAddress1.Value;
                    provider.CompanyAddressLine2 = FacilityAddress2.Value;
                    // FacilityCity holds "City, ST" as built by OnZIPChanged, so part 0 is the
                    // city and part 1 the state code. A value with no comma makes index 1 throw,
                    // and the outer catch then shows the exception message instead of submitting.
                    // Example: "Springfield, IL" gives city "Springfield" and state "IL".
                    provider.CompanyCity = FacilityCity.Value.Split(',')[0].Trim();
                    provider.CompanyStateCode = FacilityCity.Value.Split(',')[1].Trim();

                    // The session Provider is replaced before the request, so failure callbacks
                    // run with it already in place.
                    App.SessionState.Provider = provider;

                    ProviderServices WS = new ProviderServices();



                    // The callbacks run from within ProviderSignup. This await ends only when the
                    // service call returns.
                    await WS.ProviderSignup(provider,

                         new Command<LoginResponse>(async (LoginResponse loginresponse) =>
                         {
                             // Success callback. Facility values are first written as plain text
                             // so the LocalSettings copies below hold readable values.
                             AppSettings.FacilityName = FacilityName.Value;
                             AppSettings.FacilityAddress1 = FacilityAddress1.Value;
                             AppSettings.FacilityAddress2 = FacilityAddress2.Value;
                             AppSettings.FacilityZipCode = FacilityZIP.Value;
                             // Same "City, ST" split as when building the Provider, storing city
                             // and state in separate settings.
                             AppSettings.FacilityCity = FacilityCity.Value.Split(',')[0].Trim();
                             AppSettings.FacilityState = FacilityCity.Value.Split(',')[1].Trim();

                             // LocalSettings copies are taken here, before the iOS step replaces
                             // the AppSettings values with ciphertext.
                             App.SessionState.LocalSettings.FacilityName = AppSettings.FacilityName;
                             App.SessionState.LocalSettings.FacilityAddress1 = AppSettings.FacilityAddress1;
                             App.SessionState.LocalSettings.FacilityAddress2 = AppSettings.FacilityAddress2;
                             App.SessionState.LocalSettings.FacilityZipCode = AppSettings.FacilityZipCode;
                             App.SessionState.LocalSettings.FacilityCity = AppSettings.FacilityCity;
                             App.SessionState.LocalSettings.FacilityState = AppSettings.FacilityState;

                             // Find returns null when no SITECORE_PASSWORD lookup is present; an
                             // empty password is stored in that case.
                             App.SessionState.siteCore = new System.Net.NetworkCredential("", loginresponse.Response.Lookups.Lookup.Find(x => x.LookupType == "SITECORE_PASSWORD")?.LookupValue ?? string.Empty).SecurePassword;

                             // Two different ids: one from the response's MobileDevice and one
                             // from its Session.
                             AppSettings.MobileDeviceId = loginresponse.Response.MobileDevice.MobileDeviceID;
                             AppSettings.ProviderMobileDeviceID = loginresponse.Response.Session.MobileDeviceID;

                             #region Saving Credentials on sucessful sign up
                             // The profile fingerprint is saved in platform storage under the app
                             // id. The flag is only set when that store reports success.
                             if (DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(AppSettings.AppId, loginresponse.Response.Profile.Fingerprint, App.AppName))
                             {
                                 // Left unchanged when the store reports failure. The failure
                                 // callbacks set it to false.
                                 AppSettings.haschichenitza = true;
                             }
                             #endregion


                             #region try save credentials
                             // On iOS the facility values already written in plain text are
                             // replaced with AES output. The random key and salt are kept in the
                             // platform password store so the values can be read back later.
                             // hasmayans records whether the stored values went through this step;
                             // other platforms reach it without encryption.
                             try
                             {
                                 // Encryption only runs on iOS. On other platforms the block skips
                                 // straight to setting hasmayans.
                                 if (Device.RuntimePlatform == Device.iOS)
                                 {
                                     // A new key and a 16-byte salt are made on every sign-up.
                                     // They are stored before the values they protect are
                                     // overwritten, so a failure here leaves the plain text values
                                     // in place.
                                     string encryptionKey = Crypto.RandomKey();
                                     byte[] salt = Crypto.CreateSalt(16);
                                     // The key and the salt are each stored under App.AppName plus
                                     // a fixed suffix. If either store call returns false the
                                     // exception sends control to the catch.
                                     if (!DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(App.AppName + "itzel", encryptionKey, App.AppName)
                                         || !DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(App.AppName + "citlalli", Crypto.FromBytesToString(salt), App.AppName))
                                         throw new InvalidOperationException();
                                     // Every facility setting is encrypted with the same key and
                                     // salt. The bytes are turned back into a string so they fit
                                     // the string setting.
                                     AppSettings.FacilityName = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityName, encryptionKey, salt));
                                     AppSettings.FacilityAddress1 = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityAddress1, encryptionKey, salt));
                                     AppSettings.FacilityAddress2 = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityAddress2, encryptionKey, salt));
                                     AppSettings.FacilityZipCode = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityZipCode, encryptionKey, salt));
                                     AppSettings.FacilityCity = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityCity, encryptionKey, salt));
                                     AppSettings.FacilityState = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityState, encryptionKey, salt));
                                 }
                                 // Reached on any platform when no exception occurred.
                                 AppSettings.hasmayans = true;

                             }
                             catch
                             {
                                 // The plain text values are written again from the form, since an
                                 // exception may come after some settings were already replaced
                                 // with ciphertext.
                                 AppSettings.FacilityName = FacilityName.Value;
                                 AppSettings.FacilityAddress1 = FacilityAddress1.Value;
                                 AppSettings.FacilityAddress2 = FacilityAddress2.Value;
                                 AppSettings.FacilityZipCode = FacilityZIP.Value;
                                 AppSettings.FacilityCity = FacilityCity.Value.Split(',')[0].Trim();
                                 AppSettings.FacilityState = FacilityCity.Value.Split(',')[1].Trim();
                                 AppSettings.hasmayans = false;
                             };
                             #endregion

                             // The response's session, profile, lookups and content lists replace
                             // the corresponding session state.
                             App.SessionState.Session = loginresponse.Response.Session;
                             App.SessionState.Profile = loginresponse.Response.Profile;
                             App.SessionState.Lookups = loginresponse.Response.Lookups;
                             App.SessionState.ScrollingOptions = loginresponse.Response.ScrollingOptions;
                             App.SessionState.Products = loginresponse.Response.Products;
                             App.SessionState.ProductLinks = loginresponse.Response.ProductLinks;
                             App.SessionState.ClinicalDocumentTypes = loginresponse.Response.ClinicalDocumentTypes;
                             // Only overwrite the session's information requests when the response
                             // carries some. A null value leaves the earlier ones in place.
                             if (loginresponse.Response.InformationRequests != null)
                             {
                                 App.SessionState.InformationRequests = loginresponse.Response.InformationRequests;
                             }
                             // Verification opens modally and the wait indicator is only dismissed
                             // once the push completes.
                             await Navigation.PushModalAsync(new NavigationPage(new ChooseVerificationMethodPage(true))
                             {
                                 BarBackgroundColor = IonColors.AppBackgroundColor, // BarBackgroundColor is used instead of BarBackgroundColor to change only the background color of the navigation Bar for NavigationPage
                                 BarTextColor = IonColors.ProfileThemeBackgroundColor // Change the text color of the Navigation Bar.
                             }, true);

                             // Dismissed only after the push completes, so the indicator covers
                             // the transition.
                             await WaitDismiss();
                         }),
                         new Command(async (o) =>
                         {
                             // Generic failure: the flags are cleared and a connection error alert
                             // is shown. The alert call is not awaited.
                             AppSettings.haschichenitza = false;
                             await WaitDismiss();
                             DisplayOKAlert(SignUpErrorTitle, "ConnectionError", false);
                             AppSettings.SignedUp = false;
                         }),
                        new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                        {
                            // HTTP error callback. The response message is passed to the shared
                            // base handler after the indicator closes.
                            AppSettings.haschichenitza = false;
                            await WaitDismiss();
                            await HandleConnectivityError(ionrestResponse);
                        }),
                        new Command<string>(async (string strMessage) =>
                        {
                            // Message error callback, routed to the string overload of the same
                            // handler.
                            AppSettings.haschichenitza = false;
                            await WaitDismiss();
                            await HandleConnectivityError(strMessage);
                        }
                       ));

                }
                else
                {
                    // Validation failed. Validate has already scrolled to the first field in
                    // error.
                    DisplayOKAlert("ValidationTitle", "ValidationMessage", false);
                }
            }
            catch (Exception ex)
            {
                // This may dismiss an indicator that was never shown when the exception came from
                // Validate.
                await WaitDismiss();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Hides the popup that raised the event, but only when its PopupID equals the translated
        /// verification-code header. An exception, including a sender of another type, is caught
        /// and goes no further.
        /// </summary>
        private void OnPopupButtonsClicked(object sender, EventArgs e)
        {
            try
            {
                FindAPatientPopup popupPage = (FindAPatientPopup)sender;

                if (popupPage.PopupID == Internationalization.Translate(SignUpEnterVerificationCodePopupHeader))
                {
                    popupPage.IsVisible = false;
                }

            }
            catch (Exception ex)
            {
                string c = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// On Android the three pickers are set to trigger their init again each time the page
        /// appears.
        /// </summary>
        protected override void OnAppearing()
        {
            // The base page logic runs before the Android picker flags are set.
            base.OnAppearing();

            // Null checks guard against this running before the constructor has created the
            // pickers.
            if (Device.RuntimePlatform == Device.Android)
            {
                if (LicenseType != null)
                    LicenseType.inTriggerInit = true;
                if (FacilityCity != null)
                    FacilityCity.inTriggerInit = true;
                if (FacilityType != null)
                    FacilityType.inTriggerInit = true;
            }
        }

        /// <summary>
        /// Fetches the SMS terms content for a lookup item. The callbacks copy the result into a
        /// local, so the value returned is whatever the callback set before the await finished.
        /// Every path turns off the wait indicator and the processing state.
        /// </summary>
        private async Task<SiteCoreSMSTermsResponse> GetSiteCoreSMSContent(string ItemId)
        {
            // The default value. If no callback replaces it, the caller receives an empty
            // response, not null.
            SiteCoreSMSTermsResponse sitecoreResponse = new SiteCoreSMSTermsResponse();
            try
            {
                ProviderServices ProviderServices = new ProviderServices();
                // The four commands follow the same success, generic failure, HTTP error and
                // message error order as in ProviderSignup.
                await ProviderServices.GetSMSTermsConditions(ItemId,
                    new Command<SiteCoreSMSTermsResponse>(async (SiteCoreSMSTermsResponse response) =>
                    {

                        // Only a non-null response replaces the default. Both branches close the
                        // indicator and the processing state.
                        if (response != null)
                        {
                            sitecoreResponse = response;
                            await WaitDismiss();
                            IsProcessingOff();

                        }
                        else
                        {
                            await WaitDismiss();
                            IsProcessingOff();
                            // The null branch adds a short pause after closing the indicator, and
                            // the empty default is then returned.
                            await Task.Delay(100);
                        }
                    }),
                     new Command(async (o) =>
                     {
                         // Generic failure: an alert whose positive button is OK. A false result
                         // means the other button was pressed.
                         await WaitDismiss();

                         // The negative button opens the dialer with the translated support
                         // number.
                         if (!await this.DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                         {
                             Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                         }
                         IsProcessingOff();
                     }),
                     new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                     {
                         // HTTP error: the indicator closes before the shared handler shows its
                         // message.
                         await WaitDismiss();
                         await HandleConnectivityError(ionrestResponse);
                         IsProcessingOff();
                     }),
                     new Command<string>(async (string strMessage) =>
                     {
                         await WaitDismiss();
                         await this.HandleConnectivityError(strMessage);
                         IsProcessingOff();
                     }));
            }
            catch (Exception ex)
            {
                // Any exception thrown while starting the request leaves the default empty
                // response to be returned.
                IsProcessingOff();
                await WaitDismiss();
                string ca = ex.Message + "\n" + ex.StackTrace;
            }
            // Returns either the callback's response or the empty default. The tap handler then
            // opens the terms page with its TermsandConditions.
            return sitecoreResponse;
        }

        /// <summary>
        /// Opens the terms content modally in the EULA page. The two empty strings are passed as
        /// they are, and the title comes from the SMS terms title key.
        /// </summary>
        private async Task DisplayFiles(string source)
        {
            await Navigation.PushModalAsync(new EULAPage(source, "", "", Internationalization.Translate(SMSTERMSDocumentPageTitle)), true);
        }
        #endregion

        /// <summary>
        /// All validators run first, so every field shows its error state. The second pass then
        /// stops at the first field in error, and the method returns true only when none is found.
        /// </summary>
        public bool Validate()
        {
            ProviderFirstName.Validate();
            ProviderLastName.Validate();
            ProviderEmail.Validate();
            ProviderPhoneNumber.Validate();

            // The "Other" free-text field is validated only when a license is picked and its
            // description equals the translated "Other" text.
            LicenseType.Validate();
            if (LicenseType.Value != null && LicenseType.Description == Internationalization.Translate(OtherText))
                OtherLicenseField.Validate();
            // The NPI field is optional. An empty value clears the error instead of validating,
            // while a null value leaves the earlier error state unchanged.
            if (LicenseNPI.Value != null)
            {
                if (LicenseNPI.Value != string.Empty)
                    LicenseNPI.Validate();
                else
                    LicenseNPI.inError = false;

            }

            // Unchecked: the mobile number is a separate field and goes through full validation.
            if (!SMSVerificationRadioButton.LabeledRadioButton.Value)
            {
                ProviderMobilePhoneNumber.Validate();
            }
            else
            {
                // With SMS checked there is no separate mobile field to validate. The only check
                // is this length cap on the main number.
                if (ProviderPhoneNumber.Value.Length > 16)
                    ProviderPhoneNumber.inError = true;
            }
            // FacilityAddress2 is not validated here, so it may be left empty.
            FacilityName.Validate();
            FacilityType.Validate();
            FacilityAddress1.Validate();
            FacilityZIP.Validate();
            // This must run after FacilityZIP.Validate. It only adds the "no city found" error
            // when the format check passed, so it does not hide the format error.
            DoesFacilityZIPExists();
            // The city picker must hold a value, which means a ZIP lookup result was chosen or
            // filled in automatically.
            FacilityCity.Validate();
            Password.Validate();
            PasswordConfirm.Validate();

            // On a mismatch both fields are marked in error and ClearPage empties them. The user
            // has to type both again.
            if (Password.Value != PasswordConfirm.Value)
            {
                // Both are flagged even if each one passed its own validator, so the scroll pass
                // stops at Password.
                Password.inError = true;
                PasswordConfirm.inError = true;
                ClearPage();
            }

            // Fields are checked in on-screen order, so the page scrolls to the topmost error and
            // reports only that one.
            if (ScrollIfError(ProviderFirstName))
                return false;
            if (ScrollIfError(ProviderLastName))
                return false;
            if (ScrollIfError(ProviderEmail))
                return false;
            if (ScrollIfError(ProviderPhoneNumber))
                return false;
            // The mobile field only blocks submission while the SMS option is unchecked, matching
            // the first pass.
            if (!SMSVerificationRadioButton.LabeledRadioButton.Value && ScrollIfError(ProviderMobilePhoneNumber))
                return false;
            if (ScrollIfError(LicenseType))
                return false;
            // The free-text license only blocks submission while it is shown, which matches the
            // picker selection handler.
            if (LicenseType.Description == Internationalization.Translate(OtherText))
                if (OtherLicenseField.IsVisible)
                    if (ScrollIfError(OtherLicenseField))
                        return false;
            // An empty NPI had its error cleared above, so it passes here.
            if (ScrollIfError(LicenseNPI))
                return false;
            if (ScrollIfError(FacilityName))
                return false;
            if (ScrollIfError(FacilityType))
                return false;
            if (ScrollIfError(FacilityAddress1))
                return false;
            if (ScrollIfError(FacilityZIP))
                return false;
            if (ScrollIfError(FacilityCity))
                return false;
            if (ScrollIfError(Password))
                return false;
            if (ScrollIfError(PasswordConfirm))
                return false;

            // Every checked field passed; OnSubmitEvent builds and sends the Provider.
            return true;
        }

        /// <summary>
        /// Passwords are always cleared in addition to the base page reset.
        /// </summary>
        public override void ClearPage()
        {
            // The base reset runs first, then both password fields are emptied.
            base.ClearPage();

            Password.Value = string.Empty;
            PasswordConfirm.Value = string.Empty;
        }

        #region Validation and Pickers Population

        /// <summary>
        /// Marks the ZIP as being in error when the last lookup found no city. Format errors take
        /// priority.
        /// </summary>
        private void DoesFacilityZIPExists()
        {
            // Example: "1234" fails the format check and keeps that error, while a well-formed ZIP
            // with no city match is flagged here.
            if (!FacilityZIP.inError)
                FacilityZIP.inError = !FacilityZIPExists;
        }

        /// <summary>
        /// Set only by OnZIPChanged from the latest lookup result.
        /// </summary>
        bool FacilityZIPExists = false;

        /// <summary>
        /// Runs on every ZIP text change. The "exists" flag is reset first, so a ZIP counts as
        /// valid only after a lookup for the current text returns results. Until a full entry is
        /// made, the city is blanked and no lookup is made.
        /// </summary>
        public async void OnZIPChanged(object sender, EventArgs e)
        {
            FacilityZIPExists = false;

            // Returning here also leaves the earlier city options in the picker until a full ZIP
            // is entered.
            if (!FacilityZIP.inEntered)
            {
                FacilityCity.Value = "";
                return;
            }

            // Old options are removed before the request, so cities from a previous ZIP cannot be
            // chosen while it runs.
            FacilityCity.ClearPickerOptions();

            ProviderServices WS = new ProviderServices();
            // The ZIP is captured before the await. If the text changed while the lookup ran, the
            // stale results are dropped and the newer call's results count. Example: the user
            // types 12345, then edits to 12346 before the first response arrives; the first
            // response is discarded.
            string requestedZIP = FacilityZIP.Value;
            var results = await WS.GetCities(requestedZIP, AppSettings.Country);
            if (requestedZIP != FacilityZIP.Value)
                return;


            // One or more results means the ZIP exists. DoesFacilityZIPExists reads this flag in
            // Validate.
            FacilityZIPExists = (results.Count > 0);

            if (FacilityZIPExists)
            {
                // Options are built from the postal code results, whatever their count.
                FacilityCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(results));

                // A single match is chosen for the user in "City, ST" form, which is the format
                // submit later splits. Several matches leave the choice to the picker.
                if (results.Count == 1)
                {
                    // With several results the value is not set, and the picker stays empty until
                    // the user picks.
                    FacilityCity.Value = results[0].CityName + ", " + results[0].StateCode;
                }
            }
        }

        /// <summary>
        /// Loads all picker lists in one call by passing a comma-separated list of types. Each list
        /// is sorted by LookupSort, and an empty result leaves that picker unset. The SITECORE
        /// items are kept for the SMS terms link, and the password request methods are cached as
        /// JSON in settings.
        /// </summary>
        public async void Populate()
        {
            // Populate is async void. Its exceptions are not caught here, and the constructor does
            // not wait for it.
            ProviderServices ProviderServices = new ProviderServices();
            // One request covers all four lookup types. The types are then split apart from the
            // combined list.
            List<LookupItem> items = await ProviderServices.GetLookupsByType("LICENSE_TYPE,COMPANY_TYPE,PASSWORD_REQUEST_METHOD,SITECORE");
            List<LookupItem> licenseTypeItems = new List<LookupItem>();
            List<LookupItem> facilityTypeItems = new List<LookupItem>();
            List<LookupItem> passwordTypeItems = new List<LookupItem>();
            // This is set to an empty list before the await returns. A tap on the terms link
            // before loading ends then finds no SMS_TERMS item, and that exception is swallowed.
            siteCoreLookupTypes = new List<LookupItem>();

            // An empty result leaves all four lists empty, so no picker options are set and the
            // stored lookups stay as they were.
            if (items.Count > 0)
            {
                // Type names are upper-cased before comparison, so a lookup type in any letter
                // case still matches.
                licenseTypeItems = items.Where(item => item.LookupType.ToUpper() == "LICENSE_TYPE").OrderBy(x => x.LookupSort).ToList();
                facilityTypeItems = items.Where(item => item.LookupType.ToUpper() == "COMPANY_TYPE").OrderBy(x => x.LookupSort).ToList();
                passwordTypeItems = items.Where(item => item.LookupType.ToUpper() == "PASSWORD_REQUEST_METHOD").OrderBy(x => x.LookupSort).ToList();
                siteCoreLookupTypes = items.Where(item => item.LookupType.ToUpper() == "SITECORE").OrderBy(x => x.LookupSort).ToList();
            }

            if (licenseTypeItems.Count > 0)
            {
                // Options are set before inTriggerInit, so the picker's init runs with the new
                // list.
                LicenseType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(licenseTypeItems));
                LicenseType.inTriggerInit = true;
            }
            if (facilityTypeItems.Count > 0)
            {
                FacilityType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(facilityTypeItems));
                FacilityType.inTriggerInit = true;
            }

            // The password request methods are saved as JSON only when some were returned, so a
            // previous value survives an empty result.
            if (passwordTypeItems.Count > 0)
                AppSettings.LocalLookups = JsonConvert.SerializeObject(passwordTypeItems);

        }
        #endregion

        #region Register and UnRegister

        /// <summary>
        /// Attaches each control's own handlers and this page's handlers. UnRegisterEvents detaches
        /// them.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            // Null checks allow this to run before the constructor has built every control.
            if (ProviderFirstName != null)
            {
                ProviderFirstName.RegisterEvents();
                // Every entry and picker reports accessory taps (prev, next, done) to the base
                // OnAccessoryClickedEvent, which moves focus through EntriesList.
                ProviderFirstName.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (ProviderLastName != null)
            {
                ProviderLastName.RegisterEvents();
                ProviderLastName.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (ProviderEmail != null)
            {
                ProviderEmail.RegisterEvents();
                ProviderEmail.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (ProviderPhoneNumber != null)
            {
                ProviderPhoneNumber.RegisterEvents();
                ProviderPhoneNumber.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }
            if (FacilityName != null)
            {
                FacilityName.RegisterEvents();
                FacilityName.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }
            if (FacilityZIP != null)
            {
                FacilityZIP.RegisterEvents();
                FacilityZIP.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
                // Only the ZIP field drives a network lookup on text change.
                FacilityZIP.TextChanged += OnZIPChanged;
            }

            if (FacilityType != null)
            {
                FacilityType.RegisterEvents();
                FacilityType.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (OtherLicenseField != null)
            {
                OtherLicenseField.RegisterEvents();
                OtherLicenseField.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (FacilityAddress1 != null)
            {
                FacilityAddress1.RegisterEvents();
                FacilityAddress1.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }
            if (FacilityAddress2 != null)
            {
                FacilityAddress2.RegisterEvents();
                FacilityAddress2.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }
            if (FacilityCity != null)
            {
                FacilityCity.RegisterEvents();
                FacilityCity.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }
            if (LicenseType != null)
            {
                LicenseType.RegisterEvents();
                LicenseType.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
                // Only LicenseType reacts to selection changes, to show or hide the "Other"
                // free-text field.
                LicenseType.PickerSelectedIndexChanged += this.CustomPicker_PickerSelectedIndexChanged;
            }


            if (LicenseNPI != null)
            {
                LicenseNPI.RegisterEvents();
                LicenseNPI.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }
            if (Password != null)
            {
                Password.RegisterEvents();
                Password.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (PasswordConfirm != null)
            {
                PasswordConfirm.RegisterEvents();
                PasswordConfirm.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (CustomerSupportHelp != null)
            {
                // The support button registers its own events; the page adds no handler to it.
                CustomerSupportHelp.RegisterEvents();
            }


            if (Submit != null)
            {
                // Submit is the only way OnSubmitEvent is reached in the shown code.
                Submit.Clicked += OnSubmitEvent;
            }

            if (SMSVerificationRadioButton != null)
            {
                SMSVerificationRadioButton.RegisterEvents();
                // Toggling the SMS option switches which phone fields are shown.
                SMSVerificationRadioButton.SelectionChanged += this.OnSMSVerificationSelectionChanged;
            }

            if (ProviderMobilePhoneNumber != null)
            {
                ProviderMobilePhoneNumber.RegisterEvents();
                ProviderMobilePhoneNumber.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }
        }
        /// <summary>
        /// A checked SMS option means the main number is also the mobile. The separate mobile field
        /// is hidden, and the main number's input limit is tightened to 10.
        /// </summary>
        private void OnSMSVerificationSelectionChanged(object sender, EventArgs e)
        {
            // Reads the single option's checked state, the same flag Validate and OnSubmitEvent
            // read.
            if (SMSVerificationRadioButton.LabeledRadioButton.Value)
            {
                ProviderMobilePhoneNumber.IsVisible = false;
                // The main number's limit becomes 10, the same as the mobile field it now stands
                // in for.
                ProviderPhoneNumber.inputLimit = 10;

            }
            else
            {
                // Unchecked: the mobile field is shown again.
                ProviderMobilePhoneNumber.IsVisible = true;
            }
        }

        /// <summary>
        /// Shows the free-text license field only while "Other" is selected, matching by translated
        /// text.
        /// </summary>
        private void CustomPicker_PickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // The empty check keeps the field hidden while nothing is picked.
            if (!string.IsNullOrEmpty(LicenseType.Description) && LicenseType.Description == Internationalization.Translate(OtherText))
            {
                OtherLicenseField.IsVisible = true;
            }
            else
            {
                OtherLicenseField.IsVisible = false;
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents so that handlers are not attached twice when the page appears
        /// again.
        /// </summary>
        public override void UnRegisterEvents()
        {
            // The base class detaches its own handlers first.
            base.UnRegisterEvents();

            if (ProviderFirstName != null)
            {
                ProviderFirstName.UnRegisterEvents();
                ProviderFirstName.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (ProviderLastName != null)
            {
                ProviderLastName.UnRegisterEvents();
                ProviderLastName.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (ProviderEmail != null)
            {
                ProviderEmail.UnRegisterEvents();
                ProviderEmail.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (ProviderPhoneNumber != null)
            {
                ProviderPhoneNumber.UnRegisterEvents();
                ProviderPhoneNumber.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (FacilityName != null)
            {
                FacilityName.UnRegisterEvents();
                FacilityName.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }
            if (FacilityZIP != null)
            {
                FacilityZIP.UnRegisterEvents();
                FacilityZIP.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
                // Detaching the ZIP handler stops city lookups while the page is not registered.
                FacilityZIP.TextChanged -= OnZIPChanged;
            }

            if (FacilityType != null)
            {
                FacilityType.UnRegisterEvents();
                FacilityType.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }
            if (FacilityAddress1 != null)
            {
                FacilityAddress1.UnRegisterEvents();
                FacilityAddress1.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }
            if (FacilityAddress2 != null)
            {
                FacilityAddress2.UnRegisterEvents();
                FacilityAddress2.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }
            if (FacilityCity != null)
            {
                FacilityCity.UnRegisterEvents();
                FacilityCity.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (LicenseType != null)
            {
                LicenseType.UnRegisterEvents();
                LicenseType.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (OtherLicenseField != null)
            {
                OtherLicenseField.UnRegisterEvents();
                OtherLicenseField.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }


            if (LicenseNPI != null)
            {
                LicenseNPI.UnRegisterEvents();
                LicenseNPI.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }
            if (Password != null)
            {
                Password.UnRegisterEvents();
                Password.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (PasswordConfirm != null)
            {
                PasswordConfirm.UnRegisterEvents();
                PasswordConfirm.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (CustomerSupportHelp != null)
            {
                CustomerSupportHelp.UnRegisterEvents();
            }


            if (Submit != null)
            {
                // Detaches the submit handler so a re-registration does not submit twice.
                Submit.Clicked -= OnSubmitEvent;
            }

            if (SMSVerificationRadioButton != null)
            {
                SMSVerificationRadioButton.UnRegisterEvents();
                // The SMS option is detached along with its own internal handlers.
                SMSVerificationRadioButton.SelectionChanged -= this.OnSMSVerificationSelectionChanged;
            }

        }
        #endregion
        #endregion
    }
}
