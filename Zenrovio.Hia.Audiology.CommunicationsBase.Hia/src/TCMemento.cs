/*
 * Holds one parameter value together with the memory type, channel and parameter identifier that
 * locate it in firmware memory.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public class TCMemento
    {
        public MemoryTypeID MemoryTypeID { get; set; }
        public int Channel { get; set; }
        public double Value { get; set; }
        public ParamIdentifier ParamIdentifier { get; set; }
    }
}
