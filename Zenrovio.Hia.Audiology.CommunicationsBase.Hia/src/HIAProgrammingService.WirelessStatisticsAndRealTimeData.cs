/*
 * Exposes the wireless-programmer, debug-logging, per-instrument firmware command and
 * real-time-data operations of the programming service by turning each call into a call on the
 * engineering layer. Most wireless members cast the shared _instrumentProgrammer to
 * FirmwareProgrammer, ask it for a wireless or wireless-debug command object and forward the call.
 * When wireless commands are absent these members quietly return a default, while the debug
 * members throw instead. Per-instrument calls unwrap a HiaAudiologyInstrumentHandle to its
 * EngineeringHandle and reach either firmware commands or an IFirmwareProgrammingService chosen by
 * platform and firmware ID, and EngineeringException is routed through ExceptionMapper. Starting
 * real-time data and model-change events clear per-side IsCurrent flags, while band-to-channel,
 * receiver calibration and microphone sensitivity values are computed once and cached in fields.
 */
using System;
using System.Collections;
using System.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.HardwareProgrammer;
using log4net;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Programming service for hearing instruments.
    /// </summary>
    public partial class HIAProgrammingService : Zenrovio.Hia.Audiology.Communications.IProgrammingService, System.IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Retrieves wireless programmer statistics.
        /// </summary>
        public XmlDocument GetWirelessProgrammerStatistics()
        {
            // Stays null when the programmer offers no wireless commands, so in that case callers
            // get null rather than an exception.
            XmlDocument xml = null;
            // The cast requires _instrumentProgrammer to be a FirmwareProgrammer; any other
            // implementation throws InvalidCastException here, before the wireless check is
            // reached.
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            // A null from GetWirelessCommands means the programmer has no wireless command set;
            // each method here that calls GetWirelessCommands checks the result for null before
            // using it.
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    xml = wp.GetProgrammerWirelessStats();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    // Only EngineeringException is passed to the mapper. If that call returns
                    // instead of throwing, control falls through to the return below with xml
                    // still null.
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }

            return xml;
        }

        /// <summary>
        /// Retrieves wireless aid statistics.
        /// </summary>
        public XmlDocument GetWirelessAidStatistics(Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyInstrumentHandle, 
                                                    Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument,
                                                    string aidAddress)
        {
            XmlDocument xml = null;

            try
            {
                // An explicit cast of null yields null, so a missing handle reaches the check
                // below and becomes InstrumentHandleNullException; a non-null handle of another
                // type throws InvalidCastException here instead.
                HiaAudiologyInstrumentHandle audiologyInstrumentHandle2 = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;

                if(audiologyInstrumentHandle2 == null)
                {
                    throw new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException("Invalid Audiology handle for HIAProgrammingService.GetWirelessAidStatistics");
                }
                
                // The engineering handle must also be present, because the firmware configuration
                // used to pick the service is read from it.
                Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle engineeringInstrumentHandle = audiologyInstrumentHandle2.EngineeringHandle;
                
                if(engineeringInstrumentHandle == null)
                {
                    throw new Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException("Invalid Instrument handle for HIAProgrammingService.GetWirelessAidStatistics");
                }
                
                // The service is resolved from the platform and firmware IDs in this instrument's
                // firmware configuration, not from the shared programmer used by the
                // programmer-level statistics methods.
                IFirmwareProgrammingService fws = this.GetFirmwareProgrammingService(engineeringInstrumentHandle.FirmwareConfig.PlatformID,
                                                                                     engineeringInstrumentHandle.FirmwareConfig.FirmwareID);
                
                // The original audiology handle, instrument and address are forwarded unchanged;
                // the engineering handle was needed only to choose the service.
                xml = fws.GetWirelessAidStatistics(audiologyInstrumentHandle, audiologyInstrument, aidAddress);	
            }
            catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }

            return xml;
        }

        /// <summary>
        /// Retrieves wireless programmer channel data.
        /// </summary>
        public XmlDocument GetWirelessProgrammerChannelData()
        {
            XmlDocument xml = null;
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // Same flow as the programmer statistics: a null result when wireless commands
                    // are missing, and EngineeringException handed to the mapper.
                    xml = wp.GetProgrammerChannelData();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }

            return xml;
        }

        /// <summary>
        /// Retrieves wireless programmer channel data per the channel passed in.
        /// </summary>
        public XmlDocument GetWirelessProgrammerChannelDataByChannel(ushort WirelessChannel)
        {
            XmlDocument xml = null;
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // The channel number is passed through with no range check in this method.
                    xml = wp.GetProgrammerChannelDataByChannel(WirelessChannel);
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }

            return xml;
        }

        /// <summary>
        /// Retrieves the wireless channels used to discover new SHARC devices
        /// </summary>
        public ushort[] GetWirelessDiscoveryChannels()
        {
            // Starting from an empty array rather than null means a programmer without wireless
            // commands yields zero channels, so callers can iterate the result without a null
            // check.
            ushort[] discoveryChannels = new ushort[0];
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    discoveryChannels = wp.GetAvailableDiscoveryChannels();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }

            return discoveryChannels;
        }

        /// <summary>
        /// Retrieves the wireless channels that could be used to program the SHARC device
        /// </summary>
        public ushort[] GetWirelessProgrammingChannels()
        {
            // As with the discovery channels, an empty array is the result when no wireless
            // commands are available.
            ushort[] programmingChannels = new ushort[0];
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    programmingChannels = wp.GetAvailableProgrammingChannels();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }

            return programmingChannels;
        }

        /// <summary>
        /// Resets the wireless programmer statistics.
        /// </summary>
        public void ResetWirelessProgrammerStatistics()
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // Without wireless commands nothing is reset and no error is reported.
                    wp.ResetProgrammerWirelessStats();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
        }

        /// <summary>
        /// Gets the wireless protocol address based on the given side.
        /// </summary>
        public string GetWirelessProtocolAddressFromChannel (Side side)
        {
            // The side is mapped to a channel with the engineering programming handle before the
            // wireless lookup and outside the try. A mapping failure therefore surfaces even on
            // programmers without wireless support, and an EngineeringException from it is not
            // passed through the mapper.
            ulong channel =  SideChannelMapper.MapSideToChannel(this._engineeringProgrammingHandle,side);
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // Returning from inside the try lets a successful lookup skip the empty-string
                    // fallback below.
                    return wp.GetWirelessProtocolAddressFromChannel(channel);
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }            
            }
            // string.Empty, not null, is what callers get when no wireless commands exist.
            return string.Empty;
        }

        /// <summary>
        /// Retrieves the wait time for responses from the hearing aid.
        /// </summary>
        public uint GetHearingAidResponseWaitTime ()
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                // Unlike most wireless calls here, this getter and the setter below have no try
                // block, so an EngineeringException reaches the caller unmapped; zero is returned
                // when wireless commands are missing.
                return wp.GetHearingAidResponseWaitTime();
            }
            return 0;
        }

        /// <summary>
        /// Sets the wait time in which a hearing aid has to respond to data requests on a wireless channel.
        /// </summary>
        public void SetHearingAidResponseWaitTime (uint HARespWaitTime)
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                // Without wireless commands the value is dropped and no error is reported.
                wp.SetHearingAidResponseWaitTime(HARespWaitTime);
            }
        }
        
        /// <summary>
        /// Set how the system behaves for discovery responses after the first one.
        /// </summary>
        public void SetDiscoveryMode(Zenrovio.Hia.Audiology.Communications.DiscoveryMode discoveryMode)
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                // Never is both the starting value and the default branch, so any audiology value
                // without a matching case is sent to the hardware as Never.
                var discMode = global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.Never;
                // The two DiscoveryMode enums are separate types, so each member is translated
                // case by case rather than by a numeric cast, unlike ConvertToneSequenceTypes
                // below.
                switch(discoveryMode)
                {
                    case Zenrovio.Hia.Audiology.Communications.DiscoveryMode.First:
                        discMode = global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.First;
                        break;
                    case Zenrovio.Hia.Audiology.Communications.DiscoveryMode.Last:
                        discMode = global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.Last;
                        break;
                    case Zenrovio.Hia.Audiology.Communications.DiscoveryMode.Loudest:
                        discMode = global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.Loudest;
                        break;
                    case Zenrovio.Hia.Audiology.Communications.DiscoveryMode.Never:
                    default:
                        discMode = global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.Never;
                        break;
                }

                try
                {
                    wp.SetDiscoveryMode(discMode);
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
        }
        
        /// <summary>
        /// Get the discovery response mode.
        /// </summary>
        public Zenrovio.Hia.Audiology.Communications.DiscoveryMode GetDiscoveryMode()
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // Reverse of the mapping in SetDiscoveryMode; a hardware value with no
                    // matching case comes back as Never.
                    switch(wp.GetDiscoveryMode())
                    {
                        case global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.First:
                            return Zenrovio.Hia.Audiology.Communications.DiscoveryMode.First;
                        case global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.Last:
                            return Zenrovio.Hia.Audiology.Communications.DiscoveryMode.Last;
                        case global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.Loudest:
                            return Zenrovio.Hia.Audiology.Communications.DiscoveryMode.Loudest;
                        case global::Zenrovio.Hia.HardwareProgrammer.DiscoveryMode.Never:
                        default:
                            return Zenrovio.Hia.Audiology.Communications.DiscoveryMode.Never;
                    }
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
            // Reached when wireless commands are missing, or when the exception mapper returns.
            return Zenrovio.Hia.Audiology.Communications.DiscoveryMode.Never;
        }

        /// <summary>
        /// Enable/disable the wireless feature that ages out discovery responses. This retains the wireless protocol address from the previous hearing aid on the charger. 
        /// The Completion event is fired after the new wireless address is retrieved from the hearing aid on the charger after this command is received.
        /// </summary>
        public void EnableDiscoveryAgeOut(bool enableAgeOut)
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // The flag is forwarded as given; when wireless commands are missing, no error
                    // is reported.
                    wp.EnableDiscoveryAgeOut(enableAgeOut);
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
        }
        
        /// <summary>
        /// Determines if the wireless feature is on that ages out discovery responses. 
        /// This retains the wireless protocol address from the previous hearing aid on the charger. 
        /// The Completion event is fired after the new wireless address is retrieved from the hearing aid on the charger after this command is received.
        /// </summary>
        public bool IsDiscoveryAgeOutEnabled()
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // False is also the answer when wireless commands are unavailable, so that
                    // case cannot be told apart from age-out being switched off.
                    return wp.IsDiscoveryAgeOutEnabled();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
            return false;
        }
        
        /// <summary>
        /// Determines if there are SHARC devices other than the one from the last discovery response (age out).
        /// </summary>
        public bool AreOtherSharcsDetected()
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // False is returned both when the wireless layer reports no other devices and
                    // when the programmer lacks wireless commands.
                    return wp.AreOtherSharcsDetected();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
            return false;
        }
        
        /// <summary>
        /// Start collecting the remote control addresses.
        /// </summary>
        public void StartRemoteControlAddressCollection()
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // Starts the collection that StopAndRetrieveRemoteControlAddresses ends; no
                    // flag in this file records whether a collection is running.
                    wp.StartRemoteControlAddressCollection();
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
        }
        
        /// <summary>
        /// Stop collecting the remote control addresses and retrieve the addresses from the collection.
        /// </summary>
        public uint StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress)
        {
            // Out parameters must be assigned on every path, so both results are preset; without
            // wireless commands the caller receives address 0 and false.
            IsWellKnownAddress = false;
            uint address = 0;

            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammer wp =firProg.GetWirelessCommands();
            if(wp != null)
            {
                try
                {
                    // The out argument is passed straight through, so the wireless layer sets
                    // IsWellKnownAddress directly.
                    address = wp.StopAndRetrieveRemoteControlAddresses(out IsWellKnownAddress);
                }
                catch(global::Zenrovio.Hia.Engineering.EngineeringException ex)
                {
                    ExceptionMapper.MapAndThrowEngineeringException(ex);
                }
            }
            
            return address;
        }

        /// <summary>
        /// Get the tx/rx communication statistics
        /// </summary>
        public void GetCommunicationStatistics(out ulong txBytes, out ulong rxBytes, bool resetCounts)
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            // There is no wireless lookup, null check or exception mapping here: the byte counters
            // come straight from the firmware programmer, and resetCounts is handed on to it.
            firProg.GetCommunicationStatistics(out txBytes, out rxBytes, resetCounts);
        }

        /// <summary>
        /// Whether wireless firmware logging is enabled
        /// </summary>
        public bool IsWirelessFirmwareLoggingEnabled
        {
           get
            {
                FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
                // Debug commands come from a separate interface. Unlike the wireless members, each
                // debug member here throws NullReferenceException with a message when the
                // programmer does not provide them.
                IWirelessProgrammerDebug wp = firProg.GetWirelessDebugCommands();
                if(wp == null)
                {
                    throw new System.NullReferenceException("This programming service doesn't support wireless firmware debugging.");
                }
	            // The value is read from the debug commands on each access; nothing is cached in
	            // this class.
	            return wp.IsLoggingEnabled;
            }
        }
        
        /// <summary>
        /// Gets the wireless firmware logging level.
        /// </summary>
        public ushort WirelessFirmwareLoggingLevel
        {
           get
            {
                FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
                IWirelessProgrammerDebug wp = firProg.GetWirelessDebugCommands();
                if(wp == null)
                {
                    throw new System.NullReferenceException("This programming service doesn't support wireless firmware debugging.");
                }
	            return wp.FirmwareLoggingLevel;
            }
        }

        /// <summary>
        /// Enables or disables logging on the wireless module.
        /// </summary>
        public void EnableWirelessDebugLogging(bool EnableLogging)
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammerDebug wp = firProg.GetWirelessDebugCommands();
            if(wp == null)
            {
                throw new System.NullReferenceException("This programming service doesn't support wireless firmware debugging.");
            }
            // This overload passes only the on/off flag; the overload below also supplies a
            // firmware logging level.
            wp.EnableLogging(EnableLogging);
        }

        /// <summary>
        /// Enables or disables logging on the wireless module and also sets the firmware
        /// logging level.
        /// </summary>
        public void EnableWirelessDebugLogging(bool EnableLogging, ushort FirmwareLoggingLevel)
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammerDebug wp = firProg.GetWirelessDebugCommands();
            if(wp == null)
            {
                throw new System.NullReferenceException("This programming service doesn't support wireless firmware debugging.");
            }
            // The enable flag and the level are forwarded together in a single call to the debug
            // commands.
            wp.EnableLogging(EnableLogging, FirmwareLoggingLevel);
        }

        /// <summary>
        /// Retrieves the wireless USB programmer's configuration data.
        /// </summary>
        public XmlDocument GetUSBWirelesssProgrammerConfiguration()
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammerDebug wp = firProg.GetWirelessDebugCommands();
            if(wp == null)
            {
                throw new System.NullReferenceException("This programming service doesn't support wireless firmware debugging.");
            }
            // The document is returned as the debug commands give it; neither this member nor the
            // other debug members map exceptions.
            return wp.GetUSBWirelesssProgrammerConfiguration();
        }

        /// <summary>
        /// Set firmware logging filters.
        /// </summary>
        /// <param name="protocolErrorControlMask">Only log the errors specified in the control mask to the log file</param>
        public void SetWirelessProtocolErrorControlMask(byte protocolErrorControlMask)
        {
            FirmwareProgrammer firProg = (FirmwareProgrammer)this._instrumentProgrammer;
            IWirelessProgrammerDebug wp = firProg.GetWirelessDebugCommands();
            if(wp == null)
            {
                throw new System.NullReferenceException("This programming service doesn't support wireless firmware debugging.");
            }
            // The byte mask is forwarded as given; this method does not interpret its bits.
            wp.SetProtocolErrorControlMask(protocolErrorControlMask);
        }

        /// <summary>
        /// Power cycles the aid by causing a Power Off and Power On event.
        /// </summary>
        /// <param name="side">The side of the aid to power cycle.</param>
        /// <exception cref="CommunicationsFailureException">If a communications error occurs.</exception>
        public void PowerCycleInstrument (Side side)
        {
            try
            {
                // The side-to-channel mapping sits inside the try, so an EngineeringException from
                // either the mapping or the power cycle is passed to the mapper.
                ulong channel = SideChannelMapper.MapSideToChannel(_engineeringProgrammingHandle, side);

                // Goes through _programmer rather than the wireless command object, so no
                // wireless-support check is involved.
                _programmer.PowerCycleInstrument(channel);
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                ExceptionMapper.MapAndThrowEngineeringException(x);
            }
        }

        /// <summary>
        /// Exposes the same _programmer instance that PowerCycleInstrument and
        /// UpdateProgrammerFirmwareDefinitionProgrammerReference use.
        /// </summary>
        public IProgrammer Programmer => _programmer;


        /// <summary>
        /// Hands this service's _programmer to the firmware protocol reached through the handle's
        /// engineering handle; the handle must be an InstrumentHandleWrapper, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void UpdateProgrammerFirmwareDefinitionProgrammerReference(IFirmwareDefinitionHandle firmwareDefinitionHandle)
        {
	        ((InstrumentHandleWrapper)firmwareDefinitionHandle).EngineeringHandle.FirmwareProtocol.SetProgrammer(_programmer);
        }

        /// <summary>
        /// Recomputes music adaptation gain for every memory and every band when the instrument's
        /// definition reports the MusicAdaptation feature; for any other instrument the call does
        /// nothing.
        /// </summary>
        public void UpdateMusicAdaptationSettings(IAudiologyInstrument audiologyInstrument)
        {
            if(audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicAdaptation))
            {
                foreach(IMemory memory in audiologyInstrument.GetAllMemories())
                {
                    // Fetched once per memory by its key and reused for each of that memory's
                    // bands.
                    HIAMusicAdaptationAdjustment adjustment = memory.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;

                    foreach(Band band in memory.Bands)
                    {
                        // The channel is picked from the memory's Channels through band.BandIndex,
                        // so the argument depends on that index rather than on the band's position
                        // in Bands.
                        adjustment.UpdateGainAdaptation(memory.Channels[band.BandIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Unwraps the audiology handle, asks the firmware programmer for the firmware command set
        /// bound to its engineering handle, and starts BLE pairing with the duration passed on
        /// unchanged.
        /// </summary>
        public void EnterBLEPairingMode(IAudiologyInstrumentHandle audiologyHandle, int duration)
        {
            try
            {
                HiaAudiologyInstrumentHandle dormerexHandle = (HiaAudiologyInstrumentHandle) audiologyHandle;
                Zenrovio.Hia.Engineering.FirmwareCommunications.IFirmwareCommands firCommands = ((FirmwareProgrammer)this._instrumentProgrammer).GetFirmwareCommands(dormerexHandle.EngineeringHandle);
                firCommands.EnterBLEPairingMode(duration);
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                // If the mapper returns instead of throwing, the original exception is rethrown,
                // so a failure reaches the caller as an exception either way.
                ExceptionMapper.MapAndThrowEngineeringException(x);
                throw x;
            }
        }

        public void StartReceiverID(IAudiologyInstrumentHandle audiologyHandle)
        {
            try
            {
                HiaAudiologyInstrumentHandle dormerexHandle = (HiaAudiologyInstrumentHandle) audiologyHandle;
                Zenrovio.Hia.Engineering.FirmwareCommunications.IFirmwareCommands firCommands = ((FirmwareProgrammer)this._instrumentProgrammer).GetFirmwareCommands(dormerexHandle.EngineeringHandle);
                // The firmware command invoked is StartResistiveID on the command set for this
                // handle's engineering handle.
                firCommands.StartResistiveID();
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                ExceptionMapper.MapAndThrowEngineeringException(x);
                throw x;
            }
        }

        public byte[] GetReceiverData(IAudiologyInstrumentHandle audiologyHandle, bool ignoreReadyCheck)
        {
            try
            {
                HiaAudiologyInstrumentHandle dormerexHandle = (HiaAudiologyInstrumentHandle) audiologyHandle;
                Zenrovio.Hia.Engineering.FirmwareCommunications.IFirmwareCommands firCommands = ((FirmwareProgrammer)this._instrumentProgrammer).GetFirmwareCommands(dormerexHandle.EngineeringHandle);
                // ignoreReadyCheck is passed straight to the firmware commands. The rethrow in the
                // catch means every path either returns data or throws, which a value-returning
                // method requires.
                return firCommands.GetReceiverData(ignoreReadyCheck);
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                ExceptionMapper.MapAndThrowEngineeringException(x);
                throw x;
            }
        }

        public int GetReceiverIDType(IAudiologyInstrumentHandle audiologyHandle)
        {
            try
            {
                HiaAudiologyInstrumentHandle dormerexHandle = (HiaAudiologyInstrumentHandle) audiologyHandle;
                Zenrovio.Hia.Engineering.FirmwareCommunications.IFirmwareCommands firCommands = ((FirmwareProgrammer)this._instrumentProgrammer).GetFirmwareCommands(dormerexHandle.EngineeringHandle);
                // The type comes back as a plain int from the firmware commands; no translation to
                // an audiology enum is done here.
                return firCommands.GetReceiverIDType();
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                ExceptionMapper.MapAndThrowEngineeringException(x);
                throw x;
            }
        }

        public bool IsRTDInputAndGainMeasurementSupported(IAudiologyInstrumentHandle iAudiologyInstrumentHandle)
        {
            HiaAudiologyInstrumentHandle dormerexHandle = (HiaAudiologyInstrumentHandle)iAudiologyInstrumentHandle;
            // Unlike IsRealTimeDataMeasurementSupported, no step here is null-checked, so a null
            // handle throws NullReferenceException rather than returning false.
            return ((FirmwareProgrammer)this._instrumentProgrammer).GetFirmwareMeasurements(dormerexHandle.EngineeringHandle).IsMeasurementSupported(FirmwareMeasurement.RTDInputAndGain);
        }

        public bool IsRealTimeDataMeasurementSupported(IAudiologyInstrumentHandle iAudiologyInstrumentHandle)
        {
            // Starts false, so a missing piece anywhere in the chain (handle, engineering handle,
            // programmer or measurements object) gives false instead of an exception.
            bool supportsMeasurement = false;

            if (iAudiologyInstrumentHandle != null)
            {
                // A non-null handle of another type still throws InvalidCastException here; only
                // nulls are turned into false.
                HiaAudiologyInstrumentHandle dormerexHandle = (HiaAudiologyInstrumentHandle)iAudiologyInstrumentHandle;

                if ((dormerexHandle != null)
                    && (dormerexHandle.EngineeringHandle != null)
                    && (_instrumentProgrammer != null))
                {
                    IFirmwareMeasurements firmwareMeasurement = ((FirmwareProgrammer)_instrumentProgrammer).GetFirmwareMeasurements(dormerexHandle.EngineeringHandle);

                    if (firmwareMeasurement != null)
                    {
                        supportsMeasurement = firmwareMeasurement.IsMeasurementSupported(Zenrovio.Hia.Engineering.FirmwareCommunications.FirmwareMeasurement.RealTimeData);
                    }
                }
            }

            return supportsMeasurement;
        }

        /// <summary>
        /// Keeps one RealTimeDataManager per measurements object in _realTimeDataManagers, creating
        /// it on first request so that repeated calls share the same manager; checking the key
        /// before Add avoids a duplicate-key exception.
        /// </summary>
        private RealTimeDataManager GetRealTimeDataManager(IFirmwareMeasurements iFirmwareMeasurements)
        {
            if (!_realTimeDataManagers.ContainsKey(iFirmwareMeasurements))
            {
                _realTimeDataManagers.Add(iFirmwareMeasurements, new RealTimeDataManager(iFirmwareMeasurements));
            }

            return _realTimeDataManagers[iFirmwareMeasurements] as RealTimeDataManager;
        }

        internal global::Zenrovio.Hia.Engineering.FirmwareCommunications.ToneSequenceType ConvertToneSequenceTypes(Zenrovio.Hia.Audiology.Communications.ToneSequence toneSequence)
        {
            // A plain numeric cast: the mapping depends on the two enums sharing underlying
            // values, and a value with no named member in the target type passes through as that
            // number.
            return (global::Zenrovio.Hia.Engineering.FirmwareCommunications.ToneSequenceType)toneSequence;
        }

        /// <summary>
        /// Starts measurement of realtime data
        /// </summary>
        public void StartRealtimeMeasurement(IAudiologyInstrumentHandle audiologyHandle, Side side)
        {
            // A null handle is only logged at Info level; execution continues into the try below.
            if (audiologyHandle == null)
            {
                m_log.Info("Invalid IAudiologyInstrumentHandle - Value is NULL!");
            }


            try
            {
                HiaAudiologyInstrumentHandle iInstr = (HiaAudiologyInstrumentHandle)audiologyHandle;
                global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle handle = iInstr.EngineeringHandle;

                // The real-time service is chosen from the instrument's platform and firmware IDs,
                // in the same way as in GetWirelessAidStatistics.
                IFirmwareProgrammingService fws = this.GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
                // true switches real-time data on; StopRealtimeMeasurement passes false to the
                // same call.
                fws.ToggleRealTimeData(handle, true);
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                ExceptionMapper.MapAndThrowEngineeringException(x);
            }

			// Reached once the toggle succeeded or the mapper returned. The four IsCurrent flags
			// for the side are then cleared, and any side other than Right is treated as Left; the
			// model-changed handlers below clear the same flags.
			if (side == Side.Right)
			{
                _rightVolumeControlGainIsCurrent = false;
	            _rightGainAtExpansionThresholdIsCurrent = false;
	            _rightEqualizationBandGainIsCurrent = false;
	            _rightReceiverSensitivityCorrectionsAreCurrent = false;
			}
			else
			{
                _leftVolumeControlGainIsCurrent = false;
	            _leftGainAtExpansionThresholdIsCurrent = false;
	            _leftEqualizationBandGainIsCurrent = false;
	            _leftReceiverSensitivityCorrectionsAreCurrent = false;
			}
        }

        /// <summary>
        /// Stops measurement of realtime data
        /// </summary>
        public void StopRealtimeMeasurement(IAudiologyInstrumentHandle audiologyHandle, Side side)
        {
            if (audiologyHandle == null)
            {
                m_log.Info("Invalid IAudiologyInstrumentHandle - Value is NULL!");
            }


            // Unlike the start method, this one also catches NullReferenceException from the
            // lookup, such as from a null handle, so stopping becomes a no-op in that case; the
            // per-side flags are left untouched.
            try
            {
                HiaAudiologyInstrumentHandle iInstr = (HiaAudiologyInstrumentHandle)audiologyHandle;
                global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle handle = iInstr.EngineeringHandle;

                IFirmwareProgrammingService fws = this.GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);
                fws.ToggleRealTimeData(handle, false);
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                ExceptionMapper.MapAndThrowEngineeringException(x);
            }
            catch (NullReferenceException)
            {
                //Ignore
            }
        }

        /// <summary>
        /// Returns the most up-to-date realtime data for the aid.
        /// </summary>
        public Zenrovio.Framework.IRealTimeData GetRealtimeData(IAudiologyInstrumentHandle audiologyHandle)
        {
            // The cast sits outside the try. A null handle passes the cast and then fails on
            // EngineeringHandle with a NullReferenceException, which the catch below does not
            // handle.
            HiaAudiologyInstrumentHandle iInstr = (HiaAudiologyInstrumentHandle)audiologyHandle;

            try
            {
                global::Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle handle = null;
                handle = iInstr.EngineeringHandle;

                IFirmwareProgrammingService fws = this.GetFirmwareProgrammingService(handle.FirmwareConfig.PlatformID, handle.FirmwareConfig.FirmwareID);

                // Each call asks the firmware programming service for fresh data; nothing is
                // cached here and no IsCurrent flag is consulted.
                Zenrovio.Framework.IRealTimeData realTimeData = fws.GetDigitalRealTimeData(handle);

   				return realTimeData;
            }
            catch (global::Zenrovio.Hia.Engineering.EngineeringException x)
            {
                ExceptionMapper.MapAndThrowEngineeringException(x);
                // The rethrow keeps this value-returning method from reaching its end without a
                // return if the mapper returns.
                throw x;
            }
        }

        /// <summary>
        /// Handler for a right-side model change: the four right-side flags are marked not current,
        /// the same set StartRealtimeMeasurement clears for Right.
        /// </summary>
        public void RealTimeData_rightModelChanged(object sender, ModelChangedEventArgs e)
        {
            _rightVolumeControlGainIsCurrent = false;
	        _rightGainAtExpansionThresholdIsCurrent = false;
	        _rightReceiverSensitivityCorrectionsAreCurrent = false;
	        _rightEqualizationBandGainIsCurrent = false;
        }

        /// <summary>
        /// Left-side counterpart of the handler above, clearing the same four flags for the left
        /// side.
        /// </summary>
        public void RealTimeData_leftModelChanged(object sender, ModelChangedEventArgs e)
        {
            _leftVolumeControlGainIsCurrent = false;
	        _leftGainAtExpansionThresholdIsCurrent = false;
	        _leftReceiverSensitivityCorrectionsAreCurrent = false;
	        _leftEqualizationBandGainIsCurrent = false;
        }

        /// <summary>
        /// Returns the index of the channel that contains a DSP band, building the lookup table on
        /// the first call. Once _bandToChannel exists, later calls ignore audiologyInstrument and
        /// read the table directly.
        /// </summary>
        private int GetChannelIndexForBand(IAudiologyInstrument audiologyInstrument, int dspBand)
        {
            if (_bandToChannel == null)
            {
                // initialize the table that maps each band to the channel containing it

                _bandToChannel = new int[dspBandFrequencies.GetLength(0)];

                // The first memory's first channel supplies the channel frequency ranges, so the
                // table reflects the layout of the instrument passed on the first call.
                HIAChannel maxAudiologyChannel = (HIAChannel)audiologyInstrument.Memories[0].Channels[0];
                HIAChannelFrequency[] maxChannels = maxAudiologyChannel.ChannelFrequencies;

                // map each hardware band to the internal channel index containing it...
                for (int dspBandIndex = 0; dspBandIndex < _bandToChannel.Length; dspBandIndex++)
                {
                    int maxChannelIndex = 0;
                    // The scan moves on while a channel lies wholly above or below the band's high
                    // frequency. With channels 0–500, 500–1000 and 1000–2000 and a band whose
                    // HighFrequency is 750, channel 0 is skipped because its HighFrequency 500 is
                    // below 750, and channel 1 contains 750, giving index 1. If no channel
                    // contains the value, the index runs past the array and throws
                    // IndexOutOfRangeException.
                    while (maxChannels[maxChannelIndex].LowFrequency > dspBandFrequencies[dspBandIndex].HighFrequency || 
                        maxChannels[maxChannelIndex].HighFrequency < dspBandFrequencies[dspBandIndex].HighFrequency) 
                    {
                        maxChannelIndex++;
                    }
                    // At a shared edge the lower index wins, because the scan stops at the first
                    // channel that contains the value; a band ending at 500 maps to channel 0 in
                    // the example above.
                    _bandToChannel[dspBandIndex] = maxChannelIndex;
                }
            }

            return _bandToChannel[dspBand];
        }

        /// <summary>
        /// Returns one band's receiver gain adjustment for a side. The whole per-band array is read
        /// from the instrument on the first request for that side and cached in a side-specific
        /// field.
        /// </summary>
        internal double GetReceiverCalibration(Side side, EngineeringInstrument engineeringInstrument, int dspBand)
        {
            double[] receiverCalibration;

            if (side == Side.Right)
            {
                receiverCalibration = _rightReceiverCalibration;
            }
            else
            {
                receiverCalibration = _leftReceiverCalibration;
            }

            if (receiverCalibration == null)
            {
                receiverCalibration = new double[dspBandFrequencies.GetLength(0)];

                for (int i = 0; i < receiverCalibration.Length; ++i)
                {
                    // The array is zero-based but the parameter index is one-based: element 0
                    // holds RECEIVER_GAIN_ADJUST index 1, element 1 holds index 2, and so on up to
                    // the number of DSP bands.
                    receiverCalibration[i] = engineeringInstrument.GetParamValue(MemoryTypeID.MEM_Domain_Output, ParamIdentifier.RECEIVER_GAIN_ADJUST, i + 1);
                }
                if (side == Side.Right)
                {
                    _rightReceiverCalibration = receiverCalibration;
                }
                else
                {
                    _leftReceiverCalibration = receiverCalibration;
                }
            }

            // Once cached, later calls for the same side read the stored array and ignore
            // engineeringInstrument.
            return receiverCalibration[dspBand];
        }

        internal double GetMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency(Side side, EngineeringInstrument engineeringInstrument)
        {
            double sensitivity;

            if (side == Side.Right)
            {
                sensitivity = _rightMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency;
            }
            else
            {
                sensitivity = _leftMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency;
            }

            // Zero marks a side as not yet computed; a real sum of exactly zero would be
            // recomputed on every call.
            if (sensitivity == 0)
            {
                SortedList<int, double> microphoneSensitivity = engineeringInstrument.Model.ModelData.GetValueSet(ModelDataComponent.MicrophoneSensitivity);
                SortedList<int, double> hybridGainCorrection = engineeringInstrument.Model.ModelData.GetValueSet(ModelDataComponent.HybridGainCorrection);

                // Both SortedList lookups use the key 1000 and throw KeyNotFoundException if
                // either value set lacks it. For example, a hybrid gain correction of 2.5 and a
                // microphone sensitivity of -30.0 give -27.5, which is then cached for the side.
                sensitivity = hybridGainCorrection[1000] + microphoneSensitivity[1000];

                if (side == Side.Right)
                {
                    _rightMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency = sensitivity;
                }
                else
                {
                    _leftMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency = sensitivity;
                }
            }
            
            return sensitivity;
        }
    }
}
