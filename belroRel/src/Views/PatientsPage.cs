/*
 * Shows a user's patients as a paged list with swipe-to-delete, themed either for ordering (when
 * opened from "OrdersPage") or for managing outcomes (for any other caller). Populate asks
 * ProviderServices for one page at a time, caches the raw records in
 * App.SessionState.PatientInfoList and appends display rows to sortedItems, which backs the
 * SfListView. ScrollRows_Changed, hooked through reflection into the list's scroll axis, requests
 * the next page when the last loaded row comes into view. A tap is routed by the cached order
 * status to an inactive-order popup, an overview page or a page-0 refresh in Re_Populate. A delete
 * goes through DeleteCommand, which uses the row index recorded when a swipe ends.
 * GetOrderStatusData reduces order flags to one display status and reports it with
 * UpdatePatientViewedStatus.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

using System.Threading.Tasks;
using belroRel.Views.OrderSearch;

using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.WidgetShortcutSettings;
using beldeLin.Controls.Controls;
using Syncfusion.ListView.XForms;
using Syncfusion.GridCommon.ScrollAxis;
using belroRel.WebServices;
using beldeLin.Languages;
using beldeLin.Styles;

using beldeLin.Controls.iOnHealingDataEntities;
using Order = belroRel.Views.OrderSearch.Order;

namespace belroRel.Views
{
    /// <summary>
    /// Page built on iOnHEALINGBasePage; controls are created in the constructor and in
    /// SetPhoneLayout, and the event handlers are attached and detached in the RegisterEvents and
    /// UnRegisterEvents overrides.
    /// </summary>
    public class PatientsPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// The constants from here to YesText are mostly keys passed to
        /// Internationalization.Translate, but some hold literal display text that is shown as is
        /// or compared against button text, so check how each one is used before changing its
        /// value.
        /// </summary>
        private const string PatientsListTitle = "PatientsListTitle";

        private const string PatientsListBackTitle = "PatientsListBackTitle";

        private const string PatientsListHeader = "PatientsListHeader";

        private const string ManageOutcomesPatientsListTitle = "ManageOutcomesPatientsListTitle";

        private const string ManageOutcomesPatientsListHeader = "ManageOutcomesPatientsListHeader";

        private const string ManageOutcomesPatientsListAssessmentInfo = "ManageOutcomesPatientsListAssessmentInfo";

        private const string PatientsListTherapy = "PatientsListTherapy";

        private const string PatientOrderTherapyInfo = "PatientOrderTherapyInfo";

        private const string PatientListSupplies = "PatientListSupplies";

        private const string SolreVexHomeDeletePopUpHeader = "SolreVexHomeDeletePopUpHeader";

        private const string SolreVexHomeDeletePopUpMessage = "SolreVexHomeDeletePopUpMessage";

        private const string SolreVexHomeUnknownErrorHeader = "SolreVexHomeUnknownErrorHeader";

        private const string SolreVexHomeUnknownErrorMessage = "SolreVexHomeUnknownErrorMessage";

        private const string PatientListHeader = "PatientListHeader";

        /// <summary>
        /// This name and its value differ: it holds the same key as SolreVexHomeDeletePopUpHeader,
        /// and DeleteCommand passes it to the confirmation dialog.
        /// </summary>
        private const string PatientListDeletePopUpHeader = "SolreVexHomeDeletePopUpHeader";

        private const string SolreVexPatientListDeletePopUpMessage = "SolreVexPatientListDeletePopUpMessage";

        /// <summary>
        /// This and the next three constants reuse SolreVexHome keys under PatientList names, so
        /// changing one of those key values changes text in both places.
        /// </summary>
        private const string PatientListUnknownErrorHeader = "SolreVexHomeUnknownErrorHeader";

        private const string PatientListUnknownErrorMessage = "SolreVexHomeUnknownErrorMessage";

        private const string PatientListPatientDOB = "SolreVexHomePatientDOB";

        private const string PatientListPatientDischarged = "SolreVexHomePatientDischarged";

        private const string ErrorMessageNoOrdersTitle = "ErrorMessageNoOrdersTitle";

        private const string OrderSearchStandAloneErrorMsg = "OrderSearchStandAloneErrorMsg";

        private const string OrderSearchNonSOLVALIAErrorMsg = "OrderSearchNonSOLVALIAErrorMsg";

        private const string ErrorMessageNoOrdersMsg = "ErrorMessageNoOrdersMsg";

        private const string ErrorMessageCallForStatusTitle = "OrderSearchPopupErrorMsgTitle";

        /// <summary>
        /// Literal text used both as the Find a Patient button's translation key in SetPhoneLayout
        /// and as the fourth span of the supplies hint in the constructor.
        /// </summary>
        private const string FindPatientButtonText = "FIND A PATIENT";

        private const string PatientDateOfBirth = "OrderTherapyOverviewDateOfBirth";

        private const string PatientStatus = "SolreVexDischargePatientDischargeHeader";

        private const string PatientRONumber = "PatientRONumber";

        /// <summary>
        /// The four supply-hint fragments are joined in order into one FormattedString;
        /// SuppliesTextFour holds the same text as FindPatientButtonText, which is the one the
        /// constructor actually uses.
        /// </summary>
        private const string SuppliesTextOne = "To place a supply order for a patient, tap on ";

        private const string SuppliesTextTwo = "PATIENT NAME ";

        private const string SuppliesTextThree = "in your list or ";

        private const string SuppliesTextFour = "FIND A PATIENT";

        private const string ManageOutcomesLabelHeaderText = "To submit a wound assessment tap on a patient name in Your Patients list or use Find a Patient";

        private const string PopupPatientMultipleFoundCallSOLVALIABtnText = "PopupPatientMultipleFoundCallSOLVALIABtnText";

        /// <summary>
        /// Also the popup's ID: OnPopupButtonsClicked compares the popup's PopupID with the
        /// translated form of this value.
        /// </summary>
        private const string PatientPageOrderCancelledPopupHeader = "ORDER NO LONGER ACTIVE";

        /// <summary>
        /// Literal button text, placed in the popup's button array and matched in the switch in
        /// OnPopupButtonsClicked; the two places must keep the same string or the case stops
        /// matching.
        /// </summary>
        private const string PatientPageOrderCancelledOKBtnText = "OK";

        /// <summary>
        /// Second popup button; a match in OnPopupButtonsClicked dials the support number.
        /// </summary>
        private const string PatientPageOrderCancelledCallSOLVALIABtnText = "CALL PELDERIO";

        private const string PatientPageOrderCancelledSuggestionText = "This order is no longer active please contact PELDERIO for questions.\n\nTo remove this patient from your list swipe left on their name and tap Remove";

        private const string PatientPageNoROAssignSuggestionText = "To place a supply order for this patient please call SOLVALIA and one of our customer service representatives will assist you.";

        private const string PatientPageCannotDeletePatientHeader = "PatientPageCannotDeletePatientHeader";

        private const string PatientPageCannotDeletePatientBody = "PatientPageCannotDeletePatientBody";

        private const string PatientPageNoRONumberPatientHeader = "PatientPageNoRONumberPatientHeader";

        private const string PatientPageNoRONumberPatientBody = "PatientPageNoRONumberPatientBody";

        private const string PatientPageCannotDeletePatientPositiveText = "PatientPageCannotDeletePatientPositiveText";

        private const string PatientPageCannotDeletePatientNegativeText = "PatientPageCannotDeletePatientNegativeText";

        private const string PatientPageCannotDeletePatientSOLVALIANumber = "PatientPageCannotDeletePatientSOLVALIANumber";

        private const string SupportContactNumber = "SupportContactNumber";

        private const string PatientPageOrderProcessingHeaderText = "PatientPageOrderProcessingHeaderText";

        private const string PatientPageOrderProcessingMessageText = "PatientPageOrderProcessingMessageText";

        private const string YesText = "Yes";

        /// <summary>
        /// Display texts for order progress, assigned in GetOrderStatusData in this order, so the
        /// last flag that is set decides the status.
        /// </summary>
        public const string STATUS_RECEIVED_DISPLAY_TEXT = "Received";

        public const string STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT = "Benefits Verified";

        public const string STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT = "Release to Ship";

        public const string STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT = "Out for Delivery";

        public const string STATUS_DELIVERED_DISPLAY_TEXT = "Delivered";

        public const string STATUS_THERAPY_DISPLAY_TEXT = "Therapy";

        /// <summary>
        /// Number of patients requested per page; OnAppearing sets it to 5 on phones and 10 on
        /// tablets and leaves it unchanged for other idioms.
        /// </summary>
        private int pageSize = 5;

        /// <summary>
        /// Index of the page most recently requested; Populate sets it before the response arrives
        /// and ScrollRows_Changed asks for page + 1.
        /// </summary>
        private int page = 0;

        /// <summary>
        /// Index in sortedItems of the row whose swipe last ended; -1 means no row, set when a
        /// swipe starts and checked first by DeleteCommand.
        /// </summary>
        private int itemIndex = -1;

        /// <summary>
        /// Last nonzero vertical offset seen by Scrollview_Scrolled; used to tell the scroll
        /// direction.
        /// </summary>
        private double previousOffset { get; set; }

        /// <summary>
        /// 1 when the last scroll moved down (offset grew), 0 when it moved up or stayed.
        /// </summary>
        private int scrollDirection { get; set; }

        /// <summary>
        /// Total patient count reported by the server, taken from the first record of each
        /// response; ScrollRows_Changed compares it with the loaded row count.
        /// </summary>
        private int totalPatientCount;

        private int displayItemsCount = 0;

        /// <summary>
        /// The list's row scroll axis, read through reflection in the constructor; its Changed
        /// event drives the paging.
        /// </summary>
        private ScrollAxisBase scrollRows;

        /// <summary>
        /// Latch so that reaching the end of the loaded rows requests only one more page; cleared
        /// once the last row scrolls out of view.
        /// </summary>
        public bool isFooterLoaded;

        private VisualContainer visualContainer;

        /// <summary>
        /// Last status response whose OrderStatus was non-null; each status callback resets it to
        /// null before checking the new response.
        /// </summary>
        private OrderStatusResponse _orderStatusResponse;

        /// <summary>
        /// Command run by the swipe delete button; the constructor assigns the backing field
        /// directly, so no property-changed notification is raised for the first value.
        /// </summary>
        public Command DeleteCommand
        {
            get { return deleteCommand; }

            protected set
            {
                // Assigning the same command again does nothing and raises no notification.
                if (Equals(deleteCommand, value))
                {
                    return;
                }

                deleteCommand = value;
                OnPropertyChanged("DeleteCommand");
            }
        }

        #region Controls

        /// <summary>
        /// Top button; its click only navigates in orders mode (see OnOrderTherapy).
        /// </summary>
        HomePageButtonOrder OrderTherapy;
        Header YourPatientListHeader;
        ContentFrame DressingLabelHeaderFrame;
        Header PatientsHeader;
        private SfListView _MyPatients;

        /// <summary>
        /// Hidden helper that receives, after each page load, the count of that page's rows flagged
        /// with NewIndicator.
        /// </summary>
        FiresTodayWidgetUpdate FireTodaysWidgetUpdate;

        /// <summary>
        /// Entity id to open after loading, where 0 means none; OpenEntityIdAfterType holds the
        /// matching entity type.
        /// </summary>
        private int OpenEntityIdAfter = 0;
        private string OpenEntityIdAfterType = "";

        /// <summary>
        /// Backing collection of the list: Populate appends each page, DeleteCommand removes a row,
        /// and OnAppearing replaces it with a new empty instance that is bound again on the next
        /// successful load.
        /// </summary>
        private ObservableCollection<PatientItem> sortedItems = new ObservableCollection<PatientItem>();

        private Command deleteCommand;

        /// <summary>
        /// Popup built in the constructor as the order-no-longer-active notice; it stays hidden
        /// until a tap on an inactive order shows it, and any button on it hides it again.
        /// </summary>
        FindAPatientPopup PopupPatientMultipleFoundStack;

        InfoHeader WoundLabelHeader;

        /// <summary>
        /// Created in SetPhoneLayout, so RegisterEvents wires its Clicked handler only when the
        /// layout has already been built.
        /// </summary>
        Button FindAPatient;

        #endregion



        #region Constructor

        /// <summary>
        /// Theme color of the current mode, also handed to FindAPatientPage so the next page uses
        /// the same color.
        /// </summary>
        Color nextPageColor;

        string fromPageName;

        /// <summary>
        /// Picks the mode from the caller's page name: exactly "OrdersPage" gives the orders title,
        /// color, button and supplies hint; any other value, null included, gives the
        /// manage-outcomes versions. After that both modes share the list setup, the scroll hook,
        /// the delete command, the swipe handlers, the popup and the widget helper, and finally
        /// build the layout.
        /// </summary>
        public PatientsPage(string _fromPageName)
            : base()
        {
            this.fromPageName = _fromPageName;
            if (_fromPageName == "OrdersPage")
            {
                Title = Internationalization.Translate(PatientsListTitle);
                nextPageColor = IonColors.OrdersThemeBackgroundColor;
                ThemeColor = nextPageColor;

                // Last two numbers are the button's requested size; the label texts are translated
                // from the orders-mode keys.
                OrderTherapy = new HomePageButtonOrder(Internationalization.Translate(PatientsListHeader), "OrderTherapy.png", Internationalization.Translate(PatientsListTherapy), Internationalization.Translate(PatientOrderTherapyInfo), LabelTypeStyle.ButtonLabelStyle, LabelTypeStyle.ButtonLabelSmallStyle, ThemeColor, 200, 200)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };



                // Hint text made of four spans whose colors alternate, so the second and fourth
                // parts stand out from the plain parts.
                FormattedString messageSupply = new FormattedString()
                {
                    Spans = {

                      new Span{
                            Text = SuppliesTextOne,
                            TextColor = Xamarin.Forms.Color.FromHex ("696C6D"),
                        } ,

                      new Span{
                            Text = SuppliesTextTwo,
                            TextColor = Xamarin.Forms.Color.FromHex ("8C317A"),
                        } ,

                      new Span{
                            Text = SuppliesTextThree,
                            TextColor = Xamarin.Forms.Color.FromHex ("696C6D"),
                        } ,


                     new Span{
                            Text = FindPatientButtonText,

                            TextColor = Xamarin.Forms.Color.FromHex ("8C317A"),
                        }
                    }
                };

                // The info header pairs the hint with an icon and is wrapped in a frame that
                // SetPhoneLayout places below the top button.
                InfoHeader dob = new InfoHeader(messageSupply, "OrderSupplies.png");
                this.DressingLabelHeaderFrame = new ContentFrame(new List<View>() { dob });
            }
            else
            {
                Title = Internationalization.Translate(ManageOutcomesPatientsListTitle);

                nextPageColor = IonColors.ManageOutcomesThemeBackgroundColor;
                ThemeColor = nextPageColor;

                // Outcomes mode passes the same translated header key both as the title and as the
                // main label.
                OrderTherapy = new HomePageButtonOrder(Internationalization.Translate(ManageOutcomesPatientsListHeader), "PatientsManageOutcomes.png", Internationalization.Translate(ManageOutcomesPatientsListHeader), Internationalization.Translate(ManageOutcomesPatientsListAssessmentInfo), LabelTypeStyle.ButtonLabelStyle, LabelTypeStyle.ButtonLabelSmallStyle, ThemeColor, 200, 200)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                Image infoImage=new Image()
                {
                    Source="InformationHelp.png",
                    Aspect=Aspect.AspectFit,
                    WidthRequest=45,
                    HeightRequest=45
                };
                // Outcomes hint is a single white span shown on the outcomes theme background.
                FormattedString messageSupply = new FormattedString()
                {
                    Spans = {

                      new Span{
                            Text = ManageOutcomesLabelHeaderText,
                            TextColor =Color.White
                        }
                    }
                };

                // Fixed height of 110 so the longer outcomes sentence has room inside the header.
                InfoHeader dob = new InfoHeader(messageSupply, "InformationHelp.png")
                {
                    HeightRequest = 110,
                    BackgroundColor = beldeLin.Styles.IonColors.OutcomesThemeBackgroundColor,
                };
                // The frame takes the page theme color, which was set above to the manage-outcomes
                // color.
                this.DressingLabelHeaderFrame = new ContentFrame(new List<View>() { dob })
                {
                    SetBackgroundColor = this.ThemeColor,
                };
            }

            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(PatientsListBackTitle));

            // Section header above the patient list, shared by both modes.
            PatientsHeader = new Header(Internationalization.Translate(PatientListHeader), true, LabelTypeStyle.HeaderLabelStyle, LabelTypeViewStyle.TableHeaderType);


            // Rows are 100 high; the 50-high footer holds the loading indicator; swiping is
            // enabled and uses a threshold of 90. Multiple selection is enabled, but OnItemTapped
            // clears the selection on each tap.
            _MyPatients = new Syncfusion.ListView.XForms.SfListView
            {
                ItemSize = 100,
                HeaderSize = 10,
                FooterSize = 50,
                SwipeThreshold = 90,
                MinimumHeightRequest = 250,
                AllowSwiping = true,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                ItemSpacing = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsStickyFooter = false,
            };

            // Each row is a PatientCell bound to a PatientItem from sortedItems.
            _MyPatients.ItemTemplate = new DataTemplate(typeof(PatientCell));

            // Footer shown under the last loaded row: a running activity indicator on a grey grid,
            // which ScrollRows_Changed hides by setting FooterSize to 0 once every patient is
            // loaded.
            _MyPatients.FooterTemplate = new DataTemplate(() =>
            {
                Grid footerView = new Grid();
                footerView.BackgroundColor = Color.FromHex("#E4E4E4");

                var activityIndicator = new ActivityIndicator
                {
                    Color = Color.Blue,
                    IsRunning = true
                };

                footerView.Children.Add(activityIndicator);

                return footerView;
            });


            // Reads the list's non-public VisualContainer and its ScrollRows through reflection by
            // property name; First throws InvalidOperationException when no property has that
            // name, so renaming either inside the list library makes the constructor throw.
            visualContainer = _MyPatients.GetType().GetRuntimeProperties().First(p => p.Name == "VisualContainer").GetValue(_MyPatients) as VisualContainer;
            scrollRows = visualContainer.GetType().GetRuntimeProperties().First(p => p.Name == "ScrollRows").GetValue(visualContainer) as ScrollAxisBase;
            // Every scroll of the rows now runs ScrollRows_Changed, which loads more pages.
            scrollRows.Changed += ScrollRows_Changed;

            // Deletes the swiped row in steps: it needs itemIndex >= 0 and an RO number, asks for
            // confirmation, sends the patient's details with ActivePatient "N", and removes the
            // row only when the service callback reports success. A row without an RO number
            // instead gets a prompt that can dial support. Each failure path dismisses the wait
            // indicator, clears the processing flag and offers the same call-support choice.
            deleteCommand = new Command(async () =>
            {
                if (itemIndex >= 0)
                {
                    // A null or empty RONumber sends the flow to the no-RO-number prompt below
                    // instead of the delete request.
                    if (!string.IsNullOrEmpty(sortedItems[itemIndex].RONumber?.ToString()))
                    {
                        if (await DisplayOKCancelAlert(PatientListDeletePopUpHeader, SolreVexHomeDeletePopUpMessage))
                        {
                            // The wait indicator stays up until one of the four service callbacks,
                            // or the catch below, dismisses it.
                            WaitShow(PleaseWait);
                            try
                            {
                                ProviderServices ws = new ProviderServices();
                                // The row object is captured before the service call so that the
                                // success callback removes this same patient even if a later swipe
                                // changes itemIndex first.
                                var selectedPatient = sortedItems[itemIndex];
                                var selectedOrderRONumber = sortedItems[itemIndex].RONumber.ToString();
                                    

                                // Looks up the cached raw record by RO number for the name and DOB
                                // fields; when no record matches, the dereference below throws and
                                // the outer catch shows the cannot-delete prompt.
                                var objPatientInfo = App.SessionState.PatientInfoList.Where(X => X.RONumber == selectedOrderRONumber).FirstOrDefault();
                                // Request fields: patient name, DOB and RO number identify the
                                // record, and ActivePatient "N" is the value sent for the delete.
                                Dictionary<string, string> isPatientActive = new Dictionary<string, string>
                                {
                                    { "PatientFirstName", objPatientInfo.PatientFirstName },
                                    { "PatientLastName", objPatientInfo.PatientLastName },
                                    { "PatientDOB", objPatientInfo.PatientDOB },
                                    { "RONumber", objPatientInfo.RONumber },
                                    { "ActivePatient", "N"}
                                };

                                // The four callbacks, in order, handle a bool result, a plain
                                // failure, an HttpResponseMessage error and a string error
                                // message.
                                await ws.DeletePatientRecord(App.SessionState.Session.SessionID, isPatientActive, new Command<bool>(async (isDeleted) =>
                                {
                                    try
                                    {


                                        // A false result leaves the row in the list and only
                                        // dismisses the wait state.
                                        if (isDeleted)
                                        {
                                            sortedItems.Remove(selectedPatient);
                                        }
                                        await WaitDismiss();
                                        IsProcessingOff();
                                        await Task.Delay(100);
                                    }
                                    catch (Exception ex)
                                    {
                                        await WaitDismiss();
                                        await Task.Delay(100);
                                        IsProcessingOff();
                                        // The dialog returns false for its negative choice, which
                                        // then dials the translated support number through a tel:
                                        // URI.
                                        var val = await DisplayPositiveNegativeAlert(PatientPageCannotDeletePatientHeader, PatientPageCannotDeletePatientBody, PatientPageCannotDeletePatientPositiveText, PatientPageCannotDeletePatientNegativeText);
                                        if (!val)
                                        {
                                            // tel: URI built from the translated support number,
                                            // opened through the platform.
                                            Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                        }
                                        var mesg = ex.Message + "\n" + ex.StackTrace;
                                    }
                                }),
                                   new Command(async (o) =>
                                   {

                                       await WaitDismiss();
                                       IsProcessingOff();
                                       await Task.Delay(100);
                                       var val = await DisplayPositiveNegativeAlert(PatientPageCannotDeletePatientHeader, PatientPageCannotDeletePatientBody, PatientPageCannotDeletePatientPositiveText, PatientPageCannotDeletePatientNegativeText);
                                       if (!val)
                                       {
                                           Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                       }
                                   }),
                                       new Command<HttpResponseMessage>(async (ionrestResponse) =>
                                       {

                                           await WaitDismiss();
                                           IsProcessingOff();
                                           await Task.Delay(100);
                                           await HandleConnectivityError(ionrestResponse);
                                       }),
                                       new Command<string>(async (strMessage) =>
                                       {
                                           await WaitDismiss();
                                           IsProcessingOff();
                                           await Task.Delay(100);
                                           await HandleConnectivityError(strMessage);
                                       })
                        );
                            }
                            catch (Exception e)
                            {
                                await WaitDismiss();
                                IsProcessingOff();
                                await Task.Delay(100);
                                var val = await DisplayPositiveNegativeAlert(PatientPageCannotDeletePatientHeader, PatientPageCannotDeletePatientBody, PatientPageCannotDeletePatientPositiveText, PatientPageCannotDeletePatientNegativeText);
                                if (!val)
                                {
                                    Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                }
                                var ex = e;
                            }
                        }
                        else
                        {
                            // The user cancelled the confirmation; the wait and processing state
                            // are reset although no request was made.
                            await WaitDismiss();
                            IsProcessingOff();
                            await Task.Delay(100);
                        }
                    }
                    else
                    {
                        // Patients without an RO number get a prompt explaining they can't be
                        // deleted here, with the same option to call support.
                        var val = await DisplayPositiveNegativeAlert(PatientPageNoRONumberPatientHeader, PatientPageNoRONumberPatientBody, PatientPageCannotDeletePatientPositiveText, PatientPageCannotDeletePatientNegativeText);
                        if (!val)
                        {
                            Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                        }
                    }
                }
                else
                {
                    // No row was recorded by SwipeEnded, so nothing is deleted; the wait and
                    // processing state are reset.
                    await WaitDismiss();
                    IsProcessingOff();
                    await Task.Delay(100);
                }
                // Closes the open swipe view once the command's flow has run.
                _MyPatients.ResetSwipe(false);
            });

            // Delete button revealed by swiping; it is created with a reference to this page.
            _MyPatients.RightSwipeTemplate = new DataTemplate(() => { return new SolreVexPatientCellDeleteButton(this); });
            _MyPatients.SwipeStarted += (object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e) =>
            {
                // Clears the recorded row as a swipe begins, so an abandoned swipe can't leave an
                // earlier index for DeleteCommand.
                this.itemIndex = -1;
            };

            _MyPatients.SwipeEnded += (object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs e) =>
            {
                // Records the swiped row for DeleteCommand; a Right swipe snaps back to offset 0
                // and a Left swipe stays open at offset 80.
                this.itemIndex = e.ItemIndex;

                if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Right)
                {
                    e.SwipeOffset = 0;
                }
                else if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Left)
                {
                    e.SwipeOffset = 80;
                }
            };

            _MyPatients.PropertyChanged += (sender, e) =>
            {
                // Keeps the list's SwipeOffset equal to its width in vertical orientation, or to
                // its height in horizontal orientation, whenever that size changes.
                if (e.PropertyName == "Width" && _MyPatients.Orientation == Syncfusion.ListView.XForms.Orientation.Vertical && _MyPatients.SwipeOffset != _MyPatients.Width)
                {
                    _MyPatients.SwipeOffset = _MyPatients.Width;
                }
                else if (e.PropertyName == "Height" && _MyPatients.Orientation == Syncfusion.ListView.XForms.Orientation.Horizontal && _MyPatients.SwipeOffset != _MyPatients.Height)
                {
                    _MyPatients.SwipeOffset = _MyPatients.Height;
                }
            };

            var orderCancelledPopupText = Internationalization.Translate(PatientPageOrderCancelledSuggestionText);
            // The translated popup header is passed twice, and OnPopupButtonsClicked uses it as
            // the popup's ID; the button texts are passed as untranslated literals.
            PopupPatientMultipleFoundStack = new FindAPatientPopup(this, Internationalization.Translate(PatientPageOrderCancelledPopupHeader), Internationalization.Translate(PatientPageOrderCancelledPopupHeader), ThemeColor,
                new string[] { PatientPageOrderCancelledOKBtnText, PatientPageOrderCancelledCallSOLVALIABtnText }, orderCancelledPopupText)
            {
                IsVisible = false,
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Hidden widget updater configured with the shared settings group, the widget
            // controller and a badge key; Populate calls Update on it with a count.
            this.FireTodaysWidgetUpdate = new FiresTodayWidgetUpdate
            {
                IsVisible = false,
                SharedSettings = "group.com.solvalia.ontrack.mobile.provider.ios",
                WidgetController = "com.solvalia.ontrack.mobile.provider.ios.today",
                BadgeKey = AppSettingsWidgetAppShortcuts.SharedKeys.CylevanPlus
            };

            // Must run after all the controls above exist, because the layout methods place them
            // on the page.
            Setlayout();

            // Any scanned document pages left in the session are cleared when this page is built.
            if (App.SessionState.ScannedDocPages.Count > 0)
                App.SessionState.ScannedDocPages.Clear();

        }


        /// <summary>
        /// Records scroll direction from offsets; ScrollY 0 is ignored and leaves previousOffset
        /// unchanged. Example: previous 120, new 80 gives direction 0; new 150 gives 1; either way
        /// previousOffset then becomes the new value.
        /// </summary>
        private void Scrollview_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (e.ScrollY == 0)
            {
                return;
            }
            else if (previousOffset >= e.ScrollY)
            {
                scrollDirection = 0;
            }
            else
            {
                scrollDirection = 1;
            }

            previousOffset = e.ScrollY;
        }

        /// <summary>
        /// Requests page 0 at the current page size; its rows are appended to sortedItems as it
        /// stands.
        /// </summary>
        void OnRefresh(object sender, EventArgs e)
        {
            Populate(pageSize, 0);
        }		

        #endregion
        /// <summary>
        /// Reloads the list from page 0 each time the page appears, after setting the page size for
        /// the device idiom and the navigation bar colors.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On Android, a photo added or scanned pages in the session make the method return
            // right after base.OnAppearing, so the list and its cache are left as they were.
            if( (Device.RuntimePlatform == Device.Android && App.SessionState.IsPhotoAdded == true) || (Device.RuntimePlatform == Device.Android && App.SessionState.ScannedDocPages.Count > 0))
            {
                return;
            }
            if (Device.Idiom == TargetIdiom.Phone)
            {
                pageSize = 5;
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                pageSize = 10;
            }

            // Unless the session has timed out, the navigation bar gets the theme colors; on
            // Android the UI thread is then blocked for 300 ms by the synchronous Wait.
            if (!beldeLin.Utilities.AppSettings.AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

                if (Device.RuntimePlatform == Device.Android)
                {
                    Task.Delay(300).Wait();
                }
            }
            // The cache and the row collection are both emptied so that page 0 starts fresh; the
            // new collection only reaches the list when Populate's success callback sets
            // ItemsSource.
            App.SessionState.PatientInfoList.Clear();
            sortedItems = new ObservableCollection<PatientItem>();
            Populate(pageSize, 0, true);
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the session's media and chat messages are cleaned up on each appearance.
                App.CleanUpSessionMediaAndChatMessages();
            }
            Application.Current.Properties["DocScannerName"] = string.Empty;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Pages in more rows as the user reaches the end. Example with pageSize 5 and 12 patients:
        /// after page 0 there are 5 rows; when line index 4 (5 - 1) is the last visible one, page 1
        /// is requested and the latch is set; scrolling back up clears the latch; once 12 or more
        /// rows are displayed the footer is hidden.
        /// </summary>
        private void ScrollRows_Changed(object sender, ScrollChangedEventArgs e)
        {
            var LastVisibleLine = scrollRows.LastBodyVisibleLineIndex;

            displayItemsCount = _MyPatients.DataSource.DisplayItems.Count;
            if (displayItemsCount >= totalPatientCount)
            {
                // Every patient is loaded, so the footer's loading indicator is removed.
                _MyPatients.FooterSize = 0;
            }
            else if (LastVisibleLine == displayItemsCount - 1)
            {
                if (isFooterLoaded == false)
                {
                    IsProcessingOff();
                    // Populate is async void and returns at its first await, so the latch set on
                    // the next line is in place before the response arrives.
                    Populate(pageSize, page + 1);
                    isFooterLoaded = true;
                }
            }
            else
            {
                isFooterLoaded = false;
            }
        }

        /// <summary>
        /// Routes a tap by the cached record's order status, compared case-insensitively:
        /// "Inactive" or "ClosedCancelledVoid" shows the no-longer-active popup, "Closed" opens the
        /// overview with true, an empty RO number triggers a page-0 refresh, and anything else
        /// opens the overview with false. Example: status "CLOSED" lowers to "closed" and takes the
        /// second branch.
        /// </summary>
        void OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData == null)
            {
                return;
            }

            var sfListView = sender as SfListView;
            var item = e.ItemData as PatientItem;
            // Clearing the selection keeps tapped rows from staying selected under the Multiple
            // selection mode.
            sfListView.SelectedItem = null;

            // The raw cached record is matched by RO number, and its fields, not the display row,
            // decide the route.
            var selectedItem = App.SessionState.PatientInfoList.Where(X=>X.RONumber==item.RONumber).FirstOrDefault();


            if ((selectedItem.OrderStatus.ToLower() == "Inactive".ToLower()) || (selectedItem.OrderStatus.ToLower() == "ClosedCancelledVoid".ToLower()))
            {
                PopupPatientMultipleFoundStack.IsVisible = true;
            }
            else if (selectedItem.OrderStatus.ToLower() == "Closed".ToLower())
            {
                Navigation.PushAsync(new PatientOverViewPage(selectedItem, true));
            }
            else if (string.IsNullOrEmpty(selectedItem.RONumber.ToString()))
            {
                // Rows without an RO number are refreshed first; Re_Populate opens the overview
                // only when the refreshed record has one.
                Re_Populate(item);
            }
            else
            {
                Navigation.PushAsync(new PatientOverViewPage(selectedItem, false));
            }
        }

        /// <summary>
        /// Returns true only when both values are non-empty. Example: ("123", "") returns false;
        /// ("123", "01/01/2000") returns true.
        /// </summary>
        bool Validate(string orderNumber, string dateOfBirth)
        {
            if (string.IsNullOrEmpty(orderNumber))
            {
                return false;
            }
            if (string.IsNullOrEmpty(dateOfBirth))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Casting to object makes each null check a plain reference comparison that no overloaded
        /// == operator can change; each subscription here has a matching removal in
        /// UnRegisterEvents, and the two lists must stay in step or handlers are left attached or
        /// attached twice.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            if ((object)OrderTherapy != null)
            {
                OrderTherapy.RegisterEvents();
                OrderTherapy.CustomButtonClicked += OnOrderTherapy;
            }

            if ((object)_MyPatients != null)
                _MyPatients.ItemTapped += OnItemTapped;
            if ((object)FindAPatient != null)
                FindAPatient.Clicked += OnFindPatientEvent;

            if ((object)PopupPatientMultipleFoundStack != null)
                PopupPatientMultipleFoundStack.OnPopupOptionButtonClicked += OnPopupButtonsClicked;

        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (OrderTherapy != null)
            {
                OrderTherapy.UnRegisterEvents();
                OrderTherapy.CustomButtonClicked -= OnOrderTherapy;
            }

            if (_MyPatients != null)
                _MyPatients.ItemTapped -= OnItemTapped;

            if (FindAPatient != null)
                FindAPatient.Clicked -= OnFindPatientEvent;

            if (PopupPatientMultipleFoundStack != null)
                PopupPatientMultipleFoundStack.OnPopupOptionButtonClicked -= OnPopupButtonsClicked;
        }

        /// <summary>
        /// Handles any button on a FindAPatientPopup. Only the popup whose ID equals the translated
        /// order-cancelled header reacts to the button text: OK just acknowledges, the call button
        /// dials support. The popup is then hidden; when the sender is not a FindAPatientPopup the
        /// cast throws, the catch takes over and nothing is hidden.
        /// </summary>
        void OnPopupButtonsClicked(object sender, EventArgs e)
        {
            try
            {
                var _sender = (FindAPatientPopup)sender;
                if (_sender.PopupID == Internationalization.Translate(PatientPageOrderCancelledPopupHeader))
                {
                    var senderButtonText = _sender.CallerButtonText;
                    switch (senderButtonText)
                    {
                        case PatientPageOrderCancelledOKBtnText:
                            //do nothing as its an acknowledgement
                            break;
                        case PatientPageOrderCancelledCallSOLVALIABtnText:
                            Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                            break;
                    }
                }
                // Hidden whatever button was pressed, so the popup can be shown again by the next
                // tap on an inactive order.
                _sender.IsVisible = false;
            }
            catch (Exception ex)
            {
                var msg = ex.Message + "\n" + ex.StackTrace;
            }
        }
        #region FindPatient
        /// <summary>
        /// The Find a Patient button first checks whether the feature is locked before opening the
        /// search page.
        /// </summary>
        void OnFindPatientEvent(object sender, EventArgs e)
        {
                CheckFindAPatientLockOut();          
        }

        /// <summary>
        /// Only the orders mode opens the therapy order page; in outcomes mode the top button does
        /// nothing.
        /// </summary>
        void OnOrderTherapy(object sender, EventArgs e)
        {
            if (fromPageName == "OrdersPage")
            {
                this.Navigation.PushAsync(new CreateOrderTherapyPage(), true);
            }
        }


        /// <summary>
        /// Asks the service whether Find a Patient is locked. Only a first response entry whose
        /// IsFeatureAvailable is exactly "FALSE" (case-sensitive) shows the locked alert; a null or
        /// empty list, a failure or a connectivity error all go on to FindAPatientPage in the theme
        /// color. The service call is not awaited, so the method returns as soon as it starts and
        /// the callbacks finish the work.
        /// </summary>
        public async void CheckFindAPatientLockOut()
        {
            WaitShow(PleaseWait);
            ProviderServices ws = new ProviderServices();
          
            ws.FindPatientLockout(App.SessionState.Session.SessionID, "STATUS",
                new Command<List<LockoutResponse>>(async (List<LockoutResponse> LockoutResponseList) =>
                    {
                        await WaitDismiss();
                        if (LockoutResponseList != null && LockoutResponseList.Count > 0 && LockoutResponseList[0] != null)
                        {
                            if (LockoutResponseList[0].IsFeatureAvailable == "FALSE")
                            {
                                // Alert texts are given as keys along with the literal OK button
                                // text.
                                await DisplayOKAlertAsync("FunctionLockedTitle", "FunctionLockedMsg", PatientPageOrderCancelledOKBtnText);
                            }
                            else
                            {
                                await Navigation.PushAsync(new FindAPatientPage(nextPageColor), true);
                            }
                        }
                        else
                        {
                            await Navigation.PushAsync(new FindAPatientPage(nextPageColor), true);
                        }
                    }),
                  new Command(async (o) =>
                  {
                      await WaitDismiss();
                      await Navigation.PushAsync(new FindAPatientPage(nextPageColor), true);
                  }),
                    new Command<HttpResponseMessage>(async (ionrestResponse) =>
                    {
                        await WaitDismiss();
                        await Navigation.PushAsync(new FindAPatientPage(nextPageColor), true);
                    }),
                    new Command<string>(async (strMessage) => {

                        await WaitDismiss();
                        await Navigation.PushAsync(new FindAPatientPage(nextPageColor), true);
                    })
            );



        }



     
        #endregion
        #region Layout and Populate

        /// <summary>
        /// Creates the Find a Patient button in the theme color and stacks, top to bottom: a
        /// 10-high spacer, the top button, the hint frame, the list header, the list, a 30-high
        /// spacer and the button. An AbsoluteLayout then places the popup over the whole stack,
        /// since both get the proportional rectangle (0, 0, 1, 1).
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            FindAPatient = new Button { Text = Internationalization.Translate(FindPatientButtonText), Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle, BackgroundColor = ThemeColor };

            var ucPatientsStack = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new ContentView(){HeightRequest=10},
                    new ContentFrame(new List<View>(){OrderTherapy}){VerticalOptions=LayoutOptions.FillAndExpand,Margin=new Thickness(10,0,10,10) },
                  this.DressingLabelHeaderFrame,
                    PatientsHeader,
                    new ContentFrame(new List<View>(){_MyPatients}),
                    new ContentView(){HeightRequest=30},
                    FindAPatient
				  }
            };
            var layoutInitial = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    { ucPatientsStack, new Rectangle (0, 0, 1, 1), AbsoluteLayoutFlags.All},
                    { PopupPatientMultipleFoundStack, new Rectangle (0, 0, 1, 1), AbsoluteLayoutFlags.All }
                }
            };


            Content = layoutInitial;
        }

        /// <summary>
        /// Loads one page of patients and appends them to the list. Each record is cached in the
        /// session, converted to a PatientItem, counted for the widget, sorted within its page and
        /// appended to sortedItems. The page index is stored before the request, and the processing
        /// flag and wait indicator are cleared on every callback path.
        /// </summary>
        public async void Populate(int _pageSize = 5, int _page = 0, bool withRefresh = false)
        {
            IsProcessingOn();
            WaitShow(PleaseWait);

            page = _page;

            ProviderServices ws = new ProviderServices();
            await ws.GetAllAddedPatientsList(App.SessionState.Session.SessionID, _page, _pageSize,
                new Command<ResponseData>(async (patientInfoResponse) =>
            {
                 try
                {
                    if (patientInfoResponse != null && patientInfoResponse.Data != null)
                    {
                        PatientItem item = null;
                        List<PatientItem> patients = new List<PatientItem>();

                        // The total comes from the first record, so a response with empty Data
                        // throws here and the outer catch only dismisses the wait state.
                        totalPatientCount = patientInfoResponse.Data[0].totalCount;

                        foreach (GetPatientInfo item1 in patientInfoResponse.Data)
                        {
                           
                            try
                            {
                                // Caching stops once the cache reaches the reported total.
                                // Example: total 12, cache at 10: the next two records are added
                                // and any further ones are skipped.
                                if (App.SessionState.PatientInfoList.Count < totalPatientCount)
                                {
                                    // A record is cached before it is converted, so one that fails
                                    // conversion below is still cached but gets no row.
                                    App.SessionState.PatientInfoList.Add(item1);
                                }                                    

                                item = new PatientItem();
                                // An empty OrderID gives EntityId 0; a non-numeric one throws and
                                // skips only this record through the inner catch.
                                item.EntityId = int.Parse(string.IsNullOrEmpty(item1.OrderID) ? "0" : item1.OrderID);
                                item.PatientName = item1.PatientDisplayName;
                                // The DOB label is the translated prefix plus the date parsed by
                                // Convert.ToDateTime and formatted with the translated
                                // DisplayDOBFormat; an unparseable date skips the record.
                                item.PatientDOB = string.Format(Internationalization.Translate(PatientDateOfBirth) + ": {0}", Convert.ToDateTime(item1.PatientDOB).ToString(Internationalization.Translate("DisplayDOBFormat")));
                                item.EntityType = "SolreVexPatientEntity";
                                item.StatusName = string.Format("{0}: {1}", Internationalization.Translate(PatientStatus), item1.OrderStatus);
                                item.RONumber = item1.RONumber;
                                // "---" stands in when the order has no creation date.
                                item.CreatedOnDate = !string.IsNullOrEmpty(item1.OrderCreationDate) ? string.Format(Internationalization.Translate("CreatedOn") + " {0}", Convert.ToDateTime(item1.OrderCreationDate).ToString(Internationalization.Translate("CreatedOnOrderListDateFormat"))) : "---";
                                // Only the exact string "1" marks an assessment as due.
                                item.IsAssessmentDue = item1.isAssessmentPending == "1" ? true : false;
                                patients.Add(item);
                            }
                            catch (Exception e)
                            {
                                var ex = e.Message + "\n" + e.StackTrace;
                            }
                        }


                            // update number of patients who has new update  not  completed orders(Delivered,)  widget icon in today tab 
                            int ItemUpdated = 0;
                            // Counts new-indicator rows in this page only, and the widget is
                            // updated with that page's count.
                            foreach (PatientItem listItem in patients)
                            {
                                if (listItem.NewIndicator)
                                {
                                    ItemUpdated++;
                                }
                            }

                            FireTodaysWidgetUpdate.Update(ItemUpdated);
                            // Sorting is done within each page before appending, so rows from a
                            // later page always come after earlier pages whatever their dates.
                            var SortedData = patients.OrderByDescending(i => i.ModifiedOnDate);	// descending it to show new patients first with most recent activity 

                        foreach (var item1 in SortedData)
                        {
                                sortedItems.Add(item1);
                        }

                        try
                        {
                                // Reassigned on every load; after OnAppearing replaces the
                                // collection, this is what binds the new one to the list.
                                _MyPatients.ItemsSource = sortedItems;
                        }
                        catch (Exception e)
                        {
                            var ex = e.Message + "\n" + e.StackTrace;
                        }

                        // When an entity is waiting to be opened, its type is looked up among this
                        // page's rows; otherwise the pending id is reset to 0.
                        if (this.OpenEntityIdAfter > 0)
						{
                            var openPatient = (PatientItem)patients.Where(x => x.EntityId == OpenEntityIdAfter);
                            if (openPatient != null)
                            {
                                this.OpenEntityIdAfterType = openPatient.EntityType;
                            }
                            else
                            {
                                this.OpenEntityIdAfter = 0;
                            }
                        }
						   
                        await WaitDismiss();
                        IsProcessingOff();
                    }
                    else
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                    }
                }
                catch (Exception e)
                {
                    var ex = e.Message + "\n" + e.StackTrace;
                    await WaitDismiss();
                    IsProcessingOff();
                }
            }),
            new Command(async (o) =>
            {
                await WaitDismiss();
                var val = await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO");
                if (!val)
                {
                    Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                }
                IsProcessingOff();
            }),
                new Command<HttpResponseMessage>(async (ionrestResponse) =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(ionrestResponse);
                    IsProcessingOff();
                }),
                new Command<string>(async (strMessage) =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(strMessage);
                    IsProcessingOff();
                })
            );
        }

        /// <summary>
        /// Refreshes the cached records from page 0 and opens the overview for the tapped row once
        /// its refreshed record has an RO number. A call made while IsProcessing is true returns at
        /// once, so repeated taps start no second request. Example: tapped row EntityId 42 and a
        /// response record with OrderID "42" and RONumber "R1" open that record; a patient found
        /// only on a later page, or without an RO number yet, gets the order-processing alert.
        /// </summary>
        public async void Re_Populate(PatientItem _item)
        {
            if (IsProcessing == true)
            {
                return;
            }
            IsProcessingOn();
            WaitShow(PleaseWait);

            ProviderServices ws = new ProviderServices();
            await ws.GetAllAddedPatientsList(App.SessionState.Session.SessionID, 0, pageSize,
                new Command<ResponseData>(async (patientInfoResponse) =>
                {
                    try
                    {
                        if (patientInfoResponse != null)
                        {
                            // Refreshes the matching session records from page 0, so later lookups
                            // see the updated records while other pages are kept.

                            beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo _patientItem=null;

                            try
                            {
                                foreach (var _patientDetailsItem in patientInfoResponse.Data)
                                {
                                    // Only records with a non-empty OrderID that match a cached
                                    // OrderID replace their cached entry in place; cached records
                                    // from other pages are kept.
                                    int _cachedIndex = App.SessionState.PatientInfoList.FindIndex(x => !string.IsNullOrEmpty(_patientDetailsItem.OrderID) && x.OrderID == _patientDetailsItem.OrderID);
                                    if (_cachedIndex >= 0)
                                    {
                                        App.SessionState.PatientInfoList[_cachedIndex] = _patientDetailsItem;
                                    }
                                    // The match compares the tapped row's EntityId with OrderID as
                                    // an integer; a non-numeric OrderID throws, and the inner
                                    // catch ends the loop with whatever match was found so far.
                                    if (_item != null && !string.IsNullOrEmpty(_patientDetailsItem.OrderID) && _item.EntityId == Convert.ToInt32(_patientDetailsItem.OrderID) && !string.IsNullOrEmpty(_patientDetailsItem.RONumber))
                                    {
                                        _patientItem = _patientDetailsItem;
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                var msg = ex.Message + "\n" + ex.StackTrace;
                            }
                           
                                await WaitDismiss();
                            IsProcessingOff();
                            if (_patientItem != null)
                            {
                                // The refreshed raw record, not the stale cached one, is passed to
                                // the overview page.
                                Navigation.PushAsync(new PatientOverViewPage(_patientItem, false), true);
                            }
                            else
                            {
                                    // No refreshed record with an RO number was found on page 0.
                                    DisplayOKAlert(Internationalization.Translate(PatientPageOrderProcessingHeaderText), Internationalization.Translate(PatientPageOrderProcessingMessageText), false, null);
                            }
                        }
                        else
                        {
                            await WaitDismiss();
                            IsProcessingOff();
                        }
                    }
                    catch (Exception e)
                    {
                        var ex = e.Message + "\n" + e.StackTrace;
                        await WaitDismiss();
                        IsProcessingOff();
                    }
                }),
                new Command(async (o) =>
                {
                    await WaitDismiss();
                    var val = await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), PatientPageOrderCancelledOKBtnText, "Call PELDERIO");
                    if (!val)
                    {
                        Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                    }
                    IsProcessingOff();
                }),
                    new Command<HttpResponseMessage>(async (ionrestResponse) =>
                    {
                        await WaitDismiss();
                        await HandleConnectivityError(ionrestResponse);
                        IsProcessingOff();
                    }),
                    new Command<string>(async (strMessage) =>
                    {

                        await WaitDismiss();
                        await HandleConnectivityError(strMessage);
                        IsProcessingOff();
                    })
            );
        }
        #endregion

        #region Order Status API call
        // This methods fetch the order status based on order number and date of birth
        private async Task<bool> GetOrderStatusData(beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo patientItem)
        {
            // RONumber and DOB are read before the try, so a null patientItem throws out of the
            // method.
            string orderNumber = patientItem.RONumber;
            var dateOfBirth = patientItem.PatientDOB;
            try
            {
                WaitShow(PleaseWait);
                ProviderServices ws = new ProviderServices();
                await ws.GetOrderStatus(orderNumber,
                                         dateOfBirth.ToString(),
                                         new Command<OrderStatusResponse>(async (orderStatusResponse) =>
                                         {
                                             await WaitDismiss();
                                             IsProcessingOff();
                                             // Cleared before each check, so a failed lookup
                                             // doesn't leave an earlier response behind.
                                             _orderStatusResponse = null;
                                             if (orderStatusResponse != null && orderStatusResponse.OrderStatus != null )
                                             {

                                                 _orderStatusResponse = orderStatusResponse;
                                                 Order order = orderStatusResponse.OrderStatus.Order;

                                                 string ordersource = order.orderEntrySource;

                                                 string orderStatus = "";
                                                 string orderStatusDate = "";

                                                 // Flags are checked from earliest to latest stage
                                                 // and each later "Y" overwrites both values, so the
                                                 // most advanced flag wins. Example: Received "Y",
                                                 // Validated "Y", ReleaseToShip "N" gives "Benefits
                                                 // Verified" with BenefitsComplDate. Comparisons are
                                                 // case-sensitive, so "y" does not count.
                                                 if (order.ReceivedFlag != null && order.ReceivedFlag.Equals("Y"))
                                                 {
                                                     orderStatus = STATUS_RECEIVED_DISPLAY_TEXT;
                                                     orderStatusDate = order.ReceiveDate;
                                                 }
                                                 if (order.ValidatedFlag != null && order.ValidatedFlag.Equals("Y"))
                                                 {
                                                     orderStatus = STATUS_BENIFITS_VERIFIED_DISPLAY_TEXT;
                                                     orderStatusDate = order.BenefitsComplDate;
                                                 }
                                                 // get Order status release to ship value from response 
                                                 if (order.ReleaseToShipFlag != null && order.ReleaseToShipFlag.Equals("Y"))
                                                 {
                                                     orderStatus = STATUS_RELEASE_TO_SHIP_DISPLAY_TEXT;
                                                     orderStatusDate = order.ReleaseDate;
                                                 }
                                                 // Get Order status out for delivery value from response 
                                                 if (order.outForDeliveryFlag != null && order.outForDeliveryFlag.Equals("Y"))
                                                 {
                                                     orderStatus = STATUS_OUT_FOR_DELIVERY_DISPLAY_TEXT;
                                                     orderStatusDate = order.outDeliveryDate;
                                                 }
                                                 // Get Order status delivered value from response 
                                                 if (order.DeliveredFlag != null && order.DeliveredFlag.Equals("Y"))
                                                 {
                                                     orderStatus = STATUS_DELIVERED_DISPLAY_TEXT;
                                                     orderStatusDate = order.DeliveredDate;
                                                 }
                                                 // Get Order status Therapy value from response
                                                 if (order.TherapyFlag != null && order.TherapyFlag.Equals("Y"))
                                                 {
                                                     orderStatus = STATUS_THERAPY_DISPLAY_TEXT;
                                                     orderStatusDate = order.TherapyDate;
                                                 }

                                                 // Reports the computed status and its date before
                                                 // the overview page is opened.
                                                 if (patientItem != null)
                                                 {
                                                     UpdatePatientViewedStatus(orderStatus, orderStatusDate, patientItem);
                                                 }


                                                 Navigation.PushAsync(new PatientOverViewPage(patientItem, false), true);
                                             }
                                             else
                                             {
                                                 // With no status in the response, the
                                                 // order-cancelled popup is shown together with the
                                                 // no-orders alert.
                                                 IsProcessingOff();
                                                 await WaitDismiss();
                                                 PopupPatientMultipleFoundStack.IsVisible = true;
                                                 DisplayOKAlert(Internationalization.Translate(ErrorMessageNoOrdersTitle), Internationalization.Translate(ErrorMessageNoOrdersMsg));
                                             }
                                         }),

                                            new Command(async (o) =>
                                            {
                                                await WaitDismiss();

                                                var val = await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), PatientPageOrderCancelledOKBtnText, "Call PELDERIO");
                                                if (!val)
                                                {
                                                    Device.OpenUri(new System.Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                                }
                                                IsProcessingOff();
                                            }),
                                    new Command<HttpResponseMessage>(async (ionrestResponse) =>
                                    {

                                        await WaitDismiss();

                                        await HandleConnectivityError(ionrestResponse);
                                        IsProcessingOff();
                                    }),
                                    new Command<string>(async (strMessage) =>
                                    {

                                        await WaitDismiss();
                                        await HandleConnectivityError(strMessage);
                                        IsProcessingOff();

                                    })
                                    );
            }
            catch (Exception e)
            {
                var ex = e.Message + "\n" + e.StackTrace;
            }

            // Returns true on every path, including when the call throws and the catch swallows
            // the exception.
            return true;
        }

        /// <summary>
        /// Sends the patient's identifiers with today's date and the given status and status date.
        /// Today's date comes from DateTime.Now.Date.ToString(), so it is formatted by the current
        /// culture and carries a midnight time part. The service call's return value is not used,
        /// and only exceptions raised while building or starting the call reach the catch.
        /// </summary>
        public void UpdatePatientViewedStatus(string orderStatus,string orderStatusDate, beldeLin.Controls.iOnHealingDataEntities.GetPatientInfo patientItem)
        {

            try
            {
                ProviderServices ws = new ProviderServices();
                Dictionary<string, string> lastViewedDate = new Dictionary<string, string>
                {
                    { "PatientFirstName", patientItem.PatientFirstName },
                    { "PatientLastName", patientItem.PatientLastName },
                    { "PatientDOB", patientItem.PatientDOB },
                    { "RONumber", patientItem.RONumber },
                    { "LastViewedDate", DateTime.Now.Date.ToString() },
                    { "OrderStatus", orderStatus },
                    { "OrderStatusDate", orderStatusDate}
                };

                 ws.UpdatePatientViewedRecord(App.SessionState.Session.SessionID, lastViewedDate);
            }
            catch (Exception e)
            {
                var ex = e.Message + "\n" + e.StackTrace;
            }
        }
        #endregion

        /// <summary>
        /// Adds nothing to the base implementation; in this class only SetPhoneLayout places the
        /// page's controls.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }
    }
}
