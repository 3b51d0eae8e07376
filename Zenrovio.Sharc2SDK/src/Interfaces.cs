using System;

namespace Zenrovio.Sharc2SDK
{
    #region Interface Definitions

    /// <summary>
    /// This is the device-level contract for one programmer. Most calls take the uint handle
    /// returned by Login, while the queries that can run before a login take the DevicePath string.
    /// Handles and paths are not interchangeable across these overloads.
    /// </summary>
    public interface ISharc2Programmer
    {
        /// <summary>
        /// This method is used to get access to the programmers communication interface.  The programmer can only support
        /// one connection at a time.  If this is the second attempt to acquire a login it will fail and LOGIN_HANDLE.INVALID will be returned.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">Unknown Error.</exception>
        /// <param name="DevicePath"> This is a Unique string that identifies which programmer is to be used for this login.</param>
        /// <returns>Returns a unique login handle for the particular identified programmer. Also returns LOGIN_HANDLE.INVALID if a connection already exists for the programmer identified.</returns>
        uint Login(String DevicePath);


        /// <summary>
        /// This overload takes an explicit override flag. The single-argument Login documents
        /// failure with LOGIN_HANDLE.INVALID when a connection already exists, so the result should
        /// be checked the same way here.
        /// </summary>
        uint Login(String DevicePath, LOGIN_OVERRIDE OverrideFlag);

        /// <summary>
        /// This method is used to allow another interface access to port the programmer.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">The login handle is invalid.</exception>
        /// <param name="LoginHandle"> This is the login handle that was returned by the login method call.</param>
        /// <returns>None</returns>
        void Logout(uint LoginHandle);

        /// <summary>
        /// This checks one handle. AnyLoggedIn checks by path, so it can report true even when the
        /// caller holds no handle of its own.
        /// </summary>
        bool LoggedIn(uint LoginHandle);

        bool AnyLoggedIn(String DevicePath);

        /// <summary>
        /// Takes a handle, so it needs a successful Login first. GetCPUUsage and GetI2CStats below
        /// take only the device path.
        /// </summary>
        Status GetStatus(uint LoginHandle);

        // Gets current CPU usage (in %)
        CPUUsage GetCPUUsage(String DevicePath);
        /// <summary>
        /// This is keyed by device path, like GetCPUUsage, so it can be called without a login.
        /// </summary>
        I2CStats GetI2CStats(String DevicePath);

        /// <summary>
        /// This method is used determine the version of the firmware running in the programmer and embedded software running in the node.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">There is a communications error between the programmer and the PC.</exception>
        /// <param name="DevicePath"> This is a Unique string that identifies which programmer is to be used for this login.</param>
        /// <returns>Returns a string that indicates the software version in the format: <br /> \"AA.BB.CC.DDDD\" Where: <br /> AA = Major Version Number<br /> BB = Minor Version Number <br /> CC = Reserved for future use.
        ///  <br /> DDDD = Increment Number</returns>
        string GetEmbeddedSoftwareVersion(string DevicePath);

        /// <summary>
        /// This is a path-keyed query like GetEmbeddedSoftwareVersion, so no login handle is
        /// needed.
        /// </summary>
        string GetBootLoaderVersion(string DevicePath);

        /// <summary>
        /// Path-keyed like the other version queries. The minor revision comes from
        /// GetHardwareMinorVersion as a separate structure.
        /// </summary>
        string GetHardwareVersion(string DevicePath);

        /// <summary>
        /// This returns a structured revision, unlike the string returned by GetHardwareVersion.
        /// </summary>
        HWMinorRevision GetHardwareMinorVersion(String DevicePath);

        /// <summary>
        /// This overload takes the whole minor version as one uint. The next overload passes the
        /// SAW and crystal identifiers as separate bytes.
        /// </summary>
        void SetHardwareVersion(uint LoginHandle, uint MinorVersion);
        /// <summary>
        /// This is the field-wise form: one byte each for the slot A SAW, the slot B SAW and the
        /// crystal, plus a 16-bit version.
        /// </summary>
        void SetHardwareVersion(uint LoginHandle, byte SlotA_SAW_ID, byte SlotB_SAW_ID, byte Crystal_ID, ushort Version);

        /// <summary>
        /// Path-keyed. Callers sizing payloads such as SendHATestCmd or SendRequestWithAppResp can
        /// read the limit here first.
        /// </summary>
        uint GetMaxMsgSize(String DevicePath);

        /// <summary>
        /// This method is used to check if a Glasgow unit is running and connected to the PC.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">There is a communications error between the programmer and the PC.</exception>
        /// <param name="LoginHandle">Currently used login handle with SHARC</param>
        /// <returns>If the Glasgow unit is running, the return value is True. Otherwise, it is False.</returns>
        bool Ping(UInt32 LoginHandle);

        /// <summary>
        /// Needs a valid login handle, unlike the path-based queries.
        /// </summary>
        SelfTest RunSelfTest(uint LoginHandle);

        /// <summary>
        /// expectResponse defaults to true. Pass false when no reply is expected. The path overload
        /// below is for when no handle is available.
        /// </summary>
        void Reset(UInt32 LoginHandle, Boolean expectResponse = true);

        // This method must be used if the login handle is unknown or unobtainable
        void Reset(String DevicePath);

        /// <summary>
        /// This method is used to enable logging to the serial port on the programmer unit.
        /// </summary>
        /// <param name="State"> This is the desired logging state.  The options available are ENABLE and DISABLE.</param>
        /// <returns>None</returns>
        void SetLogging(LOGGING_STATE State);

        /// <summary>
        /// This adds a firmware logging level to the enable or disable state. The single-argument
        /// overload sets only the state.
        /// </summary>
        void SetLogging(LOGGING_STATE State, UInt16 FirmwareLoggingLevel);

        /// <summary>
        /// This method is to enable a dump of all trace buffers to current directory upon one of the test (GetMemoryStatistics, GetLQAData)
        /// was not able to pass. This is an internal method.
        /// </summary>
        /// <param name="enable">Setting to true will enable the method.</param>
        void SetTraceFileOnFailure(Boolean enable);

        /// <summary>
        /// This method forces the bridge to query for attached programmer device if it wasn't detected previously
        /// </summary>
        /// <returns>True if programmer detected</returns>
        bool DetectProgrammer();
        /// <summary>
        /// This returns a non-generic ArrayList, so each element must be cast by the caller.
        /// </summary>
        System.Collections.ArrayList GetProgrammers();
        /// <summary>
        /// RSSI threshold is returned as a single byte.
        /// </summary>
        byte GetRSSIThreshold(UInt32 LoginHandle);
        
