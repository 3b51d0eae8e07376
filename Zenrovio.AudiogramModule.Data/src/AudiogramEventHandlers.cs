/*
 * Delegate types for the audiogram change events; each receives the sender and an event-args type
 * specific to the change.
 */
namespace Zenrovio.AudiogramModule.Data
{
    public delegate void PureToneAudiogramChangedEventHandler(object sender, PureToneAudiogramChangedEventArgs e);

    public delegate void PureToneAverageChangedEventHandler(object sender, PureToneAverageEventArgs e);

    public delegate void SpeechAudiogramChangedEventHandler(object sender, SpeechAudiogramChangedEventArgs e);

    public delegate void TonePointChangedEventHandler(object sender, TonePointChangedEventArgs e);
}
