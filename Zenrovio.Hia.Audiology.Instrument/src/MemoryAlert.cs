namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Alerts passed to IMemory.MemoryHasAlert.
    /// </summary>
    public enum MemoryAlert
    {
        MemoryIntent = 0,
        Ineffective = 1,
        // Members that the HIA instrument base (041) names.
        TelephoneMemory = 2,
        // Members that the Tesla100 instrument base (031) names.
        UvcvDoesNotWork = 3
    }
}
