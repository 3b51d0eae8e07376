/*
 * Holds a device's circuit features as a set and answers membership queries against it. The
 * constructor also adds the features implied by the ones it is given. InductionCoil brings
 * ProgrammableTelecoil, AutomaticTelecoil and AutomaticTelephoneResponse, and AutomaticTelecoil
 * brings AutomaticTelephoneResponse. Duplicates collapse in the set.
 */
namespace Zenrovio.Hia.Audiology.Definition
{
    using System.Collections.Generic;
    using System.Linq;

    public class CircuitDefinition
    {
        private HashSet<CircuitFeatures> circuitFeatures = new HashSet<CircuitFeatures>();

        public CircuitDefinition(IEnumerable<CircuitFeatures> features)
        {
            circuitFeatures = new HashSet<CircuitFeatures>(features);
            // Implications are read from the input list, not from the growing set. That is enough,
            // because InductionCoil already adds everything AutomaticTelecoil would.
            circuitFeatures.UnionWith(DependentCircuitFeatures(features));
        }

        public bool SupportsCoil
        {
            get
            {
                // Example: a device given only InductionCoil passes the first test, and one given
                // only ProgrammableTelecoil passes the third.
                if (SupportsCircuitFeature(CircuitFeatures.InductionCoil)
                || SupportsCircuitFeature(CircuitFeatures.AutomaticTelecoil)
                || SupportsCircuitFeature(CircuitFeatures.ProgrammableTelecoil))
                {
                    return true;
                }

                return false;
            }
        }

        private static IEnumerable<CircuitFeatures> DependentCircuitFeatures(IEnumerable<CircuitFeatures> features)
        {
            // Yields lazily, and the constructor's UnionWith enumerates it once.
            if (features.Contains(CircuitFeatures.AutomaticTelecoil))
            {
                yield return CircuitFeatures.AutomaticTelephoneResponse;
            }

            if (features.Contains(CircuitFeatures.InductionCoil))
            {
                yield return CircuitFeatures.ProgrammableTelecoil;
                yield return CircuitFeatures.AutomaticTelecoil;
                yield return CircuitFeatures.AutomaticTelephoneResponse;
            }
        }

        /// <summary>
        /// Method used by Core to determine if a device supports a given circuit feature.
        /// This method gets its answer directly from the DSP config.  
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public bool SupportsCircuitFeature(CircuitFeatures feature)
        {
            return circuitFeatures.Contains(feature);
        }
    }
}
