namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Values of an indicator's as-tone firmware parameter: 0 plays the speech cue, 1 the tone
    /// (the HIA frequency adjustments read 0 as voice mode).
    /// </summary>
    public enum SpeechOrToneTypes
    {
        Speech = 0,
        Tone = 1
    }
}
