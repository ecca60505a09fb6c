/*
 * Handles a change of answer on VacInUsePicker by rebuilding the page's ordered EntriesList and
 * resetting the fields that depend on that answer. It first clears validation on the assessor
 * fields. It then picks one of three field sequences by comparing the picker's Description, and
 * for yes also waType, with translated texts, and calls AssignTagId after each rebuild. A second
 * pass on the same Description sets isVacInUse and withNext, restores date values, clears
 * validation and turns switches off, and on Android also resets the inTriggerInit and inError
 * flags. Because every check compares with Internationalization.Translate output, the path taken
 * depends on the current language.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using beldeLin.Controls;
using FreshMvvm;
using Plugin.Settings;
using Plugin.Media;
using beldeLin.Languages;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Event handler with no return value and no use of sender or e; all input comes from
        /// VacInUsePicker.Description, waType and patientItem, and all output is written into the
        /// page's shared fields and EntriesList.
        /// </summary>
        private void VacInUseSelectionChanged(object sender, EventArgs e)
        {
            // These assessor resets and the Assessment switch-off run on every selection change,
            // including an empty or unrecognised Description, before any branch is chosen.
            AssessmentAssesorName.UnValidate();
            AssessmentAssesorLicenseType.UnValidate(true);
            AssessmentAssesorFacility.UnValidate();
            AssessmentAssesorPhone.UnValidate();
            Assessment.SetOff(false);

            // Yes combined with the MWP type takes this branch whatever patientItem holds, so
            // patient identity fields are never part of this list. It uses the MWPVAC measurement
            // and MWPDebridement fields instead of the plain measurement and exudate fields.
            if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && waType == beldeLin.Languages.Internationalization.Translate(MWPText))
            {
                // The list is cleared before refilling, so repeated selections never duplicate
                // entries. Its final order follows the Add calls exactly: 28 entries, from
                // VacInUsePicker down to AssessmentAssesorPhone.
                EntriesList.Clear();
                EntriesList.Add(VacInUsePicker);
                EntriesList.Add(MWPVACMeasurementDate);
                EntriesList.Add(MWPVACWoundLength);
                EntriesList.Add(MWPVACWoundWidth);
                EntriesList.Add(MWPVACWoundDepth);
                EntriesList.Add(IsEscharPresent);
                EntriesList.Add(HoldsAndHospitilizationsPicker);
                EntriesList.Add(MWPHoldDate);
                EntriesList.Add(MWPHoldReason);
                EntriesList.Add(TherapyResumptionPicker);
                EntriesList.Add(TherapyResumptionMeasurementDate);
                EntriesList.Add(TherapyResumptionQuestion);
                EntriesList.Add(TherapyResumptionWoundLength);
                EntriesList.Add(TherapyResumptionWoundWidth);
                EntriesList.Add(TherapyResumptionWoundDepth);
                EntriesList.Add(MWPDebridementDate);
                EntriesList.Add(MWPDebridementType);
                EntriesList.Add(Notes);
                EntriesList.Add(ClinicianName);
                EntriesList.Add(ClinicianLicenseType);
                EntriesList.Add(OtherLicenseField);
                EntriesList.Add(ClinicianFacility);
                EntriesList.Add(ClinicianPhone);                
                EntriesList.Add(AssessmentAssesorName);
                EntriesList.Add(AssessmentAssesorLicenseType);
                EntriesList.Add(AssessmentAssesorOtherLicenseField);
                EntriesList.Add(AssessmentAssesorFacility);
                EntriesList.Add(AssessmentAssesorPhone);
                // AssignTagId runs only once the list is complete and in its final order, and it
                // is called in each of the three rebuild branches.
                AssignTagId();
            }
            else if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && waType != beldeLin.Languages.Internationalization.Translate(MWPText))
            {

                // Yes with any type other than MWP. With no patient loaded the list holds 9
                // identity and picker entries plus the 27 shared ones below, 36 in all; with a
                // patient it holds 1 + 27 = 28.
                if (patientItem == null)
                {
                    EntriesList.Clear();
                    EntriesList.Add(PatientFirstName);
                    EntriesList.Add(PatientLastName);
                    EntriesList.Add(PatientDateOfBirth);
                    EntriesList.Add(RentalOrderNumber);
                    EntriesList.Add(WoundLocation);
                    EntriesList.Add(WoundLocationOrientation);
                    EntriesList.Add(WoundLocationDirection);
                    EntriesList.Add(WoundType);
                    EntriesList.Add(VacInUsePicker);
                }
                // When a patient is loaded, the list starts fresh with VacInUsePicker. Otherwise
                // the patient identity fields added just above stay ahead of VacInUsePicker.
                else
                {
                    EntriesList.Clear();
                    EntriesList.Add(VacInUsePicker);
                }
                // Unlike the MWP branch, this sequence includes MeasurementDate, the plain wound
                // dimensions and both exudate fields, and it leaves out the MWPDebridement fields.
                EntriesList.Add(MeasurementDate);
                EntriesList.Add(WoundLength);
                EntriesList.Add(WoundWidth);
                EntriesList.Add(WoundDepth);
                EntriesList.Add(ExudateAmount);
                EntriesList.Add(ExudateAppearance);
                EntriesList.Add(IsEscharPresent);
                EntriesList.Add(HoldsAndHospitilizationsPicker);
                EntriesList.Add(MWPHoldDate);
                EntriesList.Add(MWPHoldReason);
                EntriesList.Add(TherapyResumptionPicker);
                EntriesList.Add(TherapyResumptionMeasurementDate);
                EntriesList.Add(TherapyResumptionQuestion);
                EntriesList.Add(TherapyResumptionWoundLength);
                EntriesList.Add(TherapyResumptionWoundWidth);
                EntriesList.Add(TherapyResumptionWoundDepth);
                EntriesList.Add(Notes);
                EntriesList.Add(ClinicianName);
                EntriesList.Add(ClinicianLicenseType);
                EntriesList.Add(OtherLicenseField);
                EntriesList.Add(ClinicianFacility);
                EntriesList.Add(ClinicianPhone);                
                EntriesList.Add(AssessmentAssesorName);
                EntriesList.Add(AssessmentAssesorLicenseType);
                EntriesList.Add(AssessmentAssesorOtherLicenseField);
                EntriesList.Add(AssessmentAssesorFacility);
                EntriesList.Add(AssessmentAssesorPhone);
                AssignTagId();
            }
            else if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(NoText))
            {                
                // The No branch does not look at waType, so MWP and other types get the same
                // sequence. That is 9 + 18 = 27 entries with no patient loaded, and 1 + 18 = 19
                // with one.
                if (patientItem == null)
                {
                    EntriesList.Clear();
                    EntriesList.Add(PatientFirstName);
                    EntriesList.Add(PatientLastName);
                    EntriesList.Add(PatientDateOfBirth);
                    EntriesList.Add(RentalOrderNumber);
                    EntriesList.Add(WoundLocation);
                    EntriesList.Add(WoundLocationOrientation);
                    EntriesList.Add(WoundLocationDirection);
                    EntriesList.Add(WoundType);
                    EntriesList.Add(VacInUsePicker);
                }
                // As in the yes branch, the list starts fresh only when a patient is loaded, so
                // the patient fields from the null-patient block are kept.
                else
                {
                    EntriesList.Clear();
                    EntriesList.Add(VacInUsePicker);
                }
                // For No, the discontinuation date and reason come first, then
                // MWPWoundDimensionPicker and its measurement fields, instead of the hold and
                // therapy-resumption fields.
                EntriesList.Add(DCDateField);
                EntriesList.Add(DCReason);
                EntriesList.Add(MWPWoundDimensionPicker);
                EntriesList.Add(MWPMeasurementDate);
                EntriesList.Add(MWPWoundLength);
                EntriesList.Add(MWPWoundWidth);
                EntriesList.Add(MWPWoundDepth);
                EntriesList.Add(Notes);
                EntriesList.Add(ClinicianName);
                EntriesList.Add(ClinicianLicenseType);
                EntriesList.Add(OtherLicenseField);
                EntriesList.Add(ClinicianFacility);
                EntriesList.Add(ClinicianPhone);              
                EntriesList.Add(AssessmentAssesorName);
                EntriesList.Add(AssessmentAssesorLicenseType);
                EntriesList.Add(AssessmentAssesorOtherLicenseField);
                EntriesList.Add(AssessmentAssesorFacility);
                EntriesList.Add(AssessmentAssesorPhone);
                // This branch gets its own AssignTagId call, so the ordering of the No list is
                // applied just as for the two yes lists.
                AssignTagId();
            }
            else if (VacInUsePicker.Description == "")
            {
                // An empty Description empties the list without calling AssignTagId. Any other
                // text that matches neither translation leaves EntriesList exactly as it was.
                EntriesList.Clear();
            }
            // The second pass tests the same Description again. It runs after EntriesList has been
            // rebuilt, so its resets apply to fields that are already listed in their new order.
            if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
            {
                isVacInUse = true;
                // These inTriggerInit and inError assignments happen only when
                // Device.RuntimePlatform is "Android". On other platforms the flags keep whatever
                // values they had.
                if (Device.RuntimePlatform == "Android")
                {
                    if (AssessmentAssesorLicenseType != null)
                    {
                        AssessmentAssesorLicenseType.inTriggerInit = true;
                        AssessmentAssesorLicenseType.inError = false;
                    }
                    if (MWPVACMeasurementDate != null)
                    {
                        MWPVACMeasurementDate.inTriggerInit = true;
                        MWPVACMeasurementDate.inError = false;
                    }
                    if (MWPWoundDimensionPicker != null)
                    {
                        MWPWoundDimensionPicker.inTriggerInit = true;
                        MWPWoundDimensionPicker.inError = false;
                    }
                    if (IsEscharPresent != null)
                    {
                        IsEscharPresent.inTriggerInit = true;
                        IsEscharPresent.inError = false;
                    }
                    if (HoldsAndHospitilizationsPicker != null)
                    {
                        HoldsAndHospitilizationsPicker.inTriggerInit = true;
                        HoldsAndHospitilizationsPicker.inError = false;
                    }
                    if (MWPHoldDate != null)
                    {
                        MWPHoldDate.inError = false;
                        MWPHoldDate.inTriggerInit = true;
                    }
                    if (MWPHoldReason != null)
                    {
                        MWPHoldReason.inError = false;
                        MWPHoldReason.inTriggerInit = true;
                    }
                    if (TherapyResumptionPicker != null)
                    {
                        TherapyResumptionPicker.inError = false;
                        TherapyResumptionPicker.inTriggerInit = true;
                    }
                    if (TherapyResumptionMeasurementDate != null)
                    {
                        TherapyResumptionMeasurementDate.inError = false;
                        TherapyResumptionMeasurementDate.inTriggerInit = true;
                    }
                    if (MWPDebridementDate != null)
                    {
                        MWPDebridementDate.inError = false;
                        MWPDebridementDate.inTriggerInit = true;
                    }
                    if (MeasurementDate != null)
                    {
                        MeasurementDate.inError = false;
                        MeasurementDate.inTriggerInit = true;
                    }
                    if (ExudateAmount != null)
                    {
                        ExudateAmount.inError = false;
                        ExudateAmount.inTriggerInit = true;
                    }
                    if (ExudateAppearance != null)
                    {
                        ExudateAppearance.inError = false;
                        ExudateAppearance.inTriggerInit = true;
                    }
                    if (Debrided != null)
                    {
                        DebridementDate.inError = false;
                        DebridementDate.inTriggerInit = true;
                        DebridementType.inError = false;
                        DebridementType.inTriggerInit = true;
                    }
                }
                // Each date field is set back to its own UnselectedDateValue rather than to a
                // shared constant. The fields are reset even if the branch above did not put them
                // in EntriesList.
                if (DCDateField != null)
                {
                    DCDateField.Value = DCDateField.UnselectedDateValue;
                }
                if (MWPVACMeasurementDate != null)
                {
                    MWPVACMeasurementDate.Value = MWPVACMeasurementDate.UnselectedDateValue;
                }
                if (MeasurementDate != null)
                {
                    MeasurementDate.Value = MeasurementDate.UnselectedDateValue;
                }
                // Pickers get UnValidate(true) and entry and date fields get UnValidate(),
                // matching the calls used for the same fields elsewhere in this handler.
                if (MWPWoundDimensionPicker != null)
                {
                    MWPWoundDimensionPicker.UnValidate(true);
                }
                if (IsEscharPresent != null)
                {
                    IsEscharPresent.UnValidate(true);
                }
                if (MWPVACMeasurementDate != null)
                {
                    MWPVACMeasurementDate.UnValidate();
                }
                if (MWPVACWoundLength != null)
                {
                    MWPVACWoundLength.UnValidate();
                }
                if (MWPVACWoundDepth != null)
                {
                    MWPVACWoundDepth.UnValidate();
                }
                if (MWPVACWoundWidth != null)
                {
                    MWPVACWoundWidth.UnValidate();
                }
                if (MeasurementDate != null)
                {
                    MeasurementDate.UnValidate();
                }
                if (WoundLength != null)
                {
                    WoundLength.UnValidate();
                }
                if (WoundDepth != null)
                {
                    WoundDepth.UnValidate();
                }
                if (WoundWidth != null)
                {
                    WoundWidth.UnValidate();
                }
                if (HoldsAndHospitilizationsPicker != null)
                {
                    HoldsAndHospitilizationsPicker.UnValidate(true);
                }
                // The hold fields are reset only when HoldsAndHospitilizationsPicker already reads
                // yes. The therapy-resumption and MWPDebrided resets sit inside the same non-null
                // check, so all three are skipped when HoldsAndHospitilizationsPicker is null.
                if (HoldsAndHospitilizationsPicker != null)
                {
                    // MWPHoldDate is reset before MWPHoldReason's null check, so this path expects
                    // MWPHoldDate to exist whenever the hold picker reads yes.
                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                    {
                        MWPHoldDate.UnValidate();
                        MWPHoldReason.UnValidate(true);
                        MWPHoldDate.Value = MWPHoldDate.UnselectedDateValue;
                        if (MWPHoldReason != null)
                        {
                            MWPHoldReason.inTriggerInit = true;
                            MWPHoldReason.UnValidate(true);
                        }
                    }
                    // The therapy-resumption date and dimensions are reset only when
                    // TherapyResumptionPicker reads yes. The wound fields are used without their
                    // own null checks, so they must exist whenever that answer is set.
                    if (TherapyResumptionPicker != null && TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                    {
                        TherapyResumptionMeasurementDate.Value = TherapyResumptionMeasurementDate.UnselectedDateValue;
                        TherapyResumptionPicker.UnValidate(true);
                        TherapyResumptionMeasurementDate.UnValidate();
                        TherapyResumptionWoundLength.UnValidate();
                        TherapyResumptionWoundDepth.UnValidate();
                        TherapyResumptionWoundWidth.UnValidate();
                    }
                    if (MWPDebrided != null)
                    {
                        if (MWPDebrided != null)
                        {
                            // The debridement date and type are cleared only when the MWPDebrided
                            // switch is on. The switch is turned off first, and its dependent
                            // fields are then set back to their unselected state.
                            if (MWPDebrided.Value)
                            {
                                MWPDebrided.SetOff(false);
                                if (MWPDebridementDate != null)
                                {
                                    MWPDebridementDate.Value = MWPDebridementDate.UnselectedDateValue;
                                    MWPDebridementDate.UnValidate();
                                }
                                if (MWPDebridementType != null)
                                {
                                    MWPDebridementType.UnValidate(true);
                                    MWPDebridementType.inTriggerInit = true;
                                }
                            }
                        }
                    }
                }
                // Tunneling and Undermining follow the same pattern: the switch is turned off,
                // then each of its two depth and position pairs is unvalidated. Each field has its
                // own null check, so any subset may be missing.
                if(Tunneling!= null)
                {
                    Tunneling.SetOff(false);
                    if (Tunneling1Depth!= null)
                    {
                        Tunneling1Depth .UnValidate();
                    }
                    if (Tunneling1Position != null)
                    {
                        Tunneling1Position.UnValidate();
                    }
                    if (Tunneling2Depth != null)
                    {
                        Tunneling2Depth.UnValidate();
                    }
                    if (Tunneling2Position != null)
                    {
                        Tunneling2Position.UnValidate();
                    }
                }
                if (Undermining != null)
                {
                    Undermining.SetOff(false);
                    if (Undermining1Depth != null)
                    {
                        Undermining1Depth.UnValidate();
                    }
                    if (Undermining1Position != null)
                    {
                        Undermining1Position.UnValidate();
                    }
                    if (Undermining2Depth != null)
                    {
                        Undermining2Depth.UnValidate();
                    }
                    if (Undermining2Position != null)
                    {
                        Undermining2Position.UnValidate();
                    }
                }
                // The total is written as the string "0" through field.Value after unvalidating.
                // The five colour-category fields under it are only unvalidated and keep their
                // values.
                if(BedAppearanceTotal!= null)
                {
                    BedAppearanceTotal.UnValidate();
                    BedAppearanceTotal.field.Value = "0";
                    if(BeefyWound != null)
                    {
                        BeefyWound.UnValidate();
                    }
                    if(DullWound != null)
                    {
                        DullWound.UnValidate();
                    }
                    if (WhiteWound != null)
                    {
                        WhiteWound.UnValidate();
                    }
                    if (YellowWound != null)
                    {
                        YellowWound.UnValidate();
                    }
                    if (EscharWound != null)
                    {
                        EscharWound.UnValidate();
                    }
                }
                // ExudateAppearance is reset inside ExudateAmount's null check, so this code
                // relies on both fields existing together.
                if(ExudateAmount != null)
                {
                    ExudateAmount.UnValidate(true);
                    ExudateAppearance.UnValidate(true);
                }
                // The exposed-structure switches and Debrided are switched off whenever the answer
                // is yes, whatever waType is, so any earlier answers on those switches are lost.
                if (ExposedMuscle != null)
                {
                    ExposedMuscle.SetOff(false);
                }
                if (ExposedBone != null)
                {
                    ExposedBone.SetOff(false);
                }
                if (ExposedTissue != null)
                {
                    ExposedTissue.SetOff(false);
                }
                if (ExposedTendon != null)
                {
                    ExposedTendon.SetOff(false);
                }
                if (Debrided != null)
                {
                    Debrided.SetOff(false);
                }
            }
            else if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(NoText))
            {
                // Only the No path sets withNext to true. The yes path leaves withNext unchanged,
                // and every other Description, including empty, sets it to false below.
                VacInUsePicker.withNext = true;
                // DCDateField is reset here before its null check further down, so on this path
                // the field must already exist.
                DCDateField.Value = DCDateField.UnselectedDateValue;
                isVacInUse = false;
                if (DCDateField != null)
                {
                    DCDateField.UnValidate();
                }
                if (DCReason != null)
                {
                    DCReason.UnValidate(true);
                }
                // On Android, DCDateField and DCReason get inTriggerInit without null checks,
                // while the assessor and dimension pickers are guarded. After this, inError is
                // cleared only on the two guarded pickers.
                if (Device.RuntimePlatform == "Android")
                {
                    DCDateField.inTriggerInit = true;
                    DCReason.inTriggerInit = true;
                    if (AssessmentAssesorLicenseType != null)
                    {
                        AssessmentAssesorLicenseType.inTriggerInit = true;
                        AssessmentAssesorLicenseType.inError = false;
                    }
                    if (MWPWoundDimensionPicker != null)
                    {
                        MWPWoundDimensionPicker.inTriggerInit = true;
                        MWPWoundDimensionPicker.inError = false;
                    }
                }

                // The MWP measurement fields are unvalidated only when MWPWoundDimensionPicker
                // already reads yes. Unlike the yes path, their values are not reset, and the
                // MWPMeasurementDate date is not set back to UnselectedDateValue.
                if (MWPWoundDimensionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                {
                    MWPMeasurementDate.UnValidate();
                    MWPWoundLength.UnValidate();
                    MWPWoundDepth.UnValidate();
                    MWPWoundLength.UnValidate();
                    MWPWoundWidth.UnValidate();
                }
            }
            else
            {
                // This else catches any Description other than the translated yes and no,
                // including the empty case that cleared EntriesList above. It only sets withNext
                // to false and leaves isVacInUse unchanged.
                VacInUsePicker.withNext = false;
            }
        }
    }
}
