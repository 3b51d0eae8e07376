namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// How an indicator is presented to the user.
    /// </summary>
    public enum IndicatorPresentationType
    {
        PureTone = 0,
        WarbleTone = 1,
        Voice = 2,
        VoiceNumbers = 3,
        PhraseVoice = 4
    }
}
