/*
 * Builds a form where the user picks a facility type from an image scroller, enters a ZIP code
 * that drives an asynchronous city lookup, and answers a yes/no question before pressing Send. The
 * constructor creates the controls, lays them out, then calls Populate, which loads facility
 * types, restores the saved ZIP and stores the distributor list in session state. ZIP changes
 * update FacilityZIPExists and the city picker, and Validate combines that flag with each
 * control's validation. Handlers are attached in RegisterEvents and detached in UnRegisterEvents;
 * a valid Send pushes QUATALIXDistributorsPage with the chosen values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using beldeLin.Controls;
using FreshMvvm;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;
using beldeLin.Styles;
using Styles = beldeLin.Styles;
using beldeLin.Languages;
using belroRel.WebServices;
using Newtonsoft.Json;
using SignaturePad.Forms;
using beldeLin.Controls.iOnHealingDataEntities;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;
using Size = Xamarin.Forms.Size;

namespace belroRel
{
	public class QUATALIXLocatorPage : iOnHEALINGBasePage
	{
        #region Language Token Constants
        /// <summary>
        /// Each constant is a language token passed to Internationalization.Translate or to a
        /// control constructor; QUATALIXLocatorSend also serves as the Send button's StyleId and
        /// AutomationId.
        /// </summary>
        const string QUATALIXLocatorTitle = "QUATALIXLocatorTitle";
        const string QUATALIXLocatorBacklTitle = "QUATALIXLocatorBacklTitle";
        const string QUATALIXLocatorHeader = "QUATALIXLocatorHeader";
        const string QUATALIXLocatorFacilityTypeHeader = "QUATALIXLocatorFacilityTypeHeader";
        const string QUATALIXLocatorFacilityLocationHeader = "QUATALIXLocatorFacilityLocationHeader";      
        const string QUATALIXLocatorFacilityZipCode = "QUATALIXLocatorFacilityZipCode";
        const string QUATALIXLocatorFacilityCity = "QUATALIXLocatorFacilityCity";
        const string QUATALIXLocatorCurrentlyUseQUATALIXHeader = "QUATALIXLocatorCurrentlyUseQUATALIXHeader";
        const string QUATALIXLocatorSend = "QUATALIXLocatorSend";
        const string QUATALIXLocatorSendError = "QUATALIXLocatorSendError";
        const string QUATALIXLocatorNoneTitle = "QUATALIXLocatorNoneTitle";
        const string QUATALIXLocatorNoneWarning = "QUATALIXLocatorNoneWarning";
        #endregion        
       
        #region Controls
        InfoHeader Header;
        Header FacilityTypeHeader;
        ImageHorizontalScroller FacilityTypes;
        Header FacilityLocationHeader;
        TextEntryField FacilityZipCode;
        TextPickerField FacilityCity;
        Header CurrentlyUseQUATALIXHeader;
        RadioButtonGroup CurrentlyUseQUATALIXHeaderOptions;
        Button Send;
        #endregion
        /// <summary>
        /// Facility type options in display order; the index reported by FacilityTypes picks the
        /// entry whose Key is sent on, so this list must stay in the same order as the options
        /// handed to the scroller.
        /// </summary>
        List<ScrollingOption> FacilityTypesList;
        /// <summary>
        /// True from the start of Populate until a ZIP lookup returns more than one city; only
        /// while it is set does OnZIPChanged restore the city saved in local settings.
        /// </summary>
        bool Populating;
        /// <summary>
        /// Whether the last completed city lookup for the current ZIP returned any city;
        /// OnZIPChanged clears it on each change and DoesFacilityZIPCodeExists turns a false value
        /// into a field error.
        /// </summary>
        bool FacilityZIPExists;

        public QUATALIXLocatorPage()
        {
            ThemeColor = IonColors.DefaultThemeBackgroundColor;
            this.Title = Internationalization.Translate(QUATALIXLocatorTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(QUATALIXLocatorBacklTitle));
            Header = new InfoHeader(QUATALIXLocatorHeader, "InformationHelp.png"){ BackgroundColor = ThemeColor};
            FacilityTypeHeader = new Header(QUATALIXLocatorFacilityTypeHeader, true, Styles.LabelTypeStyle.SmallBoldRed, Styles.LabelTypeViewStyle.ContentLabel);
            FacilityTypes = new ImageHorizontalScroller(new Size(174, 110), true);
            FacilityLocationHeader = new Header(QUATALIXLocatorFacilityLocationHeader, true, Styles.LabelTypeStyle.SmallBoldRed, Styles.LabelTypeViewStyle.ContentLabel);
            FacilityZipCode = new TextEntryField(QUATALIXLocatorFacilityZipCode, Styles.EntryFieldTypeStyle.ZIP, Styles.EntryFieldTypeStyle.ZIPFilled, Styles.EntryFieldTypeViewStyle.Info, true){
                withPrev = false, 
                withNext = true, 
                withDone = true, 
                withPlaceHolder = true, 
                returnKey = ReturnKey.Next, 
                InLocalization = new Localization() {Country = (AppSettings.Country), Language = AppSettings.Language},
                Validator = beldeLin.Controls.Validators.ValidatorType.ZIPValidator,
                KeyboardAccesoryThemeColor = ThemeColor,};
            FacilityZipCode.SetValidationOptions();
            FacilityCity = new TextPickerField(
                QUATALIXLocatorFacilityCity, 
                Styles.PickerFieldTypeStyle.Underlined, 
                Styles.PickerFieldTypeStyle.Filled, 
                Styles.PickerFieldTypeViewStyle.Info, true) {
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,};

            CurrentlyUseQUATALIXHeader = new Header(QUATALIXLocatorCurrentlyUseQUATALIXHeader, true, Styles.LabelTypeStyle.SmallBoldRed, Styles.LabelTypeStyle.RegularBlack, Styles.LabelTypeViewStyle.ContentLabel);
            CurrentlyUseQUATALIXHeaderOptions = new RadioButtonGroup(Styles.RadioButtonLabelTypeStyle.Heading, Styles.RadioButtonLabelTypeStyle.Booking, Styles.RadioButtonLabelTypeStyle.Error) {
                WithSingleSelection = true,
                HiddenTopSeparator = true,
                SelectedColorTheme = "BlueCircleSelected.png"
            };
            Send = new Button { StyleId = QUATALIXLocatorSend, AutomationId = QUATALIXLocatorSend, Text = Internationalization.Translate(QUATALIXLocatorSend), Style = Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };


            // Layout is built before Populate so the controls are already in the page when their
            // options and values are filled.
            Setlayout();
            Populate();
        }

        public async void Populate()
        {
            Populating = true;
            try {
                // When session state has no scrolling options, FacilityTypesList keeps its
                // previous value, null on first construction, and that is what the scroller
                // receives.
                if (App.SessionState.ScrollingOptions.ScrollingOption.Count > 0) {
                    // ToUpper makes the type match case-insensitive, and ordering by Order fixes
                    // the index mapping later used in OnViewOptionsEvent.
                    FacilityTypesList = App.SessionState.ScrollingOptions.ScrollingOption.Where(item => item.Type.ToUpper() == "DISTRIBUTORFACILITYTYPES").OrderBy(x=>x.Order).ToList();
                }
                FacilityTypes.SetPickerOptions(FacilityTypesList, ThemeColor, App.ScreenSize.Width);
                // Yes and No carry the values "1" and "0"; the first selected value is what
                // QUATALIXDistributorsPage receives.
                this.CurrentlyUseQUATALIXHeaderOptions.SetOptions(new List<PickerOption>()
                {
                    new PickerOption(){ Description = Internationalization.Translate("Yes"), Value ="1"},
                    new PickerOption(){ Description = Internationalization.Translate("No"), Value = "0"},
                }, false);
                FacilityZipCode.Value = App.SessionState.LocalSettings.FacilityZipCode;
                FacilityZIPExists = true;
                FacilityZipCode.Validate();
                // OnZIPChanged is invoked directly with the field as sender so the restored ZIP
                // gets its city lookup, and because Populating is still true a saved city can be
                // reselected when that ZIP has several cities.
                OnZIPChanged(FacilityZipCode, null);

                //get search QUATALIX Distributors
                WebServices.ProviderServices o = new WebServices.ProviderServices();
                // The distributor fetch runs after the ZIP handling has started; any exception
                // inside the try is swallowed by the empty catch, leaving Distributors unchanged.
                var awds = await o.GetQUATALIXDistributors(App.SessionState.Session.SessionID);
                App.SessionState.Distributors = awds;
               
            } catch {}
          
        }      
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();                      
        }
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
           
            // The fields are added to EntriesList before AssignTagId is called, ZIP first,
            // matching the ZIP field's withNext and the city field's withPrev settings.
            EntriesList.Add(FacilityZipCode);
            EntriesList.Add(FacilityCity);
           
            base.AssignTagId();
            StackLayout main = new StackLayout{ Orientation = StackOrientation.Vertical, Spacing=0, VerticalOptions= LayoutOptions.FillAndExpand };
            // Fixed 10-unit and 30-unit spacers pad the top and bottom of the scrolled content.
            main.Children.Add(new ContentView { HeightRequest = 10 });
            main.Children.Add(
                        new ContentVerticalStartLayout(new List<View>{
                        new ContentFrame(new List<View> { Header }){ SetBackgroundColor= ThemeColor},
                        FacilityTypeHeader,
                        FacilityTypes,
                        FacilityLocationHeader,
                        new ContentFrame(new List<View> { FacilityZipCode, FacilityCity }),
                        CurrentlyUseQUATALIXHeader,
                        new ContentFrame(new List<View>{CurrentlyUseQUATALIXHeaderOptions})
                }));            
            main.Children.Add(new ContentView { HeightRequest = 30 });

            // Only the form scrolls; Send and the footer added below stay outside the scroll view.
            scrollView = new CustomScrollView
            {
                Content = main,
            };

            StackLayout mainContent = new StackLayout{ Orientation = StackOrientation.Vertical, Spacing=0, VerticalOptions = LayoutOptions.FillAndExpand };
            mainContent.Children.Add(scrollView);
            // This FillAndExpand spacer takes the leftover height so Send sits at the bottom above
            // the footer when the form is short.
            mainContent.Children.Add(new ContentView { VerticalOptions=LayoutOptions.FillAndExpand});
            mainContent.Children.Add(Send);
            mainContent.Children.Add(SetiPhoneXFooter());

            this.Content = mainContent;
        }

        void DoesFacilityZIPCodeExists()
        {
            // Only a visible ZIP field not already in error is checked, so an existing error is
            // kept and a hidden field never fails here; a well-formed ZIP whose lookup found no
            // cities gets inError set to true.
            if(!FacilityZipCode.inError && FacilityZipCode.IsVisible)
            {
                FacilityZipCode.inError = !FacilityZIPExists;
            }
        }

        public async void OnZIPChanged(object sender, EventArgs e)
        {
            if (sender == FacilityZipCode)
            {
                // The flag is cleared on every change and set again only by a completed lookup, so
                // Validate fails while a lookup is pending or when it returned nothing.
                FacilityZIPExists = false;
                // A ZIP field without entered text just empties the city; otherwise the old city
                // options are cleared before the new lookup starts.
                if (!FacilityZipCode.inEntered)
                {
                    FacilityCity.Value = "";
                }
                else
                {
                    FacilityCity.ClearPickerOptions();
                    WebServices.ProviderServices o = new WebServices.ProviderServices();
                    // Lookups can overlap when typing fast; only the one for the code still in
                    // the field sets the options and flag.
                    string requestedZIP = FacilityZipCode.Value;
                    var cities = await o.GetCities(requestedZIP, AppSettings.Country);
                    if (requestedZIP != FacilityZipCode.Value)
                        return;
                    // An empty result leaves the city picker without options and the flag false,
                    // which DoesFacilityZIPCodeExists later turns into a ZIP error.
                    FacilityZIPExists = cities.Count > 0;
                    if (FacilityZIPExists)
                    {
                        FacilityCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(cities, true, true));
                        if (cities.Count == 1)
                        {
                            // A single match is chosen automatically as "CityName, StateCode", the
                            // same format the restore below builds.
                            FacilityCity.Value = cities[0].CityName + ", " + cities[0].StateCode;
                        }

                        // With several matches during Populate, the saved city is reselected only
                        // if a returned city has the same name, and Populating is then cleared so
                        // ZIP edits stop restoring it unless Populate runs again; if the first
                        // lookup finds one or no city, Populating stays true and a later ZIP with
                        // several cities can still restore the saved one.
                        if (cities.Count > 1 && Populating == true)
                        {
                            if (App.SessionState.LocalSettings.FacilityCity != string.Empty && App.SessionState.LocalSettings.FacilityState != string.Empty)
                            {
                                if (cities.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0)
                                {
                                    FacilityCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;
                                }
                            }
                            Populating = false;
                        }
                    }
                }
            }
        }

      

        public bool Validate()
        {
            // The existence check runs before the field validators, then the fields are checked
            // top to bottom and false is returned at the first one ScrollIfError reports in error.
            DoesFacilityZIPCodeExists();
            FacilityZipCode.Validate();
            FacilityCity.Validate();

            if (ScrollIfError(FacilityZipCode))
            {
                return false;
            }

            if (ScrollIfError(FacilityCity))
            {
                return false;
            }

            // An empty selection marks the question header in error so the ScrollIfError check
            // below stops on it.
            if (this.CurrentlyUseQUATALIXHeaderOptions.Value.Count == 0)
            {
                CurrentlyUseQUATALIXHeader.inError = true;
            }

            if (ScrollIfError(CurrentlyUseQUATALIXHeader))
            {
                return false;
            }

            return true;
        }

        public async void OnViewOptionsEvent(object sender, System.EventArgs e)
        {
            try
            {
                if (Validate())
                {
                    // The facility type is read by index from FacilityTypesList; an index outside
                    // the list, or a null list, throws and is handled by the catch below, which
                    // shows the same alert as a failed validation.
                    var _selectedPractice = FacilityTypesList[FacilityTypes.GetSelectionIndex()].Key.Trim();
                    // The pushed page receives the trimmed facility Key, the ZIP and city values
                    // and the first selected yes/no value ("1" or "0").
                    await Navigation.PushAsync(new QUATALIXDistributorsPage(_selectedPractice, FacilityZipCode.Value, FacilityCity.Value, CurrentlyUseQUATALIXHeaderOptions.Value[0]), true);                    
                }
                else
                {
                    DisplayOKAlert("ValidationTitle", "ValidationMessage");
                }
            }
            catch
            {
                DisplayOKAlert("ValidationTitle", "ValidationMessage");
            }      
        }
       
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Theme colours are applied only when the session has not timed out; the detail page
            // must be a NavigationPage or the cast throws.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
           
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public void OnCurrentlyUseChanged(object sender, EventArgs e)
        {
            // The header's inEntered flag mirrors whether any answer is selected.
            if (this.CurrentlyUseQUATALIXHeaderOptions.Value.Count == 0)
            {
                this.CurrentlyUseQUATALIXHeader.inEntered = false;
            }
            else
            {
                this.CurrentlyUseQUATALIXHeader.inEntered = true;
            }

        }

        #region Events
        /// <summary>
        /// Null checks skip controls that have not been created; TextChanged on the ZIP field is
        /// what drives OnZIPChanged and the city lookup, and every subscription here has a matching
        /// removal in UnRegisterEvents.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (this.FacilityTypes != null)
            {
                FacilityTypes.RegisterEvents();
            }

            if (FacilityZipCode != null)
            {
                FacilityZipCode.RegisterEvents();
                FacilityZipCode.AccessoryClickedEvent += OnAccessoryClickedEvent;
                FacilityZipCode.TextChanged += OnZIPChanged;                
            }

            if (FacilityCity != null)
            {
                FacilityCity.RegisterEvents();
                FacilityCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (CurrentlyUseQUATALIXHeaderOptions != null)
            {
                CurrentlyUseQUATALIXHeaderOptions.RegisterEvents();
                CurrentlyUseQUATALIXHeaderOptions.SelectionChanged += OnCurrentlyUseChanged;

            }            
            if (Send != null)
            {
                Send.Clicked += OnViewOptionsEvent;
            }
        }

        /// <summary>
        /// Removes exactly the handlers added in RegisterEvents; the controls are visited in a
        /// different order, but each removal matches one addition.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (this.FacilityTypes != null)
            {
                FacilityTypes.UnRegisterEvents();
            }

            if (this.CurrentlyUseQUATALIXHeaderOptions != null)
            {
                CurrentlyUseQUATALIXHeaderOptions.UnRegisterEvents();
                CurrentlyUseQUATALIXHeaderOptions.SelectionChanged -= OnCurrentlyUseChanged;
            }

            if (FacilityZipCode != null)
            {
                FacilityZipCode.UnRegisterEvents();
                FacilityZipCode.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                FacilityZipCode.TextChanged -= OnZIPChanged;
            }

            if (FacilityCity != null)
            {
                FacilityCity.UnRegisterEvents();
                FacilityCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (Send != null)
            {
                Send.Clicked -= OnViewOptionsEvent;
            }
        }
        #endregion       
    }
}
