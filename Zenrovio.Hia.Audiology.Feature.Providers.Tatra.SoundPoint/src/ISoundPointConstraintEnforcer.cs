/*
 * Declares a constraint step: Initialize binds parameter maps, a count and a memory block, then
 * Enforce turns raw parameters into constrained ones.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	public interface ISoundPointConstraintEnforcer
	{
		void Initialize(System.Collections.Generic.IList<RegisterMemoryParameterMap> parameterTypes, int parameterCount, MemoryTypeID memoryBlock);

		double[] Enforce(double[] rawParams);
	}
}
