using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Timers;


using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public delegate void FBCInitProgressEventHandler(object source, FBCInitProgressEventArgs e);

    /// <summary>
    /// Unknown is the default value, 0.
    /// </summary>
    public enum ActiveCM3
    {
        Unknown,
        Image1,
        Image2
    }

    public enum FFUProgressID
    {
        /// <summary>
        /// This state is active while first setting up the environment
        /// </summary>
        Initializing = 0,

        /// <summary>
        /// This state means that the bootloader portion of the client program is being downloaded
        /// </summary>
        DownloadingBootLoader = 1,

        /// <summary>
        /// This state means that the main body of the firmware is being downloaded
        /// </summary>
        DownloadingFirmware = 2,

        /// <summary>
        /// This state means the part 2 of the image is being downloaded. For some families, the application
        /// can be so large that the bootloader RAM is filled before the application is complete
        /// </summary>
        DownloadingFirmwarePart2 = 3,

        /// <summary>
        /// This state means the part 3 of the image is being downloaded. For some families, the application
        /// can be very large and need three RAM loads before firmware loading is complete.
        /// This is for BLE images
        /// </summary>
        DownloadingFirmwarePart3 = 4,

        // Named by the field firmware update (Zenrovio.Hia.Audiology.HAFFU).
        Decompress = 5,
        VerifyTargetVersion = 6,
        BackupPresentSetting = 7,
        Programming = 8,
        PostProcessing = 9
    }

    /// <summary>
    /// All comes after the single image types; NoConditional is a separate value.
    /// </summary>
    public enum FWIImageType
    {
        BLEImage = 0,
        BLEParams = 1,
        NFMI = 2,
        NoConditional = 3,
        All = 4,
        Unused = 5,
        RSL10_BOOTRECORD = 6,
        RSL_IMG1_ACT = 7,
        RSL10_COMP1 = 8,
        ImageOnly = 9,
        ParamsOnly = 10,
        ImageAndParams = 11,
        ParamsAndImage = 12
    }

    public enum BLELinkSpeed
    {
        Low = 0,
        High = 1
    }

    public interface IBLELinkProperties
    {
        void UpdateBLELinkSpeed(BLELinkSpeed linkSpeed);
    }

    public interface IFirmwareDefinitionAppender
    {
        /// <summary>
        /// Added to support common FW load operations in families that employ custom param ids
        /// </summary>
        void AppendToFirmwareDefinition(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, string fwDefName, string path = null);
    }
    /// <summary>
    /// Every REM and FBC step goes through this interface. String memtype overloads sit next to
    /// MemoryTypeID overloads for the same operation.
    /// </summary>
    public interface IFirmwareProtocol : IRemoteableFirmwareProtocol
    {
        int ProtocolIdentifier { get; set; }

        void SetProgrammer(IProgrammer programmer);

        MemoryTypeID GetIdentificationMemoryBlockId();

        /// <summary>
        /// This method is used to determine what kid of instrument you are working with
        /// </summary>
        bool GetStatus(ulong programmerChannel, InstrumentStatus statusType);
        /// <summary>
        /// Returns the last status read and does not query the instrument again.
        /// </summary>
        bool GetLastStatus(InstrumentStatus statusType);

        Boolean IsValidCommand(InstrumentCommand commandType);

        event EventHandler<ReadProgressEventArgs> ReadProgress;

        /// <summary>
        /// Read all memory blocks in the firmware definition.
        /// </summary>
        /// <param name="WithVerify">true indicates the block should be verified after writing, false
        /// indicates the block should not be verified.</param>
        void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool WithVerify);

        /// <summary>
        /// EnableWireless switches wireless on or off; IsWirelessActive reports the current state.
        /// </summary>
        void EnableWireless(bool enable);
        bool IsWirelessActive();

        /// <summary>
        /// Read all memory blocks of the designated memory type in the firmware definition.
        /// </summary>
        /// <param name="WithVerify">true indicates the block should be verified after writing, false
        /// indicates the block should not be verified.</param>
        void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool WithVerify);

        /// <summary>
        /// Read in a set of memory blocks.
        /// </summary>
        /// <param name="WithVerify">true indicates the block should be verified after writing, false
        /// indicates the block should not be verified.</param>
        void Read(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, bool WithVerify);

        /// <summary>
        /// Reads only the blocks in the given collection that match memtype.
        /// </summary>
        void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype, bool WithVerify);
        /// <summary>
        /// calculates the checksum of a given portion of a memory block
        /// </summary>
        int CalcMemoryBlockChecksum(IMemoryBlockData memBlock, MemoryRange memRange);

        /// <summary>
        /// Verifies checksum of the specified memory block with the checksum that the firmware knows about.
        /// </summary>
        bool VerifyMemoryChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memoryTypeID, Byte[] bufferBytes, int countWordsToIgnoreAtEnd = 0);

        
        /// <summary>
        /// Write all the memory blocks in the firmware definition
        /// </summary>
        void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, Boolean commit, Boolean verify);

        /// <summary>
        /// Write all the memory blocks of the specified type in the firmware definition
        /// </summary>
        void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, Boolean commit, Boolean verify);

        /// <summary>
        /// Write to ram or eeprom the date within the memCollection member 
        /// </summary>
        /// <param name="ramEepromMap">key is RAM memory type, value is EEPROM memory type.</param>
        void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, Boolean commit, Boolean verify, Boolean forceWrite);

        /// <summary>
        /// The string-memtype overload of the write above; ramEepromMap pairs RAM types with their
        /// EEPROM types.
        /// </summary>
        void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, Boolean commit, Boolean verify, Boolean forceWrite);

        /// <summary>
        /// Creates a new firmware commands object.
        /// </summary>
        IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle);

        /// <summary>
        /// Creates a new firmware measurements object.
        /// </summary>
        IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle);

        /// <summary>
        /// Operation moved into protocol because some protocols such as Tatra have a lower level mechanism to do the wait
        /// </summary>
        void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval);
        
        /// <summary>
        /// Starts the DSP. this should only be called after the firmware has been downloaded.
        /// </summary>
        void StartDSP();

        /// <summary>
        /// Stops the DSP.
        /// </summary>
        void StopDSP();

        /// <summary>
        /// DisableWirelessCommunication and EnableAutoExecute take no instrument handle, so they
        /// act on the protocol's current instrument.
        /// </summary>
        void DisableWirelessCommunication();

        void EnableAutoExecute();

        /// <summary>
        /// Indicates if the firmware can be started from cold boot.
        /// Relies on the Firmware Definition's program Eeprom Location data.
        /// </summary>
        Boolean VerifyEEPROMisBootable(IFirmwareData fwDef);

        /// <summary>
        /// Indicates if the firmware can be started from cold boot.
        /// Uses the supplied address as the address of the bootloader in eeprom.  Intended
        /// to support ATV verification.
        /// </summary>
        Boolean VerifyEEPROMisBootable(IFirmwareData fwDef, UInt32 bootloaderAddr);

        /// <summary>
        /// Indicates if the firmware can be started from a non-cold boot.
        /// This is intended for verifying readiness for a firmware upgrade
        /// that will be performed by a bootloader routine on the instrument.
        /// </summary>
        Boolean VerifyEEPROMisBootable(IFirmwareData fwDef, UInt32 command, out UInt32 verifyStatus);

        /// <summary>
        /// This method checks parameters within the IFirmwareData device definition for EEPROM bootloader address location
        /// and EEPROM paged code address location.  When the instrument is restarted, it will restart firmware execution at 
        /// the bootloader address if the boot command is recognized, but will restart firmware execution at the paged code address
        /// if the boot command is not recognized.
        /// </summary>
        Boolean VerifyEEPROMisBootable(IFirmwareData fwDef, UInt32 bootloaderAddr, UInt32 pagedCodeAddr, out UInt32 verifyStatus);

        /// <summary>
        /// Call the subprogram and wait for it's called statis bit to be set.
        /// </summary>
        void ExecuteSubProgram(UInt32 subProgramEntryPoint);

        /// <summary>
        /// Call the subprogram without waiting for a response.
        /// </summary>
        void ExecuteSubProgramWithoutResponse(UInt32 subProgramEntryPoint);

        /// <summary>
        /// operation to do an action and wait for not busy.  Then delays.  Then it applys the parameters staged within the target memory block.
        /// </summary>
        void ApplyData(InstrumentHandle instrumentHandle, IMemoryBlockData memoryBlockData, PhysicalMemoryBlockCollectionNew liveMemoryBlocks, byte[] data);

        /// <summary>
        /// Returns the orchestrator that runs FBC initialization for both ears.
        /// </summary>
        IFBCInitializationOrchestrator GetFBCInitializationFirmware();

        /// <summary>
        /// Retrieves class for initiating and controlling REM process
        /// </summary>
        IREMOrchestrator GetREMOrchestrator();
    }
}
