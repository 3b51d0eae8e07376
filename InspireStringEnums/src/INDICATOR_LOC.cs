namespace InspireStringEnums
{
    /// <summary>
    /// Voice set (indicator language) keys. The values are compared with the VoiceLanguage
    /// taper, whose steps are voice set ids from the voice database. The keys are numbered from 1
    /// in the order the caller lists them (the six sets that have a replacement, then the six replacements), so none
    /// equals 0, the taper value of the "None" voice entry.
    /// </summary>
    public enum INDICATOR_LOC
    {
        NONE = 1,
        LOMOK1,
        INKOLOM1,
        INKOLOM2,
        LOMOIN1,
        LOMOIN2,
        TLMC1,
        LOMOKS1,
        INKOLOM1S,
        INKOLOM2S,
        LOMOIN1S,
        LOMOIN2S,
    }
}
