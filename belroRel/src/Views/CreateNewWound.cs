/*
 * Screen where a wound's therapy status is picked before its assessment form is opened. SetUI
 * builds every control and then calls Setlayout and Populate in that order. Populate fills the
 * horizontal picker with four status options and writes the patient and wound summary into the
 * header. Picking a tile routes through OnCreate, which maps the tile's key onto
 * TheraphyStatusSelected. OnStartAssessment then forwards that key to
 * SolreVexCreatePatientWoundPage. RegisterEvents and UnRegisterEvents attach and detach the same
 * handlers in matching pairs.
 */
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace belroRel.Views
{
        /// <summary>
        /// Page where the clinician picks a therapy status for a wound and then opens the
        /// assessment form; the chosen status travels to SolreVexCreatePatientWoundPage as a string
        /// key.
        /// </summary>
        public class SolreVexCreatePatientWoundTheraphySelectionPage : iOnHEALINGBasePage
        {
        /// <summary>
        /// Two-way bindable flag; the changing callback pushes the incoming value back through the
        /// IsNewWound setter.
        /// </summary>
        public static BindableProperty IsNewWoundProperty = BindableProperty.Create<SolreVexCreatePatientWoundTheraphySelectionPage, bool>(p => p.IsNewWound, false, BindingMode.TwoWay, propertyChanging: (bindable, oldvalue, newvalue) =>
        {
            ((SolreVexCreatePatientWoundTheraphySelectionPage)bindable).IsNewWound = newvalue;
        });


        /// <summary>
        /// Most constants here are Internationalization.Translate keys rather than display text;
        /// CreateNewWoundNewTitle is the exception and is assigned to Title untranslated.
        /// </summary>
        const string SolreVexCreateNewWoundNewTitle = "SolreVexCreateNewWoundNewTitle";
        const string CreateNewWoundNewTitle = "Wound Assessment";
        const string SolreVexCreateNewWoundTitle = "SolreVexCreateNewWoundTitle";
        const string SolreVexCreateNewWoundBackTitle = "SolreVexCreateNewWoundBackTitle";
        const string SolreVexCreateNewWoundInfoHeader = "SolreVexCreateNewWoundInfoHeader";

        const string SolreVexPatientProfileOverviewDOB = "SolreVexPatientProfileOverviewDOB";
        const string SolreVexPatientProfileOverviewRentalOrderNumber = "SolreVexPatientProfileOverviewRentalOrderNumber";

        const string SolreVexCreateNewWoundPatientHeader = "SolreVexCreateNewWoundPatientHeader";
        const string SolreVexCreateNewWoundPatientAge = "SolreVexCreateNewWoundPatientAge";
        const string SolreVexCreateNewWoundPatientGender = "SolreVexCreateNewWoundPatientGender";

        const string SolreVexCreateNewWoundWoundHeader = "SolreVexCreateNewWoundWoundHeader";
        const string SolreVexCreateNewWoundWoundType = "SolreVexCreateNewWoundWoundType";
        const string SolreVexCreateNewWoundLocation = "SolreVexCreateNewWoundLocation";

        const string SolreVexCreateAssessmentWoundType = "SolreVexCreateAssessmentWoundType";
        const string SolreVexCreateAssessmentLocation = "SolreVexCreateAssessmentLocation";
        const string AssessmentsTherapyHeader = "AssessmentsTherapyHeader";
        const string AssessmentsContinue= "AssessmentsContinue";
        const string AssessmentsContinueInfo = "AssessmentsContinueInfo";
        const string AssessmentsHold= "AssessmentsHold";
        const string AssessmentsHoldInfo = "AssessmentsHoldInfo";
        const string AssessmentsResume= "AssessmentsResume";
        const string AssessmentsResumeInfo = "AssessmentsResumeInfo";
        const string AssessmentsDiscontinue = "AssessmentsDiscontinue";
        const string AssessmentsDiscontinueInfo = "AssessmentsDiscontinueInfo";

        const string SolreVexPatientProfileOverviewStartAssessment = "SolreVexPatientProfileOverviewStartAssessment";
        const string WoundAssessmentsListDateFormat = "WoundAssessmentsListDateFormat";
        /// <summary>
        /// Passed to Translate as the key itself, so the English sentence is both the lookup key
        /// and the visible header text.
        /// </summary>
        const string StartAssessementLabelHeaderText = "Select purpose for wound assessment.";

        const string PatientOverViewDOB = "DOB";
        /// <summary>
        /// Status key sent on to the assessment page. "0" means nothing has been picked yet, and
        /// OnStartAssessment treats it the same as "1".
        /// </summary>
        string TheraphyStatusSelected = "0";


        EntityInfoHeader PatientHeader;
        BoxView headerSpacingBox;
        InfoHeader WoundLabelHeader;
        Header TherapyHeader;

        /// <summary>
        /// Picker whose selection index lines up with TherapyStatusOptionsList, so the two must
        /// stay in the same order.
        /// </summary>
        ImageHorizontalScroller TherapyStatusOption;

        HomePagesButton ContinueButton;
        HomePagesButton HoldButton;
        HomePagesButton ResumeButton;
        HomePagesButton DiscontinueButton;

        Button StartAssessment;

        int SolreVexPatientProfileId = 0;
        int SolreVexWoundId = 0;

        /// <summary>
        /// Order defines the index-to-key map used by OnCreate: index 0 is "1", 1 is "4", 2 is "2"
        /// and 3 is "3".
        /// </summary>
        List<beldeLin.Controls.iOnHealingDataEntities.ScrollingOption> TherapyStatusOptionsList;
        bool Populating;
        beldeLin.Controls.iOnHealingDataEntities.SolreVexPatientWound PatientWound;

        public bool IsNewWound
        {
            get { return (bool)GetValue(IsNewWoundProperty); }
            set
            {
                // Returning early on an equal value stops a repeated SetValue and a redundant
                // IsNewWound change notification.
                if (IsNewWound == value) return;
                SetValue(IsNewWoundProperty, value);
                OnPropertyChanged("IsNewWound");
            }
        }

        /// <summary>
        /// The profile id is not used here: SetUI always resets SolreVexPatientProfileId to 0. With no
        /// patient item, Populate hides the patient header.
        /// </summary>
        public SolreVexCreatePatientWoundTheraphySelectionPage(int solreVexPatientProfileId, int solreVexWoundId = 0, bool _NavigateAwayParent = false)
        {
            SetUI(null, null, solreVexWoundId, _NavigateAwayParent);

        }

        public SolreVexCreatePatientWoundTheraphySelectionPage(beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo _patientItem, beldeLin.Controls.iOnHealingDataEntities.GetWound _assessments, bool _NavigateAwayParent = false)
        {
            // Zero is kept when no wound is given, which SetUI reads as a new wound.
            int woundId = 0;
            if (_assessments != null)
            {
                woundId = System.Convert.ToInt32(_assessments.waWoundID);
            }
            SetUI(_patientItem, _assessments, woundId, _NavigateAwayParent);
        }

        beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo patientItem;
        beldeLin.Controls.iOnHealingDataEntities.GetWound assessments;
        /// <summary>
        /// Resets all page state and rebuilds every control, so calling it again replaces the
        /// earlier controls rather than updating them. A wound id of 0 sets IsNewWound to true.
        /// </summary>
        public void SetUI(beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo _patientItem, beldeLin.Controls.iOnHealingDataEntities.GetWound _assessments, int solreVexWoundId = 0, bool _NavigateAwayParent = false)
        {
            NavigateAwayParent = _NavigateAwayParent;
            SolreVexPatientProfileId = 0;
            assessments = _assessments;
            SolreVexWoundId = solreVexWoundId;
            IsNewWound = SolreVexWoundId == 0;
            ThemeColor = IonColors.OutcomesThemeBackgroundColor;
            Title = CreateNewWoundNewTitle;
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SolreVexCreateNewWoundBackTitle));

            patientItem = _patientItem;
            PatientHeader = new EntityInfoHeader(SolreVexCreateNewWoundPatientHeader, "SolreVexPatientInvertedCellOff.png", "", true, false) { ThemeColor = ThemeColor };
            PatientHeader.Padding = new Thickness(0, 0, 10, 0);

            // Binding the spacer's visibility to PatientHeader.IsVisible means it disappears along
            // with the header when Populate hides it.
            headerSpacingBox = new BoxView() { HeightRequest = 10, BindingContext = PatientHeader, Color = Color.Transparent };
            headerSpacingBox.SetBinding(BoxView.IsVisibleProperty, new Binding("IsVisible"));

            var headerLabel = new Xamarin.Forms.FormattedString();
            headerLabel.Spans.Add(new Xamarin.Forms.Span() { Text = Internationalization.Translate(StartAssessementLabelHeaderText), TextColor = Color.FromHex("#696C6D") });
            WoundLabelHeader = new InfoHeader(headerLabel, "info.png");

            TherapyHeader = new Header(AssessmentsTherapyHeader, true, LabelTypeStyle.PatientFormitemDescriptionLabel, LabelTypeViewStyle.PatientFormitemDescriptionLabelStyle);
            // Each tile is 87 * 2 = 174 wide and 110 high.
            TherapyStatusOption = new ImageHorizontalScroller(new Size(87 * 2, 110), true);

            // These four buttons each set TheraphyStatusSelected directly through their click
            // handlers in RegisterEvents, giving the same key as the matching picker tile.
            ContinueButton = new HomePagesButton(AssessmentsContinue, "ManageOutcomesContinue.png", Internationalization.Translate(AssessmentsContinue), Internationalization.Translate(AssessmentsContinueInfo), HomePageButtonLabelTypeStyle.PatientListLabel, HomePageButtonInfoLabelTypeStyle.PatientListLabel, ThemeColor, 113, 113)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            HoldButton = new HomePagesButton(AssessmentsHold, "ManageOutcomesHold.png", Internationalization.Translate(AssessmentsHold), Internationalization.Translate(AssessmentsHoldInfo), HomePageButtonLabelTypeStyle.PatientListLabel, HomePageButtonInfoLabelTypeStyle.PatientListLabel, ThemeColor, 113, 113)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            ResumeButton = new HomePagesButton(AssessmentsResume, "ManageOutcomesResume.png", Internationalization.Translate(AssessmentsResume), Internationalization.Translate(AssessmentsResumeInfo), HomePageButtonLabelTypeStyle.PatientListLabel, HomePageButtonInfoLabelTypeStyle.PatientListLabel, ThemeColor, 113, 113)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            DiscontinueButton = new HomePagesButton(AssessmentsDiscontinue, "ManageOutcomesDiscontinue.png", Internationalization.Translate(AssessmentsDiscontinue), Internationalization.Translate(AssessmentsDiscontinueInfo), HomePageButtonLabelTypeStyle.PatientListLabel, HomePageButtonInfoLabelTypeStyle.PatientListLabel, ThemeColor, 113, 113)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            StartAssessment = new Button()
            {
                StyleId = "SolreVexPatientProfileOverviewStartAssessment",
                AutomationId = "SolreVexPatientProfileOverviewStartAssessment",
                Text = Internationalization.Translate(SolreVexPatientProfileOverviewStartAssessment),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };

            // Layout must come first, because it places the controls just built; Populate then
            // fills those same instances.
            Setlayout();
            Populate();

            
        }

        public void Setlayout()
        {
            // Tablets receive the same phone layout; any other idiom builds no content here.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                SetPhoneLayout();
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                SetPhoneLayout();
            }
        }


        /// <summary>
        /// Runs synchronously because there are no awaits. Any exception is caught and its message
        /// is assembled into a local string, leaving the controls as far as they were filled.
        /// </summary>
        public async void Populate()
        {
            // Clears any signature kept in the session from an earlier assessment before this flow
            // starts.
            App.SessionState.Signature = null;
            Populating = true;
            try
            {
                TherapyStatusOptionsList = new List<beldeLin.Controls.iOnHealingDataEntities.ScrollingOption>() {
                  new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption() {Key="1",Label=Internationalization.Translate(AssessmentsContinue),SubLabel= Internationalization.Translate(AssessmentsContinueInfo) ,Image="ManageOutcomesContinue.png" },
                  new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption() {Key="4",Label=Internationalization.Translate(AssessmentsHold),SubLabel= Internationalization.Translate(AssessmentsHoldInfo) ,Image="ManageOutcomesHold.png" },
                  new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption() {Key="2",Label=Internationalization.Translate(AssessmentsResume),SubLabel= Internationalization.Translate(AssessmentsResumeInfo) ,Image="ManageOutcomesResume.png" },
                  new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption() {Key="3",Label=Internationalization.Translate(AssessmentsDiscontinue),SubLabel= Internationalization.Translate(AssessmentsDiscontinueInfo) ,Image="ManageOutcomesDiscontinue.png" }
                };

                // The list is handed to the picker before the header is filled, so the picker
                // still has its options if the header code throws.
                TherapyStatusOption.SetPickerOptions(TherapyStatusOptionsList, ThemeColor, App.ScreenSize.Width);
                // Without a patient the header is hidden, and the bound spacer hides with it.
                if (patientItem != null)
                {
                    PatientHeader.StrTitle = patientItem.PatientDisplayName;
                    // The evaluation dates are strings, so the sort compares their text. If
                    // assessments is null while patientItem is set, this line throws and the catch
                    // ends Populate.
                    var orderDesc = assessments.assessments.OrderByDescending(i => i.waEvaluationDate);
                    var assesssedOn = string.Empty;
                    List<beldeLin.Controls.iOnHealingDataEntities.GetAssessment> lst = orderDesc.ToList();
                    // With no assessments, assesssedOn stays empty and the header's third line is
                    // blank.
                    if (assessments.assessments.Count > 0)
                    {
                        var evlDate = lst[0].waEvaluationDate;
                        // An empty date on the top entry gives the fallback text. Otherwise the
                        // string is parsed by Convert.ToDateTime and re-formatted with the
                        // translated date format.
                        assesssedOn = (!string.IsNullOrEmpty(evlDate)) ? string.Format("Assessed on {0}", System.Convert.ToDateTime(evlDate).ToString(Internationalization.Translate(WoundAssessmentsListDateFormat))) : "AssessedOn : --";
                    }
                    // The header reads as three lines: wound type, wound location, then the
                    // assessed-on text.
                    PatientHeader.StrContent = assessments.waWoundTypeDescription + System.Environment.NewLine + assessments.waWoundLocationDescription + System.Environment.NewLine + assesssedOn;
                }
                else
                    PatientHeader.IsVisible = false;
            }
            catch (System.Exception ex)
            {
                string errMsg = string.Concat(ex.Message, "\n", ex.StackTrace);

            }
        }



        /// <summary>
        /// The scroll area holds the header frames, the info header, the therapy title and the
        /// picker. An expanding empty view below it pushes the Start Assessment button and the
        /// footer to the bottom of the screen.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            StackLayout ToplineLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children =
                                    {
                                      new ContentView() {HeightRequest=10},
                                      new ContentVerticalStartLayout(new List<View>(){

                                        new ContentFrame(new List<View>(){PatientHeader}),
                                        headerSpacingBox,
                                        new ContentFrame(new List<View>(){WoundLabelHeader}),
                                        TherapyHeader,
                                        TherapyStatusOption  }),

                                     new ContentView() {HeightRequest=30}

                                }
            };
            // Assigns the scrollView member that the page uses, instead of declaring a local.
            scrollView = new CustomScrollView() { Content = ToplineLayout };

            StackLayout mainLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                                {
                                   scrollView,
                                 new ContentView() {VerticalOptions = LayoutOptions.FillAndExpand},
                                   StartAssessment,
                                    SetiPhoneXFooter()
                                }
            };

            Content = mainLayout;

        }

        private void OnContinue(object sender, System.EventArgs e)
        {
            TheraphyStatusSelected = "1";
        }

        private void OnHold(object sender, System.EventArgs e)
        {
            TheraphyStatusSelected = "4";
        }

        private void OnResume(object sender, System.EventArgs e)
        {
            TheraphyStatusSelected = "2";
        }

        private void OnDiscontinue(object sender, System.EventArgs e)
        {
            TheraphyStatusSelected = "3";
        }
        /// <summary>
        /// Shared handler for both the tap and the index-change events of the picker. For example,
        /// selecting index 1 reads key "4", which calls OnHold and sets the status to "4". An index
        /// outside the list makes the indexer throw, and the empty catch leaves the previous status
        /// unchanged.
        /// </summary>
        async public void OnCreate(object sender, System.EventArgs e)
        {
            try
            {
                // Trim guards the comparisons below against padded keys.
                var key = TherapyStatusOptionsList[TherapyStatusOption.GetSelectionIndex()].Key.Trim();
                if (key == "1")
                {
                    OnContinue(null, null);
                }
                else if (key == "4")
                {
                    OnHold(null, null);
                }
                else if (key == "2")
                {
                    OnResume(null, null);
                }
                else if (key == "3")
                {
                    OnDiscontinue(null, null);
                }
            }
            catch { }
        }

 

        /// <summary>
        /// Maps each session assessment into a CellItem. The row value combines therapy status and
        /// wound location, and the creation date is formatted with the translated
        /// CreatedOnDateFormat.
        /// </summary>
        public void LoadList()
        {
            CellItem cellItem;
            var items = new List<CellItem>();

            foreach (var assessment in App.SessionState.Assessments)
            {
                cellItem = new CellItem();
                cellItem.EntityId = assessment.AssessmentID.ToString();
                cellItem.Description = assessment.PatientDisplayName;
                cellItem.CreatedOn = assessment.CreatedOn.ToString(Internationalization.Translate("CreatedOnDateFormat"));
                cellItem.Value = assessment.TherapyStatusName + " - " + assessment.WoundLocationName;
                cellItem.EntityType = assessment.TherapyStatus;
                cellItem.CreatedOnDateTime = assessment.CreatedOn;
                items.Add(cellItem);
            }
        }

        /// <summary>
        /// Theme, list and rating prompt are skipped once the app has timed out. The iOS media and
        /// chat cleanup runs on every appearance regardless.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
            {
                SetColorTheme((Xamarin.Forms.NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
                LoadList();
                DisplayRating();
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                App.CleanUpSessionMediaAndChatMessages();
            }
        }


        void DisplayRating()
        {
            // The prompt triggers only above 15, so a rating of 16 resets the counter to 0 and
            // opens the rating page, while 15 does nothing.
            if (beldeLin.Utilities.AppSettings.AppSettings.Rating > 15)
            {
                beldeLin.Utilities.AppSettings.AppSettings.Rating = 0;
                this.Navigation.PushAsync(new RatingPage() { modalType = beldeLin.Controls.Views.ModalType.ProductAppResponse }, true);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
 

        /// <summary>
        /// Each known status key opens the assessment page with that same key. "0" falls through to
        /// "1", and any other value pushes nothing.
        /// </summary>
        private void OnStartAssessment(object sender, System.EventArgs e)
        {
            if (Validate())
            {
                switch (TheraphyStatusSelected)
                {
                    case "1":
                    case "0":
                        Navigation.PushAsync(new SolreVexCreatePatientWoundPage(patientItem, assessments, null, "1"));
                        break;
                    case "4":
                        Navigation.PushAsync(new SolreVexCreatePatientWoundPage(patientItem, assessments, null, "4"));
                        break;
                    case "2":
                        Navigation.PushAsync(new SolreVexCreatePatientWoundPage(patientItem, assessments, null, "2"));
                        break;
                    case "3":
                        Navigation.PushAsync(new SolreVexCreatePatientWoundPage(patientItem, assessments, null, "3"));
                        break;
                }

            }
            else
            {
                // On failure the page shows the validation alert and calls IsProcessingOff.
                DisplayOKAlert("ValidationTitle", "SubmitErrorValidationMessage");
                IsProcessingOff();
            }
        }

        public bool Validate()
        {
            bool IsValid = true;
            return IsValid;
        }
        
         /// <summary>
         /// Each subscription here has a matching removal in UnRegisterEvents. Adding one without
         /// the other would let handlers fire twice after events are registered again.
         /// </summary>
         public override void RegisterEvents()
        {

            base.RegisterEvents();
            if (TherapyStatusOption != null)
            {
                TherapyStatusOption.RegisterEvents();
                // Both tapping the selected tile and changing the index go through OnCreate, so
                // either gesture updates the status.
                TherapyStatusOption.OnIndexSelectedTapped += OnCreate;
                TherapyStatusOption.IndexChanged += OnCreate;
            }
            if (ContinueButton != null)
            {
                ContinueButton.RegisterEvents();
                ContinueButton.CustomButtonClicked += OnContinue;
            }
            if (HoldButton != null)
            {
                HoldButton.RegisterEvents();
                HoldButton.CustomButtonClicked += OnHold;
            }
            if (ResumeButton != null)
            {
                ResumeButton.RegisterEvents();
                ResumeButton.CustomButtonClicked += OnResume;
            }
            if (DiscontinueButton != null)
            {
                DiscontinueButton.RegisterEvents();
                DiscontinueButton.CustomButtonClicked += OnDiscontinue;
            }
            if (StartAssessment != null)
            {
                StartAssessment.Clicked += OnStartAssessment;
            }
        }

        /// <summary>
        /// Calls the child controls' own UnRegisterEvents before removing this page's handlers,
        /// mirroring the order used in RegisterEvents.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (TherapyStatusOption != null)
            {
                TherapyStatusOption.UnRegisterEvents();
                TherapyStatusOption.OnIndexSelectedTapped -= OnCreate;
                TherapyStatusOption.IndexChanged -= OnCreate;
            }

            if (ContinueButton != null)
            {
                ContinueButton.UnRegisterEvents();
                ContinueButton.CustomButtonClicked -= OnContinue;
            }
            if (HoldButton != null)
            {
                HoldButton.UnRegisterEvents();
                HoldButton.CustomButtonClicked -= OnHold;
            }
            if (ResumeButton != null)
            {
                ResumeButton.UnRegisterEvents();
                ResumeButton.CustomButtonClicked -= OnResume;
            }
            if (DiscontinueButton != null)
            {
                DiscontinueButton.UnRegisterEvents();
                DiscontinueButton.CustomButtonClicked -= OnDiscontinue;
            }
            if (StartAssessment != null)
            {
                StartAssessment.Clicked -= OnStartAssessment;
            }
        }

        /// <summary>
        /// Row model built by LoadList; EntityType holds the therapy status of the assessment.
        /// </summary>
        class CellItem
        {
           public string EntityType { get; set; }
           public string Description { get; set; }

           public string Value { get; set; }
           public string CreatedOn { get; set; }
           public string EntityId { get; set; }
           public System.DateTime CreatedOnDateTime { get; set; }

            /// <summary>
            /// Returning Description means any list that shows items via ToString displays the
            /// patient name.
            /// </summary>
            public override string ToString()
            {
                return Description;
            }
        }
    }
}
