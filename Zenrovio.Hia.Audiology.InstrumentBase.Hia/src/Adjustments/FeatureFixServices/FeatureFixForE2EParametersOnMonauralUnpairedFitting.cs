using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    /// <summary>
    /// Delegates the whole correction to E2ESynchronizer for monaural fittings. No error condition
    /// is defined here.
    /// </summary>
    class FeatureFixForE2EParametersOnMonauralUnpairedFitting : IFeatureFixService
    {
        readonly IAudiologyInstrument _instrument;

        public FeatureFixForE2EParametersOnMonauralUnpairedFitting(IAudiologyInstrument instrument)
        {
            _instrument = instrument;
        }
        /// <summary>
        /// Always true: the synchronizer decides per gesture what a monaural fitting needs.
        /// </summary>
        public bool ErrorExists
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public void FixProblem()
        {
            E2ESynchronizer.UpdateE2EAdjustmentsInMonauralFitting(_instrument);
        }
    }
}
