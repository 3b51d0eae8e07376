namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// A real time data band that is specific to roxo firmware
    /// </summary>
    public class TenkHzFirmwareRealTimeDataBand : RealTimeDataBand
    {
        public TenkHzFirmwareRealTimeDataBand(int bandIndex, double minimumFrequency, double maximumFrequency) : base(bandIndex, minimumFrequency, maximumFrequency)
        {
        }

        /// <summary>
        /// With lowering enabled, frequencies from 7187.5 Hz upward are ignored; this equals the
        /// low edge of real-time band 19.
        /// </summary>
        protected override double MinimumIgnoredFrequencyWithLoweringEnabled
        {
            get { return 7187.5; }
        }
    }
}
