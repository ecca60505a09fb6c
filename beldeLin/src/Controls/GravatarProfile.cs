/*
 * Builds a profile block: an avatar image stacked over a fallback image, an optional edit icon at
 * the avatar's upper-right edge, and three text labels beneath. The size type picks the matching
 * set of avatar, header and text styles, which are then passed to Init. A tap anywhere on the view
 * runs _Command with this view as the parameter. That only happens after RegisterEvents and once
 * _Command is assigned.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Languages;

namespace beldeLin.Controls
{
    public class GravatarProfile : ContentView
    {

        public String HeaderText;
        public String Detail1Text;
        public String Detail2Text;

        public GravatarSizeType SizeType;
        private const string DefaultAvatar = "DefaultAvatar";
        private const string DefaultAvatarPresented = "DefaultAvatarPresented";
        /// <summary>
        /// The field starts false, but the main constructor's parameter defaults to true, so the
        /// edit icon is hidden unless the caller passes false.
        /// </summary>
        public bool WithNoManageImage = false;

        /// <summary>
        /// This must be assigned before a tap is handled, because OnTapped calls Execute on it
        /// without checking for null.
        /// </summary>
        public Command _Command;
        private AbsoluteLayout profileimagelayout;
        private TapGestureRecognizer tapGestureRecognizer;


        /// <summary>
        /// Builds no content and no tap recognizer, so RegisterEvents and UnRegisterEvents do
        /// nothing on an instance made this way.
        /// </summary>
        public GravatarProfile()
        {

        }

        public GravatarProfile(string email, string _HeaderText, string _Detail1Text, string _Detail2Text, GravatarSizeType _SizeType, bool withNoManageImage = true)
        {
            WithNoManageImage = withNoManageImage;
            HeaderText = _HeaderText;
            Detail1Text = _Detail1Text;
            Detail2Text = _Detail2Text;

            // A size type other than Small, Medium or Big matches none of these branches. Init is
            // then never called and the view stays empty.
            if (_SizeType == GravatarSizeType.Small)
            {
                Init(email, GravatarTypeStyle.SmallGravatarStyle, GravatarTypeViewStyle.SmallGravatarViewStyle, GravatarHeaderTextTypeStyle.SmallGravatarProfileHeaderTextStyle, GravatarTextTypeStyle.SmallGravatarProfileTextStyle);
            }
            if (_SizeType == GravatarSizeType.Medium)
            {
                Init(email, GravatarTypeStyle.MediumGravatarStyle, GravatarTypeViewStyle.MediumGravatarViewStyle, GravatarHeaderTextTypeStyle.MediumGravatarProfileHeaderTextStyle, GravatarTextTypeStyle.MediumGravatarProfileTextStyle);
            }
            if (_SizeType == GravatarSizeType.Big)
            {
                Init(email, GravatarTypeStyle.BigGravatarStyle, GravatarTypeViewStyle.BigGravatarViewStyle, GravatarHeaderTextTypeStyle.BigGravatarProfileHeaderTextStyle, GravatarTextTypeStyle.BigGravatarProfileTextStyle);
            }

        }

        private void Init(string email, GravatarTypeStyle typeAvatarStyle, GravatarTypeViewStyle typeAvatarViewStyle, GravatarHeaderTextTypeStyle typeHeaderStyle, GravatarTextTypeStyle typeTextStyle)
        {

            profileimagelayout = new AbsoluteLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 0, 0, 0)
            };

            // The default avatar name is run through translation, so each language can name its
            // own default image.
            var gravatarImage = new GravatarImage(email, Internationalization.Translate(DefaultAvatar), typeAvatarStyle, typeAvatarViewStyle)
            {
                Margin = 0,
            };

            // This is half the avatar height, read after the view style has been applied in the
            // GravatarImage constructor. For example, a HeightRequest of 80 gives 40. If no height
            // was set, the value is -1, and the integer division gives 0.
            int iItemSize = Convert.ToInt32(gravatarImage.HeightRequest) / 2;
            int Xpos = 15;

            // The X coordinate of this point is 0 and the Y coordinate is 30.
            Point avatarPosition = new Point(0, Xpos * 2);  // two times 15 means 30 wich is the Y position of the Gravatar (avatarDefault also!)
            Image avatarSideImage = new Image
            {
                Source = "DefaultAvatar.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = iItemSize * 2,
                HeightRequest = iItemSize * 2,
                Margin = 0,
                VerticalOptions = LayoutOptions.Start,
            };
            // The fallback image is added first and the avatar second, at the same point, so the
            // avatar draws on top and the fallback shows where the avatar is blank.
            profileimagelayout.Children.Add(avatarSideImage, avatarPosition);
            profileimagelayout.Children.Add(gravatarImage, avatarPosition);




            // right bottom of square using sinus and cosinus:
            //      x = Centerx+Radius*sin(45/360*2PI)
            //      y = Centery-Radius*cos(45/360*2PI)
            // set the position:

            Point labelPosition = new Point(
                 avatarPosition.X + iItemSize + (iItemSize + Xpos) * Math.Sin(Math.PI / 4) - Xpos,
                 avatarPosition.Y + iItemSize - (iItemSize + Xpos) * Math.Cos(Math.PI / 4) - Xpos);
            Image editImage = new Image
            {
                Source = "AvatarManageProfile.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = Xpos * 2,
                HeightRequest = Xpos * 2,
                Margin = 0,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = !WithNoManageImage
            };

            profileimagelayout.Children.Add(editImage, labelPosition);


            // the gravatar profile
            var profileLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = HeaderText,
                        Style=IonStyles.GetGravatarHeaderTextTypeStyle( typeHeaderStyle ),
                    },
                    new Label
                    {
                        Text = Detail1Text,
                        Style=IonStyles.GetGravatarTextTypeStyle( typeTextStyle ),
                    },
                    new Label
                    {
                        Text = Detail2Text,
                        Style=IonStyles.GetGravatarTextTypeStyle( typeTextStyle ),
                    }
                }
            };

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Padding = new Thickness(0, 0, 0, 0),
                Children =
                {
                                    profileimagelayout,
                                    profileLayout
                }
            };

            Content = layout;
            // The recognizer is attached to the whole view, so taps on the labels count too.
            // Handlers are attached only in RegisterEvents.
            tapGestureRecognizer = new TapGestureRecognizer();
            GestureRecognizers.Add(tapGestureRecognizer);


        }

        /// <summary>
        /// The body has no await, so it runs synchronously despite the async modifier.
        /// </summary>
        public async void OnTapped(object sender, EventArgs e)
        {
            _Command.Execute(this);
        }

        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;
        }
        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;
        }

    }
}
