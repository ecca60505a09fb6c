using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;

namespace beldeLin.Utilities.AppSettings
{
    /// <summary>
    /// Application settings wrapper
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Has the application ever been registered, the mobile device id assigned
        /// </summary>
        public const string Previous_AlreadyRegistered = "AlreadyRegistered";
        /// <summary>
        /// Mobile device id registered with Four D in Mobile Device table
        /// </summary>
        public const string Previous_MobileDeviceID = "MobileDeviceID";
        /// <summary>
        /// Mobile device id for provider app
        /// </summary>
        public const string Previous_ProviderMobileDeviceID = "ProviderMobileDeviceID";
        /// <summary>
        /// TSV Mobile device id
        /// </summary>
        public const string Previous_TSVMobileDeviceID = "TSVMobileDeviceID";
        /// <summary>
        /// Mobile device's push token, assigned by device manufacturer
        /// </summary>
        public const string Previous_DeviceToken = "DeviceToken";
        /// <summary>
        /// Previously assigned app id used to track app and device details with Four D
        /// </summary>
        public const string Previous_AppID = "AppID";
        /// <summary>
        /// Deevice type used to send push to Microsoft based on device type
        /// </summary>
        public const string Previous_DeviceType = "DeviceType";
        /// <summary>
        /// The name of the facility
        /// </summary>
        public const string Previous_FacilityName = "FacilityName";
        /// <summary>
        /// The ZIP code of the facility
        /// </summary>
        public const string Previous_FacilityZIP = "FacilityZIP";
        /// <summary>
        /// The logged in userId
        /// </summary>
        public const string Previous_UserID = "UserID";

        #region Keys and defaults
        /// <summary>
        /// Each key string is the name the value is stored under on the device; renaming one
        /// orphans the value already saved and the getter falls back to its default.
        /// </summary>
        private const string appIdKey = "appid_key";
        private static readonly string appIdDefault = string.Empty;

        private const string phoneIdKey = "phoneId_key";
        private static readonly string phoneIdDefault = string.Empty;

        private const string phoneModelKey = "phoneModel_key";
        private static readonly string phoneModelDefault = string.Empty;

        private const string phoneExtModelKey = "phoneExtModel_key";
        private static readonly string phoneExtModelDefault = string.Empty;

        private const string osVersionKey = "osVersion_key";
        private static readonly string osVersionDefault = string.Empty;

        private const string osMajorVersionKey = "osMajorVersion_key";
        /// <summary>
        /// Zero means no major version has been stored yet.
        /// </summary>
        private static readonly int osMajorVersionDefault = 0;

        private const string platformKey = "platform_key";
        private static readonly string platformDefault = string.Empty;

        /// <summary>
        /// The language and country defaults are public so callers can compare against them or
        /// reset to them.
        /// </summary>
        private const string languageKey = "language_key";
        /// <summary>
        /// Default language
        /// </summary>
        public static readonly string languageDefault = "en";

        private const string countryKey = "country_key";
        /// <summary>
        /// Default country
        /// </summary>
        public static readonly string countryDefault = "US";

        //Server variables
        private const string mobileDeviceIdKey = "mobiledeviceid_key";
        /// <summary>
        /// The server-assigned ids default to empty, so an empty result means the device has not
        /// been registered under that id yet.
        /// </summary>
        private static readonly string mobileDeviceIdDefault = string.Empty;

        private const string providerMobileDeviceIDKey = "providermobiledeviceid_key";
        private static readonly string providerMobileDeviceIDDefault = string.Empty;

        private const string pushIdKey = "pushid_key";
        private static readonly string pushIdDefault = string.Empty;

        private const string pushNotificationServiceKey = "pushnotificationservice_key";
        private static readonly string pushNotificationServiceDefault = string.Empty;

        private const string pushNotificationAppIdKey = "pushnotificationappid_key";
        private static readonly string pushNotificationAppIdDefault = string.Empty;

