/*
 * Declares the state behind a page that collects a disposables order: string constants used as
 * lookup keys or label text, and fields holding the page's input controls. The controls are
 * grouped by form section: requestor details, patient details, delivery address, rental order
 * number, therapy unit, order option, replenishment period, supplies, inventory, resupply
 * justification, notes, and a submit button. No field here has an initializer, so every control
 * and list field starts null and every bool starts false until it is assigned. Any code reading
 * these fields must therefore run after they are built. The patient record, the rental order
 * product lists and the product lists for dressings and additional supplies sit beside the
 * controls as shared page state.
 */
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;
using Plugin.Settings;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;

namespace belroRel
{
    public partial class CreateOrderDisposablesPage : iOnHEALINGBasePage
    {
        #region Resource Keys

        /// <summary>
        /// Unlike most constants in this region, the value "DOB" differs from the constant's name,
        /// so searching for the name's text will not find this value.
        /// </summary>
        const string PatientOverViewDOB = "DOB";
        /// <summary>
        /// Most values from here on repeat their constant's name exactly, so renaming a constant
        /// leaves its string unchanged, while editing the string changes the key itself.
        /// </summary>
        const string CreateOrderDisposablesTitle = "CreateOrderDisposablesTitle";
        const string CreateOrderDisposablesBackTitle = "CreateOrderDisposablesBackTitle";
        const string CreateOrderDisposablesRightTitle = "CreateOrderDisposablesRightTitle";
        const string CreateOrderDisposablesHeader = "CreateOrderDisposablesHeader";
        const string ValidationTitleDisposeable = "ValidationTitleDisposeable";
        const string SubmitErrorValidationDisposable = "SubmitErrorValidationDisposable";
        const string CreateOrderDisposablesRequestorHeader = "CreateOrderDisposablesRequestorHeader";
        const string CreateOrderDisposablesRequestorFirstName = "CreateOrderDisposablesRequestorFirstName";
        const string CreateOrderDisposablesRequestorLastName = "CreateOrderDisposablesRequestorLastName";
        const string CreateOrderDisposablesLicenseType = "CreateOrderDisposablesLicenseType";
        const string CreateOrderDisposablesFacilityName = "CreateOrderDisposablesFacilityName";
        const string CreateOrderDisposablesFacilityType = "CreateOrderDisposablesFacilityType";
        const string CreateOrderDisposablesRequestorPhoneNumber = "CreateOrderDisposablesRequestorPhoneNumber";


