/*
 * Queries product-line IDs and catalog data and exposes override settings for a change of
 * manufacturer.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications.Services
{
    /// <summary>
    /// Because it extends IDisposable, whoever holds an implementation is responsible for disposing
    /// it.
    /// </summary>
    public interface IManufacturerUpdateService : IDisposable
    {
        bool IsProductLineBlank(int productLineID);

        int GetProductLineIdFromProductCatalog(LookupDataForProductLineID lookupData);

        bool IsProductLineIDValid(int productLineID);

        bool DoesProductLineDataExist(int productLineID);

        bool OverrideChangeManufacturer { get; }

        string OverrideFileName { get; }
    }
}