        private const string pushIdRegisteredKey = "pushidregistered_key";
        /// <summary>
        /// Push registration is treated as not done until something sets this flag to true.
        /// </summary>
        private static readonly bool pushIdRegisteredDefault = false;

        private const string signedUpKey = "signedup_key";
        private static readonly bool signedUpDefault = false;

        private const string sectionDescriptionKey = "sectionDescription_key";
        private static readonly bool sectionDescriptionDefault = false;

        /// <summary>
        /// The "just" flags mark a one-time event, so the code that handles the event is expected
        /// to set them back to false afterwards.
        /// </summary>
        private const string justSignedUpKey = "justsignedup_key";
        private static readonly bool justSignedUpDefault = false;

        private const string justResetedPasswordKey = "justresetedpassword_key";
        private static readonly bool justResetedPasswordDefault = false;

        private const string loggedInKey = "loggedin_key";
        private static readonly bool loggedInDefault = false;

        /// <summary>
        /// This default is captured once, when the class is first touched, and is not re-read on
        /// each call. Until a value is stored, LastInteraction returns that same fixed moment
        /// rather than the current time, so the idle time measured from it keeps growing.
        /// </summary>
        private static readonly DateTime lastinteractionDefault = System.DateTime.Now;
        private const string lastInteractionKey = "lastinteraction_key";

        private const string timedOutKey = "timedout_key";
        private static readonly bool timedOutDefault = false;

        private const string justtimedOutKey = "justtimedout_key";
        private static readonly bool justtimedOutDefault = false;

        /// <summary>
        /// Empty means no page name has been stored.
        /// </summary>
        private const string currentViewKey = "currentview_key";
        private static readonly string currentViewDefault = string.Empty;

        /// <summary>
        /// The disclaimer flags start false, so each disclaimer is treated as not accepted until a
        /// value is written.
        /// </summary>
        private const string productSelectionDisclaimerKey = "productselectiondisclaimer_key";
        private static readonly bool productSelectionDisclaimerDefault = false;

        private const string productDisclaimerKey = "productdisclaimer_key";
        private static readonly bool productDisclaimerDefault = false;

        private const string productVideoDisclaimerKey = "productvideodisclaimer_key";
        private static readonly bool productVideoDisclaimerDefault = false;

        private const string ratingKey = "rating_key";
        private static readonly int ratingDefault = 0;

        /// <summary>
        /// These keys share their names with the constants they are stored under, so the stored
        /// name is the exact text of the constant.
        /// </summary>
        private const string FacilityNameKey = "FacilityNameKey";
        private static readonly string FacilityNameDefault = string.Empty;

        private const string FacilityAddress1Key = "FacilityAddress1Key";
        private static readonly string FacilityAddress1Default = string.Empty;

        private const string FacilityAddress2Key = "FacilityAddress2Key";
        private static readonly string FacilityAddress2Default = string.Empty;

        private const string FacilityZipCodeKey = "FacilityZipCodeKey";
        private static readonly string FacilityZipCodeDefault = string.Empty;

        private const string FacilityCityKey = "FacilityCityKey";
        private static readonly string FacilityCityDefault = string.Empty;

        private const string FacilityStateKey = "FacilityStateKey";
        private static readonly string FacilityStateDefault = string.Empty;

        private const string FacilityReadyCareAccountKey = "FacilityReadyCareAccountKey";
        private static readonly string FacilityReadyCareAccountDefault = string.Empty;

        private const string FacilityIsReadyCareKey = "FacilityIsReadyCareKey";
        private static readonly bool FacilityIsReadyCareDefault = false;

        private const string IAmPrescriberKey = "IAmPrescriberKey";
        /// <summary>
        /// False means the user is not treated as the prescriber until this is set.
        /// </summary>
        private static readonly bool IAmPrescriberDefault = false;

        private const string DefaultPhysicianFirstNameKey = "DefaultPhysicianFirstNameKey";
        private static readonly string DefaultPhysicianFirstNameDefault = string.Empty;

