/*
 * Builds a fixed set of Xamarin.Forms Style objects once, in the static constructor, and stores
 * each in a static member of IonStyles so views can assign them to their Style property. Each
 * style pairs a target type (Label, StackLayout, ContentView, Button, Switch, Frame or BoxView)
 * with setters for text size, colour, font, alignment, spacing, padding and margin. Colours come
 * from IonColors and fonts are chosen per platform through Device.OnPlatform, so both are fixed at
 * the moment the constructor runs. ContentFrameStyle reads ContentFramePadding; no other
 * assignment here reads a value set by another, so they can be reordered freely.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    public static partial class IonStyles
    {
        /// <summary>
        /// The runtime runs this static constructor once, before the first access to any static
        /// member of IonStyles from any part of the partial class, so every style below exists by
        /// the time a caller reads one. If a line here throws, the type fails to initialise and
        /// every later access to IonStyles throws TypeInitializationException. Each setter value,
        /// including the IonColors and Device.OnPlatform results, is evaluated once here, so a
        /// style keeps the value it saw at this moment.
        /// </summary>
        static IonStyles() 
        {

            // Each Style built here is one shared instance: every element that assigns it gets the
            // same setters, and a value set directly on an element still wins over the matching
            // setter. This one sets 20-point Gesta-Regular text in EntryColor on a transparent
            // background, the largest fixed label size in the file.
            PopupCommandLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // The font-family setter passes three values to Device.OnPlatform: the
                         // first is used on iOS, the second on Android, the third on Windows
                         // Phone. iOS takes the font by name ("Gesta-Regular"), Android by its
                         // asset file name ("GestaRegular.otf"), and null leaves the platform's
                         // default font.
                         Property = Label.FontSizeProperty,
                         Value = 20
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };

            // Same colour, background and font as PopupCommandLabelStyle, but 16-point.
            // CommandLabelErrorStyle below differs from this one only in text colour, so switching
            // an element between the two changes its colour without changing size or font.
            CommandLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // 16 is shared by CommandLabelStyle, CommandLabelErrorStyle,
                         // PrintableFormLabelBigStyle and labelHeadingStyle, and
                         // ImageScrollerTextStyle reaches the same value through
                         // Device.OnPlatform(16,16,16).
                         Property = Label.FontSizeProperty,
                         Value = 16
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };

            // 14-point bold text in EntryColor on a transparent background. Unlike most label
            // styles here it has no FontFamily setter, so the label keeps whatever font family it
            // gets from elsewhere.
            CellLabelBigStyleBold = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // 14 matches CellLabelBigStyle; the two differ only in weight (Bold here,
                         // None there) and in that one having a Gesta-Medium font family.
                         Property = Label.FontSizeProperty,
                         Value = 14
                     },

                    new Setter
                     {
                         Property = Label.FontAttributesProperty,
                         Value = FontAttributes.Bold
                     },
                    
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                }
            };

            // 13-point text in EntryColor; its weight setter is FontAttributes.None, so text
            // renders at normal weight whatever the name says. Like CellLabelBigStyleBold it sets
            // no font family.
            CellLabelMediumStyleBold = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // 13 matches AssessmentCellLabelMediumStyleBold, which differs by adding
                         // bold weight and a different text colour.
                         Property = Label.FontSizeProperty,
                         Value = 13
                     },

                    new Setter
                     {
                         Property = Label.FontAttributesProperty,
                         Value = FontAttributes.None
                     },

                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                }
            };


            // 13-point bold text whose text colour is IonColors.OutcomesThemeBackgroundColor, a
            // colour taken from IonColors by that name but applied here to the text, not the
            // background. No font family setter.
            AssessmentCellLabelMediumStyleBold = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = 13
                     },

                    new Setter
                     {
                         Property = Label.FontAttributesProperty,
                         Value = FontAttributes.Bold
                     },

                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.OutcomesThemeBackgroundColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                }
            };


            // 12-point companion to CommandLabelStyle with the same colour, background and
            // Gesta-Regular font; CommandSubLabelErrorStyle mirrors it with only the colour
            // changed.
            CommandSubLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // 12 is also used by CommandSubLabelErrorStyle and CellLabelMediumStyle,
                         // and by MenuSectionLabelStyle on iOS and Windows Phone.
                         Property = Label.FontSizeProperty,
                         Value = 12
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };

            // Error variant of CommandLabelStyle: same size, background and font, with
            // IonColors.EntryErrorColor as the text colour. When an element's Style is swapped
            // from CommandLabelStyle to this one, the colour is the only visible change.
            CommandLabelErrorStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // Kept at 16 to match CommandLabelStyle, so swapping to the error style
                         // does not resize or reflow the text.
                         Property = Label.FontSizeProperty,
                         Value = 16
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryErrorColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };


            // Error variant of CommandSubLabelStyle: 12-point Gesta-Regular on a transparent
            // background, text in EntryErrorColor.
            CommandSubLabelErrorStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // Kept at 12 to match CommandSubLabelStyle for the same reason as the 16
                         // in CommandLabelErrorStyle.
                         Property = Label.FontSizeProperty,
                         Value = 12
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryErrorColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };


            // Carries the same four setters and values as CommandLabelStyle (16-point, EntryColor,
            // transparent, Gesta-Regular) but is a separate Style instance, so editing one's
            // setters would not alter the other.
            PrintableFormLabelBigStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = 16
                     },

                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };

            // Right-aligned 14-point Gesta-Medium label in EntryColor. Two setters work together:
            // HorizontalOptions End places the label at the end of its parent, and
            // HorizontalTextAlignment End pushes the text to the right edge inside the label when
            // the label is wider than its text.
            CellAccesoryLabelBigStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // Each setter in this list targets a different property, so their order
                         // does not affect the result; FontAttributes.None gives normal weight.
                         Property = Label.FontAttributesProperty,
                         Value = FontAttributes.None
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.HorizontalTextAlignmentProperty,
                         Value = TextAlignment.End
                     },
                    new Setter
                     {
                         Property = Label.HorizontalOptionsProperty,
                         Value = LayoutOptions.End
                     },
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = 14
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Medium","GestaMedium.otf",null)
                     }
                }
            };


            // 14-point normal-weight text in EntryColor on a transparent background, in
            // Gesta-Medium, so the same size as CellLabelBigStyleBold but with a set font family
            // and no bold.
            CellLabelBigStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         // The Gesta-Medium family is chosen per platform the same way as
                         // Gesta-Regular: "Gesta-Medium" on iOS, "GestaMedium.otf" on Android,
                         // default font on Windows Phone.
                         Property = Label.FontSizeProperty,
                         Value = 14
                     },
                    new Setter
                     {
                         Property = Label.FontAttributesProperty,
                         Value = FontAttributes.None
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Medium","GestaMedium.otf",null)
                     }
                }
            };


            // 12-point normal-weight Gesta-Regular in EntryColor on a transparent background.
            CellLabelMediumStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = 12
                     },
                    new Setter
                     {
                         Property = Label.FontAttributesProperty,
                         Value = FontAttributes.None
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };
            // 10-point italic text in EntryColor using the Gesta-Light family ("Gesta-Light" on
            // iOS, "GestaLight.otf" on Android). 10 is the smallest fixed size here, reached
            // otherwise only by MenuSectionLabelStyle on Android.
            CellLabelSmallStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = 10
                     },
                    new Setter
                     {
                         Property = Label.FontAttributesProperty,
                         Value = FontAttributes.Italic

                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Light","GestaLight.otf",null)
                     }
                }
            };

            // Horizontal bar that fills the available width (FillAndExpand), is vertically centred
            // and uses IonColors.ClearBarColor as its background. Children sit 10 units apart;
            // Thickness(10,0,10,0) reads left, top, right, bottom, so the bar has 10 units of
            // padding at each side and none above or below, and its margin is zero.
            ClearBarViewStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter
                     {
                         // Horizontal orientation lays children out left to right, separated by
                         // the Spacing value of 10.
                         Property = StackLayout.OrientationProperty,
                         Value = StackOrientation.Horizontal
                     },
                    new Setter
                     {
                         Property = StackLayout.BackgroundColorProperty,
                         Value = IonColors.ClearBarColor
                     },
                    new Setter
                     {
                         Property = StackLayout.HorizontalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = StackLayout.SpacingProperty,
                         Value = 10
                     },
                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = new Thickness(10,0,10,0)
                     },
                    new Setter
                     {
                         Property = StackLayout.MarginProperty,
                         Value = new Thickness(0,0,0,0)
                     }
                }
            };


            // 30-by-30 button on the entry background, vertically centred, with
            // Thickness(10,0,0,0) giving a 10-unit left margin and none elsewhere.
            RadioButtonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter
                     {
                         // WidthRequest and HeightRequest are size requests; the parent layout may
                         // still give the button a different size.
                         Property = Button.WidthRequestProperty,
                         Value = 30
                     },
                    new Setter
                     {
                         Property = Button.BackgroundColorProperty,
                         Value = IonColors.EntryBackgroundColor
                     },
                    new Setter
                     {
                         Property = Button.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = Button.MarginProperty,
                         Value = new Thickness(10,0,0,0)
                     },
                    new Setter
                     {
                         Property = Button.WidthRequestProperty,
                         Value = 30
                     },
                    new Setter
                     {
                         Property = Button.HeightRequestProperty,
                         Value = 30
                     }
                }
            };

            // Horizontal row on the entry background, vertically centred, spacing 10. Padding
            // Thickness(10,10,5,10) gives 10 on the left, top and bottom and 5 on the right. A
            // button with RadioButtonStyle placed first in this row therefore starts 20 units from
            // the row's left edge: 10 of row padding plus 10 of button margin.
            RadioButtonViewStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter
                     {
                         // Horizontal orientation places the row's children side by side, 10 units
                         // apart.
                         Property = StackLayout.OrientationProperty,
                         Value = StackOrientation.Horizontal
                     },
                    new Setter
                     {
                         Property = StackLayout.BackgroundColorProperty,
                         Value = IonColors.EntryBackgroundColor
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = StackLayout.SpacingProperty,
                         Value = 10
                     },
                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = new Thickness(10,10,5,10)
                     }
                }
            };


            // Switch on the entry background, vertically centred and pushed to the right end of
            // its row (HorizontalOptions End), with Thickness(0,0,10,0) giving a 10-unit right
            // margin only.
            SwitchStyle = new Style(typeof(Switch))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Switch.BackgroundColorProperty,
                         Value = IonColors.EntryBackgroundColor
                     },
                    new Setter
                     {
                         Property = Switch.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = Switch.HorizontalOptionsProperty,
                         Value = LayoutOptions.End
                     },
                    new Setter
                     {
                         Property = Switch.MarginProperty,
                         Value = new Thickness(0,0,10,0)
                     }
                }
            };


            // Full-width horizontal row on the entry background, vertically centred, spacing 10,
            // zero margin. Padding Thickness(0,15,0,15) adds 15 above and below and nothing at the
            // sides, so a switch styled with SwitchStyle at the end of this row sits exactly its
            // own 10-unit margin from the row's right edge.
            SwitchViewStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = StackLayout.OrientationProperty,
                         Value = StackOrientation.Horizontal
                     },
                    new Setter
                     {
                         Property = StackLayout.BackgroundColorProperty,
                         Value = IonColors.EntryBackgroundColor
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = StackLayout.HorizontalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = StackLayout.SpacingProperty,
                         Value = 10
                     },
                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = new Thickness(0,15,0,15)
                     },
                    new Setter
                     {
                         Property = StackLayout.MarginProperty,
                         Value = new Thickness(0)
                     }
                }
            };

            // Menu section header text: white, transparent background, vertically centred,
            // Gesta-Regular. Size comes from Device.OnPlatform(12,10,12): 12 on iOS, 10 on
            // Android, 12 on Windows Phone.
            MenuSectionLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = Color.White
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.VerticalTextAlignmentProperty,
                         Value = TextAlignment.Center
                     },
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = Device.OnPlatform(12,10,12)
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };

            // Horizontal, vertically centred section header row on
            // IonColors.FieldLineSeparatorColor. Device.OnPlatform(20,20,20) yields 20 on each
            // platform, so padding is 20 on the left and 6 on the top, right and bottom.
            MenuSectionStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter
                     {
                         // FieldLineSeparatorColor is also the colour SeparatorStyle uses, so
                         // section header rows and separators share one colour.
                         Property = StackLayout.BackgroundColorProperty,
                         Value = IonColors.FieldLineSeparatorColor
                     },
                    new Setter
                     {
                         Property = StackLayout.OrientationProperty,
                         Value = StackOrientation.Horizontal
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = new Thickness(Device.OnPlatform(20,20,20),6,6,6)
                     }
                }
            };

            // ContentView wrapper whose only setter is a transparent background, so whatever lies
            // behind it shows through.
            MenuSectionViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = ContentView.BackgroundColorProperty,
                         Value = Color.Transparent
                     }
                }
            };

            // Menu item text in IonColors.MenuTextColor, transparent background, vertically
            // centred, Gesta-Medium. Size from Device.OnPlatform(18,14,18): 18 on iOS and Windows
            // Phone, 14 on Android.
            MenuItemLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.MenuTextColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.VerticalTextAlignmentProperty,
                         Value = TextAlignment.Center
                     },
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = Device.OnPlatform(18,14,18)
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Medium","GestaMedium.otf",null)
                     }
                }
            };

            // Menu item row: horizontal and vertically centred like MenuSectionStyle, but
            // transparent and with 4 instead of 6 on the top, right and bottom. Left padding is 20
            // in both, so item content and section header content start at the same left offset.
            MenuItemStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = StackLayout.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = StackLayout.OrientationProperty,
                         Value = StackOrientation.Horizontal
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = new Thickness(Device.OnPlatform(20,20,20),4,4,4)
                     }
                }
            };
            // Same single transparent-background setter as MenuSectionViewStyle, held as its own
            // instance.
            MenuItemViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = ContentView.BackgroundColorProperty,
                         Value = Color.Transparent
                     }
                }
            };

            // Targets ContentView but names its properties through StackLayout. Padding,
            // BackgroundColor and the layout options are declared on base types both share
            // (Layout, VisualElement, View), so they are the same bindable properties a
            // ContentView has. Result: no padding, entry background, full width, vertically
            // centred.
            PickerFieldViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {

                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = new Thickness(0,0,0,0)
                     },
                    new Setter
                     {
                         Property = StackLayout.BackgroundColorProperty,
                         Value =  IonColors.EntryBackgroundColor
                     },
                    new Setter
                     {
                         Property = StackLayout.HorizontalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     }
                }
            };

            // Image scroller caption in IonColors.ImageScrollerTextColor on a transparent
            // background, Gesta-Medium. Device.OnPlatform(16,16,16) gives 16 on every platform.
            ImageScrollerTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.ImageScrollerTextColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = Device.OnPlatform(16,16,16)
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Medium","GestaMedium.otf",null)
                     }
                }
            };

            // Secondary caption in the same colour, 13 on every platform via
            // Device.OnPlatform(13,13,13), Gesta-Regular. Margin Thickness(10,7,10,0) is 10 at
            // each side, 7 above and none below.
            ImageScrollerSubTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.TextColorProperty,

                         Value = IonColors.ImageScrollerTextColor
                     },
                    new Setter
                     {
                         Property = Label.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = Device.OnPlatform(13,13,13)
                     },
                    new Setter
                     {
                         Property = Label.MarginProperty,
                         Value = new Thickness(10,7,10, 0)
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }


                }
            };

            // Field container on the entry background, full width and vertically centred, with
            // Thickness(0,10,0,10) adding 10 units above and below and none at the sides.
            FieldViewViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = ContentView.PaddingProperty,
                         Value = new Thickness(0,10,0,10)
                     },
                    new Setter
                     {
                         Property = ContentView.BackgroundColorProperty,
                         Value =  IonColors.EntryBackgroundColor
                     },
                    new Setter
                     {
                         Property = ContentView.HorizontalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = ContentView.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     }
                }
            };

            // Sets only the separator colour; there is no size setter, so the line's thickness and
            // length come from the element itself or its parent layout.
            SeparatorStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = ContentView.BackgroundColorProperty,
                         Value =  IonColors.FieldLineSeparatorColor
                     }
                }
            };

            // Wrapper for a separator: zero padding so the inner view reaches the wrapper's edges,
            // with the entry background behind it.
            SeparatorViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = ContentView.PaddingProperty,
                         Value = new Thickness(0,0,0,0)
                     },
                    new Setter
                     {
                         Property = ContentView.BackgroundColorProperty,
                         Value =  IonColors.EntryBackgroundColor
                     }
                }
            };

            // Password entry frame: transparent, centred and expanding on both axes, with a white
            // outline.
            PasswordEntryFrameStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter
                     {
                         // With a transparent background and HasShadow false, the white outline is
                         // the only visible part of the frame itself.
                         Property = Frame.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Frame.HorizontalOptionsProperty,
                         Value = LayoutOptions.CenterAndExpand
                     },
                    new Setter
                     {
                         Property = Frame.VerticalOptionsProperty,
                         Value = LayoutOptions.CenterAndExpand
                     },
                    new Setter
                     {
                         Property = Frame.OutlineColorProperty,
                         Value = Color.White
                     },
                    new Setter
                     {
                         Property = Frame.HasShadowProperty,
                         Value = false
                     }

                }
            };


            // Transparent horizontal row, vertically centred and centred-and-expanding
            // horizontally. Padding is given as 0, meaning no padding on any side.
            PasswordEntryLayoutStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = StackLayout.BackgroundColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = StackLayout.OrientationProperty,
                         Value = StackOrientation.Horizontal
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.Center
                     },
                    new Setter
                     {
                         Property = StackLayout.HorizontalOptionsProperty,
                         Value = LayoutOptions.CenterAndExpand
                     },
                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = 0
                     }
                }
            };


            // Frame that fills the available space in both directions, on the entry background,
            // with a transparent border, no shadow and a 10-unit margin at left and right only.
            // The padding setter takes the value ContentFramePadding holds when this initializer
            // runs, which is before the assignment below, so that later assignment does not feed
            // into this setter.
            ContentFrameStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter
                     {
                         // IsClippedToBounds true keeps children that extend past the frame from
                         // being drawn outside it.
                         Property = Frame.IsClippedToBoundsProperty,
                         Value = true
                     },
                    new Setter
                     {
                         Property = Frame.HorizontalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = Frame.VerticalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = Frame.BackgroundColorProperty,
                         Value = IonColors.EntryBackgroundColor
                     },
                    new Setter
                     {
                         Property = Frame.BorderColorProperty,
                         Value = Color.Transparent
                     },
                    new Setter
                     {
                         Property = Frame.HasShadowProperty,
                         Value = false
                     },
                    new Setter
                     {
                         Property = Frame.MarginProperty,
                         Value = new Thickness(10,0,10,0)
                     },
                    new Setter
                     {
                         Property = Frame.PaddingProperty,
                         Value = ContentFramePadding
                     }

                }
            };

            // Runs after ContentFrameStyle has built its padding setter, so within this
            // constructor it affects only code that reads ContentFramePadding directly.
            ContentFramePadding = new Thickness(0, 0, 0, 0);
            // Vertical stack that fills its parent in both directions, with no spacing, padding or
            // margin and a transparent background, so children stack edge to edge.
            ContentLayoutStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter
                     {
                         // Vertical orientation stacks children top to bottom; with Spacing 0 they
                         // touch.
                         Property = StackLayout.OrientationProperty,
                         Value = StackOrientation.Vertical
                     },
                    new Setter
                     {
                         Property = StackLayout.HorizontalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = StackLayout.VerticalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                    new Setter
                     {
                         Property = StackLayout.SpacingProperty,
                         Value = 0
                     },
                    new Setter
                     {
                         Property = StackLayout.PaddingProperty,
                         Value = new Thickness(0)
                     },
                    new Setter
                     {
                         Property = StackLayout.MarginProperty,
                         Value = new Thickness(0)
                     },
                    new Setter
                     {
                         Property = StackLayout.BackgroundColorProperty,
                         Value = Color.Transparent
                     }
                }
            };

            // Heading label: 16-point Gesta-Regular in EntryColor. Margin Thickness(20,10,0,7)
            // gives 20 on the left, 10 above, 0 on the right and 7 below. Unlike most label styles
            // here it sets no background colour.
            labelHeadingStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                     {
                         Property = Label.FontSizeProperty,
                         Value = 16
                     },
                    new Setter
                     {
                         Property = Label.TextColorProperty,
                         Value = IonColors.EntryColor
                     },
                    new Setter
                     {
                         Property = Label.MarginProperty,
                         Value = new Thickness(20,10,0,7)
                     },
                    new Setter
                     {
                         Property = Label.FontFamilyProperty,
                         Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                     }
                }
            };

            // Horizontal rule: a BoxView filled with IonColors.OrderTrackLineSeperatorColor
            // through its Color property, zero margin.
            boxViewLineStyle = new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter
                     {
                         // HeightRequest 2 sets the line's thickness, and HorizontalOptions
                         // FillAndExpand stretches it across the full width its parent allows.
                         Property = BoxView.HeightRequestProperty,
                         Value = 2
                     },
                    new Setter
                     {
                         Property = BoxView.ColorProperty,
                         Value = IonColors.OrderTrackLineSeperatorColor
                     },
                    new Setter
                     {
                         Property = BoxView.MarginProperty,
                         Value = new Thickness(0,0,0,0)
                     },
                     new Setter
                     {
                         Property = BoxView.HorizontalOptionsProperty,
                         Value = LayoutOptions.FillAndExpand
                     },
                }
            };
        }
    }
}
