namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of an Off/On switch adjustment: position 0 is Off, position 1 is On.
    /// </summary>
    public enum OnOff
    {
        Off = 0,
        On = 1
    }
}
