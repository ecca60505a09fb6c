/*
 * Shows a read-only summary of one wound consultation, fetched by its ID, with a pair of chat
 * buttons below the scrolling details. The constructor builds the header and field views and runs
 * the layout step. It then starts Populate and MarkAsRead without waiting for either, so the
 * fields stay empty until the consultation arrives. The fetched status sets ConsultOpen.
 * ConsultOpen picks which info header shows, greys the chat buttons when the consultation is
 * closed, and is passed to ChatPage when button index 0 is pressed. The click handler is attached
 * in RegisterEvents and detached in UnRegisterEvents.
 */
using System;

using Xamarin.Forms;
using System.Collections.Generic;

using beldeLin.Controls;
using beldeLin.Styles;
using beldeLin.Languages;


using belroRel.WebServices;

using Rg.Plugins.Popup.Extensions;
using beldeLin.Utilities.AppSettings;
using Xamarin.Essentials;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities;
using Newtonsoft.Json;
using SignaturePad.Forms;

using FFImageLoading.Forms;
using HtmlAgilityPack;
using belroRel.Chat;




using Syncfusion.SfRangeSlider.XForms;




using Syncfusion.SfChart.XForms;



using Syncfusion.SfPdfViewer.XForms;
using System.Net.Http;

namespace belroRel
{
	public class ConsultOverviewPage : iOnHEALINGBasePage
	{
        #region CONSTANTS
        /// <summary>
        /// These are resource keys, not display text: the title keys go through
        /// Internationalization.Translate here, the rest are handed to control constructors or
        /// translated in Populate.
        /// </summary>
        const string ConsultOverviewTitle = "ConsultOverviewTitle";
        const string ConsultOverviewBackTitle = "ConsultOverviewBackTitle";
        const string ConsultOverviewHeaderActive = "ConsultOverviewHeaderActive";
        const string ConsultOverviewHeaderInactive = "ConsultOverviewHeaderInactive";
        const string ConsultOverviewConsultHeader = "ConsultOverviewConsultHeader";
        const string ConsultOverviewStatus = "ConsultOverviewStatus";
        const string ConsultOverviewPatient = "ConsultOverviewPatient";
        const string ConsultOverviewPatientHeader = "ConsultOverviewPatientHeader";
        const string ConsultOverviewWoundLocation = "ConsultOverviewWoundLocation";
        const string ConsultOverviewWoundAge = "ConsultOverviewWoundAge";
        const string ConsultOverviewWoundType = "ConsultOverviewWoundType";
        const string ConsultOverviewWoundAppearance = "ConsultOverviewWoundAppearance";
        const string ConsultOverviewExposedStructures = "ConsultOverviewExposedStructures";
        const string ConsultOverviewWoundDimensions = "ConsultOverviewWoundDimensions";
        const string ConsultOverviewOtherConditions = "ConsultOverviewOtherConditions";
        /// <summary>
        /// These keys label the flagged wound conditions that Populate joins into OtherConditions.
        /// </summary>
        const string CreateConsultWoundEschar = "CreateConsultWoundEschar";
        const string CreateConsultWoundInfection = "CreateConsultWoundInfection";
        const string CreateConsultWoundSlough = "CreateConsultWoundSlough";
        const string CreateConsultWoundTunneling = "CreateConsultWoundTunneling";
        const string CreateConsultWoundUndermining = "CreateConsultWoundUndermining";
        const string ConsultOverviewExudate = "ConsultOverviewExudate";
        const string ConsultOverviewContactMethod = "ConsultOverviewContactMethod";
        const string ConsultOverviewChatHelp = "ConsultOverviewChatHelp";
        const string ConsultOverviewSendMessage = "ConsultOverviewSendMessage";
        const string ConsultOverviewMessagesHeader = "ConsultOverviewMessagesHeader";
        const string ConsultOverviewAttachDocumentHeader = "ConsultOverviewAttachDocumentHeader";
        const string ConsultOverviewAttachDocument = "ConsultOverviewAttachDocument";

        #endregion
        #region UX
        /// <summary>
        /// Both info headers sit in the same frame, and exactly one of them is visible at a time,
        /// chosen by ConsultOpen.
        /// </summary>
        InfoHeader HeaderInactive;
        InfoHeader HeaderActive;
        Header ConsultHeader;
        FieldView ConsultSatus;
        FieldView Patient;
        Header PatientHeader;
        FieldView WoundLocation;
        FieldView WoundAge;
        FieldView WoundType;
        FieldView WoundAppearance;        
        FieldView ExposedStructures;
        FieldView WoundDimensions;
        FieldView OtherConditions;
        FieldView Exudate;
        FramedImageButtonPair ChatButtons;
        #endregion
        #region PROPERTIES
        /// <summary>
        /// Stays true until Populate gets a reply, so a chat opened before loading finishes is
        /// treated as open.
        /// </summary>
        bool ConsultOpen = true;
        /// <summary>
        /// Kept as an int but sent to both service calls as its decimal string.
        /// </summary>
        int ConsultationId = 0;
        #endregion
        #region CONSTRUCTOR
        public ConsultOverviewPage (int consultID)
		{
            ThemeColor = IonColors.ConnectThemeBackgroundColor;
            Title = Internationalization.Translate((ConsultOverviewTitle));
            
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(ConsultOverviewBackTitle));
            ConsultationId = consultID;
            // Active header visible and inactive header hidden by default, matching the initial
            // ConsultOpen of true.
            HeaderActive = new InfoHeader(ConsultOverviewHeaderActive, "InformationHelp.png");
            HeaderActive.IsVisible = true;
            HeaderInactive = new InfoHeader(ConsultOverviewHeaderInactive, "InformationHelp.png");
            HeaderInactive.IsVisible = false;

