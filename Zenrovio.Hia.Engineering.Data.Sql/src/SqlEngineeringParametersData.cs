namespace Zenrovio.Hia.Engineering.Data.Sql
{
	using System;
    using System.Diagnostics.Contracts;
	using System.Reflection;
	using System.Data;
	using System.Globalization;
	using System.Text;

	using FwkData = Zenrovio.Framework.Data;
	using EngErr = Zenrovio.Hia.Engineering;

	/// <summary>
	/// Generic SQL base class for engineering parameter DAO objects
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public abstract class SqlEngineeringParametersData : FwkData.Sql.SqlGenericDataBase, EngErr.Data.IEngineeringParameters
	{
		#region Data Structures

		//EID
		const string LOAD_BASICPARAMETERSET_BY_EID =
			@"SELECT PARAMETERSETXML
				FROM PLATFORMFIRMWAREPARAMSETMAP, ENGINEERINGPARAMETERSET, PLATFORMFIRMWAREREVISION,
				  FIRMWAREREVISION, FIRMWARECONFIGURATION, INSTRUMENTCONFIGURATION,
				  ENGINEERINGINSTRUMENT
				WHERE ENGINEERINGINSTRUMENT.ID = {0}
				  AND INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION
				  AND FIRMWARECONFIGURATION.ID = INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION
				  AND FIRMWAREREVISION.ID = FIRMWARECONFIGURATION.FIRMWAREREVISION
				  AND FIRMWAREREVISION.ID = PLATFORMFIRMWAREREVISION.FIRMWAREREVISION
				  AND PLATFORMFIRMWAREREVISION.ID = PLATFORMFIRMWAREPARAMSETMAP.PLATFORMFIRMWAREREVISION
				  AND ENGINEERINGPARAMETERSET.ID = PLATFORMFIRMWAREPARAMSETMAP.BASICPARAMETERSET
				  AND ENGINEERINGPARAMETERSET.ENGINEERINGPARAMETERSETTYPE = {1}
				  AND PLATFORMFIRMWAREPARAMSETMAP.ISCURRENTVERSION = 'Y'
				ORDER BY PLATFORMFIRMWAREPARAMSETMAP.ID DESC";

		//IDENTITY REVISIONS
		const string LOAD_BASICPARAMETERSET_BY_IDENTITY =
			@"SELECT PARAMETERSETXML
			FROM ENGINEERINGPARAMETERSET, PLATFORMFIRMWAREPARAMSETMAP, PLATFORMFIRMWAREREVISION,
			  FIRMWARE, FIRMWAREREVISION, DSPPLATFORM, PLATFORMREVISION
			WHERE FIRMWARE.VERSION = '{0}'
			  AND FIRMWAREREVISION.VERSION = '{1}'
			  AND DSPPLATFORM.VERSION = '{2}'
			  AND PLATFORMREVISION.VERSION = '{3}'
			  AND FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE
			  AND DSPPLATFORM.ID = FIRMWARE.PLATFORM
			  AND DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM
			  AND FIRMWAREREVISION.ID = PLATFORMFIRMWAREREVISION.FIRMWAREREVISION
			  AND PLATFORMREVISION.ID = PLATFORMFIRMWAREREVISION.PLATFORMREVISION
			  AND PLATFORMFIRMWAREREVISION.ID = PLATFORMFIRMWAREPARAMSETMAP.PLATFORMFIRMWAREREVISION
			  AND ENGINEERINGPARAMETERSET.ID = PLATFORMFIRMWAREPARAMSETMAP.BASICPARAMETERSET
			  AND ENGINEERINGPARAMETERSET.ENGINEERINGPARAMETERSETTYPE = {4}
			  AND PLATFORMFIRMWAREPARAMSETMAP.ISCURRENTVERSION = 'Y'
			ORDER BY PLATFORMFIRMWAREPARAMSETMAP.ID DESC";

		//EID
		const string LOAD_FEATUREPARAMETERSET_BY_EID =
			@"SELECT ENGINEERINGPARAMETERSET.PARAMETERSETXML
			FROM FIRMWAREREVISION, FIRMWARECONFIGURATION, PLATFORMFIRMWAREREVISION, INSTRUMENTCONFIGURATION,
			  FIRMWAREFEATUREPACKAGE, ENGINEERINGINSTRUMENT, FIRMWAREFEATUREPACKAGEMAP, ENGINEERINGPARAMETERSET
			WHERE ENGINEERINGINSTRUMENT.ID = {0}
			  AND FIRMWAREFEATUREPACKAGE.ID = FIRMWAREFEATUREPACKAGEMAP.FIRMWAREFEATUREPACKAGE
			  AND FIRMWAREFEATUREPACKAGE.ID = ENGINEERINGINSTRUMENT.FIRMWAREFEATUREPACKAGE 
			  AND FIRMWAREREVISION.ID = FIRMWARECONFIGURATION.FIRMWAREREVISION
			  AND FIRMWAREFEATUREPACKAGEMAP.FEATUREPARAMETERSET = ENGINEERINGPARAMETERSET.ID
			  AND INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION
			  AND PLATFORMFIRMWAREREVISION.ID = FIRMWAREFEATUREPACKAGEMAP.PLATFORMFIRMWAREREVISION
			  AND FIRMWARECONFIGURATION.ID = INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION
			  AND FIRMWAREREVISION.ID = PLATFORMFIRMWAREREVISION.FIRMWAREREVISION
			  AND ENGINEERINGPARAMETERSET.ENGINEERINGPARAMETERSETTYPE = {1}
			  AND FIRMWAREFEATUREPACKAGEMAP.ISCURRENTVERSION = 'Y'
			ORDER BY FIRMWAREFEATUREPACKAGEMAP.ID DESC";

		//IDENTITY REVISIONS
		const string LOAD_FEATUREPARAMETERSET_BY_IDENTITY =
			@"SELECT PARAMETERSETXML
			FROM ENGINEERINGPARAMETERSET, FIRMWAREFEATUREPACKAGEMAP, PLATFORMFIRMWAREREVISION,
			  FIRMWARE, FIRMWAREREVISION, DSPPLATFORM, PLATFORMREVISION, FIRMWAREFEATUREPACKAGE
			WHERE FIRMWARE.VERSION = '{0}'
			  AND FIRMWAREREVISION.VERSION = '{1}'
			  AND DSPPLATFORM.VERSION = '{2}'
			  AND PLATFORMREVISION.VERSION = '{3}'
			  AND FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE
			  AND DSPPLATFORM.ID = FIRMWARE.PLATFORM
			  AND DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM
			  AND FIRMWAREREVISION.ID = PLATFORMFIRMWAREREVISION.FIRMWAREREVISION
			  AND PLATFORMFIRMWAREREVISION.ID = FIRMWAREFEATUREPACKAGEMAP.PLATFORMFIRMWAREREVISION
			  AND ENGINEERINGPARAMETERSET.ID = FIRMWAREFEATUREPACKAGEMAP.FEATUREPARAMETERSET
			  AND ENGINEERINGPARAMETERSET.ENGINEERINGPARAMETERSETTYPE = {5}
			  AND FIRMWAREFEATUREPACKAGE.ID = FIRMWAREFEATUREPACKAGEMAP.FIRMWAREFEATUREPACKAGE
			  AND FIRMWAREFEATUREPACKAGEMAP.ISCURRENTVERSION = 'Y'
			  AND FIRMWAREFEATUREPACKAGE.ID = {4}";

		#endregion

		#region Public Methods

		/// <summary>
		/// Retrieves the Primary XML parameter file for the Firmware, Platform.
		/// </summary>
		/// <param name="FirmwareID">The firmware ID to use</param>
		/// <param name="FirmwareRevision">The firmware revision to use</param>
		/// <param name="PlatformID">The platform ID to use</param>
		/// <param name="PlatformRevision">The platform revision ID to use</param>
		/// <returns>The contents of the basic parameterset in string format</returns>
		public string GetBasicParameterSet(int FirmwareID, string FirmwareRevision,
			int PlatformID, string PlatformRevision)
		{
			string strXmlResults = string.Empty;
			IDataReader dataReader = null;

			try
			{
				//Load the contents of the basic parameterset
				string Query = string.Format(CultureInfo.InvariantCulture, LOAD_BASICPARAMETERSET_BY_IDENTITY,
					FirmwareID, EscapeSqlLiteral(FirmwareRevision), PlatformID, EscapeSqlLiteral(PlatformRevision), 1);

				// SingleRow keeps only the first row. The query orders by map id descending, so
				// the newest current mapping wins when several are flagged 'Y'.
				dataReader = base.CreateDataReader(Query, CommandBehavior.SingleRow);

				if (dataReader.Read())
				{
					//Convert the binary XML to string format - still "Un-Zipped"
					strXmlResults = dataReader["PARAMETERSETXML"].ToString();
				}
				else
					throw new EngErr.EngineeringException("Unable to find the matching basic parameter set");
			}
			finally
			{
				//Close the data reader.
				if (dataReader != null &&
					dataReader.IsClosed == false)
					dataReader.Close();
			}

			return strXmlResults;
		}

		/// <summary>
		/// Retrieves the Primary XML parameter file for the serialized engineering instrument.
		/// </summary>
		/// <param name="EngineeringInstrumentID">The Serialized Instrument for engineering</param>
		/// <returns>The contents of the basic parameterset in string format</returns>
		public string GetBasicParameterSet(int EngineeringInstrumentID)
		{
			string strXmlResults = string.Empty;
			IDataReader dataReader = null;

			try
			{
				//Load the contents of the basic parameterset
				StringBuilder SQLString = new StringBuilder();
				// The instrument id is the only caller-supplied value and is an int, so no
				// escaping is needed. The trailing 1 limits the result to basic parameter sets.
				SQLString.AppendFormat(CultureInfo.InvariantCulture, LOAD_BASICPARAMETERSET_BY_EID,
					EngineeringInstrumentID, 1);

				dataReader = base.CreateDataReader(SQLString.ToString(), CommandBehavior.SingleRow);

				if (dataReader.Read())
				{
					//Convert the binary XML to string format - still "Un-Zipped"
					strXmlResults = dataReader["PARAMETERSETXML"].ToString();
				}
				else
					throw new EngErr.EngineeringException("Unable to find matching basic parameter set");
			}
			finally
			{
				//Close the data reader.
				if (dataReader != null &&
					dataReader.IsClosed == false)
					dataReader.Close();
			}

			return strXmlResults;
		}

		/// <summary>
		/// Retrieves the Primary/Secondary XML parameter file for the Ins.Serial, Firmware, Platform, Firmware Feature Package.
		/// </summary>
		/// <param name="EngineeringInstrumentID">The Serialized Instrument for engineering</param>
		/// <param name="Version">The version of the device</param>
		/// <returns>The contents of the basic parameterset in string format</returns>
		public string GetBasicParameterSet(int EngineeringInstrumentID, int Version)
		{
			// Version is ignored, so this overload returns exactly what the single-argument
			// overload returns.
			return GetBasicParameterSet(EngineeringInstrumentID);
		}

		/// <summary>
		/// Retrieves the Feature XML parameter file for the identity combination.
		/// </summary>
		/// <param name="FirmwareID">The firmware ID to use</param>
		/// <param name="FirmwareRevision">The firmware revision to use</param>
		/// <param name="PlatformID">The platform ID to use</param>
		/// <param name="PlatformRevision">The platform revision ID to use</param>
		/// <param name="FirmwareFeaturePackageID">The firmware feature package ID to use</param>
		/// <returns>The contents of the feature parameterset in string format</returns>
		public string GetFeatureParameterSet(int FirmwareID, string FirmwareRevision,
			int PlatformID, string PlatformRevision, int FirmwareFeaturePackageID)
		{
			IDataReader dataReader = null;
			string strXmlResults = string.Empty;

			try
			{
				// The feature query places {5} (the set type, 2 for feature sets) before {4} (the
				// feature package id) in its text. The argument order here must therefore stay
				// firmware, revision, platform, revision, package, type.
				string Query = string.Format(CultureInfo.InvariantCulture, LOAD_FEATUREPARAMETERSET_BY_IDENTITY,
					FirmwareID, EscapeSqlLiteral(FirmwareRevision), PlatformID, EscapeSqlLiteral(PlatformRevision), FirmwareFeaturePackageID, 2);

				// The identity feature query has no ORDER BY. If several current mappings match,
				// the row kept by SingleRow is whichever the database returns first.
				dataReader = base.CreateDataReader(Query, CommandBehavior.SingleRow);

				if (dataReader.Read())
				{
					//Convert the binary XML to string format - still "Un-Zipped"
					strXmlResults = dataReader["PARAMETERSETXML"].ToString();
				}
				else
					throw new EngErr.EngineeringException("Unable to find matching feature parameter set");
			}
			finally
			{
				//Close the data reader.
				if (dataReader != null &&
					dataReader.IsClosed == false)
					dataReader.Close();
			}

			return strXmlResults;
		}

		/// <summary>
		/// Retrieves the Feature XML parameter file for the Ins.Serial, Firmware, Platform, Firmware Feature Package.
		/// </summary>
		/// <param name="EngineeringInstrumentID">The Serialized Instrument for engineering</param>
		/// <returns>The contents of the feature parameterset in string format</returns>
		public string GetFeatureParameterSet(int EngineeringInstrumentID)
		{
			IDataReader dataReader = null;
			string strXmlResults = string.Empty;

			try
			{
				string Query = string.Format(CultureInfo.InvariantCulture, LOAD_FEATUREPARAMETERSET_BY_EID,
					EngineeringInstrumentID, 2);

				dataReader = base.CreateDataReader(Query, CommandBehavior.SingleRow);

				if (dataReader.Read())
				{
					//Convert the binary XML to string format - still "Un-Zipped"
					strXmlResults = dataReader["PARAMETERSETXML"].ToString();
				}
				else
					throw new EngErr.EngineeringException("Unable to find matching feature parameter set");
			}
			finally
			{
				//Close the data reader.
				if (dataReader != null &&
					dataReader.IsClosed == false)
					dataReader.Close();
			}

			return strXmlResults;
		}

		/// <summary>
		/// Retrieves the Feature XML parameter file for the Ins.Serial, Firmware, Platform, Firmware Feature Package.
		/// </summary>
		/// <param name="EngineeringInstrumentID">The Serialized Instrument for engineering</param>
		/// <param name="Version">The version of the device</param>
		/// <returns>The contents of the feature parameterset in string format</returns>
		public string GetFeatureParameterSet(int EngineeringInstrumentID, int Version)
		{
			// Version is ignored here as well, so this overload gives the same result as the
			// single-argument lookup.
			return GetFeatureParameterSet(EngineeringInstrumentID);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Doubles single quotes so a value can be placed inside a quoted SQL literal.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			// Doubling each single quote keeps a value inside its quoted literal, so "1.0'A"
			// becomes '1.0''A'. A null value passes through unchanged, and string.Format then puts
			// nothing between the quotes, giving an empty literal.
			return value == null ? null : value.Replace("'", "''");
		}

		#endregion
	}
}
