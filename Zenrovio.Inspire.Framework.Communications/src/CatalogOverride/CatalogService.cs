using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Zenrovio.Inspire.Framework.Communications.CatalogOverride
{
    /// <summary>
    /// Provides access to functionality related to Catalog Override.
    /// </summary>
    public class CatalogService : ICatalogService
    {
        #region Fields

        /// <summary>
        /// Created on first read of Default. All callers then share one instance, so they also
        /// share its cached documents and catalog list.
        /// </summary>
        private static CatalogService _Default = null;
        private XDocument _CatalogOverrideFile = null;
        private XDocument _SerialNumberOverrideFile = null;
        private List<ICatalogDef> _CatalogList;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the default instance of the catalog service.
        /// </summary>
        public static CatalogService Default
        {
            get
            {
                return _Default ?? (_Default = new CatalogService());
            }
        }

        /// <summary>
        /// Gets the path to the Catalog Override file from config.
        /// </summary>
        public string CatalogOverrideFilePath
        {
            get
            {
                // Both override files come from this one setting. The file name is appended with
                // no separator, so the configured value must end in a path separator. For example,
                // "${CATALOG_PROGRAMDATA}\Override\" gives
                // "<CommonApplicationData>\Override\CatalogOverride.xml".
                string configPath = ConfigurationManager.AppSettings["CatalogOverrideFilePath"];

                if (string.IsNullOrEmpty(configPath))
                {
                    // With no setting the path is empty, and File.Exists returns false for an
                    // empty path, so the override file counts as missing everywhere.
                    return string.Empty;
                }
                else
                {
                    string catalogFilePath = configPath.Replace("${CATALOG_PROGRAMDATA}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                    return catalogFilePath + "CatalogOverride.xml";
                }
            }
        }

        /// <summary>
        /// Gets the Serial Number Override file path from config.
        /// </summary>
        public string SerialNumberOverrideFilePath
        {
            get
            {
                // This reads the same setting as CatalogOverrideFilePath, so both files always
                // live in the same folder.
                string configPath = ConfigurationManager.AppSettings["CatalogOverrideFilePath"];

                if (string.IsNullOrEmpty(configPath))
                {
                    return string.Empty;
                }
                else
                {
                    string snFilePath = configPath.Replace("${CATALOG_PROGRAMDATA}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                    // As with the catalog file, the file name is joined with no separator, so the
                    // configured folder must end in one.
                    return snFilePath + "SerialNumberOverride.xml";
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Catalog Override file exists in the expected path.
        /// </summary>
        public bool CatalogOverrideFileExists
        {
            get
            {
                return File.Exists(CatalogOverrideFilePath);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Serial Number Override file exists in the expected path.
        /// </summary>
        public bool SerialNumberOverrideFileExists
        {
            get
            {
                return File.Exists(SerialNumberOverrideFilePath);
            }
        }

        /// <summary>
        /// Gets the Catalog Override file XDocument.
        /// </summary>
        public XDocument CatalogOverrideFile
        {
            get
            {
                // The document is loaded once and then cached. Later edits to the file on disk are
                // not seen by this instance. While the file is absent this returns null, and
                // loading is tried again on the next read.
                if (_CatalogOverrideFile == null && CatalogOverrideFileExists)
                {
                    _CatalogOverrideFile = XDocument.Load(CatalogOverrideFilePath);
                }

                return _CatalogOverrideFile;
            }
        }

        /// <summary>
        /// Gets the sn override file.
        /// </summary>
        public XDocument SerialNumberOverrideFile
        {
            get
            {
                // This is cached like CatalogOverrideFile. AddSerialNumberToNewFile replaces the
                // cache directly, so a file created here is not reloaded.
                if (_SerialNumberOverrideFile == null && SerialNumberOverrideFileExists)
                {
                    _SerialNumberOverrideFile = XDocument.Load(SerialNumberOverrideFilePath);
                }

                return _SerialNumberOverrideFile;
            }
        }

        /// <summary>
        /// Gets the catalog list.
        /// </summary>
        public List<ICatalogDef> CatalogList
        {
            get
            {
                return _CatalogList;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the catalog list.
        /// </summary>
        public void CreateCatalogList(int inspireCatalogID)
        {
            // The Inspire ID always goes in first. Lookups walk the list in order, so it wins over
            // any override ID that is also compatible.
            List<ICatalogDef> catalogList = new List<ICatalogDef>() { new CatalogDef() { CatalogID = inspireCatalogID, IsInspireCatalogID = true } };

            if (CatalogOverrideFileExists)
            {
                IEnumerable<XElement> catalogDefs = CatalogOverrideFile.Descendants("Catalog");
                foreach (XElement catalog in catalogDefs)
                {
                    XAttribute catalogIDAttribute = catalog.Attribute("CatalogID");
                    // Catalog elements with a missing or empty CatalogID are skipped, not
                    // reported.
                    if (catalogIDAttribute != null && !string.IsNullOrEmpty(catalogIDAttribute.Value))
                    {
                        int catalogID;
                        // NumberStyles.Any accepts surrounding whitespace, a sign and group
                        // separators, so " 1,234 " parses as 1234. Text that does not parse is
                        // skipped.
                        if (int.TryParse(catalogIDAttribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out catalogID))
                        {
                            // Duplicate IDs are dropped, including an override equal to the
                            // Inspire ID, so each CatalogID appears at most once.
                            if (!catalogList.Any(cl => cl.CatalogID == catalogID))
                            {
                                catalogList.Add(new CatalogDef() { CatalogID = catalogID, IsInspireCatalogID = false });
                            }
                        }
                    }
                }
            }

            // The list is swapped in only after it is fully built, so CatalogList never exposes a
            // partial list.
            _CatalogList = catalogList;
        }

        /// <summary>
        /// Adds a serial number to the override file.  The override file represents a global
        /// list of override serial numbers for instrument/catalog combinations.
        /// </summary>
        /// <param name="serialNumber">The aid's serial number.</param>
        public void AddSerialNumberOverride(string serialNumber)
        {
            if (SerialNumberOverrideFileExists)
            {
                AddSerialNumberToExistingFile(serialNumber);
            }
            else
            {
                AddSerialNumberToNewFile(serialNumber);
            }
        }

        /// <summary>
        /// Adds a new serial number override to an existing file.
        /// </summary>
        private void AddSerialNumberToExistingFile(string serialNumber)
        {
            // The serial is appended to the first SerialNumberList in the cached document.
            // Duplicates are not checked, so adding the same serial twice stores it twice.
            XElement snList = SerialNumberOverrideFile.Descendants("SerialNumberList").FirstOrDefault();
            snList.Add(new XElement("SerialNumber", serialNumber));

            // The whole cached document is written back, which overwrites the file on disk.
            SerialNumberOverrideFile.Save(SerialNumberOverrideFilePath);
        }

        /// <summary>
        /// Adds a serial number to a new override file.
        /// </summary>
        private void AddSerialNumberToNewFile(string serialNumber)
        {
            // This replaces the cache, so IsSerialNumberOverrideValid sees the new serial without
            // reloading the file.
            _SerialNumberOverrideFile = new XDocument();

            XElement snList = new XElement("SerialNumberList");
            XElement sn = new XElement("SerialNumber", serialNumber);

            snList.Add(sn);

            _SerialNumberOverrideFile.Add(snList);

            // The document's only root is the SerialNumberList, which is the element
            // AddSerialNumberToExistingFile looks for later.
            _SerialNumberOverrideFile.Save(SerialNumberOverrideFilePath);
        }

        /// <summary>
        /// Determines whether the instrument and catalog are compatible.
        /// </summary>
        /// <param name="instrumentCatalogId">The instrument catalog id.</param>
        /// <param name="matchingCatalogDef"> A ICatalogDef instance of a compatible catalog ID. </param>
        /// <returns>A value indicating whether the instrument and catalog are compatible.</returns>
        public bool AreInstrumentAndCatalogCompatible(int instrumentCatalogId, out ICatalogDef matchingCatalogDef)
        {
            // Until CreateCatalogList has run, nothing is compatible and the out value is null.
            if (CatalogList == null)
            {
                matchingCatalogDef = null;
                return false;
            }

            // The first compatible entry wins. Because of the order set in CreateCatalogList, the
            // Inspire catalog is tried before any override.
            foreach (ICatalogDef catalogDef in CatalogList)
            {
                if (AreInstrumentAndCatalogCompatible(instrumentCatalogId, catalogDef.CatalogID))
                {
                    matchingCatalogDef = catalogDef;
                    return true;
                }
            }

            matchingCatalogDef = null;

            return false;
        }

        /// <summary>
        /// Determines whether a serial number is valid for a catalog.
        /// </summary>
        /// <param name="catalogID">The catalog ID to validate.</param>
        /// <param name="serialNumber">The serial number to validate.</param>
        /// <returns>A value indicating whether the serial number is valid.</returns>
        public bool IsSerialNumberValid(int catalogID, string serialNumber)
        {
            if (!CatalogOverrideFileExists)
            {
                return false;
            }

            // IDs are compared as text, not parsed. An attribute of "0123" or " 123" never matches
            // 123 here, even though CreateCatalogList would accept it.
            IEnumerable<XElement> catalogs = CatalogOverrideFile.Descendants("Catalog").Where(c => c.Attribute("CatalogID") != null && c.Attribute("CatalogID").Value == catalogID.ToString(CultureInfo.InvariantCulture));

            // Several Catalog elements may share an ID. All of them are searched, and a match in
            // any one is enough.
            foreach (XElement catalog in catalogs)
            {
                if (catalog != null)
                {
                    // Serials must match exactly, with ordinal and case-sensitive comparison.
                    // SerialNumber elements at any depth under the catalog count.
                    if (catalog.Descendants("SerialNumber").Any(sn => sn.Value == serialNumber))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether a serial number is valid for a catalog override.
        /// </summary>
        /// <param name="serialNumber">The serial number to validate.</param>
        /// <returns>A value indicating whether the serial number is valid.</returns>
        public bool IsSerialNumberOverrideValid(string serialNumber)
        {
            if (!SerialNumberOverrideFileExists)
            {
                return false;
            }

            // Any SerialNumber element anywhere in the file counts, whatever its parent.
            XElement snElement = SerialNumberOverrideFile.Descendants("SerialNumber").FirstOrDefault(sn => sn.Value == serialNumber);
            return snElement != null;
        }

        /// <summary>
        /// Determines whether the instrument and catalog are compatible.
        /// </summary>
        /// <param name="catalogIdInstrument">The instrument's catalog ID.</param>
        /// <param name="catalogIdInspire">The Inspire catalog ID for comparison.</param>
        /// <returns>A value indicating whether the instrument and catalog are compatible.</returns>
        private bool AreInstrumentAndCatalogCompatible(int catalogIdInstrument, int catalogIdInspire)
        {
            UserPreferencesManager manager = UserPreferencesManagerProxy.Manager;
            // The country code is read from user preferences on every call, so a change to the
            // preference affects the next compatibility check.
            string countryCode = manager.GetStringPreference(UserPreference.Country);
            return ProductSelectionManager.AreInstrumentAndCatalogCompatible(catalogIdInstrument, catalogIdInspire, countryCode);
        }

        #endregion
    }
}
