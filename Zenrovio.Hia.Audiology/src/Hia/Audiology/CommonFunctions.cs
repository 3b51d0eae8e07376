/*
 * Static helpers for fitting: threshold lookups from fixed frequency tables, reading decrypted
 * upgrade XML files into parameter lists, checks of the running assembly's version, feature tests
 * on circuit feature package IDs, and default vent selection. Threshold lookups turn each
 * frequency into an index of m_TKFrequencies and read m_TKTable at that row and column. The
 * upgrade readers pick a plain or ".enc" path, pass the file through DataEncryptor.Decrypt and
 * select nodes with XPath. TatraGetProductUpgradePostProcessingData parses the string that
 * TatraGetProductUpgradePostProcessingXMLstring returns. Vent selection runs
 * GetDefaultModelingVent, then GetDefaultVentSizeCode, then GetVentOptionCode, then
 * ConvertVentOptionToModelingVent. Mutable shared state is limited to two lazily filled removal
 * dictionaries, each guarded by its own lock object.
 */
namespace Zenrovio.Hia.Audiology
{
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Xml;
    using Zenrovio.Framework;
    using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Zenrovio.Framework.Encryption;
	using Zenrovio.Hia.Audiology.Definition;
	using Zenrovio.Hia.Engineering.Firmware;

    /// <summary>
    /// Stateless apart from the two lazily built removal dictionaries; every member is static, so
    /// results depend only on arguments, the fixed tables, app settings, files on disk and the
    /// executing assembly's version.
    /// </summary>
    public static class CommonFunctions
    {
		/// <summary>
		/// Upper-frequency bound used in place of UPPER_CHANNEL2_FREQ when
		/// LookupAugmentedCompressionThreshold decides whether the extra fixed correction applies.
		/// </summary>
		private const int AUGMENTED_UPPER_CHANNEL2_FREQ = 1250;
		/// <summary>
		/// Added on top of the usual offset of 5 only when the configuration test in the private
		/// compression lookup matches and the upper frequency is within the bound.
		/// </summary>
		private const double FIXED_DIRECTIONAL_CORRECTION = 10d;
		private const double PRESCRIBED_SPEECH_TABLE_OFFSET = 5d;
		/// <summary>
		/// Default upper-frequency bound for the extra correction in the public compression
		/// threshold lookup.
		/// </summary>
		private const int UPPER_CHANNEL2_FREQ = 750;
		/// <summary>
		/// Key passed to DataEncryptor.Decrypt by both upgrade-file readers; the same key is used
		/// whether the chosen path ends in ".enc" or not.
		/// </summary>
		private const string SIMPLE_KEY = "<file-decryption-key>";

        #region --// Public methods //--
		/// <summary>
        ///     Lookup the value for the Prescribed Noise Threshold.
		/// NOTE: the LookupQuiet functions are more properly implemented as GetPrescribedNTs( int, int )
		/// </summary>
        public static double LookupPrescribedNoiseThreshold(int lowerFrequency, int upperFrequency)
        {
            // Row comes from the upper frequency and column from the lower, the reverse of the
            // compression lookup, so upper above lower reads below the zero diagonal. Example:
            // (500, 1000) gives m_TKTable[4, 2] = 67.02507921.
            return m_TKTable[GetTableIndexOfFrequency(upperFrequency), GetTableIndexOfFrequency(lowerFrequency)];
        }

	/// <summary>
	///    Lookup the value for the Prescribed Compression Threshold.
	///	   Structured to accept Nearest Lower Freq, Nearest Upper Freq.
	///	   (Eg., the freqs of a third-octave freq range for which we calculate PreCT)
	/// </summary>
	/// <param name="lowerFrequency"></param>
	/// <param name="upperFrequency"></param>
	/// <returns></returns>
	public static double LookupPrescribedCompressionThreshold( int lowerFrequency, int upperFrequency, AudiologyInstrumentConfig config )
	{
		// Forwards with UPPER_CHANNEL2_FREQ (750) as the bound below which the extra correction
		// can apply.
		return LookupPrescribedCompressionThreshold( lowerFrequency, upperFrequency, config, UPPER_CHANNEL2_FREQ );
	}

	/// <summary>
	///    Lookup the value for the Prescribed Compression Threshold.
	///	   Structured to accept Nearest Lower Freq, Nearest Upper Freq.
	///	   (Eg., the freqs of a third-octave freq range for which we calculate PreCT)
	/// </summary>
	/// <param name="lowerFrequency"></param>
	/// <param name="upperFrequency"></param>
	/// <returns></returns>
	private static double LookupPrescribedCompressionThreshold(int lowerFrequency, int upperFrequency, AudiologyInstrumentConfig config, int OTEupperBounds)
	{			
		// Both tests compare raw integer IDs; a config that fails either test falls through to the
		// plain lookup plus 5.
		if ((config.CircuitFeaturePackageID == (int)(CircuitFeaturePackageID)214) || (config.CircuitFeaturePackageID == (int)(CircuitFeaturePackageID)201)) //this is for a Matador or Pyramid 
		{
			// Inclusive bound: with the default of 750, an upper frequency of exactly 750 still
			// gets the extra correction.
			if (config.ProductFamilyID == (int)(ProductFamily)721 && upperFrequency <= OTEupperBounds) //this is specific to the Matador because Matador has an issue with the prescribed thresholds. It doesn't employ a Dynamic Gain OTE correctly.
			{
				// Example with a matching config: (500, 750) reads m_TKTable[2, 3] = 38.36649914,
				// then 38.37 + 5 + 10 = 53.37.
				return (m_TKTable[GetTableIndexOfFrequency(lowerFrequency), GetTableIndexOfFrequency(upperFrequency)] + 5 + FIXED_DIRECTIONAL_CORRECTION);
			}
		}

		// Row from the lower frequency, column from the upper. Example: (500, 750) gives
		// 38.36649914 + 5 = 43.37. Equal frequencies land on the zero diagonal and return 5.
		return (m_TKTable[GetTableIndexOfFrequency(lowerFrequency), GetTableIndexOfFrequency(upperFrequency)] + 5);
	}

	/// <summary>
	/// Similar to the LookupPrescribedCompressionThreshold method above. Lookup the value for the Prescribed Compression Threshold.
	/// Structured to accept Nearest Lower Freq, Nearest Upper Freq.
	/// (Eg., the freqs of a Channel 2 filter for which we calculate PreCT)
	/// NOTE, we need to specify a different OTE crossover for the augment formula for some reason. Will not change the outcome. However,
	/// 	since the baseline method above is called by a lot other places, we need to specify the OTE homszGreateOrEqual() is not calling other places.
	/// ** This function may be deprecated from here on.**
	/// </summary>
	/// <param name="lowerFrequency"></param>
	/// <param name="upperFrequency"></param>
	/// <returns></returns>
	public static double LookupAugmentedCompressionThreshold( int lowerFrequency, int upperFrequency, AudiologyInstrumentConfig config )
	{
		// The range is widened by 500 on each side before lookup. Inputs must stay on the 250 grid
		// after the shift, or GetTableIndexOfFrequency throws.
		int AugmentedLowerFreq = lowerFrequency - 500;
		// Clamps to the first table frequency (125). Example: lower 250 gives -250, which becomes
		// 125, and that maps to index 0.
		if( AugmentedLowerFreq < m_TKFrequencies[0] )
		{
			AugmentedLowerFreq = m_TKFrequencies[0];
		}
		int AugmentedUpperFreq = upperFrequency + 500;
		// Caps the widened upper edge at 7750, so 8000 cannot be reached here; an upper input of
		// 7500 or more gives 7750.
		if( AugmentedUpperFreq > 7750 )
		{
			AugmentedUpperFreq = 7750;
		}
		// Keeps the upper edge inside the table; after the 7750 cap this test does not trigger
		// with the current table.
		if( AugmentedUpperFreq > m_TKFrequencies[m_TKFrequencies.Length - 1] )
		{
			AugmentedUpperFreq = m_TKFrequencies[m_TKFrequencies.Length - 1];
		}					
		// Example: (250, 1000) widens to (125, 1500), reads m_TKTable[0, 6] = 44.56556543 and
		// returns 49.57. No extra correction is added because 1500 is above the 1250 bound.
		return LookupPrescribedCompressionThreshold( AugmentedLowerFreq, AugmentedUpperFreq, config, AUGMENTED_UPPER_CHANNEL2_FREQ );
	}

	/// <summary>
	/// Similar to the LookupPrescribedCompressionThreshold method above. Lookup the value for the Prescribed Compression Threshold for a third-octave freq range
	///	   Structured to accept Nearest Lower Freq, Nearest Upper Freq.
	///	   (Eg., the freqs of a third-octave freq range for which we calculate PreCT)
	/// NOTE, we need to specify a different OTE crossover for the augment formula for some reason. Will not change the outcome. However,
	/// 	since the baseline method above is called by a lot other places, we need to specify the OTE homszGreateOrEqual() is not calling other places.
	/// 	There are a lot of differences between the 2 methods. Specific to a product.
	/// </summary>
	/// <param name="channelIndex"></param>
	/// <param name="config"></param>
	/// <returns></returns>
	public static double LookupAugmentedCompressionThresholdForThirdOctave( int channelIndex, AudiologyInstrumentConfig config )
	{
		// The config argument is not consulted; the result depends only on channelIndex.
		return LookupPrescribedCompressionThresholdForThirdOctavle(channelIndex );
	}

	/// <summary>
	/// Similar to the LookupPrescribedCompressionThreshold method above. Lookup the value for the Prescribed Compression Threshold for a third-octave freq range
	///	   Structured to accept Nearest Lower Freq, Nearest Upper Freq.
	///	   (Eg., the freqs of a third-octave freq range for which we calculate PreCT)
	/// </summary>
	/// <param name="channelIndex"></param>
	/// <returns></returns>
	private static double LookupPrescribedCompressionThresholdForThirdOctavle(int channelIndex )
	{
		// Direct array read: channelIndex must be 0 to 15 (16 entries), otherwise
		// IndexOutOfRangeException is thrown.
		return m_TKTableThirdOctave[channelIndex];
	}

	/// <summary>
    /// Get the table index of a frequency
    /// </summary>
    /// <param name="frequency">The frequency to look up</param>
    /// <returns>Index of the frequency in the the frequency table</returns>
    private static int GetTableIndexOfFrequency(int frequency)
        {
        // Any frequency below 125, including zero and negatives, maps to index 0 instead of
        // throwing.
        if (frequency < 125)
            {
            return 0;
            }
            
        // Scans from the last index (32) down and needs an exact match; the frequencies are
        // unique, so the direction does not change the result.
        for (int i = m_TKFrequencies.GetUpperBound(0); i >= 0; i--)
            {
            if(m_TKFrequencies[i] == frequency)
                {
                return i;
                }
            }

        // Reached for any frequency of 125 or more that is not a table entry, such as 1100 or
        // 8250.
        throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Cannot lookup Prescribed Threshold because the frequency {0} is not supported.", frequency));
   	    }