        const string CreateOrderDisposablesPatientHeader = "CreateOrderDisposablesPatientHeader";
        const string CreateOrderDisposablesPatientFirstName = "CreateOrderDisposablesPatientFirstName";
        const string CreateOrderDisposablesPatientLastName = "CreateOrderDisposablesPatientLastName";
        const string CreateOrderDisposablesPatientDateOfBirth = "CreateOrderDisposablesPatientDateOfBirth";
        const string CreateOrderDisposablesPatientAddress1 = "CreateOrderDisposablesPatientAddress1";
        const string CreateOrderDisposablesPatientAddress2 = "CreateOrderDisposablesPatientAddress2";
        const string CreateOrderDisposablesPatientZipCode = "CreateOrderDisposablesPatientZipCode";
        const string CreateOrderDisposablesPatientCity = "CreateOrderDisposablesPatientCity";
        /// <summary>
        /// This value and the four delivery constants below hold literal English text rather than a
        /// name-matching key. This one carries two phrases joined by "[]" inside a single string.
        /// </summary>
        const string AllowUpdateDeliveryAddressSwitchText = "Patient Address on File[]Switch off to update delivery location";
        /// <summary>
        /// These delivery-address labels correspond by name to the DeliveryAddress1View through
        /// DeliveryCityView fields, while the patient address fields use the name-matching keys
        /// above.
        /// </summary>
        const string CreateOrderDisposablesDeliveryAddress1 = "Address Line 1(No P.O. Boxes)";
        const string CreateOrderDisposablesDeliveryAddress2 = "Address Line 2(APT/STE)";
        const string CreateOrderDisposablesDeliveryZipCode = "ZIP Code";
        const string CreateOrderDisposablesDeliveryCity = "City, State";
        const string CreateOrderDisposablesSerialNumberHeader = "CreateOrderDisposablesSerialNumberHeader";
        const string CreateOrderDisposablesRON = "CreateOrderDisposablesRON";
        const string CreateOrderDisposablesTherapyUnitHeader = "CreateOrderDisposablesTherapyUnitHeader";
        const string CreateOrderDisposablesTherapyUnit = "CreateOrderDisposablesTherapyUnit";
        const string CreateOrderDisposablesReplenishmentPeriodHeader = "CreateOrderDisposablesReplenishmentPeriodHeader";
        const string CreateOrderDisposablesReplenishmentPeriod = "CreateOrderDisposablesReplenishmentPeriod";
        const string CreateOrderDisposablesOrderOptionHeader = "CreateOrderDisposablesOrderOptionHeader";
        const string CreateOrderDisposablesOrderOption = "CreateOrderDisposablesOrderOption";
        const string CreateOrderDisposablesSuppliesHeader = "CreateOrderDisposablesSuppliesHeader";
        const string CreateOrderDisposablesDressing = "CreateOrderDisposablesDressing";
        const string CreateOrderDisposablesDressingType = "CreateOrderDisposablesDressingType";
        const string CreateOrderDisposablesDressingSize = "CreateOrderDisposablesDressingSize";
        const string CreateOrderDisposablesDressingQtyCaption = "CreateOrderDisposablesDressingQtyCaption";
        const string CreateOrderDisposablesDressingQtyUnits = "CreateOrderDisposablesDressingQtyUnits";
        const string CreateOrderDisposablesDressingQty = "CreateOrderDisposablesDressingQty";
        const string CreateOrderDisposablesCanisters = "CreateOrderDisposablesCanisters";
        const string CreateOrderDisposablesCanistersType = "CreateOrderDisposablesCanistersType";
        const string CreateOrderDisposablesCanistersQtyCaption = "CreateOrderDisposablesCanistersQtyCaption";
        const string CreateOrderDisposablesCanistersQtyUnits = "CreateOrderDisposablesCanistersQtyUnits";
        const string CreateOrderDisposablesCanistersQty = "CreateOrderDisposablesCanistersQty";
        const string CreateOrderDisposablesAccessories = "CreateOrderDisposablesAccessories";
        const string CreateOrderDisposablesAccessoriesType = "CreateOrderDisposablesAccessoriesType";
        const string CreateOrderDisposablesAccessoriesQtyCaption = "CreateOrderDisposablesAccessoriesQtyCaption";
        const string CreateOrderDisposablesAccessoriesQtyUnits = "CreateOrderDisposablesAccessoriesQtyUnits";
        const string CreateOrderDisposablesAccessoriesQty = "CreateOrderDisposablesAccessoriesQty";
        const string CreateOrderDisposablesInventoryHeader = "CreateOrderDisposablesInventoryHeader";
        const string CreateOrderDisposablesInventoryFrequenceOfChangesCaption = "CreateOrderDisposablesInventoryFrequenceOfChangesCaption";
        const string CreateOrderDisposablesInventoryFrequenceOfChangesUnits = "CreateOrderDisposablesInventoryFrequenceOfChangesUnits";
        const string CreateOrderDisposablesInventoryFrequenceOfChanges = "CreateOrderDisposablesInventoryFrequenceOfChanges";
        const string CreateOrderDisposablesInventoryDressingKitsCaption = "CreateOrderDisposablesInventoryDressingKitsCaption";
        const string CreateOrderDisposablesInventoryDressingKitsUnits = "CreateOrderDisposablesInventoryDressingKitsUnits";
        const string CreateOrderDisposablesInventoryDressingKits = "CreateOrderDisposablesInventoryDressingKits";
        const string CreateOrderDisposablesInventoryCanistersCaption = "CreateOrderDisposablesInventoryCanistersCaption";
        const string CreateOrderDisposablesInventoryCanistersUnits = "CreateOrderDisposablesInventoryCanistersUnits";
        const string CreateOrderDisposablesInventoryCanisters = "CreateOrderDisposablesInventoryCanisters";
        const string CreateOrderDisposablesResuplyJustificationHeader = "CreateOrderDisposablesResuplyJustificationHeader";
        const string CreateOrderDisposablesResuplyJustification = "CreateOrderDisposablesResuplyJustification";
        const string CreateOrderDisposablesOrderNotesHeader = "CreateOrderDisposablesOrderNotesHeader";
        const string CreateOrderDisposablesOrderNotes = "CreateOrderDisposablesOrderNotes";
        const string CreateOrderDisposablesSend = "CreateOrderDisposablesSend";
        const string CreateOrderDisposablesMuleSuccess = "CreateOrderDisposablesMuleSuccess";
        const string CreateOrderDisposablesDotNetSuccess = "CreateOrderDisposablesDotNetSuccess";
        const string CreateOrderDisposablesWarning = "CreateOrderDisposablesWarning";
        const string CreateOrderDisposablesSendError = "CreateOrderDisposablesSendError";
        const string CreateOrderDisposablesMedicareTitle = "CreateOrderDisposablesMedicareTitle";
        const string CreateOrderDisposablesMedicare = "CreateOrderDisposablesMedicare";
        /// <summary>
        /// Keys from here to the end of the region carry no CreateOrderDisposables prefix, unlike
        /// the section keys above them.
        /// </summary>
        const string ErrorMessageNoOrdersTitle = "ErrorMessageNoOrdersTitle";
        const string ErrorMessageNoOrdersMsg = "ErrorMessageNoOrdersMsg";
        const string NumDateCharMonNumYear = "NumDateCharMonNumYear";
        const string UnknownErrorHeader = "UnknownErrorHeader";
        const string UnknownErrorMessage = "UnknownErrorMessage";
        const string ProfileLicenseType = "ProfileLicenseType";
        const string OtherText = "OtherText";
        const string SupportContactNumber = "SupportContactNumber";
        #endregion

