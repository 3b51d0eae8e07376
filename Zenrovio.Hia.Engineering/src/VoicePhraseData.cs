using System;

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Class used for the voice phrase XML parsing.
    /// </summary>
    public class VoicePhraseData
    {
        public string Data;
        public int VoicePhraseID;
        public int SizeInBytes;
        /// <summary>
        /// Null when the phrase has no default environment.
        /// </summary>
        public int? DefaultEnvironmentID;
        public int Index;
        public int PhraseType;
        public int VoicePhraseMasterID;

        /// <summary>
        /// Shallow copy; Data is a string and the rest are values, so a clone shares no mutable
        /// state.
        /// </summary>
        public VoicePhraseData Clone()
        {
            return (VoicePhraseData) MemberwiseClone();
        }
    }
}
