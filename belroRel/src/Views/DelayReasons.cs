using System.Collections.Generic;
using beldeLin.Styles;
using Xamarin.Forms;

namespace belroRel.Views
{
    /// <summary>
    /// Page that lists the delay reasons for an order and builds its whole layout in code from the
    /// list passed to the constructor.
    /// </summary>
    public class DelayReasons : iOnHEALINGBasePage
    {
        #region Constants

        /// <summary>
        /// These are translation keys rather than display text, and Internationalization.Translate
        /// turns them into the page title and the header line.
        /// </summary>
        private const string DelayReasonTitle = "DelayReasonTitle";
        private const string DelayReasonSubTitle = "DelayReasonSubTitle";

        #endregion

        #region Constructors

        public DelayReasons(List<OrderSearch.StatusDelayReason1> delayReasons)
        {
            ThemeColor = IonColors.ProfileThemeBackgroundColor;
            Title = beldeLin.Languages.Internationalization.Translate(DelayReasonTitle);
            // An empty back-button title here means pages pushed on top of this one show a back
            // button with no text.
            NavigationPage.SetBackButtonTitle(this, "");

            // delayReasons must not be null, because LoadDelayData reads its Count.
            LoadDelayData(delayReasons);

        }

        #endregion

        #region Methods
        /// <summary>
        /// The header label and a ScrollView go into stkMain, and the ScrollView wraps a Frame
        /// around stckHeader, which receives one DelayStatusViewCell per reason. Because the method
        /// is public, calling it again rebuilds the page from a new list.
        /// </summary>
        public void LoadDelayData(List<OrderSearch.StatusDelayReason1> delayReasons)
        {
            var headerLabel = new Label
            {
                Text = beldeLin.Languages.Internationalization.Translate(DelayReasonSubTitle),
                FontSize = 16,
                Margin = new Thickness(10, 0, 0, 7),
                HorizontalOptions = LayoutOptions.Start,
                TextColor = IonColors.EntryColor,
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
            };

            var stckHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(10, 0, 0, 20),
                BackgroundColor = Color.Transparent

            };
            var frmMain = new Frame
            {
                Content = stckHeader,
                Padding = new Thickness(0, 0, 0, 0),
                HasShadow = false,
                CornerRadius = 5f,
                BorderColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start
            };
            var scrlMain = new ScrollView
            {
                Content = frmMain,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            var stkMain = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(10, 20, 10, 30),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        headerLabel,
                        scrlMain
                    }
            };
            Content = stkMain;

            // Only the first entry of each item's StatusDelayReason list is used, so every list
            // needs at least one entry or the indexing throws. The flags are set before the cells
            // are created in the next loop.
            for (int i = 0; i < delayReasons.Count; i++)
            {
                delayReasons[i].StatusDelayReason[0].DelayDetailVisible = true;
                delayReasons[i].StatusDelayReason[0].DelayReasonVisible = true;
                delayReasons[i].StatusDelayReason[0].moreVisible = false;
            }
            // An empty list leaves the page showing only the header label.
            foreach (var item in delayReasons)
            {
                stckHeader.Children.Add(new DelayStatusViewCell(item.StatusDelayReason[0]));
            }
        }
        #endregion
    }
}
