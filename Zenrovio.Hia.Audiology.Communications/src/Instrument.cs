/*
 * Holds the per-side state of one aid connection for the communication agent: status, identity,
 * firmware handle, instrument model, blocks read and several flags. Setting ConnectionStatus or
 * WirelessAidLevels notifies the agent. Upgrade info is fetched on first use and dropped whenever
 * the instrument model is replaced. The model can be stored only after FirmwareDefinitionHandle is
 * set.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class Instrument
    {
        private Side _side;
        private InstrumentConnectionStatus _cnxStatus;
        private WirelessAidLevels _WirelessAidLevels;
        private HybridIdNotFoundException _exceptionDuringDetect;

        private CommunicationAgent _agent;
        private IAudiologyIdentityMda _audiologyIdentity;
        private IAudiologyInstrument _audiologyInstrument;
        private IFirmwareConfiguration _firmwareConfig;
        private Version _versionInfo;
        private IFittingMda _fittingMda;
        private InstrumentContentTypes _blocksRead;
        private int _voiceLanguageInEEPROM;

        private bool _forceDisconnectOnWirelessIfProtocolException;

        /// <summary>
        /// Three states: null means unknown, and false is also forced whenever a status other than
        /// Connected is set.
        /// </summary>
        private bool? _isKnownToBeConnectedWiredPiccoloDevice = null;

        /// <summary>
        /// Guards only the wired-device flag; the other fields are read and written without a lock.
        /// </summary>
        private readonly object _isPiccoloDeviceLock = new object();

        private HAFirmwareFieldUpgradeInfo _FirmwareUpgradeInfo;

        private IFirmwareDefinitionHandle _FirmwareDefinitionHandle;

        public bool? IsKnownToBeConnectedWiredPiccoloDevice
        {
            get
            {
                lock ( _isPiccoloDeviceLock )
                {
                    return _isKnownToBeConnectedWiredPiccoloDevice;
                }
            }
            set
            {
                lock (_isPiccoloDeviceLock)
                {
                    _isKnownToBeConnectedWiredPiccoloDevice = value;
                }
            }
    }

        public Instrument(Side side, CommunicationAgent agent)
        {
            _agent = agent;
            _side = side;
        }

        public Side Side
        {
            get { return _side; }
        }

        public IFittingMda FittingMda
        {
            get { return _fittingMda; }
            set  { _fittingMda = value;  }
        }

        public Boolean InSharcSession { get; set; }

        /// <summary>
        /// Any value other than Connected resets the wired-device flag to false, even when the
        /// status does not change. Changed fires only on a real change, while Updated fires on
        /// every set. For example, setting Connected twice fires Changed once and Updated twice.
        /// </summary>
        public InstrumentConnectionStatus ConnectionStatus
        {
            get { return _cnxStatus; }
            set 
            { 
                bool eventFired = value != _cnxStatus;
                if(value != InstrumentConnectionStatus.Connected)
                {
                    IsKnownToBeConnectedWiredPiccoloDevice = false;
                }
                if ( eventFired )
                {
                    // The field is updated before the event fires, so a handler that reads
                    // ConnectionStatus sees the new value.
                    _cnxStatus = value;
                    _agent.OnInstrumentConnectionStatusChanged(
                        new InstrumentConnectionStatusEventArgs(Side, ConnectionStatus) );
                }
                _agent.OnInstrumentConnectionStatusUpdated(
                        new InstrumentConnectionStatusEventArgs(Side, ConnectionStatus) );
            }
        }

        /// <summary>
        /// The first read asks the feature command agent for this side, and the result is cached
        /// until AudiologyInstrument is replaced. A null result is not cached, so the next read
        /// asks again.
        /// </summary>
        public HAFirmwareFieldUpgradeInfo FirmwareUpgradeInfo
        {
            get
            {
                if(null == this._FirmwareUpgradeInfo)
                {
                    this._FirmwareUpgradeInfo = this._agent.GetFeatureCommandAgent( this.Side ).GetHAFirmwareFieldUpgradeInfo();
                }
                return this._FirmwareUpgradeInfo;
            }
        }

        public WirelessAidLevels WirelessAidLevels
        {
            get
            {
                return _WirelessAidLevels;
            }
            // Notifies the agent on every set, even when the value is the same.
            set
            { 
                _WirelessAidLevels = value;
                _agent.OnWirelessAidLevelsUpdated(Side, _WirelessAidLevels );
            }
        }

        public HybridIdNotFoundException ExceptionDuringDetect
        {
            get
            {
                return _exceptionDuringDetect;
            }
            set
            {
                _exceptionDuringDetect = value;
            }
        }

        /// <summary>
        /// Returns the firmware definition handle itself as the instrument handle; it is null until
        /// that handle is set.
        /// </summary>
        public IAudiologyInstrumentHandle HiaAudiologyInstrumentHandle
        {
            get{ return FirmwareDefinitionHandle; }
        }

        /// <summary>
        /// Returns null until a firmware definition handle has been set.
        /// </summary>
        public IFirmwareDefinitionSupport FirmwareDefinitionSupport
        {
            get 
            {
                if (FirmwareDefinitionHandle != null)
                    return FirmwareDefinitionHandle.FirmwareDefinitionSupport;

                return null;
            }
        }

        public IFirmwareDefinitionHandle FirmwareDefinitionHandle
        {
            get { return this._FirmwareDefinitionHandle; }
            set { this._FirmwareDefinitionHandle = value; }
        }

        public IAudiologyIdentityMda AudiologyIdentity 
        {
            get { return _audiologyIdentity; }
            set { _audiologyIdentity = value; }
        }

        public IAudiologyInstrument AudiologyInstrument
        {
            get
            {
                return _audiologyInstrument;
            }
            // Without a firmware definition handle the value is dropped and nothing changes.
            // Otherwise the model is stored, the cached upgrade info is cleared so the next read
            // fetches it again, and the same model is passed to the firmware definition support.
            set
            {
                var fwDefinitionSupport = this.FirmwareDefinitionSupport;

                // See if we're configured at all
                if(fwDefinitionSupport == null)
                    return;

                _audiologyInstrument = value;
                this._FirmwareUpgradeInfo = null;
                fwDefinitionSupport.AudiologyInstrument  = value;
            }
        }

        public IFirmwareConfiguration FirmwareConfig
        {
            get { return _firmwareConfig; }
            set { _firmwareConfig = value; }
        }

        public Version FirmwareVersionInfo
        {
            get { return _versionInfo; }
            set { _versionInfo = value; }
        }

        public InstrumentContentTypes BlocksRead
        {
            get { return _blocksRead; }
            set { _blocksRead = value; }
        }

        public bool IsInstrumentCompletelyRead { get; set; }

        public bool IsReadComplete { get; set; }

        public int VoiceLanguageInEEPROM
        {
            get { return _voiceLanguageInEEPROM; }
            set { _voiceLanguageInEEPROM = value; }
        }

        public string Hybrid { get; set; }

        public bool InitialMuteState { get; set; }

        public bool ForceDisconnectOnWirelessIfProtocolException
        {
            get { return _forceDisconnectOnWirelessIfProtocolException; }
            set { _forceDisconnectOnWirelessIfProtocolException = value; }
        }
    }
}
