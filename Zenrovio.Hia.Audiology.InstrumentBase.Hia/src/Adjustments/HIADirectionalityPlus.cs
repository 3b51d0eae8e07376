namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Positions of the DirectionalityPlus adjustment (HIADirectionalityPlusAdjustment), whose
    /// taper is 0, 1 labelled Off, On.
    /// </summary>
    public static class HIADirectionalityPlus
    {
        public enum Value
        {
            Off = 0,
            On = 1
        }
    }
}