        /// <summary>
        /// This method controls the LED modes of the programmer
        /// </summary>
        /// <param name="LoginHandle">Currently used login handle with SHARC</param>
        /// <param name="Side">Side to apply LED Action to</param>
        /// <param name="Action">LED Action</param>
        void LEDAction(UInt32 LoginHandle, LED_SIDE Side, LED_ACTIONS Action);

        /// <summary>
        /// Register_Count sets how many registers the call covers, starting at Register_Number. The
        /// data array is expected to hold that many bytes.
        /// </summary>
        void WriteSURFRegisters(uint LoginHandle, byte SURF_Id, byte Register_Number, byte Register_Count, byte[] data);
        /// <summary>
        /// The returned array length follows Register_Count, starting at Register_Number.
        /// </summary>
        byte[] ReadSURFRegisters(uint LoginHandle, byte SURF_Id, byte Register_Number, byte Register_Count);

        /// <summary>
        /// Separate lists exist for discovery, monitored and non-monitored channels, so pick the
        /// list that matches the purpose.
        /// </summary>
        ChannelID[] GetAllChannels(uint LoginHandle);
        /// <summary>
        /// Discovery channels only, a subset of GetAllChannels.
        /// </summary>
        ChannelID[] GetAllDiscoveryChannels(uint LoginHandle);
        /// <summary>
        /// Channels currently monitored.
        /// </summary>
        ChannelID[] GetAllMonitoredChannels(uint LoginHandle);
        /// <summary>
        /// Channels not monitored. The monitored and non-monitored lists are separate calls, so a
        /// channel list from one call can change before the other returns.
        /// </summary>
        ChannelID[] GetAllNonMonitoredChannels(uint LoginHandle);

        /// <summary>
        /// Link quality for one channel. The overload below returns every channel keyed by
        /// ChannelID.
        /// </summary>
        LQAData GetLQAData(uint LoginHandle, ChannelID Channel);

        /// <summary>
        /// The result is keyed by ChannelID. ChannelID needs value equality for lookups made with a
        /// separately built ChannelID to match.
        /// </summary>
        System.Collections.Generic.Dictionary<ChannelID, LQAData> GetLQAData(uint LoginHandle);

        /// <summary>
        /// This method is used to create and maintain a connection between the programmer and a hearing aid.  Upon successful invocation of this method, the hearing aid will stay connected to
        /// the programmer by automatically exchanging data packets every two seconds.  The connection will remain active until one of the StopConnection methods is called or until a LOGOUT
        /// is invoked. <br /><br /><START TABLE><br /><TR><CENTER><TH colspan=\"2\">Associated Events</TH></CENTER></TR>
        /// <TR><TD ALIGN=\"LEFT\">HAControlCookieUpdateEvent<TD ALIGN=\"LEFT\">When this event is received it indicates that the cookie has been changed. <br /><br /></TR>
        /// <TR><TD ALIGN=\"LEFT\">HAControlResponseEvent<TD ALIGN=\"LEFT\">This event indicates that the connection exchange has occurred.  This pertains to the status
        /// of this particular transaction.</TD></TR></TABLE><br /><br />
        /// </summary>
        /// <param name="Address"> This parameter is the address of the hearing aid node that the connection is to be established with.  Each node
        /// must have a unique address or no connection can be made.
        /// </param>
        void StartConnection(uint LoginHandle, UInt32 Address);

        /// <summary>
        /// This method is used to tear down all connections between the programmer and any hearing aids that the programmer has an active connection with.
        /// </summary>
        void StopAllConnections(uint LoginHandle);

        /// <summary>
        /// This method is used to tear down an existing connection between the programmer and a hearing aid assuming that a connection exists with the hearing aid.
        /// </summary>
        /// <param name="Address"> This is the address of hearing aid that the connection is to be terminated.
        /// </param>
        void StopAConnection(uint LoginHandle, UInt32 Address);

        /// <summary>
        /// This method is used to obtain the statistics of an existing connection between the programmer and the hearing aid.
        /// </summary>
        /// <param name="Address">This is the address of the hearing aid whose connection statistics are requested.
        /// </param>
        /// <returns>Returns a data structure containing the following fields:<br/><B>Connection Packets Sent<br/>Connection Packets Received<br/>Connection Packets Missed<br/>Number of Broadcasts Sent<br/>Number of Broadcasts Received<br/>Number of Broadcasts Missed<br/>Second Broadcast ElapsedTime<br/>Last Broadcast ElapsedTime<br/>Connection RSSI</B>
        ///</returns>
        ConnectionData ConnectionStatus(uint LoginHandle, UInt32 Address);

        /// <summary>
        /// This method is used to select which antenna the programmer should be preferentially using.
        /// </summary>
        /// <param name="AntennaType">This parameter is used to indicate which transceivers the method invocation is directed at.
        /// </param>
        void SetAntenna(uint LoginHandle, ANTENNA_TYPE AntennaType);

        /// <summary>
        /// This method is used to select which antenna the programmer should be using.
        /// </summary>
        ///
        /// <param name="AntennaType">This parameter is used to indicate which transceivers the method invocation is directed at.</param>
        /// <param name="ForceSelection"></param>
        void SetAntenna(uint LoginHandle, ANTENNA_TYPE AntennaType, bool ForceSelection);
        /// <summary>
        /// Only DISABLE (0) and ENABLE (1) are named values.
        /// </summary>
        void SetLQAScanningState(uint LoginHandle, LQA_SCANNING_STATE LQA_State);

        /// <summary>
        /// This method is used to initiate a BER test in transmit mode.  The programmer will transmit the given number of test packets with a given size and
        /// then back off for the given number of milliseconds.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">Thrown if there is not exactly one hearing aid connected.</exception>
        /// <param name="PacketCount">
        /// This is the number of packets that will be transmitted during the BER test.
        /// </param>
        /// <param name="Period">This is the number of milliseconds of backoff time between successive BER test packets.
        /// </param>
        /// <param name="PacketSize">This is the size(in bytes) of the test packets that will be transmitted.
        /// </param>
        /// <param name="FECControl">This parameter is used to control the FEC level that will be applied to the test packets that will be transmitted.
        /// </param>
        void StartBERTransmitTest(uint LoginHandle, UInt16 PacketCount, UInt16 Period, UInt16 PacketSize, FEC_CONTROL FECControl);