		/// <summary>
		/// Has to be static per sdkskin request
		/// </summary>
		public static string TatraGetFFUPostProcessingXMLstring( string oldVersion, string newVersion, string ppfilepath )
		{
			// Stays null when the file is missing, no TargetFW matches newVersion, or no FromFW
			// matches oldVersion; callers must handle a null return.
			string productUpgradePostProcessing = null;
			FileStream fs = null;
			Stream decrypted = null;

			//Have to drop the build and revision numbers for comparison for ATC and ProductUpgradePostProcessing
			oldVersion = oldVersion.Substring( 0, oldVersion.LastIndexOf( "." ) );
			newVersion = newVersion.Substring( 0, newVersion.LastIndexOf( "." ) );

			// The setting switches the preference between the plain file and the ".enc" copy that
			// sits beside it.
			string preferUnencrypted = SDKAppSettings.GetAppSettingFromAnywhere( "PreferUnencryptedFWDEF" );

			// Case-insensitive match of "true": the plain path is kept unless it is missing and
			// the ".enc" copy exists.
			if( string.Compare( preferUnencrypted, "true", true, CultureInfo.InvariantCulture ) == 0 )
			{
				if( !File.Exists( ppfilepath ) && File.Exists( ppfilepath + ".enc" ) )
				{
					ppfilepath += ".enc";
				}
			} else
			{
				// Otherwise the ".enc" copy wins whenever it exists, and is also chosen when
				// neither file exists, which then ends in a null return.
				if( File.Exists( ppfilepath + ".enc" ) || !File.Exists( ppfilepath ) )
				{
					ppfilepath += ".enc";
				}
			}

			// The chosen path is rechecked, so a missing file returns null instead of throwing.
			if( File.Exists( ppfilepath ) )
			{
				using( fs = new FileStream( ppfilepath, FileMode.Open, FileAccess.Read, FileShare.Read ) )
				{
					// Both the plain and the ".enc" file go through Decrypt with the same key.
					decrypted = new DataEncryptor().Decrypt( fs, SIMPLE_KEY );

					using( XmlTextReader reader2 = new XmlTextReader( decrypted ) )
					{
						// No resolver, so DTDs or external entities referenced by the decrypted
						// XML are not fetched.
						reader2.XmlResolver = null;

						XmlDocument xmlDocumentPP = new XmlDocument();

						xmlDocumentPP.Load( reader2 );

						// Each TargetFW must carry a Version attribute; a missing one makes the
						// indexer return null, and reading Value then throws
						// NullReferenceException.
						XmlNodeList upgradevers = xmlDocumentPP.SelectNodes( "//./FFUPostProcessor/TargetFW" );

						foreach( XmlNode upgradever in upgradevers )
						{
							// Compared against the trimmed newVersion, so the file holds
							// three-part versions.
							if( upgradever.Attributes["Version"].Value != newVersion ) //"7.3.5"
							{
								continue;
							}

							bool foundFromFW = false;
							// FromFW children are tried in document order and the first match
							// wins.
							XmlNodeList allFromFW = upgradever.SelectNodes( "FromFW" );

							foreach( XmlNode fromFW in allFromFW )
							{
								// Ver 1 of xsd has attributes ("5.1.4", etc.)
								if( fromFW.Attributes["Version"] != null && fromFW.Attributes["Version"].Value == oldVersion )
								{
									// Attribute form: returns the element's children (InnerXml)
									// without the FromFW wrapper.
									productUpgradePostProcessing = fromFW.InnerXml;
									break;
								}

								// Ver 2 of xsd has node children
								XmlNodeList allVersions = fromFW.SelectNodes( "Version" );

								// Child form: each Version child needs an ID attribute, compared
								// against the trimmed oldVersion.
								foreach( XmlNode version in allVersions )
								{
									if( version.Attributes["ID"].Value == oldVersion )
									{
										// Child form returns OuterXml, the FromFW element itself
										// with its Version children, unlike the attribute form
										// above.
										productUpgradePostProcessing = fromFW.OuterXml;
										foundFromFW = true;
										break;
									}
								}

								if( foundFromFW == true )
								{
									break;
								}
							}
							// Leaves after the first TargetFW whose Version matches, even when
							// none of its FromFW entries matched; later TargetFW entries with the
							// same version are never examined.
							break;
						}
					}
					fs.Close();
				}
			}

			// Either an XML fragment for the matched upgrade path or null.
			return productUpgradePostProcessing;
		}

