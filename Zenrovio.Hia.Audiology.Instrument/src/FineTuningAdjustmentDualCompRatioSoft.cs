namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Fine tuning of a channel's G-Soft gain on a dual compression ratio instrument, which has no
    /// separate compression ratio adjustment: the soft and loud gains are tuned on their own.
    /// </summary>
    internal class FineTuningAdjustmentDualCompRatioSoft : FineTuningAdjustmentSoft
    {
        internal FineTuningAdjustmentDualCompRatioSoft(IChannel parentChannel, IAdjustment adjustment)
            : base(parentChannel, adjustment)
        {
        }
    }
}
