/*
 * Detects and clears binaural noise reduction left switched on in an instrument whose definition
 * supports the feature but whose IsE2EPairAddressValid check fails. ErrorExists tests that
 * condition across all memories, and FixProblem sets the adjustment's position to 0 in every
 * memory that has it.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForBNROnMonauralUnpairedFitting : IFeatureFixService
    {
        readonly IAudiologyInstrument _instrument;

        public FeatureFixForBNROnMonauralUnpairedFitting(IAudiologyInstrument instrument)
        {
            _instrument = instrument;
        }

        /// <summary>
        /// Determines whether a bug in an instrument exists
        /// </summary>
        public bool ErrorExists
        {
            get
            {
                // Both conditions must hold, so an instrument without the feature or with a valid
                // pair address reports no error without any memory being read.
                if (_instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction) &&
                    !_instrument.IsE2EPairAddressValid())
                {
                    // A memory without the adjustment gives null, and null > 0 is false, so such
                    // memories never count as in error.
                    var memInError = _instrument.GetAllMemories().Any(
                        mem => mem.Adjustments["BinauralNoiseReductionEnabled"]?.Position > 0);

                    return memInError;
                }

                return false;
            }
        }

        public void FixProblem()
        {
            foreach (var mem in _instrument.GetAllMemories())
            {
                var bnrAdjustment = (IBinauralNoiseReductionAdjustment)mem.Adjustments["BinauralNoiseReductionEnabled"];
                if (bnrAdjustment != null)
                {
                    bnrAdjustment.SetPositionInternally(0);
                    bnrAdjustment.RefreshEnabledState();
                }
            }
        }
    }
}
