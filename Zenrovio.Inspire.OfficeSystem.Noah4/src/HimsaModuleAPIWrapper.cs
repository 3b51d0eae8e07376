/*
 * Adapts the Noah module API to the office system's IModuleAPI. It connects and disconnects this
 * module, registers it with Noah and unregisters it, and exposes the current patient, session,
 * user, modules and launch data as wrapper objects. The constructor creates the Noah ModuleAPI and
 * a CallbackHandler. Connect hands that handler to Noah, subscribes to the event publisher and
 * sets the connected flag, and Disconnect undoes these steps in reverse order. While not
 * connected, most getters return a wrapper around null, an empty list, null or false instead of
 * calling Noah. Each notification is translated to a Noah4NotificationType and passed to Noah4Root
 * on the UI thread.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Himsa.Noah.Modules;
using Himsa.Noah.Modules.Registration;
using System.IO;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework.Logging;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;


namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    public class HimsaModuleAPIWrapper : IModuleAPI
    {
        /// <summary>
        /// Signature used to hand notification processing to UIObserver.ExecuteOnUIThread.
        /// </summary>
        private delegate void EventHandlerNotifyDelegate(NotifyEventArgs args);

        Himsa.Noah.Modules.ModuleAPI _moduleAPI;
        protected ICallbackHandler _callbackHandler;
        /// <summary>
        /// Set by Connect and cleared by Disconnect; while it is false, the current-object getters
        /// and launch methods return placeholder results.
        /// </summary>
        private bool _connected;

        /// <summary>
        /// Static, so notification handling is serialized across all instances, not only within one
        /// object.
        /// </summary>
        private static object _lock = new object();

        
        public HimsaModuleAPIWrapper()
        {
            _moduleAPI = new Himsa.Noah.Modules.ModuleAPI();
            _callbackHandler = new CallbackHandler();
        }

        
        public string GetVersion()
        {

            var noahVersion = Himsa.Noah.Modules.ModuleAPI.GetNoahProperties().ClientVersion;
            var majorVersion = noahVersion.FileMajorPart.ToString(CultureInfo.InvariantCulture);
            var minorVersion = noahVersion.FileMinorPart.ToString(CultureInfo.InvariantCulture);
            var buildVersion = noahVersion.FileBuildPart.ToString(CultureInfo.InvariantCulture);

            return majorVersion + "." + minorVersion + "." + buildVersion;

        }


        /// <summary>
        /// Noah is connected first, so if Connect fails it throws before the handler is attached or
        /// the flag is set.
        /// </summary>
        public virtual void Connect(int moduleId)
        {
            _moduleAPI.Connect(moduleId, _callbackHandler);
            _moduleAPI.EventPublisher.Notify += new EventHandler(EventPublisher_Notify);
            _connected = true;

        }

        /// <summary>
        /// True when Noah's server machine name, lower-cased, contains the fixed domain string in
        /// the code. A null name, or any exception while reading Noah properties, gives false.
        /// </summary>
        public bool IsNoahES
        {
            get
            {
                try 
	            {	        
		            var properties = Himsa.Noah.Modules.ModuleAPI.GetNoahProperties();
                    return properties.ServerMachineName != null ? properties.ServerMachineName.ToLowerInvariant().Contains("noah-es.com") : false;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Registers this module with Noah, using paths relative to the running executable's
        /// folder. A missing button resource fails the call only when artwork is required;
        /// otherwise the module is registered with an empty button path. A missing executable
        /// always returns false. Exceptions from RegisterModule are swallowed, so a true result
        /// does not show that registration succeeded.
        /// </summary>
        public bool RegisterWithNoah(IManufacturerInfo info, bool requireArtwork, bool currentlyInstalling)
        {
            // register with NOAH

            FileInfo startInfo = new FileInfo(Noah4Root.Instance.UIObserver.ExecutablePath());
            string buttonDLLPath = startInfo.DirectoryName + @"\" + info.GetManufacturerNoah4ResourcePath();

            if (!File.Exists(buttonDLLPath))
            {
                if (requireArtwork)
                {
                    BasicLogManager.GetLogger(this.GetType()).Error("Error: Could not find resource file: " + buttonDLLPath);
                    return false;
                }
                else
                {
                    buttonDLLPath = string.Empty;
                }
            }

            string exePath = Path.GetDirectoryName(Noah4Root.Instance.UIObserver.ExecutablePath()) + @"\" + info.GetManufacturerShortcutPath();

            if (!File.Exists(exePath))
            {
                BasicLogManager.GetLogger(this.GetType()).Error("Error: Could not find path: " + exePath);
                return false;
            }

            // RegistrationData and Registration are both disposed once the registration attempt is
            // over.
            using (RegistrationData data = new RegistrationData
            {
                ModuleName = info.Noah4ModuleName,            // should be removed or at least not shown in NOAH4
                ModuleCategory = (int)info.Noah4ModuleCategory,       // OfficeSystem
                ExePath = exePath,
                ManufacturerId = info.ManufacturerCode,            // should be assigned from NOAH
                ManufacturerModuleId = info.ModuleID,    // base module
                ButtonDLLPath = buttonDLLPath,     // optional
                HelpPath = "",                 // optional
                PrintHandler = "",             // optional
                Show = info.Noah4ShowModuleFlag,                      // true if the module is a instrument
                
                ActionMake = new List<Himsa.Noah.Modules.Registration.DataType>
                {
                    // NOAH4 only show this in the "MakeObject" combo in the message dialog
                    new Himsa.Noah.Modules.Registration.DataType 
                    {
                        DataTypeCode = 131, 
                        DataFmtStd = 100
                    }
                },
                ActionShow = new List<Himsa.Noah.Modules.Registration.DataType>
                {
                    new Himsa.Noah.Modules.Registration.DataType 
                    { 
                        DataTypeCode = 132,
                        DataFmtStd = 100
                    },
                },
                Protocols = null,
                ModuleAlias = new List<Himsa.Noah.Modules.Registration.ModuleAlias>{new Himsa.Noah.Modules.Registration.ModuleAlias()
                {
                    ManufacturerId = 1,
                    ModuleId = 8
                }}, // NOAH4 itself
                IMCServer = "",
                UninstallCmd = "",      // UninstallString as in AddRemoveProgram information from registry if empty NOAH4 will show you a questionmark in Noah Explorer
                Version = new VersionNumberProvider().PFSVersionDisplayShort // the baseline information (eg. 2011.07) as it is displayed in NOAH
            })
            {
                using (Registration registration = new Registration())
                {
                    try
                    {
                        registration.RegisterModule(data);
                    }
                    catch { }
                }
            }
            
            // Noah 3 legacy modules are updated only during installation, and only after the
            // registration attempt.
            if (currentlyInstalling)
            {
                Noah4Root.Instance.UpdateNoah3LegacyModulesIfNecessary();
            }

            return true;
        }

        /// <summary>
        /// Removes the registration identified by manufacturer code and module ID; exceptions from
        /// UnRegisterModule are swallowed, so no failure is reported.
        /// </summary>
        public void Unregister(IManufacturerInfo info)
        {
            using (Registration registration = new Registration())
            {
                try
                {
                    registration.UnRegisterModule(info.ManufacturerCode, info.ModuleID);
                }
                catch { }
            }
        }


        /// <summary>
        /// Virtual, so subclasses can replace the handling; Connect attaches this method and
        /// Disconnect detaches it. Arguments that are not NotifyEventArgs are ignored. Translation
        /// and forwarding happen inside the delegate, so they run through ExecuteOnUIThread.
        /// </summary>
        public virtual void EventPublisher_Notify(object sender, EventArgs e)
        {
            lock (_lock)
            {
                NotifyEventArgs args = e as NotifyEventArgs;

                if (args != null)
                {
                    Console.WriteLine(string.Format(CultureInfo.CurrentCulture, "Notification from ModuleAPI {0}", args.Notification));
                    EventHandlerNotifyDelegate handler = (NotifyEventArgs innerArgs) =>
                    {
                        Noah4Root.Instance.OnEventPublisher_Notify(this.GetNoah4NotificationType(innerArgs.Notification));
                    };
                    Noah4Root.Instance.UIObserver.ExecuteOnUIThread(handler, args);
                }
            }
        }

        /// <summary>
        /// Maps each Noah notification to the Noah4NotificationType with the same name, except
        /// LockPatientByInfo, which becomes ModuleDisconnect. Any value not listed maps to None.
        /// </summary>
        protected Noah4NotificationType GetNoah4NotificationType(NotificationType notification)
        {
            if (notification == NotificationType.ActionAdded) return Noah4NotificationType.ActionAdded;
            if (notification == NotificationType.ActionRemoved) return Noah4NotificationType.ActionRemoved;
            if (notification == NotificationType.ActionRestored) return Noah4NotificationType.ActionRestored;
            if (notification == NotificationType.ActionsAdded) return Noah4NotificationType.ActionsAdded;
            if (notification == NotificationType.ActionUpdated) return Noah4NotificationType.ActionUpdated;
            if (notification == NotificationType.ActionPurged) return Noah4NotificationType.ActionPurged;
            if (notification == NotificationType.LanguageChanged) return Noah4NotificationType.LanguageChanged;
            if (notification == NotificationType.LockPatientByInfo) return Noah4NotificationType.ModuleDisconnect;
            if (notification == NotificationType.None) return Noah4NotificationType.None;
            if (notification == NotificationType.PatientChanged) return Noah4NotificationType.PatientChanged;
            if (notification == NotificationType.PatientUpdated) return Noah4NotificationType.PatientUpdated;
            if (notification == NotificationType.RegionChanged) return Noah4NotificationType.RegionChanged;
            if (notification == NotificationType.SafeToClose) return Noah4NotificationType.SafeToClose;
            if (notification == NotificationType.SessionAdded) return Noah4NotificationType.SessionAdded;
            if (notification == NotificationType.SessionRemoved) return Noah4NotificationType.SessionRemoved;
            if (notification == NotificationType.StatusUpdateAdded) return Noah4NotificationType.StatusUpdateAdded;
            if (notification == NotificationType.StatusUpdateUpdated) return Noah4NotificationType.StatusUpdateUpdated;
            if (notification == NotificationType.UserChanged) return Noah4NotificationType.UserChanged;
            if (notification == NotificationType.UserUpdated) return Noah4NotificationType.UserUpdated;
            if (notification == NotificationType.ServerConnectionLost) return Noah4NotificationType.ServerConnectionLost;
            if (notification == NotificationType.ServerConnectionLostReconnecting) return Noah4NotificationType.ServerConnectionLostReconnecting;
            if (notification == NotificationType.ServerReconnected) return Noah4NotificationType.ServerReconnected;
            if (notification == NotificationType.MustDisconnect) return Noah4NotificationType.MustDisconnect;
            
            return Noah4NotificationType.None;
        }

        /// <summary>
        /// Each read creates a new wrapper. When not connected, the wrapper holds null, so its
        /// IsSet is false and HimsaPatientWrapper's default values apply.
        /// </summary>
        public IPatient CurrentPatient
        {
            get
            {
                if (!this._connected) return new HimsaPatientWrapper(null);

                return new HimsaPatientWrapper(this._moduleAPI.CurrentPatient);
            }
        }

        /// <summary>
        /// Follows the same placeholder rule as CurrentPatient; check IsSet before reading session
        /// members, because they call through without null checks.
        /// </summary>
        public ISession CurrentSession
        {
            get
            {
                if (!this._connected) return new HimsaSessionWrapper(null);

                return new HimsaSessionWrapper(this._moduleAPI.CurrentSession);
            }
        }

        /// <summary>
        /// Follows the same placeholder rule; HimsaUserWrapper members call through directly, so
        /// they need IsSet to be true.
        /// </summary>
        public IUser CurrentUser
        {
            get
            {
                if (!this._connected) return new HimsaUserWrapper(null);

                return new HimsaUserWrapper(this._moduleAPI.CurrentUser);
            }
        }

        /// <summary>
        /// Does not depend on the connected flag; returns null when Noah's publisher does not
        /// implement IEventPublisher.
        /// </summary>
        public IEventPublisher EventPublisher
        {
            get
            {
                if (this._moduleAPI == null)
                {
                    return null;
                }
                return this._moduleAPI.EventPublisher as IEventPublisher;
            }
        }

        /// <summary>
        /// Builds a fresh list of module wrappers on every read; the list is empty when not
        /// connected.
        /// </summary>
        public List<IModule> Modules
        {
            get
            {
                List<IModule> returnList = new List<IModule>();

                if (!this._connected) return returnList;

                foreach (Module module in this._moduleAPI.Modules)
                {
                    IModule wrapper = new HimsaModuleWrapper(module);
                    returnList.Add(wrapper);
                }

                return returnList;
            }
        }

        /// <summary>
        /// Passed straight to Noah without checking the connected flag.
        /// </summary>
        public void PutInfoByPatientID(string identification)
        {
            this._moduleAPI.PutInfoByPatientID(identification);
        }

        /// <summary>
        /// A new delegate for the same method and target removes the one added in Connect. The
        /// handler is detached before Noah is disconnected and the flag is cleared.
        /// </summary>
        public void Disconnect()
        {
            this._moduleAPI.EventPublisher.Notify -= new EventHandler(EventPublisher_Notify);
            this._moduleAPI.Disconnect();
            this._connected = false;
        }

        /// <summary>
        /// Disposes the Noah API only; it neither unsubscribes the handler nor clears the connected
        /// flag.
        /// </summary>
        public void Dispose()
        {
            this._moduleAPI.Dispose();
        }

        public int? GetLaunchInfoModuleID()
        {
            if (!this._connected) return null;

            return this._moduleAPI.GetLaunchInfo().ModuleId;
        }

        /// <summary>
        /// When not connected, returns a HimsaActionWrapper around null rather than null itself.
        /// </summary>
        public object GetLaunchInfoAction()
        {
            if (!this._connected) return new HimsaActionWrapper(null);

            return new HimsaActionWrapper(this._moduleAPI.GetLaunchInfo().Action);
        }


        /// <summary>
        /// Launches InspireFit using Action
        /// </summary>
        /// <param name="moduleName">Module name to launch</param>
        /// <returns>True if module was found and launched</returns>
        public bool LaunchWithAction(string moduleName)
        {
            // The name is parsed before the connection check, so a non-numeric name throws
            // FormatException even when disconnected.
            int moduleID = Int32.Parse(moduleName, CultureInfo.InvariantCulture);
            
            if (!this._connected) return false;

            // Launches the first module whose ID matches, passing no action; returns false if no
            // module matches.
            foreach (Module module in this._moduleAPI.Modules)
            {
                if (module.ModuleId == moduleID)
                {

                    this._moduleAPI.LaunchWithAction(module, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the Noah call by client version. Version 4.8 or later, such as "4.8.0" or
        /// "5.0.1", uses the overload that also reports a lock holder, and that value is discarded
        /// here. Earlier versions, such as "4.7.3", use the two-argument overload. When not
        /// connected, or when Noah remoting fails, patientId is -1 and the result is false; any
        /// other exception is thrown on to the caller.
        /// </summary>
        public bool SetPatientByInfo(int[] patientInfo, out int patientId)
        {
            if (!this._connected)
            {
                patientId = -1;
                return false;
            }

            try
            {
                string[] versionParts = this.GetVersion().Split('.');
                int majorVersion = 0;
                int minorVersion = 0;
                bool parsed = int.TryParse(versionParts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out majorVersion);
                if (parsed)
                {
                    parsed = int.TryParse(versionParts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out minorVersion);
                }

                if (parsed && (majorVersion > 4 || (majorVersion == 4 && minorVersion >= 8)))
                {
                    return this.SetPatientByInfo(patientInfo, out patientId, out _);
                }

                return _moduleAPI.SetPatientByInfo(patientInfo, out patientId);
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
                patientId = -1;
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        #region Noah Plus safe only methods
        /// <summary>
        /// Logs the switch result and the patient ID at error level, and succeeds only for
        /// SwitchPatientResOK.
        /// </summary>
        private bool SetPatientByInfo(int[] patientInfo, out int patientId, out int lockedByUserId)
        {
            ////Noah Plus Method
            SwitchPatientRes result = _moduleAPI.SetPatientByInfo(patientInfo, out patientId, out lockedByUserId);
            BasicLogManager.GetLogger(this.GetType()).Error(FormattableString.Invariant($"CloudPatientSelection - Noah4.8+ - SwitchPatientRes: {result}"));
            BasicLogManager.GetLogger(this.GetType()).Error(FormattableString.Invariant($"CloudPatientSelection - Noah4.8+ - Patient ID: {patientId}"));


            return result == SwitchPatientRes.SwitchPatientResOK;
        }

        /// <summary>
        /// Returns the IDs Noah writes to the out parameter, without checking the connected flag.
        /// </summary>
        public int[] GetPatientIDsByInfo(string patientInfo)
        {
            //Noah Plus Method
            _moduleAPI.GetPatientIDsByInfo(patientInfo, out int[] patientIDs);
            return patientIDs;
        }

        /// <summary>
        /// Wraps each Noah patient setup in a PatientSetupWrapper. Any exception, including one
        /// raised while enumerating Noah's result, yields null rather than an empty list.
        /// </summary>
        public IEnumerable<IPatientSetup> GetPatientsSetupEx()
        {
            try
            {
                //Noah Plus Method
                IList<IPatientSetup> patients = new List<IPatientSetup>();
                IEnumerable<PatientSetup> noahPatients = _moduleAPI.GetPatientsSetupEx();
                foreach (var noahPatient in noahPatients)
                {
                    patients.Add(new PatientSetupWrapper(noahPatient));
                }

                return patients;
            }
            catch
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Gives derived classes the handler that Connect passes to Noah.
        /// </summary>
        protected ICallbackHandler CallbackHandler
        {
            get { return _callbackHandler; }
        }
    }
}
