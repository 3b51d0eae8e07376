/*
 * Supplies the tinnitus stimulus generator and frequency parameters as the feature's parameter
 * set, with both further arguments zero, and ignores savedParametersOnly.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	public class SoundPointTinnitusFeatureController : SoundPointFeatureControllerBase
	{
		protected override IEnumerable<ParameterState> GetFeatureParameterSets(bool savedParametersOnly = false)
		{
			yield return new ParameterState(ParamIdentifier.TinnitusMemoryStimulusGenerator, 0, 0);
			yield return new ParameterState(ParamIdentifier.TinnitusMemoryFrequency, 0, 0);
		}
	}
}
