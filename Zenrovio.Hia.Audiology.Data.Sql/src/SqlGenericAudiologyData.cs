/*
 * Reads naming, power-rating and picture data for hearing-instrument catalogs by building SQL text
 * and handing it to the inherited CreateDataReader, returning that reader unchanged. Every query
 * formats its integer arguments with the invariant culture, so numbers are written the same way
 * whatever the current locale is. The two instrument-picture methods differ only in the image-type
 * number they pass to one shared helper. That helper either filters by a known instrument ID or,
 * given -1, matches the instrument by the configuration's family, style and matrix. Slope matching
 * follows one rule wherever it appears: a null or empty slope matches rows whose slope is null or
 * empty, and the option-selection class only declares its members abstract for subclasses to
 * supply.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;

using Zenrovio.Hia.Audiology.Definition;

using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
	[Obfuscation(Exclude=true, ApplyToMembers=false)]
	public abstract class SqlAudiologyNamingData : SqlGenericDataBase, IAudiologyNamingData
    {

        /// <summary>
        /// Returns one row per circuit feature item stored under the given package; a package with
        /// no items matches no rows.
        /// </summary>
        public IDataReader LookupCircuitFeaturesForOnePackage(int circuitFeaturePackageID)
        {
            string query = string.Format(CultureInfo.InvariantCulture, 
                       "SELECT CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATURE FROM CIRCUITFEATUREPACKAGEITEM\t"
                    + "WHERE CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATUREPACKAGE={0}", circuitFeaturePackageID);

            return this.CreateDataReader(query);
        }


        /// <summary>
        /// Reaches the catalog edition through the include row's join, so an include ID that does
        /// not exist, or whose edition row is absent, matches nothing.
        /// </summary>
        public IDataReader LookupUntranslatedCatalogNameForProductLineInclude(int productLineIncludeID)
        {
            string query = string.Format(CultureInfo.InvariantCulture, 
                "SELECT CATALOGEDITION.NAME FROM CATALOGEDITION " +
                "INNER JOIN PRODUCTLINEINCLUDE ON CATALOGEDITION.ID = PRODUCTLINEINCLUDE.CATALOGEDITION " +
                "WHERE PRODUCTLINEINCLUDE.ID={0}", productLineIncludeID);

            return this.CreateDataReader(query);
        }


        /// <summary>
        /// Reads the same column as the include lookup above but is keyed directly on the catalog
        /// edition ID, so no join is needed.
        /// </summary>
        public IDataReader LookupUntranslatedCatalogNameForCatalogID(int catalogID)
        {
            string query = string.Format(CultureInfo.InvariantCulture,
                "SELECT CATALOGEDITION.NAME FROM CATALOGEDITION " +
                "WHERE ID={0}", catalogID);

            return this.CreateDataReader(query);
        }


        /// <summary>
        /// Returns the master product line ID, not its name; passing that ID to
        /// LookupMasterProductLineName gives the name.
        /// </summary>
        public IDataReader LookupMasterProductLineForProductLineInclude(int productLineIncludeID)
        {

            string query = string.Format(CultureInfo.InvariantCulture,
                "SELECT PRODUCTLINEINCLUDE.MASTERPRODUCTLINE FROM PRODUCTLINEINCLUDE " +
                "WHERE PRODUCTLINEINCLUDE.ID={0}", productLineIncludeID);

            return this.CreateDataReader(query);
        }


        public IDataReader LookupDesignGroupName(int designGroupID)
        {
            string query = string.Format(CultureInfo.InvariantCulture, 
                "SELECT DESIGNGROUP.NAME FROM DESIGNGROUP WHERE DESIGNGROUP.ID={0}", designGroupID);

            return this.CreateDataReader(query);
        }

        public IDataReader LookupProductFamilyName(int productFamilyID)
        {
            string query = string.Format(CultureInfo.InvariantCulture, 
                "SELECT PRODUCTFAMILY.NAME FROM PRODUCTFAMILY WHERE PRODUCTFAMILY.ID={0}", productFamilyID);

            return this.CreateDataReader(query);
        }


        public IDataReader LookupMasterProductLineName(int masterProductLineID)
        {
            string query = string.Format(CultureInfo.InvariantCulture,
                "SELECT MASTERPRODUCTLINE.NAME FROM MASTERPRODUCTLINE WHERE MASTERPRODUCTLINE.ID={0}", masterProductLineID);

            return this.CreateDataReader(query);
        }



		/// <summary>
		/// Returns catalog group IDs for instruments that match family, peak output, gain and style
		/// and whose catalog item has the given product line, restricted to the catalog group type
		/// fixed in the WHERE clause. The slope argument is not part of this format call; it is
		/// appended afterwards because the shape of its condition depends on its value.
		/// </summary>
		public IDataReader LookupPowerRating(int productFamilyID, int peakOutput, int gain, string slope, int style, int productLine)
		{
			string query = string.Format(CultureInfo.InvariantCulture, 
                                                 "SELECT CATALOGGROUP.ID "
                                               + "FROM (HEARINGINSTRUMENT INNER JOIN CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) INNER JOIN (CATALOGGROUPTYPE INNER JOIN (CATALOGGROUPITEM INNER JOIN CATALOGGROUP ON CATALOGGROUPITEM.CATALOGGROUP = CATALOGGROUP.ID) ON CATALOGGROUPTYPE.ID = CATALOGGROUP.CATALOGGROUPTYPE) "
                                               + "ON CATALOGITEM.ID = CATALOGGROUPITEM.CATALOGITEM "
                                               + "WHERE "
                                               + "    CATALOGGROUPTYPE.ID=21 AND "
                                               + "HEARINGINSTRUMENT.PRODUCTFAMILY={0} AND "
                                               + "HEARINGINSTRUMENT.PEAKOUTPUT={1} AND "
                                               + "HEARINGINSTRUMENT.GAIN={2} AND "
                                               + "HEARINGINSTRUMENT.STYLE={3} AND "
                                               + "CATALOGITEM.PRODUCTLINE={4}", 
                                               productFamilyID, peakOutput, gain, style, productLine);

            // An empty slope means "none" and is matched like a missing slope.
            if (slope == null || slope.Length == 0)
            {
                query += " AND (HEARINGINSTRUMENT.SLOPE IS NULL OR HEARINGINSTRUMENT.SLOPE=\"\") ";
            }
            else
            {
                // Each double quote in the slope is doubled, so a value such as 6"dB is written as
                // 6""dB inside the quoted literal, and the literal closes at the quote the code
                // adds.
                query += string.Format(CultureInfo.InvariantCulture, " AND HEARINGINSTRUMENT.SLOPE=\"{0}\" ", slope.Replace("\"", "\"\""));
            }

            return this.CreateDataReader(query);
        }

        /// <summary>
        /// Large and small pictures share one helper; this method passes image type 1 and the small
        /// variant passes 2, and the helper writes that number into the INSTRUMENTIMAGETYPE filter.
        /// </summary>
        public IDataReader GetHearingInstrumentPictureLarge(AudiologyInstrumentConfig config, int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage)
        {
            return GetHearingInstrumentPicture_Common(config, hearingInstrumentID, designGroupID, circuitFeaturePackageID, sideOfImage, 1);
        }

        public IDataReader GetHearingInstrumentPictureSmall(AudiologyInstrumentConfig config, int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage)
        {
            return GetHearingInstrumentPicture_Common(config, hearingInstrumentID, designGroupID, circuitFeaturePackageID, sideOfImage, 2);
        }

        /// <summary>
        /// Builds the query from two parts: a fixed part that filters by design group, circuit
        /// feature package, image side and image type, and a suffix beginning with AND that selects
        /// the hearing instrument. A hearingInstrumentID of -1 means the instrument is matched by
        /// configuration values instead of by ID.
        /// </summary>
        private IDataReader GetHearingInstrumentPicture_Common(AudiologyInstrumentConfig config, int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage, int instrumentImageType)
        {
            string sqlWhereClause;

            if (hearingInstrumentID == -1)
            {
                /*
                 * There was no hearing instrument in the AudiologyInstrumentConfig.  We
                 * attempt to match the hearing instrument to the AIC parameters and we
                 * provide appropriate constraints in the where clause
                 */
                Matrix matrix;
                // A missing matrix is replaced by output 0, gain 0 and an empty slope, so the
                // query then looks for instruments with peak output 0, gain 0 and a null or empty
                // slope instead of failing on the null.
                if (null == config.Matrix)
                {
                    matrix = new Matrix(0, 0, "");
                }
                else
                {
                    matrix = config.Matrix;
                }

                sqlWhereClause = string.Format(CultureInfo.InvariantCulture, 
                    " AND HEARINGINSTRUMENT.PRODUCTFAMILY={0} " +
                    "AND HEARINGINSTRUMENT.STYLE={1} " +
                    "AND HEARINGINSTRUMENT.PEAKOUTPUT={2} " +
                    "AND HEARINGINSTRUMENT.GAIN={3} "
                    ,config.ProductFamilyID, 
                     config.StyleID, 
                     matrix.Output,
                     matrix.Gain);

                // An empty slope means "none" and is matched like a missing slope.
                string slope = matrix.Slope;
                if (slope == null || slope.Length == 0)
                {
                    sqlWhereClause += " AND (HEARINGINSTRUMENT.SLOPE IS NULL OR HEARINGINSTRUMENT.SLOPE=\"\") ";
                }
                else
                {
                    sqlWhereClause += string.Format(CultureInfo.InvariantCulture," AND HEARINGINSTRUMENT.SLOPE=\"{0}\" ", slope.Replace("\"", "\"\""));
                }

                // In this branch the caller's design group and circuit feature package arguments
                // are replaced by the configuration's values. This must happen before the main
                // query is formatted below, because that query reads both variables.
                designGroupID = config.DesignGroupID;
                circuitFeaturePackageID = config.CircuitFeaturePackageID;
            }
            else
            {
                sqlWhereClause = string.Format(CultureInfo.InvariantCulture, " AND HEARINGINSTRUMENT.ID={0} ", hearingInstrumentID);
            }

            int instrumentImageMapSide;
            // Only Binaural maps to 2; every other Side value maps to 1.
            if (sideOfImage == Side.Binaural)
            {
                instrumentImageMapSide = 2;  // 2 in the sql table means "both sides"
            }
            else
            {
                instrumentImageMapSide = 1;  // 1 in the sql table means "just one side"
            }

            string query =
                            string.Format(CultureInfo.InvariantCulture, 
                                "SELECT INSTRUMENTIMAGE.IMAGE AS IMAGE " 
                               +"FROM INSTRUMENTIMAGE INNER JOIN (((HEARINGINSTRUMENT INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT) INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN) INNER JOIN AUDIOLOGYINSTRUMENTIMAGEMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTIMAGEMAP.AUDIOLOGYINSTRUMENT) ON INSTRUMENTIMAGE.ID = AUDIOLOGYINSTRUMENTIMAGEMAP.INSTRUMENTIMAGE " 
                               +" WHERE DESIGN.DESIGNGROUP={0} AND AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE={1} AND AUDIOLOGYINSTRUMENTIMAGEMAP.SIDE={2} AND AUDIOLOGYINSTRUMENTIMAGEMAP.INSTRUMENTIMAGETYPE={3} ",
                               designGroupID, circuitFeaturePackageID, instrumentImageMapSide, instrumentImageType);

            // The suffix begins with AND, so it can follow the fixed WHERE conditions directly;
            // for the large picture with hearingInstrumentID 42 the query ends in
            // "INSTRUMENTIMAGETYPE=1  AND HEARINGINSTRUMENT.ID=42 ".
            query += sqlWhereClause;

            // The reader is opened with CommandBehavior.SingleRow, the ADO.NET hint that one row
            // is expected, so when several images match, only the first is meant to be read.
            return (this.CreateDataReader(query, CommandBehavior.SingleRow));
        }

        /// <summary>
        /// Finds the image through the hearing-instrument image map by side, product family and
        /// style, without naming a specific instrument, design or circuit feature package.
        /// </summary>
        public IDataReader GetEarmoldPictureData( int productFamily, 
                                                  int style,
                                                  Side    sideOfImage 
                                                 )
        {
            int instrumentImageMapSide; //the LHS or RHS of a pair of earmolds
            if (sideOfImage == Side.Binaural)
            {
                instrumentImageMapSide = 2;  // 2 in the sql table means "both sides"
            }
            else
            {
                instrumentImageMapSide = 1;  // 1 in the sql table means "just one side"
            }

            string query = string.Format(CultureInfo.InvariantCulture, 
                          "SELECT INSTRUMENTIMAGE.IMAGE " 
                        + " FROM INSTRUMENTIMAGE RIGHT JOIN (HEARINGINSTRUMENT LEFT JOIN HEARINGINSTRUMENTIMAGEMAP ON HEARINGINSTRUMENT.ID = HEARINGINSTRUMENTIMAGEMAP.HEARINGINSTRUMENT) ON INSTRUMENTIMAGE.ID = HEARINGINSTRUMENTIMAGEMAP.INSTRUMENTIMAGE " 
                        + " Where "
                        + "HEARINGINSTRUMENTIMAGEMAP.SIDE = {0} "
                        + "and HEARINGINSTRUMENT.PRODUCTFAMILY = {1} "
                        + "and HEARINGINSTRUMENT.STYLE = {2};"

                       ,instrumentImageMapSide, productFamily, style);
                                              
            return (this.CreateDataReader(query, CommandBehavior.SingleRow));
        }


        /// <summary>
        /// This overload is keyed on a product option and reaches the image through the
        /// product-option style image map instead of the hearing-instrument map.
        /// </summary>
        public IDataReader GetEarmoldPictureData(int optionKey)
        {
            // This has to return one image only, hence "TOP 1"
            string query = string.Format(CultureInfo.InvariantCulture,
                          "SELECT top 1 INSTRUMENTIMAGE.IMAGE "
                        + " FROM INSTRUMENTIMAGE RIGHT JOIN PRODUCTOPTIONSTYLEIMAGEMAP ON INSTRUMENTIMAGE.ID = PRODUCTOPTIONSTYLEIMAGEMAP.INSTRUMENTIMAGE "
                        + " Where "
                        + "PRODUCTOPTIONSTYLEIMAGEMAP.PRODUCTOPTION = {0};"
                       , optionKey);

            return (this.CreateDataReader(query, CommandBehavior.SingleRow));
        }

    }


	/// <summary>
	/// Every member of the option-selection contract is left abstract, so a subclass must implement
	/// all of them before it can be instantiated; like the naming class, it inherits
	/// SqlGenericDataBase.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=false)]
	public abstract class SqlXanoOptionSelectionData : SqlGenericDataBase, IXanoOptionSelectionData
	{
        public abstract IDataReader GetAllOptions();

        /// <summary>
        /// Circuit feature IDs are passed here as one comma-separated string, but the next method
        /// takes them as an int array, so a caller passing IDs from one form to the other must
        /// convert them.
        /// </summary>
        public abstract IDataReader GetCircuitFeatureIDsFromOptionIDs(string commaSeparatedOptionIDList);

        public abstract IDataReader GetCircuitFeaturePackageIDFromCircuitFeatureIDs(int[] circuitFeatureIDs);

        public abstract IDataReader GetCircuitFeaturesWithinCircuitFeaturePackage(int circuitFeaturePackageID);

        public abstract DataSet GetDefaultOptions(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope);

        public abstract IDataReader GetOptionBase64Image(int optionID);

        public abstract IDataReader GetOptionByOptionAbbreviation(string optionAbbreviation);

        public abstract DataTable GetOptionPropertyImages(string optionValueIDs);

        public abstract DataSet GetOptionSelectionData(int catalogId, int hearingAidConfigurationId);

        public abstract IDataReader GetOptionsForGroup(int groupID);

        public abstract string GetPartNumber(AudiologyInstrumentConfig aiConfig, int caseColorOptionID);

        public abstract IDataReader GetSingleOption(int optionID);

        public abstract DataTable SortListOfOptions(string commaSeparatedListOfAbbreviations);

        public abstract int TranslateCircuitFeaturePackageFromOptionLookup(int productFamilyID, int styleID, int mappedCircuitFeaturePackageID);
    }
}
