using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
    /// <summary>
    /// implements the <see cref="SqlAudiologyAdapterData"/> for sqlite database.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    [Serializable]
    public class SQLiteAudiologyAdapterData : SqlAudiologyAdapterData
    {
        /// <summary>
        /// This method returns the specific database factory class
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            // A new factory is built on every call, so no factory is shared between callers or
            // between calls.
            SQLiteDatabaseFactory sqliteDatabaseFactory = new SQLiteDatabaseFactory();
            // Initialize runs before the factory is returned, so callers only ever receive a
            // factory already set up from additionalData. The text is handed on unchanged, with no
            // check here for null or empty.
            sqliteDatabaseFactory.Initialize(additionalData);
            return sqliteDatabaseFactory;
        }
    }
}
