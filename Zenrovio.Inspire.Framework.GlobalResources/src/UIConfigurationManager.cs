using System;
using System.Configuration;
using System.Net;
using Zenrovio.Hia.Engineering;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Static lookups keyed on the current target audience and locale, read from
	/// UITranslator.Context on every call, so changing the context changes the results that follow.
	/// </summary>
	public partial class UIConfigurationManager
	{
		/// <summary>
		/// Returns the downloaded news text, or "N/A" when news is hidden by setting, hidden for
		/// the audience, or the download fails.
		/// </summary>
		public static string GetLastNewsEntry()
		{
			// TryGet "hideLatestNews" setting in App.config
			string hideLatestNews = SDKAppSettings.GetAppSettingFromAnywhere("HideLatestNews");
			// The setting comparison ignores case, so "True" and "TRUE" also hide news; a missing
			// setting leaves news on.
			if (hideLatestNews != null && hideLatestNews.ToLowerInvariant() == "true")
				return "N/A";

			// Exact match only: "Zenrovio Norway Extra" would still fetch news, unlike the Contains
			// checks used elsewhere.
			if (TargetAudience=="Zenrovio Norway" || TargetAudience == "VA")
				return "N/A";

			// Any download failure, including timeouts and bad responses, is reported as "N/A"
			// rather than thrown, so callers never need a try block.
			try
			{
				using (WebClient client = new WebClient())
				{
					return client.DownloadString(QueryUrlForLastNewsEntry);
				}
			}
			catch (Exception)
			{
				return "N/A";
			}
		}

		private static string QueryUrlForLastNewsEntry
		{
			get
			{
				// Query parts are joined as "TargetAudience=...&Locale=...&Version=..."; each
				// value is URL-encoded, for example "Zenrovio UK" becomes "Zenrovio+UK".
				return
					"http://news.example/LatestNewsApi.aspx?" +
					GetTargetAudience() + "&" + 
					GetLocale() + "&" + 
					GetInspireVersion();
			}
		}
		
		/// <summary>
		/// Same query as the API address, so the page a user opens matches the entry that was
		/// fetched.
		/// </summary>
		public static string LatestNewsUrl
		{
			get
			{
				return
					"http://news.example/LatestNews.aspx?" +
					GetTargetAudience() + "&" +
					GetLocale() + "&" +
					GetInspireVersion();
			}
		}

		/// <summary>
		/// Returns user-friendly e-mail address to get assistance while running Inspire.
		/// Uses "SupportEmail" setting in App.config
		/// </summary>
		public static string SupportEmail => GetSupportEmail();

		/// <summary>
		/// Returns user-friendly e-mail address to get assistance from audiology or use of features while running Inspire.
		/// Uses "SupportAudiologyEmail" setting in App.config
		/// </summary>
		public static string SupportAudiologyEmail => GetSupportAudiologyEmail();

		/// <summary>
		/// Every UIConfigurationFeature value must have a case here; a value added to the enum
		/// without a case throws NotImplementedException at the first query.
		/// </summary>
		public static bool SupportsUIConfigurationFeature(UIConfigurationFeature feature)
		{
			switch (feature)
			{
				case UIConfigurationFeature.CablesAndConnectors: return SupportsCablesAndConnectors();
				case UIConfigurationFeature.T2OnDemandWorksheet: return SupportsT2OnDemandWorksheet();
				case UIConfigurationFeature.AboutDSLv5: return SupportsAboutDSLv5();
				case UIConfigurationFeature.SurfLinkMobileFirmwareUpdater: return SupportsSurfLinkMobileFirmwareUpdater();
				case UIConfigurationFeature.ProductFiltering: return SupportsProductFiltering();
				case UIConfigurationFeature.ProductSelectionStyle: return SupportsProductSelectionStyle();
				case UIConfigurationFeature.ProductSelectionTier: return SupportsProductSelectionTier();
				case UIConfigurationFeature.HearingAidTest: return SupportsHearingAidTest();
				case UIConfigurationFeature.AcousticOptions: return SupportsAcousticOptions();
				case UIConfigurationFeature.AlwaysShowAudiometerInLeftNav: return AlwaysShowAudiometerInLeftNav();
				case UIConfigurationFeature.ShowExperienceManagerAsAdvancedFeature: return ShowExperienceManagerAsAdvancedFeature();
				case UIConfigurationFeature.OnlineOrdering: return SupportsOnlineOrdering();
				case UIConfigurationFeature.EarmoldOrder: return SupportsEarmoldOrder();
				case UIConfigurationFeature.ServiceRequest: return SupportsServiceRequest();
				case UIConfigurationFeature.InspireSetupAccountNumber: return ShowAccountNumberInInspireSetup();
				case UIConfigurationFeature.InspireSetupBillingNumber: return ShowBillingNumberInInspireSetup();
                case UIConfigurationFeature.UseBCAudiogramPointsByDefault: return UseBCAudiogramPointsByDefault();
                case UIConfigurationFeature.PediatricAutoPath: return SupportsPediatricAutoPath();
                case UIConfigurationFeature.InspireHelp: return SupportsInspireHelp();
				case UIConfigurationFeature.ZenrovioOnline: return SupportsZenrovioOnline();
				case UIConfigurationFeature.InspireEmailSupport: return SupportsInspireEmailSupport();
				case UIConfigurationFeature.AudiologyEmailSupport: return SupportsAudiologyEmailSupport();
				case UIConfigurationFeature.InspireLogFilesEmail: return SupportsInspireLogFilesEmail();
				case UIConfigurationFeature.Printing: return SupportsPrinting();
				case UIConfigurationFeature.SimulateCros: return SupportsCrosSimulation();
				case UIConfigurationFeature.RemoteCloudProgramming: return SupportsRemoteCloudProgramming();
				case UIConfigurationFeature.RenewalCode: return SupportsRenewalCode();
				// No audience rule names speech mapping, so no audience has it.
				case UIConfigurationFeature.SpeechMap: return false;
				// No audience rule names the diagnostics-only sales demo, so no audience enforces it.
				case UIConfigurationFeature.EnforceDiagnosticsOnlySalesDemoRestrictions: return false;
				// No audience rule names the brands' customer-care e-mail items; they follow the support e-mail.
				case UIConfigurationFeature.ShowZenrovioCustomerCare:
				case UIConfigurationFeature.ShowBrarilioCustomerCare:
				case UIConfigurationFeature.ShowTaldaVanCustomerCare: return SupportsInspireEmailSupport();
				// No audience rule names these, so no audience has them.
				case UIConfigurationFeature.BoneConducationGainRatio:
				case UIConfigurationFeature.ReceiverChange:
				case UIConfigurationFeature.AdvancedProductServices:
				case UIConfigurationFeature.CheckForUpdates:
				case UIConfigurationFeature.DisableInspireLogFilesZipGenerator:
				case UIConfigurationFeature.ExperienceOnly:
				case UIConfigurationFeature.ProductSelectionEnabled:
				case UIConfigurationFeature.SimpleUI: return false;
				default: throw new NotImplementedException("Unsupported feature");
			}
		}

		/// <summary>
		/// Gets the user-friendly e-mail address to get assistance while running Inspire.
		/// Uses "SupportEmail" setting in App.config
		/// </summary>
		private static string GetSupportEmail()
		{
			// A non-empty App.config value overrides every audience default; an empty string falls
			// through to the defaults.
			string supportEmail = ConfigurationManager.AppSettings["SupportEmail"];
			if (!string.IsNullOrEmpty(supportEmail))
			{
				return supportEmail;
			}
			// Order matters: Contains matches the first listed brand, so an audience naming two
			// brands gets the earlier address. "SyleVo" is matched exactly.
			if (TargetAudience.Contains("SyleDor")) return "techsupport@brand-m.example";
			if (TargetAudience.Contains("TaldaVan")) return "brandn.support@vendor.example";
            if (TargetAudience.Contains("Pelvitix")) return "support@partner-a.example";
            if (TargetAudience == "SyleVo") return "tech@partner-b.example";

            return "softwaresupport@vendor.example";
		}

		/// <summary>
		/// Gets the user-friendly e-mail address to get assistance from audiology or use of features while running Inspire.
		/// Uses "SupportAudiologyEmail" setting in App.config
		/// </summary>
		private static string GetSupportAudiologyEmail()
		{
			// Same override rule as GetSupportEmail; Pelvitix has no audiology address here and
			// gets the generic one.
			string supportAudiologyEmail = ConfigurationManager.AppSettings["SupportAudiologyEmail"];
			if (!string.IsNullOrEmpty(supportAudiologyEmail))
			{
				return supportAudiologyEmail;
			}
			if (TargetAudience.Contains("SyleDor")) return "audiology@brand-m.example";
			if (TargetAudience.Contains("TaldaVan")) return "brandn.audiology@vendor.example";
            if (TargetAudience == "SyleVo") return "audiology@partner-b.example";

            return "audiologysupport@vendor.example";
		}

		private static string GetInspireVersion()
		{
			return "Version=" + UrlEncode(new VersionNumberProvider().PFSVersionDisplay);
		}

		private static string GetTargetAudience()
		{
			return "TargetAudience=" + UrlEncode(TranslationManager.TargetAudience);
		}

		private static string GetLocale()
		{
			return "Locale=" + UrlEncode(TranslationManager.Locale);
		}

		private static string UrlEncode(string s)
		{
			// A null value yields null, which string concatenation then treats as empty, giving
			// for example "Locale=" with nothing after it.
			if (s == null)
				return null;
			else
				// HttpUtility leaves ' unencoded, so it is encoded as %27 here
				return System.Web.HttpUtility.UrlEncode(s).Replace("'", "%27");
		}

		#region Private members

		private static bool SupportsOnlineOrdering()
		{
			// Audience names are compared exactly and case-sensitively, so a new regional variant
			// must be added to each list it belongs in. "Default" and "SyleVo" qualify only with
			// the "en" locale.
			if ((TargetAudience == "Default" && Locale == "en") ||
				TargetAudience == "Zenrovio Australia" ||
				TargetAudience == "Zenrovio Brazil" ||
				TargetAudience == "Zenrovio Canada General" ||
				TargetAudience == "Zenrovio Colombia" ||
				TargetAudience == "Zenrovio France" ||
				TargetAudience == "Zenrovio Germany" ||
				TargetAudience == "Zenrovio International English" ||
				TargetAudience == "Zenrovio International Spanish" ||
                TargetAudience == "Zenrovio International Portuguese" ||
                TargetAudience == "Zenrovio Italy" ||
				TargetAudience == "Zenrovio Korea" ||
				TargetAudience == "Zenrovio New Zealand" ||
				TargetAudience == "Zenrovio UK")
			{
				return true;
			}

			if (TargetAudience == "Brarilio" ||
				TargetAudience == "Brarilio Canada" ||
				TargetAudience == "Brarilio International English" ||
				TargetAudience == "Brarilio International Spanish" ||
                TargetAudience == "Brarilio International Portuguese" ||
                TargetAudience == "Brarilio Italy" ||
				TargetAudience == "Brarilio UK" ||
				TargetAudience == "Brarilio Turkey")
			{
				return true;
			}

			if (TargetAudience == "TaldaVan" ||
				TargetAudience == "TaldaVan Germany" ||
				TargetAudience == "TaldaVan International English" ||
				TargetAudience == "TaldaVan International Spanish" ||
                TargetAudience == "TaldaVan International Portuguese" ||
                TargetAudience == "TaldaVan Italy")
			{
				return true;
			}

			if (TargetAudience == "SyleDor" ||
				TargetAudience == "SyleDor International English" ||
				TargetAudience == "SyleDor International Spanish" ||
                TargetAudience == "SyleDor International Portuguese")
			{
				return true;
			}

			if (TargetAudience == "VA")
			{
				return true;
			}

			if (TargetAudience == "Prinovan Group" ||
				TargetAudience == "Prinovan Canada")
			{
				return true;
			}

			if (TargetAudience == "LanraVel Brazil")
			{
				return true;
			}

			if (TargetAudience == "Britevo")
			{
				return true;
			}
			if (TargetAudience == "Mivenix")
			{
				return true;
			}

			if (TargetAudience == "SyleVo" && Locale == "en")
				return true;

			if (TargetAudience == "Torlavia")
				return true;

			if (TargetAudience == "Torrefen")
				return true;

			if (TargetAudience == "Dravenia")
				return true;


			return false;
		}

		private static bool SupportsEarmoldOrder()
		{
			// A narrower list than online ordering: for example "Zenrovio UK" may order online but
			// not earmolds.
			if ((TargetAudience == "Default" && Locale == "en") ||
				TargetAudience == "Zenrovio Australia" ||
				TargetAudience == "Zenrovio International English" ||
				TargetAudience == "Zenrovio International Spanish" ||
				TargetAudience == "Zenrovio International Portuguese" ||
				TargetAudience == "Zenrovio Korea" ||
				TargetAudience == "Zenrovio New Zealand")
			{
				return true;
			}

			if (TargetAudience == "Brarilio" ||
				TargetAudience == "Brarilio International English" ||
				TargetAudience == "Brarilio International Spanish" ||
				TargetAudience == "Brarilio International Portuguese")
			{
				return true;
			}

			if (TargetAudience == "TaldaVan" ||
				TargetAudience == "TaldaVan International English" ||
				TargetAudience == "TaldaVan International Spanish" ||
                TargetAudience == "TaldaVan International Portuguese" ||
                TargetAudience == "TaldaVan Italy")
			{
				return true;
			}

			if (TargetAudience == "SyleDor" ||
				TargetAudience == "SyleDor International English" ||
				TargetAudience == "SyleDor International Spanish" ||
                TargetAudience == "SyleDor International Portuguese")
			{
				return true;
			}

			if (TargetAudience == "VA")
			{
				return true;
			}

			if (TargetAudience == "Prinovan Group")
			{
				return true;
			}

			if (TargetAudience == "SyleVo" && Locale == "en")
				return true;

			return false;
		}

		private static bool SupportsServiceRequest()
		{
			// Subset of the earmold list; keep these three lists in step when adding an audience.
			if ((TargetAudience == "Default" && Locale == "en") ||
				TargetAudience == "Zenrovio International English" ||
				TargetAudience == "Zenrovio International Spanish" ||
				TargetAudience == "Zenrovio International Portuguese" ||
				TargetAudience == "Zenrovio Korea")
			{
				return true;
			}

			if (TargetAudience == "Brarilio" ||
				TargetAudience == "Brarilio International English" ||
				TargetAudience == "Brarilio International Spanish" ||
				TargetAudience == "Brarilio International Portuguese")
			{
				return true;
			}

			if (TargetAudience == "TaldaVan" ||
				TargetAudience == "TaldaVan International English" ||
                TargetAudience == "TaldaVan International Spanish" ||
                TargetAudience == "TaldaVan International Portuguese")
			{
				return true;
			}

			if (TargetAudience == "SyleDor" ||
				TargetAudience == "SyleDor International English" ||
                TargetAudience == "SyleDor International Spanish" ||
                TargetAudience == "SyleDor International Portuguese")
			{
				return true;
			}

			if (TargetAudience == "VA")
			{
				return true;
			}

			if (TargetAudience == "Prinovan Group")
			{
				return true;
			}

			if (TargetAudience == "SyleVo" && Locale == "en")
				return true;

			return false;
		}

		/// <summary>
		/// The exclusions use substring matching, so every audience whose name contains one of
		/// these words is excluded, for example any "Pelvitix ..." variant.
		/// </summary>
		private static bool SupportsCablesAndConnectors()
		{
			// Pelvitix and some other audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix") &&
				   !TargetAudience.Contains("Melbeto") &&
				   !TargetAudience.Contains("Start Hearing") &&
				   !TargetAudience.Contains("Torrefen") &&
				   !TargetAudience.Contains("Dravenia") &&
				   !TargetAudience.Contains("Brarilio China");
		}

		private static bool SupportsT2OnDemandWorksheet()
		{
			// Pelvitix and some other audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix") &&
				   !TargetAudience.Contains("Melbeto") &&
				   !TargetAudience.Contains("Start Hearing") &&
				   !TargetAudience.Contains("Dravenia") &&
				   !TargetAudience.Contains("Torrefen");
		}

		private static bool SupportsAboutDSLv5()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix"); 
		}

		private static bool SupportsSurfLinkMobileFirmwareUpdater()
		{
			// Pelvitix and some other audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix") &&
				   !TargetAudience.Contains("Melbeto") &&
				   !TargetAudience.Contains("Torlavia");
		}

		private static bool SupportsProductFiltering()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix");
		}

		private static bool SupportsProductSelectionStyle()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix");
		}

		private static bool SupportsProductSelectionTier()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix");
		}

		private static bool SupportsHearingAidTest()
		{
			// Pelvitix audiences don't see this feature by default.
			// It can be turned on in a Settings.config.
			if (TargetAudience.Contains("Pelvitix"))
				return SDKAppSettings.GetAppSettingBool("DisplayHearingTestScreen") == true;

			return true;
		}

		private static bool SupportsAcousticOptions()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix");
		}

		private static bool AlwaysShowAudiometerInLeftNav()
		{
			// Pelvitix audiences only
			return TargetAudience.Contains("Pelvitix");
		}

		private static bool ShowExperienceManagerAsAdvancedFeature()
		{
			// Pelvitix audiences only
			return TargetAudience.Contains("Pelvitix");
		}

		private static bool ShowAccountNumberInInspireSetup()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix");
		}

		private static bool ShowBillingNumberInInspireSetup()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix");
		}

		private static bool UseBCAudiogramPointsByDefault()
		{
			// Pelvitix audiences only
			return TargetAudience.Contains("Pelvitix");
		}

		private static bool SupportsPediatricAutoPath()
		{
			// Pelvitix audiences don't see this feature.
			return !TargetAudience.Contains("Pelvitix");
		}

		private static bool SupportsInspireHelp()
		{
			// Some audiences don't see this feature.
			return !(TargetAudience.Contains("Melbeto") ||
				     TargetAudience.Contains("Zenrovio Norway"));
		}

		private static bool SupportsZenrovioOnline()
		{
			// Some audiences don't see this feature.
			return !(TargetAudience.Contains("Melbeto") ||
					 TargetAudience.Contains("Zenrovio Norway") ||
					 TargetAudience.Contains("Torlavia") ||
					 TargetAudience.Contains("Telriria") ||
					 TargetAudience.Contains("Start Hearing") ||
					 TargetAudience.Contains("Dravenia") ||
					 TargetAudience.Contains("Torrefen"));
		}

		private static bool SupportsInspireEmailSupport()
		{
			// Some audiences don't see this feature.
			return !(TargetAudience.Contains("Melbeto") ||
					 TargetAudience.Contains("Telriria") ||
					 TargetAudience.Contains("Start Hearing") ||
					 TargetAudience.Contains("Torrefen") ||
					 TargetAudience.Contains("Dravenia"));
		}

		private static bool SupportsAudiologyEmailSupport()
		{
			// Some audiences don't see this feature.
			return !(TargetAudience.Contains("Pelvitix") ||
					 TargetAudience.Contains("Melbeto") ||
					 TargetAudience.Contains("Telriria") ||
					 TargetAudience.Contains("Start Hearing") ||
					 TargetAudience.Contains("Dravenia") ||
					 TargetAudience.Contains("Torrefen"));
		}

		private static bool SupportsInspireLogFilesEmail()
		{
			// Some audiences don't see this feature.
			return !TargetAudience.Contains("Melbeto");
		}

		private static bool SupportsPrinting()
		{
			// Some audiences don't see this feature.
			return !TargetAudience.Contains("Melbeto");
		}

		private static bool SupportsCrosSimulation()
		{
			// Some audiences don't see this feature.
			return !TargetAudience.Contains("Melbeto");
		}

		private static bool SupportsRemoteCloudProgramming()
		{
			// Some audiences don't see this feature.
			if (TargetAudience == "Zenrovio China" ||
				TargetAudience == "SyleDor China" ||
				TargetAudience == "TaldaVan China" ||
				TargetAudience == "Brarilio China" ||
				TargetAudience == "Melbeto" ||
                TargetAudience == "Telriria" ||
                TargetAudience == "SyleVo")
				return false;

			return true;
		}

		private static bool SupportsRenewalCode()
		{
			// Only some audiences have this feature.
			if (TargetAudience == "Brarilio" ||
				TargetAudience == "Brarilio Canada" ||
				TargetAudience == "Brarilio UK" ||
				TargetAudience == "TaldaVan" ||
				TargetAudience == "TaldaVan Germany" ||
				TargetAudience == "TaldaVan Indonesia" ||
                TargetAudience == "TaldaVan Italy")
				return true;

			return false;
		}

		/// <summary>
		/// Each read builds a fresh ResourceContext, so a long chain of checks queries the
		/// TranslationManager once per comparison.
		/// </summary>
		private static string TargetAudience => UITranslator.Context.targetAudience;
		private static string Locale => UITranslator.Context.locale;

		#endregion
	}
}
