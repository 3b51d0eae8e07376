namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Handles a change of the memory environment of a memory.
    /// </summary>
    public delegate void MemoryEnvironmentChangeEventHandler(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment);
}
