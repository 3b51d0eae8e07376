namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Feedback canceller operations
    /// </summary>
    public enum FBCOperation
    {
        /// <summary>
        /// Numbering starts at 1, so a default 0 matches no operation.
        /// </summary>
        Initiate = 1,
        Finalize = 2,
        Cancel = 3,
    }
}
