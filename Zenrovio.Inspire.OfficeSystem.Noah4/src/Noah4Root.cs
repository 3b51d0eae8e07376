using System;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Shared.Controls.WPF;
using System.Linq;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
	/// <summary>
	/// Noah4 Office System root. Only one of these objects should exist per run of Inspire.
	/// </summary>
	/// <remarks>Wrapper for Noah4 API calls.</remarks>
	public class Noah4Root : OfficeSystemRoot, ICloudOfficeSystemRoot
	{
        #region INotificationListener members

        /// <summary>
        /// Gets called when something is changed in Noah that affects our Noah patient.
        /// </summary>
        /// <param name="sender">The event source. This will represent our NOAH EventPublisher object.</param>
        /// <param name="e">The event notification type.</param>
        internal delegate void Noah4NotificationEventHandler(object sender, Noah4NotificationType? e);

		///<inheritdoc />
		public event EventHandler ConnectStatusChanged;

		#endregion INotificationListener members




		/// <summary>
		/// Occurs when current session has been updated. We may need to do some NOAH4 
		/// specific saving here (not sure).
		/// </summary>
		internal event Noah4NotificationEventHandler ActionUpdated;

		#region Properties

		/// <summary>
		/// Connects the Inspire Office System.
		///   NOTE: this method is only available in Noah4; is not available in NoahLink...
		/// </summary>
		/// <value>
		///   true if this object is connected to u noah4; otherwise, false.
		/// </value>
		internal bool IsConnectedToNoah4
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether Inspire is running as an embedded office system.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is running from noah as an embedded office system; otherwise, <c>false</c>.
		/// </value>
		internal bool IsLaunchedFromNoah
		{
			get;
			set;
		}

        /// <summary>
        /// Keeps track of whether our patient has been changed when we get the <see cref="Noah4NotificationType.ModuleDisconnect"/> event.
        /// If <see cref="PatientHasChanged"/> is <c>true</c> then we need to re-launch after receiving the <see cref="Noah4NotificationType.ModuleDisconnect"/> event.
        /// </summary>
        internal bool PatientHasChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the observer for this instance.
        /// </summary>
        /// <value>
        /// The observer for this instance.
        /// </value>
		public INoah4Observer UIObserver
		{
			get;
			set;
		}

        /// <summary>
        /// Gets and sets whether to suppress the application already connected error prompt in the <see cref="ConnectToNoah"/> method.
        /// </summary>
		public bool IgnoreApplicationAlreadyConnectedError { get; set; }

        #endregion Properties

        #region Internal variables

        // ReSharper disable once InconsistentNaming
        private static Noah4Root _instance = null;
        private IModuleAPI _noah4;
		private int _moduleID;
		private bool _noah4Installed;
        private IOfficeSystemClientlessAudiogramProvider _clientlessAudiogramProvider;

        #endregion Internal variables

        #region Constants

        private static readonly string SMALL_WHITESPACE = "  ";
		private static readonly string LARGE_WHITESPACE = "          ";
		private static readonly int Noah3AudiogramModuleID = 65538;
        private static readonly int Noah4AudiogramModuleID = 65596;
        private const int DEFAULT_INSPIRE_MODULE_ID = 589836;
		private static readonly string OFFICE_SYSTEM_NAME = "Noah4";
        private static readonly string OFFICE_SYSTEM_ES_NAME = "NoahES";
		private const string OFFICE_SYSTEM_DISPLAY_NAME = "Noah 4";
        private const string OFFICE_SYSTEM_ES_DISPLAY_NAME = "Noah ES";
		private static readonly string ROOT_DESCRIPTION = "NOAH4 Office System Root";
		private static readonly string ALREADY_INITIALIZED = "The NOAH4 Office System Root object has already been initialized.";
		private static readonly string NOT_INITIALIZED = "The NOAH4 Office System Root object has not been initialized properly.";
		private static readonly string ACTION = "action";
        private const int SM_REMOTESESSION = 0x1000;
        private const int SM_REMOTECONTROL = 0x2001;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int smIndex);

        #endregion Constants

        // This class is a singleton.
        #region Singleton pattern

        // We don't want this class *ever* copied.

        /// <summary>
        /// Prevents a default instance of the Noah4Root class from being created. Use <see cref="Instance"/>.
        /// </summary>
        private Noah4Root()
		{
            // Assume Noah 4 is installed here.
            _noah4Installed = true;

            // In case GetLaunchInfo fails.
            IsLaunchedAsStandalone = true;
            IsLaunchedFromNoah = false;

			Initialize();
		}


		/// <summary>
		/// Gets the current singleton instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		[System.Reflection.Obfuscation(Exclude = true)]
		public static Noah4Root Instance
		{
			get
			{
				// The instance is created lazily and the check is not locked, so it must be first
				// used from a single thread.
				if (_instance == null)
				{
					_instance = new Noah4Root();
				}
				return _instance;
			}
		}

        #endregion Singleton pattern

        /// <summary>
        /// Exposes the <see cref="IModuleAPI"/> object directly, if required.
        /// </summary>
        public IModuleAPI Noah4
        {
            get
            {
                if (IsInitialized == false)
                {
                    throw new OfficeSystemException(NOT_INITIALIZED);
                }
                return _noah4;
            }
        }

        #region Overrides for Base Functionality

        /// <summary>
        /// Basic initialization of this object
        /// </summary>
        protected override void Initialize()
		{
			base.Initialize();
			// Make sure this is instantiated.
			Noah4Library.CreateInstance();
		}

		/// <summary>
		/// Initializes this instance with the specified initial settings.
		/// </summary>
		/// <param name="initialSettings">The initial settings.</param>
		/// <returns>Returns <c>true</c> if Inspire should continue execution, <c>false</c> if execution should be shut down.</returns>
		public override bool Initialize(object[] initialSettings)
		{
			int moduleID = (int)initialSettings[0];
			Guid manufacturerGuid = (Guid)initialSettings[1];
			return Initialize(moduleID, manufacturerGuid);
		}

		/// <summary>
		/// Gets whether this office system supports NoahAud.
		/// </summary>
		/// <value>
		/// <c>true</c> if [office system supports noah aud module]; otherwise, <c>false</c>.
		/// </value>
		public override bool OfficeSystemSupportsNoahAudModule
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Gets whether this office system has NoahAud installed.  The up to date
		/// version of AudDesktop should be installed along with Inspire.
		/// </summary>
		/// <value>
		/// <c>true</c> if [office system has noah aud module installed]; otherwise, <c>false</c>.
		/// </value>
		public override bool OfficeSystemHasNoahAudModuleInstalled
        {
            get
            {
                if (SupportsClientlessAudiogramProvider)
                {
                    return true;
                }

				if (_noah4 != null)
                {
					foreach (IModule m in _noah4.Modules)
					{
						if (m.ModuleId == Noah3AudiogramModuleID ||
							m.ModuleId == Noah4AudiogramModuleID)
						{
							return true;
						}
					}
				}

                return false;
            }
        }

		/// <summary>
		/// Gets whether Inspire is able to switch to and from this office system.
		/// </summary>
		/// <value>
		/// <c>true</c> if switching to and from this office system is supported; otherwise, <c>false</c>.
		/// </value>
		public override bool OfficeSystemSupportsSwitchingClients
        {
            get
            {
                return _noah4Installed;
            }
        }

        /// <summary>
        /// Launches <see cref="PatientBrowser"/> and waits for the user to select a patient, unless one is already selected
        /// </summary>
        /// <returns><c>true</c> if the user has selected a patient or if there was a selected patient already (does not wait for PatientChanged), <c>false</c> if there was no selected patient and the user declined to browse for one</returns>
        public override bool PromptForCurrentPatientIfNecessary()
        {
            return this.HasCurrentClient || this.ShowPatientBrowser_Internal() == ShowPatientBrowserReturn.Pass;
        }

        /// <summary>
        /// Gets whether this instance can save.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can save; otherwise, <c>false</c>.
        /// </value>
        public override bool CanSave
        {
            get
            {
				return IsNoah4Installed();
            }
        }

		/// <summary>
		/// Gets whether this instance can retrieve an audiogram.
		/// </summary>
		public override bool CanRetrieveAudiogram
		{
			get
			{
				return Noah4Client.Instance.SyncWithNoah4;
			}
		}

		#endregion Base Class Overrides

		#region Functionality overrides

		#region Identification and basic info

		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="string" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return ROOT_DESCRIPTION;
		}

		/// <summary>
		/// Gets the name of the office system.
		/// </summary>
		/// <value>
		/// The name of the office system.
		/// </value>
		public override string OfficeSystemName
		{
			get
			{
                HimsaModuleAPIWrapper noah4 = _noah4 as HimsaModuleAPIWrapper;
                if (noah4 != null && SafeIsNoahES(noah4))
                {
                    return OFFICE_SYSTEM_ES_NAME;
                }
				return OFFICE_SYSTEM_NAME;
			}
		}

		/// <summary>
		/// Gets the Display name of the office system.
		/// </summary>
		/// <value>
		/// The Display name of the office system.
		/// </value>
		public override string OfficeSystemDisplayName
		{
			get
			{
                HimsaModuleAPIWrapper noah4 = _noah4 as HimsaModuleAPIWrapper;
                if (noah4 != null && SafeIsNoahES(noah4))
                {
                    return OFFICE_SYSTEM_ES_DISPLAY_NAME;
                }
                return OFFICE_SYSTEM_DISPLAY_NAME;
			}
		}

        /// <summary>
        /// Reads whether the office system is Noah ES, returning <c>false</c> if the call fails.
        /// </summary>
        /// <param name="noah4">The module API wrapper.</param>
        /// <returns><c>true</c> if the office system is Noah ES; otherwise, <c>false</c>.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool SafeIsNoahES(HimsaModuleAPIWrapper noah4)
        {
			try
			{
				return noah4.IsNoahES;
			}
			catch
			{
				return false;
			}
		}

		#endregion Identification and basic info

		#region Actions

		/// <summary>
		/// Updates any legacy Noah3 modules (i.e. Inspire) if required.
		/// </summary>
		internal void UpdateNoah3LegacyModulesIfNecessary()
		{
			if (!_noah4Installed) { return; }
			if (!IsConnectedToNoah4) { return; }

			try
			{
				bool anyNeedUpdating = false;
				foreach (IModule m in _noah4.Modules)
				{
					// Attempt to parse the guid from the module path.
					Guid g;
					// Only Inspire modules whose path parses as a GUID are re-registered, with the
					// previous registration uninstalled first.
					if (m.Name.Contains("Inspire") && Guid.TryParse(m.Path, out g))
					{
						// We have to assume that they're running the latest version of Inspire, so we can update them.
						IManufacturerInfo mfgInfo = ManufacturerInfos.Instance.GetByModuleID(m.ModuleId);
						RegisterWithNoah(mfgInfo, false, true);
						anyNeedUpdating = true;
					}
				}
				if (anyNeedUpdating)
				{
					UIObserver.ShowUIMessageBox(UITranslator.GetString("LegacyModulesUpgradedMessageInspire"), UITranslator.GetString("LegacyModulesUpgradedHeaderInspire"), ButtonTypes.Ok, IconTypes.Error);
				}
			}
			catch
			{
				// If anything goes wrong, just skip this step.
			}
		}

		/// <summary>
		/// Launches any suitable Audiogram module and closes this office system.
		/// </summary>
		/// <returns><c>true</c> if an Audiogram module was found and launched; otherwise, <c>false</c>.</returns>
		public override bool InvokeAudiogram()
		{
			try
			{
                if (SupportsClientlessAudiogramProvider)
                {
                    // When the office system is not installed, the clientless audiogram module is
                    // launched and no patient is required.
                    return _noah4.LaunchWithAction("Zenrovio.Inspire.AudiogramModule.noahaud");
                }

				// select patient required.
				if (!HasCurrentClient &&
					ShowPatientBrowser_Internal() != ShowPatientBrowserReturn.Pass)
				{
					return false;
				}

				// Try to execuate noah 4 audiogram.
				if (_noah4.LaunchWithAction(Noah4AudiogramModuleID.ToString(CultureInfo.InvariantCulture)) == true)
				{
					return true;
				}

                // Try to execuate noah 3 audiogram.
                if (_noah4.LaunchWithAction(Noah3AudiogramModuleID.ToString(CultureInfo.InvariantCulture)) == true)
                {
                    return true;
                }

				// Can't find audiogram
				return false;
			}
			catch (Exception e)
			{
				BasicLogManager.GetLogger(GetType()).Error($"Unable to open noah audiogram module, exception={e}");
				throw;
			}
		}

		/// <summary>
		/// Launches the NOAH4 client.
		/// </summary>
		/// <param name="returnScreen">The return screen.</param>
		public override void InvokeClient(InvokeClientReturnScreen returnScreen)
		{
			UIObserver.SetCursor(CursorType.Busy);

			try
			{
				if (!IsConnectedToNoah4)
				{
					ConnectToNoah(false, true);
					if (!IsConnectedToNoah4)
					{
						return;
					}
				}

				// An empty last name is treated the same as having no patient.
				if (!_noah4.CurrentPatient.IsSet() || _noah4.CurrentPatient.LastName.Equals(String.Empty))
				{
					ShowPatientBrowserAndNavigate(returnScreen);
					return;
				}

				bool showPatient = true;
				// The save prompt appears only for an active session with unsaved changes;
				// declining it keeps the current patient.
				if (UIObserver.IsSessionActive() && UIObserver.IsDirty())
				{
					showPatient = UIObserver.ShowSaveDialog(UITranslator.GetString("InspireIsAboutToCloseInspireQuestion"));
				}


				if (!showPatient)
				{
					return;
				}

				ShowPatientBrowserAndNavigate(returnScreen);
			}
			finally
			{
				UIObserver.RestoreCursor(CursorType.Busy);
			}
		}

		/// <summary>
		/// Shows the patient browser and navigate.
		/// </summary>
		/// <param name="returnScreen">The return screen.</param>
		private void ShowPatientBrowserAndNavigate(InvokeClientReturnScreen returnScreen)
        {
			ShowPatientBrowserReturn showPatientResult = ShowPatientBrowser_Internal();
            switch (showPatientResult)
            {
                case ShowPatientBrowserReturn.Pass:
                    if (returnScreen == InvokeClientReturnScreen.Welcome)
					{
						UIObserver.NavigateToWelcome(true);
					}
					else
					{
						UIObserver.NavigateToTeleHear(true);
					}

                    break;

                case ShowPatientBrowserReturn.Fail:
					UIObserver.ShowUIMessageBox(
						UITranslator.GetString("IssuesConnectingToOfficeSystem1_Inspire") + Environment.NewLine + Environment.NewLine + UITranslator.GetString("IssuesConnectingToOfficeSystem2_Inspire")
						, UITranslator.GetString("NoPatientSelected_Inspire")
						, ButtonTypes.Ok
						, IconTypes.Warning);
					break;
            }
        }

		#endregion Actions

		#region Data Exchange

		/// <summary>
		/// Deserialize audiogram data sent to Inspire from the Noah Audiogram.
		/// </summary>
		/// <returns>An instance of OfficeSystemRawAudiogramData or Null if an error occurred</returns>
		public override OfficeSystemRawAudiogramData GetRawAudiogramData()
		{
			if (CanRetrieveAudiogram)
			{
				return Noah4Library.Instance.GetRawAudiogram();
			}

			return null;
		}

		/// <summary>
		/// Serializes the fitting report.
		/// </summary>
		/// <returns>System.Byte[].</returns>
		public override byte[] SerializeFittingReport()
        {
            return UIObserver.SerializeFittingReport();
        }

		#endregion Data Exchange


		#endregion Functionality overrides

		#region Internal functionality

		/// <summary>
		/// Initializes the specified module ID.
		/// </summary>
		/// <param name="moduleID">The module ID.</param>
		/// <param name="manufacturerGuid">The manufacturer unique identifier.</param>
		/// <returns>Bool indicating if Inspire should begin execution normally or shutdown if it's not used for registration</returns>
		/// <exception cref="Zenrovio.Inspire.OfficeSystem.OfficeSystemException">
		/// Already initialized.
		/// </exception>
		private bool Initialize(int moduleID, Guid manufacturerGuid)
        {
            IActionWrapper action = null;
            IOfficeSystemItem startupItem = null;

            if (IsInitialized == true)
            {
                throw new OfficeSystemException(ALREADY_INITIALIZED);
            }

            // The flag is set before any setup work so a second call throws; the catch below
            // clears it again if setup fails.
            SetInitialized(true);

            _noah4Installed = IsNoah4Installed();
            if (!_noah4Installed)
            {
                if (!UIObserver.ShowUIMessageBox(UITranslator.GetString("Noah4NotInstalled"), UITranslator.GetString("Noah4NotInstalledHeader"), ButtonTypes.OkCancel, IconTypes.Warning))
                {
                    return false;
                }

                // With no office system installed the user may still continue; IsNoah4Installed is
                // false, so this creates a NullModuleAPIWrapper.
                GetNewModuleAPIWrapper();
            }

            // If the user opens Noah 3 via Remote Desktop then we need to show a message asking him to install the latest version
            else if (IsRemoteDesktop())
            {
                GetNewModuleAPIWrapper();

                // Example: "4.1.2" splits into three tokens with major "4" and minor "1", which
                // shows the reinstall message and stops the later connection.
                var version = _noah4.GetVersion().Split('.');

                if (version.Length > 2)
                {
                    if (version[0] == "4")
                    {
                        if (version[1] == "0" || version[1] == "1")
                        {
                            UIObserver.ShowUIMessageBox(UITranslator.GetString("UninstallingAndInstallingModuleMessage"), UITranslator.GetString("UninstallingAndInstallingModuleHeader"), ButtonTypes.Ok, IconTypes.Error);
                            _noah4Installed = false;
                        }
                    }
                }

                // Make sure to dispose of this.
                _noah4.Dispose();
            }


            try
            {
                ManufacturerInfos mfgInfos = ManufacturerInfos.Instance;

                IManufacturerInfo info = mfgInfos.GetByModuleID(moduleID);

                if (_noah4Installed)
                {
                    GetNewModuleAPIWrapper();

                    // If Noah 4 is installed we can connect, otherwise do not connect.
                    _moduleID = moduleID;
                    IsConnectedToNoah4 = false;
                    // The connection is attempted with the continue/cancel prompt turned on; false
                    // means the user chose to cancel and the startup stops.
                    if (!ConnectToNoah(true, false))
                    {
                        return false;
                    }

                    // A failed connection the user chose to continue past still returns true, so
                    // standalone mode is taken from the connection state and not from the return
                    // value.
                    IsLaunchedAsStandalone = !IsConnectedToNoah4;

                    if (_noah4.CurrentSession.IsSet())
                    {
                        // DateTime.MinValue means the session has no creation date, so the current
                        // time is used instead.
                        if (_noah4.CurrentSession.CreateDate == DateTime.MinValue)
                        {
                            SetCurrentSessionDate(DateTime.Now);
                        }
                        else
                        {
                            SetCurrentSessionDate(_noah4.CurrentSession.CreateDate);
                        }
                    }

                    if (_noah4.GetLaunchInfoModuleID() != null)
                    {
                        IsLaunchedFromNoah = true;

                        info = mfgInfos.GetByModuleID(_noah4.GetLaunchInfoModuleID().Value);
                        // Int32.MinValue marks a module ID with no known manufacturer entry.
                        if (info.ModuleID == Int32.MinValue)
                        {
                            // Default to Inspire if unable to look up the module.
                            info = mfgInfos.GetByModuleID(DEFAULT_INSPIRE_MODULE_ID);
                        }
                    }
                }

                // Set the manufacturer guid from the module that was looked up.
                ManufacturerInfos.Instance.SetInspireManufacturerInfoByManufacturerGUID(info.DocumentType_HIMSA_GUID);

                IOfficeSystemUser user = new Noah4User();
                SetCurrentUser(user);

                // Localization is accomplished after everything has been set up correctly.
                OnBeginResourceLocalization(EventArgs.Empty);
                SetCurrentClient();
                UpdateTitleBarWithPatientName();

                if (IsConnectedToNoah4)
                {
                    // Check the version to determine which functionality is supported.
                    SetVersion(Noah4Library.GetDirectNOAH4ClientVersion());
                    // Example: version "4.7.2" gives minor 7, so fast data is supported; "4.5.1"
                    // gives minor 5 and build 1, so auto real-ear is supported. A version that is
                    // not three tokens leaves both settings unchanged.
                    string[] tokens = Version?.Split('.');
                    if (tokens?.Length == 3)
                    {
                        // A token that fails to parse leaves the value at 0.
                        int majorValue; int.TryParse(tokens[0], NumberStyles.Integer, CultureInfo.CurrentCulture, out majorValue);
                        int minorValue; int.TryParse(tokens[1], NumberStyles.Integer, CultureInfo.CurrentCulture, out minorValue);
                        int buildValue; int.TryParse(tokens[2], NumberStyles.Integer, CultureInfo.CurrentCulture, out buildValue);

                        SetSupportsFastData((minorValue >= 7));
                        SetSupportsAutoRealEar(((minorValue == 5) && (buildValue >= 1)) || (minorValue > 5));
                    }


                    action = ActionWrapper.Wrap(_noah4.GetLaunchInfoAction());
                    if (action != null)
                    {
                        // Check for a bad launch
                        if (action.DataTypeCode == ModuleDataType.BadMCOrder
                            || action.DataTypeCode == ModuleDataType.BadMCFitting
                            || action.DataTypeCode == ModuleDataType.BadMCFittingDetails
                            || action.DataTypeCode == ModuleDataType.BadMCReport)
                        {
                            UIObserver.ShowUIMessageBox(UITranslator.GetString("Noah4BadLaunchActionMessage"), UITranslator.GetString("Noah4BadLaunchActionHeader"), ButtonTypes.Ok, IconTypes.Error);
                        }
                        else
                        {
                            try
                            {
                                startupItem = Noah3CompatibilityLibrary.DeserializeItem(action);
                                SetHasStartingItem(true);
                                SetStartingItem(startupItem);

                                //In NOAH 4 check the backout item, if its an order then set the order, otherwise look for order
                                for (IOfficeSystemBaseItem currentItem = startupItem; currentItem != null; currentItem = currentItem.Parent)
                                {
                                    if (currentItem.SpecificType == OfficeSystemType.Order)
                                    {
                                        if (currentItem.NeedsFetch)
                                        {
                                            currentItem.Fetch();
                                        }

                                        SetCurrentOrder((IOfficeSystemOrder)currentItem);
                                        break;
                                    }
                                }


                            }
                            catch (Exception e)
                            {
                                BasicLogManager.GetLogger(GetType()).Error("Noah 4: Error setting startup item", e);
                            }
                        }
                    }

                    // Try to launch a current order if we don't have one and the orders module has an action
                    if (CurrentOrder == null)
                    {
                        // Used only when the launch action gave no order.
                        SetCurrentOrder(CreateOrder());
                    }
                }
            }
            catch (Exception)
            {
                // Clearing the flag lets Initialize be tried again after a failed setup.
                SetInitialized(false);
                throw;
            }

            // Dispose of startingActionWrapper because we get this IntPtr from NOAH4 that needs to be disposed.
            if (action != null)
                action.Dispose();

            return true;
        }

        /// <summary>
        /// Gets whether this office system can integrate with a remote programming software.
        /// Currently only Noah4 versions with a minor version of 3 and above are integrated.
        /// </summary>
        public override bool SupportsRemoteProgrammingIntegration
        {
            get
            {
                string[] tokens = Version?.Split('.');
                if (tokens?.Length == 3)
                {
                    int majorValue; int.TryParse(tokens[0], NumberStyles.Integer, CultureInfo.CurrentCulture, out majorValue);
                    int minorValue; int.TryParse(tokens[1], NumberStyles.Integer, CultureInfo.CurrentCulture, out minorValue);

                    // Only the minor number is compared: "4.3.0" returns true, and a version that
                    // is not three tokens returns false.
                    return (minorValue >= 3);
                }

                return false;
            }
        }

        #endregion Internal functionality

        #region ICloudOfficeSystemRoot

        public string LaunchModuleIdentifier
        {
            get
            {
                return _moduleID.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string CloudOfficeSystemName
        {
            get
            {
                return "NOAH4";
            }
        }

        public bool IsIdentifierInUse(string identifier)
        {
            return Noah4.GetPatientIDsByInfo(identifier).Length > 0;
        }

        public bool SelectPatientUsingIdentifier(string identifier, out bool isPatientLocked)
        {
            isPatientLocked = false;

            BasicLogManager.GetLogger(GetType()).Info($"CLOUD AUTOLAUNCH - Attempting to select patient with identifier: {identifier}");
            BasicLogManager.GetLogger(GetType()).Info($"CLOUD AUTOLAUNCH - Noah4 Version {Version}");

            if (!this.SupportsRemoteProgrammingIntegration)
            {
                BasicLogManager.GetLogger(GetType()).Info($"CLOUD AUTOLAUNCH - remote programming integration is not supported");
                return false;
            }

            // Get the patient IDs based on the identifier that was passed in.
            int[] patientIdsByIdentifier = Noah4.GetPatientIDsByInfo(identifier);

            // If we didn't get any patient IDs then stop here and return False
            if (patientIdsByIdentifier.Length == 0)
            {
                BasicLogManager.GetLogger(GetType()).Info($"CLOUD AUTOLAUNCH - Could not find any patient with a matching identifier: {identifier}");
                return false;
            }

            // If we got more than 1 patient id back from NOAH then log it for troubleshooting purposes, but we're still going to use the 1st one
            if (patientIdsByIdentifier.Length > 1)
            {
                BasicLogManager.GetLogger(GetType()).Info($"CLOUD AUTOLAUNCH - Found {patientIdsByIdentifier.Length.ToString(CultureInfo.InvariantCulture)} patients for identifier: {identifier}");
            }

            // Call NOAH to select the patient based on the patientId we've been given
            int resultingPatientId = -1;
            try
            {
                // When more than one ID matches, the whole array is still passed and the resulting
                // ID comes back through the out parameter; -1 means nothing was selected.
                Noah4.SetPatientByInfo(patientIdsByIdentifier, out resultingPatientId);
            }
            catch (Exception ex)
            {
				BasicLogManager.GetLogger(GetType()).Info("CLOUD AUTOLAUNCH - caught an exception while trying to set the patient. Assuming patient is already selected. ", ex);

                // This is a workaround for not having an event we can listen to for when the patient selection dialog is shown. This exception will
                // be thrown when NOAH tries to resize the connected window but the patient selection dialog is already open, which NOAH has no way of knowing.
                resultingPatientId = patientIdsByIdentifier[0];
            }

            if (resultingPatientId != -1)
            {
				BasicLogManager.GetLogger(GetType()).Info($"CLOUD AUTOLAUNCH - Successfully selected patient: {resultingPatientId.ToString(CultureInfo.InvariantCulture)}");

                // We can only get here if the patient selection was successful.
                // In that case we need to call OnPatientSelected() to do some internal housekeeping, such as updating
                // the current client and so on.
                OnPatientSelected();
            }

            // A nonzero ID with an empty last name means a patient with this identifier exists but
            // could not be loaded, which is reported as locked.
            if (resultingPatientId != -1 && string.IsNullOrEmpty(Instance.CurrentClient.LastName))
            {
				BasicLogManager.GetLogger(GetType()).Info($"CLOUD AUTOLAUNCH - Patient Id found but patient not selected. Patient might be locked: {resultingPatientId.ToString(CultureInfo.InvariantCulture)}");

				// This means origin set the patient id, but patient is locked and the
				// last name was not set. So we know a patient with this info exists.
				isPatientLocked = true;
                return false;
            }

            return resultingPatientId != -1;
        }

        public bool IsPatientSelected
        {
            get
            {
                return Noah4?.CurrentPatient?.IsSet() ?? false;
            }
        }

        public ICloudOfficeSystemClient CloudClient
        {
            get
            {
                return (ICloudOfficeSystemClient)this.CurrentClient;
            }
        }

        public bool ShowPatientBrowser()
        {
            return ShowPatientBrowser_Internal() == ShowPatientBrowserReturn.Pass;
        }

        /// <summary>
        /// Displays the Patient Browser.
        /// </summary>
        internal ShowPatientBrowserReturn ShowPatientBrowser_Internal()
        {
            // Without the office system there is nothing to select, so the browser is reported as
            // passed.
            if (!_noah4Installed)
            {
                return ShowPatientBrowserReturn.Pass;
            }

            if (!IsConnectedToNoah4)
            {
                ConnectToNoah(false, true);
                if (!IsConnectedToNoah4)
                {
                    return ShowPatientBrowserReturn.Fail;
                }
            }

            bool setPatientByInfoWasSuccessful = false;
            int patientID = 0;

            try
            {
                // The begin call runs at Normal priority and the browser call at ApplicationIdle,
                // so the third-party-window state is set before the browser opens.
                Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                {
                    UIObserver.ShowThirdPartyWindowBegin();
                }), DispatcherPriority.Normal, null);

                Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                {
                    setPatientByInfoWasSuccessful = _noah4.SetPatientByInfo(null, out patientID);
                }), DispatcherPriority.ApplicationIdle, null);
            }
            finally
            {
                // This runs in finally so the third-party-window state is always ended, even if
                // the browser call throws.
                UIObserver.ShowThirdPartyWindowEnd();
            }

            // patientID is checked first, so a cancelled browser (ID -1) returns NoPatientSelected
            // even when the call also reported failure.
            if (patientID == -1)
            {
                return ShowPatientBrowserReturn.NoPatientSelected;
            }

            if (!setPatientByInfoWasSuccessful)
            {
                return ShowPatientBrowserReturn.Fail;
            }

            OnPatientSelected();

            return ShowPatientBrowserReturn.Pass;
        }

        private void OnPatientSelected()
        {
            Noah4Client.Instance.SyncWithNoah4 = true;
            SetCurrentClient(Noah4Client.Instance);
            Noah4Client.Instance.Fetch();

			if (ActionUpdated != null)
            {
                ActionUpdated(this, null);
            }

            // Update the window title bar to the new patient's name, if any.
            UpdateTitleBarWithPatientName();

            // Notify listeners.
            RaisePatientChangedEvent();
        }

		/// <summary>
		/// Updates the window title bar with the current patient's name, if any.
		/// </summary>
		internal void UpdateTitleBarWithPatientName()
		{
			string title = string.Empty;
			if (Instance.CurrentClient != null && !string.IsNullOrEmpty(Instance.CurrentClient.LastName))
			{
				title = LARGE_WHITESPACE + UITranslator.GetString("PatientTitleLabel") + SMALL_WHITESPACE + Instance.CurrentClient.LastName + ", " + Instance.CurrentClient.FirstName;
			}

			UIObserver.SetTitle(title);
		}

		#endregion

		#region IDisposable



		/// <summary>
		/// Obtains The official directory where NOAH4 stores settings from the registry.
		/// </summary>
		/// <param name="rootKey">RegistryHive enum value for hive to read.</param>
		/// <param name="keyName">Registry key name.</param>
		/// <param name="valueName">Value key name to read.</param>
		/// <returns>
		/// Instance of System.Object. This will be type cast to a string value.
		/// </returns>
		private static object Get32BitRegistryValue(RegistryHive rootKey, string keyName, string valueName)
        {
            object regKeyValue = null;
            // The 32-bit registry view is read even in a 64-bit process.
            using (RegistryKey start = RegistryKey.OpenBaseKey(rootKey, RegistryView.Registry32))
            using (RegistryKey noah4Key = start.OpenSubKey(keyName, false))
            {
                if (noah4Key != null)
                {
                    regKeyValue = noah4Key.GetValue(valueName);
                }
            }

            return regKeyValue;
        }

        /// <summary>
        /// WorkAround: HIMSA does not init moduleId correctly for Noah3 install, install and single ES fitting order.  So we need to create a
        ///     New ModuleAPI object whenever any of these three conditions occur.
        /// </summary>
        private void GetNewModuleAPIWrapper()
        {
            if (_noah4 != null)
            {
                // The old wrapper is disconnected and disposed before it is replaced, and
                // listeners are told that the connection status changed.
                _noah4.Disconnect();
                ConnectStatusChanged?.Invoke(this, EventArgs.Empty);
                _noah4.Dispose();
            }

            // The installed check is read again here, so a NullModuleAPIWrapper is used whenever
            // the office system is not installed.
            if (IsNoah4Installed())
            {
                _noah4  = new HimsaModuleAPIWrapper();
            }
            else
            {
                _noah4 = new NullModuleAPIWrapper();
            }
        }

		#endregion

		#region Noah connection

		/// <summary>
		/// Disconnects from NOAH4 when Inspire shuts down.
		/// </summary>
		public override void Shutdown()
		{
			if (_noah4 != null && IsConnectedToNoah4)
			{
				BasicLogManager.GetLogger(GetType()).Info("Noah 4 Shutdown: Inspire requesting disconnection from Noah 4...");
				DisconnectFromNoah();
				BasicLogManager.GetLogger(GetType()).Info("Noah 4 Shutdown: Disconnected.");
			}
		}

		/// <summary>
		/// Disconnects from NOAH4
		/// </summary>
		private void DisconnectFromNoah()
		{
			if (_noah4 != null)
			{
				_noah4.Disconnect();
				ConnectStatusChanged?.Invoke(this, EventArgs.Empty);
			}

			IsConnectedToNoah4 = false;
		}

		/// <summary>
		/// Set up NOAH so that we can make calls to it
		/// </summary>
		/// <returns><c>true</c> if we're already connected to Noah, or the user has selected a patient, <c>false</c> otherwise</returns>
		public override bool ConnectToOfficeSystem()
        {
			if(IsConnectedToNoah4 && HasCurrentClient)
            {
				return true; // We're already connected
            }

            return ShowPatientBrowser_Internal() == ShowPatientBrowserReturn.Pass;
        }

        /// <summary>
        /// Attempt to connect to NOAH4.
        /// </summary>
        /// <param name="showErrorPromptOnCancel">if set to <c>true</c> if the patient browser does not appear, show the continue/cancel pop-up; otherwise, <c>false</c>.</param>
        /// <param name="showPreferencesWarningOnConnect">if set to <c>true</c> [show preferences warning on connect].</param>
        /// <returns>
        /// Returns bool indicating whether connection is allowed.  This allows the user to override the error and open Inspire outside of Noah.
        /// </returns>
        private bool ConnectToNoah(bool showErrorPromptOnCancel, bool showPreferencesWarningOnConnect)
        {
            try
            {
                //already connected
                if (IsConnectedToNoah4)
                {
                    return true;
                }

                UIObserver.SetCursor(CursorType.Busy);
                // IsConnectedToNoah4 is set only after Connect returns, so a failed connect leaves
                // it false.
                _noah4.Connect(_moduleID);
                ConnectStatusChanged?.Invoke(this, EventArgs.Empty);
                IsConnectedToNoah4 = true;

                ConnectionOccured = true;

				// Show a prompt of 'View/Save Spl files'.
				if (showPreferencesWarningOnConnect)
				{
					UIObserver.ShowUIMessageBox(UITranslator.GetString("UserPreferenceMessage"), UITranslator.GetString("UserPreferenceHeader"), ButtonTypes.Ok, IconTypes.Warning);
				}

				// Runs only after a successful connect, since it needs the module list.
				UpdateNoah3LegacyModulesIfNecessary();
			}
			catch (InvalidOperationException ex)
			{
                BasicLogManager.GetLogger(GetType()).Error($"Error connecting to Noah4, exception={ex}");
                BasicLogManager.GetLogger(GetType()).Error($"_moduleID={_moduleID}");
				IsConnectedToNoah4 = false;
				// There are three cases that come here:
				// - the module tries to connect to NOAH4 before NOAH3 finishes loading completely
				// - the module does not exist (i.e. the module tries to connect when not logged on to Noah 3)
				// - the module is already connected to NOAH4
				if (ex.Message.Contains("DoNotExist"))
				{
					string message = string.Empty;
					// The manufacturer name is shown only when the module ID is one of
					// ModuleIDEnum's values.
					if (Enum.IsDefined(typeof(ModuleIDEnum), _moduleID))
					{
						message = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString("NoahModuleNotFound"), ManufacturerInfos.Instance.GetByModuleID(_moduleID).ManufacturerName);
					}
					else
					{
						message = UITranslator.GetString("NoahApplicationNotFound");
					}
					UIObserver.ShowUIMessageBox(message, UITranslator.GetString("NoahModuleNotFoundHeader"), ButtonTypes.Ok, IconTypes.Error);
				}
                else if (!IgnoreApplicationAlreadyConnectedError)
				{
					UIObserver.ShowUIMessageBox(UITranslator.GetString("NoahAlreadyLaunchedMessage"), UITranslator.GetString("NoahAlreadyLaunchedHeader"), ButtonTypes.Ok, IconTypes.Error);
				}
				return false;
			}
			catch (Exception ex)
			{
                BasicLogManager.GetLogger(GetType()).Error($"Error connecting to Noah4, exception={ex}");
                IsConnectedToNoah4 = false;
				// Any other error returns true unless the user cancels the prompt, so the app can
				// go on without a connection; when no prompt is requested it also returns true.
				if (showErrorPromptOnCancel && !UIObserver.ShowUIMessageBox(UITranslator.GetString("NoahConnectionErrorMSG"), UITranslator.GetString("NoahNotInstalledHeader"), ButtonTypes.OkCancel, IconTypes.Warning))
				{
					return false;
				}
			}
			finally
			{
				UIObserver.RestoreCursor(CursorType.Busy);
			}

			return true;
		}

		#endregion Noah connection

		#region Registration

		/// <summary>
		/// Registers the inspire module with noah.
		/// </summary>
		/// <param name="info">The manufacturer information.</param>
		/// <param name="requireArtwork">if set to <c>true</c> [require artwork].</param>
		/// <param name="uninstallPrevious">if set to <c>true</c> [uninstall previous].</param>
		/// <returns></returns>
		public bool RegisterWithNoah(IManufacturerInfo info, bool requireArtwork, bool uninstallPrevious)
		{
			return RegisterWithNoah(info, requireArtwork, false, uninstallPrevious);
		}

        /// <summary>
        /// Registers the inspire module with noah.
        /// </summary>
        /// <param name="info">The manufacturer information.</param>
        /// <param name="requireArtwork">if set to <c>true</c> require artwork.</param>
        /// <param name="uninstallPrevious">if set to <c>true</c> uninstall previous.</param>
        /// <param name="currentlyInstalling">if set to <c>true</c> [currently installing].</param>
        public bool RegisterWithNoah(IManufacturerInfo info, bool requireArtwork, bool currentlyInstalling, bool uninstallPrevious)
        {
            if (_noah4 == null)
            {
                GetNewModuleAPIWrapper();
            }

            if (uninstallPrevious)
            {
                Unregister(info);
            }

            return _noah4.RegisterWithNoah(info, requireArtwork, currentlyInstalling);
        }

		/// <summary>
		/// Unregisters the inspire module with noah.
		/// </summary>
		/// <param name="info">The manufacturer information.</param>
		public void Unregister(IManufacturerInfo info)
		{
			if (_noah4 == null)
			{
				GetNewModuleAPIWrapper();
			}

			_noah4.Unregister(info);
		}

		#endregion Registration

		#region Noah event handling

		/// <summary>
		/// Respond to an event fired from Noah4
		/// </summary>
		/// <param name="notification">object sending notification</param>
		internal void OnEventPublisher_Notify(Noah4NotificationType notification)
		{
			switch (notification)
			{
				case Noah4NotificationType.ActionAdded:
				case Noah4NotificationType.ActionRemoved:
				case Noah4NotificationType.ActionRestored:
				case Noah4NotificationType.ActionsAdded:
				case Noah4NotificationType.ActionUpdated:
				{

					// Notify the order object of a change
					if (ActionUpdated != null)
					{
						ActionUpdated(this, notification);
					}

					break;
				}
				case Noah4NotificationType.ActionPurged:
				case Noah4NotificationType.LanguageChanged:
				case Noah4NotificationType.None:
				case Noah4NotificationType.RegionChanged:
				case Noah4NotificationType.StatusUpdateAdded:
				case Noah4NotificationType.StatusUpdateUpdated:
				case Noah4NotificationType.UserChanged:
				case Noah4NotificationType.UserUpdated:
				{
					// Intentional no-op
					break;
				}
				case Noah4NotificationType.ModuleDisconnect:
				{
                    HandleModuleDisconnect();
					break;
				}
				case Noah4NotificationType.MustDisconnect:
				{
					// Display an error message to let the user know NOAH UNINSTALLED OR REINSTALLED our module. 
					// Inspire must shut down because the manuFacturerInfo structure no longer exists.
					BasicLogManager.GetLogger(GetType()).Error($"Noah4 MustDisconnect event");
					string header = UITranslator.GetString("InspireNoLongerRegisteredWithNoahHeader");
					string message = UITranslator.GetString("NoahAlreadyLaunchedHeader");
					// The header and message strings are passed in swapped order.
					UIObserver.ShowUIMessageBox(header, message, ButtonTypes.Ok, IconTypes.Error);
					// The app shuts down because its module registration no longer exists.
					UIObserver.InvokeShutdown();
					break;
				}

				case Noah4NotificationType.PatientChanged:
				{
					bool showPatient = true;
					if (UIObserver.IsSessionActive())
					{
						showPatient = UIObserver.ShowSaveDialog(UITranslator.GetString("InspireIsAboutToCloseInspireQuestion"));
					}

					if (showPatient)
					{
						// Notify the order object of a change
						if (ActionUpdated != null)
						{
							ActionUpdated(this, notification);
						}

						// Read before SetCurrentClient replaces the client, so the changed event
						// is skipped when this is the first patient chosen.
						bool raiseEvent = HasCurrentClient;
						Noah4Client.Instance.SyncWithNoah4 = true;
						SetCurrentClient(Noah4Client.Instance);
						Noah4Client.Instance.Fetch();
						UpdateTitleBarWithPatientName();

						// Don't give an event if it is the first patient being chosen.
						if (raiseEvent)
						{
							RaisePatientChangedEvent();
						}

                        PatientHasChanged = true;

                        // HandleModuleDisconnect creates a new module API wrapper and reconnects
                        // when the ModuleDisconnect notification arrives and the flag is true.
					}

					break;
				}
				case Noah4NotificationType.PatientUpdated:
				{
					// Needed to prevent using the old CurrentClient.
					Thread.Sleep(250);

					// Notify the order object of a change
					if (ActionUpdated != null)
					{
						ActionUpdated(this, notification);
					}

					Noah4Client.Instance.SyncWithNoah4 = true;
					Noah4Client.Instance.Fetch();
					SetCurrentClient(Noah4Client.Instance);

					RaisePatientUpdatedEvent();

					// Update the window title bar to the new patient's name, if any.
					UpdateTitleBarWithPatientName();

					break;
				}

				case Noah4NotificationType.SafeToClose:
				{
					// Notify safe to shutdown application.
					SafeToClose();
					BasicLogManager.GetLogger(GetType()).Info("Received SafeToClose event from Noah");
					break;
				}

				case Noah4NotificationType.SessionAdded:
				case Noah4NotificationType.SessionRemoved:
				{
					// Notify the order object of a change
					if (ActionUpdated != null)
					{
						ActionUpdated(this, notification);
					}

					// update the current session time
					if (_noah4.CurrentSession.IsSet())
					{
						if (_noah4.CurrentSession.CreateDate == DateTime.MinValue)
						{
							SetCurrentSessionDate(DateTime.Now);
						}
						else
						{
							SetCurrentSessionDate(_noah4.CurrentSession.CreateDate);
						}
					}

					break;
				}

				default:
				{
					break;
				}
			}
        }

        /// <summary>
        /// Disconnects Inspire from NOAH, and re-connects to it if the patient has changed.
        /// </summary>
        private void HandleModuleDisconnect()
        {
            if (_noah4Installed)
            {
                DisconnectFromNoah();

                // If we are disconnecting due to the patient changing then we need to reinstatiate the ModuleAPI object.
                // We were initilializing it in PatientChanged, but that call could get run before the new patient is
                // actually set so we get the old patient.  Moved to here to fix the problem.
                if (PatientHasChanged)
                {
                    PatientHasChanged = false;

                    // A new wrapper is created here rather than in the PatientChanged branch,
                    // since that branch can run before the new patient is set and would fetch the
                    // old one.
                    GetNewModuleAPIWrapper();

                    // We were able to connect to NOAH.
                    if (!ConnectToNoah(false, false))
                    {
                        return;
                    }
                    
                    // Captured before the client is replaced, so RaisePatientChangedEvent is
                    // skipped for the first patient chosen.
                    bool raiseEvent = HasCurrentClient;
                    Noah4Client.Instance.SyncWithNoah4 = true;
                    Noah4Client.Instance.Fetch();
                    SetCurrentClient(Noah4Client.Instance);

                    if (ActionUpdated != null)
                    {
                        ActionUpdated(this, null);
                    }

                    UpdateTitleBarWithPatientName();
                    UIObserver.NavigateToWelcome(true);

                    // Make sure to set the current session time
                    if (_noah4.CurrentSession.IsSet())
                    {
                        if (_noah4.CurrentSession.CreateDate == DateTime.MinValue)
                        {
                            SetCurrentSessionDate(DateTime.Now);
                        }
                        else
                        {
                            SetCurrentSessionDate(_noah4.CurrentSession.CreateDate);
                        }
                    }

                    // Don't give an event if it is the first patient being chosen.
                    if (raiseEvent)
                    {
                        RaisePatientChangedEvent();
                    }
                }
            }
        }

		#endregion Noah event handling


		#region Safe to Close

		
		/// <summary>
		/// An event was sent from NOAH that it is 'Safe to close' this code module now.
		/// </summary>
		private void SafeToClose()
		{
			OfficeSystemClosingEventArgs args = new OfficeSystemClosingEventArgs(false, false);
			try
			{
				OnClosing(args);
			}
			catch (Exception)
			{
				// Errors from closing handlers are swallowed so the close notification is always
				// finished.
				BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
			}
		}

		#endregion


		#region Patient selection utility methods

		/// <summary>
		/// Obtains the legacy NOAH patient ID of the current patient based on the two part NOAH patient ID
		/// from NOAH.
		/// </summary>
		/// <returns>
		/// Null if there is no current client or the legacy patient ID could not be retrieved.
		/// A String containing the current client's legacy NOAH patient ID otherwise.
		/// </returns>
		public string GetCurrentPatientLegacyPatientId()
		{
			if (Noah4.CurrentPatient.IsSet() == false)
			{
				return null;
			}

			IEnumerable<IPatientSetup> patientsList;
			try
			{
				patientsList = Noah4.GetPatientsSetupEx();
			}
			catch (Exception)
			{
				return null;
			}
			if (patientsList == null || patientsList.Count() == 0)
			{
				return null;
			}
			// The legacy ID is taken from the first entry in the setup list.
			return patientsList.FirstOrDefault().PatientId.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		#endregion Patient selection utility methods


		/// <summary>
		/// Obtains the manufacturer information of the bubble gum NOAH4 action.
		/// </summary>
		/// This method is static to allow other classes to access manufacturer information from bubble gum actions if needed.
		/// <param name="action">The action.</param>
		/// <returns>If the manufacturer is unable to be obtained, an instance of ManufacturerInfo that is empty is returned.</returns>
		/// <exception cref="ArgumentNullException">Thrown when the passed-in action is not set.</exception>
		internal static IManufacturerInfo GetManufacturerInfo(IAction action)
		{
			// An action that is not set raises ArgumentNullException; a module lookup that fails
			// returns an empty ManufacturerInfo.
			if (action.IsSet() == false)
			{
				throw new ArgumentNullException(ACTION);
			}

			// Get the module associated with it.
			try
			{
				IModule module = action.Module;

				if (module.IsSet())
				{
					return ManufacturerInfos.Instance.GetByModuleID(module.ModuleId);
				}
			}
			catch (Exception)
			{
				BasicLogManager.GetLogger(typeof(ManufacturerInfo)).SwallowedExceptionDebug(1);
			}

			return new ManufacturerInfo();
		}

		/// <summary>
		/// Sets the current client.
		/// </summary>
		private void SetCurrentClient()
		{
			IOfficeSystemClient client = null;
			bool syncWithNoah4 = IsConnectedToNoah4;
			try
			{
				// Syncing follows the connection state, so a standalone run fetches without
				// syncing.
				Noah4Client.Instance.SyncWithNoah4 = syncWithNoah4;
				Noah4Client.Instance.Fetch();
				client = Noah4Client.Instance;
			}
			catch (Exception)
			{
				BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
				client = null;
			}
			SetCurrentClient(client);
		}

		/// <summary>
		/// Gets a value whether this instance supports the <see cref="ClientlessAudiogramProvider" /> provider.
		/// </summary>
		private bool SupportsClientlessAudiogramProvider
		{
			get
			{
				// Clientless audiogram support applies exactly when the office system is not
				// installed.
				return IsNoah4Installed() == false;
			}
		}

        /// <summary>
        /// Gets an object that supports Clientless Audiogram.
        /// </summary>
        public override IOfficeSystemClientlessAudiogramProvider ClientlessAudiogramProvider
        {
            get
            {
                if (SupportsClientlessAudiogramProvider)
                {
                    if (_clientlessAudiogramProvider == null)
                    {
                        _clientlessAudiogramProvider = new NullOfficeSystemClientlessAudiogramProvider();
                    }
                    return _clientlessAudiogramProvider;
                }

                return null;
            }
        }

        /// <summary>
        /// Determines whether [is noah4 installed].
        /// </summary>
        /// <returns></returns>
        public static bool IsNoah4Installed()
        {
            object value = Get32BitRegistryValue(RegistryHive.LocalMachine, @"SOFTWARE\HIMSA\Installationinfo\Noah\v4", "Installed");
            // The cast assumes the Installed value is stored as a DWORD; a missing key or value
            // counts as not installed.
            if (value != null && (int)value != 0)
            {
                return true;
            }

            return false;
        }

        private static bool IsRemoteDesktop()
        {
            // A nonzero result for either metric is treated as a remote desktop session.
            if (GetSystemMetrics(SM_REMOTESESSION) != 0)
            {
                return true;
            }

            if (GetSystemMetrics(SM_REMOTECONTROL) != 0)
            {
                return true;
            }

            return false;
        }

    }
}
