/*
 * Menu command that opens an online page in the default browser, passing the current target
 * audience, locale and displayed version as query parameters. It is enabled only while online, and
 * it is removed when the configuration lacks the online feature.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Help_PFS_ZenrovioOnline : IRemovableCommand
    {
        public void Action()
        {
			// The property builds the URL on each access, so a changed audience or locale is
			// picked up on the next click.
			WebHelper.LaunchDefaultBrowser(ZenrovioOnlineURL);
        }

        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.ZenrovioOnline);
        }

        public int RemovedState()
        {
            if (!UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ZenrovioOnline))
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }

        public int EnabledState()
        {
            return WebHelper.IsConnectedToInternet ? (int)MenuCommandState.MF_ENABLED : 0;
        }

        public int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        /// <summary>
        /// Each value is URL-encoded so that spaces and symbols in an audience name such as
        /// "Brarilio Canada" are carried safely in the query.
        /// </summary>
        private static string ZenrovioOnlineURL
        {
            get
            {
                string testUrl = "http://onlineredirect.example/OnlinePage.aspx";

                // Example: audience "Brarilio Canada" with locale "en-ca" gives
                // ...?TargetAudience=Brarilio+Canada&Locale=en-ca&Version=..., since UrlEncode
                // writes spaces as plus signs and leaves hyphens as they are.
                var zenrovioOnlineUrl =
                    testUrl + "?" + 
                    "TargetAudience=" + System.Web.HttpUtility.UrlEncode(TranslationManager.TargetAudience) + "&" + 
                    "Locale=" +  System.Web.HttpUtility.UrlEncode(TranslationManager.Locale) + "&" + 
                    "Version=" + System.Web.HttpUtility.UrlEncode(new VersionNumberProvider().PFSVersionDisplay);

                return zenrovioOnlineUrl;
            }
        }
    }
}
