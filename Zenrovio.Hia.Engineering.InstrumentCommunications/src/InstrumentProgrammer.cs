/*
 * Builds instrument-level objects on top of the FirmwareProgrammer base, and moves the instrument
 * identity between a firmware data model and the connected device. GetInstrumentCommand picks a
 * command subclass from the firmware platform ID, and GetInstrumentMeasurements wraps the firmware
 * measurements the base supplies for a handle. Writing an identity copies its buffer into an MDA
 * memory block of the firmware data and then has the base Write send that block. Reading restores
 * fitting settings, calls the base Read, and then builds an identity object from the diagnostic
 * MDA block held in the firmware data. The obsolete ReadInstrument overloads chain detection,
 * identity reading and a full read.
 */
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using System;

namespace Zenrovio.Hia.Engineering.InstrumentCommunications
{
    public class InstrumentProgrammer : FirmwareProgrammer
	{
        /// <summary>
        /// One logger shared by every instance; identity reads and writes log the release version
        /// at Info level and the buffer at Debug level.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(InstrumentProgrammer));

        #region Public constructors
		public InstrumentProgrammer(IProgrammer programmer): base(programmer) {}
        #endregion

		// GetInstrumentMeasurements
		public InstrumentMeasurements GetInstrumentMeasurements(
			InstrumentHandle instrumentHandle,
			EngineeringInstrument engInstrument)
		{
			// Each call builds a new wrapper around whatever firmware measurements object the base
			// returns for this handle.
			return new InstrumentMeasurements(GetFirmwareMeasurements(instrumentHandle), engInstrument);
		}
        
        // GetInstrumentCommands
		public InstrumentCommands GetInstrumentCommand(
			InstrumentHandle instrumentHandle,
			EngineeringInstrument engInstrument)
        {
            InstrumentCommands inst = null;

            // Platform ID 12 maps to RoxoCommands and IDs 5 through 11 map to TatraCommands. Any
            // other ID, including IDs below 5 or above 12, raises EngineeringException, so callers
            // never get null back. A new platform needs its own branch here.
            if (instrumentHandle.FirmwareConfig.PlatformID == 12)
            {
                inst = new RoxoCommands(GetFirmwareCommands(instrumentHandle), engInstrument);
            }
            else if (instrumentHandle.FirmwareConfig.PlatformID ==   5 || instrumentHandle.FirmwareConfig.PlatformID ==  6 || instrumentHandle.FirmwareConfig.PlatformID ==  7 ||
                        instrumentHandle.FirmwareConfig.PlatformID ==  8 || instrumentHandle.FirmwareConfig.PlatformID ==  9 || instrumentHandle.FirmwareConfig.PlatformID == 10 ||
                        instrumentHandle.FirmwareConfig.PlatformID == 11)
            {
                inst = new TatraCommands(GetFirmwareCommands(instrumentHandle), engInstrument);
            }
            else
            {
                throw new EngineeringException("There is no commands object defined for this instrument.");
            }
            return inst;
        }

