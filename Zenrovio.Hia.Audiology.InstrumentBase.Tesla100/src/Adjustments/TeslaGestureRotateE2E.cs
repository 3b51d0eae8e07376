using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGestureRotateE2E : HIAGestureRotateE2E
    {
        /// <summary>
        /// A device that is part of a CROS or BiCROS system can never enable this linked setting.
        /// </summary>
        protected override bool CanBeEnabled
        {
            //E2E Rotate should always be disabled with Cros aids
            get { return ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly; }
        }

        /// <summary>
        /// Rewriting the rotate gesture's parameters here lets them pick the E2E or plain tapers
        /// according to this adjustment's new position.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            UpdateEnabledState();

            //TeslaGestureDigitalRotate needs to run this method to set parameters based on position. 
            //However, when new hearing aid is connected at first run, we need to set them in 
            //different order
            var gestureRotate = GestureAdjustment as TeslaGestureDigitalRotate;
            if (gestureRotate != null)
                gestureRotate.RefreshParameters();

            CalculateAndSetPerformanceString(Position);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //do nothing
        }
    }
}
