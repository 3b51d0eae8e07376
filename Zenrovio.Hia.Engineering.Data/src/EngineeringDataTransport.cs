/*
 * Holds the withdrawn version transport structs, which convert into FirmwareVersion and
 * FirmwareVersionInfo, and the process-wide factory that builds Product Catalog data access
 * objects. On first use of Instance, ConfigData reads a provider string and connection data from
 * HiaDataAccess.config beside this assembly, falling back to built-in SQLite defaults. The
 * provider string names a class-name resolver and the assembly holding it, which is loaded from
 * the SDK config folder. CreateClass then asks that resolver for a class name, creates the class
 * from the same assembly, requires IGenericData and initializes it with the stored connection
 * data.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Engineering.Data
{
    #region Typedef Definition

    /// <summary>
    /// Data transport object for Versions
    /// </summary>
    /// <remarks>Withdrawn: 31-Jan-2018</remarks>
    [Obsolete("Use FirmwareVersion instead")]
    public struct VersionInfoDTO
    {
        public int FirmwareGroup;
        public int Major;
        public int Minor;
        public int Build;

        /// <summary>
        /// Maps Major, Minor and Build onto a three-part System.Version, leaving Revision undefined
        /// (-1), and carries FirmwareGroup across. A negative component makes the Version
        /// constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public static implicit operator FirmwareVersion(VersionInfoDTO dto)
        {
            return new FirmwareVersion(new Version(dto.Major, dto.Minor, dto.Build), dto.FirmwareGroup);
        }

        /// <summary>
        /// Explicit because FirmwareGroup is dropped: only Major, Minor and Build reach the
        /// Version, so group 2 with 1.4.7 becomes plain 1.4.7.
        /// </summary>
        public static explicit operator Version(VersionInfoDTO dto)
        {
            return new Version(dto.Major, dto.Minor, dto.Build);
        }
    }

    /// <summary>
    /// Data transport object for FirmwareInfo (i.e. version plus add'l. meta info)
    /// </summary>
    /// <remarks>Withdrawn: 31-Jan-2018</remarks>
    [Obsolete("Use FirmwareVersionInfo instead")]
    public struct FirmwareInfoDTO
    {
        public VersionInfoDTO FirmwareVersion;
        public VersionInfoDTO MaxVersion;
        public bool CurrentForProduction;
        public string Name;
        public int BinauralCompatibilityVersion;
        public bool ForcibleDownload;
        // Remember to update the implicit conversion operators below when changing this struct either
        public int FirmwareGroup;

        /// <summary>
        /// The version and its group both come from the nested FirmwareVersion, and MaxVersion
        /// loses its own FirmwareGroup; the struct's top-level FirmwareGroup field is not read
        /// here. A default-initialised dto gives version 0.0.0 and a null Name.
        /// </summary>
        public static implicit operator FirmwareVersionInfo(FirmwareInfoDTO dto)
        {
            return new FirmwareVersionInfo(new Version(dto.FirmwareVersion.Major, dto.FirmwareVersion.Minor, dto.FirmwareVersion.Build), dto.FirmwareVersion.FirmwareGroup)
            {
                BinauralCompatibilityVersion = dto.BinauralCompatibilityVersion,
                CurrentForProduction = dto.CurrentForProduction,
                ForcibleDownload = dto.ForcibleDownload,
                MaxVersion = new Version(dto.MaxVersion.Major, dto.MaxVersion.Minor, dto.MaxVersion.Build),
                Name = dto.Name
            };
        }
    }

    #endregion

    #region DataFactory Definition

    /// <summary>
    /// Process-wide holder of the loaded data access assembly, its class-name resolver and the
    /// connection data. The private constructor means instances come only from Instance.
    /// </summary>
    public class ProductCatalogDatabaseAccessEngineering
    {
        #region Constructors

        private ProductCatalogDatabaseAccessEngineering()
        {

        }

        #endregion

        #region Member Variables
        /// <summary>
        /// Class name and assembly name separated by one comma, the two-part form that Instance
        /// splits.
        /// </summary>
        private const string DefaultConfig = @"Zenrovio.Hia.Engineering.Data.SQLite.SQLiteClassNameResolver,Zenrovio.Hia.Engineering.Data.SQLite";
        /// <summary>
        /// Composite format string with one placeholder in front of the database file name. This
        /// class passes it on as is to IGenericData.Initialize.
        /// </summary>
        private const string DefaultAdditionalData = @"Data Source={0}ProductCatalogCache_Engineering.db;Version=3;Read Only=True;FailIfMissing=True;";
        /// <summary>
        /// Looked for in the directory of this assembly, not of the host executable.
        /// </summary>
        private const string ConfigFilename = "HiaDataAccess.config";

        private System.Reflection.Assembly _dataAccessAssembly;
        private IClassNameResolver _classNameResolver;
        private string _configValue = string.Empty;

        /// <summary>
        /// Volatile so the unlocked null check in Instance reads the latest published reference.
        /// _lockObject guards both creation and RecreateSingletonInstance.
        /// </summary>
        private static volatile ProductCatalogDatabaseAccessEngineering _instance = null;
        private static object _lockObject = new object();

        #endregion

        #region Properties

        public static ProductCatalogDatabaseAccessEngineering Instance
        {
            get
            {
                // The check is repeated inside the lock, so only one thread builds the instance,
                // and it is published only once every field is set.
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        try
                        {
                            if (_instance != null)
                            {
                                return _instance;
                            }

                            string connectionString;
                            System.Reflection.Assembly daAssembly = null;
                            IClassNameResolver classNameResolver = null;

                            // Load catches its own errors and falls back to the defaults, so a
                            // missing or incomplete config file surfaces later, when the provider
                            // string is split or the assembly is loaded.
                            var configData = new ConfigData();
                            configData.Load();
                            connectionString = configData.Provider;

                            // This should only contain two values - <Class Name>, <Assembly Name> that should
                            // map to an implentation of Zenrovio.Framework.Data.IClassNameResolver.
                            string[] configValues = connectionString.Split(',');
                            // For example "Ns.Resolver,Ns.Assembly" splits into two parts. An
                            // assembly-qualified name carrying Version or Culture parts splits
                            // into more and is rejected.
                            if (configValues.Length != 2)
                            {
                                throw new ArgumentException("The string value specifying Product Catalog database parameters was invalid.");
                            }

                            // Load the assembly that was specified in the config string
                            daAssembly = LoadDataAccessAssembly(configValues[1]);

                            if (daAssembly == null)
                            {
                                throw new EngineeringDataFactoryException("Could not load the Product Catalog data access assembly.");
                            }
                            else
                            {
                                // CreateInstance returns null when the type is not in the
                                // assembly, and null fails the is test, so a misspelt class name
                                // ends in the throw below.
                                object classNameResolverTemp = daAssembly.CreateInstance(configValues[0]);
                                if (classNameResolverTemp is IClassNameResolver)
                                {
                                    classNameResolver = classNameResolverTemp as IClassNameResolver;
                                }
                                else
                                {
                                    throw new EngineeringDataFactoryException("Unable to create the instance of the class name resolver object for Product Catalog data access.");
                                }
                            }

                            // Every field is set before _instance becomes visible to other threads.
                            var instance = new ProductCatalogDatabaseAccessEngineering();

                            instance.ConfigValue = connectionString;
                            instance.DataAccessAssembly = daAssembly;
                            instance.ClassNameResolver = classNameResolver;
                            instance.AdditionalData = configData.AdditionalData;

                            _instance = instance;
                        }
                        catch (Exception ex)
                        {
                            // Every failure, including the factory exceptions thrown above, is
                            // wrapped again with this prefix. _instance stays null, so the next
                            // access retries the whole load.
                            throw new EngineeringDataFactoryException(string.Format(CultureInfo.CurrentCulture,
                                "Engineering DataFactory error creating Data Object:  {0}", ex.Message), ex);
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Makes the next Instance access repeat the whole load, including rereading the config.
        /// References already taken keep pointing at the old object.
        /// </summary>
        public static void RecreateSingletonInstance()
        {
            lock (_lockObject)
            {
                _instance = null;
            }
        }

        public string ConfigValue
        {
            get
            {
                return _configValue;
            }
            private set
            {
                _configValue = value;
            }
        }

        /// <summary>
        /// Unlike the other properties, its setter is public. CreateClass passes the current value
        /// to each new object's Initialize, so a change affects only objects created afterwards.
        /// </summary>
        public string AdditionalData { get; set; }

        public System.Reflection.Assembly DataAccessAssembly
        {
            get
            {
                return _dataAccessAssembly;
            }
            private set
            {
                _dataAccessAssembly = value;
            }
        }

        public IClassNameResolver ClassNameResolver
        {
            get
            {
                return _classNameResolver;
            }
            private set
            {
                _classNameResolver = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Generic factory to instantiate and Initialize Product Data Access classes
        /// </summary>
        /// <param name="interfaceName">Name of DA object as defined in the config</param>
        /// <returns>A reference to an instance of the class with an unspecified interface</returns>
        public object CreateClass(string interfaceName)
        {
            object retVal = null;
            IGenericData genericData = null;

            try
            {
                // ClassNameResolver and DataAccessAssembly have private setters and are set only
                // by Instance. The resolver turns the interface name into the full class name
                // looked up below.
                string sClassName = ClassNameResolver.Resolve(interfaceName);

                // A class name the assembly lacks gives null, which fails the IGenericData test
                // and produces the message below.
                retVal = DataAccessAssembly.CreateInstance(sClassName);
                if (retVal is IGenericData)
                {
                    genericData = retVal as IGenericData;
                }
                else
                {
                    throw new EngineeringDataFactoryException(string.Format(CultureInfo.CurrentCulture,
                        "Engineering DataFactory successfully created instance of class '{0}' in assembly '{1}' but it does not support the IGenericData interface.", sClassName, _dataAccessAssembly.FullName));
                }

                // Now put the connection information into the agent.
                try
                {
                    // Initialize failures get their own message naming the class and assembly, and
                    // keep the original exception as inner.
                    genericData.Initialize(AdditionalData);
                }
                catch (Exception e)
                {
                    throw new EngineeringDataFactoryException(string.Format(CultureInfo.CurrentCulture,
                        "Engineering DataFactory successfully created instance of class '{0}' in assembly '{1}' but the Initialize method failed with the following error:\r\n{2}.", sClassName, _dataAccessAssembly.FullName, e.Message), e);
                }
            }
            catch (Exception ex)
            {
                // Rethrows the factory's own exceptions unchanged so they are not wrapped twice.
                // Anything else, such as a resolver failure, gets the generic prefix.
                if (ex is EngineeringDataFactoryException)
                {
                    throw;
                }
                throw new EngineeringDataFactoryException(string.Format(CultureInfo.CurrentCulture,
                        "Engineering DataFactory error creating Data Object: {0}", ex.Message), ex);
            }
            return retVal;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the path from the SDK config folder plus the name with .dll appended, so
        /// "Ns.Assembly" becomes Ns.Assembly.dll inside that folder. A missing file throws
        /// FileNotFoundException and a failed load throws HiaException; Instance wraps both.
        /// </summary>
        private static System.Reflection.Assembly LoadDataAccessAssembly(string assemblyName)
        {
            System.Reflection.Assembly refAssembly = null;

            string sAssemblyPath = Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), string.Format(CultureInfo.InvariantCulture, "{0}.dll", assemblyName));

            if (File.Exists(sAssemblyPath))
            {
                try
                {
                    refAssembly = Assembly.LoadFrom(sAssemblyPath);
                }
                catch (Exception ex)
                {
                    throw new Zenrovio.Hia.HiaException(string.Format(CultureInfo.InvariantCulture,
                        "While trying to load the assembly '{0}', the following error occurred:  {1}", sAssemblyPath, ex.Message), ex);
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture,
                        "Cannot find file '{0}' when attempting to load Product Catalog data access assembly '{1}'.", sAssemblyPath, assemblyName), sAssemblyPath);
            }

            return refAssembly;
        }

        /// <summary>
        /// Holder filled by Load. Instance copies Provider into ConfigValue and AdditionalData into
        /// the singleton's AdditionalData.
        /// </summary>
        public class ConfigData
        {
            public string Provider { get; set; }
            public string AdditionalData { get; set; }

            public void Load()
            {
                try
                {
                    var map = new System.Configuration.ExeConfigurationFileMap();

                    string executingDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", ""));
                    string configFilePath = System.IO.Path.Combine(executingDir, ConfigFilename);

                    map.ExeConfigFilename = configFilePath;


                    System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None);
                    System.Configuration.AppSettingsSection appSettings = config.AppSettings;
                    // databaseType picks the key prefix, so "SQLite" selects
                    // SQLiteEngineeringProvider and SQLiteEngineeringAdditionalData. A missing key
                    // yields a null element, and reading .Value then throws into the catch.
                    var dbType = appSettings.Settings["databaseType"].Value;
                    Provider = appSettings.Settings[string.Format(CultureInfo.CurrentCulture, "{0}EngineeringProvider", dbType)].Value;
                    AdditionalData = appSettings.Settings[string.Format(CultureInfo.CurrentCulture, "{0}EngineeringAdditionalData", dbType)].Value;
                }
                catch
                {
                    // Both values are reset together, so a failure after Provider was read still
                    // leaves a matching pair of defaults.
                    Provider = DefaultConfig; 
                    AdditionalData = DefaultAdditionalData;
                }
            }
        }
        #endregion

    }
    #endregion

    #region Engineering DataFactory Exception Classes

    /// <summary>
    /// Marked serializable and given the protected serialization constructor, so it serializes the
    /// same way as its EngineeringException base.
    /// </summary>
    [Serializable()]
    public class EngineeringDataFactoryException : EngineeringException
    {
        public EngineeringDataFactoryException()
    {
    }

        public EngineeringDataFactoryException(string ExceptionText)
            : base(ExceptionText)
    {
    }

        public EngineeringDataFactoryException(string ExceptionText, Exception InnerException) :
            base(ExceptionText, InnerException)
        {
        }

        protected EngineeringDataFactoryException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }
    }
    #endregion
}
