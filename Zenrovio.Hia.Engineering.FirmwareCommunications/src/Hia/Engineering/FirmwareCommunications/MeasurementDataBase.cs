/*
 * Holds the latest values of one kind of real-time instrument measurement as a fixed-size array of
 * doubles indexed by channel. The abstract base casts the protocol it is given to the PECS command
 * interface and sizes the array once. Each concrete subclass implements Refresh to fetch values
 * through that interface and store them with SetData. Readers then use GetData, ChannelCount or
 * enumeration. The typed subclasses here only fix the reported measurement kind and, for three
 * single-value kinds, a channel count of one.
 */
using System.Collections;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// One real-time measurement of an instrument: Refresh asks the protocol for the values and
    /// keeps them in m_data, one entry per channel (key).
    /// </summary>
    public abstract class MeasurementDataBase : IMeasurementData
    {
        /// <summary>
        /// Protected limits for subclasses; the constructor does not compare channelCount against
        /// any of them.
        /// </summary>
        protected const int MaxNumInstruments = 2;
        protected const int MaxNumberOfChannels = 12;
        protected const int MaxNumberOfChannelInputLevels = 8;
        protected const int MaxNumberOfDSPBands = 16;
        protected const int MaxNumberOfActiveFlags = 12;

        protected IPecsFirmwareProtocol m_PECSFirmwareProtocol;
        /// <summary>
        /// Its length is fixed by the constructor and equals the channel count; entries stay 0.0
        /// until SetData writes them.
        /// </summary>
        protected double[] m_data;

        /// <summary>
        /// channelCount sizes the array: zero gives an empty array on which every GetData throws,
        /// and a negative value makes the allocation throw. maxInstruments is not stored.
        /// </summary>
        protected MeasurementDataBase(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount)
        {
            // A protocol without PECS commands leaves this null, so Refresh then fails.
            m_PECSFirmwareProtocol = firmwareProtocol as IPecsFirmwareProtocol;
            m_data = new double[channelCount];
        }

        public abstract FirmwareMeasurementDataType Type { get; }

        public int Version { get { return 1; } }

        public int ChannelCount { get { return m_data.Length; } }

        /// <summary>
        /// Indexes the array directly, so a key outside 0 to ChannelCount - 1 throws
        /// IndexOutOfRangeException; the value is whatever was last stored for that key.
        /// </summary>
        public double GetData(int key)
        {
            return m_data[key];
        }

        /// <summary>
        /// Protected so that only subclasses can write values; the same bounds as GetData apply.
        /// </summary>
        protected void SetData(int key, double value)
        {
            m_data[key] = value;
        }

        /// <summary>
        /// Each subclass supplies the protocol exchange that fills the array; this base class
        /// defines none.
        /// </summary>
        public abstract void Refresh();

        /// <summary>
        /// Non-generic enumeration of the array in key order, with each value boxed as a double,
        /// for use with foreach.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_data.GetEnumerator();
        }
    }

    public abstract class BroadbandPower : MeasurementDataBase
    {
        /// <summary>
        /// Fixes the channel count at 1, so only key 0 is valid; DynamicDirectionalMode and
        /// VolumeControlGain do the same.
        /// </summary>
        protected BroadbandPower(IFirmwareProtocol firmwareProtocol, int maxInstruments) : base(firmwareProtocol, maxInstruments, 1) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.BroadbandPower; } }
    }

    public abstract class ChannelInputLevels : MeasurementDataBase
    {
        /// <summary>
        /// Passes channelCount through unchanged. The other six classes here whose constructors
        /// take channelCount do the same and differ only in the Type they report.
        /// </summary>
        protected ChannelInputLevels(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount) : base(firmwareProtocol, maxInstruments, channelCount) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.ChannelInputLevels; } }
    }

    public abstract class ChannelNoiseManagementGains : MeasurementDataBase
    {
        protected ChannelNoiseManagementGains(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount) : base(firmwareProtocol, maxInstruments, channelCount) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.ChannelNoiseManagementGains; } }
    }

    public abstract class ChannelOutputLevels : MeasurementDataBase
    {
        protected ChannelOutputLevels(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount) : base(firmwareProtocol, maxInstruments, channelCount) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.ChannelOutputLevels; } }
    }

    public abstract class DSPBandLevels : MeasurementDataBase
    {
        protected DSPBandLevels(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount) : base(firmwareProtocol, maxInstruments, channelCount) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.DSPBandLevels; } }
    }

    public abstract class DynamicDirectionalMode : MeasurementDataBase
    {
        protected DynamicDirectionalMode(IFirmwareProtocol firmwareProtocol, int maxInstruments) : base(firmwareProtocol, maxInstruments, 1) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.DynamicDirectionalMode; } }
    }

    public abstract class EnvironmentDetectFlags : MeasurementDataBase
    {
        protected EnvironmentDetectFlags(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount) : base(firmwareProtocol, maxInstruments, channelCount) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.EnvironmentDetectFlags; } }
    }

    public abstract class ExpansionActiveFlags : MeasurementDataBase
    {
        protected ExpansionActiveFlags(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount) : base(firmwareProtocol, maxInstruments, channelCount) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.ExpansionActiveFlags; } }
    }

    public abstract class GainVector : MeasurementDataBase
    {
        protected GainVector(IFirmwareProtocol firmwareProtocol, int maxInstruments, int channelCount) : base(firmwareProtocol, maxInstruments, channelCount) { }
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.GainVector; } }
    }

    public abstract class VolumeControlGain : MeasurementDataBase
    {
        protected VolumeControlGain(IFirmwareProtocol firmwareProtocol, int maxInstruments) : base(firmwareProtocol, maxInstruments, 1) { }
        /// <summary>
        /// Reports the VCGain member of the enum rather than a member named after the class.
        /// </summary>
        public override FirmwareMeasurementDataType Type { get { return FirmwareMeasurementDataType.VCGain; } }
    }
}
