/*
 * Shows a clinical information summary for an order: six question sections (previous NPWT,
 * nutrition, earlier therapies, comorbidities, osteomyelitis, contributing causes) followed by one
 * block per wound. The constructor first gathers the ten per-wound lists of the response into
 * woundsList through GetWoundWiseData. InitializeComponents then creates the headers and fields,
 * lays them out and fills them. Populate reads each section value from the first clinicalData
 * record, turns coded numbers into words through GetIntValueFromDouble and
 * GetYesOrNoTextFromIndex, and hides rows that the answers make irrelevant. The wound blocks are
 * added last and depend on woundsList being complete before Populate runs.
 */
using System;
using System.Collections.Generic;
using beldeLin.Languages;
using Xamarin.Forms;
using belroRel;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls;
using beldeLin.Styles;

namespace belroRel.Views
{
    /// <summary>
    /// The page's content is built once, from the response passed to the constructor.
    /// </summary>
    public class ClinicalInfoOverviewPages : iOnHEALINGBasePage
    {
        /// <summary>
        /// Most constants below are translation keys passed to Internationalization.Translate.
        /// OrderTherapyOtherTherapies, OrderTherapyIsComorbititiesDiabeticProgram and
        /// OrderTherapyOsteomyelitisIndicate instead hold the label text itself, and FieldView
        /// receives them without translation.
        /// </summary>
        const string OrderTherapyOverviewTitle = "ClinicalOverviewTitle";
        const string OrderTherapyOverviewBackTitle = "OrderTherapyOverviewBackTitle";

        const string OrderTherapyPreviousNPWTHeader = "CreateOrderTherapyPreviousNPWTHeader";
        const string OrderTherapyCareSettingName = "CreateOrderTherapyCareSettingName";
        const string OrderTherapyIsNPWT = "CreateOrderTherapyIsNPWT";
        const string CreateOrderTherapyDateInitiated = "CreateOrderTherapyDateInitiated";

        const string OrderTherapyNutritionHeader = "CreateOrderTherapyNutritionHeader";
        const string OrderTherapyNutritionActionsTaken = "CreateOrderTherapyNutritionActionsTaken";
        const string OrderTherapyIsNutrition = "CreateOrderTherapyIsNutrition";

        const string OrderTherapyPreviousTherapiesHeader = "CreateOrderTherapyPreviousTherapiesHeader";
        const string OrderTherapyOtherTherapies = "Indicate other therapies that have been previously tried and/or failed to maintain a moist wound environment:";
        const string OrderTherapyOtherTherapiesPreventedConditions = "CreateOrderTherapyOtherTherapiesPreventedConditions";

        const string OrderTherapyComorbiditiesHeader = "CreateOrderTherapyComorbiditiesHeader";
        const string OrderTherapyComorbidities = "CreateOrderTherapyComorbidities";
        const string OrderTherapyIsComorbititiesDiabeticProgram = "Is the patient on a comprehensive diabetic management program?";

        const string OrderTherapyOsteomyelitisHeader = "CreateOrderTherapyOsteomyelitisHeader";
        const string CreateOrderTherapyOsteomyelitis = "CreateOrderTherapyOsteomyelitis";
        const string OrderTherapyIsAdministered = "CreateOrderTherapyIsAdministered";
        const string OrderTherapyOsteomyelitisIndicate = "Indicate Treatment Regimen:";

        const string OrderTherapyContributeCauseHeader =
         "CreateOrderTherapyContributeCauseHeader";
        const string CreateOrderTherapyIsAccident = "CreateOrderTherapyIsAccident";
        const string OrderTherapyAccidentTypeHeader = "CreateOrderTherapyAccidentTypeHeader";
        const string OrderTherapyDateOfAccident = "CreateOrderTherapyDateOfAccident";

        /// <summary>
        /// Each section is a Header followed by FieldViews. InitializeComponents creates them and
        /// Populate sets their Value or hides them, so they are null until InitializeComponents has
        /// run.
        /// </summary>
        Header PreviousNPWTHeader;
        FieldView IsNPWT;
        FieldView CareSettingName;
        FieldView DateInitiated;

        Header NutritionHeader;
        FieldView IsNutrition;
        FieldView NutritionActionsTaken;

        Header PreviousTherapiesHeader;
        FieldView OtherTherapies;
        FieldView OtherTherapiesPreventedConditions;

