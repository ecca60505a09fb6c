/*
 * Bottom sheet that asks the user to take a photo, pick one from the gallery, or cancel. The
 * constructor asks the media plugin whether a camera and photo picking are available, and builds
 * each option either enabled or greyed out. Tapping an option records the choice in a field and
 * pops the popup. OnDisappearing then copies that choice to AppSettings.MediaResponse, where the
 * caller reads it after the popup closes. Tap handlers are attached in RegisterEvents and removed
 * in UnRegisterEvents, following the base page's appearing and disappearing.
 */
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using Plugin.Media;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class PopupCameraAlert : PopupBase
    {
        const string Camera = "Camera";
        const string Gallery = "Gallery";
        const string CameraError = "CameraError";
        const string GalleryError = "GalleryError";

        Button btnCancel;
        CommandLabel btnCamera;
        CommandLabel btnGallery;
        /// <summary>
        /// The chosen option. If the popup disappears before any handler runs, it keeps the enum's
        /// default value, and that value is what gets published.
        /// </summary>
        AppSettings.MediaResponses response;

        public PopupCameraAlert(Color ThemeColor, string CameraImage, string GalleryImage)
        {
            // Each capability picks a text key, an icon and a colour. For example, with no camera
            // the label shows the translated CameraError text and PictureCommandOff.png, is
            // disabled, and uses IonColors.EntryColor instead of ThemeColor.
            string camera = CrossMedia.Current.IsCameraAvailable ? Camera : CameraError;
            string gallery = CrossMedia.Current.IsPickPhotoSupported ? Gallery : GalleryError;
            string cameracolor = CrossMedia.Current.IsCameraAvailable ? CameraImage : "PictureCommandOff.png";
            string gallerycolor = CrossMedia.Current.IsPickPhotoSupported ? GalleryImage : "GalleryIconGrey.png";

            btnCamera = new CommandLabel(Internationalization.Translate(camera), cameracolor, "PictureCommandOff.png", 0, "PhotoCounterNo.png", "PhotoCounterNo.png", CommandLabelType.FullLayout, "")
            {
                HiddenTopSeparator = true,
                IsEnabled = CrossMedia.Current.IsCameraAvailable
            };
            btnCamera.myLabel.Style = IonStyles.PopupCommandLabelStyle;
            btnCamera.myLabel.TextColor = CrossMedia.Current.IsCameraAvailable ? ThemeColor : IonColors.EntryColor;

            btnGallery = new CommandLabel(Internationalization.Translate(gallery), gallerycolor, "GalleryIconGrey.png", 0, "PhotoCounterNo.png", "PhotoCounterNo.png", CommandLabelType.FullLayout, "")
            {
                IsEnabled = CrossMedia.Current.IsPickPhotoSupported
            };
            btnGallery.myLabel.Style = IonStyles.PopupCommandLabelStyle;
            btnGallery.myLabel.TextColor = CrossMedia.Current.IsPickPhotoSupported ? ThemeColor : IonColors.EntryColor;

            btnCancel =
                new Button()
                {
                    StyleId = Cancel,
                    AutomationId = Cancel,
                    Text = Internationalization.Translate(Cancel),
                    Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                    BackgroundColor = ThemeColor
                };

            // Setlayout must run last, because SetPhoneLayout places the three controls created
            // above into the page.
            Setlayout();
        }
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            // Vertical stack anchored to the bottom: a frame holding camera and gallery, a 10-unit
            // spacer, a frame holding Cancel, and a final 10-unit spacer.
            StackLayout pageStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0,
                Margin = 0,
                Padding = 0,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new ContentFrame(new List<View>
                    {
                        btnCamera,
                        btnGallery
                    }),
                    new ContentView
                    {
                        HeightRequest = 10
                    },
                    new ContentFrame(new List<View>
                    {
                        btnCancel
                    }),
                    new ContentView
                    {
                        HeightRequest = 10
                    },
                }
            };

            // Only Android gets 45 units of bottom padding, which lifts the sheet higher; other
            // platforms keep zero.
            if (Device.RuntimePlatform == Device.Android)
            {
                pageStackLayout.Padding = new Thickness(0, 0, 0, 45);
            }

            this.Content = pageStackLayout;
        }

        /// <summary>
        /// The field is set before popping because the pop triggers OnDisappearing, which publishes
        /// it.
        /// </summary>
        public async void OnCamera(object sender, EventArgs e)
        {
            response = AppSettings.MediaResponses.Camera;
            await this.Navigation.PopPopupAsync();
        }
        public async void OnGallery(object sender, EventArgs e)
        {
            response = AppSettings.MediaResponses.Gallery;
            await this.Navigation.PopPopupAsync();
        }

        public async void OnCancel(object sender, EventArgs e)
        {
            response = AppSettings.MediaResponses.Cancel;
            await this.Navigation.PopPopupAsync();
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();
            // Each CommandLabel's own RegisterEvents runs before this page subscribes to its tap
            // event; UnRegisterEvents undoes both.
            if (btnCamera != null)
            {
                btnCamera.RegisterEvents();
                btnCamera.CommandLabelTapped += OnCamera;
            }
            if (btnGallery != null)
            {
                btnGallery.RegisterEvents();
                btnGallery.CommandLabelTapped += OnGallery;
            }
            if (btnCancel != null) btnCancel.Clicked += OnCancel;

        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (btnCancel != null) btnCancel.Clicked -= OnCancel;
            if (btnCamera != null)
            {
                btnCamera.UnRegisterEvents();
                btnCamera.CommandLabelTapped -= OnCamera;
            }
            if (btnGallery != null)
            {
                btnGallery.UnRegisterEvents();
                btnGallery.CommandLabelTapped -= OnGallery;
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Written here rather than in the handlers, so a value is published however the popup
            // disappears.
            AppSettings.MediaResponse = response;
        }
    }
}
