/*
 * Shows the signed-in user's assessments as a list, newest first, and offers ways to start a new
 * assessment for one of four therapy statuses. The constructor builds the controls and calls
 * Populate, which fills the status scroller and loads the list from App.SessionState.Assessments.
 * SetPhoneLayout picks the scroller layout on iOS and Android phones, and the four-button grid
 * layout elsewhere. RegisterEvents and UnRegisterEvents attach and detach the same handlers, so
 * taps reach OnCreate, the button handlers, the list refresh and row selection. OnAppearing
 * reloads the list each time the page shows, unless the app has timed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using beldeLin.Controls;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls.Views;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;
using Xamarin.Forms;
using Size = Xamarin.Forms.Size;

namespace belroRel 
{
	public class AssessmentsPage : iOnHEALINGBasePage
    {
		/// <summary>
		/// Each constant is a translation key, not display text: Internationalization.Translate
		/// turns it into the shown string, and some keys are also used as button identifiers.
		/// </summary>
		const string AssessmentsTitle = "AssessmentsTitle";
		const string AssessmentsBackTitle = "AssessmentsBackTitle";
		const string AssessmentsHeader = "AssessmentsHeader";
        const string AssessmentsTherapyHeader = "AssessmentsTherapyHeader";
        const string AssessmentsContinue = "AssessmentsContinue";
        const string AssessmentsContinueInfo = "AssessmentsContinueInfo";
        const string AssessmentsHold = "AssessmentsHold";
        const string AssessmentsHoldInfo = "AssessmentsHoldInfo";
        const string AssessmentsResume = "AssessmentsResume";
        const string AssessmentsResumeInfo = "AssessmentsResumeInfo";
        const string AssessmentsDiscontinue = "AssessmentsDiscontinue";
        const string AssessmentsDiscontinueInfo = "AssessmentsDiscontinueInfo";
        const string AssessmentsCreate = "AssessmentsCreate";
        const string AssessmentsMyAssessmentsHeader = "AssessmentsMyAssessmentsHeader";
        const string AssessmentsCreateNew = "AssessmentsCreateNew";

        /// <summary>
        /// Header shown above the status scroller, which appears only in the iOS and Android-phone
        /// layout.
        /// </summary>
        Header TherapyHeader;

        /// <summary>
        /// Horizontal picker of the four status options, sized 174 by 110 per item; tapping an
        /// option runs OnCreate.
        /// </summary>
        ImageHorizontalScroller TherapyStatusOption;

        Header MyAssessmentsHeader;
		CustomListView MyAssessments;

		/// <summary>
		/// The four buttons are always created but are placed on screen only in the layout for
		/// devices that are not iOS or Android phones.
		/// </summary>
		HomePagesButton ContinueButton;
		HomePagesButton HoldButton;
		HomePagesButton ResumeButton;
		HomePagesButton DiscontinueButton;

        /// <summary>
        /// Entity id passed in by the caller; 0 means none, and OnAppearing resets it to 0 before
        /// reloading.
        /// </summary>
        int OpenEntityIdAfter = 0;

        /// <summary>
        /// Kept as a field because OnCreate looks up the scroller's selected index in this same
        /// list, so its order must match the order given to SetPickerOptions.
        /// </summary>
        List<ScrollingOption> TherapyStatusOptionsList;

        public AssessmentsPage(int _OpenEntityIdAfter = 0)
		{
            // ThemeColor is set before any control is built because the list and all four buttons
            // copy it in their constructors.
            OpenEntityIdAfter = _OpenEntityIdAfter;
            ThemeColor = IonColors.OutcomesThemeBackgroundColor;
			Title = Internationalization.Translate(AssessmentsTitle);
			NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(AssessmentsBackTitle));

            TherapyHeader = new Header(AssessmentsTherapyHeader, true, LabelTypeStyle.H1, LabelTypeViewStyle.Header1);

            TherapyStatusOption = new ImageHorizontalScroller(new Size(174, 110), true);

            MyAssessmentsHeader = new Header(AssessmentsMyAssessmentsHeader, true, LabelTypeStyle.H1, LabelTypeViewStyle.Header1);

            MyAssessments = new CustomListView()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				ThemeColor = this.ThemeColor
			};
			// Pull-to-refresh raises Refreshing, which RegisterEvents routes to OnRefresh.
			MyAssessments.IsPullToRefreshEnabled = true;

			MyAssessments.HasUnevenRows = true;
			MyAssessments.ItemTemplate = new DataTemplate(typeof(AssessmentCell));

			// Arguments are the button identifier key, icon file, translated title, translated
			// info text, label styles, theme color and a 113 by 113 size.
			ContinueButton = new HomePagesButton(AssessmentsContinue, "ManageOutcomesContinue.png", Internationalization.Translate (AssessmentsContinue), Internationalization.Translate(AssessmentsContinueInfo), HomePageButtonLabelTypeStyle.H1, HomePageButtonInfoLabelTypeStyle.H1, ThemeColor, 113, 113)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			HoldButton = new HomePagesButton(AssessmentsHold, "ManageOutcomesHold.png", Internationalization.Translate(AssessmentsHold), Internationalization.Translate(AssessmentsHoldInfo), HomePageButtonLabelTypeStyle.H1, HomePageButtonInfoLabelTypeStyle.H1, ThemeColor, 113, 113)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			ResumeButton = new HomePagesButton(AssessmentsResume, "ManageOutcomesResume.png", Internationalization.Translate(AssessmentsResume), Internationalization.Translate(AssessmentsResumeInfo), HomePageButtonLabelTypeStyle.H1, HomePageButtonInfoLabelTypeStyle.H1, ThemeColor, 113, 113)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			DiscontinueButton = new HomePagesButton(AssessmentsDiscontinue, "ManageOutcomesDiscontinue.png", Internationalization.Translate(AssessmentsDiscontinue), Internationalization.Translate(AssessmentsDiscontinueInfo), HomePageButtonLabelTypeStyle.H1, HomePageButtonInfoLabelTypeStyle.H1, ThemeColor, 113, 113)
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			// Every control must already exist here, since Populate fills the scroller and the
			// list.
			Setlayout();
            Populate();
        }

        public void Populate()
        {
            // Any exception while building options or loading the list is absorbed, leaving the
            // page with whatever was filled before the failure.
            try
            {
                // Keys are listed in the order 1, 4, 2, 3, so scroller index 1 maps to key "4" and
                // index 2 to key "2"; OnCreate relies on this mapping.
                TherapyStatusOptionsList = new List<ScrollingOption>()
                {
                    new ScrollingOption(){Key = "1", Label = Internationalization.Translate(AssessmentsContinue), SubLabel= Internationalization.Translate(AssessmentsContinueInfo), Image = "ManageOutcomesContinue.png"},
                    new ScrollingOption(){Key = "4", Label = Internationalization.Translate(AssessmentsHold), SubLabel= Internationalization.Translate(AssessmentsHoldInfo), Image = "ManageOutcomesHold.png"},
                    new ScrollingOption(){Key = "2", Label = Internationalization.Translate(AssessmentsResume), SubLabel= Internationalization.Translate(AssessmentsResumeInfo), Image = "ManageOutcomesResume.png"},
                    new ScrollingOption(){Key = "3", Label = Internationalization.Translate(AssessmentsDiscontinue), SubLabel= Internationalization.Translate(AssessmentsDiscontinueInfo), Image = "ManageOutcomesDiscontinue.png"}
                };
                // Screen width is passed so the scroller can size its visible area to the device.
                TherapyStatusOption.SetPickerOptions(TherapyStatusOptionsList, ThemeColor, App.ScreenSize.Width);

                LoadList();
            }
            catch
            {

            }
        }

        public void LoadList()
		{
			// Shows the refresh indicator while rows are rebuilt; EndRefresh below hides it again.
			MyAssessments.IsRefreshing = true;

			List<CellItem> Items = new List<CellItem>();

			CellItem item = null;      

            // Each session assessment becomes one CellItem whose property names match the bindings
            // in AssessmentCell.
            foreach (Assessment Assessment in App.SessionState.Assessments)
            {       
                item = new CellItem ();
                // The id is stored as a string for display binding, and OnItemSelected converts it
                // back with Convert.ToInt32.
                item.EntityId = Assessment.AssessmentID.ToString();
                item.Description = Assessment.PatientDisplayName;
                item.CreatedOn = Assessment.CreatedOn.ToString(Internationalization.Translate("CreatedOnDateFormat"));
                // Joins two names with " - ", so a status "A" and a location "B" show as "A - B"
                // on the second row line.
                item.Value = Assessment.TherapyStatusName + " - " + Assessment.WoundLocationName;
                // TherapyStatus goes to EntityType, which AssessmentCell binds through
                // CellImageConverter to choose the row icon.
                item.EntityType = Assessment.TherapyStatus;
                // The raw DateTime is kept alongside the formatted text because sorting on the
                // formatted string would follow its characters rather than the actual time.
                item.CreatedOnDateTime = Assessment.CreatedOn;
                Items.Add(item);
            }

            // Newest first: an item created on the 10th comes before one created on the 3rd.
            var sortedItems = Items.OrderByDescending(i => i.CreatedOnDateTime);

            if (Device.OS == TargetPlatform.Android)
            {
                // Row separators are hidden only on Android; other platforms keep the default.
                MyAssessments.SeparatorVisibility = SeparatorVisibility.None;
            }
            MyAssessments.ItemsSource = sortedItems;

            MyAssessments.EndRefresh();

            if (OpenEntityIdAfter > 0) 
            {
                CellItem item2 = sortedItems.Where(x => x.EntityId == OpenEntityIdAfter.ToString()) as CellItem;

                if (item2 == null) {
                    OpenEntityIdAfter = 0;
                }
            }
		}


		public override void SetTabletLayout() 
		{
			// Tablets keep only the base layout; this page adds nothing for them.
			base.SetTabletLayout();
		}

		public override void SetPhoneLayout() 
		{
			base.SetPhoneLayout ();

            // Two grids of paired buttons: Continue and Hold on top, Resume and Discontinue below;
            // the outer margins of 10 pad only the left cell's left edge and the right cell's
            // right edge.
            HomePairButtonsGrid TopButtonsLayout = new HomePairButtonsGrid();
			TopButtonsLayout.Children.Add(new ContentFrame(new List<View> { ContinueButton }) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(10, 0, 0, 0) });
			// The extra arguments 1, 0 place the button in column 1, row 0, beside the first one.
			TopButtonsLayout.Children.Add(new ContentFrame(new List<View> { HoldButton }) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 10, 0) }, 1, 0);

			HomePairButtonsGrid BottomButtonsLayout = new HomePairButtonsGrid();
			BottomButtonsLayout.Children.Add(new ContentFrame(new List<View> { ResumeButton }) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(10, 0, 0, 0) });
			BottomButtonsLayout.Children.Add(new ContentFrame(new List<View> { DiscontinueButton }) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 0, 10, 0) }, 1, 0);

            StackLayout layout = null;

            // iOS devices and Android phones get the scroller layout; any other combination, such
            // as an Android tablet, gets the button grids.
            if (Device.RuntimePlatform == Device.iOS || (Device.RuntimePlatform == Device.Android && Device.Idiom == TargetIdiom.Phone)) {
                layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
					{
                        TherapyHeader,
						TherapyStatusOption,
						MyAssessmentsHeader,
						new ContentFrame(new List<View> {MyAssessments}),
						new ContentView {HeightRequest = 30}
					}
                };
            } else {
                layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {   
                        new ContentView {HeightRequest = 10},
                        TopButtonsLayout,
                        BottomButtonsLayout,
                        MyAssessmentsHeader,
                        new ContentFrame(new List<View> {MyAssessments}),
                        new ContentView {HeightRequest = 30}
                    }
                };
            }

			Content = layout;
		}

		void OnRefresh(object sender, EventArgs e)
		{
			// LoadList rebuilds the rows from the session state and ends the refresh itself.
			LoadList();
			MyAssessments.EndRefresh();
		}

		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection on the next line fires ItemSelected again with a null item;
			// this return stops that second call from navigating.
			if (e.SelectedItem == null)
			{
				return;
			}

			((CustomListView)sender).SelectedItem = null; // de-select the row

            // Opens the overview for the tapped row, using the id stored as text in LoadList.
            Navigation.PushAsync(new AssessmentOverviewPage(Convert.ToInt32(((CellItem)e.SelectedItem).EntityId)));
		}

		void OnContinue(object sender, EventArgs e)
		{
            // Each of the four handlers opens CreateAssessmentPage with the same key its option
            // uses in TherapyStatusOptionsList, followed by 0 and false.
            Navigation.PushAsync(new CreateAssessmentPage("1", 0, false));
		}

		void OnHold(object sender, EventArgs e)
		{
            Navigation.PushAsync(new CreateAssessmentPage("4", 0, false));
		}

		void OnResume(object sender, EventArgs e)
		{
            Navigation.PushAsync(new CreateAssessmentPage("2", 0, false));
		}

		void OnDiscontinue(object sender, EventArgs e)
		{
            Navigation.PushAsync(new CreateAssessmentPage("3", 0, false));
		}

		async public void OnCreate(object sender, EventArgs e)
		{
			try 
			{
				// Looks up the selected index in TherapyStatusOptionsList; an index outside the
				// list throws, and the catch below absorbs it without navigating.
				var choice = TherapyStatusOptionsList[TherapyStatusOption.GetSelectionIndex()].Key.Trim();

				// Compares the trimmed key with the four keys from Populate; a key matching none
				// of them does nothing.
				if (choice == "1")
				{
					OnContinue(null, null);
				}
				else if (choice == "4")
				{
					OnHold(null, null);
				}
				else if (choice == "2")
				{
					OnResume(null, null);
				}
				else if (choice == "3")
				{
					OnDiscontinue(null, null);
				}
            }
			catch
			{
				
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

            // While the app is timed out, the theme, list reload and rating prompt are all
            // skipped.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme(App.MasterPage.Detail as NavigationPage, IonColors.BarColor, ThemeColor);

                // Cleared before reloading, so an id given to the constructor only counts until
                // the page first appears.
                OpenEntityIdAfter = 0;
                LoadList();
                DisplayRating();
            }

			if (Device.RuntimePlatform == Device.iOS) 
			{
				// Runs on iOS on every appearance, whether or not the app has timed out.
				App.CleanUpSessionMediaAndChatMessages ();
			}
		}

		void DisplayRating()
		{
			// Only a stored rating count of 16 or more opens the rating page; the count is set to
			// 0 first so the page opens once per threshold crossing.
			if (AppSettings.Rating > 15)
			{
				AppSettings.Rating = 0;
                Navigation.PushAsync(new RatingPage{modalType = ModalType.Rating});
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		public override void RegisterEvents()
		{
			// Every handler added here is removed in UnRegisterEvents; the two methods must stay
			// mirrored, or repeated registration would attach a handler more than once.
			base.RegisterEvents();

            if (TherapyStatusOption != null)
            {
                TherapyStatusOption.RegisterEvents();
                // Tapping a scroller option starts creation for that status through OnCreate.
                TherapyStatusOption.OnIndexSelectedTapped += OnCreate;
            }

            if (MyAssessments != null)
			{
				MyAssessments.Refreshing += OnRefresh;
				MyAssessments.ItemSelected += OnItemSelected;
			}

			if (ContinueButton != null)
			{
				ContinueButton.RegisterEvents ();
				ContinueButton.CustomButtonClicked += OnContinue;
			}

			if (HoldButton != null)
			{
				HoldButton.RegisterEvents ();
				HoldButton.CustomButtonClicked += OnHold;
			}

			if (ResumeButton != null)
			{
				ResumeButton.RegisterEvents ();
				ResumeButton.CustomButtonClicked += OnResume;
			}

			if (DiscontinueButton != null)
			{
				DiscontinueButton.RegisterEvents ();
				DiscontinueButton.CustomButtonClicked += OnDiscontinue;
			}
		}

		public override void UnRegisterEvents()
		{
			// Detaches exactly the handlers RegisterEvents attached, with the same null checks.
			base.UnRegisterEvents();

            if (TherapyStatusOption != null)
            {
                TherapyStatusOption.UnRegisterEvents();
                TherapyStatusOption.OnIndexSelectedTapped -= OnCreate;
            }

            if (MyAssessments != null)
			{
				MyAssessments.Refreshing -= OnRefresh;
				MyAssessments.ItemSelected -= OnItemSelected;
			}				

			if (ContinueButton != null)
			{
				ContinueButton.UnRegisterEvents ();
				ContinueButton.CustomButtonClicked -= OnContinue;
			}

			if (HoldButton != null)
			{
				HoldButton.UnRegisterEvents ();
				HoldButton.CustomButtonClicked -= OnHold;
			}

			if (ResumeButton != null)
			{
				ResumeButton.UnRegisterEvents ();
				ResumeButton.CustomButtonClicked -= OnResume;
			}

			if (DiscontinueButton != null)
			{
				DiscontinueButton.UnRegisterEvents ();
				DiscontinueButton.CustomButtonClicked -= OnDiscontinue;
			}
		}

		/// <summary>
		/// Row view for one CellItem: icon from EntityType, three text lines, a hidden id label, an
		/// arrow accessory and a create-new context action.
		/// </summary>
		public class AssessmentCell : ListCell
		{
			public AssessmentCell() : base(CellImageTypeStyle.SmallWithoutLocking, CellTypeViewStyle.DetailsView)
			{
				// iOS binds the icon on the plain Image, while Android binds it on the
				// FFImageLoading CachedImage; both use the same converter.
				if (Device.OS == TargetPlatform.iOS)
				{
					image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true), null));
				}
				else if (Device.OS == TargetPlatform.Android)
				{
					image.cimage.SetBinding(CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true), null));
				}					
				// Shows the icon and accessory views and hides their alternate "Off" counterparts.
				image.IsVisible = true;
				imageOff.IsVisible = false;

				label1.SetBinding (Label.TextProperty, new Binding ("Description"));
				label2.SetBinding(Label.TextProperty, new Binding("Value"));
				label3.SetBinding(Label.TextProperty, new Binding("CreatedOn"));
				labelEntityId.SetBinding(Label.TextProperty, new Binding("EntityId"));
				// The id is bound so the row carries it but is never shown.
				labelEntityId.IsVisible = false;

				accesory.Source = "AccesoryCellArrowOnManageOutcomes.png";
				accesory.IsVisible = true;
				accesoryOff.IsVisible = false;

                var createnew = new Xamarin.Forms.MenuItem { Text = Internationalization.Translate (AssessmentsCreateNew) };
                // The row's EntityId becomes the menu item's CommandParameter, which OnNew reads.
                createnew.SetBinding(Xamarin.Forms.MenuItem.CommandParameterProperty, new Binding("EntityId"));
                createnew.Clicked += OnNew;
                ContextActions.Add(createnew);
            }

            void OnNew(object sender, EventArgs e)
            {
                Xamarin.Forms.MenuItem mi = (Xamarin.Forms.MenuItem)sender;

                // Navigates through the master page's detail navigation, converting the bound id
                // text back to an int.
                App.MasterPage.Detail.Navigation.PushAsync(new AssessmentsNewPage (Convert.ToInt32 (mi.CommandParameter)));

            }

		}

		/// <summary>
		/// Row model built by LoadList; its property names are the binding paths used by
		/// AssessmentCell.
		/// </summary>
		class CellItem
		{
            public string EntityType { get; set; }

            public string Description { get; set; }

			public string Value{ get; set; }

            public string CreatedOn { get; set;}

			public string EntityId { get; set; }

            public DateTime CreatedOnDateTime { get; set; }

            /// <summary>
            /// Returns Description, so anything that shows the item as text shows the patient name.
            /// </summary>
            public override string ToString()
			{
				return Description;
			}

		}

	}

}
