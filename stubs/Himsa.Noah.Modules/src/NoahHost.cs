// Stand-in for HIMSA's NOAH 4 module SDK, which no registry serves: the NOAH 4 host (server) that modules connect to, holding what its user put into it: patients, the chosen patient, session and user, the registered modules and the modules it launched.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Himsa.Noah.Modules
{
    /// <summary>
    /// The NOAH 4 host on this machine. Its user adds patients, chooses one, opens a session and logs in;
    /// connected modules read these and add their actions to the chosen session.
    /// </summary>
    public static class NoahHost
    {
        private static readonly List<int> _connectedModuleIds = new List<int>();
        private static readonly Dictionary<int, Action> _launches = new Dictionary<int, Action>();
        private static int _lastPatientId;

        /// <summary>
        /// The modules registered with the host.
        /// </summary>
        public static List<Module> Modules { get; } = new List<Module>();

        /// <summary>
        /// The patients in the host's database.
        /// </summary>
        public static List<Patient> Patients { get; } = new List<Patient>();

        /// <summary>
        /// The patient chosen in the host; null when none is chosen.
        /// </summary>
        public static Patient CurrentPatient { get; private set; }

        /// <summary>
        /// The session open for the chosen patient; null when none is open.
        /// </summary>
        public static Session CurrentSession { get; private set; }

        /// <summary>
        /// The user logged in to the host; null when nobody is.
        /// </summary>
        public static User CurrentUser { get; private set; }

        public static Patient AddPatient(string firstName, string lastName, DateTime birthDate, short gender, string email)
        {
            Patient patient = new Patient
            {
                Id = ++_lastPatientId,
                FirstName = firstName,
                LastName = lastName,
                BirthDate = birthDate,
                Gender = gender,
                Email = email
            };
            Patients.Add(patient);
            return patient;
        }

        /// <summary>
        /// Chooses a patient of the database, or none with null; no session is open afterwards.
        /// </summary>
        public static void SelectPatient(Patient patient)
        {
            if (patient != null && !Patients.Contains(patient))
            {
                throw new ArgumentException("The patient is not in the host's database.", nameof(patient));
            }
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
                throw new InvalidOperationException("No patient is chosen.");
            }
            CurrentSession = new Session();
            CurrentPatient.Sessions.Add(CurrentSession);
            return CurrentSession;
        }

        public static User LogIn(string name, string initials)
        {
            CurrentUser = new User { Name = name, Initials = initials };
            return CurrentUser;
        }

        /// <summary>
        /// Starts a registered module, for the given action or none. The host records the launch, which
        /// the module reads once connected; the module's program is not started here.
        /// </summary>
        public static void Launch(int moduleId, Action action)
        {
            GetRegisteredModule(moduleId);
            _launches[moduleId] = action;
        }

        internal static Module GetRegisteredModule(int moduleId)
        {
            Module module = Modules.FirstOrDefault(m => m.ModuleId == moduleId);
            if (module == null)
            {
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Module {0} DoNotExist.", moduleId));
            }
            return module;
        }

        internal static void Connect(int moduleId)
        {
            GetRegisteredModule(moduleId);
            if (_connectedModuleIds.Contains(moduleId))
            {
                throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Module {0} is already connected.", moduleId));
            }
            _connectedModuleIds.Add(moduleId);
        }

        internal static void Disconnect(int moduleId)
        {
            _connectedModuleIds.Remove(moduleId);
        }

        /// <summary>
        /// The module connected last, which the actions added to a session are recorded under.
        /// </summary>
        internal static Module ConnectedModule
        {
            get
            {
                return _connectedModuleIds.Count == 0 ? null : Modules.FirstOrDefault(m => m.ModuleId == _connectedModuleIds[_connectedModuleIds.Count - 1]);
            }
        }

        internal static bool TryGetLaunch(int moduleId, out Action action)
        {
            return _launches.TryGetValue(moduleId, out action);
        }
    }
}
