namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Alerts passed to IMemory.MemoryHasAlert.
    /// </summary>
    public enum MemoryAlert
    {
        MemoryIntent = 0,
        Ineffective = 1,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        TelephoneMemory = 2,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        UvcvDoesNotWork = 3
    }
}
