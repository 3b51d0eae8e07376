/*
 * Adds one content-type slot, 123, which groups eight indicator memory types, on top of the
 * Tulum-level table. Indicator blocks and sync behaviour are inherited unchanged.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
  internal class HopperXanaduFirmwareDefinitionSupport : HopperTulumFirmwareDefinitionSupport
  {
    protected override MemoryTypeID[][] CreateContentTypeMapping()
    {
      MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
      // Slot 123 must fit in the inherited array, which therefore needs at least 124 entries.
      mapping[123] = new MemoryTypeID[8]
      {
        MemoryTypeID.IndicatorStackInfoFitting,
        MemoryTypeID.IndicatorStackInfoProduct,
        MemoryTypeID.IndicatorFeedbackMatrixFitting,
        MemoryTypeID.IndicatorFittingActions,
        MemoryTypeID.IndicatorProductActions,
        MemoryTypeID.IndicatorBinauralContourGenerated,
        MemoryTypeID.IndicatorFlags,
        MemoryTypeID.IndicatorDecoderRatioTable
      };
      return mapping;
    }
  }
}
