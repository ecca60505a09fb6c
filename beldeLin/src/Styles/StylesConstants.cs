/*
 * Holds shared layout and typography numbers: font names, minimum picture sizes, chat image sizes,
 * paddings, spacings, font sizes, heights and widths. Many values come in pairs with a
 * Droid-suffixed twin beside the unsuffixed one; some pairs are equal and others differ. Being
 * const, the values are compiled into referencing code, which must be rebuilt after a change.
 * Types mix int, float and double, and an int widens implicitly where a double is expected.
 */
namespace beldeLin.Styles
{

    public static class StylesConstants
    {
        /// <summary>
        /// The first three are font names without an extension, while the Droid entries are file
        /// names ending in .otf or .ttf. The Droid bold entry names a different family from the
        /// other three.
        /// </summary>
        public const string iOSLightFont = "Gesta-Light";
        public const string iOSMediumFont = "Gesta-Medium";
        public const string iOSRegularFont = "Gesta-Regular";
        public const string DroidLightFont = "GestaLight.otf";
        public const string DroidMediumFont = "GestaMedium.otf";
        public const string DroidRegularFont = "GestaRegular.otf";
        public const string DroidBoldFont = "Roboto-Medium.ttf";

        /// <summary>
        /// Minimum picture sizes are floats: 900 for orders, assessments and QuickTrack, and 600
        /// for consults. The 900 value equals ChatLargeUrlSize.
        /// </summary>
        public const float MinSizePictureOrders = 900f;
        public const float MinSizePictureConsults = 600f;
        public const float MinSizePictureAssessments = 900f;
        public const float MinSizePictureQuickTrack = 900f;
        /// <summary>
        /// The float literal 0.35f is widened to double, so the stored value is about
        /// 0.3499999940395355, not exactly 0.35. The large URL size is 5 times the thumbnail size
        /// (900 vs 180).
        /// </summary>
        public const double ChatThumbnailImageSizePercentage = 0.35f;
        public const int ChatThumbnailUrlSize = 180;
        public const int ChatLargeUrlSize = 900;

        /// <summary>
        /// The reference screen is 375 by 667, a height to width ratio of about 1.779. Both
        /// integers are exact as float, so the f suffix changes nothing here.
        /// </summary>
        public const double ScreenWidthReference = 375f;
        public const double ScreenHeightReference = 667f;

        public const int InfoTopPadding = 10;
        public const int TopPadding = 20;
        public const int PageBottomPadding = 30;

        public const int SpaceBeforeHeader = 5;
        public const int SpaceAfterButton = 25;
        public const int SpaceBeforeButton = 25;
        public const int SpaceAfterTextButton = 10;
        public const int SpaceBeforeTextButton = 10;

        /// <summary>
        /// Password height differs by platform (33 vs 30), while the width has one value for both.
        /// </summary>
        public const int PasswordHeight = 33;
        public const int PasswordHeightDroid = 30;
        public const int PasswordWidth = 200;

        /// <summary>
        /// The version font is 10, or 8 on the Droid side.
        /// </summary>
        public const int VersionFontSize = 10;
        public const int VersionFontSizeDroid = 8;
        public const int VersionIndentation = 30;
        public const int VersionPadding = 0;

        public const int InfoFontSize = 16;
        public const int InfoIndentation = 10;
        public const int InfoPadding = 5;

        public const int EntryIndentation = 10;
        public const int AndroidTopEntryIndentation = 10;
        public const int PopupEntryFontSize = 20;
        public const int EntryFontSize = 16;
        public const int EntryFontSizeDroid = 16;
        public const int EntryFontSmallSize = 12;
        public const int EntryFontSmallSizeDroid = 12;
        public const int EntryHeight = 40;
        public const int EntryHeightDroid = 40;
        public const int EntryNoTopLabelHeight = 50;
        public const int EntryNoTopLabelHeightDroid = 50;

        public const int FieldViewHeight = 40;
        public const int FieldViewHeightDroid = 40;

        /// <summary>
        /// The caption font is larger on the Droid side (14 vs 12), as is ColoredButtonHeightDroid
        /// (60 vs 55).
        /// </summary>
        public const int EntryCaptionIndentation = 10;
        public const int EntryCaptionFontSize = 12;
        public const int EntryCaptionFontSizeDroid = 14;


