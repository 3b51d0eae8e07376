using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// One instrument found by a firmware protocol: the programmer and programmer channel it is
    /// reached through, its firmware configuration, the protocol that talks to it and what is known
    /// of its memory. Two handles are equal when programmer, channel and firmware configuration are
    /// equal, so a handle identified again for the same instrument finds the entries of the first.
    /// </summary>
    public class InstrumentHandle : IGpbSerializable
    {
        private const int VersionField = 1;
        private const int CurrentVersion = 1;
        private const int ProgrammerField = 2;
        private const int ProgrammerChannelField = 3;
        private const int FirmwareConfigField = 4;

        private PhysicalMemoryBlockCollectionNew m_LiveMemoryBlocks;

        public ProgrammerHandle Programmer { get; set; }

        public ulong ProgrammerChannel { get; set; }

        public FirmwareConfig FirmwareConfig { get; set; }

        /// <summary>
        /// Set by FirmwareProgrammer.Detect; not part of the handle's identity and not serialized.
        /// </summary>
        public IFirmwareProtocol FirmwareProtocol { get; set; }

        /// <summary>
        /// What is known of the instrument's memory. The instrument has one image, whichever block
        /// or firmware data is about to be read or written.
        /// </summary>
        public IPhysicalMemoryBlockCollection GetLiveInstrumentMemoryBlocks()
        {
            if (m_LiveMemoryBlocks == null)
            {
                m_LiveMemoryBlocks = new PhysicalMemoryBlockCollectionNew();
            }
            return m_LiveMemoryBlocks;
        }

        /// <param name="memoryData">The memory block or firmware data about to be accessed (may be null).</param>
        public IPhysicalMemoryBlockCollection GetLiveInstrumentMemoryBlocks(object memoryData)
        {
            return GetLiveInstrumentMemoryBlocks();
        }

        public override bool Equals(object obj)
        {
            InstrumentHandle other = obj as InstrumentHandle;
            if ((object)other == null)
            {
                return false;
            }
            return ProgrammerChannel == other.ProgrammerChannel &&
                   Programmer == other.Programmer &&
                   FirmwareConfig == other.FirmwareConfig;
        }

        /// <summary>
        /// Only the channel, which is set before the handle is used as a key.
        /// </summary>
        public override int GetHashCode()
        {
            return ProgrammerChannel.GetHashCode();
        }

        public static bool operator ==(InstrumentHandle handle1, InstrumentHandle handle2)
        {
            if ((object)handle1 == null)
            {
                return (object)handle2 == null;
            }
            return handle1.Equals(handle2);
        }

        public static bool operator !=(InstrumentHandle handle1, InstrumentHandle handle2)
        {
            return !(handle1 == handle2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Channel={0}, {1}, Firmware={2}",
                ProgrammerChannel,
                Programmer != null ? Programmer.ShortIDString() : "Programmer=None",
                FirmwareConfig != null ? FirmwareConfig.ToShortString() : "None");
        }

        #region IGpbSerializable

        public int ComputeSize()
        {
            int size = CodedOutputStream.ComputeInt32Size(VersionField, CurrentVersion);
            if (Programmer != null)
            {
                size += CodedOutputStream.ComputeObjectSize(ProgrammerField, Programmer);
            }
            size += CodedOutputStream.ComputeBytesSize(ProgrammerChannelField, BitConverter.GetBytes(ProgrammerChannel));
            if (FirmwareConfig != null)
            {
                size += CodedOutputStream.ComputeStringSize(FirmwareConfigField, FirmwareConfig.Serialize());
            }
            return size;
        }

        public void Serialize(CodedOutputStream stream)
        {
            stream.WriteInt32(VersionField, CurrentVersion);
            if (Programmer != null)
            {
                stream.WriteObject(ProgrammerField, Programmer);
            }
            stream.WriteBytes(ProgrammerChannelField, BitConverter.GetBytes(ProgrammerChannel));
            if (FirmwareConfig != null)
            {
                stream.WriteString(FirmwareConfigField, FirmwareConfig.Serialize());
            }
        }

        public void BeginDeserialize(CodedInputStream stream)
        {
            stream.BeginDeserialize(new DeserializeFieldHandler(DeserializeField));
        }

        public void DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            switch (fieldNumber)
            {
                case VersionField:
                    if (stream.ReadInt32() != CurrentVersion)
                    {
                        throw new EngineeringException("InstrumentHandle.DeserializeField: Version Mismatch");
                    }
                    break;
                case ProgrammerField:
                    Programmer = stream.ReadObject(new ProgrammerHandle(ProgrammerType.Undefined));
                    break;
                case ProgrammerChannelField:
                    ProgrammerChannel = BitConverter.ToUInt64(stream.ReadBytes(), 0);
                    break;
                case FirmwareConfigField:
                    FirmwareConfig = FirmwareConfig.Deserialize(stream.ReadString());
                    break;
            }
        }

        public void EndDeserialize()
        {
        }

        #endregion
    }

    /// <summary>
    /// The instruments found by FirmwareProgrammer.Detect.
    /// </summary>
    public class InstrumentHandles : List<InstrumentHandle>
    {
    }
}
