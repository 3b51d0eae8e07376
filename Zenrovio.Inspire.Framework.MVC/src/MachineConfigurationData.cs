/*
 * Keeps machine-wide settings in a single DataSet that is loaded from, and saved to, an XML file
 * under the local application data folder, in a subfolder per manufacturer and product name. The
 * single instance is built on first use of Instance. Its constructor reads the file, or recreates
 * it with default tables when it is missing or unreadable. SyncDataTables then adds any missing
 * tables and programmer columns, so files written under an older layout keep loading. The
 * single-value setters change row 0 of one table and rewrite the whole file at once. Programmer
 * settings can be switched to an in-memory copy that is never written, and per-programmer-type
 * handle properties are injected into handles on read and stripped before they are stored.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Framework.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Globalization;
using System.IO;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// This will store the data in some standard location.
    /// </summary>
    public class MachineConfigurationData : IMachineConfigurationData
    {
        #region Member Variables
        /// <summary>
        /// Persisted settings: one table per name in _tableNames, and each single-value table holds
        /// one row with a Value column. Stays null when the constructor fails before the folder
        /// path is built.
        /// </summary>
        protected DataSet _dataset;
        /// <summary>
        /// Full path of the XML file; every save writes the whole DataSet here.
        /// </summary>
        protected string ConfigFilePath;
        /// <summary>
        /// Names of the tables SyncDataTables makes sure exist; AddTable has a case for each of
        /// them.
        /// </summary>
        ArrayList _tableNames = new ArrayList(5);
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the private constructor once, on the first read
        /// of Instance, even when callers arrive concurrently.
        /// </summary>
        static Lazy<MachineConfigurationData> _Instance = new Lazy<MachineConfigurationData>(() => new MachineConfigurationData());
        /// <summary>
        /// Set only when the file did not exist at start-up and was created fresh; it stays false
        /// if the file existed or had to be recreated after an error.
        /// </summary>
        private bool _FirstLaunchOfInspire;
        /// <summary>
        /// In-memory copy of the ProgrammerHandle and DetectedProgrammer tables, used in place of
        /// _dataset while persistence is disabled; null otherwise.
        /// </summary>
        private DataSet _nonPersistedDataSet = null;
        private bool _disableProgrammerManagementAndPersistence = false;

        /// <summary>
        /// For each programmer type, property names and values that are added to handles on read
        /// and removed before storage, so they exist only in this process.
        /// </summary>
        private Dictionary<ProgrammerType, Dictionary<string, string>> _programmerTypeToNonPersistentHandleProperties
            = new Dictionary<ProgrammerType, Dictionary<string, string>>();
        #endregion
        #region Constructor
        MachineConfigurationData()
        {

            // Table names are registered first because SyncDataTables, which runs on both paths
            // below, iterates over them.
            _tableNames.Add("ProgrammerHandle");
            _tableNames.Add("SoundCalibration");
            _tableNames.Add("SoundTracAvailable");
            _tableNames.Add("DetectedProgrammer");
            _tableNames.Add("WirelessRFProfileOverride");
            _tableNames.Add("WindowPlacement");
            _tableNames.Add("SubjectiveSpace");
            string ProductNamePath = null;

            try
            {
                // Folder is LocalApplicationData, then Manufacturer, then ProductName as reported
                // by PFSVersionManager. An exception here leaves ProductNamePath null, so the
                // catch block cannot recreate the file.
                ProductNamePath = System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        PFSVersionManager.Instance.Manufacturer), PFSVersionManager.Instance.ProductName);

                ConfigFilePath = System.IO.Path.Combine(ProductNamePath, "Zenrovio.PFS.MachineData.xml");

                if (File.Exists(ConfigFilePath))
                {
                    // FileAttributes.Normal clears flags such as read-only, so the WriteXml calls
                    // made by later saves can overwrite the file.
                    File.SetAttributes(ConfigFilePath, FileAttributes.Normal);
                    _dataset = new DataSet();
                    _dataset.ReadXml(ConfigFilePath);
                    // Upgrades a file written with an older layout: missing tables and programmer
                    // columns are added and written back.
                    this.SyncDataTables(_dataset);
                }
                else
                {
                    // No file yet, so the default tables are built and written without taking a
                    // backup.
                    this.RecreateFile(ProductNamePath, false);
                    _FirstLaunchOfInspire = true;
                }
            }
            catch (Exception e)
            {
                // Any failure while reading or upgrading the file, such as malformed XML, is
                // logged and swallowed. The current file is then kept as a .bak copy and replaced
                // with defaults.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
                if (ProductNamePath != null)
                {
                    this.RecreateFile(ProductNamePath, true);
                }
                e.ToString();
            }

        }
        #endregion

        #region Private Support Methods
        /// <summary>
        /// Creates the folder if needed and optionally copies the existing file to the same name
        /// plus .bak, overwriting any older backup. It then replaces _dataset with a fresh default
        /// DataSet and writes it out.
        /// </summary>
        void RecreateFile(string ProductNamePath, bool createBackup)
        {
            Directory.CreateDirectory(ProductNamePath);
            // A failed backup is only logged, so an unreadable or locked file still gets replaced.
            try
            {
                if (createBackup && File.Exists(ConfigFilePath))
                {
                    File.Copy(this.ConfigFilePath, this.ConfigFilePath + ".bak", true);
                }
            }
            catch
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
            }
            _dataset = this.CreateDataSet();
            this.SyncDataTables(_dataset);
            // WriteSchema embeds the column types in the file, so ReadXml on the next start
            // restores bool columns as bool rather than as strings.
            _dataset.WriteXml(this.ConfigFilePath, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Adds the single default row that a new table needs, because the property getters index
        /// Rows[0]. ProgrammerHandle and SoundCalibration start as empty strings and
        /// SoundTracAvailable as false. The other tables start with no value, which the getters'
        /// Convert.ToString reads back as an empty string.
        /// </summary>
        void SetInitialData(DataSet ds, string tableName)
        {
            switch (tableName)
            {
                case "ProgrammerHandle":
                    DataRow r = ds.Tables["ProgrammerHandle"].NewRow();
                    r["Value"] = string.Empty;
                    ds.Tables["ProgrammerHandle"].Rows.Add(r);
                    break;
                case "SoundCalibration":
                    DataRow r2 = ds.Tables["SoundCalibration"].NewRow();
                    r2["Value"] = string.Empty;
                    ds.Tables["SoundCalibration"].Rows.Add(r2);
                    break;
                case "SoundTracAvailable":
                    DataRow r3 = ds.Tables["SoundTracAvailable"].NewRow();
                    r3["Value"] = false;
                    ds.Tables["SoundTracAvailable"].Rows.Add(r3);
                    break;
                case "DetectedProgrammer":
                    DataRow r4 = ds.Tables["DetectedProgrammer"].NewRow();
                    ds.Tables["DetectedProgrammer"].Rows.Add(r4);
                    break;
                case "WirelessRFProfileOverride":
                    DataRow r5 = ds.Tables["WirelessRFProfileOverride"].NewRow();
                    ds.Tables["WirelessRFProfileOverride"].Rows.Add(r5);
                    break;
                case "WindowPlacement":
                    DataRow r6 = ds.Tables["WindowPlacement"].NewRow();
                    ds.Tables["WindowPlacement"].Rows.Add(r6);
                    break;
                case "SubjectiveSpace":
                    DataRow r7 = ds.Tables["SubjectiveSpace"].NewRow();
                    ds.Tables["SubjectiveSpace"].Rows.Add(r7);
                    break;
            }

        }
        /// <summary>
        /// Brings ds up to the current table and column layout and fills gaps in the programmer
        /// rows. It writes the file only when a table or column was added.
        /// </summary>
        void SyncDataTables(DataSet ds)
        {
            bool setToDefault = false;
            foreach (string tableName in _tableNames)
            {
                // A missing table arrives with its default row from AddTable; tables that already
                // exist keep their data untouched.
                if (ds.Tables.Contains(tableName) == false)
                {
                    this.AddTable(ds, tableName);
                    setToDefault = true;
                }
            }

            // Files that predate these columns get both IsWireless and IsSelected at once, but the
            // check looks only at IsWireless.
            if (ds.Tables["DetectedProgrammer"].Columns.Contains("IsWireless") == false)
            {
                setToDefault = true;
                ds.Tables["DetectedProgrammer"].Columns.Add("IsWireless", typeof(bool))
                    .ColumnMapping = MappingType.Element;
                ds.Tables["DetectedProgrammer"].Columns.Add("IsSelected", typeof(bool))
                    .ColumnMapping = MappingType.Element;
            }
            foreach (DataRow detectedProgrammerRow in ds.Tables["DetectedProgrammer"].Rows)
            {
                // Example: a Handle of "ABC_WIRELESS_2" lowercases to contain "wireless", so
                // IsWireless becomes true.
                if (detectedProgrammerRow["IsWireless"] is DBNull)
                {
                    detectedProgrammerRow["IsWireless"] =
                        (detectedProgrammerRow["Handle"].ToString().ToLowerInvariant().Contains("wireless"));
                }
                // IsSelected becomes true only when Handle equals the stored ProgrammerHandle
                // value exactly, with case counting.
                if (detectedProgrammerRow["IsSelected"] is DBNull)
                {
                    detectedProgrammerRow["IsSelected"] =
                        (detectedProgrammerRow["Handle"].ToString() ==
                         ds.Tables["ProgrammerHandle"].Rows[0]["Value"].ToString());
                }
            }


            // A newer addition.
            if (ds.Tables["DetectedProgrammer"].Columns.Contains("IsHiPro2") == false)
            {
                setToDefault = true;
                ds.Tables["DetectedProgrammer"].Columns.Add("IsHiPro2", typeof(bool))
                                .ColumnMapping = MappingType.Element;
            }
            // Rows from older files get IsHiPro2 set to false.
            foreach (DataRow detectedProgrammerRow in ds.Tables["DetectedProgrammer"].Rows)
            {
                if (detectedProgrammerRow["IsHiPro2"] is DBNull)
                {
                    detectedProgrammerRow["IsHiPro2"] = false;
                }
            }


            // In case a programmer is selected but the ProgrammerHandle isn't set we
            // need to set it.
            if (this.ProgrammerHandle == string.Empty)
            {
                // These reads go through the properties, so they see _nonPersistedDataSet or
                // _dataset rather than ds. The ProgrammerHandle setter saves the file itself
                // unless persistence is disabled.
                if (DetectedProgrammers.Exists(p => p.IsSelected))
                {
                    IDetectedProgrammer programmer = DetectedProgrammers.Find(p => p.IsSelected);
                    this.ProgrammerHandle = programmer.Handle;
                }
            }

            // Values backfilled only into columns that already existed do not set this flag, so
            // they reach disk with the next save.
            if (setToDefault)
            {
                ds.WriteXml(this.ConfigFilePath, XmlWriteMode.WriteSchema);
            }
        }
        /// <summary>
        /// Creates one table with its columns. ProgrammerHandle's Value column is written as an XML
        /// attribute and all other columns as elements.
        /// </summary>
        void AddTable(DataSet ds, string tableName)
        {
            switch (tableName)
            {
                case "ProgrammerHandle":
                    DataTable table = new DataTable("ProgrammerHandle");
                    table.Columns.Add("Value", typeof(string)).ColumnMapping = MappingType.Attribute;
                    ds.Tables.Add(table);
                    this.SetInitialData(ds, tableName);
                    break;
                case "SoundCalibration":
                    DataTable tableSC = new DataTable("SoundCalibration");
                    tableSC.Columns.Add("Value", typeof(string)).ColumnMapping = MappingType.Element;
                    ds.Tables.Add(tableSC);
                    this.SetInitialData(ds, tableName);
                    break;
                case "SoundTracAvailable":
                    DataTable tableSTA = new DataTable("SoundTracAvailable");
                    tableSTA.Columns.Add("Value", typeof(bool)).ColumnMapping = MappingType.Element;
                    ds.Tables.Add(tableSTA);
                    this.SetInitialData(ds, tableName);
                    break;
                case "WirelessRFProfileOverride":
                    DataTable tableWRO = new DataTable("WirelessRFProfileOverride");
                    tableWRO.Columns.Add("Value", typeof(string)).ColumnMapping = MappingType.Element;
                    ds.Tables.Add(tableWRO);
                    this.SetInitialData(ds, tableName);
                    break;
                // DetectedProgrammer gets no default row, so the programmer list starts empty. The
                // DetectedProgrammers setter adds rows by position in this column order.
                case "DetectedProgrammer":
                    DataTable tableDP = new DataTable("DetectedProgrammer");
                    tableDP.Columns.Add("Type", typeof(string)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("Name", typeof(string)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("SerialNumber", typeof(string)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("ComPort", typeof(string)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("Handle", typeof(string)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("IsHiPro", typeof(bool)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("IsWireless", typeof(bool)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("IsSelected", typeof(bool)).ColumnMapping = MappingType.Element;
                    tableDP.Columns.Add("IsHiPro2", typeof(bool)).ColumnMapping = MappingType.Element;
                    ds.Tables.Add(tableDP);
                    break;
                case "WindowPlacement":
                    DataTable tableWP = new DataTable("WindowPlacement");
                    tableWP.Columns.Add("Value", typeof(string)).ColumnMapping = MappingType.Element;
                    ds.Tables.Add(tableWP);
                    this.SetInitialData(ds, tableName);
                    break;
                case "SubjectiveSpace":
                    DataTable tableSS = new DataTable("SubjectiveSpace");
                    tableSS.Columns.Add("Value", typeof(string)).ColumnMapping = MappingType.Element;
                    ds.Tables.Add(tableSS);
                    this.SetInitialData(ds, tableName);
                    break;
            }
            
        }

        
        /// <summary>
        /// The DataSet name, MachineData, becomes the XML root element; SyncDataTables then adds
        /// every table from _tableNames.
        /// </summary>
        DataSet CreateDataSet()
        {
            DataSet _dataset;
            _dataset = new DataSet("MachineData");
            this.SyncDataTables(_dataset);
            return _dataset;
        }

        #endregion
        #region Properties
        public static MachineConfigurationData Instance
        {
            get { return _Instance.Value; }
        }
        /// <summary>
        /// Tells you if PFS has been launched for the first time.
        /// </summary>
        public bool FirstLaunchOfInspire
        {
            get { return _FirstLaunchOfInspire; }
        }

        public string SoundCalibrationData
        {
            // Rows[0] is the row created by AddTable; a DBNull value reads back as an empty
            // string.
            get { return Convert.ToString(_dataset.Tables["SoundCalibration"].Rows[0]["Value"], CultureInfo.InvariantCulture); }
            set
            {
                _dataset.Tables["SoundCalibration"].Rows[0]["Value"] = value;
                // Each set rewrites the entire file, not only this value.
                _dataset.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
            }
        }

        public string SubjectiveSpaceVolumeLevel
        {
            get { return Convert.ToString(_dataset.Tables["SubjectiveSpace"].Rows[0]["Value"], CultureInfo.InvariantCulture); }
            set
            {
                _dataset.Tables["SubjectiveSpace"].Rows[0]["Value"] = value;
                _dataset.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
            }
        }

        public bool SoundTracAvailable
        {
            get { return false; }
            set
            {
                _dataset.Tables["SoundTracAvailable"].Rows[0]["Value"] = value;
                _dataset.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
            }
        }

        public string WirelessRFProfileOverride
        {
            get { return Convert.ToString(_dataset.Tables["WirelessRFProfileOverride"].Rows[0]["Value"], CultureInfo.InvariantCulture); }
            set
            {
                _dataset.Tables["WirelessRFProfileOverride"].Rows[0]["Value"] = value;
                _dataset.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
            }
        }

        public bool DisableProgrammerManagementAndPersistence
        {
            get
            {
                return _disableProgrammerManagementAndPersistence;
            }
            set
            {
                _disableProgrammerManagementAndPersistence = value;
                // Enabling takes a snapshot: Clone copies the schema and ImportRow copies each
                // row, so later programmer changes touch only the copy. Enabling again while
                // already enabled throws away earlier in-memory changes and copies the persisted
                // values anew.
                if (_disableProgrammerManagementAndPersistence == true && _dataset != null)
                {
                    _nonPersistedDataSet = new DataSet();
                    string[] tableNames = new string[] { "ProgrammerHandle", "DetectedProgrammer"};

                    foreach (string tableName in tableNames)
                    {
                        if (_dataset.Tables.Contains(tableName))
                        {
                            DataTable sourceTable = _dataset.Tables[tableName];
                            DataTable destinationTable = sourceTable.Clone();

                            _nonPersistedDataSet.Tables.Add(destinationTable);

                            foreach (DataRow row in sourceTable.Rows)
                            {
                                destinationTable.ImportRow(row);
                            }
                        }
                    }

                }
                else
                {
                    // Dropping the copy makes ProgrammerHandle and DetectedProgrammers read
                    // _dataset again.
                    _nonPersistedDataSet = null;

                    // Reset to the persistent values, in case they were changed while disabled
                    _isDetectedProgrammerListDirty = true;

                }
            }
        }

        /// <summary>
        /// Registers a property for the programmer type parsed from programmerHandle; the handle is
        /// used only to find that type. Setting the same name again replaces its value. The cached
        /// programmer list is marked dirty so its handles are rebuilt with the new property.
        /// </summary>
        public void SetNonPersistentHandlePropertyForProgrammerType(string programmerHandle, string propertyName, string propertyValue)
        {
            ProgrammerHandleInfo handleInfo = ProgrammerHandleParser.ParseHandle(programmerHandle, false);
            if (!_programmerTypeToNonPersistentHandleProperties.ContainsKey(handleInfo.ProgrammerType))
            {
                _programmerTypeToNonPersistentHandleProperties[handleInfo.ProgrammerType] = new Dictionary<string, string>();
            }
            _programmerTypeToNonPersistentHandleProperties[handleInfo.ProgrammerType][propertyName] = propertyValue;
            _isDetectedProgrammerListDirty = true;
        }
        /// <summary>
        /// Returns the handle in the parser's form, with every registered property for its type
        /// added in dictionary order. A handle the parser cannot read comes back unchanged.
        /// </summary>
        private string InjectNonPersistentHandleProperties(string programmerHandle)
        {
            ProgrammerHandleInfo handleInfo = ProgrammerHandleParser.ParseHandle(programmerHandle, false);
            if (handleInfo == null)
            {
                return programmerHandle;
            }

            string newHandle = handleInfo.Handle;
            if (_programmerTypeToNonPersistentHandleProperties.ContainsKey(handleInfo.ProgrammerType))
            {
                foreach (KeyValuePair<string, string> propertyNameValue in _programmerTypeToNonPersistentHandleProperties[handleInfo.ProgrammerType])
                {
                    newHandle = ProgrammerHandleParser.InjectProgrammerProperty(propertyNameValue.Key, propertyNameValue.Value, newHandle);
                }
            }

            return newHandle;
        }

        /// <summary>
        /// Removes each registered property name for the handle's type, so injected values never
        /// reach the stored tables. Example: with property P registered for a type, reading a
        /// stored handle H yields H plus P, and setting that value back stores H without P.
        /// </summary>
        private string StripNonPersistentHandleProperties(string programmerHandle)
        {
            ProgrammerHandleInfo handleInfo = ProgrammerHandleParser.ParseHandle(programmerHandle, false);
            if (handleInfo == null)
            {
                return programmerHandle;
            }

            string newHandle = handleInfo.Handle;
            if (_programmerTypeToNonPersistentHandleProperties.ContainsKey(handleInfo.ProgrammerType))
            {
                foreach (KeyValuePair<string, string> propertyNameValue in _programmerTypeToNonPersistentHandleProperties[handleInfo.ProgrammerType])
                {
                    newHandle = ProgrammerHandleParser.StripProgrammerProperty(propertyNameValue.Key, newHandle);
                }
            }

            return newHandle;
        }

        public string ProgrammerHandle
        {
            get
            {
                // The in-memory copy takes precedence while persistence is disabled.
                var dataSet = _nonPersistedDataSet ?? _dataset;
                if (dataSet != null && dataSet.Tables.Contains("ProgrammerHandle"))
                {
                    return InjectNonPersistentHandleProperties(Convert.ToString(dataSet.Tables["ProgrammerHandle"].Rows[0]["Value"], CultureInfo.InvariantCulture));
                }
                else
                {
                    // Returned when loading failed and left no DataSet, or when the table is
                    // absent.
                    return string.Empty;
                }
            }
            set
            {
                var dataSet = _nonPersistedDataSet ?? _dataset;
                if (dataSet != null)
                {
                    // Stripped before storage so non-persistent properties are never saved; the
                    // file is written only while persistence is enabled.
                    dataSet.Tables["ProgrammerHandle"].Rows[0]["Value"] = StripNonPersistentHandleProperties(value);
                    if (!_disableProgrammerManagementAndPersistence)
                    {
                        dataSet.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
                    }
                }
            }
        }

        /// <summary>
        /// True makes the next read of DetectedProgrammers rebuild _programmers from the active
        /// table.
        /// </summary>
        private bool _isDetectedProgrammerListDirty = true;
        private List<IDetectedProgrammer> _programmers;

        /// <summary>
        /// The getter returns the same cached list until something marks it dirty, so changes made
        /// directly to the returned list are not stored. Assigning a list through the setter stores
        /// it.
        /// </summary>
        public List<IDetectedProgrammer> DetectedProgrammers
        {
            get
            {
                if (_isDetectedProgrammerListDirty)
                {
                    _programmers = new List<IDetectedProgrammer>();
                    var dataSet = _nonPersistedDataSet ?? _dataset;
                    if (dataSet != null && dataSet.Tables.Contains("DetectedProgrammer"))
                    {
                        foreach (DataRow r in dataSet.Tables["DetectedProgrammer"].Rows)
                        {
                            // Handles get non-persistent properties injected. The bool conversions
                            // rely on SyncDataTables having filled IsWireless, IsSelected and
                            // IsHiPro2.
                            IDetectedProgrammer p = new DetectedProgrammer
                            {
                                Type = (Convert.ToString(r["Type"], CultureInfo.InvariantCulture)),
                                Name = (Convert.ToString(r["Name"], CultureInfo.InvariantCulture)),
                                SerialNumber = (Convert.ToString(r["SerialNumber"], CultureInfo.InvariantCulture)),
                                ComPort = (Convert.ToString(r["ComPort"], CultureInfo.InvariantCulture)),
                                Handle = InjectNonPersistentHandleProperties(Convert.ToString(r["Handle"], CultureInfo.InvariantCulture)),
                                IsHiPro = (Convert.ToBoolean(r["IsHiPro"], CultureInfo.InvariantCulture)),
                                IsWireless = (Convert.ToBoolean(r["IsWireless"], CultureInfo.InvariantCulture)),
                                IsSelected = (Convert.ToBoolean(r["IsSelected"], CultureInfo.InvariantCulture)),
                                IsHiPro2 = Convert.ToBoolean(r["IsHiPro2"], CultureInfo.InvariantCulture)
                            };
                            _programmers.Add(p);
                        }
                    }
                    _isDetectedProgrammerListDirty = false;
                }
                return _programmers;
            }
            set
            {
                // Replaces every row of the active table. Values go in by position, so they must
                // follow the column order that AddTable and SyncDataTables build.
                DataTable t = (_nonPersistedDataSet ?? _dataset).Tables["DetectedProgrammer"];
                t.Rows.Clear();
                foreach (IDetectedProgrammer p in value)
                {
                    t.Rows.Add(new object[]{p.Type, p.Name, p.SerialNumber, p.ComPort,
                                                StripNonPersistentHandleProperties(p.Handle), 
                                                p.IsHiPro, p.IsWireless, p.IsSelected, p.IsHiPro2});
                }

                // We check with _dataset here because we are writing the non-persisted data, so we only want
                // to persist the data straight to the dataset if we are not in this disabled mode.
                if (!_disableProgrammerManagementAndPersistence)
                {
                    _dataset.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
                }

                // The next read rebuilds the list from the rows just written, with handle
                // properties injected again.
                _isDetectedProgrammerListDirty = true;
            }
        }
        public string WindowPlacement
        {
            // Unlike the programmer properties, this always reads and writes _dataset, whether or
            // not persistence is disabled.
            get { return Convert.ToString(_dataset.Tables["WindowPlacement"].Rows[0]["Value"], CultureInfo.InvariantCulture); }
            set
            {
                _dataset.Tables["WindowPlacement"].Rows[0]["Value"] = value;
                _dataset.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
            }
        }
        #endregion
    }
}
