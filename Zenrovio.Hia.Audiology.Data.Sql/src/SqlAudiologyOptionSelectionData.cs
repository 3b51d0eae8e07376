namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using Zenrovio.Framework.Data.Sql;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;

    /// <summary>
    /// Sql data access methods class for audiology option selection.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyOptionSelectionData : SqlGenericDataBase, IAudiologyOptionSelectionData
    {
        /// <summary>
        /// Query to get the option image.
        /// </summary>
        private const string OPTION_IMAGE = @"SELECT PRODUCTOPTIONSTYLEIMAGE.IMAGE FROM PRODUCTOPTIONSTYLEIMAGE WHERE PRODUCTOPTIONSTYLEIMAGE.PRODUCTOPTION={0}";

        /// <summary>
        /// Query to get the option image.
        /// </summary>
        private const string OPTION_PROPERTY_IMAGES = @"SELECT PRODUCTOPTION.ID, PRODUCTOPTION.NAME, PRODUCTOPTIONSTYLEIMAGE.IMAGE FROM PRODUCTOPTION LEFT JOIN PRODUCTOPTIONSTYLEIMAGE ON PRODUCTOPTION.ID=PRODUCTOPTIONSTYLEIMAGE.PRODUCTOPTION WHERE PRODUCTOPTION.ID IN ({0}) ";

        /// <summary>
        /// Query to get all required data for the option selection screen..
        /// </summary>
        private const string GET_CIRCUITFEATURES_FROM_CIRCUITFEATUREPACKAGE = @"SELECT CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATURE " +
                                                                            @" FROM CIRCUITFEATUREPACKAGEITEM " +
                                                                            @" WHERE CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATUREPACKAGE={0}";

        /// <summary>
        /// Where clause for Getting Option By Option Abbreviation
        /// </summary>
        private const string SQL_WHERECLAUSE_GETOPTIONBYOPTIONABBREVIATION = " WHERE PRODUCTOPTION.CODE= '{0}' ";

        /// <summary>
        /// Option By GroupID
        /// </summary>
        private const string SQL_WHERECLAUSE_GETOPTIONSFORGROUP = " WHERE PRODUCTOPTION.PRODUCTOPTIONGROUP= {0} ";

        /// <summary>
        ///  Gets the Part Number from the parameters
        /// </summary>
        private const string SQL_PARTNUMBER =
           @"SELECT PARTNUMBERMAP.PARTNUMBER " +
           @"FROM (HEARINGINSTRUMENT INNER JOIN " +
           @"CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) INNER JOIN " +
           @"PARTNUMBERMAP ON CATALOGITEM.ID = PARTNUMBERMAP.CATALOGITEM " +
           @"WHERE (((HEARINGINSTRUMENT.PRODUCTFAMILY)={0}) " +
           @"AND ((HEARINGINSTRUMENT.STYLE)={1}) " +
           @"AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={2}) " +
           @"AND ((HEARINGINSTRUMENT.GAIN)={3}) " +
           @"AND ((HEARINGINSTRUMENT.SLOPE) {4}) " +
           @"AND ((CATALOGITEM.PRODUCTLINE)={5}) " +
           @"AND ((PARTNUMBERMAP.PRODUCTOPTION)={6}) " +
           @"AND ((PARTNUMBERMAP.DESIGNGROUP) ={7}))";

        /// <summary>
        /// Query string for getting all options available to the case.
        /// </summary>
        protected virtual string OptionsQuery => @"SELECT PRODUCTOPTIONGROUP.PRODUCTOPTIONCATEGORY AS CategoryID
								, MFGOPTIONGROUPCATEGORYSORTORDER.SORTORDER AS CategorySortOrder
								, PRODUCTOPTIONGROUP.ID AS GroupID
								, PRODUCTOPTIONGROUP.ALLOWMULTIPLESELECTION AS GroupAllowMultipleSelection
								, PRODUCTOPTIONGROUP.REQUIRESELECTION AS GroupRequireSelection
								, PRODUCTOPTIONGROUP.DESCRIPTION AS GroupDescription
								, PRODUCTOPTION.ID AS OptionID
								, PRODUCTOPTION.CODE AS OptionAbbreviation
								, PRODUCTOPTION.SORTORDER as SortOrder
								, PRODUCTOPTION.DESCRIPTION AS OptionDescription
								, PRODUCTOPTION.MONAURALONLY AS OptionMonauralOnly
								, AVAILABLEPACKAGEITEM.Side as OptionSide
								, MFGOPTIONGROUPREPORTGROUPING.REPORTGROUPINGBITMASK AS OptionReportGroupingBitmask
								, PRODUCTOPTION.UPGRADEALLOWED AS OptionUpgradeAllowed
								, PRODUCTOPTION.RGB AS OptionColor
								, PRODUCTOPTION.Image AS OptionImage 
					FROM PRODUCTOPTIONGROUP
					LEFT JOIN MFGOPTIONGROUPCATEGORYSORTORDER ON PRODUCTOPTIONGROUP.PRODUCTOPTIONCATEGORY = MFGOPTIONGROUPCATEGORYSORTORDER.OPTIONGROUPCATEGORY
					INNER JOIN PRODUCTOPTION ON PRODUCTOPTIONGROUP.ID = PRODUCTOPTION.PRODUCTOPTIONGROUP
					LEFT JOIN MFGOPTIONGROUPREPORTGROUPING ON PRODUCTOPTION.PRODUCTOPTIONGROUP = MFGOPTIONGROUPREPORTGROUPING.OPTIONGROUP
					INNER JOIN AVAILABLEPACKAGEITEM ON PRODUCTOPTION.ID = AVAILABLEPACKAGEITEM.PRODUCTOPTION
					INNER JOIN AVAILABLEPACKAGE ON AVAILABLEPACKAGE.ID = AVAILABLEPACKAGEITEM.AVAILABLEPACKAGE
					INNER JOIN AVAILABLEPACKAGEMAP ON AVAILABLEPACKAGE.ID = AVAILABLEPACKAGEMAP.AVAILABLEPACKAGE
					{1}
					INNER JOIN ({0}) AS LCBOT_1 ON LCBOT_1.LIFECYCLEID = AVAILABLEPACKAGEMAP.LIFECYCLE
					INNER JOIN ({0}) AS LCBOT_2 ON LCBOT_2.LIFECYCLEID = AVAILABLEPACKAGE.LIFECYCLE
					INNER JOIN ({0}) AS LCBOT_3 ON LCBOT_3.LIFECYCLEID = AVAILABLEPACKAGEITEM.LIFECYCLE
					WHERE AVAILABLEPACKAGEMAP.CATALOGITEM={2}
					{3}";

        /// <summary>
        /// Query string for joining options table with external product options table.
        /// </summary>
        protected virtual string OptionsQueryExternalJoinClause => @" INNER JOIN CATALOGEXTERNALPRODUCTOPTION ON PRODUCTOPTION.ID = CATALOGEXTERNALPRODUCTOPTION.PRODUCTOPTION ";

        /// <summary>
        /// Query string for adding where clause conditionality for processing external product options.
        /// </summary>
        protected virtual string OptionsQueryExternalWhereClause => @" AND CATALOGEXTERNALPRODUCTOPTION.CATALOGEDITION={0}
						  AND CATALOGEXTERNALPRODUCTOPTION.STYLE={1} ";

        /// <summary>
        /// Query for getting catalog edition and style id from catalog item.
        /// </summary>
        protected virtual string GetCatalogAndStyleFromCatalogItem => @"SELECT PRODUCTLINEINCLUDE.CATALOGEDITION
							, HEARINGINSTRUMENT.STYLE
						FROM PRODUCTLINEINCLUDE
						INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE
						INNER JOIN HEARINGINSTRUMENT ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT
						WHERE CATALOGITEM.ID={0}";

        /// <summary>
        /// Query for getting available options.
        /// </summary>
        protected virtual string GetOptionsAvailableImagesQuery => @"SELECT CATALOGITEM.ID AS CatalogItemID
							, PRODUCTOPTIONSTYLEIMAGEMAP.PRODUCTOPTION AS ImageMapProductOption
							, INSTRUMENTIMAGE.IMAGE AS ImageData
							, PRODUCTOPTIONSTYLEIMAGEMAP.PRODUCTOPTION as ProductOptionID
						FROM INSTRUMENTIMAGE
						INNER JOIN PRODUCTOPTIONSTYLEIMAGEMAP ON INSTRUMENTIMAGE.ID = PRODUCTOPTIONSTYLEIMAGEMAP.INSTRUMENTIMAGE
						INNER JOIN HEARINGINSTRUMENT ON PRODUCTOPTIONSTYLEIMAGEMAP.STYLE = HEARINGINSTRUMENT.STYLE
						INNER JOIN CATALOGITEM ON  CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID
						WHERE CATALOGITEM.ID={0}";

        /// <summary>
        /// Query for getting relationships available options.
        /// </summary>
        protected virtual string RelationshipsQuery => @"DROP TABLE IF EXISTS RELATIONSHIPSTEMP;
						CREATE TEMP TABLE RELATIONSHIPSTEMP AS
						SELECT RELATIONSHIPPACKAGEITEM.RELATIONSHIPTYPE AS OPTIONRELATIONSHIPTYPE
							, PRODUCTOPTION_1.ID AS OPTIONID1
							, PRODUCTOPTION_2.ID AS OPTIONID2
							, PRODUCTOPTIONGROUP_1.ALLOWMULTIPLESELECTION AS GROUPMULTISELECT1
							, RELATIONSHIPPACKAGEITEM.SIDE AS SIDERELATIONSHIPAPPLIESTO
							, PRODUCTOPTIONGROUP_2.ALLOWMULTIPLESELECTION  AS GROUPMULTISELECT2
						FROM RELATIONSHIPPACKAGEMAP 
						INNER JOIN RELATIONSHIPPACKAGE ON RELATIONSHIPPACKAGEMAP.RELATIONSHIPPACKAGE = RELATIONSHIPPACKAGE.ID 
						INNER JOIN RELATIONSHIPPACKAGEITEM ON RELATIONSHIPPACKAGE.ID = RELATIONSHIPPACKAGEITEM.RELATIONSHIPPACKAGE 
						INNER JOIN PRODUCTOPTION AS PRODUCTOPTION_1 ON RELATIONSHIPPACKAGEITEM.PRODUCTOPTION1 = PRODUCTOPTION_1.ID 
						INNER JOIN PRODUCTOPTION AS PRODUCTOPTION_2 ON RELATIONSHIPPACKAGEITEM.PRODUCTOPTION2 = PRODUCTOPTION_2.ID 
						INNER JOIN PRODUCTOPTIONGROUP AS PRODUCTOPTIONGROUP_1 ON PRODUCTOPTION_1.PRODUCTOPTIONGROUP = PRODUCTOPTIONGROUP_1.ID 
						INNER JOIN PRODUCTOPTIONGROUP AS PRODUCTOPTIONGROUP_2 ON PRODUCTOPTION_2.PRODUCTOPTIONGROUP = PRODUCTOPTIONGROUP_2.ID
						INNER JOIN ({0}) AS LCBOT_1 ON RELATIONSHIPPACKAGEMAP.LIFECYCLE = LCBOT_1.LIFECYCLEID
						INNER JOIN ({0}) AS LCBOT_2 ON RELATIONSHIPPACKAGE.LIFECYCLE = LCBOT_2.LIFECYCLEID
						INNER JOIN ({0}) AS LCBOT_3 ON RELATIONSHIPPACKAGEITEM.LIFECYCLE = LCBOT_3.LIFECYCLEID
						{1}
						WHERE RELATIONSHIPPACKAGEMAP.CATALOGITEM = {2}
						{3};
						SELECT * FROM RELATIONSHIPSTEMP ORDER BY OPTIONRELATIONSHIPTYPE";

        /// <summary>
        /// Query string for joining relationships table with external product options table.
        /// </summary>
        protected virtual string RelationshipsQueryExternalJoinClause => @" INNER JOIN CATALOGEXTERNALPRODUCTOPTION AS CEPO1 ON PRODUCTOPTION_1.ID = CEPO1.PRODUCTOPTION
						  INNER JOIN CATALOGEXTERNALPRODUCTOPTION AS CEPO2 ON PRODUCTOPTION_2.ID = CEPO2.PRODUCTOPTION ";

        /// <summary>
        /// Query string for adding where clause conditionality for processing external product options.
        /// </summary>
        protected virtual string RelationshipsQueryExternalWhereClause => @" AND CEPO1.CATALOGEDITION={0}
						  AND CEPO1.STYLE={1}
						  AND CEPO2.CATALOGEDITION={0}
						  AND CEPO2.STYLE={1} ";

        /// <summary>
        /// Query string for getting default package list.
        /// </summary>
        protected virtual string DefaultsQuery => @"SELECT DEFAULTPACKAGEITEM.PRODUCTOPTION AS OptionID
										, PRODUCTOPTION.PRODUCTOPTIONGROUP AS GroupID
										, DEFAULTPACKAGEITEM.SIDE AS SideDefaultAppliesTo
									FROM DEFAULTPACKAGEITEM
									INNER JOIN PRODUCTOPTION ON DEFAULTPACKAGEITEM.PRODUCTOPTION = PRODUCTOPTION.ID
									INNER JOIN DEFAULTPACKAGE ON DEFAULTPACKAGEITEM.DEFAULTPACKAGE = DEFAULTPACKAGE.ID
									INNER JOIN DEFAULTPACKAGEMAP ON DEFAULTPACKAGE.ID = DEFAULTPACKAGEMAP.DEFAULTPACKAGE
									INNER JOIN ({0}) AS LCBOT_1 ON DEFAULTPACKAGEMAP.LIFECYCLE = LCBOT_1.LIFECYCLEID
									INNER JOIN ({1}) AS LCBOT_2 ON DEFAULTPACKAGE.LIFECYCLE = LCBOT_2.LIFECYCLEID
									INNER JOIN ({2}) AS LCBOT_3 ON DEFAULTPACKAGEITEM.LIFECYCLE = LCBOT_3.LIFECYCLEID
									WHERE DEFAULTPACKAGEMAP.CATALOGITEM = {3}";

        /// <summary>
        /// Query string for getting selection limits.
        /// </summary>
        protected virtual string SelectionLimitsQuery => @"SELECT PRODUCTOPTIONGROUPDETAIL.PRODUCTOPTIONGROUP AS OptionGroupID
							, PRODUCTOPTIONGROUPDETAIL.MINSELECTABLE AS GroupMinSelectable
							, PRODUCTOPTIONGROUPDETAIL.MAXSELECTABLE AS GroupMaxSelectable
						FROM PRODUCTOPTIONGROUPDETAIL
						INNER JOIN ({0}) AS LCBOT ON LCBOT.LIFECYCLEID = PRODUCTOPTIONGROUPDETAIL.LIFECYCLE
						WHERE PRODUCTOPTIONGROUPDETAIL.CATALOGITEM={1}";

        /// <summary>
        /// Query for retrieving alert details for all the option available.
        /// </summary>
        protected virtual string OptionAlertsQuery => @"SELECT DISTINCT ALERTITEM.PRODUCTOPTION AS PRODUCTOPTION
							, ALERT.MESSAGE AS MESSAGE
						FROM ALERT
						INNER JOIN ALERTITEM ON ALERT.ID = ALERTITEM.ALERT
						INNER JOIN ALERTMAP ON ALERT.ID = ALERTMAP.ALERT
						INNER JOIN ({0}) AS LCBOT_1 ON LCBOT_1.LIFECYCLEID = ALERTMAP.LIFECYCLE
						INNER JOIN ({0}) AS LCBOT_2 ON LCBOT_2.LIFECYCLEID = ALERTITEM.LIFECYCLE
						INNER JOIN ({0}) AS LCBOT_3 ON LCBOT_3.LIFECYCLEID = ALERT.LIFECYCLE
						WHERE ALERTMAP.CATALOGITEM={1}
							AND ALERT.TYPE=1";

        /// <summary>
        /// Query for getting design group info.
        /// </summary>
        protected virtual string OptionExcludesBasedOnDesignGroupQuery => @"SELECT DESIGNOPTIONEXCLUDE.PRODUCTOPTION AS PRODUCTOPTION
						FROM DESIGN
						INNER JOIN DESIGNOPTIONEXCLUDE ON DESIGN.ID = DESIGNOPTIONEXCLUDE.DESIGN
						INNER JOIN CATALOGITEM ON DESIGN.HEARINGINSTRUMENT = CATALOGITEM.HEARINGINSTRUMENT
						INNER JOIN ({0}) AS LCBOT ON LCBOT.LIFECYCLEID = DESIGNOPTIONEXCLUDE.LIFECYCLE
						WHERE CATALOGITEM.ID={1}
							AND DESIGN.DESIGNGROUP={2};";

        /// <summary>
        /// Query for getting style info.
        /// </summary>
        protected virtual string CatalogOptionInfoQuery => @"SELECT CATALOGITEM.AUTOSELECTVENT
							, SHELLTYPE.PRODUCTTYPE
							, HEARINGINSTRUMENT.PRODUCTFAMILY
							, HEARINGINSTRUMENT.STYLE
							, HEARINGINSTRUMENT.PEAKOUTPUT
							, HEARINGINSTRUMENT.GAIN
							, HEARINGINSTRUMENT.SLOPE 
						FROM SHELLTYPE 
						INNER JOIN STYLE ON SHELLTYPE.ID = STYLE.SHELLTYPE 
						INNER JOIN HEARINGINSTRUMENT ON STYLE.ID = HEARINGINSTRUMENT.STYLE 
						INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT
						WHERE CATALOGITEM.ID={0};";

        /// <summary>
        /// Query for returning information required to get single option.
        /// </summary>
        private string GET_SINGLE_OPTION => this.SQL_SELECTCLAUSECOMMON + "WHERE PRODUCTOPTION.ID={0} ";

        /// <summary>
        /// Common Select Clause
        /// </summary>
        protected virtual string SQL_SELECTCLAUSECOMMON => @"SELECT PRODUCTOPTION.ID AS OptionID, PRODUCTOPTION.PRODUCTOPTIONGROUP AS GroupID, PRODUCTOPTION.CODE AS OptionAbbreviation, PRODUCTOPTION.DESCRIPTION AS OptionDescription, MfgOptionGroupReportGrouping.REPORTGROUPINGBITMASK AS OptionReportGroupingBitmask, PRODUCTOPTION.UPGRADEALLOWED AS OptionUpgradeAllowed " +
                                    @"FROM PRODUCTOPTION LEFT JOIN MfgOptionGroupReportGrouping ON PRODUCTOPTION.PRODUCTOPTIONGROUP = MfgOptionGroupReportGrouping.OPTIONGROUP ";

        /// <summary>
        /// Query to sort the list of option abbreviations
        /// </summary>
        protected virtual string SQL_SORT_LIST_OF_OPTIONS =>
            @"SELECT PRODUCTOPTIONGROUP.PRODUCTOPTIONCATEGORY AS CategoryID, MfgOptionGroupCategorySortOrder.SORTORDER AS CategorySortOrder, PRODUCTOPTIONGROUP.ID AS GroupID, PRODUCTOPTIONGROUP.ALLOWMULTIPLESELECTION AS GroupAllowMultipleSelection, PRODUCTOPTIONGROUP.REQUIRESELECTION AS GroupRequireSelection, PRODUCTOPTIONGROUP.DESCRIPTION AS GroupDescription, PRODUCTOPTION.ID AS OptionID, PRODUCTOPTION.CODE AS OptionAbbreviation, PRODUCTOPTION.DESCRIPTION AS OptionDescription, PRODUCTOPTION.MONAURALONLY AS OptionMonauralOnly, MfgOptionGroupReportGrouping.REPORTGROUPINGBITMASK AS OptionReportGroupingBitmask, PRODUCTOPTION.UPGRADEALLOWED AS OptionUpgradeAllowed, PRODUCTOPTION.RGB AS OptionColor, PRODUCTOPTION.IMAGE AS OptionImage
			FROM ((PRODUCTOPTIONGROUP LEFT JOIN MfgOptionGroupCategorySortOrder ON PRODUCTOPTIONGROUP.PRODUCTOPTIONCATEGORY = MfgOptionGroupCategorySortOrder.OPTIONGROUPCATEGORY) INNER JOIN PRODUCTOPTION ON PRODUCTOPTIONGROUP.ID = PRODUCTOPTION.PRODUCTOPTIONGROUP) LEFT JOIN MfgOptionGroupReportGrouping ON PRODUCTOPTIONGROUP.ID = MfgOptionGroupReportGrouping.OPTIONGROUP
			WHERE (((PRODUCTOPTION.CODE) In ({0})))
			ORDER BY MfgOptionGroupCategorySortOrder.SORTORDER";

        /// <summary>
        /// Gets the option selection data from the data source.
        /// </summary>
        /// <param name="catalogItemId">Catalog item database id.</param>
        /// <param name="designGroupId">design group database id.</param>
        /// <param name="createdDate">Date for the base option data.</param>
        /// <param name="includeInternalUseOptions">Flag to set whether to include internal use options.</param>
        /// <param name="workOrderType">The work order type.</param>
        /// <param name="remakeGroupIdToUnion">The remake group identifier to union.</param>
        /// <returns>
        /// Returns the data set containing the option selection data.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
        SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.Convert.ToInt32(System.String)",
            Justification = "Convert.ToInt32 overload with string and IFormatProvider needed for string to int conversion."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public DataSet GetOptionSelectionData(int catalogItemId, int designGroupId, DateTime createdDate, bool includeInternalUseOptions, int workOrderType, int remakeGroupIdToUnion)
        {
            DataSet optionSelectionData = new DataSet { Locale = CultureInfo.InvariantCulture };

            IDbConnection cnn = this.EstablishConnection();

            try
            {
                string query;
                // The life-cycle subquery is built once and reused as the {0} (or {0}-{2})
                // fragment of every later query, so all tables in the set are filtered to the life
                // cycles active on the same date for the same order type.
                string lcstring = string.Format(CultureInfo.InvariantCulture, this.LCBOT, this.FormatDateTime(createdDate), workOrderType);
                int catalogEditionId = 0;
                int styleId = 0;

                query = string.Format(CultureInfo.InvariantCulture, this.GetCatalogAndStyleFromCatalogItem, catalogItemId);
                IDbCommand cmdCatalog = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdCatalog).Fill(optionSelectionData);

                // Tables are addressed by position after each Fill, so the order of the queries
                // below fixes the index of every named table; inserting or moving a query shifts
                // every later rename.
                optionSelectionData.Tables[0].TableName = "Catalog";

                // Catalog edition and style stay 0 unless exactly one catalog row is found, so
                // with no row or several rows the external filters compare against 0.
                if (!includeInternalUseOptions && optionSelectionData.Tables["Catalog"].Rows.Count == 1)
                {
                    DataRow dr = optionSelectionData.Tables["Catalog"].Rows[0];
                    catalogEditionId = Convert.ToInt32(dr["CATALOGEDITION"], CultureInfo.InvariantCulture);
                    styleId = Convert.ToInt32(dr["STYLE"], CultureInfo.InvariantCulture);
                }

                // The defaults query takes three separate life-cycle placeholders, so the same
                // string is passed three times to fill {0}, {1} and {2}, with the catalog item in
                // {3}.
                query = string.Format(CultureInfo.InvariantCulture, this.DefaultsQuery, lcstring, lcstring, lcstring, catalogItemId);
                IDbCommand cmdDefaults = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdDefaults).Fill(optionSelectionData);
                optionSelectionData.Tables[1].TableName = "Defaults";

                // The available-options query is built by an overridable method so a derived class
                // can change both the base query and how the external filter is added.
                query = this.GetAvailableOptionsQuery(includeInternalUseOptions, lcstring, catalogItemId, catalogEditionId, styleId);
                IDbCommand cmdOptions = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdOptions).Fill(optionSelectionData);
                optionSelectionData.Tables[2].TableName = "OptionsAvailable";

                // The images are merged into the options table right after it is filled, while the
                // name "OptionsAvailable" is already set and before later tables are added.
                this.UpdateOptionsAvailabeTableWithImages(ref optionSelectionData, "OptionsAvailable", catalogItemId);

                // With internal-use options included, the join and where slots are filled with
                // empty strings, so relationships are limited only by life cycle and catalog item.
                if (includeInternalUseOptions)
                {
                    // The relationships query drops and recreates a temp table in one command and
                    // then selects from it, so the command relies on the provider running several
                    // statements in one batch.
                    query = string.Format(CultureInfo.InvariantCulture, this.RelationshipsQuery, lcstring, string.Empty, catalogItemId, string.Empty);
                }
                else
                {
                    // Both related options must appear in the external option table for the same
                    // catalog edition and style; the where clause uses {0} and {1} twice, once for
                    // each side.
                    string externalWhereClause = string.Format(CultureInfo.InvariantCulture, this.RelationshipsQueryExternalWhereClause, catalogEditionId, styleId);
                    query = string.Format(CultureInfo.InvariantCulture, this.RelationshipsQuery, lcstring, this.RelationshipsQueryExternalJoinClause, catalogItemId, externalWhereClause);
                }

                IDbCommand cmdRelationships = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdRelationships).Fill(optionSelectionData);
                optionSelectionData.Tables[3].TableName = "Relationships";

                query = string.Format(CultureInfo.InvariantCulture, this.SelectionLimitsQuery, lcstring, catalogItemId);
                IDbCommand cmdSelectionLimits = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdSelectionLimits).Fill(optionSelectionData);
                optionSelectionData.Tables[4].TableName = "SelectionLimits";

                query = string.Format(CultureInfo.InvariantCulture, this.OptionAlertsQuery, lcstring, catalogItemId);
                IDbCommand cmdOptionAlerts = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdOptionAlerts).Fill(optionSelectionData);
                optionSelectionData.Tables[5].TableName = "OptionAlerts";

                // Option exclusions depend on the design group as well as the catalog item, unlike
                // the other tables, which are keyed only by catalog item and life cycle.
                query = string.Format(CultureInfo.InvariantCulture, this.OptionExcludesBasedOnDesignGroupQuery, lcstring, catalogItemId, designGroupId);
                IDbCommand cmdOptionExcludes = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdOptionExcludes).Fill(optionSelectionData);
                optionSelectionData.Tables[6].TableName = "OptionExcludesBasedOnDesign";

                query = string.Format(CultureInfo.InvariantCulture, this.CatalogOptionInfoQuery, catalogItemId);
                IDbCommand cmdCatalogInfo = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdCatalogInfo).Fill(optionSelectionData);
                optionSelectionData.Tables[7].TableName = "CatalogOptionInfo";
            }
            finally
            {
                // The connection is released even if any query or rename fails, and the partly
                // filled data set is then not returned, because the exception passes on.
                this.ReleaseConnection(cnn);
            }
            
           return optionSelectionData;
        }

        /// <summary>
        /// Queries the data source for joining images with option data and updates the option available data table.
        /// </summary>
        /// <param name="dsOptionSelectionData">The ds option selection data.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="catalogItem">The catalog item.</param>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        private void UpdateOptionsAvailabeTableWithImages(ref DataSet dsOptionSelectionData, string tableName, int catalogItem)
        {
            // Image data is loaded through a separate connection and data set, so the caller's
            // open connection is not used for this step.
            var dataset = new DataSet("ImageData") { Locale = CultureInfo.InvariantCulture };
            IDbConnection cnn = this.EstablishConnection();

            try
            {
                string strQuery = string.Format(CultureInfo.InvariantCulture, this.GetOptionsAvailableImagesQuery, catalogItem.ToString(CultureInfo.InvariantCulture));
                IDbCommand cmdOptions = this.CreateCommand(strQuery, cnn);
                this.GetDataAdapter(cmdOptions).Fill(dataset);

                // Add the image data column, with NULL as default value.
                dsOptionSelectionData.Tables[tableName].Columns.Add(
                    dataset.Tables[0].Columns["ImageData"].ColumnName,
                    dataset.Tables[0].Columns["ImageData"].DataType);

                // Each image row is copied onto every option row with the same OptionID; options
                // with no image row keep the NULL default of the added column.
                foreach (DataRow dr in dataset.Tables[0].Rows)
                {
                    // Update the matching option rows for each image row.
                    foreach (
                        DataRow targetRow in
                            dsOptionSelectionData.Tables[tableName].Select(string.Format(CultureInfo.InvariantCulture, "OptionID = {0}", dr["ProductOptionID"].ToString())))
                    {
                        // The added column takes the image column's data type, so the value can be
                        // assigned without conversion.
                        targetRow["ImageData"] = dr["ImageData"];
                    }
                }
            }
            finally
            {
                this.ReleaseConnection(cnn);
            }
        }

        /// <summary>
        /// Returns an IDataReader containing all of the fields necessary for creating an
        /// AudiologyOption instance, given an abbreviation for an Option.
        /// </summary>
        /// <param name="optionID">Option ID of the Option.</param>
        /// <returns>Single option details.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public IDataReader GetSingleOption(int optionID)
        {
            // Only an int is formatted into the query, so the result always holds a whole number
            // in the where clause.
            var cmd = string.Format(CultureInfo.InvariantCulture, this.GET_SINGLE_OPTION, optionID);
            return base.CreateDataReader(cmd, CommandBehavior.SingleResult);
        }

        /// <summary>
        /// Gets the CircuitFeatures within the specified CircuitFeaturePackage
        /// </summary>
        /// <param name="circuitFeaturePackageID">DBIdentity for the CircuitFeaturePackage</param>
        /// <returns>CircuitFeatureIDs within the specified package.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public IDataReader GetCircuitFeaturesWithinCircuitFeaturePackage(int circuitFeaturePackageID)
        {
            var cmd = string.Format(CultureInfo.InvariantCulture, GET_CIRCUITFEATURES_FROM_CIRCUITFEATUREPACKAGE, circuitFeaturePackageID);
            return base.CreateDataReader(cmd);
        }

        /// <summary>
        /// Returns an IDataReader containing option data required for an option
        /// </summary>
        /// <param name="optionID">Option id for the image</param>
        /// <returns>IDataReader containing option data</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public IDataReader GetOptionBase64Image(int optionID)
        {
            // The query can match several image rows; with SingleResult the reader returns only
            // the first result set, and the caller decides how many rows to read.
            var cmd = string.Format(CultureInfo.InvariantCulture, OPTION_IMAGE, optionID);
            return base.CreateDataReader(cmd, CommandBehavior.SingleResult);
        }

        /// <summary>
        /// Returns an IDataReader containing option data required for an option property values
        /// </summary>
        /// <param name="optionValueIDs">CSV of option value IDs</param>
        /// <returns>IDataReader containing option data</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public DataTable GetOptionPropertyImages(string optionValueIDs)
        {
            var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            // The id list is reduced to digits, commas, minus signs and white space before it is
            // placed inside IN (...); for example "3, 7;x" becomes "3, 7".
            var cmd = string.Format(CultureInfo.InvariantCulture, OPTION_PROPERTY_IMAGES, KeepIdListCharacters(optionValueIDs));

            IDbConnection cnn = this.EstablishConnection();

            try
            {
                IDbCommand cmdCatalog = this.CreateCommand(cmd, cnn);
                this.GetDataAdapter(cmdCatalog).Fill(dataSet);

                dataSet.Tables[0].TableName = "OptionPropertyImage";
            }
            finally
            {
                this.ReleaseConnection(cnn);
            }

            // The table is returned from a data set whose connection is already released, so the
            // caller gets disconnected data.
            return dataSet.Tables[0];
        }

        /// <summary>
        /// Returns an IDataReader containing all of the fields necessary for creating an
        /// AudiologyOption instance, given a groupID for an Option.
        /// </summary>
        /// <param name="groupID">Group ID of the Option.</param>
        /// <returns>All options available for a group</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public IDataReader GetOptionsForGroup(int groupID)
        {
            var cmd = this.SQL_SELECTCLAUSECOMMON + string.Format(CultureInfo.InvariantCulture, SQL_WHERECLAUSE_GETOPTIONSFORGROUP, groupID.ToString(CultureInfo.InvariantCulture));
            return base.CreateDataReader(cmd);
        }

        /// <summary>
        /// Returns an IDataReader containing all of the fields necessary for creating an
        /// AudiologyOption instance, given an abbreviation for an Option.
        /// </summary>
        /// <param name="optionAbbreviation">Abbreviation of the Option.</param>
        /// <returns>Returns an IDataReader.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public IDataReader GetOptionByOptionAbbreviation(string optionAbbreviation)
        {
            // Single quotes are doubled so the abbreviation stays inside its quoted literal; a
            // null abbreviation formats as an empty literal.
            var cmd = this.SQL_SELECTCLAUSECOMMON + string.Format(CultureInfo.InvariantCulture, SQL_WHERECLAUSE_GETOPTIONBYOPTIONABBREVIATION, optionAbbreviation?.Replace("'", "''"));
            return base.CreateDataReader(cmd, CommandBehavior.SingleResult);
        }

        /// <summary>
        /// Gets all options.
        /// </summary>
        /// <returns>Retrieves all options from data source.</returns>
        public IDataReader GetAllOptions()
        {
            // With no where clause, the common select returns every product option with its report
            // grouping bitmask.
            return base.CreateDataReader(this.SQL_SELECTCLAUSECOMMON);
        }

        /// <summary>
        /// This gets all of the required data columns to sort a comma-seperated list of option abbreviations.
        /// </summary>
        /// <param name="commaSeparatedListOfAbbreviations">Comma-Seperated list of Abbreviations</param>
        /// <returns>A DataSet that contains the data</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public DataTable SortListOfOptions(string commaSeparatedListOfAbbreviations)
        {
            // This data set uses the current UI culture rather than the invariant culture used by
            // the other methods, which affects culture-sensitive comparisons on the returned
            // table.
            var dataSet = new DataSet { Locale = CultureInfo.CurrentUICulture };
            // Every abbreviation is requoted as a single-quoted literal, so the IN list holds
            // strings whether the caller sent them quoted or not.
            var cmd = string.Format(CultureInfo.InvariantCulture, SQL_SORT_LIST_OF_OPTIONS, QuoteAbbreviationList(commaSeparatedListOfAbbreviations));

            IDbConnection cnn = this.EstablishConnection();

            try
            {
                IDbCommand cmdCatalog = this.CreateCommand(cmd, cnn);
                this.GetDataAdapter(cmdCatalog).Fill(dataSet);

                dataSet.Tables[0].TableName = "RowsForSorting";
            }
            finally
            {
                this.ReleaseConnection(cnn);
            }

            return dataSet.Tables[0];
        }

        /// <summary>
        /// This method returns the part number for the attributes passed in
        /// from the Hearing Instrument table and the Catalog Item Table and
        /// the Option ID for the Case Color
        /// </summary>
        /// <param name="aiConfig">Audiology Instrument Configuration</param>
        /// <param name="caseColorOptionID">Option ID for the Case Color</param>
        /// <returns>PARTNUMBER</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public string GetPartNumber(AudiologyInstrumentConfig aiConfig, int caseColorOptionID)
        {
            string partNumber = string.Empty;
            string slopeForQuery;

            // A missing slope must be matched with IS NULL, because "= NULL" never matches a row
            // in SQL.
            if (string.IsNullOrEmpty(aiConfig.Matrix.Slope))
            {
                slopeForQuery = "IS NULL ";
            }
            else
            {
                // The slope is written as a double-quoted literal with inner double quotes
                // doubled; for example a slope of ab"c becomes ="ab""c".
                slopeForQuery = "=\"" + aiConfig.Matrix.Slope.Replace("\"", "\"\"") + "\"";
            }

            string cmd = string.Format(CultureInfo.InvariantCulture, SQL_PARTNUMBER, aiConfig.ProductFamilyID, aiConfig.StyleID, aiConfig.Matrix.Output, aiConfig.Matrix.Gain, slopeForQuery, aiConfig.ProductLineIncludeID, caseColorOptionID, aiConfig.DesignGroupID);

            IDbConnection cnn = this.EstablishConnection();

            try
            {
                // ExecuteScalar reads the first column of the first row, so if several part
                // numbers match, only one is returned.
                object scalar = this.CreateCommand(cmd, cnn).ExecuteScalar();
                // Null is checked because no row may match, and DBNull because the column itself may be NULL.
                if (scalar != null && scalar != System.DBNull.Value)
                {
                    partNumber = scalar.ToString();
                }
            }
            finally
            {
                this.ReleaseConnection(cnn);
            }

            // An empty string is returned when no part number is found or the part number is NULL.
            return partNumber;
        }

        /// <summary>
        /// Translates a list of option IDs into Circuit feature IDs.
        /// </summary>
        /// <param name="commaSeparatedOptionIDList">The string of comma separated option IDs.</param>
        /// <returns>A list of circuit feature IDs</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public IDataReader GetCircuitFeatureIDsFromOptionIDs(string commaSeparatedOptionIDList)
        {
            // The option ids pass through the same character filter as other id lists before they
            // are placed in the IN clause.
            var cmd = string.Format(CultureInfo.InvariantCulture, "SELECT CIRCUITOPTION.CIRCUITFEATURE FROM CIRCUITOPTION WHERE CIRCUITOPTION.PRODUCTOPTION IN ({0})", KeepIdListCharacters(commaSeparatedOptionIDList));
            return base.CreateDataReader(cmd, CommandBehavior.SingleResult);
        }

        /// <summary>
        /// Converts the array into a comma seperated list of values as a string.
        /// </summary>
        /// <param name="intArray">Integer array.</param>
        /// <returns>Comma separated values.</returns>
        private static string ConvertArrayToCommaSeperatedList(int[] intArray)
        {
            StringBuilder commaSeperatedList = new StringBuilder();
            foreach (int intNumber in intArray)
            {
                // A comma is added only once the builder holds text, so values are separated
                // without a leading or trailing comma; for example {4, 9, 12} gives "4,9,12".
                commaSeperatedList.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}", commaSeperatedList.Length > 0 ? "," : string.Empty, intNumber.ToString(CultureInfo.InvariantCulture));
            }

            // An empty array gives an empty string, which leaves the IN list of the package query
            // empty.
            return commaSeperatedList.ToString();
        }

        /// <summary>
        /// Keeps only the characters that may appear in a comma separated list of ids.
        /// </summary>
        /// <param name="idList">Comma separated list of ids.</param>
        /// <returns>The list without any other characters.</returns>
        private static string KeepIdListCharacters(string idList)
        {
            if (string.IsNullOrEmpty(idList))
            {
                return idList;
            }

            // Only digits, commas, minus signs and white space are kept; letters, quotes and
            // brackets are dropped, so the list can only contain number-like tokens.
            return new string(idList.Where(c => char.IsDigit(c) || c == ',' || c == '-' || char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// Writes each abbreviation of a comma separated list as a quoted sql string literal.
        /// </summary>
        /// <param name="abbreviationList">Comma separated list of abbreviations, quoted or not.</param>
        /// <returns>The list with every abbreviation as a quoted literal.</returns>
        private static string QuoteAbbreviationList(string abbreviationList)
        {
            if (string.IsNullOrEmpty(abbreviationList))
            {
                return abbreviationList;
            }

            // The list is split on every comma, so a comma inside a quoted abbreviation is treated
            // as a separator.
            return string.Join(",", abbreviationList.Split(',').Select(item =>
            {
                string code = item.Trim();
                // Outer quotes are removed only when the first and last characters are the same
                // quote mark and at least two characters remain; for example 'AB' becomes AB,
                // while 'AB" is left as it is.
                if (code.Length >= 2 && (code[0] == '\'' || code[0] == '"') && code[code.Length - 1] == code[0])
                {
                    string quote = code[0].ToString();
                    // Doubled quotes of the outer kind are undone before requoting, so 'O''B'
                    // becomes O'B and is then written as 'O''B'.
                    code = code.Substring(1, code.Length - 2).Replace(quote + quote, quote);
                }

                // Every item is rewritten as a single-quoted literal with inner single quotes
                // doubled; for example AB, "CD" becomes 'AB','CD'.
                return "'" + code.Replace("'", "''") + "'";
            }));
        }

        /// <summary>
        /// Translates a list of Circuit Feature IDs into a Circuit Feature Package ID.
        /// </summary>
        /// <param name="circuitFeatureIDs">Circuit feature IDs</param>
        /// <returns>Returns data reader of circuit feature package.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
         SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public IDataReader GetCircuitFeaturePackageIDFromCircuitFeatureIDs(int[] circuitFeatureIDs)
        {
            // A package matches only if it has exactly as many items as ids were given and all of
            // those items are among the given ids, so the package holds exactly this set of
            // features.
            var formatStringFromQuery = @"SELECT CIRCUITFEATUREPACKAGE
				FROM
				(
				  SELECT CIRCUITFEATUREPACKAGE
				  FROM CIRCUITFEATUREPACKAGEITEM
				  WHERE CIRCUITFEATURE IN ({0})
				) A
				WHERE CIRCUITFEATUREPACKAGE IN (
					SELECT CIRCUITFEATUREPACKAGE
					FROM CIRCUITFEATUREPACKAGEITEM
					GROUP BY CIRCUITFEATUREPACKAGE
					HAVING COUNT(*) = {1}
				) 
				GROUP BY CIRCUITFEATUREPACKAGE
				HAVING COUNT(*) = {1}";

            // Both HAVING clauses compare against the array length, so a repeated id in the array
            // raises the count it must reach and can keep a package from matching.
            var cmd = string.Format(CultureInfo.InvariantCulture, formatStringFromQuery, ConvertArrayToCommaSeperatedList(circuitFeatureIDs), circuitFeatureIDs.Length);
            // SingleRow asks the reader to return at most one row, so if several packages match,
            // only one is read.
            return base.CreateDataReader(cmd, CommandBehavior.SingleRow);
        }

        /// <summary>
        /// Translates the circuit feature package data between a mapped to an actual circuit feature package.
        /// </summary>
        /// <param name="productFamilyID">The database key of the product family.</param>
        /// <param name="styleID">The database key of the style id.</param>
        /// <param name="mappedCircuitFeaturePackageID">The mapped circuit feature package identifier.</param>
        /// <returns>database key of the circuit feature package.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
        SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public int TranslateCircuitFeaturePackageFromOptionLookup(int productFamilyID, int styleID, int mappedCircuitFeaturePackageID)
        {
            var query = string.Format(CultureInfo.InvariantCulture, "SELECT CIRCUITOPTIONTOCFPEXCEPTION.ACTUALCIRCUITFEATUREPACKAGE FROM CIRCUITOPTIONTOCFPEXCEPTION WHERE CIRCUITOPTIONTOCFPEXCEPTION.PRODUCTFAMILY={0} AND CIRCUITOPTIONTOCFPEXCEPTION.STYLE={1} AND CIRCUITOPTIONTOCFPEXCEPTION.MAPPEDCIRCUITFEATUREPACKAGE={2}", productFamilyID, styleID, mappedCircuitFeaturePackageID);
            using (var rdr = this.CreateDataReader(query, CommandBehavior.SingleResult))
            {
                if (rdr.Read())
                {
                    // An exception row for the family, style and mapped package replaces the
                    // mapped package with the actual one.
                    return Convert.ToInt32(rdr.GetValue(0), CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without such a row the mapped package id is returned unchanged, so the
                    // caller always gets a usable package id.
                    return mappedCircuitFeaturePackageID;
                }
            }
        }

        /// <summary>
        /// Gets the default options for the product family, style id,
        /// peak output, gain and slope
        /// </summary>
        /// <param name="ProductFamilyID">The product family for the config</param>
        /// <param name="StyleID">The style ID for the config</param>
        /// <param name="PeakOutput">The peak output of the config</param>
        /// <param name="Gain">The gain setting of the config</param>
        /// <param name="Slope">The slope of the config</param>
        /// <returns>DataSet containing default options.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece."),
        SuppressMessage(
            "Microsoft.Security",
            "CA2100:Review SQL queries for security vulnerabilities",
            Justification = "The audiology service only accepts ints and dates as input to the query so no possible injection of malicious code.")]
        public DataSet GetDefaultOptions(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope)
        {
            int catalogId = 1;
            // The catalog edition is chosen from the product family: 909 uses edition 13, the
            // families recognised by the two ProductFamilyExtensions checks use edition 26, and
            // all others use edition 1.
            if (ProductFamilyID == 909)
            {
                catalogId = 13;
            }
            else if (ProductFamilyExtensions.IsTopazFourMandarinProductFamily((ProductFamily)ProductFamilyID) || ProductFamilyExtensions.IsIbexMandarinProductFamily((ProductFamily)ProductFamilyID))
            {
                catalogId = 26;
            }

            DataSet dst = new DataSet { Locale = CultureInfo.InvariantCulture };
            IDbConnection cnn = this.EstablishConnection();

            try
            {
                string query;
                // The slope rule matches GetPartNumber: an empty or null slope becomes IS NULL,
                // and any other slope becomes a single-quoted literal with inner quotes doubled.
                query = string.Format(
                    CultureInfo.InvariantCulture,
                    @"SELECT DISTINCT PRODUCTLINEINCLUDE.CATALOGEDITION, HEARINGINSTRUMENT.PRODUCTFAMILY, HEARINGINSTRUMENT.STYLE, PRODUCTOPTION.CODE, CIRCUITOPTION.PRODUCTOPTION AS PRODUCTOPTION, HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE
				FROM (PRODUCTOPTION INNER JOIN ((PRODUCTLINEINCLUDE INNER JOIN (HEARINGINSTRUMENT INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE) INNER JOIN (DEFAULTPACKAGEMAP INNER JOIN DEFAULTPACKAGEITEM ON DEFAULTPACKAGEMAP.DEFAULTPACKAGE = DEFAULTPACKAGEITEM.DEFAULTPACKAGE) ON CATALOGITEM.ID = DEFAULTPACKAGEMAP.CATALOGITEM) ON PRODUCTOPTION.ID = DEFAULTPACKAGEITEM.PRODUCTOPTION) INNER JOIN CIRCUITOPTION ON PRODUCTOPTION.ID = CIRCUITOPTION.PRODUCTOPTION
				WHERE (((PRODUCTLINEINCLUDE.CATALOGEDITION)={5}) AND ((HEARINGINSTRUMENT.PRODUCTFAMILY)={0}) AND ((HEARINGINSTRUMENT.STYLE)={1}) AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={2}) AND ((HEARINGINSTRUMENT.GAIN)={3}) AND ((HEARINGINSTRUMENT.SLOPE){4}))",
                    ProductFamilyID,
                    StyleID,
                    PeakOutput,
                    Gain,
                    string.IsNullOrEmpty(Slope) ? " IS NULL" : "='" + Slope.Replace("'", "''") + "'",
                    catalogId);

                IDbCommand cmdDefaults = this.CreateCommand(query, cnn);
                this.GetDataAdapter(cmdDefaults).Fill(dst);
                dst.Tables[0].TableName = "Defaults";
            }
            finally
            {
                this.ReleaseConnection(cnn);
            }

            return dst;
        }
    
        /// <summary>
        /// Formats the date time in the correct format to be used in the query.
        /// </summary>
        /// <param name="dateTime">The date time to be formatted.</param>
        /// <returns>a formated date time string to be used within a sql query.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.DateTime.ToString(System.String)",
            Justification = "DateTime.ToString overload not required when format string used.")]
        protected virtual string FormatDateTime(DateTime dateTime)
        {
            // The round-trip "O" format gives a culture-independent string, for example
            // 2020-05-01T00:00:00.0000000, that is placed directly into the life-cycle subquery.
            return dateTime.ToString("O", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the available options query.
        /// </summary>
        /// <param name="includeInternalUseOptions">if set to <c>true</c> [include internal use options].</param>
        /// <param name="lcstring">The life cycle string.</param>
        /// <param name="catalogItemId">The catalog item id.</param>
        /// <param name="catalogEditionId">The catalog edition id.</param>
        /// <param name="styleId">The style id.</param>
        /// <returns>the query for the available options.</returns>
        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object[])",
            Justification = "String.Format overload with IFormatProvider throws exception because of interpolation interfernece.")]
        protected virtual string GetAvailableOptionsQuery(bool includeInternalUseOptions, string lcstring, int catalogItemId, int catalogEditionId, int styleId)
        {
            // With internal-use options, both the external join and the external where clause are
            // replaced by empty strings.
            if (includeInternalUseOptions)
            {
                return string.Format(CultureInfo.InvariantCulture, this.OptionsQuery, lcstring, string.Empty, catalogItemId, string.Empty);
            }

            // Without them, options are limited to those listed for the catalog edition and style
            // read from the catalog table.
            string externalWhereClause = string.Format(CultureInfo.InvariantCulture, this.OptionsQueryExternalWhereClause, catalogEditionId, styleId);
            // The where clause is formatted first so that its own {0} and {1} are filled before it
            // is placed into slot {3} of the options query.
            return string.Format(CultureInfo.InvariantCulture, this.OptionsQuery, lcstring, this.OptionsQueryExternalJoinClause, catalogItemId, externalWhereClause);
        }

        /// <summary>
        /// Query for the life cycles active at a date ({0}) for an order type ({1}).
        /// </summary>
        private string LCBOT = @"SELECT LIFECYCLE.ID AS LIFECYCLEID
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
						WHERE LIFECYCLECATEGORYORDERTYPEMAP.ORDERTYPE={1} OR LCS.PRIORITY Is NULL";
    }
}
