/*
 * Shows one wound of one patient: a header with the patient name and the newest assessment date,
 * an info text for the wound type fetched from the server, the due assessment cycles, an image
 * gallery, a volume-over-time chart and the assessment history, with a button that opens the
 * create page. The constructor builds the controls and stores the patient, wound and assessments
 * it is given, and SetPhoneLayout arranges them on the page. OnAppearing calls Populate, which
 * fills the list and chart from the stored GetWound and loads the info text, then refetches the
 * patient's wounds and redraws from the matching one. PopulatingList is the hub: it filters and
 * sorts assessments, builds rows, fills the chart and starts the gallery download, while the
 * static ShallCallAPI flag and an Android message from the create page decide when RePopulate
 * refetches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using HtmlAgilityPack;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.ListViewModels;
using belroRel.WebServices;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using iOnHealingDataEntities = beldeLin.Controls.iOnHealingDataEntities;
namespace belroRel
{
    public class SolreVexPatientWoundOverviewPage:iOnHEALINGBasePage
	{
		#region << Constants >>
		/// <summary>
		/// Most values repeat their own names and serve as lookup keys for
		/// Internationalization.Translate or for controls that take a key; the few holding English
		/// sentences, such as the switch label and the volume header, are display text used as
		/// written.
		/// </summary>
		const string SolreVexWoundOverviewTitle = "SolreVexWoundOverviewTitle";
		const string SolreVexWoundOverviewBackTitle = "SolreVexWoundOverviewBackTitle";
		const string SolreVexWoundOverviewInfoHeader = "SolreVexWoundOverviewInfoHeader";
		const string SolreVexWoundOverviewPatientHeader = "SolreVexWoundOverviewPatientHeader";
		const string SolreVexPatientProfileOverviewDOB = "SolreVexPatientProfileOverviewDOB";
		const string SolreVexWoundOverviewWoundType = "SolreVexWoundOverviewWoundType";
		const string SolreVexWoundOverviewWoundLocation = "SolreVexWoundOverviewWoundLocation";
		const string SolreVexWoundOverviewWoundAge = "SolreVexWoundOverviewWoundAge";
		const string SolreVexWoundOverviewWoundMeasurementsHeader = "SolreVexWoundOverviewWoundMeasurementsHeader";
		const string SolreVexWoundOverviewWoundMeasurementsChartTitle = "SolreVexWoundOverviewWoundMeasurementsChartTitle";
		const string SolreVexWoundOverviewWoundMeasurementsChartX = "SolreVexWoundOverviewWoundMeasurementsChartX";
		const string SolreVexWoundOverviewWoundMeasurementsChartY = "SolreVexWoundOverviewWoundMeasurementsChartY";
		const string SolreVexWoundOverviewWoundImageGalleryHeader = "SolreVexWoundOverviewWoundImageGalleryHeader";
		const string SolreVexWoundOverviewAssessmentsListHeader = "SolreVexWoundOverviewAssessmentsListHeader";
		const string SolreVexWoundOverviewWoundMeasurementDate = "SolreVexWoundOverviewWoundMeasurementDate";
		const string SolreVexWoundOverviewWoundAssessmentDate = "SolreVexWoundOverviewWoundAssessmentDate";
		const string SolreVexWoundOverviewWoundMeasurements = "SolreVexWoundOverviewWoundMeasurements";
		const string SolreVexWoundOverviewTherapyStatus = "SolreVexWoundOverviewTherapyStatus";
		const string SolreVexWoundOverviewNewAssessment = "SolreVexWoundOverviewNewAssessment";
		const string SolreVexWoundOverviewDischarged = "SolreVexWoundOverviewDischarged";
		const string AssessmentsContinue = "AssessmentsContinue";
		const string AssessmentsHold = "AssessmentsHold";
		const string AssessmentsResume = "AssessmentsResume";
		const string AssessmentsDiscontinue = "AssessmentsDiscontinue";
		const string NewWoundPatientHeader = "NewWoundPatientHeader";
		const string AssessmentOverviewHeader = "To create an assessment for this wound site tap CREATE NEW ASSESSMENT";
		const string PreviousAssessmentSwitchText = "Show only the assessments I have submitted through this app.";
		const string AssementHelpMessage = "SolrevexWoundOverviewAssementHelpMessage";
		const string WoundOverviewWoundMeasurementsHeader = "WOUND VOLUME";
		const string WoundAssessmentDueHeader = "WoundAssessmentDueHeader";
		const string MWPFText = "MWPFText";
		const string WoundAssessmentDueSubHeaderText = "WoundAssessmentDueSubHeaderText";
		const String WoundAssessmentsListDateFormat = "WoundAssessmentsListDateFormat";
		const String WoundAssessmentDueCellItemHeader = "WoundAssessmentDueCellItemHeader";
		const String SupportContactNumber = "SupportContactNumber";
     
		#endregion

		#region << Controls >>
		/// <summary>
		/// Controls created once in the constructor; SetPhoneLayout places them, and PopulatingList
		/// and the server callbacks change their contents and visibility.
		/// </summary>
		EntityInfoHeader PatientHeader;
		StackLayout InformationHeaderLayout;
		Image InfoSectionImage;
		Label InfoLabel;
		Header MeasurementsHeader;
		LinearChart Measurements;
		ContentFrame WoundOverviewHeaderFrame;
		StackLayout AssessmentDueHeaderLayout;
		Header AssessmentDueHeader;
		Label AssessmentLblText;
		CustomListView AssessmentDueListView;
		StackLayout AssessmentDueStackLayout;
        ContentFrame AssessmentDueOverviewHeaderFrame;
        Header WoundGalleryHeader;
		ContentFrame WoundGalleryFrame;
		beldeLin.Controls.ImageGallery WoundGallery;
		Header AssessmentsListHeader;
		CustomListView WoundAssessments;
		Button AddAssessment;
		#endregion
		#region
		/// <summary>
		/// Patient, wound and assessment data handed in by the constructor; GetWoundList replaces
		/// assessments with the server's copy of the wound whose waWoundID matches, and it becomes
		/// null if none matches.
		/// </summary>
		iOnHealingDataEntities.GetPatientInfo patientInfo;
		int SolreVexPatientProfileId;
		int SolreVexWoundId;
		string  WoundName;
		string  WoundType;
		string assessedondate;
		iOnHealingDataEntities.GetWound assessments;
        LabeledSwitch previousAssessment;
        bool calledPopulate;
        StackLayout gridHeader;
        StackLayout stackLayoutIndicator;
        ActivityIndicator indicator;
        AbsoluteLayout overlay;
        /// <summary>
        /// Static, so one value is shared by every instance of this page, and the constructor
        /// resets it to false. While it is true, Populate skips the local list build and the
        /// info-text download, and OnAppearing runs RePopulate, which sets it back to false after
        /// refetching.
        /// </summary>
        public static bool ShallCallAPI=false;
        string WoundTypeCode;
        String WoundTypeCodeText;

        /// <summary>
        /// Assessment cycle bounds in dd/MMM/yyyy form, set only by OnAssessmentDueItemSelected and
        /// handed to the create page; the same-named locals in PopulateAssessmentDueList hide these
        /// fields.
        /// </summary>
        String cycleDateFrom;
        String cycleDateTo;
        /// <summary>
        /// The assessments whose images the gallery shows: the whole list when the switch is off,
        /// or only those whose ProviderEmailAddress matches the signed-in profile when it is on.
        /// PopulatingList sets it before starting GetAllWoundAssessmentsImages, which reads it
        /// inside its callback.
        /// </summary>
        List<iOnHealingDataEntities.GetAssessment> selectedAssessmentsToDisplay;
        List<WoundData> PendingAssessments;
        /// <summary>
        /// Rows for AssessmentDueListView, rebuilt from scratch on each PopulateAssessmentDueList
        /// call.
        /// </summary>
        List<AssessmentDueCellItem> AssessmentDueItemsList;
        /// <summary>
        /// Row model for the WoundAssessments list. PopulatingList sets EntityId, WoundDimensions,
        /// AssessmentDate, EvaluationDate, Volume and TherapyStatus; EntityId is the row's position
        /// in the filtered assessments list, counting from 0, and OnItemSelected passes it to the
        /// assessment overview page.
        /// </summary>
        class CellItem
        {
            public CellItem()
            {
            }

            public String EntityType { get; set; }
            public String AssessmentDate { get; set; }
            public String EvaluationDate { get; set; }
            public Double Volume { get; set; }
            public String WoundMeasurementDate { get; set; }
            public String WoundDimensions { get; set; }
            public String TherapyStatus { get; set; }
            public Int32 EntityId { get; set; }
            public DateTime AssessmentDateDate { get; set; }
            public DateTime WoundMeasurementDateDate { get; set; }
            public Boolean NewIndicator { get; set; }
            public Boolean OpenIndicator { get; set; }
            public override string ToString()
            {
                return WoundMeasurementDate;
            }
        }

        #endregion
		#region << Constructors >>
		/// <summary>
		/// Builds the controls and stores the given data, then chooses the layout last through
		/// Setlayout. woundTypeCode may be null; it is sent to DownloadRequiredFiles and decides
		/// which create-page call OnAddWoundAssessment makes.
		/// </summary>
		public SolreVexPatientWoundOverviewPage(	
			iOnHealingDataEntities.GetPatientInfo _patientInfo,
			int solreVexWoundId,
			string _WoundName,
			string _woundType,
			string _assessedon,
			iOnHealingDataEntities.GetWound _assessments,
            List<WoundData> pendingAssessments,
			string woundTypeCode=null, 
			bool shallCallAPI = false    
                                  
		){

            // ThemeColor is set first because the controls created below copy its value into their
            // own colour properties when they are built.
            ThemeColor         = IonColors.OutcomesThemeBackgroundColor;
            this.Title         = Internationalization.Translate(SolreVexWoundOverviewTitle);
           
                
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SolreVexWoundOverviewBackTitle));

            // _assessedon is the third line of the patient header until PopulatingList replaces
            // that line with the newest assessment's date.
            assessedondate = _assessedon;
			SolreVexPatientProfileId = _patientInfo.PatientID;
			SolreVexWoundId = solreVexWoundId;
            patientInfo = _patientInfo;
            selectedAssessmentsToDisplay = new List<GetAssessment>();
            PendingAssessments = pendingAssessments;
            ShallCallAPI=false;

			WoundName = _woundType;
			WoundType = _WoundName;
			assessments = _assessments;
            WoundTypeCode = woundTypeCode;
			// Despite its name this image shows info.png, set per platform below, and a tap on it
			// opens the help alert rather than navigating back.
			var BackButtonImage = new Image(){
				Aspect = Aspect.AspectFit,
				VerticalOptions = LayoutOptions.End
			};

			var backgesturecontent = new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
			};
			
			backgesturecontent.Tapped += async (sender, e) => {
				await Navigation.PopAsync();
			};

			var gesturecontent = new TapGestureRecognizer
			{
				NumberOfTapsRequired = 1,
			};
			// Tapping the info icon in the title bar shows the assessment help message tinted with
			// the theme colour.
			gesturecontent.Tapped += async (sender, e) => {		
				await DisplayOKAlertWithoutTitle(
					AssementHelpMessage,
                    ThemeColor,
					false
				);
			};
			BackButtonImage.GestureRecognizers.Add(gesturecontent);
			var PageTitle = new Label(){
				Text = Internationalization.Translate(SolreVexWoundOverviewTitle),
                TextColor = ThemeColor,
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Start
			};
			var BorderForStack = new BoxView(){Color = Color.FromHex("#e6ebed"),  HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start};
			var BoxView1 = new BoxView() { WidthRequest = 30, HeightRequest = 30, Opacity = 0, HorizontalOptions =LayoutOptions.End,VerticalOptions=LayoutOptions.CenterAndExpand};
			var container = new StackLayout
			{
				Children = { PageTitle, BackButtonImage },Orientation = StackOrientation.Horizontal,BackgroundColor = Color.FromHex("#e6ebed"),Margin=0
			};
			var BorderForStack1 = new BoxView(){HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End };

            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                gridHeader = new StackLayout
                { Children = {BorderForStack,container }, Orientation=StackOrientation.Vertical, BackgroundColor = Color.FromHex("#e6ebed"),Padding = new Thickness(0,0,0,1),Margin=0

                };
            }
            if(Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                gridHeader = new StackLayout
                {
                    Children = { container }, Orientation = StackOrientation.Vertical, BackgroundColor = Color.FromHex("#e6ebed"), Padding = new Thickness(0, 0, 0, 1), Margin = 0

                };
            }
            int menupadding = 0;


            // Platform-specific sizing of the title bar; menupadding receives the navigation bar
            // height reported by the platform's IDeviceData service.
            switch (Xamarin.Forms.Device.RuntimePlatform)
			{

				case Device.Android:
					menupadding =  Xamarin.Forms.DependencyService.Get<Helpers.IDeviceData>().GetNavigationBarHeightValue() ;
					BackButtonImage.WidthRequest  = 30;
					BackButtonImage.HeightRequest = 30;
					BackButtonImage.HorizontalOptions = LayoutOptions.EndAndExpand;
					BackButtonImage.VerticalOptions = LayoutOptions.CenterAndExpand;
					BackButtonImage.Source = "info.png";
					BackButtonImage.Margin = new Thickness(  0,10 ,  10 , 10) ;
					BorderForStack.Color = Color.FromHex("#e6ebed");
					BorderForStack.Opacity = 1;
					PageTitle.FontSize = 19;
					PageTitle.HeightRequest = 40;
					PageTitle.HorizontalOptions = LayoutOptions.Start;
					PageTitle.FontFamily = "Roboto-Medium.ttf";
					PageTitle.HeightRequest = 48;
					gridHeader.Children.Add(BorderForStack);
					break;
				case Device.iOS:
					Helpers.IDeviceData iDeviceDataiOS = Xamarin.Forms.DependencyService.Get<Helpers.IDeviceData>();
					string device = iDeviceDataiOS.GetDeviceExactname();
					menupadding =  iDeviceDataiOS.GetNavigationBarHeightValue() ;
					BackButtonImage.WidthRequest = 30;
					BackButtonImage.HeightRequest = 30;
					BorderForStack.HeightRequest = 0;
					BorderForStack1.Color = Color.FromHex("#909394");
					BorderForStack1.HeightRequest = 1;
					BorderForStack1.Opacity = 0.5;
					gridHeader.Children.Add(BorderForStack1);
					// A value of -1 falls back to a fixed height of 30; otherwise the title is 4
					// units shorter than the bar, so a bar of 44 gives 40.
					PageTitle.HeightRequest = (menupadding==-1) ? 30 : menupadding - 4;
					PageTitle.HorizontalOptions=LayoutOptions.CenterAndExpand; 
					BackButtonImage.HorizontalOptions = LayoutOptions.End;
					BackButtonImage.Margin = new Thickness(  0  ,  10 , 10 , 10) ;
					BackButtonImage.Source = "info.png";
					break;
			}

            // StrTitle and StrContent are filled further down from patientInfo, and PopulatingList
            // later rewrites StrContent with the newest assessment date.
            PatientHeader = new EntityInfoHeader(NewWoundPatientHeader, "WoundIcon.png", "", true, false) { ThemeColor = ThemeColor , Padding = new Thickness(0, 0, 10, 0)};

            InformationHeaderLayout = new StackLayout() {
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (10,5,10,5),
				Spacing = 5,
				BackgroundColor = Color.Transparent,
				HeightRequest = 80
			}; 

			InfoSectionImage = new Image {
				Source = ImageSource.FromFile ("info.png"),
				Aspect = Aspect.AspectFill,
				WidthRequest = 45,
				HeightRequest = 45,
				Margin = new Thickness (0, 0, 5, 0),
				VerticalOptions = LayoutOptions.Center
			}; 

			InfoLabel = new Label {
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				Style = IonStyles.CellLabelMediumStyleBold
			}; 

			InformationHeaderLayout.Children.Add (InfoSectionImage);
			InformationHeaderLayout.Children.Add (InfoLabel);

			// The due-assessment header and its frame start hidden and are shown only when
			// PopulateAssessmentDueList finds at least one cycle range for this wound.
			AssessmentDueHeader = new Header(WoundAssessmentDueHeader, true, typeStyle: LabelTypeStyle.SemiBoldStyle, typeViewStyle: LabelTypeViewStyle.LabelWithDesc);
            AssessmentDueHeader.IsVisible = false;

            AssessmentLblText = new Label() {
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				Style = IonStyles.CellLabelMediumStyleBold,
				Text = Internationalization.Translate(WoundAssessmentDueSubHeaderText),
				Margin=new Thickness(10,0,0,0)
			};

            AssessmentDueHeaderLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 5, 0, 5),
                BackgroundColor = Color.Transparent
            };

            AssessmentDueListView = new CustomListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ThemeColor = ThemeColor,
                HasUnevenRows = true,
            };

            AssessmentDueListView.IsPullToRefreshEnabled = false;
            // Rows are fixed height here, overriding the HasUnevenRows set in the initializer;
            // PopulateAssessmentDueList sizes the list from a 52-unit row.
            AssessmentDueListView.HasUnevenRows = false;
            AssessmentDueListView.ItemTemplate = new DataTemplate(typeof(SolreVexPatientWoundAssessmentDueCell));

            AssessmentDueStackLayout = new StackLayout() {
				HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
			};


			AssessmentDueStackLayout.Children.Add(AssessmentDueListView);
            AssessmentDueHeaderLayout.Children.Add (AssessmentLblText);
            AssessmentDueHeaderLayout.Children.Add(
                        new BoxView
                        {
                            Color = Color.FromHex("#e6ebed"),
                            WidthRequest = 100,
                            HeightRequest = 0.8,
                            Opacity = 1
                        });
            AssessmentDueHeaderLayout.Children.Add(AssessmentDueStackLayout);

            AssessmentDueOverviewHeaderFrame = new ContentFrame(
                            new List<View>() {
                    AssessmentDueHeaderLayout
                            }
            );
            AssessmentDueOverviewHeaderFrame.IsVisible = false;
			// The chart and its header are hidden by PopulatingList when the wound has no
			// assessments and shown again when it has some.
			MeasurementsHeader = new Header(WoundOverviewWoundMeasurementsHeader, true, typeStyle: LabelTypeStyle.SemiBoldStyle, typeViewStyle: LabelTypeViewStyle.LabelWithDesc);
			Measurements = new LinearChart
			{
				chartTitleText = Internationalization.Translate(SolreVexWoundOverviewWoundMeasurementsChartTitle),
				chartTitleColor = ThemeColor,
				xAxisTitleText = Internationalization.Translate(SolreVexWoundOverviewWoundMeasurementsChartX),
				xAxisTitleColor = ThemeColor ,
				yAxisTitleText = Internationalization.Translate(SolreVexWoundOverviewWoundMeasurementsChartY) + " " + Internationalization.Translate("centimeter") +cubic,
				yAxisTitleColor = ThemeColor,
				HeightRequest = 160,
				Padding = new Thickness(0,5,0,0)
			};
            // The chart carries a single Volume series, so its legend is hidden.
            Measurements.LChart.Legend.IsVisible = false; 

			WoundGalleryHeader = new Header (SolreVexWoundOverviewWoundImageGalleryHeader, true, typeStyle: LabelTypeStyle.SemiBoldStyle, typeViewStyle: LabelTypeViewStyle.LabelWithDesc);
			WoundGallery = new ImageGallery(){  SetThemeColor = ThemeColor, withImageIndicators=false, withcurrentImageTitle=true, HeightRequest=300,IsVisible=true
			};
            // Binding the header's IsVisible to the gallery's IsVisible makes the header appear
            // and disappear together with the gallery whenever PopulatingList or the image
            // callback toggles it.
            WoundGalleryHeader.BindingContext = WoundGallery;
            WoundGalleryHeader.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));
            List<GalleryImage> imageListForIndicator = new List<GalleryImage>();
            // On Android the gallery starts with one placeholder image dated a year back, since
            // the list is always empty at this point; GetAllWoundAssessmentsImages later sets a
            // new image source.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                if (imageListForIndicator.Count == 0)
                {

                    imageListForIndicator.Add(new GalleryImage()
                    {
                        Date = DateTime.Now.AddYears(-1),
                        Title = "",
                        Image = "EmptyImage.png"
                    });
                }
                if (imageListForIndicator.Count > 0)
                {
                    WoundGallery.SetImageSource(imageListForIndicator.OrderBy(x => x.Date).ToList());
                }
            }                  

            // Spinner shown in the gallery area while images load; GetAllWoundAssessmentsImages
            // stops and hides it 20 seconds after setting a non-empty image list.
            indicator = new Xamarin.Forms.ActivityIndicator
            {
                Color = Color.LightBlue,
                IsRunning = true,
                IsEnabled = true,
                IsVisible = true,
                VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
            };
            stackLayoutIndicator = new StackLayout
            {
                Children = { indicator },
                HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,

            };
      
            // The overlay puts the spinner and the gallery in the same space: the gallery fills
            // the whole area through proportional bounds (0, 0, 1, 1), and the spinner is centred
            // at (0.5, 0.5) with its own size.
            overlay = new AbsoluteLayout() {
		    HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };
            AbsoluteLayout.SetLayoutFlags(WoundGallery, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(WoundGallery, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackLayoutIndicator, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(stackLayoutIndicator, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            // Children added later are drawn above earlier ones, so the gallery lies over the
            // spinner.
            overlay.Children.Add(stackLayoutIndicator);
            overlay.Children.Add(WoundGallery);

            AssessmentsListHeader = new Header (SolreVexWoundOverviewAssessmentsListHeader, true, typeStyle: LabelTypeStyle.SemiBoldStyle, typeViewStyle: LabelTypeViewStyle.LabelWithDesc);
			WoundAssessments = new CustomListView() {
				VerticalOptions = LayoutOptions.FillAndExpand,
				ThemeColor = ThemeColor,
				HeightRequest = 500
			};
			WoundAssessments.IsPullToRefreshEnabled = false;
			WoundAssessments.HasUnevenRows = true;
			WoundAssessments.ItemTemplate = new DataTemplate (typeof(SolreVexPatientWoundAssessmentCell));
			// Switch that limits the history list, the chart and the gallery to assessments
			// submitted under the signed-in user's email; each toggle reruns PopulatingList
			// through OnSwitchToggled.
			previousAssessment = new LabeledSwitch(PreviousAssessmentSwitchText, SwitchLabelTypeStyle.LabelPlainTheme, SwitchLabelTypeStyle.NormalStyle, SwitchLabelTypeStyle.HideLabel){HiddenTopSeparator=true, SetThemeColor=ThemeColor, IsThemeColorOnLabel=true} ;
            previousAssessment.Padding = new Thickness(10, 0, 10, 10);

            // StyleId and AutomationId both take the resource key, which gives UI automation an
            // identifier that does not change with the translated button text.
            AddAssessment = new Xamarin.Forms.Button () {
				StyleId = SolreVexWoundOverviewNewAssessment,
				AutomationId = SolreVexWoundOverviewNewAssessment,
				Text = Internationalization.Translate(SolreVexWoundOverviewNewAssessment),
				Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
				BackgroundColor = ThemeColor
			};

			// Frame for the info row whose label DownloadRequiredFiles fills with the wound type
			// text.
			WoundOverviewHeaderFrame = new ContentFrame (
				new List<View> () {
					InformationHeaderLayout
				}
			);
			App.CleanUpSessionMediaAndChatMessages ();
	
			if (!(patientInfo == null)) {
                PatientHeader.StrTitle = patientInfo.PatientDisplayName;
				// The content joins WoundName, WoundType and the assessed-on text with line
				// breaks, the same shape PopulatingList uses when it rewrites it.
				PatientHeader.StrContent = WoundName + Environment.NewLine + WoundType + Environment.NewLine + assessedondate;
			
			}


            NavigationPage.SetTitleView(this, container); //For hiding the old iOS Navigation Bar
            // Runs last, after every control that SetPhoneLayout arranges has been created.
            Setlayout();

          

		}

        #endregion


        #region <SetTabletLayout>
        /// <summary>
        /// Only defers to the base class; unlike SetPhoneLayout it creates no WoundGalleryFrame or
        /// page content here.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }
        #endregion


        #region <SetPhoneLayout>
        /// <summary>
        /// Builds the whole page: a scroll view holding the patient header, info row,
        /// due-assessment section, gallery, chart, switch and history list, with the add button and
        /// the footer placed below it outside the scroll view, so the button stays in view while
        /// the list scrolls.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
          
            // The gallery frame follows the gallery's visibility through the same binding as its
            // header, so hiding the gallery hides the whole section.
            WoundGalleryFrame = new ContentFrame (new List<View>() { overlay });
            WoundGalleryFrame.BindingContext = WoundGallery;
            WoundGalleryFrame.SetBinding( IsVisibleProperty, new Binding( IsVisibleProperty.PropertyName, BindingMode.OneWay ) );


			var stackcontent = new StackLayout {
			Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = 0,
				Margin = 0,
				Children = {
						new ContentView{ // To shift the content vertical
							HeightRequest=10
					},
						new ContentVerticalStartLayout (
								new List<View> () {
										new ContentFrame (
											new List<View> () {
												PatientHeader
											}
										   ){ VerticalOptions=LayoutOptions.Start,Margin=new Thickness(10,0,10,10)},
										WoundOverviewHeaderFrame,
										AssessmentDueHeader,
                                        AssessmentDueOverviewHeaderFrame,
										WoundGalleryHeader,
										WoundGalleryFrame,
										MeasurementsHeader,

                                        new ContentFrame (
                                            new List<View> () {
                                                            Measurements
                                                        }),
                                        AssessmentsListHeader,
                                         previousAssessment,

										new ContentFrame (
											new List<View> () {
												WoundAssessments
											}
										)
									}
                                                ),

							new ContentView {
							HeightRequest=30
							// Bottom spacing
							}
						}
                    };
                scrollView = new CustomScrollView
            {
				Content = stackcontent
            };

            // The expanding empty ContentView between the scroll view and the button pushes the
            // button and the SetiPhoneXFooter view to the bottom of the page.
            var stackOnFooterBar = new StackLayout
					{
					    Orientation = StackOrientation.Vertical,
					    VerticalOptions = LayoutOptions.FillAndExpand,
					    Spacing = 0,
					    Padding = 0,
					    Margin = 0,
					    Children = {
					    scrollView,
					   new ContentView {
						    	VerticalOptions = LayoutOptions.FillAndExpand
                                    },
					    AddAssessment,
					    SetiPhoneXFooter ()
					}
					};
					Content = stackOnFooterBar;

                                                                  
		}
        #endregion

        #region <Populate>
        /// <summary>
        /// Downloads file and populates patient info list
        ///
        /// </summary>
		public async void Populate()
		{

        // Shows the wait indicator, then, unless ShallCallAPI is set, builds the list and chart
        // from the data given to the constructor and loads the wound type text, before refreshing
        // from the server through GetWoundList. It is async void, so OnAppearing carries on
        // without waiting, and the empty catch drops any failure.
        base.WaitShow("PleaseWait");

         calledPopulate = true;
            try
        {
                // We don't call API if we are returning from a child page , We just populate image data.
                if (!ShallCallAPI)
                {
                    // PopulatingList runs first with the constructor's assessments so the page
                    // shows data before the server reply arrives; GetWoundList runs it again with
                    // the fetched wound.
                    PopulatingList();
                    await DownloadRequiredFiles(WoundTypeCode);
                }
                await GetWoundList();
                await Task.Delay(100);
                await base.WaitDismiss();
        }
        catch (Exception ex)
        {
        }
      
		}

        #endregion

		private void PopulateAssessmentDueList() {
            // Builds one row per cycle range of this wound in
            // App.SessionState.PendingAssessmentsList; callers check that list for null first. An
            // empty result hides both the due header and its frame.
            AssessmentDueItemsList = new List<AssessmentDueCellItem>();

				foreach (var assessementdue in App.SessionState.PendingAssessmentsList.Wounds)
                {
					// Several entries for the same wound each add their ranges; the count check
					// only skips entries whose range list is empty.
					if (assessementdue.WoundID == SolreVexWoundId && assessementdue.CycleRanges.Count >0) 
					{
						foreach (var item in assessementdue.CycleRanges) {

                            AssessmentDueCellItem assessmentCellObj = new AssessmentDueCellItem();
                            assessmentCellObj.AssessmentDueHeader = Internationalization.Translate(WoundAssessmentDueCellItemHeader);
                            
							CultureInfo provider = new CultureInfo("es-ES");

                            // The quoted slashes are literal, not the culture's date separator,
                            // and are then turned into spaces, giving dd MMM yyyy with the month
                            // abbreviation of the current culture.
                            string cycleDateFrom = item.FromDate.Value.ToString("dd'/'MMM'/'yyyy").Replace("/", " ");
                            string cycleDateTo = item.ToDate.Value.ToString("dd'/'MMM'/'yyyy").Replace("/", " ");

                            // The row text is the from-date, a space, a hyphen, a space and the
                            // to-date; OnAssessmentDueItemSelected splits it at the first hyphen,
                            // so this exact separator must be kept.
                            assessmentCellObj.AssessmentDueCycleRange = cycleDateFrom +" - "+ cycleDateTo;
                            AssessmentDueItemsList.Add(assessmentCellObj);
                            
						}
					}
                } 

                if (AssessmentDueItemsList != null && AssessmentDueItemsList.Count > 0)
                {

                    var timesheets1 = AssessmentDueItemsList.ToList();

                    AssessmentDueListView.ItemsSource = timesheets1;

                    // Height is 52 units per row plus 10, so three cycles give 3 × 52 + 10 = 166
                    // and the list is tall enough for every row inside the page's scroll view.
                    AssessmentDueListView.HeightRequest = (timesheets1.Count * 52) + 10;

                    AssessmentDueHeader.IsVisible = true;
                    AssessmentDueOverviewHeaderFrame.IsVisible = true;

                }
                else
                {
                    AssessmentDueOverviewHeaderFrame.IsVisible = false;
                    AssessmentDueHeader.IsVisible = false;
                }
		
		}

		private void PopulatingList()
		{
            // Rebuilds the history list, header date, chart and gallery from assessments and the
            // switch state. An exception anywhere is caught and dropped, so the steps before it
            // stay applied and the later ones are skipped.
            try
            {
                // A null wound or one with no assessments goes to the else branch, which hides the
                // gallery, the chart and the chart header.
                if (!(assessments == null) && assessments.assessments.Count > 0) {
					var WoundNameList = new List<CellItem>();
                    var lstMyWoundNameList = new List<CellItem>();


                  
              
					CellItem item = null;
                    int entityID = 0;
                    // Assessments with id 0 are dropped, and the filtered list is written back
                    // into assessments.assessments itself, so the object shared with the caller
                    // and with the child pages it is later handed to holds only nonzero ids.
                    List<iOnHealingDataEntities.GetAssessment> listNew = new List<GetAssessment>();
                    foreach (iOnHealingDataEntities.GetAssessment _assessment in assessments.assessments)
                    {
						if (!(_assessment.assessmentsId == 0))
						{
							listNew.Add(_assessment);
						}
					}
					assessments.assessments.Clear();
					assessments.assessments.AddRange(listNew);
					foreach (iOnHealingDataEntities.GetAssessment _assessment in assessments.assessments)
                    {
						if (!(_assessment.assessmentsId == 0))
						{
							item = new CellItem();
                            // entityID counts only kept rows, so EntityId equals the assessment's
                            // index in the filtered list; the third kept assessment gets 2.
                            item.EntityId = entityID;
							// Volume text is shown only when width, length and depth are all
							// present and nonzero; a null or zero in any of them shows -- instead,
							// while Volume still stores VolumeValue.
							if (_assessment.waWoundWidth != null && _assessment.waWoundLength != null && _assessment.waWoundDepth != null) {
							if ((_assessment.waWoundWidth == 0) || (_assessment.waWoundLength == 0) || (_assessment.waWoundDepth == 0)) {
                                item.WoundDimensions = $"{"Wound Volume"}: {"--"}";
                                }
                                else { item.WoundDimensions = $"{"Wound Volume"}: {_assessment.VolumeValue}cm{cubic}"; }
                            }
                            else
                            {
                                item.WoundDimensions = $"{"Wound Volume"}: {"--"}";
                            }

                                // waEvaluationDate is parsed with Convert.ToDateTime under the
                                // current culture and reformatted with the translated
                                // WoundAssessmentsListDateFormat pattern; a value that cannot be
                                // parsed throws and ends the rebuild through the outer catch.
                                item.AssessmentDate = string.IsNullOrEmpty(_assessment.waEvaluationDate) ? $"AssessedOn : --" : $"Assessed On  {Convert.ToDateTime(_assessment.waEvaluationDate).ToString(Internationalization.Translate(WoundAssessmentsListDateFormat))}";
                                item.EvaluationDate = _assessment.waEvaluationDate;
                                item.Volume = _assessment.VolumeValue;
                                item.TherapyStatus = _assessment.waTherapyStatus;
                             
                                  // Rows whose provider email matches the signed-in profile,
                                  // compared by lowering both sides, also go into the list shown
                                  // when the switch is on.
                                  if (_assessment.ProviderEmailAddress.ToLower() == App.SessionState.Profile.EmailAddress.ToLower())
                                  {
                                      lstMyWoundNameList.Add(item);
									
                                  }
								WoundNameList.Add(item);
								entityID++;
							

						}

					}


                    // Both lists sort by the EvaluationDate string in descending order, then by
                    // Volume ascending, so rows with equal date text show the smaller volume
                    // first.
                    var orderedWoundNameList = WoundNameList.OrderByDescending(X => X.EvaluationDate).ThenBy(Y=>Y.Volume).ToList();
                    var orderedListWoundNameList = lstMyWoundNameList.OrderByDescending(X => X.EvaluationDate).ThenBy(Y => Y.Volume).ToList();

                    // The header's assessed-on line comes from the first row of the full sorted
                    // list whatever the switch says; if filtering left no rows, this indexing
                    // throws and the rebuild stops in the outer catch.
                    string assessedonNew = string.IsNullOrEmpty(orderedWoundNameList[0].EvaluationDate) ? $"AssessedOn : --" : $"Assessed on {Convert.ToDateTime(orderedWoundNameList[0].EvaluationDate).ToString(Internationalization.Translate(WoundAssessmentsListDateFormat))}";   
                    PatientHeader.StrContent = WoundName + Environment.NewLine + WoundType + Environment.NewLine + assessedonNew;

					 if (Xamarin.Forms.Device.OS == TargetPlatform.Android)
					 {
						 WoundAssessments.SeparatorVisibility = SeparatorVisibility.None;
					 }

                    var lstGetAssessments = new List<GetAssessment>();

                    // Switch off: every kept assessment feeds the list, chart and gallery. Switch
                    // on: only those whose ProviderEmailAddress matches the profile email.
                    // selectedAssessmentsToDisplay must be set here, before the image download
                    // below starts.
                    if (previousAssessment.mySwitch.IsToggled == false) {
                        WoundAssessments.ItemsSource = orderedWoundNameList;
                        lstGetAssessments = assessments.assessments.OrderByDescending(X => X.waEvaluationDate).ThenBy(Y => Y.VolumeValue).ToList();
                        selectedAssessmentsToDisplay = assessments.assessments;

                    }
                    else
                    {
                        WoundAssessments.ItemsSource = orderedListWoundNameList;
                        var myAssessments = assessments.assessments.Where(X => X.ProviderEmailAddress.ToLower() == App.SessionState.Profile.EmailAddress.ToLower()).ToList();
                        selectedAssessmentsToDisplay = myAssessments;
                        lstGetAssessments = myAssessments.OrderByDescending(X => X.waEvaluationDate).ThenBy(Y => Y.VolumeValue).ToList();
                    }
					// Shown again here, since a rebuild with no assessments hides all three.
					WoundGallery.IsVisible =  MeasurementsHeader.IsVisible = Measurements.IsVisible = true;
                    // Started without awaiting: it is async void, so the chart below is built
                    // while the image request is still running.
                    GetAllWoundAssessmentsImages(); //Downloads images for gallery
					ObservableCollection<ChartDataModel> data = new ObservableCollection<ChartDataModel>();
                    double maxVolume = 0;
                    double minVolume = 0;

					// Only assessments with all three dimensions present are plotted, even when
					// one of them is zero, and those whose therapy status is "4" are left out.
					foreach (iOnHealingDataEntities.GetAssessment _assessment in lstGetAssessments) {
						if (_assessment.waWoundWidth != null && _assessment.waWoundLength != null && _assessment.waWoundDepth != null) {

                            if (!string.IsNullOrEmpty(_assessment.waTherapyStatus) && (_assessment.waTherapyStatus == "4"))
                            {
                                continue;
                            }
                                
                            // A date that fails to parse is logged, and the point is still
                            // plotted, at the default DateTime value, rather than dropped.
                            DateTime date1 = new DateTime();
                            try
                            {
                                date1 = Convert.ToDateTime(_assessment.waEvaluationDate);

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("Date time" + ex.Message);
                            }

                            data.Add(new ChartDataModel(date1, _assessment.VolumeValue));

  
                            if (maxVolume < _assessment.VolumeValue) {
                                maxVolume = _assessment.VolumeValue;
                            }

                            if (minVolume > _assessment.VolumeValue) {
                                minVolume = _assessment.VolumeValue;
                            }

						}
					}
					// The points arrive in lstGetAssessments order, which is by descending date
					// text.
					Measurements.AddDataSeries(data, ThemeColor, "Volume", "date", "Value");

                    // The y axis is rebuilt each time: its step is maxVolume / 10 rounded up, and
                    // its top sits one step above the peak. A peak of 23.4 gives a step of
                    // Math.Ceiling(2.34) = 3 and a maximum of 26.4; a peak of 0 gives a step of 0.
                    Measurements.LChart.SecondaryAxis = new Syncfusion.SfChart.XForms.NumericalAxis()
                    {
                        Maximum = maxVolume + Math.Ceiling(maxVolume/10),
                        Minimum = 0,
                        Interval = Math.Ceiling(maxVolume / 10),
                        Title = Measurements.YAxisTitle
                    };
				}

				else
				{
                    WoundGallery.IsVisible = MeasurementsHeader.IsVisible = Measurements.IsVisible = false;

				}
            }
            catch (Exception ex)
            {
            }
		}

		private void OnItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below raises ItemSelected again with a null item; this early
			// return ends that second call, and the cleared selection lets the same row be tapped
			// again.
			if (e.SelectedItem == null) {
				return;
			}
          

            var _item = (CellItem)e.SelectedItem;
            ((ListView)sender).SelectedItem = null; 

			var _TherapyStatus = ((CellItem)e.SelectedItem).TherapyStatus;
			// Opens the assessment overview with the shared assessments object and the row's
			// EntityId as its position in the filtered list, plus WoundTypeCodeText, which stays
			// null until DownloadRequiredFiles has stored the info text.
			Navigation.PushAsync(new SolreVexPatientWoundAssessmentOverviewPage (assessments, patientInfo, _item.EntityId, WoundName, WoundType, assessedondate, _TherapyStatus, WoundTypeCode, WoundTypeCodeText), true);
		}

        private void OnAssessmentDueItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            // The cycle dates are recovered from the row text built in PopulateAssessmentDueList,
            // because the row stores only that string.
            var _item = (AssessmentDueCellItem)e.SelectedItem;

            // For a row of the form dd MMM yyyy - dd MMM yyyy, IndexOf finds the separator hyphen,
            // and cutting one character earlier drops the space before it, giving the first date;
            // despite its name, strToDate holds the from-date.
            string strToDate = _item.AssessmentDueCycleRange.Substring(0, _item.AssessmentDueCycleRange.IndexOf("-") - 1);
            // Skipping two characters past the hyphen drops the hyphen and the space after it,
            // giving the second date, held in strFromDate.
            string strFromDate = _item.AssessmentDueCycleRange.Substring(_item.AssessmentDueCycleRange.IndexOf("-") + 2);
            // Spaces are turned back into hyphens so that "dd MMM yyyy" becomes "dd-MMM-yyyy"
            // before parsing. The month abbreviation was written in the current culture and is
            // parsed here with the same culture.
            string cycleFrmtoDateStr = strToDate.Replace(" ", "-");
            string cycleFormDateStr = strFromDate.Replace(" ", "-");

            var provider = CultureInfo.CurrentCulture;

            // ParseExact accepts only this exact pattern, so any change to the row format must
            // keep the day, the abbreviated month and the four-digit year separated by single
            // spaces.
            DateTime dTo = DateTime.ParseExact(cycleFrmtoDateStr, "dd-MMM-yyyy", provider);
            DateTime dFrom = DateTime.ParseExact(cycleFormDateStr, "dd-MMM-yyyy", provider);

            // dTo holds the first date and so becomes cycleDateFrom. Unquoted slashes in this
            // format are replaced by the current culture's date separator, unlike the quoted ones
            // used when the row was built.
            cycleDateFrom = dTo.ToString("dd/MMM/yyyy");
            cycleDateTo = dFrom.ToString("dd/MMM/yyyy");

            ((ListView)sender).SelectedItem = null;

            // The create page receives the selected row, the literal "1" and both cycle bounds;
            // the add button opens the same page without a row or cycle dates.
            Navigation.PushAsync(new SolreVexCreatePatientWoundPage(patientInfo, assessments, _item, "1", WoundName, WoundType, WoundTypeCode, WoundTypeCodeText, cycleDateFrom, cycleDateTo), true);

        }

        void OnChartSelection(object sender, ChartSelectionChangeEventArgs e)
        {
            try
            {
                // Moves the gallery to the image whose Date equals the selected point's x value;
                // both come from Convert.ToDateTime of the same waEvaluationDate, so an assessment
                // with images has an exact match.
                if (this.WoundGallery.GalleryImageCollection != null && this.WoundGallery.GalleryImageCollection.Count > 0)
                {
                    // First throws when no image has that exact date, as for a plotted assessment
                    // without images, and the empty catch then leaves the gallery where it is.
                    int index = this.WoundGallery.GalleryImageCollection.IndexOf(this.WoundGallery.GalleryImageCollection.First(x => x.Date == (DateTime)e.XValue));
                    if (this.WoundGallery.GalleryImageCollection.Count > 0) 
                        this.WoundGallery.SetIndex(index);
                }
            }
            catch
            {
                
            }
        }

		private async void GetAllWoundAssessmentsImages()
		{
			// Requests the image list for this wound and rental order, keyed with the session ID,
			// and turns each blob file of each selected assessment into a gallery image. It is
			// async void, so PopulatingList does not wait for it, and its callback reads
			// selectedAssessmentsToDisplay as it stands when the reply arrives.
			var providerservice = new ProviderServices();
            var Data = new Dictionary<string, string>();
			
            // WoundID is read from assessments, which PopulatingList only calls this with when the
            // wound is non-null and has assessments.
            Data.Add("WoundID",this.assessments.waWoundID.ToString());
            Data.Add("RentalOrderNo",this.patientInfo.RONumber);



            Data.Add("key",App.SessionState.Session.SessionID);
            await providerservice.GetWoundAssessmentImageList(
				Data,
				new Command<iOnHealingDataEntities.GetWoundAssessmentImageResponse>(
					async(getWoundAssessmentImageResponseObj) => 
					{
						
                        if(getWoundAssessmentImageResponseObj!=null)
						{
                            if (getWoundAssessmentImageResponseObj.Sequence!= null)
                            {
                                List<GalleryImage> listImages = new List<GalleryImage>();
                                if (selectedAssessmentsToDisplay != null)
                                {
                                    foreach (var assessmentItem in selectedAssessmentsToDisplay)
                                    {
                                      // Images are matched to assessments by SequenceID equal to
                                      // assessmentsId; only the first matching sequence is used,
                                      // and an assessment without one adds no images.
                                      var seq =   getWoundAssessmentImageResponseObj.Sequence.Where(X => X.SequenceID == assessmentItem.assessmentsId).FirstOrDefault();
                                        if (seq != null && seq.BlobFiles!=null)
                                        {
                                            // Defaults kept if conversion fails: no volume text,
                                            // and the current time as the image date.
                                            string _valueFromAssessment = "";
                                            DateTime _assessmentDate = DateTime.Now;
                                            try
                                            {
                                                _valueFromAssessment = assessmentItem.VolumeValue.ToString();

                                                // A null evaluation date dates the images at the
                                                // current time.
                                                _assessmentDate = assessmentItem.waEvaluationDate!=null ? Convert.ToDateTime(assessmentItem.waEvaluationDate) : DateTime.Now;
                                            }
                                            catch (Exception ex)
                                            {

                                                var msg = ex.Message + "\n" + ex.StackTrace;
                                            }

                                            foreach (var blobFile in seq.BlobFiles)
                                            {

                                                try
                                                {
                                                    string assessment = "";

                                                    assessment = _assessmentDate.ToString("dd MMM yyyy");
                                                    try
                                                    {
                                                         // The title is the date alone when the volume text
                                                         // is empty, "0" or "0.0"; otherwise it is the date,
                                                         // a hyphen, the volume and a cm unit suffix.
                                                         if (!string.IsNullOrEmpty(_valueFromAssessment) && (_valueFromAssessment != "0" && _valueFromAssessment !="0.0"))
                                                        {
                                                            assessment = _assessmentDate.ToString("dd MMM yyyy") + " - " + _valueFromAssessment + "cm" + Convert.ToChar(179);
                                                        }
                                                        else
                                                        {
                                                            assessment = _assessmentDate.ToString("dd MMM yyyy");
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        
                                                    }
                                                   

                                                    // The image address carries the blob's ImageKey and
                                                    // the session ID as query parameters, so the gallery
                                                    // can load each picture by URL.
                                                    string image 
                                                        = WSHelperHelper.GetWoundImagesBaseUrl() + WSHelperHelper.Verbs.GET_WOUND_ASSESSMENT_IMAGE_BASE_URL
                                                                         + "?imageKey=" + blobFile.ImageKey.ToString () +
                                                                         "&key=" + App.SessionState.Session.SessionID ;
                                            
                                                    GalleryImage obj = new GalleryImage ();
                                                    obj.Title = assessment;
                                                    obj.Date = _assessmentDate;

                                                    obj.Image = image;

                                                    listImages.Add (obj);

                                                }
                                                catch (Exception ex)
                                                {

                                                    var msg = ex.Message + "\n" + ex.StackTrace;
                                                }

                                            }

                                        }
                                    }
                                }

                                // As in the constructor, Android never gets an empty gallery: a
                                // placeholder dated a year back is added when no blob produced an
                                // image.
                                if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
                                {
                                    if (listImages.Count == 0)
                                    {

                                        listImages.Add(new GalleryImage()
                                        {
                                            Date = DateTime.Now.AddYears(-1),
                                            Title = "",
                                            Image = "EmptyImage.png"
                                        });
                                    }
                                }



                                if (listImages.Count > 0)
                                {

                                    WoundGallery.IsVisible = true;

                                    WoundGallery.SetImageSource(listImages.OrderBy(x => x.Date).ToList());// Adding sorting here for the graph sync
                                    // The spinner keeps running for 20 seconds after the images
                                    // are set, then all three of its flags are cleared; when the
                                    // list is empty or the response has no data the gallery is
                                    // hidden and the spinner is left as it is.
                                    await Task.Delay(20000);
                                    indicator.IsRunning = indicator.IsEnabled = indicator.IsVisible = false;
                                }
                                else
                                {
                                    WoundGallery.IsVisible = false;
                                }
							}
                            else
                            {
                                WoundGallery.IsVisible = false;
                            }
						}
                        else
                        {
                            WoundGallery.IsVisible = false;
                        }
					}),
				new Command (async (object o) => 
				{
                        // The three failure commands only dismiss the wait indicator and clear the
                        // processing flag; the gallery keeps whatever it showed before.
                        await WaitDismiss ();
                        base.IsProcessingOff();
				}), 
				new Command<HttpResponseMessage> (async (HttpResponseMessage ionrestResponse) => {
                        await WaitDismiss ();
                        base.IsProcessingOff();
				}),
				new Command<string> (async (strMessage) => {
                        await WaitDismiss ();
                        base.IsProcessingOff();
					})
			);

		}


		async Task<bool> GetWoundList()
		{
            // IsProcessing makes this return at once while another request holds the flag; every
            // exit returns true, so the result carries no success information.
            if (IsProcessing)
            {
                return true;
            }
            // The flag set here is cleared again in every callback and in the catch below.
            base.IsProcessingOn();
          
            base.WaitShow("PleaseWait");
            try
			{
				this.WoundAssessments.IsRefreshing = true;
                var providerservice = new ProviderServices();

                // The service returns every wound of the patient's rental order number; the
                // callback keeps only the one with this page's wound id.
                await providerservice.getWoundAssessmentsInfo(
                            this.patientInfo.RONumber,
                            new Command<GetWoundAssessmentMuleResponse>(

                                async (assessmentResponse) =>
                                {
                                    if (assessmentResponse != null && assessmentResponse.Wound != null)
                                    {
                                        try
                                        {
                                            // The id is read from the current assessments before
                                            // it is replaced. If no wound matches, assessments
                                            // becomes null and PopulatingList hides the gallery
                                            // and chart; if assessments is already null, this read
                                            // throws and the error alert is shown.
                                            int? woundId = assessments.waWoundID;
                                            assessments = assessmentResponse.Wound.Where(x => x.waWoundID == woundId).FirstOrDefault();
                                            PopulatingList();
                                            await WaitDismiss();
                                            
                                            base.IsProcessingOff();
                                        }
                                        catch
                                        {
                                            await WaitDismiss();
                                            // A false result from the alert opens the phone dialer
                                            // with the translated support number through a tel:
                                            // URI.
                                            if (! await base.DisplayPositiveNegativeAlert(
                                                Internationalization.Translate("OOPSErrorHeader"),
                                                Internationalization.Translate("OOPSErrorMessage"),
                                                "OK",
                                                "Call PELDERIO"))
                                            {
                                                Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                            }

                                            base.IsProcessingOff();
                                        } 

                                      
                                    }
                                    else
                                    {
                                        await WaitDismiss();
                                        base.IsProcessingOff();
                                    }

                                }),

                            new Command(async (object o) =>
                            {
                                await WaitDismiss();
                                base.IsProcessingOff();
                            }),
                            new Command<HttpResponseMessage>(async (ionrestResponse) =>
                            {
                                await WaitDismiss();
                                base.IsProcessingOff();
                            }),
                            new Command<string>(async (strMessage) =>
                            {
                                await WaitDismiss();
                                base.IsProcessingOff();
                            })
                        );

                    await WaitDismiss();
				}
				catch (Exception ex)
				{
					await WaitDismiss ();
					var msg = ex.Message + "\n" + ex.StackTrace;
					base.IsProcessingOff();
				}
                this.WoundAssessments.IsRefreshing = false;
				return true;
		}
		private async void OnAddWoundAssessment(object sender, EventArgs e)
        {
            // Without a wound type code the create page gets null for both the code and its text;
            // otherwise both are passed on, and the trailing true is passed either way.
            if (WoundTypeCode == null)
            {
                await Navigation.PushAsync(new SolreVexCreatePatientWoundPage(this.patientInfo, assessments, null, "1", WoundName, WoundType, null, null, null, null, true), true);
            }
            else
            {
                await Navigation.PushAsync(new SolreVexCreatePatientWoundPage(this.patientInfo, assessments, null, "1", WoundName, WoundType, WoundTypeCode, WoundTypeCodeText, null, null, true), true);
                await WaitDismiss();
            }
		}
        
        public string GetReliableText(string _obtainedFileName)
        {
            // Only the "&reg;" entity is turned into its character; any other HTML entity is left
            // as it is.
            if (_obtainedFileName.Contains("&reg;"))
            {
                _obtainedFileName = _obtainedFileName.Replace("&reg;", "®");
            }
            return _obtainedFileName;
        }

        #region <DownloadRequiredFiles All Wound Standard Info (BOTH TEXT CONTENT AND WEB URL for images> >
        async Task<bool> DownloadRequiredFiles(string ItemType)
        {
            // Loads the info text for the given wound type code into InfoLabel and
            // WoundTypeCodeText, guarded by the same IsProcessing flag as GetWoundList; every exit
            // returns true.
            if (IsProcessing)
            {
                return true;
            }

            base.WaitShow("PleaseWait");
            base.IsProcessingOn();
            try
            {

                var providerservice = new ProviderServices();

                await providerservice.GetWoundTypeInfoText(
                                    ItemType,
                                    new Command<iOnHealingDataEntities.WoundTypeResponse>(

                                async (WoundTypeInfoData) => {
                                        if (WoundTypeInfoData != null)
                                        {
                                            // The body text passes through GetReliableText before
                                            // it is stored; WoundTypeCodeText is later handed to
                                            // the assessment overview and create pages.
                                            WoundTypeCodeText = InfoLabel.Text = GetReliableText(WoundTypeInfoData.Body_Text.ToString());

                                        base.IsProcessingOff();

                                        }
                                        else
                                        {
                                            base.IsProcessingOff();
                                            await Task.Delay(100);
                                        }
                                    }),

                                new Command(async (object o) =>
                                {
                                    // A general failure offers the same error alert and dial
                                    // option as GetWoundList; the HTTP and message failures go to
                                    // HandleConnectivityError instead.
                                    if (!(
                                        await DisplayPositiveNegativeAlert (
                                            Internationalization.Translate ("OOPSErrorHeader"),
                                            Internationalization.Translate ("OOPSErrorMessage"),
                                            "OK",
                                            "Call PELDERIO")))
                                    {
                                        Device.OpenUri (new Uri ("tel:" + Internationalization.Translate (SupportContactNumber)));
                                    }
                                    base.IsProcessingOff();
				}), 
				new Command<HttpResponseMessage> (async (ionrestResponse) => {
					await HandleConnectivityError (ionrestResponse);
                    base.IsProcessingOff();
				}),
				new Command<string> (async (strMessage) => {
					await HandleConnectivityError (strMessage);
                                    base.IsProcessingOff();
                                })
                            );
                await WaitDismiss();
            }
            catch (Exception ex)
            {
                base.IsProcessingOff();
                await WaitDismiss();
                var msg = ex.Message + "\n" + ex.StackTrace;
            }
            return true;
        }
        #endregion


        protected override void OnAppearing()
        {
            

            base.OnAppearing();

            // On Android, a pending added photo or scanned pages stop the whole refresh, the
            // due-assessment list included, so nothing is reloaded while they are pending.
            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                if ((App.SessionState.IsPhotoAdded) || (App.SessionState.ScannedDocPages.Count > 0))
                    return;
            }

            // Populate runs only while the session has not timed out; it is not awaited, so the
            // steps below run while it is still loading.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

                Populate();
            }


            if (( Xamarin.Forms.Device.RuntimePlatform == Device.iOS) || (App.SessionState.Pictures.Count() >=0))
            {
                // The processing flag is cleared first so that GetWoundList inside RePopulate is
                // not turned away by a request still marked as running.
                if (ShallCallAPI)
                {
                    base.IsProcessingOff();
                    RePopulate();
                }
            }

            // The due list is rebuilt on every appearance from the session's pending assessments,
            // or hidden when there are none.
            if (!(App.SessionState.PendingAssessmentsList == null) && App.SessionState.PendingAssessmentsList.Wounds.Count > 0)
            {
                PopulateAssessmentDueList();
            }
            else
            {
                    AssessmentDueOverviewHeaderFrame.IsVisible = false;
                    AssessmentDueHeader.IsVisible = false;
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();    
            // On Android, leaving the page with pictures in the session sends the
            // ManageWoundAssessmentsPage message with this page as sender.
            if ((Xamarin.Forms.Device.RuntimePlatform == Device.Android) && (App.SessionState.Pictures.Count() > 0))             
            {
				MessagingCenter.Send<SolreVexPatientWoundOverviewPage>(this, "ManageWoundAssessmentsPage");
            }
        }

         private async void RePopulate()                              
        {
            try
            {  
						// Refetches the wound through GetWoundList; on Android the due list is
						// rebuilt first, as OnAppearing also does on each appearance.
						if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
						{
							if (!(App.SessionState.PendingAssessmentsList == null) && App.SessionState.PendingAssessmentsList.Wounds.Count > 0)
							{
								PopulateAssessmentDueList();
							}
							else
							{
								AssessmentDueOverviewHeaderFrame.IsVisible = false;
								AssessmentDueHeader.IsVisible = false;
							}
						}
					    await GetWoundList();
                        // ShallCallAPI is cleared only after GetWoundList completes, so an
                        // appearance during the fetch still sees it set.
                        ShallCallAPI = false;
            }
            catch (Exception ex)
            {
                var msg = ex.Message + "\n" + ex.StackTrace;

            }
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();

			// Each subscription here has a matching removal in UnRegisterEvents, so a handler
			// added in one must also be removed in the other to avoid duplicate calls.
			if (Measurements != null)
			{
				Measurements.RegisterEvents();
				Measurements.ChartSelectionChangeEvent += OnChartSelection;
			}
			if (WoundGallery != null)
			{
				WoundGallery.RegisterEvents();
			}
			if (WoundAssessments != null)
			{
                WoundAssessments.ItemSelected += OnItemSelected;
			}
			if (AddAssessment != null)
			{
				AddAssessment.Clicked += OnAddWoundAssessment;
			}

            if (previousAssessment != null)
            {
                previousAssessment.RegisterEvents();
                previousAssessment.CustomSwitchToggled += OnSwitchToggled;

            }
            if (AssessmentDueListView != null)
            {
                AssessmentDueListView.ItemSelected += OnAssessmentDueItemSelected;
            }
            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                // On Android the create page signals this page through MessagingCenter with the
                // key SolreVexPatientWoundOverviewPage, which triggers RePopulate.
                Xamarin.Forms.MessagingCenter.Subscribe<SolreVexCreatePatientWoundPage>(this, "SolreVexPatientWoundOverviewPage", (sender) =>
                {
                    RePopulate();
                });
            }
        }

        public void OnSwitchToggled(object sender, EventArgs e)
        {
            // Toggling the switch rebuilds the list, chart and gallery from the current
            // assessments without refetching the wound, though the gallery image request in
            // PopulatingList still runs.
            PopulatingList();
        }


        public override void UnRegisterEvents()
        {
            // Mirrors RegisterEvents step by step, detaching the same handlers from the same
            // controls.
            base.UnRegisterEvents();
			if (Measurements != null)
			{
				Measurements.UnRegisterEvents();
				Measurements.ChartSelectionChangeEvent -= OnChartSelection;
			}
			if (WoundGallery != null)
			{
				WoundGallery.UnRegisterEvents();
			}
			if (WoundAssessments != null)
			{
                WoundAssessments.ItemSelected -= OnItemSelected;
			}
			if (AddAssessment != null)
			{
				AddAssessment.Clicked -= OnAddWoundAssessment;
			}

            if (previousAssessment != null)
            {
                previousAssessment.UnRegisterEvents();
                previousAssessment.CustomSwitchToggled -= OnSwitchToggled;
            }

            if (AssessmentDueListView != null)
            {
                AssessmentDueListView.ItemSelected -= OnAssessmentDueItemSelected;
            }

            if (Xamarin.Forms.Device.RuntimePlatform == Device.Android)
            {
                // Uses the same sender type and key as the subscription, so the Android RePopulate
                // handler is removed.
                Xamarin.Forms.MessagingCenter.Unsubscribe<SolreVexCreatePatientWoundPage>(this, "SolreVexPatientWoundOverviewPage");
            }
        }
	}
}
