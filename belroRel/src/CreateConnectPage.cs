/*
 * Shows a form that collects a requester's contact and facility details, product choices and a
 * follow-up preference, then sends them as a connect request. The constructor builds every control
 * and hands layout to the base page. Populate then fills picker and radio options from the session
 * lookups and prefills fields from the saved profile and facility settings. Typing a ZIP runs
 * OnZIPChanged, which fetches matching cities into the city picker and records whether any were
 * found; Validate later uses that flag to reject unknown ZIPs. Submit validates, flattens the
 * fields and every selected option into one string dictionary, and posts it with callbacks that
 * close the wait dialog and release the processing lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using beldeLin;
using belroRel.Helpers;
using belroRel.WebServices;
using SyncFusionGroup = Syncfusion.GridCommon.ScrollAxis;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using static beldeLin.Controls.Validators;
using beldeLin.Styles;
using beldeLin.Languages;
using beldeLin.Utilities.AppSettings;
using Color = Xamarin.Forms.Color;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;

namespace belroRel
{
    /// <summary>
    /// EntityGUID, scrollView and the alert, wait, footer and connectivity helpers are reached
    /// through this or base but are not declared in this class, so they come from the base page.
    /// </summary>
    public class CreateConnectPage : iOnHEALINGBasePage
    {

        /// <summary>
        /// Resource keys: the same string goes to Internationalization.Translate for titles and to
        /// the controls as their label key, and CreateConnectSend also becomes the button's StyleId
        /// and AutomationId.
        /// </summary>
        private const string CreateConnectTitle = @"CreateConnectTitle";
        private const string CreateConnectBackTitle = @"CreateConnectBackTitle";
        private const string CreateConnectRightTitle = @"CreateConnectRightTitle";
        private const string CreateConnectHeader = @"CreateConnectHeader";
        private const string CreateConnectRequestorHeader = @"CreateConnectRequestorHeader";
        private const string CreateConnectRequestorFirstName = @"CreateConnectRequestorFirstName";
        private const string CreateConnectRequestorLastName = @"CreateConnectRequestorLastName";
        private const string CreateConnectRequestorLicenseType = @"CreateConnectRequestorLicenseType";
        private const string CreateConnectRequestorPhoneNumber = @"CreateConnectRequestorPhoneNumber";
        private const string CreateConnectRequestorEmail = @"CreateConnectRequestorEmail";
        private const string CreateConnectRequestorFacilityName = @"CreateConnectRequestorFacilityName";
        private const string CreateConnectRequestorFacilityType = @"CreateConnectRequestorFacilityType";
        private const string CreateConnectRequestorZIP = @"CreateConnectRequestorZIP";
        private const string CreateConnectRequestorCity = @"CreateConnectRequestorCity";
        private const string CreateConnectProductsHeader = @"CreateConnectProductsHeader";
        private const string CreateConnectVACTherapy = @"CreateConnectVACTherapy";
        private const string CreateConnectAdvancedDressing = @"CreateConnectAdvancedDressing";
        private const string CreateConnectServices = @"CreateConnectServices";
        private const string CreateConnectFollowUpHeader = @"CreateConnectFollowUpHeader";
        private const string CreateConnectNotes = @"CreateConnectNotes";
        private const string CreateConnectSend = @"CreateConnectSend";
        private const string CreateConnectSuccess = @"CreateConnectSuccess";
        private const string CreateConnectSendError = @"CreateConnectSendError";


        #region UI properties

        InfoHeader Header;

        Header RequestorHeader;
        TextEntryField RequestorFirstName;
        TextEntryField RequestorLastName;
        TextPickerField RequestorLicenseType;
        TextEntryField RequestorPhoneNumber;
        TextEntryField RequestorEmail;
        TextEntryField RequestorFacilityName;
        TextPickerField RequestorFacilityType;
        TextEntryField RequestorZIP;
        TextPickerField RequestorCity;


        /// <summary>
        /// Each LabeledSwitch below is paired with the RadioButtonGroup that follows it, and the
        /// constructor binds the group's visibility to that switch.
        /// </summary>
        Header ProductsHeader;
        LabeledSwitch VACTherapy;
        RadioButtonGroup VACTherapyOptions;
        LabeledSwitch AdvancedDressings;
        RadioButtonGroup AdvancedDressingsOptions;
        LabeledSwitch Services;
        RadioButtonGroup ServicesOptions;

        Header FollowUpHeader;
        RadioButtonGroup FollowUpOptions;

        Header NotesHeader;

        TextEditorField Notes;


        Xamarin.Forms.Button Submit;


        #endregion

        /// <summary>
        /// True only after the latest city lookup for the current ZIP returned at least one city;
        /// OnZIPChanged resets it on every change, and DoesRequestorZIPExists turns a false value
        /// into a ZIP error.
        /// </summary>
        bool RequestorZIPExists = false;
        /// <summary>
        /// Set while the form is being prefilled, so that a lookup returning several cities can
        /// select the saved facility city; OnZIPChanged clears it only in that multi-city branch.
        /// </summary>
        bool Populating = false;

        #region Data structures

        /// <summary>
        /// Lookup rows for the three product groups and the follow-up group, filtered and sorted in
        /// Populate; they stay empty when the session has no lookups, which leaves those groups
        /// without options.
        /// </summary>
        List<LookupItem> vacOptions = new List<LookupItem>();
        List<LookupItem> dressingOptions = new List<LookupItem>();
        List<LookupItem> serviceOptions = new List<LookupItem>();
        List<LookupItem> followupOptions = new List<LookupItem>();

        #endregion


        #region Constructor

        /// <summary>
        /// Every control must exist before Populate runs, because Populate writes options and
        /// values into them. That is why it is the last step here.
        /// </summary>
        public CreateConnectPage() : base()
        {
            this.ThemeColor = IonColors.ConnectThemeBackgroundColor;
            this.Title = Internationalization .Translate(CreateConnectTitle);

            NavigationPage.SetBackButtonTitle(this, Internationalization .Translate(CreateConnectBackTitle));

            Header = new InfoHeader(CreateConnectHeader, "InformationHelp.png");
            RequestorHeader = new Header(CreateConnectRequestorHeader, true, LabelTypeStyle.Bold16Instructions, LabelTypeViewStyle.Line);

            // The first requestor entry has no previous button and City, the last one, has no next
            // button, marking the two ends of the keyboard navigation run. inputLimit caps typed
            // length, for example 25 characters for each name.
            RequestorFirstName = new TextEntryField(CreateConnectRequestorFirstName, EntryFieldTypeStyle.FirstRow, EntryFieldTypeStyle.Information, EntryFieldTypeViewStyle.Grouped, true)
            { Keyboard = Keyboard.Text, withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, HiddenTopSeparator=true, KeyboardAccesoryThemeColor = this.ThemeColor };
            RequestorLastName = new TextEntryField(CreateConnectRequestorLastName, EntryFieldTypeStyle.FirstRow, EntryFieldTypeStyle.Information, EntryFieldTypeViewStyle.Grouped, true)
            { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 25, KeyboardAccesoryThemeColor = this.ThemeColor };
            RequestorLicenseType = new TextPickerField(CreateConnectRequestorLicenseType, PickerFieldTypeStyle.LabelOnLeft, PickerFieldTypeStyle.Information, PickerFieldTypeViewStyle.Grouped, true)
            { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = this.ThemeColor };
            // Phone and ZIP carry the app's country and language plus a validator type, and
            // SetValidationOptions is called on each only after the initializer has set both.
            RequestorPhoneNumber = new TextEntryField(CreateConnectRequestorPhoneNumber, EntryFieldTypeStyle.FirstRow, EntryFieldTypeStyle.Information, EntryFieldTypeViewStyle.Grouped, true)
            {
                Keyboard = Keyboard.Telephone, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, withExtension = true, returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language }, Validator = ValidatorType.PrimaryCareGiver, KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequestorPhoneNumber.SetValidationOptions();
            RequestorEmail = new TextEntryField(CreateConnectRequestorEmail, EntryFieldTypeStyle.FirstRow, EntryFieldTypeStyle.Information, EntryFieldTypeViewStyle.Grouped, true)
            { Keyboard = Keyboard.Email, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 40, KeyboardAccesoryThemeColor = this.ThemeColor };
            RequestorFacilityName = new TextEntryField(CreateConnectRequestorFacilityName, EntryFieldTypeStyle.FirstRow, EntryFieldTypeStyle.Information, EntryFieldTypeViewStyle.Grouped, true)
            { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 45, KeyboardAccesoryThemeColor = this.ThemeColor };
            RequestorFacilityType = new TextPickerField(CreateConnectRequestorFacilityType, PickerFieldTypeStyle.LabelOnLeft, PickerFieldTypeStyle.Information, PickerFieldTypeViewStyle.Grouped, true)
            { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = this.ThemeColor };
            RequestorZIP = new TextEntryField(CreateConnectRequestorZIP, EntryFieldTypeStyle.FirstRow, EntryFieldTypeStyle.Information, EntryFieldTypeViewStyle.Grouped, true)
            {
                withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.Postal,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequestorZIP.SetValidationOptions();
            RequestorCity = new TextPickerField(CreateConnectRequestorCity, PickerFieldTypeStyle.LabelOnLeft, PickerFieldTypeStyle.Information, PickerFieldTypeViewStyle.Grouped, true)
            { withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = this.ThemeColor };


            // Only the products and follow-up headers get the extra error label style, and
            // Validate sets inError on exactly these two when nothing is selected.
            ProductsHeader = new Header(CreateConnectProductsHeader, true, LabelTypeStyle.Bold16Instructions, LabelTypeStyle.Bold16Error, LabelTypeViewStyle.Line);
            VACTherapy = new LabeledSwitch(CreateConnectVACTherapy, SwitchLabelTypeStyle.FirstRow, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Line) { HiddenTopSeparator=true,  SetThemeColor = this.ThemeColor, IsThemeColorOnLabel = true };
            VACTherapyOptions = new RadioButtonGroup(RadioButtonLabelTypeStyle.List, RadioButtonLabelTypeStyle.Default, RadioButtonLabelTypeStyle.Line) { SelectedColorTheme = "ConnectBlueCircleSelected.png" };
            // The group's BindingContext is its own switch, so the one-way binding on the switch's
            // Value property shows the options while the switch is on and hides them when it is
            // off.
            VACTherapyOptions.BindingContext = VACTherapy;
            VACTherapyOptions.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));
            AdvancedDressings = new LabeledSwitch(CreateConnectAdvancedDressing, SwitchLabelTypeStyle.FirstRow, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Line) {  SetThemeColor = this.ThemeColor, IsThemeColorOnLabel = true };
            AdvancedDressingsOptions = new RadioButtonGroup(RadioButtonLabelTypeStyle.List, RadioButtonLabelTypeStyle.Default, RadioButtonLabelTypeStyle.Line) { SelectedColorTheme = "ConnectBlueCircleSelected.png" };
            AdvancedDressingsOptions.BindingContext = AdvancedDressings;
            AdvancedDressingsOptions.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));
            Services = new LabeledSwitch(CreateConnectServices, SwitchLabelTypeStyle.FirstRow, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Line) {  SetThemeColor = this.ThemeColor, IsThemeColorOnLabel = true };
            ServicesOptions = new RadioButtonGroup(RadioButtonLabelTypeStyle.List, RadioButtonLabelTypeStyle.Default, RadioButtonLabelTypeStyle.Line) { SelectedColorTheme = "ConnectBlueCircleSelected.png" };
            ServicesOptions.BindingContext = Services;
            ServicesOptions.SetBinding(IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            FollowUpHeader = new Header(CreateConnectFollowUpHeader, true, LabelTypeStyle.Bold16Instructions, LabelTypeStyle.Bold16Error, LabelTypeViewStyle.Line);
            // Follow-up choices have no switch in front of them, so this group is always visible.
            FollowUpOptions = new RadioButtonGroup(RadioButtonLabelTypeStyle.List, RadioButtonLabelTypeStyle.Default, RadioButtonLabelTypeStyle.Line) { HiddenTopSeparator = true, SelectedColorTheme = "ConnectBlueCircleSelected.png" };

            NotesHeader = new Header(CreateConnectNotes, true, LabelTypeStyle.Bold16Instructions, LabelTypeViewStyle.Line);
            // The notes editor has only a Done accessory and no input limit is set here; its text
            // is sent unchanged under the Notes key.
            Notes = new TextEditorField(CreateConnectNotes, EntryFieldTypeStyle.Editor, EntryFieldTypeStyle.Default, EntryFieldTypeViewStyle.Grouped)
            { Keyboard = Keyboard.Text, withPrev = false, withNext = false, withDone = true, returnKey = ReturnKey.Default, HiddenTopSeparator = true, KeyboardAccesoryThemeColor=this.ThemeColor };

            // The button takes the theme colour as its background; its Clicked handler is attached
            // in RegisterEvents, not here.
            Submit = new Xamarin.Forms.Button() { StyleId = CreateConnectSend, AutomationId=CreateConnectSend, Text = Internationalization .Translate(CreateConnectSend), Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = this.ThemeColor };

            base.Setlayout();

            // Populate is async void, so the constructor does not wait for it, and the ZIP lookup
            // it starts can finish after construction returns.
            Populate();
        }

        #endregion



        #region Layouts

        /// <summary>
        /// Adds nothing of its own; EntriesList and Content are filled only by SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // EntriesList receives the text entries, the pickers and the notes editor in on-screen
            // order before AssignTagId runs. The switches and radio groups are not added to it.
            EntriesList.Add(RequestorFirstName);
            EntriesList.Add(RequestorLastName);
            EntriesList.Add(RequestorLicenseType);
            EntriesList.Add(RequestorPhoneNumber);
            EntriesList.Add(RequestorEmail);
            EntriesList.Add(RequestorFacilityName);
            EntriesList.Add(RequestorFacilityType);
            EntriesList.Add(RequestorZIP);
            EntriesList.Add(RequestorCity);

            EntriesList.Add(Notes);


            base.AssignTagId();

            StackLayout stkVerticalMain = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };

            // A fixed 10-unit gap above the form; a 30-unit gap is added below it at the end of
            // the scroll content.
            stkVerticalMain.Children.Add(new ContentView() { HeightRequest = 10 });

            stkVerticalMain.Children.Add(new ContentVerticalStartLayout(new List<View>()
            {
                new ContentFrame(new List<View>()
                {
                    this.Header
                }) { SetBackgroundColor = this.ThemeColor },

                this.RequestorHeader,
                new ContentFrame(new List<View>()
                {
                    this.RequestorFirstName, this.RequestorLastName, this.RequestorLicenseType, this.RequestorPhoneNumber, this.RequestorEmail, RequestorFacilityName, RequestorFacilityType, RequestorZIP, RequestorCity
                }),


                this.ProductsHeader,
                new ContentFrame(new List<View>()
                {
                    this.VACTherapy, this.VACTherapyOptions, this.AdvancedDressings, this.AdvancedDressingsOptions, this.Services, this.ServicesOptions
                }),

                this.FollowUpHeader,
                new ContentFrame(new List<View>()
                {
                    this.FollowUpOptions
                }),

                this.NotesHeader,
                new ContentFrame(new List<View>()
                {
                    this.Notes
                }),

            }));

            stkVerticalMain.Children.Add(new ContentView() { HeightRequest = 30 });

            // Stored in the inherited scrollView field rather than a local, so code outside this
            // method can reach the scroller.
            scrollView = new CustomScrollView { Content = stkVerticalMain };
            var verticalStackPrincipalWithFooter = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            verticalStackPrincipalWithFooter.Children.Add(this.scrollView);

            // Only the form scrolls. The expanding spacer pushes Submit and the device footer to
            // the bottom of the screen, so the button stays in view whatever the scroll position.
            verticalStackPrincipalWithFooter.Children.Add(new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand });
            verticalStackPrincipalWithFooter.Children.Add(Submit);
            verticalStackPrincipalWithFooter.Children.Add(base.SetiPhoneXFooter());

            this.Content = verticalStackPrincipalWithFooter;

        }

        #endregion

        #region Methods

        /// <summary>
        /// The processing flag makes a second tap during a running send do nothing. Every exit
        /// turns the flag back off: the validation failure, each of the four callbacks and the
        /// catch.
        /// </summary>
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            if (IsProcessing)
                return;

            IsProcessingOn();

            if (Validate())
            {

                WaitShow("PleaseWait");


                try
                {
                    // All values travel as strings in one flat dictionary, with the session ID
                    // under key and this page's EntityGUID alongside the form fields.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("key", App.SessionState.Session.SessionID);
                    parameters.Add("RequestorFirstName", this.RequestorFirstName.Value);
                    parameters.Add("RequestorLastName", this.RequestorLastName.Value);
                    parameters.Add("RequestorFacilityName", this.RequestorFacilityName.Value);
                    parameters.Add("RequestorFacilityType", this.RequestorFacilityType.Value);
                    parameters.Add("RequestorPostalCode", this.RequestorZIP.Value);
                    // City picker values have the form City, State as built in OnZIPChanged, so
                    // splitting on the comma yields both parts; for example, Springfield, IL gives
                    // Springfield and IL after trimming.
                    parameters.Add("RequestorCity", this.RequestorCity.Value.Split(new char[]{ ',' })[0].Trim());
                    parameters.Add("RequestorState", this.RequestorCity.Value.Split(new char[] { ',' })[1].Trim());
                    parameters.Add("RequestorEmail", this.RequestorEmail.Value);
                    parameters.Add("RequestorPhone", this.RequestorPhoneNumber.Value);
                    parameters.Add("RequestorLicenseType", this.RequestorLicenseType.Value);
                    parameters.Add("Notes", this.Notes.Value);
                    parameters.Add("EntityGUID", this.EntityGUID);
                  
                    // Each selected option from the four radio groups becomes its own key with the
                    // value 1, so a selected option X adds X=1. Dictionary.Add throws on a
                    // repeated key, and that throw lands in the catch below.
                    foreach (var option in VACTherapyOptions.Value)
                        parameters.Add(option, "1");
                    foreach (var option in AdvancedDressingsOptions.Value)
                        parameters.Add(option, "1");
                    foreach (var option in ServicesOptions.Value)
                        parameters.Add(option, "1");
                    foreach (var option in FollowUpOptions.Value)
                        parameters.Add(option, "1");

                    // SubmitConnect takes four commands in this order: success with the parsed
                    // response, a general failure, an HTTP response error and a string error. Each
                    // one closes the wait dialog before doing anything else.
                    ProviderServices providerServices = new ProviderServices();

                    await providerServices.SubmitConnect(
                        parameters,
                        new Command<InformationRequestResponse>(async (InformationRequestResponse informationrequestresponse) =>
                        {
                            // On success the send time is recorded, the app rating counter goes up
                            // by one and the returned request is appended to the session's request
                            // list. The thank-you alert comes last.
                            base.TrackElapsedSendTime();

                            await WaitDismiss();
                            AppSettings.Rating++;
                            App.SessionState.InformationRequests.InformationRequest.Add(informationrequestresponse.InformationRequest);
                            base.DisplayOKAlert("ThankYou", CreateConnectSuccess, true);
                            IsProcessingOff();
                        }),
                        new Command(async (object o) =>
                        {
                            await WaitDismiss();
                            base.DisplayOKAlert("ErrorMeesageTitle", CreateConnectSendError);
                            IsProcessingOff();
                        }),
                        new Command<HttpResponseMessage>(async (HttpResponseMessage ionrestResponse) =>
                        {
                            await this.WaitDismiss();
                            // HTTP and message failures go to the base connectivity handler rather
                            // than to the generic send-error alert.
                            await base.HandleConnectivityError(ionrestResponse);
                            IsProcessingOff();
                        }),
                        new Command<string>(async (string strMessage) =>
                        {
                            await this.WaitDismiss();
                            await base.HandleConnectivityError(strMessage);
                            IsProcessingOff();
                        }));
                }
                catch
                {
                    // Any exception thrown while building the parameters or awaiting the call ends
                    // here and shows the same alert as the general failure callback.
                    await WaitDismiss();
                    base.DisplayOKAlert("ErrorMeesageTitle", CreateConnectSendError);
                    IsProcessingOff();
                }
            }
            else
            {
                // Validate has already marked the bad fields and scrolled to the first one; this
                // alert only asks the user to correct them.
                base.DisplayOKAlert("ValidationTitle", "ValidationMessage");
                IsProcessingOff();
            }
        }

        /// <summary>
        /// Every field validator runs before any result is checked, so all invalid fields are
        /// marked at once. The method then returns false at the first error in screen order, after
        /// ScrollIfError brings it into view, and returns true only when no field or header is in
        /// error.
        /// </summary>
        public bool Validate()
        {
            RequestorFirstName.Validate();
            RequestorLastName.Validate();
            RequestorLicenseType.Validate();
            RequestorPhoneNumber.Validate();
            RequestorEmail.Validate();
            RequestorFacilityName.Validate();
            RequestorFacilityType.Validate();
            RequestorZIP.Validate();
            // Runs after the ZIP's own validator, so a badly formed ZIP keeps that error and only
            // a well-formed ZIP with no known cities is flagged here.
            DoesRequestorZIPExists();
            RequestorCity.Validate();


            // Products need at least one choice across the three groups together, so one dressing
            // option and nothing else passes. Follow-up needs a choice in its own group.
            if (VACTherapyOptions.Value.Count == 0 && AdvancedDressingsOptions.Value.Count == 0 && ServicesOptions.Value.Count == 0)
                ProductsHeader.inError = true;
            if (FollowUpOptions.Value.Count == 0)
                FollowUpHeader.inError = true;


            if (ScrollIfError(RequestorFirstName)) return false;
            if (ScrollIfError(RequestorLastName)) return false;
            if (ScrollIfError(RequestorLicenseType)) return false;
            if (ScrollIfError(RequestorPhoneNumber)) return false;
            if (ScrollIfError(RequestorEmail)) return false;
            if (ScrollIfError(RequestorFacilityName)) return false;
            if (ScrollIfError(RequestorFacilityType)) return false;
            if (ScrollIfError(RequestorZIP)) return false;
            if (ScrollIfError(RequestorCity)) return false;


            if (ScrollIfError(ProductsHeader)) return false;

            if (ScrollIfError(FollowUpHeader)) return false;

            return true;

        }

        /// <summary>
        /// Leaves the ZIP's state alone when the ZIP already failed its own validation or is
        /// hidden. Otherwise a ZIP whose lookup found no city becomes an error.
        /// </summary>
        void DoesRequestorZIPExists()
        {
            if (!RequestorZIP.inError && RequestorZIP.IsVisible)
                RequestorZIP.inError = !RequestorZIPExists;
        }

        /// <summary>
        /// Handles each ZIP text change. The flag is reset first, so until a lookup succeeds for
        /// the current text, Validate treats the ZIP as unknown.
        /// </summary>
        public async void OnZIPChanged(object sender, EventArgs e)
        {
            RequestorZIPExists = false;
          
            // With no ZIP entered there is nothing to look up, so only the chosen city is cleared
            // and the previous picker options stay.
            if (!RequestorZIP.inEntered)
            {
                RequestorCity.Value = "";
                return;
            }

            // Old cities are removed before the lookup, so the picker does not offer cities from a
            // previous ZIP while the new lookup is running.
            RequestorCity.ClearPickerOptions();


            ProviderServices providerServices = new ProviderServices();
            // This is awaited inside an async void handler, so an exception from the lookup is not
            // caught here. Quick typing can start several lookups; only the one for the ZIP still
            // in the field sets the picker.
            string requestedZIP = RequestorZIP.Value;
            var cities = await providerServices.GetCities(requestedZIP, AppSettings.Country);
            if (requestedZIP != RequestorZIP.Value)
                return;

            // Zero cities leaves the flag false, so Validate will flag the ZIP, and the picker
            // stays empty.
            RequestorZIPExists = cities.Count > 0;

            if (RequestorZIPExists)
            {
                // Options get an empty first entry and the state after each city, matching the
                // City, State text that OnSubmitEvent later splits.
                this.RequestorCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(cities, withEmptyTop: true ,withState: true));
                // A single match is chosen automatically; for example, one result Springfield in
                // IL sets the value Springfield, IL.
                if (cities.Count == 1)
                {
                    this.RequestorCity.Value = cities[0].CityName + ", " + cities[0].StateCode;                    
                }

                // With several matches the user picks, except during prefill. Then the saved
                // facility city is chosen if both the saved city and state are non-empty and some
                // result has that city name; the saved state is used as stored and is not checked
                // against the results.
                if (cities.Count > 1 && Populating) 
                {
                    if (App.SessionState.LocalSettings.FacilityCity != string.Empty && App.SessionState.LocalSettings.FacilityState != string.Empty)
                        if (cities.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0)
                            this.RequestorCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;

                    // Cleared only here, so the prefill choice applies to the first lookup that
                    // returns several cities.
                    Populating = false;
                }
            }
        }

        /// <summary>
        /// Fills every option list from the session lookups, copies profile and saved facility
        /// values into the fields, and finally starts the ZIP lookup. It contains no await, so it
        /// runs to its end synchronously. Any exception is swallowed, leaving whatever fields were
        /// set before it.
        /// </summary>
        public async void Populate()
        {
            Populating = true;
            try
            {
                List<LookupItem> companyTypes = new List<LookupItem>();
                List<LookupItem> relationshipToPatient = new List<LookupItem>();

                // Lookup types are compared upper-cased, so a stored license_type matches
                // LICENSE_TYPE, and each list is sorted by LookupSort. When the session has no
                // lookups, every list stays empty.
                if (App.SessionState.Lookups.Lookup.Count > 0)
                {

                    // companyTypes holds the license-type rows for the license picker;
                    // relationshipToPatient holds the company-type rows for the facility-type
                    // picker.
                    companyTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "LICENSE_TYPE").OrderBy(x => x.LookupSort).ToList();
                    relationshipToPatient = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "COMPANY_TYPE").OrderBy(x => x.LookupSort).ToList();

                    vacOptions = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "VAC_OPTION").OrderBy(x => x.LookupSort).ToList();
                    dressingOptions = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "ADVANCED_DRESSING_OPTION").OrderBy(x => x.LookupSort).ToList();
                    serviceOptions = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "SERVICES_OPTION").OrderBy(x => x.LookupSort).ToList();
                    followupOptions = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "FOLLOWUP_OPTION").OrderBy(x => x.LookupSort).ToList();


                }


                // The two pickers get a leading empty option, true here, while the radio groups
                // get none; the trailing false passed to SetOptions is kept as given.
                RequestorLicenseType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(companyTypes, true));
                RequestorFacilityType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(relationshipToPatient, true));

                VACTherapyOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(vacOptions, false), false);
                AdvancedDressingsOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(dressingOptions, false), false);
                ServicesOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(serviceOptions, false), false);
                FollowUpOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(followupOptions, false), false);


                RequestorFirstName.Value = App.SessionState.Profile.FirstName;
                RequestorLastName.Value = App.SessionState.Profile.LastName;
                // License type and company type are not strings in the profile, so they are set
                // through ToString.
                RequestorLicenseType.Value = App.SessionState.Profile.LicenseType.ToString();
                RequestorPhoneNumber.Value = App.SessionState.Profile.PhoneNo;
                RequestorEmail.Value = App.SessionState.Profile.EmailAddress;
                RequestorFacilityName.Value = App.SessionState.LocalSettings.FacilityName;
                RequestorFacilityType.Value = App.SessionState.Profile.CompanyType.ToString();
                RequestorZIP.Value = App.SessionState.LocalSettings.FacilityZipCode;

                RequestorZIPExists = true;
                RequestorZIP.Validate();
                // Calls the ZIP handler directly so the city picker is filled for the saved ZIP
                // while Populating is still true, letting a saved city be chosen among several
                // matches. The handler resets RequestorZIPExists before its lookup.
                OnZIPChanged(RequestorZIP, null);
            }
            catch
            {
            }
        }

        #endregion

        #region OverRides

        /// <summary>
        /// While the session has not timed out, the navigation bar takes this page's theme colour
        /// and the master page gesture is turned off. OnDisappearing turns it back on under the
        /// same condition.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, this.ThemeColor);
                App.MasterPage.IsGestureEnabled = false;
            }
        }

        /// <summary>
        /// Restores the master page gesture that OnAppearing disabled, again only when the session
        /// has not timed out.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (!AppSettings.TimedOut)
            {
                App.MasterPage.IsGestureEnabled = true;
            }
        }

        /// <summary>
        /// Runs on every toggle of any of the three switches, on or off. It calls SetOff only on
        /// the group paired with the sender, which is matched by reference.
        /// </summary>
        public void OnCustomSwitchToggled(object sender, EventArgs e)
        {

            if (sender == VACTherapy)
                VACTherapyOptions.SetOff();

            if (sender == AdvancedDressings)
                AdvancedDressingsOptions.SetOff();

            if (sender == Services)
                ServicesOptions.SetOff();
        }

        /// <summary>
        /// Keeps the products header's inEntered in step with the three groups: true when any group
        /// has a selection, false when all three are empty.
        /// </summary>
        public void OnProductsSelectionChanged(object sender, EventArgs e)
        {
            if (VACTherapyOptions.Value.Count == 0 && AdvancedDressingsOptions.Value.Count == 0 && ServicesOptions.Value.Count == 0)
            {
                ProductsHeader.inEntered = false ;
                return;
            }

            ProductsHeader.inEntered = true;
        }

        /// <summary>
        /// Applies the same rule to the single follow-up group and its header.
        /// </summary>
        public void OnFollowUpSelectionChanged(object sender, EventArgs e)
        {
            if (FollowUpOptions.Value.Count == 0)
            {
                FollowUpHeader.inEntered = false;
                return;
            }

            FollowUpHeader.inEntered = true;
        }



        /// <summary>
        /// Wires each control's own events and then this page's handlers, skipping any null
        /// control. UnRegisterEvents removes the same set, so a handler added here needs a matching
        /// removal there.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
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
                // The ZIP is the only field with a TextChanged handler, and that handler drives
                // the city lookup.
                RequestorZIP.TextChanged += OnZIPChanged;
                RequestorZIP.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (RequestorCity != null)
            {
                RequestorCity.RegisterEvents();
                RequestorCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }



            if (this.VACTherapy != null)
            {
                this.VACTherapy.RegisterEvents();
                this.VACTherapy.CustomSwitchToggled += OnCustomSwitchToggled;
            }
            if (this.VACTherapyOptions != null)
            {
                this.VACTherapyOptions.RegisterEvents();
                this.VACTherapyOptions.SelectionChanged += OnProductsSelectionChanged;
            }
            if (this.AdvancedDressings != null)
            {
                this.AdvancedDressings.RegisterEvents();
                this.AdvancedDressings.CustomSwitchToggled += OnCustomSwitchToggled;
            }
            if (this.AdvancedDressingsOptions != null)
            {
                this.AdvancedDressingsOptions.RegisterEvents();
                this.AdvancedDressingsOptions.SelectionChanged += OnProductsSelectionChanged;
            }
            if (this.Services != null)
            {
                this.Services.RegisterEvents();
                this.Services.CustomSwitchToggled += OnCustomSwitchToggled;
            }
            if (this.ServicesOptions != null)
            {
                this.ServicesOptions.RegisterEvents();
                this.ServicesOptions.SelectionChanged += OnProductsSelectionChanged;
            }
            if (this.FollowUpOptions != null)
            {
                this.FollowUpOptions.RegisterEvents();
                this.FollowUpOptions.SelectionChanged += OnFollowUpSelectionChanged;
            }


            if (Notes != null)
            {
                Notes.RegisterEvents();
                Notes.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            // This is where OnSubmitEvent is attached to the button's Clicked event.
            if (Submit != null)
                Submit.Clicked += this.OnSubmitEvent;

        }

        /// <summary>
        /// Mirrors RegisterEvents, with facility type and name in swapped order. The order has no
        /// effect because each handler is removed from its own control.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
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
            if (RequestorFacilityType != null)
            {
                RequestorFacilityType.UnRegisterEvents();
                RequestorFacilityType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequestorFacilityName != null)
            {
                RequestorFacilityName.UnRegisterEvents();
                RequestorFacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequestorZIP != null)
            {
                RequestorZIP.UnRegisterEvents();
                RequestorZIP.TextChanged -= OnZIPChanged;
                RequestorZIP.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (RequestorCity != null)
            {
                RequestorCity.UnRegisterEvents();
                RequestorCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (this.VACTherapy != null)
            {
                this.VACTherapy.UnRegisterEvents();
                this.VACTherapy.CustomSwitchToggled -= OnCustomSwitchToggled;
            }
            if (this.VACTherapyOptions != null)
            {
                this.VACTherapyOptions.UnRegisterEvents();
                this.VACTherapyOptions.SelectionChanged -= OnProductsSelectionChanged;
            }
            if (this.AdvancedDressings != null)
            {
                this.AdvancedDressings.UnRegisterEvents();
                this.AdvancedDressings.CustomSwitchToggled -= OnCustomSwitchToggled;
            }
            if (this.AdvancedDressingsOptions != null)
            {
                this.AdvancedDressingsOptions.UnRegisterEvents();
                this.AdvancedDressingsOptions.SelectionChanged -= OnProductsSelectionChanged;
            }
            if (this.Services != null)
            {
                this.Services.UnRegisterEvents();
                this.Services.CustomSwitchToggled -= OnCustomSwitchToggled;
            }
            if (this.ServicesOptions != null)
            {
                this.ServicesOptions.UnRegisterEvents();
                this.ServicesOptions.SelectionChanged -= OnProductsSelectionChanged;
            }
            if (this.FollowUpOptions != null)
            {
                this.FollowUpOptions.UnRegisterEvents();
                this.FollowUpOptions.SelectionChanged -= OnFollowUpSelectionChanged;
            }


            if (Notes != null)
            {
                Notes.UnRegisterEvents();
                Notes.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (Submit != null)
                Submit.Clicked -= this.OnSubmitEvent;

        }

        #endregion
    }
}
