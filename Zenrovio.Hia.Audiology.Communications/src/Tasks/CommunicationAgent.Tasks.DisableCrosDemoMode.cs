using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    public class TaskDisableCrosDemoMode : CommunicationAgent.Task {
        private int _activeMemoryIndex;
        /// <summary>
        /// Both sides must have a CROS/BiCROS device type, checked before the task is queued.
        /// </summary>
        public TaskDisableCrosDemoMode(System.AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, int activeMemoryIndex)
            : base(userCallback, stateObject, commAgent, Side.Binaural) {
            _activeMemoryIndex = activeMemoryIndex;
            var availableBiCROS = new[] {Side.Left, Side.Right}.All(
                side => (CrosBiCrosDeviceType)
                        commAgent._instruments[side].AudiologyInstrument.CrosBiCrosDeviceType !=
                        CrosBiCrosDeviceType.NoCrosOrBiCros);
            if (!availableBiCROS) {
                throw new AudiologyException("This task can only be executed in a CROS/BiCROS fitting");
            }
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

        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            if (rightInstrumentHandle == null || leftInstrumentHandle == null) {
                throw new AudiologyException("This task can only be executed in a binaural fitting");
            }
            foreach (var side in SideHelper.GenericBinauralSingleSideIterator) {
                // Wired: disable aid controls and reactivate the chosen memory. Wireless: assign
                // each aid back to its side by node address.
                if (!programmingService.IsProgrammerWireless()) {
                    //wired
                    var instrument = this.CommunicationAgent._instruments[side];
                    programmingService.EnableAidControls(instrument.HiaAudiologyInstrumentHandle, false);
                    programmingService.ActivateMemory(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, _activeMemoryIndex);
                } else {
                    //wireless
                    var nodeAddr = CommunicationAgent.WirelessAidDiscoveryInfos.GetValue(side).NodeAddress;
                    programmingService.AssignAidToASide(side, nodeAddr, true, true);
                }
                
            }
        }
    }
}
