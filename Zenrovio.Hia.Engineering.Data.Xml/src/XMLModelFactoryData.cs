/*
 * Answers model-factory queries from an XML file read into a DataSet instead of from a database
 * connection. The data is loaded lazily: each query that reads tables first checks whether the
 * DataSet is null and, if so, calls LoadConfigDataSet, while Disconnect sets it back to null so
 * the next query reads the file again. Table results are handed back as XMLDataReader instances
 * wrapping a DataTable, through DataSetToDataReader or, for a single set, a filtered copy built in
 * GetModelMeasurementSet. Many members return fixed values such as -1 or null without touching the
 * data.
 */
using System;
using System.Data;
using System.Globalization;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Engineering.Data.Xml
{
    public class XMLModelFactoryData : IModelFactoryData, IGenericData
    {
        /// <summary>
        /// Holds every table read from the XML file; null means not loaded yet, and it is the test
        /// each query uses to decide whether to load.
        /// </summary>
        private DataSet m_oDataSet;
        private string m_sXMLPath = string.Empty;
        /// <summary>
        /// Starts true; LoadConfigDataSet and Initialize set it false and Disconnect sets it true
        /// again, and IsConnected reports its inverse.
        /// </summary>
        private bool m_bClosed = true;

        public XMLModelFactoryData()
        {
        }

        /// <summary>
        /// Builds a fresh DataSet and fills it with ReadXml from a fixed file name under the
        /// configured SDK path, then marks the object as connected.
        /// </summary>
        private void LoadConfigDataSet()
        {
            this.m_oDataSet = new DataSet();
            // Invariant culture keeps the parsing and comparison of values independent of the
            // machine's regional settings.
            this.m_oDataSet.Locale = CultureInfo.InvariantCulture;
                      
            // The file name is joined to the configured directory with a backslash, so the
            // directory value must not already end with one.
            string sXMLPath = SDKAppSettings.EngineeringSDKConfigPath() + "\\ModelRev9.xml";

            this.m_oDataSet.ReadXml(sXMLPath);
            this.m_bClosed = false;
        }
        #region IModelFactory Members

        /// <summary>
        /// None of the identity arguments are used; the call passes 1 to the manufacturing case,
        /// which ends in GetModelMeasurementSets and returns the whole RESPONSEMODIFIERSET table.
        /// </summary>
        public IDataReader GetModelMeasurementSetsByIndentityLimitedByParts(
            int FirmwareID,
            string FirmwareRevision, 
            int PlatformID,
            string PlatFormRevision,
            int ModelRevisionID,
            int[] PartPackageIds)
        {
            return this.GetModelMeasurementSets_ManufactoringUseCase(1);
        }

        /// <summary>
        /// Forwards to GetModelMeasurementSetsByIndentifyFields, which returns the full
        /// RESPONSEMODIFIERSET table whatever the arguments are.
        /// </summary>
        public IDataReader GetModelMeasurementSets_ElectricalUseCase(
            int FirmwareID,
            string FirmwareRevision,
            int PlatformID, 
            string PlatformRevision,
            int ModelRevisionID)
        {
            return this.GetModelMeasurementSetsByIndentifyFields(FirmwareID, FirmwareRevision, PlatformID, PlatformRevision, ModelRevisionID);
        }      

        /// <summary>
        /// Passes through to GetModelMeasurementSetsByIndentityLimitedByParts, so the part package
        /// IDs do not narrow the result.
        /// </summary>
        public IDataReader GetModelMeasurementSets_AcousticUseCase(
            int FirmwareID, 
            string FirmwareRevision, 
            int PlatformID, 
            string PlatformRevision,
            int ModelRevisionID,
            int[] PartPackageIds)
        {
            return this.GetModelMeasurementSetsByIndentityLimitedByParts(FirmwareID, FirmwareRevision, PlatformID, PlatformRevision, ModelRevisionID, PartPackageIds);
        }

        public IDataReader GetModelMeasurementSets_ManufactoringUseCase(int EngineeringInstrumentID)
        {
            return this.GetModelMeasurementSets(EngineeringInstrumentID);
        }

        /// <summary>
        /// Returns -1 for every input.
        /// </summary>
        public int GetEngineeringIDFromIdentityFields(
            int FirmwareID,
            string FirmwareRevisionID,
            int PlatformID,
            string PlatformRevisionID,
            int ModelRevisionID,
            int HardwareConfigurationId,
            int FirmwareFeaturePackageId)
        {
            return -1;
        }

        public int GetFirmwareIDFromEngineeringInstrumentID(int EngineeringInstrumentID)
        {
           return -1;
        }

        #endregion

#region IModelFactory Members

        public IDataReader GetScalarsByIndentifyFields(
            int FirmwareID,
            string FirmwareRevisionID,
            int PlatformID,
            string PlatformRevisionID,
            int ModelID)
        {
            // Lazy load shared by the table queries; the first call that finds no DataSet reads
            // the file.
            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }
            // Returns the entire RESPONSEMODIFIERSCALAR table, or null if the XML produced no
            // table of that name.
            return this.DataSetToDataReader(
                this.m_oDataSet, "RESPONSEMODIFIERSCALAR");
        }

        public IDataReader GetModelMeasurementSetsByIndentifyFields(
            int FirmwareID,
            string FirmwareRevisionID,
            int PlatformID,
            string PlatformRevisionID,
            int ModelID)
        {
            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }
            return this.DataSetToDataReader(
                this.m_oDataSet, "RESPONSEMODIFIERSET");
        }

        public IDataReader GetScalars(int ModelDeviceAssignment)
        {
            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }
            return this.DataSetToDataReader(
                this.m_oDataSet, "RESPONSEMODIFIERSCALAR");
        }

        public IDataReader GetModelMeasurementSets(int ModelDeviceAssignment)
        {
            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }
            return this.DataSetToDataReader(
                this.m_oDataSet, "RESPONSEMODIFIERSET");
        }

        /// <summary>
        /// Returns the RESPONSEMODIFIER rows that belong to one set: it finds the set row by ID,
        /// follows the parent-child relation and copies each child into a schema copy of
        /// RESPONSEMODIFIER. An unknown SetID yields an empty reader rather than an error.
        /// </summary>
        public IDataReader GetModelMeasurementSet(int SetID)
        {

            DataTable oSetTable,oRespModTable;
            DataRow oRespModSetRow;
            DataRow[] oRespRows;
            DataColumn oCol;
            int iCount = 0;


            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }
            oSetTable = this.m_oDataSet.Tables["RESPONSEMODIFIERSET"];
            try
            {
                // Find below needs a primary key on ID. If the table has no key or a different one,
                // ID is made the key, and a failure to set it is rethrown as a DataException.
                if(oSetTable.PrimaryKey.Length == 0 || oSetTable.PrimaryKey[0].ColumnName.Equals("ID") == false)
                {
                    oCol = oSetTable.Columns["ID"];
                    oSetTable.PrimaryKey = new DataColumn[] { oCol };
                }
            }
            catch(Exception e)
            {
                throw new DataException("Failed to set Primary Key",e);
            }
            // Clone copies only the schema, so the result starts with no rows.
            oRespModTable = this.m_oDataSet.Tables["RESPONSEMODIFIER"].Clone();
            // Columns are walked from last to first because RemoveAt shifts later columns down;
            // with five columns, removing index 3 moves index 4 to 3, which has already been
            // checked.
            iCount = oRespModTable.Columns.Count - 1;
            for(;iCount >= 0; iCount--)
            {
                // Hidden columns are not part of the element content, so dropping them leaves the
                // reader with only the mapped columns.
                if(oRespModTable.Columns[iCount].ColumnMapping == MappingType.Hidden)
                {
                    oRespModTable.Columns.RemoveAt(iCount);
                }
            }
            try
            {
                // Find returns null when no row has the key, so a missing SetID does not land here
                // but fails on the next step instead.
                oRespModSetRow = oSetTable.Rows.Find(SetID);
            }
            catch (Exception)
            {
                return new XMLDataReader(oRespModTable);
            }
            try
            {
                // For a null row from Find this throws, the catch below logs it, and the empty
                // table is returned.
                oRespRows = oRespModSetRow.GetChildRows("RESPONSEMODIFIERSET_RESPONSEMODIFIER");
                if(oRespRows != null)
                {
                    foreach(DataRow r in oRespRows)
                    {
                        oRespModSetRow = oRespModTable.NewRow();
                        foreach(DataColumn dr in oRespModTable.Columns)
                        {
                            // Values are copied by column name, so every kept column must also
                            // exist in the source RESPONSEMODIFIER table.
                            oRespModSetRow[dr.ColumnName] =  r[dr.ColumnName];
                        }

                        oRespModTable.Rows.Add(oRespModSetRow);
                    }
                }
            }
            catch
            {
                // The failure is logged at debug level and the method still returns whatever rows
                // were copied before it.
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
            }
            return new XMLDataReader(oRespModTable);
        }

        /// <summary>
        /// Both arguments are unused; the MODELGROUPID is returned only when the table has exactly
        /// one row, so two rows or none give -1.
        /// </summary>
        public int GetDefaultModelDeviceAssignment(int HybridFamilyID, int ShellTypeID)
        {
            DataTable oTable;
            int iModelDAID = -1;            

            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }

            oTable = m_oDataSet.Tables["MODELGROUPDEVICEASSIGNMENT"];
            if(oTable.Rows.Count == 1)
            {
                iModelDAID = Convert.ToInt32(oTable.Rows[0]["MODELGROUPID"], CultureInfo.InvariantCulture);
            }

            return iModelDAID;
        }


        /// <summary>
        /// Same rule as GetDefaultModelDeviceAssignment: the arguments are not read and only a
        /// single-row table yields a value other than -1.
        /// </summary>
        public int GetVersionModelDeviceAssignmentForDeviceConfiguration(int DeviceConfiguration, double Version)
        {
            DataTable oTable;
            int iModelDAID = -1;            

            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }
            oTable = m_oDataSet.Tables["MODELGROUPDEVICEASSIGNMENT"];
            if(oTable.Rows.Count == 1)
            {
                iModelDAID = Convert.ToInt32(oTable.Rows[0]["MODELGROUPID"], CultureInfo.InvariantCulture);
            }

            return iModelDAID;
        }


        /// <summary>
        /// Scans rows in order and returns the MODELGROUPID of the first matching
        /// DEVICECONFIGURATIONID; for rows (3 → 10) and (3 → 11), asking for 3 gives 10, and asking
        /// for 7 gives -1.
        /// </summary>
        public int GetDefaultModelDeviceAssignmentForDeviceConfiguration(int DeviceConfiguration)
        {
            DataTable oTable;
            int iModelDAID = -1;            

            if(this.m_oDataSet == null)
            {
                this.LoadConfigDataSet();
            }

            oTable = m_oDataSet.Tables["MODELGROUPDEVICEASSIGNMENT"];
            foreach(DataRow row in oTable.Rows)
            {
                // Convert.ToInt32 throws on a DBNull or non-numeric value, so every row checked
                // before a match needs a usable ID.
                if(Convert.ToInt32(row["DEVICECONFIGURATIONID"], CultureInfo.InvariantCulture) == DeviceConfiguration)
                {
                    iModelDAID = Convert.ToInt32(row["MODELGROUPID"], CultureInfo.InvariantCulture);
                    break;
                }
            }

            return iModelDAID;
        }

        /// <summary>
        /// Returns null for every input.
        /// </summary>
        public IDataReader GetModelMeasurementSetsByHardwareConfig(int HardwareConfiguration, int ModelRevision)
        {
            return null;
        }


        public int GetReceiverByInstrumentID(int EngineeringInstrument)
        {
            return -1;
        }

        public int GetReceiverByHardwareConfigID(int HardwareConfiguration)
        {
            return -1;
        }

        public double? GetPreAmpGainByInstrumentID(int engineeringInstrumentID)
        {
            return null;
        }

        public double? GetDecimationFilterGainByInstrumentID(int engineeringInstrumentID)
        {
            return null;
        }


        public int GetReceiverByPartPackages(int[] PartPackages)
        {
            return -1;
        }

		/// <summary>
		/// Returns null for every input.
		/// </summary>
		public AcousticPlumbingItem[] GetAvailableAcousticPlumbingItems(int EngineeringInstrumentID, string fwconfigString)
		{
			return null;
		}

        /// <summary>
        /// Returns the default value of AcousticPlumbingItem without reading any data.
        /// </summary>
        public AcousticPlumbingItem GetAcousticPlumbingItem(int AcousticPlumbingItemID, string fwconfigString)
        {
            return default(AcousticPlumbingItem);
        }


        public IDataReader GetAcousticPlumbingItemFilterData(int AcousticPlumbingItemID)
        {
            return null;
        }

        public double[] GetAdrsParameters(int AcousticPlumbingItemID)
        {
            // Returns a one-element array holding -1 for every item ID.
            double[] arrPercentileData = new double[1];
            arrPercentileData[0] = -1;
            return arrPercentileData;
        }
        public bool IsConnected
        {
            get
            {
                return !m_bClosed;
            }
        }

        /// <summary>
        /// Dropping the DataSet makes the next query reload the file through LoadConfigDataSet.
        /// </summary>
        public void Disconnect()
        {
            this.m_bClosed = true;
            this.m_oDataSet = null;
            this.m_sXMLPath = string.Empty;
        }

        /// <summary>
        /// Stores the string and marks the object connected; the data itself is read on the first
        /// query by LoadConfigDataSet.
        /// </summary>
        public void Initialize(string ConnectionString)
        {
            this.m_sXMLPath = ConnectionString;
            this.m_bClosed = false;
        }
        #endregion

        /// <summary>
        /// IndexOf gives -1 for an absent table name, and in that case callers get null instead of
        /// a reader.
        /// </summary>
        private IDataReader DataSetToDataReader(DataSet Set, string TableName)
        {
            if(Set.Tables.IndexOf(TableName) > -1)
            {
                return new XMLDataReader(Set.Tables[TableName]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// No command object exists for XML-backed data, so this returns null.
        /// </summary>
        public System.Data.IDbCommand DbCommand
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null whatever connection string is given.
        /// </summary>
        public System.Data.IDbConnection GetConnection(string connectionString)
        {
            return null;
        }

        public System.Data.IDbConnection GetConnection()
        {
            return null;
        }

        public System.Data.IDbDataAdapter GetDataAdapter(System.Data.IDbCommand command)
        {
            return null;
        }
    }

    /// <summary>
    /// Exposes a DataTable through the IDataReader contract implemented by DataReaderBase; the
    /// internal constructor means only this assembly creates instances.
    /// </summary>
    public class XMLDataReader : DataReaderBase
    {
        internal XMLDataReader(DataTable oTable) : base(oTable) {}
    }
}
