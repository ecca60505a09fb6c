/*
 * Builds shared Xamarin.Forms Style objects for Entry and Editor controls in normal, error,
 * negative, units, search, chat and password variants. It also holds four EntryFieldTypeStyle
 * values that name the normal and error entry and editor kinds of a form cell. Each Style is built
 * once by a static field initializer, so the IonColors values and Device.OnPlatform choices are
 * read at that moment, and every later read returns that same Style instance. Device.OnPlatform
 * takes its first argument on iOS, its second on Android and its third on Windows Phone; the null
 * third font family leaves that platform's default font. A screen uses a style by assigning it to
 * a control's Style property, and changes a control to another variant by assigning a different
 * one. The fields are public and not readonly, so any code that replaces one changes what all
 * later readers get.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    /// <summary>
    /// Ion styles.
    /// This class is being used to apply a style to forms.
    /// These should be set to reflect iOn colors and colors schemes.
    /// See the resource dictionary for how to apply a style.
    /// </summary>
    public static partial class IonStyles
    {
        /// <summary>
        /// The styles are static fields of this nested static class, so callers reach them as
        /// IonStyles.EntryFieldTypeStyles.Name. The variants share one setter pattern and differ in
        /// only a few values. Error versions swap the text and placeholder colors for the error
        /// colors. The error and negative versions use a fixed Thickness(10,0,0,0) margin, while
        /// the normal field, units and chat entries add a top margin of 10 on Android only. Unit
        /// entries align text to the end and request a height of 50 instead of 40. Password entries
        /// are transparent, 200 wide and centered, at size 18, except the error one at 16. Editor
        /// styles set no placeholder color.
        /// </summary>
        public static class EntryFieldTypeStyles 
        {
            /// <summary>
            /// The normal and error entry and editor kinds of an assessment form cell.
            /// </summary>
            public static EntryFieldTypeStyle CellFieldStyle = EntryFieldTypeStyle.FieldEntryStyle;
            /// <summary>
            /// FieldStyle holds EntryFieldTypeStyle.FieldEntryErrorStyle, the error member rather
            /// than the plain entry one. Each right-hand side in these four lines names a member of
            /// the EntryFieldTypeStyle type, not the Style field of the same name further down, so
            /// replacing those Style objects does not change these values.
            /// </summary>
            public static EntryFieldTypeStyle FieldStyle = EntryFieldTypeStyle.FieldEntryErrorStyle;
            /// <summary>
            /// CellEditorStyle takes EntryFieldTypeStyle.FieldEditorStyle, so it pairs with
            /// CellFieldStyle as the normal editor kind beside the normal entry kind of a form
            /// cell.
            /// </summary>
            public static EntryFieldTypeStyle CellEditorStyle = EntryFieldTypeStyle.FieldEditorStyle;
            /// <summary>
            /// FieldMultiEntryStyle takes EntryFieldTypeStyle.FieldEditorErrorStyle, so together
            /// with FieldStyle it gives the error counterparts of the two normal cell kinds above:
            /// editor here, entry there.
            /// </summary>
            public static EntryFieldTypeStyle FieldMultiEntryStyle = EntryFieldTypeStyle.FieldEditorErrorStyle;

            #region Entry Final
            /// <summary>
            /// The let field entry search style.
            /// BackgroundColor is 'Transparent'.
            /// </summary>
            public static Style FieldEntrySearchStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.TextColorProperty,          Value = IonColors.EntrySearchColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,   Value = IonColors.EntryPlaceHolderColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Start},
                    new Setter{Property = Entry.VerticalOptionsProperty,        Value = LayoutOptions.CenterAndExpand},
                    new Setter{Property = Entry.MarginProperty,                 Value = new Thickness(0,0,0,0)},
                    
                    new Setter{Property = Entry.FontSizeProperty,       Value =  Device.OnPlatform(16,16,16)},
                    new Setter{Property = Entry.FontFamilyProperty,     Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };
            /// <summary>
            /// The chat entry style.
            /// </summary>
            public static Style ChatEntryStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.FontSizeProperty,Value = 16},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},

                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.EntryColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.EntryPlaceHolderColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty,Value=IonColors.EntryBackgroundColor},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Center},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(40,40,40)},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.MarginProperty,Value = new Thickness(10,Device.OnPlatform(0,10,0),0,0)},
                },
            };

            /// <summary>
            /// The field entry style.
            /// </summary>
            public static Style FieldEntryStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.FontSizeProperty,Value = 16},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},

                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.EntryColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.EntryPlaceHolderColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty,Value=IonColors.EntryBackgroundColor},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Start},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(40,40,40)},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.MarginProperty,Value = new Thickness(10,Device.OnPlatform(0,10,0),0,0)},
                },
            };

            /// <summary>
            /// The field entry with units.
            /// 'FieldEntryWithUnitsStyle' style should be applied to entries that can use units and 'FieldEntryWithUnitsErrorStyle' is the error version.
            /// </summary>
            public static Style FieldEntryWithUnitsStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.FontSizeProperty,Value = 16},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},

                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.EntryColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.EntryPlaceHolderColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty,Value=IonColors.EntryBackgroundColor},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.End},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(50,50,50)},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.MarginProperty,Value = new Thickness(10,Device.OnPlatform(0,10,0),0,0)},
                },
            };

            /// <summary>
            /// The field entry with units error style.
            /// 'FieldEntryWithUnitsStyle' style should be applied to entries that can use units and 'FieldEntryWithUnitsErrorStyle' is the error version.
            /// </summary>
            public static Style FieldEntryWithUnitsErrorStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.FontSizeProperty,Value = 16},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},

                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.EntryErrorColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.EntryPlaceHolderErrorColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty,Value=IonColors.EntryBackgroundColor},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.End},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(50,50,50)},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.MarginProperty,Value = new Thickness(10,0,0,0)},
                },
            };

            /// <summary>
            /// The field entry negative style.
            /// </summary>
            public static Style FieldEntryNegativeStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.EntryNegativeColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.EntryPlaceHolderNegativeColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty,Value = IonColors.EntryBackgroundNegativeColor},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Start},              
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(40,40,40)},   
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},                   
                    new Setter{Property = Entry.MarginProperty,Value = new Thickness(10,0,0,0)},

                    new Setter{Property = Entry.FontSizeProperty,Value =  Device.OnPlatform(16,16,16)},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };

            /// <summary>
            /// The field entry error style.
            /// </summary>
            public static Style FieldEntryErrorStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.EntryErrorColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.EntryPlaceHolderErrorColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Start},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(40,40,40)},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.MarginProperty,Value = new Thickness(10,0,0,0)},
                    new Setter{Property = Entry.FontSizeProperty,Value =  Device.OnPlatform(16,16,16)},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };
            #endregion

            #region Editor Final
            /// <summary>
            /// The field editor style.
            /// </summary>
            public static Style FieldEditorStyle = new Style(typeof(Editor))
            {
                Setters =
                {
                    new Setter{Property = Editor.TextColorProperty,Value = IonColors.EntryColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty,Value=IonColors.EntryBackgroundColor},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(40,40,40)},
                    new Setter{Property = Editor.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Editor.MarginProperty,Value = new Thickness(10,0,0,0)},

                    new Setter{Property = Editor.FontSizeProperty,Value =  Device.OnPlatform(16,16,16)},
                    new Setter{Property = Editor.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };

            /// <summary>
            /// The field editor error style.
            /// </summary>
            public static Style FieldEditorErrorStyle = new Style(typeof(Editor))
            {
                Setters =
                {
                    new Setter{Property = Editor.TextColorProperty,Value = IonColors.EntryErrorColor},             
                    new Setter{Property = VisualElement.BackgroundColorProperty,Value=IonColors.EntryBackgroundColor},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(40,40,40)},
                    new Setter{Property = Editor.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Editor.MarginProperty,Value = new Thickness(10,0,0,0)},

                    new Setter{Property = Editor.FontSizeProperty,Value =  Device.OnPlatform(16,16,16)},
                    new Setter{Property = Editor.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };

            /// <summary>
            /// The field editor negative style.
            /// </summary>
            public static Style FieldEditorNegativeStyle = new Style(typeof(Editor))
            {
                Setters =
                {
                    new Setter{Property = Editor.TextColorProperty,Value = IonColors.EntryNegativeColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty, Value = IonColors.EntryBackgroundNegativeColor},
                    new Setter{Property = VisualElement.HeightRequestProperty,Value = Device.OnPlatform(40,40,40)},
                    new Setter{Property = Editor.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Editor.MarginProperty,Value = new Thickness(10,0,0,0)},

                    new Setter{Property = Editor.FontSizeProperty,Value =  Device.OnPlatform(16,16,16)},
                    new Setter{Property = Editor.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };
            #endregion

            #region Password Entry Final
            /// <summary>
            /// The password entry style.
            /// </summary>
            public static Style PasswordEntryStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.PasswordColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.PasswordPlaceHolderColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter{Property = VisualElement.WidthRequestProperty, Value=200},
                    new Setter{Property = Entry.HorizontalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Center},

                    new Setter{Property = Entry.FontSizeProperty,Value =  Device.OnPlatform(18,18,18)},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };

            /// <summary>
            /// The password entry negative style.
            /// </summary>
            public static Style PasswordEntryNegativeStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.PasswordNegativeColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.PasswordPlaceHolderNegativeColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter{Property = VisualElement.WidthRequestProperty, Value=200},
                    new Setter{Property = Entry.HorizontalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Center},

                    new Setter{Property = Entry.FontSizeProperty,Value =  Device.OnPlatform(18,18,18)},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };

            /// <summary>
            /// The password entry error style.
            /// </summary>
            public static Style PasswordEntryErrorStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter{Property = Entry.TextColorProperty,Value = IonColors.PasswordErrorColor},
                    new Setter{Property = Entry.PlaceholderColorProperty,Value = IonColors.PasswordPlaceHolderErrorColor},
                    new Setter{Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter{Property = VisualElement.WidthRequestProperty, Value=200},
                    new Setter{Property = Entry.HorizontalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.VerticalOptionsProperty,Value = LayoutOptions.Center},
                    new Setter{Property = Entry.HorizontalTextAlignmentProperty,Value = TextAlignment.Center},

                    new Setter{Property = Entry.FontSizeProperty,Value =  Device.OnPlatform(16,16,16)},
                    new Setter{Property = Entry.FontFamilyProperty,Value =  Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)},
                },
            };
            #endregion
        }
    }
}
