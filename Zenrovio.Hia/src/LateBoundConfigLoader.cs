using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using Zenrovio.Framework.Logging;


namespace Zenrovio.Hia
{
    /// <summary>
    /// Loads an XML config, selects an element by XPath with attribute filters, and instantiates
    /// the class named by its Assembly and Class attributes.
    /// </summary>
    public class LateBoundConfigLoader
    {
        /// <summary>
        /// Static, so every loader instance and CreateObject share the directory last set by any
        /// constructor.
        /// </summary>
        protected static string m_sSDKPath = string.Empty;
        protected const string CONFIG_ASSEMBLY = "Assembly";
        protected const string CONFIG_CLASS = "Class";
        protected string m_sAssemblyName = string.Empty;
        protected string m_sClassName = string.Empty;
        protected NameValueCollection m_oKeys = new NameValueCollection();
        protected XmlDocument2 m_oDoc;

        /// <summary>
        /// If the assembly listed in the config file does not exist then fallback to this assembly.
        /// </summary>
        public static Assembly FallbackAssembly { get; set; }


        /// <summary>
        /// Constructor that reads the schema resource named schemaName from the calling assembly.  If it
        /// can't load that resource it throws.
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="schemaName"></param>
        public LateBoundConfigLoader(String configPath, String schemaName)
        {
            //sdk path
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            // CodeBase is a URI; LocalPath turns it into a file system path for the SDK directory.
            SDKPath = Path.GetDirectoryName(new Uri(thisAssembly.CodeBase).LocalPath);

            //get schema
            thisAssembly = Assembly.GetCallingAssembly();
            StreamReader srSchema = null;
            try
            {
                // A missing resource gives a null stream, and the StreamReader constructor then
                // throws, which is reported as an ArgumentException.
                srSchema = new StreamReader(thisAssembly.GetManifestResourceStream(schemaName));
            }
            catch (Exception e)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Failed to load the schema '{0}' from the caller's resources.", schemaName), e);
            }

            // The schema is read but, like the schema parameter below, is not applied when the
            // document loads.
            XmlSchema schema = XmlSchema.Read(srSchema, null);

            LoadAndValidateConfig(configPath, schema);
        }


        /// <summary>
        /// Constructor that uses an already loaded schema.
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="schema"></param>
        public LateBoundConfigLoader(String configPath, XmlSchema schema)
        {
            //sdk path
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            SDKPath = Path.GetDirectoryName(new Uri(thisAssembly.CodeBase).LocalPath);

            LoadAndValidateConfig(configPath, schema);
        }


        private String m_configPath = string.Empty;


