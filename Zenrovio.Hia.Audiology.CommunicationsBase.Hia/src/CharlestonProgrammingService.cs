using System.Reflection;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// @ingroup audiometry_global
    /// Service class to support Communications services specific to Charleston hardware.  Note that there is
    /// a Service class for each hardware platform.
    /// @ingroup dotnet_communications
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CharlestonProgrammingService : TatraProgrammingService
    {
        public CharlestonProgrammingService(HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer)
            : base(ProgrammingService, instrumentProgrammer)
        {
        }

        /// <summary>
        /// Registers the memory blocks treated as data logs for this hardware; the base class owns
        /// the list and decides when this runs.
        /// </summary>
        protected override void PopulateDataLogDataBlocks()
        {
            _dataLogDataBlocks.Add(MemoryTypeID.FittingDataLog);
            _dataLogDataBlocks.Add(MemoryTypeID.TrainingLog);
            _dataLogDataBlocks.Add(MemoryTypeID.AdaptEventLogPF);
            _dataLogDataBlocks.Add(MemoryTypeID.AdaptationEventLog);
            _dataLogDataBlocks.Add(MemoryTypeID.FittingUsageLogPF);
        }

        /// <summary>
        /// Get data needed to create real time display
        /// </summary>
        /// <returns></returns>
        public override IRealTimeData GetDigitalRealTimeData(InstrumentHandle engineeringHandle)
        {
            // The cast assumes the injected programmer is a FirmwareProgrammer; any other type
            // throws InvalidCastException here.
            double[] rawData = ((FirmwareProgrammer)_instrumentProgrammer).GetFirmwareMeasurements(engineeringHandle).GetDigitalRealTimeData();
            // Raw measurement values are wrapped as version 2 real-time data, the same shape used
            // for Tatra hardware.
            IRealTimeData data = new TatraRealTimeData_v2(rawData);
            return data;
        }

        /// <summary>
        /// This function returns true if the AID supports the FirmwareDefinitionFeature, otherwise it returns false
        /// For Charleston we can delegate this to the TatraProgrammingService function as the suppported features are identical.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="supportedFeature"></param>
        /// <returns></returns>
        public override bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            // Stays false for any feature that a case below does not set, including
            // ClearIndicatorFunc on platforms outside the list.
            var result = false;
            IFirmwareConfiguration firmwareConfiguration = _ProgrammingService.GetFirmwareConfiguration(audiologyHandle);
            // The cast assumes the configuration returned for this handle is an
            // HiaFirmwareConfiguration; any other type throws InvalidCastException.
            var firmwareData = ((HiaFirmwareConfiguration)firmwareConfiguration).FirmwareConfig;
            switch (supportedFeature)
            {
                // These fixed answers override the Tatra result for the same features, whatever
                // the firmware version.
                case FirmwareDefinitionSupportedFeatures.DisplayOutputLimit:         // HWCS-4782
                    result = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.SetGlobalPreferencePreset: // HWCS-2037
                    result = true;
                    break;

                case FirmwareDefinitionSupportedFeatures.GetHearingAidStatusLevels: // HWCS-4578
                    result = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.ForceConfigurationLoad: // HWCS-6589
                    result = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.GetGlobalPreferences: // HWCS-3789
                    result = false;
                    break;

                case FirmwareDefinitionSupportedFeatures.ClearIndicatorFunc:
                    // Platform 5 qualifies only when its fitting breaking version is 13 or above;
                    // platforms 6, 8, 9, 10 and 11 qualify at any version.
                    if ((firmwareData.PlatformID == 5 && firmwareData.FittingBreakingVersion > 12) ||
                        (firmwareData.PlatformID == 6 ||    // HWCS-2192
                        firmwareData.PlatformID == 8 ||     // HWCS-2192
                        firmwareData.PlatformID == 9 ||     // HWCS-5895
                        firmwareData.PlatformID == 10 ||    // HWCS-5895
                        firmwareData.PlatformID == 11))     // HWCS-5895
                    {
                        result = true;
                    }
                    break;

                default:
                    // Every feature not listed above takes its answer from the Tatra service.
                    result = base.AidSupportsFWDefinitionFeature(audiologyHandle, supportedFeature);
                    break;
            }
            return result;
        }
    }
}
