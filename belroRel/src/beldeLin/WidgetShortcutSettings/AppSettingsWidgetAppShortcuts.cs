/*
 * Holds only string constants, grouped into nested static classes by role: display labels, lookup
 * keys and several identifier sets. Nothing here runs logic, so the strings themselves are the
 * contract. Identical values recur across classes, so changing one may mean changing its twins as
 * well.
 */
namespace beldeLin.WidgetShortcutSettings
{
	public static class AppSettingsWidgetAppShortcuts
	{
		/// <summary>
		/// The two trios follow one pattern: a shared-settings group name, a scheme-only URL ending
		/// in "://", and a widget identifier. The second trio differs from the first in one segment
		/// and in the scheme word. As const values, their text is copied into any assembly that
		/// uses them, so those users need rebuilding after a change.
		/// </summary>
		public const string iOnHealingSharedSettings = "group.com.solvalia.ontrack.mobile.provider.ios";
		public const string iOnHealingAppURL = "iOnHEALING://";
		public const string iOnHealingTodayWidget = "com.solvalia.ontrack.mobile.provider.ios.today";

		public const string iOnSupportSharedSettings = "group.com.solvalia.ontrack.mobile.tsv.ios";
		public const string iOnSupportAppURL = "iOnSUPPORT://";
		public const string iOnSupportTodayWidget = "com.solvalia.ontrack.mobile.tsv.ios.today";

		/// <summary>
		/// Fields here and in SharedKeys are static but neither const nor readonly. Any code can
		/// reassign them at runtime, and they cannot serve as switch case labels.
		/// </summary>
		public static class WidgetText
		{
			/// <summary>
			/// These are display labels. Each embeds a newline escape so it renders over two lines,
			/// and the first carries a literal ampersand.
			/// </summary>
			public static string ConnectConsult = "Connect &\nConsult";
			public static string Orders = "Place\nOrders";
			public static string Assessments = "Manage\nOutcomes";
			public static string QuickTracks = "Quick\nTrack";
			public static string Products = "Product\nPortfolio";
			public static string Videos = "Video\nTutorials";
			public static string Navigator = "Product\nNavigator";
			public static string CallCylevan = "Contact\nCylevan";
			public static string Cylevan = "Cylevan\nWebsite";
			public static string CylevanPlus = "Cylevan\nPLUS";

			/// <summary>
			/// Each value spells its own field name. Renaming a field does not change its value, so
			/// the two can drift apart.
			/// </summary>
			public static string ConnectConsultWidgetText = "ConnectConsultWidgetText";
			public static string OrdersWidgetText = "OrdersWidgetText";
			public static string AssessmentsWidgetText = "AssessmentsWidgetText";
			public static string QuickTracksWidgetText = "QuickTracksWidgetText";
			public static string ProductsWidgetText = "ProductsWidgetText";
			public static string VideosWidgetText = "VideosWidgetText";
			public static string NavigatorWidgetText = "NavigatorWidgetText";
			public static string CallCylevanWidgetText = "CallCylevanWidgetText";
			public static string CylevanWidgetText = "CylevanWidgetText";
			public static string CylevanPlusWidgetText = "CylevanPlusWidgetText";

			/// <summary>
			/// Despite the URL suffix on the field names, these two values are plain names, not a
			/// phone number or a web address.
			/// </summary>
			public static string CallCylevanWidgetURL = "CustomerSupportPhoneNumber";
			public static string CylevanWidgetURL = "WWWCylevan";
		}

		/// <summary>
		/// Keys are lowercase and end in "key", except the device ID entry, which has no suffix.
		/// </summary>
		public static class SharedKeys
		{
			public static string MobileDeviceID = "mobiledeviceid";

			/// <summary>
			/// Each title key pairs with a content key below it, formed by inserting "title" before
			/// the "key" suffix. All eleven pair up, though the last entries are listed in a
			/// different order.
			/// </summary>
			public static string ConnectConsultTitle = "connectconsulttitlekey";
			public static string OrdersTitle = "orderstitlekey";
			public static string AssessmentsTitle = "assessmentstitlekey";
			public static string QuickTracksTitle = "quicktrackstitlekey";
			public static string ProductsTitle = "productstitlekey";
			public static string VideosTitle = "videostitlekey";
			public static string NavigatorTitle = "navigatortitlekey";
			public static string CallCylevanTitle = "callcylevantitlekey";
			public static string CylevanTitle = "cylevantitlekey";
			public static string CylevanPlusTitle = "cylevanplustitlekey";
			public static string iOnHEALINGTitle = "ionhealingtitlekey";

			public static string ConnectConsult = "connectconsultkey";
			public static string Orders = "orderskey";
			public static string Assessments = "assessmentskey";
			public static string QuickTracks = "quicktrackskey";
			public static string Products = "productskey";
			public static string Videos = "videoskey";
			public static string Navigator = "navigatorkey";
			public static string CallCylevan = "callcylevankey";
			public static string Cylevan = "cylevankey";
			public static string iOnHEALING = "ionhealingkey";
			public static string CylevanPlus = "cylevanpluskey";

			/// <summary>
			/// Only three entries have a URL key, each formed by prefixing "url" to the matching
			/// content key.
			/// </summary>
			public static string URLCallCylevan = "urlcallcylevankey";
			public static string URLCylevan = "urlcylevankey";
			public static string URLiOnHEALING = "urlionhealingkey";
		}

