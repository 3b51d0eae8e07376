namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Fine tuning of a channel's G-Soft gain in a music memory; it also reports the music gain
    /// target and the average gain of the wrapped music channel adjustment.
    /// </summary>
    internal class FineTuningMusicAdjustmentSoft : FineTuningAdjustmentSoft, IMusicFineTuningAdjustment
    {
        internal FineTuningMusicAdjustmentSoft(IChannel parentChannel, IAdjustment adjustment)
            : base(parentChannel, adjustment)
        {
        }

        public double GainTarget
        {
            get
            {
                var music = m_adjustment as IMusicChannelAdjustment;
                return music == null ? 0d : music.GainTarget;
            }
        }

        public double AverageGainResponse
        {
            get
            {
                var music = m_adjustment as IMusicChannelAdjustment;
                return music == null ? 0d : music.AverageGain;
            }
        }
    }
}
