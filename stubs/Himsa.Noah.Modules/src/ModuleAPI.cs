// Stand-in for HIMSA's NOAH 4 module SDK, which no registry serves: a module's connection to the NOAH 4 host, which is never running here.
using System;
using System.Collections.Generic;
using System.Diagnostics;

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
    /// A module's connection to the NOAH 4 host. Without a host, connecting and every host call
    /// throw a RemotingException; before a connection there is no patient, session or user.
    /// </summary>
    public class ModuleAPI : IDisposable
    {
        private bool _disposed;

        public ModuleAPI()
        {
            EventPublisher = new EventPublisher();
        }

        public static NoahProperties GetNoahProperties()
        {
            throw NoahHost.NotRunning();
        }

        public EventPublisher EventPublisher { get; }

        public Patient CurrentPatient { get; private set; }

        public Session CurrentSession { get; private set; }

        public User CurrentUser { get; private set; }

        public List<Module> Modules { get; } = new List<Module>();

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
            throw NoahHost.NotRunning();
        }

        public void Disconnect()
        {
            CurrentPatient = null;
            CurrentSession = null;
            CurrentUser = null;
            Modules.Clear();
        }

        public void Dispose()
        {
            Disconnect();
            _disposed = true;
        }

        public LaunchInfo GetLaunchInfo()
        {
            throw NoahHost.NotRunning();
        }

        public void LaunchWithAction(Module module, Action action)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }
            throw NoahHost.NotRunning();
        }

        public void PutInfoByPatientID(string identification)
        {
            throw NoahHost.NotRunning();
        }

        public bool SetPatientByInfo(int[] patientInfo, out int patientId)
        {
            throw NoahHost.NotRunning();
        }

        public SwitchPatientRes SetPatientByInfo(int[] patientInfo, out int patientId, out int lockedByUserId)
        {
            throw NoahHost.NotRunning();
        }

        public void GetPatientIDsByInfo(string patientInfo, out int[] patientIDs)
        {
            throw NoahHost.NotRunning();
        }

        public IEnumerable<PatientSetup> GetPatientsSetupEx()
        {
            throw NoahHost.NotRunning();
        }
    }
}
