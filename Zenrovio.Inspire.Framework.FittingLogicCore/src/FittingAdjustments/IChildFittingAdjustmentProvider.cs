namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Builds a child adjustment picked by choice name for one side. The flag tells the implementer
    /// whether the opposite side can take the same adjustment.
    /// </summary>
    public interface IChildFittingAdjustmentProvider
    {
        /// <summary>
        /// Creates the child adjustment.
        /// </summary>
        /// <param name="choiceName">Name of the choice.</param>
        /// <param name="currentSide">The current side.</param>
        /// <returns>The child adjustment according to its choice name. <see it's implementers for supported choice names</returns>
        IAdjustment CreateChildAdjustment(string choiceName, Side currentSide, bool otherSideSupportsAdjustment);
    }
}
