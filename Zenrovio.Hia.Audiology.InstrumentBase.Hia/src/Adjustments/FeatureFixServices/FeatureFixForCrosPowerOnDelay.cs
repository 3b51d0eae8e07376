/*
 * Reports an error when the instrument is an NFMI receiver whose PowerOn adjustment is at any
 * position other than 0, and fixes it by setting that position to 0.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    internal class FeatureFixForCrosPowerOnDelay : IFeatureFixService
    {
        readonly IAudiologyInstrument _instrument;

        public FeatureFixForCrosPowerOnDelay(IAudiologyInstrument instrument)
        {
            _instrument = instrument;
        }
        public bool ErrorExists
        {
            get
            {
                // If the PowerOn adjustment is not an IPositionAdjustment, the cast gives null,
                // and the lifted comparison null != 0 is true.
                return _instrument.IsNFMIReceiver()
                    && (_instrument.Adjustments[AdjustmentNames.PowerOn] as IPositionAdjustment)?.Position != 0;
            }
        }

        public void FixProblem()
        {
            (_instrument.Adjustments[AdjustmentNames.PowerOn] as IPositionAdjustment).Position = 0;
        }
    }
}
