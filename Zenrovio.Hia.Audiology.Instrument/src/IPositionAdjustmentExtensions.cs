namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of on/off position adjustments.
    /// </summary>
    public static class IPositionAdjustmentExtensions
    {
        /// <summary>
        /// The position of an enabled (active) on/off adjustment; 0 is off.
        /// </summary>
        public const int ACTIVE = 1;
    }
}
