using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;


namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    // As firmware commands are added they will need to be moved into this interface.
    public interface IRemoteableFirmwareProtocol
    {
        /// <summary>
        /// The handle returned here identifies the instrument in every later Read and Write call.
        /// </summary>
        InstrumentHandle Identify(ulong programmerChannel);
        void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool withVerify);

        /// <summary>
        /// Read the memory blocks from the instrument.
        /// </summary>
        /// <param name="instrumentHandle"></param>
        ///<param name="firmwareDef"></param>
        /// <param name="memRange">A memory range describing what portion of memory to read from the instrument.</param>
        /// <param name="withVerify"></param>
        void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool withVerify);

        /// <summary>
        /// If LiveInstrumentMemoryBanks is supplied, the memory block data will be passed into the live instrument data and returned.
        /// If it is null, a new IInstrumentMemory instance will be generated and the block data will be dumped
        /// into that new instance and returned.
        /// </summary>
        /// <param name="instrumentHandle"></param>
        /// <param name="memBlockData"></param>
        /// <param name="liveInstrumentMemoryBanks"></param>
        /// <param name="WithVerify"></param>
        void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData, IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks, bool WithVerify);

        /// <summary>
        /// The withVerify argument asks for the memory that was read to be checked.
        /// </summary>
        void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype, bool withVerify);
        /// <summary>
        /// When throwOnChecksumFailure is true, a mismatch throws instead of returning false.
        /// </summary>
        bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memtype, bool throwOnChecksumFailure = true);

        /// <summary>
        /// The commit argument controls whether the data is committed after writing. forceWrite
        /// defaults to false.
        /// </summary>
        void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false);
        void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool verify);

        void Write(InstrumentHandle instrumentHandle,
                   IMemoryBlockDataCollection memCollection,
                   IPhysicalMemoryBlockCollection liveMemoryBlocks,
                   MemoryTypeID memtype,
                   IMemoryBlockMap ramEepromMap,
                   bool commit,
                   bool verify,
                   bool forceWrite);

        /// <summary>
        /// Writes only the given memory ranges from memCollection.
        /// </summary>
        void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange[] memoryRanges, bool verify, bool forceWrite);

        bool Optimize { get; set; }
    }
}
