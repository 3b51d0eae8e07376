namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System.Data;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// SQL Implementation of the data for memory environment management
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyMemoryEnvironmentData : Framework.Data.Sql.SqlGenericDataBase, IAudiologyMemoryEnvironmentData
    {
        #region IAudiologyMemoryEnvironmentData

        /// <summary>
        /// Gets the offsets for a given memory environment and product family.
        /// </summary>
        /// <param name="productFamilyID">The ID of the product family.</param>
        /// <param name="environmentID">The ID of the memory environment.</param>
        /// <param name="styleID">The ID of the style.</param>
        /// <returns>Returns a dataset with the memory environment adjustments in the values of the dataset for the product family.</returns>
        public DataSet GetMemoryEnvironmentOffsets(int productFamilyID, int environmentID, int styleID)
        {
            var memoryEnvironments = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

            // The integer IDs are concatenated directly, so no quoting is needed; the ORDER BY
            // keeps adjustments in SORTORDER within each environment.
            string sqlQuery = "SELECT " +
                             "ADJUSTMENT.NAME, " +
                             "ENVIRONMENTADJUSTMENTMAP.ENVIRONMENTCHANGETYPE, " +
                             "ENVIRONMENTADJUSTMENTMAP.POSITIONCHANGE, " +
                             "ENVIRONMENTADJUSTMENTMAP.CHANNELINDEX, " +
                             "ENVIRONMENTADJUSTMENTMAP.ENVIRONMENT, " +
                             "ENVIRONMENTADJUSTMENTMAP.PRODUCTFAMILY, " +
                             "ENVIRONMENTADJUSTMENTMAP.SORTORDER, " +
                             "ENVIRONMENTADJUSTMENTMAP.INCLUDEINTARGETMATCH, " +
                             "ENVIRONMENTSTYLEGROUPITEM.STYLE " +
                             "FROM ADJUSTMENT " +
                             "INNER JOIN ENVIRONMENTSTYLEGROUPITEM ON ADJUSTMENT.ID = ENVIRONMENTADJUSTMENTMAP.ADJUSTMENT " +
                             "INNER JOIN ENVIRONMENTADJUSTMENTMAP ON ENVIRONMENTSTYLEGROUPITEM.ENVIRONMENTSTYLEGROUP = ENVIRONMENTADJUSTMENTMAP.ENVIRONMENTSTYLEGROUP" +
                             " WHERE ENVIRONMENTADJUSTMENTMAP.ENVIRONMENT=" + environmentID + "  AND ENVIRONMENTADJUSTMENTMAP.PRODUCTFAMILY=" + productFamilyID +
                             " AND ENVIRONMENTSTYLEGROUPITEM.STYLE=" + styleID +
                             " ORDER BY ENVIRONMENTADJUSTMENTMAP.ENVIRONMENT, ENVIRONMENTADJUSTMENTMAP.SORTORDER;";

            // create a connection object
            IDbConnection connection = EstablishConnection();
            try
            {
                IDbCommand data = CreateCommand(sqlQuery, connection);
                IDataAdapter ida = GetDataAdapter(data);
                // Returns an empty table when nothing matches; the table is renamed below for
                // callers that look it up by name.
                ida.Fill(memoryEnvironments);
                memoryEnvironments.Tables[0].TableName = "MemoryEnvironments";
            }
            finally
            {
                ReleaseConnection(connection);
            }

            return memoryEnvironments;
        }
        #endregion
    }
}