        public void WriteIdentity(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, IEngineeringIdentityMda identity)
        {
            MemoryTypeID mdaKeyID = MemoryTypeID.MDA;
            // The as-cast yields null both when no block comes back and when the block is not an
            // IMemoryBlockData. Either case falls back to the EngineeringMDA key. If that also
            // gives nothing, the method throws before anything is written to the block or sent to
            // the device.
            IMemoryBlockData block = firmwareData.MemoryBlockCollection.CreateOrFind(mdaKeyID) as IMemoryBlockData;
            if (block == null)
            {
                mdaKeyID = MemoryTypeID.EngineeringMDA;
                block = firmwareData.MemoryBlockCollection.CreateOrFind(mdaKeyID);
                if (block == null)
                {
                    throw new EngineeringException("InstrumentProgrammer.WriteIdentity: Invalid memory: " + mdaKeyID.ToString());
                }
            }
            // The identity buffer goes into the block at offset 0 first, because the Write call
            // below is given only the key and so needs the block to be filled already.
            block.Write(identity.GetBuffer(), 0);
            m_log.Info($"WriteIdentity - Version of Identity to be written: {identity.ReleaseVersion.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
            m_log.Debug($"WriteIdentity - MDA buffer to be written: {identity.GetBuffer().ToString()}");

            // mdaKeyID holds whichever key was actually found, so the device write targets the
            // same block that was just filled.
            Write(instrumentHandle, firmwareData, mdaKeyID, true);
        }

        public void WriteIdentity(InstrumentHandle instrumentHandle, EngineeringInstrument instrument)
        {
            throw new NotImplementedException("This overload will not be usable until EngineeringInstrumentBuilder.Construct() is fully refactored to use the new IdentityMda.");
        }

        public void WriteIdentityAndDefaultSettings(InstrumentHandle instrumentHandle, IFirmwareData firmwareDefinition, IEngineeringIdentityMda iEIIdentity)
        {
            WriteIdentity(instrumentHandle, firmwareDefinition, iEIIdentity);//Only instrument identity is the MAIN MDA read in like other data objects
        }

        /// <summary>
        /// Shorthand for the full MDA read, with readAllMDABlocks set to true.
        /// </summary>
        public IEngineeringIdentityMda ReadIdentity(InstrumentHandle instrumentHandle, IFirmwareData firmwareDefinition)
        {
            IEngineeringIdentityMda iEIMda = ReadIdentity(instrumentHandle, firmwareDefinition, true);
            return iEIMda;
        }

        /// <summary>
        /// When readAllMDABlocks is true, this reads the MDA block, or EngineeringMDA if MDA is
        /// absent, with the all-blocks flag set. When it is false, it reads DiagnosticMDA, or
        /// ManufacturableEngineeringMDA, with the flag clear. In both cases the identity is parsed
        /// afterwards from DiagnosticMDA, or failing that from ManufacturableEngineeringMDA, so the
        /// key that is read and the key that is parsed can differ.
        /// </summary>
        public IEngineeringIdentityMda ReadIdentity(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, bool readAllMDABlocks)
        {
            MemoryTypeID mdaKeyID;
            bool        readAllBlocksSpecified = false;
             
            if (readAllMDABlocks)
            {
                mdaKeyID = MemoryTypeID.MDA;
                readAllBlocksSpecified = true;
            }
            else
            {
                mdaKeyID = MemoryTypeID.DiagnosticMDA;
            }
            IMemoryBlockData block = firmwareData.MemoryBlockCollection.CreateOrFind(mdaKeyID) as IMemoryBlockData;
            if (block == null)
            {
                if (readAllMDABlocks)
                {
                    mdaKeyID = MemoryTypeID.EngineeringMDA;
                }
                else
                {
                    mdaKeyID = MemoryTypeID.ManufacturableEngineeringMDA;
                }
                block = firmwareData.MemoryBlockCollection.CreateOrFind(mdaKeyID);
                if (block == null)
                {
                    throw new EngineeringException("InstrumentProgrammer.ReadIdentity(1): Invalid memory: " + mdaKeyID.ToString());
                }
            }
            // For MDA read always read all FittingBuffer settings
            GetFirmwareCommands(instrumentHandle).RestoreFittingSettings();

            // Read all MDA data 
            Read(instrumentHandle, firmwareData, mdaKeyID, readAllBlocksSpecified);

            // Use MDA buffer written on device to create identity class
            mdaKeyID = MemoryTypeID.DiagnosticMDA;
            // The block for parsing is looked up again instead of reusing the one found above,
            // because that one may be the MDA or EngineeringMDA block, while parsing always uses
            // the diagnostic keys.
            block = firmwareData.MemoryBlockCollection.CreateOrFind(mdaKeyID) as IMemoryBlockData;
            if (block == null)
            {
                mdaKeyID = MemoryTypeID.ManufacturableEngineeringMDA;
                block = firmwareData.MemoryBlockCollection.CreateOrFind(mdaKeyID);
                if (block == null)
                {
                    throw new EngineeringException("InstrumentProgrammer.ReadIdentity(2): Invalid memory: " + mdaKeyID.ToString());
                }
            }

            // Instantiate the appropriate Identity class 
            Type idType = instrumentHandle.FirmwareConfig.SupportsEngineeringIdentityV16() ?
                typeof(EngineeringIdentityMdaV16) :
                typeof(ManufacturableEngineeringIdentityMdaV1);

           // The identity class depends on the firmware config: V16 support selects
           // EngineeringIdentityMdaV16, otherwise ManufacturableEngineeringIdentityMdaV1. A null
           // from the factory, or from the interface cast, becomes an EngineeringException.
           IEngineeringIdentityMda  idInst = EngineeringIdentityMdaBase.CreateFromBufferOrType(block, idType) as IEngineeringIdentityMda;

            if (idInst == null)
            {
                throw new EngineeringException("InstrumentProgrammer.ReadIdentity: could not create the Identity class.\n");
            }

            m_log.Info($"ReadIdentity - Version of Identity read: {idInst.ReleaseVersion.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
            m_log.Debug($"ReadIdentity - MDA buffer read: {idInst.GetBuffer().ToString()}");

            return idInst;
        }

        [Obsolete("This method not supported by new firmware objects: Critical Memory blocks no longer used")]
        public void ReadInstrument(
	        out InstrumentHandle instrumentHandle,
	        out EngineeringInstrument engineeringInstrument)
        {
            instrumentHandle = null;
            engineeringInstrument = null;

            // Only the first detected handle is used, since the loop breaks after it. If nothing
            // is detected, both out values stay null and no exception is raised. For that handle
            // the steps run in order: full identity read, instrument construction from that
            // identity, then a base Read of the whole definition.
            InstrumentHandles instrumentHandles = this.Detect();

            foreach (InstrumentHandle handle in instrumentHandles)
            {
                instrumentHandle = handle;
                FirmwareDefinition fwDef = FirmwareDefinitionBuilder.CreateFirmwareDefinition(
                    ConsumerApplicationType.InternalApplication, instrumentHandle.FirmwareConfig);
                IEngineeringIdentityMda iEIIdentity = this.ReadIdentity(instrumentHandle, fwDef);
                engineeringInstrument = EngineeringInstrumentBuilder.Construct(fwDef, iEIIdentity, false);
                base.Read(instrumentHandle, fwDef);
                break;
            }
        }

        [Obsolete("This method not supported by new firmware objects: Critical Memory blocks no longer used")]
		public void ReadInstrument(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef)
		{
            // Reads the whole firmware definition through the base, with no identity handling.
            base.Read(instrumentHandle, firmwareDef);
		}
	}
}
