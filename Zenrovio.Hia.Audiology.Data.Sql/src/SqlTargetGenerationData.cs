/*
 * Looks up the shell type for a style: it turns the style into an integer ID, formats that ID into
 * a fixed SQL template and returns the inherited single-result reader.
 */
namespace Zenrovio.Hia.Audiology.Data.Sql
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Reflection;
    using Definition;
    using Framework.Data.Sql;
    
    /// <summary>
    /// Defines the SQL implementation of the audiology target generation data object.
    /// </summary>
    [Obfuscation( Exclude = true, ApplyToMembers = false )]
    public abstract class SqlTargetGenerationData : SqlGenericDataBase, IAudiologyTargetGenerationData
    {
        #region Constants
        /// <summary>
        /// Yields the SHELLTYPE ID joined from the STYLE row whose ID fills {0}; with no such style
        /// or shell type the inner join gives an empty reader.
        /// </summary>
        private const string GET_SHELLCODE = "SELECT SHELLTYPE.ID FROM SHELLTYPE INNER JOIN STYLE ON SHELLTYPE.ID = STYLE.SHELLTYPE WHERE (((STYLE.ID)={0}));";
        #endregion
        
        #region Methods
        #region Public

        /// <summary>
        /// Gets Shell Code.
        /// </summary>
        /// <returns>IDataReader</returns>
        /// <param name="style">Style</param>
        public IDataReader GetShellCode( Style style )
        {
            // Convert.ToInt32 gives the integer form of the style; for example, a style converting
            // to 7 makes the WHERE read (((STYLE.ID)=7)).
            var sql = string.Format( CultureInfo.InvariantCulture, GET_SHELLCODE, Convert.ToInt32( style, CultureInfo.InvariantCulture ) );
            return CreateDataReader( sql, CommandBehavior.SingleResult );
        }

        #endregion
        #endregion
    }
}
