/*
 * Lets the user pick a facility type, a wound type, a drainage level and one treatment goal, then
 * filters a table of treatment options read from an embedded text resource and opens a products
 * page with the matching rows sorted by priority. The constructor builds the controls, calls
 * Setlayout and then Populate. Populate fills the three image scrollers from session scrolling
 * options and the goal radio group from session lookups, then parses the resource into
 * TreatmentOption rows. RegisterEvents wires the goal selection and the View Options button;
 * UnRegisterEvents removes the same handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Helpers;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using Xamarin.Forms;
using Size = Xamarin.Forms.Size;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;

namespace belroRel
{
    public class TreatmentGuidePage : iOnHEALINGBasePage
    {

        /// <summary>
        /// These keys are passed to Internationalization.Translate, to the header controls and to
        /// DisplayOKAlert; the View Options key is also used as the button's StyleId and
        /// AutomationId.
        /// </summary>
        const string TreatmentGuideTitle = "TreatmentGuideTitle";
        const string TreatmentGuideBackTitle = "TreatmentGuideBackTitle";
        const string TreatmentGuideHeader = "TreatmentGuideHeader";
        const string TreatmentGuideFacilityType = "TreatmentGuideFacilityType";
        const string TreatmentGuideWoundType = "TreatmentGuideWoundType";
        const string TreatmentGuideDrainage = "TreatmentGuideDrainage";
        const string TreatmentGuideTreatmentGoalHeader = "TreatmentGuideTreatmentGoalHeader";
        const string TreatmentGuideViewOptions = "TreatmentGuideViewOptions";
        const string TreatmentGuideDisclaimerLink = "TreatmentGuideDisclaimerLink";
        const string TreatmentGuideNoneTitle = "TreatmentGuideNoneTitle";
        const string TreatmentGuideNoneWarning = "TreatmentGuideNoneWarning";
        const string TreatmentGuideDisclaimer = "TreatmentGuideDisclaimer";
        const string TreatmentGuideDisclaimerTitle = "TreatmentGuideDisclaimerTitle";

        beldeLin.Controls.InfoHeader Header;
        beldeLin.Controls.Header FacilityTypeHeader;
        beldeLin.Controls.ImageHorizontalScroller FacilityTypes;
        beldeLin.Controls.Header WoundTypeHeader;
        beldeLin.Controls.ImageHorizontalScroller WoundTypes;
        beldeLin.Controls.Header DrainageHeader;
        beldeLin.Controls.ImageHorizontalScroller Drainages;
        beldeLin.Controls.Header TreatmentGoalHeader;
        /// <summary>
        /// Holds the treatment goal choice; OnViewOptionsEvent reads only Value[0] from it.
        /// </summary>
        beldeLin.Controls.RadioButtonGroup TreatmentGoalptions;
        Xamarin.Forms.Button ViewOptions;

        /// <summary>
        /// These lists must stay in the same order they were given to SetPickerOptions, because
        /// OnViewOptionsEvent uses each scroller's selection index to look up the matching entry
        /// here.
        /// </summary>
        List<ScrollingOption> FacilityTypesList;
        List<ScrollingOption> WoundTypesList;
        List<ScrollingOption> DrainagesList;
        /// <summary>
        /// One entry per line of the embedded treatment guide resource, rebuilt on every Populate
        /// call.
        /// </summary>
        List<TreatmentOption> TreatmentOptions;

        public TreatmentGuidePage() : base()
        {
            // Set first because the View Options button's background and the header frame in the
            // phone layout both read ThemeColor.
            ThemeColor = beldeLin.Styles.IonColors.ProductNavigatorThemeBackgroundColor;

            this.Title = beldeLin.Languages.Internationalization.Translate(TreatmentGuideTitle);
            NavigationPage.SetBackButtonTitle(this, beldeLin.Languages.Internationalization.Translate(TreatmentGuideBackTitle));

            Header = new beldeLin.Controls.InfoHeader(TreatmentGuideHeader, "InformationHelp.png");
            FacilityTypeHeader = new beldeLin.Controls.Header(TreatmentGuideFacilityType, true, LabelTypeStyle.DropDownLabel, LabelTypeViewStyle.Error);
            FacilityTypes = new beldeLin.Controls.ImageHorizontalScroller(new Size(174, 110), true);
            WoundTypeHeader = new beldeLin.Controls.Header(TreatmentGuideWoundType, true, LabelTypeStyle.DropDownLabel, LabelTypeViewStyle.Error);
            WoundTypes = new beldeLin.Controls.ImageHorizontalScroller(new Size(174, 110), true);
            DrainageHeader = new beldeLin.Controls.Header(TreatmentGuideDrainage, true, LabelTypeStyle.DropDownLabel, LabelTypeViewStyle.Error);

            Drainages = new beldeLin.Controls.ImageHorizontalScroller(new Size(174, 110), true);
            TreatmentGoalHeader = new beldeLin.Controls.Header(TreatmentGuideTreatmentGoalHeader, true, LabelTypeStyle.DropDownLabel, LabelTypeStyle.ErrorLatch, LabelTypeViewStyle.Error);
            // Single selection is enabled and the top separator hidden; the selected image name
            // gives the chosen circle its theme look.
            TreatmentGoalptions = new RadioButtonGroup(RadioButtonLabelTypeStyle.SingleSelectHeader, RadioButtonLabelTypeStyle.Option, RadioButtonLabelTypeStyle.Disclaimer)
            {
                WithSingleSelection = true,
                HiddenTopSeparator = true,
                SelectedColorTheme = "ProductNavigatorBlueCircleSelected.png",
            };

            ViewOptions = new Xamarin.Forms.Button
            {
                StyleId = TreatmentGuideViewOptions,
                AutomationId = TreatmentGuideViewOptions,
                Text = beldeLin.Languages.Internationalization.Translate(TreatmentGuideViewOptions),
                Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };
            // Setlayout runs before Populate, so the controls are already placed when Populate
            // fills them with options.
            Setlayout();
            Populate();
        }
        public void Populate()
        {
            try
            {

                // When the session holds no scrolling options, the three lists are not assigned
                // here and are passed to SetPickerOptions as they stand (null on first
                // construction); any exception is swallowed by the empty catch.
                if (App.SessionState.ScrollingOptions.ScrollingOption.Count > 0)
                {
                    // The Type match upper-cases the stored type, so "WoundTypes" and "WOUNDTYPES"
                    // both match; sorting by Order fixes the scroller order, e.g. items with Order
                    // 3, 1, 2 are shown and indexed as 1, 2, 3.
                    FacilityTypesList = App.SessionState.ScrollingOptions.ScrollingOption.Where(item => item.Type.ToUpper() == "PRODUCTSELECTIONFACILITYTYPES").OrderBy(x => x.Order).ToList();
                    WoundTypesList = App.SessionState.ScrollingOptions.ScrollingOption.Where(item => item.Type.ToUpper() == "WOUNDTYPES").OrderBy(x => x.Order).ToList();
                    DrainagesList = App.SessionState.ScrollingOptions.ScrollingOption.Where(item => item.Type.ToUpper() == "DRAINAGES").OrderBy(x => x.Order).ToList();


                }
                FacilityTypes.SetPickerOptions(FacilityTypesList, ThemeColor, App.ScreenSize.Width);
                WoundTypes.SetPickerOptions(WoundTypesList, ThemeColor, App.ScreenSize.Width);
                Drainages.SetPickerOptions(DrainagesList, ThemeColor, App.ScreenSize.Width);

            }
            catch
            { }
            // Kept in a separate try so a failure while filling the scrollers does not stop the
            // goal options from loading.
            try
            {
                List<LookupItem> gmdnCategoriesList = new List<LookupItem>();


                if (App.SessionState.Lookups.Lookup.Count > 0)
                {
                    gmdnCategoriesList = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "TREATMENT_GOAL").OrderBy(x => x.LookupSort).ToList();
                }
                // With no TREATMENT_GOAL lookups SetOptions is never called, so the group has no
                // choices and Validate flags the goal header.
                if (gmdnCategoriesList.Count > 0)
                {
                    List<PickerOption> picks = new List<PickerOption>();
                    foreach (var item in gmdnCategoriesList)
                    {
                        // Description is the text shown; Value is the key that OnViewOptionsEvent
                        // compares with "Microbial", "Stalled" and the other goal names.
                        picks.Add(new PickerOption { Description = item.LookupDescription, Value = item.LookupValue });
                    }
                    TreatmentGoalptions.SetOptions(picks, false, "", "", "", 1, 1);
                }
            }
            catch
            { }

            TreatmentOptions = new List<TreatmentOption>();
            var assembly = typeof(App).GetTypeInfo().Assembly;
            // The resource name is built from the current country, e.g. country "XX" gives
            // "belroRel.TreatmentData.treatmentguide_XX.txt"; if no such resource exists, the
            // default country's file is opened instead. Exceptions from this part are not caught
            // here.
            Stream stream = assembly.GetManifestResourceStream("belroRel.TreatmentData.treatmentguide_" + AppSettings.Country + ".txt");
            if (stream == null)
            { stream = assembly.GetManifestResourceStream("belroRel.TreatmentData.treatmentguide_" + AppSettings.countryDefault + ".txt"); }
            using (var reader = new System.IO.StreamReader(stream))
            {
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    // Each line is split on plain commas, so no field, including the product name,
                    // may contain a comma.
                    var values = line.Split(',');
                    // Expects at least 23 fields: 0 to 18 are flags in constructor order, 19 is
                    // the product name, 20 and 21 are Acute and PostAcute, and 22 is the integer
                    // priority. A flag is true only when its trimmed text is exactly "1", so "0",
                    // "", "true" all give false; a field " 5 " at index 22 becomes priority 5.
                    // Fewer fields or a non-numeric priority throw.
                    TreatmentOptions.Add(new TreatmentOption((values[0].Trim() == "1" ? true : false), (values[1].Trim() == "1" ? true : false), (values[2].Trim() == "1" ? true : false), (values[3].Trim() == "1" ? true : false), (values[4].Trim() == "1" ? true : false), (values[5].Trim() == "1" ? true : false), (values[6].Trim() == "1" ? true : false), (values[7].Trim() == "1" ? true : false), (values[8].Trim() == "1" ? true : false), (values[9].Trim() == "1" ? true : false), (values[10].Trim() == "1" ? true : false), (values[11].Trim() == "1" ? true : false), (values[12].Trim() == "1" ? true : false), (values[13].Trim() == "1" ? true : false), (values[14].Trim() == "1" ? true : false), (values[15].Trim() == "1" ? true : false), (values[16].Trim() == "1" ? true : false), (values[17].Trim() == "1" ? true : false), (values[18].Trim() == "1" ? true : false), values[19].Trim(), (values[20].Trim() == "1" ? true : false), (values[21].Trim() == "1" ? true : false), Convert.ToInt32(values[22].Trim())));
                }
            }

        }

        /// <summary>
        /// The tablet layout adds nothing beyond the base page.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // The inner stack holds the form: spacer, info header in a themed frame, the three
            // header and scroller pairs, the goal header and the goal group, then a bottom spacer.
            StackLayout layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                        new ContentView { HeightRequest = 10},
                        new ContentFrame(new List<View> { Header }){ SetBackgroundColor = ThemeColor },
                        FacilityTypeHeader,
                        FacilityTypes,
                        WoundTypeHeader,
                        WoundTypes,
                        DrainageHeader,
                        Drainages,
                        TreatmentGoalHeader,
                        new ContentFrame(new List<View> { TreatmentGoalptions }),
                        new ContentView { HeightRequest = 30 },


                    }
            };
            // Only the form scrolls; it is stored in the inherited scrollView field.
            scrollView = new CustomScrollView
            {
                Content = layout
            };
            // The outer stack keeps the View Options button and the footer outside the scroll
            // area, with an expanding filler pushing them to the bottom.
            layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                        scrollView,
                        new ContentView { VerticalOptions = LayoutOptions.FillAndExpand},
                        ViewOptions,
                        SetiPhoneXFooter(),

                    }
            };
            this.Content = layout;


        }
        /// <summary>
        /// Only the treatment goal is checked here; facility, wound and drainage selections are not
        /// validated and are handled by the catch in OnViewOptionsEvent.
        /// </summary>
        public bool Validate()
        {

            // inError is only set here, never cleared, when a goal is selected.
            if (TreatmentGoalptions.Value.Count == 0) { TreatmentGoalHeader.inError = true; }
            if (ScrollIfError(TreatmentGoalHeader)) { return false; }
            return true;
        }
        /// <summary>
        /// The event handler is async void but awaits nothing; PushAsync is started without being
        /// awaited.
        /// </summary>
        public async void OnViewOptionsEvent(object sender, EventArgs e)
        {
            if (!Validate()) { DisplayOKAlert("ValidationTitle", "ValidationMessage"); return; }

            try
            {
                // If a selection index falls outside its list, or a list is null, an exception is
                // thrown and the catch shows the same "none found" alert as an empty result.
                string factype = FacilityTypesList[FacilityTypes.GetSelectionIndex()].Key.Trim();
                string wndtype = WoundTypesList[WoundTypes.GetSelectionIndex()].Key.Trim();
                string drain = DrainagesList[Drainages.GetSelectionIndex()].Key.Trim();
                string expstruc = TreatmentGoalptions.Value[0];
                // A row is kept only when every category matches, and within a category only the
                // flag named by the selected key counts. Example: "PostAcute", "VLU", "Heavy" and
                // "Exudate" keep rows with PostAcute, VLU, DrainageHeavy and Exudate all true.
                // Keys compare case-sensitively, so an unknown key makes its category false and no
                // row matches.
                List<TreatmentOption> TreatmentOption = TreatmentOptions.Where(prod =>
                   ((factype.Equals("Acute") ? prod.Acute : false) || (factype.Equals("PostAcute") ? prod.PostAcute : false))
                    && ((wndtype.Equals("AU") ? prod.AU : false)
                    || (wndtype.Equals("DFU1") ? prod.DFU1 : false)
                    || (wndtype.Equals("DFU2") ? prod.DFU2 : false)
                    || (wndtype.Equals("DFU3") ? prod.DFU3 : false)
                    || (wndtype.Equals("DFU4") ? prod.DFU4 : false)
                    || (wndtype.Equals("NHSU") ? prod.NHSU : false)
                    || (wndtype.Equals("PU") ? prod.PU : false)
                    || (wndtype.Equals("VLU") ? prod.VLU : false)
                    || (wndtype.Equals("General") ? prod.General : false)
                    ) && ((drain.Equals("None") ? prod.DrainageNone : false)
                    || (drain.Equals("Light") ? prod.DrainageLight : false)
                    || (drain.Equals("Medium") ? prod.DrainageMedium : false)
                    || (drain.Equals("Heavy") ? prod.DrainageHeavy : false))

                    && ((expstruc.Equals("Microbial") ? prod.Microbial : false)
                    || (expstruc.Equals("Stalled") ? prod.Stalled : false)
                    || (expstruc.Equals("Exudate") ? prod.Exudate : false)
                    || (expstruc.Equals("Granulation") ? prod.Granulation : false)
                    || (expstruc.Equals("Epidermal") ? prod.Epidermal : false)
                    || (expstruc.Equals("Compression") ? prod.Compression : false))
                 ).OrderBy(p => p.PriorityOrder).ToList();
                // Matches go to the products page already ordered by PriorityOrder, lowest first.
                if (TreatmentOption.Count > 0)
                {
                    this.Navigation.PushAsync(new ProductsPage(ProductsPageType.ProductsOptions, TreatmentOption));

                }
                else
                {
                    DisplayOKAlert(TreatmentGuideNoneTitle, TreatmentGuideNoneWarning);
                }
            }
            catch
            {
                DisplayOKAlert(TreatmentGuideNoneTitle, TreatmentGuideNoneWarning);

            }
        }
        /// <summary>
        /// Theming and the disclaimer are skipped when the session has timed out.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

                // The flag is stored before the alert appears, so the disclaimer shows only on the
                // first appearance while the setting stays true.
                if (!AppSettings.ProductSelectionDisclaimer)
                {
                    AppSettings.ProductSelectionDisclaimer = true;
                    DisplayOKAlert(TreatmentGuideDisclaimerTitle, TreatmentGuideDisclaimer);
                }
            }
        }


        /// <summary>
        /// The time-out check is followed by an empty block, so this override only runs the base
        /// behavior.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (!AppSettings.TimedOut)
            { }
        }
        /// <summary>
        /// Shows the same disclaimer as the first-appearance alert, on demand.
        /// </summary>
        public void OnDisclaimerLink(object sender, System.EventArgs e)
        {

            DisplayOKAlert(TreatmentGuideDisclaimerTitle, TreatmentGuideDisclaimer);
        }
        /// <summary>
        /// inEntered follows whether any goal is currently selected.
        /// </summary>
        public void OnTreatmentGoalChanged(object sender, System.EventArgs e)
        {
            if (TreatmentGoalptions.Value.Count == 0) { TreatmentGoalHeader.inEntered = false; }
            else { TreatmentGoalHeader.inEntered = true; }
        }
        /// <summary>
        /// ******************************
        /// * Events
        /// ******************************
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            // Each control is null-checked before its handlers are registered.
            if (FacilityTypes != null) { FacilityTypes.RegisterEvents(); }
            if (WoundTypes != null) { WoundTypes.RegisterEvents(); }
            if (Drainages != null) { Drainages.RegisterEvents(); }
            // The SelectionChanged subscription is paired with the removal in UnRegisterEvents;
            // keeping both sides matching stops the handler from being added twice.
            if (TreatmentGoalptions != null) { TreatmentGoalptions.RegisterEvents(); this.TreatmentGoalptions.SelectionChanged += OnTreatmentGoalChanged; }
            if (ViewOptions != null) { ViewOptions.Clicked += OnViewOptionsEvent; }

        }
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (FacilityTypes != null) { FacilityTypes.UnRegisterEvents(); }
            if (WoundTypes != null) { WoundTypes.UnRegisterEvents(); }
            if (Drainages != null) { Drainages.UnRegisterEvents(); }

            if (TreatmentGoalptions != null) { TreatmentGoalptions.UnRegisterEvents(); this.TreatmentGoalptions.SelectionChanged -= OnTreatmentGoalChanged; }
            // Removing the Clicked handler here mirrors RegisterEvents, so one click does not run
            // OnViewOptionsEvent more than once.
            if (ViewOptions != null) { ViewOptions.Clicked -= OnViewOptionsEvent; }

        }

    }


    /// <summary>
    /// One row of the treatment guide: wound type flags, drainage flags, treatment goal flags,
    /// facility flags, the product name and a sort priority, each matched by OnViewOptionsEvent
    /// against the user's selections.
    /// </summary>
    public class TreatmentOption
    {
        public bool General { get; set; }
        public bool VLU { get; set; }
        public bool DFU1 { get; set; }
        public bool DFU2 { get; set; }
        public bool DFU3 { get; set; }
        public bool DFU4 { get; set; }
        public bool PU { get; set; }
        public bool NHSU { get; set; }
        public bool AU { get; set; }
        public bool DrainageNone { get; set; }
        public bool DrainageLight { get; set; }
        public bool DrainageMedium { get; set; }
        public bool DrainageHeavy { get; set; }
        public bool Microbial { get; set; }
        public bool Stalled { get; set; }
        public bool Exudate { get; set; }
        public bool Granulation { get; set; }
        public bool Epidermal { get; set; }
        public bool Compression { get; set; }
        public string ProductName { get; set; }
        public bool Acute { get; set; }
        public bool PostAcute { get; set; }
        public int PriorityOrder { get; set; }
        public TreatmentOption() { }
        /// <summary>
        /// Parameter order matches the column order Populate reads from the resource file, so any
        /// change here must be mirrored in Populate's index mapping.
        /// </summary>
        public TreatmentOption(
            bool _General,
            bool _VLU,
            bool _DFU1,
            bool _DFU2,
            bool _DFU3,
            bool _DFU4,
            bool _PU,
            bool _NHSU,
            bool _AU,
            bool _DrainageNone,
            bool _DrainageLight,
            bool _DrainageMedium,
            bool _DrainageHeavy,
            bool _Microbial,
            bool _Stalled,
            bool _Exudate,
            bool _Granulation,
            bool _Epidermal,
            bool _Compression,
            string _ProductName,
            bool _Acute,
            bool _PostAcute,
            int _PriorityOrder)
        {
            General = _General;
            VLU = _VLU;
            DFU1 = _DFU1;
            DFU2 = _DFU2;
            DFU3 = _DFU3;
            DFU4 = _DFU4;
            PU = _PU;
            NHSU = _NHSU;
            AU = _AU;

            DrainageNone = _DrainageNone;
            DrainageLight = _DrainageLight;
            DrainageMedium = _DrainageMedium;
            DrainageHeavy = _DrainageHeavy;

            Microbial = _Microbial;
            Stalled = _Stalled;
            Exudate = _Exudate;
            Granulation = _Granulation;
            Epidermal = _Epidermal;
            Compression = _Compression;

            ProductName = _ProductName;

            Acute = _Acute;
            PostAcute = _PostAcute;

            PriorityOrder = _PriorityOrder;
        }
    }
}
