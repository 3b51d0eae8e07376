using System.Collections.Generic;
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Provides access to functionality related to Catalog Override.
    /// </summary>
    public interface ICatalogService
    {
        /// <summary>
        /// Determines whether the instrument and catalog are compatible.
        /// </summary>
        /// <param name="instrumentCatalogId">The instrument's catalog ID.</param>
        /// <param name="matchingCatalogDef"> A ICatalogDef instance of a compatible catalog ID.</param>
        /// <returns>A value indicating whether the instrument and catalog are compatible.</returns>
        bool AreInstrumentAndCatalogCompatible(int instrumentCatalogId, out ICatalogDef matchingCatalogDef);

        /// <summary>
        /// Gets the path to the Catalog Override file.
        /// </summary>
        string CatalogOverrideFilePath { get; }

        /// <summary>
        /// Gets a value indicating whether the Catalog Override file exists in the expected path.
        /// </summary>
        bool CatalogOverrideFileExists { get; }

        /// <summary>
        /// Determines whether a serial number is valid for a catalog.
        /// </summary>
        /// <param name="catalogID">The catalog ID to validate.</param>
        /// <param name="serialNumber">The serial number to validate.</param>
        /// <returns>A value indicating whether the serial number is valid.</returns>
        bool IsSerialNumberValid(int catalogID, string serialNumber);

        /// <summary>
        /// Gets the list of catalogs supported by the current instrument.
        /// </summary>
        List<ICatalogDef> CatalogList { get; }

        /// <summary>
        /// Creates the catalog list.
        /// </summary>
        void CreateCatalogList(int inspireCatalogID);

        #region Serial Number Override

        /// <summary>
        /// Gets the path to the Serial Number Override file.
        /// </summary>
        string SerialNumberOverrideFilePath { get; }

        /// <summary>
        /// Gets a value indicating whether the Serial Number Override file exists in the expected path.
        /// </summary>
        bool SerialNumberOverrideFileExists { get; }

        /// <summary>
        /// Adds a serial number to the override file.  The override file represents a global
        /// list of override serial numbers for instrument/catalog combinations.
        /// </summary>
        /// <param name="serialNumber">The aid's serial number.</param>
        void AddSerialNumberOverride(string serialNumber);

        /// <summary>
        /// Determines whether a serial number is valid for a catalog override.
        /// </summary>
        /// <param name="serialNumber">The serial number to validate.</param>
        /// <returns>A value indicating whether the serial number is valid.</returns>
        bool IsSerialNumberOverrideValid(string serialNumber);

        #endregion Serial Number Override
    }
}
