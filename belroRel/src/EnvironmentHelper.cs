using System;

namespace belroRel
{
	/// <summary>
	/// The configuration of the environment the app runs against. The environment comes from the
	/// BELROREL_ENVIRONMENT setting (an EnvironmentType name, LocalDev when unset). The local
	/// environments reach the backend on this machine, at the port of the BELROREL_SERVER_PORT
	/// setting (5080 when unset); the others have no backend here and need BELROREL_SERVER_URL.
	/// </summary>
	public static class EnvironmentHelper
	{
		public static EnvironmentConfiguration Configuration
		{
			get
			{
				EnvironmentType environment;
				if (!Enum.TryParse(System.Environment.GetEnvironmentVariable("BELROREL_ENVIRONMENT"), true, out environment))
					environment = EnvironmentType.LocalDev;

				string server;
				if (environment <= EnvironmentType.LocalStaging)
					server = "http://127.0.0.1:" + (System.Environment.GetEnvironmentVariable("BELROREL_SERVER_PORT") ?? "5080") + "/";
				else
					server = (System.Environment.GetEnvironmentVariable("BELROREL_SERVER_URL") ?? "").TrimEnd('/') + "/";

				return new EnvironmentConfiguration
				{
					Environment = environment,
					IsInScreenUnitTestingMode = environment == EnvironmentType.LocalUnit || environment == EnvironmentType.Unit,
					APIBaseUrl = server + "api/",
					APIProviderServiceBaseUrl = server + "providerservice/",
					MuleSoftBaseUrl = server + "mulesoft/",
					APIPdfBaseUrl = server + "pdf/",
					APIWoundImagesBaseUrl = server + "woundimages/",
					APIClinicalDocumentBaseUrl = server + "clinicaldocuments/",
					WTGUrl = server + "wtg",
					clientId = "belroRel",
					clientSecret = "belroRel-" + environment,
					AndroidGCMKey = "belroRel",
					adobeAnalyticsAppId = "belroRel"
				};
				}
		}
	}
}