        private const string DefaultPhysicianLastNameKey = "DefaultPhysicianLastNameKey";
        private static readonly string DefaultPhysicianLastNameDefault = string.Empty;

        private const string DefaultPhysicianNPIKey = "DefaultPhysicianNPIKey";
        private static readonly string DefaultPhysicianNPIDefault = string.Empty;

        private const string DefaultPhysicianEmailKey = "DefaultPhysicianEmailKey";
        private static readonly string DefaultPhysicianEmailDefault = string.Empty;

        private const string LoggingInKey = "LoggingInKey";
        private static readonly bool LoggingInDefault = false;

        private const string LastLoggedUserIdKey = "LastLoggedUserIdKey";
        private static readonly string LastLoggedUserIdDefault = string.Empty;

        private const string WaitDismissedKey = "WaitDismissedKey";
        /// <summary>
        /// The dismissed flags default to true, so with nothing stored no wait overlay or alert is
        /// considered open.
        /// </summary>
        private static readonly bool WaitDismissedDefault = true;

        private const string OKAlertDismissedKey = "OKAlertDismissedKey";
        private static readonly bool OKAlertDismissedDefault = true;

        private const string SearchAlertDismissedKey = "SearchAlertDismissedKey";
        private static readonly bool SearchAlertDismissedDefault = true;

        private const string OKCancelAlertResponseKey = "OKCancelAlertResponseKey";
        /// <summary>
        /// With nothing stored, the last OK/Cancel response reads as OK, not None.
        /// </summary>
        private static readonly OKCancelAlertResponses OKCancelAlertResponseDefault = OKCancelAlertResponses.OK;

        private const string MediaResponseKey = "MediaResponseKey";
        /// <summary>
        /// With nothing stored, the media choice reads as Cancel, not None.
        /// </summary>
        private static readonly MediaResponses MediaResponseDefault = MediaResponses.Cancel;

        /// <summary>
        /// These two keys have no default field; their getters pass false inline.
        /// </summary>
        private const string haschichenitzaKey = "haschichenitzaKey";

        private const string hasmayansKey = "hasmayansKey";

        private const string hasPushNotificationKey = "hasPushNotificationKey";
        private static readonly bool hasPushNotificationDefault = false;

        private const string pushNotificationTypeKey = "pushNotificationTypeKey";
        private static readonly string pushNotificationTypeDefault = string.Empty;

        private const string pushNotificationTypeIdKey = "pushNotificationTypeIdKey";
        private static readonly string pushNotificationTypeIdDefault = string.Empty;

        private const string localLookupsKey = "localLookupsKey";
        private static readonly string localLookupsDefault = string.Empty;

        private const string AllowDocScanningKey = "AllowDocScanningKey";
        private static readonly bool AllowDocScanningDefault = false;

        private const string allowFingerPrintAuthenticationKey = "allowFingerPrintAuthenticationKey";
        /// <summary>
        /// Fingerprint login is allowed unless it has been turned off explicitly.
        /// </summary>
        private static readonly bool allowFingerPrintAuthenticationDefault = true;

        #endregion

