/*
 * A positional adjustment that also reports whether volume control, memory change and ear-level
 * control are enabled.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IUserControlEnabledAdjustment : IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment
    {
        bool IsVolumeControlEnabled { get; }

        bool IsMemoryEnabled { get; }

        bool IsEarLevelControl { get; }
    }
}