            ConsultHeader = new Header(ConsultOverviewConsultHeader, true);

            // Status and wound type each come first in their frame, so their top separators are
            // hidden.
            ConsultSatus = new FieldView(ConsultOverviewStatus)
            {
                HiddenTopSeparator = true
            };

            Patient = new FieldView(ConsultOverviewPatient);

            PatientHeader = new Header(ConsultOverviewPatientHeader, true);
            WoundType = new FieldView(ConsultOverviewWoundType)
            {
                HiddenTopSeparator = true
            };

            WoundLocation = new FieldView(ConsultOverviewWoundLocation);

            WoundAge = new FieldView(ConsultOverviewWoundAge);

            WoundAppearance = new FieldView(ConsultOverviewWoundAppearance);


            ExposedStructures = new FieldView(ConsultOverviewExposedStructures);

            WoundDimensions = new FieldView(ConsultOverviewWoundDimensions);
            OtherConditions = new FieldView(ConsultOverviewOtherConditions);
            Exudate = new FieldView(ConsultOverviewExudate);

            // The button background starts at the theme colour; Populate switches it to the off
            // colour once a closed status is loaded.
            ChatButtons = new FramedImageButtonPair(ButtonTypeStyle.B5, ConsultOverviewAttachDocument, "ChatCameraIcon.png", ConsultOverviewSendMessage, "ChatCameraIcon.png", true)
            {
                BackgroundColor = ThemeColor
            };

            // Layout runs before Populate, so the field views are already in the tree when their
            // values are set.
            Setlayout();
            // Populate is async void, so the constructor returns before the consultation is
            // loaded.
            Populate();
            // Runs alongside Populate; its outcome is not used by the page.
            MarkAsRead();
        }
        #endregion

        #region ACTIVITY
        /// <summary>
        /// Adds nothing beyond the base implementation; in this class the page content is built
        /// only in SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();

        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            var stackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            stackLayout.Spacing = 0;
            stackLayout.Padding = new Thickness(0);

            // The order of this list is the on-screen order; the wound frame shows dimensions
            // right after location, which is not the order the fields are created in.
            stackLayout.Children.Add(new ContentVerticalStartLayout(new List<View>
            {
                new ContentView { HeightRequest = 10 },
                new ContentFrame(new List<View>{ HeaderActive, HeaderInactive}){ SetBackgroundColor = ThemeColor },
                ConsultHeader,
                new ContentFrame(new List<View>{ ConsultSatus, Patient }),
                PatientHeader,

                new ContentFrame(new List<View>{  WoundType, WoundLocation, WoundDimensions, WoundAge, WoundAppearance, ExposedStructures, Exudate, OtherConditions  })
            }));
            stackLayout.Children.Add(new ContentView {HeightRequest = 30 });


            // Assigns the inherited scrollView field, which wraps all the consultation details.
            scrollView = new CustomScrollView
            {
                Content = stackLayout
            };
            

