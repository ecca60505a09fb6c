/*
 * Defines reusable, explicitly applied Xamarin.Forms Style objects for list-cell rows, their
 * icons, round avatar views with their text, radio-button labels and a right-aligned picker label.
 * Each nested static class holds one family of static Style fields, and a view picks one up by
 * assigning it to its Style property. Colors come from IonColors, and per-platform values come
 * from Device.OnPlatform. Both are read once, when the nested class is first used, so each Style
 * keeps the values it saw at that moment. None of the styles refer to one another, so their order
 * of initialization does not matter.
 */
using Xamarin.Forms;

namespace beldeLin.Styles
{
    public static partial class IonStyles
    {
        /// <summary>
        /// Row containers for cells. The two styles set the same properties to the same values
        /// except padding. A Thickness is built in the order left, top, right, bottom.
        /// </summary>
        public static class CellTypeViewStyles
        {
            /// <summary>
            /// Horizontal row that fills the available width and is centered vertically. Its
            /// padding is 15 on the left, 10 on the right and 0 on top and bottom, so the row's
            /// height comes only from its tallest child. Children are spaced 10 apart.
            /// </summary>
            public static Style CellViewStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter {Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal},
                    new Setter {Property = StackLayout.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand},
                    new Setter {Property = StackLayout.VerticalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = StackLayout.PaddingProperty, Value = new Thickness(15, 0, 10, 0)},
                    new Setter {Property = StackLayout.SpacingProperty, Value = 10},
                    new Setter {Property = StackLayout.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor}
                }
            };

