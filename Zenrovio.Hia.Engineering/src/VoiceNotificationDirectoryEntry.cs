namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Class used for processing Voice Notification data.
    /// </summary>
    public class VoiceNotificationDirectoryEntry
    {
        /// <summary>
        /// gets the SpeechSetIndex
        /// </summary>
        public ushort SpeechSetIndex { get; set; } = 0xffff;

        /// <summary>
        /// Sets the EEPROM Address
        /// </summary>
        public uint SpeechSetEEPROMAddress { get; set; } = 0;

        /// <summary>
        ///  Sets the Syllabus length.
        /// </summary>
        public ushort SpeechSetSyllabusLength { get; set; } = 0;

        /// <summary>
        /// Sets the CueCorrFactor
        /// </summary>
        public double CueCorrFactor { get; set; } = 0;

        /// <summary>
        /// Sets the SpeechSetSyllabusID
        /// </summary>
        public ushort SpeechSetSyllabusID { get; set; } = 0;

        /// <summary>
        /// Sets the Master ID
        /// </summary>
        public ushort VoicePhraseMasterID { get; set; } = 0;

        /// <summary>
        /// Default ctor.
        /// </summary>
        private VoiceNotificationDirectoryEntry() { }
        /// <summary>
        /// sets up an empty Directory Entry for containing
        /// voice notification data.
        /// </summary>
        /// <param name="speechSetEEPROMAddress">The starting address of the voice phrase data in the instrument EEPROM.</param>
        /// <param name="speechSetSyllabusLength">The length in words of the voice phrase data.</param>
        /// <param name="cueCorrFactor">The correction factor to adjust the gain of the voice notification.</param>
        /// <param name="speechSetSyllabusID">The ID of of the voice phrases stored in this byte array.</param>
        /// <param name="speechSetIndex">The location of the Directory entry in the cDIREC row that is being written to the EEPROM.</param>
        /// <param name="voicePhraseMasterId">The Voice Phrase Master ID, for queries back to the VoicePhraseHandler.</param>
        public VoiceNotificationDirectoryEntry(uint speechSetEEPROMAddress, ushort speechSetSyllabusLength, 
            double cueCorrFactor, ushort speechSetSyllabusID, ushort speechSetIndex, ushort voicePhraseMasterId)
        {
            // Every field is assigned, so the 0xffff default index only survives on the private
            // parameterless path.
            SpeechSetEEPROMAddress = speechSetEEPROMAddress;
            // Length is counted in words, not bytes.
            SpeechSetSyllabusLength = speechSetSyllabusLength;
            // Gain correction for the voice notification, kept as a double here.
            CueCorrFactor = cueCorrFactor;
            SpeechSetSyllabusID = speechSetSyllabusID;
            // The index is where this entry sits in the directory row written to the EEPROM.
            SpeechSetIndex = speechSetIndex;
            VoicePhraseMasterID = voicePhraseMasterId;
        }
    }
}
