/*
 * Builds and runs a form that collects a wound consultation: the patient's name, wound pickers,
 * dimensions in centimetres, exposed-structure and condition switches, exudate details, a contact
 * method, photos and free-text notes. The constructor creates every control, clears session media,
 * calls Setlayout and then fills the pickers from the session lookup table in Populate.
 * SetPhoneLayout sets the keyboard navigation order and puts the sections in a scroll view above
 * the Send button. Tapping Send runs OnSubmitEvent, which validates, asks for confirmation, copies
 * control values into a Consultation and hands it to ProviderServices.SubmitConsultation together
 * with the session pictures and chat messages. Photos are kept in App.SessionState.Pictures, which
 * CommandLabelClicked, OnAppearing and the submit call all share. RegisterEvents and
 * UnRegisterEvents attach and detach the same handlers and must stay paired.
 */
#region Using Directives

using beldeLin.Controls;
using beldeLin.Helpers.ImageResizer;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.Chat;
using belroRel.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using beldeLin.Controls.iOnHealingDataEntities;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;

#endregion

namespace belroRel
{
    /// <summary>
    /// IsProcessing, EntriesList, scrollView, BaseMediaBytes, EntityGUID and ThemeColor are used
    /// here but not declared in this class, so they come from iOnHEALINGBasePage, along with the
    /// alert, wait and scroll helpers.
    /// </summary>
    public class CreateConsultPage : iOnHEALINGBasePage
    {
        #region Static Members

        /// <summary>
        /// Each constant is a translation key. It is passed either to
        /// Internationalization.Translate or straight to a control constructor, which receives the
        /// key rather than translated text.
        /// </summary>
        private const string CreateConsultTitle = "CreateConsultTitle";
        private const string CreateConsultBackTitle = "CreateConsultBackTitle";
        private const string CreateConsultRightTitle = "CreateConsultRightTitle";
        private const string CreateConsultHeader = "CreateConsultHeader";
        private const string CreateConsultPatientHeader = "CreateConsultPatientHeader";
        private const string CreateConsultPatientFirstName = "CreateConsultPatientFirstName";
        private const string CreateConsultPatientLastName = "CreateConsultPatientLastName";
        private const string CreateConsultWoundHeader = "CreateConsultWoundHeader";
        private const string CreateConsultWoundLocation = "CreateConsultWoundLocation";
        private const string CreateConsultWoundAge = "CreateConsultWoundAge";
        private const string CreateConsultWoundType = "CreateConsultWoundType";
        private const string CreateConsultWoundAppearance = "CreateConsultWoundAppearance";

        /// <summary>
        /// Keys for the four exposed-structure switches. OnSubmitEvent also translates these keys
        /// to build the text it sends, so changing a translation changes the submitted data.
        /// </summary>
        private const string CreateConsultExposedStructuresHeader = "CreateConsultExposedStructuresHeader";
        private const string CreateConsultExposedBone = "CreateConsultExposedBone";
        private const string CreateConsultExposedTendon = "CreateConsultExposedTendon";
        private const string CreateConsultExposedTissue = "CreateConsultExposedTissue";
        private const string CreateConsultExposedMuscle = "CreateConsultExposedMuscle";

        /// <summary>
        /// Keys for the three dimension entries and the captions shown beside them.
        /// </summary>
        private const string CreateConsultWoundDimensionsHeader = "CreateConsultWoundDimensionsHeader";
        private const string CreateConsultWoundLength = "CreateConsultWoundLength";
        private const string CreateConsultWoundLengthCaption = "CreateConsultWoundLengthCaption";
        private const string CreateConsultWoundWidth = "CreateConsultWoundWidth";
        private const string CreateConsultWoundWidthCaption = "CreateConsultWoundWidthCaption";
        private const string CreateConsultWoundDepth = "CreateConsultWoundDepth";
        private const string CreateConsultWoundDepthCaption = "CreateConsultWoundDepthCaption";

        /// <summary>
        /// Keys for the five condition switches, whose states are sent as "1" or "0".
        /// </summary>
        private const string CreateConsultOtherConditionsHeader = "CreateConsultOtherConditionsHeader";
        private const string CreateConsultWoundEschar = "CreateConsultWoundEschar";
        private const string CreateConsultWoundInfection = "CreateConsultWoundInfection";
        private const string CreateConsultWoundSlough = "CreateConsultWoundSlough";
        private const string CreateConsultWoundTunneling = "CreateConsultWoundTunneling";
        private const string CreateConsultWoundUndermining = "CreateConsultWoundUndermining";
        
        /// <summary>
        /// Keys for the exudate amount picker and the appearance picker whose visibility depends on
        /// it.
        /// </summary>
        private const string CreateConsultWoundExudateHeader = "CreateConsultWoundExudateHeader";
        private const string CreateConsultWoundExudateAmount = "CreateConsultWoundExudateAmount";
        private const string CreateConsultWoundExudateAppearance = "CreateConsultWoundExudateAppearance";

        /// <summary>
        /// The contact method key serves only as the section header text. The radio options
        /// themselves come from the COMMUNICATION_METHOD lookups.
        /// </summary>
        private const string CreateConsultContactMethod = "CreateConsultContactMethod";

        /// <summary>
        /// CreateConsultAttachDocument is a format string. The constructor fills its {0}
        /// placeholder with the photo limit.
        /// </summary>
        private const string CreateConsultAttachDocumentHeader = "CreateConsultAttachDocumentHeader";
        private const string CreateConsultAttachDocument = "CreateConsultAttachDocument";
        private const string CreateConsultAttachText = "CreateConsultAttachText";

        /// <summary>
        /// The notes key is used for both the notes header and the notes editor.
        /// </summary>
        private const string CreateConsultNotes = "CreateConsultNotes";
        private const string CreateConsultSend = "CreateConsultSend";
        /// <summary>
        /// Keys for the alert messages shown on success, on send failure and in the pre-send
        /// confirmation.
        /// </summary>
        private const string CreateConsultSuccess = "CreateConsultSuccess";
        private const string CreateConsultSendError = "CreateConsultSendError";
        private const string CreateConsultWarning = "CreateConsultWarning";

        /// <summary>
        /// The constant name and the resource key it holds differ. Code refers to the constant, and
        /// the translation table uses the string value.
        /// </summary>
        private const string PhotoLimitAchievedPopupMsg = "WoundPhotoLimitAchievedPopup";