        #region Local Variable
        #region Table Elements
        //Header 1
        EntityInfoHeader PatientInfoHeader;

        //Header 2
        InfoHeader Header;
        BoxView headerSpacingBox;

        //Request Header
        Header RequestorHeader;
        /// <summary>
        /// Requestor fields are text entries except LicenseType and FacilityType, which are
        /// TextPickerField controls; OtherLicenseField is a separate text entry declared right
        /// after the LicenseType picker.
        /// </summary>
        TextEntryField RequestorFirstName;
        TextEntryField RequestorLastName;
        TextPickerField LicenseType;
        TextEntryField OtherLicenseField;
        TextEntryField FacilityName;
        TextPickerField FacilityType;
        TextEntryField RequestorPhoneNumber;

        //Patient Header
        Header PatientHeader;
        TextEntryField PatientFirstName;
        TextEntryField PatientLastName;
        /// <summary>
        /// Date of birth is the only date control among the patient fields, using
        /// AdvancedDatePickerField rather than a text entry.
        /// </summary>
        AdvancedDatePickerField DateOfBirth;
        /// <summary>
        /// This switch's on or off state lives in the LabeledSwitch control, not in any bool field
        /// of this page.
        /// </summary>
        LabeledSwitch AllowUpdateDeliveryAddressSwitch;

        /// <summary>
        /// Patient info and patient address each get their own StackLayout reference, kept separate
        /// from the four delivery FieldView fields below.
        /// </summary>
        StackLayout patietnInfoStack;
        StackLayout patietnInfoAddressStack;
        TextEntryField PatientAddress1;
        TextEntryField PatientAddress2;
        TextEntryField PatientZipCode;
        TextPickerField PatientCity;


        FieldView DeliveryAddress1View;
        FieldView DeliveryAddress2View;
        FieldView DeliveryZipCodeView;
        FieldView DeliveryCityView;

        /// <summary>
        /// Patient record of type GetPatientInfo; it is null until assigned, so any read of its
        /// members must come after that assignment.
        /// </summary>
        GetPatientInfo patientItem;

