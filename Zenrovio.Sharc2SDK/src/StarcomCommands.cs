/*
 * Each internal class here wraps one or more device commands sent through a USBProgrammer: it
 * packs the caller's values into a byte payload, hands it to
 * StarcomCommandRequestInfo.PerformCommand with a command ID and usually the programmer's login
 * handle, and, for queries, checks and unpacks the returned payload. Multi-byte values are written
 * and read only through HelperMethods, so their byte order is set there, not here. The classes
 * keep no state between calls, except SetLoggingCommand, which fixes its state byte when
 * constructed. Most methods log ENTER and EXIT through Logger.Instance, and response parsers throw
 * InvalidDataException when the payload size does not match the expected layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
	//******************************************************************
	internal class RFProfileExtCommand
	{
		/// <summary>
		/// Name passed to Logger so every log line from this class is tagged with its class.
		/// </summary>
		private const string m_myClassName = "RFProfileExtCommand";
		private static string ClassName { get { return RFProfileExtCommand.m_myClassName; } }

		/// <summary>
		/// Only one command ID is used, for both loading and clearing profiles; the payload
		/// contents tell the two apart.
		/// </summary>
		private enum Constants : int
		{
			LoadRFProfileExt_CommandID = 0x2108
		}

		/// <summary>
		/// In-memory copy of one RF profile, laid out field for field in the order ToByteArray
		/// writes it: a 26-byte fixed header followed by two zero-terminated channel lists of two
		/// bytes per entry.
		/// </summary>
		private struct RFProfileInfo
		{
			/// <summary>
			/// Byte count of the serialized profile excluding these two length bytes themselves;
			/// set last in the constructor from GetSizeOf.
			/// </summary>
			public ushort m_ProfileLength;
			public byte m_ProfileID;
			public byte m_Reserved;
			public byte m_Default_SAW_ID;
			public byte m_SURF_Crystal_ID;
			public byte m_CalTableIndexDefault;
			public byte m_CalTableIndexAlt;
			public byte m_Rx_Tx_FilterDefault;
			public byte m_Rx_Tx_FilterAlt;
			public byte m_SynthSysDivisorDefault;
			public byte m_SynthSysDivisorAlt;
			public byte m_SynthPllDivisorDefault;
			public byte m_SynthPllDivisorAlt;
			public byte m_I2C_SpeedDefault;
			public byte m_I2C_SpeedAlt;
			public byte m_LNA_Trim1Default;
			public byte m_LNA_Trim1Alt;
			public byte m_Antenna_TrimDefault;
			public byte m_Antenna_TrimAlt;
			public byte m_DUM_ValueDefault;
			public byte m_DUM_ValueAlt;
			public byte m_FlagsDefault;
			public byte m_FlagsAlt;
			public ushort m_HW_Major_Rev;
			/// <summary>
			/// Held with an extra ChannelID(0) appended by PadArrayWithZeroEntry, so Length already
			/// counts the terminator.
			/// </summary>
			public ChannelID[] m_DiscChannels;
			public ChannelID[] m_NonDiscChannels;


			/// <summary>
			/// Total serialized bytes: 26 header bytes plus 2 per channel entry, terminators
			/// included. Example: 3 disc channels and 1 non-disc channel pad to 4 and 2 entries,
			/// giving 26 + 8 + 4 = 38.
			/// </summary>
			public int GetSizeOf
			{
				get
				{
					return (26 + (2 * m_DiscChannels.Length) + (2 * m_NonDiscChannels.Length));
				}
			}

			/// <summary>
			/// Copies every field from the caller's RFProfileData, forces the reserved byte to
			/// zero, and pads both channel lists before computing the length, because the length
			/// depends on the padded array sizes.
			/// </summary>
			public RFProfileInfo(RFProfileData data)
			{
				this.m_ProfileID = data.ProfileID;
				this.m_Reserved = 0;
				this.m_Default_SAW_ID = data.Default_SAW_ID; ;
				this.m_SURF_Crystal_ID = data.SURF_Crystal_ID;
				this.m_CalTableIndexDefault = data.CalTableIndexDefault;
				this.m_CalTableIndexAlt = data.CalTableIndexAlt;
				this.m_Rx_Tx_FilterDefault = data.Rx_Tx_FilterDefault;
				this.m_Rx_Tx_FilterAlt = data.Rx_Tx_FilterAlt;
				this.m_SynthSysDivisorDefault = data.SynthSysDivisorDefault;
				this.m_SynthSysDivisorAlt = data.SynthSysDivisorAlt;
				this.m_SynthPllDivisorDefault = data.SynthPllDivisorDefault;
				this.m_SynthPllDivisorAlt = data.SynthPllDivisorAlt;
				this.m_I2C_SpeedDefault = data.I2C_SpeedDefault;
				this.m_I2C_SpeedAlt = data.I2C_SpeedAlt;
				this.m_LNA_Trim1Default = data.LNA_Trim1Default;
				this.m_LNA_Trim1Alt = data.LNA_Trim1Alt;
				this.m_Antenna_TrimDefault = data.Antenna_TrimDefault;
				this.m_Antenna_TrimAlt = data.Antenna_TrimAlt;
				this.m_DUM_ValueDefault = data.DUM_ValueDefault;
				this.m_DUM_ValueAlt = data.DUM_ValueAlt;
				this.m_FlagsDefault = data.FlagsDefault;
				this.m_FlagsAlt = data.FlagsAlt;
				this.m_HW_Major_Rev = data.HW_Major_Rev;
				this.m_DiscChannels = PadArrayWithZeroEntry(data.DiscChannels);
				// The source property is spelled nonDiscChannels on RFProfileData and is used as
				// it stands.
				this.m_NonDiscChannels = PadArrayWithZeroEntry(data.nonDiscChannels);
				// A struct constructor must assign every field before it may call a member such as
				// GetSizeOf, so the length is zeroed first and then overwritten on the next line.
				this.m_ProfileLength = 0;
				// Continuing the example of 38 total bytes, the stored length is 36.
				this.m_ProfileLength = (ushort)(GetSizeOf - 2);
			}

			/// <summary>
			/// Writes the header at fixed offsets 0 to 25, then the disc list starting at 26 and
			/// the non-disc list directly after it, so the output length always equals GetSizeOf.
			/// </summary>
			public byte[] ToByteArray()
			{
				byte[] returnData = new byte[GetSizeOf];

				// copy over the RF Profile startup data
				HelperMethods.CopyUInt16ToByteBuffer(returnData, 0, m_ProfileLength);
				returnData[2] = this.m_ProfileID;
				returnData[3] = this.m_Reserved;
				returnData[4] = this.m_Default_SAW_ID;
				returnData[5] = this.m_SURF_Crystal_ID;
				returnData[6] = this.m_CalTableIndexDefault;
				returnData[7] = this.m_CalTableIndexAlt;
				returnData[8] = this.m_Rx_Tx_FilterDefault;
				returnData[9] = this.m_Rx_Tx_FilterAlt;
				returnData[10] = this.m_SynthSysDivisorDefault;
				returnData[11] = this.m_SynthSysDivisorAlt;
				returnData[12] = this.m_SynthPllDivisorDefault;
				returnData[13] = this.m_SynthPllDivisorAlt;
				returnData[14] = this.m_I2C_SpeedDefault;
				returnData[15] = this.m_I2C_SpeedAlt;
				returnData[16] = this.m_LNA_Trim1Default;
				returnData[17] = this.m_LNA_Trim1Alt;
				returnData[18] = this.m_Antenna_TrimDefault;
				returnData[19] = this.m_Antenna_TrimAlt;
				returnData[20] = this.m_DUM_ValueDefault;
				returnData[21] = this.m_DUM_ValueAlt;
				returnData[22] = this.m_FlagsDefault;
				returnData[23] = this.m_FlagsAlt;
				HelperMethods.CopyUInt16ToByteBuffer(returnData, 24, m_HW_Major_Rev);

				// copy over the channel info
				byte[] discBytes = this.ToByteArray(m_DiscChannels);
				// With 4 padded disc entries these bytes fill offsets 26 to 33.
				Array.Copy(discBytes, 0, returnData, 26, discBytes.Length);
				byte[] nonDiscChannelBytes = this.ToByteArray(m_NonDiscChannels);
				// The non-disc list starts right after the disc bytes, so in the example it fills
				// offsets 34 to 37.
				Array.Copy(nonDiscChannelBytes, 0, returnData, 26 + discBytes.Length, nonDiscChannelBytes.Length);

				return returnData;
			}

			/// <summary>
			/// Returns a new array one longer than the input with ChannelID(0) as its last entry;
			/// an empty input yields a single zero entry, so each list always ends in a zero
			/// terminator.
			/// </summary>
			private static ChannelID[] PadArrayWithZeroEntry(ChannelID[] inputArray)
			{
				ChannelID[] returnValue = new ChannelID[inputArray.Length + 1];
				Array.Copy(inputArray, returnValue, inputArray.Length);
				returnValue[returnValue.Length - 1] = new ChannelID(0);
				return returnValue;
			}

			/// <summary>
			/// Serializes each channel as its two-byte ChannelIDValue, entry i going to offsets 2i
			/// and 2i+1.
			/// </summary>
			private byte[] ToByteArray(ChannelID[] inputData)
			{
				byte[] returnData = new byte[inputData.Length * 2];
				for (int index = 0; index < inputData.Length; index++)
				{
					HelperMethods.CopyUInt16ToByteBuffer(returnData, index * 2, inputData[index].ChannelIDValue);
				}
				return returnData;
			}

		}


		//******************************************************************
		public RFProfileExtCommand()
		{
		}

		//******************************************************************
		public void LoadRFProfiles(USBProgrammer Programmer, List<RFProfileData> RFProfiles)
		{

			Logger.Instance.Log(ClassName, "LoadRFProfiles", "ENTER");
			byte[] payloadData = BuildCommandPayload(RFProfiles);
			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.LoadRFProfileExt_CommandID,
													 (ushort)Programmer.GetLoginHandle(), (ushort)(payloadData.Length), payloadData);
			Logger.Instance.Log(ClassName, "LoadRFProfiles", "Performed a load RF profile extension command");
			Logger.Instance.Log(ClassName, "LoadRFProfiles", "EXIT");
		}

		//******************************************************************
		public void ClearRFProfiles(USBProgrammer Programmer)
		{
			Logger.Instance.Log(ClassName, "ClearRFProfiles", "ENTER");
			byte[] payloadData = new byte[1];
			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.LoadRFProfileExt_CommandID,
													 (ushort)Programmer.GetLoginHandle(), (ushort)(payloadData.Length), payloadData);
			Logger.Instance.Log(ClassName, "ClearRFProfiles", "Performed a clear RF profile extensions command");
			Logger.Instance.Log(ClassName, "ClearRFProfiles", "EXIT");
		}


		/// <summary>
		/// Payload is one count byte followed by each profile's serialized block in list order.
		/// Example: two profiles of 38 and 30 bytes give 1 + 38 + 30 = 69 bytes.
		/// </summary>
		private byte[] BuildCommandPayload(List<RFProfileData> RFProfiles)
		{
			List<byte> profilesData = new List<byte>();
			// The count goes out as a single byte ahead of the profile blocks.
			profilesData.Add((byte)RFProfiles.Count);
			for (int index = 0; index < RFProfiles.Count; index++)
			{
				RFProfileInfo profileInfo = new RFProfileInfo(RFProfiles[index]);
				byte[] profileData = profileInfo.ToByteArray();
				profilesData.AddRange(profileData);
			}
			return profilesData.ToArray();
		}


	} // end class


	//******************************************************************
	internal class RSSIThresholdCommand
	{
		private const string m_myClassName = "RSSIThresholdCommand";
		private static string ClassName { get { return RSSIThresholdCommand.m_myClassName; } }

		/// <summary>
		/// Only the command ID is used in this file; the get request carries no payload.
		/// </summary>
		private enum Constants : int
		{
			//RSSI Commands
			GetRSSIThreshold_CommandID = 0x1006,
			RSSIThreshold_StartIndex_OutputRequest = 0,

			//Response PayloadS
			OutputResponse_PayloadSize = 1

		}

		//******************************************************************
		public RSSIThresholdCommand()
		{
		}

		//******************************************************************
		public byte GetRSSIThreshold(USBProgrammer Programmer)
		{
			Logger.Instance.Log(ClassName, "GetRSSIThreshold", "ENTER");
			StarcomCommandResponseInfo responseInfo = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetRSSIThreshold_CommandID, (ushort)Programmer.GetLoginHandle());
			Logger.Instance.Log(ClassName, "GetRSSIThreshold", "Performed a get RSSI threshold command");
			byte RSSIThresholdValue = ProcessGetResponse(responseInfo);
			Logger.Instance.Log(ClassName, "GetRSSIThreshold", "EXIT");
			return RSSIThresholdValue;
		}

		//******************************************************************
		private byte ProcessGetResponse(StarcomCommandResponseInfo response)
		{
			byte rssiThresholdValue = 0;

			if (response.PayloadSize == 1)
			{
				rssiThresholdValue = response.Payload[0];
				Logger.Instance.Log(ClassName, "ProcessGetResponse", "RSSI threshold is -> " + rssiThresholdValue.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
				throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
			}

			return rssiThresholdValue;
		}

	}  // end class

	//******************************************************************
	internal class RunSelfTestCommand
	{
		private const string m_myClassName = "RunSelfTestCommand";
		private static string ClassName { get { return RunSelfTestCommand.m_myClassName; } }
		/// <summary>
		/// Command ID for the self-test request, sent with the login handle and no payload.
		/// </summary>
		private enum Constants : int
		{
			// RunSelfTest Command
			CommandID = 0x09
		}

		//******************************************************************
		public RunSelfTestCommand()
		{
		}

		//******************************************************************
		public SelfTest RunSelfTest(USBProgrammer Programmer)
		{
			Logger.Instance.Log(ClassName, "RunSelfTest", "ENTER");
			StarcomCommandResponseInfo responseInfo = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.CommandID, (ushort)Programmer.GetLoginHandle());
			Logger.Instance.Log(ClassName, "RunSelfTest", "Performed a self test command");
			SelfTest selfTest = ProcessResponse(responseInfo);
			Logger.Instance.Log(ClassName, "RunSelfTest", "EXIT");
			return selfTest;
		}

		//******************************************************************
		private SelfTest ProcessResponse(StarcomCommandResponseInfo response)
		{
			SelfTest selfTestResults = new SelfTest(0, 0, 0);
			return selfTestResults;
		}

	}  // end class

	//******************************************************************
	internal class SelectStarcomAlgorithmCommand
	{
		private const string m_myClassName = "SelectStarcomAlgorithmCommand";
		private static string ClassName { get { return SelectStarcomAlgorithmCommand.m_myClassName; } }

		/// <summary>
		/// Command ID for selecting an algorithm, sent with a fixed six-byte payload.
		/// </summary>
		private const ushort SelectStarcomAlgorithmCommand_ID = 0x1002;

		//******************************************************************
		public SelectStarcomAlgorithmCommand()
		{
		}

		//******************************************************************
		public void SelectStarcomAlgorithm(USBProgrammer Programmer, byte algorithmType, byte algorithmSelect, uint nodeAddress)
		{
			Logger.Instance.Log(ClassName, "SelectStarcomAlgorithm", "ENTER");
			byte[] payloadData = new byte[6];
			payloadData[0] = algorithmType;
			payloadData[1] = algorithmSelect;
			HelperMethods.CopyUInt32ToByteBuffer(payloadData, 2, nodeAddress);
			StarcomCommandRequestInfo.PerformCommand(Programmer, SelectStarcomAlgorithmCommand_ID, Programmer.GetLoginHandle(), (ushort)payloadData.Length, payloadData);
			Logger.Instance.Log(ClassName, "SelectStarcomAlgorithm", "EXIT");
		}
	} // end class


	//******************************************************************
	internal class SerialNumberCommand
	{
		private const string m_myClassName = "SerialNumberCommand";
		private static string ClassName { get { return SerialNumberCommand.m_myClassName; } }

		/// <summary>
		/// Set and get both use a 50-byte serial field, which holds up to 49 text bytes plus at
		/// least one zero byte after them.
		/// </summary>
		private enum Constants : int
		{
			// SerialNumber Commands
			SetSerialNumber_CommandID = 0x2101,
			GetSerialNumber_CommandID = 0x2102,
			Set_InputRequest_PayloadSize = 50,
			Get_OutputRequest_PayloadSize = 50,
			SerialNumberMaxLength = 49
		}

		//******************************************************************
		public SerialNumberCommand()
		{
		}

		//******************************************************************
		public string GetSerialNumber(USBProgrammer Programmer)
		{
			string serialNumber = string.Empty;
			Logger.Instance.Log(ClassName, "GetSerialNumber", "ENTER");
			StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetSerialNumber_CommandID, (ushort)Programmer.GetLoginHandle());
			Logger.Instance.Log(ClassName, "GetSerialNumber", "Performed a get serial number command");
			serialNumber = ProcessGetResponse(response);
			Logger.Instance.Log(ClassName, "GetSerialNumber", "EXIT");
			return serialNumber;
		}

		//******************************************************************
		public void SetSerialNumber(USBProgrammer Programmer, string SerialNumber)
		{
			Logger.Instance.Log(ClassName, "SetSerialNumber", "ENTER");

			// A string of 49 characters or fewer fits, leaving at least the last byte of the
			// 50-byte buffer as zero; longer strings throw before anything is sent.
			if (SerialNumber.Length > (int)Constants.SerialNumberMaxLength)
			{
				throw new ParameterOutOfRangeException(string.Format(CultureInfo.InvariantCulture, "Serial number is longer than {0} excluding trailing null.", (int)Constants.SerialNumberMaxLength));
			}

			byte[] payloadData = new byte[50];
			// ASCII encoding yields one byte per character, so the byte count matches the length
			// checked above; non-ASCII characters are replaced with question marks by
			// Encoding.ASCII.
			byte[] ascii = System.Text.Encoding.ASCII.GetBytes(SerialNumber);

			// Copies the ASCII bytes to the start of the buffer; the unused tail keeps its zero
			// bytes from allocation.
			HelperMethods.MyArrayCopy(ref payloadData, 0, ascii);

			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetSerialNumber_CommandID, Programmer.GetLoginHandle(), (ushort)payloadData.Length, payloadData);
			Logger.Instance.Log(ClassName, "SetSerialNumber", "Performed a set serial number command");
			Logger.Instance.Log(ClassName, "SetSerialNumber", "EXIT");
		}

		//******************************************************************
		private string ProcessGetResponse(StarcomCommandResponseInfo response)
		{
			string serialNumber = string.Empty;

			if (response.PayloadSize == (int)Constants.SerialNumberMaxLength + 1)
			{
				int serialNumberLength = response.PayloadSize - 1;
				// FindIndex gives the position of the first zero byte, which is also the number of
				// text bytes before it. Example: payload "AB12" followed by zeros gives 4, so the
				// result is "AB12".
				serialNumberLength = Array.FindIndex(response.Payload, ZeroValue);
				serialNumber = System.Text.Encoding.ASCII.GetString(response.Payload, 0, serialNumberLength);
			}
			else
			{
				Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
				throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
			}

			return serialNumber;
		}

		//******************************************************************
		private static bool ZeroValue(byte value)
		{
			bool foundZero = false;

			if (value == 0)
			{
				foundZero = true;
			}
			return foundZero;
		}

	}  // end class

	//******************************************************************
	internal class SetLoggingCommand
	{
		private const string m_myClassName = "SetLoggingCommand";
		private static string ClassName { get { return SetLoggingCommand.m_myClassName; } }

		/// <summary>
		/// The payload size and index entries document a three-byte layout: state in byte 0, then a
		/// two-byte level.
		/// </summary>
		private enum Constants : int
		{
			// SetLogging Command
			CommandID = 0x0103,
			FirmwareLoggingState_StartIndex = 0,
			FirmwareLoggingState_Size = 1,
			FirmwareLoggingLevel_StartIndex = 1,
			FirmwareLoggingLevel_Size = 2,
			InputRequest_PayloadSize = 3,               // FirmwareLoggingState + FirmwareLoggingLevel

			//SHARC FirmwareLoggingState Values:
			SharcInternalEnableState = 0x01,        // Enables logging scripts
			SharcInternalDisableState = 0x02,       // Disables all logging
			SharcInternalCustomState = 0x03,        // Allows user to change logging levels

		}

		private byte m_FirmwareLoggingState;
		/// <summary>
		/// 0xFFFF stands for "no custom level"; the state-only constructor relies on this
		/// initializer, so with it an enabled state maps to the plain enable code.
		/// </summary>
		private ushort m_FirmwareLoggingLevel = 0xFFFF;

		//******************************************************************
		public SetLoggingCommand(LOGGING_STATE FirmwareLoggingState, ushort FirmwareLoggingLevel)
		{
			m_FirmwareLoggingLevel = FirmwareLoggingLevel;
			m_FirmwareLoggingState = ConvertLoggingState(FirmwareLoggingState);
		}
		//******************************************************************
		public SetLoggingCommand(LOGGING_STATE FirmwareLoggingState)
		{
			m_FirmwareLoggingState = ConvertLoggingState(FirmwareLoggingState);
		}
		//******************************************************************
		public void Logging(USBProgrammer Programmer)
		{
			return;
		}

		//******************************************************************
		private byte ConvertLoggingState(LOGGING_STATE state)
		{
			byte sharcState = (byte)Constants.SharcInternalDisableState;

			if (state == LOGGING_STATE.DISABLE)
			{
				sharcState = (byte)Constants.SharcInternalDisableState;
			}
			else if (m_FirmwareLoggingLevel != 0xffff)
			{
				sharcState = (byte)Constants.SharcInternalCustomState;
			}
			else
			{
				sharcState = (byte)Constants.SharcInternalEnableState;
			}
			return sharcState;
		}

	} // end class

	//******************************************************************
	internal class DateAndTimeCommand
	{
		private const string m_myClassName = "DateAndTimeCommand";
		private static string ClassName { get { return DateAndTimeCommand.m_myClassName; } }

		/// <summary>
		/// Set and get both carry the date and time as a single four-byte value at offset 0.
		/// </summary>
		private enum Constants : int
		{
			// Set Date and Time Command
			Set_CommandID = 0x02,
			DateAndTime_StartIndex = 0,
			DateAndTime_Size = 4,
			InputRequest_PayloadSize = 4,        // DateAndTime

			// Get Date and Time Command
			Get_CommandID = 0x03,
			OutputResponse_PayloadSize = 4       // DateAndTime
		}

		//******************************************************************
		public DateAndTimeCommand()
		{
		}

		//******************************************************************
		public void SetDateAndTime(USBProgrammer Programmer, UInt32 DateAndTime)
		{
			byte[] payloadData = new byte[4];

			Logger.Instance.Log(ClassName, "SetDateAndTime", "ENTER");

			HelperMethods.CopyUInt32ToByteBuffer(payloadData, (int)Constants.DateAndTime_StartIndex, DateAndTime);

			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Set_CommandID,
													 (ushort)Programmer.GetLoginHandle(), (ushort)(payloadData.Length), payloadData);
			Logger.Instance.Log(ClassName, "SetDateAndTime", "Performed a set date and time command");
			Logger.Instance.Log(ClassName, "SetDateAndTime", "EXIT");
		}

		//******************************************************************
		public UInt32 GetDateAndTime(USBProgrammer Programmer)
		{
			Logger.Instance.Log(ClassName, "GetDateAndTime", "ENTER");
			StarcomCommandResponseInfo responseInfo =
				StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Get_CommandID);
			Logger.Instance.Log(ClassName, "GetDateAndTime", "Performed a get date and time command");
			UInt32 dateAndTime = ProcessResponse(responseInfo);
			Logger.Instance.Log(ClassName, "GetDateAndTime", "EXIT");
			return dateAndTime;
		}

		//******************************************************************
		private UInt32 ProcessResponse(StarcomCommandResponseInfo response)
		{
			UInt32 dateAndTime = 0;

			if (response.PayloadSize >= 4)
			{
				dateAndTime = HelperMethods.GetUInt32FromByteBuffer(response.Payload, 0);
				Logger.Instance.Log(ClassName, "ProcessResponse", "Date and Time -> " + dateAndTime.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
				throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
			}
			return dateAndTime;
		}

	}  // end class

	//******************************************************************
	internal class SharcCrashCommand
	{
		private const string m_myClassName = "SharcCrashCommand";
		private static string ClassName { get { return SharcCrashCommand.m_myClassName; } }

		/// <summary>
		/// Backed by uint because the cookie value is above int.MaxValue and would not fit an
		/// int-based enum.
		/// </summary>
		private enum Constants : uint
		{
			SharcCrash_CommandID = 0xFF02,
			MagicCookie = 0x9342A804
		}

		//******************************************************************
		private struct CrashInfo
		{
			private UInt32 m_MagicCookie;
			public byte m_CrashType;
			public byte m_BlinkCode;

			public int GetSizeOf
			{
				get
				{
					return 6;
				}
			}

			/// <summary>
			/// The cookie is always the constant; only the crash type and blink code come from the
			/// caller.
			/// </summary>
			public CrashInfo(SHARC_CRASH_TYPE crashType, byte blinkCode)
			{
				this.m_MagicCookie = (uint)Constants.MagicCookie;
				this.m_CrashType = (byte)crashType;
				this.m_BlinkCode = blinkCode;
			}

			public byte[] ToByteArray()
			{
				byte[] requestData = new byte[GetSizeOf];

				HelperMethods.CopyUInt32ToByteBuffer(requestData, 0, this.m_MagicCookie);
				requestData[4] = this.m_CrashType;
				requestData[5] = this.m_BlinkCode;

				return requestData;
			}
		}

		//******************************************************************
		public SharcCrashCommand()
		{
		}

		//******************************************************************
		public void GenerateCrash(USBProgrammer Programmer, SHARC_CRASH_TYPE crashType, byte blinkCode)
		{
			Logger.Instance.Log(ClassName, "GenerateCrash", "ENTER");
			CrashInfo crashInfo = new CrashInfo(crashType, blinkCode);
			byte[] payloadData = crashInfo.ToByteArray();
			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SharcCrash_CommandID,
				Programmer.GetLoginHandle(), (ushort)payloadData.Length, payloadData);
			Logger.Instance.Log(ClassName, "GenerateCrash", "Performed a generate Sharc crash command");
			Logger.Instance.Log(ClassName, "GenerateCrash", "EXIT");
		}

	} // end class

	//******************************************************************
	internal class SideCommand
	{
		private const string m_myClassName = "SideCommand";
		private static string ClassName { get { return SideCommand.m_myClassName; } }

		private enum Constants : int
		{
			MapSide_CommandID = 0x1108,
			GetSideMappings_CommandID = 0x1109,
		}

		//******************************************************************
		private struct MapNodeToASideRequestInfo
		{
			public uint m_Address;
			public byte m_Side;
			private int GetSizeOf
			{
				get
				{
					return 5;
				}
			}

			public MapNodeToASideRequestInfo(uint Address, SIDE Side)
			{
				this.m_Address = Address;
				// The SIDE value is narrowed to one byte for the wire format.
				this.m_Side = (byte)Side;
			}

			public byte[] ToByteArray()
			{
				byte[] requestData = new byte[GetSizeOf];

				HelperMethods.CopyUInt32ToByteBuffer(requestData, 0, this.m_Address);
				requestData[4] = this.m_Side;

				return requestData;
			}
		}

		//******************************************************************
		private struct NodeMappingsResponseInfo
		{
			public static int GetSizeOf { get { return 6; } }
			public uint m_Address;
			public byte m_Side;
			private byte m_Reserved;


			public NodeMappingsResponseInfo(byte[] data, int dataIndex)
			{
				this.m_Address = HelperMethods.GetUInt32FromByteBuffer(data, dataIndex);
				this.m_Side = data[dataIndex + 4];
				// The reserved byte is read to keep the record layout but is never exposed.
				this.m_Reserved = data[dataIndex + 5];
			}
		}

		//******************************************************************
		public SideCommand()
		{
		}

		//******************************************************************
		public void MapNodeToASide(USBProgrammer Programmer, uint Address, SIDE Side)
		{
			Logger.Instance.Log(ClassName, "MapNodeToASide", "ENTER");
			MapNodeToASideRequestInfo requestInfo = new MapNodeToASideRequestInfo(Address, Side);
			byte[] payloadData = requestInfo.ToByteArray();
			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.MapSide_CommandID,
				Programmer.GetLoginHandle(), (ushort)payloadData.Length, payloadData);
			Logger.Instance.Log(ClassName, "MapNodeToASide", "Performed a map node to a side command");
			Logger.Instance.Log(ClassName, "MapNodeToASide", "EXIT");
		}

		//******************************************************************
		public Dictionary<UInt32, byte> GetSideMappings(USBProgrammer Programmer)
		{
			Logger.Instance.Log(ClassName, "GetSideMappings", "ENTER");
			StarcomCommandResponseInfo responseInfo =
				StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetSideMappings_CommandID,
														 Programmer.GetLoginHandle());
			Logger.Instance.Log(ClassName, "GetSideMappings", "Performed a get side mappings command");
			Dictionary<UInt32, byte> sideMappingsInfo = ParseSideMappingResponse(responseInfo);
			Logger.Instance.Log(ClassName, "GetSideMappings", "EXIT");
			return sideMappingsInfo;
		}

		//******************************************************************
		private Dictionary<UInt32, byte> ParseSideMappingResponse(StarcomCommandResponseInfo response)
		{
			Dictionary<UInt32, byte> sideMappingsInfo = new Dictionary<UInt32, byte>();

			if (response.PayloadSize >= NodeMappingsResponseInfo.GetSizeOf)
			{
				for (int index = 0; index < response.PayloadSize; index += NodeMappingsResponseInfo.GetSizeOf)
				{
					NodeMappingsResponseInfo responseInfo = new NodeMappingsResponseInfo(response.Payload, index);
					// Dictionary.Add throws ArgumentException if the same address appears in two
					// records.
					sideMappingsInfo.Add(responseInfo.m_Address, responseInfo.m_Side);
				}
			}

			return sideMappingsInfo;
		}
	} // end class

	//******************************************************************
	internal class StarcomAddressCommand
	{
		private const string m_myClassName = "StarcomAddressCommand";
		private static string ClassName { get { return StarcomAddressCommand.m_myClassName; } }

		/// <summary>
		/// The permanent and temporary set commands differ only in command ID; both send the
		/// address as a four-byte payload at offset 0.
		/// </summary>
		private enum Constants : int
		{
			// Set Address Command
			SetStarcomAddress_CommandID = 0x2107,
			SetStarcomTempAddress_CommandID = 0xFF03,
			StarcomAddress_StartIndex = 0,
			StarcomAddress_Size = 4,
			InputRequest_PayloadSize = 4        // StarcomAddress
		}

		//******************************************************************
		public StarcomAddressCommand()
		{
		}

		//******************************************************************
		public void SetAddress(USBProgrammer Programmer, uint Address)
		{
			byte[] payloadData = new byte[4];

			Logger.Instance.Log(ClassName, "SetAddress", "ENTER");

			HelperMethods.CopyUInt32ToByteBuffer(payloadData, (int)Constants.StarcomAddress_StartIndex, Address);

			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetStarcomAddress_CommandID,
													 (ushort)Programmer.GetLoginHandle(), (ushort)(payloadData.Length), payloadData);
			Logger.Instance.Log(ClassName, "SetAddress", "Performed a set Starcom address command");
			Logger.Instance.Log(ClassName, "SetAddress", "EXIT");
		}

		//******************************************************************
		public void SetTempAddress(USBProgrammer Programmer, uint Address)
		{
			byte[] payloadData = new byte[4];

			Logger.Instance.Log(ClassName, "SetTempAddress", "ENTER");

			HelperMethods.CopyUInt32ToByteBuffer(payloadData, (int)Constants.StarcomAddress_StartIndex, Address);

			StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetStarcomTempAddress_CommandID,
													 (ushort)Programmer.GetLoginHandle(), (ushort)(payloadData.Length), payloadData);
			Logger.Instance.Log(ClassName, "SetTempAddress", "Performed a set Starcom temp address command");
			Logger.Instance.Log(ClassName, "SetTempAddress", "EXIT");
		}

	}  // end class


}
