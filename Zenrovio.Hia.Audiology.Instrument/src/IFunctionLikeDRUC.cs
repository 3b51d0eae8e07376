namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IFunctionLikeDRUC
    {
        /// <summary>
        /// This method guarantees proper housekeeping when beginning to function like
        /// a drum.  Calling this will ensure that both the DRTVC status and the
        /// DRTVC/DRUC enables are properly set to the appropriate states
        /// </summary>
        /// <param name="newPosition">The new position to apply</param>
        void StartFunctioningLikeDRUC(int newPosition);
        /// <summary>
        /// Ends functioning like a DRUC and applies newPosition; use it as the pair of the start
        /// call.
        /// </summary>
        void StopFunctioningLikeDRUC(int newPosition);
    }
}
