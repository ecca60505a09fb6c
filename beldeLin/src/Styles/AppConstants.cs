/*
 * Holds compile-time constants and a set of enums for the Xamarin.Forms app: a session timeout in
 * minutes, caps on photo and scanned-page counts for each feature, and a negative year offset for
 * dates of birth. The enums share no state and set no explicit values, so each numbers its members
 * from zero in declared order. Because the numbers are const, they are copied into each
 * referencing assembly at build time, so changing one needs those assemblies rebuilt.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    /// <summary>
    /// The Android scanning cap is its own constant, equal to the general one at 20, so either can
    /// change without the other. MaxDOBLimit is negative so it can be added as years to the current
    /// date, where now plus -115 years gives the earliest allowed birth date.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// Session timeout, in minutes.
        /// </summary>
        public const int TimeOutMinutes = 30;
		/// <summary>
		/// The AssessmentsPhotoLimit
		/// </summary>
		public const int AssessmentsPhotoLimit = 4;
        /// <summary>
        /// The SolreVexPhotoLimit
        /// </summary>
        public const int SolreVexPhotoLimit = 4;

        /// <summary>
        /// THe ConsultsPhotoLimit
        /// </summary>
        public const int ConsultsPhotoLimit = 4;

        /// <summary>
        /// OrdersiOnHealingPhotoLimit
        /// </summary>
        public const int OrdersiOnHealingPhotoLimit = 20;

        /// <summary>
        /// OrdersiOnSupportPhotoLimit
        /// </summary>
        public const int OrdersiOnSupportPhotoLimit = 20;

        /// <summary>
        /// QuickTrackPhotoLimit
        /// </summary>
        public const int QuickTrackPhotoLimit = 4;

        /// <summary>
        /// DocumentScanningPageLimit
        /// </summary>
        public const int DocumentScanningPageLimit = 20;

        /// <summary>
        /// Android DocumentScanningPageLimit
        /// </summary>
        public const int DocumentScanningPageLimitAndroid = 20;
        
        /// <summary>
        /// Negative value, giving the largest age for a date of birth as 115 years back from now.
        /// </summary>
        public const int MaxDOBLimit = -115;
    }

    /// <summary>
    /// Its only member has value 0, which is also default(BarViewTypeStyle), so an unassigned field
    /// of this type already reads as ClearBarViewStyle.
    /// </summary>
    public enum BarViewTypeStyle
    {
        ClearBarViewStyle,
    }

    /// <summary>
    /// Members run from 0 to 8 in order, so B5 is 7 and Cancel is 8. Inserting a member above them
    /// shifts every later value, which matters wherever these are stored or compared as integers.
    /// </summary>
    public enum ButtonTypeStyle
    {
        TextLinkCommandStyle,
        TextLinkCommandLightStyle,
        TextCommandStyle,
        ColoredButtonStyle,
		ColoredButtonPairStyle,
		FramedImageButtonStyle,
        ButtonPopupStyle,
        B5,
        Cancel
    }

    public enum CellImageTypeStyle
	{
        CellImageStyle,
        CellImageProductStyle,
        CellAccesoryStyle,
        SmallWithoutLocking
    }

	public enum CellTypeViewStyle
	{
        CellViewStyle,
        CellViewProductStyle,
        DetailsView
    }

    public enum EntryCaptionTypeStyle
    {
        EntryCaptionNegativeStyle,
        EntryCaptionEnteredNegativeStyle,
        EntryCaptionStyle,
        EntryCaptionEnteredStyle,
        EntryCaptionErrorStyle,
        EntryBigCaptionStyle,
        EntryBigCaptionEnteredStyle,
        EntryBigCaptionErrorStyle,
        XSmallLight,
        XSmallFaded
    }

    public enum EntryCaptionTypeViewStyle
    {
        EntryCaptionViewStyle,
        EntryCaptionNegativeViewStyle,
        EntryCaptionFieldViewViewStyle
    }

    /// <summary>
    /// Its 67 members take values 0 to 66. Default (50) and DefaultStyle (54) are distinct values
    /// despite similar names. Names such as Normal, Bold or Dark also appear in
    /// EntryFieldTypeViewStyle, but there they are unrelated values of a different type.
    /// </summary>
    public enum EntryFieldTypeStyle
    {
        FieldEditorStyle,
        FieldEditorErrorStyle,
        FieldEditorNegativeStyle,
        FieldEntrySearchStyle,
        FieldEntryStyle,
        FieldEntryWithUnitsStyle,
        FieldEntryNegativeStyle,
        PasswordEntryStyle,
        PasswordEntryNegativeStyle,
        FieldEntryErrorStyle,
        FieldEntryWithUnitsErrorStyle,
        PasswordEntryErrorStyle,
        ChatEntryStyle,
        ListValueComment,
        ListValueMedium,
        Style6,
        Style11,
        Number2,
        Number2View,
        FullFieldEntryEditable,
        LeftLable,
        Full,
        Title1,
        Value1,
        ActiveBox,
        Regular,
        Dark,
        Small,
        SmallSentence,
        FirstRow,
        H4Dark,
        Information,
        Large,
        Normal,
        Value10,
        Value7,
        Editable,
        Medium,
        Required,
        Bold,
        DecimalNumericCaption,
        Enable,
        EnableView,
        General,
        Mandatory,
        NumericRangedDecimal,
        Optional,
        SmallDarkWithUnits,
        Unit,
        XSmallDark,
        Default,
        EntryNotEmpty,
        IonListEditor,
        Validated,
        DefaultStyle,
        Editor,
        Grey,
        ListTextArea,
        ListTextAreaComment,
        LoginEmail,
        LoginEmailEntry,
        Numeric,
        Title3,
        UnMasked,
        Value3,
        ZIP,
        ZIPFilled
    }

    public enum EntryFieldTypeViewStyle
    {
        FieldSearchEntryViewStyle,
        FieldEntryViewStyle,
        FieldEntryNegativeViewStyle,
        PasswordEntryViewStyle,
        Style2,
        PickerFieldControlView,
        Lighter,
        NoButton,
        DefaultCentered,
        Plain,
        BottomLine,
        Grouped,
        Default,
        Normal,
        FullTray,
        IndentOne,
        Bold,
        Dark,
        Underline,
        Info,
        LoginEmail,
        NoRightComponent,
        NoUnderLine,
        NormalTextEditor,
        Uppercase
    }

    public enum FieldViewTypeStyle
    {
        FieldViewStyle,
        FieldViewEmptyStyle,
        FieldViewSmallStyle
    }

    /// <summary>
    /// As with BarViewTypeStyle, the single member FieldViewViewStyle is 0 and so is the default
    /// value.
    /// </summary>
    public enum FieldViewTypeViewStyle
    {
        FieldViewViewStyle,
    }

    public enum GravatarHeaderTextTypeStyle
    {
        SmallGravatarProfileHeaderTextStyle,
        MediumGravatarProfileHeaderTextStyle,
        BigGravatarProfileHeaderTextStyle
    }

    /// <summary>
    /// Small, Medium and Big are 0, 1 and 2, the same order as the three members of each
    /// neighbouring Gravatar style enum, so ordinals line up across them.
    /// </summary>
    public enum GravatarSizeType
    {
        Small,
        Medium,
        Big
    }

    public enum GravatarTextTypeStyle
    {
        SmallGravatarProfileTextStyle,
        MediumGravatarProfileTextStyle,
        BigGravatarProfileTextStyle
    }

    public enum GravatarTypeStyle
    {
        SmallGravatarStyle,
        MediumGravatarStyle,
        BigGravatarStyle
    }

    public enum GravatarTypeViewStyle
    {
        SmallGravatarViewStyle,
        MediumGravatarViewStyle,
        BigGravatarViewStyle
    }

    /// <summary>
    /// Shares member names such as H1 and Standard with HomePageButtonLabelTypeStyle, and both
    /// enums match through value 4. At value 5 they differ, with Normal here and UpperCase there;
    /// Standard is 6 in both.
    /// </summary>
    public enum HomePageButtonInfoLabelTypeStyle
    {
        HomePageButtonDarkInfoLabelStyle,
        HomePageButtonLightInfoLabelStyle,
        H1,
        PatientListLabel,
        ConnectConsultPageMain,
        Normal,
        Standard
    }

    public enum HomePageButtonLabelTypeStyle
    {
        HomePageButtonDarkLabelStyle,
        HomePageButtonLightLabelStyle,
        H1,
        PatientListLabel,
        ConnectConsultPageMain,
        UpperCase,
        Standard
    }
}
