/*
 * Implements every firmware protocol operation as a no-op that touches no device. Queries return
 * null or false, and reads and writes return at once. No method body here raises an exception for
 * any argument, including null handles. Callers must therefore check for null before using an
 * identified handle, a command set, a measurement set or an orchestrator.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// The protocol of platform code 0, behind which there is no firmware: it identifies no
    /// instrument, reads and writes nothing, reports every status as clear and offers no commands,
    /// measurements or orchestrators (null).
    /// </summary>
    public class NullFirmwareProtocol : FirmwareProtocolBase
    {
        /// <summary>
        /// Returns true immediately without polling anything, so the not-busy condition holds on
        /// the first check.
        /// </summary>
        protected override bool WaitForNotBusy()
        {
            return true;
        }

        /// <summary>
        /// No instrument is found on any programmer channel, so callers get null instead of a
        /// handle to pass to the other methods.
        /// </summary>
        public override InstrumentHandle Identify(ulong programmerChannel)
        {
            return null;
        }

        public override IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle)
        {
            return null;
        }

        public override IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle)
        {
            return null;
        }

        /// <summary>
        /// Returns false for every channel and status type, so no status ever reads as set.
        /// </summary>
        public override bool GetStatus(ulong programmerChannel, InstrumentStatus statusType)
        {
            return false;
        }

        /// <summary>
        /// Matches GetStatus: no earlier query is remembered, so the answer is always false.
        /// </summary>
        public override bool GetLastStatus(InstrumentStatus statusType)
        {
            return false;
        }

        /// <summary>
        /// The read overloads leave the given definition, collections or transaction as they were;
        /// WithVerify is ignored and nothing is compared.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool WithVerify)
        {
        }

        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool WithVerify)
        {
        }

        public override void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype, bool WithVerify)
        {
        }

        /// <summary>
        /// The data is not copied into liveMemoryBlocks or memoryBlockData.
        /// </summary>
        public override void ApplyData(InstrumentHandle instrumentHandle, IMemoryBlockData memoryBlockData, PhysicalMemoryBlockCollectionNew liveMemoryBlocks, byte[] data)
        {
        }

        /// <summary>
        /// The write overloads send nothing, so commit, verify and forceWrite have no effect and no
        /// device memory changes.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool commit, bool verify)
        {
        }

        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool commit, bool verify)
        {
        }

        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
        }

        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
        }

        /// <summary>
        /// StartDSP and StopDSP change no state, so they can be called in any order or repeatedly.
        /// </summary>
        public override void StartDSP()
        {
        }

        public override void StopDSP()
        {
        }

        /// <summary>
        /// Any firmware data, including null, is judged not bootable.
        /// </summary>
        public override bool VerifyEEPROMisBootable(IFirmwareData fwDef)
        {
            return false;
        }

        /// <summary>
        /// The entry point is ignored; like ExecuteSubProgramWithoutResponse, this returns without
        /// running or awaiting anything.
        /// </summary>
        public override void ExecuteSubProgram(uint subProgramEntryPoint)
        {
        }

        public override void ExecuteSubProgramWithoutResponse(uint subProgramEntryPoint)
        {
        }

        /// <summary>
        /// Null means there is no FBC initialization orchestrator, so an FBC run cannot be obtained
        /// through this protocol.
        /// </summary>
        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            return null;
        }

        public override IREMOrchestrator GetREMOrchestrator()
        {
            return null;
        }

        /// <summary>
        /// Like the other reads, this overload and the four that follow leave their targets
        /// unchanged, so the blocks of a read transaction keep their prior contents.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool WithVerify)
        {
        }

        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool WithVerify)
        {
        }

        public override void Read(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, bool WithVerify)
        {
        }

        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData, IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks, bool WithVerify)
        {
        }

        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype, bool WithVerify)
        {
        }

        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false)
        {
        }

        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool verify)
        {
        }

        /// <summary>
        /// ramEepromMap and liveMemoryBanks are not consulted, and no block is mapped or written.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
        }
    }
}
