/*
 * Holds per-environment settings with no logic of its own: the environment type, feature switches,
 * service base URLs, and platform keys for the scanner licence, app telemetry, analytics and
 * client credentials. Unset values stay at their defaults, which are false for flags and null for
 * strings.
 */
using System;

namespace belroRel
{
    public class EnvironmentConfiguration
    {
        public EnvironmentType Environment { get; set; }

        public bool IsInScreenUnitTestingMode { get; set; }
        public bool UsesMockData { get; set; }
        public bool EnableScreenshots { get; set; }
        public bool EnableAppUpdates { get; set; }
        public string APIBaseUrl { get; set; }
        public string AndroidGCMKey { get; set; }
        public string AndroidPackageName { get; set; }
        public string AndroidDocumentScannerLicenseKey { get; set; }
        public string AndroidAppCenterKey { get; set; }
        public string iOSDocumentScannerLicenseKey { get; set; }
        public string iOSAppCenterKey { get; set; }
        public string adobeAnalyticsAppId { get; set; }
        /// <summary>
        /// DocumentScannerHelper reads this flag through EnvironmentHelper.Configuration and skips
        /// scanning entirely when it is true.
        /// </summary>
        public bool IsSimulator { get; set; }
        public string APIPdfBaseUrl { get; set; }
        public string APIProviderServiceBaseUrl { get; set; }
        public string APIWoundImagesBaseUrl { get; set; }
        public string MuleSoftBaseUrl { get; set; }
        public string clientSecret { get; set; }
        public string clientId { get; set; }
        public string APIClinicalDocumentBaseUrl { get; set; }
        public string WTGUrl { get; set; }
    }
}
