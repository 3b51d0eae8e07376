using System;
using System.Data;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Data
{
    /// <summary>
    /// Used to return both the parent platform and version for a firmware revision
    /// </summary>
    public struct PlatformVersionDTO
    {
        /// <summary>
        /// The platform, its revision and the firmware version ID, each as a numeric ID.
        /// </summary>
        public int PlatformID;
        public int PlatformRevisionID;
        public int FirmwareVersionID;
    }

    /// <summary>
    /// Used to return version numbers for the firmware's boot loader and re-programmer
    /// </summary>
    public struct FirmwareDefinitionVersionDTO
    {
        /// <summary>
        /// The breaking and the compatible version as two separate numbers.
        /// </summary>
        public int BreakingVersion;
        public int CompatibleVersion;
    }

    /// <summary>
    /// Major and minor version of the database
    /// </summary>
    public struct DBVersion
    {
        public int Major;
        public int Minor;
    }

    /// <summary>
    /// The MemoryBlock interface_struct description
    /// </summary>
    public struct MemoryBlockDTO
    {
        /// <summary>
        /// One memory block of a firmware image: the bytes, where they start, their length and the
        /// word length.
        /// </summary>
        public int FirmwareProgramID;
        public string MemoryType;
        public int address;
        public int length;
        public byte[] data;
        public int wordlength;
    }

    /// <summary>
    /// Firmware lookups. Each obsolete overload that takes major, minor and build has a replacement
    /// that takes a FirmwareVersion.
    /// </summary>
    public interface IEngineeringFirmwareData
    {
        int GetCurrentProductionFirmware(int EngineeringInstrumentID);

        /// <summary>
        /// Returned unsigned, although FirmwareVersion is built from an int group.
        /// </summary>
        uint GetFirmwareGroup(int engineeringInstrumentId);

        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        MemoryBlockDTO[] GetFirmwareImages(int EngineeringInstrumentID,
            int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, bool production);

        /// <summary>
        /// Fetches the Firmware BINs (memory day file for the upgrading)
        /// </summary>
        /// <param name="EngineeringInstrumentID">Engineering Instrument ID</param>
        /// <param name="firmwareVersion">Represenation of the desired firmware version</param>
        /// <param name="production">flag indicating whether to obtain the Production or Debug firmware</param>
        /// <returns>An IEnumerable of the firmware memory blocks</returns>
        IEnumerable<MemoryBlockDTO> GetFirmwareImages(int EngineeringInstrumentID, FirmwareVersion firmwareVersion, bool production);

        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        MemoryBlockDTO[] GetFirmwareImages(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, 
            bool production);


        /// <summary>
        /// Fetches the Firmware BINs (memory day file for the upgrading)
        /// </summary>
        /// <param name="firmwareVersion">Represenation of the desired firmware version</param>
        /// <param name="production">flag indicating whether to obtain the Production or Debug firmware</param>
        /// <returns>An IEnumerable of the firmware memory blocks</returns>
        IEnumerable<MemoryBlockDTO> GetFirmwareImages(FirmwareVersion firmwareVersion, bool production);

        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        MemoryBlockDTO[] GetHybridLabFirmwareImages(int EngineeringInstrumentID,
            int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, bool production);

        /// <summary>
        /// Fetches the hybrid firmware BINs
        /// </summary>
        /// <param name="EngineeringInstrumentID">Engineering Instrument ID</param>
        /// <param name="firmwareVersion">Represenation of the desired firmware version</param>
        /// <param name="production">flag indicating whether to obtain the Production or Debug firmware</param>
        /// <returns>An IEnumerable of the firmware memory blocks</returns>
        IEnumerable<MemoryBlockDTO> GetHybridLabFirmwareImages(int EngineeringInstrumentID, FirmwareVersion firmwareVersion, bool production);

        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        MemoryBlockDTO[] GetHybridLabFirmwareImages(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion,
            bool production);

        /// <summary>
        /// Fetches the hybrid firmware BINs
        /// </summary>
        /// <param name="firmwareVersion">Represenation of the desired firmware version</param>
        /// <param name="production">flag indicating whether to obtain the Production or Debug firmware</param>
        /// <returns>An IEnumerable of the firmware memory blocks</returns>
        IEnumerable<MemoryBlockDTO> GetHybridLabFirmwareImages(FirmwareVersion firmwareVersion, bool production);

        [Obsolete("Use the overload taking a FirmwareVersion", false)]
        MemoryBlockDTO[] GetFirmwareImages(int EngineeringInstrumentID,
            int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion, int memBlockImageTypeId, bool production);

        /// <summary>
        /// Fetches the Firmware BINs (memory day file for the upgrading)
        /// </summary>
        /// <param name="EngineeringInstrumentID">Engineering Instrument ID</param>
        /// <param name="firmwareVersion">Represenation of the desired firmware version</param>
        /// <param name="memBlockImageTypeId">Identification for the type of image</param>
        /// <param name="production">flag indicating whether to obtain the Production or Debug firmware</param>
        /// <returns>An IEnumerable of the firmware memory blocks</returns>
        IEnumerable<MemoryBlockDTO> GetFirmwareImages(int EngineeringInstrumentID, FirmwareVersion firmwareVersion, int memBlockImageTypeId, bool production);

        [Obsolete("Use the overload taking a FirmwareVersion object", false)]
        MemoryBlockDTO[] GetFirmwareImages(int FirmwareMajorVersion, int FirmwareMinorVersion, int FirmwareBuildVersion,
            bool production, int memBlockImageTypeId);

        /// <summary>
        /// Fetches the Firmware BINs (memory day file for the upgrading)
        /// </summary>
        /// <param name="firmwareVersion">Represenation of the desired firmware version</param>
        /// <param name="memBlockImageTypeId">Identification for the type of image</param>
        /// <param name="production">flag indicating whether to obtain the Production or Debug firmware</param>
        /// <returns>An IEnumerable of the firmware memory blocks</returns>
        IEnumerable<MemoryBlockDTO> GetFirmwareImages(FirmwareVersion firmwareVersion, bool production, int memBlockImageTypeId);

        /// <summary>
        /// Gets an IEnumerable of the firmware versions for a given instrument
        /// </summary>
        /// <param name="EngineeringInstrumentID"></param>
        /// <returns>An IEnumerable of the firmware versions</returns>
        IEnumerable<FirmwareVersionInfo> GetFirmwareVersions(int EngineeringInstrumentID);
        
        /// <summary>
        /// Gets an IEnumerable of the firmware versions for a given device configuration
        /// </summary>
        /// <param name="platformId">Identifier for the platform (family) of products a device config/firmware corresponds to</param>
        /// <param name="platformVersion">Identifier for the platform version the device config/firmware corresponds to</param>
        /// <param name="firmwareId">Identifier for the firmware the device config/firmware corresponds to</param>
        /// <param name="fittingBreakingVersion">Breaking version of the receiver fitting</param>
        /// <param name="fittingCompatibleVersion">Compatible version of the receiver fitting</param>
        /// <returns>An IEnumerable of the firmware versions</returns>
        IEnumerable<FirmwareVersion> GetFirmwareVersionsByFirmwareConfig(int platformId, int platformVersion,
            int firmwareId, int fittingBreakingVersion, int fittingCompatibleVersion);

        /// <summary>
        /// Returns the version of the boot loader for the specified firmware
        /// </summary>
        /// <param name="firmware">The firmware version structure</param>
        /// <param name="production">Production or debug firmware</param>
        /// <returns>The boot loader version structure</returns>
        [Obsolete("Use the overload that takes a FirmwareVersion and returns System.Version", false)]
        VersionInfoDTO FirmwareBootLoaderVersion(VersionInfoDTO firmware, bool production);

        /// <summary>
        /// Returns the version of the boot loader for the specified firmware
        /// </summary>
        /// <param name="firmware">The firmware version structure</param>
        /// <param name="production">Production or debug firmware</param>
        /// <returns>The boot loader version</returns>
        System.Version FirmwareBootLoaderVersion(FirmwareVersion firmware, bool production);

        /// <summary>
        /// Returns the version of the boot loader for the specified firmware
        /// </summary>
        /// <param name="firmwareVersion">The firmware version structure</param>
        /// <returns>The boot loader version structure</returns>
        [Obsolete("Use the overload that takes a FirmwareVersion", false)]
        FirmwareDefinitionVersionDTO GetFirmwareDefinitionVersion(VersionInfoDTO firmwareVersion);

        /// <summary>
        /// Returns the version of the boot loader for the specified firmware
        /// </summary>
        /// <param name="firmwareVersion">The firmware version structure</param>
        /// <returns>The boot loader version structure</returns>
        FirmwareDefinitionVersionDTO GetFirmwareDefinitionVersion(FirmwareVersion firmwareVersion);

        /// <summary>
        /// Returns the platform for firmware version passed as input.
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <returns>the VersionID for the platform of firmware version passed as input</returns>
        [Obsolete("Use the overload that takes a FirmwareVersion", false)]
        PlatformVersionDTO GetPlatformForFirmware(VersionInfoDTO firmwareVersion);

        /// <summary>
        /// Returns the platform for firmware version passed as input.
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <returns>the VersionID for the platform of firmware version passed as input</returns>
        PlatformVersionDTO GetPlatformForFirmware(FirmwareVersion firmwareVersion);

        /// <summary>
        /// Returns the platform for firmware revision ident passed as input.
        /// </summary>
        /// <param name="firmwareRevision"></param>
        /// <returns>the VersionID for the platform of firmware revision passed as input</returns>
        PlatformVersionDTO GetPlatformForFirmwareRevision(int firmwareRevision);
    }

    /// <summary>
    /// Provides the basic and feature parameter sets of an instrument
    /// </summary>
    public interface IEngineeringParameters
    {
        /// <summary>
        /// The overloads without a version are separate members from those with one; what the
        /// implementation picks for them is up to it.
        /// </summary>
        string GetBasicParameterSet(int EngineeringInstrumentID);

        string GetBasicParameterSet(int EngineeringInstrumentID, int Version);

        string GetFeatureParameterSet(int EngineeringInstrumentID);

        string GetFeatureParameterSet(int EngineeringInstrumentID, int Version);

        /// <summary>
        /// The revisions are strings in this overload but an int Version in the ones above.
        /// </summary>
        string GetBasicParameterSet(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision);

        string GetFeatureParameterSet(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision, int FirmwareFeaturePackageID);
    }

    /// <summary>
    /// <para>
    /// IVoiceData defines an abstract interface for accessing data related to 
    /// the storage and management of voice prompt data.  It is a High-level 
    /// interface and should be implemented so as to allow access to voice
    /// data storage from the UI or other business logic layers.
    /// </para>
    /// </summary>
    public interface IVoiceData
    {
		/// <summary>
        /// Returns a list of voice sets related to the target Engineering Instance
		/// </summary>
        /// <param name="productFamilyId">Product Family ID for the target hearing aid</param>
		/// <returns>A data table containing voice sets relative to requested product family</returns>
        DataTable GetVoiceSetList(int productFamilyId);

		/// <summary>
		/// Returns a list of phrases which comprise the specified voice set
		/// </summary>
		/// <param name="voiceSetID">Identification number of the requested voice set</param>
		/// <returns>A datatable containing all the phrases compnent of the voice set</returns>
		DataTable GetVoiceSetPhrases(int voiceSetID);

        /// <summary>
        /// Gets the voice set data block.
        /// </summary>
        /// <param name="voiceSetID">The voice set ID.</param>
        /// <param name="voiceIndicatorsVersion">The voice indicators version.</param>
        /// <param name="VoiceNotWaveDataBaseAddress">The address of the Voice Audio data</param>
        /// <param name="MaxVoiceNotWaveDataSizeInBytes">Maximum allowed voice audio data</param>
        /// <param name="voiceNotificationDirectory">The voice notification directory.</param>
        /// <param name="voiceNotificationData">The voice notification data.</param>
        void GetVoiceSetDataBlock(int voiceSetID, uint voiceIndicatorsVersion, uint VoiceNotWaveDataBaseAddress, uint MaxVoiceNotWaveDataSizeInBytes, out System.Collections.ObjectModel.Collection<VoiceNotificationDirectoryEntry> voiceNotificationDirectory, out ushort[] voiceNotificationData);

        /// <summary>
        /// Returns a list of frequency peak values per a given voice set
        /// </summary>
        /// <param name="voiceSetID">Identification number of the requested voice set</param>
        /// <returns>A datatable containing all spectrum data of a requested voice set</returns>
        DataTable GetVoicePhraseSpectrum(int voiceSetID);

        /// <summary>
        /// Returns a list of frequency peak values per a given voice phrase
        /// </summary>
        /// <param name="voicePhraseID">Identification number of the requested voice phrase</param>
        /// <returns>A datatable containing all spectrum data of a requested voice phrase</returns>
        DataTable GetVoicePhraseSpectrumPerPhrase(int voicePhraseID);

        /// <summary>
        /// Returns a list of phrases per a given language
        /// </summary>
        /// <param name="voiceLanguageID">Identification number  of the target language</param>
        /// <returns>A datatable containing all phrases for a given language</returns>
        DataTable GetVoicePhrasePerLanguage(int voiceLanguageID);

        /// <summary>
        /// Returns a list of phrases per a given language and type of voice phrase
        /// </summary>
        /// <param name="voiceLanguageID">Identification number of the target language</param>
        /// <param name="voicePhraseTypeID">Identification number of the voice phrase type</param>
        /// <returns>A datatable containing all phrases for a given language and phrase type</returns>
        DataTable GetVoicePhrasePerLanguageAndType(int voiceLanguageID, int voicePhraseTypeID);

        /// <summary>
        /// Returns a datatable containing all voice sets and associated phrases
        /// </summary>
        /// <returns>A datatable containing all voice sets and associated phrases</returns>
        DataTable GetVoiceSetPhraseMap();

		/// <summary>
		/// Looks up the voice set to use when a product moves from currentProductFamily to
		/// targetProductFamily.
		/// </summary>
		DataTable GetVoiceSetForUpgradedProduct(int currentVoiceSet, int currentProductFamily, int targetProductFamily);	
    }

    /// <summary>
    /// A separate contract, not derived from IVoiceData, so an implementation may offer one without
    /// the other.
    /// </summary>
    public interface IVoiceData3
    {
        /// <summary>
        /// Gets voice set data, including reconciling packed and unpacked sets
        /// </summary>
        /// <param name="value">Identifier for a Voice Set</param>
        /// <param name="supportedVoicePhraseTypes">IDs for the indicators that the returned data must contain</param>
        /// <returns>Voice set phrase data</returns>
        DataTable GetVoiceSetData(int value, IEnumerable<int> supportedVoicePhraseTypes);

        /// <summary>
        /// Has the same signature as IVoiceData.GetVoiceSetPhrases, so a class implementing both
        /// can serve both with one method.
        /// </summary>
        DataTable GetVoiceSetPhrases(int voiceSetID);
    }

    /// <summary>
    /// Defines a contract for interacting with the historical data in a Product Catalog
    /// </summary>
    public interface IEngineeringDataServices
    {
        /// <summary>
        /// Returns a datatable populated with all Platform data
        /// </summary>
        /// <returns>A datatable containing all the platforms</returns>
        IDataReader GetAllPlatforms();

        /// <summary>
        /// Returns a datatable populated with all Shell Code data
        /// </summary>
        /// <returns>A datatable containing all shell code</returns>
        IDataReader GetAllShellCodes();


        /// <summary>
        /// Returns a datatable populated with all Part data
        /// </summary>
        /// <returns>A datatable containing all parts</returns>
        IDataReader GetAllParts();

        /// <summary>
        /// Returns a datatable populated with all Part Types
        /// </summary>
        /// <returns>A datatable containing all part types</returns>
        IDataReader GetPartTypes();

        /// <summary>
        /// Returns a datatable populated with information about how revisions of specific Platform
        /// are related to firmware
        /// </summary>
        /// <param name="PlatformID">Unique indentifier of the Platform parent of all revision/firmware relations to be returned</param>
        /// <returns>A datatable containing information about revisions/firmware for one specific platform</returns>
        IDataReader GetPlatformRevisions(int PlatformID);

        /// <summary>
        /// For specified platform return distinct list of firmware rows from PlatformFirmwareRevision mapping table
        /// </summary>
        /// <param name="PlatformID"></param>
        /// <param name="PlatformRevision"></param>
        /// <returns>A datatable containing list of firmware rows</returns>
        IDataReader GetFirmwareByPlatform(int PlatformID, string PlatformRevision);

        /// <summary>
        /// Returns a list of firmware revisions for a specific firmware and platform version
        /// </summary>
        /// <param name="PlatformID">Id of platform to query</param>
        /// <param name="PlatformRevision">Platform version to query</param>
        /// <param name="FirmwareID">Id of firmware to query</param>
        /// <returns></returns>
        IDataReader GetFirmwareRevisionsByPlatformFirmware(int PlatformID, string PlatformRevision, int FirmwareID);

        /// <summary>
        /// Returns a list of model revisions for a specific firmware and revision
        /// </summary>
        /// <param name="FirmwareID">Id of the firmware to query with model revisions</param>
        /// <param name="FirmwareRevision">Firmware revision to query with model revisions</param>
        /// <returns></returns>
        IDataReader GetModelRevisionsByFirmware(int FirmwareID, string FirmwareRevision);

        /// <summary>
        /// Returns a datatable populated with all Part data for a specific Part Type
        /// </summary>
        /// <param name="PartTypeID">Unique ID of the Part Type to narrow the returned data</param>
        /// <returns>A datatable containing a set of parts for a specific part type</returns>
        IDataReader GetPartsByPartType(int PartTypeID);

        /// <summary>
        /// Returns one row in the Part Packages table.  The package ID specifies a set of parts
        /// </summary>
        /// <param name="PartID">Instrument part that identifies a unique part package</param>
        /// <returns>A datatable containing part package data</returns>
        IDataReader GetPartPackagesByPart(int PartID);

        /// <summary>
        /// Returns a datatable containing all parts packages that have a specified part type
        /// </summary>
        /// <param name="PartTypeID">Unique ID of the Part Type</param>
        /// <returns>A datatable that represents all part packages that have a certain part type</returns>
        IDataReader GetPartPackagesByPartType(int PartTypeID);

        /// <summary>
        /// Returns a list of part available for a specific platform and version
        /// </summary>
        /// <param name="PlatformID">Id of the Platform</param>
        /// <param name="PlatformRevision">Id of the revision of the platform</param>
        /// <returns></returns>
        IDataReader GetPartsByPlatform(int PlatformID, string PlatformRevision);

        /// <summary>
        /// Returns a list of parts by platform, firmware, and firmware version
        /// </summary>
        /// <param name="PlatformID">Unique ID for the Platform</param>
        /// <param name="PlatformRevision">Platform version</param>
        /// <param name="FirmwareID">Unique firmware ID</param>
        /// <param name="FirmwareRevision">Firmware revision</param>
        /// <returns></returns>
        IDataReader GetPartsByPlatformAndFirmware(int PlatformID, string PlatformRevision, int FirmwareID, string FirmwareRevision);

        /// <summary>
        /// Returns a list of packages for a specfic instrument
        /// </summary>
        /// <param name="EngineeringInstrumentID">Id of instrument to query</param>
        /// <returns>List of packages associated with the selected instrument</returns>
        IDataReader GetPartPackagesByEngineeringInstrumentID(int EngineeringInstrumentID);

        /// <summary>
        /// Return the top level, or "main" part, of the provided part package ID
        /// </summary>
        /// <param name="PackageId">Part Package ID</param>
        /// <returns></returns>
        IDataReader GetMainPartForPartPackage(int PackageId);

        /// <summary>
        /// Return the associated parts, those without an assigned part type, for the provided part
        /// package ID
        /// </summary>
        /// <param name="PackageId">Part Package ID</param>
        /// <returns></returns>
        IDataReader GetAssociatedPartsForPartPackage(int PackageId);

        /// <summary>
        /// Returns a list of unique measurement sets assigned to a specific package
        /// </summary>
        /// <param name="PackageId">Id of package to query</param>
        /// <param name="ModelRevision">Model revision assigned to package</param>
        /// <returns></returns>
        IDataReader GetMeasurementSetsForPartPackage(int PackageId, int ModelRevision);

        /// <summary>
        /// Returns the list of all specific measurements that are associated with
        /// a specific measurement set
        /// </summary>
        /// <param name="MeasurementSet">Measurement Set to query</param>
        /// <returns></returns>
        IDataReader GetMeasurementsForMeasurementSet(int MeasurementSet);

        /// <summary>
        /// Returns the list of all measurement types in the system
        /// </summary>
        /// <returns></returns>
        IDataReader GetMeasurementTypes();

        /// <summary>
        /// Returns the list of all measurement units in the system
        /// </summary>
        /// <returns></returns>
        IDataReader GetMeasurementUnits();

        /// <summary>
        /// Returns the list of all available Model Revisions in the system
        /// </summary>
        /// <returns></returns>
        IDataReader GetAllModelRevisions();

        /// <summary>
        /// Returns the version of the database (if the database has a version).  If the database does
        /// not have a version, an exception is thrown
        /// </summary>
        /// <returns>
        /// The database's major and minor version
        /// </returns>
        DBVersion GetDatabaseVersion();



    }

    /// <summary>
    /// Identity and feature lookups used when building instruments. Revisions are ints in some
    /// members here and strings in others.
    /// </summary>
    public interface IEngineeringBuilderData
    {
        /// <summary>
        /// Returns the Engineering instrument to a set of Identity Fields
        /// </summary>
        /// <param name="FirmwareID">Unique ID of the firmware</param>
        /// <param name="FirmwareRevision">Firmware revision</param>
        /// <param name="PlatformID">Unique ID of the platform</param>
        /// <param name="PlatformRevision">Platform Revision</param>
        /// <returns>Unique instrument ID that matches the identity fields</returns>
        int IdentityFieldsToPlatformFirmwareRevisionID(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision);
        /// <summary>
        /// Maps an instrument and a platform revision to the ID of a platform firmware revision.
        /// </summary>
        int EngineeringInstrumentIDToPlatformFirmwareRevisionID(int EngineeringInstrumentID, int PlatformRevisionId);

        /// <summary>
        /// Retrieve all of the identification fields for a specific engineering Id
        /// </summary>
        /// <param name="EngineeringInstrumentID">Unique ID of the instrument to return fields for</param>
        /// <param name="FirmwareID">Out variable containing the unique ID of the firmware</param>
        /// <param name="FirmwareRevision">Out variable containing the firmware revision</param>
        /// <param name="PlatformID">Out variable containing the unique ID of the platform</param>
        /// <param name="ModelRevisionID">Out variable containing the model revision</param>
        /// <returns>True if successful, false otherwise</returns>
        bool EngineeringIDToIdentityFields(
            int EngineeringInstrumentID, ref int FirmwareID, ref int FirmwareRevision,
            ref int PlatformID, ref int ModelRevisionID, ref int HardwareConfigurationID);

        /// <summary>
        /// Retrieve all of the platform identification fields relative to the provided values
        /// </summary>
        /// <param name="PartPackageID">Base part package ID</param>
        /// <param name="FirmwareID">Firmware ID provided and returned</param>
        /// <param name="FirmwareRevision">Firmware revision ID provided</param>
        /// <param name="PlatformID">Output for returning platform id</param>
        /// <param name="PlatformRevision">Output for returning platform revision</param>
        /// <returns>True if successful, false otherwise</returns>
        bool IdentifyFieldsToPlatform(int PartPackageID, int FirmwareID, String FirmwareRevision, ref int PlatformID, ref String PlatformRevision);

        /// <summary>
        /// Return a list of all parts that match the hardware configuration
        /// </summary>
        /// <param name="HardwareConfiguration">Hardware configuration ID</param>
        /// <returns>A list of parts that can be present in the specified hardware configuration</returns>
        IDataReader GetPartsByHardwareConfigID(int HardwareConfiguration);

        /// <summary>
        /// Return a list of all parts that match the engineering ID
        /// </summary>
        /// <param name="EngineeringInstrument">Engineering Instrument ID</param>
        /// <returns>A list of valid parts for the specified engineering instrument</returns>
        IDataReader GetPartsByInstrumentID(int EngineeringInstrument);

        /// <summary>
        /// Looks up the shell code by instrument; the overload below looks it up by hardware
        /// configuration.
        /// </summary>
        ShellCode LocateShellCode(int EngineeringInstrumentID);
        ShellCode LocateShellCodeByHardwareConfiguration(int HardwareConfigurationID);


        /// <summary>
        /// For a specfic instrument returns all the firmware features that are supported and which firmware package
        /// the instrument uses
        /// </summary>
        /// <returns></returns>
        IDataReader GetFirmwareFeatures(int EngineeringInstrumentID);
        /// <summary>
        /// Returns the unique identification of the package
        /// </summary>
        /// <param name="EngineeringInstrumentID">Instrument id to query</param>
        /// <returns></returns>
        int GetFirmwareFeaturePackage(int EngineeringInstrumentID);

        /// <summary>
        /// Returns a list of all the firmware feature for a specfic feature package id.
        /// </summary>
        /// <param name="FirmwareFeaturePackageID">Package to query</param>
        /// <returns></returns>
        IDataReader GetFirmwareFeaturesByPackageId(int FirmwareFeaturePackageID);

        /// <summary>
        /// When a new instrument is created need to have a new identification for the package id 
        /// this will return a new unique id that the builder can use when the new instrument created
        /// </summary>
        /// <param name="FirmwareID">Firmware ID to register features against</param>
        /// <param name="FirmwareRevision">Firmware revision to register features against</param>
        /// <param name="PlatformID">Platform ID to register features against</param>
        /// <param name="PlatformRevision">Platform revision to register features against</param>
        /// <param name="HaveFeatures">Features that the new package will have</param>
        /// <param name="DontHaveFeatures">Features that the new package will not have</param>
        /// <returns></returns>
        int GetNewFirmwareFeaturePackageID(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision,
            int[] HaveFeatures, int[] DontHaveFeatures);

        /// <summary>
        /// When the total memory needs to be calculated based on the current firmware parameter is used to get that value.
        /// </summary>
        /// <param name="FirmwareID">Firmware which parameters should be parsed</param>
        /// <param name="FirmwareRevision">Firmware revision which parameters should be parsed</param>
        /// <param name="PlatformID">Platform ID to get settings for</param>
        /// <param name="PlatformRevision">Platform revision to get settings for</param>
        /// <returns></returns>
        int GetFirmwareMemoryCount(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision);

    }

    /// <summary>
    /// Acoustic and measurement data for model factories. Revisions are strings in most members
    /// here, unlike the int revisions in IEngineeringBuilderData.
    /// </summary>
    public interface IModelFactoryData
    {
        /// <summary>
        /// Returns a list of acoustic scalar values for a specific instrument
        /// </summary>
        /// <param name="EngineeringInstrumentID">Engineering Id of instrument to query</param>
        /// <returns>List of scalar names and the underlying value per name</returns>
        IDataReader GetScalars(int EngineeringInstrumentID);

        /// <summary>
        /// Returns a list of acoustic measurement sets for a specific instrument
        /// </summary>
        /// <param name="EngineeringInstrumentID">Engineering ID of instrument to query</param>
        /// <returns>List of acoustic measurement sets</returns>
        IDataReader GetModelMeasurementSets(int EngineeringInstrumentID);

        /// <summary>
        /// Returns a list of acoustic measurement sets for a specific instrument based on parameterized data
        /// </summary>
        /// <returns>List of acoustic measurement sets from a parameterized list</returns>
        IDataReader GetModelMeasurementSetsByIndentifyFields(int FirmwareID, String FirmwareRevision, int PlatformID, String PlatformRevision, int ModelRevisionID);

        /// <summary>
        /// Returns a list mseasurement sets based on parameters, where the part package is filtered based on a list of parts.
        /// The resultant data performs each measurement operation against predetermined mapping logic.
        /// </summary>
        /// <param name="FirmwareID">Firmware unique ID</param>
        /// <param name="FirmwareRevision">Firmware version</param>
        /// <param name="PlatformID">Platform unique ID</param>
        /// <param name="PlatFormRevision">Platform version</param>
        /// <param name="ModelRevisionID">Model or HCID</param>
        /// <returns>List of parameterized measurement sets</returns>
        IDataReader GetModelMeasurementSetsByIndentityLimitedByParts(
            int FirmwareID, String FirmwareRevision, int PlatformID, String PlatFormRevision,
            int ModelRevisionID, int[] PartPackageIds);

        /// <summary>
        /// Retrieve the measurement sets for a specific transducer and use case.
        /// </summary>
        /// <param name="FirmwareID">Firmware unique ID</param>
        /// <param name="FirmwareRevision">Firmware version</param>
        /// <param name="PlatformID">Platform unique ID</param>
        /// <param name="PlatformRevision">Platform version</param>
        /// <param name="ModelRevisionID">Model or HCID</param>
        /// <returns>List of Model measurement sets</returns>
        IDataReader GetModelMeasurementSets_ElectricalUseCase(int FirmwareID, String FirmwareRevision, int PlatformID, String PlatformRevision, int ModelRevisionID);

        /// <summary>
        /// Returns a list of mseasurement sets for the Manufactoring use case
        /// This only applies to EditOut measurements.  No Proc measurement sets will be returned
        /// </summary>
        /// <param name="EngineeringInstrumentID">Engineering Instrument Id</param>
        /// <returns>A list of measurement sets suitable for calling in that use case</returns>
        IDataReader GetModelMeasurementSets_ManufactoringUseCase(int EngineeringInstrumentID);

        /// <summary>
        /// Returns a unique instrument based on the Identity KEy
        /// </summary>
        /// <param name="FirmwareID"></param>
        /// <param name="FirmwareRevision"></param>
        /// <param name="PlatformID"></param>
        /// <param name="PlatformRevision"></param>
        /// <param name="ModelRevisionID"></param>
        /// <param name="HardwareConfigurationId"></param>
        /// <param name="FirmwareFeaturePackageId"></param>
        /// <returns></returns>
        int GetEngineeringIDFromIdentityFields(
            int FirmwareID, String FirmwareRevision,
            int PlatformID, String PlatformRevision, int ModelRevisionID, int HardwareConfigurationId, int FirmwareFeaturePackageId);

        /// <summary>
        /// Returns an instrument id that uses the provided Firmware
        /// </summary>
        /// <param name="EngineeringInstrumentID">Instruemnt id to use in lookup</param>
        /// <returns></returns>
        int GetFirmwareIDFromEngineeringInstrumentID(int EngineeringInstrumentID);

        /// <summary>
        /// Returns the receiver that is configured for the provided engineering instrument
        /// </summary>
        /// <param name="EngineeringInstrument">Instrumed id to use in receiver lookup</param>
        /// <returns></returns>
        int GetReceiverByInstrumentID(int EngineeringInstrument);

        /// <summary>
        /// Returns a list of scalars based on the parameterized list
        /// </summary>
        /// <param name="FirmwareID">Firmware unique ID</param>
        /// <param name="FirmwareRevision">Firmware version</param>
        /// <param name="PlatformID">Platform unique ID</param>
        /// <param name="PlatformRevision">Platform version</param>
        /// <param name="ModelRevisionID">Model revision ID</param>
        /// <returns></returns>
        IDataReader GetScalarsByIndentifyFields(int FirmwareID, String FirmwareRevision, int PlatformID, String PlatformRevision, int ModelRevisionID);

        /// <summary>
        /// Replacement for the other Use Case measurement method, this should return a complete list of
        /// acoustics measurements through a single query that should will take in anticipated Part packages
        /// instead of using post emulation and then throwing away things that are not a part of the transducer
        /// </summary>
        /// <param name="FirmwareID">Firmware ID provided</param>
        /// <param name="FirmwareRevision">Firmware revision provided</param>
        /// <param name="PlatformID">Platform ID provided</param>
        /// <param name="PlatformRevision">Platform revision provided</param>
        /// <param name="ModelRevisionID">Model revision provided</param>
        /// <param name="PartPackageIds">part packages that will be anticipated in the query</param>
        /// <returns></returns>
        IDataReader GetModelMeasurementSets_AcousticUseCase(int FirmwareID, String FirmwareRevision, int PlatformID, String PlatformRevision, int ModelRevisionID, int[] PartPackageIds);

        /// <summary>
        /// Measurement sets for a hardware configuration at one model revision.
        /// </summary>
        IDataReader GetModelMeasurementSetsByHardwareConfig(int HardwareConfiguration, int ModelRevision);

        /// <summary>
        /// A single measurement set, by its set ID.
        /// </summary>
        IDataReader GetModelMeasurementSet(int SetID);

        /// <summary>
        /// The receiver of a hardware configuration, as an int ID.
        /// </summary>
        int GetReceiverByHardwareConfigID(int HardwareConfiguration);

        /// <summary>
        /// Returns the pre-amp gain factor for given engineering instrument ID
        /// </summary>
        /// <param name="engineeringInstrumentID">engineering instrument ID to retrieve the pre-amp gain for</param>
        /// <returns>the pre-amp gain in dB for given engineering instrument ID, null otherwise</returns>
        double? GetPreAmpGainByInstrumentID(int engineeringInstrumentID);

        /// <summary>
        /// Returns the decimation filter gain factor for given engineering instrument ID
        /// </summary>
        /// <param name="engineeringInstrumentID">engineering instrument ID to retrieve the decimation filter gain for</param>
        /// <returns>the decimation filter gain in dB for the given engineering instrument ID, null otherwise</returns>
        double? GetDecimationFilterGainByInstrumentID(int engineeringInstrumentID);

        /// <summary>
        /// Gets receiver associated with part packages provided
        /// </summary>
        /// <param name="PartPackages">part packages to provide to query</param>
        /// <returns>The receiver associated with the part packages</returns>
        int GetReceiverByPartPackages(int[] PartPackages);

        /// <summary>
        /// Returns a list of compatible filters that can be applied to the acoustic plumbing item
        /// </summary>
        /// <param name="AcousticPlumbingItemID">Filter ID</param>
        /// <returns>A list of compatible filter names and their ID</returns>
        IDataReader GetAcousticPlumbingItemFilterData(int AcousticPlumbingItemID);

        /// <summary>
        /// Gets the acoustic plumbing items which are available for the provided combination of engineering instrument and fw config string
        /// </summary>
        /// <param name="EngineeringInstrumentID"></param>
        /// <param name="fwconfigString">The fw config string.</param>
        /// <returns></returns>
        AcousticPlumbingItem[] GetAvailableAcousticPlumbingItems(int EngineeringInstrumentID, string fwconfigString);

        /// <summary>
        ///  Gets an acoustic plumbing item for the provided combination of acoustic plumbing item ID and fw config string
        /// </summary>
        /// <returns></returns>
        AcousticPlumbingItem GetAcousticPlumbingItem(int AcousticPlumbingItemID, string fwconfigString);

        /// <summary>
        /// Returns the list of a parameters that is required for RECD and SMT Adrs calculation
        /// </summary>
        /// <param name="AcousticPlumbingItemID">Filter ID</param>
        /// <returns>A list of Adrs parameters available to the acoustic filter,</returns>
        double[] GetAdrsParameters(int AcousticPlumbingItemID);
    }

}
