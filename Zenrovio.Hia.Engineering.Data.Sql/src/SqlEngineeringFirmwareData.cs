using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Linq;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Engineering;



namespace Zenrovio.Hia.Engineering.Data.Sql
{
    /// <summary>
    /// Base implementation['ish] of of the IEngineeringFirmwareData interface.  
    /// PRQA S 0303 EOF
    /// </summary>
    [System.Reflection.Obfuscation( Exclude = true, ApplyToMembers = false)]
    public abstract class SqlEngineeringFirmwareData : SqlGenericDataBase, IEngineeringFirmwareData
    {
        /// <summary>
        /// SQL to retrieve a firmware definition version based on firmware version
        /// </summary>
        private const string LOAD_FIRMWAREDEFINITIONVESRION_BY_FIRMWAREVERSION =
            @"SELECT 
		FIRMWAREBUILD.BREAKINGVERSION, 
		FIRMWAREBUILD.COMPATIBLEVERSION 
		FROM FIRMWAREBUILD 
		WHERE 
			FIRMWAREBUILD.MAJORVERSION={0} AND 
			FIRMWAREBUILD.MINORVERSION={1} AND 
			FIRMWAREBUILD.BUILDVERSION={2} AND 
			FIRMWAREBUILD.REVISIONVERSION={3} AND 
			FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP={4}";

        private const string LOAD_CURRENTPRODUCTIONFIRMWARE_BY_EID =
            @"SELECT FIRMWAREBUILD.DESCRIPTION, 
			   FIRMWAREBUILD.MAJORVERSION, 
			   FIRMWAREBUILD.MINORVERSION, 
			   FIRMWAREBUILD.BUILDVERSION, 
			   FIRMWAREBUILDINSTRUMENTMAP.ISCURRENTVERSION, 
			   FIRMWAREBUILD.ID 
		FROM ENGINEERINGINSTRUMENT
		JOIN FIRMWAREBUILDINSTRUMENTMAP ON FIRMWAREBUILDINSTRUMENTMAP.ENGINEERINGINSTRUMENT = ENGINEERINGINSTRUMENT.ID 
		JOIN FIRMWAREBUILD ON FIRMWAREBUILD.ID=FIRMWAREBUILDINSTRUMENTMAP.FIRMWAREBUILD
		WHERE FIRMWAREBUILDINSTRUMENTMAP.ISCURRENTVERSION='Y' AND ENGINEERINGINSTRUMENT.ID={0}";

        private const string LOAD_FIRMWAREIMAGES_BY_EID_AND_FWVERSION =
            @"SELECT ENGINEERINGINSTRUMENT.ID, 
				FIRMWAREBUILD.DESCRIPTION, 
				FIRMWAREBUILD.MAJORVERSION,
				FIRMWAREBUILD.MINORVERSION,
				FIRMWAREBUILD.BUILDVERSION,
				FIRMWAREIMAGE.* 
			FROM (FIRMWAREBUILD INNER JOIN (ENGINEERINGINSTRUMENT 
				INNER JOIN FIRMWAREBUILDINSTRUMENTMAP ON 
				ENGINEERINGINSTRUMENT.ID = FIRMWAREBUILDINSTRUMENTMAP.ENGINEERINGINSTRUMENT) 
				ON FIRMWAREBUILD.ID = FIRMWAREBUILDINSTRUMENTMAP.FIRMWAREBUILD) 
				INNER JOIN FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD 
			WHERE ENGINEERINGINSTRUMENT.ID={0} 
				AND FIRMWAREBUILD.MAJORVERSION={1} 
				AND FIRMWAREBUILD.MINORVERSION={2} 
				AND FIRMWAREBUILD.BUILDVERSION={3} 
				AND FIRMWAREBUILD.REVISIONVERSION={4} 
				AND FIRMWAREBUILD.DEBUG='{5}' 
				AND (FIRMWAREIMAGE.FIRMWAREIMAGETYPE <> 4 OR FIRMWAREIMAGE.FIRMWAREIMAGETYPE Is Null)";

        private const string LOAD_FIRMWAREIMAGES_FWVERSION =
            @"SELECT 
				FIRMWAREBUILD.DESCRIPTION,  
				FIRMWAREBUILD.MAJORVERSION, 
				FIRMWAREBUILD.MINORVERSION, 
				FIRMWAREBUILD.BUILDVERSION, 
				FIRMWAREIMAGE.*  
			FROM FIRMWAREBUILD  
			JOIN FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD 
			WHERE FIRMWAREBUILD.MAJORVERSION={0} 
				AND FIRMWAREBUILD.MINORVERSION={1} 
				AND FIRMWAREBUILD.BUILDVERSION={2} 
				AND FIRMWAREBUILD.REVISIONVERSION={3} 
				AND FIRMWAREBUILD.DEBUG='{4}' 
				AND (FIRMWAREIMAGE.FIRMWAREIMAGETYPE <> 4 OR FIRMWAREIMAGE.FIRMWAREIMAGETYPE Is Null)";

        private const string LOAD_HYBRID_LAB_FIRMWAREIMAGES_BY_EID_AND_FWVERSION =
            @"SELECT ENGINEERINGINSTRUMENT.ID, 
				FIRMWAREBUILD.DESCRIPTION, 
				FIRMWAREBUILD.MAJORVERSION, 
				FIRMWAREBUILD.MINORVERSION, 
				FIRMWAREBUILD.BUILDVERSION, 
				FIRMWAREIMAGE.* 
			FROM (FIRMWAREBUILD INNER JOIN (ENGINEERINGINSTRUMENT 
				INNER JOIN FIRMWAREBUILDINSTRUMENTMAP ON 
				ENGINEERINGINSTRUMENT.ID = FIRMWAREBUILDINSTRUMENTMAP.ENGINEERINGINSTRUMENT) 
				ON FIRMWAREBUILD.ID = FIRMWAREBUILDINSTRUMENTMAP.FIRMWAREBUILD) 
				INNER JOIN FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD 
			WHERE ENGINEERINGINSTRUMENT.ID={0} 
				AND FIRMWAREBUILD.MAJORVERSION={1} 
				AND FIRMWAREBUILD.MINORVERSION={2} 
				AND FIRMWAREBUILD.BUILDVERSION={3} 
				AND FIRMWAREBUILD.REVISIONVERSION={4} 
				AND FIRMWAREBUILD.DEBUG='{5}'";

        [Obsolete("Use LOAD_HYBRID_LAB_FIRMWAREIMAGES_FWVERSION_W_GROUP", false)]
        private const string LOAD_HYBRID_LAB_FIRMWAREIMAGES_FWVERSION =
			@"SELECT FIRMWAREBUILD.DESCRIPTION, 
			FIRMWAREBUILD.MAJORVERSION, 
			FIRMWAREBUILD.MINORVERSION, 
			FIRMWAREBUILD.BUILDVERSION, 
			FIRMWAREIMAGE.* 
			FROM (FIRMWAREBUILD INNER JOIN 
			FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD) 
			WHERE (((FIRMWAREBUILD.MAJORVERSION)={0}) AND 
			((FIRMWAREBUILD.MINORVERSION)={1}) AND 
			((FIRMWAREBUILD.BUILDVERSION)={2}) AND 
			((FIRMWAREBUILD.DEBUG)='{4}'))";

        private const string LOAD_HYBRID_LAB_FIRMWAREIMAGES_FWVERSION_W_GROUP =
            @"SELECT FIRMWAREBUILD.DESCRIPTION, 
				FIRMWAREBUILD.MAJORVERSION, 
				FIRMWAREBUILD.MINORVERSION, 
				FIRMWAREBUILD.BUILDVERSION, 
				FIRMWAREIMAGE.* 
			FROM (FIRMWAREBUILD INNER JOIN 
				FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD) 
			WHERE FIRMWAREBUILD.MAJORVERSION={0}
				AND FIRMWAREBUILD.MINORVERSION={1}
				AND FIRMWAREBUILD.BUILDVERSION={2}
				AND FIRMWAREBUILD.REVISIONVERSION={3}
				AND FIRMWAREBUILD.DEBUG='{4}'
				AND FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP={5}";

