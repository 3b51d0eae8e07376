/*
 * Specializes FlorenceProgrammingService for instruments whose branding content type is
 * GenevaTatra2Branding. Its content type and branding read overrides do not call the base. The
 * parent's additions, BeamFormFBCInitData and its extra memory read, are therefore replaced rather
 * than extended. Both overrides choose optional items from the same BrandCapabilities flags, FFU,
 * REM and MaxOCLThresholds, so the content types declared and the blocks read from the instrument
 * stay in step. Expansion gain for real-time data is rebuilt channel by channel from the
 * uncorrected gain minus three values taken from the instrument and the programming service.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GenevaProgrammingService : FlorenceProgrammingService
    {
        #region Constructor
        /// <summary>
        /// Only passes both arguments up the chain to FlorenceProgrammingService; no extra state.
        /// </summary>
        public GenevaProgrammingService(HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer)
            : base(ProgrammingService, instrumentProgrammer)
        {
        }
        #endregion


        #region Protected Methods
        /// ------------------------------------------------------------------------
        ///  Name: GetBrandContentTypes
        ///  
        ///  <summary>
        ///   Returns the contentTypes for a particular hearing aid
        ///  </summary>
        ///  
        /// ------------------------------------------------------------------------
        protected override InstrumentContentTypes GetBrandContentTypes(BrandCapabilities caps)
        {
            // Starts from the BrandingContentType property below, not from the base result, and
            // each capability flag ORs in one more type. For example, caps with FFU and REM set
            // but MaxOCLThresholds clear give GenevaTatra2Branding | FirmwareFieldUpdate |
            // RealEarMeasurementData.
            InstrumentContentTypes contentTypes = BrandingContentType;

            if (caps.FFU)
            {
                contentTypes |= InstrumentContentTypes.FirmwareFieldUpdate;
            }

            if (caps.MaxOCLThresholds)
            {
                contentTypes |= InstrumentContentTypes.OCLMaxThresholdParameters;
            }

            if (caps.REM)
            {
                contentTypes |= InstrumentContentTypes.RealEarMeasurementData;
            }

            return contentTypes;
        }
        /// ------------------------------------------------------------------------
        ///  Name: BrandingContentType
        ///  
        ///  <summary>
        ///   Returns the contentTypes for a particular hearing aid
        ///  </summary>
        ///  
        /// ------------------------------------------------------------------------
        protected override InstrumentContentTypes BrandingContentType
        {
            get
            {
                // A fixed value that ignores capabilities. GetBrandContentTypes above uses it as
                // its starting flags.
                return InstrumentContentTypes.GenevaTatra2Branding;
            }
        }

        /// ------------------------------------------------------------------------
        ///  Name: ReadBrandingParameters
        ///  
        ///  <summary>
        ///   Reads the branding parameters (from instrument) needed to derive correct options
        ///  </summary>
        ///  
        /// ------------------------------------------------------------------------
        protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, BrandCapabilities capabilities,
            EngineeringInstrument engineeringInstrument)
        {
            // start - branding Options
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.Mda, _ProgrammingService.ChecksumOnRead);    // branding
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.FBCOptions, _ProgrammingService.ChecksumOnRead);       // FBC

            // Geneva  specific
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.FFUData,
                                        _ProgrammingService.ChecksumOnRead);


            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.PayloadAudioBackup, _ProgrammingService.ChecksumOnRead);   // payload audio backup
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.PayloadAudioDefault, _ProgrammingService.ChecksumOnRead);    // payload audio default
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.SL_SpeechTilt, _ProgrammingService.ChecksumOnRead);

            // The reads above run for every instrument, in the order written, all into
            // FirmwareData with the shared ChecksumOnRead setting; the base method is not called.
            // The three gated reads here use the same flags as GetBrandContentTypes. For example,
            // the FFU block is read only when FirmwareFieldUpdate is also declared.
            if (capabilities.FFU)
            {
                ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                            MemoryTypeID.DynamicEnumFFU, _ProgrammingService.ChecksumOnRead);   // ffu
            }
            // The real ear measurement block is read only when REM is set, the same flag that adds
            // RealEarMeasurementData.
            if (capabilities.REM)
            {
                ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                            MemoryTypeID.RealEarMeasurement, _ProgrammingService.ChecksumOnRead);  // REM
            }
            // OCL max threshold parameters are read only under MaxOCLThresholds, matching the
            // OCLMaxThresholdParameters content type.
            if (capabilities.MaxOCLThresholds)
            {
                ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                            MemoryTypeID.OCLMaxThresholdParameters, _ProgrammingService.ChecksumOnRead); // DM 14572 for ACCT support
            }

            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.DynamicEnumInstrumentOverwriteProtection,
                                        _ProgrammingService.ChecksumOnRead);
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.PSAPOutputConfiguration, _ProgrammingService.ChecksumOnRead); // for customer name
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData,
                                        MemoryTypeID.PsapSettings, _ProgrammingService.ChecksumOnRead); // for FBC

            // Runs after every read above, so the shared programming service works on this
            // engineering instrument once its firmware data has been filled by them.
            _ProgrammingService.FillWirelessDiscoveryMdaBlock(engineeringInstrument);
        }
        /// ------------------------------------------------------------------------
        /// <summary>Compute Expansion Gain for real time data.</summary>
        /// ------------------------------------------------------------------------
        protected override void ComputeExpansionGain(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, ref double[] correctedDspExpansionGain)
        {
            // The one instrument object is used both as an audiology instrument and, through
            // HIAInstrument, as an EngineeringInstrument. The cast throws InvalidCastException if
            // it is not an HIAInstrument.
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;
            // The channel count comes from the output array, so uncorrectedRTD.GainPerChannel must
            // have at least that many entries. Elements are overwritten in place; the ref array
            // itself is never reassigned.
            for (int channelIndex = 0; channelIndex < correctedDspExpansionGain.Length; channelIndex++)
            {
                // For each channel: measured gain, minus gain at the expansion threshold for this
                // channel and memory, minus volume control gain for the memory, minus the
                // channel's AFCGainLimit parameter. For example, 30 - 8 - 4 - 2 gives 16 for that
                // channel.
                correctedDspExpansionGain[channelIndex] = uncorrectedRTD.GainPerChannel[channelIndex] - _ProgrammingService.GetGainAtExpansionThreshold(side, audiologyInstrument, engineeringInstrument, channelIndex, currentMemoryIndex) - _ProgrammingService.GetVolumeControlGain(side, audiologyInstrument, currentMemoryIndex) - ((HIAInstrument)audiologyInstrument).GetParamValue(MemoryTypeID.AFCGainLimit, ParamIdentifier.AFCGainLimit, channelIndex);
            }
        }
        #endregion        
    }
}
