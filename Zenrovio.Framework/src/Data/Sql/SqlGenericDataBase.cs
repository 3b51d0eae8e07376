namespace Zenrovio.Framework.Data.Sql
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;

    /// <summary>
    /// This class implements much of the commonality between the different databases
    /// that we housue.  In particular, it is used to implement the common elements
    /// of the ADO.NET Data interfaces that are sharable.  
    /// </summary>
    [Serializable]
    public abstract class SqlGenericDataBase : ISqlGenericData
    {
        /// <summary>
        /// This class uses a factory for a database.  One would usually just 
        /// create a class that inherits from SqlGenericDatabase and
        /// injects the appropriate factory for the version of SQL that is in use.
        /// </summary>
        private IDatabaseFactory _databaseFactory;

        /// <summary>
        /// This method is implemented by derived classes to supply the database
        /// factory for the given connection data.
        /// </summary>
        public abstract IDatabaseFactory GetDatabaseFactory(string connectionData);

        #region ISqlDataBase Members
        /// <summary>
        /// This method is used to open a database using the object that is 
        /// implementing this interface.
        /// </summary>
        /// <returns>
        /// IDbConnection
        /// </returns>
        public IDbConnection EstablishConnection()
        {
            // Every call opens a new connection from the factory's default string; the caller owns
            // it and must release it.
            IDbConnection connection = _databaseFactory.GetConnection(_databaseFactory.ConnectionString);
            connection.Open();

            return connection;
        }

        /// <summary>
        /// This method is used to open a database using the object that is 
        /// implementing this interface.
        /// </summary>
        /// <returns>
        /// IDbConnection
        /// </returns>
        public IDbConnection EstablishConnection(string databaseFileName, string password = "")
        {
            // The database path and the file name are joined directly, so the path has to end with
            // a separator. Each value is quoted as needed by the connection string builder.
            DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
            connectionStringBuilder.Add("Data Source", String.Concat(_databaseFactory.DatabasePath, databaseFileName));
            connectionStringBuilder.Add("Version", "3");
            connectionStringBuilder.Add("password", password);

            // Use the connectionStringBuilder to build a connection string to be used
            // in the connection to the otherdatabase instance.
            string connectionString = connectionStringBuilder.ConnectionString;

            // Fails with a null reference if Initialize has not set the factory first.
            IDbConnection connection = _databaseFactory.GetConnection(connectionString);
            connection.Open();

            return connection;
        }

        /// <summary>
        /// This method is called to release a conneciton when you know nothing else will
        /// use it.
        /// </summary>
        /// <param name="connection">IDbConnection connection</param>
        public void ReleaseConnection(IDbConnection connection)
        {
            connection.Dispose();
        }

        /// <summary>
        /// This method creates an instance of a command that is associated with a 
        /// specific object.
        /// </summary>
        /// <param name="query">string query</param>
        /// <param name="connection">A connection to the database that is of interest</param>
        /// <returns>IDbCommand</returns>
        public IDbCommand CreateCommand(string query, IDbConnection connection)
        {
            return _databaseFactory.GetCommand(query, connection);
        }

        /// <summary>
        /// This method creates a reader that has a command behavior defined by the 
        /// caller based on the query.
        /// </summary>
        /// <param name="query">string query</param>
        /// <param name="commandBehavior">A command behavior as defined by the ADO.NET
        /// interfaces.</param>
        /// <returns>a C# IDataReader connection.</returns>
        public IDataReader CreateDataReader(string query, CommandBehavior commandBehavior)
        {
            // This is the return value.
            IDataReader reader = null;
            IDbConnection connection = null;

            // On failure the reader is disposed if it exists, which also closes the connection
            // through CloseConnection; otherwise the connection is released directly. Only one of
            // the two cleanups runs.
            try
            {
                // Establish a connection with the database instantiated in this object.
                connection = this.EstablishConnection();

                // Get the command associated with the query
                IDbCommand command = _databaseFactory.GetCommand(query, connection);
               

                // Execute the reader.
                reader = command.ExecuteReader(commandBehavior | CommandBehavior.CloseConnection);
            }
            catch (Exception exception)
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                else if (connection != null)
                {
                    this.ReleaseConnection(connection);
                }

                // Throw a new exception to include a reference to the inner exception
                // that was initially thrown.
                throw new DataReaderException(exception.Message, exception);
            }

            return reader;
        }

        /// <summary>
        /// This method creates a reader that has a command behavior defined by the 
        /// caller based on the query.
        /// </summary>
        /// <param name="query">string query</param>
        /// <param name="commandBehavior">A command behavior as defined by the ADO.NET
        /// interfaces.</param>
        /// <returns>a C# IDataReader connection.</returns>
        public IDataReader CreateDataReader(string databaseFileName, string password, string query, 
            CommandBehavior commandBehavior)
        {
            // This is the return value.
            IDataReader reader = null;
            IDbConnection connection = null;

            try
            {
                // Establish a connection with the database instantiated in this object.
                connection = this.EstablishConnection(databaseFileName, password);

                // Get the command associated with the query
                IDbCommand command = _databaseFactory.GetCommand(query, connection);

                // Execute the reader.
                reader = command.ExecuteReader(commandBehavior | CommandBehavior.CloseConnection);
            }
            catch (Exception exception)
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                else if (connection != null)
                {
                    this.ReleaseConnection(connection);
                }

                // Throw a new exception to include a reference to the inner exception
                // that was initially thrown.
                throw new DataReaderException(exception.Message, exception);
            }

            return reader;
        }

        /// <summary>
        /// This method is used to create a reader based on the default connection behavior
        /// </summary>
        /// <param name="query">string query to be executed against the instance of the 
        /// database that is in use at the protocol level.</param>
        /// <returns>IDataReader - a result from a query sent to the database.</returns>
        public IDataReader CreateDataReader(string query)
        {
            return this.CreateDataReader(query, CommandBehavior.Default);
        }

        /// <summary>
        /// This method is used to receive the event from a reader object that signals to
        /// readers sharing a connection that the connection is no longer in use by any
        /// other reader object.  
        /// </summary>
        /// <param name="sender">the object that invokes the delegate</param>
        /// <param name="e">The event args that are included with the raised event</param>
        public void ConnectionReleasedEventHandler(object sender, ManagedDataReader.ConnectionReleasedEventArgs e)
        {
            // Disposes whatever connection the event carries, so it has to be subscribed only to
            // readers whose connection this instance owns.
            this.ReleaseConnection(e.Connection);
        }
        #endregion

        #region IGenericData Members
        /// <summary>
        /// This method is injected with any information that is external to the implementation
        /// of the class.  
        /// </summary>
        /// <param name="connectionData">string additionalData</param>
        public virtual void Initialize(string connectionData)
        {
            // Must be called before any other member; until then the factory is null and every
            // call throws.
            _databaseFactory = this.GetDatabaseFactory(connectionData);
        }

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
            // The connection is returned unopened, unlike EstablishConnection.
            return _databaseFactory.GetConnection(_databaseFactory.ConnectionString);
        }

        /// <summary>
        /// This method gets a connection to be used when communicating with a database.  
        /// The object that implements this interface will build the appropriate connection
        /// string from external information, such as Additional Data, which was set using the 
        /// SetAdditionalData method of this interface.
        /// </summary>
        /// <returns>
        /// IDbConnection
        /// </returns>
        public IDbConnection GetConnection(string connectionString)
        {
            // A null or empty string falls back to the factory's default connection string.
            return string.IsNullOrEmpty(connectionString)
                ? _databaseFactory.GetConnection(_databaseFactory.ConnectionString) 
                : _databaseFactory.GetConnection(connectionString);
        }

        /// <summary>
        /// This method gets an empty database command that is used to define queries that 
        /// can be sent to a database.
        /// </summary>
        public IDbCommand DbCommand
        {
            get
            {
                return _databaseFactory.GetCommand();
            }
        }

        /// <summary>
        /// This method gets a data adapter that is used to run a series of commands against a database.
        /// </summary>
        /// <returns>
        /// IGenericDataAdapter
        /// </returns>
        public IDbDataAdapter GetDataAdapter(IDbCommand command)
        {
            return _databaseFactory.GetDataAdapter(command);
        }
        #endregion

        /// <summary>
        /// This methods executes a scalar query, returning that value from the first column of the 
        /// first row. 
        /// </summary>
        /// <param name="query">A string containing the query.</param>
        /// <returns>An object containing the results of the query.</returns>
        /// <remarks>
        /// This method acquires a connettion and then releases it when 
        /// done. If an exception is thrown the connection is released up
        /// the stack.
        /// </remarks>
        public object ExecuteScalarQuery(string query)
        {
            object returnValue = null;
            // The connection is opened outside the try, so if opening fails there is nothing to
            // release.
            IDbConnection connection = this.EstablishConnection();

            try
            {
                IDbCommand dbCommand = this.CreateCommand(query, connection);
                returnValue = dbCommand.ExecuteScalar();
            }
            finally
            {
                // The connection is released even when the command throws, so the query never
                // leaves a connection open.
                this.ReleaseConnection(connection);
            }

            // Returns null when the query produces no rows.
            return returnValue;
        }
    }
}
