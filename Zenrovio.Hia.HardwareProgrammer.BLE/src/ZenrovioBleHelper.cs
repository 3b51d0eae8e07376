using BLEInterfaces;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer;
#pragma warning disable 1591

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
	public static class ZenrovioBleHelper
	{
		public static BLECharacteristic<byte[]> GetCharacteristicFromUUID(BLEUUID bleUUID)
		{
			return new BLECharacteristic<byte[]>(bleUUID);
		}

		/// <summary>
		/// These are the manufacturer-data bytes, kept in the order in which they appear in
		/// packets.
		/// </summary>
		public static byte[] ZENROVIO_MANUFACTURER_DATA_VALUE { get; private set; } = new byte[] { 0xBA, 0x00 };

		// LSB -> MSB order is [251, 52, 155, 95] as would be in bluetooth packets
		public static BLEUUID UUID_DIS_HARDWAREVERSION = new BLEUUID(new byte[] { 0xfb, 0x34, 0x9b, 0x5f, 0x80, 0x00, 0x00, 0x80, 0x00, 0x10, 0x00, 0x00, 0x27, 0x2a, 0x00, 0x00 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 70, 175, 225, 17, 234, 212, 238, 150, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_VERSIONS = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x46, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0xee, 0x96, 0x6c, 0x89 });

		// LSB -> MSB order is [58, 84, 111, 221, 2, 183, 168, 171, 142, 70, 2, 155, 8, 98, 251, 96] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_BATTERY_LEVEL = new BLEUUID(new byte[] { 0x3a, 0x54, 0x6f, 0xdd, 0x02, 0xb7, 0xa8, 0xab, 0x8e, 0x46, 0x02, 0x9b, 0x08, 0x62, 0xfb, 0x60 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 71, 175, 225, 17, 234, 212, 32, 151, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_BATTERY_LEVEL_LEGACY = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x47, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0x20, 0x97, 0x6c, 0x89 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 72, 175, 225, 17, 234, 212, 72, 151, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_AUDIO_CONFIG = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x48, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0x48, 0x97, 0x6c, 0x89 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 74, 175, 225, 17, 234, 212, 142, 151, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_MEM_SELECTION = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x4a, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0x8e, 0x97, 0x6c, 0x89 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 82, 175, 225, 17, 234, 212, 186, 152, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_HA_INFO = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x52, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0xba, 0x98, 0x6c, 0x89 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 75, 175, 225, 17, 234, 212, 182, 151, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_SSI_CMD_NEXT = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x4b, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0xb6, 0x97, 0x6c, 0x89 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 76, 175, 225, 17, 234, 212, 222, 151, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_SSI_CMD_LAST = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x4c, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0xde, 0x97, 0x6c, 0x89 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 79, 175, 225, 17, 234, 212, 76, 152, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_FW_TEST_CMD = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x4f, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0x4c, 0x98, 0x6c, 0x89 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 83, 175, 225, 17, 234, 212, 226, 152, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_ACTIVE_STREAM_IND = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x53, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0xe2, 0x98, 0x6c, 0x89 });

		// LSB -> MSB order is [193, 142, 184, 230, 129, 22, 214, 185, 228, 17, 17, 215, 218, 9, 71, 84] as would be in bluetooth packets
		public static BLEUUID UUID_SCATTERNET_SERVICE = new BLEUUID(new byte[] { 0xc1, 0x8e, 0xb8, 0xe6, 0x81, 0x16, 0xd6, 0xb9, 0xe4, 0x11, 0x11, 0xd7, 0xda, 0x09, 0x47, 0x54 });

		// LSB -> MSB order is [67, 167, 254, 53, 176, 88, 69, 175, 225, 17, 234, 212, 24, 149, 108, 137] as would be in bluetooth packets
		public static BLEUUID UUID_SHIP_SERVICE = new BLEUUID(new byte[] { 0x43, 0xa7, 0xfe, 0x35, 0xb0, 0x58, 0x45, 0xaf, 0xe1, 0x11, 0xea, 0xd4, 0x18, 0x95, 0x6c, 0x89 });
	}
}

namespace BLEInterfaces
{
	public static class BLEAidConnectionExtensions
	{
		/// <summary>
		/// Send passes true to ExchangeHearingAidData and returns the reply. Transmit passes false
		/// and discards any result. Send and Transmit differ only in this flag.
		/// </summary>
		public static byte[] Send(this BLEAidConnection aid, BLECharacteristic<byte[]> ssiNext, BLECharacteristic<byte[]> ssiLast, byte[] data)
		{
			return aid.ExchangeHearingAidData(ssiNext, ssiLast, data, true);
		}

		public static void Transmit(this BLEAidConnection aid, BLECharacteristic<byte[]> ssiNext, BLECharacteristic<byte[]> ssiLast, byte[] data)
		{
			aid.ExchangeHearingAidData(ssiNext, ssiLast, data, false);
		}
	}
}
