/*
 * Drives the E2E partner of a gesture tap. It can be enabled only on a hearing-aid-only instrument
 * whose gesture function is eligible for E2E and is not OLIVE, and each position change refreshes
 * its enabled state and the gesture's tap parameters.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayGestureTapE2E : HIAGestureTapE2E
    {
        private GestureTapE2EInformationProvider _gestureTapE2EInformationProvider;

        public FaradayGestureTapE2E(GestureTapE2EInformationProvider gestureTapE2EInformationProvider)
        {
            _gestureTapE2EInformationProvider = gestureTapE2EInformationProvider;
            m_name = gestureTapE2EInformationProvider.Name;
        }

        protected override string GestureAdjustmentName => _gestureTapE2EInformationProvider.GestureAdjustmentName;

        protected override bool CanBeEnabled
        {
            get
            {
                return ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly &&
                       GestureAdjustment.PositionAsUserControlFunction.IsEligibleForE2E() &&
                       GestureAdjustment.PositionAsUserControlFunction != UserControlFunction.OLIVE;
            }

        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The enabled state is updated first. The gesture is then refreshed only when it is a
            // FaradayGestureTap, so it rewrites its tap value from the taper matching this
            // position.
            UpdateEnabledState();

            (GestureAdjustment as FaradayGestureTap)?.RefreshParameters();
            CalculateAndSetPerformanceString(Position);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }
    }
}
