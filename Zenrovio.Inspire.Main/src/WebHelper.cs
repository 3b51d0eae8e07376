/*
 * Wraps the framework WebHelper for the main application. It adds a configuration override to the
 * internet check and a browser launcher that reports problems through localized message boxes. The
 * connectivity event is passed straight through to the framework event.
 */
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    internal static class WebHelper
    {
        public static event NetworkAvailabilityChangedEventHandler ConnectedToInternetStateChanged
        {
            add { Framework.GlobalResources.WebHelper.ConnectedToInternetStateChanged += value; }
            remove { Framework.GlobalResources.WebHelper.ConnectedToInternetStateChanged -= value; }
        }

        public static bool IsConnectedToInternet
        {
            get
            {
                var forceInternetStatus = ConfigurationManager.AppSettings["ForceInternetConnection"];

                // The ForceInternetConnection app setting overrides detection and is compared
                // case-insensitively. "AlwaysOn" gives true and "AlwaysOff" gives false. Any other
                // non-blank value, such as "yes", falls through to the framework check.
                if (!string.IsNullOrWhiteSpace(forceInternetStatus))
                {
                    if (forceInternetStatus.ToLower(CultureInfo.InvariantCulture) == "alwayson")
                    {
                        return true;
                    }

                    if (forceInternetStatus.ToLower(CultureInfo.InvariantCulture) == "alwaysoff")
                    {
                        return false;
                    }
                }

                return Framework.GlobalResources.WebHelper.IsConnectedToInternet;
            }
        }
        public static void LaunchDefaultBrowser(string url)
        {
            // The browser is started only when connected, as judged by IsConnectedToInternet
            // including its override; otherwise the no-internet message is shown and nothing is
            // launched.
            if (IsConnectedToInternet)
            {
                try
                {
                    // Starts the framework's default browser executable with the url as its
                    // argument; any failure to start is caught and shown as a localized error
                    // message instead of being thrown.
                    Process.Start(Framework.GlobalResources.WebHelper.GetDefaultBrowser(), url);
                }
                catch (Exception)
                {
                    var title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WebHelper_LaunchDefaultBrowser_BrowserLaunchingError_Title);
                    var message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WebHelper_LaunchDefaultBrowser_BrowserLaunchingError_Instructions);
                    SimpleCustomWpfMessageBox.Show(title, message);
                }
            }
            else
            {
                var title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WebHelper_LaunchDefaultBrowser_BrowserNotLaunched_NoInternet_Title);
                var message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WebHelper_LaunchDefaultBrowser_BrowserNotLaunched_NoInternet_Instructions);
                SimpleCustomWpfMessageBox.Show(title, message);
            }
        }
    }
}
