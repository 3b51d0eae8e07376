/*
 * Supplies the repair-selection readers by running read-only SELECTs over the recommend tables for
 * answers, products, styles, questions and colour-swatch images. Each method returns an open
 * single-result IDataReader, and the class keeps no state between calls. Four of the five hand
 * their SQL to the inherited CreateDataReader. The style-modification query instead binds the
 * catalog ID as a command parameter on a connection it establishes itself.
 */
namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System.Data;
    using System.Globalization;
    using System.Reflection;
    using Zenrovio.Framework.Data.Sql;

    /// <summary>
    /// Generic internal repair tools data structure.
    /// </summary>
    [Obfuscation( Exclude = true, ApplyToMembers = false )]
    public abstract class SqlRepairSelectionData : SqlGenericDataBase, IRepairSelectionData
    {
        #region Methods
        #region Public

        /// <summary>
        /// Gets the circuit repair modifications list.
        /// </summary>
        /// <returns>Circuit repair modifications</returns>
        public IDataReader GetCircuitRepairModifications()
        {
            // Reads every RECOMMENDANSWER row, sorted by question and then value, with the same
            // columns as the answer query of the recommend data.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  a.ID,
                    a.NAME,
                    a.VALUE,
                    a.DEFAULT,
                    a.RECOMMENDQUESTION
            FROM RECOMMENDANSWER a
            ORDER BY a.RECOMMENDQUESTION, a.VALUE" );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the style repair modifications.
        /// </summary>
        /// <param name="catalogID">The catalog ID.</param>
        /// <returns>Data</returns>
        public IDataReader GetStyleRepairModifications( int catalogID )
        {
            // Selects recommend products mapped to a product family that has a hearing instrument
            // in a catalog item of a product line included in the edition, highest VALUE first.
            // The @CatalogID placeholder stays in the text, because string.Format has no arguments
            // here and passes it through unchanged.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  p.ID,
                    p.NAME,
                    p.VALUE
            FROM RECOMMENDPRODUCT p
            WHERE p.ID IN ( SELECT DISTINCT RECOMMENDPRODUCTFAMILYMAP.RECOMMENDPRODUCT
                            FROM CATALOGEDITION 
                            INNER JOIN ((PRODUCTFAMILY 
                            INNER JOIN  (PRODUCTLINEINCLUDE 
                            INNER JOIN  (HEARINGINSTRUMENT 
                            INNER JOIN   CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) 
                                                     ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE)
                                                     ON PRODUCTFAMILY.ID = HEARINGINSTRUMENT.PRODUCTFAMILY)
                            INNER JOIN RECOMMENDPRODUCTFAMILYMAP ON PRODUCTFAMILY.ID = RECOMMENDPRODUCTFAMILYMAP.PRODUCTFAMILY) 
                                                                 ON CATALOGEDITION.ID = PRODUCTLINEINCLUDE.CATALOGEDITION
                            WHERE CATALOGEDITION.ID = @CatalogID   )
            ORDER BY p.VALUE DESC" );

            // The catalog ID goes in as a parameter; the reader closes the connection it opens.
            IDbCommand command = CreateCommand( sql, EstablishConnection() );
            // The parameter is created by the command itself so it suits the command's provider,
            // and its name must match the @CatalogID placeholder in the SQL.
            IDbDataParameter catalog = command.CreateParameter();
            catalog.ParameterName = "@CatalogID";
            // The integer is bound as a value rather than written into the text; for example,
            // catalogID 12 travels alongside the query instead of being spliced into it.
            catalog.Value = catalogID;
            command.Parameters.Add( catalog );
            // The connection stays open while rows are read and closes only when the caller closes
            // or disposes the reader.
            return command.ExecuteReader( CommandBehavior.SingleResult | CommandBehavior.CloseConnection );
        }

        /// <summary>
        /// Gets the repair styles.
        /// </summary>
        /// <param name="catalogID">The catalog ID.</param>
        /// <returns>Data</returns>
        public IDataReader GetStyles( int catalogID )
        {
            // Works like the recommend style query but without a product-type filter. It returns
            // any recommend style mapped to a STYLE used by a hearing instrument in the edition's
            // catalog items, in SORTORDER sequence, and both images are required.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  s.ID,
                    s.NAME,
                    ii1.IMAGE AS DEFAULTIMAGE,
                    ii2.IMAGE AS INTHEEARIMAGE
            FROM (RECOMMENDSTYLE s
            INNER JOIN INSTRUMENTIMAGE ii1 ON s.DEFAULTIMAGE = ii1.ID)
            INNER JOIN INSTRUMENTIMAGE ii2 ON s.INTHEEARIMAGE = ii2.ID
            WHERE s.ID IN ( SELECT DISTINCT RECOMMENDSTYLESTYLEMAP.RECOMMENDSTYLE
                            FROM CATALOGEDITION 
                            INNER JOIN ((STYLE 
                            INNER JOIN  (PRODUCTLINEINCLUDE 
                            INNER JOIN  (HEARINGINSTRUMENT 
                            INNER JOIN   CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) 
                                                     ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE)
                                                     ON STYLE.ID = HEARINGINSTRUMENT.STYLE)
                            INNER JOIN RECOMMENDSTYLESTYLEMAP ON STYLE.ID = RECOMMENDSTYLESTYLEMAP.STYLE) 
                                                              ON CATALOGEDITION.ID = PRODUCTLINEINCLUDE.CATALOGEDITION
                            WHERE CATALOGEDITION.ID = {0}   )
            ORDER BY s.SORTORDER", catalogID );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the volume control settings.
        /// </summary>
        /// <returns>Volume Control Settings</returns>
        public IDataReader GetVolumeControlSettings()
        {
            // Reads the RECOMMENDQUESTION rows with their image in SORTORDER sequence; a question
            // without a matching image row is left out.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  q.ID,
                    q.NAME,
                    ii.IMAGE
            FROM RECOMMENDQUESTION q
            INNER JOIN INSTRUMENTIMAGE ii ON q.INSTRUMENTIMAGE = ii.ID
            ORDER BY q.SORTORDER" );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the warranties.
        /// </summary>
        /// <returns>Warranties</returns>
        public IDataReader GetWarranties()
        {
            // Reads swatch rows with only the full image, sorted by style and then SORTORDER so
            // each style's rows come together.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  scsi.ID,
                    scsi.NAME,
                    scsi.RECOMMENDSTYLE,
                    ii.IMAGE,
					scsi.SORTORDER
            FROM RECOMMENDSTYLECOLORSWATCHIMAGE scsi
            INNER JOIN INSTRUMENTIMAGE ii ON scsi.INSTRUMENTIMAGE = ii.ID
            ORDER BY scsi.RECOMMENDSTYLE, scsi.SORTORDER" );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }
        #endregion
        #endregion
    }
}
