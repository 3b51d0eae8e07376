using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
    /// <summary>
    /// implements the <see cref="SqlAudiologyNamingData"/> for sqlite database.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    [Serializable]
    public class SQLiteAudiologyNamingData : SqlAudiologyNamingData
    {
        /// <summary>
        /// This method return the specific database factory class 
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            // Each call builds its own factory, so no factory is shared between callers or between
            // calls.
            SQLiteDatabaseFactory sqliteDatabaseFactory = new SQLiteDatabaseFactory();
            // Initialize runs before the return, so callers only ever get a factory already set up
            // from additionalData. The text is handed on unchanged, with no check here for null or
            // empty.
            sqliteDatabaseFactory.Initialize(additionalData);
            return sqliteDatabaseFactory;
        }
    }
}