        Header ComorbiditiesHeader;
        FieldView ComorbiditiesOptions;
        FieldView IsComorbititiesDiabeticProgram;

        Header OsteomyelitisHeader;
        FieldView IsOsteomyelitis;
        FieldView OsteomyelitisIndicate;
        FieldView IsAdminstered;

        Header ContributeCauseHeader;
        FieldView IsAccident;
        FieldView DateOfAccident;
        FieldView AccidentType;

        /// <summary>
        /// stackLayout is the page's root column, built in SetPhoneLayout. woundsLayout sits at the
        /// end of that column and receives one child per wound in Populate.
        /// </summary>
        StackLayout stackLayout;
        StackLayout woundsLayout;


        /// <summary>
        /// This is the source data for every section. Populate reads only clinicalData[0] from it.
        /// </summary>
        ClinicalInfoResponse clinicalInfoResponse;
        /// <summary>
        /// Holds the wounds taken from the response in wound1data to wound10data order. A wound's
        /// position in this list, not its source slot, gives the number in its header.
        /// </summary>
        List<Wound> woundsList;


        public ClinicalInfoOverviewPages(ClinicalInfoResponse _clinicalInfoResponse, Color ThemeColor) : base()
        {
            this.ThemeColor = ThemeColor;
            clinicalInfoResponse = _clinicalInfoResponse;
            Title = Internationalization.Translate(OrderTherapyOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(OrderTherapyOverviewBackTitle));

            // The list must exist before the GetWoundWiseData calls, which append to it.
            woundsList = new List<Wound>();

            // Slots are read in fixed order from 1 to 10, and an empty or unavailable slot adds
            // nothing, so later wounds move up. For example, with data only in wound1data and
            // wound3data, the list holds two wounds, shown as WOUND : 1 and WOUND : 2.
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound1data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound2data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound3data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound4data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound5data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound6data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound7data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound8data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound9data);
            GetWoundWiseData(clinicalInfoResponse.ClinicalInformation.wound10data);

            // This runs after the wound list is complete, because Populate, reached from
            // InitializeComponents, builds the wound blocks from woundsList.
            InitializeComponents();
        }

