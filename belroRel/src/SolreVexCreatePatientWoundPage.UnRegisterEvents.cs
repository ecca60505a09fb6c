/*
 * Tears down the wound-creation page's event wiring and fills its assessment-due list.
 * UnRegisterEvents first runs the base teardown. It then goes through each form control that is
 * not null, calls the control's own event method and detaches the page handlers that were attached
 * to it: the shared accessory-click, switch, slider, measurement, command and picker handlers. Two
 * picker handlers defined here show or hide a free-text license field when the clinician or
 * assessor picks the translated other entry. PopulateAssessmentDueList reads pending-assessment
 * data from App.SessionState, keeps the cycle ranges of the wound matching SolreVexWoundId, and
 * binds them as formatted date ranges to a list view sized by item count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using belroRel.ListViewModels;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using SignaturePad.Forms;
using System.Linq;

namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        #region Overrides

        /// <summary>
        /// Detaching with -= removes the page's handler from each control's event; while a handler
        /// stays attached, that control's event keeps a reference to this page. Every block is
        /// guarded by a null check, so a null control reference is skipped and the rest of the
        /// teardown still runs. Handlers shared by many controls, such as OnAccessoryClickedEvent,
        /// have to be removed from each control separately.
        /// </summary>
        public override void UnRegisterEvents()
        {
            // The base class teardown runs before any control here is touched.
            base.UnRegisterEvents();

            // The patient identity, rental order, and wound location and type fields all share
            // OnAccessoryClickedEvent, so one handler serves accessory taps from many controls.
            if (PatientFirstName != null)
            {
                PatientFirstName.RegisterEvents();
                PatientFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientLastName != null)
            {
                PatientLastName.RegisterEvents();
                PatientLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientDateOfBirth != null)
            {
                PatientDateOfBirth.RegisterEvents();
                PatientDateOfBirth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (RentalOrderNumber != null)
            {
                RentalOrderNumber.RegisterEvents();
                RentalOrderNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundLocation != null)
            {
                WoundLocation.RegisterEvents();
                WoundLocation.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundLocationOrientation != null)
            {
                WoundLocationOrientation.RegisterEvents();
                WoundLocationOrientation.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundLocationDirection != null)
            {
                WoundLocationDirection.RegisterEvents();
                WoundLocationDirection.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundType != null)
            {
                WoundType.RegisterEvents();
                WoundType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // The hold, resume and discharge date and reason fields follow the same pattern:
            // control teardown, then removal of the shared accessory handler.
            if (HoldDate != null)
            {
                HoldDate.UnRegisterEvents();
                HoldDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (HoldReason != null)
            {
                HoldReason.UnRegisterEvents();
                HoldReason.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (ResumeDate != null)
            {
                ResumeDate.UnRegisterEvents();
                ResumeDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (ResumeReason != null)
            {
                ResumeReason.UnRegisterEvents();
                ResumeReason.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (DischargeDate != null)
            {
                DischargeDate.UnRegisterEvents();
                DischargeDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (DischargeReason != null)
            {
                DischargeReason.UnRegisterEvents();
                DischargeReason.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // Debrided is a switch, so OnSwitchValueChanged hangs on its CustomSwitchToggled event
            // rather than an accessory event. The same handler is later removed from the
            // tunneling, undermining, exposed-tissue and assessment switches.
            if (Debrided != null)
            {
                Debrided.UnRegisterEvents();
                Debrided.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            if (DebridementDate != null)
            {
                DebridementDate.UnRegisterEvents();
                DebridementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (DebridementType != null)
            {
                DebridementType.UnRegisterEvents();
                DebridementType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // MeasurementDate only loses the accessory handler; the value-change subscriptions
            // start with the length, width and depth fields below.
            if (MeasurementDate != null)
            {
                MeasurementDate.UnRegisterEvents();
                MeasurementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // Length, width and depth each feed WoundMeasureChanged through ValueChangedEvent, so
            // all three subscriptions must be removed; leaving one attached would still let that
            // field's edits reach the handler.
            if (WoundLength != null)
            {
                WoundLength.UnRegisterEvents();
                WoundLength.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                WoundLength.ValueChangedEvent -= WoundMeasureChanged;
            }

            if (WoundWidth != null)
            {
                WoundWidth.UnRegisterEvents();
                WoundWidth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                WoundWidth.ValueChangedEvent -= WoundMeasureChanged;
            }

            if (WoundDepth != null)
            {
                WoundDepth.UnRegisterEvents();
                WoundDepth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                WoundDepth.ValueChangedEvent -= WoundMeasureChanged;
            }

            // The five wound-bed sliders share WoundBedChanged through OnCustomSliderValueChanged,
            // and each slider holds its own subscription.
            if (BeefyWound != null)
            {
                BeefyWound.UnRegisterEvents();
                BeefyWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }

            if (DullWound != null)
            {
                DullWound.UnRegisterEvents();
                DullWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }

            if (WhiteWound != null)
            {
                WhiteWound.UnRegisterEvents();
                WhiteWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }

            if (YellowWound != null)
            {
                YellowWound.UnRegisterEvents();
                YellowWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }

            if (EscharWound != null)
            {
                EscharWound.UnRegisterEvents();
                EscharWound.OnCustomSliderValueChanged -= WoundBedChanged;
            }

            if (Tunneling != null)
            {
                Tunneling.UnRegisterEvents();
                Tunneling.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            if (Tunneling1Depth != null)
            {
                Tunneling1Depth.UnRegisterEvents();
                Tunneling1Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // The tunneling and undermining position controls have no page handler to detach here,
            // only their own teardown call.
            if (Tunneling1Position != null)
            {
                Tunneling1Position.UnRegisterEvents();
            }

            if (Tunneling2Depth != null)
            {
                Tunneling2Depth.UnRegisterEvents();
                Tunneling2Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (Tunneling2Position != null)
            {
                Tunneling2Position.UnRegisterEvents();
            }

            if (Undermining != null)
            {
                Undermining.UnRegisterEvents();
                Undermining.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            if (Undermining1Depth != null)
            {
                Undermining1Depth.UnRegisterEvents();
                Undermining1Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (Undermining1Position != null)
            {
                Undermining1Position.UnRegisterEvents();
            }

            if (Undermining2Depth != null)
            {
                Undermining2Depth.UnRegisterEvents();
                Undermining2Depth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (Undermining2Position != null)
            {
                Undermining2Position.UnRegisterEvents();
            }

            if (ExposedTissue != null)
            {
                ExposedTissue.UnRegisterEvents();
                ExposedTissue.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            if (ExposedMuscle != null)
            {
                ExposedMuscle.UnRegisterEvents();
                ExposedMuscle.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            if (ExposedTendon != null)
            {
                ExposedTendon.UnRegisterEvents();
                ExposedTendon.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            if (ExposedBone != null)
            {
                ExposedBone.UnRegisterEvents();
                ExposedBone.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            // Exudate amount and appearance carry only the shared accessory handler.
            if (ExudateAmount != null)
            {
                ExudateAmount.UnRegisterEvents();
                ExudateAmount.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (ExudateAppearance != null)
            {
                ExudateAppearance.UnRegisterEvents();
                ExudateAppearance.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // Photo and document attachments both route taps through CommandLabelTapped to the
            // same CommandLabelClicked handler.
            if (AttachPhoto != null)
            {
                AttachPhoto.UnRegisterEvents();
                AttachPhoto.CommandLabelTapped -= CommandLabelClicked;
            }

            if (AttachDocument != null)
            {
                AttachDocument.UnRegisterEvents();
                AttachDocument.CommandLabelTapped -= CommandLabelClicked;
            }

            if (Notes != null)
            {
                Notes.UnRegisterEvents();
                Notes.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // Assessment is the last switch carrying OnSwitchValueChanged; the assessor and
            // clinician fields after it use the accessory handler.
            if (Assessment != null)
            {
                Assessment.RegisterEvents();
                Assessment.CustomSwitchToggled -= OnSwitchValueChanged;
            }

            if (AssessmentAssesorPhone != null)
            {
                AssessmentAssesorPhone.RegisterEvents();
                AssessmentAssesorPhone.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (AssessmentAssesorName != null)
            {
                AssessmentAssesorName.RegisterEvents();
                AssessmentAssesorName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (AssessmentAssesorFacility != null)
            {
                AssessmentAssesorFacility.RegisterEvents();
                AssessmentAssesorFacility.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (AssessmentAssesorOtherLicenseField != null)
            {
                AssessmentAssesorOtherLicenseField.RegisterEvents();
                AssessmentAssesorOtherLicenseField.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // This is the only assessor control with a PickerSelectedIndexChanged subscription.
            // Detaching it stops CustomAssessorPicker_PickerSelectedIndexChanged below from
            // toggling AssessmentAssesorOtherLicenseField.
            if (AssessmentAssesorLicenseType != null)
            {
                AssessmentAssesorLicenseType.UnRegisterEvents();
                AssessmentAssesorLicenseType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                AssessmentAssesorLicenseType.PickerSelectedIndexChanged -= CustomAssessorPicker_PickerSelectedIndexChanged;
            }

            if (ClinicianName != null)
            {
                ClinicianName.RegisterEvents();
                ClinicianName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // Detaching PickerSelectedIndexChanged here stops
            // CustomClinicianPicker_PickerSelectedIndexChanged, which toggles OtherLicenseField.
            if (ClinicianLicenseType != null)
            {
                ClinicianLicenseType.RegisterEvents();
                ClinicianLicenseType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                ClinicianLicenseType.PickerSelectedIndexChanged -= CustomClinicianPicker_PickerSelectedIndexChanged;
            }

            if (ClinicianFacility != null)
            {
                ClinicianFacility.RegisterEvents();
                ClinicianFacility.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (ClinicianPhone != null)
            {
                ClinicianPhone.RegisterEvents();
                ClinicianPhone.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // Signature gets no control-level call; only its Clicked subscription to
            // OnSignatureEvent is removed.
            if (Signature != null)
            {
                Signature.Clicked -= OnSignatureEvent;
            }

            if (OtherLicenseField != null)
            {
                OtherLicenseField.UnRegisterEvents();
                OtherLicenseField.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            // VacInUsePicker, HoldsAndHospitilizationsPicker and TherapyResumptionPicker each
            // detach their own selection-changed handler as well as the shared accessory handler.
            if(VacInUsePicker != null)
            {
                VacInUsePicker.UnRegisterEvents();
                VacInUsePicker.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                VacInUsePicker.PickerSelectedIndexChanged -= VacInUseSelectionChanged;
            }
            if (MWPWoundDimensionPicker != null)
            {
                MWPWoundDimensionPicker.UnRegisterEvents();
                MWPWoundDimensionPicker.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (MWPMeasurementDate != null)
            {
                MWPMeasurementDate.UnRegisterEvents();
                MWPMeasurementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            // Both the MWPWound and the MWPVACWound measurement fields detach
            // MWPVACWoundMeasureChanged, so that one handler is removed from six controls in
            // total.
            if (MWPWoundLength != null)
            {
                MWPWoundLength.UnRegisterEvents();
                MWPWoundLength.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                MWPWoundLength.ValueChangedEvent -= MWPVACWoundMeasureChanged;
            }
            if (MWPWoundWidth != null)
            {
                MWPWoundWidth.UnRegisterEvents();
                MWPWoundWidth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                MWPWoundWidth.ValueChangedEvent -= MWPVACWoundMeasureChanged;
            }
            if (MWPWoundDepth != null)
            {
                MWPWoundDepth.UnRegisterEvents();
                MWPWoundDepth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                MWPWoundDepth.ValueChangedEvent -= MWPVACWoundMeasureChanged;
            }
            if(IsEscharPresent != null)
            {
                IsEscharPresent.UnRegisterEvents();
                IsEscharPresent.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if(HoldsAndHospitilizationsPicker != null)
            {
                HoldsAndHospitilizationsPicker.UnRegisterEvents();
                HoldsAndHospitilizationsPicker.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                HoldsAndHospitilizationsPicker.PickerSelectedIndexChanged -= HoldsAndHospitilizationsSelectionChanged;
            }
            if (MWPVACMeasurementDate != null)
            {
                MWPVACMeasurementDate.UnRegisterEvents();
                MWPVACMeasurementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (MWPVACWoundLength != null)
            {
                MWPVACWoundLength.UnRegisterEvents();
                MWPVACWoundLength.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                MWPVACWoundLength.ValueChangedEvent -= MWPVACWoundMeasureChanged;
            }
            if (MWPVACWoundWidth != null)
            {
                MWPVACWoundWidth.UnRegisterEvents();
                MWPVACWoundWidth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                MWPVACWoundWidth.ValueChangedEvent -= MWPVACWoundMeasureChanged;
            }
            if (MWPVACWoundDepth != null)
            {
                MWPVACWoundDepth.UnRegisterEvents();
                MWPVACWoundDepth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                MWPVACWoundDepth.ValueChangedEvent -= MWPVACWoundMeasureChanged;
            }
            if (TherapyResumptionPicker != null)
            {
                TherapyResumptionPicker.UnRegisterEvents();
                TherapyResumptionPicker.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                TherapyResumptionPicker.PickerSelectedIndexChanged -= TherapyResumtionSelectionChanged;
            }
            if (TherapyResumptionMeasurementDate != null)
            {
                TherapyResumptionMeasurementDate.RegisterEvents();
                TherapyResumptionMeasurementDate.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            // The therapy-resumption length, width and depth fields share
            // MWPTherapResumtionWoundMeasureChanged, which is removed from each of the three.
            if (TherapyResumptionWoundLength != null)
            {
                TherapyResumptionWoundLength.RegisterEvents();
                TherapyResumptionWoundLength.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                TherapyResumptionWoundLength.ValueChangedEvent -= MWPTherapResumtionWoundMeasureChanged;
            }
            if (TherapyResumptionWoundWidth != null)
            {
                TherapyResumptionWoundWidth.RegisterEvents();
                TherapyResumptionWoundWidth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                TherapyResumptionWoundWidth.ValueChangedEvent -= MWPTherapResumtionWoundMeasureChanged;
            }
            if (TherapyResumptionWoundDepth != null)
            {
                TherapyResumptionWoundDepth.RegisterEvents();
                TherapyResumptionWoundDepth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                TherapyResumptionWoundDepth.ValueChangedEvent -= MWPTherapResumtionWoundMeasureChanged;
            }

            // ComorbiditiesOptions only gets its own teardown call; no page handler is detached
            // from it.
            if (ComorbiditiesOptions != null)
            {
                ComorbiditiesOptions.UnRegisterEvents();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs when the clinician license picker changes selection and compares the picker's
        /// Description with the translated OtherText. OtherLicenseField is shown only on an exact,
        /// case-sensitive match; any other entry hides it, so moving away from the other entry
        /// hides the field again. ClinicianLicenseType and OtherLicenseField are dereferenced
        /// without checks, so both must exist when this fires.
        /// </summary>
        void CustomClinicianPicker_PickerSelectedIndexChanged(object sender, EventArgs e)
        {
            var selectionItem = ClinicianLicenseType.Description;
            // Because IsNullOrEmpty is checked first, a null or empty Description always takes the
            // hide branch.
            if (!string.IsNullOrEmpty(selectionItem) && selectionItem == Internationalization.Translate(OtherText))
            {
                OtherLicenseField.IsVisible = true;
            }
            else
            {
                OtherLicenseField.IsVisible = false;
            }
        }

        /// <summary>
        /// Works like the clinician handler, for the assessor section. The translated OtherText in
        /// AssessmentAssesorLicenseType.Description shows AssessmentAssesorOtherLicenseField, and
        /// anything else hides it.
        /// </summary>
        void CustomAssessorPicker_PickerSelectedIndexChanged(object sender, EventArgs e)
        {
            var selectionItem = AssessmentAssesorLicenseType.Description;
            if (!string.IsNullOrEmpty(selectionItem) && selectionItem == Internationalization.Translate(OtherText))
            {
                AssessmentAssesorOtherLicenseField.IsVisible = true;
            }
            else
            {
                AssessmentAssesorOtherLicenseField.IsVisible = false;
            }
        }

        /// <summary>
        /// Builds the list of upcoming assessment periods for the wound in SolreVexWoundId and sizes
        /// the list view to fit. When no period is found, the list's header and header frame are
        /// hidden instead.
        /// </summary>
        private void PopulateAssessmentDueList()
        {
            // The list is rebuilt from scratch on every call, so entries from an earlier call are
            // dropped rather than appended to.
            AssessmentDueItemsList = new List<AssessmentDueCellItem>();

            // A null Wounds collection adds nothing, so the list stays empty and control falls
            // through to the branch that hides the header.
            if (App.SessionState.PendingAssessmentsList.Wounds != null)
            {
                foreach (WoundData woundData in App.SessionState.PendingAssessmentsList.Wounds)
                {
                    // Only wounds whose ID equals SolreVexWoundId contribute. If several entries
                    // share that ID, each adds its ranges; a matching wound with no cycle ranges
                    // adds none.
                    if (woundData.WoundID == SolreVexWoundId && woundData.CycleRanges.Count > 0)
                    {
                        foreach (CycleRange cycleRange in woundData.CycleRanges)
                        {
                            // A new item is created for each range and also stored in the
                            // AssessmentDueCellItem property, which afterwards holds the last
                            // range added.
                            AssessmentDueCellItem = new AssessmentDueCellItem();
                            // Every item carries the same translated header text.
                            AssessmentDueCellItem.AssessmentDueHeader = Internationalization.Translate(WoundAssessmentDueCellItemHeader);
                            var culture = new CultureInfo("es-ES");
                            // FromDate and ToDate are read through Value, so a range missing
                            // either date throws InvalidOperationException here and the list is
                            // not finished.
                            var startDate = cycleRange.FromDate.Value;
                            var endDate = cycleRange.ToDate.Value;
                            // The format writes literal slashes between a two-digit day, an
                            // abbreviated month name and a four-digit year, then Replace turns the
                            // slashes into spaces. The month name comes from the current culture,
                            // since no culture is passed to ToString.
                            var fromString = startDate.ToString("dd'/'MMM'/'yyyy").Replace("/", " ");
                            var toString = endDate.ToString("dd'/'MMM'/'yyyy").Replace("/", " ");
                            // The cell text joins the two dates with a spaced dash, giving the
                            // start day, month and year, then the same for the end date.
                            AssessmentDueCellItem.AssessmentDueCycleRange = fromString + " - " + toString;
                            AssessmentDueItemsList.Add(AssessmentDueCellItem);
                        }
                    }
                }
            }

            // The count decides the branch: any range found binds the list, and none hides the
            // header frame and header.
            if (AssessmentDueItemsList != null && AssessmentDueItemsList.Count > 0)
            {
                // ToList copies the items into a new list in the same order before binding.
                var orderedAssessmentDueItemsList = AssessmentDueItemsList.ToList();
                AssessmentDueListView.ItemsSource = orderedAssessmentDueItemsList;
                // Each row is allowed 52 units of height plus 10 extra overall; for example, three
                // ranges give 3 * 52 + 10 = 166.
                AssessmentDueListView.HeightRequest = (orderedAssessmentDueItemsList.Count * 52) + 10;
            }
            else
            {
                // The chained assignment sets AssessmentDueHeader.IsVisible to false, then sets
                // AssessmentDueOverviewHeaderFrame.IsVisible to that same false. The list view's
                // ItemsSource and HeightRequest are left as they were in this branch.
                AssessmentDueOverviewHeaderFrame.IsVisible = AssessmentDueHeader.IsVisible = false;
            }
        }

        #endregion
    }
}
