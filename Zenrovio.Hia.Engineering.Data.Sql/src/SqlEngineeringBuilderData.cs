using System;
using System.Data;
using System.Text;
using System.Collections.Specialized;
using System.Globalization;

using Zenrovio.Framework.Data;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Data.Sql
{
	[System.Reflection.Obfuscation(Exclude=true,ApplyToMembers=false)]
	public abstract class SqlEngineeringBuilderData : Zenrovio.Framework.Data.Sql.SqlGenericDataBase, Zenrovio.Hia.Engineering.Data.IEngineeringBuilderData
	{
		#region Identity Data Member Variables

		//Identity Fields to Platform/Firmware/Revision ID
		ListDictionary _identityFieldsToPlatformFirmwareRevisionIDResults = new ListDictionary();
		//Engineering ID to Identify Fields
		ListDictionary _engineeringIDToIdentifyFieldsResults = new ListDictionary();

		#region SQL Codes (identical across the board)

		/// <summary>
		/// Placeholder order differs from the select order: {0} firmware version, {1} firmware
		/// revision, {2} platform version, {3} platform revision. This matches the argument order
		/// of the string.Format call below.
		/// </summary>
		private const string LOCATE_PLATFORMFIRMWAREREVISIONID_FROM_IDENTITY =
			@"SELECT PLATFORMFIRMWAREREVISION.ID
				FROM PLATFORMFIRMWAREREVISION, DSPPLATFORM, PLATFORMREVISION,
				  FIRMWARE, FIRMWAREREVISION
				WHERE DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM
				  AND FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE
				  AND FIRMWAREREVISION.ID = PLATFORMFIRMWAREREVISION.FIRMWAREREVISION
				  AND PLATFORMREVISION.ID = PLATFORMFIRMWAREREVISION.PLATFORMREVISION
				  AND FIRMWARE.PLATFORM = DSPPLATFORM.ID
				  AND FIRMWARE.VERSION = '{0}'
				  AND DSPPLATFORM.VERSION = '{2}'
				  AND PLATFORMREVISION.VERSION = '{3}'
				  AND FIRMWAREREVISION.VERSION = '{1}'";

		private const string LOCATE_IDENTITY_FROM_ENGINEERINGINSTRUMENTID_REVISED =
			@"  SELECT 
				FIRMWARE.VERSION AS FIRMWAREID, 
				FIRMWAREREVISION.VERSION AS FIRMWAREREVISION, 
				DSPPLATFORM.VERSION AS PLATFORMID, 
				FIRMWARECONFIGURATION.MODELREVISION AS MODELREVISIONID, 
				INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION AS HARDWARECONFIGURATIONID 
				FROM INSTRUMENTCONFIGURATION
				JOIN FIRMWARECONFIGURATION ON FIRMWARECONFIGURATION.ID = INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION
				JOIN FIRMWAREREVISION ON FIRMWAREREVISION.ID = FIRMWARECONFIGURATION.FIRMWAREREVISION
				JOIN FIRMWARE ON (FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE)
				JOIN DSPPLATFORM ON (FIRMWARE.PLATFORM = DSPPLATFORM.ID)
				JOIN ENGINEERINGINSTRUMENT ON INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION
				WHERE ENGINEERINGINSTRUMENT.ID={0}";

		private const string LOCATE_PLATFORM_FROM_PARTIAL_IDENTITY =
			@"SELECT DSPPLATFORM.ID as PLATFORMID, PLATFORMREVISION.VERSION as PLATFORMREVISIONID
FROM FIRMWARE, FIRMWAREREVISION, PLATFORMFIRMWAREREVISION, PLATFORMREVISION,
  DSPPLATFORM, MODELPARTPLATFORMREVMAP, MODELPART, MODELPARTPACKAGEITEM
WHERE FIRMWAREREVISION.FIRMWARE = FIRMWARE.ID
  AND PLATFORMFIRMWAREREVISION.FIRMWAREREVISION = FIRMWAREREVISION.ID
  AND PLATFORMFIRMWAREREVISION.PLATFORMREVISION = PLATFORMREVISION.ID
  AND PLATFORMREVISION.PLATFORM = DSPPLATFORM.ID
  AND MODELPARTPLATFORMREVMAP.PLATFORMREVISION = PLATFORMREVISION.ID
  AND MODELPARTPLATFORMREVMAP.MODELPART = MODELPART.ID
  AND MODELPART.ID = MODELPARTPACKAGEITEM.PART
  AND FIRMWARE.VERSION = '{0}'
  AND FIRMWAREREVISION.VERSION = '{1}'
  AND MODELPARTPACKAGEITEM.MODELPARTPACKAGE IN ({2})";

		#endregion
	
		#endregion

		#region Shell Code Data
		private const string LOCATE_SHELL_CODE =
			@"SELECT MODELPART.ID, MODELPART.NAME
FROM ENGINEERINGINSTRUMENT, INSTRUMENTCONFIGURATION, HARDWARECONFIGITEM, MODELPARTPACKAGE,
  MODELPART
WHERE ENGINEERINGINSTRUMENT.ID = {0}
  AND MODELPART.ID = MODELPARTPACKAGE.PRIMARYMODELPART
  AND MODELPARTPACKAGE.ID = HARDWARECONFIGITEM.MODELPARTPACKAGE
  AND HARDWARECONFIGITEM.HARDWARECONFIGURATION = INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION 
  AND INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION
  AND MODELPART.MODELPARTTYPE = {1}";

		private const string LOCATE_SHELL_CODE_BY_HARDWARE_CONFIG =
			@"SELECT MODELPART.ID, MODELPART.NAME
FROM HARDWARECONFIGITEM, MODELPARTPACKAGE,
  MODELPART
WHERE MODELPART.ID = MODELPARTPACKAGE.PRIMARYMODELPART
  AND MODELPARTPACKAGE.ID = HARDWARECONFIGITEM.MODELPARTPACKAGE
  AND HARDWARECONFIGITEM.HARDWARECONFIGURATION = {0}
  AND MODELPART.MODELPARTTYPE = {1}";
		#endregion

		#region Firmware Features
		private const string LOCATE_FEATURES_QUERY =
			@"SELECT FIRMWAREFEATURE.ID, FIRMWAREFEATURE.NAME
FROM FIRMWAREFEATURE, FIRMWAREFEATUREPACKAGE, ENGINEERINGINSTRUMENT,
  FIRMWAREFEATUREPACKAGEITEM
WHERE ENGINEERINGINSTRUMENT.ID = {0}
  AND ENGINEERINGINSTRUMENT.FIRMWAREFEATUREPACKAGE = FIRMWAREFEATUREPACKAGE.ID
  AND FIRMWAREFEATUREPACKAGE.ID = FIRMWAREFEATUREPACKAGEITEM.FIRMWAREFEATUREPACKAGE
  AND FIRMWAREFEATURE.ID = FIRMWAREFEATUREPACKAGEITEM.FIRMWAREFEATURE
ORDER BY FIRMWAREFEATURE.ID";

		private const string LOCATE_FEATURES_BY_PACKAGE_QUERY =
			@"SELECT FIRMWAREFEATURE.ID, FIRMWAREFEATURE.NAME
FROM FIRMWAREFEATURE, FIRMWAREFEATUREPACKAGEITEM
WHERE FIRMWAREFEATUREPACKAGEITEM.FIRMWAREFEATUREPACKAGE = {0}
  AND FIRMWAREFEATURE.ID = FIRMWAREFEATUREPACKAGEITEM.FIRMWAREFEATURE
ORDER BY FIRMWAREFEATURE.ID";
		#endregion

		#region Parts
		const string LOCATE_PARTS_BY_ENGINEERINGINSTRUMENTID=
			@"SELECT MPT.NAME as PARTTYPENAME, MP.NAME, MPT.ID as PARTTYPEID
FROM ENGINEERINGINSTRUMENT EI, INSTRUMENTCONFIGURATION IC,
  HARDWARECONFIGITEM HCI,
  MODELPART MP, MODELPARTPACKAGE MPP, MODELPARTTYPE MPT
WHERE  EI.ID={0}
  AND EI.INSTRUMENTCONFIGURATION = IC.ID
  AND IC.HARDWARECONFIGURATION = HCI.HARDWARECONFIGURATION
  AND HCI.MODELPARTPACKAGE = MPP.ID 
  AND MPP.PRIMARYMODELPART = MP.ID
  AND MP.MODELPARTTYPE = MPT.ID
ORDER BY MP.MODELPARTTYPE
";

		const string LOCATE_PARTS_BY_HARDWARECONFIGURATIONID=
			@"SELECT MPT.NAME as PARTTYPENAME, MP.NAME, MPT.ID as PARTTYPEID
FROM HARDWARECONFIGITEM HCI,
  MODELPART MP, MODELPARTPACKAGE MPP, MODELPARTTYPE MPT
WHERE HCI.HARDWARECONFIGURATION={0}
  AND HCI.MODELPARTPACKAGE = MPP.ID 
  AND MPP.PRIMARYMODELPART = MP.ID
  AND MP.MODELPARTTYPE = MPT.ID
ORDER BY MP.MODELPARTTYPE";
		#endregion

		#region Identity Resolution Functions
		/// <summary>
		/// Locate a match to the supplied identity components, a -1 return value
		/// indicates that no match was found.
		/// </summary>
		/// <param name="FirmwareID">Firmware Version</param>
		/// <param name="FirmwareRevision">Firmware Revision</param>
		/// <param name="PlatformID">Platform</param>
		/// <param name="PlatformRevision">Revision of the platform</param>
		/// <returns>PlatformFirmwareRevision.ID of match, -1 if no match found.</returns>
		public int IdentityFieldsToPlatformFirmwareRevisionID(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision)
		{
			int returnID = -1;
			// The fully formatted SQL text is the cache key, so any change to the query constant
			// also changes every key. Equal inputs always produce the same text because the
			// culture is fixed.
			string identityQuery = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_PLATFORMFIRMWAREREVISIONID_FROM_IDENTITY, FirmwareID, FirmwareRevision, PlatformID, PlatformRevision);
			// ListDictionary does a linear search, so lookups slow down as more distinct
			// identities are cached. There is no locking around the Contains and Add pair.
			if( _identityFieldsToPlatformFirmwareRevisionIDResults.Contains(identityQuery) == true ) {
				return (int)_identityFieldsToPlatformFirmwareRevisionIDResults[identityQuery];
			}

			System.Object resultObj = ExecuteScalarQuery(identityQuery);
			if( resultObj != null ) {
				returnID = System.Convert.ToInt32(resultObj, System.Globalization.CultureInfo.InvariantCulture);
			}
			// Misses are cached as -1 as well, so a row added to the database later is not seen by
			// this instance. A second insert with the same key cannot happen, because the Contains
			// check returns first.
			_identityFieldsToPlatformFirmwareRevisionIDResults.Add(identityQuery, returnID);
			return returnID;
		}

		/// <summary>
		/// Locate the platform firmware revision id for the specified hearing instrument.
		/// </summary>
		/// <param name="EngineeringInstrumentID">An identifier of the instrument.</param>
		/// <param name="PlatformRevisionId">the matching revision identifier.</param>
		/// <returns>returns a database key representing that relationship.</returns>
		public int EngineeringInstrumentIDToPlatformFirmwareRevisionID(int EngineeringInstrumentID, int PlatformRevisionId)
		{
			int returnID = -1;

			int FirmwareID = -1;
			int FirmwareRevision = -1;
			int PlatformID = -1;
			int ModelRevisionID = -1;
			int HardwareConfigurationID = -1;

			// The platform revision comes from the caller and not from the instrument's identity.
			// Only firmware and platform are looked up by instrument ID.
			if(this.EngineeringIDToIdentityFields(EngineeringInstrumentID, ref FirmwareID, ref FirmwareRevision, ref PlatformID, ref ModelRevisionID, ref HardwareConfigurationID))
			{
				// ModelRevisionID and HardwareConfigurationID are fetched here but not used.
				returnID = this.IdentityFieldsToPlatformFirmwareRevisionID(FirmwareID, FirmwareRevision, PlatformID, PlatformRevisionId);
			}

			return returnID;
		}
		
		/// <summary>
		/// Given an Engineering Instrument ID, segregate the id fields out.
		/// </summary>
		/// <param name="EngineeringInstrumentID">Engineering Instrument ID</param>
		/// <param name="FirmwareID">Firmware Version</param>
		/// <param name="FirmwareRevision">Firmware Revision</param>
		/// <param name="PlatformID">Platform is represented by this string</param>
		/// <param name="ModelRevisionID">ID of the Model Revision</param>
		/// <param name="HardwareConfigurationID">ID for the Hardware Configuration</param>
		/// <returns>True if the identity was determined, false otherwise</returns>
		public bool EngineeringIDToIdentityFields(int EngineeringInstrumentID, ref int FirmwareID, ref int FirmwareRevision, ref int PlatformID, ref int ModelRevisionID, ref int HardwareConfigurationID)
		{
			System.Data.IDataReader engInstDataReader = null;
			bool retVal = false;
			// The cache is keyed by instrument ID and holds every out value plus the boolean
			// result. A cached failure returns false, and the ref arguments are overwritten with
			// the -1 values stored at that time.
			if( _engineeringIDToIdentifyFieldsResults.Contains(EngineeringInstrumentID) ) {
				ListDictionary cached = (ListDictionary)_engineeringIDToIdentifyFieldsResults[EngineeringInstrumentID];
				FirmwareID = (int)cached["FirmwareID"];
				FirmwareRevision = (int)cached["FirmwareRevision"];
				PlatformID = (int)cached["PlatformID"];
				ModelRevisionID = (int)cached["ModelRevisionID"];
				HardwareConfigurationID = (int)cached["HardwareConfigurationID"];
				return (bool)cached["BooleanResult"];
			}

			try {
				string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_IDENTITY_FROM_ENGINEERINGINSTRUMENTID_REVISED, EngineeringInstrumentID);
				// SingleResult allows only one result set. Only the first row is read, so if the
				// joins return several rows the choice among them is not defined.
				engInstDataReader = CreateDataReader(queryString, System.Data.CommandBehavior.SingleResult);

				//Locate one record that contains the data that we are looking for.
				if( engInstDataReader.Read() == true ) {
					//Locate the firmware version expected for this instrument
					FirmwareID = System.Convert.ToInt32(engInstDataReader["FIRMWAREID"], System.Globalization.CultureInfo.InvariantCulture);
					FirmwareRevision = System.Convert.ToInt32(engInstDataReader["FIRMWAREREVISION"], System.Globalization.CultureInfo.InvariantCulture);
					ModelRevisionID = System.Convert.ToInt32(engInstDataReader["MODELREVISIONID"], System.Globalization.CultureInfo.InvariantCulture);
					PlatformID = System.Convert.ToInt32(engInstDataReader["PLATFORMID"], System.Globalization.CultureInfo.InvariantCulture);
					HardwareConfigurationID = System.Convert.ToInt32(engInstDataReader["HARDWARECONFIGURATIONID"], System.Globalization.CultureInfo.InvariantCulture);
					retVal = true;
				}
			}	//End try
			finally {
				if (engInstDataReader != null && engInstDataReader.IsClosed == false) {
					engInstDataReader.Close();
				}
			}	//End finally
			// The result is stored even when no row was read. In that case the ref values are
			// whatever the caller passed in, not -1, because they are written only inside the Read
			// branch.
			var resultValues = new ListDictionary();
			resultValues.Add("FirmwareID", FirmwareID);
			resultValues.Add("FirmwareRevision", FirmwareRevision);
			resultValues.Add("PlatformID", PlatformID);
			resultValues.Add("ModelRevisionID", ModelRevisionID);
			resultValues.Add("HardwareConfigurationID", HardwareConfigurationID);
			resultValues.Add("BooleanResult", retVal);
			_engineeringIDToIdentifyFieldsResults.Add(EngineeringInstrumentID, resultValues);
			return retVal;
		}	// End EngineeringIDToIdentityFields

		/// <summary>
		/// Locate the Platform ID by calculating backwards from some partial identity.
		/// </summary>
		/// <param name="PartPackageID">Model part package</param>
		/// <param name="FirmwareID">Firmware Version</param>
		/// <param name="FirmwareRevision">Firmware Revision</param>
		/// <param name="PlatformID">Platform ID</param>
		/// <param name="PlatformRevision">Revision of the platform</param>
		/// <returns>True if we locate a matching component, false otherwise</returns>
		public bool IdentifyFieldsToPlatform(int PartPackageID, int FirmwareID, string FirmwareRevision, 
				ref int PlatformID, ref string PlatformRevision)
		{
			System.Data.IDataReader engInstDataReader = null;
			bool retVal = false;
			try {
				// Single quotes are doubled because the revision is placed inside a quoted SQL
				// literal. If it is null, Format inserts an empty string, which gives the literal
				// ''.
				string safeFirmwareRevision = FirmwareRevision == null ? null : FirmwareRevision.Replace("'", "''");
				// PartPackageID goes into an IN list as a single number. Only one package is ever
				// matched here, even though the query could accept a list.
				string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_PLATFORM_FROM_PARTIAL_IDENTITY, FirmwareID, safeFirmwareRevision, PartPackageID);
				engInstDataReader = CreateDataReader(queryString);
				//Locate one record that contains the data that we are looking for.
				if( engInstDataReader.Read() == true ) {
					PlatformID = System.Convert.ToInt32(engInstDataReader["PLATFORMID"], System.Globalization.CultureInfo.InvariantCulture);
					// The platform revision is returned as a string, while the other methods take
					// it as an int.
					PlatformRevision = engInstDataReader["PLATFORMREVISIONID"].ToString();
					retVal = true;
				}
			}	//End try
			finally {
				if (engInstDataReader != null && engInstDataReader.IsClosed == false) {
					engInstDataReader.Close();
				}
			}	//End finally
			return retVal;
		}	// End Partial Identity to Platform
		#endregion

		/// <summary>
		/// Locate the shell code attached to a particular EngineeringInstrument
		/// </summary>
		/// <param name="EngineeringInstrumentID"></param>
		/// <returns>Shell Code for the EngineeringInstrument</returns>
		public Zenrovio.Hia.Engineering.ShellCode LocateShellCode(int EngineeringInstrumentID)
		{
			System.Data.IDataReader engInstDataReader = null;
			try {
				// The value 4 fills the MODELPARTTYPE slot, so only parts of that type are treated
				// as shell codes.
				string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_SHELL_CODE, EngineeringInstrumentID, 4);
				engInstDataReader = CreateDataReader(queryString, System.Data.CommandBehavior.SingleRow);

				if( engInstDataReader.Read() == true ) {
					string sShellCode = engInstDataReader["NAME"].ToString().Trim();
					// The part name is trimmed and parsed into ShellCode without regard to case. A
					// name that is not a member of the enum throws ArgumentException from
					// Enum.Parse and does not raise EngineeringException.
					return (Zenrovio.Hia.Engineering.ShellCode)Enum.Parse(typeof(Zenrovio.Hia.Engineering.ShellCode), sShellCode, true);
				}
				// A missing row counts as an error here, unlike the identity methods, which return
				// a sentinel value.
				throw new Zenrovio.Hia.Engineering.EngineeringException("Failed to locate a matching shell code");

			}	//End try
			finally {
				if (engInstDataReader != null && engInstDataReader.IsClosed == false) {
					engInstDataReader.Close();
				}
			}	//End finally
		}	// End LocateShellCode

		/// <summary>
		/// Create a row reader of firmware feature information located for a particular EngineeringInstrument.  The 
		/// row reader should contain fields ID and NAME.
		/// </summary>
		/// <param name="EngineeringInstrumentID">Identifier locating a serialized regressive instrument.</param>
		/// <returns>IDataReader row reader with a list of hearing instrument information.</returns>
		public System.Data.IDataReader GetFirmwareFeatures(int EngineeringInstrumentID)
		{
			string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_FEATURES_QUERY, EngineeringInstrumentID);
			// The reader is returned open, so the caller must close it. Closing it may also affect
			// the underlying connection, depending on CreateDataReader.
			return CreateDataReader(queryString);
		}	// End GetFirmwareFeatures

		/// <summary>
		/// Given a engineering instrument id, return the firmware feature that is targeted.
		/// </summary>
		/// <param name="EngineeringInstrumentID">Target instrument.</param>
		/// <returns>Firmware feature for the instrument, -1 if no feature located.</returns>
		public int GetFirmwareFeaturePackage(int EngineeringInstrumentID)
		{
			int retValue = -1;
			System.Data.IDataReader dataReader = null;
			// A NULL FirmwareFeaturePackage column returns DBNull. Convert.ToInt32 throws on
			// DBNull rather than returning -1. -1 is returned only when there is no instrument row
			// at all.
			string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Select FirmwareFeaturePackage from EngineeringInstrument where ID = {0} ", EngineeringInstrumentID);
			try {
				dataReader = CreateDataReader(queryString);
				if( dataReader.Read() == true ) {
					retValue = System.Convert.ToInt32(dataReader[0], System.Globalization.CultureInfo.InvariantCulture);
				}
				return retValue;
			}
			finally {
				if (dataReader != null && dataReader.IsClosed == false) {
					dataReader.Close();
				}
			}
		}	// End GetFirmwareFeaturePackage

		/// <summary>
		/// Given a set of characteristics of firmware feature set and platform, attempt to locate a feature package
		/// that is compatible with this position.
		/// </summary>
		/// <param name="FirmwareID">Firmware Version</param>
		/// <param name="FirmwareRevision">Firmware Revision</param>
		/// <param name="PlatformID">Platform is represented by this string</param>
		/// <param name="PlatformRevision">Revision of the platform</param>
		/// <param name="HaveFeatures">Array of firmware features that this feature package needs to support</param>
		/// <param name="DontHaveFeatures">Array of firmware features that this feature package needs to NOT support</param>
		/// <returns>An identifier for a matching FirmwareFeaturePackage, -1 if the package couldn't be determined.</returns>
		public int GetNewFirmwareFeaturePackageID(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision, int[] HaveFeatures, int[] DontHaveFeatures)
		{
			object resultObj;
			int retVal = -1;
			int platformFirmwareRevisionID = 0;
			
			platformFirmwareRevisionID = IdentityFieldsToPlatformFirmwareRevisionID(FirmwareID, FirmwareRevision, PlatformID, PlatformRevision);

			// Without a platform firmware revision no package can be mapped, so this case throws
			// instead of returning -1. Callers see -1 only when the revision exists but no package
			// matches the features.
			if( platformFirmwareRevisionID < 0 ) {
				throw new Zenrovio.Hia.Engineering.EngineeringException("Failed to locate matching PlatformFirmwareRevision ID");
			}

			int feature;
			//Construct dynamic SQL
			StringBuilder queryString = new StringBuilder();
			queryString.Append("select distinct firmwarefeaturepackage from firmwarefeaturepackageitem where ");
			if(HaveFeatures.Length == 0) {
				queryString.Append("1=1");
			}
			
			// Each wanted feature adds its own IN subquery joined with AND, so a package must
			// contain every listed feature, not just one. With HaveFeatures empty, "1=1" follows
			// "where", so a later clause can begin with AND.
			for(feature = 0; feature < HaveFeatures.Length; feature++) {
				if(feature != 0) {
					queryString.Append(" AND ");
				}
				queryString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " firmwarefeaturepackage in (select firmwarefeaturepackage from firmwarefeaturepackageitem where firmwarefeature = {0})", HaveFeatures[feature]);
			}
			for(feature = 0; feature < DontHaveFeatures.Length; feature++) {
 				// Unlike the wanted features, each excluded feature begins with " AND ", so this
 				// clause always relies on something already following "where".
 				queryString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " AND firmwarefeaturepackage not in (select firmwarefeaturepackage from firmwarefeaturepackageitem where firmwarefeature = {0})", DontHaveFeatures[feature]);
			}
			// When none of features 2, 23 or 1 is requested and 2 is not excluded, the query also
			// requires feature 2, so a plain request gets packages that include it. Asking for 23
			// or 1, or excluding 2, turns this default off.
			if( intArrayIndexOf(HaveFeatures, 2) < 0 
				&& intArrayIndexOf(HaveFeatures, 23) < 0
				&& intArrayIndexOf(HaveFeatures, 1) < 0 
				&& intArrayIndexOf(DontHaveFeatures, 2) < 0 ) {
				queryString.Append(" AND ");
 				queryString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " firmwarefeaturepackage in (select firmwarefeaturepackage from firmwarefeaturepackageitem where firmwarefeature = {0})", 2);
			}

			// This clause limits the result to packages mapped to the resolved platform firmware
			// revision. Because ExecuteScalarQuery is used, only the first matching package is
			// returned when several qualify. The order among them is not set by the query.
			queryString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " and firmwarefeaturepackage in (select FFP.id    from firmwarefeaturepackage FFP, firmwarefeaturepackagemap FFPM, platformfirmwarerevision PFV    where FFP.ID = FFPM.FirmwareFeaturePackage      AND PFV.ID = FFPM.PlatformFirmwareRevision      AND PFV.ID = {0}) ",platformFirmwareRevisionID);
			resultObj = ExecuteScalarQuery(queryString.ToString());
			if( resultObj != null ) {
				retVal = System.Convert.ToInt32(resultObj, System.Globalization.CultureInfo.InvariantCulture);
			}
			
			return retVal;
		}

		#region Miscellaneous Functions
		/// <summary>
		/// Locate the shell code attached to a particular HardwareConfigID
		/// </summary>
		/// <param name="HardwareConfigurationID"></param>
		/// <returns>Shell Code for the EngineeringInstrument</returns>
		public Zenrovio.Hia.Engineering.ShellCode LocateShellCodeByHardwareConfiguration(int HardwareConfigurationID)
		{
			System.Data.IDataReader engInstDataReader = null;
			try {
				// This uses the same part type 4 as LocateShellCode, but it starts from the
				// hardware configuration and not from the instrument.
				string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_SHELL_CODE_BY_HARDWARE_CONFIG, HardwareConfigurationID, 4);
				engInstDataReader = CreateDataReader(queryString, System.Data.CommandBehavior.SingleRow);

				if( engInstDataReader.Read() == true ) {
					string sShellCode = engInstDataReader["NAME"].ToString().Trim();
					return (Zenrovio.Hia.Engineering.ShellCode)Enum.Parse(typeof(Zenrovio.Hia.Engineering.ShellCode), sShellCode, true);
				}
				throw new Zenrovio.Hia.Engineering.EngineeringException("Failed to locate a matching shell code");

			}	//End try
			finally {
				if (engInstDataReader != null && engInstDataReader.IsClosed == false) {
					engInstDataReader.Close();
				}
			}	//End finally
		}	// End LocateShellCodeByHardwareConfiguration

		/// <summary>
		/// Locate the parts that are falling under a specific EngineeringInstrument in the 
		/// databse.  Supplied IDataReader has fields NAME and PARTTYPENAME.
		/// </summary>
		/// <param name="EngineeringInstrument"></param>
		/// <returns>Open IDataReader with fields NAME and PARTTYPENAME.</returns>
		public System.Data.IDataReader GetPartsByInstrumentID(int EngineeringInstrument)
		{
			string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_PARTS_BY_ENGINEERINGINSTRUMENTID, EngineeringInstrument);
			// The caller owns the returned reader and must close it. Rows are ordered by part type
			// ID. The select also includes PARTTYPEID.
			return CreateDataReader(queryString);
		}	// End GetPartsByInstrumentID

		/// <summary>
		/// Locate the parts that are falling under a specific HardwareConfigurationID in the 
		/// databse.  Supplied IDataReader has fields NAME and PARTTYPENAME.
		/// </summary>
		/// <param name="HardwareConfiguration"></param>
		/// <returns>Open IDataReader with fields NAME and PARTTYPENAME.</returns>
		public System.Data.IDataReader GetPartsByHardwareConfigID(int HardwareConfiguration)
		{
			string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_PARTS_BY_HARDWARECONFIGURATIONID, HardwareConfiguration);
			return CreateDataReader(queryString);
		}	// End GetPartsByHardwareConfigID

		/// <summary>
		/// Create a row reader of firmware feature information located for a particular firmware feature package.  The 
		/// row reader should contain fields ID and NAME.
		/// </summary>
		/// <param name="FirmwareFeaturePackageID">Identifier of the firmware feature package.</param>
		/// <returns>IDataReader row reader with a list of firmware feature information.</returns>
		public System.Data.IDataReader GetFirmwareFeaturesByPackageId(int FirmwareFeaturePackageID)
		{
			string queryString = string.Format(System.Globalization.CultureInfo.InvariantCulture, LOCATE_FEATURES_BY_PACKAGE_QUERY, FirmwareFeaturePackageID);
			return CreateDataReader(queryString);
		}	// End GetFirmwareFeaturesByPackageId

		/// <summary>
		/// Given a firmware verison, revision, hardware version and hardware revision, return
		/// the number of firmware memories expected by this firmware.
		/// </summary>
		/// <param name="FirmwareID">Firmware Version</param>
		/// <param name="FirmwareRevision">Firmware Revision</param>
		/// <param name="PlatformID">Platform is represented by this string</param>
		/// <param name="PlatformRevision">Revision of the platform</param>
		/// <returns>Count of memories that this firmware works with.</returns>
		public int GetFirmwareMemoryCount(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision)
		{
			// Every argument is ignored and 4 is always returned.
			return 4;
		}
		#endregion

		#region Private Support Functions
		/// <summary>
		/// Returns the index of the first match, or -1 if there is none. A null array throws
		/// NullReferenceException. For example, {5, 2, 2} searched for 2 gives 1.
		/// </summary>
		private int intArrayIndexOf(int[] Values, int Value)
		{
			int retInt = -1;
			int i = -1;

			for(i = 0; i < Values.Length; i++)
			{
				if(Values[i] == Value)
				{
					retInt = i;

					break;
				}
			}	// End For Loop

			return retInt;
		}	//End intArrayIndexOf
		#endregion
	}	// End Class
}	// End Namespace
