namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This interface should be implemented on Adjustments to enable SwapFit (between left and right hearing aids) for the implementing class.
    /// </summary>
    public interface ISwapFitAction
    {
        #region Methods

        /// <summary>
        /// This Interface defines the method required for the side swapping operation required for various features in HI.
        /// The method returns true if successful. If this method is successful it will be called on the IAdjustment of the opposite side.
        /// 
        /// This allows the adjacent adjustment to set itself into the required state.
        /// </summary>
        /// <param name="sourceAdjustment">The object from which we want to retrieve position information</param>
        /// <returns>True if the <paramref name="sourceAdjustment" /> position was able to be set.  False otherwise.</returns>
        bool TrySwapFitPosition(IAdjustment sourceAdjustment);

        /// <summary>
        /// Pushes the position of one side into the destination adjustment.
        /// </summary>
        /// <param name="destinationAdjustment">The object in which the position is to be 'pushed' into.</param>
        /// <returns>True if the position was able to be set.  False otherwise.</returns>
        bool PushPositionInto(IAdjustment destinationAdjustment);

        #endregion
    }
}
