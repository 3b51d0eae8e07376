/*
 * Builds connection strings for the SQLite catalog database and creates System.Data.SQLite objects
 * behind the framework's IDatabaseFactory interface. Initialize has to run first, because it sets
 * ConnectionString and DatabasePath from the configured directory. The Get methods pass straight
 * through to SQLiteObjectFactory, which creates SQLiteConnection, SQLiteCommand and
 * SQLiteDataAdapter instances and casts its interface arguments to the SQLite types.
 */
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using Zenrovio.Framework.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
    [global::System.Serializable]
    public class SQLiteDatabaseFactory : IDatabaseFactory
    {
        /// <summary>
        /// {0} is replaced by DatabasePath in Initialize, which puts the database file inside the
        /// configuration directory.
        /// </summary>
        const string DefaultConnectionString = @"Data Source={0}\ProductCatalogCache_Audiology.db3;Version=3";
        /// <summary>
        /// Null until Initialize runs; only Initialize sets it.
        /// </summary>
        public string ConnectionString { get; private set; }
        public string DatabasePath { get; private set; }

        /// <summary>
        /// Uses the connectionString argument, not the ConnectionString property, so callers pass
        /// the property in themselves.
        /// </summary>
        public IDbConnection GetConnection(string connectionString)
        {
            return SQLiteObjectFactory.CreateConnection(connectionString);
        }

        public IDbCommand GetCommand(string query, IDbConnection connection)
        {
            return SQLiteObjectFactory.CreateSQLiteCommand(query, connection);
        }

        public IDbCommand GetCommand()
        {
            return SQLiteObjectFactory.CreateSQLiteCommand();
        }

        public IDbDataAdapter GetDataAdapter(IDbCommand command)
        {
            return SQLiteObjectFactory.CreateSQLiteDataAdapter(command);
        }

		/// <summary>
		/// A non-empty additionalData replaces the whole template. It may use {0} to refer to the
		/// configuration directory; a string without {0} is used unchanged, and one with other
		/// unescaped braces makes string.Format throw FormatException. For example, additionalData
		/// "Data Source={0}x.db3" with ConfigPath "cfg" gives "Data Source=cfg" + separator +
		/// "x.db3".
		/// </summary>
		public void Initialize(string additionalData)
        {
          var connectionString = DefaultConnectionString;
          if (!string.IsNullOrEmpty(additionalData))
          {
            connectionString = additionalData;
          }
          DatabasePath = SDKAppSettings.ConfigPath;
          // Appends a separator only when one is missing, so the directory ends with exactly one
          // platform separator before it is put into the template.
          if (!DatabasePath.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
          {
            DatabasePath += Path.DirectorySeparatorChar;
          }

          ConnectionString = string.Format(CultureInfo.InvariantCulture, connectionString, DatabasePath);
        }
    }

    /// <summary>
    /// Each method here casts its IDbConnection or IDbCommand argument to the SQLite type, so an
    /// object from any other provider throws InvalidCastException.
    /// </summary>
    public static class SQLiteObjectFactory
    {
        public static System.Data.Common.DbConnection CreateConnection(string connectionString)
        {
            return new SQLiteConnection(connectionString);
        }

        public static System.Data.Common.DbCommand CreateSQLiteCommand()
        {
            return new SQLiteCommand();
        }

        public static System.Data.Common.DbCommand CreateSQLiteCommand(string query, IDbConnection connection)
        {
            return new SQLiteCommand(query, (SQLiteConnection)connection);
        }

        /// <summary>
        /// Builds the command from query and connection first, then wraps that command in the
        /// adapter.
        /// </summary>
        public static System.Data.Common.DbDataAdapter CreateSQLiteDataAdapter(string query, IDbConnection connection)
        {
            return new SQLiteDataAdapter((SQLiteCommand)CreateSQLiteCommand(query, (SQLiteConnection)connection));
        }

        public static System.Data.Common.DbDataAdapter CreateSQLiteDataAdapter(IDbCommand command)
        {
            return new SQLiteDataAdapter((SQLiteCommand)command);
        }
    }
}
