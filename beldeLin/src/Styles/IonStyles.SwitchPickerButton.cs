/*
 * Builds shared Xamarin.Forms Style objects and groups them by role into nested static classes of
 * the partial IonStyles class: switch captions, pickers, home page button labels, buttons and
 * padded ContentView wrappers. Each Style is created once by a static field initializer as a
 * target type plus a list of Setters. Colours come from IonColors. Sizes and font families that
 * vary by platform are chosen by Device.OnPlatform, so that choice is fixed when the fields
 * initialize. A view uses one of these by assigning the field to its Style property, and the same
 * instance is then shared by every view that takes it. Some classes also hold members of the
 * singular-named SwitchLabelTypeStyle, PickerFieldTypeStyle and PickerFieldTypeViewStyle types
 * next to the Style objects.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    public static partial class IonStyles
    {
        /// <summary>
        /// The picker container kind of an assessment form cell.
        /// </summary>
        public static class PickerFieldTypeViewStyles
        {
            /// <summary>
            /// Holds a member of the singular-named PickerFieldTypeViewStyle type, not a Style
            /// built in this file, so what it carries is decided by that type; it is the only
            /// member of this class.
            /// </summary>
            public static PickerFieldTypeViewStyle PickerFieldStyle = PickerFieldTypeViewStyle.PickerFieldViewStyle;
        }

        /// <summary>
        /// Groups six Label styles for switch captions: on, off and error colours, each at font
        /// size 16 and again in a Small variant at 12. Background, centred vertical placement, the
        /// 10-unit left margin and the font family are the same in all six, so a change to one of
        /// these shared setters must be repeated in each style to keep them matching.
        /// </summary>
        public static class SwitchLabelTypeStyles
        {
            /// <summary>
            /// The on, off and error label kinds of a switch in an assessment form cell.
            /// </summary>
            public static SwitchLabelTypeStyle CellLabelledSwitchStyle = SwitchLabelTypeStyle.SwitchOnLabelStyle;
            /// <summary>
            /// Like the field above, this holds a member of the singular-named SwitchLabelTypeStyle
            /// type rather than one of the Style objects below; the member named
            /// SwitchOffLabelStyle is stored under the name SwitchStyle, so the field name and the
            /// member name do not line up.
            /// </summary>
            public static SwitchLabelTypeStyle SwitchStyle = SwitchLabelTypeStyle.SwitchOffLabelStyle;
            /// <summary>
            /// Stores the SwitchErrorLabelStyle member of SwitchLabelTypeStyle under the name
            /// SwitchViewStyle, completing the on, off and error trio held by these three fields.
            /// </summary>
            public static SwitchLabelTypeStyle SwitchViewStyle = SwitchLabelTypeStyle.SwitchErrorLabelStyle;

            /// <summary>
            /// Full-size caption for the on state; being Label-targeted, it can only be assigned to
            /// a Label or a type derived from Label. The static fields here initialize in textual
            /// order, but none of these Styles reads another, so reordering them changes nothing.
            /// </summary>
            public static Style SwitchOnLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Text colour is the only setter that tells the on, off and error captions
                        // apart; the rest place the label: EntryBackgroundColor behind it, centred
                        // vertically, and Thickness(10,0,0,0), read as left, top, right, bottom,
                        // which gives 10 units on the left only. Device.OnPlatform takes the iOS,
                        // Android and Windows Phone values in that order, so iOS gets a font name,
                        // Android an .otf file name, and the third platform null, which leaves its
                        // default font.
                        Property = Label.TextColorProperty,
                        Value    = IonColors.SwitchOnLabelColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = 16
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Same as SwitchOnLabelStyle except that FontSize is 12 instead of 16, so the small
            /// caption is three quarters the size of the full one; margin, background and font
            /// family are the same, so both keep the same 10-unit left inset.
            /// </summary>
            public static Style SwitchOnSmallLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Same on colour as the full-size style; nothing ties the two setters
                        // together, so a change to one has to be made in the other by hand.
                        Property = Label.TextColorProperty,
                        Value    = IonColors.SwitchOnLabelColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = 12
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Small off-state caption: SwitchOffLabelColor text at size 12, with the other setters
            /// equal to those of the remaining switch label styles.
            /// </summary>
            public static Style SwitchOffSmallLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Only this colour and the size of 12 set it apart from
                        // SwitchOnSmallLabelStyle.
                        Property = Label.TextColorProperty,
                        Value    = IonColors.SwitchOffLabelColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = 12
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Small error-state caption at size 12, coloured with SwitchErrorLabelColor.
            /// </summary>
            public static Style SwitchErrorSmallLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Shares this colour with SwitchErrorLabelStyle below; the two differ only
                        // in font size, 12 here against 16 there.
                        Property = Label.TextColorProperty,
                        Value    = IonColors.SwitchErrorLabelColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = 12
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Full-size error caption: size 16 with SwitchErrorLabelColor text.
            /// </summary>
            public static Style SwitchErrorLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Error colour first; the five setters after it are the same as in every
                        // other switch caption style.
                        Property = Label.TextColorProperty,
                        Value    = IonColors.SwitchErrorLabelColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = 16
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Full-size off caption. Together with SwitchOnLabelStyle and SwitchErrorLabelStyle it
            /// forms the size-16 set whose names match the members held by the three fields at the
            /// top of this class.
            /// </summary>
            public static Style SwitchOffLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // SwitchOffLabelColor is shared with SwitchOffSmallLabelStyle; the size,
                        // 16 here, is the other setter in which they differ.
                        Property = Label.TextColorProperty,
                        Value    = IonColors.SwitchOffLabelColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = 16
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };
        }

        /// <summary>
        /// Two Picker-targeted styles, plus two fields that hold members of the singular-named
        /// PickerFieldTypeStyle type instead of Style objects.
        /// </summary>
        public static class PickerFieldTypeStyles
        {
            /// <summary>
            /// The normal and error picker kinds of an assessment form cell.
            /// </summary>
            public static PickerFieldTypeStyle CellPickerStyle = PickerFieldTypeStyle.PickerFieldStyle;
            /// <summary>
            /// Stores the PickerFieldErrorStyle member of PickerFieldTypeStyle under the name
            /// CellPickerButtonStyle, while the field above stores PickerFieldStyle as
            /// CellPickerStyle.
            /// </summary>
            public static PickerFieldTypeStyle CellPickerButtonStyle = PickerFieldTypeStyle.PickerFieldErrorStyle;

            /// <summary>
            /// Normal picker look: the same EntryBackgroundColor background and 10-unit left margin
            /// as the switch captions, plus a fixed height request, a size-16 font and the
            /// per-platform font family.
            /// </summary>
            public static Style PickerFieldStyle = new Style(typeof(Picker))
            {
                Setters =
                {
                    new Setter
                    {
                        // Device.OnPlatform(40, 40, 40) returns 40 for iOS, Android and Windows
                        // Phone alike, so HeightRequest is 40 on each; it is only a request, so
                        // the parent layout may still size the picker differently.
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.HeightRequestProperty,
                        Value     = Device.OnPlatform(40, 40, 40)
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    },
                    new Setter
                    {
                        Property = Picker.FontSizeProperty,
                        Value    = 16
                    },
                    new Setter
                    {
                        Property = Picker.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Error picker look: its four setters equal the first four of PickerFieldStyle, and it
            /// has no font size or font family setters, so a picker using it keeps its own values
            /// for those two.
            /// </summary>
            public static Style PickerFieldErrorStyle = new Style(typeof(Picker))
            {
                Setters =
                {
                    new Setter
                    {
                        // Background, height 40 on every platform, vertical centring and the
                        // (10,0,0,0) margin, in the same order as the normal picker style.
                        Property  = VisualElement.BackgroundColorProperty,
                        Value     = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property  = VisualElement.HeightRequestProperty,
                        Value     = Device.OnPlatform(40, 40, 40)
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value    = new Thickness(10,0,0,0)
                    }
                }
            };
        }

        /// <summary>
        /// Italic, centred Label styles for the small info line of home page buttons, one dark and
        /// one light, differing in text colour and per-platform size.
        /// </summary>
        public static class HomePageButtonInfoLabelTypeStyles
        {
            /// <summary>
            /// Dark variant; the transparent background lets whatever lies behind the label show
            /// through.
            /// </summary>
            public static Style HomePageButtonDarkInfoLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // HorizontalOptions Center places the label in the middle of the space its
                        // parent gives it, and HorizontalTextAlignment Center centres each line
                        // inside the label, so wrapped text stays centred too.
                        // Label.HorizontalOptionsProperty is the property inherited from View.
                        // Font size is 13 on iOS, 12 on Android and 13 on Windows Phone.
                        Property = Label.HorizontalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value    = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value    = IonColors.HomePageButtonDarkInfoLabelColor
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value    = FontAttributes.Italic
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = Device.OnPlatform(13, 12, 13)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value    = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Light variant, one or two steps smaller than the dark one depending on the platform.
            /// </summary>
            public static Style HomePageButtonLightInfoLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Sizes are 12, 10 and 12 against the dark style's 13, 12 and 13, so on
                        // Android the light info text is 10 and the dark 12, a gap of two, where
                        // iOS has a gap of one.
                        Property = Label.HorizontalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value    = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value    = IonColors.HomePageButtonLightInfoLabelColor
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value    = FontAttributes.Italic
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = Device.OnPlatform(12, 10, 12)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value    = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };
         }

        /// <summary>
        /// Home page button titles, light and dark, upright and without bold, in the medium-weight
        /// font; both use size 18 on iOS and Windows Phone and 14 on Android.
        /// </summary>
        public static class HomePageButtonLabelTypeStyles
        {
            /// <summary>
            /// Light title; only its colour, HomePageButtonLightLabelColor, sets it apart from the
            /// dark title below.
            /// </summary>
            public static Style HomePageButtonLightLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // FontAttributes.None sets plain text with no bold or italic. The font
                        // family uses the medium-weight values: an iOS font name first, an Android
                        // .otf file second and null for the third platform.
                        Property = Label.HorizontalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value    = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value    = IonColors.HomePageButtonLightLabelColor
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value    = FontAttributes.None
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = Device.OnPlatform(18, 14, 18)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value    = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null)
                    }
                }
            };

            /// <summary>
            /// Dark title, the same as the light one except for HomePageButtonDarkLabelColor.
            /// </summary>
            public static Style HomePageButtonDarkLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Font size 18, 14, 18 by platform, so on Android the title is 14, four
                        // smaller than on iOS.
                        Property = Label.HorizontalOptionsProperty,
                        Value    = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value    = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value    = IonColors.HomePageButtonDarkLabelColor
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value    = FontAttributes.None
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value    = Device.OnPlatform(18, 14, 18)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value    = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value    = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null)
                    }
                }
            };
        }

        /// <summary>
        /// Styles for buttons and tappable elements: text links, a framed image container, and
        /// filled buttons in normal, paired and disabled looks. The target types differ between
        /// Button, Label and Frame, so each Style fits only elements of its own target type.
        /// </summary>
        public static class ButtonTypeStyles
        {
            /// <summary>
            /// Text link drawn as a Button: transparent background and TextLinkNormalColor text, so
            /// only the text shows.
            /// </summary>
            public static Style TextLinkCommandStyle = new Style(typeof(Button))
            {
                Setters = 
                {
                    new Setter {
                        // Upright text; the font size is 14 on iOS and Windows Phone and 10 on
                        // Android, with the regular-weight font values.
                        Property = Button.FontAttributesProperty,
                        Value = FontAttributes.None
                    },
                    new Setter {
                        Property = Button.TextColorProperty,
                        Value = IonColors.TextLinkNormalColor
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter {
                        Property = Button.FontSizeProperty,
                        Value = Device.OnPlatform(14,10,14)
                    },
                    new Setter {
                        Property = Button.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Light text link: italic, TextLinkNormalLightColor, and a per-platform size order
            /// that runs the other way from TextLinkCommandStyle.
            /// </summary>
            public static Style TextLinkCommandLightStyle = new Style(typeof(Button))
            {
                Setters = 
                {
                    new Setter {
                        // Device.OnPlatform(12, 14, 12) makes Android the largest here, 14 against
                        // 12 on iOS, while TextLinkCommandStyle gives Android 10 against 14 on
                        // iOS.
                        Property = Button.FontAttributesProperty,
                        Value = FontAttributes.Italic
                    },
                    new Setter {
                        Property = Button.TextColorProperty,
                        Value = IonColors.TextLinkNormalLightColor
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter {
                        Property = Button.FontSizeProperty,
                        Value = Device.OnPlatform(12,14,12)
                    },
                    new Setter {
                        Property = Button.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Same colour, size and font as TextLinkCommandStyle but for a Label, which has no
            /// click event of its own, so any tap handling is attached outside this style.
            /// </summary>
            public static Style TextCommandStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // Centred both ways: CenterAndExpand lets the label take spare width in a
                        // StackLayout and sit in its middle, and the text alignment centres the
                        // lines within it. A 10-unit margin surrounds all four sides, and the
                        // sizes 14, 10, 14 match TextLinkCommandStyle.
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.None
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.TextLinkNormalColor
                    },
                    new Setter
                    {
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new Thickness(10, 10,10,10)
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.OnPlatform(14,10,14)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Frame set up as a bare container for an image button, with no background, padding,
            /// margin or shadow, so only its content shows.
            /// </summary>
            public static Style FramedImageButtonStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter
                    {
                        // Zero padding lets the content reach the frame's edges, HasShadow false
                        // turns off the frame's shadow, and FillAndExpand stretches the frame
                        // across the available width and, in a StackLayout, claims spare space.
                        Property = VisualElement.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Frame.PaddingProperty,
                        Value = new Thickness(0,0,0,0)
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new Thickness(0,0,0,0)
                    },
                    new Setter
                    {
                        Property = Frame.HasShadowProperty,
                        Value = false
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    }
                }
            };

            /// <summary>
            /// Filled button with CenterAndExpand width, so it keeps its natural width and is
            /// centred in its share of the row, unlike ColoredButtonStyle, which fills the width.
            /// It has no BorderRadius setter, so the button keeps its default corners.
            /// </summary>
            public static Style ColoredButtonPairStyle = new Style(typeof(Button))
            {
                Setters = 
                {
                    new Setter
                    {
                        // HeightRequest is 55 on all three platforms, against 55, 60, 55 in
                        // ColoredButtonStyle. View.BackgroundColorProperty and
                        // View.HeightRequestProperty are the same inherited properties that the
                        // other button styles name through Button.
                        Property = Button.TextColorProperty,
                        Value = IonColors.ButtonTextNormalColor
                    },
                    new Setter
                    {
                        Property = View.BackgroundColorProperty,
                        Value = IonColors.ButtonBackGroundNormalColor
                    },
                    new Setter
                    {
                        Property = Button.BorderWidthProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = View.HeightRequestProperty,
                        Value = Device.OnPlatform(55,55,55)
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = Device.OnPlatform(18,16,18)
                    },
                    new Setter
                    {
                        Property = Button.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Medium","GestaMedium.otf", null)
                    }
                }
            };

            /// <summary>
            /// Disabled look: fixed white text on gray instead of IonColors values, with border,
            /// corners, height, placement and font equal to ColoredButtonStyle, so swapping between
            /// the two changes only the colours.
            /// </summary>
            public static Style DisabledButtonStyle = new Style(typeof(Button))
            {
                Setters = 
                {
                    new Setter
                    {
                        // No setter touches IsEnabled, so this Style changes appearance only and
                        // stopping input is a separate step.
                        Property = Button.TextColorProperty,
                        Value = Color.White
                    },
                    new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = Color.Gray
                    },
                    new Setter
                    {
                        Property = Button.BorderWidthProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Button.BorderRadiusProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Button.HeightRequestProperty,
                        Value = Device.OnPlatform(55,60,55)
                    },
                    new Setter
                    {
                        Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Button.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = Device.OnPlatform(18,16,18)
                    },
                    new Setter
                    {
                        Property = Button.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Medium","GestaMedium.otf", null)
                    }
                }
            };

            /// <summary>
            /// Main filled button: IonColors text and background, no border, square corners from
            /// BorderRadius 0, and full width through FillAndExpand.
            /// </summary>
            public static Style ColoredButtonStyle = new Style(typeof(Button))
            {
                Setters = 
                {
                    new Setter
                    {
                        // Height is 55 on iOS and Windows Phone and 60 on Android, while font size
                        // is 18 on iOS and 16 on Android, so Android gets a taller button with
                        // smaller text.
                        Property = Button.TextColorProperty,
                        Value = IonColors.ButtonTextNormalColor
                    },
                    new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = IonColors.ButtonBackGroundNormalColor
                    },
                    new Setter
                    {
                        Property = Button.BorderWidthProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Button.BorderRadiusProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Button.HeightRequestProperty,
                        Value = Device.OnPlatform(55,60,55)
                    },
                    new Setter
                    {
                        Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Button.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = Device.OnPlatform(18,16,18)
                    },
                    new Setter
                    {
                        Property = Button.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Medium","GestaMedium.otf", null)
                    }
                }
            };
        }

        /// <summary>
        /// ContentView wrappers that pad and place content by role: title, header, annotation,
        /// version and info. All stretch horizontally and centre vertically; they differ in
        /// padding, and InfoViewStyle also sets a transparent background.
        /// </summary>
        public static class LabelTypeViewStyles
        {
            /// <summary>
            /// Padding is set through Layout.PaddingProperty, which ContentView inherits from
            /// Layout, so the wrapped content sits inside it.
            /// </summary>
            public static Style TitleViewStyle = new Style(typeof(ContentView))
            {
                Setters = 
                {
                    new Setter {
                        // Thickness(20,20,20,7) is left, top, right, bottom: 20 on three sides and
                        // only 7 below, keeping the title close to whatever follows it.
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(20,20,20,7)
                    },
					new Setter
					{
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
					new Setter
					{
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            /// <summary>
            /// Header wrapper with the same three setters and values as TitleViewStyle; they are
            /// separate objects, so changing one leaves the other as it is.
            /// </summary>
            public static Style HeaderViewStyle = new Style(typeof(ContentView))
            {
                Setters = 
                {
                    new Setter {
                        // The same 20, 20, 20, 7 padding as the title wrapper.
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(20,20,20,7)
                    },
					new Setter
					{
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
					new Setter
					{
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            /// <summary>
            /// Annotation wrapper with less space above than the title and header wrappers and none
            /// below.
            /// </summary>
            public static Style AnnotationViewStyle = new Style(typeof(ContentView))
            {
                Setters = 
                {
                    new Setter {
                        // Thickness(20,10,20,0): 20 at the sides as in the title, 10 on top and 0
                        // at the bottom.
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(20,10,20,0)
                    },
					new Setter
					{
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
					new Setter
					{
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            /// <summary>
            /// Version wrapper, inset further from the sides than any other wrapper in this class.
            /// </summary>
            public static Style VersionViewStyle = new Style(typeof(ContentView))
            {
                Setters = 
                {
                    new Setter {
                        // Thickness(30,4,30,0): 30 on each side against 20 in the title, 4 on top
                        // and 0 below.
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(30,4,30,0)
                    },
					new Setter
					{
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
					new Setter
					{
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };

            /// <summary>
            /// Info wrapper, the only one here with a background setter, and the one with the
            /// smallest padding, equal above and below.
            /// </summary>
            public static Style InfoViewStyle = new Style(typeof(ContentView))
            {
                Setters = 
                {
                    new Setter {
                        // Thickness(10,5,10,5) gives 10 at each side and 5 above and below, so the
                        // wrapper adds 20 to the content's width and 10 to its height.
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(10,5,10,5)
                    },
					new Setter
					{
                        Property = View.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
					new Setter
					{
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
					new Setter
					{
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    }
                }
            };
        }
        
        
    }

}