        #endregion

        #region Controls

        /// <summary>
        /// Banner at the top of the form with a help icon. SetPhoneLayout places it in a frame
        /// coloured with ThemeColor.
        /// </summary>
        private InfoHeader Header;

        /// <summary>
        /// Patient name entries. Both are validated and both are part of the keyboard navigation
        /// order.
        /// </summary>
        private Header PatientHeader;
        private TextEntryField PatientFirstName;
        private TextEntryField PatientLastName;

        /// <summary>
        /// The four wound pickers. Their options come from separate lookup types in Populate.
        /// </summary>
        private Header WoundHeader;
        private TextPickerField WoundLocation;
        private TextPickerField WoundAge;
        private TextPickerField WoundType;
        private TextPickerField WoundAppearance;

        /// <summary>
        /// On/off switches for exposed structures. They are not validated, so any combination is
        /// accepted.
        /// </summary>
        private Header ExposedStructuresHeader;
        private LabeledSwitch ExposedBone;
        private LabeledSwitch ExposedTendon;
        private LabeledSwitch ExposedTissue;
        private LabeledSwitch ExposedMuscle;

        /// <summary>
        /// Numeric entries with a centimetre caption. OnSubmitEvent reads each one through its
        /// inner field, not through the outer control.
        /// </summary>
        private Header WoundDimensionsHeader;
        private TextEntryFieldWithUnits WoundLength;
        private TextEntryFieldWithUnits WoundWidth;
        private TextEntryFieldWithUnits WoundDepth;

        /// <summary>
        /// Condition switches. OnSubmitEvent turns each into "1" or "0", and slough goes to the
        /// necrotic tissue field.
        /// </summary>
        private Header OtherConditionsHeader;
        private LabeledSwitch WoundEschar;
        private LabeledSwitch WoundInfection;
        private LabeledSwitch WoundSlough;
        private LabeledSwitch WoundTunneling;
        private LabeledSwitch WoundUndermining;

        /// <summary>
        /// Exudate pickers. The appearance picker's IsVisible is bound to the amount picker's
        /// value.
        /// </summary>
        private Header ExudateHeader;
        private TextPickerField ExudateAmount;
        private TextPickerField ExudateAppearance;

        /// <summary>
        /// The radio group has no error display of its own, so its header carries the inError and
        /// inEntered flags for it.
        /// </summary>
        private Header ContactMethodHeader;
        /// <summary>
        /// Single-selection radio group. Its Value is still a list, and OnSubmitEvent takes element
        /// 0.
        /// </summary>
        private RadioButtonGroup ContactMethodOptions;

        private Header AttachDocumentHeader;
        /// <summary>
        /// Photo command with a counter badge. The badge is kept equal to the number of session
        /// pictures.
        /// </summary>
        private CommandLabel AttachDocument;
        /// <summary>
        /// Chat command. When tapped it opens ChatPage, but it is created hidden.
        /// </summary>
        private CommandLabel AttachText;
 
        /// <summary>
        /// Optional notes. The notes editor is not part of Validate, so an empty note passes.
        /// </summary>
        private Header NotesHeader;
        private TextEditorField Notes;

        /// <summary>
        /// Send sits outside the scroll view in SetPhoneLayout, so it stays on screen while the
        /// form scrolls.
        /// </summary>
        private Button Send;

        private List<Image> images;
        private List<byte[]> imageBytes;

        #endregion

        #region Constructors

