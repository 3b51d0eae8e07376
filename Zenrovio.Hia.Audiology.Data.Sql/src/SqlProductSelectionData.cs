/*
 * Builds SQL text for the product-selection screens of a hearing-instrument catalog, runs it
 * through the connection helpers inherited from SqlGenericDataBase, and hands back tables or
 * readers. Most queries start from a template with numbered placeholders that string.Format fills
 * with a lifecycle join, a catalog edition or edition list, and AND clauses from private helpers
 * for style limits and first-read rules. Table methods share one sequence: EstablishConnection,
 * CreateCommand, GetDataAdapter, Fill, rename table 0, then ReleaseConnection in a finally block.
 * Group-and-item results are also rewritten in memory so each group's headers are all kept or all
 * cleared. Single-value lookups use CreateDataReader instead and close the reader in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
    /// <summary>
    /// Abstract base for product-selection data access; subclasses get all query methods and may
    /// override the two query properties and FormatDateTime to suit their database. Every method
    /// builds its SQL from literal templates plus integer or escaped string values and runs it on a
    /// connection that the base class supplies.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlProductSelectionData : SqlGenericDataBase, IProductSelectionData
    {
        /// <summary>
        /// Template for the standard group-and-item query. {0} takes the lifecycle INNER JOIN text,
        /// {1} a comma-separated list of catalog editions used inside IN (...), {2} the IIC style
        /// clause, {3} the first-read rule clause and {4} the style exclusion clause. Any override
        /// must keep these five positions, because GetProductGroupsAndItems fills them by index.
        /// </summary>
        protected virtual string GetProductGroupsAndItemsQuery
        {
            get
            {
                // DISTINCT folds the many instrument rows per group item into one row per group,
                // item and header. The LEFT JOINs keep items with no header or no first-read rule,
                // leaving HeaderStringKey null. The filter on AUDIOLOGYINSTRUMENTCATALOGMAP keeps
                // only instruments mapped to one of the listed editions. Rows come out ordered by
                // group sort order, then by item sort order within the group.
                return @"SELECT DISTINCT PFSPRODUCTSELECTIONGROUPMAP.SORTORDER
							, PFSPRODUCTSELECTIONGROUPITEMS.SORTORDER
							, PFSPRODUCTSELECTIONGROUP.ID AS PFSPRODUCTSELECTIONGROUPID
							, PFSPRODUCTSELECTIONGROUP.FONTNAME AS FONTNAME
							, PFSPRODUCTSELECTIONGROUP.FONTSIZE AS FONTSIZE
							, PFSPRODUCTSELECTIONGROUP.ICONKEY AS ICONKEY
							, PFSPRODUCTSELECTIONGROUP.STYLEGROUPFILTERKEY AS STYLEGROUPFILTERKEY
							, PFSPRODUCTSELECTIONGROUPITEM.ID AS PFSPRODUCTSELECTIONGROUPITEMID
							, PFSPRODUCTSELECTIONGROUP.TEXT AS GroupText
							, PFSPRODUCTSELECTIONGROUPITEM.TEXT AS ItemText
							, PFSPRODUCTSELECTIONGROUPHEADER.TEXT AS HeaderStringKey
						FROM PFSPRODUCTSELECTIONGROUPMAP 
						INNER JOIN PFSPRODUCTSELECTIONGROUPITEMS ON PFSPRODUCTSELECTIONGROUP.ID = PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUP 
						INNER JOIN PFSPRODUCTSELECTIONGROUPITMMAP ON PFSPRODUCTSELECTIONGROUPITEM.ID = PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM 
						INNER JOIN PRODUCTLINEINCLUDE ON MASTERPRODUCTLINE.ID = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE 
						INNER JOIN PFSPRODUCTSELECTIONGROUP ON PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP = PFSPRODUCTSELECTIONGROUP.ID 
						INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT 
						INNER JOIN HEARINGINSTRUMENT ON CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID 
						INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE 
						LEFT JOIN CATALOGITEMAIGMAP ON CATALOGITEM.ID = CATALOGITEMAIGMAP.CATALOGITEM 
						INNER JOIN MASTERPRODUCTLINE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = MASTERPRODUCTLINE.ID 
						{0} 
						INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN 
						INNER JOIN PFSPRODUCTSELECTIONGROUPITEM ON PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUPITEM = PFSPRODUCTSELECTIONGROUPITEM.ID 
						LEFT JOIN PFSPRODUCTSELECTIONGROUPHEADER ON PFSPRODUCTSELECTIONGROUPITEM.PFSPRODUCTSELECTIONGROUPHEADER=PFSPRODUCTSELECTIONGROUPHEADER.ID 
						INNER JOIN AUDIOLOGYINSTRUMENTCATALOGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTCATALOGMAP.AUDIOLOGYINSTRUMENT 
					    LEFT JOIN AUDIOLOGYINSTRUMENTFIRSTREADRULE ON (AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT AND (AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION in ({1}) OR AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION IS NULL))
						WHERE PFSPRODUCTSELECTIONGROUPMAP.CATALOGEDITION in ({1})
							AND PRODUCTLINEINCLUDE.CATALOGEDITION in ({1})
							AND AUDIOLOGYINSTRUMENTCATALOGMAP.CATALOGEDITION in ({1})
							{2}
							{3}
							{4}
						ORDER BY PFSPRODUCTSELECTIONGROUPMAP.SORTORDER,PFSPRODUCTSELECTIONGROUPITEMS.SORTORDER";
            }
        }

        /// <summary>
        /// Variant used when IncludeInternalMatricesInProductSelection is "true". It has no join to
        /// AUDIOLOGYINSTRUMENTCATALOGMAP, so instruments not mapped to the requested editions can
        /// still appear. It takes the same five placeholders in the same order as the standard
        /// template.
        /// </summary>
        protected virtual string GetProductGroupsAndItemsIncludeInternalInstrumentsQuery
        {
            get
            {
                // Several statements run in one command. The temp table is dropped first so a
                // second call on the same connection starts empty, then it is filled without
                // DISTINCT, and a final SELECT DISTINCT returns the rows. That final SELECT is
                // what the adapter fills into the DataSet, and it orders by the two sort-order
                // columns by their bracketed names.
                return @"DROP TABLE IF EXISTS PFSPSGM;
						CREATE TEMP TABLE PFSPSGM AS 
							SELECT PFSPRODUCTSELECTIONGROUPMAP.SORTORDER
								, PFSPRODUCTSELECTIONGROUPITEMS.SORTORDER
								, PFSPRODUCTSELECTIONGROUP.ID AS PFSPRODUCTSELECTIONGROUPID
								, PFSPRODUCTSELECTIONGROUP.FONTNAME AS FONTNAME
								, PFSPRODUCTSELECTIONGROUP.FONTSIZE AS FONTSIZE
								, PFSPRODUCTSELECTIONGROUP.ICONKEY AS ICONKEY
								, PFSPRODUCTSELECTIONGROUP.STYLEGROUPFILTERKEY AS STYLEGROUPFILTERKEY
								, PFSPRODUCTSELECTIONGROUPITEM.ID AS PFSPRODUCTSELECTIONGROUPITEMID
								, PFSPRODUCTSELECTIONGROUP.TEXT AS GroupText
								, PFSPRODUCTSELECTIONGROUPITEM.TEXT AS ItemText
								, PFSPRODUCTSELECTIONGROUPHEADER.TEXT AS HeaderStringKey
							FROM PFSPRODUCTSELECTIONGROUPMAP 
								INNER JOIN PFSPRODUCTSELECTIONGROUP ON PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP = PFSPRODUCTSELECTIONGROUP.ID 
								INNER JOIN PFSPRODUCTSELECTIONGROUPITEMS ON PFSPRODUCTSELECTIONGROUP.ID = PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUP 
								INNER JOIN PFSPRODUCTSELECTIONGROUPITEM ON PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUPITEM = PFSPRODUCTSELECTIONGROUPITEM.ID 
								INNER JOIN PFSPRODUCTSELECTIONGROUPITMMAP ON PFSPRODUCTSELECTIONGROUPITEM.ID = PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM 
								INNER JOIN MASTERPRODUCTLINE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = MASTERPRODUCTLINE.ID 
								INNER JOIN PRODUCTLINEINCLUDE ON MASTERPRODUCTLINE.ID = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE 
								INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE 
								INNER JOIN HEARINGINSTRUMENT ON CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID 
								INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT 
								INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN 
								{0}
								LEFT JOIN CATALOGITEMAIGMAP ON CATALOGITEM.ID = CATALOGITEMAIGMAP.CATALOGITEM
								LEFT JOIN PFSPRODUCTSELECTIONGROUPHEADER ON PFSPRODUCTSELECTIONGROUPITEM.PFSPRODUCTSELECTIONGROUPHEADER=PFSPRODUCTSELECTIONGROUPHEADER.ID
								LEFT JOIN AUDIOLOGYINSTRUMENTFIRSTREADRULE ON (AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT AND (AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION in ({1}) OR AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION IS NULL))
							WHERE PFSPRODUCTSELECTIONGROUPMAP.CATALOGEDITION in ({1})
								AND PRODUCTLINEINCLUDE.CATALOGEDITION in ({1})
								{2}
								{3}
								{4};
							SELECT DISTINCT * from PFSPSGM ORDER BY [PFSPRODUCTSELECTIONGROUPMAP.SORTORDER],[PFSPRODUCTSELECTIONGROUPITEMS.SORTORDER]";
            }
        }

        /// <summary>
        /// Returns the product groups and their items for a catalog edition. The edition list is
        /// widened by a setting, instruments are filtered by lifecycle at the current cutoff date
        /// and by first-read rules, and audInstGroupIDs lists the instrument groups already read,
        /// which the rule clause keeps from excluding items. The rows are loaded into memory, their
        /// headers are normalized, and a reader over that table is returned, so the connection is
        /// already released when the caller reads.
        /// </summary>
        public IDataReader GetProductGroupsAndItems(int catalogID, int[] audInstGroupIDs)
        {
            // Always yields a list that starts with "1"; a null array gives just "1".
            string audInstGroupIDList = ConvertAudInstGroupIDsToCommaSeparatedList(audInstGroupIDs);

            // The cutoff comes from IgnoreLifecycleStartDate: it is now, a configured later date,
            // or a far-future date.
            DateTime cutoffDate = GetLifeCycleUseDateFromAppSettings();
            // Fills LCBOT with the formatted cutoff as {0} and order type 1 as {1}, producing one
            // subquery of qualifying lifecycle IDs.
            string lifecycleWhereClause = string.Format(CultureInfo.InvariantCulture, LCBOT, FormatDateTime(cutoffDate), 1);
            // The subquery is placed twice in LCINNERJOIN, so both the product line include and
            // the catalog item must have a qualifying lifecycle.
            string lifecycleInnerJoin = string.Format(CultureInfo.InvariantCulture, LCINNERJOIN, lifecycleWhereClause);

            string query;
            string includeInternalInstruments = SDKAppSettings.GetAppSettingFromAnywhere("IncludeInternalMatricesInProductSelection");
            // The check ignores case, so "TRUE" or "True" selects the internal variant. A missing
            // setting or any other text uses the standard query.
            if (includeInternalInstruments != null && includeInternalInstruments.ToLower(CultureInfo.InvariantCulture) == "true")
            {
                query = GetProductGroupsAndItemsIncludeInternalInstrumentsQuery;
            }
            else
            {
                query = GetProductGroupsAndItemsQuery;
            }
            // The catalog ID becomes the start of the {1} edition list. Every IN ({1}) in the
            // template uses the same list.
            string catIDString = catalogID.ToString();
            bool? includeSoundgear = SDKAppSettings.GetAppSettingBool("IncludeSoundGearInProductSelection");
            // The setting is a nullable bool, so both null and false leave the list unchanged.
            // Only true appends edition 676, so catalog 12 gives "12, 676".
            if (includeSoundgear == true)
            {
                catIDString += ", 676";
            }
            // The argument order is fixed by the template: lifecycle join, edition list, IIC
            // clause, first-read clause and style exclusion. The last three helpers get only the
            // single catalogID, not the widened list.
            query = string.Format(CultureInfo.InvariantCulture, query,
                lifecycleInnerJoin,
                catIDString,
                CommonWhereClauseForSoundlens(catalogID),
                CommonWhereClauseForFirstReadRule(catalogID, audInstGroupIDList),
                WhereClauseForExcludingStylesInXinoButton());
            // An invariant locale makes the later DataTable.Select filter and the string
            // comparisons on this data independent of the machine's culture.
            DataSet outData = new DataSet {Locale = CultureInfo.InvariantCulture};
            IDbConnection conn = EstablishConnection();
            try
            {
                IDbCommand command = CreateCommand(query, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(outData);
                // The adapter names the first filled table "Table". Callers expect the table name
                // to be "ProductGroupsAndItems".
                outData.Tables[0].TableName = "ProductGroupsAndItems";
            }
            finally
            {
                // Releasing in finally returns the connection even when Fill throws. The data is
                // already in memory by this point.
                ReleaseConnection(conn);
            }

            // Runs after the connection is released because it touches only the in-memory rows.
            EnsureAllProductGroupItemsHaveHeadersOrNoHeaders(outData.Tables[0]);

            // The reader iterates over the in-memory DataTable, so it holds no database resources.
            return outData.CreateDataReader(outData.Tables[0]);
        }

        /// <summary>
        /// Makes the headers within each product selection group all-or-nothing. First it collects
        /// the distinct group IDs in order of first appearance. For each group it counts rows whose
        /// header has the PC_PFSPRODUCTSELECTIONGROUPHEADER_ prefix and gathers the distinct
        /// non-empty headers. A group keeps its headers only if every row has a prefixed header and
        /// there are at least two distinct headers; otherwise every row's header becomes DBNull. An
        /// empty table is left unchanged.
        /// </summary>
        private void EnsureAllProductGroupItemsHaveHeadersOrNoHeaders(DataTable dt)
        {
            // get list of PSG IDs
            List<int> pfsPsgIDs = new List<int>();
            foreach (DataRow dr in dt.Rows)
            {
                // Convert.ToInt32 throws on DBNull, so every row must carry a group ID.
                int tmpInt = Convert.ToInt32(dr["PFSPRODUCTSELECTIONGROUPID"], CultureInfo.InvariantCulture);
                if (!pfsPsgIDs.Contains(tmpInt))
                {
                    pfsPsgIDs.Add(tmpInt);
                }
            }

            foreach (int id in pfsPsgIDs)
            {
                // get all the rows that match this PSG ID but have different PSG item IDs
                string filterExpression = "PFSPRODUCTSELECTIONGROUPID = " +id.ToString(CultureInfo.InvariantCulture);

                // get them all so we can do a check for rows that all have headers
                DataRow[] dataRowsForPSGs = dt.Select(filterExpression);

                // we need to make sure that if all PSGs are being included in this list then all of the PSGs have the right header,
                // Or all of them have no header.  If a header actually exists for one, we need to have it for them all in this scenario.

                int numPsgItemsWithHeaders = 0;
                // A list instead of a set is enough here, since a group holds only a handful of
                // headers. Its count decides whether the group really has more than one header.
                List<string> distinctHeaders = new List<string>();
                // loop through all dataRows to check if there's a header
                foreach (DataRow dataRow in dataRowsForPSGs)
                {
                    // A null header comes through as DBNull, whose ToString() is the empty string.
                    // It therefore fails the prefix test and is left out of distinctHeaders.
                    string headerText = dataRow["HeaderStringKey"].ToString();
                    // Only prefixed headers count toward the all-rows test. A non-empty header
                    // without the prefix still goes into distinctHeaders but makes the group fail
                    // that test.
                    if (headerText.StartsWith("PC_PFSPRODUCTSELECTIONGROUPHEADER_"))
                    {
                        numPsgItemsWithHeaders++;
                    }
                    if (!string.IsNullOrEmpty(headerText))
                    {
                        if (!distinctHeaders.Contains(headerText))
                        {
                            distinctHeaders.Add(headerText);
                        }
                    }
                }

                // If all items don't have headers, or if there are less than 2 distinct header strings,
                // then set all headers to dbnull for left matches on header.
                // Otherwise if there's a header for one, all need a header.
                if (numPsgItemsWithHeaders != dataRowsForPSGs.Length || distinctHeaders.Count == 1)
                {
                    // some items have headers and some don't (missing a line.. missing = dbnull)
                    // Or... only 1 distinct header for the PSG means doesn't actually contain 2 subpops

                    //in this scenario all need no headers.
                    for (int i = 0; i < dataRowsForPSGs.Length; i++)
                    {
                        // This changes only the in-memory rows; nothing writes them back to the
                        // database. The reader returned later shows the null headers.
                        dataRowsForPSGs[i]["HeaderStringKey"] = DBNull.Value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Turns the already-read instrument group IDs into SQL list text that always begins with
        /// group 1. Entries equal to 1 are skipped so that group is not listed twice. Other
        /// duplicates and the input order are kept, so {3, 1, 7, 3} gives "1, 3, 7, 3", which is
        /// harmless inside IN (...).
        /// </summary>
        private string ConvertAudInstGroupIDsToCommaSeparatedList(int[] audInstGroupIDs)
        {
            string audInstGroupIDList = "1";
            if (audInstGroupIDs != null)
            {
                for (int i = 0; i < audInstGroupIDs.Length; i++)
                {
                    if (audInstGroupIDs[i] != 1)
                    {
                        audInstGroupIDList += ", ";
                        audInstGroupIDList += audInstGroupIDs[i].ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            return audInstGroupIDList;
        }

        /// <summary>
        /// Same group-and-item shape as GetProductGroupsAndItems but broader. It filters on the
        /// single edition with =, has no lifecycle join, no catalog-map, first-read or IIC clause,
        /// and adds no extra edition from settings. Only the style exclusion clause is added, and
        /// the result gets the same header normalization.
        /// </summary>
        public IDataReader GetProductGroupsAndItems_ShowAll(int catalogID)
        {
            string query = string.Format(CultureInfo.InvariantCulture,
                                        @"SELECT DISTINCT
									PFSPRODUCTSELECTIONGROUPMAP.SORTORDER,
									PFSPRODUCTSELECTIONGROUPITEMS.SORTORDER,
									PFSPRODUCTSELECTIONGROUP.ID		AS PFSPRODUCTSELECTIONGROUPID,
									PFSPRODUCTSELECTIONGROUP.FONTNAME,
									PFSPRODUCTSELECTIONGROUP.FONTSIZE,
									PFSPRODUCTSELECTIONGROUP.ICONKEY,
									PFSPRODUCTSELECTIONGROUP.STYLEGROUPFILTERKEY,
									PFSPRODUCTSELECTIONGROUPITEM.ID 	AS PFSPRODUCTSELECTIONGROUPITEMID,
									PFSPRODUCTSELECTIONGROUP.TEXT		AS GroupText,
									PFSPRODUCTSELECTIONGROUPITEM.TEXT	AS ItemText,
									PFSPRODUCTSELECTIONGROUPHEADER.TEXT	AS HeaderStringKey
								FROM PFSPRODUCTSELECTIONGROUPMAP 
									INNER JOIN PFSPRODUCTSELECTIONGROUP ON PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP = PFSPRODUCTSELECTIONGROUP.ID 
									INNER JOIN PFSPRODUCTSELECTIONGROUPITEMS ON PFSPRODUCTSELECTIONGROUP.ID = PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUP 
									INNER JOIN PFSPRODUCTSELECTIONGROUPITEM ON PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUPITEM = PFSPRODUCTSELECTIONGROUPITEM.ID 
									INNER JOIN PFSPRODUCTSELECTIONGROUPITMMAP ON PFSPRODUCTSELECTIONGROUPITEM.ID = PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM 
									INNER JOIN MASTERPRODUCTLINE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = MASTERPRODUCTLINE.ID 
									INNER JOIN PRODUCTLINEINCLUDE ON MASTERPRODUCTLINE.ID = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE 
									INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE 
									INNER JOIN HEARINGINSTRUMENT ON CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID 
									INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT 
									INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN 
									LEFT JOIN PFSPRODUCTSELECTIONGROUPHEADER ON PFSPRODUCTSELECTIONGROUPITEM.PFSPRODUCTSELECTIONGROUPHEADER = PFSPRODUCTSELECTIONGROUPHEADER.ID
								WHERE PFSPRODUCTSELECTIONGROUPMAP.CATALOGEDITION={0}
									AND PRODUCTLINEINCLUDE.CATALOGEDITION={0}
									{1}
								ORDER BY PFSPRODUCTSELECTIONGROUPMAP.SORTORDER, PFSPRODUCTSELECTIONGROUPITEMS.SORTORDER",
                                            catalogID, WhereClauseForExcludingStylesInXinoButton());

            // The same load-rename-release sequence as GetProductGroupsAndItems, with an invariant
            // locale for the Select filter run afterward.
            DataSet outData = new DataSet {Locale = CultureInfo.InvariantCulture};
            IDbConnection conn = EstablishConnection();
            try
            {
                IDbCommand command = CreateCommand(query, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(outData);
                outData.Tables[0].TableName = "ProductGroupsAndItems";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            // Groups shown here can contain more items than the filtered query returns, so the
            // all-or-nothing header check is done again on this larger set.
            EnsureAllProductGroupItemsHaveHeadersOrNoHeaders(outData.Tables[0]);

            return outData.CreateDataReader(outData.Tables[0]);
        }

        /// <summary>
        /// Keeps group items 99 through 103 only for instruments of style 34 and lets every other
        /// item through at any style. BETWEEN includes both ends, so item 103 with style 35 is
        /// dropped while item 104 with style 35 stays. The text refers to
        /// PFSPRODUCTSELECTIONGROUPITEM and HEARINGINSTRUMENT, so the query it is added to must
        /// join both under those names.
        /// </summary>
        private string WhereClauseForExcludingStylesInXinoButton()
        {
            return " AND (PFSPRODUCTSELECTIONGROUPITEM.ID NOT BETWEEN 99 and 103 OR (PFSPRODUCTSELECTIONGROUPITEM.ID BETWEEN 99 and 103 AND HEARINGINSTRUMENT.STYLE=34) ) ";
        }

        /// <summary>
        /// Lists every orderable instrument configuration under one product selection group item.
        /// Placeholders: {0} lifecycle join, {1} edition list, {2} the item ID, {3} the IIC clause,
        /// {4} the first-read clause and {5} the style limit for that item. The LEFT JOIN to
        /// HEARINGINSTRUMENTSPECMAP gives one row per specification attribute, so an instrument
        /// with two attributes appears twice with different RECEIVERTYPE values.
        /// </summary>
        public DataTable GetAllInstrumentsPerProductItem(int catalogID, int productItemID, int[] audInstGroupIDs)
        {
            string query;
            string audInstGroupIDList = ConvertAudInstGroupIDsToCommaSeparatedList(audInstGroupIDs);
            query = @"SELECT DISTINCT CATALOGITEM.PRODUCTLINE AS PRODUCTLINEINCLUDE
									, HEARINGINSTRUMENT.ID AS HEARINGINSTRUMENTID
									, HEARINGINSTRUMENT.PRODUCTFAMILY AS PRODUCTFAMILY
									, HEARINGINSTRUMENT.STYLE AS STYLE
									, AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE AS CIRCUITFEATUREPACKAGE
									, HEARINGINSTRUMENT.PEAKOUTPUT AS PEAKOUTPUT
									, HEARINGINSTRUMENT.GAIN AS GAIN
									, HEARINGINSTRUMENT.SLOPE AS SLOPE
									, CATALOGITEM.AUTOSELECTMATRIX AS AUTOSELECTMATRIX
									, HEARINGINSTRUMENTSPECMAP.SPECIFICATIONATTRIBUTE AS RECEIVERTYPE
									, AUDIOLOGYINSTRUMENT.ID AS AUDIOLOGYINSTRUMENTID
								FROM PFSPRODUCTSELECTIONGROUPITMMAP 
								INNER JOIN MASTERPRODUCTLINE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = MASTERPRODUCTLINE.ID 
								INNER JOIN PRODUCTLINEINCLUDE ON MASTERPRODUCTLINE.ID = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE 
								INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE 
								INNER JOIN HEARINGINSTRUMENT ON CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID 
								INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT 
								INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN 
								INNER JOIN AUDIOLOGYINSTRUMENTCATALOGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTCATALOGMAP.AUDIOLOGYINSTRUMENT 
								LEFT JOIN HEARINGINSTRUMENTSPECMAP ON HEARINGINSTRUMENT.ID = HEARINGINSTRUMENTSPECMAP.HEARINGINSTRUMENT
								{0}
								LEFT JOIN AUDIOLOGYINSTRUMENTFIRSTREADRULE ON (AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT AND (AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION in ({1}) OR AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION IS NULL))
								WHERE PRODUCTLINEINCLUDE.CATALOGEDITION in ({1})
									AND PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM={2}
									AND AUDIOLOGYINSTRUMENTCATALOGMAP.CATALOGEDITION in ({1})
									{3}
									{4}
									{5}
								ORDER BY HEARINGINSTRUMENT.STYLE, AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE, HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE";

            // Computed before the query is built. For items 65 to 69 it may run its own query on a
            // separate connection.
            string lts = IncludedStylesInQueryForSpecialXinoButton(catalogID, productItemID);
            DateTime cutoffDate = GetLifeCycleUseDateFromAppSettings();
            string lifecycleWhereClause = string.Format(CultureInfo.InvariantCulture, LCBOT, FormatDateTime(cutoffDate), 1);
            string lifecycleInnerJoin = string.Format(CultureInfo.InvariantCulture, LCINNERJOIN, lifecycleWhereClause);
            string catId = catalogID.ToString();
            // Widens the edition list exactly as GetProductGroupsAndItems does, so both lists
            // agree for the same catalog and settings.
            bool? includeSoundGear = SDKAppSettings.GetAppSettingBool("IncludeSoundGearInProductSelection");
            if (includeSoundGear == true)
            {
                catId += ", 676";
            }
            // The arguments follow placeholders {0} through {5}. The item ID is an int, so it is
            // inserted as a plain number.
            query = string.Format(CultureInfo.InvariantCulture, query,
                lifecycleInnerJoin,
                catId,
                productItemID,
                CommonWhereClauseForSoundlens(catalogID),
                CommonWhereClauseForFirstReadRule(catalogID, audInstGroupIDList),
                lts);
            DataSet outData = new DataSet {Locale = CultureInfo.InvariantCulture};
            IDbConnection conn = EstablishConnection();
            try
            {
                IDbCommand command = CreateCommand(query, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(outData);
                // Callers look this table up by the name "StylesAndFeatures".
                outData.Tables[0].TableName = "StylesAndFeatures";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            // The returned table still belongs to outData. It lives on after the method returns
            // because the caller holds a reference to it.
            return outData.Tables[0];
        }

        /// <summary>
        /// Lists instruments for a whole catalog edition regardless of product selection group
        /// item. It compares the edition with = instead of an IN list and adds no setting-driven
        /// editions, no IIC clause and no style limit. Placeholders: {0} lifecycle join, {1}
        /// edition, {2} first-read clause and {3} an always-empty style slot.
        /// </summary>
        public DataTable GetAllInstruments(int catalogID)
        {
            string query;
            // With no groups read, the first-read clause only spares rules in group 1, so
            // instruments held back by rules in other groups are excluded.
            string audInstGroupIDList = ConvertAudInstGroupIDsToCommaSeparatedList(null);
            query = @"SELECT DISTINCT CATALOGITEM.PRODUCTLINE AS PRODUCTLINEINCLUDE
									, HEARINGINSTRUMENT.ID AS HEARINGINSTRUMENTID
									, HEARINGINSTRUMENT.PRODUCTFAMILY AS PRODUCTFAMILY
									, HEARINGINSTRUMENT.STYLE AS STYLE
									, AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE AS CIRCUITFEATUREPACKAGE
									, HEARINGINSTRUMENT.PEAKOUTPUT AS PEAKOUTPUT
									, HEARINGINSTRUMENT.GAIN AS GAIN
									, HEARINGINSTRUMENT.SLOPE AS SLOPE
									, CATALOGITEM.AUTOSELECTMATRIX AS AUTOSELECTMATRIX
									, HEARINGINSTRUMENTSPECMAP.SPECIFICATIONATTRIBUTE AS RECEIVERTYPE
									, AUDIOLOGYINSTRUMENT.ID AS AUDIOLOGYINSTRUMENTID
								FROM PFSPRODUCTSELECTIONGROUPITMMAP 
								INNER JOIN MASTERPRODUCTLINE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = MASTERPRODUCTLINE.ID 
								INNER JOIN PRODUCTLINEINCLUDE ON MASTERPRODUCTLINE.ID = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE 
								INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE 
								INNER JOIN HEARINGINSTRUMENT ON CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID 
								INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT 
								INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN 
								INNER JOIN AUDIOLOGYINSTRUMENTCATALOGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTCATALOGMAP.AUDIOLOGYINSTRUMENT 
								LEFT JOIN HEARINGINSTRUMENTSPECMAP ON HEARINGINSTRUMENT.ID = HEARINGINSTRUMENTSPECMAP.HEARINGINSTRUMENT
								{0}
								LEFT JOIN AUDIOLOGYINSTRUMENTFIRSTREADRULE ON (AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT AND (AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION={1} OR AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION IS NULL))
								WHERE PRODUCTLINEINCLUDE.CATALOGEDITION={1}
									AND AUDIOLOGYINSTRUMENTCATALOGMAP.CATALOGEDITION={1}
									{2}
									{3}
								ORDER BY HEARINGINSTRUMENT.STYLE, AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE, HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE";

            //Should ignore styles that should not be automatically included ie not priority styles.
            string lts = "";

            DateTime cutoffDate = GetLifeCycleUseDateFromAppSettings();
            string lifecycleWhereClause = string.Format(CultureInfo.InvariantCulture, LCBOT, FormatDateTime(cutoffDate), 1);
            string lifecycleInnerJoin = string.Format(CultureInfo.InvariantCulture, LCINNERJOIN, lifecycleWhereClause);
            // {3} receives the empty lts string, so that slot adds nothing to the WHERE clause.
            query = string.Format(CultureInfo.InvariantCulture, query,
                lifecycleInnerJoin,
                catalogID,
                CommonWhereClauseForFirstReadRule(catalogID, audInstGroupIDList),
                lts);
            DataSet outData = new DataSet();
            IDbConnection conn = EstablishConnection();
            try
            {
                IDbCommand command = CreateCommand(query, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(outData);
                outData.Tables[0].TableName = "StylesAndFeatures";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            return outData.Tables[0];
        }

        /// <summary>
        /// Picks an extra AND clause that limits instrument style for specific group items. Items
        /// 99 to 103 always get style 34 only. Items 65 to 69 exclude style 34, but only when the
        /// catalog has a group 47 mapping. Every other item, and items 65 to 69 without that
        /// mapping, gets an empty string, which leaves the query unchanged.
        /// </summary>
        private string IncludedStylesInQueryForSpecialXinoButton(int catalogID,int productItemID)
        {
            string returnString =string.Empty;
            if (productItemID == 99 ||
                productItemID == 100 ||
                productItemID == 101 ||
                productItemID == 102 ||
                productItemID == 103)
            {
                return " AND HEARINGINSTRUMENT.STYLE=34";
            }

            if (productItemID == 65 ||
                productItemID == 66 ||
                productItemID == 67 ||
                productItemID == 68 ||
                productItemID == 69)
            {
                // Only this branch queries the database, so the other item IDs cost no extra round
                // trip.
                if (DetermineIfCatalogHasRIC10InXinoButton(catalogID))
                {
                    return " AND NOT HEARINGINSTRUMENT.STYLE=34";
                }
            }

            return returnString;
        }
        
        /// <summary>
        /// Returns true when PFSPRODUCTSELECTIONGROUPMAP has at least one row for group 47 in this
        /// catalog edition. It opens and releases its own connection.
        /// </summary>
        private bool DetermineIfCatalogHasRIC10InXinoButton(int catalogID)
        {
            string query =
            "select ID from PFSPRODUCTSELECTIONGROUPMAP where PFSPRODUCTSELECTIONGROUP = 47 AND catalogedition = {0} ";

            string query2 = string.Format(CultureInfo.InvariantCulture, query, catalogID.ToString(CultureInfo.InvariantCulture));

            DataSet outData = new DataSet {Locale = CultureInfo.InvariantCulture};
            IDbConnection conn = EstablishConnection();
            try
            {
                IDbCommand command = CreateCommand(query2, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(outData);
            }
            finally
            {
                ReleaseConnection(conn);
            }

            return (outData.Tables[0].Rows.Count > 0);
        }

        /// <summary>
        /// Unfiltered version of GetAllInstrumentsPerProductItem. It has no lifecycle join,
        /// catalog-map filter or first-read clause, and compares the edition with = and no extra
        /// edition. It applies only the item's style limit as {2} and the IIC clause as {3}, and
        /// returns the same columns in the same order.
        /// </summary>
        public DataTable GetAllInstrumentsPerProductItem_ShowAll(int catalogID, int productItemID)
        {
            string query;
            string lts = IncludedStylesInQueryForSpecialXinoButton(catalogID, productItemID);
            query = string.Format(CultureInfo.InvariantCulture, @"SELECT DISTINCT CATALOGITEM.PRODUCTLINE AS PRODUCTLINEINCLUDE
									  , HEARINGINSTRUMENT.ID AS HEARINGINSTRUMENTID
									  , HEARINGINSTRUMENT.PRODUCTFAMILY AS PRODUCTFAMILY
									  , HEARINGINSTRUMENT.STYLE AS STYLE
									  , AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE AS CIRCUITFEATUREPACKAGE
									  , HEARINGINSTRUMENT.PEAKOUTPUT AS PEAKOUTPUT
									  , HEARINGINSTRUMENT.GAIN AS GAIN
									  , HEARINGINSTRUMENT.SLOPE AS SLOPE
									  , CATALOGITEM.AUTOSELECTMATRIX AS AUTOSELECTMATRIX
									  , HEARINGINSTRUMENTSPECMAP.SPECIFICATIONATTRIBUTE AS RECEIVERTYPE
 									  , AUDIOLOGYINSTRUMENT.ID AS AUDIOLOGYINSTRUMENTID
								FROM PFSPRODUCTSELECTIONGROUPITMMAP 
								INNER JOIN MASTERPRODUCTLINE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = MASTERPRODUCTLINE.ID 
								INNER JOIN PRODUCTLINEINCLUDE ON MASTERPRODUCTLINE.ID = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE 
								INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE 
								INNER JOIN HEARINGINSTRUMENT ON CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID 
								INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT 
								INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN 
								LEFT JOIN HEARINGINSTRUMENTSPECMAP ON HEARINGINSTRUMENT.ID = HEARINGINSTRUMENTSPECMAP.HEARINGINSTRUMENT
								WHERE PRODUCTLINEINCLUDE.CATALOGEDITION={0}
									  AND PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM={1}
									   {2}
									   {3}
								ORDER BY HEARINGINSTRUMENT.STYLE, AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE, HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE", catalogID, productItemID, lts, CommonWhereClauseForSoundlens(catalogID));

            DataSet outData = new DataSet {Locale = CultureInfo.InvariantCulture};
            IDbConnection conn = EstablishConnection();
            try
            {
                IDbCommand command = CreateCommand(query, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(outData);
                outData.Tables[0].TableName = "StylesAndFeatures";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            return outData.Tables[0];
        }

        /// <summary>
        /// Loads every circuit feature to circuit feature package pairing, with no catalog filter,
        /// sorted by feature and then package. The result is a table named "CF2CFPMap".
        /// </summary>
        public DataTable GetCircuitFeatureToCircuitFeaturePackageMap()
        {
            DataSet outData = new DataSet {Locale = CultureInfo.InvariantCulture};
            IDbConnection conn = EstablishConnection();
            try
            {
                IDbCommand command = CreateCommand(@"SELECT CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATURE, CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATUREPACKAGE FROM CIRCUITFEATUREPACKAGEITEM " +
                                                    "ORDER BY CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATURE, CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATUREPACKAGE", conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(outData);
                outData.Tables[0].TableName = "CF2CFPMap";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            return outData.Tables[0];
        }

        /// <summary>
        /// Opens a reader of design groups for one exact configuration: product line, family,
        /// style, peak output, gain, slope and circuit feature package. The caller owns the
        /// returned reader and must close it.
        /// </summary>
        public IDataReader GetDesignGroupsPerSingleConfiguration(int productLineID, int productFamilyID, int styleID, int peakOutput
                                                                 , int gain, string slope, int circuitFeaturePackageID)
        {
            string slopequery;
            // A null or empty slope matches rows whose SLOPE is NULL or an empty string, since
            // both forms mean "no slope" here.
            if ((slope == null) || (slope.Length == 0))
            {
                slopequery = "(HEARINGINSTRUMENT.SLOPE IS NULL OR HEARINGINSTRUMENT.SLOPE=\"\")";
            }
            else
            {
                // The slope sits inside a double-quoted literal, so each embedded double quote is
                // doubled. For example, slope 5"x becomes "5""x".
                slopequery = string.Format(CultureInfo.InvariantCulture, "((HEARINGINSTRUMENT.SLOPE)=\"{0}\")", slope.Replace("\"", "\"\""));
            }

            string outString = string.Format(CultureInfo.InvariantCulture, @"SELECT DESIGN.DESIGNGROUP " +
                                                                            "FROM ((HEARINGINSTRUMENT INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) " +
                                                                            "INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT) " +
                                                                            "INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN" +
                                                                            "	WHERE (((CATALOGITEM.PRODUCTLINE)={0}) " +
                                                                            "AND ((HEARINGINSTRUMENT.PRODUCTFAMILY)={1}) " +
                                                                            "AND ((HEARINGINSTRUMENT.STYLE)={2}) " +
                                                                            "AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={3}) " +
                                                                            "AND ((HEARINGINSTRUMENT.GAIN)={4}) " +
                                                                            "AND {5} " +
                                                                            "AND ((AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE)={6}))", productLineID, productFamilyID, styleID, peakOutput, gain, slopequery, circuitFeaturePackageID);

            // SingleResult signals that only one result set is expected from this single SELECT.
            return CreateDataReader(outString, CommandBehavior.SingleResult);
        }

        /// <summary>
        /// Returns the fitting range values for a rule category and gain. The enum is written as
        /// its integer value. Rows are ordered by TYPE and then FREQUENCY, so each type's values
        /// arrive together and in ascending frequency.
        /// </summary>
        public IDataReader GetStandardFittingRange(FittingRangeRuleCategory fittingRangeCategory, int gain)
        {
            string outString = string.Format(CultureInfo.InvariantCulture, @"SELECT FITTINGRANGEVALUE.TYPE, FITTINGRANGEVALUE.FREQUENCY, FITTINGRANGEVALUE.VALUE " +
                                                                                "FROM FITTINGRANGERULE INNER JOIN FITTINGRANGEVALUE ON FITTINGRANGERULE.FITTINGRANGE = FITTINGRANGEVALUE.FITTINGRANGE" +
                                                                                " WHERE (((FITTINGRANGERULE.FITTINGRANGERULECATEGORY)={0}) " +
                                                                                "AND (FITTINGRANGERULE.GAIN={1})) ORDER BY FITTINGRANGEVALUE.TYPE, FITTINGRANGEVALUE.FREQUENCY"
                                                                                , (int)fittingRangeCategory, gain);

            return CreateDataReader(outString, CommandBehavior.SingleResult);
        }

        /// <summary>
        /// Finds the product line include that holds the one instrument described by lookupData in
        /// its catalog edition. The join requires the catalog-map edition to equal the include's
        /// edition. It returns the first ID found, or -1 when nothing matches.
        /// </summary>
        public int GetProductLineID(LookupDataForProductLineID lookupData)
        {
            string outString = string.Format(CultureInfo.InvariantCulture, @"SELECT DISTINCT PRODUCTLINEINCLUDE.ID AS PRODUCTLINEINCLUDEID " +
                                                                             "FROM (((((((AUDIOLOGYENGINEERINGMAP " +
                                                                             "INNER JOIN AUDIOLOGYINSTRUMENT ON AUDIOLOGYENGINEERINGMAP.AUDIOLOGYINSTRUMENT = AUDIOLOGYINSTRUMENT.ID) " +
                                                                             "INNER JOIN DESIGN ON AUDIOLOGYINSTRUMENT.DESIGN = DESIGN.ID) " +
                                                                             "INNER JOIN DESIGNGROUP ON DESIGN.DESIGNGROUP = DESIGNGROUP.ID) " +
                                                                             "INNER JOIN ENGINEERINGINSTRUMENT ON AUDIOLOGYENGINEERINGMAP.ENGINEERINGINSTRUMENT = ENGINEERINGINSTRUMENT.ID) " +
                                                                             "INNER JOIN HEARINGINSTRUMENT ON DESIGN.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID) " +
                                                                             "INNER JOIN AUDIOLOGYINSTRUMENTCATALOGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTCATALOGMAP.AUDIOLOGYINSTRUMENT) " +
                                                                             "INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) " +
                                                                             "INNER JOIN PRODUCTLINEINCLUDE ON CATALOGITEM.PRODUCTLINE = PRODUCTLINEINCLUDE.ID " +
                                                                             "AND AUDIOLOGYINSTRUMENTCATALOGMAP.CATALOGEDITION = PRODUCTLINEINCLUDE.CATALOGEDITION " +
                                                                             "WHERE (PRODUCTLINEINCLUDE.CATALOGEDITION = {0} AND PRODUCTFAMILY = {1} AND CIRCUITFEATUREPACKAGE = {2} AND " +
                                                                             "DESIGNGROUP = {3} AND STYLE = {4} AND PEAKOUTPUT = {5} AND GAIN = {6} ", lookupData.CatalogID
                                                                                                                                                      , lookupData.ProductFamilyID, lookupData.CircuitFeaturePackageID, lookupData.DesignGroupID
                                                                                                                                                      , lookupData.Style, lookupData.PeakOutput, lookupData.Gain);

            // Both branches end with ")", which closes the parenthesis opened by "WHERE (". For
            // example, an empty slope ends the query with "AND GAIN = 3 AND (SLOPE IS NULL OR
            // SLOPE=\"\"))", and a quote inside the slope is doubled.
            outString += (string.IsNullOrEmpty(lookupData.Slope)) ? "AND (SLOPE IS NULL OR SLOPE=\"\"))" : string.Format(CultureInfo.InvariantCulture, "AND SLOPE=\"{0}\")", lookupData.Slope.Replace("\"", "\"\""));

            IDataReader dataReader = CreateDataReader(outString, CommandBehavior.SingleRow);

            // -1 tells callers that no product line was found.
            int outValue = -1;
            try
            {
                if (dataReader.Read())
                {
                    // The unboxing cast needs the provider to return the column as a 32-bit
                    // integer.
                    outValue = (int)dataReader["PRODUCTLINEINCLUDEID"];
                }
            }
            finally
            {
                // Closing in finally releases the reader even when reading or the cast throws.
                dataReader.Close();
            }
            return outValue;
        }

        /// <summary>
        /// Opens a reader over the minimum, maximum and default warranty for one product line
        /// include. There is no row if the include has no warranty or does not exist. The caller
        /// closes the reader.
        /// </summary>
        public IDataReader GetWarrantyDurations(int productLineIncludeID)
        {
            string outString = string.Format(CultureInfo.InvariantCulture, @"SELECT WARRANTY.MINIMUMWARRANTY, WARRANTY.MAXIMUMWARRANTY, WARRANTY.DEFAULTWARRANTY " +
                                                                             "FROM WARRANTY INNER JOIN PRODUCTLINEINCLUDE ON WARRANTY.ID = PRODUCTLINEINCLUDE.WARRANTY " +
                                                                             "WHERE (((PRODUCTLINEINCLUDE.ID)={0}))", productLineIncludeID);

            return CreateDataReader(outString);
        }

        /// <summary>
        /// Finds the audiology instrument groups given a config and a catalogEdition.
        /// </summary>
        /// <param name="config">The <see cref="AudiologyInstrumentConfig"/> to find the audiology instrument groups for</param>
        /// <param name="catalogID">The Catalog Edition</param>
        /// <returns>The IDs of the audiology instrument groups. Empty if none exist.</returns>
        public List<int> GetAudiologyInstrumentGroupIDFromConfig(AudiologyInstrumentConfig config, int catalogID)
        {
            // A missing matrix or an empty slope gives the same "no slope" condition as in
            // GetDesignGroupsPerSingleConfiguration.
            string slopequery;
            if ((config.Matrix == null) || (config.Matrix.Slope == null) || (config.Matrix.Slope.Length == 0))
            {
                slopequery = "(HEARINGINSTRUMENT.SLOPE IS NULL OR HEARINGINSTRUMENT.SLOPE=\"\")";
            }
            else
            {
                slopequery = string.Format(CultureInfo.InvariantCulture, "((HEARINGINSTRUMENT.SLOPE)=\"{0}\")", config.Matrix.Slope.Replace("\"", "\"\""));
            }

            // The query matches instruments on every config field. A row is kept when its joined
            // rule is an 'I' rule for this edition, or when the instrument has any 'A' rule and no
            // 'E' rule for this edition. In the second case the test is about the instrument, not
            // the row, so every joined rule row of that instrument qualifies and all of its rule
            // groups are returned.
            string query = string.Format(CultureInfo.InvariantCulture, "SELECT DISTINCT AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENTGROUP " +
                                                                                   "FROM ((HEARINGINSTRUMENT INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT) " +
                                                                                   "INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN) " +
                                                                                   "LEFT JOIN AUDIOLOGYINSTRUMENTFIRSTREADRULE ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT" +
                                                                                   " WHERE (((HEARINGINSTRUMENT.PRODUCTFAMILY)={0}) " +
                                                                                   "AND ((HEARINGINSTRUMENT.STYLE)={1}) " +
                                                                                   "AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={2}) " +
                                                                                   "AND ((HEARINGINSTRUMENT.GAIN)={3}) " +
                                                                                   "AND {4} AND ((DESIGN.DESIGNGROUP)={5}) " +
                                                                                   "AND ((AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE)={6})) " +
                                                                                   "AND ((AUDIOLOGYINSTRUMENTFIRSTREADRULE.INCLUDEEXCLUDE='I' " +
                                                                                   "AND AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION={7})" +
                                                                                   "OR (EXISTS (SELECT ID FROM AUDIOLOGYINSTRUMENTFIRSTREADRULE WHERE AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT=AUDIOLOGYINSTRUMENT.ID" +
                                                                                   " AND AUDIOLOGYINSTRUMENTFIRSTREADRULE.INCLUDEEXCLUDE='A')" +
                                                                                   "AND NOT EXISTS (SELECT ID FROM AUDIOLOGYINSTRUMENTFIRSTREADRULE WHERE AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT=AUDIOLOGYINSTRUMENT.ID" +
                                                                                   " AND AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION={7} AND AUDIOLOGYINSTRUMENTFIRSTREADRULE.INCLUDEEXCLUDE='E')))", config.ProductFamilyID,
                                                                                   config.StyleID, config.Matrix.Output, config.Matrix.Gain, slopequery, config.DesignGroupID,
                                                                                   config.CircuitFeaturePackageID, catalogID);

            IDataReader dataReader = CreateDataReader(query, CommandBehavior.Default);
            List<int> tmpAudInstGroupIDs = new List<int>();
            try
            {
                while (dataReader.Read())
                {
                    // Skips null groups, which come from the LEFT JOIN when an instrument has no
                    // matching rule row.
                    if (!(dataReader["AUDIOLOGYINSTRUMENTGROUP"] is DBNull))
                    {
                        int tmp = (int)dataReader["AUDIOLOGYINSTRUMENTGROUP"];
                        tmpAudInstGroupIDs.Add(tmp);
                    }
                }
            }
            finally
            {
                dataReader.Close();
            }
            // The list is empty rather than null when nothing matches, so callers can iterate it
            // without a check.
            return tmpAudInstGroupIDs;
        }

        #region GetMatricesByProduct

        /// <summary>
        /// Gets the Matrices by the product line.
        /// </summary>
        /// <param name="productFamilyID">Family of product line</param>
        /// <param name="styleID">Product Style</param>
        /// <param name="circuitFeaturePackage">Product model number</param>
        /// <param name="catalogID">Edition of the catalog</param>
        /// <returns>Datatable with attributes from hearing instrument. PEAKOUTPUT, GAIN, SLOPE, SPECIFICATIONATTRIBUTE, CATALOGEDITION</returns>
        public DataTable GetMatricesByProduct(int productFamilyID, int styleID, int circuitFeaturePackage, int catalogID)
        {
            string query = string.Format(CultureInfo.InvariantCulture, @"SELECT DISTINCT HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE, HEARINGINSTRUMENTSPECMAP.SPECIFICATIONATTRIBUTE, PRODUCTLINEINCLUDE.CATALOGEDITION  
					FROM HEARINGINSTRUMENT  
					LEFT JOIN HEARINGINSTRUMENTSPECMAP ON HEARINGINSTRUMENTSPECMAP.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID 
					INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT
					INNER JOIN AUDIOLOGYINSTRUMENT ON AUDIOLOGYINSTRUMENT.DESIGN = DESIGN.ID
					INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT
					INNER JOIN PRODUCTLINEINCLUDE ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE
					WHERE (((HEARINGINSTRUMENT.PRODUCTFAMILY)={0}) AND ((HEARINGINSTRUMENT.STYLE)={1}) AND ((AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE)={2}) AND ((PRODUCTLINEINCLUDE.CATALOGEDITION)={3}))
					ORDER BY HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE",
                                                        productFamilyID, styleID, circuitFeaturePackage, catalogID);

            DataSet outData = new DataSet {Locale = CultureInfo.InvariantCulture};
            // Here the connection and command are disposed by using blocks, not by
            // ReleaseConnection, so they are disposed when the method leaves the block even if
            // Fill throws.
            using (IDbConnection conn = EstablishConnection())
            {
                using (IDbCommand command = CreateCommand(query, conn))
                {
                    IDbDataAdapter adapter = GetDataAdapter(command);
                    adapter.Fill(outData);
                    // The table is renamed inside the using block, before the connection is
                    // disposed.
                    outData.Tables[0].TableName = "Matrices";
                }
            }

            return outData.Tables[0];
        }

        #endregion GetMatricesByProduct

        /// <summary>
        /// Returns the first hearing instrument ID that matches family, style, output, gain and
        /// slope, or 0 when none matches. Design group and circuit feature package are not part of
        /// this match.
        /// </summary>
        public int GetHearingInstrumentIDFromConfig(AudiologyInstrumentConfig config)
        {
            string slopequery;
            if ((config.Matrix == null) || (config.Matrix.Slope == null) || (config.Matrix.Slope.Length == 0))
            {
                slopequery = "(HEARINGINSTRUMENT.SLOPE IS NULL OR HEARINGINSTRUMENT.SLOPE=\"\")";
            }
            else
            {
                slopequery = string.Format(CultureInfo.InvariantCulture, "((HEARINGINSTRUMENT.SLOPE)=\"{0}\")", config.Matrix.Slope.Replace("\"", "\"\""));
            }

            string query = string.Format(CultureInfo.InvariantCulture, "SELECT DISTINCT HEARINGINSTRUMENT.ID FROM HEARINGINSTRUMENT "
                                                                                    + "WHERE (((HEARINGINSTRUMENT.PRODUCTFAMILY)={0}) "
                                                                                    + "AND ((HEARINGINSTRUMENT.STYLE)={1}) "
                                                                                    + "AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={2}) "
                                                                                    + "AND ((HEARINGINSTRUMENT.GAIN)={3}) "
                                                                                    + "AND {4}  " + " )", config.ProductFamilyID
                                                                                    , config.StyleID, config.Matrix.Output, config.Matrix.Gain, slopequery);

            IDataReader dataReader = CreateDataReader(query, CommandBehavior.SingleResult);
            try
            {
                if (dataReader.Read())
                {
                    // Only the first row is read, so if several instruments match, the one
                    // returned depends on the order the database gives.
                    return dataReader.GetInt32(0);
                }
                return 0;
            }
            finally
            {
                dataReader.Close();
            }
        }

        /// <summary>
        /// Like GetHearingInstrumentIDFromConfig but joined through DESIGN to AUDIOLOGYINSTRUMENT,
        /// so design group and circuit feature package must also match. It returns that audiology
        /// instrument's ID, or 0 when none matches.
        /// </summary>
        public int GetAudiologyInstrumentIDFromConfig(AudiologyInstrumentConfig config)
        {
            string slopequery;
            if ((config.Matrix == null) || (config.Matrix.Slope == null) || (config.Matrix.Slope.Length == 0))
            {
                slopequery = "(HEARINGINSTRUMENT.SLOPE IS NULL OR HEARINGINSTRUMENT.SLOPE=\"\")";
            }
            else
            {
                slopequery = string.Format(CultureInfo.InvariantCulture, "((HEARINGINSTRUMENT.SLOPE)=\"{0}\")", config.Matrix.Slope.Replace("\"", "\"\""));
            }

            string query = string.Format(CultureInfo.InvariantCulture, "SELECT AUDIOLOGYINSTRUMENT.ID "
                                                                                         + "FROM (HEARINGINSTRUMENT INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT) "
                                                                                         + "INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN "
                                                                                         + "WHERE ((HEARINGINSTRUMENT.PRODUCTFAMILY)={0}) "
                                                                                         + "AND ((HEARINGINSTRUMENT.STYLE)={1}) "
                                                                                         + "AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={2}) "
                                                                                         + "AND ((HEARINGINSTRUMENT.GAIN)={3}) "
                                                                                         + "AND {4} "
                                                                                         + "AND ((DESIGN.DESIGNGROUP)={5}) "
                                                                                         + "AND ((AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE)={6}) ",
                config.ProductFamilyID,
                config.StyleID,
                config.Matrix.Output,
                config.Matrix.Gain,
                slopequery,
                config.DesignGroupID,
                config.CircuitFeaturePackageID);

            IDataReader dataReader = CreateDataReader(query, CommandBehavior.Default);

            try
            {
                if (dataReader.Read())
                {
                    // The value is read by the column name ID and unboxed as a 32-bit integer. A
                    // match returns from inside try, so the finally block still closes the reader.
                    return (int)dataReader["ID"];
                }
            }
            finally
            {
                dataReader.Close();
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds a full configuration from an audiology instrument ID in two lookups. The first
        /// reads the instrument's attributes and its hearing instrument ID. The second finds that
        /// hearing instrument's product line include in the given catalog edition. It throws
        /// AudiologyException if either lookup finds nothing, so callers never get a partly filled
        /// config.
        /// </summary>
        public AudiologyInstrumentConfig GetAudiologyInstrumentConfigFromAudiologyInstrumentID(int audiologyInstrumentID, int catalogID)
        {
            string query = string.Format(CultureInfo.InvariantCulture, "SELECT HEARINGINSTRUMENT.PRODUCTFAMILY, HEARINGINSTRUMENT.STYLE, HEARINGINSTRUMENT.PEAKOUTPUT, "
                                                                                    + "HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE, DESIGN.DESIGNGROUP, "
                                                                                    + "AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE, HEARINGINSTRUMENT.ID FROM HEARINGINSTRUMENT "
                                                                                    + "INNER JOIN (DESIGN INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN) "
                                                                                    + "ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT "
                                                                                    + "WHERE AUDIOLOGYINSTRUMENT.ID = {0} ", audiologyInstrumentID);
            AudiologyInstrumentConfig configToReturn = new AudiologyInstrumentConfig();
            int tmpHearingInstrumentID = 0;
            IDataReader dataReader = CreateDataReader(query, CommandBehavior.Default);
            try
            {
                if (dataReader.Read())
                {
                    configToReturn.ProductFamilyID = dataReader.GetInt32(0);
                    configToReturn.StyleID = dataReader.GetInt32(1);
                    // Matrix takes output, gain and slope in that order. A null slope becomes "",
                    // the same form the config queries treat as "no slope".
                    configToReturn.Matrix = new Matrix(dataReader.GetInt32(2), dataReader.GetInt32(3)
                                                       , dataReader.IsDBNull(4) ? "" : dataReader.GetString(4));
                    configToReturn.DesignGroupID = dataReader.GetInt32(5);
                    configToReturn.CircuitFeaturePackageID = dataReader.GetInt32(6);
                    // Kept only to drive the second query; it is not stored on the config.
                    tmpHearingInstrumentID = dataReader.GetInt32(7);
                }
                else
                {
                    // The finally block closes the reader before this exception reaches the
                    // caller.
                    throw new AudiologyException("Could not find HearingInstrument for the AudiologyInstrumentID passed in.");
                }
            }
            finally
            {
                dataReader.Close();
            }

            // The ID comes from the first query, so this query runs only after that reader has
            // been read and closed.
            query = string.Format(CultureInfo.InvariantCulture, "SELECT PRODUCTLINEINCLUDE.ID FROM PRODUCTLINEINCLUDE INNER JOIN CATALOGITEM ON "
                                                                + "PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE "
                                                                + "WHERE (((CATALOGITEM.HEARINGINSTRUMENT)={0}) AND ((PRODUCTLINEINCLUDE.CATALOGEDITION)={1})); ",
                tmpHearingInstrumentID, catalogID);

            // The variable is reused for the second reader; the first one was already closed by
            // its finally block.
            dataReader = CreateDataReader(query, CommandBehavior.Default);
            try
            {
                if (dataReader.Read())
                {
                    configToReturn.ProductLineIncludeID = dataReader.GetInt32(0);
                    return configToReturn;
                }
                // Reached only when the hearing instrument exists but no product line in this
                // edition lists it.
                throw new AudiologyException("Found HearingInstrument but not for the CatalogID of " + catalogID.ToString(CultureInfo.InvariantCulture) + ".");
            }
            finally
            {
                dataReader.Close();
            }
        }

        /// <summary>
        /// Works out the date used to judge lifecycle starts. If IgnoreLifecycleStartDate is
        /// missing or "false", the result is now. If it is "true", the result is 1 January 3000, so
        /// practically every start date counts as begun. Any other value is parsed as a date and
        /// raised to now if it is earlier or cannot be parsed. For example, "2001-01-01" gives now,
        /// while a date after now is used as given.
        /// </summary>
        private DateTime GetLifeCycleUseDateFromAppSettings()
        {
            DateTime cutoffDate = DateTime.Now;
            string ignoreLifecycleStartDateStringFlag = SDKAppSettings.GetAppSettingFromAnywhere("IgnoreLifecycleStartDate");
            if (ignoreLifecycleStartDateStringFlag != null)
            {
                if (ignoreLifecycleStartDateStringFlag.ToLower(CultureInfo.InvariantCulture) == "true")
                {
                    // A fixed far-future date makes LIFECYCLESTART.STARTDATE<='{0}' true for
                    // practically every row.
                    cutoffDate = new DateTime(3000, 1, 1);
                }
                else if (ignoreLifecycleStartDateStringFlag.ToLower(CultureInfo.InvariantCulture) != "false")
                {
                    // the expected use case, the cutoff date for determining lifecycle is surmised by the value for this key
                    // if not surmised properly the date was already set to now
                    if (!DateTime.TryParse(ignoreLifecycleStartDateStringFlag, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out cutoffDate))
                    {
                        // default to now if we can't parse in the right format, something is very wrong
                        cutoffDate = DateTime.Now;
                    }
                    // dates should never be before now
                    if (cutoffDate < DateTime.Now)
                    {
                        cutoffDate = DateTime.Now;
                    }
                }
            }
            return cutoffDate;
        }

        /// <summary>
        /// Renders the cutoff that is quoted into LCBOT, where the database compares it with
        /// STARTDATE. The round-trip "O" format turns new DateTime(3000, 1, 1) into
        /// "3000-01-01T00:00:00.0000000", and a local time such as DateTime.Now gets its UTC offset
        /// appended. Subclasses can override it to match how their database stores dates.
        /// </summary>
        protected virtual string FormatDateTime(DateTime dateTime)
        {
            return dateTime.ToString("O", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Subquery that selects qualifying lifecycle IDs. {0} is the quoted cutoff date and {1}
        /// the order type. For each lifecycle it takes the start rows dated on or before the
        /// cutoff, plus every category 1 row at any date. A category 1 row starting after the
        /// cutoff scores 5 in place of its category priority, and the highest score is kept. For
        /// example, scores 5 and 3 give 5. That priority is mapped back to its category, and the
        /// lifecycle passes if that category allows the order type. A lifecycle with no qualifying
        /// start rows has a null priority and also passes.
        /// </summary>
        private const string LCBOT = @"SELECT LIFECYCLE.ID AS LIFECYCLEID
										FROM LIFECYCLE
										LEFT JOIN 
											(
												SELECT LIFECYCLESTART.LIFECYCLE, Max(CASE WHEN [LIFECYCLECATEGORY].[ID]=1 And [LIFECYCLESTART].[STARTDATE]>'{0}' THEN 5 ELSE [LIFECYCLECATEGORY].[PRIORITY] END) AS PRIORITY
												FROM LIFECYCLECATEGORY
												INNER JOIN LIFECYCLESTART ON LIFECYCLECATEGORY.ID = LIFECYCLESTART.LIFECYCLECATEGORY 
												WHERE LIFECYCLESTART.STARTDATE<='{0}' OR LIFECYCLESTART.LIFECYCLECATEGORY=1 
												GROUP BY LIFECYCLESTART.LIFECYCLE
											) AS LCS ON LCS.LIFECYCLE = LIFECYCLE.ID
										LEFT JOIN LIFECYCLECATEGORY ON LCS.PRIORITY = LIFECYCLECATEGORY.PRIORITY
										LEFT JOIN LIFECYCLECATEGORYORDERTYPEMAP ON LIFECYCLECATEGORY.ID = LIFECYCLECATEGORYORDERTYPEMAP.LIFECYCLECATEGORY
										WHERE LIFECYCLECATEGORYORDERTYPEMAP.ORDERTYPE={1} OR LCS.PRIORITY Is Null";

        /// <summary>
        /// Joins the LCBOT subquery twice, once for the product line include's lifecycle and once
        /// for the catalog item's, so both must qualify. The aliases differ so both copies can live
        /// in one query. Any query that uses it must already have PRODUCTLINEINCLUDE and
        /// CATALOGITEM in scope.
        /// </summary>
        private const string LCINNERJOIN = @"INNER JOIN ({0}) AS LCBOT_1 ON PRODUCTLINEINCLUDE.LIFECYCLE = LCBOT_1.LIFECYCLEID
										INNER JOIN ({0}) AS LCBOT_2 ON CATALOGITEM.LIFECYCLE = LCBOT_2.LIFECYCLEID ";

        /// <summary>
        /// Loads two tables into one DataSet over one connection: "Sections" and "Items". A section
        /// or item appears when it has an 'A' mapping and no 'E' mapping for this edition, or an
        /// 'I' mapping for this edition. String keys are built in SQL by appending the ID to a
        /// fixed prefix. The same command and adapter are reused for the second query.
        /// </summary>
        public DataSet GetFilterSectionsAndItems(int catalogID)
        {
            DataSet filterSectionsAndItems = new DataSet();
            IDbConnection conn = EstablishConnection();
            try
            {
                string query = string.Format(CultureInfo.InvariantCulture, @"SELECT PFSPRODFILTERSECTION.ID,
													'PC_PFSPRODFILTERSECTION_' || PFSPRODFILTERSECTION.ID AS STRINGKEY,
													CONTROLSTYLE
										FROM PFSPRODFILTERSECTION
											 INNER JOIN PFSPRODFILTERSECTIONMAP ON PFSPRODFILTERSECTION.ID = PFSPRODFILTERSECTIONMAP.PFSPRODFILTERSECTION     
										WHERE (PFSPRODFILTERSECTIONMAP.INCLUDEEXCLUDE = 'A' AND NOT EXISTS (SELECT ID FROM PFSPRODFILTERSECTIONMAP WHERE PFSPRODFILTERSECTIONMAP.PFSPRODFILTERSECTION = PFSPRODFILTERSECTION.ID AND INCLUDEEXCLUDE = 'E' AND PFSPRODFILTERSECTIONMAP.CATALOGEDITION = {0})) 
											  OR (PFSPRODFILTERSECTIONMAP.INCLUDEEXCLUDE = 'I' AND PFSPRODFILTERSECTIONMAP.CATALOGEDITION = {0})      
										ORDER BY SORTORDER
									", catalogID);
                IDbCommand command = CreateCommand(query, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(filterSectionsAndItems);
                // This rename must happen before the second Fill. Otherwise the adapter, still
                // targeting "Table", would merge the items into the sections table instead of
                // creating a new one.
                filterSectionsAndItems.Tables[0].TableName = "Sections";

                // The second SELECT of the UNION turns each product selection group in the edition
                // into a pseudo filter item in section 3. Its ID is shifted by 1000000000 so it
                // falls in a separate range from the real item IDs, and its filter text is written
                // out in SQL. For example, group 12 becomes ID 1000000012, key
                // PC_PFSPRODUCTSELECTIONGROUP_12 and expression "PFSPRODUCTSELECTIONGROUP = 12".
                // Both parts are sorted together by section and then sort order.
                query = string.Format(CultureInfo.InvariantCulture, @"SELECT PFSPRODFILTERITEM.ID AS ID,
											PFSPRODFILTERSECTION as SECTIONID,
											'PC_PFSPRODFILTERITEM_' || PFSPRODFILTERITEM.ID AS STRINGKEY,
											'PC_PFSPRODFILTERITEMTOOLTIP_' || PFSPRODFILTERITEM.ID AS TOOLTIPSTRINGKEY,
											ISDEFAULTED,       
											STRONGLYMARKETED,       
											WHERECLAUSEEXPRESSION,
											SORTORDER
									FROM PFSPRODFILTERITEM
                  						INNER JOIN PFSPRODFILTERITEMMAP ON PFSPRODFILTERITEM.ID = PFSPRODFILTERITEMMAP.PFSPRODFILTERITEM     
									WHERE (PFSPRODFILTERITEMMAP.INCLUDEEXCLUDE = 'A' AND NOT EXISTS (SELECT ID FROM PFSPRODFILTERITEMMAP WHERE PFSPRODFILTERITEMMAP.PFSPRODFILTERITEM = PFSPRODFILTERITEM.ID AND INCLUDEEXCLUDE = 'E' AND PFSPRODFILTERITEMMAP.CATALOGEDITION = {0})) 
                  						OR (PFSPRODFILTERITEMMAP.INCLUDEEXCLUDE = 'I' AND PFSPRODFILTERITEMMAP.CATALOGEDITION = {0})      

									UNION

									SELECT DISTINCT PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP + 1000000000 AS ID, 
													3 AS SECTIONID, 
													'PC_PFSPRODUCTSELECTIONGROUP_' || PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP AS STRINGKEY,
													'' AS TOOLTIPSTRINGKEY,
													0 AS ISDEFAULTED, 
													PFSPRODUCTSELECTIONGROUPMAP.STRONGLYMARKETED, 
													'PFSPRODUCTSELECTIONGROUP = ' || PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP AS WHERECLAUSEEXPRESSION, 
													PFSPRODUCTSELECTIONGROUPMAP.SORTORDER
									FROM PFSPRODUCTSELECTIONGROUPMAP
										INNER JOIN PFSPRODUCTSELECTIONGROUPITEMS ON PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP = PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUP
										INNER JOIN PFSPRODUCTSELECTIONGROUPITMMAP ON PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUPITEM = PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM
										INNER JOIN PRODUCTLINEINCLUDE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE
										INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE
										INNER JOIN HEARINGINSTRUMENT ON HEARINGINSTRUMENT.ID =    CATALOGITEM.HEARINGINSTRUMENT
										INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID =    DESIGN.HEARINGINSTRUMENT
										INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID =    AUDIOLOGYINSTRUMENT.DESIGN
										INNER JOIN AUDIOLOGYINSTRUMENTCATALOGMAP    ON AUDIOLOGYINSTRUMENT.ID =    AUDIOLOGYINSTRUMENTCATALOGMAP.AUDIOLOGYINSTRUMENT  
									WHERE PRODUCTLINEINCLUDE.CATALOGEDITION = {0} 
										AND AUDIOLOGYINSTRUMENTCATALOGMAP.CATALOGEDITION = {0}
										AND PFSPRODUCTSELECTIONGROUPMAP.CATALOGEDITION = {0}

									ORDER BY SECTIONID, SORTORDER
										", catalogID);

                // Only the text changes; the command, its connection and the adapter bound to it
                // stay the same.
                command.CommandText = query;
                adapter.Fill(filterSectionsAndItems);
                // The second Fill creates a new default-named table at index 1, which is then
                // renamed.
                filterSectionsAndItems.Tables[1].TableName = "Items";

            }
            finally
            {
                ReleaseConnection(conn);
            }

            return filterSectionsAndItems;
        }
        
        /// <summary>
        /// Returns one row per product selection group, item and style key for the first
        /// product-selection view, with tier, wireability and a preferred image. Placeholders: {0}
        /// edition, {1} IIC clause, {2} first-read clause, and {3}, {4} and {5} the master product
        /// line lists for the RIC, BTE and custom rechargeable style keys. This query has no
        /// lifecycle join.
        /// </summary>
        public DataTable GetProductInitialSelectionData(int catalogID, int[] audInstGroupIDs)
        {
            DataSet initialSelectionData = new DataSet();
            IDbConnection conn = EstablishConnection();

            try
            {
                string audInstGroupIDList = ConvertAudInstGroupIDsToCommaSeparatedList(audInstGroupIDs);
                // The lists from Naming.GetCommaSeparatedListOfIDs are inserted as "IN {3}" with
                // no parentheses of their own, so they must include them. PREFERREDIMAGEKEY puts
                // PREFERREDIMAGE in front of the image ID padded to 10 digits, and MAX picks the
                // preferred flag first and then the highest ID. With flag 1 and image 345 the key
                // is "10000000345". SUBSTR from position 2 gives "0000000345", which is cast back
                // to 345; this assumes PREFERREDIMAGE is one character. SORT3 moves styles 8, 4,
                // 3, 2, 7, 5 and 1 to positions 1 through 7, and other styles sort by their own
                // ID, so style 14 sorts as 14.
                string query = string.Format(CultureInfo.InvariantCulture, @"SELECT PFSPRODUCTSELECTIONGROUP,
										PFSPRODUCTSELECTIONGROUPITEM,
										MASTERPRODUCTLINEID,
									    STYLE,       
										STYLEKEY,   
									    IFNULL(TIER, -1) AS TIER,                   --Using -1 so it shows up as Unknown in UI
									    IFNULL(WIREABILITY, -1) AS WIREABILITY,     --Using -1 so it shows up as Unknown in UI
									    IMAGE,
										SORT1,
										SORT2,
										SORT3,
										SORT4
								FROM
								(
												  SELECT PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP,
														 PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUPITEM,
														 MIN(PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE) AS MASTERPRODUCTLINEID,
														 MIN(PRODUCTFAMILY) AS PRODUCTFAMILY,
														 STYLE,    
														 CASE WHEN STYLE = 35 AND CIRCUITFEATUREPACKAGE IN (312, 318) THEN 'microRIC 312' 
															WHEN STYLE = 35 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE 
																IN (836,849,850,851,852,853,854,855,856,857,904,905,906,907,908,909,910,911,912,913) AND
																CIRCUITFEATUREPACKAGE <> 341 THEN 'micro RIC 312t' 
															WHEN STYLE = 35 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE 
																IN (836,849,850,851,852,853,854,855,856,857,904,905,906,907,908,909,910,911,912,913) AND
																CIRCUITFEATUREPACKAGE = 341 THEN 'RIC 312t' 
															WHEN STYLE = 35 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE 
																IN {3} THEN 'RIC R' 
															WHEN STYLE = 14 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE IN {4} THEN 'BTE R'
															WHEN STYLE = 1 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE IN {5} THEN 'ITE R'
															WHEN STYLE = 2 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE IN {5} THEN 'ITC R'
															WHEN STYLE = 7 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE IN {5} THEN 'HalfShell R'
															ELSE STYLE.NAME 
															END AS STYLEKEY,

														CASE WHEN STYLE = 35 AND CIRCUITFEATUREPACKAGE IN (312, 318) THEN 2
															WHEN STYLE = 35 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE 
																IN (836,849,850,851,852,853,854,855,856,857,904,905,906,907,908,909,910,911,912,913) AND
																CIRCUITFEATUREPACKAGE <> 341 THEN 2 
															WHEN STYLE = 35 AND PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE 
																IN (919,920,921,922,923,1179,1180,1181,1182,1183,1184,1185,1186,1187,1188,1246,1247,1248,1249,1250,1251,1252,1253,1254,1255,1298,1299,1300,1301,1302) THEN 1
															ELSE 3 
															END AS SORT4,  

														 MAX(PREFERREDIMAGE || SUBSTR('0000000000'||INSTRUMENTIMAGE, -10, 10)) AS PREFERREDIMAGEKEY,    --2 keys appended then sorted as a string 
														 PFSPRODUCTSELECTIONGROUPMAP.SORTORDER as SORT1,                             
														 PFSPRODUCTSELECTIONGROUPITEMS.SORTORDER as SORT2,
														 CASE WHEN STYLE = 8 THEN 1                             
															  WHEN STYLE = 4 THEN 2                                  
															  WHEN STYLE = 3 THEN 3                                  
															  WHEN STYLE = 2 THEN 4                                  
															  WHEN STYLE = 7 THEN 5                                  
															  WHEN STYLE = 5 THEN 6                                  
															  WHEN STYLE = 1 THEN 7                                  
															  ELSE STYLE                                  
															  END AS SORT3
												  FROM PFSPRODUCTSELECTIONGROUPMAP
														INNER JOIN PFSPRODUCTSELECTIONGROUPITEMS ON PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP = PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUP
														INNER JOIN PFSPRODUCTSELECTIONGROUPITMMAP ON PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUPITEM = PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM
														INNER JOIN PRODUCTLINEINCLUDE ON PFSPRODUCTSELECTIONGROUPITMMAP.MASTERPRODUCTLINE = PRODUCTLINEINCLUDE.MASTERPRODUCTLINE
														INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE
														INNER JOIN HEARINGINSTRUMENT ON HEARINGINSTRUMENT.ID =    CATALOGITEM.HEARINGINSTRUMENT
														INNER JOIN STYLE ON STYLE.ID = HEARINGINSTRUMENT.STYLE
														INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID =    DESIGN.HEARINGINSTRUMENT
														INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID =    AUDIOLOGYINSTRUMENT.DESIGN
														INNER JOIN AUDIOLOGYINSTRUMENTCATALOGMAP    ON AUDIOLOGYINSTRUMENT.ID =    AUDIOLOGYINSTRUMENTCATALOGMAP.AUDIOLOGYINSTRUMENT  
															LEFT JOIN AUDIOLOGYINSTRUMENTIMAGEMAP       ON AUDIOLOGYINSTRUMENT.ID =    AUDIOLOGYINSTRUMENTIMAGEMAP.AUDIOLOGYINSTRUMENT AND AUDIOLOGYINSTRUMENTIMAGEMAP.INSTRUMENTIMAGETYPE=2 AND AUDIOLOGYINSTRUMENTIMAGEMAP.SIDE = 2      
															LEFT JOIN AUDIOLOGYINSTRUMENTFIRSTREADRULE ON (AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT AND (AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION={0} OR AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION IS NULL))

												WHERE PRODUCTLINEINCLUDE.CATALOGEDITION = {0} 
												  AND AUDIOLOGYINSTRUMENTCATALOGMAP.CATALOGEDITION = {0}
												  AND PFSPRODUCTSELECTIONGROUPMAP.CATALOGEDITION = {0}
												  
												  AND NOT ( PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP = 33 AND HEARINGINSTRUMENT.STYLE = 34  
														AND EXISTS(SELECT * FROM PFSPRODUCTSELECTIONGROUPMAP WHERE PFSPRODUCTSELECTIONGROUP = 47 AND CATALOGEDITION = {0})
															) -- must exclude xino from the other technologies button if this catalog has a xino button   

												  AND (    PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP <> 47                             -- Anything not under Xino button 
													   OR (PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP = 47                              -- Something under Xino button 
														   AND (HEARINGINSTRUMENT.STYLE = 34                                                      -- ...which is either RIC 10
																OR (HEARINGINSTRUMENT.STYLE = 35 AND PRODUCTFAMILY in (990, 991, 992, 993, 994))  -- ...or is RIC312 for Gorilla only
																)
														   )                             
													  )  -- This effectively filters out the X Series RIC 312 from under the Xino button (Raise your hand if you hate the Xino button!  ME!!!)                             
												  {1}
												  {2}
												GROUP BY PFSPRODUCTSELECTIONGROUPMAP.PFSPRODUCTSELECTIONGROUP, PFSPRODUCTSELECTIONGROUPITEMS.PFSPRODUCTSELECTIONGROUPITEM, STYLEKEY
								) A 
								      LEFT JOIN INSTRUMENTIMAGE ON CAST(SUBSTR(A.PREFERREDIMAGEKEY, 2, 10) AS INTEGER) = INSTRUMENTIMAGE.ID          --Parse PREFERREDIMAGEKEY back to int
		                              LEFT JOIN (    
											  select PRODUCTFAMILY, ATTRIBUTE.ID as TIER
												from PRODUCTFAMILYATTRIBUTEMAP 
												inner join ATTRIBUTE on PRODUCTFAMILYATTRIBUTEMAP.ATTRIBUTE = ATTRIBUTE.ID            
											  inner join CatalogEdition on PRODUCTFAMILYATTRIBUTEMAP.BRAND = CatalogEdition.Brand
											  where ATTRIBUTE.ATTRIBUTETYPE = 3 and CatalogEdition.ID = {0}
											) TierLevel on A.PRODUCTFAMILY = TierLevel.PRODUCTFAMILY
								      LEFT JOIN (    
											  select PRODUCTFAMILY, ATTRIBUTE.ID as WIREABILITY
												from PRODUCTFAMILYATTRIBUTEMAP 
												inner join ATTRIBUTE on PRODUCTFAMILYATTRIBUTEMAP.ATTRIBUTE = ATTRIBUTE.ID            
											  inner join CatalogEdition on PRODUCTFAMILYATTRIBUTEMAP.BRAND = CatalogEdition.Brand
											  where ATTRIBUTE.ATTRIBUTETYPE = 1 and CatalogEdition.ID = {0}
											) WiredNess on A.PRODUCTFAMILY = WiredNess.PRODUCTFAMILY
								order by SORT1, SORT2, SORT3, SORT4
								", catalogID, CommonWhereClauseForSoundlens(catalogID), CommonWhereClauseForFirstReadRule(catalogID, audInstGroupIDList),
                    Naming.GetCommaSeparatedListOfIDs(Naming.MasterProductLinesThatSupportRICRechargeable),
                    Naming.GetCommaSeparatedListOfIDs(Naming.MasterProductLinesThatSupportBTERechargeable),
                    Naming.GetCommaSeparatedListOfIDs(Naming.MasterProductLinesThatSupportCustomRechargeable));
                // Executes on the connection opened above, so the single finally block covers both
                // the build and the fill.
                IDbCommand command = CreateCommand(query, conn);
                IDbDataAdapter adapter = GetDataAdapter(command);
                adapter.Fill(initialSelectionData);
                initialSelectionData.Tables[0].TableName = "ProductData";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            // Returns table 0, named "ProductData", whose columns come from the outer SELECT.
            return initialSelectionData.Tables[0];
        }

        /// <summary>
        /// Returns an AND clause that splits IIC style 8 between two sets of group items. Items in
        /// the first list drop style 8 instruments, and items in the second list keep only style 8.
        /// For example, item 90 with style 8 is dropped, item 183 with style 35 is dropped, and
        /// item 183 with style 8 is kept. When UseIICinProductSelectionName is true for the
        /// catalog, the result is empty and neither rule applies.
        /// </summary>
        private string CommonWhereClauseForSoundlens(int catalogID)
        {
            if(AudiologyInstrumentConfigExtensions.UseIICinProductSelectionName(catalogID)) // Let IIC products show up since SoundLens doesn't exist
            {
                return string.Empty;
            }

            return @" AND NOT (PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM IN (90,91,92,93,94,172,173,174,175,176,178,179,180,181,182,167,168,169,170,171,234,235,236,237,238,239,240,241,242,243) AND HEARINGINSTRUMENT.STYLE = 8)  -- Exclude IIC from the product family groupitems
						AND NOT (PFSPRODUCTSELECTIONGROUPITMMAP.PFSPRODUCTSELECTIONGROUPITEM IN (183,184,185,191,192,193,204,205,206,207,208,209,213,214,215,216,249,250,251,252,253,254,255,256,257,258) AND HEARINGINSTRUMENT.STYLE <> 8)			-- Only want IIC for the SoundLens groupitems
				";
        }

        /// <summary>
        /// Builds an AND clause that excludes an instrument when it has a rule for this edition, or
        /// one with no edition, whose group is not in audInstGroupIDList. That rule must be an 'A'
        /// rule with no 'E' rule for this edition, or an 'I' rule for this edition. For example,
        /// with list "1, 3", an 'I' rule in group 5 excludes the instrument, while the same rule in
        /// group 3 does not. A rule with a null group makes NOT ... IN (...) unknown, so it does
        /// not exclude. Only the single catalogID is used here, even when callers widen their own
        /// edition lists.
        /// </summary>
        private string CommonWhereClauseForFirstReadRule(int catalogID, string audInstGroupIDList)
        {
            return string.Format(CultureInfo.InvariantCulture , @"
               AND AUDIOLOGYINSTRUMENT.ID NOT IN(
                                                SELECT AUDIOLOGYINSTRUMENT.ID
                                                FROM AUDIOLOGYINSTRUMENT
											INNER JOIN AUDIOLOGYINSTRUMENTFIRSTREADRULE ON (AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT 
                                                                                            AND (AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION={0} OR AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION IS NULL))
                                                WHERE NOT AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENTGROUP IN ({1}) --Clause 1, must not be an ID I have already read.
                                                AND ((AUDIOLOGYINSTRUMENTFIRSTREADRULE.INCLUDEEXCLUDE = 'A' AND NOT EXISTS (SELECT ID 
                                                                                                                            FROM AUDIOLOGYINSTRUMENTFIRSTREADRULE 
                                                                                                                            WHERE AUDIOLOGYINSTRUMENTFIRSTREADRULE.AUDIOLOGYINSTRUMENT = AUDIOLOGYINSTRUMENT.ID 
                                                                                                                            AND INCLUDEEXCLUDE = 'E' 
                                                                                                                            AND AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION = {0})) 
                                                      OR (AUDIOLOGYINSTRUMENTFIRSTREADRULE.INCLUDEEXCLUDE = 'I' AND AUDIOLOGYINSTRUMENTFIRSTREADRULE.CATALOGEDITION = {0}))
                                                ) --Clause 2, rule must apply to this AudInst and Catalog for either I or A (without E)",
                catalogID, audInstGroupIDList);
        }
    }
}
