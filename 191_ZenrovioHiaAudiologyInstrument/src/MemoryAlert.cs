namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Alerts passed to IMemory.MemoryHasAlert.
    /// </summary>
    public enum MemoryAlert
    {
        MemoryIntent = 0,
        Ineffective = 1,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        TelephoneMemory = 2,
        // Members of another version of the program that the Tesla100 instrument base (031) names; no file gives their numbers.
        UvcvDoesNotWork = 3
    }
}