            var layout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            layout.Children.Add(scrollView);
            // This expanding spacer pushes the chat buttons and footer to the bottom when the
            // details are shorter than the screen.
            layout.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });
            layout.Children.Add(ChatButtons);
           
            layout.Children.Add(SetiPhoneXFooter());
            Content = layout;
        }
        #endregion

        #region EVENTS
        public void ChatButtonsClicked(object sender, ButtonPairClickedEventArgs e)
        {
            // Index 0 opens the chat for this consultation; index 1 has no action.
            switch (e.ButtonIndex)
            {
                case 0:
                    // The push is not awaited. ConsultOpen is passed at the moment of the click,
                    // so it reflects the loaded status only if Populate has finished.
                    Navigation.PushAsync(new ChatPage(ConsultationId, true, ConsultOpen));
                    break;
                case 1:
                break;
            }
        }
        #endregion

        #region HTTP

        /// <summary>
        /// Four callbacks are passed in order: success with the consultation, a generic failure, an
        /// HTTP response error and a string message error. Each one dismisses the wait indicator
        /// first.
        /// </summary>
        public async void Populate()
        {
            WaitShow("PleaseWait");
            ProviderServices provider = new ProviderServices();
            await provider.GetConsultByID(App.SessionState.Session.SessionID, ConsultationId.ToString(),
                new Command<Consultation>(async (Consultation consult) =>
                {
                    // Only the exact string "0" counts as closed; any other value, null included,
                    // leaves the consultation open.
                    ConsultOpen = consult.Status != "0";
                    HeaderActive.IsVisible = ConsultOpen;
                    HeaderInactive.IsVisible = !HeaderActive.IsVisible;
                    ChatButtons.BackgroundColor = ConsultOpen ? ThemeColor : IonColors.MainOffTextColor;
                    ConsultSatus.Value = consult.StatusName;
                    Patient.Value = consult.PatientDisplayName;
                    WoundLocation.Value = consult.WoundLocationName;
                    WoundAge.Value = consult.WoundAgeName;
                    WoundType.Value = consult.WoundTypeName;
                    WoundAppearance.Value = consult.WoundBedAppearanceName;
                    ExposedStructures.Value = consult.WoundExposedStructures;
                    WoundDimensions.Value = consult.FormattedWoundDimensions;
                    // Each flag counts only when it equals "1". The necrotic-tissue flag is
                    // labelled with the slough key.
                    var conditions = new List<string>();
                    if (consult.WoundEschar == "1")
                    {
                        conditions.Add(Internationalization.Translate(CreateConsultWoundEschar));
                    }
                    if (consult.WoundInfection == "1")
                    {
                        conditions.Add(Internationalization.Translate(CreateConsultWoundInfection));
                    }
                    if (consult.WoundNecroticTissue == "1")
                    {
                        conditions.Add(Internationalization.Translate(CreateConsultWoundSlough));
                    }
                    if (consult.WoundTunneling == "1")
                    {
                        conditions.Add(Internationalization.Translate(CreateConsultWoundTunneling));
                    }
                    if (consult.WoundUndermining == "1")
                    {
                        conditions.Add(Internationalization.Translate(CreateConsultWoundUndermining));
                    }
                    // The counter only marks whether the first item is written yet. For example,
                    // with eschar and tunneling flagged the result is their two translated labels
                    // joined as "Eschar, Tunneling".
                    var i = 0;
                    // Cleared first so that no text is left over when nothing is flagged; the
                    // field is then hidden below.
                    OtherConditions.Value = string.Empty;
                    foreach (var cond in conditions)
                    {
                        if (i == 0)
                        {
                            OtherConditions.Value = string.Format("{0}", cond);
                            i++;
                        }
                        else
                        {
                            OtherConditions.Value = OtherConditions.Value + string.Format(", {0}", cond);
                        }
                    }
                    OtherConditions.IsVisible = conditions.Count > 0;
                    // When the exudate amount is "1" only its name is shown; otherwise the
                    // appearance name is appended, so amount name A and appearance B give "A - B".
                    Exudate.Value = consult.WoundExudateAmountName + ((consult.WoundExudateAmount == "1") ? "" : " - " + consult.WoundExudateAppearanceName);
                    await WaitDismiss();
                }),
                new Command(async (object o) =>
                {
                    await WaitDismiss();
                    DisplayOKAlert("ConnectionErrorTitle", "ConnectionError");
                    return;
                }),
                new Command<System.Net.Http.HttpResponseMessage>(
                    async (ionrestResponse) =>
                    {
                        await WaitDismiss();
                        // A failed HTTP response is passed on whole to the shared connectivity
                        // handler.
                        await HandleConnectivityError(ionrestResponse);
                        return;
                    }),
                new Command<string>(
                    async (strMessage) =>
                    {
                        await WaitDismiss();
                        // The string overload of the same handler deals with failures that arrive
                        // as a message.
                        await HandleConnectivityError(strMessage); return;
                    })
                );
        }

        public async void MarkAsRead()
        {
            ProviderServices provider = new ProviderServices();
            // The call takes no callbacks and its outcome is ignored, so a failure here leaves the
            // page unchanged.
            await provider.MarkConsultationAsRead(App.SessionState.Session.SessionID,
               ConsultationId.ToString());
        }

        #endregion

        protected override void OnAppearing()
        {
            

            base.OnAppearing();
            // The theme is applied only when the session has not timed out. The cast assumes the
            // master page's Detail is a NavigationPage and throws if it is not.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #region Events
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            // The guard skips wiring while ChatButtons is still unassigned.
            if (ChatButtons != null)
            {
                ChatButtons.RegisterEvents();
                // Each call adds another subscription, so calls must alternate with
                // UnRegisterEvents; two calls in a row would push two chat pages per click.
                ChatButtons.OnCustomClicked += ChatButtonsClicked;
            }
        }
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (ChatButtons != null)
            {
                ChatButtons.UnRegisterEvents();
                // Detaching here stops a hidden page from responding to clicks and drops the
                // buttons' reference back to this page.
                ChatButtons.OnCustomClicked -= ChatButtonsClicked;
            }
        }
        #endregion
    }


}