        /// <summary>
        /// This method is used to initiate a BER test in receive mode.  The programmer will attempt to receive the given number of test packets with a given size.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">Thrown if there is not exactly one hearing aid connected.</exception>
        /// <param name="PacketCount">This is the number of packets that will be attempted to be received during the BER test.
        /// </param>
        /// <param name="PacketSize">This is the size(in bytes) of the test packets that will be received.
        /// </param>
        /// <param name="FECControl">This parameter is used to indicate what FEC level is expected to be applied to the packets that will be received.
        /// </param>
        void StartBERReceiveTest(uint LoginHandle, UInt16 PacketCount, UInt16 PacketSize, FEC_CONTROL FECControl);
        /// <summary>
        /// The shortened overload takes only the packet count. Period, size and FEC come from
        /// values not passed here.
        /// </summary>
        void StartBERTransmitTest(uint LoginHandle, UInt16 PacketCount);
        /// <summary>
        /// Only the packet count is passed. Size and FEC are not given by the caller.
        /// </summary>
        void StartBERReceiveTest(uint LoginHandle, UInt16 PacketCount);

        /// <summary>
        /// This method is used to terminate a BER test that is currently in progress.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">A StarcomException is thrown if a BER test is not currently in progress.</exception>
        void StopBERTest(uint LoginHandle);

        /// <summary>
        /// Read the results with this call. GetBERStatus below returns only a bool.
        /// </summary>
        BERStats GetBERStatistics(uint LoginHandle);
        /// <summary>
        /// Returns only a bool, so read the detailed counts with GetBERStatistics.
        /// </summary>
        bool GetBERStatus(uint LoginHandle);

        /// <summary>
        /// This method us used to initiate a BER test in transmit mode that is based on <a href="http://en.wikipedia.org/wiki/Maximum_length_sequence" target="new_page">Pseudo-Multinomial Sequences</a>  so as to
        /// produce a more randomized and thorough bit error rate test than the simple sequential packet test provided by the StartBERTransmitTest method.
        /// </summary>
        /// <param name="PacketCount">This is the number of packets that will be transmitted during the BER test.</param>
        /// <param name="Period">This is the number of milliseconds of backoff time between successive BER test packets.</param>
        /// <param name="PacketSize">This is the size(in bytes) of the test packets that will be transmitted.</param>
        /// <param name="FECControl">This parameter is used to control the FEC level that will be applied to the test packets that will be transmitted.</param>
        void StartAdvBERTransmitTest(uint LoginHandle, UInt16 PacketCount, UInt16 Period, UInt16 PacketSize, FEC_CONTROL FECControl);

        /// <summary>
        /// This method is used to initiate a BER test in receive mode that expects the test packets to be based on <a href="http://en.wikipedia.org/wiki/Maximum_length_sequence" target="new_page">Pseudo-Multinomial Sequences</a> rather the sequential bit patterns
        /// used in the basic BER test.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">Thrown if there is not exactly one hearing aid connected.</exception>
        /// <param name="PacketCount">This is the number of packets that will be attempted to be received during the BER test.</param>
        /// <param name="PacketSize">This is the size(in bytes) of the test packets that will be received.</param>
        /// <param name="FECControl">This parameter is used to indicate what FEC level is expected to be applied to the packets that will be received.</param>
        void StartAdvBERReceiveTest(uint LoginHandle, UInt16 PacketCount, UInt16 PacketSize, FEC_CONTROL FECControl);
        /// <summary>
        /// The period is passed but size and FEC are not, unlike the full overload above.
        /// </summary>
        void StartAdvBERTransmitTest(uint LoginHandle, UInt16 PacketCount, UInt16 Period);
        /// <summary>
        /// Only the packet count is passed.
        /// </summary>
        void StartAdvBERReceiveTest(uint LoginHandle, UInt16 PacketCount);

        /// <summary>
        /// This method is used to initiate a BER echo mode test.  Upon successful invocation of this method, the hearing aid will enter into a receive mode and attempt to
        /// decode and echo back all packets that it successfully receives.  For every packet echoed by the hearing aid, the programmer will record whether or not the packet
        /// was successfully decoded.  In addition, the received RSSI of each echoed packet is recorded by the programmer.
        /// </summary>
        void StartBEREchoModeTest(uint LoginHandle);

        /// <summary>
        /// See RF_STATE: ON is 0 and OFF is 1.
        /// </summary>
        void SetRFState(uint LoginHandle, RF_STATE rfState);

        /// <summary>
        /// This method is used to preferentially select a side of the programmer to use
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <param name="rfController">Raw value of RF Controller</param>
        void SetRFController(uint LoginHandle, byte rfController);

        /// <summary>
        /// This method is used to test the new hearing aid dongle.
        /// </summary>
        /// <exception cref="Zenrovio.Sharc2SDK.ZenrovioException">The login handle is invalid.</exception>
        /// <param name="RequestPayload">This parameter is used send the payload to the hearing aid dongle. Data Not Sent: Address, Procom 1 Byte and Checksum</param>
        /// <returns>Returns the response payload bytes</returns>
        byte[] SendHATestCmd(uint LoginHandle, byte[] RequestPayload);

        /// <summary>
        /// This method allows for the obtaining of statistical information of all the packets that the programmer has transmitted.
        /// </summary>
        /// <returns>Returns a List of Received Packets</returns>
        System.Collections.Generic.List<ReceivedPacket> GetLastPacketRcvd(uint Loginhandle);

        /// <summary>
        /// This method determines available firmware image slot, to be used when downloading image to the node.
        /// </summary>
        /// <param name="Loginhandle"></param>
        /// <returns>Slot ID. Can be IMAGE_SLOT_COMMITED if both slots are released.</returns>
        IMAGE_SLOT_IDENTIFIER GetAvailableFirmwareImageSlot(uint Loginhandle);

        /// <summary>
        /// This method will mark the firmware image slot as committed.
        /// Firmware will be activated after node reboot.
        /// This call will fail if node hasnt been rebooted since last image download.
        /// </summary>
        void CommitFirmwareImageSlot(uint Loginhandle);

        /// <summary>
        /// This method determines date and time when current embedded firmware was built.
        /// </summary>
        /// <param name="Loginhandle"></param>
        /// <returns>Date/Time string in "dd-Mar-yyyy hh:mm:ss" format. Example "28-Jan-2008 17:27:36"</returns>
        string GetFwBuildDate(uint Loginhandle);

        /// <summary>
        /// This method is deprecated and will be removed soon. Will erase device.
        /// </summary>
        /// <param name="Loginhandle"></param>
        /// <param name="Offset"></param>
        /// <param name="Size"></param>
        void EraseFlash(uint Loginhandle, UInt32 Offset, FLASH_SIZE Size);

        /// <summary>
        /// This method deprecated and will be removed soon. Will program device.
        /// </summary>
        /// <param name="Loginhandle"></param>
        /// <param name="Offset"></param>
        /// <param name="Data"></param>
        void ProgramFlashWord(uint Loginhandle, UInt32 Offset, UInt16 Data);

