/*
 * Shows one distributor's name, address, phone, help-desk hours and website, with a button that
 * opens QUATALIXDistributorContactPage. The constructor builds every view, lays the page out and
 * then fills the fields from the Distributor it was given. RegisterEvents hooks the button, the
 * phone field and the web field, and UnRegisterEvents removes those same handlers. A tap on the
 * web field opens the site in WebViewerPage. The ZIP code and city received from the list page are
 * passed unchanged to the contact page.
 */
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Utilities.AppSettings;
using System.Collections.Generic;
using beldeLin.Controls.iOnHealingDataEntities;
using System.Linq;
using beldeLin.Languages;

namespace belroRel {
	public class QUATALIXDistributorDetailPage : iOnHEALINGBasePage {
		const string QUATALIXDistributorDetailTtitle = "QUATALIXDistributorDetailTtitle";
		const string QUATALIXDistributorDetailBackTitle = "QUATALIXDistributorDetailBackTitle";
		const string QUATALIXDistributorDetailHeader = "QUATALIXDistributorDetailHeader";
		const string QUATALIXDistributorDetailVendorHeader = "QUATALIXDistributorDetailVendorHeader";
		const string QUATALIXDistributorDetailVendorName = "QUATALIXDistributorDetailVendorName";
		const string QUATALIXDistributorDetailVendorAddress1 = "QUATALIXDistributorDetailVendorAddress1";
		const string QUATALIXDistributorDetailVendorAddress2 = "QUATALIXDistributorDetailVendorAddress2";
		const string QUATALIXDistributorDetailVendorHours = "QUATALIXDistributorDetailVendorHours";
		const string QUATALIXDistributorDetailContactHeader = "QUATALIXDistributorDetailContactHeader";
		const string QUATALIXDistributorDetailPhone = "QUATALIXDistributorDetailPhone";
		const string QUATALIXDistributorDetailWeb = "QUATALIXDistributorDetailWeb";
		const string QUATALIXDistributorDetailContactCylevan = "QUATALIXDistributorDetailContactCylevan";

		InfoHeader Header;
		Header VendorHeader;
		FieldView VendorName;
		FieldView VendorAddress1;
		FieldView VendorAddress2;
		Header ContactHeader;
		FieldView Phone;
		FieldView VendorHours;
		FieldView Web;

		Button ContactCylevan;
		
		ContentView iPhoneXFooter;

		Distributor distributor;
		string ZIPCode;
		string City;
		string WebTitle;

		bool Populating;

		/// <summary>
		/// The ZIP code and city are not shown here. They are only kept so they can be passed on to
		/// QUATALIXDistributorContactPage.
		/// </summary>
		public QUATALIXDistributorDetailPage(Distributor _distributor, string zipcode, string city) {
			// Populate reads this distributor and the contact page receives it, so it must be set
			// before the views are filled.
			distributor = _distributor;
			ZIPCode = zipcode;
			City = city;

			// ThemeColor is set first because the header, the name, phone and web text colours and
			// the button background below all read it.
			ThemeColor = beldeLin.Styles.IonColors.DefaultThemeBackgroundColor;                                          

			Title = Internationalization.Translate(QUATALIXDistributorDetailTtitle);
			NavigationPage.SetBackButtonTitle(this,
											  Internationalization.Translate(QUATALIXDistributorDetailBackTitle));
			Header = new InfoHeader(QUATALIXDistributorDetailHeader, "InformationHelp.png")
			{
				BackgroundColor = ThemeColor
			};

			VendorHeader = new Header(QUATALIXDistributorDetailVendorHeader, true);
			// The first field in each frame, VendorName here and Phone in the contact frame, hides
			// its top separator; the fields after it keep theirs.
			VendorName = new FieldView(QUATALIXDistributorDetailVendorName, false)
			{ HiddenTopSeparator = true, SetTextColor = ThemeColor };
			VendorAddress1 = new FieldView(QUATALIXDistributorDetailVendorAddress1, false)
			{ HiddenTopSeparator = false };
			VendorAddress2 = new FieldView(QUATALIXDistributorDetailVendorAddress2, false)
			{ HiddenTopSeparator = false };

			ContactHeader = new Header(QUATALIXDistributorDetailContactHeader, true);
			// The phone number is formatted and linked using the country and language in
			// AppSettings at the time the page is built.
			Phone = new FieldView(QUATALIXDistributorDetailPhone)
			{
				HiddenTopSeparator = true,
				SetTextColor = ThemeColor,
				linkType = FieldView.LinkType.PhoneLabel,
				formatType = FieldView.FormatType.Phone,
				InLocalization = new Localization{
					Country = AppSettings.Country,
					Language = AppSettings.Language
				}
			};
			VendorHours = new FieldView(QUATALIXDistributorDetailVendorHours, false)
				{ HiddenTopSeparator = false };
			// With the WebLabel link type, a tap raises OnLinkClicked, which RegisterEvents routes
			// to OnDistributorLink.
			Web = new FieldView(QUATALIXDistributorDetailWeb, true)
			{
				SetTextColor = ThemeColor,
				linkType = FieldView.LinkType.WebLabel
			};

			// The button has no Clicked handler until RegisterEvents attaches OnContactCylevan.
			ContactCylevan = new Button
			{
				StyleId = QUATALIXDistributorDetailContactCylevan,
				AutomationId = QUATALIXDistributorDetailContactCylevan,
				Text = Internationalization.Translate(QUATALIXDistributorDetailContactCylevan),
				Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle,
				BackgroundColor = ThemeColor
			};

			// The footer's BindingContext is the contact button and its IsVisible follows the
			// button's IsVisible one way, so hiding the button also hides the footer.
			iPhoneXFooter = SetiPhoneXFooter();
			iPhoneXFooter.BindingContext = ContactCylevan;
			iPhoneXFooter.SetBinding(VisualElement.IsVisibleProperty, new Binding(VisualElement.IsVisibleProperty.PropertyName, BindingMode.OneWay));

			// All views exist before layout runs because SetPhoneLayout places these fields;
			// Populate then sets their values.
			Setlayout();
			Populate();
		}

