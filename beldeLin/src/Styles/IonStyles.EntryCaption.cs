/*
 * Builds ready-made Xamarin.Forms Style objects for the captions of entry fields and for the
 * ContentView wrappers around those fields. The caption styles target Label and share alignment,
 * zero margin, layout options and font family. They differ only in text color, background color
 * and font size, which gives normal, error and entered states, a big size of those three, and a
 * negative colour scheme for the normal and entered states. The container styles target
 * ContentView and differ mainly in background. Each style is built once, when its static field is
 * initialized, and that one instance can be assigned to the Style property of any number of views.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    public static partial class IonStyles
    {
        /// <summary>
        /// Every style in this group sets the same eight Label properties in the same order.
        /// Switching a Label's Style between them therefore changes only its text color, background
        /// or font size; alignment, margin and layout options stay the same, so the caption does
        /// not move. The IonColors values and the Device.OnPlatform results are read once, when
        /// each field is initialized, and are not looked up again later.
        /// </summary>
        public static class EntryCaptionTypeStyles
        {
            /// <summary>
            /// This is the base small caption. Device.OnPlatform takes its arguments in iOS,
            /// Android, Windows Phone order, so the font size is 12 on iOS, 14 on Android and 12 on
            /// Windows Phone. iOS gets the font by its name, "Gesta-Regular", and Android by the
            /// font file name, "GestaRegular.otf". Windows Phone gets null, which leaves the
            /// platform's default font in place.
            /// </summary>
            public static Style EntryCaptionStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // The label itself is stretched across the free width by FillAndExpand
                        // below. Start alignment then puts the text at the leading edge of that
                        // whole width instead of centring it in the row.
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value =  Device.OnPlatform(12,14,12),
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null) 
                    }
                }
            };

            /// <summary>
            /// This matches EntryCaptionStyle setter for setter, except that the text color is
            /// EntryCaptionErrorColor. Swapping a label between the two styles changes only the
            /// text colour: size, font and position stay the same.
            /// </summary>
            public static Style EntryCaptionErrorStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // This setter and the three after it are the same in all caption styles
                        // here. If you change one of them, change every style in the same way, or
                        // switching between states will make the caption shift or resize.
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionErrorColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value =  Device.OnPlatform(12,14,12),
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null) 
                    }
                }
            };

            /// <summary>
            /// This matches EntryCaptionStyle except for its text color, EntryCaptionEnteredColor.
            /// The background stays EntryBackgroundColor, so the label's backdrop does not change
            /// when the caption switches to this state.
            /// </summary>
            public static Style EntryCaptionEnteredStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionEnteredColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value =  Device.OnPlatform(12,14,12),
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                    }
                }
            };

            /// <summary>
            /// This big caption keeps the colours of EntryCaptionStyle but uses a font size of 16.
            /// All three OnPlatform arguments are 16, so the result is the same on every platform;
            /// only the font family still varies by platform.
            /// </summary>
            public static Style EntryBigCaptionStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        // The layout setters are the same as in the small captions. A big caption
                        // therefore differs from a small one only in text height, not in how it is
                        // placed in its parent.
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value =  Device.OnPlatform(16,16,16),
                    },
                     new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                    }
                }
            };

            /// <summary>
            /// This is the big error caption: the text color of EntryCaptionErrorStyle with the
            /// size 16 of EntryBigCaptionStyle. Every other setter matches the small captions.
            /// </summary>
            public static Style EntryBigCaptionErrorStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionErrorColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = Device.OnPlatform(16,16,16),
                    },
                     new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                    }
                }
            };

            /// <summary>
            /// This is the big entered caption: the text color of EntryCaptionEnteredStyle at size
            /// 16. This completes the big set, so a big caption can switch between normal, error
            /// and entered without changing size.
            /// </summary>
            public static Style EntryBigCaptionEnteredStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionEnteredColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value =  Device.OnPlatform(16,16,16),
                    },
                     new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                    }
                }
            };

            /// <summary>
            /// In the negative scheme, both the text color and the background change:
            /// EntryCaptionNegativeColor is drawn on EntryBackgroundNegativeColor. The font size
            /// stays 12 on iOS, 14 on Android and 12 on Windows Phone. No error or big variant of
            /// the negative scheme is defined here.
            /// </summary>
            public static Style EntryCaptionNegativeStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionNegativeColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundNegativeColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value =  Device.OnPlatform(12,14,12),
                    },
                    new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                    }
                }
            };

            /// <summary>
            /// This is the entered state of the negative scheme. It keeps the negative background
            /// of EntryCaptionNegativeStyle and changes only the text color, to
            /// EntryCaptionEnteredNegativeColor.
            /// </summary>
            public static Style EntryCaptionEnteredNegativeStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                     new Setter
                    {
                        Property = Label.MarginProperty,
                        Value = new Thickness(0, 0, 0, 0)
                    },
                    new Setter
                    {
                        Property = Label.HorizontalOptionsProperty,
                        Value = LayoutOptions.FillAndExpand
                    },
                    new Setter
                    {
                        Property = Label.VerticalOptionsProperty,
                        Value = LayoutOptions.Center
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = IonColors.EntryCaptionEnteredNegativeColor
                    },
                    new Setter
                    {
                        Property = Label.BackgroundColorProperty,
                        Value = IonColors.EntryBackgroundNegativeColor
                    },
                     new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value =  Device.OnPlatform(12,14,12),
                    },
                     new Setter
                    {
                        Property = Label.FontFamilyProperty,
                        Value = Device.OnPlatform("Gesta-Regular","GestaRegular.otf",null)
                    }
                }
            };

        }

        /// <summary>
        /// These styles apply to ContentView containers that wrap an entry field. All four set zero
        /// padding. Three of them also set a background color and the same horizontal and vertical
        /// layout options that the captions use.
        /// </summary>
        public static class EntryFieldTypeViewStyles
        {
            /// <summary>
            /// The container kind of an assessment form cell.
            /// </summary>
            public static EntryFieldTypeViewStyle FieldStyle = EntryFieldTypeViewStyle.FieldEntryViewStyle;

            /// <summary>
            /// The background is EntryBackgroundNegativeColor, the same field the negative captions
            /// use for their background. A negative caption placed inside this container therefore
            /// shares its backdrop.
            /// </summary>
            public static Style FieldEntryNegativeViewStyle = new Style(typeof(ContentView))
            {
                Setters =
            {
                new Setter
                {
                    // With zero padding, the content touches every edge of the container, so any
                    // spacing has to come from the child or the parent layout.
                    Property = ContentView.PaddingProperty,
                    Value = new Thickness(0,0,0,0)
                },
                new Setter
                {
                    Property = ContentView.BackgroundColorProperty,
                    Value = IonColors.EntryBackgroundNegativeColor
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

            /// <summary>
            /// A transparent background lets whatever is behind the container show through. Its
            /// layout options match the other field containers, so it sits in the same place.
            /// </summary>
            public static Style FieldSearchEntryViewStyle = new Style(typeof(ContentView))
            {
                Setters =
            {
                new Setter
                {
                    // Zero on all four sides, as in the other container styles.
                    Property = ContentView.PaddingProperty,
                    Value = new Thickness(0,0,0,0)
                },
                new Setter
                {
                    Property = ContentView.BackgroundColorProperty,
                    Value = Color.Transparent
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

            /// <summary>
            /// The background is EntryBackgroundColor, the same as the non-negative captions, so a
            /// normal caption and its field container share one background color.
            /// </summary>
            public static Style FieldEntryViewStyle = new Style(typeof(ContentView))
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
                    Value = IonColors.EntryBackgroundColor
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

            /// <summary>
            /// This style sets only the padding. Background color and layout options are not set,
            /// so the ContentView keeps its default values or any values set directly on it.
            /// </summary>
            public static Style PasswordEntryViewStyle = new Style(typeof(ContentView))
            {
                Setters =
            {
                new Setter
                {
                    // Thickness(0,0,0,0) is zero on the left, top, right and bottom, so the
                    // wrapped content fills the whole area of the ContentView.
                    Property = ContentView.PaddingProperty,
                    Value = new Thickness(0,0,0,0)
                }
            }
            };


        }
    }
}
