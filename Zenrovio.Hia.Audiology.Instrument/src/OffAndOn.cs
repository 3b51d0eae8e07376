namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the FrequencyTranslationEnabled switch, whose taper is 0, 1 labelled Off, On.
    /// </summary>
    public enum OffAndOn
    {
        Off = 0,
    }
}
