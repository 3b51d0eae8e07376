namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of two-step user control switches such as IncludeCustomMemoryInRotation, whose
    /// taper is 0, 1 labelled Off, On.
    /// </summary>
    public enum UserControlPosition
    {
        Enabled = 1,
    }
}
