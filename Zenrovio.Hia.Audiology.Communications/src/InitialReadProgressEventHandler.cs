/*
 * A sender-plus-event-args handler signature for initial read progress notifications.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void InitialReadProgressEventHandler(object source, InitialReadProgressEventArgs e);
}
