namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the PhoneCallContextualUIEnabled switch, whose taper is 0, 1 labelled Off, On.
    /// </summary>
    public enum OnOffUspkgControlPosition
    {
        On = 1,
    }
}
