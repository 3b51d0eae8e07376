/*
 * Keeps an analog rotate gesture in step with the AnalogSwitchFeatureIds value in UserControl
 * memory, mapping positions to values through a taper loaded in OnParentSet. Syncing reads that
 * value back, finds its position and moves either without parameter writes (trusted) or through
 * SetPositionInternally. On a position change, SetParametersBasedOnPosition writes the value for
 * the current position. When the gesture becomes a volume control,
 * ChangeThingsThatAffectOtherAdjustments disables volume on the other gestures, resets the soft
 * keypad indicator, adjusts reserve gain and refreshes related enabled states. Only the Disabled
 * and Volume positions are enabled.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGestureAnalogRotate : HIAGestureRotate
    {
        /// <summary>
        /// Maps positions to AnalogSwitchFeatureIds values; it stays null until OnParentSet loads
        /// it, so the parent must be set before syncing or writing parameters.
        /// </summary>
        private Taper _analogSwitchTaper;

        public override UserControlGesture GestureType
        {
            get { return UserControlGesture.AnalogRotate; }
        }

        protected override string E2EAdjustmentName
        {
            get { return string.Empty; }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // Value is captured before any move, so a stored value that differs from it but maps
            // to the same position can still be detected below.
            var oldValue = Value;
            double newValue =
                ParentHIAInstrument.GetParamValue(MemoryTypeID.UserControl, ParamIdentifier.AnalogSwitchFeatureIds);
            var oldPosition = Position;
            var newPosition = _analogSwitchTaper.FindPositionForValue(newValue);
            try
            {
                // The flag is cleared in finally, so an exception during the move cannot leave the
                // adjustment marked as mid-sync.
                InMiddleOfSynchOperation = true;
                if (oldPosition == newPosition)
                {
                    // Same position but a different stored value, outside a trusted sync, raises a
                    // change attempt whose old and new positions are equal, so the position-change
                    // handlers run without the position moving.
                    if (!trusted && oldValue != newValue)
                    {
                        var e = new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition);
                        OnSetPositionInternally(e);
                    }
                }
                else
                {
                    // A trusted sync takes the read value as is: the position moves without
                    // parameter writes, and the performance string is set here for the new
                    // position.
                    if (trusted)
                    {
                        SetPositionInternallyWithoutParameterChanges(newPosition);
                        CalculateAndSetPerformanceString(newPosition);
                    }
                    else
                    {
                        SetPositionInternally(newPosition);
                    }
                }
            }
            finally
            {
                InMiddleOfSynchOperation = false;
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetParametersBasedOnPosition();
        }

        /// <summary>
        /// Uses the current Position rather than an event's NewPosition, then refreshes the
        /// performance string for it.
        /// </summary>
        private void SetParametersBasedOnPosition()
        {
            ParentHIAInstrument.SetParamValue(MemoryTypeID.UserControl, ParamIdentifier.AnalogSwitchFeatureIds,
                _analogSwitchTaper[Position]);
            CalculateAndSetPerformanceString(Position);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // When the new function is a volume control, two fixed values are written into
            // HI500OptimizedBlock1 first.
            if (PositionAsUserControlFunction.IsVolumeControl())
            {
                ParentHIAInstrument.SetParamValue(MemoryTypeID.HI500OptimizedBlock1, ParamIdentifier.Data12, 31);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.HI500OptimizedBlock1, ParamIdentifier.Data17, 1);
            }

            var softKeypadAudioControlIndicator = ParentInstrument.Adjustments["DTMFVolumeControlEnabled"];
            var reserveGainForDRVCAdjustment = (HIAReserveGainForDRVCAdjustment)ParentInstrument.Adjustments["ReserveGain"];
            if (softKeypadAudioControlIndicator != null && PositionAsUserControlFunction.IsVolumeControl())
            {
                // Computed before the loop further down disables the other gestures' volume
                // functions, so it reflects the assignments as they stood before this change.
                var isOtherVolumeControlActive = ParentInstrument.UserControlManager.GestureAdjustments.Any(g =>
                                                             g.GestureType != UserControlGesture.AnalogRotate &&
                                                             g.PositionAsUserControlFunction.IsVolumeControl());
                // Reserve gain moves to the taper index of DetermineDesiredReserveGain only when
                // the soft keypad indicator is at 0, the reserve gain adjustment exists and no
                // other gesture controls volume; otherwise an existing reserve gain adjustment is
                // only disabled. Either way the indicator is then set to 0.
                if (softKeypadAudioControlIndicator.Position == 0 &&
                    reserveGainForDRVCAdjustment != null &&
                    !isOtherVolumeControlActive)
                {
                    var desiredReserveGain = CommonAdjustmentFunctions.DetermineDesiredReserveGain(ParentInstrument);
                    var newPosition = reserveGainForDRVCAdjustment.Taper.IndexOf(desiredReserveGain);
                    reserveGainForDRVCAdjustment.Enable(false);
                    ((HIAInstrumentAdjustmentBase)reserveGainForDRVCAdjustment).SetPositionInternally(newPosition);
                }
                else if (reserveGainForDRVCAdjustment != null)
                {
                    reserveGainForDRVCAdjustment.Enable(false);
                }

                softKeypadAudioControlIndicator.Position = 0;
            }

            if (PositionAsUserControlFunction.IsVolumeControl())
            {
                // Leaves this gesture as the only volume control among the gesture adjustments.
                ParentInstrument.UserControlManager.GestureAdjustments
                                .Where(a => a.GestureType != UserControlGesture.AnalogRotate && a.PositionAsUserControlFunction.IsVolumeControl())
                                .ForEach(a =>
                                {
                                    a.PositionAsUserControlFunction = UserControlFunction.Disabled;
                                });
            }

            // Refreshes the attenuation limit's enabled state, if that adjustment exists, after
            // the volume assignments above.
            if (((ParentHIAInstrument as AudiologyInstrumentBase).Adjustments["VolumeControlAttenuationLimit"] != null))
            {
                ((HIAVolumeControlAttenuationLimitAdjustment)
                    (ParentHIAInstrument as AudiologyInstrumentBase).Adjustments["VolumeControlAttenuationLimit"])
                    .RefreshEnabledState();
            }

            // The old position is read as a UserControlFunction, so positions equal function
            // values; indicators are recalculated only when the volume or tinnitus classification
            // flips, for example Disabled to Volume, not Volume to Volume.
            if (((UserControlFunction)e.OldPosition).IsVolumeControl() != PositionAsUserControlFunction.IsVolumeControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
            }
            if (((UserControlFunction)e.OldPosition).IsTinnitusLevelControl() != PositionAsUserControlFunction.IsTinnitusLevelControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(ParentInstrument, true);
            }
        }

        protected override void OnParentSet()
        {
            // The main taper is loaded by Name and the switch taper by Name plus a fixed suffix;
            // SetEnabledStates writes into Taper, so it runs after both loads.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name);
            _analogSwitchTaper =
                ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name + "AnalogSwitchFeatureIDs");
            SetEnabledStates();
            InMiddleOfSynchOperation = false;
        }

        protected override void SetEnabledStates()
        {
            // Sized by the number of UserControlFunction values and indexed by each value cast to
            // int; every entry not set here stays false.
            bool[] enabledStateArray = new bool[System.Enum.GetValues(typeof(UserControlFunction)).Length];
            // set array to default values
            enabledStateArray[(int)UserControlFunction.Disabled] = true;

            enabledStateArray[(int)UserControlFunction.Volume] = true;

            // set the array on the audiogram
            Taper.EnabledStates = enabledStateArray;
        }
    }
}
