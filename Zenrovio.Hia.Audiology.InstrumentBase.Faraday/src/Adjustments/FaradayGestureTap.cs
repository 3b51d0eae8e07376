/*
 * Maps a user-control gesture tap to firmware parameters using two tapers: a plain one, and one
 * used while its E2E partner adjustment sits at a positive position. A position change writes the
 * tap value into every user-control memory block and sets the E2E enable flag. It then moves the
 * E2E partner, which in turn calls back RefreshParameters. Syncing runs the other way: it reads
 * the stored value and uses the two tapers to decide both the tap position and the E2E position.
 * The information provider supplies the name, parameter, memory blocks and gesture type.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayGestureTap : HIAGestureTap
    {
        /// <summary>
        /// Both tapers are loaded by SetTapers after the parent is set and stay null until then.
        /// </summary>
        private Taper _tapTaper;
        private Taper _tapTaperE2E;
        private ParamIdentifier _tapParameter;

        private GestureTapInformationProvider _gestureTapInformationProvider;

        public FaradayGestureTap(GestureTapInformationProvider gestureTapInformationProvider)
        {
            _gestureTapInformationProvider = gestureTapInformationProvider;
            _tapParameter = gestureTapInformationProvider.TapParameter;
            m_name = gestureTapInformationProvider.GestureName;
        }

        public override bool IsNFMITransmitterGesture => GestureType.IsNFMITransmitterGesture();
        public override UserControlGesture GestureType => _gestureTapInformationProvider.GestureType;

        protected override string E2EAdjustmentName => _gestureTapInformationProvider.E2EAdjustmentName;

        /// <summary>
        /// Reapplies the current position, with old, new and attempted positions all equal, so the
        /// tap value is rewritten from whichever taper now matches the E2E partner. Nothing happens
        /// without a partner.
        /// </summary>
        public void RefreshParameters()
        {
            if (E2EAdjustment != null)
            {
                ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(Position, Position, Position));
            }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double formerValue = Value;
            double currentValue = ParentHIAInstrument.GetParamValue(_gestureTapInformationProvider.PositionMemoryBlock, _tapParameter);
            int formerPosition = Position;
            // The stored value is located in both tapers. When the E2E taper gives the higher
            // position, the partner is set to 1 and that higher position wins. For example, a
            // value at position 0 in the plain taper and 3 in the E2E taper gives E2E position 1
            // and tap position 3.
            int newPositionE2E = _tapTaper.FindPositionForValue(currentValue);
            int newPositionWithE2E = _tapTaperE2E.FindPositionForValue(currentValue);

            //handle special case where position in EnvUserControl is metadata only. In this case, EnabledState is used,
            //And the active taper for this adjustment is now E2E because it is enabled after E2E gestures are enabled, etc.

            int E2EPosition = newPositionWithE2E > newPositionE2E ? 1 : 0;
            int newPosition = System.Math.Max(newPositionE2E, newPositionWithE2E);

            // The sync flag is cleared in finally so an exception cannot leave it set.
            try
            {
                InMiddleOfSynchOperation = true;

                // Better set the E2E E2E_Adjustment position first so that its enabled state will change before
                // Performance method will be called
                if (E2EAdjustment != null && E2EAdjustment.Position != E2EPosition)
                {
                    ((HIAAdjustmentBase)E2EAdjustment).SetPositionInternallyWithoutParameterChanges(E2EPosition);
                }

                // If the position is unchanged but the value changed and the call is untrusted,
                // parameters are still reapplied through a simulated position change.
                if (formerPosition != newPosition)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else if (!trusted && formerValue != currentValue)
                {
                    // Simulate being called with NewPosition and OldPosition being the same
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(formerPosition, newPosition, newPosition));
                }
            }
            finally
            {
                InMiddleOfSynchOperation = false;
            }

            CalculateAndSetPerformanceString(newPosition);
        }


        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // A missing partner makes the lifted comparison false, so the plain taper is used.
            var tapTaper = E2EAdjustment?.Position > 0 ? _tapTaperE2E : _tapTaper;
            _gestureTapInformationProvider.UserControlMemoryBlocks.ForEach(memoryType =>
            ParentHIAInstrument.SetParamValue(
                memoryType,
                _tapParameter,
                tapTaper[Position]));

            // The enable flag is 0 at position 0 and 1 at any higher position.
            ParentHIAInstrument.SetParamValue(
                    MemoryTypeID.EnvE2E,
                    ParamIdentifier.P_UC_CFI_ENABLE,
                    System.Math.Min(Position, 1));

            CommonAdjustmentFunctions.UpdateE2EParametersForODATUserControl(ParentHIAInstrument);
            CalculateAndSetPerformanceString(Position);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Change the position of our E2E member
            // This will in turn call the performance function
            if (E2EAdjustment != null)
            {
                // The partner goes to 1 only when the selected function is eligible for E2E and
                // the instrument is not an NFMI receiver.
                E2EAdjustment.Position = PositionAsUserControlFunction.IsEligibleForE2E() && !(ParentHIAInstrument.IsNFMIReceiver()) ? 1 : 0;
                E2EAdjustment.UpdateEnabledState();
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            SetTapers();
        }

        protected override void SetEnabledStates()
        {
            // Slots not set below stay false, so those functions are disabled. Disabled is always
            // allowed, and every other listed function is blocked for NFMI transmitter gestures.
            var enabledStates = new bool[System.Enum.GetValues(typeof(UserControlFunction)).Length];
            enabledStates[(int)UserControlFunction.Disabled] = true;
            enabledStates[(int)UserControlFunction.NFMITransceiverPickUp] = !IsNFMITransmitterGesture;
            enabledStates[(int)UserControlFunction.PersonalVoiceAssistant] = !IsNFMITransmitterGesture && ParentInstrument.Has(AudiologyFeature.PersonalVoiceAssistant);
            enabledStates[(int)UserControlFunction.OLIVE] = !IsNFMITransmitterGesture && ParentInstrument.Has(AudiologyFeature.ON_EAR_SPEECH_ASSESSMENT);
            Taper.EnabledStates = enabledStates;
        }


        private void SetTapers()
        {
            _tapTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "Parameter");
            _tapTaperE2E = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "ParameterWithE2E");
        }
    }
}
