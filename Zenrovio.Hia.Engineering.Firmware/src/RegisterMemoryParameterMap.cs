/*
 * Pairs the parameter identifier used for memory access with the one used for register access. The
 * single-argument constructor uses one identifier for both, and neither can change after
 * construction.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public class RegisterMemoryParameterMap
    {
        public RegisterMemoryParameterMap(ParamIdentifier commonParameter)
        {
            MemoryParameter = commonParameter;
            RegisterParameter = commonParameter;
        }

        public RegisterMemoryParameterMap(ParamIdentifier memoryParam, ParamIdentifier registerParam)
        {
            MemoryParameter = memoryParam;
            RegisterParameter = registerParam;
        }

        public ParamIdentifier MemoryParameter { get; private set; }
        public ParamIdentifier RegisterParameter { get; private set; }
    }
}
