namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.BestFit
{
    /// <summary>
    /// Positions of the MusicAdaptation adjustment that the best fit sets. The default level
    /// is the first taper position (Off), the position the HIA base resets it to.
    /// </summary>
    public enum MusicAdaptationState
    {
        Default = 0,
    }
}
