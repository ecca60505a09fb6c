/*
 * Shows a home screen with a new-patient button, a swipeable list of patients and a hidden widget
 * updater. The constructor builds the controls and the swipe behaviour, then calls Setlayout, and
 * SetPhoneLayout places them on the page. Each time the page appears without a timeout,
 * OnAppearing calls Populate(true). Its success callback turns the returned patient data into
 * CellItem rows sorted by latest change and sends the count of new rows to the widget. The swipe
 * events share itemIndex with the delete command, and RegisterEvents and UnRegisterEvents add and
 * remove the same handlers, so they must run in pairs.
 */
using Rg.Plugins.Popup.Extensions;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls.Views;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using beldeLin.WidgetShortcutSettings;
using belroRel.WebServices;
using SelectionMode = Syncfusion.ListView.XForms.SelectionMode;
using SwipeStartedEventArgs = Syncfusion.ListView.XForms.SwipeStartedEventArgs;
using SwipeEndedEventArgs = Syncfusion.ListView.XForms.SwipeEndedEventArgs;
using SwipeDirection = Syncfusion.ListView.XForms.SwipeDirection;


namespace belroRel
{
    /// <summary>
    /// Alerts, the wait indicator, ThemeColor, Appeared and the layout hooks are used here without
    /// being declared in this class, so they come from iOnHEALINGBasePage.
    /// </summary>
    public class SolreVexHomePage : iOnHEALINGBasePage
    {
        #region newstrings
        /// <summary>
        /// Each string equals its constant's name and is used as a lookup key, mostly through
        /// Internationalization.Translate. A constant can be renamed freely, but its string value
        /// must stay the same.
        /// </summary>
        const string SolreVexHomeTitle = "SolreVexHomeTitle";
        const string SolreVexHomeBackTitle = "SolreVexHomeBackTitle";

        const string SolreVexHomeNewPatient = "SolreVexHomeNewPatient";
        const string SolreVexHomeNewPatientInfo = "SolreVexHomeNewPatientInfo";

        const string SolreVexHomePatientsHeader = "SolreVexHomePatientsHeader";
        const string SolreVexHomePatientDOB = "SolreVexHomePatientDOB";
        const string SolreVexHomePatientDischarged = "SolreVexHomePatientDischarged";

        const string SolreVexHomeDeletePopUpHeader = "SolreVexHomeDeletePopUpHeader";
        const string SolreVexHomeDeletePopUpMessage = "SolreVexHomeDeletePopUpMessage";

        const string SolreVexHomeUnknownErrorHeader = "SolreVexHomeUnknownErrorHeader";
        const string SolreVexHomeUnknownErrorMessage = "SolreVexHomeUnknownErrorMessage";

        /// <summary>
        /// The translated value is put after "tel:" in Populate's failure callback and dialled from
        /// there, so the translation must be a dialable number.
        /// </summary>
        const string SupportContactNumber = "SupportContactNumber";
        #endregion

        /// <summary>
        /// Each successful load builds a new collection and makes it the list's ItemsSource. No
        /// collection is edited in place.
        /// </summary>
        ObservableCollection<CellItem> sortedItems;

        HomePagesButton NewPatient;
        Header PatientsHeader;
        SfListView _MyPatients;
        /// <summary>
        /// The control stays in the layout but is hidden. Populate passes it the number of rows
        /// flagged as new.
        /// </summary>
        FiresTodayWidgetUpdate FireTodaysWidgetUpdate;

        /// <summary>
        /// Zero means no patient should be opened after loading. OnAppearing resets it to 0 before
        /// each later refresh, so the constructor value lasts only until the first appearance.
        /// </summary>
        Int32 OpenEntityIdAfter;
        /// <summary>
        /// This is set to the matched row's EntityType when Populate finds the pending id. When the
        /// id is not found, only OpenEntityIdAfter is cleared and this keeps its old value.
        /// </summary>
        string OpenEntityIdAfterType;

