/*
 * Builds a wound assessment request from the page's form controls and sends it, together with
 * patient, provider, photo and signature data, to ProviderServices. GetMuleContinuousAssessment
 * picks which request fields to fill from waType and the isVacInUse, isTherapyOnHold and
 * isTherapyResumed flags. SubmitLinkedToMule adds data from patientItem and App.SessionState,
 * serializes the request to JSON and passes it to CreateMulePatientWound with one success command
 * and three failure commands. On success it drops the submitted cycle range from the pending list,
 * marks the overview page for refresh and then awaits SubmitToDotnet. SendPdfToDotnet uploads the
 * session PDF and clears the scanned pages whatever the result, and GetPatientAndWoundInformation
 * builds a key/value request from either the form fields or the existing patientItem.
 */
using System;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.FileIO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using System.Net.Http;
using HtmlAgilityPack;
using beldeLin.Languages;
using Newtonsoft.Json;
using System.Threading.Tasks;
using belroRel.WebServices;
using static Xamarin.Forms.Internals.Profile;

namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Branches are tried in order: waType set with no VAC in use; waType equal to the
        /// translated MWPText with VAC in use and not on hold; the same but on hold; then any other
        /// VAC-in-use case, which only fills data for the MWPB, MWPW and MWPF types. When no branch
        /// matches, for example when waType is null and no VAC is in use, only the cycle, notes and
        /// assessor fields after the branches are set. The method never returns null, and every
        /// date is formatted with the translated NumDateCharMonNumYear pattern.
        /// </summary>
        public MuleSubmitAssessmentRequest GetMuleContinuousAssessment()
        {
            MuleSubmitAssessmentRequest assessment = new MuleSubmitAssessmentRequest();
            var woundRequest = new Dictionary<string, string>();

            // Therapy is not in use, so the request carries the discontinue date and reason and
            // isTherapyInuse "N" instead of any VAC or hold fields.
            if (waType != null && !isVacInUse)
            {
                assessment.waTherapyStatus = null;
                assessment.assessType = waType;
                assessment.isTherapyInuse = "N";
                assessment.waTherapyDiscontinueDate = Convert.ToDateTime(DCDateField.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                assessment.waTherapyResonOfDiscontinu = DCReason.Description;
                // The flag is the inverse of the picker. A "Yes" answer (measurements taken) sends
                // "N", and any other answer sends "Y". The comparison is against translated text,
                // so it follows the current UI language.
                assessment.isNoMeasurements = MWPWoundDimensionPicker.Description == Internationalization.Translate(YesText) ? "N" : "Y";
                if (MWPWoundDimensionPicker.Description == Internationalization.Translate(YesText))
                {
                    assessment.waEvaluationDate = Convert.ToDateTime(MWPMeasurementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                    assessment.waWoundLength = Convert.ToDouble(MWPWoundLength.field.Value);
                    assessment.waWoundWidth = Convert.ToDouble(MWPWoundWidth.field.Value);
                    assessment.waWoundDepth = Convert.ToDouble(MWPWoundDepth.field.Value);
                }
                else
                {
                    // When no measurements were taken, the evaluation date falls back to today's
                    // date and length, width and depth keep their defaults.
                    assessment.waEvaluationDate = System.DateTime.Today.ToString(Internationalization.Translate(NumDateCharMonNumYear));
                }
                // Both comorbidity properties receive the same empty list instance. Only the last
                // VAC branch fills comorbidities from the form.
                var comorbidities = new List<string>();

                assessment.comorbidities = comorbidities;
                assessment.OtherComorbidities = comorbidities;
            }
            else if (waType == Internationalization.Translate(MWPText) && isVacInUse && !isTherapyOnHold)
            {
                // This is the in-use, not-on-hold case for MWP. Measurements come from the MWPVAC*
                // controls, not the MWP* ones used in the first branch, and no hold or resumption
                // fields are set.
                assessment.waTherapyStatus = null;
                assessment.assessType = waType;
                assessment.isTherapyInuse = "Y";
                assessment.waEvaluationDate = Convert.ToDateTime(MWPVACMeasurementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                assessment.waWoundLength = Convert.ToDouble(MWPVACWoundLength.field.Value);
                assessment.waWoundWidth = Convert.ToDouble(MWPVACWoundWidth.field.Value);
                assessment.waWoundDepth = Convert.ToDouble(MWPVACWoundDepth.field.Value);
                assessment.isEscharPresent = IsEscharPresent.Description == Internationalization.Translate(YesText) ? "Y" : "N";
                assessment.isVactherapyOnhold = "N";
               
                var comorbidities = new List<string>();

                assessment.comorbidities = comorbidities;
                assessment.OtherComorbidities = comorbidities;
            }
            else if (waType == Internationalization.Translate(MWPText) && isVacInUse && isTherapyOnHold)
            {
                // This is the on-hold case for MWP. It adds the hold date and reason, and sends
                // resumption data only when isTherapyResumed is set.
                assessment.waTherapyStatus = null;
                assessment.assessType = waType;
                assessment.isTherapyInuse = "Y";
                assessment.waEvaluationDate = Convert.ToDateTime(MWPVACMeasurementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                assessment.waWoundLength = Convert.ToDouble(MWPVACWoundLength.field.Value);
                assessment.waWoundWidth = Convert.ToDouble(MWPVACWoundWidth.field.Value);
                assessment.waWoundDepth = Convert.ToDouble(MWPVACWoundDepth.field.Value);
                assessment.isEscharPresent = IsEscharPresent.Description == Internationalization.Translate(YesText) ? "Y" : "N";
                assessment.isVactherapyOnhold = "Y";
                assessment.waTherapyDateOfHold = Convert.ToDateTime(MWPHoldDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                assessment.waTherapyReasonForHold = MWPHoldReason.Description;
                if (isTherapyResumed)
                {
                    assessment.isVactherapyResumed = "Y";
                    assessment.waTherapyResumptionDate = Convert.ToDateTime(TherapyResumptionMeasurementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                    if (isTherapyResumed)
                    {
                        assessment.isVactherapyResumed = "Y";
                        assessment.waTherapyResumptionDate = Convert.ToDateTime(TherapyResumptionMeasurementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                        if(TherapyResumptionWoundLength.field.Value != "")
                        {
                            assessment.resumedWoundLength = Convert.ToDouble(TherapyResumptionWoundLength.field.Value);
                        }
                        if (TherapyResumptionWoundWidth.field.Value != "")
                        {
                            assessment.resumedWoundWidth = Convert.ToDouble(TherapyResumptionWoundWidth.field.Value);
                        }
                        if (TherapyResumptionWoundDepth.field.Value != "")
                        {
                            assessment.resumedWoundDepth = Convert.ToDouble(TherapyResumptionWoundDepth.field.Value);
                        }
                    }
                    // In this branch, debridement data is read from the MWP* controls and only
                    // when therapy was resumed. The date is sent only when it differs from the
                    // control's UnselectedDateValue, while the type description is sent either
                    // way.
                    if (MWPDebrided.Value)
                    {
                        assessment.waDebridementLast10Days = "Y";
                        if (MWPDebridementDate.Value != MWPDebridementDate.UnselectedDateValue)
                        {
                            assessment.waWoundDebriDate = Convert.ToDateTime(MWPDebridementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                        }
                        assessment.waWoundDebriType = MWPDebridementType.Description;
                    }
                }
                else 
                {
                    // When therapy was not resumed, only the "N" flag is set, and no resumption
                    // dates, dimensions or debridement fields are sent.
                    assessment.isVactherapyResumed = "N";
                }
                var comorbidities = new List<string>();

                assessment.comorbidities = comorbidities;
                assessment.OtherComorbidities = comorbidities;
            }
            else if (isVacInUse)
            {
                // Only these three translated types get the full assessment. Any other waType with
                // VAC in use leaves the request with just the shared fields set after this block.
                if (waType == Internationalization.Translate(MWPBText) ||
                    waType == Internationalization.Translate(MWPWText) ||
                    waType == Internationalization.Translate(MWPFText))
                {
                    assessment.waTherapyStatus = null;
                    assessment.assessType = waType;
                    assessment.isTherapyInuse = "Y";
                    // The debridement checkbox becomes "Y"/"N", while waDebriReqrd is always sent
                    // as "N" in this path.
                    assessment.waDebridementLast10Days = Debrided.Value ? "Y" : "N";
                    assessment.waDebriReqrd = "N";
                    if (DebridementDate.Value != DebridementDate.UnselectedDateValue)
                    {
                        assessment.waWoundDebriDate = Convert.ToDateTime(DebridementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                    }
                    assessment.waWoundDebriType = DebridementType.Description;
                    assessment.waEvaluationDate = Convert.ToDateTime(MeasurementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                    assessment.waWoundLength = Convert.ToDouble(WoundLength.field.Value);
                    assessment.waWoundWidth = Convert.ToDouble(WoundWidth.field.Value);
                    assessment.waWoundDepth = Convert.ToDouble(WoundDepth.field.Value);
                    // The wound-appearance values are copied as they are, unlike the neighbouring
                    // checkboxes, which are turned into "Y"/"N" strings.
                    assessment.waBeefyWoundApp = BeefyWound.Value;
                    assessment.waDullWoundApp = DullWound.Value;
                    assessment.waWhiteWoundAPP = WhiteWound.Value;
                    assessment.waYellowWoundAPP = YellowWound.Value;
                    assessment.waEscharWoundAPP = EscharWound.Value;
                    assessment.waTunneling = Tunneling.Value ? "Y" : "N";



                    // Each tunneling entry is sent only when its depth text is non-empty and its
                    // position is above zero. For example, depth "2.5" at position 3 sends length
                    // 2.5 and location 3, while position 0 drops the entry entirely.
                    if (!string.IsNullOrEmpty(Tunneling1Depth.field.Value) && Tunneling1Position.Value > 0)
                    {
                        assessment.waWoundTunLength = Convert.ToDouble(Tunneling1Depth.field.Value);
                        assessment.waWoundTunLocation = Convert.ToInt32(Tunneling1Position.Value.ToString());
                    }

                    if (!string.IsNullOrEmpty(Tunneling2Depth.field.Value) && Tunneling2Position.Value > 0)
                    {
                        assessment.waWoundTun2Length = Convert.ToDouble(Tunneling2Depth.field.Value);
                        assessment.waWoundTun2Location = Convert.ToInt32(Tunneling2Position.Value);
                    }

                    assessment.waUnderMining = Undermining.Value ? "Y" : "N";



                    // When the position control reports IsUpdated, the presence check reads
                    // _myfield.field.Value; otherwise it reads myfield.Value. Either way the
                    // request gets the depth and the From/To values converted to int.
                    if (Undermining1Position.IsUpdated)
                    {
                        if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position._myfield.field.Value))
                        {
                            assessment.waWoundUndmSize = Convert.ToDouble(Undermining1Depth.field.Value);
                            assessment.waWoundUndmFrom = Convert.ToInt32(Undermining1Position.FromValue);
                            assessment.waWoundUndmTo = Convert.ToInt32(Undermining1Position.ToValue);

                            // A FromValue of "0" is sent as 12. For example, From "0" and To "3"
                            // is sent as waWoundUndmFrom 12 and waWoundUndmTo 3. This override
                            // comes after the conversion, so it replaces the 0 just set.
                            if (Undermining1Position.FromValue.Equals("0"))
                            {
                                assessment.waWoundUndmFrom = 12;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(Undermining1Depth.field.Value) && !string.IsNullOrEmpty(Undermining1Position.myfield.Value))
                    {
                        assessment.waWoundUndmSize = Convert.ToDouble(Undermining1Depth.field.Value);
                        assessment.waWoundUndmFrom = Convert.ToInt32(Undermining1Position.FromValue);
                        assessment.waWoundUndmTo = Convert.ToInt32(Undermining1Position.ToValue);

                        if (Undermining1Position.FromValue.Equals("0"))
                        {
                            assessment.waWoundUndmFrom = 12;
                        }
                    }

                    // The second undermining entry follows the same two paths and the same
                    // "0"-to-12 rule, writing to the *2 fields instead.
                    if (Undermining2Position.IsUpdated)
                    {
                        if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position._myfield.field.Value))
                        {
                            assessment.waWoundUndm2Size = Convert.ToDouble(Undermining2Depth.field.Value);
                            assessment.waWoundUndm2_From = Convert.ToInt32(Undermining2Position.FromValue);
                            assessment.waWoundUndm2_To = Convert.ToInt32(Undermining2Position.ToValue);

                            if (Undermining2Position.FromValue.Equals("0"))
                            {
                                assessment.waWoundUndm2_From = 12;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(Undermining2Depth.field.Value) && !string.IsNullOrEmpty(Undermining2Position.myfield.Value))
                    {
                        assessment.waWoundUndm2Size = Convert.ToDouble(Undermining2Depth.field.Value);
                        assessment.waWoundUndm2_From = Convert.ToInt32(Undermining2Position.FromValue);
                        assessment.waWoundUndm2_To = Convert.ToInt32(Undermining2Position.ToValue);

                        if (Undermining2Position.FromValue.Equals("0"))
                        {
                            assessment.waWoundUndm2_From = 12;
                        }
                    }

                    // Each exposed-structure checkbox is sent as "Y" or "N" and is never left
                    // unset in this branch.
                    assessment.waBoneExposed = ExposedBone.Value ? "Y" : "N";
                    assessment.waSubcutaneousTissueExposed = ExposedTissue.Value ? "Y" : "N";
                    assessment.waMuscleExposed = ExposedMuscle.Value ? "Y" : "N";
                    assessment.waTissueExposed = ExposedTendon.Value ? "Y" : "N";


                    assessment.waWoundExudateVolume = ExudateAmount.Description;
                    // Exudate appearance is sent only when its control is visible. A hidden
                    // control sends "1".
                    assessment.waExudateApp = ExudateAppearance.IsVisible ? ExudateAppearance.Description : "1";
                    // Eschar is "Y" only when the picker shows the translated Yes text. Any other
                    // text, including no selection, sends "N".
                    assessment.isEscharPresent = IsEscharPresent.Description == Internationalization.Translate(YesText) ? "Y" : "N";

                    // The hold and resumption logic here matches the MWP on-hold branch, except
                    // that debridement was already set above and does not depend on resumption.
                    if (isTherapyOnHold)
                    {
                        assessment.isVactherapyOnhold = "Y";
                        assessment.waTherapyDateOfHold = Convert.ToDateTime(MWPHoldDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                        assessment.waTherapyReasonForHold = MWPHoldReason.Description;
                        if (isTherapyResumed)
                        {
                            assessment.isVactherapyResumed = "Y";
                            assessment.waTherapyResumptionDate = Convert.ToDateTime(TherapyResumptionMeasurementDate.Value).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                            if (TherapyResumptionWoundLength.field.Value != "")
                            {
                                assessment.resumedWoundLength = Convert.ToDouble(TherapyResumptionWoundLength.field.Value);
                            }
                            if (TherapyResumptionWoundWidth.field.Value != "")
                            {
                                assessment.resumedWoundWidth = Convert.ToDouble(TherapyResumptionWoundWidth.field.Value);
                            }
                            if (TherapyResumptionWoundDepth.field.Value != "")
                            {
                                assessment.resumedWoundDepth = Convert.ToDouble(TherapyResumptionWoundDepth.field.Value);
                            }
                        }
                        else
                        {
                            assessment.isVactherapyResumed = "N";
                        } 
                    }
                    else
                    {
                        assessment.isVactherapyOnhold = "N";
                    }
                    // This is the only branch that copies the selected ComorbiditiesOptions into
                    // comorbidities. OtherComorbidities is sent as a separate empty list.
                    var comorbidities = new List<string>();
                    var otherComorbidities = new List<string>();
                    foreach (var option in ComorbiditiesOptions.Value)
                    {
                        comorbidities.Add(option);
                    }

                    assessment.comorbidities = comorbidities;
                    assessment.OtherComorbidities = otherComorbidities;
                }
            }


            // The cycle range is sent only when both ends are set. SubmitLinkedToMule later parses
            // the same pair to find the pending range to remove after a successful submit.
            if (CycleDateFrom != null && CycleDateTo != null)
            {
                assessment.cycleDateRangeFrom = CycleDateFrom;
                assessment.cycleDateRangeTo = CycleDateTo;
        
            }

            // The optional text fields send an empty string instead of null when left blank, so
            // they still appear in the serialized JSON as "".
            assessment.notes = !String.IsNullOrEmpty(Notes.Value) ? Notes.Value : string.Empty;
            assessment.assessmentPerformByOthers = Assessment.Value ? "Y" : "N";
            assessment.woundAssessorName = !String.IsNullOrEmpty(AssessmentAssesorName.Value) ? AssessmentAssesorName.Value : string.Empty;
            assessment.woundAssessorFacilityName = !String.IsNullOrEmpty(AssessmentAssesorFacility.Value) ? AssessmentAssesorFacility.Value : string.Empty;
            assessment.woundAssessorPhoneNumber = !String.IsNullOrEmpty(AssessmentAssesorPhone.Value) ? AssessmentAssesorPhone.Value : string.Empty;

            if (AssessmentAssesorLicenseType.Value != null)
            {
                // When the selected type equals the translated OtherText, the free-text field is
                // appended after " - ". For example, "Other" with "Nurse aide" sends "Other -
                // Nurse aide". Any other type sends its description alone, and no selection sends
                // "".
                assessment.woundAssessorLicenseTypeJobRole = AssessmentAssesorLicenseType.Description == Internationalization.Translate(OtherText) ? AssessmentAssesorLicenseType.Description + " - " + AssessmentAssesorOtherLicenseField.Value : AssessmentAssesorLicenseType.Description;
            }
            else {
                assessment.woundAssessorLicenseTypeJobRole = string.Empty;
            }
            return assessment;
        }
        /// <summary>
        /// Builds and sends the request and reports every outcome through alerts and
        /// IsProcessingOff; nothing is returned to the caller. An exception before the service
        /// call, including a conversion error from GetMuleContinuousAssessment, lands in the outer
        /// catch, which shows the error alert with the option to dial support.
        /// </summary>
        private async Task SubmitLinkedToMule()
        {
            MuleSubmitAssessmentRequest muleAssessment=null;
            try
            {
                muleAssessment = GetMuleContinuousAssessment();

                if (muleAssessment != null)
                {
                    // The order number is parsed with Convert.ToInt32, so patientItem must be set
                    // and RONumber must be numeric, or the outer catch handles the failure.
                    muleAssessment.ron = Convert.ToInt32(patientItem.RONumber);
                    muleAssessment.waWoundID = SolreVexWoundId;
                    muleAssessment.waPatientFirstName = patientItem.PatientFirstName;
                    muleAssessment.waPatientLastName = patientItem.PatientLastName;
                    muleAssessment.waPatientDob = Convert.ToDateTime(patientItem.PatientDOB).ToString(Internationalization.Translate(NumDateCharMonNumYear));
                    muleAssessment.waProviderName = App.SessionState.Profile.FullName;
                    muleAssessment.waProviderLicenseType = App.SessionState.Profile.LicenseTypeName;
                    // A null facility name is sent as "", while the other profile values are
                    // copied as they are.
                    muleAssessment.waProviderFacilityName = (App.SessionState.LocalSettings.FacilityName) ?? "";
                    muleAssessment.waProviderPhoneNumber = App.SessionState.Profile.PhoneNo;
                    muleAssessment.waProviderEmailId = App.SessionState.Profile.EmailAddress;
                    muleAssessment.orientation = string.Empty;
                    muleAssessment.direction = string.Empty;
                    muleAssessment.waProviderID = App.SessionState.Profile.ProviderID;
                    muleAssessment.waWoundTypeDescription = woundTypeDesc;
                    muleAssessment.waWoundLocationDescription = woundLocationDesc;

                    var req_string = JsonConvert.SerializeObject(muleAssessment);
                }

                // Photo bytes are taken from App.SessionState.Pictures in list order, so the
                // photos in the request keep that order.
                var imageByteArray = new List<byte[]>();
                foreach (BasePhoto px in App.SessionState.Pictures)
                {
                    imageByteArray.Add(px.ByteArray);
                }

                CreateScannedDocument();

                var pdfdoc = DependencyService.Get<IFileIO>().GetBytes(App.SessionState.PDFDOCFileName);

                var woundphotos = new List<WoundPhoto>();

                try
                {
                    
                    // Each photo is Base64-encoded into its own WoundPhoto. woundPhotos is
                    // replaced with a new list, so photos from any earlier value are not kept.
                    foreach (byte[] imageB in imageByteArray)
                    {
                        var photo = new WoundPhoto();
                        var img = Convert.ToBase64String(imageB);
                        photo.photo = img;
                        woundphotos.Add(photo);
                    }
                    muleAssessment.woundPhotos = new List<WoundPhoto>();
                    muleAssessment.woundPhotos.AddRange(woundphotos);
                    // An exception in this block, such as a null signature array, is caught
                    // locally. The request is then still sent, with whatever photo and signature
                    // fields were set before the failure.
                    var signature = Convert.ToBase64String(App.SessionState.Signature);
                    muleAssessment.signature = signature;
                }
                catch (Exception x)
                {
                    string errorMessage = x.Message;
                }

                // Serialization happens after the photos and signature are added, so this JSON
                // string is the one that goes to the service.
                var req_string2 = JsonConvert.SerializeObject(muleAssessment);
                System.Console.WriteLine("request string length " + req_string2.Length);

                var webservice = new ProviderServices();
                // The service receives the JSON and four commands: success, then failure handlers
                // that take an object, an HttpResponseMessage and a string. All three failure
                // handlers show the same alert and turn processing off.
                webservice.CreateMulePatientWound(req_string2, new Command<MuleSubmitAssessmentRequest>(async assessmentRequest =>
                {
                    await this.WaitDismiss();
                    // If InfoText is empty, the default success text is shown. Otherwise the text
                    // comes from GetReliableText(InfoText).
                    string messageUpdate = string.IsNullOrEmpty(InfoText) ? SolreVexCreateNewWoundUpdateSuccess : GetReliableText(InfoText);
                    DisplayOKAlert("ThankYou", messageUpdate, SolreVexCreateNewWoundUpdateSuccessOK);
                    IsProcessingOff();
                    if (CycleDateFrom != null && CycleDateTo != null)
                    {
                        // Cycle dates are parsed as "dd/MMM/yyyy" with the current culture, the one
                        // they were written in. This must match the format of CycleDateFrom and
                        // CycleDateTo, or the comparison below will miss.
                        CultureInfo cultureInfo = CultureInfo.CurrentCulture;
                        DateTime fromDate = DateTime.ParseExact(CycleDateFrom, "dd/MMM/yyyy", cultureInfo);
                        DateTime toDate = DateTime.ParseExact(CycleDateTo, "dd/MMM/yyyy", cultureInfo);
                        // Only wounds whose WoundID equals SolreVexWoundId are searched. Within
                        // such a wound, the last range whose from and to dates match exactly is
                        // the one removed.
                        CycleRange cyclToRemove = null;
                        foreach (WoundData item in App.SessionState.PendingAssessmentsList.Wounds)
                        {
                            if (item.WoundID == SolreVexWoundId)
                            {
                                foreach (CycleRange cycleRange in item.CycleRanges)
                                {
                                    if (cycleRange.FromDate == fromDate && cycleRange.ToDate == toDate)
                                    {
                                        cyclToRemove = cycleRange;
                                    }
                                }
                                item.CycleRanges.Remove(cyclToRemove);
                            }

                        }
                    }

                    // On Android, when photos exist, the overview page is notified through
                    // MessagingCenter. In every other case the static ShallCallAPI flag is set
                    // instead.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        if (App.SessionState.Pictures.Count() != 0)
                        {
                            MessagingCenter.Send<SolreVexCreatePatientWoundPage>(this, "SolreVexPatientWoundOverviewPage");
                        }
                        else
                        {
                            SolreVexPatientWoundOverviewPage.ShallCallAPI = true;
                        }
                    }
                    else
                    {
                        SolreVexPatientWoundOverviewPage.ShallCallAPI = true;
                    }
                   
                    // SubmitToDotnet runs only on the success path, after the alert, the
                    // pending-list update and the refresh signal.
                    await SubmitToDotnet();
                }), new Command(async (object o) => {
                    await this.WaitDismiss();
                    // When the alert returns false, the device opens a tel: URI built from the
                    // translated SupportContactNumber. Processing is turned off either way.
                    if (!await DisplayPositiveNegativeAlert("OOPSErrorHeader".Translate(),
                                                     "OOPSErrorMessage".Translate(),
                                                     OKText,
                                                     "Call PELDERIO"))
                    {
                        Device.OpenUri(new Uri("tel:" + SupportContactNumber.Translate()));
                    }
                    IsProcessingOff();
                }), new Command<HttpResponseMessage>(async (HttpResponseMessage ionrestResponse) => {
                    // HTTP failures get the same alert and dial option as the other failure
                    // commands, and the response content is not read.
                    await this.WaitDismiss();

                    if (!await DisplayPositiveNegativeAlert("OOPSErrorHeader".Translate(),
                                                     "OOPSErrorMessage".Translate(),
                                                     OKText,
                                                     "Call PELDERIO"))
                    {
                        Device.OpenUri(new Uri("tel:" + SupportContactNumber.Translate()));
                    }
                    
                    IsProcessingOff();
                }), new Command<string>(async (string strMessage) => {
                    // The message string passed to this failure command is not shown; the user
                    // sees the generic translated error text.
                    await this.WaitDismiss();

                    if (!await DisplayPositiveNegativeAlert("OOPSErrorHeader".Translate(),
                                                     "OOPSErrorMessage".Translate(),
                                                     OKText,
                                                     "Call PELDERIO"))
                    {
                        Device.OpenUri(new Uri("tel:" + SupportContactNumber.Translate()));
                    }
                    
                    IsProcessingOff();
                }));
            }
            catch (Exception e)
            {
                string ex = e.Message;
                // The exception text is captured but not shown. The user gets the same generic
                // alert and dial option as a service failure.
                await this.WaitDismiss();

                    if (!await DisplayPositiveNegativeAlert("OOPSErrorHeader".Translate(),
                                                     "OOPSErrorMessage".Translate(),
                                                     OKText,
                                                     "Call PELDERIO"))
                {
                    Device.OpenUri(new Uri("tel:" + SupportContactNumber.Translate()));
                }               
                IsProcessingOff();
            }
        }
        /// <summary>
        /// Returns true only when SavePDFFileContent reports success for this session, order
        /// number, order ID and document type. On success, failure or exception alike, the gallery
        /// is cleared through ScanbotSdkFeatureService when that field is set, and ScannedDocPages
        /// is emptied.
        /// </summary>
        public async Task<bool> SendPdfToDotnet(string RONumber, string orderID, string docType)
        {
            bool response = false;
            try
            {
                var webservice = new ProviderServices();
                if (await webservice.SavePDFFileContent(App.SessionState.Session.SessionID, RONumber, orderID, docType))
                {
                    if (ScanbotSdkFeatureService != null)
                    {
                        ScanbotSdkFeatureService.ClearGallery(App.SessionState.ScannedDocPages);
                    }
                    response = true;
                }
                else
                {
                    if (ScanbotSdkFeatureService != null)
                    {
                        ScanbotSdkFeatureService.ClearGallery(App.SessionState.ScannedDocPages);
                    }
                }
                // Pages are cleared after the gallery call, so ClearGallery still receives the
                // full page list before it is emptied.
                if (App.SessionState.ScannedDocPages.Count > 0)
                {
                    App.SessionState.ScannedDocPages.Clear();
                }
            }
            catch (Exception)
            {
                // An exception leaves response false, so callers see the same result as a rejected
                // upload.
                if (ScanbotSdkFeatureService != null)
                {
                    ScanbotSdkFeatureService.ClearGallery(App.SessionState.ScannedDocPages);
                }
                if (App.SessionState.ScannedDocPages.Count > 0)
                {
                    App.SessionState.ScannedDocPages.Clear();
                }
            }

            return response;
        }
        /// <summary>
        /// Builds the request dictionary without any awaited work. Each key is added once per path,
        /// since Dictionary.Add throws on a duplicate key.
        /// </summary>
        public async Task<Dictionary<string, string>> GetPatientAndWoundInformation()
        {
            var request = new Dictionary<string, string>();
            request.Add("EntityGUID", EntityGUID);
            request.Add("key", App.SessionState.Session.SessionID);

            request.Add("PatientID", SolreVexPatientProfileId.ToString());
            // An existing wound sends the same id under three keys, with WoundAge fixed at "1". A
            // new wound omits all four keys.
            if (!IsNewWound)
            {
                request.Add("SolreVexWoundId", SolreVexWoundId.ToString());
                request.Add("WoundID", SolreVexWoundId.ToString());
                request.Add("AssesWoundID", SolreVexWoundId.ToString());
                request.Add("WoundAge", "1");
            }
            request.Add("ProviderName", App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName);
            request.Add("ProviderPhoneNo", App.SessionState.Profile.PhoneNo);
            request.Add("ProviderEmail", (App.SessionState.Profile.EmailAddress) ?? "");
            request.Add("ProviderFacilityName", App.SessionState.LocalSettings.FacilityName ?? "");
            // ProviderLicenseType is always sent as "", unlike the assessment request, which sends
            // the profile's LicenseTypeName.
            request.Add("ProviderLicenseType", "");

            // With no patientItem, the values come from the form. DOB uses the date's default
            // current-culture string, and a missing rental order number and the zip code are both
            // sent as a single space.
            if (patientItem == null)
            {
                request.Add("PatientFirstName", PatientFirstName.Value);
                request.Add("PatientLastName", PatientLastName.Value);
                request.Add("PatientDOB", PatientDateOfBirth.Value.Date.ToString());
                request.Add("PatientRentalOrderNo", RentalOrderNumber.Value ?? " ");
                request.Add("PatientZipCode", " ");
                request.Add("WoundLocation", WoundLocation.Value);
                request.Add("WoundOrientation", WoundLocationOrientation.Value);
                request.Add("WoundDirection", WoundLocationDirection.Value);
                request.Add("WoundType", WoundType.Value);
            }
            else
            {
                // The description is mapped to the lookup value of the first entry, by LookupSort,
                // whose LookupType matches case-insensitively via ToUpper and whose
                // LookupDescription equals woundTypeDesc exactly. If nothing matches, "-1" is
                // sent.
                string woundTypeValue = "-1";
                List<LookupItem> woundTypeList = App.SessionState.Lookups.Lookup
                                                  .Where(item => item.LookupType.ToUpper() == "WOUND_TYPE_THERAPY")
                                                  .OrderBy(x => x.LookupSort).ToList();

                if (woundTypeList.Where(X => X.LookupDescription == woundTypeDesc).Any())
                {
                    woundTypeValue = woundTypeList.Where(X => X.LookupDescription == woundTypeDesc).FirstOrDefault().LookupValue;
                }

                // The wound location uses the same lookup-and-fallback rule against the
                // WOUND_LOCATION_THERAPY entries, so an unmatched woundLocationDesc sends "-1".
                string woundLocationValue = "-1";
                List<LookupItem> woundLocationList = App.SessionState.Lookups.Lookup
                                                  .Where(item => item.LookupType.ToUpper() == "WOUND_LOCATION_THERAPY")
                                                  .OrderBy(x => x.LookupSort).ToList();

                if (woundLocationList.Where(X => X.LookupDescription == woundLocationDesc).Any())
                {
                    woundLocationValue = woundLocationList.Where(X => X.LookupDescription == woundLocationDesc).FirstOrDefault().LookupValue;
                }

                request.Add("WoundLocation", woundLocationValue);
                // For an existing patient, orientation and direction are sent empty, while the
                // new-patient path reads them from the form.
                request.Add("WoundOrientation", "");
                request.Add("WoundDirection", "");
                request.Add("WoundType", woundTypeValue);

                request.Add("PatientFirstName", patientItem.PatientFirstName);
                request.Add("PatientLastName", patientItem.PatientLastName);
                // DOB is passed as the stored string without re-formatting, unlike the assessment
                // request, which converts it with the translated date pattern.
                request.Add("PatientDOB", patientItem.PatientDOB);
                // VACSerialNo is sent only for an existing patient, always empty, and the rental
                // order number comes from patientItem.RONumber.
                request.Add("VACSerialNo", "");
                request.Add("PatientRentalOrderNo", patientItem.RONumber);
                request.Add("PatientZipCode", " ");
            }
            return request;
        }
    }
}
