using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Win32;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.nFusionUpdater.ApplicationHelper;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.nFusionUpdater.Common;
using System.Threading;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.Main.Directors
{
    public class UpdaterDirector
    {
        private static readonly IBasicLog m_log = BasicLogManager.GetLogger(typeof(UpdaterDirector));

        #region Private classes/static fields
        private const string inspireApplicationName = "Inspire OS";
        private static bool m_isUpdaterAllowed;
        private static bool m_isUpdaterAllowedHasBeenEvaluated = false;
        #endregion
        #region Constructor

        /// <summary>
        /// The static constructor starts one background worker per process, on first use of this
        /// class.
        /// </summary>
        static UpdaterDirector()
        {
            BackgroundWorker initializationWorker = new BackgroundWorker();
            initializationWorker.DoWork += new DoWorkEventHandler(initializationWorker_DoWork);
            initializationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(initializationWorker_RunWorkerCompleted);
            initializationWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Returns the application name for the updater.
        /// </summary>
        public static string GetUpdaterApplicationName()
        {
            return Updater.GetApplicationName();
        }
        #endregion
        #region Register/Unregister with the Updater

        public static void Register()
        {
            try
            {
                // Registration is tried only while a visible or invisible updater is running;
                // remoting failures are ignored.
                if (Updater.IsUpdaterRunning() || Updater.IsUpdaterInvisibleRunning())
                {
                    Updater.RegisterApplication(inspireApplicationName);
                    SetApplicationProperties();
                }
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
            
            }
        }

        public static void Unregister()
        {
            try
            {
                if (Updater.IsUpdaterRunning() || Updater.IsUpdaterInvisibleRunning())
                {
                    Updater.UnregisterApplication(inspireApplicationName);
                }
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
            
            }
        }

        #endregion
        #region Uninstall the updater

        /// <summary>
        /// Can the application/machine uninstall the updater.
        /// 
        /// Here we check to see if the uninstall reg string exists, but we don't care about the value.
        /// </summary>
        /// <returns></returns>
        internal static bool CanUninstallUpdater()
        {
            // Only whether an uninstall string exists is checked; its content is not checked.
            return !string.IsNullOrEmpty(GetUpdaterUninstallString());
        }

        /// <summary>
        /// Uninstalls the updater from the current machine.  If the user hits no, nothing happens.
        /// </summary>
        /// <returns></returns>
        internal static bool UninstallUpdater()
        {
            string message = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.uninstallUpdaterAsk_qry), GetUpdaterApplicationName());
            string messageTitle = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.uninstallUpdaterAskTitle), GetUpdaterApplicationName());

            string result = SimpleCustomWpfMessageBox.Show(message, messageTitle, MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question);

            // Any answer other than Yes returns false with no other action.
            if (result == CustomMessageBoxResult.Yes)
            {
                string msiString = GetUpdaterUninstallString();

                if(!string.IsNullOrEmpty(msiString))
                {
                    //msi string version is: MsiExec.exe /I{D7FA63D3-62A5-4F2C-87CC-91A1ED6DC504}
                    //        But we need it to be: MsiExec.exe /x{D7FA63D3-62A5-4F2C-87CC-91A1ED6DC504} /qb
                    msiString = msiString.Replace("/I", "/x") + " /qb";

                    // Splits at the first space into the executable and its arguments; the string
                    // is assumed to contain a space.
                    string processArgument = msiString.Substring(msiString.IndexOf(" ") + 1);
                    string processFilepath = msiString.Substring(0, msiString.IndexOf(" "));

                    try
                    {
                        System.Diagnostics.Process process = System.Diagnostics.Process.Start(processFilepath, processArgument);

                        // True means only that the uninstaller process was started, not that the
                        // uninstall finished.
                        return true;
                    }
                    catch (System.ComponentModel.Win32Exception e1)
                    {
                        m_log.Error("Uninstalling Updater", e1);
                    }
                    catch (SystemException e2)
                    {
                        m_log.Error("Uninstalling Updater", e2);
                    }
                }
                else
                {
                    //If no msiString, tell the user that the updater could not be located for
                    //uninstall.  Typically this will be caused by either
                    //  A) Manual uninstall (search control panel -> software for nFusionUpdater)
                    //  B) Registry Wiper

                    message = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.uninstallUpdaterCouldNotLocateMSI), GetUpdaterApplicationName());

                    SimpleCustomWpfMessageBox.Show(message, messageTitle, MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
                }               
            }

            return false;
        }

        /// <summary>
        /// Returns the UninstallString key value for the nFusion (Foundation*) installer application.  This is
        /// what is used for uninstalling Foundation from the machine.
        /// 
        /// CLIENT: MsiExec.exe /I{D7FA63D3-62A5-4F2C-87CC-91A1ED6DC504}
        /// ADMIN:  MsiExec.exe /I{450A7F98-DC88-4FB5-B340-D43AD3BC062E}
        /// 
        /// *Foundation is an old name for the updater.
        /// </summary>
        /// <returns></returns>
        private static string GetUpdaterUninstallString()
        {
            string uninstallString = null;       
            string updaterName = GetUpdaterApplicationName();

            //On 32 bit machines HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall

            //On 64 bit machines HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall

            try
            {
                // This opens only the registry view the process runs in; the other path noted
                // above is not searched.
                RegistryKey rkAllApplications = Registry.LocalMachine.OpenSubKey (@"Software\Microsoft\Windows\CurrentVersion\Uninstall", false);

                foreach (string applicationKeyName in rkAllApplications.GetSubKeyNames())
                {
                    RegistryKey rkApplication = rkAllApplications.OpenSubKey(applicationKeyName, false);

                    //Not all uninstall items have a display name...
                    if( new List<string>(rkApplication.GetValueNames()).Contains("DisplayName") )
                    {
                        string displayName = (string)rkApplication.GetValue("DisplayName");

                        // Accepts the updater name alone or with " Client" appended, and the first
                        // match found wins.
                        if (displayName == updaterName || displayName == updaterName + " Client")
                        {
                            // If the matching entry has no UninstallString, the result is null,
                            // which CanUninstallUpdater reports as false.
                            uninstallString = (string)rkApplication.GetValue("UninstallString");
                            break;
                        }
                    }
                }

            }
            catch
            {
                //Swallow the exception.
                //  Technically this catch block will only be reached when some type
                //  of registry permission issue occurs...
            }

            return uninstallString;
        }
        #endregion

        #region Helpers
        public static bool IsUpdaterAvailable()
        {
            bool result = false;

            try
            {
                // IsUpdaterRunning is not called when the updater is not allowed, because &&
                // short-circuits.
                result = IsUpdaterAllowed() && IsUpdaterRunning();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {

            }
            catch (Exception e)
            {
                m_log.Error("IsUpdaterAvailable", e);
            }

            return result;
        }

        public static bool IsInvisibleUpdaterAvailable()
        {
            bool result = false;

            try
            {
                result = IsUpdaterAllowed() && IsUpdaterInvisibleRunning();
            }
            catch (System.Runtime.Remoting.RemotingException)
            {

            }
            catch (Exception e)
            {
                m_log.Error("IsInvisibleUpdaterAvailable", e);
            }

            return result;
        }

        //The updater call is made on a separate thread (a so called "thread shim").
        //Here is a discussion on cross thread calls via .NET remoting.
        //http://www.developmentnow.com/g/59_2004_10_0_0_563248/Instantiating-a-remote-object-on-demand.htm
        public static bool IsUpdaterRunning()
        {
            bool isUpdaterRunning=false;
            Exception threadException = null;

            // The remoting call runs on a new thread and is joined, so the caller still blocks
            // until it returns.
            ThreadStart threadStart = new ThreadStart( delegate()
            {
                // An exception thrown in this delegate is caught here and rethrown in the caller
                // after the join.
                try { isUpdaterRunning = Updater.IsUpdaterRunning(); }
                catch (Exception e) { threadException = e; }
            });

            Thread shimThread = new Thread(threadStart);
            shimThread.Start();
            shimThread.Join();
            if (threadException != null) throw threadException;

            m_log.Info("isUpdaterRunning = " + isUpdaterRunning);
            return isUpdaterRunning;
        }

        //The updater call is made on a separate thread (a so called "thread shim").
        //Here is a discussion on cross thread calls via .NET remoting.
        //http://www.developmentnow.com/g/59_2004_10_0_0_563248/Instantiating-a-remote-object-on-demand.htm
        public static bool IsUpdaterInvisibleRunning()
        {
            bool isUpdaterRunning = false;
            Exception threadException = null;

            ThreadStart threadStart = new ThreadStart(delegate()
            {
                try { isUpdaterRunning = Updater.IsUpdaterInvisibleRunning(); }
                catch (Exception e) { threadException = e; }
            });

            Thread shimThread = new Thread(threadStart);
            shimThread.Start();
            shimThread.Join();
            if (threadException != null) throw threadException;

            m_log.Info("isUpdaterInvisibleRunning = " + isUpdaterRunning);
            return isUpdaterRunning;
        }

        public static bool IsInspireRegistered()
        {
            bool isInspireRegistered = false;

            // Reports false without asking the updater when only the invisible updater is running.
            if (IsUpdaterRunning())
            {
                try
                {
                    isInspireRegistered = Updater.IsApplicationRegistered(inspireApplicationName);
                    m_log.Info("isInspireRegistered = " + isInspireRegistered);
                }
                catch (System.Runtime.Remoting.RemotingException)
                {
                }
            }

            return isInspireRegistered;
        }

        public static bool IsUpdaterAllowed()
        {
            // The result is worked out once and cached for the life of the process; a later change
            // of audience or OS is not picked up.
            if (!m_isUpdaterAllowedHasBeenEvaluated)
            {
                // The audience is checked first, so the OS is not checked for the "VA" audience.
                m_isUpdaterAllowed = IsTargetAudienceSupportedByUpdater() && IsOperatingSystemUpdaterable();

                m_isUpdaterAllowedHasBeenEvaluated = true;
            }

            return m_isUpdaterAllowed;
        }

        static void initializationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Let the splash screen get up and running...
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(60));

            // Runs 60 seconds after the class is first used; properties are pushed only if the
            // visible updater is allowed and running.
            if (IsUpdaterAvailable())
            {
                SetApplicationProperties();
            }
        }

        static void initializationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker initializationWorker = sender as BackgroundWorker;
            if (initializationWorker != null)
            {
                initializationWorker.Dispose();
            }
        }


        private static bool IsTargetAudienceSupportedByUpdater()
        {
            // for targetAudience  -- Note that all locales are updateable now
            bool isAudienceUpdaterable = true;
            // The comparison ignores case, so "va" is also excluded.
            if (IsCurrentTargetAudience("VA"))
            {
                isAudienceUpdaterable = false;
            }

            //For locale
            GeneralTabUserPreferencesFacade upff = new GeneralTabUserPreferencesFacade();

            m_log.Info("isAudienceUpdaterable = " + isAudienceUpdaterable);
            m_log.Info("TargetAudience = " + upff.TargetAudience);
            m_log.Info("Locale = " + upff.Locale);

            return isAudienceUpdaterable;
        }

        private static bool IsCurrentTargetAudience(string targetAudience)
        {
            return string.Compare(CurrentTargetAudience, targetAudience, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        private static bool IsCurrentLocale(string locale)
        {
            return string.Compare(CurrentLocale, locale, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        private static bool IsOperatingSystemUpdaterable()
        {
            bool isOperatingSystemUpdaterable = false;

            Version winXpOSVersion = new Version(5, 1, 2600);
            // Requires an NT platform at version 5.1.2600 or later; for example 6.1.7601 passes
            // and 5.0 fails.
            isOperatingSystemUpdaterable = (Environment.OSVersion.Platform == PlatformID.Win32NT) && (Environment.OSVersion.Version >= winXpOSVersion);

            m_log.Info("isOperatingSystemUpdaterable = " + isOperatingSystemUpdaterable);
            m_log.Info(Environment.OSVersion.ToString());

            return isOperatingSystemUpdaterable;
        }          

        #endregion

        #region InspireApplicationProperties

        public static void SetApplicationProperties()
        {
            // Ensure the inspire application registered with the updater.  Typically this is called immediately
            //      after registering with the updater, but in certain cases, registering w/o setting properties under
            //      the application name needs to happen (SetApplicationProperties), so we need to check if the app is
            //      registered first.
            if (!Updater.IsApplicationRegistered(inspireApplicationName))
            {
                Updater.AddApplication(inspireApplicationName);
            }

            Updater.SetApplicationProperty(inspireApplicationName, "Version", "System.Version", CurrentVersion);
            Updater.SetApplicationProperty(inspireApplicationName, "manufacturer", "System.String", CurrentManufacturer);
            Updater.SetApplicationProperty(inspireApplicationName, "targetAudience", "System.String", CurrentTargetAudience);
            Updater.SetApplicationProperty(inspireApplicationName, "locale", "System.String", CurrentLocale);
            // Add the Vendor Account Numbers to the Updater Application Properties
            Updater.SetApplicationProperty(inspireApplicationName, "BillToAccountNumber", "System.String", BillToAccountNumber);
            Updater.SetApplicationProperty(inspireApplicationName, "ShipToAccountNumber", "System.String", ShipToAccountNumber);
            Updater.SetApplicationProperty(inspireApplicationName, "Country", "System.String", Country);
        }

        private static string CurrentVersion
        {
            get
            {
                string inspireVersionString = new VersionNumberProvider(CurrentManufacturer, PFSVersionManager.Instance.VersionDisplayText).InspireAssemblyVersion;

                try
                {
                    // An unknown or unparsable version is reported as "0.0" instead of throwing.
                    if (inspireVersionString.Equals(VersionNumberProvider.UnknownVersion))
                    {
                        m_log.Info("UpdaterDirector - Invalid Inspire version: " + inspireVersionString);
                        return new Version(0, 0).ToString();
                    }
                    // For example "4.2.1" comes back as "4.2.1", while "abc" throws an
                    // ArgumentException and gives "0.0".
                    return new Version(inspireVersionString).ToString();
                }
                catch (ArgumentException)
                {
                    m_log.Info("UpdaterDirector - Invalid Inspire version: " + inspireVersionString);
                    return new Version(0, 0).ToString();
                }
            }
        }

        private static string CurrentManufacturer
        {
            get { return PFSVersionManager.Instance.Manufacturer; }
        }

        private static string CurrentTargetAudience
        {
            get { return Zenrovio.Translation.TranslationManager.TargetAudience; }
        }

        private static string CurrentLocale
        {
            get { return Zenrovio.Translation.TranslationManager.Locale; }
        }

        private static string BillToAccountNumber
        {
            get
            {
                // Load Shipping Facade.
                ShippingTabUserPreferencesFacade shippingFacade = new ShippingTabUserPreferencesFacade();

                // Get Bill To Account.
                return shippingFacade.BillToAccountNumber;
            }
        }

        private static string ShipToAccountNumber
        {
            get
            {
                // Load Shipping Facade.
                ShippingTabUserPreferencesFacade shippingFacade = new ShippingTabUserPreferencesFacade();

                // Return Ship To Account.
                return shippingFacade.ShipToAccountNumber;
            }
        }

        private static string Country
        {
            get
            {
                // Load Country Info from General Facade.
                GeneralTabUserPreferencesFacade generalFacade = new GeneralTabUserPreferencesFacade();

                // Return Country.
                return generalFacade.Country;
            }
        }

        #endregion

        internal static void CheckForUpdates()
        {
            Updater.CheckForUpdates();
        }

        public static string UpdaterClientID
        {
            get
            {
                return Updater.GetClientID();
            }
        }
    }
}
