/*
 * Builds, once per process, the data access singleton that turns interface names into initialized
 * data objects. Settings come from HiaDataAccess.config beside this assembly, or from built-in
 * defaults. The provider value names a resolver class and an assembly, which is loaded from
 * SDKAppSettings.ConfigPath. CreateClass asks the resolver for a class name, creates that class
 * from the loaded assembly, checks that it implements IGenericData and initializes it with the
 * AdditionalData string. RecreateSingletonInstance discards the instance so that the next access
 * reads the configuration again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Globalization;
using Zenrovio.Hia;
using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Audiology.Data
{
    public class XanoDatabaseAccess
    {
        /// <summary>
        /// Provider values have the form "class name,assembly name"; this default makes Instance
        /// load Zenrovio.Hia.Audiology.Data.SQLite.dll from ConfigPath and create its resolver
        /// type.
        /// </summary>
        private const string DefaultConfig         = "Zenrovio.Hia.Audiology.Data.SQLite.SQLiteClassNameResolver,Zenrovio.Hia.Audiology.Data.SQLite";
        /// <summary>
        /// Used together with DefaultConfig when the config file cannot be read, and passed
        /// unchanged to each data object's Initialize.
        /// </summary>
        private const string DefaultAdditionalData = "Data Source={0}ProductCatalogCache_Audiology.db;Version=3;Read Only=True;FailIfMissing=True;";
        private const string ConfigFilename           = @"HiaDataAccess.config";

        public class ConfigData
        { 
            public string Provider { get; set; }
            public string AdditionalData { get; set; }

            /// <summary>
            /// Any exception, including a missing file or key, replaces both properties with the
            /// defaults. A missing key gives a null setting that fails on .Value, so a Provider
            /// already read is still overwritten when only the AdditionalData key is missing.
            /// </summary>
            public void Load()
            {
                try
                {
                    System.Configuration.ExeConfigurationFileMap map = new System.Configuration.ExeConfigurationFileMap();
                    // CodeBase is a file URI; stripping its scheme prefix leaves a local path
                    // whose directory is searched for HiaDataAccess.config.
                    string configFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", ""));
                    string configFileLocation = System.IO.Path.Combine(configFilePath, ConfigFilename);
                    map.ExeConfigFilename = configFileLocation;
                    System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None);

                    System.Configuration.AppSettingsSection appSection = config.AppSettings;

                    string foo = "Xano";
                    // This setting is read from the running application's own config, not from the
                    // mapped file. A non-blank value replaces the Xano key prefix, so Test would
                    // select TestProvider and TestAdditionalData.
                    string overrideConfig = System.Configuration.ConfigurationManager.AppSettings["OverrideDatabaseType_ForIntegrationTesting"];
                    if (!string.IsNullOrWhiteSpace(overrideConfig)) {
                        foo = overrideConfig;
                    }

                    Provider = appSection.Settings[string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}Provider", foo)].Value;
                    AdditionalData = appSection.Settings[string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}AdditionalData", foo)].Value;

                }
                catch
                {
                    Provider = DefaultConfig;
                    AdditionalData = DefaultAdditionalData;
                }
            }
        }

        /// <summary>
        /// Volatile so that the unlocked null check in Instance reads the latest published value.
        /// </summary>
        private static volatile XanoDatabaseAccess _instance = null;
        private static object _lockObject = new object();

        private Assembly _dataAccessAssembly;
        private IClassNameResolver _classNameResolver;
        private string _configValue = string.Empty;

        private XanoDatabaseAccess() { }

        public static XanoDatabaseAccess Instance
        {
            get
            {
                // The check is repeated inside the lock, so only one thread builds the instance,
                // and it is published only once every field is set.
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        // Any failure below, including a malformed provider string, is wrapped in
                        // AudiologyDataFactoryException and leaves _instance null, so the next
                        // access retries the whole setup.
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

                            // Exactly one comma is accepted, so a provider string that adds a
                            // version or culture after the assembly name splits into more parts
                            // and is rejected.
                            if (parms.Length != 2)
                            {
                                throw new ArgumentException(@"The string value specifying Product Catalog database parameters was invalid.");
                            }
                            // parms[1] is the assembly name without .dll. LoadDataAccessAssembly
                            // throws rather than returning null when the file is missing or cannot
                            // be loaded.
                            dataAccess = LoadDataAccessAssembly(parms[1]);
                            if (dataAccess == null)
                            {
                                throw new AudiologyDataAccessException(@"Could not load the Product Catalog data access assembly.");
                            }

                            // CreateInstance returns null when the type name is not found in the
                            // assembly, and null fails the IClassNameResolver test.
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
                            XanoDatabaseAccess instance = new XanoDatabaseAccess();
                            instance.ConfigValue = configValue;
                            instance.DataAccessAssembly = dataAccess;
                            instance.ClassNameResolver = resolver;
                            instance.AdditionalData = configData.AdditionalData;
                            _instance = instance;
                            
                        }
                        catch (Exception e)
                        {
                            throw new AudiologyDataFactoryException(String.Format(CultureInfo.CurrentCulture, "Audiology DataFactory error creating Data Object:  {0}", e.Message), e);
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Callers that already hold the old instance keep using it; only later reads of Instance
        /// reload the configuration and the assembly.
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
            get { return _configValue; }
            private set { _configValue = value; }
        }

        /// <summary>
        /// Unlike the other properties this setter is public, and a new value changes the string
        /// passed to Initialize by every later CreateClass call.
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
        /// Needs an object obtained through Instance, since only that path sets ClassNameResolver
        /// and DataAccessAssembly.
        /// </summary>
        public object CreateClass(string interfaceName)
        {
            object dataObject = null;
            IGenericData igenData = null;

            try
            {
                string someClassName = ClassNameResolver.Resolve(interfaceName);
                // A resolved name that is not found in the assembly yields null, which fails the
                // IGenericData check and is reported as unsupported.
                dataObject = DataAccessAssembly.CreateInstance(someClassName);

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
                    igenData.Initialize(AdditionalData);
                }
                catch (Exception e)
                {
                    throw new AudiologyDataFactoryException(String.Format(CultureInfo.CurrentCulture, @"Audiology DataFactory successfully created instance of class '{0}' in assembly '{1}' but the Initialize method failed with the following error:{2}{3}.", someClassName, _dataAccessAssembly.FullName, "\r\n", e.Message), e);
                }
            }
            catch (Exception e)
            {
                // Factory exceptions from the inner checks pass through unchanged; anything else,
                // such as a resolver failure, is wrapped exactly once.
                if (e is AudiologyDataFactoryException) { throw; };
                throw new AudiologyDataFactoryException(String.Format(CultureInfo.CurrentCulture, @"Audiology DataFactory error creating Data Object:  {0}", e.Message), e);
            }

            return dataObject;
        }

        private static Assembly LoadDataAccessAssembly(string assemblyName)
        {
            Assembly assembly = null;
            // For assembly name Foo the path is ConfigPath combined with Foo.dll.
            string assemblyPath = Path.Combine(SDKAppSettings.ConfigPath, string.Format(CultureInfo.InvariantCulture, "{0}.dll", assemblyName));

            if (File.Exists(assemblyPath))
            {
                try
                { 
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
