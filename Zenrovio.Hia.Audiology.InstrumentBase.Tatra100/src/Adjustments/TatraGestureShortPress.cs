using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// Push-button short press of the Tatra families. The position is a UserControlFunction; its
    /// value is written to the push-button configuration parameter that each family names.
    /// </summary>
    public abstract class TatraGestureShortPress : HIAGestureShortPress
    {
        public override UserControlGesture GestureType => UserControlGesture.PushButtonShortPress;

        /// <summary>
        /// Firmware parameter that holds the short-press function.
        /// </summary>
        protected abstract ParamIdentifier PushButtonConfigurationParameter { get; }

        protected override void OnParentSet()
        {
            // The Tatra taper lookups hold no gesture taper: one step per UserControlFunction,
            // whose value is the function itself, so the position follows the enum numbering.
            m_taper = new Taper(from UserControlFunction f in Enum.GetValues(typeof(UserControlFunction)) select (double)f);
            SetEnabledStates();
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double value = Value;
            double parameterValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.AudiologyMda, PushButtonConfigurationParameter);
            int oldPosition = Position;
            int newPosition = Taper.FindPositionForValue(parameterValue, 0);
            if (oldPosition == newPosition)
            {
                if (!trusted && value != parameterValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
            }
            else
            {
                SetPositionInternally(newPosition);
            }
            CalculateAndSetPerformanceString(newPosition);
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ParentHIAInstrument.SetParamValue(MemoryTypeID.AudiologyMda, PushButtonConfigurationParameter, 0, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }
    }
}
