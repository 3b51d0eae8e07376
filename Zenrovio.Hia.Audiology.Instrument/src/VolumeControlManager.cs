/*
 * Answers volume-control questions about one IAudiologyInstrument by reading its circuit and
 * audiology feature flags and looking up named adjustments on every access; the only stored state
 * is the registered adjustment list and the enabled flags. The gain adjustment comes from a
 * fallback chain of adjustment names. Its taper, enabled states and current value give the current
 * maximum and minimum, the reserve gain and the distance from the bottom. Step size and step count
 * come from the range, attenuation-limit or cap-switch adjustments, and they feed the usable-step
 * counts and the AvailableVCPositions classification. The enabled flags change only when
 * RefreshIsAnyVolumeControlEnabled runs, so it has to be called after registrations or adjustment
 * changes for them to be current.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class VolumeControlManager
    {
        /// <summary>
        /// Source of feature definitions, the adjustment table looked up by name, and the user
        /// control manager. Every property reads it live, so results always follow the instrument's
        /// current state.
        /// </summary>
        private readonly IAudiologyInstrument _Instrument;
        /// <summary>
        /// Backing field for IsAnyVolumeControlEnabled. It starts false, and only
        /// RefreshIsAnyVolumeControlEnabled changes it.
        /// </summary>
        private bool m_isAnyVolumeControlEnabled;

        /// <summary>
        /// Filled by RegisterVolumeControlEnabledAdjustment and scanned by IsEarLevelControl and
        /// RefreshIsAnyVolumeControlEnabled. Duplicates are kept, and nothing is ever removed.
        /// </summary>
        private List<IUserControlEnabledAdjustment> _adjustmentsThatAffectReserveGain = new List<IUserControlEnabledAdjustment>();

        /// <summary>
        /// The instrument is not null-checked here. AvailableVCPositions is the only member that
        /// tests for a null one; every other member dereferences it directly.
        /// </summary>
        public VolumeControlManager(IAudiologyInstrument instrument)
        {
            _Instrument = instrument;
        }

        /// <summary>
        /// Registering does not refresh the enabled flags, so RefreshIsAnyVolumeControlEnabled must
        /// run afterwards for the new adjustment to count.
        /// </summary>
        public void RegisterVolumeControlEnabledAdjustment(IUserControlEnabledAdjustment adjustment)
        {
            if (adjustment == null)
            {
                throw new ArgumentNullException("adjustment");
            }

            _adjustmentsThatAffectReserveGain.Add(adjustment);
        }

        /// <summary>
        /// The registered list is checked first, and the user control manager is asked only when no
        /// registered adjustment reports an ear-level control.
        /// </summary>
        public bool IsEarLevelControl()
        {
            return _adjustmentsThatAffectReserveGain.Any(userControlEnabledAdjustment => userControlEnabledAdjustment != null
                && userControlEnabledAdjustment.IsEarLevelControl)
                || _Instrument.UserControlManager.CouldVolumeControlBeEnabledOnEar;
        }

        /// <summary>
        /// Circuit features are tested in a fixed priority order and the first match wins, so an
        /// instrument with both ConstantVC and CapSwitchVolumeControl reports Digital. RemoteOnly
        /// is an audiology feature and is returned only when no circuit feature matched.
        /// </summary>
        public PhysicalVolumeControlType VolumeControlType
        {
            get
            {
                if (_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.ConstantVC))
                {
                    return PhysicalVolumeControlType.Digital;
                }
                if (_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.CapSwitchVolumeControl))
                {
                    return PhysicalVolumeControlType.CapSwitch;
                }
                if (_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.EnableVolumeControl))
                {
                    return PhysicalVolumeControlType.Analog;
                }
                if (_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.GestureBasedVolumeControlSupported))
                {
                    return PhysicalVolumeControlType.PushButton;
                }
                if (_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.CapSwitchNearFarVolumeSupported)
                    || _Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.CapSwitchSingleSensor))
                {
                    return PhysicalVolumeControlType.SingleCapSwitch;
                }
                if (_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.RockerSwitch))
                {
                    return PhysicalVolumeControlType.RockerSwitch;
                }
                if (_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RemoteControlOnlySupported))
                {
                    return PhysicalVolumeControlType.RemoteOnly;
                }
                return PhysicalVolumeControlType.None;
            }
        }

        /// <summary>
        /// Returns the negated index of the first enabled taper state. For example, states [false,
        /// false, true, true, false] give -2. With no gain adjustment, or no enabled state, the
        /// result is 0, the same as TotalMaximum.
        /// </summary>
        public double CurrentMaximum
        {
            get
            {
                double max = 0;

                if (GainAdjustment != null)
                {
                    bool maxUndiscovered = true;

                    // The loop runs over every entry, but the flag keeps later enabled states from
                    // overwriting the first hit.
                    for (int i = 0; i < GainAdjustment.Taper.Count; i++)
                    {
                        if (maxUndiscovered && GainAdjustment.Taper.EnabledStates[i])
                        {
                            max = -i;
                            maxUndiscovered = false;
                        }
                    }
                }

                return max;
            }
        }
        /// <summary>
        /// Returns the negated index of the last position in the first contiguous run of enabled
        /// states. For [false, false, true, true, false], the run starts at index 2 and index 4 is
        /// the first disabled state after it, so the result is -4 + 1 = -3.
        /// </summary>
        public double CurrentMinimum
        {
            get
            {
                double min = 0;

                if (GainAdjustment != null)
                {
                    // This flag is true until the first enabled state is seen, false while inside
                    // the enabled run, and true again once the run ends. If no state is enabled,
                    // it stays true and min stays 0.
                    bool maxDiscovered = true;
                    for (int i = 0; i < GainAdjustment.Taper.Count; i++)
                    {
                        if (maxDiscovered && GainAdjustment.Taper.EnabledStates[i])
                        {
                            maxDiscovered = false;
                        }
                        else if (!maxDiscovered && !GainAdjustment.Taper.EnabledStates[i])
                        {
                            min = -i + 1;
                            maxDiscovered = true;
                            break;
                        }
                    }

                    // The run reached the last taper entry with no disabled state after it, so the
                    // bottom of the whole range is used. For example, a MaxPosition of 8 gives -8.
                    if (!maxDiscovered)
                    {
                        min = TotalMinimum;
                    }
                }

                return min;
            }
        }
        /// <summary>
        /// The top of the scale is fixed at 0. The limits above are negated taper indices, so
        /// values further below 0 lie further along the taper.
        /// </summary>
        public double TotalMaximum
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Negated MaxPosition of the gain adjustment, or 0 when there is none. In that case
        /// TotalMaximum and TotalMinimum coincide.
        /// </summary>
        public double TotalMinimum
        {
            get
            {
                return GainAdjustment != null ? -GainAdjustment.MaxPosition : 0;
            }
        }
        /// <summary>
        /// Gain left above the current setting: the taper value at the first enabled index minus
        /// the adjustment's current Value. For example, a taper value of 10 there with Value 4
        /// gives 6. The -1 returned without a gain adjustment matches none of the reserve-gain
        /// cases in AvailableVCPositions.
        /// </summary>
        public double ReserveGain
        {
            get
            {
                if (GainAdjustment != null)
                {
                    return GainAdjustment.Taper[-(int)CurrentMaximum] - GainAdjustment.Value;
                }
                return -1;
            }
        }
        /// <summary>
        /// Returns the first non-null adjustment in a name fallback chain, or null when none
        /// exists. When the analog rotary control is enabled and IsTeslaOrNewer holds,
        /// PhysicalVolumeControl is tried before DTMFVolumeControl; otherwise DTMF comes first.
        /// Most members read this on every access, so this choice drives the limits, reserve gain
        /// and usable steps.
        /// </summary>
        public IAdjustment GainAdjustment
        {
            get
            {
                if (_Instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled && _Instrument.IsTeslaOrNewer())
                {
                    return _Instrument.Adjustments["DigitalVolumeControl"]
                           ?? _Instrument.Adjustments["CapSwitchVolumeControl"]
                           ?? _Instrument.Adjustments["PhysicalVolumeControl"]
                           ?? _Instrument.Adjustments["DTMFVolumeControl"]
                           ?? _Instrument.Adjustments["RemoteOnlyVolumeControl"];
                }
                return _Instrument.Adjustments["DigitalVolumeControl"]
                    ?? _Instrument.Adjustments["CapSwitchVolumeControl"]
                    ?? _Instrument.Adjustments["DTMFVolumeControl"] 
                    ?? _Instrument.Adjustments["PhysicalVolumeControl"] 
                    ?? _Instrument.Adjustments["RemoteOnlyVolumeControl"];
            }
        }
        /// <summary>
        /// With the flag set, an existing PhysicalVolumeControl adjustment is returned. In every
        /// other case the result is GainAdjustment, which may itself be null.
        /// </summary>
        public IAdjustment GetGainAdjustment(bool favorPhysicalVolumeControl)
        {
            IAdjustment adjustment = null;
            if (favorPhysicalVolumeControl)
            {
                adjustment = _Instrument.Adjustments["PhysicalVolumeControl"];
            }
            return adjustment ?? GainAdjustment;
        }

        [Obsolete("Use UserControlManager or individual adjustments instead.")]
        public IAdjustment VolumeControlEnabledAdjustment
        {
            // Returns the first existing adjustment among the physical, digital, gesture-rotate
            // and DTMF enabled adjustments, or null if none exists.
            get
            {
                IInstrumentAdjustment adjustment = _Instrument.Adjustments["PhysicalVolumeControlEnabled"];
                adjustment = adjustment ?? _Instrument.Adjustments["DigitalVolumeControlEnabled"];
                adjustment = adjustment ?? _Instrument.Adjustments["GestureRotate"];
                adjustment = adjustment ?? _Instrument.Adjustments["DTMFVolumeControlEnabled"];
                return adjustment;
            }
        }

        /// <summary>
        /// The number of VC steps in the instrument. This is what you're going to want to refer to when code defining the possible positions
        /// that the volume control can reach in an instrument.
        ///
        /// There is some additional subtly here - whether or not to use range is dependent on instrument type/circuit,
        /// see if statements below.
        /// </summary>
        public int NumberOfVCSteps
        {
            get
            {
                // The attenuation-limit rule is checked before any feature flag: 12 / StepSize +
                // its Position + 1. For example, step size 2 at position 3 gives 6 + 3 + 1 = 10.
                if (AttenuationLimitAdjustment != null)
                {
                    return 12 / StepSize + AttenuationLimitAdjustment.Position + 1;
                }

                // Constant VC, or a version 2 fitting MDA that functions like a digital rotary
                // control, maps range positions 0, 1 and 2 to 5, 7 and 9 steps; any other position
                // gives -1. This switch and the final one read RangeAdjustment without a null
                // check, so the DigitalVCRange adjustment must exist on these instruments.
                if (_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.ConstantVC)
                    || ((_Instrument.FittingMDA as IFittingMdaV2) != null
                    && (_Instrument.FittingMDA as IFittingMdaV2).FunctionsLikeDigitalRotaryVC))
                {
                    switch (RangeAdjustment.Position)
                    {
                        case 0: return 5;
                        case 1: return 7;
                        case 2: return 9;
                        default: return -1;
                    }
                }

                // Without AdaptiveVapa, the count is a fixed 5 whatever the range.
                if (!_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.AdaptiveVapa))
                {
                    return 5;
                }

                // Unless the instrument is remote-only, StepSize reads the same range position
                // here. Positions 0 to 3 then mean 5 steps of 2, 7 steps of 2, 5 steps of 4 and 7
                // steps of 4.
                switch (RangeAdjustment.Position)
                {
                    case 0:
                    case 2: return 5;
                    case 1:
                    case 3: return 7;
                    default: return -1;
                }
            }
        }

        /// <summary>
        /// return the number of steps "upward" from center position usable by the patient
        /// this includes any masking of position by attenuation limit adjustment and adds
        /// +1 to represent the true last position where no steps masked.
        /// </summary>
        public int NumberOfUsableVCStepsUpward
        {
            get
            {
                // With no gain adjustment there are no steps upward; the downward count has the
                // same guard.
                if (GainAdjustment == null)
                {
                    return 0;
                }
                // With range and remote-only support, the reserve gain is truncated and returned
                // as a step count. StepSize is 1 on remote-only instruments, so this equals
                // dividing by the step size.
                if ((_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RangeAdjustmentSupported))
                    && (_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RemoteControlOnlySupported)))
                {
                    double currentReservegain = GainAdjustment.Taper[-(int)CurrentMaximum] - GainAdjustment.Value;
                    return (int)currentReservegain;
                }
                else if ((!_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RangeAdjustmentSupported))
                    && (!_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.CapSwitchVolumeControl)))
                {
                    // The cast binds before the division, so reserve gain is truncated first and
                    // then integer-divided. For example, 7.5 becomes 7, and 7 / 2 gives 3 steps
                    // with step size 2.
                    double currentReservegain = GainAdjustment.Taper[-(int)CurrentMaximum] - GainAdjustment.Value;
                    return (int)currentReservegain / StepSize;
                }
                else if (_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.VolumeControlStepSize))
                {
                    // The instrument-wide reserve gain is divided by the VolumeControlStepSize
                    // adjustment's value, with both truncated to int. For example, 8 / 4 gives 2.
                    // That adjustment is read without a null check.
                    return (int)_Instrument.InstrumentReserveGain / (int)(_Instrument.Adjustments["VolumeControlStepSize"].Value);
                }
                else if (AttenuationLimitAdjustment != null)
                {
                    // The DynamicVolumeControl position adds extra masked steps and counts as 0
                    // when that adjustment is absent. The sum is divided by half the step size:
                    // position 3 plus 1 with step size 4 gives 4 / 2 = 2.
                    int dynamicVCMaskAmt = _Instrument.Adjustments["DynamicVolumeControl"]?.Position ?? 0;
                    return (GainAdjustment.Position + dynamicVCMaskAmt) / (StepSize / 2);
                }

                // The current position is counted in half-step units and capped at half the total
                // step count, excluding the centre. For example, step size 2, position 4 and 5
                // total steps give min(2, 4) = 2.
                int maxUpWard = GainAdjustment.Position / (StepSize / 2);

                int totalUpWard = ((NumberOfVCSteps - 1) / 2);

                return Math.Min(totalUpWard, maxUpWard);
            }
        }

        /// <summary>
        /// return the number of steps "downward" position from center currently usable by the patient
        /// this includes any masking of position by attenuation limit adjustment and adds
        /// +1 to represent the true last position where no steps masked.
        /// </summary>
        public int NumberOfUsableVCStepsDownward
        {
            get
            {
                if (GainAdjustment == null)
                {
                    return 0;
                }
                if ((_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RangeAdjustmentSupported))
                   && (_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RemoteControlOnlySupported)))
                {
                    // Mirrors the upward case, using the gap between the current Value and the
                    // taper value at the end of the first enabled run, which CurrentMinimum
                    // locates.
                    double currentReservegain = GainAdjustment.Value - GainAdjustment.Taper[-(int)CurrentMinimum];
                    return (int)currentReservegain;
                }
                else if ((!_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RangeAdjustmentSupported))
                    && (!_Instrument.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.CapSwitchVolumeControl)))
                {
                    double currentReservegain = GainAdjustment.Value - GainAdjustment.Taper[-(int)CurrentMinimum];
                    return (int)currentReservegain / StepSize;
                }
                else if (_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.VolumeControlStepSize))
                {
                    // Downward room is 20 minus the instrument reserve gain, integer-divided by
                    // the step-size value before the double cast, so the fraction is already gone.
                    // For example, reserve 8 and step 4 give 12 / 4 = 3, while reserve 9 gives 11
                    // / 4 = 2.
                    int ReserveGain = 20 - (int)_Instrument.InstrumentReserveGain;
                    int ReserveGainStep = (int)_Instrument.Adjustments["VolumeControlStepSize"].Value;
                    return ((int)((double)(ReserveGain / ReserveGainStep)));
                }
                else if (AttenuationLimitAdjustment != null)
                {
                    // With an attenuation limit, the downward count is its Position plus one,
                    // independent of where the gain adjustment sits.
                    return AttenuationLimitAdjustment.Position + 1;
                }

                // Room down runs from the current position to MaxPosition, in half-step units,
                // capped like the upward case. For example, MaxPosition 8, position 4 and step
                // size 2 give min(2, 4) = 2.
                int maxDownward = (GainAdjustment.MaxPosition - GainAdjustment.Position) / (StepSize / 2);

                int totalDownward = ((NumberOfVCSteps - 1) / 2);

                return Math.Min(totalDownward, maxDownward);
            }
        }

        /// <summary>
        /// return the number of visible VC levels (always odd, current position + upward + downward). This represents
        /// the number of currently visible steps in the instrument. This acts as a shortform for NumberOfUsableVCLevels = 
        /// 1+NumberOfStepsUp+NumberOfStepsDown (where those functions are ones that incorporate Attenuation limit adjustment masking)
        /// </summary>
        public int NumberOfUsableVCLevels
        {
            get
            {
                // Adds the centre position to both usable counts. On the fallback paths with 5
                // total steps and both sides capped at 2, this gives 5.
                return (1 + NumberOfUsableVCStepsDownward + NumberOfUsableVCStepsUpward);
            }
        }

        /// <summary>
        /// this StepSize (value in dB) is calculated via AttenuationLimitAdjustment.Taper's entry defining gainAmount in dB.
        /// </summary>
        public int StepSize
        {
            get
            {
                // Remote-only instruments use a step size of 1, checked before every other rule.
                if (_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.RemoteControlOnlySupported))
                {
                    return 1;
                }

                bool functionsLikeDigitalRotaryVC = (_Instrument.FittingMDA as IFittingMdaV2) != null && (_Instrument.FittingMDA as IFittingMdaV2).FunctionsLikeDigitalRotaryVC;
                // AdaptiveVapa instruments that don't function like a digital rotary control take
                // the step size from the range position: 0 or 1 give 2, 2 or 3 give 4, and
                // anything else gives -1.
                if (_Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.AdaptiveVapa) && !functionsLikeDigitalRotaryVC)
                {
                    switch (RangeAdjustment.Position)
                    {
                        case 0:
                        case 1: return 2;
                        case 2:
                        case 3: return 4;
                        default: return -1;
                    }
                }
                else
                {
                    // The step is the gap between the first two entries of the attenuation-limit
                    // taper, truncated to int, used only when that taper has more than two
                    // entries. For example, entries 0 and -2 give 2. Failing that, an existing
                    // cap-switch adjustment means 4, and anything else means 2.
                    if (AttenuationLimitAdjustment != null && AttenuationLimitAdjustment.Taper != null && AttenuationLimitAdjustment.Taper.Count > 2)
                    {
                        return (int)(Math.Abs(AttenuationLimitAdjustment.Taper[0] - AttenuationLimitAdjustment.Taper[1]));
                    }
                    if (_Instrument.Adjustments["CapSwitchVolumeControl"] != null)
                    {
                        return 4;
                    }
                    return 2;
                }
            }
        }

        /// <summary>
        /// Returns a value that will help with positioning the volume control in its proper position
        /// </summary>
        public int DistanceFromBottom
        {
            get
            {
                if (GainAdjustment != null)
                {
                    // The taper value at the current position minus the taper value at the last
                    // index, each rounded by Convert.ToInt32 (to nearest, ties to even). For
                    // example, 8 and 0 give 8.
                    return (Convert.ToInt32(GainAdjustment.Taper[GainAdjustment.Position]) - Convert.ToInt32(GainAdjustment.Taper[GainAdjustment.Taper.Count - 1]));
                }
                return -1;
            }
        }
        /// <summary>
        /// Corresponds to the Range adjustment
        /// </summary>
        public double Range
        {
            get
            {
                // Returns the DigitalVCRange adjustment's Value, or -1 when that adjustment is
                // absent.
                if (RangeAdjustment != null)
                {
                    return RangeAdjustment.Value;
                }
                return -1;
            }
        }

        public IAdjustment RangeAdjustment
        {
            get
            {
                // This lookup and those of the following adjustment properties return whatever the
                // table holds under the name, null included. Nothing is cached.
                return _Instrument.Adjustments["DigitalVCRange"];
            }
        }
        public IAdjustment AttenuationLimitAdjustment
        {
            get
            {
                return _Instrument.Adjustments["VolumeControlAttenuationLimit"];
            }
        }
        public IAdjustment CapSwitchVolumeControlAdjustment
        {
            get
            {
                return _Instrument.Adjustments["CapSwitchVolumeControl"];
            }
        }
        /// <summary>
        /// Marked obsolete with the error flag, so any use fails to compile; the getter returns
        /// null.
        /// </summary>
        [Obsolete("CapSwitchMode Adjustment is no longer used. Please use the new User Control Gestures instead.", true)]
        public IAdjustment CapSwitchModeAdjustment
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Obsolete with the error flag; the value is passed straight through from the user control
        /// manager.
        /// </summary>
        [Obsolete("This method is obsolete. Please use the UserControlManager.IsCapSwitchVolumeControlEnabled instead", true)]
        public bool IsCapSwitchVolumeControlEnabled
        {
            get
            {
                return _Instrument.UserControlManager.IsCapSwitchVolumeControlEnabled;
            }
        }

        /// <summary>
        /// Obsolete only as a warning, so it still compiles, and it always returns null.
        /// </summary>
        [Obsolete("PushButtonMode adjustment is obsolete, please use the new User Control Gestures instead")]
        public IAdjustment PushButtonModeAdjustment
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Obsolete with the error flag and always false, the same as IsPushButtonMemoryEnabled
        /// below.
        /// </summary>
        [Obsolete("Use UserControlManager to get this information", true)]
        public bool IsPushButtonVolumeControlEnabled
        {
            get
            {
                return false;
            }
        }

        [Obsolete("Use UserControlManager to get this information", true)]
        public bool IsPushButtonMemoryEnabled
        {
            get
            {
                return false;
            }
        }
        public IAdjustment RemoteControlEnabledAdjustment
        {
            get
            {
                return _Instrument.Adjustments["RemoteControlEnabled"];
            }
        }
        public bool IsRemoteControlVolumeControlEnabled
        {
            get
            {
                // A missing adjustment gives false. An existing one is cast to
                // IUserControlEnabledAdjustment, so one of another type throws
                // InvalidCastException rather than returning false.
                return RemoteControlEnabledAdjustment != null && ((IUserControlEnabledAdjustment)RemoteControlEnabledAdjustment).IsVolumeControlEnabled;
            }
        }

        public IAdjustment CPEDEnabledAdjustment
        {
            get
            {
                return _Instrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
            }
        }
        public bool IsCPEDEnabled
        {
            get
            {
                // Uses the same null check and cast as the remote-control property, applied to the
                // cell phone entertainment device adjustment.
                return CPEDEnabledAdjustment != null && ((IUserControlEnabledAdjustment)CPEDEnabledAdjustment).IsVolumeControlEnabled;
            }
        }

        public bool IsLightningAdapterEnabled
        {
            get
            {
                IAdjustment adjustment = _Instrument.Adjustments["LightningAdapterEnabled"];
                // Uses the same null check and cast pattern for the LightningAdapterEnabled
                // adjustment, which has no property of its own.
                return adjustment != null && ((IUserControlEnabledAdjustment)adjustment).IsVolumeControlEnabled;
            }
        }

        [Obsolete("The E2E Volume Control Enabled adjustment is no longer valid.  Please use the gesture adjustments and the UserControlManager.")]
        public IAdjustment E2EVolumeControlEnabledAdjustment
        {
            get
            {
                // Obsolete only as a warning, and still returns the E2EVolumeControlEnabled
                // adjustment or null.
                return _Instrument.Adjustments["E2EVolumeControlEnabled"];
            }
        }

        public bool IsE2EVolumeControlEnabled
        {
            get
            {
                // Reads the user control manager, not the adjustment returned above.
                return _Instrument.UserControlManager.IsE2EVolumeControlEnabled;
            }
        }

        public IAdjustment T2EnableAdjustment
        {
            get
            {
                return _Instrument.Adjustments["DTMFVolumeControlEnabled"];
            }
        }
        public bool IsT2Enabled
        {
            get
            {
                // Enabled only when the DTMFVolumeControlEnabled adjustment exists and sits at
                // Position 1; any other position gives false.
                return this.T2EnableAdjustment != null && this.T2EnableAdjustment.Position == 1;
            }
        }
        
        public bool IsAnyVolumeControlEnabled
        {
            get
            {
                return m_isAnyVolumeControlEnabled;
            }
            
            private set
            {
                // The event fires only when the stored value actually changes, so refreshes that
                // produce the same result raise nothing. Handlers run synchronously inside the
                // refresh.
                if (m_isAnyVolumeControlEnabled != value)
                {
                    m_isAnyVolumeControlEnabled = value;
                    if (IsAnyVolumeControlEnabledChanged != null)
                    {
                        IsAnyVolumeControlEnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public event EventHandler IsAnyVolumeControlEnabledChanged;

        /// <summary>
        /// Updated together with IsAnyVolumeControlEnabled, but it raises no event when it changes.
        /// </summary>
        public bool IsAnyVolumeControlEnabledThatTriggersIndicators { get; private set; }

        public void RefreshIsAnyVolumeControlEnabled()
        {
            // Negating TrueForAll of "not enabled" means "any registered adjustment is enabled",
            // so an empty list counts as none enabled. Each flag below ORs this with the matching
            // intent check on the user control manager.
            bool adjustmentBasedVolumeControlIsEnabled = !(_adjustmentsThatAffectReserveGain.TrueForAll((adj) => !adj.IsVolumeControlEnabled));
            this.IsAnyVolumeControlEnabled = adjustmentBasedVolumeControlIsEnabled || _Instrument.UserControlManager.IsAnyVolumeControlIntentEnabled;
            this.IsAnyVolumeControlEnabledThatTriggersIndicators = adjustmentBasedVolumeControlIsEnabled || _Instrument.UserControlManager.IsAnyVolumeControlIntentEnabledThatTriggersIndicators;
            // Overwritten on every refresh: true when range adjustment is supported together with
            // either remote volume control feature, whatever the adjustments' states. A value set
            // through the public setter lasts only until the next refresh.
            this.IsOutOfSyncForE2E = _Instrument.Has(Definition.AudiologyFeature.RangeAdjustmentSupported) && _Instrument.HasAny(Definition.AudiologyFeature.RemoteVolumeControlEnabled, Definition.AudiologyFeature.RemoteVolumeControlEnabledBasedOnRemoteControlType);
        }

        public bool IsThereAMethodToChangeMemories
        {
            get
            {
                // Sources are checked in order, and the first that allows memory changes returns
                // true. The order is the user control manager, then the DTMF, remote control,
                // TruLink, Lightning adapter and cell phone entertainment device adjustments, each
                // at Position 1.
                if (this._Instrument.UserControlManager.IsMemoryChangeEnabled)
                {
                    return true;
                }

                IInstrumentAdjustment e2eEnabledAdjustment = this._Instrument.Adjustments["DTMFVolumeControlEnabled"];
                if (e2eEnabledAdjustment != null)
                {
                    if (e2eEnabledAdjustment.Position == 1)
                    {
                        return true;
                    }
                }

                IInstrumentAdjustment remoteControlEnabled = _Instrument.Adjustments["RemoteControlEnabled"];
                if (remoteControlEnabled != null)
                {
                    // RemoteControlType is read without a null check, so it must exist when the
                    // remote control is enabled. Only types 0 and 1 count.
                    IInstrumentAdjustment remoteControlType = _Instrument.Adjustments["RemoteControlType"];
                    if (remoteControlEnabled.Position == 1)
                    {
                        if (remoteControlType.Position == 0 || remoteControlType.Position == 1)
                        {
                            return true;
                        }
                    }
                }

                IInstrumentAdjustment truLinkEnabled = _Instrument.Adjustments["TruLinkEnabled"];
                if (truLinkEnabled != null)
                {
                    if (truLinkEnabled.Position == 1)
                    {
                        return true;
                    }
                }

                IInstrumentAdjustment lightningAdapterEnabled = _Instrument.Adjustments["LightningAdapterEnabled"];
                if (lightningAdapterEnabled != null)
                {
                    if (lightningAdapterEnabled.Position == 1)
                    {
                        return true;
                    }
                }

                IInstrumentAdjustment cpedEnabled = _Instrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
                if (cpedEnabled != null)
                {
                    if (cpedEnabled.Position == 1)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Written by RefreshIsAnyVolumeControlEnabled, but callers can set it too.
        /// </summary>
        public bool IsOutOfSyncForE2E { get; set; }
        
        /// <summary>
        /// Returns the AvailableVCPositions enum value based on the number of VC steps and the VC Step Size
        /// </summary>
        public AvailableVCPosition AvailableVCPositions
        {
            get
            {
                // The constructor accepts a null instrument; this is the one place that maps it to
                // Undefined instead of dereferencing it.
                if (_Instrument != null)
                {
                    // Only 7 or 5 total steps with a step size of 2 or 4 are classified. Every
                    // other combination, or values that match no branch, falls through to
                    // Undefined.
                    switch (this.NumberOfVCSteps)
                    {
                        case 7:
                            {
                                switch (this.StepSize)
                                {
                                    case 2:
                                        //1-2 split RA HA
                                        if (ReserveGain == 6 && DistanceFromBottom >= 6)//1-2 split RA HA
                                        {
                                            return (AvailableVCPosition.SevenPositions_3Decrease3Increase);
                                        }
                                        else if (ReserveGain == 4)
                                        {
                                            return (AvailableVCPosition.SixPositions_3Decrease2Increase);
                                        }
                                        else if (ReserveGain == 2)
                                        {
                                            return (AvailableVCPosition.FivePositions_3Decrease1Increase);
                                        }
                                        else if (ReserveGain == 0)
                                        {
                                            return (AvailableVCPosition.FourPositions_3Decrease0Increase);
                                        }
                                        else if (DistanceFromBottom == 4)
                                        {
                                            return (AvailableVCPosition.SixPositions_2Decrease3Increase);
                                        }
                                        else if (DistanceFromBottom == 2)
                                        {
                                            return (AvailableVCPosition.FivePositions_1Decrease3Increase);
                                        }
                                        else if (DistanceFromBottom == 0)
                                        {
                                            return (AvailableVCPosition.FourPositions_0Decrease3Increase);
                                        }
                                        break;
                                    case 4:
                                        //1-4 split RA HA
                                        if (ReserveGain >= 10 && DistanceFromBottom >= 10)//1-4 Split RA HA
                                        {
                                            return (AvailableVCPosition.SevenPositions_3Decrease3Increase);
                                        }
                                        else if (ReserveGain >= 6 && ReserveGain <= 8)
                                        {
                                            return (AvailableVCPosition.SixPositions_3Decrease2Increase);
                                        }
                                        else if (ReserveGain >= 2 && ReserveGain <= 4)
                                        {
                                            return (AvailableVCPosition.FivePositions_3Decrease1Increase);
                                        }
                                        else if (ReserveGain == 0)
                                        {
                                            return (AvailableVCPosition.FourPositions_3Decrease0Increase);
                                        }
                                        else if (DistanceFromBottom >= 6)
                                        {
                                            return (AvailableVCPosition.SixPositions_2Decrease3Increase);
                                        }
                                        else if (DistanceFromBottom >= 2)
                                        {
                                            return (AvailableVCPosition.FivePositions_1Decrease3Increase);
                                        }
                                        else if (DistanceFromBottom == 0)
                                        {
                                            return (AvailableVCPosition.FourPositions_0Decrease3Increase);
                                        }
                                        break;
                                }
                                break;
                            }
                        case 5:
                            {
                                switch (this.StepSize)
                                {
                                    case 2:
                                        //1-2 split No RA HA
                                        if (ReserveGain == 4 && DistanceFromBottom >= 4)//NO RA, 1-2 steps
                                        {
                                            return (AvailableVCPosition.FivePositions_2Decrease2Increase);
                                        }
                                        else if (ReserveGain == 2)
                                        {
                                            return (AvailableVCPosition.FourPositions_2Decrease1Increase);
                                        }
                                        else if (ReserveGain == 0)
                                        {
                                            return (AvailableVCPosition.ThreePositions_2Decrease0Increase);
                                        }
                                        else if (DistanceFromBottom == 2)
                                        {
                                            return (AvailableVCPosition.FourPositions_1Decrease2Increase);
                                        }
                                        else if (DistanceFromBottom == 0)
                                        {
                                            return (AvailableVCPosition.ThreePositions_0Decrease2Increase);
                                        }
                                        break;
                                    case 4:
                                        //1-4 split No RA
                                        if (ReserveGain >= 6 && DistanceFromBottom >= 6)//1-4 step No RA HA
                                        {
                                            return (AvailableVCPosition.FivePositions_2Decrease2Increase);
                                        }
                                        else if (ReserveGain >= 2 && ReserveGain <= 4)
                                        {
                                            return (AvailableVCPosition.FourPositions_2Decrease1Increase);
                                        }
                                        else if (ReserveGain == 0)
                                        {
                                            return (AvailableVCPosition.ThreePositions_2Decrease0Increase);
                                        }
                                        else if (DistanceFromBottom >= 2 && DistanceFromBottom <= 4)
                                        {
                                            return (AvailableVCPosition.FourPositions_1Decrease2Increase);
                                        }
                                        else if (DistanceFromBottom == 0)
                                        {
                                            return (AvailableVCPosition.ThreePositions_0Decrease2Increase);
                                        }
                                        break;
                                }
                                break;
                            }
                    }
                }
                else
                {
                    return (AvailableVCPosition.Undefined);
                }
                return (AvailableVCPosition.Undefined);
            }
        }
    }
}
