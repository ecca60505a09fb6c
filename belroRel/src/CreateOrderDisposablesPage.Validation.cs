/*
 * Drives the supply-order page: it fills the supply controls from existing rental-order products
 * or external accessory items, looks up the patient's shipping address, and swaps the address rows
 * it shows. It then validates every field before submission and turns the control values into an
 * Order. OnSubmitEvent sets the shared IsProcessing flag, runs Validate, asks for confirmation,
 * then picks a submit method by whether patientItem is set; GetOrder makes the same
 * linked/non-linked split. patientItem, additionalsuppliesTypeValues and patietnInfoAddressStack
 * are state shared with the address lookup, PopulateAddressData and GetOrder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using Xamarin.Forms;

namespace belroRel
{
    public partial class CreateOrderDisposablesPage: iOnHEALINGBasePage
    {
        /// <summary>
        /// Restores one saved product into its section. It turns the section's switch on, setting
        /// both the switch control and its Value so they agree, and selects the saved picker index.
        /// The quantity is copied to the field and its slider only when it is above zero, so a zero
        /// or negative quantity leaves the current slider position. Any exception is swallowed, so
        /// controls set before a failure keep their new values.
        /// </summary>
        public void UpdateRentalOrderProductInUI(CustomRentalOrderProduct customRentalOrderProduct)
        {
            try
            {
                switch (customRentalOrderProduct.RentalOrderProductType)
                {
                    case RentalOrderProductType.DressingSupplies:
                        Dressings.mySwitch.IsToggled = true;
                        Dressings.Value = true;
                        // MainProductIndex is used directly as the picker position, so it must
                        // follow the same order as the dressing picker's options.
                        DressingType.myPickerField.SelectedIndex = customRentalOrderProduct.MainProductIndex;
                        // A SubProductIndex of -1 or less means no size was saved. The size picker
                        // is then neither shown nor changed.
                        if (customRentalOrderProduct.SubProductIndex > -1)
                        {
                            DressingSize.IsVisible = true;
                            DressingSize.myPickerField.SelectedIndex = customRentalOrderProduct.SubProductIndex;
                        }
                        if (customRentalOrderProduct.ProductQuantity > 0)
                        {
                            DressingQty.Value = customRentalOrderProduct.ProductQuantity;
                            DressingQty.myslider.Value = customRentalOrderProduct.ProductQuantity;
                        }

                        // Clears the "no supplies chosen" error that Validate raises when all
                        // three switches are off. The inventory header stays visible while
                        // dressings or canisters are on.
                        if (Dressings.Value)
                        {
                            SetSuppliesInError(false);
                            InventoryHeader.IsVisible = true;
                        }
                        else if (Canisters.Value)
                        {
                            InventoryHeader.IsVisible = true;
                        }
                        else
                        {
                            InventoryHeader.IsVisible = false;
                        }
            
                        break;

                    case RentalOrderProductType.Canister:
                        Canisters.mySwitch.IsToggled = true;
                        Canisters.Value = true;
                        // Canisters are restored by product name, not by picker index as dressings
                        // and accessories are.
                        CanisterType.Value = customRentalOrderProduct.ProductName;
                        if (customRentalOrderProduct.ProductQuantity > 0)
                        {
                            CanisterQty.Value = customRentalOrderProduct.ProductQuantity;
                            CanisterQty.myslider.Value = customRentalOrderProduct.ProductQuantity;
                        }
                        if (Canisters.Value)
                        {
                            SetSuppliesInError(false);
                            InventoryHeader.IsVisible = true;
                        }
                        else if (Dressings.Value)
                        {
                            InventoryHeader.IsVisible = true;
                        }
                        else
                        {
                            InventoryHeader.IsVisible = false;
                        }
            
                        break;
                    // Accessories touch neither the inventory header nor the supplies error,
                    // unlike the other two cases.
                    case RentalOrderProductType.AdditionalSupplies:
                        Accessories.mySwitch.IsToggled = true;
                        Accessories.Value = true;
                        AccessoriesType.myPickerField.SelectedIndex = customRentalOrderProduct.MainProductIndex;
                        if (customRentalOrderProduct.ProductQuantity > 0)
                        {
                            AccessoriesQty.Value = customRentalOrderProduct.ProductQuantity;
                            AccessoriesQty.myslider.Value = customRentalOrderProduct.ProductQuantity;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                var DeveloperErrorMessage = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Maps an external accessory item onto the accessories picker and switches that section
        /// on. If a product with the same code exists, its picker position is found. Otherwise a
        /// new product is built from the item, placed first in the list, and the picker is rebuilt
        /// before selection. The quantity comes from the leading number of items.qty.
        /// </summary>
        private void PopulateExternalItems(RentalOrderAccessory items)
        {
            var indexval = -1;
            if ( additionalsuppliesTypeValues.Where(X=>X.ProductCode == items.itemNumb).Any())
            {
                var availableItem = additionalsuppliesTypeValues.Where(X => X.ProductCode == items.itemNumb).FirstOrDefault();
                var newlist = LookUpConverters.GetPickerOptionsFromLookUps(additionalsuppliesTypeValues);
                // The picker position is found by matching the option text to the product name. If
                // two products share a name, the first option with that text wins.
                var newOption = newlist.Where(X => X.Description == availableItem.ProductName).FirstOrDefault();
                indexval = newlist.IndexOf(newOption);
            }
            else
            {
                // The item number serves as both ProductID and ProductCode, so a later call with
                // the same item number takes the "already present" branch above.
                var newProductForAdditionalSupplies = new Product();
                newProductForAdditionalSupplies.ProductID = items.itemNumb;
                newProductForAdditionalSupplies.ProductCode = items.itemNumb;
                newProductForAdditionalSupplies.ProductName = items.itemDesc;
                newProductForAdditionalSupplies.ProductType = "2";
                newProductForAdditionalSupplies.ProductTypeName = "Additional Supplies";
                newProductForAdditionalSupplies.ForOrders = "1";
                newProductForAdditionalSupplies.ForSamples = "0";
                newProductForAdditionalSupplies.AlternateName1 = "";
                newProductForAdditionalSupplies.AlternateName2 = "";
                try
                {
                    // Copy, clear, add new, re-add old puts the new product at the front and keeps
                    // the existing order behind it. For example, [A, B] becomes [N, A, B].
                    var newDesired = new Product[additionalsuppliesTypeValues.Count];
                    additionalsuppliesTypeValues.CopyTo(newDesired);
                    additionalsuppliesTypeValues.Clear();
                    additionalsuppliesTypeValues.Add(newProductForAdditionalSupplies);
                    foreach (var pro in newDesired)
                    {
                        additionalsuppliesTypeValues.Add(pro);
                    }
                }
                catch (Exception ex)
                {
                    var DeveloperErrorMessage = ex.Message + "\n" + ex.StackTrace;
                }

                // The options are pushed back into the picker before selection so that the new
                // entry is among the choices.
                var finalPickerMapping = LookUpConverters.GetPickerOptionsFromLookUps(additionalsuppliesTypeValues);
                AccessoriesType.SetPickerOptions(finalPickerMapping);
                var newOption = finalPickerMapping.Where(X => X.Description == newProductForAdditionalSupplies.ProductName).FirstOrDefault();
                indexval = finalPickerMapping.IndexOf(newOption);
            }
            // The quantity is the first token of items.qty. "5 -box" contains " -" and is split on
            // spaces, giving "5". "5-10" is split on the dash, giving "5". Text with no dash
            // leaves the array empty, so the quantity controls are not changed.
            var values = new string[] { };
            if (items.qty.Contains(" -"))
            {
                values = items.qty.Split(' ');
            }
            else
            {
                if (items.qty.Contains('-'))
                {
                    values = items.qty.Split('-');
                }
            }
            Accessories.mySwitch.IsToggled = true;
            Accessories.Value = true;
            AccessoriesType.myPickerField.SelectedIndex = indexval;
            if (values.Count() > 0)
            {
                // A first token that is not a number makes Convert.ToInt32 throw, and this method
                // has no catch around it.
                var qtyValue = Convert.ToInt32(values[0]);
                AccessoriesQty.Value = qtyValue;
                AccessoriesQty.myslider.Value = qtyValue;
            }
        }

        /// <summary>
        /// Looks up the patient's shipping address by date of birth and rental order number, with
        /// last name and zip sent empty. The IsProcessing check makes repeated calls return while
        /// one is running. Every outcome dismisses the wait indicator and clears the flag. Only a
        /// success with exactly one patient shows the fetched address read-only; all other outcomes
        /// fall back to editable address fields.
        /// </summary>
        private async void GetPatientInfoFromMuleService()
        {
            if (IsProcessing)
            {
                return;
            }

            IsProcessingOn();

            WaitShow("PleaseWait");
            await Task.Delay(100);

            try
            {
                var providerService = new WebServices.ProviderServices();

                var getPatientInfoIfAvailableReq = new GetPatientInfoIfAvailableReq();
                getPatientInfoIfAvailableReq.lastName = "";
                //Date format needs to be 02-SEP-1985
                var patientDOB = Convert.ToDateTime(patientItem.PatientDOB);
                // Produces an upper-case day-month-year string such as 02-SEP-1985; the month
                // abbreviation is always the invariant (English) one.
                var PatientDOBFormatted = patientDOB.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture).ToUpper();
                // patientDOB above is parsed with the current culture. A PatientDOB that culture
                // cannot read makes Convert.ToDateTime throw, which lands in the outer catch and
                // leads to manual address entry.
                getPatientInfoIfAvailableReq.dob = PatientDOBFormatted;
                getPatientInfoIfAvailableReq.zipCode = "";
                getPatientInfoIfAvailableReq.ron = patientItem.RONumber;

                // Four callbacks are passed: the typed success handler first, then three failure
                // handlers (no argument, an HTTP response, a message string). Each failure handler
                // does the same fallback.
                await providerService.GetPatientInfoIfAvailable(getPatientInfoIfAvailableReq,
                    new Command<GetPatientInfoIfAvailableResp>(async (getPatientInfoIfAvailableResp) =>
                    {
                        try
                        {
                            if (getPatientInfoIfAvailableResp != null)
                            {

                                // Both conditions together mean exactly one patient. Zero or
                                // several matches are treated alike and lead to manual entry.
                                if (getPatientInfoIfAvailableResp.patients.Count > 0 && getPatientInfoIfAvailableResp.patients.Count == 1)
                                {
                                    var patientFirstName =
                                            getPatientInfoIfAvailableResp.patients[0].patientName.PatientDisplayName;


                                    var address = getPatientInfoIfAvailableResp.patients[0].ShipAddress;

                                    // The address is stored on patientItem so that
                                    // PopulateAddressData and GetOrder can read it later.
                                    patientItem.address = address;

                                    PopulateAddressData(true);
                                }
                                else if (getPatientInfoIfAvailableResp.patients.Count > 1)
                                {
                                    PopulateAddressData(false);
                                }
                                else
                                {
                                    PopulateAddressData(false);
                                }
                                await WaitDismiss();
                                IsProcessingOff();
                            }
                            else
                            {
                                await WaitDismiss();
                                IsProcessingOff();
                                // The short delay after dismissing the wait indicator comes before
                                // the address rows are rebuilt.
                                await Task.Delay(100);
                                PopulateAddressData(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            await WaitDismiss();
                            IsProcessingOff();
                            PopulateAddressData(false);
                            var DeveloperErrorMessage = ex.Message + "\n" + ex.StackTrace;
                        }
                    }), new Command(async (o) =>
                    {
                       await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                       PopulateAddressData(false);
                        return;
                    }), new Command<HttpResponseMessage>(async (ionrestResponse) =>
                    {
                       await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                       PopulateAddressData(false);
                        return;
                    }), new Command<string>(async (strMessage) =>
                    {
                       await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                       PopulateAddressData(false);
                        return;
                    }));

            }
            catch (Exception ex)
            {
                await WaitDismiss();
                IsProcessingOff();
                var DeveloperErrorMessage = ex.Message + "\n" + ex.StackTrace;
                PopulateAddressData(false);
            }
            // This runs once the awaited service call returns, so the processing flag is cleared
            // even when no callback cleared it.
            IsProcessingOff();
        }

        /// <summary>
        /// Rebuilds the address area from scratch. With showFixedData and a known address, it shows
        /// the read-only delivery views filled from patientItem.address and hides the editable
        /// fields. Otherwise it shows the four editable fields in order: address 1, address 2, zip,
        /// city. patientItem must be set in fixed mode; any exception is swallowed after the stack
        /// has been cleared.
        /// </summary>
        public void PopulateAddressData(bool showFixedData = false)
        {
            try
            {

                patietnInfoAddressStack.Children.Clear();
                if (showFixedData)
                {
                    // When the address is null in fixed mode, the stack stays empty and the
                    // update-address switch is turned off.
                    if (patientItem.address != null)
                    {

                        DeliveryAddress1View.Value = patientItem.address.streetAddress1;
                        DeliveryAddress2View.Value = patientItem.address.streetAddress2;
                        DeliveryZipCodeView.Value = patientItem.address.ZipCode;
                        // City and state are joined as "City, ST" (for example "Austin, TX").
                        // GetOrder splits the same comma form back into city and state.
                        DeliveryCityView.Value = $"{patientItem.address.city}, {patientItem.address.state}";
                        PatientAddress1.IsVisible = false;
                        PatientAddress2.IsVisible = false;
                        PatientZipCode.IsVisible = false;
                        PatientCity.IsVisible = false;

                        patietnInfoAddressStack.Children.Add(DeliveryAddress1View);
                        patietnInfoAddressStack.Children.Add(DeliveryAddress2View);
                        patietnInfoAddressStack.Children.Add(DeliveryZipCodeView);
                        patietnInfoAddressStack.Children.Add(DeliveryCityView);
                        // The switch is turned on only if it is off. Value and the switch control
                        // are set together, as elsewhere on this page.
                        if (AllowUpdateDeliveryAddressSwitch.Value == false)
                        {
                            AllowUpdateDeliveryAddressSwitch.Value = true;
                            AllowUpdateDeliveryAddressSwitch.mySwitch.IsToggled = true;
                        }
                    }
                    else
                    {
                        AllowUpdateDeliveryAddressSwitch.Value = false;
                        AllowUpdateDeliveryAddressSwitch.mySwitch.IsToggled = false;
                    }
                }
                else
                {
                    PatientAddress1.IsVisible = true;
                    PatientAddress2.IsVisible = true;
                    PatientZipCode.IsVisible = true;
                    PatientCity.IsVisible = true;

                    patietnInfoAddressStack.Children.Add(PatientAddress1);
                    patietnInfoAddressStack.Children.Add(PatientAddress2);
                    patietnInfoAddressStack.Children.Add(PatientZipCode);
                    patietnInfoAddressStack.Children.Add(PatientCity);
                }

            }
            catch (Exception ex)
            {
                var DeveloperErrorMessage = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Submit handler. The IsProcessing flag blocks repeat taps. A failed Validate shows an
        /// alert and clears the flag. A declined confirmation dismisses the wait indicator and
        /// clears the flag. After confirmation the flag is left set here and is cleared in this
        /// method only if the submit call throws.
        /// </summary>
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            if (IsProcessing)
            {
                return;
            }

            IsProcessingOn();

            if (Validate())
            {
                bool acept = await DisplayOKCancelAlert("PleaseConfirm", CreateOrderDisposablesWarning);

                if (acept)
                {
                    WaitShow("PleaseWait");

                    try
                    {
                        // A set patientItem means a linked patient and the first submit path.
                        // Otherwise the other path is used, matching the IsNonLinked split in
                        // GetOrder.
                        if(patientItem != null)
                        {
                            SubmitSupplyOrderByMuleSoft();
                        }
                        else
                        {
                            SubmitSupplyOrderByDOTNET();
                        }
                    }
                    catch
                    {
                        await WaitDismiss();
                        DisplayOKAlert("ErrorMeesageTitle", CreateOrderDisposablesSendError);
                        IsProcessingOff();
                    }
                }
                else
                {
                    await WaitDismiss();
                    IsProcessingOff();
                }
            }
            else
            {
                DisplayOKAlert(ValidationTitleDisposeable, SubmitErrorValidationDisposable);
                IsProcessingOff();
            }
        }

        /// <summary>
        /// Works in two passes. First every control validates itself, so all errors are marked at
        /// once. Then ScrollIfError checks them in on-screen order and returns false at the first
        /// error, which decides where the page scrolls. PatientAddress2 and RentalOrderNumber are
        /// only checked in the second pass, so whatever error state they already have is what
        /// counts.
        /// </summary>
        public bool Validate()
        {
            RequestorFirstName.Validate(false);
            RequestorLastName.Validate(false);
            LicenseType.Validate(false);

            // The free-text license field is required only when the selected license text equals
            // the translated "Other" label.
            if (LicenseType.Value != null && LicenseType.Description == Internationalization.Translate(OtherText))
            {
                OtherLicenseField.Validate(false);
            }

            FacilityName.Validate(false);
            FacilityType.Validate(false);
            RequestorPhoneNumber.Validate(false);

            PatientFirstName.Validate(false);
            PatientLastName.Validate(false);
            DateOfBirth.Validate(false);

      
                PatientAddress1.Validate(false);
                PatientZipCode.Validate(false);
                PatientCity.Validate(false);
  

            // The supplies header is in error when none of the three supply switches is on. The
            // header is checked later through SuppliesHeader.
            if (!Dressings.Value && !Canisters.Value && !Accessories.Value)
            {
                SetSuppliesInError(true);
            }
            else
            {
                SetSuppliesInError(false);
            }

            DressingType.Validate(false);
            DressingSize.Validate(false);
            DressingQty.Validate();

            CanisterQty.Validate();

            AccessoriesType.Validate(false);
            AccessoriesQty.Validate();

            // An empty therapy-unit selection counts only while that list is visible.
            if (TherapyUnit.IsVisible && TherapyUnit.Value.Count == 0)
            {
                TherapyUnitHeader.inError = true;
            }

            if (ReplenishmentPeriod.Value.Count == 0)
            {
                // The error flag follows the header's visibility, so a hidden replenishment header
                // never blocks submission.
                ReplenishmentPeriodHeader.inError = ReplenishmentPeriodHeader.IsVisible;
            }

            if (OrderOption.Value.Count == 0)
            {
                OrderOptionHeader.inError = true;
            }

            InventoryFrequenceOfChanges.Validate();
            InventoryDressingKits.Validate();
            InventoryCanisters.Validate();

            ResupplyJustification.Validate(false);

            if (ScrollIfError(RequestorFirstName))
            {
                return false;
            }
            if (ScrollIfError(RequestorLastName))
            {
                return false;
            }
            if (ScrollIfError(LicenseType))
            {
                return false;
            }
            if (ScrollIfError(FacilityName))
            {
                return false;
            }
            if (ScrollIfError(FacilityType))
            {
                return false;
            }
            if (ScrollIfError(RequestorPhoneNumber))
            {
                return false;
            }
            // The other-license field blocks submission only when "Other" is chosen and the field
            // is visible.
            if (LicenseType.Description == Internationalization.Translate(OtherText))
            {
                if (OtherLicenseField.IsVisible && ScrollIfError(OtherLicenseField))
                {
                    return false;
                }
            }
            if (ScrollIfError(PatientFirstName))
            {
                return false;
            }
            if (ScrollIfError(PatientLastName))
            {
                return false;
            }
            if (ScrollIfError(DateOfBirth))
            {
                return false;
            }
            if (ScrollIfError(PatientAddress1))
            {
                return false;
            }
            if (ScrollIfError(PatientAddress2))
            {
                return false;
            }
            if (ScrollIfError(PatientZipCode))
            {
                return false;
            }
            if (ScrollIfError(PatientCity))
            {
                return false;
            }
            if (ScrollIfError(RentalOrderNumber))
            {
                return false;
            }
            if (ScrollIfError(TherapyUnitHeader))
            {
                return false;
            }
            if (ScrollIfError(ReplenishmentPeriodHeader))
            {
                return false;
            }
            if (ScrollIfError(OrderOptionHeader))
            {
                return false;
            }
            if (ScrollIfError(SuppliesHeader))
            {
                return false;
            }
            if (ScrollIfError(DressingType))
            {
                return false;
            }
            if (ScrollIfError(DressingSize))
            {
                return false;
            }
            if (ScrollIfError(DressingQty))
            {
                return false;
            }
            if (ScrollIfError(CanisterQty))
            {
                return false;
            }
            if (ScrollIfError(AccessoriesType))
            {
                return false;
            }
            if (ScrollIfError(AccessoriesQty))
            {
                return false;
            }
            if (ScrollIfError(InventoryDressingKits))
            {
                return false;
            }
            if (ScrollIfError(InventoryCanisters))
            {
                return false;
            }
            if (ScrollIfError(InventoryFrequenceOfChanges))
            {
                return false;
            }
            if (ScrollIfError(ResupplyJustification))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the Order from the current control values, with OrderType fixed at 2. int.Parse
        /// on the license type, facility type and resupply justification values throws on text that
        /// is not a number. GetOrder therefore relies on Validate having passed. Patient details
        /// come from patientItem when it is set (IsNonLinked 0) and from the typed fields when it
        /// is not (IsNonLinked 1).
        /// </summary>
        Order GetOrder()
        {
            var o = new Order();

            o.EntityGUID = EntityGUID;
            o.OrderType = 2;
            o.HCPName = $"{RequestorFirstName.Value} {RequestorLastName.Value}";
            o.HCPLicenseType = int.Parse(LicenseType.Value);
            // With "Other" chosen, the free-text license field is sent. Otherwise the selected
            // license description is sent.
            o.HCPAdditionalLicenseTypeOrJobRole = LicenseType.Description == Internationalization.Translate(OtherText) ? OtherLicenseField.Value : LicenseType.Description;
            o.HCPFacilityName = FacilityName.Value;
            o.HCPFacilityTypeName = FacilityType.Description;
            o.HCPFacilityType = int.Parse(FacilityType.Value);
            o.HCPPhoneNo = RequestorPhoneNumber.Value;

            if (patientItem != null)
            {
                o.CustomerFirstName = patientItem.PatientFirstName;
                o.CustomerLastName = patientItem.PatientLastName;
                o.CustomerDOB = Convert.ToDateTime(patientItem.PatientDOB); 
                o.CustomerRentalOrderNo = patientItem.RONumber;
                o.IsNonLinked = 0;
                // A typed value takes priority, then the fetched address, then an empty string.
                // For example, an empty PatientAddress1 with a fetched streetAddress1 sends the
                // fetched street.
                o.CustomerAddressLine1 = !string.IsNullOrEmpty(PatientAddress1.Value) ? PatientAddress1.Value : (patientItem.address) !=null? patientItem.address.streetAddress1:"";
                o.CustomerAddressLine2 = !string.IsNullOrEmpty(PatientAddress2.Value) ? PatientAddress2.Value : (patientItem.address) !=null? patientItem.address.streetAddress2:"";

                if (string.IsNullOrEmpty(PatientCity.Value))
                {
                    if (patientItem.address != null)
                    {
                        o.CustomerCity = patientItem.address.city;
                        o.CustomerStateCode = patientItem.address.state;
                        o.CustomerStateName = patientItem.address.state;
                    }
                }
                else
                {
                    // "Austin, TX" gives city "Austin", and state code and state name both "TX".
                    // Text with no comma leaves city and state unset.
                    if (PatientCity.Value.Contains(","))
                    {
                        o.CustomerCity = PatientCity.Value.Split(',')[0].Trim();
                        o.CustomerStateCode = PatientCity.Value.Split(',')[1].Trim();
                        o.CustomerStateName = PatientCity.Value.Split(',')[1].Trim();
                    }
                }

                o.CustomerPostalCode = !string.IsNullOrEmpty(PatientZipCode.Value) ? PatientZipCode.Value : (patientItem.address) != null ? patientItem.address.ZipCode:"";
                o.CustomerRentalOrderNo = patientItem.RONumber;
            }
            else
            {
                
                o.CustomerFirstName = PatientFirstName.Value;
                o.CustomerLastName = PatientLastName.Value;
                o.CustomerDOB = DateOfBirth.Value;
                o.IsNonLinked = 1;
                o.CustomerAddressLine1 = PatientAddress1.Value;
                o.CustomerAddressLine2 = PatientAddress2.Value;
                o.CustomerPostalCode = PatientZipCode.Value;
                // This path does not check for a comma. A city value without one makes the [1]
                // index throw.
                o.CustomerCity = PatientCity.Value.Split(',')[0].Trim();
                o.CustomerStateCode = PatientCity.Value.Split(',')[1].Trim();
                o.CustomerStateName = PatientCity.Value.Split(',')[1].Trim();
                o.CustomerRentalOrderNo = RentalOrderNumber.Value;
            }
           
            // When the therapy-unit list is hidden, VacUnit is the string "-1" if IsOtherVacUnit
            // is set, otherwise therapyUnitValue. When it is visible, VacUnit is the first
            // selected value, or empty if nothing is selected.
            if (!TherapyUnit.IsVisible)
            {
                if (IsOtherVacUnit)
                {
                    o.VacUnit = "-1";
                } else
                {
                    o.VacUnit = therapyUnitValue.ToString();
                }
            }
            else
            {
                if (TherapyUnit.Value.Count > 0)
                {
                    o.VacUnit = TherapyUnit.Value[0];
                }
                else
                {
                    o.VacUnit = string.Empty;
                }
            }
            o.VacUnitDescription = prodDescription;
            

            // Only the first selected entry is sent for the replenishment period and for the order
            // option; an empty selection sends an empty string.
            if (ReplenishmentPeriod.Value.Count > 0)
            {
                o.ReplenishmentPeriod = ReplenishmentPeriod.Value[0];
            }
            else
            {
                o.ReplenishmentPeriod = string.Empty;
            }
            if (OrderOption.Value.Count > 0)
            {
                o.ReplenishmentOption = OrderOption.Value[0];
            }
            else
            {
                o.ReplenishmentOption = string.Empty;
            }

            o.ResupplyJustification = int.Parse(ResupplyJustification.Value);
            o.InventoryFrequencyOfChanges = InventoryFrequenceOfChanges.Value.ToString();
            // Both inventory counts are sent one lower than the control value. For example, 3
            // becomes "2".
            o.InventoryDressingKits = (InventoryDressingKits.Value -1).ToString();
            o.InventoryCanisters = (InventoryCanisters.Value - 1).ToString();
            o.OrderNotes = OrderNotes.Value;          
            return o;
        }

        /// <summary>
        /// Removes parentheses, dashes and spaces from a phone number. For example, "(555)
        /// 123-4567" becomes "5551234567". Other characters such as '+' or '.' are kept. Null or
        /// empty input returns an empty string.
        /// </summary>
        public string GetUpdatedPhoneNumber(string _phoneNumber)
        {
            var referedPhoneNumber = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(_phoneNumber))
                {
                    var removeStartParanthesis = _phoneNumber.Contains('(') ? _phoneNumber.Replace("(", string.Empty) : _phoneNumber;
                    var removeEndParanthesis = removeStartParanthesis.Contains(')') ? removeStartParanthesis.Replace(")", string.Empty) : removeStartParanthesis;
                    var remvoeyphens = removeEndParanthesis.Contains('-') ? removeEndParanthesis.Replace("-", string.Empty) : removeEndParanthesis;
                    var removeSpace = remvoeyphens.Contains(' ') ? remvoeyphens.Replace(" ", string.Empty) : remvoeyphens;
                    var reversedPhoneNumber = removeSpace.Trim();
                    referedPhoneNumber = reversedPhoneNumber;
                }
            }
            catch (Exception ex)
            {

                var DeveloperErrorMessage = ex.Message + "\n" + ex.StackTrace;
            }
            return referedPhoneNumber;
        }
    }
}
