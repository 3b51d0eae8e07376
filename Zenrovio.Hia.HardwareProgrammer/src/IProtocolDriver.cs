using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Common interface that all protocol drivers must implement (SSI, ACP+, etc.)
    /// </summary>
    /// <remarks>
    /// The methods of this interface are self-sufficient operations that the instruments must perform.  This interface 
    /// is mainly responsible for abstracting the calls to the protocol driver.  The classes that get created for the
    /// different devices (i.e. LPT, USB, IrDA Box).  This interface is strictly communications related and handles both
    /// the RF side and data encapsulation before sent to instrument.
    /// </remarks>
    public interface IProtocolDriver
    {
        /// <summary>
        /// Initialization stuff after the Protocol driver has been instantiated
        /// </summary>
        /// <returns>True - Successfull init, False - Error prevented the initialization from completing.</returns>
        bool Initialize();

        /// <summary>
        /// Identifies the HA/CD from the selected channel.
        /// </summary>
        /// <param name="programmerChannel">The cha select</param>
        /// <returns>From 0-8.  0=No HA present | 8=8 HAs present</returns>
        int Identify(ulong programmerChannel);

        /// <summary>
        /// Checks to see if the supplied mode is supported by the driver.
        /// </summary>
        /// <param name="mode">The mode to check.</param>
        /// <returns></returns>
        bool IsModeSupported(SSI_Modes mode);

        /// <summary>
        /// The maximum number of bytes that can be sent or received with a single message.
        /// </summary>
        uint MaximumMessageLength
        {
            // Upper bound for one message; callers that need more bytes split the transfer into
            // several Read, Write or WriteData calls.
            get;
        }

        /// <summary>
        /// Reads the number of bytes from the aid specified
        /// </summary>
        /// <remarks>
        /// This command utilizes the SSI2 command and will read only able to read 255 bytes at a time.  If you require more than
        /// 255 bytes additional calls will need to be used to call this function.
        /// </remarks>
        /// <param name="address">The address in the aid to read</param>
        /// <param name="length">The number of bytes to read</param>
        /// <param name="destOffset">The buffer offset to to put the data read</param>
        /// <param name="data">Client supplied data buffer to put the returned data into</param>
        /// <returns>True - Data sucessfully returned and inlined into data buffer, False - Operation did not complete with a Data OK.</returns>
        bool Read(int address, int length, int destOffset, byte[] data);

        /// <summary>
        /// Reads the number of bytes from the aid that were left out from the previous call to the instrument's 255 limitation.
        /// </summary>
        /// <remarks>This command utilizes the SSI2 command and will read only able to read 255 bytes at a time.  If you require more than 
        /// 255 bytes additional calls will need to be used to call this function.</remarks>
        /// <param name="length">The number of bytes to read</param>
        /// <param name="destOffset">The offset in the data buffer to inline the data that is passed in.</param>
        /// <param name="data">The data buffer to inline the data.</param>
        /// <returns>True - Operation completed with data OK, False - Error occurred, refer to error stack for more details.</returns>
        bool ReadMore(int length, int destOffset, byte[] data);

        /// <summary>
        /// Sends a command via the Message Passing Interface to the hardware cue
        /// </summary>
        /// <remarks>The SendCommand function sends a command via Message Passing Interface (MPI) as described on the S2i2si V3 Hardware Cue
        /// General Interface Document (GID) Format (Document number: TDM1047002 w/ rev for specifics)  The error codes returned in this function
        /// are based upon the GID response bytes returned and not a checksum failire from the HPCA8250 Customer Interface document!  These response
        /// codes are broken out further in depth on the HPCA8250 Customer Interface Specification document DR-10654 rev 1.9 Table 8.6 (End Response)
        /// For more specifics related to the GID and Message Passing Interface (MPI) reference the Software Designer's Manual DR-11088 rev 1.4.
        /// The following commands are supported:
        /// <list type="bullet">
        /// <item><term>[CommandBegin]0x1215</term><description>Serial number request</description></item>
        /// <item><term>[CommandBegin]0x1A18</term><description>FW version Request</description></item>
        /// <item><term>[CommandBegin]0x1B06</term><description>Device config request</description></item>
        /// </list>
        /// </remarks>
        /// <param name="CommandType">Command Type ID to send to the HA/CD</param>
        /// <returns>True - Received a GID DATA_OK response, Identified in HPCA825 Table 8.8 End Response</returns>
        bool SendCommand(int CommandType);

        /// <summary>
        /// Sends a command via the Message Passing Interface to the hardware cue as well as reads the data response immediately after the response is received.
        /// </summary>
        /// <remarks>The SendCommand function sends a command via Message Passing Interface (MPI) as described on the S2i2si V3 Hardware Cue
        /// General Interface Document (GID) Format (Document number: TDM1047002 w/ rev for specifics)  The error codes returned in this function
        /// are based upon the GID response bytes returned and not a checksum failire from the HPCA8250 Customer Interface document!  These response
        /// codes are broken out further in depth on the HPCA8250 Customer Interface Specification document DR-10654 rev 1.9 Table 8.6 (End Response)
        /// For more specifics related to the GID and Message Passing Interface (MPI) reference the Software Designer's Manual DR-11088 rev 1.4.
        /// The following commands are supported:
        /// <list type="bullet">
        /// <item><term>[CommandBegin]0x1215</term><description>Serial number request</description></item>
        /// <item><term>[CommandBegin]0x1A18</term><description>FW version Request</description></item>
        /// <item><term>[CommandBegin]0x1B06</term><description>Device config request</description></item>
        /// </list>
        /// </remarks>
        /// <param name="CommandType">Command Type ID to send to the HA/CD</param>
        /// <param name="expectedBytes">The number of bytes in the data response to receive.k</param>
        /// <returns>Null - If a success status code or data was not returned | array of bytes - success.</returns>
        byte[] SendCommandWithRead(int CommandType, int expectedBytes);

        /// <summary>
        /// Replacement method for SendSlaveCommand.  Sends any SSI slave command to write to the instrument
        /// </summary>
        /// <param name="slaveCommand">Byte array that contains the complete SSI slave command packet to send.</param>
        /// <param name="expectedBytes">Number of bytes to request byt when the slaveCommand is written to the client (i.e. instrument).</param>
        /// <returns>Null = Error on the write or read of the data | Array of bytes requested - SUCCESS.</returns>
        byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes);

        /// <summary>
        /// Writes data to the instrument's internal memory. 
        /// </summary>
        /// <remarks>Writes data to the instruments memory using SSI2. The maximum amount of bytes that can be sent
        /// is 255 bytes.  Any addtional data to be passed must be done with multiple calls to this function.</remarks>
        /// <param name="address">The address within the instrument where this data is to be written to.</param>
        /// <param name="length">The number of bytes to write.</param>
        /// <param name="sourceOffset">The offset within the provided buffer where the data is to be sourced.</param>
        /// <param name="data">The data move to the instrument.</param>
        /// <returns>True - If the data is sent with no interuption.</returns>
        bool Write(int address, int length, int sourceOffset, byte[] data);

        /// <summary>
        /// Writes a single block of data to the instrument.  When more than 255 bytes are required for a single message this function should be utilized.
        /// </summary>
        /// <remarks>This utilizes the SSI_OP command and can write a message of up to 2043 bytes.  This function utilizes
        /// 2 messages per instrument to accomplish writing a 2043 byte message.  If you are interfacing with an older instrument
        /// that does not support the SSI_OP command than a successful status SendCommand to write a 2043 byte message will not be returned to the client. Device 
        /// detection must occur prior to using this function!!! </remarks>
        /// <param name="data">Byte Array of data to send to the instrument(s).</param>
        /// <returns>True - No errors occurred while programming the data, false - Programming of the messages was not 100% sucessful.</returns>
        bool WriteData(byte[] data);

        /// <summary>
        /// Sets the device address
        /// </summary>
        /// <remarks>Device Addr number to use for the Protocol that is to be set in the driver.  In some cases the device address will not be supported and can safely be ignored.  This is typically needed for 
        /// drivers that are multi-channel in there implementation where an address has to be set to direct a command to a given device.</remarks>
        /// <param name="address">Device Addr number to use.  This can vary depending on the protocol driver set.</param>
        void SetDeviceAddress(int address);

        /// <summary>
        /// Lets the client know that the driver is supporting some of the newer wireless extension commmands.
        /// </summary>
        /// <returns>True - Then the protocol driver supports the wireless extensions, False - then the protocol driver does not support the wirless extension commands.</returns>
        bool IsWirelessSSIExtSupported();

        /// <summary>
        /// Writes a block of data to the instrument and reads the expeced data out.
        /// </summary>
        /// <param name="WriteAddress">The address in the instrument to write to</param>
        /// <param name="ReqLength">The amount of bytes of data to write to the instrument</param>
        /// <param name="ReqDataOffset">The offset in the data to data to begin write to the instrument</param>
        /// <param name="ReqData">The user supplied buffer where the data to be read out is located</param>
        /// <param name="ReadAddress">The address in the instrument to read from</param>
        /// <param name="RespLength">The number of bytes to read from the instrument</param>
        /// <param name="RespDataOffset">The offset to begin filling in data in the user supplied buffer</param>
        /// <param name="RespData">The user supplied buffer to fill with the response data</param>
        /// <returns>True - Completed all operations with no errors, False - an error occurred completing the wirte-read function.</returns>
        bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int ReadAddress, int RespLength, int RespDataOffset, byte[] RespData);

        /// <summary>
        /// Writes a block of data to the instrument and reads the expeced data out.
        /// </summary>
        /// <param name="WriteAddress">The address in the instrument to write to</param>
        /// <param name="ReqLength">The amount of bytes of data to write to the instrument</param>
        /// <param name="ReqDataOffset">The offset in the data to data to begin write to the instrument</param>
        /// <param name="ReqData">The user supplied buffer where the data to be read out is located</param>
        /// <param name="RespLength">The number of bytes to read from the instrument</param>
        /// <param name="RespDataOffset">The offset to begin filling in data in the user supplied buffer</param>
        /// <param name="RespData">The user supplied buffer to fill with the response data</param>
        /// <returns>True - Completed all operations with no errors, False - an error occurred completing the wirte-read function.</returns>
        bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespLength, int RespDataOffset, byte[] RespData);

        /// <summary>
        /// Writes a block of data to the instrument and reads the status back.
        /// </summary>
        /// <param name="WriteAddress">The address in the instrument to write to</param>
        /// <param name="ReqLength">The amount of bytes of data to write to the instrument</param>
        /// <param name="ReqDataOffset">The offset in the data to data to begin write to the instrument</param>
        /// <param name="ReqData">The user supplied buffer where the data to be read out is located</param>
        /// <param name="RespDataOffset">The offset to begin filling in data in the user supplied buffer</param>
        /// <param name="RespData">The user supplied buffer to fill with the response data</param>
        /// <returns>True - Completed all operations with no errors, False - an error occurred completing the wirte-read function.</returns>
        bool WriteWithStatus(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespDataOffset, byte[] RespData);

        /// <summary>
        /// Sends a request to read the SSI status.
        /// </summary>
        /// <returns></returns>
        byte[] SendStatusCommandWithRead();
    }
}
