/*
 * Collects descriptive data about one fitted engineering instrument at construction and exposes it
 * read-only. The constructor reads an algorithm version from fitting memory, loads the
 * instrument's parts into a DataTable, caches model measurement set versions keyed by type, and
 * resolves product line, style, matrix and feature names. Later getters only index into the parts
 * table or the version hashtable, and return an empty string or "??" for indexes or types they
 * don't hold.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using InspireStringEnums;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.TechnicalToolbox
{
	public class EngineeringPartsWrapper
	{
		private readonly int _EngineeringInstrumentID;
		/// <summary>
		/// Holds one row per part, and the getters read its PARTTYPENAME and NAME columns.
		/// </summary>
		private readonly DataTable _PartsTable;

		public string AlgorithmVersion { get; } = string.Empty;

		// store all the version for each valid modelmeasurementset for a given instrument
		private readonly Hashtable _ModelMeasurementVersions = new Hashtable();

		public EngineeringPartsWrapper(FittingInstrument fi)
		{
			// The instrument must be an EngineeringInstrument, or this cast throws and
			// construction fails.
			var instrument = (EngineeringInstrument)(HIAInstrument)(object)fi.Instrument;
			var side = fi.Side;

			_EngineeringInstrumentID = ((ManufacturableEngineeringIdentityMdaV1)instrument.EngineeringInstrumentIdentity).EngineeringInstrumentID;

			// get the algorithm version
			try
			{
				double tempValue = instrument.GetParamValue(MemoryTypeID.Fitting,
										  ParamIdentifier.FittingImageString,
										  0);

				string strTemp = tempValue.ToString(CultureInfo.InvariantCulture);
				// Invariant text longer than four characters is reformatted with five decimals and
				// split. For example, 1.23456 gives "1.23" + "x" + "456" = "1.23x456".
				if (strTemp.Length > 4)
				{
					strTemp = tempValue.ToString("0.00000", CultureInfo.InvariantCulture);  //show all 5 digits
					AlgorithmVersion = strTemp.Substring(0, 4) + "x" + strTemp.Substring(4, 3);

				}
				else if (strTemp.Length > 3)
				{
					// Only text of exactly four characters reaches here. For example, 12.5 gives
					// "12.50".
					AlgorithmVersion = tempValue.ToString("#.00", CultureInfo.InvariantCulture);
				}

			}
			catch (CommunicationsException cex)
			{
				// Only communications failures are caught here; the version stays empty and gets
				// the placeholder below.
				CommunicationsMgr.CurrentManagerInstance.HandleExceptionIfNeeded(side, string.Empty, cex);
			}

			// set the algorithm version to something obviously wrong
			if (AlgorithmVersion == string.Empty)
				AlgorithmVersion = "??.??.??";

			var iEngineeringBuilderData = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
			var reader = iEngineeringBuilderData.GetPartsByInstrumentID(_EngineeringInstrumentID);
			// The helper reads every row from the reader into memory, so the parts stay available
			// after the reader is closed.
			_PartsTable = DataReaderToDataTable(reader);
			reader.Close();
			reader = null;

			// get the modelmeasurement versions
			var iModelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create("IModelFactoryData");
			reader = iModelFactoryData.GetModelMeasurementSets_ManufactoringUseCase(_EngineeringInstrumentID);
			// Column ordinals are looked up once, before the loop, rather than once per row.
			var orModelMeasurementType = reader.GetOrdinal("MODELMEASUREMENTTYPE");
			var orVersion = reader.GetOrdinal("VERSION");
			while (reader.Read())
			{
				var modelMeasurementType = reader.GetInt32(orModelMeasurementType);
				var version = reader.GetString(orVersion);

				// Hashtable.Add throws if the reader returns the same measurement type twice,
				// which aborts construction.
				_ModelMeasurementVersions.Add(modelMeasurementType, version);
			}
			reader.Close();
			reader = null;

			ProductLine = Naming.GetMasterProductLineName_FromProductLineIncludeID(
				fi.Instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID,
				fi.Instrument.GetFirmwareVersion(),
				fi.Instrument.Definition.AudiologyInstrumentConfig.Style);

			Style = Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(
				fi.Instrument.Definition.AudiologyInstrumentConfig.StyleID,
				fi.Instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID,
				fi.Instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID);

			Matrix = fi.Instrument.Definition.AudiologyInstrumentConfig.Matrix.ToString();
			Features = Enum.GetName(typeof(CircuitFeaturePackageID), fi.Instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID);
		}

		public int EngineeringInstrumentID => _EngineeringInstrumentID;

		public int PartCount => _PartsTable.Rows.Count;

		public string GetPartName(int partIndex)
		{
			// Indexes are zero-based and only the upper bound is checked, so a negative index
			// throws from the Rows indexer.
			if (partIndex >= PartCount)
				return string.Empty;

			return _PartsTable.Rows[partIndex]["PARTTYPENAME"].ToString();
		}

		public string GetPartValue(int partIndex)
		{
			if (partIndex >= PartCount)
				return string.Empty;

			return _PartsTable.Rows[partIndex]["NAME"].ToString();
		}

		public string ProductLine { get; }

		public string Style { get; }

		public string Matrix { get; }

		public string Features { get; }

		public string GetModelMeasurementVersion(int modelMeasurementType)
		{
			// Keys are boxed ints, matching the ints added in the constructor, so lookups by value
			// succeed.
			if (_ModelMeasurementVersions.Contains(modelMeasurementType))
				return _ModelMeasurementVersions[modelMeasurementType].ToString();
			return "??";
		}

		/// <summary>
		/// Builds columns from the reader's field names and types, then copies every row into the
		/// table and closes the reader.
		/// </summary>
		private DataTable DataReaderToDataTable(IDataReader oReader)
		{
			DataTable dt = new DataTable();
			// BeginLoadData turns off notifications, index maintenance and constraints until
			// EndLoadData runs after the last row.
			dt.BeginLoadData();
			for (int i = 0; i < oReader.FieldCount; i++)
			{
				dt.Columns.Add(oReader.GetName(i), oReader.GetFieldType(i));
			}

			object[] values = new object[oReader.FieldCount];
			while (oReader.Read())
			{
				// The same array is reused for every row, because Rows.Add copies its values into
				// a new row.
				oReader.GetValues(values);
				dt.Rows.Add(values);
			}

			oReader.Close();
			dt.EndLoadData();

			return dt;
		}
	}
}
