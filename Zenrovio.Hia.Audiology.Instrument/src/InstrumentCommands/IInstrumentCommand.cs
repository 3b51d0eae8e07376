namespace Zenrovio.Hia.Audiology.Instrument.InstrumentCommands
{
    /// <summary>
    /// Marker for a command object that a memory builds and runs for one of its operations.
    /// </summary>
    public interface IInstrumentCommand
    {
    }
}
