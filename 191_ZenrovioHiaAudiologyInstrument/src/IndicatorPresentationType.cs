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
        PhraseVoice = 4,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        Beep = 5,
        DigitalCodedTone = 6,
        Fixed = 7,
        OnOff = 8,
        Tone = 9,
        VoiceGlide = 10,
        // Members of another version of the program that the Tesla100 instrument base (031) names; no file gives their numbers.
        Audible = 11,
        SPEAKER = 12,
        SilenceOrUndefined = 13,
        // Members of another version of the program that the NightHawk family (172) names; no file gives their numbers.
        Acoustic = 14,
        AcousticAndTelecoil = 15
    }
}
