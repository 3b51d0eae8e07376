/*
 * Builds read-only SQL queries for the recommend tool and passes each to the inherited
 * CreateDataReader, so every method returns an open single-result IDataReader rather than loaded
 * objects. Questions, answers, product answers, swatches and product types are read in full.
 * Products and styles are narrowed by catalog edition and product type, and accessories by product
 * type alone; these integers are written straight into the SQL text. The class keeps no fields, so
 * the methods can be called in any order, and rows from different readers link through ID and
 * foreign-key columns such as RECOMMENDQUESTION on answers.
 */
namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System.Data;
    using System.Globalization;
    using System.Reflection;
    using Zenrovio.Framework.Data.Sql;

    /// <summary>
    /// Handles the database calls relating to the recommend tool.
    /// </summary>
    [Obfuscation( Exclude = true, ApplyToMembers = false )]
    public abstract class SqlRecommendData : SqlGenericDataBase, IRecommendData
    {
        #region Methods
        #region Public

        /// <summary>
        /// Get the answers associated with the questions.
        /// </summary>
        /// <returns>Answers data.</returns>
        public IDataReader GetAnswers()
        {
            // The text goes through string.Format with no arguments, so it comes back unchanged,
            // but a literal brace added to it would have to be doubled or the call throws
            // FormatException. Sorting by question and then value keeps each question's answers
            // together in ascending value order.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  a.ID,
                    a.NAME,
                    a.VALUE,
                    a.DEFAULT,
                    a.RECOMMENDQUESTION
            FROM RECOMMENDANSWER a
            ORDER BY a.RECOMMENDQUESTION, a.VALUE" );

            // SingleResult tells the provider to expect one result set, which matches this single
            // SELECT.
            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the products list.
        /// </summary>
        /// <param name="catalogID">The catalog ID.</param>
        /// <param name="productType">Product type.</param>
        /// <returns>Products data.</returns>
        public IDataReader GetProducts( int catalogID, int productType )
        {
            // Keeps products of the requested type that appear in the family map for a product
            // family reached from the edition. The path runs from the edition to an included
            // product line, then to a catalog item, its hearing instrument and that instrument's
            // family. The instrument must also have a design whose audiology instrument is mapped
            // to the same edition. DISTINCT collapses repeats from catalog items that share a
            // family. For catalogID 12 and productType 3 the text ends in 'WHERE CATALOGEDITION.ID
            // = 12) AND RECOMMENDPRODUCTTYPE = 3', so the type test applies to the outer product
            // rows.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  p.ID,
                    p.NAME,
					ii.IMAGE AS INSTRUMENTIMAGE,
                    p.VALUE,
                    p.RECOMMENDPRODUCTTYPE
            FROM (RECOMMENDPRODUCT p
            INNER JOIN RECOMMENDPRODUCTTYPE pt ON p.RECOMMENDPRODUCTTYPE = pt.ID)
			INNER JOIN INSTRUMENTIMAGE ii ON p.INSTRUMENTIMAGE = ii.ID
            WHERE p.ID IN ( SELECT DISTINCT RECOMMENDPRODUCTFAMILYMAP.RECOMMENDPRODUCT
                            FROM (((CATALOGEDITION 
                            INNER JOIN ((PRODUCTFAMILY 
                            INNER JOIN  (PRODUCTLINEINCLUDE 
                            INNER JOIN  (HEARINGINSTRUMENT 
                            INNER JOIN   CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) 
                                                     ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE)
                                                     ON PRODUCTFAMILY.ID = HEARINGINSTRUMENT.PRODUCTFAMILY)
                            INNER JOIN RECOMMENDPRODUCTFAMILYMAP ON PRODUCTFAMILY.ID = RECOMMENDPRODUCTFAMILYMAP.PRODUCTFAMILY) 
                                                                 ON CATALOGEDITION.ID = PRODUCTLINEINCLUDE.CATALOGEDITION)
                            INNER JOIN DESIGN ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT) 
                            INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN) 
                            INNER JOIN AUDIOLOGYINSTRUMENTCATALOGMAP ON CATALOGEDITION.ID = AUDIOLOGYINSTRUMENTCATALOGMAP.CATALOGEDITION 
                                                                        AND AUDIOLOGYINSTRUMENT.ID = AUDIOLOGYINSTRUMENTCATALOGMAP.AUDIOLOGYINSTRUMENT
                            WHERE CATALOGEDITION.ID = {0}) AND RECOMMENDPRODUCTTYPE = {1}
            ORDER BY p.VALUE DESC", catalogID, productType );

            // Products come highest VALUE first, and the inner joins drop any product whose type
            // or INSTRUMENTIMAGE has no matching row.
            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Get the product answers.
        /// </summary>
        /// <returns>Product answers data.</returns>
        public IDataReader GetProductAnswers()
        {
            // The join to RECOMMENDANSWER adds no columns; it only removes product-answer rows
            // whose answer has no matching row. Ordering by product and then answer keeps each
            // product's answer weights together.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  pa.ID,
                    pa.ANSWERWEIGHT,
                    pa.RECOMMENDANSWER,
                    pa.RECOMMENDPRODUCT
            FROM RECOMMENDPRODUCTANSWER pa
            INNER JOIN RECOMMENDANSWER a ON pa.RECOMMENDANSWER = a.ID
            ORDER BY pa.RECOMMENDPRODUCT, pa.RECOMMENDANSWER" );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the question list.
        /// </summary>
        /// <returns>Questions data.</returns>
        public IDataReader GetQuestions()
        {
            // Questions come in SORTORDER sequence, and a question whose INSTRUMENTIMAGE has no
            // matching image row is not returned.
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
        /// Gets the recommend styles.
        /// </summary>
        /// <param name="catalogID">The catalog ID.</param>
        /// <param name="productType">Product type.</param>
        /// <returns>Styles data.</returns>
        public IDataReader GetStyles( int catalogID, int productType )
        {
            // Returns styles reached from the edition through an included product line, catalog
            // item, hearing instrument and its STYLE, by way of the style map. Each style must
            // also be mapped to at least one recommend product of the requested type. Unlike
            // GetProducts, the type test sits inside the subquery. INSTRUMENTIMAGE is joined twice
            // under separate aliases, and the AS names keep the two IMAGE columns apart in the
            // reader.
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
                            INNER JOIN ((((STYLE  
                            INNER JOIN  (PRODUCTLINEINCLUDE 
                            INNER JOIN  (HEARINGINSTRUMENT 
                            INNER JOIN   CATALOGITEM ON HEARINGINSTRUMENT.ID = CATALOGITEM.HEARINGINSTRUMENT) 
                                                     ON PRODUCTLINEINCLUDE.ID = CATALOGITEM.PRODUCTLINE)
                                                     ON STYLE.ID = HEARINGINSTRUMENT.STYLE)
                            INNER JOIN RECOMMENDSTYLESTYLEMAP ON STYLE.ID = RECOMMENDSTYLESTYLEMAP.STYLE) 
                            INNER JOIN RECOMMENDPRODUCTSTYLEMAP ON RECOMMENDSTYLESTYLEMAP.RECOMMENDSTYLE = RECOMMENDPRODUCTSTYLEMAP.RECOMMENDSTYLE)
                            INNER JOIN RECOMMENDPRODUCT ON RECOMMENDPRODUCTSTYLEMAP.RECOMMENDPRODUCT = RECOMMENDPRODUCT.ID)
                                          ON CATALOGEDITION.ID = PRODUCTLINEINCLUDE.CATALOGEDITION
                            WHERE CATALOGEDITION.ID = {0} 
                            AND RECOMMENDPRODUCT.RECOMMENDPRODUCTTYPE = {1} )
            ORDER BY s.SORTORDER", catalogID, productType );

            // Styles come in SORTORDER sequence, and a style missing either image row is dropped
            // by the inner joins.
            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the style swatches and static images
        /// </summary>
        /// <returns>Data</returns>
        public IDataReader GetStyleColorSwatchImages()
        {
            // Each swatch needs both a full and a small image row, and the second IMAGE is renamed
            // SMALLIMAGE so the reader has distinct column names. Sorting by style and then
            // SORTORDER keeps each style's swatches together.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT  scsi.ID,
                    scsi.NAME,
                    scsi.RECOMMENDSTYLE,
                    ii.IMAGE,
					iiSmall.IMAGE as SMALLIMAGE,
					scsi.SORTORDER
            FROM (RECOMMENDSTYLECOLORSWATCHIMAGE scsi
            INNER JOIN INSTRUMENTIMAGE ii ON scsi.INSTRUMENTIMAGE = ii.ID)
			INNER JOIN INSTRUMENTIMAGE iiSmall ON scsi.INSTRUMENTIMAGESMALL = iiSmall.ID
            ORDER BY scsi.RECOMMENDSTYLE, scsi.SORTORDER" );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the product type list.
        /// </summary>
        /// <returns>Product Types data.</returns>
        public IDataReader GetProductTypes()
        {
            // There is no ORDER BY, so product types arrive in whatever order the database returns
            // them.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"SELECT  pt.ID, pt.NAME FROM RECOMMENDPRODUCTTYPE pt" );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        /// <summary>
        /// Gets the accessories for a particular product type
        /// </summary>
        /// <param name="productType">Product type.</param>
        /// <returns>The data</returns>
        public IDataReader GetProductAccessories( int productType )
        {
            // Picks accessories mapped to any recommend product of the given type, with no catalog
            // filter; for productType 3 the inner WHERE reads
            // 'RECOMMENDPRODUCT.RECOMMENDPRODUCTTYPE = 3'. Both a thumbnail and a full image row
            // must exist, and results follow SORTORDER.
            var sql = string.Format( CultureInfo.InvariantCulture,
            @"
            SELECT ra.ID,
                   ra.NAME,
                   ii1.IMAGE AS THUMBNAILIMAGE,
                   ii2.IMAGE AS FULLIMAGE,
                   ra.SORTORDER
            FROM (RECOMMENDACCESSORY ra
            INNER JOIN INSTRUMENTIMAGE ii1 ON ra.THUMBNAILINSTRUMENTIMAGE = ii1.ID)
            INNER JOIN INSTRUMENTIMAGE ii2 ON ra.FULLINSTRUMENTIMAGE = ii2.ID
            WHERE ra.ID IN (SELECT DISTINCT RECOMMENDPRODUCTACCESSORYMAP.RECOMMENDACCESSORY
                            FROM RECOMMENDPRODUCTACCESSORYMAP
                            INNER JOIN RECOMMENDPRODUCT on RECOMMENDPRODUCT.ID = RECOMMENDPRODUCTACCESSORYMAP.RECOMMENDPRODUCT
                            WHERE RECOMMENDPRODUCT.RECOMMENDPRODUCTTYPE = {0}
                            )
            ORDER BY ra.SORTORDER", productType );

            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }
        #endregion
        #endregion
    }
}
