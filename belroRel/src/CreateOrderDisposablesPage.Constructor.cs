/*
 * Builds every control of the disposables order form when the page is created: requestor details,
 * patient or delivery address, rental order number, therapy unit and order option groups, supply
 * switches with their pickers and sliders, inventory sliders, resupply justification, notes and a
 * submit button. The constructor first stores the patient, the pop flag and the product list, and
 * sets the theme color that later initializers read. It then creates each field, adding visibility
 * bindings as it goes so that switches and option groups show or hide the controls that depend on
 * them. A non-null patient both triggers GetPatientInfoFromMuleService and switches the address
 * fields to their delivery labels. Setlayout and then Populate run last, once every control
 * exists.
 */
using System;
using System.Collections.Generic;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using static beldeLin.Controls.Validators;
using beldeLin.Languages;
using beldeLin.Styles;
using static beldeLin.Styles.IonStyles;
using beldeLin.Utilities.AppSettings;
using Newtonsoft.Json;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;
using ListView = Xamarin.Forms.ListView;
using TextCell = Xamarin.Forms.TextCell;
using ViewCell = Xamarin.Forms.ViewCell;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;


namespace belroRel
{
    public partial class CreateOrderDisposablesPage : iOnHEALINGBasePage
    {
        #region radio flags
        /// <summary>
        /// Image names handed to the radio groups built below. Each group copies SelectedColorTheme
        /// once, in its object initializer, so assigning this field after construction leaves
        /// groups that already exist unchanged.
        /// </summary>
        public string SelectedColorTheme = "OrdersBlueCircleSelected.png";
        public string UnSelectedColorTheme = "BlueRingBlank.png";

        #endregion

        #region Variables

        /// <summary>
        /// Starts at -1; nothing in this constructor changes it.
        /// </summary>
        private int therapyUnitValue = -1;
        
        #endregion
        
        /// <summary>
        /// All three parameters are optional. With _patientItem null, the page skips the patient
        /// lookup and builds the address fields with their patient labels. _rentalOrderProductsList
        /// is stored exactly as given, null included, and _shallPopTwice is only stored here. Every
        /// control is assigned to a member of the partial class rather than to a local, so other
        /// parts of the class reach the controls through those members.
        /// </summary>
        public CreateOrderDisposablesPage(GetPatientInfo _patientItem = null, List<RentalOrderProduct> _rentalOrderProductsList = null, bool _shallPopTwice = false)
        {
            // Background page color
            ThemeColor = IonColors.OrdersThemeBackgroundColor; 

            // The theme color assigned just above has to come first. Every initializer below reads
            // ThemeColor, through KeyboardAccesoryThemeColor, the switch and slider themes, the
            // header and the submit button background. Moving that assignment further down would
            // give the controls built before it the base page's value instead of the orders color.
            Title = Internationalization.Translate(CreateOrderDisposablesTitle);

            // Stored before the check below, which decides from it whether the patient lookup
            // runs.
            patientItem = _patientItem;

            if (patientItem != null)
            {
                // Called only when a patient was passed in, and before any of the form controls
                // below have been created.
                GetPatientInfoFromMuleService();
            }

            // Both values are kept as passed; this constructor only stores them.
            shallPopTwice = _shallPopTwice;
            rentalOrderProductsList = _rentalOrderProductsList;

            // In Xamarin.Forms this sets the back-button text that a page pushed on top of this
            // one shows. It does not change the back button of this page.
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(CreateOrderDisposablesBackTitle));

            // Both product lists start empty rather than null, so they already exist when
            // Setlayout and Populate run at the end of the constructor.
            primarydressingTypeValues = new List<Product>();
            additionalsuppliesTypeValues = new List<Product>();

            // Patient header
            PatientInfoHeader =
                new EntityInfoHeader(CreateOrderDisposablesPatientHeader,
                    "SolreVexPatientInvertedCellOff.png")
                {
                    Padding = new Thickness(0, 0, 10, 0),
                    ThemeColor = ThemeColor
                };

