/*
 * Builds a ContentView holding a CustomGravatarImageView that carries the email and the default
 * avatar name. The inner view and this wrapper are styled from two separate style enums through
 * IonStyles.
 */
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    /// <summary>
    /// Gets the Gravatar image for email address
    /// For more information ee http://en.gravatar.com/site/implement
    /// </summary>
    public class GravatarImage : ContentView
    {
        public GravatarImage(string email, string defaultavatar, GravatarTypeStyle typeStyle, GravatarTypeViewStyle typeViewStyle)
        {
            Content = new CustomGravatarImageView
            {
                Email = email,
                DefaultAvatar = defaultavatar,
                Style = IonStyles.GetGravatarTypeStyle(typeStyle),
            };

            Style = IonStyles.GetGravatarViewStyle(typeViewStyle);
        }
    }

    /// <summary>
    /// The view holds only the two values as plain fields and has no drawing code of its own.
    /// </summary>
    public class CustomGravatarImageView : View
    {
        public string Email;
        public string DefaultAvatar;
    }
}
