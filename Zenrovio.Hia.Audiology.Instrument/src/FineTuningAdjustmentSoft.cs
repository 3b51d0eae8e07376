namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Fine tuning of a channel's G-Soft gain.
    /// </summary>
    internal class FineTuningAdjustmentSoft : FineTuningAdjustmentBase
    {
        internal FineTuningAdjustmentSoft(IChannel parentChannel, IAdjustment adjustment)
            : base(parentChannel.ParentMemory, adjustment)
        {
        }
    }
}
