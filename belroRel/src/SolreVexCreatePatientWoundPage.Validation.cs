/*
 * Decides whether the patient wound form can be saved, and sets each control's error state along
 * the way. The first half picks a path from patientItem, waType, isVacInUse, isTherapyOnHold,
 * isTherapyResumed and the translated picker answers. It calls Validate on the fields of that path
 * and adds cross-field rules by setting inError directly: the bed-appearance percentages must
 * total 100, and tunneling and undermining depth and position must come in pairs. The assessor and
 * clinician fields follow on every path. The second half walks the same paths and stops at the
 * first control for which ScrollIfError returns true. isVacInUse is set by
 * VacInUseSelectionChanged when Yes or No is chosen.
 */
using beldeLin.Controls;
using belroRel.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Two passes: first every field that applies to the current answers is validated so its
        /// error state is set, then a second pass checks those fields in a fixed order and returns
        /// false at the first one in error. The second pass's order decides which field the user is
        /// taken to. The method returns true only when none of the checked fields is in error.
        /// </summary>
        public bool Validate()
        {
            // With an existing patient, the fields checked depend on waType and the VAC answer.
            // With no patient, the patient identity and wound location fields are checked as well.
            if (patientItem != null)
            {
                // Every wound field for an existing patient is nested under this check. With no
                // VAC picker, this pass validates only the assessor and clinician fields further
                // down.
                if (VacInUsePicker != null)
                {
                    // The VAC picker is validated on every existing-patient path, VAC or not. In
                    // the scroll pass, its error is reported only on the no-VAC branch.
                    VacInUsePicker.Validate();

                    // Both the discontinuation fields and the wound-dimension fields belong to the
                    // no-VAC path. The measurement fields are validated only when dimensions were
                    // answered Yes.
                    if (waType != null && !isVacInUse)
                    {
                        // Picker answers are compared with the translated Yes/No/Other text, so
                        // these matches follow the current display language.
                        if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(NoText))
                        {
                            // The outer test is isVacInUse, but this inner test reads the picker
                            // text. If isVacInUse is false and the picker shows neither the
                            // translated No nor Yes, for example an empty answer, the
                            // discontinuation fields are skipped at this point.
                            DCDateField.Validate();
                            DCReason.Validate();
                        }

                        // Here the dimension picker is guarded by a null check. The new-patient
                        // path further down reads it without one.
                        if (MWPWoundDimensionPicker != null)
                        {
                            // The dimension picker is validated before its answer is read, so its
                            // own error state is set even when the answer is blank.
                            MWPWoundDimensionPicker.Validate();
                            if (MWPWoundDimensionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                            {
                                // The discontinuation date and reason are validated again under a
                                // dimensions Yes answer. A Yes therefore requires them whatever
                                // the VAC picker currently reads.
                                DCDateField.Validate();
                                DCReason.Validate();
                                // The measurement date, length, depth and width are validated
                                // here. MWPWoundVolume has no Validate call in this pass.
                                MWPMeasurementDate.Validate();
                                MWPWoundLength.Validate();
                                MWPWoundDepth.Validate();
                                MWPWoundLength.Validate();
                                MWPWoundWidth.Validate();
                            }
                        }
                    }
                    else if (waType == beldeLin.Languages.Internationalization.Translate(MWPText) && isVacInUse && isTherapyOnHold == false)
                    {
                        // On the MWP VAC path with therapy not on hold, only eschar, the holds
                        // picker and the VAC measurements are validated. Hold, resumption and
                        // debridement fields are left as they are, even if filled.
                        IsEscharPresent.Validate();
                        HoldsAndHospitilizationsPicker.Validate();
                        MWPVACMeasurementDate.Validate();
                        MWPVACWoundLength.Validate();
                        MWPVACWoundDepth.Validate();
                        MWPVACWoundLength.Validate();
                        MWPVACWoundWidth.Validate();
                    }
                    else if (waType == beldeLin.Languages.Internationalization.Translate(MWPText) && isVacInUse && isTherapyOnHold == true)
                    {
                        // The on-hold branch starts with the same seven calls as the not-on-hold
                        // branch above, then adds the hold and resumption fields.
                        IsEscharPresent.Validate();
                        HoldsAndHospitilizationsPicker.Validate();
                        MWPVACMeasurementDate.Validate();
                        MWPVACWoundLength.Validate();
                        MWPVACWoundDepth.Validate();
                        MWPVACWoundLength.Validate();
                        MWPVACWoundWidth.Validate();
                        // Hold date and reason apply only when holds were answered Yes. The
                        // resumption measurements further below depend only on the resumption
                        // answer.
                        if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                        {
                            // MWPHoldDate, MWPHoldReason and TherapyResumptionPicker have no null
                            // checks here. They must exist whenever the holds picker reads the
                            // translated Yes on this path.
                            MWPHoldDate.Validate();
                            MWPHoldReason.Validate();
                            TherapyResumptionPicker.Validate();
                        }

                        // TherapyResumptionPicker is read here without a null check, even when
                        // holds is not Yes. It must therefore exist on every MWP on-hold form.
                        if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                        {
                            // The resumption date and dimensions have no null checks and must
                            // exist whenever resumption reads Yes.
                            TherapyResumptionMeasurementDate.Validate();
                            TherapyResumptionWoundLength.Validate();
                            TherapyResumptionWoundDepth.Validate();
                            TherapyResumptionWoundWidth.Validate();
                            // The debridement date and type are validated only when debridement is
                            // checked, and each only if that control exists.
                            if (MWPDebrided != null && MWPDebrided.Value == true)
                            {
                                // Debridement is nested under the resumption Yes answer. On this
                                // path, a checked MWPDebrided adds the date and type only while
                                // resumption is Yes.
                                if(MWPDebridementDate != null)
                                {
                                    MWPDebridementDate.Validate();
                                }
                                if(MWPDebridementType != null)
                                {
                                    MWPDebridementType.Validate();
                                }
                                
                            }
                        }
                    }
                    else if ((waType == beldeLin.Languages.Internationalization.Translate(MWPBText) ||
                        waType == beldeLin.Languages.Internationalization.Translate(MWPFText) ||
                        waType == beldeLin.Languages.Internationalization.Translate(MWPWText)) && isVacInUse)
                    {
                        // The debridement date and type are required only when the wound is marked
                        // debrided.
                        if (Debrided != null && Debrided.Value == true)
                        {
                            // DebridementDate and DebridementType are used without their own null
                            // checks. They are taken to exist whenever Debrided exists and is
                            // checked.
                            DebridementDate.Validate();
                            DebridementType.Validate();
                        }
                        // Each measurement field is validated only if that control was built, so a
                        // form without one of them skips it silently.
                        if (MeasurementDate != null)
                        {
                            MeasurementDate.Validate();
                        }
                        if (WoundLength != null)
                        {
                            WoundLength.Validate();
                        }
                        if (WoundDepth != null)
                        {
                            WoundDepth.Validate();
                        }
                        if (WoundWidth != null)
                        {
                            WoundWidth.Validate();
                        }
                        // Only BedAppearanceTotal is null-checked. The five component controls
                        // read inside must exist whenever the total does.
                        if (BedAppearanceTotal != null)
                        {
                            // The flag is cleared before it is recomputed so an error from an
                            // earlier attempt does not persist once the percentages add up.
                            BedAppearanceTotal.inError = false;
                            // The five bed-appearance percentages must add up to exactly 100, and
                            // only while the total is visible. For example 60 + 20 + 10 + 10 + 0 =
                            // 100 passes, while 60 + 20 + 10 + 5 + 0 = 95 flags the total.
                            if (BedAppearanceTotal.IsVisible == true && (BeefyWound.Value + DullWound.Value + YellowWound.Value + WhiteWound.Value + EscharWound.Value) != 100)
                            {
                                // A hidden total is never flagged. With IsVisible false, even a
                                // sum of 0 leaves inError false.
                                BedAppearanceTotal.inError = true;
                            }
                        }
                        // Every tunneling and undermining flag is cleared here, before the
                        // Validate calls and the pairing rules below. The steps after this only
                        // set errors, so this reset must come first or stale errors would remain.
                        // Moving it after the Validate calls would erase their results.
                        if (Tunneling1Position != null)
                        {
                            // Position controls are cleared here and also get Validate calls
                            // below. The clear runs first, so the Validate results stay.
                            Tunneling1Position.inError = false;
                        }
                        if (Tunneling1Depth != null)
                        {
                            Tunneling1Depth.inError = false;
                        }
                        if (Tunneling2Position != null)
                        {
                            Tunneling2Position.inError = false;
                        }
                        if (Tunneling2Depth != null)
                        {
                            Tunneling2Depth.inError = false;
                        }
                        if (Undermining1Depth != null)
                        {
                            Undermining1Depth.inError = false;
                        }
                        if (Undermining2Depth != null)
                        {
                            Undermining2Depth.inError = false;
                        }
                        if (Undermining1Position != null)
                        {
                            Undermining1Position.inError = false;
                        }
                        if (Undermining2Position != null)
                        {
                            Undermining2Position.inError = false;
                        }

                        // Validate is called for slot 1 depth and position and for slot 2 depth
                        // only. Tunneling2Position and Undermining2Position get their error state
                        // from the pairing rules alone.
                        if (Tunneling1Depth != null)
                        {
                            // Slot 1 depth is validated without an argument. The slot 2 depth
                            // calls below pass true.
                            Tunneling1Depth.Validate();
                        }
                        if (Tunneling2Depth != null)
                        {
                            // The second tunneling and undermining slots are validated with true,
                            // unlike the first slots.
                            Tunneling2Depth.Validate(true);
                        }
                        if (Tunneling1Position != null)
                        {
                            // Validate may already flag a position here. The pairing rules below
                            // can only add further flags, never clear these.
                            Tunneling1Position.Validate();
                        }
                        if (Undermining1Depth != null)
                        {
                            Undermining1Depth.Validate();
                        }
                        if (Undermining2Depth != null)
                        {
                            Undermining2Depth.Validate(true);
                        }
                        if (Undermining1Position != null)
                        {
                            Undermining1Position.Validate();
                        }

                        // With tunneling marked present, each slot needs depth and position
                        // together. A position of 0 counts as none chosen. Slot 1 is required: an
                        // empty slot 1 flags both halves. Slot 2 may be left wholly empty and is
                        // flagged only when exactly one half is filled.
                        if (Tunneling != null && Tunneling.Value == true)
                        {
                            // The slot 1 rules are three separate ifs, not an else chain. Example:
                            // depth "" with position 0 matches only this first test and flags both
                            // halves.
                            if (string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value == 0)
                            {
                                Tunneling1Depth.inError = true;
                                Tunneling1Position.inError = true;
                            }
                            // Example: depth "4" with position 0 flags the position alone.
                            if (!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value == 0)
                            {
                                Tunneling1Position.inError = true;
                            }
                            // Example: depth "" with position 2 flags the depth alone. Depth "4"
                            // with position 2 matches none of the three tests.
                            if (string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0)
                            {
                                Tunneling1Depth.inError = true;
                            }
                            // Example: slot 2 with depth "3" and position 0 flags the position.
                            // With depth "" and position 0, nothing is flagged, because slot 2 may
                            // stay empty.
                            if (!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value == 0)
                            {
                                Tunneling2Position.inError = true;
                            }
                            // Example: slot 2 with depth "" and position 1 flags the depth.
                            if (string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0)
                            {
                                Tunneling2Depth.inError = true;
                            }
                        }


                        // With Undermining off, none of the pairing rules run. Only the Validate
                        // calls above set errors for the undermining controls.
                        if (Undermining != null && Undermining.Value == true)
                        {
                            // For undermining, a LowerValue of -1 counts as no position chosen.
                            // Slot 1 is required as a pair, while slot 2 is flagged only when one
                            // half is given without the other.
                            if (string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue == -1)
                            {
                                // Example: depth "" with LowerValue -1 flags both halves of slot
                                // 1.
                                Undermining1Depth.inError = true;
                                Undermining1Position.inError = true;
                            }
                            if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue == -1)
                            {
                                // Example: depth "2" with LowerValue -1 flags the position.
                                Undermining1Position.inError = true;
                            }
                            if (string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue > -1)
                            {
                                // Any LowerValue from 0 upward counts as a chosen position.
                                // Example: depth "" with LowerValue 0 flags the depth.
                                Undermining1Depth.inError = true;
                            }
                            // Example: slot 2 with depth "2" and LowerValue 3, but an empty inner
                            // field text, still flags the position.
                            if (!string.IsNullOrEmpty(Undermining2Depth.field.Value))
                            {
                                // Slot 2's position is also flagged when the text of its inner
                                // field is empty, even if LowerValue is set.
                                if (Undermining2Position.LowerValue == -1 || string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
                                {
                                    Undermining2Position.inError = true;
                                }
                            }

                            // Example: slot 2 with depth "" and LowerValue 1 flags the depth.
                            // Depth "" with LowerValue -1 passes.
                            if (string.IsNullOrEmpty(Undermining2Depth.field.Value) && Undermining2Position.LowerValue > -1)
                            {
                                Undermining2Depth.inError = true;
                            }
                        }

                        // The exudate controls are validated only if present. The eschar and holds
                        // pickers just after them are used without null checks.
                        if (ExudateAmount != null)
                        {
                            ExudateAmount.Validate();
                        }

                        if (ExudateAppearance != null)
                        {
                            ExudateAppearance.Validate();
                        }
                        // On this path, IsEscharPresent and HoldsAndHospitilizationsPicker must
                        // exist, since they are validated unguarded.
                        IsEscharPresent.Validate();
                        HoldsAndHospitilizationsPicker.Validate();
                        // The hold section applies only while therapy is on hold. The resumption
                        // measurements also need both isTherapyResumed and a Yes resumption
                        // answer.
                        if (isTherapyOnHold)
                        {
                            // Under holds Yes, the hold date, hold reason and resumption picker
                            // are validated, and all three must exist.
                            if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                            {
                                MWPHoldDate.Validate();
                                MWPHoldReason.Validate();
                                TherapyResumptionPicker.Validate();

                            }
                            // While therapy is on hold, the resumption picker is validated
                            // whatever the holds answer is.
                            TherapyResumptionPicker.Validate();
                            // isTherapyResumed is checked alongside the picker text, so a Yes
                            // answer alone does not add the resumption measurements.
                            if (isTherapyResumed && TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                            {
                                TherapyResumptionMeasurementDate.Validate();
                                TherapyResumptionWoundLength.Validate();
                                TherapyResumptionWoundDepth.Validate();
                                TherapyResumptionWoundWidth.Validate();
                            }
                        }
                    }
                }


            }
            else if (patientItem == null)
            {
                // For a new patient, the identity and location controls are each validated only if
                // built. Their errors are reported in the same order in the scroll pass.
                if (PatientFirstName != null)
                {
                    PatientFirstName.Validate();
                }

                if (PatientLastName != null)
                {
                    PatientLastName.Validate();
                }

                if (PatientDateOfBirth != null)
                {
                    PatientDateOfBirth.Validate();
                }

                if (WoundLocation != null)
                {
                    WoundLocation.Validate();
                }

                if (WoundLocationOrientation != null)
                {
                    WoundLocationOrientation.Validate();
                }

                if (WoundLocationDirection != null)
                {
                    WoundLocationDirection.Validate();
                }

                if (WoundType != null)
                {
                    WoundType.Validate();
                }

                // The VAC picker is validated before the isVacInUse test. Its error is reported in
                // the scroll pass before any wound field.
                if (VacInUsePicker != null)
                {
                    VacInUsePicker.Validate();
                }

                // A new patient without VAC always has the discontinuation date and reason
                // validated. The wound dimensions are added when that picker is Yes.
                if (!isVacInUse)
                {
                    // In the new-patient path, MWPWoundDimensionPicker is read without a null
                    // check, so it must exist whenever isVacInUse is false.
                    MWPWoundDimensionPicker.Validate();

                    // Unlike the existing-patient path, the date and reason are validated here
                    // whether or not the VAC picker reads No.
                    DCDateField.Validate();
                    DCReason.Validate();
                    if (MWPWoundDimensionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                    {
                        DCDateField.Validate();
                        DCReason.Validate();
                        // When dimensions are Yes, the measurement date, length, depth and width
                        // are validated. The volume control has no Validate call here either.
                        MWPMeasurementDate.Validate();
                        MWPWoundLength.Validate();
                        MWPWoundDepth.Validate();
                        MWPWoundLength.Validate();
                        MWPWoundWidth.Validate();
                    }
                }
                else if (isVacInUse)
                {
                    // This mirrors the existing-patient VAC path, but is not limited to the
                    // specific wound types listed there.
                    if (Debrided != null && Debrided.Value == true)
                    {
                        // As on the existing-patient path, the debridement date and type are
                        // validated only while Debrided is checked.
                        DebridementDate.Validate();
                        DebridementType.Validate();
                    }
                    if (MeasurementDate != null)
                    {
                        MeasurementDate.Validate();
                    }
                    if (WoundLength != null)
                    {
                        WoundLength.Validate();
                    }
                    if (WoundDepth != null)
                    {
                        WoundDepth.Validate();
                    }
                    if (WoundWidth != null)
                    {
                        WoundWidth.Validate();
                    }
                    if (BedAppearanceTotal != null)
                    {
                        // The total is cleared and then recomputed: the percentages must add up to
                        // exactly 100 while the total is visible, e.g. 50 + 50 + 0 + 0 + 0.
                        BedAppearanceTotal.inError = false;
                        // Example: 40 + 30 + 20 + 10 + 0 = 100 leaves the total clear. 40 + 30 +
                        // 20 + 0 + 0 = 90 flags it, but only while it is visible.
                        if (BedAppearanceTotal.IsVisible == true && (BeefyWound.Value + DullWound.Value + YellowWound.Value + WhiteWound.Value + EscharWound.Value) != 100)
                        {
                            BedAppearanceTotal.inError = true;
                        }
                    }
                    // The reset must come before the Validate calls and pairing rules below, since
                    // those only ever set errors.
                    if (Tunneling1Position != null)
                    {
                        Tunneling1Position.inError = false;
                    }
                    if (Tunneling1Depth != null)
                    {
                        Tunneling1Depth.inError = false;
                    }
                    if (Tunneling2Position != null)
                    {
                        Tunneling2Position.inError = false;
                    }
                    if (Tunneling2Depth != null)
                    {
                        Tunneling2Depth.inError = false;
                    }
                    if (Undermining1Depth != null)
                    {
                        Undermining1Depth.inError = false;
                    }
                    if (Undermining2Depth != null)
                    {
                        Undermining2Depth.inError = false;
                    }
                    if (Undermining1Position != null)
                    {
                        Undermining1Position.inError = false;
                    }
                    if (Undermining2Position != null)
                    {
                        Undermining2Position.inError = false;
                    }

                    if (Tunneling1Depth != null)
                    {
                        // Only slot 1 controls and slot 2 depths get Validate calls. The slot 2
                        // positions depend on the pairing rules below.
                        Tunneling1Depth.Validate();
                    }
                    if (Tunneling2Depth != null)
                    {
                        Tunneling2Depth.Validate(true);
                    }
                    if (Tunneling1Position != null)
                    {
                        Tunneling1Position.Validate();
                    }
                    if (Undermining1Depth != null)
                    {
                        Undermining1Depth.Validate();
                    }
                    if (Undermining2Depth != null)
                    {
                        Undermining2Depth.Validate(true);
                    }
                    if (Undermining1Position != null)
                    {
                        Undermining1Position.Validate();
                    }

                    // Slot 1 needs both depth and a position above 0. Slot 2 is flagged only when
                    // it is half filled.
                    if (Tunneling != null && Tunneling.Value == true)
                    {
                        // Example: tunneling on with depth "" and position 0 flags both slot 1
                        // halves.
                        if (string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value == 0)
                        {
                            Tunneling1Depth.inError = true;
                            Tunneling1Position.inError = true;
                        }
                        if (!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value == 0)
                        {
                            Tunneling1Position.inError = true;
                        }
                        if (string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0)
                        {
                            Tunneling1Depth.inError = true;
                        }
                        // Slot 2 follows the same half-filled rule as on the existing-patient
                        // path. Example: depth "1" with position 0 flags the position.
                        if (!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value == 0)
                        {
                            Tunneling2Position.inError = true;
                        }
                        if (string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0)
                        {
                            Tunneling2Depth.inError = true;
                        }
                    }


                    // A LowerValue of -1 means no position is chosen. Slot 1 is required as a
                    // pair. Slot 2 is checked only when one of its halves is given.
                    if (Undermining != null && Undermining.Value == true)
                    {
                        // Example: undermining on with depth "" and LowerValue -1 flags both slot
                        // 1 halves.
                        if (string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue == -1)
                        {
                            Undermining1Depth.inError = true;
                            Undermining1Position.inError = true;
                        }
                        if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue == -1)
                        {
                            Undermining1Position.inError = true;
                        }
                        if (string.IsNullOrEmpty(Undermining1Depth.field.Value) && Undermining1Position.LowerValue > -1)
                        {
                            Undermining1Depth.inError = true;
                        }
                        if (!string.IsNullOrEmpty(Undermining2Depth.field.Value))
                        {
                            // A set LowerValue is not enough for slot 2. The inner field's text
                            // must also be non-empty when a depth is given.
                            if (Undermining2Position.LowerValue == -1 || string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
                            {
                                Undermining2Position.inError = true;
                            }
                        }

                        // Example: slot 2 with depth "" and LowerValue 0 flags the depth.
                        if (string.IsNullOrEmpty(Undermining2Depth.field.Value) && Undermining2Position.LowerValue > -1)
                        {
                            Undermining2Depth.inError = true;
                        }
                    }

                    if (ExudateAmount != null)
                    {
                        ExudateAmount.Validate();
                    }

                    if (ExudateAppearance != null)
                    {
                        ExudateAppearance.Validate();
                    }
                    // The eschar and holds pickers have no null checks on the new-patient VAC
                    // path, so the form must always build them there.
                    IsEscharPresent.Validate();
                    HoldsAndHospitilizationsPicker.Validate();
                    // Hold and resumption fields are skipped entirely while therapy is not on
                    // hold, whatever their pickers show.
                    if (isTherapyOnHold)
                    {
                        if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                        {
                            MWPHoldDate.Validate();
                            MWPHoldReason.Validate();
                            TherapyResumptionPicker.Validate();
                        }
                        // The resumption picker is validated again here regardless of the holds
                        // answer, matching the existing-patient VAC path.
                        TherapyResumptionPicker.Validate();
                        if (isTherapyResumed && TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                        {
                            TherapyResumptionMeasurementDate.Validate();
                            TherapyResumptionWoundLength.Validate();
                            TherapyResumptionWoundDepth.Validate();
                            TherapyResumptionWoundWidth.Validate();
                        }

                    }
                }
            }

            // The assessor and clinician fields are validated on every path, whatever the patient
            // and wound answers were.
            AssessmentAssesorName.Validate();

            // None of the assessor controls are null-checked, so they must exist on every form
            // this page builds.
            AssessmentAssesorPhone.Validate();

            AssessmentAssesorFacility.Validate();

            // The license type is validated before its Value and Description are read below.
            AssessmentAssesorLicenseType.Validate();

            // Value is checked for null before the description is compared. The extra license
            // field is required only when Other is chosen.
            if (AssessmentAssesorLicenseType.Value != null && AssessmentAssesorLicenseType.Description == beldeLin.Languages.Internationalization.Translate(OtherText))
            {
                // The assessor's Other license field is validated only while the license type
                // shows the translated Other.
                AssessmentAssesorOtherLicenseField.Validate();
            }

            // The clinician fields are validated unguarded too, on every path.
            ClinicianName.Validate();

            ClinicianLicenseType.Validate();

            // The clinician's Other license field follows the same Other rule as the assessor's.
            if (ClinicianLicenseType.Value != null && ClinicianLicenseType.Description == beldeLin.Languages.Internationalization.Translate(OtherText))
            {
                OtherLicenseField.Validate();
            }

            // The facility and phone are validated last in this pass. Only the scroll order below
            // decides which error is reported first.
            ClinicianFacility.Validate();

            ClinicianPhone.Validate();

            // The scroll pass follows the same branch conditions as the validation pass above.
            // Within each branch, the order of checks is the order in which errors are reported.
            if (patientItem != null)
            {
                // The scroll pass for an existing patient has no VacInUsePicker null check. The
                // branch conditions otherwise match those of the validation pass.
                if (waType != null && !isVacInUse)
                {
                    // The DC fields are examined only when the VAC picker passes, so a picker
                    // error hides any DC error.
                    if (ScrollIfError(VacInUsePicker))
                    {
                        return false;
                    }
                    else
                    {
                        if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(NoText))
                        {
                            // The DC fields are reported only when the picker reads the translated
                            // No, the same condition used when they were validated.
                            if (ScrollIfError(DCDateField))
                            {
                                return false;
                            }

                            if (ScrollIfError(DCReason))
                            {
                                return false;
                            }
                        }
                    }

                    // The dimension picker is checked whatever the VAC answer is, and its fields
                    // only after it passes.
                    if (ScrollIfError(MWPWoundDimensionPicker))
                    {
                        return false;
                    }
                    else
                    {
                        if (MWPWoundDimensionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                        {
                            // The scroll order is length, depth, width, volume, then date, which
                            // differs from the validation order. The measurement date comes last
                            // here.
                            if (ScrollIfError(MWPWoundLength))
                            {
                                return false;
                            }

                            if (ScrollIfError(MWPWoundDepth))
                            {
                                return false;
                            }

                            if (ScrollIfError(MWPWoundWidth))
                            {
                                return false;
                            }

                            // MWPWoundVolume has no Validate call in this method, so this check
                            // reads whatever error state the control already holds.
                            if (ScrollIfError(MWPWoundVolume))
                            {
                                return false;
                            }

                            if (ScrollIfError(MWPMeasurementDate))
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (waType == beldeLin.Languages.Internationalization.Translate(MWPText) && isVacInUse && isTherapyOnHold == false)
                {

                    // On the not-on-hold MWP path, eschar and the holds picker are reported before
                    // the VAC dimensions, and the measurement date comes last.
                    if (ScrollIfError(IsEscharPresent))
                    {
                        return false;
                    }

                    if (ScrollIfError(HoldsAndHospitilizationsPicker))
                    {
                        return false;
                    }


                    if (ScrollIfError(MWPVACWoundLength))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACWoundDepth))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACWoundWidth))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACWoundVolume))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACMeasurementDate))
                    {
                        return false;
                    }
                }
                else if (waType == beldeLin.Languages.Internationalization.Translate(MWPText) && isVacInUse && isTherapyOnHold == true)
                {

                    // On the on-hold MWP path, the VAC dimensions come before the holds picker,
                    // unlike the not-on-hold branch above.
                    if (ScrollIfError(IsEscharPresent))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACWoundLength))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACWoundDepth))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACWoundWidth))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACWoundVolume))
                    {
                        return false;
                    }

                    if (ScrollIfError(MWPVACMeasurementDate))
                    {
                        return false;
                    }

                    // The holds picker is reported after the VAC measurement date and before any
                    // hold field.
                    if (ScrollIfError(HoldsAndHospitilizationsPicker))
                    {
                        return false;
                    }

                    // The IsVisible conditions keep a hidden field from stopping the save, even if
                    // its error state is set.
                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && MWPHoldDate.IsVisible )
                    {
                        // A hidden hold date with an error set does not stop the save on this
                        // path.
                        if (ScrollIfError(MWPHoldDate))
                        {
                            return false;
                        }
                    }

                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && MWPHoldReason.IsVisible)
                    {
                        if (ScrollIfError(MWPHoldReason))
                        {
                            return false;
                        }
                    }

                    // The resumption picker is checked here under holds Yes and visibility, then
                    // again unguarded below. Its error is reported even when holds is not Yes.
                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionPicker))
                        {
                            return false;
                        }
                    }

                    // This check has no visibility condition, so a resumption picker error stops
                    // the save even if the picker is hidden.
                    if (ScrollIfError(TherapyResumptionPicker))
                    {
                        return false;
                    }

                    // The resumption fields are reported only when resumption is Yes and its
                    // picker is shown.
                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText)  && TherapyResumptionPicker.IsVisible)
                    {
                        // All four resumption checks depend on the picker's own visibility, not on
                        // each field's visibility.
                        if (ScrollIfError(TherapyResumptionMeasurementDate))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionWoundLength))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        // Width is reported before depth here, though the validation pass runs
                        // length, depth, then width.
                        if (ScrollIfError(TherapyResumptionWoundWidth))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionWoundDepth))
                        {
                            return false;
                        }
                    }

                    // Here only MWPDebrided is tested. The validation pass also required
                    // resumption Yes before validating these two fields.
                    if (MWPDebrided != null && MWPDebrided.Value == true)
                    {
                        if (ScrollIfError(MWPDebridementDate))
                        {
                            return false;
                        }

                        if (ScrollIfError(MWPDebridementType))
                        {
                            return false;
                        }
                    }
                }
                else if ((waType == beldeLin.Languages.Internationalization.Translate(MWPBText) ||
                          waType == beldeLin.Languages.Internationalization.Translate(MWPFText) ||
                          waType == beldeLin.Languages.Internationalization.Translate(MWPWText)) && isVacInUse)
                {
                  

                    // The scroll order runs top-down through debridement, measurements, bed
                    // appearance, tunneling, undermining, exudate and then holds.
                    if (Debrided != null && Debrided.Value == true)
                    {
                        // The debridement date and type are reported first on the MWPB, MWPF and
                        // MWPW path, and only while Debrided is checked.
                        if (ScrollIfError(DebridementDate))
                        {
                            return false;
                        }

                        if (ScrollIfError(DebridementType))
                        {
                            return false;
                        }
                    }

                    // MeasurementDate is passed to ScrollIfError without a null check here. In the
                    // validation pass it was null-guarded.
                    if (ScrollIfError(MeasurementDate))
                    {
                        return false;
                    }

                    if (ScrollIfError(WoundLength))
                    {
                        return false;
                    }
                    // Width is reported before depth, the reverse of the validation order.
                    if (ScrollIfError(WoundWidth))
                    {
                        return false;
                    }

                    if (ScrollIfError(WoundDepth))
                    {
                        return false;
                    }

                    // The bed-appearance total is reported right after the dimensions, so a
                    // percentage total other than 100 is shown before the tunneling errors.
                    if (ScrollIfError(BedAppearanceTotal))

                    {
                        return false;
                    }

                    // Tunneling errors are reported slot by slot, depth before position. An error
                    // from the pairing rules is reported in the same order.
                    if (ScrollIfError(Tunneling1Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Tunneling1Position))
                    {
                        return false;
                    }

                    if (ScrollIfError(Tunneling2Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Tunneling2Position))
                    {
                        return false;
                    }

                    // The undermining slots follow the same depth-then-position order as
                    // tunneling.
                    if (ScrollIfError(Undermining1Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Undermining1Position))
                    {
                        return false;
                    }

                    if (ScrollIfError(Undermining2Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Undermining2Position))
                    {
                        return false;
                    }

                    // Exudate amount and appearance come after all tunneling and undermining
                    // errors.
                    if (ScrollIfError(ExudateAmount))
                    {
                        return false;
                    }

                    if (ScrollIfError(ExudateAppearance))
                    {
                        return false;
                    }

                    // Eschar and the holds picker come last among the wound fields, ahead of the
                    // hold and resumption details.
                    if (ScrollIfError(IsEscharPresent))
                    {
                        return false;
                    }

                    // Unlike the MWP on-hold branch, this path has no unconditional resumption
                    // picker check after the hold fields.
                    if (ScrollIfError(HoldsAndHospitilizationsPicker))
                    {
                        return false;
                    }

                    // Hold fields are reported only when holds are Yes and the field is visible.
                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && MWPHoldDate.IsVisible )
                    {
                        // The hold date is reported only when holds reads Yes and the control is
                        // visible. The validation pass also required isTherapyOnHold.
                        if (ScrollIfError(MWPHoldDate))
                        {
                            return false;
                        }
                    }

                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && MWPHoldReason.IsVisible)
                    {
                        if (ScrollIfError(MWPHoldReason))
                        {
                            return false;
                        }
                    }

                    // Here the resumption picker is reported only under holds Yes and visibility.
                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible )
                    {
                        if (ScrollIfError(TherapyResumptionPicker))
                        {
                            return false;
                        }
                    }

                    // The resumption fields are reported only while resumption is Yes and its
                    // picker is visible. The order is date, length, width, depth.
                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible )
                    {
                        if (ScrollIfError(TherapyResumptionMeasurementDate))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible )
                    {
                        if (ScrollIfError(TherapyResumptionWoundLength))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible )
                    {
                        if (ScrollIfError(TherapyResumptionWoundWidth))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible )
                    {
                        if (ScrollIfError(TherapyResumptionWoundDepth))
                        {
                            return false;
                        }
                    }
                }
            }
            else if (patientItem == null)
            {
                // For a new patient, the identity and location errors are reported before any
                // wound or therapy error.
                if (ScrollIfError(PatientFirstName))
                {
                    // New-patient errors are reported from the top down: name, date of birth,
                    // wound location, type, then the VAC picker.
                    return false;
                }

                if (ScrollIfError(PatientLastName))
                {
                    return false;
                }

                if (ScrollIfError(PatientDateOfBirth))
                {
                    return false;
                }

                if (ScrollIfError(WoundLocation))
                {
                    return false;
                }

                if (ScrollIfError(WoundLocationOrientation))
                {
                    return false;
                }

                if (ScrollIfError(WoundLocationDirection))
                {
                    return false;
                }

                // The wound type is the last identity field. After it, only the VAC picker remains
                // before the branch fields.
                if (ScrollIfError(WoundType))
                {
                    return false;
                }

                // The VAC picker is reported before the isVacInUse test, so its error precedes
                // every branch-specific field.
                if (ScrollIfError(VacInUsePicker))
                {
                    return false;
                }



                // The branch is chosen by the isVacInUse flag, not by the picker text. Within it,
                // the DC fields are gated by the translated No.
                if (!isVacInUse)
                {
                    if (ScrollIfError(VacInUsePicker))
                    {
                        return false;
                    }
                    else
                    {
                        // The DC date and reason are reported only when the picker reads No, even
                        // though this path validated them whatever the picker read.
                        if (VacInUsePicker.Description == beldeLin.Languages.Internationalization.Translate(NoText))
                        {
                            if (ScrollIfError(DCDateField))
                            {
                                return false;
                            }

                            if (ScrollIfError(DCReason))
                            {
                                return false;
                            }
                        }


                    }
                    // The dimension picker is reported after the DC fields, and its measurements
                    // only after it passes.
                    if (ScrollIfError(MWPWoundDimensionPicker))
                    {
                        return false;
                    }
                    else
                    {
                        if (MWPWoundDimensionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                        {

                            // The order matches the existing-patient path: length, depth, width,
                            // volume, then the measurement date.
                            if (ScrollIfError(MWPWoundLength))
                            {
                                return false;
                            }

                            if (ScrollIfError(MWPWoundDepth))
                            {
                                return false;
                            }

                            if (ScrollIfError(MWPWoundWidth))
                            {
                                return false;
                            }

                            if (ScrollIfError(MWPWoundVolume))
                            {
                                return false;
                            }


                            if (ScrollIfError(MWPMeasurementDate))
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (isVacInUse)
                {
                    // Unlike the existing-patient path, these two are checked here whether or not
                    // Debrided is set, so any error state they hold is reported.
                    if (ScrollIfError(DebridementDate))
                    {
                        return false;
                    }

                    if (ScrollIfError(DebridementType))
                    {
                        return false;
                    }

                    // The measurement date comes after debridement and before the three
                    // dimensions, whose order is length, width, depth.
                    if (ScrollIfError(MeasurementDate))

                    {
                        return false;
                    }

                    if (ScrollIfError(WoundLength))
                    {
                        return false;
                    }

                    if (ScrollIfError(WoundWidth))
                    {
                        return false;
                    }

                    if (ScrollIfError(WoundDepth))
                    {
                        return false;
                    }

                    // A percentage total other than 100 is reported before any tunneling or
                    // undermining error.
                    if (ScrollIfError(BedAppearanceTotal))
                    {
                        return false;
                    }

                    // The tunneling and undermining order matches the existing-patient VAC path,
                    // slot 1 before slot 2.
                    if (ScrollIfError(Tunneling1Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Tunneling1Position))
                    {
                        return false;
                    }

                    if (ScrollIfError(Tunneling2Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Tunneling2Position))
                    {
                        return false;
                    }

                    if (ScrollIfError(Undermining1Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Undermining1Position))
                    {
                        return false;
                    }

                    if (ScrollIfError(Undermining2Depth))
                    {
                        return false;
                    }

                    if (ScrollIfError(Undermining2Position))
                    {
                        return false;
                    }

                    // The exudate controls, eschar and the holds picker follow, in the same order
                    // as the existing-patient path.
                    if (ScrollIfError(ExudateAmount))
                    {
                        return false;
                    }

                    if (ScrollIfError(ExudateAppearance))
                    {
                        return false;
                    }

                    if (ScrollIfError(IsEscharPresent))
                    {
                        return false;
                    }

                    // The holds picker is reported before the hold date, reason and resumption
                    // fields.
                    if (ScrollIfError(HoldsAndHospitilizationsPicker))
                    {
                        return false;
                    }

                    // The hold fields need holds Yes and their own visibility. They are not tied
                    // to isTherapyOnHold here.
                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && MWPHoldDate.IsVisible )
                    {
                        if (ScrollIfError(MWPHoldDate))
                        {
                            return false;
                        }
                    }

                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && MWPHoldReason.IsVisible)
                    {
                        if (ScrollIfError(MWPHoldReason))
                        {
                            return false;
                        }
                    }

                    // The resumption picker is checked only under holds Yes and visibility on this
                    // path.
                    if (HoldsAndHospitilizationsPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionPicker))
                        {
                            return false;
                        }
                    }

                    // The resumption fields are gated by the resumption answer and the picker's
                    // visibility. isTherapyResumed is not tested here.
                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionMeasurementDate))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionWoundLength))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionWoundWidth))
                        {
                            return false;
                        }
                    }

                    if (TherapyResumptionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText) && TherapyResumptionPicker.IsVisible)
                    {
                        if (ScrollIfError(TherapyResumptionWoundDepth))
                        {
                            return false;
                        }
                    }
                }
            }

            // The assessor fields are reported in this order, which differs from the order they
            // were validated in. Only this order decides what the user sees first.
            if (ScrollIfError(AssessmentAssesorName))
            {
                // The assessor and clinician checks run after every path that did not already
                // return false.
                return false;
            }

            // The license type is reported before its Other field and before the facility and
            // phone.
            if (ScrollIfError(AssessmentAssesorLicenseType))
            {
                return false;
            }

            // The Other license field is reported right after the license type, and only while it
            // is visible.
            if (AssessmentAssesorLicenseType.Description == beldeLin.Languages.Internationalization.Translate(OtherText) &&  AssessmentAssesorOtherLicenseField.IsVisible)
            {
                // The Other field is reported only while the license type reads the translated
                // Other and the field is visible.
                if (ScrollIfError(AssessmentAssesorOtherLicenseField))
                {
                    return false;
                }
            }

            // Facility then phone, the reverse of the order they were validated in.
            if (ScrollIfError(AssessmentAssesorFacility))
            {
                return false;
            }

            if (ScrollIfError(AssessmentAssesorPhone))
            {
                return false;
            }

            // The clinician's errors follow all of the assessor's.
            if (ScrollIfError(ClinicianName))
            {
                return false;
            }

            // The clinician's Other license field is not reported here, unlike the assessor's. It
            // waits until after the phone.
            if (ScrollIfError(ClinicianLicenseType))
            {
                return false;
            }

            // Facility and phone are reported next. If both pass, only the Other license field
            // remains.
            if (ScrollIfError(ClinicianFacility))
            {
                return false;
            }

            if (ScrollIfError(ClinicianPhone))
            {
                return false;
            }

            // The clinician's Other license field is reported last, after the phone, and only when
            // Other is chosen and the field is shown.
            if (ClinicianLicenseType.Description == beldeLin.Languages.Internationalization.Translate(OtherText) && OtherLicenseField.IsVisible)
            {
                // If this field passes, or is not in play, the method falls through to return
                // true.
                if (ScrollIfError(OtherLicenseField))
                {
                    return false;
                }
            }

            // Reaching this point means no checked field was in error on the chosen path.
            return true;
        }
    }
}
