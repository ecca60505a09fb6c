/*
 * Fills the therapy order page with its defaults and keeps the delivery date, need-by time and
 * start date pickers in step with each other. Populate takes lookup and product lists from session
 * state and loads them into the pickers. It also proposes a delivery slot about 30 hours ahead and
 * copies facility, profile and default physician details into the ReadyCare, transition,
 * requester, delivery and prescriber sections. Populate calls OnDeliveryDateChanged before it
 * picks a time, because that handler rebuilds timeValues, the list the time selection is read
 * from. The remaining handlers switch prescriber labels between required and optional wording, and
 * attach photos or scanned pages with count limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Controls;
using beldeLin.Controls.Helpers;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Helpers.ImageResizer;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using SignaturePad.Forms;
using Xamarin.Forms;

namespace belroRel
{
    public partial class CreateOrderTherapyPage : iOnHEALINGBasePage
    {
        #region Populate Method

        public async void Populate()
        {
            // The five ZIP populating flags are raised before any ZIP field is filled, and this
            // method never clears them.
            PopulatingDeliveryZip = true;
            PopulatingReadyCareZip = true;
            PopulatingRequesterZip = true;
            PopulatingFromTransitionZip = true;
            PopulatingHomeAgencyZip = true;



            #region Retrieve Lookups and Products

            // Each list starts empty, so if session state has no lookups, every picker below gets
            // an empty option set instead of a null.
            List<LookupItem> companyTypeLookups = new List<LookupItem>();
            List<LookupItem> deliverySiteForDDLookups = new List<LookupItem>();
            List<LookupItem> cityLookups = new List<LookupItem>();
            List<LookupItem> durationLookups = new List<LookupItem>();
            List<Product> primaryCareDressings = new List<Product>();
            List<Product> additionalSupplies = new List<Product>();
            List<LookupItem> prescriptionMethodLookups = new List<LookupItem>();
            List<LookupItem> selectedTransitionReasonLookups = new List<LookupItem>();


            // The product lists are filtered inside this check too, so products load only when at
            // least one lookup exists.
            if (App.SessionState.Lookups.Lookup.Count > 0)
            {
                // Type names are compared in upper case, so stored lookup types match whatever
                // their casing, and each lookup group is ordered by LookupSort.
                companyTypeLookups = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "INSURANCE_PROVIDER_TYPE").ToList().OrderBy(x => x.LookupSort).ToList();
                deliverySiteForDDLookups = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "SITE_TYPE").ToList().OrderBy(x => x.LookupSort).ToList();
                cityLookups = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "").ToList().OrderBy(x => x.LookupSort).ToList();
                durationLookups = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "THERAPY_DURATION").ToList().OrderBy(x => x.LookupSort).ToList();
                // Products are split by ProductType "1" and "2" and keep their session order;
                // unlike the lookup groups, they are not sorted.
                primaryCareDressings = App.SessionState.Products.Product.Where(item => item.ProductType.ToUpper() == "1").ToList();
                additionalSupplies = App.SessionState.Products.Product.Where(item => item.ProductType.ToUpper() == "2").ToList();
                prescriptionMethodLookups = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "PRESCRIPTION_METHOD_TYPE_XF_SCANNER").ToList().OrderBy(x => x.LookupSort).ToList();
                selectedTransitionReasonLookups = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "TRANSITION_REASON_TYPE").ToList().OrderBy(x => x.LookupSort).ToList();

            }
        #endregion

            #region Populate Fields

            #region Patient General Information

            InsuranceType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(companyTypeLookups, true));
            DeliverySiteType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(deliverySiteForDDLookups, true));
            DeliveryCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(cityLookups, true));
            PatientCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(cityLookups, true));
            RequesterFacilityCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(cityLookups, true));
            Duration.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(durationLookups, true));

            #endregion

            #region Delivery Information


            // A proposal 30 hours ahead always falls on a later calendar day than today.
            // OnDeliveryDateChanged therefore takes its future-date branch and lists every time
            // value, not only the times still open today.
            DateTime tempDeliveryDate = DateTime.Now.AddHours(30);

            DeliveryDate.Value = tempDeliveryDate;

            // The handler is called directly with null arguments so that timeValues is rebuilt
            // before the selection below reads it.
            OnDeliveryDateChanged(null, null);

            //Populate Time Picker based on DeliveryDate
            try
            {
                // The rounded time is formatted as "h:mm tt" so it can be matched against the
                // Value strings in timeValues, for example 14:30 becomes "2:30 PM".
                var roundedDeliveryTime = RoundToNearestMinutes(tempDeliveryDate);
                String convertedDeliveryTime = roundedDeliveryTime.ToString("h:mm tt");

                // Exactly 9:00 PM and 6:00 AM are matched to their own entries on the proposed
                // date.
                if ((roundedDeliveryTime.Hour == 21 && roundedDeliveryTime.Minute == 00) ||
                    (roundedDeliveryTime.Hour == 6 && roundedDeliveryTime.Minute == 00))
                {
                    DeliveryDate.Value = tempDeliveryDate;
                    // First throws when no entry has this exact text; the catch below then falls
                    // back to the first entry.
                    NeedByTimePicker.Value = timeValues.First(x => x.Value == convertedDeliveryTime).Value;
                }
                else if (roundedDeliveryTime.Hour < 21 && roundedDeliveryTime.Hour >= 6)
                {
                    DeliveryDate.Value = tempDeliveryDate;
                    NeedByTimePicker.Value = timeValues.First(x => x.Value == convertedDeliveryTime).Value;
                }
                else
                {
                    // Times outside that window fall here. Hours up to 5 keep the same date and
                    // take the second entry. Later hours, such as 9:30 PM, move the date one day
                    // forward and also take the second entry.
                    if (roundedDeliveryTime.Hour <= 5)
                    {
                        DeliveryDate.Value = tempDeliveryDate;
                        NeedByTimePicker.Value = timeValues.ElementAt(1).Value;
                    }
                    else
                    {
                        // Only this branch moves DeliveryDate forward, and it does so after
                        // OnDeliveryDateChanged has already run for the earlier date.
                        DeliveryDate.Value = tempDeliveryDate.AddDays(1);
                        NeedByTimePicker.Value = timeValues.ElementAt(1).Value;
                    }
                }
            }
            catch (Exception ex)
            {
                NeedByTimePicker.Value = timeValues.ElementAt(0).Value;
                Console.Write(ex.ToString());
            }

            #endregion
            #region Care

            // Product pickers are built with an extra false flag that the lookup pickers do not
            // pass. The size picker starts hidden.
            PrimaryDressing.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(primaryCareDressings, true,false));
            PrimaryDressingSize.IsVisible = false;
            AdditionalSupplies.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(additionalSupplies, true,false));
            #endregion
            #region Prescription

            // The prescription method uses SetOptions, not SetPickerOptions, with false for both
            // flags.
            PrescriptionMethod.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(prescriptionMethodLookups, false), false);

            #endregion
            #region Delivery Information

            TransitionReason.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(selectedTransitionReasonLookups, true));
            
            // The switch handler is called once for each of the four switches, with that switch as
            // the sender and no event args.
            OnSwitchValueChanged(IsTransition, null);
            OnSwitchValueChanged(IsReadyCare, null);
            OnSwitchValueChanged(IsTransitionAddressDelivery, null);
            OnSwitchValueChanged(IsDeliveryAddressSameAsPatient, null);

            #region ReadyCare

            // Each of the four address sections is filled the same way: facility name and address
            // come from LocalSettings, and contact name and phone come from Profile.
            ReadyCareFacilityName.Value = App.SessionState.LocalSettings.FacilityName;
            ReadyCareContactFirstName.Value = App.SessionState.Profile.FirstName;
            ReadyCareContactLastName.Value = App.SessionState.Profile.LastName;
            ReadyCareRequestorPhoneNumber.Value = App.SessionState.Profile.PhoneNo;
            ReadyCareDeliveryAddress1.Value = App.SessionState.LocalSettings.FacilityAddress1;
            ReadyCareDeliveryAddress2.Value = App.SessionState.LocalSettings.FacilityAddress2;
            ReadyCareDeliveryZipCode.Value = App.SessionState.LocalSettings.FacilityZipCode;
            // The ZIP is flagged as existing and validated before OnZIPChanged runs for that
            // field. The same order is repeated for the transition, requester and delivery ZIPs.
            ReadyCareDeliveryZIPExists = true;
            ReadyCareDeliveryZipCode.Validate(false);
            OnZIPChanged(ReadyCareDeliveryZipCode, null);
            #endregion
            #region Transition

            TransitionFromFacilityName.Value = App.SessionState.LocalSettings.FacilityName;
            TransitionFromContactFirstName.Value = App.SessionState.Profile.FirstName;
            TransitionFromContactLastName.Value = App.SessionState.Profile.LastName;
            TransitionFromContactPhoneNumber.Value = App.SessionState.Profile.PhoneNo;
            TransitionFromFacilityAddress1.Value = App.SessionState.LocalSettings.FacilityAddress1;
            TransitionFromFacilityAddress2.Value = App.SessionState.LocalSettings.FacilityAddress2;
            TransitionFromFacilityZipCode.Value = App.SessionState.LocalSettings.FacilityZipCode;
            TransitionFromFacilityZIPExists = true;
            TransitionFromFacilityZipCode.Validate(false);
            OnZIPChanged(TransitionFromFacilityZipCode, null);
            #endregion

            #region Requester

            RequesterFacilityName.Value = App.SessionState.LocalSettings.FacilityName;
            RequesterContactFirstName.Value = App.SessionState.Profile.FirstName;
            RequesterContactLastName.Value = App.SessionState.Profile.LastName;
            RequestorPhoneNumber.Value = App.SessionState.Profile.PhoneNo;
            RequesterFacilityAddress1.Value = App.SessionState.LocalSettings.FacilityAddress1;
            RequesterFacilityAddress2.Value = App.SessionState.LocalSettings.FacilityAddress2;
            RequesterFacilityZIP.Value = App.SessionState.LocalSettings.FacilityZipCode;
            RequestorFaciltiyZIPExists = true;
            RequesterFacilityZIP.Validate(false);
            OnZIPChanged(RequesterFacilityZIP, null);
            #endregion

            #region Delivery Address

            // The company type is converted to a string to select the site type option. The
            // options were loaded earlier in Populate, so a matching value is already present.
            DeliverySiteType.Value = App.SessionState.Profile.CompanyType.ToString();
            FacilityName.Value = App.SessionState.LocalSettings.FacilityName;
            AttentionToName.Value = App.SessionState.Profile.FullName;
            DeliveryAddress1.Value = App.SessionState.LocalSettings.FacilityAddress1;
            DeliveryAddress2.Value = App.SessionState.LocalSettings.FacilityAddress2;
            DeliveryZipCode.Value = App.SessionState.LocalSettings.FacilityZipCode;
            DeliveryZIPExists = true;
            DeliveryZipCode.Validate(false);
            OnZIPChanged(DeliveryZipCode, null);
            #endregion

            #region Prescribing Therapist

            // The prescriber fields are seeded from the default physician saved in LocalSettings.
            PrescriberFirstName.Value = App.SessionState.LocalSettings.DefaultPhysicianFirstName;
            PrescriberLastName.Value = App.SessionState.LocalSettings.DefaultPhysicianLastName;
            PrescriberNPI.Value = App.SessionState.LocalSettings.DefaultPhysicianNPI;
            PrescriberEmail.Value = App.SessionState.LocalSettings.DefaultPhysicianEmail;

            #endregion
            #endregion
            #endregion

        }

        #endregion

        #region Time Calculator

        //Method to round the time. Rounds to 0 or 30 min.
        public DateTime RoundToNearestMinutes(DateTime input)
        {
            // Only the minute field changes; seconds and smaller parts carry through. Minutes 0–15
            // round down to the hour, for example 10:12 becomes 10:00.
            if (input.Minute >= 0 && input.Minute <= 15)
            {
                return input.AddMinutes(-input.Minute);
            }
            else if (input.Minute >= 16 && input.Minute <= 44)
            {
                if (input.Minute < 30)
                {
                    // Minutes 16–44 move to the half hour in either direction: 10:20 adds 10 and
                    // becomes 10:30, and 10:40 adds -10 and also becomes 10:30.
                    return input.AddMinutes(30 - input.Minute);
                }
                else if (input.Minute > 30)
                {
                    return input.AddMinutes(30 - input.Minute);
                }
                return input;
            }
            else if (input.Minute >= 45 && input.Minute <= 59)
            {
                // Minutes 45–59 go to the next full hour, for example 23:50 becomes 00:00 on the
                // following day.
                return input.AddMinutes(60 - input.Minute);
            }
            else
            {
                return input;
            }
        }

        #endregion

        #region Life Cycle Events

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Theme and picker setup run only while the session has not timed out.
            if (!AppSettings.TimedOut)
            {
                   //Set the colors for the navigation bar and menu.
                SetColorTheme((NavigationPage) App.MasterPage.Detail, IonColors.BarColor, this.ThemeColor);

				if(Device.RuntimePlatform == "Android")
					{
						// On Android the four date and time pickers are marked inTriggerInit each
						// time the page appears.
						DateOfBirth.inTriggerInit = true;
						DeliveryDate.inTriggerInit = true;
						NeedByTimePicker.inTriggerInit = true;
						StartDate.inTriggerInit = true;
					}
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (!AppSettings.TimedOut)
            {

            }
        }

        #endregion

        #region Prescription Events

        public void OnPrescriptionMethodSelectionChanged(object sender, EventArgs e)
        {
            // Only the first selected method is inspected. An empty selection marks the
            // prescription header as not entered.
            if (PrescriptionMethod.Value.Count != 0)
            {
                PrescriptionHeader.inEntered = true;

                switch (PrescriptionMethod.Value[0])
                {
                    // Methods "1" and "2" show the plain prescriber captions and placeholders, and
                    // method "3" shows the optional variants. Any other value leaves the labels as
                    // they are.
                    case "1":
                    case "2":
                        PrescriberFirstName.myEntryField.Placeholder = Internationalization.Translate(CreateOrderTherapyPrescriberFirstName);
                        PrescriberLastName.myEntryField.Placeholder = Internationalization.Translate(CreateOrderTherapyPrescriberLastName);
                        PrescriberNPI.myEntryField.Placeholder = Internationalization.Translate(CreateOrderTherapyPrescriberNPI);

                        PrescriberFirstName.Caption.myLabel.Text = Internationalization.Translate(CreateOrderTherapyPrescriberFirstName);
                        PrescriberLastName.Caption.myLabel.Text = Internationalization.Translate(CreateOrderTherapyPrescriberLastName);
                        PrescriberNPI.Caption.myLabel.Text = Internationalization.Translate(CreateOrderTherapyPrescriberNPI);

                        break;
                    case "3":

                        PrescriberFirstName.myEntryField.Placeholder = Internationalization.Translate(CreateOrderTherapyPrescriberFirstNameOptional);
                        PrescriberLastName.myEntryField.Placeholder = Internationalization.Translate(CreateOrderTherapyPrescriberLastNameOptional);
                        PrescriberNPI.myEntryField.Placeholder = Internationalization.Translate(CreateOrderTherapyPrescriberNPIOptional);

                        PrescriberFirstName.Caption.myLabel.Text = Internationalization.Translate(CreateOrderTherapyPrescriberFirstNameOptional);
                        PrescriberLastName.Caption.myLabel.Text = Internationalization.Translate(CreateOrderTherapyPrescriberLastNameOptional);
                        PrescriberNPI.Caption.myLabel.Text = Internationalization.Translate(CreateOrderTherapyPrescriberNPIOptional);
                        break;
                }

            }
            else
            {
                PrescriptionHeader.inEntered = false;
            }
        }

        public async void CommandLabelClicked(object sender, EventArgs e)
        {
            #region Attach Images.      

            // The handler is shared, and the sender is compared by reference to tell the
            // attach-photo label from the scan label.
            if (sender is CommandLabel cl && cl == this.AttachDocument)
            {
                // The picture list is created on first use so that the count check below has a
                // list to read.
                if(App.SessionState.Pictures == null)
                {
                    App.SessionState.Pictures = new List<BasePhoto>();
                }

                // Once the count reaches the label's MaxCounter, an alert is shown and no media is
                // requested.
                if (App.SessionState.Pictures.Count() >= AttachDocument.MaxCounter)
                {
                    DisplayOKAlertWithoutTitle(Internationalization.Translate(WoundPhotoLimitAchievedPopupMsg), ThemeColor, false);
                    return;
                }             
                

                // SerializeMedia is expected to leave the chosen media in BaseMediaBytes; if it is
                // null afterwards, no photo is added.
                await SerializeMedia("PictureCommandOrder.png", "GalleryCommandOrder.png", true);

                if (BaseMediaBytes != null)
                    BaseMediaBytes = DependencyService.Get<IImageResizer>().ResizeImage(BaseMediaBytes, 900);

                if (BaseMediaBytes != null)
                    App.SessionState.Pictures.Add(new BasePhoto
                    {

                        ByteArray = BaseMediaBytes,
                        CreatedOnDATE = DateTime.Now
                    });

                if (App.SessionState.Pictures != null)
                {
                    // The counter is refreshed, and the error flag cleared, even when no new photo
                    // was added.
                    AttachDocument.UpdateCounter(App.SessionState.Pictures.Count());
                    AttachDocument.inError = false;
                }
            }

            #endregion

            #region Uses the scanner support to scan up to 20 images.

            if (sender is CommandLabel cl1 && cl1 == this.AttachScannedDocument)
            {
                // At 20 scanned pages an alert is shown and the scanner is not started.
                if (App.SessionState.ScannedDocPages.Count >= 20)
                {
                    DisplayOKAlertWithoutTitle(Internationalization.Translate(ScanLimitPopUpMsg), ThemeColor, false);
                    return;
                }             

                var docScanner = new DocumentScannerHelper(this);
                await docScanner.StartScanner();
            }

            #endregion
        }

        public void OnDeliveryDateChanged(object sender, EventArgs e)
        {
            //Reset Start Date Range based on delivery date
            if (StartDate != null)
            {
                // Start dates are limited to the delivery day through ten days after it.
                StartDate.ChangeMinMaxDates(DeliveryDate.Value.AddDays(0).Date, DeliveryDate.Value.AddDays(10).Date);

                // On Android, when DeliveryDate still holds its unselected value, the earliest
                // start date moves one day later.
                if (Device.RuntimePlatform == "Android" && DeliveryDate.Value == DeliveryDate.UnselectedDateValue)
                {
                    StartDate.ChangeMinMaxDates(DeliveryDate.Value.AddDays(1).Date, DeliveryDate.Value.AddDays(10).Date);
                }
            }

            //Populate Time Picker based on DeliveryDate
            try
            {
                // timeValues is replaced on every call. A past date matches neither branch below,
                // so the picker receives an empty list.
                timeValues = new List<PickerOption>();
                if (DeliveryDate.Value.Date == DateTime.Today.Date)
                {
                    // The list for today begins with a blank option.
                    timeValues.Add(new PickerOption { Value = "", Description = "" });

                    // The cutoff is now plus 4 hours minus 1 minute. If that passes midnight, the
                    // cutoff becomes a full day's ticks, and no time of day can beat it.
                    var currentTime = Convert.ToDateTime(DateTime.Now.ToString()).AddHours(4).AddMinutes(-1);
                    // Despite its name, this variable holds ticks, which is the same unit as
                    // tempTimeInSeconds below.
                    var currentTimeInSeconds = currentTime.Date > DateTime.Today ? TimeSpan.TicksPerDay : currentTime.TimeOfDay.Ticks;
                    List<PickerOption> tempTimeValues = new List<PickerOption>();

                    foreach (String time in LookupUtils._timeValues)
                    {
                        if (!string.IsNullOrEmpty(time))
                        {
                            List<int> convertedTime = new List<int>();
                            if (time.Contains(":"))
                            {
                                // Only entries without "30" are parsed, so half-hour slots for
                                // today are built later from the full hours.
                                if (time.Contains(":") && !time.Contains("30"))
                                {
                                    int temp = 0;
                                    // "2:00 PM" splits into "2" and "00 PM". The second part is
                                    // split on the space, and only the numeric pieces are kept,
                                    // giving [2, 0].
                                    foreach (string timeValue in time.Split(':'))
                                    {
                                        if (timeValue.Contains(" "))
                                        {
                                            foreach (string innerTime in timeValue.Split(' '))
                                            {
                                                if (int.TryParse(innerTime, out temp))
                                                {
                                                    convertedTime.Add(Convert.ToInt32(innerTime));
                                                }
                                            }
                                        }
                                        else if (int.TryParse(timeValue, out temp))
                                        {
                                            convertedTime.Add(Convert.ToInt32(timeValue));
                                        }
                                    }
                                    if (time.ToLower().Contains("PM".ToLower()))
                                    {
                                        // A PM hour other than 12 gains 12, so [2, 0] becomes
                                        // 14:00; 12 PM stays 12.
                                        if (convertedTime[0] != 12)
                                        {
                                            convertedTime[0] = convertedTime[0] + 12;

                                        }
                                    }

                                    var tempTime = new TimeSpan(convertedTime[0], convertedTime[1], 0);
                                    var tempTimeInSeconds = tempTime.Ticks;

                                    // A slot is kept only if it is strictly later than the cutoff.
                                    if (currentTimeInSeconds < tempTimeInSeconds)
                                    {
                                        tempTimeValues.Add(new PickerOption { Value = time, Description = time });
                                    }

                                }
                            }
                        }
                    }

                    foreach (PickerOption time in tempTimeValues)
                    {
                        try
                        {
                            // Every kept hour except the last is followed by its half-hour twin,
                            // made by replacing "00" with "30". For example, kept "2:00 PM" and
                            // "3:00 PM" yield "2:00 PM", "2:30 PM", "3:00 PM".
                            if (time.Value == tempTimeValues[tempTimeValues.Count - 1].Value)
                            {
                                timeValues.Add(new PickerOption { Value = time.Value, Description = time.Description });
                            }
                            else
                            {
                                timeValues.Add(new PickerOption { Value = time.Value, Description = time.Description });
                                timeValues.Add(new PickerOption { Value = time.Value.Replace("00", "30"), Description = time.Description.Replace("00", "30") });
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine($"{ex.Message}\n{ex.StackTrace}");
                        }

                    }
                }
                else if (DeliveryDate.Value.Ticks >= DateTime.Now.Ticks)
                {
                    foreach (String time in LookupUtils._timeValues)
                    {
                        timeValues.Add(new PickerOption { Value = time, Description = time });
                    }
                }
                // If an exception is thrown earlier in the try, the picker keeps its previous
                // options while timeValues already holds the partial new list.
                NeedByTimePicker.SetPickerOptions(timeValues);

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"{ex.Message}\n{ex.StackTrace}");
            }
        }

        #endregion
    }
}
