using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    /// <summary>
    ///     TaskDiscoverOneAid
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskDiscoverOneAid : CommunicationAgent.Task {
        /// <summary>
        /// The address to discover is fixed at construction and handed back unchanged through
        /// ConnectionAddressAndStatus.
        /// </summary>
        private readonly BLEConnectionAddressAndCharacteristics _connectionAddressAndStatus;
        private readonly object lockObject = new object();
        /// <summary>
        /// Not read or written by any member of this class.
        /// </summary>
        private List<string> _addresses = new  List<string>();
        private object _addressesLock = new object();
        private WirelessAidDiscoveryInfo _wirelessAidDiscoveryInfo;

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">the CommunicationAgent, because this imbued Task inner class can't be created without it.</param>
        /// <param name="connectionAddressAndStatus"></param>
        public TaskDiscoverOneAid(System.AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
            BLEConnectionAddressAndCharacteristics connectionAddressAndStatus) : base(userCallback, stateObject,
            commAgent) {
            _connectionAddressAndStatus = connectionAddressAndStatus;
        }

        /// <summary>
        ///     Set to true if this task requires the ability to make write commands to the instrument.
        /// </summary>
        /// <remarks>This is for communication diagnostic purpose only. A diag tracking system would need to know</remarks>
        public override bool IsWriteTask {
            get { return false; }
        }

        /// <summary>
        ///     Returns true if this task should abort if detection of a write failure occurs. Write failure detection
        ///     comes from a dynamically linked library linked at runtime, and it's not always available (depending on configuration).
        /// </summary>
        public override bool AbortOnWriteFailure {
            get { return false; }
        }

        /// <summary>
        /// Discovers only the one aid given at construction; the result is published through the
        /// locked property so another thread can read it after the callback.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
                WirelessAidDiscoveryInfo = programmingService.DiscoverOneAid(_connectionAddressAndStatus);
        }

        /// <summary>
        ///     Return the WirelessAidDiscoveryInfo.
        /// </summary>
        public WirelessAidDiscoveryInfo WirelessAidDiscoveryInfo {
            // Stays null until the comm-thread body has run.
            get {
                lock (lockObject) {
                    return _wirelessAidDiscoveryInfo;
                }
            }
            // Private so only this task's comm-thread body sets the result.
            private set {
                lock (lockObject) {
                    _wirelessAidDiscoveryInfo = value;
                }
            }
        }

        /// <summary>
        ///     Return the Connection address
        /// </summary>
        public BLEConnectionAddressAndCharacteristics ConnectionAddressAndStatus {
            get { return _connectionAddressAndStatus; }
        }
    }
}
