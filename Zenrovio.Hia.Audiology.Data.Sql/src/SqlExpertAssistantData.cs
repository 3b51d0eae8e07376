/*
 * Reads the expert assistant's lookup data: the categories and complaints for a product family,
 * style and circuit feature package; the action graph behind one complaint start; and the raw
 * product-to-complaint map rows. Each public method formats integer ids into a SQL template and
 * opens one connection from the base class. It fills one or more results into a single
 * invariant-culture DataSet, names each table by position and releases the connection in finally.
 * Tables are found by the names set here, so the order of fills and renames must stay in step.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using Zenrovio.Framework.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
    #region SqlExpertAssistantData

    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlExpertAssistantData : SqlGenericDataBase, IExpertAssistantData
    {
        #region Query Strings

        /// <summary>
        /// DISTINCT collapses a category shared by several matching complaints into one row. The
        /// placeholders are product family, style and circuit feature package, in that order.
        /// </summary>
        private const string Categories =
			"SELECT DISTINCT ExpertCategory.ID AS ID, ExpertCategory.Name AS NAME " +
			"FROM ((ExpertComplaint INNER JOIN (ExpertCategory INNER JOIN ExpertComplaintCategory ON ExpertCategory.ID = ExpertComplaintCategory.ExpertCategory) ON ExpertComplaint.ID = ExpertComplaintCategory.ExpertComplaint) INNER JOIN ExpertComplaintStart ON ExpertComplaint.ID = ExpertComplaintStart.ExpertComplaint) INNER JOIN ExpertProductComplaintMap ON ExpertComplaintStart.ID = ExpertProductComplaintMap.ExpertComplaintStart " +
			"WHERE (((ExpertProductComplaintMap.PRODUCTFAMILY)={0}) AND ((ExpertProductComplaintMap.STYLE)={1}) AND ((ExpertProductComplaintMap.CIRCUITFEATUREPACKAGE)={2}))";

		/// <summary>
		/// Virtual, so a subclass can supply different SQL. An override must keep {0}, {1} and {2}
		/// as product family, style and package, because GetCategoriesAndComplaints formats it with
		/// those arguments. The LEFT JOIN keeps complaints that have no audio file, with
		/// EXPERTAUDIOFILE then null. A complaint linked to two categories yields two rows.
		/// </summary>
		protected virtual string Complaints
        {
			get
			{
				return @"SELECT EXPERTCOMPLAINT.ID AS ID
							, EXPERTCOMPLAINT.NAME AS NAME
							, EXPERTCOMPLAINTCATEGORY.EXPERTCATEGORY AS EXPERTCATEGORY
							, EXPERTCOMPLAINTSTART.FIRSTEXPERTACTIONINSTANCE AS FIRSTEXPERTACTIONINSTANCE
							, EXPERTCOMPLAINTSTART.ID AS COMPLAINTSTARTID
							, EXPERTAUDIOFILE.NAME AS EXPERTAUDIOFILE
						FROM EXPERTCOMPLAINT
						LEFT JOIN EXPERTAUDIOFILE ON EXPERTCOMPLAINT.EXPERTAUDIOFILE = EXPERTAUDIOFILE.ID
						INNER JOIN EXPERTCOMPLAINTCATEGORY ON EXPERTCOMPLAINT.ID = EXPERTCOMPLAINTCATEGORY.EXPERTCOMPLAINT
						INNER JOIN EXPERTCOMPLAINTSTART ON EXPERTCOMPLAINT.ID = EXPERTCOMPLAINTSTART.EXPERTCOMPLAINT
						INNER JOIN EXPERTPRODUCTCOMPLAINTMAP ON EXPERTCOMPLAINTSTART.ID = EXPERTPRODUCTCOMPLAINTMAP.EXPERTCOMPLAINTSTART
						WHERE EXPERTPRODUCTCOMPLAINTMAP.PRODUCTFAMILY={0}
							AND EXPERTPRODUCTCOMPLAINTMAP.STYLE={1}
							AND EXPERTPRODUCTCOMPLAINTMAP.CIRCUITFEATUREPACKAGE={2}";
			}
        }

		/// <summary>
		/// Rows come back unordered. NextActionInstanceOnFailure, like the responses'
		/// NextExpertActionInstance, points to other instances by ID rather than by row position.
		/// </summary>
		private const string ComplaintActionsInstances =
		   @"SELECT ExpertActionInstance.ID AS ID, ExpertActionInstance.ExpertComplaintStart AS ExpertComplaintStart, ExpertActionInstance.ExpertAction AS ExpertAction, ExpertActionInstance.ActionInstanceNumber AS ActionInstanceNumber, ExpertActionInstance.NextActionInstanceOnFailure AS NextActionInstanceOnFailure, ExpertAction.Name AS Name " +
			"FROM ExpertAction INNER JOIN ExpertActionInstance ON ExpertAction.ID = ExpertActionInstance.ExpertAction " +
			"WHERE (((ExpertActionInstance.ExpertComplaintStart)={0}))";

		/// <summary>
		/// Ordered by CallOrder across all instances of the complaint start, so rows of different
		/// instances interleave; use the ExpertActionInstance column to group them.
		/// </summary>
		private const string ComplaintActionsInstanceFunctions =
			@"SELECT ExpertActionInstanceFunction.ID AS ID, ExpertActionInstanceFunction.ExpertFunction AS ExpertFunction, ExpertActionInstanceFunction.ExpertActionInstance AS ExpertActionInstance, ExpertActionInstanceFunction.CallOrder AS CallOrder " +
			"FROM ExpertActionInstance INNER JOIN ExpertActionInstanceFunction ON ExpertActionInstance.ID = ExpertActionInstanceFunction.ExpertActionInstance " +
			"WHERE (((ExpertActionInstance.ExpertComplaintStart)={0})) ORDER BY ExpertActionInstanceFunction.CallOrder";

		/// <summary>
		/// Walks from each parameter value through its function up to the action instance to filter
		/// by complaint start. The rows are ordered by ParameterOrder, which is not itself
		/// returned.
		/// </summary>
		private const string ComplaintActionsFunctionParamValues =
			@"SELECT ExpertFunctionParameterValue.ID AS ID, ExpertFunctionParameterValue.ExpertActionInstanceFunction AS ExpertActionInstanceFunction, ExpertFunctionParameterValue.ExpertFunctionParameter ExpertFunctionParameter, ExpertFunctionParameterValue.ParameterValue AS ParameterValue " +
			"FROM ExpertFunctionParameter INNER JOIN (ExpertActionInstance INNER JOIN (ExpertActionInstanceFunction INNER JOIN ExpertFunctionParameterValue ON ExpertActionInstanceFunction.ID = ExpertFunctionParameterValue.ExpertActionInstanceFunction) ON ExpertActionInstance.ID = ExpertActionInstanceFunction.ExpertActionInstance) ON ExpertFunctionParameter.ID = ExpertFunctionParameterValue.ExpertFunctionParameter " +
			"WHERE (((ExpertActionInstance.ExpertComplaintStart)={0})) ORDER BY ExpertFunctionParameter.ParameterOrder";

		/// <summary>
		/// Responses are sorted by the response's SortOrder. UndoLastAction and
		/// NextExpertActionInstance come from the instance-response link row.
		/// </summary>
		private const string ComplaintActionsInstanceResponses =
			@"SELECT ExpertActionInstanceResponse.ID AS ID, ExpertActionInstanceResponse.ExpertActionInstance AS ExpertActionInstance, ExpertActionInstanceResponse.ExpertResponse AS ExpertResponse, ExpertActionInstanceResponse.NextExpertActionInstance AS NextExpertActionInstance, ExpertActionInstanceResponse.UndoLastAction AS UndoLastAction, ExpertResponse.SortOrder AS SortOrder, ExpertResponse.Name AS Name " + 
			"FROM ExpertResponse INNER JOIN (ExpertActionInstance INNER JOIN ExpertActionInstanceResponse ON ExpertActionInstance.ID = ExpertActionInstanceResponse.ExpertActionInstance) ON ExpertResponse.ID = ExpertActionInstanceResponse.ExpertResponse " +
			"WHERE (((ExpertActionInstance.ExpertComplaintStart)={0})) ORDER BY ExpertResponse.SortOrder";

        #endregion

        #region IExpertAssistantData Members

        /// <summary>
        /// Retrieve assistant categories and complaints information for specific product
        /// </summary>
        public DataSet GetCategoriesAndComplaints(int productFamilyID, int styleID, int circuitFeaturePkgID)
        {
            // Every Fill below adds to this one DataSet, so each result becomes a further table in
            // it.
            DataSet dataSet = new DataSet
            {
                Locale = CultureInfo.InvariantCulture
            };

            // Taken before try, so the finally block only releases a connection that was actually
            // obtained; both fills share it.
            IDbConnection conn = EstablishConnection();

            try
            {
                // first get the categories
                string query = string.Format(CultureInfo.InvariantCulture, Categories, productFamilyID, styleID, circuitFeaturePkgID);

                IDbCommand command = CreateCommand(query, conn);

                IDataAdapter adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);

                // The rename must come before the next Fill. With the adapter's default mapping,
                // each Fill targets a table named Table, so keeping that name would merge the
                // complaints into this table instead of adding Tables[1].
                dataSet.Tables[0].TableName = "Categories";

                // next get the complaints
                query = string.Format(CultureInfo.InvariantCulture, Complaints, productFamilyID, styleID, circuitFeaturePkgID);

                command = CreateCommand(query, conn);

                adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);

                // Tables[1] exists as a separate table only because the first result was renamed
                // away from the default name.
                dataSet.Tables[1].TableName = "Complaints";
            }
            finally
            {
                // Runs even if either fill throws, in which case the partly filled DataSet is
                // never returned.
                ReleaseConnection(conn);
            }

            return dataSet;
        }

        /// <summary>
        /// Retrieve instance of tables associated with a given complaint
        /// </summary>
        public DataSet GetComplaintActions(int complaintStartID)
        {
            // One StringBuilder builds all four queries; setting Length to 0 before each
            // AppendFormat clears the previous text so queries do not run together.
            StringBuilder sb = new StringBuilder();

            DataSet dataSet = new DataSet
            {
                Locale = CultureInfo.InvariantCulture
            };

            // All four fills share this connection, which is released once in finally even when a
            // later fill fails.
            IDbConnection conn = EstablishConnection();

            try
            {
                // first get the action instances
                sb.AppendFormat(CultureInfo.InvariantCulture, ComplaintActionsInstances, complaintStartID);

                string query = sb.ToString();

                IDbCommand command = CreateCommand(query, conn);

                IDataAdapter adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);

                // Renamed at once so the next Fill, which targets the default table name, adds
                // Tables[1] rather than merging into this table; the same pattern holds for
                // indices 2 and 3.
                dataSet.Tables[0].TableName = "ActionInstances";

                // next get action instance functions
                sb.Length = 0;
                
				sb.AppendFormat(CultureInfo.InvariantCulture, ComplaintActionsInstanceFunctions, complaintStartID);

                query = sb.ToString();

                command = CreateCommand(query, conn);

                adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);

                dataSet.Tables[1].TableName = "ActionInstanceFunctions";

                // next get function parameter values
                sb.Length = 0;
                
				sb.AppendFormat(CultureInfo.InvariantCulture, ComplaintActionsFunctionParamValues, complaintStartID);
                
				query = sb.ToString();

                command = CreateCommand(query, conn);

                adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);

                dataSet.Tables[2].TableName = "FunctionParameterValues";

                // lastly get action instance responses
                sb.Length = 0;

                sb.AppendFormat(CultureInfo.InvariantCulture, ComplaintActionsInstanceResponses, complaintStartID);

                query = sb.ToString();

                command = CreateCommand(query, conn);

                adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);

                // The returned set holds ActionInstances, ActionInstanceFunctions,
                // FunctionParameterValues and ActionInstanceResponses at indices 0 to 3, all keyed
                // by the same complaintStartID.
                dataSet.Tables[3].TableName = "ActionInstanceResponses";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            return dataSet;
        }

        /// <summary>
        /// Reads the map table alone, unlike Categories and Complaints. It therefore returns map
        /// rows even when no category or action data joins to their complaint start.
        /// </summary>
        private const string ProductComplaintMap =
			"SELECT EXPERTPRODUCTCOMPLAINTMAP.ID AS ID, EXPERTPRODUCTCOMPLAINTMAP.PRODUCTFAMILY AS PRODUCTFAMILY, EXPERTPRODUCTCOMPLAINTMAP.EXPERTCOMPLAINTSTART AS EXPERTCOMPLAINTSTART, EXPERTPRODUCTCOMPLAINTMAP.STYLE AS STYLE, EXPERTPRODUCTCOMPLAINTMAP.CIRCUITFEATUREPACKAGE AS CIRCUITFEATUREPACKAGE " +
			"FROM EXPERTPRODUCTCOMPLAINTMAP " +
			"WHERE (((EXPERTPRODUCTCOMPLAINTMAP.PRODUCTFAMILY)={0}) AND ((EXPERTPRODUCTCOMPLAINTMAP.STYLE)={1}) AND ((EXPERTPRODUCTCOMPLAINTMAP.CIRCUITFEATUREPACKAGE)={2}))";

        /// <summary>
        /// Returns a one-table set named ProductComplaintMap. For example, arguments 3, 4 and 7
        /// format into PRODUCTFAMILY=3, STYLE=4 and CIRCUITFEATUREPACKAGE=7, and each matching row
        /// carries its EXPERTCOMPLAINTSTART id.
        /// </summary>
        public DataSet GetProductComplaintMap(int productFamilyID, int styleID, int circuitFeaturePkgID)
        {
            DataSet dataSet = new DataSet
            {
                Locale = CultureInfo.InvariantCulture
            };

            // The query is formatted before the connection opens, so a formatting failure leaves
            // nothing to release.
            string query = string.Format(CultureInfo.InvariantCulture, ProductComplaintMap,
				productFamilyID, styleID, circuitFeaturePkgID);

            IDbConnection conn = EstablishConnection();

            try
            {
                IDbCommand command = CreateCommand(query, conn);

                IDataAdapter adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);

                dataSet.Tables[0].TableName = "ProductComplaintMap";
            }
            finally
            {
                ReleaseConnection(conn);
            }

            return dataSet;
        }
        #endregion
    }
    #endregion
}
