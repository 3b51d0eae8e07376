using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
    /// <summary>
    /// Implements the <see cref="SqlAudiologyFirmwareData"/> for sqlite database.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    [Serializable]
    public class SQLiteAudiologyFirmwareData : SqlAudiologyFirmwareData
    {
        /// <summary>
        /// This method returns the specific database factory class
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            // A fresh factory is built on each call, so no factory is shared between callers or
            // between calls.
            SQLiteDatabaseFactory sqliteDatabaseFactory = new SQLiteDatabaseFactory();
            // The factory is initialized before it is returned, so callers only ever receive it
            // already set up from additionalData. The text passes through unchanged, with no check
            // here for null or empty.
            sqliteDatabaseFactory.Initialize(additionalData);
            return sqliteDatabaseFactory;
        }
    }
}