            /// <summary>
            /// Same as CellViewStyle except for 10 of top and bottom padding. Beside a 60-unit
            /// CellImageProductStyle image, this gives a row at least 80 units tall.
            /// </summary>
            public static Style CellViewProductStyle = new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter {Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal},
                    new Setter {Property = StackLayout.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand},
                    new Setter {Property = StackLayout.VerticalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = StackLayout.PaddingProperty, Value = new Thickness(15, 10, 10, 10)},
                    new Setter {Property = StackLayout.SpacingProperty, Value = 10},
                    new Setter {Property = StackLayout.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor}
                }
            };
        }

        /// <summary>
        /// Fixed-size image styles for cell rows. The width and height setters use
        /// ContentView.WidthRequestProperty and ContentView.HeightRequestProperty. Those members
        /// are inherited from VisualElement, so they are the same bindable properties an Image has.
        /// AspectFit scales the picture to fit inside the square box without cropping.
        /// </summary>
        public static class CellImageTypeStyles
        {
            /// <summary>
            /// 30 by 30 leading icon, matching the small avatar view size on iOS. The transparent
            /// background lets the row's entry background color show through.
            /// </summary>
            public static Style CellImageStyle = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter {Property = Image.AspectProperty, Value = Aspect.AspectFit},
                    new Setter {Property = ContentView.WidthRequestProperty, Value = 30},
                    new Setter {Property = ContentView.HeightRequestProperty, Value = 30},
                    new Setter {Property = Image.BackgroundColorProperty, Value = Color.Transparent}
                }
            };

            /// <summary>
            /// 20 by 20 image, smaller than the leading icon, for a secondary glyph in the row.
            /// Otherwise it sets the same values as CellImageStyle.
            /// </summary>
            public static Style CellAccesoryStyle = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter {Property = Image.AspectProperty, Value = Aspect.AspectFit},
                    new Setter {Property = ContentView.WidthRequestProperty, Value = 20},
                    new Setter {Property = ContentView.HeightRequestProperty, Value = 20},
                    new Setter {Property = Image.BackgroundColorProperty, Value = Color.Transparent}
                }
            };

            /// <summary>
            /// 60 by 60 image used with CellViewProductStyle. With AspectFit, a 120 by 60 picture
            /// is shown at 60 by 30, centered in the box.
            /// </summary>
            public static Style CellImageProductStyle = new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter {Property = Image.AspectProperty, Value = Aspect.AspectFit},
                    new Setter {Property = ContentView.WidthRequestProperty, Value = 60},
                    new Setter {Property = ContentView.HeightRequestProperty, Value = 60},
                    new Setter {Property = Image.BackgroundColorProperty, Value = Color.Transparent}
                }
            };
        }

        /// <summary>
        /// Label styles for text placed over an avatar. The three sizes differ only in font size:
        /// 14 for big, 12 for medium and 10 for small. All three center the text both ways and use
        /// a transparent background, so the avatar behind the text stays visible.
        /// </summary>
        public static class GravatarTextTypeStyles
        {
            /// <summary>
            /// Device.OnPlatform picks its arguments in the order iOS, Android, Windows Phone. iOS
            /// gets a font family name, Android gets an .otf file name, and on Windows Phone the
            /// font family is null, so the platform default font is used.
            /// </summary>
            public static Style BigGravatarProfileTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 14},
                    new Setter {Property = Label.TextColorProperty, Value = IonColors.AvatarTextColor},
                    new Setter {Property = Label.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)},
                }
            };

            public static Style MediumGravatarProfileTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 12},
                    new Setter {Property = Label.TextColorProperty, Value = IonColors.AvatarTextColor},
                    new Setter {Property = Label.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)},
                }
            };

            /// <summary>
            /// At 10, this is the smallest avatar text. It sits inside views that are 30 units on
            /// iOS and 20 on Android (see GravatarTypeStyles).
            /// </summary>
            public static Style SmallGravatarProfileTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 10},
                    new Setter {Property = Label.TextColorProperty, Value = IonColors.AvatarTextColor},
                    new Setter {Property = Label.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)},
                }
            };
        }

        /// <summary>
        /// Header counterparts of the avatar text styles. They use the medium-weight font, read
        /// through the same iOS, Android, Windows Phone argument order. The sizes do not mirror the
        /// plain text styles: header small is 12 and header medium is 14.
        /// </summary>
        public static class GravatarHeaderTextTypeStyles
        {
            /// <summary>
            /// Font size 12, the same as MediumGravatarProfileTextStyle but with the medium-weight
            /// font.
            /// </summary>
            public static Style SmallGravatarProfileHeaderTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 12},
                    new Setter {Property = Label.TextColorProperty, Value = IonColors.AvatarTextColor},
                    new Setter {Property = Label.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null)},
                }
            };

            public static Style MediumGravatarProfileHeaderTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 14},
                    new Setter {Property = Label.TextColorProperty, Value = IonColors.AvatarTextColor},
                    new Setter {Property = Label.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null)},
                }
            };

            /// <summary>
            /// Big header text is 20 and is the only style in this file that also sets
            /// FontAttributes to Bold.
            /// </summary>
            public static Style BigGravatarProfileHeaderTextStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = 20},
                    new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold},
                    new Setter {Property = Label.TextColorProperty, Value = IonColors.AvatarTextColor},
                    new Setter {Property = Label.BackgroundColorProperty, Value = Color.Transparent},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null)},
                }
            };
        }

        /// <summary>
        /// Square ContentView boxes with zero padding that hold an avatar. They are centered on
        /// both axes, so the requested size is kept instead of stretching to fill the parent.
        /// </summary>
        public static class GravatarTypeViewStyles
        {
            /// <summary>
            /// 30 by 30 box. The padding value 0 is given as an integer rather than as a Thickness.
            /// </summary>
            public static Style SmallGravatarViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter {Property = ContentView.HeightRequestProperty, Value = 30},
                    new Setter {Property = ContentView.WidthRequestProperty, Value = 30},
                    new Setter {Property = ContentView.VerticalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = ContentView.HorizontalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = ContentView.PaddingProperty, Value = 0},
                }
            };

            public static Style MediumGravatarViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter {Property = ContentView.HeightRequestProperty, Value = 45},
                    new Setter {Property = ContentView.WidthRequestProperty, Value = 45},
                    new Setter {Property = ContentView.VerticalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = ContentView.HorizontalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = ContentView.PaddingProperty, Value = 0},
                }
            };

            /// <summary>
            /// 80 by 80 box. This matches BigGravatarStyle on iOS but is larger than its Android
            /// value of 50.
            /// </summary>
            public static Style BigGravatarViewStyle = new Style(typeof(ContentView))
            {
                Setters =
                {
                    new Setter {Property = ContentView.HeightRequestProperty, Value = 80},
                    new Setter {Property = ContentView.WidthRequestProperty, Value = 80},
                    new Setter {Property = ContentView.VerticalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = ContentView.HorizontalOptionsProperty, Value = LayoutOptions.Center},
                    new Setter {Property = ContentView.PaddingProperty, Value = 0},
                }
            };
        }

        /// <summary>
        /// Avatar sizes that depend on the platform. The TargetType is View, so these styles can be
        /// applied to any view. Device.OnPlatform&lt;int&gt; takes its values in the order iOS,
        /// Android, Windows Phone, and is evaluated once when the class is initialized.
        /// </summary>
        public static class GravatarTypeStyles
        {

            /// <summary>
            /// 30 square on iOS and Windows Phone, 20 square on Android.
            /// </summary>
            public static Style SmallGravatarStyle = new Style(typeof(View))
            {
                Setters =
                {
                    new Setter {Property = View.HeightRequestProperty, Value = Device.OnPlatform<int>(30, 20, 30)},
                    new Setter {Property = View.WidthRequestProperty, Value = Device.OnPlatform<int>(30, 20, 30)},
                }
            };

            /// <summary>
            /// 45 square on iOS and Windows Phone, 35 on Android. The iOS value matches
            /// MediumGravatarViewStyle.
            /// </summary>
            public static Style MediumGravatarStyle = new Style(typeof(View))
            {
                Setters =
                {
                    new Setter {Property = View.HeightRequestProperty, Value = Device.OnPlatform<int>(45, 35, 45)},
                    new Setter {Property = View.WidthRequestProperty, Value = Device.OnPlatform<int>(45, 35, 45)},
                }
            };

            /// <summary>
            /// 80 square on iOS and Windows Phone, 50 on Android. On Android this view is smaller
            /// than the 80 by 80 BigGravatarViewStyle box, and because that box centers its
            /// content, the avatar sits in the middle of it.
            /// </summary>
            public static Style BigGravatarStyle = new Style(typeof(View))
            {
                Setters =
                {
                    new Setter {Property = View.HeightRequestProperty, Value = Device.OnPlatform<int>(80, 50, 80)},
                    new Setter {Property = View.WidthRequestProperty, Value = Device.OnPlatform<int>(80, 50, 80)},
                }
            };
        }

        /// <summary>
        /// Labels for the off, on and error states of a radio button, each at size 14 and in a
        /// Small variant at size 12. Within a size, the states differ only in text color. Switching
        /// state means assigning a different style, and the margin and background stay the same, so
        /// the label does not shift.
        /// </summary>
        public static class RadioButtonLabelTypeStyles
        {
            /// <summary>
            /// Off state at size 14. The background is set to the entry background color rather
            /// than transparent, so the label matches cell rows that use CellViewStyle. The zero
            /// margin is set explicitly.
            /// </summary>
            public static Style RadioButtonOffLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = IonColors.RadioButtonOffLabelColor },
                    new Setter { Property = Label.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor },
                    new Setter { Property = Label.FontSizeProperty, Value = 14 },
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0,0,0,0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null) },
                }
            };
            /// <summary>
            /// Same as RadioButtonOffLabelStyle but with font size 12.
            /// </summary>
            public static Style RadioButtonOffSmallLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = IonColors.RadioButtonOffLabelColor },
                    new Setter { Property = Label.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor },
                    new Setter { Property = Label.FontSizeProperty, Value = 12 },
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0,0,0,0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null) },
                }
            };
            /// <summary>
            /// Error-colored text at size 12. It pairs with RadioButtonOffSmallLabelStyle and
            /// RadioButtonOnSmallLabelStyle.
            /// </summary>
            public static Style RadioButtonErrorSmallLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = IonColors.RadioButtonErrorLabelColor },
                    new Setter { Property = Label.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor },
                    new Setter { Property = Label.FontSizeProperty, Value = 12 },
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0,0,0,0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null) },
                }
            };
            /// <summary>
            /// Error-colored text at size 14. It pairs with RadioButtonOffLabelStyle and
            /// RadioButtonOnLabelStyle.
            /// </summary>
            public static Style RadioButtonErrorLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = IonColors.RadioButtonErrorLabelColor },
                    new Setter { Property = Label.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor },
                    new Setter { Property = Label.FontSizeProperty, Value = 14 },
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0,0,0,0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null) },
                }
            };
            /// <summary>
            /// Selected state at size 14. Only the text color differs from
            /// RadioButtonOffLabelStyle.
            /// </summary>
            public static Style RadioButtonOnLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = IonColors.RadioButtonOnLabelColor },
                    new Setter { Property = Label.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor },
                    new Setter { Property = Label.FontSizeProperty, Value = 14 },
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0,0,0,0)},
                    new Setter { Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null) },
                }
            };
            /// <summary>
            /// Selected state at size 12. Only the text color differs from
            /// RadioButtonOffSmallLabelStyle.
            /// </summary>
            public static Style RadioButtonOnSmallLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = IonColors.RadioButtonOnLabelColor },
                    new Setter { Property = Label.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor },
                    new Setter { Property = Label.FontSizeProperty, Value = 12 },
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0,0,0,0)},
                    new Setter { Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null) },
                }
            };
        }

        /// <summary>
        /// A single label style for text shown beside a picker.
        /// </summary>
        public static class RightTextPickerLabelTypeStyles
        {
            /// <summary>
            /// Uses the entry text and background colors at size 16, larger than the other labels
            /// in this file. The left margin of 10 keeps the text away from whatever sits to its
            /// left. The font family uses the same per-platform choice as the regular-weight
            /// styles.
            /// </summary>
            public static Style RightTextPickerLabelStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = IonColors.EntryColor },
                    new Setter { Property = Label.BackgroundColorProperty, Value = IonColors.EntryBackgroundColor },
                    new Setter { Property = Label.FontSizeProperty, Value = 16 },
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(10,0,0,0) },
                    new Setter { Property = Label.FontFamilyProperty, Value = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null) },
                }
            };
        }
    }
}
