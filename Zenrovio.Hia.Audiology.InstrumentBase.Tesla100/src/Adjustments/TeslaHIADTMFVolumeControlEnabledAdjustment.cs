using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// An Adjustment for controling what values a VC2G based 
    /// control is mapped to use in DTMF devices.
    /// </summary>
    public class TeslaHIADTMFVolumeControlEnabledAdjustment : HIADTMFVolumeControlEnabledAdjustment
    {
        /// <summary>
        /// Synchronizes the position with the instrument parameters.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The target value is 1.0 only when the firmware already has DigitalVcSync at 1.0 and
            // the T2 key mappings are active; in every other case it is 0.0.
            HIAInstrument instrument = ParentInstrument as HIAInstrument;
            double value = Value;
            int position = Position;

            //VCE NEW REQ: If the light remote is put on while a program is running (without a DTMF sync)
            //the HIA code needs to update the HIA adjustment to map VCE as DTMF.
            double mtTK7ExempedValue = 0.0;
            if (instrument.GetParamValue(MemoryTypeID.AdvancedIRAS, ParamIdentifier.DigitalVcSync) == 1.0 &&
                CommonAdjustmentFunctions.GetT2KeyMappingsState(instrument))
            {
                mtTK7ExempedValue = 1.0;
            }

            // The target is a value, not a position, so it is mapped through the taper to the
            // nearest position before it is compared.
            int newPosition = Taper.FindNearestPositionForValue(mtTK7ExempedValue);

            // if the positions are the same, then nothing to do here
            if (position == newPosition)
            {
                // The position already matches, but the stored value may not; an untrusted sync
                // rewrites the parameters through the normal path so the firmware matches the
                // taper again.
                if (!trusted && (value != mtTK7ExempedValue))
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(position, newPosition, newPosition));
                }

                return;
            }

            // A trusted sync only moves the position and refreshes the text, leaving firmware
            // parameters as they are; an untrusted sync pushes the new position back into them.
            if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);

                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
                SetPositionInternally(newPosition);
            }

            // The VC2G tone index is recomputed only when parameters were written, so a trusted
            // sync never changes it.
            if (!trusted)
            {
                CommonAdjustmentFunctions.SetDigitalVC2GToneIndex(m_parentInstrument as HIAInstrument);
            }

            // The true argument marks this as a change raised by a sync; the user-driven path in
            // ChangeThingsThatAffectOtherAdjustments passes false.
            InvokeDtmfChanged(true);
        }

        /// <summary>
        /// Called when [set position internally].
        /// </summary>
        /// <param name="e">The <see cref="Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when [set position externally].
        /// </summary>
        /// <param name="e">The <see cref="Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Changes the things that affect myself.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument parentHIA = ParentInstrument as HIAInstrument;

            // Any position other than PositionOn or PositionOff writes no parameters here, and
            // only the performance string is refreshed.
            if (e.NewPosition == (int)OnOff.On)
            {
                parentHIA.SetParamValue(MemoryTypeID.AdvancedIRAS, ParamIdentifier.DigitalVcSync, Taper[e.NewPosition]);
                // With the feature on, MTTK7_20161 is given the same taper value as DigitalVcSync.
                parentHIA.SetParamValue(MemoryTypeID.AdvancedIRAS, ParamIdentifier.MTTK7_20161, Taper[e.NewPosition]);

                CommonAdjustmentFunctions.SetT2KeyMappings(parentHIA, true);
            }
            else if (e.NewPosition == (int)OnOff.Off)
            {
                parentHIA.SetParamValue(MemoryTypeID.AdvancedIRAS, ParamIdentifier.DigitalVcSync, Taper[e.NewPosition]);

                // When turned off, MTTK7_20161 stays at 1 and the T2 key mappings are cleared if
                // remote programming is still on, so that feature keeps working.
                IAdjustment dtmfRemoteProgrammingEnableAdjustment = ParentInstrument.Adjustments["DTMFRemoteProgrammingEnable"];

                if (dtmfRemoteProgrammingEnableAdjustment != null)
                {
                    if (((IPositionAdjustment)dtmfRemoteProgrammingEnableAdjustment).Position == HIADTMFRemoteProgrammingEnable.PositionOn)
                    {
                        parentHIA.SetParamValue(MemoryTypeID.AdvancedIRAS, ParamIdentifier.MTTK7_20161, 1);

                        CommonAdjustmentFunctions.SetT2KeyMappings(parentHIA, false);
                    }
                    else
                    {
                        parentHIA.SetParamValue(MemoryTypeID.AdvancedIRAS, ParamIdentifier.MTTK7_20161, Taper[e.NewPosition]);
                    }
                }
                else
                {
                    // Without a remote-programming adjustment on this instrument, MTTK7_20161 is
                    // cleared outright.
                    parentHIA.SetParamValue(MemoryTypeID.AdvancedIRAS, ParamIdentifier.MTTK7_20161, 0);
                }
            }

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes the things that affect other adjustments.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument parentHIA = ParentInstrument as HIAInstrument;

            if (e.NewPosition == (int)OnOff.On)
            {
                // Turning on remote-tone volume forces the rotary gesture to position 0 and
                // recalculates reserve gain, so only one volume source stays active.
                if (parentHIA.UserControlManager.IsAnalogRotaryVolumeControlEnabled)
                {
                    ((IPositionAdjustment)parentHIA.Adjustments["GestureRotate"]).Position = 0;
                    CommonAdjustmentFunctions.AdjustReserveGainForVolumeControlChange(parentHIA);
                }

                if (parentHIA.Adjustments["VolumeControlBeepTonesEnabled"] != null)
                {
                    ((IPositionAdjustment)parentHIA.Adjustments["VolumeControlBeepTonesEnabled"]).Position = 1;
                }

                CommonAdjustmentFunctions.SetEnableMTWhenDTMFChanges(parentHIA);
            }
            else
            {
                IInstrumentAdjustment dtmfRemote = parentHIA.Adjustments["DTMFRemoteProgrammingEnable"];
                // When turning off, the MT enable is recalculated only if remote programming is
                // absent or at position 0, so a still-active remote programming keeps its setting.
                if ((dtmfRemote != null && ((IPositionAdjustment)dtmfRemote).Position == 0) || dtmfRemote == null)
                {
                    CommonAdjustmentFunctions.SetEnableMTWhenDTMFChanges(parentHIA);
                }
            }

            // The VC range, beep tones, indicators and ear-to-ear adjustments are updated in this
            // order, after the parameter writes above.
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition(parentHIA, this, e);

            CommonAdjustmentFunctions.TatraSyncVCBeepToneAdjustments(parentHIA);

            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);

            if (ParentInstrument != null)
            {
                CommonAdjustmentFunctions.UpdateEarToEarVolumeControlEnableAdjustment(ParentInstrument);
                CommonAdjustmentFunctions.UpdateEarToEarMemoriesEnableAdjustment(ParentInstrument);
            }

            InvokeDtmfChanged(false);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is tinnitus level control enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is tinnitus level control enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool IsTinnitusLevelControlEnabled
        {
            get
            {
                bool enabledInAnyMemory = false;

                // Only V6 fitting data can report tinnitus per memory; older data always gives
                // false here.
                var mda = ((HIAInstrument)ParentInstrument).FittingMDA as IFittingMdaV6;
                if (mda != null)
                {
                    enabledInAnyMemory = mda.IsTinnitusEnabledInAnyMemory;
                }

                return Position == (int)OnOff.On 
                    && ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusLevelDtmfSupportEnabled)
                    && enabledInAnyMemory;
            }
        }
    }
}
