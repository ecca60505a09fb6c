using Xamarin.Forms;

namespace beldeLin.Styles
{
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

    public enum BarViewTypeStyle
    {
        ClearBarViewStyle,
    }

    public enum ButtonTypeStyle
    {
        TextLinkCommandStyle,
        TextLinkCommandLightStyle,
        TextCommandStyle,
        ColoredButtonStyle,
		ColoredButtonPairStyle,
		FramedImageButtonStyle
    }

    public enum CellImageTypeStyle
	{
        CellImageStyle,
        CellImageProductStyle,
        CellAccesoryStyle
    }

	public enum CellTypeViewStyle
	{
        CellViewStyle,
        CellViewProductStyle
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
        EntryBigCaptionErrorStyle
    }

    public enum EntryCaptionTypeViewStyle
    {
        EntryCaptionViewStyle,
        EntryCaptionNegativeViewStyle,
        EntryCaptionFieldViewViewStyle
    }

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
        ChatEntryStyle
    }

    public enum EntryFieldTypeViewStyle
    {
        FieldSearchEntryViewStyle,
        FieldEntryViewStyle,
        FieldEntryNegativeViewStyle,
        PasswordEntryViewStyle
    }

    public enum FieldViewTypeStyle
    {
        FieldViewStyle,
        FieldViewEmptyStyle,
        FieldViewSmallStyle
    }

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

    public enum HomePageButtonInfoLabelTypeStyle
    {
        HomePageButtonDarkInfoLabelStyle,
        HomePageButtonLightInfoLabelStyle
    }

    public enum HomePageButtonLabelTypeStyle
    {
        HomePageButtonDarkLabelStyle,
        HomePageButtonLightLabelStyle
    }
}
