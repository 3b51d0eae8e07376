namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Expresses a contract for adjustments that can recalculate their min/max positions by applying constraints.  RecalcFlags informs the implementation on exactly how to re-evaluate the constraints.
    /// </summary>
    public interface IMinMaxRecalculable
    {
        #region Methods
        /// <summary>
        /// Re-evaluates the positional constraints on the adjustment provided and its linked adjustments, if any, as indicated by the flag.
        /// </summary>
        /// <param name="recalcFlags">Informs the method on how to affect the constraint re-evaluation.</param>
        void RecalculateMinMax(RecalcFlags recalcFlags = RecalcFlags.Self);
        #endregion
    }
}
