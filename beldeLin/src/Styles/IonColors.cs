/*
 * Holds the app's shared colour palette as static fields of one class, grouped by the screen or
 * control that reads them. Base colours come first and most later fields alias them, so one base
 * value feeds many controls. Static fields are set in the order they are written when the type is
 * first used. An alias therefore only works if its source appears above it.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    /// <summary>
    /// Fields are public and not readonly, so any code can reassign them. Color is a struct, so an
    /// alias copies the value once at type initialization. For example, assigning a new
    /// AppBackgroundColor later does not change FieldLineSeparatorColor, BarColor or
    /// BarNegativeColor.
    /// </summary>
    public static class IonColors
    {
        #region Input Page base colors
        /// <summary>
        /// The hex string has six digits and no alpha, so the colour is fully opaque. This value is
        /// the source for most text colours further down.
        /// </summary>
        public static Color MainTextColor = Color.FromHex("696C6D");

        /// <summary>
        /// All four arguments are ints, so the 0–255 overload is used. An alpha of 150 gives about
        /// 150/255 ≈ 0.59 opacity.
        /// </summary>
        public static Color MainErrorTextColor = Color.FromRgba(255, 0, 0, 150);

        public static Color MainPlaceHolderTextColor = Color.FromHex("BFBEC3");

        /// <summary>
        /// Semi-transparent white meant for dark or coloured backgrounds. It uses the same 0–255
        /// alpha of 150 as the error colour.
        /// </summary>
        public static Color MainPlaceHolderNegativeTextColor = Color.FromRgba(255, 255, 255, 150);

        public static Color MainEntryBackgroundColor = Color.White;

        public static Color MainOffTextColor = Color.FromRgba(128, 128, 128, 150);

        public static Color AppBackgroundColor = Color.FromHex("E6EBED");

        public static Color MenuBackgroundColor = Color.FromHex("E8E9E6");

        public static Color iOnSupportLoginBackgroundColor = Color.FromHex("FFFFFF");

        public static Color iOnHealingLoginBackgroundColor = Color.FromHex("FFFFFF");

        #endregion

        #region Theme Colors
        public static Color DefaultThemeBackgroundColor = Color.FromHex("1AA0E0");

        public static Color StartThemeBackgroundColor = Color.FromHex("1AA0E0");

        public static Color ConnectThemeBackgroundColor = Color.FromHex("2D1263");

        public static Color OrdersThemeBackgroundColor = Color.FromHex("8C317A");

        public static Color SolreVexThemeBackgroundColor = Color.FromHex("2D1263");

        public static Color ManageOutcomesThemeBackgroundColor = Color.FromHex("185ba0");

        public static Color OutcomesThemeBackgroundColor = Color.FromHex("0E629F");

        public static Color QuickTrackThemeBackgroundColor = Color.FromHex("0E629F");

        public static Color ProductNavigatorThemeBackgroundColor = Color.FromHex("78B537");

        public static Color ProductPortfolioThemeBackgroundColor = Color.FromHex("7473A9");

        public static Color ProductVideosThemeBackgroundColor = Color.FromHex("ED792B");

        public static Color ProfileThemeBackgroundColor = Color.FromHex("1AA0E0");

        public static Color PrintableFormsThemeBackgroundColor = Color.FromHex("8C317A");

        /// <summary>
        /// Copies AppBackgroundColor, which is declared above this line. Moving this line above
        /// that field would copy its default value instead.
        /// </summary>
        public static Color FieldLineSeparatorColor = AppBackgroundColor;

        public static Color EULAThemeColor = Color.FromHex("1AA0E0");

        public static Color ShadowColor = Color.FromHex("484849");
        /// <summary>
        /// The leading '#' is optional for FromHex. This line and the ones without it produce
        /// opaque colours the same way.
        /// </summary>
        public static Color ChatBackgroundColor = Color.FromHex("#A9A9A9"); 
        public static Color ChatEntryColor = Color.FromHex("#696C6D");

        /// <summary>
        /// The arguments are doubles, so the 0–1 overload is used. Dividing by 255.0 converts byte
        /// values: 72/255.0 ≈ 0.28. With alpha 0.4 this is a translucent form of ShadowColor's
        /// 484849.
        /// </summary>
        public static Color ShadowClearColor = Color.FromRgba(72 / 255.0, 72 / 255.0, 73 / 255.0, 0.4);

        public static Color OrderSupplyPendingStatusBackgroundColor = Color.FromHex("#FFF0D4");

        public static Color OrderSupplyPendingStatusTextColor = Color.FromHex("#915800");
        #endregion

        #region Control View Colors

        public static Color ImageScrollerTextColor = IonColors.MainTextColor;
        #endregion

        #region Table View Colors
        #endregion

        #region Data View Colors
        #endregion

        #region Entry View Colors

        public static Color EntrySearchColor = Color.Black;

        public static Color EntryPlaceHolderColor = MainPlaceHolderTextColor;

        public static Color EntryColor = MainTextColor;

        public static Color EntryBackgroundColor = MainEntryBackgroundColor;

        public static Color EntryNegativeColor = MainTextColor;

        public static Color EntryPlaceHolderNegativeColor = MainPlaceHolderNegativeTextColor;

        public static Color EntryBackgroundNegativeColor = Color.Transparent;

        public static Color EntryErrorColor = MainErrorTextColor;

        public static Color EntryPlaceHolderErrorColor = MainErrorTextColor;

        /// <summary>
        /// Aliases the default theme colour, so nav bar item text matches theme buttons while that
        /// base stays unchanged.
        /// </summary>
        public static Color KeyboardNavBarItemsTextColorNormal = DefaultThemeBackgroundColor;

        /// <summary>
        /// Takes EntryPlaceHolderColor, which is itself a copy of MainPlaceHolderTextColor. Both
        /// copies are made in declaration order.
        /// </summary>
        public static Color KeyboardNavBarItemsTextColorDisabled = EntryPlaceHolderColor;

        #region Color for Call Views
        /// <summary>
        /// Call and chat views reuse the Connect theme colour, copied at initialization.
        /// </summary>
        public static Color ChatThemeBackgroundColor = ConnectThemeBackgroundColor;

        #endregion Color for Call Views

        #endregion

        #region Password View Colors

        public static Color PasswordColor = Color.Black;

        public static Color PasswordNegativeColor = DefaultThemeBackgroundColor;

        /// <summary>
        /// Same value as MainPlaceHolderNegativeTextColor, but written out rather than aliased.
        /// Changing one does not change the other.
        /// </summary>
        public static Color PasswordPlaceHolderColor = Color.FromRgba(255, 255, 255, 150);

        public static Color PasswordPlaceHolderNegativeColor = Color.FromRgba(128, 128, 128, 150);

        public static Color PasswordErrorColor = MainErrorTextColor;

        public static Color PasswordPlaceHolderErrorColor = MainErrorTextColor;

        #endregion

        #region Field View Control Colors

        /// <summary>
        /// Double overload: 200/255.0 ≈ 0.78 per channel at 0.7 opacity, a faded light grey for
        /// captions on dark backgrounds.
        /// </summary>
        public static Color EntryCaptionNegativeColor = Color.FromRgba(200 / 255.0, 200 / 255.0, 200 / 255.0, .7);

        public static Color EntryCaptionEnteredNegativeColor = Color.White;

        public static Color EntryCaptionEnteredColor = MainTextColor;

        public static Color EntryCaptionErrorColor = MainErrorTextColor;

        public static Color EntryCaptionColor = MainOffTextColor;

        public static Color FieldViewEnteredColor = MainTextColor;
        #endregion

        #region Welcome Page View Colors

        public static Color VersionColor = StartThemeBackgroundColor;

        public static Color VersionLightColor = Color.Black;

        #endregion

        #region Input Page control colors

        public static Color HeaderColor = MainTextColor;

        public static Color HeaderErrorColor = MainErrorTextColor;

        public static Color TitleColor = MainTextColor;

        public static Color AnnotationColor = MainTextColor;

        public static Color InfoColor = Color.White;

        public static Color TextLinkNormalColor = IonColors.MainTextColor;

        public static Color TextLinkNormalLightColor = Color.White;

        public static Color ButtonTextNormalColor = Color.White;

        public static Color ButtonBackGroundNormalColor = DefaultThemeBackgroundColor;

        public static Color HomePageButtonDarkLabelColor = IonColors.MainTextColor;

        public static Color HomePageButtonLightLabelColor = Color.White;

        public static Color HomePageButtonDarkInfoLabelColor = IonColors.MainTextColor;

        public static Color HomePageButtonLightInfoLabelColor = Color.White;

        public static Color MenuTextColor = Color.FromHex("77787B");

        #endregion

        #region Avatar Text Color
        public static Color AvatarTextColor = IonColors.MenuTextColor;

        #endregion
        #region Switch

        public static Color SwitchOffLabelColor = MainOffTextColor;

        public static Color SwitchOnLabelColor = MainTextColor;

        public static Color SwitchErrorLabelColor = MainErrorTextColor;

        #endregion
        #region Radio Button Colors

        public static Color RadioButtonOffLabelColor = MainOffTextColor;

        public static Color RadioButtonOnLabelColor = MainTextColor;

        public static Color RadioButtonErrorLabelColor = MainErrorTextColor;

        #endregion

        #region Search Bar Colors
        /// <summary>
        /// The literal .5 makes overload resolution pick the double overload for all four
        /// arguments. The result is black at 50% opacity, not a 0–255 alpha.
        /// </summary>
        public static Color ClearBarColor = Color.FromRgba(0, 0, 0, .5);

        #endregion

        #region Modal Page Colors

        /// <summary>
        /// Both bar colours copy AppBackgroundColor, so normal and negative modal bars start with
        /// the same background.
        /// </summary>
        public static Color BarColor = AppBackgroundColor;

        public static Color BarNegativeColor = AppBackgroundColor;

        public static Color BarTextNegativeColor = Color.White;

        #endregion

        #region Line separator
        public static Color AppBackgroundSeparatorColor = Color.FromHex("999999");

        #endregion

        #region Orders

        public static Color OrderTrackCellDateColor = Color.FromHex("#BFBEC3");

        public static Color OrderTrackLineSeperatorColor = Color.FromHex("#E6EBED");

        #endregion Orders


        ////Add clinical docs color
        public static Color AddClinicalDocPageBackgroundColor = Color.FromHex("#F4F4F4");
        public static Color AddClinicalDocPageScanBtnColor = Color.FromHex("#989695");

        /// <summary>
        /// With eight hex digits FromHex reads the first pair as alpha. 0x1F is 31, about 12%
        /// opacity over 8E8E93.
        /// </summary>
        public static Color SearchBarColor = Color.FromHex("#1F8E8E93");

        /// <summary>
        /// Alpha pair 0x66 is 102, about 40% opacity over black.
        /// </summary>
        public static Color PlaceHolderColor = Color.FromHex("#66000000");
    }
}
