namespace Zenrovio.Framework.Data.Sql
{
    using System.Data;

    /// <summary>
    /// This interface describes a factory that provides generic Sql database 
    /// actvity.
    /// </summary>
    public interface IDatabaseFactory
    {
        /// <summary>
        /// This method is used to construct a connection to the database
        /// based upon data from an application configuration file.
        /// </summary>
        IDbConnection GetConnection(string connectionString);

        /// <summary>
        /// This method creates an instance of a command that is associated with a 
        /// specific object.
        /// </summary>
        /// <param name="query">string query</param>
        /// <param name="connection">A connection to the database that is of interest</param>
        /// <returns>IDbCommand</returns>
        IDbCommand GetCommand(string query, IDbConnection connection);

        /// <summary>
        /// This method is used to create a command for the instance of the database.
        /// </summary>
        /// <returns>IDbCommand - a command to execute at the instance of the 
        /// database that is in use at the protocol level.</returns>
        IDbCommand GetCommand();

        /// <summary>
        /// This method gets a data adapter that is used to run a series of commands against a database.
        /// </summary>
        /// <returns>
        /// IDbDataAdapter
        /// </returns>
        IDbDataAdapter GetDataAdapter(IDbCommand command);

        /// <summary>
        /// The connection string
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// The database path;
        /// </summary>
        string DatabasePath { get; }

        /// <summary>
        /// This method is used to initalize the object
        /// </summary>
        /// <param name="connectionData"></param>
        void Initialize(string connectionData);
    }
}
