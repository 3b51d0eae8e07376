namespace Zenrovio.Framework.Data.OleDb
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.OleDb;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// This class implements the common elements of the ADO.NET data interfaces
    /// for OLE DB (Access) databases.  Shared access at the database level can be
    /// enabled through the HIAOpenDatabaseShared application setting.
    /// </summary>
    [Serializable]
    public abstract class OleDbGenericData : IGenericData
    {
        #region IGenericData Members
        /// <summary>
        /// This method is used to inject any external information required to initialize
        /// derived classes (such as connection string).
        /// </summary>
        /// <param name="connectionData">string data The external data required by the class</param>
        public abstract void Initialize(string connectionData);

        /// <summary>
        /// This starts empty; a derived Initialize has to set it before a connection can open.
        /// </summary>
        protected string ConnectionString { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OleDbGenericData()
        {
            ConnectionString = String.Empty;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// This method is used to open a database using the object that is 
        /// implementing this interface.
        /// </summary>
        /// <returns>
        /// IDbConnection
        /// </returns>
        protected OleDbConnection EstablishConnection()
        {
            // The connection is opened here; the caller owns it and must release it.
            OleDbConnection connection = new OleDbConnection(this.ConnectionString);
            connection.Open();

            return connection;
        }

        /// <summary>
        /// This method is used to release a connection that has been opened for 
        /// use with a database.
        /// </summary>
        /// <param name="connection">IDbConnection connection</param>
        protected void ReleaseConnection(IDbConnection connection)
        {
            connection.Dispose();
        }

        /// <summary>
        /// This method creates a command that can be used in the context of a specific
        /// connection to a specific database.  
        /// </summary>
        /// <param name="sQuery">string query</param>
        /// <param name="oDbConnection">An open connection</param>
        /// <returns>
        /// IDbCommand
        /// </returns>
        protected OleDbCommand CreateCommand(string sQuery, OleDbConnection oConnection)
        {
            // The command is bound to the given connection and does not open it.
            OleDbCommand command = new OleDbCommand(sQuery, oConnection);
            return command;
        }

        /// <summary>
        /// This method provides the calal implementation of CreateDataReader
        /// </summary>
        /// <param name="sQuery">A query that should execute at the instance of the database</param>
        /// <param name="commandBehavior">Indicates the behavior required when the connection
        /// is released</param>
        /// <returns>IDataReader</returns>
        protected IDataReader CreateDataReader(string sQuery, CommandBehavior commandBehavior)
        {
            // Return value...
            OleDbDataReader dataReader = null;
            OleDbConnection connection = null;

            // On failure the reader is disposed if it exists, which closes the connection through
            // CloseConnection; otherwise the connection is released directly.
            try
            {
                // Build the connection
                connection = this.EstablishConnection();

                // Create the command
                OleDbCommand command = new OleDbCommand(sQuery, connection);

                // Build the underlying data reader
                dataReader = command.ExecuteReader(commandBehavior | CommandBehavior.CloseConnection);
            }
            catch(Exception exception)
            {
                if (dataReader != null)
                {
                    dataReader.Dispose();
                }
                else if (connection != null)
                {
                    this.ReleaseConnection(connection);
                }

                // Throw a new exception to include a reference to the inner exception
                // that was initially thrown.
                throw new DataReaderException(exception.Message, exception);
            }

            return dataReader;
        }

        /// <summary>
        /// This method is used to create a reader based on the default connection behavior
        /// </summary>
        /// <param name="query">string query to be executed against the instance of the 
        /// database that is in use at the protocol level.</param>
        /// <returns>IDataReader - a result from a query sent to the database.</returns>
        protected IDataReader CreateDataReader(string sQuery)
        {
            return this.CreateDataReader(sQuery, CommandBehavior.Default);
        }

        /// <summary>
        /// This is used to sign up for the event that says when there are no more
        /// connections to the conneciton that it should be released.  This is really
        /// used only when people are using readers rather than otherwise using the 
        /// connection to detect when things are over.
        /// </summary>
        /// <param name="sender">System.Object which is the sender</param>
        /// <param name="e">ManagedDataReader.ConnectionReleasedArgs that have the message
        /// to signal that the conneciton is to be released...</param>
        public void ConnectionReleasedEventHandler(object sender, ManagedDataReader.ConnectionReleasedEventArgs e)
        {
            // Disposes the connection the event carries, which has to be one this instance opened.
            this.ReleaseConnection(e.Connection);
        }
        #endregion
        #region IGenericData Members

        /// <summary>
        /// This method gets a connection to be used when communicating with a database.  
        /// The object that implements this interface will build the appropriate connection
        /// string from external information, such as Additional Data, which was set using the 
        /// SetAdditionalData method of this interface.
        /// </summary>
        /// <returns>
        /// IDbConnection
        /// </returns>
        public IDbConnection GetConnection()
        {
            // Returned unopened; the caller opens and disposes it.
            return new OleDbConnection(this.ConnectionString);
        }

        /// <summary>
        /// This method gets a connection for the database named by the additional data,
        /// or for the default connection string when no additional data is given.
        /// </summary>
        /// <param name="additionalData">The name of the database file</param>
        /// <returns>IDbConnection</returns>
        public IDbConnection GetConnection(string additionalData)
        {
            // If additional data is defined, then use it to overload the 
            // connection string.
            return additionalData.Length > 0 ? new OleDbConnection(this.GetConnectionString(additionalData)) 
                : new OleDbConnection(this.ConnectionString);
        }
  
        /// <summary>
        /// This property gets an empty IDbCommand, so that this can be set into 
        /// an execution layer by the consumer of this interface.
        /// </summary>
        public IDbCommand DbCommand
        {
            get
            {
                return new OleDbCommand();
            }
        }

        /// <summary>
        /// This method gets the appropriate data adapter type for the object that implements
        /// this interface.
        /// </summary>
        /// <returns>
        /// IDbDataAdapter
        /// </returns>
        public IDbDataAdapter GetDataAdapter(IDbCommand command)
        {
            // The cast throws InvalidCastException when the command is not an OleDbCommand.
            return new OleDbDataAdapter((OleDbCommand)command);
        }
        #endregion

        /// <summary>
        /// This method uses the name of the data source that is passed in and builds 
        /// an OLE DB connection string in order to connect to the database.  (This is 
        /// an access only function).  
        /// </summary>
        /// <param name="dbName">string database name</param>
        /// <returns>string, OLE DB connection string</returns>
        protected string GetConnectionString(string dbName)
        {
            // This is the return value 
            string connectionString = string.Empty;

            // A null or empty name is rejected before any path work is done.
            if ((dbName == null) || (dbName.Equals(string.Empty)))
            {
                throw new DataException("Reference to MDB file is missing");
            }

            // Create an absolute pathname for the OLE DB file.  A relative name is
            // resolved against the database path.
            string fullPathToDb;
            if (Path.IsPathRooted(dbName))
            {
                fullPathToDb = dbName;
            }
            else
            {
                // With the default empty database path, a relative name is resolved against the
                // process's current directory.
                string combinedPath = Path.Combine(this.GetDatabasePath(), dbName);
                fullPathToDb = Path.GetFullPath(combinedPath);
            }

            // If a configuration setting indicates that the database is to be opened 
            // in a shared manner at the database level, use that connection string.
            if (ConfigurationManager.AppSettings["HIAOpenDatabaseShared"] != null
                && ConfigurationManager.AppSettings["HIAOpenDatabaseShared"].Length > 0
                && Convert.ToBoolean(ConfigurationManager.AppSettings["HIAOpenDatabaseShared"], CultureInfo.InvariantCulture))
            {
                connectionString = string.Format(CultureInfo.InvariantCulture, 
                    "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False;OLE DB Services=-1;", fullPathToDb);
            }

            // If a connection string has not been defined, use the default one.
            if (connectionString.Length == 0)
            {
                connectionString = string.Format(CultureInfo.InvariantCulture,
                    "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Mode=ReadWrite|Share Deny Read|Share Deny Write;Persist Security Info=False;OLE DB Services=-1;",
                    fullPathToDb);
            }

            // Check the path and see if the file really exists, if not, then raise an exception.
            if (!File.Exists(fullPathToDb))
            {
                throw new FileNotFoundException(string.Format(CultureInfo.CurrentCulture, 
                    "'{0}' doesn't exist", fullPathToDb));
            }

            return connectionString;
        }

        /// <summary>
        /// This is virtual to be overridden by the classes that derive from this one.
        /// </summary>
        /// <returns>FQ path to the database</returns>
        protected virtual string GetDatabasePath()
        {
            // Derived classes override this to give the folder that relative database names are
            // resolved against.
            return string.Empty;
        }
    }
}
