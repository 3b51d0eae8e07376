using BLEInterfaces;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
	/// <summary>
	///BLEProtocolDriverSSI is a BLE alteration of the IrDA Proto SSIProtocolDriver.
	/// </summary>
	/// <remarks>
	/// <para>BLEProtocolDriverSSI implements the Protocol Layer interface and handles transmission/reception/framing. This
	/// solely handles protocol. Channel is set externally and passed in.</para>
	/// </remarks>

	public class BLEProtocolDriverSSI : IProtocolDriver, IBluetoothGattAccess, ICustomReadRealTimeDataBuffer
	{

		#region Overview
			/// <summary>
			/// Initialize() - Initializes BLE hardware and gets it ready for your request.
			/// </summary>
			/// <remarks>
			/// 		<item>Since BLEInterface has no info about the aidcontitions this method will always return TRUE.</item>
			/// </remarks>
		#endregion
		public bool Initialize()
		{
			return true;
		}

		#region Overview
			/// <summary>
			/// Identify() - Identify a device.
			/// </summary>
			/// <returns></returns>
		#endregion
		public int Identify(ulong programmerChannel)
		{
			return identifyAidStrategy(programmerChannel);
		}

		#region Overview
			/// <summary>
			/// IsModeSupported.
			/// </summary>
			/// <remarks>
			/// The programmer does not support any SSI mode (i.e. 2.2) at this
			/// time. Return false all the time.
			/// </remarks>
		#endregion
		public bool IsModeSupported(SSI_Modes mode)
		{
			return false;
		}

		#region Overview
			/// <summary>
			/// MaximumMessageLength.
			/// </summary>
			/// <remarks>
			///   <para>BLE itself doesn't have a message length.</para>
			///   Return 630 bytes.
			/// </remarks>
		#endregion
		public uint MaximumMessageLength
        {
			get {return DEFAULT_MAX_MSG_LENGTH;}
		}

		#region Overview
			/// <summary>
			/// Read() - Not used by BLE.
			/// </summary>
			/// <remarks>
			/// <para>BLE handles inbound/outbound data through the WriteWithRead class calls instead,
			/// which write and immediately read back from the aid.</para>
			/// </remarks>
			/// <param name="address">Address to write the read request to.</param>
			/// <param name="length">Size of the read request.</param>
			/// <param name="destOffset">Destination offset.</param>
			/// <param name="data">AID reply will be here.</param>
			/// <returns></returns>

		#endregion
		public bool Read(int address, int length, int destOffset, byte[] data)
		{
			throw new NotSupportedException();	//BLE does not use this method.
		}

		#region Overview
			/// <summary>
			/// ReadMore - Should never be called for BLE.
			/// </summary>
		#endregion
		public bool ReadMore(int length, int destOffset, byte[] data)
		{
			throw new NotSupportedException();	//BLE does not use this method.
		}

		#region Overview
			/// <summary>
			/// SendCommand.
			/// </summary>
		#endregion
		public bool SendCommand(int CommandType)
		{
			// The CommandType codes are this driver's own numbering (see the CommandType
			// constants), not the bytes sent on air. The method maps each code to a one-byte
			// opcode and sends it.
			switch (CommandType)
			{
				case CommandTypeWpaStatus:
					SendStatusCommandWithRead();
					return true;
				// Code 2 is accepted and reported as successful without any transmission.
				case 2:
					return true;
				case CommandTypeAbortInitFbc:
				case CommandTypeSineGenStop:
				case CommandTypeToneSeqStop:
					// The expected reply length depends on the command: 2 bytes for the stop and
					// abort commands, and 6 bytes for the firmware revision.
					SendCommandWithRead(CommandType, 2);
					return true;
				case CommandTypeFirmwareRevision:
					SendCommandWithRead(CommandType, 6);
					return true;
				default:
					throw new NotSupportedException();  //BLE does not use this method.
			}
		}

		/// <summary>
		/// SendCommandWithRead - Sends a single byte command and reads back the expected number of bytes.
		/// </summary>
		public byte[] SendCommandWithRead(int CommandType, int expectedBytes)
		{
			byte[] commandPacket = new byte[1];
			switch (CommandType)
			{
				case CommandTypeToneSeqStop:
					commandPacket[0] = this.StopToneSeqCommand;
					break;
				case CommandTypeSineGenStop:
					commandPacket[0] = this.StopSineGenCommand;
					break;
				case CommandTypeFirmwareRevision:
					commandPacket[0] = this.SendFirmwareVersion;
					break;
				case CommandTypeAbortInitFbc:
					commandPacket[0] = this.AbortFBCInitialization;
					break;
				default:
					// Command codes that are not mapped send opcode 0x00.
					commandPacket[0] = 0x00;
					break;
			}

			m_log.Debug("SendCommandWithRead - ENTER...");
			byte[] result = new byte[expectedBytes];
			// The opcode goes out as the header with an empty payload. Because result is
			// non-empty, TransmitBuffer waits for and copies a reply.
			TransmitBuffer(new byte[] { }, commandPacket, result);
			return result;
		}

		#region Overview
			/// <summary>
			/// SendSlaveCommandWithCommandWithResponse - Sends a command with data attached. This command response with data.
			/// </summary>
		#endregion
		public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
		{
			byte[] commandPacket = new byte[] { WriteWithRespCommand };
			m_log.Debug("SendSlaveCommandWithResponse - ENTER...");
			// A zero expectedBytes gives an empty result, and TransmitBuffer then transmits
			// without waiting for a response.
			byte[] result = new byte[expectedBytes];
			TransmitBuffer(slaveCommand, commandPacket, result);
			return result;
		}

		#region Overview
			/// <summary>
			/// Write - Transmits the data to the aid without reading a response.
			/// </summary>
		#endregion
		public bool Write(int address, int length, int sourceOffset, byte[] data)
		{
			var target = this.activeAidConnectionAccessor();

			try
			{
				// The address argument is not used. Only the slice [sourceOffset, sourceOffset +
				// length) is sent, and it is sent without a response.
				target.Transmit(this.hipSsiRspNextCharacteristic,
								this.hipSsiRspLastCharacteristic,
								data.Skip(sourceOffset)
									.Take(length)
									.ToArray());

				((BLEProgrammer)this.programmerHandle).IncrementBytesTransmitted(length);
			}
			catch (Exception ex)
			{
				// Link-level BLE failures become ProtocolException tied to the active channel.
				// Every other failure becomes ProgrammerException. The same mapping is repeated in
				// TransmitBuffer and ExchangeData.
				if (ex is BLEDeviceCommunicationException)
				{
					throw new ProtocolException(this.programmerHandle.ActiveChannel,
												string.Format(CultureInfo.InvariantCulture,
															  "BLEDeviceCommunicationException sending data to {0}.",
															  target.Address),
												ex);
				}
				else
				{
					throw new ProgrammerException(string.Format(CultureInfo.InvariantCulture,
																 "Exception sending data to {0}.",
																 target.Address),
												  ex);
				}
			}
			this.LogDebugArray("BLEProtocolDriverSSI::Write Data Sent -> ", length, data.Skip(sourceOffset).Take(length).ToArray());
			return true;
		}

		#region Overview
			/// <summary>
			/// WriteData - Holder for future writing via BLE.
			/// </summary>
		#endregion
		public bool WriteData(byte[] data)
		{
			throw new NotSupportedException();	//BLE does not use this method.
		}

		#region Overview
			/// <summary>
			/// SetDeviceAddress - Holder for future set of device address.
			/// </summary>
		#endregion
		public void SetDeviceAddress(int address)
		{
		}

		#region Overview
			/// <summary>
			/// SendStatusCommandWithRead.
			/// </summary>
		#endregion
		public byte[] SendStatusCommandWithRead()
		{
			m_log.Debug("SendStatusCommandWithRead - ENTER...");
			byte[] result = new byte[2];
			TransmitBuffer(new byte[] { }, new byte[] { SendStatusCommand }, result);
			return result;
		}

		#region Overview
			/// <summary>
			/// IsWirelessSSIExtSupported.
			/// </summary>
		#endregion
		public bool IsWirelessSSIExtSupported()
		{
			return true;
		}

		#region Overview
			/// <summary>
			/// TransmitBuffer[PRIVATE].
			/// </summary>
		#endregion
		private void TransmitBuffer(byte[] buffer, byte[] header, byte[] result, int resultBufferOffset = 0)
		{
			m_log.Debug("TransmitBuffer - ENTER...");
			var target = this.activeAidConnectionAccessor();

			try
			{
				byte[] response = null;
				m_log.Debug("Attempting to send data...");
				this.LogDebugArray("BLEProtocolDriverSSI::TransmitBuffer header -> ", header.Length, header.ToArray());
				this.LogDebugArray("BLEProtocolDriverSSI::TransmitBuffer buffer -> ", buffer.Length, buffer.ToArray());
				// The frame is the header opcode followed by the payload. For example, opcode 0xC2
				// with payload {0x01, 0x02} gives the frame {0xC2, 0x01, 0x02}.
				var frame = header.Concat(buffer).ToArray();

				// The length of the caller's result buffer decides between a request with a reply
				// and a send with no reply.
				var hasResult = result.Length != 0;
				if (hasResult)
				{
					response = target.Send(this.hipSsiRspNextCharacteristic,
											this.hipSsiRspLastCharacteristic,
											frame);

					// This copies at most the room left after the offset. A longer reply is
					// truncated, and a shorter one leaves the tail of result unchanged. For
					// example, result.Length 10, offset 4 and a 8-byte reply copy 6 bytes.
					Array.Copy(sourceArray: response,
							   sourceIndex: 0,
							   destinationArray: result,
							   length: Math.Min(result.Length - resultBufferOffset, response.Length),
							   destinationIndex: resultBufferOffset);

						((BLEProgrammer)this.programmerHandle).IncrementBytesReceived(response.Length);
				}
				else
				{
					target.Transmit(this.hipSsiRspNextCharacteristic,
									this.hipSsiRspLastCharacteristic,
									frame);
				}

				((BLEProgrammer)this.programmerHandle)
							.IncrementBytesTransmitted(header.Length + buffer.Length);

				this.LogDebugArray("BLEProtocolDriverSSI::TransmitBuffer Data Sent -> ", header.Length + buffer.Length, frame);
				if (hasResult)
				{
					this.LogDebugArray("BLEProtocolDriverSSI::TransmitBuffer Data Received -> ", response.Length, response);
				}
			}
			catch (Exception ex)
			{
				if (ex is BLEDeviceCommunicationException)
				{
					throw new ProtocolException(this.programmerHandle.ActiveChannel,
												string.Format(CultureInfo.InvariantCulture,
															  "BLEDeviceCommunicationException sending data to {0}.",
															  target.Address),
												ex);
				}
				else
				{
					throw new ProgrammerException(string.Format(CultureInfo.InvariantCulture,
																"Exception sending data to {0}.",
																target.Address),
												  ex);
				}
			}
		}

		#region Overview
			/// <summary>
			/// WriteWithRead - Should never be called for BLE.
			/// </summary>
		#endregion
		public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int ReadAddress, int RespLength, int RespDataOffset, byte[] RespData)
		{
			throw new NotSupportedException();	//BLE does not use this method.
		}

		#region Overview
			/// <summary>
			/// ExchangeData.
			/// </summary>
		#endregion
		public byte[] ExchangeData(byte[] dataOut)
		{
			m_log.Debug("ExchangeData - ENTER...");
			byte[] responseBuff = null;
			var target = this.activeAidConnectionAccessor();

			try
			{
				m_log.Debug("Attempting to send data...");
				this.LogDebugArray("BLEProtocolDriverSSI::ExchangeData -> ", dataOut.Length, dataOut);
				// This raw exchange sends dataOut as it is, with no opcode added.
				responseBuff = target.Send(this.hipSsiRspNextCharacteristic,
										   this.hipSsiRspLastCharacteristic,
										   dataOut);

				((BLEProgrammer)this.programmerHandle).IncrementBytesTransmitted(dataOut.Length);
				((BLEProgrammer)this.programmerHandle).IncrementBytesReceived(responseBuff.Length);
			}
			catch (Exception ex)
			{
				if (ex is BLEDeviceCommunicationException )
				{
					throw new ProtocolException(this.programmerHandle.ActiveChannel,
												string.Format(CultureInfo.InvariantCulture,
															  "BLEDeviceCommunicationException sending data to {0}.",
															  target.Address),
												ex);
				}
				else
				{
					throw new ProgrammerException(string.Format(CultureInfo.InvariantCulture,
																"Exception sending data to {0}.",
																target.Address),
												  ex);
				}
			}

			return responseBuff;
		}

		#region Overview
			/// <summary>
			/// WriteWithRead.
			/// </summary>
		#endregion
		public bool WriteWithRead( int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespLength, int RespDataOffset, byte[] RespData)
		{
			m_log.Debug("WriteWithRead - ENTER...");
			var commandPacket = new byte[] { WriteWithRespCommand };
			var buffer = ReqData.Skip(ReqDataOffset)
								.Take(ReqLength)
								.ToArray();

			// The 0xC2 write-with-response opcode needs at least one payload byte. WriteWithStatus
			// has no such check and can send the opcode on its own.
			if (buffer.Length == 0)
			{
				throw new ArgumentException("Expected to write an executable command to the aid but there was no associated payload data.");
			}

			TransmitBuffer(buffer, commandPacket, RespData, RespDataOffset);
			return true;
		}

		#region Overview
			/// <summary>
			/// WriteWithStatus.
			/// </summary>
		#endregion
		public bool WriteWithStatus (int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespDataOffset, byte[] RespData)
		{
			m_log.Debug("WriteWithStatus - ENTER...");
			var commandPacket = new byte[] { WriteWithStatusCommand };
			TransmitBuffer(ReqData.Skip(ReqDataOffset).Take(ReqLength).ToArray(), commandPacket, RespData, RespDataOffset);
			return true;
		}

		#region Overview
			/// <summary>
			/// ReadRealTimeDataBuffer.
			/// </summary>
		#endregion
		public byte[] ReadRealTimeDataBuffer(int bufferSize, bool sendBufferLengthData = false)
		{
			// Buffer sizes from 0 to 128 are accepted. A negative size fails when the array is
			// allocated.
			if (bufferSize > 128)
				throw new ArgumentException("bufferSize of over 128 is unsupported.");

			byte[] bufferLengthData = new byte[] { };

			if (sendBufferLengthData)
			{
				// The length is sent as a 16-bit big-endian value. For example, 100 becomes {0x00,
				// 0x64}, because BitConverter output is little-endian on this platform and is then
				// reversed.
				bufferLengthData = BitConverter.GetBytes(Convert.ToInt16(bufferSize)).AsEnumerable()
								.Reverse()
								.ToArray();
			}

			m_log.Debug("ReadRealTimeDataBuffer - ENTER...");
			byte[] result = new byte[bufferSize];
			TransmitBuffer(bufferLengthData, new byte[] { ReadRTDCommand }, result);
			return result;
		}

		#region Overview
			/// <summary>
			/// Constructor.
			/// </summary>
		#endregion
		internal BLEProtocolDriverSSI(Func<BLEAidConnection> activeAidConnectionAccessor, Func<ulong, int> identifyAidStrategy, BLECharacteristic<byte[]> ssiNext, BLECharacteristic<byte[]> ssiLast, IProgrammer ProgrammerHandle)
		{
			this.identifyAidStrategy = identifyAidStrategy;
			this.activeAidConnectionAccessor = activeAidConnectionAccessor;
			this.hipSsiRspNextCharacteristic = ssiNext;
			this.hipSsiRspLastCharacteristic = ssiLast;
			this.programmerHandle = ProgrammerHandle;
		}

		#region Overview
			/// <summary>
			/// getThreadName - Get the name of the current thread.
			/// </summary>
		#endregion
		private string getThreadName()
		{
			return Thread.CurrentThread.Name;
		}

		#region Overview
			/// <summary>
			/// getPreamble - Create the proper prefix for debug messages.
			/// </summary>
			/// <returns></returns>
		#endregion
		private string getPreamble()
		{
			return m_Timer.ElapsedMilliseconds + " - " + getThreadName() + " - ";
		}

		#region Overview
			/// <summary>
			/// LogDebugArray - Write the contents of an array to the debug log file.
			/// </summary>
			private void LogDebugArray(string sText, int dataLength, byte[] theArray)
		#endregion
		{
			if (m_log.IsDebugEnabled)
			{
				StringBuilder sbArray = new StringBuilder();
				int i;

				// A null array logs the message "array is null". dataLength must not exceed
				// theArray.Length, or the loop throws.
				if (theArray != null)
				{
					for (i = 0; i < dataLength; i++)
					{
						sbArray.Append(theArray[i].ToString("X2", CultureInfo.InvariantCulture));
						if (i != dataLength - 1)
							sbArray.Append(",");
					}

					string sMsg = getPreamble() + sText + " - Length -> " + dataLength.ToString(CultureInfo.InvariantCulture) + " Data -> 0x" + sbArray;
					m_log.Debug(sMsg);
				}
				else
				{
					m_log.Debug(getPreamble() + "array is null");
				}
			}
		}

		#region properties
		private byte StopSineGenCommand
		{
			get
			{
				return 0x10;
			}
		}

		private byte StopToneSeqCommand
		{
			get
			{
				return 0x0D;
			}
		}

		private byte WriteWithRespCommand
		{
			get
			{
				return 0xC2;
			}
		}

		private byte WriteWithStatusCommand
		{
			get
			{
				return 0xC3;
			}
		}

		private byte ReadRTDCommand
		{
			get
			{
				return 0xC4;
			}
		}

		private byte SendStatusCommand
		{
			get
			{
				return 0xC5;
			}
		}

		private byte SendFirmwareVersion
		{
			get
			{
				return 0x0B;
			}
		}

		private byte AbortFBCInitialization
		{
			get
			{
				return 0x0E;
			}
		}
		#endregion

		#region Overview
			/// <summary>
			/// ReadCharacteristic - Reads a characteristic from the active aid.
			/// </summary>
			public T ReadCharacteristic<T>(String uuid)
		#endregion
		{
			var characteristic = new BLECharacteristic<T>(new BLEUUID(uuid));
			try
			{
				var success = this.activeAidConnectionAccessor().ReadCharacteristic(characteristic);
				if (success)
				{
					return characteristic.Data;
				}
				else
				{
					// This exception is caught just below and rewrapped, so callers always receive
					// a ProtocolException.
					throw new ProgrammerCommunicationException();
				}
			}
			catch (Exception ex)
			{
				throw new ProtocolException(programmerHandle.ActiveChannel, ex.Message, ex);
			}
		}

		#region Overview
			/// <summary>
			/// WriteCharacteristic - Writes a characteristic to the active aid.
			/// </summary>
			public void WriteCharacteristic<T>(String uuid, T data)
		#endregion
		{
			var characteristic = new BLECharacteristic<T>(new BLEUUID(uuid));
			characteristic.Data = data;
			try
			{
				if (!this.activeAidConnectionAccessor().WriteCharacteristic<T>(characteristic))
				{
					throw new ProgrammerCommunicationException();
				}
			}
			catch (Exception ex)
			{
				throw new ProtocolException(programmerHandle.ActiveChannel, ex.Message, ex);
			}
		}

		public int TransferLength
		{
			get
			{
				// This is the per-transfer byte count reported to callers. The driver itself does
				// not split frames.
				return 20;
			}
		}

		public int HeaderSize
		{
			get
			{
				return 11;
			}
		}

		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly IBasicLog m_log = BasicLogManager.GetLogger(typeof(BLEProgrammer));
		private BLECharacteristic<byte[]> hipSsiRspNextCharacteristic;
		private BLECharacteristic<byte[]> hipSsiRspLastCharacteristic;
		private Stopwatch m_Timer = Stopwatch.StartNew();
		Func<ulong, int> identifyAidStrategy;
		Func<BLEAidConnection> activeAidConnectionAccessor;
		HiPerfTimer timer = new HiPerfTimer();
		IProgrammer programmerHandle = null;
		public const uint DEFAULT_MAX_MSG_LENGTH = 630;

		/// <summary>
		/// These are caller-facing command codes for SendCommand and SendCommandWithRead, separate
		/// from the opcode bytes defined by the properties above.
		/// </summary>
		private const int CommandTypeWpaStatus = 4;
		private const int CommandTypeAbortInitFbc = 6;
		private const int CommandTypeSineGenStop = 8;
		private const int CommandTypeToneSeqStop = 9;
		private const int CommandTypeFirmwareRevision = 10;

	}	 //public class
}		 //Namespace
