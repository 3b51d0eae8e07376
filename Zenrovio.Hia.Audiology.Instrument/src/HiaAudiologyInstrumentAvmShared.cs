namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Translation keys of the audiology instrument's shared strings; the member name is the key
    /// looked up.
    /// </summary>
    public static class HiaAudiologyInstrumentAvmShared
    {
        public enum StringKey
        {
            AudioStreamingModeToolTip2,
            MaximumOutputAdjustmentChanged,
            MaximumOutputAdjustmentToolTip
        }
    }
}
