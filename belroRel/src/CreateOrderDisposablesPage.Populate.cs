/*
 * Fills the disposables order page from the session state: it builds picker options from the
 * cached lookups and products, prefills the requestor from the user profile, and then lays out the
 * page in one of two ways depending on whether a patient item is set. With a patient, the summary
 * header replaces the patient entry fields, a delivery address switch and address views are built,
 * and the rental order's product description picks a read-only therapy unit display and a default
 * canister type. Without a patient, the manual entry fields and the therapy unit picker are added,
 * and the first order option is disabled. The order option preselection differs between the two
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.ComponentModel;
using beldeLin.Controls.iOnHealingDataEntities;

namespace belroRel
{
    public partial class CreateOrderDisposablesPage : iOnHEALINGBasePage
    {
        public async void Populate()
        {
            // Each list starts empty, so if no lookups are cached every picker below still gets an
            // empty option list rather than nothing.
            var _licenseTypeList = new List<LookupItem>();
            var _locationTypeList = new List<LookupItem>();
            var _cityTypeList = new List<LookupItem>();
            var _therapyUnitTypeList = new List<LookupItem>();
            var _replenishmentPeriodTypeList = new List<LookupItem>();
            var _orderTypeList = new List<LookupItem>();
            var _primarydressingTypeValues = new List<Product>();
            var _additionalsuppliesTypeValues = new List<Product>();
            var _defaultCanistersTypeValues = new List<LookupItem>();
            var _defaultDressingKitsTypeValues = new List<LookupItem>();
            var _resupplyJustificationTypeList = new List<LookupItem>();
            // Products are also read inside this guard, so they load only when at least one lookup
            // is cached.
            if (App.SessionState.Lookups.Lookup.Count > 0)
            {
                // Lookup types are upper-cased before comparing, so the type match ignores case,
                // and each list is ordered by LookupSort to fix the display order.
                _licenseTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("LICENSE_TYPE")).OrderBy(x=> x.LookupSort).ToList();
                _locationTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("COMPANY_TYPE")).OrderBy(x => x.LookupSort).ToList();
                _cityTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("")).OrderBy(x => x.LookupSort).ToList();
                _therapyUnitTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("VAC_THERAPY_UNIT_XF")).OrderBy(x => x.LookupSort).ToList();
                _replenishmentPeriodTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("THERAPY_REPLENISHMENT_PERIOD_XF")).OrderBy(x => x.LookupSort).ToList();
                _orderTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("THERAPY_REPLENISHMENT_OPTION")).OrderBy(x => x.LookupSort).ToList();
                // Products are split by ProductType, with "1" going to the primary dressing list
                // and "2" to the additional supplies list; products are not sorted.
                _primarydressingTypeValues = App.SessionState.Products.Product.Where(item => item.ProductType.ToUpper().Equals("1")).ToList();
                _additionalsuppliesTypeValues = App.SessionState.Products.Product.Where(item => item.ProductType.ToUpper().Equals("2")).ToList();
                // The product lists are also kept in page fields so other members of the page can
                // reach them after Populate returns.
                primarydressingTypeValues = _primarydressingTypeValues;
                additionalsuppliesTypeValues = _additionalsuppliesTypeValues;
                _defaultDressingKitsTypeValues = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("INVENTORY_DRESSINGKITS")).OrderBy(x => x.LookupSort).ToList();
                _defaultCanistersTypeValues = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("INVENTORY_CANISTERS")).OrderBy(x => x.LookupSort).ToList();
                _resupplyJustificationTypeList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("RESUPPLY_JUSTIFICATIONS")).OrderBy(x => x.LookupSort).ToList();
            }

            // Radio-style controls take their options through SetOptions and picker controls
            // through SetPickerOptions; the boolean arguments are passed through to the converter
            // unchanged.
            LicenseType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_licenseTypeList));
            FacilityType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_locationTypeList));
            PatientCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_cityTypeList));
            TherapyUnit.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(_therapyUnitTypeList, false));
            ReplenishmentPeriod.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(_replenishmentPeriodTypeList, false));
            OrderOption.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(_orderTypeList, false));
            DressingType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_primarydressingTypeValues, true, false));
            // The dressing size field starts hidden.
            DressingSize.IsVisible = false;
            AccessoriesType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_additionalsuppliesTypeValues, true, false));
            InventoryDressingKits.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_defaultDressingKitsTypeValues, false));
            InventoryCanisters.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_defaultCanistersTypeValues, false));
            ResupplyJustification.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(_resupplyJustificationTypeList, true));

            // The requestor section is prefilled from the signed-in profile and the local facility
            // settings.
            RequestorFirstName.Value = App.SessionState.Profile.FirstName;
            RequestorLastName.Value = App.SessionState.Profile.LastName;
            // The license type is set by value first, so that its Description can then be compared
            // with the translated "other" label.
            LicenseType.Value = (App.SessionState.Profile.LicenseType).ToString();
            if (LicenseType.Description == Internationalization.Translate(OtherText))
            {
                OtherLicenseField.IsVisible = true;
                // For the "other" license type, the free-text field shows the profile's license
                // type name from the ninth character on; for example, with 8 leading characters
                // before the entered text, only that text is shown.
                OtherLicenseField.Value = App.SessionState.Profile.LicenseTypeName.Substring(8).ToString();
            }
            FacilityName.Value = App.SessionState.LocalSettings.FacilityName;
            FacilityType.Value = (App.SessionState.Profile.CompanyType).ToString();
            RequestorPhoneNumber.Value = App.SessionState.Profile.PhoneNo;

            // A set patientItem means the order is for a known patient, so the page shows a
            // summary header; otherwise the patient is entered by hand in the branch at the end.
            if (patientItem != null)
            {
                PatientInfoHeader.StrTitle = patientItem.PatientDisplayName;
                // The date of birth line is empty when no DOB is stored; otherwise the DOB string
                // is parsed and reformatted with a translated date format.
                string dobLbl = !string.IsNullOrEmpty(patientItem.PatientDOB)
                    ? string.Format(Internationalization.Translate(PatientOverViewDOB) + ": {0}",
                        Convert.ToDateTime(patientItem.PatientDOB).ToString(Internationalization.Translate("DisplayDOBFormat")))
                    : "";
                string ronumberLbl = string.Format("{0} {1}", "RO#", patientItem.RONumber);
                string orderStatus = string.Format("{0}: {1}", "STATUS", patientItem.OrderStatus);
                // With no creation date this falls back to the bare translated label; otherwise
                // the parsed date is appended in a translated format.
                string createDate = String.IsNullOrEmpty(patientItem.OrderCreationDate) ? Internationalization.Translate("CreatedOn") :
                    string.Format(Internationalization.Translate("CreatedOn") + " {0}",
                        Convert.ToDateTime(patientItem.OrderCreationDate).ToString(Internationalization.Translate("CreatedOnOrderListDateFormat")));
                // The header body holds the DOB, RO number and status lines, each ending with a
                // newline.
                PatientInfoHeader.StrContent = dobLbl + Environment.NewLine + ronumberLbl + Environment.NewLine + orderStatus + Environment.NewLine;
                // The patient's name, DOB and rental order number already appear in the header, so
                // their entry fields are hidden and are not added to any stack in this branch.
                PatientFirstName.IsVisible = false;
                PatientLastName.IsVisible = false;
                DateOfBirth.IsVisible = false;
                RentalOrderNumber.IsVisible = false;
                // The delivery address switch is added to the patient stack ahead of the address
                // stack, so it appears above the address fields.
                AllowUpdateDeliveryAddressSwitch = new LabeledSwitch(fieldId: AllowUpdateDeliveryAddressSwitchText, labelOnTypeStyle: SwitchLabelTypeStyle.XLargeRegularTextInput, labelOffTypeStyle: SwitchLabelTypeStyle.Null, labelErrorTypeStyle: SwitchLabelTypeStyle.MediumRegularText)
                {
                    HiddenTopSeparator = true,
                    SetThemeColor = ThemeColor,
                    IsThemeColorOnLabel = true,
                };
                patietnInfoStack.Children.Add(AllowUpdateDeliveryAddressSwitch);
                patietnInfoStack.Children.Add(patietnInfoAddressStack);
                // The delivery address views are created empty on every call, replacing any views
                // held from an earlier call.
                DeliveryAddress1View = new FieldView(CreateOrderDisposablesDeliveryAddress1, false)
                {
                    Value = String.Empty
                };
                DeliveryAddress2View = new FieldView(CreateOrderDisposablesDeliveryAddress2, false)
                {
                    Value = String.Empty
                };
                DeliveryZipCodeView = new FieldView(CreateOrderDisposablesDeliveryZipCode, false)
                {
                    Value = String.Empty
                };
                DeliveryCityView = new FieldView(CreateOrderDisposablesDeliveryCity, false)
                {
                    Value = String.Empty
                };
                // The replenishment period header is hidden here, while the manual entry branch
                // adds the header and its frame.
                ReplenishmentPeriodHeader.IsVisible = false;
                UpdatePageInfoWithRentalOrderProduct();

                if (rentalOrderProductsList != null) 
                {
                    // Picks the first rental product whose ordType matches "ren" in any letter
                    // case and takes its description.
                    prodDescription = rentalOrderProductsList.Where(X => X.ordType.ToLower() == "REN".ToLower()).FirstOrDefault().prdDesc;
                    if (!string.IsNullOrEmpty(prodDescription))
            {
                        int prodValue = -1;
                        string prodName = "";    
                        string TherapyUnitImage = "";
                      
                        // Descriptions are lower-cased and tested in order, and the first match
                        // wins; for example "VAC Acti RTM Pilot All Incl." fails the earlier
                        // tests, matches Contains("vac acti rtm pilot"), and gets prodValue 3.
                        if (prodDescription.ToLower().Equals("vac activac"))
                        {
                            prodName = "ACTIV.A.C.™ Therapy System";
                            TherapyUnitImage = "ACTIVACRadioButton.png";
                            prodValue = 0;
                        }
                        else if (prodDescription.ToLower().Equals("vac acti rtm"))
                        {
                            prodName = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                            TherapyUnitImage = "actiInclusiveLogo.png";
                            prodValue = 3;
                        }
                        else if (prodDescription.ToLower().Contains("vac acti rtm all inclusive"))
                        {
                            prodName = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                            TherapyUnitImage = "actiInclusiveLogo.png";
                            prodValue = 3;
                        }
                        else if (prodDescription.ToLower().Contains("vac acti rtm pilot allinc data"))
                        {
                            prodName = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                            TherapyUnitImage = "actiInclusiveLogo.png";
                            prodValue = 3;
                        }
                        else if (prodDescription.ToLower().Contains("vac acti rtm pilot"))
                        {
                            prodName = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                            TherapyUnitImage = "actiInclusiveLogo.png";
                            prodValue = 3;
                        }
                        else if (prodDescription.ToLower().Contains("vac acti rtm pilot (data only)"))
                        {
                            prodName = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                            TherapyUnitImage = "actiInclusiveLogo.png";
                            prodValue = 3;
                        }
                        else if (prodDescription.ToLower().Contains("vac acti rtm pilot all incl."))
                        {
                            prodName = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                            TherapyUnitImage = "actiInclusiveLogo.png";
                            prodValue = 3;
                        }
                        
                       
                        else if (prodDescription.ToLower().Contains("vac activac all inclusive"))
                {
                    prodName = "ACTIV.A.C.™ Therapy System with iOn PROGRESS™ Remote Therapy Monitoring";
                    TherapyUnitImage = "actiInclusiveLogo.png";
                    prodValue = 3;
                }
                
                
                else if (prodDescription.ToLower().Equals("vac freedom"))
                        {
                            prodName = "V.A.C. FREEDOM™ Therapy System";
                            TherapyUnitImage = "VACFreedomRadioButton.png";
                            prodValue = 1;
                        }
                        else if (prodDescription.ToLower().Equals("vac simplicity"))
                        {
                            prodName = "V.A.C. SIMPLICITY™ Therapy System";
                            TherapyUnitImage = "VACSimplicityRadioButton.png";
                            prodValue = 2;
                        }
                        else
                        {
                            // An unrecognised description is shown as its own text with no image,
                            // uses prodValue 0 and marks the unit as another device through
                            // IsOtherVacUnit.
                            prodName = prodDescription;
                            TherapyUnitImage = "";
                            prodValue = 0;
                            IsOtherVacUnit = true;
                        }
                        // The -1 set above marks a description that no branch has handled.
                        if (prodValue!= -1)
                        {
                            TherapyUnitHeader.lbl.Text = "V.A.C.® THERAPY UNIT IN USE";
                            // The therapy unit picker is hidden and a read-only image and label
                            // view for the matched unit is shown in its place.
                            TherapyUnit.IsVisible = false;
                            TherapyUnitView = new LabeledImageview(string.Format(Internationalization.Translate(prodName)), TherapyUnitImage);
                            TherapyUnitStack.Children.Add(TherapyUnitView);
                            // The stored value is one above prodValue, so prodValue 0 becomes 1, 1
                            // becomes 2, 2 becomes 3 and 3 becomes 4.
                            therapyUnitValue = prodValue + 1;
                            // Default canister choices come from the canister lookup type, ordered
                            // by LookupSort.
                            var TherapyUnitPrimaryCanistersValues = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper().Equals("VAC_THERAPY_UNIT_CANISTER_XF")).OrderBy(x => x.LookupSort).ToList();
                            // Descriptions containing "acti" or "simplicity" take the first
                            // canister whose description contains "acti"; those containing
                            // "freedom" take the first containing "freedom". Any other description
                            // leaves CanisterType unchanged.
                            if(prodDescription.ToLower().Contains("acti") || prodDescription.ToLower().Contains("simplicity"))
                            {
                                CanisterType.Value = TherapyUnitPrimaryCanistersValues.Where(X => X.LookupDescription.ToLower().Contains("acti")).FirstOrDefault().LookupDescription;
                            }
                            else if (prodDescription.ToLower().Contains("freedom"))
                            {
                                CanisterType.Value = TherapyUnitPrimaryCanistersValues.Where(X => X.LookupDescription.ToLower().Contains("freedom")).FirstOrDefault().LookupDescription;
                            }
                            // The canister type field is shown only when the Canisters switch is
                            // on.
                            if (Canisters.Value)
                            {                                 
                                CanisterType.IsVisible = true;
                            }
                            else
                            {
                                CanisterType.IsVisible = false;
                            }
                        }
                  }
                    else
                    {
                        // With no rental product description, the editable therapy unit picker is
                        // added so the user can choose a unit.
                        TherapyUnitStack.Children.Add(TherapyUnit);
                    }
                }
                else
                {
                    // With no rental order product list, the editable therapy unit picker is added
                    // as well.
                    TherapyUnitStack.Children.Add(TherapyUnit);
                }
                // With a patient, the first order option is preselected by setting its image, its
                // button value and the control value "2".
                OrderOption.LabeledRadioButtons[0].myButton.Source = SelectedColorTheme;
                OrderOption.LabeledRadioButtons[0].Value = true;
                OrderOption.Value = new List<string>() { "2" };
            }
            else
            {

                // Without a patient, the header is hidden and the name, DOB and rental order
                // number fields are added for manual entry.
                PatientInfoHeader.IsVisible = false;
                patietnInfoStack.Children.Add(PatientFirstName);
                patietnInfoStack.Children.Add(PatientLastName);
                patietnInfoStack.Children.Add(DateOfBirth);
                RentalOrderNumberStack.Children.Add(RentalOrderNumber);
                TherapyUnitStack.Children.Add(TherapyUnit);
                // The second order option is preselected with control value "1".
                OrderOption.LabeledRadioButtons[1].myButton.Source = SelectedColorTheme;
                OrderOption.LabeledRadioButtons[1].Value = true;
                OrderOption.Value = new List<string>() { "1" };
                // Gesture recognizers are removed from both the first option's button and its
                // parent view, so tapping either no longer selects that option.
                OrderOption.LabeledRadioButtons[0].myButton.GestureRecognizers.Clear();
                (OrderOption.LabeledRadioButtons[0].myButton.Parent as View).GestureRecognizers.Clear(); 
                // The replenishment period header and frame are added only in this branch.
                ReplenishmentPeriodStack.Children.Add(ReplenishmentPeriodHeader);
                ReplenishmentPeriodStack.Children.Add(ReplenishmentPeriodFrame);
                // The patient address fields are added after the name and DOB fields, which sets
                // their order on screen.
                patietnInfoStack.Children.Add(PatientAddress1);
                patietnInfoStack.Children.Add(PatientAddress2);
                patietnInfoStack.Children.Add(PatientZipCode);
                patietnInfoStack.Children.Add(PatientCity);
            }
        }

        /// <summary>
        /// Returns true from its try block and false if an exception is caught there; Populate
        /// calls it without awaiting the returned task.
        /// </summary>
        async Task<bool> UpdatePageInfoWithRentalOrderProduct()
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
