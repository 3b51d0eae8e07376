namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// The handle of one connected instrument, as a programming service hands it out and takes it
    /// back; callers reach the instrument only through the service that made the handle.
    /// </summary>
    public interface IAudiologyInstrumentHandle
    {
    }
}
