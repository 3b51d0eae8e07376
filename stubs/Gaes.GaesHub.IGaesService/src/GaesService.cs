// Stand-in for the GAES hub's client library, which no registry serves: a module's service connection to the GAES hub (Hub), answering from the patient, session and launch action the hub's user chose and keeping the actions the module adds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Gaes.GaesHub.IGaesService
{
    public enum ActionCode
    {
        UPause,
        NG_Audiogram,
        Settings,
        UserPreferences,
        VWEBXML3D_ACTIONCODE,
        VWEBXML4D_ACTIONCODE
    }

    public enum ApplicationType
    {
        Administrative
    }

    public class DataType
    {
        public ActionCode Code { get; set; }
        public short PrivateFormat { get; set; }
        public short PublicFormat { get; set; }
    }

    public class Action
    {
        public int ActionId { get; set; }
        public int ApplicationId { get; set; }
        public DateTime CreationDate { get; set; }
        public string Description { get; set; }
        public DataType GaesDataType { get; set; }
        public DateTime GroupAction { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int ManufacturerId { get; set; }
        public int PatientId { get; set; }
        public string PrivateData { get; set; }
        public byte[] PrivateDataBytes { get; set; }
        public string PublicData { get; set; }
        public byte[] PublicDataBytes { get; set; }
        public int[] ReferencedActions { get; set; }
        public int SessionId { get; set; }

        public string ByteArrayToStr(byte[] array)
        {
            return array == null ? null : Convert.ToBase64String(array);
        }

        public byte[] StrToByteArray(string str)
        {
            return str == null ? null : Convert.FromBase64String(str);
        }
    }

    public class Actions : IEnumerable
    {
        private readonly List<Action> _actions = new List<Action>();

        public int Count => _actions.Count;

        public void Add(Action action)
        {
            _actions.Add(action);
        }

        public IEnumerator GetEnumerator()
        {
            return _actions.GetEnumerator();
        }
    }

    public class Session
    {
        public Actions Actions { get; } = new Actions();
        public DateTime CreationDate { get; set; }
        public int SessionId { get; set; }

        internal Action FindAction(int actionId)
        {
            return Actions.Cast<Action>().FirstOrDefault(a => a.ActionId == actionId);
        }
    }

    public class Sessions : IEnumerable
    {
        private readonly List<Session> _sessions = new List<Session>();

        public int Count => _sessions.Count;

        public IEnumerator GetEnumerator()
        {
            return _sessions.GetEnumerator();
        }

        internal void Add(Session session)
        {
            _sessions.Add(session);
        }
    }

    public class Patient
    {
        public enum GenderEnum
        {
            gUnspecified
        }

        public DateTime BirthDate { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public GenderEnum Gender { get; set; }
        public Sessions Sessions { get; } = new Sessions();
        public int PatientId { get; set; }

        public int Age()
        {
            DateTime today = DateTime.Today;
            int age = today.Year - BirthDate.Year;
            return BirthDate.Date > today.AddYears(-age) ? age - 1 : age;
        }
    }

    public interface IGaesFunctionsSession
    {
        Session GetSession();
        void Add(Action action);
        void UpdateActionSimple(Action action);
    }

    public interface IGaesFunctions
    {
    }

    public class ApplicationData
    {
        public int Id { get; set; }
        public ApplicationType Type { get; set; }
        public string Description { get; set; }
        public string Version { get; set; }
        public string AppPath { get; set; }
    }

    public class RegistrationData
    {
        public int ManufacturerId { get; set; }
        public ApplicationData Application { get; } = new ApplicationData();
    }

    /// <summary>
    /// The GAES hub on this machine: the applications registered into the system, the connected
    /// services, and what the hub's user chose: the patient, the open session, the action a module is
    /// started with and the language.
    /// </summary>
    public static class Hub
    {
        private static readonly List<Service> _connected = new List<Service>();
        private static int _lastSessionId;
        private static int _lastActionId;

        public static List<RegistrationData> Applications { get; } = new List<RegistrationData>();

        /// <summary>
        /// The chosen patient; null when none is chosen.
        /// </summary>
        public static Patient CurrentPatient { get; private set; }

        /// <summary>
        /// The session open for the chosen patient; null when none is open.
        /// </summary>
        public static Session CurrentSession { get; private set; }

        /// <summary>
        /// The action the hub starts the module with; null to start it without one.
        /// </summary>
        public static Action LaunchAction { get; set; }

        public static CultureInfo Language { get; set; } = CultureInfo.CurrentUICulture;

        /// <summary>
        /// Chooses a patient, or none with null; no session is open afterwards.
        /// </summary>
        public static void SelectPatient(Patient patient)
        {
            CurrentPatient = patient;
            CurrentSession = null;
        }

        /// <summary>
        /// Opens a new session for the chosen patient.
        /// </summary>
        public static Session OpenSession()
        {
            if (CurrentPatient == null)
            {
                throw new InvalidOperationException("No patient is chosen in the hub.");
            }
            CurrentSession = new Session { SessionId = ++_lastSessionId, CreationDate = DateTime.Now };
            CurrentPatient.Sessions.Add(CurrentSession);
            return CurrentSession;
        }

        internal static void Connect(Service service)
        {
            if (!_connected.Contains(service))
            {
                _connected.Add(service);
            }
        }

        internal static void Disconnect(Service service)
        {
            _connected.Remove(service);
        }

        internal static bool IsConnected(Service service)
        {
            return _connected.Contains(service);
        }

        /// <summary>
        /// Stores an action in the open session under the connected application, and tells the
        /// connected services.
        /// </summary>
        internal static void AddToSession(Service service, Action action)
        {
            Session session = SessionOrThrow();
            action.ActionId = ++_lastActionId;
            action.SessionId = session.SessionId;
            action.PatientId = CurrentPatient.PatientId;
            action.ApplicationId = service.Registration == null ? 0 : service.Registration.Application.Id;
            action.ManufacturerId = service.Registration == null ? 0 : service.Registration.ManufacturerId;
            action.CreationDate = DateTime.Now;
            action.LastModifiedDate = action.CreationDate;
            session.Actions.Add(action);
            foreach (Service connected in _connected.ToList())
            {
                connected.OnActionAdded(action);
            }
        }

        /// <summary>
        /// Writes an action's description, type and data over the stored action of the same ID in the
        /// open session, and tells the connected services.
        /// </summary>
        internal static void UpdateInSession(Action action)
        {
            Action stored = SessionOrThrow().FindAction(action.ActionId);
            if (stored == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Action {0} is not in the open session.", action.ActionId));
            }
            stored.Description = action.Description;
            stored.GaesDataType = action.GaesDataType;
            stored.GroupAction = action.GroupAction;
            stored.PrivateDataBytes = action.PrivateDataBytes;
            stored.PublicDataBytes = action.PublicDataBytes;
            stored.LastModifiedDate = DateTime.Now;
            foreach (Service connected in _connected.ToList())
            {
                connected.OnActionUpdated(stored);
            }
        }

        private static Session SessionOrThrow()
        {
            if (CurrentSession == null)
            {
                throw new InvalidOperationException("No session is open in the hub.");
            }
            return CurrentSession;
        }
    }

    /// <summary>
    /// The hub's functions on its open session.
    /// </summary>
    internal class SessionFunctions : IGaesFunctionsSession
    {
        private readonly Service _service;

        public SessionFunctions(Service service)
        {
            _service = service;
        }

        /// <summary>
        /// The open session; null when none is open.
        /// </summary>
        public Session GetSession()
        {
            return Hub.CurrentSession;
        }

        public void Add(Action action)
        {
            Hub.AddToSession(_service, action);
        }

        public void UpdateActionSimple(Action action)
        {
            Hub.UpdateInSession(action);
        }
    }

    /// <summary>
    /// The hub's data functions.
    /// </summary>
    internal class DataFunctions : IGaesFunctions
    {
    }

    /// <summary>
    /// Registers applications into the system.
    /// </summary>
    public class Setup
    {
        /// <summary>
        /// Adds the application, or replaces its earlier registration; 0 is success (99 is the hub's
        /// failure result).
        /// </summary>
        public int RegisterApplicationIntoSystem(RegistrationData regData)
        {
            if (regData == null)
            {
                throw new ArgumentNullException(nameof(regData));
            }
            Hub.Applications.RemoveAll(r => r.ManufacturerId == regData.ManufacturerId && r.Application.Id == regData.Application.Id);
            Hub.Applications.Add(regData);
            return 0;
        }
    }

    /// <summary>
    /// A module's connection to the hub. It answers from what the hub holds; the hub's user's choices
    /// are read anew at each call.
    /// </summary>
    public class Service
    {
        public delegate void EventActionAddedEventHandler(Action action);

        public delegate void EventActionUpdatedEventHandler(Action action);

        public event EventActionAddedEventHandler EventActionAdded;

        public event EventActionUpdatedEventHandler EventActionUpdated;

        public Service()
        {
            CurrentSession = new SessionFunctions(this);
        }

        public Patient CurrentPatient => Hub.CurrentPatient;

        public IGaesFunctionsSession CurrentSession { get; }

        public IGaesFunctions Data { get; } = new DataFunctions();

        public Setup Setup { get; } = new Setup();

        internal RegistrationData Registration { get; private set; }

        public Action CreateEmptyAction()
        {
            return new Action { GaesDataType = new DataType(), CreationDate = DateTime.Now, LastModifiedDate = DateTime.Now };
        }

        public int GetLanguageLCID()
        {
            return Hub.Language.LCID;
        }

        public Action GetLaunchAction()
        {
            return Hub.LaunchAction;
        }

        public string GetProxyState()
        {
            return Hub.IsConnected(this) ? "Connected" : "NotConnected";
        }

        /// <summary>
        /// Connects the application to the hub.
        /// </summary>
        public bool Register(RegistrationData regData)
        {
            if (regData == null)
            {
                throw new ArgumentNullException(nameof(regData));
            }
            Registration = regData;
            Hub.Connect(this);
            return true;
        }

        public void UnRegister()
        {
            Hub.Disconnect(this);
            Registration = null;
        }

        internal void OnActionAdded(Action action)
        {
            EventActionAdded?.Invoke(action);
        }

        internal void OnActionUpdated(Action action)
        {
            EventActionUpdated?.Invoke(action);
        }
    }
}
