/*
 * Defines the callback signature for events that pass SingleTonePresentationEventArgs along with
 * the raising object as sender.
 */
namespace Zenrovio.Hia.Fitting.Communications
{
    public delegate void SingleTonePresentationEventHandler(object sender, SingleTonePresentationEventArgs e);
}