        /// <summary>
        /// Turns the first record of one wound slot into a Wound and appends it to woundsList; a
        /// second record can override the debridement fields. Any exception during the conversions
        /// is caught below and the wound is left out, because the Add is the final step.
        /// </summary>
        private void GetWoundWiseData(List<Wounddata> itemsList)
        {
            try
            {
                // A null or empty slot means there is no wound, and the method returns without
                // adding anything.
                if (itemsList != null && itemsList.Count > 0)
                {
                    // Only the first record supplies the wound's values. Records after the second
                    // are never read.
                    var currentItem = itemsList[0];


                    // A non-empty WOUND_NOT_AVAILABLE marks the slot as having no wound, so the
                    // record is skipped.
                    if (currentItem != null && string.IsNullOrEmpty(currentItem.WOUND_NOT_AVAILABLE))
                    {
                        Wound obj = new Wound();

                        obj.WOUNDTHICKNESS = Convert.ToInt32(currentItem.WOUNDTHICKNESS);
                        obj.DEBRIDEMENTATTEMPT = Convert.ToInt32(currentItem.DEBRIDEMENTATTEMPT);
                        obj.DEBRIDEMENTTYPE = currentItem.DEBRIDEMENTTYPE ?? "";
                        obj.STAGEMOISTUREMANAGEMENT = Convert.ToInt32(currentItem.STAGEMOISTUREMANAGEMENT);
                        // Tunneling areas go through ToInt32OrZero, so an unreadable area becomes
                        // 0 rather than discarding the wound.
                        obj.WOUNDTUNNELINGLOCATION2AREA = ToInt32OrZero(currentItem.WOUNDTUNNELINGLOCATION2AREA);
                        obj.VENUSSTATISULCERBANDAGEAPPLIED = Convert.ToInt32(currentItem.VENUSSTATISULCERBANDAGEAPPLIED);
                        obj.WOUNDMUSCLEEXPOSED = Convert.ToInt32(currentItem.WOUNDMUSCLEEXPOSED);
                        obj.VENUSSTATISELEVATIONENCORAGED = Convert.ToInt32(currentItem.VENUSSTATISELEVATIONENCORAGED);
                        obj.SURGICALLYCREATED = Convert.ToInt32(currentItem.SURGICALLYCREATED);
                        obj.STAGETURNEDORPOSITIONED = Convert.ToInt32(currentItem.STAGETURNEDORPOSITIONED);
                        obj.STAGEULCERLOCATION = Convert.ToInt32(currentItem.STAGEULCERLOCATION);
                        obj.WOUNDLOCATION = currentItem.WOUNDLOCATION;
                        obj.WOUNDUNDERMININGLOCATION2AREA = currentItem.WOUNDUNDERMININGLOCATION2AREA;
                        // An empty, null or unreadable depth string becomes 0.0, so a
                        // missing depth shows as zero instead of stopping the conversion.
                        obj.WOUNDUNDERMININGLOCATION2DEPTH = ToDoubleOrZero(currentItem.WOUNDUNDERMININGLOCATION2DEPTH);
                        obj.DIABETICULCER = Convert.ToInt32(currentItem.DIABETICULCER);
                        obj.WOUNDLENGTH = currentItem.WOUNDLENGTH;
                        obj.ESCHAR = Convert.ToInt32(currentItem.ESCHAR);
                        obj.WOUNDTYPE = currentItem.WOUNDTYPE;
                        obj.WOUNDWIDTH = currentItem.WOUNDWIDTH;
                        obj.WOUNDUNDERMININGLOCATION1AREA = currentItem.WOUNDUNDERMININGLOCATION1AREA;
                        obj.DEBRIDEMENTREQUIRED = Convert.ToInt32(currentItem.DEBRIDEMENTREQUIRED);
                        // The same 0.0 rule applies to this depth.
                        obj.WOUNDTUNNELINGLOCATION1DEPTH = ToDoubleOrZero(currentItem.WOUNDTUNNELINGLOCATION1DEPTH);
                        obj.STAGEGREATERTHANTHIRTYDAYS = Convert.ToInt32(currentItem.STAGEGREATERTHANTHIRTYDAYS);
                        obj.NULCERPRESSUREREDUCTION = Convert.ToInt32(currentItem.NULCERPRESSUREREDUCTION);
                        obj.WOUNDMEASUREMENTDATE = currentItem.WOUNDMEASUREMENTDATE;
                        // The same 0.0 rule applies to this depth.
                        obj.WOUNDTUNNELINGLOCATION2DEPTH = ToDoubleOrZero(currentItem.WOUNDTUNNELINGLOCATION2DEPTH);
                        obj.ARTERIALULCERPRESSURERELIEVED = Convert.ToInt32(currentItem.ARTERIALULCERPRESSURERELIEVED);
                        // A null value for this depth becomes 0 through the null-coalescing
                        // operator.
                        obj.WOUNDUNDERMININGLOCATION1DEPTH = currentItem.WOUNDUNDERMININGLOCATION1DEPTH??0;
                        obj.WOUNDEXUDATEAPPEARANCE = currentItem.WOUNDEXUDATEAPPEARANCE;
                        obj.WOUNDDEPTH = currentItem.WOUNDDEPTH;
                        obj.WOUNDAGE = currentItem.WOUNDAGE;
                        obj.WOUNDTUNNELINGLOCATION1AREA = ToInt32OrZero(currentItem.WOUNDTUNNELINGLOCATION1AREA);
                        obj.WOUNDUNDERMININGPRESENT = Convert.ToInt32(currentItem.WOUNDUNDERMININGPRESENT);
                        obj.WOUNDBEDTOTAL = currentItem.WOUNDBEDTOTAL;
                        obj.WOUNDTUNNELINGPRESENT = Convert.ToInt32(currentItem.WOUNDTUNNELINGPRESENT);
                        obj.DEBRIDEMENTDATE = currentItem.DEBRIDEMENTDATE;
                        obj.SURGICALPROCEDURE = currentItem.SURGICALPROCEDURE;
                        obj.SURGICALPROCEDUREDATE = currentItem.SURGICALPROCEDUREDATE;
                        obj.WOUNDEXUDATEAMOUNT = currentItem.WOUNDEXUDATEAMOUNT;
                        obj.WOUNDLOCATIONASWRITTEN = currentItem.WOUNDLOCATIONWRITTEN;

                        // When a second record exists, its debridement values replace the first
                        // record's only if both records carry the same non-null DEBRIDEMENTDATE.
                        // Otherwise the first record's values stay.
                        if (itemsList.Count > 1)
                        {
                            // A null date on either side skips the override. For example, if both
                            // records have the same date and the second record's
                            // DEBRIDEMENTATTEMPT differs from the first's, obj ends up with the
                            // second record's value.
                            if (itemsList[0].DEBRIDEMENTDATE != null && itemsList[1].DEBRIDEMENTDATE != null && itemsList[0].DEBRIDEMENTDATE.Equals(itemsList[1].DEBRIDEMENTDATE))
                            {
                                // These three values are copied from the second record as they
                                // are, without the Convert.ToInt32 or empty-string handling
                                // applied to the first record.
                                obj.DEBRIDEMENTATTEMPT = itemsList[1].DEBRIDEMENTATTEMPT;
                                obj.DEBRIDEMENTREQUIRED = itemsList[1].DEBRIDEMENTREQUIRED;
                                obj.DEBRIDEMENTTYPE = itemsList[1].DEBRIDEMENTTYPE;

                            }
                        }

                        // Because the Add comes last, a wound is listed only after every
                        // conversion above has succeeded.
                        woundsList?.Add(obj);
                    }

                }



            }
            catch (Exception ex)
            {
                // Catching here keeps one bad wound from stopping the constructor, and the next
                // slot is still processed.
                var msg = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Creates every header and field with its label, then lays out and fills the page. The
        /// layout code references these controls and Populate writes to them, so they must be
        /// created first.
        /// </summary>
        void InitializeComponents()
        {
            // NPWT 
            PreviousNPWTHeader = new Header(Internationalization.Translate(OrderTherapyPreviousNPWTHeader), true, LabelTypeStyle.H4, LabelTypeViewStyle.TextBlueBold);

            // Labels for translated rows are looked up once, here, when the control is built.
            IsNPWT = new FieldView(Internationalization.Translate(OrderTherapyIsNPWT)) { HiddenTopSeparator = true, };
            CareSettingName = new FieldView(Internationalization.Translate(OrderTherapyCareSettingName)) { HiddenTopSeparator = true, };
            DateInitiated = new FieldView(Internationalization.Translate(CreateOrderTherapyDateInitiated)) { HiddenTopSeparator = true, };

            // Nutrition 
            NutritionHeader = new Header(Internationalization.Translate(OrderTherapyNutritionHeader), true, LabelTypeStyle.H4, LabelTypeViewStyle.TextBlueBold);
            IsNutrition = new FieldView(Internationalization.Translate(OrderTherapyIsNutrition)) { HiddenTopSeparator = true, };
            NutritionActionsTaken = new FieldView(Internationalization.Translate(OrderTherapyNutritionActionsTaken)) { HiddenTopSeparator = true, };

            // Other Treatment Therapies
            PreviousTherapiesHeader = new Header(Internationalization.Translate(OrderTherapyPreviousTherapiesHeader), true, LabelTypeStyle.H4, LabelTypeViewStyle.TextBlueBold);
            // This label and two others in this method use the raw constant text rather than a
            // translation lookup.
            OtherTherapies = new FieldView(OrderTherapyOtherTherapies) { HiddenTopSeparator = true, };
            OtherTherapiesPreventedConditions = new FieldView(Internationalization.Translate(OrderTherapyOtherTherapiesPreventedConditions)) { HiddenTopSeparator = true, };

            // Comobodities 
            ComorbiditiesHeader = new Header(Internationalization.Translate(OrderTherapyComorbiditiesHeader), true, LabelTypeStyle.H4, LabelTypeViewStyle.TextBlueBold);
            ComorbiditiesOptions = new FieldView(Internationalization.Translate(OrderTherapyComorbidities)) { HiddenTopSeparator = true, };
            IsComorbititiesDiabeticProgram = new FieldView(OrderTherapyIsComorbititiesDiabeticProgram) { HiddenTopSeparator = true, };

            //Osteomyelits
            OsteomyelitisHeader = new Header(Internationalization.Translate(OrderTherapyOsteomyelitisHeader), true, LabelTypeStyle.H4, LabelTypeViewStyle.TextBlueBold);
            IsOsteomyelitis = new FieldView(Internationalization.Translate(CreateOrderTherapyOsteomyelitis)) { HiddenTopSeparator = true, };
            OsteomyelitisIndicate = new FieldView(OrderTherapyOsteomyelitisIndicate) { HiddenTopSeparator = true, };
            IsAdminstered = new FieldView(Internationalization.Translate(OrderTherapyIsAdministered)) { HiddenTopSeparator = true, };

            // Factors Contributing
            ContributeCauseHeader = new Header(Internationalization.Translate(OrderTherapyContributeCauseHeader), true, LabelTypeStyle.H4, LabelTypeViewStyle.TextBlueBold);
            IsAccident = new FieldView(Internationalization.Translate(CreateOrderTherapyIsAccident)) { HiddenTopSeparator = true, };
            // DateOfAccident and AccidentType are the only fields created without
            // HiddenTopSeparator = true.
            DateOfAccident = new FieldView(Internationalization.Translate(OrderTherapyDateOfAccident));
            AccidentType = new FieldView(Internationalization.Translate(OrderTherapyAccidentTypeHeader));

            // woundsLayout is created here, before Setlayout and Populate, because SetPhoneLayout
            // puts it at the end of the page column and Populate adds the wound blocks to it.
            woundsLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            // Populate comes next. It only sets values and visibility and adds wound blocks, so it
            // relies on every control created above.
            Setlayout();
            Populate();
        }

        /// <summary>
        /// Builds the page as a vertical column: six header-plus-frame sections in fixed order,
        /// then the wound container, all wrapped in a scroll view. It references the fields created
        /// in InitializeComponents.
        /// </summary>
        public override void SetPhoneLayout()
        {
            // The base layout runs first, and this override then sets Content itself.
            base.SetPhoneLayout();

            // After the sections comes an empty ContentView with FillAndExpand, which takes up any
            // vertical space left below the content.
            stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children = {
                                new ContentVerticalStartLayout(new List<View> {
                                    PreviousNPWTHeader,
                                    new ContentFrame(new List<View>
                                    {
                                        IsNPWT,
                                        CareSettingName,
                                        DateInitiated
                                    }),
                                    NutritionHeader,
                                    new ContentFrame(new List<View>
                                    {
                                        IsNutrition,
                                        NutritionActionsTaken
                                    }),
                                    PreviousTherapiesHeader,
                                    new ContentFrame(new List<View>
                                    {
                                        OtherTherapies,
                                        OtherTherapiesPreventedConditions
                                    }),
                                    ComorbiditiesHeader,
                                    new ContentFrame(new List<View>
                                    {
                                        ComorbiditiesOptions,
                                        IsComorbititiesDiabeticProgram
                                    }),
                                    OsteomyelitisHeader,
                                    new ContentFrame(new List<View>
                                    {
                                        IsOsteomyelitis,
                                        OsteomyelitisIndicate,
                                        IsAdminstered
                                    }),
                                    ContributeCauseHeader,
                                    new ContentFrame(new List<View>
                                    {
                                        IsAccident,
                                        DateOfAccident,
                                        AccidentType
                                    }),
                                    woundsLayout
                                }),
                                new ContentView {
                                        VerticalOptions = LayoutOptions.FillAndExpand
                                }
                            }
            };

            // The column goes into a CustomScrollView, which is stored in the inherited scrollView
            // field and set as the page content.
            scrollView = new CustomScrollView()
            {
                Content = stackLayout,
            };
            Content = scrollView;

        }


        /// <summary>
        /// Fills each section from clinicalData[0], then adds one block per wound. Everything runs
        /// inside one try, so the first exception ends the method. Sections after that point keep
        /// their blank values, and no wound blocks are added because they come last. An empty
        /// clinicalData list fails in this way on the first read.
        /// </summary>
        void Populate()
        {
            try
            {

                // NPWT 
                var previousNPWTValue = GetIntValueFromDouble(clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSNPWT).ToString() ?? "-1";
                IsNPWT.Value = this.GetYesOrNoTextFromIndex(int.Parse(previousNPWTValue));
                // The care setting is shown only for a Yes answer with a non-empty location. Any
                // other answer hides it.
                if (previousNPWTValue.Equals("1"))
                {
                    CareSettingName.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].NPWTLOCATION;
                    CareSettingName.IsVisible = string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].NPWTLOCATION) ? false : true;
                }
                else
                {
                    CareSettingName.IsVisible = false;
                }
                // Date problems are caught separately, so a bad initiation date leaves
                // DateInitiated blank but visible while the rest of Populate continues.
                try
                {
                    if (!string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSNPWTDATEINITIATED))
                    {
                        if (clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSNPWTDATEINITIATED.Contains("-"))
                        {
                            clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSNPWTDATEINITIATED.Replace('-', '/');
                        }
                        // Convert.ToDateTime parses with the current culture. The result is
                        // formatted with the translated DisplayDateFormat pattern.
                        DateInitiated.Value = Convert.ToDateTime(clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSNPWTDATEINITIATED).ToString(Internationalization.Translate("DisplayDateFormat"));
                    }
                    else
                    {
                        DateInitiated.IsVisible = false;

                    }
                }
                catch (Exception ex)
                {
                    var msg = ex.Message + "\n" + ex.StackTrace;
                }



                // Nutrition

                var nutritionReferralValue = GetIntValueFromDouble(clinicalInfoResponse.ClinicalInformation.clinicalData[0].NUTRITIONSTATUS).ToString() ?? "-1";
                // Uses the same coding as NPWT. Only a rounded NUTRITIONSTATUS of 1 keeps
                // NutritionActionsTaken visible, and it stays visible even when NUTRITIONACTION is
                // empty.
                IsNutrition.Value = this.GetYesOrNoTextFromIndex(int.Parse(nutritionReferralValue));
                if (nutritionReferralValue.Equals("1"))
                {
                    NutritionActionsTaken.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].NUTRITIONACTION;
                }
                else
                {
                    NutritionActionsTaken.IsVisible = false;
                }

                // Other Therapies
                if (string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSTHERAPIES) &&
                string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].OTHRTHRAPISCNDITINPRVNTED))
                {
                    // The four checks on PREVIOUSTHERAPIES and OTHRTHRAPISCNDITINPRVNTED are
                    // mutually exclusive, one per combination of empty and non-empty. Both empty
                    // hides the whole section, header included. Exactly one filled shows only its
                    // own row, and both filled shows both rows.
                    PreviousTherapiesHeader.IsVisible = false;
                    OtherTherapies.IsVisible = false;
                    OtherTherapiesPreventedConditions.IsVisible = false;
                }

                if (!string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSTHERAPIES) &&
                string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].OTHRTHRAPISCNDITINPRVNTED))
                {
                    // Only the previous therapies text is present here, so the
                    // prevented-conditions row is hidden.
                    OtherTherapies.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSTHERAPIES;
                    OtherTherapiesPreventedConditions.IsVisible = false;
                }


                if (string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSTHERAPIES) &&
                !string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].OTHRTHRAPISCNDITINPRVNTED))
                {
                    // Only the prevented-conditions text is present here, so the therapies row is
                    // hidden and the header stays.
                    OtherTherapiesPreventedConditions.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].OTHRTHRAPISCNDITINPRVNTED;
                    OtherTherapies.IsVisible = false;
                }

                if (!string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSTHERAPIES) &&
                !string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].OTHRTHRAPISCNDITINPRVNTED))
                {
                    // Both texts are present, so both rows show their values.
                    OtherTherapies.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].PREVIOUSTHERAPIES;
                    OtherTherapiesPreventedConditions.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].OTHRTHRAPISCNDITINPRVNTED;
                }

                // Comorbities
                if (string.IsNullOrEmpty(clinicalInfoResponse.ClinicalInformation.clinicalData[0].COMORBITITIESAPPLY))
                {
                    // With no comorbidity text, the header and both rows are hidden.
                    ComorbiditiesOptions.IsVisible = false;
                    ComorbiditiesHeader.IsVisible = false;
                    IsComorbititiesDiabeticProgram.IsVisible = false;
                }
                else
                {
                    // ToUpper makes the match case-insensitive, so a list such as "Obesity,
                    // Diabetes" shows the diabetic program row. The ISCOMORBITITISDIABETICPRGRAM
                    // text must parse as an int, or the outer catch ends Populate.
                    if (clinicalInfoResponse.ClinicalInformation.clinicalData[0].COMORBITITIESAPPLY.ToUpper().Contains("DIABETES"))
                        IsComorbititiesDiabeticProgram.Value = GetYesOrNoTextFromIndex(int.Parse(clinicalInfoResponse.ClinicalInformation.clinicalData[0].ISCOMORBITITISDIABETICPRGRAM.ToString()));
                    else
                        IsComorbititiesDiabeticProgram.IsVisible = false;
                    // The full comorbidity text is shown as one value.
                    ComorbiditiesOptions.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].COMORBITITIESAPPLY;
                }


                //Externals
                var value = GetIntValueFromDouble(clinicalInfoResponse.ClinicalInformation.clinicalData[0].CONTRIBUTINGCAUSEWOUNDRESULT).ToString() ?? "-1";
                // A contributing-cause result of 1 shows the accident date and type. Any other
                // code hides both rows.
                IsAccident.Value = GetYesOrNoTextFromIndex(int.Parse(value));
                if (value.Equals("1"))
                {
                    // This conversion has no try of its own, so an unreadable accident date ends
                    // Populate here and leaves the osteomyelitis and wound sections unfilled.
                    DateOfAccident.Value = Convert.ToDateTime(clinicalInfoResponse.ClinicalInformation.clinicalData[0].CONTRIBUTINGCAUSEACCIDENTDATE).ToString(Internationalization.Translate("DisplayDateFormat"));
                    AccidentType.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].CONTRIBUTINGCAUSEACCIDENTTYPE;
                }
                else
                {
                    DateOfAccident.IsVisible = false;
                    AccidentType.IsVisible = false;
                }


                //Osteomyelits
                var osteomyelitisPresentValue = GetIntValueFromDouble(clinicalInfoResponse.ClinicalInformation.clinicalData[0].OSTEOMYELITISPRESENT).ToString() ?? "-1";
                // Osteomyelitis follows the same pattern: only 1 shows the regimen and the
                // administered answer.
                IsOsteomyelitis.Value = GetYesOrNoTextFromIndex(int.Parse(osteomyelitisPresentValue));
                if (osteomyelitisPresentValue.Equals("1"))
                {
                    OsteomyelitisIndicate.Value = clinicalInfoResponse.ClinicalInformation.clinicalData[0].OSTEO_TREATMENTREGIMEN;
                    // Here the words go through Internationalization.Translate. Only a rounded
                    // value of 0 gives No, and every other value, such as 2 or 3, gives Yes.
                    IsAdminstered.Value = GetIntValueFromDouble(clinicalInfoResponse.ClinicalInformation.clinicalData[0].OSTEOMYELITISREGIMENRESOLVE).ToString() == "0" ? Internationalization.Translate("No") : Internationalization.Translate("Yes");
                }
                else
                {
                    OsteomyelitisIndicate.IsVisible = false;
                    IsAdminstered.IsVisible = false;
                }



                //WoundWiseData
                int i = 1;
                // Wound blocks are numbered from 1 in list order. Each block is a header plus a
                // ClinicalInfoWoundOverview built from the wound and the page's ThemeColor, and
                // blocks are appended to woundsLayout in sequence.
                foreach (var item in woundsList)
                {
                    Header woundHeader = new Header("WOUND : " + i, true, LabelTypeStyle.H4, LabelTypeViewStyle.TextBlueBold);
                    StackLayout stack = new StackLayout();
                    stack.Children.Add(woundHeader);
                    stack.Children.Add(new ClinicalInfoWoundOverview(item, ThemeColor));
                    woundsLayout.Children.Add(stack);
                    i++;
                }

            }
            catch (Exception ex)
            {
                // Any failure above is caught here, so the constructor continues with whatever was
                // filled before the failure.
                var msg = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Maps a coded answer to a word: -1 gives Blank, 0 No, 1 Yes, 2 No and 3 Unknown. Any
        /// other number keeps the initial Blank; for example, 7 returns Blank. The words are
        /// returned as literal text, with no translation lookup.
        /// </summary>
        private string GetYesOrNoTextFromIndex(int index)
        {
            var type = "Blank";
            switch (index)
            {
                case -1:
                    type = "Blank";
                    break;
                case 0:
                    type = "No";
                    break;
                case 1:
                    type = "Yes";
                    break;
                case 2:
                    type = "No";
                    break;
                case 3:
                    type = "Unknown";
                    break;
                default:
                    break;
            }


            return type;
        }
        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer, with halves going to the even neighbour,
        /// so 0.6 gives 1 and 2.5 gives 2. NaN, or a value outside the int range, throws
        /// OverflowException, which the caller's catch handles.
        /// </summary>
        private int GetIntValueFromDouble(double index)
        {
            return Convert.ToInt32(index);
        }

        /// <summary>
        /// Converts text to an int, or returns 0 when it cannot. Null gives 0 and " 12 " gives 12.
        /// "3.5", "abc" and numbers too large for an int also give 0, because the exception is
        /// caught.
        /// </summary>
        private static int ToInt32OrZero(string value)
        {
            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static double ToDoubleOrZero(string value)
        {
            try
            {
                return Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
    }
}
