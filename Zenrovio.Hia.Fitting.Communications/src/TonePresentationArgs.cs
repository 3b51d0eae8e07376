/*
 * Defines the callback signature for events that pass TonePresentationEventArgs along with the
 * raising object as sender.
 */
namespace Zenrovio.Hia.Fitting.Communications
{
    public delegate void TonePresentationEventHandler(object sender, TonePresentationEventArgs e);
}
