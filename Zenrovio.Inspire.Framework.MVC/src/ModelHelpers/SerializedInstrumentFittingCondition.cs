/*
 * Builds a simulated fitting condition around an instrument rebuilt from serialized data. It
 * starts the audiogram composer with the supplied audiogram, reports its source as loaded from the
 * office system, and takes the fitting formula from the instrument's fitting MDA.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    internal class SerializedInstrumentFittingCondition : SimulatedInstrumentFittingCondition
    {
        public SerializedInstrumentFittingCondition(IAudiologyInstrument ai,
                                                    Side side,
                                                    Audiogram audiogram,
                                                    AudiogramSource audiogramSource) : base(ai, side, new FittingAudiogramComposer())
        {
            // A Simulated audiogram source selects SimulationFitting; any other source selects
            // MixedOnSimulation.
            AudiogramComposer.StartLoadedFromOfficeSystemFittingScenario(side,
                                                                         ai,
                                                                         audiogram,
                                                                         audiogramSource == AudiogramSource.Simulated ? AudiogramMode.SimulationFitting : AudiogramMode.MixedOnSimulation);
        }

        /// <summary>
        /// The side is ignored; every side reports the same source.
        /// </summary>
        public override FittingInstrumentSource GetContextInitializeCondition(Side side)
        {
            return FittingInstrumentSource.LoadedFromOfficeSystem;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the instrument's fitting MDA is not
        /// IFittingMdaV1.
        /// </summary>
        public override FittingFormula GetFittingFormula(Side side)
        {
            return ((IFittingMdaV1)GetAudiologyInstrument(side).FittingMDA).FittingFormula;
        }
    }
}
