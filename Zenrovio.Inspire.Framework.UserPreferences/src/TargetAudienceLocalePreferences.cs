/*
 * Reads a per-manufacturer TargetAudience.xml and a shared RegionsCountries.xml, and answers which
 * regions, countries, target audiences and locales the current manufacturer offers, and which of
 * them are selected or default. Each file is loaded once into a DataSet and then into an
 * XmlDocument. The node for the current manufacturer is cut out and read again into a small
 * DataSet to get its rows. Region, country and target audience lookups form a chain: RegionOptions
 * stores the manufacturer node that GetCountryOptions searches, and a matching GetCountryOptions
 * call stores the region node that GetTargetAudienceOptions searches. Locale tables are cached per
 * target audience name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UserPreferences
{
    /// <summary>
    /// Holds, caches and parses out the TargetAudience and Locale preferences.
    /// The TargetAudience and Locale preferences are UserPreferences that are stored per manufacturer
    /// within the TargetAudience.xml file in the config/Manufacturers/(ManufacturerName)/ folder.
    /// This class was designed to be efficient in that it loads preference files on an as needed basis.
    /// </summary>
    public class TargetAudienceLocalePreferences
    {
        private readonly IUserPreferenceServices _UserPreferenceServices;
        private DataSet m_targetAudienceDataSet;
        private DataSet _regionsCountriesDataSet;
        private XmlDocument m_targetAudienceXmlDoc;
        private XmlDocument _regionsCountriesXmlDoc;
        /// <summary>
        /// Set by RegionOptions on a match; until then GetCountryOptions finds nothing and returns
        /// an empty table.
        /// </summary>
        private XmlNode _selectedManufacturerXmlNode;
        /// <summary>
        /// Set by GetCountryOptions only when a region matches; an unmatched region name leaves the
        /// previous region in place.
        /// </summary>
        private XmlNode _selectedRegionXmlNode;
        private DataTable _regionOptions;
        private DataTable m_targetAudienceOptions;
        /// <summary>
        /// Maps a target audience name to its LOCALE table; a null table is cached as well when the
        /// matched entry has no LOCALE elements.
        /// </summary>
        private readonly Hashtable m_localeOptions = new Hashtable();

        public TargetAudienceLocalePreferences(IUserPreferenceServices userPreferenceServices)
        {
            // Only the Manufacturer property of the services object is used, and it is read again
            // each time a lookup needs it.
            _UserPreferenceServices = userPreferenceServices;
        }

        /// <summary>
        /// TargetAudience.xml Manufacturer Specific config file used to store target audience preferences.
        /// </summary>
        /// <remarks>
        /// Each TargetAudience is a flavor of software that can behave differently just because of a locale (language) setting.
        /// For example, 2 target audiences can ship with all the same default user preferences with the exception that 
        /// they contain different custom messages and help files, because that is what is different in different languages.
        /// </remarks>
        private string TargetAudienceFileName
        {
            get
            {
                // The layout is ConfigPath\Manufacturers\<Manufacturer text>\TargetAudience.xml.
                string fname = Path.Combine(Path.Combine(AppSettings.ConfigPath, string.Format(CultureInfo.InvariantCulture, "Manufacturers\\{0}", _UserPreferenceServices.Manufacturer)), "TargetAudience.xml");
                if (!File.Exists(fname))
                {
                    // If the manufacture is using a new non-registered manufacturer... TargetAudience.xml files
                    // won't exist for this manufacturer.  Until a Manufacturer computer name is ever sent in... the 
                    // manufacturer will be blank or "Unknown"
                    throw new FileNotFoundException(fname);
                }

                return fname;
            }
        }
        /// <summary>
        /// DataSet representation of TargetAudience.xml
        /// </summary>
        private DataSet TargetAudienceDataSet
        {
            get
            {
                // Loaded only once. When the file is missing, TargetAudienceFileName throws
                // FileNotFoundException, so the caller of this getter gets that exception rather
                // than a null result, and the field stays null so the next access tries again.
                if (m_targetAudienceDataSet == null)
                {
                    BasicLogManager.GetLogger(GetType()).Info("Reading XML into Target Audience Data Set");
                    string fileName = this.TargetAudienceFileName;
                    if (File.Exists(fileName))
                    {
                        m_targetAudienceDataSet = new DataSet();
                        // InferSchema builds tables and columns from the elements found in the
                        // file; elements that carry attributes or child elements become tables.
                        m_targetAudienceDataSet.ReadXml(fileName,XmlReadMode.InferSchema);
                        
                    }
                    BasicLogManager.GetLogger(GetType()).Info("Done Reading XML into Target Audience Data Set");
                }
                return m_targetAudienceDataSet;
            }
        }

        /// <summary>
        /// XmlDom representation of TargetAudience.xml
        /// </summary>
        private XmlDocument TargetAudienceXmlDoc
        {
            get
            {
                if (m_targetAudienceXmlDoc == null && this.TargetAudienceDataSet != null)
                {
                    m_targetAudienceXmlDoc = new XmlDocument();
                    // The document is built from the DataSet's own XML output rather than from the
                    // file, and it is cached beside the DataSet; every lookup below searches this
                    // document.
                    m_targetAudienceXmlDoc.LoadXml(this.TargetAudienceDataSet.GetXml()); 
                }
                return m_targetAudienceXmlDoc;
            }
        }

        /// <summary>
        /// RegionsCountries.xml that includes all of the countries and regions
        /// for each manufacturer.
        /// </summary>
        private string RegionsCountriesFileName
        {
            get
            {
                string fname = Path.Combine(AppSettings.ConfigPath, "RegionsCountries.xml");
                if (!File.Exists(fname))
                {
                    // The RegionsCountries.xml file will only exist if there is a need for it
                    // The regions and countries applies to all manufacturers.
                    throw new FileNotFoundException(fname);
                }

                return fname;
            }
        }

        /// <summary>
        /// DataSet representation of RegionsCountries.xml
        /// </summary>
        private DataSet RegionsCountriesDataSet
        {
            get
            {
                // Loaded once like TargetAudienceDataSet; a missing RegionsCountries.xml throws
                // FileNotFoundException from RegionsCountriesFileName.
                if (_regionsCountriesDataSet == null)
                {
                    BasicLogManager.GetLogger(GetType()).Info("Reading XML into Regions and Countries Data Set");
                    string fileName = this.RegionsCountriesFileName;
                    if (File.Exists(fileName))
                    {
                        _regionsCountriesDataSet = new DataSet();
                        _regionsCountriesDataSet.ReadXml(fileName, XmlReadMode.InferSchema);

                    }
                    BasicLogManager.GetLogger(GetType()).Info("Done Reading XML into Regions and Countries Data Set");
                }
                return _regionsCountriesDataSet;
            }
        }
        /// <summary>
        /// XmlDom representation of RegionsCountriesXmlDoc
        /// </summary>
        private XmlDocument RegionsCountriesXmlDoc
        {
            get
            {
                if (_regionsCountriesXmlDoc == null && this.RegionsCountriesDataSet != null)
                {
                    _regionsCountriesXmlDoc = new XmlDocument();
                    _regionsCountriesXmlDoc.LoadXml(this.RegionsCountriesDataSet.GetXml());
                }
                return _regionsCountriesXmlDoc;
            }
        }

        /// <summary>
        /// Returns a DataTable of possible Region options.
        /// </summary>
        /// <remarks>Table returend is read only, do not try to write to this table</remarks>
        public DataTable RegionOptions
        {
            get
            {
                // A failed match is not cached, so every read of this property scans the document
                // again until a manufacturer matches.
                if (_regionOptions == null && this.RegionsCountriesDataSet != null)
                {

                    foreach (XmlNode manufacturerNode in this.RegionsCountriesXmlDoc.GetElementsByTagName("Manufacturer"))
                    {
                        // string.Format gives the text form of Manufacturer for comparison; each
                        // Manufacturer element needs a Name attribute, and the match is
                        // case-sensitive.
                        if (manufacturerNode.Attributes["Name"].Value == string.Format(CultureInfo.InvariantCulture, "{0}", _UserPreferenceServices.Manufacturer))
                        {
                            // Kept for GetCountryOptions, which can only find countries after this
                            // property or GetRegionList has been read.
                            _selectedManufacturerXmlNode = manufacturerNode;

                                StringReader sr = new StringReader(_selectedManufacturerXmlNode.OuterXml);
                                DataSet ds = new DataSet();
                                // Reading the manufacturer subtree again infers one table per
                                // element kind, for example Manufacturer, Regions and Region, with
                                // the Name attribute as a column of Region.
                                ds.ReadXml(sr);

                                // The result is null when the manufacturer has no Region elements,
                                // and it also stays null when no manufacturer matches, so callers
                                // must allow for a null table.
                                _regionOptions = ds.Tables["Region"];

                            return _regionOptions;
                        }
                    }
                }
                return _regionOptions;
            }
        }

        public DataTable  GetCountryOptions(string selectedRegion)
        {
            if (_selectedManufacturerXmlNode != null)
            {

                // Only regions under the manufacturer stored by RegionOptions are searched.
                foreach (XmlNode regionNode in _selectedManufacturerXmlNode.SelectNodes("Regions/Region"))
                {
                    if (regionNode.Attributes["Name"].Value == selectedRegion)
                    {
                        this._selectedRegionXmlNode = regionNode;

                        StringReader sr = new StringReader(regionNode.OuterXml);
                        DataSet ds = new DataSet();
                        ds.ReadXml(sr);

                        // Null when the matched region has no Country elements; an empty table is
                        // returned only when nothing matched.
                        return ds.Tables["Country"];
                    }
                }
            }
            return new DataTable();
        }

        public DataTable GetTargetAudienceOptions(string selectedCountry)
        {
            if (_selectedRegionXmlNode != null)
            {

                foreach (XmlNode countryNode in _selectedRegionXmlNode.SelectNodes("Countries/Country"))
                {
                    if (countryNode.Attributes["Name"].Value == selectedCountry)
                    {
                        StringReader sr = new StringReader(countryNode.OuterXml);
                        DataSet ds = new DataSet();
                        ds.ReadXml(sr);

                        // Null when the matched country lists no TargetAudience elements.
                        return ds.Tables["TargetAudience"];
                    }
                }
            }
            return new DataTable();
        }

        public List<string> GetRegionList()
        {
            List<string> regions = new List<string>();

            DataTable regionOptions = this.RegionOptions;
            // RegionOptions is null when no manufacturer matches or the matched one has no
            // regions, and an empty list is returned then; reading it here is also what enables
            // GetCountryOptions.
            if (regionOptions == null)
            {
                return regions;
            }

            foreach (DataRow row in regionOptions.Rows)
            {
                regions.Add(row["Name"].ToString());
            }

            return regions;
        }

        public List<string> GetCountryList(string selectedRegion)
        {
            List<string> countries = new List<string>();

            // Yields an empty list when the region is unknown or the manufacturer node has not
            // been stored yet.
            foreach (DataRow row in this.GetCountryOptions(selectedRegion).Rows)
            {
                countries.Add(row["Name"].ToString());
            }

            return countries;
        }
        /// <summary>
        /// Returns a DataTable of possible TargetAudience options.
        /// </summary>
        /// <remarks>Table returend is read only, do not try to write to this table</remarks>
        public DataTable TargetAudienceOptions
        {
            get
            {
                // The result is cached only when the manufacturer is found; otherwise null is
                // returned and the next read scans again.
                if (m_targetAudienceOptions == null && this.TargetAudienceDataSet != null)
                {

#pragma warning disable 612,618
                    // Unlike RegionsCountries.xml, this file uses upper-case names: MANUFACTURER
                    // elements with a NAME attribute and TARGETAUDIENCE children.
                    foreach (XmlNode manufacturerNode in this.TargetAudienceXmlDoc.GetElementsByTagName("MANUFACTURER"))
#pragma warning restore 612,618
                    {
                        if (manufacturerNode.Attributes["NAME"].Value == String.Format(CultureInfo.InvariantCulture, "{0}",_UserPreferenceServices.Manufacturer))
                        {
                            StringReader sr = new StringReader(manufacturerNode.OuterXml);
                            DataSet ds = new DataSet();
                            ds.ReadXml(sr);
#pragma warning disable 612,618
                            // Null when the manufacturer has no TARGETAUDIENCE elements; their
                            // attributes, such as NAME, DESC, SELECTED, DEFAULT and CatalogID,
                            // become the columns read by the members below.
                            m_targetAudienceOptions = ds.Tables["TARGETAUDIENCE"];
#pragma warning restore 612,618
                            return m_targetAudienceOptions;
                        }
                    }
                }
                return m_targetAudienceOptions;
            }
        }

        public List<TargetAudienceOrLocale> GetTargetAudienceList(string selectedCountry)
        {
            // The names a country lists in RegionsCountries.xml are matched against the DESC
            // column of TargetAudience.xml, not against NAME.
            List<string> targetAudiences = new List<string>();

            foreach (DataRow row in this.GetTargetAudienceOptions(selectedCountry).Rows)
            {
                targetAudiences.Add(row["Name"].ToString());
            }
            List<TargetAudienceOrLocale> tals = new List<TargetAudienceOrLocale>();

            // Example: if the country lists A, and the table has rows (NAME x, DESC A) and (NAME
            // y, DESC B), the result is just (x, A). Output follows the row order of
            // TargetAudienceOptions, and the break stops a row from being added twice when the
            // country lists a name more than once.
            foreach (DataRow row in this.TargetAudienceOptions.Rows)
            {
                foreach (string targetAudience in targetAudiences)
                {
                    if (row["DESC"].ToString() == targetAudience)
                    {
                        tals.Add(new TargetAudienceOrLocale(row["NAME"].ToString(), row["DESC"].ToString()));
                        break;
                    }
                }
            }

            return tals;
        }

        public List<TargetAudienceOrLocale> GetTargetAudienceList()
        {
            List<TargetAudienceOrLocale> tals = new List<TargetAudienceOrLocale>();

            // Lists every target audience of the manufacturer, with no country filter.
            foreach (DataRow row in this.TargetAudienceOptions.Rows)
            {
                tals.Add(new TargetAudienceOrLocale(row["NAME"].ToString(), row["DESC"].ToString()));
            }

            return tals;
        }
        /// <summary>
        /// returns the TargetAudience that has the "Selected" property set to True
        /// </summary>
        public string SelectedTargetAudience
        {
            get
            {
                string targetAudience = String.Empty;

                DataTable targetTable = this.TargetAudienceOptions;
                // Null when no MANUFACTURER element matches the manufacturer or the matched one
                // has no TARGETAUDIENCE children.
                if (targetTable == null)

                {
                    throw new Exception(String.Format(CultureInfo.InvariantCulture, "Target Audience file, \"{0}\", does NOT exist", this.TargetAudienceFileName));
                }

                // The first row flagged SELECTED wins. With none flagged, the default is used, and
                // that throws when no row is flagged DEFAULT either.
                DataRow[] selectedRows = targetTable.Select("SELECTED = TRUE");
                if (selectedRows.Length == 0)
                {
                    targetAudience = this.DefaultTargetAudience;
                }
                else
                {
                    targetAudience = selectedRows[0]["NAME"].ToString();
                }

                return targetAudience;

            }
        }
        /// <summary>
        /// returns the TargetAudience that has the "Default" property set to True
        /// </summary>
        public string DefaultTargetAudience
        {
            get
            {
                string strTargetAudience = String.Empty;

                DataTable taTable = this.TargetAudienceOptions;
                if (taTable == null)
                {
                    throw new Exception(String.Format(CultureInfo.InvariantCulture, "Target Audience file, \"{0}\", does NOT exist", this.TargetAudienceFileName));
                }


                // When several rows are flagged DEFAULT, only the first is used.
                DataRow[] rows = taTable.Select("DEFAULT = TRUE");
                if (rows.Length == 0)
                {
                    throw new Exception(String.Format(CultureInfo.InvariantCulture, "Target Audience file, \"{0}\", does NOT contain a \"DEFAULT=True\" Target Audience", this.TargetAudienceFileName));
                }

                strTargetAudience = rows[0]["NAME"].ToString();

                return strTargetAudience;
            }
        }


        /// <summary>
        /// returns a DataTable representing all the possible Locale options for the 
        /// target audience
        /// </summary>
        /// <param name="targetAudience">target audience attribute specified</param>
        public DataTable GetLocaleOptions(string targetAudience)
        {
            DataTable localeOptions = new DataTable();

            // A null or empty name returns a new table with no rows or columns and does not touch
            // the files.
            if (targetAudience != null && targetAudience.Length > 0)
            {
                if (m_localeOptions.Contains(targetAudience))
                {
                    localeOptions = m_localeOptions[targetAudience] as DataTable;
                }
                else
                {
                    // Nothing is cached when no entry matches, so an unknown name is searched
                    // again on each call.
                    if (this.TargetAudienceDataSet != null)
                    {
#pragma warning disable 612,618
                        foreach (XmlNode manufacturerNode in this.TargetAudienceXmlDoc.GetElementsByTagName("MANUFACTURER"))
#pragma warning restore 612,618
                        {
                            if (manufacturerNode.Attributes["NAME"].Value == string.Format(CultureInfo.InvariantCulture, "{0}", _UserPreferenceServices.Manufacturer))
                            {
                                // Every child of each matching manufacturer is checked, and each
                                // child needs a NAME attribute or the lookup throws; the loops do
                                // not stop at the first match.
                                foreach (XmlNode childNode in manufacturerNode.ChildNodes)
                                {
                                    if (childNode.Attributes["NAME"].Value == targetAudience)
                                    {
                                        StringReader sr = new StringReader(childNode.OuterXml);
                                        DataSet ds = new DataSet();
                                        ds.ReadXml(sr);

                                        localeOptions = ds.Tables["LOCALE"];
                                        // Hashtable.Add throws ArgumentException when a second
                                        // child with the same NAME is found, so target audience
                                        // names must be unique within a manufacturer.
                                        m_localeOptions.Add(targetAudience, localeOptions);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return localeOptions;
        }

        public List<TargetAudienceOrLocale> GetLocaleList(string targetAudience)
        {
            List<TargetAudienceOrLocale> tals = new List<TargetAudienceOrLocale>();

            foreach (DataRow row in this.GetLocaleOptions(targetAudience).Rows)
            {
                tals.Add(new TargetAudienceOrLocale(row["NAME"].ToString(), row["DESC"].ToString()));
            }

            return tals;
        }

        public string GetSelectedLocale(string targetAudience)
        {
            // Falls back to the DEFAULT locale when no locale is flagged SELECTED.
            return this.GetFilteredLocale(targetAudience, "SELECTED=True");
        }

        public string GetSelectedLocaleDescription(string targetAudience)
        {
            return this.GetFilteredLocaleDescription(targetAudience, "SELECTED=True");
        }
        public string GetDefaultLocale(string targetAudience)
        {
            return this.GetFilteredLocale(targetAudience, "DEFAULT=True");
        }

        /// <summary>
        /// Determines whether target audience is in the collection of target audiences.
        /// </summary>
        /// <param name="targetAudience">target audience attribute specified</param>
        /// <returns>true if is value, otherwise false</returns>
        public bool IsTargetAudienceValid(string targetAudience)
        {
            bool valid = true;

            // A null name throws NullReferenceException here; an empty name is simply invalid.
            if (targetAudience.Length == 0)
            {
                valid = false;
            }
            else
            {
                // Single quotes are doubled to escape them in the DataTable filter, so a'b becomes
                // NAME='a''b'.
                string matchString = String.Format(CultureInfo.InvariantCulture, "NAME='{0}'", targetAudience.Replace("'", "''"));
                if (this.TargetAudienceOptions.Select(matchString).Length == 0)
                {
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Returns the catalog ID of the specified target audience.
        /// </summary>
        /// <param name="targetAudience">target audience attribute specified</param>
        public int GetCatalogID(string targetAudience)
        {
            // 1 is returned when the name is empty or matches no row.
            int id = 1;

            if (targetAudience.Length > 0)
            {
                string matchString = String.Format(CultureInfo.InvariantCulture, "NAME='{0}'", targetAudience.Replace("'", "''"));
                DataRow[] rows = this.TargetAudienceOptions.Select(matchString);
                if (rows.Length > 0)
                {
                    // Example: a row with NAME x and CatalogID 7 makes GetCatalogID of x return 7;
                    // the value is converted with the invariant culture.
                    id = Convert.ToInt32(rows[0]["CatalogID"],CultureInfo.InvariantCulture);
                }
            }

            return id;
        }
        /// <summary>
        /// Determines whether locale is in the collection of locales for specific target audience.
        /// </summary>
        /// <param name="locale">user preference property</param>
        /// <returns>true if is value, otherwise false</returns>
        public bool IsLocaleValid(string locale, string targetAudience)
        {
            bool valid = true;

            if (locale.Length == 0)
            {
                valid = false;
            }
            else
            {
                // First verify that Target Audience is valid
                if (this.IsTargetAudienceValid(targetAudience))
                {
                    // Verify that a valid locale exists
                    string matchString = String.Format(CultureInfo.InvariantCulture, "NAME='{0}'", locale.Replace("'", "''"));
                    // The locale is looked up in that target audience's own LOCALE table, so a
                    // locale valid for one audience can be invalid for another.
                    if (this.GetLocaleOptions(targetAudience).Select(matchString).Length == 0)
                    {
                        valid = false;
                    }
                }
                else
                {
                    valid = false;
                }
            }

            return valid;
        }

        private string GetFilteredLocale(string targetAudience, string filter)
        {
            DataTable locTable = this.GetLocaleOptions(targetAudience);

            // Null when the target audience matched but has no LOCALE elements.
            if (locTable == null)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Target Audience file, \"{0}\", does NOT contain a \"{1}\" Locale", this.TargetAudienceFileName, filter));
            }

            DataRow[] rows = locTable.Select(filter);
            // The fallback depends on the exact filter text SELECTED=True that GetSelectedLocale
            // passes; any other text skips it and throws when no row matches.
            if (rows.Length == 0 && filter == "SELECTED=True")
            {
                return this.GetDefaultLocale(targetAudience);
            }

            if (rows.Length == 0)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Target Audience file, \"{0}\", does NOT contain a \"{1}\" Locale", this.TargetAudienceFileName, filter));
            }

            return rows[0]["NAME"].ToString();
        }

        private string GetFilteredLocaleDescription(string targetAudience, string filter)
        {
            DataTable locTable = this.GetLocaleOptions(targetAudience);

            if (locTable == null)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Target Audience file, \"{0}\", does NOT contain a \"{1}\" Locale", this.TargetAudienceFileName, filter));
            }

            DataRow[] rows = locTable.Select(filter);
            // Recursing with DEFAULT=True stops after one level, because that filter never meets
            // this condition.
            if (rows.Length == 0 && filter == "SELECTED=True")
            {
                return this.GetFilteredLocaleDescription(targetAudience, "DEFAULT=True");
            }

            if (rows.Length == 0)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Target Audience file, \"{0}\", does NOT contain a \"{1}\" Locale", this.TargetAudienceFileName, filter));
            }

            // Returns the DESC column, where GetFilteredLocale returns NAME.
            return rows[0]["DESC"].ToString();
        }
    }
}
