namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Positions of the DynamicAdvantage adjustment (HIADynamicAdvantageForDAIAdvancedAdjustment),
    /// whose taper is 0, 1 labelled Off, On.
    /// </summary>
    public static class HIADynamicAdvantageForDAIAdvanced
    {
        public enum Value
        {
            Disabled = 0,
            Enabled = 1
        }
    }
}
