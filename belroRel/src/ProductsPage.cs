/*
 * Builds a themed product page in one of three modes, chosen by ProductsPageType: a product guide,
 * product videos, or products matched to treatment options. Init picks the title, header keys,
 * theme color and info-header visibility for the mode, then builds the controls and calls
 * Populate. Populate filters the shared App.SessionState lists by a type string and fills the
 * category scroller and product list. Selecting a category re-filters the list; selecting a
 * product opens a PDF viewer, the system launcher or an in-app web page, depending on its URL.
 * RegisterEvents and UnRegisterEvents add and remove the same handlers in pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Styles;
using beldeLin.Languages;
using Xamarin.Essentials;
using System.Net.Http;
using HtmlAgilityPack;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.AppSettings;
using FreshMvvm;
using Size = Xamarin.Forms.Size;

namespace belroRel
{
	public class ProductsPage : iOnHEALINGBasePage
	{
        /// <summary>
        /// Info header shown only in ProductsOptions mode, where the phone layout places it in a
        /// themed frame at the top.
        /// </summary>
        private beldeLin.Controls.InfoHeader HeaderI;
        private Header CategoryHeader;
        ImageHorizontalScroller Categories;
        private Header ProductsHeader;
        private Header OptionsReference;
        private CustomListView ProductsListView;
        private ProductsPageType Pagetype;
        /// <summary>
        /// These constants are string keys, not display text; title and back title are turned into
        /// text through Internationalization.Translate, and the rest go to the Header, InfoHeader
        /// and alert helpers.
        /// </summary>
        private const string ProductsTitle = "ProductsTitle";
        private const string ProductsBackTitle = "ProductsBackTitle";
        private const string ProductsCategoryHeader = "ProductsCategoryHeader";
        /// <summary>
        /// The Android variants replace the normal category header keys when Device.RuntimePlatform
        /// is "Android".
        /// </summary>
        private const string ProductsCategoryHeaderAndroid = "ProductsCategoryHeaderAndroid";
        private const string ProductsProductHeader = "ProductsProductHeader";
        private const string ProductsVideoTitle = "ProductsVideoTitle";
        private const string ProductsVideoBackTitle = "ProductsVideoBackTitle";
        private const string ProductsVideoCategoryHeader = "ProductsVideoCategoryHeader";
        private const string ProductsVideoCategoryHeaderAndroid = "ProductsVideoCategoryHeaderAndroid";
        private const string ProductsVideoProductHeader = "ProductsVideoProductHeader";
        private const string ProductsOptionsTitle = "ProductsOptionsTitle";
        private const string ProductsOptionsBackTitle = "ProductsOptionsBackTitle";
        private const string ProductsOptionsHeader = "ProductsOptionsHeader";
        private const string ProductsOptionsInfoHeader = "ProductsOptionsInfoHeader";
        private const string ProductsOptionsReference = "ProductsOptionsReference";
        private const string TreatmentGuideDisclaimer = "TreatmentGuideDisclaimer";
        private const string TreatmentGuideDisclaimerTitle = "TreatmentGuideDisclaimerTitle";
        /// <summary>
        /// Set only by the two-argument constructor and read only in ProductsOptions mode, so that
        /// mode needs the constructor that takes treatment options.
        /// </summary>
        List<TreatmentOption> TreatmentOptions;
        /// <summary>
        /// Products of the current mode's type, filtered from the session; CategoriesIndexChanged
        /// re-filters this list by category.
        /// </summary>
        List<ProductLink> ProductsList;
        /// <summary>
        /// Categories in ascending Order; a scroller selection index is used as a position in this
        /// list, so it must keep the order passed to SetPickerOptions.
        /// </summary>
        List<ScrollingOption> CategoriesList;
        /// <summary>
        /// Filled in ProductsOptions mode with one product per matching treatment option, and never
        /// cleared.
        /// </summary>
        List<ProductLink> ProductsSelectedList = new List<ProductLink>();

        public ProductsPage(ProductsPageType pagetype, List<TreatmentOption> treatoptions)
        {
            Pagetype = pagetype;
            TreatmentOptions = treatoptions;
            Init();
        }

        public ProductsPage(ProductsPageType pagetype)
        {
            Pagetype = pagetype;
            Init();
        }

        /// <summary>
        /// Mode-specific keys and colors are chosen first because the controls below read
        /// ThemeColor and the chosen keys when they are built.
        /// </summary>
        void Init()
        {
            string title = string.Empty;
            string backtitle = string.Empty;
            string categoryheader = string.Empty;
            string productheader = string.Empty;

            HeaderI = new beldeLin.Controls.InfoHeader(ProductsOptionsInfoHeader, "InformationHelp.png");
            HeaderI.IsVisible = false;
            if (Pagetype == ProductsPageType.ProductsGuide)
            {
                title = ProductsTitle;
                backtitle = ProductsBackTitle;
                categoryheader = ProductsCategoryHeader;
                if (Device.RuntimePlatform == "Android")
                    categoryheader = ProductsCategoryHeaderAndroid;
                productheader = ProductsProductHeader;
                ThemeColor = IonColors.ProductPortfolioThemeBackgroundColor;
                HeaderI.IsVisible = false;
            }
            else if (Pagetype == ProductsPageType.ProductsVideo)
            {
                title = ProductsVideoTitle;
                backtitle = ProductsVideoBackTitle;
                categoryheader = ProductsVideoCategoryHeader;
                if (Device.RuntimePlatform == "Android")
                    categoryheader = ProductsVideoCategoryHeaderAndroid;
                productheader = ProductsVideoProductHeader;
                ThemeColor = IonColors.ProductVideosThemeBackgroundColor;
                HeaderI.IsVisible = false;
            }
            else if (Pagetype == ProductsPageType.ProductsOptions)
            {
                title = ProductsOptionsTitle;
                backtitle = ProductsOptionsBackTitle;
                // No category header key is set in ProductsOptions mode, so the category header is
                // built from an empty key; Populate hides it in this mode.
                productheader = ProductsOptionsHeader;
                ThemeColor = IonColors.ProductNavigatorThemeBackgroundColor;
                HeaderI.IsVisible = true;
            }
            Title = Internationalization.Translate(title);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(backtitle));

            CategoryHeader = new Header(categoryheader, true, LabelTypeStyle.xHeading4, LabelTypeViewStyle.View1Style);

            // Binding the scroller's IsVisible to the category header's IsVisible makes it show
            // and hide together with that header, so Populate only has to set the header.
            Categories = new ImageHorizontalScroller(new Size(174, 110), true) { BindingContext = CategoryHeader };
            Categories.SetBinding(IsVisibleProperty, Header.IsVisibleProperty.PropertyName);

            ProductsHeader = new Header(productheader, true, LabelTypeStyle.xHeading4, LabelTypeViewStyle.View1Style);

            OptionsReference = new Header(ProductsOptionsReference, true, LabelTypeStyle.xHeading6, LabelTypeViewStyle.View2Style);

            // The list takes the page's ThemeColor, so it is built after the mode branch has set
            // that color.
            ProductsListView = new CustomListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                ThemeColor = ThemeColor
            };
            ProductsListView.ItemTemplate = new DataTemplate(typeof(ProductCell));


           
            // Runs once every control field above exists; Populate runs afterwards and fills those
            // same controls with data.
            base.Setlayout();
            Populate();
           
        }



        /// <summary>
        /// Sets which sections are visible, then loads data from App.SessionState for the current
        /// mode. Each load is wrapped in a try block with an empty catch, so an error leaves that
        /// control as it was and does not stop the page.
        /// </summary>
        public void Populate()
        {
            if (Pagetype == ProductsPageType.ProductsGuide)
            {
                CategoryHeader.IsVisible = true;
                ProductsHeader.IsVisible = true;
                ProductsListView.IsVisible = true;
                OptionsReference.IsVisible = false;
                try
                {
                    // Type is compared in upper case, so "ProductPortfolioCategories" and
                    // "PRODUCTPORTFOLIOCATEGORIES" both match. When the session list is empty,
                    // CategoriesList keeps its previous value.
                    if (App.SessionState.ScrollingOptions.ScrollingOption.Count > 0)
                        CategoriesList = App.SessionState.ScrollingOptions.ScrollingOption.Where((item) => { return item.Type.ToUpper() == "PRODUCTPORTFOLIOCATEGORIES"; }).OrderBy(x => x.Order).ToList();
                    Categories.SetPickerOptions(CategoriesList.OrderBy(x => x.Order).ToList(), ThemeColor, App.ScreenSize.Width);
                }
                catch
                {
                }
                try
                {
                    if (App.SessionState.ProductLinks.ProductLink.Count > 0)
                        ProductsList = App.SessionState.ProductLinks.ProductLink.Where((item) => { return item.Type.ToUpper() == "PRODUCTPORTFOLIO"; }).ToList();
                    // The first load shows only the first category's products. For example, with
                    // categories ordered [A, B], products of A at Order 2 and 1 are shown as the
                    // Order 1 product, then the Order 2 product.
                    ProductsListView.ItemsSource = ProductsList.Where(t => t.Category == CategoriesList[0].Key).OrderBy(x => x.Order).ToList();
                }
                catch
                {
                }
            }
            else if (Pagetype == ProductsPageType.ProductsVideo)
            {
                CategoryHeader.IsVisible = true;
                ProductsHeader.IsVisible = true;
                ProductsListView.IsVisible = true;
                OptionsReference.IsVisible = false;
                try
                {
                    if (App.SessionState.ScrollingOptions.ScrollingOption.Count > 0)
                        CategoriesList = App.SessionState.ScrollingOptions.ScrollingOption.Where((item) => { return item.Type.ToUpper() == "VIDEOPRODUCTCATEGORIES"; }).OrderBy(x => x.Order).ToList();
                    Categories.SetPickerOptions(CategoriesList.OrderBy(x => x.Order).ToList(), ThemeColor, App.ScreenSize.Width);
                }
                catch
                {
                }
                try
                {
                    if (App.SessionState.ProductLinks.ProductLink.Count > 0)
                        ProductsList = App.SessionState.ProductLinks.ProductLink.Where((item) => { return item.Type.ToUpper() == "VIDEOPRODUCT"; }).ToList();
                    ProductsListView.ItemsSource = ProductsList.Where(t => t.Category == CategoriesList[0].Key).OrderBy(x => x.Order).ToList();
                }
                catch
                {
                }
            }
            else if (Pagetype == ProductsPageType.ProductsOptions)
            {
                // No category scroller in this mode; hiding the header also hides the scroller
                // through the binding set in Init.
                CategoryHeader.IsVisible = false;
                ProductsHeader.IsVisible = true;
                ProductsListView.IsVisible = true;
                OptionsReference.IsVisible = true;
                try
                {
                    if (App.SessionState.ProductLinks.ProductLink.Count > 0)
                        ProductsList = App.SessionState.ProductLinks.ProductLink.Where((item) => { return item.Type.ToUpper() == "TREATMENTPRODUCT"; }).ToList();
                    // For each treatment option, the first TREATMENTPRODUCT whose Category equals
                    // the option's ProductName is added. Options with no match add nothing, so the
                    // list can be shorter than TreatmentOptions.
                    foreach (TreatmentOption treatoption in TreatmentOptions)
                    {
                        ProductLink pl = ProductsList.FirstOrDefault((pr) => { return pr.Category == treatoption.ProductName; });
                        if (pl != null)
                            ProductsSelectedList.Add(pl); 
                    }
                    // The matched products are shown in ascending Order, whatever the order of the
                    // treatment options.
                    ProductsListView.ItemsSource = ProductsSelectedList.OrderBy(x => x.Order).ToList();
                }
                catch (Exception)
                {

                }
            }
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Rebuilds the whole phone layout as one vertical stack and replaces the page Content with
        /// it.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            // A 10-unit top spacer that is visible only in ProductsOptions mode, like the
            // info-header grid below.
            ContentView backgroundView = new ContentView() { HeightRequest = 10, IsVisible = (Pagetype == ProductsPageType.ProductsOptions) };
            Grid backColor = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                Padding = 0,
                BackgroundColor = Color.Transparent,
                Margin = 0,
                MinimumHeightRequest = 550,
                ColumnDefinitions =
                                new ColumnDefinitionCollection {
                                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},}
            };
            // The info header sits inside a ContentFrame painted with the theme color, and the
            // grid holding it is hidden outside ProductsOptions mode.
            backColor.Children.Add(new ContentFrame(new List<View> { HeaderI }) { SetBackgroundColor = ThemeColor });
            backColor.IsVisible = (Pagetype == ProductsPageType.ProductsOptions);

            // Stack order from top to bottom: spacer, info header, category header, category
            // scroller, product header, framed product list, options reference, then 30 units of
            // bottom padding.
            StackLayout stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Orientation = StackOrientation.Vertical,
                Children = {
                    backgroundView,
                    backColor,
                    CategoryHeader,
                    Categories,
                    ProductsHeader,
                    new ContentFrame(new List<View>{ProductsListView}),
                    OptionsReference,
                    new ContentView () { HeightRequest = 30 }
                }
            };

            Content = stack;
        }

        /// <summary>
        /// The selection index from the scroller is used as a position in CategoriesList. For
        /// example, index 1 with categories [A, B] shows the products of B. This list keeps the
        /// order of ProductsList and is not re-sorted by Order. Errors are caught and ignored.
        /// </summary>
        private void CategoriesIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ProductsListView.ItemsSource = ProductsList.Where(t => t.Category == CategoriesList[Categories.GetSelectionIndex()].Key).ToList();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses how to open the tapped product from its URL: "pdf" anywhere in it opens a PDF
        /// viewer, "docid" opens it through the system launcher, and anything else opens an in-app
        /// web page.
        /// </summary>
        private async void OnProductSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with a null item; this return
            // makes that second event do nothing.
            if (e.SelectedItem == null)
            {
                return;
            }
            ((ListView)sender).SelectedItem = null;
            if (((beldeLin.Controls.iOnHealingDataEntities.ProductLink)e.SelectedItem).Url.Contains("pdf"))
            {
                string theURL = null;
                string theTitle = null;
                string doctitle = null;
                if (Pagetype == ProductsPageType.ProductsGuide)
                {
                    theURL = ((ProductLink)e.SelectedItem).Url;
                    theTitle = Internationalization.Translate(CLINICALGUIDELINES);
                    doctitle =  ((ProductLink)e.SelectedItem).Label;
                }
                if (Pagetype == ProductsPageType.ProductsVideo)
                {
                    theURL = ((ProductLink)e.SelectedItem).Url;
                    // In video mode the viewer title is the label of the selected category rather
                    // than a translated fixed title.
                    theTitle = CategoriesList[Categories.GetSelectionIndex()].Label;
                    doctitle = ((ProductLink)e.SelectedItem).Label;
                }
                if (Pagetype == ProductsPageType.ProductsOptions)
                {
                    theURL = ((ProductLink)e.SelectedItem).Url;
                    theTitle = Internationalization.Translate(CLINICALGUIDELINES);
                    doctitle = ((ProductLink)e.SelectedItem).Label;
                }

                var input = new PDFViewerViewModel.Input();
                input.Title = theTitle;
                input.Url = theURL;
                
                // Android pushes a dedicated PDF page built from the URL and title; other
                // platforms resolve PDFViewerViewModel's page through FreshMvvm with the same
                // title and URL.
                if (Device.RuntimePlatform == "Android")
                {
                    var page = new belroRel.Pages.PDF.PDFViewerProducts.PDFViewerProducts(theURL, theTitle);
                    await this.Navigation.PushAsync(page);
                }
                else
                {
                    string url = "";
                    url = theURL;
                    var page = FreshPageModelResolver.ResolvePageModel<PDFViewerViewModel>(new PDFViewerViewModel.Input { Title = theTitle, Url = url });
                    await this.Navigation.PushAsync(page);
                }

            }
            else if (((beldeLin.Controls.iOnHealingDataEntities.ProductLink)e.SelectedItem).Url.Contains("docid"))
                await Launcher.OpenAsync(new Uri(((beldeLin.Controls.iOnHealingDataEntities.ProductLink)e.SelectedItem).Url));
            else
            {
                if (Pagetype == ProductsPageType.ProductsGuide)
                {
                    // The push is not awaited (its task is discarded); the page title is
                    // translated from CYLEVANCOM in guide and options modes and taken from the
                    // selected category in video mode.
                    _ = Navigation.PushAsync(new WebViewerPage(new WebPageItem(Internationalization.Translate(CYLEVANCOM), ((ProductLink)e.SelectedItem).Label, ((ProductLink)e.SelectedItem).Url, ThemeColor)), true);
                }
                if (Pagetype == ProductsPageType.ProductsVideo)
                {
                    _ = Navigation.PushAsync(new WebViewerPage(new WebPageItem(CategoriesList[Categories.GetSelectionIndex()].Label, ((ProductLink)e.SelectedItem).Label, ((ProductLink)e.SelectedItem).Url, ThemeColor)), true);
                }
                if (Pagetype == ProductsPageType.ProductsOptions)
                {
                    _ = Navigation.PushAsync(new WebViewerPage(new WebPageItem(Internationalization.Translate(CYLEVANCOM), ((ProductLink)e.SelectedItem).Label, ((ProductLink)e.SelectedItem).Url, ThemeColor)), true);
                }

            }
        }

        private const string CYLEVANCOM = "CYLEVANCOM";
        private const string CLINICALGUIDELINES = "CLINICALGUIDELINES";

        /// <summary>
        /// When the app has timed out, the theme and the disclaimer are skipped. Otherwise the
        /// navigation bar colors are set, and in guide or video mode the disclaimer is shown once.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
                if (Pagetype == ProductsPageType.ProductsGuide)
                {
                    if (AppSettings.ProductDisclaimer == false)
                    {
                        // The flag is set before the alert is shown, so the disclaimer appears
                        // only on the first visit for each mode. Guide and video keep separate
                        // flags but show the same disclaimer text.
                        AppSettings.ProductDisclaimer = true;
                        DisplayOKAlert(TreatmentGuideDisclaimerTitle, TreatmentGuideDisclaimer);
                    }
                }
                else if (Pagetype == ProductsPageType.ProductsVideo)
                {
                    if (AppSettings.ProductVideoDisclaimer == false)
                    {
                        AppSettings.ProductVideoDisclaimer = true;
                        DisplayOKAlert(TreatmentGuideDisclaimerTitle, TreatmentGuideDisclaimer);
                    }
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Android listens to OnIndexSelectedTapped and other platforms to IndexChanged; category
        /// events are wired only in guide and video modes, since the options mode shows no
        /// scroller.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (Categories != null)
            {
                Categories.RegisterEvents();
                if (Pagetype == ProductsPageType.ProductsGuide || Pagetype == ProductsPageType.ProductsVideo)
                {
                    if (Device.RuntimePlatform == "Android")
                        Categories.OnIndexSelectedTapped += CategoriesIndexChanged;
                    else Categories.IndexChanged += CategoriesIndexChanged;
                }
            }

            if (ProductsListView != null)
            {
                ProductsListView.ItemSelected += OnProductSelected;
            }
        }

        /// <summary>
        /// Removes exactly the handlers RegisterEvents added, using the same mode and platform
        /// checks, so that a later RegisterEvents does not attach a second copy of a handler.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (Categories != null)
            {
                Categories.UnRegisterEvents();
                if (Pagetype == ProductsPageType.ProductsGuide || Pagetype == ProductsPageType.ProductsVideo)
                {
                    if (Device.RuntimePlatform == "Android")
                        Categories.OnIndexSelectedTapped -= CategoriesIndexChanged;
                    else Categories.IndexChanged -= CategoriesIndexChanged;
                }
            }

            if (ProductsListView != null)
            {
                ProductsListView.ItemSelected -= OnProductSelected;
            }
        }
    }
}
