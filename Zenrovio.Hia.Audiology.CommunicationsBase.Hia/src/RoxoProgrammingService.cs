using log4net;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using EngineeringInstrument = Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument;
using Version = System.Version;
using InstrumentHandleNullException = Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    #region IProgrammingService implementation

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RoxoProgrammingService : IFirmwareProgrammingService
    {
        /// <summary>
        /// These are the fixed ramp and tone duration values sent by the GenerateCustomTone
        /// overload that has no duration parameters.
        /// </summary>
        protected const int TONE_RAMP_UP_DOWN_DURATION = 32;
        protected const int CONTINUOUS_TONE_PLAY = 192;

        /// <summary>
        /// The reference to the main programming service class, HIAProgrammingService
        /// </summary>
        private HIAProgrammingService _ProgrammingService;
        private Zenrovio.Hia.Engineering.InstrumentCommunications.InstrumentProgrammer _instrumentProgrammer;

        public RoxoProgrammingService(HIAProgrammingService ProgrammingService, Zenrovio.Hia.Engineering.InstrumentCommunications.InstrumentProgrammer instrumentProgrammer)
        {
            _ProgrammingService = ProgrammingService;
            _instrumentProgrammer = instrumentProgrammer;
        }

        /// <summary>
        /// Performs the MDA writes
        /// </summary>
        public IAudiologyInstrument Brand(Side sideProgrammer, IAudiologyInstrumentHandle audiologyHandle,
            IAudiologyIdentityMda audiologyIdentityMda, IFittingMda fittingMda = null, bool MdasOnly = false,
            IEngineeringIdentityMda engineeringIdentityMda = null)
        {
            _ProgrammingService.EnableAidControls(audiologyHandle, false);

            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;

            // Get the instrument's product
            IFirmwareConfiguration aidFirmwareConfig = _ProgrammingService.GetFirmwareConfiguration(audiologyHandle);

            IAudiologyInstrument loadedSrcInstrument = null;
            EngineeringInstrument aidEngInstr = null;

            bool supportsADROnFW = false;
            bool supportsFieldUpdate = false;
            bool supportsCals = false;

            // Create a new instrument fitting parameter settings with Audiology specific firmware settings
            InstrumentContentTypes ictPartsSupported = Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Branding;
            // The throwaway instrument is built only from the identity MDA. It is used for the
            // platform check and the calibration lookup, then disposed at the end of the block.
            // The returned instrument is loadedSrcInstrument, which is built separately with the
            // fitting MDA and firmware configuration.
            using (IAudiologyInstrument disposableInstrument = AudiologyInstrumentBuilder.CreateInstrument(audiologyIdentityMda, true))
            {
                // The platform check runs before any instrument state is built or written. An
                // incompatible aid therefore fails before anything touches the device.
                _ProgrammingService.PlatformMustBeCompatible(audiologyHandleHia, disposableInstrument, sideProgrammer);
                loadedSrcInstrument = AudiologyInstrumentBuilder.CreateInstrument(audiologyIdentityMda, fittingMda, aidFirmwareConfig, true);
                // Private firmware access must be on before the cast below and the parameter
                // writes. Those use firmware-level parameters, not only audiology ones.
                loadedSrcInstrument.PrivateFirmwareAccessEnabled = true;
                aidEngInstr = (EngineeringInstrument)(HIAInstrument)loadedSrcInstrument;

                // FirmwareID 2 and above adds self-diagnosis and follow-up time content to the
                // write set. The ADR content is added only if the config also meets the minimum
                // that ConfigAtMinForADRSSupport checks.
                if (aidEngInstr.FirmwareData.FirmwareConfig.FirmwareID >= 2)
                {
                    ictPartsSupported = ictPartsSupported | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.SelfDiagnosisData;
                    ictPartsSupported = ictPartsSupported | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.FollowUpTimeData;

                    supportsADROnFW = _ProgrammingService.ConfigAtMinForADRSSupport(aidEngInstr.FirmwareData.FirmwareConfig);

                    if (supportsADROnFW)
                    {
                        ictPartsSupported = ictPartsSupported | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.AcousticDamperResponseShaping;
                    }
                }

                // Field-update content is written only when the firmware definition has the
                // partitioning memory type. The same flag gates the read of that block further
                // down, so the write never sends a block that was not loaded.
                supportsFieldUpdate = aidEngInstr.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.HwFirmwPartitioning);
                if (supportsFieldUpdate)
                {
                    ictPartsSupported = ictPartsSupported | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.FirmwareFieldUpdate;
                }

                // The Calibrations flags are masked to the RealEarMeared bit and narrowed to a
                // byte before the compare. The bit must sit in the low byte for this test to ever
                // be true.
                supportsCals = ((byte)(disposableInstrument.Definition.CalibrationsSupported & Zenrovio.Hia.Audiology.Definition.CalibrationType.RealEarMeasurmentCalibrated)) == (int)Zenrovio.Hia.Audiology.Definition.CalibrationType.RealEarMeasurmentCalibrated;
                if (supportsCals)
                {
                    ictPartsSupported = ictPartsSupported | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.RealEarMeasurementData;
                }
            }

            // CreateInstrument is the only assignment in the using block. A null result is caught
            // here, before any device reads.
            if (loadedSrcInstrument == null)
            {
                throw new NullReferenceException("IAudiologyInstrument is null");
            }

            // The side is checked only after the instrument has been built, but before any read or
            // write on the wire. Both and none are rejected.
            if (sideProgrammer != Side.Left && sideProgrammer != Side.Right)
            {
                throw new ArgumentException("The programmer side must set to left or right");
            }

            try
            {
                // A caller-supplied engineering identity contributes only its HybridId. Otherwise
                // the instrument's own identity is used, so engineeringIdentityMda is never null
                // after this point.
                if (engineeringIdentityMda != null)
                {
                    aidEngInstr.EngineeringInstrumentIdentity.HybridId = engineeringIdentityMda.HybridId;
                }
                else
                {
                    engineeringIdentityMda = aidEngInstr.EngineeringInstrumentIdentity;
                }

                if (fittingMda == null)
                {
                    fittingMda = loadedSrcInstrument.FittingMDA;
                }

                audiologyHandleHia.FirmwareData = aidEngInstr.FirmwareData;
                audiologyHandleHia.EngineeringIdentity = engineeringIdentityMda;
                // The version info block has to be read into FirmwareData before
                // GetInstrumentFirmwareVersion can report the running firmware.
                _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.ApplicationVersionInfo, _ProgrammingService.ChecksumOnRead);
                System.Version instrumentVersion = _ProgrammingService.GetInstrumentFirmwareVersion(audiologyHandleHia);

                // Branding needs firmware 1.16 or later. For example, 1.15 is rejected, while 1.16
                // and 2.0 pass.
                if (instrumentVersion.Major < 1 || (instrumentVersion.Major == 1 && instrumentVersion.Minor < 16))
                {
                    string errorMessage = string.Format(CultureInfo.InvariantCulture, "Firmware version must be at least {0}.{1} to brand the instrument!", 1, 16);
                    throw new AudiologyException(errorMessage);
                }

                var instrumentHybridIdentity = _instrumentProgrammer.ReadIdentity(audiologyHandleHia.EngineeringHandle, (IFirmwareData)aidEngInstr.Firmware, false);
                // Lab hybrid IDs keep the identity from the MDA. For any other aid, the hybrid ID
                // actually read from the device overwrites the one in the MDA, so the engineering
                // identity written below matches the hardware.
                if (!HIAProgrammingService.LAB_HYBRID_IDS.Contains(instrumentHybridIdentity.HybridId))
                {
                    Zenrovio.Hia.Engineering.Instrument.HybridID instrumentHybridId = new Zenrovio.Hia.Engineering.Instrument.HybridID(
                        instrumentHybridIdentity.HybridId.PartA, instrumentHybridIdentity.HybridId.PartB, instrumentHybridIdentity.HybridId.PartC);
                    if (!aidEngInstr.EngineeringInstrumentIdentity.HybridId.Equals(instrumentHybridId))
                    {
                        aidEngInstr.EngineeringInstrumentIdentity.HybridId = instrumentHybridId;
                    }
                }

                // The brand time is stamped in UTC. The access mode and aid state are forced to
                // Normal on the instrument's identity MDA before the identity buffers are
                // captured.
                var MDA = (IAudiologyIdentityMdaV1)loadedSrcInstrument.IdentityMDA;
                MDA.BrandTime = DateTime.UtcNow;
                MDA.AccessMode = AudiologyIdentityMdaAccessMode.Normal;
                MDA.AidState = AidStateEnum.Operational;

                // The identity buffer comes from the caller's audiologyIdentityMda, not from
                // loadedSrcInstrument.IdentityMDA, where the brand time and states were just set.
                _ProgrammingService.SetFirmwareDefinitionData(aidEngInstr, MemoryTypeID.AudiologyGainModeIdentity,
                         audiologyIdentityMda.GetBuffer());

                _ProgrammingService.SetFirmwareDefinitionData(aidEngInstr, MemoryTypeID.AudiologyFittingMda,
                          fittingMda.GetBuffer());

                // This uses the possibly updated engineering identity, so it must stay after the
                // hybrid ID reconciliation above.
                _ProgrammingService.SetFirmwareDefinitionData(aidEngInstr, MemoryTypeID.EngineeringIdentity,
                          aidEngInstr.EngineeringInstrumentIdentity.GetBuffer());

                // These blocks are read from the device into FirmwareData before the manufacturing
                // settings and parameter edits. The later edits then modify the device's current
                // contents, not defaults.
                _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.RemoteTestResults, _ProgrammingService.ChecksumOnRead);
                _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.RamProcessorSetup, _ProgrammingService.ChecksumOnRead);
                _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.RamHardwareConfig, _ProgrammingService.ChecksumOnRead);
                _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.HardwareConfig, _ProgrammingService.ChecksumOnRead);
                _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.ManufacturingParameterSet, _ProgrammingService.ChecksumOnRead);

                // This read stays in step with the FirmwareFieldUpdate content flag set above.
                if (supportsFieldUpdate)
                {
                    _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.HwFirmwPartitioning, _ProgrammingService.ChecksumOnRead);
                }

                if (supportsCals)
                {
                    _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.RealEarMeasuredCals, _ProgrammingService.ChecksumOnRead);
                }

                // Read the Adaptation data.
                if (aidEngInstr.FirmwareData.FirmwareConfig.FirmwareID >= 2)
                {
                    // Adaptation blocks exist only for FirmwareID 2 and above. The
                    // PoeticRecoveryControl block is read only when ADR support was detected.
                    _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.AdaptationControl, _ProgrammingService.ChecksumOnRead);
                    _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.AdaptationScaleFactors, _ProgrammingService.ChecksumOnRead);
                    if (supportsADROnFW)
                    {
                        _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.PoeticRecoveryControl, _ProgrammingService.ChecksumOnRead);
                    }
                }

                // Read the sma memory space.
                if (aidEngInstr.FirmwareData.FirmwareConfig.FirmwareID >= 3)
                {
                    // RamSma is read for FirmwareID 3 and above. The pairing ID check below reads
                    // from this block, so the read must come first.
                    _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, aidEngInstr.FirmwareData, MemoryTypeID.RamSma, _ProgrammingService.ChecksumOnRead);
                }

                bool setManufacturingSettings = true;

                // If manufacturing settings are incompatible, the failure is logged and branding
                // continues. The flag then limits the write below to MDAs only.
                if (!MdasOnly)
                {
                    try
                    {
                        loadedSrcInstrument.SetToMfgSettings();
                    }
                    catch (ManufacturingSettingsNotCompatible ex)
                    {
                        setManufacturingSettings = false;
                        Console.WriteLine("The brand method is not setting manufacturing settings. " + ex.Message.ToString());
                        m_log.Info("The brand method is not setting manufacturing settings. " + ex.Message);
                    }
                }

                // The capability check is skipped for MDA-only branding and for FirmwareID 3.
                if (!MdasOnly && aidEngInstr.FirmwareData.FirmwareConfig.FirmwareID != 3)
                {
                    HIAProgrammingService.VerifyCapabilities(loadedSrcInstrument);
                }

                //Begin Hwareconfig support
                //*************************************************************************
                double flip = 1;
                //This is an insurance policy against inadvertently setting a default side to both in the source code
                var mda = (IFittingMdaV1)fittingMda;

                // The switch flip stays at 1 unless the instrument side is Right, so any other
                // side value is written as 1.
                if (loadedSrcInstrument.Side == Side.Left)
                {
                    flip = 1;
                }
                else if (loadedSrcInstrument.Side == Side.Right)
                {
                    flip = 2;
                }

                aidEngInstr.SetParamValue(MemoryTypeID.HardwareConfig, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.SwitchFlip, 0, flip);
                //End Hwareconfig support
                //*******************************************************************************

                _ProgrammingService.BrandProductCatalogDatabaseVersion((HIAInstrument)loadedSrcInstrument);
                _ProgrammingService.BrandManufacturingParameterSetVersion((HIAInstrument)loadedSrcInstrument);

                // The integration delay tweak applies only to StyleID values below 13.
                int fairbank = 13;

                if (loadedSrcInstrument.Definition.AudiologyInstrumentConfig.StyleID < fairbank)
                {
                    if (loadedSrcInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.IntegrationDelayIsConfigurable))
                    {
                        AudiogramCurve audiogram = mda.GetAudiogramCopy(true).GetATLCurve(loadedSrcInstrument.Side);

                        // NRCapableCircuit is set to 1 only when the 500 Hz point exists, is not
                        // -32767, and is at most 70. Otherwise it is left as it is.
                        if (audiogram.ContainsKey(500) && audiogram[500].Value != -32767
                          && audiogram[500].Value <= 70)
                        {
                            aidEngInstr.SetParamValue(MemoryTypeID.ProcessorConfiguration,
                                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.NRCapableCircuit, 0, 1);
                        }
                    }
                }

                // When manufacturing settings were not applied, or only MDAs were requested, all
                // the content flags built up above are replaced with AllMdas. Only the wireless
                // flag below can still be added.
                if (!setManufacturingSettings || MdasOnly)
                {
                    ictPartsSupported = Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.AllMdas;
                }

                // if it's WM2...
                if (aidEngInstr.FirmwareData.FirmwareConfig.FirmwareID >= 3)
                {
                    ictPartsSupported = ictPartsSupported | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.WirelessMda;

                    // Make sure the pairing id is within the valid range, otherwise generate a random one.
                    double wireless_id = aidEngInstr.GetParamValue(MemoryTypeID.RamSma, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.RamGe2PairingId, 0);
                    // A pairing ID outside 128..65406 is replaced with a random one. Random.Next
                    // excludes its upper bound, so a generated ID falls in 128..65405.
                    if (wireless_id < 128 || wireless_id > 65406)
                    {
                        Random rand = new Random();
                        double randomNumber = rand.Next(128, 65406);
                        aidEngInstr.SetParamValue(MemoryTypeID.RamSma, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.RamGe2PairingId, 0, randomNumber);
                    }
                }

                // The variable is named like the handle but holds the write instructions: the
                // programmer side, the collected content flags, and all write options.
                var audiologyHandleHIA = new Zenrovio.Hia.Audiology.Communications.WriteTransactionInstructions(
                    sideProgrammer,
                    ictPartsSupported,
                    InstrumentWriteOptions.All);

                var writeTransaction = audiologyHandleHia.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                    audiologyHandleHia, audiologyHandleHIA);

                // The write must finish before the FBC reset and the attach. Attaching then binds
                // the instrument to the freshly branded state.
                _ProgrammingService.WriteTransaction(audiologyHandleHia, writeTransaction);
                /**
                 * If the instrument supports it, reset FBC initialization before attaching.
                 */
                var firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(audiologyHandleHia.EngineeringHandle);
                if (firmwareCommands.IsCommandSupported(FirmwareCommand.ResetFBCInitialization))
                {
                    // The FBC reset is sent only if the firmware reports the command. Older
                    // firmware skips it silently.
                    _instrumentProgrammer.GetFirmwareCommands(audiologyHandleHia.EngineeringHandle).ResetFBCInitialization();
                }
                _ProgrammingService.AttachInstrument(loadedSrcInstrument, audiologyHandleHia);
            }
            catch (EngineeringException ex)
            {
                // Engineering exceptions are rethrown as mapped exceptions. Other exception types
                // propagate unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }

            // The instrument is returned with private firmware access still enabled.
            return loadedSrcInstrument;
        }

        /// <summary>
        /// See IFirmwareProgrammingService.IdentifyEngineering for details
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="firmwareDefinitionType"></param>
        /// <returns>Returns the Full Firmware Version string from the IE.</returns>
        public Version IdentifyEngineering(ref IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;

            System.Version instrumentFirmwareVersion = new System.Version();

            try
            {
                FirmwareConfig config = engineeringHandle.FirmwareConfig;
                // The consumer application type comes from the ConsumerAppType app setting when
                // present, parsed by name. A name that is not in the enum makes Enum.Parse throw
                // ArgumentException, which is not caught here.
                if (System.Configuration.ConfigurationManager.AppSettings["ConsumerAppType"] != null)
                {
                    audiologyHandleHia.FirmwareData = FirmwareDataBuilder.CreateFirmwareData((ConsumerApplicationType)Enum.Parse(typeof(ConsumerApplicationType), System.Configuration.ConfigurationManager.AppSettings["ConsumerAppType"]), config, firmwareDefinitionType);
                }
                else
                {
                    audiologyHandleHia.FirmwareData = FirmwareDataBuilder.CreateFirmwareData(ConsumerApplicationType.None, config, firmwareDefinitionType);
                }

                // Firmware that defines ApplicationBreakInfo is read through that block. Other
                // firmware falls back to RamHwSetup, and that choice also decides how the version
                // is parsed below.
                MemoryTypeID breakFromMemId = MemoryTypeID.ApplicationBreakInfo;
                //Now allow the aid to tell us if it's the concorde bootloader or not.  
                if (!audiologyHandleHia.FirmwareData.GetMemoryTypes().Contains(breakFromMemId))
                {
                    breakFromMemId = MemoryTypeID.RamHwSetup;
                }
                //IEs like Hermes have a bootloader that does not respond to all firmware commands.
                IFirmwareCommands firmwareCommandsInMemory = _instrumentProgrammer.GetFirmwareCommands(audiologyHandleHia.EngineeringHandle);
                // RestoreFittingSettings is sent only when supported, because some bootloaders do
                // not answer every firmware command.
                if (firmwareCommandsInMemory.IsCommandSupported(FirmwareCommand.RestoreSettings))
                {
                    _instrumentProgrammer.GetFirmwareCommands(audiologyHandleHia.EngineeringHandle).RestoreFittingSettings();
                }
                _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, audiologyHandleHia.FirmwareData, breakFromMemId, _ProgrammingService.ChecksumOnRead);

                // CreateOrFind means an engineering identity is always parsed. If the block was
                // not among those read, it is parsed from whatever the collection holds for that
                // type.
                IMemoryBlockData memoryBlockData = audiologyHandleHia.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EngineeringIdentity);
                audiologyHandleHia.EngineeringIdentity = EngineeringIdentityMdaBase.CreateFromBuffer((IByteBuffer)memoryBlockData);

                m_log.Info("Aid Hybrid ID -> " + audiologyHandleHia.EngineeringIdentity.HybridId.ToString());

                // If the specification maps RamHwSetup to another memory type, the live RamHwSetup
                // contents are copied into that type, keeping the two in step.
                object sourceMemoryType = audiologyHandleHia.FirmwareData.FirmwareSpecification.RamEepromSpecification[MemoryTypeID.RamHwSetup];
                if (sourceMemoryType != null)
                {
                    MemoryTypeID copytoMemoryType = (MemoryTypeID)sourceMemoryType;
                    IPhysicalMemoryBlockCollection physicalMemoryblocks = audiologyHandleHia.EngineeringHandle.GetLiveInstrumentMemoryBlocks(audiologyHandleHia.FirmwareData);
                    physicalMemoryblocks.Copy(audiologyHandleHia.FirmwareData.MemoryBlockCollection, MemoryTypeID.RamHwSetup, copytoMemoryType);
                }
                //we need to check for a supported command
                if (audiologyHandleHia.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.ApplicationVersionInfo))
                {
                    // The RamHwSetup path asks the programming service. The break-info path parses
                    // the packed double instead.
                    instrumentFirmwareVersion = breakFromMemId == MemoryTypeID.RamHwSetup
                        ? _ProgrammingService.GetInstrumentFirmwareVersion(audiologyHandle, audiologyHandleHia.FirmwareData)
                        : ParseVersionInfoParameter(audiologyHandleHia.FirmwareData);
                }
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
            catch (HiaException ex)
            {
                ExceptionMapper.MapAndThrowHiaException(ex);
            }

            // A mapped exception is thrown from the catch blocks, so reaching this line means
            // either a parsed version or the default 0.0.
            return instrumentFirmwareVersion;
        }

        /// <summary>
        ///     See IProgrammingService.AidSupportsFWDefinitionFeature() for details.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="supportedFeature"></param>
        /// <returns></returns>
        public bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            bool firmwareDefinitionSupportsFeature = false;
            IFirmwareConfiguration firmwarConfig = _ProgrammingService.GetFirmwareConfiguration(audiologyHandle);
            HiaFirmwareConfiguration internalFirmwareConfig = (HiaFirmwareConfiguration)firmwarConfig;
            FirmwareConfig config = internalFirmwareConfig.FirmwareConfig;

            switch (supportedFeature)
            {
                case FirmwareDefinitionSupportedFeatures.WriteFittingSettings:
                case FirmwareDefinitionSupportedFeatures.FittingAlgorithm:
                {
                    if ((config.CompareFWDefVersion(FWDefVersion.FW_1_2_1_5) >= 0) || (config.PlatformVersion >= 2))
                    {
                        firmwareDefinitionSupportsFeature = true;
                    }
                    break;
                }
                case FirmwareDefinitionSupportedFeatures.InputOutputSettings:
                {
                    if (config.CompareFWDefVersion(FWDefVersion.FW_1_2_1_6) >= 0)
                    {
                        firmwareDefinitionSupportsFeature = true;
                    }
                    break;
                }
                case FirmwareDefinitionSupportedFeatures.BinauralSwitchCount:
                {
                    HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
                    double switchModePar = audiologyHandleHia.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.HardwareConfig, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.SwitchMode, 0);
                    // The switch mode is rounded up before the compare. For example, 2.1 becomes 3
                    // and counts as binaural.
                    int pSwitch = (int)Math.Ceiling(switchModePar);

                    if (3 == pSwitch) // acousticsCoupler type supports a Binaural Switch Count of 3; single sided are 1
                    {
                        firmwareDefinitionSupportsFeature = true;
                    }
                    break;
                }
                case FirmwareDefinitionSupportedFeatures.AirconductionVolumeControlSync:
                {
                    if (config.CompareFWDefVersion(FWDefVersion.FW_1_2_2_2) >= 0)
                    {
                        firmwareDefinitionSupportsFeature = true;
                    }
                    break;
                }
                // The wireless pairing list sizer is always unsupported here. Features not listed
                // in the switch also return false.
                case FirmwareDefinitionSupportedFeatures.WirelessPairingListSizer:
                {
                    firmwareDefinitionSupportsFeature = false;
                    break;
                }
            }

            return firmwareDefinitionSupportsFeature;
        }

        /// <summary>
        /// Queries an aid connected to the given instrument handle for the
        /// version of firmware running
        /// </summary>
        /// <param name="handle">the instrument handle to query for version information</param>
        /// <returns>the version of firmware running in the tested audiology instrument</returns>
        [Obsolete("Use Version GetBootloaderFirmwareVersion(InstrumentHandle engineeringHandle, IFirmwareData firmwareDefinition) to send the engineeringHandle in directly")]
        public Version GetBootloaderFirmwareVersion(IAudiologyInstrumentHandle audiologyHandle, Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDefinition)
        {
            MemoryTypeID breakFromMemId = MemoryTypeID.BootsideProcessorId;
            System.Version bootVersion = new System.Version();
            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;

            // The bootside processor ID block holds the bootloader version and must be read before
            // its three FWVersion elements are taken.
            _instrumentProgrammer.Read(audiologyHandleHia.EngineeringHandle, firmwareDefinition, breakFromMemId, _ProgrammingService.ChecksumOnRead);

            double major = firmwareDefinition.ParameterValues.GetParamValue(breakFromMemId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 0);
            double minor = firmwareDefinition.ParameterValues.GetParamValue(breakFromMemId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 1);
            double build = firmwareDefinition.ParameterValues.GetParamValue(breakFromMemId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 2);

            // Elements 0 to 2 become Major.Minor.Build. For example, the values 2, 5 and 7 give
            // 2.5.7. Convert.ToInt32 rounds a fractional value to the nearest integer, with halves
            // going to the even number.
            bootVersion = new System.Version(Convert.ToInt32(major, CultureInfo.InvariantCulture),
                Convert.ToInt32(minor, CultureInfo.InvariantCulture),
                Convert.ToInt32(build, CultureInfo.InvariantCulture));
            return bootVersion;
        }

        /// <summary>
        /// Queries an aid connected to the given instrument handle for the
        /// version of firmware running
        /// </summary>
        /// <param name="handle">the instrument handle to query for version information</param>
        /// <returns>the version of firmware running in the tested audiology instrument</returns>
        public Version GetBootloaderFirmwareVersion(InstrumentHandle engineeringHandle, IFirmwareData firmwareDefinition)
        {
            MemoryTypeID breakFromMemId = MemoryTypeID.BootsideProcessorId;
            System.Version bootVersion = new System.Version();

            // This has the same read and parse as the overload above, but takes the engineering
            // handle directly.
            _instrumentProgrammer.Read(engineeringHandle, firmwareDefinition, breakFromMemId, _ProgrammingService.ChecksumOnRead);

            double major = firmwareDefinition.ParameterValues.GetParamValue(breakFromMemId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 0);
            double minor = firmwareDefinition.ParameterValues.GetParamValue(breakFromMemId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 1);
            double build = firmwareDefinition.ParameterValues.GetParamValue(breakFromMemId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 2);

            bootVersion = new System.Version(Convert.ToInt32(major, CultureInfo.InvariantCulture),
                Convert.ToInt32(minor, CultureInfo.InvariantCulture),
                Convert.ToInt32(build, CultureInfo.InvariantCulture));
            return bootVersion;
        }

        /// <summary>
        /// Parses the version of the intrument from the provided FirmwareDefinition
        /// </summary>
        /// <param name="firmwareDef"></param>
        /// <returns>The version as Major.Minor.Revision, with the build locked to 0.</returns>
        public Version ParseVersionInfoParameter(Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDef)
        {
            // The version is packed into one double, using five fixed decimals after the point.
            Version version = new Version();
            double acousticsFWVersion = firmwareDef.ParameterValues.GetParamValue(MemoryTypeID.ApplicationVersionInfo, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 0);
            // Fixing five decimals turns a stored 4.59999... into "4.60000", so the digit slices
            // below land on the intended digits.
            string acousticVersionString_3 = acousticsFWVersion.ToString("0.00000", CultureInfo.InvariantCulture); //to make sure we have the right # decimals and avoid round errors like 4.6 changes to 4.59999.
            int posDec = acousticVersionString_3.IndexOf(".");
            string major = acousticVersionString_3.Substring(0, posDec);
            string minor = acousticVersionString_3.Substring(posDec + 1, 2); 
            string revisionAndStatus = acousticVersionString_3.Substring(posDec + 3, 3); //combine the revision & adminRevision into a 3 digit int like the WM2 & Roxo style instruments; remove the branch version.
            int numRevisionAdman = int.Parse(revisionAndStatus, CultureInfo.InvariantCulture);
            // The fourth component is always 0. The minor number keeps its two-digit value, so
            // "1.05000" gives a minor of 5.
            version = new Version(Convert.ToInt32(major, CultureInfo.InvariantCulture), Convert.ToInt32(minor, CultureInfo.InvariantCulture), numRevisionAdman, 0);
            return version;
        }

        /// <summary>
        /// Parses the development version of the intrument from the provided FirmwareDefinition.
        /// The version is sent as a single double value. The first two digits after the decimal
        /// are taken as Minor and the next three as Revision.
        /// This is the same as ParseVersionInfoParameter.
        /// </summary>
        /// <param name="firmwareDef"></param>
        /// <returns>The version as Major.Minor.Revision, with the build locked to 0.</returns>
        public Version ParseDevelopmentVersionInfoParameter(Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDef)
        {
            Version version = new Version();

            //Our instrument version is packed into 1 #, 5 unbounded digits after the decimal point
            double acousticsFWVersion = firmwareDef.ParameterValues.GetParamValue(MemoryTypeID.ApplicationVersionInfo, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.FWVersion, 0);
            // The parsing is the same as ParseVersionInfoParameter. For example, 2.03045 gives
            // 2.3.45.0.
            string acousticVersionString_3 = acousticsFWVersion.ToString("0.00000", CultureInfo.InvariantCulture); //to make sure we have the right # decimals and avoid round errors.
            int posDec = acousticVersionString_3.IndexOf(".");
            string major = acousticVersionString_3.Substring(0, posDec);
            string minor = acousticVersionString_3.Substring(posDec + 1, 2);
            string revisionAndStatus = acousticVersionString_3.Substring(posDec + 3, 3); //combine the revision & adminRevision into a 3 digit int like the WM2 & Roxo style instruments; remove the branch version.
            int numRevisionAdman = int.Parse(revisionAndStatus, CultureInfo.InvariantCulture);
            version = new Version(Convert.ToInt32(major, CultureInfo.InvariantCulture), Convert.ToInt32(minor, CultureInfo.InvariantCulture), numRevisionAdman, 0);
            return version;
        }

        /// <summary>
        /// Clears the Data log stored in the instrument
        /// </summary>
        /// <param name="side">the side of the instrument to clear the log for</param>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        public void ClearDataLog(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            try
            {
                HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
                // The cast above throws InvalidCastException for a handle of another type. This
                // null check covers only a null handle.
                if (audiologyHandleHia == null)
                {
                    throw new InstrumentHandleNullException("invalid Audiology handle for HIAProgrammingService.ClearDataLog");
                }

                InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;

                if (engineeringHandle == null)
                {
                    throw new InstrumentHandleNullException("invalid instrument handle for HIAProgrammingService.ClearDataLog");
                }

                // The device log is reset first. The cleared time is stored in the fitting MDA
                // only after the reset command returns.
                _instrumentProgrammer.GetFirmwareCommands(engineeringHandle).ResetDataLog();

                //Clear the date
                ((IFittingMdaV1)audiologyInstrument.FittingMDA).SuspendFittingMDAChangedEvent();
                ((IFittingMdaV1)audiologyInstrument.FittingMDA).DataLogClearedTimeInUTC = DateTime.UtcNow;
                ((IFittingMdaV1)audiologyInstrument.FittingMDA).ResumeFittingMDAChangedEvent();

                // Only the fitting MDA is written, with device configuration options. This
                // persists the cleared time without a full fitting write.
                Zenrovio.Hia.Audiology.Communications.WriteTransactionInstructions HIAWT =
                    new Zenrovio.Hia.Audiology.Communications.WriteTransactionInstructions(side, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.FittingMda, InstrumentWriteOptions.DeviceConfigurationOnly);

                var writeTransaction = audiologyHandleHia.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                    audiologyHandle, HIAWT);

                _ProgrammingService.WriteTransaction(audiologyHandle, writeTransaction);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        /// <summary>
        /// Enables data logging in the instrument.  
        /// </summary>
        public void EnableDataLogInRAM(bool dataLoggingOn, IAudiologyInstrumentHandle audiologyHandle,
            IInstrumentWriteTransaction writeTransaction)
        {
            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;
            try
            {
                // The write transaction parameter is not used. The command only toggles logging in
                // the running aid.
                _instrumentProgrammer.GetFirmwareCommands(engineeringHandle).EnableDataLog(dataLoggingOn);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        /// <summary>
        /// Wrapper, calls the Set Crosbi Bicros deviceType
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="crosBiCrosDeviceType"></param>
        public void SetCrosBiCrosDeviceType(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, CrosBiCrosDeviceType crosBiCrosDeviceType)
        {
            // CROS/BiCROS is always rejected for this instrument family.
            throw new AudiologyException("Cannot use SetCrosBiCrosDeviceType for Roxo based instruments");
        }

        /// <summary>
        /// Generates a tone sequence of the private param TONE.  This is a DFD tone that can be played by pressing a button
        /// on a fitting box or accesory in the case of Roxo and Tatra architectures.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyHandle"></param>
        /// <param name="engineeringHandle"></param>
        /// <param name="toneSequence"></param>
        public void GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, Audiology.Instrument.IAudiologyInstrument ai, ToneSequence toneSequence)
        {
            // ProgrammingService converts the ToneSequence from Audiology to ToneSequenceType for Engineering
            ToneSequenceType sequence = _ProgrammingService.ConvertToneSequenceTypes(toneSequence);

            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;

            try
            {
                IFirmwareCommands firmwareCommand = _instrumentProgrammer.GetFirmwareCommands(audiologyHandleHia.EngineeringHandle);
                // Firmware with burst-tone support uses its own tone IDs, so the generic tone
                // requests are remapped onto them. Sequences that are not listed pass through
                // unchanged.
                if (firmwareCommand.IsCommandSupported(FirmwareCommand.ToneBurstSequence))
                {
                    //FIRMWARE UPDATE the 3 local tones have their own defines; in tatra5 the factory tones should not be altered
                    switch (sequence)
                    {
                        case ToneSequenceType.Tone1ProfilerProTone:
                            sequence = ToneSequenceType.DirectFitProTone;
                            break;
                        case ToneSequenceType.Tone2ProfilerProConfirm:
                        // The volume control tone and the second ProfilerPro tone share the
                        // confirm tone.
                        case ToneSequenceType.VolumeControlTone:
                            sequence = ToneSequenceType.DfdConfirmTone;
                            break;
                        case ToneSequenceType.DfdTone1:
                            sequence = ToneSequenceType.DirectFitTone1;
                            break;
                        case ToneSequenceType.DfdTone2:
                            sequence = ToneSequenceType.DirectFitTone2;
                            break;
                        case ToneSequenceType.DfdTone3:
                            sequence = ToneSequenceType.DirectFitTone3;
                            break;
                    }
                    //END FIRMWARE UPDATE the 3 local tones have their own defines; in tatra5 the factory tones should not be altered
                }
                else if (sequence == ToneSequenceType.Tone1ProfilerProTone)
                {
                    sequence = ToneSequenceType.DfdTone2;
                }

                _instrumentProgrammer.GetFirmwareCommands(engineeringHandle).TriggerBurstToneSequence(sequence);
                // The call blocks for up to 5 seconds, polling every 200 ms, until the aid reports
                // that it is no longer busy.
                _instrumentProgrammer.GetFirmwareCommands(engineeringHandle).WaitForNotBusy(new TimeSpan(0, 0, 0, 5), new TimeSpan(0, 0, 0, 0, 200));
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        /// <summary>
        /// Generates a tone sequence of the private param TONE.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyHandle"></param>
        /// <param name="engineeringHandle"></param>
        /// <param name="toneSequence"></param>
        public void GenerateDemoMemoryToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, int memoryToneIndex)
        {
            throw new NotSupportedException("This device does not support GenerateToneSequence with memoryIndex parameter!");
        }

        /// <summary>
        /// Generates a tone @ 250hz for a length determined by firmware, this is the DFD push button tone.
        /// </summary>
        /// <param name="audiologyHandle">Handle to the instrument</param>
        /// <param name="turnOn">Boolean flag for whether or not the tone should be on or not</param>
        /// <exception cref="Zenrovio.Hia.Audiology.Communications.InstrumentException">Audiology.Communications.InstumentException</exception>
        public virtual void GenerateTone(IAudiologyInstrumentHandle audiologyHandle, bool turnOn, IAudiologyInstrument aiOverride = null)
        {
            // Just return when passed a NULL handle
            if (audiologyHandle == null)
            {
                return;
            }

            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;
            try
            {
                _instrumentProgrammer.GetFirmwareCommands(engineeringHandle).EnableSineGenerator(turnOn);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        /// <summary>
        /// Generates a sine tone with a set frequency and level.  Yucky pattern used to avoid data pollution
        /// in Audiology.  Although SoundFieldVerification expects a tone in dBSPL, it is optional when using
        /// the pulsed setting.  Expectations that we need track levels per frequency were not met and do not
        /// need to be met since we want to control where we are playing the tone, not guess at it.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="level"></param>
        /// <param name="frequency"></param>
        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices. Use the version of the method that does not contain those parameters (which is hard-coded to 192 ms and 32 ms respectively).")]
        public virtual void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, double toneDuration, double rampDuration, int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed)
        {
            if (audiologyHandle == null)
            {
                return;
            }

            IAudiologyInstrument audiologyInstrument = ((HiaAudiologyInstrumentHandle)audiologyHandle).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            EngineeringInstrument engineeringInstr = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;

            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;
            IFirmwareCommands command = _instrumentProgrammer.GetFirmwareCommands(engineeringHandle);
            // Custom tones need the StartCustomToneSequence command. Without it this throws,
            // whereas a null handle just returns.
            if (command.IsCommandSupported(FirmwareCommand.StartCustomToneSequence))
            {
                InstrumentCommands commands = _instrumentProgrammer.GetInstrumentCommand(engineeringHandle, engineeringInstr);
                IToneGeneratorCommandData toneGeneratorData = commands.ToneGeneratorCommandFactory();
                IToneGeneratorFreqLevelData freqLevelData = toneGeneratorData.ToneFactory(frequency, pulsed);

                // The requested SPL level is converted to dBFS for this instrument at the given
                // frequency. The difference is passed along as the acoustic sensitivity. For
                // example, 80 dB SPL mapping to -20 dBFS gives a sensitivity of 100.
                double dbfs = engineeringInstr.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(level, frequency, true, true, true);
                double sensitivity = level - dbfs;

                freqLevelData.AcousticSensitivity = sensitivity;
                freqLevelData.LevelInDBFS = dbfs;
                freqLevelData.LevelInDBSPL = level;
                toneGeneratorData.InterStimulusInterval = interStimulusTime;
                toneGeneratorData.RampDuration = rampDuration;
                toneGeneratorData.ToneDuration = toneDuration;
                toneGeneratorData.ToneGeneratorFreqLevelData.Add(freqLevelData);

                toneGeneratorData.MinSequenceCount = minSeqCount;
                commands.StartAcousticToneSequence(toneGeneratorData);
            }
            else
            {
                throw new NotImplementedException("The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StartCustomToneSequence.");
            }
        }

        public void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed)
        {
            if (audiologyHandle == null)
            {
                return;
            }

            IAudiologyInstrument audiologyInstrument = ((HiaAudiologyInstrumentHandle)audiologyHandle).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            EngineeringInstrument engineeringInstr = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;

            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;
            IFirmwareCommands command = _instrumentProgrammer.GetFirmwareCommands(engineeringHandle);
            if (command.IsCommandSupported(FirmwareCommand.StartCustomToneSequence))
            {
                InstrumentCommands commands = _instrumentProgrammer.GetInstrumentCommand(engineeringHandle, engineeringInstr);
                IToneGeneratorCommandData toneGeneratorData = commands.ToneGeneratorCommandFactory();
                IToneGeneratorFreqLevelData freqLevelData = toneGeneratorData.ToneFactory(frequency, pulsed);

                // This uses the same conversion as the obsolete overload. For example, 70 dB SPL
                // at -30 dBFS gives a sensitivity of 100.
                double dbfs = engineeringInstr.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(level, frequency, true, true, true);
                double sensitivity = level - dbfs;

                freqLevelData.AcousticSensitivity = sensitivity;
                freqLevelData.LevelInDBFS = dbfs;
                freqLevelData.LevelInDBSPL = level;
                toneGeneratorData.InterStimulusInterval = interStimulusTime;
                // Unused parameter. No longer supported in newer instruments
                toneGeneratorData.RampDuration = TONE_RAMP_UP_DOWN_DURATION;
                // Unused parameter. No longer supported in newer instruments
                toneGeneratorData.ToneDuration = CONTINUOUS_TONE_PLAY;
                toneGeneratorData.ToneGeneratorFreqLevelData.Add(freqLevelData);

                toneGeneratorData.MinSequenceCount = minSeqCount;
                commands.StartAcousticToneSequence(toneGeneratorData);
            }
            else
            {
                throw new NotImplementedException("The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StartCustomToneSequence.");
            }
        }

        /// <summary>
        /// Generates a sine tone with a set frequency and level and progressive or regressive local control.  Yucky pattern used to avoid data pollution
        /// in Audiology.  Although SoundField expects a tone in dBSPL, it is optional when using
        /// the pulsed setting.  Expectations that we need track levels per frequency were not met and do not
        /// need to be met since we want to control where we are playing the tone, not guess at it.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="customTones"></param>
        public void GenerateCustomToneSequence(IAudiologyInstrumentHandle audiologyHandle, CustomToneSequence customTones)
        {
            throw new NotImplementedException("The firmware version of this hearing aid does not support this version of custom tone generation.");
        }

        /// <summary>
        /// Stops a tone sequence of the private param TONE.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyHandle"></param>
        /// <param name="engineeringHandle"></param>
        /// <param name="toneSequence"></param>
        public void StopCustomTone(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            EngineeringInstrument engineeringInstr = ((EngineeringInstrument)(HIAInstrument)audiologyInstrument);
            HiaAudiologyInstrumentHandle audiologyHandleHia = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle engineeringHandle = audiologyHandleHia.EngineeringHandle;

            IFirmwareCommands command = _instrumentProgrammer.GetFirmwareCommands(engineeringHandle);
            // The stop command is checked separately from the start command.
            if (command.IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
            {
                InstrumentCommands commands = _instrumentProgrammer.GetInstrumentCommand(engineeringHandle, engineeringInstr);
                commands.StopAcousticToneSequence();
            }
            else
            {
                throw new NotImplementedException("The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StopAcousticToneSequence.");
            }
        }

        /// <summary>
        /// Determines memory blocks needed to save and restore memory for upgrading or
        /// downgrading firmware
        /// </summary>
        /// <param name="aidOnWireState"> source instrument</param>
        /// <param name="dlFwConfig"> downloadable instrument configuration</param>
        /// <returns>a list of all memory blocks that must be saved to maintain operational 
        /// functionality after updating the firmware</returns>

        public FirmwareRestoreParameters FirmwareDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            FirmwareRestoreParameters memBlocksToRestore = new FirmwareRestoreParameters();

            bool breakDataForSpeedport = (aidOnWireState.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FW_1_2_2_1) == 0 &&
                dlFwConfig.CompareFWDefVersion(FWDefVersion.FW_1_2_2_1) > 0);

            if (breakDataForSpeedport)
            {
                memBlocksToRestore.Add(aidOnWireState.FirmwareData, MemoryTypeID.AgcNr);
                memBlocksToRestore.Add(aidOnWireState.FirmwareData, MemoryTypeID.EepromHardwareConfig);
                memBlocksToRestore.Add(aidOnWireState.FirmwareData, MemoryTypeID.AdaptationScaleFactors);
            }

            return memBlocksToRestore;
        }

        /// <summary>
        /// Acoustic compensation is performed at 1000hz, as per firmware documents.
        /// This effectively compensates for the "adder" that real time data needs, moving the level tuning to occur (nearly)
        /// completely in Firmware. 
        /// </summary>
        public IRealTimeData ApplyModelCorrectionsToRealTimeData(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, bool isSpeedPort)
        {
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;

            if (side != Side.Left && side != Side.Right)
            {
                throw new ArgumentException("Invalid side specified.");
            }

            //Apply the model..
            double[] receiverLevelCorrectedForCalibration = new double[uncorrectedRTD.BandLevels.Length];
            // The stability-margin values stay 0 unless the data is v2 or later, and they are
            // passed to the model in either case.
            double[] receiverLevelCorrectedForStabilityMargin = new double[uncorrectedRTD.BandLevels.Length];
            double microphoneSensitivityPlusHybridGainAtRefFrequency = _ProgrammingService.GetMicrophoneSensitivityAndHybridGainAtFirmwareLevelReferenceFrequency(side, engineeringInstrument);

            for (int i = 0; i < uncorrectedRTD.BandLevels.Length; i++)
            {
                double receiverCalibration = _ProgrammingService.GetReceiverCalibration(side, engineeringInstrument, i);
                double receiverSensitivity = _ProgrammingService.GetAverageReceiverSensitivity(side, audiologyInstrument, engineeringInstrument, i);
                double databaseValueWithoutCalibration = uncorrectedRTD.BandLevels[i] - receiverCalibration;
                // Each band has its receiver calibration removed, then the average receiver
                // sensitivity and a fixed 2.3 added. For example, a band level of 50 with
                // calibration 5 and sensitivity 10 gives 57.3.
                receiverLevelCorrectedForCalibration[i] = 2.3 + databaseValueWithoutCalibration + receiverSensitivity;
                if (uncorrectedRTD is IRealTimeData_v2)
                {
                    IRealTimeData_v2 realtime2 = (IRealTimeData_v2)uncorrectedRTD;
                    // The estimated input level is offset by 110, minus the input stage variance
                    // relative to the reference-frequency mic and hybrid gain. For example, an
                    // input of -60, variance 4 and reference 3 gives 49.
                    receiverLevelCorrectedForStabilityMargin[i] =
                        realtime2.EstimatedInputLevel[i]
                        + 110
                        - (_ProgrammingService.GetAverageInputStageVariance(side, engineeringInstrument, i) - microphoneSensitivityPlusHybridGainAtRefFrequency)
                        + 0;
                }
            }

            // The model receives both arrays and replaces the calibrated levels. The
            // stability-margin array is returned as it was computed.
            receiverLevelCorrectedForCalibration = audiologyInstrument.Model.ApplyCorrectionsForRealTimeData(receiverLevelCorrectedForStabilityMargin, receiverLevelCorrectedForCalibration);

            // The input level is shifted by the same 110 offset used for the stability margin. For
            // example, -40 becomes 70.
            double correctedInputLevelInFirmware = uncorrectedRTD.InputLevelInDbSpl + 110;

            bool[] correctedIsExpansionActive = _ProgrammingService.GetSynchronizedExpansionActiveState(audiologyInstrument, uncorrectedRTD.IsExpansionActive, currentMemoryIndex);

            //Expansion counts as active when at least two of the first three channels are in expansion.
            bool isExpansionActiveInMostChannels =
                (correctedIsExpansionActive[0] && correctedIsExpansionActive[1])
                || (correctedIsExpansionActive[0] && correctedIsExpansionActive[2])
                || (correctedIsExpansionActive[1] && correctedIsExpansionActive[2]);

            //Deliberately exclude noise managers like speech, noise, speech in noise, and channel noise.
            bool synchronizedOtherNoiseActive = _ProgrammingService.GetSynchronizedOtherNoiseActiveState(audiologyInstrument, uncorrectedRTD.IsOtherNoiseDetected, currentMemoryIndex);

            //RTD-3 prefers that when a model deems it speech "allowed", we allow the data to be directly conveyed.
            //In the versions before, we will evaluate optimizations and scale back which data is passed through.
            bool isSpeechAllowedInModel = false;
            bool pureModelSynchronizedSINActive = false;
            bool pureModelSynchronizedSpeechActive = false;
            bool pureModelSynchronizedSpeechActive2 = false;

            // Only v3 data reports speech states. For older data the speech flags stay false and
            // the expansion states are kept as they were.
            if (uncorrectedRTD is IRealTimeData_v3)
            {
                IRealTimeData_v3 optsToRTD = (IRealTimeData_v3)uncorrectedRTD;
                isSpeechAllowedInModel = isExpansionActiveInMostChannels
                    && (optsToRTD.IsSpeechDetected || optsToRTD.IsSpeechInNoiseDetected);

                if (!isSpeechAllowedInModel)
                {
                    pureModelSynchronizedSINActive = _ProgrammingService.GetSynchronizedSpeechInNoiseActiveState(audiologyInstrument, optsToRTD.IsSpeechInNoiseDetected, currentMemoryIndex);
                    pureModelSynchronizedSpeechActive = optsToRTD.IsSpeechDetected;
                    pureModelSynchronizedSpeechActive2 = _ProgrammingService.GetSynchronizedNoiseOnlyActiveState(audiologyInstrument, optsToRTD.IsNoiseOnlyDetected, currentMemoryIndex);

                    // When speech is not allowed, all expansion flags are cleared. As a result,
                    // the gain correction below yields zero for every channel.
                    correctedIsExpansionActive = new bool[correctedIsExpansionActive.Length];
                }
            }

            //If the model allows it, then we want to convey the gain confirms to the user. Else, zero out the non-adaptation data.
            double[] gainPerChannelCorrectedForExpansionActiveState = new double[uncorrectedRTD.GainPerChannel.Length];
            bool supportsGainCompositor = audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.GainCompositor);
            // With a gain compositor, corrected gains are produced only when speech is allowed.
            // Otherwise the array stays all zeros.
            if (!supportsGainCompositor || isSpeechAllowedInModel)
            {
                for (int i = 0; i < gainPerChannelCorrectedForExpansionActiveState.Length; i++)
                {
                    // An active channel's gain has its expansion threshold gain and volume control
                    // gain removed. For example, 20 minus 5 minus 3 gives 12. Inactive channels
                    // are zero.
                    if (correctedIsExpansionActive[i])
                    {
                        gainPerChannelCorrectedForExpansionActiveState[i] =
                            uncorrectedRTD.GainPerChannel[i]
                            - _ProgrammingService.GetGainAtExpansionThreshold(side, audiologyInstrument, engineeringInstrument, i, currentMemoryIndex)
                            - _ProgrammingService.GetVolumeControlGain(side, audiologyInstrument, currentMemoryIndex);
                    }
                    else
                    {
                        gainPerChannelCorrectedForExpansionActiveState[i] = 0;
                    }
                }
            }

            bool synchronizedWindNoiseActive = _ProgrammingService.GetSynchronizedWindNoiseActiveState(audiologyInstrument, uncorrectedRTD.IsWindNoiseDetected, currentMemoryIndex);
            bool synchronizedMachineNoiseActive = _ProgrammingService.GetSynchronizedMachineNoiseActiveState(audiologyInstrument, uncorrectedRTD.IsMachineNoiseDetected, currentMemoryIndex);

            //With the default update rate at wind/machine noise, we can eliminate the active states for external noises,
            // to not pollute the data in SpeechAllowed scenarios.
            if (supportsGainCompositor && isSpeechAllowedInModel)
            {
                synchronizedWindNoiseActive = false;
                synchronizedMachineNoiseActive = false;
            }

            // The output is sized from memory 0's channel clusters, not from the firmware's DSP
            // channel count.
            double[] adjustedAdaptationGainPerCluster = new double[audiologyInstrument.Memories[0].Channels.Count];
            double[] adjustedAdaptationGainPerChannel = new double[audiologyInstrument.Memories[0].Channels.Count];
            double[] adjustedGainPerChannel = new double[audiologyInstrument.Memories[0].Channels.Count];
            for (int i = 0; i < adjustedAdaptationGainPerCluster.Length; i++)
            {
                HIAChannelFrequency[] dspChannels = ((HIAChannel)audiologyInstrument.Memories[0].Channels[i]).DSPChannels;

                //If there is a 1:1 sync, simple housekeeping and pass though.
                if (dspChannels.Length == 1)
                {
                    adjustedAdaptationGainPerCluster[i] = gainPerChannelCorrectedForExpansionActiveState[dspChannels[0].ChannelIndex];
                    adjustedAdaptationGainPerChannel[i] = uncorrectedRTD.AdaptationGainPerChannel[dspChannels[0].ChannelIndex];
                    adjustedGainPerChannel[i] = uncorrectedRTD.GainPerChannel[dspChannels[0].ChannelIndex];
                }
                else
                {
                    //... else we need to map a 1:X to 1:Y relationship, by following the weighting-summation defined in the
                    // Composed Wide Dynamic Range Compression.
                    // Summary:
                    // G_eff = 20 * log(Sum( 10^(A_X/20) * f_X))
                    //Where f_X is the decimal percentage of the total bandwidth region, and A_X is the volume-corrected adjustment gain provided by the firmware.
                    //Then, by converting to linear, weighting, summation to a single frequency, then conversion to db,
                    //gain confirms are preserved during a size mismatch.
                    double effectiveGainPerCluster = 0d;
                    double effectiveAdaptationGainPerCluster = 0d;
                    double effectiveGainPerChannel = 0d;
                    // The weights are each DSP channel's share of the cluster bandwidth. They only
                    // sum to 1 if the DSP channels cover the cluster exactly.
                    double totalBW = audiologyInstrument.Memories[0].Channels[i].HighFrequency - audiologyInstrument.Memories[0].Channels[i].LowFrequency;
                    foreach (HIAChannelFrequency dspChannel in dspChannels)
                    {
                        double fx = (dspChannel.HighFrequency - dspChannel.LowFrequency) / totalBW;
                        // For example, with DSP channels 1000 to 2000 Hz at 0 dB and 2000 to 4000
                        // Hz at 6 dB in a 1000 to 4000 Hz cluster, the sum is 1/3 + 2/3 × 1.995 =
                        // 1.663, which is about 4.4 dB.
                        effectiveGainPerCluster += fx * Math.Pow(10, gainPerChannelCorrectedForExpansionActiveState[dspChannel.ChannelIndex] / 20);
                        effectiveAdaptationGainPerCluster += fx * Math.Pow(10, uncorrectedRTD.AdaptationGainPerChannel[dspChannel.ChannelIndex] / 20);
                        effectiveGainPerChannel += fx * Math.Pow(10, uncorrectedRTD.GainPerChannel[dspChannel.ChannelIndex] / 20);
                    }

                    // When every corrected gain is zero and the weights sum to 1, the log gives 0
                    // dB.
                    adjustedAdaptationGainPerCluster[i] = 20 * Math.Log10(effectiveGainPerCluster);
                    adjustedAdaptationGainPerChannel[i] = 20 * Math.Log10(effectiveAdaptationGainPerCluster);
                    adjustedGainPerChannel[i] = 20 * Math.Log10(effectiveGainPerChannel);
                }
            }

            // The result type matches the input version, and the v3 check must come first.
            if (uncorrectedRTD is IRealTimeData_v3)
            {
                return new RealTimeData_v3(
                    receiverLevelCorrectedForCalibration,
                    receiverLevelCorrectedForStabilityMargin,
                    correctedInputLevelInFirmware,
                    correctedIsExpansionActive,
                    adjustedAdaptationGainPerCluster,
                    uncorrectedRTD.DirectionalityWeighting,
                    uncorrectedRTD.IsOwnSpeechDetected,
                    synchronizedWindNoiseActive,
                    synchronizedMachineNoiseActive,
                    pureModelSynchronizedSINActive,
                    pureModelSynchronizedSpeechActive,
                    pureModelSynchronizedSpeechActive2,
                    synchronizedOtherNoiseActive,
                    adjustedAdaptationGainPerChannel,
                    adjustedGainPerChannel);
            }
            else if (uncorrectedRTD is IRealTimeData_v2)
            {
                return new RealTimeData_v2(
                    receiverLevelCorrectedForCalibration,
                    receiverLevelCorrectedForStabilityMargin,
                    correctedInputLevelInFirmware,
                    correctedIsExpansionActive,
                    adjustedAdaptationGainPerCluster,
                    uncorrectedRTD.DirectionalityWeighting,
                    uncorrectedRTD.IsOwnSpeechDetected,
                    synchronizedWindNoiseActive,
                    synchronizedMachineNoiseActive,
                    synchronizedOtherNoiseActive,
                    adjustedAdaptationGainPerChannel,
                    adjustedGainPerChannel);
            }
            else
            {
                return new RealTimeData(
                    receiverLevelCorrectedForCalibration,
                    correctedInputLevelInFirmware,
                    correctedIsExpansionActive,
                    adjustedAdaptationGainPerCluster,
                    uncorrectedRTD.DirectionalityWeighting,
                    uncorrectedRTD.IsOwnSpeechDetected,
                    synchronizedWindNoiseActive,
                     synchronizedMachineNoiseActive,
                    synchronizedOtherNoiseActive,
                    adjustedAdaptationGainPerChannel,
                    adjustedGainPerChannel);
            }
        }

        /// <summary>
        /// Gets the Digital Real Time Data from the instrument
        /// </summary>
        /// <param name="engineeringHandle"></param>
        /// <returns></returns>
        public IRealTimeData GetDigitalRealTimeData(InstrumentHandle engineeringHandle)
        {
            double[] rtData = _instrumentProgrammer.GetFirmwareMeasurements(engineeringHandle).GetDigitalRealTimeData();
            IRealTimeData rtd;
            //We assume v3 is newer than v2, so we will check in that order.

            if (_instrumentProgrammer.GetFirmwareMeasurements(engineeringHandle).IsMeasurementSupported(FirmwareMeasurement.DigitalOptimizationsRealtimeData))
            {
                // v3 support is checked first so that newer firmware is not parsed as v2.
                rtd = new RealTimeData_v3(rtData);
            }
            else if (_instrumentProgrammer.GetFirmwareMeasurements(engineeringHandle).IsMeasurementSupported(FirmwareMeasurement.RealtimeReceiverLevelData))
            {
                rtd = new RealTimeData_v2(rtData);
            }
            else
            {
                rtd = new RealTimeData(rtData);
            }

            return rtd;
        }

        /// <summary>
        /// Toggles real-time data on the instrument
        /// </summary>
        /// <param name="engineeringHandle"></param>
        /// <param name="turnOn"></param>
        public void ToggleRealTimeData(InstrumentHandle engineeringHandle, bool turnOn)
        {
            _instrumentProgrammer.GetFirmwareMeasurements(engineeringHandle).ToggleRealTimeData(turnOn);
        }

        static readonly ILog m_log = LogManager.GetLogger(typeof(RoxoProgrammingService));

        /// <summary>
        /// The default and fast sound-calibration settings written by
        /// SetSoundCalibrationInputLevelTimeConstants.
        /// </summary>
        private const double DefaultEnvironmentDetectionPowerTimeConstant = 7;
        private const double FastEnvironmentDetectionPowerTimeConstant = 3;
        private const double DefaultEnvironmentDetectionPowerLimit = 6;
        private const double FastEnvironmentDetectionPowerLimit = 2;

        public void GetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument,
            out double powerTimeConstantParameterValue, out double powerLimitParameterValue)
        {
                // A null instrument reports -1 for both values instead of throwing.
                if (audiologyInstrument == null)
                {
                    powerTimeConstantParameterValue = -1;
                    powerLimitParameterValue = -1;
                    return;
                }

                EngineeringInstrument engineeringInstr = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;
                // The time constant and the limit live in different transform memories, and
                // Restore and Set write them back to the same ones.
                powerTimeConstantParameterValue = engineeringInstr.GetParamValue(MemoryTypeID.FirstAcousticTransform,
                    Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.PowerTimeConstant, 0);
                powerLimitParameterValue = engineeringInstr.GetParamValue(MemoryTypeID.SecondAcousticTransform,
                    Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.PowerLimit, 0);
        }

        public void RestoreSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument,                
            double powerTimeConstantParameterValue, double powerLimitParameterValue)
        {
            HIAInstrument instr = (HIAInstrument)audiologyInstrument;
            instr.SetParamValue(MemoryTypeID.FirstAcousticTransform,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.PowerTimeConstant,
                0,
                powerTimeConstantParameterValue,
                false);
            instr.SetParamValue(MemoryTypeID.SecondAcousticTransform,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.PowerLimit,
                0,
                powerLimitParameterValue,
                false);
        }

        public void SetSoundCalibrationInputLevelTimeConstants(IAudiologyInstrument audiologyInstrument,
            SoundCalibrationInputLevelTimeConstants timeConstants)
        {
            HIAInstrument instr = (HIAInstrument)audiologyInstrument;

            double powerTimeConstantParameterValue = -1;
            double powerLimitParameterValue = -1;
            // An unknown enum value returns without changing either parameter.
            switch (timeConstants)
            {
                case SoundCalibrationInputLevelTimeConstants.Slow:
                    powerTimeConstantParameterValue = DefaultEnvironmentDetectionPowerTimeConstant;
                    powerLimitParameterValue = DefaultEnvironmentDetectionPowerLimit;
                    break;
                case SoundCalibrationInputLevelTimeConstants.Fast:
                    powerTimeConstantParameterValue = FastEnvironmentDetectionPowerTimeConstant;
                    powerLimitParameterValue = FastEnvironmentDetectionPowerLimit;
                    break;
                default:
                    return;
            }

            instr.SetParamValue(MemoryTypeID.FirstAcousticTransform,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.PowerTimeConstant,
                0,
                powerTimeConstantParameterValue,
                false);
            instr.SetParamValue(MemoryTypeID.SecondAcousticTransform,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.PowerLimit,
                0,
                powerLimitParameterValue,
                false);
        }

        /// <summary>
        /// Method is not used for Roxo based instruments
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="instrument"></param>
        /// <returns></returns>
        public List<object> SetSubjectiveSpaceTimeConstants(int memoryIndex, IAudiologyInstrument instrument)
        {
            throw new AudiologyException("Cannot use SubjectiveSpace for Roxo based instruments - SetSubjectiveSpaceTimeConstants");
        }

        /// <summary>
        /// Method is not used for Roxo based instruments
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="timeConstantsToRestore"></param>
        public void RestoreSubjectiveSpaceTimeConstants(IAudiologyInstrument instrument, List<object> timeConstantsToRestore)
        {
            throw new AudiologyException("Cannot use SubjectiveSpace for Roxo based instruments - RestoreSubjectiveSpaceTimeConstants");
        }

        /// <summary>
        /// Aids will have a fixed number of BLE pairs supported.  This method queries the aid and returns the count.
        /// </summary>
        /// <param name="audiologyHandle">The audiology instrument handle of the attached aid.</param>
        /// <param name="audiologyInstrument">The audiology instrument being programmed.</param>
        /// <returns></returns>
        public int GetBLEPairCount(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            throw new AudiologyException("BLE is not valid for Roxo based instruments - GetBLEPairCount");
        }

        /// <summary>
        /// Clears all entries in the instrument BLEPairing table that have a corresponding entry of 0 in the 
        /// value808 array
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        /// <param name="value808"></param>
        public void ClearInvalidBLEPairs(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, ulong value808)
        {
            throw new AudiologyException("BLE is not valid for Roxo based instruments - ClearInvalidBLEPairs");
        }

        /// <summary>
        /// Some pairings in the BLE pairing list may appear not valid or duplicated.  This method will 
        /// clear the invalid pairings.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        /// <returns></returns>
        public int CheckAndFixInvalidBLEPairingData(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            throw new AudiologyException("BLE is not valid for Roxo based instruments - CheckAndFixInvalidBLEPairingData");
        }

        /// <summary>
        /// Some field fixes are required to be performed during the fitting process as a memory write.  On a per-
        /// client/device basis the data will need to be written.  For example, reset log all, or apply acoustic
        /// offsets.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        public void ApplyFieldFixesRequiringRawMemoryWrites(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            //This method is not called for Roxo architecture instruments.
        }

        /// <summary>
        /// When an instrument is opened (via package), the engineering handle is passed in to the business logic. This is typically when the applicaton would apply certain jeg configurations such as
        /// FBC, OSPL90, or added logging to the instrument.
        /// </summary>
        public virtual void OnAidDetected(InstrumentHandle handle)
        {
        }

        /// <summary>
        /// This method would be called before a memory is activated for customer programs that need to do something custom.
        /// </summary>
        public virtual void OnBeforeMemoryActivated(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex)
        {
        }

        /// <summary>
        /// This method would be called after a memory is activated for customer programs that need to do something custom.
        /// </summary>
        public virtual void OnAfterMemoryActivated(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, int memoryIndex)
        {
        }

        /// <summary>
        /// This method would be called before fitting data is written to instrument for customer programs that need to do something custom.
        /// </summary>
        public virtual void OnBeforeWrite(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
        }

        /// <summary>
        /// This method would be called after fitting data is written to instrument for customer programs that need to do something custom.
        /// </summary>
        public virtual void OnAfterWrite(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
        }

        /// <summary>
        /// Determines memory blocks needed to save and restore memory for upgrading or
        /// downgrading firmware
        /// </summary>
        /// <param name="aidOnWireState"> source instrument</param>
        /// <param name="dlFwConfig"> downloadable instrument configuration</param>
        /// <returns>a list of all memory blocks that must be saved to maintain operational 
        /// functionality after updating the firmware</returns>

        public FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            FirmwareRestoreParameters memBlocksToRestore = new FirmwareRestoreParameters();

            // BleAdvanceMics is restored with 0 when it is not found.
            // RestoreAcrossBreakingFirmware is false for this parameter.
            memBlocksToRestore.Add(new RestoreParameter()
            {
                ContainingMemory = MemoryTypeID.RamFuncVarControl,
                BreakingFirmwareValue = 0,
                NotFoundValue = 0d,
                ParamInformation = new KeyValuePair<Zenrovio.Hia.Engineering.Firmware.ParamIdentifier, int>(Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.BleAdvanceMics, 0),
                RestoreAcrossBreakingFirmware = false,
                SourceFirmwareData = aidOnWireState.FirmwareDefinition
            });

            //We restore the identity MDA between different variants of different firmware versions since they may contain custom housings (we assume IO speedport contains test box hardware)
            memBlocksToRestore.Add(aidOnWireState.FirmwareData, MemoryTypeID.EepromEngineeringIdentity, false);

            return memBlocksToRestore;
        }

        /// <summary>
        /// Get the wireless aid statistics for the aid - A routine written specifically to read out the aid's counters and stats.
        /// </summary>
        /// <param name="audiologyInstrumentHandle"></param>
        /// <param name="audiologyInstrument"></param>
        /// <param name="aidAddress"></param>
        public XmlDocument GetWirelessAidStatistics(IAudiologyInstrumentHandle audiologyInstrumentHandle, IAudiologyInstrument audiologyInstrument, string aidAddress) 
        {
            // Statistics are always an empty document for this family.
            return new XmlDocument();
        }
    }
    #endregion
}
