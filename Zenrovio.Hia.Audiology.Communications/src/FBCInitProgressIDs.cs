namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Steps of the feedback canceller initialization
    /// </summary>
    public enum FBCInitProgressIDs
    {
        /// <summary>
        /// Members are listed in the order the initialization steps run.
        /// </summary>
        InitializingAid = 0,
        PerformingFBCInitialization = 1,
        ReadingFBCInitResults = 2,
        GeneratingFBCInitFilter = 3,
        SavingFBCInitFilter = 4,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Restart = 5,
        Starting = 6,
        Testing = 7,
        Tuning = 8
    }
}
