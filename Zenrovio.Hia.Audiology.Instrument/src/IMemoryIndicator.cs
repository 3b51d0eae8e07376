namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A memory-level indicator that can be stepped up and down and shows a tooltip.
    /// </summary>
    public interface IMemoryIndicator : IIndicator, IUpDownAdjustment, IToolTipAdjustment
    {
        #region Properties

        /// <summary>
        /// The type of this indicator.
        /// </summary>
        MemoryIndicatorType MemoryIndicatorType { get; }

        #endregion Properties
    }
}
