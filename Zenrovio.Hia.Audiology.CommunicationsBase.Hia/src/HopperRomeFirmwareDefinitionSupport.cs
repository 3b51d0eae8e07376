/*
 * Extends the Quebec-level firmware support by filling content-type slots 103 through 111 with
 * their memory type lists and by reshaping the set of indicator memory blocks.
 * CreateContentTypeMapping takes the table built by the base class and writes new slots into it,
 * so later subclasses see these entries and can add to or replace them. IndicatorMemoryBlocks
 * filters the inherited sequence through ShouldRemoveIndicatorBlocks and then adds one global
 * configuration block.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
  internal class HopperRomeFirmwareDefinitionSupport : HopperQuebecFirmwareDefinitionSupport
  {
    protected override MemoryTypeID[][] CreateContentTypeMapping()
    {
      // The base table is changed in place and must have at least 112 slots, or the writes below
      // throw IndexOutOfRangeException.
      MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
      mapping[103] = new MemoryTypeID[1]
      {
        MemoryTypeID.AudioInputSkew
      };
      mapping[104] = new MemoryTypeID[1]
      {
        MemoryTypeID.RemService
      };
      mapping[105] = new MemoryTypeID[1]
      {
        MemoryTypeID.AudioOutputSkew
      };
      mapping[106] = new MemoryTypeID[1]
      {
        MemoryTypeID.AudioOutputSkewRun
      };
      // Slot 107 still lists the Program1 indicator types even though IndicatorMemoryBlocks drops
      // them, because the two lists are kept separately.
      mapping[107] = new MemoryTypeID[17]
      {
        MemoryTypeID.IndicatorActivationFilterProgram1,
        MemoryTypeID.IndicatorActivationFilterProgram2,
        MemoryTypeID.IndicatorActivationFilterProgram3,
        MemoryTypeID.IndicatorActivationFilterProgram4,
        MemoryTypeID.IndicatorActivationProgram1,
        MemoryTypeID.IndicatorActivationProgram2,
        MemoryTypeID.IndicatorActivationProgram3,
        MemoryTypeID.IndicatorActivationProgram4,
        MemoryTypeID.IndicatorAudioFilterProgram1,
        MemoryTypeID.IndicatorAudioFilterProgram2,
        MemoryTypeID.IndicatorAudioFilterProgram3,
        MemoryTypeID.IndicatorAudioFilterProgram4,
        MemoryTypeID.IndicatorAudioProgram1,
        MemoryTypeID.IndicatorAudioProgram2,
        MemoryTypeID.IndicatorAudioProgram3,
        MemoryTypeID.IndicatorAudioProgram4,
        MemoryTypeID.IndicatorAbilityLevelMemory
      };
      mapping[108] = new MemoryTypeID[2]
      {
        MemoryTypeID.CompressionLimiterSkew,
        MemoryTypeID.CompressionLimiterSkewRun
      };
      mapping[109] = new MemoryTypeID[1]
      {
        MemoryTypeID.ReceiverClamp
      };
      mapping[110] = new MemoryTypeID[2]
      {
        MemoryTypeID.ReceiverClampConfigurationNoise,
        MemoryTypeID.ReceiverClampConfigurationParameters
      };
      mapping[111] = new MemoryTypeID[1]
      {
        MemoryTypeID.ReceiverClampConfigurationMics
      };

      return mapping;
    }

    protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
    {
      get
      {
        // Lazy iterator: the base sequence is enumerated and filtered again every time a caller
        // iterates this property.
        foreach (MemoryTypeID memoryTypeID in base.IndicatorMemoryBlocks)
        {
          if (!ShouldRemoveIndicatorBlocks(memoryTypeID))
          {
            yield return memoryTypeID;
          }
        }

        // Appended after the filtered base blocks, so it is always the last item of this class's
        // sequence.
        yield return MemoryTypeID.GlobalConfigurationHA;
      }
    }

    /// <summary>
    /// True for the Program1 variant of each of the four indicator families and for the
    /// ability-level block, so programs 2 to 4 pass through.
    /// </summary>
    private bool ShouldRemoveIndicatorBlocks(MemoryTypeID memoryBlock)
    {
      return memoryBlock == MemoryTypeID.IndicatorAudioProgram1 || memoryBlock == MemoryTypeID.IndicatorActivationProgram1 || memoryBlock == MemoryTypeID.IndicatorActivationFilterProgram1 || memoryBlock == MemoryTypeID.IndicatorAudioFilterProgram1 || memoryBlock == MemoryTypeID.IndicatorAbilityLevelMemory;
    }
  }
}
