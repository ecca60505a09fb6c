/*
 * Shows a read-only summary of one assessment, found in App.SessionState.Assessments by the ID
 * given to the constructor. The constructor creates the label-value views, binds the visibility of
 * the status-dependent ones to the TherapyStatus bindable property, then lays out and fills the
 * page. Populate formats the assessment's values into the views and sets TherapyStatus. That one
 * assignment is what shows or hides the hold, resume, discharge and wound groups through the bound
 * converters. The bottom button pushes AssessmentsNewPage for the same ID; its Clicked handler is
 * attached in RegisterEvents and detached in UnRegisterEvents.
 */
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace belroRel
{
    /// <summary>
    /// The controls are fields so that the constructor, SetPhoneLayout and Populate all work on the
    /// same instances: views created in the constructor are wrapped into frames later and filled
    /// last.
    /// </summary>
    public class AssessmentOverviewPage : iOnHEALINGBasePage
    {
        #region resource constants

        //Page Title 
        const string AssessmentOverviewTitle = "AssessmentOverviewTitle";
        /// <summary>
        /// Each constant's value equals its name and serves as a resource key: it is passed to
        /// Internationalization.Translate, used as a button's StyleId and AutomationId, or handed
        /// to the Header, InfoHeader and FieldView constructors.
        /// </summary>
        const string AssessmentOverviewBackTitle = "AssessmentOverviewBackTitle";
        const string AssessmentOverviewRightTitle = "AssessmentOverviewRightTitle";

        //Section Titles
        const string AssessmentOverviewHeader = "AssessmentOverviewHeader";
        const string AssessmentOverviewPatientHeader = "AssessmentOverviewPatientHeader";

        //Therapy Status
        const string AssessmentOverviewTherapyStatus = "AssessmentOverviewTherapyStatus";
        const string AssessmentOverviewTherapyStatusContinue = "AssessmentOverviewTherapyStatusContinue";
        const string AssessmentOverviewTherapyStatusHold = "AssessmentOverviewTherapyStatusHold";
        const string AssessmentOverviewTherapyStatusResume = "AssessmentOverviewTherapyStatusResume";
        const string AssessmentOverviewTherapyStatusDiscontinue = "AssessmentOverviewTherapyStatusDiscontinue";

        //Patient Header View
        const string AssessmentOverviewPatientName = "AssessmentOverviewPatientName";
        const string AssessmentOverviewDateOfBirth = "AssessmentOverviewDateOfBirth";
        const string AssessmentOverviewSerialNumber = "AssessmentOverviewSerialNumber";

        //Hold Therapy Header View
        const string AssessmentOverviewHoldHeader = "AssessmentOverviewHoldHeader";

        const string AssessmentOverviewHoldDate = "AssessmentOverviewHoldDate";
        const string AssessmentOverviewHoldReason = "AssessmentOverviewHoldReason";

        //Resume Therapy Header View
        const string AssessmentOverviewResumeHeader = "AssessmentOverviewResumeHeader";

        const string AssessmentOverviewResumeDate = "AssessmentOverviewResumeDate";
        const string AssessmentOverviewResumeReason = "AssessmentOverviewResumeReason";

        //Discharge Therapy Header View
        const string AssessmentOverviewDischargeHeader = "AssessmentOverviewDischargeHeader";

        const string AssessmentOverviewDischargeDate = "AssessmentOverviewDischargeDate";
        const string AssessmentOverviewDischaregReason = "AssessmentOverviewDischaregReason";

        //Wound Description Header
        const string AssessmentOverviewWoundDescriptionHeader = "AssessmentOverviewWoundDescriptionHeader";

        const string AssessmentOverviewWoundLocation = "AssessmentOverviewWoundLocation";
        const string AssessmentOverviewDebridementDate = "AssessmentOverviewDebridementDate";
        const string AssessmentOverviewDebridementType = "AssessmentOverviewDebridementType";
        const string AssessmentOverviewWoundMeasurementDate = "AssessmentOverviewWoundMeasurementDate";
        const string AssessmentOverviewWoundDimensions = "AssessmentOverviewWoundDimensions";
        const string AssessmentOverviewExposedStructures = "AssessmentOverviewExposedStructures";

        //Wound Bed
        const string AssessmentOverviewBedAppearance = "AssessmentOverviewBedAppearance";
        /// <summary>
        /// Populate adds each of these four translated wound bed names whose matching assessment
        /// flag equals "1", keeping this order in the joined text.
        /// </summary>
        const string AssessmentOverviewBeefyWound = "AssessmentOverviewBeefyWound";
        const string AssessmentOverviewDullWound = "AssessmentOverviewDullWound";
        const string AssessmentOverviewWhiteWound = "AssessmentOverviewWhiteWound";
        const string AssessmentOverviewEscharWound = "AssessmentOverviewEscharWound";

        const string AssessmentOverviewTunnelingNotes = "AssessmentOverviewTunnelingNotes";
        const string AssessmentOverviewUnderminingNotes = "AssessmentOverviewUnderminingNotes";
        const string AssessmentOverviewExudate = "AssessmentOverviewExudate";
        const string AssessmentOverviewNotes = "AssessmentOverviewNotes";
        const string AssessmentOverviewNewAssessment = "AssessmentOverviewNewAssessment";
        #endregion

 
        #region Properties and Variables

        /// <summary>
        /// Information banner at the top of the page, created with the InformationHelp.png icon and
        /// placed in a frame tinted with ThemeColor.
        /// </summary>
        InfoHeader HeaderI;

        Header PatientHeader;

        /// <summary>
        /// PTherapyStatus displays the status name text, while the TherapyStatus property holds the
        /// status code that drives visibility; the two are set separately in Populate.
        /// </summary>
        FieldView PTherapyStatus;
        FieldView PatientName;
        FieldView DateOfBirth;
        FieldView SerialNumber;

        Header HoldHeader;
        /// <summary>
        /// HoldFrame, ResumeFrame and DischargeFrame stay null until SetPhoneLayout creates them.
        /// </summary>
        ContentFrame HoldFrame;
        FieldView HoldDate;
        FieldView HoldReason;
        /// <summary>
        /// Bindable so views can bind their IsVisible to it; the change callback writes the new
        /// value back through the CLR setter below.
        /// </summary>
        public static BindableProperty TherapyStatusProperty = BindableProperty.Create<AssessmentOverviewPage, string>(p => p.TherapyStatus, string.Empty, BindingMode.OneWay, null, null, (bindable, oldvalue, newvalue) =>
        {
            ((AssessmentOverviewPage)bindable).TherapyStatus = newvalue;
        });

        public string TherapyStatus
        {
            get { return (string)GetValue(AssessmentOverviewPage.TherapyStatusProperty); }

            set
            {
                // The ordinal equality check returns early on an unchanged value, which also ends
                // the round trip where SetValue fires the change callback and that callback
                // assigns the same value back through this setter.
                if (String.Equals(TherapyStatus, value, System.StringComparison.Ordinal))
                    return;
                SetValue(AssessmentOverviewPage.TherapyStatusProperty, value);
                // Raised under the same name the visibility bindings use,
                // TherapyStatusProperty.PropertyName, which comes from the p => p.TherapyStatus
                // expression.
                OnPropertyChanged("TherapyStatus");
            }
        }

        Header ResumeHeader;
        ContentFrame ResumeFrame;
        FieldView ResumeDate;
        FieldView ResumeReason;

        Header DischargeHeader;
        ContentFrame DischargeFrame;
        FieldView DischargeDate;
        FieldView DischargeReason;

        Header WoundDescriptionHeader;
        FieldView WoundLocation;
        /// <summary>
        /// Each FieldViewOverlay groups one or two FieldViews so a single binding hides them
        /// together; all overlays are created in SetPhoneLayout.
        /// </summary>
        FieldViewOverlay DebridementFrame;
        FieldView DebridementDate;
        FieldView DebridementType;
        FieldViewOverlay WoundDimensionsFrame;
        FieldView MeasurementDate;
        FieldView WoundDimensions;
        FieldViewOverlay BedAppearanceFrame;
        FieldView BedAppearance;
        FieldViewOverlay TunnelingFrame;
        FieldView TunnelingNotes;
        FieldViewOverlay UnderminingFrame;
        FieldView UnderminingNotes;
        FieldViewOverlay ExposedStructuresFrame;

        FieldView ExposedStructures;
        FieldViewOverlay ExudateFrame;
        FieldView Exudate;
        FieldView Notes;
        Button NewAssessment;
        /// <summary>
        /// Set once in the constructor; Populate looks the assessment up by it and OnNewAssessment
        /// passes it on to AssessmentsNewPage.
        /// </summary>
        public int AssessmentID;

        #endregion

        #region Methods
        public AssessmentOverviewPage(int _AssessmentID)
        {
            AssessmentID = _AssessmentID;

            // Set before the button and the layout are built, because NewAssessment's
            // BackgroundColor and the banner frame's background read ThemeColor at that moment.
            ThemeColor = IonColors.OutcomesThemeBackgroundColor;

            Title = Internationalization.Translate(AssessmentOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(AssessmentOverviewBackTitle));

            HeaderI = new InfoHeader(AssessmentOverviewHeader, "InformationHelp.png");

            PatientHeader = new Header(AssessmentOverviewPatientHeader, true, LabelTypeStyle.Subheader, LabelTypeViewStyle.Content);

            PatientName = new FieldView(AssessmentOverviewPatientName) { HiddenTopSeparator = true };
            DateOfBirth = new FieldView(AssessmentOverviewDateOfBirth);
            PTherapyStatus = new FieldView(AssessmentOverviewTherapyStatus);

            SerialNumber = new FieldView(AssessmentOverviewSerialNumber);

            HoldHeader = new Header(AssessmentOverviewHoldHeader, true, LabelTypeStyle.Subheader, LabelTypeViewStyle.Content);
            HoldHeader.BindingContext = this;
            // Visible through IsLookupTypeConverter with code "4"; HoldDate, HoldReason and
            // HoldFrame use the same code, so the whole hold group switches together.
            HoldHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4"), null));

            HoldDate = new FieldView(AssessmentOverviewHoldDate) { HiddenTopSeparator = true };
            HoldDate.BindingContext = this;
            HoldDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4"), null));

            HoldReason = new FieldView(AssessmentOverviewHoldReason);
            HoldReason.BindingContext = this;
            HoldReason.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4"), null));

            ResumeHeader = new Header(AssessmentOverviewResumeHeader, true, LabelTypeStyle.Subheader, LabelTypeViewStyle.Content);
            ResumeHeader.BindingContext = this;
            // Resume views all bind with code "2", keeping header, rows and ResumeFrame in step.
            ResumeHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2"), null));

            ResumeDate = new FieldView(AssessmentOverviewResumeDate) { HiddenTopSeparator = true };
            ResumeDate.BindingContext = this;
            ResumeDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2"), null));

            ResumeReason = new FieldView(AssessmentOverviewResumeReason);
            ResumeReason.BindingContext = this;
            ResumeReason.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2"), null));

            DischargeHeader = new Header(AssessmentOverviewDischargeHeader, true, LabelTypeStyle.Subheader, LabelTypeViewStyle.Content);
            DischargeHeader.BindingContext = this;
            // Discharge views all bind with code "3", keeping header, rows and DischargeFrame in
            // step.
            DischargeHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3"), null));

            DischargeDate = new FieldView(AssessmentOverviewDischargeDate) { HiddenTopSeparator = true };
            DischargeDate.BindingContext = this;
            DischargeDate.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3"), null));

            DischargeReason = new FieldView(AssessmentOverviewDischaregReason);
            DischargeReason.BindingContext = this;
            DischargeReason.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3"), null));

            // The wound section header has no binding; its rows are grouped and bound per group by
            // the overlays made in SetPhoneLayout.
            WoundDescriptionHeader = new Header(AssessmentOverviewWoundDescriptionHeader, true, LabelTypeStyle.Subheader, LabelTypeViewStyle.Content);

            WoundLocation = new FieldView(AssessmentOverviewWoundLocation) { HiddenTopSeparator = true };
            DebridementDate = new FieldView(AssessmentOverviewDebridementDate);
            DebridementType = new FieldView(AssessmentOverviewDebridementType);
            MeasurementDate = new FieldView(AssessmentOverviewWoundMeasurementDate);
            WoundDimensions = new FieldView(AssessmentOverviewWoundDimensions);

            BedAppearance = new FieldView(AssessmentOverviewBedAppearance);
            TunnelingNotes = new FieldView(AssessmentOverviewTunnelingNotes);
            UnderminingNotes = new FieldView(AssessmentOverviewUnderminingNotes);

            ExposedStructures = new FieldView(AssessmentOverviewExposedStructures);
            Exudate = new FieldView(AssessmentOverviewExudate);

            Notes = new FieldView(AssessmentOverviewNotes);

            // The translated text comes from the same key used as StyleId and AutomationId, and
            // the colour follows the page theme.
            NewAssessment = new Button
            {
                StyleId = AssessmentOverviewNewAssessment,
                AutomationId = AssessmentOverviewNewAssessment,
                Text = Internationalization.Translate(AssessmentOverviewNewAssessment),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };

            // Populate runs last, after every view exists and the constructor's bindings are
            // attached, so the TherapyStatus it assigns updates visibility at once.
            Setlayout();
            Populate();
        }

        #region Platform layout Methods

        /// <summary>
        /// Adds nothing to the base tablet layout; the status frames and wound overlays are created
        /// only in SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // The frame carries the same binding as the rows inside it, so the frame is hidden
            // along with its rows.
            HoldFrame = new ContentFrame(new List<View> { HoldDate, HoldReason });
            HoldFrame.BindingContext = this;
            HoldFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("4"), null));

            ResumeFrame = new ContentFrame(new List<View> { ResumeDate, ResumeReason });
            ResumeFrame.BindingContext = this;
            ResumeFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("2"), null));

            DischargeFrame = new ContentFrame(new List<View> { DischargeDate, DischargeReason });
            DischargeFrame.BindingContext = this;
            DischargeFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("3"), null));

            DebridementFrame = new FieldViewOverlay(new List<View> { DebridementDate, DebridementType });
            DebridementFrame.BindingContext = this;
            // The debridement rows bind through WithInLookupTypeConverter with both "2" and "1",
            // unlike the single-code bindings around it.
            DebridementFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new WithInLookupTypeConverter(new List<string> { "2", "1" }), null));
            
            WoundDimensionsFrame = new FieldViewOverlay(new List<View> { MeasurementDate, WoundDimensions });
                        WoundDimensionsFrame.BindingContext = this;
            // Measurement rows use IsNotLookupTypeConverter with "4", the same code the hold views
            // pass to IsLookupTypeConverter.
            WoundDimensionsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsNotLookupTypeConverter("4"), null));

            BedAppearanceFrame = new FieldViewOverlay(new List<View> { BedAppearance });
            BedAppearanceFrame.BindingContext = this;
            // Bed appearance, tunneling, undermining, exposed structures and exudate overlays all
            // bind with code "1"; WoundLocation and Notes carry no binding here.
            BedAppearanceFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1"), null));

            TunnelingFrame = new FieldViewOverlay(new List<View> { TunnelingNotes });
            TunnelingFrame.BindingContext = this;
            TunnelingFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1"), null));

            UnderminingFrame = new FieldViewOverlay(new List<View> { UnderminingNotes });
            UnderminingFrame.BindingContext = this;
            UnderminingFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1"), null));

            ExposedStructuresFrame = new FieldViewOverlay(new List<View> { ExposedStructures });
            ExposedStructuresFrame.BindingContext = this;
            ExposedStructuresFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1"), null));

            ExudateFrame = new FieldViewOverlay(new List<View> { Exudate });
            ExudateFrame.BindingContext = this;
            ExudateFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(TherapyStatusProperty.PropertyName, BindingMode.OneWay, new IsLookupTypeConverter("1"), null));

            // Vertical order of the page: a 10-unit spacer, banner, patient block, hold, resume
            // and discharge groups, wound block, then a 30-unit spacer; zero spacing and padding
            // leave gaps to the frames.
            StackLayout rootpage = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children = {
                    new ContentView { HeightRequest = 10 },
                    new ContentFrame(new List<View> { HeaderI }) { SetBackgroundColor = ThemeColor },
                    PatientHeader,
                    new ContentFrame(new List<View> { PatientName, DateOfBirth, PTherapyStatus, SerialNumber }),
                    HoldHeader,HoldFrame,
                    ResumeHeader, ResumeFrame,
                    DischargeHeader, DischargeFrame,
                    WoundDescriptionHeader, new ContentFrame(new List<View> { WoundLocation, DebridementFrame, WoundDimensionsFrame, BedAppearanceFrame, TunnelingFrame, UnderminingFrame, ExposedStructuresFrame,  ExudateFrame, Notes }),
                    new ContentView { HeightRequest = 30 }
                }
            };

            // Only this stack scrolls; the button added below sits outside the scroll view.
            scrollView = new CustomScrollView
            {
                Content = rootpage
            };

            // The empty ContentView with FillAndExpand takes leftover height, so when the content
            // is short NewAssessment and the footer are pushed to the bottom.
            StackLayout BodyLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children =
                 {
                    scrollView,
                    new ContentView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand
                    },
                     NewAssessment,
                                            SetiPhoneXFooter()
                 }
            };

            // Replaces the page content with the body built here.
            Content = BodyLayout;
        }

        #endregion

        /// <summary>
        /// Copies one assessment into the views; every value is overwritten, so calling it again
        /// refreshes the page for the same AssessmentID.
        /// </summary>
        public async void Populate()

        {
            // First throws InvalidOperationException when no assessment has this ID, so the
            // assessment must already be in session state before the page is built.
            Assessment assessment = App.SessionState.Assessments.First(c => c.AssessmentID == AssessmentID);

            // Assigning the status code here is what triggers every visibility binding attached
            // earlier.
            TherapyStatus = assessment.TherapyStatus;

            PTherapyStatus.Value = assessment.TherapyStatusName;

            PatientName.Value = assessment.PatientDisplayName;
            // The birth date uses the PickerDateShortFormat key; the other dates below use
            // DisplayDateFormat, both looked up through Internationalization.
            DateOfBirth.Value = assessment.PatientDOB.ToString(Internationalization.Translate("PickerDateShortFormat"));

                        SerialNumber.Value = assessment.SerialNumber;

            // Hold, resume and discharge dates are converted whatever the status, so each field
            // must hold something Convert.ToDateTime accepts even when its group is hidden.
            HoldDate.Value = Convert.ToDateTime(assessment.TherapyHoldStartDate).ToString(Internationalization.Translate("DisplayDateFormat"));
            HoldReason.Value = assessment.TherapyHoldReasonName;

            ResumeDate.Value = Convert.ToDateTime(assessment.TherapyHoldEndDate).ToString(Internationalization.Translate("DisplayDateFormat"));
            ResumeReason.Value = assessment.TherapyHoldReasonName;

            DischargeDate.Value = Convert.ToDateTime(assessment.TherapyDischargeDate).ToString(Internationalization.Translate("DisplayDateFormat"));
            DischargeReason.Value = assessment.TherapyDischargeReasonCodeName;

            WoundLocation.Value = assessment.WoundLocationName;

            // Filled only when DebridementDone is "1"; otherwise both rows are cleared to null and
            // DebridementDate is never converted.
            if(assessment.DebridementDone == "1")
            {
                DebridementDate.Value = Convert.ToDateTime(assessment.DebridementDate).ToString(Internationalization.Translate("DisplayDateFormat"));
                DebridementType.Value = assessment.DebridementTypeName;
            }
            else
            {
                DebridementDate.Value = null;
                DebridementType.Value = null;
            }

            MeasurementDate.Value = Convert.ToDateTime(assessment.WoundMeasurementDate).ToString(Internationalization.Translate("DisplayDateFormat"));
            WoundDimensions.Value = assessment.FormattedWoundDimensions;

            ExposedStructures.Value = assessment.WoundExposedStructures;

            // Collects the translated name of each flagged wound bed state before joining them.
            List<string> appearances = new List<string>();

            if(assessment.WoundBedAppearance_BrightGranulation == "1")
            {
                appearances.Add(Internationalization.Translate(AssessmentOverviewBeefyWound));
            }

            if(assessment.WoundBedAppearance_DullGranulation == "1")
            {
                appearances.Add(Internationalization.Translate(AssessmentOverviewDullWound));
            }

            if(assessment.WoundBedAppearance_NonViableTissue == "1")
            {
                appearances.Add(Internationalization.Translate(AssessmentOverviewWhiteWound));
            }

            if(assessment.WoundBedAppearance_Eschar == "1")
            {
                appearances.Add(Internationalization.Translate(AssessmentOverviewEscharWound));
            }

            // i marks the first entry so only later ones get a comma; with bright granulation and
            // eschar flagged the value becomes "A, B" from their two translated names, and with
            // none flagged it stays empty.
            int i = 0;

            BedAppearance.Value = string.Empty;
            foreach(var appearance in appearances)
            {
                if(i == 0)
                {
                    BedAppearance.Value = string.Format("{0}", appearance);
                }
                else
                {
                    BedAppearance.Value += string.Format(", {0}", appearance);
                }
                i++;
            }

            TunnelingNotes.Value = assessment.WoundTunnelingNotes;
            UnderminingNotes.Value = assessment.WoundUnderminingNotes;

            // When WoundExudateAmount is "1" only the amount name is shown; any other value
            // appends " - " and the appearance name, so amount "Moderate" with appearance "Serous"
            // gives "Moderate - Serous".
            Exudate.Value = assessment.WoundExudateAmountName + (assessment.WoundExudateAmount != "1" ? " - " + assessment.WoundExudateAppearanceName : "");

            Notes.Value = assessment.Notes;
        }

        #region Event Methods

        /// <summary>
        /// Clicked handler for NewAssessment, attached in RegisterEvents.
        /// </summary>
        public async void OnNewAssessment(object sender, EventArgs e)
        {
                        try
            {
                                // Pushes the new assessment page for the same AssessmentID with
                                // animation; an exception from the push is caught and goes no
                                // further.
                                await Navigation.PushAsync(new AssessmentsNewPage(this.AssessmentID), true);
            }
            catch
            {
            }
        }

        #endregion

        #region Orientation and basic page Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The theme is applied only when AppSettings.TimedOut is false.
            if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
            {
                // Casts the master page's Detail to NavigationPage, so it must be one or the cast
                // throws InvalidCastException; the bar takes IonColors.BarColor together with the
                // page ThemeColor.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #endregion

        #region Register - Unregister
        /// <summary>
        /// Attaches the button handler after the base registration; the null check skips the button
        /// when it does not exist.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (NewAssessment != null)
            {
                NewAssessment.Clicked += OnNewAssessment;
            }
        }

        /// <summary>
        /// Detaches the same handler; without a matching call per RegisterEvents, repeated
        /// registration would leave the handler attached twice and push the page twice per tap.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (NewAssessment != null)
            {
                NewAssessment.Clicked -= OnNewAssessment;
            }
        }
        #endregion

        #endregion
    }
}