        /// <summary>
        /// Loads the config file.
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="schema"></param>
        private void LoadAndValidateConfig(string configPath, XmlSchema schema)
        {
            // Checked up front so a missing file gives a clear FileNotFoundException instead of a
            // wrapped reader error.
            if (!File.Exists(configPath))
            {
                throw (new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "Could not find config file '{0}'.", configPath)));
            }

            BasicLogManager.GetLogger(this.GetType()).Debug("LoadAndValidateConfig::ConfigPath: " + configPath);

            XmlReader reader = ValidatingReader(configPath, null);

            // Locking on the schema object serializes loads that share one cached schema instance.
            lock (schema)
            {
                try
                {
                    m_oDoc = new XmlDocument2();

                    m_oDoc.Schemas = new XmlSchemaSet();
                    // The file name is passed so Import elements are resolved relative to this
                    // file's directory.
                    m_oDoc.Load(reader, configPath);
                }
                catch (Exception e)
                {
                    throw (new HiaException(string.Format(CultureInfo.InvariantCulture, "Failed to load config for file '{0}'.", configPath), e));
                }
            }


            m_configPath = configPath;
        }


        private static XmlReader ValidatingReader(string configPath, XmlSchema schema)
        {
            try
            {
                XmlTextReader textReader = new XmlTextReader(configPath);
                // A null resolver stops the reader from fetching external DTDs or entities.
                textReader.XmlResolver = null;
                XmlReader reader = textReader;

                return reader;
            }
            catch (Exception e)
            {
                throw (new HiaException(string.Format(CultureInfo.InvariantCulture, "Validation Failed for the config file {0}", configPath), e));
            }
        }


        #region Properties

        public XmlDocument2 ConfigDocument
        {
            get { return m_oDoc; }
        }

        public string SelectedAssemblyName
        {
            get { return m_sAssemblyName; }
        }

        public string SelectedClassName
        {
            get { return m_sClassName; }
        }

        public string SDKPath
        {
            set
            {
                // Strips URI prefixes so the value can be checked as a directory, and throws if
                // the directory does not exist.
                if (value.StartsWith("file:///"))
                {
                    value = value.Substring("file:///".Length);
                }
                else if (value.StartsWith("file:\\"))
                {
                    value = value.Substring("file:\\".Length);
                }

                if (Directory.Exists(value) == false)
                {
                    throw (new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid Path of '{0}'", value)));
                }

                m_sSDKPath = value;
            }
        }

        public NameValueCollection Keys
        {
            get { return m_oKeys; }
        }

        #endregion

        /// <summary>
        /// Selects a config entry by node name and then selects configs that match whatever the keys were set to.
        /// After the entry is selected, then the this class will save the assembly and class name in m_sAssemblyName
        /// and m_sClassName for future reference if needed.
        /// </summary>
        /// <param name="baseGroup"></param>
        /// <param name="baseItem"></param>
        /// <returns></returns>
        public virtual XmlElement SelectConfigEntry(string baseGroup, string baseItem)
        {
            return SelectConfigEntry(baseGroup, baseItem, m_oKeys);
        }


        /// <summary>
        /// Only the first match is used. Its Assembly and Class attributes update the stored names
        /// only when present, so a match lacking one keeps the previous value.
        /// </summary>
        public virtual XmlElement SelectConfigEntry(string baseGroup, string baseItem, NameValueCollection keys)
        {
            XmlNodeList nodes = SelectConfigEntries(baseGroup, baseItem, keys);

            XmlElement element = null;
            if (nodes.Count > 0)
            {
                if (nodes[0].NodeType == XmlNodeType.Element)
                {
                    element = (XmlElement)nodes[0];

                    if (element.Attributes[CONFIG_ASSEMBLY] != null)
                    {
                        m_sAssemblyName = element.Attributes[CONFIG_ASSEMBLY].Value;
                    }

                    if (element.Attributes[CONFIG_CLASS] != null)
                    {
                        m_sClassName = element.Attributes[CONFIG_CLASS].Value;
                    }
                }
                else
                {
                    m_sAssemblyName = string.Empty;
                    m_sClassName = string.Empty;
                }
            }
            else
            {
                m_sAssemblyName = string.Empty;
                m_sClassName = string.Empty;
            }

            return element;
        }


        public virtual XmlNodeList SelectConfigEntries(string baseGroup, string baseItem, NameValueCollection keys)
        {
            StringBuilder xpath = new StringBuilder();

            xpath.AppendFormat(CultureInfo.InvariantCulture, "{0}/{1}", baseGroup, baseItem);

            if (keys != null)
            {
                foreach (string key in keys.AllKeys)
                {
                    xpath.AppendFormat(CultureInfo.InvariantCulture, "[@{0}='{1}']", key, keys[key]);
                }
            }
            return m_oDoc.SelectNodes(xpath.ToString());
        }

        /// <summary>
        /// Use this method to create an instance of your class.
        /// </summary>
        /// <returns></returns>
        public object CreateSelectedObject()
        {
            if (m_oDoc == null)
            {
                throw new InvalidOperationException("Must call SelectConfigEntry first.");
            }

            // Checks that a selection produced both names; m_oDoc is never null after a successful
            // constructor.
            if (m_sAssemblyName == null || m_sClassName == null || m_sAssemblyName == string.Empty || m_sClassName == string.Empty)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,  "Must call SelectConfigEntry first.  Missing Assembly Name and/or Class Name in config file '{0}'.", m_configPath));
            }

            return CreateObject(m_sAssemblyName, m_sClassName);
        }

        public static object CreateObject(string assemblyName, string className)
        {
            if (assemblyName == null || className == null || assemblyName == String.Empty || className == String.Empty)
            {
                throw new ArgumentException("Assembly Name and Class Name can't be null or an empty string");
            }

            //Check if filename contains a complete path, and just
            //use it if it does, otherwise use the SDK path...
            string filename;
            // A relative assembly name resolves against the shared SDK directory.
            if (Path.IsPathRooted(assemblyName))
            {
                filename = assemblyName;
            }
            else
            {
                filename = Path.Combine(m_sSDKPath, assemblyName);
            }
            //Read DLL as an assembly...
            Assembly dllAssembly;

            if (File.Exists(filename))
            {
                try
                {
                    dllAssembly = Assembly.LoadFrom(filename);
                }
                catch (Exception exc)
                {
                    throw new HiaException(string.Format(CultureInfo.InvariantCulture, "While trying to load the assembly '{0}', the following error occurred:  {1}", filename, exc.Message), exc);
                }
            }
            else if (FallbackAssembly != null)
            {
                dllAssembly = FallbackAssembly;
            }
            else
            {
                throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "Cannot find file '{0}' when attempting to create late-bound instance of '{1}.{2}'.", filename, assemblyName, className), filename);
            }

            //Create object...
            Object returnObject;
            try
            {
                // CreateInstance returns null rather than throwing when the class name is not
                // found, so callers may receive null.
                returnObject = dllAssembly.CreateInstance(className);
            }
            catch (Exception exc)
            {
                throw new MissingMemberException(string.Format(CultureInfo.InvariantCulture, "Failed to instantiate class '{0}' in assembly '{1}' because of the following error:  {2}", className, filename, exc.Message), exc);
            }

            return returnObject;
        }

        public static XmlSchema LocateEmbeddedSchema(string schemaName)
        {
            XmlSchema schema;

            //Determine path from the class that is calling this instead
            //from this class.
            Assembly callingAssembly = Assembly.GetCallingAssembly();

            string[] allResources = callingAssembly.GetManifestResourceNames();
            string finalResourceName = string.Empty;

            //Find the schema among all of the resources - it could be
            //in a sub-directory...
            foreach (string resourceName in allResources)
            {
                // Case-insensitive suffix match takes the first resource ending with the name, so
                // it can match resources in any folder namespace.
                if (resourceName.ToUpper(CultureInfo.InvariantCulture).EndsWith(schemaName.ToUpper(CultureInfo.InvariantCulture)))
                {
                    finalResourceName = resourceName;
                    break;
                }
            }

            if (finalResourceName == string.Empty)
            {
                throw (new HiaException(string.Format(CultureInfo.InvariantCulture, "Schema {0} is not available in the assembly {1}", schemaName, callingAssembly.GetName())));
            }

            StreamReader schemaReader;
            try
            {
                schemaReader = new StreamReader(callingAssembly.GetManifestResourceStream(finalResourceName));
            }
            catch (Exception e)
            {
                throw (new HiaException(string.Format(CultureInfo.InvariantCulture, "Failed to load the schema '{0}' from the caller's resources.", schemaName), e));
            }

            // Schemas read by this overload are not cached.
            schema = XmlSchema.Read(schemaReader, null);

            return schema;
        }

        private static ListDictionary _schemaCache = new ListDictionary();


        /// <summary>
        /// Searches for a schema with the identified name from the assembly named in assembly.  The
        /// schemaName parameter should just be the last part of the schema name.  The code will find
        /// it's entire name (it's namespace + schema name).  Don't include the namespace and don't
        /// include the .xsd at the end of the schema, all of that is done for you.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="schemaName">Partial schema name that is just the part of the schema unique name.  This method will find the
        /// schemas full name.</param>
        /// <returns>XmlSchema resource from the assembly with the indicated name</returns>
        public static XmlSchema LocateEmbeddedSchema(Assembly assembly, string schemaName)
        {
            // Key combines assembly identity and requested name so equal names from different
            // assemblies do not collide.
            String cacheKey = string.Format(CultureInfo.InvariantCulture, "{0}, {1}", assembly.FullName, schemaName);
            XmlSchema xmlSchema = null;
            lock (_schemaCache.SyncRoot)
            {
                xmlSchema = _schemaCache[cacheKey] as XmlSchema;
            }

            // Lookup and store are separate locks, so concurrent misses may both read the
            // resource; the last one stored wins.
            if (xmlSchema != null)
            {
                return xmlSchema;
            }
            else
            {

                StreamReader schemaReader;
                string[] resourceValues = assembly.GetManifestResourceNames();
                string finalResourceName = string.Empty;
                foreach (string resourceName in resourceValues)
                {
                    if (resourceName.ToUpper(CultureInfo.InvariantCulture).EndsWith(schemaName.ToUpper(CultureInfo.InvariantCulture)))
                    {
                        finalResourceName = resourceName;
                        break;
                    }
                }

                if (finalResourceName == string.Empty)
                {
                    throw (new HiaException(string.Format(CultureInfo.InvariantCulture, "Schema {0} is not available in the assembly {1}", schemaName, assembly.GetName())));

                }
                try
                {
                    schemaReader = new StreamReader(assembly.GetManifestResourceStream(finalResourceName));
                }
                catch (Exception e)
                {
                    throw new HiaException(string.Format(CultureInfo.InvariantCulture, "Failed to load the schema '{0}' from the resource.", schemaName), e);
                }

                xmlSchema = XmlSchema.Read(schemaReader, null);

                // The schema cache does not need to be fancy.  Once it holds the maximum number of schemas
                // it is simply cleared, and schemas are re-read from the resources when requested again.
                lock (_schemaCache.SyncRoot)
                {
                    // At 10 entries the whole cache is emptied before adding, e.g. the 11th
                    // distinct schema leaves a cache of one.
                    if (_schemaCache.Count >= _maxCacheSize)
                    {
                        _schemaCache.Clear();
                    }
                    _schemaCache[cacheKey] = xmlSchema;
                }


                return xmlSchema;
            }
        }


        private const int _maxCacheSize = 10;

        private static void ValidationEventHandle(object sender, ValidationEventArgs args)
        {
        }
    }
}
