/*
 * Gives Leech a two-entry map that turns off AutomaticAdaptiveDirectionalityPlus and SelfLearning.
 * The definition is never read, so every Leech instrument gets the same result.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Definition
{
	public static partial class ProductFeatures
	{
		private static Dictionary<AudiologyFeature, bool> LeechFeatures(AudiologyInstrumentDefinition definition)
		{
			return new Dictionary<AudiologyFeature, bool>
			{
				{ AudiologyFeature.AutomaticAdaptiveDirectionalityPlus , false} ,
				{ AudiologyFeature.SelfLearning , false},
			};
		}
	}
}
