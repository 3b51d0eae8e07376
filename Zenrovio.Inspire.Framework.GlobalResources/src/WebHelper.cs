/*
 * Reports network availability and finds the executable of the user's default web browser in the
 * Windows registry. IsConnectedToInternet is seeded when the class is first used and kept current
 * by a NetworkAvailabilityChanged handler. The public event passes subscribers straight to that
 * same system event. GetDefaultBrowser tries the per-user URL association on Windows NT 6 and
 * later, or the HTTP class command elsewhere, and falls back to a fixed Internet Explorer path;
 * each candidate must exist on disk before it is returned.
 */
using System;
using System.IO;
using Microsoft.Win32;
using log4net;
using System.Net.NetworkInformation;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    public static class WebHelper
    {
        #region Public Members

        /// <summary>
        /// Occurs when [connected to internet state changed].
        /// </summary>
        public static event NetworkAvailabilityChangedEventHandler ConnectedToInternetStateChanged
        {
            // The static constructor runs before the first add, so the handler that updates
            // IsConnectedToInternet is subscribed first and subscribers see the updated value when
            // they are called.
            add
            {
                NetworkChange.NetworkAvailabilityChanged += value;
            }
            remove
            {
                NetworkChange.NetworkAvailabilityChanged -= value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected to internet.
        /// </summary>
        public static bool IsConnectedToInternet
        {
            get;
            private set;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes static members of the <see cref="WebHelper"/> class.
        /// </summary>
        static WebHelper()
        {
            // Initial value from the system; later changes arrive only through the handler below.
            IsConnectedToInternet = NetworkInterface.GetIsNetworkAvailable();

            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
                {
                    IsConnectedToInternet = e.IsAvailable;
                };
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Gets the name of the default browser.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Default browser not found</exception>
        public static string GetDefaultBrowser()
        {
            string browserName;
            // Any exception from either registry lookup is swallowed here, so registry failures
            // fall through to the Internet Explorer fallback.
            try
            {
                // First test for vista and greater
                if(Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
                {
                    // When the path found here does not exist, the code goes on to the Internet
                    // Explorer fallback rather than trying the XP lookup.
                    browserName = GetDefaultBrowserForVistaAndLater();
                    if (File.Exists(browserName))
                    {
                        return browserName;
                    }
                }
                else
                {
                    // Possibly XP lets test there
                    browserName = GetDefaultBrowserForXP();
                    if (File.Exists(browserName))
                    {
                        return browserName;
                    }
                }
            }
            catch { }

            // Fall back to IE
            browserName = GetIEBrowser();
            if (File.Exists(browserName))
            {
                return browserName;
            }

            // Reached only when neither the registry lookup nor the fixed path gives an existing
            // file.
            LogManager.GetLogger(typeof(WebHelper)).Info("Unable to find a suitable web browser");
            throw new NotSupportedException("Default browser not found");
        }

        /// <summary>
        /// Reads the ProgId the user chose for http links, then that ProgId's open command under
        /// HKEY_CLASSES_ROOT. A missing UserChoice key or Progid value throws here and is caught by
        /// GetDefaultBrowser; a missing command key returns an empty string.
        /// </summary>
        private static string GetDefaultBrowserForVistaAndLater()
        {
            string strProgId;
            using (RegistryKey userChoiceKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\http\\UserChoice"))
            {
                object progId = userChoiceKey.GetValue("Progid");
                strProgId = progId.ToString();
            }

            string strKeyPath = strProgId + "\\shell\\open\\command";

            string strBrowserShellPath = string.Empty;
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(strKeyPath))
            {
                if (key == null)
                {
                    return "";
                }

                try
                {
                    // Trim parameters off the end.
                    strBrowserShellPath = key.GetValue(null).ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "");
                    // Example: the command "C:\Apps\Web\web.exe" --url "%1" becomes
                    // c:\apps\web\web.exe --url %1 after lowercasing and quote removal, and is
                    // then cut just after the last .exe to c:\apps\web\web.exe.
                    if (!strBrowserShellPath.EndsWith(".exe"))
                    {
                        strBrowserShellPath = strBrowserShellPath.Substring(0, strBrowserShellPath.LastIndexOf(".exe", StringComparison.Ordinal) + ".exe".Length);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.GetLogger(typeof(WebHelper)).Info("Exception while getting default browser (Vista or greater) name from registry: " + ex.Message);
                    return String.Empty;
                }
            }
            return strBrowserShellPath;
        }

        /// <summary>
        /// Gets the name of the default browser on Windows XP systems.
        /// </summary>
        /// <returns>the name of the default browser on Windows XP systems.</returns>
        private static string GetDefaultBrowserForXP()
        {
            string strBrowserShellPath = String.Empty;
            // Declared outside the try so the finally block can close it after both success and
            // failure.
            RegistryKey key = null;
            try
            {
                // Reads the default value of the HTTP class's open command; any failure is logged
                // and yields an empty string.
                const string httpKeyPath = @"HTTP\shell\open\command";
                // Open a subKey as read-only
                key = Registry.ClassesRoot.OpenSubKey(httpKeyPath, false);
                // Trim parameters off the end.
                strBrowserShellPath = key.GetValue(null).ToString().ToLower(System.Globalization.CultureInfo.InvariantCulture).Replace("\"", "");
                // Same trimming as the NT 6 path: the text is lowercased, quotes are stripped, and
                // it is cut after the last .exe when the command carries arguments.
                if (!strBrowserShellPath.EndsWith("exe"))
                {
                    strBrowserShellPath = strBrowserShellPath.Substring(0, strBrowserShellPath.LastIndexOf(".exe") + 4);
                }
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(typeof(WebHelper)).Info("Exception while getting default browser(XP) name from registry: " + ex.Message);
                return String.Empty;
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
            return strBrowserShellPath;
        }

        /// <summary>
        /// Gets the name of the IE browser.
        /// </summary>
        /// <returns>the name of the IE browser.</returns>
        private static string GetIEBrowser()
        {
            // Only this one fixed path is checked; an empty string tells GetDefaultBrowser that no
            // browser was found.
            if (File.Exists(@"C:\Program Files\Internet Explorer\iexplore.exe"))
            {
                return @"C:\Program Files\Internet Explorer\iexplore.exe";
            }
            else
            {
                return String.Empty;
            }
        }
        #endregion
    }
}
