/*
 * Wraps a single hardware programmer behind the audiology programming-service interface. The
 * constructors build the programmer through factories, Open starts it on the SSI protocol, and
 * Dispose closes it only if Open succeeded. DisposeButKeepProgrammerOpen hands the live programmer
 * to a fresh instance. Detection polls the programmer channel for a side until an instrument
 * handle appears or a time budget runs out. The handle then goes to a per-firmware service picked
 * by platform and firmware IDs, which also answers IdentifyEngineering. Engineering exceptions
 * raised by programmer calls are routed through ExceptionMapper, and a parameter lookup searches
 * XML parameter sets in a fixed priority order.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

using Zenrovio.Hia.HardwareProgrammer;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;


using Zenrovio.Hia.Engineering.InstrumentCommunications;

using Zenrovio.Hia.Engineering.FirmwareCommunications;

using Zenrovio.Framework;
using InstrumentHandleNullException = Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Firmware upgrade collaborators that go with this class's
        /// IHearingAidFirmwareUpgradeProgress role; nothing in this part of the class assigns them.
        /// </summary>
        private IHearingAidFirmwareUpgrade _hearingAidFirmwareUpgrade;
        private HearingAidFirmwareUpgradeDiscovery _hearingAidFirmwareUpgradeDiscovery;

        /// <summary>
        /// Handle parsed from the constructor's string; SideChannelMapper turns a Side into a
        /// programmer channel with it, so it must outlive the programmer it was built for.
        /// </summary>
        private Zenrovio.Hia.HardwareProgrammer.ProgrammerHandle _engineeringProgrammingHandle;
        private Zenrovio.Hia.Engineering.InstrumentCommunications.InstrumentProgrammer _instrumentProgrammer;
        private Zenrovio.Hia.HardwareProgrammer.IProgrammer _programmer;
        /// <summary>
        /// Set only after Open has both opened the programmer and initialised its protocol; Dispose
        /// checks it to decide whether to call Close.
        /// </summary>
        private bool _programmerOpen;
        /// <summary>
        /// Fixed at two slots when the object is built.
        /// </summary>
        private MemoryEnvironment[] memoryEnvironments = new MemoryEnvironment[2];

        private WirelessEvents _wirelessEvents;

        private Zenrovio.Hia.Engineering.FirmwareCommunications.IFBCInitializationOrchestrator _FBCInitOrch;
        private Zenrovio.Hia.Engineering.FirmwareCommunications.IREMOrchestrator _REMOrchestrator;
        private bool _ChecksumOnRead;

        /// <summary>
        /// One cached service per firmware family; Dispose clears five of these references.
        /// </summary>
        private RoxoProgrammingService _RoxoProgrammingService;
        private TatraProgrammingService _TatraProgrammingService;
        private Tatra2ProgrammingService _Tatra2ProgrammingService;
        private CharlestonProgrammingService _CharlestonProgrammingService;
        private FlorenceProgrammingService _FlorenceProgrammingService;
        private GenevaProgrammingService _GenevaProgrammingService;
        private GenevaGeckoProgrammingService _GenevaGeckoProgrammingService;
        private HonoluluProgrammingService _HonoluluProgrammingService;
        private InnsbruckProgrammingService _InnsbruckProgrammingService;
        private IstanbulProgrammingService _IstanbulProgrammingService;
        private TeslaProgrammingService _TeslaProgrammingService;
        private LondonProgrammingService _LondonProgrammingService;
        private TeslaNapaProgrammingService _teslaNapaProgrammingService;
        private TuringNapaProgrammingService _turingNapaProgrammingService;
        private FaradayParisProgrammingService _faradayParisProgrammingService;
        private FaradayQuebecProgrammingService _faradayQuebecProgrammingService;
        private HopperQuebecProgrammingService _hopperQuebecProgrammingService;
        private FaradayTulumProgrammingService _faradayTulumProgrammingService;
        private HopperTulumProgrammingService _hopperTulumProgrammingService;

        /// <summary>
        /// Twelve adjacent ranges, each 500 wide, running from 250 to 6250, each tagged with its
        /// position 0 to 11. A value of 1000, for example, falls in the range 750 to 1250, which is
        /// position 1.
        /// </summary>
        private HIAChannelFrequency[] dspBandFrequencies = new HIAChannelFrequency[]
        {
            new HIAChannelFrequency(250, 750, 0),
            new HIAChannelFrequency(750, 1250, 1),
            new HIAChannelFrequency(1250, 1750, 2),
            new HIAChannelFrequency(1750, 2250, 3),
            new HIAChannelFrequency(2250, 2750, 4),
            new HIAChannelFrequency(2750, 3250, 5),
            new HIAChannelFrequency(3250, 3750, 6),
            new HIAChannelFrequency(3750, 4250, 7),
            new HIAChannelFrequency(4250, 4750, 8),
            new HIAChannelFrequency(4750, 5250, 9),
            new HIAChannelFrequency(5250, 5750, 10),
            new HIAChannelFrequency(5750, 6250, 11)
        };

        private int[] _bandToChannel;

        /// <summary>
        /// Per-side calibration caches; every right-side field has a matching left-side field.
        /// </summary>
        private double[] _rightReceiverCalibration;
        private double[] _leftReceiverCalibration;
       
        private double _rightMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency;
        private double _leftMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency;

        private double[] _rightAverageInputStageVariance;
        private double[] _leftAverageInputStageVariance;
        private double[] _rightIGS;
        private double[] _leftIGS;
        private double[] _rightEqualizationBandGain;
        private double[] _leftEqualizationBandGain;
        private double[] _rightManualCalibration;
        private double[] _leftManualCalibration;
        private double[] _rightAverageReceiverSensitivity;
        private double[] _leftAverageReceiverSensitivity;
        private double[] _rightGainAtExpansionThreshold = null;
        private double[] _leftGainAtExpansionThreshold = null;
        private double _rightVolumeControlGain;
        private double _leftVolumeControlGain;

        /// <summary>
        /// Freshness flags, one for each per-side cached value above.
        /// </summary>
        private bool _rightVolumeControlGainIsCurrent;
        private bool _rightGainAtExpansionThresholdIsCurrent;
        private bool _rightReceiverSensitivityCorrectionsAreCurrent;
        private bool _rightEqualizationBandGainIsCurrent;
        private bool _leftVolumeControlGainIsCurrent;
        private bool _leftGainAtExpansionThresholdIsCurrent;
        private bool _leftReceiverSensitivityCorrectionsAreCurrent;
        private bool _leftEqualizationBandGainIsCurrent;

        /// <summary>
        /// Start at -1, which is outside any valid array index.
        /// </summary>
        private int _rightGainAtExpansionThresholdMemoryIndex = -1;
        private int _leftGainAtExpansionThresholdMemoryIndex = -1;

        private Hashtable _realTimeDataManagers = new Hashtable();

        public event HAFirmwareUpgradeProgressEventHandler HAFirmwareUpgradeProgressEvent;
        public event Zenrovio.Hia.Audiology.Communications.FBCInitProgressEventHandler FBCInitProgressEvent;
        public event Zenrovio.Hia.Audiology.Communications.REMProgressEventHandler REMProgressEvent;

        private void FireFBCInitProgressEvent(Zenrovio.Hia.Audiology.Communications.FBCInitProgressEventArgs eventArgs)
        {
            // The null-conditional call reads the delegate once, so having no subscribers is a
            // no-op rather than an error.
            FBCInitProgressEvent?.Invoke(this, eventArgs);
        }

        private void FireREMProgressEvent(Zenrovio.Hia.Audiology.Communications.REMProgressEventArgs eventArgs)
        {
            REMProgressEvent?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Creates a new programmer from the handle string, passing the optional assembly blacklist
        /// straight to the factory. The programmer starts closed, and Open must be called before
        /// any instrument traffic.
        /// </summary>
        public HIAProgrammingService(string programmerHandle, string[] blackListedAssemblies = null) 
        {
            _engineeringProgrammingHandle = Zenrovio.Hia.HardwareProgrammer.ProgrammerHandleFactory.Create(programmerHandle);
            _programmer = Zenrovio.Hia.HardwareProgrammer.ProgrammerFactory.Create(_engineeringProgrammingHandle, blackListedAssemblies);
            CreateProgrammerObjects();
        }

        /// <summary>
        /// Returns null when the programmer does not support locking; a C# using statement accepts
        /// a null resource, so callers can wrap the result either way.
        /// </summary>
        public IDisposable CreateLock()
        {
            if (_programmer != null && _programmer is ILockingProgrammer)
            {
                return ((ILockingProgrammer)_programmer).CreateLock();
            }
            return null;
        }

        /// <summary>
        /// Adopts an existing programmer and its open state without creating a new one;
        /// DisposeButKeepProgrammerOpen relies on this.
        /// </summary>
        private HIAProgrammingService(Zenrovio.Hia.HardwareProgrammer.ProgrammerHandle engineeringProgrammingHandle, Zenrovio.Hia.HardwareProgrammer.IProgrammer programmer, bool programmerOpen)
        {
            _engineeringProgrammingHandle = engineeringProgrammingHandle;
            _programmer = programmer;
            _programmerOpen = programmerOpen;
            CreateProgrammerObjects();
        }

        /// <summary>
        /// Builds the instrument-level wrapper over the current programmer. WirelessEvents exists
        /// only when the programmer implements INOAHlinkEvents, so the WirelessEvents property can
        /// return null.
        /// </summary>
        private void CreateProgrammerObjects()
        {
            _instrumentProgrammer = new InstrumentProgrammer(_programmer);
            INOAHlinkEvents nOAHlinkEvents = _programmer as INOAHlinkEvents;
            if (nOAHlinkEvents != null)
            {
                _wirelessEvents = new WirelessEvents(nOAHlinkEvents);
            }
        }

        public uint GetProgrammerLoginHandle()
        {
            return _programmer.LoginHandle;
        }

        public void Open(CancellationToken cancellationToken = new CancellationToken())
        {
            // If Open or InitializeProtocol throws, _programmerOpen stays false, so a later
            // Dispose will not call Close on a half-opened programmer.
            try
            {
                _programmer.Open(cancellationToken);
                _programmer.InitializeProtocol(Zenrovio.Hia.HardwareProgrammer.ProtocolIdentifier.Protocol_SSI);
                _programmerOpen = true;
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }

        public bool IsOpen
        {
            get { return _programmerOpen; }
        }

        public Zenrovio.Hia.Audiology.Communications.IWirelessEvents WirelessEvents
        {
            get { return _wirelessEvents; }
        }

        public void Close()
        {
            Dispose();
        }

        public IProgrammingService DisposeButKeepProgrammerOpen()
        {
            // The new instance builds its own InstrumentProgrammer and WirelessEvents over the
            // shared programmer, so this instance's WirelessEvents can be disposed without
            // affecting it.
            var newService = new HIAProgrammingService(_engineeringProgrammingHandle, _programmer, _programmerOpen); // this ctor does not create a new instance of the programmer

            // BLE links are dropped before the handover, so the new instance starts with no open
            // wireless connections.
            if (_programmer is Zenrovio.Hia.HardwareProgrammer.IBLEWirelessProgrammer)
            {
                var wirelessProgrammer = _programmer as Zenrovio.Hia.HardwareProgrammer.IBLEWirelessProgrammer;
                wirelessProgrammer.CloseAllConnections();
            }
            _programmer = null; // tells Dispose to ignore this, since it has been transfered to newService
            _programmerOpen = false;
            Dispose();

            return newService;
        }

        /// <summary>
        /// A second call finds every reference already null and does nothing more.
        /// </summary>
        public void Dispose()
        {
            if (_wirelessEvents != null)
            {
                _wirelessEvents.Dispose();
                _wirelessEvents = null;
            }
            if (_programmer != null)
            {
                if (_programmerOpen)
                {
                    _programmer.Close();
                    _programmerOpen = false;
                }
                _programmer = null;
            }
            _RoxoProgrammingService = null;
            _TatraProgrammingService = null;
            _Tatra2ProgrammingService = null;
            _CharlestonProgrammingService = null;
            _GenevaGeckoProgrammingService = null;
        }

        /// <summary>
        /// Reports only the electrical connection on the side's channel; it sends no firmware
        /// command to the instrument.
        /// </summary>
        public bool IsInstrumentConnected(Side side)
        {
            bool connected = false;

            try
            {
                ulong programmerChannel = SideChannelMapper.MapSideToChannel(_engineeringProgrammingHandle, side);
                connected = _programmer.IsInstrumentConnected(programmerChannel);
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }

            return connected;
        }

        /// <summary>
        /// Gives the same result as the side-only overload, but also reads a firmware status flag
        /// on connected wired instruments.
        /// </summary>
        public bool IsInstrumentConnected(Side side, IAudiologyInstrumentHandle audiologyHandle)
        {
            bool connected = false;

            try
            {
                ulong programmerChannel = SideChannelMapper.MapSideToChannel(_engineeringProgrammingHandle, side);
                connected = _programmer.IsInstrumentConnected(programmerChannel);
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }

            try // always do this if connected in order to clear ProgrammerInvalidPowerStateFlag which isn't necessarily cleared on fw reset
            {
                // Any exception in this block, including a failed cast of a handle that is not a
                // HiaAudiologyInstrumentHandle, is swallowed, so the return value reflects only
                // the connection check.
                if (connected && audiologyHandle != null && ((HiaAudiologyInstrumentHandle)audiologyHandle).EngineeringHandle != null) // not for SaSSI and not for wireless PowerSave
                {
                    if (!((HiaAudiologyInstrumentHandle)audiologyHandle).EngineeringHandle.FirmwareConfig.IsSaSSI && !IsWirelessPowerSave(((HiaAudiologyInstrumentHandle)audiologyHandle).EngineeringHandle.FirmwareConfig))
                    {
                        bool programmerInvalidPowerStateFlagJustRead = _instrumentProgrammer.GetFirmwareCommands(((HiaAudiologyInstrumentHandle)audiologyHandle).EngineeringHandle).ReadStatusFlag(FirmwareStatusFlag.ProgrammerInvalidPowerStateFlag);
                    }
                }
            }
            catch (Exception x)
            {
            }

            return connected;
        }

        /// <summary>
        /// Matches a fixed set of platform and firmware ID pairs: platform 6 with firmware 7, 11,
        /// 14, 15 or 21, and platform 8 with firmware 1, 9, 12, 15, 16 or 17. For example, platform
        /// 6 with firmware 14 gives true, while platform 8 with firmware 14 gives false.
        /// </summary>
        public static bool IsWirelessPowerSave(FirmwareConfig fc)
        {
            if (fc.PlatformID == 6 && fc.FirmwareID == 11 ||
                fc.PlatformID == 6 && fc.FirmwareID == 7 ||
                fc.PlatformID == 6 && fc.FirmwareID == 14 ||
                fc.PlatformID == 6 && fc.FirmwareID == 15 ||
                fc.PlatformID == 6 && fc.FirmwareID == 21 ||
                fc.PlatformID == 8 && fc.FirmwareID == 1 ||
                fc.PlatformID == 8 && fc.FirmwareID == 9 ||
                fc.PlatformID == 8 && fc.FirmwareID == 12 ||
                fc.PlatformID == 8 && fc.FirmwareID == 15 ||
                fc.PlatformID == 8 && fc.FirmwareID == 16 ||
                fc.PlatformID == 8 && fc.FirmwareID == 17
                )
                return true;
            else
                return false;
        }

        public bool IsProgrammerConnected()
        {
            bool connected = false;

            try
            {
                connected = _programmer.IsProgrammerConnected();
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }

            return connected;
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call is a compile error; the body only
        /// throws if it is reached by reflection.
        /// </summary>
        [System.Obsolete("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.", true)]
        public IFirmwareDefinitionHandle Detect(Side side, out Zenrovio.Hia.Audiology.Communications.HybridIdNotFoundException notFoundException)
        {
            throw new NotImplementedException("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.");
        }

        /// <summary>
        /// Returns null when no handle appears within the time budget, or right away for a Piccolo
        /// application ID. In either case notFoundException tells the caller whether an unknown
        /// hybrid ID was reported.
        /// </summary>
        public virtual IFirmwareDefinitionHandle Detect(Side side, int? appId,  out Zenrovio.Hia.Audiology.Communications.HybridIdNotFoundException notFoundException)
        {
            notFoundException = null;
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = null;
            InstrumentHandle instrumentHandle = null;

            try
            {
                ulong programmerChannel = SideChannelMapper.MapSideToChannel(_engineeringProgrammingHandle, side);
                int timeIntervalToTryFindForSideAfter;
                IWirelessProgrammer wirelessProgrammer = _instrumentProgrammer.GetWirelessCommands();
                // Wireless programmers get a budget of 1000 and wired ones 12000. Only the 200 ms
                // sleeps count towards it, so wireless gets 5 detect attempts and wired gets 60,
                // and the real elapsed time is longer.
                if (wirelessProgrammer != null)
                    timeIntervalToTryFindForSideAfter = 1000;
                else
                    timeIntervalToTryFindForSideAfter = 12000;
                int timeIntervalToTryFindForSide = 0;

                while (instrumentHandle == null && timeIntervalToTryFindForSide < timeIntervalToTryFindForSideAfter)
                {
                    Zenrovio.Hia.Engineering.FirmwareCommunications.HybridIdNotFoundException engHybridIdNotFoundException = null;
                    instrumentHandle = _instrumentProgrammer.Detect(programmerChannel, appId, out engHybridIdNotFoundException);
                    if (engHybridIdNotFoundException != null)
                    {
                        try
                        {
                            // Only a mapped HybridIdNotFoundException is caught here; any other
                            // mapped exception type leaves the retry loop.
                            ExceptionMapper.MapAndThrowEngineeringException(engHybridIdNotFoundException);  // config unknowns should be mapped to exceptions
                        }
                        catch (Zenrovio.Hia.Audiology.Communications.HybridIdNotFoundException exc) // for unknowns, map to exception and then decide not to throw it, so that ExceptionMapper can be used as a consistent way to map all types of exceptions
                        {
                            // The last mapped exception stays in notFoundException even if a later
                            // attempt returns a handle.
                            notFoundException = exc;
                            if (exc.ApplicationId != null)
                                if (Zenrovio.Hia.Engineering.PiccoloApplicationIdCheck.GetIsPiccoloApplicationId((int)exc.ApplicationId))  // Piccolo app id and secondary Hids might show up at the wrong time so skip those
                                    return null; // notFoundException is set at this time
                            Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(5399, exc);
                        }
                    }

                    if (instrumentHandle == null)
                    {
                        Thread.Sleep(200);
                        timeIntervalToTryFindForSide += 200;
                    }
                }

                if (instrumentHandle != null)
                {
                    // The per-firmware service is told about the new handle before it is wrapped,
                    // so family-specific setup runs before the caller sees the instrument.
                    IFirmwareProgrammingService firmwareProgrammingService = GetFirmwareProgrammingService(instrumentHandle.FirmwareConfig.PlatformID, instrumentHandle.FirmwareConfig.FirmwareID);
                    firmwareProgrammingService.OnAidDetected(instrumentHandle);

                    hiaAudiologyInstrumentHandle = new HiaAudiologyInstrumentHandle(instrumentHandle);

                    IFirmwareProtocol protocol = _instrumentProgrammer.FirmwareProtocols[hiaAudiologyInstrumentHandle.EngineeringHandle];
                    // DSP is turned on only when the protocol supports GetDSPDataPackets and the
                    // instrument reports it off. Failures are ignored, so a successful detection
                    // still returns its handle.
                    if (protocol != null && protocol.IsValidCommand(InstrumentCommand.GetDSPDataPackets))
                    {
                        try
                        {
                            if (GetDSPEnabledState(hiaAudiologyInstrumentHandle) == false)
                            {
                                SetDSPEnabledState(hiaAudiologyInstrumentHandle, true);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    } // end if GetDSPDataPackets exists
                }
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }

            return hiaAudiologyInstrumentHandle;
        }

        [System.Obsolete("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.", true)]
        public Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle Detect(Side side)
        {
            throw new NotImplementedException("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.");
        }

        public Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle Detect(Side side, int? appId)
        {
            Zenrovio.Hia.Audiology.Communications.HybridIdNotFoundException exc = null;
            return Detect(side, appId, out exc);
        }

        [System.Obsolete("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.", true)]
        public Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle DetectByProgrammerChannel(uint channel)
        {
            throw new NotImplementedException("Use the overload that takes int? appId. This is necessary to support wireless Tesla devices.");
        }

        /// <summary>
        /// Same polling as Detect, but on a raw channel with a fixed budget of 5000, which gives 25
        /// attempts. It does not notify a per-firmware service, enable DSP or report unknown hybrid
        /// IDs.
        /// </summary>
        public Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle DetectByProgrammerChannel(uint channel, int? appId)
        {
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = null;
            InstrumentHandle instrumentHandle = null;

            try
            {
                int timeIntervalToTryFindForSideAfter = 5000;
                int timeIntervalToTryFindForSide = 0;

                while (instrumentHandle == null && timeIntervalToTryFindForSide < timeIntervalToTryFindForSideAfter)
                {
                    instrumentHandle = _instrumentProgrammer.Detect((ulong)channel, appId);

                    if (instrumentHandle == null)
                    {
                        Thread.Sleep(200);
                        timeIntervalToTryFindForSide += 200;
                    }
                }

                if (instrumentHandle != null)
                {
                    hiaAudiologyInstrumentHandle = new HiaAudiologyInstrumentHandle(instrumentHandle);
                }
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }

            return hiaAudiologyInstrumentHandle;
        }

        /// <summary>
        /// A null audiologyHandle casts to null and is rejected; an implementation of another type
        /// fails at the cast instead. The handle is passed by ref so the per-firmware service can
        /// replace it.
        /// </summary>
        public Version IdentifyEngineering(ref IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionType firmwareDefinitionType = 0)
        {
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            if (hiaAudiologyInstrumentHandle == null)
            {
                throw new InstrumentHandleNullException("invalid Audiology handle for HIAProgrammingService.IdentifyEngineering");
            }

            InstrumentHandle instrumentHandle = hiaAudiologyInstrumentHandle.EngineeringHandle;
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException("invalid instrument handle for HIAProgrammingService.IdentifyEngineering");
            }

            IFirmwareProgrammingService firmwareProgrammingService = GetFirmwareProgrammingService(instrumentHandle.FirmwareConfig.PlatformID, instrumentHandle.FirmwareConfig.FirmwareID);

            Version engineeringVersion = firmwareProgrammingService.IdentifyEngineering(ref audiologyHandle, firmwareDefinitionType);

            return engineeringVersion;
        }

        /// <summary>
        /// Both arguments must be HiaAudiologyInstrumentHandle instances; the hybrid IDs are
        /// compared with Equals.
        /// </summary>
        public bool HybridIdsMatch(IAudiologyInstrumentHandle instrumentHandle1, IAudiologyInstrumentHandle instrumentHandle2)
        {
            var id1 = ((HiaAudiologyInstrumentHandle)instrumentHandle1);
            var id2 = ((HiaAudiologyInstrumentHandle)instrumentHandle2);

            var result = id1.EngineeringIdentity.HybridId.Equals(id2.EngineeringIdentity.HybridId);
            return result;
        }


        /// <summary>
        /// Searches the parameter sets in priority order: every best-fit set, then ship settings,
        /// then branding. The first matching XML parameter wins, its value and acoustic flag are
        /// written back into paramToLookFor, and the method returns true. With no match, value is
        /// NaN and the result is false.
        /// </summary>
        internal bool TryGetParameterValueFromParameterSets(HIAParameterStateExtended paramToLookFor,
            Dictionary<int, string[]> bestFitParameterSets,
            List<string> shipParameters,
            List<string> brandingParameters,
            IDictionary<MemoryTypeID, MemoryTypeID> ramToEepromMap,
            out double value)
        {
            var searchRecords = bestFitParameterSets.Values.SelectMany(s => s)
                .Select(s => new ParameterSetSearchItem { ParameterSet = s, Type = "BestFit" })
                .Concat(shipParameters.Select(s => new ParameterSetSearchItem { ParameterSet = s, Type = "ShipSettings" }))
                .Concat(brandingParameters.Select(s => new ParameterSetSearchItem { ParameterSet = s, Type = "Branding" }));
            // If the parameter's block is an EEPROM type listed as a map value, it is swapped for
            // the matching RAM key, because the XML is matched on that name. Only the first
            // matching mapping is used.
            foreach (var mapping in ramToEepromMap)
            {
                if (mapping.Value == paramToLookFor.MemoryBlock)
                {
                    paramToLookFor.MemoryBlock = mapping.Key;
                    break;
                }
            }
            var whereFound = "FWDEF";
            var paramToLookForMemblock = paramToLookFor.MemoryBlock.ToString();
            var paramToLookForIdentifier = paramToLookFor.ParameterState.ParamIdentifier.ToString();
            var paramToLookForChannelIndex = paramToLookFor.ParameterState.ChannelIndex.ToString(CultureInfo.InvariantCulture);
            // Each set string is parsed as XML, and only Parameter elements directly under Memory
            // elements are checked. Memory Type, ID and Channel are compared as strings, with the
            // channel formatted invariantly. FirstOrDefault stops the search at the first hit, so
            // later sets are never parsed.
            var matchingResult = searchRecords.SelectMany(searchEntry => XDocument.Parse(searchEntry.ParameterSet)
                        .Descendants("Memory").Elements("Parameter"), (searchEntry, parameter) => new { searchEntry, parameter })
                        .Where(e => e.parameter.Parent.Attribute("Type").Value == paramToLookForMemblock &&
                            e.parameter.Attribute("ID").Value == paramToLookForIdentifier &&
                            e.parameter.Attribute("Channel").Value == paramToLookForChannelIndex)
                        .Select(e => new
                        {
                            ParameterStateValue = double.Parse(e.parameter.Attribute("Value").Value, CultureInfo.InvariantCulture),
                            IsAcoustic = e.parameter.Parent.Attribute("SerializationParameterFormat").Value == "Digital" ? false : true,
                            WhereFound = e.searchEntry.Type
                        })
                        .FirstOrDefault();
            if (matchingResult != null)
            {
                paramToLookFor.ParameterState.Value = matchingResult.ParameterStateValue;
                paramToLookFor.Acoustic = matchingResult.IsAcoustic;
                whereFound = matchingResult.WhereFound;
                value = paramToLookFor.ParameterState.Value;
                return true;
            }
            value = double.NaN;
            return false;
        }

        /// <summary>
        /// Virtual so a subclass can supply its own translation; an unknown catalog name falls back
        /// to a fixed default name.
        /// </summary>
        protected virtual string TranslateCatalogNameIntoCompanyName(string catalogName)
        {
            string mfgName;

            if (!MfgCatalogTranslation.TryGetValue(catalogName, out mfgName))
            {
                mfgName = "Zenrovio";
            }

            return mfgName;
        }
    }
}
