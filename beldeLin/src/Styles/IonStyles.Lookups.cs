/*
 * Maps style-kind enum values to ready-made Xamarin.Forms Style objects, and holds a set of shared
 * static style slots for the rest of the UI. Each Get…Style method takes one enum value, switches
 * on it, and returns the Style held by the matching member of a companion class such as
 * LabelTypeStyles or ButtonTypeStyles. None of these methods builds or changes a style. Every
 * switch ends in a default branch, so a value with no case of its own still gets a style from the
 * same family. The static fields here have no initializer, so they stay null until something else
 * assigns them, and code that reads them must run after that.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
	public static partial class IonStyles
	{
		/// <summary>
		/// A public zero for places that need a size value. It is a mutable field rather than a
		/// const, so any assignment changes it for every reader.
		/// </summary>
		public static double ZeroSize = 0;

		/// <summary>
		/// Shared Style slots for labels, cells, menus, toggles, separators and frames. None is
		/// initialized in this part of the class, so each reads as null until assigned. As plain
		/// public static fields, any code can also replace them at run time.
		/// </summary>
		public static Style PopupCommandLabelStyle;
		public static Style CommandLabelStyle;
		public static Style CellLabelBigStyleBold;
		public static Style CellLabelMediumStyleBold;
		public static Style AssessmentCellLabelMediumStyleBold;
		public static Style CommandSubLabelStyle;
		public static Style CommandLabelErrorStyle;
		public static Style CommandSubLabelErrorStyle;
		public static Style PrintableFormLabelBigStyle;
		public static Style CellAccesoryLabelBigStyle;
		public static Style CellLabelBigStyle;
		public static Style CellLabelMediumStyle;
		public static Style CellLabelSmallStyle;
		public static Style ClearBarViewStyle;
		public static Style RadioButtonStyle;
		public static Style RadioButtonViewStyle;
		public static Style SwitchStyle;
		public static Style SwitchViewStyle;
		public static Style MenuSectionLabelStyle;
		public static Style MenuSectionStyle;
		public static Style MenuSectionViewStyle;
		public static Style MenuItemLabelStyle;
		public static Style MenuItemStyle;
		public static Style MenuItemViewStyle;
		public static Style PickerFieldViewStyle;
		public static Style ImageScrollerTextStyle;
		public static Style ImageScrollerSubTextStyle;
		public static Style FieldViewViewStyle;
		public static Style SeparatorStyle;
		public static Style SeparatorViewStyle;
		public static Style PasswordEntryFrameStyle;
		public static Style PasswordEntryLayoutStyle;
		public static Style ContentFrameStyle;
		/// <summary>
		/// Thickness is a struct, so until it is assigned this holds zero padding on all four sides
		/// rather than null.
		/// </summary>
		public static Thickness	ContentFramePadding;
		public static Style ContentLayoutStyle;
		public static Style labelHeadingStyle;
		public static Style boxViewLineStyle;


		/// <summary>
		/// Returns the product variant only for CellViewProductStyle. Every other value, including
		/// an integer cast to the enum with no named member, gets the plain cell view style, the
		/// same one the explicit CellViewStyle case returns.
		/// </summary>
		public static Style GetCellTypeViewStyle(CellTypeViewStyle style)
		{
			switch (style)
			{
				case CellTypeViewStyle.CellViewProductStyle:
					return CellTypeViewStyles.CellViewProductStyle;
				case CellTypeViewStyle.CellViewStyle:
					return CellTypeViewStyles.CellViewStyle;
				default: return CellTypeViewStyles.CellViewStyle;
			}
		}

		/// <summary>
		/// Three named cases. An unknown value resolves to CellImageStyle, so only
		/// CellImageProductStyle and CellAccesoryStyle change the result away from the plain image
		/// style.
		/// </summary>
		public static Style GetCellImageTypeStyle(CellImageTypeStyle style)
		{
			switch (style)
			{
				case CellImageTypeStyle.CellImageProductStyle:
					return CellImageTypeStyles.CellImageProductStyle;
				case CellImageTypeStyle.CellImageStyle:
					return CellImageTypeStyles.CellImageStyle;
				case CellImageTypeStyle.CellAccesoryStyle:
					return  CellImageTypeStyles.CellAccesoryStyle;
				default: return CellImageTypeStyles.CellImageStyle;
			}
		}

		/// <summary>
		/// Gravatar text sizes map one to one. A value outside Big, Medium and Small resolves to
		/// the small style; for example, (GravatarTextTypeStyle)42 hits the default branch and
		/// returns SmallGravatarProfileTextStyle.
		/// </summary>
		public static Style GetGravatarTextTypeStyle(GravatarTextTypeStyle style)
		{
			switch (style)
			{
				case GravatarTextTypeStyle.BigGravatarProfileTextStyle:
					return GravatarTextTypeStyles.BigGravatarProfileTextStyle;
				case GravatarTextTypeStyle.MediumGravatarProfileTextStyle:
					return GravatarTextTypeStyles.MediumGravatarProfileTextStyle;
				case GravatarTextTypeStyle.SmallGravatarProfileTextStyle:
					return GravatarTextTypeStyles.SmallGravatarProfileTextStyle;
				default: return GravatarTextTypeStyles.SmallGravatarProfileTextStyle;
			}
		}

		/// <summary>
		/// Same three-size pattern as the gravatar text lookup, with the same fallback to the small
		/// header style for unknown values.
		/// </summary>
		public static Style GetGravatarHeaderTextTypeStyle(GravatarHeaderTextTypeStyle style)
		{
			switch (style)
			{
				case GravatarHeaderTextTypeStyle.BigGravatarProfileHeaderTextStyle:
					return GravatarHeaderTextTypeStyles.BigGravatarProfileHeaderTextStyle;
				case GravatarHeaderTextTypeStyle.MediumGravatarProfileHeaderTextStyle:
					return GravatarHeaderTextTypeStyles.MediumGravatarProfileHeaderTextStyle;
				case GravatarHeaderTextTypeStyle.SmallGravatarProfileHeaderTextStyle:
					return GravatarHeaderTextTypeStyles.SmallGravatarProfileHeaderTextStyle;
				default: return GravatarHeaderTextTypeStyles.SmallGravatarProfileHeaderTextStyle;
			}
		}

		/// <summary>
		/// Three sizes of gravatar container view, with unknown values treated as small. This
		/// matches the fallback of the text lookups, so an unknown size gives a consistent small
		/// view and small text.
		/// </summary>
		public static Style GetGravatarViewStyle(GravatarTypeViewStyle style)
		{
			switch (style)
			{
				case GravatarTypeViewStyle.BigGravatarViewStyle:
					return GravatarTypeViewStyles.BigGravatarViewStyle;
				case GravatarTypeViewStyle.MediumGravatarViewStyle:
					return GravatarTypeViewStyles.MediumGravatarViewStyle;
				case GravatarTypeViewStyle.SmallGravatarViewStyle:
					return GravatarTypeViewStyles.SmallGravatarViewStyle;
				default: return GravatarTypeViewStyles.SmallGravatarViewStyle;
			}
		}

		/// <summary>
		/// Size lookup for the gravatar element itself. It falls back to small like its view and
		/// text counterparts.
		/// </summary>
		public static Style GetGravatarTypeStyle(GravatarTypeStyle style)
		{
			switch (style)
			{
				case GravatarTypeStyle.BigGravatarStyle:
					return GravatarTypeStyles.BigGravatarStyle;
				case GravatarTypeStyle.MediumGravatarStyle:
					return GravatarTypeStyles.MediumGravatarStyle;
				case GravatarTypeStyle.SmallGravatarStyle:
					return GravatarTypeStyles.SmallGravatarStyle;
				default: return GravatarTypeStyles.SmallGravatarStyle;
			}
		}

		/// <summary>
		/// Six label states map one to one: error, off and on, each in a normal and a small size.
		/// An unknown value gets the normal-size off label style rather than an error or on style.
		/// </summary>
		public static Style GetRadioButtonLabelTypeStyle(RadioButtonLabelTypeStyle style)
		{
			switch (style)
			{
				case RadioButtonLabelTypeStyle.RadioButtonErrorLabelStyle:
					return RadioButtonLabelTypeStyles.RadioButtonErrorLabelStyle;
				case RadioButtonLabelTypeStyle.RadioButtonErrorSmallLabelStyle:
					return RadioButtonLabelTypeStyles.RadioButtonErrorSmallLabelStyle;
				case RadioButtonLabelTypeStyle.RadioButtonOffLabelStyle:
					return RadioButtonLabelTypeStyles.RadioButtonOffLabelStyle;
				case RadioButtonLabelTypeStyle.RadioButtonOffSmallLabelStyle:
					return RadioButtonLabelTypeStyles.RadioButtonOffSmallLabelStyle;
				case RadioButtonLabelTypeStyle.RadioButtonOnLabelStyle:
					return RadioButtonLabelTypeStyles.RadioButtonOnLabelStyle;
				case RadioButtonLabelTypeStyle.RadioButtonOnSmallLabelStyle:
					return RadioButtonLabelTypeStyles.RadioButtonOnSmallLabelStyle;
				default: return RadioButtonLabelTypeStyles.RadioButtonOffLabelStyle;
			}
		}

		/// <summary>
		/// Mirrors the radio button label lookup case for case, including the fallback to the
		/// normal-size off style. A change to one switch usually needs the same change in the other
		/// to keep the two controls alike.
		/// </summary>
		public static Style GetSwitchLabelTypeStyle(SwitchLabelTypeStyle style)
		{
			switch (style)
			{
				case SwitchLabelTypeStyle.SwitchErrorLabelStyle:
					return SwitchLabelTypeStyles.SwitchErrorLabelStyle;
				case SwitchLabelTypeStyle.SwitchErrorSmallLabelStyle:
					return SwitchLabelTypeStyles.SwitchErrorSmallLabelStyle;
				case SwitchLabelTypeStyle.SwitchOffLabelStyle:
					return SwitchLabelTypeStyles.SwitchOffLabelStyle;
				case SwitchLabelTypeStyle.SwitchOffSmallLabelStyle:
					return SwitchLabelTypeStyles.SwitchOffSmallLabelStyle;
				case SwitchLabelTypeStyle.SwitchOnLabelStyle:
					return SwitchLabelTypeStyles.SwitchOnLabelStyle;
				case SwitchLabelTypeStyle.SwitchOnSmallLabelStyle:
					return SwitchLabelTypeStyles.SwitchOnSmallLabelStyle;
				default: return SwitchLabelTypeStyles.SwitchOffLabelStyle;
			}
		}

		/// <summary>
		/// Two picker states. Anything other than the error value, including unknown values, gets
		/// the normal picker style.
		/// </summary>
		public static Style GetPickerFieldTypeStyle(PickerFieldTypeStyle style)
		{
			switch (style)
			{
				case PickerFieldTypeStyle.PickerFieldErrorStyle:
					return PickerFieldTypeStyles.PickerFieldErrorStyle;
				case PickerFieldTypeStyle.PickerFieldStyle:
					return PickerFieldTypeStyles.PickerFieldStyle;
				default: return PickerFieldTypeStyles.PickerFieldStyle;
			}
		}


		/// <summary>
		/// Dark and light info label variants. An unknown value resolves to the dark one.
		/// </summary>
		public static Style GetHomePageButtonInfoLabelTypeStyle(HomePageButtonInfoLabelTypeStyle style)
		{
			switch (style)
			{
				case HomePageButtonInfoLabelTypeStyle.HomePageButtonDarkInfoLabelStyle:
					return HomePageButtonInfoLabelTypeStyles.HomePageButtonDarkInfoLabelStyle;
				case HomePageButtonInfoLabelTypeStyle.HomePageButtonLightInfoLabelStyle:
					return HomePageButtonInfoLabelTypeStyles.HomePageButtonLightInfoLabelStyle;
				default: return HomePageButtonInfoLabelTypeStyles.HomePageButtonDarkInfoLabelStyle;
			}
		}

		/// <summary>
		/// Same dark/light split as the info label lookup, and it also falls back to dark.
		/// </summary>
		public static Style GetHomePageButtonLabelTypeStyle(HomePageButtonLabelTypeStyle style)
		{
			switch (style)
			{
				case HomePageButtonLabelTypeStyle.HomePageButtonDarkLabelStyle:
					return HomePageButtonLabelTypeStyles.HomePageButtonDarkLabelStyle;
				case HomePageButtonLabelTypeStyle.HomePageButtonLightLabelStyle:
					return HomePageButtonLabelTypeStyles.HomePageButtonLightLabelStyle;
				default: return HomePageButtonLabelTypeStyles.HomePageButtonDarkLabelStyle;
			}
		}

		/// <summary>
		/// FramedImageButtonStyle, ButtonPopupStyle, B5 and Cancel all resolve to the framed image
		/// button style, so changing that one style changes all four kinds. An unlisted value gets
		/// the colored button style instead.
		/// </summary>
		public static Style GetButtonTypeStyle(ButtonTypeStyle style)
		{
			switch (style)
			{
				case ButtonTypeStyle.ColoredButtonPairStyle:
					return ButtonTypeStyles.ColoredButtonPairStyle;
				case ButtonTypeStyle.ColoredButtonStyle:
					return ButtonTypeStyles.ColoredButtonStyle;
				case ButtonTypeStyle.FramedImageButtonStyle:
				// Case labels stacked with no statements between them are the only fall-through C#
				// allows. Putting a statement above one of these labels would require that section
				// to end in its own return or break.
				case ButtonTypeStyle.ButtonPopupStyle:
				case ButtonTypeStyle.B5:
				case ButtonTypeStyle.Cancel:
					return ButtonTypeStyles.FramedImageButtonStyle;
				case ButtonTypeStyle.TextCommandStyle:
					return ButtonTypeStyles.TextCommandStyle;
				case ButtonTypeStyle.TextLinkCommandLightStyle:
					return ButtonTypeStyles.TextLinkCommandLightStyle;
				case ButtonTypeStyle.TextLinkCommandStyle:
					return ButtonTypeStyles.TextLinkCommandStyle;
				default: return ButtonTypeStyles.ColoredButtonStyle;
			}
		}

		/// <summary>
		/// Eleven named label kinds, each returning the style of the same name. C# does not require
		/// a switch to cover every enum member, so a new LabelTypeStyle member without a case here
		/// quietly yields HeaderStyle and raises no compile error.
		/// </summary>
		public static Style GetLabelTypeStyle(LabelTypeStyle style)
		{
			switch (style)
			{
				case LabelTypeStyle.AnnotationCenteredStyle:
					return LabelTypeStyles.AnnotationCenteredStyle;
				case LabelTypeStyle.AnnotationStyle:
					return LabelTypeStyles.AnnotationStyle;
				case LabelTypeStyle.HeaderStyle:
					return LabelTypeStyles.HeaderStyle;
				case LabelTypeStyle.HeaderErrorStyle:
					return LabelTypeStyles.HeaderErrorStyle;
				case LabelTypeStyle.InfoStyle:
					return LabelTypeStyles.InfoStyle;
				case LabelTypeStyle.TitleBoldStyle:
					return LabelTypeStyles.TitleBoldStyle;
				case LabelTypeStyle.TitleStyle:
					return LabelTypeStyles.TitleStyle;
				case LabelTypeStyle.TitlePopupUpStyle:
					return LabelTypeStyles.TitlePopupUpStyle;
				case LabelTypeStyle.MessagePopupUpStyle:
					return LabelTypeStyles.MessagePopupUpStyle;
				case LabelTypeStyle.VersionLightStyle:
					return LabelTypeStyles.VersionLightStyle;
				case LabelTypeStyle.VersionStyle:
					return LabelTypeStyles.VersionStyle;
				default: return LabelTypeStyles.HeaderStyle;
			}
		}

		/// <summary>
		/// View-level counterparts for five of the label kinds. The fallback is HeaderViewStyle,
		/// which matches GetLabelTypeStyle's fallback, so an unknown value gives a header label
		/// inside a header view.
		/// </summary>
		public static Style GetLabelTypeViewStyle(LabelTypeViewStyle style)
		{
			switch (style)
			{
				case LabelTypeViewStyle.AnnotationViewStyle:
					return LabelTypeViewStyles.AnnotationViewStyle;
				case LabelTypeViewStyle.HeaderViewStyle:
					return LabelTypeViewStyles.HeaderViewStyle;
				case LabelTypeViewStyle.InfoViewStyle:
					return LabelTypeViewStyles.InfoViewStyle;
				case LabelTypeViewStyle.TitleViewStyle:
					return LabelTypeViewStyles.TitleViewStyle;
				case LabelTypeViewStyle.VersionViewStyle:
					return LabelTypeViewStyles.VersionViewStyle;
				default: return LabelTypeViewStyles.HeaderViewStyle;
			}
		}

		/// <summary>
		/// Three field view variants: empty, normal and small. Unknown values get the normal
		/// FieldViewStyle.
		/// </summary>
		public static Style GetFieldViewTypeStyle(FieldViewTypeStyle style)
		{
			switch (style)
			{
				case FieldViewTypeStyle.FieldViewEmptyStyle:
					return FieldViewTypeStyles.FieldViewEmptyStyle;
				case FieldViewTypeStyle.FieldViewStyle:
					return FieldViewTypeStyles.FieldViewStyle;
				case FieldViewTypeStyle.FieldViewSmallStyle:
					return FieldViewTypeStyles.FieldViewSmallStyle;
				default: return FieldViewTypeStyles.FieldViewStyle;
			}
		}

		/// <summary>
		/// Eight caption variants cover big and regular sizes in plain, entered, error and negative
		/// forms. Unknown values get the plain regular EntryCaptionStyle, not a big one.
		/// </summary>
		public static Style GetEntryCaptionTypeStyle(EntryCaptionTypeStyle style)
		{
			switch (style)
			{
				case EntryCaptionTypeStyle.EntryBigCaptionEnteredStyle:
					return EntryCaptionTypeStyles.EntryBigCaptionEnteredStyle;
				case EntryCaptionTypeStyle.EntryBigCaptionErrorStyle:
					return EntryCaptionTypeStyles.EntryBigCaptionErrorStyle;
				case EntryCaptionTypeStyle.EntryBigCaptionStyle:
					return EntryCaptionTypeStyles.EntryBigCaptionStyle;
				case EntryCaptionTypeStyle.EntryCaptionEnteredNegativeStyle:
					return EntryCaptionTypeStyles.EntryCaptionEnteredNegativeStyle;
				case EntryCaptionTypeStyle.EntryCaptionEnteredStyle:
					return EntryCaptionTypeStyles.EntryCaptionEnteredStyle;
				case EntryCaptionTypeStyle.EntryCaptionErrorStyle:
					return EntryCaptionTypeStyles.EntryCaptionErrorStyle;
				case EntryCaptionTypeStyle.EntryCaptionNegativeStyle:
					return EntryCaptionTypeStyles.EntryCaptionNegativeStyle;
				case EntryCaptionTypeStyle.EntryCaptionStyle:
					return EntryCaptionTypeStyles.EntryCaptionStyle;
				default: return EntryCaptionTypeStyles.EntryCaptionStyle;
			}
		}

		/// <summary>
		/// Three caption container styles. Unknown values get the plain caption view style, which
		/// pairs with the plain caption style returned by GetEntryCaptionTypeStyle's fallback.
		/// </summary>
		public static Style GetEntryCaptionTypeViewStyle(EntryCaptionTypeViewStyle style)
		{
			switch (style)
			{
				case EntryCaptionTypeViewStyle.EntryCaptionViewStyle:
					return EntryCaptionTypeViewStyles.EntryCaptionViewStyle;
				case EntryCaptionTypeViewStyle.EntryCaptionNegativeViewStyle:
					return EntryCaptionTypeViewStyles.EntryCaptionNegativeViewStyle;
				case EntryCaptionTypeViewStyle.EntryCaptionFieldViewViewStyle:
					return EntryCaptionTypeViewStyles.EntryCaptionFieldViewViewStyle;
				default: return EntryCaptionTypeViewStyles.EntryCaptionViewStyle;
			}
		}

		/// <summary>
		/// Thirteen cases mix editor, entry, password and chat variants in one enum. The caller
		/// must apply the result to a control whose type fits the style's TargetType, because
		/// Xamarin.Forms throws when a Style is set on an element it does not target. Unknown
		/// values get FieldEntryStyle.
		/// </summary>
		public static Style GetEntryFieldTypeStyles(EntryFieldTypeStyle style)
		{
			switch (style)
			{
				case EntryFieldTypeStyle.FieldEditorErrorStyle:
					return EntryFieldTypeStyles.FieldEditorErrorStyle;
				case EntryFieldTypeStyle.FieldEditorNegativeStyle:
					return EntryFieldTypeStyles.FieldEditorNegativeStyle;
				case EntryFieldTypeStyle.FieldEditorStyle:
					return EntryFieldTypeStyles.FieldEditorStyle;
				case EntryFieldTypeStyle.FieldEntryErrorStyle:
					return EntryFieldTypeStyles.FieldEntryErrorStyle;
				case EntryFieldTypeStyle.FieldEntryWithUnitsErrorStyle:
					return EntryFieldTypeStyles.FieldEntryWithUnitsErrorStyle;
				case EntryFieldTypeStyle.FieldEntryNegativeStyle:
					return EntryFieldTypeStyles.FieldEntryNegativeStyle;
				case EntryFieldTypeStyle.FieldEntrySearchStyle:
					return EntryFieldTypeStyles.FieldEntrySearchStyle;
				case EntryFieldTypeStyle.FieldEntryStyle:
					return EntryFieldTypeStyles.FieldEntryStyle;
				case EntryFieldTypeStyle.FieldEntryWithUnitsStyle:
					return EntryFieldTypeStyles.FieldEntryWithUnitsStyle;
				case EntryFieldTypeStyle.PasswordEntryErrorStyle:
					return EntryFieldTypeStyles.PasswordEntryErrorStyle;
				case EntryFieldTypeStyle.PasswordEntryStyle:
					return EntryFieldTypeStyles.PasswordEntryStyle;
				case EntryFieldTypeStyle.PasswordEntryNegativeStyle:
					return EntryFieldTypeStyles.PasswordEntryNegativeStyle;
				case EntryFieldTypeStyle.ChatEntryStyle:
					return EntryFieldTypeStyles.ChatEntryStyle;
				default: return EntryFieldTypeStyles.FieldEntryStyle;
			}
		}

		/// <summary>
		/// Four entry container styles: normal, negative, search and password. No case here names
		/// an error variant, so any such value falls to FieldEntryViewStyle, as would any unknown
		/// value.
		/// </summary>
		public static Style GetEntryFieldTypeViewStyles(EntryFieldTypeViewStyle style)
		{
			switch (style)
			{
				case EntryFieldTypeViewStyle.FieldEntryNegativeViewStyle:
					return EntryFieldTypeViewStyles.FieldEntryNegativeViewStyle;
				case EntryFieldTypeViewStyle.FieldEntryViewStyle:
					return EntryFieldTypeViewStyles.FieldEntryViewStyle;
				case EntryFieldTypeViewStyle.FieldSearchEntryViewStyle:
					return EntryFieldTypeViewStyles.FieldSearchEntryViewStyle;
				case EntryFieldTypeViewStyle.PasswordEntryViewStyle:
					return EntryFieldTypeViewStyles.PasswordEntryViewStyle;
				default: return EntryFieldTypeViewStyles.FieldEntryViewStyle;
			}
		}
	}

}
