namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the GMRActiveE2E adjustment, whose taper is 0, 1: Off, and Acoustic (the
    /// active state).
    /// </summary>
    public enum ActivePosition
    {
        Off = 0,
        Acoustic = 1,
    }
}
