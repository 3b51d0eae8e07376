/*
 * Reports a control switch error only when the definition supports the StreamingUserPresetRocker
 * circuit feature. Checking and fixing are otherwise the same as the base service.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.SwapFitFixServices
{
    internal class SwapFitFixUserControlSwitchService_RockerOnly : SwapFitFixUserControlSwitchService
    {
        private IAudiologyInstrument _instrument;
        public SwapFitFixUserControlSwitchService_RockerOnly(IAudiologyInstrument instrument) : base(instrument)
        {
            _instrument = instrument;
        }

        /// <summary>
        /// `new` hides rather than overrides, so a reference typed as the base class still calls
        /// the base ErrorExists.
        /// </summary>
        new public bool ErrorExists
        {
            get
            {
                // The && short-circuits, so without the rocker feature no firmware values are
                // read.
                return _instrument.Definition.SupportsCircuitFeature(CircuitFeatures.StreamingUserPresetRocker) && base.ErrorExists;
            }
        }
    }
}
