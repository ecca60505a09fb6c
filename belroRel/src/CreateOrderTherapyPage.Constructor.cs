/*
 * Builds every control of the create-order-therapy form when the page is constructed. The sections
 * are patient, insurance, ready care, requester, transition, therapy and dressing, prescription
 * and prescriber, home health agency, attachments, delivery and notes, followed by a submit
 * button. Most conditional rows get no event handlers; instead a one-way IsVisible binding ties
 * each to a switch, picker or radio group built earlier, or to a bindable property of the page.
 * The allowed date ranges are worked out from the device clock at construction time. Once all
 * controls exist, the constructor clears session media, lays the page out, populates it and trims
 * the scanned-page list.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using FreshMvvm;

using beldeLin.Controls;
using static beldeLin.Controls.Validators;
using beldeLin.Languages;
using beldeLin.Utilities.AppSettings;
using beldeLin.Styles;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;

namespace belroRel {
    public partial class CreateOrderTherapyPage : iOnHEALINGBasePage {
        /// <summary>
        /// Fills every control field of the page in a fixed order. The layout and populate calls at
        /// the end run only after all of them are assigned. Any new control has to be created above
        /// those calls, or it will still be null when they run.
        /// </summary>
        public CreateOrderTherapyPage() {
            // Must stay first. Every field initializer below copies this.ThemeColor into
            // KeyboardAccesoryThemeColor or SetThemeColor, and so does the submit button's
            // BackgroundColor. If this moved later, those controls would capture whatever
            // ThemeColor held before the assignment.
            ThemeColor = beldeLin.Styles.IonColors.OrdersThemeBackgroundColor;

            // The title and the back-button title both go through Internationalization.Translate,
            // so they show text in the current language rather than the raw resource key.
            Title = Internationalization.Translate(CreateOrderTherapyTitle);

            // Sets the text of the back button shown on pages pushed on top of this one in the
            // NavigationPage stack, not the back button of this page.
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(CreateOrderTherapyBackTitle));

            // Patient Information Variables
            this.timeValues = new List<PickerOption>();

            // timeValues has just been set to a new empty list here, and nothing else in the
            // constructor adds to it. The page header is an InfoHeader that carries the
            // "InformationHelp.png" image.
            Header = new InfoHeader(CreateOrderTherapyHeader, "InformationHelp.png");
            // Each section header uses the same caption style. The first row under a header sets
            // HiddenTopSeparator, as PatientFirstName does next, so no separator line is drawn
            // directly under the header.
            PatientHeader = new Header(CreateOrderTherapyPatientHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // PatientFirstName is the only patient field with withPrev false. Every other patient
            // field sets withPrev true. Input is capped at 14 characters, and the last name uses
            // the same cap.
            PatientFirstName = new TextEntryField(CreateOrderTherapyPatientFirstName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 14,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            PatientLastName = new TextEntryField(CreateOrderTherapyPatientLastName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 14,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // The date of birth can be chosen from today minus 115 years up to today. Both Value
            // and UnselectedDateValue are set to tomorrow, one day after the picker's maximum, so
            // the field opens holding the unselected value rather than a real birth date. For
            // example, if today is the 10th, the range ends on the 10th and the starting value is
            // the 11th.
            DateOfBirth = new AdvancedDatePickerField(CreateOrderTherapyDateOfBirth,
                                                      PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment,
                                                      PickerFieldTypeViewStyle.NoRightComponent,
                                                      DateTime.Now.Date.AddYears(-115), DateTime.Now.Date, _dateFormat:"PickerDateShortFormat", UseExtendedYearsMonts:true) {
                                                          withPrev = true,
                                                          withNext = true,
                                                          withDone = true,
                                                          withPlaceHolder = true,
                                                          UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                                                          Value = DateTime.Now.Date.AddDays(1),
                                                          KeyboardAccesoryThemeColor = this.ThemeColor
                                                      };
            // Gets a PhoneNumber validator. It also gets its own Localization object built from
            // AppSettings.Country and AppSettings.Language, so the validation can take the
            // configured country and language into account. Every phone and ZIP field below
            // repeats this pattern with a new Localization instance.
            PatientPhoneNumber = new TextEntryField(CreateOrderTherapyPatientPhoneNumber, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.PhoneNumber,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // Runs after the object initializer has finished, so Validator and InLocalization
            // already hold their values when SetValidationOptions is called. The same ordering is
            // kept for every validated field in this constructor.
            PatientPhoneNumber.SetValidationOptions();
            // Uses the email keyboard with a 50-character cap, the longest patient text limit. The
            // two address lines below are capped at 25.
            PatientEmail = new TextEntryField(CreateOrderTherapyPatientEmail, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Email,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 50,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            PatientAddress1 = new TextEntryField(CreateOrderTherapyPatientAddress1, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            PatientAddress2 = new TextEntryField(CreateOrderTherapyPatientAddress2, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // No Keyboard is set here, so the ZIP entry keeps the control's default keyboard.
            // Validation comes from the ZipCode validator with the same country and language
            // localization as the phone field.
            PatientZipCode = new TextEntryField(CreateOrderTherapyPatientZipCode, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.ZipCode,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            PatientZipCode.SetValidationOptions();
            // The city is a TextPickerField, not a free-text entry, so it takes its value from a
            // list of options rather than typed text. It sets no returnKey.
            PatientCity = new TextPickerField(CreateOrderTherapyPatientCity, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };

            //--- Insurance

            InsuranceHeader = new Header(CreateOrderTherapyInsuranceHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // InsuranceType is the binding source for the visibility of both insurance entries
            // below, so it must be created before them.
            InsuranceType = new TextPickerField(CreateOrderTherapyInsuraceType, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                HiddenTopSeparator = true,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };

            // The provider name field is shown or hidden according to the insurance type the user
            // picks.
            InsuranceProviderName = new TextEntryField(CreateOrderTherapyInsuranceProviderName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // BindingContext is set explicitly to the InsuranceType picker. Because it is
            // explicit, it is not replaced by the page's inherited context when the field is later
            // placed in the layout.
            InsuranceProviderName.BindingContext = InsuranceType;
            // One-way binding from the picker's Value to this field's IsVisible.
            // WithInLookupTypeConverter is given the codes "3", "5" and "7" and turns the selected
            // value into the visibility flag. Any change to the picker updates visibility without
            // code.
            InsuranceProviderName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string>() { "3", "5", "7" })));

            // The policy number is driven by the same InsuranceType picker as the provider name,
            // but with a longer code list.
            InsurancePolicyNumber = new TextEntryField(CreateOrderTherapyPolicyNumber, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            InsurancePolicyNumber.BindingContext = InsuranceType;
            // The list here contains every code in the provider-name list plus "1" and "2". So for
            // any type value where the converter compares against the list in the same way, the
            // policy field's list is a superset of the provider field's.
            InsurancePolicyNumber.SetBinding(TextEntryField.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay,
                                                                                           new WithInLookupTypeConverter(new List<string>() { "3", "1", "2", "5", "7" })));

            //--- Ready Care

            ReadyCareHeader = new Header(CreateOrderTherapyReadyCareHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // NotAllowedReadyCareHeader is a FieldView with its caption hidden. Its Value holds
            // the translated message, so the message shows as the row's content rather than as a
            // label.
            NotAllowedReadyCareHeader = new FieldView(CreateOrderTherapyReadyCareNotAllowedHeader) {
                HiddenTopSeparator = true,
                Value = Internationalization.Translate(CreateOrderTherapyReadyCareNotAllowedHeader),
                HiddenCaption = true
            };
            // Binds to this page, so the message follows the page's IsZipCbaReadyCareAllowed
            // bindable property rather than any control.
            NotAllowedReadyCareHeader.BindingContext = this;
            // Passes IsZipCbaReadyCareAllowed through NegateBooleanConverter. IsReadyCare below
            // binds the same property with no converter, so one page flag drives both rows in
            // opposite senses.
            NotAllowedReadyCareHeader.SetBinding(FieldView.IsVisibleProperty, new Binding(IsZipCbaReadyCareAllowedProperty.PropertyName,
                                                                                          BindingMode.OneWay,
                                                                                          new NegateBooleanConverter()));
            // IsReadyCare is the source for SerialNumber, DeliveryDate and NeedByTimePicker
            // further down, so it has to exist before those bindings are made.
            IsReadyCare = new LabeledSwitch(CreateOrderTherapyIsReadyCare) {
                SetThemeColor = this.ThemeColor,
                HiddenTopSeparator = true
            };
            IsReadyCare.BindingContext = this;
            // No converter, so the switch's IsVisible follows IsZipCbaReadyCareAllowed directly.
            IsReadyCare.SetBinding(LabeledSwitch.IsVisibleProperty, new Binding(IsZipCbaReadyCareAllowedProperty.PropertyName, BindingMode.OneWay, null));

            // SerialNumber has withPrev false, like the first field in the other sections.
            SerialNumber = new TextEntryField(CreateOrderTherapySerialNumber, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // Unlike the other ready-care rows, which bind to the page, the serial number binds to
            // the IsReadyCare switch itself. It appears only while that switch's Value is true.
            SerialNumber.BindingContext = IsReadyCare;
            // The path string comes from LabeledSwitch.ValueProperty.PropertyName and is resolved
            // on IsReadyCare, the BindingContext set just above.
            SerialNumber.SetBinding(LabeledSwitch.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));

            // The ready-care facility, contact, phone and delivery address rows all bind IsVisible
            // to the page's ReadyCareVisible bindable property. That property, not the switch,
            // controls the whole block.
            ReadyCareFacilityName = new TextEntryField(CreateOrderTherapyFacilityName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 45,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            ReadyCareFacilityName.BindingContext = this;
            // ReadyCareVisible is read with no converter, so a true value shows the facility row
            // and false hides it. The same binding is repeated on each row through
            // ReadyCareDeliveryCity.
            ReadyCareFacilityName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));
            ReadyCareContactFirstName = new TextEntryField(CreateOrderTherapyReadyCareContactFirstName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            ReadyCareContactFirstName.BindingContext = this;
            ReadyCareContactFirstName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));
            ReadyCareContactLastName = new TextEntryField(CreateOrderTherapyReadyCareContactLastName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            ReadyCareContactLastName.BindingContext = this;
            ReadyCareContactLastName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));

            // This phone field sets withExtension true, as the requester and transition phone
            // fields do, while the patient phone does not.
            ReadyCareRequestorPhoneNumber = new TextEntryField(CreateOrderTherapyRequestorPhoneNumber, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withExtension = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.PhoneNumber,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // Validation options are set before the BindingContext and binding are applied. The
            // validator depends only on the initializer values, not on visibility.
            ReadyCareRequestorPhoneNumber.SetValidationOptions();
            ReadyCareRequestorPhoneNumber.BindingContext = this;
            ReadyCareRequestorPhoneNumber.SetBinding(TextEntryField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // The ready-care delivery address uses a 25-character cap, matching the other address
            // lines in the form.
            ReadyCareDeliveryAddress1 = new TextEntryField(CreateOrderTherapyDeliveryAddress1, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            ReadyCareDeliveryAddress1.BindingContext = this;
            ReadyCareDeliveryAddress1.SetBinding(TextEntryField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));
            ReadyCareDeliveryAddress2 = new TextEntryField(CreateOrderTherapyDeliveryAddress2ReadyCare, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            ReadyCareDeliveryAddress2.BindingContext = this;
            ReadyCareDeliveryAddress2.SetBinding(TextEntryField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // The ready-care delivery ZIP gets its own ZipCode validator and Localization,
            // independent of the patient ZIP.
            ReadyCareDeliveryZipCode = new TextEntryField(CreateOrderTherapyDeliveryZipCode, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.ZipCode,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            ReadyCareDeliveryZipCode.SetValidationOptions();
            ReadyCareDeliveryZipCode.BindingContext = this;
            ReadyCareDeliveryZipCode.SetBinding(TextEntryField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // withNext is false on the ready-care city, the last row of that block.
            ReadyCareDeliveryCity = new TextPickerField(CreateOrderTherapyDeliveryCity, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            ReadyCareDeliveryCity.BindingContext = this;
            ReadyCareDeliveryCity.SetBinding(TextPickerField.IsVisibleProperty, new Binding(ReadyCareVisibleProperty.PropertyName, BindingMode.OneWay, null));
            //--- Requester

            RequesterHeader = new Header(CreateOrderTherapyRequesterHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // The requester header and every requester row bind to the page's RequestorVisible
            // bindable property. The whole requester section, header included, therefore appears
            // or disappears together.
            RequesterHeader.BindingContext = this;
            RequesterHeader.SetBinding(LabeledSwitch.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));

            // Because the header above can be hidden, the top-separator suppression is set on
            // RequesterFacilityName, the first row under it, rather than left to a separate row.
            RequesterFacilityName = new TextEntryField(CreateOrderTherapyRequesterFacilityName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor,
                HiddenTopSeparator=true
            };
            RequesterFacilityName.BindingContext = this;
            RequesterFacilityName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));
            RequesterContactFirstName = new TextEntryField(CreateOrderTherapyRequesterContactFirstName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequesterContactFirstName.BindingContext = this;
            RequesterContactFirstName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));
            RequesterContactLastName = new TextEntryField(CreateOrderTherapyRequesterContactLastName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequesterContactLastName.BindingContext = this;
            RequesterContactLastName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));

            // The requester phone combines a telephone keyboard, an extension option and
            // PhoneNumber validation. Its caption key is the same one used for the ready-care
            // requestor phone.
            RequestorPhoneNumber = new TextEntryField(CreateOrderTherapyRequestorPhoneNumber, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withExtension = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.PhoneNumber,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequestorPhoneNumber.SetValidationOptions();
            RequestorPhoneNumber.BindingContext = this;
            RequestorPhoneNumber.SetBinding(TextEntryField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));

            RequesterFacilityAddress1 = new TextEntryField(CreateOrderTherapyRequesterFacilityAddress1, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequesterFacilityAddress1.BindingContext = this;
            RequesterFacilityAddress1.SetBinding(TextEntryField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));
            RequesterFacilityAddress2 = new TextEntryField(CreateOrderTherapyRequesterFacilityAddress2, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequesterFacilityAddress2.BindingContext = this;
            RequesterFacilityAddress2.SetBinding(TextEntryField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // The requester ZIP is validated like the other ZIP entries before being bound to
            // RequestorVisible.
            RequesterFacilityZIP = new TextEntryField(CreateOrderTherapyRequesterFacilityZIP, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.ZipCode,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequesterFacilityZIP.SetValidationOptions();
            RequesterFacilityZIP.BindingContext = this;
            RequesterFacilityZIP.SetBinding(TextEntryField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // withNext is false on the requester city, which closes the requester section.
            RequesterFacilityCity = new TextPickerField(CreateOrderTherapyRequesterFacilityCity, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            RequesterFacilityCity.BindingContext = this;
            RequesterFacilityCity.SetBinding(TextPickerField.IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay, null));

            //--- Transition
            TransitionHeader = new Header(CreateOrderTherapyTransitionHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // IsTransition is the binding source for TransitionReason and every transition-from
            // field that follows. When its Value is true the whole transition block is shown.
            IsTransition = new LabeledSwitch(CreateOrderTherapyIsTransition) {
                SetThemeColor = this.ThemeColor,
                HiddenTopSeparator = true
            };
            TransitionReason = new TextPickerField(CreateOrderTherapyTransitionReason, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = false,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // Each transition row sets BindingContext to the IsTransition switch and binds
            // IsVisible to the switch's Value with no converter.
            TransitionReason.BindingContext = IsTransition;
            TransitionReason.SetBinding(TextPickerField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));

            // The transition facility name allows 50 characters, more than the requester (40) or
            // ready-care (45) facility names.
            TransitionFromFacilityName = new TextEntryField(CreateOrderTherapyTransitionFromFacilityName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 50,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromFacilityName.BindingContext = IsTransition;
            TransitionFromFacilityName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            TransitionFromContactFirstName = new TextEntryField(CreateOrderTherapyTransitionFromContactFirstName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromContactFirstName.BindingContext = IsTransition;
            TransitionFromContactFirstName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            TransitionFromContactLastName = new TextEntryField(CreateOrderTherapyTransitionFromContactLastName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                withExtension = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromContactLastName.BindingContext = IsTransition;
            TransitionFromContactLastName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            // The transition contact phone is validated with PhoneNumber. Its validation options
            // are set before it is attached to the IsTransition switch.
            TransitionFromContactPhoneNumber = new TextEntryField(CreateOrderTherapyTransitionFromContactPhoneNumber, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                withExtension = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.PhoneNumber,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromContactPhoneNumber.SetValidationOptions();
            TransitionFromContactPhoneNumber.BindingContext = IsTransition;
            TransitionFromContactPhoneNumber.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));

            TransitionFromFacilityAddress1 = new TextEntryField(CreateOrderTherapyTransitionFromFacilityAddress1, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromFacilityAddress1.BindingContext = IsTransition;
            TransitionFromFacilityAddress1.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            TransitionFromFacilityAddress2 = new TextEntryField(CreateOrderTherapyTransitionFromFacilityAddress2, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromFacilityAddress2.BindingContext = IsTransition;
            TransitionFromFacilityAddress2.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            TransitionFromFacilityZipCode = new TextEntryField(CreateOrderTherapyTransitionFromFacilityZIP, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.ZipCode,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromFacilityZipCode.SetValidationOptions();
            TransitionFromFacilityZipCode.BindingContext = IsTransition;
            TransitionFromFacilityZipCode.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            // withNext is false on the transition city, the last row driven by IsTransition.
            TransitionFromFacilityCity = new TextPickerField(CreateOrderTherapyTransitionFromFacilityCity, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            TransitionFromFacilityCity.BindingContext = IsTransition;
            TransitionFromFacilityCity.SetBinding(TextPickerField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));

            // This switch starts with IsVisible false and gets no binding here, so nothing in this
            // constructor makes it visible.
            IsTransitionAddressDelivery = new LabeledSwitch(CreateOrderTherapyTransitionAddressSameAsDelivery) {
                IsVisible = false,
                SetThemeColor = this.ThemeColor
            };

            //--- Therapy
            TherapyHeader = new Header(CreateOrderTherapyTherapyHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // timeNow is read once, so the cutoff test below and the picker's range are based on
            // the same clock reading.
            var timeNow = DateTime.Now;
            // The cutoff is 17:01:00 on the current local day.
            var cutOffTime = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 17, 1, 0);
            // After the cutoff, the earliest delivery day moves to tomorrow at midnight. For
            // example, at 16:59 the range runs from today to today plus 7 days, and at 17:30 it
            // runs from tomorrow to tomorrow plus 7 days. At exactly 17:01:00 the test is not
            // greater-than, so today is still kept.
            if(timeNow > cutOffTime) {
                timeNow = DateTime.Now.Date.AddDays(1);
            }
            // The picker's minimum is timeNow.Date and its maximum is seven days later. Its
            // UnselectedDateValue is yesterday, which is always below the minimum, whether the
            // minimum is today or tomorrow.
            DeliveryDate = new AdvancedDatePickerField(CreateOrderTherapyDeliveryDate,
                                                       PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment,
                                                       PickerFieldTypeViewStyle.NoRightComponent,
                                                       timeNow.Date, timeNow.Date.AddDays(7), _dateFormat:"PickerDateFormat") {
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor,
                UnselectedDateValue = DateTime.Now.Date.AddDays(-1)
            };
            // DeliveryDate binds to IsReadyCare through NegateBooleanConverter, the reverse of
            // SerialNumber's binding to the same switch. Turning ready care on therefore swaps
            // which of these rows are shown.
            DeliveryDate.BindingContext = IsReadyCare;
            DeliveryDate.SetBinding(AdvancedDatePickerField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));

            // The caption here is the literal "Need By Time" rather than a translation key. Its
            // visibility follows the same negated IsReadyCare binding as DeliveryDate.
            NeedByTimePicker = new TextPickerField("Need By Time", PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = false,
                KeyboardAccesoryThemeColor = this.ThemeColor
                
            };
            // The binding target is the IsVisibleProperty reached through the
            // AdvancedDatePickerField type name. The path is resolved on the IsReadyCare switch.
            NeedByTimePicker.BindingContext = IsReadyCare;
            NeedByTimePicker.SetBinding(AdvancedDatePickerField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));

            

            // StartDate allows today through today plus 10 days and uses yesterday as its
            // unselected marker, one day before the minimum. Unlike DeliveryDate it has no cutoff
            // adjustment and no visibility binding.
            StartDate = new AdvancedDatePickerField(CreateOrderTherapyStartDate,
                                                          PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment,
                                                          PickerFieldTypeViewStyle.NoRightComponent,
                                                          DateTime.Now.Date, DateTime.Now.Date.AddDays(10), _dateFormat: "PickerDateFormat") {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor,
                UnselectedDateValue = DateTime.Now.Date.AddDays(-1)
            };
            // Duration is a picker with no binding, so it is always visible.
            Duration = new TextPickerField(CreateOrderTherapyDuration,
                                                 PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment,
                                                 PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };

            DressingHeader = new Header(CreateOrderTherapyDressingHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // PrimaryDressing is the first row under the dressing header, so it hides its top
            // separator.
            PrimaryDressing = new TextPickerField(CreateOrderTherapyPrimaryDressing, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };

            // The dressing size picker follows the primary dressing. It has no binding, so the
            // constructor does not make it depend on the dressing chosen.
            PrimaryDressingSize=new TextPickerField(CreateOrderTherapyPrimaryDressingSize, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            
            // withNext is false on AdditionalSupplies, which ends the dressing group.
            AdditionalSupplies = new TextPickerField(CreateOrderTherapyAdditionalSupplies, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor= this.ThemeColor
            };

            // The prescription header is the only section header here given a second label style,
            // NarrowSubCaptionMediumHeader.
            PrescriptionHeader = new Header(CreateOrderTherapyPrescriptionHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader, LabelTypeStyle.NarrowSubCaptionMediumHeader);
            // PrescriptionMethod is a RadioButtonGroup with WithSingleSelection set.
            // PrescriberEmail's visibility is bound to it below.
            PrescriptionMethod = new RadioButtonGroup {
                WithSingleSelection = true,
                HiddenTopSeparator = true,
                SelectedColorTheme = "OrdersBlueCircleSelected.png"
            };
            PrescriberHeader = new Header(CreateOrderTherapyPrescriberHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // PrescriberFirstName starts the prescriber group with withPrev false and a hidden top
            // separator.
            PrescriberFirstName = new TextEntryField(CreateOrderTherapyPrescriberFirstName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                HiddenTopSeparator=true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            PrescriberLastName = new TextEntryField(CreateOrderTherapyPrescriberLastName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // The NPI entry uses the NPI validator with country and language localization. It sets
            // no Keyboard.
            PrescriberNPI = new TextEntryField(CreateOrderTherapyPrescriberNPI, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.NPI,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // Called after the initializer so the NPI validator and localization are already
            // assigned.
            PrescriberNPI.SetValidationOptions();
            // Uses ReturnKey.Done, where the fields before it use Next. Its visibility depends on
            // the prescription method chosen.
            PrescriberEmail = new TextEntryField(CreateOrderTherapyPrescriberEmail, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Email,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            // The source is the RadioButtonGroup. Only the name string is taken from
            // TextPickerField.ValueProperty, and it is looked up on PrescriptionMethod, so the
            // group must expose a property of that name for the binding to resolve.
            PrescriberEmail.BindingContext = PrescriptionMethod;
            // ContainsLookupTypeConverter is given "2" and maps the group's selected value to the
            // email row's visibility.
            PrescriberEmail.SetBinding(TextEntryField.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new ContainsLookupTypeConverter("2")));

            //--- Home Health Agency

            HomeAgencyHeader = new Header(CreateOrderTherapyHomeHealthAgencyHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // didKnowAdmisteringDressing drives the visibility of all six home-agency rows and of
            // HomeAgencyFrame that contains them.
            didKnowAdmisteringDressing = new LabeledSwitch(CreateOrderTherapyDidKnowAdmisteringDressing) {
                SetThemeColor = this.ThemeColor,
                HiddenTopSeparator = true
            };
            // Each home-agency row binds IsVisible directly to the switch's Value with no
            // converter.
            HomeAgencyFacilityName = new TextEntryField(CreateOrderTherapyHomeHealthAgencyFacilityName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 45,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            HomeAgencyFacilityName.BindingContext = didKnowAdmisteringDressing;
            HomeAgencyFacilityName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            // The agency phone's caption key is the one used for the patient phone, so both show
            // the same caption text.
            HomeAgencyFacilityPhoneNumber = new TextEntryField(CreateOrderTherapyPatientPhoneNumber, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.PhoneNumber,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            HomeAgencyFacilityPhoneNumber.BindingContext = didKnowAdmisteringDressing;
            HomeAgencyFacilityPhoneNumber.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            // Here validation options are set after the binding rather than before. That ordering
            // has no effect on the validator, because the binding touches only IsVisible.
            HomeAgencyFacilityPhoneNumber.SetValidationOptions();
            HomeAgencyFacilityAddress1 = new TextEntryField(CreateOrderTherapyTransitionFromFacilityAddress1, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            HomeAgencyFacilityAddress1.BindingContext = didKnowAdmisteringDressing;
            HomeAgencyFacilityAddress1.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            PatientPhoneNumber.SetValidationOptions();
            HomeAgencyFacilityAddress2 = new TextEntryField(CreateOrderTherapyHomeHealthAgencyFacilityAddress2, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            HomeAgencyFacilityAddress2.BindingContext = didKnowAdmisteringDressing;
            HomeAgencyFacilityAddress2.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            // The agency ZIP reuses the transition ZIP caption key and is validated with ZipCode
            // like the other ZIP fields.
            HomeAgencyFacilityZip = new TextEntryField(CreateOrderTherapyTransitionFromFacilityZIP, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.ZipCode,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            HomeAgencyFacilityZip.BindingContext = didKnowAdmisteringDressing;
            HomeAgencyFacilityZip.SetBinding(TextEntryField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            HomeAgencyFacilityZip.SetValidationOptions();
            HomeAgencyFacilityCity = new TextPickerField(CreateOrderTherapyTransitionFromFacilityCity, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            HomeAgencyFacilityCity.BindingContext = didKnowAdmisteringDressing;
            HomeAgencyFacilityCity.SetBinding(TextPickerField.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));
            // HomeAgencyFrame wraps the six agency rows in a frame without a shadow, with zero
            // margin and padding. The rows appear in the order listed.
            HomeAgencyFrame = new ContentFrameNoShadow(new List<View>() {
                    HomeAgencyFacilityName,
                    HomeAgencyFacilityPhoneNumber,
                    HomeAgencyFacilityAddress1,
                    HomeAgencyFacilityAddress2,
                    HomeAgencyFacilityZip,
                    HomeAgencyFacilityCity
                }) {
                    Margin=0,
                    Padding=0
            };
            // The frame is bound to the same switch as its children, so turning the switch off
            // hides the container as well as each row inside it.
            HomeAgencyFrame.BindingContext = didKnowAdmisteringDressing;
            HomeAgencyFrame.SetBinding(ContentFrame.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, null));

            AttachDocumentHeader = new Header(CreateOrderTherapyAttachDocumentHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // The label text is built by formatting the translated string with "20", and the
            // control is also passed 20. The two counter images are handed in for the photo
            // counter.
            AttachDocument = new CommandLabel(
                String.Format(Internationalization.Translate(CreateOrderTherapyAttachDocument), 20.ToString()),
                "PictureCommandOrder.png", "PictureCommandOff.png",
                20,
                "PhotoCounterNo.png", "PhotoCounterYesOrders.png",
                CommandLabelType.SmallIcon, "") {
                    // Shown and enabled only when AllowDocScanning is false. AttachScannedDocument
                    // below uses the opposite flag, so exactly one of the two attach commands is
                    // active.
                    IsVisible = !AppSettings.AllowDocScanning,
                    IsEnabled = !AppSettings.AllowDocScanning
                };
                // The scanned-document command is given 0 where AttachDocument is given 20, and
                // the same image for both of its image pairs. Its label text is still formatted
                // with "20".
                AttachScannedDocument = new CommandLabel(
                String.Format(Internationalization.Translate(CreateOrderTherapyAttachScannedDocument), 20.ToString()),
                "ScanOrders.png", "ScanOrders.png",
                0,
                "PhotoCounterNo.png", "PhotoCounterNo.png",
                    CommandLabelType.SmallIcon, "") {
                    // Visible and enabled exactly when AllowDocScanning is true.
                    IsVisible = AppSettings.AllowDocScanning,
                    IsEnabled = AppSettings.AllowDocScanning
                };

            // The delivery header and DeliverySiteType both bind to the page's DeliveryVisible
            // bindable property, so they appear and disappear together.
            DeliveryHeader = new Header(CreateOrderTherapyDeliveryHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            DeliveryHeader.BindingContext = this;
            DeliveryHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(DeliveryVisibleProperty.PropertyName, BindingMode.OneWay, null));

            // DeliverySiteType is the binding source for IsDeliveryAddressSameAsPatient,
            // FacilityName and AttentionToName. Its selected value decides which of those rows are
            // shown.
            DeliverySiteType = new TextPickerField(CreateOrderTherapyDeliverySiteType, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = false,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            DeliverySiteType.BindingContext=this;
            DeliverySiteType.SetBinding(TextPickerField.IsVisibleProperty, new Binding(DeliveryVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // This switch is shown for the same site-type value that shows AttentionToName,
            // because both use IsLookupTypeConverter with "1".
            IsDeliveryAddressSameAsPatient = new LabeledSwitch(CreateOrderTherapyIsPatientAddressSameAsDelivery) {
                SetThemeColor = this.ThemeColor
            };
            IsDeliveryAddressSameAsPatient.BindingContext = DeliverySiteType;
            IsDeliveryAddressSameAsPatient.SetBinding(LabeledSwitch.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));

            // FacilityName uses IsNotLookupTypeConverter with "1", while AttentionToName uses
            // IsLookupTypeConverter with "1". The same site-type value thus drives them in
            // opposite directions.
            FacilityName = new TextEntryField(CreateOrderTherapyFacilityName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 45,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            FacilityName.BindingContext = DeliverySiteType;
            FacilityName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("1")));
            AttentionToName = new TextEntryField(CreateOrderTherapyAttentionToName, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            AttentionToName.BindingContext = DeliverySiteType;
            AttentionToName.SetBinding(TextEntryField.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1")));
            // The delivery address, ZIP and city rows do not bind to the site-type picker. They
            // bind to the page's DeliveryAddressVisible bindable property, so the page decides
            // when the address block shows.
            DeliveryAddress1 = new TextEntryField(CreateOrderTherapyDeliveryAddress1, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            DeliveryAddress1.BindingContext = this;
            DeliveryAddress1.SetBinding(TextEntryField.IsVisibleProperty, new Binding(DeliveryAddressVisibleProperty.PropertyName, BindingMode.OneWay, null));
            DeliveryAddress2 = new TextEntryField(CreateOrderTherapyDeliveryAddress2, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            DeliveryAddress2.BindingContext = this;
            DeliveryAddress2.SetBinding(TextEntryField.IsVisibleProperty, new Binding(DeliveryAddressVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // Validated as a ZIP code with its own Localization before being bound to
            // DeliveryAddressVisible.
            DeliveryZipCode = new TextEntryField(CreateOrderTherapyDeliveryZipCode, EntryFieldTypeStyle.ListValueMedium, EntryFieldTypeStyle.ListValueComment) {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                InLocalization = new Localization() { Country = AppSettings.Country, Language = AppSettings.Language },
                Validator = ValidatorType.ZipCode,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            DeliveryZipCode.SetValidationOptions();
            DeliveryZipCode.BindingContext = this;
            DeliveryZipCode.SetBinding(TextEntryField.IsVisibleProperty, new Binding(DeliveryAddressVisibleProperty.PropertyName, BindingMode.OneWay, null));
            // withNext is false on DeliveryCity, the last delivery address row.
            DeliveryCity = new TextPickerField(CreateOrderTherapyDeliveryCity, PickerFieldTypeStyle.ListValueMedium, PickerFieldTypeStyle.ListValueComment, PickerFieldTypeViewStyle.NoRightComponent) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = this.ThemeColor
            };
            DeliveryCity.BindingContext = this;
            DeliveryCity.SetBinding(TextPickerField.IsVisibleProperty, new Binding(DeliveryAddressVisibleProperty.PropertyName, BindingMode.OneWay, null));

            NotesHeader = new Header(CreateOrderTherapyDeliveryNotesHeader, true, LabelTypeStyle.NarrowCaptionMediumHeader);
            // Notes is a multi-line TextEditorField limited to 100 characters, with only a Done
            // button and a Done return key.
            Notes = new TextEditorField(CreateOrderTherapyDeliveryNotes, EntryFieldTypeStyle.ListTextArea, EntryFieldTypeStyle.ListTextAreaComment, EntryFieldTypeViewStyle.NoRightComponent)
            {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = false,
                withDone=true,
                returnKey = ReturnKey.Done,
                HiddenTopSeparator=true,
                KeyboardAccesoryThemeColor = this.ThemeColor,
                inputLimit = 100,
                withPlaceHolder = true
            };

            // A 25 by 25 image button. Its right, top and bottom margins of 10 space it away from
            // the therapy header it sits next to.
            InfoButton = new iOnImageButton {
                Image = (FileImageSource) "PatientOverViewInfoIcon.png",
                WidthRequest = 25,
                HeightRequest = 25,
                Padding = 0,
                Margin = new Thickness(0, 10, 10, 10)
            };

            // The therapy header's padding, margin and layout options are changed after
            // construction so that it fits in the horizontal frame built below.
            TherapyHeader.Padding = 0;
            TherapyHeader.Margin = new Thickness(0, 15, 10, 10);
            TherapyHeader.HorizontalOptions = LayoutOptions.StartAndExpand;
            TherapyHeader.VerticalOptions = LayoutOptions.FillAndExpand;
            // The info button's BindingContext is the therapy header. This constructor adds no
            // bindings or command to the button.
            InfoButton.BindingContext = TherapyHeader;

            // The frame starts with an empty list and is then switched to horizontal orientation.
            // The header and the button are added afterwards, so they appear in that order from
            // left to right.
            TherapyInfoImageFrame = new ContentFrame(new List<View>() {

            });
            TherapyInfoImageFrame.Orientation = StackOrientation.Horizontal;
            TherapyInfoImageFrame.HorizontalOptions = LayoutOptions.Start;
            TherapyInfoImageFrame.VerticalOptions = LayoutOptions.FillAndExpand;
            TherapyInfoImageFrame.Children.Add(TherapyHeader);
            TherapyInfoImageFrame.Children.Add(InfoButton);

            // StyleId and AutomationId both hold the untranslated key, while Text holds the
            // translated string. BackgroundColor uses the theme color set first in the
            // constructor.
            Submit = new Button {
                StyleId = CreateOrderTherapySend,
                AutomationId = CreateOrderTherapySend,
                Text = Internationalization.Translate(CreateOrderTherapySend),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };
            // Runs before layout and population, so session media and chat messages are cleared
            // before the form is filled.
            App.CleanUpSessionMediaAndChatMessages();
            
            // Setlayout comes from the base page and is called only after every control has been
            // created.
            base.Setlayout();
            // Populate is called after the layout is set.
            Populate();
            // After Populate, a scanned-page list holding 20 or more pages is emptied, and a list
            // holding fewer is kept as it is. For example, 19 pages stay and 20 pages are cleared.
            if (App.SessionState.ScannedDocPages.Count >= 20) {
                App.SessionState.ScannedDocPages.Clear();
            }
        }
    }
}
