/*
 * Builds voice notification wave images and their directory entries from voice phrase rows loaded
 * from the engineering data store. One process-wide instance is kept, and the phrase list is a
 * static Lazy keyed by the static voice set ID and phrase type list. GetInstance replaces the Lazy
 * when that key changes, and the rows load on first access to its Value. The multi-phrase methods
 * pick phrases by environment, master ID or phrase ID, give each an Index in list order, and lay
 * them out in one ushort buffer. Memory phrases (types 2 and 3) each take a fixed 6250-value
 * block; other phrases take their own size. The single-phrase methods return one 6250-byte block.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Engineering.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    public class VoicePhraseDataHandler
    {
        /// <summary>
        /// Created on the first GetInstance call and returned by every later call; the voice set
        /// state it uses is static.
        /// </summary>
        private static VoicePhraseDataHandler _instance;
        /// <summary>
        /// 0x186a = 6250, the block each memory phrase occupies. Four such blocks are 25000 =
        /// 0x61a8, the reserve subtracted in PhraseDataCanBeWrittenToTheAid.
        /// </summary>
        private const ushort MaxBlockSizeOfMemoryPhrase = 0x186a;
        /// <summary>
        /// The multi-phrase builders that take environments or master IDs pad memory phrases up to
        /// this many slots.
        /// </summary>
        private const ushort MemoryIndicatorsCount = 4;
        /// <summary>
        /// This and the next field form the cache key. GetVoicePhraseDataTable reads both when the
        /// Lazy is first evaluated, so they must be set by GetInstance before any Value access.
        /// </summary>
        private static int? _voiceSetID;
        private static List<PresentationBeepToneAdjustment> _supportedVoicePhraseTypes;

        private VoicePhraseDataHandler()
        {
            // On the first GetInstance this replaces the Lazy GetInstance just created; neither
            // has been evaluated, so both load with the same key.
            VoicePhrasesDataList = new Lazy<List<VoicePhraseData>>(new Func<List<VoicePhraseData>>(GetVoicePhraseDataTable));
        }

        /// <summary>
        /// Reads data as hex, two characters per element, writing from offset upward. For example
        /// "0A1F" at offset 5 sets [5]=0x0A and [6]=0x1F, so each ushort holds one byte's value. An
        /// empty string writes nothing. Odd length makes Substring throw on the last character, and
        /// running past the array throws IndexOutOfRangeException.
        /// </summary>
        public void CopyWaveData(ushort[] FATDataArray, uint offset, string data)
        {
            string s;
            int charsPerValue = 2;
            int charIndex = 0;
            while (charIndex < data.Length)
            {
                s = data.Substring(charIndex, charsPerValue);
                FATDataArray[(int) offset] = ushort.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                offset++;
                charIndex += charsPerValue;
            }
        }

        /// <summary>
        /// Same hex parsing as the ushort overload, one byte per two characters.
        /// </summary>
        public void CopyWaveData(byte[] FATDataArray, uint offset, string data)
        {
            string s;
            int charsPerValue = 2;
            int charIndex = 0;
            while (charIndex < data.Length)
            {
                s = data.Substring(charIndex, charsPerValue);
                FATDataArray[(int) offset] = byte.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                offset++;
                charIndex += charsPerValue;
            }
        }

        /// <summary>
        /// Both outputs stay null unless PhraseDataCanBeWrittenToTheAid accepts the list. Otherwise
        /// the buffer has maxVoiceNotWaveDataSizeInBytes elements and the phrases are laid out in
        /// list order.
        /// </summary>
        private void CreateVoiceNotificationWaveDataAndDirectoryEntries(uint voiceNotWaveDataBaseAddress, uint maxVoiceNotWaveDataSizeInBytes, out Collection<VoiceNotificationDirectoryEntry> voiceNotificationDirectory, out ushort[] voiceNotificationData, List<VoicePhraseData> voicePhraseData)
        {
            voiceNotificationData = null;
            voiceNotificationDirectory = null;
            if (PhraseDataCanBeWrittenToTheAid(maxVoiceNotWaveDataSizeInBytes, voicePhraseData))
            {
                voiceNotificationData = new ushort[maxVoiceNotWaveDataSizeInBytes];
                voiceNotificationDirectory = new Collection<VoiceNotificationDirectoryEntry>();
                uint address = voiceNotWaveDataBaseAddress;
                uint offset = 0;
                foreach (VoicePhraseData data in voicePhraseData)
                {
                    // The entry records the phrase's own size even when its block is larger; sizes
                    // and IDs are truncated to ushort.
                    VoiceNotificationDirectoryEntry item = new VoiceNotificationDirectoryEntry(address, (ushort) data.SizeInBytes, 0.0, (ushort) data.VoicePhraseID, (ushort) data.Index, (ushort) data.VoicePhraseMasterID);
                    voiceNotificationDirectory.Add(item);
                    this.CopyWaveData(voiceNotificationData, offset, data.Data);
                    bool isMemoryPhrase = (data.PhraseType == 2) || (data.PhraseType == 3);
                    // Address and offset advance together. With base B, four memory phrases and
                    // then a 100-byte phrase, entries land at B, B+6250, B+12500, B+18750 and
                    // B+25000, and the next would follow at B+25100.
                    int blockSize = isMemoryPhrase ? MaxBlockSizeOfMemoryPhrase : data.SizeInBytes;
                    address += (ushort) blockSize;
                    offset += (uint) blockSize;
                }
            }
        }

        /// <summary>
        /// The cache is kept only when the voice set ID matches, a list is cached, the counts match
        /// and no cached type is missing from the new list. Otherwise the key is replaced by the
        /// caller's list object itself and a new unevaluated Lazy is installed. The existing
        /// instance is returned either way.
        /// </summary>
        public static VoicePhraseDataHandler GetInstance(int voiceSetID, List<PresentationBeepToneAdjustment> supportedVoicePhraseTypes)
        {
            if (!((_voiceSetID.HasValue && (_voiceSetID.GetValueOrDefault() == voiceSetID)) && ((_supportedVoicePhraseTypes != null) && (_supportedVoicePhraseTypes.Count == supportedVoicePhraseTypes.Count)) && !_supportedVoicePhraseTypes.Except<PresentationBeepToneAdjustment>(supportedVoicePhraseTypes).Any<PresentationBeepToneAdjustment>()))
            {
                _voiceSetID = new int?(voiceSetID);
                _supportedVoicePhraseTypes = supportedVoicePhraseTypes;
                VoicePhrasesDataList = new Lazy<List<VoicePhraseData>>(new Func<List<VoicePhraseData>>(GetVoicePhraseDataTable));
            }
            return (_instance ?? (_instance = new VoicePhraseDataHandler()));
        }

        private IEnumerable<VoicePhraseData> GetAdditionalPhraseData()
        {
            // First throws InvalidOperationException when no phrase of type 9 is loaded; type 11
            // phrases may be absent.
            List<VoicePhraseData> additionalPhrases = new List<VoicePhraseData> {
                VoicePhrasesDataList.Value.First<VoicePhraseData>(a => a.PhraseType == 9).Clone()
            };
            foreach (VoicePhraseData data in VoicePhrasesDataList.Value.Where<VoicePhraseData>(a => a.PhraseType == 11))
            {
                additionalPhrases.Add(data.Clone());
            }
            return additionalPhrases;
        }

        /// <summary>
        /// Runs inside the Lazy, reading the static key at evaluation time; _voiceSetID.Value
        /// throws if GetInstance was never called. Each column is unboxed as int, and a DBNull
        /// ENVIRONMENTID becomes null.
        /// </summary>
        private static List<VoicePhraseData> GetVoicePhraseDataTable()
        {
            DataTable table = (new EngineeringDataFactory().Create("IVoiceData") as IVoiceData3).GetVoiceSetData(_voiceSetID.Value, _supportedVoicePhraseTypes.Select<PresentationBeepToneAdjustment, int>(phraseType => (int) phraseType));
            List<VoicePhraseData> phrases = new List<VoicePhraseData>();
            foreach (DataRow row in table.Rows)
            {
                VoicePhraseData item = new VoicePhraseData {
                    VoicePhraseID = (int) row["VOICEPHRASEID"],
                    Data = (string) row["VOICEPHRASEDATA"],
                    SizeInBytes = (int) row["DATASIZEINBYTES"],
                    Index = (int) row["VOICESETINDEX"],
                    PhraseType = (int) row["VOICEPHRASETYPE"],
                    DefaultEnvironmentID = (row["ENVIRONMENTID"] != DBNull.Value) ? ((int) row["ENVIRONMENTID"]) : ((int?) null),
                    VoicePhraseMasterID = (int) row["VOICEPHRASEMASTERID"]
                };
                phrases.Add(item);
            }
            return phrases;
        }

        private static bool PhraseDataCanBeWrittenToTheAid(uint maxVoiceNotWaveDataSizeInBytes, List<VoicePhraseData> voicePhraseData)
        {
            // An empty list, or one whose sizes sum to zero or less, is rejected.
            if (voicePhraseData.Sum<VoicePhraseData>(phraseData => phraseData.SizeInBytes) <= 0)
            {
                return false;
            }
            if (voicePhraseData.Sum<VoicePhraseData>(phraseData => phraseData.SizeInBytes) > maxVoiceNotWaveDataSizeInBytes)
            {
                return false;
            }
            // A memory phrase larger than its 6250 block would overrun the next block.
            if (voicePhraseData.Any<VoicePhraseData>(vp => ((vp.PhraseType == 2) || (vp.PhraseType == 3)) && (vp.SizeInBytes > MaxBlockSizeOfMemoryPhrase)))
            {
                return false;
            }
            int otherPhrasesSize = voicePhraseData.Where<VoicePhraseData>(phrasedata => (phrasedata.PhraseType != 2) && (phrasedata.PhraseType != 3)).Sum<VoicePhraseData>(d => d.SizeInBytes);
            // Space left after reserving four memory blocks. With a 30000 limit this is 5000, so
            // 5200 bytes of other phrases are rejected and 4800 accepted.
            uint spaceAfterMemorySlots = maxVoiceNotWaveDataSizeInBytes - 0x61a8;
            if (otherPhrasesSize > spaceAfterMemorySlots)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a zeroed 6250-byte block and an entry with phrase and master IDs of 0. The entry
        /// sits at the slot address, for example base + 12500 for memoryIndex 2;
        /// maxBufferSizeInBytes is not consulted.
        /// </summary>
        public void GetEmptyVoiceNotificationDataForMemory(uint voiceNotWaveDataBaseAddress, uint maxBufferSizeInBytes, int memoryIndex, out VoiceNotificationDirectoryEntry voiceNotificationDirectory, out byte[] voiceNotificationData)
        {
            voiceNotificationData = null;
            voiceNotificationDirectory = null;
            VoicePhraseData phraseData = new VoicePhraseData {
                SizeInBytes = MaxBlockSizeOfMemoryPhrase
            };
            voiceNotificationData = new byte[MaxBlockSizeOfMemoryPhrase];
            uint imageBaseAddress = voiceNotWaveDataBaseAddress + (uint) (memoryIndex * MaxBlockSizeOfMemoryPhrase);
            voiceNotificationDirectory = new VoiceNotificationDirectoryEntry(imageBaseAddress, (ushort) phraseData.SizeInBytes, 0.0, 0, (ushort) memoryIndex, 0);
        }

        /// <summary>
        /// For each environment, takes the first loaded phrase whose DefaultEnvironmentID equals
        /// it, or an empty memory-type placeholder when none matches. Two environments give slots 0
        /// and 1, padding adds 2 and 3, and the additional phrases follow. Outputs are null when
        /// the layout does not fit.
        /// </summary>
        public void GetVoiceNotificationData(uint voiceNotWaveDataBaseAddress, uint maxVoiceNotWaveDataSizeInBytes, out Collection<VoiceNotificationDirectoryEntry> voiceNotificationDirectory, out ushort[] voiceNotificationData, List<int> memoryEnvironments)
        {
            List<VoicePhraseData> phrases = new List<VoicePhraseData>();
            int index = 0;
            foreach (int mem in memoryEnvironments)
            {
                // A phrase with a null DefaultEnvironmentID never matches.
                VoicePhraseData data = VoicePhrasesDataList.Value.FirstOrDefault<VoicePhraseData>(a => a.DefaultEnvironmentID == new int?(mem));
                VoicePhraseData phrase = (data != null) ? data.Clone() : new VoicePhraseData {
                    Data = string.Empty,
                    PhraseType = 2
                };
                phrase.Index = index++;
                phrases.Add(phrase);
            }
            while (phrases.Count < MemoryIndicatorsCount)
            {
                VoicePhraseData item = new VoicePhraseData {
                    Data = string.Empty,
                    Index = index++,
                    PhraseType = 2
                };
                phrases.Add(item);
            }
            phrases.AddRange(this.GetAdditionalPhraseData());
            this.CreateVoiceNotificationWaveDataAndDirectoryEntries(voiceNotWaveDataBaseAddress, maxVoiceNotWaveDataSizeInBytes, out voiceNotificationDirectory, out voiceNotificationData, phrases);
        }

        /// <summary>
        /// Outputs are set only for a loaded phrase with size from 1 to 6250; otherwise both stay
        /// null. The phrase is copied to the start of a 6250-byte block, and the entry address is
        /// base + memoryIndex * 6250.
        /// </summary>
        public void GetVoiceNotificationDataForPhrase(uint voiceNotWaveDataBaseAddress, uint maxBufferSizeInBytes, int phraseID, int memoryIndex, out VoiceNotificationDirectoryEntry voiceNotificationDirectory, out byte[] voiceNotificationData)
        {
            voiceNotificationData = null;
            voiceNotificationDirectory = null;
            VoicePhraseData phraseData = VoicePhrasesDataList.Value.FirstOrDefault<VoicePhraseData>(a => a.VoicePhraseID == phraseID);
            if (((phraseData != null) && (phraseData.SizeInBytes > 0)) && (phraseData.SizeInBytes <= MaxBlockSizeOfMemoryPhrase))
            {
                uint imageBaseAddress = voiceNotWaveDataBaseAddress + (uint) (memoryIndex * MaxBlockSizeOfMemoryPhrase);
                voiceNotificationDirectory = new VoiceNotificationDirectoryEntry(imageBaseAddress, (ushort) phraseData.SizeInBytes, 0.0, (ushort) phraseData.VoicePhraseID, (ushort) memoryIndex, (ushort) phraseData.VoicePhraseMasterID);
                voiceNotificationData = new byte[MaxBlockSizeOfMemoryPhrase];
                this.CopyWaveData(voiceNotificationData, 0, phraseData.Data);
            }
        }

        /// <summary>
        /// Same slot building as the environment overload, matching phrases by VoicePhraseMasterID
        /// instead.
        /// </summary>
        public void GetVoiceNotificationDataForPhrases(uint voiceNotWaveDataBaseAddress, uint maxVoiceNotWaveDataSizeInBytes, out Collection<VoiceNotificationDirectoryEntry> voiceNotificationDirectory, out ushort[] voiceNotificationData, List<int> voicePhraseMasterIds)
        {
            List<VoicePhraseData> phrases = new List<VoicePhraseData>();
            int index = 0;
            foreach (int phraseMasterID in voicePhraseMasterIds)
            {
                VoicePhraseData data = VoicePhrasesDataList.Value.FirstOrDefault<VoicePhraseData>(a => a.VoicePhraseMasterID == phraseMasterID);
                VoicePhraseData phrase = (data != null) ? data.Clone() : new VoicePhraseData {
                    Data = string.Empty,
                    PhraseType = 2
                };
                phrase.Index = index++;
                phrases.Add(phrase);
            }
            while (phrases.Count < MemoryIndicatorsCount)
            {
                VoicePhraseData item = new VoicePhraseData {
                    Data = string.Empty,
                    Index = index++,
                    PhraseType = 2
                };
                phrases.Add(item);
            }
            phrases.AddRange(this.GetAdditionalPhraseData());
            this.CreateVoiceNotificationWaveDataAndDirectoryEntries(voiceNotWaveDataBaseAddress, maxVoiceNotWaveDataSizeInBytes, out voiceNotificationDirectory, out voiceNotificationData, phrases);
        }

        /// <summary>
        /// Unlike the other builders, this adds no padding slots and no additional phrases. Unknown
        /// IDs become empty memory-type placeholders that still take a 6250 block, and the result
        /// is null when the layout does not fit.
        /// </summary>
        public ushort[] GetVoiceNotificationData(uint voiceNotWaveDataBaseAddress, uint maxVoiceNotWaveDataSizeInBytes, List<int> phraseIds)
        {
            List<VoicePhraseData> phrases = new List<VoicePhraseData>();
            int index = 0;
            foreach (int phraseId in phraseIds)
            {
                VoicePhraseData data = VoicePhrasesDataList.Value.FirstOrDefault<VoicePhraseData>(a => a.VoicePhraseID == phraseId);
                VoicePhraseData phrase = (data != null) ? data.Clone() : new VoicePhraseData {
                    Data = string.Empty,
                    PhraseType = 2
                };
                phrase.Index = index++;
                phrases.Add(phrase);
            }
            Collection<VoiceNotificationDirectoryEntry> directory;
            ushort[] waveData;
            this.CreateVoiceNotificationWaveDataAndDirectoryEntries(voiceNotWaveDataBaseAddress, maxVoiceNotWaveDataSizeInBytes, out directory, out waveData, phrases);
            return waveData;
        }

        /// <summary>
        /// Static and replaced by GetInstance, so every method reads the list for the most recent
        /// key.
        /// </summary>
        public static Lazy<List<VoicePhraseData>> VoicePhrasesDataList { get; private set; }
    }
}
