namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Fine tuning of a channel's G-Loud gain on a dual compression ratio instrument, which has no
    /// separate compression ratio adjustment: the soft and loud gains are tuned on their own.
    /// </summary>
    internal class FineTuningAdjustmentDualCompRatioLoud : FineTuningAdjustmentLoud
    {
        internal FineTuningAdjustmentDualCompRatioLoud(IChannel parentChannel, IAdjustment adjustment)
            : base(parentChannel, adjustment)
        {
        }
    }
}
