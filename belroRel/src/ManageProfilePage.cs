/*
 * Shows and saves a user's profile: provider details, facility, default prescriber and an optional
 * password change. The constructor builds every control, then calls Setlayout and Populate.
 * Populate fills the fields from App.SessionState and starts a ZIP-to-city lookup in OnZIPChanged.
 * While Populating is set, that lookup can restore the saved city when a ZIP maps to several
 * cities. On submit, Validate marks field errors and stops at the first one in on-screen order.
 * OnSubmitEvent then copies the fields into profile and sends it through
 * ProviderServices.ManageProfile with four callbacks. On success they write facility and
 * prescriber values to App.SessionState.LocalSettings and to AppSettings, and on iOS the
 * AppSettings copies are encrypted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using beldeLin.Controls;

using beldeLin.Utilities.AppSettings;
using beldeLin.Languages;

using static beldeLin.Styles.IonStyles;
using beldeLin.Styles;
using static beldeLin.Controls.Validators;
using belroRel.WebServices;
using beldeLin.Controls.iOnHealingDataEntities;

using beldeLin.Helpers.PasswordStorage;

namespace belroRel {
	public class ManageProfilePage : iOnHEALINGBasePage {
		/// <summary>
		/// Lookup keys, passed as-is to Internationalization.Translate or to a control constructor
		/// rather than holding display text themselves.
		/// </summary>
		static string ProfileTitle = "ProfileTitle";
		static string ProfileBackTitle = "ProfileBackTitle";
		static string ProfileRightTitle = "ProfileRightTitle";
		/// <summary>
		/// Info banner at the top of the page, built from ProfileHeader and an image file name.
		/// </summary>
		beldeLin.Controls.InfoHeader Header;

		static string ProfileHeader = "ProfileHeader";

		/// <summary>
		/// Provider block: name, read-only email, phone, license type with its free-text "other"
		/// field, and NPI.
		/// </summary>
		beldeLin.Controls.Header ProviderHeader;
		beldeLin.Controls.TextEntryField ProviderFirstName;
		beldeLin.Controls.TextEntryField ProviderLastName;
		beldeLin.Controls.TextEntryField ProviderEmail;
		beldeLin.Controls.TextEntryField ProviderPhoneNumber;
		beldeLin.Controls.TextPickerField LicenseType;
		beldeLin.Controls.TextEntryField OtherLicenseField;
		beldeLin.Controls.TextEntryField LicenseNPI;

		static string ProfileProviderHeader = "ProfileProviderHeader";
		static string ProfileProviderLastName = "ProfileProviderLastName";
		static string ProfileProviderFirstName = "ProfileProviderFirstName";
		static string ProfileProviderEmail = "ProfileProviderEmail";
		static string ProfileProviderPhoneNumber = "ProfileProviderPhoneNumber";
		static string ProfileLicenseType = "ProfileLicenseType";
		static string ProfileLicenseNPI = "ProfileLicenseNPI";
		static string SubmitErrorValidationDisposable = "SubmitErrorValidationDisposable";

		/// <summary>
		/// Facility block. FacilityCity's choices come from the ZIP lookup rather than from fixed
		/// lookups.
		/// </summary>
		beldeLin.Controls.Header FacilityHeader;
		beldeLin.Controls.TextEntryField FacilityName;
		beldeLin.Controls.TextPickerField FacilityType;
		beldeLin.Controls.TextEntryField FacilityAddress1;
		beldeLin.Controls.TextEntryField FacilityAddress2;
		beldeLin.Controls.TextEntryField FacilityZIP;
		beldeLin.Controls.TextPickerField FacilityCity;

		static string ProfileFacilityHeader = "ProfileFacilityHeader";
		static string ProfileFacilityName = "ProfileFacilityName";
		static string ProfileFacilityType = "ProfileFacilityType";
		static string ProfileFacilityAddress1 = "ProfileFacilityAddress1";
		static string ProfileFacilityAddress2 = "ProfileFacilityAddress2";
		static string ProfileFacilityZIP = "ProfileFacilityZIP";
		static string ProfileFacilityCity = "ProfileFacilityCity";

		/// <summary>
		/// Default prescriber block. PrescriberSameAsAbove copies the provider's name and email
		/// into it.
		/// </summary>
		beldeLin.Controls.Header PrescriberHeader;
		beldeLin.Controls.LabeledSwitch PrescriberSameAsAbove;
		beldeLin.Controls.TextEntryField PrescriberFirstName;
		beldeLin.Controls.TextEntryField PrescriberLastName;
		beldeLin.Controls.TextEntryField PrescriberNPI;
		beldeLin.Controls.TextEntryField PrescriberEmail;
		static string ProfileDefaultPrescriberHeader = "ProfileDefaultPrescriberHeader";
		static string ProfileDefaultPrescriberSameAsAbove = "ProfileDefaultPrescriberSameAsAbove";
		static string ProfileDefaultPrescriberFirstName = "ProfileDefaultPrescriberFirstName";
		static string ProfileDefaultPrescriberLastName = "ProfileDefaultPrescriberLastName";
		static string ProfileDefaultPrescriberNPI = "ProfileDefaultPrescriberNPI";
		static string ProfileDefaultPrescriberEmail = "ProfileDefaultPrescriberEmail";

		/// <summary>
		/// Password-change block; all three entries stay optional unless one of them is filled in.
		/// </summary>
		beldeLin.Controls.Header PasswordHeader;

		beldeLin.Controls.TextEntryField CurrentPassword;
		beldeLin.Controls.TextEntryField Password;
		beldeLin.Controls.TextEntryField PasswordConfirm;
		beldeLin.Controls.Header PasswordHelp;

		static string ProfilePasswordHeader = "ProfilePasswordHeader";
		static string ProfileCurrentPassword = "ProfileCurrentPassword";
		static string ProfileNewPassword = "ProfileNewPassword";
		static string ProfileNewPasswordConfirm = "ProfileNewPasswordConfirm";
		static string PasswordNote = "PasswordNote";
		beldeLin.Controls.PhoneButton CustomerSupportHelp;

		beldeLin.Controls.Header hCopyRight;
		beldeLin.Controls.Header hCopyRightVersion;
		public const string CopyRight = "CopyRight";

		static string ProfileSave = "ProfileSave";
		/// <summary>
		/// Submit button; OnSubmitEvent is attached to its Clicked event in RegisterEvents.
		/// </summary>
		Button Submit;

		static string ProfileSaveSuccess = "ProfileSaveSuccess";
		static string ProfileSaveError = "ProfileSaveError";
		static string ProfileErrorTitle = "ProfileErrorTitle";
		/// <summary>
		/// Key whose translation is compared with LicenseType.Description to detect the "other"
		/// license choice. The comparison uses translated text, so it follows the current language.
		/// </summary>
		static string OtherText = "OtherText";

		/// <summary>
		/// Starts as an empty Profile. Populate replaces it with App.SessionState.Profile, and
		/// OnSubmitEvent writes the edited values into it before sending.
		/// </summary>
		Profile profile = new Profile();

		/// <summary>
		/// True only after the latest ZIP lookup returned at least one city. OnZIPChanged clears it
		/// at the start of every change, so the ZIP counts as unknown while a lookup is pending;
		/// DoesFacilityZIPExists turns false into a FacilityZIP error.
		/// </summary>
		bool FacilityZIPExists;
		/// <summary>
		/// Set by Populate and cleared only in OnZIPChanged's several-cities branch; while true,
		/// that branch may restore the city saved in LocalSettings.
		/// </summary>
		bool Populating;
		public ManageProfilePage() {
			// ThemeColor is set first because almost every control below copies it into its
			// accessory or theme color.
			ThemeColor = beldeLin.Styles.IonColors.ProfileThemeBackgroundColor;

			// page title
			Title = Internationalization.Translate(ProfileTitle);
			// Sets the title shown on the back button of pages pushed on top of this one.
			NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(ProfileBackTitle));

			Header = new beldeLin.Controls.InfoHeader(ProfileHeader, "InformationHelp.png");

			ProviderHeader = new beldeLin.Controls.Header(ProfileProviderHeader, true, LabelTypeStyle.OverLineLable, LabelTypeViewStyle.Underlined);

			// First field of the entry chain, so the Prev accessory is off. Names are capped at 25
			// characters.
			ProviderFirstName = new TextEntryField(ProfileProviderFirstName, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Text, withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor };
			ProviderLastName = new TextEntryField(ProfileProviderLastName, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, KeyboardAccesoryThemeColor = ThemeColor };
			// Disabled, so the user cannot edit the email, but its value is still sent as
			// profile.EmailAddress on submit.
			ProviderEmail = new TextEntryField(ProfileProviderEmail, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Email, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 40, KeyboardAccesoryThemeColor = ThemeColor, IsEnabled = false }; ;
			// Phone entry with an extension, validated by the Phone validator using the country
			// and language from AppSettings.
			ProviderPhoneNumber = new TextEntryField(ProfileProviderPhoneNumber, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Telephone, withPrev = true, withNext = true, withDone = true, withExtension = true, withPlaceHolder = true, returnKey = ReturnKey.Next, InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language }, Validator = ValidatorType.Phone, KeyboardAccesoryThemeColor = ThemeColor };

			// Called after the object initializer, once Validator and InLocalization are already
			// assigned; the NPI, ZIP and password fields below follow the same order.
			ProviderPhoneNumber.SetValidationOptions();

			LicenseType = new TextPickerField(ProfileLicenseType, PickerFieldTypeStyle.LeftLableLong, PickerFieldTypeStyle.FullFieldEntry, PickerFieldTypeViewStyle.Unredered, true) { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor=ThemeColor };
			// Free-text license field built with the same key as LicenseType. It starts hidden and
			// is shown by CustomPicker_PickerSelectedIndexChanged or Populate when the "other"
			// entry is picked.
			OtherLicenseField = new TextEntryField(ProfileLicenseType, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, IsVisible = false, inputLimit = 25, KeyboardAccesoryThemeColor = ThemeColor };
			// Provider NPI, validated by the NPI validator; Validate checks it only when it is
			// non-empty.
			LicenseNPI = new TextEntryField(ProfileLicenseNPI, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language }, Validator = ValidatorType.NPI, KeyboardAccesoryThemeColor=ThemeColor,IsVisible=false};

			LicenseNPI.SetValidationOptions();

			FacilityHeader = new beldeLin.Controls.Header(ProfileFacilityHeader, true, LabelTypeStyle.OverLineLable, LabelTypeViewStyle.Underlined);
			FacilityName = new TextEntryField(ProfileFacilityName, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 45, HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor };
			FacilityType = new TextPickerField(ProfileFacilityType, PickerFieldTypeStyle.LeftLableLong, PickerFieldTypeStyle.FullFieldEntry, PickerFieldTypeViewStyle.Unredered, true) { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor }; ;
			FacilityAddress1 = new TextEntryField(ProfileFacilityAddress1, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, KeyboardAccesoryThemeColor = ThemeColor };
			FacilityAddress2 = new TextEntryField(ProfileFacilityAddress2, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, KeyboardAccesoryThemeColor = ThemeColor };
			// ZIP entry. Its text changes drive OnZIPChanged, which loads the matching cities into
			// FacilityCity.
			FacilityZIP = new TextEntryField(ProfileFacilityZIP, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language }, Validator = ValidatorType.ZIPCode, KeyboardAccesoryThemeColor = ThemeColor };
			FacilityZIP.SetValidationOptions();

			// City picker whose values have the form "City, ST". Next is off because it ends the
			// facility block.
			FacilityCity = new TextPickerField(ProfileFacilityCity, PickerFieldTypeStyle.LeftLableLong, PickerFieldTypeStyle.FullFieldEntry, PickerFieldTypeViewStyle.Unredered, true) { withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor };
			PrescriberHeader = new beldeLin.Controls.Header(ProfileDefaultPrescriberHeader, true, LabelTypeStyle.OverLineLable, LabelTypeViewStyle.Underlined);

			// Toggle that, when on, copies the provider's first name, last name and email into the
			// prescriber fields (see OnSwitchValueChanged).
			PrescriberSameAsAbove = new LabeledSwitch(ProfileDefaultPrescriberSameAsAbove, SwitchLabelTypeStyle.LeftLableOnly, SwitchLabelTypeStyle.LeftLableFieldNoOuterFrame, SwitchLabelTypeStyle.FullContent) { SetThemeColor = ThemeColor,HiddenTopSeparator=true };

			PrescriberFirstName = new TextEntryField(ProfileDefaultPrescriberFirstName, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Text, withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, KeyboardAccesoryThemeColor = ThemeColor };
			PrescriberLastName = new TextEntryField(ProfileDefaultPrescriberLastName, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, KeyboardAccesoryThemeColor = ThemeColor };
			// Prescriber NPI. When it is filled in, Validate also requires the prescriber's first
			// and last names.
			PrescriberNPI = new TextEntryField(ProfileDefaultPrescriberNPI, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language }, Validator = ValidatorType.NPI, KeyboardAccesoryThemeColor = ThemeColor };
			PrescriberNPI.SetValidationOptions();

			// Last prescriber entry, so its return key is Default rather than Next.
			PrescriberEmail = new TextEntryField(ProfileDefaultPrescriberEmail, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { Keyboard = Keyboard.Email, withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Default, inputLimit = 40, KeyboardAccesoryThemeColor = ThemeColor };

			PasswordHeader = new beldeLin.Controls.Header(ProfilePasswordHeader, true, LabelTypeStyle.OverLineLable, LabelTypeViewStyle.Underlined);

			// Input length is capped by Validators.GetPasswordEntryLimit for the current country;
			// no Validator type is set on this field.
			CurrentPassword = new TextEntryField(ProfileCurrentPassword, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { IsPassword = true, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = Validators.GetPasswordEntryLimit(AppSettings.Country), HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor };
			CurrentPassword.SetValidationOptions();

			// Both new-password fields use the PasswordMatch validator. Validate also compares
			// their values directly and clears all three password fields on a mismatch.
			Password = new TextEntryField(ProfileNewPassword, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { IsPassword = true, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, Validator = ValidatorType.PasswordMatch, KeyboardAccesoryThemeColor = ThemeColor };

			Password.SetValidationOptions();

			PasswordConfirm = new TextEntryField(ProfileNewPasswordConfirm, EntryFieldTypeStyle.LeftLable, EntryFieldTypeStyle.FullFieldEntryEditable, EntryFieldTypeViewStyle.NoButton, withCaption: true, withAccessory: false) { IsPassword = true, withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Default, Validator = ValidatorType.PasswordMatch, KeyboardAccesoryThemeColor = ThemeColor };

			PasswordConfirm.SetValidationOptions();

			// Password rules note, shown as a paragraph of red text in a frame under the password
			// block.
			PasswordHelp = new beldeLin.Controls.Header(PasswordNote, true, LabelTypeStyle.Paragraph, LabelTypeViewStyle.RedTextInFrame);

			// Customer-support phone button built from three translation keys; its own events are
			// wired in RegisterEvents.
			CustomerSupportHelp = new PhoneButton("CustomerSupport", "CustomerSupportPhoneNumberText", "CustomerSupportPhoneNumber") { StyleId = "CustomerSupport",AutomationId= "CustomerSupport",SetThemeColor=ThemeColor };

			Submit = new Button { StyleId = ProfileSave, AutomationId = ProfileSave, Text = Internationalization.Translate(ProfileSave), Style = ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };

			// Populate has no await of its own, so it runs to the end inside the constructor; only
			// the city lookup it starts through OnZIPChanged finishes later.
			Setlayout();
			Populate();
		}


		/// <summary>
		/// The tablet layout adds nothing beyond the base page.
		/// </summary>
		public override void SetTabletLayout() { base.SetTabletLayout(); }

		/// <summary>
		/// Builds the phone layout: a scrolling column of framed field groups, with the Submit
		/// button and footer kept outside the scroll view.
		/// </summary>
		public override void SetPhoneLayout() {
			base.SetPhoneLayout();
			// Entries are added in the same top-to-bottom order as the frames below, before
			// AssignTagId runs. The disabled ProviderEmail is left out.
			EntriesList.Add(ProviderFirstName);
			EntriesList.Add(ProviderLastName);
			EntriesList.Add(ProviderPhoneNumber);
			EntriesList.Add(LicenseType);
			EntriesList.Add(OtherLicenseField);
			EntriesList.Add(LicenseNPI);
			EntriesList.Add(FacilityName);
			EntriesList.Add(FacilityType);
			EntriesList.Add(FacilityAddress1);
			EntriesList.Add(FacilityAddress2);
			EntriesList.Add(FacilityZIP);
			EntriesList.Add(FacilityCity);
			EntriesList.Add(PrescriberFirstName);
			EntriesList.Add(PrescriberLastName);
			EntriesList.Add(PrescriberNPI);
			EntriesList.Add(PrescriberEmail);
			EntriesList.Add(CurrentPassword);
			EntriesList.Add(Password);
			EntriesList.Add(PasswordConfirm);
			AssignTagId();
			StackLayout sMainLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };

			// A 10-unit spacer above the info banner.
			sMainLayout.Children.Add(new ContentView() { HeightRequest = 10 });

			// The info banner gets its own frame, painted in the theme color.
			sMainLayout.Children.Add(new ContentFrame(new List<View> {
					Header
				}) {
				SetBackgroundColor = ThemeColor
			}
			);
			sMainLayout.Children.Add(ProviderHeader);
			sMainLayout.Children.Add(new ContentFrame(new List<View>
			{
				ProviderFirstName,
				ProviderLastName,
				ProviderEmail,
				ProviderPhoneNumber,
				LicenseType,OtherLicenseField,LicenseNPI
			}));
			sMainLayout.Children.Add(FacilityHeader);
			sMainLayout.Children.Add(new ContentFrame(new List<View>
			{
				FacilityName,
				FacilityType,
				FacilityAddress1,FacilityAddress2,
				FacilityZIP,
				FacilityCity
			}));
			sMainLayout.Children.Add(PrescriberHeader);
			sMainLayout.Children.Add(new ContentFrame(new List<View>
			{
				PrescriberSameAsAbove,
				PrescriberFirstName,
				PrescriberLastName,PrescriberNPI,PrescriberEmail
			}));
			sMainLayout.Children.Add(PasswordHeader);
			sMainLayout.Children.Add(new ContentFrame(new List<View>
			{
				CurrentPassword,
				Password,
				PasswordConfirm
			}));
			sMainLayout.Children.Add(PasswordHelp);
			sMainLayout.Children.Add(CustomerSupportHelp);

			// Two 30-unit spacers leave room at the end of the scrolled content.
			sMainLayout.Children.Add(new ContentView { HeightRequest = 30 });
			sMainLayout.Children.Add(new ContentView { HeightRequest = 30 });
			// The scroll view is stored in the inherited scrollView field rather than a local.
			scrollView = new CustomScrollView() { Content = sMainLayout };

			StackLayout sPageMain = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand };
			sPageMain.Children.Add(scrollView);
			// An expanding empty view between the scroll view and Submit pushes the button to the
			// bottom when the content is short.
			sPageMain.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });
			sPageMain.Children.Add(Submit);

			// Footer view added under the button, supplied by SetiPhoneXFooter.
			sPageMain.Children.Add(SetiPhoneXFooter());
			Content = sPageMain;
		}

		#region Events
		/// <summary>
		/// Async void button handler. Nothing is sent unless Validate passes; otherwise a
		/// validation alert is shown. The four commands passed to ManageProfile handle, in order: a
		/// returned Profile, a plain error, an HttpResponseMessage and a string message. Every path
		/// calls WaitDismiss to close the wait indicator opened here.
		/// </summary>
		public async void OnSubmitEvent(object sender, EventArgs e) {
			if (Validate()) {
				WaitShow("PleaseWait");
				profile.FirstName = ProviderFirstName.Value;
				profile.LastName = ProviderLastName.Value;
				profile.EmailAddress = ProviderEmail.Value;
				profile.PhoneNo = ProviderPhoneNumber.Value;

				// LicenseType.Value holds the lookup id as text (Populate sets it from
				// profile.LicenseType.ToString()), so it is converted back to an int here.
				profile.LicenseType = Convert.ToInt32(LicenseType.Value);
				// Picking the translated "other" entry sends the free text typed in
				// OtherLicenseField; any other pick sends the picker's description.
				profile.AdditionalLicenseTypeOrJobRole = LicenseType.Description == Internationalization.Translate(OtherText) ? OtherLicenseField.Value : LicenseType.Description;

				profile.ProviderNPI = LicenseNPI.Value;
				profile.CompanyAddressLine1 = FacilityAddress1.Value;
				profile.CompanyAddressLine2 = FacilityAddress2.Value;
				// FacilityCity values look like "Springfield, IL". Splitting at the comma and
				// trimming gives CompanyCity "Springfield" and CompanyStateCode "IL".
				profile.CompanyCity = FacilityCity.Value.Split(',')[0].Trim();
				profile.CompanyStateCode = FacilityCity.Value.Split(',')[1].Trim();
				profile.CompanyZIP = FacilityZIP.Value;




				// Blank or whitespace passwords are sent as null. The new password is read from
				// PasswordConfirm, which Validate has already compared with Password.
				string password = string.IsNullOrWhiteSpace(CurrentPassword.Value) ? null : CurrentPassword.Value;
				string newPassword = string.IsNullOrWhiteSpace(PasswordConfirm.Value) ? null : PasswordConfirm.Value;


				ProviderServices services = new ProviderServices();
				// The facility name, ZIP and type are passed as separate arguments alongside the
				// profile.
				await services.ManageProfile(App.SessionState.Session, profile, password, newPassword, FacilityName.Value, FacilityZIP.Value, FacilityType.Value,
					new Command<Profile>(async (serverProfile) => {
						await WaitDismiss();
						// The Profile returned by the server replaces the session copy.
						App.SessionState.Profile = serverProfile;

						// Facility and prescriber values are written to AppSettings in plain form
						// first. The LocalSettings copies below are taken from them before any iOS
						// encryption, so LocalSettings keeps plain text.
						AppSettings.FacilityName = FacilityName.Value;
						AppSettings.FacilityAddress1 = FacilityAddress1.Value;
						AppSettings.FacilityAddress2 = FacilityAddress2.Value;
						AppSettings.FacilityZipCode = FacilityZIP.Value;
						AppSettings.FacilityCity = FacilityCity.Value.Split(',')[0].Trim();
						AppSettings.FacilityState = FacilityCity.Value.Split(',')[1].Trim();

						// The switch state is kept in AppSettings.IAmPrescriber, which Populate
						// later passes to PrescriberSameAsAbove.SetOff.
						AppSettings.IAmPrescriber = PrescriberSameAsAbove.Value;
						AppSettings.DefaultPhysicianFirstName = PrescriberFirstName.Value;
						AppSettings.DefaultPhysicianLastName = PrescriberLastName.Value;
						AppSettings.DefaultPhysicianNPI = PrescriberNPI.Value;
						AppSettings.DefaultPhysicianEmail = PrescriberEmail.Value;

						App.SessionState.LocalSettings.FacilityName = AppSettings.FacilityName;
						App.SessionState.LocalSettings.FacilityAddress1 = AppSettings.FacilityAddress1;
						App.SessionState.LocalSettings.FacilityAddress2 = AppSettings.FacilityAddress2;
						App.SessionState.LocalSettings.FacilityZipCode = AppSettings.FacilityZipCode;
						App.SessionState.LocalSettings.FacilityCity = AppSettings.FacilityCity;
						App.SessionState.LocalSettings.FacilityState = AppSettings.FacilityState;

						App.SessionState.LocalSettings.DefaultPhysicianFirstName = AppSettings.DefaultPhysicianFirstName;
						App.SessionState.LocalSettings.DefaultPhysicianLastName = AppSettings.DefaultPhysicianLastName;
						App.SessionState.LocalSettings.DefaultPhysicianNPI = AppSettings.DefaultPhysicianNPI;
						App.SessionState.LocalSettings.DefaultPhysicianEmail = AppSettings.DefaultPhysicianEmail;
						// Stores serverProfile.Fingerprint through IPasswordStorage under
						// AppSettings.AppId. AppSettings.haschichenitza is set to true only when
						// that call reports success.
						if (DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(AppSettings.AppId, serverProfile.Fingerprint, App.AppName)) {
							AppSettings.haschichenitza = true;
						}
						// On iOS, a fresh random key and a 16-byte salt are stored through
						// IPasswordStorage under two names built from App.AppName. If either store
						// call returns false, the code throws and falls into the catch below.
						try {
							if (Device.RuntimePlatform == "iOS") {
								string encryptionKey = Crypto.RandomKey();
								byte[] salt = Crypto.CreateSalt(16);
								if (!DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(App.AppName + "itzel", encryptionKey, App.AppName)
									|| !DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(App.AppName + "citlalli", Crypto.FromBytesToString(salt), App.AppName))
									throw new InvalidOperationException();
								// Each AppSettings value is replaced by the string form of its AES
								// encryption with that key and salt. hasmayans is set to true only
								// after all ten succeed.
								AppSettings.FacilityName = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityName, encryptionKey, salt));
								AppSettings.FacilityAddress1 = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityAddress1, encryptionKey, salt));
								AppSettings.FacilityAddress2 = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityAddress2, encryptionKey, salt));
								AppSettings.FacilityZipCode = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityZipCode, encryptionKey, salt));
								AppSettings.FacilityCity = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityCity, encryptionKey, salt));
								AppSettings.FacilityState = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.FacilityState, encryptionKey, salt));
								AppSettings.DefaultPhysicianFirstName = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.DefaultPhysicianFirstName, encryptionKey, salt));
								AppSettings.DefaultPhysicianLastName = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.DefaultPhysicianLastName, encryptionKey, salt));
								AppSettings.DefaultPhysicianNPI = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.DefaultPhysicianNPI, encryptionKey, salt));
								AppSettings.DefaultPhysicianEmail = Crypto.FromBytesToString(Crypto.EncryptAes(AppSettings.DefaultPhysicianEmail, encryptionKey, salt));
								AppSettings.hasmayans = true;
							}
						} catch {
							AppSettings.FacilityName = FacilityName.Value;
							AppSettings.FacilityAddress1 = FacilityAddress1.Value;
							AppSettings.FacilityAddress2 = FacilityAddress2.Value;
							AppSettings.FacilityZipCode = FacilityZIP.Value;
							AppSettings.FacilityCity = FacilityCity.Value.Split(',')[0].Trim();
							AppSettings.FacilityState = FacilityCity.Value.Split(',')[1].Trim();

							AppSettings.DefaultPhysicianFirstName = PrescriberFirstName.Value;
							AppSettings.DefaultPhysicianLastName = PrescriberLastName.Value;
							AppSettings.DefaultPhysicianNPI = PrescriberNPI.Value;
							AppSettings.DefaultPhysicianEmail = PrescriberEmail.Value;
							AppSettings.hasmayans = false;
						}
						// The success alert is shown only after the settings have been written.
						DisplayOKAlert("ThankYou", ProfileSaveSuccess, true, null);
					}), new Command(async (o) => {
						// Plain failure callback. If a new password was typed, haschichenitza is
						// reset to false before the error alert.
						if (!string.IsNullOrWhiteSpace(PasswordConfirm.Value)) {
							AppSettings.haschichenitza = false;
						}
						await WaitDismiss();

						DisplayOKAlert("ErrorMeesageTitle", ProfileSaveError, false, null);
					}),
					new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) => {
						// HTTP-response failure: the same haschichenitza reset, then the response
						// is handed to HandleConnectivityError.
						if (!string.IsNullOrWhiteSpace(PasswordConfirm.Value)) {
							AppSettings.haschichenitza = false;
						}
						await WaitDismiss();
						await HandleConnectivityError(ionrestResponse);
					}),
					new Command<string>(async (strMessage) => {
						// Message failure: the same haschichenitza reset, then the message text is
						// handed to HandleConnectivityError.
						if (!string.IsNullOrWhiteSpace(PasswordConfirm.Value)) {
							AppSettings.haschichenitza = false;
						}
						await WaitDismiss();
						await HandleConnectivityError(strMessage);
					})
				);
			} else {
				DisplayOKAlert("ValidationTitle", SubmitErrorValidationDisposable, false, null);
			}

		}

		/// <summary>
		/// Works in two passes. First each field's Validate is run, or its inError flag is cleared,
		/// following the optional-field rules below. Then ScrollIfError checks the fields in
		/// on-screen order and returns false at the first field in error. FacilityAddress1 and
		/// FacilityAddress2 are never checked.
		/// </summary>
		protected bool Validate() {

			ProviderFirstName.Validate();
			ProviderLastName.Validate();
			ProviderEmail.Validate();
			ProviderPhoneNumber.Validate();

			LicenseType.Validate();
			// The free-text license field is validated only when a license is picked and it is the
			// translated "other" entry.
			if (LicenseType.Value != null) {
				if (LicenseType.Description == Internationalization.Translate(OtherText)) {
					OtherLicenseField.Validate();
				}
			}

			// An empty NPI is allowed and clears its error. A null value leaves the earlier error
			// state unchanged.
			if (LicenseNPI.Value != null) {
				if (LicenseNPI.Value != string.Empty) {
					LicenseNPI.Validate();
				} else {
					LicenseNPI.inError = false;
				}
			}
			// FacilityZIP.Validate runs before DoesFacilityZIPExists, so a format error is kept
			// and the unknown-ZIP check can only add an error.
			FacilityName.Validate();
			FacilityZIP.Validate();
			DoesFacilityZIPExists();
			FacilityCity.Validate();
			FacilityType.Validate();
			// Prescriber names are optional by default. They are cleared here and validated again
			// only if an NPI or an email is given; for example, an NPI with an empty last name
			// fails on PrescriberLastName.
			PrescriberFirstName.inError = false;
			PrescriberLastName.inError = false;
			if (PrescriberNPI.Value != null) {
				if (PrescriberNPI.Value != string.Empty) {
					PrescriberNPI.Validate();
					PrescriberFirstName.Validate();
					PrescriberLastName.Validate();
				} else {
					PrescriberNPI.inError = false;
				}
			} else {
				PrescriberNPI.inError = false;
			}

			if (PrescriberEmail.Value != null) {
				if (PrescriberEmail.Value != string.Empty) {
					PrescriberEmail.Validate();
					PrescriberFirstName.Validate();
					PrescriberLastName.Validate();
				} else {
					PrescriberEmail.inError = false;
				}
			} else {
				PrescriberEmail.inError = false;
			}
			// Filling in any one of the three password fields makes all three required. For
			// example, a new password without the current one fails on CurrentPassword.
			if ((CurrentPassword.Value != string.Empty && (CurrentPassword.Value != null)) ||
				((Password.Value != string.Empty) && (Password.Value != null)) ||
				(PasswordConfirm.Value != string.Empty) && (PasswordConfirm.Value != null)) {
				CurrentPassword.Validate();
				Password.Validate();
				PasswordConfirm.Validate();
				// On a mismatch both new-password fields are marked, and ClearPage empties all
				// three password entries so the user types them again.
				if (Password.Value != PasswordConfirm.Value) {
					Password.inError = true;
					PasswordConfirm.inError = true;
					ClearPage();
				}
			} else {
				CurrentPassword.inError = false;
				Password.inError = false;
				PasswordConfirm.inError = false;
			}




			if (ScrollIfError(ProviderFirstName)) { return false; }
			if (ScrollIfError(ProviderLastName)) { return false; }
			if (ScrollIfError(ProviderEmail)) { return false; }
			if (ScrollIfError(ProviderPhoneNumber)) { return false; }
			if (ScrollIfError(LicenseType)) { return false; }
			// OtherLicenseField is checked only while the "other" entry is picked and the field is
			// visible.
			if (LicenseType.Description == Internationalization.Translate(OtherText)) {
				if (OtherLicenseField.IsVisible) {
					if (ScrollIfError(OtherLicenseField)) { return false; }
				}
			}

			if (ScrollIfError(LicenseNPI)) { return false; }
			if (ScrollIfError(FacilityName)) { return false; }
			if (ScrollIfError(FacilityType)) { return false; }
			if (ScrollIfError(FacilityZIP)) { return false; }
			if (ScrollIfError(FacilityCity)) { return false; }

			if (ScrollIfError(PrescriberFirstName)) { return false; }
			if (ScrollIfError(PrescriberLastName)) { return false; }
			if (ScrollIfError(PrescriberNPI)) { return false; }
			if (ScrollIfError(PrescriberEmail)) { return false; }

			if (ScrollIfError(CurrentPassword)) { return false; }
			if (ScrollIfError(Password)) { return false; }
			if (ScrollIfError(PasswordConfirm)) { return false; }



			return true;
		}
		/// <summary>
		/// Calls the base ClearPage and then empties the three password entries; Validate calls it
		/// when the new passwords differ.
		/// </summary>
		public override void ClearPage() {
			base.ClearPage();
			CurrentPassword.Value = string.Empty;
			Password.Value = string.Empty;
			PasswordConfirm.Value = string.Empty;
		}

		/// <summary>
		/// Adds an error to FacilityZIP when the last lookup found no city, but never removes one.
		/// For example, a well-formed ZIP with zero cities becomes an error, while a badly formed
		/// ZIP keeps its own error.
		/// </summary>
		void DoesFacilityZIPExists() {
			if (!FacilityZIP.inError) {
				FacilityZIP.inError = !FacilityZIPExists;
			}
		}

		/// <summary>
		/// Runs on ZIP text changes and once from Populate. It marks the ZIP as unknown, asks
		/// ProviderServices.GetCities for matching cities and fills the FacilityCity picker. One
		/// city is picked automatically; with several, the saved city can be restored during
		/// Populating.
		/// </summary>
		public async void OnZIPChanged(object sender, EventArgs e) {
			FacilityZIPExists = false;
			// When FacilityZIP.inEntered is false, the city is cleared and no lookup is made.
			if (!FacilityZIP.inEntered) {
				FacilityCity.Value = "";
				return;
			}

			FacilityCity.ClearPickerOptions();

			ProviderServices services = new ProviderServices();
			// The ZIP is captured before the await. If the user types 12345 and then 12346, the
			// late result for 12345 no longer matches and is dropped.
			string requestedZIP = FacilityZIP.Value;
			var data = await services.GetCities(requestedZIP, AppSettings.Country);
			if (requestedZIP != FacilityZIP.Value)
				return;
			FacilityZIPExists = data.Count > 0;
			if (data.Count > 0) {
				FacilityCity.SetPickerOptions(data.GetPickerOptionsFromPostalCode(true, true));
				// A single match is selected at once in the "City, ST" form that OnSubmitEvent
				// splits.
				if (data.Count == 1) {
					FacilityCity.Value = data[0].CityName + ", " + data[0].StateCode;
				}
				if (data.Count > 1) {
					// With several matches, the saved city is restored only during Populating and
					// only when it appears in the result. Only CityName is compared; the saved
					// state is appended as stored.
					if (Populating && App.SessionState.LocalSettings.FacilityCity != string.Empty && App.SessionState.LocalSettings.FacilityState != string.Empty) {
						if (data.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0) {
							FacilityCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;
						}
					}
					// Populating is cleared only here, so after an empty or single-city result it
					// stays true until a later lookup returns several cities.
					Populating = false;
				}
			}
		}

		/// <summary>
		/// Fills the page from the session. License and facility types come from session lookups;
		/// provider fields and facility type come from App.SessionState.Profile; facility name,
		/// address and ZIP and the prescriber fields come from LocalSettings. Any exception ends
		/// population silently, leaving the remaining fields as they were.
		/// </summary>
		public async void Populate() {
			Populating = true;
			try {
				List<LookupItem> lookups = new List<LookupItem>();
				List<LookupItem> companyTypes = new List<LookupItem>();
				if (App.SessionState.Lookups.Lookup.Count > 0) {
					// Lookup types are matched case-insensitively through ToUpper and sorted by
					// LookupSort before becoming picker options.
					lookups = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "LICENSE_TYPE").OrderBy(x => x.LookupSort).ToList();
					companyTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "COMPANY_TYPE").OrderBy(x => x.LookupSort).ToList();
				}
				if (lookups.Count > 0) {
					LicenseType.SetPickerOptions(lookups.GetPickerOptionsFromLookUps(true));
					LicenseType.inTriggerInit = true;

				}
				if (companyTypes.Count > 0) {
					FacilityType.SetPickerOptions(companyTypes.GetPickerOptionsFromLookUps(true));
					FacilityType.inTriggerInit = true;
				}
				profile = App.SessionState.Profile;
				ProviderFirstName.Value = profile.FirstName;
				ProviderLastName.Value = profile.LastName;
				ProviderEmail.Value = profile.EmailAddress;
				ProviderPhoneNumber.Value = profile.PhoneNo;

				FacilityName.Value = App.SessionState.LocalSettings.FacilityName;
				// The facility type is matched through its id as text, the same way as LicenseType
				// below.
				FacilityType.Value = profile.CompanyType.ToString();
				FacilityAddress1.Value = App.SessionState.LocalSettings.FacilityAddress1;
				FacilityAddress2.Value = App.SessionState.LocalSettings.FacilityAddress2;
				FacilityZIP.Value = App.SessionState.LocalSettings.FacilityZipCode;

				FacilityZIPExists = true;
				FacilityZIP.Validate();
				// Called directly so the city list loads even though the ZIP's TextChanged handler
				// is attached only in RegisterEvents.
				OnZIPChanged(null, null);

				// Set after the picker options exist, so the Description compared on the next line
				// belongs to this id.
				LicenseType.Value = profile.LicenseType.ToString();

				if (LicenseType.Description == Internationalization.Translate(OtherText)) {
					OtherLicenseField.IsVisible = true;
					// The free-text field receives profile.LicenseTypeName without its first 8
					// characters. A shorter name throws, and the catch ends population there.
					OtherLicenseField.Value = profile.LicenseTypeName.Substring(8);
				}
				LicenseNPI.Value = profile.ProviderNPI;
				PrescriberSameAsAbove.SetOff(AppSettings.IAmPrescriber);
				PrescriberFirstName.Value = App.SessionState.LocalSettings.DefaultPhysicianFirstName;
				PrescriberLastName.Value = App.SessionState.LocalSettings.DefaultPhysicianLastName;
				PrescriberNPI.Value = App.SessionState.LocalSettings.DefaultPhysicianNPI;
				PrescriberEmail.Value = App.SessionState.LocalSettings.DefaultPhysicianEmail;

			} catch {

			}
		}


		/// <summary>
		/// Turning the switch on copies the provider's first name, last name and email into the
		/// prescriber fields, with null becoming empty; the NPI is not copied. Turning it off
		/// empties those three fields and clears their errors.
		/// </summary>
		public void OnSwitchValueChanged(object sender, EventArgs e) {
			if ((LabeledSwitch)sender == PrescriberSameAsAbove) {
				if (PrescriberSameAsAbove.Value) {
					PrescriberFirstName.Value = ProviderFirstName.Value != null ? ProviderFirstName.Value : string.Empty;
					PrescriberLastName.Value = ProviderLastName.Value != null ? ProviderLastName.Value : string.Empty;
					PrescriberEmail.Value = ProviderEmail.Value != null ? ProviderEmail.Value : string.Empty;
				} else {
					PrescriberFirstName.Value = string.Empty;
					PrescriberLastName.Value = string.Empty;
					PrescriberEmail.Value = string.Empty;
					PrescriberFirstName.inError = false;
					PrescriberLastName.inError = false;
					PrescriberEmail.inError = false;
				}
			}
		}


		/// <summary>
		/// Applies the bar and theme colors to the detail NavigationPage unless
		/// AppSettings.TimedOut is set.
		/// </summary>
		protected override void OnAppearing() {
			base.OnAppearing();
			if (!AppSettings.TimedOut) {
				SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
			}
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();
			if (!AppSettings.TimedOut) { }
		}
		#endregion

		#region Events
		/// <summary>
		/// Calls each control's own RegisterEvents and attaches this page's handlers, skipping any
		/// control that is null. FacilityZIP also gets OnZIPChanged, PrescriberSameAsAbove gets
		/// OnSwitchValueChanged, and Submit gets OnSubmitEvent.
		/// </summary>
		public override void RegisterEvents() {
			base.RegisterEvents();
			if (ProviderFirstName != null) {
				ProviderFirstName.RegisterEvents();
				ProviderFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ProviderLastName != null) {
				ProviderLastName.RegisterEvents();
				ProviderLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ProviderEmail != null) {
				ProviderEmail.RegisterEvents();
				ProviderEmail.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (ProviderPhoneNumber != null) {
				ProviderPhoneNumber.RegisterEvents();
				ProviderPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (FacilityName != null) {
				FacilityName.RegisterEvents();
				FacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (FacilityZIP != null) {
				FacilityZIP.RegisterEvents();
				FacilityZIP.TextChanged += OnZIPChanged;
				FacilityZIP.AccessoryClickedEvent += OnAccessoryClickedEvent;

			}
			if (FacilityType != null) {
				FacilityType.RegisterEvents();
				FacilityType.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (FacilityAddress1 != null) {
				FacilityAddress1.RegisterEvents();
				FacilityAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (FacilityAddress2 != null) {
				FacilityAddress2.RegisterEvents();
				FacilityAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (FacilityCity != null) {
				FacilityCity.RegisterEvents();
				FacilityCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (OtherLicenseField != null) {
				OtherLicenseField.RegisterEvents();
				OtherLicenseField.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (LicenseType != null) {
				LicenseType.RegisterEvents();
				LicenseType.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (LicenseNPI != null) {
				LicenseNPI.RegisterEvents();
				LicenseNPI.AccessoryClickedEvent += OnAccessoryClickedEvent;
				// The LicenseType picker handler is attached inside the LicenseNPI null check, so
				// it is only attached when LicenseNPI exists.
				LicenseType.PickerSelectedIndexChanged += CustomPicker_PickerSelectedIndexChanged;
			}
			if (PrescriberSameAsAbove != null) {
				PrescriberSameAsAbove.RegisterEvents();
				PrescriberSameAsAbove.CustomSwitchToggled += OnSwitchValueChanged;
			}
			if (PrescriberFirstName != null) {
				PrescriberFirstName.RegisterEvents();
				PrescriberFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (PrescriberLastName != null) {
				PrescriberLastName.RegisterEvents();
				PrescriberLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (PrescriberNPI != null) {
				PrescriberNPI.RegisterEvents();
				PrescriberNPI.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (PrescriberEmail != null) {
				PrescriberEmail.RegisterEvents();
				PrescriberEmail.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (CurrentPassword != null) {
				CurrentPassword.RegisterEvents();
				CurrentPassword.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (Password != null) {
				Password.RegisterEvents();
				Password.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (PasswordConfirm != null) {
				PasswordConfirm.RegisterEvents();
				PasswordConfirm.AccessoryClickedEvent += OnAccessoryClickedEvent;
			}
			if (CustomerSupportHelp != null) {
				CustomerSupportHelp.RegisterEvents();
			}
			if (Submit != null) { Submit.Clicked += OnSubmitEvent; }
			
		}

		/// <summary>
		/// Shows OtherLicenseField only when the picked description equals the translated "other"
		/// text; an empty description hides it.
		/// </summary>
		public void CustomPicker_PickerSelectedIndexChanged(object sender, EventArgs e) {
			if (!string.IsNullOrEmpty(LicenseType.Description)) {
				if (LicenseType.Description == Internationalization.Translate(OtherText)) {
					OtherLicenseField.IsVisible = true;
				} else {
					OtherLicenseField.IsVisible = false;
				}
			} else {
				OtherLicenseField.IsVisible = false;
			}
		}
		/// <summary>
		/// Calls each control's UnRegisterEvents and detaches the accessory, ZIP, switch and submit
		/// handlers attached in RegisterEvents.
		/// </summary>
		public override void UnRegisterEvents() {
			base.UnRegisterEvents();
			if (ProviderFirstName != null) {
				ProviderFirstName.UnRegisterEvents();
				ProviderFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ProviderLastName != null) {
				ProviderLastName.UnRegisterEvents();
				ProviderLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ProviderEmail != null) {
				ProviderEmail.UnRegisterEvents();
				ProviderEmail.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (ProviderPhoneNumber != null) {
				ProviderPhoneNumber.UnRegisterEvents();
				ProviderPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (FacilityName != null) {
				FacilityName.UnRegisterEvents();
				FacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (FacilityZIP != null) {
				FacilityZIP.UnRegisterEvents();
				FacilityZIP.TextChanged -= OnZIPChanged;
				FacilityZIP.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (FacilityType != null) {
				FacilityType.UnRegisterEvents();
				FacilityType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (FacilityAddress1 != null) {
				FacilityAddress1.UnRegisterEvents();
				FacilityAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (FacilityAddress2 != null) {
				FacilityAddress2.UnRegisterEvents();
				FacilityAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (FacilityCity != null) {
				FacilityCity.UnRegisterEvents();
				FacilityCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (LicenseType != null) {
				LicenseType.UnRegisterEvents();
				LicenseType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (OtherLicenseField != null) {
				OtherLicenseField.UnRegisterEvents();
				OtherLicenseField.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (LicenseNPI != null) {
				LicenseNPI.UnRegisterEvents();
				LicenseNPI.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (PrescriberSameAsAbove != null) {
				PrescriberSameAsAbove.UnRegisterEvents();
				PrescriberSameAsAbove.CustomSwitchToggled -= OnSwitchValueChanged;
			}
			if (PrescriberFirstName != null) {
				PrescriberFirstName.UnRegisterEvents();
				PrescriberFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (PrescriberLastName != null) {
				PrescriberLastName.UnRegisterEvents();
				PrescriberLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (PrescriberNPI != null) {
				PrescriberNPI.UnRegisterEvents();
				PrescriberNPI.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (PrescriberEmail != null) {
				PrescriberEmail.UnRegisterEvents();
				PrescriberEmail.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (CurrentPassword != null) {
				CurrentPassword.UnRegisterEvents();
				CurrentPassword.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (Password != null) {
				Password.UnRegisterEvents();
				Password.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (PasswordConfirm != null) {
				PasswordConfirm.UnRegisterEvents();
				PasswordConfirm.AccessoryClickedEvent -= OnAccessoryClickedEvent;
			}
			if (CustomerSupportHelp != null) {
				CustomerSupportHelp.UnRegisterEvents();
			}
			if (Submit != null) { Submit.Clicked -= OnSubmitEvent; }
		}
		#endregion
	}
}
