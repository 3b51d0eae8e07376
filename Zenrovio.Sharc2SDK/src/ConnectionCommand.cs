using System;
using System.IO;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for Connection command
	/// </summary>
	internal class ConnectionCommand
	{
		/// <summary>
		/// Structure to hold the Connection response data information
		/// </summary>
		private struct ConnectionStatusResponseInfo
		{
			/// <summary>
			/// Get size of the message structure
			/// </summary>
			public static int GetSizeOf    
			{
				// Four single status bytes, three two-byte channel IDs, a two-byte time and one
				// antenna byte give 4 + 2 + 2 + 2 + 2 + 1 = 13 bytes when ChannelID.GetSizeOf is
				// 2, matching the last index read, data[12].
				get { return (sizeof(System.Byte) * 4) + ChannelID.GetSizeOf + ChannelID.GetSizeOf + ChannelID.GetSizeOf + sizeof(System.UInt16) + sizeof(System.Byte);}
			}

			/// <summary>
			/// Field order follows the wire layout read by the constructor, so reordering fields
			/// here does not change parsing but the constructor offsets must stay in step.
			/// </summary>
			public byte m_ConnectionStatus;
			public byte m_SignalLevel;
			public byte m_NoiseLevel;
			public byte m_BatteryLevel;
			public ChannelID m_CurrentChannelID;
			public ChannelID m_AlternateChannelID;
			public ChannelID m_BestDiscoveryChannelID;
			public UInt16 m_LastTimeHeardFrom;
			public byte m_Antenna;

			/// <summary>
			/// Constructor to build response object
			/// </summary>
			/// <param name="data"></param>
			public ConnectionStatusResponseInfo(byte[]	data)
			{
				// Offsets are fixed: bytes 0 to 3 are single values, 4, 6 and 8 start the channel
				// IDs, 10 the last-heard time and 12 the antenna; the caller must check the
				// payload is at least GetSizeOf bytes first.
				m_ConnectionStatus		= data[0];
				m_SignalLevel			= data[1];
				m_NoiseLevel			= data[2];
				m_BatteryLevel			= data[3];
				m_CurrentChannelID		= new ChannelID(HelperMethods.GetUInt16FromByteBuffer(data, 4));
				m_AlternateChannelID	= new ChannelID(HelperMethods.GetUInt16FromByteBuffer(data, 6));
				m_BestDiscoveryChannelID= new ChannelID(HelperMethods.GetUInt16FromByteBuffer(data, 8));
				m_LastTimeHeardFrom		= HelperMethods.GetUInt16FromByteBuffer(data, 10);
				m_Antenna				= data[12];
			}
		}

		/// <summary>
		/// Member constants
		/// </summary>
		private enum Constants 
		{
			/// <summary>
			/// Connection command IDs sit in one block; the numeric values are what the programmer
			/// expects on the wire.
			/// </summary>
			StartConnection_CommandID = 0x1300,

			StopAConnection_CommandID = 0x1301,

			StopAllConnections_CommandID = 0x1302,

			ConnectionStatus_CommandID = 0x1303
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "ConnectionCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		private static string ClassName { get { return m_myClassName; }}

		/// <summary>
		/// Constructor for the Connection Command
		/// </summary>
		public ConnectionCommand()
		{
		}

		/// <summary>
		/// Method to send a command to start a connection
		/// </summary>
		/// <param name="Programmer">USB Programmer communication object</param>
		/// <param name="Address">Address to connect to</param>
		public void StartConnection(USBProgrammer Programmer, UInt32 Address)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "StartConnection", "ENTER");

			// Holding variables
			byte[]						requestBuffer	= new byte[ sizeof(UInt32) ];
			// The response is kept only for symmetry; a start connection returns nothing to parse,
			// so failures must surface from PerformCommand itself.
			StarcomCommandResponseInfo	response		= null;

			// Populate buffer with contents
			HelperMethods.CopyUInt32ToByteBuffer(requestBuffer, 0, Address);

			// Perform command
			response = StarcomCommandRequestInfo.PerformCommand(Programmer, 
				(UInt16)ConnectionCommand.Constants.StartConnection_CommandID, Programmer.GetLoginHandle(),
				(UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "StartConnection", "Performed a start connection command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "StartConnection", "EXIT");
		}

		/// <summary>
		/// Method to send a command to stop all connection
		/// </summary>
		/// <param name="Programmer">USB Programmer communication object</param>
		public void StopAllConnections(USBProgrammer Programmer)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "StopConnections", "ENTER");

			// Holding variables
			StarcomCommandResponseInfo	response		= null;

			// Perform command
			response = StarcomCommandRequestInfo.PerformCommand(Programmer, 
				(UInt16)ConnectionCommand.Constants.StopAllConnections_CommandID, Programmer.GetLoginHandle());

			// Write out to the log
			Logger.Instance.Log(ClassName, "StopConnections", "Performed a stop connections command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "StopConnections", "EXIT");
		}

		/// <summary>
		/// Method to send a command to stop a connection
		/// </summary>
		/// <param name="Programmer">USB Programmer communication object</param>
		/// <param name="Address">Address to stop connection to</param>
		public void StopAConnection(USBProgrammer Programmer, UInt32 Address)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "StopAConnection", "ENTER");

			// Holding variables
			byte[]						requestBuffer	= new byte[ sizeof(UInt32) ];
			// The request carries only the four-byte address, the same layout as the start
			// command.
			StarcomCommandResponseInfo	response		= null;

			// Populate buffer with contents
			HelperMethods.CopyUInt32ToByteBuffer(requestBuffer, 0, Address);

			// Perform command
			response = StarcomCommandRequestInfo.PerformCommand(Programmer, 
				(UInt16)ConnectionCommand.Constants.StopAConnection_CommandID, Programmer.GetLoginHandle(),
				(UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "StopAConnection", "Performed a start connection command");

			// Exiting the method
			Logger.Instance.Log(ClassName, "StopAConnection", "EXIT");
		}

		/// <summary>
		/// Method to send a command to get the connection status
		/// </summary>
		/// <param name="Programmer">USB Programmer communication object</param>
		/// <param name="Address">Address of the connection to get status for</param>
		/// <returns>Connection Data object containing all needed the hearing device information</returns>
		public ConnectionData ConnectionStatus(USBProgrammer Programmer, UInt32 Address)
		{
			// Entering the method
			Logger.Instance.Log(ClassName, "ConnectionStatus", "ENTER");

			// Holding variables
			byte[]						requestBuffer   = new byte[sizeof(UInt32)];
			StarcomCommandResponseInfo	response		= null;
			// Stays null until parsing succeeds; parsing throws rather than returning null on a
			// short payload.
			ConnectionData				connData		= null;

			// Populate buffer with contents
			HelperMethods.CopyUInt32ToByteBuffer(requestBuffer, 0, Address);

			// Perform command
			response = StarcomCommandRequestInfo.PerformCommand(Programmer,
				(UInt16)ConnectionCommand.Constants.ConnectionStatus_CommandID, Programmer.GetLoginHandle(),
				(UInt16)requestBuffer.Length, requestBuffer);

			// Write out to the log
			Logger.Instance.Log(ClassName, "ConnectionStatus", "Performed a connection status command");

			// Process command response
			connData = ParseConnectionStatusResponse(response);

			// Exiting the method
			Logger.Instance.Log(ClassName, "ConnectionStatus", "EXIT");

			return connData;
		}

		/// <summary>
		/// Method to parse the response
		/// </summary>
		/// <param name="response">Response object</param>
		private ConnectionData ParseConnectionStatusResponse(StarcomCommandResponseInfo	response)
		{
			// A payload longer than the struct size is accepted and the extra bytes are ignored;
			// only a shorter one is rejected.
			ConnectionData connData = null;
			// Check the validity of the payload size
			if (response.PayloadSize >= ConnectionCommand.ConnectionStatusResponseInfo.GetSizeOf)
			{
				// Holding variables
				ConnectionCommand.ConnectionStatusResponseInfo info = new ConnectionCommand.ConnectionStatusResponseInfo(response.Payload);
				// Calculate the battery volts
				double batteryVoltage = HelperMethods.CalculateVolts(info.m_BatteryLevel);
				// Calculate the percent based on the volts caclulated
				byte percentBasedOnVolts = HelperMethods.CalculatePercentBasedOnVolts(batteryVoltage);

				// Battery level is passed on twice, once as volts and once as a percent derived
				// from those volts, so both follow the same raw byte.
				connData = new ConnectionData(
					TranslateConnectionStatus(info.m_ConnectionStatus),
					info.m_SignalLevel, info.m_NoiseLevel, batteryVoltage, percentBasedOnVolts, 
					info.m_CurrentChannelID, info.m_AlternateChannelID, 
					info.m_BestDiscoveryChannelID, info.m_LastTimeHeardFrom, info.m_Antenna);
			}
			else
			{
				// Log out a message regarding the invalid response
				Logger.Instance.Log(ClassName, "ParseConnectionStatusResponse", 
					"Invalid response data (payload size) -> " + 
					response.PayloadSize.ToString(CultureInfo.InvariantCulture));

				// Throw an exception
				throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + 
					response.PayloadSize.ToString(CultureInfo.InvariantCulture));
			}
			return connData;
		}

		/// <summary>
		/// Method to get translate the connection status into an enum
		/// </summary>
		/// <param name="connectionStatus">Connection status</param>
		/// <returns></returns>
		private CONNECTION_STATE TranslateConnectionStatus(byte connectionStatus)
		{
			// The default is overwritten on every known status and the switch throws on anything
			// else, so an unknown byte never reads as no connection.
			CONNECTION_STATE connState = CONNECTION_STATE.NO_CONNECTION;

				switch(connectionStatus)
				{
					case (byte)HelperMethods.CONNECTION_STATUS.CONN_STATUS_NO_CONNECTION:
						{
							connState = CONNECTION_STATE.NO_CONNECTION;
							break;
						}
					case (byte)HelperMethods.CONNECTION_STATUS.CONN_STATUS_ACTIVE:
						{
							connState = CONNECTION_STATE.ACTIVE;
							break;
						}
					case (byte)HelperMethods.CONNECTION_STATUS.CONN_STATUS_RECOVERY:
						{
							connState = CONNECTION_STATE.RECOVERY;
							break;
						}
					case (byte)HelperMethods.CONNECTION_STATUS.CONN_STATUS_RESYNCHRONIZE:
						{
							connState = CONNECTION_STATE.RESYNCHRONIZE;
							break;
						}
					default:
						{
							// An unrecognised status byte aborts the whole status query instead of
							// being mapped to a fallback state.
							throw new ParameterOutOfRangeException("Invalid Connection Status provided as input -> " + connectionStatus.ToString(CultureInfo.InvariantCulture));
						}
				}
			return connState;
		}
	}
}
