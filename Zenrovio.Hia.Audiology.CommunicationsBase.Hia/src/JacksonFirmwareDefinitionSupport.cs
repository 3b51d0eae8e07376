/*
 * Adjusts the Honolulu-level firmware support. It overrides four content-type slots and clears
 * one, and after a separate read it reloads memory 5 and rebuilds its self-learning data when any
 * of four memory-related content types were read. In both overrides the base behaviour runs first,
 * and the changes here are applied on top of it.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
  public class JacksonFirmwareDefinitionSupport : HonoluluFirmwareDefinitionSupport
  {
    protected override MemoryTypeID[][] CreateContentTypeMapping()
    {
      MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
      mapping[67] = new MemoryTypeID[1]
      {
        MemoryTypeID.ParameterVirtualMemoryRange02Skew
      };
      // Slots 75 and 76 both map to the same skew memory type.
      mapping[75] = new MemoryTypeID[1]
      {
        MemoryTypeID.ParameterAutoStreamingMemoryBankSkew
      };
      mapping[76] = new MemoryTypeID[1]
      {
        MemoryTypeID.ParameterAutoStreamingMemoryBankSkew
      };
      mapping[77] = new MemoryTypeID[6]
      {
        MemoryTypeID.ConfigurationAutoAdaptiveDirectionality1,
        MemoryTypeID.ConfigurationAutoAdaptiveDirectionality2,
        MemoryTypeID.ConfigurationAutoAdaptiveDirectionality3,
        MemoryTypeID.ConfigurationAutoAdaptiveDirectionality4,
        MemoryTypeID.ConfigurationAutoAdaptiveDirectionality5,
        MemoryTypeID.ConfigurationAutoAdaptiveDirectionality6
      };
      // Set after the base call, so any memory types the base assigned to slot 29 are dropped for
      // this firmware.
      mapping[29] = null;
      return mapping;
    }

    protected override void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
    {
      try
      {
        if (instrument != null)
        {
          base.OnSyncAdjustmentsSeparateFromApplyReadTransaction(instrument, contentTypes);
          if (contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange02) || contentTypes.ContainsContent(InstrumentContentTypes.VirtualMemoryRange03) || contentTypes.ContainsContent(InstrumentContentTypes.AutoStreamingMemoryBank) || contentTypes.ContainsContent(InstrumentContentTypes.Memory6Parameters))
          {
            // The reload is skipped when the instrument has no memory at index 5. The cast
            // requires an HIAInstrument and throws InvalidCastException for any other
            // implementation.
            if (instrument.GetMemory(5) != null)
            {
              ((HIAInstrument)instrument).RefreshMemoryFromInstrument(5);
              // Runs after the refresh, so self-learning is built from the memory just read back.
              CreateSelfLearning(instrument, 5);
            }
          }
        }
      }
      catch (EngineeringException ex)
      {
        ExceptionMapper.MapAndThrowEngineeringException(ex);
      }
    }
  }
}
