/*
 * Pairs a firmware ParameterState with an acoustic flag and the memory type the parameter belongs
 * to.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud.Deserializer
{
    public class CurrentGenParameter
    {
        public CurrentGenParameter(string name, double value, int channel, bool isAcousticParameter, MemoryTypeID memoryTypeId)
        {
            // ParameterState takes channel before value, the reverse of this constructor's order,
            // so the two arguments are swapped here on purpose.
            ParameterState = new ParameterState(name, channel, value);
            IsAcousticParameter = isAcousticParameter;
            MemoryTypeId = memoryTypeId;
        }

        public ParameterState ParameterState { get; set; }
        public bool IsAcousticParameter { get; set; }
        public MemoryTypeID MemoryTypeId { get; set; }
    }
}
