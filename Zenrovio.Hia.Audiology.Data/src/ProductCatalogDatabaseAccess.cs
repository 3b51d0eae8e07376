/*
 * Builds one shared factory per process. The factory loads a configured provider assembly and its
 * class name resolver, then creates initialized data objects by interface name. Instance runs
 * ConfigData.Load, splits the Provider value into a type name and an assembly name, loads that
 * assembly from the SDK config folder and creates the resolver from it. It caches these together
 * with AdditionalData. CreateClass uses the cached resolver and assembly for every object it
 * makes. RecreateSingletonInstance clears the cache, so the next Instance access repeats the whole
 * load.
 */
using System;
using System.IO;
using System.Reflection;
using System.Globalization;
using Zenrovio.Hia;
using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Audiology.Data
{
    /// <summary>
    /// Same singleton scheme as XanoDatabaseAccess, but the setting names come from a configurable
    /// database type.
    /// </summary>
    public class ProductCatalogDatabaseAccess
    {
        /// <summary>
        /// Written as type name, a comma, then assembly name, the two-part form that Instance
        /// splits on the comma.
        /// </summary>
        private const string DefaultConfig         = "Zenrovio.Hia.Audiology.Data.SQLite.SQLiteClassNameResolver,Zenrovio.Hia.Audiology.Data.SQLite";
        /// <summary>
        /// The {0} placeholder stays unfilled here and reaches each object's Initialize as it is.
        /// </summary>
        private const string DefaultAdditionalData = "Data Source={0}ProductCatalogCache_Audiology.db;Version=3;Read Only=True;FailIfMissing=True;";
        /// <summary>
        /// Looked for in the folder of the executing assembly, not in the running application's own
        /// config.
        /// </summary>
        private const string ConfigFilename           = @"HiaDataAccess.config";

        /// <summary>
        /// Holds the two values read for one load; Instance creates a fresh ConfigData each time it
        /// builds the singleton.
        /// </summary>
        public class ConfigData
        { 
            public string Provider { get; set; }
            public string AdditionalData { get; set; }

            /// <summary>
            /// Any exception, from a missing file, a missing databaseType or a missing composed
            /// key, sets both properties to the defaults together, so a configured Provider is
            /// never paired with a default AdditionalData.
            /// </summary>
            public void Load()
            {
                try
                {
                    System.Configuration.ExeConfigurationFileMap map = new System.Configuration.ExeConfigurationFileMap();
                    // Strips the file URI prefix from CodeBase so that GetDirectoryName gets a
                    // plain folder path.
                    string configFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", ""));
                    string configFileLocation = System.IO.Path.Combine(configFilePath, ConfigFilename);
                    map.ExeConfigFilename = configFileLocation;
                    System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None);

                    System.Configuration.AppSettingsSection appSection = config.AppSettings;
                    // databaseType picks the key prefix, for example SQLite gives
                    // SQLiteAudiologyProvider and SQLiteAudiologyAdditionalData. If it is missing,
                    // the catch applies the defaults.
                    string foo = appSection.Settings["databaseType"].Value;
                    // The test override in the application config replaces databaseType when it is
                    // non-blank.
                    string overrideConfig = System.Configuration.ConfigurationManager.AppSettings["OverrideDatabaseType_ForIntegrationTesting"];
                    // An empty or whitespace-only override is ignored, and the databaseType from
                    // the mapped file stays in use.
                    if (!string.IsNullOrWhiteSpace(overrideConfig)) {
                        foo = overrideConfig;
                    }

                    // If either composed key is absent, Settings gives null and .Value throws,
                    // which sends control to the catch.
                    Provider = appSection.Settings[string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}AudiologyProvider", foo)].Value;
                    AdditionalData = appSection.Settings[string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}AudiologyAdditionalData", foo)].Value;
                }
                catch
                {
                    Provider = DefaultConfig;
                    AdditionalData = DefaultAdditionalData;
                }
            }
        }

        /// <summary>
        /// Volatile, so the unlocked null check in Instance reads the reference as last published
        /// under the lock.
        /// </summary>
        private static volatile ProductCatalogDatabaseAccess _instance = null;
        /// <summary>
        /// Shared by Instance and RecreateSingletonInstance, so a reset cannot run in the middle of
        /// a build.
        /// </summary>
        private static object _lockObject = new object();

        private Assembly _dataAccessAssembly;
        private IClassNameResolver _classNameResolver;
        private string _configValue = string.Empty;

        private ProductCatalogDatabaseAccess() { }

        public static ProductCatalogDatabaseAccess Instance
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

                            string configValue;
                            Assembly dataAccess = null;
                            IClassNameResolver resolver = null;
                            // Create and load config data
                            ConfigData configData = new ConfigData();
                            configData.Load();
                            configValue = configData.Provider;
                            
                            // Try to get the data providers that has been configured in the catalog edition
                            // if nothing has been found, fall back to the default config
                            #region Create Parameters From Config

                            string[] parms = configValue.Split(',');

                            // With DefaultConfig the split gives the resolver type name and
                            // Zenrovio.Hia.Audiology.Data.SQLite. A value with no comma, or with a
                            // second comma, throws here and is wrapped by the catch below.
                            if (parms.Length != 2)
                            {
                                throw new ArgumentException(@"The string value specifying Product Catalog database parameters was invalid.");
                            }
                            // Loaded from the SDK config folder as AssemblyName.dll.
                            dataAccess = LoadDataAccessAssembly(parms[1]);
                            if (dataAccess == null)
                            {
                                throw new AudiologyDataAccessException(@"Could not load the Product Catalog data access assembly.");
                            }

                            // CreateInstance gives null when the type name is not found in the
                            // assembly, so the is check fails and the error below is thrown.
                            Object resolverObject = dataAccess.CreateInstance(parms[0]);
                            if (resolverObject is IClassNameResolver)
                            {
                                resolver = resolverObject as IClassNameResolver;
                            }
                            else
                            {
                                throw new AudiologyDataAccessException(@"Unable to create the instance of the class name resolver object for Product Catalog data access.");
                            }
                            #endregion

                            // Use whatever configuration we have now...
                            ProductCatalogDatabaseAccess instance = new ProductCatalogDatabaseAccess();
                            // Every property is filled on the local object before it is assigned
                            // to _instance, so readers past the unlocked check never see a
                            // half-built factory.
                            instance.ConfigValue = configValue;
                            instance.DataAccessAssembly = dataAccess;
                            instance.ClassNameResolver = resolver;
                            // Taken from the same ConfigData as the provider, so it matches the
                            // provider actually chosen, defaults included.
                            instance.AdditionalData = configData.AdditionalData;
                            _instance = instance;
                            
                        }
                        catch (Exception e)
                        {
                            // On failure _instance stays null, so later calls retry.
                            throw new AudiologyDataFactoryException(String.Format(CultureInfo.CurrentCulture, "Audiology DataFactory error creating Data Object:  {0}", e.Message), e);
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Clears the cache so the next Instance call reloads the config and provider.
        /// </summary>
        public static void RecreateSingletonInstance()
        {
            lock (_lockObject)
            {
                // References already returned by Instance still point to the old object and its
                // loaded assembly.
                _instance = null;
            }
        }

        public string ConfigValue
        {
            get { return _configValue; }
            private set { _configValue = value; }
        }

        /// <summary>
        /// Unlike the other properties, this one has a public setter, so a caller can change what
        /// later CreateClass calls pass to Initialize.
        /// </summary>
        public string AdditionalData { get; set; }

        public Assembly DataAccessAssembly
        {
            get { return _dataAccessAssembly; }
            private set { _dataAccessAssembly = value; }
        }

        public IClassNameResolver ClassNameResolver
        {
            get { return _classNameResolver; }
            private set { _classNameResolver = value; }
        }



        /// <summary>
        /// Each call makes and initializes a new provider object for the given interface name.
        /// </summary>
        public object CreateClass(string interfaceName)
        {
            object dataObject = null;
            IGenericData igenData = null;

            try
            {
                // The resolver alone maps the interface name to a class name; this code does no
                // checking of its own on the result.
                string someClassName = ClassNameResolver.Resolve(interfaceName);
                dataObject = DataAccessAssembly.CreateInstance(someClassName);

                // A null from CreateInstance also fails this check, so an unresolvable class ends
                // in the same factory exception.
                if (dataObject is IGenericData)
                {
                    igenData = dataObject as IGenericData;
                }
                else
                {
                    throw new AudiologyDataFactoryException(String.Format(CultureInfo.CurrentCulture, @"Audiology DataFactory successfully created instance of class '{0}' in assembly '{1}' but it does not support the IGenericData interface.", someClassName, _dataAccessAssembly.FullName));
                }

                try
                {
                    // For the SQLite default this is the connection string with its {0} folder
                    // placeholder still in place.
                    igenData.Initialize(AdditionalData);
                }
                catch (Exception e)
                {
                    throw new AudiologyDataFactoryException(String.Format(CultureInfo.CurrentCulture, @"Audiology DataFactory successfully created instance of class '{0}' in assembly '{1}' but the Initialize method failed with the following error:{2}{3}.", someClassName, _dataAccessAssembly.FullName, "\r\n", e.Message), e);
                }
            }
            catch (Exception e)
            {
                // Factory exceptions pass through, and only other errors are wrapped.
                if (e is AudiologyDataFactoryException) { throw; };
                // Only errors from the resolver or CreateInstance get here, because the factory
                // exceptions thrown above are rethrown unchanged.
                throw new AudiologyDataFactoryException(String.Format(CultureInfo.CurrentCulture, @"Audiology DataFactory error creating Data Object:  {0}", e.Message), e);
            }

            // Returned as object, so the caller casts it to the interface it asked for.
            return dataObject;
        }

        /// <summary>
        /// Same loading rules as XanoDatabaseAccess: a missing file throws FileNotFoundException,
        /// and a load error becomes HiaException.
        /// </summary>
        private static Assembly LoadDataAccessAssembly(string assemblyName)
        {
            Assembly assembly = null;
            // For the default provider, the path is ConfigPath combined with
            // Zenrovio.Hia.Audiology.Data.SQLite.dll.
            string assemblyPath = Path.Combine(SDKAppSettings.ConfigPath, string.Format(CultureInfo.InvariantCulture, "{0}.dll", assemblyName));

            // Checking for the file first lets a missing assembly surface as FileNotFoundException
            // with the full path, instead of a load error.
            if (File.Exists(assemblyPath))
            {
                try
                { 
                    // LoadFrom uses the full path, so the assembly does not need to be in the
                    // application folder.
                    assembly = Assembly.LoadFrom(assemblyPath); 
                }
                catch (Exception e)
                { 
                    throw new HiaException(string.Format(CultureInfo.InvariantCulture, @"While trying to load the assembly '{0}', the following error occurred:  {1}", assemblyPath, e.Message), e); 
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, @"Cannot find file '{0}' when attempting to load Product Catalog data access assembly '{1}'.", assemblyPath, assemblyName), assemblyPath);
            }

            return assembly;
        }
    }
}
