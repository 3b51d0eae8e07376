/*
 * Maps each catalog-browsing call of IEngineeringDataServices onto one fixed SQL query over the
 * platform, firmware, model revision, part, part package and measurement tables, and hands back
 * the open reader. Parameterless queries go through CreateDataReader. The others go through
 * CreateParameterizedReader, which binds the method's arguments by position to the @p0, @p1, ...
 * placeholders in the query text, so the argument order in each call must match that numbering.
 * GetDatabaseVersion is the one method that reads its own result: it takes a single row and
 * disposes the reader before returning. Platform and firmware revisions are matched by their
 * VERSION strings; platforms, firmware, parts and packages are matched by ID.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;

using Zenrovio.Framework;
using Zenrovio.Framework.Data.Sql;

namespace Zenrovio.Hia.Engineering.Data.Sql
{
    /// <summary>
    /// Generic SQL base class for the engineering data services DAO: browses the platform,
    /// firmware, part and measurement tables of the product catalog. Derived classes supply the
    /// database factory. Every reader is returned open and the caller closes it.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlEngineeringDataServicesData : SqlGenericDataBase, IEngineeringDataServices
    {
        #region SQL

        private const string LOCATE_ALL_PLATFORMS =
            @"SELECT DSPPLATFORM.ID, DSPPLATFORM.NAME, DSPPLATFORM.VERSION FROM DSPPLATFORM ORDER BY DSPPLATFORM.ID";

        private const string LOCATE_PLATFORM_REVISIONS =
            @"SELECT PLATFORMREVISION.ID, PLATFORMREVISION.NAME, PLATFORMREVISION.VERSION
FROM PLATFORMREVISION
WHERE PLATFORMREVISION.PLATFORM = @p0
ORDER BY PLATFORMREVISION.ID";

        private const string LOCATE_FIRMWARE_BY_PLATFORM =
            @"SELECT DISTINCT FIRMWARE.ID, FIRMWARE.NAME, FIRMWARE.VERSION
FROM FIRMWARE, FIRMWAREREVISION, PLATFORMFIRMWAREREVISION, PLATFORMREVISION
WHERE PLATFORMREVISION.PLATFORM = @p0
  AND PLATFORMREVISION.VERSION = @p1
  AND PLATFORMFIRMWAREREVISION.PLATFORMREVISION = PLATFORMREVISION.ID
  AND PLATFORMFIRMWAREREVISION.FIRMWAREREVISION = FIRMWAREREVISION.ID
  AND FIRMWAREREVISION.FIRMWARE = FIRMWARE.ID
ORDER BY FIRMWARE.ID";

        private const string LOCATE_FIRMWAREREVISIONS_BY_PLATFORM_FIRMWARE =
            @"SELECT DISTINCT FIRMWAREREVISION.ID, FIRMWAREREVISION.NAME, FIRMWAREREVISION.VERSION
FROM FIRMWAREREVISION, PLATFORMFIRMWAREREVISION, PLATFORMREVISION
WHERE PLATFORMREVISION.PLATFORM = @p0
  AND PLATFORMREVISION.VERSION = @p1
  AND FIRMWAREREVISION.FIRMWARE = @p2
  AND PLATFORMFIRMWAREREVISION.PLATFORMREVISION = PLATFORMREVISION.ID
  AND PLATFORMFIRMWAREREVISION.FIRMWAREREVISION = FIRMWAREREVISION.ID
ORDER BY FIRMWAREREVISION.ID";

        private const string LOCATE_MODELREVISIONS_BY_FIRMWARE =
            @"SELECT DISTINCT MODELREVISION.ID, MODELREVISION.NAME
FROM MODELREVISION, FIRMWARECONFIGURATION, FIRMWAREREVISION
WHERE FIRMWAREREVISION.FIRMWARE = @p0
  AND FIRMWAREREVISION.VERSION = @p1
  AND FIRMWARECONFIGURATION.FIRMWAREREVISION = FIRMWAREREVISION.ID
  AND FIRMWARECONFIGURATION.MODELREVISION = MODELREVISION.ID
ORDER BY MODELREVISION.ID";

        private const string LOCATE_PARTS_BY_TYPE =
            @"SELECT MODELPART.ID, MODELPART.NAME FROM MODELPART WHERE MODELPART.MODELPARTTYPE = @p0 ORDER BY MODELPART.ID";

        private const string LOCATE_ALL_PARTS =
            @"SELECT MODELPART.ID, MODELPART.NAME, MODELPART.MODELPARTTYPE FROM MODELPART ORDER BY MODELPART.ID";

        private const string LOCATE_PART_TYPES =
            @"SELECT MODELPARTTYPE.ID, MODELPARTTYPE.NAME FROM MODELPARTTYPE ORDER BY MODELPARTTYPE.ID";

        /// <summary>
        /// Parts are tied to platform revisions through MODELPARTPLATFORMREVMAP, and DISTINCT
        /// collapses repeated map rows for the same part.
        /// </summary>
        private const string LOCATE_PARTS_BY_PLATFORM =
            @"SELECT DISTINCT MODELPART.ID, MODELPART.NAME, MODELPART.MODELPARTTYPE AS PARTTYPE
FROM MODELPART, MODELPARTPLATFORMREVMAP, PLATFORMREVISION
WHERE PLATFORMREVISION.PLATFORM = @p0
  AND PLATFORMREVISION.VERSION = @p1
  AND MODELPARTPLATFORMREVMAP.PLATFORMREVISION = PLATFORMREVISION.ID
  AND MODELPARTPLATFORMREVMAP.MODELPART = MODELPART.ID
ORDER BY MODELPART.ID";

        /// <summary>
        /// The firmware only decides which platform revisions qualify, because the parts still come
        /// from the platform revision map. The result is that revision's parts when it carries the
        /// given firmware revision, and empty otherwise.
        /// </summary>
        private const string LOCATE_PARTS_BY_PLATFORM_FIRMWARE =
            @"SELECT DISTINCT MODELPART.ID, MODELPART.NAME, MODELPART.MODELPARTTYPE
FROM MODELPART, MODELPARTPLATFORMREVMAP, PLATFORMREVISION, PLATFORMFIRMWAREREVISION, FIRMWAREREVISION
WHERE PLATFORMREVISION.PLATFORM = @p0
  AND PLATFORMREVISION.VERSION = @p1
  AND FIRMWAREREVISION.FIRMWARE = @p2
  AND FIRMWAREREVISION.VERSION = @p3
  AND PLATFORMFIRMWAREREVISION.PLATFORMREVISION = PLATFORMREVISION.ID
  AND PLATFORMFIRMWAREREVISION.FIRMWAREREVISION = FIRMWAREREVISION.ID
  AND MODELPARTPLATFORMREVMAP.PLATFORMREVISION = PLATFORMREVISION.ID
  AND MODELPARTPLATFORMREVMAP.MODELPART = MODELPART.ID
ORDER BY MODELPART.ID";

        private const string LOCATE_PARTPACKAGES_BY_PART =
            @"SELECT MODELPARTPACKAGE.ID, MODELPARTPACKAGE.NAME, MODELPARTPACKAGE.DESCRIPTION
FROM MODELPARTPACKAGE
WHERE MODELPARTPACKAGE.PRIMARYMODELPART = @p0
ORDER BY MODELPARTPACKAGE.ID";

        private const string LOCATE_PARTPACKAGES_BY_PARTTYPE =
            @"SELECT MPP.ID, MPP.NAME
FROM MODELPARTPACKAGE MPP, MODELPART MP
WHERE MP.MODELPARTTYPE = @p0
  AND MPP.PRIMARYMODELPART = MP.ID
ORDER BY MPP.ID";

        /// <summary>
        /// Follows instrument to instrument configuration to hardware configuration items to
        /// package. DISTINCT keeps one row per package even when several items of the same hardware
        /// configuration name it.
        /// </summary>
        private const string LOCATE_PARTPACKAGES_BY_ENGINEERINGINSTRUMENTID =
            @"SELECT DISTINCT MPP.ID, MPP.NAME
FROM ENGINEERINGINSTRUMENT EI, INSTRUMENTCONFIGURATION IC, HARDWARECONFIGITEM HCI, MODELPARTPACKAGE MPP
WHERE EI.ID = @p0
  AND EI.INSTRUMENTCONFIGURATION = IC.ID
  AND IC.HARDWARECONFIGURATION = HCI.HARDWARECONFIGURATION
  AND HCI.MODELPARTPACKAGE = MPP.ID
ORDER BY MPP.ID";

        /// <summary>
        /// The package row joins to its primary part and that part's type, so each package row with
        /// the given ID gives one row.
        /// </summary>
        private const string LOCATE_MAINPART_FOR_PARTPACKAGE =
            @"SELECT MP.ID, MP.NAME, MPT.ID AS PARTTYPEID, MPT.NAME AS PARTTYPENAME
FROM MODELPARTPACKAGE MPP, MODELPART MP, MODELPARTTYPE MPT
WHERE MPP.ID = @p0
  AND MPP.PRIMARYMODELPART = MP.ID
  AND MP.MODELPARTTYPE = MPT.ID";

        /// <summary>
        /// Lists the parts held in MODELPARTPACKAGEITEM for the package. The primary part is read
        /// separately by the main-part query.
        /// </summary>
        private const string LOCATE_ASSOCIATEDPARTS_FOR_PARTPACKAGE =
            @"SELECT MP.ID, MP.NAME, MPT.ID AS PARTTYPEID, MPT.NAME AS PARTTYPENAME
FROM MODELPARTPACKAGEITEM MPPI, MODELPART MP, MODELPARTTYPE MPT
WHERE MPPI.MODELPARTPACKAGE = @p0
  AND MPPI.PART = MP.ID
  AND MP.MODELPARTTYPE = MPT.ID
ORDER BY MP.ID";

        private const string LOCATE_MEASUREMENTSETS_FOR_PARTPACKAGE =
            @"SELECT DISTINCT MMS.ID, MMS.NAME, MMS.MODELMEASUREMENTTYPE, MMS.MEASUREMENTUNIT
FROM MODELMEASUREMENTSET MMS, MODELPARTPACKAGEMEASURESETMAP MPPMSM
WHERE MPPMSM.MODELPARTPACKAGE = @p0
  AND MPPMSM.MODELREVISION = @p1
  AND MPPMSM.MODELMEASUREMENTSET = MMS.ID
ORDER BY MMS.ID";

        private const string LOCATE_MEASUREMENTS_FOR_MEASUREMENTSET =
            @"SELECT MODELMEASUREMENT.KEY, MODELMEASUREMENT.ID, MODELMEASUREMENT.VALUE
FROM MODELMEASUREMENT
WHERE MODELMEASUREMENT.MODELMEASUREMENTSET = @p0
ORDER BY MODELMEASUREMENT.KEY";

        private const string LOCATE_MEASUREMENT_TYPES =
            @"SELECT MODELMEASUREMENTTYPE.ID, MODELMEASUREMENTTYPE.NAME FROM MODELMEASUREMENTTYPE ORDER BY MODELMEASUREMENTTYPE.ID";

        private const string LOCATE_MEASUREMENT_UNITS =
            @"SELECT MEASUREMENTUNIT.ID, MEASUREMENTUNIT.NAME FROM MEASUREMENTUNIT ORDER BY MEASUREMENTUNIT.ID";

        private const string LOCATE_ALL_MODELREVISIONS =
            @"SELECT MODELREVISION.ID, MODELREVISION.NAME FROM MODELREVISION ORDER BY MODELREVISION.ID";

        /// <summary>
        /// Picks the current row by its ID, not by comparing MAJORVERSION and MINORVERSION.
        /// </summary>
        private const string LOCATE_DATABASE_VERSION =
            @"SELECT DBVERSION.MAJORVERSION, DBVERSION.MINORVERSION FROM DBVERSION
WHERE DBVERSION.ID IN (SELECT MAX(DBVERSION.ID) FROM DBVERSION)";

        #endregion

        #region IEngineeringDataServices Members

        public IDataReader GetAllPlatforms()
        {
            return CreateDataReader(LOCATE_ALL_PLATFORMS);
        }

        /// <summary>
        /// Shell codes are the parts of the shell part type.
        /// </summary>
        public IDataReader GetAllShellCodes()
        {
            // The enum is cast to int because the query compares it with the integer MODELPARTTYPE
            // column.
            return CreateParameterizedReader(LOCATE_PARTS_BY_TYPE, (int)ModelPartType.Shell);
        }

        public IDataReader GetAllParts()
        {
            return CreateDataReader(LOCATE_ALL_PARTS);
        }

        public IDataReader GetPartTypes()
        {
            return CreateDataReader(LOCATE_PART_TYPES);
        }

        public IDataReader GetPlatformRevisions(int PlatformID)
        {
            return CreateParameterizedReader(LOCATE_PLATFORM_REVISIONS, PlatformID);
        }

        public IDataReader GetFirmwareByPlatform(int PlatformID, string PlatformRevision)
        {
            // Argument order fixes the binding: PlatformID becomes @p0 and PlatformRevision
            // becomes @p1.
            return CreateParameterizedReader(LOCATE_FIRMWARE_BY_PLATFORM, PlatformID, PlatformRevision);
        }

        public IDataReader GetFirmwareRevisionsByPlatformFirmware(int PlatformID, string PlatformRevision, int FirmwareID)
        {
            return CreateParameterizedReader(LOCATE_FIRMWAREREVISIONS_BY_PLATFORM_FIRMWARE, PlatformID, PlatformRevision, FirmwareID);
        }

        public IDataReader GetModelRevisionsByFirmware(int FirmwareID, string FirmwareRevision)
        {
            return CreateParameterizedReader(LOCATE_MODELREVISIONS_BY_FIRMWARE, FirmwareID, FirmwareRevision);
        }

        public IDataReader GetPartsByPartType(int PartTypeID)
        {
            return CreateParameterizedReader(LOCATE_PARTS_BY_TYPE, PartTypeID);
        }

        /// <summary>
        /// Columns: ID, NAME, DESCRIPTION of the packages whose primary part is the given part.
        /// </summary>
        public IDataReader GetPartPackagesByPart(int PartID)
        {
            return CreateParameterizedReader(LOCATE_PARTPACKAGES_BY_PART, PartID);
        }

        public IDataReader GetPartPackagesByPartType(int PartTypeID)
        {
            return CreateParameterizedReader(LOCATE_PARTPACKAGES_BY_PARTTYPE, PartTypeID);
        }

        /// <summary>
        /// The part type column is named PARTTYPE here, unlike the other part queries.
        /// </summary>
        public IDataReader GetPartsByPlatform(int PlatformID, string PlatformRevision)
        {
            return CreateParameterizedReader(LOCATE_PARTS_BY_PLATFORM, PlatformID, PlatformRevision);
        }

        public IDataReader GetPartsByPlatformAndFirmware(int PlatformID, string PlatformRevision, int FirmwareID, string FirmwareRevision)
        {
            // Four values are bound in order: platform ID as @p0, platform revision as @p1,
            // firmware ID as @p2 and firmware revision as @p3.
            return CreateParameterizedReader(LOCATE_PARTS_BY_PLATFORM_FIRMWARE, PlatformID, PlatformRevision, FirmwareID, FirmwareRevision);
        }

        public IDataReader GetPartPackagesByEngineeringInstrumentID(int EngineeringInstrumentID)
        {
            return CreateParameterizedReader(LOCATE_PARTPACKAGES_BY_ENGINEERINGINSTRUMENTID, EngineeringInstrumentID);
        }

        /// <summary>
        /// Columns: part ID, part name, part type ID, part type name.
        /// </summary>
        public IDataReader GetMainPartForPartPackage(int PackageId)
        {
            return CreateParameterizedReader(LOCATE_MAINPART_FOR_PARTPACKAGE, PackageId);
        }

        /// <summary>
        /// Same columns as GetMainPartForPartPackage, one row per item of the package.
        /// </summary>
        public IDataReader GetAssociatedPartsForPartPackage(int PackageId)
        {
            return CreateParameterizedReader(LOCATE_ASSOCIATEDPARTS_FOR_PARTPACKAGE, PackageId);
        }

        /// <summary>
        /// Columns: set ID, set name, measurement type ID, measurement unit ID.
        /// </summary>
        public IDataReader GetMeasurementSetsForPartPackage(int PackageId, int ModelRevision)
        {
            // PackageId binds to @p0 and ModelRevision to @p1.
            return CreateParameterizedReader(LOCATE_MEASUREMENTSETS_FOR_PARTPACKAGE, PackageId, ModelRevision);
        }

        /// <summary>
        /// Columns: key, measurement ID, value, ordered by key (PartPackage reads the key first and the value third).
        /// </summary>
        public IDataReader GetMeasurementsForMeasurementSet(int MeasurementSet)
        {
            return CreateParameterizedReader(LOCATE_MEASUREMENTS_FOR_MEASUREMENTSET, MeasurementSet);
        }

        public IDataReader GetMeasurementTypes()
        {
            return CreateDataReader(LOCATE_MEASUREMENT_TYPES);
        }

        public IDataReader GetMeasurementUnits()
        {
            return CreateDataReader(LOCATE_MEASUREMENT_UNITS);
        }

        public IDataReader GetAllModelRevisions()
        {
            return CreateDataReader(LOCATE_ALL_MODELREVISIONS);
        }

        /// <summary>
        /// The row with the highest ID is the current version; an empty version table throws.
        /// </summary>
        public DBVersion GetDatabaseVersion()
        {
            DBVersion version = new DBVersion();
            // SingleRow tells the provider only one row is wanted. The using block disposes the
            // reader before the version is returned.
            using (IDataReader reader = CreateDataReader(LOCATE_DATABASE_VERSION, CommandBehavior.SingleRow))
            {
                // An empty DBVERSION table makes the subquery's MAX null, so no row matches and
                // Read returns false.
                if (!reader.Read())
                {
                    throw new EngineeringException("The database has no version");
                }
                // Columns are read by position, 0 being MAJORVERSION and 1 MINORVERSION. Convert
                // accepts whichever numeric type the provider returns.
                version.Major = Convert.ToInt32(reader[0], CultureInfo.InvariantCulture);
                version.Minor = Convert.ToInt32(reader[1], CultureInfo.InvariantCulture);
            }
            return version;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs a query whose values are bound as the parameters @p0, @p1, ... in order. The
        /// reader owns the connection and closes it; a failure releases the connection and is
        /// rethrown as a DataReaderException, as in CreateDataReader.
        /// </summary>
        private IDataReader CreateParameterizedReader(string query, params object[] values)
        {
            // Both start null so the catch block can tell how far setup got before the failure.
            IDataReader reader = null;
            IDbConnection connection = null;

            try
            {
                connection = this.EstablishConnection();
                IDbCommand command = this.CreateCommand(query, connection);
                // Each value is named @p plus its index, so values[0] fills @p0. For example, the
                // values (5, "B") bind @p0 = 5 and @p1 = "B".
                for (int i = 0; i < values.Length; i++)
                {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i.ToString(CultureInfo.InvariantCulture);
                    // A null argument is sent as DBNull.Value, a SQL NULL, which satisfies none of
                    // these queries' equality filters.
                    parameter.Value = values[i] ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
                // CloseConnection ties the connection to the reader, so closing the reader also
                // closes the connection opened here.
                reader = command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception exception)
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                else if (connection != null)
                {
                    // If the failure came after the connection opened but before a reader existed,
                    // the connection is released here, since no reader will close it.
                    this.ReleaseConnection(connection);
                }
                // The new exception keeps the original's message and carries the original as its
                // inner exception.
                throw new DataReaderException(exception.Message, exception);
            }

            return reader;
        }

        #endregion
    }
}
