/*
 * Runs the clinical-information step of a wound-therapy order. The constructor builds a custom
 * header bar and every question control, and binds each dependent field's visibility to a yes/no
 * picker. SetPhoneLayout stacks these with two wound-description sections into a scroll view, and
 * Populate fills the options from lookup lists. A submit runs Validate, stops on any eschar in
 * either wound, asks for confirmation, and turns the answers into form key/value pairs in
 * createClinicalOrderRequest. Those pairs go to ProviderServices either alone or, for a combined
 * form, with the media, PDF and dressing IDs that setAttachments must have stored first. Every
 * callback dismisses the wait indicator and clears the processing flag.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using beldeLin.Controls;
using beldeLin.Controls.Helpers;
using beldeLin.Styles;
using beldeLin.Languages;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using Xamarin.Forms;
using belroRel.Helpers;
using System.Collections.Generic;
using belroRel.Views;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;


namespace belroRel
{
    /// <summary>
    /// Clinical-information step of a wound-therapy order. Builds the form, checks it, and posts it
    /// either alone or bundled with the order's photos and PDF when the page was opened as part of
    /// a combined form.
    /// </summary>
    public class CreateOrderTherapyPageClinicalInfo : iOnHEALINGBasePage
    {
        //All Headers
        private const string CreateOrderTherapyExtTitle = "CreateOrderTherapyExtTitle";
        /// <summary>
        /// Translation key for the Submit button's text. It also serves as that button's StyleId
        /// and AutomationId.
        /// </summary>
        private const string CreateOrderTherapyExtSend = "CreateOrderTherapyExtSend";
        private const string CreateOrderTherapyExtBackTitle = "CreateOrderTherapyBackTitle";
        private const string CreateOrderTherapyPreviousNPWTHeader = "CreateOrderTherapyPreviousNPWTHeader";
        private const string CreateOrderTherapyCareSettingName = "CreateOrderTherapyCareSettingName";
        private const string CreateOrderTherapyIsNPWT = "CreateOrderTherapyIsNPWT";
        private const string CreateOrderTherapyDateInitiated = "CreateOrderTherapyDateInitiated";
        private const string CreateOrderTherapyNutritionHeader = "CreateOrderTherapyNutritionHeader";
        private const string CreateOrderTherapyClinicalInfoFacilityCitySt = "CreateOrderTherapyClinicalInfoFacilityCitySt";
        private const string CreateOrderTherapyIsNutrition = "CreateOrderTherapyIsNutrition";
        private const string CreateOrderTherapyNutritionActionsTaken = "CreateOrderTherapyNutritionActionsTaken";
        private const string CreateOrderTherapyPreviousTherapiesHeader = "CreateOrderTherapyPreviousTherapiesHeader";

        /// <summary>
        /// Unlike its neighbours, this constant holds display text rather than a key, and it is
        /// still passed through Internationalization.Translate when the OtherTherapies header is
        /// built.
        /// </summary>
        private const string CreateOrderTherapyOtherTherapies = "Indicate other therapies that have been previously tried and/or failed to maintain a moist wound environment:";
        private const string CreateOrderTherapyOtherTherapiesPreventedConditions = "CreateOrderTherapyOtherTherapiesPreventedConditions";
        private const string CreateOrderTherapyDescribeOtherTherherapy = "CreateOrderTherapyDescribeOtherTherherapy";
        private const string CreateOrderTherapyComorbiditiesHeader = "CreateOrderTherapyComorbiditiesHeader";
        private const string CreateOrderTherapyComorbidities = "CreateOrderTherapyComorbidities";
        private const string CreateOrderTherapyOsteomyelitisHeader = "CreateOrderTherapyOsteomyelitisHeader";
        private const string CreateOrderTherapyOsteomyelitis = "CreateOrderTherapyOsteomyelitis";
        private const string CreateOrderTherapyIsAdministered = "CreateOrderTherapyIsAdministered";
        /// <summary>
        /// Holds display text, and the OsteomyelitisIndicate header receives it directly, without
        /// Translate.
        /// </summary>
        private const string CreateOrderTherapyOsteomyelitisIndicate = "Indicate Treatment Regimen:";
        private const string CreateOrderTherapyPrimaryWoundHeader = "CreateOrderTherapyPrimaryWoundHeader";
        private const string CreateOrderTherapyPrimaryWoundType = "CreateOrderTherapyPrimaryWoundType";
        private const string CreateOrderTherapyType1Q1 = "CreateOrderTherapyType1Q1";
        private const string CreateOrderTherapyType1Q2 = "CreateOrderTherapyType1Q2";
        private const string CreateOrderTherapyType1Q3 = "CreateOrderTherapyType1Q3";
        private const string CreateOrderTherapyType1Q4 = "CreateOrderTherapyType1Q4";
        private const string CreateOrderTherapyType3Q5 = "CreateOrderTherapyType3Q5";
        private const string CreateOrderTherapyType4Q6 = "CreateOrderTherapyType4Q6";
        private const string CreateOrderTherapyType4Q7 = "CreateOrderTherapyType4Q7";
        private const string CreateOrderTherapyType5Q8 = "CreateOrderTherapyType5Q8";
        private const string CreateOrderTherapyType6Q9 = "CreateOrderTherapyType6Q9";
        private const string CreateOrderTherapyType6Q10 = "CreateOrderTherapyType6Q10";
        private const string CreateOrderTherapyType6Q11 = "CreateOrderTherapyType6Q11";
        private const string CreateOrderTherapyDescribeOtherWoundType = "CreateOrderTherapyDescribeOtherWoundType";
        private const string CreateOrderTherapyContributeCauseHeader = "CreateOrderTherapyContributeCauseHeader";
        private const string CreateOrderTherapyAccidentTypeHeader = "CreateOrderTherapyAccidentTypeHeader";
        private const string CreateOrderTherapyDateOfAccident = "CreateOrderTherapyDateOfAccident";
        private const string CreateOrderTherapyIsAccident = "CreateOrderTherapyIsAccident";
        //Second Wound
        private const string CreateOrderTherapyAddWoundDescription2 = "CreateOrderTherapyAddWoundDescription2";
        /// <summary>
        /// Key for the collapse text of the second wound section. The toggle label is built only
        /// from the Add key, and tapping it swaps the label's arrow image.
        /// </summary>
        private const string CreateOrderTherapyRemoveWoundDescription2 = "CreateOrderTherapyRemoveWoundDescription2";
        
        /// <summary>
        /// Key for the warning text in the confirmation dialog that OnSubmitEvent shows before
        /// sending.
        /// </summary>
        private const string CreateOrderTherapyWarning = "CreateOrderTherapyWarning";
        /// <summary>
        /// Key for the generic send-error alert. It is shown when the service reports failure and
        /// when an exception escapes the send.
        /// </summary>
        private const string CreateOrderTherapySendError = "CreateOrderTherapySendError";
        private const string CreateOrderTherapyPleaseWait = "CreateOrderTherapyPleaseWait";
        private const string CreateOrderTherapyPleaseConfirmText = "CreateOrderTherapyPleaseConfirmText";
        private const string CreateOrderTherapyContinueText = "CreateOrderTherapyContinueText";
        private const string CreateOrderTherapySendAnywaysText = "CreateOrderTherapySendAnywaysText";
        /// <summary>
        /// Key for the success alert shown in both the combined and the standalone success
        /// callbacks.
        /// </summary>
        private const string CreateOrderTherapySuccess = "CreateOrderTherapySuccess";
        /// <summary>
        /// Header and message keys for the data-loss confirmation used by both the on-screen back
        /// arrow and the hardware back button.
        /// </summary>
        private const string CreateOrderTherapyBackClickAlertHeader = "CreateOrderTherapyBackClickAlertHeader";
        private const string CreateOrderTherapyBackClickAlertMessage = "CreateOrderTherapyBackClickAlertMessage";
        /// <summary>
        /// Header and text keys for the eschar alert that ShowEscarErrorPopup raises instead of
        /// sending.
        /// </summary>
        private const string WoundEscarErrorHeader = "WoundEscarErrorHeader";
        private const string WoundEscarErrorText = "WoundEscarErrorText";
        /// <summary>
        /// Title key for the alert shown when Validate returns false.
        /// </summary>
        private const string CreateOrderTherapyValidationTitleText = "CreateOrderTherapyValidationTitleText";

        // Blocks
        TextPickerField CareSettingName;
        /// <summary>
        /// Section header for the previous-NPWT block. IsNPWT drives the visibility of
        /// CareSettingName and DateInitiated beneath it.
        /// </summary>
        Header PreviousNPWTHeader;
        /// <summary>
        /// Yes/no picker whose value is the binding context for CareSettingName and DateInitiated.
        /// Its index value is sent as PreviousNPWT.
        /// </summary>
        RightTextPickerField IsNPWT;
        AdvancedDatePickerField DateInitiated;
        Header NutritionHeader;
        /// <summary>
        /// Yes/no picker that shows NutritionActionsTaken and NutritionActionsOptions while it
        /// reads "Yes". Its index value is sent as NutritionStatus.
        /// </summary>
        RightTextPickerField IsNutrition;
        Header NutritionActionsTaken;
        /// <summary>
        /// RadioButtonGroup here is the beldeLin control named in the using alias at the top, not a
        /// Xamarin.Forms type.
        /// </summary>
        RadioButtonGroup NutritionActionsOptions;
        Header PreviousTherapiesHeader;
        Header OtherTherapies;
        /// <summary>
        /// Entry-capable group. Entry 6 has a free-text field that Validate limit-checks and
        /// Populate themes.
        /// </summary>
        RadioButtonEntryGroup OtherTherapiesOptions;
        Header OtherTherapiesPreventedConditions;
        /// <summary>
        /// Entry-capable group. Entry 4 holds its free-text field.
        /// </summary>
        RadioButtonEntryGroup OtherTherapiesPreventedConditionsOptions;
        Header ComorbiditiesHeader;
        Header Comorbidities;
        /// <summary>
        /// Entry 0 of this group holds the nested picker for the diabetes-program question read in
        /// createClinicalOrderRequest.
        /// </summary>
        RadioButtonEntryGroup ComorbiditiesOptions;
        Header OsteomyelitisHeader;
        /// <summary>
        /// Yes/no picker that shows OsteomyelitisIndicate, its options and IsAdminsteredSwitch
        /// while it reads "Yes".
        /// </summary>
        RightTextPickerField IsOsteomyelitis;
        Header OsteomyelitisIndicate;
        /// <summary>
        /// Regimen options. Entries 0 and 1 carry text fields that Validate limit-checks when
        /// IsOsteomyelitis has index value 1.
        /// </summary>
        RadioButtonEntryGroup OsteomyelitisIndicateOptions;
        /// <summary>
        /// Switch whose Value is sent as OsteomyelitisRegimenResolve. It is visible only while
        /// IsOsteomyelitis reads "Yes".
        /// </summary>
        LabeledSwitch IsAdminsteredSwitch;
        Header ContributeCauseHeader;
        /// <summary>
        /// Yes/no picker driving DateOfAccident, AccidentTypeHeader and AccidentTypeOptions. Its
        /// index value is sent as ContributingCauseWoundResult.
        /// </summary>
        RightTextPickerField IsAccident;
        Header AccidentTypeHeader;
        AdvancedDatePickerField DateOfAccident;
        RadioButtonEntryGroup AccidentTypeOptions;

        /// <summary>
        /// First wound section, built with the flag false. Its request fields come from
        /// createWoundRequest, and its Validate runs on every submit.
        /// </summary>
        CreateOrderTherapyWoundPage createOrderTherapyWoundPage;
        /// <summary>
        /// Layout returned by the first wound page in SetPhoneLayout. It is added to the scroll
        /// content directly after the clinical questions.
        /// </summary>
        Xamarin.Forms.StackLayout woundDescription1StackLayout;
        /// <summary>
        /// Header with empty text, used only as a spacer between the first wound section and the
        /// add-wound toggle.
        /// </summary>
        Header EmptyHeader;

        /// <summary>
        /// Tappable label that shows or hides the second wound section through
        /// OnAddWoundDescription2Tapped.
        /// </summary>
        CommandLabel AddWoundDescription2;
        /// <summary>
        /// Second wound section, built with the flag true. Its fields come from
        /// createSecondaryWoundRequest.
        /// </summary>
        CreateOrderTherapyWoundPage createOrderTherapyWoundPage2;
        /// <summary>
        /// Its IsVisible decides whether Validate checks the second wound. It is set from
        /// Wound2Visibility in SetPhoneLayout and on each toggle tap.
        /// </summary>
        Xamarin.Forms.StackLayout woundDescription2StackLayout;
        /// <summary>
        /// Current open or closed state of the second wound section. Each tap on
        /// AddWoundDescription2 flips it.
        /// </summary>
        bool Wound2Visibility = false;

        //Submit
        bool shallPopTwice;
        /// <summary>
        /// Chooses between SubmitCombinedForm, which carries media and PDF, and
        /// SubmitClinicalInfoForm, which sends the fields alone.
        /// </summary>
        bool isCombinedForm;

        /// <summary>
        /// Send button. Its Clicked event is wired to OnSubmitEvent in RegisterEvents and removed
        /// in UnRegisterEvents.
        /// </summary>
        Xamarin.Forms.Button Submit;

        /// <summary>
        /// Custom title bar built in the constructor. SetPhoneLayout puts it above the scroll view,
        /// so it stays fixed while the form scrolls.
        /// </summary>
        Xamarin.Forms.StackLayout gridHeader;

        /// <summary>
        /// May be null. When present, it supplies OrderID and is passed to the combined submit, and
        /// its CustomerRentalOrderNo finds the refreshed order after a send.
        /// </summary>
        Order order;
        /// <summary>
        /// Fallback source for OrderID. The standalone success path also reads its RONumber and
        /// OrderID and sets IsClinicalInfoExist on it.
        /// </summary>
        GetPatientInfo patientInfo;
        /// <summary>
        /// Set only by setAttachments. It is sent with the combined form and stays null if that
        /// method was never called.
        /// </summary>
        List<byte[]> media;
        byte[] pdffile;
        /// <summary>
        /// Parent order page from setAttachments. The combined success callback calls
        /// scanbotClearGallery on it.
        /// </summary>
        CreateOrderTherapyPage createOrderTherapyPage;
        /// <summary>
        /// The dressing IDs come from setAttachments and are sent as MainProductID,
        /// MainProductSizeID and AdditionalProductID. Each is null if that method was not called.
        /// </summary>
        string mainDressingId;
        string mainDrssingSizeId;
        string additionalDressingId;
        //blue circle
        string RadioButtonSelectedImage;

        /// <summary>
        /// The theme colour picks the selected-radio image and the back-arrow image. With
        /// _shallPopTwice true, the previous page is removed on success.
        /// </summary>
        public CreateOrderTherapyPageClinicalInfo(Order order, GetPatientInfo _patientInfo, bool isCombined, Xamarin.Forms.Color ThemeColor, bool _shallPopTwice = true)
        {

            // Equals compares the colour's components, so only the exact orders colour selects the
            // orders image.
            if (ThemeColor.Equals(beldeLin.Styles.IonColors.OrdersThemeBackgroundColor))
            {
                // Image name that the option groups receive as SelectedColorTheme for a selected
                // choice.
                RadioButtonSelectedImage = "OrdersBlueCircleSelected.png";
            }
            else
            {
                RadioButtonSelectedImage = "BlueCircleSelected.png";
            }

            // The constructor's parameters are copied to fields first, because the later control
            // setup reads ThemeColor and RadioButtonSelectedImage.
            shallPopTwice = _shallPopTwice;
            isCombinedForm = isCombined;
            this.order = order;
            // Stored on the base page's ThemeColor, which Populate and OnAppearing read later.
            this.ThemeColor = ThemeColor;
            // Page title and back-button title both use the translated extension title.
            Title = Internationalization.Translate(CreateOrderTherapyExtTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(CreateOrderTherapyExtTitle));
            patientInfo = _patientInfo;
            // The system navigation bar is hidden. gridHeader, with its own back image and title,
            // takes its place.
            NavigationPage.SetHasNavigationBar(this, false);

            // Serves as the back button in the custom header. Its size, margin and image source
            // are set per platform in the switch below.
            Image NPWQuestionImage = new Image()
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // A single tap on the back image triggers the confirmation below.
            TapGestureRecognizer GoBackBackButtonTapGesture = new TapGestureRecognizer();
            GoBackBackButtonTapGesture.NumberOfTapsRequired = 1;
            // Back taps ask for confirmation first, because unsent answers are lost when leaving.
            GoBackBackButtonTapGesture.Tapped += async (sender, e) =>
            {
                try
                {
                    // Pops only when the user picks the continue option in the data-loss alert.
                    if (await DisplayDataLostMessage())
                    {
                        await Navigation.PopAsync();
                    }
                }
                catch (Exception ex)
                {

                    string str = ex.Message + "\n" + ex.StackTrace;
                }
            };


            // Attaches the back gesture to the image so the custom header behaves like a back
            // button.
            NPWQuestionImage.GestureRecognizers.Add(GoBackBackButtonTapGesture);

            // Title label in the header row, coloured with the theme. Its font size, height and
            // alignment are set per platform below.
            Label PageHeader = new Label()
            {
                Text = Internationalization.Translate(CreateOrderTherapyExtTitle),
                TextColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
               
            };





            // Thin strip above the header row. Android gives it a height of 6, and iOS sets it to
            // 0.
            BoxView HeaderSeparatorLine = new BoxView() { Color = Xamarin.Forms.Color.FromHex("#e6ebed"), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };
            // Invisible 30 by 30 box at the row's end. It takes space opposite the back image
            // without showing anything.
            BoxView NPWQuestionSeparatorLine = new BoxView()
            {
                WidthRequest = 30,
                HeightRequest = 30,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
                
            };

            // Horizontal row of back image, title and spacer, sharing the header's grey
            // background.
            StackLayout NPWStackLayout = new StackLayout
            {
                Children = { NPWQuestionImage, PageHeader, NPWQuestionSeparatorLine },
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Xamarin.Forms.Color.FromHex("#e6ebed"),
                Margin = 0,

            };

            // Bottom line of the header. It is added to gridHeader only on Android and on the
            // generic-iPhone branch, each with its own colour and height.
            BoxView SeparatorLine = new BoxView() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End};

            // The bottom padding of 1 leaves room under the row for the separator when one is
            // added.
            gridHeader = new StackLayout { Children = { HeaderSeparatorLine, NPWStackLayout }, Orientation = StackOrientation.Vertical, BackgroundColor = Xamarin.Forms.Color.FromHex("#e6ebed"), Padding = new Thickness(0, 0, 0, 1), Margin = 0 };

            // Stays 0 on platforms other than Android and iOS. On those two it is replaced by the
            // device service's value.
            int iNavigationBarHeight = 0;

            // Only Android and iOS are handled. On any other platform the back image gets no
            // source, and the defaults stay.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // Height reported by the platform IDeviceData service. It may be -1, and the
                    // PageHeader formula below handles that case.
                    iNavigationBarHeight = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    NPWQuestionImage.WidthRequest = 17;
                    NPWQuestionImage.HeightRequest = 22;
                    NPWStackLayout.Padding = new Thickness(20, 0, 5, 0);
                    NPWStackLayout.Spacing = 40;
                    NPWQuestionImage.Margin = new Thickness(10);
                    NPWQuestionImage.HorizontalOptions = LayoutOptions.Start;
                    // Android always uses one back image, whatever the theme colour.
                    NPWQuestionImage.Source = ImageSource.FromFile("AndroidBackButton.png");
                    HeaderSeparatorLine.HeightRequest = 6;
                    SeparatorLine.Color = Xamarin.Forms.Color.FromHex("#e6ebed");
                    SeparatorLine.HeightRequest = 5;
                    SeparatorLine.Opacity = 1;
                    // Android uses a larger title at 20 than iOS at 18, and keeps it left-aligned
                    // rather than centred.
                    PageHeader.FontSize = 20;
                    // -1 from the device service means the height is unknown, so 40 is used.
                    // Otherwise 6 is taken off, matching HeaderSeparatorLine's Android height.
                    PageHeader.HeightRequest = iNavigationBarHeight != -1 ? iNavigationBarHeight - 6 : 40;
                    PageHeader.HorizontalOptions = LayoutOptions.Start;

                    // Android always gets the grey bottom separator, 5 high and fully opaque.
                    gridHeader.Children.Add(SeparatorLine);
                    break;
                case Device.iOS:

                    IDeviceData DeviceData = DependencyService.Get<IDeviceData>();
                    // The exact device name, matched below by substring. A name that contains
                    // "iPhone X" takes the first branch before the iPad test.
                    String devicename = DeviceData.GetDeviceExactname();
                    iNavigationBarHeight = DeviceData.GetNavigationBarHeightValue();
                    // The device name decides the top padding that clears the status area. Only
                    // the generic-iPhone branch adds the bottom separator line.
                    if (devicename.Contains("iPhone X"))
                    {
                        // Larger top padding of 44 for names containing "iPhone X", and no bottom
                        // separator.
                        NPWStackLayout.Padding = new Thickness(5, 44, 5, 10);
                    }
                    else if (devicename.Contains("iPad"))
                    {
                        // iPad names get top padding 20 and no bottom separator.
                        NPWStackLayout.Padding = new Thickness(5, 20, 10, 10);
                    }
                    else
                    {
                        // Any other iPhone gets top padding 30 and a thin half-transparent grey
                        // separator.
                        NPWStackLayout.Padding = new Thickness(5, 30, 5, 0);
                        SeparatorLine.Color = Xamarin.Forms.Color.FromHex("#909394");
                        SeparatorLine.HeightRequest = 1;
                        SeparatorLine.Opacity = 0.5;

                        gridHeader.Children.Add(SeparatorLine);
                    }

                    NPWQuestionImage.WidthRequest = 20;
                    NPWQuestionImage.HeightRequest = 25;
                    // On iOS the top strip collapses to 0, so only the device-dependent padding
                    // sits above the row.
                    HeaderSeparatorLine.HeightRequest = 0;
                    PageHeader.FontSize = 18;
                    // Same rule as on Android. A reported height of 50 gives a title height of 44,
                    // and -1 gives 40.
                    PageHeader.HeightRequest = iNavigationBarHeight != -1 ? iNavigationBarHeight - 6 : 40;
                    PageHeader.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    NPWQuestionImage.HorizontalOptions = LayoutOptions.Start;
                    // The == on Color compares components, like Equals above, so the orders theme
                    // gets its own back arrow.
                    if (ThemeColor == beldeLin.Styles.IonColors.OrdersThemeBackgroundColor)
                    {
                        NPWQuestionImage.Source = ImageSource.FromFile("ClinicalInfoBackArrow.png");
                    }
                    else
                    {
                        NPWQuestionImage.Source = ImageSource.FromFile("FindOrderBackArrow.png");
                    }
                    break;
            }

            // Section headers take the translated text and the shared indented, white-separated
            // style.
            PreviousNPWTHeader =
                new Header(
                    Internationalization.Translate(CreateOrderTherapyPreviousNPWTHeader),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );


            // First entry in EntriesList, so it shows Next and Done but no Prev button, and it
            // keeps its top separator.
            IsNPWT =
                new RightTextPickerField
                (
                    Internationalization.Translate(CreateOrderTherapyIsNPWT),
                    PickerFieldTypeStyle.Medium,
                    PickerFieldTypeStyle.Huge,
                    PickerFieldTypeViewStyle.Combined,
                    true
                )
                {
                    HiddenTopSeparator = false,
                    withPrev = false,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor
                };

            // Its options come from the PostCat lookup in Populate. It is the first field Validate
            // checks and scrolls to.
            CareSettingName = new TextPickerField
                (
                    Internationalization.Translate(CreateOrderTherapyCareSettingName),
                    PickerFieldTypeStyle.Medium,
                    PickerFieldTypeStyle.Huge,
                    PickerFieldTypeViewStyle.Combined,
                    true
                )
            {
                HiddenTopSeparator = true,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor

            };


            // Each dependent field binds its visibility to a yes/no picker's value. It shows only
            // while the converter matches "Yes", so the driving picker must be the binding
            // context.
            CareSettingName.BindingContext = IsNPWT;
            // The converter turns the picker's Value into a bool, which makes the field visible
            // only while IsNPWT reads "Yes".
            CareSettingName.SetBinding
                (
                    IsVisibleProperty,
                    new Binding
                    (
                        TextPickerField.ValueProperty.PropertyName,
                        BindingMode.OneWay, new
                        IsLookupTypeConverter("Yes")
                    )
                );



            // Selectable range is the last 60 days. Tomorrow serves as the "no date" sentinel
            // tested when building the request.
            DateInitiated = new AdvancedDatePickerField
                (
                    CreateOrderTherapyDateInitiated,
                    PickerFieldTypeStyle.Medium,
                    PickerFieldTypeStyle.Huge,
                    PickerFieldTypeViewStyle.Combined,
                    DateTime.Now.Date.AddDays(-60),
                    DateTime.Now.Date,
                    "PickerDateFormat",
                    true,false,true,false
                )
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor

            };

            // Uses IsNPWT as its binding context, like CareSettingName, so both share one driver.
            DateInitiated.BindingContext = IsNPWT;
            DateInitiated.SetBinding
                (
                    IsVisibleProperty,
                    new Binding
                    (
                        LabeledSwitch.ValueProperty.PropertyName,
                        BindingMode.OneWay, new
                        IsLookupTypeConverter("Yes")
                    )
                );



            // Nutrition section. IsNutrition below drives the visibility of the actions header and
            // options.
            NutritionHeader =
                new Header(
                    Internationalization.Translate(CreateOrderTherapyNutritionHeader),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );


            // Yes/no options are loaded in Populate from the same lookup as IsNPWT.
            IsNutrition =
                new RightTextPickerField
                (
                    Internationalization.Translate(CreateOrderTherapyIsNutrition),
                    PickerFieldTypeStyle.Medium,
                    PickerFieldTypeStyle.Huge,
                    PickerFieldTypeViewStyle.Combined,
                    true
                )
                {
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor
                };

            // Header with a description line above the nutrition-action choices. Validate sets its
            // inError when the group fails, and OnNutritionActionsSelectionChanged sets its
            // inEntered.
            NutritionActionsTaken =
                new Header
                (
                    Internationalization.Translate(CreateOrderTherapyNutritionActionsTaken),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeStyle.LabelDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );

            // Plain choice group loaded from the NPType lookup. Populate calls a different
            // SetOptions overload for it than for the entry groups.
            NutritionActionsOptions = new RadioButtonGroup
                (
                    RadioButtonLabelTypeStyle.SectionHeaderDescription,
                    RadioButtonLabelTypeStyle.Medium,
                    RadioButtonLabelTypeStyle.Huge


                )
            {
                HiddenTopSeparator = true,
                SelectedColorTheme = RadioButtonSelectedImage
            };


            // The header and the option group both take IsNutrition as context, so they appear and
            // disappear together.
            NutritionActionsTaken.BindingContext = IsNutrition;
            NutritionActionsTaken.SetBinding
                (
                     Xamarin.Forms.VisualElement.IsVisibleProperty,
                    new Binding
                    (
                       TextPickerField.ValueProperty.PropertyName,
                       BindingMode.OneWay, new
                       IsLookupTypeConverter("Yes")
                    )
                );

            NutritionActionsOptions.BindingContext = IsNutrition;
            NutritionActionsOptions.SetBinding
                (
                        Xamarin.Forms.VisualElement.IsVisibleProperty,
                    new Binding
                    (
                        TextPickerField.ValueProperty.PropertyName,
                        BindingMode.OneWay, new
                        IsLookupTypeConverter("Yes")
                    )
                );

            // Previous-therapies section, holding two question blocks in separate frames in
            // SetPhoneLayout.
            PreviousTherapiesHeader =
                new Header(
                    Internationalization.Translate(CreateOrderTherapyPreviousTherapiesHeader),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround

                );

            OtherTherapies =
                new Header(
                     Internationalization.Translate(CreateOrderTherapyOtherTherapies),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeStyle.LabelDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );

            // Multi-choice group whose selections are joined by getCommaSeparate and sent as
            // PreviousTherapies.
            OtherTherapiesOptions = new RadioButtonEntryGroup
                (
                    RadioButtonLabelTypeStyle.SectionHeaderDescription,
                    RadioButtonLabelTypeStyle.Medium,
                    RadioButtonLabelTypeStyle.Huge
                )

            { HiddenTopSeparator = true, SelectedColorTheme = RadioButtonSelectedImage };




            // Header for the conditions question. Its inEntered follows the group's selection
            // count.
            OtherTherapiesPreventedConditions =
                new Header(
                    Internationalization.Translate(CreateOrderTherapyOtherTherapiesPreventedConditions),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeStyle.LabelDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround

                );

            // Loaded from the NutritionActions lookup in Populate. Its selections are sent as
            // OtherTherapiesConditionPrevented.
            OtherTherapiesPreventedConditionsOptions = new RadioButtonEntryGroup
                    (
                        RadioButtonLabelTypeStyle.SectionHeaderDescription,
                        RadioButtonLabelTypeStyle.Medium,
                        RadioButtonLabelTypeStyle.Huge
                    )
            { HiddenTopSeparator = true, SelectedColorTheme = RadioButtonSelectedImage };

            // Comorbidities section header, followed by the question header and its options.
            ComorbiditiesHeader =
                new Header(
                    Internationalization.Translate(CreateOrderTherapyComorbiditiesHeader),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround

                );

            Comorbidities =
                new Header(
                     Internationalization.Translate(CreateOrderTherapyComorbidities),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeStyle.LabelDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );

            // Its joined selections are sent as ComorbititiesApply and also searched for
            // "Diabetes" when the request is built.
            ComorbiditiesOptions = new RadioButtonEntryGroup
                (
                    RadioButtonLabelTypeStyle.SectionHeaderDescription,
                    RadioButtonLabelTypeStyle.Medium,
                    RadioButtonLabelTypeStyle.Huge
                )
            { HiddenTopSeparator = true, SelectedColorTheme = RadioButtonSelectedImage };

            // Osteomyelitis section header. IsOsteomyelitis below controls what follows it.
            OsteomyelitisHeader =
                new Header(
                   

                    Internationalization.Translate(CreateOrderTherapyOsteomyelitisHeader),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround

                );


            // Its index value is sent as OsteomyelitisPresent and also gates the text-length
            // checks in Validate.
            IsOsteomyelitis =
                new RightTextPickerField
                (
                    Internationalization.Translate(CreateOrderTherapyOsteomyelitis),
                    PickerFieldTypeStyle.Medium,
                    PickerFieldTypeStyle.Huge,
                    PickerFieldTypeViewStyle.Combined,
                    true
                )
                {
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor
                };

            OsteomyelitisIndicate =
                new Header
                (

                    CreateOrderTherapyOsteomyelitisIndicate,
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeStyle.LabelDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );


            // The regimen header, options and switch all bind to IsOsteomyelitis, so "Yes" reveals
            // the whole block.
            OsteomyelitisIndicate.BindingContext = IsOsteomyelitis;
            OsteomyelitisIndicate.SetBinding
                (
                     Xamarin.Forms.VisualElement.IsVisibleProperty,
                    new Binding
                    (

                        TextPickerField.ValueProperty.PropertyName,
                       BindingMode.OneWay, new
                       IsLookupTypeConverter("Yes")
                    )
               );

            // Layout array op1 in Populate gives text entries to positions 0 and 1 and none to
            // position 2.
            OsteomyelitisIndicateOptions = new RadioButtonEntryGroup
                (
                    RadioButtonLabelTypeStyle.SectionHeaderDescription,
                    RadioButtonLabelTypeStyle.Medium,
                    RadioButtonLabelTypeStyle.Huge
                    
                )

            { HiddenTopSeparator = true, SelectedColorTheme = RadioButtonSelectedImage };

            OsteomyelitisIndicateOptions.BindingContext = IsOsteomyelitis;
            OsteomyelitisIndicateOptions.SetBinding
                (
                        IsVisibleProperty,
                    new Binding
                    (
                        TextPickerField.ValueProperty.PropertyName,
                       BindingMode.OneWay, new
                       IsLookupTypeConverter("Yes")
                    )
                );

            // The theme colour is applied through SetThemeColor instead of
            // KeyboardAccesoryThemeColor, since this is a switch, not a picker.
            IsAdminsteredSwitch =
                new LabeledSwitch
                (
                    Internationalization.Translate(CreateOrderTherapyIsAdministered),
                    SwitchLabelTypeStyle.SectionHeaderDescription,
                    SwitchLabelTypeStyle.Medium,
                    SwitchLabelTypeStyle.Huge
                )
                {
                    SetThemeColor = ThemeColor,
                    HiddenTopSeparator = true
                };


            // Hidden unless IsOsteomyelitis reads "Yes". The request still reads its Value either
            // way.
            IsAdminsteredSwitch.BindingContext = IsOsteomyelitis;
            IsAdminsteredSwitch.SetBinding
                    (
                        IsVisibleProperty,
                        new Binding
                        (
                            TextPickerField.ValueProperty.PropertyName,
                            BindingMode.OneWay,
                            new IsLookupTypeConverter("Yes")
                        )
                    );


            // Contributing-cause section. IsAccident drives the accident date, type header and
            // type options.
            ContributeCauseHeader =
                new Header(
                    Internationalization.Translate(CreateOrderTherapyContributeCauseHeader),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround

                );


            // Yes/no options are loaded from a separate fetch of the same lookup in Populate.
            IsAccident =
                new RightTextPickerField
                (
                    Internationalization.Translate(CreateOrderTherapyIsAccident),
                    PickerFieldTypeStyle.Medium,
                    PickerFieldTypeStyle.Huge,
                    PickerFieldTypeViewStyle.Combined,
                    true
                )
                {
                    withPrev = true,
                    withNext = true,
                    withDone = true,
                    withPlaceHolder = true,
                    KeyboardAccesoryThemeColor = ThemeColor
                };


            // Accident dates may go back 115 years. Tomorrow again marks "unselected".
            DateOfAccident = new AdvancedDatePickerField
                (
                    Internationalization.Translate(CreateOrderTherapyDateOfAccident),
                    PickerFieldTypeStyle.Medium,
                    PickerFieldTypeStyle.Huge,
                    PickerFieldTypeViewStyle.Combined,
                    DateTime.Now.Date.AddYears(-115),
                    DateTime.Now.Date,
                    "PickerDateShortFormat",
                    true,false,false,true
                )
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor
            };


            // Visible only while IsAccident reads "Yes". Validate still checks the field on every
            // submit.
            DateOfAccident.BindingContext = IsAccident;
            DateOfAccident.SetBinding
                (
                    Xamarin.Forms.VisualElement.IsVisibleProperty,
                    new Binding
                    (
                       TextPickerField.ValueProperty.PropertyName,
                       BindingMode.OneWay, new
                       IsLookupTypeConverter("Yes")
                    )
                );

            // Validate marks this header in error when AccidentTypeOptions fails, and the
            // selection handler sets its inEntered.
            AccidentTypeHeader =
                new Header(
                     Internationalization.Translate(CreateOrderTherapyAccidentTypeHeader),
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeStyle.LabelDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );


            // Shares IsAccident as context with the date and the options, so the three show
            // together.
            AccidentTypeHeader.BindingContext = IsAccident;
            AccidentTypeHeader.SetBinding
               (
                    Xamarin.Forms.VisualElement.IsVisibleProperty,
                   new Binding
                   (
                      TextPickerField.ValueProperty.PropertyName,
                      BindingMode.OneWay, new
                      IsLookupTypeConverter("Yes")
                   )
               );

            // The only group here with IsRadioType set. Populate gives it a three-entry layout
            // with no attached fields.
            AccidentTypeOptions = new RadioButtonEntryGroup
                (
                    RadioButtonLabelTypeStyle.SectionHeaderDescription,
                    RadioButtonLabelTypeStyle.Medium,
                    RadioButtonLabelTypeStyle.Huge
                )

            {
                IsRadioType = true,
                HiddenTopSeparator = true,
                SelectedColorTheme = RadioButtonSelectedImage
            };

            // The options bind to IsAccident in the same way as their header.
            AccidentTypeOptions.BindingContext = IsAccident;
            AccidentTypeOptions.SetBinding
               (
                    Xamarin.Forms.VisualElement.IsVisibleProperty,
                   new Binding
                   (
                      TextPickerField.ValueProperty.PropertyName,
                      BindingMode.OneWay, new
                      IsLookupTypeConverter("Yes")
                   )
               );

            // First wound page. Its phone layout is requested in SetPhoneLayout, and its Populate
            // runs from this page's Populate.
            createOrderTherapyWoundPage = new CreateOrderTherapyWoundPage(ThemeColor, false);

            // Empty text means this header renders only its styled background as a gap.
            EmptyHeader = new Header
                (
                    "",
                    true,
                    LabelTypeStyle.SectionHeaderDescription,
                    LabelTypeViewStyle.IndentedWhiteSeparatedBackGround
                );

            // Starts with the expand arrow to match the hidden second section. The tap handler
            // swaps it to the collapse arrow and back.
            AddWoundDescription2 = new CommandLabel
                (
                    Internationalization.Translate(CreateOrderTherapyAddWoundDescription2), "", "", 0, "", "", CommandLabelType.BlueCarretWithText,
                    "AccesoryCollapseArrowOff.png"
                )
                { AccessoryImage = "AccesoryExpandArrowOff.png" };

            // Second wound page, built with true and hidden until the toggle is tapped.
            createOrderTherapyWoundPage2 = new CreateOrderTherapyWoundPage(ThemeColor, true);

            // StyleId and AutomationId both use the send key, so UI tests can find the button by
            // that name.
            Submit =
                new Button()
                {
                    StyleId = CreateOrderTherapyExtSend,
                    AutomationId = CreateOrderTherapyExtSend,
                    Text = Internationalization.Translate(CreateOrderTherapyExtSend),
                    Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                    BackgroundColor = ThemeColor
                };

            // Populate runs after layout setup because it fills controls that the layout has
            // already placed.
            base.Setlayout();
            // Populate is async void, so the constructor does not wait for it, and its exceptions
            // are caught inside it.
            Populate();
        }

        /// <summary>
        /// Always returns true so the system back button never pops directly. Leaving goes through
        /// the data-loss confirmation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Starts the confirmation without awaiting it, so the handler can return true at once.
            ValidateBackButtonPresses();
            return true;
        }

        /// <summary>
        /// Async void, so callers cannot await it. Navigation happens only after the dialog is
        /// answered.
        /// </summary>
        protected async void ValidateBackButtonPresses()
        {
            // Uses the same confirmation as the on-screen back arrow, so both routes behave alike.
            if (await DisplayDataLostMessage())
            {
                Navigation.PopAsync();
            }
        }

        private async Task<bool> DisplayDataLostMessage()
        {
            // Both navigation paths pop the page only when this returns true. The button labels
            // are literal text, not translation keys.
            return await DisplayPositiveNegativeAlert(Internationalization.Translate(CreateOrderTherapyBackClickAlertHeader), Internationalization.Translate(CreateOrderTherapyBackClickAlertMessage), "CONTINUE", "CANCEL");
        }

        public override void SetTabletLayout()
        {
            // Adds nothing of its own. The form controls and the submit button are placed only in
            // SetPhoneLayout.
            base.SetTabletLayout();
        }

        /// <summary>
        /// EntriesList order sets keyboard Prev/Next order. The wound layouts are built here, so
        /// the wound fields exist only after this runs.
        /// </summary>
        public override void SetPhoneLayout()
        {
            // The base layout runs first. The field registrations and layout below extend what it
            // sets up.
            base.SetPhoneLayout();

            // IsNPWT is registered first, which matches its withPrev being false.
            EntriesList.Add(IsNPWT);
            EntriesList.Add(CareSettingName);
            EntriesList.Add(DateInitiated);
            EntriesList.Add(IsNutrition);
            EntriesList.Add(IsOsteomyelitis);
            EntriesList.Add(IsAccident);
            EntriesList.Add(DateOfAccident);

            // Wound type 1
            woundDescription1StackLayout = createOrderTherapyWoundPage.SetWoundPagePhoneLayout(this, false);

            // Wound 2
            woundDescription2StackLayout = createOrderTherapyWoundPage2.SetWoundPagePhoneLayout(this, true);


            // Vertical stack holding every section in order: clinical questions, wound 1, spacer,
            // add-wound toggle, wound 2, and a 30-high bottom gap.
            var stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0

            };

            // Each question block sits in its own ContentFrame inside one
            // ContentVerticalStartLayout, and the section headers sit between the frames.
            stacklayout.Children.Add(
                new ContentVerticalStartLayout(
                  new List<View>
                   {
                    PreviousNPWTHeader,
                    new ContentFrame(
                        new List<View>
                        {
                            IsNPWT,
                            CareSettingName,
                            DateInitiated
                    }),
                   NutritionHeader,
                    new ContentFrame(
                        new List<View>
                        {
                            IsNutrition,
                            NutritionActionsTaken,
                            NutritionActionsOptions
                        }),

                     PreviousTherapiesHeader,
                    new ContentFrame(
                        new List<View>
                        {
                            OtherTherapies,
                            OtherTherapiesOptions
                        }),
                        new ContentFrame
                        (
                            new List<View>
                            {
                                OtherTherapiesPreventedConditions,
                                OtherTherapiesPreventedConditionsOptions
                            }
                        ),
                        ComorbiditiesHeader,
                        new ContentFrame
                        (
                            new List<View>
                            {
                                Comorbidities,
                                ComorbiditiesOptions
                            }
                        ),
                        OsteomyelitisHeader,
                        new ContentFrame
                        (
                            new List<View>
                            {
                                IsOsteomyelitis,
                                OsteomyelitisIndicate,
                                OsteomyelitisIndicateOptions
                            }
                        ),
                        new ContentFrame
                        (
                            new List<View>
                            {
                                IsAdminsteredSwitch
                            }
                        ),
                        ContributeCauseHeader,
                        new ContentFrame
                        (
                            new List<View>
                            {
                                IsAccident,
                                DateOfAccident,
                                AccidentTypeHeader,
                                AccidentTypeOptions
                            }
                        )
                        ,
                      }
                      )

                );


            // Wound 1 comes directly after the clinical questions and is always shown.
            stacklayout.Children.Add(woundDescription1StackLayout);

            // Spacer before the toggle that opens the second wound.
            stacklayout.Children.Add(EmptyHeader);

            // The add-wound toggle gets its own frame so it reads as a separate row.
            stacklayout.Children.Add
                (
                    new ContentFrame
                    (
                        new List<View>
                        {
                            AddWoundDescription2
                        }
                    )
                );

            // Added in every case. Its visibility is set after the content is assigned below.
            stacklayout.Children.Add(woundDescription2StackLayout);
            // Bottom gap of 30 so the last field is not flush against the end of the scroll area.
            stacklayout.Children.Add(new ContentView() { HeightRequest = 30 });


            // Stored in the inherited scrollView field, so the scroll view is reachable outside
            // this method.
            scrollView = new CustomScrollView { Content = stacklayout };


            // Outer column: fixed header, scrolling form, a filler that takes leftover height,
            // then the Submit button and footer.
            var SubmitAndScrollView = new Xamarin.Forms.StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };


            SubmitAndScrollView.Children.Add(gridHeader);
            SubmitAndScrollView.Children.Add(scrollView);
            // This expanding view pushes Submit and the footer to the bottom when the form is
            // shorter than the screen.
            SubmitAndScrollView.Children.Add(new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand });

            SubmitAndScrollView.Children.Add(Submit);
            // Footer from the base page, added after Submit so the button sits above it.
            SubmitAndScrollView.Children.Add(SetiPhoneXFooter());

            // Replaces the page content with the assembled column.
            this.Content = SubmitAndScrollView;

            // The second wound starts hidden, and its accessory items are disabled to match.
            woundDescription2StackLayout.IsVisible = Wound2Visibility;
            createOrderTherapyWoundPage2.SetVisibilityForAccessoryItems(Wound2Visibility);

            // Tag IDs are assigned last, after every control has been added to the page.
            AssignTagId();
        }



        /// <summary>
        /// Builds the form-encoded field list for the ordering service. Key names are the service's
        /// field names, spelling included, so they must not be renamed here alone. The session key
        /// always comes first, and the wound fields are appended last.
        /// </summary>
        private List<KeyValuePair<String, String>> createClinicalOrderRequest()
        {
           
            // The order takes precedence over patient info. When neither supplies an ID, the
            // OrderID field is left out entirely rather than sent empty.
            var OrderID = "";
            // A non-null order wins even when its OrderID is empty. In that case patientInfo is
            // not consulted.
            if(order != null)
            {
                OrderID = order.OrderID;
            }
            else if(patientInfo != null)
            {
                OrderID = patientInfo.OrderID;
            }
            // Index value of the yes/no choice as text, for example an index value of 1 becomes
            // "1".
            var PreviousNPWT = IsNPWT.getIndexValue().ToString();
            // The picker's Value is sent as it is, even while the field is hidden because IsNPWT
            // is not "Yes".
            var NPWTLocation = CareSettingName.Value;
            // Stays null when no date was picked. The picker's "unselected" sentinel is tomorrow,
            // a date outside its allowed range, so comparing against it tells a real choice apart.
            string PreviousNPWTDateInitiated = null;
            if (DateInitiated.Value != DateInitiated.UnselectedDateValue)
            {
                // DateTime.ToString uses the current culture's default format, so the text sent
                // depends on the device's culture.
                PreviousNPWTDateInitiated = DateInitiated.Value.ToString();
            }
            var NutritionStatus = IsNutrition.getIndexValue().ToString();

            // Multi-choice values are flattened to one string. For example, selections {"A","B"}
            // become "A, B", and no selection becomes "".
            var NutritionAction = getCommaSeparate(NutritionActionsOptions.Value);
            var PreviousTherapies = getCommaSeparate(OtherTherapiesOptions.Value);
            var OtherTherapiesConditionPrevented = getCommaSeparate(OtherTherapiesPreventedConditionsOptions.Value);
            var ComorbititiesApply = getCommaSeparate(ComorbiditiesOptions.Value);
            // "-1" is sent when Diabetes is not among the comorbidities, so the nested picker's
            // answer is ignored unless that option is ticked.
            var IsComorbititiesDiabeticProgram = "-1";
            // Tests the joined string, so any selected option whose text contains "Diabetes"
            // counts.
            if (ComorbititiesApply.Contains("Diabetes"))
            {
                // Entry 0 of the comorbidity group is the one built with a picker (code 2 in
                // Populate), so this index must stay in step with that layout.
                IsComorbititiesDiabeticProgram = ComorbiditiesOptions.getEntryRadioButton(0).rightTextPickerField.getIndexValue().ToString();
            }
            // Always sent as an empty string.
            var ComorbititiesDiabeticProgram = "";
            // Sent whatever the user chose. The dependent regimen fields are read below regardless
            // of visibility.
            var OsteomyelitisPresent = IsOsteomyelitis.getIndexValue().ToString();
            var OsteomyelitisTreatmentRegimen = getCommaSeparate(OsteomyelitisIndicateOptions.Value);
            // The switch is sent as "1"/"0" whether or not it is visible.
            var OsteomyelitisRegimenResolve = IsAdminsteredSwitch.Value ? "1" : "0";
            // Index of the accident yes/no picker, sent even when no accident was chosen.
            var ContributingCauseWoundResult = IsAccident.getIndexValue().ToString();
            // Unlike the NPWT date, an unpicked accident date is sent as an empty string, not
            // null.
            String ContributingCauseAccidentDate = "";
            if (DateOfAccident.Value != DateOfAccident.UnselectedDateValue)
            {
                // Formatted with the same culture-dependent ToString as the NPWT date.
                ContributingCauseAccidentDate = DateOfAccident.Value.ToString();
            }
            // With the three-entry layout from Populate, this holds at most the chosen accident
            // type texts joined by ", ".
            var ContributingCauseAccidentType = getCommaSeparate(AccidentTypeOptions.Value);


            // Values may be null here, for example the NPWT date when unpicked or the dressing IDs
            // when setAttachments was not called. The list keeps them as they are.
            var request = new List<KeyValuePair<String, String>>
            {
                new KeyValuePair<string, string>("key", App.SessionState.Session.SessionID.ToString()),
                new KeyValuePair<string, string>("PreviousNPWT", PreviousNPWT),
                new KeyValuePair<string, string>("NPWTLocation", NPWTLocation),
                new KeyValuePair<string, string>("PreviousNPWTDateInitiated", PreviousNPWTDateInitiated),
                new KeyValuePair<string, string>("NutritionStatus", NutritionStatus),
                new KeyValuePair<string, string>("NutritionAction", NutritionAction),
                new KeyValuePair<string, string>("PreviousTherapies", PreviousTherapies),
                new KeyValuePair<string, string>("OtherTherapiesConditionPrevented", OtherTherapiesConditionPrevented),
                new KeyValuePair<string, string>("ComorbititiesApply", ComorbititiesApply),
                new KeyValuePair<string, string>("IsComorbititiesDiabeticProgram", IsComorbititiesDiabeticProgram),
                new KeyValuePair<string, string>("ComorbititiesDiabeticProgram", ComorbititiesDiabeticProgram),
                new KeyValuePair<string, string>("OsteomyelitisPresent", OsteomyelitisPresent),
                new KeyValuePair<string, string>("OsteomyelitisTreatmentRegimen", OsteomyelitisTreatmentRegimen),
                new KeyValuePair<string, string>("OsteomyelitisRegimenResolve", OsteomyelitisRegimenResolve),
                new KeyValuePair<string, string>("ContributingCauseWoundResult", ContributingCauseWoundResult),
                new KeyValuePair<string, string>("ContributingCauseAccidentDate", ContributingCauseAccidentDate),
                new KeyValuePair<string, string>("ContributingCauseAccidentType", ContributingCauseAccidentType),
                new KeyValuePair<string, string>("MainProductID", mainDressingId),
                new KeyValuePair<string, string>("MainProductSizeID", mainDrssingSizeId),
                new KeyValuePair<string, string>("AdditionalProductID", additionalDressingId),
                new KeyValuePair<string, string>("AdditionalProductSizeID", ""),

            };
            // Appended after the fixed fields, so its position in the list depends on whether an
            // ID exists.
            if(!String.IsNullOrEmpty(OrderID))
            {
                // Appended only when an ID was found, after the fixed keys and before the wound
                // fields.
                request.Add(new KeyValuePair<string, string>("OrderID", OrderID));
            }

            // Wound 1 fields are built by its own page. This method only appends them.
            List<KeyValuePair<String, String>> createWoundRequest = createOrderTherapyWoundPage.createWoundRequest();
            // The second wound's fields are always added, even when that section is hidden.
            List<KeyValuePair<String, String>> createSecondaryRequest = createOrderTherapyWoundPage2.createSecondaryWoundRequest();
            // Wound 1 pairs go in before wound 2 pairs, so the request ends with the secondary
            // wound's fields.
            request.AddRange(createWoundRequest);
            request.AddRange(createSecondaryRequest);

            // The list is built fresh on each call, so calling it twice gives two independent
            // lists.
            return request;
        }

        /// <summary>
        /// Joins the selected values with ", ". An empty list gives an empty string, and {"A","B"}
        /// gives "A, B" after the leading separator is stripped. The list must not be null.
        /// </summary>
        private String getCommaSeparate(List<String> stringList)
        {
            // Starting empty means a list with no items returns "" without ever touching the
            // separator check.
            String str = String.Empty;

            // Each pass prefixes ", ", so the result always starts with the separator until the
            // check below removes it.
            for (int i = 0; i < stringList.Count; i++)
            {
                // Plain concatenation, growing the string once per item. For {"A","B"} it yields
                // ", A, B".
                str = str + ", " + stringList[i];
            }

            // True whenever the list had at least one item. An item that itself begins with ", "
            // is not affected, because only the first two characters are removed.
            if (str.StartsWith(", "))
            {
                // Drops exactly the two-character leading separator, so ", A, B" becomes "A, B".
                str = str.Remove(0, 2);
            }

            // Empty items still add a separator, so {"", "B"} gives ", B" after stripping.
            return str;
        }

        //OnSubmit
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            // Returns at once while a previous submit is still marked as processing. Each path
            // below ends by calling IsProcessingOff.
            if (IsProcessing)
                return;

            // Validate has already scrolled to the first bad field when it returns false, so the
            // alert below only explains the stop.
            if (await Validate())
            {
               
                // Any eschar on either wound stops the send before the confirmation dialog. The
                // popup then marks the offending wound.
                if (createOrderTherapyWoundPage.EscharWound.Value > 0 || createOrderTherapyWoundPage2.EscharWound.Value > 0)
                {
                    // Raises the alert and marks the wound, then leaves without sending.
                    ShowEscarErrorPopup();
                    // The processing flag is not cleared on this path.
                    return;
                }
                else if (await DisplayOKCancelAlert("PleaseConfirm", CreateOrderTherapyWarning, null))
                {
                    {
                        // The wait indicator shows only after confirmation. Every outcome below
                        // dismisses it with WaitDismiss.
                        WaitShow(CreateOrderTherapyPleaseWait);

                        // Outer guard for the standalone branch and for anything thrown outside
                        // the combined branch's own try.
                        try
                        {
                            // Combined form: the clinical fields travel with the order's media and
                            // PDF supplied through setAttachments, so that method must run before
                            // submit or these are null.
                            if (isCombinedForm)
                            {
                                // An exception thrown while starting the call is turned into the
                                // generic send-error alert through this flag. Failures reported by
                                // the service arrive through the callbacks instead.
                                int errorCheck = 0;

                                // Local try, so an exception while building the request or
                                // starting the call reaches the errorCheck handling below.
                                try
                                {
                                    // Building the request can throw, for example when the second
                                    // wound's fields are not ready. That lands in the catch below.
                                    var request = createClinicalOrderRequest();

                                    // A new service instance per submit. The success callback
                                    // reuses it to reload orders.
                                    var service = new ProviderServices();

                                    // The session ID is passed both as a separate argument and as
                                    // the "key" pair inside the request.
                                    await service.SubmitCombinedForm(App.SessionState.Session.SessionID.ToString(), media, pdffile, order, request,

                                    new Command
                                    (
                                        async (o) =>
                                        {
                                            // Records the send time before any UI work.
                                            TrackElapsedSendTime();
                                            // The indicator is dismissed before navigation, so no
                                            // wait overlay stays on screen.
                                            await WaitDismiss();

                                            // Clears the scanned images held by the parent order
                                            // page. This needs setAttachments to have supplied
                                            // that page, or it throws inside the callback.
                                            createOrderTherapyPage.scanbotClearGallery();

                                            // Both success callbacks use the same two-way choice
                                            // on shallPopTwice.
                                            if (shallPopTwice)
                                            {
                                                // Removes the page below this one so that the back
                                                // navigation that follows skips the previous step of
                                                // the flow. It assumes at least two pages are on the
                                                // stack.
                                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                                            }
                                            else
                                            {
                                                // When not popping twice, orders are reloaded so the
                                                // tracking page can show the updated order. The
                                                // match is by rental order number, and the last
                                                // match wins.
                                                GetLatestOrdersResponse latestOrderResponse = await service.GetOrders(App.SessionState.Session.SessionID);
                                                // Stays null when no order in the response shares
                                                // the rental order number.
                                                Order modifiedVACOrder = null;
                                                // A null Orders list leaves the cached orders and
                                                // OrderTrackingPage.modifiedVACOrder as they were.
                                                if (latestOrderResponse.Orders != null)
                                                {
                                                    // Replaces the session's whole cached order list
                                                    // with the fresh one.
                                                    App.SessionState.Orders = latestOrderResponse.Orders;
                                                    foreach (Order cOrders in latestOrderResponse.Orders)
                                                    {
                                                        // Compares rental order numbers through the captured
                                                        // order field, so the order passed to the
                                                        // constructor must be non-null here.
                                                        if (cOrders.CustomerRentalOrderNo == order.CustomerRentalOrderNo)
                                                        {
                                                            modifiedVACOrder = cOrders;
                                                        }
                                                    }
                                              
                                                    // Static hand-off read by the tracking page. It may
                                                    // be null if nothing matched.
                                                    OrderTrackingPage.modifiedVACOrder = modifiedVACOrder;
                                                }
                                            }

                                            
                                            // The success alert is not awaited. The flag is
                                            // cleared right after it is raised.
                                            DisplayOKAlert("ThankYou", CreateOrderTherapySuccess, true);
                                            IsProcessingOff();
                                        }
                                    ),
                                    new Command
                                    (
                                        async (o) =>
                                        {
                                            // Failure callback. The service reported an
                                            // unsuccessful send.
                                            await WaitDismiss();
                                            // The title key is passed exactly as written. It must
                                            // match the translation table entry.
                                            DisplayOKAlert("ErrorMeesageTitle", CreateOrderTherapySendError, false);
                                            IsProcessingOff();
                                        }
                                    ),
                                     new Command<HttpResponseMessage>
                                               (
                                                   async (ionrestResponse) =>
                                                   {
                                                       // Connectivity failure with an HTTP response.
                                                       // HandleConnectivityError receives the response
                                                       // itself.
                                                       await WaitDismiss();
                                                       await HandleConnectivityError(ionrestResponse);
                                                       IsProcessingOff();
                                                   }
                                               ), new Command<string>
                                               (
                                                   async (strMessage) =>
                                                   {
                                                       // Connectivity failure reported as a message string,
                                                       // handled by the string overload.
                                                       await WaitDismiss();
                                                       await HandleConnectivityError(strMessage);
                                                       IsProcessingOff();
                                                   }
                                               )
                                    );

                                }
                                catch (Exception e1)
                                {
                                    // The exception is caught only to set the flag. The alert
                                    // shown below is the same one the failure callback uses.
                                    errorCheck = 1;
                                }
                                // Runs after the try whether or not the call threw. It does
                                // nothing when errorCheck is still 0.
                                if (errorCheck == 1)
                                {
                                    await WaitDismiss();
                                    DisplayOKAlert("ErrorMeesageTitle", CreateOrderTherapySendError, false);
                                    IsProcessingOff();
                                   
                                }

                            }
                            else
                            {
                                // The standalone branch builds the same request but sends no
                                // media, PDF or order object.
                                var request = createClinicalOrderRequest();

                                var service = new ProviderServices();

                                // Takes only the pair list. The session key inside it is the "key"
                                // pair added first.
                                await service.SubmitClinicalInfoForm(request,
                                    new Command
                                    (
                                        async (o) =>
                                        {
                                            // Records the send time first, as in the combined
                                            // branch.
                                            TrackElapsedSendTime();
                                            await WaitDismiss();

                                            // Counts a successful send toward the app rating
                                            // prompt.
                                            beldeLin.Utilities.AppSettings.AppSettings.Rating++;

                                            if (shallPopTwice)
                                            {
                                                // Removes the page under this one from the stack. It
                                                // needs at least two pages on the stack.
                                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                                            }
                                            else
                                            {
                                                // Marks clinical info as present so the tracking
                                                // page refreshes its state. This needs patientInfo
                                                // to be non-null.
                                                patientInfo.IsClinicalInfoExist = "True";
                                                // Calls the tracking page through its static
                                                // instance, so that page must exist before this path
                                                // runs.
                                                OrderTrackingPage.orderTrackingPage.CheckClinicalInfo(patientInfo);
                                            }
                                            // Not awaited. The PDF save runs in the background,
                                            // and its result does not affect the success alert.
                                            SendPdfToDotnet(patientInfo.RONumber, patientInfo.OrderID);
                                            // Raised right after the PDF save has started, not
                                            // after it finishes.
                                            DisplayOKAlert("ThankYou", CreateOrderTherapySuccess, true);
                                            IsProcessingOff();
                                        }
                                    ),
                                    new Command
                                    (
                                        async (o) =>
                                        {
                                            // Standalone failure callback, with the same alert and
                                            // reset as the combined one.
                                            await WaitDismiss();
                                            DisplayOKAlert("ErrorMeesageTitle", CreateOrderTherapySendError, false);
                                            IsProcessingOff();
                                        }
                                    ),
                                    new Command<HttpResponseMessage>
                                    (
                                        async (ionrestResponse) =>
                                        {
                                            // Standalone connectivity callbacks match the combined
                                            // form's pair.
                                            await WaitDismiss();
                                            await HandleConnectivityError(ionrestResponse);
                                            IsProcessingOff();
                                        }
                                    ), new Command<string>
                                    (
                                        async (strMessage) =>
                                        {
                                            await WaitDismiss();
                                            await HandleConnectivityError(strMessage);
                                            IsProcessingOff();
                                        }
                                    )
                                   );

                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached when the standalone branch throws. It shows the same error
                            // alert and clears the flag.
                            await WaitDismiss();
                            DisplayOKAlert("ErrorMeesageTitle", CreateOrderTherapySendError, false);
                            IsProcessingOff();
                        }
                        

                    }
                }
                else
                {
                    // The user cancelled the confirmation. The flag is cleared, and nothing is
                    // sent.
                    IsProcessingOff();
                }
            }
            else
            {
                // The title is a constant key, and the message is a literal key string. Both are
                // passed to DisplayOKAlert.
                DisplayOKAlert(CreateOrderTherapyValidationTitleText, "SubmitErrorValidationMessage",false);
                IsProcessingOff();
            }
        }

        /// <summary>
        /// Shows the eschar alert and highlights only the first wound that has eschar. Wound 2 is
        /// marked only when wound 1 has none.
        /// </summary>
        private void ShowEscarErrorPopup()
        {
            try
            {
                // The alert is not awaited, so the wound highlight below is applied while it is on
                // screen.
                DisplayOKAlert(Internationalization.Translate(WoundEscarErrorHeader), Internationalization.Translate(WoundEscarErrorText),false);
                // Tests the same eschar values as OnSubmitEvent. Wound 1 has priority when both
                // have eschar.
                if(createOrderTherapyWoundPage.EscharWound.Value > 0)
                {
                    // Passes this page so the wound page can act on the page, for example
                    // scrolling to the field.
                    createOrderTherapyWoundPage.SpecialEscharValidation(true, this);
                }
                else if(createOrderTherapyWoundPage2.EscharWound.Value > 0)
                {
                    createOrderTherapyWoundPage2.SpecialEscharValidation(true, this);
                }
            }
            catch (Exception ex)
            {
                string str = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Fetches the PDF for a rental order and forwards it. One retry is made if the first
        /// forward reports failure. Service error callbacks are left empty, so failures are silent.
        /// </summary>
        public async void GetPdfByRON(String RONumber, String orderID)
        {
            try
            {
                // A new service instance, used only for the download.
                var service = new ProviderServices();

                // The PDF content arrives as a string in the success callback and is passed
                // unchanged to SendPdfByRONToMule.
                await service.GetPDFFileContentByRONumber(App.SessionState.Session.SessionID, RONumber, orderID,
                    new Command<string>(
                        async (pdfByteArray) =>
                        {
                            try
                            {
                                // First forward attempt. False means the service did not confirm,
                                // or an exception was swallowed.
                                bool responses = await SendPdfByRONToMule(RONumber,pdfByteArray);
                                if(!responses)
                                {
                                    // Second and last attempt. Its result is not checked, so a
                                    // second failure ends silently.
                                    bool responsess = await SendPdfByRONToMule(RONumber, pdfByteArray);
                                }
                            }
                            catch (Exception ex)
                            {
                                string str = ex.Message + "\n" + ex.StackTrace;
                            }
                        }
                    ),
                        new Command
                        (
                            async (o) =>
                            {

                            }
                        ),
                         new Command<HttpResponseMessage>
                        (
                            async (ionrestResponse) =>
                            {

                            }
                        ),
                         new Command<string>
                        (
                            async (strMessage) =>
                            {

                            }
                        ));

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns true only when the service confirms. Exceptions collapse to false.
        /// </summary>
        public async Task<bool> SendPdfByRONToMule(String RONumber, String pdfByteArray)
        {
            // Defaults to false, so any path that does not reach the true check reports failure.
            bool response = false;
            try
            {
                var servic = new ProviderServices();
                // Forwards the rental order number and the PDF content string exactly as received.
                var res = await servic.SendPDFByRONThroughMule(RONumber, pdfByteArray);

                // Only an explicit true from the service counts as success.
                if (res == true)
                {
                    response = true;
                }
            }
            catch (Exception ex)
            {
            }
            return response;
        }

        /// <summary>
        /// Asks the service to store the PDF under the "ClinicalInfo" type. Returns false on any
        /// failure, including exceptions.
        /// </summary>
        public async Task<bool> SendPdfToDotnet(String RONumber, String orderID)
        {
            // Defaults to false. It becomes true only when the service returns true.
            bool response = false;
            try
            {
                var servic = new ProviderServices();
                // Passes the session ID, rental order number and order ID, with "ClinicalInfo" as
                // the stored document type.
                var res = await servic.SavePDFFileContent(App.SessionState.Session.SessionID, RONumber, orderID, "ClinicalInfo");

                if (res == true)
                {
                    response = true;
                }
            }
            catch (Exception ex)
            {
            }
            return response;
        }


        /// <summary>
        /// Runs every check first so that all bad fields are flagged at once. Then it scrolls to
        /// the first error in page order and stops. Wound 2 is checked only while its section is
        /// shown. Any exception counts as invalid.
        /// </summary>
        public async Task<bool> Validate()
        {
            try
            {
                // Marks the field's error state. The result is read later through ScrollIfError.
                CareSettingName.Validate(false);
              
                // A group's failure is also shown on its header, since the group itself has no
                // title.
                if (!NutritionActionsOptions.Validate(false))
                {
                    // The return value is used only to flag the header. The group's own error
                    // state is read again by ScrollIfError.
                    NutritionActionsTaken.inError = true;
                }
               
                // Index 6 is the free-text option of the therapies group (the only 1 in its layout
                // array). The limit is checked against that entry's text.
                OtherTherapiesOptions.getEntryRadioButton(6).myTextEntryField.ValidateLimit(3);

                // Runs even when the regimen block is hidden. What it checks is decided inside the
                // group.
                OsteomyelitisIndicateOptions.Validate(false);

                // The regimen text entries (indexes 0 and 1, the ones marked 1 in Populate) are
                // length-checked only when the picker's index value is 1.
                if(IsOsteomyelitis.getIndexValue() == 1)
                {
                    OsteomyelitisIndicateOptions.getEntryRadioButton(0).myTextEntryField.ValidateLimit(3);
                    OsteomyelitisIndicateOptions.getEntryRadioButton(1).myTextEntryField.ValidateLimit(3);
                    
                }
                // Index 4 is the only text option in the opf layout from Populate, so this index
                // must follow that array.
                OtherTherapiesPreventedConditionsOptions.getEntryRadioButton(4).myTextEntryField.ValidateLimit(3);
                // The nested diabetes-program picker is checked on every submit, whichever
                // comorbidities are ticked.
                ComorbiditiesOptions.getEntryRadioButton(0).rightTextPickerField.Validate(false);
                // The accident date is checked even when IsAccident hides it.
                DateOfAccident.Validate(false);
                // As with nutrition, a failing accident-type group also flags its header so the
                // error shows above it.
                if (!AccidentTypeOptions.Validate(false))
                {
                    AccidentTypeHeader.inError = true;
                }

                // This order decides which error the user lands on first. Keep it matching the
                // on-screen order.
                if(ScrollIfError(CareSettingName))
                {
                    // Each scroll check returns at the first error, so later fields stay flagged
                    // but are not scrolled to.
                    return false;
                }

                if(ScrollIfError(NutritionActionsOptions))
                {
                    return false;
                }

                // Checks the same entry 6 text field that was limit-checked above.
                if (ScrollIfError(OtherTherapiesOptions.getEntryRadioButton(6).myTextEntryField))
                {
                    return false;
                }

                if (ScrollIfError(OsteomyelitisIndicateOptions))
                {
                    return false;
                }

                // The two regimen text fields are read through ScrollIfError even when the limit
                // checks above were skipped, which leaves their previous state in place.
                if (ScrollIfError(OsteomyelitisIndicateOptions.getEntryRadioButton(0).myTextEntryField))
                {
                    return false;
                }

                if (ScrollIfError(OsteomyelitisIndicateOptions.getEntryRadioButton(1).myTextEntryField))
                {
                    return false;
                }

                // Prevented-conditions free text at index 4, checked after the osteomyelitis
                // fields.
                if (ScrollIfError(OtherTherapiesPreventedConditionsOptions.getEntryRadioButton(4).myTextEntryField))
                {
                    return false;
                }

                // Comorbidity picker at entry 0, the one that builds
                // IsComorbititiesDiabeticProgram in the request.
                if (ScrollIfError(ComorbiditiesOptions.getEntryRadioButton(0).rightTextPickerField))
                {
                    return false;
                }

                if (ScrollIfError(DateOfAccident))
                {
                    return false;
                }

                // Accident type is the last clinical check before the wound sections.
                if (ScrollIfError(AccidentTypeOptions))
                {
                    return false;
                }


                // Wound 1 validation runs only once every clinical field has passed, and it
                // receives this page for scrolling or alerts.
                var acce = await createOrderTherapyWoundPage.Validate(this);
                if (!acce)
                {
                    // Returns false from the wound check without further checks, so wound 2 is not
                    // validated.
                    return acce;
                }

                // Tests the layout's IsVisible, which OnAddWoundDescription2Tapped keeps in step
                // with Wound2Visibility.
                if(woundDescription2StackLayout.IsVisible)
                {
                    var mis = await createOrderTherapyWoundPage2.Validate(this);
                    if (!mis)
                    {
                        return mis;
                    }
                }
            }
            catch (Exception ex)
            {
                String str = ex.Message + "\n" + ex.StackTrace;
                return false;
            }
            // Reached only when every clinical check and each visible wound section passed.
            return true;
        }

        /// <summary>
        /// Loads lookup lists into the pickers and groups. The int arrays give each option's kind
        /// by position (0 none, 1 text entry, 2 picker), so their lengths and indexes must match
        /// the lookup lists and the getEntryRadioButton indexes used in Validate and the request
        /// builder.
        /// </summary>
        public async void Populate()
        {
            try
            {

                // NPType feeds the nutrition-action options, despite the variable name.
                var NPType = LookupUtils.GetLookUps(1);

                // The yes/no list is fetched twice. YesNoType1 is used only for IsAccident.
                var YesNoType = LookupUtils.GetLookUps(2);

                var YesNoType1 = LookupUtils.GetLookUps(2);

                // WorkersCompCode fills the accident type options at the end.
                var WorkersCompCode = LookupUtils.GetLookUps(3);

                // PostCat fills the care-setting picker.
                var PostCat = LookupUtils.GetLookUps(9);

                var WoundTherapyEX = LookupUtils.GetLookUps(4);

                // PreviousTherapies fills the other-therapies group, whose layout array op must
                // have the same number of positions.
                var PreviousTherapies = LookupUtils.GetLookUps(5);

                // NutritionActions fills the prevented-conditions group, not the nutrition
                // actions.
                var NutritionActions = LookupUtils.GetLookUps(6);

                var ComorbiditiesApply = LookupUtils.GetLookUps(7);

                var OsteomyelitisRegime = LookupUtils.GetLookUps(8);


                // The true flag is passed for every picker list and false for every group list.
                IsNPWT.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(YesNoType, true));
                IsNutrition.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(YesNoType, true));
                // The plain group uses an overload with extra arguments instead of a layout array,
                // so it has no entries.
                NutritionActionsOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(NPType, false),false, "", "", "", 1, 1);
                // Seven positions, and only the last, index 6, gets a text entry. Validate and the
                // theming below use index 6.
                var op = new int[] { 0, 0, 0, 0, 0, 0, 1};
                OtherTherapiesOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(PreviousTherapies, false),op);

                // Five positions with a text entry at index 4, matching the index used in
                // Validate.
                var opf = new int[] { 0, 0, 0, 0, 1};
                OtherTherapiesPreventedConditionsOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(NutritionActions, false),opf );
                // Only the first comorbidity carries a picker, the diabetes-program question read
                // in the request builder.
                var apple = new int[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0 };




                // Ten positions, with the picker at index 0 and no entries elsewhere.
                ComorbiditiesOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(ComorbiditiesApply, false), apple);

                // Three positions: text entries at 0 and 1, and nothing at 2. These are the two
                // regimen fields limit-checked in Validate.
                var op1 = new int[] { 1, 1, 0 };
                OsteomyelitisIndicateOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(OsteomyelitisRegime, false), op1);
                IsOsteomyelitis.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(YesNoType, true));

                // Care setting is filled last among the top pickers. Its visibility still depends
                // on IsNPWT.
                CareSettingName.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(PostCat, true));

                // Each wound page loads its own lookups. An exception from either skips the
                // theming steps below.
                createOrderTherapyWoundPage.Populate();
                createOrderTherapyWoundPage2.Populate();
                // Set after SetOptions, because the entry fields exist only once the options are
                // built.
                OsteomyelitisIndicateOptions.getEntryRadioButton(0).myTextEntryField.KeyboardAccesoryThemeColor = ThemeColor;
                OsteomyelitisIndicateOptions.getEntryRadioButton(1).myTextEntryField.KeyboardAccesoryThemeColor = ThemeColor;

                OtherTherapiesPreventedConditionsOptions.getEntryRadioButton(4).myTextEntryField.KeyboardAccesoryThemeColor = ThemeColor;

                OtherTherapiesOptions.getEntryRadioButton(6).myTextEntryField.KeyboardAccesoryThemeColor = ThemeColor;

                // The nested comorbidity picker gets the theme colour only after SetOptions has
                // built it.
                ComorbiditiesOptions.getEntryRadioButton(0).rightTextPickerField.KeyboardAccesoryThemeColor = ThemeColor;

                IsAccident.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(YesNoType1, true));

                // All zeros: accident types have no attached entries.
                var test = new int[3];
                // With the three zeros, all three accident types are plain choices with no fields.
                AccidentTypeOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(WorkersCompCode, false), test);
            }
            catch (Exception e)
            {
                // Any failure is written to the console only. Controls filled before the failure
                // keep their options.
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// On Android the date pickers are flagged before they show. The master-page swipe is
        /// disabled while this page is up and re-enabled in OnDisappearing. Both are skipped after
        /// a session timeout.
        /// </summary>
        protected override void OnAppearing()
        {
            // The base page's appearing logic runs first, whether or not the session timed out.
            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                // Casts the master page's Detail to NavigationPage, so Detail must be one for this
                // to succeed.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, beldeLin.Styles.IonColors.BarColor, ThemeColor);

                // Turns off the master page's swipe gesture while this form is shown.
                App.MasterPage.IsGestureEnabled = false;

                if (Device.RuntimePlatform == "Android")
                {
                    // Flags the five date pickers on this page and on both wound pages. This is
                    // done only on Android, using the literal platform string.
                    DateInitiated.inTriggerInit = true;
                    createOrderTherapyWoundPage.DebridementDate.inTriggerInit = true;
                    createOrderTherapyWoundPage.MeasurementDate.inTriggerInit = true;
                    createOrderTherapyWoundPage2.DebridementDate.inTriggerInit = true;
                    createOrderTherapyWoundPage2.MeasurementDate.inTriggerInit = true;
                }
            }
            // Called on every appearance, even after a timeout. Only the first wound page gets
            // this call.
            createOrderTherapyWoundPage.onAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (!AppSettings.TimedOut)
            {
                // Turns the master-page swipe back on, unless the session timed out.
                App.MasterPage.IsGestureEnabled = true;
            }
        }

        /// <summary>
        /// Every handler added here has a matching removal in UnRegisterEvents. Add new ones to
        /// both, or handlers pile up across appearances.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            // Submit is hooked to OnSubmitEvent here, so the button does nothing until
            // RegisterEvents has run.
            if (Submit != null)
                Submit.Clicked += OnSubmitEvent;

            if (CareSettingName != null)
            {
                // Each field's own RegisterEvents runs before the page adds its accessory handler.
                CareSettingName.RegisterEvents();
                CareSettingName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (DateInitiated != null)
            {
                DateInitiated.RegisterEvents();
                DateInitiated.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (IsNPWT != null)
            {
                IsNPWT.RegisterEvents();
                IsNPWT.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (IsNutrition != null)
            {
                IsNutrition.RegisterEvents();
                IsNutrition.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (IsOsteomyelitis != null)
            {
                IsOsteomyelitis.RegisterEvents();
                IsOsteomyelitis.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (NutritionActionsOptions != null)
            {
                NutritionActionsOptions.RegisterEvents();
                // Each option group gets its own selection handler, which keeps its header's
                // inEntered in step.
                NutritionActionsOptions.SelectionChanged += OnNutritionActionsSelectionChanged;
            }

            if (OtherTherapiesOptions != null)
            {
                OtherTherapiesOptions.RegisterEvents();
                OtherTherapiesOptions.SelectionChanged += OnOtherTherapiesOptionsSelectionChanged;
            }

            if (OtherTherapiesPreventedConditionsOptions != null)
            {
                OtherTherapiesPreventedConditionsOptions.RegisterEvents();
                OtherTherapiesPreventedConditionsOptions.SelectionChanged += OnOtherTherapiesPreventedConditionsOptionsSelectionChanged;
            }

            if (ComorbiditiesOptions != null)
            {
                ComorbiditiesOptions.RegisterEvents();
                ComorbiditiesOptions.SelectionChanged += OnComorbiditiesOptionsSelectionChanged;
            }

            if (OsteomyelitisIndicateOptions != null)
            {
                OsteomyelitisIndicateOptions.RegisterEvents();
                OsteomyelitisIndicateOptions.SelectionChanged += OnOsteomyelitisIndicateOptionsSelectionChanged;
            }

            if (IsAdminsteredSwitch != null)
            {
                // The switch registers only its internal events. It has no accessory or selection
                // handler here.
                IsAdminsteredSwitch.RegisterEvents();
            }

            if (IsAccident != null)
            {
                IsAccident.RegisterEvents();
                IsAccident.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (DateOfAccident != null)
            {
                DateOfAccident.RegisterEvents();
                DateOfAccident.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (AccidentTypeOptions != null)
            {
                AccidentTypeOptions.RegisterEvents();
                AccidentTypeOptions.SelectionChanged += OnAccidentTypeOptionsSelectionChanged;
            }

            // Page 1

            createOrderTherapyWoundPage.RegisterEvents(OnAccessoryClickedEvent);

            // The add-wound toggle is registered between the two wound pages, and UnRegisterEvents
            // follows the same order.
            if (AddWoundDescription2 != null)
            {
                AddWoundDescription2.RegisterEvents();
                // Tapping the label flips the second wound section through
                // OnAddWoundDescription2Tapped.
                AddWoundDescription2.CommandLabelTapped += OnAddWoundDescription2Tapped;
            }

            // Page 2

            createOrderTherapyWoundPage2.RegisterEvents(OnAccessoryClickedEvent);
        }

        public override void UnRegisterEvents()
        {
            // Mirrors RegisterEvents. Each += there has a matching -= here with the same handler.
            base.UnRegisterEvents();
            // Unhooking Submit stops further sends while the page is not registered.
            if (Submit != null)
                Submit.Clicked -= OnSubmitEvent;

            if (CareSettingName != null)
            {
                CareSettingName.UnRegisterEvents();
                CareSettingName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (DateInitiated != null)
            {
                DateInitiated.UnRegisterEvents();
                DateInitiated.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (IsNPWT != null)
            {
                IsNPWT.UnRegisterEvents();
                IsNPWT.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (IsNutrition != null)
            {
                IsNutrition.UnRegisterEvents();
                IsNutrition.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (IsOsteomyelitis != null)
            {
                IsOsteomyelitis.UnRegisterEvents();
                IsOsteomyelitis.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (IsAdminsteredSwitch != null)
            {
                // The switch releases only its internal events, as in RegisterEvents.
                IsAdminsteredSwitch.UnRegisterEvents();
            }

            if (NutritionActionsOptions != null)
            {
                NutritionActionsOptions.UnRegisterEvents();
                NutritionActionsOptions.SelectionChanged -= OnNutritionActionsSelectionChanged;
            }

            if (OtherTherapiesOptions != null)
            {
                OtherTherapiesOptions.UnRegisterEvents();
                OtherTherapiesOptions.SelectionChanged -= OnOtherTherapiesOptionsSelectionChanged;
            }

            if (OtherTherapiesPreventedConditionsOptions != null)
            {
                OtherTherapiesPreventedConditionsOptions.UnRegisterEvents();
                OtherTherapiesPreventedConditionsOptions.SelectionChanged -= OnOtherTherapiesPreventedConditionsOptionsSelectionChanged;
            }

            if (ComorbiditiesOptions != null)
            {
                ComorbiditiesOptions.UnRegisterEvents();
                ComorbiditiesOptions.SelectionChanged -= OnComorbiditiesOptionsSelectionChanged;
            }

            if (OsteomyelitisIndicateOptions != null)
            {
                OsteomyelitisIndicateOptions.UnRegisterEvents();
                OsteomyelitisIndicateOptions.SelectionChanged -= OnOsteomyelitisIndicateOptionsSelectionChanged;
            }

            if (AccidentTypeOptions != null)
            {
                AccidentTypeOptions.UnRegisterEvents();
                // The accident group is released before the accident pickers here. The order does
                // not matter for -=.
                AccidentTypeOptions.SelectionChanged -= OnAccidentTypeOptionsSelectionChanged;
            }

            if (IsAccident != null)
            {
                IsAccident.UnRegisterEvents();
                IsAccident.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (DateOfAccident != null)
            {
                DateOfAccident.UnRegisterEvents();
                DateOfAccident.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // Page 1

            createOrderTherapyWoundPage.UnRegisterEvents(OnAccessoryClickedEvent);

            if (AddWoundDescription2 != null)
            {
                AddWoundDescription2.UnRegisterEvents();
                // Detaches the toggle handler so an extra registration does not flip the section
                // twice per tap.
                AddWoundDescription2.CommandLabelTapped -= OnAddWoundDescription2Tapped;
            }

            // Page 2

            createOrderTherapyWoundPage2.UnRegisterEvents(OnAccessoryClickedEvent);
        }

        private void OnAccidentTypeOptionsSelectionChanged(object sender, EventArgs e)
        {
            // inEntered follows the selection count. Deselecting the last option sets it back to
            // false.
            if (AccidentTypeOptions.Value.Count == 0)
            {
                AccidentTypeHeader.inEntered = false;
            }
            else
            {
                AccidentTypeHeader.inEntered = true;
            }
        }


        /// <summary>
        /// Resets the accident date to its sentinel when the field is hidden, so a stale date is
        /// not sent.
        /// </summary>
        private void DateOfAccidentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "IsVisible")
                {

                    if (!DateOfAccident.IsVisible)
                    {
                        DateOfAccident.Value = DateOfAccident.UnselectedDateValue;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        //CommandLabel Tap Gesture
        public void OnAddWoundDescription2Tapped(object sender, EventArgs e)
        {
            // Flips the state first, so the visibility and the image below both use the new value.
            Wound2Visibility = !Wound2Visibility;

            // Also decides whether Validate checks the second wound on the next submit.
            woundDescription2StackLayout.IsVisible = Wound2Visibility;

            if (Wound2Visibility)
            {
                // Passes the new state to the second wound page so its accessory entries follow
                // the section's visibility.
                createOrderTherapyWoundPage2.updateAccessoryEntriesList(this, true);
                // When open, the label shows the collapse arrow. When closed, it shows the expand
                // arrow.
                AddWoundDescription2.AccessoryImage = "AccesoryCollapseArrowOff.png";
            }
            else
            {
                createOrderTherapyWoundPage2.updateAccessoryEntriesList(this, false);
                AddWoundDescription2.AccessoryImage = "AccesoryExpandArrowOff.png";
            }
        }


        public void OnNutritionActionsSelectionChanged(object sender, EventArgs e)
        {
            // Updates the description header above the nutrition choices, not the group itself.
            if (NutritionActionsOptions.Value.Count == 0)
            {
                NutritionActionsTaken.inEntered = false;
            }
            else
            {
                NutritionActionsTaken.inEntered = true;
            }
        }

        public void OnOtherTherapiesOptionsSelectionChanged(object sender, EventArgs e)
        {
            // Same count test for the therapies group's header.
            if (OtherTherapiesOptions.Value.Count == 0)
            {
                OtherTherapies.inEntered = false;
            }
            else
            {
                OtherTherapies.inEntered = true;
            }
        }

        private void OnOsteomyelitisIndicateOptionsSelectionChanged(object sender, EventArgs e)
        {
            // Same rule for the regimen header.
            if (OsteomyelitisIndicateOptions.Value.Count == 0)
            {
                OsteomyelitisIndicate.inEntered = false;
            }
            else
            {
                OsteomyelitisIndicate.inEntered = true;
            }
        }

        private void OnComorbiditiesOptionsSelectionChanged(object sender, EventArgs e)
        {
            // Same rule for the comorbidities question header.
            if (ComorbiditiesOptions.Value.Count == 0)
            {
                Comorbidities.inEntered = false;
            }
            else
            {
                Comorbidities.inEntered = true;
            }
        }

        private void OnOtherTherapiesPreventedConditionsOptionsSelectionChanged(object sender, EventArgs e)
        {
            // Same rule for the prevented-conditions header.
            if (OtherTherapiesPreventedConditionsOptions.Value.Count == 0)
            {
                OtherTherapiesPreventedConditions.inEntered = false;
            }
            else
            {
                OtherTherapiesPreventedConditions.inEntered = true;
            }
        }

        /// <summary>
        /// Must be called before a combined submit. The additional dressing size ID is accepted but
        /// not stored, and the request sends it as an empty string.
        /// </summary>
        internal void setAttachments(List<byte[]> _media, byte[] _pdffile, string _mainDressingId, string _mainDrssingSizeId, string _additionalDressingId, string _additionalDrssingSizeId, CreateOrderTherapyPage _createOrderTherapyPage)
        {
            // Stores the references as given. The lists and arrays are read when a combined submit
            // runs.
            media = _media;
            pdffile = _pdffile;
            // Needed by the combined success callback, which clears this page's gallery.
            createOrderTherapyPage = _createOrderTherapyPage;
            mainDressingId = _mainDressingId;
            mainDrssingSizeId = _mainDrssingSizeId;
            // The last dressing value is stored here. _additionalDrssingSizeId is not stored.
            additionalDressingId = _additionalDressingId;
        }

    }
}
