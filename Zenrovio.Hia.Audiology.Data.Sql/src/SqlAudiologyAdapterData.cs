/*
 * Maps a hearing instrument's audiology configuration to an engineering instrument ID, and maps
 * that ID to firmware, platform and model revision identifiers. Both methods fill SQL text
 * templates with the caller's values and read the results through readers created by the base
 * class. The first method returns the kind of ID the second method takes. Each reader is closed in
 * a finally block, so a failed read or conversion still releases it.
 */
namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// SQL implementation of the audiology adapter data.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyAdapterData :
        Framework.Data.Sql.SqlGenericDataBase,
        IAudiologyAdapterData
    {
        /// <summary>Query template for locating engineering instrument ID from audiology configuration.</summary>
        private const string LOCATE_ENGINEERINGID_FROM_AUDIOLOGY_CONFIG = @"SELECT AUDIOLOGYENGINEERINGMAP.ENGINEERINGINSTRUMENT AS ID, AUDIOLOGYENGINEERINGMAP.ISDEFAULT 
			 FROM AUDIOLOGYINSTRUMENT 
			INNER JOIN DESIGN ON AUDIOLOGYINSTRUMENT.DESIGN = DESIGN.ID
			INNER JOIN HEARINGINSTRUMENT ON DESIGN.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID
			INNER JOIN AUDIOLOGYENGINEERINGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYENGINEERINGMAP.AUDIOLOGYINSTRUMENT 
			 WHERE (((HEARINGINSTRUMENT.PRODUCTFAMILY)={0}) 
			AND ((HEARINGINSTRUMENT.STYLE)={1}) 
			AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={2}) 
			AND ((HEARINGINSTRUMENT.GAIN)={3}) 
			AND ((HEARINGINSTRUMENT.SLOPE) {4}) 
			AND ((DESIGN.DESIGNGROUP)={5}) 
			AND ((AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE)={6})) 
			 ORDER BY AUDIOLOGYENGINEERINGMAP.ISDEFAULT, AUDIOLOGYENGINEERINGMAP.ENGINEERINGINSTRUMENT DESC";

        /// <summary>Query template for locating firmware and model revision info from engineering instrument ID.</summary>
        private const string LOCATE_IDENTITY_FROM_ENGINEERINGINSTRUMENTID_PART1 =
            "SELECT FIRMWARE.ID as FIRMWAREID, FIRMWAREREVISION.VERSION as FIRMWAREREVISIONID, " +
            "  MODELREVISION.ID AS MODELREVISIONID FROM ENGINEERINGINSTRUMENT, INSTRUMENTCONFIGURATION, FIRMWARECONFIGURATION, " +
            "  FIRMWAREREVISION, FIRMWARE, MODELREVISION WHERE ENGINEERINGINSTRUMENT.ID = {0} " +
            "  AND ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION = INSTRUMENTCONFIGURATION.ID " +
            "  AND INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION = FIRMWARECONFIGURATION.ID " +
            "  AND FIRMWARECONFIGURATION.FIRMWAREREVISION = FIRMWAREREVISION.ID " +
            "  AND FIRMWAREREVISION.FIRMWARE = FIRMWARE.ID " +
            "  AND MODELREVISION.ID = FIRMWARECONFIGURATION.MODELREVISION ";

        /// <summary>Query template for locating platform info from engineering instrument ID.</summary>
        private const string LOCATE_IDENTITY_FROM_ENGINEERINGINSTRUMENTID_PART2 =
            "SELECT PLATFORMREVISION.VERSION as PLATFORMREVISIONID, DSPPLATFORM.VERSION as PLATFORMID FROM ENGINEERINGINSTRUMENT, FIRMWAREFEATUREPACKAGE, FIRMWAREFEATUREPACKAGEMAP, " +
            "  PLATFORMFIRMWAREREVISION, PLATFORMREVISION, DSPPLATFORM, FIRMWARE, FIRMWAREREVISION " +
            "  WHERE ENGINEERINGINSTRUMENT.ID = {0} " +
            "  AND FIRMWAREFEATUREPACKAGE.ID = ENGINEERINGINSTRUMENT.FIRMWAREFEATUREPACKAGE " +
            "  AND FIRMWAREFEATUREPACKAGE.ID = FIRMWAREFEATUREPACKAGEMAP.FIRMWAREFEATUREPACKAGE " +
            "  AND PLATFORMFIRMWAREREVISION.ID = FIRMWAREFEATUREPACKAGEMAP.PLATFORMFIRMWAREREVISION " +
            "  AND PLATFORMREVISION.ID = PLATFORMFIRMWAREREVISION.PLATFORMREVISION " +
            "  AND DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM " +
            "  AND PLATFORMFIRMWAREREVISION.FIRMWAREREVISION = FIRMWAREREVISION.ID " +
            "  AND FIRMWAREREVISION.FIRMWARE = FIRMWARE.ID " +
            "  AND FIRMWARE.PLATFORM = DSPPLATFORM.ID";

        #region IAudiologyAdapterData
        /// <summary>Locates an engineering instrument ID based on audiology configuration data.</summary>
        /// <param name="ProductFamilyID">Product family identifier.</param>
        /// <param name="StyleID">Style identifier.</param>
        /// <param name="PeakOutput">Peak output level.</param>
        /// <param name="Gain">Gain level.</param>
        /// <param name="Slope">Slope value, if any.</param>
        /// <param name="DesignGroupID">Design group identifier.</param>
        /// <param name="CircuitFeaturePackageID">Circuit feature package identifier.</param>
        /// <returns>An engineering instrument ID if one was found; otherwise, -1.</returns>
        public int AudiologyConfigToEngineeringInstrumentID(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, int DesignGroupID, int CircuitFeaturePackageID)
        {
            // Stays -1 when the query returns no rows, and the caller receives that as not found.
            int Result = -1;
            IDataReader dr = null;

            // if the slope is null, match instruments without a slope
            string sql = null;
            // Null, empty and whitespace-only slopes all choose the IS NULL predicate. For
            // example, a slope of two spaces matches instruments whose slope column is null, not
            // ones that store spaces.
            if (null == Slope || string.Empty == Slope || 0 == Slope.Trim().Length)
            {
                sql = " is Null ";
            }
            else
            {
                // Doubling each single quote keeps the slope inside the SQL string literal, so a
                // slope of a'b becomes = 'a''b'. The template's {4} slot has no operator of its
                // own, and the leading space separates this predicate from the column.
                sql = string.Format(CultureInfo.InvariantCulture, " = '{0}'", Slope.Replace("'", "''"));
            }

            try
            {
                // run query
                string query = string.Format(CultureInfo.InvariantCulture, LOCATE_ENGINEERINGID_FROM_AUDIOLOGY_CONFIG, ProductFamilyID, StyleID, PeakOutput, Gain, sql, DesignGroupID, CircuitFeaturePackageID);
                // dr is assigned here so the finally block can see it. If CreateDataReader throws,
                // dr is still null and the finally block skips closing it.
                using (dr = CreateDataReader(query, CommandBehavior.SingleResult))
                {
                    // confirm instrument was found
                    while (dr.Read())
                    {
                        // a default instrument is taken as soon as it is found
                        if (dr["ISDEFAULT"] != DBNull.Value)
                        {
                            // ISDEFAULT is converted through its string form. A row with a value
                            // of 1 ends the search at once and wins over any larger ID seen before
                            // it. Example: rows (ID 7, ISDEFAULT 0), (5, 0), (3, 1) give 7 after
                            // the first row, keep 7 on the second, then give 3 on reaching the
                            // default row.
                            if (Convert.ToInt32(dr["ISDEFAULT"].ToString(), CultureInfo.InvariantCulture) == 1)
                            {
                                Result = Convert.ToInt32(dr["ID"], CultureInfo.InvariantCulture);
                                break;
                            }
                        }
                        // Among rows that are not default, the largest ID is kept. The Result < 0
                        // test makes the first such row always set Result, even if its ID is
                        // negative.
                        if (Result < 0 || Result < Convert.ToInt32(dr["ID"], CultureInfo.InvariantCulture))
                        {
                            Result = Convert.ToInt32(dr["ID"], CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            finally
            {
                // Closes the reader only when it is still open, so a reader that is already closed
                // is left alone.
                if (dr != null && dr.IsClosed == false)
                {
                    dr.Close();
                }

                dr = null;
            }

            return Result;
        }

        /// <summary>Retrieves identification values from an engineering instrument ID.</summary>
        /// <param name="EngineeringInstrumentID">Engineering instrument identifier.</param>
        /// <returns>Open data reader containing firmware, platform, and model revision IDs.</returns>
        public IDataReader EngineeringIDToIndentifyFields(int EngineeringInstrumentID)
        {
            IDataReader dr = null;
            int NullIndex = -1;

            // create data table
            DataTable dt = new System.Data.DataTable();
            dt.Locale = System.Globalization.CultureInfo.CurrentCulture;
            // NullIndex is used only for its type, so all five columns are Int32.
            dt.Columns.Add("FIRMWAREID", NullIndex.GetType());
            dt.Columns.Add("FIRMWAREREVISION", NullIndex.GetType());
            dt.Columns.Add("PLATFORMID", NullIndex.GetType());
            dt.Columns.Add("PLATFORMREVISION", NullIndex.GetType());
            dt.Columns.Add("MODELREVISIONID", NullIndex.GetType());

            try
            {
                // here is how the query runs: (locate firmware and model revision id)
                string query = string.Format(CultureInfo.InvariantCulture, LOCATE_IDENTITY_FROM_ENGINEERINGINSTRUMENTID_PART1, EngineeringInstrumentID);
                // This first query supplies the firmware, firmware revision and model revision.
                // The platform fields come from a second query over a different join path.
                dr = CreateDataReader(query, CommandBehavior.SingleResult);

                IDataReader dr2 = null;
                // When the engineering instrument is not found, no row is added, the second query
                // is not run, and the returned reader is empty.
                if (dr.Read())
                {
                    DataRow dRow = dt.NewRow();
                    dt.Rows.Add(dRow);
                    dRow["FIRMWAREID"] = Convert.ToInt32(dr["FIRMWAREID"], CultureInfo.InvariantCulture);
                    // Reader aliases that end in ID fill table columns without that suffix. Here
                    // FIRMWAREREVISIONID fills FIRMWAREREVISION, and later PLATFORMREVISIONID
                    // fills PLATFORMREVISION.
                    dRow["FIRMWAREREVISION"] = Convert.ToInt32(dr["FIRMWAREREVISIONID"], CultureInfo.InvariantCulture);
                    dRow["MODELREVISIONID"] = Convert.ToInt32(dr["MODELREVISIONID"], CultureInfo.InvariantCulture);
                    // The first reader is closed before the second is created, so the two are
                    // never open at the same time.
                    dr.Close();

                    // locate other fields
                    query = string.Format(CultureInfo.InvariantCulture, LOCATE_IDENTITY_FROM_ENGINEERINGINSTRUMENTID_PART2, EngineeringInstrumentID);
                    try
                    {
                        dr2 = CreateDataReader(query, CommandBehavior.SingleResult);
                        // If the platform query finds nothing, PLATFORMID and PLATFORMREVISION
                        // stay DBNull in the row that was already added.
                        if (dr2.Read())
                        {
                            dRow["PLATFORMID"] = Convert.ToInt32(dr2["PLATFORMID"], CultureInfo.InvariantCulture);
                            dRow["PLATFORMREVISION"] = Convert.ToInt32(dr2["PLATFORMREVISIONID"], CultureInfo.InvariantCulture);
                        }
                    }
                    finally
                    {
                        // dr2 gets its own finally block, so it is closed even when a platform
                        // conversion throws, before the outer cleanup runs.
                        if (dr2 != null && dr2.IsClosed == false)
                        {
                            dr2.Close();
                        }

                        dr2 = null;
                    }
                }
            }
            finally
            {
                // dr is normally closed already once a row was read. The IsClosed test avoids
                // closing it twice and still covers the cases where no row was found or an
                // exception was thrown.
                if (dr != null && dr.IsClosed == false)
                {
                    dr.Close();
                }

                dr = null;
            }

            // The caller gets a reader over the in-memory table, so both database readers are
            // already closed when it is returned.
            return new AccessDataReader(dt);
        }
        #endregion
    }
}
