/*
 * Shows the wounds and assessment status for one patient order and opens a wound's overview when a
 * row is tapped. When the page appears, Populate awaits GetClinicalInfoByRON and then
 * GetWoundCycleInfo. The clinical reply is stored in clinicalInfoMuleResponse and, if usable,
 * getWoundList fetches the assessment reply. Wounds from the clinical slots that the assessment
 * reply lacks are merged into it, and BindJSonTOUI turns the result into list cells. BindJSonTOUI
 * also fills listWound and CompleteAssessmentList, and the tap handler reads both, together with
 * WoundTypeCode from the cycle request or a fallback.
 */
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using beldeLin.Controls;
using beldeLin.Controls.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppId;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using Xamarin.Forms;
using AppId = beldeLin.Utilities.AppId;

namespace belroRel.Views
{
    public class ManageWoundAssessmentsPage : iOnHEALINGBasePage
    {
        #region Constants

        /// <summary>
        /// Literal page title set in the constructor; unlike most constants below it is shown as
        /// is, not passed to Internationalization.Translate.
        /// </summary>
        private const string WoundsListTitle = "Manage Wound Assessments";
        private const string WoundListBackTitle = " ";
        private const string PatientsListHeader = "PatientsListHeader";
        private const string PatientsListTherapy = "PatientsListTherapy";
        private const string PatientOrderTherapyInfo = "PatientOrderTherapyInfo";
        private const string PatientListSupplies = "PatientListSupplies";
        private const string SolreVexHomeDeletePopUpHeader = "SolreVexHomeDeletePopUpHeader";
        private const string SolreVexHomeDeletePopUpMessage = "SolreVexHomeDeletePopUpMessage";
        private const string SolreVexHomeUnknownErrorHeader = "SolreVexHomeUnknownErrorHeader";
        private const string SolreVexHomeUnknownErrorMessage = "SolreVexHomeUnknownErrorMessage";
        /// <summary>
        /// Literal caption for the section header placed above the wound list.
        /// </summary>
        private const string WoundListHeader = "WOUND LIST";
        private const string NewWoundPatientHeader = "NewWoundPatientHeader";
        private const string PatientListDeletePopUpHeader = "SolreVexHomeDeletePopUpHeader";
        private const string PatientListDeletePopUpMessage = "SolreVexHomeDeletePopUpMessage";
        private const string PatientListUnknownErrorHeader = "SolreVexHomeUnknownErrorHeader";
        private const string PatientListUnknownErrorMessage = "SolreVexHomeUnknownErrorMessage";
        private const string PatientListPatientDOB = "SolreVexHomePatientDOB";
        private const string PatientListPatientDischarged = "SolreVexHomePatientDischarged";
        private const string ErrorMessageNoOrdersTitle = "ErrorMessageNoOrdersTitle";
        private const string OrderSearchStandAloneErrorMsg = "OrderSearchStandAloneErrorMsg";
        private const string OrderSearchNonSOLVALIAErrorMsg = "OrderSearchNonSOLVALIAErrorMsg";
        private const string ErrorMessageNoOrdersMsg = "ErrorMessageNoOrdersMsg";
        private const string ErrorMessageCallForStatusTitle = "OrderSearchPopupErrorMsgTitle";
        private const string FindPatientButtonText = "FIND A PATIENT";
        private const string PatientDateOfBirth = "OrderTherapyOverviewDateOfBirth";
        private const string PatientStatus = "SolreVexDischargePatientDischargeHeader";
        private const string PatientRONumber = "PatientRONumber";
        /// <summary>
        /// Help text shown in WoundLabelHeader above the list; its height on phones is set per
        /// platform in the constructor because this text is long.
        /// </summary>
        private const string AssessmentHeader =
            "Tap a wound below to view information about a wound undergoing a V.A.C.® Therapy. You can add a new wound assessment for a wound below from Wound Overview page.";
        private const string PopupPatientMultipleFoundCallSOLVALIABtnText = "PopupPatientMultipleFoundCallSOLVALIABtnText";

        private const string PatientPageOrderCancelledPopupHeader = "ORDER CANCELLED";
        /// <summary>
        /// Used as the positive button text of the error alert raised when merging or binding the
        /// wound reply fails in getWoundList.
        /// </summary>
        private const string PatientPageOrderCancelledOKBtnText = "OK";
        private const string PatientPageOrderCancelledCallSOLVALIABtnText = "CALL SOLVALIA";
        private const string PatientPageOrderCancelledSuggestionText =
            "This order has been cancelled. Please contact SOLVALIA for questions.\n\nTo remove this patient from your list swipe left on their name and click []Remove";
        private const string PatientPageNoROAssignHeaderText = "PLEASE CALL SOLVALIA";
        private const string PatientPageNoROAssignSuggestionText =
            "To place a supply order for this patient please call SOLVALIA and one of our customer service representatives will assist you.";

