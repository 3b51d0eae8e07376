/*
 * Adds one step when the ear-to-ear phone streaming mode changes: after the base class has updated
 * the other adjustments, the ear-to-ear memories enable adjustment is updated from the parent
 * instrument.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayEarToEarPhoneStreamingModeAdjustment : HIAEarToEarPhoneStreamingMode
    {
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectOtherAdjustments(e);

            CommonAdjustmentFunctions.UpdateEarToEarMemoriesEnableAdjustment(m_parentInstrument);
        }
    }
}
