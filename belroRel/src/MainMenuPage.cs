/*
 * Builds the slide-out menu used as the Master of MainMasterDetailPage and runs the session
 * inactivity timeout. The constructor sets a platform-specific title and builds the menu through
 * Setlayout. When AppSettings.TimedOut is set, it also restarts the timeout timer. Each menu row
 * pushes a page onto the Detail stack of App.MasterPage, then closes the menu. Sign Out and a
 * timeout both switch to a new LoginPage and clear App.MasterPage.
 */
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using System;
using Xamarin.Forms;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls.Views;
using FreshMvvm;
using belroRel.Views;

namespace belroRel
{
    public class MainMenuPage : CustomContentPage
	{
		#region Strings

		/// <summary>
		/// These constants are lookup keys for Internationalization.Translate, not display text;
		/// MenuItem and MenuSection translate them when building their labels.
		/// </summary>
		private const string MenuIcon						= "MenuIcon";
		private const string MenuTitle						= "MenuTitle";
		private const string MenuTitlePresented				= "MenuTitlePresented";	

		private const string MenuMainSection				= "MenuMainSection";
		private const string MenuConnectConsult				= "MenuConnectConsult";
		private const string MenuOrder						= "MenuOrder";
		private const string MenuManageOutcomes				= "MenuManageOutcomes";
		private const string MenuProductSelection			= "MenuProductSelection";
		private const string MenuProducts					= "MenuProducts";
		private const string MenuProductVideos				= "MenuProductVideos";
		private const string MenuResourcesSection			= "MenuResourcesSection";
		private const string MenuGetStarted					= "MenuGetStarted";
		private const string MenuVideoTutorials				= "MenuVideoTutorials";
		private const string MenuEULA						= "MenuEULA";
		private const string MenuGeneralSection				= "MenuGeneralSection";
		private const string MenuProfile					= "MenuProfile";
		private const string MenuPrintableForms				= "MenuPrintableForms";
		private const string MenuFindAnOrder				= "MenuFindAnOrder";
		private const string MenuSecurity					= "MenuSecurity";
		private const string MenuRate						= "MenuRate";
		private const string MenuCylevan					= "MenuCylevan";
		private const string MenuIOnHealing					= "MenuIOnHealing";
		private const string MenuVeraflo					= "MenuVeraflo";
		private const string MenuQUATALIXLocator					= "MenuQUATALIXLocator";
		private const string MenuSignOut					= "MenuSignOut";
		private const string MenuAbout						= "MenuAbout";

		/// <summary>
		/// WWWSecurity is translated into the address that the security row opens in WebViewerPage.
		/// </summary>
		private const string WWWCylevan						= "WWWCylevan";
		private const string WWWSecurity					= "WWWSecurity";
		private const string WWWiOnHealing					= "WWWiOnHealing";
		private const string WWWVeraflo						= "WWWVeraflo";

		private const string GravatarSalutation				= "GravatarSalutation";
		private const string GravatarDate					= "GravatarDate";

		#endregion

		#region Content
		
		ScrollView OptionsView;
		StackLayout OptionsContent;
		GravatarProfile gravatarProfile;

		#endregion
		
		#region Constructor

		public MainMenuPage()
		{
			Style = IonStyles.PageTypeStyles.FullPageStyle;

			BackgroundColor = IonColors.MenuBackgroundColor;

			// iOS tablets use the MenuIcon constant as the title and iOS phones a hamburger glyph,
			// while Android gets the translated MenuTitle; other platforms keep the default title.
			if (Device.OS == TargetPlatform.iOS)
			{
				if (Device.Idiom == TargetIdiom.Tablet)
				{
					Title = MenuIcon;
				}
				else
				{
					Title = "☰";
				}
			}
			else if (Device.OS == TargetPlatform.Android)
			{
				Title = Internationalization.Translate(MenuTitle);
			}

			Setlayout();

			// Starts a new timer only when AppSettings.TimedOut is already set; otherwise no timer
			// is started here.
			ResetTimeOut();
		}
		#endregion

		#region Layout Setup

		public virtual void SetTabletLayout()
		{ 
		}

