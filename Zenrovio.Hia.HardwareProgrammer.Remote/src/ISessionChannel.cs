using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// SessionMode.Required means the binding must support sessions, and every call on one proxy
    /// belongs to the same server session.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface ISessionChannel : IDisposable
    {
        #region Public Properties
        /// <summary>
        /// This property has no OperationContract, so it is a client-side member only and is never
        /// sent to the server.
        /// </summary>
        Zenrovio.Rpc.ClientChannel ClientChannel { get; }
        /// <summary>
        /// Initialize the session's underlying RPC channel
        /// </summary>
        /// <param name="address"></param>
        /// <param name="hostName"></param>
        [OperationContract]
        void InitializeChannel(string address, string hostName);

        /// <summary>
        /// Calculate network latency between the client and server.
        /// </summary>
        /// <returns>The latency value.</returns>
        [OperationContract]
        double Ping();

        /// <summary>
        /// Closes the programmer.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void CloseProgrammer();

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <returns> The prospective error code.</returns>
        [OperationContract]
        int GetErrorCode();

        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <returns>The error.</returns>
        [OperationContract]
        int GetError();

        /// <summary>
        /// Gets the input data.
        /// </summary>
        /// <param name="bufferOffset">The data buffer offset.</param>
        /// <param name="length">The length of the data.</param>
        /// <param name="data">The data.</param>
        /// <returns>True if success;otherwise false.</returns>
        [OperationContract]
        bool GetInputData(int bufferOffset, int length, ref byte[] data);

        /// <summary>
        /// Sets the device address.
        /// </summary>
        /// <param name="address">The device address.</param>
        [OperationContract]
        void SetDeviceAddress(int address);

        /// <summary>
        /// Sets the output data.
        /// </summary>
        /// <param name="bufferOffset">The buffer offset.</param>
        /// <param name="length">The data length.</param>
        /// <param name="data">The data.</param>
        /// <returns>True if success;otherwise returns false.</returns>
        [OperationContract]
        bool SetOutputData(int bufferOffset, int length, byte[] data);

        /// <summary>
        /// Resets the programmer.
        /// </summary>
        /// <returns>True if success. Otherwise false.</returns>
        [OperationContract]
        bool SystemReset();

        /// <summary>
        /// Opens this instance.
        /// </summary>
        [OperationContract(Name = "Open")]
        void Open();

        /// <summary>
        /// Initializes the protocol.
        /// </summary>
        /// <param name="protocol">The protocol identifier.</param>
        [OperationContract(Name = "InitializeProtocol2")]
        void InitializeProtocol(ProtocolIdentifier protocol);

        /// <summary>
        /// Gets the list of connected channels.
        /// </summary>
        /// <returns>The list of connected channels.</returns>
        [OperationContract]
        ulong[] GetActiveChannels();

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <returns>The firmware version.</returns>
        [OperationContract]
        string GetFirmwareVersion();

        /// <summary>
        /// Gets the hardware version.
        /// </summary>
        /// <returns>The hardware version.</returns>
        [OperationContract]
        string GetHardwareVersion();

        /// <summary>
        /// Gets the programmer's version info.
        /// </summary>
        /// <returns>The version information.</returns>
        [OperationContract]
        Dictionary<string, Version> GetProgrammerVersionInfo();

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <returns>The programmer's serial number.</returns>
        [OperationContract]
        string GetSerialNumber();

        /// <summary>
        /// Determines whether this instance is programmer connected.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is programmer connected; otherwise, <c>false</c>.
        /// </returns>
        [OperationContract]
        bool IsProgrammerConnected();

        /// <summary>
        /// Determines whether [is instrument connected] [the specified channel].
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>
        ///   <c>true</c> if [is instrument connected] [the specified channel]; otherwise, <c>false</c>.
        /// </returns>
        [OperationContract]
        bool IsInstrumentConnected(ulong channel);

        /// <summary>
        /// Powers the cycle instrument.
        /// </summary>
        /// <param name="channel">The channel.</param>
        [OperationContract]
        void PowerCycleInstrument(ulong channel);

        /// <summary>
        /// Sets the active channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        [OperationContract]
        void SetActiveChannel(ulong channel);

        /// <summary>
        /// Maximums the message length.
        /// </summary>
        /// <returns>The maximum message length.</returns>
        [OperationContract]
        uint MaximumMessageLength();

        /// <summary>
        /// Identifies the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>The number of instruments that respond to identify</returns>
        [OperationContract]
        int Identify(ulong channel);

        /// <summary>
        /// Initializes the protocol.
        /// </summary>
        /// <returns>True if success. Otherwise false.</returns>
        [OperationContract(Name = "InitializeProtocol1")]
        bool InitializeProtocol();

        /// <summary>
        /// Checks the mode supported.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>
        ///   <c>true</c> if mode is supported; otherwise, <c>false</c>.
        /// </returns>
        [OperationContract]
        bool IsModeSupported(SSI_Modes mode);

        /// <summary>
        /// Checks if Wireless SSI Ext is supported.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if Wireless SSI Ext protocol is supported; otherwise, <c>false</c>.
        /// </returns>
        [OperationContract]
        bool IsWirelessSSIExtSupported();

        /// <summary>
        /// Read from the instrument.
        /// </summary>
        /// <param name="address"> The address to read from.</param>
        /// <param name="length"> The length of the data to read.</param>
        /// <param name="destOffset"> The offset in the destination buffer.</param>
        /// <param name="data">The data.</param>
        /// <returns>True if success. Otherwise false</returns>
        [OperationContract]
        bool Read(int address, int length, int destOffset, ref byte[] data);

        /// <summary>
        /// Reads more data.
        /// </summary>
        /// <param name="length"> The length of the data following the address.</param>
        /// <param name="destOffset"> The offset in the destination buffer.</param>
        /// <param name="data"> The data.</param>
        /// <returns>True if success. Otherwise false</returns>
        [OperationContract]
        bool ReadMore(int length, int destOffset, ref byte[] data);

        /// <summary>
        /// Sends the specified command to the instrument.
        /// </summary>
        /// <param name="commandType">Type of command to be sent to the instrument.</param>
        /// <returns>True if success. Otherwise false.</returns>
        [OperationContract]
        bool SendCommand(int commandType);

        /// <summary>
        /// Writes the specified data.
        /// </summary>
        /// <param name="address">The write address</param>
        /// <param name="length">The data length.</param>
        /// <param name="sourceOffset">The data source offset.</param>
        /// <param name="data">The data buffer.</param>
        /// <returns>True if success. Otherwise false.</returns>
        [OperationContract]
        bool Write(int address, int length, int sourceOffset, byte[] data);

        /// <summary>
        /// Writes the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>True if success. Otherwise false.</returns>
        [OperationContract]
        bool WriteData(byte[] data);

        /// <summary>
        /// Writes the specified data.
        /// </summary>
        /// <param name="writeAddress"> The write address</param>
        /// <param name="reqLength"> The length to be written.</param>
        /// <param name="reqDataOffset"> The source offset.</param>
        /// <param name="reqData"> The data to be written.</param>
        /// <param name="respLength"> The bytes to be read.</param>
        /// <param name="respDataOffset"> The read source offset.</param>
        /// <param name="respData"> The data read.</param>
        /// <returns>True if success. Otherwise false.</returns>
        [OperationContract(Name = "WriteWithRead1")]
        bool WriteWithRead(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respLength, int respDataOffset, ref byte[] respData);

        /// <summary>
        /// Writes with read1.
        /// </summary>
        /// <param name="writeAddress">The write address.</param>
        /// <param name="reqLength">Length of the req.</param>
        /// <param name="reqDataOffset">The req data offset.</param>
        /// <param name="reqData">The req data.</param>
        /// <param name="readAddress">The read address.</param>
        /// <param name="respLength">Length of the resp.</param>
        /// <param name="respDataOffset">The resp data offset.</param>
        /// <param name="respData">The resp data.</param>
        /// <returns>True of success. Otherwise false.</returns>
        [OperationContract(Name = "WriteWithRead2")]
        bool WriteWithRead(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int readAddress, int respLength, int respDataOffset, ref byte[] respData);

        /// <summary>
        /// Writes with read2.
        /// </summary>
        /// <param name="writeAddress">The write address.</param>
        /// <param name="reqLength">Length of the req.</param>
        /// <param name="reqDataOffset">The req data offset.</param>
        /// <param name="reqData">The req data.</param>
        /// <param name="respDataOffset">The resp data offset.</param>
        /// <param name="respData">The resp data.</param>
        /// <returns>True of success. Otherwise false.</returns>
        [OperationContract]
        bool WriteWithStatus(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respDataOffset, ref byte[] respData);

        /// <summary>
        /// Sends the status command with read.
        /// </summary>
        /// <returns>Instrument status.</returns>
        [OperationContract]
        byte[] SendStatusCommandWithRead();

        /// <summary>
        /// Determine if other sharcs are detected.
        /// </summary>
        /// <returns>True if other sharcs are detected, false if not.</returns>
        [OperationContract]
        bool AreOtherSharcsDetected();

        /// <summary>
        /// Get a dictionary of AIDs that are available for programming, each with a KeyValuePair containing the signal strength and noise levels for the AID.
        /// </summary>
        /// <param name="Flush">If true, flushes out the dictionary before adding the AIDs.</param>
        /// <returns>Dictionary of AIDs that are available for programming</returns>
        [OperationContract]
        Dictionary<string, AidDiscoveryData> DiscoverAids(bool Flush);

        /// <summary>
        /// Enables or disables the age out on the discovery table.
        /// </summary>
        /// <param name="enableAgeOut">discovery Table will be aged out or not</param>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        void EnableDiscoveryAgeOut(bool enableAgeOut);

        /// <summary>
        /// Gets the assigned programmer channel.
        /// </summary>
        /// <param name="Address">Wireless Protocol Address</param>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        ProgrammerChannel GetAssignedChannel(string Address);

        /// <summary>
        /// Gets the available programmer discovery channels.
        /// The available channels will change when a protocol is started on a specific channel.  See the "Prequisites" section for more information.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        ushort[] GetAvailableDiscoveryChannels();

        /// <summary>
        /// Gets the available programmer programming channels.
        /// The available channels will change doing RF Scan/Available Channel operation. Post this operation we need to get the available channels.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        ushort[] GetAvailableProgrammingChannels();

        /// <summary>
        /// Gets the programmer discovery mode.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        DiscoveryMode GetDiscoveryMode();

        /// <summary>
        /// This function returns the Full Frequency Range Identifier
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        byte GetFrequency();

        /// <summary>
        /// Gets the hearing aid response wait time.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        uint GetHearingAidResponseWaitTime();

        /// <summary>
        /// Gets the programmer channel data.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        [XmlSerializerFormat]
        XmlDocument GetProgrammerChannelData();

        /// <summary>
        /// Gets the programmer channel data.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        [XmlSerializerFormat]
        XmlDocument GetProgrammerChannelDataByChannel(ushort channel);

        /// <summary>
        /// Gets the programmer channel level.
        /// </summary>
        /// <param name="Channel">The Channel.</param>
        /// <param name="SignalLevel">Output channel's signal level. Valid values are [0x00..0x07] and 0xFE (Can Not Be Determined).</param>
        /// <param name="NoiseLevel">Output channel's noise level. Valid values are [0x00..0x07] and 0xFE (Can Not Be Determined).</param>
        /// <param name="BatteryLevel">Output battery level in Volts DC that the AID is reporting.</param>
        /// <param name="BatteryPercent">Percentage of battery power remaining [0..100].</param>
        /// <param name="WirelessChannel">Output channel that the programming driver is set to or found another AID on.</param>
        /// <param name="AlternateChannelID"></param>
        /// <param name="BestDiscChannelID"></param>
        /// <param name="LastTimeHeardFrom"></param>
        /// <param name="Antenna">Reports which antenna (or which side, left or right) is being used, 1 =FarLeftEar, 2 =FarRightEar, 255=AntennaValueNotDetermined.  See the comments section below for more information.</param>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out ushort AlternateChannelID, out ushort BestDiscChannelID, out ushort LastTimeHeardFrom, out byte Antenna);

        /// <summary>
        /// Gets the programmer wireless stats.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        [XmlSerializerFormat]
        XmlDocument GetProgrammerWirelessStats();

        /// <summary>
        /// Gets the wireless protocol address from channel.
        /// </summary>
        /// <param name="channel">The programmer channel.</param>
        /// <returns>Wireless Protocol Address Corresponding to the Channel</returns>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        string GetWirelessProtocolAddressFromChannel(ulong channel);

        /// <summary>
        /// Returns true if discovery age out is enabled; false if not.
        /// </summary>
        [OperationContract]
        bool IsDiscoveryAgeOutEnabled();

        /// <summary>
        /// Resets the programmer wireless stats.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        void ResetProgrammerWirelessStats();

        /// <summary>
        /// Sets the programmer discovery mode.
        /// </summary>
        [OperationContract]
        void SetDiscoveryMode(DiscoveryMode discoveryMode);

        /// <summary>
        /// This function allows the addition of a range of frequencies to the Wireless Programmer SDK's list of available frequencies.  This is special in that it allows the user temporarily use a different range of frequencies.  Any duplicates will be ignored.  An error will be thrown if the frequency range does not exist.
        /// <para>If the Access Gateway is included, the wanted frequency band's channels MUST be included in the USB Wireless Programmer's Configuration Tool.  This is because the Access Gateway will prevent any programmer, except the USB Wireless Programmer, from connecting to the instrument due to it not able to determine what frequency the programmer is set to.</para>
        /// </summary>
        [OperationContract]
        void SetFrequency(byte FrequencyBandID);

        /// <summary>
        /// Sets the hearing aid response wait time.
        /// </summary>
        [OperationContract]
        void SetHearingAidResponseWaitTime(uint HARespWaitTime);

        /// <summary>
        /// Sets the programmer channel.
        /// </summary>
        [OperationContract]
        void SetProgrammerChannel(ProgrammerChannel Channel, string Address);

        /// <summary>
        /// Starts the remote control address collection.
        /// </summary>
        [OperationContract]
        void StartRemoteControlAddressCollection();

        /// <summary>
        /// Stops the remote control address collection and returns the count of collected addresses.
        /// </summary>
        [OperationContract]
        uint StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress);

        /// <summary>
        /// Stops one connection.
        /// </summary>
        [OperationContract]
        void StopOneConnection(string Address);

        /// <summary>
        /// Stops the session.
        /// </summary>
        [OperationContract]
        void StopSession();

        /// <summary>
        /// Checks if logging is enabled.
        /// </summary>
        /// <returns>Whether logging is enabled.</returns>
        [OperationContract]
        bool IsLoggingEnabled();

        /// <summary>
        /// Gets the firmware logging level.
        /// </summary>
        /// <returns>The firmware logging level currently set.</returns>
        [OperationContract]
        ushort FirmwareLoggingLevel();

        /// <summary>
        /// Sets the logging mode.
        /// </summary>
        /// <param name="EnableLogging">Set to true if logging is to be enabled.</param>
        [OperationContract(Name = "EnableLogging1")]
        void EnableLogging(bool EnableLogging);

        /// <summary>
        /// Sets the logging mode.
        /// </summary>
        /// <param name="EnableLogging">Set to true if logging is to be enabled.</param>
        /// <param name="FirmwareLoggingLevel">The firmware logging level to be set.</param>
        [OperationContract(Name = "EnableLogging2")]
        void EnableLogging(bool EnableLogging, ushort FirmwareLoggingLevel);

        /// <summary>
        /// Gets the USB wireless programmer configuration.
        /// </summary>
        /// <returns>An XmlDocument representing the USB programmer configuration.</returns>
        [OperationContract]
        [XmlSerializerFormat]
        XmlDocument GetUSBWirelesssProgrammerConfiguration();

        /// <summary>
        /// Sets the protocol error control mask.
        /// </summary>
        /// <param name="errorControlMask">
        /// Encapsulates the output of a Zenrovio ISharc transmitter.
        /// Bit 0 controls insertion of errors in commands transmitted to the hearing instrument, 1 enables error injection, a valid error injection mask must also be set.
        /// Bit 1 controls insertion of errors into replies to programming commands from GN Resound devices, see Bit 0 for details.
        /// Bit 2 Enables early data transmission. Not currently supported.
        /// Bit 3 Enables the mask bit (overrides Bit 0 & Bit 1)
        /// Other bits are reserved for future use
        /// example:
        /// Turn off error injection, no masking specified.
        /// SetProtocolErrorControlMask( 0);
        /// example:
        /// Enable error injection on responses from Zenrovio instruments and commands to Resound Instruments.
        /// SetProtocolErrorControlMask((byte) (Wireless.ErrorHandling.Enable)Wireless.ErrorHandling.Enable | (byte) Wireless.ErrorHandling.Response));
        /// To enable early data transmission for future use
        /// iWirelessProgrammerDebug.SetProtocolErrorControlMask(( byte) Wireless.ErrorHandling.EarlyDataTransmission);
        /// example:
        /// Using the mask bit so command errors will be enabled but not response errors.
        /// iWirelessProgrammerDebug.SetProtocolErrorControlMask(( byte) ( Wireless.ErrorHandling.Mask | Wireless.ErrorHandling.Enable | Wireless.ErrorHandling.Response));
        /// </param>
        /// <exception cref="System.InvalidOperationException">The required driver for this operation could not be loaded.</exception>
        [OperationContract]
        void SetProtocolErrorControlMask(byte errorControlMask);
        #endregion
    }
}
