/*
 * Shows one patient profile as a header card (name, date of birth, rental order number and, for
 * status "3", a discharge date) above a list of that patient's wounds, newest assessment first.
 * The constructor builds the controls, lays them out and starts a mark-as-read call. OnAppearing
 * calls Populate. On the first appearance Populate fetches the profile from the web service and
 * replaces the cached copy in App.SessionState.SolreVexPatients. After that it always rebuilds the
 * view from session state. RegisterEvents and UnRegisterEvents attach and detach the list and
 * button handlers as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Styles;
using belroRel.WebServices;
using Xamarin.Forms;
using FreshMvvm;
using beldeLin.Languages;

namespace belroRel
{
    public class SolreVexPatientOverviewPage : iOnHEALINGBasePage
    {
        #region Constants
        private const string SolreVexPatientProfileOverviewTitle                       = "SolreVexPatientProfileOverviewTitle";
        private const string SolreVexPatientProfileOverviewBackTitle                   = "SolreVexPatientProfileOverviewBackTitle";
        private const string SolreVexPatientProfileOverviewPatientHeader               = "SolreVexPatientProfileOverviewPatientHeader";
        private const string SolreVexPatientProfileOverviewDOB                         = "SolreVexPatientProfileOverviewDOB";
        private const string SolreVexPatientProfileOverviewRentalOrderNumber           = "SolreVexPatientProfileOverviewRentalOrderNumber";
        private const string SolreVexPatientProfileOverviewWoundListHeader             = "SolreVexPatientProfileOverviewWoundListHeader";
        private const string SolreVexPatientProfileOverviewLastAssessment              = "SolreVexPatientProfileOverviewLastAssessment";
        private const string SolreVexPatientProfileOverviewAddWound                    = "SolreVexPatientProfileOverviewAddWound";
        private const string SolreVexPatientProfileOverviewDischarged                  = "SolreVexPatientProfileOverviewDischarged";
        #endregion

        #region Control Objects
        EntityInfoHeader PatientHeader;
        Header WoundListHeader;
        CustomListView PatientWounds;    
        Button AddWound;
        #endregion

        /// <summary>
        /// Used as the PatientID key for both App.SessionState.SolreVexPatients and
        /// App.SessionState.PatientInfoList, and sent as a string to the web services.
        /// </summary>
        private int SolreVexPatientProfileId;

        public SolreVexPatientOverviewPage(int solreVexPatientProfileId)
        {
            ThemeColor = IonColors.OutcomesThemeBackgroundColor;

            Title = beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewBackTitle));

            SolreVexPatientProfileId = solreVexPatientProfileId;

            // Starts with the active-patient image and empty content; Populate later fills
            // StrTitle and StrContent and picks the image from the patient status.
            PatientHeader = new EntityInfoHeader(SolreVexPatientProfileOverviewPatientHeader, "MOPatientCell.png", "", false, false)
            {
                ThemeColor = ThemeColor
            };

            WoundListHeader = new Header(SolreVexPatientProfileOverviewWoundListHeader, true, LabelTypeStyle.SubTitle, LabelTypeViewStyle.PrimaryColor);

            PatientWounds = new CustomListView()
            {
                VerticalOptions = LayoutOptions.Fill,
                ThemeColor = ThemeColor
            };
            // Pulling raises Refreshing, which OnRefresh handles once RegisterEvents has run;
            // Populate calls EndRefresh to stop the indicator.
            PatientWounds.IsPullToRefreshEnabled = true;

            PatientWounds.HasUnevenRows = true;
            // Each row is a SolreVexPatientWoundCell bound to a CellItem built in Populate.
            PatientWounds.ItemTemplate = new DataTemplate(typeof(SolreVexPatientWoundCell));

            AddWound = new Button()
            {
                StyleId = SolreVexPatientProfileOverviewAddWound,
                AutomationId = SolreVexPatientProfileOverviewAddWound,
                Text = beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewAddWound),
                Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };

            // Runs on every construction of this page, before the layout is built.
            App.CleanUpSessionMediaAndChatMessages();         

            Setlayout();

            // MarkAsRead is async void, so the constructor returns without waiting for the server
            // call to finish.
            MarkAsRead();
        }
      
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            StackLayout page = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness{ Left = 0, Right = 0, Top = 0, Bottom = 0 },
                Margin = new Thickness{Left = 0, Right = 0, Top = 0, Bottom = 0},
                Children    =   
                {
                    new ContentView { HeightRequest = 10 },
                    new ContentVerticalStartLayout
                    (
                        new List<View>
                        {
                            new ContentFrame
                            (
                                new List<View>
                                {
                                    PatientHeader
                                }
                            ),
                            WoundListHeader,
                            new ContentFrame
                            (
                                new List<View>
                                {
                                    PatientWounds
                                }
                            )
                        }
                    ),
                    new ContentView { HeightRequest = 30 },
                    AddWound,
                    SetiPhoneXFooter()
                }
            };
                                          
            Content = page;
        }

        /// <summary>
        /// The profile id is sent as a string together with the current session id. No result is
        /// read, and the caller cannot catch failures.
        /// </summary>
        public async void MarkAsRead()
        {
            belroRel.WebServices.ProviderServices providerService = new belroRel.WebServices.ProviderServices();

            await providerService.MarkPatientProfileAsRead(App.SessionState.Session.SessionID, SolreVexPatientProfileId.ToString());
        }

        /// <summary>
        /// With withRefresh the profile is first fetched from the server. Either way the header and
        /// list are then rebuilt from session state. WaitDismiss runs inside each callback and
        /// again at the end, so the wait screen is dismissed on every path.
        /// </summary>
        public async void Populate(bool withRefresh = false)
        {
            // Show Wait Screen
            WaitShow("PleaseWait");

            if (withRefresh)
            {
                belroRel.WebServices.ProviderServices providerService = new belroRel.WebServices.ProviderServices();

                // The service reports results through four commands: the profile on success, a
                // plain connection failure, an HTTP response error and a string error message.
                // Only the success path changes session state.
                await providerService.GetSolreVexPatientProfileByID(App.SessionState.Session.SessionID, SolreVexPatientProfileId.ToString(),
                new Command<SolreVexPatient>(async (Patientprofile) =>
                {
                    if (Patientprofile != null)
                    {
                        // Removing every entry with this PatientID before adding the new one
                        // leaves a single copy, so the First lookup below finds the fresh profile.
                        App.SessionState.SolreVexPatients.RemoveAll(x => x.PatientID == Patientprofile.PatientID);
                        App.SessionState.SolreVexPatients.Add(Patientprofile);
                    }

                    await WaitDismiss();
                }),
                new Command(async (o) =>
                {
                    await WaitDismiss();
                    DisplayOKAlert("ConnectionErrorTitle", "ConnectionError");
                }),
                new Command<HttpResponseMessage>(async (ionrestResponse) =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(ionrestResponse);
                }),
                new Command<string>(async (strMessage) =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(strMessage);
                }));
            }
             
            // First throws when either cache has no entry for this id. The empty catch then leaves
            // the header and list unchanged, and the wait screen is still dismissed after it.
            try
            {
                // Get Patient For Subject Id      
                SolreVexPatient m = App.SessionState.SolreVexPatients.First(x => x.PatientID == SolreVexPatientProfileId);
                // The rental order number comes from the separate PatientInfoList entry, not from
                // the profile itself.
                GetPatientInfo u = App.SessionState.PatientInfoList.First(x => x.PatientID == SolreVexPatientProfileId);

                // Set The Patient Information Header
                PatientHeader.StrTitle = m.PatientDisplayName;
                // Both the label text and the date format come from translation keys. The content
                // therefore reads as a DOB line followed by a rental order line, each ending with
                // a newline.
                PatientHeader.StrContent = String.Format(beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewDOB) + ": {0}", m.PatientDOB.ToString(beldeLin.Languages.Internationalization.Translate("DisplayDOBFormat"))) + Environment.NewLine
                    + beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewRentalOrderNumber) + ": " + u.RentalOrderNo + Environment.NewLine;

                // Check To See If The Patient Is Discharged 
                if (m.Status == "3")
                {
                    // DischargedDate is nullable, and reading .Value when it is null throws. The
                    // catch then shows ModifiedOn as the discharge date instead.
                    try
                    {
                       PatientHeader.StrContent += String.Format(beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewDischarged) + ": {0}", m.DischargedDate.Value.ToString(beldeLin.Languages.Internationalization.Translate("CreatedOnDateShortFormat"))) + Environment.NewLine;
                    }
                    catch
                    {
                        PatientHeader.StrContent += String.Format(beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewDischarged) + ": {0}", m.ModifiedOn.ToString(beldeLin.Languages.Internationalization.Translate("CreatedOnDateShortFormat"))) + Environment.NewLine;
                    }
                   
                }

                // Populate The List
                List<CellItem> listItems = new List<CellItem>();

                // Populate The List
                CellItem cellItem = null;
                // Builds one CellItem per wound in the profile. An empty wound list gives an empty
                // ItemsSource.
                foreach (SolreVexPatientWound ct in m.Wounds.Wound)
                {
                    cellItem = new CellItem();
                    cellItem.EntityId = ct.WoundID;
                    cellItem.WoundLocation = ct.WoundLocationName;
                    cellItem.WoundType = ct.WoundTypeName;
                    cellItem.TherapyStatus = ct.TherapyStatus;
                    // LastAssessment is the translated display text. LastAssessmentDate keeps the
                    // raw DateTime so the list can be sorted on it.
                    cellItem.LastAssessment = String.Format(beldeLin.Languages.Internationalization.Translate(SolreVexPatientProfileOverviewLastAssessment) + " {0}", ct.LastAssessment.ToString(beldeLin.Languages.Internationalization.Translate("CreatedOnDateFormat")));
                    cellItem.LastAssessmentDate = ct.LastAssessment;
                    // Both flags depend on the patient's status, not on the wound. Every row of a
                    // status "1" or "2" patient is marked new and open; any other status clears
                    // both.
                    cellItem.NewIndicator = m.Status == "1" || m.Status == "2"; // Inpatient or Active
                    cellItem.OpenIndicator = m.Status == "1" || m.Status == "2"; // Inpatient or Active
                    // Tags each row with its entity type, a fixed string that is the same for
                    // every wound on this page.
                    cellItem.EntityType = "SolreVexPatientWoundEntity";
                    listItems.Add(cellItem);
                }

                // Order By Date
                var records = listItems.OrderByDescending(i => i.LastAssessmentDate);

                // Remove The List Seperator On iOS
                if (Device.OS == TargetPlatform.iOS)
                {
                    PatientWounds.SeparatorVisibility = SeparatorVisibility.None;
                }
                PatientWounds.ItemsSource = records;
                PatientWounds.EndRefresh();

                // Status "1" or "2" keeps the active image. Any other value, such as "3" for a
                // discharged patient, switches to the off image.
                PatientHeader.EntityImageSource = m.Status == "1" || m.Status == "2" ? "MOPatientCell.png" : "SolreVexPatientOff.png";
            }
            catch (Exception)
            {

            }

            await WaitDismiss();
        }

        void OnRefresh(object sender, EventArgs e)
        {
            // Calls Populate without refresh, so a pull-to-refresh redraws from cached session
            // data and does not call the server.
            Populate();
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises ItemSelected again with a null item. This
            // early return ends that second call.
            if (e.SelectedItem == null)
                return;

            // Clear The Selection
            ((ListView)sender).SelectedItem = null;
        }

        void OnAddWound(object sender, EventArgs e)
        {
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // When the session has timed out nothing is populated and Appeared stays unchanged.
            // The next appearance that is not timed out still does the first-time server refresh.
            if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
            {
                // Casts MasterPage.Detail to NavigationPage to set the bar and theme colours. This
                // assumes the page is hosted in a navigation stack.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

                // Appeared is false only on the first run, so only that run fetches from the
                // server. Every later appearance uses the cached profile.
                Populate(!Appeared);
                Appeared = true;
            }
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();

            // Each control is null-checked before wiring. UnRegisterEvents mirrors this set so the
            // handlers can be removed symmetrically.
            if (PatientHeader != null)
            {
                PatientHeader.RegisterEvents();
            }

            if (PatientWounds != null)
            {
                PatientWounds.Refreshing += OnRefresh;
                PatientWounds.ItemSelected += OnItemSelected;
            }

            if (AddWound != null)
            {
                AddWound.Clicked += OnAddWound;
            }
        }

        public override void UnRegisterEvents()
        {
            // Removes exactly the handlers RegisterEvents added. Without it, a second
            // RegisterEvents would attach OnRefresh and OnItemSelected twice.
            base.UnRegisterEvents();    

            if (PatientHeader != null)
            {
                PatientHeader.UnRegisterEvents();
            }

            if (PatientWounds != null)
            {
                PatientWounds.Refreshing -= OnRefresh;
                PatientWounds.ItemSelected -= OnItemSelected;
            }

            if (AddWound != null)
            {
                AddWound.Clicked -= OnAddWound;
            }
        }


        /// <summary>
        /// Row model bound by SolreVexPatientWoundCell; ToString gives the wound location.
        /// </summary>
        private class CellItem
        {
            public string EntityType { get; set; }
            /// <summary>
            /// Shown in the row and also returned by ToString.
            /// </summary>
            public string WoundLocation { get; set; }
            public string WoundType { get; set; }
            /// <summary>
            /// Translated label plus the assessment date formatted with the CreatedOnDateFormat
            /// key. It is for display only, and sorting uses LastAssessmentDate.
            /// </summary>
            public string LastAssessment { get; set; }
            public string TherapyStatus { get; set; }
            /// <summary>
            /// Holds the WoundID of the source wound.
            /// </summary>
            public int EntityId{ get; set; }
            public DateTime LastAssessmentDate { get; set; }
            /// <summary>
            /// Set from the patient's status, with the same value as OpenIndicator.
            /// </summary>
            public bool NewIndicator { get; set; }
            public bool OpenIndicator { get; set; }

            public override string ToString()
            {
                return this.WoundLocation;
            }
        }
    }

}
