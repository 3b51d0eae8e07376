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
        // Named by the framework MVC (130).
        UseSwappedAudiogram = 4
    }
}
