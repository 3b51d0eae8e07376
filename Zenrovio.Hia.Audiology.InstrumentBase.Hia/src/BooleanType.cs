namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Positions of a two-position (off/on) adjustment.
    /// </summary>
    public enum BooleanType
    {
        False = 0,
        True = 1
    }
}
