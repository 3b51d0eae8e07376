/*
 * Plain value record of one stored parameter setting: its memory type, parameter identifier,
 * channel index and numeric value.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	public struct SavedPositions
	{
		public MemoryTypeID memory;
		public ParamIdentifier paramID;
		public int channel;
		public double value;
	}
}