        private const string LOAD_FIRMWAREIMAGES_BY_EID_FWVERSION_IMAGE_AND_CONFIG =
            @"SELECT ENGINEERINGINSTRUMENT.ID, 
				FIRMWAREBUILD.DESCRIPTION, 
				FIRMWAREBUILD.MAJORVERSION, 
				FIRMWAREBUILD.MINORVERSION, 
				FIRMWAREBUILD.BUILDVERSION, 
				FIRMWAREIMAGE.* 
			FROM (FIRMWAREBUILD INNER JOIN (ENGINEERINGINSTRUMENT 
				INNER JOIN FIRMWAREBUILDINSTRUMENTMAP ON 
				ENGINEERINGINSTRUMENT.ID = FIRMWAREBUILDINSTRUMENTMAP.ENGINEERINGINSTRUMENT) 
				ON FIRMWAREBUILD.ID = FIRMWAREBUILDINSTRUMENTMAP.FIRMWAREBUILD) 
				INNER JOIN FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD 
			WHERE ENGINEERINGINSTRUMENT.ID={0}
				AND FIRMWAREBUILD.MAJORVERSION={1}
				AND FIRMWAREBUILD.MINORVERSION={2}
				AND FIRMWAREBUILD.BUILDVERSION={3} 
				AND FIRMWAREBUILD.REVISIONVERSION={4}
				AND FIRMWAREBUILD.DEBUG='{5}'
				AND FIRMWAREIMAGE.FIRMWAREIMAGETYPE={6}";

        [Obsolete("Use LOAD_FIRMWAREIMAGES_BY_FWVERSION_IMAGE_AND_CONFIG_W_GROUP", false)]
        private const string LOAD_FIRMWAREIMAGES_BY_FWVERSION_IMAGE_AND_CONFIG =
			@"SELECT FIRMWAREBUILD.DESCRIPTION, 
			FIRMWAREBUILD.MAJORVERSION, 
			FIRMWAREBUILD.MINORVERSION, 
			FIRMWAREBUILD.BUILDVERSION, 
			FIRMWAREIMAGE.* 
			FROM (FIRMWAREBUILD 
			INNER JOIN FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD ) 
			WHERE (((FIRMWAREBUILD.MAJORVERSION)={0}) AND 
				((FIRMWAREBUILD.MINORVERSION)={1}) AND 
				((FIRMWAREBUILD.BUILDVERSION)={2}) AND 
				((FIRMWAREBUILD.DEBUG)='{4}') AND 
				((FIRMWAREIMAGE.FIRMWAREIMAGETYPE)={5}))";

        private const string LOAD_FIRMWAREIMAGES_BY_FWVERSION_IMAGE_AND_CONFIG_W_GROUP =
            @"SELECT FIRMWAREBUILD.DESCRIPTION, 
				FIRMWAREBUILD.MAJORVERSION, 
				FIRMWAREBUILD.MINORVERSION, 
				FIRMWAREBUILD.BUILDVERSION, 
				FIRMWAREIMAGE.* 
			FROM (FIRMWAREBUILD 
				INNER JOIN FIRMWAREIMAGE ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD) 
			WHERE FIRMWAREBUILD.MAJORVERSION={0}
				AND FIRMWAREBUILD.MINORVERSION={1} 
				AND FIRMWAREBUILD.BUILDVERSION={2}
				AND FIRMWAREBUILD.REVISIONVERSION={3} 
				AND FIRMWAREBUILD.DEBUG='{4}'
				AND FIRMWAREIMAGE.FIRMWAREIMAGETYPE={5} 
				AND FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP={6}";

        private const string LOAD_FIRMWAREVERSIONS_BY_EID =
            @"SELECT ENGINEERINGINSTRUMENT.ID AS EngInstId, 
					FIRMWAREBUILD.DESCRIPTION, 
					FIRMWAREBUILD.MAJORVERSION, 
					FIRMWAREBUILD.MINORVERSION, 
					FIRMWAREBUILD.BUILDVERSION, 
					FIRMWAREBUILD.BINAURALCOMPATIBILITYVERSION, 
					FIRMWAREBUILD.FORCIBLE, 
					FIRMWAREBUILDINSTRUMENTGROUP.ID AS GroupId, 
					FIRMWAREBUILDINSTRUMENTGROUP.MAXMAJOR,
					FIRMWAREBUILDINSTRUMENTGROUP.MAXMINOR 
			FROM (FIRMWAREBUILDINSTRUMENTGROUP INNER JOIN ENGINEERINGINSTRUMENT 
				ON FIRMWAREBUILDINSTRUMENTGROUP.ID = ENGINEERINGINSTRUMENT.FIRMWAREBUILDINSTRUMENTGROUP) 
				INNER JOIN FIRMWAREBUILD ON 
				FIRMWAREBUILDINSTRUMENTGROUP.ID = FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP 
			WHERE ENGINEERINGINSTRUMENT.ID={0} AND FIRMWAREBUILD.DEBUG='F'";

        [Obsolete("Use BOOTLOADER_VERSION_FOR_FIRMWARE_W_GROUP", false)]
        private const string BOOTLOADER_VERSION_FOR_FIRMWARE =
            @"SELECT FIRMWAREIMAGE.VERSIONMAJOR, 
					FIRMWAREIMAGE.VERSIONMINOR, 
					FIRMWAREIMAGE.VERSIONBUILD, 
					FIRMWAREIMAGE.FIRMWAREIMAGETYPE, 
					FIRMWAREBUILD.DEBUG 
			FROM FIRMWAREBUILD INNER JOIN (FIRMWAREIMAGETYPE INNER JOIN 
			FIRMWAREIMAGE ON FIRMWAREIMAGETYPE.ID = FIRMWAREIMAGE.FIRMWAREIMAGETYPE) 
			ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD 
			WHERE (((FIRMWAREIMAGE.FIRMWAREIMAGETYPE)=2) 
			AND ((FIRMWAREBUILD.DEBUG)='{0}') AND ((FIRMWAREBUILD.MAJORVERSION)={1}) 
			AND ((FIRMWAREBUILD.MINORVERSION)={2}) AND ((FIRMWAREBUILD.BUILDVERSION)={3}))";

        private const string BOOTLOADER_VERSION_FOR_FIRMWARE_W_GROUP =
            @"SELECT FIRMWAREIMAGE.VERSIONMAJOR, 
				FIRMWAREIMAGE.VERSIONMINOR, 
				FIRMWAREIMAGE.VERSIONBUILD, 
				FIRMWAREIMAGE.FIRMWAREIMAGETYPE, 
				FIRMWAREBUILD.DEBUG 
			FROM FIRMWAREBUILD INNER JOIN (FIRMWAREIMAGETYPE INNER JOIN 
				FIRMWAREIMAGE ON FIRMWAREIMAGETYPE.ID = FIRMWAREIMAGE.FIRMWAREIMAGETYPE) 
				ON FIRMWAREBUILD.ID = FIRMWAREIMAGE.FIRMWAREBUILD 
			WHERE FIRMWAREIMAGE.FIRMWAREIMAGETYPE=2
				AND FIRMWAREBUILD.DEBUG='{0}' 
				AND FIRMWAREBUILD.MAJORVERSION={1} 
				AND FIRMWAREBUILD.MINORVERSION={2} 
				AND FIRMWAREBUILD.BUILDVERSION={3}
				AND FIRMWAREBUILD.REVISIONVERSION={4} 
				AND FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP={5}";

        private const string PLATFORM_FROM_FIRMWARE_VERSION =
            @"SELECT DISTINCT DSPPLATFORM.VERSION AS PlatformVersion, 
				PLATFORMREVISION.VERSION AS PlatformVersionId, 
				FIRMWARE.VERSION AS FirmwareVersionId, 
				FIRMWAREBUILD.MAJORVERSION, 
				FIRMWAREBUILD.MINORVERSION, 
				FIRMWAREBUILD.BUILDVERSION 
			FROM DSPPLATFORM JOIN FIRMWARE ON FIRMWARE.PLATFORM = DSPPLATFORM.ID
			