        //Serial Number
        Header SerialNumberHeader;
        TextEntryField RentalOrderNumber;
        StackLayout RentalOrderNumberStack;
        /// <summary>
        /// Two product lists, one of RentalOrderProduct and one of CustomRentalOrderProduct. Both
        /// start null, so each must be assigned before members such as Count or Add are used on it.
        /// </summary>
        List<RentalOrderProduct> rentalOrderProductsList;
        List<CustomRentalOrderProduct> customRentalOrderProductsList;
        /// <summary>
        /// It is marked private explicitly, unlike its neighbours, though every field here is
        /// private by the C# default; its value starts false.
        /// </summary>
        private bool shallPopTwice;

        //Therapy Header
        Header TherapyUnitHeader;
        /// <summary>
        /// RadioButtonGroup resolves to beldeLin.Controls.RadioButtonGroup through the alias in the
        /// usings, not to a Xamarin.Forms type. The therapy unit section also has a
        /// LabeledImageview and a StackLayout field of its own.
        /// </summary>
        RadioButtonGroup TherapyUnit;
        LabeledImageview TherapyUnitView;
        StackLayout TherapyUnitStack;


        //Order Option Header
        Header OrderOptionHeader;
        /// <summary>
        /// This is the second of three RadioButtonGroup fields on the page, after TherapyUnit and
        /// before ReplenishmentPeriod.
        /// </summary>
        RadioButtonGroup OrderOption;

        //Replenishment
        Header ReplenishmentPeriodHeader;
        /// <summary>
        /// The replenishment period has a ContentFrame, a radio group and a StackLayout field; the
        /// supplies section below has a ContentFrame as well.
        /// </summary>
        ContentFrame ReplenishmentPeriodFrame;
        RadioButtonGroup ReplenishmentPeriod;
        StackLayout ReplenishmentPeriodStack;

        //Supplies
        Header SuppliesHeader;
        ContentFrame SuppliesFrame;

        //Dressings
        LabeledSwitch Dressings;
        /// <summary>
        /// Each supply kind has a LabeledSwitch, a type selector and a SliderWithUnits for
        /// quantity. Dressings alone add a size picker.
        /// </summary>
        TextPickerField DressingType;
        TextPickerField DressingSize;
        SliderWithUnits DressingQty;

        //Canisters
        LabeledSwitch Canisters;
        /// <summary>
        /// Canister type is a FieldView rather than a TextPickerField like the dressing and
        /// accessory type selectors. Code that treats the three type fields alike must allow for
        /// this difference in type.
        /// </summary>
        FieldView CanisterType;
        SliderWithUnits CanisterQty;

        //Accessories
        LabeledSwitch Accessories;
        TextPickerField AccessoriesType;
        SliderWithUnits AccessoriesQty;

        Header InventoryHeader;
        /// <summary>
        /// The three inventory sliders match the caption, units and value key triples defined for
        /// frequency of changes, dressing kits and canisters.
        /// </summary>
        SliderWithUnits InventoryFrequenceOfChanges;
        SliderWithUnits InventoryDressingKits;
        SliderWithUnits InventoryCanisters;

        Header ResupplyJustificationHeader;
        /// <summary>
        /// Resupply justification is a picker, while the order notes below use a TextEditorField.
        /// </summary>
        TextPickerField ResupplyJustification;

        Header OrderNotesHeader;
        TextEditorField OrderNotes;

        /// <summary>
        /// This is the only Button field on the page.
        /// </summary>
        Button Submit;
        #endregion

        /// <summary>
        /// Starts false by the C# default for bool fields.
        /// </summary>
        bool MedicareAlertShown;
        #region AOB Check
        /// <summary>
        /// Sits alone inside the AOB Check region. Like additionalsuppliesTypeValues it is a
        /// List&lt;Product&gt;, and both start null.
        /// </summary>
        List<Product> primarydressingTypeValues;
        #endregion

        List<Product> additionalsuppliesTypeValues;
        /// <summary>
        /// Defaults to null rather than an empty string, so string operations on it need an
        /// assignment first.
        /// </summary>
        string prodDescription;
        #endregion
        /// <summary>
        /// Declared after the Local Variable region closes, outside every region, and starts false.
        /// </summary>
        bool IsOtherVacUnit;

    }
}