        /// <summary>
        /// Translation key for the label before the patient's date of birth in the patient header
        /// text.
        /// </summary>
        private const string PatientManageDOB = "DOB";
        /// <summary>
        /// Translation key whose translated text becomes WoundTypeCode when neither the cycle
        /// request nor any assessment supplies a type.
        /// </summary>
        private const string MWPFText = "MWPFText";
        /// <summary>
        /// Translation key for the date format used in each cell's "Assessed on" text.
        /// </summary>
        private const string WoundAssessmentsListDateFormat = "WoundAssessmentsListDateFormat";
        /// <summary>
        /// Translation key for the phone number dialed through a tel: URI from the error alert in
        /// getWoundList.
        /// </summary>
        private const string SupportContactNumber = "SupportContactNumber";

        #endregion Constants

        #region Members

        /// <summary>
        /// Header filled in SetPhoneLayout with the patient name and four lines: DOB, RO number,
        /// status and creation date.
        /// </summary>
        private EntityInfoHeader PatientHeader;
        private Header WoundsHeader;
        private beldeLin.Controls.InfoHeader WoundLabelHeader;

        /// <summary>
        /// Wound list; each item is a CellItemWound drawn by WoundCell, and a tap opens that
        /// wound's overview page.
        /// </summary>
        private SfListView _MyWoundsList;
        private bool shallPopTwice;
        /// <summary>
        /// Hidden view handed the number of wound cells each time BindJSonTOUI runs.
        /// </summary>
        FiresTodayWidgetUpdate FireTodaysWidgetUpdate;
        private int itemIndex = -1;
        private int OpenEntityIdAfter = 0;
        private string OpenEntityIdAfterType;
        private Xamarin.Forms.Button AddClinicalDocuments;
        private ObservableCollection<PatientItem> sortedItems;
        /// <summary>
        /// Patient passed to the constructor; its RONumber and PatientDOB feed every service
        /// request on this page.
        /// </summary>
        private GetPatientInfo patientItem;
        /// <summary>
        /// Wounds from the last bind; the tap handler looks up the tapped wound here by id.
        /// </summary>
        private List<GetWound> listWound;
        /// <summary>
        /// Every assessment of every bound wound, grouped by wound in list order and sorted newest
        /// first within each wound; RetrieveWoundTypeCode scans it.
        /// </summary>
        private List<GetAssessment> CompleteAssessmentList;
        /// <summary>
        /// Wound whose cell was tapped last; null when no wound in listWound matches the tapped id.
        /// </summary>
        GetWound assessments = null;
        /// <summary>
        /// Clinical reply stored by GetClinicalInfoByRON just before getWoundList runs, which reads
        /// its wound slots.
        /// </summary>
        private ClinicalInfoResponse clinicalInfoMuleResponse;
        /// <summary>
        /// Assessment reply being built up; CheckForAnyNewWound appends placeholder wounds to its
        /// Wound list before binding.
        /// </summary>
        private GetWoundAssessmentMuleResponse getWoundAssessmentMuleResponse;
        /// <summary>
        /// Wound type code passed to the overview page, taken from the first wound cycle reply
        /// entry or filled by RetrieveWoundTypeCode.
        /// </summary>
        private string WoundTypeCode;
        /// <summary>
        /// Copy of the session's pending wound list, filled only for patients flagged as pending;
        /// empty otherwise, and passed on to the overview page.
        /// </summary>
        private List<WoundData> PendingAssessments;

        #endregion Members

        /// <summary>
        /// Plain row model with string fields; ToString returns Description so that text is what
        /// shows when the item is rendered as text.
        /// </summary>
        class CellItem
        {
            public String EntityType { get; set; }
            public String InitiatedBy { get; set; }
            public String Description { get; set; }
            public String FacilityName { get; set; }
            public String CreatedOn { get; set; }
            public String EntityId { get; set; }
            public String StatusName { get; set; }

