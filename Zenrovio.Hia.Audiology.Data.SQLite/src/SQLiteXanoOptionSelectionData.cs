/*
 * Reads hearing aid option catalog data from a SQLite database and returns it as data readers, a
 * DataSet or a DataTable. Most single-query methods append a FROM, WHERE and ORDER BY to one
 * shared column list and pass the text to CreateDataReader. GetOptionSelectionData instead opens
 * one connection, runs up to four queries on it in a fixed order and names each resulting table,
 * releasing the connection in a finally block. SortListOfOptions splits a comma list of codes with
 * SplitAbbreviationList and binds each code as a command parameter. ColumnExists decides whether
 * the fourth selection query runs at all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
	/// <summary>
	/// SQLite data access code for option selection data.
	/// </summary>
	[Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
	public partial class SQLiteXanoOptionSelectionData : SqlXanoOptionSelectionData
	{
		/// <summary>
		/// Column list shared by the single-query methods; every query built on it sorts by its
		/// CategorySortOrder, GroupSortOrder and OptionAbbreviation aliases. The CASE expressions
		/// map a stored 1 to 'Y' and any other value, null included, to 'N'. IFNULL turns a missing
		/// category or a null category sort order into -1, so such rows come before categories with
		/// sort order 0 or above. SortOrder, OptionSide, the 'N' flags and the null color and image
		/// are fixed values, not read from any table. The text holds no braces, so it can be part
		/// of a string.Format format string.
		/// </summary>
		private const string _availableQuerySelectFields = "\r\n" +
			"\t\t\t\t\tSELECT OC.ID AS CategoryID,\r\n" +
			"\t\t\t\t\t\t\tIFNULL(OC.SORT_ORDER, -1) AS CategorySortOrder,\r\n" +
			"\t\t\t\t\t\t\tOC.STRING_TRANSLATION_KEY AS CategoryStringKey,\r\n" +
			"\t\t\t\t\t\t\tOG.ID AS GroupID,\r\n" +
			"\t\t\t\t\t\t\tCASE(OG.ALLOW_MULTIPLE_OPTION_SELECTION) WHEN 1 THEN 'Y' ELSE 'N' END AS GroupAllowMultipleSelection,\r\n" +
			"\t\t\t\t\t\t\tCASE(OG.REQUIRE_OPTION_SELECTION) WHEN 1 THEN 'Y' ELSE 'N' END AS GroupRequireSelection,\r\n" +
			"\t\t\t\t\t\t\tOG.NAME AS GroupDescription,\r\n" +
			"\t\t\t\t\t\t\tOG.STRING_TRANSLATION_KEY AS GroupStringKey,\r\n" +
			"\t\t\t\t\t\t\tOG.SORT_ORDER AS GroupSortOrder,\r\n" +
			"\t\t\t\t\t\t\tOPT.ID AS OptionID,\r\n" +
			"\t\t\t\t\t\t\tOPT.CODE AS OptionAbbreviation,\r\n" +
			"\t\t\t\t\t\t\t0 AS SortOrder,\r\n" +
			"\t\t\t\t\t\t\tOPT.NAME AS OptionDescription,\r\n" +
			"\t\t\t\t\t\t\t'N' AS OptionMonauralOnly,\r\n" +
			"\t\t\t\t\t\t\t3 AS OptionSide,\r\n" +
			"\t\t\t\t\t\t\tOG.LABEL_OPTION_LOCATION_ENUM_FLAGS AS OptionReportGroupingBitmask,\r\n" +
			"\t\t\t\t\t\t\tOPT.STRING_TRANSLATION_KEY AS OptionStringKey,\r\n" +
			"\t\t\t\t\t\t\t'N' AS OptionUpgradeAllowed,\r\n" +
			"\t\t\t\t\t\t\tnull AS OptionColor,\r\n" +
			"\t\t\t\t\t\t\tnull AS OptionImage\r\n" +
			"\t\t\t\t\t\t\t--,null AS ImageData \r\n" +
			"\t\t\t\t\t";

		#region Overrides of SqlXanoOptionSelectionData

		/// <summary>
		/// Get the database factory
		/// </summary>
		/// <param name="additionalData"></param>
		/// <returns></returns>
		public override IDatabaseFactory GetDatabaseFactory(string additionalData)
		{
			// A new factory is made and initialized with additionalData on every call; nothing is
			// cached on this instance.
			SQLiteDatabaseFactory dbFactory = new SQLiteDatabaseFactory();
			dbFactory.Initialize(additionalData);
			return dbFactory;
		}

		/// <summary>
		/// Get all options from the database
		/// </summary>
		/// <returns></returns>
		public override IDataReader GetAllOptions()
		{
            // The LEFT JOIN to the category keeps options whose group has no category; those rows
            // get a null CategoryID and sort first through the -1 default.
            string query = _availableQuerySelectFields + "\r\n" +
				"\t\t\t\t\tFROM OPTION OPT\r\n" +
				"\t\t\t\t\t\t\tINNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID\r\n" +
				"\t\t\t\t\t\t\tLEFT JOIN OPTION_GROUP_CATEGORY OC ON OG.OPTION_GROUP_CATEGORY_ID = OC.ID\r\n" +
				"\t\t\t\t\tORDER BY CategorySortOrder, GroupSortOrder, OptionAbbreviation\r\n" +
				"\t\t\t\t";

			return CreateDataReader(query);
		}

		/// <summary>
		/// Returns every option whose CODE equals the given abbreviation exactly, in the shared
		/// column layout.
		/// </summary>
		public override IDataReader GetOptionByOptionAbbreviation(string optionAbbreviation)
		{
			// Single quotes in the value are doubled so the text stays inside the SQL string
			// literal, for example O'K becomes O''K; a null abbreviation becomes an empty string
			// and matches only options with an empty code.
			string query = string.Format(CultureInfo.InvariantCulture, _availableQuerySelectFields + "\r\n" +
				"\t\t\t\t\tFROM OPTION OPT\r\n" +
				"\t\t\t\t\t\t\tINNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID\r\n" +
				"\t\t\t\t\t\t\tLEFT JOIN OPTION_GROUP_CATEGORY OC ON OG.OPTION_GROUP_CATEGORY_ID = OC.ID\r\n" +
				"\t\t\t\t\tWHERE OPT.CODE = '{0}'\r\n" +
				"\t\t\t\t\tORDER BY CategorySortOrder, GroupSortOrder, OptionAbbreviation\r\n" +
				"\t\t\t\t", (optionAbbreviation ?? string.Empty).Replace("'", "''"));

			return CreateDataReader(query);
		}

		/// <summary>
		/// Fill the tables for option selection (order is important - callers index 0, 1, 2, and 3!)
		/// </summary>
		public override DataSet GetOptionSelectionData(int catalogId, int hearingAidConfigurationId)
		{
			// Callers read the tables back by position, so the order of the Fill calls below is
			// part of the contract with them.
			DataSet ds = new DataSet() { Locale = CultureInfo.InvariantCulture };
			// All queries below share this one connection; the temporary table made for the
			// relationships query belongs to it, and it is released in the finally block even when
			// a query throws.
			IDbConnection connection = EstablishConnection();
			try
			{
				// Table 0 is the Defaults
				string query = string.Format(CultureInfo.InvariantCulture, "\r\n" +
					"					SELECT OTAO.OPTION_ID AS OptionID, \r\n" +
					"						   OPT.OPTION_GROUP_ID AS GroupID,\r\n" +
					"						   3 - IFNULL(OT.EAR_SIDE_ID, 0) AS SideDefaultAppliesTo    --Must swap 1 and 2, so we subtract from 3\r\n" +
					"					FROM OPTION_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT HAC\r\n" +
					"						 INNER JOIN OPTION_TEMPLATE_CATALOG_ASSIGNMENT OTCA ON HAC.OPTION_TEMPLATE_ID = OTCA.OPTION_TEMPLATE_ID\r\n" +
					"						 INNER JOIN OPTION_TEMPLATE_ASSIGNED_OPTION OTAO ON HAC.OPTION_TEMPLATE_ID = OTAO.OPTION_TEMPLATE_ID\r\n" +
					"						 INNER JOIN OPTION OPT ON OTAO.OPTION_ID = OPT.ID\r\n" +
					"						 INNER JOIN OPTION_TEMPLATE OT ON OTAO.OPTION_TEMPLATE_ID = OT.ID\r\n" +
					"					WHERE HAC.AID_STORAGE_HEARING_AID_CONFIGURATION_ID = {0}\r\n" +
					"					  AND OTCA.AID_STORAGE_CATALOG_ID = {1}\r\n" +
					"					  AND OTAO.DEFAULT_VALUE = 1\r\n", hearingAidConfigurationId, catalogId);

				// Defaults lists only options flagged DEFAULT_VALUE = 1 in a template assigned to
				// both the configuration and the catalog. SideDefaultAppliesTo is 3 minus the
				// template's ear side: side 1 gives 2, side 2 gives 1, and no side gives 3.
				IDbCommand command = CreateCommand(query, connection);
				GetDataAdapter(command).Fill(ds);
				// Renaming right after each Fill matters: Fill(DataSet) writes into a table named
				// "Table" by default, so without the rename the next query's rows would be merged
				// into this table instead of landing at the next index.
				ds.Tables[0].TableName = "Defaults";

				// Table 1 is the PublicOptionsAvailable
				string selectText = "\r\n" +
					"					SELECT OC.ID AS CategoryID,\r\n" +
					"						 	IFNULL(OC.SORT_ORDER, -1) AS CategorySortOrder,\r\n" +
					"						 	OC.STRING_TRANSLATION_KEY AS CategoryStringKey,\r\n" +
					"							OG.ID AS GroupID,\r\n" +
					"							CASE(OG.ALLOW_MULTIPLE_OPTION_SELECTION) WHEN 1 THEN 'Y' ELSE 'N' END AS GroupAllowMultipleSelection,\r\n" +
					"							CASE(OG.REQUIRE_OPTION_SELECTION) WHEN 1 THEN 'Y' ELSE 'N' END AS GroupRequireSelection,\r\n" +
					"					 		OG.NAME AS GroupDescription,\r\n" +
					"					 		OG.STRING_TRANSLATION_KEY AS GroupStringKey,\r\n" +
					"                            OG.SORT_ORDER AS GroupSortOrder,\r\n" +
					"					 		OPT.ID AS OptionID,\r\n" +
					"							OPT.CODE AS OptionAbbreviation,\r\n" +
					"							0 AS SortOrder,\r\n" +
					"						 	OPT.NAME AS OptionDescription,\r\n" +
					"							'N' AS OptionMonauralOnly,\r\n" +
					"							3 AS OptionSide,\r\n" +
					"							OG.LABEL_OPTION_LOCATION_ENUM_FLAGS AS OptionReportGroupingBitmask,\r\n" +
					"							OPT.STRING_TRANSLATION_KEY AS OptionStringKey,\r\n" +
					"							'N' AS OptionUpgradeAllowed,\r\n" +
					"							null AS OptionColor,\r\n" +
					"							null AS OptionImage\r\n" +
					"							--,null AS ImageData \r\n" +
					"					\r\n" +
					"					FROM OPTION_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT HAC\r\n" +
					"							INNER JOIN OPTION_TEMPLATE_CATALOG_ASSIGNMENT OTCA ON HAC.OPTION_TEMPLATE_ID = OTCA.OPTION_TEMPLATE_ID\r\n" +
					"							INNER JOIN OPTION_TEMPLATE_ASSIGNED_OPTION OTAO ON HAC.OPTION_TEMPLATE_ID = OTAO.OPTION_TEMPLATE_ID\r\n" +
					"							INNER JOIN OPTION OPT ON OTAO.OPTION_ID = OPT.ID\r\n" +
					"							INNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID\r\n" +
					"							INNER JOIN OPTION_GROUP_CATEGORY OC ON OG.OPTION_GROUP_CATEGORY_ID = OC.ID\r\n" +
					"							INNER JOIN OPTION_TEMPLATE OT ON OTAO.OPTION_TEMPLATE_ID = OT.ID\r\n" +
					"					WHERE HAC.AID_STORAGE_HEARING_AID_CONFIGURATION_ID = {0}\r\n" +
					"					  AND OTCA.AID_STORAGE_CATALOG_ID = {1}\r\n" +
					"					ORDER BY CategorySortOrder, GroupSortOrder, OptionAbbreviation\r\n";

				// In the case where we are returning options for a hearing aid, left or right should not be returned
				selectText = selectText.Replace("3 AS OptionSide,", "3 - IFNULL(OT.EAR_SIDE_ID, 0) AS OptionSide,");
				// The column list above repeats the shared one so that this Replace can swap the
				// fixed side 3 for the template's swapped ear side, using the same 3-minus-side
				// formula as Defaults. Replace matches the literal text exactly; if that column
				// line is reworded the swap silently does nothing and every row keeps side 3.
				// Unlike the single-query methods, the category join here is INNER, so options in
				// uncategorized groups are left out.
				query = string.Format(CultureInfo.InvariantCulture, selectText, hearingAidConfigurationId, catalogId);

				command = CreateCommand(query, connection);
				GetDataAdapter(command).Fill(ds);
				ds.Tables[1].TableName = "OptionsAvailable";

				// Table 2 is the relationships
				// We need a temp table for all options with multiselect
				const string relationshipQuery = "\r\n" +
					"					DROP TABLE IF EXISTS TEMP_OPTION_AND_GROUP;\r\n" +
					"\r\n" +
					"					CREATE TEMP TABLE TEMP_OPTION_AND_GROUP AS\r\n" +
					"					SELECT OPT.ID AS OPTION_ID,\r\n" +
					"						   OG.ALLOW_MULTIPLE_OPTION_SELECTION\r\n" +
					"					FROM OPTION OPT\r\n" +
					"						 INNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID;\r\n" +
					"\r\n" +
					"					SELECT ORT.PERMANENT_ID AS OptionRelationshipType,\r\n" +
					"						   OPT1.OPTION_ID AS OptionID1,\r\n" +
					"						   OPT2.OPTION_ID AS OptionID2,\r\n" +
					"						   CASE(OPT1.ALLOW_MULTIPLE_OPTION_SELECTION) WHEN 1 THEN 'Y' ELSE 'N' END AS GroupMultiSelect1,\r\n" +
					"						   IFNULL(OPTREL.EAR_SIDE_ID, 3) AS SideRelationshipAppliesTo,\r\n" +
					"						   CASE(OPT2.ALLOW_MULTIPLE_OPTION_SELECTION) WHEN 1 THEN 'Y' ELSE 'N' END AS GroupMultiSelect2\r\n" +
					"					FROM OPTION_RELATIONSHIP OPTREL\r\n" +
					"						INNER JOIN OPTION_RELATIONSHIP_TYPE ORT ON OPTREL.OPTION_RELATIONSHIP_TYPE_ID = ORT.ID     \r\n" +
					"						INNER JOIN TEMP_OPTION_AND_GROUP OPT1 ON OPTREL.SOURCE_OPTION_ID = OPT1.OPTION_ID  \r\n" +
					"						INNER JOIN TEMP_OPTION_AND_GROUP OPT2 ON OPTREL.TARGET_OPTION_ID = OPT2.OPTION_ID\r\n" +
					"						INNER JOIN OPTION_RELATIONSHIP_TEMPLATE_ASSIGNMENT ASN ON OPTREL.ID = ASN.OPTION_RELATIONSHIP_ID\r\n" +
					"						INNER JOIN OPTION_RELATIONSHIP_TEMPLATE TEMPL ON ASN.OPTION_RELATIONSHIP_TEMPLATE_ID = TEMPL.ID\r\n" +
					"						INNER JOIN OPTION_RELATIONSHIP_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT HASN ON TEMPL.ID = HASN.OPTION_RELATIONSHIP_TEMPLATE_ID\r\n" +
					"					WHERE HASN.AID_STORAGE_HEARING_AID_CONFIGURATION_ID = {0}\r\n";

				// The command runs three statements: it drops and rebuilds TEMP_OPTION_AND_GROUP
				// with each option's multi-select flag, then selects the relationships whose
				// template is assigned to the configuration. Only the final SELECT returns rows,
				// so its result becomes table 2. The relationship side defaults to 3 when
				// EAR_SIDE_ID is null, and the catalog id plays no part in this query.
				query = string.Format(CultureInfo.InvariantCulture, relationshipQuery, hearingAidConfigurationId);
				command = CreateCommand(query, connection);
				GetDataAdapter(command).Fill(ds);
				ds.Tables[2].TableName = "Relationships";

				// Table 3 is the options selection counts.
				// Only add them if they are supported in the database
				if (ColumnExists(connection, "OPTION_TEMPLATE", "MIN_OPTION_SELECTIONS"))
				{
					// Reached only when OPTION_TEMPLATE has a MIN_OPTION_SELECTIONS column;
					// otherwise the DataSet holds three tables and index 3 does not exist. The
					// joins yield one row per assigned option, so a group appears once for each of
					// its options in the template.
					query = string.Format(CultureInfo.InvariantCulture, @"SELECT OG.ID AS OptionGroupID
																						, OT.MIN_OPTION_SELECTIONS AS GroupMinSelectable
																						, OT.MAX_OPTION_SELECTIONS AS GroupMaxSelectable
																					FROM OPTION_TEMPLATE_HEARING_AID_CONFIGURATION_ASSIGNMENT HAC
																						INNER JOIN OPTION_TEMPLATE_CATALOG_ASSIGNMENT OTCA ON HAC.OPTION_TEMPLATE_ID = OTCA.OPTION_TEMPLATE_ID
																						INNER JOIN OPTION_TEMPLATE_ASSIGNED_OPTION OTAO ON HAC.OPTION_TEMPLATE_ID = OTAO.OPTION_TEMPLATE_ID
																						INNER JOIN OPTION OPT ON OTAO.OPTION_ID = OPT.ID
																						INNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID
																						INNER JOIN OPTION_TEMPLATE OT ON OTAO.OPTION_TEMPLATE_ID = OT.ID
																					WHERE HAC.AID_STORAGE_HEARING_AID_CONFIGURATION_ID = {0}
																					  AND OTCA.AID_STORAGE_CATALOG_ID = {1}", hearingAidConfigurationId, catalogId);

					command = CreateCommand(query, connection);
					GetDataAdapter(command).Fill(ds);
					ds.Tables[3].TableName = "SelectionLimits";
				}
			}
			finally
			{
				ReleaseConnection(connection);
			}

			// The DataSet keeps its filled rows after the connection has been released.
			return ds;
		}

		/// <summary>
		/// Checks if the specified column exists on the specified table.
		/// </summary>
		/// <param name="connection">An open IDbConnection</param>
		/// <param name="tableName">The name of the table</param>
		/// <param name="columnName">The name of the column within the table</param>
		/// <returns></returns>
		private static bool ColumnExists(IDbConnection connection, string tableName, string columnName)
		{
			// Runs on the caller's already open connection and leaves it open.
			using (IDbCommand command = connection.CreateCommand())
			{
				command.CommandText = "PRAGMA table_info('" + tableName + "')";

				using (IDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// Names are compared case-insensitively, so min_option_selections would
						// also match; a null name never matches.
						if (String.Equals(reader["name"]?.ToString(), columnName, StringComparison.OrdinalIgnoreCase))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns every option in one group, using the shared column list and the LEFT JOIN to the
		/// category.
		/// </summary>
		public override IDataReader GetOptionsForGroup(int groupID)
		{
			string query = string.Format(CultureInfo.InvariantCulture, _availableQuerySelectFields + "\r\n" +
				"\t\t\t\t\tFROM OPTION OPT\r\n" +
				"\t\t\t\t\t\t\tINNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID\r\n" +
				"\t\t\t\t\t\t\tLEFT JOIN OPTION_GROUP_CATEGORY OC ON OG.OPTION_GROUP_CATEGORY_ID = OC.ID\r\n" +
				"\t\t\t\t\tWHERE OG.ID = {0}\r\n" +
				"\t\t\t\t\tORDER BY CategorySortOrder, GroupSortOrder, OptionAbbreviation\r\n" +
				"\t\t\t\t", groupID);

			return CreateDataReader(query);
		}
		/// <summary>
		/// Returns at most the one option with that ID, in the same column layout as the other
		/// single-query methods.
		/// </summary>
		public override IDataReader GetSingleOption(int optionID)
		{
			string query = string.Format(CultureInfo.InvariantCulture, _availableQuerySelectFields + "\r\n" +
				"\t\t\t\t\tFROM OPTION OPT\r\n" +
				"\t\t\t\t\t\t\tINNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID\r\n" +
				"\t\t\t\t\t\t\tLEFT JOIN OPTION_GROUP_CATEGORY OC ON OG.OPTION_GROUP_CATEGORY_ID = OC.ID\r\n" +
				"\t\t\t\t\tWHERE OPT.ID = {0}\r\n" +
				"\t\t\t\t\tORDER BY CategorySortOrder, GroupSortOrder, OptionAbbreviation\r\n" +
				"\t\t\t\t", optionID);

			return CreateDataReader(query);
		}
		/// <summary>
		/// Sort a list of options in database storage sort order.
		/// </summary>
		/// <param name="commaSeparatedListOfAbbreviations">A comma-delimited list of option abbreviations</param>
		/// <returns></returns>
		public override DataTable SortListOfOptions(string commaSeparatedListOfAbbreviations)
		{
			// Unlike GetOptionSelectionData, this DataSet takes the current UI culture as its
			// locale.
			DataSet optionList = new DataSet() { Locale = CultureInfo.CurrentUICulture };
			IDbConnection connection = EstablishConnection();
			try
			{
				// Each abbreviation gets its own parameter, @code0, @code1 and so on, so the codes
				// are sent as values rather than spliced into the SQL text.
				List<string> abbreviations = SplitAbbreviationList(commaSeparatedListOfAbbreviations);
				List<string> parameterNames = new List<string>();
				for (int i = 0; i < abbreviations.Count; i++)
				{
					parameterNames.Add("@code" + i.ToString(CultureInfo.InvariantCulture));
				}

                // The IN list holds only parameter names, such as "@code0, @code1" for two codes;
                // rows come back in database sort order, not in the order given.
                string query = string.Format(CultureInfo.InvariantCulture, _availableQuerySelectFields + "\r\n" +
				"\t\t\t\t\tFROM OPTION OPT\r\n" +
				"\t\t\t\t\t\t\tINNER JOIN OPTION_GROUP OG ON OPT.OPTION_GROUP_ID = OG.ID\r\n" +
				"\t\t\t\t\t\t\tLEFT JOIN OPTION_GROUP_CATEGORY OC ON OG.OPTION_GROUP_CATEGORY_ID = OC.ID\r\n" +
				"\t\t\t\t\tWHERE OPT.CODE IN ({0})\r\n" +
				"\t\t\t\t\tORDER BY CategorySortOrder, GroupSortOrder, OptionAbbreviation\r\n" +
				"\t\t\t\t", string.Join(", ", parameterNames));

				IDbCommand command = CreateCommand(query, connection);
				for (int i = 0; i < abbreviations.Count; i++)
				{
					IDbDataParameter parameter = command.CreateParameter();
					parameter.ParameterName = parameterNames[i];
					parameter.Value = abbreviations[i];
					command.Parameters.Add(parameter);
				}
				// Codes with no matching option produce no row, and a duplicated code still yields
				// each matching option only once, since IN only tests membership.
				GetDataAdapter(command).Fill(optionList);
				optionList.Tables[0].TableName = "RowsForSorting";
			}
			finally
			{
				ReleaseConnection(connection);
			}

			// The table is looked up by the name just given to it, which is the only table in this
			// DataSet.
			return optionList.Tables["RowsForSorting"];
		}

		/// <summary>
		/// Splits a comma-delimited list of option abbreviations (optionally single-quoted) into its values.
		/// </summary>
		private static List<string> SplitAbbreviationList(string list)
		{
			List<string> values = new List<string>();
			// Null, empty or all-whitespace input gives an empty list without scanning.
			if (string.IsNullOrWhiteSpace(list))
			{
				return values;
			}

			StringBuilder current = new StringBuilder();
			bool inQuotes = false;
			for (int i = 0; i < list.Length; i++)
			{
				char c = list[i];
				// Inside quotes, two quotes in a row stand for one literal quote; any other quote
				// opens or closes quoting. For example 'A', B ,'O''K' splits into A, B and O'K.
				if (c == '\'')
				{
					if (inQuotes && i + 1 < list.Length && list[i + 1] == '\'')
					{
						current.Append('\'');
						i++;
					}
					else
					{
						inQuotes = !inQuotes;
					}
				}
				else if (!inQuotes && c == ',')
				{
					// A comma outside quotes ends the current value, so a trailing comma adds an
					// empty final value: "A," gives A and an empty string.
					values.Add(current.ToString());
					current.Clear();
				}
				else if (inQuotes || !char.IsWhiteSpace(c))
				{
					// Whitespace outside quotes is dropped anywhere, not just at the ends, so A B
					// becomes AB; inside quotes it is kept.
					current.Append(c);
				}
			}
			// The last value has no comma after it, so it is added here; an unclosed quote keeps
			// the rest of the text, commas included, in this value.
			values.Add(current.ToString());
			return values;
		}
		#endregion
	}
}
