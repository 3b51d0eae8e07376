/*
 * Extends the inherited firmware definition support by reworking three hooks. The content map from
 * the base gets eight slots replaced with Spro memory blocks, and the indicator block list gains
 * one block after the inherited ones. The sync step after an apply-read transaction can also
 * refresh self-diagnosis data. Subclasses call each hook's base first, so their changes layer on
 * top of these.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System.Collections.Generic;
    using Audiology.Communications;
    using Audiology.Definition;
    using Audiology.Instrument;
    using Engineering;
    using Engineering.Firmware.Memory;

    internal class FaradaySydneyFirmwareDefinitionSupport : FaradayRomeFirmwareDefinitionSupport
    {
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // The array is indexed by the int value of an InstrumentContentIdentifiers member, and
            // any slot not reassigned below keeps whatever the base put there.
            MemoryTypeID[][] contentMapping = base.CreateContentTypeMapping();

            contentMapping[(int)InstrumentContentIdentifiers.FeatureControl] = new[] { MemoryTypeID.Spro_FeatureRuntime, MemoryTypeID.Spro_ProcessingFeatureRuntime, MemoryTypeID.Spro_MainControllerRuntime, MemoryTypeID.Spro_InterFeatureRuntime, MemoryTypeID.Spro_PowerManagerRuntime, MemoryTypeID.Spro_ThermalManagerRuntime, MemoryTypeID.Spro_TinnitusRuntime, MemoryTypeID.Spro_VadRuntime, MemoryTypeID.Spro_BeamformerRuntime };
            contentMapping[(int)InstrumentContentIdentifiers.RfModuleControl]  = new[] { MemoryTypeID.Spro_DiscoveryModeMda };
            contentMapping[(int)InstrumentContentIdentifiers.Statistics]       = new[] { MemoryTypeID.Spro_StatisticsRuntime };
            contentMapping[(int)InstrumentContentIdentifiers.CIC]              = new[] { MemoryTypeID.Spro_CoiRuntime };
            contentMapping[(int)InstrumentContentIdentifiers.WirelessSignal]   = new[] { MemoryTypeID.Spro_WirelessSignalRuntime };
            contentMapping[(int)InstrumentContentIdentifiers.WirelessLink]     = new[] { MemoryTypeID.Spro_WirelessLinkRuntime };
            contentMapping[(int)InstrumentContentIdentifiers.Assistant]        = new[] { MemoryTypeID.Spro_AIBao };
            contentMapping[(int)InstrumentContentIdentifiers.LogData]          = new[] { MemoryTypeID.Spro_LogDataRuntime, MemoryTypeID.Spro_CrossDevicePassTrough };

            return contentMapping;
        }

        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            get
            {
                // This is a lazy iterator: the inherited blocks come first in their base order,
                // and the AcouSense LED block is yielded last.
                foreach (MemoryTypeID memoryType in base.IndicatorMemoryBlocks)
                {
                    yield return memoryType;
                }

                yield return MemoryTypeID.Spro_AcouSenseLedIndicator;
            }
        }

        protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
        {
            try
            {
                // With a null instrument nothing runs, not even the base sync.
                if (instrument != null)
                {
                    base.OnSyncAdjustmentsSeparateFromApplyReadTransaction(instrument, contentTypes);

                    // The refresh happens only when self-diagnosis 2 data was requested and the
                    // definition supports the new event scheduler SDL feature; otherwise only the
                    // base sync takes place.
                    if (contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosis2Data) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.EventSchedulerNewSdl))
                    {
                        // For regular sessions only, set the UseSession flag to false which indicates to use the new datalog buffer to grab the self diagnostics
                        instrument.SelfDiagnostics.UseSessionFlag = false;
                        instrument.SelfDiagnostics.UseAidDataFlag = true;

                        // This runs after both flags are set so that the refresh uses them.
                        instrument.SelfDiagnostics.RefreshSelfDiagnosticData();
                    }
                }
            }
            catch (EngineeringException ex)
            {
                // Engineering failures from the base sync or from the refresh go to the mapper
                // rather than escaping unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }
    }
}