            public override string ToString()
            {
                return this.Description;
            }
        }
        /// <summary>
        /// Builds the page for one patient; shallPopTwice is stored as given, and the layout is
        /// built last so every header, the list and the widget view already exist.
        /// </summary>
        public ManageWoundAssessmentsPage(GetPatientInfo _patientItem, bool _shallPopTwice = false)
        {
            this.ThemeColor = IonColors.OutcomesThemeBackgroundColor;

            Title = WoundsListTitle;
            NavigationPage.SetBackButtonTitle(this, WoundListBackTitle);
            patientItem = _patientItem;
            shallPopTwice = _shallPopTwice;

            PendingAssessments = new List<WoundData>();
            // The flag is compared with the string "1"; any other value, including null, leaves
            // PendingAssessments empty.
            if (_patientItem.isAssessmentPending == "1" )
            {
                foreach (WoundData wd in App.SessionState.PendingAssessmentsList.Wounds)
                {
                    PendingAssessments.Add(wd);
                }
            }

            PatientHeader = new EntityInfoHeader(NewWoundPatientHeader, "SolreVexPatientInvertedCellOff.png", " ", isMainImageToLeft: true, isClosedOrder: false) { ThemeColor = ThemeColor };
            PatientHeader.Padding = new Thickness(0, 0, 10, 0);
            WoundLabelHeader = new beldeLin.Controls.InfoHeader(AssessmentHeader, "InformationHelp.png") { BackgroundColor = IonColors.OutcomesThemeBackgroundColor };
            // Tablets use a fixed 110 height; phones get 310 on Android, 550 on iOS when the model
            // string contains the PhonePlus value (compared case-insensitively) and 300 otherwise,
            // to fit the long help text.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                WoundLabelHeader.HeightRequest = 110;
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                    WoundLabelHeader.HeightRequest = 310;
                else if (Device.RuntimePlatform == "iOS" && AppSettings.PhoneExtModel.ToUpper().Contains(AppId.StringEnum.GetStringValue(AppId.PhoneModels.PhonePlus).ToUpper()))
                {
                    WoundLabelHeader.HeightRequest = 550;
                }
                else
                    WoundLabelHeader.HeightRequest = 300;
            }
            WoundsHeader = new Header(WoundListHeader, true, LabelTypeStyle.GreenLabel, LabelTypeViewStyle.Plain);
            // Rows are 90 high and a swipe must travel 90 before it counts; header and footer add
            // 10 each.
            _MyWoundsList = new SfListView()
            {
                ItemSize = 90,
                HeaderSize = 10,
                FooterSize = 10,
                SwipeThreshold = 90,
            };
            _MyWoundsList.MinimumHeightRequest = 250;
            _MyWoundsList.AllowSwiping = true;
            // Multiple selection is enabled, so the tap handler clears SelectedItem itself after
            // each tap.
            _MyWoundsList.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
            _MyWoundsList.ItemSpacing = 1;
            _MyWoundsList.HorizontalOptions = LayoutOptions.FillAndExpand;
            _MyWoundsList.VerticalOptions = LayoutOptions.FillAndExpand;
            _MyWoundsList.ItemTemplate = new DataTemplate(typeof(WoundCell));
            // The widget view stays hidden; its shared settings, controller and badge key values
            // are passed as they stand.
            FireTodaysWidgetUpdate = new FiresTodayWidgetUpdate() 
            { 
                IsVisible = false, 
                SharedSettings = "group.com.solvalia.ontrack.mobile.provider.ios",
                WidgetController = "com.solvalia.ontrack.mobile.provider.ios.today", 
                BadgeKey = beldeLin.WidgetShortcutSettings.AppSettingsWidgetAppShortcuts.SharedKeys.Orders
            };
            Setlayout();

        }