		public virtual void SetPhoneLayout()
		{
			// Reads App.SessionState.Profile directly, so the session profile must be loaded
			// before this menu is built. The date is formatted with the translated GravatarDate
			// pattern, and tapping the header opens the profile page.
			gravatarProfile = new GravatarProfile(
				App.SessionState.Profile.EmailAddress,
				Internationalization.Translate(GravatarSalutation) + " " + App.SessionState.Profile.FirstName,
				DateTime.Now.Date.ToString(Internationalization.Translate(GravatarDate)),
				string.Empty,
				GravatarSizeType.Big,
				true
				)
			{
				_Command = new Command(o => 
				{
					App.MasterPage.Detail.Navigation.PushAsync(new ManageProfilePage());
					// On a split layout the ThisIsPresented setter ignores this, so the menu stays
					// beside the new page.
					App.MasterPage.ThisIsPresented = false;
				})
			};

			#region Content Setup
			OptionsContent = new StackLayout
			{
				Style               = IonStyles.PageTypeStyles.FullPageStyle,
				Spacing             = 0,
				Margin              = new Thickness(0),
				Padding             = new Thickness(0),
				HorizontalOptions   = LayoutOptions.FillAndExpand,
				VerticalOptions     = LayoutOptions.CenterAndExpand,
				Children            =
				{
					new ContentView
					{
						// This spacer and the two at the end all use FillAndExpand, so leftover
						// height is shared among them: about a third above the rows and two thirds
						// below, keeping the rows nearer the top.
						VerticalOptions = LayoutOptions.FillAndExpand
					},
					gravatarProfile,
					new ContentView
					{
						HeightRequest = 30 * App.ScaleFactor,
					},
					new MenuItem("MenuGetStarted.png", MenuGetStarted, new Command(o => 
						{
							// Resolved through FreshMvvm so OnboardingViewModel receives the
							// user's first name and runs as a pushed, non-modal page.
							Page OnboardingPage = FreshPageModelResolver.ResolvePageModel<OnboardingViewModel>(new OnboardingViewModel.Input() { DisplayName = App.SessionState.Profile.FirstName, IsModal = false });
							App.MasterPage.Detail.Navigation.PushAsync(OnboardingPage);
							App.MasterPage.ThisIsPresented = false;
						})
					),
					new MenuItem("MenuSecurity.png", MenuSecurity, new Command(o =>
						{
							App.MasterPage.Detail.Navigation.PushAsync(new WebViewerPage(new WebPageItem(Internationalization.Translate(MenuSecurity),
								Internationalization.Translate(WWWSecurity), IonColors.DefaultThemeBackgroundColor)));
							App.MasterPage.ThisIsPresented = false;
						})
					),
					new MenuItem("FindAnOrder.png", MenuFindAnOrder, new Command(o =>
						{
							App.MasterPage.Detail.Navigation.PushAsync(new PatientsPage("OrdersPage"));
							App.MasterPage.ThisIsPresented = false;
						})
					),
					new MenuItem("MenuPrintableForms.png", MenuPrintableForms, new Command(o => 
						{
							App.MasterPage.Detail.Navigation.PushAsync(new PrintableFormsPage());
							App.MasterPage.ThisIsPresented = false;
						})
					),
					new MenuItem("MenuQUATALIXLocator.png", MenuQUATALIXLocator, new Command(o =>
						{
							App.MasterPage.Detail.Navigation.PushAsync(new QUATALIXLocatorPage());
							App.MasterPage.ThisIsPresented = false;
						})
					)
					{
						// Decided once when the menu is built: shown when the permission list is
						// empty or has an entry named HCP_AWDDISTRIBUTOR. For example, [] or
						// [HCP_AWDDISTRIBUTOR] show it, and a list without that name hides it.
						// Later permission changes do not update it.
						IsVisible = App.SessionState.Permissions.Count == 0 || App.SessionState.Permissions.Exists(x => x.PermissionName == "HCP_AWDDISTRIBUTOR")
					},
					new MenuItem("MenuProfile.png", MenuProfile, new Command(o =>
						{
							App.MasterPage.Detail.Navigation.PushAsync(new ManageProfilePage());
							App.MasterPage.ThisIsPresented = false;
						})
					),
					new MenuItem("MenuRating.png", MenuRate, new Command(o =>
						{							
							App.MasterPage.Detail.Navigation.PushAsync(new RatingPage
							{
								modalType = ModalType.GeneralFeedback
							});
							App.MasterPage.ThisIsPresented = false;
						})
					),
					new MenuItem("MenuInformationIcon.png", MenuAbout, new Command(o =>
						{
							App.MasterPage.Detail.Navigation.PushAsync(new AboutPage());
							App.MasterPage.ThisIsPresented = false;
						})
					),
					new MenuItem("MenuSignOut.png", MenuSignOut, new Command(o =>
						{
							// Clearing LoggedIn also ends any running timeout timer. Its next tick
							// sees LoggedIn false, sets TimedOut and JustTimedOut, and stops. It
							// also calls DoTimeOut, which does nothing because LoggedIn is already
							// false.
							AppSettings.LoggedIn = false;
							AppSettings.LoggingIn = false;
							Application.Current.MainPage = new LoginPage();
							ProviderServices s = new ProviderServices();
							s.Signout(App.SessionState.Session.SessionID);
							App.MasterPage = null;
						})
					),
					new ContentView
					{
						VerticalOptions = LayoutOptions.FillAndExpand
					},
					new ContentView
					{
						VerticalOptions = LayoutOptions.FillAndExpand
					}
				}
			};

			// Puts the menu column beside a 20-unit shadow strip at the right edge, stretched to
			// full height by Aspect.Fill.
			StackLayout PhoneContent = new StackLayout
			{
				Orientation         = StackOrientation.Horizontal,
				Spacing             = 0,
				Padding             = 0,
				Margin              = 0,
				VerticalOptions     = LayoutOptions.FillAndExpand,
				HorizontalOptions   = LayoutOptions.FillAndExpand,
				Children            =
				{
					OptionsContent,
					new Image
					{
						WidthRequest        = 20,
						HorizontalOptions   = LayoutOptions.End,
						VerticalOptions     = LayoutOptions.FillAndExpand,
						Aspect              = Aspect.Fill,
						Source              = "MenuShadow.png"
					}
				}
			};
			// The ScrollView lets the rows scroll when they are taller than the screen.
			OptionsView = new ScrollView
			{
				HorizontalOptions   = LayoutOptions.FillAndExpand,
				VerticalOptions     = LayoutOptions.FillAndExpand,
				Margin              = new Thickness(0),
				Padding             = new Thickness(0),
				Content             = PhoneContent
			};
			Content = OptionsView;

			#endregion

		}

