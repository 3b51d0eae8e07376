namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Groups indicators. Ungrouped is 0.
    /// </summary>
    public enum IndicatorGroupType
    {
        Ungrouped = 0,
        Volume = 1,
        Tinnitus = 2,
        Balance = 3,
        Memory = 4,
        Accessory = 5,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Default = 6,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        Status = 7
    }
}
