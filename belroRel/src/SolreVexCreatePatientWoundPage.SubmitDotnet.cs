/*
 * Builds the flat string-to-string form that creates a wound record, and handles the page events
 * that feed it. SubmitToDotnet merges the output of GetPatientAndWoundInformation,
 * GetCommonWoundFields and GetContinuousAssessment into one dictionary. It then gathers photo
 * bytes, the signature and a PDF of the scanned pages from App.SessionState and passes them to
 * ProviderServices.CreateSolreVexPatientWound along with success and failure commands. Whether
 * patientItem is set chooses both the assessment branch and the submit path. The switch, picker
 * and label handlers reset dependent fields and collect media into App.SessionState, and
 * OnSignatureEvent validates before opening the signature page. IsProcessing, IsProcessingOn and
 * IsProcessingOff act as a re-entry guard around this flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace belroRel
{

    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Collects the assessor section of the form: notes, whether someone else performed the
        /// assessment, and that person's name, phone, facility and license type. The method is
        /// async but awaits nothing, so it completes at once.
        /// </summary>
        public async Task<Dictionary<string, string>> GetCommonWoundFields()
        {
            Dictionary<string, string> dictionaryParams = new Dictionary<string, string>();
            string licenseType = null;
            // A null or empty control value is stored as string.Empty, so these four keys always
            // carry a non-null value.
            dictionaryParams.Add("Notes", !string.IsNullOrEmpty(Notes.Value) ? Notes.Value : string.Empty);
            // The server receives this switch as "1" or "0", not as "True" or "False".
            dictionaryParams.Add("PerformAssessmentBySomeOne", Assessment.Value ? "1" : "0");
            dictionaryParams.Add("WoundAssessor", !string.IsNullOrEmpty(AssessmentAssesorName.Value) ? AssessmentAssesorName.Value : string.Empty);
            dictionaryParams.Add("WoundAssessorPhoneNumber", !string.IsNullOrEmpty(AssessmentAssesorPhone.Value) ? AssessmentAssesorPhone.Value : string.Empty);
            dictionaryParams.Add("WoundAssessorFacilityName", !string.IsNullOrEmpty(AssessmentAssesorFacility.Value) ? AssessmentAssesorFacility.Value : string.Empty);
            



            // The license type is compared by its translated display text, so the match depends on
            // the current language. For example, if Description equals the translated OtherText
            // and the other-license field holds "X", the value becomes "Other - X" in that
            // language. Any other description is sent as is.
            if (AssessmentAssesorLicenseType.Description == beldeLin.Languages.Internationalization.Translate(OtherText))
            {
                licenseType = AssessmentAssesorLicenseType.Description + " - " + AssessmentAssesorOtherLicenseField.Value;
                           
            }
            else
            {
                licenseType = AssessmentAssesorLicenseType.Description;
            }
            // Added after the branch so that the key is present in both cases.
            dictionaryParams.Add("WoundAssessorLicenseType", licenseType);

            return dictionaryParams;
        }
       
        /// <summary>
        /// Chooses exactly one set of assessment keys from patientItem, waType, isVacInUse and
        /// isTherapyOnHold, and reads each set from its own group of controls (MWP*, MWPVAC*, or
        /// the unprefixed debridement controls). When patientItem is set and no condition matches,
        /// the result is an empty dictionary. That happens, for example, when isVacInUse is true
        /// and waType equals none of the four translated texts. Every key is added with Add, so no
        /// branch may add the same key twice.
        /// </summary>
        public  Dictionary<string, string> GetContinuousAssessment()
        {

            Dictionary<string, string> dictionaryParams = new Dictionary<string, string>();
            if (patientItem != null)
            {
                // This branch accepts any non-null waType, because only isVacInUse is tested. It
                // therefore runs ahead of the MWP checks below whenever therapy is off.
                if (waType != null && !isVacInUse) // Case: Either MWP or Advance wound Healing Algorithm and Therapy is not in use
                {
                    dictionaryParams.Add("isTherapyInuse", "False");
                    dictionaryParams.Add("AssessmentType", waType.ToString());
                    // Dates are sent through ToString, so their format follows the current
                    // culture.
                    dictionaryParams.Add("DiscontinuationDate", DCDateField.Value.ToString());
                    dictionaryParams.Add("DiscontinuationReason", DCReason.Description.ToString());


                    // This value is the inverse of the picker: a translated "Yes" on the dimension
                    // picker sends isNoMeasurements "False". The measurement keys below are sent
                    // either way.
                    if (MWPWoundDimensionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                    {
                        dictionaryParams.Add("isNoMeasurements", "False");
                    }
                    else
                    {
                        dictionaryParams.Add("isNoMeasurements", "True");
                    }
                    // Length, width and depth are passed as the raw text of the entry fields.
                    dictionaryParams.Add("WoundMeasurementDate", MWPMeasurementDate.Value.ToString());
                    dictionaryParams.Add("WoundLength", MWPWoundLength.field.Value);
                    dictionaryParams.Add("WoundWidth", MWPWoundWidth.field.Value);
                    dictionaryParams.Add("WoundDepth", MWPWoundDepth.field.Value);


                }
                else if (waType == beldeLin.Languages.Internationalization.Translate(MWPText) && isVacInUse && !isTherapyOnHold) // Case: MWP Healing Algorithm and Therapy is in use and Therapy is not put on hold
                {
                    // This is the MWP branch with therapy running and not on hold. It reads the
                    // MWPVAC* controls instead of the MWP* ones used when therapy is off.
                    dictionaryParams.Add("isTherapyInuse", "True");

                    // The translated MWPText is written here instead of waType. The condition
                    // already requires the two to be equal, so the value is the same.
                    dictionaryParams.Add("AssessmentType", beldeLin.Languages.Internationalization.Translate(MWPText));
                    dictionaryParams.Add("WoundMeasurementDate", MWPVACMeasurementDate.Value.ToString());
                    dictionaryParams.Add("WoundLength", MWPVACWoundLength.field.Value);
                    dictionaryParams.Add("WoundWidth", MWPVACWoundWidth.field.Value);
                    dictionaryParams.Add("WoundDepth", MWPVACWoundDepth.field.Value);

                    // Eschar is sent as "True" or "False", again decided by comparing the
                    // translated "Yes" text.
                    if (IsEscharPresent.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                    {
                        dictionaryParams.Add("isEscharPresent", "True");
                    }
                    else
                    {
                        dictionaryParams.Add("isEscharPresent", "False");
                    }

                    // The hold flag is still sent, set to "False", so the key is present on every
                    // MWP-with-therapy submission.
                    dictionaryParams.Add("isVactherapyOnhold", "False");
                }

                else if (waType == beldeLin.Languages.Internationalization.Translate(MWPText) && isVacInUse && isTherapyOnHold)   // Case: MWP Healing Algorithm and Therapy is in use and Therapy is put on hold
                {

                    // Up to the eschar flag this branch adds the same keys from the same controls
                    // as the not-on-hold branch above. The differences start with the hold values.
                    dictionaryParams.Add("isTherapyInuse", "True");

                    dictionaryParams.Add("AssessmentType", beldeLin.Languages.Internationalization.Translate(MWPText));
                    dictionaryParams.Add("WoundMeasurementDate", MWPVACMeasurementDate.Value.ToString());
                    dictionaryParams.Add("WoundLength", MWPVACWoundLength.field.Value);
                    dictionaryParams.Add("WoundWidth", MWPVACWoundWidth.field.Value);
                    dictionaryParams.Add("WoundDepth", MWPVACWoundDepth.field.Value);

                    if (IsEscharPresent.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                    {
                        dictionaryParams.Add("isEscharPresent", "True");
                    }
                    else
                    {
                        dictionaryParams.Add("isEscharPresent", "False");
                    }
                    
                    #region // End of Therapy Values
                    // The hold date and reason come from the MWP hold controls. The reason is sent
                    // as the picker's Description, not its Value.
                    dictionaryParams.Add("isVactherapyOnhold", "True");
                    dictionaryParams.Add("HoldDate", MWPHoldDate.Value.ToString());
                    dictionaryParams.Add("HoldReason", MWPHoldReason.Description);
                    #endregion

                    #region // Therapy Resumed
                    // Resumption data, and for MWP the debridement data, are only sent when
                    // therapy was put on hold and then resumed.
                    if (isTherapyResumed)
                    {
                        dictionaryParams.Add("isVactherapyResumed", "True");
                        dictionaryParams.Add("ResumeDate", TherapyResumptionMeasurementDate.Value.ToString());
                        dictionaryParams.Add("resumedWoundLength", TherapyResumptionWoundLength.field.Value);
                        dictionaryParams.Add("resumedWoundWidth", TherapyResumptionWoundWidth.field.Value);
                        dictionaryParams.Add("resumedWoundDepth", TherapyResumptionWoundDepth.field.Value);

                        // The date and type are only added when the MWP debrided switch is on.
                        // Otherwise only DebridementDone "0" is sent.
                        if (MWPDebrided.Value)
                        {
                            dictionaryParams.Add("DebridementDone", "1");
                            dictionaryParams.Add("DebridementDate", MWPDebridementDate.Value.ToString());
                            dictionaryParams.Add("DebridementType", MWPDebridementType.Value);
                        }
                        else
                        {
                            dictionaryParams.Add("DebridementDone", "0");
                        }
                    }
                    else
                    {
                        dictionaryParams.Add("isVactherapyResumed", "False");
                    }
                    #endregion


                }

                else if (isVacInUse && (waType == beldeLin.Languages.Internationalization.Translate(MWPBText) || waType == beldeLin.Languages.Internationalization.Translate(MWPWText) || waType == beldeLin.Languages.Internationalization.Translate(MWPFText)))
                    // Case: P2, W2 or F “Debridement Algorithm” selected
                {
                    // This is the debridement-algorithm branch. It reads the unprefixed controls
                    // and sends the full wound-bed, tunneling, undermining, exposure and exudate
                    // detail.
                    dictionaryParams.Add("isTherapyInuse", "True");

                    
                    dictionaryParams.Add("AssessmentType", waType.ToString());
                    // DebridementDone is always added in this branch. For that reason the hold and
                    // resume section further down must not add it again, or Add would throw.
                    dictionaryParams.Add("DebridementDone", Debrided.Value ? "1" : "0");
                    // The date is left out while the picker still holds its UnselectedDateValue
                    // sentinel, which OnSwitchValueChanged restores whenever the debrided switch
                    // changes.
                    if (DebridementDate.Value != DebridementDate.UnselectedDateValue)
                    {
                        dictionaryParams.Add("DebridementDate", DebridementDate.Value.ToString());
                    }
                    // The type is always sent, even when empty, which is what OnSwitchValueChanged
                    // leaves after the switch is toggled.
                    dictionaryParams.Add("DebridementType", DebridementType.Value);
                    dictionaryParams.Add("WoundMeasurementDate", MeasurementDate.Value.ToString());
                    dictionaryParams.Add("WoundLength", WoundLength.field.Value);
                    dictionaryParams.Add("WoundWidth", WoundWidth.field.Value);
                    dictionaryParams.Add("WoundDepth", WoundDepth.field.Value);
                    // The five tissue percentages are sent separately as integer text.
                    dictionaryParams.Add("WoundBrightRedTissue", BeefyWound.Value.ToString());
                    dictionaryParams.Add("WoundDullTissue", DullWound.Value.ToString());
                    dictionaryParams.Add("WoundWhiteTissue", WhiteWound.Value.ToString());
                    dictionaryParams.Add("WoundYellowSlough", YellowWound.Value.ToString());
                    dictionaryParams.Add("WoundBlackEschar", EscharWound.Value.ToString());
                    // WoundBedTotal is "1" only when the five percentages add up to exactly 100.
                    // For example, 40+30+20+10+0 sends "1", while 40+30+20+10+5 = 105 or 40+30 =
                    // 70 sends "0".
                    dictionaryParams.Add("WoundBedTotal", (BeefyWound.Value + DullWound.Value + WhiteWound.Value + YellowWound.Value + EscharWound.Value) == 100 ? "1" : "0");
                    dictionaryParams.Add("WoundTunnelingPresent", Tunneling.Value ? "1" : "0");
                    // A tunneling location is sent only when it has depth text and a position
                    // above zero. For example, depth "2" with position 3 sends both keys, while
                    // depth "2" with position 0 sends neither key for that location.
                    if (!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0)
                    {
                        dictionaryParams.Add("WoundTunnelingLocation1Depth", Tunneling1Depth.field.Value);
                        dictionaryParams.Add("WoundTunnelingLocation1Direction", Tunneling1Position.Value.ToString());
                    }
                    if (!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0)
                    {
                        dictionaryParams.Add("WoundTunnelingLocation2Depth", Tunneling2Depth.field.Value);
                        dictionaryParams.Add("WoundTunnelingLocation2Direction", Tunneling2Position.Value.ToString());
                    }
                    dictionaryParams.Add("WoundUnderminingPresent", Undermining.Value ? "1" : "0");
                    // IsUpdated decides which inner field of the position control is checked for
                    // emptiness: _myfield.field.Value when it is true, myfield.Value when it is
                    // false. The keys that follow are the same in both paths.
                    if (Undermining1Position.IsUpdated)
                    {
                        if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position._myfield.field.Value))
                        {
                            // A From value of "0" is sent as "12". For example, From "0" and To
                            // "3" send AreaFrom "12" and AreaTo "3".
                            if (Undermining1Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", Undermining1Position.FromValue);
                            }
                            // The To value is passed through without the "0" to "12" mapping.
                            dictionaryParams.Add("WoundUnderminingLocation1AreaTo", Undermining1Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation1Depth", Undermining1Depth.field.Value);
                        }
                    }
                    else
                    {
                        // The position text is read from myfield here. The depth check and the key
                        // mapping match the IsUpdated path.
                        if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position.myfield.Value))
                        {
                            if (Undermining1Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", Undermining1Position.FromValue);
                            }
                            dictionaryParams.Add("WoundUnderminingLocation1AreaTo", Undermining1Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation1Depth", Undermining1Depth.field.Value);
                        }
                    }

                    // The second undermining location follows the same IsUpdated choice and "0" to
                    // "12" rule as location 1.
                    if (Undermining2Position.IsUpdated)
                    {
                        if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
                        {
                            if (Undermining2Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", Undermining2Position.FromValue);
                            }
                            dictionaryParams.Add("WoundUnderminingLocation2AreaTo", Undermining2Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation2Depth", Undermining2Depth.field.Value);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position.myfield.Value))
                        {
                            if (Undermining2Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", Undermining2Position.FromValue);
                            }
                            dictionaryParams.Add("WoundUnderminingLocation2AreaTo", Undermining2Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation2Depth", Undermining2Depth.field.Value);
                        }
                    }

                    // Each exposed-structure switch is sent as "1" or "0".
                    dictionaryParams.Add("WoundSubcutaneousTissueExposed", ExposedTissue.Value ? "1" : "0");
                    dictionaryParams.Add("WoundMuscleExposed", ExposedMuscle.Value ? "1" : "0");
                    dictionaryParams.Add("WoundTendonExposed", ExposedTendon.Value ? "1" : "0");
                    dictionaryParams.Add("WoundBoneExposed", ExposedBone.Value ? "1" : "0");
                    dictionaryParams.Add("WoundExudateAmount", ExudateAmount.Value);
                    // When the appearance picker is hidden, "1" is sent in place of its value.
                    dictionaryParams.Add("WoundExudateAppearance", ExudateAppearance.IsVisible ? ExudateAppearance.Value : "1");

                    #region // End of Therapy Values

                    // The hold values are read from the same MWP hold controls that the MWP branch
                    // uses.
                    if (isTherapyOnHold)
                    {
                        dictionaryParams.Add("isVactherapyOnhold", "True");
                        dictionaryParams.Add("HoldDate", MWPHoldDate.Value.ToString());
                        dictionaryParams.Add("HoldReason", MWPHoldReason.Description);

                        #region // Therapy Resumped
                        // Unlike the MWP on-hold branch, resumption here adds no debridement keys,
                        // since DebridementDone was already added above.
                        if (isTherapyResumed)
                        {
                            dictionaryParams.Add("isVactherapyResumed", "True");
                            dictionaryParams.Add("ResumeDate", TherapyResumptionMeasurementDate.Value.ToString());
                            dictionaryParams.Add("resumedWoundLength", TherapyResumptionWoundLength.field.Value);
                            dictionaryParams.Add("resumedWoundWidth", TherapyResumptionWoundWidth.field.Value);
                            dictionaryParams.Add("resumedWoundDepth", TherapyResumptionWoundDepth.field.Value);

                        }
                        else
                        {
                            dictionaryParams.Add("isVactherapyResumed", "False");
                        }
                        #endregion
                    }
                    else
                    {
                        dictionaryParams.Add("isVactherapyOnhold", "False");
                    }

                    #endregion

                    // The selected comorbidity options are joined by getCommaSeparate into a
                    // single value.
                    string comorbidities = getCommaSeparate(ComorbiditiesOptions.Value);
                    dictionaryParams.Add("Comorbidities", comorbidities);

                }
            }
            else if (patientItem == null)
            {
                // Check for NON Therapy Scenario (that is either MWP or Wound Healing Algorith is in use)
                if (!isVacInUse) // Case: Therapy is not in use
                {
                    // With no linked patient and therapy off, the keys and their source controls
                    // mirror the linked not-in-use branch exactly.
                    dictionaryParams.Add("isTherapyInuse", "False");
                    dictionaryParams.Add("AssessmentType", waType.ToString());
                    dictionaryParams.Add("DiscontinuationDate", DCDateField.Value.ToString());
                    dictionaryParams.Add("DiscontinuationReason", DCReason.Description.ToString());


                    // The same inverted mapping applies: a translated "Yes" sends isNoMeasurements
                    // "False".
                    if (MWPWoundDimensionPicker.Description == beldeLin.Languages.Internationalization.Translate(YesText))
                    {
                        dictionaryParams.Add("isNoMeasurements", "False");
                    }
                    else
                    {
                        dictionaryParams.Add("isNoMeasurements", "True");
                    }
                    dictionaryParams.Add("WoundMeasurementDate", MWPMeasurementDate.Value.ToString());
                    dictionaryParams.Add("WoundLength", MWPWoundLength.field.Value);
                    dictionaryParams.Add("WoundWidth", MWPWoundWidth.field.Value);
                    dictionaryParams.Add("WoundDepth", MWPWoundDepth.field.Value);

                } // Case: Therapy is in use - Consultation WA will always be in use in this scenario
                else
                {
                    // With no linked patient and therapy on, the debridement-algorithm key set is
                    // always sent, whatever waType holds.
                    dictionaryParams.Add("isTherapyInuse", "True");

                    // AssessmentType is fixed to the translated MWPFText here, not read from
                    // waType.
                    dictionaryParams.Add("AssessmentType", beldeLin.Languages.Internationalization.Translate(MWPFText));
                    dictionaryParams.Add("DebridementDone", Debrided.Value ? "1" : "0");
                    // As in the linked branch, the date is left out while it still equals
                    // UnselectedDateValue.
                    if (DebridementDate.Value != DebridementDate.UnselectedDateValue)
                    {
                        dictionaryParams.Add("DebridementDate", DebridementDate.Value.ToString());
                    }
                    dictionaryParams.Add("DebridementType", DebridementType.Value);
                    dictionaryParams.Add("WoundMeasurementDate", MeasurementDate.Value.ToString());
                    dictionaryParams.Add("WoundLength", WoundLength.field.Value);
                    dictionaryParams.Add("WoundWidth", WoundWidth.field.Value);
                    dictionaryParams.Add("WoundDepth", WoundDepth.field.Value);
                    dictionaryParams.Add("WoundBrightRedTissue", BeefyWound.Value.ToString());
                    dictionaryParams.Add("WoundDullTissue", DullWound.Value.ToString());
                    dictionaryParams.Add("WoundWhiteTissue", WhiteWound.Value.ToString());
                    dictionaryParams.Add("WoundYellowSlough", YellowWound.Value.ToString());
                    dictionaryParams.Add("WoundBlackEschar", EscharWound.Value.ToString());
                    // The same exact-100 rule applies: the total flag is "1" only for a sum of
                    // exactly 100.
                    dictionaryParams.Add("WoundBedTotal", (BeefyWound.Value + DullWound.Value + WhiteWound.Value + YellowWound.Value + EscharWound.Value) == 100 ? "1" : "0");
                    dictionaryParams.Add("WoundTunnelingPresent", Tunneling.Value ? "1" : "0");
                    // The same rule applies here: only a non-empty depth with a position above
                    // zero is sent.
                    if (!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0)
                    {
                        dictionaryParams.Add("WoundTunnelingLocation1Depth", Tunneling1Depth.field.Value);
                        dictionaryParams.Add("WoundTunnelingLocation1Direction", Tunneling1Position.Value.ToString());
                    }
                    if (!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0)
                    {
                        dictionaryParams.Add("WoundTunnelingLocation2Depth", Tunneling2Depth.field.Value);
                        dictionaryParams.Add("WoundTunnelingLocation2Direction", Tunneling2Position.Value.ToString());
                    }
                    dictionaryParams.Add("WoundUnderminingPresent", Undermining.Value ? "1" : "0");
                    // Same IsUpdated source choice and "0" to "12" mapping as the linked branch.
                    if (Undermining1Position.IsUpdated)
                    {
                        if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position._myfield.field.Value))
                        {
                            if (Undermining1Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", Undermining1Position.FromValue);
                            }
                            dictionaryParams.Add("WoundUnderminingLocation1AreaTo", Undermining1Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation1Depth", Undermining1Depth.field.Value);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position.myfield.Value))
                        {
                            if (Undermining1Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation1AreaFrom", Undermining1Position.FromValue);
                            }
                            dictionaryParams.Add("WoundUnderminingLocation1AreaTo", Undermining1Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation1Depth", Undermining1Depth.field.Value);
                        }
                    }


                    // Location 2 follows the location 1 rules.
                    if (Undermining2Position.IsUpdated)
                    {
                        if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
                        {
                            if (Undermining2Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", Undermining2Position.FromValue);
                            }
                            dictionaryParams.Add("WoundUnderminingLocation2AreaTo", Undermining2Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation2Depth", Undermining2Depth.field.Value);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position.myfield.Value))
                        {
                            if (Undermining2Position.FromValue.Equals("0"))
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", "12");
                            }
                            else
                            {
                                dictionaryParams.Add("WoundUnderminingLocation2AreaFrom", Undermining2Position.FromValue);
                            }
                            dictionaryParams.Add("WoundUnderminingLocation2AreaTo", Undermining2Position.ToValue);
                            dictionaryParams.Add("WoundUnderminingLocation2Depth", Undermining2Depth.field.Value);
                        }
                    }
                                     

                    dictionaryParams.Add("WoundSubcutaneousTissueExposed", ExposedTissue.Value ? "1" : "0");
                    dictionaryParams.Add("WoundMuscleExposed", ExposedMuscle.Value ? "1" : "0");
                    dictionaryParams.Add("WoundTendonExposed", ExposedTendon.Value ? "1" : "0");
                    dictionaryParams.Add("WoundBoneExposed", ExposedBone.Value ? "1" : "0");
                    dictionaryParams.Add("WoundExudateAmount", ExudateAmount.Value);
                    // A hidden appearance picker again sends "1".
                    dictionaryParams.Add("WoundExudateAppearance", ExudateAppearance.IsVisible ? ExudateAppearance.Value : "1");


                    
                    #region // End of Therapy Values

                    // The hold and resume keys follow the linked debridement branch, again without
                    // debridement keys on resume.
                    if (isTherapyOnHold)
                    {
                        dictionaryParams.Add("isVactherapyOnhold", "True");
                        dictionaryParams.Add("HoldDate", MWPHoldDate.Value.ToString());
                        dictionaryParams.Add("HoldReason", MWPHoldReason.Description);

                        #region // Therapy Resumped
                        if (isTherapyResumed)
                        {
                            dictionaryParams.Add("isVactherapyResumed", "True");
                            dictionaryParams.Add("ResumeDate", TherapyResumptionMeasurementDate.Value.ToString());
                            dictionaryParams.Add("resumedWoundLength", TherapyResumptionWoundLength.field.Value);
                            dictionaryParams.Add("resumedWoundWidth", TherapyResumptionWoundWidth.field.Value);
                            dictionaryParams.Add("resumedWoundDepth", TherapyResumptionWoundDepth.field.Value);

                        }
                        else
                        {
                            dictionaryParams.Add("isVactherapyResumed", "False");
                        }
                        #endregion
                    }
                    else
                    {
                        dictionaryParams.Add("isVactherapyOnhold", "False");
                    }

                    #endregion

                    // The comorbidities are joined by getCommaSeparate, as in the linked branch.
                    string comorbidities = getCommaSeparate(ComorbiditiesOptions.Value);
                    dictionaryParams.Add("Comorbidities", comorbidities);
                }

            }

            // The result may be empty. The caller merges it as is.
            return dictionaryParams;

        }

        /// <summary>
        /// Builds the full request and starts the upload. Any exception while building it, such as
        /// a duplicate key, a null control value or a file read failure, shows the creation error
        /// and releases the processing state. The upload outcome itself arrives later through the
        /// commands registered by the Call*DOTNETAPI methods.
        /// </summary>
        private async Task SubmitToDotnet()
        {
            try
            {
                Dictionary<string, string> dictionaryParams = new Dictionary<string, string>();
                // The three sources are merged with Add, so a key present in more than one of them
                // throws ArgumentException and ends in the catch block.
                foreach (KeyValuePair<string, string> kvp in await GetPatientAndWoundInformation())
                {
                    dictionaryParams.Add(kvp.Key, kvp.Value);
                }

                foreach (KeyValuePair<string, string> kvp in await GetCommonWoundFields())
                {
                    dictionaryParams.Add(kvp.Key, kvp.Value);
                }

                // GetContinuousAssessment is synchronous, so its result is merged without await.
                foreach (KeyValuePair<string, string> kvp in GetContinuousAssessment())
                {
                    dictionaryParams.Add(kvp.Key, kvp.Value);
                }

                // Every session picture contributes its ByteArray, in list order.
                List<byte[]> mediaCollection = new List<byte[]>();

                foreach (var media in App.SessionState.Pictures)
                {
                    mediaCollection.Add(media.ByteArray);
                }

                List<byte[]> signature = new List<byte[]>();
                // The signature goes into a one-element list, whatever App.SessionState.Signature
                // holds.
                signature.Add(App.SessionState.Signature);

                // The PDF has to be written before its bytes are read on the next line. With no
                // scanned pages, CreateScannedDocument writes nothing and removes any earlier file
                // with that name.
                CreateScannedDocument();
                byte[] pdffile = Xamarin.Forms.DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().GetBytes(App.SessionState.PDFDOCFileName);

                // The chosen call registers its commands and returns without waiting for the
                // response. Errors inside those commands are therefore not caught by the catch
                // block below.
                if (patientItem != null) //Add wound to linked patient
                {
                    CallLinkedDOTNETAPI(dictionaryParams, mediaCollection, signature, pdffile);
                }
                else //Add wound to non linked patient. Also create patient, as create wound will require a patientID
                {
                    CallNonLinkedDOTNETAPI(dictionaryParams, mediaCollection, signature, pdffile);
                }
            }
            catch (Exception)
            {
                // The wait indicator is dismissed before the alert is shown. IsProcessingOff then
                // re-enables the submit guard used by OnSignatureEvent.
                await WaitDismiss();
                DisplayOKAlert("ErrorMeesageTitle", SolreVexCreateNewWoundError, false);
                IsProcessingOff();
            }
        }

        /// <summary>
        /// Creates a wound, and through the same service call a patient, when no patient is linked.
        /// The outcome is reported through four commands: success, a generic error, an HTTP error
        /// response, and no internet or timeout.
        /// </summary>
        private void CallNonLinkedDOTNETAPI(Dictionary<string, string> dictionaryParams, List<byte[]> mediaCollection, List<byte[]> signature, byte[] pdffile)
        {
            belroRel.WebServices.ProviderServices providerServices = new belroRel.WebServices.ProviderServices();
            
            #region // Success Command
            // On success the page is taken off the navigation stack, the scanned pages are
            // cleared, a thank-you alert is shown, and the overview page is told to refresh.
            Command<beldeLin.Controls.iOnHealingDataEntities.GetSolreVexPatientWoundResponse> successCommand = new Command<beldeLin.Controls.iOnHealingDataEntities.GetSolreVexPatientWoundResponse>(async (apluspatientwound) =>
            {
                await WaitDismiss();

                // This set of statements will shift back to provider overview page from consultation page
                App.SessionState.NavigateAwayParent = NavigateAwayParent;
                // ScanbotSdkFeatureService is only assigned by CreateScannedDocument when scanned
                // pages exist, so the gallery is cleared only in that case.
                if (ScanbotSdkFeatureService != null)
                    ScanbotSdkFeatureService.ClearGallery(App.SessionState.ScannedDocPages);

                // Removes the page just below this one. For example, with a stack A, B, C where C
                // is this page, Count-2 is 1, so B is removed and going back from C lands on A.
                // The stack needs at least two pages.
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

                // A non-empty InfoText is shown after GetReliableText; otherwise the default
                // success text is used.
                string alertmsg = string.IsNullOrEmpty(InfoText) ? SolreVexCreateNewWoundUpdateSuccess : GetReliableText(InfoText);
                DisplayOKAlert("ThankYou", alertmsg, OKText, true);
                IsProcessingOff();

                // On Android, or when any pictures were attached, the overview is told to refresh
                // through MessagingCenter. Otherwise, for example on iOS with no pictures,
                // ShallCallAPI is set for the overview to act on.
                if (Xamarin.Forms.Device.RuntimePlatform == "Android" || App.SessionState.Pictures.Count() != 0)
                {
                    MessagingCenter.Send(this, "SolreVexPatientWoundOverviewPage");
                }
                else
                {
                    SolreVexPatientWoundOverviewPage.ShallCallAPI = true;
                }
            });
            #endregion

            #region // Failure / Error Command
            // This generic failure path shows the same error alert as the catch block in
            // SubmitToDotnet.
            Command errorCommand = new Command(async (o) =>
            {
                await WaitDismiss();
                DisplayOKAlert("ErrorMeesageTitle", SolreVexCreateNewWoundError, false);
                IsProcessingOff();
            });
            #endregion

            #region // ErrorCommand 2
            // The HTTP response is passed to HandleConnectivityError, which decides what the user
            // sees.
            Command<System.Net.Http.HttpResponseMessage> errorCommand2 = new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
            {
                await WaitDismiss();
                await HandleConnectivityError(ionrestResponse);
                IsProcessingOff();
            });
            #endregion

            #region // No Internet / Timeout Command
            // The message text for no connection or a timeout is passed to the same
            // HandleConnectivityError handler.
            Command<string> noInternetCommand = new Command<string>(async (strMessage) =>
            {
                await WaitDismiss();
                await HandleConnectivityError(strMessage);
                IsProcessingOff();
            });
            #endregion

            // pass the list to to the Shared API Layer
            providerServices.CreateSolreVexPatientWound(dictionaryParams, signature, mediaCollection, pdffile, successCommand, errorCommand, errorCommand2, noInternetCommand);
        }

        /// <summary>
        /// Creates a wound for a linked patient. On success it uploads the PDF against the new
        /// assessment, and nothing on this page changes otherwise.
        /// </summary>
        private void CallLinkedDOTNETAPI(Dictionary<string, string> dictionaryParams, List<byte[]> mediaCollection, List<byte[]> signature, byte[] pdffile)
        {
            belroRel.WebServices.ProviderServices providerServices = new belroRel.WebServices.ProviderServices();
            #region // Success Command
            Command<beldeLin.Controls.iOnHealingDataEntities.GetSolreVexPatientWoundResponse> successCommand = new Command<beldeLin.Controls.iOnHealingDataEntities.GetSolreVexPatientWoundResponse>(async (apluspatientwound) =>
            {
                try
                {
                    // The PDF is sent with the patient's RONumber and the AssessmentID of the new
                    // wound. IsProcessingOff runs only if SendPdfToDotnet completes, because an
                    // exception skips to the empty catch and leaves the processing state on.
                    await SendPdfToDotnet(patientItem.RONumber, apluspatientwound.Wound.AssessmentID, "WoundAssessment");
                    IsProcessingOff();
                }
                catch (Exception)
                {
                }
            });
            #endregion

            #region // Failure / Error Command
            // These failure commands return immediately, so on failure this path neither dismisses
            // the wait indicator nor turns processing off.
            Command errorCommand = new Command(async (o) =>
            {
                return;
            });
            #endregion

            #region // ErrorCommand 2
            Command<System.Net.Http.HttpResponseMessage> errorCommand2 = new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) =>
            {
                return;
            });
            #endregion

            #region // No Internet / Timeout Command
            Command<string> noInternetCommand = new Command<string>(async (strMessage) =>
            {
                return;
            });
            #endregion

            // pass the list to to the Shared API Layer
            providerServices.CreateSolreVexPatientWound(dictionaryParams, signature, mediaCollection, pdffile, successCommand, errorCommand, errorCommand2, noInternetCommand);
        }

        /// <summary>
        /// Entry point for submitting. It blocks re-entry while a submission is running, validates
        /// the form, and opens the signature page.
        /// </summary>
        public void OnSignatureEvent(Object sender, EventArgs e)
        {
            // When a submission is already in progress the event is ignored. This prevents two
            // submissions being started from the same form.
            if (IsProcessing) return; //Guard

            IsProcessingOn();
            if (Validate())
            {
                // The processing state stays on after the push, because this method turns it off
                // only when validation fails.
                Navigation.PushAsync(new SignaturePage(App.SessionState.Profile.FullName, ThemeColor) { modalType = beldeLin.Controls.Views.ModalType.BackgroundOverlay }, true);
            }
            else
            {
                DisplayOKAlert("ValidationTitle", "SubmitErrorValidationMessage", false);
                IsProcessingOff();
            }

        }

        /// <summary>
        /// Writes the session's scanned pages to the PDF file named by PDFDOCFileName. If the
        /// scanner service cannot be resolved, nothing is written and any earlier file stays in
        /// place.
        /// </summary>
        void CreateScannedDocument()
        {
            if (App.SessionState.ScannedDocPages.Count == 0)
            {
                Xamarin.Forms.DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
                return;
            }

            // The service is kept in a field so that the non-linked success command can clear the
            // same gallery later.
            ScanbotSdkFeatureService = Xamarin.Forms.DependencyService.Get<beldeLin.Utilities.ScanBot.IScanbotSdkFeatureService>();

            if (ScanbotSdkFeatureService != null)
            {
                // The old file is deleted before SavePDF, so the new PDF is written under the same
                // name.
                Xamarin.Forms.DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
                ScanbotSdkFeatureService.SavePDF(App.SessionState.ScannedDocPages, App.SessionState.PDFDOCFileName);
            }
        }

       
        /// <summary>
        /// Changing the exudate amount clears the appearance value, so an earlier appearance choice
        /// is not sent with a new amount.
        /// </summary>
        public void OnPickerSelectionChanged(Object sender, EventArgs e)
        {
            if ((beldeLin.Controls.TextPickerField)sender == ExudateAmount)
            {
                ExudateAppearance.Value = string.Empty;
            }
        }

        /// <summary>
        /// Resets the fields that depend on a switch every time it changes, in either direction.
        /// The casts assume the sender is a LabeledSwitch; any other sender type throws
        /// InvalidCastException.
        /// </summary>
        public void OnSwitchValueChanged(Object sender, EventArgs e)
        {
            if ((beldeLin.Controls.LabeledSwitch)sender == Debrided)
            {
                // Restoring the UnselectedDateValue sentinel is what makes GetContinuousAssessment
                // leave out DebridementDate.
                DebridementDate.Value = DebridementDate.UnselectedDateValue;
                DebridementType.Value = string.Empty;
            }
            if ((beldeLin.Controls.LabeledSwitch)sender == MWPDebrided)
            {
                // The MWP debridement controls are null-checked before being reset; the unprefixed
                // ones above are not.
                if (MWPDebridementDate != null)
                {
                    MWPDebridementDate.Value = MWPDebridementDate.UnselectedDateValue;
                } 
                if (MWPDebridementType != null)
                {
                    MWPDebridementType.Value = string.Empty;
                }
            }
            if ((beldeLin.Controls.LabeledSwitch)sender == Tunneling)
            {
                // The depths become null and the positions go back to the slider minimum. This
                // keeps a location from passing the depth-and-position test in
                // GetContinuousAssessment until it is filled in again.
                Tunneling1Depth.field.Value = null;
                Tunneling2Depth.field.Value = null;
                Tunneling1Position.Value = (int)Tunneling1Position.myslider.Minimum; //Reset position to 12 o'clock which is 0 because 0 is not a valid selection from the label. Setting to 12 will clear this label.
                Tunneling2Position.Value = (int)Tunneling2Position.myslider.Minimum; //Reset position to 12 o'clock which is 0 because 0 is not a valid selection from the label. Setting to 12 will clear this label.
                Tunneling1Depth.inError = false;
                Tunneling2Depth.inError = false;
                Tunneling1Position.inError = false;
                Tunneling2Position.inError = false;
            }

            if ((beldeLin.Controls.LabeledSwitch)sender == Undermining)
            {
                // For undermining only the depths and error flags are reset; the position values
                // are kept.
                Undermining1Depth.field.Value = null;
                Undermining2Depth.field.Value = null;
                Undermining1Depth.inError = false;
                Undermining2Depth.inError = false;

                Undermining1Position.inError = false;
                Undermining2Position.inError = false;
            }

            if ((beldeLin.Controls.LabeledSwitch)sender == Assessment)
            {
                AssessmentAssesorLicenseType.inTriggerInit = true; // have to do this, because the assignment of FreshMVVM binding when we are hiding at the same time create a crash because of bug. 
                // The assessor fields are shown when the switch is on and hidden when it is off.
                AssessmentAssesorName.IsVisible = Assessment.Value;
                AssessmentAssesorPhone.IsVisible = Assessment.Value;
                AssessmentAssesorFacility.IsVisible = Assessment.Value;
                AssessmentAssesorLicenseType.IsVisible = Assessment.Value;

                // The other-license field follows the switch only when the selected license value
                // is the translated OtherText. In any other case its visibility is left unchanged.
                if (AssessmentAssesorLicenseType.Value == beldeLin.Languages.Internationalization.Translate(OtherText))
                {
                    AssessmentAssesorOtherLicenseField.IsVisible = Assessment.Value;
                }
            }

        }

        /// <summary>
        /// Handles the attach-photo and attach-document labels. Photos are added to
        /// App.SessionState.Pictures and the label counter is updated, while documents are scanned
        /// through DocumentScannerHelper.
        /// </summary>
        async public void CommandLabelClicked(Object sender, EventArgs e)
        {

            if ((beldeLin.Controls.CommandLabel)sender == AttachPhoto)
            {

                // No new photo is taken once the session holds AttachPhoto.MaxCounter pictures or
                // more.
                if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count() >= AttachPhoto.MaxCounter )
                {
                    DisplayOKAlertWithoutTitle(beldeLin.Languages.Internationalization.Translate(WoundPhotoLimitAchievedPopupMsg), ThemeColor);
                }
                else
                {
                    // IsPhotoAdded stays true while the capture is awaited and is reset at the end
                    // of the method.
                    App.SessionState.IsPhotoAdded = true;


                    if (App.SessionState.Pictures == null)
                    {
                        App.SessionState.Pictures = new List<beldeLin.Controls.iOnHealingDataEntities.BasePhoto>();
                    }
                 
                    // SerializeMedia is expected to fill BaseMediaBytes. When it stays null, no
                    // picture is added.
                    await SerializeMedia("PictureCommandConsult.png", "GalleryCommandConsult.png", true);

                    if(BaseMediaBytes != null)
                    {
                        // The captured bytes are passed through IImageResizer with 900 before they
                        // are stored.
                        BaseMediaBytes = Xamarin.Forms.DependencyService.Get<beldeLin.Helpers.ImageResizer.IImageResizer>().ResizeImage(BaseMediaBytes, 900);
                    }
                    
                    

                    if(BaseMediaBytes != null)
                    {
                        // Each stored picture also records its local creation time.
                        App.SessionState.Pictures.Add(new beldeLin.Controls.iOnHealingDataEntities.BasePhoto() { ByteArray = BaseMediaBytes, CreatedOnDATE = DateTime.Now });
                    }

                    if (App.SessionState.Pictures != null)
                    {
                        AttachPhoto.UpdateCounter(App.SessionState.Pictures.Count());
                    }
                }
            }

            if ((beldeLin.Controls.CommandLabel)sender == AttachDocument)
            {
              
                // Scanning stops at 20 session pages; at that point a limit message is shown
                // instead.
                if (App.SessionState.ScannedDocPages.Count >= 20)
                {
                    DisplayOKAlertWithoutTitle(beldeLin.Languages.Internationalization.Translate(ScanLimitPopUpMsg), ThemeColor);
                }
                else
                {
                    DocumentScannerHelper documentScannerHelper = new DocumentScannerHelper(this);
                    await documentScannerHelper.StartScanner();
                }
            }
            // This runs after either branch, and also when the sender is neither label, so the
            // flag is false once the handler finishes.
            App.SessionState.IsPhotoAdded = false;
        }


        /// <summary>
        /// Recomputes the wound-bed total whenever one of the five tissue percentages changes, and
        /// flags it when it goes over 100.
        /// </summary>
        void WoundBedChanged(Object sender, EventArgs e)
        {
            // Clear then Update the Total Wound bed count.
            try
            {
                int woundbedtotal = BeefyWound.Value + DullWound.Value + YellowWound.Value + WhiteWound.Value + EscharWound.Value;
                // The "#####" format shows no digits for zero. For example, 40+35 = 75 displays
                // "75", while a sum of 0 displays an empty field.
                BedAppearanceTotal.field.Value = woundbedtotal.ToString("#####");
                // The error flag is set only above 100. A total under 100 is not flagged here,
                // even though GetContinuousAssessment sends WoundBedTotal "1" only for exactly
                // 100.
                BedAppearanceTotal.inError = woundbedtotal > 100 ? true : false;
            }
            catch { BedAppearanceTotal.field.Value = string.Empty; BedAppearanceTotal.inError = false; }


        }


    }
}
