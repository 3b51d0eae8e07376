/*
 * Adds content-type slots 120 through 122, each holding a single memory type, to the table
 * inherited from the Sydney-level support.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
  internal class HopperTulumFirmwareDefinitionSupport : HopperSydneyFirmwareDefinitionSupport
  {
    protected override MemoryTypeID[][] CreateContentTypeMapping()
    {
      // Writing into the base array keeps slots 0 to 119 as the ancestor classes set them.
      MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
      mapping[120] = new MemoryTypeID[1]
      {
        MemoryTypeID.ConversationEnhancement
      };
      mapping[121] = new MemoryTypeID[1]
      {
        MemoryTypeID.TransientReductionLevel
      };
      mapping[122] = new MemoryTypeID[1]
      {
        MemoryTypeID.HighFrequencyReductionLimitAndSlope
      };

      return mapping;
    }

    protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
    {
      get
      {
        // Passes the inherited indicator blocks through unchanged, so this firmware uses exactly
        // the Sydney set.
        foreach (MemoryTypeID memoryBlock in base.IndicatorMemoryBlocks)
        {
          yield return memoryBlock;
        }
      }
    }
  }
}