		// GetTatraProductUpgradePostProcessingFilename is RealEars centric, applies for all of the 'Tatra' platform instruments, TAT-473
        public static string GetTatraProductUpgradePostProcessingFilename(int PlatformID)
        {
            // Each supported platform maps to a fixed relative path under the program data units
            // folder, joined with backslash separators.
            if (PlatformID == (int)PlatformTypeEnum.Tatra1)
            {
                return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra1\Current\Tatra1ProductUpgrade.xml");
            }
            else if (PlatformID == (int)PlatformTypeEnum.Tatra2)
            {
                return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra2\Current\Tatra2ProductUpgrade.xml");
            }
            else if (PlatformID == (int)PlatformTypeEnum.Tatra3)
            {
                return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra3\Current\Tatra3ProductUpgrade.xml");
            }
            else if (PlatformID == (int)PlatformTypeEnum.Tatra4)
            {
                return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra4\Current\Tatra4ProductUpgrade.xml");
            }
            else if (PlatformID == (int)PlatformTypeEnum.Tatra5)
            {
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra5\Current\Tatra5ProductUpgrade.xml");
            }
			else if(PlatformID == (int)PlatformTypeEnum.Faraday)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Faraday1\Current\Faraday1ProductUpgrade.xml");
			}
			// TAT-88, 115
			else if (PlatformID == (int)PlatformTypeEnum.Hopper)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Hopper1\Current\Hopper1ProductUpgrade.xml");
			}
			else
            {
                // Any platform without a branch, Roxo included, fails here; the message carries
                // this method's name.
                throw new NotImplementedException("This platform is not supported in '" + MethodInfo.GetCurrentMethod().Name +"'.");
            }
        }

		// TAT-475 creating new method for tier upgrades to be applied to instrument data getting pushed to NL1
		// GetTierUpgradeFilename is RealEars centric, applies for all of the 'Tatra' platform instruments, TAT-473
		public static string GetTierUpgradeFilename(int PlatformID)
		{
			// Same platform set and folders as GetTatraProductUpgradePostProcessingFilename,
			// differing only in the file name.
			if (PlatformID == (int)PlatformTypeEnum.Tatra1)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra1\Current\Tatra1TierUpgrade.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra2)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra2\Current\Tatra2TierUpgrade.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra3)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra3\Current\Tatra3TierUpgrade.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra4)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra4\Current\Tatra4TierUpgrade.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra5)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra5\Current\Tatra5TierUpgrade.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Faraday)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Faraday1\Current\Faraday1TierUpgrade.xml");
			}
			// TAT-88, 115
			else if (PlatformID == (int)PlatformTypeEnum.Hopper)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Hopper1\Current\Hopper1TierUpgrade.xml");
			}
			else
			{
				throw new NotImplementedException("This platform is not supported in '" + MethodInfo.GetCurrentMethod().Name + "'.");
			}
		}

		// TAT-14967
		public static string GetFFUPostProcessingFilename(int PlatformID)
		{			
			// Unlike the two product and tier methods, Roxo is supported here, with a file name
			// that lacks the platform prefix.
			if (PlatformID == (int)PlatformTypeEnum.Roxo)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Roxo\Current\FFUPostProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra1)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra1\Current\Tatra1FFUPostProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra2)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra2\Current\Tatra2FFUPostProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra3)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra3\Current\Tatra3FFUPostProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra4)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra4\Current\Tatra4FFUPostProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra5)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra5\Current\Tatra5FFUPostProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Faraday)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Faraday1\Current\Faraday1FFUPostProcessor.xml");
			}
			// TAT-88, 115
			else if (PlatformID == (int)PlatformTypeEnum.Hopper)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Hopper1\Current\Hopper1FFUPostProcessor.xml");
			}
			else
			{
				throw new NotImplementedException("This platform is not supported in '" + MethodInfo.GetCurrentMethod().Name + "'.");
            }
        }

		// TAT-14967
		public static string GetFFUPreProcessingFilename(int PlatformID)
		{
			// Mirrors GetFFUPostProcessingFilename branch for branch, pointing at the
			// pre-processor file in each folder.
			if (PlatformID == (int)PlatformTypeEnum.Roxo)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Roxo\Current\FFUPreProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra1)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra1\Current\Tatra1FFUPreProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra2)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra2\Current\Tatra2FFUPreProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra3)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra3\Current\Tatra3FFUPreProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra4)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra4\Current\Tatra4FFUPreProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Tatra5)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra5\Current\Tatra5FFUPreProcessor.xml");
			}
			else if (PlatformID == (int)PlatformTypeEnum.Faraday)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Faraday1\Current\Faraday1FFUPreProcessor.xml");
			}
			// TAT-88, 115
			else if (PlatformID == (int)PlatformTypeEnum.Hopper)
			{
				return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Hopper1\Current\Hopper1FFUPreProcessor.xml");
			}
			else
			{
				throw new NotImplementedException("This platform is not supported in '" + MethodInfo.GetCurrentMethod().Name + "'.");
			}
		}

		/// <summary>
		/// Has to be static per sdkskin request
		/// </summary>
		/// <param name="upgradeID"></param>
		/// <param name="ppfilepath"></param>
		/// <returns></returns>
		public static string TatraGetProductUpgradePostProcessingXMLstring(string upgradeID, string ppfilepath)
		{
			// Passes null function and family values, so an upgradeID of "0" can match no
			// preprocessor entry and ends in AudiologyDataAccessException; this overload needs a
			// real ID.
			return TatraGetProductUpgradePostProcessingXMLstring(upgradeID, ppfilepath, null, null, null);
		}

		/// <summary>
		/// This method runs the 'ProductUpgradePostProcessing.dat' file and returns the xml parsed list of updated parameters based upon the new product family.
		/// </summary>
		/// <param name="upgradeID"></param>
		/// <param name="ppfilepath"></param>
		/// <param name="function"></param>
		/// <param name="oldProductFamily"></param>
		/// <param name="newProductFamily"></param>
		public static void TatraGetProductUpgradePostProcessingData(string upgradeID, string ppfilepath, string function, string oldProductFamily, string newProductFamily, int styleId, string oldMatrix, out List<HIAParameterStateExtended> allParameters, out List<string> allAdjustments)
		{
			// TAT-721, Koala SDK design has taken away the FW file for NHS old PrT so litening product upgrade post processing will have empty instructions set in our SDK.
			string productUpgradePostProcessing = TatraGetProductUpgradePostProcessingXMLstring(upgradeID, ppfilepath, function, oldProductFamily, newProductFamily);

			// Both out lists are created before any early return, so callers always receive
			// non-null, possibly empty, lists.
			allParameters = new List<HIAParameterStateExtended>();
			allAdjustments = new List<string>();

			// Null covers a missing file or an unmatched ID; an empty string covers an Upgrade
			// element with no content.
			if (productUpgradePostProcessing == null || productUpgradePostProcessing == "")
			{
				return;
			}

			char[] charArray = productUpgradePostProcessing.ToCharArray();
			// The fragment is encoded as UTF-8 and loaded from a MemoryStream. XmlDocument.Load
			// then needs the fragment to parse as a well-formed document.
			byte[] byteArray = Encoding.UTF8.GetBytes(charArray);

			MemoryStream memory = new MemoryStream(byteArray);

			XmlDocument xmlDocumentPPFile = new XmlDocument();
			xmlDocumentPPFile.XmlResolver = null;

			xmlDocumentPPFile.Load(memory);

			// "//Product" finds Product elements at any depth in the fragment.
			XmlNodeList products = xmlDocumentPPFile.SelectNodes("//Product");

			foreach (XmlNode product in products)
			{
				XmlAttributeCollection xmlAttributeCollection = product.Attributes;

				// Each filter below applies only when its attribute is present; a Product with
				// none of the three attributes always applies.
				bool applyPostProcessor = true;

				//Check if ProductFamilyIDs match
				if (applyPostProcessor && xmlAttributeCollection.GetNamedItem("ProductFamily") != null)
				{
					// The attribute is split on commas and compared as exact strings, so "750,
					// 751" with spaces would not match "751".
					applyPostProcessor = false;
					string productFamilyAttribute = xmlAttributeCollection.GetNamedItem("ProductFamily").Value;
					string[] productFamilies = productFamilyAttribute.Split(',');

					foreach (string pf in productFamilies)
					{
						if (newProductFamily == pf)
						{
							applyPostProcessor = true;
							break;
						}
					}
				}

				//Check if StyleIDs match
				if (applyPostProcessor && xmlAttributeCollection.GetNamedItem("Style") != null)
				{
					// Style values are parsed with Convert.ToInt32; a non-numeric entry throws
					// FormatException instead of being skipped.
					applyPostProcessor = false;
					string styleIDAttribute = xmlAttributeCollection.GetNamedItem("Style").Value;
					string[] styleIDs = styleIDAttribute.Split(',');

					foreach (string styleIdText in styleIDs)
					{
						// Example: Style="3,5" with styleId 5 passes; styleId 4 leaves the product
						// skipped.
						if (styleId == Convert.ToInt32(styleIdText, CultureInfo.InvariantCulture))
						{
							applyPostProcessor = true;
							break;
						}
					}
				}

				//Check if Matrix match
				if (applyPostProcessor && xmlAttributeCollection.GetNamedItem("Matrix") != null)
				{
					// Compared with oldMatrix, the matrix before the upgrade, again as exact
					// string matches.
					applyPostProcessor = false;
					string oldMatrixAttribute = xmlAttributeCollection.GetNamedItem("Matrix").Value;
					string[] oldMatrixes = oldMatrixAttribute.Split(',');

					foreach (string matrixName in oldMatrixes)
					{
						if (oldMatrix == matrixName)
						{
							applyPostProcessor = true;
							break;
						}
					}
				}

				//apply changes to parameters
				if (applyPostProcessor)
				{
					// Each Parameter element needs Name, Chan, Block and AD attributes; a missing
					// one throws NullReferenceException.
					XmlNodeList allParameterChanges = product.SelectNodes("Parameter");

					foreach (XmlNode parmChg in allParameterChanges)
					{
						string parm = parmChg.Attributes["Name"].Value;
						string chanlist = parmChg.Attributes["Chan"].Value;
						string mem = parmChg.Attributes["Block"].Value;
						string setMem = parmChg.Attributes["AD"].Value;

						string[] channelTexts = null;
						List<int> channels = new List<int>();
						// Three channel forms: a comma list "1,3,5", an inclusive range "2-4"
						// giving 2, 3, 4, or a single number. A comma list is split only on
						// commas, so ranges cannot be mixed into it.
						if (chanlist.Contains(","))
						{
							channelTexts = chanlist.Split(',');
							foreach (string channelText in channelTexts)
							{
								channels.Add(Convert.ToInt32(channelText, CultureInfo.InvariantCulture));
							}
						}
						else if (chanlist.Contains("-"))
						{
							string[] startEnd = chanlist.Split('-');
							int start = Convert.ToInt32(startEnd[0], CultureInfo.InvariantCulture);
							int end = Convert.ToInt32(startEnd[1], CultureInfo.InvariantCulture);
							// A range whose start is above its end adds no channels and so
							// produces no parameters.
							for (int i = start; i <= end; i++)
							{
								channels.Add(i);
							}
						}
						else
						{
							channels.Add(Convert.ToInt32(chanlist, CultureInfo.InvariantCulture));
						}

						List<string> memList = new List<string>();

						// "EEPROM_MemoryALL", matched case-insensitively, expands to memories 1 to
						// 4; any other block name is used as written.
						if (String.Compare(mem, "EEPROM_MemoryALL", true, CultureInfo.InvariantCulture) == 0)
						{
							memList.Add("EEPROM_Memory1");
							memList.Add("EEPROM_Memory2");
							memList.Add("EEPROM_Memory3");
							memList.Add("EEPROM_Memory4");
						}
						else
						{
							memList.Add(mem);
						}

						// One entry per memory and channel pair. Example: Block ALL with Chan
						// "2-4" gives 4 × 3 = 12 parameters.
						foreach (string memoryName in memList)
						{
							foreach (int channel in channels)
							{
								bool useParamSetValue = false;
								if (parmChg.Attributes["UseParamSetValue"] != null)
								{
									useParamSetValue = bool.Parse(parmChg.Attributes["UseParamSetValue"].Value);
								}

								// Name must be a ParamIdentifier member name or Enum.Parse throws
								// ArgumentException. The value is NaN, so each entry marks which
								// parameter to recalculate rather than a value to write.
								HIAParameterStateExtended parameter = new HIAParameterStateExtended(memoryName, (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), parm.ToString()), channel, Double.NaN);
								allParameters.Add(parameter);
							}
						}
					}

					//apply changes to parameters
					XmlNodeList adjRefParamChanges = product.SelectNodes("AdjustmentRefresh");

					// Each AdjustmentRefresh name is written to the console and collected in file
					// order; duplicates are kept.
					foreach (XmlNode adjRefParamChg in adjRefParamChanges)
					{
						string adjName = adjRefParamChg.Attributes["Name"].Value;
						Console.WriteLine(String.Format(CultureInfo.InvariantCulture, "ProductUpgradePostProcessing() - Refresh - Adjustment:{0}", adjName.ToString()));
						allAdjustments.Add(adjName);
					}
				}
			}
		}

		/// <summary>
		/// This method runs the 'ProductUpgradePostProcessing.dat' file and returns the xml parsed list of updated parameters based upon the new product family.
		/// </summary>
		/// <param name="upgradeID"></param>
		/// <param name="ppfilepath"></param>
		/// <param name="function"></param>
		/// <param name="oldProductFamily"></param>
		/// <param name="newProductFamily"></param>
		public static string TatraGetProductUpgradePostProcessingXMLstring(string upgradeID, string ppfilepath, string function, string oldProductFamily, string newProductFamily )
		{
			string productUpgradePostProcessing = null;
			FileStream fs = null;
			Stream decrypted = null;

			// Path choice matches TatraGetFFUPostProcessingXMLstring: plain preferred only when
			// the setting is "true", otherwise the ".enc" copy.
			string preferUnencrypted = SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF");

			if(string.Compare(preferUnencrypted, "true", true, CultureInfo.InvariantCulture) == 0)
			{
				if (!File.Exists(ppfilepath) && File.Exists(ppfilepath + ".enc"))
				{
					ppfilepath += ".enc";
				}
			}
			else
			{
				if (File.Exists(ppfilepath + ".enc") || !File.Exists(ppfilepath))
				{
					ppfilepath += ".enc";
				}
			}

			// A missing file returns null, and TatraGetProductUpgradePostProcessingData then
			// yields empty lists.
			if (File.Exists(ppfilepath))
			{
				using (fs = new FileStream(ppfilepath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					decrypted = new DataEncryptor().Decrypt(fs, SIMPLE_KEY);

					using (XmlTextReader reader2 = new XmlTextReader(decrypted))
					{
						reader2.XmlResolver = null;

						XmlDocument xmlDocumentPP = new XmlDocument();

						xmlDocumentPP.Load(reader2);

						// An ID of "0" means look it up: the first preprocessor Upgrade whose
						// Function, Attribute1 and Attribute2 equal the three strings supplies the
						// real ID.
						if (upgradeID == "0")
						{
							XmlNodeList upgradeVersionPP = xmlDocumentPP.SelectNodes("//./ProductUpgrades/Preprocessor/Upgrade");

							//Looking for matching string 
							foreach (XmlNode upgradever in upgradeVersionPP)
							{
								if (upgradever.Attributes["Function"].Value == function && upgradever.Attributes["Attribute1"].Value == oldProductFamily && upgradever.Attributes["Attribute2"].Value == newProductFamily)
								{
									upgradeID = upgradever.Attributes["ID"].Value;
									break;
								}
							}
							
							// Still "0" means no preprocessor entry matched; this throws instead
							// of returning null.
							if (upgradeID == "0")
							{
								throw new AudiologyDataAccessException("Product Upgrade preprocessor entry not found.");
							}
						}

						// The post-processing section is searched by ID only; the first Upgrade
						// with an equal ID wins.
						XmlNodeList upgradevers = xmlDocumentPP.SelectNodes("//./ProductUpgrades/PostProcessing/Upgrade");

						foreach (XmlNode upgradever in upgradevers)
						{
							if (upgradever.Attributes["ID"].Value != upgradeID)
							{
								continue;
							}

							// InnerXml drops the Upgrade wrapper, leaving Product elements for the
							// caller to parse.
							productUpgradePostProcessing = upgradever.InnerXml;
							break;
						}
					}
					fs.Close();
				}
			}

			// Null when the file is missing or no Upgrade carries the ID.
			return productUpgradePostProcessing;
		}

		/// <summary>
		/// Compares through Build only; the Revision check is skipped.
		/// </summary>
		public static bool ReleaseAfterSpecificVersion(int Major, int Minor, int Build)
		{
			return ReleaseAfterSpecificVersion(Major, Minor, Build, null);
		}

		public static bool ReleaseAfterSpecificVersion(int Major, int Minor)
		{
			return ReleaseAfterSpecificVersion(Major, Minor, null, null);
		}

		public static bool ReleaseAfterSpecificVersion(int Major)
		{
			return ReleaseAfterSpecificVersion(Major, null, null, null);
		}

		public static bool ReleaseAfterSpecificVersion(int Major, int? Minor, int? Build, int? Revision)
		{
			// The version is read from the executing assembly, the one containing this class, not
			// the calling application.
			var compare = Assembly.GetExecutingAssembly().GetName().Version;

			if (compare.Major > Major)
			{
				return true;
			}

			// A null part ends the comparison, so components after it are ignored and equality so
			// far returns false.
			if (Minor == null || compare.Major < Major)
			{
				return false;
			}

			if (compare.Minor > Minor)
			{
				return true;
			}

			// Reached only when Major is equal; a lower Minor, or no Build to compare, means not
			// later.
			if (Build == null || compare.Minor < Minor)
			{
				return false;
			}

			if (compare.Build > Build)
			{
				return true;
			}

			if (Revision == null || compare.Build < Build)
			{
				return false;
			}

			if (compare.Revision > Revision)
			{
				return true;
			}

			// All four parts equal, or Revision equal, returns false.
			return false;
		}

		public static bool ReleaseBeforeSpecificVersion(int Major, int Minor, int Build)
		{
			return ReleaseBeforeSpecificVersion(Major, Minor, Build, null);
		}

		public static bool ReleaseBeforeSpecificVersion(int Major, int Minor)
		{
			return ReleaseBeforeSpecificVersion(Major, Minor, null, null);
		}

		public static bool ReleaseBeforeSpecificVersion(int Major)
		{
			return ReleaseBeforeSpecificVersion(Major, null, null, null);
		}

		/// <summary>
		/// Mirror of ReleaseAfterSpecificVersion with the comparisons reversed; an equal version is
		/// neither before nor after.
		/// </summary>
		public static bool ReleaseBeforeSpecificVersion(int Major, int? Minor, int? Build, int? Revision)
		{
			var compare = Assembly.GetExecutingAssembly().GetName().Version;

			if (compare.Major < Major)
			{
				return true;
			}

			if (Minor == null || compare.Major > Major)
			{
				return false;
			}

			if (compare.Minor < Minor)
			{
				return true;
			}

			if (Build == null || compare.Minor > Minor)
			{
				return false;
			}

			if (compare.Build < Build)
			{
				return true;
			}

			if (Revision == null || compare.Build > Build)
			{
				return false;
			}

			if (compare.Revision < Revision)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True when the assembly's Major is at least 1 and its Minor is above the
		/// SDKVersionEnum.Cumberland value.
		/// </summary>
		public static bool ReleaseAfterCambridge()
		{
			var compare = Assembly.GetExecutingAssembly().GetName().Version;

			// Major and Minor are tested separately, not as one ordered version, so once Major is
			// at least 1 the outcome turns on Minor alone.
			if (compare.Major >= 1 && compare.Minor > (int)SDKVersionEnum.Cumberland)
			{
				return true;
			}

			return false;
		}

		public static bool ReleaseAfterCharleston()
		{
			var compare = Assembly.GetExecutingAssembly().GetName().Version;

			if (compare.Major >= 1 && compare.Minor > (int)SDKVersionEnum.Cumberland)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True when Major is at most 1 and Minor is below the Cumberland value; both must hold.
		/// </summary>
		public static bool ReleaseBeforeCharleston()
		{
			var compare = Assembly.GetExecutingAssembly().GetName().Version;

			if (compare.Major <= 1 && compare.Minor < (int)SDKVersionEnum.Cumberland)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same shape as ReleaseBeforeCharleston, with SDKVersionEnum.Charleston as the Minor
		/// limit.
		/// </summary>
		public static bool ReleaseBeforeDenver()
		{
			var compare = Assembly.GetExecutingAssembly().GetName().Version;

			if (compare.Major <= 1 && compare.Minor < (int)SDKVersionEnum.Charleston)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same shape again, with SDKVersionEnum.Denver as the Minor limit.
		/// </summary>
		public static bool ReleaseBeforeEvanston()
		{
			var compare = Assembly.GetExecutingAssembly().GetName().Version;

			if (compare.Major <= 1 && compare.Minor < (int)SDKVersionEnum.Denver)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Remaps some CircuitFeaturePackages, primarily based upon features previously assigned to LevelOne
		/// and updated due to a change in the source feature. I.E. Hybrid is currently tied to LevelOne 
		/// package 201 and Ares 284. Some new HybridTests are now tied to package 214 only allowing those to 
		/// appear for new instruments. TAT-1276
		/// </summary>
		/// <param name="pf"></param>
		/// <param name="cfp"></param>
		/// <returns></returns>
		public static CircuitFeaturePackageID ConvertCircuitFeaturePackage(ProductFamily pf, CircuitFeaturePackageID cfp)
		{
			// These arrays define mapping between old CFP and matching, new one.
			// This was introduced because described instruments don't have packages specific for them, matching 
			// mapping for Charleston instruments is used. 
			CircuitFeaturePackageID[][] CharlestonCFPs = new CircuitFeaturePackageID[][]
				{
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)101, (CircuitFeaturePackageID)123 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)109, (CircuitFeaturePackageID)131 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)51, (CircuitFeaturePackageID)67 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)149, (CircuitFeaturePackageID)155 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)157, (CircuitFeaturePackageID)163 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)81, (CircuitFeaturePackageID)87 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)151, (CircuitFeaturePackageID)177 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)159, (CircuitFeaturePackageID)179 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)83, (CircuitFeaturePackageID)89 },
				};
			// Pairs are old ID then new ID, read the same way as the table above; this table has
			// one more pair (284 to 290). Both tables are rebuilt on every call.
			CircuitFeaturePackageID[][] KoalaCFPs = new CircuitFeaturePackageID[][]
				{
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)102, (CircuitFeaturePackageID)124 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)110, (CircuitFeaturePackageID)132 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)52, (CircuitFeaturePackageID)68 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)150, (CircuitFeaturePackageID)156 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)158, (CircuitFeaturePackageID)164 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)82, (CircuitFeaturePackageID)88 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)152, (CircuitFeaturePackageID)178 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)160, (CircuitFeaturePackageID)180 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)84, (CircuitFeaturePackageID)90 },
					new CircuitFeaturePackageID[] { (CircuitFeaturePackageID)284, (CircuitFeaturePackageID)290 }
				};

			// Raw family value 758 uses the first table. Example: cfp 109 returns 131.
			if (pf == (ProductFamily)758)
			{
				for (int i = 0; i < CharlestonCFPs.Length; i++)
				{
					if (CharlestonCFPs[i][0] == cfp)
					{
						return CharlestonCFPs[i][1];
					}
				}
			}

			// Family 759 uses the second table. Example: cfp 102 returns 124, and 284 returns 290.
			if (pf == (ProductFamily)759)
			{
				for (int i = 0; i < KoalaCFPs.Length; i++)
				{
					if (KoalaCFPs[i][0] == cfp)
					{
						return KoalaCFPs[i][1];
					}
				}
			}

			// Any other family, or a package not found in its table, is returned unchanged.
			return cfp;
		}


		/// <summary>
		/// Used for Gateway Upload when sending in post processing list.
		/// Converts because failing to update post process when SDK things CFP is different. TFS ID 110655
		/// Root cause is Gateway supplied CFP is LevelOne compatible, but needs to be something else for Koala and Charleston.
		/// </summary>
		/// <param name="pf"></param>
		/// <param name="oldCFP"></param>
		/// <param name="newCFP"></param>
		/// <returns></returns>
		public static bool ConvertandCompareCircuitFeaturePackages(ProductFamily pf, CircuitFeaturePackageID oldCFP, CircuitFeaturePackageID newCFP)
		{
			// Example: family 759, old 102, new 124 gives 124 == 124, so true. With family 758 the
			// old 102 stays 102 and the result is false.
			var convertedCFP = ConvertCircuitFeaturePackage(pf, oldCFP);
			return (newCFP == convertedCFP);
		}

		/// <summary>
		/// Used for Gateway Upload when sending in post processing list.
		/// Verifies the flawed comparison cannot happen with HDV and OTE CFP 
		/// due to residual conflict of comparing VC type. TFS ID 110639
		/// </summary>
		/// <param name="CFP1"></param>
		/// <param name="CFP2"></param>
		/// <returns></returns>
		public static bool CheckForSpecialCircuitFeaturePackageCompatibility(CircuitFeaturePackageID CFP1, CircuitFeaturePackageID CFP2)
		{
			bool validComparison = true;

			// Incompatible when exactly one side has a rocker-switch VC while the other has some
			// other VC. Example: 341 against 109 is false; 341 against 342 (both rocker), or 341
			// against 101 (no VC), is true.
			if ((CircuitFeaturePackageHasRockerSwitchVC((int)CFP1) && CircuitFeaturePackageHasAnyVC((int)CFP2) && !CircuitFeaturePackageHasRockerSwitchVC((int)CFP2))
				|| (CircuitFeaturePackageHasAnyVC((int)CFP1) && !CircuitFeaturePackageHasRockerSwitchVC((int)CFP1) && CircuitFeaturePackageHasRockerSwitchVC((int)CFP2)))
			{
				return false;
			}

			return validComparison;
		}

		/// <summary>
		/// Used for Gateway Download when receiving a product upgrade post processing list.
		/// Gateway is unaware of Koala family types and can only send those for Charleston.
		/// </summary>
		/// <param name="pf1"></param>
		/// <param name="pf2"></param>
		/// <returns></returns>
		public static bool CompareProductFamiliesForProductUpgrade(ProductFamily pf1, ProductFamily pf2)
		{
			// Order matters: each pair is checked one way only, so (850, 750) is true and (750,
			// 850) is false. Identical families also give false.
			bool productFamilyCheck = false;

			// Check for Koala (PF:850-854)/Charleston(PF:750-754) equivalence
			// Check for Mattacash(PF:855)/Altitude(PF:755) equivalence (Charleston -> Mattacash -> Denver)
			if ((pf1 == (ProductFamily)850 && pf2 == (ProductFamily)750)
				|| (pf1 == (ProductFamily)851 && pf2 == (ProductFamily)751)
				|| (pf1 == (ProductFamily)852 && pf2 == (ProductFamily)752)
				|| (pf1 == (ProductFamily)853 && pf2 == (ProductFamily)753)
				|| (pf1 == (ProductFamily)854 && pf2 == (ProductFamily)754)
				|| (pf1 == (ProductFamily)855 && pf2 == (ProductFamily)755)
				)
			{
				productFamilyCheck = true;
			}
			return productFamilyCheck;
		}

		// TAT-1882
		public static ModelingVent ConvertVentOptionToModelingVent(String ventOptionCode)
		{
			// TAT-2007
			switch (ventOptionCode)
			{
				// Exact, case-sensitive match on the code; a null code goes to the default branch.
				case "NV":
					return ModelingVent.Occluded;
				case "HV":
				case "MV":
				case "1V":
				case "0V":
				case "1C":
					return ModelingVent.Small;
				case "2V":
				case "VV":
				case "DV":
				case "3V":
				case "BA":
				case "2C":
				case "3C":
					return ModelingVent.Medium;
				case "4V":
				case "IA":
				case "IB":
				case "IC":
				case "ID":
				case "IO":
				case "IT":
				case "I2":
				case "FF":
				case "IE":
				case "IV":
				case "ST":
				case "GV":
				case "GV2":
				case "XBAV":
				case "BAV":
				case "SBAV":
					return ModelingVent.Large;
				// Unlisted codes, including the empty string returned when no vent rule applies,
				// become Unknown.
				default:
					return ModelingVent.Unknown;
			}
		}

		/// <summary>
		/// Chooses a modelling vent from shell type, receiver type and product family, using
		/// audiogram-based vent codes where it can.
		/// </summary>
		public static ModelingVent GetDefaultModelingVent(Audiogram audiogram, Matrix matrix, int styleID, RICReceiverTypeEnum ricReceiverType, Side side, Side maximumSidesWorkingWith, ProductFamily family)
		{
			// The style ID is cast to Style without checking; StyleToShellCode decides which
			// branch below runs.
			Style style = (Style)styleID;
			ShellCode shellCode = StyleExtensions.StyleToShellCode(style);

			// RIC shells return inside this block on every path and never reach the vent code
			// logic further down.
			if (shellCode == ShellCode.RIC)
			{
				// For Koala or newer families, only custom receivers and earmolds get a computed
				// vent; every other receiver type gives Unknown.
				if (ProductFamilyExtensions.IsKoalaOrNewerProductFamily(family))
				{
					if (ricReceiverType == RICReceiverTypeEnum.CustomReceiver || ricReceiverType == RICReceiverTypeEnum.Earmold)
					{
						string ventSizeCode = GetDefaultVentSizeCode(audiogram, matrix.Output, matrix.Gain, styleID, side, maximumSidesWorkingWith, null);
						return ConvertVentOptionToModelingVent(ventSizeCode);
					}
					return ModelingVent.Unknown;
				}

				// Older families: stock receivers depend on audiogram data, custom receivers use
				// vent codes, and Unknown falls back to the matrix.
				switch (ricReceiverType)
				{
					case RICReceiverTypeEnum.StockReceiver:
						if (AudiogramHasData(audiogram, side, maximumSidesWorkingWith))
						{
							return RICStockReceiverVentSelection(audiogram, side, maximumSidesWorkingWith, family);
						}
						return ModelingVent.Open;
					case RICReceiverTypeEnum.CustomReceiver:
						string customVentSizeCode = GetDefaultVentSizeCode(audiogram, matrix.Output, matrix.Gain, styleID, side, maximumSidesWorkingWith, null);
						return ConvertVentOptionToModelingVent(customVentSizeCode);
					// The receiver type is derived from the matrix; anything other than a stock
					// receiver is treated as occluded.
					case RICReceiverTypeEnum.Unknown:
						RICReceiverTypeEnum matrixReceiverType = Corrections.GetReceiverTypeFromMatrix(matrix);
						if (matrixReceiverType == RICReceiverTypeEnum.StockReceiver)
						{
							if (AudiogramHasData(audiogram, side, maximumSidesWorkingWith))
							{
								return RICStockReceiverVentSelection(audiogram, side, maximumSidesWorkingWith, family);
							}
							return ModelingVent.Open;
						}
						return ModelingVent.Occluded;
					// Receiver types not listed, such as Earmold for older families, throw
					// ArgumentOutOfRangeException.
					default:
						throw new ArgumentOutOfRangeException("ricReceiverType", ricReceiverType, null);
				}
			}

			string ventOptionCode = "";
			if (shellCode == ShellCode.BTE)
			{
				// BTE shells are sized as full shells, which selects the full-shell gain bands
				// when no audiogram is present.
				styleID = (int)Style.FullShell;
				if (!AudiogramHasData(audiogram, side, maximumSidesWorkingWith))
				{
					// A BTE with no audiogram data is given "NV", so the result is Occluded
					// without consulting gain.
					ventOptionCode = "NV";
				}
			}

			if (ventOptionCode == "")
			{
				// The vent options argument is null here, so the full threshold mapping applies
				// when an audiogram is present.
				string ventSizeCode = GetDefaultVentSizeCode(audiogram, matrix.Output, matrix.Gain, styleID, side, maximumSidesWorkingWith, null);
				ventOptionCode = ventSizeCode;
			}

			return ConvertVentOptionToModelingVent(ventOptionCode);
		}

		/// <summary>
		/// Sizes a stock-receiver vent from the 500 Hz thresholds of both ears.
		/// </summary>
		private static ModelingVent RICStockReceiverVentSelection(Audiogram audiogram, Side side, Side maximumSidesWorkingWith, ProductFamily family)
		{
			if (ProductFamilyExtensions.IsKoalaOrNewerProductFamily(family))
			{
				// Koala or newer families return Unknown; GetDefaultModelingVent never reaches
				// this call for them.
				return ModelingVent.Unknown;
			}

			AudiogramCurve thisSideCurve = audiogram.GetATLCurve(side);
			AudiogramCurve otherSideCurve = audiogram.GetATLCurve(side == Side.Right ? Side.Left : Side.Right);
			double thisSideThreshold = thisSideCurve[500].Value;
			// -32767 is the sentinel for an other-side curve with no 500 Hz point, which switches
			// off the two-ear adjustment.
			double otherSideThreshold = otherSideCurve.ContainsKey(500) ? otherSideCurve[500].Value : -32767d;
			ModelingVent thisSideVent = thisSideThreshold < 45d ? ModelingVent.Open : ModelingVent.Large;

			if (otherSideThreshold != -32767d)
			{
				ModelingVent otherSideVent = otherSideThreshold < 45d ? ModelingVent.Open : ModelingVent.Large;
				// Ears on opposite sides of 45 but within 15 of each other both get Large.
				// Example: 40 and 50 differ by 10, so Large. 30 and 50 differ by 20, so this side
				// keeps Open.
				if (thisSideVent != otherSideVent && Math.Abs(thisSideThreshold - otherSideThreshold) <= 15d)
				{
					return ModelingVent.Large;
				}
			}

			return thisSideVent;
		}

		/// <summary>
		/// With audiogram data the code comes from the 500 Hz and 1 kHz thresholds, filtered by
		/// availableVentOptions when given; without data it comes from gain and style, and the
		/// options list is ignored.
		/// </summary>
		public static string GetDefaultVentSizeCode(Audiogram audiogram, int output, int gain, int styleID, Side side, Side maximumSidesWorkingWith, List<string> availableVentOptions = null)
		{
			bool hasAudiogramData = AudiogramHasData(audiogram, side, maximumSidesWorkingWith);
			string ventCode = hasAudiogramData ? GetDefaultVentCodeWithAudiogram(audiogram, side, availableVentOptions) : GetDefaultVentCodeNoAudiogram(gain, (Style)styleID);

			// For binaural fittings this side can be bumped one step toward the larger vent
			// computed for the other ear.
			if (maximumSidesWorkingWith == Side.Binaural)
			{
				Side otherSide = side == Side.Left ? Side.Right : Side.Left;
				if (AudiogramHasData(audiogram, otherSide, maximumSidesWorkingWith))
				{
					string otherSideVentCode = GetDefaultVentCodeWithAudiogram(audiogram, otherSide, availableVentOptions);
					if (ShouldUseOtherSideVentOption(ventCode, otherSideVentCode))
					{
						ventCode = otherSideVentCode;
					}
				}
			}

			return ventCode;
		}

		/// <summary>
		/// The ladder runs NV, 1V, 2V, 3V, SBAV, BAV, XBAV. True only when the other side's code is
		/// exactly the next step. Example: "2V" with "3V" is true; "2V" with "SBAV" is false.
		/// </summary>
		private static bool ShouldUseOtherSideVentOption(string thisSideVentOptionCode, string otherSideVentOptionCode)
		{
			switch (thisSideVentOptionCode)
			{
				case "NV":
					return otherSideVentOptionCode == "1V";
				case "1V":
					return otherSideVentOptionCode == "2V";
				case "2V":
					return otherSideVentOptionCode == "3V";
				case "3V":
					return otherSideVentOptionCode == "SBAV";
				case "SBAV":
					return otherSideVentOptionCode == "BAV";
				case "BAV":
					return otherSideVentOptionCode == "XBAV";
				default:
					return false;
			}
		}

		/// <summary>
		/// Monaural mode checks only the given side; binaural mode needs both sides. A zero side
		/// value or a null audiogram gives false.
		/// </summary>
		private static bool AudiogramHasData(Audiogram audiogram, Side side, Side maximumSidesWorkingWith)
		{
			Curve thisSideCurve;
			bool hasData = false;

			// Any value other than Binaural or zero counts as single-sided and checks only the
			// requested side.
			if (maximumSidesWorkingWith != Side.Binaural && (int)maximumSidesWorkingWith != 0)
			{
				if (audiogram == null)
				{
					hasData = false;
				}
				else
				{
					thisSideCurve = Audiogram.TranslateATLCurve(audiogram.GetATLCurve(side));
					hasData = AudiogramCurveHasData(thisSideCurve);
				}
			}
			else if (maximumSidesWorkingWith == Side.Binaural)
			{
				if (audiogram == null)
				{
					hasData = false;
				}
				else
				{
					// In binaural mode a side counts as having data only when both curves pass, so
					// one bare ear disables audiogram-based venting for both.
					Side otherSide = side == Side.Right ? Side.Left : Side.Right;
					thisSideCurve = Audiogram.TranslateATLCurve(audiogram.GetATLCurve(side));
					Curve otherSideCurve = Audiogram.TranslateATLCurve(audiogram.GetATLCurve(otherSide));
					hasData = AudiogramCurveHasData(thisSideCurve) && AudiogramCurveHasData(otherSideCurve);
				}
			}

			return hasData;
		}

		/// <summary>
		/// Valid only when 500, 1000, 2000 and 4000 Hz are all present and none equals -1; other
		/// frequencies are not checked.
		/// </summary>
		private static bool AudiogramCurveHasData(IDictionary<int, double> audiogramCurve)
		{
			if (audiogramCurve != null && audiogramCurve.Count > 0
				&& audiogramCurve.ContainsKey(500) && audiogramCurve.ContainsKey(1000) && audiogramCurve.ContainsKey(2000) && audiogramCurve.ContainsKey(4000)
				&& audiogramCurve[500] != -1d && audiogramCurve[1000] != -1d && audiogramCurve[2000] != -1d && audiogramCurve[4000] != -1d)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Exact, case-sensitive comparison of the translator's target audience name against ten
		/// fixed names; any other name, including different casing, gives false.
		/// </summary>
		public static bool IsUSOrCanadaTargetAudience()
		{
			string targetAudience = AudiologyTranslator.TargetAudience();
			return targetAudience == "Default"
				|| targetAudience == "Zenrovio Canada French"
				|| targetAudience == "Zenrovio Canada General"
				|| targetAudience == "Brarilio"
				|| targetAudience == "Brarilio Canada"
				|| targetAudience == "TaldaVan"
				|| targetAudience == "SyleDor"
				|| targetAudience == "Prinovan Group"
				|| targetAudience == "Prinovan Canada"
				|| targetAudience == "VA";
		}

		/// <summary>
		/// Candidate only for non-pediatric fittings where each available ear passes the average
		/// and 8 kHz limits and the ears are within 15 of each other.
		/// </summary>
		public static bool IsSpatialHearingBestFitCandidate(Curve audiogram, PediatricGroup pediatricGroup, AudiogramCurve otherSideAudiogram, FittingFormula thisFittingFormula, FittingFormula otherFittingFormula)
		{
			// Any non-zero pediatric group rules the fitting out immediately.
			if ((int)pediatricGroup != 0)
			{
				return false;
			}

			if (audiogram == null || audiogram.CountOfValid == 0)
			{
				return false;
			}

			// Similar ears are merged: both sides are replaced by the combined audiogram's left
			// curve, so the symmetry test below compares equal curves.
			if (otherSideAudiogram != null)
			{
				AudiogramCurve thisSideAudiogram = Audiogram.TranslateATLCurve(audiogram.ValidDataPointCurve());
				if (AudiogramProcessor.AreAudiogramsSimilar(thisSideAudiogram, otherSideAudiogram, thisFittingFormula, otherFittingFormula))
				{
					Audiogram combinedAudiogram = AudiogramProcessor.CombinedAudiogram(thisSideAudiogram, otherSideAudiogram, thisFittingFormula);
					// The combined curve is read for the left side whatever side is being fitted.
					otherSideAudiogram = combinedAudiogram.GetATLOrBoneThresholdCurve(Side.Left, thisFittingFormula);
					audiogram = Audiogram.TranslateATLCurve(otherSideAudiogram);
				}
			}

			// Missing points are filled in so the averages and the 8 kHz value below can be read.
			AudiogramCurve interpolatedAudiogram = CreateInterpolatedAudiogram(audiogram);
			bool thisSidePtaOk = true;
			bool otherSidePtaOk = true;
			bool thisSideHighFrequencyOk = true;
			bool otherSideHighFrequencyOk = true;
			bool sidesSymmetric = true;

			// Example: an average of 50 passes; 55 fails because the limit of 53 is inclusive.
			thisSidePtaOk = interpolatedAudiogram.CalculatePureToneAverage(4) <= 53d;
			// 8 kHz must be present and no more than 65; after interpolation the -32767 sentinel
			// means no value could be derived there.
			thisSideHighFrequencyOk = interpolatedAudiogram[8000].Value != -32767d && interpolatedAudiogram[8000].Value <= 65d;

			// When no usable other side exists, the other-side flags keep their default of true
			// and only this ear decides.
			if (otherSideAudiogram != null && otherSideAudiogram.CountOfValid > 0)
			{
				otherSideAudiogram = CreateInterpolatedAudiogram(Audiogram.TranslateATLCurve(otherSideAudiogram));
				otherSidePtaOk = otherSideAudiogram.CalculatePureToneAverage(4) <= 53d;
				otherSideHighFrequencyOk = otherSideAudiogram[8000].Value != -32767d && otherSideAudiogram[8000].Value <= 65d;
				// Symmetry uses CalculatePureToneAverage(3); a gap of exactly 15 still passes.
				sidesSymmetric = Math.Abs(interpolatedAudiogram.CalculatePureToneAverage(3) - otherSideAudiogram.CalculatePureToneAverage(3)) <= 15d;
			}

			// Non-short-circuit & evaluates every flag; the result is the same as with &&.
			return thisSidePtaOk & otherSidePtaOk & thisSideHighFrequencyOk & otherSideHighFrequencyOk & sidesSymmetric;
		}

		/// <summary>
		/// Places the valid points onto Audiogram.FREQUENCIES and lets SpectralConverter fill the
		/// gaps, extending flat at both ends.
		/// </summary>
		private static AudiogramCurve CreateInterpolatedAudiogram(Curve audiogram)
		{
			int[] frequencies = Audiogram.FREQUENCIES;
			Curve interpolated = new Curve(frequencies);
			// Every point starts as the -32767 sentinel, so frequencies without a valid input stay
			// marked as missing until conversion.
			interpolated.SetAllTo(-32767d);

			foreach (int frequency in frequencies)
			{
				if (audiogram.ContainsKey(frequency) && audiogram[frequency] != -32767d)
				{
					interpolated[frequency] = audiogram[frequency];
				}
			}

			// The cast needs Curve to be a SortedList<int, double>; conversion happens in place on
			// interpolated.
			SpectralConverter.ConvertFrequencySet((SortedList<int, double>)interpolated, ExtensionMethod.Flat, ExtensionMethod.Flat);
			return new AudiogramCurve(interpolated);
		}

		/// <summary>
		/// Only the 500 Hz and 1 kHz thresholds of the given side feed the vent choice.
		/// </summary>
		private static string GetDefaultVentCodeWithAudiogram(Audiogram audiogram, Side side, List<string> availableVentOptions = null)
		{
			AudiogramCurve curve = audiogram.GetATLCurve(side);

			if (availableVentOptions == null)
			{
				return GetDefaultVentOptionCodeForCustomOrCustomAP(curve[500].Value, curve[1000].Value);
			}

			return GetDefaultVentOptionCodeForCustomOrCustomAP(curve[500].Value, curve[1000].Value, availableVentOptions);
		}

		/// <summary>
		/// Uses the full ThresholdToVentMapping with no restriction on available options.
		/// </summary>
		public static string GetDefaultVentOptionCodeForCustomOrCustomAP(double thresholdAt500, double thresholdAt1k)
		{
			return GetVentOptionCode(thresholdAt500, thresholdAt1k, ThresholdToVentMapping);
		}

		/// <summary>
		/// Computes both ears from the full mapping and bumps this side one step when the other
		/// side's code is the next one on the ladder.
		/// </summary>
		public static string GetDefaultVentOptionCodeForCustomOrCustomAP(double thresholdAt500, double thresholdAt1k, double otherSideThresholdAt500, double otherSideThresholdAt1k)
		{
			string thisSideVentCode = GetDefaultVentOptionCodeForCustomOrCustomAP(thresholdAt500, thresholdAt1k);
			string otherSideVentCode = GetDefaultVentOptionCodeForCustomOrCustomAP(otherSideThresholdAt500, otherSideThresholdAt1k);

			if (ShouldUseOtherSideVentOption(thisSideVentCode, otherSideVentCode))
			{
				thisSideVentCode = otherSideVentCode;
			}

			return thisSideVentCode;
		}

		/// <summary>
		/// Filters the mapping to vent codes in availableVentOptions; an empty list, or no overlap
		/// with the mapping, returns "".
		/// </summary>
		public static string GetDefaultVentOptionCodeForCustomOrCustomAP(double thresholdAt500, double thresholdAt1k, List<string> availableVentOptions)
		{
			if (!availableVentOptions.Any())
			{
				return "";
			}

			// Example: available {"3V", "1V"} keeps keys 45 and 55, so an average of 32 selects 45
			// and returns "3V" instead of "BAV".
			Dictionary<double, string> availableMapping = new Dictionary<double, string>();
			foreach (KeyValuePair<double, string> ventOption in ThresholdToVentMapping)
			{
				if (availableVentOptions.Any(x => x.Equals(ventOption.Value)))
				{
					availableMapping.Add(ventOption.Key, ventOption.Value);
				}
			}

			return GetVentOptionCode(thresholdAt500, thresholdAt1k, availableMapping);
		}

		/// <summary>
		/// Picks the vent whose key is the smallest at or above the average of the two thresholds;
		/// averages above every key get the largest key's vent.
		/// </summary>
		private static string GetVentOptionCode(double thresholdAt500, double thresholdAt1k, Dictionary<double, string> thresholdToVentMapping)
		{
			if (!thresholdToVentMapping.Any())
			{
				return "";
			}

			// Example: thresholds 40 and 50 average 45; keys at or above are 45, 54.99 and 55, and
			// the smallest gives "3V".
			double averageThreshold = (thresholdAt500 + thresholdAt1k) / 2d;
			IEnumerable<double> thresholdsAtOrAbove = thresholdToVentMapping.Keys.Where(threshold => threshold >= averageThreshold);

			// Averages above 55 match nothing, so the largest key (55) is used. Example: an
			// average of 60 returns "1V".
			if (!thresholdsAtOrAbove.Any())
			{
				return thresholdToVentMapping[thresholdToVentMapping.Keys.Max()];
			}

			// Example: an average of 32 selects key 35 and returns "BAV"; an average of 20 selects
			// 29.99 and returns "XBAV".
			return thresholdToVentMapping[thresholdsAtOrAbove.Min()];
		}

		/// <summary>
		/// Fallback when no audiogram is available: fixed gain bands per style, smaller vents as
		/// gain rises.
		/// </summary>
		private static string GetDefaultVentCodeNoAudiogram(int gain, Style styleID)
		{
			string ventCode = "";

			// Full and half shells: gain up to 49 gives "VV", 50 to 59 gives "MV", 60 and above
			// gives "NV".
			if (styleID == Style.FullShell || styleID == Style.HalfShell)
			{
				if (gain <= 49)
				{
					ventCode = "VV";
				}
				else if (gain > 49 && gain < 60)
				{
					ventCode = "MV";
				}
				else
				{
					ventCode = "NV";
				}
			}
			else if (styleID == Style.Canal || styleID == Style.ITC || styleID == Style.MiniCanal)
			{
				// Canal, ITC and mini canal use lower bands: up to 40 "VV", 41 to 50 "MV", 51 and
				// above "NV".
				if (gain <= 40)
				{
					ventCode = "VV";
				}
				else if (gain > 40 && gain < 51)
				{
					ventCode = "MV";
				}
				else
				{
					ventCode = "NV";
				}
			}
			else if (styleID == Style.IIC)
			{
				// IIC has two bands: below 51 gives "1V", otherwise "NV".
				if (gain < 51)
				{
					ventCode = "1V";
				}
				else
				{
					ventCode = "NV";
				}
			}
			else if (styleID == Style.CIC)
			{
				// CIC: up to 40 gives "2V", 41 to 50 gives "1V", 51 and above gives "NV".
				if (gain <= 40)
				{
					ventCode = "2V";
				}
				else if (gain > 40 && gain < 51)
				{
					ventCode = "1V";
				}
				else
				{
					ventCode = "NV";
				}
			}

			// Styles not listed return "", which ConvertVentOptionToModelingVent turns into
			// Unknown.
			return ventCode;
		}

		/// <summary>
		/// Returns the shared dictionary itself, not a copy, so a caller that edits it changes it
		/// for every later caller.
		/// </summary>
		public static Dictionary<string, string> GetThresholdRemovalList()
		{
			// The count test outside the lock skips locking once the list is filled; the first
			// callers load it.
			if (m_ThresholdRemovalList.Count == 0)
			{
				LoadThresholdRemovalList();
			}

			return m_ThresholdRemovalList;
		}

		/// <summary>
		/// Each key is the opening text of a parameter element and each value the text that closes
		/// it, forming start and end markers to remove.
		/// </summary>
		private static void LoadThresholdRemovalList()
		{
			lock (m_thresholdLock)
			{
				// Rechecked under the lock so a second thread does not repeat the Add calls, which
				// would throw on the duplicate keys.
				if (m_ThresholdRemovalList.Count != 0)
				{
					return;
				}

				m_ThresholdRemovalList.Add("<Parameter ID=\"CompressionThreshold\"", "/>");
				m_ThresholdRemovalList.Add("<Parameter ID=\"ExpansionThreshold\"", "/>");
			}
		}

		/// <summary>
		/// Same lazy pattern as GetThresholdRemovalList, with its own lock and a longer list of
		/// parameter markers.
		/// </summary>
		public static Dictionary<string, string> GetMECORemovalList()
		{
			if (m_MECORemovalList.Count == 0)
			{
				LoadMECORemovalList();
			}

			return m_MECORemovalList;
		}

		private static void LoadMECORemovalList()
		{
			lock (m_mecoLock)
			{
				if (m_MECORemovalList.Count != 0)
				{
					return;
				}

				m_MECORemovalList.Add("<Parameter ID=\"CompSwitchToCompDelay\"", "/>");
				m_MECORemovalList.Add("<Parameter ID=\"CompSwitchToExpDelay\"", "/>");
				m_MECORemovalList.Add("<Parameter ID=\"AsymmetricAttackTimeConstant\"", "/>");
				m_MECORemovalList.Add("<Parameter ID=\"AsymmetricReleaseTimeConstant\"", "/>");
				m_MECORemovalList.Add("<Parameter ID=\"ExpansionGainTimeConstant\"", "/>");
				m_MECORemovalList.Add("<Parameter ID=\"CompressionAttackTC\"", "/>");
				m_MECORemovalList.Add("<Parameter ID=\"CompressionFastReleaseTC\"", "/>");
				m_MECORemovalList.Add("<Parameter ID=\"RemoteControlSpecialFeatureSel\"", "/>");
			}
		}

		/// <summary>
		/// Packages in several lists count once. IDs 350 to 353 are both digital and touch, and 354
		/// to 357 both analog and touch.
		/// </summary>
		public static bool CircuitFeaturePackageHasAnyVC(int circuitFeaturePackageID)
		{
			return CircuitFeaturePackageHasAnalogVC(circuitFeaturePackageID)
				|| CircuitFeaturePackageHasDigitalVC(circuitFeaturePackageID)
				|| CircuitFeaturePackageHasCapSwitchVC(circuitFeaturePackageID)
				|| CircuitFeaturePackageHasRockerSwitchVC(circuitFeaturePackageID)
				|| CircuitFeaturePackageHasTouchVC(circuitFeaturePackageID);
		}

		/// <summary>
		/// Example: 109 and 131 have an analog VC; 101 does not.
		/// </summary>
		public static bool CircuitFeaturePackageHasAnalogVC(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 109: case 110: case 111: case 112: case 113: case 114: case 115: case 116:
				case 125: case 126: case 127: case 128: case 129: case 130: case 131: case 132:
				case 141: case 142: case 143: case 144: case 145: case 146: case 147: case 148:
				case 157: case 158: case 159: case 160: case 161: case 162: case 163: case 164:
				case 167: case 168:
				case 171: case 172:
				case 175: case 176:
				case 179: case 180:
				case 354: case 355: case 356: case 357:
					return true;
				default:
					return false;
			}
		}

		public static bool CircuitFeaturePackageHasDigitalVC(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 51: case 52:
				case 65: case 66: case 67: case 68:
				case 81: case 82: case 83: case 84:
				case 87: case 88: case 89: case 90:
				case 303: case 304: case 307: case 308:
				case 350: case 351: case 352: case 353:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Inclusive range 251 to 300.
		/// </summary>
		public static bool CircuitFeaturePackageHasCapSwitchVC(int circuitFeaturePackageID)
		{
			if (circuitFeaturePackageID >= 251 && circuitFeaturePackageID <= 300)
			{
				return true;
			}

			return false;
		}

		public static bool CircuitFeaturePackageHasTouchVC(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 311: case 312: case 313: case 314: case 315: case 316: case 317: case 318: case 319: case 320: case 321:
				case 323: case 324: case 325: case 326: case 327: case 328: case 329: case 330: case 331:
				case 332: case 333: case 334: case 335: case 336: case 337: case 338: case 339: case 340:
				case 350: case 351: case 352: case 353: case 354: case 355: case 356: case 357:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Only IDs 341, 342, 349 and 358.
		/// </summary>
		public static bool CircuitFeaturePackageHasRockerSwitchVC(int circuitFeaturePackageID)
		{
			if (circuitFeaturePackageID == 341 || circuitFeaturePackageID == 342 || circuitFeaturePackageID == 349 || circuitFeaturePackageID == 358)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mostly even IDs between 52 and 340, with the odd IDs listed from 341 upward.
		/// </summary>
		public static bool CircuitFeaturePackageHasAV(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 52: case 66: case 68: case 82: case 84: case 88: case 90:
				case 102: case 104: case 106: case 108: case 110: case 112: case 114: case 116: case 118: case 120:
				case 122: case 124: case 126: case 128: case 130: case 132: case 134: case 136: case 138: case 140:
				case 142: case 144: case 146: case 148: case 150: case 152: case 154: case 156: case 158: case 160:
				case 162: case 164: case 166: case 168: case 170: case 172: case 174: case 176: case 178: case 180:
				case 252: case 254: case 256: case 258: case 260: case 262: case 264: case 266: case 268: case 270:
				case 272: case 274: case 276: case 278: case 280: case 282: case 284: case 286: case 288: case 290:
				case 292: case 294: case 296: case 298: case 300: case 302: case 304: case 306: case 308: case 310:
				case 312: case 314: case 316: case 318: case 320:
				case 324: case 326: case 328: case 330: case 332: case 334: case 336: case 338: case 340:
				case 341: case 342: case 344: case 346: case 348: case 349:
				case 351: case 353: case 355: case 357: case 358:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True only for 201 and 214, the same pair the compression threshold lookup tests.
		/// </summary>
		public static bool CircuitFeaturePackageHasFD(int circuitFeaturePackageID)
		{
			if (circuitFeaturePackageID == 201 || circuitFeaturePackageID == 214)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Decided from the enum member's name rather than an ID list. An ID with no named member
		/// formats as digits, contains neither word, and so returns true.
		/// </summary>
		public static bool CircuitFeaturePackageHasMultiMem(int circuitFeaturePackageID)
		{
			string packageName = ((CircuitFeaturePackageID)circuitFeaturePackageID).ToString();
			return !packageName.Contains("One") && !packageName.Contains("Single");
		}

		/// <summary>
		/// Same list as CircuitFeaturePackageHasOneMem except that 201 is absent here.
		/// </summary>
		public static bool CircuitFeaturePackageHasSingleMem(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 51: case 52:
				case 101: case 102: case 103: case 104: case 105: case 106: case 107: case 108:
				case 109: case 110: case 111: case 112: case 113: case 114: case 115: case 116:
				case 165: case 166: case 167: case 168:
				case 251: case 252: case 253: case 254: case 255: case 256: case 257: case 258: case 259: case 260:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Matches the single-memory list plus 201.
		/// </summary>
		public static bool CircuitFeaturePackageHasOneMem(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 51: case 52:
				case 101: case 102: case 103: case 104: case 105: case 106: case 107: case 108:
				case 109: case 110: case 111: case 112: case 113: case 114: case 115: case 116:
				case 165: case 166: case 167: case 168:
				case 201:
				case 251: case 252: case 253: case 254: case 255: case 256: case 257: case 258: case 259: case 260:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// 214 is the lone two-memory ID outside the grouped ranges.
		/// </summary>
		public static bool CircuitFeaturePackageHasTwoMem(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 65: case 66: case 67: case 68:
				case 117: case 118: case 119: case 120: case 121: case 122: case 123: case 124:
				case 125: case 126: case 127: case 128: case 129: case 130: case 131: case 132:
				case 169: case 170: case 171: case 172:
				case 214:
				case 261: case 262: case 263: case 264: case 265: case 266: case 267: case 268: case 269: case 270:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Three inclusive ranges: 133 to 148, 173 to 176 and 271 to 280.
		/// </summary>
		public static bool CircuitFeaturePackageHasThreeMem(int circuitFeaturePackageID)
		{
			if ((circuitFeaturePackageID >= 133 && circuitFeaturePackageID <= 148)
				|| (circuitFeaturePackageID >= 173 && circuitFeaturePackageID <= 176)
				|| (circuitFeaturePackageID >= 271 && circuitFeaturePackageID <= 280))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Includes 341 and 342, the rocker-switch packages, alongside the touch range.
		/// </summary>
		public static bool CircuitFeaturePackageHasFourMem(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 81: case 82: case 83: case 84: case 87: case 88: case 89: case 90:
				case 149: case 150: case 151: case 152: case 153: case 154: case 155: case 156:
				case 157: case 158: case 159: case 160: case 161: case 162: case 163: case 164:
				case 177: case 178: case 179: case 180:
				case 281: case 282: case 283: case 284: case 285: case 286: case 287: case 288: case 289: case 290:
				case 301: case 302: case 303: case 304: case 305: case 306: case 307: case 308:
				case 311: case 312: case 313: case 314: case 315: case 316: case 317: case 318: case 319: case 320: case 321:
				case 323: case 324: case 325: case 326: case 327: case 328: case 329: case 330: case 331: case 332:
				case 333: case 334: case 335: case 336: case 337: case 338: case 339: case 340: case 341: case 342:
				case 350: case 351: case 352: case 353: case 354: case 355: case 356: case 357: case 358:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Inclusive ranges 21 to 28 and 33 to 36.
		/// </summary>
		public static bool CircuitFeaturePackageHasNoMem(int circuitFeaturePackageID)
		{
			if ((circuitFeaturePackageID >= 21 && circuitFeaturePackageID <= 28)
				|| (circuitFeaturePackageID >= 33 && circuitFeaturePackageID <= 36))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The IDs here and in CircuitFeaturePackageHasAutoTC do not overlap.
		/// </summary>
		public static bool CircuitFeaturePackageHasProgTC(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 83: case 84: case 103: case 104: case 111: case 112: case 119: case 120:
				case 127: case 128: case 135: case 136: case 143: case 144: case 151: case 152:
				case 159: case 160: case 253: case 254: case 263: case 264: case 273: case 274:
				case 283: case 284: case 293: case 294: case 313: case 314: case 323: case 324:
				case 333: case 334:
					return true;
				default:
					return false;
			}
		}

		public static bool CircuitFeaturePackageHasAutoTC(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 65: case 66: case 105: case 106: case 113: case 114: case 121: case 122:
				case 129: case 130: case 137: case 138: case 145: case 146: case 153: case 154:
				case 161: case 162: case 265: case 266: case 275: case 276: case 285: case 286:
				case 295: case 296: case 315: case 316: case 325: case 326: case 335: case 336:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Includes 214, which also appears in the two-memory list.
		/// </summary>
		public static bool CircuitFeaturePackageHasATR(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 67: case 68: case 87: case 88: case 107: case 108: case 115: case 116:
				case 123: case 124: case 131: case 132: case 139: case 140: case 147: case 148:
				case 155: case 156: case 163: case 164: case 214: case 267: case 268: case 277:
				case 278: case 287: case 288: case 297: case 298: case 301: case 302: case 303:
				case 304: case 317: case 318: case 327: case 328: case 337: case 338: case 342:
				case 350: case 351: case 354: case 355:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Includes rocker-switch 341 and the touch IDs 352, 353, 356 and 357.
		/// </summary>
		public static bool CircuitFeaturePackageHasInductionCoil(int circuitFeaturePackageID)
		{
			switch (circuitFeaturePackageID)
			{
				case 89: case 90:
				case 165: case 166: case 167: case 168: case 169: case 170: case 171: case 172:
				case 173: case 174: case 175: case 176: case 177: case 178: case 179: case 180:
				case 259: case 260: case 269: case 270: case 279: case 280: case 289: case 290:
				case 299: case 300: case 305: case 306: case 307: case 308: case 319: case 320:
				case 329: case 330: case 339: case 340: case 341: case 352: case 353: case 356: case 357:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Inclusive range 301 to 309.
		/// </summary>
		public static bool CircuitFeaturePackageHas4MSwitchless(int circuitFeaturePackageID)
		{
			if (circuitFeaturePackageID >= 301 && circuitFeaturePackageID <= 309)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True only for the Music memory environment on a family whose firmware ranks at or above
		/// Koala, as judged by IsGreaterThanOrEqualTo.
		/// </summary>
		public static bool IsMusicMECO(MemoryEnvironment memoryEnvironment, ProductFamily productFamily)
		{
			if (memoryEnvironment != MemoryEnvironment.Music)
			{
				return false;
			}

			return FirmwareEnumExtensions.IsGreaterThanOrEqualTo(ProductFamilyExtensions.ToFirmware(productFamily), Definition.Firmware.Koala);
		}

		/// <summary>
		/// Checks a formula against a family; formula values 0 and 1 are accepted for every family.
		/// </summary>
		public static bool IsFittingFormulaSupportedForProductFamily(ProductFamily family, FittingFormula formula)
		{
			int formulaValue = (int)formula;

			// Families with unknown firmware accept 0, 1 and raw formula values 12 to 16,
			// regardless of names.
			if (ProductFamilyExtensions.ToFirmware(family) == Definition.Firmware.Unknown)
			{
				return formulaValue == 0 || formulaValue == 1 || (formulaValue >= 12 && formulaValue <= 16);
			}

			// Known firmware accepts the six named formulas, plus 0 and 1.
			switch (formula)
			{
				case FittingFormula.NALNonlinear:
				case FittingFormula.WFA:
				case FittingFormula.Dslio5Rule:
				case FittingFormula.Greener:
				case FittingFormula.NAL_NL2:
				case FittingFormula.SHA:
					return true;
				default:
					return formulaValue == 0 || formulaValue == 1;
			}
		}
		#endregion

		#region --// Private fields //--
		/// <summary>
		/// 33 frequencies: 125, then 250 to 8000 in steps of 250. Position in this array is the row
		/// and column index for m_TKTable.
		/// </summary>
		private static readonly int[] m_TKFrequencies = new int[] { 125, 250, 500, 750, 1000, 1250, 1500, 1750, 2000, 2250, 2500, 2750, 3000, 3250, 3500, 3750, 4000, 4250, 4500, 4750, 5000, 5250, 5500, 5750, 6000, 6250, 6500, 6750, 7000, 7250, 7500, 7750, 8000 };

		/// <summary>
		/// 16 values read by channel index through the third-octave lookup.
		/// </summary>
		private static readonly double[] m_TKTableThirdOctave = new double[] { 43.8, 47.4, 39.3, 33.6, 29.8, 26.8, 25.4, 24.5, 24.8, 22.0, 20.9, 20.8, 20.4, 20.4, 20.4, 19.1 };

		/// <summary>
		/// 33 × 33 table matching m_TKFrequencies in both dimensions, with zeros on the diagonal.
		/// Entries above the diagonal are read by the compression lookups and entries below by the
		/// noise lookup.
		/// </summary>
		private static readonly double[,] m_TKTable = new double[,]
		{
			{ 0d, 38.63459639, 42.79502237, 49.13265029, 44.38611585, 44.49170979, 44.56556543, 44.61619262, 44.64243312, 44.66096676, 44.67443494, 44.6871614, 44.6972146, 44.70466792, 44.71210847, 44.72247526, 44.72247526, 44.7269383, 44.73139675, 44.73456317, 44.73730578, 44.74004666, 44.74278581, 44.74551625, 44.74759001, 44.74966278, 44.75173457, 44.75380536, 44.75587517, 44.75792158, 44.75935116, 44.76078026, 44.7622089 },
			{ 72.03751586, 0d, 40.69315819, 42.69410876, 43.04319815, 43.18643009, 43.28588526, 43.35372579, 43.38878302, 43.41350117, 43.43144156, 43.44837699, 43.46174347, 43.47164665, 43.48152729, 43.48935712, 43.49528458, 43.50120396, 43.50711529, 43.51131235, 43.51494685, 43.51857831, 43.52220674, 43.52582289, 43.52856885, 43.53131307, 43.53405557, 43.53679633, 43.53953537, 43.54224302, 43.54413429, 43.54602473, 43.54791434 },
			{ 73.10794338, 66.5014467, 0d, 38.36649914, 39.25394407, 39.58912534, 39.81354998, 39.96304373, 40.03921404, 40.09249142, 40.13094229, 40.16707375, 40.19547874, 40.21646074, 40.23734185, 40.25385145, 40.26632792, 40.27876865, 40.29117384, 40.29997034, 40.30758025, 40.31517686, 40.3227602, 40.33031102, 40.33604025, 40.34176194, 40.3474761, 40.35318275, 40.35888191, 40.36451196, 40.36844224, 40.37236896, 40.37629214 },
			{ 73.71249585, 68.7641425, 64.85022238, 0d, 31.92134592, 33.48723803, 34.33709041, 34.84316629, 35.0860437, 35.25058444, 35.36678227, 35.47411485, 35.55728102, 35.61804891, 35.67797823, 35.72498346, 35.76028845, 35.79530875, 35.8300489, 35.85457538, 35.87572206, 35.89676627, 35.917709, 35.93849816, 35.95422993, 35.96990492, 35.98552353, 36.00108618, 36.01659326, 36.03187802, 36.04252804, 36.053152, 36.06375005 },
			{ 74.06466187, 69.78144999, 67.02507921, 62.97940009, 0d, 28.29756673, 30.63773087, 31.74254659, 32.22484043, 32.53739464, 32.75196376, 32.94598704, 33.09373319, 33.20032658, 33.30436629, 33.38524046, 33.44557369, 33.50508024, 33.56378244, 33.60503249, 33.64047147, 33.67562359, 33.71049347, 33.74499768, 33.77103593, 33.796919, 33.82264873, 33.84822692, 33.87365534, 33.89866259, 33.91605399, 33.93337603, 33.95062926 },
			{ 74.33073777, 70.46108194, 68.22936772, 65.55902469, 62.07059132, 0d, 26.83468318, 29.12735102, 29.97125114, 30.48423542, 30.82353277, 31.12235137, 31.34524399, 31.50372299, 31.65662193, 31.7743111, 31.86146856, 31.94691124, 32.03070531, 32.08930067, 32.13945602, 32.18903875, 32.23806178, 32.28641459, 32.32280208, 32.35888722, 32.39467501, 32.4301703, 32.46537783, 32.49992529, 32.52390691, 32.54775684, 32.57147651 },
			{ 74.54746728, 70.97157575, 69.05191403, 66.97554137, 64.76817893, 61.42089059, 0d, 25.2568985, 27.08365152, 28.03105447, 28.61133354, 29.09785394, 29.44789432, 29.69080825, 29.92085198, 30.09521875, 30.22291511, 30.34696378, 30.46756739, 30.55130424, 30.62259897, 30.6927422, 30.76177051, 30.82954676, 30.88035296, 30.93057167, 30.98021631, 31.02929987, 31.07783489, 31.12531619, 31.15819336, 31.1908235, 31.22321031 },
			{ 74.73372547, 71.38483621, 69.67894392, 67.94650275, 66.28031847, 64.20886432, 60.96423971, 0d, 22.44119894, 24.77102833, 25.9198902, 26.78455572, 27.36495196, 27.75088284, 28.10529983, 28.36747512, 28.55622286, 28.737108, 28.9107595, 29.03010607, 29.13096037, 29.22952563, 29.32590346, 29.41995081, 29.49008146, 29.55909759, 29.62703409, 29.69392421, 29.75979969, 29.82399286, 29.86829803, 29.91215578, 29.95557504 },
			{ 74.87549753, 71.68575858, 70.1175377, 68.58492599, 67.18787085, 65.59017154, 63.49381052, 59.94286786, 0d, 20.95346518, 23.33234688, 24.7927946, 25.67834637, 26.23607712, 26.73026574, 27.0861857, 27.33785939, 27.57574401, 27.8012724, 27.95474937, 28.0835233, 28.20858862, 28.33015297, 28.44810932, 28.53565178, 28.62146443, 28.7056143, 28.7881646, 28.86917503, 28.94784795, 29.00199514, 29.05547552, 29.10830534 },
			{ 74.98831065, 71.91767888, 70.44658055, 69.04604166, 67.81189368, 66.46526776, 64.83475337, 62.54212806, 59.07777926, 0d, 19.58295005, 22.4783522, 23.89408142, 24.70992251, 25.39647268, 25.87353773, 26.20326611, 26.50971748, 26.79596268, 26.98854045, 27.14881519, 27.30338496, 27.45264199, 27.59657716, 27.70285235, 27.80658889, 27.90790526, 28.00691181, 28.10371151, 28.19738552, 28.26167117, 28.32501911, 28.38745629 },
			{ 75.07956751, 72.1007888, 70.70138491, 69.39401688, 68.268406, 67.0765189, 65.69832479, 63.91872876, 61.6978802, 58.25883106, 0d, 19.35003187, 21.88345803, 23.11652646, 24.07580571, 24.710541, 25.13669335, 25.52474066, 25.88094155, 26.1174749, 26.31255787, 26.49925322, 26.67825258, 26.84973523, 26.97566515, 27.09804622, 27.21707298, 27.33292442, 27.44576555, 27.55457188, 27.62902547, 27.70222415, 27.77420951 },
			{ 75.15703382, 72.25327245, 70.91046573, 69.67421283, 68.6281525, 67.54394797, 66.3281829, 64.83582391, 63.13452675, 60.96684933, 57.63164348, 0d, 18.33738801, 20.75007305, 22.29199423, 23.21677308, 23.80643984, 24.32553119, 24.78914952, 25.09098666, 25.33663758, 25.56913441, 25.78981459, 25.9992982, 26.15199404, 26.29950301, 26.44216596, 26.58029119, 26.71415848, 26.84263591, 26.93021909, 27.01607087, 27.10025836 },
			{ 75.2231805, 72.38143811, 71.08415108, 69.90360655, 68.91797753, 67.91255815, 66.80948458, 65.50003603, 64.08448977, 62.43670432, 60.34566589, 57.01738668, 0d, 17.04659855, 20.0568985, 21.50895287, 22.35645634, 23.06527079, 23.67446798, 24.06079966, 24.36992155, 24.65849527, 24.92908315, 25.18316488, 25.36677012, 25.54292698, 25.71221628, 25.87515347, 26.03219804, 26.18214703, 26.28394898, 26.38341917, 26.48066203 },
			{ 75.2717987, 72.47449429, 71.20913974, 70.06691124, 69.12192352, 68.16809573, 67.13619555, 65.93611023, 64.67756525, 63.27833011, 61.63643303, 59.43478976, 55.73765815, 0d, 17.04659855, 19.58496358, 20.84172319, 21.81524067, 22.60999554, 23.09780326, 23.48037103, 23.83194998, 24.15718642, 24.45900826, 24.67511252, 24.88097126, 25.07751216, 25.26554233, 25.44576834, 25.61697363, 25.73273733, 25.84549524, 25.9553995 },
			{ 75.31143124, 72.54965692, 71.30943412, 70.19693019, 69.28296787, 68.36779755, 67.38793294, 66.26500386, 65.11164894, 63.86667583, 62.47050026, 60.74301874, 58.34672132, 54.89430635, 0d, 16.04512135, 18.49589298, 20.0530423, 21.19684707, 21.85856975, 22.36041156, 22.81022416, 23.2177897, 23.58945583, 23.85204275, 24.09965408, 24.33390619, 24.55616711, 24.76760493, 24.96708958, 25.10125371, 25.23139708, 25.35775369 },
			{ 75.34606787, 72.61484713, 71.39595777, 70.3083939, 69.42013139, 68.53651831, 67.59833773, 66.53559372, 65.46130932, 64.32645802, 63.09263386, 61.63945095, 59.80199837, 57.63922852, 54.34627326, 0d, 14.84316523, 17.85346518, 19.61437777, 20.53787639, 21.20497219, 21.78311173, 22.29325207, 22.74861284, 23.06529428, 23.36044485, 23.63680685, 23.89662983, 24.1417821, 24.37138298, 24.52492694, 24.67322724, 24.81663024 },
			{ 75.3765045, 72.67175768, 71.4711487, 70.4047458, 69.53805574, 68.68061356, 67.77647512, 66.76185214, 65.74900354, 64.69649666, 63.57768182, 62.30315339, 60.77832648, 59.14612117, 57.10019098, 53.81741862, 0d, 14.84316523, 17.85346518, 19.17418885, 20.06361261, 20.80148365, 21.43200759, 21.98116858, 22.356484, 22.70192909, 23.02190995, 23.31992435, 23.59879548, 23.85807857, 24.03050862, 24.19635323, 24.35609697 },
			{ 75.39974071, 72.7149732, 71.52803606, 70.4773345, 69.62651474, 68.78814344, 67.90851702, 66.92798659, 65.95774037, 64.9607667, 63.91664425, 62.75193049, 61.40284509, 60.02821545, 58.43789048, 56.29263523, 52.67193779, 0d, 14.84316523, 17.17523505, 18.51101379, 19.5311357, 20.35663269, 21.04836627, 21.50898649, 21.92540337, 22.30536291, 22.65473807, 22.97808784, 23.2758705, 23.47248519, 23.66058289, 23.84087095 },
			{ 75.42774653, 72.76679736, 71.59602152, 70.56374416, 69.73140063, 68.91503968, 68.06340028, 67.12123958, 66.19805391, 65.26099311, 64.2950029, 63.24033669, 62.05635711, 60.90195619, 59.64824354, 58.1302144, 56.12057068, 53.50839048, 0d, 13.36082573, 16.07167232, 17.72799601, 18.92412897, 19.85880915, 20.45499673, 20.97913292, 21.4467703, 21.86891278, 22.2536329, 22.60334926, 22.83204134, 23.04929092, 23.25618868 },
			{ 75.44605479, 72.80052378, 71.64013059, 70.6196126, 69.79897997, 68.99646432, 68.16226577, 67.24372232, 66.34904816, 65.44757757, 64.52684559, 63.53379617, 62.43785082, 61.39325455, 60.29228399, 59.01774614, 57.4564721, 55.7022051, 51.68553087, 0d, 12.73973191, 15.75003187, 17.51094446, 18.75756018, 19.51162633, 20.1539303, 20.71336473, 21.20889008, 21.65362251, 22.0528372, 22.31153227, 22.55568019, 22.78683028 },
			{ 75.45894135, 72.8241912, 71.67102135, 70.65864926, 69.84609196, 69.05307613, 68.23077211, 67.32820814, 66.45263221, 65.57471027, 64.68346589, 63.7297585, 62.68846808, 61.70959076, 60.69576983, 59.55070321, 58.20115898, 56.7747956, 54.00633551, 50.17602863, 0d, 12.73973191, 15.75003187, 17.50724855, 18.48632418, 19.28477427, 19.95897713, 20.54244443, 21.05672708, 21.5117765, 21.80366503, 22.07716517, 22.33445713 },
			{ 75.46608361, 72.83728341, 71.68808733, 70.68018424, 69.87204447, 69.08420917, 68.26836697, 67.37444115, 66.50912536, 65.64375947, 64.76809154, 63.83491651, 62.8216858, 61.87585089, 60.90470949, 59.82075307, 58.56559526, 57.27305559, 54.90527637, 52.09478413, 47.62302423, 0d, 12.73973191, 15.74448682, 17.14161968, 18.19701317, 19.04541644, 19.75485959, 20.36452086, 20.89358529, 21.22844415, 21.53932202, 21.82942536 },
			{ 75.47072568, 72.84578302, 71.69915841, 70.69414266, 69.88885213, 69.10435217, 68.29266105, 67.4042686, 66.54550177, 65.68811593, 64.82229541, 63.90201329, 62.90624273, 61.98073571, 61.03548499, 59.98789797, 58.78734261, 57.56910249, 55.4039893, 53.00240221, 49.80004067, 45.75768191, 0d, 12.72863473, 15.18355757, 16.74235541, 17.88704503, 18.79209317, 19.54067339, 20.17255805, 20.56523314, 20.92532916, 21.25784037 },
			{ 75.47377464, 72.85136154, 71.7064211, 70.70329441, 69.89986602, 69.11754328, 68.30855806, 67.4237659, 66.56925039, 65.71703061, 64.85756354, 63.94556406, 62.96094612, 62.04833136, 61.11935902, 60.09437405, 58.92718263, 57.75327511, 55.70316939, 53.50998841, 50.80089133, 47.95193263, 43.93592187, 0d, 11.53629859, 14.54659855, 16.30751114, 17.5568985, 18.52599863, 19.3099605, 19.78435451, 20.21199416, 20.60127412 },
			{ 75.47485368, 72.85333502, 71.70898969, 70.70653016, 69.90375902, 69.12220428, 68.3141728, 67.43064839, 66.57762804, 65.72722247, 64.8699826, 63.96088001, 62.98015097, 62.072015, 61.14867227, 60.13145693, 58.9756359, 57.8166571, 55.80434614, 53.67637623, 51.10639231, 48.52265449, 45.25233484, 39.4268201, 0d, 11.53629859, 14.54659855, 16.30751114, 17.5568985, 18.51657622, 19.08012453, 19.57887382, 20.02620085 },
			{ 75.47569778, 72.85487854, 71.71099844, 70.70906031, 69.90680268, 69.12584781, 68.31856101, 67.43602602, 66.58417191, 65.73518047, 64.87967523, 63.97282646, 62.99511887, 62.09045668, 61.17147132, 60.16025332, 59.01317489, 57.8656134, 55.88190051, 53.80226218, 51.33129341, 48.92216684, 46.06076509, 41.93700018, 38.36140089, 0d, 11.53629859, 14.54659855, 16.30751114, 17.54511729, 18.2391729, 18.83744223, 19.36318615 },
			{ 75.47636765, 72.85610328, 71.71259217, 70.71106749, 69.909217, 69.12873759, 68.32204089, 67.44028964, 66.58935893, 65.74148657, 64.88735314, 63.98228532, 63.00696264, 62.10503876, 61.18948267, 60.18297458, 59.04274124, 57.90408215, 55.9424864, 53.89964668, 51.50186571, 49.21502185, 46.61001022, 43.23527003, 40.89895911, 37.35810061, 0d, 11.53629859, 14.54659855, 16.29179574, 17.19530553, 17.94283422, 18.58039209 },
			{ 75.47696086, 72.85718773, 71.71400322, 70.71284445, 69.91135419, 69.13129542, 68.32512064, 67.44406237, 66.59394782, 65.74706415, 64.89414202, 63.99064571, 63.01742558, 62.11791311, 61.2053729, 60.20299965, 59.06876064, 57.93787108, 55.99544953, 53.98411198, 51.64753985, 49.45887109, 47.04448755, 44.130279, 42.33508905, 40.11278942, 36.83088786, 0d, 11.53629859, 14.52300408, 15.81837256, 16.81482949, 17.62478454 },
			{ 75.47750298, 72.85817867, 71.71529251, 70.71446794, 69.91330665, 69.13363193, 68.32793358, 67.44750774, 66.59813778, 65.75215574, 64.90033772, 63.99827297, 63.0269666, 62.12964685, 61.21984572, 60.22122194, 59.09240652, 57.96852554, 56.04329875, 54.05990134, 51.77654124, 49.67037063, 47.4068327, 44.81294199, 43.32964484, 41.66399417, 39.65028394, 36.44030113, 0d, 11.48898076, 13.79054954, 15.28695532, 16.39779207 },
			{ 75.47799374, 72.85907566, 71.71645949, 70.7159373, 69.91507362, 69.1357463, 68.33047882, 67.45062478, 66.60192784, 65.75676047, 64.90593962, 64.00516706, 63.03558689, 62.14024316, 61.23290778, 60.23765451, 59.11370475, 57.99609433, 56.08617079, 54.12739767, 51.89012179, 49.85336204, 47.71070019, 45.35023791, 44.06796717, 42.70864471, 41.2107794, 39.24013687, 36.00865159, 0d, 9.93286527, 12.94316523, 14.70407782 },
			{ 75.47861821, 72.86021691, 71.71794414, 70.71780651, 69.91732125, 69.13843557, 68.33371577, 67.45458832, 66.60674633, 65.76261343, 64.91305822, 64.01392476, 63.04653246, 62.15369085, 61.24947407, 60.25847723, 59.1406589, 58.03092744, 56.1401252, 54.21180449, 52.03049835, 50.07561536, 48.06899189, 45.95001102, 44.85601031, 43.75378704, 42.6225594, 41.29410005, 39.57389908, 37.05560197, 0d, 9.93286527, 12.94316523 },
			{ 75.4792381, 72.86134964, 71.7194176, 70.71966147, 69.91955156, 69.14110385, 68.33692703, 67.45851977, 66.61152486, 65.76841648, 64.92011407, 64.02260199, 63.05737203, 62.16700069, 61.26585886, 60.27905181, 59.1672546, 58.06523568, 56.19303632, 54.2940118, 52.16551568, 50.28556088, 48.39767016, 46.47334302, 45.5183332, 44.59005398, 43.67946311, 42.67435342, 41.49384749, 40.05024633, 37.02423414, 0d, 9.93286527 },
			{ 75.47974344, 72.86227295, 71.72061855, 70.72117324, 69.92136909, 69.14327809, 68.33954343, 67.46172247, 66.61541693, 65.773142, 64.92585826, 64.02966377, 63.06618962, 62.17782217, 61.27917186, 60.29575452, 59.18881831, 58.09300816, 56.23570301, 54.35990305, 52.27257199, 50.44952453, 48.64837632, 46.85778384, 45.99233365, 45.16976843, 44.38396199, 43.54498373, 42.60415979, 41.53065593, 39.61372927, 36.13743316, 0d }
		};

		/// <summary>
		/// Keys are upper limits on the averaged 500 Hz and 1 kHz threshold; the lowest averages
		/// map to the largest vent codes.
		/// </summary>
		private static readonly Dictionary<double, string> ThresholdToVentMapping = new Dictionary<double, string>()
		{
			{ 29.99, "XBAV" },
			{ 35d, "BAV" },
			{ 40d, "SBAV" },
			{ 45d, "3V" },
			{ 54.99, "2V" },
			{ 55d, "1V" }
		};

		/// <summary>
		/// Guards the first fill of m_ThresholdRemovalList.
		/// </summary>
		private static readonly object m_thresholdLock = new object();
		/// <summary>
		/// Filled once on first use by LoadThresholdRemovalList and shared by all callers.
		/// </summary>
		private static Dictionary<string, string> m_ThresholdRemovalList = new Dictionary<string, string>();
		private static readonly object m_mecoLock = new object();
		private static Dictionary<string, string> m_MECORemovalList = new Dictionary<string, string>();
		#endregion
	}
}
