/*
 * Shows a form for adding a patient, prefilled from a PatientInfoValues object, and sends it to
 * ProviderServices.AddPatientInfo when the create button is tapped. The constructor builds every
 * field and the button before layout runs, and SetPhoneLayout arranges them inside a scroll view
 * with the button pinned below it. RegisterEvents wires the button to OnSubmitEvent, which checks
 * the IsProcessing flag, runs Validate, and then posts the values together with the entity GUID
 * and session ID. Each outcome callback dismisses the wait indicator and turns IsProcessing off
 * before showing an alert, so the button can be used again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Forms;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using belroRel.Views;
using System.Diagnostics;
using Controls = beldeLin.Controls;

namespace belroRel
{
    /// <summary>
    /// Page that extends iOnHEALINGBasePage; it relies on that base for IsProcessing, EntriesList,
    /// ScrollIfError, the alert helpers and the wait indicator.
    /// </summary>
    public class SolreVexCreatePatientPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Translation and control keys: several are passed to Internationalization.Translate, and
        /// the others go to the field and header constructors. The button's key also serves as its
        /// StyleId and AutomationId.
        /// </summary>
        private const string SolreVexCreatePatientTitle = "SolreVexCreatePatientTitle";
        private const string SolreVexCreatePatientBackTitle = "SolreVexCreatePatientBackTitle";
        private const string SolreVexCreatePatientInfoHeader = "SolreVexCreatePatientInfoHeader";
        private const string SolreVexCreatePatientPatientHeader = "SolreVexCreatePatientPatientHeader";
        private const string SolreVexCreatePatientPatientFirstName = "SolreVexCreatePatientPatientFirstName";
        private const string SolreVexCreatePatientPatientLastName = "SolreVexCreatePatientPatientLastName";
        private const string SolreVexCreatePatientPatientDOB = "SolreVexCreatePatientPatientDOB";
        private const string SolreVexCreatePatientPatientGender = "SolreVexCreatePatientPatientGender";
        private const string SolreVexCreatePatientPatientZIPCode = "SolreVexCreatePatientPatientZIPCode";
        private const string SolreVexCreatePatientPatientVacTherapyInfoHeader = "SolreVexCreatePatientPatientVacTherapyInfoHeader";
        private const string SolreVexCreatePatientTherapyUnitNumber = "SolreVexCreatePatientTherapyUnitNumber";
        private const string SolreVexCreatePatientRentalOrderNumber = "SolreVexCreatePatientRentalOrderNumber";
        private const string SolreVexCreatePatientCreatePatientProfile = "SolreVexCreatePatientCreatePatientProfile";
        private const string SupportContactNumber = "SupportContactNumber";
        private const string SolreVexCreatePatientError = "SolreVexCreatePatientError";
        private const string SuccessAddPatient = "SuccessAddPatient";

        /// <summary>
        /// Form controls created once in the constructor and reused by layout, validation,
        /// submission and event wiring.
        /// </summary>
        private InfoHeader InfHeader;
        private Header PatientHeader;
        private TextEntryField PatientFirstName;
        private TextEntryField PatientLastName;
        private AdvancedDatePickerField PatientDateOfBirth;
        private TextEntryField PatientZipCode;
        private Header VacTherapyInformationHeader;
        private TextEntryField TherapyUnitNumber;
        private TextEntryField RentalOrderNumber;

        private Button CreatePatient;

        public SolreVexCreatePatientPage(PatientInfoValues patientInfoForm)
        {
            // Set first because every field below copies ThemeColor into its keyboard accessory,
            // and the button uses it as its background.
            ThemeColor = IonColors.OutcomesThemeBackgroundColor;

            Title = Internationalization.Translate(SolreVexCreatePatientTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SolreVexCreatePatientBackTitle));
            this.InfHeader = new InfoHeader(SolreVexCreatePatientInfoHeader, "InformationHelp.png");
            this.PatientHeader = new Header(SolreVexCreatePatientPatientHeader, true, LabelTypeStyle.Description, LabelTypeViewStyle.IndentOne);
            // First name starts empty and is the first entry, so it has no Previous key. Input
            // stops at 25 characters.
            this.PatientFirstName = new TextEntryField(SolreVexCreatePatientPatientFirstName, EntryFieldTypeStyle.Required, EntryFieldTypeStyle.Editable, EntryFieldTypeViewStyle.IndentOne, true, false)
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

            // Last name is prefilled from the incoming form. Like the first name, it is capped at
            // 25 characters.
            this.PatientLastName = new TextEntryField(SolreVexCreatePatientPatientLastName, EntryFieldTypeStyle.Required, EntryFieldTypeStyle.Editable, EntryFieldTypeViewStyle.IndentOne, true, false)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = ThemeColor,
                Value = patientInfoForm.LastName
            };

            // Allowed dates run from 115 years before today up to today. UnselectedDateValue is
            // one day after that maximum, so it can never be a valid choice.
            this.PatientDateOfBirth = new AdvancedDatePickerField(SolreVexCreatePatientPatientDOB, PickerFieldTypeStyle.Required, PickerFieldTypeStyle.Selectable, PickerFieldTypeViewStyle.IndentOne, DateTime.Now.Date.AddYears(-115), DateTime.Now.Date, "PickerDateShortFormat", true, false, false, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor,
                Value = Convert.ToDateTime(patientInfoForm.DateOfBirth)
            };

            // Validation of the ZIP code uses the zipcode validator with the app's current country
            // and language settings.
            this.PatientZipCode = new TextEntryField(SolreVexCreatePatientPatientZIPCode, EntryFieldTypeStyle.Required, EntryFieldTypeStyle.Editable, EntryFieldTypeViewStyle.IndentOne, true, false)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization()
                {
                    Country = AppSettings.Country,
                    Language = AppSettings.Language,
                },
                Validator = Controls.Validators.ValidatorType.zipcode,
                KeyboardAccesoryThemeColor = ThemeColor,
                Value = patientInfoForm.ZipCode
            };

            this.VacTherapyInformationHeader = new Header(SolreVexCreatePatientPatientVacTherapyInfoHeader, true, LabelTypeStyle.Description, LabelTypeViewStyle.IndentOne);

            // Therapy unit number starts empty, takes at most 9 characters, and is checked with
            // the name validator.
            this.TherapyUnitNumber = new TextEntryField(SolreVexCreatePatientTherapyUnitNumber, EntryFieldTypeStyle.Required, EntryFieldTypeStyle.Editable, EntryFieldTypeViewStyle.IndentOne, true, false)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 9,
                Validator = Controls.Validators.ValidatorType.name,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Rental order number must be exactly eight digits. The 10000000–99999999 range
            // matches the 8-character limit, so an entry with a leading zero, such as 01234567,
            // reads as 1234567 and falls below the minimum.
            this.RentalOrderNumber = new TextEntryField(SolreVexCreatePatientRentalOrderNumber, EntryFieldTypeStyle.Required, EntryFieldTypeStyle.Editable, EntryFieldTypeViewStyle.IndentOne, true, false)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 8,
                Validator = Controls.Validators.ValidatorType.VACRentalOrderNumber,
                NumericFormat = "########",
                MinNumericValue = 10000000,
                MaxNumericValue = 99999999,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
                Value = patientInfoForm.VACRentalOrderNo
            };

            this.CreatePatient = new Button() { StyleId = SolreVexCreatePatientCreatePatientProfile, AutomationId = SolreVexCreatePatientCreatePatientProfile, Text = Internationalization.Translate(SolreVexCreatePatientCreatePatientProfile), Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };

            // Called only after every field and the button have been assigned, because the layout
            // code in this class places those same instances.
            Setlayout();
        }

        /// <summary>
        /// Tablet layout adds nothing beyond the base implementation, so these fields are placed
        /// only by SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();


            // Order here is the order of the form's entries; the first name comes first, matching
            // its disabled Previous key.
            EntriesList.Add(PatientFirstName);
            EntriesList.Add(PatientLastName);
            EntriesList.Add(PatientDateOfBirth);
            EntriesList.Add(TherapyUnitNumber);
            EntriesList.Add(RentalOrderNumber);

            // Runs only after EntriesList has been filled above.
            AssignTagId();
            var ContentLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };

            // 10-unit spacer above the grouped content.
            ContentLayout.Children.Add(new ContentView() { HeightRequest = 10 });

            // Three frames: the info header on the theme background, then the four patient fields
            // under their header, then the two therapy fields under theirs.
            ContentLayout.Children.Add(
                new ContentVerticalStartLayout(new List<View>()
                {
                    new ContentFrame(new List<View>(){this.InfHeader}){SetBackgroundColor = ThemeColor},
                    this.PatientHeader,
                    new ContentFrame(new List<View>(){this.PatientFirstName,
                        this.PatientLastName, this.PatientDateOfBirth, this.PatientZipCode}),
                      this.VacTherapyInformationHeader,
                      new ContentFrame(new List<View>(){this.TherapyUnitNumber, this.RentalOrderNumber}),
                }));

            ContentLayout.Children.Add(new ContentView() { HeightRequest = 30});

            // Outer stack keeps the button outside the ScrollView so it stays visible. The empty
            // expanding view pushes the button and the footer to the bottom.
            StackLayout ScrollStackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
            ScrollStackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            ScrollStackLayout.Children.Add(new ScrollView() { Content = ContentLayout });
            ScrollStackLayout.Children.Add(new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand });
            ScrollStackLayout.Children.Add(CreatePatient);
            ScrollStackLayout.Children.Add(SetiPhoneXFooter());
            Content = ScrollStackLayout;
        }

        /// <summary>
        /// Button handler. It is async void, so exceptions it does not catch itself do not return
        /// to the caller. Every exit path calls IsProcessingOff.
        /// </summary>
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            // Guard against double taps. IsProcessingOn runs before the first await, so if a
            // second Clicked handler fires for the same tap, it returns here.
            if (this.IsProcessing)
            {
                return;
            }

            IsProcessingOn();

            // Validation runs before the wait indicator is shown. The failure branch at the end
            // still calls WaitDismiss.
            if (Validate())
            {
                WaitShow("PleaseWait");

                try
                {
                    ProviderServices oProviderServices = new ProviderServices();

                    // Request fields. The date of birth is sent through DateTime.ToString with the
                    // current culture. IsLinked is always "0", and the key is the current session
                    // ID.
                    Dictionary<string, string> paramsList = new Dictionary<string, string>();
                    paramsList.Add("EntityGUID", EntityGUID);
                    paramsList.Add("PatientFirstName", PatientFirstName.Value);
                    paramsList.Add("PatientLastName", PatientLastName.Value);
                    paramsList.Add("PatientDOB", PatientDateOfBirth.Value.ToString());
                    // If any of these Value properties is null, ToString throws. The outer catch
                    // then shows the generic error alert.
                    paramsList.Add("PatientZipCode", PatientZipCode.Value.ToString());
                    paramsList.Add("VACTherapySerialNo", TherapyUnitNumber.Value.ToString());
                    paramsList.Add("RentalOrderNo", RentalOrderNumber.Value.ToString());
                    paramsList.Add("IsLinked", "0");
                    paramsList.Add("key", App.SessionState.Session.SessionID);
                    // Four callbacks go to AddPatientInfo: one taking an AddPatientInfoResp, a
                    // parameterless Command, one taking an HttpResponseMessage, and one taking a
                    // string. Each starts with the same teardown: dismiss the wait indicator,
                    // clear IsProcessing, and pause 100 ms.
                    await oProviderServices.AddPatientInfo(paramsList, new Command<Controls.iOnHealingDataEntities.AddPatientInfoResp>(async (formVersionResponse) =>
                    {
                        try
                        {
                            // Both branches do the same thing, so a null response takes the same
                            // path as a real one. The page below is removed and the success alert
                            // is still shown.
                            if (formVersionResponse != null)
                            {
                                IsProcessingOff();
                            }
                            else
                            {
                                IsProcessingOff();
                            }

                            await WaitDismiss();

                            IsProcessingOff();

                            await Task.Delay(100);

                            // Removes the page directly beneath this one, so going back skips it.
                            // With fewer than two pages on the stack, the index is -1 and the call
                            // throws; the catch below then shows the error alert instead of the
                            // success alert.
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

                            DisplayOKAlert("ThankYou", Internationalization.Translate(SuccessAddPatient), true);

                        }
                        catch(Exception ex)
                        {
                            // Reached if anything in the success path throws, including the page
                            // removal. WaitDismiss and IsProcessingOff run again here even if they
                            // already ran.
                            await WaitDismiss();

                            IsProcessingOff();

                            await Task.Delay(100);

                            DisplayOKAlert("ErrorMeesageTitle", SolreVexCreatePatientError, false);
                            // The exception is written only to the debug output; the user sees the
                            // generic error alert.
                            System.Diagnostics.Debug.WriteLine(ex.Message + "\n" + ex.StackTrace);
                        }
                    }), new Command(new Action<object>(async (object o) =>
                    {
                        await WaitDismiss();

                        IsProcessingOff();

                        await Task.Delay(100);
                        // The alert returns false when the second button is chosen. That opens the
                        // dialer with the translated support number; the "OK" button simply closes
                        // the alert.
                        if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                        {
                            Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                        }
                    })), new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                    {
                        await WaitDismiss();

                        IsProcessingOff();

                        await Task.Delay(100);

                        // Both the HTTP-response callback and the string callback pass their
                        // argument to the base's HandleConnectivityError.
                        await HandleConnectivityError(ionrestResponse);
                    }), new Command<string>(async (string strMessage) =>
                    {
                        await WaitDismiss();

                        IsProcessingOff();

                        await Task.Delay(100);

                        await HandleConnectivityError(strMessage);
                    }));
                }
                catch
                {
                    // Catches exceptions thrown while building the parameters or while awaiting
                    // AddPatientInfo itself. Exceptions inside the callbacks are not caught here.
                    await WaitDismiss();

                    IsProcessingOff();

                    await Task.Delay(100);

                    DisplayOKAlert("ErrorMeesageTitle", SolreVexCreatePatientError, false);
                }
            }
            else
            {
                await WaitDismiss();

                IsProcessingOff();

                await Task.Delay(100);

                // Shown when Validate returns false. By then ScrollIfError has already scrolled to
                // the first invalid field.
                DisplayOKAlert("ValidationTitle", "SubmitErrorValidationMessage", false);
            }
        }

        /// <summary>
        /// Two passes: first each listed field runs Validate(false), then ScrollIfError checks the
        /// fields in form order and stops at the first error. If both the last name and the rental
        /// order number are invalid, only the last name is scrolled to, and the method returns
        /// false.
        /// </summary>
        public bool Validate()
        {
            PatientFirstName.Validate(false);
            PatientLastName.Validate(false);
            PatientDateOfBirth.Validate(false);
            TherapyUnitNumber.Validate(false);
            RentalOrderNumber.Validate(false);

            // This order decides which field is brought into view when several are invalid.
            if (ScrollIfError(PatientFirstName))
                return false;

            if (ScrollIfError(PatientLastName))
                return false;

            if (ScrollIfError(PatientDateOfBirth))
                return false;

            if (ScrollIfError(PatientZipCode))
                return false;

            if (ScrollIfError(TherapyUnitNumber))
                return false;

            if (ScrollIfError(RentalOrderNumber))
                return false;

            return true;
        }

        /// <summary>
        /// Theme setup runs only when the session has not timed out.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                // Casts the master page's Detail to NavigationPage; if Detail is some other page
                // type, this cast throws.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

                // On Android only, sets the date picker's inTriggerInit flag each time the page
                // appears.
                if (Device.RuntimePlatform == Device.Android)
                    PatientDateOfBirth.inTriggerInit = true;
            }
        }

        /// <summary>
        /// Subscribes each field's own events and routes every accessory bar tap to the base
        /// OnAccessoryClickedEvent. The null checks let this run safely even before the constructor
        /// has assigned the fields.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (this.PatientFirstName != null)
            {
                this.PatientFirstName.RegisterEvents();
                this.PatientFirstName.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (this.PatientLastName != null)
            {
                this.PatientLastName.RegisterEvents();
                this.PatientLastName.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (this.PatientDateOfBirth != null)
            {
                this.PatientDateOfBirth.RegisterEvents();
                this.PatientDateOfBirth.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (this.PatientZipCode != null)
            {
                this.PatientZipCode.RegisterEvents();
                this.PatientZipCode.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (this.TherapyUnitNumber != null)
            {
                this.TherapyUnitNumber.RegisterEvents();
                this.TherapyUnitNumber.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (this.RentalOrderNumber != null)
            {
                this.RentalOrderNumber.RegisterEvents();
                this.RentalOrderNumber.AccessoryClickedEvent += this.OnAccessoryClickedEvent;
            }

            if (this.CreatePatient != null)
            {
                // This subscription is undone in UnRegisterEvents. If RegisterEvents runs twice
                // without it, one tap fires OnSubmitEvent twice, and only the IsProcessing guard
                // stops the second submission.
                this.CreatePatient.Clicked += this.OnSubmitEvent;
            }
        }

        /// <summary>
        /// Mirror of RegisterEvents. Each field and the button give up the same handlers, so the
        /// two calls must stay paired.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (this.PatientFirstName != null)
            {
                this.PatientFirstName.UnRegisterEvents();
                this.PatientFirstName.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (this.PatientLastName != null)
            {
                this.PatientLastName.UnRegisterEvents();
                this.PatientLastName.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (this.PatientDateOfBirth != null)
            {
                this.PatientDateOfBirth.UnRegisterEvents();
                this.PatientDateOfBirth.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (this.PatientZipCode != null)
            {
                this.PatientZipCode.UnRegisterEvents();
                this.PatientZipCode.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (this.TherapyUnitNumber != null)
            {
                this.TherapyUnitNumber.UnRegisterEvents();
                this.TherapyUnitNumber.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (this.RentalOrderNumber != null)
            {
                this.RentalOrderNumber.UnRegisterEvents();
                this.RentalOrderNumber.AccessoryClickedEvent -= this.OnAccessoryClickedEvent;
            }

            if (this.CreatePatient != null)
            {
                this.CreatePatient.Clicked -= this.OnSubmitEvent;
            }
        }
    }
}
