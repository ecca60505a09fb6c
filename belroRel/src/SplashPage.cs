/*
 * Builds a page with a white background and the app logo centered on it, and sets the inherited
 * ThemeColor to the start theme color.
 */
using Xamarin.Forms;
using beldeLin.Languages;
using beldeLin.Controls;
using Xamarin.Essentials;
using beldeLin.Styles;

namespace belroRel
{
    public class SplashPage : iOnHEALINGBasePage
    {
        Image LogoImg;
        public SplashPage()
        {
            ThemeColor = IonColors.StartThemeBackgroundColor;
            BackgroundColor = Color.White;
            // AspectFit keeps the logo's proportions inside the 208 by 240 box without cropping.
            LogoImg = new Image { Source = "iOnHealingLogo.png",Aspect = Aspect.AspectFit, WidthRequest = 208,HeightRequest = 240};
            this.Content = new StackLayout { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Children = { LogoImg } };
        }
    }
}
