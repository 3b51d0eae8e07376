// Stand-in for HIMSA's NOAH 4 module SDK, which no registry serves: a module's connection to the NOAH 4 host (NoahHost), reading its chosen patient, session and user.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Himsa.Noah.Modules
{
    /// <summary>
    /// Questions NOAH asks a connected module.
    /// </summary>
    public interface ICallbackHandler
    {
        bool AcceptToDisconnect();

        bool CanSwitchPatient();
    }

    /// <summary>
    /// Raises the host's notifications to a connected module.
    /// </summary>
    public class EventPublisher
    {
        public event EventHandler Notify;
    }

    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(NotificationType notification)
        {
            Notification = notification;
        }

        public NotificationType Notification { get; }
    }

    public enum NotificationType
    {
        None,
        ActionAdded,
        ActionRemoved,
        ActionRestored,
        ActionsAdded,
        ActionUpdated,
        ActionPurged,
        LanguageChanged,
        LockPatientByInfo,
        PatientChanged,
        PatientUpdated,
        RegionChanged,
        SafeToClose,
        SessionAdded,
        SessionRemoved,
        StatusUpdateAdded,
        StatusUpdateUpdated,
        UserChanged,
        UserUpdated,
        ServerConnectionLost,
        ServerConnectionLostReconnecting,
        ServerReconnected,
        MustDisconnect
    }

    public enum SwitchPatientRes
    {
        SwitchPatientResOK,
        SwitchPatientResFailed
    }

    /// <summary>
    /// The host's installation: client version and server machine.
    /// </summary>
    public class NoahProperties
    {
        public FileVersionInfo ClientVersion { get; internal set; }

        public string ServerMachineName { get; internal set; }
    }

    /// <summary>
    /// The module and action NOAH started this module with.
    /// </summary>
    public class LaunchInfo
    {
        public int? ModuleId { get; internal set; }

        public Action Action { get; internal set; }
    }

    /// <summary>
    /// A module's connection to the NOAH 4 host (NoahHost). Only a registered module connects, once at a
    /// time; while connected it reads the host's chosen patient, session and user, and before that none.
    /// </summary>
    public class ModuleAPI : IDisposable
    {
        private bool _disposed;
        private int? _moduleId;

        public ModuleAPI()
        {
            EventPublisher = new EventPublisher();
        }

        /// <summary>
        /// The host's client version is the version of this SDK; its server is this machine.
        /// </summary>
        public static NoahProperties GetNoahProperties()
        {
            return new NoahProperties
            {
                ClientVersion = FileVersionInfo.GetVersionInfo(typeof(ModuleAPI).Assembly.Location),
                ServerMachineName = Environment.MachineName
            };
        }

        public EventPublisher EventPublisher { get; }

        public Patient CurrentPatient
        {
            get { return _moduleId == null ? null : NoahHost.CurrentPatient; }
        }

        public Session CurrentSession
        {
            get { return _moduleId == null ? null : NoahHost.CurrentSession; }
        }

        public User CurrentUser
        {
            get { return _moduleId == null ? null : NoahHost.CurrentUser; }
        }

        public List<Module> Modules { get; } = new List<Module>();

        /// <summary>
        /// An unregistered module is refused with an InvalidOperationException whose message holds
        /// "DoNotExist", as is a module that is already connected.
        /// </summary>
        public void Connect(int moduleId, ICallbackHandler callbackHandler)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(ModuleAPI));
            }
            if (callbackHandler == null)
            {
                throw new ArgumentNullException(nameof(callbackHandler));
            }
            NoahHost.Connect(moduleId);
            _moduleId = moduleId;
            Modules.AddRange(NoahHost.Modules);
        }

        public void Disconnect()
        {
            if (_moduleId != null)
            {
                NoahHost.Disconnect(_moduleId.Value);
            }
            _moduleId = null;
            Modules.Clear();
        }

        public void Dispose()
        {
            Disconnect();
            _disposed = true;
        }

        /// <summary>
        /// The module ID and action the host launched this module with; no module ID when the host did
        /// not launch it.
        /// </summary>
        public LaunchInfo GetLaunchInfo()
        {
            int moduleId = ConnectedModuleId();
            Action action;
            if (NoahHost.TryGetLaunch(moduleId, out action))
            {
                return new LaunchInfo { ModuleId = moduleId, Action = action };
            }
            return new LaunchInfo();
        }

        public void LaunchWithAction(Module module, Action action)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }
            ConnectedModuleId();
            NoahHost.Launch(module.ModuleId, action);
        }

        /// <summary>
        /// Stores the identification with the chosen patient.
        /// </summary>
        public void PutInfoByPatientID(string identification)
        {
            CurrentPatientOrThrow().Identification = identification;
        }

        public bool SetPatientByInfo(int[] patientInfo, out int patientId)
        {
            int lockedByUserId;
            return SetPatientByInfo(patientInfo, out patientId, out lockedByUserId) == SwitchPatientRes.SwitchPatientResOK;
        }

        /// <summary>
        /// Chooses the first patient of the database whose ID is given. Without IDs the host's patient
        /// browser gives the patient its user has chosen, and -1 when there is none. No patient is locked
        /// by another user.
        /// </summary>
        public SwitchPatientRes SetPatientByInfo(int[] patientInfo, out int patientId, out int lockedByUserId)
        {
            ConnectedModuleId();
            lockedByUserId = 0;
            Patient patient = patientInfo == null
                ? NoahHost.CurrentPatient
                : NoahHost.Patients.FirstOrDefault(p => patientInfo.Contains(p.Id));
            if (patient == null)
            {
                patientId = -1;
                return SwitchPatientRes.SwitchPatientResFailed;
            }
            if (patient != NoahHost.CurrentPatient)
            {
                NoahHost.SelectPatient(patient);
            }
            patientId = patient.Id;
            return SwitchPatientRes.SwitchPatientResOK;
        }

        /// <summary>
        /// The IDs of the patients stored with the given identification.
        /// </summary>
        public void GetPatientIDsByInfo(string patientInfo, out int[] patientIDs)
        {
            ConnectedModuleId();
            patientIDs = NoahHost.Patients.Where(p => p.Identification == patientInfo).Select(p => p.Id).ToArray();
        }

        /// <summary>
        /// The chosen patient's setup for this module, if the patient holds one.
        /// </summary>
        public IEnumerable<PatientSetup> GetPatientsSetupEx()
        {
            int moduleId = ConnectedModuleId();
            Patient patient = CurrentPatientOrThrow();
            if (patient.GetSetupData() == null)
            {
                return new PatientSetup[0];
            }
            return new[] { new PatientSetup { CreateDate = patient.CreateDate, PatientId = patient.Id, ModuleId = moduleId, Setup = patient.GetSetupData() } };
        }

        private int ConnectedModuleId()
        {
            if (_moduleId == null)
            {
                throw new InvalidOperationException("The module is not connected to NOAH.");
            }
            return _moduleId.Value;
        }

        private Patient CurrentPatientOrThrow()
        {
            ConnectedModuleId();
            if (NoahHost.CurrentPatient == null)
            {
                throw new InvalidOperationException("No patient is chosen in NOAH.");
            }
            return NoahHost.CurrentPatient;
        }
    }
}
