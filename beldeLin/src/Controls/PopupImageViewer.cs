/*
 * Popup that shows one image, from either a URI or a byte array, and closes when the image or the
 * background is tapped. Both constructors run Initialize first, because it creates the Image that
 * the source is assigned to, and only then build the layout. On disappearing it sets the shared
 * OKAlertDismissed flag, the same flag PopupOKAlert sets.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.IO;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class PopupImageViewer : PopupBase
    {
        Xamarin.Forms.Image myImage;
        TapGestureRecognizer tapGestureRecognizer;
        public PopupImageViewer(UriImageSource imgSource)
        {
            Initialize();
            myImage.Source = imgSource;
            Setlayout();
        }

        public PopupImageViewer(byte[] imgBytes)
        {
            Initialize();
            // The stream factory makes a new MemoryStream over the same array each time the source
            // loads, so the image shows the array's contents at load time.
            myImage.Source = ImageSource.FromStream(() => new MemoryStream(imgBytes));
            Setlayout();
        }
        public void Initialize()
        {
            // Overrides the base setting so that a background tap also closes this popup.
            this.CloseWhenBackgroundIsClicked = true;
            myImage = new Image()
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand, 
            };
            tapGestureRecognizer = new TapGestureRecognizer();
        }
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            StackLayout pageStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                Margin = 0,
                Padding = 0,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                     myImage
                }
            };
            this.Content = pageStackLayout;
        }

        public async void OnOKClicked(object sender, EventArgs e)
        {
            await this.Navigation.PopPopupAsync();
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();
            // The recognizer is added on every appearance, and the first recognizer is removed on
            // every disappearance. This keeps one recognizer attached while the popup is visible.
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnOKClicked;
            if (myImage != null && tapGestureRecognizer != null)
            {
                myImage.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnOKClicked;
            if (tapGestureRecognizer != null)
            {
                if (myImage.GestureRecognizers != null && myImage.GestureRecognizers.Count > 0)
                {
                    myImage.GestureRecognizers.RemoveAt(0);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            beldeLin.Utilities.AppSettings.AppSettings.OKAlertDismissed = true;
        }
    }
}
