namespace Zenrovio.Hia.Audiology.Instrument.InstrumentCommands
{
    /// <summary>
    /// Command to execute all CalcProcessors that support settings intent preservation
    /// </summary>
    public interface ICalculateMemoryIntentCommand : IInstrumentCommand
    {
        /// <summary>
        /// The parameter is an IMemory even though it is named as an index.
        /// </summary>
        bool Execute(IMemory memoryIndex);
    }
}
