/*
 * Maps the push button extended-press gesture between a user-control function position and the
 * firmware parameters that encode it. Parameter values come from tapers looked up by name, per
 * CROS device type, E2E mode and side. Reads and writes use the BinauralUserControl block when the
 * ActiveE2E feature is present, otherwise AcousticTest. Syncing from parameters picks a position,
 * may turn a binaural composite into a per-side sprinkler function, and sets the companion E2E
 * adjustment. A position change writes the press, hold, release and detection parameters, then
 * updates the E2E child, the short press, the long press, indicators and voice language.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Position ordinals are cast directly to UserControlFunction throughout, so each taper
    /// position is the integer value of a function.
    /// </summary>
    public class TeslaGestureExtendedPress : HIAGestureExtendedPress, IRecalculateTaperEnabledStates
    {
        /// <summary>
        /// Side last recorded by FittingMDA_Changed. The composite-to-sprinkler conversion in
        /// OnSyncPositionWithParameters reads this field, not ParentInstrument.Side.
        /// </summary>
        private Side _instrumentSide;
        private Taper _extendedPressTaper;
        private Taper _extendedPressE2EOnTaper;
        /// <summary>
        /// Fixed-name release taper. It is consulted only when reading the release parameter,
        /// alongside the side-less release taper, to decide the E2E child position.
        /// </summary>
        private Taper _extendedPressReleaseE2EOnTaper_Legacy;
        private Taper _extendedPressHoldTaper;
        private Taper _extendedPressHoldE2EOnTaper;
        private Taper _extendedPressReleaseE2EOnTaper;
        /// <summary>
        /// Set only through SetEnabledStateOfEarToEarCompositeUserControlFunctions. It gates the
        /// binaural composite and balance positions in SetEnabledStates.
        /// </summary>
        private bool _binauralCompositeFunctionAvailable = false;

        public override UserControlGesture GestureType
        {
            get { return UserControlGesture.PushButtonExtendedPress; }
        }

        /// <summary>
        /// Yields exactly one block, chosen by the same ActiveE2E test as PositionMemoryBlock, so
        /// every parameter write lands where later reads look.
        /// </summary>
        public virtual IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                if (ParentInstrument.Has(AudiologyFeature.ActiveE2E))
                {
                    yield return MemoryTypeID.BinauralUserControl;
                }
                else
                {
                    yield return MemoryTypeID.AcousticTest;
                }
            }
        }

        /// <summary>
        /// Block from which the current parameters are read. It must match UserControlMemoryBlocks,
        /// or a sync would read values other than those just written.
        /// </summary>
        protected virtual MemoryTypeID PositionMemoryBlock
        {
			get
			{
				if (ParentInstrument.Has(AudiologyFeature.ActiveE2E))
				    return MemoryTypeID.BinauralUserControl;
                else
				    return MemoryTypeID.AcousticTest;
			}
		}

        /// <summary>
        /// Rebuilds the enabled positions from the current features, flag and position. It does not
        /// rewrite any parameter.
        /// </summary>
        public void ReCalculateEnabledStates()
        {
            SetEnabledStates();
        }

        /// <summary>
        /// Enabled states are recomputed before the fallback, so Taper.EnabledStates[Position]
        /// already reflects the new flag when the fallback tests it.
        /// </summary>
        public override void SetEnabledStateOfEarToEarCompositeUserControlFunctions(bool enable)
        {
             _binauralCompositeFunctionAvailable = enable;
             SetEnabledStates();
             // SetEnabledStates keeps the current position enabled when it is a volume or tinnitus
             // left/right composite. For those positions, the E2E pair address check is what can
             // force the fallback.
             SetToSprinklerDecreaseIfPositionInvalid();
        }

        private void SetToSprinklerDecreaseIfPositionInvalid()
        {
            if (!_binauralCompositeFunctionAvailable && PositionAsUserControlFunction.IsBinauralCompositeDirection())
            {
                // A binaural composite survives with the flag off only if its position is still
                // enabled and the E2E pair address is valid. Otherwise it becomes the
                // sprinkler-decrease form of the same function.
                if (!Taper.EnabledStates[Position] || !(ParentInstrument.IsE2EPairAddressValid()))
                    PositionAsUserControlFunction = PositionAsUserControlFunction.ToSprinklerDecrease();
            }
        }

        /// <summary>
        /// Passes the current position as old, attempted and new. Parameters are rewritten from the
        /// present tapers without any position change.
        /// </summary>
        public void RecalculateParameterValues()
        {
            ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(Position, Position, Position));
        }

        /// <summary>
        /// Looks up the stored press value in both the plain and the E2E-on taper and takes the
        /// larger position. For example, plain 3 and E2E 7 give 7.
        /// </summary>
        public int GetExtendedPressPositionFromParameters()
        {
            double param = ParentHIAInstrument.GetParamValue(PositionMemoryBlock , ParamIdentifier.GestureExtendedPressParameter);
            int positionForPressParam = _extendedPressTaper.FindPositionForValue(param);
            int positionForPressParamE2EOn = _extendedPressE2EOnTaper.FindPositionForValue(param);

            return Math.Max(positionForPressParam, positionForPressParamE2EOn);
        }

        /// <summary>
        /// Order matters here. The position is derived from the parameters first, the E2E child is
        /// aligned next, and the parent position is set last inside the sync flag.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            int oldPosition = Position;
            double oldValue = Value;
            double extendedPressParam = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, ParamIdentifier.GestureExtendedPressParameter);
            double extendedPressReleaseParam = ParentHIAInstrument.GetParamValue(PositionMemoryBlock, ParamIdentifier.GestureExtendedPressReleaseParameter);
            int positionForPressParam = _extendedPressTaper.FindPositionForValue(extendedPressParam);
            int positionForPressParamE2EOn = _extendedPressE2EOnTaper.FindPositionForValue(extendedPressParam);
            // Same max-of-two-tapers rule as GetExtendedPressPositionFromParameters. Both lookups
            // are kept because the E2E decision below compares them.
            int newPosition = Math.Max(positionForPressParam, positionForPressParamE2EOn);
            UserControlFunction newFunction = (UserControlFunction)newPosition;

            // Fix for binaural composite functions not available + short press position is set to a composite.
            // Happens with legacy devices using parameter sets
            if ((newFunction.IsBinauralCompositeVolumeControlDirection() ||
                 newFunction.IsBinauralCompositeTinnitusLevelControlDirection() ||
                 newFunction.IsBinauralCompositeAccessoryVolumeControlDirection()))
            {
              
                // Reads the short press position straight from its parameters, not its adjustment
                // position. The cast throws if that adjustment is not a TeslaGestureShortPress.
                UserControlFunction shortPressFunction = (UserControlFunction)(((TeslaGestureShortPress)ParentInstrument.Adjustments[AdjustmentNames.GestureShortPress]).GetShortPressPositionFromParameters());

                if (newFunction != shortPressFunction)
                {
                    // Converts only when both gestures hold different directions of the same
                    // composite family, such as volume on both. The side then picks the sprinkler
                    // direction.
                    if ((newFunction.IsCompositeVolumeControlDirection() && shortPressFunction.IsCompositeVolumeControlDirection()) ||
                        (newFunction.IsCompositeTinnitusLevelControlDirection() && shortPressFunction.IsCompositeTinnitusLevelControlDirection()) ||
                        (newFunction.IsCompositeAccessoryVolumeControlDirection() && shortPressFunction.IsCompositeAccessoryVolumeControlDirection()))
                    {
                       switch(newFunction)
                       {
                            case UserControlFunction.VolumeLeftRaiseRightLower:
                                    // Example: a left instrument with VolumeLeftRaiseRightLower
                                    // becomes VolumeSprinklerIncrease, while a right one becomes
                                    // VolumeSprinklerDecrease. The other five cases follow the
                                    // same raise/lower-by-side rule.
                                    newPosition = (_instrumentSide == Side.Left ? (int)UserControlFunction.VolumeSprinklerIncrease : (int)UserControlFunction.VolumeSprinklerDecrease);
                                    break;
                            case UserControlFunction.VolumeRightRaiseLeftLower:
                                    newPosition = (_instrumentSide == Side.Left ? (int)UserControlFunction.VolumeSprinklerDecrease : (int)UserControlFunction.VolumeSprinklerIncrease);
                                    break;
                            case UserControlFunction.TinnitusLeftRaiseRightLower:
                                    newPosition = (_instrumentSide == Side.Left ? (int)UserControlFunction.TinnitusLevelSprinklerIncrease : (int)UserControlFunction.TinnitusLevelSprinklerDecrease);
                                    break;
                            case UserControlFunction.TinnitusRightRaiseLeftLower:
                                    newPosition = (_instrumentSide == Side.Left ? (int)UserControlFunction.TinnitusLevelSprinklerDecrease : (int)UserControlFunction.TinnitusLevelSprinklerIncrease);
                                    break;
                            case UserControlFunction.AccessoryVolumeLeftRaiseRightLower:
                                    newPosition = (_instrumentSide == Side.Left ? (int)UserControlFunction.AccessoryVolumeSprinklerIncrease : (int)UserControlFunction.AccessoryVolumeSprinklerDecrease);
                                    break;
                            case UserControlFunction.AccessoryVolumeRightRaiseLeftLower:
                                    newPosition = (_instrumentSide == Side.Left ? (int)UserControlFunction.AccessoryVolumeSprinklerDecrease : (int)UserControlFunction.AccessoryVolumeSprinklerIncrease);
                                    break;
                       }
                    }
                }
            }

            // Value of the main Taper at the final position. Below, it is compared with the value
            // held before the sync.
            double newValue = Taper[newPosition];

            try
            {
                // Flag raised for the whole update and cleared in finally, so an exception from a
                // setter cannot leave it set.
                InMiddleOfSynchOperation = true;

                // First, sync the E2E adjustment with the E2E release parameter
                if (E2EAdjustment != null)
                {
                    // The E2E child becomes 1 if either release taper maps the release value above
                    // position 0. It also becomes 1 if the press value sits higher in the E2E
                    // taper than in the plain taper, or if the function is Gesture. Otherwise it
                    // becomes 0. It is set without rewriting parameters.
                    int e2eAdjustmentNewPosition = ((Math.Max(_extendedPressReleaseE2EOnTaper.FindPositionForValue(extendedPressReleaseParam),
                                                              _extendedPressReleaseE2EOnTaper_Legacy.FindPositionForValue(extendedPressReleaseParam)) > 0) ||
                                                    (positionForPressParamE2EOn > positionForPressParam) ||
                                                    newPosition == (int)UserControlFunction.Gesture)
                                                    ? 1 : 0;

                    // Only update the child adjustment if it needs it. 
                    if (E2EAdjustment.Position != e2eAdjustmentNewPosition)
                    {
                        ((HIAGestureE2EAdjustment)E2EAdjustment).SetPositionInternallyWithoutParameterChanges(e2eAdjustmentNewPosition);
                    }
                }

                // Second, sync the parent adjustment
                if (oldPosition == newPosition)
                {
                    // Fix for Receivers getting parameters that are outside of the taper range.
                    if (trusted == false && oldValue != newValue)
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
                else if (trusted)
                {
                    // When the position is unchanged, only an untrusted sync with a different
                    // taper value re-applies the position. Trusted changes update the position
                    // without writing parameters back.
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    // Untrusted change of position goes through the normal internal setter.
                    SetPositionInternally(newPosition);
                }
            }
            finally
            {
                InMiddleOfSynchOperation = false;
            }

            // Uses newPosition, which may differ from the original parameter-derived position
            // after the composite conversion.
            CalculateAndSetPerformanceString(newPosition);
        }

        /// <summary>
        /// The Gesture and Disabled checks below read PositionAsUserControlFunction, the current
        /// Position, while taper lookups index by e.NewPosition. The callers shown pass equal
        /// values.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {

            // The E2E-on press taper is used only when the E2E child sits at position 1 (see
            // GetExtendedPressTaper).
            double newParamValue = GetExtendedPressTaper()[e.NewPosition];

            UserControlMemoryBlocks.ForEach(memoryType =>
                ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.GestureExtendedPressParameter, newParamValue));

            // The hold parameter is written only if the instrument defines it in the read block.
            // The hold taper is chosen by IsE2EAdjustmentSet rather than the E2E child position.
            if (ParentHIAInstrument.GetParamDefinition(PositionMemoryBlock, ParamIdentifier.GestureExtendedPressHoldParameter) != null)
            {
                double newParamHoldValue = (IsE2EAdjustmentSet ? _extendedPressHoldE2EOnTaper : _extendedPressHoldTaper)[e.NewPosition];

                UserControlMemoryBlocks.ForEach(memoryType =>
                    ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.GestureExtendedPressHoldParameter, newParamHoldValue));
            }

            // The detection method lives in BinauralSettings, a single block, not in
            // UserControlMemoryBlocks. It is 1 only for Gesture.
            if (this.ParentHIAInstrument.GetParamDefinition(MemoryTypeID.BinauralSettings, ParamIdentifier.GestureExtendedPressDetectionMethodParameter) != null)
            {
                //User Control values.
                double newParamGestureValue = (this.PositionAsUserControlFunction == UserControlFunction.Gesture) ? 1 : 0;
                this.ParentHIAInstrument.SetParamValue(MemoryTypeID.BinauralSettings, ParamIdentifier.GestureExtendedPressDetectionMethodParameter, newParamGestureValue);
            }

            if (this.PositionAsUserControlFunction.IsDisabled())
            {
                // When the gesture is disabled, the release parameter takes the short press
                // parameter's current value instead of a taper value.
                double shortPressParam = this.ParentHIAInstrument.GetParamValue(PositionMemoryBlock, ParamIdentifier.GestureShortPressParameter, 0); 
                UserControlMemoryBlocks.ForEach(memoryType =>
                    this.ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.GestureExtendedPressReleaseParameter, shortPressParam));
            }
            else
            {
                // The release value comes from the E2E release taper when the E2E child is at 1,
                // otherwise 0. With no E2E child it is also 0.
                double newParamReleaseValue = E2EAdjustment != null && E2EAdjustment.Position == 1 ?
                                              _extendedPressReleaseE2EOnTaper[e.NewPosition] : 0;

                UserControlMemoryBlocks.ForEach(memoryType =>
                    ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.GestureExtendedPressReleaseParameter, newParamReleaseValue));
            }

            CalculateAndSetPerformanceString(Position);
        }

        /// <summary>
        /// The E2E child is overwritten on every change here. The first matching rule sets it to 0,
        /// and otherwise it stays at the default of 1.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (E2EAdjustment != null)
            {
                int e2eValue = 1;

                // NFMI receivers get 0 regardless of the function.
                if (ParentInstrument.IsNFMIReceiver())
                {
                    // Force none for receivers
                    e2eValue = 0;
                }
                else if (this.PositionAsUserControlFunction.IsDisabled())
                {
                    // None 
                    e2eValue = 0;
                }
                else if (this.PositionAsUserControlFunction.IsPowerOff())
                {
                    // Power off
                    e2eValue = 0;
                }
                else if (this.PositionAsUserControlFunction.IsVolumeControl() && ParentInstrument.Has(AudiologyFeature.LimitedE2EUserControlsVolume))
                {
                    // Volume control
                    e2eValue = 0;
                }
                else if (this.PositionAsUserControlFunction.IsMuteToggle() && ParentInstrument.Has(AudiologyFeature.LimitedE2EUserControlsMute))
                {
                    // Mute toggle
                    e2eValue = 0;
                }
                else if (this.PositionAsUserControlFunction.IsTinnitusLevelControl() && ParentInstrument.Has(AudiologyFeature.LimitedE2EUserControlsTinnitusVolume))
                {
                    e2eValue = 0;
                }

                // The child's enabled state is refreshed right after its position changes.
                E2EAdjustment.Position = e2eValue;
                E2EAdjustment.UpdateEnabledState();
            }

            // Runs after the E2E child is set, then GMRActiveE2E recomputes from the updated
            // adjustments. The as-cast plus null-conditional skips it when that adjustment is
            // absent or of another type.
            SetOtherGesturesIfCompositeDirectionChanged(e);

            (ParentInstrument.Adjustments["GMRActiveE2E"] as TeslaGMRActiveE2E)?.SetPositionBasedOnOtherAdjustments();

            if (this.PositionAsUserControlFunction.IsVolumeControl())
            {
                // Finds the first long press gesture. If it also controls volume, it is disabled,
                // so the extended press keeps volume alone, and reserve gain is adjusted.
                IGestureAdjustment longPressVolumeAdjustment = ParentInstrument.UserControlManager.GestureAdjustments.FirstOrDefault(a => a.GestureType.Equals(UserControlGesture.PushButtonLongPress) );

                if(longPressVolumeAdjustment != null && longPressVolumeAdjustment.PositionAsUserControlFunction.IsVolumeControl())
                {
                    longPressVolumeAdjustment.PositionAsUserControlFunction = UserControlFunction.Disabled;
                    CommonAdjustmentFunctions.AdjustReserveGainForVolumeControlChange(ParentHIAInstrument);
                }
            }

            // If we switched to or from a "Memory Change" use, update the memory change indicator based on other settings.
            if(((UserControlFunction)e.OldPosition).IsMemoryChange() != PositionAsUserControlFunction.IsMemoryChange())
            {
                // Each indicator group is recalculated only when the old and new functions differ
                // in that category. A change between two volume functions, for example, leaves the
                // volume indicators untouched.
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForMemoryChangeIndicators(ParentInstrument, true);
            }

            // If we switched to or from a "Mute Toggle" use, update the mute indicator based on other settings.
            if (((UserControlFunction)e.OldPosition).IsMuteToggle() != PositionAsUserControlFunction.IsMuteToggle())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForMuteIndicator(ParentInstrument, true);
            }

            // If we switched to or from a "Volume control" use, update the volume indicator based on other settings.
            if (((UserControlFunction)e.OldPosition).IsVolumeControl() != PositionAsUserControlFunction.IsVolumeControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
            }

            // Balance follows the same old-versus-new rule as the other indicator categories.
            if (((UserControlFunction)e.OldPosition).IsBalanceControl() != PositionAsUserControlFunction.IsBalanceControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForBalanceIndicators(ParentInstrument, true, false);
            }

            // If we switched to or from a "Tinnitus Level Control" use, update the tinnitus indicator based on other settings.
            if (((UserControlFunction)e.OldPosition).IsTinnitusLevelControl() != PositionAsUserControlFunction.IsTinnitusLevelControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(ParentInstrument, true);
            }

            // If we switched to or from a "Power Off" use, update the Power Off indicator based on other settings.
            if (((UserControlFunction)e.OldPosition).IsPowerOff() != PositionAsUserControlFunction.IsPowerOff())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForPowerOffIndicators(ParentInstrument, true);
            }

            //Recalculate the Voice Language if voice guidance gets turned off.
            if (ParentInstrument.Has(AudiologyFeature.VoiceGuidance))
            {
                // Cast with as, so a missing VoiceLanguage adjustment, or one that does not
                // implement the interface, is skipped.
                IRecalculateTaperEnabledStates voiceLanguage = m_parentInstrument.Adjustments["VoiceLanguage"] as IRecalculateTaperEnabledStates;
                if (voiceLanguage != null)
                {
                    voiceLanguage.ReCalculateEnabledStates();
                }
            }
        }

        /// <summary>
        /// Keeps the short press in step with same-side composite directions. Entering one copies
        /// this position, and leaving one disables the short press.
        /// </summary>
        private void SetOtherGesturesIfCompositeDirectionChanged(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAAdjustmentBase shortPressAdjustment = ParentInstrument.Adjustments[AdjustmentNames.GestureShortPress] as HIAAdjustmentBase;
            HIAAdjustmentBase shortPressE2EAdjustment = ParentInstrument.Adjustments["GestureShortPressE2E"] as HIAAdjustmentBase;
            bool foundChange = false;

            if (this.PositionAsUserControlFunction.IsSameSideCompositeDirection())
            {
                if (shortPressAdjustment != null)
                {
                    // The short press takes this exact position, and its E2E companion is set to
                    // 1.
                    shortPressAdjustment.SetPositionInternally(this.Position);
                }

                if (shortPressE2EAdjustment != null)
                {
                    shortPressE2EAdjustment.SetPositionInternally(1);
                }

                foundChange = true;
            }
            else if (((UserControlFunction)e.OldPosition).IsSameSideCompositeDirection())
            {
                // Only runs when the previous function was a same-side composite and the new one
                // is not. Both short press adjustments are set to the Disabled ordinal.
                if (shortPressAdjustment != null)
                {
                    shortPressAdjustment.SetPositionInternally((int)UserControlFunction.Disabled);
                }

                if (shortPressE2EAdjustment != null)
                {
                    shortPressE2EAdjustment.SetPositionInternally((int)UserControlFunction.Disabled);
                }

                foundChange = true;
            }

            if (foundChange)
            {
                // Beep tone state is re-evaluated only if a short press change was made. The cast
                // requires FittingMDA to implement IFittingMdaV1.
                ParentInstrument.IndicatorMgr.DetermineBeepToneEnabledState(((IFittingMdaV1)ParentInstrument.FittingMDA).PediatricGroup);
            }
        }

        /// <summary>
        /// Builds a fresh array indexed by function ordinal. Any function not assigned below stays
        /// false, and the whole array replaces Taper.EnabledStates.
        /// </summary>
        protected override void SetEnabledStates()
        {
            // Sized by the enum's member count, so every ordinal used as an index must be below
            // that count.
            var enabledPositions = new bool[Enum.GetValues(typeof(UserControlFunction)).Length];

            bool isPartOfCrosSystem = ParentInstrument.CrosBiCrosDeviceType.IsPartOfCrosSystem();
            bool binauralCompositeFunctionsAvailable = _binauralCompositeFunctionAvailable;
            int positionOrdinal = Position;

            enabledPositions[(int)UserControlFunction.Disabled] = true;
            enabledPositions[(int)UserControlFunction.PowerOff] = true;
            enabledPositions[(int)UserControlFunction.MemoryIncrease] = true;

            enabledPositions[(int)UserControlFunction.VolumeUpDown] = true;
            enabledPositions[(int)UserControlFunction.VolumeDownUp] = true;

            // Volume composites stay enabled while selected even without binaural support, so a
            // stored setting is not shown as invalid.
            enabledPositions[(int)UserControlFunction.VolumeLeftRaiseRightLower] = (binauralCompositeFunctionsAvailable || positionOrdinal == (int)UserControlFunction.VolumeLeftRaiseRightLower);
            enabledPositions[(int)UserControlFunction.VolumeRightRaiseLeftLower] = (binauralCompositeFunctionsAvailable || positionOrdinal == (int)UserControlFunction.VolumeRightRaiseLeftLower);

            enabledPositions[(int)UserControlFunction.VolumeSprinklerIncrease] = true;
            enabledPositions[(int)UserControlFunction.VolumeSprinklerDecrease] = true;

            bool isTinnitusSupported = ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus);
            enabledPositions[(int)UserControlFunction.TinnitusUpDown] = isTinnitusSupported;
            enabledPositions[(int)UserControlFunction.TinnitusDownUp] = isTinnitusSupported;

            // Tinnitus composites need both tinnitus support and the binaural flag, unless already
            // selected.
            enabledPositions[(int)UserControlFunction.TinnitusLeftRaiseRightLower]   = (binauralCompositeFunctionsAvailable & isTinnitusSupported) || positionOrdinal == (int)UserControlFunction.TinnitusLeftRaiseRightLower;
            enabledPositions[(int)UserControlFunction.TinnitusRightRaiseLeftLower] = (binauralCompositeFunctionsAvailable & isTinnitusSupported) || positionOrdinal == (int)UserControlFunction.TinnitusRightRaiseLeftLower;

            enabledPositions[(int)UserControlFunction.TinnitusLevelSprinklerIncrease] = isTinnitusSupported;
            enabledPositions[(int)UserControlFunction.TinnitusLevelSprinklerDecrease] = isTinnitusSupported;

            enabledPositions[(int)UserControlFunction.AccessoryStream] = isPartOfCrosSystem;

            // Balance needs CROS membership and the binaural flag, with no exception for the
            // current position.
            enabledPositions[(int)UserControlFunction.BalanceTransmitterRaiseReceiverLower] = isPartOfCrosSystem & binauralCompositeFunctionsAvailable;
            enabledPositions[(int)UserControlFunction.BalanceReceiverRaiseTransmitterLower] = isPartOfCrosSystem & binauralCompositeFunctionsAvailable;

            bool isDirectionalitySupported = ParentInstrument.Has(AudiologyFeature.Directional);
            enabledPositions[(int)UserControlFunction.DirectionalMicrophone_Omnidirectional_Toggle] = isDirectionalitySupported;

            bool isAccessoryStreamingSupported = ParentInstrument.Has(AudiologyFeature.AccessoryStreaming);
            enabledPositions[(int)UserControlFunction.AccessoryVolumeUpDown] = isAccessoryStreamingSupported;
            enabledPositions[(int)UserControlFunction.AccessoryVolumeDownUp] = isAccessoryStreamingSupported;
            // Accessory composites depend only on accessory streaming support, not on the binaural
            // flag.
            enabledPositions[(int)UserControlFunction.AccessoryVolumeLeftRaiseRightLower] = isAccessoryStreamingSupported;
            enabledPositions[(int)UserControlFunction.AccessoryVolumeRightRaiseLeftLower] = isAccessoryStreamingSupported;
            enabledPositions[(int)UserControlFunction.AccessoryVolumeSprinklerIncrease] = isAccessoryStreamingSupported;
            enabledPositions[(int)UserControlFunction.AccessoryVolumeSprinklerDecrease] = isAccessoryStreamingSupported;

            enabledPositions[(int)UserControlFunction.Telecoil_Toggle] = ParentHIAInstrument.Has(AudiologyFeature.Telecoil);

            IInstrumentAdjustment voiceLanguage = ParentInstrument.Adjustments["VoiceLanguage"];
            // If no VoiceLanguage adjustment exists, the language counts as not Off. Gesture then
            // depends only on the VoiceGuidance feature.
            bool isVoiceLanguageOff = (voiceLanguage != null && voiceLanguage.Value == (double)VoiceLanguage.Off) ? true : false;
            enabledPositions[(int)UserControlFunction.Gesture] = ParentHIAInstrument.Has(AudiologyFeature.VoiceGuidance) && !isVoiceLanguageOff;

            Taper.EnabledStates = enabledPositions;
        }

        /// <summary>
        /// Picks the press taper by the E2E child, falling back to the plain taper when there is no
        /// child.
        /// </summary>
        private Taper GetExtendedPressTaper()
        {
            if ((E2EAdjustment != null) && (E2EAdjustment.Position == 1))
            {
                return _extendedPressE2EOnTaper;
            }

            return _extendedPressTaper;
        }

        /// <summary>
        /// Taper keys join the adjustment name, the parameter kind, the CROS device type, an
        /// optional WithE2E, and a side suffix.
        /// </summary>
        private void SetTapers()
        {
            string side = string.Empty;

            // Only a left instrument adds a suffix ("Left" from the enum name). A right instrument
            // uses the keys without one.
            if (ParentHIAInstrument.Side == Side.Left)
            {
                side = ParentHIAInstrument.Side.ToString();
            }

            _extendedPressTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(base.Name + "Parameter" + ParentInstrument.CrosBiCrosDeviceType + side);
            _extendedPressE2EOnTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(base.Name + "Parameter" + ParentInstrument.CrosBiCrosDeviceType + "WithE2E" + side);
            // The release taper key has no side suffix and no WithE2E part.
            _extendedPressReleaseE2EOnTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(base.Name + "ReleaseParameter" + ParentInstrument.CrosBiCrosDeviceType);
            _extendedPressHoldTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(base.Name + "HoldParameter" + ParentInstrument.CrosBiCrosDeviceType + side);
            _extendedPressHoldE2EOnTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(base.Name + "HoldParameter" + ParentInstrument.CrosBiCrosDeviceType + "WithE2E" + side);

            // Legacy
            _extendedPressReleaseE2EOnTaper_Legacy = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper("GestureExtendedPressReleaseParameterHearingAidOnly_Legacy");
        }

        /// <summary>
        /// Acts only when the side has changed since the last recorded side.
        /// </summary>
        private void FittingMDA_Changed(object sender, EventArgs e)
        {
            if (_instrumentSide != ParentInstrument.Side)
            {
                _instrumentSide = ParentInstrument.Side;
                // The position is read with the tapers loaded before, then the tapers are reloaded
                // for the new side. Parameters are then rewritten from that position with the new
                // tapers.
                OnSyncPositionWithParameters(trusted: true);
                SetTapers();
                ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(Position, Position, Position));
            }
        }

        /// <summary>
        /// Detaches FittingMDA_Changed before base disposal. It is skipped when there is no parent
        /// or FittingMDA.
        /// </summary>
        protected override void PerformDispose()
        {
            if (ParentInstrument?.FittingMDA != null)
            {
                ParentInstrument.FittingMDA.Changed -= FittingMDA_Changed;
            }
            base.PerformDispose();
        }
    }
}