        /// <summary>
        /// This is read on every call, so each property goes straight to the platform settings
        /// store and nothing is cached in this class.
        /// </summary>
        private static ISettings _AppSettings
        {
            get
            {
                // CrossSettings.Current gives the platform's settings implementation for the
                // device the app runs on.
                return CrossSettings.Current;
            }
        }
        /// <summary>
        /// Valid response to an OK/Cancel Alert
        /// </summary>
        public enum OKCancelAlertResponses
        {
            /// <summary>
            /// OK to the OK/Cancel Alert
            /// </summary>
            OK,
            /// <summary>
            /// Cancel to the OK/Cancel Alert
            /// </summary>
            Cancel,
            /// <summary>
            /// None
            /// </summary>
            None,
            CANCEL
        }
        /// <summary>
        /// Valid response to an Positive/Negative Alert
        /// </summary>
        public enum PositiveNegativeAlertResponses
        {
            /// <summary>
            /// OK to the Positive/Negative Alert - Continue
            /// </summary>
            Continue,
            /// <summary>
            /// Send anyways response to the Positive/Negative Alert - Send anyways
            /// </summary>
            SendAnyways,
            /// <summary>
            /// None
            /// </summary>
            None

        }
        /// <summary>
        /// Valid media capture responses - using Camera, using Gallery, canceled
        /// </summary>
        public enum MediaResponses
        {
            /// <summary>
            /// Camera
            /// </summary>
            Camera,
            /// <summary>
            /// Gallery
            /// </summary>
            Gallery,
            /// <summary>
            /// Cancel
            /// </summary>
            Cancel,
            /// <summary>
            /// No response
            /// </summary>
            None
        }

        #region App Setting Properties
        /// <summary>
        /// Allow finger print authentication - login
        /// </summary>
        public static bool AllowFingerPrintAuthentication
        {
            // Every getter returns its default only when the key has never been written; a stored
            // false or empty string is returned as stored.
            get { return _AppSettings.GetValueOrDefault(allowFingerPrintAuthenticationKey, allowFingerPrintAuthenticationDefault); }
            // Every setter writes through at once, so the value survives an app restart.
            set { _AppSettings.AddOrUpdateValue(allowFingerPrintAuthenticationKey, value); }
        }