        public CreateConsultPage() : base()
        {
            // ThemeColor must be set first because many initializers below read it, for example
            // KeyboardAccesoryThemeColor and the Send background. Moving this line down would give
            // those controls the previous colour.
            ThemeColor = IonColors.ConnectThemeBackgroundColor;
            Title = Internationalization.Translate(CreateConsultTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(CreateConsultBackTitle));
            // InfoHeader receives the untranslated key and the name of the help icon image.
            Header = new InfoHeader(CreateConsultHeader, "InformationHelp.png");

            PatientHeader = new Header(CreateConsultPatientHeader, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            // In every frame, the first control sets HiddenTopSeparator to true and the controls
            // after it leave it off. This keeps a separator from drawing above the first row. The
            // first name entry has withPrev false because it is first in EntriesList.
            PatientFirstName = new TextEntryField(CreateConsultPatientFirstName, EntryFieldTypeStyle.Small,
                                                   EntryFieldTypeStyle.Validated, EntryFieldTypeViewStyle.Default, true, false)
                                      { Keyboard = Keyboard.Text, withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 1, HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor };
            // The last name entry has both Prev and Next, and returnKey Next moves on toward
            // WoundType, which follows it in EntriesList.
            PatientLastName = new TextEntryField(CreateConsultPatientLastName, EntryFieldTypeStyle.Small,
                                                   EntryFieldTypeStyle.Validated, EntryFieldTypeViewStyle.Default, true, false)
                                      { Keyboard = Keyboard.Text, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 1, KeyboardAccesoryThemeColor = ThemeColor };

            WoundHeader = new Header(CreateConsultWoundHeader, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            
            // WoundType is built first, and it also comes first both on screen and in EntriesList,
            // although the field declarations list WoundLocation first.
            WoundType = new TextPickerField(CreateConsultWoundType, PickerFieldTypeStyle.Default,
                                PickerFieldTypeStyle.Validated, PickerFieldTypeViewStyle.Default, true)
                            { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor };
            // Location, age and appearance pickers share the same validated style. Each gets its
            // options only when Populate runs.
            WoundLocation = new TextPickerField(CreateConsultWoundLocation, PickerFieldTypeStyle.Default,
                                PickerFieldTypeStyle.Validated, PickerFieldTypeViewStyle.Default, true)
                            { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor };
            WoundAge = new TextPickerField(CreateConsultWoundAge, PickerFieldTypeStyle.Default,
                                PickerFieldTypeStyle.Validated, PickerFieldTypeViewStyle.Default, true)
                            { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor };
            WoundAppearance = new TextPickerField(CreateConsultWoundAppearance, PickerFieldTypeStyle.Default,
                                PickerFieldTypeStyle.Validated, PickerFieldTypeViewStyle.Default, true)
                            { withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor };

            // Header for the three dimension entries that follow.
            WoundDimensionsHeader = new Header(CreateConsultWoundDimensionsHeader, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            // Each dimension entry gets NumericFormat "00.0" and bounds 0.1 to 99. OnSubmitEvent
            // copies field.Value exactly as entered rather than parsing it. WoundLength starts its
            // frame, so it hides its top separator and has no Prev.
            WoundLength = new TextEntryFieldWithUnits(CreateConsultWoundLength, CreateConsultWoundLengthCaption,
                                                  "centimeter", EntryFieldTypeStyle.DecimalNumericCaption,
                                            EntryFieldTypeStyle.NumericRangedDecimal, EntryFieldTypeViewStyle.Default, "")
                                            { HiddenTopSeparator = true, Keyboard = Keyboard.Numeric, withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 2, TextAlignment = iOnTextAlignment.Center, NumericFormat = "00.0", MinNumericValue = 0.1, MaxNumericValue = 99, KeyboardAccesoryThemeColor = ThemeColor};
            // Width uses the same format, bounds and keyboard as length. It has Prev and Next
            // because it sits in the middle of the block.
            WoundWidth = new TextEntryFieldWithUnits(CreateConsultWoundWidth, CreateConsultWoundWidthCaption,
                                                    "centimeter", EntryFieldTypeStyle.DecimalNumericCaption,
                                                    EntryFieldTypeStyle.NumericRangedDecimal, EntryFieldTypeViewStyle.Default, "")
                                            { Keyboard = Keyboard.Numeric, withPrev = true, withNext = true, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Next, inputLimit = 2, TextAlignment = iOnTextAlignment.Center, NumericFormat = "00.0", MinNumericValue = 0.1, MaxNumericValue = 99, KeyboardAccesoryThemeColor = ThemeColor };
            // Depth ends the dimension block with withNext false and returnKey Done, although
            // ExudateAmount follows it in EntriesList.
            WoundDepth = new TextEntryFieldWithUnits(CreateConsultWoundDepth, CreateConsultWoundDepthCaption,
                                                    "centimeter", EntryFieldTypeStyle.DecimalNumericCaption,
                                                    EntryFieldTypeStyle.NumericRangedDecimal, EntryFieldTypeViewStyle.Default, "")
                                            { Keyboard = Keyboard.Numeric, withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, returnKey = ReturnKey.Done, inputLimit = 2, TextAlignment = iOnTextAlignment.Center, NumericFormat = "00.0", MinNumericValue = 0.1, MaxNumericValue = 99, KeyboardAccesoryThemeColor = ThemeColor };

            // Switches are built in on-screen order: tissue, muscle, tendon, bone. Only tissue,
            // the first in its frame, hides its top separator.
            ExposedStructuresHeader = new Header(CreateConsultExposedStructuresHeader, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            ExposedTissue = new LabeledSwitch(CreateConsultExposedTissue, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor, HiddenTopSeparator = true };
            ExposedMuscle = new LabeledSwitch(CreateConsultExposedMuscle, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor };
            ExposedTendon = new LabeledSwitch(CreateConsultExposedTendon, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor };
            ExposedBone = new LabeledSwitch(CreateConsultExposedBone, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor };

            // Header for the five condition switches. Validate checks none of them, so all off is
            // a valid submission.
            OtherConditionsHeader = new Header(CreateConsultOtherConditionsHeader, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            
            WoundEschar = new LabeledSwitch(CreateConsultWoundEschar, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { HiddenTopSeparator = true, SetThemeColor = ThemeColor };
            WoundInfection = new LabeledSwitch(CreateConsultWoundInfection, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor };
            WoundSlough = new LabeledSwitch(CreateConsultWoundSlough, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor };
            WoundTunneling = new LabeledSwitch(CreateConsultWoundTunneling, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor };
            WoundUndermining = new LabeledSwitch(CreateConsultWoundUndermining, SwitchLabelTypeStyle.Medium, SwitchLabelTypeStyle.Default, SwitchLabelTypeStyle.Off) { SetThemeColor = ThemeColor };
            
            // Header for the exudate section.
            ExudateHeader = new Header(CreateConsultWoundExudateHeader, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            // ExudateAmount opens its frame, so it hides its top separator and has no Prev. Its
            // Value is sent as is and also controls whether ExudateAppearance is shown.
            ExudateAmount = new TextPickerField(CreateConsultWoundExudateAmount, PickerFieldTypeStyle.Default,
                                PickerFieldTypeStyle.Validated, PickerFieldTypeViewStyle.Default, true)
                                { withPrev = false, withNext = true, withDone = true, withPlaceHolder = true, HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor };
            // ExudateAppearance has withNext false because it is last in its frame.
            ExudateAppearance = new TextPickerField(CreateConsultWoundExudateAppearance, PickerFieldTypeStyle.Default,
                                PickerFieldTypeStyle.Validated, PickerFieldTypeViewStyle.Default, true)
                                { withPrev = true, withNext = false, withDone = true, withPlaceHolder = true, KeyboardAccesoryThemeColor = ThemeColor };
            // ExudateAppearance binds to ExudateAmount itself, so its visibility follows the
            // amount picker's selected value rather than this page's BindingContext.
            this.ExudateAppearance.BindingContext = this.ExudateAmount;
            // The appearance picker is shown only while the selected exudate amount is not the
            // lookup value "1"; when it is hidden, OnSubmitEvent sends "1" for the appearance
            // instead of reading the picker.
            this.ExudateAppearance.SetBinding(TextPickerField.IsVisibleProperty, new Binding(TextPickerField.ValueProperty.PropertyName, BindingMode.OneWay, converter: new IsNotLookupTypeConverter("1")));

            // This Header overload takes a second label style, Header2. The same header object
            // serves as the target that Validate flags and that ScrollIfError scrolls to.
            ContactMethodHeader = new Header(CreateConsultContactMethod, true, LabelTypeStyle.Header1, LabelTypeStyle.Header2, LabelTypeViewStyle.Default);
            // WithSingleSelection keeps at most one option chosen. SelectedColorTheme names the
            // image used to mark the selected circle.
            ContactMethodOptions = new RadioButtonGroup(RadioButtonLabelTypeStyle.Large, RadioButtonLabelTypeStyle.Default, RadioButtonLabelTypeStyle.Current)
                                            { WithSingleSelection = true, HiddenTopSeparator = true, SelectedColorTheme = "ConnectBlueCircleSelected.png" };
            // Header for the photo and chat commands.
            AttachDocumentHeader = new Header(CreateConsultAttachDocumentHeader, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            // The limit of 4 appears twice: once in the caption text and once as the counter
            // maximum that CommandLabelClicked checks. Change both together.
            AttachDocument = new CommandLabel(string.Format(Internationalization.Translate(CreateConsultAttachDocument), 4.ToString()), "PictureCommandConsult.png", "PictureCommandOff.png",
                                              4, "PhotoCounterNo.png", "PhotoCounterYesConnect.png", CommandLabelType.Vertical, "") { HiddenTopSeparator = true };
            // AttachText is hidden and has a counter maximum of 0. It still has its tap handler
            // registered.
            AttachText = new CommandLabel(Internationalization.Translate(CreateConsultAttachText), "ChatCommandConsult.png", "ChatCommandConsult.png",
                                        0, "PhotoCounterNo.png", "PhotoCounterNo.png", CommandLabelType.Vertical, "") { IsVisible = false };

            // The notes header and the notes editor share the CreateConsultNotes key. The editor
            // caps input at 255 and has neither Prev nor Next.
            NotesHeader = new Header(CreateConsultNotes, true, LabelTypeStyle.Header1, LabelTypeViewStyle.Default);
            Notes = new TextEditorField(CreateConsultNotes, EntryFieldTypeStyle.Large,
                                        EntryFieldTypeStyle.Default, EntryFieldTypeViewStyle.Default)
                                        { Keyboard = Keyboard.Text, withPrev = false, withNext = false, withDone = true, returnKey = ReturnKey.Done, HiddenTopSeparator = true, KeyboardAccesoryThemeColor = ThemeColor, inputLimit = 255 };
            // StyleId and AutomationId both hold the CreateConsultSend key, which gives UI
            // automation a fixed name that does not depend on the translated Text.
            Send = new Button() { StyleId = CreateConsultSend, AutomationId = CreateConsultSend, Text = Internationalization.Translate(CreateConsultSend), Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };

            // images and imageBytes are never read on this page; attached photos are kept in
            // App.SessionState.Pictures.
            images = new List<Image>();
            imageBytes = new List<byte[]>();
            
            // And here we need to cleanup the session pictures, because if application gets closed
            // while in a testing phase we don't want to mistakenly open this page with a bunch of photos.
            App.CleanUpSessionMediaAndChatMessages();

            // Setlayout runs before Populate, so the pickers exist and are placed before their
            // options are set. Populate is async void but contains no await, so it runs to
            // completion before the constructor returns.
            Setlayout();
            Populate();
        }

        #endregion

        #region Settngs

        /// <summary>
        /// No tablet-specific layout is added. EntriesList and the form content are set only in
        /// SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Builds the navigation order and the whole visual tree. Because EntriesList.Add appends,
        /// entries would be duplicated if this ran twice on the same page.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // EntriesList decides the Prev and Next order of the keyboard accessory. It matches
            // the withPrev and withNext flags: only the first entry has no Prev and only Notes has
            // no Next.
            EntriesList.Add(PatientFirstName);
            EntriesList.Add(PatientLastName);
            EntriesList.Add(WoundType);
            EntriesList.Add(WoundLocation);
            EntriesList.Add(WoundAge);
            EntriesList.Add(WoundAppearance);

            EntriesList.Add(WoundLength);
            EntriesList.Add(WoundWidth);
            EntriesList.Add(WoundDepth);
            // ExudateAmount comes right after the dimensions, matching the section order on
            // screen, where exposed structures and conditions have no entries.
            EntriesList.Add(ExudateAmount);
            // ExudateAppearance stays in the navigation order even when its binding hides it.
            EntriesList.Add(ExudateAppearance);
            EntriesList.Add(Notes);

            // Tag ids are assigned after EntriesList is filled, so they follow its order.
            this.AssignTagId();
            
            // The page body is a 10-unit spacer, the sections in a ContentVerticalStartLayout and
            // a 30-unit spacer. Each section is a Header followed by a ContentFrame holding its
            // controls, and dimensions appear before exposed structures.
            StackLayout PageContent = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = 0,
                Children =
                {
                    new ContentView(){ HeightRequest = 10},
                    new ContentVerticalStartLayout(
                        new List<View>()
                        {
                            new ContentFrame(new List<View>()
                            {
                                  Header
                            })
                            {
                                // Only the banner frame takes ThemeColor as its background. The
                                // other frames keep their default colour.
                                SetBackgroundColor = this.ThemeColor
                            },
                            PatientHeader,
                            new ContentFrame(new List<View>()
                            {
                                PatientFirstName,
                                PatientLastName
                            }),
                            WoundHeader,
                            new ContentFrame(new List<View>()
                            {
                                WoundType,
                                WoundLocation,
                                WoundAge,
                                WoundAppearance
                            }),
                            WoundDimensionsHeader,
                            new ContentFrame(new List<View>()
                            {
                                WoundLength,
                                WoundWidth,
                                WoundDepth
                            }),
                            ExposedStructuresHeader,
                            new ContentFrame(new List<View>()
                            {
                                ExposedTissue,
                                ExposedMuscle,
                                ExposedTendon,
                                ExposedBone
                            }),
                            OtherConditionsHeader,
                            new ContentFrame(new List<View>()
                            {
                                WoundEschar,
                                WoundInfection,
                                WoundSlough,
                                WoundTunneling,
                                WoundUndermining
                            }),
                            ExudateHeader,
                            new ContentFrame(new List<View>()
                            {
                                ExudateAmount,
                                ExudateAppearance
                            }),
                            ContactMethodHeader,
                            new ContentFrame(new List<View>()
                            {
                                ContactMethodOptions
                            }),
                            AttachDocumentHeader,
                            new ContentFrame(new List<View>()
                            {
                                AttachDocument,
                                AttachText
                            }),
                            NotesHeader,
                            new ContentFrame(new List<View>()
                            {
                                Notes
                            })
                        }),
                    new ContentView(){ HeightRequest = 30}
                }
            };

            // scrollView is kept in the base class field so ScrollIfError can scroll to the field
            // in error.
            scrollView = new CustomScrollView() { Content = PageContent };


            // The outer stack holds the scroll view, then an expanding empty ContentView that
            // pushes Send to the bottom, then the footer from SetiPhoneXFooter.
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    scrollView,
                    new ContentView(){VerticalOptions = LayoutOptions.FillAndExpand},
                    Send,
                    this.SetiPhoneXFooter()
                }
            };
        }

        #endregion

        #region Events

        /// <summary>
        /// Runs on each Send tap. It moves through processing guard, validation, confirmation,
        /// building the Consultation, then the asynchronous submit. The wait indicator and the
        /// processing flag are cleared by whichever outcome arrives.
        /// </summary>
        public async void OnSubmitEvent(object sender, EventArgs e)
        {

            // IsProcessing guards against double taps on Send. Every path below must call
            // IsProcessingOff, or the button stays dead for the life of the page.
            if(IsProcessing)
            {
                // A tap while a submission is in progress does nothing and leaves the flag set for
                // the running submission to clear.
                return;
            }
            // The flag is set before the await on the confirmation alert, so a second tap while
            // the alert is open returns at once.
            IsProcessingOn();


            // Validate marks the failing fields and scrolls to the first one before the generic
            // validation alert below is shown.
            if (Validate())
            {

                // Cancelling the confirmation clears the processing flag in the else branch below
                // so the form can be submitted again.
                if (await DisplayOKCancelAlert("PleaseConfirm", CreateConsultWarning))
                {
                    // The wait indicator appears only after confirmation. Every callback and the
                    // catch block dismiss it.
                    WaitShow("PleaseWait");
                    try
                    {
                        // The Consultation is filled straight from control values. Picker values
                        // are sent as the pickers return them, without any further mapping.
                        var Consult = new Consultation();
                        Consult.PatientLastName = PatientLastName.Value;
                        Consult.PatientFirstName = PatientFirstName.Value;
                        Consult.WoundAge = WoundAge.Value;
                        Consult.WoundType = WoundType.Value;
                        Consult.WoundLocation = WoundLocation.Value;
                        Consult.WoundBedAppearance = WoundAppearance.Value;
                        // The dimension controls expose their text through the inner field, so the
                        // value sent is the entered text in 00.0 format, for example "03.5".
                        Consult.WoundLength = WoundLength.field.Value;
                        Consult.WoundWidth = WoundWidth.field.Value;
                        Consult.WoundDepth = WoundDepth.field.Value;
                        // Tissue damage is always sent as "0"; the page has no control for it.
                        Consult.WoundTissueDamage = "0";
                        // Exposed structures are sent as translated display text joined by ", ",
                        // in the order bone, tendon, tissue, muscle, which differs from the
                        // on-screen order. For example, bone and muscle switched on give "<Bone>,
                        // <Muscle>". If no switch is on, an empty string is sent.
                        List<string> tissues = new List<string>();
                        if(ExposedBone.Value)
                        {
                            tissues.Add(Internationalization.Translate(CreateConsultExposedBone));
                        }
                        if(ExposedTendon.Value)
                        {
                            tissues.Add(Internationalization.Translate(CreateConsultExposedTendon));
                        }
                        if(ExposedTissue.Value)
                        {
                            tissues.Add(Internationalization.Translate(CreateConsultExposedTissue));
                        }
                        if(ExposedMuscle.Value)
                        {
                            tissues.Add(Internationalization.Translate(CreateConsultExposedMuscle));
                        }
                        // i marks the first item, so the separator goes only between names and
                        // never leads.
                        int i = 0;
                        // Starting from an empty string means no switches on yields "" rather than
                        // null.
                        Consult.WoundExposedStructures = string.Empty;
                        foreach (var tissue in tissues)
                        {
                            if (i == 0)
                            {
                                Consult.WoundExposedStructures += string.Format("{0}", tissue);
                            }
                            else 
                            {
                                Consult.WoundExposedStructures += string.Format(", {0}", tissue);
                            }
                            i++;
                        }
                        // Condition switches are sent as the strings "1" for on and "0" for off.
                        Consult.WoundTunneling = WoundTunneling.Value ? "1" : "0";
                        Consult.WoundUndermining = WoundUndermining.Value ? "1" : "0";
                        Consult.WoundEschar = WoundEschar.Value ? "1" : "0";
                        // The slough switch is mapped onto the WoundNecroticTissue field.
                        Consult.WoundNecroticTissue = WoundSlough.Value ? "1" : "0";
                        Consult.WoundInfection = WoundInfection.Value ? "1" : "0";
                        // The amount value sent here is the same value the binding compares with
                        // "1" to decide the appearance picker's visibility.
                        Consult.WoundExudateAmount = ExudateAmount.Value;
                        // Reads IsVisible rather than the amount value, so this line depends on
                        // the binding set in the constructor; if that binding is removed, the
                        // picker stays visible and its own value is always sent.
                        Consult.WoundExudateAppearance = ExudateAppearance.IsVisible
                                                                    ? ExudateAppearance.Value
                                                                    : "1"; //sending "None" as Wound Exudate appearance default value 
                        // Only the first selected contact method is sent. Validate rejects an
                        // empty selection through ContactMethodHeader, so Value is expected to
                        // hold at least one item here.
                        Consult.ContactPreference = ContactMethodOptions.Value[0];
                        // Null notes become an empty string, so the request never carries a null
                        // Notes value.
                        Consult.Notes = !string.IsNullOrEmpty(Notes.Value) ? Notes.Value : string.Empty;
                        // EntityGUID is read from the base page and ties the consultation to that
                        // entity.
                        Consult.EntityGUID = this.EntityGUID;

                        // A new service object is created for each submission. All the session
                        // data it needs is passed in as arguments.
                        ProviderServices ProviderService = new ProviderServices();

                        string consultId = string.Empty;

                        // The outcome arrives through four callbacks: success, a general failure,
                        // an HTTP response failure and a message failure. Each one dismisses the
                        // wait indicator and clears the processing flag, so IsProcessingOff is not
                        // called after this await.
                        await ProviderService.SubmitConsultation(App.SessionState.Session, Consult, App.SessionState.Pictures,
                                                App.SessionState.ChatMessages,
                                                new Command<ConsultationResponse>(async (consultResponse) => {
                                                    // Send time is tracked before anything else, so the
                                                    // measurement does not include the wait-dismiss
                                                    // animation or the alert.
                                                    this.TrackElapsedSendTime();
                                                    await WaitDismiss();
                                                    // Rating goes up once for each successful
                                                    // consultation sent from this page.
                                                    AppSettings.Rating ++;
                                                    // consultId is assigned here but never read on this
                                                    // page.
                                                    consultId = consultResponse.Consultation.ConsultationID;
                                                    // The consultation list in session state may be null
                                                    // until the first consultation is added in this
                                                    // session.
                                                    if (App.SessionState.Consultations == null)
                                                    {
                                                        App.SessionState.Consultations = new List<Consultation>();
                                                    }
                                                    // The returned consultation, not the locally built
                                                    // one, is stored, so session state holds the
                                                    // ConsultationID the server assigned.
                                                    App.SessionState.Consultations.Add(consultResponse.Consultation);
                                                    // The success alert is not awaited, so the
                                                    // processing flag is cleared while the alert is
                                                    // still on screen.
                                                    DisplayOKAlert("ThankYou", CreateConsultSuccess, true);
                                                    IsProcessingOff();
                                                }),
                                                new Command( async (o) => {
                                                    await WaitDismiss();
                                                    // General failure shows the same send-error alert as
                                                    // the catch block below.
                                                    DisplayOKAlert("ErrorMeesageTitle", CreateConsultSendError);
                                                    IsProcessingOff();
                                                }),
                                                new Command<System.Net.Http.HttpResponseMessage>(async (ionrestResponse) => {
                                                    await WaitDismiss();
                                                    // The HTTP response is handed to
                                                    // HandleConnectivityError and awaited. Send stays
                                                    // blocked until that handling finishes.
                                                    await HandleConnectivityError(ionrestResponse);
                                                    IsProcessingOff();
                                                }),
                                                new Command<string>(async (strMessage) => {
                                                    await WaitDismiss();
                                                    // Message failures go through the string overload of
                                                    // HandleConnectivityError, with the same order:
                                                    // dismiss, handle, then clear the flag.
                                                    await HandleConnectivityError(strMessage);
                                                    IsProcessingOff();
                                                }));
                    }
                    catch 
                    {
                        // Reached when an exception is thrown while building the consultation or
                        // starting the submit call. The user sees the same send-error alert as for
                        // a general failure.
                        await WaitDismiss();
                        DisplayOKAlert("ErrorMeesageTitle", CreateConsultSendError);
                        IsProcessingOff();
                    }
                   
                }
                else
                {
                    // The user cancelled the confirmation. No data was sent and the wait indicator
                    // was never shown.
                    IsProcessingOff();
                }
            }
            else
            {
                // The alert receives keys rather than translated text, like the other
                // DisplayOKAlert calls here.
                DisplayOKAlert("ValidationTitle", "ValidationMessage");
                IsProcessingOff();
            }
        }

        /// <summary>
        /// Validate marks every field first so that all errors show at once. It then scrolls to the
        /// first field in error, in form order, and returns false. Fields checked later than that
        /// one still show their error state, but the page does not scroll to them.
        /// </summary>
        public bool Validate()
        {
            // Each control's Validate updates its own error state. None of these calls stops the
            // others, so every invalid field is marked in one pass.
            PatientFirstName.Validate();
            PatientLastName.Validate();
            WoundType.Validate();
            WoundLocation.Validate();
            WoundAge.Validate();
            WoundAppearance.Validate();
            WoundLength.Validate();
            WoundWidth.Validate();
            WoundDepth.Validate();
            ExudateAmount.Validate();
            // ExudateAppearance is validated and checked below whether or not its binding
            // currently shows it.
            ExudateAppearance.Validate();
            // The radio group has no Validate of its own, so the header is flagged instead. It is
            // never set back to false here; OnContactMethodSelectionChanged updates only
            // inEntered.
            if (ContactMethodOptions.Value.Count == 0)
            {
                ContactMethodHeader.inError = true;
            }


            // The order of these checks decides which error the page scrolls to. Keep it the same
            // as the on-screen order.
            if(ScrollIfError(PatientFirstName))
            {
                return false;
            }
            if(ScrollIfError(PatientLastName))
            {
                return false;
            }
            if(ScrollIfError(WoundType))
            {
                return false;
            }
            if(ScrollIfError(WoundLocation))
            {
                return false;
            }
            if(ScrollIfError(WoundAge))
            {
                return false;
            }
            if(ScrollIfError(WoundAppearance))
            {
                return false;
            }
            if(ScrollIfError(WoundLength))
            {
                return false;
            }
            if(ScrollIfError(WoundWidth))
            {
                return false;
            }
            if(ScrollIfError(WoundDepth))
            {
                return false;
            }
            if(ScrollIfError(ExudateAmount))
            {
                return false;
            }
            if(ScrollIfError(ExudateAppearance))
            {
                return false;
            }
            if(ScrollIfError(ContactMethodHeader))
            {
                return false;
            }

            // Reached only when none of the twelve checks above reported an error.
            return true;
        }

        /// <summary>
        /// Fills the pickers from the session lookup table. If the table is empty, every picker
        /// gets an empty option list and the form cannot pass validation. Each lookup type is
        /// matched without regard to case and sorted by LookupSort.
        /// </summary>
        public async void Populate()
        {
            //we initialize the fields first
            List<LookupItem> woundLocation = new List<LookupItem>();
            // Every list starts empty, so each picker always receives a list, even when the lookup
            // table has no rows.
            List<LookupItem> woundAge = new List<LookupItem>();
            List<LookupItem> woundType = new List<LookupItem>();
            List<LookupItem> woundAppereance = new List<LookupItem>();
            List<LookupItem> woundExudateAmount = new List<LookupItem>();
            List<LookupItem> woundExudateAppearance = new List<LookupItem>();
            List<LookupItem> communications = new List<LookupItem>();

            //We load the lookups
            if (App.SessionState.Lookups.Lookup.Count > 0)
            {
                // ToUpper lets a row typed "wound_location" still match "WOUND_LOCATION". OrderBy
                // is stable, so rows with the same LookupSort keep their order from the table.
                woundLocation = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_LOCATION").OrderBy(x => x.LookupSort).ToList();
                woundAge = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_AGE_TYPE").OrderBy(x => x.LookupSort).ToList();
                woundType = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_TYPE").OrderBy(x => x.LookupSort).ToList();
                woundAppereance = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_BED_APPEARANCE").OrderBy(x => x.LookupSort).ToList();
                woundExudateAmount = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_AMOUNT_TYPE").OrderBy(x => x.LookupSort).ToList();
                // This lookup type has its own key, separate from the other exudate types.
                woundExudateAppearance = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "WOUND_EXUDATE_APPEARANCE_TYPE_XF").OrderBy(x => x.LookupSort).ToList();
                // Contact methods come from the same lookup table and are sorted the same way, so
                // their radio buttons appear in LookupSort order.
                communications = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "COMMUNICATION_METHOD").OrderBy(x => x.LookupSort).ToList();
            }
            //We will put the information received into the related field.

            WoundLocation.SetPickerOptions(woundLocation.GetPickerOptionsFromLookUps());
            WoundAge.SetPickerOptions(woundAge.GetPickerOptionsFromLookUps());
            WoundType.SetPickerOptions(woundType.GetPickerOptionsFromLookUps());
            WoundAppearance.SetPickerOptions(woundAppereance.GetPickerOptionsFromLookUps());
            ExudateAmount.SetPickerOptions(woundExudateAmount.GetPickerOptionsFromLookUps());
            // ExudateAppearance gets its options from the XF-suffixed lookup type kept in its own
            // list above.
            ExudateAppearance.SetPickerOptions(woundExudateAppearance.GetPickerOptionsFromLookUps());
            // false is passed through to GetPickerOptionsFromLookUps for the radio options only.
            ContactMethodOptions.SetOptions(communications.GetPickerOptionsFromLookUps(false));


        }

        /// <summary>
        /// Runs each time the page is shown, including on return from ChatPage or the photo picker.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The navigation bar colours are not applied after a session time-out.
            if (!AppSettings.TimedOut)
            {
                // The detail page is cast to NavigationPage, and its bar gets IonColors.BarColor
                // with ThemeColor as this page's accent.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }

            // The counter is reset to 0 before setting the real count. This brings the badge back
            // in line with session pictures added or removed while another page was showing.
            if(App.SessionState.Pictures != null && App.SessionState.Pictures.Count() > 0)
            {
                // Reached only when at least one picture exists. With a null or empty list, the
                // badge keeps whatever count it last showed.
                this.AttachDocument.UpdateCounter(0);
                this.AttachDocument.UpdateCounter(App.SessionState.Pictures.Count());
            }
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Only inEntered is updated here. The inError flag set by Validate is left as it is until
        /// the page handles it elsewhere.
        /// </summary>
        public void OnContactMethodSelectionChanged(object sender, EventArgs e)
        {
            // For example, choosing one option makes Count 1, so inEntered becomes true. Clearing
            // the choice brings Count back to 0 and inEntered back to false.
            if(ContactMethodOptions.Value.Count == 0)
            {
                ContactMethodHeader.inEntered = false;
            }
            else
            {
                ContactMethodHeader.inEntered = true;
            }
        }

        /// <summary>
        /// Shared tap handler for both command labels. It is attached only to AttachDocument and
        /// AttachText, so the casts below always see one of those two.
        /// </summary>
        public async void CommandLabelClicked(object sender, EventArgs e)
        {
            
            if ((CommandLabel)sender == AttachText)
            {
                // Opens the chat page with false as its argument. Chat messages collected there
                // live in App.SessionState.ChatMessages, which the submit call sends.
                await Navigation.PushAsync(new ChatPage(false));
            }
            else if ((CommandLabel)sender == AttachDocument)
            {
                // This check runs before the null check below, so it treats a null Pictures list as empty.
                // The limit is the counter maximum given in the constructor.
                if (App.SessionState.Pictures != null && App.SessionState.Pictures.Count() >= AttachDocument.MaxCounter)
                {
                    // For example, with a limit of 4 and 4 pictures already stored, the limit
                    // alert appears and no picker opens.
                    DisplayOKAlertWithoutTitle(Internationalization.Translate(PhotoLimitAchievedPopupMsg), ThemeColor);
                }
                else
                {
                    if (App.SessionState.Pictures == null)
                    {
                        // The list is created before media capture so the Add below always has a
                        // list to use.
                        App.SessionState.Pictures = new List<BasePhoto>();
                    }

                    // SerializeMedia leaves its result in BaseMediaBytes. It stays null when the
                    // user cancels, and then nothing is added.
                    await SerializeMedia("PictureCommandConsult.png", "GalleryCommandConsult.png", true);

                    if (BaseMediaBytes != null)
                    {
                        // The image is resized with 900 as the size argument before it is stored,
                        // which keeps the upload payload small.
                        BaseMediaBytes = DependencyService.Get<IImageResizer>().ResizeImage(BaseMediaBytes,900);
                    }

                    // Checked again after resizing, so a null result from the resizer adds nothing
                    // to the session.
                    if (BaseMediaBytes != null)
                    {
                        // CreatedOnDATE is set from device local time.
                        App.SessionState.Pictures.Add(new BasePhoto() { ByteArray = BaseMediaBytes, CreatedOnDATE = DateTime.Now });
                    }

                    if (App.SessionState.Pictures != null)
                    {
                        // The badge is set from the list's actual count. A cancelled capture
                        // therefore leaves it unchanged, and a successful one raises it by one.
                        this.AttachDocument.UpdateCounter(App.SessionState.Pictures.Count());
                    }
                }
            }
        }

        #endregion

        #region Registering and Unregistering Events

        /// <summary>
        /// Every handler added here has a matching removal in UnRegisterEvents. Keep the two lists
        /// paired, or a handler will be attached twice after the page appears again.
        /// </summary>
        public override void RegisterEvents()
        {
            // The base handlers are attached before this page's own handlers.
            base.RegisterEvents();

            // The null checks allow this to run even if construction did not finish, since the
            // base class may call it before every control exists.
            if (PatientFirstName != null)
            {
                PatientFirstName.RegisterEvents();
                // AccessoryClickedEvent goes to the base OnAccessoryClickedEvent. That handler
                // uses EntriesList to move between entries on Prev, Next and Done.
                PatientFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (PatientLastName != null)
            {
                PatientLastName.RegisterEvents();
                PatientLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (WoundType != null)
            {
                WoundType.RegisterEvents();
                WoundType.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (WoundLocation != null)
            {
                WoundLocation.RegisterEvents();
                WoundLocation.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (WoundAge != null)
            {
                WoundAge.RegisterEvents();
                WoundAge.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (WoundAppearance != null)
            {
                WoundAppearance.RegisterEvents();
                WoundAppearance.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            // Switches get only their own RegisterEvents and no page handler, because their state
            // is read only when Send is tapped.
            if(ExposedTissue != null)
            {
                ExposedTissue.RegisterEvents();
            }

            if(ExposedMuscle != null)
            {
                ExposedMuscle.RegisterEvents();
            }

            if(ExposedTendon != null)
            {
                ExposedTendon.RegisterEvents();
            }

            if(ExposedBone != null)
            {
                ExposedBone.RegisterEvents();
            }

            if (WoundLength != null)
            {
                WoundLength.RegisterEvents();
                WoundLength.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (WoundWidth != null)
            {
                WoundWidth.RegisterEvents();
                WoundWidth.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            

            if (WoundDepth != null)
            {
                WoundDepth.RegisterEvents();
                WoundDepth.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if(WoundEschar != null)
            {
                WoundEschar.RegisterEvents();
            }

            if(WoundInfection != null)
            {
                WoundInfection.RegisterEvents();
            }

            if(WoundSlough != null)
            {
                WoundSlough.RegisterEvents();
            }

            if(WoundTunneling != null)
            {
                WoundTunneling.RegisterEvents();
            }

            if(WoundUndermining != null)
            {
                WoundUndermining.RegisterEvents();
            }

            // Both exudate pickers are wired to the accessory handler, like the other entries in
            // EntriesList.
            if (ExudateAmount != null)
            {
                ExudateAmount.RegisterEvents();
                ExudateAmount.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (ExudateAppearance != null)
            {
                ExudateAppearance.RegisterEvents();
                ExudateAppearance.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            

            if (ContactMethodOptions != null)
            {
                ContactMethodOptions.RegisterEvents();
                // SelectionChanged updates the header's inEntered state as soon as the user picks
                // or clears a contact method.
                ContactMethodOptions.SelectionChanged += OnContactMethodSelectionChanged;
            }

            if (AttachDocument != null)
            {
                AttachDocument.RegisterEvents();
                // Both command labels share CommandLabelClicked, which branches on the sender.
                AttachDocument.CommandLabelTapped += CommandLabelClicked;
            }

            if (AttachText != null)
            {
                AttachText.RegisterEvents();
                // AttachText's tap handler is attached even though the label is created hidden.
                AttachText.CommandLabelTapped += CommandLabelClicked;
            }


            if (Notes != null)
            {
                // Notes is the last entry in EntriesList and also uses the base accessory handler.
                Notes.RegisterEvents();
                Notes.AccessoryClickedEvent += OnAccessoryClickedEvent;

            }

            if(Send != null)
            {
                // Only the Send button raises OnSubmitEvent. The IsProcessing flag in that method
                // is what stops a second submission while one is in progress.
                Send.Clicked += this.OnSubmitEvent;
            }
        }

        /// <summary>
        /// Detaches everything RegisterEvents attached. The order differs from RegisterEvents, but
        /// the handler set is the same, and removing a handler does not depend on order.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (PatientFirstName != null)
            {
                PatientFirstName.UnRegisterEvents();
                // Each -= names the same method that RegisterEvents added, so the delegate matches
                // and is removed.
                PatientFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientLastName != null)
            {
                PatientLastName.UnRegisterEvents();
                PatientLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundType != null)
            {
                WoundType.UnRegisterEvents();
                WoundType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundLocation != null)
            {
                WoundLocation.UnRegisterEvents();
                WoundLocation.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundAge != null)
            {
                WoundAge.UnRegisterEvents();
                WoundAge.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundAppearance != null)
            {
                WoundAppearance.UnRegisterEvents();
                WoundAppearance.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            
            if (WoundLength != null)
            {
                WoundLength.UnRegisterEvents();
                WoundLength.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (WoundWidth != null)
            {
                WoundWidth.UnRegisterEvents();
                WoundWidth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            

            if (WoundDepth != null)
            {
                WoundDepth.UnRegisterEvents();
                WoundDepth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            // The switches detach only their own internal events, matching their registration.
            if(ExposedTissue != null)
            {
                ExposedTissue.UnRegisterEvents();
            }

            if(ExposedMuscle != null)
            {
                ExposedMuscle.UnRegisterEvents();
            }

            if(ExposedTendon != null)
            {
                ExposedTendon.UnRegisterEvents();
            }

            if(ExposedBone != null)
            {
                ExposedBone.UnRegisterEvents();
            }

            if(WoundEschar != null)
            {
                WoundEschar.UnRegisterEvents();
            }

            if(WoundInfection != null)
            {
                WoundInfection.UnRegisterEvents();
            }

            if(WoundSlough != null)
            {
                WoundSlough.UnRegisterEvents();
            }

            if(WoundTunneling != null)
            {
                WoundTunneling.UnRegisterEvents();
            }

            if(WoundUndermining != null)
            {
                WoundUndermining.UnRegisterEvents();
            }

            if (ExudateAmount != null)
            {
                ExudateAmount.UnRegisterEvents();
                ExudateAmount.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (ExudateAppearance != null)
            {
                ExudateAppearance.UnRegisterEvents();
                ExudateAppearance.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (ContactMethodOptions != null)
            {
                ContactMethodOptions.UnRegisterEvents();
                // Removing this handler stops inEntered updates while the page is not registered.
                ContactMethodOptions.SelectionChanged -= OnContactMethodSelectionChanged;
            }

            if (AttachDocument != null)
            {
                AttachDocument.UnRegisterEvents();
                // Both command labels detach the shared CommandLabelClicked handler.
                AttachDocument.CommandLabelTapped -= CommandLabelClicked;
            }

            if (AttachText != null)
            {
                AttachText.UnRegisterEvents();
                AttachText.CommandLabelTapped -= CommandLabelClicked;
            }


            if (Notes != null)
            {
                Notes.UnRegisterEvents();
                Notes.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if(Send != null)
            {
                // After this, Send taps no longer reach OnSubmitEvent until RegisterEvents runs
                // again.
                Send.Clicked -= this.OnSubmitEvent;
            }
        }

        #endregion
    }
}
