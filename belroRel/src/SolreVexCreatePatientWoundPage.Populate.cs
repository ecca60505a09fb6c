/*
 * Fills the wound-creation page's pickers from the lookup data held in the app session state and
 * decides how a new wound is submitted. Populate filters the shared lookup collection by type into
 * sorted lists, turns each list into picker options, and sets pickers that may be absent only when
 * they are not null. It then presets the clinician license type from the signed-in profile. Both
 * methods read patientItem: when it is set, Populate hides the unlinked-patient inputs and
 * OnSubmitEvent submits through SubmitLinkedToMule; otherwise the inputs stay visible and
 * OnSubmitEvent calls SubmitToDotnet.
 */
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Controls.Helpers;
using beldeLin.Controls.iOnHealingDataEntities;
using belroRel.Helpers;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Languages = beldeLin.Languages.Internationalization;
using System.Linq;

namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        public void Populate()
        {
            // This yes/no lookup list feeds several pickers below, so each of them offers the same
            // choices.
            List<LookupItem> weightLoss = LookupUtils.GetLookUps(LookupCategory.YesNoSelect);
            List<LookupItem> licenseTypes = new List<LookupItem>();
            List<LookupItem> closeTypes = new List<LookupItem>();
            List<LookupItem> holdTypes = new List<LookupItem>();
            List<LookupItem> debridementTypes = new List<LookupItem>();
            List<LookupItem> exdateAmountTypes = new List<LookupItem>();
            List<LookupItem> exdateAppearanceTypes = new List<LookupItem>();

            List<LookupItem> comorbidities = new List<LookupItem>();
            List<LookupItem> locations = new List<LookupItem>();
            List<LookupItem> woundTypes = new List<LookupItem>();

            // Each query uppercases LookupType before comparing, so the match ignores case, and
            // results are sorted by LookupSort. A type with no entries gives an empty list, and
            // its picker ends up with no options.
            licenseTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "LICENSE_TYPE").OrderBy(x => x.LookupSort).ToList();
            closeTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "ASSESSMENT_DISCHARGE_REASON").OrderBy(x => x.LookupSort).ToList();
            holdTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "ASSESSMENT_HOLD_REASON").OrderBy(x => x.LookupSort).ToList();
            debridementTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "DEBRIDEMENT_TYPE").OrderBy(x => x.LookupSort).ToList();
            exdateAmountTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_AMOUNT_TYPE").OrderBy(x => x.LookupSort).ToList();
            exdateAppearanceTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_APPEARANCE_TYPE_XF").OrderBy(x => x.LookupSort).ToList();
            comorbidities = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "COMORBIDITIES").OrderBy(x => x.LookupSort).ToList();
            locations = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_LOCATION").OrderBy(x => x.LookupSort).ToList();
            woundTypes = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_TYPE").OrderBy(x => x.LookupSort).ToList();

            VacInUsePicker.SetPickerOptions(weightLoss.GetPickerOptionsFromLookUps());
            // Only some controls are null-checked. VacInUsePicker, the two license pickers,
            // WoundLocation, WoundType and ComorbiditiesOptions are set without a check, so those
            // must exist when Populate runs.
            if(MWPWoundDimensionPicker != null)
            {
                MWPWoundDimensionPicker.SetPickerOptions(weightLoss.GetPickerOptionsFromLookUps());
            }
            // Find the Assessment Assisted by, License Type
            AssessmentAssesorLicenseType.SetPickerOptions(licenseTypes.GetPickerOptionsFromLookUps());
            ClinicianLicenseType.SetPickerOptions(licenseTypes.GetPickerOptionsFromLookUps());

            WoundLocation.SetPickerOptions(locations.GetPickerOptionsFromLookUps());
            WoundType.SetPickerOptions(woundTypes.GetPickerOptionsFromLookUps());

            if (DCReason != null)
            {
                DCReason.SetPickerOptions(closeTypes.GetPickerOptionsFromLookUps());
            }

            if (IsEscharPresent != null)
            {
                IsEscharPresent.SetPickerOptions(weightLoss.GetPickerOptionsFromLookUps());
            }
            if (HoldsAndHospitilizationsPicker != null)
            {
                HoldsAndHospitilizationsPicker.SetPickerOptions(weightLoss.GetPickerOptionsFromLookUps());
            }
            if (TherapyResumptionPicker != null)
            {
                TherapyResumptionPicker.SetPickerOptions(weightLoss.GetPickerOptionsFromLookUps());
            }
            if (MWPHoldReason != null)
            {
                MWPHoldReason.SetPickerOptions(holdTypes.GetPickerOptionsFromLookUps());
            }
            if (MWPDebridementType != null)
            {
                MWPDebridementType.SetPickerOptions(debridementTypes.GetPickerOptionsFromLookUps());
            }
            if (ExudateAmount != null)
            {
                ExudateAmount.SetPickerOptions(exdateAmountTypes.GetPickerOptionsFromLookUps());
            }
            if (ExudateAppearance != null)
            {
                ExudateAppearance.SetPickerOptions(exdateAppearanceTypes.GetPickerOptionsFromLookUps());
            }

            // A ten-element array, all zeros, is passed together with the comorbidity options.
            int[] options = new int[10];
            ComorbiditiesOptions.SetOptions(comorbidities.GetPickerOptionsFromLookUps(false), options);

            // The handler is called directly with null event arguments, so it must not rely on its
            // second parameter.
            OnSwitchValueChanged(Assessment, null);

            // The picker is set by the string form of the profile's LicenseType, and its
            // Description then comes from the matching option. That Description is what the check
            // below compares.
            ClinicianLicenseType.Value = App.SessionState.Profile.LicenseType.ToString();

            // Insert a check for clinician type = other and the license type of 8 = 'Other'
            // if they match, then set the other value to the licensetypename (if it is > 8 chrs) else blank
            if (ClinicianLicenseType.Description == Languages.Translate(OtherText))
            {
                OtherLicenseField.IsVisible = true;
                string licenseTypeName = App.SessionState.Profile.LicenseTypeName;
                // Only names longer than 8 characters are used, with their first 8 characters
                // removed; for example, "ABCDEFGHIJ" gives "IJ". A null name or one of 8
                // characters or fewer leaves the field empty.
                OtherLicenseField.Value = licenseTypeName != null && licenseTypeName.Length > 8 ? licenseTypeName.Substring(8).ToString() : string.Empty;
            }

            // Linked vs unlinked patient
            if (patientItem != null)
            {
                // A linked patient already exists, so the inputs for an unlinked patient are
                // hidden.
                unLinkedPatientStack.IsVisible = false;
            }
            else
            {
                unLinkedPatientStack.IsVisible = true;
            }
        }

        // Validation deployment respecting the wound type (linked and unlinked)
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            // Being async void, this handler returns to the caller at the first await, and
            // exceptions thrown after that do not reach the code that raised the event.
            if (Validate())
            {
                // Submission continues only if the user confirms the warning dialog.
                bool proceed = await this.DisplayOKCancelAlert("PleaseConfirm", SolreVexCreateNewWoundWarning, null);
                if (proceed)
                {
                    // The wait indicator is shown before the awaited submit call. Neither branch
                    // below turns processing off in this method.
                    this.WaitShow("PleaseWait");
                    // case the wounf type is linked
                    if (patientItem != null)
                    {
                        await SubmitLinkedToMule();
                    }
                    // case the wound type is unlinked
                    else
                    {
                        await SubmitToDotnet();
                    }
                }
                else
                {
                    // After a cancel, processing is turned off and Validate runs again. Its result
                    // is ignored, so only its side effects on the page matter here.
                    this.IsProcessingOff();
                    Validate();
                }
            }
            // case the validation fails
            else
            {
                // The alert is not awaited, so processing is turned off while the message is still
                // on screen.
                this.DisplayOKAlert("ValidationTitle", "SubmitErrorValidationMessage");
                this.IsProcessingOff();
            }
        }
    }
}