        /// <summary>
        /// This method deprecated and will be removed soon. Will read device.
        /// </summary>
        /// <param name="Loginhandle"></param>
        /// <param name="Offset"></param>
        /// <returns></returns>
        UInt16 ReadFlashWord(uint Loginhandle, UInt32 Offset);

        /// <summary>
        /// This method is used to download new embedded image to the node.
        /// Note that prior to downloading, image slot to write to must be opened by GetAvailableFirmwareImageSlot().
        /// Also, do not forget to call CommitFirmwareImageSlot() after download finishes, and than reboot node for new image to take effect.
        /// </summary>
        /// <param name="Loginhandle"></param>
        /// <param name="OpenSlot">Slot to write new firmware image to. Should be obtained via call to GetAvailableFirmwareImageSlot().</param>
        /// <returns></returns>
        bool DownloadEmbeddedSoftware(uint Loginhandle, IMAGE_SLOT_IDENTIFIER OpenSlot);

        /// <summary>
        /// Use this to map a handle back to the path that the path-keyed calls require.
        /// </summary>
        string GetDevicePath(uint Loginhandle);

        /// <summary>
        /// The state is given as an enum; its values are not shown here.
        /// </summary>
        void SetHeapMonitorState(uint Loginhandle, HEAP_MONITOR_STATE State);
        /// <summary>
        /// The MPU size is a ushort, so the maximum is 65535. STARCOM_PARAMETER_IDS.MPU_Size is a
        /// separate route to what may be the same setting.
        /// </summary>
        void SetMPUSize(uint Loginhandle, ushort MPUSize);
        /// <summary>
        /// Returns a ushort, matching SetMPUSize.
        /// </summary>
        ushort GetMPUSize(uint Loginhandle);
        /// <summary>
        /// The serial number is passed as a string; no format is enforced by this signature.
        /// </summary>
        void SetSerialNumber(uint LoginHandle, string SerialNumber);
        string GetSerialNumber(uint LoginHandle);
        /// <summary>
        /// The RF profile block is chosen by CalDataType. The overload below takes the generic
        /// block and has no type selector.
        /// </summary>
        void SetCalibrationBlock(uint LoginHandle, CALIBRATION_DATA_TYPE CalDataType, RFProfileCalibrationBlock RF_Profile_CalibrationBlock);
        /// <summary>
        /// This is the generic block, with no calibration data type.
        /// </summary>
        void SetCalibrationBlock(uint LoginHandle, GenericCalibrationBlock Generic_CalibrationBlock);
        /// <summary>
        /// Pairs with the typed setter above; use the same CalDataType to read back what was
        /// written.
        /// </summary>
        RFProfileCalibrationBlock GetCalibrationBlock(uint LoginHandle, CALIBRATION_DATA_TYPE CalDataType);
        /// <summary>
        /// Pairs with the generic setter.
        /// </summary>
        GenericCalibrationBlock GetCalibrationBlock(uint LoginHandle);
        /// <summary>
        /// Normal is 0; the other modes are test transmissions or receive.
        /// </summary>
        void SetMfgTestMode(uint LoginHandle, MFG_TESTMODE mfgTestMode);
        /// <summary>
        /// The value is a raw byte array, and its length and meaning depend on mfgTestConfig.
        /// </summary>
        void SetMfgTestConfig(uint LoginHandle, MFG_TESTCONFIG mfgTestConfig, byte[] value);
        /// <summary>
        /// Returns raw bytes, and how to read them depends on the config code.
        /// </summary>
        byte[] GetMfgTestConfig(uint LoginHandle, MFG_TESTCONFIG mfgTestConfig);
        /// <summary>
        /// Raw bytes, and how to read them depends on the operational code.
        /// </summary>
        byte[] GetMfgTestOperationalValues(uint LoginHandle, MFG_TESTOPERATIONAL operationalValueCode);
        /// <summary>
        /// Do not pass PROGRAMMER_MODES.Invalid; it is a sentinel.
        /// </summary>
        void SetProgrammerMode(uint LoginHandle, PROGRAMMER_MODES ProgrammerMode);
        PROGRAMMER_MODES GetProgrammerMode(uint LoginHandle);
        /// <summary>
        /// The date and time is packed into one uint; the packing is not defined by this signature.
        /// </summary>
        void SetDateAndTime(uint LoginHandle, uint DateAndTime);
        uint GetDateAndTime(uint LoginHandle);
        /// <summary>
        /// Parameter codes are not contiguous; see NODE_DISCOVERY_PARAM_IDS.
        /// </summary>
        void SetNodeDiscoveryParameter(uint LoginHandle, NODE_DISCOVERY_PARAM_IDS ParameterID, uint ParameterValue);
        uint GetNodeDiscoveryParameter(uint LoginHandle, NODE_DISCOVERY_PARAM_IDS ParameterID);
        /// <summary>
        /// Turns automatic discovery on or off. Read its counters with GetAutoNodeDiscoveryStats.
        /// </summary>
        void SetAutoNodeDiscoveryState(uint LoginHandle, AUTO_NODE_DISCOVERY_STATE State);
        AutoDiscoveryStatus GetAutoNodeDiscoveryStats(UInt32 LoginHandle);
        /// <summary>
        /// Path-keyed, so it can be called before a login; see PROGRAMMER_OPERATIONAL_STATUS.
        /// </summary>
        PROGRAMMER_OPERATIONAL_STATUS GetProgrammerStatus(String DevicePath);
        /// <summary>
        /// The crash record is returned as raw bytes.
        /// </summary>
        byte[] GetCrashDataRecord(UInt32 LoginHandle);
        /// <summary>
        /// SIDE_BASED_MODE is 0, so it is the default.
        /// </summary>
        void SetLEDOperationalMode(UInt32 LoginHandle, LED_OPERATIONAL_MODE Mode);

        /// <summary>
        /// Returns value of flag indicating that programmer was detected at any time after (re)connecting to bridge.
        /// To avoid returning stale flag asking the programmer to communicate programmer is reset first
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <param name="TimeSinceDetected"></param>
        /// If set to PROGRAMMER_DETECTED_TIMESTAMP_INVALID indicate that the timestamp of detection is invalid (not set)
        /// otherwise this value shows the numbder of miliseconds elapsed since the programmer has been detected last time
        /// <returns></returns>
        bool GetProgrammerDetected(uint LoginHandle, out uint TimeSinceDetected);
        /// <summary>
        /// Clears the flag that GetProgrammerDetected reports.
        /// </summary>
        void ClearProgrammerDetected(uint LoginHandle);
        /// <summary>
        /// Internal is 0 and External is 1.
        /// </summary>
        MemoryStatisticsResults GetMemoryStatistics(uint LoginHandle, MEMORY_STATISTICS MemoryType);

