namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// RealTimeDataBand for firmware that cannot run 8k Hz values. 
    ///
    /// If the 8k Hz value cannot be set by either the 7k Hz or 8k Hz RealTimeDataBands and the value is set between
    /// 4.5k Hz and 6k Hz in Inspire's grid, this class will interpolate 6.0k Hz to take the 8k Hz value so that fitting
    /// instructions can write 8k Hz values to firmware as is typical of Inspire fittings.
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.RealTimeDataBand" />
    public class EightkHzFirmwareRealTimeDataBand : RealTimeDataBand
    {
        /// <summary>
        /// For this firmware the threshold is 5750 Hz. That lies inside the 4.5k to 6k Hz range
        /// described above and below the 6.0k Hz point. How the threshold is applied is decided in
        /// RealTimeDataBand.
        /// </summary>
        protected override double MinimumIgnoredFrequencyWithLoweringEnabled { get { return 5750.0; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="EightkHzFirmwareRealTimeDataBand"/> class.
        /// </summary>
        /// <param name="bandIndex">Index of the band.</param>
        /// <param name="minimumFrequency">The minimum frequency.</param>
        /// <param name="maximumFrequency">The maximum frequency.</param>
        public EightkHzFirmwareRealTimeDataBand(int bandIndex, double minimumFrequency, double maximumFrequency)
            : base(bandIndex, minimumFrequency, maximumFrequency)
        {
        }

    }
}
