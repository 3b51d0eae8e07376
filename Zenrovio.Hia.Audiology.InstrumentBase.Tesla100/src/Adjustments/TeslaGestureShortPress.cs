/*
 * Maps the hearing instrument's push-button short press to a user-control function and keeps that
 * choice in step with the E2E_DualGrip_DoubleClick_Sw parameter. Reading goes through
 * OnSyncPositionWithParameters, which looks the stored value up in both the plain and the E2E
 * taper, takes the larger position and also derives the linked E2E adjustment's position from
 * which taper won. Writing goes through ChangeThingsThatAffectMyself, which writes the active
 * taper's value to every user-control memory block. ChangeThingsThatAffectOtherAdjustments then
 * updates the E2E adjustment, the extended-press gestures and the indicator availability. The
 * tapers depend on the instrument side, so a side change seen by FittingMDA_Changed reloads them
 * and rewrites the parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGestureShortPress : HIAGestureShortPress
    {
        /// <summary>
        /// Side last handled by FittingMDA_Changed, which acts only when ParentInstrument.Side
        /// differs from it; the sync code also uses it to turn left/right composite directions into
        /// sprinkler increase or decrease.
        /// </summary>
        private Side _instrumentSide;
        /// <summary>
        /// Taper used to read and write the parameter while the E2E adjustment is at position 0;
        /// loaded per side by SetTapers.
        /// </summary>
        private Taper _shortPressTaper;
        /// <summary>
        /// Taper used while the E2E adjustment is above 0; its name also includes the CROS/BiCROS
        /// device type, so each device type gets its own value table.
        /// </summary>
        private Taper _shortPressTaperE2E;
        /// <summary>
        /// Written only by SetEnabledStateOfEarToEarCompositeUserControlFunctions; it gates the
        /// left/right composite positions in SetEnabledStates and the fallback in
        /// SetToSprinklerDecreaseIfPositionInvalid.
        /// </summary>
        private bool _binauralCompositeFunctionAvailable;

        public override UserControlGesture GestureType => UserControlGesture.PushButtonShortPress;

        /// <summary>
        /// Blocks the short-press value is written to: a two-handed instrument gets it in both
        /// Fitting_Mda and Hive, any other instrument only in AudiologyMda. Being an iterator, the
        /// feature is checked again each time the sequence is enumerated.
        /// </summary>
        protected virtual IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                if (ParentInstrument.Has(Definition.AudiologyFeature.TwoHanded))
                {
                    yield return MemoryTypeID.Fitting_Mda;
                    yield return MemoryTypeID.Hive;
                }
                else
                {
                    yield return MemoryTypeID.AudiologyMda;
                }
            }
        }

        /// <summary>
        /// Single block the value is read back from; for two-handed instruments this is
        /// Fitting_Mda, the first of the blocks written above, so reads and writes agree.
        /// </summary>
        protected virtual MemoryTypeID PositionMemoryBlock =>
            ParentInstrument.Has(Definition.AudiologyFeature.TwoHanded)
                ? MemoryTypeID.Fitting_Mda
                : MemoryTypeID.AudiologyMda;

        /// <summary>
        /// The flag must be stored before SetEnabledStates rebuilds the enabled table, and the
        /// table must be rebuilt before the position check, because that check reads
        /// Taper.EnabledStates.
        /// </summary>
        public override void SetEnabledStateOfEarToEarCompositeUserControlFunctions(bool enable)
        {
            _binauralCompositeFunctionAvailable = enable;
            SetEnabledStates();
            SetToSprinklerDecreaseIfPositionInvalid();
        }

        private void SetToSprinklerDecreaseIfPositionInvalid()
        {
            // Moves the position off a binaural composite direction only when composites are
            // unavailable and either the new table disables the current position or the ear-to-ear
            // pair address is not valid; a composite position that stays enabled with a valid pair
            // is kept.
            if (!_binauralCompositeFunctionAvailable && PositionAsUserControlFunction.IsBinauralCompositeDirection() &&
                (!Taper.EnabledStates[Position] || !ParentInstrument.IsE2EPairAddressValid()))
            {
                PositionAsUserControlFunction = PositionAsUserControlFunction.ToSprinklerDecrease();
            }
        }

        /// <summary>
        /// Re-runs the write path with old, new and requested positions all equal to the current
        /// one, so the parameters are rewritten with whichever taper the E2E adjustment now
        /// selects; without an E2E adjustment it does nothing.
        /// </summary>
        public void RefreshParameters()
        {
            if (E2EAdjustment != null)
            {
                ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(Position, Position,
                    Position));
            }
        }

        /// <summary>
        /// Find position in taper that correspond to the parameter value stored in the hearing instrument. 
        /// Both the short press taper and the e2e taper are searched.
        /// </summary>
        /// <returns>Account for e2e press. Which ever value is larger.</returns>
        public int GetShortPressPositionFromParameters()
        {
            double parameterValue =
                ParentHIAInstrument.GetParamValue(PositionMemoryBlock, ParamIdentifier.E2E_DualGrip_DoubleClick_Sw);
            // The same stored value is looked up in both tapers, because it may have been written
            // with either of them.
            int position = _shortPressTaper.FindPositionForValue(parameterValue, 0);
            int e2ePosition = _shortPressTaperE2E.FindPositionForValue(parameterValue, 0);
            // Example: if the plain taper yields 2 and the E2E taper yields 7, the result is 7.
            return Math.Max(position, e2ePosition);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double valueBeforeSynch = Value;
            double valueToSyncTo =
                ParentHIAInstrument.GetParamValue(PositionMemoryBlock, ParamIdentifier.E2E_DualGrip_DoubleClick_Sw);
            int positionBeforeSynch = Position;

            int position = _shortPressTaper.FindPositionForValue(valueToSyncTo, 0);
            int e2ePosition = _shortPressTaperE2E.FindPositionForValue(valueToSyncTo, 0);
            // The E2E adjustment is taken as on only when the E2E taper gives a strictly larger
            // position; on a tie, for example both lookups giving 4, it is set to 0.
            int isE2AdjustmentEnabled = e2ePosition > position ? 1 : 0;
            int positionToSetTo = Math.Max(position, e2ePosition);
            // Taper positions are used directly as UserControlFunction values here and in the
            // switch below.
            UserControlFunction userControlFunctionSetTo = (UserControlFunction) positionToSetTo;

            // A binaural composite direction read back is checked against the extended press's
            // function read from its own parameters. If the two differ but belong to the same
            // control group (volume, tinnitus level or accessory volume), the short press is
            // turned into the matching sprinkler direction for this side.
            if (userControlFunctionSetTo.IsBinauralCompositeVolumeControlDirection() ||
                userControlFunctionSetTo.IsBinauralCompositeTinnitusLevelControlDirection() ||
                userControlFunctionSetTo.IsBinauralCompositeAccessoryVolumeControlDirection())
            {
                UserControlFunction extendPressFunctionSetTo =
                    (UserControlFunction) ((TeslaGestureExtendedPress) ParentInstrument.Adjustments["GestureExtendedPress"])
                        .GetExtendedPressPositionFromParameters();
                if (userControlFunctionSetTo != extendPressFunctionSetTo)
                {
                    if ((userControlFunctionSetTo.IsCompositeVolumeControlDirection() 
                         && extendPressFunctionSetTo.IsCompositeVolumeControlDirection()) 
                        || (userControlFunctionSetTo.IsCompositeTinnitusLevelControlDirection()
                            && extendPressFunctionSetTo.IsCompositeTinnitusLevelControlDirection())
                        || (userControlFunctionSetTo.IsCompositeAccessoryVolumeControlDirection()
                            && extendPressFunctionSetTo.IsCompositeAccessoryVolumeControlDirection()))
                    {
                        switch (userControlFunctionSetTo)
                        {
                            // Example: VolumeLeftRaiseRightLower on a right instrument becomes
                            // VolumeSprinklerDecrease, on a left one VolumeSprinklerIncrease; the
                            // other five cases follow the same pattern of raise to Increase and
                            // lower to Decrease for this side.
                            case UserControlFunction.VolumeLeftRaiseRightLower:
                                positionToSetTo = (int) (_instrumentSide == Side.Right ? UserControlFunction.VolumeSprinklerDecrease : UserControlFunction.VolumeSprinklerIncrease);
                                break;
                            case UserControlFunction.VolumeRightRaiseLeftLower:
                                positionToSetTo = (int) (_instrumentSide == Side.Right ? UserControlFunction.VolumeSprinklerIncrease : UserControlFunction.VolumeSprinklerDecrease);
                                break;
                            case UserControlFunction.TinnitusLeftRaiseRightLower:
                                positionToSetTo = (int) (_instrumentSide == Side.Right ? UserControlFunction.TinnitusLevelSprinklerDecrease : UserControlFunction.TinnitusLevelSprinklerIncrease);
                                break;
                            case UserControlFunction.TinnitusRightRaiseLeftLower:
                                positionToSetTo = (int) (_instrumentSide == Side.Right ? UserControlFunction.TinnitusLevelSprinklerIncrease : UserControlFunction.TinnitusLevelSprinklerDecrease);
                                break;
                            case UserControlFunction.AccessoryVolumeLeftRaiseRightLower:
                                positionToSetTo = (int) (_instrumentSide == Side.Right ? UserControlFunction.AccessoryVolumeSprinklerDecrease : UserControlFunction.AccessoryVolumeSprinklerIncrease);
                                break;
                            case UserControlFunction.AccessoryVolumeRightRaiseLeftLower:
                                positionToSetTo = (int) (_instrumentSide == Side.Right ? UserControlFunction.AccessoryVolumeSprinklerIncrease : UserControlFunction.AccessoryVolumeSprinklerDecrease);
                                break;
                        }
                    }
                }
            }

            try
            {
                // Flag marking that position changes come from a sync; the finally block clears it
                // even if a step throws.
                InMiddleOfSynchOperation = true;
                // The E2E adjustment is corrected without parameter writes and before this
                // gesture's own position, so that ChangeThingsThatAffectMyself, which picks its
                // taper from this position, agrees with the value just read if it runs later in
                // the sync.
                if (E2EAdjustment != null && ((IPositionAdjustment)E2EAdjustment).Position != isE2AdjustmentEnabled)
                {
                    ((HIAAdjustmentBase)E2EAdjustment).SetPositionInternallyWithoutParameterChanges
                        (isE2AdjustmentEnabled);
                }

                // With the position unchanged, the parameters are rewritten only on an untrusted
                // sync whose stored value differs from the current Value.
                if (positionBeforeSynch == positionToSetTo)
                {
                    if (!trusted && valueBeforeSynch != valueToSyncTo)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(positionBeforeSynch,
                            positionToSetTo, positionToSetTo));
                    }
                }
                else
                {
                    // A trusted sync adopts the position without writing parameters; an untrusted
                    // one goes through the full set path.
                    if (trusted)
                    {
                        SetPositionInternallyWithoutParameterChanges(positionToSetTo);
                    }
                    else
                    {
                        SetPositionInternally(positionToSetTo);
                    }
                }
            }
            finally
            {
                InMiddleOfSynchOperation = false;
            }

            // The performance string is refreshed even when the position did not change.
            CalculateAndSetPerformanceString(positionToSetTo);
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The taper that matches the E2E adjustment's current state decides the value written,
            // so the same position can store different values with E2E on and off.
            Taper activeTaper = E2EAdjustment != null && ((IPositionAdjustment)E2EAdjustment).Position > 0
                ? _shortPressTaperE2E
                : _shortPressTaper;
            UserControlMemoryBlocks.ForEach(
                memoryType =>
                {
                    ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.E2E_DualGrip_DoubleClick_Sw,
                        activeTaper[Position]);
                });
            TeslaGestureExtendedPress teslaGestureExtendedPress =
                ParentInstrument.Adjustments["GestureExtendedPress"] as TeslaGestureExtendedPress;
            // When the extended press is disabled, its EP_Tap3 parameter receives the same value
            // as the short press, in the extended press's own memory blocks.
            if (teslaGestureExtendedPress != null && teslaGestureExtendedPress.PositionAsUserControlFunction.IsDisabled())
            {
                teslaGestureExtendedPress.UserControlMemoryBlocks.ForEach(memoryType =>
                {
                    ParentHIAInstrument.SetParamValue(memoryType, ParamIdentifier.EP_Tap3,
                        activeTaper[Position]);
                });
            }

            CommonAdjustmentFunctions.UpdateE2EParametersForODATUserControl(ParentHIAInstrument);
            CalculateAndSetPerformanceString(Position);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The E2E adjustment starts at 1 and is forced to 0 for an NFMI receiver, a disabled
            // or power-off function, or a volume or tinnitus-level function on an instrument with
            // the matching limited-E2E feature. Example: a volume function on an instrument with
            // LimitedE2EUserControlsVolume sets it to 0.
            if (E2EAdjustment != null)
            {
                int newPosition = 1;
                if (ParentInstrument.IsNFMIReceiver())
                {
                    newPosition = 0;
                }
                else if (PositionAsUserControlFunction.IsDisabled())
                {
                    newPosition = 0;
                }
                else if (PositionAsUserControlFunction.IsPowerOff())
                {
                    newPosition = 0;
                }
                else if (PositionAsUserControlFunction.IsVolumeControl() &&
                         ParentInstrument.Has(Definition.AudiologyFeature.LimitedE2EUserControlsVolume))
                {
                    newPosition = 0;
                }
                else if (PositionAsUserControlFunction.IsTinnitusLevelControl() &&
                         ParentInstrument.Has(Definition.AudiologyFeature.LimitedE2EUserControlsTinnitusVolume))
                {
                    newPosition = 0;
                }

                ((IPositionAdjustment)E2EAdjustment).Position = newPosition;
                // Enabled state is recomputed after the position so it reflects the new value.
                E2EAdjustment.UpdateEnabledState();
            }

            // Extended-press gestures follow same-side composite directions; this runs after the
            // E2E update above.
            SetOtherGesturesIfCompositeDirectionChanged(e);

            ((ParentInstrument.Adjustments["GMRActiveE2E"] as TeslaGMRActiveE2E))?.SetPositionBasedOnOtherAdjustments();

            // When the extended-press E2E gesture is disabled here, reserve gain is recalculated
            // for the volume-control change.
            if (PositionAsUserControlFunction.IsVolumeControl())
            {
                // GestureExtendedPressE2E only supports memory change or volume change if they are opposite sides.
                IGestureAdjustment extendedPressE2E = ParentInstrument.UserControlManager.GestureAdjustments
                    .FirstOrDefault(a => a.GestureType.Equals(UserControlGesture.ExtendedPressE2E));
                if (extendedPressE2E != null && extendedPressE2E.PositionAsUserControlFunction.IsVolumeControl())
                {
                    extendedPressE2E.PositionAsUserControlFunction = UserControlFunction.Disabled;
                    CommonAdjustmentFunctions.AdjustReserveGainForVolumeControlChange(ParentHIAInstrument);
                }
            }

            // Each indicator group is recomputed only when the move crosses into or out of that
            // function group; a move within one group leaves that group's indicators untouched.
            if (((UserControlFunction) e.OldPosition).IsMemoryChange() !=
                PositionAsUserControlFunction.IsMemoryChange())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForMemoryChangeIndicators(
                    ParentInstrument, true);
            }

            if (((UserControlFunction) e.OldPosition).IsMuteToggle() != PositionAsUserControlFunction.IsMuteToggle())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForMuteIndicator(ParentInstrument, true);
            }

            if (((UserControlFunction) e.OldPosition).IsVolumeControl() != PositionAsUserControlFunction.IsVolumeControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
            }

            if (((UserControlFunction) e.OldPosition).IsBalanceControl() != PositionAsUserControlFunction.IsBalanceControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForBalanceIndicators(ParentInstrument, true, false);
            }

            if (((UserControlFunction) e.OldPosition).IsTinnitusLevelControl() !=
                PositionAsUserControlFunction.IsTinnitusLevelControl())
            {
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(ParentInstrument, true);
            }
        }

        /// <summary>
        /// Entering a same-side composite direction copies this position to the extended press and
        /// sets the extended-press E2E gesture to 1; leaving one sets both to Disabled. Any other
        /// change leaves them alone.
        /// </summary>
        private void SetOtherGesturesIfCompositeDirectionChanged(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // These are ok to be null here since not all products have these adjustments
            HIAAdjustmentBase extendedPressAdjustment =
                ParentInstrument.Adjustments["GestureExtendedPress"] as HIAAdjustmentBase;
            HIAAdjustmentBase extendedPressE2EAdjustment =
                ParentInstrument.Adjustments["GestureExtendedPressE2E"] as HIAAdjustmentBase;
            // Beep-tone enablement is recomputed only when one of the two branches changed the
            // extended presses.
            bool setBeepTone = false;

            if (PositionAsUserControlFunction.IsSameSideCompositeDirection())
            {
                if (extendedPressAdjustment != null)
                {
                    extendedPressAdjustment.SetPositionInternally(Position);
                }

                if (extendedPressE2EAdjustment != null)
                {
                    extendedPressE2EAdjustment.SetPositionInternally(1);
                }

                setBeepTone = true;
            }
            else if (((UserControlFunction) e.OldPosition).IsSameSideCompositeDirection())
            {
                if (extendedPressAdjustment != null)
                {
                    extendedPressAdjustment.SetPositionInternally((int) UserControlFunction.Disabled);
                }

                if (extendedPressE2EAdjustment != null)
                {
                    extendedPressE2EAdjustment.SetPositionInternally((int) (UserControlFunction.Disabled));
                }

                setBeepTone = true;
            }

            if (setBeepTone)
            {
                // The pediatric group from the fitting MDA is passed in to decide beep-tone
                // enablement.
                ParentInstrument.IndicatorMgr.DetermineBeepToneEnabledState(((IFittingMdaV1) ParentInstrument.FittingMDA)
                    .PediatricGroup);
            }
        }

        protected override void SetEnabledStates()
        {
            // One entry per UserControlFunction value, indexed by the cast value; any function not
            // set below stays disabled.
            bool[] stateArray = new bool[System.Enum.GetValues(typeof(UserControlFunction)).Length];
            bool isCrosBiCros = ParentInstrument.CrosBiCrosDeviceType.IsPartOfCrosSystem();
            bool isEnabled = _binauralCompositeFunctionAvailable;
            int position = Position;

            stateArray[(uint) UserControlFunction.Disabled] = true;
            stateArray[(uint) UserControlFunction.PowerOff] = true;
            stateArray[(uint) UserControlFunction.Mute] = true;
            stateArray[(uint) UserControlFunction.MemoryIncrease] = true;
            // A left/right composite direction is offered when composites are available or when it
            // is already the current position, so the current selection never shows as disabled.
            // Example: with composites off and position VolumeRightRaiseLeftLower, only that
            // composite stays enabled.
            stateArray[(uint) UserControlFunction.VolumeLeftRaiseRightLower] =
                isEnabled || position == (int) UserControlFunction.VolumeLeftRaiseRightLower;
            stateArray[(uint) UserControlFunction.VolumeRightRaiseLeftLower] =
                isEnabled || position == (int) UserControlFunction.VolumeRightRaiseLeftLower;
            stateArray[(uint) UserControlFunction.VolumeSprinklerIncrease] = true;
            stateArray[(uint) UserControlFunction.VolumeSprinklerDecrease] = true;
            // DualChannel support gates the balance controls and, together with the composite
            // flag, the tinnitus directions.
            bool balanceControlAvailable = ParentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DualChannel);
            stateArray[(uint) UserControlFunction.BalanceTransmitterRaiseReceiverLower] = balanceControlAvailable;
            stateArray[(uint) UserControlFunction.BalanceReceiverRaiseTransmitterLower] = balanceControlAvailable;
            stateArray[(uint) UserControlFunction.TinnitusLeftRaiseRightLower] = 
                (isEnabled && balanceControlAvailable) || position == (int)UserControlFunction.TinnitusLeftRaiseRightLower;
            stateArray[(uint) UserControlFunction.TinnitusRightRaiseLeftLower] =
                (isEnabled && balanceControlAvailable) || position == (int)UserControlFunction.TinnitusRightRaiseLeftLower;
            stateArray[(uint) UserControlFunction.TinnitusLevelSprinklerIncrease] = balanceControlAvailable;
            stateArray[(uint) UserControlFunction.TinnitusLevelSprinklerDecrease] = balanceControlAvailable;
            // Accessory streaming is offered only in a CROS system; accessory up/down also needs
            // composites.
            stateArray[(uint) UserControlFunction.AccessoryStream] = isCrosBiCros;
            stateArray[(uint) UserControlFunction.AccessoryVolumeUpDown] = isCrosBiCros && isEnabled;
            stateArray[(uint) UserControlFunction.AccessoryVolumeDownUp] = isCrosBiCros && isEnabled;

            // Remote XLS Mute UI is linked and depends on this Adjustment, so they must be enabled/disabled together. This is not enforced by xlsx, so we must enforce it here.
            bool remoteMuteAndXls = ParentInstrument.Has(Definition.AudiologyFeature.UCRemoteMuteXLS);
            stateArray[(uint) UserControlFunction.VolumeUpDown] = remoteMuteAndXls;
            stateArray[(uint) UserControlFunction.VolumeDownUp] = remoteMuteAndXls;
            stateArray[(uint) UserControlFunction.AccessoryVolumeLeftRaiseRightLower] = remoteMuteAndXls;
            stateArray[(uint) UserControlFunction.AccessoryVolumeRightRaiseLeftLower] = remoteMuteAndXls;
            stateArray[(uint) UserControlFunction.AccessoryVolumeSprinklerIncrease] = remoteMuteAndXls;
            stateArray[(uint) UserControlFunction.AccessoryVolumeSprinklerDecrease] = remoteMuteAndXls;
            // The composite-enabling entry depends only on the BinauralComposite feature.
            stateArray[(uint) UserControlFunction.EnableAdvancedComposites] = ParentInstrument.Has(Definition.AudiologyFeature.BinauralComposite);
            // SetToSprinklerDecreaseIfPositionInvalid reads this table, so it must be assigned
            // before that check.
            this.Taper.EnabledStates = stateArray;
        }

        /// <summary>
        /// Runs only on a side change: first a trusted sync that adopts the stored value without
        /// writing, then the tapers are reloaded for the new side, then the parameters are
        /// rewritten with them.
        /// </summary>
        private void FittingMDA_Changed(object sender, System.EventArgs e)
        {
            if (_instrumentSide != ParentInstrument.Side)
            {
                _instrumentSide = ParentInstrument.Side;
                OnSyncPositionWithParameters(trusted: true);
                SetTapers();
                ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(Position, Position,
                    Position));
            }
        }

        private void SetTapers()
        {
            // Only the right side adds a suffix; a left instrument uses the unsuffixed names.
            // Example: a right instrument loads Name + "ParameterRight" and Name + "Parameter" +
            // device type + "WithE2ERight".
            string sideString = string.Empty;
            if (ParentHIAInstrument.Side == Side.Right)
            {
                sideString = ParentHIAInstrument.Side.ToString();
            }
            
            _shortPressTaper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "Parameter" + sideString);
            _shortPressTaperE2E = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name + "Parameter" +
                                                                                     ParentInstrument
                                                                                         .CrosBiCrosDeviceType +
                                                                                     "WithE2E" + sideString);
        }

        /// <summary>
        /// Detaches the side-change handler before base disposal; the null-conditional skips this
        /// when there is no parent or fitting MDA.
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