        /// <summary>
        /// blinkCode is a raw byte passed through with the crash type.
        /// </summary>
        void GenerateSharcCrash(uint LoginHandle, SHARC_CRASH_TYPE crashType, byte blinkCode);

        /// <summary>
        /// This method is retrieving the correlation noise levels from all channels. These are the levels that are on the air, not associated with the specific peripheral
        /// </summary>
        /// <param name="LoginHandle">Login handle</param>
        /// <returns></returns>
        NoiseLevelResults GetNoiseLevels(uint LoginHandle);

    }

    /// <summary>
    /// This covers radio protocol settings and packet calls, keyed by login handle.
    /// </summary>
    public interface ISharc2Starcom
    {
        /// <summary>
        /// The band ID is a raw byte with no enum here.
        /// </summary>
        void SetFrequencyBand(uint LoginHandle, byte FrequencyBandID);
        Byte GetFrequencyBand(UInt32 LoginHandle);
        /// <summary>
        /// The Profile argument selects the Current (0) or Stored (1) RF profile. The overload
        /// without it does not name which one it returns.
        /// </summary>
        Byte GetFrequencyBand(UInt32 LoginHandle, RF_PROFILE Profile);
        /// <summary>
        /// This is separate from SetFrequencyBand; read it back with GetTemporaryFrequencyBand.
        /// </summary>
        void SetTemporaryFrequencyBand(uint LoginHandle, byte TemporaryFrequencyBandID);
        Byte GetTemporaryFrequencyBand(UInt32 LoginHandle);
        /// <summary>
        /// Avoid passing 0xffffffff (STARCOM_ADDRESS.BROADCAST) as the device's own address.
        /// </summary>
        void SetAddress(uint LoginHandle, UInt32 Address);
        /// <summary>
        /// This is a temporary counterpart to SetAddress. GetAddress is the only read-back shown.
        /// </summary>
        void SetTempAddress(uint LoginHandle, UInt32 Address);
        UInt32 GetAddress(uint LoginHandle);
        /// <summary>
        /// Accepts 1 to 10 only; see STARCOM_MAX_RETRANS_RANGE.
        /// </summary>
        void SetMaxRetransmissions(uint LoginHandle, STARCOM_MAX_RETRANS_RANGE MaxRetrans);
        STARCOM_MAX_RETRANS_RANGE GetMaxRetransmissions(uint LoginHandle);
        /// <summary>
        /// The timer is a single byte, so its range is 0 to 255.
        /// </summary>
        void SetAckWaitTimer(uint LoginHandle, byte Timer);
        Byte GetAckWaitTimer(uint LoginHandle);
        /// <summary>
        /// The timeout is a UInt16, so its range is 0 to 65535.
        /// </summary>
        void SetCSMASniffTimeout(uint LoginHandle, UInt16 Timeout);
        UInt16 GetCSMASniffTimeout(uint LoginHandle);
        /// <summary>
        /// Read-only counters; clear them with ResetTransmitAndReceiveStatistics.
        /// </summary>
        TransmitStats GetTransmitStatistics(uint LoginHandle);
        /// <summary>
        /// Read-only counters; clear them with ResetTransmitAndReceiveStatistics.
        /// </summary>
        ReceiveStats GetReceiveStatistics(uint LoginHandle);
        /// <summary>
        /// Statistics for one hearing aid, chosen by its address.
        /// </summary>
        HAConnectionStats GetHAConnectionStatistics(uint LoginHandle, UInt32 Address);
        /// <summary>
        /// This clears both the transmit and receive counters together.
        /// </summary>
        void ResetTransmitAndReceiveStatistics(uint LoginHandle);

        #region Legacy Packet Functions - Being Deprecated

        /// <summary>
        /// No application response is returned; use SendRequestWithAppResp when reply data is
        /// needed.
        /// </summary>
        void SendRequestNoAppResp(uint LoginHandle, UInt32 Destination, ProtocolInfo ProtInfo, UInt16 Timeout, Byte[] Data);
        /// <summary>
        /// The timeout is a UInt16, so its range is 0 to 65535.
        /// </summary>
        Byte[] SendRequestWithAppResp(uint LoginHandle, UInt32 Destination, ProtocolInfo ProtInfo, UInt16 Timeout, Byte[] Data);
        /// <summary>
        /// This overload takes no flush flag; the other overload lets the caller choose with
        /// NODE_DISCOVERY_FLUSH.
        /// </summary>
        NodeDiscoveryResults NodeDiscovery(UInt32 LoginHandle);
        /// <summary>
        /// No is 0 and Yes is 1.
        /// </summary>
        NodeDiscoveryResults NodeDiscovery(uint LoginHandle, NODE_DISCOVERY_FLUSH FlushFlag);
        /// <summary>
        /// Short and long preamble lengths are also settable through STARCOM_PARAMETER_IDS.
        /// </summary>
        void SetPreambleLength(uint LoginHandle, UInt16 PreambleLength);
        UInt16 GetPreambleLength(uint LoginHandle);
        /// <summary>
        /// This is separate from SetPreambleLength and applies to the data preamble.
        /// </summary>
        void SetDataPreambleLength(uint LoginHandle, UInt16 PreambleLength);
        UInt16 GetDataPreambleLength(uint LoginHandle);
        /// <summary>
        /// Value is a UInt32 for every code, and the meaning of the value depends on the code.
        /// </summary>
        void SetStarcomParameter(uint LoginHandle, STARCOM_PARAMETER_IDS Code, UInt32 Value);
        UInt32 GetStarcomParameter(uint LoginHandle, STARCOM_PARAMETER_IDS Code);
        /// <summary>
        /// algorithmType takes STARCOM_ALGORITHM_TYPE_IDS values as a raw byte. algorithmSelect is
        /// read against the matching per-type ID enum, such as the antenna or adaptive RSSI IDs.
        /// </summary>
        void SelectStarcomAlgorithm(uint LoginHandle, byte algorithmType, byte algorithmSelect, UInt32 nodeAddress);

        #endregion Legacy Packet Functions - Being Deprecated
        #region New Packet Functions - Being Introduced

        /// <summary>
        /// Sets the initial Default Channel. This channel is used when there is no other way to determine the channel the hearing aid is intended to be on
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <param name="Channel">Channel ID containing the default channel</param>
        void SetDefaultChannel(UInt32 LoginHandle, ChannelID Channel);

