namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// SQL implementation of <see cref="IAudiologyCatalogItemData"/>.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyCatalogItemData : Framework.Data.Sql.SqlGenericDataBase, IAudiologyCatalogItemData
    {
        /// <summary>Query template for selecting catalog items based on product line, family, etc.</summary>
        private const string CATALOG_ITEM_SELECT_FROM = @"SELECT CATALOGITEM.ID AS CatalogItemID FROM ({0}) AS LCBOT INNER JOIN (HEARINGINSTRUMENT INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) ON LCBOT.LIFECYCLEID = CATALOGITEM.LIFECYCLE ";

        /// <summary>Query template part for filtering catalog items with slope in the WHERE clause.</summary>
        private const string CATALOG_ITEM_WHERE = "WHERE (((CATALOGITEM.PRODUCTLINE)={0}) AND ((HEARINGINSTRUMENT.PRODUCTFAMILY)={1}) AND ((HEARINGINSTRUMENT.STYLE)={2}) AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={3}) AND ((HEARINGINSTRUMENT.GAIN)={4}) AND ((HEARINGINSTRUMENT.SLOPE)='{5}'))";

        /// <summary>Query template for retrieving catalog item details including slope.</summary>
        private const string CATALOGITEMDATA = @"SELECT CATALOGITEM.ID, HEARINGINSTRUMENT.PRODUCTFAMILY, HEARINGINSTRUMENT.STYLE, HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE FROM HEARINGINSTRUMENT INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT WHERE (((CATALOGITEM.ID)={0}))";

        /// <summary>Query template for filtering catalog items without slope in the WHERE clause.</summary>
        private const string CATALOG_ITEM_WHERE_NO_SLOPE = "WHERE (((CATALOGITEM.PRODUCTLINE)={0}) AND ((HEARINGINSTRUMENT.PRODUCTFAMILY)={1}) AND ((HEARINGINSTRUMENT.STYLE)={2}) AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={3}) AND ((HEARINGINSTRUMENT.GAIN)={4}) AND (HEARINGINSTRUMENT.SLOPE is null OR HEARINGINSTRUMENT.SLOPE ='')) ";

        /// <summary>Query template for selecting the life cycles valid for a date and work order type.</summary>
        private const string LCBOT = @"SELECT CLC.ID AS LIFECYCLEID
													FROM (
														SELECT LC.ID, Q.LIFECYCLECATEGORY
														FROM LIFECYCLE AS LC
														LEFT JOIN
															(
																SELECT LIFECYCLESTART.LIFECYCLE
																	, MAX(LIFECYCLESTART.LIFECYCLECATEGORY) AS LIFECYCLECATEGORY
																FROM LIFECYCLESTART
																WHERE LIFECYCLESTART.STARTDATE<='{0}'
																GROUP BY LIFECYCLESTART.LIFECYCLE
															) AS Q ON LC.ID = Q.LIFECYCLE
														) AS CLC
													LEFT JOIN LIFECYCLECATEGORYORDERTYPEMAP ON CLC.LIFECYCLECATEGORY = LIFECYCLECATEGORYORDERTYPEMAP.LIFECYCLECATEGORY
													WHERE LIFECYCLECATEGORYORDERTYPEMAP.ORDERTYPE={1} OR (LIFECYCLECATEGORYORDERTYPEMAP.ORDERTYPE Is Null AND (CLC.LIFECYCLECATEGORY Is Null))";

        #region IAudiologyCatalogItemData
        /// <summary>Gets catalog item IDs based on product line, family, and other criteria.</summary>
        /// <param name="ProductLineIncludeID">Product line include identifier.</param>
        /// <param name="ProductFamilyID">Product family identifier.</param>
        /// <param name="StyleID">Style identifier.</param>
        /// <param name="PeakOutput">Peak output level.</param>
        /// <param name="Gain">Gain level.</param>
        /// <param name="Slope">Slope value.</param>
        /// <param name="createdDate">Created date used for lifecycle lookup.</param>
        /// <param name="WorkOrderType">Work order type.</param>
        /// <returns>DataSet containing matching catalog items.</returns>
        public DataSet GetCatalogItem(int ProductLineIncludeID, int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, DateTime createdDate, int WorkOrderType)
        {
            // The invariant culture keeps the DataSet's comparisons and formatting independent of
            // the user's locale.
            var catalogItems = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

            StringBuilder sb = new StringBuilder();
            // The date goes in as an ISO 8601 literal inside quotes, and the order type as a plain
            // number.
            string lcbot = string.Format(CultureInfo.InvariantCulture, LCBOT, FormatDateTime(createdDate), WorkOrderType);
            // The life-cycle query is nested as a derived table, so only catalog items whose life
            // cycle applies on that date and order type can match.
            sb.AppendFormat(CATALOG_ITEM_SELECT_FROM, lcbot);

            // determine if slope is present
            if (null == Slope || string.Empty == Slope || 0 == Slope.Trim().Length)
            {
                // With no slope, rows whose SLOPE is NULL or the empty string both match. The
                // extra date argument has no placeholder and is ignored.
                sb.AppendFormat(CultureInfo.InvariantCulture, CATALOG_ITEM_WHERE_NO_SLOPE, ProductLineIncludeID, ProductFamilyID, StyleID, PeakOutput, Gain, FormatDateTime(createdDate));
            }
            else
            {
                // Quotes in the slope are doubled to keep it one literal. The trailing date
                // argument has no placeholder and is ignored.
                sb.AppendFormat(CultureInfo.InvariantCulture, CATALOG_ITEM_WHERE, ProductLineIncludeID, ProductFamilyID, StyleID, PeakOutput, Gain, Slope.Replace("'", "''"), FormatDateTime(createdDate));
            }

            // create a connection object
            IDbConnection connection = EstablishConnection();
            try
            {
                IDbCommand data = CreateCommand(sb.ToString(), connection);
                IDataAdapter ida = GetDataAdapter(data);
                // Fill puts the result in Tables[0], which is renamed below; callers look it up by
                // that name.
                ida.Fill(catalogItems);
                catalogItems.Tables[0].TableName = "CatalogItem";
            }
            finally
            {
                // Released in finally so a failed query does not hold the connection.
                ReleaseConnection(connection);
            }

            return catalogItems;
        }

        /// <summary>Gets catalog item data including slope for a given catalog item ID.</summary>
        /// <param name="CatalogItemID">Catalog item identifier.</param>
        /// <returns>DataSet containing catalog item data.</returns>
        public DataSet GetCatalogItemData(int CatalogItemID)
        {
            var catalogItemData = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

            // One row is expected per catalog item ID; an unknown ID gives an empty table.
            string sqlQuery = string.Format(CultureInfo.InvariantCulture, CATALOGITEMDATA, CatalogItemID);

            // create a connection object
            IDbConnection connection = EstablishConnection();
            try
            {
                IDbCommand data = CreateCommand(sqlQuery, connection);
                IDataAdapter ida = GetDataAdapter(data);
                ida.Fill(catalogItemData);
                catalogItemData.Tables[0].TableName = "CatalogItemData";
            }
            finally
            {
                ReleaseConnection(connection);
            }

            return catalogItemData;
        }
        #endregion

        /// <summary>Formats a <see cref="DateTime"/> to the database format.</summary>
        /// <param name="dateTime">Date and time to format.</param>
        /// <returns>Formatted date string.</returns>
        /// <remarks>
        /// A DATETIME value may be read differently on SQL servers depending on language, so
        /// a standard format that works in all cases is used: the ISO 8601 round-trip format.
        /// </remarks>
        protected virtual string FormatDateTime(DateTime dateTime)
            => dateTime.ToString("O", CultureInfo.InvariantCulture);
    }
}
