/*
 * Pairs a parameter identifier in audiology memory with one in register memory. The
 * single-argument constructor uses the same identifier for both sides.
 */
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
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