            // A transparent spacer, 10 units high, placed under the patient header. Its
            // BindingContext is the header itself, so the relative path "IsVisible" in the binding
            // below reads PatientInfoHeader.IsVisible, and the spacer appears and disappears with
            // the header.
            headerSpacingBox = new BoxView
            {
                HeightRequest = 10,
                BindingContext = PatientInfoHeader,
                Color = Color.Transparent
            };
            headerSpacingBox.SetBinding(IsVisibleProperty, new Binding("IsVisible"));

            // Requestor Header
            Header = new InfoHeader(CreateOrderDisposablesHeader,
                "InformationHelp.png");

            RequestorHeader = new Header(CreateOrderDisposablesRequestorHeader,
                true,LabelTypeStyle.Value1, LabelTypeViewStyle.Lighter);

            // First Name
            RequestorFirstName =
                new TextEntryField(CreateOrderDisposablesRequestorFirstName,
                    EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                    false, "", "", "")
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

            // Last Name
            RequestorLastName =
                new TextEntryField(CreateOrderDisposablesRequestorLastName,
                    EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true, false,
                    "", "", "")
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

            // License Type
            LicenseType = new TextPickerField(CreateOrderDisposablesLicenseType,
                PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Starts hidden and gets no visibility binding here, so nothing in this constructor
            // shows it. It reuses the ProfileLicenseType label key rather than a
            // CreateOrderDisposables key, and caps input at 25 characters, like the requestor
            // names.
            OtherLicenseField = new TextEntryField(
                ProfileLicenseType,
                EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true, false, "",
                "", "")
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                IsVisible = false,
                inputLimit = 25,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Facility Name
            FacilityName = new TextEntryField(CreateOrderDisposablesFacilityName,
                EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true, false,
                "", "", "")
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

            // Facility Type
            FacilityType = new TextPickerField(CreateOrderDisposablesFacilityType,
                PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Phone
            RequestorPhoneNumber =
                new TextEntryField(CreateOrderDisposablesRequestorPhoneNumber,
                    EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                    false, "", "", "")
                {
                    Keyboard = Keyboard.Telephone,
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    withExtension = true,
                    returnKey = ReturnKey.Next,
                    InLocalization = new Localization
                    {
                        Country = AppSettings.Country,
                        Language = AppSettings.Language
                    },
                    Validator = ValidatorType.PhoneNumber,
                    KeyboardAccesoryThemeColor = ThemeColor
                };
            // Called after the object initializer, so Validator (PhoneNumber) and InLocalization,
            // built from the AppSettings country and language, are already set when the validation
            // options are applied. The same order is kept for both zip code fields below.
            RequestorPhoneNumber.SetValidationOptions();

            #region Patient Info

            // Title
            PatientHeader =
                new Header("DELIVERY ADDRESS",
                    true,LabelTypeStyle.Value1, LabelTypeViewStyle.Lighter);
            
            

            // First Name
            PatientFirstName = new TextEntryField(CreateOrderDisposablesPatientFirstName,
                EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true, false, "",
                "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 14,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Last Name
            PatientLastName = new TextEntryField(CreateOrderDisposablesPatientLastName,
                EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true, false, "",
                "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 14,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // DOB
            DateOfBirth =
                new AdvancedDatePickerField(CreateOrderDisposablesPatientDateOfBirth,
                    PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1,
                    PickerFieldTypeViewStyle.Lighter, DateTime.Now.Date.AddYears(-115), DateTime.Now.Date,
                    "PickerDateShortFormat", true)
                {
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                    Value = DateTime.Now.Date.AddDays(1),
                    KeyboardAccesoryThemeColor = ThemeColor
                };

            // The date-of-birth field above allows dates from 115 years before today up to today.
            // Both its Value and its UnselectedDateValue are tomorrow, one day past that maximum,
            // so the starting value differs from every date inside the range. Below, a passed-in
            // patient switches the address fields to their Delivery label keys; otherwise they use
            // the Patient keys. Apart from the label keys, both branches build the same fields:
            // 25-character address lines, a validated zip code and a city picker that ends the
            // Next chain.
            if (patientItem != null)
            {
                // Address 1
                PatientAddress1 =
                    new TextEntryField(CreateOrderDisposablesDeliveryAddress1,
                        EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                        false, "", "", "")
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

                // Address 2
                PatientAddress2 =
                    new TextEntryField(CreateOrderDisposablesDeliveryAddress2,
                        EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                        false, "", "", "")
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

                // ZipCode
                PatientZipCode =
                    new TextEntryField(CreateOrderDisposablesDeliveryZipCode,
                        EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                        false, "", "", "")
                    {
                        withPrev = true,
                        withNext = true,
                        withDone = true,
                        withPlaceHolder = true,
                        returnKey = ReturnKey.Next,
                        InLocalization = new Localization
                        {
                            Country = AppSettings.Country,
                            Language = AppSettings.Language
                        },
                        Validator = ValidatorType.ZipCode,
                        KeyboardAccesoryThemeColor = ThemeColor
                    };
                // Same order as the phone field: validation options are applied only once
                // Validator (ZipCode) and InLocalization are set.
                PatientZipCode.SetValidationOptions();

                // City
                PatientCity = new TextPickerField(
                    CreateOrderDisposablesDeliveryCity,
                    PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
                {
                    withPrev = true,
                    withNext = false,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor
                };
            }
            else
            {
                // Address 1
                PatientAddress1 =
                    new TextEntryField(CreateOrderDisposablesPatientAddress1,
                        EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                        false, "", "", "")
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

                // Address 2
                PatientAddress2 =
                    new TextEntryField(CreateOrderDisposablesPatientAddress2,
                        EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                        false, "", "", "")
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

                // ZipCode
                PatientZipCode = new TextEntryField(
                    CreateOrderDisposablesPatientZipCode,
                    EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true,
                    false, "", "", "")
                {
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    returnKey = ReturnKey.Next,
                    InLocalization = new Localization
                    {
                        Country = AppSettings.Country,
                        Language = AppSettings.Language
                    },
                    Validator = ValidatorType.ZipCode,
                    KeyboardAccesoryThemeColor = ThemeColor
                };
                // Matches the delivery-branch zip code: validation options are applied after the
                // initializer has assigned the validator and localization.
                PatientZipCode.SetValidationOptions();

                // City
                PatientCity = new TextPickerField(
                    CreateOrderDisposablesPatientCity,
                    PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
                {
                    withPrev = true,
                    withNext = false,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor
                };
            }

            // Created empty, like the other StackLayouts in this constructor; nothing is added to
            // them here.
            patietnInfoStack = new StackLayout
                {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center};

            patietnInfoAddressStack = new StackLayout
                {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center};

            #endregion

            #region Rental Order Info

            SerialNumberHeader = new Header(
                CreateOrderDisposablesSerialNumberHeader, true,LabelTypeStyle.Value1, LabelTypeViewStyle.Lighter);
            

            // RON Field
            RentalOrderNumber = new TextEntryField(
                CreateOrderDisposablesRON,
                EntryFieldTypeStyle.Value1, EntryFieldTypeStyle.Title1, EntryFieldTypeViewStyle.Lighter, true, false, "",
                "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Done,
                inputLimit = 25,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // SerialNumberHeader's visibility follows the rental order number field. With the
            // field as BindingContext, the path nameof(IsVisible), which is just the string
            // "IsVisible", resolves against RentalOrderNumber and not against this page.
            SerialNumberHeader.BindingContext = RentalOrderNumber;

            SerialNumberHeader.SetBinding(IsVisibleProperty, new Binding(nameof(IsVisible)));

            RentalOrderNumberStack = new StackLayout
                {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center};

            // Therapy Unit
            TherapyUnitHeader = new Header(
                CreateOrderDisposablesTherapyUnitHeader, true,LabelTypeStyle.Value1, LabelTypeStyle.Value4,
                LabelTypeViewStyle.Lighter);

            // Single-selection group for the therapy unit. The three label styles cover the
            // selected, unselected and error states, and SelectedColorTheme is copied from this
            // page's field at this moment.
            TherapyUnit = new RadioButtonGroup(
                labelOnTypeStyle: RadioButtonLabelTypeStyle.Value1,
                labelOffTypeStyle: RadioButtonLabelTypeStyle.Value4,
                labelErrorTypeStyle: RadioButtonLabelTypeStyle.Value3)
            {
                WithSingleSelection = true, HiddenTopSeparator = true, SelectedColorTheme = SelectedColorTheme
            };

            TherapyUnitStack = new StackLayout
                {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center};


            OrderOptionHeader =
                new Header(CreateOrderDisposablesOrderOptionHeader,
                    true,LabelTypeStyle.Value1, LabelTypeStyle.Value4, LabelTypeViewStyle.Lighter);

            // Single-selection group built with the same settings as the therapy unit group. Its
            // Value also drives the replenishment header's visibility below.
            OrderOption = new RadioButtonGroup(
                labelOnTypeStyle: RadioButtonLabelTypeStyle.Value1,
                labelOffTypeStyle: RadioButtonLabelTypeStyle.Value4,
                labelErrorTypeStyle: RadioButtonLabelTypeStyle.Value3)
            {
                WithSingleSelection = true, HiddenTopSeparator = true, SelectedColorTheme = SelectedColorTheme
            };

            ReplenishmentPeriodStack = new StackLayout
                {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center};

            // Replenishment Period
            ReplenishmentPeriodHeader = new Header(
                CreateOrderDisposablesReplenishmentPeriodHeader,
                true,LabelTypeStyle.Value1, LabelTypeStyle.Value4, LabelTypeViewStyle.Lighter);
            // The header takes OrderOption as its BindingContext, so the binding below watches the
            // group's Value property.
            ReplenishmentPeriodHeader.BindingContext = OrderOption;
            // The converter, built with "2", turns OrderOption's Value into the header's
            // visibility. The binding is one way, so the header reacts to each change of the
            // selected option and never writes back to the group. Only the header is bound:
            // ReplenishmentPeriod itself gets no visibility binding in this constructor.
            ReplenishmentPeriodHeader.SetBinding(IsVisibleProperty,
                new Binding(RadioButtonGroup.ValueProperty.PropertyName, BindingMode.OneWay,
                    converter: new ContainsLookupTypeConverter("2")));

            // Third single-selection group, configured like the other two.
            ReplenishmentPeriod = new RadioButtonGroup(
                labelOnTypeStyle: RadioButtonLabelTypeStyle.Value1,
                labelOffTypeStyle: RadioButtonLabelTypeStyle.Value4,
                labelErrorTypeStyle: RadioButtonLabelTypeStyle.Value3)
            {
                WithSingleSelection = true, HiddenTopSeparator = true, SelectedColorTheme = SelectedColorTheme
            };

            #endregion

            #region Supplies Info

            SuppliesHeader = new Header(
                CreateOrderDisposablesSuppliesHeader, true,LabelTypeStyle.Value1, LabelTypeViewStyle.Lighter);
            

            // Dressing Switch
            Dressings = new LabeledSwitch(CreateOrderDisposablesDressing,
                SwitchLabelTypeStyle.Value1, SwitchLabelTypeStyle.Title1, SwitchLabelTypeStyle.Value3)
            {HiddenTopSeparator = true, SetThemeColor = ThemeColor, IsThemeColorOnLabel = true};

            // Unlike the requestor and patient pickers, the three supply pickers show neither Prev
            // nor Next, only Done.
            DressingType = new TextPickerField(
                CreateOrderDisposablesDressingType,
                PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
            {
                withPrev = false,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            // DressingType, DressingQty, InventoryFrequenceOfChanges and InventoryDressingKits all
            // take Dressings as BindingContext and bind IsVisible to its Value one way. Turning
            // the switch on shows them and turning it off hides them, while a change in their
            // visibility never flips the switch.
            DressingType.BindingContext = Dressings;
            DressingType.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Unlike DressingType, DressingSize gets no binding to the Dressings switch here, so
            // its visibility does not follow that switch from this constructor.
            DressingSize = new TextPickerField(
                CreateOrderDisposablesDressingSize,
                PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
            {
                withPrev = false,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };

            // Quantity slider bounded from 1 to 3. The canister slider below allows 1 to 2, and
            // the accessories slider 1 to 3.
            DressingQty = new SliderWithUnits(
                CreateOrderDisposablesDressingQty,
                CreateOrderDisposablesDressingQtyCaption,
                CreateOrderDisposablesDressingQtyUnits, EntryFieldTypeStyle.Value7,
                EntryFieldTypeStyle.Value10, EntryFieldTypeViewStyle.Lighter)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 3
            };
            DressingQty.BindingContext = Dressings;
            DressingQty.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Canisters Switch
            Canisters = new LabeledSwitch(CreateOrderDisposablesCanisters,
                SwitchLabelTypeStyle.Value1, SwitchLabelTypeStyle.Title1, SwitchLabelTypeStyle.Value3)
            {SetThemeColor = ThemeColor, IsThemeColorOnLabel = true};
            // Starts hidden, but once the binding two lines below is set with Canisters as
            // context, it replaces that starting value with the switch's Value.
            CanisterType = new FieldView(
                CreateOrderDisposablesCanistersType, false) {IsVisible = false};
            CanisterType.BindingContext = Canisters;
            CanisterType.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Bounded from 1 to 2, one less at the top than the dressing and accessories quantity
            // sliders.
            CanisterQty = new SliderWithUnits(
                CreateOrderDisposablesCanistersQty,
                CreateOrderDisposablesCanistersQtyCaption,
                CreateOrderDisposablesCanistersQtyUnits, EntryFieldTypeStyle.Value7,
                EntryFieldTypeStyle.Value10, EntryFieldTypeViewStyle.Lighter)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 2
            };
            CanisterQty.BindingContext = Canisters;
            CanisterQty.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Tubing and accessories. 
            Accessories = new LabeledSwitch(CreateOrderDisposablesAccessories,
                SwitchLabelTypeStyle.Value1, SwitchLabelTypeStyle.Title1, SwitchLabelTypeStyle.Value3)
            {SetThemeColor = ThemeColor, IsThemeColorOnLabel = true};

            AccessoriesType = new TextPickerField(
                CreateOrderDisposablesAccessoriesType,
                PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
            {
                withPrev = false,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            // Accessories drives only AccessoriesType and AccessoriesQty; no inventory slider
            // follows this switch.
            AccessoriesType.BindingContext = Accessories;
            AccessoriesType.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            AccessoriesQty = new SliderWithUnits(
                CreateOrderDisposablesAccessoriesQty,
                CreateOrderDisposablesAccessoriesQtyCaption,
                CreateOrderDisposablesAccessoriesQtyUnits, EntryFieldTypeStyle.Value7,
                EntryFieldTypeStyle.Value10, EntryFieldTypeViewStyle.Lighter)
            {
                ThemeColor = ThemeColor,
                MinValue = 1,
                MaxValue = 3
            };
            // Bounded from 1 to 3 and bound one way to the Accessories switch, in the same way as
            // the accessories picker above.
            AccessoriesQty.BindingContext = Accessories;
            AccessoriesQty.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Inventory Header
            InventoryHeader = new Header(
                CreateOrderDisposablesInventoryHeader, true, LabelTypeStyle.Value1, LabelTypeViewStyle.Lighter);
            // Hidden, with no binding, so unlike the inventory sliders below it does not follow
            // any supply switch from this constructor.
            InventoryHeader.IsVisible = false;

            // Inventory Frecuence of supply exchange
            InventoryFrequenceOfChanges = new SliderWithUnits(
                CreateOrderDisposablesInventoryFrequenceOfChanges,
                CreateOrderDisposablesInventoryFrequenceOfChangesCaption,
                CreateOrderDisposablesInventoryFrequenceOfChangesUnits,
                EntryFieldTypeStyle.Value7,
                EntryFieldTypeStyle.Value10, EntryFieldTypeViewStyle.Lighter)
            {
                ThemeColor = ThemeColor,
                MinValue = 3,
                MaxValue = 7
            };
            // Bounded from 3 to 7. It is bound to Dressings rather than to a switch of its own, so
            // it shows and hides together with the dressing picker and quantity.
            InventoryFrequenceOfChanges.BindingContext = Dressings;
            InventoryFrequenceOfChanges.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Inventory Dressing Kits
            InventoryDressingKits = new SliderWithUnits(
                CreateOrderDisposablesInventoryDressingKits,
                CreateOrderDisposablesInventoryDressingKitsCaption,
                CreateOrderDisposablesInventoryDressingKitsUnits,
                EntryFieldTypeStyle.Value7,
                EntryFieldTypeStyle.Value10, EntryFieldTypeViewStyle.Lighter)
            {ThemeColor = ThemeColor, HiddenTopSeparator = true};
            // No MinValue or MaxValue is set here, so this slider keeps whatever range
            // SliderWithUnits starts with. It also follows the Dressings switch.
            InventoryDressingKits.BindingContext = Dressings;
            InventoryDressingKits.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Inventory Canisters
            InventoryCanisters = new SliderWithUnits(
                CreateOrderDisposablesInventoryCanisters,
                CreateOrderDisposablesInventoryCanistersCaption,
                CreateOrderDisposablesInventoryCanistersUnits,
                EntryFieldTypeStyle.Value7,
                EntryFieldTypeStyle.Value10, EntryFieldTypeViewStyle.Lighter)
            {ThemeColor = ThemeColor};
            // Follows the Canisters switch, alongside CanisterType and CanisterQty. Like the
            // dressing kits slider, its range is not set here.
            InventoryCanisters.BindingContext = Canisters;
            InventoryCanisters.SetBinding(IsVisibleProperty,
                new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay));

            // Resuply Header
            ResupplyJustificationHeader = new Header(
                CreateOrderDisposablesResuplyJustificationHeader, true, LabelTypeStyle.Value1, LabelTypeViewStyle.Lighter);
            

            // Resuply Justification Options
            ResupplyJustification = new TextPickerField(
                CreateOrderDisposablesResuplyJustification,
                PickerFieldTypeStyle.Value1, PickerFieldTypeStyle.Title1, PickerFieldTypeViewStyle.Lighter, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
                HiddenTopSeparator = true
            };

            #endregion

            #region Order notes

            // Order notes sit in their own section, after the supplies and inventory sections.
            OrderNotesHeader =
                new Header(CreateOrderDisposablesOrderNotesHeader,
                    true,LabelTypeStyle.Value1, LabelTypeViewStyle.Lighter);
            

            // Notes editor capped at 100 characters. Done ends the keyboard chain here, as it does
            // on the rental order number field.
            OrderNotes = new TextEditorField(CreateOrderDisposablesOrderNotes,
                EntryFieldTypeStyle.Value3, EntryFieldTypeStyle.Title3,
                EntryFieldTypeViewStyle.Lighter)
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = false,
                withDone = true,
                inputLimit = 100,
                returnKey = ReturnKey.Done,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
                withPlaceHolder = true
            };


            #endregion

            // StyleId and AutomationId use the untranslated key, so UI automation finds the button
            // by the same identifier in every language, while Text is translated. The background
            // reuses the page theme color.
            Submit = new Button
            {
                StyleId = CreateOrderDisposablesSend,
                AutomationId = CreateOrderDisposablesSend,
                Text = Internationalization.Translate(CreateOrderDisposablesSend),
                Style = ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };

            // Called last, Setlayout before Populate, after every control member has been
            // assigned, so either one can reference any control built above.
            Setlayout();
            Populate();
        }
    }
}
