/*
 * Shows a page for an existing assessment where the user picks a therapy status from a horizontal
 * image scroller and sees the patient's name and date of birth. The constructor builds the
 * controls, calls Setlayout and then Populate. Populate fills the scroller with four options and
 * copies patient data from the session assessment whose AssessmentID matches. A tap on an option
 * reaches OnCreate through the handler wired in RegisterEvents. OnCreate maps the selected
 * option's key to one of four handlers, and each of them sets NavigatedAway and pushes a
 * CreateAssessmentPage with that key. OnAppearing uses NavigatedAway on iOS, and a session flag on
 * Android, to decide whether to call CloseThis when the page shows again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using beldeLin.Controls;
using beldeLin.Styles;
using beldeLin.Languages;
using beldeLin.Utilities.AppSettings;
namespace belroRel
{
    public class AssessmentsNewPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Keys for localized text: Translate resolves some of them here, and the header and field
        /// controls receive the others directly as keys.
        /// </summary>
        const string AssessmentsNewTitle = "AssessmentsNewTitle";
        const string AssessmentsNewBackTitle = "AssessmentsNewBackTitle";
        const string AssessmentsNewHeader = "AssessmentsNewHeader";
        const string AssessmentsNewTherapyHeader = "AssessmentsNewTherapyHeader";

        const string AssessmentsNewContinue = "AssessmentsNewContinue";
        const string AssessmentsNewContinueInfo = "AssessmentsNewContinueInfo";
        const string AssessmentsNewHold = "AssessmentsNewHold";
        const string AssessmentsNewHoldInfo = "AssessmentsNewHoldInfo";
        const string AssessmentsNewResume = "AssessmentsNewResume";
        const string AssessmentsNewResumeInfo = "AssessmentsNewResumeInfo";
        const string AssessmentsNewDiscontinue = "AssessmentsNewDiscontinue";
        const string AssessmentsNewDiscontinueInfo = "AssessmentsNewDiscontinueInfo";

        const string AssessmentsNewCreate = "AssessmentsNewCreate";
        const string AssessmentsNewCreateNew = "AssessmentsNewCreateNew";

        const string AssessmentsNewPatientHeader = "AssessmentsNewPatientHeader";
        const string AssessmentsNewPatientName = "AssessmentsNewPatientName";
        const string AssessmentsNewDateOfBirth = "AssessmentsNewDateOfBirth";
        
        InfoHeader HeaderI;
        

        Header TherapyHeader;
        ImageHorizontalScroller TherapyStatusOption;

        Header PatientHeader;
        FieldView PatientName, DateOfBirth;
        /// <summary>
        /// Selects the assessment in App.SessionState.Assessments whose patient details are shown,
        /// and is passed on to every CreateAssessmentPage this page opens.
        /// </summary>
        public int AssessmentID;

        public AssessmentsNewPage(int _AssessmentID)
        {
            AssessmentID = _AssessmentID;
            ThemeColor = IonColors.OutcomesThemeBackgroundColor;
            this.Title = Internationalization.Translate(AssessmentsNewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(AssessmentsNewBackTitle));


            HeaderI = new beldeLin.Controls.InfoHeader(AssessmentsNewHeader, "InformationHelp.png");

            TherapyHeader = new beldeLin.Controls.Header(AssessmentsNewTherapyHeader, true, LabelTypeStyle.Large, LabelTypeViewStyle.Dark);
            TherapyStatusOption = new beldeLin.Controls.ImageHorizontalScroller(new Size(174, 110), true);

            PatientHeader = new beldeLin.Controls.Header(AssessmentsNewPatientHeader, true, LabelTypeStyle.Large, LabelTypeViewStyle.Dark);
            PatientName = new beldeLin.Controls.FieldView(AssessmentsNewPatientName, false) { HiddenTopSeparator = true };
            DateOfBirth = new beldeLin.Controls.FieldView(AssessmentsNewDateOfBirth, false);
           

            // Populate runs after all the controls above are created, because it writes into
            // TherapyStatusOption, PatientName and DateOfBirth.
            Setlayout();
            Populate();

        }

        /// <summary>
        /// Holds the options in display order; OnCreate indexes it with the scroller's selection
        /// index, so its order must match the list given to SetPickerOptions.
        /// </summary>
        List<beldeLin.Controls.iOnHealingDataEntities.ScrollingOption> TherapyStatusOptionsList;
        public void Populate()
        {
            try
            {
                // Keys do not follow list order: index 0 has key 1 (continue), index 1 has key 4
                // (hold), index 2 has key 2 (resume) and index 3 has key 3 (discontinue). The key,
                // not the position, is what reaches CreateAssessmentPage.
                TherapyStatusOptionsList = new List<beldeLin.Controls.iOnHealingDataEntities.ScrollingOption>
                        {
                            new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption(){Key="1", Label=Internationalization.Translate(AssessmentsNewContinue),SubLabel=Internationalization.Translate(AssessmentsNewContinueInfo), Image="ManageOutcomesContinue.png" },
                            new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption(){Key="4", Label=Internationalization.Translate(AssessmentsNewHold), SubLabel=Internationalization.Translate(AssessmentsNewHoldInfo),Image="ManageOutcomesHold.png" },
                            new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption(){Key="2", Label=Internationalization.Translate(AssessmentsNewResume),SubLabel=Internationalization.Translate(AssessmentsNewResumeInfo), Image="ManageOutcomesResume.png" },
                            new beldeLin.Controls.iOnHealingDataEntities.ScrollingOption(){Key="3", Label=Internationalization.Translate(AssessmentsNewDiscontinue), SubLabel=Internationalization.Translate(AssessmentsNewDiscontinueInfo),Image="ManageOutcomesDiscontinue.png" }
                        };
                // An exception from building or setting the options is caught here, so the patient
                // lookup below still runs.
                TherapyStatusOption.SetPickerOptions(TherapyStatusOptionsList, ThemeColor, App.ScreenSize.Width);
            }
            catch { }

            try
            {
                // First throws when no assessment has this AssessmentID; the catch then leaves
                // both fields without values.
                var resulta = App.SessionState.Assessments.First(c => c.AssessmentID == AssessmentID);
                PatientName.Value = resulta.PatientDisplayName;
                // The date pattern itself comes from the PickerDateShortFormat translation, so the
                // shown date form follows the current language.
                DateOfBirth.Value = resulta.PatientDOB.ToString(Internationalization.Translate("PickerDateShortFormat"));

            }
            catch
            { }
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // One vertical stack with zero spacing; the only gaps come from the spacer views of
            // height 10 at the top and 30 at the bottom.
            StackLayout layout = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            layout.Children.Add(new ContentView { HeightRequest = 10 });

            // Only the info header is framed with the theme background colour; the patient frame
            // below keeps its default background.
            layout.Children.Add(new ContentFrame(new List<View> { HeaderI }) { SetBackgroundColor = ThemeColor, VerticalOptions = LayoutOptions.Fill });


            layout.Children.Add(TherapyHeader);
            layout.Children.Add(TherapyStatusOption);


            layout.Children.Add(PatientHeader);
            layout.Children.Add(new ContentFrame(new List<View> { PatientName, DateOfBirth }) { VerticalOptions = LayoutOptions.Fill  });

            layout.Children.Add(new ContentView { HeightRequest = 30 });
                       
                       
                       
           

            StackLayout ContentLayout = layout;

            // The stack goes inside a CustomScrollView stored in scrollView, and that scroll view
            // becomes the page content.
            scrollView = new beldeLin.Controls.CustomScrollView { Content = ContentLayout };
            this.Content = scrollView;

        }

        #region "Click Events"
        /// <summary>
        /// Each of the four handlers sets NavigatedAway before pushing, so OnAppearing on iOS sees
        /// it when this page becomes visible again. The string is the status key, passed together
        /// with AssessmentID and true to CreateAssessmentPage.
        /// </summary>
        void OnContinue(object sender, EventArgs e)
            {
                NavigatedAway = true;
                Navigation.PushAsync(new CreateAssessmentPage("1",AssessmentID,true), true);
            }

            void OnHold(object sender, EventArgs e)
            {
                NavigatedAway = true;
                Navigation.PushAsync(new CreateAssessmentPage("4",AssessmentID, true), true);
            }

            void OnResume(object sender, EventArgs e)
            {
                NavigatedAway = true;
                Navigation.PushAsync(new CreateAssessmentPage("2", AssessmentID,true), true);
            }

            void OnDiscontinue(object sender, EventArgs e)
            {
                NavigatedAway = true;
                Navigation.PushAsync(new CreateAssessmentPage("3",AssessmentID, true), true);
            }
            
        
            /// <summary>
            /// Looks up the tapped option by the scroller's selection index and trims its key. For
            /// example, tapping the second option gives index 1 and key 4, so OnHold pushes
            /// CreateAssessmentPage with 4. An index outside the list throws and is caught, so
            /// nothing is pushed, and a key matching none of the four also does nothing.
            /// </summary>
            async public void OnCreate(object sender, EventArgs e)
            {
            try
            {
                var Key = TherapyStatusOptionsList[TherapyStatusOption.GetSelectionIndex()].Key.Trim();
                if (Key=="1") { OnContinue(null,null); }
                else if (Key == "4") { OnHold(null, null); }
                else if (Key == "2") { OnResume(null, null); }
                else if (Key == "3") { OnDiscontinue(null, null); }

            }
            catch { }
            ;
            }

            #endregion


        #region "Standard Overrides and Events"
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Theme colouring of the navigation page is skipped while AppSettings.TimedOut is set.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

            }
            // On iOS the page's own NavigatedAway flag decides whether CloseThis is called once
            // the page reappears after a pushed page; the shared session flag is also cleared
            // here.
            if (Device.RuntimePlatform == Device.iOS && NavigatedAway)
            {
                App.SessionState.NavigateAwayParent = false;
                CloseThis();
            }
            // On Android the decision comes from App.SessionState.NavigateAwayParent instead, and
            // it is cleared before CloseThis so a later appearance does not repeat the call.
            if (Device.RuntimePlatform == Device.Android && App.SessionState.NavigateAwayParent)
            {
                App.SessionState.NavigateAwayParent = false;
                CloseThis();
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var NavigatedToSomw = AppSettings.TimedOut;
        }



        /// <summary>
        /// Registers the scroller's own events first, then subscribes OnCreate to its tap event;
        /// the null check skips both when the scroller is missing.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (TherapyStatusOption != null)
            { TherapyStatusOption.RegisterEvents();
                TherapyStatusOption.OnIndexSelectedTapped += OnCreate;
                }
        }

        /// <summary>
        /// Mirrors RegisterEvents, removing the same OnCreate handler so taps no longer trigger
        /// navigation.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (TherapyStatusOption != null)
            {
                TherapyStatusOption.UnRegisterEvents();
                TherapyStatusOption.OnIndexSelectedTapped -= OnCreate;
            }
        }

        #endregion
    }
}