		public void Populate() {
			Populating = true;

			VendorName.Value = distributor.DistributorName;
			VendorAddress1.Value = distributor.DistributorHomeOffice;
			VendorAddress2.Value = distributor.DistributorHomeOfficeCityStateZip;
			Phone.Value = distributor.DistributorPhone;
			// The same phone string is both the shown value and the link target used by the
			// PhoneLabel link type.
			Phone.link = distributor.DistributorPhone;
			VendorHours.Value = distributor.DistributorHelpDeskHours;
			// The web field shows the site title while its link holds the address; the title is
			// also kept in WebTitle for the viewer page's heading.
			Web.Value = distributor.DistributorWebsiteTitle;
			Web.link = distributor.DistributorWeb;
			WebTitle = distributor.DistributorWebsiteTitle;

			List<LookupItem> license_types = new List<LookupItem>();
			List<LookupItem> company_types = new List<LookupItem>();
			// The lookup lists are filled only when session lookups exist; otherwise both stay
			// empty. Types are matched upper-cased, so "license_type" also matches, and items are
			// sorted by LookupSort.
			if(App.SessionState.Lookups.Lookup.Count > 0) {
				license_types = (from i in App.SessionState.Lookups.Lookup
								 where i.LookupType.ToUpper() == "LICENSE_TYPE"
								 orderby i.LookupSort
								 select i).ToList<LookupItem>();

				company_types = (from i in App.SessionState.Lookups.Lookup
								 where i.LookupType.ToUpper() == "COMPANY_TYPE"
								 orderby i.LookupSort
								 select i).ToList<LookupItem>();
			}
		}

		public override void SetTabletLayout() {
			base.SetTabletLayout();
		}

		public override void SetPhoneLayout() {
			base.SetPhoneLayout();
			// The scrolling part holds a 10-high top spacer, the themed info header, the vendor
			// frame, the contact frame and a 30-high bottom spacer.
			var innercontentView = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new ContentView { HeightRequest = 10 },
					new ContentVerticalStartLayout(
						new List<View> {						                            					
							new ContentFrame(
								new List<View> { Header }
							) { SetBackgroundColor = ThemeColor },							
							VendorHeader,
							new ContentFrame(
								new List<View> { VendorName, VendorAddress1, VendorAddress2 }
							),
							ContactHeader,
							new ContentFrame(
								new List<View> { Phone, VendorHours, Web }
							)
						}
					),					
					new ContentView { HeightRequest = 30 }
				}
			};

			// scrollView is assigned here so only the info and field frames scroll.
			scrollView = new CustomScrollView { Content = innercontentView };

			// The button and footer sit outside the scroll view, and the expanding empty
			// ContentView above them pushes them to the bottom of the page.
			var containerContentView = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					scrollView,
					new ContentView { VerticalOptions = LayoutOptions.FillAndExpand },
					ContactCylevan,
					iPhoneXFooter
				}
			};

			Content = containerContentView;
		}

		protected override void OnAppearing() {
			base.OnAppearing();

			// The bar colours are applied only when the session has not timed out. The cast
			// requires the master page's Detail to be a NavigationPage, otherwise it throws.
			if(!AppSettings.TimedOut) {
				SetColorTheme((NavigationPage)App.MasterPage.Detail,
							  beldeLin.Styles.IonColors.BarColor,
							  ThemeColor);
			}
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();
		}

		/// <summary>
		/// The contact page gets the same distributor together with the ZIP code and city from the
		/// list page.
		/// </summary>
		public async void OnContactCylevan(object sender, System.EventArgs e) {
			Navigation.PushAsync(new QUATALIXDistributorContactPage(distributor, ZIPCode, City), true);
		}

		public void OnDistributorLink(object sender, System.EventArgs e) {
			try {
				// Only taps from the web field are handled; any other sender does nothing.
				if(sender == Web) {
					var url = Web.link.StartsWith("http") ? Web.link : "http://" + Web.link;
					Navigation.PushAsync(new WebViewerPage(new WebPageItem(WebTitle, url, ThemeColor)), true);
				}
			} catch { }
		}

		/// <summary>
		/// Each subscription made here is removed in UnRegisterEvents, and the null checks skip
		/// views that were never created.
		/// </summary>
		public override void RegisterEvents() {
			base.RegisterEvents();
			if(ContactCylevan != null) {
				ContactCylevan.Clicked += OnContactCylevan;
			}
			if(Phone != null) {
				Phone.RegisterEvents();
			}
			if(Web != null) {
				Web.RegisterEvents();
				Web.OnLinkClicked += OnDistributorLink;
			}
		}
		/// <summary>
		/// This mirrors RegisterEvents handler for handler, so one register and one unregister
		/// leave no handler attached.
		/// </summary>
		public override void UnRegisterEvents() {
			base.UnRegisterEvents();
			if(ContactCylevan != null) {
				ContactCylevan.Clicked -= OnContactCylevan;
			}
			if(Phone != null) {
				Phone.UnRegisterEvents();
			}
			if(Web != null) {
				Web.UnRegisterEvents();
				Web.OnLinkClicked -= OnDistributorLink;
			}
		}
	}
}
