namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Alerts passed to IMemory.MemoryHasAlert.
    /// </summary>
    public enum MemoryAlert
    {
        MemoryIntent = 0,
        Ineffective = 1
    }
}
