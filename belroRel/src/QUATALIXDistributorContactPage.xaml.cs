/*
 * Builds a form page that pre-fills a requestor's details from the session, lets the user correct
 * them, and sends a contact request for the distributor given to the constructor. The constructor
 * creates every control and then calls Setlayout and Populate. SetPhoneLayout arranges the fields
 * in one scrolling column, with the send button and an iPhone X footer below it. Editing the ZIP
 * raises OnZIPChanged, which looks up that ZIP's cities, fills the city picker and records in
 * RequestorZIPExists whether any city was found. Pressing the button runs Validate, and if it
 * passes, OnContactCylevan posts the field values through ProviderServices and reports the outcome
 * in an alert.
 */
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using static beldeLin.Controls.Validators;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace belroRel
{
    /// <summary>
    /// Holds the caller's distributor, ZIP and city, plus one control per form field. EntriesList,
    /// scrollView, ThemeColor and the wait, alert and scroll helpers are not declared here, so they
    /// come from the base page.
    /// </summary>
    public class QUATALIXDistributorContactPage : iOnHEALINGBasePage
    {
        // Constant Translations used on this view

        private const string QUATALIXDistributorContactTtitle = "QUATALIXDistributorContactTtitle";
        /// <summary>
        /// Passed to NavigationPage.SetBackButtonTitle, so it labels the back button on pages
        /// pushed on top of this one.
        /// </summary>
        private const string QUATALIXDistributorContactBackTitle = "QUATALIXDistributorContactBackTitle";


        /// <summary>
        /// Every constant below is a translation key. Each one is passed to
        /// Internationalization.Translate or handed to a control's constructor; none is shown as
        /// literal text.
        /// </summary>
        private const string QUATALIXDistributorContactHeader = "QUATALIXDistributorContactHeader";
        private const string QUATALIXDistributorContactRequestorHeader = "QUATALIXDistributorContactRequestorHeader";
        private const string QUATALIXDistributorContactRequestorFirstName = "QUATALIXDistributorContactRequestorFirstName";

        private const string QUATALIXDistributorContactRequestorLastName = "QUATALIXDistributorContactRequestorLastName";

        private const string QUATALIXDistributorContactRequestorFacilityName = "QUATALIXDistributorContactRequestorFacilityName";
        private const string QUATALIXDistributorContactRequestorFacilityType = "QUATALIXDistributorContactRequestorFacilityType";
        private const string QUATALIXDistributorContactRequestorZIP = "QUATALIXDistributorContactRequestorZIP";
        private const string QUATALIXDistributorContactRequestorCity = "QUATALIXDistributorContactRequestorCity";
        private const string QUATALIXDistributorContactRequestorPhoneNumber = "QUATALIXDistributorContactRequestorPhoneNumber";
        private const string QUATALIXDistributorContactRequestorEmail = "QUATALIXDistributorContactRequestorEmail";
        private const string QUATALIXDistributorContactRequestorLicenseType = "QUATALIXDistributorContactRequestorLicenseType";

        /// <summary>
        /// The send button uses this key for its translated text and also as its StyleId and
        /// AutomationId.
        /// </summary>
        private const string QUATALIXDistributorContactContactCylevan = "QUATALIXDistributorContactContactCylevan";
        /// <summary>
        /// Passed to DisplayOKAlert when the submit call reports success.
        /// </summary>
        private const string QUATALIXDistributorContactSuccess = "QUATALIXDistributorContactSuccess";
        /// <summary>
        /// Passed to DisplayOKAlert when the submit call reports failure or throws.
        /// </summary>
        private const string QUATALIXDistributorContactSendError = "QUATALIXDistributorContactSendError";

        // Controls
        InfoHeader Header;
        /// <summary>
        /// Section title placed above the requestor fields inside the scrolling layout.
        /// </summary>
        Header RequestorHeader;
        TextEntryField RequestorFirstName;
        TextEntryField RequestorLastName;
        /// <summary>
        /// Its options are built in Populate from the lookup entries whose type is COMPANY_TYPE.
        /// </summary>
        TextPickerField RequestorFacilityType;
        TextEntryField RequestorFacilityName;
        TextEntryField RequestorZIP;
        /// <summary>
        /// Its options are replaced by each ZIP lookup in OnZIPChanged rather than loaded from
        /// session lookups.
        /// </summary>
        TextPickerField RequestorCity;
        TextEntryField RequestorPhoneNumber;
        TextEntryField RequestorEmail;
        TextPickerField RequestorLicenseType;

        /// <summary>
        /// Send button, wired to OnContactCylevan in RegisterEvents. The iPhone X footer follows
        /// its IsVisible through a binding.
        /// </summary>
        Button ContactCylevan;

        //iPhone X Footer
        ContentView iPhoneXFooter;

        //Objects Passed on the Constructor
        Distributor distributor;
        /// <summary>
        /// Written into the ZIP field by Populate, which then starts the first city lookup with it.
        /// </summary>
        string ZIPCode;
        /// <summary>
        /// Used only when the first ZIP lookup returns more than one city; it then becomes the
        /// picked city.
        /// </summary>
        string City;


        /// <summary>
        /// True from the start of Populate until OnZIPChanged applies City to a lookup with several
        /// results. It is cleared only on that path.
        /// </summary>
        bool Populating =false;
        /// <summary>
        /// The three arguments are stored before any control exists, because Populate, called at
        /// the end, reads ZIPCode and the ZIP handler later reads City.
        /// </summary>
        public QUATALIXDistributorContactPage(Distributor _distributor, string zipcode, string city)
        {


            distributor = _distributor;
            ZIPCode = zipcode;
            City = city;

            // Set before the controls are created, because their initializers copy ThemeColor into
            // BackgroundColor and KeyboardAccesoryThemeColor.
            ThemeColor = IonColors.DefaultThemeBackgroundColor;

            Title = Internationalization.Translate(QUATALIXDistributorContactTtitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(QUATALIXDistributorContactBackTitle));

            // The header gets a translation key and an image file name; it takes the theme colour
            // as its background.
            Header = new InfoHeader(QUATALIXDistributorContactHeader, "InformationHelp.png")
            {
                BackgroundColor = ThemeColor
            };
            RequestorHeader = new Header(QUATALIXDistributorContactRequestorHeader, true, LabelTypeStyle.Title, LabelTypeViewStyle.Normal);


            // First entry in EntriesList, so withPrev is false. Input is capped at 25 characters,
            // as for the last name.
            RequestorFirstName = new TextEntryField(QUATALIXDistributorContactRequestorFirstName, EntryFieldTypeStyle.Small, EntryFieldTypeStyle.Normal, EntryFieldTypeViewStyle.Normal, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };


            RequestorLastName = new TextEntryField(QUATALIXDistributorContactRequestorLastName, EntryFieldTypeStyle.Small, EntryFieldTypeStyle.Normal, EntryFieldTypeViewStyle.Normal, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = ThemeColor
            };


            // Options come from COMPANY_TYPE's sibling lookup, LICENSE_TYPE, filled in Populate.
            // The value is pre-set from the profile.
            RequestorLicenseType = new TextPickerField(QUATALIXDistributorContactRequestorLicenseType, PickerFieldTypeStyle.Small, PickerFieldTypeStyle.Normal, PickerFieldTypeViewStyle.Normal, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };


            // Phone entry with an extension option. It is validated by PhoneValidator under the
            // app's current country and language.
            RequestorPhoneNumber = new TextEntryField(QUATALIXDistributorContactRequestorPhoneNumber, EntryFieldTypeStyle.Small, EntryFieldTypeStyle.Normal, EntryFieldTypeViewStyle.Normal, true)
            {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                withExtension = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.PhoneValidator,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            // Called after the object initializer, so Validator and InLocalization already hold
            // the phone settings when it runs.
            RequestorPhoneNumber.SetValidationOptions();

            // Email entry with a 40-character cap. No Validator is assigned, so Validate(false)
            // applies only the control's own checks.
            RequestorEmail = new TextEntryField(QUATALIXDistributorContactRequestorEmail, EntryFieldTypeStyle.Small, EntryFieldTypeStyle.Normal, EntryFieldTypeViewStyle.Normal, true)
            {
                Keyboard = Keyboard.Email,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Facility name allows up to 45 characters and is pre-filled from LocalSettings rather
            // than from the profile.
            RequestorFacilityName = new TextEntryField(QUATALIXDistributorContactRequestorFacilityName, EntryFieldTypeStyle.Small, EntryFieldTypeStyle.Normal, EntryFieldTypeViewStyle.Normal, true)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 45,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            RequestorFacilityType = new TextPickerField(QUATALIXDistributorContactRequestorFacilityType, PickerFieldTypeStyle.Small, PickerFieldTypeStyle.Normal, PickerFieldTypeViewStyle.Normal, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // The ZIP entry sets no Keyboard, so it keeps the control's default keyboard. Its
            // format is checked by PostalCodeValidator for the app's country and language.
            RequestorZIP = new TextEntryField(QUATALIXDistributorContactRequestorZIP, EntryFieldTypeStyle.Small, EntryFieldTypeStyle.Normal, EntryFieldTypeViewStyle.Normal, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.PostalCodeValidator,
                KeyboardAccesoryThemeColor = ThemeColor
               
            };

            // Follows the initializer, as for the phone field, so the postal code validator and
            // localization are already set.
            RequestorZIP.SetValidationOptions();

            // Last entry in EntriesList, so withNext is false. Its options and value are managed
            // by OnZIPChanged.
            RequestorCity = new TextPickerField(QUATALIXDistributorContactRequestorCity, PickerFieldTypeStyle.Small, PickerFieldTypeStyle.Normal, PickerFieldTypeViewStyle.Normal, true)
            {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };


            // The button text is translated once, here; StyleId and AutomationId keep the raw key.
            ContactCylevan = new Button
            {
                StyleId = QUATALIXDistributorContactContactCylevan,
                AutomationId = QUATALIXDistributorContactContactCylevan,
                Text = Internationalization.Translate(QUATALIXDistributorContactContactCylevan),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };


            // The footer's BindingContext is the send button, and its IsVisible is bound one way
            // to the button's IsVisible. Hiding the button therefore hides the footer too, while
            // changes to the footer never flow back.
            iPhoneXFooter = SetiPhoneXFooter();
            iPhoneXFooter.BindingContext = ContactCylevan;
            iPhoneXFooter.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));

            // Populate runs last, after every control exists, because it writes each control's
            // Value and starts the ZIP lookup that fills RequestorCity.
            Setlayout();
            Populate();
        }

        /// <summary>
        /// Loads picker options from the session lookups, copies profile and constructor values
        /// into the fields, and then triggers the city lookup for the given ZIP.
        /// </summary>
        public void Populate()
        {

            // Raised so that a first lookup returning several cities selects the City passed to
            // the constructor instead of leaving the picker empty.
            Populating = true;
            List<LookupItem> licensetypes = new List<LookupItem>();
            List<LookupItem> facilitytypes = new List<LookupItem>();
            // With no lookups in the session, both lists stay empty and the two pickers are given
            // options built from empty lists.
            if (App.SessionState.Lookups.Lookup.Count > 0)
            {
                // ToUpper makes the type match case-insensitive, so "license_type" also matches.
                // Entries keep the order of their LookupSort values.
                licensetypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "LICENSE_TYPE").OrderBy(x => x.LookupSort).ToList();
                facilitytypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "COMPANY_TYPE").OrderBy(x => x.LookupSort).ToList();
            }



            RequestorLicenseType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(licensetypes, true));
            RequestorFacilityType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(facilitytypes, true));


            // Pre-fill from the session profile. The user can edit these before sending.
            RequestorFirstName.Value = App.SessionState.Profile.FirstName;
            RequestorLastName.Value = App.SessionState.Profile.LastName;
            RequestorFacilityName.Value = App.SessionState.LocalSettings.FacilityName;
            // CompanyType and LicenseType are converted with ToString, so the picker values are
            // set as text.
            RequestorFacilityType.Value = App.SessionState.Profile.CompanyType.ToString();
            // The ZIP from the constructor replaces any profile ZIP. The city lookup below works
            // on this value.
            RequestorZIP.Value = ZIPCode;

            // Set before the ZIP validation runs. OnZIPChanged, called next, resets it to false at
            // its start and sets it again only from its lookup result.
            RequestorZIPExists = true;
            RequestorZIP.Validate(false);
            // Calls the ZIP handler directly so the pre-filled ZIP gets its city lookup; the
            // handler reads neither sender nor arguments. Because the handler is async void,
            // Populate may go on to the next lines before the lookup returns.
            OnZIPChanged(RequestorCity, null);

            RequestorPhoneNumber.Value = App.SessionState.Profile.PhoneNo;
            RequestorEmail.Value = App.SessionState.Profile.EmailAddress;
            // Set after the lookup starts; it does not depend on the city result.
            RequestorLicenseType.Value = App.SessionState.Profile.LicenseType.ToString();

        }

        //Layout for Tablet
        public override void SetTabletLayout()
        {
            // Adds nothing of its own, so tablets get whatever content the base page builds.
            base.SetTabletLayout();
        }

        //Set the Layout For the Phone
        //Uses a ScrollView to accommodate Keyboard constraints
        public override void SetPhoneLayout()
        {

            //Invoke Base Method
            base.SetPhoneLayout();

            // EntriesList order matches the visual order. That is why only the first field has
            // withPrev false and only the last has withNext false. AssignTagId runs after the list
            // is complete.
            EntriesList.Add(RequestorFirstName);
            EntriesList.Add(RequestorLastName);

            EntriesList.Add(RequestorLicenseType);
            EntriesList.Add(RequestorPhoneNumber);
            EntriesList.Add(RequestorEmail);

            EntriesList.Add(RequestorFacilityName);
            EntriesList.Add(RequestorFacilityType);

            EntriesList.Add(RequestorZIP);
            EntriesList.Add(RequestorCity);

           // Assign the tag id for the controls in the
          //  EntriesList
        AssignTagId();

            //Add controls to mainLayout
            StackLayout mainLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children = {
                    new ContentView
                    {
                        // Spacers of 10 above and 30 below pad the form inside the scroll view.
                        HeightRequest = 10
                    },
                    new ContentVerticalStartLayout(new List<View>
                    {
                        new ContentFrame(new List<View>{Header}){ SetBackgroundColor = ThemeColor},
                        RequestorHeader,
                        new ContentFrame(new List<View>
                        {
                            RequestorFirstName,
                            RequestorLastName,
                            RequestorLicenseType,
                            RequestorPhoneNumber,
                            RequestorEmail,
                            RequestorFacilityName,
                            RequestorFacilityType,
                            RequestorZIP,
                            RequestorCity
                        })
                    }),

                    new ContentView
                    {
                        HeightRequest = 30
                    }
                }
            };

            //Add the main Layout to the Scrollview to accommodate Keyboards
            scrollView = new CustomScrollView
            {
                Content = mainLayout
            };

            // The send button and footer sit outside the scroll view, so they stay on screen while
            // the fields scroll. The FillAndExpand view between them pushes both to the bottom
            // when the form is short.
            StackLayout stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children = {
                    scrollView,
                    new ContentView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand
                    },
                    ContactCylevan,
                    iPhoneXFooter
                }
            };

            //Set The main Page Layout
            Content = stackLayout;
        }

        /// <summary>
        /// Reapplies the navigation bar colours each time the page shows, unless the app has timed
        /// out.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The cast throws InvalidCastException if App.MasterPage.Detail is not a
            // NavigationPage.
            if (!AppSettings.TimedOut)
            {
                //Themes NevigationPage 
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
        }

        /// <summary>
        /// Only defers to the base page.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Adds a "ZIP not found" error to the ZIP field using the flag set by the last completed
        /// lookup.
        /// </summary>
        void DoesRequestorZIPExists()
        {
            // Acts only when the ZIP passed its own validation and is visible, so an existing
            // format error is never overwritten.
            if (!RequestorZIP.inError && RequestorZIP.IsVisible)
            {
                RequestorZIP.inError = !RequestorZIPExists;
            }
        }

        /// <summary>
        /// True only after a lookup for the current ZIP returned at least one city. It is reset at
        /// the start of every ZIP change.
        /// </summary>
        bool RequestorZIPExists = false;
        /// <summary>
        /// Handles every ZIP text change and the direct call from Populate. It fetches the ZIP's
        /// cities and refreshes the city picker.
        /// </summary>
        public async void OnZIPChanged(Object sender, EventArgs e)
        {

            // Cleared first, so a lookup that is still running, or a ZIP that was left, counts as
            // not found during validation.
            RequestorZIPExists = false;
            //Need to Verify that the Entry has a Value, otherwise on inital load it was
            //Sending a service call 
            if (RequestorZIP.inEntered)
            {
                // Old cities are removed before the call, so they cannot be picked for the new ZIP
                // while the lookup runs.
                RequestorCity.ClearPickerOptions();


                ProviderServices providerServices = new ProviderServices();
                // The ZIP is captured before the await so the result can be compared with the
                // field afterward. Overlapping lookups can finish out of order.
                string requestedZIP = RequestorZIP.Value;
                var cities = await providerServices.GetCities(requestedZIP, AppSettings.Country);
                // A newer ZIP has been entered since this lookup started; its own lookup applies.
                if (requestedZIP != RequestorZIP.Value)
                    return;
                // An empty result leaves the flag false and the picker without options.
                // DoesRequestorZIPExists then turns that into an error on the ZIP field.
                RequestorZIPExists = cities.Count > 0;
                if (RequestorZIPExists)
                {
                    RequestorCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(cities, true, true));
                    // A single match is picked automatically as "CityName, StateCode"; for
                    // example, CityName "Springfield" with StateCode "IL" gives "Springfield, IL".
                    if (cities.Count == 1)
                        RequestorCity.Value = cities[0].CityName + ", " + cities[0].StateCode;
                    // With several matches, City is applied only during Populate. Clearing
                    // Populating stops later ZIP edits from reapplying it.
                    if (cities.Count > 1 && Populating==true)
                    {
                        RequestorCity.Value = City;
                        Populating = false;
                    }

                }
            }
            else
            {
                // Only the Value is cleared here. Picker options from the last lookup are left as
                // they are.
                RequestorCity.Value = "";
            }





        }


        /// <summary>
        /// Returns true only when every field passes. Otherwise it scrolls to the first field in
        /// error and returns false.
        /// </summary>
        public bool Validate()
        {


            // Every field is validated before any result is checked, so all errors are shown at
            // once and not just the first.
            RequestorFirstName.Validate(false);
            RequestorLastName.Validate(false);

            RequestorLicenseType.Validate(false);
            RequestorPhoneNumber.Validate(false);
            RequestorEmail.Validate(false);
            RequestorFacilityName.Validate(false);
            RequestorFacilityType.Validate(false);
            RequestorZIP.Validate(false);
            // Runs after RequestorZIP.Validate because it checks the inError flag that validation
            // leaves, and adds the not-found error only on top of a passing format check.
            DoesRequestorZIPExists();
            RequestorCity.Validate(false);

            // Checked in the same order as the layout, so the scroll lands on the top-most field
            // in error.
            if (ScrollIfError(RequestorFirstName)) return false;
            if (ScrollIfError(RequestorLastName)) return false;
            if (ScrollIfError(RequestorLicenseType)) return false;
            if (ScrollIfError(RequestorPhoneNumber)) return false;
            if (ScrollIfError(RequestorEmail)) return false;
            if (ScrollIfError(RequestorFacilityName)) return false;
            if (ScrollIfError(RequestorFacilityType)) return false;
            if (ScrollIfError(RequestorZIP)) return false;
            if (ScrollIfError(RequestorCity)) return false;



            // Reached only when ScrollIfError reported no error for all nine fields.
            return true;
        }



        /// <summary>
        /// Click handler for the send button. It validates, shows a wait indicator, submits the
        /// request and turns each outcome into an alert.
        /// </summary>
        public async void OnContactCylevan(Object sender, EventArgs e)
        {
            if (Validate())
            {
                // Every path below dismisses this indicator, whether in a callback or in the catch
                // block.
                WaitShow("PleaseWait");

                try
                {
                    // Field names are distinct literals, so Dictionary.Add cannot throw on a
                    // duplicate key here.
                    Dictionary<String, String> keyValues = new Dictionary<string, string>();

                    // The current session ID is sent under "key" alongside the form values.
                    keyValues.Add("key", App.SessionState.Session.SessionID);

                    keyValues.Add("RequestorFirstName", RequestorFirstName.Value);
                    keyValues.Add("RequestorLastName", RequestorLastName.Value);
                    keyValues.Add("RequestorLicenseType", RequestorLicenseType.Value);
                    keyValues.Add("RequestorEmail", RequestorEmail.Value);
                    keyValues.Add("RequestorPhone", RequestorPhoneNumber.Value);
                    keyValues.Add("RequestorFacilityName", RequestorFacilityName.Value);
                    keyValues.Add("RequestorFacilityType", RequestorFacilityType.Value);
                    keyValues.Add("RequestorPostalCode", RequestorZIP.Value);
                    // If distributor is null, this line throws NullReferenceException, which the
                    // catch block below turns into the send error alert.
                    keyValues.Add("DistributorID", distributor.DistributorID.ToString());

                    ProviderServices providerServices = new ProviderServices();
                    // SubmitDistributorRequest receives four callbacks, one each for success,
                    // failure, an HTTP response and a text message. Each callback first dismisses
                    // the wait indicator.
                    await providerServices.SubmitDistributorRequest(
                        keyValues,

                        new Command(async (informationrequestresponse) =>
                        {
                            await WaitDismiss();
                            // Shows the thank-you alert with the success message key.
                            DisplayOKAlert("ThankYou", QUATALIXDistributorContactSuccess, true);
                        }),

                        new Command(async (o) =>
                        {
                            await WaitDismiss();
                            // Shows the send error alert.
                            DisplayOKAlert("ErrorMeesageTitle", QUATALIXDistributorContactSendError);
                        }),
                        new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
                        {
                            // Passes the HTTP response to HandleConnectivityError for handling.
                            await WaitDismiss();
                            await HandleConnectivityError(ionrestResponse);
                        }),
                        new Command<string>(async (strMessage) =>
                        {
                            // Passes the message string to HandleConnectivityError.
                            await WaitDismiss();
                            await HandleConnectivityError(strMessage);
                        })
                    );
                }
                catch
                {
                    // Any exception from building the request or awaiting the submit call ends
                    // here. The user sees the same alert as the failure callback.
                    await WaitDismiss();
                    DisplayOKAlert("ErrorMeesageTitle", QUATALIXDistributorContactSendError);
                }

            }
            else {
                // Shown without a wait indicator, since nothing was sent. The fields in error have
                // already been highlighted by Validate.
                DisplayOKAlert("ValidationTitle", "ValidationMessage");
            }

        }


        /// <summary>
        /// Calls the base page first, then wires the button, each field's own events and its
        /// accessory handler. Each subscription here has a matching removal in UnRegisterEvents.
        /// </summary>
        public override void RegisterEvents()
        {


            base.RegisterEvents();

            // Each control is null-checked before wiring, so a control that was never created is
            // skipped instead of throwing.
            if (ContactCylevan != null)
            {
                ContactCylevan.Clicked += OnContactCylevan;
            }

            if (RequestorFirstName != null)
            {

                RequestorFirstName.RegisterEvents();
                RequestorFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }


            if (RequestorLastName != null)
            {

                RequestorLastName.RegisterEvents();
                RequestorLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }


            if (RequestorLicenseType != null)
            {

                RequestorLicenseType.RegisterEvents();
                RequestorLicenseType.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }


            if (RequestorPhoneNumber != null)
            {

                RequestorPhoneNumber.RegisterEvents();
                RequestorPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }
            if (RequestorEmail != null)
            {

                RequestorEmail.RegisterEvents();
                RequestorEmail.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }


            if (RequestorFacilityName != null)
            {

                RequestorFacilityName.RegisterEvents();
                RequestorFacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }


            if (RequestorFacilityType != null)
            {

                RequestorFacilityType.RegisterEvents();
                RequestorFacilityType.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }


            if (RequestorZIP != null)
            {

                RequestorZIP.RegisterEvents();
                // The ZIP is the only field whose text changes are observed. Each change starts a
                // city lookup through OnZIPChanged.
                RequestorZIP.TextChanged += OnZIPChanged;
                RequestorZIP.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }


            if (RequestorCity != null)
            {

                RequestorCity.RegisterEvents();
                RequestorCity.AccessoryClickedEvent += OnAccessoryClickedEvent;


            }




        }


        /// <summary>
        /// Mirrors RegisterEvents handler for handler. Calling RegisterEvents twice without this in
        /// between would subscribe the handlers twice and run them twice per event.
        /// </summary>
        public override void UnRegisterEvents()
        {

            base.UnRegisterEvents();

            if (ContactCylevan != null)
            {
                ContactCylevan.Clicked -= OnContactCylevan;
            }

            if (RequestorFirstName != null)
            {

                RequestorFirstName.UnRegisterEvents();
                RequestorFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }


            if (RequestorLastName != null)
            {

                RequestorLastName.UnRegisterEvents();
                RequestorLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }


            if (RequestorLicenseType != null)
            {

                RequestorLicenseType.UnRegisterEvents();
                RequestorLicenseType.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }


            if (RequestorPhoneNumber != null)
            {

                RequestorPhoneNumber.UnRegisterEvents();
                RequestorPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }
            if (RequestorEmail != null)
            {

                RequestorEmail.UnRegisterEvents();
                RequestorEmail.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }


            if (RequestorFacilityName != null)
            {

                RequestorFacilityName.UnRegisterEvents();
                RequestorFacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }


            if (RequestorFacilityType != null)
            {

                RequestorFacilityType.UnRegisterEvents();
                RequestorFacilityType.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }


            if (RequestorZIP != null)
            {

                RequestorZIP.UnRegisterEvents();
                // Removes the ZIP text handler, so no city lookup starts while the page is
                // unregistered.
                RequestorZIP.TextChanged -= OnZIPChanged;
                RequestorZIP.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }


            if (RequestorCity != null)
            {

                RequestorCity.UnRegisterEvents();
                RequestorCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;


            }




        }
    }
}
