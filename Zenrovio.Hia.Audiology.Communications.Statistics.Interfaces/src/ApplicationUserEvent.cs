using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces {
    /// <summary>
    /// Event tracked per session; instances are built only through CreateApplicationUserEvent,
    /// which registers each one in a process-wide cache keyed by ID.
    /// </summary>
    public sealed class ApplicationUserEvent {
        /// <summary>
        /// Application User Event ID
        /// </summary>
        private Guid _ID = Guid.Empty;
        /// <summary>
        /// Application User Event Type
        /// </summary>
        private Guid _ApplicationUserEventType = Guid.Empty;
        /// <summary>
        /// Environment Info ID
        /// </summary>
        private Guid _EnvironmentInfoID = Guid.Empty;
        /// <summary>
        /// ID of the communication session in which this Application User Event was initiated
        /// </summary>
        private Guid _SessionID = Guid.Empty;

        /// <summary>
        /// The ID of the MDA Information.  Should be initialized when the battery
        /// insert event occurs
        /// </summary>
        private Guid? _AidMDAInformationID = null;
        /// <summary>
        /// The ID of the Aid information.  Should be initialized when the battery
        /// insert event occurs
        /// </summary>
        private Guid? _AidInformationID = null;
        /// <summary>
        /// The ID of the Wireless Programmer.  Should be initialized when the Wireless
        /// programmer connects to the operating system
        /// </summary>
        private Guid? _WirelessProgrammerID = null;
        /// <summary>
        /// The ID of the Hardare programmer.  Should be initialized when the Hardware
        /// programmer connects to the operating system
        /// </summary>
        private Guid? _HardwareProgrammerID = null;
        
        /// <summary>
        /// This is the local ID that will NOT be known to the server but must be known to 
        /// the tasks that are running so that they can efficiently create the child
        /// communication session.
        /// </summary>
        internal ApplicationUserEvent (Guid ID, Guid applicationUserEventTypeID, Guid environmentInfoID, Guid sessionID) {
            // All four required IDs must be non-empty; the optional aid and programmer IDs are
            // filled in later through their setters.
            if (ID == Guid.Empty || applicationUserEventTypeID == Guid.Empty
                || environmentInfoID == Guid.Empty || sessionID == Guid.Empty) {
                throw new ArgumentException("Guid.Empty is not a valid ID for an ApplicationUserEvent");
            }
            _ID = ID;
            _ApplicationUserEventType = applicationUserEventTypeID;
            _EnvironmentInfoID = environmentInfoID;
            _SessionID = sessionID;
        }
        /// <summary>
        /// Get the Application User Event ID
        /// </summary>
        public Guid ID {
            get {
                return _ID;
            }
        }
        /// <summary>
        /// Application User Event Type
        /// </summary>
        public Guid ApplicationUserEventTypeID {
            get {
                return _ApplicationUserEventType;
            }
        }
        /// <summary>
        /// Environment Info ID
        /// </summary>
        public Guid EnvironmentInfoID {
            get {
                return _EnvironmentInfoID;
            }
        }
        /// <summary>
        /// ID of the communication session in which this Application User Event was initiated
        /// </summary>
        public Guid SessionID {
            get {
                return _SessionID;
            }
        }
        /// <summary>
        /// The ID of the MDA Information.  Should be initialized when the battery
        /// insert event occurs
        /// </summary>
        public Guid? AidMDAInformationID {
            get {
                return _AidMDAInformationID;
            }
            set {
                _AidMDAInformationID = value;
            }
        }
        /// <summary>
        /// The ID of the Aid information.  Should be initialized when the battery
        /// insert event occurs
        /// </summary>
        public Guid? AidInformationID {
            get {
                return _AidInformationID;
            }
            set {
                _AidInformationID = value;
            }
        }
        /// <summary>
        /// The ID of the Hardware programmer.  Should be initialized when the Hardware
        /// programmer connects to the operating system
        /// </summary>
        public Guid? HardwareProgrammerID {
            get {
                return _HardwareProgrammerID;
            }
            set {
                _HardwareProgrammerID = value;
            }
        }
        /// <summary>
        /// The ID of the Wireless Programmer.  Should be initialized when the Wireless
        /// programmer connects to the operating system
        /// </summary>
        public Guid? WirelessProgrammerID {
            get {
                return _WirelessProgrammerID;
            }
            set {
                _WirelessProgrammerID = value;
            }
        }
        /// <summary>
        /// The time that this Application user event was created.  This value resides
        ///  on the local machine.
        /// </summary>
        private DateTime? _starTime = null;
        /// <summary>
        /// The time that this Application user event was created.  This value resides
        ///  on the local machine.
        /// </summary>
        public DateTime StartTime {
            // Until IsComplete first returns true, this reports the current clock on every read,
            // so two reads can differ; after that it stays fixed at the moment completion was
            // first seen.
            get {
                if (!_starTime.HasValue) {
                    return DateTime.Now;
                }
                return _starTime.Value;
            }
        }
        /// <summary>
        /// Not a pure query: the first read that returns true also stamps the start time, so the
        /// order in which callers check this matters. SessionID and the programmer IDs are not part
        /// of the check.
        /// </summary>
        public bool IsComplete {
            get {
                bool returnValue = (
                    _AidInformationID.HasValue
                    && _AidMDAInformationID.HasValue
                    && _ApplicationUserEventType != Guid.Empty
                    && _EnvironmentInfoID != Guid.Empty
                    && _ID != Guid.Empty
                );
                // The start time is set only once; later reads that still return true keep the
                // first stamp.
                if (returnValue && !_starTime.HasValue) {
                    _starTime = DateTime.Now;
                }
                return returnValue;
            }
        }
        /// <summary>
        /// Shared by all threads and never pruned here, so every created event stays reachable for
        /// the life of the process. All access goes through a lock on this dictionary.
        /// </summary>
        private static Dictionary<Guid, ApplicationUserEvent> _userEventCache = new Dictionary<Guid, ApplicationUserEvent>();

        /// <summary>
        /// Returns null rather than throwing when the ID was never created.
        /// </summary>
        public static ApplicationUserEvent GetApplicationUserEvent (Guid ID) {
            lock (_userEventCache) {
                if (_userEventCache.ContainsKey(ID)) {
                    return _userEventCache[ID];
                }
                return null;
            }
        }
        /// <summary>
        /// Check and insert run under the same lock, so two threads racing with one ID cannot both
        /// succeed; the loser gets an ApplicationException.
        /// </summary>
        public static ApplicationUserEvent CreateApplicationUserEvent (Guid ID, 
            Guid applicationUserEventTypeID, Guid environmentInfoID, Guid sessionID) {
            lock (_userEventCache) {
                if (_userEventCache.ContainsKey(ID)) {
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "An application user event already exists with ID = {0}", ID.ToString()));
                }
                // The constructor runs before the insert, so an empty ID throws ArgumentException
                // and nothing is cached.
                ApplicationUserEvent evt = new ApplicationUserEvent(ID, applicationUserEventTypeID, environmentInfoID, sessionID);
                _userEventCache.Add(ID, evt);
                return evt;
            }
        }
    }
}
