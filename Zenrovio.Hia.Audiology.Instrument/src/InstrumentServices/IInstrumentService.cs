namespace Zenrovio.Hia.Audiology.Instrument.InstrumentServices
{
    /// <summary>
    /// Marker for a service that an instrument offers to its users through GetInstrumentService.
    /// </summary>
    public interface IInstrumentService
    {
    }
}
