using System;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks {
    public class TaskEnableCrosDemoMode : CommunicationAgent.Task {
        private int m_currentMemoryIndex;

        public TaskEnableCrosDemoMode(System.AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, int currentMemoryIndex)
            : base(userCallback, stateObject, commAgent, Side.Binaural) {
            // Both sides must have a CROS/BiCROS device type other than None, or construction
            // fails before the task is queued.
            var availableBiCROS = new[] { Side.Left, Side.Right }.All(
                side => (CrosBiCrosDeviceType)
                        commAgent._instruments[side].AudiologyInstrument.CrosBiCrosDeviceType !=
                        CrosBiCrosDeviceType.NoCrosOrBiCros);
            if (!availableBiCROS) {
                throw new AudiologyException("This task can only be executed in a CROS/BiCROS fitting");
            }

            m_currentMemoryIndex = currentMemoryIndex;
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
        /// For each side: play a memory tone for LIDEsCROS devices, enable aid controls on the
        /// given memory, then in wireless drop the connection.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle) {
            if (rightInstrumentHandle == null || leftInstrumentHandle == null) {
                throw new AudiologyException("This task can only be executed in a binaural fitting");
            }
            foreach (var side in SideHelper.GenericBinauralSingleSideIterator) {
                var instrumentHandle = this.CommunicationAgent._instruments[side].HiaAudiologyInstrumentHandle;
                var instrument = this.CommunicationAgent._instruments[side].AudiologyInstrument;
                if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros) {
                    //we need to get the ToneSequence for this specific instrument.  Whilst maintaining
                    //all of the existing functionality.  The order is important
                    ToneSequence? toneSequence = null;
                    // Memory index is zero-based; indices 0 to 3 map to indicator names Memory1 to
                    // Memory4.
                    var currentMemoryEnvironment = instrument.GetMemory(m_currentMemoryIndex).MemoryEnvironment;
                    // A telecoil memory on an instrument without the telecoil feature always plays
                    // the telecoil sequence, taking precedence over memory indicators.
                    if (currentMemoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.Telecoil && !instrument.Has(AudiologyFeature.ProgrammableOrAutoTelecoil)) {
                        // if we're in a telecoil memory without the telecoil feature, play the telecoil sound
                        toneSequence = ToneSequence.Telecoil;
                    } else if (m_currentMemoryIndex <= 3) {
                        //get adjustments
                        var indicatorFrequency = instrument.Adjustments["Memory" + (m_currentMemoryIndex + 1) + "IndicatorFrequency"] as IPresentationAdjustment;
                        var memoryChangeBeepTones = instrument.Adjustments["MemoryChangeBeepTonesFrequency"] as IPresentationAdjustment;
                        if (indicatorFrequency != null || (memoryChangeBeepTones != null && memoryChangeBeepTones.CurrentPresentationType == IndicatorPresentationType.Voice)) {
                            //the type will depend on what instrument type it is.
                            //if we have an adjustment used for the temporary change, use it
                            var indicator = indicatorFrequency ?? memoryChangeBeepTones;

                            // For example, index 1 with a voice indicator gives the key
                            // "Memory2VoiceIndicator", which must exist in ToneSequence or an
                            // exception is thrown.
                            var type = indicator.CurrentPresentationType == IndicatorPresentationType.Voice ? "VoiceIndicator" : "Event";

                            var indicatorKey = "Memory" + (m_currentMemoryIndex + 1) + type;
                            ToneSequence parsedToneSequence;
                            if (!Enum.TryParse(indicatorKey, out parsedToneSequence)) {
                                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Could not find an indicator called {0}", indicatorKey));
                            }

                            toneSequence = parsedToneSequence;
                        }
                    }

                    // A demo memory tone is played only when no sequence was found and the index
                    // is 0 to 3; above 3 no tone is played.
                    if (toneSequence != null) {
                        programmingService.GenerateToneSequence(side, instrumentHandle, instrument, toneSequence.Value);
                    } else if (m_currentMemoryIndex <= 3) {
                        //else is required because LiDE crosses generate different tones based on which memory is playing, but is only supported in this mode!
                        programmingService.GenerateDemoMemoryToneSequence(side, instrumentHandle, instrument, m_currentMemoryIndex);
                    }
                }

                // The byte cast keeps only the low 8 bits of the memory index.
                programmingService.EnableAidControls(instrumentHandle, true, (byte)m_currentMemoryIndex);
                // disconnect in wireless to force a new advertisement packet
                if (this.CommunicationAgent.IsProgrammerWireless()) {
                    // After stopping, the instrument is marked not connected and out of session,
                    // so a later connect starts again from discovery.
                    var address = programmingService.GetWirelessProtocolAddressFromChannel(side);
                    programmingService.StopOneConnection(address);
                    this.CommunicationAgent._instruments[side].ConnectionStatus = InstrumentConnectionStatus.NotConnected;
                    this.CommunicationAgent._instruments[side].InSharcSession = false;
                }
            }
        }
    }
}
