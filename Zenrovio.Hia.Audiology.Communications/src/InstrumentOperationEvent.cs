/*
 * Lifecycle states reported for an instrument operation, starting at zero with Started.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public enum InstrumentOperationEvent
    {
        Started = 0,
        Completed,
        Error
    }
}
