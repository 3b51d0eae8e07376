/*
 * Declares two general queries: the database version as a DBVersion struct, and the catalog
 * edition number for a product line include ID.
 */
using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
    public interface IAudiologyGeneralData
    {
        /// <summary>
        /// Returns Database Version Information
        /// </summary>
        /// <returns>DBVersion structure</returns>
        DBVersion GetDatabaseVersion();

        int GetCatalogEditionFromProductLineInclude(int ProductLineInclude);
    }
}
