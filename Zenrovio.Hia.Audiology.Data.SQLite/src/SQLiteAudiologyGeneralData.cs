using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
    /// <summary>
    /// Implements the <see cref="SqlAudiologyGeneralData"/> for sqlite database. 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    [Serializable]
    public class SQLiteAudiologyGeneralData : SqlAudiologyGeneralData
    {
        /// <summary>
        /// This method returns the specific database factory class
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            // Every call creates its own factory, so no factory is shared between callers or
            // between calls.
            SQLiteDatabaseFactory sqliteDatabaseFactory = new SQLiteDatabaseFactory();
            // Initialize runs before the return, so callers only ever see a factory already set up
            // from additionalData. The text is handed on unchanged, with no check here for null or
            // empty.
            sqliteDatabaseFactory.Initialize(additionalData);
            return sqliteDatabaseFactory;
        }
    }
}
