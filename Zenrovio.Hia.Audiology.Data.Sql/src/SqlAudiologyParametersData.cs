/*
 * Loads audiology parameter sets for a hearing instrument, and the version of the manufacturing
 * parameter data, from two SQL sources chosen by firmware family. The public usage getters all
 * funnel into GetParameterSetByUsage. It routes by firmware configuration string either to a Roxo
 * path, which reads stored and possibly encrypted XML sets, or to a Tatra path, which reads single
 * parameter rows from the PsmExport database and assembles them into Memory XML fragments. Both
 * paths build SQL by formatting a template and use the upper-cased text as the key into a static
 * cache shared by all instances. They run under one static lock that also guards the one-time
 * loading of the version numbers and the parameter-name cache. Each parameter lookup returns a new
 * list copied from the cached one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
    /// <summary>
    /// Sql Class to handle Audiology Parameters
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyParametersData : SqlGenericDataBase, IAudiologyParametersData
    {
        /// <summary>
        /// Static cache from upper-cased query text to the parameter strings that query produced,
        /// shared by every subclass instance and read or written only inside _parameterLock; it is
        /// constructed with the argument 10, and cache hits are marked most recent through
        /// MarkKeyAsMostRecent.
        /// </summary>
        private static RecentlyUsedDictionary<string, List<string>> _parameterCache = new RecentlyUsedDictionary<string, List<string>>(10);
        /// <summary>
        /// One lock serializes cache lookups, database reads on a miss, and the first loading of
        /// _roxoVersion and _version, so a slow query blocks every other parameter lookup in the
        /// process.
        /// </summary>
        private static object _parameterLock = new object();
        /// <summary>
        /// Roxo manufacturing version, null until the first successful load; nothing in this class
        /// resets it, so later calls return it without a query.
        /// </summary>
        private static int? _roxoVersion = null;
        /// <summary>
        /// Tatra manufacturing version from the PsmExport database; it stays null if the version
        /// query returns no row, so the query runs again on the next call.
        /// </summary>
        private static int? _version = null;
        /// <summary>
        /// Maps a parameter identifier ID to its decrypted name so that each name is decrypted once
        /// per process; it is only touched inside _parameterLock and entries are never removed.
        /// </summary>
        private static Dictionary<int, string> _parameterIdNameCache = new Dictionary<int, string>();

        protected SqlAudiologyParametersData()
        {
        }

        /// <summary>
        /// This SQL is to return a parameter set for the given parameter specs and the parameter version.
        /// </summary>
        protected virtual string GetAudiologyParameterSetByUsageByTypeQuery
        {
            // Filled in by GetParameterSetByUsageAndType: {4} is a fragment completing
            // "HEARINGINSTRUMENT.SLOPE ...", {7} the set type, {8} the usage and {9} the firmware
            // string, compared as text with FWCONFIGMIN and FWCONFIGMAX, where an empty or NULL
            // bound leaves that side open; only engineering maps with ISDEFAULT '1' qualify.
            get
            {
                return @"SELECT AUDIOLOGYPARAMETERSET.PARAMETERSETXML
						FROM HEARINGINSTRUMENT
						INNER JOIN AUDIOLOGYPARAMETERSETTYPE ON AUDIOLOGYPARAMETERSETTYPE.ID = AUDIOLOGYPARAMETERSET.PARAMETERSETTYPE
						INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT
						INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN
						INNER JOIN AUDIOLOGYENGINEERINGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYENGINEERINGMAP.AUDIOLOGYINSTRUMENT
						INNER JOIN AUDIOLOGYPARAMETERSETMAP ON AUDIOLOGYENGINEERINGMAP.ID = AUDIOLOGYPARAMETERSETMAP.AUDIOLOGYENGINEERINGMAP
						INNER JOIN AUDIOLOGYPARAMETERSET ON AUDIOLOGYPARAMETERSET.ID = AUDIOLOGYPARAMETERSETMAP.AUDIOLOGYPARAMETERSET
						INNER JOIN AUDIOLOGYPARAMETERSETUSEMAP  ON AUDIOLOGYPARAMETERSETTYPE.ID = AUDIOLOGYPARAMETERSETUSEMAP.AUDIOLOGYPARAMETERSETTYPE
						WHERE HEARINGINSTRUMENT.PRODUCTFAMILY = {0}
							AND HEARINGINSTRUMENT.STYLE = {1}
							AND HEARINGINSTRUMENT.PEAKOUTPUT = {2}
							AND HEARINGINSTRUMENT.GAIN = {3}
							AND (HEARINGINSTRUMENT.SLOPE {4})
							AND DESIGN.DESIGNGROUP = {5}
							AND AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE = {6}
							AND AUDIOLOGYPARAMETERSET.PARAMETERSETTYPE = {7}
							AND AUDIOLOGYPARAMETERSETUSEMAP.AUDIOLOGYPARAMETERSETUSETYPE = {8}
							AND (AUDIOLOGYPARAMETERSETMAP.FWCONFIGMIN <= '{9}' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMIN ='' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMIN IS NULL)
							AND (AUDIOLOGYPARAMETERSETMAP.FWCONFIGMAX >= '{9}' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMAX ='' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMAX IS NULL)
							AND AUDIOLOGYENGINEERINGMAP.ISDEFAULT ='1'";
            }
        }

        /// <summary>
        /// This SQL is to return a parameter set for the given parameter specs and the parameter version.
        /// </summary>
        protected virtual string GetAudiologyParameterSetByUsageQuery
        {
            // Same shape as the by-type template without the PARAMETERSETTYPE filter, so the usage
            // moves to {7} and the firmware string to {8}; for example fwConfigString 12.00
            // matches a map with FWCONFIGMIN '11.50' and an empty FWCONFIGMAX.
            get
            {
                return @"SELECT AUDIOLOGYPARAMETERSET.PARAMETERSETXML
						FROM HEARINGINSTRUMENT
						INNER JOIN AUDIOLOGYPARAMETERSETTYPE ON AUDIOLOGYPARAMETERSETTYPE.ID = AUDIOLOGYPARAMETERSET.PARAMETERSETTYPE
						INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT
						INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN
						INNER JOIN AUDIOLOGYENGINEERINGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYENGINEERINGMAP.AUDIOLOGYINSTRUMENT
						INNER JOIN AUDIOLOGYPARAMETERSETMAP ON AUDIOLOGYENGINEERINGMAP.ID = AUDIOLOGYPARAMETERSETMAP.AUDIOLOGYENGINEERINGMAP
						INNER JOIN AUDIOLOGYPARAMETERSET ON AUDIOLOGYPARAMETERSET.ID = AUDIOLOGYPARAMETERSETMAP.AUDIOLOGYPARAMETERSET
						INNER JOIN AUDIOLOGYPARAMETERSETUSEMAP  ON AUDIOLOGYPARAMETERSETTYPE.ID = AUDIOLOGYPARAMETERSETUSEMAP.AUDIOLOGYPARAMETERSETTYPE
						WHERE HEARINGINSTRUMENT.PRODUCTFAMILY = {0}
							AND HEARINGINSTRUMENT.STYLE = {1}
							AND HEARINGINSTRUMENT.PEAKOUTPUT = {2}
							AND HEARINGINSTRUMENT.GAIN = {3}
							AND (HEARINGINSTRUMENT.SLOPE {4})
							AND DESIGN.DESIGNGROUP = {5}
							AND AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE = {6}
							AND AUDIOLOGYPARAMETERSETUSEMAP.AUDIOLOGYPARAMETERSETUSETYPE = {7}
							AND (AUDIOLOGYPARAMETERSETMAP.FWCONFIGMIN <= '{8}' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMIN ='' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMIN IS NULL)
							AND (AUDIOLOGYPARAMETERSETMAP.FWCONFIGMAX >= '{8}' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMAX ='' OR AUDIOLOGYPARAMETERSETMAP.FWCONFIGMAX IS NULL)
							AND AUDIOLOGYENGINEERINGMAP.ISDEFAULT ='1'";
            }
        }

        /// <summary>
        /// Gets the audiology parameter set first record query.
        /// </summary>
        /// <value>The get audiology parameter set first record query.</value>
        protected virtual string GetAudiologyParameterSetFirstRecordQuery
        {
            // Takes a design group ID as {0}; GetManufacturingParameterSetVersionRoxo reads it
            // with a single-row reader and looks only at the first PARAMETERSETXML returned.
            get
            {
                return @"SELECT  AUDIOLOGYPARAMETERSET.PARAMETERSETXML FROM DESIGNGROUP 
						INNER JOIN AUDIOLOGYPARAMETERSET ON AUDIOLOGYENGINEERINGMAP.ID = AUDIOLOGYPARAMETERSETMAP.AUDIOLOGYENGINEERINGMAP
						INNER JOIN DESIGN ON DESIGNGROUP.ID = DESIGN.DESIGNGROUP 
						INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN 
						INNER JOIN AUDIOLOGYENGINEERINGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYENGINEERINGMAP.AUDIOLOGYINSTRUMENT
						INNER JOIN AUDIOLOGYPARAMETERSETMAP ON AUDIOLOGYPARAMETERSET.ID = AUDIOLOGYPARAMETERSETMAP.AUDIOLOGYPARAMETERSET
						WHERE DESIGNGROUP.ID = {0}";
            }
        }

        /// <summary>
        /// Read from the PsmExport database by GetManufacturingParameterSetVersionTatra, which
        /// takes the first column of the first row as an int.
        /// </summary>
        protected virtual string GetPsmExportVersion
        {
            get { return "SELECT VERSION FROM EXPORTVERSION "; }
        }

        protected virtual string GetAudiologyParameterSetByUsageQueryTatra
        {
            // Returns one row per parameter value with columns in the order identifier ID,
            // encrypted name, memory name, channel, real value and value type;
            // GetParameterSetByUsageTatra reads them by index, so that order must not change.
            get
            {
                // {4} is a whole "AND I.SLOPE ..." clause, {7} the usage and {8} the firmware
                // string, which must lie between the start and end SORTABLEDISPLAY values by text
                // comparison; the ORDER BY keeps each identifier's channels together in channel
                // order.
                return @"SELECT     PI.ID
                            , PI.NAME AS PARAMIDENT
                            , M.NAME AS MEM
                            , Channel
	                        , RealValue
	                        , ParameterValueType
			 	    FROM INSTRUMENTGROUPMAP IGM 
					JOIN PARAMETERVALUE PVE ON PVE.AUDIOLOGYINSTRUMENTGROUPID = IGM.AUDIOLOGYINSTRUMENTGROUPID
					JOIN PARAMETERIDENTIFER PI ON PVE.PARAMETERIDENTIFIER = PI.ID
					JOIN MEMORY M ON PVE.MEMORY = M.ID
					JOIN FIRMWARECONFIGURATION START_FW ON PVE.MINFIRMWAREID = START_FW.ID
					JOIN FIRMWARECONFIGURATION END_FW ON PVE.MAXFIRMWAREID = END_FW.ID
	                WHERE IGM.AUDIOLOGYINSTRUMENTID IN (
                            SELECT I.INSTRUMENTID
					        FROM INSTRUMENT I
	                        WHERE I.PRODUCTFAMILYID = {0}
					        AND I.STYLEID = {1}
					        AND I.PEAKOUTPUT = {2}
					        AND I.GAIN = {3}
					        {4} -- I.SLOPE
					        AND I.DESIGNGROUPID = {5}
					        AND I.CIRCUITFEATUREPACKAGEID = {6}
	                    )
	                AND PVE.SOFTWAREUSECASEID = {7}
	                AND START_FW.SORTABLEDISPLAY <= '{8}' -- TARGET ID EX: '06.01.10.99.99'
	                AND END_FW.SORTABLEDISPLAY >= '{8}' -- RETURN POSSIBLE MATCHES EX: '06.01.10.00.00'
                  ORDER BY PVE.PARAMETERVALUETYPE DESC, PVE.PARAMETERIDENTIFIER, CHANNEL
                ";
            }
        }

        /// <summary>
        /// This SQL is to return the distinct instruments that have parameter sets in the performance database.
        /// </summary>
        protected string GetPerformanceParameterSetsQueryNonRoxo
        {
            // Lists the distinct instrument IDs that have PsmExport values with SOFTWAREUSECASEID
            // 1; GetNonRoxoInstrumentsThatHaveParameterSets reads the alias AUDIOLOGYINSTRUMENT by
            // name, and unlike the other queries this property is not virtual.
            get
            {
                return @"SELECT distinct INSTRUMENTGROUPMAP.AUDIOLOGYINSTRUMENTID AS AUDIOLOGYINSTRUMENT FROM PARAMETERVALUE INNER JOIN INSTRUMENTGROUPMAP ON INSTRUMENTGROUPMAP.AUDIOLOGYINSTRUMENTGROUPID = PARAMETERVALUE.AUDIOLOGYINSTRUMENTGROUPID WHERE PARAMETERVALUE.SOFTWAREUSECASEID=1";
            }
        }

        /// <summary>
        /// Database name passed, together with PsmExportDbPassword, to the CreateDataReader
        /// overload for every PsmExport read: the Tatra version, the Tatra parameter rows and the
        /// non-Roxo instrument list; subclasses can override it.
        /// </summary>
        protected virtual string PsmExportDb
        {
            get { return "PsmExport.db"; }
        }

        /// <summary>
        /// Password paired with PsmExportDb in those same CreateDataReader calls, overridable in
        /// the same way.
        /// </summary>
        protected virtual string PsmExportDbPassword
        {
            get { return ""; }
        }

        /// <summary>
        /// Obtains the manufacturing parameter set version
        /// </summary>
        /// <returns>int</returns>
        public int GetManufacturingParameterSetVersion(AudiologyInstrumentConfig aic)
        {
            // Dispatches on the Firmware of the config, not on the firmware string prefix that
            // GetParameterSetByUsage tests; only the Roxo branch needs the config, for its
            // DesignGroupID.
            if (aic.Firmware == Firmware.Roxo)
            {
                return GetManufacturingParameterSetVersionRoxo(aic);
            }

            return GetManufacturingParameterSetVersionTatra();
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the value exists, and
        /// the inner test stops a thread that waited on the lock from querying again. Because the
        /// field is static and has no key, the design group of the first successful call decides
        /// the value every later call returns.
        /// </summary>
        private int GetManufacturingParameterSetVersionRoxo(AudiologyInstrumentConfig aic)
        {
            IDataReader reader = null;

            try
            {
                if (_roxoVersion == null)
                {
                    lock (_parameterLock)
                    {
                        if (_roxoVersion == null)
                        {
                            string query = string.Format(CultureInfo.InvariantCulture, GetAudiologyParameterSetFirstRecordQuery, aic.DesignGroupID);

                            reader = CreateDataReader(query, CommandBehavior.SingleRow);
                            reader.Read();
                            // The stored XML may be encrypted; GetAudiologyParameter returns plain
                            // XML as it is and decrypts anything else.
                            string s = GetAudiologyParameter(reader.GetString(0));

                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(s);

                            // The SnapshotVersion attribute is read from the ParameterSettings
                            // root element; if the attribute is absent, GetNamedItem yields null
                            // and the exception below is thrown.
                            XmlNode node = doc.SelectSingleNode("ParameterSettings").Attributes.GetNamedItem("SnapshotVersion");
                            if (node == null)
                            {
                                throw new AudiologyException("Trying to set the manufacturing parameter set version. Cannot find the SnapshotVersion attribute in the parameter XML");
                            }

                            string version = node.Value;

                            // Convert.ToInt32 throws FormatException for non-numeric text before
                            // the assignment, which leaves _roxoVersion null so that the next call
                            // tries again.
                            _roxoVersion = Convert.ToInt32(version, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            finally
            {
                // Closes the reader whether the load succeeded or threw; when the version was
                // already cached the reader was never opened and stays null.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                reader = null;
            }

            return _roxoVersion == null ? 0 : _roxoVersion.Value;
        }

        /// <summary>
        /// Same double-checked pattern as the Roxo version, but it reads a single integer from the
        /// PsmExport EXPORTVERSION table and needs no instrument config.
        /// </summary>
        private int GetManufacturingParameterSetVersionTatra()
        {
            IDataReader reader = null;

            try
            {
                if (_version == null)
                {
                    lock (_parameterLock)
                    {
                        if (_version == null)
                        {
                            string query = string.Format(CultureInfo.InvariantCulture, GetPsmExportVersion);

                            reader = CreateDataReader(PsmExportDb, PsmExportDbPassword, query, CommandBehavior.SingleRow);
                            // An empty table leaves _version null, so this call returns 0 and the
                            // next call queries again.
                            if (reader.Read())
                            {
                                _version = reader.GetInt32(0);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                reader = null;
            }

            return _version == null ? 0 : _version.Value;
        }

        /// <summary>
        /// Returns the set of Non Roxo instruments and parameter sets that exist in the performance database.
        /// </summary>
        /// <returns>Returns the set of Non Roxo instruments and parameter sets that exist in the performance database.</returns>
        public Hashtable GetNonRoxoInstrumentsThatHaveParameterSets()
        {
            // Used as a set: instrument IDs are the keys and every value is null, so callers test
            // membership with ContainsKey; Hashtable.Add throws on a repeated key, and the query's
            // distinct keeps the IDs unique.
            Hashtable availabileInstruments = new Hashtable();
            IDataReader reader = null;
            using (reader = CreateDataReader(PsmExportDb, PsmExportDbPassword, GetPerformanceParameterSetsQueryNonRoxo, CommandBehavior.SingleResult))
            {
                while (reader.Read())
                {
                    // Convert.ToInt32 accepts whatever numeric type the provider returns for the
                    // column, and parses it with the invariant culture if it arrives as text.
                    availabileInstruments.Add(Convert.ToInt32(reader["AUDIOLOGYINSTRUMENT"], CultureInfo.InvariantCulture), null);
                }
            }
            return availabileInstruments;
        }

        /// <summary>
        /// Get DFOG Creation parameters
        /// </summary>
        /// <returns></returns>
        public List<string> GetCreationParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Usage 1 in the Roxo or Tatra lookup; GetPerformanceParameterSet,
            // GetCompressionThresholdParameterSet and GetDFOGCreationParameters all come through
            // here, so for the same inputs they return the same sets and share cache entries.
            return GetParameterSetByUsage(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, 1, FWConfigString);
        }

        /// <summary>
        /// Get DFOG Branding parameters
        /// </summary>
        /// <returns></returns>
        public List<string> GetBrandingParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Usage 2, the same lookup that GetBrandingParameterSet returns as an array.
            return GetParameterSetByUsage(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, 2, FWConfigString);
        }

        /// <summary>
        /// Get Full On Gain parameters
        /// </summary>
        /// <returns></returns>
        public List<string> GetFullOnGainParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Usage 4; like every usage getter it returns a list owned by the caller, so editing
            // it does not touch the cache.
            return GetParameterSetByUsage(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, 4, FWConfigString);
        }

        public List<string> GetShipSettingParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Usage 5, which becomes placeholder {7} in whichever template the firmware string
            // selects.
            return GetParameterSetByUsage(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, 5, FWConfigString);
        }

        /// <summary>
        /// Get DFOG Performance parameters
        /// </summary>
        /// <returns></returns>
        public List<string> GetPerformanceParameterSet(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Delegates to GetCreationParameters, so the result is the usage 1 set.
            return GetCreationParameters(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, FWConfigString);
        }

        /// <summary>
        /// Get the Compression Threshold (CPTT) parameters.
        /// </summary>
        /// <returns></returns>
        public List<string> GetCompressionThresholdParameterSet(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Also resolves to the usage 1 set through GetCreationParameters.
            return GetCreationParameters(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, FWConfigString);
        }

        /// <summary>
        /// Gets an array of Parameter Sets for branding.
        /// </summary>
        public string[] GetBrandingParameterSet(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Same usage 2 lookup as GetBrandingParameters, copied into an array.
            return GetParameterSetByUsage(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, 2, FWConfigString).ToArray();
        }

        /// <summary>
        /// Gets the best fit parameter set
        /// </summary>
        /// <param name="MemoryIndex">The memory index</param>
        /// <returns>Array of parameter sets</returns>
        public string[] GetBestFitParameterSet(int MemoryIndex, int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Usage 3 sets carry generic memory names, and the loop below numbers them for the
            // requested memory.
            List<string> parameters = GetParameterSetByUsage(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, 3, FWConfigString);
            // Memory slots are numbered from 1 while MemoryIndex counts from 0, so index 0 gives
            // "RAM_Memory1" and "EEPROM_Memory1"; the quotes belong to both search and replacement
            // text, so only values exactly equal to RAM_Memory or EEPROM_Memory change, not values
            // such as RAM_Memory2.
            string ram = string.Format(CultureInfo.InvariantCulture, "\"RAM_Memory{0}\"", MemoryIndex + 1);
            string eeprom = string.Format(CultureInfo.InvariantCulture, "\"EEPROM_Memory{0}\"", MemoryIndex + 1);

            for (int i = 0; i < parameters.Count; i++)
            {
                // This edits only the caller's copy: GetParameterSetByUsage returns a new list, so
                // the cached strings keep their generic names.
                parameters[i] = parameters[i].Replace("\"RAM_Memory\"", ram);
                parameters[i] = parameters[i].Replace("\"EEPROM_Memory\"", eeprom);
            }

            return parameters.ToArray();
        }

        /// <summary>
        /// Get DFOG Creation parameters
        /// </summary>
        /// <returns></returns>
        public List<string> GetDFOGCreationParameters(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, string FWConfigString)
        {
            // Another route to the usage 1 creation set.
            return GetCreationParameters(ProductFamilyID, StyleID, PeakOutput, Gain, Slope, DesignGroupID, CircuitFeaturePackageID, FWConfigString);
        }

        /// <summary>
        /// Gets parameter set by firmware version,usage
        /// </summary>
        /// <param name="productFamilyId">The product family ID</param>
        /// <param name="styleId">The style ID</param>
        /// <param name="peakOutput">The peak output</param>
        /// <param name="gain">The gain</param>
        /// <param name="slope">The slope</param>
        /// <param name="designGroupId">The design group ID</param>
        /// <param name="circuitFeaturePackageId">The circut featurepackage ID</param>
        /// <param name="usage">The usage</param>
        /// <param name="fwConfigString">The universal FW configuration string</param>
        /// <returns>The parameter set</returns>
        private List<string> GetParameterSetByUsage(int productFamilyId, int styleId, int peakOutput, int gain, string slope, int designGroupId, int circuitFeaturePackageId, int usage, string fwConfigString)
        {
            // A firmware configuration string starting with "12" goes to the Roxo tables read
            // through the CreateDataReader overload without a database name; any other string goes
            // to the Tatra rows in the PsmExport database. The string must not be null.
            if(fwConfigString.StartsWith("12"))
            {
                return GetParameterSetByUsageRoxo(productFamilyId, styleId, peakOutput, gain, slope, designGroupId, circuitFeaturePackageId, usage, fwConfigString);
            }

            return GetParameterSetByUsageTatra(productFamilyId, styleId, peakOutput, gain, slope, designGroupId, circuitFeaturePackageId, usage, fwConfigString);
        }

        /// <summary>
        /// Builds the Tatra query; on a cache miss it reads single parameter values, groups them by
        /// memory name and value type, and turns each group into one Memory XML fragment.
        /// </summary>
        private List<string> GetParameterSetByUsageTatra(int productFamilyId, int styleId, int peakOutput, int gain, string slope, int designGroupId, int circuitFeaturePackageId, int usage, string fwConfigString)
        {
            IDataReader reader = null;

            try
            {
                // A null or whitespace slope matches instruments with a NULL or empty slope;
                // otherwise the trimmed slope is compared with its quotes doubled, so " A'B "
                // becomes AND I.SLOPE = 'A''B'.
                string slopeWhere = string.IsNullOrWhiteSpace(slope)
                    ? " AND (I.SLOPE IS NULL OR I.SLOPE='') "
                    : string.Format(CultureInfo.InvariantCulture, " AND I.SLOPE = '{0}' ", EscapeSqlLiteral(slope.Trim()));

                // Pads a one-digit leading field with a zero so that text comparison with
                // SORTABLEDISPLAY orders correctly: "6.01.10.00.00" becomes "06.01.10.00.00",
                // whereas the unpadded form would sort after "10..." because '6' > '1'. The string
                // needs at least two characters for the index.
                var targetFirmwareInstalled = fwConfigString.ToCharArray()[1] == '.' ? "0" + fwConfigString : fwConfigString;
                var query = new StringBuilder();
                // The integer arguments go straight into the SQL, formatted with the invariant
                // culture; only the firmware string passes through EscapeSqlLiteral here, because
                // slopeWhere is already an escaped clause.
                query.AppendFormat(
                    CultureInfo.InvariantCulture, 
                    GetAudiologyParameterSetByUsageQueryTatra, 
                    productFamilyId, 
                    styleId, 
                    peakOutput, 
                    gain, 
                    slopeWhere,
                    designGroupId, 
                    circuitFeaturePackageId, 
                    usage, 
                    EscapeSqlLiteral(targetFirmwareInstalled));

                var queryString = query.ToString();

                // Upper-casing the whole SQL makes the key ignore letter case, so slopes that
                // differ only in case share one cached result; Roxo and Tatra keys cannot clash
                // because their templates differ.
                var cacheKey = queryString.ToUpperInvariant();
                var parameters = new List<string>();

                // Holding the lock across the read keeps two threads from loading and adding the
                // same key, and also guards _parameterIdNameCache.
                lock (_parameterLock)
                {
                    if (!_parameterCache.ContainsKey(cacheKey))
                    {
                        using (reader = CreateDataReader(PsmExportDb, PsmExportDbPassword, queryString, CommandBehavior.SingleResult))
                        {
                            // With a null reader nothing is cached and an empty list is returned,
                            // so the next call queries again.
                            if (reader != null)
                            {
                                var cipher = new QuickCipher();
                                var memoryParams = new List<PsmParam>();

                                while (reader.Read())
                                {
                                    var paramId = reader.GetInt32(0);
                                    string paramName;

                                    // Column 1 holds each name as base64 of encrypted text;
                                    // because of the static cache, QuickCipher decrypts a given
                                    // identifier only once per process.
                                    if (_parameterIdNameCache.ContainsKey(paramId))
                                    {
                                        paramName = _parameterIdNameCache[paramId];
                                    }
                                    else
                                    {
                                        byte[] cipherText64 = Convert.FromBase64String(reader.GetString(1));
                                        paramName = cipher.Decrypt(cipherText64);
                                        _parameterIdNameCache.Add(paramId, paramName);
                                    }

                                    
                                    var memory = reader.GetString(2);
                                    var channel = reader.GetInt32(3);
                                    var realValue = reader.GetDouble(4);
                                    // Value type 0 maps to Acoustic and every other value maps to
                                    // Digital.
                                    var valueType = reader.GetInt32(5) == 0 ? "Acoustic" : "Digital";

                                    // The invariant culture keeps a decimal point in Value; for
                                    // example name P, channel 2 and value 1.5 give <Parameter
                                    // ID="P" Channel="2" Value="1.5" />.
                                    var paramXml = string.Format(CultureInfo.InvariantCulture, "<Parameter ID=\"{0}\" Channel=\"{1}\" Value=\"{2}\" />", paramName, channel, realValue);

                                    // Each row is appended to the group for its memory and value
                                    // type in the order the query returns it, so inside one Memory
                                    // element the parameters follow identifier and then channel
                                    // order; finding the group is a linear scan over the groups
                                    // seen so far.
                                    var currentMemoryParam = memoryParams.FirstOrDefault(x => x.Memory == memory && x.ValueType == valueType);
                                    if (currentMemoryParam == null)
                                    {
                                        memoryParams.Add(new PsmParam
                                        {
                                            Memory = memory,
                                            ValueType = valueType,
                                            Parameters = paramXml
                                        });
                                    }
                                    else
                                    {
                                        currentMemoryParam.Parameters += paramXml;
                                    }
                                }

                                // This sort, not the SQL ORDER BY, sets the order of the
                                // fragments: descending string order puts Digital before Acoustic,
                                // then memories follow by name.
                                parameters.AddRange(
                                    memoryParams
                                        .OrderByDescending(x => x.ValueType)
                                        .ThenBy(x => x.Memory)
                                        .Select(param => param.GetXml()));

                                // The list is cached even when empty, so an instrument and
                                // firmware pair with no rows is not queried again while its entry
                                // remains.
                                _parameterCache.Add(cacheKey, parameters);
                            }
                        }
                    }
                    else
                    {
                        _parameterCache.MarkKeyAsMostRecent(cacheKey);
                        parameters = _parameterCache[cacheKey];
                    }
                }

                // Copying gives each caller its own list, so callers such as
                // GetBestFitParameterSet can rewrite entries without changing the cached one.
                return new List<string>(parameters);
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// On the Roxo path each matching row already holds a whole parameter set in one XML
        /// column, so rows are only decrypted if needed and returned in query order.
        /// </summary>
        private List<string> GetParameterSetByUsageRoxo(int productFamilyId, int styleId, int peakOutput, int gain, string slope, int designGroupId, int circuitFeaturePackageId, int usage, string fwConfigString)
        {
            IDataReader reader = null;

            try 
            {
                string sSlope;
                // The fragment completes "(HEARINGINSTRUMENT.SLOPE {4})": a blank slope gives
                // "(HEARINGINSTRUMENT.SLOPE Is Null OR Slope='')", and " 8 " gives
                // "(HEARINGINSTRUMENT.SLOPE ='8')".
                if (string.IsNullOrEmpty(slope) || slope.Trim() == string.Empty)
                {
                    sSlope = "Is Null OR Slope=''";
                }
                else
                {
                    sSlope = string.Format(CultureInfo.InvariantCulture, "='{0}'", EscapeSqlLiteral(slope.Trim()));
                }

                StringBuilder query = new StringBuilder();
                // The arguments follow the template's placeholder order, with the usage at {7} and
                // the quote-escaped firmware string at {8}.
                query.AppendFormat(CultureInfo.InvariantCulture, GetAudiologyParameterSetByUsageQuery, productFamilyId, styleId, peakOutput, gain, sSlope, designGroupId, circuitFeaturePackageId, usage, EscapeSqlLiteral(fwConfigString));

                var queryString = query.ToString();

                var cacheKey = queryString.ToUpperInvariant();
                var parameters = new List<string>();

                lock (_parameterLock)
                {
                    if (!_parameterCache.ContainsKey(cacheKey))
                    {
                        using (reader = CreateDataReader(queryString, CommandBehavior.SingleResult))
                        {
                            if (reader != null)
                            {
                                // The whole result is loaded before any decryption; ToString turns
                                // a NULL PARAMETERSETXML into empty text, which
                                // GetAudiologyParameter returns unchanged, so that row becomes an
                                // empty string.
                                DataTable reportTable = new DataTable();
                                reportTable.Load(reader);

                                for (int i = 0; i < reportTable.Rows.Count; i++)
                                {
                                    parameters.Add(GetAudiologyParameter(reportTable.Rows[i].ItemArray[0].ToString()));
                                }

                                // Cached even when empty, as on the Tatra path.
                                _parameterCache.Add(cacheKey, parameters);
                            }
                        }
                    }
                    else
                    {
                        _parameterCache.MarkKeyAsMostRecent(cacheKey);
                        parameters = _parameterCache[cacheKey];
                    }
                }

                return new List<string>(parameters);
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Gets parameter set by firmware version,usage and parameter type
        /// </summary>
        /// <param name="ProductFamilyID">The product family ID</param>
        /// <param name="StyleID">The style ID</param>
        /// <param name="PeakOutput">The peak output</param>
        /// <param name="Gain">The gain</param>
        /// <param name="Slope">The slope</param>
        /// <param name="DesignGroupID">The design group ID</param>
        /// <param name="CircuitFeaturePackageID">The circut featurepackage ID</param>
        /// <param name="Usage">The usage</param>
        /// <param name="Type">The parameter set type-Creation/Optimization</param>
        /// <param name="FWConfigString">The universal FW configuration string</param>
        /// <returns>The parameter set</returns>
        private List<string> GetParameterSetByUsageAndType(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID, int Usage, int Type, string FWConfigString)
        {
            // Same flow as the Roxo lookup but with the by-type template, which also filters on
            // PARAMETERSETTYPE; its results share _parameterCache with the other lookups under
            // keys built from this template.
            IDataReader reader = null;

            try 
            {
                string sSlope;
                if (Slope == null || Slope == string.Empty || Slope.Trim() == string.Empty)
                {
                    sSlope = "Is Null OR Slope=''";
                }
                else
                {
                    sSlope = string.Format(CultureInfo.InvariantCulture, "='{0}'", EscapeSqlLiteral(Slope.Trim()));
                }

                StringBuilder query = new StringBuilder();
                // The template expects the type at {7} and the usage at {8}, so Type is passed
                // before Usage even though the method's parameters list them the other way round;
                // swapping them would filter each column with the other's value.
                query.AppendFormat(CultureInfo.InvariantCulture, GetAudiologyParameterSetByUsageByTypeQuery, ProductFamilyID, StyleID, PeakOutput, Gain, sSlope, DesignGroupID, CircuitFeaturePackageID, Type, Usage, EscapeSqlLiteral(FWConfigString));

                var queryString = query.ToString();

                var cacheKey = queryString.ToUpperInvariant();
                var parameters = new List<string>();

                lock (_parameterLock)
                {
                    if (!_parameterCache.ContainsKey(cacheKey))
                    {
                        using (reader = CreateDataReader(queryString, CommandBehavior.SingleResult))
                        {
                            if (reader != null)
                            {
                                DataTable reportTable = new DataTable();
                                reportTable.Load(reader);

                                for (int i = 0; i < reportTable.Rows.Count; i++)
                                {
                                    parameters.Add(GetAudiologyParameter(reportTable.Rows[i].ItemArray[0].ToString()));
                                }

                                _parameterCache.Add(cacheKey, parameters);
                            }
                        }
                    }
                    else
                    {
                        _parameterCache.MarkKeyAsMostRecent(cacheKey);
                        parameters = _parameterCache[cacheKey];
                    }
                }

                return new List<string>(parameters);
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so that a value can be placed inside a quoted SQL literal.
        /// </summary>
        /// <param name="value">The value to escape</param>
        /// <returns>The escaped value</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Null passes through unchanged, and a'b becomes a''b, which SQL reads back as one
            // quote inside a '...' literal; this only helps for values placed between quotes in
            // the templates.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Decrypts the provided parameter data
        /// </summary>
        /// <param name="data">The encrypted data</param>
        /// <returns>The decrypted data</returns>
        private string GetAudiologyParameter(string data)
        {
            // Stored parameter data is either plain XML or base64 of encrypted UTF-8, and plain
            // text is recognized by its prefix.
            if (data == null)
            {
                return null;
            }

            // Strings shorter than five characters, including the empty string from a NULL column,
            // are returned as they are; the short-circuit means Substring is only reached for
            // longer strings, and any text that is not plain XML must be valid base64 or
            // Convert.FromBase64String throws FormatException.
            if (data.Length < 5 || (data.Substring(0, 5) == "<?xml" || data.Substring(0, 7) == "<Memory"))
            {
                return data;
            }

            // Base64 is decoded first, then DataEncryptor decrypts the bytes, and the result is
            // read as UTF-8 to give the XML text.
            byte[] cipherText64 = Convert.FromBase64String(data);
            DataEncryptor dataEncryptor = new DataEncryptor();

            byte[] plainText64 = dataEncryptor.Decrypt(cipherText64, "PARAMETER_DATA_PASSPHRASE");

            return Encoding.UTF8.GetString(plainText64);
        }

        #region PsmParam

        /// <summary>
        /// Gathers the content of one Memory element while GetParameterSetByUsageTatra reads rows;
        /// Parameters grows by joining &lt;Parameter/&gt; elements as strings.
        /// </summary>
        private class PsmParam
        {
            public string Memory { get; set; }

            public string ValueType { get; set; } //Acoustic or Digital

            public string Parameters { get; set; }

            /// <summary>
            /// Wraps the gathered parameters, for example memory M1 with Digital gives &lt;Memory
            /// Type="M1" SerializationParameterFormat="Digital"&gt;...&lt;/Memory&gt;;
            /// GetAudiologyParameter recognizes this "&lt;Memory" prefix as plain text.
            /// </summary>
            public string GetXml()
            {
                return string.Format(CultureInfo.InvariantCulture, "<Memory Type=\"{0}\" SerializationParameterFormat=\"{1}\">{2}</Memory>", Memory, ValueType, Parameters);
            }
        }

        #endregion
    }
}
