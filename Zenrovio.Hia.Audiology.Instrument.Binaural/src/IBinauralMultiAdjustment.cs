namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Summary description for IBinauralMultiAdjustment.
    /// </summary>
    public interface IBinauralMultiAdjustment : IUpDownAdjustment, IToolTipAdjustment
    {
        /// <summary>
        /// Applies the next setting in sequence to each instrument in the multi-adjustments collection.
        /// </summary>
        /// <param name="incrementCount"></param>
        /// <returns>Boolean indicating if one or more instruments in the collection was successfully incremented.</returns>
        bool Increment(int incrementCount);

        /// <summary>
        /// Applies the next setting in sequence to each instrument in the multi-adjustments collection.
        /// </summary>
        /// <param name="decrementCount"></param>
        /// <returns>Boolean indicating if one or more instruments in the collection was successfully decremented.</returns>
        bool Decrement(int decrementCount);

        /// <summary>
        /// Gets the name of this adjustment.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Access to the multi-adjustments associated with this multi-adjustment
        /// </summary>
        MultiAdjustments MultiAdjustments { get; }
    }
}
