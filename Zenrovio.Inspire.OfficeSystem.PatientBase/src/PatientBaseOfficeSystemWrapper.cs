/*
 * Connects a module to the PatientBase API and exposes it through Common.IModuleAPI, turning
 * PatientBase objects into the Common wrapper types. The API given to the constructor is kept in a
 * static field, so the last instance built supplies the API that the action wrappers and other
 * callers reach through PatientBaseAPI. Connect links the module, subscribes to the event
 * publisher and sets the connected flag. Until then the patient, session and user getters return
 * wrappers around null, and the modules, launch and patient lookup members return empty, null or
 * false. Notifications reach EventPublisher_Notify, are mapped to the Common notification type and
 * run on the UI thread through PatientBaseRoot.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    public class PatientBaseOfficeSystemWrapper : Common.IModuleAPI
    {
        #region private fields
        /// <summary>
        /// Static and replaced by every constructor call; other classes read it through the
        /// PatientBaseAPI property.
        /// </summary>
        private static Common.IPatientBaseAPI _patientBaseAPI;
        /// <summary>
        /// Held per instance; only Connect sets it and only Disconnect clears it.
        /// </summary>
        private bool _connected = false;
        /// <summary>
        /// Static, so notification handling is serialized across all instances.
        /// </summary>
        static object _lock = new object();
        /// <summary>
        /// Handed to the API on Connect as this module's callback object.
        /// </summary>
        CallbackHandler _callbackHandler = new CallbackHandler();
        #endregion

        private delegate void EventHandlerNotifyDelegate(PatientBaseAPINotifyEventArgs args);

        #region ctor
        public PatientBaseOfficeSystemWrapper(Common.IPatientBaseAPI patientBaseAPI)
        {
            _patientBaseAPI = patientBaseAPI;
        }
        #endregion

        #region public properties
        public static Common.IPatientBaseAPI PatientBaseAPI
        {
            get { return _patientBaseAPI; }
        }
        #endregion

        public string GetVersion()
        {
            try
            {
                // Looks only in the 32-bit Program Files folder; on a 32-bit system that call
                // returns the regular Program Files folder.
                string inspirePath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                    "Zenrovio", "PatientBase", "Zenrovio.PatientBase.Config.dll");

                if (File.Exists(inspirePath))
                {
                    var assemblyName = AssemblyName.GetAssemblyName(inspirePath);
                    var version = assemblyName.Version;
                    return version.ToString(4);
                }
            }
            catch
            {
            }
            // Reached when the file is missing or reading it throws, because every exception is
            // swallowed.
            return "Unknown";
        }

        #region Implementation of IModuleAPI

        #region Event Handlers
        /// <summary>
        /// Handles an event for any of the events defined in the PatientBaseAPINotificationType type
        /// and forwards the notification to the PatientBase on the UI thread.
        /// </summary>
        /// <param name="sender">the sender of the event</param>
        /// <param name="e">The event arguments for the type of event notification being sent.</param>
        /// <!-- UserInterface -->
        public void EventPublisher_Notify(object sender, EventArgs e)
        {
            // The lock covers only the hand-off to the UI thread; whether the handler has run by
            // the time the lock is released depends on ExecuteOnUIThread.
            lock (_lock)
            {
                PatientBaseAPINotifyEventArgs args = e as PatientBaseAPINotifyEventArgs;
                // Events whose arguments are not PatientBaseAPINotifyEventArgs are ignored.
                if (args != null)
                {
                    Console.WriteLine(string.Format(CultureInfo.CurrentCulture, "Notification from ModuleAPI {0}", args.Notification));

                    EventHandlerNotifyDelegate d = args1 =>
                                                       {
                                                           PatientBaseRoot
                                                               .Instance
                                                               .OnEventPublisher_Notify(
                                                               GetPatientBaseNotificationType(args1.Notification));
                                                       };

                    // The arguments go in an object array that matches the single parameter of
                    // EventHandlerNotifyDelegate, which gives the lambda a concrete delegate type
                    // to invoke.
                    PatientBaseRoot.Instance.UIObserver.ExecuteOnUIThread(
                        d, new object[] { args });
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Gets the type of the patient base notification.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <returns>PatientBaseNotificationType.</returns>
        private Common.PatientBaseNotificationType GetPatientBaseNotificationType(PatientBaseAPINotificationType notification)
        {
            // Maps each API notification to the Common value of the same meaning, where the two
            // status update values differ in name. Any value not listed becomes ModuleDisconnect.
            switch (notification)
            {
                case PatientBaseAPINotificationType.ActionAdded:
                    return Common.PatientBaseNotificationType.ActionAdded;
                case PatientBaseAPINotificationType.ActionRemoved:
                    return Common.PatientBaseNotificationType.ActionRemoved;
                case PatientBaseAPINotificationType.ActionRestored:
                    return Common.PatientBaseNotificationType.ActionRestored;
                case PatientBaseAPINotificationType.ActionsAdded:
                    return Common.PatientBaseNotificationType.ActionsAdded;
                case PatientBaseAPINotificationType.ActionUpdated:
                    return Common.PatientBaseNotificationType.ActionUpdated;
                case PatientBaseAPINotificationType.ActionPurged:
                    return Common.PatientBaseNotificationType.ActionPurged;
                case PatientBaseAPINotificationType.LanguageChanged:
                    return Common.PatientBaseNotificationType.LanguageChanged;
                case PatientBaseAPINotificationType.ModuleDisconnect:
                    return Common.PatientBaseNotificationType.ModuleDisconnect;
                case PatientBaseAPINotificationType.PatientChanged:
                    return Common.PatientBaseNotificationType.PatientChanged;
                case PatientBaseAPINotificationType.PatientUpdated:
                    return Common.PatientBaseNotificationType.PatientUpdated;
                case PatientBaseAPINotificationType.RegionChanged:
                    return Common.PatientBaseNotificationType.RegionChanged;
                case PatientBaseAPINotificationType.SafeToClose:
                    return Common.PatientBaseNotificationType.SafeToClose;
                case PatientBaseAPINotificationType.SessionAdded:
                    return Common.PatientBaseNotificationType.SessionAdded;
                case PatientBaseAPINotificationType.SessionRemoved:
                    return Common.PatientBaseNotificationType.SessionRemoved;
                case PatientBaseAPINotificationType.StatusUpdateAdded:
                    return Common.PatientBaseNotificationType.StatusUpdateAdd;
                case PatientBaseAPINotificationType.StatusUpdateUpdated:
                    return Common.PatientBaseNotificationType.StatusUpdateUpdate;
                case PatientBaseAPINotificationType.UserChanged:
                    return Common.PatientBaseNotificationType.UserChanged;
                case PatientBaseAPINotificationType.UserUpdated:
                    return Common.PatientBaseNotificationType.UserUpdated;
                case PatientBaseAPINotificationType.PatientAdded:
                    return Common.PatientBaseNotificationType.PatientAdded;
                case PatientBaseAPINotificationType.PatientDeleted:
                    return Common.PatientBaseNotificationType.PatientDeleted;
                default:
                    return Common.PatientBaseNotificationType.ModuleDisconnect;
            }
        }
        #endregion

        public Common.IPatient CurrentPatient
        {
            // When not connected the wrapper holds null, so callers check IsSet instead of
            // receiving null.
            get { return _connected ? new PatientBasePatientWrapper(_patientBaseAPI.CurrentPatient) : new PatientBasePatientWrapper(null); }
        }

        public ISession CurrentSession
        {
            get { return _connected ? new PatientBaseSessionWrapper(_patientBaseAPI.CurrentSession) : new PatientBaseSessionWrapper(null); }
        }

        public IUser CurrentUser
        {
            get { return _connected ? new PatientBaseUserWrapper(_patientBaseAPI.CurrentUser) : new PatientBaseUserWrapper(null); }
        }

        public IEventPublisher EventPublisher
        {
            // Not gated by the connected flag; each read builds a new publisher wrapper, or
            // returns null if the API has no publisher.
            get { return _patientBaseAPI.EventPublisher == null ? null : new PatientBaseEventPublisher(_patientBaseAPI.EventPublisher); }
        }

        public List<IModule> Modules
        {
            get
            {
                List<IModule> modules = new List<IModule>();

                if (!_connected)
                {
                    return modules;
                }

                foreach (Common.IPatientBaseModule patientBaseModule in _patientBaseAPI.Modules)
                {
                    IModule module = new PatientBaseModuleWrapper(patientBaseModule);
                    modules.Add(module);
                }

                return modules;
            }
        }

        public void Connect(int moduleId, Common.StartupOperation pbStartupOperation)
        {
            // The API is connected before subscribing and the flag is set last, so the getters
            // keep their disconnected behaviour if an earlier step throws.
            _patientBaseAPI.Connect(moduleId, _callbackHandler, pbStartupOperation);
            // Needs the API to expose an event publisher, because a null publisher makes this line
            // throw.
            EventPublisher.Notify += EventPublisher_Notify;
            _connected = true;
        }

        public void Disconnect()
        {
            // Detaches using a fresh publisher wrapper from the EventPublisher getter, then
            // disconnects the API.
            EventPublisher.Notify -= EventPublisher_Notify;
            _patientBaseAPI.Disconnect();
            _connected = false;
        }

        /// <summary>
        /// Needs the API object to implement IDisposable, as the cast throws otherwise. It does not
        /// disconnect first.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_patientBaseAPI).Dispose();
        }

        public int? GetLaunchInfoModuleID()
        {
            // Null when disconnected, otherwise the calling module's ID from the launch info.
            return _connected ? (int?)_patientBaseAPI.GetLaunchInfo().ModuleId : null;
        }

        public object GetLaunchInfoAction()
        {
            // When disconnected, or when the launch carried no action, the wrapper holds null.
            return _connected ? new PatientBaseActionWrapper(_patientBaseAPI.GetLaunchInfo().Action) : new PatientBaseActionWrapper(null);
        }

        public bool LaunchWithAction(string moduleName, out System.Action callback)
        {
            callback = null;
            if (!_connected)
            {
                return false;
            }

            // Names must match exactly, case included. The first match is launched with no action,
            // and the API fills the callback.
            foreach (Common.IPatientBaseModule patientBaseModule  in _patientBaseAPI.Modules)
            {
                if (patientBaseModule.Name == moduleName)
                {
                    _patientBaseAPI.LaunchWithAction(patientBaseModule, null, out callback);
                    return true;
                }
            }
            return false;
        }

        public bool SetPatientByInfo(int[] patientInfo, out Common.IPatient patient)
        {
            if (!_connected)
            {
                patient = null;
                return false;
            }
            try
            {
                Common.IPatientBasePatient patientBasePatient;
                bool result = _patientBaseAPI.SetPatientByInfo(patientInfo, out patientBasePatient);
                // A missing patient overrides the API's result with false; when a patient is
                // present the API's own result is returned.
                if (patientBasePatient == null)
                {
                    result = false;
                    patient = null;
                }
                else
                {
                    patient = new PatientBasePatientWrapper(patientBasePatient);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as false with no patient.
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).Error(@"Exception setting patient info", ex);
                patient = null;
                return false;
            }

        }

        #region Settings

        public byte[] GetSetupData()
        {
            // Not gated by the connected flag; the module object carries only the ID taken from
            // the launch info.
            IPatientBaseModule module = new PatientBaseModule
                                            {
                                                ModuleId =
                                                    PatientBaseAPI.
                                                    GetLaunchInfo
                                                    ().ModuleId
                                            };
            return PatientBaseAPI.GetSetupData(module);
        }

        public void SetSetupData(XmlDocument preferencesDocument)
        {
            // As in GetSetupData, the module is identified only by the launch info's module ID.
            IPatientBaseModule module = new PatientBaseModule
                                            {
                                                ModuleId =
                                                    PatientBaseAPI.GetLaunchInfo
                                                    ().ModuleId
                                            };
            PatientBaseAPI.SetSetupData(module, preferencesDocument);
        }
        #endregion

        #endregion
    }
}
