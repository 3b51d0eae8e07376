/*
 * Rotate gesture whose position is tied to the PhysicalVolumeControlEnabled adjustment: position 2
 * when that flag is 1, otherwise 0. Syncing moves the gesture to the position the flag implies,
 * and choosing a position writes the flag back.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using System;

    public class RoxoGestureRotate : HIAGestureRotate
    {
        public override Zenrovio.Hia.Audiology.Instrument.UserControlGesture GestureType
        {
            get
            {
                return UserControlGesture.AnalogRotate;
            }
        }

        /// <summary>
        /// At the expected position, an untrusted sync re-applies it only when Value differs.
        /// Anywhere else, a trusted sync moves the position without touching parameters and an
        /// untrusted one uses the full setter. The performance string is refreshed in every case.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double value = base.Value;
            int position = base.Position;
            int mapping = (base.ParentInstrument.Adjustments["PhysicalVolumeControlEnabled"] as IPositionAdjustment).Position;
            double expectedValue = (mapping == 1) ? 2 : 0;
            int expectedPosition = (int)expectedValue;
            if (position == expectedPosition)
            {
                if (!trusted && (value != expectedValue))
                {
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(position, expectedPosition, expectedPosition));
                }
            }
            else if (trusted)
            {
                base.SetPositionInternallyWithoutParameterChanges(expectedPosition);
            }
            else
            {
                this.SetPositionInternally(expectedPosition);
            }
            base.CalculateAndSetPerformanceString(expectedPosition);
        }

        /// <summary>
        /// Position 2 sets the flag to 1, and any other position sets it to 0.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            (this.ParentInstrument.Adjustments["PhysicalVolumeControlEnabled"] as IPositionAdjustment).Position = (e.NewPosition == 2) ? 1 : 0;
            base.CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Only positions 0 and 2 are enabled, and the array holds one entry per
        /// UserControlFunction value.
        /// </summary>
        protected override void SetEnabledStates()
        {
            bool[] flagArray = new bool[Enum.GetValues(typeof(UserControlFunction)).Length];
            flagArray[0] = true;
            flagArray[2] = true;
            base.Taper.EnabledStates = flagArray;
        }
    }
}
