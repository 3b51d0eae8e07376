namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Result of checking the AFI state of an instrument
    /// </summary>
    public enum AFIStateCorrectionStatus
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change them.
        /// </summary>
        NoCorrectionsNeeded = 0,
        AFIReinitializationNeeded = 1,
        // Named by the communications layer (Zenrovio.Inspire.Framework.Communications).
        Err = 2
    }
}
