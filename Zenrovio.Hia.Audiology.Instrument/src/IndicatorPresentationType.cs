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
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Beep = 5,
        DigitalCodedTone = 6,
        Fixed = 7,
        OnOff = 8,
        Tone = 9,
        VoiceGlide = 10,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        Audible = 11,
        SPEAKER = 12,
        SilenceOrUndefined = 13,
        // Members that the NightHawk family (Zenrovio.Hia.Audiology.Instrument.NightHawk) names.
        Acoustic = 14,
        AcousticAndTelecoil = 15,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Auto = 16,
        Both = 17,
        Click = 18,
        Directional_R = 19,
        HubAssist = 20,
        Signal_R = 21,
        SpeechAndVoice = 22,
        VoiceBeepRepeat = 23,
        // Names that Zenrovio.Inspire.Main uses.
        Broaden_Down = 24,
        Broaden_Up = 25,
        Kind3 = 26,
        Normal = 27,
    }
}
