/*
 * Short-press gesture fixed to position 1: syncing always moves it there, and no other adjustment
 * is linked to it.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using System;

    public class RoxoGestureShortPress : HIAGestureShortPress
    {
        public override Zenrovio.Hia.Audiology.Instrument.UserControlGesture GestureType
        {
            get
            {
                return UserControlGesture.PushButtonShortPress;
            }
        }

        /// <summary>
        /// The expected position is always 1, whatever the instrument holds. If the gesture is
        /// already there, an untrusted sync re-applies it only when Value differs from 1; otherwise
        /// a trusted sync moves it without writing parameters and an untrusted one uses the full
        /// setter.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double value = base.Value;
            int position = base.Position;
            double expectedValue = 1;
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
        /// Left empty, so choosing a position changes nothing beyond this adjustment.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Only position 1 is enabled, so the taper offers no other choice.
        /// </summary>
        protected override void SetEnabledStates()
        {
            bool[] flagArray = new bool[Enum.GetValues(typeof(UserControlFunction)).Length];
            flagArray[1] = true;
            base.Taper.EnabledStates = flagArray;
        }
    }
}
