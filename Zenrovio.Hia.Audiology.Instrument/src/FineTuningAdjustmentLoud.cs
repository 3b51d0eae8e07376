namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Fine tuning of a channel's G-Loud gain.
    /// </summary>
    internal class FineTuningAdjustmentLoud : FineTuningAdjustmentBase
    {
        internal FineTuningAdjustmentLoud(IChannel parentChannel, IAdjustment adjustment)
            : base(parentChannel.ParentMemory, adjustment)
        {
        }
    }
}