			JOIN PLATFORMREVISION ON PLATFORMREVISION.PLATFORM = DSPPLATFORM.ID
			JOIN FIRMWAREREVISION ON FIRMWAREREVISION.FIRMWARE = FIRMWARE.ID
			JOIN FIRMWAREBUILD ON FIRMWAREBUILD.FIRMWAREREVISION = FIRMWAREREVISION.ID
			JOIN PLATFORMFIRMWAREREVISION ON (PLATFORMFIRMWAREREVISION.PLATFORMREVISION = PLATFORMREVISION.ID) AND (PLATFORMFIRMWAREREVISION.FIRMWAREREVISION = FIRMWAREREVISION.ID)
			
			WHERE 
				DSPPLATFORM.ID = FIRMWARE.PLATFORM AND
				FIRMWAREBUILD.MAJORVERSION={0} 
				AND FIRMWAREBUILD.MINORVERSION={1}
				AND FIRMWAREBUILD.BUILDVERSION={2}
				AND FIRMWAREBUILD.REVISIONVERSION={3}
				AND FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP={4}";

        private const string PLATFORM_FROM_FIRMWARE_REVISION =
            @"SELECT DISTINCT DSPPLATFORM.VERSION AS PlatformVersion, 
				 PLATFORMREVISION.VERSION AS PlatformVersionId, 
				 FIRMWARE.VERSION AS FirmwareVersionId, 
				 FIRMWAREBUILD.MAJORVERSION, 
				 FIRMWAREBUILD.MINORVERSION, 
				 FIRMWAREBUILD.BUILDVERSION 
			 FROM ((DSPPLATFORM INNER JOIN PLATFORMREVISION ON DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM) 
				 INNER JOIN (FIRMWARE INNER JOIN 
				 (FIRMWAREREVISION INNER JOIN FIRMWAREBUILD ON FIRMWAREREVISION.ID = FIRMWAREBUILD.FIRMWAREREVISION) 
				 ON FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE) ON DSPPLATFORM.ID = FIRMWARE.PLATFORM) 
				 INNER JOIN PLATFORMFIRMWAREREVISION ON (FIRMWAREREVISION.ID = PLATFORMFIRMWAREREVISION.FIRMWAREREVISION) 
				 AND (PLATFORMREVISION.ID = PLATFORMFIRMWAREREVISION.PLATFORMREVISION) 
			 WHERE FIRMWAREREVISION.ID={0}";

        private const string FIRMWARE_GROUP_FOR_ENG_INST_ID =
            @"SELECT ENGINEERINGINSTRUMENT.FIRMWAREBUILDINSTRUMENTGROUP
			FROM FIRMWAREBUILDINSTRUMENTGROUP 
			JOIN ENGINEERINGINSTRUMENT ON ENGINEERINGINSTRUMENT.FIRMWAREBUILDINSTRUMENTGROUP = FIRMWAREBUILDINSTRUMENTGROUP.ID
			WHERE ENGINEERINGINSTRUMENT.ID={0}";

        private const string FIRMWARE_VERSIONS_BY_FWCONFIG =
            @"
			SELECT DISTINCT FIRMWAREBUILD.MAJORVERSION as Major, FIRMWAREBUILD.MINORVERSION as Minor, FIRMWAREBUILD.BUILDVERSION as Build, FIRMWAREBUILD.REVISIONVERSION as Revision, 
				FIRMWAREBUILD.FIRMWAREBUILDINSTRUMENTGROUP as FwGroup
			FROM (
				  DSPPLATFORM INNER JOIN
				   (
				   FIRMWARE INNER JOIN
						(FIRMWAREREVISION INNER JOIN FIRMWAREBUILD ON FIRMWAREREVISION.ID = FIRMWAREBUILD.FIRMWAREREVISION)
				   ON FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE
				  )
				   ON DSPPLATFORM.ID = FIRMWARE.PLATFORM
				)
			INNER JOIN PLATFORMREVISION ON DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM
			WHERE DSPPLATFORM.VERSION = '{0}' AND 
				  PLATFORMREVISION.VERSION = '{1}' AND 
				  FIRMWARE.VERSION = '{2}' AND 
				  FIRMWAREBUILD.BREAKINGVERSION = {3} AND
				  FIRMWAREBUILD.COMPATIBLEVERSION = {4}";

        /// <summary>
        /// Gets the current production firmware id from the provided eng inst Product, etc. as this 
        /// applies to all Product and other devices as well.
        /// Should use an alternate method if Hybrid Lab is ever refactored to return FirmwareBuild.ID which
        /// the TestBox application indirectly uses to locate the Instruments current production version.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The id of the engineering instrument.</param>
        /// <returns>The id of the current production firmware build.</returns>
        public int GetCurrentProductionFirmware(int EngineeringInstrumentID)
        {            
            // Only returned if a row was read; otherwise the method throws, so -1 never reaches a
            // caller.
            int id = -1;
            IDataReader dataReader = null;
            try
            {
                string sqlLoadCurrentProductionFirmware =
                    string.Format(CultureInfo.InvariantCulture, LOAD_CURRENTPRODUCTIONFIRMWARE_BY_EID, EngineeringInstrumentID);
                // SingleRow keeps only the first row marked current. If several builds are flagged
                // ISCURRENTVERSION='Y' for one instrument, the first one returned wins.
                dataReader = this.CreateDataReader(sqlLoadCurrentProductionFirmware, CommandBehavior.SingleRow);

                if (dataReader.Read())
                {
                    // Column 5 is FIRMWAREBUILD.ID, the last column in the select list. Moving
                    // columns in the query changes this index.
                    id = dataReader.GetInt32(5);
                }
                else
                {
                    // No row means the instrument has no build marked current; this is raised
                    // directly, not wrapped.
                    string ex = string.Format(CultureInfo.InvariantCulture, "Unable to find the current production firmware for EngineeringInstrumentID {0}", EngineeringInstrumentID);
                    throw new EngineeringException( ex );
                }
            }
            finally
            {
                // The reader is closed on both the success path and the throw path.
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }
            return id;
        }

        /// <summary>
        /// Returns the decrypted memory block image data of the specified firmware base64 encoded
        /// string.
        /// </summary>
        /// <param name="image">base64 encoded string of firmware image data.</param>
        /// <returns>binary data</returns>
        private byte[] GetBlockData(string image)
        {
            // Callers already check for null before calling, so this guards direct use only.
            if (image == null)
                throw new NullReferenceException();
            
            // Throws FormatException for text that is not valid base64. The image readers wrap
            // that in an EngineeringException.
            byte[] encDat = Convert.FromBase64String(image);

            if (encDat == null)
                throw new NullReferenceException();

            // Stored images are encrypted after base64 decoding. The result of Decrypt is returned
            // as the block data with no further checks.
            byte[] unencData = new DataEncryptor().Decrypt(encDat, "FIRMWARE_IMAGE_KEY_PLACEHOLDER");

            return unencData;
        }

