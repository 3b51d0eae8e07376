namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Values of the VoiceLanguage adjustment that the Tesla adjustments compare with; the
    /// enum's name is also the adjustment's name. Off is the "None"
    /// entry that HIAVoiceLanguageAdjustment always puts at value 0.
    /// </summary>
    public enum VoiceLanguage
    {
        Off = 0
    }
}
