using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using log4net;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    /// <summary>
    /// TatraFirmwareProtocolBase provide common functions and definitions 
    /// for use within all Tatra family FirmwareProtocol derived types.
    /// </summary>
    public abstract partial class TatraFirmwareProtocolBase< TSSIControl,
                                                     TREMOrchestrator,
                                                     TToneGenCommandData > :
                                                        FirmwareProtocolBase,
                                                        IFirmwareCommands,
                                                        IFirmwareMeasurements,
                                                        IPecsFirmwareProtocol
        where TSSIControl : ITatraSSIControl
        where TREMOrchestrator : IREMOrchestrator, new()
        where TToneGenCommandData : IToneGeneratorCommandData, new()
    {
        #region constructors

        /// <summary>
        /// constructor
        /// </summary>
        protected TatraFirmwareProtocolBase()
        {
            // CreateSsiConstants is virtual and runs inside the base constructor, so a derived
            // override executes before the derived constructor body and must not depend on fields
            // that body sets. It runs first because every offset and length used by later members
            // comes from the object it returns.
            SsiConstants = CreateSsiConstants();
            // These are only defaults: packet read-back starts on and available, while block
            // checksums and message CRCs start off. UpdateCommandCapability changes what is
            // available once capabilities are read, and SetVerificationMode switches the active
            // modes for each read or write.
            PacketVerify = true;
            PacketVerifyAvailable = true;
            BlockVerify = false;
            BlockVerifyAvailable = false;
            CapabilityFlags = 0;
            LatestStatus = 0;
            AutoExecuteEnabled = false;
            // ActivatePreset indexes this sequence: memory 0 selects ActivatePreset1, memory 2
            // selects ActivatePreset3, and so on in order.
            PresetCommands = new PecsFirmwareCommand[]
            {
                PecsFirmwareCommand.ActivatePreset1,
                PecsFirmwareCommand.ActivatePreset2,
                PecsFirmwareCommand.ActivatePreset3,
                PecsFirmwareCommand.ActivatePreset4,
                PecsFirmwareCommand.ActivatePreset5,
                PecsFirmwareCommand.ActivatePreset6
            };
            
            // RefreshActive resends whatever is stored here, so it has to hold a preset command
            // from the start. RebootInstrument puts it back to the first preset.
            LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
            MessageCRCWriteAvailable = false;
            MessageCRCWrite = false;
            MessageCRCReadAvailable = false;
            MessageCRCRead = false;
            // Default number of tries for CRC-framed reads and writes. UpdateCommandCapability can
            // replace it from the CRCMaxAttempts app setting when the ReadWriteChecksum2
            // capability is present.
            MessageCRCMaxAttempts = 3;
            // The register starts at the CRC-16 initial value. InitCRC restores this value before
            // each new calculation, because CRC_16_CCITT keeps updating it.
            CRC16 = 0xFFFF;
            CRCTbl = new ushort[256];

            // The lookup table has to be filled before any CRC is computed, because CRC_16_CCITT
            // indexes it for every byte.
            InitCRCTable();
            // This abstract member is called during construction, before Log is assigned on the
            // next line, so an override must not write to Log.
            AllocateSSIBuffers();
            Log = LogManager.GetLogger(GetType());
            // These default lists of commands, status flags and measurements apply until
            // ReadSSICapabilites calls UpdateCommandCapability, which replaces all four lists with
            // ones built from the instrument's capability bits.
            ValidPECSCommands = new List<PecsFirmwareCommand>() 
            {
                PecsFirmwareCommand.RefreshActive,
                PecsFirmwareCommand.ActivatePreset1,
                PecsFirmwareCommand.ActivatePreset2,
                PecsFirmwareCommand.ActivatePreset3,
                PecsFirmwareCommand.ActivatePreset4,
                PecsFirmwareCommand.ActivatePreset5,
                PecsFirmwareCommand.ResetDSP,
                PecsFirmwareCommand.ToggleSineGen,
                PecsFirmwareCommand.MuteOutput,
                PecsFirmwareCommand.EnableOutput,
                PecsFirmwareCommand.StartDSP,
                PecsFirmwareCommand.StopDSP,
                PecsFirmwareCommand.ToggleUIEnable,
                PecsFirmwareCommand.CallSubProgram
            };

            ValidCommands = new List<FirmwareCommand>()
            {
                FirmwareCommand.RefreshActive,
                FirmwareCommand.ActivatePreset,
                FirmwareCommand.IsSineGeneratorEnabled,
                FirmwareCommand.EnableSineGenerator,
                FirmwareCommand.RebootInstrument,
                FirmwareCommand.MuteOutput,
                FirmwareCommand.CallSubProgram
            };

            ValidStatusFlags = new List<FirmwareStatusFlag>() 
            {
                FirmwareStatusFlag.BusyStatus,
                FirmwareStatusFlag.DSPEnabled,
                FirmwareStatusFlag.MuteStatus,
                FirmwareStatusFlag.UIEnableStatus,
                FirmwareStatusFlag.SineGeneratorStatus
            };

            ValidMeasurements = new List<FirmwareMeasurement>() 
            {
                FirmwareMeasurement.BroadbandPower,
                FirmwareMeasurement.RealTimeData
            };

        }

        #endregion constructors

        #region properties

        
        /// <summary>
        /// Set from bit 0x04 of the second status byte on every UpdateStatus call and cleared by
        /// RebootInstrument. While true, SendExecuteCommand sends nothing and VerifyPacket leaves
        /// the first compared byte out.
        /// </summary>
        protected bool AutoExecuteEnabled
        { get; set; }

        /// <summary>
        /// Poll interval in milliseconds that WaitForNotBusy uses when the programmer is a
        /// SpeedPort type. Every other programmer type uses 45 ms.
        /// </summary>
        protected abstract int SpeedPortProgrammerWaitForNotBusySleepTime
        { get; }

        /// <summary>
        /// Raw SSI command code that AbortFBCInitialization sends straight through the protocol
        /// driver, with no control structure.
        /// </summary>
        protected abstract int AbortFBCInitializationCommand
        { get; }

        /// <summary>
        /// When true, reads and writes compare a CRC computed here with a checksum the instrument
        /// computes over the same range. SetVerificationMode can only turn it on when
        /// BlockVerifyAvailable is true, and the BlockChecksum capability is what sets that.
        /// </summary>
        protected bool BlockVerify
        { get; set; }

        protected bool BlockVerifyAvailable
        { get; set; }
        
        /// <summary>
        /// Capability bitmask of up to 40 bits, built from five bytes in ReadSSICapabilites.
        /// CheckCapabilty tests named flags against it, and WriteOnlyDifference tests the value
        /// 32768 directly.
        /// </summary>
        protected long CapabilityFlags
        { get; set; }

        /// <summary>
        /// Shared running CRC register that CRC_16_CCITT updates in place and returns. Each
        /// checksum must start with InitCRC and finish before another one starts on the same
        /// instance.
        /// </summary>
        protected ushort CRC16
        { get; set; }
        /// <summary>
        /// 256-entry table for byte-at-a-time CRC, filled once by InitCRCTable from the
        /// constructor.
        /// </summary>
        protected ushort[] CRCTbl
        { get; set; }
        protected PecsFirmwareCommand LastActiveMemory
        { get; set; }
        /// <summary>
        /// Last 16-bit status word read by UpdateStatus, high byte first. CheckLastStatus decodes
        /// bits from it without reading the instrument again.
        /// </summary>
        protected int LatestStatus
        { get; set; }

        protected ILog Log
        { get; set; }
        /// <summary>
        /// Uses the cached status, not a fresh read. When the VoteEnabled bit (0x0100) is set, the
        /// usable buffer is only the span from the general-purpose buffer to the real-time data
        /// buffer; with offsets of 16 and 144 that is 128 bytes. Otherwise the fixed limit from
        /// SsiConstants applies. ReadMemoryRange, WriteSpecificLocations and the message-length
        /// limits all size their transfers from this value.
        /// </summary>
        protected override uint MaxBufferLengthInBytes
        {
            get
            {
                if ( CheckLastStatus( InstrumentStatus.VoteEnabled ) )
                {
                    return (uint) ( SsiConstants.SSIRealTimeDataBuffer - SsiConstants.SSIGeneralPurposeBuffer );
                }
                return (uint) SsiConstants.MaxBufferLengthinBytes;
            }
        }

        /// <summary>
        /// Same rule as the byte limit, with the VoteEnabled span halved so that one word is two
        /// bytes; a 128-byte span gives 64 words.
        /// </summary>
        protected override uint MaxBufferLengthInWords
        {
            get
            {
                if ( CheckLastStatus( InstrumentStatus.VoteEnabled ) )
                {
                    return ( (uint) ( SsiConstants.SSIRealTimeDataBuffer - SsiConstants.SSIGeneralPurposeBuffer ) ) / 2;
                }
                return (uint) SsiConstants.MaxBufferLengthinWords;
            }
        }

        /// <summary>
        /// Number of values GetDigitalRealTimeData allocates before ReadRealTimeData fills them.
        /// </summary>
        protected abstract int RealTimeArrayLength
        { get; }

        /// <summary>
        /// First byte of the seven-byte CRC read request that ReadSSIBuffer builds.
        /// </summary>
        protected abstract int ReadSetupWithCRCCommand
        { get; }

        /// <summary>
        /// First byte of the five-byte write header that WriteControlStructure places before the
        /// payload on CRC-framed writes.
        /// </summary>
        protected abstract int WriteWithCRCCommand
        { get; }

        /// <summary>
        /// The header is the whole SSI control length. WriteMemoryRange subtracts it from the
        /// message limit to get the data room in each chunk.
        /// </summary>
        protected override uint MaxHeaderLengthInBytes
        {
            get { return unchecked((uint)SsiConstants.SSIControlLength); }
        }

        protected override uint MaxHeaderLengthInWords
        {
            get { return unchecked((uint)SsiConstants.SSIControlLength / 2); }
        }

        /// <summary>
        /// Total message limit is the buffer limit plus the header; a 128-byte buffer with a
        /// 16-byte header allows 144 bytes. Through MaxBufferLengthInBytes it also depends on the
        /// VoteEnabled status bit.
        /// </summary>
        protected override uint MaxMessageLengthInBytes
        {
            get
            {
                return MaxBufferLengthInBytes + MaxHeaderLengthInBytes;
            }
        }

        protected override uint MaxMessageLengthInWords
        {
            get
            {
                return MaxBufferLengthInWords + MaxHeaderLengthInWords;
            }
        }

        /// <summary>
        /// Number of tries before ReadSSIBuffer or WriteControlStructure throws
        /// IOIntegrityException. With 3, the third failed try throws. A value of 0 or less still
        /// allows exactly one try, because the count is checked only after it is decremented.
        /// </summary>
        protected int MessageCRCMaxAttempts
        { get; set; }
        /// <summary>
        /// When true, ReadSSIBuffer wraps every buffer read in a CRC-checked request, and
        /// ReadMemoryRange leaves two bytes of each chunk for the trailing CRC.
        /// </summary>
        protected bool MessageCRCRead
        { get; set; }
        protected bool MessageCRCReadAvailable
        { get; set; }
        /// <summary>
        /// When true, WriteControlStructure sends CRC-framed writes. RebootInstrument turns it off
        /// just for the reset command, and the MemoryRange[] Write skips its own checksum check
        /// while it is on.
        /// </summary>
        protected bool MessageCRCWrite
        { get; set; }
        protected bool MessageCRCWriteAvailable
        { get; set; }
        /// <summary>
        /// When true, WriteMemoryRange reads each written control structure back and compares it
        /// byte by byte before sending the execute; WriteSpecificLocations does the same for each
        /// batch.
        /// </summary>
        protected bool PacketVerify
        { get; set; }
        protected bool PacketVerifyAvailable
        { get; set; }
        /// <summary>
        /// The six preset commands in preset order; ActivatePreset picks from this sequence by
        /// index.
        /// </summary>
        protected IEnumerable<PecsFirmwareCommand> PresetCommands
			   { get; set; }

        protected SsiConstants SsiConstants
        { get; set; }

        protected abstract int StopCustomToneSequenceSSICommand
        { get; }

        /// <summary>
        /// Outgoing control structure image. Commands fill its slave command, target spec and
        /// general-purpose buffer and then write a prefix of it. Every command path shares this one
        /// image, so calls on the same instance must not overlap.
        /// </summary>
        protected TSSIControl SSIControlImage
        { get; set; }

        protected abstract int SSIEnableAutoExecuteCommand
        { get; }

        /// <summary>
        /// Receiving image. Read-backs and SSI buffer reads land here at the same offsets used in
        /// SSIControlImage, which lets VerifyPacket compare the two images index by index.
        /// </summary>
        protected TSSIControl SSIVerifyImage
        { get; set; }

        /// <summary>
        /// False here, so the MemoryRange[] Write keeps whatever verification mode an earlier call
        /// set. A derived type that returns true makes that Write apply the caller's verify flag
        /// first.
        /// </summary>
        protected virtual bool SupportsVerificationModeSetOnWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Firmware-level commands reported by GetValidCommands and checked by IsCommandSupported.
        /// UpdateCommandCapability and SetMaxCapabilities each replace the whole list.
        /// </summary>
        protected virtual IEnumerable<FirmwareCommand> ValidCommands
        { get; set; }

        /// <summary>
        /// Checked by IsMeasurementSupported, which in turn decides whether GetREMOrchestrator
        /// returns an orchestrator.
        /// </summary>
        protected virtual IEnumerable<FirmwareMeasurement> ValidMeasurements
        { get; set; }

        /// <summary>
        /// PECS-level commands checked by IsValidCommand after it maps an InstrumentCommand value
        /// to a PecsFirmwareCommand.
        /// </summary>
        protected IEnumerable<PecsFirmwareCommand> ValidPECSCommands
        { get; set; }
        protected IEnumerable<FirmwareStatusFlag> ValidStatusFlags
        { get; set; }
	   
        /// <summary>
        /// Each VMR_ error value is a distinct power of two (SDA 1, key info 2, bootloader 4,
        /// application header 8, application 16), with 0 for no error, so a combined result can be
        /// tested bit by bit. The virtual values can be redefined by derived types.
        /// </summary>
        protected virtual ulong VMR_APPLICATIONHEADER_ERROR
        {
            get { return 8; }
        }

        protected virtual ulong VMR_APPLICATION_ERROR
        {
            get { return 16; }
        }

        protected virtual ulong VMR_BOOTLOADER_ERROR
        { 
            get { return 4; }
        }

        protected virtual ulong VMR_KEYINFO_ERROR
        {
            get { return 2; }
        }

        protected ulong VMR_NO_ERROR
        {
            get { return 0; }
        }

        protected ulong VMR_SDA_ERROR
        {
            get { return 1; }
        }

        /// <summary>
        /// Each get builds a new list. SetMaxCapabilities installs it as the valid PECS command set
        /// without asking the instrument.
        /// </summary>
        protected IEnumerable<PecsFirmwareCommand> MaxPECSCommands
        {
            get
            {
                return new List<PecsFirmwareCommand>()
                {
                    PecsFirmwareCommand.ResetDSP,
                    PecsFirmwareCommand.RefreshActive,
                    PecsFirmwareCommand.ActivatePreset1,
                    PecsFirmwareCommand.ActivatePreset2,
                    PecsFirmwareCommand.ActivatePreset3,
                    PecsFirmwareCommand.ToggleSineGen,
                    PecsFirmwareCommand.SetVCGain,
                    PecsFirmwareCommand.GetVCGain,
                    PecsFirmwareCommand.MuteOutput,
                    PecsFirmwareCommand.EnableOutput,
                    PecsFirmwareCommand.StartRealTimeDataStreaming,
                    PecsFirmwareCommand.StopRealTimeDataStreaming,
                    PecsFirmwareCommand.GetRealTimeData,
                    PecsFirmwareCommand.PulsedSineGen,
                    PecsFirmwareCommand.GetChannelLevels,
                    PecsFirmwareCommand.StopDSP,
                    PecsFirmwareCommand.StartDSP,
                    PecsFirmwareCommand.CallSubProgram,
                    PecsFirmwareCommand.VerifyEEPROM,
                    PecsFirmwareCommand.ToggleUIEnable,
                    PecsFirmwareCommand.ReadWriteEEPROMBlock,
                    PecsFirmwareCommand.EnableDataLog,
                    PecsFirmwareCommand.DisableDataLog,
                    PecsFirmwareCommand.ResetDataLog
                };
            }
        }

        /// <summary>
        /// Each get builds a new list, which SetMaxCapabilities installs as the firmware-level
        /// command set.
        /// </summary>
        protected IEnumerable<FirmwareCommand> MaxFirmwareCommands
        {
            get
            {
                return new List<FirmwareCommand>()
                {
                    FirmwareCommand.RebootInstrument,
                    FirmwareCommand.InitializeFeedbackCanceller,
                    FirmwareCommand.AbortFBCInitialization,
                    FirmwareCommand.RefreshActive,
                    FirmwareCommand.ActivatePreset,
                    FirmwareCommand.IsSineGeneratorEnabled,
                    FirmwareCommand.EnableSineGenerator,
                    FirmwareCommand.SetVolumeControlGain,
                    FirmwareCommand.MuteOutput,
                    FirmwareCommand.PulsedSineGen,
                    FirmwareCommand.ToneBurstSequence,
                    FirmwareCommand.PulsedSineGen,
                    FirmwareCommand.CallSubProgram,
                    FirmwareCommand.EnableUserInterface,
                    FirmwareCommand.RestoreSettings,
                    FirmwareCommand.SaveSettings,
                    FirmwareCommand.EnableDataLog,
                    FirmwareCommand.ResetDataLog
                };
            }
        }

        /// <summary>
        /// Each get builds a new list, which SetMaxCapabilities installs as the status flag set.
        /// </summary>
        protected IEnumerable<FirmwareStatusFlag> MaxStatusFlags
        {
            get
            {
                return new List<FirmwareStatusFlag>()
                {
                    FirmwareStatusFlag.BusyStatus,
                    FirmwareStatusFlag.SineGeneratorStatus,
                    FirmwareStatusFlag.MuteStatus,
                    FirmwareStatusFlag.RealTimeDataActive,
                    FirmwareStatusFlag.DSPEnabled,
                    FirmwareStatusFlag.SelfTestResult
                };
            }
        }

        /// <summary>
        /// Virtual so derived types can widen the measurement set that SetMaxCapabilities installs.
        /// </summary>
        protected virtual IEnumerable<FirmwareMeasurement> MaxMeasurements
        {
            get
            {
                return new List<FirmwareMeasurement>()
                {
                    FirmwareMeasurement.RealTimeData,
                    FirmwareMeasurement.GetChannelLevels
                };
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// The channel is selected first because the protocol driver talks to whichever channel is
        /// active. The abort goes out as a raw SSI command, with no busy wait before it.
        /// </summary>
        public override void AbortFBCInitialization()
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            SendSSICommand(AbortFBCInitializationCommand);
        }

        /// <summary>
        /// Negative indexes throw. An index above 6 only refreshes the current settings and leaves
        /// LastActiveMemory as it is. Otherwise the index picks from PresetCommands and is
        /// remembered for later refreshes; for example, memory 1 sends ActivatePreset2, which
        /// GetCommandCode and GetDSPVector encode as slave command 10 with vector 1.
        /// </summary>
        public override void ActivatePreset(int memory)
        {
            if (memory < 0)
            {
                throw new MemoryIndexInvalidException("Invalid Instrument Preset index");
            }

            // RefreshActive encodes as slave command 10 with vector 0xFF, the same slave command
            // the presets use.
            if (memory > 6)
            {
                SendCommand(PecsFirmwareCommand.RefreshActive);
                return;
            }

            LastActiveMemory = PresetCommands.ElementAt(memory);
            SendCommand(LastActiveMemory);
        }

        /// <summary>
        /// Uses the ReadWriteEEPROMBlock slave command (14) with the memory type's block code as
        /// the vector. It fails early unless BurnRAMBlock is listed, which UpdateCommandCapability
        /// does only when an RWBlock2, RWBlock3 or RWBlock4 capability bit is set.
        /// </summary>
        public override void BurnRAMBlock(MemoryTypeID memoryType)
        {
            if (!IsCommandSupported(FirmwareCommand.BurnRAMBlock))
            {
                throw new CommandNotSupportedException(FirmwareCommand.BurnRAMBlock);
            }

            int commandCode = GetCommandCode(PecsFirmwareCommand.ReadWriteEEPROMBlock);
            // A type code of -1 marks a memory type that has no block code under the current
            // capabilities, and that case throws.
            int typeCode = (int)GetTypeCodeForMemoryType(memoryType);
            if (typeCode == -1)
            {
                throw new CommandNotSupportedException(string.Format(CultureInfo.InvariantCulture,
                                                                     "FirmwareProtocol.BurnRAMBlock not supported for {0}.",
                                                                     memoryType));
            }

            SendSlaveCommand(commandCode, typeCode);
        }

        /// <summary>
        /// The address is sent as two bytes, high byte first, and only its low 16 bits are kept:
        /// 0x1234 becomes 12 34, and 0x12345 becomes 23 45. The busy wait here is repeated inside
        /// SendCommand before the write.
        /// </summary>
        public override void CallSubProgram(uint programAddress)
        {
            if (!IsCommandSupported(FirmwareCommand.CallSubProgram))
            {
                throw new CommandNotSupportedException(FirmwareCommand.CallSubProgram);
            }

            byte[] data = new byte[2];
            data[0] = Convert.ToByte((programAddress >> 8) & 0xFF);
            data[1] = Convert.ToByte(programAddress & 0xFF);
            WaitForNotBusy();
            SendCommand(PecsFirmwareCommand.CallSubProgram, data);
        }

        /// <summary>
        /// Fixed expected run times: 17 s for feedback canceller initialization, 4 s for each
        /// self-diagnostics step, 5 s for a reboot and zero for every other command.
        /// RebootInstrumentAndWaitForNotBusy scales both its reconnect deadline and its busy wait
        /// from the reboot value.
        /// </summary>
        public override TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            TimeSpan duration;
            switch (command)
            {
                case FirmwareCommand.InitializeFeedbackCanceller:
                    {
                        duration = new TimeSpan(0, 0, 0, 17, 0);
                        break;
                    }
                case FirmwareCommand.SelfDiagnosticsInit:
                    {
                        duration = new TimeSpan(0, 0, 0, 4, 0);
                        break;
                    }
                case FirmwareCommand.SelfDiagnosticsTest:
                    {
                        duration = new TimeSpan(0, 0, 0, 4, 0);
                        break;
                    }
                case FirmwareCommand.RebootInstrument:
                    {
                        duration = new TimeSpan(0, 0, 0, 5, 0);
                        break;
                    }
                default:
                    {
                        duration = new TimeSpan(0, 0, 0, 0, 0);
                        break;
                    }
            }

            return duration;
        }

        /// <summary>
        /// Enable and disable both use slave command 18 and differ only in the vector: 1 to enable
        /// and the default 0 to disable.
        /// </summary>
        public override void EnableDataLog(bool bTurnOn)
        {
            if (!IsCommandSupported(FirmwareCommand.EnableDataLog))
            {
                throw new CommandNotSupportedException(FirmwareCommand.EnableDataLog);
            }

            if (bTurnOn)
            {
                SendCommand(PecsFirmwareCommand.EnableDataLog);
            }
            else
            {
                SendCommand(PecsFirmwareCommand.DisableDataLog);
            }
        }

        /// <summary>
        /// Reads the live status and sends the toggle only when the current state differs from the
        /// request, so calling it twice with true leaves the generator on.
        /// ExecutePostSineGeneratorCommandActions runs only after a toggle was actually sent.
        /// </summary>
        public override void EnableSineGenerator(bool turnOn)
        {
            bool isEnabled = GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
            if ((isEnabled && !turnOn) || (!isEnabled && turnOn))
            {
                SendCommand(PecsFirmwareCommand.ToggleSineGen);
                ExecutePostSineGeneratorCommandActions(turnOn);
            }
        }

        /// <summary>
        /// Follows the same toggle-when-different rule as the sine generator. CheckLastStatus
        /// reports the UI as enabled when status bit 0x0010 is clear.
        /// </summary>
        public override void EnableUserInterface(bool bEnable)
        {
            if (!IsCommandSupported(FirmwareCommand.EnableUserInterface))
            {
                throw new CommandNotSupportedException(FirmwareCommand.EnableUserInterface);
            }

            bool isEnabled = GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.UIEnableStatus);
            if ((isEnabled && !bEnable) || (!isEnabled && bEnable))
            {
                SendCommand(PecsFirmwareCommand.ToggleUIEnable);
            }
        }

        /// <summary>
        /// Throws in this family; derived protocols that support reinitialization override it.
        /// </summary>
        public virtual void ReinitializeFirmware(byte newMemoryIndex = 255)
        {
            throw new NotSupportedException("Only Tesla firmware and newer support the SSI_EXEC_REINIT SSI command.");
        }

        /// <summary>
        /// Sends slave command 24 and returns without waiting, although CommandExecutionDuration
        /// expects the operation to take about 17 seconds.
        /// </summary>
        public override void InitializeFeedbackCanceller()
        {
            if (!IsCommandSupported(FirmwareCommand.InitializeFeedbackCanceller))
            {
                throw new CommandNotSupportedException(FirmwareCommand.InitializeFeedbackCanceller);
            }

            SendCommand(PecsFirmwareCommand.InitializeFeedbackFilter);
        }

        /// <summary>
        /// Sends slave command 20 with no supported-command check. Its expected run time of 4
        /// seconds comes from CommandExecutionDuration, and the caller has to wait it out.
        /// </summary>
        public override void InitializeSelfDiagnostics()
        {
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsInit);
        }

        /// <summary>
        /// Polls the instrument rather than using the cached LatestStatus.
        /// </summary>
        public override bool IsSineGeneratorEnabled()
        {
            return GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.SineGeneratorStatus);
        }

        /// <summary>
        /// Mute and unmute both use slave command 8, with vector 0 to mute and 1 to enable output.
        /// Nothing is sent when the state already matches the request, but PostMuteOutput runs in
        /// every case.
        /// </summary>
        public override void MuteOutput(bool muteOn)
        {
            bool isMuted = GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.MuteStatus);
            if (isMuted && !muteOn)
            {
                SendCommand(PecsFirmwareCommand.EnableOutput);
            }

            if (!isMuted && muteOn)
            {
                SendCommand(PecsFirmwareCommand.MuteOutput);
            }

            PostMuteOutput();
        }

        /// <summary>
        /// Relies on FirmwareStatusFlag and InstrumentStatus sharing numeric values. A flag whose
        /// number has no InstrumentStatus member returns false; a defined member that
        /// CheckLastStatus does not decode throws StatusBitInvalidException. The answer comes from
        /// the last status poll.
        /// </summary>
        public override bool ReadLastStatusFlag(FirmwareStatusFlag status)
        {
            bool isSet = false;
            if (Enum.IsDefined(typeof(InstrumentStatus), (int)status))
            {
                InstrumentStatus statusType = (InstrumentStatus)status;
                isSet = GetLastStatus(statusType);
            }

            return isSet;
        }

        /// <summary>
        /// Same mapping as ReadLastStatusFlag, but the instrument is polled first.
        /// </summary>
        public override bool ReadStatusFlag(FirmwareStatusFlag status)
        {
            bool isSet = false;
            if (Enum.IsDefined(typeof(InstrumentStatus), (int)status))
            {
                InstrumentStatus statusType = (InstrumentStatus)status;
                isSet = GetStatus(InstrumentHandle.ProgrammerChannel, statusType);
            }

            return isSet;
        }

        /// <summary>
        /// The reset goes out without CRC framing, and the saved CRC write setting is put back
        /// afterwards. The auto-execute flag is then cleared and LastActiveMemory returns to the
        /// first preset, so a later RefreshActive sends ActivatePreset1.
        /// </summary>
        public override void RebootInstrument()
        {
            bool messageCRCWrite = MessageCRCWrite;
            MessageCRCWrite = false;
            SendCommand(PecsFirmwareCommand.ResetDSP);
            AutoExecuteEnabled = false;
            MessageCRCWrite = messageCRCWrite;
            LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
        }

        /// <summary>
        /// Defaults to a 6-second pause after the reboot and 2 retries.
        /// </summary>
        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            RebootInstrumentAndWaitForNotBusy(6000, 2, newDeviceAddressAfterReboot, needsSecurity);
        }

        /// <summary>
        /// Returns at once when ResetDSP is not a valid command. After the reboot and the fixed
        /// pause, it waits for the instrument to reconnect and then for the busy flag to clear. The
        /// reconnect deadline is the reboot duration times the retries left, counted from after the
        /// pause: 10 s with 2 retries, and 5 s from the same start after one busy timeout. When the
        /// retries run out the method returns normally instead of throwing.
        /// </summary>
        public virtual void RebootInstrumentAndWaitForNotBusy(int waitTimeMSAfterReboot, int numRetries,
                                                              string newDeviceAddressAfterReboot = null,
                                                              bool needsSecurity = true)
        {
            if (!IsValidCommand(InstrumentCommand.ResetDSP))
            {
                return;
            }

            RebootInstrument();
            Thread.Sleep(waitTimeMSAfterReboot);
            int retriesRemaining = numRetries;
            bool waiting = true;
            // The start time is taken after the initial sleep, so the pause does not count against
            // the reconnect deadline.
            DateTime startTime = DateTime.Now;
            while (waiting)
            {
                TimeSpan rebootDuration = CommandExecutionDuration(FirmwareCommand.RebootInstrument);
                while (!Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                {
                    Console.WriteLine("RebootInstrumentAndWaitForNotBusy: waiting isinstr - " + DateTime.Now);
                    // The cast to int drops fractional seconds; with a 5-second reboot duration
                    // and 2 retries left, the limit is 10 seconds.
                    if (DateTime.Now - startTime > new TimeSpan(0, 0, (int)(rebootDuration.TotalSeconds * retriesRemaining)))
                    {
                        throw new ProtocolException(Programmer.ActiveChannel,
                                                    "Time out occurred during RebootInstrumentAndWaitForNotBusy",
                                                    null);
                    }
                    Thread.Sleep(250);
                }

                try
                {
                    // NAK and programmer timeout errors on status reads are absorbed inside this
                    // wait. Only an InstrumentBusyException, raised when the 5-second budget runs
                    // out, costs a retry.
                    WaitForNotBusyIgnoreNAK(rebootDuration, new TimeSpan(0, 0, 0, 0, 250));
                    waiting = false;
                }
                catch (InstrumentBusyException)
                {
                    Console.WriteLine("RebootInstrumentAndWaitForNotBusy: retries remaining - " + retriesRemaining);
                    retriesRemaining--;
                    if (retriesRemaining <= 0)
                    {
                        waiting = false;
                    }
                }
            }

            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                                            "RebootInstrumentAndWaitForNotBusy: Total time = {0}",
                                            DateTime.Now - startTime));
            // The counter is the number of retries used, i.e. numRetries minus those left.
            Log.Debug(string.Format(CultureInfo.InvariantCulture,
                                    "TatraBase:RebootInstrumentAndWaitForNotBusy: Total reboot time = {0}, Counter = {1}",
                                    DateTime.Now - startTime,
                                    numRetries - retriesRemaining));
        }

        /// <summary>
        /// Resends the last preset command, so it re-applies the preset ActivatePreset last chose,
        /// or preset 1 after construction or a reboot.
        /// </summary>
        public override void RefreshActive()
        {
            SendCommand(LastActiveMemory);
        }

        public override void ResetDataLog()
        {
            if (!IsCommandSupported(FirmwareCommand.ResetDataLog))
            {
                throw new CommandNotSupportedException(FirmwareCommand.ResetDataLog);
            }

            SendCommand(PecsFirmwareCommand.ResetDataLog);
        }

        /// <summary>
        /// Sent as slave command 23 with vector 0.
        /// </summary>
        public override void ResetFBCInitialization()
        {
            if (!IsCommandSupported(FirmwareCommand.ResetFBCInitialization))
            {
                throw new CommandNotSupportedException(FirmwareCommand.ResetFBCInitialization);
            }

            SendCommand(PecsFirmwareCommand.ResetFBCInitialization);
        }

        /// <summary>
        /// Has two paths. With the RestoreSettings capability it sends slave command 14 with the
        /// value 128; SaveFittingSettings sends 0 on the same command. Without that capability, a
        /// reboot takes the place of the restore, and the method then waits for the instrument to
        /// reconnect and stop being busy.
        /// </summary>
        public override void RestoreFittingSettings()
        {
            if (IsCommandSupported(FirmwareCommand.RestoreSettings))
            {
                int commandCode = GetCommandCode(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                int restoreCode = 128;
                SendSlaveCommand(commandCode, restoreCode);
                return;
            }

            if (!IsValidCommand(InstrumentCommand.ResetDSP))
            {
                throw new CommandNotSupportedException(FirmwareCommand.RestoreSettings);
            }

            RebootInstrument();
            // This counts loop passes, not time. The reconnect loop below polls without sleeping,
            // so the limit is 20000 connection checks.
            int timeoutCount = 20000;
            Thread.Sleep(1200);
            int retriesRemaining = 2;
            bool waiting = true;
            while (waiting)
            {
                while (!Programmer.IsInstrumentConnected(Programmer.ActiveChannel))
                {
                    if (timeoutCount-- <= 0)
                    {
                        throw new InstrumentNotRespondingException("Time out occurred durring " + FirmwareCommand.RestoreSettings,
                                                                   null);
                    }
                }

                try
                {
                    // Waits up to 3 s and polls every 5000 ticks, which is 0.5 ms. A
                    // ProtocolException uses up one of the two tries; after the second, the method
                    // returns without throwing.
                    WaitForNotBusy(new TimeSpan(0, 0, 0, 3), new TimeSpan(5000L));
                    waiting = false;
                }
                catch (ProtocolException)
                {
                    retriesRemaining--;
                    if (retriesRemaining <= 0)
                    {
                        waiting = false;
                    }
                }
            }
        }

        public override void SaveFittingSettings()
        {
            if (!IsCommandSupported(FirmwareCommand.SaveSettings))
            {
                throw new CommandNotSupportedException(FirmwareCommand.SaveSettings);
            }

            int commandCode = GetCommandCode(PecsFirmwareCommand.ReadWriteEEPROMBlock);
            // Slave command 14 with the value 0 saves; RestoreFittingSettings uses 128 on the same
            // command.
            SendSlaveCommand(commandCode, 0);
        }

        /// <summary>
        /// Has no supported-command check. commandData must also implement IToneGenDigitalData, or
        /// the cast throws InvalidCastException. The stream is copied into the general-purpose
        /// buffer, and the message length is the control length plus the stream length; a 20-byte
        /// stream after a 16-byte header writes 36 bytes. The image uses slave command 22 with
        /// target spec 0.
        /// </summary>
        public override void StartToneSequence(IToneGeneratorCommandData commandData)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            SSIControlImage.SlaveCommand = 22;
            SSIControlImage.TargetMemorySpec = 0;
            IToneGenDigitalData digitalData = (IToneGenDigitalData)commandData;
            bool requiresAsyncSemantics = false;
            // The data object decides whether the write needs asynchronous semantics, and the flag
            // is passed on to WriteControlStructure.
            byte[] dataStream = digitalData.GetSSIDataStream(out requiresAsyncSemantics);
            int dataLength = dataStream.Length;
            int messageLength = SsiConstants.SSIControlLength + dataLength;
            Buffer.BlockCopy(dataStream, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, dataLength);
            WaitForNotBusy();
            WriteControlStructure(SSIControlImage.Image, messageLength, requiresAsyncSemantics);
            SendExecuteCommand();
        }

        /// <summary>
        /// Sends a raw SSI command through the protocol driver, with no busy wait and no control
        /// structure.
        /// </summary>
        public override void StopToneSequence()
        {
            if (!IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
            {
                throw new CommandNotSupportedException(FirmwareCommand.StopCustomToneSequence);
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            ProtocolDriver.SendCommand(StopCustomToneSequenceSSICommand);
        }

        public override void TestSelfDiagnostics()
        {
            SendCommand(PecsFirmwareCommand.SelfDiagnosticsTest);
        }

        /// <summary>
        /// Builds a new instance through the new() constraint on TToneGenCommandData;
        /// StartToneSequence later requires it to implement IToneGenDigitalData.
        /// </summary>
        public override IToneGeneratorCommandData ToneGeneratorCommandFactory()
        {
            return new TToneGenCommandData();
        }

        /// <summary>
        /// The numeric value of the tone sequence type becomes the vector of the PulsedSineGen
        /// slave command (12). TriggerPulsedSineGenerator sends the same command with vector 1.
        /// </summary>
        public override void TriggerBurstToneSequence(ToneSequenceType type, int? sequenceArgument = null)
        {
            int commandCode = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            int toneType = (int)type;
            SendSlaveCommand(commandCode, toneType);
        }

        public override void TriggerPulsedSineGenerator()
        {
            int commandCode = GetCommandCode(PecsFirmwareCommand.PulsedSineGen);
            SendSlaveCommand(commandCode, 1);
        }

        /// <summary>
        /// Polls the busy status and takes each sleep off the remaining budget, shortening the last
        /// sleep to whatever is left. With 1000 ms and a 300 ms interval it sleeps 300, 300, 300
        /// and 100 ms, then throws InstrumentBusyException if the instrument is still busy. It
        /// returns at once when not busy, and a zero budget throws on the first busy read.
        /// </summary>
        public override void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            while (TestStatus(InstrumentStatus.BusyStatus))
            {
                if (waitTime.TotalMilliseconds <= 0)
                {
                    throw new InstrumentBusyException("Tatra1FirmwareProtocol: Timeout waiting for command completion.", null);
                }

                if (waitTime <= pollingInterval)
                {
                    Thread.Sleep(waitTime);
                    waitTime -= waitTime;
                }
                else
                {
                    Thread.Sleep(pollingInterval);
                    waitTime -= pollingInterval;
                }
            }
        }

        /// <summary>
        /// Allocates RealTimeArrayLength values and lets ReadRealTimeData, which the derived type
        /// supplies, fill them through the ref overload of SendCommand.
        /// </summary>
        public override double[] GetDigitalRealTimeData()
        {
            double[] result = new double[RealTimeArrayLength];
            SendCommand(PecsFirmwareCommand.GetRealTimeData, ref result);
            return result;
        }

        public override bool IsMeasurementSupported(FirmwareMeasurement measurement)
        {
            return ValidMeasurements.Contains(measurement);
        }

        /// <summary>
        /// Two-byte command: GetCommandCode and GetDSPVector give the slave command and its vector,
        /// and SendSlaveCommand waits for not-busy, writes and executes. A command type with no
        /// case is sent as slave command 0.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand commandType)
        {
            if (InstrumentHandle == null)
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }

            int commandCode = GetCommandCode(commandType);
            int dspVector = GetDSPVector(commandType);
            SendSlaveCommand(commandCode, dspVector);
        }

        /// <summary>
        /// Sends the command, waits for not-busy, reads the result from the general-purpose buffer
        /// into SSIVerifyImage and copies it out. Only the commands listed in
        /// GetCommandResultLength have a length; any other throws ArgumentException after the
        /// command has already been sent.
        /// </summary>
        public virtual void SendCommand(PecsFirmwareCommand commandType, out byte[] result)
        {
            if (InstrumentHandle == null)
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }

            int commandCode = GetCommandCode(commandType);
            int dspVector = GetDSPVector(commandType);
            SendSlaveCommand(commandCode, dspVector);
            int resultLength = GetCommandResultLength(commandType);
            result = new byte[resultLength];
            WaitForNotBusy();
            ReadSSIBuffer(resultLength, SSIVerifyImage);
            Array.Copy(SSIVerifyImage.Image, SsiConstants.SSIGeneralPurposeBuffer, result, 0, resultLength);
        }

        /// <summary>
        /// Writes the command and an optional payload in one control structure, then executes it.
        /// With no payload only the 2 bytes starting at the slave command offset are written. With
        /// a payload the whole control header plus the payload is written; a 2-byte address gives
        /// SSIControlLength + 2. The payload goes into the general-purpose buffer and must fit
        /// there.
        /// </summary>
        public void SendCommand(PecsFirmwareCommand commandType, byte[] data)
        {
            if (InstrumentHandle == null)
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = GetCommandCode(commandType);
            SSIControlImage.TargetMemorySpec = GetDSPVector(commandType);
            int messageLength = 2;
            if (data != null && data.Length != 0)
            {
                Array.Copy(data, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, data.Length);
                messageLength = SsiConstants.SSIControlLength + data.Length;
            }

            WriteControlWithExecute(SSIControlImage.Image, messageLength);
        }

        /// <summary>
        /// Sends nothing itself; it hands each read command to its ReadRealTime hook. The DSP and
        /// feedback-filter commands, and any command not listed, leave result unchanged. Every base
        /// hook is empty except ReadRealTimeData, which derived types must supply.
        /// </summary>
        public virtual void SendCommand(PecsFirmwareCommand commandType, ref double[] result)
        {
            if (InstrumentHandle == null)
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }

            switch (commandType)
            {
                case PecsFirmwareCommand.StopDSP:
                case PecsFirmwareCommand.StartDSP:
                case PecsFirmwareCommand.InitializeFeedbackFilter:
                    {
                        break;
                    }
                case PecsFirmwareCommand.GetRealTimeData:
                    {
                        ReadRealTimeData(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetChannelLevels:
                    {
                        ReadRealTimeChannelLevels(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetGainVector:
                    {
                        ReadRealTimeChannelGain(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetOutputLevels:
                    {
                        ReadRealTimeOutputLevels(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetExpansionFlags:
                    {
                        ReadRealTimeExpansionActive(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetEnvironmentalDetectFlags:
                    {
                        ReadRealTimeEnvironmentalDetectFlags(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetEnvironmentalAdaptGains:
                    {
                        ReadRealTimeEnvironmentalAdaptGains(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetDynamicDirectionalMode:
                    {
                        ReadRealTimeDynamicDirectionalMode(ref result);
                        break;
                    }
                case PecsFirmwareCommand.GetBroadbandInputLevel:
                    {
                        ReadRealTimeBroadbandInputPower(ref result);
                        break;
                    }
            }
        }

        /// <summary>
        /// Works like the payload overload and then reads back GetCommandResultLength bytes. Unlike
        /// the out-only overload, it does not wait for not-busy between executing and reading.
        /// </summary>
        public virtual void SendCommand(PecsFirmwareCommand commandType, byte[] data, out byte[] result)
        {
            if (InstrumentHandle == null)
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = GetCommandCode(commandType);
            SSIControlImage.TargetMemorySpec = GetDSPVector(commandType);
            int messageLength = 2;
            if (data != null && data.Length != 0)
            {
                Array.Copy(data, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, data.Length);
                messageLength = SsiConstants.SSIControlLength + data.Length;
            }

            WriteControlWithExecute(SSIControlImage.Image, messageLength);
            int resultLength = GetCommandResultLength(commandType);
            result = new byte[resultLength];
            ReadSSIBuffer(resultLength, SSIVerifyImage);
            Array.Copy(SSIVerifyImage.Image, SsiConstants.SSIGeneralPurposeBuffer, result, 0, resultLength);
        }

        /// <summary>
        /// Checks the connection and the validity of CallSubProgram first. It then writes slave
        /// command 7 with a two-byte, high-byte-first entry point in the general-purpose buffer,
        /// the same encoding CallSubProgram uses, so only the low 16 bits are sent.
        /// </summary>
        public override void ExecuteSubProgram(uint subProgramEntryPoint)
        {
            if (Programmer == null || !Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel))
            {
                throw new EngineeringException("Instrument is not connected.");
            }

            if (!IsValidCommand(InstrumentCommand.CallSubProgram))
            {
                throw new EngineeringException("ExecuteSubProgram is not supported.");
            }

            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = 7;
            byte[] data = new byte[2];
            data[0] = Convert.ToByte((subProgramEntryPoint >> 8) & 0xFF);
            data[1] = Convert.ToByte(subProgramEntryPoint & 0xFF);
            Array.Copy(data, 0, SSIControlImage.Image, SsiConstants.SSIGeneralPurposeBuffer, data.Length);
            WriteControlWithExecute(SSIControlImage.Image, SsiConstants.SSIControlLength + data.Length);
        }

        /// <summary>
        /// Calls ExecuteSubProgram directly, which waits for not-busy before writing and reads no
        /// response either way.
        /// </summary>
        public override void ExecuteSubProgramWithoutResponse(uint subProgramEntryPoint)
        {
            ExecuteSubProgram(subProgramEntryPoint);
        }

        public override IFBCInitializationOrchestrator GetFBCInitializationFirmware()
        {
            // Returns a new orchestrator on every call, whatever the current capabilities are.
            return new InspireFBCInitializationOrchestrator();
        }

        /// <summary>
        /// Binds this instance to the handle and returns itself, so the commands and measurements
        /// interfaces share one InstrumentHandle. Calling either one with a new handle retargets
        /// every later call.
        /// </summary>
        public override IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException(GetType().Name + "::GetFirmwareCommands - Instrument handle null");
            }

            InstrumentHandle = instrumentHandle;
            return this;
        }

        public override bool GetLastStatus(InstrumentStatus statusType)
        {
            return CheckLastStatus(statusType);
        }

        public override IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle)
        {
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException(GetType().Name + "::GetMeasurementsFirmware - Instrument handle null");
            }

            InstrumentHandle = instrumentHandle;
            return this;
        }

        /// <summary>
        /// Returns null unless RealEarMeasurement is in ValidMeasurements. The constructor defaults
        /// and the SetMaxCapabilities lists leave it out, while UpdateCommandCapability always adds
        /// it, so an orchestrator is available only after capabilities have been read.
        /// </summary>
        public override IREMOrchestrator GetREMOrchestrator()
        {
            IREMOrchestrator orchestrator = null;
            if (IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
            {
                orchestrator = new TREMOrchestrator();
            }

            return orchestrator;
        }

        /// <summary>
        /// Switches the active channel before polling, and that channel stays active for later
        /// driver calls.
        /// </summary>
        public override bool GetStatus(ulong programmerChannel, InstrumentStatus statusType)
        {
            Programmer.SetActiveChannel(programmerChannel);
            return TestStatus(statusType);
        }

        /// <summary>
        /// Order matters. ReadInstrumentInfo selects the channel and device address and fills the
        /// config. InstrumentHandle is stored before the later steps use it. After
        /// EnableAutoExecute's status read, AutoExecuteEnabled decides whether the capability read
        /// sends a separate execute. The two hooks run before and after ReadSSICapabilites, which
        /// replaces the default command lists.
        /// </summary>
        public override InstrumentHandle Identify(ulong programmerChannel)
        {
            InstrumentHandle handle = new InstrumentHandle()
                                      {
                                          Programmer = Programmer.Handle,
                                          ProgrammerChannel = programmerChannel
                                      };
            FirmwareConfig config = ReadInstrumentInfo(programmerChannel);
            handle.FirmwareConfig = config;
            InstrumentHandle = handle;
            Log.Info("Tatra1FirmwareProtocol.Identify - programmerChannel : " +
                     programmerChannel.ToString(CultureInfo.InvariantCulture));
            Log.Info("Tatra1FirmwareProtocol.Identify - Configuration: \n" + config);
            EnableAutoExecute();
            DoPreSSIIdentifySteps();
            ReadSSICapabilites(programmerChannel);
            DoAdditionalIdentifySteps();
            return handle;
        }

        /// <summary>
        /// Acts only when the active driver supports auto-execute mode. The status read afterwards
        /// refreshes LatestStatus and AutoExecuteEnabled.
        /// </summary>
        public override void EnableAutoExecute()
        {
            IProtocolDriver protocolDriver = m_Programmer.GetActiveProtocolDriver();
            if (protocolDriver.IsModeSupported(SSI_Modes.SSI_AutoExecute))
            {
                SendSSICommand(SSIEnableAutoExecuteCommand);
                TestStatus(InstrumentStatus.CmdError);
            }
        }

        /// <summary>
        /// Maps the InstrumentCommand value to PecsFirmwareCommand by number. A value with no
        /// PecsFirmwareCommand member is reported as invalid rather than raising an error.
        /// </summary>
        public override bool IsValidCommand(InstrumentCommand commandType)
        {
            bool isValid = false;
            if (Enum.IsDefined(typeof(PecsFirmwareCommand), (int)commandType))
            {
                PecsFirmwareCommand pecsCommand = (PecsFirmwareCommand)commandType;
                isValid = ValidPECSCommands.Contains(pecsCommand);
            }

            return isValid;
        }

        /// <summary>
        /// Reads every critical block the definition names, one whole block at a time, through the
        /// name-based overload.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool withVerify)
        {
            Log.Debug(GetType().Name + ".Read(InstrumentHandle,FirmwareDefinition,WithVerify)");
            string[] memoryBlockNames = firmwareDef.GetCriticalMemoryBlockNames();
            foreach (string memoryBlockName in memoryBlockNames)
            {
                Read(instrumentHandle, firmwareDef.MemoryBlocks, memoryBlockName, withVerify);
            }
        }

        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype,
                                  bool withVerify)
        {
            Read(instrumentHandle, firmwareDef.MemoryBlockCollection, memtype, withVerify);
        }

        public override void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype,
                                  bool withVerify)
        {
            Log.Debug(GetType().Name + ".Read(InstrumentHandle, FirmwareDefinition, MemoryName, WithVerify)");
            Read(instrumentHandle, firmwareDef.MemoryBlocks, memtype, withVerify);
        }

        /// <summary>
        /// Reads only the given range of the block. The block is created in the collection if it is
        /// missing, and a null result throws MemoryTypeIDInvalidException.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange,
                                  bool withVerify)
        {
            string typeName = GetType().Name;
            Log.Debug(typeName + ".Read(InstrumentHandle,FirmwareDefinition,MemoryRange,WithVerify)");
            Log.Info(typeName + ".Read - InstrumentHandle                    : " + instrumentHandle);
            Log.Info(typeName + ".Read - MemTypeId containing range          : " + memRange.MemoryTypeName);
            Log.Info(typeName + ".Read - MemRange to be read (start address) : " +
                     memRange.StartAddress.ToString("X4", CultureInfo.InvariantCulture));
            Log.Info(typeName + ".Read - MemRange to be read (length)        : " +
                     memRange.Length.ToString("X4", CultureInfo.InvariantCulture));
            Log.Info(typeName + ".Read - Verify is                           : " + (withVerify ? "On" : "Off"));
            InstrumentHandle = instrumentHandle;
            IMemoryBlockDataCollection memoryBlocks = firmwareDef.MemoryBlockCollection;
            // The live instrument image for this block receives the data that ReadMemoryRange
            // reads.
            IMemoryBlockData targetBlock = memoryBlocks.CreateOrFind(memRange.MemoryTypeID);
            if (targetBlock == null)
            {
                Log.Debug(typeName + ".Read -Target Memory Block not found. " + memRange.MemoryTypeName);
                throw new MemoryTypeIDInvalidException(typeName + ":Read() Target Memory Block not found. " +
                                                       memRange.MemoryTypeName);
            }

            ReadMemoryRange(targetBlock, memRange, instrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock), withVerify);
        }

        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks,
                                  MemoryTypeID memtype, bool withVerify)
        {
            IMemoryBlockData memBlockData = memoryBlocks.CreateOrFind(memtype);
            Read(instrumentHandle, memBlockData, instrumentHandle.GetLiveInstrumentMemoryBlocks(memBlockData), withVerify);
        }

        /// <summary>
        /// Whole-block read: the range starts at word 0 and spans the block's buffer length in
        /// words.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData,
                                  IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks, bool WithVerify)
        {
            InstrumentHandle = instrumentHandle;
            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = memBlockData.MemoryBlockSpecification.MemoryName;
            range.MemoryTypeID = memBlockData.MemoryBlockSpecification.MemoryType;
            range.StartAddress = 0;
            range.Length = (uint)memBlockData.MemoryBlockSpecification.BufferLengthInWords;
            ReadMemoryRange(memBlockData, range, liveInstrumentMemoryBanks, WithVerify);
        }

        /// <summary>
        /// Looks the block up by name and reads it whole; an unknown name throws before any
        /// instrument traffic.
        /// </summary>
        public override void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype,
                                  bool withVerify)
        {
            string typeName = GetType().Name;
            Log.Debug(typeName + ".Read(InstrumentHandle, MemoryBlockCollection, MemoryTypeID, WithVerify)");
            Log.Info(typeName + ".Read - InstrumentHandle: " + instrumentHandle + Environment.NewLine);
            Log.Info(typeName + ".Read - MemTypeId to read on channel " + instrumentHandle.ProgrammerChannel + ": " + memtype);
            Log.Info(typeName + ".Read - Verify is : " + (withVerify ? "On" : "Off"));
            InstrumentHandle = instrumentHandle;
            MemoryBlockDefinition targetBlock = memoryBlocks.Find(memtype);
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException(typeName + ".Read() Target Memory Block not found. " + memtype);
            }

            MemoryRange range = new MemoryRange()
                                {
                                    MemoryTypeName = targetBlock.MemoryName,
                                    StartAddress = 0,
                                    Length = (uint)targetBlock.BufferLengthInWords
                                };
            ReadMemoryRange(targetBlock,
                            range,
                            instrumentHandle.GetLiveInstrumentMemoryBlocks((IMemoryBlockData)targetBlock),
                            withVerify);
        }

        /// <summary>
        /// Caches the active protocol driver at the time of the call. Nearly every other member
        /// uses Programmer or ProtocolDriver, so this must be called before any instrument traffic.
        /// </summary>
        public override void SetProgrammer(IProgrammer programmer)
        {
            m_Programmer = programmer;
            m_ProtocolDriver = Programmer.GetActiveProtocolDriver();
        }

        /// <summary>
        /// StartDSP and StopDSP both go through EnableDSPProcessing, which does nothing when the
        /// DSP is already in the requested state.
        /// </summary>
        public override void StartDSP()
        {
            EnableDSPProcessing(true);
        }

        public override void StopDSP()
        {
            EnableDSPProcessing(false);
        }

        /// <summary>
        /// Computes the CRC-16 of the stream with the last countBytesToIgnoreAtEnd bytes left out;
        /// for 10 bytes with 2 ignored, it covers the first 8. An empty stream, or one with every
        /// byte ignored, returns the initial value 0xFFFF. Uses the shared CRC16 register.
        /// </summary>
        public ushort GetCRCForByteBuffer(byte[] stream, int countBytesToIgnoreAtEnd = 0)
        {
            InitCRC();
            ushort crc = CRC16;
            int countBytesToProcess = stream.Length - countBytesToIgnoreAtEnd;
            int index = 0;
            foreach (byte value in stream)
            {
                if (index >= countBytesToProcess)
                {
                    break;
                }
                crc = CRC_16_CCITT(value);
                index++;
            }

            return crc;
        }

        /// <summary>
        /// Start and stop use slave commands 15 and 16 with vector 0, and there is no
        /// supported-command check.
        /// </summary>
        public override void ToggleRealTimeData(bool turnOn)
        {
            if (turnOn)
            {
                SendCommand(PecsFirmwareCommand.StartRealTimeDataStreaming);
            }
            else
            {
                SendCommand(PecsFirmwareCommand.StopRealTimeDataStreaming);
            }
        }

        /// <summary>
        /// Whole-block check: compares a CRC over the local copy with the instrument's checksum of
        /// the same range, and throws on a mismatch unless throwOnChecksumFailure is false.
        /// </summary>
        public override bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle,
                                                       IMemoryBlockDataCollection memCollection,
                                                       MemoryTypeID memtype,
                                                       bool throwOnChecksumFailure = true)
        {
            InstrumentHandle = instrumentHandle;
            IMemoryBlockData targetBlock = memCollection.CreateOrFind(memtype);
            if (targetBlock == null)
            {
                string typeName = GetType().Name;
                Log.Debug(typeName + ".VerifyMemoryRangeChecksum - Target Memory Block not found. " + memtype);
                throw new MemoryTypeIDInvalidException(typeName +
                                                       ":VerifyMemoryBlockChecksum() Target Memory Block not found - " +
                                                       memtype);
            }

            MemoryRange range = new MemoryRange()
                                {
                                    MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName,
                                    StartAddress = 0,
                                    Length = (uint)targetBlock.MemoryBlockSpecification.BufferLengthInWords
                                };
            return VerifyRangeChecksum(range, targetBlock, throwOnChecksumFailure);
        }

        /// <summary>
        /// Compares a caller-supplied byte buffer with the instrument's checksum of the block, both
        /// shortened by countWordsToIgnoreAtEnd words. The instrument range drops that many words,
        /// and the local CRC drops words times bytes per word; 2 words of a 16-bit block leave out
        /// 4 bytes. A mismatch is logged with the buffer in hex and returns false; it does not
        /// throw.
        /// </summary>
        public override bool VerifyMemoryChecksum(InstrumentHandle instrumentHandle,
                                                  IMemoryBlockDataCollection memCollection,
                                                  MemoryTypeID memoryTypeID,
                                                  byte[] bufferBytes,
                                                  int countWordsToIgnoreAtEnd = 0)
        {
            InstrumentHandle = instrumentHandle;
            IMemoryBlockData targetBlock = memCollection.CreateOrFind(memoryTypeID);
            if (targetBlock == null)
            {
                string typeName = GetType().Name;
                Log.Debug(typeName + ".VerifyMemoryRangeChecksum - Target Memory Block not found. " + memoryTypeID);
                throw new MemoryTypeIDInvalidException(typeName +
                                                       ":VerifyMemoryBlockChecksum() Target Memory Block not found - " +
                                                       memoryTypeID);
            }

            MemoryRange range = new MemoryRange()
                                {
                                    MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName,
                                    StartAddress = 0,
                                    Length = (uint)(targetBlock.MemoryBlockSpecification.BufferLengthInWords -
                                                    countWordsToIgnoreAtEnd)
                                };
            // The local checksum is taken over the caller's bytes, not the block's stored data.
            int localChecksum = GetCRCForByteBuffer(bufferBytes,
                                                    countWordsToIgnoreAtEnd *
                                                    targetBlock.MemoryBlockSpecification.BitsPerWord / 8);
            int instrumentChecksum = ReadMemoryRangeChecksum(targetBlock, range);
            bool checksumMatches = localChecksum == instrumentChecksum;
            if (!checksumMatches)
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture,
                                        "{0}.VerifyMemoryRangeChecksum - Checksum failed for memory {1}. Instrument {2:X4}, block {3:X4}.",
                                        GetType().Name, memoryTypeID, instrumentChecksum, localChecksum));
                StringBuilder bufferText = new StringBuilder(bufferBytes.Length * 3);
                foreach (byte value in bufferBytes)
                {
                    bufferText.AppendFormat(CultureInfo.InvariantCulture, "{0:X2},", value);
                }
                Log.Debug(bufferText);
            }

            return checksumMatches;
        }

        public override bool VerifyMemoryRangeChecksum(InstrumentHandle instrumentHandle,
                                                       IMemoryBlockDataCollection memCollection,
                                                       MemoryRange range,
                                                       bool throwOnChecksumFailure = true)
        {
            InstrumentHandle = instrumentHandle;
            IMemoryBlockData targetBlock = memCollection.CreateOrFind(range.MemoryTypeID);
            if (targetBlock == null)
            {
                string typeName = GetType().Name;
                Log.Debug(typeName + ".VerifyMemoryRangeChecksum - Target Memory Block not found. " + range.MemoryTypeName);
                throw new MemoryTypeIDInvalidException(typeName +
                                                       ":VerifyMemoryRangeChecksum() Target Memory Block not found - " +
                                                       range.MemoryTypeName);
            }

            return VerifyRangeChecksum(range, targetBlock, throwOnChecksumFailure);
        }

        /// <summary>
        /// NAK and programmer timeout errors from status reads are collected instead of thrown. A
        /// failed read leaves isBusy at its previous value, which starts as true, so a failure
        /// counts as still busy. The budget and interval work as in WaitForNotBusy(TimeSpan,
        /// TimeSpan), and the timeout exception carries all collected errors in an
        /// AggregateException.
        /// </summary>
        public void WaitForNotBusyIgnoreNAK(TimeSpan waitTime, TimeSpan pollingInterval)
        {
            List<Exception> exceptions = new List<Exception>();
            bool isBusy = true;
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            while (isBusy)
            {
                try
                {
                    isBusy = TestStatus(InstrumentStatus.BusyStatus);
                }
                catch (NoAcknowledgementException ex)
                {
                    exceptions.Add(ex);
                }
                catch (Zenrovio.Hia.HardwareProgrammer.TimeoutException ex)
                {
                    exceptions.Add(ex);
                }

                if (isBusy)
                {
                    if (waitTime.TotalMilliseconds <= 0)
                    {
                        throw new InstrumentBusyException(GetType().Name + ": Timeout waiting for command completion.",
                                                          new AggregateException(exceptions));
                    }

                    if (waitTime <= pollingInterval)
                    {
                        Thread.Sleep(waitTime);
                        waitTime -= waitTime;
                    }
                    else
                    {
                        Thread.Sleep(pollingInterval);
                        waitTime -= pollingInterval;
                    }
                }
            }
        }

        /// <summary>
        /// For each critical block, writes only when the RAM block is modified or, when committing,
        /// its mapped EEPROM block reports modified after the RAM data is copied into it. A block
        /// the definition cannot find counts as unmodified.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool commit, bool verify)
        {
            Log.Debug(GetType().Name + ".Write( InstrumentHandle, FirmwareDefinition, commit, verify)");
            InstrumentHandle = instrumentHandle;
            string[] memoryBlockNames = firmwareDef.GetCriticalMemoryBlockNames();
            foreach (string memoryBlockName in memoryBlockNames)
            {
                MemoryBlockDefinition memoryBlock = firmwareDef.MemoryBlocks.Find(memoryBlockName);
                bool isModified = false;
                bool isEepromModified = false;
                if (memoryBlock != null && memoryBlock.IsDataModified)
                {
                    isModified = true;
                }

                Log.Info("Write - MemBlockId " + memoryBlockName + " is modified: " + isModified);
                if (commit && ((Dictionary<string, string>)firmwareDef.RamEepromMap).ContainsKey(memoryBlockName))
                {
                    string eepromBlockName = ((Dictionary<string, string>)firmwareDef.RamEepromMap)[memoryBlockName];
                    firmwareDef.MemoryBlocks.Copy(memoryBlockName, eepromBlockName);
                    MemoryBlockDefinition eepromBlock = firmwareDef.MemoryBlocks.Find(eepromBlockName);
                    isEepromModified = eepromBlock.IsDataModified;
                }

                if (isModified || isEepromModified)
                {
                    // The EEPROM-modified result is passed as the commit flag, so the EEPROM copy
                    // is written only when it changed.
                    Write(instrumentHandle, firmwareDef, memoryBlockName, isEepromModified, verify);
                }
            }
        }

        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype,
                                   bool commit, bool verify, bool forceWrite = false)
        {
            Write(instrumentHandle,
                  firmwareDef.MemoryBlockCollection,
                  instrumentHandle.GetLiveInstrumentMemoryBlocks(firmwareDef),
                  memtype,
                  firmwareDef.FirmwareSpecification.RamEepromSpecification,
                  commit,
                  verify,
                  forceWrite);
        }

        public override void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype,
                                   bool commit, bool verify)
        {
            Log.Debug(GetType().Name + ".Write( InstrumentHandle, FirmwareDefinition, memoryName, commit, verify)");
            Write(instrumentHandle,
                  firmwareDef.MemoryBlocks,
                  memtype,
                  (Dictionary<string, string>)firmwareDef.RamEepromMap,
                  commit,
                  verify,
                  false);
        }

        /// <summary>
        /// Writes one range using the caller's verification mode, with no checksum comparison here.
        /// The live image for the range is then updated with false as the last argument, the value
        /// WriteOnlyDifference also passes; WriteForced passes true.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange,
                                   bool verify)
        {
            string typeName = GetType().Name;
            Log.Debug(typeName + ".Write( InstrumentHandle, FirmwareDefinition, MemoryRange, verify)");
            InstrumentHandle = instrumentHandle;
            Log.Info(typeName + ".Write - InstrumentHandle: " + instrumentHandle);
            Log.Info(typeName + ".Write - MemoryRange to be written to: " +
                     memRange.StartAddress.ToString(CultureInfo.InvariantCulture));
            Log.Info(typeName + ".Write - Length of MemoryRange: " + memRange.Length.ToString("X4", CultureInfo.InvariantCulture));
            SetVerificationMode(verify);
            IMemoryBlockDataCollection memoryBlocks = firmwareDef.MemoryBlockCollection;
            IMemoryBlockData targetBlock = memoryBlocks.CreateOrFind(memRange.MemoryTypeID);
            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException(typeName + ":Write() Target Memory Block not found - " +
                                                       memRange.MemoryTypeName);
            }

            WriteMemoryRange(targetBlock, memRange);
            InstrumentHandle.GetLiveInstrumentMemoryBlocks(targetBlock).UpdateInstrumentState(targetBlock, memRange, false);
        }

        /// <summary>
        /// Writes the RAM block first. When committing and the map has an EEPROM counterpart, it
        /// then copies the RAM data into that block and writes it too, with the same verify and
        /// force settings.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection,
                                   IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype,
                                   IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            Log.Debug(GetType().Name +
                      ".Write( InstrumentHandle, IMemoryBlockDataCollection, MemoryTypeID, IMemoryBlockMap, commit, verify, forceWrite)");
            InstrumentHandle = instrumentHandle;
            Log.Info("Write - MemTypeId to be written to: " + memtype);
            Log.Info("Write - Commit flag: " + commit);
            Log.Info("Write - Verify flag: " + verify);
            Log.Info("Write - forceWrite flag: " + forceWrite);
            WriteMemoryBlock(memCollection, liveMemoryBanks, memtype, verify, forceWrite);
            if (commit && ((IDictionary<MemoryTypeID, MemoryTypeID>)ramEepromMap).ContainsKey(memtype))
            {
                MemoryTypeID eepromType = ((IDictionary<MemoryTypeID, MemoryTypeID>)ramEepromMap)[memtype];
                memCollection.Copy(memtype, eepromType);
                WriteMemoryBlock(memCollection, liveMemoryBanks, eepromType, verify, forceWrite);
            }
        }

        /// <summary>
        /// Converts the memory type to its name and continues along the name-based path.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection,
                                   MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, bool commit,
                                   bool verify, bool forceWrite)
        {
            string memoryName = (string)MemoryTypeIDStrings.Instance.EnumToStringMap[memtype];
            Write(instrumentHandle, memCollection, memoryName, ramEepromMap, commit, verify, forceWrite);
        }

        /// <summary>
        /// Writes the named RAM block and then, on commit, its mapped EEPROM block after copying
        /// the RAM data into it.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype,
                                   Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            Log.Debug(GetType().Name +
                      ".Write( InstrumentHandle, MemoryBlockCollection, MemoryName, Dictionary<MemoryTypeID, MemoryTypeID>, commit, verify, forceWrite)");
            InstrumentHandle = instrumentHandle;
            Log.Info("Write - MemTypeId to be written to: " + memtype);
            Log.Info("Write - Commit flag: " + commit);
            Log.Info("Write - Verify flag: " + verify);
            Log.Info("Write - forceWrite flag: " + forceWrite);
            WriteMemoryBlock(memCollection, memtype, verify, forceWrite);
            if (commit && ramEepromMap.ContainsKey(memtype))
            {
                string eepromType = ramEepromMap[memtype];
                memCollection.Copy(memtype, eepromType);
                WriteMemoryBlock(memCollection, eepromType, verify, forceWrite);
            }
        }

        /// <summary>
        /// Writes each range in order, creating blocks as needed. When verify is set and message
        /// CRCs are off, each range is then checked by block checksum, and a mismatch throws. While
        /// SupportsVerificationModeSetOnWrite is false, PacketVerify and the CRC flags keep the
        /// mode an earlier call set.
        /// </summary>
        public override void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection,
                                   MemoryRange[] memoryRanges, bool verify, bool forceWrite)
        {
            Log.Debug(GetType().Name + ".Write( InstrumentHandle, MemoryBlockCollection, MemoryRange[], verify, forceWrite)");
            InstrumentHandle = instrumentHandle;
            if (SupportsVerificationModeSetOnWrite)
            {
                SetVerificationMode(verify);
            }

            foreach (MemoryRange range in memoryRanges)
            {
                IMemoryBlockData targetBlock = memCollection.CreateOrFind(range.MemoryTypeID);
                WriteMemoryRange(targetBlock, range);
                if (verify && !MessageCRCWrite)
                {
                    VerifyRangeChecksum(range, targetBlock, true);
                }
            }
        }

        /// <summary>
        /// Computes a CRC over the block's local data for the range. The word size comes from the
        /// parent block's spec, so the start and length in words are turned into bytes at the
        /// parent's width: start 4 and length 10 at 16 bits cover bytes 8 to 27. A zero-length
        /// range returns 0.
        /// </summary>
        public override int CalcMemoryBlockChecksum(IMemoryBlockData memBlock, MemoryRange memRange)
        {
            IMemoryBlockSpecification parentSpec = memBlock.GetParentBlockSpecification();
            int bytesPerWord = parentSpec.BitsPerWord / 8;
            int rangeStart = (int)memBlock.GetRangeEffectiveStart(memRange) * bytesPerWord;
            int rangeLength = (int)memBlock.GetRangeLengthInWords(memRange) * bytesPerWord;
            byte[] buffer = new byte[rangeLength];
            memBlock.GetDataRange(rangeStart, ref buffer, 0, rangeLength);
            InitCRC();
            ushort crc = 0;
            for (int index = 0; index < rangeLength; index++)
            {
                crc = CRC_16_CCITT(buffer[index]);
            }

            return Convert.ToInt32(crc);
        }

        /// <summary>
        /// May be called after either PECSFirmwareCommand.StartDSP or StopDSP.  Has to handle all
        /// transceiver BLE specific things... e.g. all code that sends a stop dsp command must call
        /// this method after that command so that a BLE transceiver can enter pairing mode.  This
        /// is needed because BLE transceiver responds with NAK when we attempt this in these preset
        /// commands.
        /// </summary>
        public override void EnterBLEPairingMode(int duration)
        {
            throw new System.NotSupportedException("This is supported with Paris firmware and newer protocols only");
        }

        /// <summary>
        /// Does nothing when StartResistiveID is not a valid command.
        /// </summary>
        public override void StartResistiveID()
        {
            if (IsValidCommand(InstrumentCommand.StartResistiveID))
            {
                SendCommand(PecsFirmwareCommand.StartResistiveID);
            }
        }

        /// <summary>
        /// Gets the receiver data.
        /// </summary>
        /// <param name="ignoreReadyCheck">Only used for v2.0. If true, don't check firmware ready status </param>
        /// <returns></returns>
        public override byte[] GetReceiverData(bool ignoreReadyCheck)
        {
            // Returns null rather than throwing when either the command or the ready status flag
            // is unsupported.
            if(!IsValidCommand(InstrumentCommand.GetResistiveID) ||
               !IsStatusSupported(FirmwareStatusFlag.ReceiverIDResultsReady))
            { return null;}
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            
            // Unless ignoreReadyCheck is set, a fresh status read must show bit 0x0800, or null is
            // returned. When the read goes ahead, three bytes come back.
            if (!ignoreReadyCheck && !TestStatus(InstrumentStatus.ReceiverIDResultsReady))
            {
                return null;
            }

            
            byte[] result;
            SendCommand(PecsFirmwareCommand.GetResistiveID, out result);
            return result;
        }

        /// <summary>
        /// Throws in this family; newer protocols override it.
        /// </summary>
        public virtual void StartTone(int frequency, int level)
        {
            throw new System.NotSupportedException("This is supported with Napa firmware and newer protocols only");
        }

        public virtual void StopTone()
        {
            throw new System.NotSupportedException("This is supported with Napa firmware and newer protocols only");

        }

        #endregion // public methods

        #region protected methods

        /// <summary>
        /// Called from the base constructor, after the CRC table is built and before Log is
        /// assigned.
        /// </summary>
        protected abstract void AllocateSSIBuffers();

        /// <summary>
        /// Hook run before every two-byte status read in UpdateStatus.
        /// </summary>
        protected abstract void PreUpdateStatus();

        /// <summary>
        /// Fills result with RealTimeArrayLength values for GetDigitalRealTimeData.
        /// </summary>
        protected abstract void ReadRealTimeData(ref double[] result);

        /// <summary>
        /// Called first in ReadMemoryRange to turn the caller's verify flag into concrete
        /// verification settings for that block.
        /// </summary>
        protected abstract void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock);

        /// <summary>
        /// Waits between executing a checksum command and reading its two result bytes.
        /// </summary>
        protected abstract void WaitForInstrumentChecksumCompletion();

        /// <summary>
        /// Waits between executing a block read and reading the SSI buffer.
        /// </summary>
        protected abstract void WaitForReadCommandToComplete();

        protected virtual SsiConstants CreateSsiConstants()
        {
            return new SsiConstants();
        }

        /// <summary>
        /// True here, so EvaluateWriteStrategy may choose SpecificLocations for any memory group;
        /// derived types can exclude groups.
        /// </summary>
        protected virtual bool SpecificLocationsWriteStrategySupported(MemoryGroupID memoryGroupID)
        {
            return true;
        }

        /// <summary>
        /// Collects every location of the block that the live image knows and marks dirty, as
        /// absolute address/value pairs tagged with the memory group's type code. When the block's
        /// word size differs from its parent's, locations are counted in parent words from the
        /// block's offset in the parent: a 16-bit block of 10 words at 0x40 above its parent's
        /// base, over an 8-bit parent, scans parent locations 0x40 to 0x53. A null block adds
        /// nothing.
        /// </summary>
        protected void BuildAddressValueList(IMemoryBlockData memDefinition,
                                             IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks,
                                             List<AddressValuePair> list)
        {
            if (memDefinition == null)
            {
                return;
            }

            Log.Debug("BuildAddressValueList :" + memDefinition.MemoryBlockSpecification.MemoryType);
            IMemoryBlockData parentData = memDefinition;
            IMemoryBlockData sourceBlock = memDefinition;
            uint startLocation = 0;
            uint locationCount = (uint)memDefinition.MemoryBlockSpecification.BufferLengthInWords;
            // Without a parent the block serves as its own parent, so the width comparison below
            // is false and the block's own locations are used.
            if (memDefinition.MemoryBlockSpecification.ParentMemoryType != MemoryTypeID.Undefined)
            {
                parentData = memDefinition.ParentBlockData;
            }

            if (parentData.MemoryBlockSpecification.BitsPerWord != memDefinition.MemoryBlockSpecification.BitsPerWord)
            {
                startLocation = memDefinition.MemoryBlockSpecification.BaseInstrumentAddress -
                                parentData.MemoryBlockSpecification.BaseInstrumentAddress;
                locationCount = (uint)(memDefinition.MemoryBlockSpecification.BufferLengthInWords *
                                       memDefinition.MemoryBlockSpecification.BitsPerWord /
                                       parentData.MemoryBlockSpecification.BitsPerWord);
                sourceBlock = parentData;
            }

            uint endLocation = startLocation + locationCount;
            for (uint location = startLocation; location < endLocation; location++)
            {
                if (liveInstrumentMemoryBanks.IsLocationStateKnown(sourceBlock, location) &&
                    liveInstrumentMemoryBanks.IsLocationDirty(sourceBlock, location))
                {
                    ulong typeCode = GetTypeCodeForMemoryGroup(sourceBlock.MemoryBlockSpecification.MemoryGroup);
                    AddressValuePair pair = new AddressValuePair(typeCode,
                                                                 sourceBlock.MemoryBlockSpecification.BaseInstrumentAddress + location,
                                                                 sourceBlock.Data(location));
                    list.Add(pair);
                    Log.Debug(string.Format(CultureInfo.InvariantCulture,
                                            "Adding location: 0x{0:X6}: Value {1:X6}",
                                            pair.Address, pair.Data));
                }
            }

            Log.Debug(string.Format(CultureInfo.InvariantCulture,
                                    "BuildAddressValueList found {0} modified locations",
                                    list.Count));
        }

        /// <summary>
        /// Same CRC as GetCRCForByteBuffer, over the first len bytes of buffer; a len of 0 returns
        /// 0.
        /// </summary>
        protected int CalcMemoryBlockChecksum(byte[] buffer, int len)
        {
            InitCRC();
            ushort crc = 0;
            for (int index = 0; index < len; index++)
            {
                crc = CRC_16_CCITT(buffer[index]);
            }

            return Convert.ToInt32(crc);
        }

        /// <summary>
        /// Stores a whole block's bytes in the live image. The block's full range is mapped onto
        /// its parent the same way ReadMemoryRange does and converted to bytes at the parent's word
        /// width. The parent range's byte length is then copied from the start of
        /// intermediateBuffer to that byte offset.
        /// </summary>
        public override void ApplyData( InstrumentHandle instrumentHandle, 
                                          IMemoryBlockData targetBlock,
                                          PhysicalMemoryBlockCollectionNew liveInstrumentMemoryBanks,
                                          byte[] intermediateBuffer)
        {
            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
            range.MemoryTypeID = targetBlock.MemoryBlockSpecification.MemoryType;
            range.StartAddress = 0;
            range.Length       = (uint)targetBlock.MemoryBlockSpecification.BufferLengthInWords;

            IMemoryBlockData parentData = targetBlock;
            MemoryRange parentRange = new MemoryRange();
            if (targetBlock.MemoryBlockSpecification.ParentMemoryType != MemoryTypeID.Undefined)
            {
                parentData = targetBlock.ParentBlockData;

                parentRange.MemoryTypeName = parentData.MemoryBlockSpecification.MemoryName;			
                parentRange.MemoryTypeID = parentData.MemoryBlockSpecification.MemoryType;			

                parentRange.StartAddress = targetBlock.CalcParentAddress( range.StartAddress );
                parentRange.Length       = targetBlock.CalcParentRangeLength(range.StartAddress, range.Length);			
            }
            else
            {
                parentRange.MemoryTypeName = range.MemoryTypeName;
                parentRange.MemoryTypeID = range.MemoryTypeID;
                parentRange.StartAddress = range.StartAddress;
                parentRange.Length = range.Length;
                
            }

            int parentRangeStartBytes  = GetRangeLengthInBytes(parentRange.StartAddress, parentData.MemoryBlockSpecification.BitsPerWord);
            int parentRangeLengthBytes = GetRangeLengthInBytes(parentRange.Length, parentData.MemoryBlockSpecification.BitsPerWord);

            int length = parentRangeLengthBytes;
            int offset = parentRangeStartBytes;

            liveInstrumentMemoryBanks.SetDataRange(parentData,
                                                   offset, 
                                                   intermediateBuffer,  
                                                   0, 
                                                   length);
        }

        /// <summary>
        /// True when any bit of the flag's value is set in CapabilityFlags; each hit is logged at
        /// Info level.
        /// </summary>
        protected virtual bool CheckCapabilty(Capabilities capabilityFlag)
        {
            bool capabilityFound = false;

            long mask = (long)capabilityFlag;
            if ((CapabilityFlags & mask) != 0)
            {
                capabilityFound = true;
                Log.Info(capabilityFlag + " detected.");
            }

            return capabilityFound;
        }

        /// <summary>
        /// Decodes the cached status word without touching the instrument. Bits: 0x0001 DSP, 0x0002
        /// busy, 0x0004 command error, 0x0008 mute, 0x0010 UI (inverted, clear means enabled),
        /// 0x0020 sine generator, 0x0080 SSI SDA verify, 0x0100 vote, 0x0800 receiver ID ready,
        /// 0x8000 auto-execute. CrcError always reads false. A status of 0x0023 reads as DSP, busy
        /// and sine on with the UI enabled. Any other status type throws StatusBitInvalidException.
        /// </summary>
        protected virtual bool CheckLastStatus(InstrumentStatus statusType)
        {
            bool bitEnabled = false; ;
            switch (statusType)
            {
                case InstrumentStatus.DSPEnabled:
                    {
                        bitEnabled = (LatestStatus & 0x0001) != 0x0000;
                        break;
                    }
                case InstrumentStatus.BusyStatus:
                    {
                        bitEnabled = (LatestStatus & 0x0002) != 0x0000;
                        break;
                    }
                case InstrumentStatus.CmdError:
                    {
                        bitEnabled = (LatestStatus & 0x0004) != 0x0000;
                        break;
                    }
                case InstrumentStatus.MuteStatus:
                    {
                        bitEnabled = (LatestStatus & 0x0008) != 0x0000;
                        break;
                    }
                case InstrumentStatus.UIEnableStatus:
                    {
                        bitEnabled = (LatestStatus & 0x0010) == 0x0000;
                        break;
                    }
                case InstrumentStatus.SineGeneratorStatus:
                    {
                        bitEnabled = (LatestStatus & 0x0020) != 0x0000;
                        break;
                    }
                case InstrumentStatus.CrcError:
                    {
                        bitEnabled = false;
                        break;
                    }
                case InstrumentStatus.SSISDAVerify:
                    {
                        bitEnabled = (LatestStatus & 0x0080) != 0x0000;
                        break;
                    }
                case InstrumentStatus.VoteEnabled:
                    {
                        bitEnabled = (LatestStatus & 0x0100) != 0x0000;
                        break;
                    }
                case InstrumentStatus.AutoExecuteEnabled:
                    {
                        bitEnabled = (LatestStatus & 0x8000) != 0x0000;
                        break;
                    }
                case InstrumentStatus.ReceiverIDResultsReady:
                    {
                        bitEnabled = (LatestStatus & 0x0800) != 0x0000;
                        break;
                    }
                default:
                    {
                        throw new StatusBitInvalidException(GetType().Name + ".GetStatus(), Status Type is undefined - " +
                                                            statusType);
                    }
            }

            return bitEnabled;
        }

        /// <summary>
        /// Empty hook that Identify calls after capabilities are read.
        /// </summary>
        protected virtual void DoAdditionalIdentifySteps()
        {
        }

        /// <summary>
        /// Empty hook that Identify calls after auto-execute is enabled and before capabilities are
        /// read.
        /// </summary>
        protected virtual void DoPreSSIIdentifySteps()
        {
        }
        
        /// <summary>
        /// The current DSP state is read first, so a request that matches it returns before the
        /// connection and validity checks. Otherwise it writes slave command 6 with target spec 1
        /// to start or 0 to stop, the same codes GetCommandCode and GetDSPVector give StartDSP and
        /// StopDSP.
        /// </summary>
        protected void EnableDSPProcessing( bool enable )
        {
            // Nothing to do
            if ( enable == GetStatus( InstrumentHandle.ProgrammerChannel, InstrumentStatus.DSPEnabled ) )
            {
                return;
            }

            if ( Programmer == null ||
                 !Programmer.IsInstrumentConnected( InstrumentHandle.ProgrammerChannel ) )
            {
                throw new EngineeringException( "Instrument is not connected." );
            }

            if ( !IsValidCommand( enable ? InstrumentCommand.StartDSP : InstrumentCommand.StopDSP ) )
            {
                throw new EngineeringException( "DSPEnable is not supported." );
            }

            Programmer.SetActiveChannel( InstrumentHandle.ProgrammerChannel );
            WaitForNotBusy();
            SSIControlImage.SlaveCommand = 6;
            SSIControlImage.TargetMemorySpec = enable ? 1 : 0;
            WriteControlWithExecute( SSIControlImage.Image, 2 );
        }


		/// <summary>
		/// Chooses how WriteOnlyDifference writes a block, and never returns SmallestRange.
		/// BaseSystem blocks, an empty or single modified range, or modified words making up half
		/// the block or more keep AllModifiedRanges. For a 1000-word 16-bit block with ranges at
		/// word 10 (length 2) and word 500 (length 3), the total of 5 words costs 5 × (2 + 4) = 30
		/// bytes against a span of 10 to 502, i.e. 493 words or 986 bytes, so SpecificLocations
		/// wins if the group allows it. A null block throws.
		/// </summary>
		protected override WriteStrategy EvaluateWriteStrategy(IMemoryBlockData memDef, IPhysicalMemoryBlockCollection liveMemoryBanks)
		{
			WriteStrategy writeStrategy = WriteStrategy.AllModifiedRanges;

			if (memDef != null)
			{
				if (memDef.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.BaseSystem)
				{
					List<MemoryRange> ranges = liveMemoryBanks.FindModifiedRanges( memDef );
					int BufferLength = memDef.MemoryBlockSpecification.BufferLengthInWords;
					int sumTotalRange = 0;

					// Sentinel above any expected word address, so the first range always lowers
					// it; bottomLocation tracks the last modified word.
					int startLocation = 65000;
					int bottomLocation = 0;

					foreach (MemoryRange range in ranges)
					{
						sumTotalRange += (int)range.Length;
                        if ( range.StartAddress < startLocation )
                        {
                            startLocation = (int)range.StartAddress;
                        }
                        
                        int endLocation = (int)( range.StartAddress + range.Length ) - 1;
                        if ( endLocation > bottomLocation )
                        {
                            bottomLocation = endLocation;
                        }
            
					}

                    // create minimum range
                    int minLength = ( bottomLocation - startLocation ) + 1;
                    int bytesPerWord = memDef.MemoryBlockSpecification.BitsPerWord / 8;
                    int minByteLength = minLength * bytesPerWord;

					// SpecificLocations is considered only when the modified words are fewer than
					// half the buffer and spread over more than one range.
					if (sumTotalRange < BufferLength / 2 && ranges.Count > 1)
					{
						// each individual write transaction size - 4 is Control Structure
						int bytesModified = sumTotalRange * ( bytesPerWord + 4 );

						// Chooses SpecificLocations only when its per-location cost is below the
						// byte length of the smallest span covering every modified range.
						if (SpecificLocationsWriteStrategySupported(memDef.MemoryBlockSpecification.MemoryGroup) &&
						    bytesModified < minByteLength)
						{
							writeStrategy = WriteStrategy.SpecificLocations;
						}
						else
						{
							writeStrategy = WriteStrategy.AllModifiedRanges;
						}
					}

				}

			}
			else
			{
				throw new MemoryBlockDefinitionNullException("memDef reference is null in EvaluateWriteStrategy.");
			}

			return writeStrategy;
		}

        /// <summary>
        /// Hook that EnableSineGenerator calls only after it actually sent a toggle, with the
        /// requested state.
        /// </summary>
        protected virtual void ExecutePostSineGeneratorCommandActions(bool turnOn)
        {
        }

        /// <summary>
        /// Gets the TLM/Haydn command value for the given PECS command.
        /// This base version returns the TLM command value.
        /// </summary>
        /// <param name="commandType">The PECS command</param>
        /// <returns>The TLM command value</returns>
        protected virtual int GetCommandCode(PecsFirmwareCommand commandType)
        {
            // Several PECS commands share one slave command and differ only in the vector from
            // GetDSPVector: RefreshActive and the presets use 10, mute and enable output use 8,
            // DSP start and stop use 6, and data log enable and disable use 18. Any command
            // without a case gives 0.
            int commandCode = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.ResetDSP:
                    {
                        commandCode = 3;
                        break;
                    }

                case PecsFirmwareCommand.CallSubProgram:
                    {
                        commandCode = 7;
                        break;
                    }

                case PecsFirmwareCommand.RefreshActive:
                    {
                        commandCode = 10;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset1:
                    {
                        commandCode = 10;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset2:
                    {
                        commandCode = 10;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset3:
                    {
                        commandCode = 10;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset4:
                    {
                        commandCode = 10;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset5:
                    {
                        commandCode = 10;
                        break;
                    }

                case PecsFirmwareCommand.ToggleUIEnable:
                    {
                        commandCode = 9;
                        break;
                    }

                case PecsFirmwareCommand.ToggleSineGen:
                    {
                        commandCode = 11;
                        break;
                    }

                case PecsFirmwareCommand.PulsedSineGen:
                    {
                        commandCode = 12;
                        break;
                    }

                case PecsFirmwareCommand.StartRealTimeDataStreaming:
                    {
                        commandCode = 15;
                        break;
                    }

                case PecsFirmwareCommand.StopRealTimeDataStreaming:
                    {
                        commandCode = 16;
                        break;
                    }

                case PecsFirmwareCommand.MuteOutput:
                    {
                        commandCode = 8;
                        break;
                    }

                case PecsFirmwareCommand.EnableOutput:
                    {
                        commandCode = 8;
                        break;
                    }

                case PecsFirmwareCommand.StopDSP:
                    {
                        commandCode = 6;
                        break;
                    }

                case PecsFirmwareCommand.StartDSP:
                    {
                        commandCode = 6;
                        break;
                    }

                case PecsFirmwareCommand.ReadWriteEEPROMBlock:
                    {
                        commandCode = 14;
                        break;
                    }

                case PecsFirmwareCommand.EnableDataLog:
                    {
                        commandCode = 18;
                        break;
                    }

                case PecsFirmwareCommand.DisableDataLog:
                    {
                        commandCode = 18;
                        break;
                    }

                case PecsFirmwareCommand.ResetDataLog:
                    {
                        commandCode = 19;
                        break;
                    }

                case PecsFirmwareCommand.ResetFBCInitialization:
                    {
                        commandCode = 23;
                        break;
                    }

                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    {
                        commandCode = 20;
                        break;
                    }

                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    {
                        commandCode = 21;
                        break;
                    }

                case PecsFirmwareCommand.InitializeFeedbackFilter:
                    {
                        commandCode = 24;
                        break;
                    }
                case PecsFirmwareCommand.GetWirelessStatistics:
                    {
                        commandCode = 26;
                        break;
                    }
                default:
                    {
                        commandCode = 0;
                        break;
                    }
            }

            return commandCode;
        }

        /// <summary>
        /// Gets the TLM/Haydn command result length for the given PECS command.
        /// This base version returns the TLM command result length.
        /// </summary>
        /// <param name="commandType">The PECS command</param>
        /// <returns>The TLM command result length</returns>
        protected virtual int GetCommandResultLength(PecsFirmwareCommand commandType)
        {
            // Byte counts to read back from the general-purpose buffer. A command without a case
            // throws ArgumentException, which the out overloads of SendCommand raise after the
            // command has been sent.
            int resultLength;

            switch (commandType)
            {
                case PecsFirmwareCommand.GetChannelLevels:
                    {
                        resultLength = 16;
                        break;
                    }
                case PecsFirmwareCommand.GetInputSpectrum:
                    {
                        resultLength = 32;
                        break;
                    }
                case PecsFirmwareCommand.GetGainVector:
                    {
                        resultLength = 32;
                        break;
                    }
                case PecsFirmwareCommand.GetVCGain:
                    {
                        resultLength = 2;
                        break;
                    }
                case PecsFirmwareCommand.GetResistiveID:
                    {
                        resultLength = 3;
                        break;
                    }
                default:
                    {
                        throw new ArgumentException("Unknown command type: " + commandType, "commandType");
                    }
            }

            return resultLength;
        }

        /// <summary>
        /// Gets the TLM/Haydn DSP vector value for the given PECS command.
        /// This base version returns the TLM DSP vector value.
        /// </summary>
        /// <remarks>
        /// The DSP vector value is used as a parameter to the base protocol's slave command
        /// function as the third payload byte.
        /// </remarks>
        /// <param name="commandType">The PECS command</param>
        /// <returns>The TLM DSP vector value</returns>
        protected virtual int GetDSPVector(PecsFirmwareCommand commandType)
        {
            // RefreshActive's 0xFF stands apart from the preset indexes 0 to 4. Commands without a
            // case get 0, so DisableDataLog gets 0 against EnableDataLog's 1.
            int returnValue = 0;

            switch (commandType)
            {
                case PecsFirmwareCommand.RefreshActive:
                    {
                        returnValue = 0xFF;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset1:
                    {
                        returnValue = 0;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset2:
                    {
                        returnValue = 1;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset3:
                    {
                        returnValue = 2;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset4:
                    {
                        returnValue = 3;
                        break;
                    }

                case PecsFirmwareCommand.ActivatePreset5:
                    {
                        returnValue = 4;
                        break;
                    }

                case PecsFirmwareCommand.MuteOutput:
                    {
                        returnValue = 0;
                        break;
                    }

                case PecsFirmwareCommand.EnableOutput:
                    {
                        returnValue = 1;
                        break;
                    }

                case PecsFirmwareCommand.StopDSP:
                    {
                        returnValue = 0;
                        break;
                    }

                case PecsFirmwareCommand.StartDSP:
                    {
                        returnValue = 1;
                        break;
                    }

                case PecsFirmwareCommand.EnableDataLog:
                    {
                        returnValue = 1;
                        break;
                    }

                case PecsFirmwareCommand.ResetFBCInitialization:
                    {
                        returnValue = 0;
                        break;
                    }
            }

            return returnValue;
        }

        protected int GetSpecificToneType(ToneSequenceType type)
        {
            // Returns the enum's numeric value unchanged.
            return (int)type;
        }

        /// <summary>
        /// Groups without a case get ushort.MaxValue (65535). BuildAddressValueList tags every pair
        /// it builds with this code.
        /// </summary>
        protected virtual ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            ulong countCode = ushort.MaxValue;
            switch (group)
            {
                case MemoryGroupID.BaseSystem:
                    {
                        countCode = 3;
                        break;
                    }
                case MemoryGroupID.Application:
                    {
                        countCode = 0;
                        break;
                    }
                case MemoryGroupID.User:
                    {
                        countCode = 1;
                        break;
                    }
                case MemoryGroupID.Platform:
                    {
                        countCode = 2;
                        break;
                    }
            }

            return countCode;
        }

        /// <summary>
        /// Pairs of memory types share one block code, and every code except SystemPublicParameters
        /// depends on a capability bit: RWBlock2 for the user calibration, data log and
        /// manufacturer codes, RWBlock3 for the two feedback canceller codes, and RWBlock4 for the
        /// IFBD message data. A missing capability or a type with no case leaves InvalidType.
        /// </summary>
        protected virtual EEPROMReadWriteTypes GetTypeCodeForMemoryType(MemoryTypeID memoryType)
        {
            EEPROMReadWriteTypes typeCode = EEPROMReadWriteTypes.InvalidType;
            switch (memoryType)
            {
                case MemoryTypeID.SystemPublicParameters:
                case MemoryTypeID.SystemExecuteSet0:
                case MemoryTypeID.PlatformPublicData:
                case MemoryTypeID.LoaderSDAHeaderBLE:
                    {
                        typeCode = EEPROMReadWriteTypes.SystemPublicParameters;
                        break;
                    }
                case MemoryTypeID.UserCalibration:
                case MemoryTypeID.UserDataSet1:
                    {
                        if (CheckCapabilty(Capabilities.RWBlock2))
                        {
                            typeCode = EEPROMReadWriteTypes.UserCalibration6;
                        }
                        break;
                    }
                case MemoryTypeID.DataLogHistogram:
                case MemoryTypeID.PlatformSecureData:
                    {
                        if (CheckCapabilty(Capabilities.RWBlock2))
                        {
                            typeCode = EEPROMReadWriteTypes.DataLogHistogram;
                        }
                        break;
                    }
                case MemoryTypeID.ManufacturerDataArea:
                case MemoryTypeID.FactorySessionData:
                    {
                        if (CheckCapabilty(Capabilities.RWBlock2))
                        {
                            typeCode = EEPROMReadWriteTypes.ManufacturerDataArea;
                        }
                        break;
                    }
				  
                case MemoryTypeID.SystemFBCFilters:
                case MemoryTypeID.FBCIncomingAllocationRAM:
                    {
                        if (CheckCapabilty(Capabilities.RWBlock3))
                        {
                            typeCode = EEPROMReadWriteTypes.FBC_Filters;
                        }
                        break;
                    }
                case MemoryTypeID.SystemFBCLibraryNVM:
                case MemoryTypeID.FBCLibrary:
                    {
                        if (CheckCapabilty(Capabilities.RWBlock3))
                        {
                            typeCode = EEPROMReadWriteTypes.FBC_MSG_Data;
                        }
                        break;
                    }
                case MemoryTypeID.SystemFBC_IFBD_MSGData:
                    {
                        if (CheckCapabilty(Capabilities.RWBlock4))
                        {
                            typeCode = EEPROMReadWriteTypes.FBC_IFBD_MSG_Data;
                        }
                        break;
                    }
            }

            return typeCode;
        }

        /// <summary>
        /// ToArray copies the current list into a new array, so callers cannot change the stored
        /// list through it.
        /// </summary>
        protected override FirmwareCommand[] GetValidCommands()
        {
            return ValidCommands.ToArray();
        }

        protected override FirmwareStatusFlag[] GetValidStatusFlags()
        {
            return ValidStatusFlags.ToArray();
        }

        /// <summary>
        /// Skips all string building when debug logging is off. Bytes become two hex digits joined
        /// by commas after a single 0x prefix, so {0x01, 0xAB} logs as 0x01,AB. dataLength must not
        /// exceed the length of theArray.
        /// </summary>
        protected void LogDebugArray(string sText, int dataLength, byte[] theArray)
        {
            if (!Log.IsDebugEnabled)
            {
                return;
            }

            string debugData = "";

            for (int LoopCounter = 0; LoopCounter < dataLength; LoopCounter++)
            {
                debugData += theArray[LoopCounter].ToString("X2", CultureInfo.InvariantCulture);

                if (LoopCounter != dataLength - 1)
                {
                    debugData += ",";
                }
            }

            Log.Debug(sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + debugData);
        }

        /// <summary>
        /// Turns each absolute address back into a block-relative location by subtracting the
        /// block's base address, reversing the addition in BuildAddressValueList. A null block or
        /// list does nothing.
        /// </summary>
        protected virtual void MarkAddressesClean(MemoryBlockDefinition memDefinition,
                                                  List<AddressValuePair> list)
        {
            if (memDefinition != null && list != null)
            {
                foreach (AddressValuePair pair in list)
                {
                    memDefinition.MarkLocationClean(pair.Address - memDefinition.BaseInstrumentAddress);
                }
            }
        }

        protected virtual void PostMuteOutput()
        {
        }

        /// <summary>
        /// Switches to the channel, sets device address 64, sends SSI command 3 and reads four
        /// bytes from the general-purpose buffer. Byte 0 is the platform ID; byte 1 holds the
        /// platform version in its top three bits and the firmware ID in its low five; bytes 2 and
        /// 3 are the breaking and compatible fitting versions. A byte 1 of 0x45 gives platform
        /// version 2 and firmware ID 5.
        /// </summary>
        protected virtual FirmwareConfig ReadInstrumentInfo( ulong programmerChannel )
        {
            Programmer.SetActiveChannel( programmerChannel );
            ProtocolDriver.SetDeviceAddress( 64 );
            SendSSICommand( 3 );
            ReadSSIBuffer( 4, SSIVerifyImage );
            FirmwareConfig newConfig = new FirmwareConfig();

            newConfig.PlatformID = SSIVerifyImage.Image[SsiConstants.SSIGeneralPurposeBuffer];
            int versionByte = SSIVerifyImage.Image[SsiConstants.SSIGeneralPurposeBuffer + 1];
            newConfig.PlatformVersion = ( versionByte & 224 ) >> 5;
            newConfig.FirmwareID = versionByte & 31;

            versionByte = SSIVerifyImage.Image[SsiConstants.SSIGeneralPurposeBuffer + 2];
            newConfig.FittingBreakingVersion = versionByte & 255;
            versionByte = SSIVerifyImage.Image[SsiConstants.SSIGeneralPurposeBuffer + 3];
            newConfig.FittingCompatibleVersion = versionByte & 255;

            return newConfig;

        }

        /// <summary>
        /// Reads a range in chunks into one buffer, stores it in the live image, and then, when
        /// BlockVerify is on, compares its CRC with an instrument checksum taken before the read. A
        /// mismatch throws IOIntegrityException, but the read data is already in the live image by
        /// then.
        /// </summary>
        protected virtual void ReadMemoryRange(IMemoryBlockData targetBlock, MemoryRange range,
                                               IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks,
                                               bool withVerify)
        {
            int InstrumentCheckSum = 0;
            string LogMessage = GetType().Name + ".ReadMemoryRange - Reading " + targetBlock.MemoryBlockSpecification.MemoryType;
            Log.Info(LogMessage);
            SetReadMemoryRangeVerificationMode(withVerify, targetBlock);
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
            ProtocolDriver.SetDeviceAddress((int)targetBlock.MemoryBlockSpecification.DeviceAddress);

            SetReadMemoryRangeBlockVerification(targetBlock);

            if (BlockVerify)
            {
                LogMessage = GetType().Name + ".ReadMemoryRange - Verifying " + targetBlock.MemoryBlockSpecification.MemoryType;
                Log.Info(LogMessage);

                // The instrument checksum is requested before the data is read, and the local CRC
                // is compared against it after all chunks arrive.
                InstrumentCheckSum = ReadMemoryRangeChecksum(targetBlock, range);

                LogMessage = GetType().Name + ".ReadMemoryRange - Instrument Checksum =" +
                             InstrumentCheckSum.ToString("X4", CultureInfo.InvariantCulture);
                Log.Info(LogMessage);
            }

            int messageHeaderLength = SsiConstants.SSIControlLength;

            // The chunk size is the smaller of the driver's message limit and the SSI buffer
            // limit; a 64-byte driver limit against a 128-byte buffer gives 64.
            uint readBufferChunkSize = ( ProtocolDriver.MaximumMessageLength > MaxBufferLengthInBytes ) ?
                                       MaxBufferLengthInBytes : ProtocolDriver.MaximumMessageLength;

            if ( MessageCRCRead )
            {
                // With message CRC on, the reply carries two CRC bytes after the data, so the
                // chunk shrinks by two; 64 becomes 62.
                readBufferChunkSize -= 2;
            }

            IMemoryBlockData parentData = targetBlock;
            MemoryRange parentRange = new MemoryRange();
            // A child block is read through its parent: the word range is converted into the
            // parent's addresses and length, and the transfers that follow address the parent
            // block.
            if (targetBlock.MemoryBlockSpecification.ParentMemoryType != MemoryTypeID.Undefined)
            {
                parentData = targetBlock.ParentBlockData;

                parentRange.MemoryTypeName = parentData.MemoryBlockSpecification.MemoryName;			
                parentRange.MemoryTypeID = parentData.MemoryBlockSpecification.MemoryType;			

                parentRange.StartAddress = targetBlock.CalcParentAddress( range.StartAddress );
                parentRange.Length       = targetBlock.CalcParentRangeLength(range.StartAddress, range.Length);			
            }
            else
            {
                parentRange.MemoryTypeName = range.MemoryTypeName;
                parentRange.MemoryTypeID = range.MemoryTypeID;
                parentRange.StartAddress = range.StartAddress;
                parentRange.Length = range.Length;
                
            }

            // Start and length are converted to bytes at the parent's word width.
            int rangeStartBytes  = GetRangeLengthInBytes(parentRange.StartAddress, parentData.MemoryBlockSpecification.BitsPerWord);
            int rangeLengthBytes = GetRangeLengthInBytes(parentRange.Length, parentData.MemoryBlockSpecification.BitsPerWord);

            int lengthRemainingBytes = rangeLengthBytes;
            byte[] intermediateBuffer = new byte[lengthRemainingBytes];

            int intermediateBufferIndex = 0;
            int offset = rangeStartBytes;

            int bytesPerWord = parentData.MemoryBlockSpecification.BitsPerWord / 8;
            Programmer.SetActiveChannel( InstrumentHandle.ProgrammerChannel );
            // The device address is set again, this time from the parent block, which the chunk
            // transfers address.
            ProtocolDriver.SetDeviceAddress( (int) parentData.MemoryBlockSpecification.DeviceAddress );
            WaitForNotBusy();

            while ( lengthRemainingBytes > 0 )
            {
                int currentBlockSize = ( lengthRemainingBytes > readBufferChunkSize ) ? (int) readBufferChunkSize : lengthRemainingBytes;
                // Each chunk is rounded down to whole words; 63 bytes at 2 bytes per word become
                // 62.
                currentBlockSize = ( currentBlockSize / bytesPerWord ) * bytesPerWord;
                lengthRemainingBytes -= currentBlockSize;
                SSIControlImage.InitBlockTransfer( parentData,
                                                   SlaveCommands.SSI_ExecReadTargetToBuffer,
                                                   offset,
                                                   currentBlockSize);

                // Sends only the header, waits through the derived hook, and reads the chunk into
                // SSIVerifyImage, from which it is copied into the intermediate buffer.
                WriteReadControlWithSSIBufferReadback( currentBlockSize, messageHeaderLength );
                Buffer.BlockCopy( SSIVerifyImage.Image, SsiConstants.SSIGeneralPurposeBuffer, intermediateBuffer, intermediateBufferIndex, currentBlockSize );

                offset += currentBlockSize;
                intermediateBufferIndex += currentBlockSize;
                FireReadProgressEvent( new ReadProgressEventArgs( rangeLengthBytes, ( rangeLengthBytes - lengthRemainingBytes ) ) );
            }

            // The data is stored before the checksum comparison, so a mismatch still leaves the
            // new data in the live image.
            liveInstrumentMemoryBanks.SetDataRange( parentData, rangeStartBytes, intermediateBuffer, 0, rangeLengthBytes );
              
            if ( BlockVerify )
            {
                int localChecksum = CalcMemoryBlockChecksum( intermediateBuffer, rangeLengthBytes );

                LogMessage = GetType().Name + ".ReadMemoryRange - Local Checksum =" + localChecksum.ToString( "X4", CultureInfo.InvariantCulture );
                Log.Info( LogMessage );
                if ( localChecksum != InstrumentCheckSum )
                {
                    LogMessage = "Checksum mismatch reading " + targetBlock.MemoryBlockSpecification.MemoryType
                                    + " Local = " + localChecksum.ToString( "X4", CultureInfo.InvariantCulture )
                                    + " Instrument = " + InstrumentCheckSum.ToString( "X4", CultureInfo.InvariantCulture );
                    Log.Debug( LogMessage );
                    throw new IOIntegrityException( LogMessage );
                }
            }
        }

        /// <summary>
        /// Asks the instrument to checksum the range and returns the two result bytes high byte
        /// first, so 0x12, 0x34 gives 0x1234. The start goes to InitBlockTransfer in bytes at the
        /// block's own word width, but the length goes in words.
        /// </summary>
        protected virtual int ReadMemoryRangeChecksum(IMemoryBlockData targetBlock, MemoryRange range)
        {
            Programmer.SetActiveChannel( InstrumentHandle.ProgrammerChannel );
            byte[] instrumentChecksumBuffer = new byte[2];

            int rangeStart = (int)targetBlock.GetRangeEffectiveStart(range);
            int bytesPerWord = targetBlock.MemoryBlockSpecification.BitsPerWord / 8;
            rangeStart *= bytesPerWord;

            int rangeLength = (int)targetBlock.GetRangeLengthInWords(range);

            SSIControlImage.InitBlockTransfer(targetBlock, SlaveCommands.SSI_ExecBlockChecksum, rangeStart, rangeLength);
            WaitForNotBusy();
            WriteReadControlWithSSIBufferReadbackForChecksum(this.SsiConstants.SSIControlLength,
                                                             instrumentChecksumBuffer);
            Log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[0]: " + instrumentChecksumBuffer[0].ToString("X2", CultureInfo.InvariantCulture));
            Log.Debug("GetMemoryRangeChecksum - InstrumentChecksumBuffer[1]: " + instrumentChecksumBuffer[1].ToString("X2", CultureInfo.InvariantCulture));
            int instrumentChecksumValue = instrumentChecksumBuffer[1] + (256 * instrumentChecksumBuffer[0]);

            return instrumentChecksumValue;
        }

        /// <summary>
        /// These real-time readings are empty hooks here and leave result untouched; derived types
        /// override the ones their firmware supports.
        /// </summary>
        protected virtual void ReadRealTimeBroadbandInputPower(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeChannelGain(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeChannelLevels(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeDynamicDirectionalMode(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeEnvironmentalAdaptGains(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeEnvironmentalDetectFlags(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeExpansionActive(ref double[] result)
        {
        }

        protected virtual void ReadRealTimeOutputLevels(ref double[] result)
        {
        }

        /// <summary>
        /// Reads length bytes from the general-purpose buffer into the same offset of target.
        /// Without message CRC this is one plain read. With message CRC it sends a seven-byte
        /// request (command, buffer address high/low, length high/low, CRC high/low) and reads
        /// length plus two bytes. A try is accepted only when status bit 0x1000 is clear and the
        /// trailing CRC matches the local one; each failure uses up one of MessageCRCMaxAttempts
        /// tries, and the last one throws IOIntegrityException.
        /// </summary>
        protected virtual void ReadSSIBuffer(int length, TSSIControl target)
        {
            byte[] data = new byte[length];
            if ( MessageCRCRead )
            {
                byte[] readCommand = new byte[5];
                byte[] CRCReadCommand = new byte[7];
                byte[] crcResult = new byte[length+2];

                // build read command and send it
                int readCommandAddress = SsiConstants.SSIGeneralPurposeBuffer;
                readCommand[0] = (byte) ReadSetupWithCRCCommand;
                readCommand[1] = (byte) ( readCommandAddress >> 8 & 0xff );
                readCommand[2] = (byte) ( readCommandAddress & 0xff );
                readCommand[3] = (byte) ( length >> 8 & 0xff );
                readCommand[4] = (byte) ( length & 0xff );
                // The request header is covered by its own CRC, appended high byte first.
                ushort readCommandCRC = GetCRCForByteBuffer( readCommand );
                Buffer.BlockCopy( readCommand, 0, CRCReadCommand, 0, readCommand.Length );
                CRCReadCommand[5] = (byte) ( readCommandCRC >> 8 & 0xff );
                CRCReadCommand[6] = (byte) ( readCommandCRC & 0xff );
                int localAttemptCount = MessageCRCMaxAttempts;
                bool checkResults = true;
                while ( checkResults )
                {
                    ProtocolDriver.WriteData( CRCReadCommand );
                    ProtocolDriver.ReadMore( length + 2, 0, crcResult );
                    UpdateStatus();
                    // A set bit 0x1000 in the fresh status counts as a failed try, and the data
                    // from that try is not used.
                    checkResults = ( LatestStatus & 0x1000 ) != 0;
                    if ( checkResults )
                    {
                        localAttemptCount--;
                        string exceptionMessage = GetType().Name + ".ReadSSIBuffer - SSI CRC Verification Failed";
                        Log.Warn( exceptionMessage );
                        Log.Warn( localAttemptCount + " tries remaining for CRC Verificiation" );
                        if ( localAttemptCount <= 0 )
                        {
                            throw new IOIntegrityException( exceptionMessage );
                        }
                    }
                    else
                    {
                        Buffer.BlockCopy( crcResult, 0, data, 0, length );
                        // The instrument's CRC follows the data, high byte first; with a length of
                        // 4, it is in bytes 4 and 5.
                        ushort instrCrc = (ushort) ( ( crcResult[length] << 8 ) + crcResult[length + 1] );
                        ushort localCrc = GetCRCForByteBuffer( data );
                        checkResults = localCrc != instrCrc;
                        if ( checkResults )
                        {
                            localAttemptCount--;
                            Log.Info( "CRC Verification Failed" );
                            Log.Info( "Data read: " + GetByteArrayDataForLogging( data ) );
                            string exceptionMessage = GetType().Name + ".ReadSSIBuffer - Local CRC Verification Failed";
                            Log.Warn( exceptionMessage );
                            Log.Warn( localAttemptCount + " tries remaining for CRC Verificiation" );
                            if ( localAttemptCount <= 0 )
                            {
                                throw new IOIntegrityException( exceptionMessage );
                            }
                        }
                    }
                }
            }
            else
            {
                ProtocolDriver.Read(
                    SsiConstants.SSIGeneralPurposeBuffer,
                    length,
                    0,
                    data );
            }			
            Buffer.BlockCopy( data, 0, target.Image, SsiConstants.SSIGeneralPurposeBuffer, length );
        }

        /// <summary>
        /// Writes slave command 5 with five zeroed payload bytes, waits, and reads five bytes back,
        /// which are assembled little-endian into CapabilityFlags: 01 02 00 00 00 gives 0x0201
        /// (513). An all-zero answer is replaced by 512. UpdateCommandCapability then rebuilds
        /// every valid list from the flags.
        /// </summary>
        protected virtual void ReadSSICapabilites(ulong programmerChannel)
        {
            Log.Info(GetType().Name + ".ReadSSICapabilites " + programmerChannel);

            Programmer.SetActiveChannel(programmerChannel);
            SSIControlImage.SlaveCommand = 5;
            int offset = SsiConstants.SSIGeneralPurposeBuffer;
            SSIControlImage.Image[offset] = 0;
            SSIControlImage.Image[offset + 1] = 0;
            SSIControlImage.Image[offset + 2] = 0;
            SSIControlImage.Image[offset + 3] = 0;
            SSIControlImage.Image[offset + 4] = 0;

            WaitForNotBusy();

            WriteControlWithExecute(SSIControlImage.Image, this.SsiConstants.SSIControlLength + 5);

            WaitForNotBusy();

            ReadSSIBuffer(5, SSIVerifyImage);

            CapabilityFlags = (long)(SSIVerifyImage.Image[offset] +
                                     ((ulong)SSIVerifyImage.Image[offset + 1] * 0x100) +
                                     ((ulong)SSIVerifyImage.Image[offset + 2] * 0x10000) +
                                     ((ulong)SSIVerifyImage.Image[offset + 3] * 0x1000000)) +
                              (SSIVerifyImage.Image[offset + 4] * 0x100000000L);

            if (CapabilityFlags == 0)
            {
                CapabilityFlags = 512;
            }

            UpdateCommandCapability();
        }

        /// <summary>
        /// SSI command 2 executes the control structure that was just written. With auto-execute
        /// on, nothing is sent.
        /// </summary>
        protected virtual void SendExecuteCommand()
        {
            if (!AutoExecuteEnabled)
            {
                SendSSICommand(2);
            }
        }

        /// <summary>
        /// Raw SSI command sent straight to the driver, with no busy wait and no control structure.
        /// </summary>
        protected void SendSSICommand(int command)
        {
            ProtocolDriver.SendCommand(command);
        }

        /// <summary>
        /// SendSlaveCommand send common slave commands to the instrument. e.g.
        /// SlaveCommands.SSI_Reboot.
        /// </summary>
        /// <param name="commandCode">The slave command code.</param>
        /// <param name="dspVector">The third slave command payload byte. Not all command codes populate this value.</param>
        protected virtual void SendSlaveCommand(int commandCode, int dspVector)
        {
            Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

            WaitForNotBusy();

            this.SSIControlImage.SlaveCommand = commandCode;
            this.SSIControlImage.TargetMemorySpec = dspVector;
            // Writes only the two bytes at the slave command offset, so a payload left in the
            // general-purpose buffer by an earlier command is not sent.
            this.WriteControlWithExecute(SSIControlImage.Image, 2);
        }

        /// <summary>
        /// Installs the Max lists and a fixed capability mask without asking the instrument, and
        /// turns packet verification off. UpdateCommandCapability is not run, so the block-checksum
        /// and message-CRC availability flags keep their values and RealEarMeasurement is not
        /// added.
        /// </summary>
        protected virtual void SetMaxCapabilities()
        {
            PacketVerify = false;
            CapabilityFlags = 1046527;
            IEnumerable<PecsFirmwareCommand> pecsValidCommands = MaxPECSCommands;
            IEnumerable<FirmwareCommand> validCommands = MaxFirmwareCommands;
            IEnumerable<FirmwareStatusFlag> validStatusFlags = MaxStatusFlags;
            IEnumerable<FirmwareMeasurement> validMeasurements = MaxMeasurements;

            ValidPECSCommands = pecsValidCommands;
            ValidCommands = validCommands;
            ValidStatusFlags = validStatusFlags;
            ValidMeasurements = validMeasurements;
        }
       
        protected virtual void SetReadMemoryRangeBlockVerification(IMemoryBlockData targetBlock)
        {
        }

        /// <summary>
        /// With verify, message CRCs take priority over block checksums, which take priority over
        /// packet read-back. If CRC reads are available, the packet and block checks are turned
        /// off. Otherwise BlockVerify follows its availability, and PacketVerify is set from its
        /// availability only when block checksums are unavailable; when they are available,
        /// PacketVerify keeps its previous value. Without verify, all four modes are turned off.
        /// </summary>
        protected virtual void SetVerificationMode(bool verify)
        {
            if (verify)
            {
                MessageCRCRead = MessageCRCReadAvailable;
                MessageCRCWrite = MessageCRCWriteAvailable;
                if (MessageCRCRead)
                {
                    PacketVerify = false;
                    BlockVerify = false;
                }
                else
                {
                    BlockVerify = BlockVerifyAvailable;
                    if (!BlockVerifyAvailable)
                    {
                        PacketVerify = PacketVerifyAvailable;
                    }
                }
            }
            else
            {
                MessageCRCRead = false;
                MessageCRCWrite = false;
                BlockVerify = false;
                PacketVerify = false;
            }
        }
        /// <summary>
        /// Every call reads the status from the instrument and refreshes both the cached status and
        /// the auto-execute flag.
        /// </summary>
        protected virtual bool TestStatus(InstrumentStatus statusType)
        {
            UpdateStatus();
            return CheckLastStatus(statusType);
        }

        /// <summary>
        /// Scales the unsigned byte by -6.0206/32: 32 gives -6.0206, 0 gives 0, and 255 gives about
        /// -47.98.
        /// </summary>
        protected double UnpackEDAGain(byte bData)
        {
            double value = Convert.ToDouble(bData);
            value = (value * -6.0206) / 32.0;
            return value;
        }

        /// <summary>
        /// Treats the byte as negative by subtracting 256, then scales by 6.0206/16: 0xF0 (240)
        /// becomes -16 and gives -6.0206, and 0x80 gives about -48.16.
        /// </summary>
        protected double UnpackNegativeTuber(byte bData)
        {
            double value = Convert.ToDouble(bData - 256);
            value = (value * 6.0206) / 16.0;
            return value;
        }

        /// <summary>
        /// Scales the unsigned byte by 6.0206/16, so 16 gives 6.0206.
        /// </summary>
        protected double UnpackPositiveTuber(byte bData)
        {
            double value = Convert.ToDouble(bData);
            value = (value * 6.0206) / 16.0;
            return value;
        }

        /// <summary>
        /// Hook that UpdateCommandCapability runs when the RWBlock2 capability is present.
        /// </summary>
        protected virtual void UpdateBlockReadWriteVersion()
        {
        }

        /// <summary>
        /// Builds all four lists from scratch, so none of the constructor defaults survive.
        /// BusyStatus and RealEarMeasurement are always added; each capability bit adds its own
        /// commands, flags or measurements, and some bits only set availability flags. The
        /// availability flags are only ever set to true here, so they stay on after an earlier
        /// read. BurnRAMBlock is added once, however many RWBlock bits are set.
        /// </summary>
        protected virtual void UpdateCommandCapability()
        {
            List<PecsFirmwareCommand> validPecsCommands = new List<PecsFirmwareCommand>();
            List<FirmwareCommand> validCommands = new List<FirmwareCommand>();
            List<FirmwareStatusFlag> validStatusFlags = new List<FirmwareStatusFlag>();
            List<FirmwareMeasurement> validMeasurements = new List<FirmwareMeasurement>();

            validStatusFlags.Add(FirmwareStatusFlag.BusyStatus);

            if (CheckCapabilty(Capabilities.ResetCommand))
            {
                validCommands.Add(FirmwareCommand.RebootInstrument);
                validPecsCommands.Add(PecsFirmwareCommand.ResetDSP);
            }

            if (CheckCapabilty(Capabilities.RefreshMemory))
            {
                validCommands.Add(FirmwareCommand.RefreshActive);
                validCommands.Add(FirmwareCommand.ActivatePreset);
                validPecsCommands.Add(PecsFirmwareCommand.RefreshActive);
                validPecsCommands.Add(PecsFirmwareCommand.ActivatePreset1);
                validPecsCommands.Add(PecsFirmwareCommand.ActivatePreset2);
                validPecsCommands.Add(PecsFirmwareCommand.ActivatePreset3);
                validPecsCommands.Add(PecsFirmwareCommand.ActivatePreset4);
            }

            if (CheckCapabilty(Capabilities.ToggleSine))
            {
                validCommands.Add(FirmwareCommand.IsSineGeneratorEnabled);
                validCommands.Add(FirmwareCommand.EnableSineGenerator);
                validStatusFlags.Add(FirmwareStatusFlag.SineGeneratorStatus);
                validPecsCommands.Add(PecsFirmwareCommand.ToggleSineGen);
            }

            if (CheckCapabilty(Capabilities.EnableOutput))
            {
                validCommands.Add(FirmwareCommand.MuteOutput);
                validStatusFlags.Add(FirmwareStatusFlag.MuteStatus);
                validPecsCommands.Add(PecsFirmwareCommand.MuteOutput);
                validPecsCommands.Add(PecsFirmwareCommand.EnableOutput);
            }

            if (CheckCapabilty(Capabilities.RealTimeStreaming))
            {
                validMeasurements.Add(FirmwareMeasurement.RealTimeData);
                validMeasurements.Add(FirmwareMeasurement.CorrectedInputLevels);
                validStatusFlags.Add(FirmwareStatusFlag.RealTimeDataActive);
                validPecsCommands.Add(PecsFirmwareCommand.StartRealTimeDataStreaming);
                validPecsCommands.Add(PecsFirmwareCommand.StopRealTimeDataStreaming);
                validPecsCommands.Add(PecsFirmwareCommand.GetRealTimeData);
            }

            if (CheckCapabilty(Capabilities.PlayIndicator))
            {
                validCommands.Add(FirmwareCommand.ToneBurstSequence);
                validPecsCommands.Add(PecsFirmwareCommand.EventIndicatorDemo);
            }

            if (CheckCapabilty(Capabilities.BlockChecksum))
            {
                BlockVerifyAvailable = true;
            }

            if (CheckCapabilty(Capabilities.DSPEnable))
            {
                validPecsCommands.Add(PecsFirmwareCommand.StopDSP);
                validPecsCommands.Add(PecsFirmwareCommand.StartDSP);
                validStatusFlags.Add(FirmwareStatusFlag.DSPEnabled);
            }

            if (CheckCapabilty(Capabilities.CallSubProgram))
            {
                validCommands.Add(FirmwareCommand.CallSubProgram);
                validPecsCommands.Add(PecsFirmwareCommand.CallSubProgram);
            }

            if (CheckCapabilty(Capabilities.EnableFittingSession))
            {
                validCommands.Add(FirmwareCommand.EnableUserInterface);
                validPecsCommands.Add(PecsFirmwareCommand.ToggleUIEnable);
                validStatusFlags.Add(FirmwareStatusFlag.UIEnableStatus);
            }

            if (CheckCapabilty(Capabilities.ReadWriteMemory))
            {
                validPecsCommands.Add(PecsFirmwareCommand.ReadWriteEEPROMBlock);
                validCommands.Add(FirmwareCommand.RestoreSettings);
            }

            if (CheckCapabilty(Capabilities.DataLogSupport))
            {
                validPecsCommands.Add(PecsFirmwareCommand.EnableDataLog);
                validPecsCommands.Add(PecsFirmwareCommand.DisableDataLog);
                validPecsCommands.Add(PecsFirmwareCommand.ResetDataLog);
                validCommands.Add(FirmwareCommand.EnableDataLog);
                validCommands.Add(FirmwareCommand.ResetDataLog);
            }

            if (CheckCapabilty(Capabilities.FBCResetSupport))
            {
                validCommands.Add(FirmwareCommand.ResetFBCInitialization);
            }

            if (CheckCapabilty(Capabilities.CustomToneSeq))
            {
                validCommands.Add(FirmwareCommand.StartCustomToneSequence);
                validCommands.Add(FirmwareCommand.StopCustomToneSequence);
            }

            if (CheckCapabilty(Capabilities.FBCInitializationSupport))
            {
                validPecsCommands.Add(PecsFirmwareCommand.InitializeFeedbackFilter);
                validCommands.Add(FirmwareCommand.InitializeFeedbackCanceller);
            }

            if (CheckCapabilty(Capabilities.SelfDiagnostics))
            {
                validPecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsInit);
                validPecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsTest);
                validCommands.Add(FirmwareCommand.SelfDiagnosticsInit);
                validCommands.Add(FirmwareCommand.SelfDiagnosticsTest);
            }

            if (CheckCapabilty(Capabilities.ReadWriteChecksum2))
            {
                MessageCRCWriteAvailable = true;
                MessageCRCReadAvailable = true;
                int maxAttempts;
                // Only with ReadWriteChecksum2: a parsable integer in the CRCMaxAttempts app
                // setting replaces the retry count, and a missing or invalid value keeps the
                // current one.
                string maxAttemptsString = ConfigurationManager.AppSettings["CRCMaxAttempts"];
                if (Int32.TryParse(maxAttemptsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out maxAttempts))
                {
                    MessageCRCMaxAttempts = maxAttempts;
                }
            }

            if (CheckCapabilty(Capabilities.RWBlock2))
            {
                UpdateBlockReadWriteVersion();

                if (!validCommands.Contains(FirmwareCommand.BurnRAMBlock))
                    validCommands.Add(FirmwareCommand.BurnRAMBlock);

                validCommands.Add(FirmwareCommand.ReadWriteBlockVersion2);
            }

            if (CheckCapabilty(Capabilities.RWBlock3))
            {
                if (!validCommands.Contains(FirmwareCommand.BurnRAMBlock))
                    validCommands.Add(FirmwareCommand.BurnRAMBlock);
                validCommands.Add(FirmwareCommand.ReadWriteBlockVersion3);
            }

            if (CheckCapabilty(Capabilities.RWBlock4))
            {
                if (!validCommands.Contains(FirmwareCommand.BurnRAMBlock))
                    validCommands.Add(FirmwareCommand.BurnRAMBlock);
                validCommands.Add(FirmwareCommand.ReadWriteBlockVersion4);
            }

            validMeasurements.Add(FirmwareMeasurement.RealEarMeasurement);
            ValidPECSCommands = validPecsCommands;
            ValidCommands = validCommands;
            ValidStatusFlags = validStatusFlags;
            ValidMeasurements = validMeasurements;
        }

        /// <summary>
        /// Reads two bytes, high byte first, so 0x01 followed by 0x23 gives LatestStatus 0x0123.
        /// AutoExecuteEnabled is taken from bit 0x04 of the second byte on every read.
        /// </summary>
        protected virtual void UpdateStatus()
        {
            PreUpdateStatus();
            byte[] data = new byte[2];

            ProtocolDriver.ReadMore(2, 0, data);

            LatestStatus = (data[0] << 8) + data[1];

            AutoExecuteEnabled = ((data[1] & 0x04) != 0);
        }

        /// <summary>
        /// Reads back messageLength bytes from the slave command offset into SSIVerifyImage and
        /// compares them with SSIControlImage at the same indexes, stopping at the first
        /// difference. When auto-execute is on, the first byte is left out of the comparison.
        /// </summary>
        protected bool VerifyPacket(int messageLength)
        {
            bool passVerification = true;

            ProtocolDriver.Read( SsiConstants.SlaveCommand,
                                 messageLength,
                                 SsiConstants.SlaveCommand,
                                 SSIVerifyImage.Image );
            int messageComplete = SsiConstants.SlaveCommand + messageLength;
            int loopCounter = SsiConstants.SlaveCommand;
            if (AutoExecuteEnabled)
            {
                loopCounter++;
            }

            for (; loopCounter < messageComplete; loopCounter++)
            {
                if (SSIControlImage.Image[loopCounter] != SSIVerifyImage.Image[loopCounter])
                {
                    passVerification = false;
                    break;
                }
            }
            return passVerification;
        }
        /// <summary>
        /// Polls the busy bit every 45 ms, or at the SpeedPort interval, and throws
        /// InstrumentBusyException once more than 6000 ms have passed while still busy. A normal
        /// return always yields false, because the loop ends only when a status read shows not
        /// busy.
        /// </summary>
        protected override bool WaitForNotBusy()
        {
            int sleepTimeMS = Programmer.Type == ProgrammerType.SpeedPortProgrammer ?
                              SpeedPortProgrammerWaitForNotBusySleepTime : 45;
            bool isBusy = true;
            Stopwatch timer = new Stopwatch();
            timer.Start();

            while ( ( isBusy = TestStatus( InstrumentStatus.BusyStatus ) ) )
            {
                if ( timer.ElapsedMilliseconds > 6000 )
                {
                    timer.Stop();
                    throw new InstrumentBusyException( GetType().Name + ": Timeout waiting for command completion.", null );
                }
                Thread.Sleep( sleepTimeMS );
            }
            timer.Stop();
            return isBusy;
        }

        /// <summary>
        /// Writes messageLength bytes starting at the slave command offset. The plain path is one
        /// driver write. A CRC-framed write is: a 5-byte header (command, address high/low, length
        /// high/low), the header CRC, the payload and the payload CRC, all high byte first, for
        /// messageLength + 9 bytes in total; a 2-byte command becomes 11 bytes.
        /// </summary>
        protected virtual void WriteControlStructure(byte[] ssiControlStruct, int messageLength,
                                                     bool requiresAsyncSemantics = false)
        {
            if (MessageCRCWrite)
            {
                int crcWriteLength = messageLength + 9;
                byte[] ramAddressBytes = new byte[5];
                byte[] payloadBytes = new byte[messageLength];
                int writeCommandAddress = SsiConstants.SlaveCommand;
                Buffer.BlockCopy(ssiControlStruct, writeCommandAddress, payloadBytes, 0, messageLength);
                byte[] crcWriteBytes = new byte[crcWriteLength];
                ramAddressBytes[0] = (byte)WriteWithCRCCommand;
                ramAddressBytes[1] = (byte)((writeCommandAddress >> 8) & 0xFF);
                ramAddressBytes[2] = (byte)(writeCommandAddress & 0xFF);
                ramAddressBytes[3] = (byte)((messageLength >> 8) & 0xFF);
                ramAddressBytes[4] = (byte)(messageLength & 0xFF);
                ushort ramAddressCRC = GetCRCForByteBuffer(ramAddressBytes);
                Buffer.BlockCopy(ramAddressBytes, 0, crcWriteBytes, 0, 5);
                crcWriteBytes[5] = (byte)((ramAddressCRC >> 8) & 0xFF);
                crcWriteBytes[6] = (byte)(ramAddressCRC & 0xFF);

                // The payload CRC is computed separately from the header CRC, so each part is
                // checked on its own.
                ushort payloadCRC = GetCRCForByteBuffer(payloadBytes);
                Buffer.BlockCopy(payloadBytes, 0, crcWriteBytes, 7, messageLength);
                int payloadCRCOffset = messageLength + 7;
                crcWriteBytes[payloadCRCOffset] = (byte)((payloadCRC >> 8) & 0xFF);
                crcWriteBytes[payloadCRCOffset + 1] = (byte)(payloadCRC & 0xFF);

                int localAttemptCount = MessageCRCMaxAttempts;
                bool checkResults = true;
                while (checkResults)
                {
                    ProtocolDriver.WriteData(crcWriteBytes);
                    UpdateStatus();
                    // After each send, a status read with either bit in 0x3000 set counts as a
                    // failed try, and the whole frame is sent again until the tries run out.
                    checkResults = (LatestStatus & 0x3000) != 0;
                    if (checkResults)
                    {
                        localAttemptCount--;
                        string exceptionMessage = GetType().Name + ".WriteControlStructure - Message CRC Verification Failed - Status = 0x" +
                                    LatestStatus.ToString("X4", CultureInfo.InvariantCulture);
                        Log.Warn(exceptionMessage);
                        Log.Warn( localAttemptCount + " tries remaining for CRC Verificiation" );
                        if ( localAttemptCount <= 0 )
                        {
                            throw new IOIntegrityException ( exceptionMessage );
                        }
                    }
                }
            }
            else
            {
                ProtocolDriver.Write(SsiConstants.SlaveCommand,
                                      messageLength,
                                      SsiConstants.SlaveCommand,
                                      ssiControlStruct);
            }
        }

        /// <summary>
        /// Every command that asks the instrument to act comes through here: the control structure
        /// is written, then executed unless auto-execute is on.
        /// </summary>
        protected virtual void WriteControlWithExecute(byte[] ssiControlStruct, int messageLength)
        {
            WriteControlStructure(ssiControlStruct, messageLength, false);
            SendExecuteCommand();
        }

        /// <summary>
        /// Writes the whole block regardless of what the live image marks as dirty. Verification is
        /// forced off except for the BaseSystem and Platform groups. A checksum comparison follows
        /// when BlockVerify ends up on, and the whole block is then marked in the live image with
        /// true as the last argument.
        /// </summary>
        protected void WriteForced(IMemoryBlockData targetBlock,
            IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            // Channel 0 is logged as left and any other channel as right.
            string channelText = InstrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";

            Log.Info("WriteForced" + channelText + " - InstrumentHandle: " + InstrumentHandle);
            Log.Info("WriteForced" + channelText + " - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType);
            Log.Info("WriteForced" + channelText + " - verify flag: " + verify);

            //if the data is not protected, dont verify it.
            if (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.BaseSystem &&
                targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.Platform)
            {
                verify = false;
            }

            SetVerificationMode(verify);

            MemoryRange range = new MemoryRange();
            range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;
            range.StartAddress = 0;
            range.Length = (uint)(targetBlock.MemoryBlockSpecification.BufferLengthInWords);
            WriteMemoryRange( targetBlock, range );

            if (BlockVerify)
            {
                VerifyRangeChecksum(range, targetBlock, true);
            }

            // mark image as clean
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, ((IByteBuffer)targetBlock).Length, true);
        }

        /// <summary>
        /// forceWrite chooses between writing the whole block and writing only what the live image
        /// shows as changed. A block that cannot be created or found throws before any traffic.
        /// </summary>
        protected void WriteMemoryBlock(IMemoryBlockDataCollection memCollection,
            IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryTypeID memtype, bool verify, bool forceWrite)
        {
            string channelText = InstrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";

            Log.Info("WriteMemoryBlock" + channelText + " - MemTypeId: " + memtype);

            IMemoryBlockData targetBlock = memCollection.CreateOrFind(memtype);

            if (targetBlock == null)
            {
                throw new MemoryTypeIDInvalidException(GetType().Name + ":Write() Target Memory Block not found - " + memtype);
            }

            if (!forceWrite)
            {
                Log.Info("WriteOnlyDifference" + channelText + " - MemTypeId: " + memtype);
                WriteOnlyDifference(targetBlock, liveMemoryBanks, verify);
            }
            else
            {
                Log.Info("WriteForced" + channelText + " - MemTypeId: " + memtype);
                WriteForced(targetBlock, liveMemoryBanks, verify);
            }
        }

        /// <summary>
        /// Name-based version of the same choice, with the live image looked up from
        /// InstrumentHandle.
        /// </summary>
        protected void WriteMemoryBlock(MemoryBlockCollection memCollection, string memtype, bool verify,
                                        bool forceWrite)
        {
            string channelText = InstrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";

            Log.Info( "WriteMemoryBlock" + channelText + " - MemTypeId: " + memtype);

            MemoryBlockDefinition targetBlock = memCollection.Find( memtype );

            if ( targetBlock == null )
            {
                throw new MemoryTypeIDInvalidException( GetType().Name + ":Write() Target Memory Block not found - " + memtype );
            }

            if ( !forceWrite )
            {
                Log.Info("WriteOnlyDifference" + channelText + " - MemTypeId: " + memtype);
                WriteOnlyDifference( targetBlock, InstrumentHandle.GetLiveInstrumentMemoryBlocks((IMemoryBlockData)targetBlock), verify );
            }
            else
            {
                Log.Info("WriteForced" + channelText + " - MemTypeId: " + memtype);
                WriteForced(targetBlock,
                            InstrumentHandle.GetLiveInstrumentMemoryBlocks((IMemoryBlockData)targetBlock),
                            verify);
            }
        }

        /// <summary>
        /// Splits the range, mapped onto the parent block, into word-aligned chunks. Each chunk is
        /// written after a busy wait, optionally read back, and executed only if the read-back
        /// matches. A mismatch throws before that chunk is executed, while earlier chunks have
        /// already been executed.
        /// </summary>
        protected virtual void WriteMemoryRange(IMemoryBlockData targetBlock, MemoryRange memRange)
        {
            Programmer.SetActiveChannel( InstrumentHandle.ProgrammerChannel );
            ProtocolDriver.SetDeviceAddress( (int) targetBlock.MemoryBlockSpecification.DeviceAddress );
            string channelText = InstrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";

            // Data room per chunk is the smaller of the driver limit and the message limit, minus
            // the header; with a 64-byte driver limit, a 144-byte message limit and a 16-byte
            // header, that is 48 bytes. A 100-byte range of 2-byte words then goes out as 48, 48
            // and 4 bytes.
            uint writeBufferChunkSize = ( ProtocolDriver.MaximumMessageLength > MaxMessageLengthInBytes ) ?
                                        MaxMessageLengthInBytes : ProtocolDriver.MaximumMessageLength;

            // This is the headerLength in bytes.
            writeBufferChunkSize -= MaxHeaderLengthInBytes;

            IMemoryBlockData parentData = targetBlock;
            MemoryRange parentRange = new MemoryRange();
            if ( targetBlock.MemoryBlockSpecification.ParentMemoryType != MemoryTypeID.Undefined )
            {
                parentData = targetBlock.ParentBlockData;

                parentRange.MemoryTypeName = parentData.MemoryBlockSpecification.MemoryName;
                parentRange.MemoryTypeID   = parentData.MemoryBlockSpecification.MemoryType;

                parentRange.StartAddress = targetBlock.CalcParentAddress( memRange.StartAddress );
                parentRange.Length = targetBlock.CalcParentRangeLength( memRange.StartAddress, memRange.Length );
            }
            else
            {
                parentRange.MemoryTypeName = memRange.MemoryTypeName;
                parentRange.MemoryTypeID = memRange.MemoryTypeID;
                parentRange.StartAddress = memRange.StartAddress;
                parentRange.Length = memRange.Length;
            }

            int bytesPerWord = parentData.MemoryBlockSpecification.BitsPerWord / 8;
            int rangeLengthBytes = GetRangeLengthInBytes( parentRange.Length,
                                                          parentData.MemoryBlockSpecification.BitsPerWord );
            int rangeStartBytes = GetRangeLengthInBytes( parentRange.StartAddress,
                                                         parentData.MemoryBlockSpecification.BitsPerWord );

            Log.Info("WriteRange" + channelText + " - MemoryBlock: " + targetBlock);
            Log.Info("WriteRange" + channelText + " - block address (byte address of the block within the memblock): " + rangeStartBytes.ToString("X4", CultureInfo.InvariantCulture));

            int messageLength = unchecked((int) MaxMessageLengthInBytes);
            Log.Info("WriteRange" + channelText + " - Data length: " + parentRange.Length.ToString("X4", CultureInfo.InvariantCulture));
            while ( rangeLengthBytes > 0 )
            {
                int currentSegmentSize = ( rangeLengthBytes > writeBufferChunkSize ) ? (int) writeBufferChunkSize 
                                         : rangeLengthBytes;
                // Rounds down to whole words of the parent block.
                currentSegmentSize = ( currentSegmentSize / bytesPerWord ) * bytesPerWord;

                SSIControlImage.InitBlockTransfer(parentData,
                                                  SlaveCommands.SSI_ExecWriteBufferToTarget,
                                                  rangeStartBytes,
                                                  currentSegmentSize);
                // Each message carries the full header plus the chunk; a 48-byte chunk with a
                // 16-byte header gives 64 bytes.
                messageLength = currentSegmentSize + (int) MaxHeaderLengthInBytes;

                WaitForNotBusy();
                WriteControlStructure(SSIControlImage.Image, messageLength);
                bool verifyWrite = true;
                if (PacketVerify)
                {
                    verifyWrite = VerifyPacket(messageLength);
                }
                if (verifyWrite)
                {
                    // Advances only after the chunk has been verified, so the next chunk continues
                    // where this one ended.
                    rangeLengthBytes -= currentSegmentSize;
                    rangeStartBytes += currentSegmentSize;
                    SendExecuteCommand();
                }
                else
                {
                    throw new IOIntegrityException( GetType().Name + ".Write: Packet verification failed. " + targetBlock.MemoryBlockSpecification.MemoryType, null );
                }
            }
        }

        /// <summary>
        /// Writes each modified range separately; with BlockVerify on, each range is checksummed,
        /// except in BaseSystem blocks. When no ranges are modified, the only effect is a debug log
        /// entry.
        /// </summary>
        protected void WriteModifiedRanges(IMemoryBlockData targetBlock,
            IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            List<MemoryRange> modifiedRanges = liveMemoryBanks.FindModifiedRanges(targetBlock);

            if (modifiedRanges.Count == 0)
            {
                Log.Debug(string.Format(CultureInfo.InvariantCulture,
                                        "No {0} data was modified.", targetBlock));
            }

            foreach (MemoryRange range in modifiedRanges)
            {
                WriteMemoryRange(targetBlock, range);
                if (BlockVerify && targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.BaseSystem)
                {
                    VerifyRangeChecksum(range, targetBlock, true);
                }
            }
        }

        /// <summary>
        /// Writes only what the live image shows as changed, using the strategy
        /// EvaluateWriteStrategy picks. Verification is forced off except for the BaseSystem and
        /// Platform groups. The whole block is marked in the live image with false as the last
        /// argument at the end.
        /// </summary>
        protected virtual void WriteOnlyDifference(IMemoryBlockData targetBlock, 
            IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            string channelText = InstrumentHandle.ProgrammerChannel == 0 ? " [Left]" : " [Right]";
            Log.Info("WriteDiff" + channelText + " - InstrumentHandle: " + InstrumentHandle);
            Log.Info("WriteDiff" + channelText + " - MemTypeId to be written to: " + targetBlock.MemoryBlockSpecification.MemoryType);
            Log.Info("WriteDiff" + channelText + " - verify flag: " + verify);

            //if the data is not protected, dont verify it.
            if (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.BaseSystem &&
                targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.Platform)
            {
                verify = false;
            }

            SetVerificationMode(verify);

            WriteStrategy writeStrategy = EvaluateWriteStrategy(targetBlock, liveMemoryBanks);

            MemoryRange range = null;

            switch (writeStrategy)
            {
                case WriteStrategy.SmallestRange:
                    {
						Log.Debug("WriteSmallestRange");
                        range = WriteSmallestRange(targetBlock, liveMemoryBanks, range);
                        Log.Debug("Range Block :" + range.MemoryTypeName);
                        Log.Debug("Range Start :0x" + range.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                        Log.Debug("Range Length:0x" + range.Length.ToString("X6", CultureInfo.InvariantCulture));
                        break;
                    }

                case WriteStrategy.AllModifiedRanges:
                    {
						Log.Debug("WriteModifiedRanges");
                        WriteModifiedRanges(targetBlock, liveMemoryBanks, verify);
                        break;
                    }

                case WriteStrategy.SpecificLocations:
                    {
                        // SpecificLocations needs capability bit 32768; without it, the smallest
                        // covering range is written instead.
                        if( ( CapabilityFlags & 32768 ) != 0 )
                        {
                            Log.Debug("WriteSpecificLocations");
                            WriteSpecificLocations(targetBlock, liveMemoryBanks, verify);
                            // After a specific-location write, the whole block is checksummed when
                            // BlockVerify is on.
                            range = new MemoryRange();
                            range.MemoryTypeName = targetBlock.MemoryBlockSpecification.MemoryName;

                            range.StartAddress = 0;

                            range.Length = (uint) targetBlock.MemoryBlockSpecification.BufferLengthInWords;
                        }
                        else
                        {
                            Log.Debug("WriteSmallestRange");
                            range = WriteSmallestRange(targetBlock, liveMemoryBanks, range);
                            Log.Debug("Range Block :" + range.MemoryTypeName);
                            Log.Debug("Range Start :0x" + range.StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                            Log.Debug("Range Length:0x" + range.Length.ToString("X6", CultureInfo.InvariantCulture));
                        }
                        break;
                    }
            }

            // Only the strategies that set a range are checksummed here. AllModifiedRanges leaves
            // range null, because WriteModifiedRanges checks each of its ranges itself.
            if (BlockVerify && range != null && range.Length > 0)
            {
                Log.Debug("VerifyRangeChecksum");
                VerifyRangeChecksum(range, targetBlock, true);
            }

            // mark image as clean
            liveMemoryBanks.UpdateInstrumentState(targetBlock, 0, ((IByteBuffer)targetBlock).Length, false);
        }

        /// <summary>
        /// Sends only the header bytes, waits through the derived hook, and reads blockLength bytes
        /// into SSIVerifyImage.
        /// </summary>
        protected virtual void WriteReadControlWithSSIBufferReadback(int blockLength, int headerLength)
        {
            WriteControlWithExecute( SSIControlImage.Image, headerLength );
            WaitForReadCommandToComplete();
            ReadSSIBuffer( blockLength, SSIVerifyImage );
        }

        /// <summary>
        /// Executes the checksum request, waits through the derived hook, and copies the two result
        /// bytes, high byte first, into the caller's buffer.
        /// </summary>
        protected virtual void WriteReadControlWithSSIBufferReadbackForChecksum( int messageLength,
                                                                                  byte[] instrumentChecksumBuffer )
        {
            WriteControlWithExecute( SSIControlImage.Image, messageLength );
            WaitForInstrumentChecksumCompletion();
            ReadSSIBuffer( instrumentChecksumBuffer.Length, SSIVerifyImage );
            instrumentChecksumBuffer[0] = SSIVerifyImage.Image[SsiConstants.SSIGeneralPurposeBuffer];
            instrumentChecksumBuffer[1] = SSIVerifyImage.Image[SsiConstants.SSIGeneralPurposeBuffer + 1];
        }

        protected virtual MemoryRange WriteSmallestRange(IMemoryBlockData targetBlock,
            IPhysicalMemoryBlockCollection liveMemoryBanks, MemoryRange range=null)
        {
            // Since the physical memory bank of an eeprom is 16 bits and the parent (NVM)
            // bank  is 8 bits, the minimum modified range is only an approximation.  We
            // determine this range on the memory bank's bit size rather then the NVM's
            // bit size.  We do this by building up a new memorybanks object.
			IMemoryBlockData smallestRangeBlock = null;

            // ParentBlockData must not be null here, even for a block with no parent memory type.
            IMemoryBlockData parentData = targetBlock.ParentBlockData;

			if (targetBlock.MemoryBlockSpecification.BitsPerWord == parentData.MemoryBlockSpecification.BitsPerWord)
			{
				Log.Debug("WriteSmallestRange using target block definition.");
				range = liveMemoryBanks.FindSmallestModifiedRange(targetBlock);
				smallestRangeBlock = targetBlock;
			}
			else
			{

				// A 16-bit block of 100 words over an 8-bit parent gives 200 parent words, and the
				// temporary block's Length is 200 bytes.
				int parentBufferLength = targetBlock.MemoryBlockSpecification.BufferLengthInWords *
				                         targetBlock.MemoryBlockSpecification.BitsPerWord /
				                         parentData.MemoryBlockSpecification.BitsPerWord;

				Log.Debug("WriteSmallestRange creating custom block definition with parent word size.");

				if (targetBlock is MemoryBlockDefinition)
				{
					smallestRangeBlock = new MemoryBlockDefinition()
					                            {
					                                BitsPerWord = parentData.MemoryBlockSpecification.BitsPerWord,
					                                IsBigEndian = targetBlock.MemoryBlockSpecification.IsBigEndian,
					                                MemoryGroup = targetBlock.MemoryBlockSpecification.MemoryGroup,
					                                VirtualAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
					                                BaseInstrumentAddress = targetBlock.MemoryBlockSpecification.BaseInstrumentAddress,
					                                Length = (uint) (parentBufferLength*(parentData.MemoryBlockSpecification.BitsPerWord/8)),
					                                ParentCollection = ((MemoryBlockDefinition) targetBlock).ParentCollection,
					                                ParentMemoryType = targetBlock.MemoryBlockSpecification.ParentMemoryType
					                            };
				}
				else
				{
					IMemoryBlockSpecification spec = targetBlock.MemoryBlockSpecification;
					IMemoryBlockSpecification customSpec = new MemoryBlockSpecification(spec.BaseInstrumentAddress,
					                                           spec.MemoryType, spec.MemoryGroup,
					                                           (uint)(parentBufferLength*(parentData.MemoryBlockSpecification.BitsPerWord/8)),
					                                           spec.ParentMemoryType,
					                                           parentData.MemoryBlockSpecification.BitsPerWord,
					                                           spec.BufferLengthInWords,
					                                           spec.IsBigEndian,
					                                           spec.BaseInstrumentAddress,
					                                           spec.DeviceAddress);

					smallestRangeBlock = MemoryBlockBase.CreateTemporaryBlock(customSpec, targetBlock.ParentBlockData);
				}
				range = liveMemoryBanks.FindSmallestModifiedRange(smallestRangeBlock);
			}

            // An unmodified block gives a zero-length range, so nothing is written; the range is
            // still returned, and the caller's verify step skips a zero length.
            if (range.Length > 0)
            {
                WriteMemoryRange(smallestRangeBlock, range);
            }

            return range;
        }

        protected virtual void WriteSpecificLocations(IMemoryBlockData targetBlock, 
            IPhysicalMemoryBlockCollection liveMemoryBanks, bool verify)
        {
            List<AddressValuePair> addressValuePairs = new List<AddressValuePair>();

            // Only locations that are known and dirty in the live image become pairs, each with an
            // absolute address.
            BuildAddressValueList(targetBlock, liveMemoryBanks, addressValuePairs);
            int messageCount = addressValuePairs.Count;

            int currentIndex = 0;

            // Self Modifying Code - Need to build a write command that 
            // allows us to write with an offset that is different
            // by the size of the command. So we set our initially
            // targeted slave command to the command we want.
            SSIControlImage.SlaveCommand = 17;
            SSIControlImage.SSIBufferAddress = 0;

            // With no dirty locations, nothing is sent, although the slave command and buffer
            // address above are already set in the image.
            if (messageCount > 0)
            {
                Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);

                while (messageCount > 0)
                {
                    int transfersThisRunCount = messageCount;
                    int currentOffset = SsiConstants.SSIGeneralPurposeBuffer;
                    int lengthOfData = 0;

                    // Packs pair streams back to back in the general-purpose buffer until the size
                    // check ends the batch.
                    for (int loopCount = 0; loopCount < transfersThisRunCount; loopCount++)
                    {
                        AddressValuePair pair = addressValuePairs[currentIndex];

                        byte[] dataStream = pair.DataStream;
                        for (int innerLoopCount = 0; innerLoopCount < dataStream.Length; innerLoopCount++)
                        {
                            SSIControlImage.Image[currentOffset] = dataStream[innerLoopCount];
                            currentOffset++;
                            lengthOfData++;
                        }

                        // Simple "Buffer Overflow" Check. 8 is the overheaad for each write
                        // command. 2 bytes address, 2 bytes self modifying slave command, 4
                        // bytes of address for the write destination.
                        if ( ( lengthOfData + 8 ) > MaxBufferLengthInBytes )
                        {
                            // The pair that crosses the limit stays in the batch. With a 64-byte
                            // limit and 7-byte streams, eight pairs give 56 + 8 = 64, which
                            // passes; a ninth gives 71, so the batch holds nine pairs and the rest
                            // follow in the next message.
                            transfersThisRunCount = loopCount + 1;
                            currentIndex++;
                            break;
                        }
                        currentIndex++;
                    }

                    messageCount -= transfersThisRunCount;
                    SSIControlImage.TransferLength = transfersThisRunCount;
                    // The length counts from the slave command offset through the last byte of the
                    // last pair.
                    int messageLength = currentOffset - SsiConstants.SlaveCommand;

                    WaitForNotBusy();
                    WriteControlStructure(SSIControlImage.Image, messageLength);

                    bool verifyWrite = true;
                    // This read-back compares every byte, including the first one that
                    // VerifyPacket skips under auto-execute.
                    if (PacketVerify)
                    {
                        ProtocolDriver.Read(SsiConstants.SlaveCommand, 
                                            messageLength, 
                                            SsiConstants.SlaveCommand,
                                            SSIVerifyImage.Image);
                        
                        int messageComplete = SsiConstants.SlaveCommand + messageLength;
                        for (int loopCounter = SsiConstants.SlaveCommand; loopCounter < messageComplete; loopCounter++)
                        {
                            if (SSIControlImage.Image[loopCounter] != SSIVerifyImage.Image[loopCounter])
                            {
                                verifyWrite = false;
                                break;
                            }
                        }
                    }
                    if (verifyWrite)
                    {
                        SendExecuteCommand();
                    }
                    else
                    {
                        Log.Error("Write - Packet Verification Failed. Specific Locations.");
                        throw new IOIntegrityException("Packet Verification Failed.", null);
                    }
                }
            }
        }
#endregion // protected methods

        #region CRC methods

        /// <summary>
        /// Table-driven, MSB-first CRC-16 with polynomial 0x1021 and, through InitCRC, an initial
        /// value of 0xFFFF; these are the CRC-16/CCITT-FALSE parameters, for which ASCII
        /// "123456789" yields 0x29B1. The register's top byte XOR the input picks the table entry:
        /// from 0xFFFF, input 0xFF picks entry 0 and leaves 0xFF00.
        /// </summary>
        private ushort CRC_16_CCITT(byte next)
        {
            ushort toTableLookup = (ushort)(0xff & next);
            ushort crcVolatile = (ushort)((CRC16 >> 8) ^ toTableLookup);
            CRC16 = (ushort)((CRC16 << 8) ^ CRCTbl[crcVolatile]);  // CRC16 = CRC result
            return CRC16;
        }

        /// <summary>
        /// Must run before each CRC, because the register keeps the value from the previous
        /// calculation.
        /// </summary>
        private void InitCRC()
        {
            CRC16 = 0xFFFF;
        }

        /// <summary>
        /// Entry n is the CRC of byte n shifted through eight steps of polynomial 0x1021 from a
        /// zero register; entry 0 is 0 and entry 1 is 0x1021.
        /// </summary>
        private void InitCRCTable()
        {
            for (int value = 0; value < 256; ++value)
            {
                // Compute the CRC for each possible byte.
                ushort crc = 0;
                ushort crcInput = (ushort)(value << 8);

                for (int bit = 0; bit < 8; ++bit)
                {
                    if (((crc ^ crcInput) & 0x8000) != 0)
                        crc = (ushort)((crc << 1) ^ 0x1021);
                    else
                        crc = (ushort)(crc << 1);
                    crcInput <<= 1;
                }
                CRCTbl[value] = crc;
            }
        }
        #endregion // CRC methods

		/// <summary>
		/// Compares the CRC over the block's local data with the instrument's checksum of the same
		/// range. Both values are logged, the range details are logged on a mismatch, and a
		/// mismatch throws IOIntegrityException unless throwOnChecksumFailure is false.
		/// </summary>
		protected virtual bool VerifyRangeChecksum(MemoryRange range, IMemoryBlockData targetBlock,
		                                           bool throwOnChecksumFailure = true)
		{
			int localCheckSum = CalcMemoryBlockChecksum(targetBlock, range);
            int instrCheckSum = ReadMemoryRangeChecksum(targetBlock, range);

			Log.Info(GetType().Name + ".VerifyRangeChecksum - calculated checksum   : " + localCheckSum.ToString("X4", CultureInfo.InvariantCulture));
            Log.Info(GetType().Name + ".VerifyRangeChecksum - instrument's checksum : " + instrCheckSum.ToString("X4", CultureInfo.InvariantCulture));

            bool checksumMatches = instrCheckSum == localCheckSum;
			if (!checksumMatches)
            {
          Log.Debug(GetType().Name + ".VerifyRangeChecksum - Memory block checksum verification failed for " + range.MemoryTypeName);
          Log.Debug(string.Format(CultureInfo.InvariantCulture, "Range Start : {0:X6}", range.StartAddress));
          Log.Debug(string.Format(CultureInfo.InvariantCulture, "Range Length: {0:X6}", range.Length));
          Log.Debug(string.Format(CultureInfo.InvariantCulture, "PC    CRC   : 0x{0:X6}, {0:d6}", localCheckSum));
          Log.Debug(string.Format(CultureInfo.InvariantCulture, "Aid   CRC   : 0x{0:X6}, {0:d6}", instrCheckSum));
 
				if (throwOnChecksumFailure)
				{
					throw new IOIntegrityException(GetType().Name + ".VerifyRangeChecksum - " +
					                               "Memory block checksum verification failed for " + range.MemoryTypeName
												   + " PC = " + localCheckSum.ToString("X4", CultureInfo.InvariantCulture)
					                               + " Instrument = " + instrCheckSum.ToString("X4", CultureInfo.InvariantCulture),
					                               null);
				}
			}
			return checksumMatches;
		}
    }

}
