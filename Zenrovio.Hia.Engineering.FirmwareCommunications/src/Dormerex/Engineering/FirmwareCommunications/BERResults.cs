/*
 * Value type that carries one set of results as plain fields: short readings, uint counters such
 * as BitsInError and BitsInTotal, accumulated values, and one byte, with no logic of its own.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public struct BERResults
    {
        public short ResultCount;
        public short InitialSyncDelta;
        public short InitialCarrierFrequencyOffset;
        public short TransmitPower;
        public short CTuning;
        public short RTuning;
        public uint BitsInError;
        public uint BitsInTotal;
        public uint InaGainAccumulated;
        public uint NB_RSSI_MON_ACC_Integrated;
        public uint NB_RSSI_MON_ACC_Count;
        public short PacketErrorRate;
        public byte GainRefNB;
    }
}