        /// <summary>
        /// Sets the initial Default Channel.  This channel is used when there is no other way to determine the channel the hearing aid is intended to be on
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <param name="mVal">M-Value of Channel, if geographic zone limits a particular M-Value, use this value</param>
        /// <param name="aVal">A-Value of Channel, if geograhic zone limits a particular A-Value, use this value</param>
        void SetDefaultChannel(UInt32 LoginHandle, Byte mVal, Byte aVal);
        /// <summary>
        /// Gets the initial Default Channel. This channel is used when there is no other way to determine the channel the hearing aid is intended to be on
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <returns></returns>
        ChannelID GetDefaultChannel(uint LoginHandle);

        /// <summary>
        /// Gets the Current Channel of the Connection.  The requester does not need to specify the channel it is communicating on because communication
        /// uses channel coordination information inside the packet
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <returns></returns>
        ChannelID GetCurrentChannel(uint LoginHandle);

        /// <summary>
        /// Function Changes the current channel for the connection.  Includes an optional trim and tune operation after the channel change.
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <param name="SURFId">Which SURF to perform the operation on</param>
        /// <param name="FullTrimAndTune">Whether to perform a full Trim and Tune.  If not, it is assumed a successful TT has happened before.</param>
        /// <param name="Channel">Channel ID containing the channel to change to</param>
        /// <returns></returns>
        TRIMANDTUNERESULTCODES ChangeChannel(uint LoginHandle, SURF_ID SURFId, Boolean FullTrimAndTune, ChannelID Channel);

        /// <summary>
        /// Function Changes the current channel for the connection.  Includes an optional trim and tune operation after the channel change.
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <param name="SURFId">Which SURF to perform the operation on</param>
        /// <param name="FullTrimAndTune">Whether to perform a full Trim and Tune.  If not, it is assumed a successful TT has happened before.</param>
        /// <param name="mVal">M-Value of Channel, if geographic zone limits a particular M-Value, use this value</param>
        /// <param name="aVal">A-Value of Channel, if geograhic zone limits a particular A-Value, use this value</param>
        /// <returns></returns>
        TRIMANDTUNERESULTCODES ChangeChannel(uint LoginHandle, SURF_ID SURFId, Boolean FullTrimAndTune, Byte mVal, Byte aVal);

        /// <summary>
        /// Loads channel specific RF Profile extensions that will override the firmware image RF Profile extensions
        /// for the specified channels.
        /// </summary>
        /// <param name="LoginHandle"></param>
        /// <param name="RFProfileExtensions">List of RF Profile Extensions.  Make sure to only add one per channel</param>
        void LoadRFProfileExtension(uint LoginHandle, System.Collections.Generic.List<RFProfileData> RFProfileExtensions);
        /// <summary>
        /// Removes the extensions loaded by LoadRFProfileExtension.
        /// </summary>
        void ClearRFProfileExtension(uint LoginHandle);
        /// <summary>
        /// Start collection here, then use StopAndRetrieveRemoteControlAddresses to end it and get
        /// the results.
        /// </summary>
        void StartRemoteControlAddressCollection(uint LoginHandle);
        /// <summary>
        /// This both ends collection and returns its data.
        /// </summary>
        RemoteControlData StopAndRetrieveRemoteControlAddresses(uint LoginHandle);

        #region Node/Side Mapping

        /// <summary>
        /// See SIDE: NONE is 0.
        /// </summary>
        void MapNodeToASide(uint LoginHandle, UInt32 DestinationAddress, SIDE Side);
        /// <summary>
        /// The side is returned as a raw Byte rather than SIDE. Cast it to SIDE to compare, and
        /// expect 0x00 (NONE) for a node with no mapping.
        /// </summary>
        System.Collections.Generic.Dictionary<UInt32, Byte> GetNodeSideMappings(uint LoginHandle);

        #endregion Node/Side Mapping

        #region Channel Inventory / Scoring

        /// <summary>
        /// This is the Starcom-side list of discovery channels, set with SetNodeDiscoveryChannels
        /// below.
        /// </summary>
        ChannelID[] GetNodeDiscoveryChannels(uint LoginHandle);
        /// <summary>
        /// Replaces the discovery channel list with the array given.
        /// </summary>
        void SetNodeDiscoveryChannels(uint LoginHandle, ChannelID[] ChannelList);


        #endregion Channel Inventory / Scoring

        #endregion New Packet Functions - Being Introduced
    }

    /// <summary>
    /// These are wireless debug logging switches, separate from ISharc2Programmer.SetLogging.
    /// </summary>
    public interface ISharc2WirelessDebug
    {
        /// <summary>
        /// Read-only state, changed through EnableLogging.
        /// </summary>
        Boolean IsLoggingEnabled { get; }

        /// <summary>
        /// A UInt16 logging level, so its range is 0 to 65535.
        /// </summary>
        UInt16 FirmwareLoggingLevel { get; }

        /// <summary>
        /// Takes a bool, unlike SetLogging, which uses LOGGING_STATE with values 1 and 2.
        /// </summary>
        void EnableLogging(Boolean EnableLogging);

        /// <summary>
        /// Sets the logging state and the firmware logging level together.
        /// </summary>
        void EnableLogging(Boolean EnableLogging, UInt16 FirmwareLoggingLevel);
    }

    #endregion Interface Definitions

    #region Enumeration Definitions

    #region Enumerates that pertain to the Sharc2SDK and SHARC solution

    /// <summary>
    /// The opcodes start at 1, so a zero byte is never a valid ping opcode.
    /// </summary>
    public enum PING_OPCODES : byte
    {
        /// <summary>
        /// PING_ALL is the lowest value, 1.
        /// </summary>
        PING_ALL = 1,
        PING_LEFT = 2,
        PING_RIGHT = 3
    }

    public enum LOGIN_OVERRIDE : byte
    {
        /// <summary>
        /// Disable is 0, so it is the default.
        /// </summary>
        Disable = 0,
        Enable = 1
    }

    /// <summary>
    /// NONE is 0, so default(SIDE) means no side. It is not a valid choice for targeting a single
    /// hearing aid.
    /// </summary>
    public enum SIDE : byte
    {
        NONE = 0x00,
        LEFT = 0x01,
        RIGHT = 0x02
    }

    public enum NODE_DISCOVERY_FLUSH : byte
    {
        /// <summary>
        /// No is 0, so it is the default.
        /// </summary>
        No = 0x00,
        Yes = 0x01
    }

    /// <summary>
    /// Values start at 1, so a zero byte here is not a valid protocol.
    /// </summary>
    public enum PROTOCOLS : byte
    {
        PROCOM = 0x01,
        STARCOM = 0x02
    }

    #region Transmit Enumerations

