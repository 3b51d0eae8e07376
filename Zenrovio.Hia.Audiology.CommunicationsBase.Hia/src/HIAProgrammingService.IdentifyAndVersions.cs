using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using log4net;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Service used to program Hearing Aids from the Audiology Layer.
    /// </summary>
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        #region IProgrammingService Implementation

        /// <summary>
        ///     Identifies the specified <paramref name="audiologyHandle" />.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <param name="fittingMda"> </param>
        /// <param name="firmwareDefinitionType"></param>
        /// <returns> An Audiology Instrument Identity Definition. </returns>
        public IAudiologyIdentityMda Identify(IAudiologyInstrumentHandle audiologyHandle, out IFittingMda fittingMda, out Version versionInfo, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // IdentifyEngineering takes the handle by ref and may replace it, so the cast to
            // HiaAudiologyInstrumentHandle must come after this call and not before.
            versionInfo = IdentifyEngineering(ref audiologyHandle, firmwareDefinitionType);
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

            // first try to find the fitting mda in the SDRAM.
            IMemoryBlockData fittingData = hiaAudiologyInstrumentHandle.FirmwareData.MemoryBlockCollection.CreateOrFind(
                hiaAudiologyInstrumentHandle.HIAFirmwareDefinitionSupport.GetInstrumentsSingleMemoryTypeID(InstrumentContentIdentifiers.FittingMda))
                ?? hiaAudiologyInstrumentHandle.FirmwareData.MemoryBlockCollection.CreateOrFind(
                hiaAudiologyInstrumentHandle.HIAFirmwareDefinitionSupport.GetInstrumentsSingleMemoryTypeID(InstrumentContentIdentifiers.FittingMda_EEPROM));

            // If both lookups returned null, CreateFromBuffer throws ArgumentNullException here,
            // so the cast to IFittingMdaV1 in the log call below always has a fitting MDA.
            fittingMda = FittingMdaBase.CreateFromBuffer(fittingData);

            // first try to find the audiology identity mda in the SDRAM.
            IMemoryBlockData audiologyIdentityData = hiaAudiologyInstrumentHandle.FirmwareData.MemoryBlockCollection.CreateOrFind(
                hiaAudiologyInstrumentHandle.HIAFirmwareDefinitionSupport.GetInstrumentsSingleMemoryTypeID(InstrumentContentIdentifiers.AudiologyIdentityMda))
                ?? hiaAudiologyInstrumentHandle.FirmwareData.MemoryBlockCollection.CreateOrFind(
                hiaAudiologyInstrumentHandle.HIAFirmwareDefinitionSupport.GetInstrumentsSingleMemoryTypeID(InstrumentContentIdentifiers.AudiologyIdentityMda_EEPROM));

            IAudiologyIdentityMda audiologyIdentityMda = AudiologyIdentityMdaBase.CreateFromBuffer(audiologyIdentityData);

            // These casts assume the identity MDA is at least V1. Any other concrete type throws
            // InvalidCastException here, before any feature definition is appended.
            m_log.Info("Aid Serial Number -> " + ((IAudiologyIdentityMdaV1)audiologyIdentityMda).SerialNumber);
            m_log.Info(string.Format(
                CultureInfo.InvariantCulture,
                "AudiologyConfig: ProductLineID={0}, PF={1}, Style={2}, Matrix={3}/{4}, CircuitFeaturePackageID={5}, DesignGroupID={6}",
                ((IAudiologyIdentityMdaV1)audiologyIdentityMda).ProductLineId.ToString(CultureInfo.InvariantCulture),
                ((IAudiologyIdentityMdaV1)audiologyIdentityMda).ProductFamilyId.ToString(CultureInfo.InvariantCulture),
                ((IAudiologyIdentityMdaV1)audiologyIdentityMda).StyleId.ToString(CultureInfo.InvariantCulture),
                ((IAudiologyIdentityMdaV1)audiologyIdentityMda).MatrixPeakOutput.ToString(CultureInfo.InvariantCulture),
                ((IAudiologyIdentityMdaV1)audiologyIdentityMda).MatrixGain.ToString(CultureInfo.InvariantCulture),
                ((IAudiologyIdentityMdaV1)audiologyIdentityMda).CircuitFeaturePackageId.ToString(CultureInfo.InvariantCulture),
                ((IAudiologyIdentityMdaV1)audiologyIdentityMda).DesignGroupId.ToString(CultureInfo.InvariantCulture)));
            m_log.Info(string.Format(
                CultureInfo.InvariantCulture,
                "Side={0}, FirmwareVersion={1}",
                ((IFittingMdaV1)fittingMda).Side,
                versionInfo.ToString()));

            // Only V6 and later fitting MDAs carry the CROS/BiCROS device type, so older layouts
            // skip this log line.
            if (fittingMda != null && fittingMda is IFittingMdaV6)
            {
                IFittingMdaV6 fittingMdaV6 = (IFittingMdaV6)fittingMda;
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "CrosBiCrosDeviceType={0}", fittingMdaV6.CrosBiCrosDeviceType));
            }

            // Append SS
            const string ssFwdef = "Tatra1_Etna1_0_0_SubjectiveSpace.fwdef";
            // The definition may ship either as the plain file or as its ".enc" form. Either one
            // counts as present.
            string ssFwdefPath = Path.Combine(SDKAppSettings.ConfigPath, ssFwdef);
            string ssFwdefEncPath = Path.Combine(SDKAppSettings.ConfigPath, ssFwdef + ".enc");
            InstrumentHandle engineeringHandle = hiaAudiologyInstrumentHandle.EngineeringHandle;
            // The indexer is keyed by the engineering handle, so the handle must already be
            // registered with the programmer.
            IFirmwareProtocol firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[engineeringHandle];
            // Protocols that implement IFirmwareDefinitionAppender append with their own
            // handle-aware logic. All others fall back to the generic FirmwareDataBuilder.
            IFirmwareDefinitionAppender firmwareDefinitionAppender = firmwareProtocol as IFirmwareDefinitionAppender;

            AudiologyInstrumentConfig audiologyInstrumentConfig = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(
                audiologyIdentityMda,
                fittingMda);

            // Both the feature and its firmware-definition feature must be supported. Supporting
            // only one of them appends nothing.
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(audiologyInstrumentConfig, fittingMda, AudiologyFeature.SubjectiveSpace)
                && AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(
                    audiologyInstrumentConfig,
                    fittingMda,
                    AudiologyFeature.SubjectiveSpaceFirmwareDefinition))
            {
                // When the firmware specification names no Subjective Space definition, the fixed
                // file name is used. It is used only if that file, or its .enc form, exists in the
                // config path. If neither exists, the step is silently skipped.
                if (hiaAudiologyInstrumentHandle.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.SubjectiveSpaceFirmwareDefinition == null)
                {
                    if (File.Exists(ssFwdefPath) || File.Exists(ssFwdefEncPath))
                    {
                        if (firmwareDefinitionAppender != null)
                        {
                            firmwareDefinitionAppender.AppendToFirmwareDefinition(
                                engineeringHandle,
                                hiaAudiologyInstrumentHandle.FirmwareData,
                                ssFwdef,
                                SDKAppSettings.ConfigPath);
                        }
                        else
                        {
                            FirmwareDataBuilder.AppendToFirmwareDefinition(
                                hiaAudiologyInstrumentHandle.FirmwareData,
                                ssFwdef,
                                SDKAppSettings.ConfigPath);
                        }
                    }
                }
                else
                {
                    // Here the specification names the definition, so that name is appended
                    // without checking the file exists on disk.
                    if (firmwareDefinitionAppender != null)
                    {
                        firmwareDefinitionAppender.AppendToFirmwareDefinition(
                            engineeringHandle,
                            hiaAudiologyInstrumentHandle.FirmwareData,
                            hiaAudiologyInstrumentHandle.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.SubjectiveSpaceFirmwareDefinition,
                            SDKAppSettings.ConfigPath);
                    }
                    else
                    {
                        // Unlike the other builder calls, this passes null for the path, so the
                        // named definition is resolved without SDKAppSettings.ConfigPath.
                        FirmwareDataBuilder.AppendToFirmwareDefinition(
                            hiaAudiologyInstrumentHandle.FirmwareData,
                            hiaAudiologyInstrumentHandle.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.SubjectiveSpaceFirmwareDefinition,
                            null);
                    }
                }
            }

            // Append Staccato TTSV2 Definition.
            const string sptFwdef = "Tatra1_Etna11_0_0_SPTT.fwdef";
            string sptFwdefPath = Path.Combine(SDKAppSettings.ConfigPath, sptFwdef);
            string sptFwdefEncPath = Path.Combine(SDKAppSettings.ConfigPath, sptFwdef + ".enc");

            // SPTT is appended in addition to the base definition already in the firmware data,
            // and only when both feature checks pass and the file is present.
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(audiologyInstrumentConfig, fittingMda, AudiologyFeature.StaccatoSpTt)
                && AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(
                    audiologyInstrumentConfig,
                    fittingMda,
                    AudiologyFeature.StaccatoSpTtfirmwareDefinition))
            {
                // The firmware data will already contain the base (non SPTT) definition, so if the SPTT file exist
                // just append it.
                if (File.Exists(sptFwdefPath) || File.Exists(sptFwdefEncPath))
                {
                    if (firmwareDefinitionAppender != null)
                    {
                        firmwareDefinitionAppender.AppendToFirmwareDefinition(
                            engineeringHandle,
                            hiaAudiologyInstrumentHandle.FirmwareData,
                            sptFwdef,
                            SDKAppSettings.ConfigPath);
                    }
                    else
                    {
                        FirmwareDataBuilder.AppendToFirmwareDefinition(
                            hiaAudiologyInstrumentHandle.FirmwareData,
                            sptFwdef,
                            SDKAppSettings.ConfigPath);
                    }
                }
            }

            return audiologyIdentityMda;
        }

        /// <summary>
        ///     Gets the firmware configuration.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <returns> </returns>
        public IFirmwareConfiguration GetFirmwareConfiguration(IAudiologyInstrumentHandle audiologyHandle)
        {
            var hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            // An explicit cast of null yields null, so this check catches only a null handle. A
            // handle of any other type throws InvalidCastException on the line above.
            if (hiaAudiologyInstrumentHandle == null)
            {
                throw new InvalidOperationException("invalid Audiology handle for HIAProgrammingService.GetFirmwareConfiguration");
            }

            InstrumentHandle engineeringHandle = hiaAudiologyInstrumentHandle.EngineeringHandle;

            if (engineeringHandle == null)
            {
                throw new InvalidOperationException("invalid instrument handle for HIAProgrammingService.GetFirmwareConfiguration");
            }

            // The configuration wraps the engineering handle's FirmwareConfig, which
            // GetInstrumentHybrid and the version readers unwrap again by casting to
            // HiaFirmwareConfiguration.
            IFirmwareConfiguration firmwareConfiguration = new HiaFirmwareConfiguration(engineeringHandle.FirmwareConfig);
            return firmwareConfiguration;
        }

        /// <summary>
        ///     Gets the instrument firmware version.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <returns> </returns>
        public Version GetInstrumentFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle)
        {
            Version versionInfo = new Version();

            try
            {
                // Passing null makes the internal overload build a Recovery definition and a
                // copied handle of its own.
                versionInfo = this.GetInstrumentFirmwareVersion(audiologyHandle, null);
            }
            catch (EngineeringException engueringEx)
            {
                // The mapper throws, so an EngineeringException never reaches the return with the
                // default Version.
                ExceptionMapper.MapAndThrowEngineeringException(engueringEx);
            }

            return versionInfo;
        }

        /// <summary>
        ///     Gets the instrument firmware development version.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <returns> </returns>
        public Version GetInstrumentFirmwareDevelopmentVersion(IAudiologyInstrumentHandle audiologyHandle)
        {
            Version versionInfo = new Version();

            try
            {
                versionInfo = this.GetInstrumentFirmwareDevelopmentVersion(audiologyHandle, null);
            }
            catch (EngineeringException engueringEx)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engueringEx);
            }

            return versionInfo;
        }

        /// <summary>
        ///     Gets the instrument hybrid.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <returns> </returns>
        public string GetInstrumentHybrid(IAudiologyInstrumentHandle audiologyHandle)
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            IFirmwareConfiguration fwConfig = this.GetFirmwareConfiguration(audiologyHandle);
            FirmwareConfig firmwareConfig = ((HiaFirmwareConfiguration)fwConfig).FirmwareConfig;

            const ConsumerApplicationType consumerApplicationType = ConsumerApplicationType.CustomerCare;
            // A fresh CustomerCare definition is built per call, so reading it does not disturb
            // the firmware data held on the handle.
            IFirmwareData customerCareData = FirmwareDataBuilder.CreateFirmwareData(consumerApplicationType, firmwareConfig);
            // The hybrid circuit parameter is private, so private parameters must be enabled
            // before the read or the lookup would not find it.
            FirmwareDataBuilder.EnablePrivateParameters(customerCareData);

            // Prefer SDRAM >> Etna2/Etna2.5 >>
            if (!customerCareData.MemoryBlockExists(MemoryTypeID.Sdram))
            {
                // EEPROM is optional.
                _instrumentProgrammer.Read(hiaHandle.EngineeringHandle, customerCareData, MemoryTypeID.Paramdb, this.ChecksumOnRead);
                double hyb1 = customerCareData.ParameterValues.GetParamValue(MemoryTypeID.Paramdb, ParamIdentifier.PdbHybridCircuit, 0);
                double hyb2 = customerCareData.ParameterValues.GetParamValue(MemoryTypeID.Paramdb, ParamIdentifier.PdbHybridCircuit, 1);

                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}{1}",
                    HIAInstrument.TranslateHybridCircuitCode(hyb1),
                    HIAInstrument.TranslateHybridCircuitCode(hyb2)).Trim();
            }

            // With SDRAM only entry 0 is read and translated.
            _instrumentProgrammer.Read(hiaHandle.EngineeringHandle, customerCareData, MemoryTypeID.Sdram, this.ChecksumOnRead);
            double hyb = customerCareData.ParameterValues.GetParamValue(MemoryTypeID.Sdram, ParamIdentifier.PdbHybridCircuit, 0);

            return string.Format(CultureInfo.InvariantCulture, "{0}", HIAInstrument.TranslateHybridCircuitCode(hyb)).Trim();
        }

        /// <summary>
        ///     Gets the instrument firmware version.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <param name="firmwareDefinition"> </param>
        /// <returns> </returns>
        internal Version GetInstrumentFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle, IFirmwareData firmwareDefinition)
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            IFirmwareData customerCareFirmwareData = firmwareDefinition;
            InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;

            // The firmware version is located in Prom Memory, which isn't where the CustomerCare firmware dictates, however
            // the Engineering Stack gives us the ability to work around this by sending an Instrument Handle for the Recover
            // Firmware DA definition in place of the CustomerCare (Fitting) firmware Handle.
            if (firmwareDefinition == null)
            {
                IFirmwareConfiguration firmwareConfiguration = this.GetFirmwareConfiguration(audiologyHandle);
                FirmwareConfig firmwareConfig = ((HiaFirmwareConfiguration)firmwareConfiguration).FirmwareConfig;

                const ConsumerApplicationType consumerApplicationType = ConsumerApplicationType.Recovery;
                customerCareFirmwareData = FirmwareDataBuilder.CreateFirmwareData(consumerApplicationType, firmwareConfig);

                // We need to copy the Handle since the correct Programmer Channel/Config combo
                // was not passed in via the Faraday1 convenience getter.
                instrumentHandle = this.InstrumentHandleCopy(hiaHandle.EngineeringHandle);
            }

            const MemoryTypeID reloMdaMemoryType = MemoryTypeID.RelocatableMda;
            // Only the relocatable MDA region is read. The version parameter is parsed from it
            // using the firmware-specific service.
            _instrumentProgrammer.Read(instrumentHandle, customerCareFirmwareData, reloMdaMemoryType, ChecksumOnRead);

            Version version = this.ParseVersionInfoParameter(audiologyHandle, customerCareFirmwareData);
            return version;
        }

        /// <summary>
        ///     Gets the instrument firmware development version.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <param name="firmwareDefinition"> </param>
        /// <returns> </returns>
        internal Version GetInstrumentFirmwareDevelopmentVersion(IAudiologyInstrumentHandle audiologyHandle, IFirmwareData firmwareDefinition)
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            IFirmwareData customerCareFirmwareData = firmwareDefinition;
            InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;

            // The firmware version is located in Prom Memory, which isn't where the CustomerCare firmware dictates, however
            // the Engineering Stack gives us the ability to work around this by sending an Instrument Handle for the Recover
            // Firmware DA definition in place of the CustomerCare (Fitting) firmware Handle.
            if (firmwareDefinition == null)
            {
                IFirmwareConfiguration firmwareConfiguration = this.GetFirmwareConfiguration(audiologyHandle);
                FirmwareConfig firmwareConfig = ((HiaFirmwareConfiguration)firmwareConfiguration).FirmwareConfig;

                const ConsumerApplicationType consumerApplicationType = ConsumerApplicationType.Recovery;
                customerCareFirmwareData = FirmwareDataBuilder.CreateFirmwareData(consumerApplicationType, firmwareConfig);

                // We need to copy the Handle since the correct Programmer Channel/Config combo
                // was not passed in via the Faraday1 convenience getter.
                instrumentHandle = this.InstrumentHandleCopy(hiaHandle.EngineeringHandle);
            }

            const MemoryTypeID reloMdaMemoryType = MemoryTypeID.RelocatableMda;
            // Same Recovery-definition read as for the firmware version. Only the parsed parameter
            // differs.
            _instrumentProgrammer.Read(instrumentHandle, customerCareFirmwareData, reloMdaMemoryType, ChecksumOnRead);

            Version version = this.ParseDevelopmentVersionInfoParameter(audiologyHandle, customerCareFirmwareData);
            return version;
        }

        /// <summary>
        ///     Parses the Version Info parameter into a Version Object which gives you all the subversions
        ///     as well as methods to compare them.
        /// </summary>
        /// <returns> </returns>
        internal Version ParseVersionInfoParameter(IAudiologyInstrumentHandle audiologyHandle, IFirmwareData firmwareDef)
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;

            // Parsing is delegated per platform and firmware ID, because the version parameter
            // layout depends on the firmware.
            IFirmwareProgrammingService firmwareProgrammingService = this.GetFirmwareProgrammingService(
                engineeringHandle.FirmwareConfig.PlatformID,
                engineeringHandle.FirmwareConfig.FirmwareID);

            Version version = firmwareProgrammingService.ParseVersionInfoParameter(firmwareDef);

            return version;
        }

        /// <summary>
        ///     Parses the Version Info parameter into a Version Object which gives you all the subversions
        ///     as well as methods to compare them.
        /// </summary>
        /// <returns> </returns>
        internal Version ParseDevelopmentVersionInfoParameter(IAudiologyInstrumentHandle audiologyHandle, IFirmwareData firmwareDef)
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;

            IFirmwareProgrammingService firmwareProgrammingService = this.GetFirmwareProgrammingService(
                engineeringHandle.FirmwareConfig.PlatformID,
                engineeringHandle.FirmwareConfig.FirmwareID);

            Version version = firmwareProgrammingService.ParseDevelopmentVersionInfoParameter(firmwareDef);

            return version;
        }

        /// <summary>
        ///     Gets the bootloader firmware version.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <returns> </returns>
        public Version GetBootloaderFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle)
        {
            return this.GetBootloaderFirmwareVersion(audiologyHandle, null);
        }

        /// <summary>
        ///     Gets the bootloader firmware version.
        /// </summary>
        /// <param name="audiologyHandle"> The audiology handle. </param>
        /// <param name="firmwareDefinition"> </param>
        /// <returns> </returns>
        private Version GetBootloaderFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle, IFirmwareData firmwareDefinition)
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;

            // The firmware version is located in Prom Memory, which isn't where the CustomerCare firmware dictates, however
            // the Engineering Stack gives us the ability to work around this by sending an Instrument Handle for the Recover
            // Firmware DA definition in place of the CustomerCare (Fitting) firmware Handle.
            IFirmwareData customerCareFirmwareData = firmwareDefinition;
            InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;
            if (firmwareDefinition == null)
            {
                IFirmwareConfiguration firmwareConfiguration = this.GetFirmwareConfiguration(audiologyHandle);
                FirmwareConfig firmwareConfig = ((HiaFirmwareConfiguration)firmwareConfiguration).FirmwareConfig;

                const ConsumerApplicationType consumerApplicationType = ConsumerApplicationType.Recovery;
                customerCareFirmwareData = FirmwareDataBuilder.CreateFirmwareData(consumerApplicationType, firmwareConfig);

                // We need to copy the Handle since the correct Programmer Channel/Config combo
                // was not passed in via the Faraday1 convenience getter.
                instrumentHandle = this.InstrumentHandleCopy(hiaHandle.EngineeringHandle);
            }

            // The private parameter definition is appended first, because the bootloader version
            // read depends on parameters defined there. This also mutates a firmwareDefinition
            // passed in by the caller.
            FirmwareDataBuilder.AppendToFirmwareDefinition(
                customerCareFirmwareData,
                customerCareFirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.ParameterPrivateDefinitionFile);

            // The service is chosen from the original engineering handle's config, even when a
            // copied handle is used for the read. Both carry the same FirmwareConfig.
            IFirmwareProgrammingService firmwareProgrammingService = this.GetFirmwareProgrammingService(
                engineeringHandle.FirmwareConfig.PlatformID,
                engineeringHandle.FirmwareConfig.FirmwareID);

            Version version = firmwareProgrammingService.GetBootloaderFirmwareVersion(instrumentHandle, customerCareFirmwareData);
            return version;
        }

        private InstrumentHandle InstrumentHandleCopy(InstrumentHandle instrumentHandle)
        {
            // Only these four members are copied. Any other state on the source handle starts at
            // its default in the new one.
            InstrumentHandle newHandle = new InstrumentHandle();
            newHandle.FirmwareConfig = instrumentHandle.FirmwareConfig;
            newHandle.FirmwareProtocol = instrumentHandle.FirmwareProtocol;
            newHandle.Programmer = instrumentHandle.Programmer;
            newHandle.ProgrammerChannel = instrumentHandle.ProgrammerChannel;

            return newHandle;
        }

        /// <summary>
        ///     Determines if the specified firmware version is in production.
        /// </summary>
        /// <param name="firmwareVersion"> The firmware version. </param>
        /// <param name="bootLoader"> The boot loader. </param>
        /// <returns> <c>true</c> if the specified firmware version is production; otherwise, <c>false</c> . </returns>
        public bool IsBootloaderProduction(FirmwareVersion firmwareVersion, Version bootLoader)
        {
            // Version's == compares by value, so this is true only when the bootloader matches the
            // production version exactly.
            Version prodVersion = EngineeringInstrument.GetBootLoaderVersion(firmwareVersion, true);
            return bootLoader == prodVersion;
        }

        /// <summary>
        ///     Determines if the specified firmware version is deveelopment for the specified config type.
        /// </summary>
        /// <param name="firmware"> The firmware version. </param>
        /// <param name="bootLoader"> The boot loader. </param>
        /// <param name="config"> The config. </param>
        /// <returns> <c>true</c> if the specified firmware version is deveelopment for the specified config type; otherwise, <c>false</c> . </returns>
        public bool IsBootloaderForFirmwareConfigType(FirmwareVersion firmware, Version bootLoader, FirmwareConfigType config)
        {
            // Every config type other than Prod is compared against the non-production bootloader
            // version.
            bool isProd = config == FirmwareConfigType.Production;

            Version bootLoaderOnInstrument = EngineeringInstrument.GetBootLoaderVersion(firmware, isProd);
            return bootLoader == bootLoaderOnInstrument;
        }

        /// <summary>
        ///     Part of the initial verification of the Audiology Instrument. We check to see
        ///     if the connected instrument meets all the expected criteria before branding and
        ///     activating the optional features.
        /// </summary>
        /// <param name="audiologyInstrument"> </param>
        public static void VerifyCapabilities(IAudiologyInstrument audiologyInstrument)
        {
            // We've already populated all the data needed to do this.
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;
            // At least one of the two hybrid parameter regions must be defined. Otherwise there is
            // nothing to verify against, and the instrument is rejected.
            List<MemoryTypeID> memoryTypes = engineeringInstrument.FirmwareData.GetMemoryTypes();
            if (!memoryTypes.Contains(MemoryTypeID.HybridparamsRam) && !memoryTypes.Contains(MemoryTypeID.Paramdb))
            {
                throw new AudiologyException("Unable to locate either the RAM or EEPROM version of the HybridParameters memory region.");
            }

            // Prefer the SDRAM over EEPROM.
            double gmrFeatureA = engineeringInstrument.GetInstrumentParameter(MemoryTypeID.HybridparamsRam, ParamIdentifier.PdbGmrSwitchingSupported, 0);
            // A, from the RAM region, is what the hybrid reports. B, from the Hybridparams region,
            // is what the enabled configuration requests.
            double gmrFeatureB = engineeringInstrument.GetInstrumentParameter(MemoryTypeID.Hybridparams, ParamIdentifier.PdbGmrSwitchingSupported, 0);

            // A requested feature, B > 0, fails only when the hybrid reports exactly 0. A nonzero
            // A, including 255, lets it pass.
            if (gmrFeatureB > 0) // Else (0 or 255) is not supported. For Tatra2, 255 is not supported.
            {
                if (gmrFeatureA == 0)
                {
                    throw new CapabilityNotSupportedException("The GMR switch cannot be enabled as the hybrid does not support GMR switching.");
                }
            }

            double daiFeatureA = engineeringInstrument.GetInstrumentParameter(MemoryTypeID.HybridparamsRam, ParamIdentifier.PdbDaiSwitchingSupported, 0);
            double daiFeatureB = engineeringInstrument.GetInstrumentParameter(MemoryTypeID.Hybridparams, ParamIdentifier.PdbDaiSwitchingSupported, 0);

            // Same rule as GMR: DAI is rejected only when it is requested and the hybrid reports
            // 0.
            if (daiFeatureB > 0) // Else (0 or 255) is not supported. For Tatra2, 255 is not supported.
            {
                if (daiFeatureA == 0)
                {
                    throw new CapabilityNotSupportedException("DAI cannot be enabled as the hybrid does not support DAI.");
                }
            }
        }
        #endregion IProgrammingService Implementation

        #region ADRS verification

        /// <summary>
        /// Always getting firmware version of custom care instead of even of add on version.
        /// This value is used to show ADRS only if instrument configuration is greater than or equal to this config.
        /// </summary>
        /// <param name="config"> Firmware config</param>
        /// <returns> true if the instrument firmware is ADRS capable else false</returns>
        internal bool ConfigAtMinForADRSSupport(FirmwareConfig config)
        {
            // The configuration is compared with the FirmwareConfig >= operator against this fixed
            // minimum. The meaning of the order across these five fields rests with that operator.
            FirmwareConfig minConfigForADRS = new FirmwareConfig();
            minConfigForADRS.FirmwareID = 2;
            minConfigForADRS.FittingBreakingVersion = 3;
            minConfigForADRS.PlatformID = 12;
            minConfigForADRS.PlatformVersion = 2;
            minConfigForADRS.FittingCompatibleVersion = 3;
            return config >= minConfigForADRS;
        }

        public IAudiologyInstrument Brand(
            Side sideProgrammer,
            IAudiologyInstrumentHandle audiologyHandle,
            IAudiologyIdentityMda audiologyIdentityMda,
            IFittingMda fittingMda = null,
            bool MdasOnly = false,
            IEngineeringIdentityMda engineeringIdentityMda = null)
        {
            InstrumentHandle engineeringHandle = null;
            HiaAudiologyInstrumentHandle hiaAudiologyInstrumentHandle = null;


            hiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            engineeringHandle = hiaAudiologyInstrumentHandle.EngineeringHandle;


            // Branding is firmware-specific, so the service is chosen by the handle's platform and
            // firmware ID. Every optional argument is passed through unchanged.
            IFirmwareProgrammingService firmwareProgrammingService = this.GetFirmwareProgrammingService(
            engineeringHandle.FirmwareConfig.PlatformID,
            engineeringHandle.FirmwareConfig.FirmwareID);

            var audiologyInstrument = firmwareProgrammingService.Brand(sideProgrammer, audiologyHandle, audiologyIdentityMda, fittingMda, MdasOnly, engineeringIdentityMda);
            return audiologyInstrument;
        }

        #endregion ADRS verification
    }
}
