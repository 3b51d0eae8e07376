/*
 * Builds display names for product lines, instrument styles, circuit feature packages and memory
 * environments. It mostly turns numeric IDs into translation keys and queries an
 * IAudiologyNamingData object made by AudiologyDataFactory. A product line include ID is first
 * mapped to a master product line ID through a database lookup and a style-dependent redirect
 * table. That ID is then translated, trimmed and, depending on the firmware found in a Version or
 * IFirmwareConfiguration, rewritten. Style names switch to a variant translation key when ID lists
 * or switch tables say a master product line has a micro, 312t or rechargeable variant. Results
 * are kept in static per-process dictionaries, each with its own lock object, and only
 * ClearMasterProductLineNameCache empties any of them.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using System.Collections.Specialized;
using System.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Translation;
using System.Text;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Instrument
{
	/// <summary>
	/// Every member is static and the class holds no instance state, so each cache below is shared
	/// by the whole process.
	/// </summary>
	public class Naming
	{
        /// <summary>
        /// Public style key constants. Because they are const, their values are compiled into any
        /// calling assembly, so changing one here reaches that assembly only after it is rebuilt.
        /// </summary>
        public const string MICRO_RIC_312T_STYLE_KEY = "micro RIC 312t";
        public const string RIC_312T_STYLE_KEY = "RIC 312t";
        public const string MICRO_RIC_312_STYLE_KEY = "microRIC 312";
        public const string RIC_312_STYLE_KEY = "RIC 312";
        public const string RIC_312_RECHARGEABLE_STYLE_KEY = "RIC R";
        public const string BTE_312_RECHARGEABLE_STYLE_KEY = "BTE R";
        public const string BTE_312_STYLE_KEY = "BTE 312";
        public const string ITE_RECHARGEABLE_STYLE_KEY = "ITE R";
        public const string ITC_RECHARGEABLE_STYLE_KEY = "ITC R";
        public const string HALFSHELL_RECHARGEABLE_STYLE_KEY = "HalfShell R";

        /// <summary>
        /// Given a list of id's return a comma seperate string
        /// (ex., (45, 35, 76))
        /// </summary>
        /// <param name="list">Numbers to seperate with comma.</param>
        /// <returns>Comma Separated string.</returns>
        public static string GetCommaSeparatedListOfIDs(IEnumerable<int> list)
        {
            // Wraps the string.Join output in parentheses with no spaces. For example {45, 35, 76}
            // gives "(45,35,76)" and an empty sequence gives "()". The sequence is enumerated
            // once, and a null argument makes string.Join throw ArgumentNullException.
            StringBuilder idList = new StringBuilder();
            idList.Append("(");
            idList.Append(string.Join(",",list));
            idList.Append(")");

            return idList.ToString();
        }

		/// <summary>
		/// Lazy caches keyed by ID strings: an entry is added once and then only read.
		/// m_productLineIncludeName holds three key shapes that cannot collide. Product line keys
		/// start with digits and contain "_&lt;style&gt;". Design group keys are the bare number.
		/// Product family keys start with "PF_".
		/// </summary>
		private static readonly StringDictionary m_productLineIncludeName = new StringDictionary();
		private static readonly StringDictionary m_masterProductLineName = new StringDictionary();
		private static readonly StringDictionary m_masterProductLineUntranslatedName = new StringDictionary();
		/// <summary>
		/// Maps "&lt;productLineIncludeID&gt;_&lt;style&gt;" to the redirected master product line
		/// ID. It is the only int-valued cache and is filled only by
		/// MasterProductLineIdFromProductLineIncludeId.
		/// </summary>
		private static readonly Dictionary<string, int> m_productLineIncludeId = new Dictionary<string, int>();
		/// <summary>
		/// These five caches are keyed by the circuit feature package ID string and are filled
		/// together, one package at a time, by CacheAllStringsForCircuitFeaturePackageID.
		/// </summary>
		private static readonly StringDictionary m_circuitFeaturePackageDescriptions = new StringDictionary();
        private static readonly StringDictionary m_memoryFullTextStrings = new StringDictionary();
        private static readonly StringDictionary m_directionalFullText = new StringDictionary();
        private static readonly StringDictionary m_coilFullText = new StringDictionary();
        private static readonly StringDictionary m_VCFullText = new StringDictionary();
		/// <summary>
		/// There is one lock object per cache. MasterProductLineNameFromProductLineIncludeId holds
		/// m_productLineIncludeName_Lock while calling code that takes
		/// m_masterProductLineName_Lock. Any new code that nests these two locks must take them in
		/// that same order.
		/// </summary>
		private static readonly object m_productLineIncludeName_Lock = new object();
		private static readonly object m_productLineIncludeId_Lock = new object();
		private static readonly object m_masterProductLineName_Lock = new object();
		private static readonly object m_masterProductLineUntranslatedName_Lock = new object();
		private static readonly object m_circuitFeaturePackageDescriptions_Lock = new object();
        private static readonly object m_memoryFullTextStrings_Lock = new object();
        private static readonly object m_directionalFullText_Lock = new object();
        private static readonly object m_coilFullText_Lock = new object();
        private static readonly object m_VCFullText_Lock = new object();
        ///<summary>
        /// a list of product family ids that support ric rechargeable
        /// use only for convenience.  Do not add to this list.
        ///</summary>
        public static IEnumerable<int> ProductFamiliesThatSupportRICRechargeable = new int[]
        {580, 581, 582, 583, 584, 608, 875, 876, 877, 878, 879, 670, 671, 672, 673, 674, 675, 676, 677, 678, 679, 1080, 1081, 1082, 1083, 1084,
        1085, 1086, 1087, 1088, 1089, 1095, 1096, 1097, 1098, 1099, 1110, 1111, 1112, 1113, 1114, 1130, 1131, 1132, 1133, 1134, 1190, 1191,
        1192, 1193, 1194, 1195, 1196, 1197, 1198, 1199};

        /// <summary>
        /// Master product line IDs checked by SupportsRicRechargeableFromMPL. Membership is a
        /// linear Enumerable.Contains scan over these sixty entries.
        /// </summary>
        public static IEnumerable<int> MasterProductLinesThatSupportRICRechargeable = new int[]
        {919, 920, 921, 922, 923, 1179, 1180, 1181, 1182, 1183, 1184, 1185, 1186, 1187, 1188, 1246, 1247, 1248, 1249, 1250, 1251, 1252, 1253, 1254, 1255, 1278,
        1279, 1280, 1281, 1282, 1298, 1299, 1300, 1301, 1302, 1315, 1316, 1317, 1318, 1319, 1396, 1397, 1398, 1399, 1400, 1401, 1402, 1403, 1404, 1405, 1437, 1438,
        1439, 1440, 1441, 1477, 1478, 1479, 1480, 1481};

        ///<summary>
        /// a list of product family ids that support BTE rechargeable
        /// use only for convenience.  Do not add to this list.
        ///</summary>
        public static IEnumerable<int> ProductFamiliesThatSupportBTERechargeable = new int[]
        {585, 586, 587, 588, 589, 685, 686, 687, 688, 689, 1070, 1071, 1072, 1073, 1074, 1105, 1106, 1107, 1108, 1109, 1140, 1141,
        1142, 1143, 1144, 1200, 1201, 1202, 1203, 1204, 1205, 1206, 1207, 1208, 1209};

        ///<summary>
        /// a list of product family ids that support custom rechargeable
        /// use only for convenience.  Do not add to this list.
        ///</summary>
        public static IEnumerable<int> ProductFamiliesThatSupportCustomRechargeable = new int[]
        {585, 586, 587, 588, 589, 685, 686, 687, 688, 689, 1070, 1071, 1072, 1073, 1074, 1105, 1106, 1107, 1108, 1109, 1140, 1141,
        1142, 1143, 1144, 1200, 1201, 1202, 1203, 1204, 1205, 1206, 1207, 1208, 1209};
        
        /// <summary>
        /// Checked by SupportsBTERechargeableFromMPL. Most entries match
        /// MasterProductLinesThatSupportCustomRechargeable, but the two lists differ at 1471–1473
        /// here versus 1474–1476 there, so an edit to one list is not carried into the other.
        /// </summary>
        public static IEnumerable<int> MasterProductLinesThatSupportBTERechargeable = new int[]{1256, 1257, 1258, 1259, 1260,
        1261, 1262, 1263, 1264, 1265, 1288, 1289, 1290, 1291, 1292, 1325, 1326, 1327, 1328, 1329, 1416, 1417, 1418, 1419, 1420, 
        1421, 1422, 1423, 1424, 1425, 1443, 1444, 1445, 1446, 1447, 1471, 1472, 1473,
                                                                      1478, 1479, 1480, 1481};

        /// <summary>
        /// Checked by SupportsCustomRechargeableFromMPL once for each of the three custom styles
        /// that SupportsCustomRechargeable tests.
        /// </summary>
        public static IEnumerable<int> MasterProductLinesThatSupportCustomRechargeable = new int[]{1256, 1257, 1258, 1259, 1260,
        1261, 1262, 1263, 1264, 1265, 1288, 1289, 1290, 1291, 1292, 1325, 1326, 1327, 1328, 1329, 1416, 1417, 1418, 1419, 1420,
        1421, 1422, 1423, 1424, 1425, 1443, 1444, 1445, 1446, 1447, 1474, 1475, 1476,
                                                                      1478, 1479, 1480, 1481};


        /// <summary>
        /// Firmware-driven naming variants. The GetModifiedNaming overloads choose one and
        /// MasterProductLineName applies it. None leaves the translated name unchanged.
        /// </summary>
        private enum ModifiedNaming
        {
            None,
            DenverOrDuluthFirmware,
            SoundLens1Firmware,
            SoundLens2Firmware,
        }

		/// <summary>
		/// Empties the translated master product line cache and the shared product-line-include
		/// cache, taking each lock on its own so neither is held while waiting for the other.
		/// Design group and product family names also live in m_productLineIncludeName, so they are
		/// reloaded from the data layer on next use. The ID, untranslated-name and circuit feature
		/// package caches are left as they are.
		/// </summary>
		public static void ClearMasterProductLineNameCache()
		{
			lock (m_masterProductLineName_Lock)
			{
				m_masterProductLineName.Clear();
			}
			lock (m_productLineIncludeName_Lock)
			{
				m_productLineIncludeName.Clear();
			}
		}

		/// <summary>
		/// Takes the cached base name for the ID and style, then picks the naming variant from the
		/// firmware version. The master product line check runs only when the version gives None,
		/// and GetModifiedNaming(int, int) returns None for every input, so the outcome rests on
		/// the version alone. A null version gives None.
		/// </summary>
		public static string GetMasterProductLineName(int masterProductLineIncludeID, Version versionInfo, int style)
		{
		    string result = GetMasterProductLineName_internal(masterProductLineIncludeID, style);
		    var isModifiedNaming = GetModifiedNaming(versionInfo, style);
		    if (isModifiedNaming == ModifiedNaming.None)
		    {
		        isModifiedNaming = GetModifiedNaming(masterProductLineIncludeID, style);
		    }

            return MasterProductLineName(masterProductLineIncludeID, result, isModifiedNaming);
		}

        /// <summary>
        /// Works like the Version overload but detects firmware from the configuration object, with
        /// no master product line fallback. A null configuration leaves the base name unchanged.
        /// </summary>
        public static string GetMasterProductLineName(int masterProductLineIncludeID, IFirmwareConfiguration firmwareConfig, int style)
        {
            string result = GetMasterProductLineName_internal(masterProductLineIncludeID, style);
            ModifiedNaming isModifiedNaming = GetModifiedNaming(firmwareConfig, style);

            return MasterProductLineName(masterProductLineIncludeID, result, isModifiedNaming);
        }

        /// <summary>
        /// Marked obsolete as an error, so no caller can compile against it. The name is resolved
        /// with style 0 through the (int, int) overload.
        /// </summary>
        [Obsolete("Use GetMasterProductLineName(int masterProductLineIncludeID, Version versionInfo, Style style) passing in style",true)]
		public static string GetMasterProductLineName(int masterProductLineIncludeID, Version versionInfo)
		{
		    string result = GetMasterProductLineName(masterProductLineIncludeID,0);
		    ModifiedNaming isModifiedNaming = GetModifiedNaming(versionInfo, 0);

		    return MasterProductLineName(masterProductLineIncludeID, result, isModifiedNaming);
		}

	    /// <summary>
	    /// Also an obsolete error. It resolves with style 0, then applies the configuration-based
	    /// naming.
	    /// </summary>
	    [Obsolete("Use GetMasterProductLineName(int productLineIncludeID, IFirmwareConfiguration fwConfig, Style style) passing in style", true)]
	    public static string GetMasterProductLineName(int masterProductLineIncludeID, IFirmwareConfiguration firmwareConfig)
	    {
            string result = GetMasterProductLineName(masterProductLineIncludeID, 0);
	        ModifiedNaming isModifiedNaming = GetModifiedNaming(firmwareConfig, 0);

	        return MasterProductLineName(masterProductLineIncludeID, result, isModifiedNaming);
	    }

        /// <summary>
        /// Used by two GetMasterProductLineName functions to modify master product line names to accommodate new firmware
        /// </summary>
        /// <param name="masterProductLineIncludeID">Master product line being modified.</param>
        /// <param name="name">Name to be modified.</param>
        /// <param name="modifiedNaming">Type of modification to do.</param>
	    private static string MasterProductLineName(int masterProductLineIncludeID, string name, ModifiedNaming modifiedNaming, int catalogID = -1)
	    {
	        // Only the two firmware-driven cases can rewrite the name; None returns the input name
	        // untouched. Every caller in this class omits catalogID, so -1 is what reaches
	        // UseIICinProductSelectionName.
	        switch (modifiedNaming)
	        {
	            case ModifiedNaming.DenverOrDuluthFirmware:
	                // The rewrite happens only when the target audience string contains one
	                // particular group name and the ID is between 574 and 579 inclusive. The six
	                // IDs map in pairs onto three fixed literals; for example 576 and 577 get the
	                // same one. Any other audience or ID keeps the translated name.
	                if (TranslationManager.TargetAudience.Contains("Prinovan Group") && masterProductLineIncludeID >= 574 && masterProductLineIncludeID <= 579)
	                {
                        // Prinovan wants to see their names for Lucca rather than Groot, so it gets messy
                        switch(masterProductLineIncludeID)
                        {
                            case 574:
                            case 575:
                                name = "AGXst 325";
                                break;
                            case 576:
                            case 577:
                                name = "AGXst 245";
                                break;
                            case 578:
                            case 579:
                                name = "AGXst 165";
                                break;
                        }
	                }
	                break;
	            case ModifiedNaming.SoundLens1Firmware:
	            case ModifiedNaming.SoundLens2Firmware:

	                // fix for bug :PB-9883
	                if (!AudiologyInstrumentConfigExtensions.UseIICinProductSelectionName(catalogID))
	                {

	                    // The key template takes the master product line ID, so ID 609 gives
	                    // "PC_MASTERPRODUCTLINE_609_SOUNDLENS". SoundLens1 uses the plain key and
	                    // SoundLens2 uses the key ending in "2".
	                    string translationKey;

	                    // some master product lines had acan ful. 
	                    if (modifiedNaming == ModifiedNaming.SoundLens1Firmware)
	                        translationKey = "PC_MASTERPRODUCTLINE_{0}_SOUNDLENS"; 
	                    else
	                        translationKey = "PC_MASTERPRODUCTLINE_{0}_SOUNDLENS2";

	                    //those ful can have different product line name lookup
	                    switch (masterProductLineIncludeID)
	                    {
	                        // These five IDs use the plain SOUNDLENS key for both firmware kinds,
	                        // overriding the SoundLens2 choice made above.
	                        case 607:
	                        case 609:
	                        case 611:
	                        case 613:
	                        case 615:
	                            translationKey = "PC_MASTERPRODUCTLINE_{0}_SOUNDLENS";
	                            break;
	                    }

	                    string containsMatrixName = string.Format(CultureInfo.InvariantCulture, translationKey,
	                        masterProductLineIncludeID.ToString(CultureInfo.InvariantCulture));

	                    // The lookup result replaces the name only when it is non-empty. A null or
	                    // empty translation falls through to the break, and the base name is
	                    // returned.
	                    string matrixProductLine = PCTranslator.GetString(containsMatrixName);

	                    if (!String.IsNullOrEmpty(matrixProductLine))
	                        return matrixProductLine;
	                }
	                break;
	        }
	        return name;
	    }

	    [Obsolete("Use GetMasterProductLineName(int productLineIncludeID, IFirmwareConfiguration fwConfig, int style) passing in FWConfig", false)]
		public static string GetMasterProductLineName(int masterProductLineIncludeID, int style)
		{
		    return GetMasterProductLineName(masterProductLineIncludeID, new Version(0, 0, 0, 0), style);
		}

        private static string GetMasterProductLineName_internal(int masterProductLineIncludeID, int style)
		{
			// The cache key is "<id>_<style>", so ID 608 with style value 5 gives "608_5". Because
			// the redirect below depends on style, the same ID can cache a different name for each
			// style. The whole lookup, including translator calls, runs under the lock, so callers
			// with different keys still wait on one another.
			string key = masterProductLineIncludeID.ToString(CultureInfo.InvariantCulture) + "_" + style.ToString(CultureInfo.InvariantCulture);
			lock (m_masterProductLineName_Lock)
			{
				if (!m_masterProductLineName.ContainsKey(key))
				{
					// The redirected ID chooses the translation key, but the cache key keeps the
					// caller's ID.
					int masterProductLineIncludeIDMarketing = RedirectMasterProductLineIDForMarketing(masterProductLineIncludeID, style);
					string masterProductLineIncludeIDStr = masterProductLineIncludeIDMarketing.ToString(CultureInfo.InvariantCulture);
					string mplName = PCTranslator.GetString("PC_MASTERPRODUCTLINE_" + masterProductLineIncludeIDStr);
					if (mplName == null)
					{
						// A missing translation is cached as a bracketed unknown placeholder.
						// Later calls return that placeholder until
						// ClearMasterProductLineNameCache runs.
						mplName = string.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_UnknownPlaceholder_1540));
					}
					else
					{
						// Drop the Circuit Feature Abbreviation
						string stringToLookFor = PCTranslator.GetString("PC_CIRCUITFEATURE_ABBREVIATION_4");
						// Cuts the name at the last case-insensitive occurrence of the
						// abbreviation with key suffix 4, using current-culture lowercasing, then
						// trims trailing whitespace. For example, a name "Alpha Beta" with
						// abbreviation "beta" gives index 6, keeps "Alpha " and trims it to
						// "Alpha". Any text after the abbreviation is dropped too.
						int index = mplName.ToLower(CultureInfo.CurrentCulture).LastIndexOf(stringToLookFor.ToLower(CultureInfo.CurrentCulture));
						if (index != -1)
						{
							mplName = mplName.Substring(0, index);
							mplName = mplName.TrimEnd();
						}
					}

					m_masterProductLineName.Add(key, mplName);
				}
				return m_masterProductLineName[key];
			}
		}

        /// <summary>
        /// Redirect 'replacement Master ProductLineIDs' for firmwares that require it. 
        /// Example : 3 ids for Replacement MPL for Unicorn and Finch
        /// </summary>
        private static int RedirectMasterProductLineIDForMarketing(int masterProductLineIncludeID, int style)
        {
            // Starts from the input, so any ID and style pair not listed passes through unchanged,
            // including 0 from an empty database lookup. Only two styles have tables.
            // Style.Display maps 608, 610, 612, 614 and 616 to 657–661 in order, and
            // Style.MicroRIC maps 858–862 to 914–918. No target ID is also a source, so applying
            // the redirect twice, as the product-line-include path does, gives the same result as
            // applying it once.
            int masterProductLineIncludeIDMarketing = masterProductLineIncludeID;
            // If style is CIC then we should display Master ProductLine Name for CIC_2200/2400/2650 as UC/FC/QC
            // for ITC/ITE/CIC_2200/2400/2650 as UF/FF/QF when style is ItcIte
            // for UF ful ids redirect the Master ProductLine Name for UC ful 
            if ((Style)style == Style.Display)
            {
                switch (masterProductLineIncludeID)
                {
                    case 608: masterProductLineIncludeIDMarketing = 657; break;
                    case 610: masterProductLineIncludeIDMarketing = 658; break;
                    case 612: masterProductLineIncludeIDMarketing = 659; break;
                    case 614: masterProductLineIncludeIDMarketing = 660; break;
                    case 616: masterProductLineIncludeIDMarketing = 661; break;
                }
            }
            // for QF ful ids redirect the Master ProductLine Name for QC ful 
            if ((Style)style == Style.MicroRIC)
            {
                switch (masterProductLineIncludeID)
                {
                    case 858: masterProductLineIncludeIDMarketing = 914; break;
                    case 859: masterProductLineIncludeIDMarketing = 915; break;
                    case 860: masterProductLineIncludeIDMarketing = 916; break;
                    case 861: masterProductLineIncludeIDMarketing = 917; break;
                    case 862: masterProductLineIncludeIDMarketing = 918; break;
                }
            }
            return masterProductLineIncludeIDMarketing;
        }

        /// <summary>
        /// The error-obsolete overloads here cannot be compiled against. Every overload funnels
        /// into MasterProductLineNameFromProductLineIncludeId and differs only in which of fwConfig
        /// and version it passes and which style it uses.
        /// </summary>
        [Obsolete("Use GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, IFirmwareConfiguration fwConfig, Style style) passing in fwConfig and style", true)]
		public static string GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID)
		{
			return MasterProductLineNameFromProductLineIncludeId(productLineIncludeID, null, null, 0);
		}

	    [Obsolete("Use GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, IFirmwareConfiguration fwConfig, Style style) passing in style", true)]
	    public static string GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, IFirmwareConfiguration fwConfig)
	    {
	        return MasterProductLineNameFromProductLineIncludeId(productLineIncludeID, fwConfig, null, 0);
        }

	    [Obsolete("Use GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, Version versionInfo, Style style) passing in style", true)]
	    public static string GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, Version versionInfo)
	    {
	        return MasterProductLineNameFromProductLineIncludeId(productLineIncludeID, null, versionInfo, 0);
	    }

        /// <summary>
        /// Style is passed as an int because it becomes part of the cache key and of the redirect
        /// choice.
        /// </summary>
        public static string GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, IFirmwareConfiguration fwConfig, Style style)
        {
            return MasterProductLineNameFromProductLineIncludeId(productLineIncludeID, fwConfig, null, (int)style);
        }

        public static string GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, Version versionInfo, Style style)
        {
            return MasterProductLineNameFromProductLineIncludeId(productLineIncludeID, null, versionInfo, (int)style);
        }

        public static string GetMasterProductLineName_FromProductLineIncludeID(int productLineIncludeID, Style style)
		{
			return MasterProductLineNameFromProductLineIncludeId(productLineIncludeID, null, null, (int)style);
		}

        public static string GetMasterEarmoldProductLineName_FromProductLineIncludeID(int productLineIncludeID)
        {
            return MasterProductLineNameFromProductLineIncludeId(productLineIncludeID, null, null, 0);
        }

	    private static string MasterProductLineNameFromProductLineIncludeId(int productLineIncludeID,
            IFirmwareConfiguration fwConfig, Version version, int style)
	    {
            string productLineString = productLineIncludeID.ToString(CultureInfo.InvariantCulture);
	        if (fwConfig != null)
	        {
	            productLineString += fwConfig.ToString();
	        }

            if (version != null)
            {
                productLineString += version.ToString();
            }
			// hack - this won't work for other product line styles
			productLineString = productLineString + "_" + style.ToString(CultureInfo.InvariantCulture);

			lock (m_productLineIncludeName_Lock)
			{
				// When the target audience contains the group name checked in
				// MasterProductLineName, the cache is bypassed for both reading and writing. The
				// name is rebuilt from the database on every call and returned without being
				// stored, which keeps audience-specific names out of the shared dictionary.
				if (!m_productLineIncludeName.ContainsKey(productLineString) || TranslationManager.TargetAudience.Contains("Prinovan Group"))
				{
					// If the lookup returns no row, the master ID stays 0 and is passed on like
					// any other ID. Only the first column of the first row is read.
					int masterProductLineIDUT = 0;
					AudiologyDataFactory factory = new AudiologyDataFactory();
					IAudiologyNamingData namingDataCOM =
						   (IAudiologyNamingData)factory.Create("IAudiologyNamingData");
					using (IDataReader dr = namingDataCOM.LookupMasterProductLineForProductLineInclude(productLineIncludeID))
					{
						if (dr.Read())
						{
							masterProductLineIDUT = dr.GetInt32(0);
						}
					}
					// The redirect runs here and again inside GetMasterProductLineName_internal.
					// Because no redirect target is also a source, the second pass changes
					// nothing.
					int masterProductLineIncludeIDMarketing = RedirectMasterProductLineIDForMarketing(masterProductLineIDUT, style);
					string name = string.Empty;
					if (fwConfig != null)
					{
					    name = GetMasterProductLineName(masterProductLineIncludeIDMarketing, fwConfig, style);
					}
                    else if (version != null)
					{
					    name = GetMasterProductLineName(masterProductLineIncludeIDMarketing, version, style);
					}
					else
					{
                        name = GetMasterProductLineName(masterProductLineIncludeIDMarketing, new Version(0, 0, 0, 0), style);
					}

					if (!TranslationManager.TargetAudience.Contains("Prinovan Group"))
					{
						m_productLineIncludeName.Add(productLineString, name);
					}
					else
					{
						return name;
					}
				}
				// Reached for a key that was already cached or has just been added. The lock is
				// still held, so ClearMasterProductLineNameCache cannot remove the entry in
				// between.
				return m_productLineIncludeName[productLineString];
			}
		}

		/// <summary>
		/// Given a Product Line Include ID, 
		/// return the Product Line Include ID as it is marketed in SOHO.
		/// This is based on style, so we are getting a number back that is assigned for marketing.
		/// </summary>
		/// <param name="productLineIncludeID">Product Line Include ID</param>
		/// <param name="style">The Style ID number</param>
		/// <returns>The MasterProductLineID, as it is assigned by Marketing.</returns>
		private static int MasterProductLineIdFromProductLineIncludeId(int productLineIncludeID, int style)
		{
			//Keep a cache here sorted by productLineIncludeID and style 
			string productLineString = productLineIncludeID.ToString(CultureInfo.InvariantCulture);
			// Uses the key shape "<productLineIncludeID>_<style>" without firmware text, stored in
			// its own int dictionary. A product line with no master row caches 0 for good, because
			// ClearMasterProductLineNameCache never touches this dictionary.
			productLineString = productLineString + "_" + style.ToString(CultureInfo.InvariantCulture);
			int masterProductLineIncludeID = 0;

			lock (m_productLineIncludeId_Lock)
			{
				if (!m_productLineIncludeId.ContainsKey(productLineString))
				{
					AudiologyDataFactory factory = new AudiologyDataFactory();
					IAudiologyNamingData namingDataCOM =
						   (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

					using (IDataReader dr = namingDataCOM.LookupMasterProductLineForProductLineInclude(productLineIncludeID))
					{
						if (dr.Read())
						{
							masterProductLineIncludeID = dr.GetInt32(0);
						}
					}

					// The stored value is the redirected ID, so the Supports* checks that call
					// this method compare against the redirected IDs. The Style.MicroRIC redirect
					// applies only to the checks that look up under that style.
					masterProductLineIncludeID = RedirectMasterProductLineIDForMarketing(masterProductLineIncludeID, style);

					m_productLineIncludeId.Add(productLineString, masterProductLineIncludeID);
				}
				return m_productLineIncludeId[productLineString];
			}
		}

		/// <summary>
		/// Gets the catalog name that may be tagged as untranslatable
		/// </summary>
		/// <param name="productLineIncludeID">The PLID of the instrument selected in catalog wizard</param>
		/// <returns>The untranslated catalog name, does not use any code for "Unknown Catalog Placeholder"</returns>
		public static string GetUntranslatedCatalogNameForProductLineInclude(int productLineIncludeID)
		{
			// Falls back to a fixed English literal when no row comes back; no translation or
			// bracketed placeholder is used. Nothing is cached, so each call creates a data object
			// and runs a query.
			string catalogName = "Unknown Catalog";
			AudiologyDataFactory factory = new AudiologyDataFactory();
			IAudiologyNamingData namingDataCOM =
				   (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

			using (IDataReader dr = namingDataCOM.LookupUntranslatedCatalogNameForProductLineInclude(productLineIncludeID))
			{
				if (dr.Read())
				{
					catalogName = dr.GetString(0);
				}
			}
			return catalogName;
		}

		/// <summary>
		/// Gets the catalog name that may be tagged as untranslatable
		/// </summary>
		/// <param name="catalogID">The CatalogId of the instrument selected in catalog wizard</param>
		/// <returns>The untranslated catalog name, does not use any code for "Unknown Catalog Placeholder"</returns>
		public static string GetUntranslatedCatalogNameForCatalogID(int catalogID)
		{
			// Follows the same pattern as the product-line variant but looks up by catalog ID. It
			// is also uncached.
			string catalogName = "Unknown Catalog";
			AudiologyDataFactory factory = new AudiologyDataFactory();
			IAudiologyNamingData namingDataCOM =
				   (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

			using (IDataReader dr = namingDataCOM.LookupUntranslatedCatalogNameForCatalogID(catalogID))
			{
				if (dr.Read())
				{
					catalogName = dr.GetString(0);
				}
			}
			return catalogName;
		}

		[Obsolete("Use GetStyleNameForProductLineAndCircuitFeaturePackage(int styleID, int fitDepthID, int productLineIncludeID) passing in productLineIncludeID",true)]
        public static string GetStyleName(int styleID, int fitDepthID)
        {
            // Obsolete as an error. For ITCMicroFit it appends the fit depth code to the style
            // name.
            if ((Style)styleID == Style.ITCMicroFit)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetStyleNameForProductLineAndCircuitFeaturePackage(styleID, 0, 0), GetFitDepth(fitDepthID));
            }

            return GetStyleName(styleID);
        }

        [Obsolete("Use GetStyleNameForProductLineAndCircuitFeaturePackage(int styleID, int fitDepthID, int productLineIncludeID, int circuitFeaturePackageID)",true)]
        public static string GetStyleNameForProductLine(int styleID, int fitDepthID, int productLineIncludeID)
        {
            if ((Style)styleID == Style.ITCMicroFit)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetStyleNameForProductLineAndCircuitFeaturePackage(styleID, productLineIncludeID, 0), GetFitDepth(fitDepthID));
            }

            return GetStyleNameForProductLineAndCircuitFeaturePackage(styleID, productLineIncludeID, 0);
        }


        public static string GetStyleNameForProductLineAndCircuitFeaturePackage(int styleID, int fitDepthID, int productLineIncludeID, int circuitFeaturePackageID)
        {
            // For ITCMicroFit the style name is followed by a space and the code from GetFitDepth,
            // so FitDepth.Deep gives "<style> 2". Other styles ignore fitDepthID. The inner call
            // has three int arguments, so it binds to the three-parameter overload and does not
            // recurse into this one.
            if ((Style)styleID == Style.ITCMicroFit)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetStyleNameForProductLineAndCircuitFeaturePackage(styleID, productLineIncludeID, circuitFeaturePackageID), GetFitDepth(fitDepthID));
            }

            return GetStyleNameForProductLineAndCircuitFeaturePackage(styleID, productLineIncludeID, circuitFeaturePackageID);
        }

        private static string GetFitDepth(int fitDepthID)
        {
            // Shallow maps to "1" and Deep to "2". Every other value, including an unknown ID,
            // maps to "A".
            switch ((FitDepth)fitDepthID)
            {
                case FitDepth.Shallow:
                    return "1";

                case FitDepth.Deep:
                    return "2";

                default:
                    return "A";
            }
        }

      
        [Obsolete("Use GetStyleNameForProductLineAndCircuitFeaturePackage(int styleID, int productLineIncludeID, int circuitFeaturePackageID) passing in productLineIncludeID and circuitFeaturePackage",true)]
        public static string GetStyleName(int styleID)
        {
            // Obsolete as an error. A null translation becomes the same bracketed unknown-object
            // placeholder used by the current style methods.
            string styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture));
            if (styleName == null)
            {
                return string.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_UnknownObject_1542));
            }
            return styleName;
        }

		[Obsolete("Use GetStyleNameForProductLineAndCircuitFeaturePackage(int styleID, int productLineIncludeID, int circuitFeaturePackageID)",true)]
		public static string GetStyleNameForProductLine(int styleID, int productLineIncludeID)
		{
            string styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture));

			if ((Style)styleID == Style.MicroRIC && SupportsMicroRic312t(productLineIncludeID, 0))
			{
				styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_microT");
			}

			if (styleName == null)
			{
				return string.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_UnknownObject_1542));
			}
			return styleName;
		}

        public static string GetStyleNameForProductLineAndCircuitFeaturePackage(int styleID, int productLineIncludeID, int circuitFeaturePackageID)
        {
            // Starts with the base "PC_STYLE_<id>" translation and may replace it with one
            // variant. For MicroRIC the checks run in the order microT, T, micro, R, and the first
            // match wins. microT and T never both hold, because package 341 enables only T. Each
            // check may query the database for the style-specific master product line ID.
            string styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture));
            if ((Style)styleID == Style.MicroRIC)
            {
                if (SupportsMicroRic312t(productLineIncludeID, circuitFeaturePackageID))
                {
                    // If a variant key has no translation, null replaces the base name. The method
                    // then returns the unknown-object placeholder rather than the base style name.
                    styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_microT");
                }
                else if (SupportsRic312t(productLineIncludeID, circuitFeaturePackageID))
                {
                    styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_T");
                }
                else if (SupportsMicroRic312(productLineIncludeID))
                {
                    styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_micro");
                }
                else if (SupportsRicRechargeable(productLineIncludeID, circuitFeaturePackageID))
                {
                    styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_R");
                }
            }
            else if ((Style)styleID == Style.Bte)
            {
                // BTE is checked only for the rechargeable variant.
                if (SupportsBTERechargeable(productLineIncludeID, circuitFeaturePackageID))
                {
                    styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_R");
                }
            }
            else if ((Style)styleID == Style.Micro || (Style)styleID == Style.ItcIte || (Style)styleID == Style.Mini)
            {
                // Micro, ItcIte and Mini share one check that tests all three custom styles. A
                // product line that is rechargeable under any of them gets the "_R" key for
                // whichever of the three styles is requested.
                if (SupportsCustomRechargeable(productLineIncludeID, circuitFeaturePackageID))
                {
                    styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_R");
                }
            }
            // Reached with null when the base key or the chosen variant key has no translation.
            if (styleName == null)
            {
                return string.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_UnknownObject_1542));
            }
            return styleName;
        }

        [Obsolete("Use GetStyleNameForMasterProductLineAndCircuitFeaturePackage(int styleID, int masterProductLineIncludeID, int circuitFeaturePackageID)",true)]
        public static string GetStyleNameForMasterProductLine(int styleID, int masterProductLineIncludeID)
        {
            string styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture));

            // Obsolete as an error. Only the microT variant is checked, with package 0.
            if ((Style)styleID == Style.MicroRIC && SupportsMicroRic312tFromMPL(masterProductLineIncludeID, 0))
            {
                styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_microT");
            }
            
            if (styleName == null)
            {
                return string.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_UnknownObject_1542));
            }
            return styleName;
        }

        public static bool SupportsMicroRic312FromProductFamily(ProductFamily family)
        {
            // Decided only by the ProductFamily extension predicates, with no IDs or database
            // lookup.
            if(family.IsGorillaProductFamily() || family.IsIndriProductFamily()) return true;
            return false;
        }

        public static string GetStyleNameForMasterProductLineAndCircuitFeaturePackage(int styleID, int masterProductLineIncludeID, int circuitFeaturePackageID)
        {
            // Works like the product-line method but takes a master product line ID directly, with
            // no database lookup or redirect. Only the microT and T variants are checked, so the
            // micro and rechargeable keys never appear here.
            string styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture));

            if ((Style)styleID == Style.MicroRIC)
            {
                if (SupportsMicroRic312tFromMPL(masterProductLineIncludeID, circuitFeaturePackageID))
                {
                   styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_microT");
                }
                else if(SupportsRic312tFromMPL(masterProductLineIncludeID, circuitFeaturePackageID))
                {
                   styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture) + "_T");
                }
            }
            if (styleName == null)
            {
                return string.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_UnknownObject_1542));
            }
            return styleName;
        }

        /// <summary>
        /// Determine if this product line supports micro RIC 312.
        /// Product Lines Include IDs for micro RIC 3 Mic, micro RIC R and micro RIC 312t.
        /// Earmolds returned as false.
        /// </summary>
        /// <param name="productLineIncludeID">Product Line Include ID</param>
        /// <returns>true if this is a product line that supports micro RIC 312</returns>
        public static bool SupportsMicroRic312(int productLineIncludeID)
        {
            // Looks up under Style.MicroRIC, so the 858–862 to 914–918 redirect is applied before
            // the list is checked.
            int masterProductLineIncludeID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, (int)Style.MicroRIC);
            return SupportsMicroRic312FromMPL(masterProductLineIncludeID);
        }

        public static bool SupportsMicroRic312FromMPL(int masterProductLineID)
        {
            // Returns true only for the IDs in the case labels below. Every other ID, including 0
            // from an empty lookup, returns false. A new master product line needs a new case
            // label above the return.
            switch (masterProductLineID)
            {
                // Phoenix
                case 653: //micro RIC 3 Mic Phoenix
                case 654: //micro RIC R Phoenix
                case 655: //micro RIC 312t Phoenix

                // Crocodile
                case 742: //Crocodile micro RIC 3 Mic
                case 743: //Crocodile micro RIC 312t

                // Castor Oil
                case 1189:  //Castor Oil micro RIC 312 RT lvl_0/fshing_lvl_0/rtcic
                case 1190:  //Castor Oil micro RIC 312 RT hg
                case 1191:  //Castor Oil micro RIC 312 RT lvl_3/fshing_lvl_1
                case 1192:  //Castor Oil micro RIC 312 R lvl_0/fshing_lvl_0/rtcic
                case 1193:  //Castor Oil micro RIC 312 R hg
                case 1194:  //Castor Oil micro RIC 312 R lvl_3/fshing_lvl_1
                case 1195:  //Castor Oil micro RIC 312 T lvl_0/fshing_lvl_0/rtcic
                case 1196:  //Castor Oil micro RIC 312 T hg
                case 1197:  //Castor Oil micro RIC 312 T lvl_3/fshing_lvl_1
                case 1198:  //Castor Oil micro RIC 312

                    // King / Prince
                case 1236:					//micro RIC312 T R0
                case 1237:					//micro RIC312 T HG
                case 1238:					//micro RIC312 T R3
                case 1239:					//micro RIC312 R R0
                case 1240:					//micro RIC312 R HG
                case 1241:					//micro RIC312 R R3
                case 1242:					//micro RIC312 T R0
                case 1243:					//micro RIC312 T HG
                case 1244:					//micro RIC312 T R3
                case 1245:					//micro RIC312

                // Chili/Cayenne
                case 1293: //micro RIC R 312
                case 1294: //micro RIC R 312
                case 1295: //micro RIC 312 3 Mic
                case 1296: //micro RIC 312 312t
                case 1297: //micro RIC 312 3 Mic

                // Pepper
                case 1310: //micro RIC R 312
                case 1311: //micro RIC R 312
                case 1312: //micro RIC 312 3 Mic
                case 1313: //micro RIC 312 312t
                case 1314: //micro RIC 312 3 Mic

                // Watermelon / Cosmos
                case 1406: //MicroRIC R 312 RT lvl_0/fshing_lvl_0/rtcic
                case 1407: //MicroRIC R 312 RT hg
                case 1408: //MicroRIC R 312 RT lvl_3/fshing_lvl_1
                case 1409: //MicroRIC R 312 RT LVLATHG 
                case 1410: //MicroRIC R 312 R LVLATHG 
                case 1411: //MicroRIC 312 T LVLATHG 
                case 1412: //MicroRIC 312 T LVLATHG 
                case 1413: //MicroRIC 312 R LVLATHG 
                case 1414: //MicroRIC 312
                case 1415: //MicroRIC 312
                    
                // Bittersweet
                case 1453: //MicroRIC R 312 RT lvl_0/fshing_lvl_0/rtcic
                case 1454: //MicroRIC R 312 RT hg
                case 1455: //MicroRIC R 312 RT lvl_3/fshing_lvl_1
                case 1456: //MicroRIC R 312 RT LVLATHG 
                case 1457: //MicroRIC R 312 R LVLATHG 
                    return true;

                default:
                    return false;
            }
        }

        public static bool SupportsRicRechargeable(int productLineIncludeID, int circuitFeaturePackage)
        {
            // Looks up under Style.MicroRIC like the micro checks. circuitFeaturePackage is passed
            // on, but the list check ignores it.
            int masterProductLineIncludeID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, (int)Style.MicroRIC);

            return SupportsRicRechargeableFromMPL(masterProductLineIncludeID, circuitFeaturePackage);
        }

        public static bool SupportsBTERechargeable(int productLineIncludeID, int circuitFeaturePackage)
        {
            // Looks up under Style.Bte, which has no redirect table, so the raw master product
            // line ID is checked.
            int masterProductLineIncludeID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, (int)Style.Bte);

            return SupportsBTERechargeableFromMPL(masterProductLineIncludeID, circuitFeaturePackage);
        }

        public static bool SupportsCustomRechargeable(int productLineIncludeID, int circuitFeaturePackage)
        {
            //check CIC
            int style = (int)Style.Micro;
            // All three lookups run even when an earlier one is true, because the results are
            // combined only at the end. On a cold cache that means three database queries, each
            // then cached under its own style key.
            int masterProductLineIncludeID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, style);
            bool cic = SupportsCustomRechargeableFromMPL(masterProductLineIncludeID, circuitFeaturePackage);

            //check ITC
            style = (int)Style.ItcIte;
            int itcID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, style);
            bool itc = SupportsCustomRechargeableFromMPL(itcID, circuitFeaturePackage);

            //check ITE
            style = (int)Style.Mini;
            int iteID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, style);
            bool ite = SupportsCustomRechargeableFromMPL(iteID, circuitFeaturePackage);

            return cic || itc || ite;
        }

        public static bool SupportsMicroRic312t(int productLineIncludeID, int circuitFeaturePackage)
        {
            // Looks up under Style.MicroRIC; the result depends on the package as described in
            // SupportsMicroRic312tFromMPL.
            int masterProductLineIncludeID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, (int)Style.MicroRIC);

            return SupportsMicroRic312tFromMPL(masterProductLineIncludeID, circuitFeaturePackage);
        }

        public static bool SupportsRic312t(int productLineIncludeID, int circuitFeaturePackage)
        {
            // Uses the same Style.MicroRIC lookup as SupportsMicroRic312t; only the package rule
            // decides which of the two returns true.
            int masterProductLineIncludeID = MasterProductLineIdFromProductLineIncludeId(productLineIncludeID, (int)Style.MicroRIC);

            return SupportsRic312tFromMPL(masterProductLineIncludeID, circuitFeaturePackage);    
        }

        public static bool SupportsRicRechargeableFromMPL(int masterProductLineIncludeID, int circuitFeaturePackage)
        {
            // Ignores circuitFeaturePackage, so list membership alone decides.
            if(MasterProductLinesThatSupportRICRechargeable.Contains(masterProductLineIncludeID))
                return true;

            return false;
        }

        public static bool SupportsBTERechargeableFromMPL(int masterProductLineIncludeID, int circuitFeaturePackage)
        {
            // Ignores circuitFeaturePackage; only the BTE list decides.
            if (MasterProductLinesThatSupportBTERechargeable.Contains(masterProductLineIncludeID))
                return true;

            return false;
        }

        public static bool SupportsCustomRechargeableFromMPL(int masterProductLineIncludeID, int circuitFeaturePackage)
        {
            // Ignores circuitFeaturePackage; only the custom list decides.
            if (MasterProductLinesThatSupportCustomRechargeable.Contains(masterProductLineIncludeID))
                return true;

            return false;
        }

        public static bool SupportsMicroRic312tFromMPL(int masterProductLineIncludeID, int circuitFeaturePackage)
        {
            // Earl+Wait Times amendment - never supported micro 312t
            if (circuitFeaturePackage == 341) return false;

            // For any other package, returns true only for 836, 849–857 and 904–913.
            switch (masterProductLineIncludeID)
            {

                // Belgian Waffle/Elderberry DCOM
                case 836:					// ID 836 Belgian Waffle/Elderberry SDCOM micro RIC 312t RT lvl_0/fshing_lvl_0/rtcic
                // Cheddar
                case 849:
                case 850:
                case 851:
                case 852:
                case 853:
                case 854:
                case 855:
                case 856:
                case 857:
                // Potatoes
                case 904:
                case 905:
                case 906:
                case 907:
                case 908:
                case 909:
                case 910:
                case 911:
                case 912:
                case 913:
                    return true;
                default:
                    return false;
            }
        }

        public static bool SupportsRic312tFromMPL(int masterProductLineIncludeID, int circuitFeaturePackage)
        {
            // Earl+Wait Times amendment - never supported micro 312t
            if (circuitFeaturePackage == 341)
            {
                // Mirrors SupportsMicroRic312tFromMPL: the same IDs return true, but only when the
                // package is 341. For any pair at most one of the two methods is true. For
                // example, ID 850 with package 341 gives T, and with any other package gives
                // microT.
                switch (masterProductLineIncludeID)
                {

                    // Belgian Waffle/Elderberry DCOM
                    case 836: // RIC 312t RT lvl_0/fshing_lvl_0/rtcic
                    // Cheddar
                    case 849:
                    case 850:
                    case 851:
                    case 852:
                    case 853:
                    case 854:
                    case 855:
                    case 856:
                    case 857:
                    // Potatoes
                    case 904:
                    case 905:
                    case 906:
                    case 907:
                    case 908:
                    case 909:
                    case 910:
                    case 911:
                    case 912:
                    case 913:
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        public static string GetStyleNameExcludeNumber(int styleID)
        {
            // A missing translation returns the placeholder before any digit search.
            string styleName = PCTranslator.GetString("PC_STYLE_" + styleID.ToString(CultureInfo.InvariantCulture));
            if (styleName == null)
            {
                return string.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_UnknownObject_1542));
            }

            // Finds the first ASCII digit. For "BTE 312" the digit is at index 4 and the first
            // space at 3, so "BTE" is returned without the space. When the first space is not
            // right before the digit, the cut is at the digit and any earlier space stays: "micro
            // RIC 312" gives "micro RIC " with a trailing space. A name that starts with a digit
            // or has none is returned whole.
            int numIndex = styleName.IndexOfAny(new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' });

            if (numIndex > 0)
            {
                //for the names that have a space separating the number and the next characters before the number (eg, BTE 312)
                //say them without the space. (eg, "BTE 312" will be returned as "BTE")
                int spaceIndex = styleName.IndexOf(' ');
                if (spaceIndex == numIndex - 1)
                {
                    return styleName.Substring(0, spaceIndex);
                }

                return styleName.Substring(0, numIndex);
            }

            return styleName;
        }

		public static string GetProductLineInclude_Style_CircuitFeaturePackage(int productLineIncludeID, int styleID, int circuitFeaturePackageID)
        {
            return string.Format(CultureInfo.CurrentCulture, AudiologyTranslator
                .GetString(AudiologyStringKeys.Audiology_UpdatingProduct_1538),
                GetMasterProductLineName_FromProductLineIncludeID(productLineIncludeID, (Style)styleID),
                GetStyleNameForProductLineAndCircuitFeaturePackage(styleID, productLineIncludeID, circuitFeaturePackageID),
                GetCircuitFeaturePackageDescription(circuitFeaturePackageID)).TrimEnd();
        }

	    public static string GetProductLineInclude_Style_CircuitFeaturePackage(int productLineIncludeID,
            IFirmwareConfiguration fwConfig, int styleID, int circuitFeaturePackageID)
	    {
            // Same as the overload above, except the product line part uses configuration-based
            // firmware naming. The style and package parts do not depend on firmware.
            return string.Format(CultureInfo.CurrentCulture, AudiologyTranslator
                .GetString(AudiologyStringKeys.Audiology_UpdatingProduct_1538),
                GetMasterProductLineName_FromProductLineIncludeID(productLineIncludeID, fwConfig, (Style)styleID),
                GetStyleNameForProductLineAndCircuitFeaturePackage(styleID, productLineIncludeID, circuitFeaturePackageID),
                GetCircuitFeaturePackageDescription(circuitFeaturePackageID)).TrimEnd();
        }

        [Obsolete("Use GetMasterProductLine_Style_CircuitFeaturePackage(int productLineIncludeID, IFirmwareConfiguration fwConfig, int style, int circuitFeaturePackageID) passing in fwConfig",true)]
        public static string GetMasterProductLine_Style_CircuitFeaturePackage(int masterProductLineIncludeID, int styleID, int circuitFeaturePackageID)
        {
            // Obsolete as an error. It uses the warning-obsolete (int, int) name overload.
            return string.Format(CultureInfo.CurrentCulture, AudiologyTranslator
                .GetString(AudiologyStringKeys.Audiology_UpdatingProduct_1538),
                GetMasterProductLineName(masterProductLineIncludeID, styleID),
                GetStyleNameForMasterProductLineAndCircuitFeaturePackage(styleID, masterProductLineIncludeID, circuitFeaturePackageID),
                GetCircuitFeaturePackageDescription(circuitFeaturePackageID)).TrimEnd();
        }

	    public static string GetMasterProductLine_Style_CircuitFeaturePackage(int masterProductLineIncludeID,
            IFirmwareConfiguration fwConfig, int styleID, int circuitFeaturePackageID)
	    {
            // Takes a master product line ID directly, so the name skips the product-line-include
            // lookup. The style part uses the master product line style method, which knows only
            // the microT and T variants.
            return string.Format(CultureInfo.CurrentCulture, AudiologyTranslator
                .GetString(AudiologyStringKeys.Audiology_UpdatingProduct_1538),
                GetMasterProductLineName(masterProductLineIncludeID, fwConfig, styleID),
                GetStyleNameForMasterProductLineAndCircuitFeaturePackage(styleID, masterProductLineIncludeID, circuitFeaturePackageID),
                GetCircuitFeaturePackageDescription(circuitFeaturePackageID)).TrimEnd();
        }

        public static string GetProductLine_Style_CircuitFeaturePackage(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Reads the three IDs from the configuration and passes no firmware data.
            return GetProductLineInclude_Style_CircuitFeaturePackage(audiologyInstrumentConfig.ProductLineIncludeID,
                audiologyInstrumentConfig.StyleID, audiologyInstrumentConfig.CircuitFeaturePackageID);
        }

        public static string GetProductLine_Style_CircuitFeaturePackage(IAudiologyIdentityMda audiologyIdentity)
        {
            // The explicit cast throws InvalidCastException for any IAudiologyIdentityMda that is
            // not AudiologyIdentityMdaV1 or a subclass of it.
            var identity = (AudiologyIdentityMdaV1)audiologyIdentity;

            return GetProductLineInclude_Style_CircuitFeaturePackage(identity.ProductLineId,
                identity.StyleId, identity.CircuitFeaturePackageId);
        }


		/// <summary>
		/// Reverts to long description.
		/// </summary>
		/// <returns>An Abbreviated string with the Features in this CircuitFeaturePackage that must be supported, with
		/// a translation applied.</returns>
		/// <remarks>Current Example: Tel-Vol-Dir-2V-IITC
		/// Wish... Example: Tel-Vol-2V</remarks>
        public static string GetCircuitFeaturePackageDescription(int circuitFeaturePackageID)
        {
            // The check and the fill both run under the description lock.
            // CacheAllStringsForCircuitFeaturePackageID takes that same lock again, which C#
            // allows on the same thread. If the fill throws, nothing is cached and the indexer is
            // never reached.
            string key = circuitFeaturePackageID.ToString(CultureInfo.InvariantCulture);
            lock (m_circuitFeaturePackageDescriptions_Lock)
            {
                if (!m_circuitFeaturePackageDescriptions.ContainsKey(key))
                {
                    CacheAllStringsForCircuitFeaturePackageID(circuitFeaturePackageID);
                }

                return m_circuitFeaturePackageDescriptions[key];
            }
        }

        /// <summary>
        /// Return the Memory full text.
        /// </summary>
        public static string GetTextMemory(int circuitFeaturePackageID)
        {
            string key = circuitFeaturePackageID.ToString(CultureInfo.InvariantCulture);

            // Returns "" when the package has no memory feature, because the fill stores an empty
            // string rather than leaving the key out.
            lock (m_circuitFeaturePackageDescriptions_Lock)
            {
                if (!m_memoryFullTextStrings.ContainsKey(key))
                {
                    CacheAllStringsForCircuitFeaturePackageID(circuitFeaturePackageID);
                }

                return m_memoryFullTextStrings[key];
            }
        }

        /// <summary>
        /// Return the Directional full text.
        /// </summary>
        public static string GetTextDirectional(int circuitFeaturePackageID)
        {
            // Returns "" when neither feature 4 nor feature 13 is in the package. Otherwise it
            // returns one fixed full text, whichever of the two IDs appeared.
            string key = circuitFeaturePackageID.ToString(CultureInfo.InvariantCulture);

            lock (m_circuitFeaturePackageDescriptions_Lock)
            {
                if (!m_directionalFullText.ContainsKey(key))
                {
                    CacheAllStringsForCircuitFeaturePackageID(circuitFeaturePackageID);
                }

                return m_directionalFullText[key];
            }
        }

        /// <summary>
        /// Return the Telephone or Coil full text.
        /// </summary>
        public static string GetTextTelephoneOrCoil(int circuitFeaturePackageID)
        {
            // Returns "" when no feature from 1, 2, 8, 9, 10, 11 or 86 appears. Features 8, 9 and
            // 11 have their own translated texts, and the rest give a missing-translation marker.
            string key = circuitFeaturePackageID.ToString(CultureInfo.InvariantCulture);

            lock (m_circuitFeaturePackageDescriptions_Lock)
            {
                if (!m_coilFullText.ContainsKey(key))
                {
                    CacheAllStringsForCircuitFeaturePackageID(circuitFeaturePackageID);
                }

                return m_coilFullText[key];
            }
        }

        /// <summary>
        /// Return the Volume Control full text.
        /// </summary>
        public static string GetTextVolumeControl(int circuitFeaturePackageID)
        {
            // Returns the distinct volume-control group texts joined by " + ", or "" when the
            // package contributed none.
            string key = circuitFeaturePackageID.ToString(CultureInfo.InvariantCulture);

            lock (m_circuitFeaturePackageDescriptions_Lock)
            {
                if (!m_VCFullText.ContainsKey(key))
                {
                    CacheAllStringsForCircuitFeaturePackageID(circuitFeaturePackageID);
                }

                return m_VCFullText[key];
            }
        }

        /// <summary>
        /// Call this to cache the lots of strings that we need.
        /// </summary>
        private static void CacheAllStringsForCircuitFeaturePackageID(int circuitFeaturePackageID)
        {
            // Reads every circuit feature ID in the package and sorts each into one of four
            // groups: telecoil or coil, volume control, memory, directional. Each group keeps an
            // abbreviation from "PC_CIRCUITFEATURE_ABBREVIATION_<id>" and a full text. A later row
            // in the same group overwrites an earlier one, except volume-control full texts, which
            // build up in a set.
            string key = circuitFeaturePackageID.ToString(CultureInfo.InvariantCulture);

            string memory = "";
            string directional = "";
            string telCoil = "";
            string volumeControl = "";

            string memoryFullTextString = "";
            string directionalFullTextString = "";

            string telecoilFullTextString = "";

            HashSet<string> vcFullText = new HashSet<string>();
            // -1 marks that no rows were read. After the loop it separates an empty package from
            // one with features.
            int circuitFeatureID = -1;

            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyNamingData namingDataCOM = (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

            using (IDataReader dr = namingDataCOM.LookupCircuitFeaturesForOnePackage(circuitFeaturePackageID))
            {
                while (dr.Read())
                {
                    circuitFeatureID = dr.GetInt32(0);
                    switch (circuitFeatureID)
                    {
                        case 1:
                        case 2:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 86:
                            // A null translation becomes a visible marker that already ends in a
                            // space. A non-empty one gets one trailing space. An empty translation
                            // stays empty and adds nothing to the description.
                            telCoil = PCTranslator.GetString("PC_CIRCUITFEATURE_ABBREVIATION_" + circuitFeatureID.ToString(CultureInfo.InvariantCulture));
                            if (telCoil == null)
                            {
                                telCoil = ("<Missing CircuitFeature " + circuitFeatureID.ToString(CultureInfo.InvariantCulture) + " translation> ");
                            }
                            else if (telCoil.Length > 0)
                            {
                                telCoil = telCoil + " ";
                            }
                            // Only 8, 9 and 11 have translated full texts. 1, 2, 10 and 86 get a
                            // missing-translation marker instead.
                            if (circuitFeatureID == 8)
                                telecoilFullTextString = AudiologyTranslator
                                    .GetString(AudiologyStringKeys.Audiology_CircuitFeature_Telecoil_1579);
                            else if (circuitFeatureID == 9)
                                telecoilFullTextString = AudiologyTranslator
                                    .GetString(AudiologyStringKeys.Audiology_CircuitFeature_bme_TelecoilxG_1580);
                            else if (circuitFeatureID == 11)
                                telecoilFullTextString = AudiologyTranslator
                                    .GetString(AudiologyStringKeys.Audiology_CircuitFeature_Wireless_1581);
                            else
                                telecoilFullTextString = string.Format(CultureInfo.InvariantCulture, "<Missing translation for CircuitFeatures.{0}.", ((Style)circuitFeatureID).ToString());
                            break;

                        case 3:
                        case 87:
                        case 89:
                        case 91:
                        case 92:
                        case 94:
                        case 95:
                            volumeControl = PCTranslator.GetString("PC_CIRCUITFEATURE_ABBREVIATION_" + circuitFeatureID.ToString(CultureInfo.InvariantCulture));
                            if (volumeControl == null)
                            {
                                volumeControl = ("<Missing CircuitFeature " + circuitFeatureID.ToString(CultureInfo.InvariantCulture) + " translation> ");
                            }
                            else if (volumeControl.Length > 0)
                            {
                                volumeControl = volumeControl + " ";
                            }
                            // Every ID in this group adds a full text. 87 has its own text; 89, 92
                            // and 94 share one; 91 and 95 each have their own; 3 adds the VC text.
                            // The set removes duplicates, so 89 and 92 together add one entry.
                            if (circuitFeatureID == 87)
                            {
                                vcFullText.Add(AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_MicroRIC312t_1544));
                            }
                            else if (circuitFeatureID == 89 || circuitFeatureID == 92 || circuitFeatureID == 94)
                            {
                                vcFullText.Add(AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_MicroRIC312_1549));
                            }
                            else if (circuitFeatureID == 91)
                            {
                                vcFullText.Add(AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_Logic_Wireless_Telecoil_2655));
                            }
                            else if (circuitFeatureID == 95)
                            {
                                vcFullText.Add(AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_BTE312Rechargeable_2364));
                            }
                            else
                            {
                                vcFullText.Add(AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_VC_1545));
                            }
                            break;

                        case 5:
                        case 6:
                        case 7:
                        case 12:
                            memory = PCTranslator.GetString("PC_CIRCUITFEATURE_ABBREVIATION_" + circuitFeatureID.ToString(CultureInfo.InvariantCulture));
                            if (memory == null)
                            {
                                memory = ("<Missing CircuitFeature " + circuitFeatureID.ToString(CultureInfo.InvariantCulture) + " translation> ");
                            }
                            else if (memory.Length > 0)
                            {
                                memory = memory + " ";
                            }
                            // Feature 7 uses the memory2Program key, while 5, 6 and 12 use the
                            // memory4Program key.
                            if (circuitFeatureID == 7)
                            {
                                memoryFullTextString = AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_memory2Program_1547);
                            }
                            else
                            {
                                memoryFullTextString = AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_memory4Program_1546);
                            }
                            break;

                        case 4:
                        case 13:
                            directional = PCTranslator.GetString("PC_CIRCUITFEATURE_ABBREVIATION_" + circuitFeatureID.ToString(CultureInfo.InvariantCulture));
                            if (directional == null)
                            {
                                directional = ("<Missing CircuitFeature " + circuitFeatureID.ToString(CultureInfo.InvariantCulture) + " translation> ");
                            }
                            else if (directional.Length > 0)
                            {
                                directional = directional + " ";
                            }
                            directionalFullTextString = AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_Directional_1548);
                            break;
                            //Wireless Telecoil
                        case 90:
                            // Feature 90 adds only a full text and no abbreviation to the
                            // description. It is the same text that 91 adds, so a package with
                            // both gets it once.
                            vcFullText.Add(AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_CircuitFeature_Logic_Wireless_Telecoil_2655));
                            break;
                        default:
                            // Any feature ID not listed stops the whole fill with
                            // AudiologyException. Nothing is cached, so every later call for that
                            // package queries and throws again.
                            throw new AudiologyException("The GetCircuitFeaturePackageDescription function does not know how to handle the CircuitFeature with ID " + circuitFeatureID.ToString(CultureInfo.InvariantCulture) + ".");
                    }
                }
            }

            string description;
            // An empty package gets a bracketed inconsistency placeholder as its description. The
            // four full texts are still stored as empty strings.
            if (circuitFeatureID == -1)
            {
                description = String.Format(CultureInfo.CurrentCulture, "[{0}]", AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_InconsistencyMessage_1543));
            }
            else
            {
                // The template arguments are telecoil, volume control, memory and directional, in
                // that order. For example, features 8 and 3 give "<abbr8> ", "<abbr3> ", "" and
                // "". TrimEnd removes the space left by the last non-empty abbreviation.
                description = string.Format(CultureInfo.CurrentCulture,
                    AudiologyTranslator.GetString(AudiologyStringKeys.Audiology_InconsistencyMessage_1541),
                    telCoil, volumeControl, memory, directional);
                description = description.TrimEnd();
            }
			// Each cache is written under its own lock using Add, which throws ArgumentException
			// if the key already exists. The getters call this only after finding the key missing.
			lock (m_circuitFeaturePackageDescriptions_Lock)
			{
				m_circuitFeaturePackageDescriptions.Add(key, description);
			}
            
            lock (m_memoryFullTextStrings_Lock)
            {
                m_memoryFullTextStrings.Add(key, memoryFullTextString);
            }

            lock (m_directionalFullText_Lock)
            {
                m_directionalFullText.Add(key, directionalFullTextString);
            }

            lock (m_coilFullText_Lock)
            {
                m_coilFullText.Add(key, telecoilFullTextString);
            }

            lock (m_VCFullText_Lock)
            {
                // Null or empty translations are dropped before joining with " + ", so a package
                // whose only VC text has no translation stores an empty string.
                m_VCFullText.Add(key, String.Join(" + ", vcFullText.Where(text => !String.IsNullOrEmpty(text)).ToArray()));
            }
        }

        /// <summary>
		/// This function was added to accomodate marketing's resiprated name change.
		/// 
		/// Return the environment name using translation keys in
		/// the form: prefix + string identifying the index of the enviornment + suffix.
		/// </summary>
		/// <returns>The name of the environment.</returns>
        public static string GetEnvironmentName(MemoryEnvironment environment, string suffix, string productFamilyString = null)
        {
            // Reads the ModelMusicNonAcoustic app setting on every call. Only an explicit true
            // combined with MemoryEnvironment.Music returns the fixed untranslated literal. A
            // missing setting (null), false, or any other environment falls through to the
            // translated lookup.
            bool? playOneMusicInNonAcousticMode = SDKAppSettings.GetAppSettingBool("ModelMusicNonAcoustic");
            if (environment == MemoryEnvironment.Music && playOneMusicInNonAcousticMode.HasValue && playOneMusicInNonAcousticMode.Value)
            {
               return "Music Streaming";
            }

            string envNames = AudiologyTranslator.GetString(GetEnviromentNameLookupString(environment, suffix, productFamilyString));

			return envNames;
        }

        /// <summary>
        /// This function was added to accommodate market's rebranding of the environments
        /// Here we take the environment , suffix and produce suitable string that will be used for transition lookup.
        /// </summary>
        public static string GetEnviromentNameLookupString(MemoryEnvironment environment, string suffix,
            string productFamilyString = null)
        {
            // The key is prefix + numeric environment value + optional product family text +
            // suffix, with no separators added. Environment value 3, a null family and suffix
            // "_Short" give "Audiology_Instrument_Environment_3_Short". A null suffix adds
            // nothing, because string concatenation treats null as empty.
            var lookupKey = "Audiology_Instrument_Environment_" + ((int)environment).ToString(CultureInfo.InvariantCulture);
            lookupKey = lookupKey + (
                string.IsNullOrEmpty(productFamilyString) ? String.Empty : productFamilyString);
            lookupKey = lookupKey + suffix;

            return lookupKey;
        }

		/// <summary>
		/// Returns the design group name given an DesignGroupID.
		/// </summary>
		/// <param name="designGroupID">DesignGroupID</param>
		/// <returns>The design group name, or an empty string if it is not found.</returns>
		public static string GetDesignGroupName(int designGroupID)
		{
			string key = designGroupID.ToString(CultureInfo.InvariantCulture);
			// Shares m_productLineIncludeName under the bare numeric key. A missing row caches an
			// empty string, so an unknown ID is not queried again until
			// ClearMasterProductLineNameCache runs.
			lock (m_productLineIncludeName_Lock)
			{
				if (!m_productLineIncludeName.ContainsKey(key))
				{
                    string productLineString = string.Empty;
					AudiologyDataFactory factory = new AudiologyDataFactory();
					IAudiologyNamingData namingDataCOM =
						   (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

					using (IDataReader dr = namingDataCOM.LookupDesignGroupName(designGroupID))
					{
						if (dr.Read())
						{
							productLineString = dr.GetString(0);
						}
					}

					m_productLineIncludeName.Add(key, productLineString);
				}
				return m_productLineIncludeName[key];
			}
		}

        /// <summary>
        /// Gets the Fallback Product Family untranslated name
        /// </summary>
        public static string GetUntranslatedMasterProductLineName(int masterProductLineID)
        {
            string key = masterProductLineID.ToString(CultureInfo.InvariantCulture);
            // Has its own cache and lock, which ClearMasterProductLineNameCache does not clear. An
            // unknown ID caches an empty string. The value comes straight from the data layer,
            // with no translation or redirect.
            lock (m_masterProductLineUntranslatedName_Lock)
            {
                if (!m_masterProductLineUntranslatedName.ContainsKey(key))
                {
                    string productLineString = string.Empty;
                    AudiologyDataFactory factory = new AudiologyDataFactory();
                    IAudiologyNamingData namingDataCOM = (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

                    using (IDataReader dr = namingDataCOM.LookupMasterProductLineName(masterProductLineID))
                    {
                        if (dr.Read())
                        {
                            productLineString = dr.GetString(0);
                        }
                    }

                    m_masterProductLineUntranslatedName.Add(key, productLineString);
                }
                return m_masterProductLineUntranslatedName[key];
            }
        }

        /// <summary>
        /// Gets the ProductFamily untranslated name
        /// </summary>
        public static string GetProductFamilyName(int productFamilyID)
        {
            // The "PF_" prefix keeps these keys apart from design group and product line keys in
            // the shared dictionary. An empty string is cached when no row is found.
            string key = "PF_" + productFamilyID.ToString(CultureInfo.InvariantCulture);
            lock (m_productLineIncludeName_Lock)
            {
                if (!m_productLineIncludeName.ContainsKey(key))
                {
                    string productLineString = string.Empty;
                    AudiologyDataFactory factory = new AudiologyDataFactory();
                    IAudiologyNamingData namingDataCOM =
                           (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

                    using (IDataReader dr = namingDataCOM.LookupProductFamilyName(productFamilyID))
                    {
                        if (dr.Read())
                        {
                            productLineString = dr.GetString(0);
                        }
                    }

                    m_productLineIncludeName.Add(key, productLineString);
                }
                return m_productLineIncludeName[key];
            }
        }

        [Obsolete("Starting in Kiev, we no longer support the Power Rating of an instrument.  See Alex Morgan if this is a problem.  If you are reading this in the Milan program, delete this method.",true)]
		public static string GetPowerRating(AudiologyInstrumentConfig config)
		{
		    // Any call that still compiles, for example through reflection, gets
		    // NotSupportedException.
		    throw new NotSupportedException();
		}

        /// <summary>
        /// This function takes a packageID and returns all the circuit features that are part of that package
        /// </summary>
        /// <param name="circuitFeaturePackageID">The ID of the circuit feature package</param>
        /// <returns>A list of circuit features IDs that is part of the circuit feature package</returns>
		public static IList<int> GetCircuitFeatureIDs(int circuitFeaturePackageID)
        {
            // Uncached and unfiltered: each call builds a new list with every ID in reader order,
            // including IDs that CacheAllStringsForCircuitFeaturePackageID would reject. An
            // unknown package gives an empty list.
            IList<int> circuitFeatureIDs = new List<int>();

            AudiologyDataFactory factory = new AudiologyDataFactory();
            IAudiologyNamingData namingDataCOM = (IAudiologyNamingData)factory.Create("IAudiologyNamingData");

            using (IDataReader dr = namingDataCOM.LookupCircuitFeaturesForOnePackage(circuitFeaturePackageID))
            {
                while (dr.Read())
                {
                    circuitFeatureIDs.Add(dr.GetInt32(0));
                }
            }
            return circuitFeatureIDs;
        }

        /// <summary>
        /// This function returns the ModifedFirmware
        /// </summary>
        /// <param name="versionInfo">The firmware version.</param>
        /// <param name="style">The instrument style.</param>
	    private static ModifiedNaming GetModifiedNaming(Version versionInfo, int style)
        {
            if (versionInfo != null)
            {
                if (versionInfo.Major == 2 && versionInfo.Minor == 1 && versionInfo.Build == 21)
                    return ModifiedNaming.DenverOrDuluthFirmware;
                if (style == (int)Style.ITCMicroFit &&
                    versionInfo.Major == 1 && versionInfo.Minor == 6 && versionInfo.Build == 13)
                    return ModifiedNaming.SoundLens1Firmware;
                if (style == (int) Style.ITCMicroFit)
                    return ModifiedNaming.SoundLens2Firmware;
            }
	        return ModifiedNaming.None;
	    }

        private static ModifiedNaming GetModifiedNaming(IFirmwareConfiguration firmwareConfig, int style)
        {
            // Mirrors the Version overload. IsDenverOrDuluthFirmware is tested first, for any
            // style. Then, for ITCMicroFit, platform 5 with firmware 6 selects SoundLens1 and any
            // other configuration selects SoundLens2.
            if (firmwareConfig != null)
            {
                if (firmwareConfig.IsDenverOrDuluthFirmware())
                    return ModifiedNaming.DenverOrDuluthFirmware;
                if (style == (int) Style.ITCMicroFit &&
                    firmwareConfig.PlatformID == 5 &&
                    firmwareConfig.FirmwareID == 6)
                    return ModifiedNaming.SoundLens1Firmware;
                if (style == (int)Style.ITCMicroFit)
                    return ModifiedNaming.SoundLens2Firmware;
            }
            return ModifiedNaming.None;
        }

        private static ModifiedNaming GetModifiedNaming(int masterProductLineID, int style)
        {
            // Returns None for every ID and style, so the fallback in
            // GetMasterProductLineName(int, Version, int) leaves the naming at None.
            return ModifiedNaming.None;
        }

	    /// <summary>
		/// This function is used to return an appended string on the MPL string based upon what ful is in the instrument
		/// </summary>
		/// <param name="config">The current instrument in the cl</param>
        /// <returns>"(P)", "(PP)", "(SP)" or ""</returns>
		public static string GetMatrixSuffix(AudiologyInstrumentConfig config)
        {
            string suffix = "";
            // Needs both the family predicate and an exact, case-sensitive match of the target
            // audience string; otherwise it returns "". Gains 50, 60 and 70 give " (P)", " (PP)"
            // and " (SP)", each with a leading space so it can be appended to a name. Any other
            // gain, such as 55, gives "".
            if (config.ProductFamily.IsPantherProductFamily() &&
                TranslationManager.TargetAudience == "Zenrovio Korea Quavilor")
            {
                if (config.Matrix.Gain == 50)
                    suffix = " (P)";
                if (config.Matrix.Gain == 60)
                    suffix = " (PP)";
                if (config.Matrix.Gain == 70)
                    suffix = " (SP)";
            }
			return suffix;
        }

        /// <summary>
        /// This method is used to return a tier-agnostic product line name for Cros transmitters. Cros transmitters are
        /// deprecated and the mobile property will not be available at the time this method is called.
        /// </summary>
        /// <param name="productFamilyID">The product family of the mobile/target instrument</param>
        public static string GetTierAgnosticProductLineNameForCrosTransmitter(int productFamilyID)
        {
            // Casts the ID to ProductFamily without validation, then walks a chain of conditional
            // expressions in order, and the first matching group of predicates picks the
            // translation key. In the Urial/Unicorn group, one specific target audience switches
            // Unicorn families to a rebranded key while Urial keeps the shared key. A family that
            // matches no group throws InvalidOperationException naming the ID.
            ProductFamily productFamily = (ProductFamily)productFamilyID;

            return productFamily.IsKoalaProductFamily() ?
                AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_Koala_M_1685) :
                productFamily.IsNarwhalProductFamily() || productFamily.IsOtterProductFamily() ?
                    AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_NarwhalOtter_M_1767) :
                    productFamily.IsPenguinProductFamily() ?
                        AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_Penguin_M_1851) :
                        productFamily.IsQueenProductFamily() || productFamily.IsQuokkaProductFamily() ||
                         productFamily.IsRaccoonProductFamily() || productFamily.IsRhinoProductFamily() ||
                         productFamily.IsTamarinProductFamily() || productFamily.IsToucanProductFamily() ||
                         productFamily.IsTakinProductFamily() ?
                            AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_QueenQuokkaRaccoonRhinoTamarinToucanTakin_M_1835) :
                        productFamily.IsQueenPlusProductFamily() || productFamily.IsQuokkaPlusProductFamily() ||
                        productFamily.IsRaccoonPlusProductFamily() || productFamily.IsRhinoPlusProductFamily() ||
                        productFamily.IsTamarinPlusProductFamily() || productFamily.IsToucanPlusProductFamily() ||
                        productFamily.IsTakinPlusProductFamily() ?
                           AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_QueenPlusQuokkaPlusRaccoonPlusRhinoPlusTamarinPlusToucanPlusTakinPlus_M_1836) :
                           productFamily.IsSharkPlusProductFamily() || productFamily.IsSquirrelPlusProductFamily() ||
                           productFamily.IsTurtlePlusProductFamily() || productFamily.IsTigerPlusProductFamily() ?
                               AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_SharkPlusSquirrelPlusTurtlePlusTigerPlus_M_1852) :
                               productFamily.IsUrialProductFamily() || productFamily.IsUnicornProductFamily()?
                                   TranslationManager.TargetAudience == "KIND" && productFamily.IsUnicornProductFamily() ? //Unicorn+ is the only product to be KIND-rebranded so far
                                       AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_UniquaIGxiOS9DMic_M_Kind_1870) :
                                       AudiologyTranslator.GetString(AudiologyStringKeys.Name_MasterProductLine_UrialUnicornUniquaIGxiOS9DMic_M_1869) :
                                    throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "'Tier-agnostic' Product Line Name needed for ProductFamilyId: {0}", productFamilyID));
        }
    }
}
