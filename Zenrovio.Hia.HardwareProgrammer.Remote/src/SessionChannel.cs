/*
 * Exposes a hearing-aid programmer that runs on a remote host as a local object: each public
 * method packs its arguments into bytes, sends them under an operation name through one
 * ClientChannel, and decodes the reply. Scalars are packed with BitConverter in this machine's
 * byte order, strings as UTF-8, and structured arguments and replies as protocol-buffer messages.
 * InitializeChannel must run before any other call, because until then the channel field is null
 * and every call would throw NullReferenceException. Open, the protocol-based InitializeProtocol
 * and SetFrequency keep sending a matching "Continue" operation until the host replies true.
 * Dispose releases the channel and clears the field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;
using Google.ProtocolBuffers;
using log4net;
using Zenrovio.Hia.Engineering.Common.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.RemoteProgrammer.Protocol;
using Zenrovio.Rpc;
using Utilities = Zenrovio.Hia.Engineering.Common.Interfaces.Utilities;
using System.Net;
using Zenrovio.RemoteProgrammer.Protocol.Messages;
using System.Text;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// Every operation goes through the single channel field, so an instance works only between
    /// InitializeChannel and Dispose.
    /// </summary>
    internal class SessionChannel : ISessionChannel, IDisposable
    {
        /// <summary>
        /// Lets InitializeProtocol run its polling loop through delegate BeginInvoke/EndInvoke, as
        /// Open does with ThreadStart.
        /// </summary>
        private delegate void InitializeProtocolDelegate(ProtocolIdentifier protocolIdentifier);
        /// <summary>
        /// Used by SetFrequency in the same way as the delegate above.
        /// </summary>
        private delegate void SetFrequencyDelegate(byte FrequencyBandID);
        /// <summary>
        /// Null until InitializeChannel runs and again after Dispose.
        /// </summary>
        private ClientChannel _clientChannel;

        public SessionChannel()
        {
        }

        /// <summary>
        /// Returns the live channel, or null before InitializeChannel or after Dispose.
        /// </summary>
        public ClientChannel ClientChannel
        {
            get { return _clientChannel; }
        }

        public virtual void InitializeChannel(string address, string hostName)
        {
            // Kept outside the try so the finally block can check and dispose it.
            ClientChannel registrationClientChannel = null;

            try
            {
                registrationClientChannel = new ClientChannel("RegistrationChannel");
                _clientChannel = new ClientChannel(address, hostName, registrationClientChannel);
            }
            finally
            {
                // If the registration channel's constructor throws, the variable stays null and
                // nothing is disposed. Otherwise it is disposed here whether or not the session
                // channel's constructor succeeded.
                if (registrationClientChannel != null)
                    registrationClientChannel.Dispose();
            }
        }

        /// <summary>
        /// All interface methods will call this method which sends in the interface method name and it's
        /// info. the data byte[] can simply be converted from the original datatype of the call ie.
        /// boolean, int, etc.
        /// </summary>
        protected virtual byte[] Send(string operation, byte[] data)
        {
            // SendToHost routes to the host given to InitializeChannel, unlike the registration
            // channel, which uses SendToServer.
            return _clientChannel.SendToHost(operation, data);
        }

        public virtual double Ping()
        {
            // Returns the PingHost value unchanged.
            return _clientChannel.PingHost();
        }

        public virtual void CloseProgrammer()
        {
            // The timeout is saved so the finally block can put it back.
            int prevTimeout = _clientChannel.Timeout;
            _clientChannel.Timeout = 0;

            try
            {
                // Only WebException and HostNotConnectedException are swallowed here. Any other
                // exception still propagates, and the finally block still restores the timeout.
                Send("CloseProgrammer", null);
            }
            catch (WebException)
            {
                // ignore web exception. querying the timeout after this call is made sometimes cause a 
                // faile web client call exception which can be ignored
            }
            catch (HostNotConnectedException)
            {
                // An exception is thrown when sending null data which is expected. There is no need to recast the exception.
            }
            finally
            {
                _clientChannel.Timeout = prevTimeout;
            }
        }

        public virtual int GetErrorCode()
        {
            // ToInt32 reads the first four bytes of the reply. It throws if the reply is null or
            // shorter than four bytes, as do the other BitConverter decodes in this class.
            return BitConverter.ToInt32(Send("GetErrorCode", null), 0);
        }

        public virtual int GetError()
        {
            return BitConverter.ToInt32(Send("GetError", null), 0);
        }

        public virtual bool GetInputData(int bufferOffset, int length, ref byte[] data)
        {
            // The caller's full buffer length is sent with the window, so the host can return a
            // reply laid out like the whole buffer.
            GetInputDataParams getInputDataParams = GetInputDataParams.Create(bufferOffset, length, data.Length);
            ReadResponse readData = ReadResponse.ParseFrom(Send("GetInputData", getInputDataParams.ToByteArray()));
            // Bytes are copied from the same offset in the reply as in the destination. For
            // example, bufferOffset 10 and length 4 copy reply bytes 10 to 13 into data[10..13].
            // If the reply is shorter than offset plus length, Array.Copy throws. The ref array is
            // filled in place and never reassigned.
            Array.Copy(readData.Data.ToByteArray(), bufferOffset, data, bufferOffset, length);
            return readData.ReturnValue;
        }

        public virtual void SetDeviceAddress(int address)
        {
            // The address goes out as four bytes in this machine's byte order.
            byte[] param = BitConverter.GetBytes(address);
            Send("SetDeviceAddress", param);
        }

        public virtual bool SetOutputData(int bufferOffset, int length, byte[] data)
        {
            SetOutputDataParams setOutputDataParams = SetOutputDataParams.Create(bufferOffset, length, data);
            // The reply is decoded as a bool from its first byte, where any nonzero value means
            // true.
            return BitConverter.ToBoolean(Send("SetOutputData", setOutputDataParams.ToByteArray()), 0);
        }

        public virtual bool SystemReset()
        {
            return BitConverter.ToBoolean(Send("SystemReset", null), 0);
        }

        public virtual void Open()
        {
            ThreadStart mthd = new ThreadStart(OpenInternal);
            // The open sequence runs on a thread-pool thread, but the caller blocks on the wait
            // handle, so Open still returns only after the sequence has finished.
            IAsyncResult result = mthd.BeginInvoke(null, null);
            result.AsyncWaitHandle.WaitOne();
            // EndInvoke rethrows on the calling thread any exception thrown inside OpenInternal.
            mthd.EndInvoke(result);
        }

        private void OpenInternal()
        {
            // A false reply means the open has not finished yet and must be driven by
            // OpenContinue.
            bool status = BitConverter.ToBoolean(Send("Open", null), 0);

            // The loop has no retry limit or delay. It ends only when the host reports true or
            // Send throws.
            while (!status)
            {
                byte[] bstatus = Send("OpenContinue", null);
                status = BitConverter.ToBoolean(bstatus, 0);
            }
        }

        public virtual void InitializeProtocol(ProtocolIdentifier protocol)
        {
            InitializeProtocolDelegate miep = new InitializeProtocolDelegate(InitializeProtocolInternal);
            // Same blocking pattern as Open: the loop runs on a pool thread, and EndInvoke
            // surfaces its exceptions to the caller.
            IAsyncResult result = miep.BeginInvoke(protocol, null, null);
            result.AsyncWaitHandle.WaitOne();
            miep.EndInvoke(result);
        }

        private void InitializeProtocolInternal(ProtocolIdentifier protocolIdentifier)
        {
            // The enum is widened to int, so four bytes are sent.
            byte[] param = BitConverter.GetBytes((int)protocolIdentifier);
            bool status = BitConverter.ToBoolean(Send("InitializeProtocol", param), 0);

            while (!status)
            {
                byte[] bstatus = Send("InitializeProtocolContinue", null);
                status = BitConverter.ToBoolean(bstatus, 0);
            }
        }

        public virtual ulong[] GetActiveChannels()
        {
            // The host replies with a protocol-buffer list. An empty list yields a zero-length
            // array.
            UlongArray resultAsUlongArray = UlongArray.ParseFrom(Send("GetActiveChannels", null));
            ulong[] activeChannels = new ulong[resultAsUlongArray.DataCount];

            for (int index = 0; index < resultAsUlongArray.DataCount; ++index)
            {
                activeChannels[index] = resultAsUlongArray.DataList[index];
            }

            return activeChannels;
        }

        public virtual string GetFirmwareVersion()
        {
            byte[] returnValue = Send("GetFirmwareVersion", null);
            // The reply is decoded as UTF-8. A null reply makes GetString throw
            // ArgumentNullException.
            return Encoding.UTF8.GetString(returnValue);      
        }

        public virtual string GetHardwareVersion()
        {
            byte[] returnValue = Send("GetHardwareVersion", null);
            return Encoding.UTF8.GetString(returnValue);
        }

        public virtual Dictionary<string, Version> GetProgrammerVersionInfo()
        {
            NameValuePairCollection pairCol = NameValuePairCollection.ParseFrom(Send("GetProgrammerVersionInfo", null));
            // The dictionary is presized to the pair count from the reply.
            Dictionary<string, Version> retVal = new Dictionary<string, Version>(pairCol.NameValuePairCount);
            
            foreach(NameValuePair pair in pairCol.NameValuePairList)
            {
                // Each value is parsed with new Version, so "1.2.3" becomes major 1, minor 2,
                // build 3. A malformed string throws, and a duplicate name makes Add throw
                // ArgumentException.
                retVal.Add(pair.Name, new Version(pair.Value));
            }

            return retVal;
        }

        public virtual string GetSerialNumber()
        {
            byte[] returnValue = Send("GetSerialNumber", null);
            return Encoding.UTF8.GetString(returnValue);
        }

        public virtual bool IsProgrammerConnected()
        {
            return BitConverter.ToBoolean(Send("IsProgrammerConnected", null), 0);
        }

        public virtual bool IsInstrumentConnected(ulong channel)
        {
            // A ulong channel goes out as eight bytes.
            byte[] param = BitConverter.GetBytes(channel);
            return BitConverter.ToBoolean(Send("IsInstrumentConnected", param), 0);
        }

        public virtual void PowerCycleInstrument(ulong channel)
        {
            byte[] param = BitConverter.GetBytes(channel);
            Send("PowerCycleInstrument", param);
        }

        public virtual void SetActiveChannel(ulong channel)
        {
            byte[] param = BitConverter.GetBytes(channel);
            Send("SetActiveChannel", param);
        }

        public virtual uint MaximumMessageLength()
        {
            return BitConverter.ToUInt32(Send("MaximumMessageLength", null), 0);
        }

        public virtual int Identify(ulong channel)
        {
            byte[] param = BitConverter.GetBytes(channel);
            return BitConverter.ToInt32(Send("Identify", param), 0);
        }

        /// <summary>
        /// This overload sends the operation "Initialize" with no payload and returns the first
        /// reply. It does not poll, unlike the overload that takes a ProtocolIdentifier.
        /// </summary>
        public virtual bool InitializeProtocol()
        {
            return BitConverter.ToBoolean(Send("Initialize", null), 0);
        }

        public virtual bool IsModeSupported(SSI_Modes mode)
        {
            byte[] param = BitConverter.GetBytes((int)mode);
            return BitConverter.ToBoolean(Send("IsModeSupported", param), 0);
        }        

        public virtual bool IsWirelessSSIExtSupported()
        {
            return BitConverter.ToBoolean(Send("IsWirelessSSIExtSupported", null), 0);
        }

        public virtual bool Read(int address, int length, int destOffset, ref byte[] data)
        {
            // Same offset-mirroring layout as GetInputData: the copy below takes reply bytes from
            // destOffset to destOffset + length.
            ReadParams readParams = ReadParams.Create(address, length, destOffset, data.Length);
            ReadResponse readData = ReadResponse.ParseFrom(Send("Read", readParams.ToByteArray()));
            Array.Copy(readData.Data.ToByteArray(), destOffset, data, destOffset, length);
            return readData.ReturnValue;
        }

        public virtual bool ReadMore(int length, int destOffset, ref byte[] data)
        {
            // Carries no address, so the host decides where this read continues from.
            ReadMoreParams readMoreParams = ReadMoreParams.Create(length, destOffset, data.Length);
            ReadResponse readData = ReadResponse.ParseFrom(Send("ReadMore", readMoreParams.ToByteArray()));
            Array.Copy(readData.Data.ToByteArray(), destOffset, data, destOffset, length);
            return readData.ReturnValue;
        }

        public virtual bool SendCommand(int commandType)
        {
            byte[] param = BitConverter.GetBytes(commandType);
            return BitConverter.ToBoolean(Send("SendCommand", param), 0);
        }

        public virtual bool Write(int address, int length, int sourceOffset, byte[] data)
        {
            WriteParams writeParams = WriteParams.Create(address, length, sourceOffset, data);
            return BitConverter.ToBoolean(Send("Write", writeParams.ToByteArray()), 0);
        }

        /// <summary>
        /// The caller's bytes become the payload as they are, with no offset, length or message
        /// wrapper.
        /// </summary>
        public virtual bool WriteData(byte[] data)
        {
            byte[] param = data;
            return BitConverter.ToBoolean(Send("WriteData", param), 0);
        }

        public virtual bool WriteWithRead(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData,
            int respLength, int respDataOffset, ref byte[] respData)
        {
            // The two WriteWithRead overloads go out under different operation names,
            // WriteWithRead1 and WriteWithRead2, so the host can tell them apart. Only the second
            // carries a separate readAddress.
            WriteWithReadParams1 readParams = 
                WriteWithReadParams1.Create(writeAddress, reqLength, reqDataOffset, reqData, 
                    respLength, respDataOffset, respData.Length);

            ReadResponse readData = ReadResponse.ParseFrom(Send("WriteWithRead1", readParams.ToByteArray()));
            Array.Copy(readData.Data.ToByteArray(), respDataOffset, respData, respDataOffset, respLength);
            return readData.ReturnValue;
        }

        public virtual bool WriteWithRead(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, 
            int readAddress, int respLength, int respDataOffset, ref byte[] respData)
        {
	        WriteWithReadParams2 readParams = 
                WriteWithReadParams2.Create(writeAddress, reqLength, reqDataOffset, reqData,
                    readAddress, respLength, respDataOffset, respData.Length);

            ReadResponse readData = ReadResponse.ParseFrom(Send("WriteWithRead2", readParams.ToByteArray()));
            Array.Copy(readData.Data.ToByteArray(), respDataOffset, respData, respDataOffset, respLength);
            return readData.ReturnValue;
        }

        public virtual bool WriteWithStatus(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, 
            int respDataOffset, ref byte[] respData)
        {
            WriteWithStatusParams writeParams = 
                WriteWithStatusParams.Create(writeAddress, reqLength, reqDataOffset, reqData,
                    respDataOffset, respData.Length);

            ReadResponse readData = ReadResponse.ParseFrom(Send("WriteWithStatus", writeParams.ToByteArray()));
            // This copy runs from respDataOffset to the end of respData instead of a given length.
            // For example, a 16-byte respData with offset 4 takes reply bytes 4 to 15, so the
            // reply must be at least 16 bytes long.
            Array.Copy(readData.Data.ToByteArray(), respDataOffset, respData, respDataOffset, respData.Length - respDataOffset);
            return readData.ReturnValue;
        }

        public virtual byte[] SendStatusCommandWithRead()
        {
            // The raw reply is returned without any decoding.
            return Send("SendStatusCommandWithRead", null);
        }

        #region Wireless SSI (Discovery/HearingAid)

        public virtual bool AreOtherSharcsDetected()
        {
            return BitConverter.ToBoolean(Send("AreOtherSharcsDetected", null), 0);
        }

        public virtual Dictionary<string, AidDiscoveryData> DiscoverAids(bool Flush)
        {
            // The flag is sent as a single byte.
            byte[] param = BitConverter.GetBytes(Flush);
            DiscoverAidsResults discData = DiscoverAidsResults.ParseFrom(Send("DiscoverAids", param));
            Dictionary<string, AidDiscoveryData> discDataDict = new Dictionary<string, AidDiscoveryData>(discData.DataCount);

            // Each entry is keyed by its Id, so a duplicate Id in the reply makes Add throw
            // ArgumentException.
            for (int index = 0; index < discData.DataCount; ++index)
            {
                // The counters from the message are narrowed in an unchecked context, which keeps
                // only the low bits. For example, a count of 300 cast to byte becomes 44.
                AidDiscoveryData adData = new AidDiscoveryData(discData.DataList[index].VendorData.ToByteArray());
                adData.LastChannelID = (ushort)discData.DataList[index].LastChannelId;
                adData.NumRespOnVertAntenna = (byte)discData.DataList[index].NumRespOnVertAntenna;
                adData.NumRespOnHorzAntenna = (byte)discData.DataList[index].NumRespOnHorizAntenna;
                adData.SelfAnnounced = discData.DataList[index].SelfAnnounced;
                adData.AvgSignalLevel = (byte)discData.DataList[index].AvgSignalLevel;
                adData.AvgNoiseLevel = (byte)discData.DataList[index].AvgNoiseLevel;
                adData.BatteryLevel = discData.DataList[index].BatteryLevel;
                adData.BatteryPercent = (byte)discData.DataList[index].BatteryPercent;
                adData.TimeSinceHeardFrom = (ushort)discData.DataList[index].TimeSinceHeardFrom;
                discDataDict.Add(discData.DataList[index].Id, adData);
            }

            return discDataDict;
        }

        public virtual void EnableDiscoveryAgeOut(bool enableAgeOut)
        {
            byte[] param = BitConverter.GetBytes(enableAgeOut);
            Send("EnableDiscoveryAgeOut", param);
        }

        public virtual ProgrammerChannel GetAssignedChannel(string Address)
        {
            // The address is sent as UTF-8 text. The eight-byte reply is cast straight to the
            // enum, with no check that the value is defined.
            byte[] param = Encoding.UTF8.GetBytes(Address);
            return (ProgrammerChannel)BitConverter.ToUInt64(Send("GetAssignedChannel", param), 0);
        }

        public virtual ushort[] GetAvailableDiscoveryChannels()
        {
            // This reuses the ulong list message, and each value is truncated to ushort, so 65536
            // would become 0.
            UlongArray data = UlongArray.ParseFrom(Send("GetAvailableDiscoveryChannels", null));
            ushort[] returndata = new ushort[data.DataCount];
            for (int i = 0; i < data.DataCount; ++i)
                returndata[i] = (ushort)data.DataList[i];
            return returndata;
        }

        public virtual ushort[] GetAvailableProgrammingChannels()
        {
            UlongArray data = UlongArray.ParseFrom(Send("GetAvailableProgrammingChannels", null));
            ushort[] returndata = new ushort[data.DataCount];

            for (int i = 0; i < data.DataCount; ++i)
                returndata[i] = (ushort)data.DataList[i];

            return returndata;
        }

        public virtual DiscoveryMode GetDiscoveryMode()
        {
            return (DiscoveryMode)BitConverter.ToInt32(Send("GetDiscoveryMode", null), 0);
        }

        public virtual byte GetFrequency()
        {
            // Four bytes are read as an int and only the low byte is kept.
            return (byte)BitConverter.ToInt32(Send("GetFrequency", null), 0);
        }

        public virtual uint GetHearingAidResponseWaitTime()
        {
            return BitConverter.ToUInt32(Send("GetHearingAidResponseWaitTime", null), 0);
        }

        public virtual XmlDocument GetProgrammerChannelData()
        {
            byte[] data = Send("GetProgrammerChannelData", null);
            return Utilities.Deserialize(Encoding.UTF8.GetString(data));
        }
        /// <summary>
        /// Unlike the methods around it, this one is not virtual, so subclasses cannot override it.
        /// The channel number goes out as two bytes.
        /// </summary>
        public XmlDocument GetProgrammerChannelDataByChannel(ushort channel)
        {
            byte[] param = BitConverter.GetBytes(channel);
            byte[] data = Send("GetProgrammerChannelDataByChannel", param);
            return Utilities.Deserialize(Encoding.UTF8.GetString(data));
        }


        public virtual void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, 
            out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, 
            out ushort WirelessChannel, out ushort AlternateChannelID, 
            out ushort BestDiscChannelID, out ushort LastTimeHeardFrom, out byte Antenna)
        {
            // The enum is widened to ulong, so eight bytes are sent.
            byte[] param = BitConverter.GetBytes((ulong)Channel);
            GetProgrammerChannelLevelsResponse res = GetProgrammerChannelLevelsResponse.ParseFrom(Send("GetProgrammerChannelLevels", param));

            // Each field is narrowed to its out type in an unchecked context. BatteryLevel is the
            // only value copied without a cast.
            SignalLevel = (byte)res.SignalLevel;
            NoiseLevel = (byte)res.NoiseLevel;
            BatteryLevel = res.BatteryLevel;
            BatteryPercent = (byte)res.BatteryPercent;
            WirelessChannel = (ushort)res.WirelessChannel;
            AlternateChannelID = (ushort)res.AlternateChannelId;
            BestDiscChannelID = (ushort)res.BestDiscChannelId;
            LastTimeHeardFrom = (ushort)res.LastTimeHeardFrom;
            Antenna = (byte)res.Antenna;
        }

        public virtual XmlDocument GetProgrammerWirelessStats()
        {
            byte[] data = Send("GetProgrammerWirelessStats", null);
            return Utilities.Deserialize(Encoding.UTF8.GetString(data));
        }


        public virtual string GetWirelessProtocolAddressFromChannel(ulong channel)
        {
            byte[] param = BitConverter.GetBytes(channel);
            // BitConverter.ToString formats the reply as hyphen-separated hex pairs such as
            // "0A-1B-2C" instead of decoding it as text.
            return BitConverter.ToString(Send("GetWirelessProtocolAddressFromChannel", param), 0);
        }

        public virtual bool IsDiscoveryAgeOutEnabled()
        {
            return BitConverter.ToBoolean(Send("IsDiscoveryAgeOutEnabled", null), 0);
        }

        public virtual void ResetProgrammerWirelessStats()
        {
            Send("ResetProgrammerWirelessStats", null);
        }

        public virtual void SetDiscoveryMode(DiscoveryMode discoveryMode)
        {
            byte[] param = BitConverter.GetBytes((int)discoveryMode);
            Send("SetDiscoveryMode", param);
        }

        public virtual void SetFrequency(byte FrequencyBandID)
        {
            SetFrequencyDelegate sfm = new SetFrequencyDelegate(SetFrequencyInternal);
            // The blocking call and polling loop follow the same pattern as Open.
            IAsyncResult result = sfm.BeginInvoke(FrequencyBandID, null, null);
            result.AsyncWaitHandle.WaitOne();
            sfm.EndInvoke(result);            
        }

        private void SetFrequencyInternal(byte FrequencyBandID)
        {
            // The byte is widened to int, so four bytes are sent, not one.
            byte[] param = BitConverter.GetBytes((int)FrequencyBandID);
            bool status = BitConverter.ToBoolean(Send("SetFrequency", param), 0);
            while (!status)
            {
                byte[] bstatus = Send("SetFrequencyContinue", null);
                status = BitConverter.ToBoolean(bstatus, 0);
            }
        }

        public virtual void SetHearingAidResponseWaitTime(uint HARespWaitTime)
        {
            byte[] param = BitConverter.GetBytes(HARespWaitTime);
            Send("SetHearingAidResponseWaitTime", param);
        }

        public virtual void SetProgrammerChannel(ProgrammerChannel Channel, string Address)
        {
            // The channel is widened to ulong and packed into the message together with the
            // address string.
            SetProgrammerChannelParams param = SetProgrammerChannelParams.Create((ulong)Channel, Address);
            Send("SetProgrammerChannel", param.ToByteArray());
        }

        public virtual void StartRemoteControlAddressCollection()
        {
            Send("StartRemoteControlAddressCollection", null);
        }

        public virtual uint StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress)
        {
            // One reply carries both the out flag and the return value.
            StopAndRetrieveRemoteControlAddressesResponse res = StopAndRetrieveRemoteControlAddressesResponse.ParseFrom(Send("StopAndRetrieveRemoteControlAddresses", null));
            IsWellKnownAddress = res.IsWellKnownAddress;
            return res.Result;
        }

        public virtual void StopOneConnection(string Address)
        {
            // The address must be a decimal integer string. int.Parse throws FormatException or
            // OverflowException before anything is sent. For example, "42" goes out as 2A 00 00 00
            // on a little-endian machine.
            byte[] param = BitConverter.GetBytes(int.Parse(Address, CultureInfo.InvariantCulture));
            Send("StopOneConnection", param);
        }

        public virtual void StopSession()
        {
            Send("StopSession", null);
        }

        public virtual bool IsLoggingEnabled()
        {
            return BitConverter.ToBoolean(Send("IsLoggingEnabled", null), 0);
        }

        public virtual ushort FirmwareLoggingLevel()
        {
            // Only the first two bytes of the reply are read, as a ushort.
            return BitConverter.ToUInt16(Send("FirmwareLoggingLevel", null), 0);
        }

        public virtual void EnableLogging(bool EnableLogging)
        {
            byte[] param = BitConverter.GetBytes(EnableLogging);
            // The EnableLogging overloads use the operation names EnableLogging1 and
            // EnableLogging2. This one sends a single bool byte.
            Send("EnableLogging1", param);
        }

        public virtual void EnableLogging(bool EnableLogging, ushort FirmwareLoggingLevel)
        {   
            // The second overload wraps both values in a protocol-buffer message.
            byte[] param = EnableLoggingParams.Create(EnableLogging, FirmwareLoggingLevel).ToByteArray();
            Send("EnableLogging2", param);
        }

        public virtual XmlDocument GetUSBWirelesssProgrammerConfiguration()
        {
            byte[] data = Send("GetUSBWirelesssProgrammerConfiguration", null);
            return Utilities.Deserialize(Encoding.UTF8.GetString(data));
        }

        public virtual void SetProtocolErrorControlMask(byte errorControlMask)
        {
            // The mask is widened to a four-byte int before sending.
            byte[] param = BitConverter.GetBytes((int)errorControlMask);
            Send("SetProtocolErrorControlMask", param);
        }

        #endregion
        #region IDisposable

        /// <summary>
        /// This method is implemented to call the base.Dispose() method nad not the overriden
        /// patterned method of .Dispose(bool... since the Persistent channel class is still sealed
        /// All it's services are directly derived from BaseRpcChannel which provides to pattern
        /// </summary>
        public virtual void Dispose()
        {
            // The channel is cleared after disposal, so a second Dispose does nothing. Any other
            // call afterwards throws NullReferenceException.
            if (_clientChannel != null)
            {
                _clientChannel.Dispose();
                _clientChannel = null;
            }
        }

        #endregion
    }
}
