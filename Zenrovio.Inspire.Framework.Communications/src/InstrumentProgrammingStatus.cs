namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// An enumeration that represents the aggregation status for programming.
    /// </summary>
    public enum InstrumentProgrammingStatus
    {
        /// <summary>
        /// All programming has completed.
        /// </summary>
        AllProgrammingCompleted,

        /// <summary>
        /// Programming has been started.
        /// </summary>
        ProgrammingInProgress,
    }
}
