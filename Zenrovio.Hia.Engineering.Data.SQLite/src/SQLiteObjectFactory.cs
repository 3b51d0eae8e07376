using System.Data;
using System.Data.Common;
using System.Data.SQLite;

// ReSharper disable once CheckNamespace
namespace Zenrovio.Hia.Engineering.Data.SQLite
{
    /// <summary>
    /// Factory for creating .NET objects related to SQLite.
    /// </summary>
    public static class SQLiteObjectFactory
    {
        /// <summary>
        /// Creates a SQLite db connection.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>The connection.</returns>
        public static DbConnection CreateConnection(string connectionString)
        {
            return new SQLiteConnection(connectionString);
        }

        /// <summary>
        /// Create a SQLite command.
        /// </summary>
        /// <returns>The command.</returns>
        public static DbCommand CreateSQLiteCommand()
        {
            return new SQLiteCommand();
        }

        /// <summary>
        /// Creates a SQLite command.
        /// </summary>
        /// <param name="query">The SQL query.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>The command.</returns>
        public static DbCommand CreateSQLiteCommand(string query, IDbConnection connection)
        {
            // The cast throws InvalidCastException for a connection from any other provider; a
            // null connection passes the cast unchanged.
            return new SQLiteCommand(query, (SQLiteConnection)connection);
        }

        /// <summary>
        /// Creates a SQLite data adapter.
        /// </summary>
        /// <param name="query">The SQL query.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>The data adapter.</returns>
        public static DbDataAdapter CreateSQLiteDataAdapter(string query, IDbConnection connection)
        {
            // Builds the command through the factory method above, so the same SQLiteConnection
            // requirement applies.
            return new SQLiteDataAdapter((SQLiteCommand)CreateSQLiteCommand(query, connection));
        }

        /// <summary>
        /// Creates a SQLite data adapter.
        /// </summary>
        /// <param name="command">The SQL command.</param>
        /// <returns>The data adapter.</returns>
        public static DbDataAdapter CreateSQLiteDataAdapter(IDbCommand command)
        {
            // Only a SQLiteCommand or null is accepted here; any other IDbCommand fails the cast.
            return new SQLiteDataAdapter((SQLiteCommand)command);
        }
    }
}
