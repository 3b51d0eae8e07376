namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// SQL Implementation of <see cref="IAudiologyGeneralData"/>.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyGeneralData : Framework.Data.Sql.SqlGenericDataBase, IAudiologyGeneralData
    {
        /// <summary>Cache of product line includes to catalog editions.</summary>
        private static Zenrovio.Framework.RecentlyUsedDictionary<int, int> _ProductLineToCatalogCache = new Zenrovio.Framework.RecentlyUsedDictionary<int, int>(4);
        /// <summary>Cached database version information.</summary>
        private DBVersion _dBVersion;
        /// <summary>Whether the database version has been cached.</summary>
        private bool _dbVersionCached = false;

        #region IAudiologyGeneralData

        /// <summary>Gets the database version information from the database.</summary>
        /// <returns>The database version structure containing version ID, major, and minor version numbers.</returns>
        public DBVersion GetDatabaseVersion()
        {
            // Cached per instance once read; later schema changes in the same instance are not
            // seen.
            if (!_dbVersionCached)
            {
                _dBVersion = new DBVersion();
                // Takes the row with the highest ID as the current version.
                using (IDataReader idr = CreateDataReader("SELECT " +
                    "DBVERSION.ID,DBVERSION.MAJORVERSION, DBVERSION.MINORVERSION " +
                    "FROM DBVERSION where ID in (SELECT MAX(DBVERSION.ID)  FROM DBVERSION)"))
                {
                    // The Read result is not checked, so an empty DBVERSION table fails on the
                    // indexer below.
                    idr.Read();
                    _dBVersion.VersionID = Convert.ToInt32(idr[0], CultureInfo.InvariantCulture);
                    _dBVersion.Major = Convert.ToInt32(idr[1], CultureInfo.InvariantCulture);
                    _dBVersion.Minor = Convert.ToInt32(idr[2], CultureInfo.InvariantCulture);
                }

                // Set only after every field is read, so an exception leaves the cache empty and
                // the next call retries.
                _dbVersionCached = true;
            }

            return _dBVersion;
        }

        /// <summary>Gets the catalog edition for a given product line include via the database query or cache.</summary>
        /// <param name="ProductLineInclude">The product line include ID.</param>
        /// <returns>The catalog edition ID as an integer.</returns>
        public int GetCatalogEditionFromProductLineInclude(int ProductLineInclude)
        {
            // First, check look up table.
            lock (_ProductLineToCatalogCache)
            {
                // The lock is held only for the lookup and is released during the database query,
                // so two threads may query the same key at once.
                if (_ProductLineToCatalogCache.ContainsKey(ProductLineInclude))
                {
                    // Marks the entry as most recent so it is the last to be evicted among the
                    // four kept.
                    _ProductLineToCatalogCache.MarkKeyAsMostRecent(ProductLineInclude);
                    return _ProductLineToCatalogCache[ProductLineInclude];
                }
            }

            // Look up from the database.
            int catalogEdition = 0;
            string query = string.Format(CultureInfo.InvariantCulture, "SELECT CATALOGEDITION FROM PRODUCTLINEINCLUDE WHERE ID={0}", ProductLineInclude);
            using (IDataReader sqlDR = CreateDataReader(query))
            {
                // do a single read
                if (sqlDR.Read())
                {
                    catalogEdition = sqlDR.GetInt32(0);
                }
            }

            // Add value to cache
            lock (_ProductLineToCatalogCache)
            {
                // Because the lock is released during the query, a second thread may add the same
                // key here; the behavior on a duplicate depends on RecentlyUsedDictionary.
                _ProductLineToCatalogCache.Add(ProductLineInclude, catalogEdition);
            }

            // Return edition
            return catalogEdition;
        }

        /// <summary>Gets the engineering instrument ID from audiology instrument configuration.</summary>
        /// <param name="circuitFeaturePkgId">Circuit feature package identifier.</param>
        /// <param name="designGroupId">Design group identifier.</param>
        /// <param name="matrixPeakOutput">Matrix peak output level.</param>
        /// <param name="matrixGain">Matrix gain level.</param>
        /// <param name="productFamilyId">Product family identifier.</param>
        /// <param name="styleId">Style identifier.</param>
        /// <returns>Engineering instrument ID if found; otherwise null.</returns>
        public int? GetEngineeringInstrumentIDFromAudiologyInstrumentConfig(int circuitFeaturePkgId, int designGroupId, int matrixPeakOutput, int matrixGain, int productFamilyId, int styleId)
        {
            // Slope is not part of this match, so several instruments may qualify; the first row
            // the server returns wins, in no set order.
            string sqlGetEngineeringInstrumentIDFromAudiologyInstrumentConfig = string.Format(CultureInfo.InvariantCulture, @"SELECT ENGINEERINGINSTRUMENT.ID
				FROM STYLE INNER JOIN (
				PRODUCTFAMILY INNER JOIN (
				ENGINEERINGINSTRUMENT INNER JOIN (
				HEARINGINSTRUMENT INNER JOIN (
				DESIGN INNER JOIN (
				AUDIOLOGYINSTRUMENT INNER JOIN AUDIOLOGYENGINEERINGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYENGINEERINGMAP.AUDIOLOGYINSTRUMENT)
				ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN)
				ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT)
				ON ENGINEERINGINSTRUMENT.ID = AUDIOLOGYENGINEERINGMAP.ENGINEERINGINSTRUMENT)
				ON PRODUCTFAMILY.ID = HEARINGINSTRUMENT.PRODUCTFAMILY)
				ON STYLE.ID = HEARINGINSTRUMENT.STYLE
				WHERE (
					PRODUCTFAMILY.ID={0}
					AND AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE={1}
					AND STYLE.ID={2}
					AND DESIGN.DESIGNGROUP={3}
					AND HEARINGINSTRUMENT.PEAKOUTPUT={4}
					AND HEARINGINSTRUMENT.GAIN={5}
					)", productFamilyId, circuitFeaturePkgId, styleId, designGroupId, matrixPeakOutput, matrixGain);
            using (IDataReader reader = CreateDataReader(sqlGetEngineeringInstrumentIDFromAudiologyInstrumentConfig))
            {
                if (reader.Read())
                {
                    return reader.GetInt32(0);
                }
            }

            // Null, not -1, means "not found" here, unlike
            // AudiologyConfigToEngineeringInstrumentID.
            return null;
        }
        #endregion
    }
}
