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
    }
}
