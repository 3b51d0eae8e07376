namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// How a conflict between the typed audiogram and the one read from the instrument is settled.
    /// </summary>
    public enum AudiogramConflictResolution
    {
        Cancel,
        UseTypedAudiogram,
        UseInstrumentAudiogram,
        UseOriginalValues,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        UseSwappedAudiogram = 4
    }
}
