using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    /// <summary>
    ///     TaskCollectBLEAddresses
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class TaskCollectBLEAddresses : CommunicationAgent.Task {
        /// <summary>
        /// The list is replaced whole on each run, never edited in place, so the lock only guards
        /// the swap of the reference.
        /// </summary>
        private List<BLEConnectionAddressAndCharacteristics> _addressesAndConnectionStatus =
            new List<BLEConnectionAddressAndCharacteristics>();
        private object _addressesLock = new object();

        /// <summary>
        ///     constructor
        /// </summary>
        /// <param name="userCallback">user callback that gets called after this task has executed</param>
        /// <param name="stateObject">user state object</param>
        /// <param name="commAgent">the CommunicationAgent, because this imbued Task inner class can't be created without it.</param>
        /// <param name="performRSSIFiltering"></param>
        public TaskCollectBLEAddresses(System.AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent,
            bool performRSSIFiltering = true) : base(userCallback, stateObject, commAgent) {
            // When false, the programming service is asked for every address without power control
            // or RSSI filtering.
            PerformRSSIFiltering = performRSSIFiltering;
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
        ///     Do we need power control and RSSI filtering?
        /// </summary>
        private bool PerformRSSIFiltering { get; set; }

        /// <summary>
        /// Runs on the comm thread; the scan result is fetched outside the lock so callers reading
        /// the property are not held up by the scan.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            List<BLEConnectionAddressAndCharacteristics> addressesAndStatus =
                programmingService.GetAllBLEAddresses(PerformRSSIFiltering);
            lock (_addressesLock) {
                    // Replaces the list reference in one step; readers see either the old list or
                    // the new one.
                    _addressesAndConnectionStatus = addressesAndStatus;
            }
        }

        /// <summary>
        ///     Return the Addresses and Connection Status.
        /// </summary>
        public List<BLEConnectionAddressAndCharacteristics> AddressesAndConnectionStatus {
            // Returns the shared list itself, not a copy, so callers should treat it as read-only
            // and may see the result of the latest run only.
            get {
                lock (_addressesLock) {
                    return _addressesAndConnectionStatus;
                }
            }
        }
    }
}
