/*
 * Wraps a locally constructed firmware protocol so that memory reads, writes, checksum checks and
 * real-time data go to a remote host over a ClientChannel. Most IFirmwareProtocol members forward
 * straight to the wrapped instance. When Optimize is on, the Read and Write overloads serialize
 * the instrument handle, memory type, block data, flags and the live physical memory window, and
 * send them to the host as a named request. They then deserialize the reply back into the same
 * block data and window objects. When Optimize is off, these calls go to the wrapped protocol
 * instead, which must also implement IRemoteableFirmwareProtocol. SetProgrammer supplies the
 * channel, and all remote paths need it to be set before they are called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.Remote;
using Zenrovio.Framework.Serialization;
using Zenrovio.Rpc;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Remote
{
    public sealed class RemoteableFirmwareProtocolAdapter<TFirmwareProtocol> : IFirmwareProtocol, IRemoteableFirmwareProtocol, IFirmwareDefinitionAppender
        where TFirmwareProtocol : IFirmwareProtocol, new()
    {
        /// <summary>
        /// Created through the new() constraint, so each adapter owns its own wrapped protocol; all
        /// forwarded calls and all non-optimized fallbacks go to this instance.
        /// </summary>
        private readonly IFirmwareProtocol _firmwareProtocol = new TFirmwareProtocol();
        /// <summary>
        /// Starts on, so Read and Write go to the host until Optimize is set to false.
        /// </summary>
        private bool _optimize = true;
        /// <summary>
        /// Used only by AppendToFirmwareDefinition; the Read, Write and checksum methods declare
        /// their own local constant of the same value, which shadows this one.
        /// </summary>
        private const int MaxPacketSize = 5000;

        #region IFirmwareProtocol
        public int ProtocolIdentifier
        {
            get => _firmwareProtocol.ProtocolIdentifier;
            set => _firmwareProtocol.ProtocolIdentifier = value;
        }

        /// <summary>
        /// The order matters: the wrapped protocol receives the programmer first, then the channel
        /// is taken from it. The programmer must be a RemoteProgrammer; otherwise the as-cast
        /// yields null and reading Channel throws NullReferenceException.
        /// </summary>
        public void SetProgrammer(IProgrammer programmer)
        {
            _firmwareProtocol.SetProgrammer(programmer);
            _programmer = programmer;
            ClientChannel = (_programmer as Zenrovio.Hia.HardwareProgrammer.Remote.RemoteProgrammer).Channel.ClientChannel;
        }

        private IProgrammer _programmer;
        IFirmwareMeasurements _measurementsAdapter;

        public MemoryTypeID GetIdentificationMemoryBlockId() => _firmwareProtocol.GetIdentificationMemoryBlockId();

        public bool GetStatus(ulong programmerChannel, InstrumentStatus statusType) => _firmwareProtocol.GetStatus(programmerChannel, statusType);
        public bool GetLastStatus(InstrumentStatus statusType) => _firmwareProtocol.GetLastStatus(statusType);
        public bool IsValidCommand(InstrumentCommand commandType) => _firmwareProtocol.IsValidCommand(commandType);

        public event EventHandler<ReadProgressEventArgs> ReadProgress;

        public IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle) => _firmwareProtocol.GetFirmwareCommands(instrumentHandle);

        /// <summary>
        /// Each call builds a new measurements adapter and overwrites the stored one; earlier
        /// adapters stay usable because they keep their own references.
        /// </summary>
        public IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle)
            => _measurementsAdapter = new RemoteableMeasurementsFirmwareAdapter(this, instrumentHandle);

        public void WaitForNotBusy(TimeSpan waitTime, TimeSpan pollingInterval) => _firmwareProtocol.WaitForNotBusy(waitTime, pollingInterval);

        public void StartDSP() => _firmwareProtocol.StartDSP();

        public void StopDSP() => _firmwareProtocol.StopDSP();

        public bool VerifyEEPROMisBootable(IFirmwareData fwDef) => _firmwareProtocol.VerifyEEPROMisBootable(fwDef);

        public bool VerifyEEPROMisBootable(IFirmwareData fwDef, UInt32 bootloaderAddr) => _firmwareProtocol.VerifyEEPROMisBootable(fwDef, bootloaderAddr);

        public bool VerifyEEPROMisBootable(IFirmwareData fwDef, UInt32 command, out UInt32 verifyStatus) => _firmwareProtocol.VerifyEEPROMisBootable(fwDef, command, out verifyStatus);

        public bool VerifyEEPROMisBootable(IFirmwareData fwDef, UInt32 bootloaderAddr, UInt32 pagedCodeAddr, out UInt32 verifyStatus) => _firmwareProtocol.VerifyEEPROMisBootable(fwDef, bootloaderAddr, pagedCodeAddr, out verifyStatus);

        public void ExecuteSubProgram(UInt32 subProgramEntryPoint) => _firmwareProtocol.ExecuteSubProgram(subProgramEntryPoint);

        public void ExecuteSubProgramWithoutResponse(UInt32 subProgramEntryPoint) => _firmwareProtocol.ExecuteSubProgramWithoutResponse(subProgramEntryPoint);

        public IFBCInitializationOrchestrator GetFBCInitializationFirmware() => _firmwareProtocol.GetFBCInitializationFirmware();

        public IREMOrchestrator GetREMOrchestrator() => _firmwareProtocol.GetREMOrchestrator();

        public void ApplyData(InstrumentHandle instrumentHandle, IMemoryBlockData memoryBlockData, PhysicalMemoryBlockCollectionNew liveMemoryBlocks, byte[] value)
        {
            _firmwareProtocol.ApplyData(instrumentHandle, memoryBlockData, liveMemoryBlocks, value);
        }

        /// <summary>
        /// These Read and Write overloads take FirmwareDefinition, MemoryBlockCollection or a read
        /// transaction and are not supported here. Callers must use the IFirmwareData,
        /// IMemoryBlockData or IMemoryBlockDataCollection overloads further down.
        /// </summary>
        public void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool WithVerify)
        {
            throw new NotSupportedException();
        }

        public void Read(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool WithVerify)
        {
            throw new NotSupportedException();
        }

        public void Read(InstrumentHandle instrumentHandle, IMemoryReadTransaction readTransaction, bool WithVerify)
        {
            throw new NotSupportedException();
        }

        public void Read(InstrumentHandle instrumentHandle, MemoryBlockCollection memoryBlocks, string memtype, bool WithVerify)
        {
            throw new NotSupportedException();
        }

        public void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, bool commit, bool verify)
        {
            throw new NotSupportedException();
        }

        public void Write(InstrumentHandle instrumentHandle, FirmwareDefinition firmwareDef, string memtype, bool commit, bool verify)
        {
            throw new NotSupportedException();
        }

        public void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, MemoryTypeID memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            throw new NotSupportedException();
        }

        public void Write(InstrumentHandle instrumentHandle, MemoryBlockCollection memCollection, string memtype, Dictionary<string, string> ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IRemoteableMeasurementsFirmware
        internal void ToggleRealTimeData(int channel, bool turnOn)
        {
            // Sends the channel number and the on/off flag to the host; the reply returned by
            // SendToHost is discarded.
            ClientChannel.SendToHost("ToggleRealTimeData", ClientChannel.Serialize(channel, turnOn));
        }

        internal double[] GetRealTimeData(int channel)
        {
            // The reply starts with a little-endian Int32 count followed by that many doubles. For
            // example, a count of 3 means 4 + 3 × 8 = 28 bytes, giving a three-element array; a
            // count of 0 gives an empty array.
            var stream = new BinaryReader(new MemoryStream(ClientChannel.SendToHost("GetRealtimeData", ClientChannel.Serialize(channel))));

            int length = stream.ReadInt32();
            var realTimeData = new double[length];
            for (int i = 0; i < length; i++)
                realTimeData[i] = stream.ReadDouble();

            return realTimeData;
        }

        /// <summary>
        /// Measurement adapter handed out by GetMeasurementsFirmware. Ordinary measurements come
        /// from the wrapped protocol's own measurements object, while the real-time toggle and data
        /// go through the outer adapter's channel to the host.
        /// </summary>
        private sealed class RemoteableMeasurementsFirmwareAdapter : IFirmwareMeasurements
        {
            const int MaxPacketSize = 7000;
            private readonly IFirmwareMeasurements _measurements;
            private readonly RemoteableFirmwareProtocolAdapter<TFirmwareProtocol> _protocol;
            private readonly ulong _programmerChannel;

            public RemoteableMeasurementsFirmwareAdapter(RemoteableFirmwareProtocolAdapter<TFirmwareProtocol> protocol, InstrumentHandle handle)
            {
                _protocol = protocol;
                // Goes through ActualUnderlyingProtocol rather than the outer adapter. Calling the
                // outer GetMeasurementsFirmware would construct another adapter of this class,
                // whose constructor would call it again without end.
                _measurements = _protocol.ActualUnderlyingProtocol.GetMeasurementsFirmware(handle);
                // Stored as ulong but narrowed to int when sent; in the default unchecked context
                // a value above int.MaxValue wraps to a negative number.
                _programmerChannel = handle.ProgrammerChannel;
            }

            #region IRemoteableMeasurementsFirmware
            public bool IsMeasurementSupported(FirmwareMeasurement measurement) => _measurements.IsMeasurementSupported(measurement);

            public IMeasurementData GetBroadbandInputPower() => _measurements.GetBroadbandInputPower();

            public IMeasurementData GetChannelLevels() => _measurements.GetChannelLevels();

            public IMeasurementData GetChannelNoiseManagementGains() => _measurements.GetChannelNoiseManagementGains();

            public IMeasurementData GetDynamicDirectionalMode() => _measurements.GetDynamicDirectionalMode();

            public IMeasurementData GetExpansionActiveFlags() => _measurements.GetExpansionActiveFlags();

            public IMeasurementData GetEnvironmentDetectFlags() => _measurements.GetEnvironmentDetectFlags();

            public IMeasurementData GetInputSpectrum() => _measurements.GetInputSpectrum();

            public IMeasurementData GetGainVector() => _measurements.GetGainVector();

            public IMeasurementData GetVCGain() => _measurements.GetVCGain();

            /// <summary>
            /// Only these two members cross the channel; every other measurement stays local.
            /// </summary>
            public void ToggleRealTimeData(bool turnOn) => _protocol.ToggleRealTimeData((int)_programmerChannel, turnOn);

            public double[] GetDigitalRealTimeData() => _protocol.GetRealTimeData((int)_programmerChannel);
            #endregion IRemoteableMeasurementsFirmware
            public IMeasurementData GetOutputLevels() => _measurements.GetOutputLevels();

            public IMeasurementData GetWirelessStats() => _measurements.GetWirelessStats();
        }
        #endregion IRemoteableMeasurementsFirmware

        static readonly ILog _log = LogManager.GetLogger("RemoteFirmwareProtocolAdapter");

        /// <summary>
        /// Always forwarded, even when Optimize is on; the cast throws InvalidCastException if
        /// TFirmwareProtocol does not implement IRemoteableFirmwareProtocol.
        /// </summary>
        public InstrumentHandle Identify(ulong programmerChannel) => ((IRemoteableFirmwareProtocol)_firmwareProtocol).Identify(programmerChannel);

        /// <summary>
        /// The optimized path finds or creates the block data for the memory type and serializes
        /// the live instrument window for that type. It sends both to the host as "Read_Protocol"
        /// and loads the host's reply into the same objects, so callers see the results in place.
        /// </summary>
        public void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool withVerify)
        {
            if (this.Optimize)
            {
                var memoryBlockData = firmwareDef.MemoryBlockCollection.CreateOrFind(memtype);
                // Cast with as, so a live collection of any other type gives null and the next
                // line throws.
                var liveMemoryBlocks = instrumentHandle.GetLiveInstrumentMemoryBlocks(firmwareDef) as PhysicalMemoryBlockCollectionNew;
                var addedRanges = liveMemoryBlocks.SerializePhysicalMemoryWindow(memtype);

                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memtype, memoryBlockData, withVerify, addedRanges);

                const int MaxPacketSize = 5000;
                // The reply holds two length-prefixed byte fields, which must be read in the order
                // the host wrote them: first the memory block data, then the physical memory
                // window.
                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Read_Protocol", buffer, MaxPacketSize));

                GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memoryBlockData);
                liveMemoryBlocks.DeserializePhysicalMemoryWindow(result.ReadBytes());
                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Read(instrumentHandle, firmwareDef, memtype, withVerify);
        }

        /// <summary>
        /// Same exchange as the MemoryTypeID overload; only memRange.MemoryTypeID reaches the host,
        /// so the request covers the whole block for that type rather than the range bounds.
        /// </summary>
        public void Read(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool withVerify)
        {
            if (this.Optimize)
            {
                var memoryBlockData = firmwareDef.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID);

                var liveMemoryBlocks = instrumentHandle.GetLiveInstrumentMemoryBlocks(firmwareDef) as PhysicalMemoryBlockCollectionNew;
                var addedRanges = liveMemoryBlocks.SerializePhysicalMemoryWindow(memRange.MemoryTypeID);

                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memRange.MemoryTypeID, memoryBlockData, withVerify, addedRanges);

                const int MaxPacketSize = 5000;
                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Read_Protocol", buffer, MaxPacketSize));

                GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memoryBlockData);
                liveMemoryBlocks.DeserializePhysicalMemoryWindow(result.ReadBytes());
                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Read(instrumentHandle, firmwareDef, memRange, withVerify);
        }

        /// <summary>
        /// The optimized path takes the memory type from the block's specification and fetches the
        /// live collection from the handle with a null definition. The liveInstrumentMemoryBanks
        /// argument is used only by the fallback.
        /// </summary>
        public void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData, IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks, bool WithVerify)
        {
            if (this.Optimize)
            {
                var memtype = memBlockData.MemoryBlockSpecification.MemoryType;
                var liveMemoryBlocks = instrumentHandle.GetLiveInstrumentMemoryBlocks(null) as PhysicalMemoryBlockCollectionNew;
                var addedRanges = liveMemoryBlocks.SerializePhysicalMemoryWindow(memtype);

                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memtype, memBlockData, WithVerify, addedRanges);

                const int MaxPacketSize = 5000;
                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Read_Protocol", buffer, MaxPacketSize));

                GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memBlockData);
                var memoryWindow = result.ReadBytes();
                liveMemoryBlocks.DeserializePhysicalMemoryWindow(memoryWindow);
                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Read(instrumentHandle, memBlockData, liveInstrumentMemoryBanks, WithVerify);
        }

        /// <summary>
        /// Same request and reply layout as the other Read overloads, with the block data found or
        /// created in the supplied collection.
        /// </summary>
        public void Read(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memoryBlocks, MemoryTypeID memtype, bool withVerify)
        {
            if (this.Optimize)
            {
                var memoryBlockData = memoryBlocks.CreateOrFind(memtype);
                var liveMemoryBlocks = instrumentHandle.GetLiveInstrumentMemoryBlocks(null) as PhysicalMemoryBlockCollectionNew;
                var addedRanges = liveMemoryBlocks.SerializePhysicalMemoryWindow(memtype);

                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memtype, memoryBlockData, withVerify, addedRanges);
                
                const int MaxPacketSize = 5000;
                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Read_Protocol", buffer, MaxPacketSize));

                GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memoryBlockData);
                var memoryWindow = result.ReadBytes();
                liveMemoryBlocks.DeserializePhysicalMemoryWindow(memoryWindow);
                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Read(instrumentHandle, memoryBlocks, memtype, withVerify);
        }

        /// <summary>
        /// On the optimized path the host decides the result, and throwOnChecksumFailure is passed
        /// only to the fallback. The request carries no live memory window, unlike Read and Write.
        /// </summary>
        public bool VerifyMemoryBlockChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memtype, bool throwOnChecksumFailure = true)
        {
            if (this.Optimize)
            {
                const int MaxPacketSize = 5000;
                var memoryBlockData = memCollection.CreateOrFind(memtype);

                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memtype, memoryBlockData);

                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("VerifyMemoryBlockChecksum", buffer, MaxPacketSize));

                // BitConverter.ToBoolean yields true when the first byte of the returned field is
                // non-zero.
                return BitConverter.ToBoolean(result.ReadBytes(), 0);
            }

            return ((IRemoteableFirmwareProtocol)_firmwareProtocol).VerifyMemoryBlockChecksum(instrumentHandle, memCollection, memtype, throwOnChecksumFailure);
        }

        /// <summary>
        /// Never remote: always runs on the wrapped protocol, whatever Optimize is set to.
        /// </summary>
        public bool VerifyMemoryChecksum(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryTypeID memoryTypeID, byte[] bufferBytes, int countWordsToIgnoreAtEnd = 0)
        {
            return _firmwareProtocol.VerifyMemoryChecksum(instrumentHandle, memCollection, memoryTypeID, bufferBytes, countWordsToIgnoreAtEnd);
        }

        /// <summary>
        /// Not supported by this adapter; always throws.
        /// </summary>
        public int CalcMemoryBlockChecksum(IMemoryBlockData memBlock, MemoryRange memRange)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The optimized path sends forceWrite as the caller passed it; the local fallback also
        /// passes it through.
        /// </summary>
        public void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false)
        {
            // The request carries commit, verify and forceWrite with the live window. The reply is
            // read back into the block data and then into the live window, matching the Read
            // layout.
            if (this.Optimize)
            {
                var memoryBlockData = firmwareData.MemoryBlockCollection.CreateOrFind(memtype);
                var liveMemoryBlocks = instrumentHandle.GetLiveInstrumentMemoryBlocks(null) as PhysicalMemoryBlockCollectionNew;

                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memtype, memoryBlockData, commit, verify, forceWrite, liveMemoryBlocks.SerializePhysicalMemoryWindow(memtype));

                const int MaxPacketSize = 5000;
                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Write_Protocol", buffer, MaxPacketSize));

                GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memoryBlockData);
                var memoryWindow = result.ReadBytes();
                liveMemoryBlocks.DeserializePhysicalMemoryWindow(memoryWindow);
                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Write(instrumentHandle, firmwareData, memtype, commit, verify, forceWrite);
        }

        /// <summary>
        /// The optimized path always sends commit as true and forceWrite as false; only verify
        /// comes from the caller, and only the range's memory type is used.
        /// </summary>
        public void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryRange memRange, bool verify)
        {
            if (this.Optimize)
            {
                var memoryBlockData = firmwareDef.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID);
                var liveMemoryBlocks = instrumentHandle.GetLiveInstrumentMemoryBlocks(null) as PhysicalMemoryBlockCollectionNew;
                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memRange.MemoryTypeID, memoryBlockData, true, verify, false, liveMemoryBlocks.SerializePhysicalMemoryWindow(memRange.MemoryTypeID));

                const int MaxPacketSize = 5000;
                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Write_Protocol", buffer, MaxPacketSize));

                GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memoryBlockData);
                var memoryWindow = result.ReadBytes();
                liveMemoryBlocks.DeserializePhysicalMemoryWindow(memoryWindow);
                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Write(instrumentHandle, firmwareDef, memRange, verify);
        }

        /// <summary>
        /// Unlike the other Write overloads, this one uses the caller's live collection rather than
        /// fetching one from the handle. It must be a PhysicalMemoryBlockCollectionNew for the
        /// optimized path; ramEepromMap is used only by the fallback.
        /// </summary>
        public void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, IPhysicalMemoryBlockCollection liveMemoryBlocks, MemoryTypeID memtype, IMemoryBlockMap ramEepromMap, bool commit, bool verify, bool forceWrite)
        {
            if (this.Optimize)
            {
                var memoryBlockData = memCollection.CreateOrFind(memtype);
                var liveRemoteMemBlocks = liveMemoryBlocks as PhysicalMemoryBlockCollectionNew;
                // Runs before the window is serialized, so whatever it records on the live
                // collection for this block goes into the request.
                liveRemoteMemBlocks.FindModifiedRanges(memoryBlockData);

                var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memtype, memoryBlockData, commit, verify, forceWrite, liveRemoteMemBlocks.SerializePhysicalMemoryWindow(memtype));

                const int MaxPacketSize = 5000;
                CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Write_Protocol", buffer, MaxPacketSize));

                GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memoryBlockData);
                var memoryWindow = result.ReadBytes();
                liveRemoteMemBlocks.DeserializePhysicalMemoryWindow(memoryWindow);
                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Write(instrumentHandle, memCollection, liveMemoryBlocks, memtype, ramEepromMap, commit, verify, forceWrite);
        }

        public void Write(InstrumentHandle instrumentHandle, IMemoryBlockDataCollection memCollection, MemoryRange[] memoryRanges, bool verify, bool forceWrite)
        {
            if (this.Optimize)
            {
                // Makes one host round trip per range, in array order, each with commit true; an
                // empty array sends nothing and returns.
                foreach (var memRange in memoryRanges)
                {
                    var memoryBlockData = memCollection.CreateOrFind(memRange.MemoryTypeID);
                    // Re-fetched on each pass, so every request is built from the live collection
                    // as the handle returns it at that point.
                    var liveMemoryBlocks = instrumentHandle.GetLiveInstrumentMemoryBlocks(null) as PhysicalMemoryBlockCollectionNew;
                    var buffer = this.ClientChannel.Serialize(instrumentHandle, (int)memRange.MemoryTypeID, memoryBlockData, true, verify, forceWrite, liveMemoryBlocks.SerializePhysicalMemoryWindow(memRange.MemoryTypeID));

                    const int MaxPacketSize = 5000;
                    CodedInputStream result = CodedInputStream.CreateInstance(this.ClientChannel.SendToHost("Write_Protocol", buffer, MaxPacketSize));

                    GpbSerializer.Deserialize(result.ReadBytes(), (IGpbSerializable)memoryBlockData);
                    var memoryWindow = result.ReadBytes();
                    liveMemoryBlocks.DeserializePhysicalMemoryWindow(memoryWindow);
                }

                return;
            }

            ((IRemoteableFirmwareProtocol)_firmwareProtocol).Write(instrumentHandle, memCollection, memoryRanges, verify, forceWrite);
        }

        /// <summary>
        /// The wireless and auto-execute members do nothing on this adapter, and nothing is
        /// forwarded to the wrapped protocol.
        /// </summary>
        public void DisableWirelessCommunication()
        {
        }

        public void EnableWireless(bool enable)
        {
        }

        public Boolean IsWirelessActive()
        {
            // Always reports wireless as inactive.
            return false;
        }

        public void EnableAutoExecute()
        {
        }

        /// <summary>
        /// The getter logs at Info on every read, and each optimized Read, Write and checksum call
        /// reads it once, so every such call writes a log line. The setter logs at Warn after
        /// storing the value.
        /// </summary>
        public bool Optimize
        {
            get { _log.Info(string.Format(CultureInfo.InvariantCulture, "Optimizations are turned {0}", _optimize ? "on" : "off")); return _optimize; }
            set { _optimize = value; _log.Warn(string.Format(CultureInfo.InvariantCulture, "Optimizations were turned {0}", _optimize ? "on" : "off")); }
        }

        #region IRemoteableFirmwareProtocol member
        /// <summary>
        /// Filled in by SetProgrammer or by the SetClientChannel extension, which finds this public
        /// property by name. It must be set before any optimized call, real-time data call or
        /// definition append.
        /// </summary>
        public ClientChannel ClientChannel { get; set; }
        #endregion IRemoteableFirmwareProtocol member

        /// <summary>
        /// Gives the nested measurements adapter the wrapped protocol directly, avoiding this
        /// adapter's own GetMeasurementsFirmware.
        /// </summary>
        internal IFirmwareProtocol ActualUnderlyingProtocol => _firmwareProtocol;

        void IFirmwareDefinitionAppender.AppendToFirmwareDefinition(InstrumentHandle instrumentHandle, IFirmwareData firmwareData, string fwDefName, string path)
        {
            // A null path falls back to the SDK configuration path; the same resolved path is used
            // locally and sent to the host, so both sides append from the same location.
            string configurationPath = path ?? Engineering.SDKAppSettings.EngineeringSDKConfigPath();
            // The local definition is appended first, and the host is then asked to append the
            // same definition name to its copy.
            FirmwareDataBuilder.AppendToFirmwareDefinition(firmwareData, fwDefName, configurationPath);
            ClientChannel.SendToHost("AppendToFirmwareDefinition", ClientChannel.Serialize(instrumentHandle, fwDefName, configurationPath), MaxPacketSize);
        }
    }
}
