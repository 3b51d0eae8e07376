/*
 * Looks up the instruments that one product line's catalog edition offers for a target product
 * family, style, peak output, gain and circuit feature package. GetRemappedProductFamilyBrandInfo
 * formats the integer criteria into ProductFamilyBrandConversionQuery. It then fills a DataSet
 * through a connection from the base class and returns the first table, releasing the connection
 * in a finally block.
 */
using System.Data;
using System.Globalization;
using System.Reflection;
using Zenrovio.Framework.Data.Sql;


namespace Zenrovio.Hia.Audiology.Data.Sql
{
    #region SqlAudiologyProductFamilyBrandConversion

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlAudiologyProductFamilyBrandConversion : SqlGenericDataBase, IAudiologyProductFamilyBrandConversion
    {
        #region Query Constants

        /// <summary>
        /// The two PRODUCTLINEINCLUDE aliases join on CATALOGEDITION, so {0} only picks the old
        /// line's edition. Rows then come from every product line in that edition, narrowed by the
        /// hearing instrument filters {1} to {4} and the package {5}.
        /// </summary>
        private const string ProductFamilyBrandConversionQuery =
            @"SELECT PRODUCTLINEINCLUDE_NEW.ID AS PRODUCTLINE
				   , DESIGN.DESIGNGROUP AS DESIGNGROUP
				   , AUDIOLOGYENGINEERINGMAP.ENGINEERINGINSTRUMENT AS ENGINEERINGINSTRUMENTID
				   , AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE AS CFP
			FROM PRODUCTLINEINCLUDE AS PRODUCTLINEINCLUDE_OLD
				 INNER JOIN PRODUCTLINEINCLUDE AS PRODUCTLINEINCLUDE_NEW ON PRODUCTLINEINCLUDE_OLD.CATALOGEDITION = PRODUCTLINEINCLUDE_NEW.CATALOGEDITION 
				 INNER JOIN CATALOGITEM ON PRODUCTLINEINCLUDE_NEW.ID = CATALOGITEM.PRODUCTLINE
				 INNER JOIN HEARINGINSTRUMENT ON CATALOGITEM.HEARINGINSTRUMENT = HEARINGINSTRUMENT.ID
				 INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT
				 INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN
				 INNER JOIN AUDIOLOGYENGINEERINGMAP ON AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYENGINEERINGMAP.AUDIOLOGYINSTRUMENT 
			WHERE PRODUCTLINEINCLUDE_OLD.ID = {0}
				  AND HEARINGINSTRUMENT.PRODUCTFAMILY = {1}
				  AND HEARINGINSTRUMENT.STYLE = {2}
				  AND HEARINGINSTRUMENT.PEAKOUTPUT = {3}
				  AND HEARINGINSTRUMENT.GAIN = {4}
				  AND AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE = {5}";

        #endregion

        #region IAudiologyProductFamilyBrandConversion Members

        /// <summary>
        /// Placeholders {0} to {5} take FromProductLineInclude, ToProductFamilyID, StyleID,
        /// PeakOutput, Gain and newCircuitFeaturePackage in that order, so every returned CFP value
        /// equals newCircuitFeaturePackage.
        /// </summary>
        public DataTable GetRemappedProductFamilyBrandInfo(int FromProductFamilyID, int ToProductFamilyID, int StyleID, int PeakOutput,
                                                           int Gain, int CircuitFeaturePackage, int newCircuitFeaturePackage, int FromProductLineInclude)
        {
            // With the invariant locale, the DataSet's comparisons and formatting do not depend on
            // the machine culture.
            DataSet dataSet = new DataSet
            {
                Locale = CultureInfo.InvariantCulture
            };

            // execute remapping query....
            string query = string.Format(CultureInfo.InvariantCulture, ProductFamilyBrandConversionQuery, 
                FromProductLineInclude, ToProductFamilyID, StyleID, PeakOutput, Gain,
                newCircuitFeaturePackage);

            // The connection is obtained before try, so ReleaseConnection runs only once a
            // connection exists, and it still runs if Fill throws.
            IDbConnection conn = EstablishConnection();

            try
            {
                IDbCommand command = CreateCommand(query, conn);
                IDataAdapter adapter = GetDataAdapter(command);

                adapter.Fill(dataSet);
            }
            finally
            {
                ReleaseConnection(conn);
            }

            // Only the first table is returned; this relies on the single Fill having added a
            // table for the result.
            return dataSet.Tables[0];
        }
        #endregion
    }

    #endregion
}
