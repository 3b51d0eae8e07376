namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A music channel adjustment that is fitted indirectly through GainTarget.
    /// </summary>
    public interface IMusicChannelAdjustment : IChannelAdjustment, IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment
    {
        #region Properties
        /// <summary>
        /// Indirect fit to target setting for this channel adjustment.
        /// </summary>
        double GainTarget { get; set; }

        /// <summary>
        /// Average gain response of this channel
        /// </summary>
        /// <remarks>
        /// This is an arithmetic mean of the notched modeled response of all bands in this channel adjustment 40 dB SPL
        /// </remarks>
        double AverageGain { get; }

        /// <summary>
        /// The music gain limit based on the Gain Target for the channel
        /// </summary>
        double MusicGainLimitFromGainTarget { get; }
        #endregion Properties
    }
}
