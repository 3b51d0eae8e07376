/*
 * Supplies the SQLite pieces for option selection: a database factory for the SQLite catalog file,
 * and the SQL text used to list the options available for a catalog item. GetAvailableOptionsQuery
 * picks one of two templates and fills their numbered placeholders with string.Format under the
 * invariant culture, so the ids are written as plain digits. The lcstring argument becomes the
 * body of the lcbot common table expression, so it must be a complete SELECT that returns
 * lifecycle values. All arguments are placed into the SQL text as literals, not bound as command
 * parameters.
 */
using System.Globalization;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
  [global::System.Serializable]
  [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
  public class SQLiteAudiologyOptionSelectionData : SqlAudiologyOptionSelectionData
  {
    /// <summary>
    /// Returns a new, already initialized SQLiteDatabaseFactory on every call; a null or empty
    /// additionalData falls back to the factory's default connection string.
    /// </summary>
    public override IDatabaseFactory GetDatabaseFactory(string additionalData)
    {
      var databaseFactory = new SQLiteDatabaseFactory();
      databaseFactory.Initialize(additionalData);
      return databaseFactory;
    }
    protected override string GetAvailableOptionsQuery(bool includeInternalUseOptions, string lcstring, int catalogItemId, int catalogEditionId, int styleId)
    {
      // With internal-use options included, the catalog-edition and style filter is skipped, and
      // catalogEditionId and styleId are not used at all.
      if (includeInternalUseOptions)
      {
        // Fills {0} with the lifecycle subquery and {1} with the catalog item id; for example,
        // catalogItemId 42 yields apm.[CATALOGITEM]=42.
        return string.Format(CultureInfo.InvariantCulture, _optionsQuery, lcstring, catalogItemId);
      }

      // Also fills {2} and {3} inside the cepox expression, which narrows the result to options
      // listed for that catalog edition and style.
      return string.Format(CultureInfo.InvariantCulture, _optionsQuery2,
        lcstring, catalogItemId, catalogEditionId, styleId);

    }

    /// <summary>
    /// Walks from the package map through packages and package items to the options and their
    /// groups; the inner joins drop any row without a matching package, item, option or group. The
    /// left joins keep options that have no category sort order or report grouping, and those
    /// columns then come back null. SortOrder is the group order times 1000 plus the option order,
    /// with null counted as 0; group 3 with option 7 gives 3007. The query itself has no ORDER BY.
    /// Any literal brace added to this text must be doubled, because it passes through
    /// string.Format.
    /// </summary>
    private string _optionsQuery = @"
			with lcbot as ({0})
			select
				  pog.[PRODUCTOPTIONCATEGORY] as CategoryID,      
				  mfgogcso.[SORTORDER] as CategorySortOrder,      
				  pog.[ID] as GroupID,      
				  pog.[ALLOWMULTIPLESELECTION] as GroupAllowMultipleSelection,      
				  pog.[REQUIRESELECTION] as GroupRequireSelection,      
				  pog.[DESCRIPTION] as GroupDescription,      
				  po.[ID] as OptionID,      
				  po.[CODE] as OptionAbbreviation,      
				  ifnull(pog.[SORTORDER],0)*1000 + ifnull(po.[SORTORDER],0) AS SortOrder,
				  po.[DESCRIPTION] as OptionDescription,      
				  po.[MONAURALONLY] as OptionMonauralOnly,      
				  api.[SIDE] as OptionSide,      
				  mfgoggrg.[REPORTGROUPINGBITMASK] as OptionReportGroupingBitmask,      
				  po.[UPGRADEALLOWED] as OptionUpgradeAllowed,      
				  po.[RGB] as OptionColor,      
				  po.[IMAGE] as OptionImage
			from availablepackagemap apm
				 inner join availablepackage ap on ap.ID = apm.[AVAILABLEPACKAGE]
				 inner join availablepackageitem api on api.[AVAILABLEPACKAGE] = ap.[ID]   
				 inner join productoption po on po.[ID] = api.[PRODUCTOPTION]     
				 inner join productoptiongroup pog on pog.[ID] = po.[PRODUCTOPTIONGROUP]
				 left join mfgoptiongroupcategorysortorder mfgogcso on mfgogcso.[OPTIONGROUPCATEGORY] = pog.[PRODUCTOPTIONCATEGORY]     
				 left join mfgoptiongroupreportgrouping mfgoggrg on mfgoggrg.[OPTIONGROUP] = po.[PRODUCTOPTIONGROUP]    
			where 
				 apm.[CATALOGITEM]={1} and
				 apm.[LIFECYCLE] in lcbot and 
				 ap.[LIFECYCLE] in lcbot and 
			     api.[LIFECYCLE] in lcbot";

    /// <summary>
    /// Same column list and joins as _optionsQuery, with one extra rule: po.[ID] must be in cepox,
    /// the options recorded for the given catalog edition and style.
    /// </summary>
    private string _optionsQuery2 = @"
			with 
			lcbot as ({0}),
			cepox as (select cepo.[PRODUCTOPTION] from catalogexternalproductoption cepo where cepo.[CATALOGEDITION]={2} and cepo.[STYLE]={3})
			select
				  pog.[PRODUCTOPTIONCATEGORY] as CategoryID,      
				  mfgogcso.[SORTORDER] as CategorySortOrder,      
				  pog.[ID] as GroupID,      
				  pog.[ALLOWMULTIPLESELECTION] as GroupAllowMultipleSelection,      
				  pog.[REQUIRESELECTION] as GroupRequireSelection,      
				  pog.[DESCRIPTION] as GroupDescription,      
				  po.[ID] as OptionID,      
				  po.[CODE] as OptionAbbreviation,      
				  ifnull(pog.[SORTORDER],0)*1000 + ifnull(po.[SORTORDER],0) AS SortOrder,
				  po.[DESCRIPTION] as OptionDescription,      
				  po.[MONAURALONLY] as OptionMonauralOnly,      
				  api.[SIDE] as OptionSide,      
				  mfgoggrg.[REPORTGROUPINGBITMASK] as OptionReportGroupingBitmask,      
				  po.[UPGRADEALLOWED] as OptionUpgradeAllowed,      
				  po.[RGB] as OptionColor,      
				  po.[IMAGE] as OptionImage
			from availablepackagemap apm
				 inner join availablepackage ap on ap.ID = apm.[AVAILABLEPACKAGE]
				 inner join availablepackageitem api on api.[AVAILABLEPACKAGE] = ap.[ID]   
				 inner join productoption po on po.[ID] = api.[PRODUCTOPTION] 
				 inner join productoptiongroup pog on pog.[ID] = po.[PRODUCTOPTIONGROUP] 				 
				 left join mfgoptiongroupcategorysortorder mfgogcso on mfgogcso.[OPTIONGROUPCATEGORY] = pog.[PRODUCTOPTIONCATEGORY]     
				 left join mfgoptiongroupreportgrouping mfgoggrg on mfgoggrg.[OPTIONGROUP] = po.[PRODUCTOPTIONGROUP]
			where 	
				apm.[CATALOGITEM]={1} and
				apm.[LIFECYCLE] in lcbot and
				api.[LIFECYCLE] in lcbot and
				ap.[LIFECYCLE] in lcbot and		
				po.[ID] in cepox";

  }
}
