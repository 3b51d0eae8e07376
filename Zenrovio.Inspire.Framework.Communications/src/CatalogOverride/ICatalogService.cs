using System.Collections.Generic;
using System.Xml.Linq;

namespace Zenrovio.Inspire.Framework.Communications.CatalogOverride
{
    /// <summary>
    /// Interface for the Catalog service
    /// </summary>
    public interface ICatalogService
    {
        /// <summary>
        /// The catalog override file
        /// </summary>
        string CatalogOverrideFilePath { get; }

        /// <summary>
        /// Gets the serial number override file path
        /// </summary>
        string SerialNumberOverrideFilePath { get; }

        /// <summary>
        /// Whether or not we can use catalog override file.
        /// </summary>
        bool CatalogOverrideFileExists { get; }

        /// <summary>
        /// Whether or not we can use serial number override file.
        /// </summary>
        bool SerialNumberOverrideFileExists { get; }

        /// <summary>
        /// The loaded catalog override file.
        /// </summary>
        XDocument CatalogOverrideFile { get; }

        /// <summary>
        /// Gets the loaded Serial Number Override File
        /// </summary>
        XDocument SerialNumberOverrideFile { get; }

        /// <summary>
        /// Gets the collection of catalogs
        /// </summary>
        List<ICatalogDef> CatalogList { get; }

        /// <summary>
        /// Determines the catalog list to be used.
        /// </summary>
        /// <param name="inspireCatalogID">The catalog the instrument is compatible with.</param>
        void CreateCatalogList(int inspireCatalogID);

        /// <summary>
        /// Determines whether the instrument's catalog and the BTB's are compatible.
        /// </summary>
        /// <param name="instrumentCatalogId">the inspire supported catalog ID for the instrument</param>
        /// <param name="matchingCatalogDef">BTB's matching Compatible Catalogs.</param>
        /// <returns>True if the two catalogs are compatible.</returns>
        bool AreInstrumentAndCatalogCompatible(int instrumentCatalogId, out ICatalogDef matchingCatalogDef);

        /// <summary>
        /// Determines whether the catalog override file has a serial number that is overridable.
        /// </summary>
        /// <param name="catalogID">Inspire Catalog ID</param>
        /// <param name="serialNumber">serial number to search for</param>
        /// <returns>true if the serial number is valid</returns>
        bool IsSerialNumberValid(int catalogID, string serialNumber);

        /// <summary>
        /// Determines whether the serial number is an override
        /// </summary>
        /// <param name="serialNumber">the serial number</param>
        /// <returns>true if the serial number is valid</returns>
        bool IsSerialNumberOverrideValid(string serialNumber);

        /// <summary>
        /// Adds a serial number override to the data structure at run-time.
        /// </summary>
        /// <param name="serialNumber">serial number to add</param>
        void AddSerialNumberOverride(string serialNumber);
    }
}
