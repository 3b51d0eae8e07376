/*
 * Three speech levels, soft to loud, plus a custom position.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum ThresholdSpectrumPosition
    {
        SpeechSoft,
        SpeechAverage,
        SpeechLoud,
        Custom
    }
}
