/*
 * Builds the app's shared Xamarin.Forms styles in code, as static fields grouped into nested
 * classes. The groups are label styles for titles, popups, headers, version text, info and
 * annotations; page padding styles; label styles for field views; and background and padding
 * styles for caption content views. Each style is a list of setters for bindable properties.
 * Colors are read from IonColors, and per-platform values are picked through Device.OnPlatform,
 * whose arguments come in iOS, Android, Windows Phone order. Each field is built once by its
 * nested class's static initializer, and that one Style instance is shared by every element it is
 * assigned to.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    /// <summary>
    /// iON styles.
    /// The styles are written in such a way that if you had the styles (named) in an XAML file, they can be easily copied over.
    /// </summary>
    public static partial class IonStyles
    {
        /// <summary>
        /// Label styles that differ in color, size, weight and alignment. Every one sets a
        /// transparent background and a font family whose Windows Phone value is null, which leaves
        /// that platform's default font in place.
        /// </summary>
        public static class LabelTypeStyles
        {
            /// <summary>
            /// Large title text: size 20, centered, in the medium font. TitleBoldStyle repeats
            /// these setters and adds only FontAttributes.None.
            /// </summary>
            public static Style TitleStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // Because of the Label target type above, this style can only be set on a
                        // Label or a type derived from it. The color is read from IonColors when
                        // this field is initialized.
                        Property = Label.TextColorProperty,
                        Value = IonColors.TitleColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = 20
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null)
                    }

                }
            };

            /// <summary>
            /// Popup message body with the same color, size and alignment as TitlePopupUpStyle
            /// (EntryColor, 16, centered), but in the regular font, so a popup's title and message
            /// differ only in weight.
            /// </summary>
            public static Style MessagePopupUpStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // Uses EntryColor rather than TitleColor, the same color as the popup
                        // title style below.
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = 16
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Popup title: size 16, centered, in EntryColor, using the medium font where
            /// MessagePopupUpStyle uses the regular one.
            /// </summary>
            public static Style TitlePopupUpStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = 16
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null)
                    }
                }
            };

            /// <summary>
            /// Same color, size, alignment and font as TitleStyle. The extra FontAttributes.None
            /// setter means the style itself never asks for bold; the heavier look comes only from
            /// the medium font family. A FontAttributes value set directly on a label still
            /// overrides this setter, because local values take precedence over style values.
            /// </summary>
            public static Style TitleBoldStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.TitleColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = 20
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.None
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null)
                    },
                }
            };

            /// <summary>
            /// Header text with no alignment setter, so labels keep their own horizontal alignment,
            /// which is Start unless set elsewhere.
            /// </summary>
            public static Style HeaderStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // The size setter below, Device.OnPlatform<int>(16,16,16), gives 16 on
                        // iOS, Android and Windows Phone alike, so it acts as a plain 16.
                        Property = Label.TextColorProperty,
                        Value = IonColors.HeaderColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = Device.OnPlatform<int>(16,16,16)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null)
                    }
                }
            };

            /// <summary>
            /// Identical to HeaderStyle except for the text color, so a header can be put into an
            /// error look by swapping its Style between the two.
            /// </summary>
            public static Style HeaderErrorStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // HeaderErrorColor is the only value that differs from HeaderStyle.
                        Property = Label.TextColorProperty,
                        Value = IonColors.HeaderErrorColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = Device.OnPlatform<int>(16,16,16)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Medium", "GestaMedium.otf", null)
                    }
                }
            };

            /// <summary>
            /// Small, centered version text in the regular font, sized per platform.
            /// </summary>
            public static Style VersionStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // The font size below is 10 on iOS, 8 on Android and 10 on Windows Phone,
                        // following OnPlatform's argument order; on Android, for example, a label
                        // with this style shows 8-unit text.
                        Property = Label.TextColorProperty,
                        Value = IonColors.VersionColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = Device.OnPlatform<int>(10,8,10)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Copy of VersionStyle whose only change is VersionLightColor, with the same
            /// per-platform sizes of 10, 8 and 10.
            /// </summary>
            public static Style VersionLightStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.VersionLightColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = Device.OnPlatform<int>(10,8,10)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Body information text: size 16, regular font, FontAttributes forced to None, and
            /// left-aligned through an explicit Start alignment.
            /// </summary>
            public static Style InfoStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // The Start alignment setter comes last in this list. No other setter here
                        // touches that property, so its position has no effect.
                        Property = Label.TextColorProperty,
                        Value = IonColors.InfoColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = 16
                    },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.None
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    }
                }
            };

            /// <summary>
            /// Small 12-unit annotation text in the regular font. It has no alignment setter, so it
            /// keeps the label's own alignment.
            /// </summary>
            public static Style AnnotationStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.AnnotationColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                           Value = 12
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// AnnotationStyle plus centered alignment; every other setter is the same.
            /// </summary>
            public static Style AnnotationCenteredStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.AnnotationColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = 12
                    },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };
        }

        /// <summary>
        /// Styles for ContentPage that set only the page padding.
        /// </summary>
        public static class PageTypeStyles
        {
            /// <summary>
            /// Removes all page padding, so content runs to the page edges.
            /// </summary>
            public static Style FullPageStyle = new Style(typeof(ContentPage))
            {
                Setters = {
                    new Setter
                    {
                        // Thickness takes left, top, right and bottom in that order; all four are
                        // 0 here.
                        Property = Page.PaddingProperty,
                        Value = new Thickness(0,0,0,0),
                    }
                }
            };

            /// <summary>
            /// Pads only the top edge, and only on iOS.
            /// </summary>
            public static Style StatusPageStyle = new Style(typeof(ContentPage))
            {
                Setters = {
                    new Setter
                    {
                        // OnPlatform<int>(20,0,0) yields 20 on iOS and 0 on Android and Windows
                        // Phone. On iOS the result is Thickness(0,20,0,0), so content starts 20
                        // units below the top. On the other platforms this style matches
                        // FullPageStyle.
                        Property = Page.PaddingProperty,
                        Value = new Thickness(0,Device.OnPlatform<int>(20,0,0),0,0),
                    }
                }
            };
        }

        /// <summary>
        /// Label styles for showing a field's value. The four fields differ only in text color
        /// (entered versus placeholder color) and font size (16 versus 12). Alignment, margin,
        /// layout options, background and font family are the same in all four.
        /// </summary>
        public static class FieldViewTypeStyles
        {
            /// <summary>
            /// Full-size style for a field that holds a value: FieldViewEnteredColor text at size
            /// 16.
            /// </summary>
            public static Style FieldViewStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // Margin is set through View.MarginProperty, which Label inherits.
                        // Thickness(10,0,10,0) gives 10 units on the left and right and none above
                        // or below. FillAndExpand lets the label take all spare width in its
                        // parent, and Center keeps it vertically centered in its row.
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start,
                    },
                     new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new Thickness(10,0,10,0),
                    },new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand,
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center,
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.FieldViewEnteredColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.OnPlatform<int>(16,16,16)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Same as FieldViewStyle but with 12-unit text on every platform.
            /// </summary>
            public static Style FieldViewSmallStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        // The field-view setters repeat in the same order in each of the four
                        // styles. A change to one shared value, such as the margin, has to be made
                        // in all four to keep them matching.
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start,
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new Thickness(10,0,10,0),
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand,
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center,
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.FieldViewEnteredColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.OnPlatform<int>(12,12,12)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Style for a field without a value: text in EntryPlaceHolderColor at size 16, with
            /// the same layout and background as FieldViewStyle, so switching between the two
            /// changes only the color.
            /// </summary>
            public static Style FieldViewEmptyStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start,
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new Thickness(10,0,10,0),
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand,
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center,
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryPlaceHolderColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.OnPlatform<int>(16,16,16)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };

            /// <summary>
            /// Small counterpart of FieldViewEmptyStyle: placeholder color at size 12.
            /// </summary>
            public static Style FieldViewEmptySmallStyle = new Style(typeof(Label))
            {
                Setters = {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start,
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new Thickness(10,0,10,0),
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand,
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center,
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryPlaceHolderColor,
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.OnPlatform<int>(12,12,12)
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                    }
                }
            };
        }

        /// <summary>
        /// Styles for ContentView wrappers around caption entries. All three pad the content by
        /// Thickness(10,2,10,2), that is 10 units left and right and 2 above and below, fill the
        /// width and center vertically. They differ only in background color.
        /// </summary>
        public static class EntryCaptionTypeViewStyles
        {
            /// <summary>
            /// Normal caption wrapper with EntryBackgroundColor as its background.
            /// </summary>
            public static Style EntryCaptionViewStyle = new Style(typeof(ContentView))
            {
                Setters = {
                    new Setter
                    {
                        // Layout.PaddingProperty applies here because ContentView derives from
                        // Layout. This padding sits inside the view's background, unlike the outer
                        // Margin used by the field-view label styles.
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(10,2,10,2),
                    },
                    new Setter
                    {
                        Property = ContentView.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand,
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center,
                    }
                }
            };

            /// <summary>
            /// Same as EntryCaptionViewStyle except for EntryBackgroundNegativeColor, so a caption
            /// can be given the alternative background by swapping styles.
            /// </summary>
            public static Style EntryCaptionNegativeViewStyle = new Style(typeof(ContentView))
            {
                Setters = {
                    new Setter
                    {
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(10,2,10,2),
                    },
                    new Setter
                    {
                        Property = ContentView.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundNegativeColor
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand,
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center,
                    }
                }
            };

            /// <summary>
            /// Has the same four setters and values as EntryCaptionViewStyle but is a separate
            /// Style instance. Elements using it can therefore be restyled on their own by editing
            /// only this field.
            /// </summary>
            public static Style EntryCaptionFieldViewViewStyle = new Style(typeof(ContentView))
            {
                Setters = {
                    new Setter
                    {
                        Property = Layout.PaddingProperty,
                        Value = new Thickness(10,2,10,2),
                    },
                    new Setter
                    {
                        Property = ContentView.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                    new Setter
                    {
                        Property = View.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand,
                    },
                    new Setter
                    {
                        Property = View.VerticalOptionsProperty,
                        Value = LayoutOptions.Center,
                    }
                }
            };
        }
    }
}
