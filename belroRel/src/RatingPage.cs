/*
 * Three modal pages live here: a star-rating popup, a comments popup that posts the rating, and a
 * shortcut page that acts and then closes itself. In RatingPage, tapping a star sets rating, which
 * updates the star images, a translated label and isRated, and isRated enables the Send button
 * through a binding. Send pushes RatingCommentsPage with the chosen rating and sets NavigatedAway,
 * so RatingPage closes itself when it appears again. RatingCommentsPage sends the session ID, the
 * rating and the comment text through ProviderServices.PostRating, and every callback path ends by
 * closing the modal or handling an error. Each page attaches its handlers in RegisterEvents and
 * detaches the same handlers in UnRegisterEvents.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using System.Net.Http;
using System.Collections.Generic;
using System.Windows.Input;

using belroRel.WebServices;

using beldeLin.Controls;
using beldeLin.Styles;
using beldeLin.Languages;
using beldeLin.Controls.Views;
using beldeLin.Utilities.AppSettings;
using SignaturePad.Forms;

namespace belroRel
{
    // Rating comments page
    public class RatingCommentsPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// These keys are passed to the header, editor and button constructors rather than display
        /// text; RatingPage builds label keys of the same form and runs them through
        /// Internationalization.Translate.
        /// </summary>
        const string RatingCommentsHeader = "RatingCommentsHeader";
        const string RatingCommentsSubHeader = "RatingCommentsSubHeader";

        const string RatingCommentsComments = "RatingCommentsComments";
        const string RatingCommentsClose = "RatingCommentsClose";
        const string RatingCommentsSend = "RatingCommentsSend";


        Header PageHeader;
        Header PageSubHeader;

        TextEditorField Comments;
        ButtonPair CloseSend;

        /// <summary>
        /// Star count handed in by RatingPage; it is stored once here and sent unchanged with the
        /// comment text in OnSend.
        /// </summary>
        int rate;

        /// <summary>
        /// Every control field is assigned before Setlayout runs at the end, because SetPhoneLayout
        /// places these fields directly into its view tree and would otherwise insert null
        /// children.
        /// </summary>
        public RatingCommentsPage(int rating)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Style = IonStyles.PageTypeStyles.FullPageStyle;

            BeKeyboardAware = true;

            // Page Header
            PageHeader = new Header(RatingCommentsHeader, true, LabelTypeStyle.TitleBarLabelStyle, LabelTypeViewStyle.StandardLabel, IonColors.ButtonBackGroundNormalColor)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };

            // Page Sub Header
            PageSubHeader = new Header(RatingCommentsSubHeader, true, LabelTypeStyle.SubHeader1Style, LabelTypeViewStyle.StandardLabel)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };

            // Comments
            Comments = new TextEditorField(RatingCommentsComments, EntryFieldTypeStyle.IonListEditor, EntryFieldTypeStyle.IonListEditor, EntryFieldTypeViewStyle.NormalTextEditor)
            {
                Keyboard = Keyboard.Text,
                returnKey = ReturnKey.None,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };

            // CloseSend
            CloseSend = new ButtonPair(ButtonTypeStyle.ButtonPopupStyle, RatingCommentsClose, RatingCommentsSend)
            {
                BackgroundColor = IonColors.ButtonBackGroundNormalColor,
                HeightRequest = 45,
            };

            // The binding source is the Comments editor, and the path is the name of
            // TextEntryField.inEnteredProperty, so the Send button's IsEnabled follows that editor
            // property and is not set anywhere in this page's code.
            CloseSend.Button2.BindingContext = Comments;
            CloseSend.Button2.SetBinding(IsEnabledProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.TwoWay, null, null, null, null));

            rate = rating;

            Setlayout();
        }

        /// <summary>
        /// Only the base behaviour runs for tablets; the page's content tree is built in
        /// SetPhoneLayout alone.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // The popup body stacks the header, subheader, framed comment editor and button pair
            // with zero spacing, so any gaps come only from the ContentFrame margin of 10, 5, 10,
            // 20.
            StackLayout PageStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0),
                Children =
                {
                    // Header
                    PageHeader,

                    PageSubHeader,
                    // Comments
                    new ContentFrame(new List<View>() { Comments} )
                    {
                        SetBackgroundColor = IonColors.AppBackgroundColor,
                        Margin = new Thickness(10,5,10,20),
                        Padding = 0,
                    },

                    // CloseSend
                    CloseSend,
                }
            };

            // The white frame holds the stack with 30 units of side margin; IsClippedToBounds
            // keeps the stack's children from drawing outside the frame.
            Frame myFrame = new Frame
            {
                IsClippedToBounds = true,
                Content = PageStackLayout,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Margin = new Thickness(30, 0, 30, 0),
                Padding = new Thickness(0, 0, 0, 0),
            };

            // A single star-sized cell lets the two background images overlap exactly.
            var grd = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                RowDefinitions = {
                    new RowDefinition{ Height = GridLength.Star }},
                ColumnDefinitions = {
                    new ColumnDefinition{ Width = GridLength.Star }}
            };

            grd.Children.Add(new Image
            {
                Source = "RatingBackground.png",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            }, 0, 0);

            // Both images share cell 0,0, and a Grid draws later children above earlier ones, so
            // PopupBackground is drawn over RatingBackground.
            grd.Children.Add(new Image
            {
                Source = "PopupBackground.png",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            }, 0, 0);


            var grd_background = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                RowDefinitions = {
                                        new RowDefinition{ Height = GridLength.Star }},
                ColumnDefinitions = {
                                        new ColumnDefinition{ Width = GridLength.Star }}
            };

            // The order matters: the image grid is added first and the frame second, so the popup
            // frame sits on top of both backgrounds.
            grd_background.Children.Add(grd, 0,0);
            grd_background.Children.Add(myFrame, 0, 0);

            Content = grd_background;

        }

        // Send Button On Click
        public async void OnSend(System.Object sender, EventArgs e)
        {

            // The wait indicator is shown before the request, and each of the four callbacks below
            // awaits WaitDismiss first, so the indicator is dismissed whichever callback runs.
            WaitShow("PleaseWait");

            ProviderServices Pservices = new ProviderServices();

            // Arguments are the current session ID, the star count from the constructor, the
            // editor's current Value and four callbacks; the first two both close this modal, and
            // the last two pass an HttpResponseMessage or a message string to
            // HandleConnectivityError and leave the page open.
            await Pservices.PostRating(App.SessionState.Session.SessionID, rate, Comments.Value,

                new Command(async delegate (object o)
                {
                    await WaitDismiss();
                    CloseModalThis();
                }),
                new Command(async delegate (object o) {
                    await WaitDismiss();
                    CloseModalThis();
                }),
                new Command<HttpResponseMessage>(async delegate (HttpResponseMessage ionrestResponse) {
                    await WaitDismiss();

                    // The page stays open on this path, so the user can press Send again after the
                    // error is handled.
                    await HandleConnectivityError(ionrestResponse);
                }),
                new Command<string>(async delegate (string strMessage) {
                    await WaitDismiss();
                    await HandleConnectivityError(strMessage);
                }));
        }


        // Close Button On Click
        public void OnClose(System.Object sender, EventArgs e)
        {
            // Closing This Page / Modal
            CloseModalThis();
        }

        // CloseSend Button Onclick
        public void CloseSendClicked(System.Object sender, ButtonPairClickedEventArgs e)
        {
            // A ButtonIndex other than 0 or 1 matches neither branch and the click is ignored.
            if (e.ButtonIndex == 0) // Close Button
                OnSend(sender, null);
            else
                if (e.ButtonIndex == 1) // Send Button
                OnSend(sender, null);
        }

        // Registering Events
        public override void RegisterEvents()
        {
            // The base hooks run first, then the editor and button pair register their own events
            // before this page's handler is attached.
            base.RegisterEvents();

            if (Comments != null) Comments.RegisterEvents();

            // CloseSend
            if (CloseSend != null)
            {
                CloseSend.RegisterEvents();
                // Handlers are added with += and removed in UnRegisterEvents with -=, so each
                // RegisterEvents call must be paired with an UnRegisterEvents call; two
                // registrations in a row would run CloseSendClicked twice per click.
                CloseSend.OnCustomClicked += CloseSendClicked;
            }
        }

        // UnRegistering Events
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (Comments != null) Comments.UnRegisterEvents();

            // CloseSend
            if (CloseSend != null)
            {
                CloseSend.UnRegisterEvents();
                CloseSend.OnCustomClicked -= CloseSendClicked;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // When the session has timed out, the navigation bar setting is left alone and only
            // the NavigatedAway check below still applies.
            if (!AppSettings.TimedOut)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            // If NavigatedAway is set when the page shows again, the modal closes instead of
            // staying on screen.
            if (NavigatedAway)
            {
                CloseModalThis();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }


    // Rating Page
    public class RatingPage : iOnHEALINGBasePage
    {
        const string RatingHeader = "RatingHeader";
        const string RatingSubHeader = "RatingSubHeader";
        const string Rating0 = "Rating0";
        const string Rating1 = "Rating1";
        const string Rating2 = "Rating2";
        const string Rating3 = "Rating3";
        const string Rating4 = "Rating4";
        const string Rating5 = "Rating5";

        const string RatingClose = "RatingClose";
        const string RatingSend = "RatingSend";

        Header PageHeader;
        Header PageSubHeader;

        // rating stars
        Image[] RatingStarImg = new Image[MaxRating];

        // rated label
        Header Rated;

        // Cancel Send
        ButtonPair CloseSend;

        // star taps
        Xamarin.Forms.TapGestureRecognizer tapGestureRecognizer;

        /// <summary>
        /// The default is false, so the Send button bound to this property starts disabled until a
        /// star tap sets a rating above zero.
        /// </summary>
        public static BindableProperty isRatedProperty = BindableProperty.Create(propertyName: "isRated",
                                                                                   returnType: typeof(bool),
                                                                                   declaringType: typeof(RatingPage),
                                                                                   defaultValue: false,
                                                                                   defaultBindingMode: BindingMode.OneWay,
                                                                                   propertyChanging: (bindable, oldvalue, newvalue) =>
                                                                                   {
                                                                                       var ctrl = (RatingPage)bindable;
                                                                                       ctrl.isRated = (bool)newvalue;
                                                                                   });
        const int MaxRating = 5;
        /// <summary>
        /// The value starts at 0, which matches the initial "Rating0" label key and the disabled
        /// Send button.
        /// </summary>
        int _rating;



        public RatingPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Style = IonStyles.PageTypeStyles.FullPageStyle;

            // Page Header
            PageHeader = new Header(RatingHeader, true, LabelTypeStyle.TitleBarLabelStyle, LabelTypeViewStyle.StandardLabel, IonColors.ButtonBackGroundNormalColor)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };

            // Page Sub Header
            PageSubHeader = new Header(RatingSubHeader, true, LabelTypeStyle.SubHeader1Style, LabelTypeViewStyle.CenteredLabel)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };


            // The recognizer is created here but its Tapped handler is attached only in
            // RegisterEvents, so taps do nothing until events are registered.
            tapGestureRecognizer = new Xamarin.Forms.TapGestureRecognizer();

            for (var i = 0; i < MaxRating; i += 1)
            {
                // Every star starts as an outline at 30 by 30; OnStarTapped later swaps the source
                // between the outline and fill images.
                RatingStarImg[i] = new Image { Source = "RatingStarOutline.png", Aspect = Aspect.AspectFit, WidthRequest = 30, HeightRequest = 30, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start };
                RatingStarImg[i].GestureRecognizers.Add(tapGestureRecognizer);
            }


            // rating
            Rated = new Header(Rating0, true, LabelTypeStyle.TitleBarLabelStyle, LabelTypeViewStyle.StandardLabel, ThemeColor)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };


            // CloseSend
            CloseSend = new ButtonPair(ButtonTypeStyle.ButtonPopupStyle, RatingClose, RatingSend)
            {
                BackgroundColor = IonColors.ButtonBackGroundNormalColor,
                HeightRequest = 45,
            };

            // The binding source is the page itself, so the Send button's IsEnabled follows
            // isRated.
            CloseSend.Button2.BindingContext = this;
            CloseSend.Button2.SetBinding(Xamarin.Forms.VisualElement.IsEnabledProperty, new Xamarin.Forms.Binding(isRatedProperty.PropertyName, BindingMode.TwoWay, null, null, null, null));

            Setlayout();
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();


            // The inner horizontal stack places the five stars 10 apart, 10 below the subheader,
            // with the translated rating label directly under them.
            StackLayout PageStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0),
                Children =
                {
                    // Header
                    PageHeader,
                    PageSubHeader,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 10,
                        Margin = new Thickness(0, 10, 0, 0),
                        Children = { RatingStarImg[0], RatingStarImg[1], RatingStarImg[2], RatingStarImg[3], RatingStarImg[4] }
                   },
                    Rated,
                    // CloseSend
                    CloseSend,
                }
            };

            // The outer popup frame, background grid and layering order are the same as in
            // RatingCommentsPage: backgrounds first, frame last so it draws on top.
            Frame myFrame = new Frame
            {
                IsClippedToBounds = true,
                Content = PageStackLayout,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Margin = new Thickness(30, 0, 30, 0),
                Padding = new Thickness(0, 0, 0, 0),
            };

            var grd = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                RowDefinitions = {
                    new RowDefinition{ Height = GridLength.Star }},
                ColumnDefinitions = {
                    new ColumnDefinition{ Width = GridLength.Star }}
            };

            grd.Children.Add(new Image
            {
                Source = "RatingBackground.png",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            }, 0, 0);

            grd.Children.Add(new Image
            {
                Source = "PopupBackground.png",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            }, 0,0);


            var grd_background = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                RowDefinitions = {
                    new RowDefinition{ Height = GridLength.Star }},
                ColumnDefinitions = {
                    new ColumnDefinition{ Width = GridLength.Star }}
            };

            grd_background.Children.Add(grd, 0, 0);
            grd_background.Children.Add(myFrame, 0, 0);

            Content = grd_background;

        }

        /// <summary>
        /// The setter returns early on an unchanged value, so tapping the same star again raises no
        /// change and leaves the label as it is. Example: moving from 0 to 3 raises "rating", sets
        /// isRated to true (which enables Send) and sets the label to Translate("Rating3").
        /// </summary>
        public int rating
        {
            get
            {
                return _rating;
            }
            set
            {
                if (_rating == value)
                    return;

                _rating = value;
                OnPropertyChanged("rating");

                // Any value above zero counts as rated; setting the rating back to 0 would set
                // isRated to false and disable Send again.
                isRated = (_rating > 0);

                // set the rating text
                Rated.setvalue = Internationalization.Translate("Rating" + _rating.ToString());
            }
        }

        /// <summary>
        /// The setter skips equal values and then stores the value through the bindable property,
        /// so the button binding sees the change.
        /// </summary>
        public bool isRated
        {
            get { return (bool)GetValue(isRatedProperty); }

            set
            {
                if (isRated == value)
                    return;
                SetValue(isRatedProperty, value);
                OnPropertyChanged("isRated");
            }
        }

        // When the stars are clicked on	
        void OnStarTapped(object sender, EventArgs e)
        {
            // find the star that was selected
            for (var i = 0; i < MaxRating; i += 1)
            {
                // Reference comparison finds the tapped image. Example: tapping the third star (i
                // = 2) sets rating to 3, fills images 0 to 2 and outlines images 3 and 4. The loop
                // keeps running after a match, but no other image can equal sender.
                if (sender == RatingStarImg[i])
                {
                    rating = i + 1;

                    for (var n = 0; n <= i; n += 1)
                    {
                        RatingStarImg[n].Source = "RatingStarFill.png";
                    }

                    for (var n = i + 1; n < MaxRating; n += 1)
                    {
                        RatingStarImg[n].Source = "RatingStarOutline.png";
                    }
                }
            }
        }

        /// <summary>
        /// NavigatedAway is set before the push, so when the comments modal closes and this page
        /// appears again, OnAppearing calls ClosePage; the rating passed is the current _rating,
        /// and true is returned once the push has finished.
        /// </summary>
        public async Task<bool> OnCommentsPage()
        {
            NavigatedAway = true;

            await Navigation.PushModalAsync(new RatingCommentsPage(_rating), true);

            return true;
        }


        // Close Button On Click
        public void OnClose(System.Object sender, EventArgs e)
        {
            // Closing This Page / Modal
            ClosePage();
        }

        // CloseSend Button Onclick
        public void CloseSendClicked(System.Object sender, ButtonPairClickedEventArgs e)
        {
            // Index 0 closes the page. Index 1 starts OnCommentsPage without awaiting it, so the
            // click handler returns while the modal push is still running.
            if (e.ButtonIndex == 0) // Close Button
                OnClose(sender, null);
            else
                if (e.ButtonIndex == 1) // Send Button
                OnCommentsPage();
        }

        // Registering Events
        public override void RegisterEvents()
        {
            base.RegisterEvents();

            // The null checks guard against these hooks running before the constructor has created
            // the recognizer or the button pair.
            if (tapGestureRecognizer != null)
            {
                tapGestureRecognizer.Tapped += OnStarTapped;
            }

            // CloseSend
            if (CloseSend != null)
            {
                CloseSend.RegisterEvents();
                CloseSend.OnCustomClicked += CloseSendClicked;
            }

        }

        // UnRegistering Events
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            // The same handler instances are removed as were added in RegisterEvents, which stops
            // the recognizer and button pair from holding this page's handlers.
            if (tapGestureRecognizer != null)
            {
                tapGestureRecognizer.Tapped -= OnStarTapped;
            }

            // CloseSend
            if (CloseSend != null)
            {
                CloseSend.UnRegisterEvents();
                CloseSend.OnCustomClicked -= CloseSendClicked;
            }
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            // After a return from the comments modal the flag is already set, so the rating page
            // closes rather than showing again.
            if (NavigatedAway)
            {
                ClosePage();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // This undoes the bar hiding from the constructor and OnAppearing, but only while the
            // session has not timed out.
            if (!AppSettings.TimedOut)
            {
                 NavigationPage.SetHasNavigationBar(this, true);
            }
        }
    }


    // Shortcut Tasks
    public class ShortcutTaskPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Shortcut key taken from the constructor; OnAppearing matches it against literal cases.
        /// </summary>
        string ShortCut;

        /// <summary>
        /// Only the shortcut and colours are set here, and the layout overrides only call the base,
        /// so this page builds no content of its own.
        /// </summary>
        public ShortcutTaskPage(string shortcut)
	    {
	        ShortCut = shortcut;
            BackgroundColor = IonColors.AppBackgroundColor;
            ThemeColor = IonColors.DefaultThemeBackgroundColor;
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                // The cast requires App.MasterPage.Detail to be a NavigationPage; any other page
                // type makes the cast throw here.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

                switch (ShortCut)
                {
                    // "productnavigator" matches but does nothing, and any unmatched shortcut also
                    // falls through with no action.
                    case "productnavigator":
                        break;

                    case "customersupport":
                        try
                        {
                            // The phone number comes from the translated
                            // "CustomerSupportPhoneNumber" entry; any exception from building the
                            // Uri or opening it is swallowed, so CloseThis below still runs.
                            Device.OpenUri(new Uri("tel:" + Internationalization.Translate("CustomerSupportPhoneNumber")));
                        }
                        catch { }

                        break;
                }
            }

            // CloseThis runs on every appearance, timed out or not, so the page closes right after
            // its shortcut action.
            CloseThis();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // While the session has not timed out, the navigation bar is hidden again as this page
            // disappears.
            if (!AppSettings.TimedOut)
            {
                NavigationPage.SetHasNavigationBar(this,false);
            }
        }
    }
}
