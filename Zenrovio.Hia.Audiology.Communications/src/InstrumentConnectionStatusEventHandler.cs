/*
 * A sender-plus-event-args handler signature for instrument connection status notifications.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void InstrumentConnectionStatusEventHandler(object sender, InstrumentConnectionStatusEventArgs e);
}