		/// <summary>
		/// These are true constants, so they can be used as switch labels. The six values are plain
		/// lowercase words without the "id" suffix that the parameter and shortcut classes use.
		/// </summary>
		public static class PushNotificationsIdentifiers
		{
			public const string Connect = "connect";
			public const string Consult = "consult";
			public const string Order = "order";
			public const string Assessment = "assessment";
			public const string QuickTrack = "quicktrack";
			public const string PatientProfile = "patientprofile";
		}

		/// <summary>
		/// The first six values recur with identical text in all three shortcut classes below,
		/// except that the first of those lacks QuickTrack. A value alone therefore cannot tell
		/// which class it came from.
		/// </summary>
		public static class TodayParameterIdentifier
		{
			public const string Connect = "connectid";
			public const string Consult = "consultid";
			public const string Order = "orderid";
			public const string Assessment = "assessmentid";
			public const string PatientProfile = "patientprofileid";
			public const string QuickTrack = "quicktrackid";

			/// <summary>
			/// This group is PascalCase, with each value equal to its field name. Default string
			/// equality therefore treats these as different from the lowercase values in the plain
			/// shortcut class.
			/// </summary>
			public const string ConnectConsult = "ConnectConsult";
			public const string Orders = "Orders";
			public const string Assessments = "Assessments";
			public const string QuickTracks = "QuickTracks";
			public const string Products = "Products";
			public const string Videos = "Videos";
			public const string Navigator = "Navigator";
			public const string CallCylevan = "CallCylevan";
			public const string Cylevan = "Cylevan";
			public const string CylevanPlus = "CylevanPlus";
			public const string iOnHEALING = "iOnHEALING";
		}

		public static class iOnHealingShortcutIdentifier
		{
			public const string Connect = "connectid";
			public const string Consult = "consultid";
			public const string Order = "orderid";
			public const string Assessment = "assessmentid";
			public const string PatientProfile = "patientprofileid";

			/// <summary>
			/// The dotted values share the first trio's widget prefix up to its last segment. This
			/// set has ManageOutcomes but no QuickTracks.
			/// </summary>
			public const string CustomerSupport = "com.solvalia.ontrack.mobile.provider.ios.customersupport";
			public const string ProductNavigator = "com.solvalia.ontrack.mobile.provider.ios.productnavigator";
			public const string ManageOutcomes = "com.solvalia.ontrack.mobile.provider.ios.manageoutcomes";
			public const string PlaceOrders = "com.solvalia.ontrack.mobile.provider.ios.placeorders";
			public const string ConnectConsult = "com.solvalia.ontrack.mobile.provider.ios.connectconsult";
			public const string Products = "Products";
			public const string Videos = "Videos";
			public const string Cylevan = "Cylevan";
			public const string CylevanPlus = "CylevanPlus";
			public const string iOnHEALING = "iOnHEALING";
		}

		/// <summary>
		/// Every value is lowercase with no dots. This is the only identifier class with Share, and
		/// it holds both ManageOutcomes and QuickTracks.
		/// </summary>
		public static class iOnShortcutIdentifier
		{
			public const string Connect = "connectid";
			public const string Consult = "consultid";
			public const string Order = "orderid";
			public const string Assessment = "assessmentid";
			public const string PatientProfile = "patientprofileid";
			public const string QuickTrack = "quicktrackid";

			public const string CustomerSupport = "customersupport";
			public const string ProductNavigator = "productnavigator";
			public const string Share = "share";
			public const string ManageOutcomes = "manageoutcomes";
			public const string QuickTracks = "quicktracks";
			public const string PlaceOrders = "placeorders";
			public const string ConnectConsult = "connectconsult";
			public const string Products = "products";
			public const string Videos = "videos";
			public const string Cylevan = "cylevan";
			public const string CylevanPlus = "cylevanplus";
			public const string iOnHEALING = "ionhealing";
		}

		public static class iOnSupportShortcutIdentifier
		{
			public const string Connect = "connectid";
			public const string Consult = "consultid";
			public const string Order = "orderid";
			public const string Assessment = "assessmentid";
			public const string QuickTrack = "quicktrackid";
			public const string PatientProfile = "patientprofileid";

			/// <summary>
			/// The dotted values use the second trio's widget prefix. This set has QuickTracks
			/// instead of ManageOutcomes.
			/// </summary>
			public const string CustomerSupport = "com.solvalia.ontrack.mobile.tsv.ios.customersupport";
			public const string ProductNavigator = "com.solvalia.ontrack.mobile.tsv.ios.productnavigator";
			public const string QuickTracks = "com.solvalia.ontrack.mobile.tsv.ios.quicktracks";
			public const string PlaceOrders = "com.solvalia.ontrack.mobile.tsv.ios.placeorders";
			public const string ConnectConsult = "com.solvalia.ontrack.mobile.tsv.ios.connectconsult";
			/// <summary>
			/// These five plain values match the PascalCase ones in TodayParameterIdentifier and
			/// the first shortcut class, so a lookup by this text cannot tell them apart.
			/// </summary>
			public const string Products = "Products";
			public const string Videos = "Videos";
			public const string Cylevan = "Cylevan";
			public const string CylevanPlus = "CylevanPlus";
			public const string iOnHEALING = "iOnHEALING";
		}
	}
}