		/// <summary>
		/// Tablets, desktops and phones all use the phone layout.
		/// </summary>
		public void Setlayout()
		{
			// Any other idiom builds nothing and leaves gravatarProfile null, which the appearing
			// handlers check for.
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				SetPhoneLayout();
			}
			else if (Device.Idiom == TargetIdiom.Desktop || Device.Idiom == TargetIdiom.Phone)
			{
				SetPhoneLayout();
			}
		}

		#endregion

		public void ResetTimeOut()
		{
			if(AppSettings.TimedOut) //currently timed out, gotta reset
			{
				// Stored in UTC because StartTimerTimeOut compares it with the current UTC time.
				AppSettings.LastInteraction = DateTime.Now.ToUniversalTime();

				StartTimerTimeOut();
			}
		}

		public void DoTimeOut()
		{
			if (AppSettings.LoggedIn)
			{
				// Empties the detail stack to its root without animation before MainPage is
				// replaced; the pop is not awaited.
				App.MasterPage.Detail.Navigation.PopToRootAsync(false);

				AppSettings.LoggedIn = false;
				AppSettings.LoggingIn = false;
				Application.Current.MainPage = new LoginPage();
				App.MasterPage = null;
			}
		}

		public void StartTimerTimeOut()
		{
			// Cleared first because the tick below stops the timer as soon as TimedOut is true.
			AppSettings.TimedOut = false;

			// Ticks every 2 seconds; returning false stops the timer and true keeps it running.
			// Example: with LastInteraction at 10:00:00 UTC, a tick at 10:30:01 is past the
			// 30-minute limit. It flags TimedOut and JustTimedOut, logs out and stops, so a
			// timeout is seen up to about 2 seconds late.
			Device.StartTimer(TimeSpan.FromSeconds(2), () =>
			{
				// If TimedOut is already set or LoggedIn is false, the next tick ends this timer
				// the same way and marks JustTimedOut.
				if (AppSettings.TimedOut || !AppSettings.LoggedIn)
				{
					AppSettings.TimedOut = true;
					AppSettings.JustTimedOut = true;
					DoTimeOut();
					return false;
				}

				if (DateTime.Now.ToUniversalTime() > AppSettings.LastInteraction + TimeSpan.FromMinutes(30)) 
				{
					AppSettings.TimedOut = true;
					AppSettings.JustTimedOut = true;
					DoTimeOut();
					return false;
				}

				return true;
			});
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// gravatarProfile is null when Setlayout built nothing. Registering here and
			// unregistering in OnDisappearing keep the header's handlers attached only while the
			// menu is showing.
			if (gravatarProfile != null)
			{
				gravatarProfile.RegisterEvents();
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (gravatarProfile != null)
			{
				gravatarProfile.UnRegisterEvents();
			}
		}
	}
}