        /// <summary>
        /// [Obsolete] prior to adding the addition of bootloaders, these compatibility versions
        /// should not be used.
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// Its primary use is for QA testers to check firmware
        /// images against engineering modified images.  This method returns all versions
        /// of the application, both engineering and production.   This method should not be used
        /// as a validation for when programming Product instruments, for that is what the
        /// <see cref="GetCurrentProductionFirmware"/> method is for. 
        /// </summary>
        /// <param name="EngineeringInstrumentID">The id of the engineering instrument.</param>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", true)]
        public MemoryBlockDTO[] GetFirmwareImages(
                int EngineeringInstrumentID, 
                int FirmwareMajorVersion, 
                int FirmwareMinorVersion, 
                int FirmwareBuildVersion )
        {
            // The error-level Obsolete attribute rejects compiled calls to this overload. It
            // forwards with production fixed to true, meaning DEBUG='F' builds.
            return GetFirmwareImages(EngineeringInstrumentID, FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true);
        }

        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// Its primary use is for QA testers to check firmware
        /// images against engineering modified images.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The id of the engineering instrument.</param>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public MemoryBlockDTO[] GetFirmwareImages(
                int EngineeringInstrumentID,
                int FirmwareMajorVersion,
                int FirmwareMinorVersion,
                int FirmwareBuildVersion,
                bool production)
        {
            // The build numbers become a FirmwareVersion with group -1 and no revision. The called
            // overload filters on REVISIONVERSION as well, with the unset revision.
            return GetFirmwareImages(
                    EngineeringInstrumentID,
                    new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1),
                    production).ToArray();
        }

        /// <summary>
        /// [Obsolete] prior to adding the addition of bootloaders, these compatibility versions
        /// should not be used.
        /// Gets all of the firmware build memory block images for the specified firmware version without an eng inst id 
        /// </summary>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", true)]
        public MemoryBlockDTO[] GetFirmwareImages( 
                int FirmwareMajorVersion, 
                int FirmwareMinorVersion, 
                int FirmwareBuildVersion )
        {
            // Forwards with production true, so only non-debug builds are matched.
            return GetFirmwareImages(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true );
        }

        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version without an eng inst id 
        /// </summary>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public MemoryBlockDTO[] GetFirmwareImages(
                int FirmwareMajorVersion,
                int FirmwareMinorVersion,
                int FirmwareBuildVersion,
                bool production)
        {
            // Group -1 only labels messages; the called query filters on version, revision and
            // debug flag only.
            return GetFirmwareImages(
                    new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1),
                    production ).ToArray();

        }

        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// With additions to include bootlaoder this returns a a config, bootloader or all (for backwards compatibility). -1 returns all images
        /// </summary>
        /// <param name="EngineeringInstrumentID">The id of the engineering instrument.</param>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <param name="memBlockImageTypeId">The memory block image FirmwareImageTypeId.  <c>FirmwareImageTypeId.AllImages</c> can be used to retrieve all the images </param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public MemoryBlockDTO[] GetFirmwareImages(
                int EngineeringInstrumentID,
                int FirmwareMajorVersion,
                int FirmwareMinorVersion,
                int FirmwareBuildVersion,
                int memBlockImageTypeId,
                bool production)
        {

            // Group -1 is not used by the instrument query, which filters on the engineering
            // instrument id instead.
            return GetFirmwareImages(
                    EngineeringInstrumentID,
                    new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1),
                    memBlockImageTypeId,
                    production).ToArray();
        }

        /// <summary>
        /// [Obsolete] prior to adding the addition of bootloaders, these compatibility versions
        /// should not be used.
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// With additions to include bootlaoder this returns a a config, bootloader or all (for backwards compatibility). -1 returns all images
        /// </summary>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <param name="memBlockImageTypeId">The memory block image FirmwareImageTypeId.  <c>FirmwareImageTypeId.AllImages</c> can be used to retrieve all the images </param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public MemoryBlockDTO[] GetFirmwareImages(
                  int FirmwareMajorVersion,
                  int FirmwareMinorVersion,
                  int FirmwareBuildVersion,
                 bool production,
                  int memBlockImageTypeId 
            )
        {
            // Group -1 is not above 0, so this always takes the ungrouped query, which reads
            // major, minor and build but not revision.
            return GetFirmwareImages(
                    new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1),
                    production, 
                    memBlockImageTypeId).ToArray();
        }

        /// <summary>
        /// [Obsolete] prior to adding the addition of bootloaders, these compatibility versions
        /// should not be used.
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// Its primary use is for QA testers to check firmware
        /// images against engineering modified images.  This method returns all versions
        /// of the application, both engineering and production.   This method should not be used
        /// as a validation for when programming Product instruments, for that is what the
        /// <see cref="GetCurrentProductionFirmware"/> method is for. 
        /// </summary>
        /// <param name="EngineeringInstrumentID">The id of the engineering instrument.</param>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", true)]
        public MemoryBlockDTO[] GetHybridLabFirmwareImages(
          int EngineeringInstrumentID,
          int FirmwareMajorVersion,
          int FirmwareMinorVersion,
          int FirmwareBuildVersion)
        {
            // Forwards with production true, meaning DEBUG='F'.
            return GetHybridLabFirmwareImages(EngineeringInstrumentID, FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true);
        }


        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// Its primary use is for QA testers to check firmware
        /// images against engineering modified images.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The id of the engineering instrument.</param>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public MemoryBlockDTO[] GetHybridLabFirmwareImages(
                int EngineeringInstrumentID,
                int FirmwareMajorVersion,
                int FirmwareMinorVersion,
                int FirmwareBuildVersion,
                bool production)
        {
            // Group -1 is unused by the instrument-based hybrid-lab query; the instrument id
            // selects the mapping.
            return GetHybridLabFirmwareImages(
                    EngineeringInstrumentID,
                    new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion),
                    -1),
                    production).ToArray();
        }


        /// <summary>
        /// [Obsolete] prior to adding the addition of bootloaders, these compatibility versions
        /// should not be used.
        /// Gets all of the firmware build memory block images for the specified firmware version without an eng inst id 
        /// </summary>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        [Obsolete("For max compatibility the overload utilizing the production boolean should be used", true)]
        public MemoryBlockDTO[] GetHybridLabFirmwareImages( 
                int FirmwareMajorVersion, 
                int FirmwareMinorVersion, 
                int FirmwareBuildVersion )
        {
            // Forwards with production true, meaning DEBUG='F'.
            return GetHybridLabFirmwareImages(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion, true);
        }

        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version without an eng inst id 
        /// </summary>
        /// <param name="FirmwareMajorVersion">The major firmware version number.</param>
        /// <param name="FirmwareMinorVersion">The minor firmware version number.</param>
        /// <param name="FirmwareBuildVersion">The firmware build number.</param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public MemoryBlockDTO[] GetHybridLabFirmwareImages(
                int FirmwareMajorVersion,
                int FirmwareMinorVersion,
                int FirmwareBuildVersion,
                bool production)
        {
            // Group -1 always selects the ungrouped hybrid-lab query, so revision is not matched.
            return GetHybridLabFirmwareImages(
                    new FirmwareVersion(new Version(FirmwareMajorVersion, FirmwareMinorVersion, FirmwareBuildVersion), -1),
                    production).ToArray();
         }

        /// <summary>
        /// Gets the firmware versions that is can be used with an engineering instruments. The 
        /// first item is always the current production firmware version.   Other items included 
        /// are the firmware versions that have been created using the same binaural compatibility
        /// version or modified to support that version.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The engineering instrument id.</param>
        /// <returns>Collection of firmware version objects.</returns>
        public IEnumerable<FirmwareVersionInfo> GetFirmwareVersions(int EngineeringInstrumentID)
        {
            IDataReader dataReader = null;
            List<FirmwareVersionInfo> versions = new List<FirmwareVersionInfo>();
            try
            {
                string sqlLoadFirmwareVersions =
                    string.Format(CultureInfo.InvariantCulture, LOAD_FIRMWAREVERSIONS_BY_EID, EngineeringInstrumentID);
                // No SingleRow flag here, because every build in the instrument's group is read.
                // Only non-debug builds are listed, since the query fixes DEBUG='F'.
                dataReader = this.CreateDataReader(sqlLoadFirmwareVersions);                
                // Maps a group id to the index in versions of the highest forcible build seen so
                // far for that group. The capacity of 3 is only an initial size; more groups still
                // fit.
                var dictGroupsWithForcible = new Dictionary<int, int>(3);

                while (dataReader.Read())
                {
                    // Column 7 is the group id, passed as the FirmwareVersionInfo group. Columns 2
                    // to 4 are major, minor and build, so the revision is left unset.
                    var version = new FirmwareVersionInfo(new Version(dataReader.GetInt32( 2 ), dataReader.GetInt32( 3 ), dataReader.GetInt32( 4 ) ), dataReader.GetInt32(7))
                    {
                        // FORCIBLE counts as true only for "Y" or "y". Any other text, including
                        // "N", counts as false, while a NULL in this column throws from GetString
                        // and is wrapped by the catch below.
                        BinauralCompatibilityVersion = dataReader.GetInt32( 5 ),
                        ForcibleDownload = string.Equals( dataReader.GetString( 6 ), "Y", StringComparison.InvariantCultureIgnoreCase ),
                        MaxVersion = new Version( Convert.ToInt32(dataReader.GetValue(8), CultureInfo.InvariantCulture), Convert.ToInt32(dataReader.GetValue(9),CultureInfo.InvariantCulture) )
                    };

                    // The list is added to before the forcible check, so versions.Count - 1 below
                    // is this row's index.
                    versions.Add( version );

                    if (version.ForcibleDownload)
                    { // check for the version in the forcible dictionary and if exists evaluate for bump to "current"
                        // The dictionary keeps, per group, the index of the greatest forcible
                        // version by the FirmwareVersionInfo > operator. For example, forcible
                        // rows 1.2.0 then 1.4.0 in one group leave the index of 1.4.0.
                        if (dictGroupsWithForcible.ContainsKey(version.Group))
                        {
                            // Uses the comparison operator defined on FirmwareVersionInfo. When a
                            // later forcible row compares equal, the earlier one is kept.
                            if (version > versions[dictGroupsWithForcible[version.Group]])
                                dictGroupsWithForcible[version.Group] = versions.Count - 1;
                        }
                        else
                        { // add it
                            dictGroupsWithForcible.Add(version.Group, versions.Count - 1);
                        }
                    }
                }

                // mark appropriate forcible download versions as current for production
                foreach (int y in dictGroupsWithForcible.Values)
                    versions[y].CurrentForProduction = true;


            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Unable to find any firmware versions for EngineeringInstrumentID {0}", EngineeringInstrumentID);
                throw new EngineeringException(message, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return versions;
        }



        /// <summary>
        /// Returns the firmware Bootloader Version that is specified.
        /// </summary>
        /// <param name="firmware">FirmwareVersion</param>
        /// <param name="production"><c>True</c> if this firmware is the production for all of it's products.</param>
        /// <returns>the firmware Bootloader Version</returns>
        public Version FirmwareBootLoaderVersion(
                FirmwareVersion firmware,
                bool production)
        {
            IDataReader dataReader = null;
            try
            {
                // Group > 0 selects the query that also filters on revision and group. For group 0
                // or -1, the obsolete text is used, which reads only {0} to {3}, so the revision
                // passed in is ignored there. The production flag maps to DEBUG: true gives 'F',
                // false gives 'T'.
                string sqlBootLoaderVersionQuery = firmware.Group > 0 ?
                        string.Format(CultureInfo.InvariantCulture,
                            BOOTLOADER_VERSION_FOR_FIRMWARE_W_GROUP,
                            production ? "F" : "T",
                            firmware.Major,
                            firmware.Minor,
                            firmware.Build,
                            firmware.Revision,
                            firmware.Group) :
                    string.Format(CultureInfo.InvariantCulture, BOOTLOADER_VERSION_FOR_FIRMWARE,
                            production ? "F" : "T",
                            firmware.Major,
                            firmware.Minor,
                            firmware.Build,
                           firmware.Revision); 

                // Only image type 2 rows are selected; their VERSIONMAJOR/MINOR/BUILD columns are
                // taken as the bootloader version.
                dataReader = this.CreateDataReader(sqlBootLoaderVersionQuery, CommandBehavior.SingleRow);

                var versions = new List<Version>();

                while (dataReader.Read())
                {
                    var version = new Version(
                            dataReader.GetInt32(0),
                            dataReader.GetInt32(1),
                            dataReader.GetInt32(2));

                    versions.Add(version);
                }

                // Exactly one row gives the version. Zero rows and more than one row each throw an
                // EngineeringException with their own message.
                if( versions.Count == 1 )
                    return versions[0];
                if( versions.Count == 0 )
                {
                    string msg = string.Format( CultureInfo.InvariantCulture, "Unable to find bootloader version for Firmware {0} Production={1}", firmware.ToStringWithGroup(), production );
                    throw new EngineeringException( msg );
                }

                throw new EngineeringException(
                        string.Format(CultureInfo.InvariantCulture, 
                                      "Database error {0} bootloader version records returned for Firmware {1} Production={2}",
                                      versions.Count, 
                                      firmware.ToStringWithGroup(), 
                                      production));
            }
            catch (EngineeringException)
            {
                throw ;
            }
            catch (Exception ex)
            {
                string msg = string.Format(CultureInfo.InvariantCulture,
                    "Unexpected exception when get bootloader version for firmware {0} Production={1}", firmware.ToStringWithGroup(),
                        production);
                throw new EngineeringException(msg, ex);
            }

            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }
        }

        /// <summary>
        /// Returns a FirmwareDefinitionVersionDTO object which identifies the compatibility and
        /// breaking versions for the specified firmware.
        /// </summary>
        /// <param name="firmwareVersion">FirmwareVersion</param>
        /// <returns>FirmwareDefinitionVersionDTO the firmware Definition Version</returns>
        public FirmwareDefinitionVersionDTO GetFirmwareDefinitionVersion(FirmwareVersion firmwareVersion)
        {
            var firmwareDefinitionVersion = new FirmwareDefinitionVersionDTO();
            
            IDataReader dataReader = null;
            try
            {
                string sqlLoadFirmwareDefinitionVesionByFirmwareVersion =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        LOAD_FIRMWAREDEFINITIONVESRION_BY_FIRMWAREVERSION,
                        firmwareVersion.Major,
                        firmwareVersion.Minor,
                        Math.Max(0, firmwareVersion.Build),
                        Math.Max(0, firmwareVersion.Revision),
                        firmwareVersion.Group);

                // The query has no ORDER BY, so with SingleRow only the first row the database
                // returns is used.
                dataReader = this.CreateDataReader(sqlLoadFirmwareDefinitionVesionByFirmwareVersion, CommandBehavior.SingleRow);
                
                // No row means the exception below is thrown; the DTO is never returned
                // half-filled.
                if (dataReader.Read())
                {
                    firmwareDefinitionVersion.BreakingVersion = dataReader.GetInt32(0);
                    firmwareDefinitionVersion.CompatibleVersion = dataReader.GetInt32(1);
                }
                else
                {
                    string msg = string.Format( CultureInfo.InvariantCulture, "Unable to find the firmware version {0}", firmwareVersion.ToStringWithGroup() );
                    throw new EngineeringException( msg );
                }

            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return firmwareDefinitionVersion;
        }

        /// <summary>
        /// Returns the platform info for the specified firmware.
        /// </summary>
        /// <param name="firmwareVersion">FirmwareVersion</param>
        /// <returns>PlatformVersionDTO</returns>
        public PlatformVersionDTO GetPlatformForFirmware(FirmwareVersion firmwareVersion)
        {
            var pvdto = new PlatformVersionDTO();
            
            IDataReader dataReader = null;
            try
            {
                // Same clamping as GetFirmwareDefinitionVersion: a missing build or revision of -1
                // is sent as 0.
                string sqlLoadPlatformFromFirmwareVersion =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        PLATFORM_FROM_FIRMWARE_VERSION,
                        firmwareVersion.Major,
                        firmwareVersion.Minor,
                        Math.Max(0, firmwareVersion.Build),
                        Math.Max(0, firmwareVersion.Revision),
                        firmwareVersion.Group);

                dataReader = this.CreateDataReader(sqlLoadPlatformFromFirmwareVersion, CommandBehavior.SingleRow);

                if (dataReader.Read())
                {
                    // The three VERSION columns are read as strings and parsed with the invariant
                    // culture. A non-numeric value raises FormatException, which is not wrapped
                    // here.
                    pvdto.PlatformID = Convert.ToInt32(dataReader.GetString(0), CultureInfo.InvariantCulture);
                    pvdto.PlatformRevisionID = Convert.ToInt32(dataReader.GetString(1), CultureInfo.InvariantCulture);
                    pvdto.FirmwareVersionID = Convert.ToInt32(dataReader.GetString(2), CultureInfo.InvariantCulture);
                }
                else
                {
                    string msg = string.Format( CultureInfo.InvariantCulture, "Unable to find a platform mapped to firmware version {0}", firmwareVersion.ToStringWithGroup() );
                    throw new EngineeringException( msg );
                }

                return pvdto;
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }
        }

        /// <summary>
		/// Returns the platform info for the specified firmware revision. This overload
		/// returns the first platform in the collection that contains the revision.
		/// </summary>
		/// <param name="firmwareRevision">The revision to return info for.</param>
		/// <returns>PlatformVersionDTO</returns>
		public PlatformVersionDTO GetPlatformForFirmwareRevision( int firmwareRevision )
		{
		    // Looks up by FIRMWAREREVISION.ID rather than by build numbers. DISTINCT still leaves
		    // one row per build of that revision, and SingleRow keeps only the first.
		    var pvdto = new PlatformVersionDTO();

		    IDataReader dataReader = null;
		    try
		    {
		        string sqlLoadPlatformFromFirmwareRevision =
		            string.Format(
		                CultureInfo.InvariantCulture,
		                PLATFORM_FROM_FIRMWARE_REVISION,
		                firmwareRevision );

		        dataReader = this.CreateDataReader(sqlLoadPlatformFromFirmwareRevision, CommandBehavior.SingleRow);

		        if (dataReader.Read())
		        {
		            pvdto.PlatformID = Convert.ToInt32(dataReader.GetString(0), CultureInfo.InvariantCulture);
		            pvdto.PlatformRevisionID = Convert.ToInt32(dataReader.GetString(1), CultureInfo.InvariantCulture);
		            pvdto.FirmwareVersionID = Convert.ToInt32(dataReader.GetString(2), CultureInfo.InvariantCulture);
		        }
		        else
		        {
		            string msg = string.Format( CultureInfo.InvariantCulture, "Unable to find a platform mapped to firmware revision {0}", firmwareRevision );
		            throw new EngineeringException( msg );
		        }

		        return pvdto;
		    }
		    finally
		    {
		        if ((dataReader != null) && !dataReader.IsClosed)
		            dataReader.Close();
		    }
		}


        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// With additions to include bootlaoder this returns a a config, bootloader or all (for backwards compatibility). -1 returns all images
        /// </summary>
        /// <param name="firmwareVersion">The memory block image FirmwareVersion->App major, minor, build, build; fwgroup.</param>
        /// <param name="memBlockImageTypeId">The memory block image FirmwareImageTypeId.  <c>FirmwareImageTypeId.AllImages</c> can be used to retrieve all the images </param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public IEnumerable < MemoryBlockDTO > GetFirmwareImages(
                FirmwareVersion firmwareVersion,
                bool production,
                int memBlockImageTypeId 
            )
        {
            IDataReader dataReader = null;

            var blocks = new List<MemoryBlockDTO>();

            try
            {
                // Group > 0 uses the grouped query. Otherwise, the obsolete text reads {0}, {1},
                // {2}, {4} and {5}; revision at {3} is skipped. Debug is always at {4} and the
                // image type at {5} in both texts, so the shared argument order has to stay.
                string command = firmwareVersion.Group > 0
                                 ? string.Format(CultureInfo.InvariantCulture,
                                     LOAD_FIRMWAREIMAGES_BY_FWVERSION_IMAGE_AND_CONFIG_W_GROUP,
                                                 firmwareVersion.Major,
                                                 firmwareVersion.Minor,
                                                 firmwareVersion.Build,
                                                 firmwareVersion.Revision,
                                                 production ? "F" : "T",
                                                 memBlockImageTypeId,
                                                 firmwareVersion.Group)
                                 : string.Format(CultureInfo.InvariantCulture,
                                                 LOAD_FIRMWAREIMAGES_BY_FWVERSION_IMAGE_AND_CONFIG,
                                                 firmwareVersion.Major,
                                                 firmwareVersion.Minor,
                                                 firmwareVersion.Build,
                                                 firmwareVersion.Revision,
                                                 production ? "F" : "T",
                                                 memBlockImageTypeId);

                dataReader = this.CreateDataReader(command);

                while (dataReader.Read())
                {
                    var block = new MemoryBlockDTO();
                    // Without the instrument join, FIRMWAREIMAGE.* starts at index 4. Column 4
                    // becomes FirmwareProgramID, and 6 to 10 hold memory type, address, length,
                    // word length and the encoded image.
                    block.MemoryType = dataReader.GetString(6);
                    block.address = dataReader.GetInt32(7);
                    block.length = dataReader.GetInt32(8);
                    block.wordlength = dataReader.GetInt32(9);
                    string imageData = dataReader.GetString(10);
                    block.FirmwareProgramID = dataReader.GetInt32(4);

                    if (imageData != null)
                    {
                        block.data = GetBlockData(imageData);
                    }
                    else
                    {
                        string msg =
                            string.Format(CultureInfo.InvariantCulture, "Null image memo field for Firmware: {0}", firmwareVersion.ToStringWithGroup() );
                        throw new EngineeringException( msg );
                    }

                    blocks.Add(block);
                }
            }
            catch (Exception ex)
            {
                string msg =  string.Format(
                        CultureInfo.InvariantCulture,
                        "Unable to find firmware images for Firmware: {0}",
                        firmwareVersion.ToStringWithGroup());
                throw new EngineeringException( msg, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close(); 
            }

            return blocks;
        }

        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// With additions to include bootlaoder this returns a a config, bootloader or all (for backwards compatibility). -1 returns all images
        /// </summary>
        /// <param name="EngineeringInstrumentID">The engineering instrument identifier.</param>
        /// <param name="firmwareVersion">The memory block image FirmwareVersion->App major, minor, build, build; fwgroup.</param>
        /// <param name="memBlockImageTypeId">The memory block image FirmwareImageTypeId.  <c>FirmwareImageTypeId.AllImages</c> can be used to retrieve all the images </param>
        /// <param name="production"><see langword="True" /> used to indicate this is the production firmware.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public IEnumerable<MemoryBlockDTO> GetFirmwareImages(
                int EngineeringInstrumentID,
                FirmwareVersion firmwareVersion,
                int memBlockImageTypeId,
                bool production)
        {
            IDataReader dataReader = null;

            var blocks = new List<MemoryBlockDTO>();

            try
            {
                // Unlike the instrument-free overload, this query always filters on
                // REVISIONVERSION and never on group. The group in firmwareVersion is used only in
                // messages.
                var sqlLoadFirmwareImagesByEIDandFWVersion =
                        string.Format(CultureInfo.InvariantCulture,
                                      LOAD_FIRMWAREIMAGES_BY_EID_FWVERSION_IMAGE_AND_CONFIG,
                                      EngineeringInstrumentID,
                                      firmwareVersion.Major,
                                      firmwareVersion.Minor,
                                      firmwareVersion.Build,
                                      firmwareVersion.Revision,
                                      production ? "F" : "T",
                                      memBlockImageTypeId);

                dataReader = this.CreateDataReader(sqlLoadFirmwareImagesByEIDandFWVersion);

                while (dataReader.Read())
                {
                    var block = new MemoryBlockDTO();
                    // ENGINEERINGINSTRUMENT.ID adds one leading column, so every image index is
                    // one higher than in the instrument-free overloads: 5 for FirmwareProgramID,
                    // and 7 to 11 for the block fields.
                    block.MemoryType = dataReader.GetString(7);
                    block.address = dataReader.GetInt32(8);
                    block.length = dataReader.GetInt32(9);
                    block.wordlength = dataReader.GetInt32(10);
                    string imageData = dataReader.GetString(11);
                    block.FirmwareProgramID = dataReader.GetInt32(5);

                    if (imageData != null)
                    {
                        block.data = GetBlockData(imageData);
                    }
                    else
                    {
                        string msg =
                            string.Format(CultureInfo.InvariantCulture, "Null image memo field for Firmware: {0} - EngineeringInstrumentID {1}", firmwareVersion.ToStringWithGroup(), EngineeringInstrumentID);
                        throw new EngineeringException( msg );
                    }

                    blocks.Add(block);
                }
            }
            catch (Exception ex)
            {
                string msg =  string.Format(
                        CultureInfo.InvariantCulture,
                        "Unable to find firmware images for Firmware: {0} - EngineeringInstrumentID {1}",
                        firmwareVersion.ToStringWithGroup(),
                        EngineeringInstrumentID);
                throw new EngineeringException( msg, ex);

            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return blocks;
        }



        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// Its primary use is for QA testers to check firmware
        /// images against engineering modified images.  This method returns all versions
        /// of the application, both engineering and production.   
        /// </summary>
        /// <param name="firmwareVersion">The memory block image FirmwareVersion->App major, minor, build, build; fwgroup.</param>
        /// <param name="production"><c>True</c> if this version is the one used for production.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public IEnumerable<MemoryBlockDTO> GetFirmwareImages(
                FirmwareVersion firmwareVersion,
                bool production)
        {
            IDataReader dataReader = null;

            var blocks = new List<MemoryBlockDTO>();

            try
            {
                // Rows with image type 4 are excluded by the query, but a NULL image type is kept.
                // Group is not part of this query.
                var sqlLoadAllFirmwareImages =
                        string.Format(CultureInfo.InvariantCulture,
                                      LOAD_FIRMWAREIMAGES_FWVERSION,
                                      firmwareVersion.Major,
                                      firmwareVersion.Minor,
                                      firmwareVersion.Build,
                                      firmwareVersion.Revision,
                                      production ? "F" : "T");

                dataReader = this.CreateDataReader(sqlLoadAllFirmwareImages);

                while (dataReader.Read())
                {
                    var block = new MemoryBlockDTO();
                    // Same column layout as the other instrument-free image queries: image columns
                    // from index 4, encoded image at 10.
                    block.MemoryType = dataReader.GetString(6);
                    block.address = dataReader.GetInt32(7);
                    block.length = dataReader.GetInt32(8);
                    block.wordlength = dataReader.GetInt32(9);
                    string imageData = dataReader.GetString(10);
                    block.FirmwareProgramID = dataReader.GetInt32(4);

                    if (imageData != null)
                    {
                        block.data = GetBlockData(imageData);
                    }
                    else
                    {
                        string msg =
                            string.Format(CultureInfo.InvariantCulture, "Null image memo field for Firmware: {0}", firmwareVersion.ToStringWithGroup() );
                        throw new EngineeringException( msg );
                    }

                    blocks.Add(block);
                }
            }
            catch (Exception ex)
            {
                string msg =  string.Format(
                        CultureInfo.InvariantCulture,
                        "Unable to find firmware images for Firmware: {0}",
                        firmwareVersion.ToStringWithGroup());
                throw new EngineeringException( msg, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return blocks;
        }
        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// Its primary use is for QA testers to check firmware
        /// images against engineering modified images.  This method returns all versions
        /// of the application, both engineering and production.
        /// </summary>
        /// <param name="firmwareVersion">The memory block image FirmwareVersion->App major, minor, build, build; fwgroup.</param>
        /// <param name="EngineeringInstrumentID">The engineering instrument identifier.</param>
        /// <param name="production"><c>True</c> if this version is the one used for production.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public IEnumerable<MemoryBlockDTO> GetFirmwareImages(
                int EngineeringInstrumentID,
                FirmwareVersion firmwareVersion,
                bool production)
        {
            IDataReader dataReader = null;

            var blocks = new List<MemoryBlockDTO>();

            try
            {
                // Type 4 images are left out here as well. The hybrid-lab variant of this call
                // keeps every image type.
                var sqlLoadFirmwareImagesByEIDandFWVersion =
                        string.Format(CultureInfo.InvariantCulture,
                                      LOAD_FIRMWAREIMAGES_BY_EID_AND_FWVERSION,
                                      EngineeringInstrumentID,
                                      firmwareVersion.Major,
                                      firmwareVersion.Minor,
                                      firmwareVersion.Build,
                                      firmwareVersion.Revision,
                                      production ? "F" : "T");

                dataReader = this.CreateDataReader(sqlLoadFirmwareImagesByEIDandFWVersion);

                while (dataReader.Read())
                {
                    var block = new MemoryBlockDTO();
                    // Column layout shifted by the leading instrument id: FirmwareProgramID at 5,
                    // encoded image at 11.
                    block.MemoryType = dataReader.GetString(7);
                    block.address = dataReader.GetInt32(8);
                    block.length = dataReader.GetInt32(9);
                    block.wordlength = dataReader.GetInt32(10);
                    string imageData = dataReader.GetString(11);
                    block.FirmwareProgramID = dataReader.GetInt32(5);

                    if (imageData != null)
                    {
                        block.data = GetBlockData(imageData);
                    }
                    else
                    {
                        string msg =
                            string.Format(CultureInfo.InvariantCulture, "Null image memo field for Firmware: {0} - EngineeringInstrumentID {1}", firmwareVersion.ToStringWithGroup(), EngineeringInstrumentID);
                        throw new EngineeringException( msg );
                    }

                    blocks.Add(block);
                }
            }
            catch (Exception ex)
            {
                string msg =  string.Format(
                        CultureInfo.InvariantCulture,
                        "Unable to find firmware images for Firmware: {0} - EngineeringInstrumentID {1}",
                        firmwareVersion.ToStringWithGroup(),
                        EngineeringInstrumentID);
                throw new EngineeringException( msg, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return blocks;
        }


        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// This method returns all versions of the application, both engineering and production.
        /// </summary>
        /// <param name="firmwareVersion">The memory block image FirmwareVersion->App major, minor, build, build; fwgroup.</param>
        /// <param name="production"><c>True</c> if this version is the one used for production.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public IEnumerable<MemoryBlockDTO> GetHybridLabFirmwareImages(
                FirmwareVersion firmwareVersion,
                bool production)
        {
            IDataReader dataReader = null;

            var blocks = new List<MemoryBlockDTO>();

            try
            {
                // Group > 0 chooses the grouped query. Otherwise the older query runs, and it
                // never reads placeholder {3} or {5}. Revision and Group are still passed in the
                // same positions so both query texts take one argument list: {4} is always the
                // debug flag.
                var sqlLoadAllFirmwareImages =
                        string.Format(CultureInfo.InvariantCulture,
                                      firmwareVersion.Group > 0 ?
                                        LOAD_HYBRID_LAB_FIRMWAREIMAGES_FWVERSION_W_GROUP :
                                        LOAD_HYBRID_LAB_FIRMWAREIMAGES_FWVERSION,
                                      firmwareVersion.Major,
                                      firmwareVersion.Minor,
                                      firmwareVersion.Build,
                                      firmwareVersion.Revision,
                                      production ? "F" : "T",
                                      firmwareVersion.Group);

                dataReader = this.CreateDataReader(sqlLoadAllFirmwareImages);

                while (dataReader.Read())
                {
                    var block = new MemoryBlockDTO();
                    // FIRMWAREIMAGE.* starts at index 4, after DESCRIPTION and the three version
                    // columns. Index 4 is the first image column, and 6 to 10 are memory type,
                    // address, length, word length and the image text.
                    block.MemoryType = dataReader.GetString(6);
                    block.address = dataReader.GetInt32(7);
                    block.length = dataReader.GetInt32(8);
                    block.wordlength = dataReader.GetInt32(9);
                    string imageData = dataReader.GetString(10);
                    block.FirmwareProgramID = dataReader.GetInt32(4);

                    // A null here raises an EngineeringException, which the catch below wraps in a
                    // second EngineeringException. Callers see the null-field message only as the
                    // inner exception.
                    if (imageData != null)
                    {
                        // Base64 or decryption failures also land in the catch below. One bad row
                        // fails the whole call, and no partial list is returned.
                        block.data = GetBlockData(imageData);
                    }
                    else
                    {
                        string msg =
                            string.Format(CultureInfo.InvariantCulture, "Null image memo field for Firmware: {0}", firmwareVersion.ToStringWithGroup() );
                        throw new EngineeringException( msg );
                    }

                    blocks.Add(block);
                }
            }
            catch (Exception ex)
            {
                string msg =  string.Format(
                        CultureInfo.InvariantCulture,
                        "Unable to find firmware images for Firmware: {0}",
                        firmwareVersion.ToStringWithGroup());
                throw new EngineeringException( msg, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return blocks;
        }

        /// <summary>
        /// Gets all of the firmware build memory block images for the specified firmware version. 
        /// This method returns all versions of the application, both engineering and production.
        /// </summary>
        /// <param name="firmwareVersion">The memory block image FirmwareVersion->App major, minor, build, build; fwgroup.</param>
        /// <param name="EngineeringInstrumentID">The engineering instrument identifier.</param>
        /// <param name="production"><c>True</c> if this version is the one used for production.</param>
        /// <returns>An array of firmware memory blocks.</returns>
        public IEnumerable<MemoryBlockDTO> GetHybridLabFirmwareImages(
                int EngineeringInstrumentID,
                FirmwareVersion firmwareVersion,
                bool production)
        {
            IDataReader dataReader = null;

            var blocks = new List<MemoryBlockDTO>();

            try
            {
                // The hybrid-lab query has no image-type filter, so type 4 images are included,
                // and no group filter either.
                var sqlLoadFirmwareImagesByEIDandFWVersion =
                        string.Format(CultureInfo.InvariantCulture,
                                      LOAD_HYBRID_LAB_FIRMWAREIMAGES_BY_EID_AND_FWVERSION,
                                      EngineeringInstrumentID,
                                      firmwareVersion.Major,
                                      firmwareVersion.Minor,
                                      firmwareVersion.Build,
                                      firmwareVersion.Revision,
                                      production ? "F" : "T");

                dataReader = this.CreateDataReader(sqlLoadFirmwareImagesByEIDandFWVersion);

                while (dataReader.Read())
                {
                    var block = new MemoryBlockDTO();
                    // Leading instrument id shifts the layout: FirmwareProgramID at 5, encoded
                    // image at 11.
                    block.MemoryType = dataReader.GetString(7);
                    block.address = dataReader.GetInt32(8);
                    block.length = dataReader.GetInt32(9);
                    block.wordlength = dataReader.GetInt32(10);
                    string imageData = dataReader.GetString(11);
                    block.FirmwareProgramID = dataReader.GetInt32(5);

                    if (imageData != null)
                    {
                        block.data = GetBlockData(imageData);
                    }
                    else
                    {
                        string msg =
                            string.Format(CultureInfo.InvariantCulture, "Null image memo field for Firmware: {0} - EngineeringInstrumentID {1}", firmwareVersion.ToStringWithGroup(), EngineeringInstrumentID);
                        throw new EngineeringException( msg );
                    }

                    blocks.Add(block);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format(
                        CultureInfo.InvariantCulture,
                        "Unable to find firmware images for Firmware: {0} - EngineeringInstrumentID {1}",
                        firmwareVersion.ToStringWithGroup(),
                        EngineeringInstrumentID);
                throw new EngineeringException( msg, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return blocks;
        }

        // ======================================================
        // Compatibility methods to replace VersionInfoDTO struct
        // ======================================================
        /// <summary>
        /// Returns the firmware Bootloader Version that is specified.
        /// </summary>
        /// <param name="firmware">FirmwareVersion</param>
        /// <param name="production"><c>True</c> if this firmware is the production for all of it's products.</param>
        /// <returns>the firmware Bootloader Version</returns>
        [Obsolete("Use the overload taking and returning a FirmwareVersion object", false)]
        public VersionInfoDTO FirmwareBootLoaderVersion(
                 VersionInfoDTO firmware,
                bool production)
        {
            // Uses the explicit conversion from VersionInfoDTO to FirmwareVersion, so group and
            // revision come from that conversion.
            var v = FirmwareBootLoaderVersion( (FirmwareVersion)firmware, production );
            // Only major, minor and build are copied back; the bootloader Version never carries a
            // revision from the query.
            return new VersionInfoDTO { Major = v.Major, Minor = v.Minor, Build = v.Build };
        }

        /// <summary>
        /// Returns a FirmwareDefinitionVersionDTO object which identifies the compatibility and
        /// breaking versions for the specified firmware.
        /// </summary>
        /// <param name="firmwareVersion">FirmwareVersion</param>
        /// <returns>FirmwareDefinitionVersionDTO the firmware Definition Version</returns>
        [Obsolete("Use the overload taking a FirmwareVersion object", false)]
        public FirmwareDefinitionVersionDTO GetFirmwareDefinitionVersion( VersionInfoDTO firmwareVersion )
        { return GetFirmwareDefinitionVersion( (FirmwareVersion)firmwareVersion ); }

        /// <summary>
        /// Returns the platform info for the specified firmware.
        /// </summary>
        /// <param name="firmwareVersion">FirmwareVersion</param>
        /// <returns>PlatformVersionDTO</returns>
        [Obsolete("Use the overload taking a FirmwareVersion object", false)]
        public PlatformVersionDTO GetPlatformForFirmware(VersionInfoDTO firmwareVersion)
        { return GetPlatformForFirmware((FirmwareVersion)firmwareVersion); }

        /// <summary>
        /// Gets the firmware group for an engineering instrument
        /// </summary>
        /// <param name="engineeringInstrumentId">Engineering instrument identifier</param>
        /// <returns>effectivity group</returns>
        public uint GetFirmwareGroup(int engineeringInstrumentId)
        {
            IDataReader dataReader = null;
            // Stays 0 when the instrument has no row, so 0 is returned rather than an exception.
            // Because 0 is not above 0, callers that pass it on take the ungrouped query paths.
            uint groupId = 0;

            try
            {
                string sql = string.Format(CultureInfo.InvariantCulture, FIRMWARE_GROUP_FOR_ENG_INST_ID, engineeringInstrumentId);
                dataReader = this.CreateDataReader(sql, CommandBehavior.SingleRow);

                if (dataReader.Read())
                {
                    // The signed column is cast to uint unchecked, so a negative stored group
                    // would come back as a large value.
                    groupId = (uint)dataReader.GetInt32(0);
                    return groupId;
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Unable to find firmware group for EngineeringInstrumentID {0}", engineeringInstrumentId);
                throw new EngineeringException(message, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }

            return groupId;

        }

        /// <summary>
        /// Looks up builds by platform, platform revision and firmware version plus the fitting
        /// breaking and compatible versions. Every matching build is returned with its group.
        /// </summary>
        public IEnumerable<FirmwareVersion> GetFirmwareVersionsByFirmwareConfig(int platformId, int platformVersion, int firmwareId, int fittingBreakingVersion, int fittingCompatibleVersion)
        {
            IDataReader dataReader = null;
            var versionsForConfig = new List<FirmwareVersion>();

            try
            {
                // The first three values are quoted in the SQL as text, and the last two are
                // numeric. All are formatted with the invariant culture, so no locale digit
                // separators appear.
                string sqlByFWConfig = string.Format(CultureInfo.InvariantCulture, 
                    FIRMWARE_VERSIONS_BY_FWCONFIG,
                    platformId,
                    platformVersion,
                    firmwareId,
                    fittingBreakingVersion,
                    fittingCompatibleVersion);

                dataReader = this.CreateDataReader(sqlByFWConfig);

                while (dataReader.Read())
                {
                    var major = dataReader.GetInt32(0);
                    var minor = dataReader.GetInt32(1);
                    var build = dataReader.GetInt32(2);
                    var revision = dataReader.GetInt32(3);
                    var group = dataReader.GetInt32(4);
                    // All four parts come from the query, so the revision is set here, unlike the
                    // Version(major, minor, build) wrappers above.
                    var version = new FirmwareVersion(new Version(major, minor, build, revision), group);
                    versionsForConfig.Add(version);
                }
                // Returns an empty list when nothing matches; only a failure during the query or a
                // read raises an exception.
                return versionsForConfig;
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Unable to find any firmware versions for FWConfig: {0}.{1}.{2}.{3}.{4}", platformId, platformVersion, firmwareId, fittingBreakingVersion, fittingCompatibleVersion);
                throw new EngineeringException(message, ex);
            }
            finally
            {
                if ((dataReader != null) && !dataReader.IsClosed)
                    dataReader.Close();
            }
        }
    }
}
