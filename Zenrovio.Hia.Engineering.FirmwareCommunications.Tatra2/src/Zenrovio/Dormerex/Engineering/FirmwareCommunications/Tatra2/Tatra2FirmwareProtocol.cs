/*
 * Drives a Tatra2 instrument through the SSI control image that it shares with its Tatra base
 * class. Most radio operations follow one sequence: select the programmer channel, wait until the
 * instrument is not busy, and fill SlaveCommand, TargetMemorySpec and TransferLength in
 * SSIControlImage. The class then writes the control structure, sends SSI command 2 when
 * auto-execute is off, and reads any reply from the general purpose buffer. EEPROM boot checks
 * load a verify module from an object file into memory blocks, run it as a sub-program and read
 * back one status word from RAM data. Real-time data is read as 92 bytes, and a nested class
 * converts it into the caller's double array. Capability flags read from the device decide which
 * radio commands count as supported, and UpdateCommandCapability switches NV, gain and filter
 * memory to the 32-bit block codes.
 */
using log4net;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
	/// <summary>
	/// Implements the FBT Tatra2 firmware protocol.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class Tatra2FirmwareProtocol
		: TatraFirmwareProtocolBase<Tatra2SSIControl, Tatra2AdvancedREMOrchestrator, Tatra2ToneGenCommandData>, IRadioCommands
	{
		#region Protected Constants

		/// <summary>
		/// Sizes both wireless statistics objects. For protocol IDs 208 and 209 it also sets the
		/// GetWirelessStatistics result length: 36 counters × 2 bytes = 72 bytes.
		/// </summary>
		protected const int WIRELESS_STATISTICAL_COUNTERS = 36;

		#endregion

		#region Protected Fields

		/// <summary>
		/// Holds the result of the MaxMeasurements getter after its first call, so the
		/// concatenation is built only once.
		/// </summary>
		private System.Collections.Generic.IEnumerable<FirmwareMeasurement> _maxMeasurements;
		#endregion

		#region Constructor

		/// <summary>
		/// Both values start at zero. Until UpdateCommandCapability sets BlockReadWriteVersion to
		/// 1, GetTypeCodeForMemoryType returns -1 for NV, gain and filter memory. Until
		/// ReadRFCapabilities runs, every capability bit test fails.
		/// </summary>
		public Tatra2FirmwareProtocol()
		{
			BlockReadWriteVersion = 0;

			RFCapabilitiesFlags = 0;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Created on the first GetWirelessStats call, with a concrete type chosen by
		/// ProtocolIdentifier, and reused on every later call.
		/// </summary>
		protected IMeasurementData Tatra2WirelessStatistics { get; set; }

		#endregion

		#region Overrides - ValidCommands/ValidMeasurements/VMR_Constants, AbortFBCInitializationCommand, AllocateSSIBuffers, AppConfigVerificationOption, PreUpdateStatus, SpeedPortProgrammerWaitForNotBusySleepTime, StopCustomToneSequenceSSICommand, WaitFor...

		/// <summary>
		/// Adds CT_RF_RSSI_TEST to the base command set. Each get builds a new array from the
		/// current base sequence.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<FirmwareCommand> ValidCommands
		{
			get
			{
				return base.ValidCommands.Concat(new FirmwareCommand[] { FirmwareCommand.CT_RF_RSSI_TEST }).ToArray();
			}
		}

		protected override System.Collections.Generic.IEnumerable<FirmwareMeasurement> ValidMeasurements
		{
			get { return base.ValidMeasurements.Concat(new FirmwareMeasurement[] { FirmwareMeasurement.WirelessStatistics }).ToArray(); }
		}

		/// <summary>
		/// Bit values that can appear in the verify module result. The result is only compared
		/// against VMR_NO_ERROR here, and each of these constants is a distinct single bit.
		/// </summary>
		protected ulong VMR_PAGECODE_ERROR
		{
			get { return 0x80; }
		}
		protected ulong VMR_PAGEINFOTABLE_ERROR
		{
			get { return 0x40; }
		}
		protected ulong VMR_VERNO_APPLICATION_ERROR
		{
			get { return 0x100; }
		}
		protected ulong VMR_VERNO_BOOTLOADER_ERROR
		{
			get { return 0x200; }
		}
		protected ulong VMR_VERNO_INTVECTOR_ERROR
		{
			get { return 0x400; }
		}
		protected override ulong VMR_APPLICATIONHEADER_ERROR
		{
			get { return 0x10; }
		}
		protected override ulong VMR_APPLICATION_ERROR
		{
			get { return 0x20; }
		}
		protected override ulong VMR_BOOTLOADER_ERROR
		{
			get { return 0x8; }
		}
		protected override ulong VMR_KEYINFO_ERROR
		{
			get { return 0x4; }
		}

		/// <summary>
		/// Command codes handed to the shared base protocol in place of its own values.
		/// </summary>
		protected override int AbortFBCInitializationCommand
		{
			get { return 0x52; }
		}

		protected override int SSIEnableAutoExecuteCommand
		{
			get { return 0x50; }
		}

		protected override int ReadSetupWithCRCCommand
		{
			get { return 0x71; }
		}

		protected override int WriteWithCRCCommand
		{
			get { return 0x72; }
		}

		/// <summary>
		/// Both images are 0x20A bytes long. SSIVerifyImage is also the read destination in
		/// GetRealTimeData and ReadRFCapabilities, where device data lands at the same offset as
		/// the buffer it came from. The image must therefore cover that offset plus the read
		/// length.
		/// </summary>
		protected override void AllocateSSIBuffers()
		{
			SSIControlImage = new Tatra2SSIControl(0x20A);
			SSIVerifyImage = new Tatra2SSIControl(0x20A);
		}

		/// <summary>
		/// Returns true when the key is missing or its value cannot be converted. For example,
		/// "false" yields false, while "no" makes Convert.ToBoolean throw FormatException, which is
		/// swallowed, so the result is true.
		/// </summary>
		protected virtual bool AppConfigVerificationOption
		{
			get
			{
				if (ConfigurationManager.AppSettings.AllKeys.Contains("Tatra2FirmwareProtocol_VerificationOn"))
				{
					try
					{
						return Convert.ToBoolean(ConfigurationManager.AppSettings["Tatra2FirmwareProtocol_VerificationOn"], CultureInfo.InvariantCulture);
					}
					catch (Exception) { }
				}
				return true;
			}
		}

		/// <summary>
		/// Sends SSI command 0x63 to the instrument before the base status update runs.
		/// </summary>
		protected override void PreUpdateStatus()
		{
			SendSSICommand(0x63);
		}

		/// <summary>
		/// Zero keeps the base or -1 memory type codes. Any positive value selects the EEPROM_32
		/// commit-and-verify codes in GetTypeCodeForMemoryType.
		/// </summary>
		protected int BlockReadWriteVersion { get; set; }

		protected override int SpeedPortProgrammerWaitForNotBusySleepTime
		{
			get { return 0x2d; }
		}

		protected override int StopCustomToneSequenceSSICommand
		{
			get { return 0x53; }
		}

		/// <summary>
		/// Replaces the default wait with a 15 second TimeSpan and a 100 millisecond TimeSpan
		/// passed to WaitForNotBusy.
		/// </summary>
		protected override void WaitForInstrumentChecksumCompletion()
		{
			WaitForNotBusy(new TimeSpan(0, 0, 15), new TimeSpan(0, 0, 0, 0, 100));
		}

		protected override void WaitForReadCommandToComplete()
		{
			WaitForNotBusy();
		}

		#endregion

		#region Public Methods - VerifyEEPROMisBootable, ChannelTrimAndTune, RF_RSSI_Test, StartConstantWave, StartEchoBitErrorRate, StartReceiveBitErrorRate, StartTransmitBitErrorRate, StopBitErrorRate, StopConstantWave

		/// <summary>
		/// Runs the check with command 1 and discards the raw result word. It returns true or
		/// throws, and never returns false.
		/// </summary>
		public override bool VerifyEEPROMisBootable(IFirmwareData fwdef)
		{
			uint verifyResult;
			return VerifyEEPROMisBootable(fwdef, 1, out verifyResult);
		}

		/// <summary>
		/// Requires an attached programmer whose programmer channel reports a connected instrument.
		/// If the result differs from VMR_NO_ERROR, the hex code is logged and printed, then an
		/// exception is thrown, so a normal return always means success.
		/// </summary>
		public override bool VerifyEEPROMisBootable(IFirmwareData fwdef, uint command, out uint results)
		{
			if (Programmer == null || !Programmer.IsInstrumentConnected(InstrumentHandle.ProgrammerChannel))
			{
				throw new EngineeringException("Instrument is not connected.");
			}
			if ((results = DownloadAndExecuteVerifyModule(fwdef, command)) != VMR_NO_ERROR)
			{
				Log.DebugFormat(CultureInfo.InvariantCulture, "VerifyEEPROMisBootable - Verify Failed. Result = 0x{0:X4}", results);
				Console.WriteLine("VerifyEEPROMisBootable - Verify Failed. Result = 0x{0:X4}", results);

				throw new EngineeringException("Verify module execution failed");
			}
			return true;
		}

		private UInt32 DownloadAndExecuteVerifyModule(IFirmwareData fwDef, uint command)
		{
			Log.Debug("DownloadVerifyModule - ENTER");

			ConsumerApplicationType appType = ConsumerApplicationType.None;
			// When the ConsumerAppType setting is present but is not a ConsumerApplicationType
			// name, Enum.Parse throws before anything is downloaded.
			if (System.Configuration.ConfigurationManager.AppSettings["ConsumerAppType"] != null)
			{
				appType =
					(ConsumerApplicationType)
						Enum.Parse(typeof(ConsumerApplicationType), (ConfigurationManager.AppSettings["ConsumerAppType"]));
			}

			// With no verify firmware configured, the method returns 0 immediately, without
			// loading a file or stopping the DSP.
			if (fwDef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware == null)
			{
				return 0;
			}
			CFXObjectFile file = new CFXObjectFile(FirmwareConfigLoader.GetFWDefFile(fwDef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware));

			Log.Debug("DownloadVerifyModule - FileName = " + file.FilePath);

			file.Load();
			Log.Info("DownloadVerifyModule - Stop the DSP");
			StopDSP();

			uint result;
			// The version comes from the verify firmware name: split on '_', keep the parts that
			// parse as integers and join them with '.'. "VER_2_5_1" becomes 2.5.1 and takes the
			// Evanston path, while "VER_2_4" becomes 2.4 and takes the pre-Evanston path. A name
			// with fewer than two numeric parts makes the Version constructor throw.
			if (new Version(string.Join(".", fwDef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware.Split('_').Where(p => { int throwAway; return Int32.TryParse(p, NumberStyles.Any, CultureInfo.InvariantCulture, out throwAway); }))) < new Version(2, 5))
			{
				// Pre-Evanston modules take the command in word 3 of range 1 and report status at
				// word 2. Evanston modules report status at word 10 of range 1, with no command
				// patched in.
				result = VerifyPreEvanston(fwDef, file, command, 1, 2, 3);
			}
			else
			{
				result = VerifyEvanston(fwDef, file, 10);
			}
			return result;
		}

		/// <summary>
		/// Sends the channel number in the TransferLength field, waits with a 10 s and 125 ms pair,
		/// then sets programmer output data {1, 0, 12} through ProgrammerBase. If that call
		/// succeeds, one byte is read from the general purpose buffer and returned as a value from
		/// 0 to 255. Otherwise the method returns -1. A programmer that is not a ProgrammerBase
		/// causes an InvalidCastException.
		/// </summary>
		public int ChannelTrimAndTune(int channel)
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			WaitForNotBusy();
			SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
			SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_TrimAndTune;
			SSIControlImage.TransferLength = channel;
			int transferLength = 4;

			HiPerfTimer timer = new HiPerfTimer();
			timer.Start();
			Log.Debug("---- Beginning trim and tune ----");
			WriteControlStructure(SSIControlImage.Image, transferLength);

			// Without auto-execute, writing the control structure does not start the command, so
			// SSI command 2 is sent to run it. The same step appears in every radio method below.
			if (!AutoExecuteEnabled)
			{
				SendSSICommand(2);
			}

			WaitForNotBusy(new TimeSpan(0, 0, 10), new TimeSpan(0, 0, 0, 0, 125));

			byte[] input = new byte[3];
			input[0] = 1;
			input[1] = 0;
			input[2] = 12;

			if (((ProgrammerBase)Programmer).SetOutputData(0, 3, input))
			{
				transferLength = 0x01;
				byte[] tuneResult = new byte[transferLength];

				ProtocolDriver.Read((int)SSIOffset.SSIGeneralPurposeBuffer, transferLength, 0, tuneResult);
				int result = Convert.ToInt32(tuneResult[0]);
				timer.Stop();

				Log.DebugFormat(CultureInfo.InvariantCulture, "---- Trim and tune completed in {0} milliseconds ----", timer.DurationInWholeMs);
				return result;
			}
			timer.Stop();
			Log.DebugFormat(CultureInfo.InvariantCulture, "---- Trim and tune failed to read result in {0} milliseconds ----", timer.DurationInWholeMs);
			return -1;
		}

		/// <summary>
		/// The divider and trim form of IRadioCommands always throws NotSupportedException for this
		/// protocol.
		/// </summary>
		public int ChannelTrimAndTune(int aDivider, int mDivider, int trim)
		{
			throw new NotSupportedException("IRadioCommands.ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim) not supported for Tatra2");
		}

		/// <summary>
		/// Sends 1 to enable or 0 to disable as the data byte of a radio command.
		/// </summary>
		public override void EnableWireless(bool enable)
		{
			SendSlaveCommandWithData((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_EnableWireless,
										  enable ? 1 : 0);
		}

		/// <summary>
		/// Reads the capability flags from the device on every call, so each query costs a full
		/// command round trip. RF_TrimAndTune and RF_RSSI_Test always report true, each listed
		/// Node_* command depends on its capability bit, and any other command reports false.
		/// </summary>
		public bool IsRadioCommandSupported(RadioCommand command)
		{
			ReadRFCapabilities();
			bool isCommandSupported = false;
			switch (command)
			{
				case RadioCommand.Node_A_Divider:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_A) != 0)
					{
						isCommandSupported = true;
					}
					break;
				case RadioCommand.Node_M_Divider:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_M) != 0)
					{
						isCommandSupported = true;
					}
					break;
				case RadioCommand.Node_Trim:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_TRIM) != 0)
					{
						isCommandSupported = true;
					}
					break;
				case RadioCommand.Node_Link_Quality:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_LINK_QUALITY) != 0)
					{
						isCommandSupported = true;
					}
					break;
				case RadioCommand.Node_Ping:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_PING) != 0)
					{
						isCommandSupported = true;
					}
					break;
				case RadioCommand.Node_Device_Timer:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_DEVICE_TIMER) != 0)
					{
						isCommandSupported = true;
					}
					break;
				case RadioCommand.Node_Premiere_Config:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_PREMIERE_CONFIG) != 0)
					{
						isCommandSupported = true;
					}
					break;
				case RadioCommand.RF_TrimAndTune:
					isCommandSupported = true;
					break;
				case RadioCommand.RF_RSSI_Test:
					isCommandSupported = true;
					break;
				case RadioCommand.Node_Wireless_Test:
					if ((RFCapabilitiesFlags & (int)RFCapabilities.SUPPORTS_NODE_WIRELESS_TEST) != 0)
					{
						isCommandSupported = true;
					}
					break;
				default:
					break;
			}

			return isCommandSupported;
		}

		/// <summary>
		/// Refreshes the flags from the device, then tests only the ProtocolProcessingActive bit.
		/// </summary>
		public override bool IsWirelessActive()
		{
			ReadRFCapabilities();

			return (RFCapabilitiesFlags & (int)RFCapabilities.ProtocolProcessingActive) != 0;
		}


		/// <summary>
		/// A 16-bit value built by ReadRFCapabilities from two device bytes, high byte first.
		/// </summary>
		public int RFCapabilitiesFlags { get; protected set; }

		/// <summary>
		/// Waits with a 30 s and 1 s pair, reads two bytes into a four-byte buffer, and combines
		/// them low byte first. For example, bytes {0x34, 0x12} give 0x1234 = 4660, so the result
		/// always lies between 0 and 65535.
		/// </summary>
		public uint RF_RSSI_Test()
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			WaitForNotBusy();
			SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
			SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_RSSI_Test;
			int transferLength = 0x02;
			WriteControlStructure(SSIControlImage.Image, transferLength);

			if (!AutoExecuteEnabled)
			{
				SendSSICommand(2);
			}

			WaitForNotBusy(new TimeSpan(0, 0, 30), new TimeSpan(0, 0, 0, 0, 1000));

			byte[] tuneResult = new byte[0x04];

			ProtocolDriver.Read((int)SSIOffset.SSIGeneralPurposeBuffer, transferLength, 0, tuneResult);

			return (uint)tuneResult[0] + (((uint)tuneResult[1]) << 0x08);
		}

		/// <summary>
		/// Only the low 16 bits of the duration are sent, so 70000 ms becomes 70000 &amp; 0xFFFF =
		/// 4464 ms. The method returns after starting the wave without waiting for it to finish.
		/// StopConstantWave ends it early.
		/// </summary>
		public void StartConstantWave(int timeInMs)
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			WaitForNotBusy();
			SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
			SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_TimedConstantWave;
			SSIControlImage.TransferLength = timeInMs & 0xFFFF;
			int transferLength = 4;
			WriteControlStructure(SSIControlImage.Image, transferLength);

			if (!AutoExecuteEnabled)
			{
				SendSSICommand(2);
			}
		}

		public void StartEchoBitErrorRate()
		{
			SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Echo);
		}

		/// <summary>
		/// The packet count goes into TransferLength. The method returns once the command is
		/// started, and StopBitErrorRate ends the run.
		/// </summary>
		public void StartReceiveBitErrorRate(int packetCount, int dataType)
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			WaitForNotBusy();
			SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
			SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_ADV_BER_Receive;
			SSIControlImage.TransferLength = packetCount;
			int transferLength = 4;
			WriteControlStructure(SSIControlImage.Image, transferLength);

			if (!AutoExecuteEnabled)
			{
				SendSSICommand(2);
			}
		}

		public void StartTransmitBitErrorRate(int packetCount, int dataType)
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			WaitForNotBusy();
			SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
			SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_ADV_BER_Transmit;
			SSIControlImage.TransferLength = packetCount;
			int transferLength = 4;
			WriteControlStructure(SSIControlImage.Image, transferLength);

			if (!AutoExecuteEnabled)
			{
				SendSSICommand(2);
			}
		}

		public void StopBitErrorRate()
		{
			SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ADV_BER_Stop);
		}

		public void StopConstantWave()
		{
			SendSlaveCommand((int)SlaveCommands.SSI_ExecRadioCommand, (int)RadioCommand.RF_ConstantWaveStop);
		}
		#endregion

		#region Overrides - ExecutePostSineGeneratorCommandActions, GetWirelessStats, WaitForStatusBit

		/// <summary>
		/// After a sine generator command, waits for not busy, then polls until BusyStatus equals
		/// turnOn.
		/// </summary>
		protected override void ExecutePostSineGeneratorCommandActions(bool turnOn)
		{
			WaitForNotBusy();
			WaitForStatusBit(InstrumentStatus.BusyStatus, turnOn);
		}

		/// <summary>
		/// The statistics type is chosen once: protocol IDs 208 and 209 use
		/// Tatra2WirelessStatistics, and 210 and 211 use Tatra2V5WirelessStatistics. A later change
		/// of ProtocolIdentifier does not replace the cached object. Refresh re-reads the counters
		/// on every call.
		/// </summary>
		public override IMeasurementData GetWirelessStats()
		{   // Cover routine for mapping to overridable protocol limitations.
			if (Tatra2WirelessStatistics == null)
			{
				if ((ProtocolIdentifier == 208) || (ProtocolIdentifier == 209))
				{
					Tatra2WirelessStatistics = new Tatra2WirelessStatistics(this, WIRELESS_STATISTICAL_COUNTERS);
				}
				else if ((ProtocolIdentifier == 210) || (ProtocolIdentifier == 211))
				{
					Tatra2WirelessStatistics = new Tatra2V5WirelessStatistics(this, WIRELESS_STATISTICAL_COUNTERS);
				}
			}
			Tatra2WirelessStatistics.Refresh();

			return Tatra2WirelessStatistics;
		}


		/// <summary>
		/// Polls at most 88 times with 45 ms sleeps between polls. After the 88th mismatch it
		/// throws, having slept 87 × 45 = 3915 ms plus the polling time. The message names the
		/// runtime type, the status bit and the expected value.
		/// </summary>
		protected void WaitForStatusBit(InstrumentStatus statusBit, bool enable)
		{
			int loopCount = 88;
			while (TestStatus(statusBit) != enable)
			{
				loopCount--;
				if (loopCount <= 0)
				{
					throw new StatusBitInvalidException(string.Format(CultureInfo.InvariantCulture, "{2}: Timeout waiting for {0} status bit to become {1}"
																			, statusBit, enable, GetType().Name), null);
				}
				Thread.Sleep(45);
			}
		}
		#endregion

		#region Overrides - DisableWirelessCommunication, DoPreSSIIdentifySteps, DoAdditionalIdentifySteps

		/// <summary>
		/// Queries the device first and sends the disable command only when protocol processing is
		/// reported active.
		/// </summary>
		public override void DisableWirelessCommunication()
		{
			//  Allow antenna to sleep by turning off any RF.
			if (IsWirelessActive())
			{
				EnableWireless(false);
			}
		}

		/// <summary>
		/// Firmware that rejects the user interface command raises CommandNotSupportedException,
		/// which is only logged so that identification continues. Any other exception propagates.
		/// </summary>
		protected override void DoPreSSIIdentifySteps()
		{
			try
			{
				EnableUserInterface(false);
			}
			catch (CommandNotSupportedException exc)
			{
				Log.Debug(exc.Message, exc);
			}
		}

		/// <summary>
		/// Identification ends by turning off RF, which needs the capability read plus a possible
		/// disable command.
		/// </summary>
		protected override void DoAdditionalIdentifySteps()
		{
			DisableWirelessCommunication();
		}
		#endregion

		#region Overrides - PostMuteOutput, RebootInstrumentAndWaitForNotBusy, SupportsVerificationModeSetOnWrite

		protected override void PostMuteOutput()
		{
			this.WaitForNotBusy();
		}

		/// <summary>
		/// Forwards the fixed values 4000 and 2, together with the caller's address and security
		/// flag, to the base reboot overload.
		/// </summary>
		public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
		{
			RebootInstrumentAndWaitForNotBusy(4000, 2, newDeviceAddressAfterReboot, needsSecurity);
		}

		protected override bool SupportsVerificationModeSetOnWrite
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Overrides - GetCommandCode, GetCommandResultLength, GetRealTimeData, GetTypeCodeForMemoryType, ReadRealTimeData (and RealtimeArrayLength), SetReadMemoryRangeVerificationMode, SendSlaveCommandWithData

		/// <summary>
		/// Only GetWirelessStatistics is remapped, to code 0x1a. All other commands keep the base
		/// mapping.
		/// </summary>
		protected override int GetCommandCode(PecsFirmwareCommand commandType)
		{
			if (commandType == PecsFirmwareCommand.GetWirelessStatistics)
			{
				return 0x1a;
			}
			return base.GetCommandCode(commandType);
		}

		/// <summary>
		/// For wireless statistics, protocol IDs 208 and 209 expect 72 bytes and IDs 210 and 211
		/// expect 38. Any other ID leaves the length at 0 for this command.
		/// </summary>
		protected override int GetCommandResultLength(PecsFirmwareCommand commandType)
		{
			int result = 0;
			if (commandType == PecsFirmwareCommand.GetWirelessStatistics)
			{
				if ((ProtocolIdentifier == 208) || (ProtocolIdentifier == 209))
				{
					result = WIRELESS_STATISTICAL_COUNTERS * 0x02;
				}
				else if ((ProtocolIdentifier == 210) || (ProtocolIdentifier == 211))
				{
					result = 38;
				}
			}
			else
			{
				result = base.GetCommandResultLength(commandType);
			}
			return result;
		}

		/// <summary>
		/// Reads into SSIVerifyImage at the buffer's own offset, then copies that slice into a new
		/// array of the requested length. Callers get a fresh array, while the image keeps the last
		/// read.
		/// </summary>
		protected virtual byte[] GetRealTimeData(int realTimeDataLength)
		{
			byte[] realtimeData = new byte[realTimeDataLength];
			WaitForNotBusy();
			ProtocolDriver.Read((int)SSIOffset.SSIRealTimeDataBuffer, realTimeDataLength, (int)SSIOffset.SSIRealTimeDataBuffer, SSIVerifyImage.Image);
			Array.Copy(SSIVerifyImage.Image, (int)SSIOffset.SSIRealTimeDataBuffer, realtimeData, 0x00, realTimeDataLength);
			return realtimeData;
		}

		/// <summary>
		/// -1 cast to EEPROMReadWriteTypes is the result for NV, gain and filter memory while
		/// BlockReadWriteVersion is 0. NVMemory and ExtendedNVMemory share the parameters code, and
		/// both gain tables share the user gain code.
		/// </summary>
		protected override EEPROMReadWriteTypes GetTypeCodeForMemoryType(MemoryTypeID memoryType)
		{
			EEPROMReadWriteTypes result = (EEPROMReadWriteTypes)(-1);
			switch (memoryType)
			{
				case MemoryTypeID.NVMemory:
				case MemoryTypeID.ExtendedNVMemory:
					if (BlockReadWriteVersion > 0)
					{
						result = EEPROMReadWriteTypes.EEPROM_32_PARAMETERS_COMMIT_AND_VERIFY;
					}
					break;
				case MemoryTypeID.UserGainTable:
				case MemoryTypeID.RealTimeGainTable:
					if (BlockReadWriteVersion > 0)
					{
						result = EEPROMReadWriteTypes.EEPROM_32_USER_GAIN_COMMIT_AND_VERIFY;
					}
					break;
				case MemoryTypeID.DSPFilterTable:
					if (BlockReadWriteVersion > 0)
					{
						result = EEPROMReadWriteTypes.EEPROM_32_DSP_FILTER_COMMIT_AND_VERIFY;
					}
					break;
				default:
					result = base.GetTypeCodeForMemoryType(memoryType);
					break;
			}
			return result;
		}

		/// <summary>
		/// Reads 92 bytes. UnpackBuffer indexes bytes up to 89, so the buffer must hold at least 90
		/// bytes.
		/// </summary>
		protected override void ReadRealTimeData(ref double[] result)
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			byte[] buffer = GetRealTimeData(92);
			CharlestonRealTimeData realTimeData = new CharlestonRealTimeData();
			realTimeData.UnpackBuffer(buffer);
			realTimeData.PackResult(ref result);
		}

		protected override int RealTimeArrayLength
		{
			get { return 138; }
		}

		/// <summary>
		/// Verification is on only when requested and either the block has a memory group or the
		/// app setting allows it. For example, with verification requested, MemoryGroupID.None and
		/// the setting "false", verification is off.
		/// </summary>
		protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
		{
			SetVerificationMode(verifyRequested && (targetBlock.MemoryBlockSpecification.MemoryGroup != MemoryGroupID.None || AppConfigVerificationOption));
		}

		/// <summary>
		/// Clears BlockVerify for program code and program data blocks and leaves it unchanged for
		/// every other group.
		/// </summary>
		protected override void SetReadMemoryRangeBlockVerification(IMemoryBlockData targetBlock)
		{
			if (targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.ProgramCode || targetBlock.MemoryBlockSpecification.MemoryGroup == MemoryGroupID.ProgramData)
			{
				BlockVerify = false;
			}
		}

		/// <summary>
		/// Reads two bytes of the general purpose buffer into SSIVerifyImage, copies them from
		/// image index 12 and combines them high byte first. For example, bytes {0x01, 0x80} give
		/// 0x0180 = 384.
		/// </summary>
		protected virtual void ReadRFCapabilities()
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			WaitForNotBusy();
			SSIControlImage.SlaveCommand = (int)SlaveCommands.SSI_ExecRadioCommand;
			SSIControlImage.TargetMemorySpec = (int)RadioCommand.RF_GetCapabilities;
			int transferLength = 0x2;
			WriteControlStructure(SSIControlImage.Image, transferLength);

			if (!AutoExecuteEnabled)
			{
				SendSSICommand(2);
			}
			WaitForNotBusy();
			transferLength = 0x2;
			byte[] result = new byte[transferLength];
			ProtocolDriver.Read((int)SSIOffset.SSIGeneralPurposeBuffer, transferLength, (int)SSIOffset.SSIGeneralPurposeBuffer, SSIVerifyImage.Image);
			Array.Copy(SSIVerifyImage.Image, 12, result, 0x00, transferLength);
			RFCapabilitiesFlags = (Convert.ToInt32(result[0]) << 8) | Convert.ToInt32(result[1]);
		}

		/// <summary>
		/// Writes the command, the vector and the low byte of data directly into image bytes 2, 3
		/// and 4, then writes three bytes with execute. A data value of 0x1FF is sent as 0xFF.
		/// </summary>
		protected virtual void SendSlaveCommandWithData(int commandCode, int dspVector, int data)
		{
			Programmer.SetActiveChannel(InstrumentHandle.ProgrammerChannel);
			WaitForNotBusy();
			SSIControlImage.Image[2] = (byte)commandCode;
			SSIControlImage.Image[3] = (byte)dspVector;
			SSIControlImage.Image[4] = (byte)(data & 0xFF);
			WriteControlWithExecute(SSIControlImage.Image, 3);
		}

		#endregion

		#region Overrides - UpdateCommandCapability

		/// <summary>
		/// Converts the 92-byte real-time buffer into per-band values with UnpackBuffer, then
		/// copies them into the result array with PackResult. The two calls must be made in that
		/// order.
		/// </summary>
		private class CharlestonRealTimeData
		{
			#region Private Fields

			private readonly double[] m_EnvironmentAdaptationGain = new double[16];
			private readonly Boolean[] m_ExpansionStatus = new Boolean[16];
			private readonly Boolean[] m_FBC_DetectorStatus = new Boolean[12];
			private readonly Boolean[] m_FBC_FalseAlarmDetectorStatus = new Boolean[12];
			private readonly double[] m_FBC_WhoopManagementGainAttenuation = new double[12];
			private readonly double[] m_FastLogMean = new double[16];
			private readonly double[] m_MecoFinalGain = new double[16];
			private readonly double[] m_OutputLevel = new double[16];
			private readonly double[] m_SignalToNoiseRatio = new double[16];
			private readonly double[] m_VoiceActivityDetectorResult = new double[3];
			private double m_BroadbandInputLevel;
			private double m_DynamicDirectionalityState;
			private double m_EnvironmentAdaptationStatus;
			#endregion

			#region Internal Methods

			/// <summary>
			/// Each per-band array is written at its RealTimeDataIndex base plus the band number,
			/// and booleans become 1.0 or 0.0. The result array must reach the highest index plus
			/// 15 for the 16-band groups.
			/// </summary>
			internal void PackResult(ref double[] result)
			{
				for (int channel = 0; channel < 16; channel++)
				{
					result[(int)RealTimeDataIndex.Output + channel] = m_OutputLevel[channel];
					result[(int)RealTimeDataIndex.EnvAdapt + channel] = m_ExpansionStatus[channel] ? 1.0 : 0.0;
					result[(int)RealTimeDataIndex.EnvAdaptGain + channel] = m_EnvironmentAdaptationGain[channel];
					result[(int)RealTimeDataIndex.MECO_Final + channel] = m_MecoFinalGain[channel];
					result[(int)RealTimeDataIndex.Fast_Log_Mean + channel] = m_FastLogMean[channel];
					result[(int)RealTimeDataIndex.SNR + channel] = m_SignalToNoiseRatio[channel];
				}
				result[(int)RealTimeDataIndex.BroadbandInput] = m_BroadbandInputLevel;
				result[(int)RealTimeDataIndex.SDD_State] = m_DynamicDirectionalityState;
				result[(int)RealTimeDataIndex.EAD_Status] = m_EnvironmentAdaptationStatus;
				for (int channel = 0; channel < 12; channel++)
				{
					result[(int)RealTimeDataIndex.FBC_Status + channel] = m_FBC_DetectorStatus[channel] ? 1.0 : 0.0;
					result[(int)RealTimeDataIndex.FBC_FA_Status + channel] = m_FBC_FalseAlarmDetectorStatus[channel] ? 1.0 : 0.0;
					result[(int)RealTimeDataIndex.FBC_WhoopManagement + channel] = m_FBC_WhoopManagementGainAttenuation[channel];
				}
				for (int channel = 0; channel < 3; channel++)
				{
					result[(int)RealTimeDataIndex.VoiceActivityDetector + channel] = m_VoiceActivityDetectorResult[channel];
				}

			}

			/// <summary>
			/// Bytes 0 to 47 hold 16 triples: the adaptation gain, the final gain and the fast log
			/// mean. For band 1 these are bytes 3, 4 and 5. The output level is the sum of the last
			/// two values.
			/// </summary>
			internal void UnpackBuffer(byte[] buffer)
			{
				for (int channel = 0; channel < 16; channel++)
				{
					int index = channel * 3;
					m_EnvironmentAdaptationGain[channel] = UnpackEDAGain(buffer[index]);
					// Subtracting 24.0824 puts byte 64 at zero: 64 × 6.0206 / 16 = 24.0824, and
					// 24.0824 − 24.0824 = 0.
					m_MecoFinalGain[channel] = UnpackPositiveTuber(buffer[index + 1], 16.0) - 24.0824;
					m_FastLogMean[channel] = UnpackNegativeTuber(buffer[index + 2]);
					m_OutputLevel[channel] = m_FastLogMean[channel] + m_MecoFinalGain[channel];
				}
				// Byte 50 holds bands 0 to 7 and byte 49 holds bands 8 to 15, lowest bit first.
				m_ExpansionStatus[0] = (buffer[50] & 0x1) != 0;
				m_ExpansionStatus[1] = (buffer[50] & 0x2) != 0;
				m_ExpansionStatus[2] = (buffer[50] & 0x4) != 0;
				m_ExpansionStatus[3] = (buffer[50] & 0x8) != 0;
				m_ExpansionStatus[4] = (buffer[50] & 0x10) != 0;
				m_ExpansionStatus[5] = (buffer[50] & 0x20) != 0;
				m_ExpansionStatus[6] = (buffer[50] & 0x40) != 0;
				m_ExpansionStatus[7] = (buffer[50] & 0x80) != 0;
				m_ExpansionStatus[8] = (buffer[49] & 0x01) != 0;
				m_ExpansionStatus[9] = (buffer[49] & 0x02) != 0;
				m_ExpansionStatus[10] = (buffer[49] & 0x04) != 0;
				m_ExpansionStatus[11] = (buffer[49] & 0x08) != 0;
				m_ExpansionStatus[12] = (buffer[49] & 0x10) != 0;
				m_ExpansionStatus[13] = (buffer[49] & 0x20) != 0;
				m_ExpansionStatus[14] = (buffer[49] & 0x40) != 0;
				m_ExpansionStatus[15] = (buffer[49] & 0x80) != 0;

				// Only the low three bits are kept, which gives a value from 0 to 7.
				m_EnvironmentAdaptationStatus = Convert.ToDouble(buffer[48] & 7);

				// Dividing by 256 maps the byte to the range 0 to 0.996.
				m_DynamicDirectionalityState = Convert.ToDouble(buffer[53]) / 256.0;

				m_BroadbandInputLevel = UnpackNegativeTuber(buffer[52]);

				// Detector bands 0 to 7 come from byte 56 and bands 8 to 11 from the low nibble of
				// byte 55. The false-alarm flags continue from the high nibble of byte 55 into
				// byte 54.
				m_FBC_DetectorStatus[0] = (buffer[56] & 0x01) != 0;
				m_FBC_DetectorStatus[1] = (buffer[56] & 0x02) != 0;
				m_FBC_DetectorStatus[2] = (buffer[56] & 0x04) != 0;
				m_FBC_DetectorStatus[3] = (buffer[56] & 0x08) != 0;
				m_FBC_DetectorStatus[4] = (buffer[56] & 0x10) != 0;
				m_FBC_DetectorStatus[5] = (buffer[56] & 0x20) != 0;
				m_FBC_DetectorStatus[6] = (buffer[56] & 0x40) != 0;
				m_FBC_DetectorStatus[7] = (buffer[56] & 0x80) != 0;
				m_FBC_DetectorStatus[8] = (buffer[55] & 0x01) != 0;
				m_FBC_DetectorStatus[9] = (buffer[55] & 0x02) != 0;
				m_FBC_DetectorStatus[10] = (buffer[55] & 0x04) != 0;
				m_FBC_DetectorStatus[11] = (buffer[55] & 0x08) != 0;

				m_FBC_FalseAlarmDetectorStatus[0] = (buffer[55] & 0x10) != 0;
				m_FBC_FalseAlarmDetectorStatus[1] = (buffer[55] & 0x20) != 0;
				m_FBC_FalseAlarmDetectorStatus[2] = (buffer[55] & 0x40) != 0;
				m_FBC_FalseAlarmDetectorStatus[3] = (buffer[55] & 0x80) != 0;
				m_FBC_FalseAlarmDetectorStatus[4] = (buffer[54] & 0x01) != 0;
				m_FBC_FalseAlarmDetectorStatus[5] = (buffer[54] & 0x02) != 0;
				m_FBC_FalseAlarmDetectorStatus[6] = (buffer[54] & 0x04) != 0;
				m_FBC_FalseAlarmDetectorStatus[7] = (buffer[54] & 0x08) != 0;
				m_FBC_FalseAlarmDetectorStatus[8] = (buffer[54] & 0x10) != 0;
				m_FBC_FalseAlarmDetectorStatus[9] = (buffer[54] & 0x20) != 0;
				m_FBC_FalseAlarmDetectorStatus[10] = (buffer[54] & 0x40) != 0;
				m_FBC_FalseAlarmDetectorStatus[11] = (buffer[54] & 0x80) != 0;
				
				// Bytes come in groups of three in reverse order: bands 0 to 2 from bytes 59, 58
				// and 57, then bands 3 to 5 from bytes 62, 61 and 60, and so on.
				m_FBC_WhoopManagementGainAttenuation[0] = UnpackLinearToDecibel(buffer[59]);
				m_FBC_WhoopManagementGainAttenuation[1] = UnpackLinearToDecibel(buffer[58]);
				m_FBC_WhoopManagementGainAttenuation[2] = UnpackLinearToDecibel(buffer[57]);
				m_FBC_WhoopManagementGainAttenuation[3] = UnpackLinearToDecibel(buffer[62]);
				m_FBC_WhoopManagementGainAttenuation[4] = UnpackLinearToDecibel(buffer[61]);
				m_FBC_WhoopManagementGainAttenuation[5] = UnpackLinearToDecibel(buffer[60]);
				m_FBC_WhoopManagementGainAttenuation[6] = UnpackLinearToDecibel(buffer[65]);
				m_FBC_WhoopManagementGainAttenuation[7] = UnpackLinearToDecibel(buffer[64]);
				m_FBC_WhoopManagementGainAttenuation[8] = UnpackLinearToDecibel(buffer[63]);
				m_FBC_WhoopManagementGainAttenuation[9] = UnpackLinearToDecibel(buffer[68]);
				m_FBC_WhoopManagementGainAttenuation[10] = UnpackLinearToDecibel(buffer[67]);
				m_FBC_WhoopManagementGainAttenuation[11] = UnpackLinearToDecibel(buffer[66]);

				// Uses the same reversed triples over bytes 69 to 83, and band 15 reads byte 86.
				m_SignalToNoiseRatio[0] = UnpackSignedTuber(buffer[71], 16.0);
				m_SignalToNoiseRatio[1] = UnpackSignedTuber(buffer[70], 16.0);
				m_SignalToNoiseRatio[2] = UnpackSignedTuber(buffer[69], 16.0);
				m_SignalToNoiseRatio[3] = UnpackSignedTuber(buffer[74], 16.0);
				m_SignalToNoiseRatio[4] = UnpackSignedTuber(buffer[73], 16.0);
				m_SignalToNoiseRatio[5] = UnpackSignedTuber(buffer[72], 16.0);
				m_SignalToNoiseRatio[6] = UnpackSignedTuber(buffer[77], 16.0);
				m_SignalToNoiseRatio[7] = UnpackSignedTuber(buffer[76], 16.0);
				m_SignalToNoiseRatio[8] = UnpackSignedTuber(buffer[75], 16.0);
				m_SignalToNoiseRatio[9] = UnpackSignedTuber(buffer[80], 16.0);
				m_SignalToNoiseRatio[10] = UnpackSignedTuber(buffer[79], 16.0);
				m_SignalToNoiseRatio[11] = UnpackSignedTuber(buffer[78], 16.0);
				m_SignalToNoiseRatio[12] = UnpackSignedTuber(buffer[83], 16.0);
				m_SignalToNoiseRatio[13] = UnpackSignedTuber(buffer[82], 16.0);
				m_SignalToNoiseRatio[14] = UnpackSignedTuber(buffer[81], 16.0);
				m_SignalToNoiseRatio[15] = UnpackSignedTuber(buffer[86], 16.0);

				// The three detector values come from bytes 89, 88 and 87, scaled by 32 instead of
				// 16.
				m_VoiceActivityDetectorResult[0] = UnpackSignedTuber(buffer[89], 32.0);
				m_VoiceActivityDetectorResult[1] = UnpackSignedTuber(buffer[88], 32.0);
				m_VoiceActivityDetectorResult[2] = UnpackSignedTuber(buffer[87], 32.0);
			}

			#endregion

			#region Private Methods

			/// <summary>
			/// A value of 32 gives −6.0206 and 0 gives 0. The full byte range spans 0 down to
			/// −47.98.
			/// </summary>
			private static double UnpackEDAGain(byte data)
			{
				return Convert.ToDouble(data) * -6.0206 / 32.0;
			}

			/// <summary>
			/// Positive bytes are normalized by 127, so 127 gives 0 dB and 64 gives
			/// 20·log10(64/127) ≈ −5.95 dB. Zero gives log10(0), which is negative infinity.
			/// </summary>
			private static double UnpackLinearToDecibel(byte data)
			{
				double val = Convert.ToDouble(data);
				double norm;
				if (val > 0.0)
				{
					norm = 127.0;
				}
				else
				{
					norm = 128.0;
				}
				double result = Math.Log10(val / norm) * 20.0;
				return result;
			}

			/// <summary>
			/// Treats the byte as an offset below 256: 240 gives −16 × 6.0206 / 16 = −6.0206. The
			/// range runs from −96.33 at 0 to −0.376 at 255.
			/// </summary>
			private static double UnpackNegativeTuber(byte data)
			{
				return Convert.ToDouble(data - 256) * 6.0206 / 16.0;
			}

			private static double UnpackPositiveTuber(byte data, double scaleFactor)
			{
				return Convert.ToDouble(data) * 6.0206 / scaleFactor;
			}

			/// <summary>
			/// Reinterprets the byte as two's complement: 0xF0 is −16, giving −6.0206 at scale 16,
			/// and 0x10 gives +6.0206.
			/// </summary>
			private static double UnpackSignedTuber(byte data, double scaleFactor)
			{
				return Convert.ToDouble((SByte)data) * 6.0206 / scaleFactor;
			}

			#endregion
		}

		/// <summary>
		/// Filled on the first get. Later changes to the base MaxMeasurements are not reflected in
		/// the cached array.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<FirmwareMeasurement> MaxMeasurements
		{
			get
			{
				if (this._maxMeasurements == null)
				{
					this._maxMeasurements = base.MaxMeasurements.Concat(new FirmwareMeasurement[] { FirmwareMeasurement.WirelessStatistics }).ToArray();
				}
				return this._maxMeasurements;
			}
		}

		/// <summary>
		/// A device with the 32-bit EEPROM write capability moves BlockReadWriteVersion to 1, and
		/// nothing here sets it back. WirelessStatistics is added only if absent, so repeated calls
		/// do not duplicate it.
		/// </summary>
		protected override void UpdateCommandCapability()
		{
			base.UpdateCommandCapability();
			if (CheckCapabilty(Tatra.Capabilities.CAP_32BIT_EEPROM_WRITE))
			{
				BlockReadWriteVersion = 1;
			}

			// All versions now support this.
			if (!ValidMeasurements.Contains(FirmwareMeasurement.WirelessStatistics))
			{
				ValidMeasurements = ValidMeasurements.Concat(
					new FirmwareMeasurement[] { FirmwareMeasurement.WirelessStatistics }).ToArray();
			}

		}
		#endregion

		#region Private Methods

		/// <summary>
		/// For each file range, the block offset is the range start minus the block base. For
		/// example, start 0x1100 with base 0x1000 gives 0x100, and uint arithmetic wraps if a range
		/// starts below the base. The words are placed into the block and written with
		/// verification. The module then runs, and one status word is read from range 1, so the
		/// file needs at least two ranges.
		/// </summary>
		private uint VerifyEvanston(IFirmwareData fwDef, CFXObjectFile file, uint statusLoc)
		{
			Log.Debug("DownloadVerifyModule - Download the code [" + fwDef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware + "]");

			foreach (ObjectFileRange rangeDef in file.RangeCollection)
			{
				IMemoryBlockData block = fwDef.MemoryBlockCollection.CreateOrFind(rangeDef.MemoryTypeID);

				// Our address offset from the file needs to be memory block offset.
				uint blockoffset = rangeDef.StartAddress - block.MemoryBlockSpecification.BaseInstrumentAddress;

				MemoryRange destRange = new MemoryRange
				{
					MemoryTypeID = rangeDef.Range.MemoryTypeID,
					Length = rangeDef.Range.Length,
					StartAddress = blockoffset
				};

				if (Log.IsInfoEnabled)
				{
					Log.Info("DownloadVerifyModule - Download Address -> " + rangeDef.StartAddress + " Length -> " + rangeDef.LengthInWords);
				}

				for (int i = 0; i < rangeDef.LengthInWords; i++)
				{
					block.Data(blockoffset, rangeDef.Data[i]);
					blockoffset++;
				}
				// Runs after the words are placed in the block, so the write covers the
				// destination range just filled.
				Write(InstrumentHandle, fwDef, destRange, true);
			}
			Log.Info("DownloadVerifyModule - Succeeded.");

			ExecuteSubProgram(file.SubProgramEntryPoint);

			WaitForNotBusy();

			Log.Info("DownloadVerifyModule - Read result");
			//Data copied to ROM by the DLM script now.
			MemoryRange range = new MemoryRange
			{
				StartAddress = file.RangeCollection[1].StartAddress - CFXObjectFile.VERIFY_HEADER_SIZE_IN_BYTES + statusLoc,
				Length = 1,
				MemoryTypeID = MemoryTypeID.RAMData
			};
			// Fills the RAM data block at the status address. The block is then looked up so the
			// word can be taken from it.
			Read(InstrumentHandle, fwDef, range, true);

			IMemoryBlockData ramBlock = fwDef.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);
			if (ramBlock == null)
			{
				throw new MemoryTypeIDInvalidException("VerifyPreEvanston: Can't find verify block: " + range.MemoryTypeID.ToString());
			}

			// Only logs here. The status word has already been read before this call.
			ExitEvanstonVerifyDLM();

			return (uint) ramBlock.Data(range.StartAddress);
		}

		/// <summary>
		/// Patches the command into word commandLoc of range rangeCollIdx before download, so the
		/// module starts with that command. The status address is taken from the same range using
		/// statusLoc.
		/// </summary>
		private UInt32 VerifyPreEvanston(IFirmwareData fwDef,
											CFXObjectFile file,
											uint command,
											int rangeCollIdx,
											uint statusLoc,
											uint commandLoc)
		{
			file.RangeCollection[rangeCollIdx].Data[commandLoc] = command;
			Log.Debug("DownloadVerifyModule - Download the code [" + fwDef.FirmwareSpecification.FirmwareConfigFileEntry.VerifyFirmware + "]");


			for (int rangeIndex = 0; rangeIndex < file.RangeCollection.Count; rangeIndex++)
			{

				ObjectFileRange rangeDef = file.RangeCollection[rangeIndex];
				IMemoryBlockData block = fwDef.MemoryBlockCollection.CreateOrFind(rangeDef.MemoryTypeID);

				// Our address offset from the file needs to be memory block offset.
				uint blockoffset = rangeDef.StartAddress - block.MemoryBlockSpecification.BaseInstrumentAddress;


				MemoryRange destRange = new MemoryRange
				{
					MemoryTypeID = rangeDef.Range.MemoryTypeID,
					Length = rangeDef.Range.Length,
					StartAddress = blockoffset
				};
				if (Log.IsInfoEnabled)
				{
					Log.Info("DownloadVerifyModule - Download Address -> " + rangeDef.StartAddress + " Length -> " + rangeDef.LengthInWords);
				}

				for (int i = 0; i < rangeDef.LengthInWords; i++)
				{
					block.Data(blockoffset, rangeDef.Data[i]);
					blockoffset++;
				}

				Write(InstrumentHandle, fwDef, destRange, true);

			}
			Log.Info("DownloadVerifyModule - Succeeded.");

			ExecuteSubProgram(file.SubProgramEntryPoint);

			WaitForNotBusy();


			//Data copied to ROM by the DLM script now.
			Log.Info("DownloadVerifyModule - Read result");

			MemoryRange range = new MemoryRange
			{
				StartAddress = ((file.RangeCollection[rangeCollIdx].StartAddress) - CFXObjectFile.VERIFY_HEADER_SIZE_IN_BYTES) + statusLoc,
				Length = 1,
				MemoryTypeID = MemoryTypeID.RAMData
			};
			Read(InstrumentHandle, fwDef, range, true);

			IMemoryBlockData ramBlock = fwDef.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);
			if (ramBlock == null)
			{
				throw new MemoryTypeIDInvalidException("VerifyPreEvanston: Can't find verify block: " + range.MemoryTypeID.ToString());
			}
			return (uint) ramBlock.Data(range.StartAddress);
		}

		private void ExitEvanstonVerifyDLM()
		{
			Log.Info("DownloadVerifyModule - Exit DLM");
		}
		#endregion

		#region Public Methods - CommandExecutionDuration

		/// <summary>
		/// The configured reboot wait applies only to RebootInstrument when the setting exists and
		/// parses as an integer, the handle and firmware config are non-null, and FirmwareID is at
		/// least 5. Otherwise the base duration is used. For example, "2500" gives a wait of 2.5
		/// seconds.
		/// </summary>
		public override TimeSpan CommandExecutionDuration(Engineering.FirmwareCommunications.FirmwareCommand command)
		{
			int rebootWaitTimeMs;
			if ((command == FirmwareCommand.RebootInstrument) &&
				 ConfigurationManager.AppSettings.AllKeys.Contains("Tatra2RebootInitialWaitTimeMS") &&
				 Int32.TryParse(ConfigurationManager.AppSettings["Tatra2RebootInitialWaitTimeMS"], NumberStyles.Any, CultureInfo.InvariantCulture, out rebootWaitTimeMs) &&
				 (InstrumentHandle != null) && (InstrumentHandle.FirmwareConfig != null) && (InstrumentHandle.FirmwareConfig.FirmwareID >= 5))
			{   // There is a different firmware version that requires a different wait time for reboot return.
				return new TimeSpan(0, 0, 0, 0, rebootWaitTimeMs);
			}
			return base.CommandExecutionDuration(command);
		}
		#endregion
	}
}