        #region DeleteCommand
        Command deleteCommand;
        /// <summary>
        /// The setter raises PropertyChanged only when the value changes. The constructor writes
        /// the backing field directly, so assigning the command there raises no notification.
        /// </summary>
        public Command DeleteCommand 
        { 
            get 
            { 
                return deleteCommand; 
            } 
            protected set 
            { 
                if (Equals(deleteCommand, value))
                return; 
                
                deleteCommand = value; 
                
                OnPropertyChanged("DeleteCommand"); 
            } 
        }
        /// <summary>
        /// A value of -1 means no finished swipe is recorded. SwipeStarted sets it back to -1 and
        /// SwipeEnded stores the swiped row's index, so the delete command asks for confirmation
        /// only after a swipe has ended.
        /// </summary>
        Int32 itemIndex = -1;
        #endregion

        /// <summary>
        /// The default 0 asks for no lookup. A positive id is matched against the rows of the next
        /// load in Populate.
        /// </summary>
        public SolreVexHomePage(Int32 _OpenEntityIdAfter = 0)
        {
            OpenEntityIdAfter = _OpenEntityIdAfter;

            ThemeColor = IonColors.OutcomesThemeBackgroundColor;

            Title = Internationalization.Translate(SolreVexHomeTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(SolreVexHomeBackTitle));

            NewPatient = new HomePagesButton(SolreVexHomeNewPatient, "MOFindAPatient.png", Internationalization.Translate(SolreVexHomeNewPatient), Internationalization.Translate(SolreVexHomeNewPatientInfo), 
                                             HomePageButtonLabelTypeStyle.Standard, HomePageButtonInfoLabelTypeStyle.Standard, ThemeColor, 200, 200)
                                             {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            PatientsHeader = new Header(SolreVexHomePatientsHeader, true, LabelTypeStyle.H2, LabelTypeViewStyle.Border );

            // With 60-unit rows and AllowSwiping on, each row can reveal the right swipe template.
            // Multiple selection is allowed, but OnItemTapped clears SelectedItem after every tap.
            _MyPatients = new SfListView
            {
                ItemSize = 60,
                HeaderSize = 10,
                FooterSize = 10,
                SwipeThreshold=90,
                MinimumHeightRequest=250,
                AllowSwiping = true,
                SelectionMode = SelectionMode.Multiple,
                ItemSpacing = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            _MyPatients.ItemTemplate = new DataTemplate(typeof(SolreVexPatientCell));

            // The command's paths are: no recorded swipe, confirmation declined, and confirmation
            // accepted. All three turn processing off and end by closing the swiped row.
            deleteCommand = new Command(async () =>
            {
                if (itemIndex >= 0)
                {
                    // The header and message are passed as keys, not as translated text.
                    Boolean deletePatientResult = await DisplayOKCancelAlert(SolreVexHomeDeletePopUpHeader, SolreVexHomeDeletePopUpMessage);

                    if (deletePatientResult)
                    {
                        // WaitShow is started here and is dismissed in the try or in the catch
                        // below.
                        WaitShow();

                        try
                        {
                            ProviderServices providerServices = new ProviderServices();

                            await WaitDismiss();
                            IsProcessingOff();
                        }
                        catch (Exception e)
                        {
                            await WaitDismiss();
                            IsProcessingOff();

                            await System.Threading.Tasks.Task.Delay(100);

                            DisplayOKAlert(SolreVexHomeUnknownErrorHeader, SolreVexHomeUnknownErrorMessage);
                        }
                    }
                    else
                    {
                        // The wait indicator is dismissed and processing turned off here too, even
                        // though this path started neither, so the page leaves a busy state on
                        // every path.
                        await WaitDismiss();
                        IsProcessingOff();

                        await System.Threading.Tasks.Task.Delay(100);
                    }
                }
                else
                {
                    await WaitDismiss();
                    IsProcessingOff();

                    await System.Threading.Tasks.Task.Delay(100);
                }

                // This runs after every path, so the open delete button closes whether the user
                // confirmed, declined, or no swipe was recorded.
                _MyPatients.ResetSwipe();
            });

            // A new delete-button view is built for each swiped row and is given this page.
            _MyPatients.RightSwipeTemplate = new DataTemplate(() =>
            {
                return new SolreVexPatientCellDeleteButton(this);
            });

            _MyPatients.SwipeStarted += (object sender, SwipeStartedEventArgs e) =>
            {
                itemIndex = -1;
            };

            _MyPatients.SwipeEnded += (object sender, SwipeEndedEventArgs e) =>
            {
                // The index is stored before the offset is adjusted, so a later tap on the delete
                // button acts on this row.
                itemIndex = e.ItemIndex;

                // A rightward swipe settles at offset 0, so the row closes. A leftward swipe stays
                // open 80 units wide, showing the right swipe template.
                if (e.SwipeDirection == SwipeDirection.Right)
                {
                    e.SwipeOffset = 0;
                }
                else if (e.SwipeDirection == SwipeDirection.Left)
                {
                    e.SwipeOffset = 80;
                }
            };

            // The list-wide SwipeOffset follows the list's width when the list is vertical, or its
            // height when it is horizontal. Assigning only when the values differ avoids writing
            // the same value on every size change.
            _MyPatients.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                if (e.PropertyName == "Width" && _MyPatients.Orientation == Orientation.Vertical)
                {
                    if (_MyPatients.SwipeOffset !=  _MyPatients.Width)
                    {
                        _MyPatients.SwipeOffset =  _MyPatients.Width;
                    }
                }
                else if (e.PropertyName == "Height" && _MyPatients.Orientation == Orientation.Horizontal)
                {
                    if (_MyPatients.SwipeOffset !=  _MyPatients.Height)
                    {
                        _MyPatients.SwipeOffset =  _MyPatients.Height;
                    }
                }
            };

            // The updater holds shared-settings and widget identifiers plus the badge key that
            // Update writes to. It is kept invisible.
            FireTodaysWidgetUpdate = new FiresTodayWidgetUpdate()
            {
                IsVisible = false,
                SharedSettings = "group.com.solvalia.ontrack.mobile.provider.ios",
                WidgetController = "com.solvalia.ontrack.mobile.provider.ios.today",
                BadgeKey = AppSettingsWidgetAppShortcuts.SharedKeys.CylevanPlus
            };

            // The base class's Setlayout runs after every control exists, because SetPhoneLayout
            // places NewPatient, PatientsHeader, _MyPatients and the widget updater.
            Setlayout();
        }

        /// <summary>
        /// This is async void, so callers cannot await it and get control back at the first await.
        /// With false, it does nothing.
        /// </summary>
        public async void Populate(Boolean withRefresh = false)
        {
            if (withRefresh)
            {
                ProviderServices providerServices = new ProviderServices();
                // The session id and the values 0 and 10 go to the service with four callbacks:
                // success, general failure, HTTP error and message error. Each callback ends by
                // turning processing off.
                await providerServices.GetAllAddedPatientsList(
                                App.SessionState.Session.SessionID,
                                0,
                                10,
                                new Command<ResponseData>(async (ResponseData patientInfoResponse) =>
                                {
                                    try
                                    {
                                        if (patientInfoResponse != null)
                                        {
                                            // The raw list is stored in the session before any
                                            // rows are built. If a later step throws, the session
                                            // still holds the new data while the list keeps its
                                            // old rows.
                                            App.SessionState.PatientInfoList = patientInfoResponse.Data;

                                            CellItem item = null;

                                            List<CellItem> _cells = new List<CellItem>();

                                            // If Data is null or any row throws outside the inner
                                            // try, control passes to the outer catch. That catch
                                            // only logs the error and turns processing off, so the
                                            // list is left unchanged.
                                            foreach (GetPatientInfo currentPatientInfoIn in patientInfoResponse.Data)
                                            {
                                                item = new CellItem();
                                                item.EntityId = currentPatientInfoIn.PatientID;
                                                item.PatientName = currentPatientInfoIn.PatientDisplayName;

                                                // The DOB label is built from a translated prefix,
                                                // then ": ", then the date in the translated display
                                                // format. A DOB that Convert.ToDateTime cannot parse
                                                // aborts the whole load.
                                                item.DOB = string.Format(Internationalization.Translate(SolreVexHomePatientDOB) + ": {0}",
                                                                         Convert.ToDateTime(currentPatientInfoIn.PatientDOB).ToString(Internationalization.Translate("DisplayDOBFormat")));

                                                // IsLinked is compared as the string "1". Any other
                                                // value, null included, gives the unapproved icon.
                                                item.ApprovalStatusIcon = currentPatientInfoIn.IsLinked == "1" ? "PatientApprovedImage" : "PatientUnApprovedImage";

                                                // Status is compared through its ToString text. Only
                                                // "3" takes the discharged branch.
                                                if (currentPatientInfoIn.Status.ToString() == "3")
                                                {
                                                    // discharged
                                                    try
                                                    {
                                                        // If formatting fails here, the catch swallows the
                                                        // error and ModifiedOnDate keeps its default
                                                        // DateTime.MinValue, so that row sorts last.
                                                        item.ModifiedOn = string.Format(Internationalization.Translate(SolreVexHomePatientDischarged) + ": {0}",
                                                                                        currentPatientInfoIn.ModifiedOn.ToString(Internationalization.Translate("CreatedOnDateShortFormat")));

                                                        item.ModifiedOnDate = currentPatientInfoIn.ModifiedOn;
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        // nothing to see here - should not happen
                                                    }
                                                }
                                                else
                                                {
                                                    // active
                                                    item.ModifiedOn = string.Format(Internationalization.Translate("ModifiedOn") + ": {0}",
                                                                                    currentPatientInfoIn.ModifiedOn.ToString(Internationalization.Translate("CreatedOnDateShortFormat")));

                                                    item.ModifiedOnDate = currentPatientInfoIn.ModifiedOn;
                                                }

                                                // Both flags have the same rule: status "1" or "2"
                                                // sets them, and any other status clears them.
                                                item.NewIndicator = currentPatientInfoIn.Status.ToString() == "1" || currentPatientInfoIn.Status.ToString() == "2";
                                                item.OpenIndicator = currentPatientInfoIn.Status.ToString() == "1" || currentPatientInfoIn.Status.ToString() == "2";

                                                item.EntityType = "SolreVexPatientEntity";
                                                item.RentalOrderNumber = currentPatientInfoIn.RentalOrderNo;
                                                _cells.Add(item);
                                            }

                                            // For rows with statuses "1", "3" and "2", the loop
                                            // counts 2, and 2 is sent to the widget.
                                            Int32 totalNew = 0;
                                            foreach (CellItem cellItem in _cells)
                                            {
                                                if (cellItem.NewIndicator)
                                                {
                                                    totalNew += 1;
                                                }
                                            }
                                            FireTodaysWidgetUpdate.Update(totalNew);

                                            // Rows changed most recently come first. Rows with
                                            // equal dates keep the order the service returned,
                                            // since OrderByDescending is a stable sort.
                                            IOrderedEnumerable<CellItem> sortedList = _cells.OrderByDescending(i => i.ModifiedOnDate);

                                            sortedItems = new ObservableCollection<CellItem>();

                                            foreach (CellItem i in sortedList)
                                            {
                                                sortedItems.Add(i);
                                            }

                                            // A failure while setting ItemsSource is only logged,
                                            // so the pending-id lookup and IsProcessingOff still
                                            // run.
                                            try
                                            {
                                               _MyPatients.ItemsSource = sortedItems;
                                            }
                                            catch (Exception e)
                                            {
                                                System.Diagnostics.Debug.WriteLine(e.Message + "\n" + e.StackTrace);
                                            }

                                            // The lookup uses the unsorted rows and takes the
                                            // first match. For example, id 42 present gives that
                                            // row's EntityType; id 42 absent resets
                                            // OpenEntityIdAfter to 0.
                                            if (OpenEntityIdAfter > 0)
                                            {
                                                CellItem matchItem = _cells.Where(x => x.EntityId == OpenEntityIdAfter).FirstOrDefault();

                                                if (matchItem != null)
                                                {
                                                    OpenEntityIdAfterType = matchItem.EntityType;
                                                }
                                                else
                                                {
                                                    OpenEntityIdAfter = 0;
                                                }
                                            }

                                            IsProcessingOff();
                                        }
                                        else
                                        {
                                            IsProcessingOff();
                                        }
                                    }
                                    catch (Exception canEx)
                                    {
                                        System.Diagnostics.Debug.WriteLine(canEx.Message + "\n" + canEx.StackTrace);
                                        IsProcessingOff();
                                    }
                                }),
                                new Command(async (object o) =>
                                {
                                    // This can be bad - so let the user call support
                                    if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                                    {
                                        // The alert returns false when the user picks the second
                                        // button. That choice dials the translated support number.
                                        Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                    }

                                    IsProcessingOff();
                                }),
                                new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                                {
                                    // The HTTP response and the plain message go to separate
                                    // HandleConnectivityError overloads. Both then turn processing
                                    // off.
                                    await HandleConnectivityError(ionrestResponse);
                                    IsProcessingOff();
                                }),
                                new Command<string>(async (string strMessage) =>
                                {
                                    await HandleConnectivityError(strMessage);
                                    IsProcessingOff();
                                }));
            }
        }

