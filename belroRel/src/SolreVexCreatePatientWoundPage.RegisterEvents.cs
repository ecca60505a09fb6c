/*
 * Connects the wound-assessment page's form controls to the page's own handlers, and handles the
 * events that rebuild the form or reset fields that depend on a choice. RegisterEvents first runs
 * the base registration. Then, for each control that exists, it usually lets the control register
 * its own events and subscribes shared page handlers for accessory clicks, switch toggles,
 * measurement changes, slider changes and picker selections. Choosing an assessment-due row or
 * pressing the new-assessment button rebuilds the form through SetUIForTypeMWP or SetUIForWATypes,
 * then calls UnRegisterEvents and RegisterEvents again so the rebuilt controls are wired. The
 * therapy-resumption and holds pickers set the isTherapyResumed and isTherapyOnHold flags, and
 * they return dependent date, reason and debridement fields to their unselected, unvalidated
 * state.
 */
using System;
using Xamarin.Forms;
namespace belroRel {
    public partial class SolreVexCreatePatientWoundPage:iOnHEALINGBasePage {
        /// <summary>
        /// Every control is null-checked, so this method works with whatever subset of controls the
        /// current layout holds. Each += adds one more subscription. Calling this twice without
        /// UnRegisterEvents in between would run the handlers twice, so the rebuild handlers below
        /// always unregister first.
        /// </summary>
        public override void RegisterEvents() {
            // Base-page registration runs before any page-specific subscription is added.
            base.RegisterEvents();
            if (PatientFirstName!= null) {
                // The control's own RegisterEvents runs before the page handler is attached. One
                // OnAccessoryClickedEvent handler takes clicks from all the text, date and picker
                // fields, and the sender tells the fields apart.
                PatientFirstName.RegisterEvents();
                PatientFirstName.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (PatientLastName!= null) {
                PatientLastName.RegisterEvents();
                PatientLastName.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (PatientDateOfBirth!= null) {
                PatientDateOfBirth.RegisterEvents();
                PatientDateOfBirth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (RentalOrderNumber!= null) {
                RentalOrderNumber.RegisterEvents();
                RentalOrderNumber.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (WoundLocation!= null) {
                WoundLocation.RegisterEvents();
                WoundLocation.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (WoundLocationOrientation!= null) {
                WoundLocationOrientation.RegisterEvents();
                WoundLocationOrientation.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (WoundLocationDirection!= null) {
                WoundLocationDirection.RegisterEvents();
                WoundLocationDirection.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (WoundType!= null) {
                WoundType.RegisterEvents();
                WoundType.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (HoldDate!= null) {
                HoldDate.RegisterEvents();
                HoldDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (HoldReason!= null) {
                HoldReason.RegisterEvents();
                HoldReason.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (ResumeDate!= null) {
                ResumeDate.RegisterEvents();
                ResumeDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (ResumeReason!= null) {
                ResumeReason.RegisterEvents();
                ResumeReason.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (DischargeDate!= null) {
                DischargeDate.RegisterEvents();
                DischargeDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (DischargeReason!= null) {
                DischargeReason.RegisterEvents();
                DischargeReason.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            // Debrided is a switch, so it reports CustomSwitchToggled rather than accessory
            // clicks. OnSwitchValueChanged is shared with Tunneling, Undermining, the four Exposed
            // switches, Assessment and MWPDebrided.
            if (Debrided!= null) {
                Debrided.RegisterEvents();
                Debrided.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (DebridementDate!= null) {
                DebridementDate.RegisterEvents();
                DebridementDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (DebridementType!= null) {
                DebridementType.RegisterEvents();
                DebridementType.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (MeasurementDate!= null) {
                MeasurementDate.RegisterEvents();
                MeasurementDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            // Length, width and depth all feed WoundMeasureChanged, so a change to any one of the
            // three dimensions runs the same handler. These fields also keep their accessory-click
            // subscription.
            if (WoundLength!= null) {
                WoundLength.RegisterEvents();
                WoundLength.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                WoundLength.ValueChangedEvent += WoundMeasureChanged;
            }
            if (WoundWidth!= null) {
                WoundWidth.RegisterEvents();
                WoundWidth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                WoundWidth.ValueChangedEvent += WoundMeasureChanged;
            }
            if (WoundDepth!= null) {
                WoundDepth.RegisterEvents();
                WoundDepth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                WoundDepth.ValueChangedEvent += WoundMeasureChanged;
            }
            // The five wound-bed sliders (beefy, dull, white, yellow, eschar) share
            // WoundBedChanged, so any slider movement goes through one handler.
            if (BeefyWound!= null) {
                BeefyWound.RegisterEvents();
                BeefyWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (DullWound!= null) {
                DullWound.RegisterEvents();
                DullWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (WhiteWound!= null) {
                WhiteWound.RegisterEvents();
                WhiteWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (YellowWound!= null) {
                YellowWound.RegisterEvents();
                YellowWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (EscharWound!= null) {
                EscharWound.RegisterEvents();
                EscharWound.OnCustomSliderValueChanged += WoundBedChanged;
            }
            if (Tunneling!= null) {
                Tunneling.RegisterEvents();
                Tunneling.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (Tunneling1Depth!= null) {
                Tunneling1Depth.RegisterEvents();
                Tunneling1Depth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            // The position fields for tunneling and undermining get only their own RegisterEvents;
            // no page handler is attached to them.
            if (Tunneling1Position!= null) {
                Tunneling1Position.RegisterEvents();
            }
            if (Tunneling2Depth!= null) {
                Tunneling2Depth.RegisterEvents();
                Tunneling2Depth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (Tunneling2Position!= null) {
                Tunneling2Position.RegisterEvents();
            }
            if (Undermining!= null) {
                Undermining.RegisterEvents();
                Undermining.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (Undermining1Depth!= null) {
                Undermining1Depth.RegisterEvents();
                Undermining1Depth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (Undermining1Position!= null) {
                Undermining1Position.RegisterEvents();
            }
            if (Undermining2Depth!= null) {
                Undermining2Depth.RegisterEvents();
                Undermining2Depth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (Undermining2Position!= null) {
                Undermining2Position.RegisterEvents();
            }
            if (ExposedTissue!= null) {
                ExposedTissue.RegisterEvents();
                ExposedTissue.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (ExposedMuscle!= null) {
                ExposedMuscle.RegisterEvents();
                ExposedMuscle.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (ExposedTendon!= null) {
                ExposedTendon.RegisterEvents();
                ExposedTendon.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (ExposedBone!= null) {
                ExposedBone.RegisterEvents();
                ExposedBone.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (ExudateAmount!= null) {
                ExudateAmount.RegisterEvents();
                ExudateAmount.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (ExudateAppearance!= null) {
                ExudateAppearance.RegisterEvents();
                ExudateAppearance.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            // The photo and document attachments both route their command-label taps to
            // CommandLabelClicked.
            if (AttachPhoto!= null) {
                AttachPhoto.RegisterEvents();
                AttachPhoto.CommandLabelTapped+= CommandLabelClicked;
            }
            if (AttachDocument!= null) {
                AttachDocument.RegisterEvents();
                AttachDocument.CommandLabelTapped+= CommandLabelClicked;
            }
            if (Notes!= null) {
                Notes.RegisterEvents();
                Notes.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (Assessment!= null) {
                Assessment.RegisterEvents();
                Assessment.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (AssessmentAssesorPhone!= null) {
                AssessmentAssesorPhone.RegisterEvents();
                AssessmentAssesorPhone.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (AssessmentAssesorName!= null) {
                AssessmentAssesorName.RegisterEvents();
                AssessmentAssesorName.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (AssessmentAssesorFacility!= null) {
                AssessmentAssesorFacility.RegisterEvents();
                AssessmentAssesorFacility.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (AssessmentAssesorLicenseType!= null) {
                AssessmentAssesorLicenseType.RegisterEvents();
                AssessmentAssesorLicenseType.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                // Besides the shared accessory handler, the assessor license-type picker has its
                // own selection handler. The clinician license-type picker is wired the same way
                // with its own handler.
                AssessmentAssesorLicenseType.PickerSelectedIndexChanged += CustomAssessorPicker_PickerSelectedIndexChanged;
            }
            if (AssessmentAssesorOtherLicenseField!= null) {
                AssessmentAssesorOtherLicenseField.RegisterEvents();
                AssessmentAssesorOtherLicenseField.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (ClinicianName!= null) {
                ClinicianName.RegisterEvents();
                ClinicianName.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (ClinicianLicenseType!= null) {
                ClinicianLicenseType.RegisterEvents();
                ClinicianLicenseType.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                ClinicianLicenseType.PickerSelectedIndexChanged += CustomClinicianPicker_PickerSelectedIndexChanged;
            }
            if (ClinicianFacility!= null) {
                ClinicianFacility.RegisterEvents();
                ClinicianFacility.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (ClinicianPhone!= null) {
                ClinicianPhone.RegisterEvents();
                ClinicianPhone.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            // Signature gets no RegisterEvents call; only its Clicked event is subscribed, to
            // OnSignatureEvent.
            if (Signature!= null) {
                Signature.Clicked+= OnSignatureEvent;
            }
            if (OtherLicenseField!= null) {
                OtherLicenseField.RegisterEvents();
                OtherLicenseField.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (VacInUsePicker!= null) {
                VacInUsePicker.RegisterEvents();
                VacInUsePicker.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                VacInUsePicker.PickerSelectedIndexChanged += VacInUseSelectionChanged;
                // inTriggerInit is set only after this picker's selection handler has been
                // attached.
                VacInUsePicker.inTriggerInit = true;
            }
            if (DCDateField!= null) {
                DCDateField.RegisterEvents();
                DCDateField.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (DCReason!= null) {
                DCReason.RegisterEvents();
                DCReason.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (MWPHoldDate!= null) {
                MWPHoldDate.RegisterEvents();
                MWPHoldDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (MWPHoldReason!= null) {
                MWPHoldReason.RegisterEvents();
                MWPHoldReason.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (MWPWoundDimensionPicker!= null) {
                MWPWoundDimensionPicker.RegisterEvents();
                MWPWoundDimensionPicker.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                // Changing the wound-dimension picker runs MeasurementSelectionChanged, which
                // resets MWPMeasurementDate to its unselected value.
                MWPWoundDimensionPicker.PickerSelectedIndexChanged += MeasurementSelectionChanged;
            }
            if (MWPMeasurementDate!= null) {
                MWPMeasurementDate.RegisterEvents();
                MWPMeasurementDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            // The MWP, MWP VAC and therapy-resumption groups each have their own length, width and
            // depth fields. Each group feeds its own handler: MWPWoundMeasureChanged,
            // MWPVACWoundMeasureChanged and MWPTherapResumtionWoundMeasureChanged.
            if (MWPWoundLength!= null) {
                MWPWoundLength.RegisterEvents();
                MWPWoundLength.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                MWPWoundLength.ValueChangedEvent += MWPWoundMeasureChanged;
            }
            if (MWPWoundWidth!= null) {
                MWPWoundWidth.RegisterEvents();
                MWPWoundWidth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                MWPWoundWidth.ValueChangedEvent += MWPWoundMeasureChanged;
            }
            if (MWPWoundDepth!= null) {
                MWPWoundDepth.RegisterEvents();
                MWPWoundDepth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                MWPWoundDepth.ValueChangedEvent += MWPWoundMeasureChanged;
            }
            if (IsEscharPresent!= null) {
                IsEscharPresent.RegisterEvents();
                IsEscharPresent.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if(HoldsAndHospitilizationsPicker!= null) {
                HoldsAndHospitilizationsPicker.RegisterEvents();
                HoldsAndHospitilizationsPicker.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                // A change to the holds-and-hospitalizations picker runs
                // HoldsAndHospitilizationsSelectionChanged. That handler clears the hold,
                // resumption and debridement fields and sets isTherapyOnHold.
                HoldsAndHospitilizationsPicker.PickerSelectedIndexChanged+= HoldsAndHospitilizationsSelectionChanged;
            }
            if(MWPVACMeasurementDate!= null) {
                MWPVACMeasurementDate.RegisterEvents();
                MWPVACMeasurementDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (MWPVACWoundLength!= null) {
                MWPVACWoundLength.RegisterEvents();
                MWPVACWoundLength.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                MWPVACWoundLength.ValueChangedEvent += MWPVACWoundMeasureChanged;
            }
            if (MWPVACWoundWidth!= null) {
                MWPVACWoundWidth.RegisterEvents();
                MWPVACWoundWidth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                MWPVACWoundWidth.ValueChangedEvent += MWPVACWoundMeasureChanged;
            }
            if (MWPVACWoundDepth!= null) {
                MWPVACWoundDepth.RegisterEvents();
                MWPVACWoundDepth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                MWPVACWoundDepth.ValueChangedEvent += MWPVACWoundMeasureChanged;
            }
            if (TherapyResumptionPicker!= null) {
                TherapyResumptionPicker.RegisterEvents();
                TherapyResumptionPicker.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                // A change to the therapy-resumption picker runs TherapyResumtionSelectionChanged.
                // That handler sets isTherapyResumed and clears the debridement and resumption
                // measurement fields.
                TherapyResumptionPicker.PickerSelectedIndexChanged+= TherapyResumtionSelectionChanged;
            }
            if (TherapyResumptionQuestion!= null) {
                TherapyResumptionQuestion.RegisterEvents();
                TherapyResumptionQuestion.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (TherapyResumptionMeasurementDate!= null) {
                TherapyResumptionMeasurementDate.RegisterEvents();
                TherapyResumptionMeasurementDate.AccessoryClickedEvent+= OnAccessoryClickedEvent;
            }
            if (TherapyResumptionWoundLength!= null) {
                TherapyResumptionWoundLength.RegisterEvents();
                TherapyResumptionWoundLength.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                TherapyResumptionWoundLength.ValueChangedEvent += MWPTherapResumtionWoundMeasureChanged;
            }
            if (TherapyResumptionWoundWidth!= null) {
                TherapyResumptionWoundWidth.RegisterEvents();
                TherapyResumptionWoundWidth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                TherapyResumptionWoundWidth.ValueChangedEvent += MWPTherapResumtionWoundMeasureChanged;
            }
            if (TherapyResumptionWoundDepth!= null) {
                TherapyResumptionWoundDepth.RegisterEvents();
                TherapyResumptionWoundDepth.AccessoryClickedEvent+= OnAccessoryClickedEvent;
                TherapyResumptionWoundDepth.ValueChangedEvent += MWPTherapResumtionWoundMeasureChanged;
            }
            if (MWPDebrided != null) {
                MWPDebrided.RegisterEvents();
                MWPDebrided.CustomSwitchToggled += OnSwitchValueChanged;
            }
            if (MWPDebridementDate != null) {
                MWPDebridementDate.RegisterEvents();
                MWPDebridementDate.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (MWPDebridementType != null) {
                MWPDebridementType.RegisterEvents();
                MWPDebridementType.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            // ComorbiditiesOptions only registers its own events; no page handler is attached.
            if(ComorbiditiesOptions!= null) {
                ComorbiditiesOptions.RegisterEvents();
            }
            // The assessment-due list and the new-assessment button use plain Xamarin.Forms
            // events. Both handlers rebuild the form and then call back into this method.
            if(AssessmentDueListView!= null) {
                AssessmentDueListView.ItemSelected+= OnAssessmentDueItemSelected;
            }
            if(CreateNewAssessmentBtn!=null) {
                CreateNewAssessmentBtn.Clicked+= CreateNewAssessmentBtn_Clicked;
            }
            // These three measurement dates get inTriggerInit set last, after every subscription
            // above has been made.
            if (MWPVACMeasurementDate!= null) {
                MWPVACMeasurementDate.inTriggerInit = true;
            }
            if(MWPMeasurementDate!=null) {
                MWPMeasurementDate.inTriggerInit = true;
            }
            if(TherapyResumptionMeasurementDate!=null) {
                TherapyResumptionMeasurementDate.inTriggerInit = true;
            }
        }
        /// <summary>
        /// Starts a new assessment without picking a due cycle. It hides both assessment-due
        /// headers and turns off the cycle display. It then rebuilds the form with the same
        /// arguments as OnAssessmentDueItemSelected, but leaves minDate and maxDate as they were.
        /// </summary>
        void CreateNewAssessmentBtn_Clicked(object sender, EventArgs e) {
            AssessmentDueOverviewHeaderFrame.IsVisible = AssessmentDueHeader.IsVisible = false;
            showCycles = false;
            // waType is compared with the translated MWP text, so it holds the display string in
            // the current language. Any other value takes the general wound-assessment layout.
            if(waType == beldeLin.Languages.Internationalization.Translate(MWPText)) {
                SetUIForTypeMWP(patientItem, assessments, therapyStatus, wound_Name, wound_Type, InfoText, false, true);
            }
            else {
                SetUIForWATypes(patientItem, assessments, therapyStatus, wound_Name, wound_Type, InfoText, false, true);
            }
            // UnRegisterEvents comes first so controls that survive the rebuild are not subscribed
            // twice. RegisterEvents then wires any controls the rebuild created.
            UnRegisterEvents();
            RegisterEvents();
        }

        /// <summary>
        /// Turns the chosen due-cycle row into a date window (minDate to maxDate), then rebuilds
        /// the form for that cycle.
        /// </summary>
        void OnAssessmentDueItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // The headers are hidden before the null check, so they are also hidden when the
            // selection is cleared.
            AssessmentDueOverviewHeaderFrame.IsVisible = AssessmentDueHeader.IsVisible = false;
            // A null item arrives when SelectedItem is set to null further down, which raises
            // ItemSelected again. Returning here stops that second call from parsing or
            // rebuilding.
            if (e.SelectedItem == null) {
                return;
            }
            belroRel.ListViewModels.AssessmentDueCellItem assessDueItem = (belroRel.ListViewModels.AssessmentDueCellItem)e.SelectedItem;
            // The range text must read as "dd MMM yyyy - dd MMM yyyy" with one space on each side
            // of the first dash. The dash sits at index 12, so Substring(0, 11) keeps characters 0
            // to 10 for the start date and Substring(14) skips the dash and the space after it. A
            // range with no dash gives IndexOf -1, and Substring(0, -2) then throws
            // ArgumentOutOfRangeException.
            var stripValue = assessDueItem.AssessmentDueCycleRange.Substring(0, assessDueItem.AssessmentDueCycleRange.IndexOf("-") - 1);
            var stripValue2 = assessDueItem.AssessmentDueCycleRange.Substring(assessDueItem.AssessmentDueCycleRange.IndexOf("-") + 2);
            // Spaces inside each half are turned into dashes so the text can be parsed as a
            // "dd-MMM-yyyy" date under the current culture, the one the range text was written in.
            var spanishDateFormat = stripValue.Replace(" ", "-");
            var spanishdateFormat2 = stripValue2.Replace(" ", "-");
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.CurrentCulture;
            // ParseExact throws FormatException unless the month abbreviation matches the current
            // culture. The text must also match "dd-MMM-yyyy" exactly.
            var dateFrom = DateTime.ParseExact(spanishDateFormat, "dd-MMM-yyyy", provider);
            var dateTo = DateTime.ParseExact(spanishdateFormat2, "dd-MMM-yyyy", provider);
            // The property and its backing field get the same "dd/MMM/yyyy" text. That text is
            // formatted with the current culture and parsed back with it just below.
            CycleDateFrom = cycleDateFrom = dateFrom.ToString("dd/MMM/yyyy");
            CycleDateTo = cycleDateTo = dateTo.ToString("dd/MMM/yyyy");

            ((beldeLin.Controls.CustomListView)sender).SelectedItem = null;
            if (cycleDateFrom != null && cycleDateTo != null) {
                // The "dd/MMM/yyyy" text is re-parsed with the current culture it was written in,
                // so the month abbreviation written above is read back in the same language.
                minDate = DateTime.ParseExact(cycleDateFrom, "dd/MMM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
                maxDate = DateTime.ParseExact(cycleDateTo, "dd/MMM/yyyy", System.Globalization.CultureInfo.CurrentCulture);
            }
            else {
                // Fallback window: from 60 days before today to today, both at midnight.
                minDate = DateTime.Now.Date.AddDays(-60);
                maxDate = DateTime.Now.Date;
            }

            // Same rebuild as the new-assessment button. The only difference is that minDate and
            // maxDate have just been set from the chosen cycle.
            showCycles = false;
            if(waType == beldeLin.Languages.Internationalization.Translate(MWPText)) {
                SetUIForTypeMWP(patientItem, assessments, therapyStatus, wound_Name, wound_Type, InfoText, false, true);
            }
            else {
                SetUIForWATypes(patientItem, assessments, therapyStatus, wound_Name, wound_Type, InfoText, false, true);
            }
            UnRegisterEvents();
            RegisterEvents();
        }

        /// <summary>
        /// MWPMeasurementDate is used without a null check, so it must exist whenever this handler
        /// is attached to the dimension picker.
        /// </summary>
        void MeasurementSelectionChanged(object sender, EventArgs e) {
            MWPMeasurementDate.Value = MWPMeasurementDate.UnselectedDateValue;
        }

        /// <summary>
        /// Only the translated Yes or No text changes isTherapyResumed; any other description
        /// leaves the flag as it was. The debridement and measurement fields below are reset
        /// whatever the answer.
        /// </summary>
        void TherapyResumtionSelectionChanged(object sender, EventArgs e) {
            if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText)) {
                isTherapyResumed = true;
            } else if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(NoText)) {
                isTherapyResumed = false;
            }
            // The debridement switch is turned off. Its date goes back to unselected and its type
            // loses validation, so a new answer starts with no debridement entered.
            if(MWPDebrided!= null) {
                MWPDebrided.SetOff(false);
            }
            if(MWPDebridementDate!=null) {
                MWPDebridementDate.UnValidate();
                MWPDebridementDate.Value = MWPDebridementDate.UnselectedDateValue;
                MWPDebridementDate.inTriggerInit = true;
            }
            if (MWPDebridementType != null) {
                MWPDebridementType.UnValidate(true);
            }
            // The resumption measurement date is returned to its unselected value, its validation
            // is cleared, and its inTriggerInit flag is set again.
            if(TherapyResumptionMeasurementDate!= null) {
                TherapyResumptionMeasurementDate.Value = TherapyResumptionMeasurementDate.UnselectedDateValue;
                TherapyResumptionMeasurementDate.UnValidate();
                TherapyResumptionMeasurementDate.inTriggerInit = true;
            }
        }

        /// <summary>
        /// Every change first clears the hold date, the resumption measurement date, the
        /// debridement date and the hold reason. Only after that does it read the new answer.
        /// </summary>
        void HoldsAndHospitilizationsSelectionChanged(object sender, EventArgs e) {
            if(MWPHoldDate!= null) {
                MWPHoldDate.Value = MWPHoldDate.UnselectedDateValue;
                MWPHoldDate.UnValidate();
                MWPHoldDate.inTriggerInit = true;
            }
            // Unlike the other fields here, this date does not get inTriggerInit at this point. It
            // gets the flag only in the Yes/Yes branch below.
            if(TherapyResumptionMeasurementDate!=null) {
                TherapyResumptionMeasurementDate.Value = TherapyResumptionMeasurementDate.UnselectedDateValue;
                TherapyResumptionMeasurementDate.UnValidate();
            }
            if(MWPDebridementDate!=null) {
                MWPDebridementDate.UnValidate();
                MWPDebridementDate.Value = MWPDebridementDate.UnselectedDateValue;
                MWPDebridementDate.inTriggerInit = true;
            }
            if(MWPHoldReason!=null) {
                MWPHoldReason.inTriggerInit = true;
                MWPHoldReason.UnValidate(true);
            }
            // On Yes the therapy is marked as on hold, and the fields that belong to a resumed,
            // debrided state are cleared again.
            if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText)) {
                isTherapyOnHold = true;

                // TherapyResumptionPicker and TherapyResumptionMeasurementDate are used without
                // null checks, so both must exist whenever this picker is answered Yes.
                if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText)) {
                    TherapyResumptionMeasurementDate.Value = TherapyResumptionMeasurementDate.UnselectedDateValue;
                    TherapyResumptionMeasurementDate.UnValidate();
                    TherapyResumptionMeasurementDate.inTriggerInit = true;
                }

                // The Value cast needs a boxed bool. Debridement fields are only cleared when the
                // switch is currently on.
                if (MWPDebrided!= null && (bool)MWPDebrided.Value == true) {
                    if (MWPDebrided != null) {
                        MWPDebrided.SetOff(false);
                    }
                    if (MWPDebridementDate != null) {
                        MWPDebridementDate.Value = MWPDebridementDate.UnselectedDateValue;
                        MWPDebridementDate.UnValidate();
                    }
                    if (MWPDebridementType != null) {
                        MWPDebridementType.UnValidate(true);
                    }
                }


            } else if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(NoText)) {
                // Only No clears the hold flag; any other description leaves isTherapyOnHold
                // unchanged.
                isTherapyOnHold = false;
            }
        }
    }
}
