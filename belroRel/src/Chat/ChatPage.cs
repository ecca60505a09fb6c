/*
 * Builds the chat screen for one consultation: a message list above an input row that holds a
 * photo button, a text entry and a send button. With sendToServer true, Populate fetches the
 * consultation's text messages and photos from ProviderServices, merges them, sorts them by
 * creation time and binds them to the list; new text or photos are submitted through the service
 * and appended only when the call succeeds. With sendToServer false, nothing goes to the service:
 * texts and pictures are kept in App.SessionState.ChatMessages and Pictures, which Populate
 * replays into the list and which new items are appended to. The photoCount property shows or
 * hides the photo button, and handlers are attached in RegisterEvents and detached in
 * UnRegisterEvents.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using FreshMvvm;

using System.Linq;
using belroRel.WebServices;
using beldeLin.Languages;
using beldeLin.Controls;
using beldeLin.Helpers.ImageResizer;

using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using beldeLin.Styles;
using beldeLin.Controls.Views;
using belroRel.Chat.Templates;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.AppSettings;
using System.Net.Http;

namespace belroRel.Chat
{
    /// <summary>
    /// Relies on members inherited from BasePage, such as ThemeColor, BeKeyboardAware, WaitShow,
    /// WaitDismiss, SerializeMedia, BaseMediaBytes and HandleConnectivityError, which are used here
    /// without being declared.
    /// </summary>
    public class ChatPage : BasePage
    {
        private const string MessagePlaceholder = "MessagePlaceholder";
        /// <summary>
        /// Translation keys for the page title and for the back button title that NavigationPage
        /// shows on a page pushed on top of this one.
        /// </summary>
        private const string ChatTitle = "ChatTitle";
        private const string ChatBackTitle = "ChatBackTitle";

        #region Controls
        private ListView listVewMessage;
        private Image btnPlus;
        private Image btnPlusOff;
        private Image sendMessageButton;
        private Image sendMessageButtonOff;
        private ChatMessageEntry messageEntry;
        private StackLayout controlLayout;
        /// <summary>
        /// Bound as the list's ItemsSource. Several methods replace it with a new instance, so each
        /// replacement is followed by assigning ItemsSource again; otherwise the list would keep
        /// showing the old collection.
        /// </summary>
        private ObservableCollection<Message> collection;
        /// <summary>
        /// Both recognizers are created with the controls, but they are only attached to their
        /// images, and given handlers, in RegisterEvents.
        /// </summary>
        private TapGestureRecognizer tapGestureRecognizerPlus;
        private TapGestureRecognizer tapGestureRecognizerSend;
        #endregion

        #region Variables
        /// <summary>
        /// Chooses between server mode and local session mode. It also lifts the four-photo limit
        /// in the photoCount setter.
        /// </summary>
        private bool SendToServer = true;
        /// <summary>
        /// When false, the whole input row is hidden, leaving a read-only message list.
        /// </summary>
        private bool ChatEnabled = true;
        private int consultationId;
        /// <summary>
        /// Pixel sizes that are appended as height and width query parameters to photo URLs: 180
        /// for the thumbnail shown in the list and 900 for the enlarged view.
        /// </summary>
        private int imageWidth;
        private int imageHeight;
        private int largeImageWidth;
        private int largeImageHeight;
        /// <summary>
        /// Backing field for photoCount. Write through the property so that the photo button
        /// visibility is recalculated.
        /// </summary>
        private int _photoCount;
        #endregion

        /// <summary>
        /// The flags are assigned before Initialize runs, because InitializeControls reads
        /// ChatEnabled when it builds the input row.
        /// </summary>
        public ChatPage(int consultId, bool sendToServer = true, bool chatEnabled = true)
        {
            this.consultationId = consultId;
            this.SendToServer = sendToServer;
            this.ChatEnabled = chatEnabled;

            Initialize();
        }

        /// <summary>
        /// Takes only the server flag, so consultationId stays 0 and ChatEnabled stays true.
        /// </summary>
        public ChatPage(bool sendToServer = true)
        {
            this.SendToServer = sendToServer;

            Initialize();
        }

        /// <summary>
        /// The order matters. Controls must exist before the layout is set, and Populate writes
        /// into collection and listVewMessage, so it has to run last.
        /// </summary>
        public void Initialize()
        {
            ThemeColor = IonColors.ChatThemeBackgroundColor;

            Title = Internationalization.Translate(ChatTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(ChatBackTitle));

            BeKeyboardAware = true;
            InitializeControls();
            Setlayout();
            Populate();
        }

        private void InitializeControls()
        {
            // INITIALIZE VARIABLES
            imageWidth = 180;
            // The large size is used for the URL opened when a server photo is tapped.
            imageHeight = 180;
            largeImageWidth = 900;
            largeImageHeight = 900;
            // Created empty here so that local adds and Populate always have a collection to
            // append to.
            collection = new ObservableCollection<Message>();

            // MESSAGE LIST
            listVewMessage = new ListView
            {
                ItemTemplate = new TemplateSelector(),
                ItemsSource = collection,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                IsPullToRefreshEnabled = true,
            };

            // btnPlus and btnPlusOff sit side by side in the row; the photoCount setter decides
            // which of the two is shown.
            btnPlus = new Image { Source = "ChatPlusConsult.png", HeightRequest = 35, WidthRequest = 35, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };
            tapGestureRecognizerPlus = new TapGestureRecognizer();

            btnPlusOff = new Image { Source = "ChatPlusOff.png", HeightRequest = 35, WidthRequest = 35, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent };

            messageEntry = new ChatMessageEntry
            {
                BackgroundColor = Color.Transparent,
                BorderWidth = 1,
                BorderColor = Color.FromHex("#b4b8b8"),
                BorderRadius = 10,
                PlaceholderColor = IonColors.ChatEntryColor,
                TextColor = IonColors.ChatEntryColor,
                Placeholder = Internationalization.Translate("MessagePlaceholder"),
                Keyboard = Keyboard.Chat,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 45,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null)
            };

            // The send button starts hidden and its grey off image starts shown; OnTextChanged
            // swaps them once the entry holds non-blank text.
            sendMessageButton = new Image { Source = "ChatSendConsult.png", HeightRequest = 35, WidthRequest = 35, IsVisible = false, VerticalOptions = LayoutOptions.Center };
            tapGestureRecognizerSend = new TapGestureRecognizer();

            sendMessageButtonOff = new Image { Source = "ChatSendOff.png", HeightRequest = 35, WidthRequest = 35, IsVisible = true, VerticalOptions = LayoutOptions.Center };

            // Input row of fixed height 70. The trailing ContentView only fills vertical space.
            // Its visibility reflects the chatEnabled constructor argument, which was stored
            // before this method ran.
            controlLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                HeightRequest = 70,
                Spacing = 5,
                Children = {
                        btnPlus,
                        btnPlusOff,
                        messageEntry,
                        sendMessageButton,
                        sendMessageButtonOff,
                        new ContentView
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                        }
                    },
                IsVisible = ChatEnabled
            };

            this.photoCount = 0;
        }

        /// <summary>
        /// Adds nothing beyond the base tablet layout, so no content is assigned here.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Stacks the message list above the input row with no spacing between them; the list
        /// expands to take the remaining height.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            var main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                   listVewMessage,controlLayout
                }
            };

            Content = main;
        }

        #region EVENTS
        /// <summary>
        /// Declared async void, so callers do not wait for the load to finish. Server mode rebuilds
        /// everything from the service. Local mode replays stored pictures first and stored texts
        /// second, then sorts the combined list by CreatedOn so the two kinds interleave by time.
        /// For example, a text stored at 10:01 ends up above a picture stored at 10:05, even though
        /// the picture was added first.
        /// </summary>
        public async void Populate()
        {
            if (SendToServer)
            {
                await GetConsultMessages();
            }
            else
            {
                await GetMediaFromMemory();
                await GetChatMessagesFromMemory();

                // Sorting produces a new list. The collection is only replaced when that list has
                // items, so an empty replay keeps the existing instance.
                var messageCollection = collection.Select(t => t).OrderBy(c => c.CreatedOn).ToList();

                if (messageCollection.Count > 0)
                {
                    collection = new ObservableCollection<Message>(messageCollection);
                }

                // Reassigned because collection may now be a new instance.
                listVewMessage.ItemsSource = collection;
            }
        }

        /// <summary>
        /// Returns false when there are no stored pictures or when anything throws. Otherwise it
        /// replays each picture as an outgoing attachment message and returns true.
        /// </summary>
        protected async Task<bool> GetMediaFromMemory()
        {
            try
            {
                if (App.SessionState.Pictures == null)
                {
                    return false;
                }

                if (App.SessionState.Pictures.Count() == 0)
                {
                    return false;
                }

                foreach (var chatMessage in App.SessionState.Pictures)
                {
                    await AddOfflineMedia(chatMessage);
                    // Counting each replayed picture lets the photo limit take stored pictures
                    // into account. With four stored in local mode, the plus button is hidden on
                    // load.
                    this.photoCount ++;
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Replays stored texts by passing each stored entry to AddOfflineMessage. That method
        /// appends to ChatMessages only in its entry-text branch, so replaying does not duplicate
        /// stored entries.
        /// </summary>
        protected async Task<bool> GetChatMessagesFromMemory()
        {
            try
            {
                if (App.SessionState.ChatMessages == null)
                {
                    return false;
                }

                if (App.SessionState.ChatMessages.Count() == 0)
                {
                    return false;
                }

                foreach (var chatMessage in App.SessionState.ChatMessages)
                {
                    await AddOfflineMessage(chatMessage);
                }

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads text messages, then photos, for the session and consultation, turns each into a
        /// Message, sorts all of them by CreatedOn, and replaces the bound collection. It then
        /// stops the pull-to-refresh indicator and scrolls to the end. It returns true when either
        /// call returned at least one item. Any exception skips straight past the sort, so the list
        /// is rebound empty.
        /// </summary>
        protected async Task<bool> GetConsultMessages()
        {
            var messageList = new List<Message>();
            var sortedMessageList = new List<Message>();

            Message message = null;
            string imageSource = string.Empty;
            string largeImageSource = string.Empty;
            bool hasMessages = false;

            try
            {
                //create consult service
                ProviderServices service = new ProviderServices();

                var textMessages = await service.GetConsultMessages(App.SessionState.Session.SessionID, consultationId);
                if (textMessages.Count() > 0)
                {
                    hasMessages = true;
                    // A fresh Message is created after each Add, so every list entry is its own
                    // instance.
                    message = new Message();

                    foreach (var msg in textMessages)
                    {
                        message.HasText = true;
                        message.Text = msg.MessageBody;
                        // ToLower makes the comparison case-insensitive. "Clinician" gives
                        // IsIncoming false; any other creator gives true.
                        message.IsIncoming = msg.CreatedBy.ToLower() == "clinician" ? false : true;
                        message.CreatedTimeAgo = msg.CreatedTimeAgo;
                        // DateTime.Parse uses the current culture. A string that cannot be parsed
                        // throws and sends control to the catch below.
                        message.CreatedOn = DateTime.Parse(msg.CreatedOn);
                        // The display string uses the date format stored under the
                        // CreatedOnDateFormat translation key.
                        message.StrCreatedOn = DateTime.Parse(msg.CreatedOn).ToString(Internationalization.Translate("CreatedOnDateFormat"));
                        message.FromDisplayName = msg.FromDisplayName;

                        messageList.Add(message);
                        message = new Message();
                    }
                }

                var photos = await service.GetConsultPhotos(App.SessionState.Session.SessionID, consultationId);
                if (photos.Count() > 0)
                {
                    hasMessages = true;
                    message = new Message();

                    foreach (var photo in photos)
                    {
                        message.HasText = false;
                        message.HasAttachment = true;
                        message.IsIncoming = photo.CreatedBy.ToLower() == "clinician" ? false : true;
                        message.CreatedOn = DateTime.Parse(photo.CreatedOn);
                        message.StrCreatedOn = DateTime.Parse(photo.CreatedOn).ToString(Internationalization.Translate("CreatedOnDateFormat"));
                        // For photos, the time-ago text is a short formatted date, not a value
                        // from the server.
                        message.CreatedTimeAgo = DateTime.Parse(photo.CreatedOn).ToString(Internationalization.Translate("CreatedOnDateShortFormat"));
                        // The sender name for photos always comes from the signed-in profile,
                        // whatever CreatedBy holds.
                        message.FromDisplayName = App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName;

                        // Adds key, height and width as extra query parameters, for example
                        // height=180&width=180 for the thumbnail and 900 for both in the large
                        // URL. The leading & only extends a query that DocumentUrl already starts.
                        imageSource = string.Format("{0}&key={1}&height={2}&width={3}", photo.DocumentUrl, App.SessionState.Session.SessionID, imageHeight, imageWidth);
                        largeImageSource = string.Format("{0}&key={1}&height={2}&width={3}", photo.DocumentUrl, App.SessionState.Session.SessionID, largeImageHeight, largeImageWidth);

                        message.ImageUrl = imageSource;
                        message.Source = imageSource;
                        message.LargeImageUrl = largeImageSource;

                        messageList.Add(message);
                        message = new Message();

                        // Counted here too, although in server mode the setter keeps the plus
                        // button visible at any count.
                        this.photoCount++;
                    }
                }

                // OrderBy is a stable sort, so items with equal CreatedOn keep their insertion
                // order: texts before photos.
                sortedMessageList = messageList.Select(t => t).OrderBy(c => c.CreatedOn).ToList();
            }
            catch (Exception e)
            {
            }

            // Both branches create a new instance, so ItemsSource must be set again below.
            if (sortedMessageList.Count > 0)
            {
                collection = new ObservableCollection<Message>(sortedMessageList);
            }
            else
            {
                collection = new ObservableCollection<Message>();
            }

            listVewMessage.ItemsSource = collection;
            // Stops the spinner that pull-to-refresh starts before OnRefresh calls Populate.
            listVewMessage.EndRefresh();

            ScrollMessages();

            return hasMessages;
        }

        /// <summary>
        /// Waits 20 ms so the list can take in newly added items, then scrolls the last item to the
        /// bottom without animation. It always returns true, and callers start it without awaiting
        /// it.
        /// </summary>
        private async Task<bool> ScrollMessages()
        {
            await Task.Delay(20);
            if(collection.Count > 0)
            {
                var msg = collection[collection.Count - 1];
                listVewMessage.ScrollTo(msg,Xamarin.Forms.ScrollToPosition.End, false);
            }
            return true;
        }

        /// <summary>
        /// Scales a value and truncates toward zero, for example 375 × 0.5 = 187.5, which becomes
        /// 187.
        /// </summary>
        private int GetSize(double currentValue, double percent)
        {
            return (int)(currentValue * percent);
        }

        /// <summary>
        /// Multiplies the screen width by the given factor and truncates, for example 360 × 0.25
        /// gives 90.
        /// </summary>
        private int ConvertPixelsToDp(double pixelValue)
        {
            return (int)(Convert.ToDouble(App.ScreenSize.Width) * pixelValue);
        }

        /// <summary>
        /// Awaits SerializeMedia from BasePage and then works on whatever it leaves in
        /// BaseMediaBytes. When an IImageResizer is registered, the bytes are replaced with its
        /// resized result before they are sent or stored.
        /// </summary>
        private async void TakePicture()
        {
            await SerializeMedia("PictureCommandConsult.png", "GalleryCommandConsult.png", true);
            if (BaseMediaBytes != null)
            {
                IImageResizer imageResizer = DependencyService.Get<IImageResizer>();
                if(imageResizer != null)
                {
                    BaseMediaBytes = imageResizer.ResizeImage(BaseMediaBytes, 600);
                }

                // Creates the list now so that the Add below always has a list to add to.
                if (App.SessionState.Pictures == null)
                {
                    App.SessionState.Pictures = new List<beldeLin.Controls.iOnHealingDataEntities.BasePhoto>();
                }

                // Checked again because the resizer's result replaces the bytes.
                if (BaseMediaBytes != null)
                {
                    bool hasResponse = false;
                    //Check if Chat messages are stored locally
                    if (SendToServer)
                    {
                        // The entry was cleared by TapGestureRecognizerPlus_Tapped, so
                        // SendMessageAsync takes its photo branch.
                        hasResponse = await SendMessageAsync(null);
                    }
                    else
                    {
                        hasResponse = await AddOfflineMedia(new beldeLin.Controls.iOnHealingDataEntities.BasePhoto()
                        {
                            ByteArray = BaseMediaBytes,
                            CreatedOnDATE = DateTime.Now
                        });
                    }

                    if (hasResponse)
                    {
                        // In both modes a successful picture is also stored in the session. In
                        // local mode this list is what GetMediaFromMemory replays.
                        App.SessionState.Pictures.Add(new beldeLin.Controls.iOnHealingDataEntities.BasePhoto() { ByteArray = BaseMediaBytes, CreatedOnDATE = DateTime.Now });
                        this.photoCount ++;
                    }
                }

                // Cleared so that a later send does not pick up the same picture again.
                BaseMediaBytes = null;
            }
        }

        /// <summary>
        /// Reads SelectedItem and then resets it to null, so tapping the same row again raises the
        /// event again. Text rows are ignored. Server photos open the large URL, and local photos
        /// open their stored bytes. Any exception is swallowed.
        /// </summary>
        private async void ListVewMessageContainer_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (((ListView)sender).SelectedItem == null)
                {
                    return;
                }

                Message message = ((ListView)sender).SelectedItem as Message;
                ((ListView)sender).SelectedItem = null;

                if (message.HasText)
                {
                    return;
                }

                if (!message.IsOffline)
                {
                    if (!String.IsNullOrEmpty(message.ImageUrl))
                    {
                        // Caches the large image for 48 hours, so reopening the same photo within
                        // that time can reuse the cached copy.
                        UriImageSource source = new UriImageSource() { CachingEnabled = true, CacheValidity = new TimeSpan(48, 0, 0) };
                        source.Uri = new Uri(message.LargeImageUrl);

                        await DisplayImagePopup(source);
                        return;
                    }
                }
                else
                {
                    await DisplayImagePopup(message.ThumbNailImageBytes);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The entry is emptied first so that SendMessageAsync uploads the picture and does not
        /// send typed text instead.
        /// </summary>
        private void TapGestureRecognizerPlus_Tapped(object sender, EventArgs e)
        {
            messageEntry.Text = String.Empty;
            messageEntry.StayOnFocus = false;

            this.TakePicture();
        }

        /// <summary>
        /// Sends the typed text to the service in server mode, or appends and stores it locally
        /// otherwise.
        /// </summary>
        protected async void TapGestureRecognizerSend_Tapped(object sender, EventArgs e)
        {
            messageEntry.StayOnFocus = false;

            if (SendToServer)
            {
                await SendMessageAsync(null);
            }
            else
            {
                await AddOfflineMessage(null);
            }
        }

        /// <summary>
        /// Has two callers. During replay a stored entry is passed in, and its text and time are
        /// used. When the user sends, null is passed and the entry's text is taken, cleared and
        /// added to the session list. A message is only shown when it ends up with non-blank text.
        /// Returns true in every case.
        /// </summary>
        private async Task<bool> AddOfflineMessage(ConsultationMessage chatMessage)
        {
            Message message = new Message();

            message.IsOffline = true;
            message.IsIncoming = false;
            message.CreatedOn = DateTime.Now;
            message.StrCreatedOn = DateTime.Now.ToString(Internationalization.Translate("CreatedOnDateFormat"));
            message.CreatedTimeAgo = Internationalization.Translate("TimeAgoJustNow");
            message.FromDisplayName = App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName;
            if (chatMessage != null)
            {
                message.HasText = true;
                message.Text = chatMessage.MessageBody;
                // Replaces the current time with the stored time so that the sort in Populate
                // orders replayed texts correctly.
                message.CreatedOn = chatMessage.CreatedOnDATE;
            }
            else if (!string.IsNullOrWhiteSpace(messageEntry.Text))
            {
                message.HasText = true;
                message.Text = messageEntry.Text;
                messageEntry.Text = String.Empty;

                // Creates the list on first use so that the Add below has a list to append to.
                if (App.SessionState.ChatMessages == null)
                {
                    App.SessionState.ChatMessages = new List<ConsultationMessage>();
                }

                App.SessionState.ChatMessages.Add(new ConsultationMessage() { MessageBody = message.Text, CreatedOnDATE = DateTime.Now });
            }

            if (!string.IsNullOrWhiteSpace(message.Text))
            {
                collection.Add(message);

                listVewMessage.ItemsSource = collection;

                ScrollMessages();
            }

            return true;
        }

        /// <summary>
        /// Builds an outgoing attachment message from stored picture bytes and appends it to the
        /// list. Both TakePicture in local mode and GetMediaFromMemory during replay use it.
        /// Returns true.
        /// </summary>
        private async Task<bool> AddOfflineMedia(beldeLin.Controls.iOnHealingDataEntities.BasePhoto thumbNailImageBytes)
        {
            Message message = new Message();

            message.IsOffline = true;
            message.IsIncoming = false;
            message.CreatedOn = thumbNailImageBytes.CreatedOnDATE;
            message.StrCreatedOn = thumbNailImageBytes.CreatedOnDATE.ToString(Internationalization.Translate("CreatedOnDateFormat"));
            message.CreatedTimeAgo = Internationalization.Translate("TimeAgoJustNow");
            message.FromDisplayName = App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName;
            if (thumbNailImageBytes != null)
            {
                message.HasAttachment = true;
                message.HasText = false;
                message.ThumbNailImageBytes = thumbNailImageBytes.ByteArray;
                // Measures the picture from its bytes so that the message carries its width and
                // height.
                var size = DependencyService.Get<IImageResizer>().FindImageSize(thumbNailImageBytes.ByteArray);
                message.AttachemntSizeWidth = size.Width;
                message.AttachemntSizeHeight = size.Height;
            }

            collection.Add(message);
            listVewMessage.ItemsSource = collection;
            messageEntry.Text = String.Empty;
            message = null;

            ScrollMessages();

            return true;
        }

        /// <summary>
        /// Shows the wait indicator, then sends either the entry's text or, when the entry is
        /// blank, the picture in BaseMediaBytes. Text takes precedence if both are present. The
        /// message is appended only when the service reports success. Returns false only when an
        /// exception reaches the catch.
        /// </summary>
        protected async Task<bool> SendMessageAsync(Message message)
        {
            try
            {
                //create consult service
                ProviderServices service = new ProviderServices();
                ConsultationPhoto photoResponse = null;

                List<byte[]> photos = new List<byte[]>();

                bool request = false;

                // Every command passed to the service below dismisses this indicator, whether the
                // call succeeds, fails, returns an HTTP error or throws.
                WaitShow("PleaseWait");

                if (message == null)
                {
                    // TakePicture and the send handler both pass null, so a new Message is built
                    // here.
                    message = new Message();
                }

                message.IsIncoming = false;
                message.CreatedOn = DateTime.Now;
                message.StrCreatedOn = DateTime.Now.ToString(Internationalization.Translate("CreatedOnDateFormat"));
                message.CreatedTimeAgo = Internationalization.Translate("TimeAgoJustNow");
                message.FromDisplayName = App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName;

                if (!string.IsNullOrWhiteSpace(messageEntry.Text))
                {
                    message.HasText = true;
                    message.Text = messageEntry.Text;

                    // The same entry text is used both for the message shown in the list and for
                    // the request to the service.
                    request =  await service.SubmitConsultMessage(App.SessionState.Session.SessionID, consultationId, messageEntry.Text,
                                                        successCommand : new Command<bool>(async success => {
                                                            await WaitDismiss();
                                                        }),
                                                        failureCommand : new Command<bool>(async failure => {
                                                            await WaitDismiss();
                                                        }),
                                                        httpResponseCommand : new Command<HttpResponseMessage>(async httpResponse => {
                                                            await WaitDismiss(); 
                                                            await HandleConnectivityError(httpResponse);
                                                        }),
                                                        exceptionCommand : new Command<string>(async exception => {
                                                            await WaitDismiss();
                                                        }));

                    // The entry is only cleared after a successful send, so a failed send leaves
                    // the typed text in place.
                    if(request)
                    {
                        collection.Add(message);
                        listVewMessage.ItemsSource = collection;
                        messageEntry.Text = String.Empty;
                        message = null;

                        ScrollMessages();
                    }
                }
                else if (BaseMediaBytes != null)
                {
                    // Reached only when the entry is blank. TapGestureRecognizerPlus_Tapped
                    // guarantees this by clearing the entry before TakePicture.
                    message.HasAttachment = true;
                    message.HasText = false;

                    photos.Add(BaseMediaBytes);

                    //submit proof on server
                    photoResponse = await service.SubmitConsultPhoto(App.SessionState.Session.SessionID, consultationId, 1, 1, photos, 1,
                                                                                successCommand : new Command<ConsultationPhoto>(async success => {
                                                                                    await WaitDismiss();
                                                                                }),
                                                                                failureCommand : new Command<bool>(async failure => {
                                                                                    await WaitDismiss();
                                                                                }),
                                                                                httpResponseCommand : new Command<HttpResponseMessage>(async httpResponse => {
                                                                                    await WaitDismiss(); 
                                                                                    await HandleConnectivityError(httpResponse);
                                                                                }),
                                                                                exceptionCommand : new Command<string>(async exception => {
                                                                                    await WaitDismiss();
                                                                                }));

                    // A non-null response means the upload succeeded. Its DocumentUrl is turned
                    // into thumbnail and large URLs the same way GetConsultMessages does.
                    if (photoResponse != null)
                    {
                        string imageSource = string.Format("{0}&key={1}&height={2}&width={3}", photoResponse.DocumentUrl, App.SessionState.Session.SessionID, imageHeight, imageWidth);
                        message.ImageUrl = imageSource;
                        message.LargeImageUrl = string.Format("{0}&key={1}&height={2}&width={3}", photoResponse.DocumentUrl, App.SessionState.Session.SessionID, largeImageHeight, largeImageWidth);
                        message.Source = imageSource;

                        collection.Add(message);
                        listVewMessage.ItemsSource = collection;
                        messageEntry.Text = String.Empty;
                        message = null;

                        ScrollMessages();
                    }
                }
                // Runs on every path that does not throw, whether or not anything was sent.
                BaseMediaBytes = null;
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Turns off StayOnFocus on the entry while the page is not shown.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.messageEntry.StayOnFocus = false;
        }


        /// <summary>
        /// Reapplies the chat colours to the navigation bar each time the page appears, unless the
        /// app has timed out.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!AppSettings.TimedOut)
                SetColorTheme(App.MasterPage.Detail as NavigationPage, IonColors.BarColor, ThemeColor);
        }

        /// <summary>
        /// Handles both the Focused and Unfocused events, and scrolls to the newest message only on
        /// Android.
        /// </summary>
        public void OnTextFocused(object sender, FocusEventArgs e)
        {
            if (Device.OS == TargetPlatform.Android)
            {
                this.ScrollMessages();
            }
        }

        /// <summary>
        /// Runs the base handling first, then scrolls so the last message stays at the bottom of
        /// the list.
        /// </summary>
        public override void KeyboardActioned()
        {
            base.KeyboardActioned();
            this.ScrollMessages();
        }

        /// <summary>
        /// Trimming means whitespace-only text counts as empty. For example, "  " hides the send
        /// button and shows the off image. The off image is never enabled and has no recognizer
        /// attached.
        /// </summary>
        public void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(messageEntry.Text.Trim()))
            {
                sendMessageButton.IsVisible = false;
            }
            else
            {
                sendMessageButton.IsVisible = true;
            }

            sendMessageButtonOff.IsVisible = !sendMessageButton.IsVisible;
            sendMessageButton.IsEnabled = sendMessageButton.IsVisible;
            sendMessageButtonOff.IsEnabled = false;
        }

        /// <summary>
        /// The setter ignores assignments of the current value, raises a change notification, and
        /// then picks the photo button. In server mode it is always shown. In local mode it is
        /// shown for counts below 4, so a value of 3 keeps it, while 4 hides it and shows the
        /// disabled off image.
        /// </summary>
        public int photoCount
        {
            get { return _photoCount; }

            set
            {
                if (_photoCount == value)
                {
                    return;
                }

                _photoCount = value;

                OnPropertyChanged("photoCount");

                if (value < 4 || SendToServer)
                {
                    this.btnPlus.IsVisible = true;
                }
                else
                {
                    this.btnPlus.IsVisible = false;
                }

                this.btnPlusOff.IsVisible = !this.btnPlus.IsVisible;
                this.btnPlus.IsEnabled = this.btnPlus.IsVisible;
                this.btnPlusOff.IsEnabled = false;
            }
        }

        /// <summary>
        /// Pull-to-refresh reloads from the service only in server mode.
        /// </summary>
        private void OnRefresh(object sender, EventArgs e)
        {
            if (SendToServer)
            {
                this.Populate();
            }
        }

        /// <summary>
        /// Attaches all handlers, and adds the tap recognizers to their images here, so taps on
        /// those images are only handled after this has run.
        /// </summary>
        public override void RegisterEvents()
        {
            if (listVewMessage != null)
            {
                listVewMessage.ItemTapped += ListVewMessageContainer_ItemTapped;
                listVewMessage.Refreshing += OnRefresh;
            }

            if (tapGestureRecognizerPlus != null)
            {
                tapGestureRecognizerPlus.Tapped += TapGestureRecognizerPlus_Tapped;
            }

            if (tapGestureRecognizerSend != null)
            {
                tapGestureRecognizerSend.Tapped += TapGestureRecognizerSend_Tapped;
            }

            if (sendMessageButton != null && tapGestureRecognizerSend != null)
            {
                sendMessageButton.GestureRecognizers.Add(tapGestureRecognizerSend);
            }

            if (btnPlus != null && tapGestureRecognizerPlus != null)
            {
                btnPlus.GestureRecognizers.Add(tapGestureRecognizerPlus);
            }

            if (messageEntry != null)
            {
                messageEntry.TextChanged += OnTextChanged;
                messageEntry.Focused += OnTextFocused;
                messageEntry.Unfocused += OnTextFocused;
            }
        }

        /// <summary>
        /// Detaches the handlers attached in RegisterEvents. RemoveAt(0) removes the first
        /// recognizer on each image, which is the one RegisterEvents added when no other recognizer
        /// was present.
        /// </summary>
        public override void UnRegisterEvents()
        {
            if (listVewMessage != null)
            {
                listVewMessage.ItemTapped -= ListVewMessageContainer_ItemTapped;
                listVewMessage.Refreshing -= OnRefresh;
            }

            if (tapGestureRecognizerPlus != null)
            {
                tapGestureRecognizerPlus.Tapped -= TapGestureRecognizerPlus_Tapped;
            }

            if (tapGestureRecognizerSend != null)
            {
                tapGestureRecognizerSend.Tapped -= TapGestureRecognizerSend_Tapped;
            }

            if (sendMessageButton != null && tapGestureRecognizerSend != null && sendMessageButton.GestureRecognizers != null && sendMessageButton.GestureRecognizers.Count > 0)
            {
                sendMessageButton.GestureRecognizers.RemoveAt(0);
            }

            if (btnPlus != null && tapGestureRecognizerPlus != null && btnPlus.GestureRecognizers != null && btnPlus.GestureRecognizers.Count > 0)
            {
                btnPlus.GestureRecognizers.RemoveAt(0);
            }

            if (messageEntry != null)
            {
                messageEntry.TextChanged -= OnTextChanged;
                messageEntry.Focused -= OnTextFocused;
                messageEntry.Unfocused -= OnTextFocused;
            }
        }
    }
}
