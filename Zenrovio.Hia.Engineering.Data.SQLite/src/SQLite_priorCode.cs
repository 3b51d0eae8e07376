/*
 * Connects the engineering data objects to a SQLite database. Six data classes each override
 * GetDatabaseFactory to return a freshly initialized SQLiteDatabaseFactory. The resolver maps
 * interface names to those classes' full type names. The factory builds connections, commands and
 * adapters through SQLiteObjectFactory. Initialize must run before ConnectionString or
 * DatabasePath are read, because both stay null until then. GetConnection takes its connection
 * string as an argument instead of reading ConnectionString.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Zenrovio.Framework.Data;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Engineering.Data.Sql;

namespace Zenrovio.Hia.Engineering.Data.SQLite
{
    /// <summary>
    /// Data object for Firmware data
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SQLiteEngineeringFirmwareData : SqlEngineeringFirmwareData
    {
        /// <summary>
        /// Each call builds a new factory with no caching, so every caller gets its own
        /// ConnectionString and DatabasePath. A non-empty additionalData replaces the default
        /// connection string template.
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            SQLiteDatabaseFactory databaseFactory = new SQLiteDatabaseFactory();
            // Without this call the returned factory's ConnectionString and DatabasePath would
            // still be null.
            databaseFactory.Initialize(additionalData);

            return databaseFactory;
        }
    }

    /// <summary>
    /// Data object for builder data
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SQLiteEngineeringBuilderData : SqlEngineeringBuilderData
    {
        /// <summary>
        /// Same construction as the firmware data class: a new factory per call, initialized from
        /// additionalData.
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            SQLiteDatabaseFactory databaseFactory = new SQLiteDatabaseFactory();
            databaseFactory.Initialize(additionalData);

            return databaseFactory;
        }
    }

    /// <summary>
    /// Data object for data services data
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SQLiteEngineeringDataServicesData : SqlEngineeringDataServicesData
    {
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            SQLiteDatabaseFactory databaseFactory = new SQLiteDatabaseFactory();
            databaseFactory.Initialize(additionalData);

            return databaseFactory;
        }
    }

    /// <summary>
    /// Data object for parameters data
    /// </summary>
    public class SQLiteEngineeringParametersData : SqlEngineeringParametersData
    {
        /// <summary>
        /// Unlike most classes here, this one carries no attribute, but its factory is built the
        /// same way.
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            SQLiteDatabaseFactory databaseFactory = new SQLiteDatabaseFactory();
            databaseFactory.Initialize(additionalData);

            return databaseFactory;
        }
    }

    /// <summary>
    /// Data object for Voice data
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SQLiteVoiceData : SqlVoiceData
    {
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            SQLiteDatabaseFactory databaseFactory = new SQLiteDatabaseFactory();
            databaseFactory.Initialize(additionalData);

            return databaseFactory;
        }
    }

    /// <summary>
    /// Data object for ModelFactoryData data
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SQLiteModelFactoryData : SqlModelFactoryData
    {
        /// <summary>
        /// A new, separately initialized factory is returned on every call, as in the other data
        /// classes.
        /// </summary>
        public override IDatabaseFactory GetDatabaseFactory(string additionalData)
        {
            SQLiteDatabaseFactory databaseFactory = new SQLiteDatabaseFactory();
            databaseFactory.Initialize(additionalData);

            return databaseFactory;
        }
    }

    public class SQLiteClassNameResolver : IClassNameResolver
    {
        #region Public Methods

        /// <summary>
        /// Matches the name exactly and case-sensitively against six interface names. Any other
        /// name, including null, matches no case and yields an empty string rather than an
        /// exception.
        /// </summary>
        public string Resolve(string interfaceName)
        {
            string ret = string.Empty;

            switch (interfaceName)
            {
                case "IModelFactoryData":
                    ret = "Zenrovio.Hia.Engineering.Data.SQLite.SQLiteModelFactoryData";
                    break;
                case "IEngineeringBuilderData":
                    ret = "Zenrovio.Hia.Engineering.Data.SQLite.SQLiteEngineeringBuilderData";
                    break;
                // The type name does not mirror the interface name here.
                // "IEngineeringDataServices" resolves to the class ending in DataServicesData,
                // just as "IEngineeringParameters" resolves to the one ending in ParametersData.
                case "IEngineeringDataServices":
                    ret = "Zenrovio.Hia.Engineering.Data.SQLite.SQLiteEngineeringDataServicesData";
                    break;
                case "IEngineeringParameters":
                    ret = "Zenrovio.Hia.Engineering.Data.SQLite.SQLiteEngineeringParametersData";
                    break;
                case "IEngineeringFirmwareData":
                    ret = "Zenrovio.Hia.Engineering.Data.SQLite.SQLiteEngineeringFirmwareData";
                    break;
                case "IVoiceData":
                    ret = "Zenrovio.Hia.Engineering.Data.SQLite.SQLiteVoiceData";
                    break;
            }

            return ret;
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Factory to create SQLite connections
    /// </summary>
    [Serializable]
    public class SQLiteDatabaseFactory : IDatabaseFactory
    {
        #region private member variables
        /// <summary>
        /// Initialize fills {0} with the database directory, while the file name and version stay
        /// fixed.
        /// </summary>
        private const string DefaultConnectionString = @"Data Source={0}\ProductCatalogCache_Engineering.db3;Version=3";
        #endregion

        #region public properties
        /// <summary>
        /// Gets the connection string used to create connections
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// Gets the path to the SQLite database file
        /// </summary>
        public string DatabasePath { get; private set; }
        #endregion // public properties

        #region public methods

        /// <summary>
        /// Creates an IDBConnection based on the supplied connection string
        /// </summary>
        public IDbConnection GetConnection(string connectionString)
        {
            // The factory's own ConnectionString is not used here, so callers must pass it in
            // themselves if they want it.
            return SQLiteObjectFactory.CreateConnection(connectionString);
        }


        /// <summary>
        /// Generates an ADO.NET command for the give query and connection
        /// </summary>
        public IDbCommand GetCommand(string query, IDbConnection connection)
        {
            
            // SQLiteObjectFactory casts the connection to SQLiteConnection, so a connection from
            // another provider throws InvalidCastException.
            return SQLiteObjectFactory.CreateSQLiteCommand(query, connection);
        }

        /// <summary>
        /// Generates an ADO.NET command without a query or connection
        /// </summary>
        public IDbCommand GetCommand()
        {
            return SQLiteObjectFactory.CreateSQLiteCommand();
        }
        
        /// <summary>
        /// Generates an ADO.NET data adapter for the given command
        /// </summary>
        public IDbDataAdapter GetDataAdapter(IDbCommand command)
        {
            // The command is cast to SQLiteCommand before the adapter is built, so a non-SQLite
            // command throws InvalidCastException.
            return SQLiteObjectFactory.CreateSQLiteDataAdapter(command);
        }
        
        /// <summary>
        /// Initializes the database factory
        /// </summary>
        public void Initialize(string additionalData)
        {
            string connectionString = DefaultConnectionString;
            // Null or empty input keeps the default template. Anything else is taken whole as the
            // template, with no merging.
            if (!string.IsNullOrEmpty(additionalData))
            {
                connectionString = additionalData;
            }

            DatabasePath = SDKAppSettings.EngineeringSDKConfigPath();
            // The trailing separator lets a template put the file name right after {0}. For
            // example, "Data Source={0}my.db" with a path of "/data" becomes "Data
            // Source=/data/my.db".
            if (!DatabasePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                DatabasePath += Path.DirectorySeparatorChar;
            }

            // string.Format reads braces as placeholders, so literal braces in a custom connection
            // string must be doubled or Format throws FormatException. A string without {0} comes
            // back unchanged.
            ConnectionString = string.Format(connectionString, DatabasePath);
        }

        #endregion // public methods
    }
}