        /// <summary>
        /// This adds nothing to the base layout, so this class assigns Content only through
        /// SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // From top to bottom: a 10-unit spacer, the new-patient button, the patients header,
            // the framed list that fills the remaining height, a 30-unit spacer, and the hidden
            // widget updater.
            StackLayout layout = new StackLayout 
            { 
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new ContentView() { HeightRequest = 10 }, //empty view for space
                    new ContentFrame(new List<View>(){NewPatient}) { VerticalOptions = LayoutOptions.Start},
                    PatientsHeader,
                    new ContentFrame(new List<View>()
                    {
                        new StackLayout()
                        {
                            Children = { _MyPatients },
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions =  LayoutOptions.FillAndExpand
                        }
                    }),
                    new ContentView() { HeightRequest = 30 }, //empty view for space
                    FireTodaysWidgetUpdate
                }
            };

            Content = layout;
        }

        /// <summary>
        /// This is attached in RegisterEvents and detached in UnRegisterEvents. A tap with no item
        /// data is ignored.
        /// </summary>
        void OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData == null)
                return;

            CellItem cellItem = (CellItem)e.ItemData;

            ((SfListView)sender).SelectedItem = null;
            
            if (((CellItem)e.ItemData).EntityType == "SolreVexPatientEntity")
            {
                // Only rows of type SolreVexPatientEntity open the overview. Every row built in
                // Populate uses this type.
                Navigation.PushAsync(new SolreVexPatientOverviewPage(cellItem.EntityId), true);
            }
        }

        #region button clicks

        /// <summary>
        /// The find-a-patient page is pushed on the master page's detail navigation, not on this
        /// page's Navigation, and gets the same theme color. Any exception is caught and not shown.
        /// </summary>
        void OnNewPatient(object sender, EventArgs e)
        {
            try
            {
                App.MasterPage.Detail.Navigation.PushAsync(new belroRel.Views.FindAPatientPage(ThemeColor));
            }
            catch (Exception exNP)
            {
                string message = exNP.Message + "\n" + exNP.StackTrace;
            }
        }

        /// <summary>
        /// When the app is timed out, this skips the theme, the reload and setting Appeared, but
        /// the iOS cleanup below still runs.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                // Detail is cast to NavigationPage, so this throws if the detail page is of any
                // other type.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

                // The pending open request is cleared before reloading when the page appears
                // again, so coming back to this page never reopens an earlier patient.
                if (Appeared)
                    OpenEntityIdAfter = 0;
    
                // Populate reloads the list on every non-timed-out appearance, including returns
                // from pages pushed on top of this one.
                Populate(true);

                Appeared = true;
            }

            // The session media and chat cleanup runs on iOS on every appearance, whether or not
            // the app timed out.
            if (Device.RuntimePlatform == Device.iOS )
            { 
                App.CleanUpSessionMediaAndChatMessages();
            }
        }

        /// <summary>
        /// Once the stored rating count exceeds 15, it is reset to 0 and a rating page is pushed.
        /// At 15 or below, nothing happens.
        /// </summary>
        void DisplayRating()
        {
            #region Increase Rating Exit Rating Screen Here
            if (AppSettings.Rating > 15)
            {
                AppSettings.Rating = 0;

                RatingPage ratingPage = new RatingPage();
                ratingPage.modalType = ModalType.Feature;
                Navigation.PushAsync(ratingPage);
            }
            #endregion
        }
        #endregion
        #region Win Settings Event Handler
        /// <summary>
        /// Calling this twice without UnRegisterEvents attaches OnNewPatient and OnItemTapped
        /// twice, so each tap would run them twice.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if (NewPatient != null)
            {
                NewPatient.RegisterEvents();
                NewPatient.CustomButtonClicked += OnNewPatient;
            }

            if (_MyPatients != null)
            {
                _MyPatients.ItemTapped += OnItemTapped;
            }

            // Cells send the name of the tapped link icon under the key "SolreVexHomePage", and this
            // page shows the matching explanation. UnRegisterEvents removes the subscription with
            // the same types and key, and both must match it.
            MessagingCenter.Subscribe<SolreVexPatientCell, String>(this, "SolreVexHomePage", async (sender, args) =>
            {
                // Only the two icon names shown here produce an alert. Any other string is
                // ignored.
                if (args == "UnLink.png")
                {
                    string strMessage = "SolreVexHomeListUnLinkedPatientPopupText";
                    DisplayOKAlert("Manual", Internationalization.Translate(strMessage), false);
                }
                else if (args == "Link.png")
                {
                    string strMessage = "SolreVexHomeListLinkedPatientPopupText";
                    DisplayOKAlert("Linked", Internationalization.Translate(strMessage), false);
                }
            });
        }
        #endregion
        #region Win Settings Event Handler
        /// <summary>
        /// This removes exactly what RegisterEvents added: the button's events, the tap handler and
        /// the subscription with the same types and key.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (NewPatient != null)
            {
                NewPatient.UnRegisterEvents();
                NewPatient.CustomButtonClicked -= OnNewPatient;
            }

            if (_MyPatients != null)
            {
                _MyPatients.ItemTapped -= OnItemTapped;
            }

            MessagingCenter.Unsubscribe<SolreVexPatientCell, String>(this, "SolreVexHomePage");
        }
        #endregion

        /// <summary>
        /// This is the row model for SolreVexPatientCell. ToString returns the name, so a template
        /// that falls back to ToString shows the patient's name.
        /// </summary>
        class CellItem
        {
            public string EntityType { get; set; }
            public string PatientName { get; set; }
            public string DOB { get; set; }
            public string ModifiedOn { get; set; }
            public Int32 EntityId { get; set; }
            public string RentalOrderNumber { get; set; }
            public DateTime ModifiedOnDate { get; set; }
            public Boolean NewIndicator { get; set; }
            public Boolean OpenIndicator { get; set; }
            public string ApprovalStatusIcon { get; set; }

            public override string ToString()
            {
                return PatientName;
            }
        }
    }
}
