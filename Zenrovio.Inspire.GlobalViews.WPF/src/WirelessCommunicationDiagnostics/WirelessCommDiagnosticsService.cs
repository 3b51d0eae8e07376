namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Xml;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Core;
    using log4net.Layout;
    using log4net.Repository;
    using Microsoft.Win32;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Framework.Communications;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using SR = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;

    /// <summary>
    /// Defines an object that provides functionality to test wireless communications of a programmer and an aid
    /// </summary>
    public class WirelessCommDiagnosticsService : IWirelessCommDiagnosticsService
    {
        #region Private Data Members

        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(WirelessCommDiagnosticsService));

        // the name of the appender we will add to the logger
        private const string APPENDER_NAME = "WirelessDiagnosticsAppender";

        // whether or not we've currently got an appender hooked up to our logger
        private bool _appenderCreated;

        // the original log level we had, prior to our creation of the appender
        private Level _originalLogLevel;

        /// <summary>
        /// Communication controller object
        /// </summary>
        private ICommunicationsController _commController;

        /// <summary>
        /// Communication manager object
        /// </summary>
        private ICommunicationsMgr _commMgr;

        /// <summary>
        /// The handle to the HIA agent
        /// </summary>
        private CommunicationAgent _agent;

        /// <summary>
        /// Defines which side to use for this communications test
        /// </summary>
        private const Side _sideToUse = Side.Both;

        /// <summary>
        /// The selected programmer type (either <see cref="ProgrammerType.Sharc1"/> or <see cref="ProgrammerType.Sharc2"/>),
        /// or <see cref="ProgrammerType.None"/> if no programmer is selected
        /// </summary>
        private ProgrammerType _selectedProgrammerType;

        /// <summary>
        /// The audiology instrument that has been selected
        /// </summary>
        private IAudiologyInstrument _instrument;

        /// <summary>
        /// The wireless aid discovery that has been selected
        /// </summary>
        private WirelessAidDiscoveryInfo _discovery;

        /// <summary>
        /// The channel date retrieved
        /// </summary>
        private XmlDocument _channelData;

        /// <summary>
        /// The distance the programmer is from the hearing aid in feet
        /// </summary>
        private int _distanceTest;

        /// <summary>
        /// The starting programmer stats for the one foot test
        /// </summary>
        private XmlDocument _programmerStartingStats_OneMeter;

        /// <summary>
        /// The ending programmer stats for the one foot test
        /// </summary>
        private XmlDocument _programmerEndingStats_OneMeter;

        /// <summary>
        /// The starting programmer stats for the three foot test
        /// </summary>
        private XmlDocument _programmerStartingStats_ThreeMeter;

        /// <summary>
        /// The ending programmer stats for the three foot test
        /// </summary>
        private XmlDocument _programmerEndingStats_ThreeMeter;

        /// <summary>
        /// The starting aid stats for the one foot test
        /// </summary>
        private XmlDocument _aidStartingStats_OneMeter;

        /// <summary>
        /// The ending aid stats for the one foot test
        /// </summary>
        private XmlDocument _aidEndingStats_OneMeter;

        /// <summary>
        /// The starting aid stats for the three foot test
        /// </summary>
        private XmlDocument _aidStartingStats_ThreeMeter;

        /// <summary>
        /// The ending aid stats for the three foot test
        /// </summary>
        private XmlDocument _aidEndingStats_ThreeMeter;

        /// <summary>
        /// Holds the results of all the tests, for SMR..
        /// </summary>
        private readonly StringBuilder testResults = new StringBuilder();

        #endregion Private Members

        // methods to handle custom wireless communications diagnostic logging

        private static String getPreamble()
        {
            return "WirelessCommDiagnosticsService:";
        }

        /// <summary>
        /// Every message checks IsInfoEnabled and is prefixed with the class name. During
        /// diagnostics the root is DEBUG, so these entries always pass.
        /// </summary>
        private static void LogInfoEntry(String message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        /// <summary>
        /// Creates and activates our diagnostics file appender
        /// </summary>
        private void CreateDiagnosticsAppender()
        {
            // bail if we already have one
            if (_appenderCreated)
            {
                // The guard keeps a second Begin call from overwriting _originalLogLevel with the
                // already forced DEBUG level and from adding a duplicate appender.
                return;
            }

            FileAppender fileAppender = new FileAppender();
            fileAppender.Name = APPENDER_NAME;
            fileAppender.File = Path.Combine(AppSettings.LocalApplicationDataDirectory, "WirelessDiagnostics.log");
            // AppendToFile is false, so each run truncates the file and keeps only the latest
            // session for support staff.
            fileAppender.AppendToFile = false;
            fileAppender.Encoding = Encoding.UTF8;

            PatternLayout layout = new PatternLayout();
            layout.ConversionPattern = "%-5p [%d{MM/dd HH:mm:ss.ff}] - %m%n";
            // The layout must be activated before it is assigned, or the conversion pattern is not
            // parsed.
            layout.ActivateOptions();
            fileAppender.Layout = layout;

            // ActivateOptions must run after all properties are set. It opens the file, and
            // settings changed afterwards are not applied.
            fileAppender.ActivateOptions();

            // The cast to the Hierarchy logger is needed to reach the root logger. It assumes
            // log4net is running its default hierarchy repository, and any other repository type
            // makes the cast throw.
            var logger = (log4net.Repository.Hierarchy.Logger)m_log.Logger;

            // log level is usually set at the root
            _originalLogLevel = logger.Hierarchy.Root.Level;
            // Root is forced to DEBUG so the Info entries from this service reach the file
            // appender even when the app runs at a higher level. The saved level is put back in
            // DestroyDiagnosticsAppender, so the two must stay paired or the whole application
            // keeps logging at DEBUG.
            logger.Hierarchy.Root.Level = logger.Hierarchy.LevelMap["DEBUG"];
            // The appender is attached to the root, not to this class's logger, so every logger in
            // the process writes to WirelessDiagnostics.log while the diagnostics run.
            logger.Hierarchy.Root.AddAppender(fileAppender);

            // The flag is set only after the appender is attached, so a throw above leaves no
            // half-created state that Destroy would try to undo.
            _appenderCreated = true;

            string configFilepath = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            string exeFilename = AppDomain.CurrentDomain.FriendlyName;

            m_log.Info("==========================================================================");
            m_log.Info("Starting Communication Diagnostics, Config file: " + configFilepath);
            m_log.Info("Application FileName: " + exeFilename);
            m_log.Info("Operating System: " + Environment.OSVersion.VersionString);
            m_log.Info("==========================================================================\r\n");

            // log all assemblies already loaded
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                // Dynamic assemblies have no file location, and reading Location on one is not
                // meaningful, so they are skipped.
                if (!assembly.IsDynamic)
                {
                    m_log.Info("Assembly already loaded: " + assembly.Location);
                }
            }
        }

        private void DestroyDiagnosticsAppender()
        {
            if (!_appenderCreated)
            {
                // Without a matching Create there is no saved level, and restoring the default
                // null would clear the root level.
                return;
            }

            // These lines are written before the appender is removed so the closing banner lands
            // in the diagnostics file.
            m_log.Info("==========================================================================");
            m_log.Info("Ending Communication Diagnostics");
            m_log.Info("==========================================================================\r\n");

            var logger = (log4net.Repository.Hierarchy.Logger)m_log.Logger;
            // The appender is removed by name, which matches APPENDER_NAME set at creation.
            IAppender removedAppender = logger.Hierarchy.Root.RemoveAppender(APPENDER_NAME);
            if (removedAppender != null)
            {
                removedAppender.Close();
            }
            logger.Hierarchy.Root.Level = _originalLogLevel;

            _appenderCreated = false;
        }

        /// <summary>
        /// The handle currently being used for communications before the wireless diagnostic comm test
        /// </summary>
        private string _previousProgrammerHandle = string.Empty;

        /// <summary>
        /// Initializes a new instance of the WirelessCommDiagnosticsService class.
        /// </summary>
        /// <param name="commController">Defines the communications controller object.</param>
        public WirelessCommDiagnosticsService(ICommunicationsController commController)
        {
            _commController = commController;

            //will be used to keep track of which tests have been run and the respective out come
            //start new test
            this.testResults.Append("\n***** Test Results Begin *****\n");
        }

        /// <summary>
        /// Gets the audiology instrument object associated with the connection to the aid
        /// </summary>
        public IAudiologyInstrument Instrument
        {
            get
            {
                if (_instrument == null)
                {
                    if (Agent == null)
                    {
                        return null;
                    }

                    // When no instrument exists for both sides, the left side is used as a
                    // fallback. The result is cached, so later calls return the same instrument
                    // until DisconnectAndDisposeInstrument clears it.
                    _instrument = Agent.GetAudiologyInstrument(_sideToUse) ?? Agent.GetAudiologyInstrument(Side.Left);
                }

                return _instrument;
            }
        }

        /// <summary>
        /// Gets the comm manager
        /// </summary>
        public ICommunicationsMgr CommMgr
        {
            // _commMgr is only set after DetectAndSelectWirelessProgrammer succeeds. Before that,
            // the current global manager is used.
            get { return _commMgr ?? CommunicationsMgr.CurrentManagerInstance; }
        }

        /// <summary>
        /// Gets the communication agent
        /// </summary>
        public CommunicationAgent Agent
        {
            get { return CommMgr.Agent; }
        }

        /// <summary>
        /// Begins to log the wireless programmer communication diagnostic data
        /// </summary>
        public void BeginDiagnosticsLogging()
        {
            CreateDiagnosticsAppender();
        }

        /// <summary>
        /// Ends the logging of the wireless programmer communication diagnostic data
        /// </summary>
        public void EndDiagnosticsLogging()
        {
            //End test results string and tack onto the log
            this.testResults.Append("***** Test Results End *****");
            // The results and statistics are flushed while the appender is still attached.
            // Swapping these two calls would send the summary only to the normal logs.
            LogDiagnosticResults();
            DestroyDiagnosticsAppender();
        }

        /// <summary>
        /// Stop any existing wireless comms going on
        /// </summary>
        public void StopExistingCommunications()
        {
            // The current handle is saved first so RestartPreviousCommunications can reselect it
            // after the test changes the current programmer.
            _previousProgrammerHandle = CommMgr.ProgrammerHandle;
            // GetSharcHandle also sets _selectedProgrammerType as a side effect, and
            // CheckProgrammerDeviceDriver depends on that value.
            string sharcHandle = this.GetSharcHandle();

            // With no selected wireless programmer, nothing is stopped and existing communications
            // stay as they are.
            if (string.IsNullOrEmpty(sharcHandle) == false)
            {
                if (CommunicationsMgr.FromProgrammerHandle(sharcHandle) != null)
                {
                    CommunicationsMgr.SetCurrentProgrammer(sharcHandle);
                    _commController.CleanupAllNonFittingProgrammers();
                }
                else
                {
                    // No manager exists for this handle, so the current one is cleared and
                    // non-fitting programmers are cleaned up before a fresh single programmer is
                    // started.
                    CommunicationsMgr.SetCurrentProgrammer(null);

                    _commController.CleanupAllNonFittingProgrammers();

                    // maybe Inspire got into a state where the comm director is not instanced
                    _commController.StartSingleProgrammer(sharcHandle);
                }
            }
        }

        /// <summary>
        /// Starts the communications up again, if there were existing communications going on before logging started
        /// </summary>
        public void RestartPreviousCommunications()
        {
            //Going to clean up all programmers and start the previous one.
            CommunicationsMgr.SetCurrentProgrammer(null);
            // The current programmer is cleared first so the manager collection rebuilds without
            // the diagnostic programmer before the saved handle is reselected.
            _commController.UpdateManagerCollection();
            // If no programmer was active before, this reselects an empty or null handle.
            CommunicationsMgr.SetCurrentProgrammer(_previousProgrammerHandle);
        }

        /// <summary>
        /// Retrieves the handle to the current wireless programmer
        /// </summary>
        /// <returns>The handle to the wireless programmer</returns>
        public string GetSharcHandle()
        {
            // locate the first wireless programmer.
            foreach (var detProgrammer in MachineConfigurationData.Instance.DetectedProgrammers)
            {
                // The first entry that is wireless, selected and whose handle names a known
                // programmer type wins. Later matches are ignored.
                if (detProgrammer.IsWireless && detProgrammer.IsSelected)
                {
                    if ((detProgrammer.Handle.IndexOf("USBWirelessProgrammer") != -1) ||
                        (detProgrammer.Handle.IndexOf("Sharc2Programmer") != -1))
                    {
                        // The substring "Sharc2" decides the type, and any other matching handle
                        // counts as Sharc1.
                        _selectedProgrammerType = detProgrammer.Handle.Contains("Sharc2") ? ProgrammerType.Sharc2Programmer : ProgrammerType.Sharc1;

                        return detProgrammer.Handle;
                    }
                }
            }

            // An empty string, never null, means no programmer was found, and callers test it with
            // IsNullOrEmpty.
            return String.Empty;
        }

        /// <summary>
        /// Checks to see if the driver associated with the current programmer instance is available
        /// </summary>
        /// <returns>Whether or not the driver was available.  The method may throw an exception if 
        /// this is not available.</returns>
        public bool CheckProgrammerDeviceDriver()
        {
            LogInfoEntry("Entering CheckProgrammerDeviceDriver()");

            //start sub-test
            this.testResults.Append(WirelessCommDiagnosticsService.CheckWirelessProgrammerTest_Name);
            try
            {
                // This depends on _selectedProgrammerType, which is None until GetSharcHandle
                // runs. None falls through to the Sharc1 registry key.
                string programmerName = _selectedProgrammerType == ProgrammerType.Sharc2Programmer ? "SHARC2Programmer" : "SHARCProgrammer";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Zenrovio Laboratories\" + programmerName);

                if (rk == null)
                {
                    this.testResults.Append(WirelessCommDiagnosticsService.CheckWirelessProgrammerTest_Fail);
                    return false;
                }

                // A missing Version value yields an empty string, and so does a value that is not
                // a string, because the as-cast gives null. Null differs from string.Empty, so a
                // non-string value counts as a pass.
                string driverVersion = rk.GetValue("Version", string.Empty) as string;
                if (driverVersion != string.Empty)
                {
                    this.testResults.Append(WirelessCommDiagnosticsService.CheckWirelessProgrammerTest_Pass);
                    return true;
                }

                else
                {
                    this.testResults.Append(WirelessCommDiagnosticsService.CheckWirelessProgrammerTest_Fail);
                    return false;
                }
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckWirelessProgrammerTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting CheckProgrammerDeviceDriver()");
            }
        }

        /// <summary>
        /// Detects and selects the wireless programmer if it is available
        /// </summary>
        /// <returns>Whether or not an error occurred while detecting and selecting the programmer</returns>
        public bool DetectAndSelectWirelessProgrammer()
        {
            LogInfoEntry("Entering DetectAndSelectWirelessProgrammer()");
            //begin sub-test
            this.testResults.Append(WirelessCommDiagnosticsService.DetectAndSelectWirelessProgrammerSubTest_Name);
            try
            {
                string sharcHandle = this.GetSharcHandle();
                if (String.IsNullOrEmpty(sharcHandle))
                {
                    this.testResults.Append(WirelessCommDiagnosticsService.DetectAndSelectWirelessProgrammerSubTest_Fail);

                    return false;
                }

                // Selecting the programmer replaces the current manager, so _commMgr is captured
                // right after. From then on CommMgr and Agent use this programmer.
                CommunicationsMgr.SetCurrentProgrammer(sharcHandle);
                _commMgr = CommunicationsMgr.CurrentManagerInstance;

                this.testResults.Append(WirelessCommDiagnosticsService.DetectAndSelectWirelessProgrammerSubTest_Pass);

                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.DetectAndSelectWirelessProgrammerSubTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting DetectAndSelectWirelessProgrammer()");
            }
        }

        /// <summary>
        /// Begins an asynchronous test to communicate with the wireless programmer
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <returns>
        /// Whether or not an error occurred while trying communicate with the programmer. If true,
        /// the callback will be called with a non-null AsyncResult, in which the aid selection method
        /// can be called.  Otherwise, the callback will be called with a null AsyncResult.
        /// </returns>
        public bool BeginCommunicateWithProgrammerFirmware(AsyncCallback callback)
        {
            try
            {
                LogInfoEntry("Entering CommunicateWithProgrammerFirmware()");

                //begins sub-test
                this.testResults.Append(WirelessCommDiagnosticsService.TalkToFirmwareSubTest_Name);
                if (Agent.IsProgrammerWireless())
                {
                    // The pass line is written in the matching End method. Here only the name is
                    // written, or a fail if the programmer is not wireless.
                    Agent.BeginGetWirelessProgrammerChannelData(callback);
                    return true;
                }

                this.testResults.Append(WirelessCommDiagnosticsService.TalkToFirmwareSubTest_Fail);

                return false;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.TalkToFirmwareSubTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting CommunicateWithProgrammerFirmware()");
            }
        }

        /// <summary>
        ///  Called by the BeginCommunicateWithProgrammerFirmware method upon the communication
        ///  completion.
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        /// <returns>Whether or not an error occurred during the communication</returns>
        public bool EndCommunicateWithProgrammerFirmware(IAsyncResult ar)
        {
            LogInfoEntry("Begin EndCommunicateWithProgrammerFirmware()");

            try
            {
                // The channel data result is discarded, so _channelData is never filled here and
                // the channel section logs "NO Data".
                Agent.EndGetWirelessProgrammerChannelData(ar);

                this.testResults.Append(WirelessCommDiagnosticsService.TalkToFirmwareSubTest_Pass);

                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.TalkToFirmwareSubTest_Fail);
                throw;
            }
            finally
            {
                LogInfoEntry("Exiting EndCommunicateWithProgrammerFirmware()");
            }
        }

        /// <summary>
        /// Begins an asynchronous method for checking the firmware version of the programmer
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <returns>Whether or not the beginning of the process was successful</returns>
        public bool BeginCheckProgrammerFirmwareVersion(AsyncCallback callback)
        {
            LogInfoEntry("Begin BeginCheckProgrammerFirmwareVersion()");

            //sub-test
            this.testResults.Append(WirelessCommDiagnosticsService.CheckProgrammerFirmwareVersionSubTest_Name);
            try
            {
                // The Begin methods return true once the request is queued. Pass or fail is
                // decided only in the matching End call.
                Agent.BeginReadProgrammerFirmwareVersion(callback, null);

                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckProgrammerFirmwareVersionSubTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting BeginCheckProgrammerFirmwareVersion()");
            }
        }

        /// <summary>
        /// Called by the BeginCheckProgrammerFirmwareVersion method upon the communication
        /// completion.
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        /// <returns>The resulting firmware version</returns>
        public string EndCheckProgrammerFirmwareVersion(IAsyncResult ar)
        {
            try
            {
                LogInfoEntry("Entering CheckProgrammerFirmwareVersion()");

                string firmwareVersion = Agent.EndReadProgrammerFirmwareVersion(ar);

                // The pass strings are format templates. Argument {0} receives the version read
                // from the device.
                this.testResults.Append(String.Format(CultureInfo.CurrentCulture,
                    WirelessCommDiagnosticsService.CheckProgrammerFirmwareVersionSubTest_Pass,
                    firmwareVersion));

                return firmwareVersion;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckProgrammerFirmwareVersionSubTest_Fail);
                throw;
            }
            finally
            {
                LogInfoEntry("Exiting CheckProgrammerFirmwareVersion()");
            }
        }

        /// <summary>
        /// Begins an asynchronous method for checking the hardware version of a programmer
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <returns>
        /// Whether or not an error occurred while trying to begin the asynchronous method.  If 
        /// true, the callback will be called with a non-null AsyncResult.
        /// </returns>
        public bool BeginCheckProgrammerHardwareVersion(AsyncCallback callback)
        {
            LogInfoEntry("Entering BeginCheckProgrammerHardwareVersion()");

            //begin sub-test
            this.testResults.Append(WirelessCommDiagnosticsService.CheckHardwareVersionSubTest_Name);
            try
            {
                Agent.BeginReadProgrammerHardwareVersion(callback, null);
                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckHardwareVersionSubTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting BeginCheckProgrammerHardwareVersion()");
            }
        }

        /// <summary>
        /// Called by the BeginCheckProgrammerHardwareVersion method upon the communication
        /// completion
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        /// <returns>The hardware version of the programmer.</returns>
        public string EndCheckProgrammerHardwareVersion(IAsyncResult ar)
        {
            LogInfoEntry("Entering EndCheckProgrammerHardwareVersion()");
            try
            {
                string hardwareVersion = Agent.EndReadProgrammerHardwareVersion(ar);

                this.testResults.Append(String.Format(CultureInfo.CurrentCulture,
                    WirelessCommDiagnosticsService.CheckHardwareVersionSubTest_Pass,
                    hardwareVersion));

                return hardwareVersion;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckHardwareVersionSubTest_Fail);
                throw;
            }
            finally
            {
                LogInfoEntry("Exiting EndCheckProgrammerHardwareVersion()");
            }
        }

        /// <summary>
        /// Begins an asynchronous method for checking the programmer RF profile
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <returns>
        /// Whether or not an error occurred while trying to begin the asynchronous method.  If 
        /// true, the callback will be called with a non-null AsyncResult.
        /// </returns>
        public bool BeginVerifyProgrammerRFProfile(AsyncCallback callback)
        {
            LogInfoEntry("Entering BeginVerifyProgrammerRFProfile()");

            //begin sub-test
            this.testResults.Append(WirelessCommDiagnosticsService.VerifyTheRFProfileSubTest_Name);

            try
            {
                Agent.BeginGetFrequencyBand(callback, null);

                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.VerifyTheRFProfileSubTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting BeginVerifyProgrammerRFProfile()");
            }
        }

        /// <summary>
        /// Called by the BeginVerifyProgrammerRFProfile method upon the communication
        /// completion
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        /// <returns>The frequency band of the programmer</returns>
        public byte EndVerifyProgrammerRFProfile(IAsyncResult ar)
        {
            try
            {
                LogInfoEntry("Entering EndVerifyProgrammerRFProfile()");
                byte frequencyBand = Agent.EndGetFrequencyBand(ar);

                this.testResults.Append(String.Format(CultureInfo.CurrentCulture,
                    WirelessCommDiagnosticsService.VerifyTheRFProfileSubTest_Pass,
                    frequencyBand));

                return frequencyBand;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.VerifyTheRFProfileSubTest_Fail);

                throw;
            }
            finally
            {
                LogInfoEntry("Exiting EndVerifyProgrammerRFProfile()");
            }
        }

        /// <summary>
        /// Checks to see the firmware version of the device
        /// </summary>
        /// <returns>The firmware version of the hearing aid.</returns>
        public string CheckDeviceFirmwareVersion()
        {
            try
            {
                LogInfoEntry("Entering CheckDeviceFirmwareVersion()");

                // The firmware version is formatted with 4 as the argument. This step appends
                // nothing to the test results, and exceptions pass straight to the caller.
                return Agent.ReadFirmwareVersion(Side.Both).FormattedForDisplay(4);
            }
            finally
            {
                LogInfoEntry("Exiting CheckDeviceFirmwareVersion()");
            }
        }

        /// <summary>
        /// Checks the discovery channels for interference.
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <returns>
        /// Whether or not the method successfully began.  If true, the callback will be 
        /// called with a non-null AsyncResult
        /// </returns>
        public bool BeginCheckDiscoveryChannelsForInterference(AsyncCallback callback)
        {
            try
            {
                LogInfoEntry("Entering BeginCheckDiscoveryChannelsForInterference()");

                //begin second sub-test
                this.testResults.Append(WirelessCommDiagnosticsService.CheckDiscoveryChannelsSubTest_Name);
                // No End method for discovery channel quality is shown, so the results hold only
                // this name or its fail line.
                Agent.BeginGetWirelessDiscoveryChannelQuality(callback);

                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckDiscoveryChannelsSubTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting BeginCheckDiscoveryChannelsForInterference()");
            }
        }

        /// <summary>
        /// Called by the BeginCheckDiscoveryChannelsForInterference method upon the
        /// communication completion
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        /// <returns>The channel quality percentage.</returns>
        public byte EndCheckDiscoveryChannelsForInterference(IAsyncResult ar)
        {
            LogInfoEntry("Entering EndCheckDiscoveryChannelsForInterference()");

            try
            {
                // Graded as the programming channels are: 11 or more passes.
                byte qualityPercentage = Agent.EndGetWirelessDiscoveryChannelQuality(ar);

                this.testResults.Append(qualityPercentage >= 11
                                            ? String.Format(CultureInfo.InvariantCulture,
                                                WirelessCommDiagnosticsService.CheckDiscoveryChannelsSubTest_Pass,
                                                qualityPercentage)
                                            : String.Format(CultureInfo.InvariantCulture,
                                                WirelessCommDiagnosticsService.CheckDiscoveryChannelsSubTest_Fail,
                                                qualityPercentage));
                return qualityPercentage;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckDiscoveryChannelsSubTest_Fail2);
                throw;
            }
            finally
            {
                LogInfoEntry("Exiting EndCheckDiscoveryChannelsForInterference()");
            }
        }

        /// <summary>
        /// Check programming channels for interference
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <returns>
        /// Whether or not the method successfully began.  If true, the callback will be 
        /// called with a non-null AsyncResult
        /// </returns>
        public bool BeginCheckProgrammingChannelsForInterference(AsyncCallback callback)
        {
            try
            {
                LogInfoEntry("Entering BeginCheckProgrammingChannelsForInterference()");
                //begin sub-test
                this.testResults.Append(WirelessCommDiagnosticsService.CheckProgrammingChannelsSubTest_Name);
                Agent.BeginGetWirelessProgrammingChannelQuality(callback);

                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckProgrammingChannelsSubTest_Fail);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting BeginCheckProgrammingChannelsForInterference()");
            }
        }

        /// <summary>
        /// Called by the BeginCheckProgrammingChannelsForInterference method upon the 
        /// communication completion
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        /// <returns>The channel quality percentage.</returns>
        public byte EndCheckProgrammingChannelsForInterference(IAsyncResult ar)
        {
            LogInfoEntry("Entering EndCheckProgrammingChannelsForInterference()");

            try
            {
                // The quality is a byte percentage, 0 to 255 by type. A value of 11 or more
                // passes, so 11 passes and 10 fails, and the value is formatted into either
                // message.
                byte qualityPercentage = Agent.EndGetWirelessProgrammingChannelQuality(ar);
                
                //process the sub-test
                this.testResults.Append(qualityPercentage >= 11
                                            ? String.Format(CultureInfo.InvariantCulture,
                                                WirelessCommDiagnosticsService.CheckProgrammingChannelsSubTest_Pass,
                                                qualityPercentage)
                                            : String.Format(CultureInfo.InvariantCulture,
                                                WirelessCommDiagnosticsService.CheckProgrammingChannelsSubTest_Fail,
                                                qualityPercentage));
                return qualityPercentage;
            }
            catch
            {
                // Fail2 is used on exceptions and is a different message from the threshold Fail.
                this.testResults.Append(WirelessCommDiagnosticsService.CheckProgrammingChannelsSubTest_Fail2);
                throw;
            }
            finally
            {
                LogInfoEntry("Exiting EndCheckProgrammingChannelsForInterference()");
            }
        }

        /// <summary>
        /// Begins an asynchronous method of connecting to and creating the instrument object
        /// from a wireless aid discovery
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <param name="aidDiscoveryInfo">Contains information about the discovered hearing aid</param>
        /// <returns>
        /// Whether or not the method successfully began.  If true, the callback will be 
        /// called with a non-null AsyncResult
        /// </returns>
        public bool BeginConnectAndCreateInstrumentFromDiscovery(
            AsyncCallback callback,
            WirelessAidDiscoveryInfo aidDiscoveryInfo)
        {
            try
            {
                LogInfoEntry("Entering BeginConnectAndCreateInstrumentFromDiscovery()");
                //start third subtest
                this.testResults.Append(WirelessCommDiagnosticsService.DiscoveryAndSelectWirelessAidSubTest_Name);

                // The discovery is stored before connecting so DisconnectAndDisposeInstrument
                // knows a session may be open even if the connect later fails.
                _discovery = aidDiscoveryInfo;

                // Connecting is allowed a 9-second timeout.
                Agent.BeginConnectAndCreateInstrumentFromDiscovery(null, null,
                                             aidDiscoveryInfo,
                                             TimeSpan.FromSeconds(9),
                                             callback);

                return true;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.DiscoveryAndSelectWirelessAidSubTest_Fail);
                return false;
            }
            finally
            {
                LogInfoEntry("Exiting BeginConnectAndCreateInstrumentFromDiscovery()");
            }
        }

        /// <summary>
        /// Called by the BeginConnectAndCreateInstrumentFromDiscovery method upon the 
        /// communication completion
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        public void EndConnectAndCreateInstrumentFromDiscovery(IAsyncResult ar)
        {
            LogInfoEntry("Entering EndConnectAndCreateInstrumentFromDiscovery()");
            try
            {
                // This replaces any instrument cached by the Instrument getter. A null result is
                // recorded as a fail without throwing.
                _instrument = Agent.EndConnectAndCreateInstrumentFromDiscovery(ar);

                if (_instrument != null)
                {
                    this.testResults.Append(String.Format(CultureInfo.CurrentCulture,
                        WirelessCommDiagnosticsService.DiscoveryAndSelectWirelessAidSubTest_Pass,
                        Naming.GetMasterProductLineName_FromProductLineIncludeID(
                            _instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID,
                            _instrument.GetFirmwareVersion(), _instrument.Definition.AudiologyInstrumentConfig.Style),
                        Naming.GetCircuitFeaturePackageDescription(
                            _instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID),
                        Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(
                            _instrument.Definition.AudiologyInstrumentConfig.StyleID,
                            _instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID,
                            _instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID)));
                }
                else
                {
                    this.testResults.Append(WirelessCommDiagnosticsService.DiscoveryAndSelectWirelessAidSubTest_Fail);
                }

                return;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.DiscoveryAndSelectWirelessAidSubTest_Fail);
                throw;
            }
            finally
            {
                LogInfoEntry("Exiting EndConnectAndCreateInstrumentFromDiscovery()");
            }
        }

        /// <summary>
        /// Disconnects from and disposes the instrument object
        /// </summary>
        public void DisconnectAndDisposeInstrument()
        {
            // Only instruments created through a discovery are disposed here. An instrument cached
            // by the Instrument getter without a discovery is left open.
            if (_discovery != null)
            {
                if (_instrument != null)
                {
                    // The session is stopped before the instrument is disposed.
                    Agent.StopSession();

                    _instrument.Dispose();
                    _instrument = null;
                }

                _discovery = null;
            }
        }

        /// <summary>
        /// Begins an asynchronous method for checking communications over a period of time and at a set interval
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <param name="interval">The interval that data collection should take in milliseconds</param>
        /// <param name="duration">The duration that data collection should take in milliseconds</param>
        /// <param name="distance">The distance you are from the hearing aid in feet</param>
        /// <returns>
        /// Whether or not the method successfully began.  If true, the callback will be 
        /// called with a non-null AsyncResult
        /// </returns>
        public bool BeginCheckWirelessCommunications(
            AsyncCallback callback,
            TimeSpan interval,
            TimeSpan duration,
            int distance)
        {
            try
            {
                LogInfoEntry("Entering BeginCheckWirelessCommunications()");
                //begin fourth and fifth test
                //this is for one foot...and three foot.
                if (distance == 1)
                {
                    this.testResults.Append(WirelessCommDiagnosticsService.CheckOneMeterWirelessCommunicationsSubTest_Name);
                    _distanceTest = distance;
                }
                else if (distance == 3)
                {
                    this.testResults.Append(WirelessCommDiagnosticsService.CheckThreeMeterWirelessCommunicationsSubTest_Name);
                    _distanceTest = distance;
                }

                // _instrument must already be set by EndConnectAndCreateInstrumentFromDiscovery or
                // the Instrument getter. This method passes the field directly, not the lazy
                // property.
                Agent.BeginCheckWirelessCommunications(
                    (AsyncCallback)null, 
                    (Object)null,
                    _instrument, interval, duration,
                    callback);

                return true;
            }
            catch
            {
                // A failure to start at any distance records the one-meter Fail2 message, which
                // shares its text with the other Fail2 entries.
                this.testResults.Append(WirelessCommDiagnosticsService.CheckOneMeterWirelessCommunicationsSubTest_Fail2);

                return false;
            }
            finally
            {
                LogInfoEntry("Exiting BeginCheckWirelessCommunications()");
            }
        }

        /// <summary>
        /// Called by the BeginCheckWirelessCommunications method upon the communication completion.
        /// Keeps the programmer and aid statistics of the distance tested for the diagnostics log.
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        /// <returns>The percentage of failed transactions; zero passes.</returns>
        public byte EndCheckWirelessCommunications(IAsyncResult ar)
        {
            LogInfoEntry("Entering EndCheckWirelessCommunications()");

            try
            {
                byte failedPercentage = Agent.EndCheckWirelessCommunication(ar);

                Zenrovio.Hia.Audiology.Communications.Tasks.TaskCheckWirelessCommunications task = ar as Zenrovio.Hia.Audiology.Communications.Tasks.TaskCheckWirelessCommunications;
                if (task != null && _distanceTest == 1)
                {
                    _programmerStartingStats_OneMeter = task.ProgrammerStartingStats;
                    _programmerEndingStats_OneMeter = task.ProgrammerEndingStats;
                    _aidStartingStats_OneMeter = task.AidStartingStats;
                    _aidEndingStats_OneMeter = task.AidEndingStats;
                }
                else if (task != null && _distanceTest == 3)
                {
                    _programmerStartingStats_ThreeMeter = task.ProgrammerStartingStats;
                    _programmerEndingStats_ThreeMeter = task.ProgrammerEndingStats;
                    _aidStartingStats_ThreeMeter = task.AidStartingStats;
                    _aidEndingStats_ThreeMeter = task.AidEndingStats;
                }

                // Only the one-meter pass and fail texts exist; both distances use them, as both
                // use its Fail2 text.
                this.testResults.Append(failedPercentage == 0
                                            ? String.Format(CultureInfo.InvariantCulture,
                                                WirelessCommDiagnosticsService.CheckOneMeterWirelessCommunicationsSubTest_Pass,
                                                failedPercentage)
                                            : String.Format(CultureInfo.InvariantCulture,
                                                WirelessCommDiagnosticsService.CheckOneMeterWirelessCommunicationsSubTest_Fail,
                                                failedPercentage));
                return failedPercentage;
            }
            catch
            {
                this.testResults.Append(WirelessCommDiagnosticsService.CheckOneMeterWirelessCommunicationsSubTest_Fail2);
                throw;
            }
            finally
            {
                LogInfoEntry("Exiting EndCheckWirelessCommunications()");
            }
        }

        /// <summary>
        /// Begins a pause in a separate background thread
        /// </summary>
        /// <param name="callback">Defines a method to be called when the communication completes.</param>
        /// <param name="duration">The number of milliseconds to pause for</param>
        /// <param name="subTest">The subtest enum that will be processed</param>
        public bool BeginBackgroundPauseIfPossible(
            AsyncCallback callback,
            int duration,
            SubTest subTest)
        {
            // Returning false means no pause was started and the callback will not fire, so the
            // caller must continue on its own.
            if (CommMgr == null ||
                Agent == null)
            {
                return false;
            }

            Agent.BeginPause(duration, callback, subTest);

            return true;
        }

        /// <summary>
        /// Ends a pause
        /// </summary>
        /// <param name="ar">The asynchronous result</param>
        public void EndBackgroundPauseIfPossible(IAsyncResult ar)
        {
            // A null result is ignored, so callers can pass through whatever they received without
            // checking it.
            if (ar == null ||
                Agent == null)
            {
                return;
            }

            Agent.EndPause(ar);
        }

        #region Test Results Methods

        private static string CheckWirelessProgrammerTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_
                      ) + "\t"; }
        }
        
        private static string CheckWirelessProgrammerTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Fail) + "\n"; }
        }

        private static string CheckWirelessProgrammerTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Success) + "\n"; }
        }

        private static string DetectAndSelectWirelessProgrammerSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Detect_And_Select_Programmer_
                      ) + "\t"; }
        }

        private static string DetectAndSelectWirelessProgrammerSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Detect_And_Select_Programmer_Fail) + "\n"; }
        }

        private static string DetectAndSelectWirelessProgrammerSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Detect_And_Select_Programmer_Success) + "\n"; }
        }

        private static string TalkToFirmwareSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Talk_To_Firmware_) + "\t"; }
        }

        private static string TalkToFirmwareSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Talk_To_Firmware_Success) + "\n"; }
        }

        private static string TalkToFirmwareSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Talk_To_Firmware_Fail) + "\n"; }
        }

        private static string CheckProgrammerFirmwareVersionSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_) + "\t"; }
        }

        private static string CheckProgrammerFirmwareVersionSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_Success) + "\n"; }
        }

        private static string CheckProgrammerFirmwareVersionSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_Fail) + "\n"; }
        }

        private static string CheckHardwareVersionSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Hardware_) + "\t"; }
        }

        private static string CheckHardwareVersionSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Hardware_Success) + "\n"; }
        }

        private static string CheckHardwareVersionSubTest_Fail
        {
            // The hardware, RF profile and all Fail2 messages reuse the programmer firmware fail
            // text, so in the log they read the same.
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_Fail) + "\n"; }
        }

        private static string VerifyTheRFProfileSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Verify_RF_Profile_) + "\t"; }
        }

        private static string VerifyTheRFProfileSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Verify_RF_Profile_Success) + "\n"; }
        }

        private static string VerifyTheRFProfileSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_Fail) + "\n"; }
        }

        private static string CheckDiscoveryChannelsSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Discovery_Channels_) + "\t"; }
        }

        private static string CheckDiscoveryChannelsSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Discovery_Channels_Success) + "\n"; }
        }

        private static string CheckDiscoveryChannelsSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Discovery_Channels_Fail) + "\n"; }
        }

        private static string CheckDiscoveryChannelsSubTest_Fail2
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_Fail) + "\n"; }
        }

        private static string CheckProgrammingChannelsSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programming_Channels_) + "\t"; }
        }

        private static string CheckProgrammingChannelsSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programming_Channels_Success) + "\n"; }
        }

        private static string CheckProgrammingChannelsSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programming_Channels_Fail) + "\n"; }
        }

        private static string CheckProgrammingChannelsSubTest_Fail2
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_Fail) + "\n"; }
        }

        private static string DiscoveryAndSelectWirelessAidSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Select_Wireless_Aid) + "\t"; }
        }

        private static string DiscoveryAndSelectWirelessAidSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Select_Wireless_Aid_Success) + "\n"; }
        }

        private static string DiscoveryAndSelectWirelessAidSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Select_Wireless_Aid_Fail) + "\n"; }
        }

        private static string CheckOneMeterWirelessCommunicationsSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_1Meter_Wireless) + "\t"; }
        }

        private static string CheckOneMeterWirelessCommunicationsSubTest_Pass
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_1Meter_Wireless_Success) + "\n"; }
        }

        private static string CheckOneMeterWirelessCommunicationsSubTest_Fail
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_1Meter_Wireless_Fail) + "\n"; }
        }

        private static string CheckOneMeterWirelessCommunicationsSubTest_Fail2
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_Programmer_Firmware_Fail) + "\n"; }
        }

        private static string CheckThreeMeterWirelessCommunicationsSubTest_Name
        {
            get { return SR.GetString(InspireStringEnums.InspireStringKeys.Comm_Diag_Check_3Meter_Wireless) + "\t"; }
        }

        private void LogDiagnosticResults()
        {
            // Sections are written in a fixed order: the results summary, channel data, then 1 m
            // stats before 3 m stats, with programmer stats before aid stats at each distance.
            LogTestResults();
            LogChannelData();
            LogOneMeterProgrammerStats();
            LogOneMeterAidStats();
            LogThreeMeterProgrammerStats();
            LogThreeMeterAidStats();
        }

        private void LogTestResults()
        {
            LogInfoEntry(this.testResults.ToString());
        }

        private void LogChannelData()
        {
            LogInfoEntry("***** Channel Data Begin *****");
            LogXmlDocument(this._channelData);
            LogInfoEntry("***** Channel Data End *****");
        }

        private void LogOneMeterProgrammerStats()
        {
            LogInfoEntry("***** One Meter Starting Programmer Stats Begin *****");
            LogXmlDocument(this._programmerStartingStats_OneMeter);
            LogInfoEntry("***** One Meter Starting Programmer Stats End *****");

            LogInfoEntry("***** One Meter Ending Programmer Stats Begin *****");
            LogXmlDocument(this._programmerEndingStats_OneMeter);
            LogInfoEntry("***** One Meter Ending Programmer Stats End *****");
        }

        private void LogThreeMeterProgrammerStats()
        {
            LogInfoEntry("***** Three Meter Starting Programmer Stats Begin *****");
            LogXmlDocument(this._programmerStartingStats_ThreeMeter);
            LogInfoEntry("***** Three Meter Starting Programmer Stats End *****");

            LogInfoEntry("***** Three Meter Ending Programmer Stats Begin *****");
            LogXmlDocument(this._programmerEndingStats_ThreeMeter);
            LogInfoEntry("***** Three Meter Ending Programmer Stats End *****");
        }

        private void LogOneMeterAidStats()
        {
            LogInfoEntry("***** One Meter Starting Aid Stats Begin *****");
            LogXmlDocument(this._aidStartingStats_OneMeter);
            LogInfoEntry("***** One Meter Starting Aid Stats End *****");

            LogInfoEntry("***** One Meter Ending Aid Stats Begin *****");
            LogXmlDocument(this._aidEndingStats_OneMeter);
            LogInfoEntry("***** One Meter Ending Aid Stats End *****");
        }

        private void LogThreeMeterAidStats()
        {
            LogInfoEntry("***** Three Meter Starting Aid Stats Begin *****");
            LogXmlDocument(this._aidStartingStats_ThreeMeter);
            LogInfoEntry("***** Three Meter Starting Aid Stats End *****");

            LogInfoEntry("***** Three Meter Ending Aid Stats Begin *****");
            LogXmlDocument(this._aidEndingStats_ThreeMeter);
            LogInfoEntry("***** Three Meter Ending Aid Stats End *****");
        }

        private void LogXmlDocument(XmlDocument xmlDoc)
        {
            // Unset documents log "NO Data". None of the stats fields are assigned here, so every
            // section shows that unless they are filled elsewhere.
            if (xmlDoc != null)
            {
                StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
                XmlTextWriter xw = new XmlTextWriter(sw);
                // The XML is indented with one tab per level so nested statistics stay readable in
                // the log.
                xw.Indentation = 1;
                xw.Formatting = Formatting.Indented;
                xw.IndentChar = '\t';

                xmlDoc.WriteTo(xw);

                // The leading newline starts the XML on its own line after the log pattern's
                // prefix.
                LogInfoEntry("\n" + sw);
            }
            else
            {
                LogInfoEntry("\tNO Data");
            }
        }

        #endregion
    }
}
