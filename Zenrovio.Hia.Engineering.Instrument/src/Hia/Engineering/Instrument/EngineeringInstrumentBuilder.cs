using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// This engineering instrument builder is used to construct engineering instruments.
    /// </summary>
    public class EngineeringInstrumentBuilder
    {
        /// <summary>
        /// Builds an engineering instrument from the given firmware data and engineering identity.
        /// </summary>
        /// <param name="firmwareData">Firmware description information</param>
        /// <param name="identity">Engineering instrument identity data</param>
        /// <param name="useFittingBreakingVersionToLoadFirmwareConfig">
        /// Not used.
        /// </param>
        /// <returns>
        /// Instance of an Engineering Instrument built according to the Engineering Instrument Identity
        /// </returns>
        public static EngineeringInstrument Construct(IFirmwareData firmwareData,
            IEngineeringIdentityMda identity,
            bool useFittingBreakingVersionToLoadFirmwareConfig = false)
        {

            //
            // if the instrument is manufacturable...
            //
            //
            IEngineeringInstrumentConfig iConfig = null;

            if (null == firmwareData)
                throw new ArgumentNullException("firmwareData", "IFirmwareData can't be null");
            if (null == identity)
                throw new ArgumentNullException("identity", "IEngineeringIdentityMda can't be null");
            if (firmwareData.FirmwareConfig == null)
                throw new EngineeringException("IFirmwareData must contain a FirmwareConfig");

            if (identity.IsMdaManufacturable == true)
            {
                iConfig = new EngineeringInstrumentConfigManufacturableAcousticModel();
                ((EngineeringInstrumentConfigManufacturableAcousticModel)iConfig).EngineeringInstrumentId = ((IManufacturableEngineeringIdentityMdaV1)identity).EngineeringInstrumentID;
                ((EngineeringInstrumentConfigManufacturableAcousticModel)iConfig).ShellCode = ((IManufacturableEngineeringIdentityMdaV1)identity).ShellCode;

                // A zero ID or zero shell code is rejected, because zero here means the identity
                // record never held a real value.
                if (((EngineeringInstrumentConfigManufacturableAcousticModel)iConfig).EngineeringInstrumentId == 0
                    || ((EngineeringInstrumentConfigManufacturableAcousticModel)iConfig).ShellCode == 0)
                {
                    throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "Invalid Engineering Instrument Config Data. EngineeringInstrumentID: '{0}' and ShellCode: '{1}'",
                        ((EngineeringInstrumentConfigManufacturableAcousticModel)iConfig).EngineeringInstrumentId,
                        ((EngineeringInstrumentConfigManufacturableAcousticModel)iConfig).ShellCode));
                }
            }
            // ... else the instrument is NOT manufacturable
            else
            {
                iConfig = new EngineeringInstrumentConfigAcousticModel();
                FirmwareConfig fwConfig = firmwareData.FirmwareConfig;
                ((EngineeringInstrumentConfigAcousticModel)iConfig).FirmwareConfig = fwConfig;
                ((EngineeringInstrumentConfigAcousticModel)iConfig).ModelRevisionId = ((INonManufacturableEngineeringIdentityMdaV1)identity).ModelRevision;
                ((EngineeringInstrumentConfigAcousticModel)iConfig).ShellCode = ((INonManufacturableEngineeringIdentityMdaV1)identity).ShellCode;

                // Only positive part package IDs are kept, so zero or negative slots are skipped
                // and the list may end up empty.
                if (((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId1 > 0)
                    (((EngineeringInstrumentConfigAcousticModel)iConfig).ModelPartPackageIds).Add(((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId1);
                if (((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId2 > 0)
                    (((EngineeringInstrumentConfigAcousticModel)iConfig).ModelPartPackageIds).Add(((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId2);
                if (((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId3 > 0)
                    (((EngineeringInstrumentConfigAcousticModel)iConfig).ModelPartPackageIds).Add(((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId3);
                if (((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId4 > 0)
                    (((EngineeringInstrumentConfigAcousticModel)iConfig).ModelPartPackageIds).Add(((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId4);
                if (((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId5 > 0)
                    (((EngineeringInstrumentConfigAcousticModel)iConfig).ModelPartPackageIds).Add(((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId5);

                // Negative firmware or platform fields and a zero shell code are rejected before
                // building. The message lists all five part package IDs, including skipped ones,
                // to help diagnosis.
                if (fwConfig.FirmwareID < 0
                    || fwConfig.FittingBreakingVersion < 0
                    || fwConfig.PlatformID < 0
                    || fwConfig.PlatformVersion < 0
                    || ((EngineeringInstrumentConfigAcousticModel)iConfig).ShellCode == 0
                    || ((EngineeringInstrumentConfigAcousticModel)iConfig).ModelRevisionId < 0)
                {
                    throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "Invalid Engineering Instrument Config Data. FirmwareID: '{0}' FirmwareRevision: '{1}' PlatformID: '{2}' PlatformRevision: '{3}' ModelRevision: '{4}' " +
                        "ShellCode: '{5}' PartPackage1: '{6}' PartPackage2: '{7}' PartPackage3: '{8}' PartPackage4: '{9}' PartPackage5: '{10}'",
                        fwConfig.FirmwareID,
                        fwConfig.FittingBreakingVersion,
                        fwConfig.PlatformID,
                        fwConfig.PlatformVersion,
                        ((EngineeringInstrumentConfigAcousticModel)iConfig).ModelRevisionId,
                        ((EngineeringInstrumentConfigAcousticModel)iConfig).ShellCode,
                        ((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId1, ((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId2, ((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId3, ((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId4, ((INonManufacturableEngineeringIdentityMdaV1)identity).ModelPartPackageId5));
                }
            }
            // The manufacturable branch never copies the firmware config onto the instrument
            // config; it reaches the instrument only through firmwareData.
            return DoConstruct(iConfig, firmwareData, identity);
        }

        /// <summary>
        /// Builds an engineering instrument from a given engineering instrument config (which is not manufacturable).
        /// </summary>
        /// <param name="instrumentConfig">An engineering instrument configuration (which is not manufacturable)- </param>
        /// <returns>A new engineering instrument</returns> 
        [Obsolete("Use Construct(ConsumerApplicationType,IEngineeringInstrumentConfig)")]
        public static EngineeringInstrument Construct(IEngineeringInstrumentConfig instrumentConfig)
        {   
            // This delegates with the Professional application type, so callers of this overload
            // cannot choose another type.
            return Construct(ConsumerApplicationType.Professional, instrumentConfig);
        }
        
        /// <summary>
        /// Builds an engineering instrument from a given engineering instrument config (which is not manufacturable).
        /// </summary>
        /// <param name="applicationType">
        /// Firmware application type</param>
        /// <param name="instrumentConfig">An engineering instrument configuration (which is not manufacturable)- </param>
        /// <param name="firmwareObjectToBuild">
        /// The type of object used to build and maintain engineering instrument
        /// </param>
        /// <param name="fittingBreakingVersionToUseForLoadingFirmwareConfig">
        /// If set (It is normaly set to -1 by default) and the config file is not available in the engineering instrument config then we would lookup the engineering device
        /// default config using the fitting breaking version specified
        /// </param>
        /// <returns>A new engineering instrument</returns> 
        public static EngineeringInstrument Construct(
            ConsumerApplicationType applicationType, 
            IEngineeringInstrumentConfig instrumentConfig, 
            FirmwareDefinitionType firmwareObjectToBuild = FirmwareDefinitionType.FirmwareDefinition,
            int fittingBreakingVersionToUseForLoadingFirmwareConfig = -1)
        {
            return Construct(applicationType, instrumentConfig, null, firmwareObjectToBuild, fittingBreakingVersionToUseForLoadingFirmwareConfig);
        }
        
        /// <summary>
        /// Builds an engineering instrument from a given engineering instrument config (which is not manufacturable).
        /// The firmware config is NonNull, it must match that specified in <c>engineeringInstrumentConfig.FirmwareConfig</c> or an exception will be thrown.
        /// </summary>
        /// <param name="applicationType">
        /// Firmware application type</param>
        /// <param name="instrumentConfig">An engineering instrument configuration (which is not manufacturable)- </param>
        /// <param name="firmwareConfigArg">
        /// The firmware config, if NonNull it must match that specified in <c>engineeringInstrumentConfig.FirmwareConfig</c> or an exception will be thrown.
        /// </param>
        /// <param name="firmwareObjectToBuild">
        /// The type of object used to build and maintain engineering instrument
        /// </param>
        /// <param name="fittingBreakingVersionToUseForLoadingFirmwareConfig">
        /// If set (It is normaly set to -1 by default) and the config file is not available in the engineering instrument config then we would lookup the engineering device
        /// default config using the fitting breaking version specified
        /// </param>
        /// <returns>A new engineering instrument</returns> 
        public static EngineeringInstrument Construct(
            ConsumerApplicationType applicationType, 
            IEngineeringInstrumentConfig instrumentConfig, 
            FirmwareConfig firmwareConfigArg,
            FirmwareDefinitionType firmwareObjectToBuild = FirmwareDefinitionType.FirmwareDefinition, 
            int fittingBreakingVersionToUseForLoadingFirmwareConfig = -1)
        {
            FirmwareConfig fwConfig = null;
            IFirmwareData fData = null;
            IEngineeringIdentityMda identity;
            
            //
            // Make sure fw config args match what is in the old-style instrument config
            //
            switch (instrumentConfig.Type)
            {
                case EngineeringInstrumentConfigType.ElectricalModel:
                    if (firmwareConfigArg != null)
                    {
                        EngineeringInstrumentConfigElectricalModel iConfig = (EngineeringInstrumentConfigElectricalModel)instrumentConfig;
                        // Only platform ID, platform version and firmware ID are compared. Other
                        // fields of the argument, such as fitting breaking version, may differ and
                        // still win.
                        if ((iConfig.FirmwareConfig.PlatformID != firmwareConfigArg.PlatformID) ||
                            (iConfig.FirmwareConfig.PlatformVersion != firmwareConfigArg.PlatformVersion) ||
                            (iConfig.FirmwareConfig.FirmwareID != firmwareConfigArg.FirmwareID))
                        {
                            throw new EngineeringException("Mismatch between IEngineeringInstrumentConfig and FirmwareConfig!");
                        }
                        fwConfig = firmwareConfigArg;
                    }
                    else
                    {
                        fwConfig = ((EngineeringInstrumentConfigElectricalModel)instrumentConfig).FirmwareConfig;
                    }
                    // Electrical and acoustic configs both get an empty non-manufacturable
                    // identity; no identity fields come from the config here.
                    identity = new NonManufacturableEngineeringIdentityMdaV1();
                    break;
                case EngineeringInstrumentConfigType.AcousticModel:
                    if (firmwareConfigArg != null)
                    {
                        var iConfig = (EngineeringInstrumentConfigAcousticModel)instrumentConfig;
                        if ((iConfig.FirmwareConfig.PlatformID != firmwareConfigArg.PlatformID) ||
                            (iConfig.FirmwareConfig.PlatformVersion != firmwareConfigArg.PlatformVersion) ||
                            (iConfig.FirmwareConfig.FirmwareID != firmwareConfigArg.FirmwareID))
                        {
                            throw new EngineeringException("Mismatch between IEngineeringInstrumentConfig and FirmwareConfig!");
                        }
                        fwConfig = firmwareConfigArg;
                    }
                    else
                    {
                        fwConfig = ((EngineeringInstrumentConfigAcousticModel)instrumentConfig).FirmwareConfig;
                    }
                    identity = new NonManufacturableEngineeringIdentityMdaV1();
                    break;
                case EngineeringInstrumentConfigType.ManufacturableAcousticModel:
                    EngineeringInstrumentConfigManufacturableAcousticModel iconfig =
                        (EngineeringInstrumentConfigManufacturableAcousticModel)instrumentConfig;

                    // From the config, get the identity
                    int fwID = -1;
                    int fwVer = -1;
                    int platformId = -1;
                    int platRev = -1;
                    int modelRevision = 0;
                    int hardwareConfigurationId = 0;

                    GetIdentityFieldsFromEngineeringInstrumentID(iconfig.EngineeringInstrumentId,
                        ref fwID,
                        ref fwVer,
                        ref platformId,
                        ref modelRevision,
                        ref hardwareConfigurationId);

                    // Use the identity to locate the correct platform revision
                    if (firmwareConfigArg == null)
                    {
                        // The platform revision comes from the firmware config file, not from the
                        // lookup by ID; a failed lookup leaves a negative value and causes the
                        // throw below.
                        platRev = GetPlatformRevisionFromConfigFile(fwID, fwVer, platformId);

                        if ((fwID < 0) || (platformId < 0) || (fwVer < 0) || (platRev < 0))
                        {
                            throw new EngineeringException("Failed to locate FirmwareConfig information from EngineeringInstrumentId");
                        }
                        fwConfig = new FirmwareConfig();
                        fwConfig.PlatformID = platformId;
                        fwConfig.PlatformVersion = platRev;
                        fwConfig.FirmwareID = fwID;
                        fwConfig.FirmwareDatabaseVersion = fwVer;

                        // Minus one means "not set", so the fitting breaking version is left for
                        // the firmware data builder to fill in.
                        if (fittingBreakingVersionToUseForLoadingFirmwareConfig != -1)
                        {
                            fwConfig.FittingBreakingVersion = fittingBreakingVersionToUseForLoadingFirmwareConfig;
                        }
                    }
                    else
                    {
                        // A round trip through serialization gives a separate copy, so clearing
                        // the database version below does not change the caller's object.
                        fwConfig = Zenrovio.Hia.Engineering.Firmware.FirmwareConfig.Deserialize(firmwareConfigArg.Serialize());

                        // Invalidate this setting until we have some good way to compare this to the database value.
                        // It always changes between different firmware versions, which would kick us back to the
                        // old instrument model and cause havoc...
                        fwConfig.FirmwareDatabaseVersion = -1;
                    }

                    // Find out which EngineeringIdentityMda version is appropriate and construct it
                    if (fwConfig.SupportsEngineeringIdentityV16())
                    {
                        identity = new EngineeringIdentityMdaV16();
                    }
                    else
                    {
                        identity = new ManufacturableEngineeringIdentityMdaV1();
                        ((ManufacturableEngineeringIdentityMdaV1)identity).ModelRevision = modelRevision;
                    }

                    ((ManufacturableEngineeringIdentityMdaV1)identity).HardwareConfiguration = hardwareConfigurationId;
                    ((ManufacturableEngineeringIdentityMdaV1)identity).EngineeringInstrumentID = iconfig.EngineeringInstrumentId;
                    ((ManufacturableEngineeringIdentityMdaV1)identity).ShellCode = iconfig.ShellCode;

                    break;
                default:
                    // Throwing here ensures fwConfig and identity are always assigned before use
                    // below.
                    throw new ArgumentException("Unknown instrumentConfig type.");
            }

            // The firmware data is built from fwConfig before the database and fitting versions
            // are known; when they came from a lookup, they are copied back afterwards.
            fData = FirmwareDataBuilder.CreateFirmwareData(applicationType, fwConfig, firmwareObjectToBuild);
            if (firmwareConfigArg == null)
            {
                // This writes into fwConfig, which for electrical and acoustic configs is the
                // config's own FirmwareConfig, so the caller's instrument config is updated too.
                fwConfig.FirmwareDatabaseVersion = fData.FirmwareConfig.FirmwareDatabaseVersion;
                fwConfig.FittingBreakingVersion = fData.FirmwareConfig.FittingBreakingVersion;
                fwConfig.FittingCompatibleVersion = fData.FirmwareConfig.FittingCompatibleVersion;
            }
            return DoConstruct(instrumentConfig, fData, identity);
        }

        /// <summary>
        /// Given engineering instrument identity fields, retrieve the platform revision from the configuration file
        /// </summary>
        /// <param name="FirmwareID"></param>
        /// <param name="FirmwareRevision"></param>
        /// <param name="PlatformID"></param>
        /// <returns></returns>
        public static int GetPlatformRevisionFromConfigFile(int FirmwareID, int FirmwareRevision, int PlatformID)
        {
            // The lookup is keyed by firmware ID, database version and platform ID; the selected
            // entry gives the platform version.
            var configLoader = new FirmwareConfigLoader();
            configLoader.Keys.Add("FirmwareId", FirmwareID.ToString(CultureInfo.InvariantCulture));
            configLoader.Keys.Add("FirmwareDatabaseVersion", FirmwareRevision.ToString(CultureInfo.InvariantCulture));
            configLoader.Keys.Add("PlatformId", PlatformID.ToString(CultureInfo.InvariantCulture));

            var entry = configLoader.SelectConfigEntry(false);
            return entry.PlatformVersion;
        }

        /// <summary>
        /// Builds and engineering instrument which was previously serialized into a string
        /// </summary>
        /// <param name="serializedInstrument">An instrument serialized into a string</param>
        /// <param name="firmwareObjectToBuild">
        /// The type of object used to build and maintain engineering instrument
        /// </param>
        /// <returns>An Engineering instrument built from the given serialized string</returns>
        public static EngineeringInstrument Construct(string serializedInstrument, FirmwareDefinitionType firmwareObjectToBuild = FirmwareDefinitionType.FirmwareDefinition)
        {
            var engInst = default(EngineeringInstrument);
            IEngineeringInstrumentConfig iConfig = null;

            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = false;
            // PreserveWhitespace is false, so whitespace-only text between elements is dropped
            // before InnerXml is read.
            document.LoadXml(serializedInstrument);

            XmlNode configNode = document.SelectSingleNode("EngineeringInstrument/Config");
            if (configNode != null)
            {
                // Only the Config element builds the instrument. If it is missing, engInst stays
                // null and an Identity or ParameterSettings element then throws a
                // NullReferenceException.
                iConfig = ConfigSerializer.Deserialize(configNode.InnerXml);
                engInst = Construct(ConsumerApplicationType.Professional, iConfig, firmwareObjectToBuild);
            }

            XmlNode identityNode = document.SelectSingleNode("EngineeringInstrument/Identity");
            // An empty Identity element is skipped, so the identity built from the config is kept.
            if ((identityNode != null) && (identityNode.InnerXml.Length > 0))
            {
                // The identity replaces the one set during construction, so the serialized
                // identity wins over the one derived from the config.
                XmlNodeReader nodeReader = new XmlNodeReader(identityNode.SelectSingleNode("EngineeringIdentityMDA"));
                var identity = EngineeringIdentityMdaBase.CreateFromXml(nodeReader);

                engInst.SetEngineeringInstrumentIdentity(identity);
            }

            XmlNode paramSettingsNode = document.SelectSingleNode("EngineeringInstrument/ParameterSettings");
            if (paramSettingsNode != null)
            {
                // Parameters are applied last, after the identity and features are in place.
                engInst.DeserializeParameters(paramSettingsNode.OuterXml, false, null);
            }
            return engInst;
        }

        /// <summary>
        /// Perform actions common to all construction
        /// </summary>
        /// <returns>The Engineering Instrument</returns>
        private static EngineeringInstrument CommonConstruct(IEngineeringInstrumentConfig instrumentConfig, IFirmwareData firmwareData)
        {
            EngineeringInstrument engInst = new EngineeringInstrument();
            // The config is set first because model creation and the feature setup below read it
            // through the instrument.
            engInst.EngineeringInstrumentConfig = instrumentConfig;

            try
            {
                var firmwareAttributes = FirmwareAttributesFactory.Create(firmwareData);

                // Send the firmware attributes to the engineering instrument
                engInst.SetFirmwareAttributes(firmwareAttributes);
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with its message prefixed, and the inner exception is
                // kept.
                throw new EngineeringException("Error when creating firmware attributes, engineering instrument, or setting firmware atttributes.\n\n" + ex.Message, ex);
            }

            // The memory count depends on all four firmware identity fields.
            IEngineeringBuilderData builderData = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");

            engInst.MaxNumberOfMemories = builderData.GetFirmwareMemoryCount(firmwareData.FirmwareConfig.FirmwareID, firmwareData.FirmwareConfig.FirmwareDatabaseVersion, firmwareData.FirmwareConfig.PlatformID, firmwareData.FirmwareConfig.PlatformVersion);

            // Create the Acoustic Model for the Engineering Instrument
            IModel acousticModel;
            IAcousticParameterTranslator acParamTranslator;

            try
            {
                // Create an acoustic model object
                ModelFactory.Create(instrumentConfig, firmwareData, engInst, out acousticModel, out acParamTranslator);
            }
            catch (UnableToFindInstrumentInProductCatalogException)
            {
                // Re-Throw, and prevent the further wrapping;
                // this is a data error and must stay identifiable as such.
                throw;
            }

            catch (Exception ex)
            {
                throw new EngineeringException("Error when creating the IModel in the EngineeringInstrumentBuilder.\n\n" + ex.Message, ex);
            }

            // The translator is set before the model, and both before the firmware definition;
            // later steps read engInst.Model.
            engInst.SetAcousticParameterTranslator(acParamTranslator);
            engInst.SetModel(acousticModel);

            // Set Up the Firmware Definition
            engInst.SetFirmwareDefinition(firmwareData);

            // For manufacturable configs the shell code is overwritten from the data store by ID,
            // which replaces the value checked in Construct.
            if (instrumentConfig.Type == EngineeringInstrumentConfigType.ManufacturableAcousticModel)
            {
                ((EngineeringInstrumentConfigManufacturableAcousticModel)instrumentConfig).ShellCode =
                    LookupShellCode(((EngineeringInstrumentConfigManufacturableAcousticModel)instrumentConfig).EngineeringInstrumentId);

                engInst.SetFeatures(GetFeatureList(((EngineeringInstrumentConfigManufacturableAcousticModel)instrumentConfig).EngineeringInstrumentId));
            }
            // ... else if the device is not manufacturable
            else
            {
                Dictionary<int, string> notManufacturableFeatures = new Dictionary<int, string>();
                // Pulse shell acoustic models get omni mic plus single-and-dual memory count;
                // every other non-manufacturable config gets omni mic plus single memory.
                if (engInst.EngineeringInstrumentConfig.Type == EngineeringInstrumentConfigType.AcousticModel &&
                    ((EngineeringInstrumentConfigAcousticModel)engInst.EngineeringInstrumentConfig).ShellCode == ShellCode.Pulse)
                {
                    notManufacturableFeatures.Add(Convert.ToInt32(EngineeringInstrumentFeature.OmniDirectionalMicrophone, CultureInfo.InvariantCulture), EngineeringInstrumentFeature.OmniDirectionalMicrophone.ToString());
                    notManufacturableFeatures.Add(Convert.ToInt32(EngineeringInstrumentFeature.MemoryCountSingleAndDual, CultureInfo.InvariantCulture), EngineeringInstrumentFeature.MemoryCountSingleAndDual.ToString());
                }
                else
                {
                    notManufacturableFeatures.Add(Convert.ToInt32(EngineeringInstrumentFeature.OmniDirectionalMicrophone, CultureInfo.InvariantCulture), EngineeringInstrumentFeature.OmniDirectionalMicrophone.ToString());
                    notManufacturableFeatures.Add(Convert.ToInt32(EngineeringInstrumentFeature.SingleMemory, CultureInfo.InvariantCulture), EngineeringInstrumentFeature.SingleMemory.ToString());
                }

                engInst.SetFeatures(notManufacturableFeatures);
            }

            // Within this branch PlatformID is 5 or 12, so the inner test for PlatformID 6 is
            // never true and the call below never runs.
            if (engInst.FirmwareData.FirmwareConfig.PlatformID == 5 || engInst.FirmwareData.FirmwareConfig.PlatformID == 12)
            {
                if (engInst.FirmwareData.FirmwareConfig.FirmwareID != 5 &&
                    engInst.FirmwareData.FirmwareConfig.PlatformID == 6 &&
                    engInst.FirmwareData.FirmwareConfig.FirmwareID != 31
                    )
                {
                    engInst.Model.ModelData.SetAcousticPlumbingItemToManufacturingDefaultIfEquipped(); 
                }
            }

            return engInst;
        }

        /// <summary>
        /// Perform common construction actions, where the EngineeringInstrument 
        /// is constructed with common data and structures,
        /// and then calls back to the caller to finish.
        /// </summary>
        /// <param name="iConfig">The config.</param>
        /// <param name="firmwareData">The firmware data buffer.</param>
        /// <param name="identity">The identity.</param>
        /// <returns>The Engineering Instrument</returns>
        private static EngineeringInstrument DoConstruct(IEngineeringInstrumentConfig iConfig,
            IFirmwareData firmwareData,
            IEngineeringIdentityMda identity)
        {
            EngineeringInstrument engInst = null;

            //
            // Suspend the memory block notification during construction
            //
            if (firmwareData is FirmwareDefinition)
            {
                ((FirmwareDefinition)firmwareData).SuspendMemoryBlockDataChangedEvent();
            }

            try
            {
                engInst = EngineeringInstrumentBuilder.CommonConstruct(iConfig, firmwareData);
                // The identity is set after CommonConstruct returns, so nothing during
                // construction sees it.
                engInst.SetEngineeringInstrumentIdentity(identity);
            }
            finally
            {
                // Resume runs in finally, so a failed build does not leave the firmware data with
                // events suspended.
                if (firmwareData is FirmwareDefinition)
                {
                    //
                    // Always resume for the construct case, where a stale EngInst is not available.
                    //
                    ((FirmwareDefinition)firmwareData).ResumeMemoryBlockDataChangedEvent();
                }
            }
            return engInst;
        }

        /// <summary>
        /// Allows the model data to be altered while still maintaining a valid model.
        /// This feature is not supported for Manufacturable Models
        /// </summary>
        /// <param name="engineeringInstrument">The engineering instrument to alter.</param>
        /// <param name="modelDataComponent">Model Data Component which is being altered.</param>
        /// <param name="modelDataSet">ModelDataSet containing the new ModelData. Only ModelData which is of the
        /// type matching ModelDataComponent is used in this operation.</param>
        public static void AlterModelData(EngineeringInstrument engineeringInstrument, ModelDataComponent modelDataComponent, SortedList<int, Double> modelDataSet)
        {
            // Model data can only be changed on non-manufacturable instruments; manufacturable
            // ones throw.
            if (engineeringInstrument.EngineeringInstrumentConfig.Type != EngineeringInstrumentConfigType.ManufacturableAcousticModel)
            {
                IModel model = engineeringInstrument.Model;
                ModelFactory.AlterModelData(model, modelDataComponent, modelDataSet);
            }
            else
            {
                throw new EngineeringException("AlterModelData is not valid for a Manufacturable Instrument");
            }
        }

        /// <summary>
        /// Allows the value of a single model data to be altered while maintaining a valid model
        /// This feature is not supported for Manufacturable Models
        /// </summary>
        /// <param name="engineeringInstrument">The engineering instrument whose model data is to be altered.</param>
        /// <param name="modelDataComponent">Model component which is to be altered.</param>
        /// <param name="modelScalarValue">New value of the esimate</param>
        public static void AlterModelData(EngineeringInstrument engineeringInstrument, ModelDataComponent modelDataComponent, double modelScalarValue)
        {
            //
            // Only alter the model for non-manufacturable models.
            //
            if (engineeringInstrument.EngineeringInstrumentConfig.Type != EngineeringInstrumentConfigType.ManufacturableAcousticModel)
            {
                IModel model = engineeringInstrument.Model;
                ModelFactory.AlterModelData(model, modelDataComponent, modelScalarValue);
            }
            else
            {
                throw new EngineeringException("Alter is not valid for a Manufacturable Instrument");
            }
        }

        /// <summary>
        /// Enable private parameters for firmware as they are disabled by default.
        /// </summary>
        /// <param name="engineeringInstrument">The engineering instrument whose private parameters are to be enabled</param>
        public static void EnablePrivateParameters(EngineeringInstrument engineeringInstrument)
        {
            // A null instrument is ignored. Failures are swallowed, so callers cannot tell whether
            // enabling worked.
            if (engineeringInstrument == null) return;
            try
            {
                FirmwareDataBuilder.EnablePrivateParameters(engineeringInstrument.FirmwareData);
            }
            catch (Exception)
            {
                // Failures are ignored
            }
        }

        /// <summary>
        /// Enable monitor parameters for firmware as they are disabled by default.
        /// </summary>
        /// <param name="engineeringInstrument">Engineering instrument object.</param>
        public static void EnableMonitorParameters(EngineeringInstrument engineeringInstrument)
        {
            if (engineeringInstrument == null) return;
            try
            {
                FirmwareDataBuilder.EnableMonitorParameters(engineeringInstrument.FirmwareData);
            }
            catch (Exception)
            {
                // Failures are ignored
            }

        }

        #region Helper Methods
        /// <summary>
        /// The shell code is read from the data store by engineering instrument ID.
        /// </summary>
        private static ShellCode LookupShellCode(int EngineeringInstrumentID)
        {
            IEngineeringBuilderData temp = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            ShellCode tempCode = temp.LocateShellCode(EngineeringInstrumentID);
            temp = null;
            return tempCode;
        }

        /// <summary>
        /// Wrapper to call the stored procedure
        /// </summary>
        /// <param name="FirmwareID"></param>
        /// <param name="FirmwareRevision"></param>
        /// <param name="PlatformID"></param>
        /// <param name="PlatformRevision"></param>
        /// <returns></returns>
        private static int GetPlatformFirmwareRevisionIDFromIdentity(int FirmwareID, int FirmwareRevision, int PlatformID, int PlatformRevision)
        {
            IEngineeringBuilderData temp;
            Object tempObj;
            // Minus one is returned when the data store gives null.
            int tempInt = -1;

            temp = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            tempObj = temp.IdentityFieldsToPlatformFirmwareRevisionID(FirmwareID, FirmwareRevision, PlatformID, PlatformRevision);

            if (tempObj != null)
            {
                tempInt = Convert.ToInt32(tempObj, CultureInfo.InvariantCulture);
            }
            temp = null;


            return tempInt;
        }

        /// <summary>
        /// The ref arguments are filled by the data layer; the values passed in stay if it sets
        /// nothing.
        /// </summary>
        private static void GetIdentityFieldsFromEngineeringInstrumentID(int EngineeringInstrumentID,
            ref int FirmwareID, ref int FirmwareRevision, ref int PlatformID, ref int modelRevision, ref int hardwareConfigurationID)
        {
            IEngineeringBuilderData temp = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            temp.EngineeringIDToIdentityFields(EngineeringInstrumentID, ref FirmwareID, ref FirmwareRevision, ref PlatformID, ref modelRevision, ref hardwareConfigurationID);
        }

        /// <summary>
        /// Loads the parameters.
        /// </summary>
        private static IEngineeringParameters LoadParameterFactory()
        {
            IEngineeringParameters op = (IEngineeringParameters)new EngineeringDataFactory().Create("IEngineeringParameters");
            return op;
        }

        /// <summary>
        /// Gets the basic parameter sets.
        /// </summary>
        /// <param name="oParms">The interface pointer.</param>
        private static string GetBasicParameterSets(IEngineeringParameters oParms, FirmwareConfig fw)
        {
            string xmlResult = oParms.GetBasicParameterSet(fw.FirmwareID, fw.FirmwareDatabaseVersion.ToString(CultureInfo.InvariantCulture),
                fw.PlatformID, fw.PlatformVersion.ToString(CultureInfo.InvariantCulture));
            return xmlResult;
        }

        /// <summary>
        /// Gets the basic parameter sets.
        /// </summary>
        /// <param name="oParms">The interface pointer.</param>
        /// <param name="EngineeringInstrumentID">The engineering instrument ID.</param>
        private static string GetBasicParameterSets(IEngineeringParameters oParms, int EngineeringInstrumentID)
        {
            return oParms.GetBasicParameterSet(EngineeringInstrumentID);
        }
        private static string GetFeatureParameterSets(IEngineeringParameters oParms, int EngineeringInstrumentID)
        {
            string xmlResult = oParms.GetFeatureParameterSet(EngineeringInstrumentID);
            return xmlResult;
        }
        private static string GetFeatureParameterSets(IEngineeringParameters oParms,
            FirmwareConfig fw,
            int FirmwareFeaturePackage)
        {

            string xmlResult = oParms.GetFeatureParameterSet(fw.FirmwareID, fw.FirmwareDatabaseVersion.ToString(CultureInfo.InvariantCulture),
                fw.PlatformID, fw.PlatformVersion.ToString(CultureInfo.InvariantCulture),
                FirmwareFeaturePackage);

            return xmlResult;
        }

        /// <summary>
        /// Returns the possible features that are not current. The array size assumes every current
        /// feature is in the list and the list has no duplicates; 41 appears twice.
        /// </summary>
        private static int[] GetExcludedFeaturesList(int[] CurrentFeatures)
        {
            int i;
            int[] Excluded = null;
            int[] PossibleFeatures = new int[]
                {
                6,
                5,      // Programmable Telecoil
                23,     // Directional Single Microphone
                22,     // Multi-Memory
                2,      // Omni-Directional Microphone
                4,      // Automatic Telecoil
                41,     // Single Memory
                1,      // Directional Dual Microphone
                48,     // AutoSwitch
                47,     // Telecoil
                41,     // One Memory
                45,     // Two Memory
                49,     // Multi-Memory and Dual Memory
                46      // Single & Dual Memory
                };


            // Example: 14 possible and 2 current features give 12 slots. Duplicates or unlisted
            // features make the count wrong, so the array may be too short, which throws, or too
            // long, which leaves trailing zeros.
            Excluded = new int[PossibleFeatures.Length - CurrentFeatures.Length];

            i = 0;
            // Cycle through the possible features
            foreach (int f in PossibleFeatures)
            {
                if (intArrayIndexOf(CurrentFeatures, f) < 0)
                {
                    Excluded[i] = f;
                    i++;
                }
            }
            return Excluded;
        }
        private static int GetMatchingFeaturePackageID(FirmwareConfig fw, int[] CurrentFeatures, int[] ExcludedFeatures)
        {
            IEngineeringBuilderData temp = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            int answer = temp.GetNewFirmwareFeaturePackageID(fw.FirmwareID, fw.FirmwareDatabaseVersion, fw.PlatformID, fw.PlatformVersion,
                CurrentFeatures, ExcludedFeatures);

            temp = null;

            return answer;
        }
        /// <summary>
        /// Linear search; returns the first matching index or minus one.
        /// </summary>
        private static int intArrayIndexOf(int[] Values, int Value)
        {
            int i = -1;
            int ans = -1;

            for (i = 0; i < Values.Length; i++)
            {
                if (Values[i] == Value)
                {
                    ans = i;
                    break;
                }
            }

            return ans;
        }

        /// <summary>
        /// Each row adds ID mapped to Name. A duplicate ID throws, since Dictionary.Add rejects
        /// repeated keys.
        /// </summary>
        private static Dictionary<int, string> GetFeatureList(int EngineeringInstrumentID)
        {
            IEngineeringBuilderData temp = default(IEngineeringBuilderData);
            System.Data.IDataReader oData = null;

            try
            {
                temp = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
                oData = temp.GetFirmwareFeatures(EngineeringInstrumentID);

                Dictionary<int, string> featuresList = new Dictionary<int, string>();

                while (oData.Read() == true)
                {
                    featuresList.Add(Convert.ToInt32(oData["ID"], CultureInfo.InvariantCulture), oData["Name"].ToString());
                }
                temp = null;

                return featuresList;
            }
            finally
            {
                // The reader is closed even when reading or Add throws.
                if (oData != null && !oData.IsClosed)
                {
                    oData.Close();
                }
            }
        }

        /// <summary>
        /// Resets the instrument config with a new set of features.
        /// </summary>
        /// <param name="featuresList">A list of features to apply.</param>
        /// <param name="engineeringInstrument">An engineering instrument.</param>
        public static void SetFeatures(EngineeringInstrument engineeringInstrument, Dictionary<int, string> featuresList)
        {
            // Only non-manufacturable instruments accept a new feature set; an empty set is
            // rejected.
            if (engineeringInstrument.EngineeringInstrumentConfig.Type != EngineeringInstrumentConfigType.ManufacturableAcousticModel)
            {
                if (featuresList.Count == 0)
                {
                    throw new EngineeringException("Can't use an empty feature list");
                }
                // Validate the feature list (handle feature compatibilities)
                if (featuresList.ContainsKey((int)EngineeringInstrumentFeature.ProgrammableTelecoil)
                    && featuresList.ContainsKey((int)EngineeringInstrumentFeature.AutomaticTelecoil))
                {
                    throw new EngineeringException("Automatic Telecoil and Programmable Telecoil can't be together");
                }

                if (featuresList.ContainsKey((int)EngineeringInstrumentFeature.Telecoil))
                {
                    if ((featuresList.ContainsKey((int)EngineeringInstrumentFeature.ProgrammableTelecoil))
                        || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.AutomaticTelecoil)))
                    {
                        throw new EngineeringException("Telecoil can't be coupled with Automatic Telecoil or Programmable Telecoil");
                    }
                }

                if (featuresList.ContainsKey((int)EngineeringInstrumentFeature.AutoSwitch))
                {
                    if ((featuresList.ContainsKey((int)EngineeringInstrumentFeature.ProgrammableTelecoil))
                        || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.AutomaticTelecoil)))
                    {
                        throw new EngineeringException("AutoSwitch can't be coupled with Automatic Telecoil or Programmable Telecoil");
                    }
                }

                if (featuresList.ContainsKey((int)EngineeringInstrumentFeature.OmniDirectionalMicrophone))
                {
                    if ((featuresList.ContainsKey((int)EngineeringInstrumentFeature.DirectionalSingleMicrophone))
                        || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.DirectionalDualMicrophone)))
                    {
                        throw new EngineeringException("Omni Directional and Directional can't be together");
                    }
                }

                if (featuresList.ContainsKey((int)EngineeringInstrumentFeature.DirectionalSingleMicrophone)
                    && featuresList.ContainsKey((int)EngineeringInstrumentFeature.DirectionalDualMicrophone))
                {
                    throw new EngineeringException("Single Microphone and Dual Microphone can't be together");
                }

                if ((featuresList.ContainsKey((int)EngineeringInstrumentFeature.SingleMemory)
                    || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.OneMemory))))
                {
                    if ((featuresList.ContainsKey((int)EngineeringInstrumentFeature.MultiMemory))
                        || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.TwoMemory))
                        || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.MultiplememoryAndDual))
                        || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.MemoryCountSingleAndDual)))
                    {
                        throw new EngineeringException("Single Memory and Multimemory can't be together");
                    }
                }

                if ((featuresList.ContainsKey((int)EngineeringInstrumentFeature.MultiMemory))
                    && ((featuresList.ContainsKey((int)EngineeringInstrumentFeature.TwoMemory))
                    || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.MultiplememoryAndDual)) || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.MemoryCountSingleAndDual)))
                    )
                {
                    throw new EngineeringException("MultipleMemories can't be combined with the more specific memory count enums");
                }

                // && binds tighter than ||, so this throws when any two of the three specific
                // memory count features are present together.
                if (featuresList.ContainsKey((int)EngineeringInstrumentFeature.TwoMemory)
                    && featuresList.ContainsKey((int)EngineeringInstrumentFeature.MultiplememoryAndDual)
                    || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.TwoMemory)
                        && featuresList.ContainsKey((int)EngineeringInstrumentFeature.MemoryCountSingleAndDual))
                    || (featuresList.ContainsKey((int)EngineeringInstrumentFeature.MultiplememoryAndDual)
                        && featuresList.ContainsKey((int)EngineeringInstrumentFeature.MemoryCountSingleAndDual)))
                {
                    throw new EngineeringException("Only one memory count enum is allowed");
                }

                // Set the engineering instrument's list of features.
                engineeringInstrument.SetFeatures(featuresList);

                int[] FeaturesArray;
                int i;
                FirmwareConfig fw = default(FirmwareConfig);
                int[] ExcludedFeatures;

                FeaturesArray = new int[featuresList.Count];
                i = 0;
                foreach (int f in featuresList.Keys)
                {
                    FeaturesArray[i] = f;
                    i++;
                }

                engineeringInstrument.SetFeatures(featuresList);

                // Get the features which are not supported with these features
                ExcludedFeatures = GetExcludedFeaturesList(FeaturesArray);


                // For manufacturable configs fw stays null, but that branch throws earlier, so fw
                // is always assigned from the config here.
                if (engineeringInstrument.EngineeringInstrumentConfig.Type == EngineeringInstrumentConfigType.ElectricalModel)
                {
                    fw = ((EngineeringInstrumentConfigElectricalModel)engineeringInstrument.EngineeringInstrumentConfig).FirmwareConfig;
                }
                else if (engineeringInstrument.EngineeringInstrumentConfig.Type == EngineeringInstrumentConfigType.AcousticModel)
                {
                    fw = ((EngineeringInstrumentConfigAcousticModel)engineeringInstrument.EngineeringInstrumentConfig).FirmwareConfig;
                }

                // The package ID result is not stored or returned; only the data lookup runs.
                int FeatureID = GetMatchingFeaturePackageID(fw, FeaturesArray, ExcludedFeatures);
            }
            else
            {
                throw new EngineeringException("SetFeatures is not valid for a Manufacturable Instrument");
            }
        }
        #endregion
    }
}
