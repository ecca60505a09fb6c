/*
 * Lists the session's distributors that serve one facility type and match a yes-or-no answer, and
 * opens QUATALIXDistributorDetailPage for the tapped one. The constructor stores the filter values
 * and builds the header and a list view whose rows are drawn by DistributorCell. It then lays the
 * page out and fills the list through Populate. Selecting a row clears the selection and pushes
 * the detail page with the ZIP code and city this page was given. The selection handler is
 * attached in RegisterEvents and removed in UnRegisterEvents.
 */
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Utilities.AppSettings;
using System.Collections.Generic;
using beldeLin.Controls.iOnHealingDataEntities;
using System.Linq;
using beldeLin.Languages;

namespace belroRel {
	public class QUATALIXDistributorsPage : iOnHEALINGBasePage {
		const string QUATALIXDistributorsTitle = "QUATALIXDistributorsTitle";
		const string QUATALIXDistributorsBackTitle = "QUATALIXDistributorsBackTitle";
		const string QUATALIXDistributorsHeader = "QUATALIXDistributorsHeader";
		const string QUATALIXDistributorsDistributorsHeader = "QUATALIXDistributorsDistributorsHeader";

		InfoHeader Header;
		Header DistributorsHeader;
		CustomListView DistributorsListView;

		string FacType;
		string IsQUATALIX;
		string ZIPCode;
		string City;

		/// <summary>
		/// factype and isawd are only used as filters in Populate, while zipcode and city are only
		/// passed on to the detail page.
		/// </summary>
		public QUATALIXDistributorsPage(string factype, string zipcode, string city, string isawd) {
			FacType = factype;
			// The answer is stored as given, and Populate only accepts the exact strings "1" and
			// "0".
			IsQUATALIX = isawd;
			ZIPCode = zipcode;
			City = city;

			ThemeColor = beldeLin.Styles.IonColors.DefaultThemeBackgroundColor;

			Title = Internationalization.Translate(QUATALIXDistributorsTitle);
			NavigationPage.SetBackButtonTitle(this, 
			                                  Internationalization.Translate(QUATALIXDistributorsBackTitle));
			Header = new InfoHeader(QUATALIXDistributorsHeader, "InformationHelp.png")
			{
				BackgroundColor = ThemeColor
			};
			DistributorsHeader = new Header(QUATALIXDistributorsDistributorsHeader, true);
			DistributorsListView = new CustomListView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				ThemeColor = ThemeColor,
				HasUnevenRows = true
			};
			// Each Distributor in ItemsSource becomes one DistributorCell row, and HasUnevenRows
			// lets rows take different heights.
			DistributorsListView.ItemTemplate = new DataTemplate(typeof(DistributorCell));

			Setlayout();
			Populate();

		}

		/// <summary>
		/// A distributor is listed only if its flag for FacType equals 1 and its flag for the IsQUATALIX
		/// answer equals 1. FacType must exactly match one of the nine names, with the same case.
		/// IsQUATALIX must be "1" or "0". Any other value gives an empty list. For example, FacType
		/// "SNF" with IsQUATALIX "0" lists the distributors with DistributorSNF == 1 and QUATALIXQuestionNo
		/// == 1.
		/// </summary>
		public async void Populate() {
			// Matching distributors are sorted by DistributorLevelLabel from highest to lowest,
			// then by DistributorName A to Z within each label. For example, two distributors with
			// the same label appear in alphabetical order below any with a higher label.
			DistributorsListView.ItemsSource = (from x in App.SessionState.Distributors
			                                    where ((FacType == "Hospital" && x.DistributorHospital == 1) ||
											           (FacType == "LTAC" && x.DistributorLTAC == 1) ||
											           (FacType == "Rehab" && x.DistributorRehab == 1) ||
											          (FacType == "ALF" && x.DistributorALF == 1) ||
											          (FacType == "HHA" && x.DistributorHHA == 1) ||
											          (FacType == "OSC" && x.DistributorOSC == 1) ||
											          (FacType == "Physician" && x.DistributorPhysician == 1) ||
											          (FacType == "SNF" && x.DistributorSNF == 1) ||
											          (FacType == "WCC" && x.DistributorWCC == 1))
												  && (
													  ((IsQUATALIX == "1" && x.QUATALIXQuestionYes == 1) ||
													   (IsQUATALIX == "0" && x.QUATALIXQuestionNo == 1))
												  )
												  orderby x.DistributorLevelLabel descending, x.DistributorName
			                               select x).ToList<beldeLin.Controls.iOnHealingDataEntities.Distributor>();
		}

		public override void SetTabletLayout() {
			base.SetTabletLayout();
		}

		public override void SetPhoneLayout() {
			base.SetPhoneLayout();
			var innercontentView = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new ContentView { HeightRequest = 10 },
					new Grid {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						MinimumHeightRequest = 550,
						Padding = 0,
						Margin = 0,
						ColumnSpacing = 0,
						BackgroundColor = Color.Transparent,
						ColumnDefinitions = new ColumnDefinitionCollection {
								new ColumnDefinition()
							},
						Children = {								
							new ContentFrame(
								new List<View> { Header }
							) { SetBackgroundColor = ThemeColor }
						}
					},
					DistributorsHeader,
					new ContentFrame(new List<View> { DistributorsListView }),
					new ContentView { HeightRequest = 30 }
				}
			};
			Content = innercontentView;
		}

		private void OnDistributorSelected(object sender, SelectedItemChangedEventArgs e) {
			// Clearing SelectedItem below raises ItemSelected again with a null item, and this
			// return stops that second call from navigating.
			if(e.SelectedItem == null) {
				return;
			}
			((CustomListView)sender).SelectedItem = null;
			var item = (Distributor)e.SelectedItem;
			// The detail page receives the tapped distributor with the ZIP code and city that this
			// page received.
			Navigation.PushAsync(new QUATALIXDistributorDetailPage(item, ZIPCode, City), true);
		}

		protected override void OnAppearing() {
			base.OnAppearing();

			// The bar colours are applied only when the session has not timed out, and the cast
			// requires Detail to be a NavigationPage.
			if(!AppSettings.TimedOut) {
				SetColorTheme((NavigationPage)App.MasterPage.Detail,
							  beldeLin.Styles.IonColors.BarColor,
							  ThemeColor);
			}
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();
		}

		public override void RegisterEvents() {
			base.RegisterEvents();
			if(DistributorsListView != null) {
				// Without this subscription, taps on rows would not open any page.
				DistributorsListView.ItemSelected += OnDistributorSelected;
			}
		}

		public override void UnRegisterEvents() {
			base.UnRegisterEvents();
			if (DistributorsListView != null)
            {
				// This removes the handler added in RegisterEvents, so repeated register and
				// unregister cycles do not stack handlers.
				DistributorsListView.ItemSelected -= OnDistributorSelected;
			}
		}
	}
}
