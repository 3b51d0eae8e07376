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
        // Members that the HIA instrument base (041) names.
        Beep = 5,
        DigitalCodedTone = 6,
        Fixed = 7,
        OnOff = 8,
        Tone = 9,
        VoiceGlide = 10,
        // Members that the Tesla100 instrument base (031) names.
        Audible = 11,
        SPEAKER = 12,
        SilenceOrUndefined = 13,
        // Members that the NightHawk family (172) names.
        Acoustic = 14,
        AcousticAndTelecoil = 15,
        // Named by the fitting views (123).
        Auto = 16,
        Both = 17,
        Click = 18,
        Directional_R = 19,
        HubAssist = 20,
        Signal_R = 21,
        SpeechAndVoice = 22,
        VoiceBeepRepeat = 23,
        // Names that 063 uses.
        Broaden_Down = 24,
        Broaden_Up = 25,
        Kind3 = 26,
        Normal = 27,
    }
}
