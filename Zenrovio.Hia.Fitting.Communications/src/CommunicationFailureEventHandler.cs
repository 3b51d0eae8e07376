/*
 * Defines the callback signature for events that pass CommunicationFailureEventArgs along with the
 * raising object as sender.
 */
namespace Zenrovio.Hia.Fitting.Communications
{
    public delegate void CommunicationFailureEventHandler(object sender, CommunicationFailureEventArgs e);
}
