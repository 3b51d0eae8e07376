/*
 * Reads voice-set metadata, phrase text, frequency spectra and raw phrase wave data from SQL
 * tables, returning most results as DataTables through the single ExecuteQuery helper. Integer
 * arguments are formatted into the SQL constants with the invariant culture, so every query is
 * built as plain text. GetVoiceSetDataBlock chooses a packing routine by version number; each
 * routine sums the phrase sizes, checks them against a maximum, then lays the hex-encoded phrase
 * data end to end in one word array while building a directory entry per phrase. Spectra per voice
 * set are cached in a static dictionary that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;

namespace Zenrovio.Hia.Engineering.Data.Sql
{
	/// <summary>
	/// This class is used to retrieve  Voice from the Voicing DAO
	/// </summary>
	[Obfuscation(Exclude=true,ApplyToMembers=false)]
	public abstract class SqlVoiceData : SqlGenericDataBase, IVoiceData, IVoiceData3
	{
		#region PRIVATE_CONSTANTS

        /// <summary>
        /// Lists each voice set mapped to the product family in {0}, with its language ID, language
        /// description and gender description.
        /// </summary>
        private const String GET_VOICE_SET_LIST =
        @"SELECT  VOICESET.ID AS VOICESETID, VOICELANGUAGE.ID AS LANGUAGEID, VOICELANGUAGE.DESCRIPTION AS LANGUAGEDESCRIPTION, VOICESET.GENDERDESCRIPTION 
									FROM    ( VOICELANGUAGE
									INNER JOIN VOICESET ON VOICELANGUAGE.ID = VOICESET.VOICELANGUAGE )
									INNER JOIN VOICESETPRODUCTMAP ON VOICESET.ID = VOICESETPRODUCTMAP.VOICESET
									WHERE VOICESETPRODUCTMAP.PRODUCTFAMILY = {0}";
		private const String GET_VOICE_SET_PHRASES =
			@"SELECT VOICEPHRASE.ID AS VOICEPHRASEID, VOICEPHRASE.TEXT, VOICEPHRASEMASTER.VOICEPHRASETYPE, VOICEPHRASE.VOICEPHRASEMASTER, VOICESETPHRASEMAP.VOICESETINDEX FROM VOICEPHRASEMASTER 
						INNER JOIN VOICESETPHRASEMAP ON VOICEPHRASE.ID = VOICESETPHRASEMAP.VOICEPHRASE						 
						INNER JOIN VOICEPHRASE ON VOICEPHRASEMASTER.ID = VOICEPHRASE.VOICEPHRASEMASTER						
						INNER JOIN VOICESET ON VOICESET.ID = VOICESETPHRASEMAP.VOICESET 
						WHERE (((VOICESET.ID)={0})) ORDER BY VOICESETPHRASEMAP.VOICESETINDEX;";
		/// <summary>
		/// Returns the spectrum rows for every phrase in a set, ordered by spectrum type and then
		/// frequency, so rows from different phrases interleave; VOICESETINDEX is what tells them
		/// apart.
		/// </summary>
		private const String GET_VOICE_PHRASE_SPECTRUM =
			@"SELECT VOICEPHRASESPECTRUM.VOICESPECTRUMTYPE, VOICEPHRASESPECTRUM.SPECTRUMFREQUENCY, VOICEPHRASESPECTRUM.SPECTRUMVALUE, VOICESETPHRASEMAP.VOICESETINDEX FROM VOICEPHRASESPECTRUM INNER JOIN VOICESETPHRASEMAP ON VOICEPHRASESPECTRUM.VOICEPHRASE = VOICESETPHRASEMAP.VOICEPHRASE WHERE (((VOICESETPHRASEMAP.VOICESET)={0})) ORDER BY VOICEPHRASESPECTRUM.VOICESPECTRUMTYPE, VOICEPHRASESPECTRUM.SPECTRUMFREQUENCY";
		private const String GET_VOICE_PHRASE_SPECTRUM_BY_PHRASE =
			@"SELECT VOICEPHRASESPECTRUM.VOICESPECTRUMTYPE, VOICEPHRASESPECTRUM.SPECTRUMFREQUENCY, VOICEPHRASESPECTRUM.SPECTRUMVALUE FROM VOICEPHRASESPECTRUM WHERE VOICEPHRASESPECTRUM.VOICEPHRASE={0} ORDER BY VOICEPHRASESPECTRUM.VOICESPECTRUMTYPE, VOICEPHRASESPECTRUM.SPECTRUMFREQUENCY";
        /// <summary>
        /// Rows come back in VOICESETINDEX order, and the packing routines lay phrases out in
        /// exactly that order, so this ORDER BY fixes each phrase's address in the packed block.
        /// </summary>
        private const String GET_VOICE_SET_DATA_BLOCK =
        @"SELECT VOICEPHRASE.ID AS VOICEPHRASEID
							   ,VOICEPHRASE.DATA AS VOICEPHRASEDATA
							   ,VOICEPHRASE.DATASIZEINBYTES AS DATASIZEINBYTES
							   ,VOICESETPHRASEMAP.VOICESETINDEX AS VOICESETINDEX
							   ,VOICEPHRASEMASTER.VOICEPHRASETYPE AS PHRASETYPEID
							   ,VOICEPHRASEMASTER.ID AS VOICEPHRASEMASTERID
						FROM VOICESET
						INNER JOIN VOICESETPHRASEMAP ON VOICESET.ID = VOICESETPHRASEMAP.VOICESET
						INNER JOIN VOICEPHRASE ON VOICEPHRASE.ID = VOICESETPHRASEMAP.VOICEPHRASE
						INNER JOIN VOICEPHRASEMASTER ON VOICEPHRASEMASTER.ID = VOICEPHRASE.VOICEPHRASEMASTER
						WHERE VOICESET.ID = {0}
						ORDER BY VOICESETPHRASEMAP.VOICESETINDEX";
		/// <summary>
		/// Filters only on language, so phrases from every voice set of that language (for example
		/// several gender descriptions) are returned together; GENDERDESCRIPTION is selected so
		/// callers can separate them.
		/// </summary>
		private const String GET_VOICE_PHRASE_BY_LANGUAGE =
			@"SELECT VOICESET.VOICELANGUAGE AS LANGUAGEID, VOICESET.GENDERDESCRIPTION, VOICEPHRASE.ID, VOICEPHRASE.TEXT, VOICEPHRASEMASTER.VOICEPHRASETYPE, VOICEPHRASE.DATASIZEINBYTES FROM VOICEPHRASEMASTER INNER JOIN (VOICESET INNER JOIN (VOICEPHRASE INNER JOIN VOICESETPHRASEMAP ON VOICEPHRASE.ID = VOICESETPHRASEMAP.VOICEPHRASE) ON VOICESET.ID = VOICESETPHRASEMAP.VOICESET) ON VOICEPHRASEMASTER.ID = VOICEPHRASE.VOICEPHRASEMASTER WHERE (((VOICESET.VOICELANGUAGE)={0})) ORDER BY VOICESETPHRASEMAP.VOICESETINDEX;";
		private const String GET_VOICE_PHRASE_BY_LANGUAGE_AND_TYPE =
			@"SELECT VOICESET.VOICELANGUAGE AS LANGUAGEID, VOICESET.GENDERDESCRIPTION, VOICEPHRASE.ID, VOICEPHRASE.TEXT, VOICEPHRASEMASTER.VOICEPHRASETYPE, VOICEPHRASE.DATASIZEINBYTES FROM VOICEPHRASEMASTER INNER JOIN (VOICESET INNER JOIN (VOICEPHRASE INNER JOIN VOICESETPHRASEMAP ON VOICEPHRASE.ID = VOICESETPHRASEMAP.VOICEPHRASE) ON VOICESET.ID = VOICESETPHRASEMAP.VOICESET) ON VOICEPHRASEMASTER.ID = VOICEPHRASE.VOICEPHRASEMASTER WHERE (((VOICESET.VOICELANGUAGE)={0}) AND ((VOICEPHRASEMASTER.VOICEPHRASETYPE)={1})) ORDER BY VOICESETPHRASEMAP.VOICESETINDEX;";
		/// <summary>
		/// Has no WHERE clause and returns the whole phrase-to-set mapping table.
		/// </summary>
		private const String GET_VOICESETPHRASEMAP =
			@"select voicephrase as VOICEPHRASEID, voiceset as VOICESETID, voicesetindex as VOICESETINDEX	from   voicesetphrasemap";

        /// <summary>
        /// Joins VOICESET to itself: for the given set mapped to the current family ({0}, {1}), it
        /// finds sets in the target family ({2}) with the same language and the same gender
        /// description. The result can have zero, one or several rows.
        /// </summary>
        private const string GET_VOICESETFORUPGRADEDPRODUCT = 
        @"SELECT VOICESETPRODUCTMAP_1.VOICESET AS newVoiceSet FROM VOICESETPRODUCTMAP AS VOICESETPRODUCTMAP_1 INNER JOIN ((VOICESET INNER JOIN VOICESETPRODUCTMAP ON VOICESET.ID = VOICESETPRODUCTMAP.VOICESET) INNER JOIN VOICESET AS VOICESET_1 ON (VOICESET.VOICELANGUAGE = VOICESET_1.VOICELANGUAGE) AND (VOICESET.GENDERDESCRIPTION = VOICESET_1.GENDERDESCRIPTION)) ON VOICESETPRODUCTMAP_1.VOICESET = VOICESET_1.ID WHERE (((VOICESETPRODUCTMAP.VOICESET)={0}) AND ((VOICESETPRODUCTMAP.PRODUCTFAMILY)={1}) AND ((VOICESETPRODUCTMAP_1.PRODUCTFAMILY)={2}))";
		#endregion

        #region PRIVATE_VARIABLES
        private static readonly object m_voicePhraseSpectrumCache_lock = new object();
        /// <summary>
        /// Static and keyed by voice set ID, so one cache and its lock serve every instance; no
        /// code here removes entries.
        /// </summary>
        private static readonly Dictionary<int, DataTable> m_voicePhraseSpectrumCache =
            new Dictionary<int, DataTable>();
        #endregion

		#region PUBLIC_METHODS
		/// <summary>
		/// Method to fetch the voiceset spectrum 
		/// </summary>
		public DataTable GetVoicePhraseSpectrum(int voiceSetID)
		{
            DataTable rt;
		    lock (m_voicePhraseSpectrumCache_lock)
		    {
		        // The lookup and the insert happen under one lock, so two threads asking for the
		        // same uncached set cannot both call Add, which would throw on the duplicate key.
		        if (!m_voicePhraseSpectrumCache.TryGetValue(voiceSetID, out rt))
		        {
		            // The query runs while the lock is held, so callers for other voice sets wait
		            // until it finishes. Later callers get back this same DataTable instance, not
		            // a copy.
		            rt = ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_PHRASE_SPECTRUM, voiceSetID));
		            m_voicePhraseSpectrumCache.Add(voiceSetID, rt);
		        }
		    }
		    return rt;
		}

		/// <summary>
		/// Unlike the per-set method, this result is not cached, and it has no VOICESETINDEX column
		/// because it covers a single phrase.
		/// </summary>
		public DataTable GetVoicePhraseSpectrumPerPhrase(int voicePhraseID)
		{
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_PHRASE_SPECTRUM_BY_PHRASE, voicePhraseID));
		}		

		public DataTable GetVoicePhrasePerLanguage(int voiceLanguageID)
		{
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_PHRASE_BY_LANGUAGE, voiceLanguageID));
		}

		public DataTable GetVoicePhrasePerLanguageAndType(int voiceLanguageID, int voicePhraseTypeId)
		{
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_PHRASE_BY_LANGUAGE_AND_TYPE, voiceLanguageID, voicePhraseTypeId));
		}		

        /// <summary>
        /// Both outputs stay null for version 3, and also whenever the packing routine finds no
        /// data or finds too much for MaxVoiceNotWaveDataSizeInBytes, so callers must check for
        /// null.
        /// </summary>
        public void GetVoiceSetDataBlock(int voiceSetID, uint voiceIndicatorsVersion, uint VoiceNotWaveDataBaseAddress, uint MaxVoiceNotWaveDataSizeInBytes, out Collection<VoiceNotificationDirectoryEntry> voiceNotificationDirectory, out ushort[] voiceNotificationData)
        {
            voiceNotificationData = null;
            voiceNotificationDirectory = null;

            switch (voiceIndicatorsVersion)
            {
                // Version 0 packs 16-bit words, and directory addresses count in words.
                case 0:
                    RoxoGetVoiceSetDataBlock(voiceSetID, VoiceNotWaveDataBaseAddress, MaxVoiceNotWaveDataSizeInBytes, out voiceNotificationDirectory, out voiceNotificationData);
                    break;
                // Version 1 casts the base address to ushort before it is widened again, so only
                // its low 16 bits survive; for example 0x12345 becomes 0x2345.
                case 1:
                    TatraGetVoiceSetDataBlock(voiceSetID, (ushort)VoiceNotWaveDataBaseAddress, MaxVoiceNotWaveDataSizeInBytes, out voiceNotificationDirectory, out voiceNotificationData);
                    break;
                // Version 2 uses the same 24-bit packing as version 1 but passes the full 32-bit
                // base address.
                case 2:
                    TatraGetVoiceSetDataBlock(voiceSetID, VoiceNotWaveDataBaseAddress, MaxVoiceNotWaveDataSizeInBytes, out voiceNotificationDirectory, out voiceNotificationData);
                    break;
                case 3:
                    //Gen3
                    break;
                // Any version above 3 ends here with a plain Exception.
                default:
                    throw new Exception("Invalid aid type provided as input");
            }
        }

		public DataTable GetVoiceSetList(int productFamilyId)
		{
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_SET_LIST, productFamilyId));
		}

		/// <summary>
		/// Phrases come back in VOICESETINDEX order. Callers that reach this method through
		/// IVoiceData3 get the explicit implementation further down instead.
		/// </summary>
		public DataTable GetVoiceSetPhrases(int voiceSetID)
		{
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_SET_PHRASES, voiceSetID));
		}

		public DataTable GetVoiceSetPhraseMap()
		{
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICESETPHRASEMAP));
		}

        /// <summary>
        /// Returns the candidate voice sets as rows of a single newVoiceSet column; choosing one of
        /// them is left to the caller.
        /// </summary>
        public DataTable GetVoiceSetForUpgradedProduct(int currentVoiceSet, int currentProductFamily, int targetProductFamily)
	    {
            return ExecuteQuery(String.Format(CultureInfo.InvariantCulture, GET_VOICESETFORUPGRADEDPRODUCT, currentVoiceSet, currentProductFamily, targetProductFamily));
	    }

		#endregion PUBLIC

		#region PRIVATE_METHODS

        /// <summary>
        /// Packs a set's phrases as 16-bit words into one ushort array, starting at relative offset
        /// 0. Each directory entry records the phrase's hardware address, which is counted in words
        /// from VoiceNotWaveDataBaseAddress.
        /// </summary>
        private void RoxoGetVoiceSetDataBlock(int voiceSetID, uint VoiceNotWaveDataBaseAddress, uint MaxVoiceNotWaveDataSizeInBytes, out Collection<VoiceNotificationDirectoryEntry> voiceNotificationDirectory, out ushort[] voiceNotificationData)
        {
            voiceNotificationData = null;
            voiceNotificationDirectory = null;
            uint BytesPerWord = 2;          // 2 bytes per 16-bit word

            DataTable queryResults = GetVoiceSetDataPieces(voiceSetID);
            uint totalWaveSizeInWords = CalculateWaveDataSizeInWords(queryResults);

            // Example: rows of 10 and 6 bytes give 8 words, which is 16 bytes; a maximum of 16
            // passes, while a maximum of 15 leaves both outputs null.
            if (totalWaveSizeInWords > 0 && (totalWaveSizeInWords * BytesPerWord) <= MaxVoiceNotWaveDataSizeInBytes)
            {
                // The hardware address is 16 bits wide, and each phrase advances it by its own
                // size in words.
                ushort baseAddressHardwareView = (ushort)VoiceNotWaveDataBaseAddress;
                ushort relativeAddress = 0;

                voiceNotificationData = new ushort[totalWaveSizeInWords];
                voiceNotificationDirectory = new Collection<VoiceNotificationDirectoryEntry>();

                foreach (DataRow dr in queryResults.Rows)
                {
                    uint index = (uint)((int)dr["VOICESETINDEX"]);
                    // Integer division, so an odd byte count rounds down: a 7-byte phrase is given
                    // 3 words.
                    ushort sizeInWords = (ushort)(((int)dr["DATASIZEINBYTES"]) / BytesPerWord);
                    // Every directory entry gets 0.0 for this value in both packing routines.
                    double mu_law = 0.0;
                    ushort voicePhraseId = (ushort)(int)dr["VOICEPHRASEID"];
                    ushort voicePhraseMasterId = (ushort)(int)dr["VOICEPHRASEMASTERID"];

                    VoiceNotificationDirectoryEntry vne = new VoiceNotificationDirectoryEntry(baseAddressHardwareView, sizeInWords, mu_law, voicePhraseId, (ushort)index, voicePhraseMasterId);
                    voiceNotificationDirectory.Add(vne);
                    String data = (String)dr[@"VOICEPHRASEDATA"];
                    // relativeAddress is the phrase's word offset into voiceNotificationData. It
                    // advances by exactly sizeInWords, so phrases sit back to back with no gaps
                    // between them.
                    CopyWaveData(voiceNotificationData, relativeAddress, data);

                    // Continuing the example with base B, the first entry is at B and the second
                    // at B+5.
                    baseAddressHardwareView += sizeInWords;
                    relativeAddress += sizeInWords;
                }
            }
        }

        /// <summary>
        /// Packs phrases as 24-bit words. It fills a byte buffer first, then repacks that buffer
        /// into 16-bit words, and directory addresses here count in bytes.
        /// </summary>
        private void TatraGetVoiceSetDataBlock(int voiceSetID, uint VoiceNotWaveDataBaseAddress, uint MaxVoiceNotWaveDataSizeInBytes, out Collection<VoiceNotificationDirectoryEntry> voiceNotificationDirectory, out ushort[] voiceNotificationData)
        {
            voiceNotificationData = null;
            voiceNotificationDirectory = null;
            uint BytesPerWord = 3;          // 3 bytes per 24-bit word

            DataTable queryResults = GetVoiceSetDataPieces(voiceSetID);
            // This overload rounds each phrase up to whole 3-byte words before summing, so the
            // buffer allocated below leaves room for every padded phrase.
            uint totalWaveSizeInWords = CalculateWaveDataSizeInWords(queryResults, BytesPerWord);

            if (totalWaveSizeInWords > 0 && (totalWaveSizeInWords * BytesPerWord) <= MaxVoiceNotWaveDataSizeInBytes)
            {
                uint baseAddressHardwareView = VoiceNotWaveDataBaseAddress;
                ushort relativeAddress = 0;
                // Example: phrases of 7 and 6 bytes take 3 and 2 words, so 5 words and a 15-byte
                // buffer. The padding bytes stay zero.
                Byte[] data1 = new Byte[totalWaveSizeInWords * BytesPerWord];

                voiceNotificationDirectory = new Collection<VoiceNotificationDirectoryEntry>();

                foreach (DataRow dr in queryResults.Rows)
                {
                    uint index = (uint)((int)dr["VOICESETINDEX"]);
                    int dataSize = (int)dr["DATASIZEINBYTES"];
                    ushort sizeInWords;
                    // Rounds up so that a partly filled final word still gets a whole slot: 7
                    // bytes become 3 words, not 2.
                    if ((dataSize % BytesPerWord) == 0)
                    {
                        sizeInWords = (ushort)(dataSize / BytesPerWord);
                    }
                    else
                    {
                        sizeInWords = (ushort)(dataSize / BytesPerWord + 1);
                    }

                    double mu_law = 0.0;
                    ushort voicePhraseId = (ushort)(int)dr["VOICEPHRASEID"];
                    ushort voicePhraseMasterId = (ushort)(int)dr["VOICEPHRASEMASTERID"];

                    VoiceNotificationDirectoryEntry vne = new VoiceNotificationDirectoryEntry(baseAddressHardwareView, sizeInWords, mu_law, voicePhraseId, (ushort)index, voicePhraseMasterId);
                    voiceNotificationDirectory.Add(vne);
                    String data = (String)dr[@"VOICEPHRASEDATA"];
                    // relativeAddress is a byte offset into data1 here, not a word offset.
                    CopyWaveData(data1, relativeAddress, data);

                    // Both addresses move forward by the padded byte length. In the example the
                    // entries sit at base and base+9, and the second phrase's data starts at byte
                    // 9 of data1.
                    baseAddressHardwareView += (ushort)(sizeInWords * BytesPerWord);
                    relativeAddress += (ushort)(sizeInWords * BytesPerWord);
                }
                // The 15-byte example becomes 8 ushorts, and the low byte of the last one is zero
                // padding.
                voiceNotificationData = CopyArray(data1);
            }
        }

		/// <summary>
		/// Returns only the first table of the filled DataSet.
		/// </summary>
		private DataTable ExecuteQuery(String queryString)
		{
			DataSet dataSet = new DataSet();

            dataSet.Locale = CultureInfo.InvariantCulture;

			IDbConnection conn = EstablishConnection();
			try
			{
				IDbCommand dbCommand = CreateCommand(queryString, conn);
				IDbDataAdapter da = GetDataAdapter(dbCommand);

				da.Fill(dataSet);
			}
			finally
			{
				// Runs even when the command or Fill throws, so the connection is released on
				// every path.
				ReleaseConnection(conn);
			}

			return dataSet.Tables[0];
		}

		private DataTable GetVoiceSetDataPieces(int voiceSetID)
		{
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_SET_DATA_BLOCK, voiceSetID));
		}

		/// <summary>
		/// Adds every row's DATASIZEINBYTES as unsigned; an empty table gives 0.
		/// </summary>
		private uint CalculateWaveDataSizeInBytes(DataTable queryResults)
		{
			uint total = 0;

			foreach (DataRow dr in queryResults.Rows)
			{
				total += (uint)((int)dr["DATASIZEINBYTES"]);
			}

			return total;
		}

		private uint CalculateWaveDataSizeInWords(DataTable queryResults)
		{
			uint BytesPerWord = 2;			

			// Divides the summed total, not each phrase, so only an odd overall total loses a
			// byte: 7 + 6 = 13 bytes gives 6 words.
			return (CalculateWaveDataSizeInBytes(queryResults) / BytesPerWord);
		}

		private uint CalculateWaveDataSizeInWords(DataTable queryResults, uint BytesPerWord)
		{
            uint value, words = 0;

            foreach (DataRow dr in queryResults.Rows)
            {
                value = ((uint)((int)dr["DATASIZEINBYTES"]));
                // Per-row ceiling division, e.g. 7 bytes at 3 bytes per word adds 3 and 6 bytes
                // adds 2.
                if ((value % BytesPerWord) == 0)
                    words += (value / BytesPerWord);
                else
                    words += (value / BytesPerWord + 1);
            }
            return words;
		}

		/**
		 * Takes a hex string and converts it to the corresponding 16-bit words.
		 * 
		 * @param FATDataArray
		 * 		The word array where the results will be held.
		 * @param offset
		 * 		The offset from the start of the array to store the data
		 * @param data
		 * 		The hex string to convert
		 */
		private void CopyWaveData(ushort[] FATDataArray, uint offset, String data)
		{
			String numStr;
			int numBytesPerNumSpec = 4;
			int curPos = 0;

			// Consumes four hex characters per word, so data must have a length that is a multiple
			// of 4; otherwise Substring throws on the last piece. For example, "1A2B" writes the
			// single word 0x1A2B at offset.
			while (curPos < data.Length)
			{
				numStr = data.Substring(curPos, numBytesPerNumSpec);
				FATDataArray[offset] = (ushort)Int32.Parse(numStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				offset++;
				curPos += numBytesPerNumSpec;
			}
		}

        /// <summary>
        /// Byte version of the routine above: two hex characters per byte, so "1A2B" writes 0x1A
        /// and then 0x2B. The data length must be even.
        /// </summary>
        private void CopyWaveData(byte[] FATDataArray, uint offset, String data)
        {
            String numStr;
            int numBytesPerNumSpec = 2;
            int curPos = 0;

            while (curPos < data.Length)
            {
                numStr = data.Substring(curPos, numBytesPerNumSpec);
                FATDataArray[offset] = (byte)Int32.Parse(numStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                offset++;
                curPos += numBytesPerNumSpec;
            }
        }

        /// <summary>
        /// Pairs bytes big-endian into 16-bit words, rounding the word count up for an odd length.
        /// Example: {0x12, 0x34, 0x56} becomes {0x1234, 0x5600}.
        /// </summary>
        private ushort[] CopyArray(byte[] InputDataArray)
        {
            ushort[] ret = null;
            if ((InputDataArray.Length % 2) == 0)
            {
                ret = new ushort[InputDataArray.Length / 2];
            }
            else
            {
                ret = new ushort[InputDataArray.Length / 2 + 1];
            }

            for (int i = 0; i < InputDataArray.Length; i = i + 2)
            {
                if (i + 1 < InputDataArray.Length)
                {
                    ret[i / 2] = (ushort)((InputDataArray[i] << 8) | (InputDataArray[i + 1]));
                }
                else
                {
                    // With an odd byte count the last byte goes into the high half, and zero fills
                    // the low half.
                    ret[i / 2] = (ushort)((InputDataArray[i] << 8) | (0));
                }

            }

            return ret;

        }

		#endregion PRIVATE

        #region PUBLIC_METHODS_IVOICEDATA3

        /// <summary>
        /// The LEFT JOIN keeps phrases that have no environment mapping, with ENVIRONMENTID null,
        /// but returns a phrase once per matching environment row when there are several. The query
        /// has no ORDER BY.
        /// </summary>
        private const String GET_VOICE_SET_DATA_GEN3 =
        @"SELECT VOICEPHRASE.ID AS VOICEPHRASEID	
							,VOICEPHRASE.DATA AS VOICEPHRASEDATA					
							,VOICEPHRASE.DATASIZEINBYTES AS DATASIZEINBYTES               
							,VOICESETPHRASEMAP.VOICESETINDEX AS VOICESETINDEX
							,VOICEPHRASEMASTER.VOICEPHRASETYPE AS VOICEPHRASETYPE
							,ENVIRONMENTVOICEPHRASEDEFAULTMAP.ENVIRONMENT as ENVIRONMENTID
							,VOICEPHRASEMASTER.ID as VOICEPHRASEMASTERID
						FROM VOICESET
						INNER JOIN VOICESETPHRASEMAP ON VOICESET.ID = VOICESETPHRASEMAP.VOICESET
						INNER JOIN VOICEPHRASE ON VOICEPHRASE.ID = VOICESETPHRASEMAP.VOICEPHRASE
						INNER JOIN VOICEPHRASEMASTER ON VOICEPHRASEMASTER.ID = VOICEPHRASE.VOICEPHRASEMASTER
						LEFT JOIN ENVIRONMENTVOICEPHRASEDEFAULTMAP ON  ENVIRONMENTVOICEPHRASEDEFAULTMAP.VoicePhraseMaster = VOICEPHRASE.VOICEPHRASEMASTER
						WHERE VOICESET.ID = {0} AND VOICEPHRASETYPE in ({1})";
        public DataTable GetVoiceSetData(int voiceSetID, IEnumerable<int> supportedVoicePhraseTypes)
        {
            // The phrase types are joined with commas into the IN list, so {1, 4} gives "IN
            // (1,4)"; an empty sequence produces an empty IN list.
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture, GET_VOICE_SET_DATA_GEN3, voiceSetID, String.Join(",", supportedVoicePhraseTypes)));
        }
        #endregion 

        #region PUBLIC_METHODS_IVOICEDATA4

        /// <summary>
        /// Explicit implementation, so it is reached only through an IVoiceData3 reference. It adds
        /// ENVIRONMENTID to each row and filters on the mapping table's VOICESET column.
        /// </summary>
        DataTable IVoiceData3.GetVoiceSetPhrases(int voiceSetID)
        {
            return ExecuteQuery(string.Format(CultureInfo.InvariantCulture,GET_VOICE_SET_PHRASES_Gen3, voiceSetID));
        }

        /// <summary>
        /// The LEFT JOIN keeps phrases that have no environment mapping, returning ENVIRONMENTID as
        /// null for them.
        /// </summary>
        private const String GET_VOICE_SET_PHRASES_Gen3 =
            @"SELECT VOICEPHRASE.ID AS VOICEPHRASEID, VOICEPHRASE.TEXT, VOICEPHRASEMASTER.VOICEPHRASETYPE, VOICEPHRASE.VOICEPHRASEMASTER, VOICESETPHRASEMAP.VOICESETINDEX, ENVIRONMENTVOICEPHRASEDEFAULTMAP.ENVIRONMENT as ENVIRONMENTID
						FROM VOICEPHRASEMASTER 
						INNER JOIN VOICEPHRASE ON VOICEPHRASEMASTER.ID = VOICEPHRASE.VOICEPHRASEMASTER						
						INNER JOIN VOICESETPHRASEMAP ON VOICEPHRASE.ID = VOICESETPHRASEMAP.VOICEPHRASE						 
						LEFT JOIN ENVIRONMENTVOICEPHRASEDEFAULTMAP ON  ENVIRONMENTVOICEPHRASEDEFAULTMAP.VoicePhraseMaster = VOICEPHRASE.VOICEPHRASEMASTER						
						WHERE ((VOICESETPHRASEMAP.VOICESET)={0}) ORDER BY VOICESETPHRASEMAP.VOICESETINDEX;";
        #endregion
    }
}