        /// <summary>
        /// Builds the phone layout and writes the patient header text from patientItem.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // This grid receives the patient header in a frame, but only stackContains becomes the
            // page Content.
            Grid _MyGrid = new HomePairButtonsGrid();
            _MyGrid.Children.Add(new ContentFrame(new List<View>()
            {
                PatientHeader
            })
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0,10,10,0),
            });

            // Vertical stack, top to bottom: a 10-high spacer, the patient header, the help
            // header, the "WOUND LIST" header and the wound list.
            StackLayout items = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
            };
            items.VerticalOptions = LayoutOptions.FillAndExpand;
            items.Children.Add(new ContentView
            {
                HeightRequest = 10,
            });
            items.Children.Add(new ContentFrame(new List<View>()
            {
                PatientHeader
            })
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10,0,10,10),
            });
            items.Children.Add(new ContentFrame(new List<View>()
            {
                WoundLabelHeader
            })
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            items.Children.Add(WoundsHeader);
            items.Children.Add(new ContentFrame(new List<View>()
            {
                _MyWoundsList,
            }));

            // Outer stack that places the hidden widget view below the main items stack.
            StackLayout stackContains = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
            };
            stackContains.VerticalOptions = LayoutOptions.FillAndExpand;
            stackContains.Children.Add(items);
            stackContains.Children.Add(FireTodaysWidgetUpdate);
            Content = stackContains;

            PatientHeader.StrTitle = patientItem.PatientDisplayName;
            // PatientDOB is parsed with Convert.ToDateTime and formatted with the translated
            // DisplayDOBFormat; a null or empty DOB gives an empty first line rather than a label
            // with no value.
            string DOB = !string.IsNullOrEmpty(patientItem.PatientDOB) ? string.Format(Internationalization.Translate(PatientManageDOB) + ": {0}", Convert.ToDateTime(patientItem.PatientDOB).ToString(Internationalization.Translate("DisplayDOBFormat"))) : "";
            // RO and status lines use fixed English labels, unlike the DOB and creation lines,
            // which use translated text.
            string RONumber = string.Format("{0} {1}", "RO#", patientItem.RONumber);
            string status = string.Format("{0}: {1}", "STATUS", patientItem.OrderStatus);
            // A missing creation date shows "---"; otherwise the date is reformatted with the
            // translated order list date format.
            string OrderCreatedOn = !string.IsNullOrEmpty(patientItem.OrderCreationDate) ? string.Format(Internationalization.Translate("CreatedOn") + " {0}", Convert.ToDateTime(patientItem.OrderCreationDate).ToString(Internationalization.Translate("CreatedOnOrderListDateFormat"))) : "---";
            // The four lines are joined with Environment.NewLine, so an empty DOB still leaves a
            // blank first line.
            PatientHeader.StrContent = DOB + Environment.NewLine + RONumber + Environment.NewLine + status + Environment.NewLine + OrderCreatedOn;
        }

        /// <summary>
        /// Reloads the wounds each time the page appears and then reapplies the theme colors when
        /// the session has not timed out.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On Android, returning with a photo added or scanned pages pending skips both the
            // reload and the theme update.
            if ((Device.RuntimePlatform == Device.Android && App.SessionState.IsPhotoAdded) || (Device.RuntimePlatform == Device.Android && App.SessionState.ScannedDocPages.Count > 0))
                return;

            // Populate is async void and not awaited here, so the checks below run while its
            // requests are still in flight.
            Populate();

            if (Device.RuntimePlatform == Device.Android)
            {
                try
                {
                    // On Android the theme is applied only when this page is on top of the
                    // navigation stack, found by comparing the type name; any exception from the
                    // stack lookup is ignored.
                    if (Navigation.NavigationStack[Navigation.NavigationStack.Count - 1].ToString() != "belroRel.Views.ManageWoundAssessmentsPage")
                    {
                        return;
                    }
                }
                catch (Exception ex) { }
            }
            // Task.Delay(300).Wait() blocks the calling thread for 300 ms on Android after setting
            // the colors.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
                if (Device.RuntimePlatform == Device.Android)
                    Task.Delay(300).Wait();
            }

        }
        /// <summary>
        /// On Android, leaving the page sends the "PatientOverViewPage" message from this page type
        /// to any subscribers.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var IsTimedOut = AppSettings.TimedOut;
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Send<ManageWoundAssessmentsPage>(this, "PatientOverViewPage");
            }
        }
        /// <summary>
        /// Shows the wait indicator, awaits the clinical info load and then the wound cycle load,
        /// and hides the indicator at the end.
        /// </summary>
        public async void Populate()
        {
            WaitShow("PleaseWait");
            await GetClinicalInfoByRON();
            await GetWoundCycleInfo();
            await WaitDismiss();
        }
        /// <summary>
        /// Requests the wound assessments for the patient's RONumber, merges in clinical wounds and
        /// binds the list; every path ends by hiding the wait indicator, and the method returns
        /// true whatever happens.
        /// </summary>
        async Task<bool> getWoundList()
        {
            WaitShow("PleaseWait");
            try
            {
                ProviderServices providerService = new ProviderServices();
                await providerService.getWoundAssessmentsInfo(patientItem.RONumber,
                    new Command<GetWoundAssessmentMuleResponse>(async (GetWoundAssessmentMuleResponse assessmentResponse) =>
                 {
                     // A missing Wound list is replaced by an empty one, so CheckForAnyNewWound
                     // can add to it and BindJSonTOUI can loop over it.
                     getWoundAssessmentMuleResponse = assessmentResponse;
                     if (getWoundAssessmentMuleResponse.Wound == null)
                     {
                         getWoundAssessmentMuleResponse.Wound = new List<GetWound>();
                     }

                     try
                     {
                         // Slots are checked in a chain: slot n is read only when slots 1 to n-1
                         // exist and are non-empty, and only entry 0 of each is used. If
                         // wound3data is null, slots 4 to 10 are never read even if they hold
                         // data.
                         if (clinicalInfoMuleResponse.ClinicalInformation.wound1data != null && clinicalInfoMuleResponse.ClinicalInformation.wound1data.Count > 0)
                         {
                             Wounddata wound1data = clinicalInfoMuleResponse.ClinicalInformation.wound1data[0];
                             CheckForAnyNewWound(wound1data);

                             if (clinicalInfoMuleResponse.ClinicalInformation.wound2data != null && clinicalInfoMuleResponse.ClinicalInformation.wound2data.Count > 0)
                             {
                                 Wounddata wound2data = clinicalInfoMuleResponse.ClinicalInformation.wound2data[0];
                                 CheckForAnyNewWound(wound2data);

                                 if (clinicalInfoMuleResponse.ClinicalInformation.wound3data != null && clinicalInfoMuleResponse.ClinicalInformation.wound3data.Count > 0)
                                 {
                                     Wounddata wound3data = clinicalInfoMuleResponse.ClinicalInformation.wound3data[0];
                                     CheckForAnyNewWound(wound3data);

                                     if (clinicalInfoMuleResponse.ClinicalInformation.wound4data != null && clinicalInfoMuleResponse.ClinicalInformation.wound4data.Count > 0)
                                     {
                                         Wounddata wound4data = clinicalInfoMuleResponse.ClinicalInformation.wound4data[0];
                                         CheckForAnyNewWound(wound4data);

                                         if (clinicalInfoMuleResponse.ClinicalInformation.wound5data != null && clinicalInfoMuleResponse.ClinicalInformation.wound5data.Count > 0)
                                         {
                                             Wounddata wound5data = clinicalInfoMuleResponse.ClinicalInformation.wound5data[0];
                                             CheckForAnyNewWound(wound5data);

                                             if (clinicalInfoMuleResponse.ClinicalInformation.wound6data != null && clinicalInfoMuleResponse.ClinicalInformation.wound6data.Count > 0)
                                             {
                                                 Wounddata wound6data = clinicalInfoMuleResponse.ClinicalInformation.wound6data[0];
                                                 CheckForAnyNewWound(wound6data);

                                                 if (clinicalInfoMuleResponse.ClinicalInformation.wound7data != null && clinicalInfoMuleResponse.ClinicalInformation.wound7data.Count > 0)
                                                 {
                                                     Wounddata wound7data = clinicalInfoMuleResponse.ClinicalInformation.wound7data[0];
                                                     CheckForAnyNewWound(wound7data);

                                                     if (clinicalInfoMuleResponse.ClinicalInformation.wound8data != null && clinicalInfoMuleResponse.ClinicalInformation.wound8data.Count > 0)
                                                     {
                                                         Wounddata wound8data = clinicalInfoMuleResponse.ClinicalInformation.wound8data[0];
                                                         CheckForAnyNewWound(wound8data);

                                                         if (clinicalInfoMuleResponse.ClinicalInformation.wound9data != null && clinicalInfoMuleResponse.ClinicalInformation.wound9data.Count > 0)
                                                         {
                                                             Wounddata wound9data = clinicalInfoMuleResponse.ClinicalInformation.wound9data[0];
                                                             CheckForAnyNewWound(wound9data);

                                                             if (clinicalInfoMuleResponse.ClinicalInformation.wound10data != null && clinicalInfoMuleResponse.ClinicalInformation.wound10data.Count > 0)
                                                             {
                                                                 Wounddata wound10data = clinicalInfoMuleResponse.ClinicalInformation.wound10data[0];
                                                                 CheckForAnyNewWound(wound10data);
                                                             }
                                                         }
                                                     }
                                                 }
                                             }
                                         }
                                     }
                                 }
                             }
                         }
                         // Binds the assessment reply after any clinical wounds missing from it
                         // have been added.
                         BindJSonTOUI(getWoundAssessmentMuleResponse);
                     }
                     catch (Exception ex)
                     {
                         await WaitDismiss();
                         if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                          Internationalization.Translate("OOPSErrorMessage"), PatientPageOrderCancelledOKBtnText, "Call PELDERIO"))
                         {
                             Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                         }
                         IsProcessingOff();
                     }
                 }),
                    new Command(async (o) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                    }),
                    new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                    }),
                    new Command<string>(async (string strMessage) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                    })
                    );
            }
            catch (Exception ex)
            {
                await WaitDismiss();
                string catchErrorMessage = ex.Message + "\n" + ex.StackTrace;
                IsProcessingOff();
            }

            // Runs after the request has been awaited, whichever callback fired, so the indicator
            // is hidden and processing cleared a second time.
            await WaitDismiss();
            IsProcessingOff();
            return true;
        }

        /// <summary>
        /// Adds one clinical wound to the assessment reply as a wound with no assessments when its
        /// id matches none of the reply's wounds. The isNewWound flag is true when a match was
        /// found, and then nothing is added. Example: reply ids 11 and 12 with clinical id 12 gives
        /// countCheck 1 and no change; clinical id 13 gives countCheck 0, and a wound with id 13
        /// and its location and type is appended.
        /// </summary>
        private void CheckForAnyNewWound(Wounddata woundData)
        {
            bool isNewWound = true;
            // Ids of zero or less are ignored and nothing is added.
            if (woundData.WOUNDID <= 0)
                return;

            if (getWoundAssessmentMuleResponse.Wound != null)
            {
                int countCheck = 0;
                foreach (GetWound gw in getWoundAssessmentMuleResponse.Wound)
                {
                    if (woundData != null)
                    {
                        // With WOUND_NOT_AVAILABLE set, no match is ever counted, so in this
                        // branch countCheck stays 0 and the wound is appended.
                        if (string.IsNullOrEmpty(woundData.WOUND_NOT_AVAILABLE))
                        {
                            if (gw.waWoundID != null && woundData.WOUNDID !=0)
                            {
                                if (woundData.WOUNDID == gw.waWoundID)
                                {
                                    countCheck++;
                                }
                            }
                        }
                    }
                }

                if (countCheck > 0)
                {
                    isNewWound = true;
                }
                else
                {
                    isNewWound = false;
                }

                if (!isNewWound)
                {
                    GetWound wnd = new GetWound();
                    wnd.waWoundID = woundData.WOUNDID;
                    wnd.waWoundLocationDescription = woundData.WOUNDLOCATION;
                    wnd.waWoundTypeDescription = woundData.WOUNDTYPE;
                    wnd.assessments = new List<GetAssessment>();
                    getWoundAssessmentMuleResponse.Wound.Add(wnd);
                }
            }
            else
            {
                if (woundData != null)
                    if (string.IsNullOrEmpty(woundData.WOUND_NOT_AVAILABLE))
                    {
                        GetWound wnd = new GetWound();
                        wnd.waWoundID = woundData.WOUNDID;
                        wnd.waWoundLocationDescription = woundData.WOUNDLOCATION;
                        wnd.waWoundTypeDescription = woundData.WOUNDTYPE;
                        wnd.assessments = new List<GetAssessment>();
                        getWoundAssessmentMuleResponse.Wound.Add(wnd);
                    }
            }
        }

        /// <summary>
        /// Turns each wound of the reply into a CellItemWound, rebuilds CompleteAssessmentList and
        /// sets the list source; exceptions are caught, so a failure leaves the previous items in
        /// place.
        /// </summary>
        void BindJSonTOUI(GetWoundAssessmentMuleResponse response)
        {
            List<CellItemWound> mewoundList = new List<CellItemWound>();
            CompleteAssessmentList = new List<GetAssessment>();

            try
            {
                listWound = response.Wound;

                foreach (GetWound wound in response.Wound)
                {
                    CellItemWound cell = new CellItemWound();
                    cell.EntityId = wound.waWoundID.ToString();
                    cell.WoundName = wound.waWoundLocationDescription;
                    cell.WoundType = wound.waWoundTypeDescription;


                    // waEvaluationDate is a string, so this sorts by text comparison of the stored
                    // values, and entry 0 is taken as the latest assessment.
                    List<GetAssessment> lstassessment = wound.assessments.OrderByDescending(i => i.waEvaluationDate).ToList();
                    CompleteAssessmentList.AddRange(lstassessment);
                    // Wounds with no assessments keep the cell's default AssessedOn; an empty date
                    // on the newest entry gives "AssessedOn : --".
                    if (wound.assessments.Count > 0)
                    {
                        string assessedOn = lstassessment[0].waEvaluationDate;
                        // The date string is parsed with Convert.ToDateTime and reformatted with
                        // the translated format, giving "Assessed on " followed by the formatted
                        // date.
                        cell.AssessedOn = !string.IsNullOrEmpty(assessedOn) ? string.Format("Assessed on {0}", Convert.ToDateTime(assessedOn).ToString(Internationalization.Translate(WoundAssessmentsListDateFormat))) : "AssessedOn : --";
                    }

                    // A cell is marked due when a session pending wound has the same id and at
                    // least one cycle range; several matches set the same flag.
                    if (App.SessionState.PendingAssessmentsList != null)
                    {
                        foreach (WoundData wd in App.SessionState.PendingAssessmentsList.Wounds)
                        {
                            if (wd.WoundID == wound.waWoundID && wd.CycleRanges.Count > 0)
                            {
                                cell.IsAssessmentDue = true;
                            }
                        }
                    }

                    mewoundList.Add(cell);
                }
                // The widget view gets the cell count even when it is zero.
                FireTodaysWidgetUpdate.Update(mewoundList.Count);
                try
                {
                    // With no cells an alert is shown and ItemsSource is not replaced, so rows
                    // from an earlier bind stay visible.
                    if (mewoundList.Count == 0)
                    {
                        DisplayOKAlertWithoutTitle("No wound information is available at this time",
                                                ThemeColor, false);
                    }
                    else
                    {
                        _MyWoundsList.ItemsSource = mewoundList;
                    }
                }
                catch (Exception ex)
                {
                    string catchErrorMessage = ex.Message + "\n" + ex.StackTrace;
                }
            }
            catch (Exception ex)
            {
                string catchErrorMessage = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Requests clinical information by RONumber and, when it holds usable clinical or
        /// first-slot wound data, stores it and loads the wound list; always returns true.
        /// </summary>
        public async Task<bool> GetClinicalInfoByRON()
        {
            WaitShow("PleaseWait");
            try
            {
                ProviderServices providerService = new ProviderServices();
                ClinicalInfoRequest clinicalInfoRequest = new ClinicalInfoRequest
                {
                    ron = patientItem.RONumber
                };

                await providerService.GetClinicalInformationByRONumber(clinicalInfoRequest,
                    new Command<ClinicalInfoResponse>(async (ClinicalInfoResponse clinicalInfoResponseObject) =>
                {
                    try
                    {
                        if (clinicalInfoResponseObject != null)
                        {
                            bool isValidClinicalData = false;
                            // Clinical data counts as valid when its not-available field is empty
                            // or holds any text other than the exact marker "CLINICAL INFO NOT
                            // AVAILABLE".
                            if (!string.IsNullOrEmpty(clinicalInfoResponseObject.ClinicalInformation.clinicalData[0].CLINICAL_INFO_NOT_AVAILABLE))
                            {
                                if (!clinicalInfoResponseObject.ClinicalInformation.clinicalData[0].CLINICAL_INFO_NOT_AVAILABLE.Equals("CLINICAL INFO NOT AVAILABLE"))
                                {
                                    isValidClinicalData = true;
                                }
                            }
                            else
                            {
                                isValidClinicalData = true;
                            }

                            bool isValidWoundData = false;
                            // The same test on wound slot 1 with the marker "WOUND NOT AVAILABLE";
                            // only slot 1 decides here, while the others are read in getWoundList.
                            if (!string.IsNullOrEmpty(clinicalInfoResponseObject.ClinicalInformation.wound1data[0].WOUND_NOT_AVAILABLE))
                            {
                                if (!clinicalInfoResponseObject.ClinicalInformation.wound1data[0].WOUND_NOT_AVAILABLE.Equals("WOUND NOT AVAILABLE"))
                                {
                                    isValidWoundData = true;
                                }
                            }
                            else
                            {
                                isValidWoundData = true;
                            }

                            // Only when both tests fail does the page show the no-information
                            // alert and stop; one valid part is enough to continue.
                            if (isValidClinicalData == false && isValidWoundData == false)
                            {
                                await WaitDismiss();
                                DisplayOKAlertWithoutTitle("No wound information is available at this time",
                                                    ThemeColor, false);
                                return;
                            }

                            // Must be stored before getWoundList runs, since the merge step reads
                            // the wound slots from this field.
                            clinicalInfoMuleResponse = clinicalInfoResponseObject;

                            await getWoundList();
                        }
                        else
                        {
                            await WaitDismiss();
                            DisplayOKAlertWithoutTitle("No wound information is available at this time",
                                                    ThemeColor, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        await WaitDismiss();
                        await Task.Delay(100);
                        IsProcessingOff();
                    }
                }),
                    new Command(async (o) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                    }),
                    new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                    }),
                    new Command<string>(async (string strMessage) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                    })
                    );
            }
            catch (Exception ex)
            {
                await WaitDismiss();
                IsProcessingOff();
                await Task.Delay(100);
            }

            return true;
        }

        /// <summary>
        /// Requests wound cycle information by RONumber and DOB and keeps the first entry's code as
        /// WoundTypeCode; always returns true.
        /// </summary>
        public async Task<bool> GetWoundCycleInfo()
        {
            WaitShow("PleaseWait");
            try
            {
                ProviderServices providerService = new ProviderServices();
                // Only the part of PatientDOB before the first space is parsed, with the current
                // culture, and it is rewritten as dd-MMM-yyyy with invariant month names. A null
                // DOB throws here and lands in the outer catch, leaving WoundTypeCode unchanged.
                DateTime dobD = Convert.ToDateTime(patientItem.PatientDOB.Split(' ')[0]);
                String orderFormatCreateOn = dobD.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                WoundCycleInfoRequest woundCycleInfoRequest = new WoundCycleInfoRequest
                {
                    ron = patientItem.RONumber,
                    dob = orderFormatCreateOn
                };

                await providerService.GetWoundCycleInformation(woundCycleInfoRequest,
                    new Command<List<WoundCycleInfoResponse>>(async (List<WoundCycleInfoResponse> woundInfoResponseObject) =>
                    {
                        try
                        {
                            if (woundInfoResponseObject != null && woundInfoResponseObject.Count > 0)
                            {
                                // Only the first entry's code is kept; an empty or null reply
                                // leaves WoundTypeCode as it was, for RetrieveWoundTypeCode to
                                // fill on tap.
                                WoundTypeCode = woundInfoResponseObject[0].code;
                            }
                            else
                            {
                                await WaitDismiss();
                            }
                        }
                        catch (Exception ex)
                        {
                            await WaitDismiss();
                            await Task.Delay(100);
                            IsProcessingOff();
                        }
                    }),
                    new Command(async (o) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                    }),
                    new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                    }),
                    new Command<string>(async (string strMessage) =>
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                    })
                    );
            }
            catch (Exception ex)
            {
                await WaitDismiss();
                IsProcessingOff();
                await Task.Delay(100);
            }

            // Hides the wait indicator after the request is awaited, whichever callback ran.
            await WaitDismiss();
            return true;
        }

        /// <summary>
        /// Hooks the list tap and, on Android only, reloads the wounds whenever the wound overview
        /// page sends the "ManageWoundAssessmentsPage" message.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (_MyWoundsList != null)
                _MyWoundsList.ItemTapped += _MyWounds_ItemSelected;

            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Subscribe<SolreVexPatientWoundOverviewPage>(this, "ManageWoundAssessmentsPage", (sender) =>
                {
                    Populate();
                });
            }
        }

        /// <summary>
        /// Removes the same tap handler and Android subscription that RegisterEvents added.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (_MyWoundsList != null)
                _MyWoundsList.ItemTapped -= _MyWounds_ItemSelected;

            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Unsubscribe<SolreVexPatientWoundOverviewPage>(this, "ManageWoundAssessmentsPage");
            }
        }

        /// <summary>
        /// Opens the wound overview for the tapped cell, passing the patient, wound id, cell texts,
        /// the matching wound with its assessments, the pending list and the type code.
        /// </summary>
        private void _MyWounds_ItemSelected(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData == null)
                return;

            CellItemWound item = (CellItemWound)e.ItemData;
            // The wound is matched by comparing its id as a string with the cell's EntityId; no
            // match leaves assessments null, and that null is passed on.
            assessments = listWound.Where(x => x.waWoundID.ToString() == item.EntityId).FirstOrDefault();
            string woundName = item.WoundName;
            string woundType = item.WoundType;
            string assessedOn = item.AssessedOn;

            (sender as SfListView).SelectedItem = null;
            // A missing code is filled from the bound assessments before navigating, so the
            // overview page receives a code whenever one can be found.
            if (WoundTypeCode == null || string.IsNullOrEmpty(WoundTypeCode))
            {
                RetrieveWoundTypeCode();
            }

            // EntityId was built from waWoundID, so Convert.ToInt32 turns it back into the id; the
            // push is not awaited.
            Navigation.PushAsync(new SolreVexPatientWoundOverviewPage(patientItem, Convert.ToInt32(item.EntityId)
                , woundName, woundType, assessedOn, assessments, PendingAssessments
                , WoundTypeCode, true));
        }

        /// <summary>
        /// Sets WoundTypeCode to the first non-null assessType in CompleteAssessmentList, which is
        /// in wound order with the newest assessment first in each wound. It falls back to the
        /// translated MWPFText when none is found, and leaves an existing code untouched.
        /// </summary>
        private void RetrieveWoundTypeCode()
        {
            if (string.IsNullOrEmpty(WoundTypeCode))
            {
                foreach (GetAssessment ga in CompleteAssessmentList)
                {
                    if (ga.assessType != null)
                    {
                        WoundTypeCode = ga.assessType;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(WoundTypeCode))
                {
                    WoundTypeCode = Internationalization.Translate(MWPFText);
                }
            }
        }

        /// <summary>
        /// Reloads the clinical info and, through it, the wound list; the wound cycle code is not
        /// requested again.
        /// </summary>
        private async void OnRefresh(object sender, EventArgs e)
        {
            await GetClinicalInfoByRON();
        }
    }


}
