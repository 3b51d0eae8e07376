using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Hia.Fitting.Communications
{
    /// <summary>
    /// Agent for a left and right pair of instruments, created as a foreground agent; every
    /// per-side member indexes _instruments by side.
    /// </summary>
    public class FittingCommunicationAgent : CommunicationAgent
    {

        /// <summary>
        /// Checksum on read is enabled by default.
        /// </summary>
        public FittingCommunicationAgent(CommunicationsLibrary commLibrary, string programmerHandle) : this(commLibrary, programmerHandle, true)
        {

        }

        /// <summary>
        /// Passes no blacklisted assemblies and no programming service, and uses the default
        /// firmware definition type.
        /// </summary>
        public FittingCommunicationAgent(CommunicationsLibrary commLibrary, string programmerHandle, Boolean ChecksumOnRead) : this(commLibrary, null, programmerHandle, ChecksumOnRead, null)
        {

        }

        public FittingCommunicationAgent(CommunicationsLibrary commLibrary, string[] blackListedAssemblies,
            string programmerHandle, Boolean ChecksumOnRead, IProgrammingService programmingService,
            FirmwareDefinitionType firmwareDefinitionType = default(FirmwareDefinitionType))
            : base(commLibrary, blackListedAssemblies, programmerHandle, CommunicationAgentThreadedState.MultiThreaded, ChecksumOnRead, programmingService, firmwareDefinitionType)
        {
        }

        /// <summary>
        /// Returns the same value as AudiologyIdentity for the given side.
        /// </summary>
        public IAudiologyIdentityMda Identity(Side side)
        {
            return _instruments[side].AudiologyIdentity;
        }

        public IAudiologyInstrument AudiologyInstrument(Side side)
        {
            return _instruments[side].AudiologyInstrument;
        }

        public IFirmwareConfiguration FirmwareConfig(Side side)
        {
            return _instruments[side].FirmwareConfig;
        }

        /// <summary>
        /// Accessor for current Fitting Mda associated with this instrument
        /// </summary>
        public IFittingMda FittingMda(Side side)
        {
            return _instruments[side].FittingMda;
        }

        public IAudiologyIdentityMda AudiologyIdentity(Side side)
        {
            return _instruments[side].AudiologyIdentity;
        }

        public Version FirmwareVersionInfo(Side side)
        {
            return _instruments[side].FirmwareVersionInfo;
        }

        public InstrumentContentTypes GetBlocksRead(Side side)
        {
            return _instruments[side].BlocksRead;
        }
        /// <summary>
        /// Clients of the library call this method to set the blocks read for the instrument rather than by calling the derived support interfaces.
        /// </summary>
        /// <param name="side">Side of instrument to have blocks read set.</param>
        /// <param name="blocksRead">Blocks read</param>
        public void SetBlocksRead(Side side, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes blocksRead)
        {
            _instruments[side].BlocksRead = blocksRead;
        }


        public int GetVoiceLanguageInEEPROM(Side side)
        {
            return _instruments[side].VoiceLanguageInEEPROM;
        }
        /// <summary>
        /// Client calls this to set the voice language position stored in the instrument's EEPROM.
        /// </summary>
        /// <param name="side">Side of instrument to have the voice language set.</param>
        /// <param name="position">Voice language position</param>
        public void SetVoiceLanguageInEEPROM(Side side, int position)
        {
            _instruments[side].VoiceLanguageInEEPROM = position;
        }

        /// <summary>
        /// Clients of the library call this method to determine the initial mute state of the instrument
        /// </summary>
        /// <param name="side">Side of the instrument</param>
        /// <returns>Initial mute state</returns>
        public Boolean GetInitialMuteState(Side side)
        {
            return _instruments[side].InitialMuteState;
        }

        /// <summary>
        /// Client's can set the teh state of whether the instrument has been successfully read from completely.
        /// </summary>
        public void SetInstrumentCompletelyRead(Side side, Boolean value)
        {
            _instruments[side].IsInstrumentCompletelyRead = value;
        }

        /// <summary>
        /// Returns the state of whether the instrument has been completely read from or not.
        /// </summary>
        public Boolean IsInstrumentCompletelyRead(Side side)
        {
            return _instruments[side].IsInstrumentCompletelyRead;
        }


        /// <summary>
        /// Client's can set the teh state of whether the instrument has been successfully read from completely.
        /// </summary>
        public void SetReadComplete(Side side, Boolean value)
        {
            _instruments[side].IsReadComplete = value;
        }

        /// <summary>
        /// Returns the state of whether the instrument has been completely read from or not.
        /// </summary>
        public Boolean IsReadComplete(Side side)
        {
            return _instruments[side].IsReadComplete;
        }

        /// <summary>
        /// Returns an opaque snapshot of the side's state, to be handed back to CheckForReconnect
        /// and RestoreReconnectState after a reconnect.
        /// </summary>
        public object CaptureReconnectState(Side side)
        {
            return ReconnectState.CreateFromInstrument(_instruments[side]);
        }

        /// <summary>
        /// A null state, or one not created by CaptureReconnectState, is ignored without error and
        /// leaves the instrument unchanged.
        /// </summary>
        public void RestoreReconnectState(Side side, object reconnectState)
        {
            (reconnectState as FittingCommunicationAgent.ReconnectState)?.RestoreToInstrument(_instruments[side], this);
        }

        /// <summary>
        /// True only when the state came from CaptureReconnectState and its stored instrument
        /// handle matches the current one by HybridIdsMatch; any other object gives false.
        /// </summary>
        public Boolean CheckForReconnect(Side side, object reconnectState)
        {
            return reconnectState is FittingCommunicationAgent.ReconnectState
                    && HybridIdsMatch(
                        ((FittingCommunicationAgent.ReconnectState)reconnectState).HiaAudiologyInstrumentHandle,
                        _instruments[side].HiaAudiologyInstrumentHandle);
        }

        /// <summary>
        /// Snapshot of one instrument's identity, definitions and read progress, taken before a
        /// reconnect.
        /// </summary>
        private class ReconnectState
        {
            public IFirmwareDefinitionHandle FirmwareDefHandle { get; private set; }
            public IAudiologyIdentityMda AudiologyIdentity { get; private set; }
            public IAudiologyInstrument AudiologyInstrument { get; private set; }
            public IFirmwareConfiguration FirmwareConfig { get; private set; }
            public InstrumentContentTypes BlocksRead { get; private set; }
            public Boolean IsInstrumentCompletelyRead { get; private set; }
            public Boolean IsReadComplete { get; private set; }
            /// <summary>
            /// Kept only so CheckForReconnect can compare it; restoring never writes it back.
            /// </summary>
            public IAudiologyInstrumentHandle HiaAudiologyInstrumentHandle { get; private set; }

            /// <summary>
            /// Holds the same references the instrument had at capture time, so later changes to
            /// those objects show up in the snapshot.
            /// </summary>
            public static ReconnectState CreateFromInstrument(Zenrovio.Hia.Audiology.Communications.Instrument instrument)
            {
                return new FittingCommunicationAgent.ReconnectState()
                {
                    FirmwareDefHandle = instrument.FirmwareDefinitionHandle,
                    AudiologyIdentity = instrument.AudiologyIdentity,
                    AudiologyInstrument = instrument.AudiologyInstrument,
                    FirmwareConfig = instrument.FirmwareConfig,
                    BlocksRead = instrument.BlocksRead,
                    IsInstrumentCompletelyRead = instrument.IsInstrumentCompletelyRead,
                    IsReadComplete = instrument.IsReadComplete,
                    HiaAudiologyInstrumentHandle = instrument.HiaAudiologyInstrumentHandle
                };
            }

            public void RestoreToInstrument(Zenrovio.Hia.Audiology.Communications.Instrument instrument, CommunicationAgent agent)
            {
                // After a firmware upgrade has started, the saved definition, identity and
                // configuration are not restored; the instrument object is rebuilt and only the
                // read progress flags are carried over.
                if (agent.FirmwareUpgradeHasBeenStarted)
                {
                    instrument.AudiologyInstrument = agent.CreateInstrument(instrument.Side);
                    instrument.BlocksRead = BlocksRead;
                    instrument.IsInstrumentCompletelyRead = IsInstrumentCompletelyRead;
                    instrument.IsReadComplete = IsReadComplete;
                }
                else
                {
                    // The programmer reference is updated before the handle is put back on the
                    // instrument.
                    agent.UpdateProgrammerFirmwareDefinitionProgrammerReference(FirmwareDefHandle);
                    instrument.FirmwareDefinitionHandle = FirmwareDefHandle;
                    instrument.AudiologyIdentity = AudiologyIdentity;
                    instrument.AudiologyInstrument = AudiologyInstrument;
                    instrument.FirmwareConfig = FirmwareConfig;
                    instrument.BlocksRead = BlocksRead;
                    instrument.IsInstrumentCompletelyRead = IsInstrumentCompletelyRead;
                    instrument.IsReadComplete = IsReadComplete;
                }
            }
        }
    }
}
