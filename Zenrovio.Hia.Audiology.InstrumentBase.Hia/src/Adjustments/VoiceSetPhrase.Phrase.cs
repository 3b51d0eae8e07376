namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// One phrase of an instrument voice set, as read from the engineering voice set table: its
    /// index in the set, the quoted text shown for it, the phrase identifiers and the environment
    /// it is the default phrase for (null when it is no default).
    /// </summary>
    public struct VoiceSetPhrase
    {
        public int Index { get; set; }

        public string Text { get; set; }

        public int VoicePhraseID { get; set; }

        public int VoicePhraseMaster { get; set; }

        public int VoicePhraseType { get; set; }

        public int? DefaultEnvironmentID { get; set; }
    }
}