    //Glasgow file StarcomCmds.H
    public enum STARCOM_PROTOCOL_IDS : byte
    {
        /// <summary>
        /// 0x05 and 0x06 are unassigned, and EXTENDED is 0x07. Do not renumber EXTENDED to close
        /// the gap, since these byte values must match the device.
        /// </summary>
        MAC_MANAGEMENT_PROTOCOL = 0x01,
        HEARING_AID_CONTROL = 0x02,
        TWO_WAY_STREAMING_AUDIO = 0x03,
        ONE_WAY_STREAMING_AUDIO = 0x04,
        EXTENDED = 0x07
    }

    //Glasgow file StarcomCmds.H
    public enum STARCOM_PAYLOAD_CRCs : byte
    {
        /// <summary>
        /// None is 0; the other values select CRC widths of 16 and 32 bits.
        /// </summary>
        None = 0x00,
        Size_16_bit = 0x01,
        Size_32_bit = 0x02,
    }

    #endregion Transmit Enumerations

    #region Algorithm Enhancement Enumertions

    //Glasgow file StarcomCmds.H
    public enum STARCOM_ALGORITHM_TYPE_IDS : byte
    {
        /// <summary>
        /// ANTENNA_CONTROL is 0, so it is the default type.
        /// </summary>
        ANTENNA_CONTROL = 0x00,
        ADAPTIVE_RSSI = 0x01,
        DYNAMIC_MPU = 0x02,
        LQA = 0x03,
        CHANNEL_SCORING = 0x04
    }

    //Glasgow file StarcomCmds.H
    public enum STARCOM_ANTENNA_ALGORITHM_IDS : byte
    {
        /// <summary>
        /// STATIC is 0.
        /// </summary>
        STATIC = 0x00,
        TOGGLE_BASED_ON_RETRIES = 0x01
    }

    //Glasgow file StarcomCmds.H
    public enum STARCOM_ADAPTIVE_RSSI_ALGORITHM_IDS : byte
    {
        /// <summary>
        /// 0 means no adaptive algorithm is selected.
        /// </summary>
        NO_ADAPTIVE_ALGORITHM_SELECTED = 0x00,
        CHANGE_THRESHOLD_BASED_ON_RF_BAND_NOISE = 0x01
    }

    #endregion Algorithm Enhancement Enumertions

    #region Miscellaneous Enumerations

    /// <summary>
    /// Upper is 0, so it is the default.
    /// </summary>
    public enum SIDE_BAND : byte
    {
        Upper = 0x00,
        Lower = 0x01
    }

    /// <summary>
    /// There is no member with value 0, so default(LOGGING_STATE) and an uninitialised field are
    /// neither ENABLE nor DISABLE. Always set this value explicitly.
    /// </summary>
    public enum LOGGING_STATE : byte
    {
        ENABLE = 0x01,
        DISABLE = 0x02
    }

    /// <summary>
    /// The range is 1 to 10 with no zero member. default(STARCOM_MAX_RETRANS_RANGE) is 0, which has
    /// no name here, so set this field explicitly before passing it to SetMaxRetransmissions. A
    /// cast such as (STARCOM_MAX_RETRANS_RANGE)11 still compiles, so check numeric inputs against
    /// ONE..TEN before casting.
    /// </summary>
    public enum STARCOM_MAX_RETRANS_RANGE : byte
    {
        ONE = 1,
        TWO = 2,
        THREE = 3,
        FOUR = 4,
        FIVE = 5,
        SIX = 6,
        SEVEN = 7,
        EIGHT = 8,
        NINE = 9,
        TEN = 10
    }

    /// <summary>
    /// This enum holds two unrelated values: BROADCAST is an address, while SIZE_IN_BYTES is a
    /// length of 4, matching the width of the UInt32 address parameters. Never pass SIZE_IN_BYTES
    /// where an address is expected, because 4 is also a valid address value.
    /// </summary>
    public enum STARCOM_ADDRESS : UInt32
    {
        /// <summary>
        /// All 32 bits are set (0xffffffff). This is the same bit pattern as LOGIN_HANDLE.INVALID,
        /// so keep the two apart when both handles and addresses are uint.
        /// </summary>
        BROADCAST = 0xffffffff,
        SIZE_IN_BYTES = 4
    }

    public enum STARCOM_PARAMETER_IDS : byte
    {
        /// <summary>
        /// Codes run from 0x00 to 0x1a with no gaps; these byte values must match the device.
        /// </summary>
        MMP_Response_Timeout = 0x00,
        SNR_Window_Size = 0x01,
        RSSI_Threshold_Determination_Timeout = 0x02,
        Number_Maintenance_Attempts = 0x03,
        Aggressive_Maintenance_Period = 0x04,
        SNR_Antenna_Alg_Switch_Threshold = 0x05,
        Noise_Threshold_Adaptive_RSSI_Algorithm = 0x06,
        LQA_Wavg = 0x07,
        LQA_Wpeak = 0x08,
        Percentage_drop_to_select_new_alternate_chan = 0x09,
        Initial_Synchronization_Required = 0x0a,
        RSSI_Threshold_Stale_Timeout = 0x0b,
        HA_Dwell_Timeout = 0x0c,
        Connection_Recovery_Timeout = 0x0d,
        Remote_Node_Sync_Period_for_HA_find = 0x0e,
        Node_Discovery_CSMA_Timeout = 0x0f,
        Connection_Idle_Teardown_Timeout = 0x10,
        Connection_Coordination_Enabled = 0x11,
        ACK_Wait_Timeout = 0x12,
        CSMA_Timeout_1P = 0x13,
        Short_Preamble_Length = 0x14,
        Long_Preamble_Length = 0x15,
        MPU_Size = 0x16,
        Maximum_Retransmission_Attempts = 0x17,
        STARCOM_Sharc_Address = 0x18,
        Min_Accept_Time_Between_Signal_Levels_Per_Node = 0x19,
        Num_Of_Consecutive_ND_CSMA_Timeouts_To_Consider_Channel_Bad = 0x1a

    }

    /// <summary>
    /// The codes are not contiguous: 0x00 to 0x03 form one group and 100 to 103 form another. Code
    /// that loops over the range, or stores the codes in an array indexed by value, must handle the
    /// gap from 4 to 99.
    /// </summary>
    public enum NODE_DISCOVERY_PARAM_IDS : byte
    {
        NumberOfNDAttemptsPerNDSet = 0x00,
        AntennaToUse = 0x01,
        TimeToWaitForResponsesPerNDRequest = 0x02,
        PreambleLength = 0x03,
        /// <summary>
        /// The second group starts at 100, not at 4.
        /// </summary>
        NumberOfNDSets = 100,
        DiscoveredNodeAgeOutTime = 101,
        NodeDiscoverySetPeriod = 102,
        /// <summary>
        /// Invalid (103) marks the end of the second group and is not a settable parameter. Adding
        /// a new code after 102 means moving this sentinel.
        /// </summary>
        Invalid = 103
    }