        /// <summary>
        /// Allow to navigate to the Push notification
        /// </summary>
        public static bool HasPushNotification
        {
            get { return _AppSettings.GetValueOrDefault(hasPushNotificationKey, hasPushNotificationDefault); }
            set { _AppSettings.AddOrUpdateValue(hasPushNotificationKey, value); }
        }
        /// <summary>
        /// Type of push notification
        /// </summary>
        public static string PushNotificationType
        {
            // String getters trim what they read, so values saved with leading or trailing spaces
            // come back without them.
            get { return _AppSettings.GetValueOrDefault(pushNotificationTypeKey, pushNotificationTypeDefault).Trim(); }
            // The setter stores the value untrimmed; a later read trims it, so a write followed by
            // a read does not round-trip exactly.
            set { _AppSettings.AddOrUpdateValue(pushNotificationTypeKey, value); }
        }
        /// <summary>
        /// Id of the push notification
        /// </summary>
        public static string PushNotificationTypeId
        {
            get { return _AppSettings.GetValueOrDefault(pushNotificationTypeIdKey, pushNotificationTypeIdDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(pushNotificationTypeIdKey, value); }
        }
        /// <summary>
        /// Local lookups to be used when offline
        /// </summary>
        public static string LocalLookups
        {
            // Whatever text is stored here is returned whole and trimmed; this class does not
            // parse it.
            get { return _AppSettings.GetValueOrDefault(localLookupsKey, localLookupsDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(localLookupsKey, value); }
        }
        /// <summary>
        /// Allow document scanning
        /// </summary>
        public static bool AllowDocScanning
        {
            get { return _AppSettings.GetValueOrDefault(AllowDocScanningKey, AllowDocScanningDefault); }
            set { _AppSettings.AddOrUpdateValue(AllowDocScanningKey, value); }
        }
        /// <summary>
        /// Application id provided by 4D
        /// </summary>
        public static string AppId
        {
            // The same trimming applies here; an id saved with surrounding spaces comes back
            // without them.
            get { return _AppSettings.GetValueOrDefault(appIdKey, appIdDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(appIdKey, value); }
        }
        /// <summary>
        /// The device's phone id provided by the device
        /// </summary>
        public static string PhoneId
        {
            get { return _AppSettings.GetValueOrDefault(phoneIdKey, phoneIdDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(phoneIdKey, value); }
        }
        /// <summary>
        /// Device's phone model
        /// </summary>
        public static string PhoneModel
        {
            get { return _AppSettings.GetValueOrDefault(phoneModelKey, phoneModelDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(phoneModelKey, value); }
        }
        /// <summary>
        /// Device's ext for phone id for comparison purposes
        /// </summary>
        public static string PhoneExtModel
        {
            get { return _AppSettings.GetValueOrDefault(phoneExtModelKey, phoneExtModelDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(phoneExtModelKey, value); }
        }
        /// <summary>
        /// Device's os version
        /// </summary>
        public static string OsVersion
        {
            get { return _AppSettings.GetValueOrDefault(osVersionKey, osVersionDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(osVersionKey, value); }
        }
        /// <summary>
        /// Device's os major version
        /// </summary>
        public static int OsMajorVersion
        {
            // The int setting returns the stored number as is, with no range check.
            get { return _AppSettings.GetValueOrDefault(osMajorVersionKey, osMajorVersionDefault); }
            set { _AppSettings.AddOrUpdateValue(osMajorVersionKey, value); }
        }
        /// <summary>
        /// Device's platform - iOS or Android
        /// </summary>
        public static string Platform
        {
            get { return _AppSettings.GetValueOrDefault(platformKey, platformDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(platformKey, value); }
        }
        /// <summary>
        /// Most recent language
        /// </summary>
        public static string Language
        {
            // Without a stored value this reads "en", and the country reads "US".
            get { return _AppSettings.GetValueOrDefault(languageKey, languageDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(languageKey, value); }
        }
        /// <summary>
        /// Device's country
        /// </summary>
        public static string Country
        {
            get { return _AppSettings.GetValueOrDefault(countryKey, countryDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(countryKey, value); }
        }
        /// <summary>
        /// Unique id for the device running this app id
        /// </summary>
        public static string MobileDeviceId
        {
            // An empty result means no device id has been stored yet.
            get { return _AppSettings.GetValueOrDefault(mobileDeviceIdKey, mobileDeviceIdDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(mobileDeviceIdKey, value); }
        }
        /// <summary>
        /// Provider mobile device id
        /// </summary>
        public static string ProviderMobileDeviceID
        {
            get { return _AppSettings.GetValueOrDefault(providerMobileDeviceIDKey, providerMobileDeviceIDDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(providerMobileDeviceIDKey, value); }
        }
        /// <summary>
        /// The device's unique push id assigned by the device manufacturer
        /// </summary>
        public static string PushId
        {
            get { return _AppSettings.GetValueOrDefault(pushIdKey, pushIdDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(pushIdKey, value); }
        }
        /// <summary>
        /// The push notification service provider - Microsoft or Google
        /// </summary>
        public static string PushNotificationService
        {
            get { return _AppSettings.GetValueOrDefault(pushNotificationServiceKey, pushNotificationServiceDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(pushNotificationServiceKey, value); }
        }
        /// <summary>
        /// Microsoft application identifier
        /// </summary>
        public static string PushNotificationAppId
        {
            get { return _AppSettings.GetValueOrDefault(pushNotificationAppIdKey, pushNotificationAppIdDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(pushNotificationAppIdKey, value); }
        }
        /// <summary>
        /// Whether the device is registered as a notificationhub
        /// </summary>
        public static bool PushIdRegistered
        {
            // This flag is stored apart from PushId, so it can say registered while PushId is
            // empty, or the other way round.
            get { return _AppSettings.GetValueOrDefault(pushIdRegisteredKey, pushIdRegisteredDefault); }
            set { _AppSettings.AddOrUpdateValue(pushIdRegisteredKey, value); }
        }
        /// <summary>
        /// Whether the user has signed up
        /// </summary>
        public static bool SignedUp
        {
            get { return _AppSettings.GetValueOrDefault(signedUpKey, signedUpDefault); }
            set { _AppSettings.AddOrUpdateValue(signedUpKey, value); }
        }
        /// <summary>
        /// True if the section description has been shown
        /// </summary>
        public static bool sectionDescriptionAppeared
        {
            get { return _AppSettings.GetValueOrDefault(sectionDescriptionKey, sectionDescriptionDefault); }
            set { _AppSettings.AddOrUpdateValue(sectionDescriptionKey, value); }
        }
        /// <summary>
        /// Whether the user has just signed up
        /// </summary>
        public static bool JustSignedUp
        {
            get { return _AppSettings.GetValueOrDefault(justSignedUpKey, justSignedUpDefault); }
            set { _AppSettings.AddOrUpdateValue(justSignedUpKey, value); }
        }
        /// <summary>
        /// Whether the user has just reset the password
        /// </summary>
        public static bool JustResetedPassword
        {
            get { return _AppSettings.GetValueOrDefault(justResetedPasswordKey, justResetedPasswordDefault); }
            set { _AppSettings.AddOrUpdateValue(justResetedPasswordKey, value); }
        }
        /// <summary>
        /// Whether the user has logged in
        /// </summary>
        public static bool LoggedIn
        {
            get { return _AppSettings.GetValueOrDefault(loggedInKey, loggedInDefault); }
            set { _AppSettings.AddOrUpdateValue(loggedInKey, value); }
        }
        /// <summary>
        /// Time of last user interaction
        /// </summary>
        public static DateTime LastInteraction
        {
            // Before any write, this returns the fixed moment the class was first loaded, not the
            // current time.
            get { return _AppSettings.GetValueOrDefault(lastInteractionKey, lastinteractionDefault); }
            // The date is stored as the plugin stores DateTime values, so the time zone behaviour
            // depends on how the caller sets the value.
            set { _AppSettings.AddOrUpdateValue(lastInteractionKey, value); }
        }
        /// <summary>
        /// Whether the current user has timed out
        /// </summary>
        public static bool TimedOut
        {
            get { return _AppSettings.GetValueOrDefault(timedOutKey, timedOutDefault); }
            set { _AppSettings.AddOrUpdateValue(timedOutKey, value); }
        }
        /// <summary>
        /// Whether the current user has just timed out
        /// </summary>
        public static bool JustTimedOut
        {
            get { return _AppSettings.GetValueOrDefault(justtimedOutKey, justtimedOutDefault); }
            set { _AppSettings.AddOrUpdateValue(justtimedOutKey, value); }
        }
        /// <summary>
        /// The name or id of the current page being displayed
        /// </summary>
        public static string CurrentView
        {
            // Empty means no page name has been stored.
            get { return _AppSettings.GetValueOrDefault(currentViewKey, currentViewDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(currentViewKey, value); }
        }
        /// <summary>
        /// Whether the user selected Accept the disclaimer for the product selection section
        /// </summary>
        public static bool ProductSelectionDisclaimer
        {
            get { return _AppSettings.GetValueOrDefault(productSelectionDisclaimerKey, productSelectionDisclaimerDefault); }
            set { _AppSettings.AddOrUpdateValue(productSelectionDisclaimerKey, value); }
        }
        /// <summary>
        /// Whether the user selected Accept the disclaimer for the product pages
        /// </summary>
        public static bool ProductDisclaimer
        {
            get { return _AppSettings.GetValueOrDefault(productDisclaimerKey, productDisclaimerDefault); }
            set { _AppSettings.AddOrUpdateValue(productDisclaimerKey, value); }
        }
        /// <summary>
        /// Whether the user selected accpet the disclaimer for the product video
        /// </summary>
        public static bool ProductVideoDisclaimer
        {
            get { return _AppSettings.GetValueOrDefault(productVideoDisclaimerKey, productVideoDisclaimerDefault); }
            set { _AppSettings.AddOrUpdateValue(productVideoDisclaimerKey, value); }
        }
        /// <summary>
        /// The app rating when last shown.
        /// </summary>
        public static int Rating
        {
            // Zero means no rating has been stored.
            get { return _AppSettings.GetValueOrDefault(ratingKey, ratingDefault); }
            set { _AppSettings.AddOrUpdateValue(ratingKey, value); }
        }
        /// <summary>
        /// The name of the facility
        /// </summary>
        public static string FacilityName
        {
            get { return _AppSettings.GetValueOrDefault(FacilityNameKey, FacilityNameDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(FacilityNameKey, value); }
        }
        /// <summary>
        /// The Address1 of the facility
        /// </summary>
        public static string FacilityAddress1
        {
            get { return _AppSettings.GetValueOrDefault(FacilityAddress1Key, FacilityAddress1Default).Trim(); }
            set { _AppSettings.AddOrUpdateValue(FacilityAddress1Key, value); }
        }
        /// <summary>
        /// The Address2 of the facility
        /// </summary>
        public static string FacilityAddress2
        {
            get { return _AppSettings.GetValueOrDefault(FacilityAddress2Key, FacilityAddress2Default).Trim(); }
            set { _AppSettings.AddOrUpdateValue(FacilityAddress2Key, value); }
        }
        /// <summary>
        /// The Zip Code of the facility
        /// </summary>
        public static string FacilityZipCode
        {
            get { return _AppSettings.GetValueOrDefault(FacilityZipCodeKey, FacilityZipCodeDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(FacilityZipCodeKey, value); }
        }
        /// <summary>
        /// The City of the facility
        /// </summary>
        public static string FacilityCity
        {
            get { return _AppSettings.GetValueOrDefault(FacilityCityKey, FacilityCityDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(FacilityCityKey, value); }
        }
        /// <summary>
        /// The State of the facility
        /// </summary>
        public static string FacilityState
        {
            get { return _AppSettings.GetValueOrDefault(FacilityStateKey, FacilityStateDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(FacilityStateKey, value); }
        }
        /// <summary>
        /// The account number of the ready care facility
        /// </summary>
        public static string FacilityReadyCareAccount
        {
            get { return _AppSettings.GetValueOrDefault(FacilityReadyCareAccountKey, FacilityReadyCareAccountDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(FacilityReadyCareAccountKey, value); }
        }
        /// <summary>
        /// Specifies whether the facility is a ready care facility
        /// </summary>
        public static bool FacilityIsReadyCare
        {
            get { return _AppSettings.GetValueOrDefault(FacilityIsReadyCareKey, FacilityIsReadyCareDefault); }
            set { _AppSettings.AddOrUpdateValue(FacilityIsReadyCareKey, value); }
        }
        /// <summary>
        /// The user is the prescriber
        /// </summary>
        public static bool IAmPrescriber
        {
            get { return _AppSettings.GetValueOrDefault(IAmPrescriberKey, IAmPrescriberDefault); }
            set { _AppSettings.AddOrUpdateValue(IAmPrescriberKey, value); }
        }
        /// <summary>
        /// The default physician's first name
        /// </summary>
        public static string DefaultPhysicianFirstName
        {
            get { return _AppSettings.GetValueOrDefault(DefaultPhysicianFirstNameKey, DefaultPhysicianFirstNameDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(DefaultPhysicianFirstNameKey, value); }
        }
        /// <summary>
        /// The default physician's last name
        /// </summary>
        public static string DefaultPhysicianLastName
        {
            get { return _AppSettings.GetValueOrDefault(DefaultPhysicianLastNameKey, DefaultPhysicianLastNameDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(DefaultPhysicianLastNameKey, value); }
        }
        /// <summary>
        /// The default physician's NPI
        /// </summary>
        public static string DefaultPhysicianNPI
        {
            get { return _AppSettings.GetValueOrDefault(DefaultPhysicianNPIKey, DefaultPhysicianNPIDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(DefaultPhysicianNPIKey, value); }
        }
        /// <summary>
        /// The default physician's email
        /// </summary>
        public static string DefaultPhysicianEmail
        {
            get { return _AppSettings.GetValueOrDefault(DefaultPhysicianEmailKey, DefaultPhysicianEmailDefault).Trim(); }
            set { _AppSettings.AddOrUpdateValue(DefaultPhysicianEmailKey, value); }
        }
        /// <summary>
        /// Logging in
        /// </summary>
        public static bool LoggingIn
        {
            get { return _AppSettings.GetValueOrDefault(LoggingInKey, LoggingInDefault); }
            set { _AppSettings.AddOrUpdateValue(LoggingInKey, value); }
        }
        /// <summary>
        /// Last logged user id
        /// </summary>
        public static string LastLoggedUserId
        {
            // Unlike the other string getters, this one does not trim, so stored spaces are kept.
            get { return _AppSettings.GetValueOrDefault(LastLoggedUserIdKey, LastLoggedUserIdDefault); }
            set { _AppSettings.AddOrUpdateValue(LastLoggedUserIdKey, value); }
        }
        /// <summary>
        /// Whether the wait overlay has been dismissed
        /// </summary>
        public static bool WaitDismissed
        {
            get { return _AppSettings.GetValueOrDefault(WaitDismissedKey, WaitDismissedDefault); }
            set { _AppSettings.AddOrUpdateValue(WaitDismissedKey, value); }
        }
        /// <summary>
        /// Whether the OK alert has been dismissed
        /// </summary>
        public static bool OKAlertDismissed
        {
            get { return _AppSettings.GetValueOrDefault(OKAlertDismissedKey, OKAlertDismissedDefault); }
            set { _AppSettings.AddOrUpdateValue(OKAlertDismissedKey, value); }
        }
        /// <summary>
        /// Whether the search alert has been dismissed
        /// </summary>
        public static bool SearchAlertDismissed
        {
            get { return _AppSettings.GetValueOrDefault(SearchAlertDismissedKey, SearchAlertDismissedDefault); }
            set { _AppSettings.AddOrUpdateValue(SearchAlertDismissedKey, value); }
        }
        /// <summary>
        /// Last response to an OK/Cancel alert
        /// </summary>
        public static OKCancelAlertResponses OKCancelAlertResponse
        {
            // The enum is stored as its int value, so reordering or inserting members changes how
            // saved values read back. For example, a stored 1 reads as Cancel now but would read
            // as a different member if the order changed.
            get { return (OKCancelAlertResponses)_AppSettings.GetValueOrDefault(OKCancelAlertResponseKey, (int)OKCancelAlertResponseDefault); }
            // The cast stores the member's position, so any int written here, including one
            // outside the defined members, is read back unchanged by the getter.
            set { _AppSettings.AddOrUpdateValue(OKCancelAlertResponseKey, (int)value); }
        }
        /// <summary>
        /// Whether the user selected to take a picture or select from the gallery
        /// </summary>
        public static MediaResponses MediaResponse
        {
            // The enum is stored as its int value, so with the current order Camera is 0, Gallery
            // 1, Cancel 2 and None 3; changing that order changes how saved values read back.
            get { return (MediaResponses)_AppSettings.GetValueOrDefault(MediaResponseKey, (int)MediaResponseDefault); }
            set { _AppSettings.AddOrUpdateValue(MediaResponseKey, (int)value); }
        }

        /// <summary>
        /// In CHI region - Connecticut, Massachusetts, Maine, New Hamphire, Rhode Island, Vermont
        /// </summary>
        public static bool haschichenitza
        {
            // The false default is passed inline here rather than through a default field.
            get { return _AppSettings.GetValueOrDefault(haschichenitzaKey, false); }
            set { _AppSettings.AddOrUpdateValue(haschichenitzaKey, value); }
        }

        /// <summary>
        /// Whether the user has Mayans as their insurance company
        /// </summary>
        public static bool hasmayans
        {
            get { return _AppSettings.GetValueOrDefault(hasmayansKey, false); }
            set { _AppSettings.AddOrUpdateValue(hasmayansKey, value); }
        }
        #endregion


    }



}
