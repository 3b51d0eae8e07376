/*
 * Adapts the Geneva programming service to Innsbruck instruments on Tatra2 firmware by overriding
 * three brand hooks and one gain correction. GetBrandContentTypes turns the brand capability flags
 * into a set of readable content types, starting from BrandingContentType. ReadBrandingParameters
 * reads the matching memory blocks into the engineering model, so the FFU, REM and
 * MaxOCLThresholds flags drive both methods in step. Every block read goes through the shared
 * InstrumentProgrammer with the parent service's ChecksumOnRead setting. ComputeExpansionGain
 * subtracts threshold, volume control and static volume offsets from the real-time per-channel
 * gain.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Translation;
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Communications.Services;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
	/// <summary>
	/// InnsbruckProgrammingService specialization of <see cref="GenevaProgrammingService"/>
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class InnsbruckProgrammingService : GenevaProgrammingService
	{
        /// <summary>
        /// Constructs a new <see cref="InnsbruckProgrammingService"/>.
        /// </summary>
        /// <param name="ProgrammingService">The parent <see cref="HIAProgrammingService"/> thats instantiating this.</param>
        /// <param name="instrumentProgrammer">The <see cref="InstrumentProgrammer"/> for this programming service.</param>
        public InnsbruckProgrammingService(HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer)
            : base(ProgrammingService, instrumentProgrammer)
		{

		}

		/// <summary>
		/// Returns /// <see cref="InstrumentContentTypes"/> that can be read from this instrument.
		/// </summary>
		/// <param name="caps">The instrument 'branding' block.</param>
		/// <returns>A set of <see cref="InstrumentContentTypes"/> that can be read from this instrument.</returns>
		protected override InstrumentContentTypes GetBrandContentTypes(TatraProgrammingService.BrandCapabilities caps)
		{
            // Starts from the virtual BrandingContentType, which this class returns as
            // InnsbruckTatra2Branding, and ORs in one flag per capability. For example, FFU and
            // REM set with MaxOCLThresholds clear yields InnsbruckTatra2Branding |
            // FirmwareFieldUpdate | RealEarMeasurementData.
            InstrumentContentTypes contentTypes = BrandingContentType;

            if (caps.FFU)
            {
                contentTypes |= InstrumentContentTypes.FirmwareFieldUpdate;
            }

            if (caps.MaxOCLThresholds)
            {
                // Each capability flag tested here has a matching conditional block read in
                // ReadBrandingParameters, so a new capability needs handling in both methods.
                contentTypes |= InstrumentContentTypes.OCLMaxThresholdParameters;
            }

            if (caps.REM)
            {
                contentTypes |= InstrumentContentTypes.RealEarMeasurementData;
            }

            return contentTypes;
		}

        /// <summary>
        /// Returns <see cref="InstrumentContentTypes.InnsbruckTatra2Branding"/>  
        /// </summary>
		protected override InstrumentContentTypes BrandingContentType
		{
			// Used as the starting value of the set built in GetBrandContentTypes.
			get { return InstrumentContentTypes.InnsbruckTatra2Branding; }
		}

        /// <summary>
        /// Reads the branding block and other fields that are set for this brand on read into the engineering object model.
        /// </summary>
        /// <param name="hiaInstrumentHandle">The cached instrument handle</param>
        /// <param name="capabilities">The /// <see cref="TatraProgrammingService.BrandCapabilities"/> for this instrument.</param>
        /// <param name="engineeringInstrument">The engineering object model that the read data should be populated into.</param>
        protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, TatraProgrammingService.BrandCapabilities capabilities, EngineeringInstrument engineeringInstrument)
        {
            // Blocks are read one at a time into engineeringInstrument.FirmwareData in this order,
            // each with the parent service's ChecksumOnRead setting. These eight blocks are read
            // for every instrument, whatever its capabilities.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.InstrumentHandlingBlock_A, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.SerialNumberIDBlock_A_FE, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BatteryIDBlock_A, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.TatraIDBlock_A, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.TatraFirmwareRevisionIDBlock, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ManufacturingTestResultsBlock_A_EF, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.SelfLearningSetupBlock_A, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ZeroSGSelfLearningStatusBlockA, _ProgrammingService.ChecksumOnRead);

            // Capability-dependent blocks: FFU adds the boot policy block, REM the invalid flag
            // block and MaxOCLThresholds the threshold block, matching the content types added in
            // GetBrandContentTypes.
            if(capabilities.FFU)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BootPolicyConfiguration, _ProgrammingService.ChecksumOnRead);
            }

            if(capabilities.REM)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.InvalidFlagBlockA, _ProgrammingService.ChecksumOnRead);
            }

            if(capabilities.MaxOCLThresholds)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MaxOCLThresholds, _ProgrammingService.ChecksumOnRead);
            }

            // Hardware detection, voice configuration and indicator table blocks are read
            // unconditionally after the capability-dependent blocks.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.HwDetectionParamsA, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.VoiceOanF2Configuration, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.HwIndicatorTable, _ProgrammingService.ChecksumOnRead);

            // For a wired product running wireless firmware, the wireless discovery block is not
            // filled. Instead, the HwIndicatorTable parameters are reset to defaults, and this
            // reset runs after the HwIndicatorTable read above.
            if(!capabilities.WirelessFirmwareButWiredProduct)
            {
            _ProgrammingService.FillWirelessDiscoveryMdaBlock(engineeringInstrument);
            }
            else
            {
                engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.HwIndicatorTable);
            }
        }

        /// <summary>
        /// Corrects the Geneva specific expansion gain
        /// </summary>
        /// <param name="side">Side</param>
        /// <param name="audiologyInstrument">The /// <see cref="IAudiologyInstrument"/>.</param>
        /// <param name="uncorrectedRTD">/// <see cref="IRealTimeData">Current RTD prior to correction</see>.</param>
        /// <param name="currentMemoryIndex">Current Memory index</param>
        /// <param name="correctedDspExpansionGain">Corrected Expansion Gain</param>
        protected override void ComputeExpansionGain(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, ref double[] correctedDspExpansionGain)
        {
            // Both casts throw InvalidCastException unless audiologyInstrument is an
            // HIAInstrument.
            EngineeringInstrument engInstr = (EngineeringInstrument)((HIAInstrument)audiologyInstrument);
            // The length of the output array sets the channel count, so
            // uncorrectedRTD.GainPerChannel needs at least that many entries.
            for (int channelIndex = 0; channelIndex < correctedDspExpansionGain.Length; channelIndex++)
            {
                // Per channel, the corrected gain is the RTD gain minus the gain at the expansion
                // threshold, minus the volume control gain, minus the static volume control
                // parameter; for example, 20 - 8 - 3 - 2 = 7. The static volume control value is
                // read from the WLMemory1_A_8F block for that channel whatever currentMemoryIndex
                // is, while the first two subtracted terms use currentMemoryIndex.
                correctedDspExpansionGain[channelIndex] = uncorrectedRTD.GainPerChannel[channelIndex]
                     - _ProgrammingService.GetGainAtExpansionThreshold(side, audiologyInstrument, engInstr, channelIndex, currentMemoryIndex)
                     - _ProgrammingService.GetVolumeControlGain(side, audiologyInstrument, currentMemoryIndex)
                     - ((HIAInstrument)audiologyInstrument).GetParamValue(MemoryTypeID.WLMemory1_A_8F, ParamIdentifier.StaticVolumeControl_353, channelIndex);
            }
        }

	}
}
