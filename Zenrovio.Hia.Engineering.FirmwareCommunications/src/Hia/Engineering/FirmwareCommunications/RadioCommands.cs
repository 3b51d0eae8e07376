/*
 * Declares RF test and control: the sub-opcodes of a radio command, and an interface to query
 * support, run constant-wave, trim-and-tune, bit-error-rate and RSSI tests, and switch wireless on
 * or off.
 */
using System;

using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// Explicit codes 0x00 to 0x0A with no gaps; the BER group takes 0x01 to 0x04 and the
    /// constant-wave pair 0x05 and 0x06.
    /// </summary>
    public enum RadioCommand: int
    {
        RF_TrimAndTune = 0x00,

        RF_ADV_BER_Transmit = 0x01,
        RF_ADV_BER_Receive = 0x02,
        RF_ADV_BER_Echo = 0x03,
        RF_ADV_BER_Stop = 0x04,

        RF_TimedConstantWave = 0x05,
        RF_ConstantWaveStop = 0x06,

        RF_GetCapabilities = 0x07,
        RF_EnableWireless = 0x08,
        RF_RSSI_Test = 0x09,
        RF_IsWirelessActive = 0x0A,

    };

    public interface IRadioCommands
    {
        bool IsRadioCommandSupported(RadioCommand command);

        void StartConstantWave(int TimeInMs);
        void StopConstantWave();

        /// <summary>
        /// One overload takes the A and M dividers and a trim value, the other only a channel
        /// number; both return an int.
        /// </summary>
        int ChannelTrimAndTune(int A_Divider, int M_Divider, int Trim);

        int ChannelTrimAndTune(int Channel);

        void StartTransmitBitErrorRate(int PacketCount, int DataType);
        void StartReceiveBitErrorRate(int PacketCount, int DataType);
        void StartEchoBitErrorRate();
        void StopBitErrorRate();

        void EnableWireless(bool enable);
        bool IsWirelessActive();

        /// <summary>
        /// A read-only int, narrower than the 64-bit capability words in the Faraday and Tatra
        /// constants.
        /// </summary>
        int RFCapabilitiesFlags { get; }

        UInt32 RF_RSSI_Test();
    }
}
