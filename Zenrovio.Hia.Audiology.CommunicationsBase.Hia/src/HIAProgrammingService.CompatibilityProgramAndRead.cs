using System;
using System.Diagnostics;
using System.Linq;

using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Data;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Communications;
using System.Globalization;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using HybridIdNotFoundException = Zenrovio.Hia.Engineering.FirmwareCommunications.HybridIdNotFoundException;
using DBVersion = Zenrovio.Hia.Audiology.Data.DBVersion;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Determines the programing service to use  by the wire's actual FirmwareID and PlatformID
        /// </summary>
        internal IFirmwareProgrammingService GetFirmwareProgrammingService(int PlatformID, int FirmwareID)
        {

            #region Determine the Firmware based off the platformID

            // Platform 12 maps to one service for every firmware ID. Each service is created the
            // first time it is asked for and kept in its field, so later calls for the same family
            // return that same instance. Each one gets this object and the shared
            // `_instrumentProgrammer`.
            if (PlatformID == 12)
            {
                if (this._RoxoProgrammingService == null)
                {
                    this._RoxoProgrammingService = new RoxoProgrammingService(this, this._instrumentProgrammer);
                }
                return this._RoxoProgrammingService;
            }
            // On platform 5 the firmware ID chooses the family. For example, firmware 6 gives the
            // Charleston service, firmware 11 gives Geneva Gecko, and firmware 4 matches no list
            // and reaches the throw below.
            if (PlatformID == 5)
            {
                if (FirmwareID == 1 || FirmwareID == 2 ||
                    FirmwareID == 5 || FirmwareID == 30)
                {
                    if (this._TatraProgrammingService == null)
                    {
                        this._TatraProgrammingService = new TatraProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._TatraProgrammingService;
                }
                if (FirmwareID == 3 || FirmwareID == 6 ||
                    FirmwareID == 7 || FirmwareID == 9)
                {
                    if (this._CharlestonProgrammingService == null)
                    {
                        this._CharlestonProgrammingService = new CharlestonProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._CharlestonProgrammingService;
                }
                if (FirmwareID == 11)
                {
                    if (this._GenevaGeckoProgrammingService == null)
                    {
                        this._GenevaGeckoProgrammingService = new GenevaGeckoProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._GenevaGeckoProgrammingService;
                }
                // Unlisted firmware IDs on platform 5 throw here instead of falling through to the
                // platform checks that follow.
                throw new HybridIdNotFoundException("Invalid Firmware ID with Platform ID 5 (Tatra) - FirmwareID -> " + FirmwareID);
            }
            // On platform 6 the same firmware numbers mean different families than on platform 5.
            // Firmware 11 gives Florence here but Geneva Gecko on platform 5, and firmware 5 gives
            // Tatra2 here but Tatra there.
            if (PlatformID == 6)
            {
                if (FirmwareID == 10 || FirmwareID == 11)
                {
                    if (this._FlorenceProgrammingService == null)
                    {
                        this._FlorenceProgrammingService = new FlorenceProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._FlorenceProgrammingService;
                }
                if (FirmwareID == 12)
                {
                    if (this._GenevaProgrammingService == null)
                    {
                        this._GenevaProgrammingService = new GenevaProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._GenevaProgrammingService;
                }
                if (FirmwareID == 20)
                {
                    if (this._InnsbruckProgrammingService == null)
                    {
                        this._InnsbruckProgrammingService = new InnsbruckProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._InnsbruckProgrammingService;
                }
                // Firmware 14, 15 and 21 share the Istanbul service. Lists on one platform do not
                // overlap, so the order of these checks does not change the result.
                if (FirmwareID == 14 || FirmwareID == 15 ||
                    FirmwareID == 21)
                {
                    if (this._IstanbulProgrammingService == null)
                    {
                        this._IstanbulProgrammingService = new IstanbulProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._IstanbulProgrammingService;
                }
                if (FirmwareID == 4 || FirmwareID == 5 ||
                    FirmwareID == 7 || FirmwareID == 31)
                {
                    if (this._Tatra2ProgrammingService == null)
                    {
                        this._Tatra2ProgrammingService = new Tatra2ProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._Tatra2ProgrammingService;
                }
                // A platform 6 firmware ID outside every list above, such as 13, throws rather
                // than getting a default service.
                throw new HybridIdNotFoundException("Invalid Firmware ID with Platform ID 6 (Tatra2) - FirmwareID -> " + FirmwareID);
            }
            // Platform 7 does not look at the firmware ID.
            if (PlatformID == 7)
            {
                if (this._HonoluluProgrammingService == null)
                {
                    this._HonoluluProgrammingService = new HonoluluProgrammingService(this, this._instrumentProgrammer);
                }
                return this._HonoluluProgrammingService;
            }
            // Platform 8 has two explicit ranges. Firmware 0 to 3 gives Tesla, and 12, 13 and 15
            // to 18 give Tesla Napa. Firmware 14, for example, throws below.
            if (PlatformID == 8)
            {
                if (FirmwareID == 0 || FirmwareID == 1 ||
                        FirmwareID == 2 || FirmwareID == 3)
                {
                    if (this._TeslaProgrammingService == null)
                    {
                        this._TeslaProgrammingService = new TeslaProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._TeslaProgrammingService;
                }
                else if (FirmwareID == 12 || FirmwareID == 13
                    || FirmwareID == 15 || FirmwareID == 16
                    || FirmwareID == 17 || FirmwareID == 18)
                {
                    if (this._teslaNapaProgrammingService == null)
                    {
                        this._teslaNapaProgrammingService = new TeslaNapaProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._teslaNapaProgrammingService;
                }
                throw new HybridIdNotFoundException("Invalid Firmware ID with Platform ID 8 (Tesla) - FirmwareID -> " + FirmwareID);
            }
            // On platform 9, only firmware 4 selects Turing Napa and every other ID selects
            // London. Because of the else-if, when London already exists the creation is skipped
            // and the cached instance is returned from the line after.
            if (PlatformID == 9)
            {
                if (FirmwareID == 4)
                {
                    if (_turingNapaProgrammingService == null)
                    {
                        _turingNapaProgrammingService = new TuringNapaProgrammingService(this, this._instrumentProgrammer);
                    }
                    return _turingNapaProgrammingService;
                }
                else if (this._LondonProgrammingService == null)
                {
                    this._LondonProgrammingService = new LondonProgrammingService(this, this._instrumentProgrammer);
                }
                return this._LondonProgrammingService;
            }
            // Platform 10 never throws. Firmware 6, 7 and 10 give Quebec, 12 and 13 give Tulum,
            // and any other ID, such as 0 or 99, gives Paris.
            if (PlatformID == 10)
            {
                if (FirmwareID == 6 || FirmwareID == 7 || FirmwareID == 10)
                {
                    if (this._faradayQuebecProgrammingService == null)
                    {
                        this._faradayQuebecProgrammingService = new FaradayQuebecProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._faradayQuebecProgrammingService;
                }
                if (FirmwareID == 12 || FirmwareID == 13)
                {
                    if (this._faradayTulumProgrammingService == null)
                    {
                        this._faradayTulumProgrammingService = new FaradayTulumProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._faradayTulumProgrammingService;
                }
                else
                {
                    if (this._faradayParisProgrammingService == null)
                    {
                        this._faradayParisProgrammingService = new FaradayParisProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._faradayParisProgrammingService;
                }
            }
            // Platform 11 never throws either. Firmware 6 and 7 give Tulum, and every other ID
            // gives Quebec.
            if (PlatformID == 11)
            {
                if (FirmwareID == 6 || FirmwareID == 7)
                {
                    if (this._hopperTulumProgrammingService == null)
                    {
                        this._hopperTulumProgrammingService = new HopperTulumProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._hopperTulumProgrammingService;
                }
                else
                {
                    if (this._hopperQuebecProgrammingService == null)
                    {
                        this._hopperQuebecProgrammingService = new HopperQuebecProgrammingService(this, this._instrumentProgrammer);
                    }
                    return this._hopperQuebecProgrammingService;
                }
            }

            // Reached only for platform IDs outside 5 through 12, for example 4 or 13. The message
            // is formatted with the invariant culture.
            throw new HybridIdNotFoundException(string.Format(CultureInfo.InvariantCulture, "Only Platform IDs 12 (Roxo), 5 (Tatra), 6 (Tatra2), 7 (Morse), 8 (Tesla), 9 (Turing) and 10 (Faraday) are supported. PlatformID = {0}", PlatformID));
            #endregion


        }

        /// <summary>
        /// Reads the product catalog database version from the audiology data layer and stores its
        /// `VersionID` in the instrument's Calculated2 memory. Firmware at the Florence version or
        /// higher uses the dedicated Florence parameter at 0. Older firmware uses the shared
        /// MDA_Mfg_PC_Version parameter at 11. If the data layer cannot be created, only an error
        /// is logged and the instrument is left unchanged.
        /// </summary>
        internal void BrandProductCatalogDatabaseVersion(HIAInstrument hiaInstrument)
        {
            // Get the audiology database access layer
            AudiologyDataFactory dataFactory = new AudiologyDataFactory();
            // The factory is keyed by the interface's type name. The `as` cast leaves `adi` null
            // when the created object does not implement the interface, which sends the method to
            // the logging branch.
            IAudiologyGeneralData adi = dataFactory.Create(typeof(IAudiologyGeneralData).Name) as IAudiologyGeneralData;
            if (adi != null)
            {
                DBVersion productCatalogDatabaseVersion = adi.GetDatabaseVersion();
                if (HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(hiaInstrument))
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Calculated2, ParamIdentifier.FlorenceMfgPcVersion, 0, productCatalogDatabaseVersion.VersionID);
                }
                else
                {
                    // `BrandManufacturingParameterSetVersion` writes the same parameter with 10 in
                    // this position. Keeping 11 here stops the two brandings from landing on the
                    // same value on pre-Florence firmware.
                    hiaInstrument.SetParamValue(MemoryTypeID.Calculated2, ParamIdentifier.MDA_Mfg_PC_Version, 11, productCatalogDatabaseVersion.VersionID);
                }
            }
            else
            {
                m_log.Error("Unable to access the data access layer to get the database version for  ParameterSetVersion - MFG");
            }
        }

        /// <summary>
        /// Looks up the manufacturing parameter-set version for the instrument's
        /// `AudiologyInstrumentConfig` and stores it in Calculated2 memory. It branches on the
        /// Florence firmware check the same way `BrandProductCatalogDatabaseVersion` does, so the
        /// two methods write the same pair of parameter families.
        /// </summary>
        internal void BrandManufacturingParameterSetVersion(HIAInstrument hiaInstrument)
        {
            // Get the audiology database access layer
            AudiologyDataFactory dataFactory = new AudiologyDataFactory();
            IAudiologyParametersData ap = dataFactory.Create(typeof(IAudiologyParametersData).Name) as IAudiologyParametersData;
            // The config is read from the instrument definition before the data-layer check, so a
            // definition is needed even when the lookup later fails.
            AudiologyInstrumentConfig audiologyInstrumentConfig = hiaInstrument.Definition.AudiologyInstrumentConfig;
            if (ap != null)
            {
                int mfgParameterSetVersionID = ap.GetManufacturingParameterSetVersion(audiologyInstrumentConfig);
                if (HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(hiaInstrument))
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Calculated2, ParamIdentifier.FlorenceMfgParamSetVersion, 0, mfgParameterSetVersionID);
                }
                else
                {
                    // Pre-Florence firmware keeps this version at 10 of MDA_Mfg_PC_Version, next
                    // to the catalog database version that is written at 11.
                    hiaInstrument.SetParamValue(MemoryTypeID.Calculated2, ParamIdentifier.MDA_Mfg_PC_Version, 10, mfgParameterSetVersionID);
                }
            }
            else
            {
                m_log.Error("Unable to access the data access layer to get the parameterset version for ManufacturingParamSetVersion: ParameterSetVersion - BestFit.");
            }
        }
        /// <summary>
        /// Programs the engineering memory for the given firmwareDefinition with buffer.
        /// </summary>
        /// <param name="engineeringInstrument">The instrument for which programing is to be done</param>
        /// <param name="memoryBlockDef">The memory block definition for which the data must be programmed.</param>
        /// <param name="buffer">The data buffer.</param>
        internal void SetFirmwareDefinitionData(EngineeringInstrument engineeringInstrument, MemoryTypeID memoryBlockDef, byte[] buffer)
        {
            // Set the fitting range definition
            IMemoryBlockData memBlockDef = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(memoryBlockDef) as IMemoryBlockData;

            // `CreateOrFind` gives the block for the requested memory type. The `as` cast yields
            // null if that block is not `IMemoryBlockData`, and that case is reported as a
            // `NullReferenceException` before any write happens.
            if (memBlockDef == null)
            {
                throw new NullReferenceException("Memory block def is null.");
            }

            // `IMemoryBlockData` is assignable to `IByteBuffer` without a cast, so the block is
            // written through its byte-buffer view.
            IByteBuffer bfMemBlockDef = memBlockDef;
            // The second argument 0 places the caller's buffer at the start of the block.
            bfMemBlockDef.Write(buffer, 0);
        }

        /// <summary>
        /// This method is invoked whenever you have an instrument that was read from the wire that
        /// you want to now use to program another instrument with. To illustrate when you read an instrument
        /// from the wire you have a handle to this instrument: audiologyHandle (IAudiologyInstrumentHandle).
        /// You may then modify one or more parameters on this instrument and program it back to the wire, or you
        /// may instead wish to program a new instrument built from the stock builder to the wire.
        /// 
        /// Calling this method with a new instrument to be programmed (audiologyInstrument) and the handle
        /// to the previously read aid is equivalent to bonding a new piece of firmware to the previously read instrument.
        /// You do this bonding by replacing the firmware definition of the audiologyHandle with the firmware definition of the
        /// audiologyInstrument.
        /// 
        /// </summary>
        /// <param name="audiologyInstrument">The instrument to be attached.</param>
        /// <param name="instrumentHandle">The instrument handle for which the new instrument is to be attached.</param>
        public void AttachInstrument(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument, IAudiologyInstrumentHandle instrumentHandle)
        {
            // A handle of another implementation fails this cast with `InvalidCastException`
            // before any compatibility check runs.
            HiaAudiologyInstrumentHandle audiologyHandle = (HiaAudiologyInstrumentHandle)instrumentHandle;

            Zenrovio.Hia.Audiology.Definition.IFirmwareConfiguration fwConfig1;
            Zenrovio.Hia.Audiology.Definition.IFirmwareConfiguration fwConfig2;
            // Wraps the engineering firmware config read from the wire in an audiology-level
            // configuration, so it can be compared with the built instrument's `FirmwareConfig`
            // through the same interface.
            Zenrovio.Hia.Audiology.Definition.IFirmwareConfiguration G2 = new Zenrovio.Hia.Audiology.InstrumentBase.Hia.HiaFirmwareConfiguration(audiologyHandle.EngineeringHandle.FirmwareConfig);

            fwConfig1 = G2;
            fwConfig2 = audiologyInstrument.FirmwareConfig;

            // This check runs before any assignment to the handle, so an incompatible pair leaves
            // the handle exactly as it was read. The message carries both firmware configs and
            // both instrument configs.
            if (!fwConfig1.IsCompatibleWith(fwConfig2))
            {
                String exception = "FirmwareConfig of the connected instrument (" + fwConfig1.ToString() + ") must match the FirmwareConfig of the passed-in instrument (" + fwConfig2.ToString() + ").";
                // The connected instrument's config is taken through the handle's
                // `FirmwareDefinitionSupport`, not through the handle's own engineering data.
                exception += "\nConnected Instrument: " + audiologyHandle.FirmwareDefinitionSupport.AudiologyInstrument.Definition.AudiologyInstrumentConfig.ToString();
                exception += "\nPassed-in Instrument: " + audiologyInstrument.Definition.AudiologyInstrumentConfig.ToString();
                throw new Exception(exception);
            }

            // Once we pass the compatibility check everything about the built instrument gets applied to the handle except
            // for the IdentityMda. Because we pass a built stock instrument, the identityMDA will have to be overwritten.
            // This allows us to apply-to-wire any instrument (facets) we want with any build, because we are explicitly taking over
            // all aspects of the hia portion of the instrument.
            // NOTE: this is also true of the AudiologyIdentity.
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;
            // From here on, the handle uses the built instrument's firmware data and engineering
            // identity for later reads and writes.
            audiologyHandle.FirmwareData = engineeringInstrument.FirmwareData;
            audiologyHandle.EngineeringIdentity = engineeringInstrument.EngineeringInstrumentIdentity;

         


            // ONLY apply fw config changes if there is a difference.
            // fwConfig1 from the audiologydHandle which was the instrument obtained from the wire.
            // fwConfig2 from the audiologyInstrument is the built instrument to be programmed to
            // the wire.
            bool shallApply = true;
            // When both configs exist, a replacement is built from the wire's firmware ID,
            // breaking version, platform ID and platform version, plus the built instrument's
            // fitting-compatible version and database version. That replacement is then compared
            // with the built config using `FirmwareConfig`'s `!=` operator.
            if (audiologyHandle.EngineeringHandle.FirmwareConfig != null && engineeringInstrument.FirmwareData.FirmwareConfig != null)
            {
                var fc2 = engineeringInstrument.FirmwareData.FirmwareConfig;
                var fc1 = audiologyHandle.EngineeringHandle.FirmwareConfig;
                var replacmentConfig = new FirmwareConfig();
                replacmentConfig.FirmwareID = fc1.FirmwareID;
                replacmentConfig.FittingBreakingVersion = fc1.FittingBreakingVersion;
                replacmentConfig.FittingCompatibleVersion = fc2.FittingCompatibleVersion;
                replacmentConfig.FirmwareDatabaseVersion = fc2.FirmwareDatabaseVersion;
                replacmentConfig.PlatformID = fc1.PlatformID;
                replacmentConfig.PlatformVersion = fc1.PlatformVersion;

                // A result of false keeps the wire's config on the engineering handle. If either
                // config is null, `shallApply` stays true and the built config is applied
                // unconditionally.
                shallApply = replacmentConfig != fc2;
                
            }


            if (shallApply)
            {
                // Replaces the engineering handle's config with the built instrument's own config
                // object.
                audiologyHandle.EngineeringHandle.FirmwareConfig = engineeringInstrument.FirmwareData.FirmwareConfig;
            }
        }

        /// <summary>
        /// Returns true if the indicated instrument is on the same platform as the connected aid
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="instrumentToTest"></param>
        /// <returns></returns>
        public bool IsPlatformCompatbile(Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyHandle, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrumentToTest)
        {
            // Compares only the platform part of the configs. It uses `PlatformEqual` between the
            // tested instrument's config and the config `GetFirmwareConfiguration` reports for the
            // connected handle.
            bool retVal = instrumentToTest.FirmwareConfig.PlatformEqual(this.GetFirmwareConfiguration(audiologyHandle));
            return retVal;
        }

        /// <summary>
        /// Turns a false result from `IsPlatformCompatbile` into a
        /// `PlatformNotCompatibleException`. The message is built for the programmer side passed
        /// in.
        /// </summary>
        public void PlatformMustBeCompatible(Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle connectedAidHandle, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrumentToTest, Side programmerSide)
        {
            if (!this.IsPlatformCompatbile(connectedAidHandle, instrumentToTest))
            {
                throw new PlatformNotCompatibleException(PlatformNotCompatibleException.DefaultErrMsg(programmerSide));
            }
        }

        /// <summary>
        /// Converts a firmware version to its platform through
        /// `EngineeringInstrument.FirmwareToPlatformVersion`. Both the platform ID and the revision
        /// must equal the wire config. For example, platform 6 on both sides still throws if the
        /// revision differs from `PlatformVersion`.
        /// </summary>
        protected void PlatformMustBeCompatible(Zenrovio.Hia.Engineering.FirmwareVersion firmwareVersion, Zenrovio.Hia.Engineering.Firmware.FirmwareConfig fwConfigAidOnWire, Side programmerSide)
        {
            var platform = EngineeringInstrument.FirmwareToPlatformVersion(firmwareVersion);

            if ((platform.PlatformID != fwConfigAidOnWire.PlatformID) ||
                (platform.PlatformRevisionID != fwConfigAidOnWire.PlatformVersion))
            {
                throw new PlatformNotCompatibleException(PlatformNotCompatibleException.DefaultErrMsg(programmerSide));
            }


        }
        /// <summary>
        /// Both the handle and the identity MDA must be non-null, which means identification has
        /// already run. The engineering instrument IDs are compared first, then the audiology
        /// identity fields one by one. The method returns false at the first mismatch, logs only
        /// that field at debug level, and returns true only if every compared field matches.
        /// </summary>
        public bool IsInstrumentCompatible(Side side, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument, Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyInstrumentHandle, Zenrovio.Hia.Audiology.Instrument.IAudiologyIdentityMda audiologyInstrumentMda)
        {
            if ((audiologyInstrumentHandle == null) || (audiologyInstrumentMda == null))
            {
                throw new AudiologyException("You must Identify the instrument before checking for compatibility");
            }

            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;

            // The handle's engineering identity must be a
            // `ManufacturableEngineeringIdentityMdaV1`. Otherwise `iden1` is null and reading
            // `EngineeringInstrumentID` on the next line throws.
            ManufacturableEngineeringIdentityMdaV1 iden1 = hiaHandle.EngineeringIdentity as ManufacturableEngineeringIdentityMdaV1;
            int physicalInstrumentId = iden1.EngineeringInstrumentID;

            HIAInstrument hiaInstrument = (HIAInstrument)audiologyInstrument;
            // Reusing `iden1` is harmless because the wire's ID has already been copied into
            // `physicalInstrumentId`. The built instrument's identity must also be the V1
            // manufacturable type.
            iden1 = hiaInstrument.EngineeringInstrument.EngineeringInstrumentIdentity as ManufacturableEngineeringIdentityMdaV1;
            int expectedInstrumentId = iden1.EngineeringInstrumentID;

            if (physicalInstrumentId != expectedInstrumentId)
            {

                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - EngineeringInstrumentID Failed - Wire = {0}, Attaching = {1}", physicalInstrumentId, expectedInstrumentId));

                return false;
            }

            // Both identities are cast hard to V1. A non-V1 identity throws `InvalidCastException`
            // here instead of returning false.
            IAudiologyIdentityMdaV1 iden2 = (IAudiologyIdentityMdaV1)audiologyInstrumentMda;
            IAudiologyIdentityMdaV1 iden3 = (IAudiologyIdentityMdaV1)audiologyInstrument.IdentityMDA as IAudiologyIdentityMdaV1;


            // Fields are compared in this order: product family, style, matrix gain, matrix peak
            // output, matrix slope (sometimes), design group, and circuit feature package.
            if (iden2.ProductFamilyId != iden3.ProductFamilyId)
            {

                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - ProductFamilyId Failed - Wire = {0}, Attaching = {1}", iden2.ProductFamilyId, iden3.ProductFamilyId));

                return false;
            }

            if (iden2.StyleId != iden3.StyleId)
            {

                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - StyleId Failed - Wire = {0}, Attaching = {1}", iden2.StyleId, iden3.StyleId));

                return false;
            }

            if (iden2.MatrixGain != iden3.MatrixGain)
            {

                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - MatrixGain Failed - Wire = {0}, Attaching = {1}", iden2.MatrixGain, iden3.MatrixGain));

                return false;
            }

            if (iden2.MatrixPeakOutput != iden3.MatrixPeakOutput)
            {

                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - MatrixPeakOutput Failed - Wire = {0}, Attaching = {1}", iden2.MatrixPeakOutput, iden3.MatrixPeakOutput));

                return false;
            }

            // Matrix slope is skipped only when the built instrument's config supports audiology
            // identity V2 and its identity is V2. For example, with a V2-capable config and a V2
            // identity, different slopes still give true if every other field matches.
            if (!audiologyInstrument.Definition.AudiologyInstrumentConfig.SupportsAudiologyIdentityV2() ||
                !(iden3 is IAudiologyIdentityMdaV2))
            {
                if (iden2.MatrixSlope != iden3.MatrixSlope)
                {

                    m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - MatrixSlope Failed - Wire = {0}, Attaching = {1}", iden2.MatrixSlope, iden3.MatrixSlope));

                    return false;
                }
            }

            if (iden2.DesignGroupId != iden3.DesignGroupId)
            {

                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - DesignGroupId Failed - Wire = {0}, Attaching = {1}", iden2.DesignGroupId, iden3.DesignGroupId));

                return false;
            }

            if (iden2.CircuitFeaturePackageId != iden3.CircuitFeaturePackageId)
            {

                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "IsInstrumentCompatible() - CircuitFeaturePackageId Failed - Wire = {0}, Attaching = {1}", iden2.CircuitFeaturePackageId, iden3.CircuitFeaturePackageId));

                return false;
            }

            // Every compared field matched, so the built instrument can be attached to the wire
            // instrument.
            return true;

        } // End - IsInstrumentCompatible


        /// <summary>
        /// Builds a fresh instrument from the identity and fitting MDA and writes the fitting MDA's
        /// buffer into both its Surelock and Fitting blocks. It then sends only those two memory
        /// types to the wire through the handle's engineering handle, and no other memory on the
        /// device is written by this method.
        /// </summary>
        public void Program(Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyHandle, Zenrovio.Hia.Audiology.Instrument.IAudiologyIdentityMda audiologyInstrumentIdentity, Zenrovio.Hia.Audiology.Instrument.IFittingMda fittingMDA)
        {
            try
            {
                // Set the memory definitions based on the specified instrument configuration
                HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle inner = hiaHandle.EngineeringHandle;
                // Checks for a missing engineering handle before anything is built or written.
                if (inner == null)
                {
                    throw new System.ArgumentException("Invalid argument: Expected InnerHandle to be type 'InstrumentHandle'.");
                }
                // The instrument config is derived from the identity together with the fitting
                // MDA, so the built instrument matches what the fitting describes.
                var audiologyInstrumentConfig = Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(audiologyInstrumentIdentity, fittingMDA);

                Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument = Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBuilder.CreateInstrument(audiologyInstrumentConfig, null, true);

                // The built instrument must be an `HIAInstrument`, and the double cast gets the
                // `EngineeringInstrument` whose firmware data holds the memory blocks.
                EngineeringInstrument designInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;

                // Program the Surelock MDA on the designInstrument.
                IMemoryBlockData memBlockDef = designInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MDA_Surelock) as IMemoryBlockData;
                IByteBuffer bfMemBlockDef = memBlockDef;
                // Surelock and Fitting receive the same `fittingMDA.GetBuffer()` bytes, each
                // written from offset 0 of its block.
                bfMemBlockDef.Write(fittingMDA.GetBuffer(), 0);

                // Program the Fitting MDA on the designInstrument.
                memBlockDef = designInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MDA_Fitting) as IMemoryBlockData;
                bfMemBlockDef = memBlockDef;
                bfMemBlockDef.Write(fittingMDA.GetBuffer(), 0);

                // Just program the fitting registers to the wire.
                this._instrumentProgrammer.Write(inner, designInstrument.FirmwareData, MemoryTypeID.MDA_Surelock, true, true);
                // Surelock is written to the wire before Fitting, and both writes use the same two
                // flag values.
                this._instrumentProgrammer.Write(inner, designInstrument.FirmwareData, MemoryTypeID.MDA_Fitting, true, true);
            }
            catch (EngineeringException ex)
            {
                // Converts the engineering-layer failure into the audiology exception the mapper
                // produces. Nothing after the write calls runs on this path.
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        /// <summary>
        /// Checks that the handle has an engineering handle, firmware data and an engineering
        /// identity. It then asks the handle's `FirmwareDefinitionSupport` for a read transaction
        /// and reads it from the device at once. The same transaction object is returned so the
        /// caller can re-read it or check it later.
        /// </summary>
        public IInstrumentReadTransaction ReadAndCreateTransaction(IAudiologyInstrumentHandle audiologyHandle, ReadTransactionInstructions readInstructions)
        {
            InstrumentReadTransaction hiaReadTransaction = null;
            try
            {
                HiaAudiologyInstrumentHandle audiologyHandleNative = (HiaAudiologyInstrumentHandle)audiologyHandle;
                IFirmwareData firmwareDefinition = audiologyHandleNative.FirmwareData;
                InstrumentHandle instrumentHandle = audiologyHandleNative.EngineeringHandle;
                

                if (instrumentHandle == null)
                {
                    throw new AudiologyException("invalid instrumentHandle for HIAProgrammingService_ReadAndCreateTransaction");
                }

                // Firmware data is checked before the identity, so a handle missing both reports
                // the firmware-definition message.
                if (audiologyHandleNative.FirmwareData == null)
                {
                    throw new AudiologyException("invalid firmwareDefinition for HIAProgrammingService_ReadAndCreateTransaction");
                }
                else if (audiologyHandleNative.EngineeringIdentity == null)
                {
                    throw new AudiologyException("invalid innerIdentity for HIAProgrammingService_ReadAndCreateTransaction");
                }

                // The transaction must be an `InstrumentReadTransaction`, because its
                // `MemoryReadTransaction` is what the programmer reads into.
                hiaReadTransaction = (InstrumentReadTransaction)audiologyHandleNative.FirmwareDefinitionSupport.CreateReadTransaction(audiologyHandle, readInstructions);

                // `ChecksumOnRead` supplies the verify flag here, while `ReadTransaction` takes
                // that flag from its caller.
                _instrumentProgrammer.Read(instrumentHandle, hiaReadTransaction.MemoryReadTransaction, ChecksumOnRead);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
            // If the mapper returns without throwing, this returns whatever was assigned before
            // the failure. That is null if creating the transaction itself failed.
            return hiaReadTransaction;
        }

        /// <summary>
        /// Repeats the device read for a transaction from `ReadAndCreateTransaction`, with the
        /// caller choosing whether to verify.
        /// </summary>
        public void ReadTransaction(IAudiologyInstrumentHandle audiologyHandle, IInstrumentReadTransaction readTransaction, bool verify)
        {
            try
            {
                HiaAudiologyInstrumentHandle audiologyHandleNative = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle instrumentHandle = audiologyHandleNative.EngineeringHandle;
                // A transaction of another type fails this cast with `InvalidCastException`. The
                // null check that follows catches only a null argument.
                InstrumentReadTransaction hiaReadTransaction = (InstrumentReadTransaction)readTransaction;
                if (hiaReadTransaction == null)
                {
                    throw new AudiologyException("Invalid instrumentReadTransaction for HIAProgrammingService_ReadTransaction");
                }

                this._instrumentProgrammer.Read(instrumentHandle, hiaReadTransaction.MemoryReadTransaction, verify);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        #region Bypass Programming
        /// <summary>
        /// Skips an ordinary device read. `PerformGeneratedRead` is given a callback that produces
        /// expected device data for each memory type from the handle's current `FirmwareData`, and
        /// its boolean result is returned.
        /// </summary>
        public bool ApplyGeneratedData(IAudiologyInstrumentHandle audiologyHandle, IInstrumentReadTransaction readTransaction, bool verify)
        {
            try
            {
                HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;
                InstrumentReadTransaction hiaReadTransaction = (InstrumentReadTransaction)readTransaction;
                if (hiaReadTransaction == null)
                {
                    throw new AudiologyException("Invalid instrumentReadTransaction for HIAProgrammingService_ReadTransaction");
                }
                
                // The lambda captures `hiaHandle`, so expected data is computed from the handle's
                // `FirmwareData` at the moment the programmer calls it, after any earlier
                // `AttachInstrument`.
                return this._instrumentProgrammer.PerformGeneratedRead(instrumentHandle, hiaReadTransaction.MemoryReadTransaction,
                                                                       memType => CommonAdjustmentFunctions.GetExpectedDeviceData(hiaHandle.FirmwareData, memType),
                                                                       verify);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
                // This false is returned only if the mapper returns without throwing.
                return false;
            }
        }

        /// <summary>
        /// Checks the device's checksums for the transaction's memory against expected data built
        /// from the handle's `FirmwareData`, using the same callback as `ApplyGeneratedData`.
        /// Unlike that method, it has no verify flag.
        /// </summary>
        public bool VerifyChecksumAgainstExpectedData(IAudiologyInstrumentHandle audiologyHandle, IInstrumentReadTransaction readTransaction)
        {
            try
            {
                HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;
                InstrumentReadTransaction hiaReadTransaction = (InstrumentReadTransaction)readTransaction;
                if (hiaReadTransaction == null)
                {
                    throw new AudiologyException("Invalid instrumentReadTransaction for HIAProgrammingService_ReadTransaction");
                }

                return this._instrumentProgrammer.DoesChecksumMatchExpectedData(instrumentHandle, hiaReadTransaction.MemoryReadTransaction,
                                                                                memType => CommonAdjustmentFunctions.GetExpectedDeviceData(hiaHandle.FirmwareData, memType));
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
                // As in `ApplyGeneratedData`, false is returned only when the mapper does not
                // throw.
                return false;
            }
        } 
        #endregion

        /// <summary>
        /// Responsible for copying the RAM contents into the EEPROM
        /// </summary>
        public void ProgramToEEPROM(IAudiologyInstrumentHandle instrumentHandle)
        {
            // Passing true selects the EEPROM path of `ProgramCommon`.
            ProgramCommon(instrumentHandle, true);
        }

        /// <summary>
        /// Sends the mute on or off command through the firmware command set the programmer gives
        /// for this handle's engineering handle.
        /// </summary>
        public void MuteOutput(IAudiologyInstrumentHandle audiologyHandle, bool muteOn)
        {
            try
            {
                HiaAudiologyInstrumentHandle nativeHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle handle = nativeHandle.EngineeringHandle;
                this._instrumentProgrammer.GetFirmwareCommands(handle).MuteOutput(muteOn);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        /// <summary>
        /// Responsible for reading the Mute state of the hearing aid.
        /// This function doesnt use the cached variables for reading the flags.
        /// </summary>
        public bool GetMuteState(IAudiologyInstrumentHandle audiologyHandle)
        {
            try
            {
                bool ret = false;
                HiaAudiologyInstrumentHandle nativeHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle handle = nativeHandle.EngineeringHandle;
                // Queries the device for the mute status flag.
                ret = this._instrumentProgrammer.GetFirmwareCommands(handle).ReadStatusFlag(FirmwareStatusFlag.MuteStatus);
                return ret;
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
                return false;
            }
        }

        /// <summary>
        /// Responsible for reading the last Mute state set on the Hearing Aid
        /// This function uses the cached variables for reading the flags.
        /// </summary>
        public bool GetLastMuteState(IAudiologyInstrumentHandle audiologyHandle)
        {
            try
            {
                bool ret = false;
                HiaAudiologyInstrumentHandle nativeHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle handle = nativeHandle.EngineeringHandle;
                // Returns the last mute status the firmware command set recorded instead of
                // querying the device, which is how it differs from `GetMuteState`.
                ret = this._instrumentProgrammer.GetFirmwareCommands(handle).ReadLastStatusFlag(FirmwareStatusFlag.MuteStatus);
                return ret;
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
                return false;
            }
        }
    }
}