        public const int TitleFontSize = 20;
        public const int TitlePadding = 10;

        public const int HeaderFontSize = 16;
        public const int HeaderFontSizeDroid = 16;
        public const int HeaderIndentation = 20;
        public const int HeaderPadding = 7;
        public const int HeaderTopPadding = 20;

        public const int AnnotationFontSize = 12;
        public const int AnnotationIndentation = 20;
        public const int AnnotationPadding = 10;

        public const int SwitchFontSize = 16;
        public const int SwitchSmallFontSize = 12;
        public const int SwitchWidth = 50;
        public const double SwitchScale = 0.9;

        public const int ColoredButtonFontSize = 18;
        public const int ColoredButtonFontSizeDroid = 16;

        public const int RadioButtonFontSize = 14;
        public const int RadioButtonSmallFontSize = 12;
        public const int RadioButtonWidth = 30;


        /// <summary>
        /// The home button is 112 by 168, a 2:3 ratio. HomePagesButton is a 113 square.
        /// </summary>
        public const double HomeButtonWidth = 112;
        public const double HomeButtonHeight = 168;

        /// <summary>
        /// Both footer logo sizes keep nearly the same aspect: 60/38 ≈ 1.58 and 54/34 ≈ 1.59.
        /// </summary>
        public const double FooterLogoWidth = 60;
        public const double FooterLogoHeight = 38;
        public const double FooterLogoWidthDroid = 54;
        public const double FooterLogoHeightDroid = 34;

        /// <summary>
        /// The badge size is fractional, with an aspect of 82/39.6 ≈ 2.07.
        /// </summary>
        public const double BadgeLogoWidth = 82;
        public const double BadgeLogoHeight = 39.6;

        public const double InfoHeadeImageWidth = 45;
        public const double InfoHeadeImageHeight = 45;

        public const double HomePagesButtonWidth = 113;
        public const double HomePagesButtonHeight = 113;

        public const double NavViewHeight = 60;

        public const double NavButtonWidth = 30;
        public const double NavButtonHeight = 30;
        public const double NavButtonWidthDroid = 30;
        public const double NavButtonHeightDroid = 30;

        public const int MenuIndentation = 20;
        public const int MenuIndentationDroid = 20;

        public const int MenuSectionFontSize = 12;
        public const int MenuItemFontSize = 18;
        public const int MenuSectionFontSizeDroid = 10;
        public const int MenuItemFontSizeDroid = 14;

        public const int ColoredButtonWidth = 250;
        public const int ColoredButtonHeight = 55;
        public const int ColoredButtonHeightDroid = 60;
        public const int AlertColoredButtonHeight = 45;

        /// <summary>
        /// Avatar sizes are small, medium and big: 30, 45 and 80, or 20, 35 and 50 on the Droid
        /// side.
        /// </summary>
        public const int AvatarSizeSmall = 30;
        public const int AvatarSizeMedium = 45;
        public const int AvatarSizeBig = 80;
        public const int AvatarSizeSmallDroid = 20;
        public const int AvatarSizeMediumDroid = 35;
        public const int AvatarSizeBigDroid = 50;

        /// <summary>
        /// A header and body text size for each avatar size: 12/10, 14/12 and 20/14.
        /// </summary>
        public const int AvatarTextHeaderSmall = 12;
        public const int AvatarTextSmall = 10;
        public const int AvatarTextHeaderMedium = 14;
        public const int AvatarTextMedium = 12;
        public const int AvatarTextHeaderBig = 20;
        public const int AvatarTextBig = 14;

        public const int BottomNavLayoutDroid = 100;
        /// <summary>
        /// A fraction, not a pixel count. For example, 0.85 of 667 is about 567.
        /// </summary>
        public const double BottomControlPositionPercentageDroid = 0.85;

        public const int ImageHorizontalScrollerWidth = 174;
        public const int ImageHorizontalScrollerHeight = 200;
        /// <summary>
        /// The scroller frame is 174 by 200, with 110-unit images. The separate needed height is
        /// 470.
        /// </summary>
        public const int ImageHorizontalScrollerHeightNeeded = 470;
        public const int ImageHorizontalScrollerImageSize = 110;

        public const int ScanButtonFontSize = 14;
        public const int ScanButtonFontSizeDroid = 14;

        public const int ListViewRowHeight = 52;

    }
}
