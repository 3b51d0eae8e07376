/*
 * Builds on the Rome-level support with content-type slots 112 through 119, one extra indicator
 * block, and a post-read step that reloads self-diagnostic data. The mapping and indicator
 * overrides each start from the inherited result and extend it, so every entry added by the base
 * chain stays in place. OnSyncAdjustmentsSeparateFromApplyReadTransaction lets the base class sync
 * first and only then refreshes self-diagnostics.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
  internal class HopperSydneyFirmwareDefinitionSupport : HopperRomeFirmwareDefinitionSupport
  {
    protected override MemoryTypeID[][] CreateContentTypeMapping()
    {
      MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
      mapping[112] = new MemoryTypeID[9]
      {
        MemoryTypeID.IndicatorStandard,
        MemoryTypeID.IndicatorStreamPhone,
        MemoryTypeID.IndicatorHfAccessory1,
        MemoryTypeID.IndicatorBluetooth,
        MemoryTypeID.IndicatorStreamPhoneCall,
        MemoryTypeID.IndicatorHfAccessory2,
        MemoryTypeID.IndicatorHfAccessory3,
        MemoryTypeID.IndicatorMisc,
        MemoryTypeID.IndicatorStackInfo
      };
      mapping[113] = new MemoryTypeID[1]
      {
        MemoryTypeID.ProcessingOverlayAudiograms
      };
      mapping[114] = new MemoryTypeID[1]
      {
        MemoryTypeID.ParameterNoiseReductionStandard
      };
      mapping[115] = new MemoryTypeID[1]
      {
        MemoryTypeID.CoreAudiologicParametersStandard
      };
      mapping[116] = new MemoryTypeID[1]
      {
        MemoryTypeID.ParameterEmptyMemoryPreset
      };
      mapping[117] = new MemoryTypeID[1]
      {
        MemoryTypeID.SideToneOptions
      };
      mapping[118] = new MemoryTypeID[1]
      {
        MemoryTypeID.Location
      };
      mapping[119] = new MemoryTypeID[2]
      {
        MemoryTypeID.IndicatorBinauralContourReOptimizationStandard,
        MemoryTypeID.IndicatorBinauralContourReOptimizationStreamPhoneProgram
      };

      return mapping;
    }

    protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
    {
      get
      {
        foreach (MemoryTypeID memoryBlock in base.IndicatorMemoryBlocks)
        {
          yield return memoryBlock;
        }
        // Yielded after the full Rome sequence, which itself ends with GlobalConfigurationHA.
        yield return MemoryTypeID.IndicatorBinauralContourReOptimizationStandard;
      }
    }

    protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
    {
      try
      {
        // A null instrument skips both the base sync and the refresh without raising an error.
        if (instrument != null)
        {
          base.OnSyncAdjustmentsSeparateFromApplyReadTransaction(instrument, contentTypes);
          // The refresh runs only when the read covered SelfDiagnosis2Data and the instrument's
          // definition supports SelfDiagnostics2; if either is missing, diagnostics are left
          // untouched.
          if (contentTypes.ContainsContent(InstrumentContentTypes.SelfDiagnosis2Data) && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics2))
          {
            // Both flags are set before RefreshSelfDiagnosticData is called, so the refresh sees
            // the aid-data setting on and the session setting off.
            instrument.SelfDiagnostics.UseSessionFlag = false;
            instrument.SelfDiagnostics.UseAidDataFlag = true;
            instrument.SelfDiagnostics.RefreshSelfDiagnosticData();
          }
        }
      }
      catch (EngineeringException ex)
      {
        // Only EngineeringException is caught, including any thrown by the base sync. It is passed
        // to ExceptionMapper, and other exception types propagate unchanged.
        ExceptionMapper.MapAndThrowEngineeringException(ex);
      }
    }
  }
}