    /// <summary>
    /// DISABLE is 0, so it is the default.
    /// </summary>
    public enum LQA_SCANNING_STATE : byte
    {
        DISABLE = 0x00,
        ENABLE = 0x01
    }

    /// <summary>
    /// ON is 0 and OFF is 1, the opposite of a bool-to-byte cast. Converting a bool with
    /// (RF_STATE)Convert.ToByte(flag) would switch the radio the wrong way.
    /// </summary>
    public enum RF_STATE : byte
    {
        ON = 0x00,
        OFF = 0x01
    }

    /// <summary>
    /// Current is 0, so it is the default.
    /// </summary>
    public enum RF_PROFILE : byte
    {
        Current = 0x00,
        Stored = 0X01,
    }


    /// <summary>
    /// Normal is 0, so the default is not a test mode.
    /// </summary>
    public enum MFG_TESTMODE : byte
    {
        Normal = 0,
        CW = 1,
        PatternTransmit = 2,
        Receive = 3,
        RandomTransmit = 4
    }

    /// <summary>
    /// The prefixes separate the continuous-wave and pattern transmit settings (CWPT) from the
    /// receive settings (RCV).
    /// </summary>
    public enum MFG_TESTCONFIG : byte
    {
        CWPT_Modulation_Index = 0x00,
        CWPT_TransmitPower = 0x01,
        RCV_RXAGC = 0x02,
        CWPT_TXPattern = 0x03,
        RCV_IntegrationTime = 0x04,
        RCV_NumberOfConversions = 0x05
    }

    /// <summary>
    /// Codes run from 0x00 to 0x05.
    /// </summary>
    public enum MFG_TESTOPERATIONAL: byte
    {
        CalibrationDataAvailable = 0x00,
        TestModeState = 0x01,
        RSSI = 0x02,
        ModulationIndex = 0x03,
        TransmitPower = 0x04,
        RX_AGC = 0x05
    }

    /// <summary>
    /// Invalid (0x04) is a sentinel value, not a mode that can be selected.
    /// </summary>
    public enum PROGRAMMER_MODES : byte
    {
        /// <summary>
        /// CommunicationsMode is 0, so it is the default.
        /// </summary>
        CommunicationsMode  = 0x00,
        AlterationMode      = 0x01,
        ManufacturingTestMode=0x02,
        SnifferMode         = 0x03,
        Invalid             = 0x04
    }

    /// <summary>
    /// Only Ready (0x00) means initialisation is complete. The other two values mean initialisation
    /// is still running, and they differ only in whether any channels can be used yet.
    /// </summary>
    public enum PROGRAMMER_OPERATIONAL_STATUS : byte
    {
        Ready = 0x00,
        InitInProgress_NoChannelsAvailableForUse = 0x01,
        InitInProgress_SomeChannelsAvailable = 0x02
    }

    /// <summary>
    /// These are plain values, not bit flags. BOTH_LEDS is 3 and is not LEFT_LED | RIGHT_LED, which
    /// evaluates to 1 (RIGHT_LED).
    /// </summary>
    public enum LED_SIDE : byte
    {
        LEFT_LED = 0x00,
        RIGHT_LED = 0x01,
        POWER_LED = 0x02,
        BOTH_LEDS = 0x03
    }
    /// <summary>
    /// TOGGLE is 2; these are plain values, not flags.
    /// </summary>
    public enum LED_ACTIONS : byte
    {
        TURN_OFF = 0x00,
        TURN_ON = 0x01,
        TOGGLE = 0x02
    }
    /// <summary>
    /// Login returns a plain uint, so a failed login is detected by comparing the result with
    /// (uint)LOGIN_HANDLE.INVALID. That value is 0xffffffff, which is uint.MaxValue, so no valid
    /// handle can take it.
    /// </summary>
    public enum LOGIN_HANDLE : UInt32
    {
        INVALID = 0xffffffff
    }
    /// <summary>
    /// The values select reboot and non-reboot asserts, a thread monitor assert, and a hardware
    /// watchdog reboot.
    /// </summary>
    public enum SHARC_CRASH_TYPE : byte
    {
        AssertWithReboot = 0x00,
        AssertWithOutReboot = 0x01,
        ThreadMonitorAssert = 0x02,
        HwWatchDogReboot = 0x03
    }
    /// <summary>
    /// SIDE_BASED_MODE is 0, so it is the default.
    /// </summary>
    public enum LED_OPERATIONAL_MODE : byte
    {
        SIDE_BASED_MODE = 0x00,
        PACKET_ACTIVITY_MODE = 0x01
    }

    /// <summary>
    /// Internal is 0.
    /// </summary>
    public enum MEMORY_STATISTICS : byte
    {
        Internal = 0x00,
        External = 0x01
    }

    /// <summary>
    /// Comm_SURF is 0 and LQA_SURF is 1.
    /// </summary>
    public enum SURF_ID : byte
    {
        Comm_SURF = 0x00,
        LQA_SURF = 0x01
    }

    /// <summary>
    /// Only TT_TUNE_PASS (0x00) means success. TT_TUNE_PENDING (0x0B) is not a failure code, and
    /// callers that treat every non-zero value as an error will misreport it. 0xFE and 0xFF sit at
    /// the top of the byte range, so new failure codes fit between 0x0C and 0xFD.
    /// </summary>
    public enum TRIMANDTUNERESULTCODES : byte
    {
        TT_TUNE_PASS = 0x00,
        TT_IREF_FAIL = 0x01,
        TT_VCO_AMP_FAIL = 0x02,
        TT_SAR_VCO_FREQ_TXOFF_FAIL = 0x03,
        TT_SAR_VCO_FREQ_TXON_FAIL = 0x04,
        TT_SAR_VCO_FREQ_RXON_FAIL = 0x05,
        TT_PEAK_DET_OFFSET_FAIL = 0x06,
        TT_ANT_TUNE_FAIL = 0x07,
        TT_LNA_LOAD_TUNE_FAIL = 0x08,
        TT_IF_FILTER_FM_DET_GAUS_FAIL = 0x09,
        TT_DYN_RSSI_FAIL = 0x0A,
        TT_TUNE_PENDING = 0x0B,
        TT_UNKNOWN_FAIL = 0xFE,
        /// <summary>
        /// 0xFF means no trim and tune has been run on the channel. This matters when ChangeChannel
        /// is called with FullTrimAndTune false, because that path assumes an earlier successful
        /// tune.
        /// </summary>
        TT_CHANNEL_NEVER_TUNED = 0xFF
    }

    #endregion Miscellaneous Enumerations

    #endregion Enumerates that pertain to the Sharc2SDK and SHARC solution
    #endregion Enumeration Definitions
}
