/*
 * Combines the adjustment, position, up-down and min/max contracts, and adds the memory that owns
 * the adjustment.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IMemoryAdjustment : IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment
    {
        IMemory ParentMemory { get; }
    }
}
