namespace Zenrovio.Framework.Data.Sql
{
    using System.Data;

    /// <summary>
    /// This interface is implemented by classes that inject SqlDataProvider or 
    /// OleDbDataProvider.  These will know how to get an Sql specific 
    /// IDbConnection and how to use an Sql specific data reader.
    /// </summary>
    public interface ISqlGenericData:IGenericData
    {
        /// <summary>
        /// This method is used to open a database using the object that is 
        /// implementing this interface.
        /// </summary>
        /// <returns>
        /// IDbConnection
        /// </returns>
        IDbConnection EstablishConnection();

        /// <summary>
        /// This method is called to release a conneciton when you know nothing else will
        /// use it.
        /// </summary>
        /// <param name="connection">IDbConnection connection</param>
        void ReleaseConnection(IDbConnection connection);

        /// <summary>
        /// This method creates an instance of a command that is associated with a 
        /// specific object.
        /// </summary>
        /// <param name="query">string query</param>
        /// <param name="connection">A connection to the database that is of interest</param>
        /// <returns>IDbCommand</returns>
        IDbCommand CreateCommand(string query, IDbConnection connection);

        /// <summary>
        /// This method creates a reader that has a command behavior defined by the 
        /// caller based on the query.
        /// </summary>
        /// <param name="query">string query</param>
        /// <param name="commandBehavior">A command behavior as defined by the ADO.NET
        /// interfaces.</param>
        /// <returns>a C# IDataReader connection.</returns>
        IDataReader CreateDataReader(string query, CommandBehavior commandBehavior);

        /// <summary>
        /// This method is used to create a reader based on the default connection behavior
        /// </summary>
        /// <param name="query">string query to be executed against the instance of the 
        /// database that is in use at the protocol level.</param>
        /// <returns>IDataReader - a result from a query sent to the database.</returns>
        IDataReader CreateDataReader(string query);

        /// <summary>
        /// This method is used to receive the event from a reader object that signals to
        /// readers sharing a connection that the connection is no longer in use by any
        /// other reader object.  
        /// </summary>
        /// <param name="sender">the object that invokes the delegate</param>
        /// <param name="e">The event args that are included with the raised event</param>
        void ConnectionReleasedEventHandler(object sender, ManagedDataReader.ConnectionReleasedEventArgs e);
    }
}
