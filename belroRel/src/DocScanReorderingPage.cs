/*
 * Shows the supplied gallery images in an ImageCollectionView under a themed title and closes
 * itself when OK is tapped. The constructor builds the collection view and button before calling
 * Setlayout. The phone layout stacks them with spacers and a footer. OnSave is attached in
 * RegisterEvents and detached in UnRegisterEvents. While the page is visible and the app has not
 * timed out, the master page's swipe gesture is switched off, and it is switched back on when the
 * page disappears.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Styles;
using beldeLin.Languages;
using System;

namespace belroRel
{
    public class DocScanReorderingPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// These are resource keys passed to Internationalization.Translate, not display text.
        /// </summary>
        public const string DocScanReorderingTitle = "DocScanReorderingTitle";
        public const string DocScanReorderingBackTitle = "DocScanReorderingBackTitle";
        public const string DocScanReorderingSave = "DocScanReorderingSave";

        ImageCollectionView PageCollection;
        Button btnOK;
        List<GalleryImage> Items;

        public DocScanReorderingPage(Color _ThemeColor, List<GalleryImage> items)
        {
            ThemeColor = _ThemeColor;
            Items = items;
            Title = Internationalization.Translate(DocScanReorderingTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(DocScanReorderingBackTitle));

            // The view is first sized to the full screen; OnAppearing later resizes it to its
            // laid-out size.
            PageCollection = new ImageCollectionView(new Size(App.ScreenSize.Width, App.ScreenSize.Height), ThemeColor, Items);

            btnOK = new Button()
            {
                StyleId = "OK",
                AutomationId = "OK",
                Text = Internationalization.Translate("OK"),
                Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };
            // SetPhoneLayout places PageCollection and btnOK into its stack, so both are created
            // before this call.
            Setlayout();
        }

        public override void SetTabletLayout()
        {
            // The tablet layout adds nothing beyond the base, so it sets no page content here.
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            // Spacers of 10 and 25 units separate the framed collection from the button, and the
            // footer view ends the stack.
            StackLayout layout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Spacing = 0,
                Margin = 0,
                Children = {
                    new ContentView() { HeightRequest = 10 },
                    new ContentFrame(new List<View>() {PageCollection}),
                    new ContentView() { HeightRequest = 25 },
                    btnOK,
                    SetiPhoneXFooter ()
                }
            };

            Content = layout;
        }

        public void OnSave(object sender, EventArgs e)
        {
            // Saving only closes the page; nothing is written here.
            CloseThis();
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (btnOK != null)
            {
                btnOK.Clicked += OnSave;
            }
        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (btnOK != null)
            {
                btnOK.Clicked -= OnSave;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
                // This stops the master menu from being swiped open while this page is shown.
                App.MasterPage.IsGestureEnabled = false;
            }
            // Xamarin.Forms reports -1 for Width and Height before the first layout, so the resize
            // only runs once a real size exists.
            if (PageCollection != null && PageCollection.Width >= 0 && PageCollection.Height >= 0)
                PageCollection.Resize(new Size(PageCollection.Width, PageCollection.Height));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
            {
                // This restores the gesture that OnAppearing turned off, under the same timeout
                // condition.
                App.MasterPage.IsGestureEnabled = true;
            }
        }
    }
}
