/*
 * Drives a two-position on/off setting whose position 1 turns on DTMF volume control. It does this
 * by writing the T2BleMode parameter and the T2 key-mapping state in DRT1 memory, and it rebuilds
 * the position from those same values. A sync from parameters derives the position from T2BleMode
 * plus the key-mapping state. An internal set writes only this adjustment's own parameters, while
 * an external set also rewrites related adjustments such as physical volume control, gesture, beep
 * tone and indicator settings. The sync path ends by raising DTMFChanged with true and the
 * external path with false, each passing the current position.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIADTMFVolumeControlEnabledAdjustment : HIAPhysicalVolumeControlEnabledAdjustment,
    IExternalUserControl,
        IUserControlEnabledAdjustment
    {
        /// <summary>
        /// Raised at the end of every parameter sync (flag true) and every external position change
        /// (flag false); handlers receive that flag and base.Position.
        /// </summary>
        public event DTMFChangeEventHandler DTMFChanged;
        public void InvokeDtmfChanged(bool synch)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot leave a null to invoke.
            DTMFChangeEventHandler handler = DTMFChanged;
            if (handler != null)
            {
                handler(synch, base.Position);
            }
        }

        /// <summary>
        /// Starts enabled at position 1; with the taper { 0, 1 }, position 0 maps to value 0 and
        /// position 1 to value 1, so the nearest-position search can only return 0 or 1.
        /// </summary>
        public HIADTMFVolumeControlEnabledAdjustment()
        {
            m_name = "DTMFVolumeControlEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.V2_HigherHigher_DTMFVolumeControlEnabledAdjustmentToolTipText);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.V2_HigherHigher_DTMFVolumeControlEnabledAdjustmentUndoText);
            m_undoTextType = UndoTextType.UserControls;
            m_position = 1;

            double[] taperArray = { 0, 1 };
            m_taper = new Taper(taperArray);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Continuous; }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;

            double savedValue = base.Value;

            int oldPosition = base.Position;
            double parameterValue = 0;

            // Position 1 is inferred only when T2BleMode equals RemoteExceptVolLocal and the key
            // mappings report true; any other mode, or that mode with key mappings off, yields
            // value 0 and so position 0.
            double T2bleMode = HIAInstrument.GetParamValue(MemoryTypeID.DRT1, ParamIdentifier.T2BleMode);

            if((T2bleMode == (double)T2BleMode.RemoteExceptVolLocal) &&
                CommonAdjustmentFunctions.GetT2KeyMappingsState(HIAInstrument))
            {
                parameterValue = 1;
            }

            int newPosition = base.Taper.FindNearestPositionForValue(parameterValue);

            // Same position: a trusted sync does nothing, while an untrusted one rewrites this
            // adjustment's parameters through OnSetPositionInternally only when base.Value differs
            // from the derived value.
            if (oldPosition == newPosition)
            {
                if (!trusted)
                {
                    if (savedValue != parameterValue)
                    {
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                // Different position: a trusted sync just moves the position and refreshes the
                // performance string without writing parameters, while an untrusted one goes
                // through base.SetPositionInternally instead.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }
            }
            // The DigitalVC2G tone index is recomputed only on untrusted syncs, after the position
            // has been settled above.
            if (!trusted)
            {
                CommonAdjustmentFunctions.SetDigitalVC2GToneIndex((HIAInstrument)m_parentInstrument);
            }
            // Listeners are notified with true on every sync, whether or not the position changed.
            InvokeDtmfChanged(true);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Own parameters are written first, so the dependent updates run after T2BleMode and the
        /// key mappings already hold the new state.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Only positions 1 and 0 write parameters; both branches end by refreshing the performance
        /// string for the new position.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;
            if (e.NewPosition == 1)
            {
                // Enabling writes the taper value for position 1 into T2BleMode and turns the T2
                // key mappings on.
                HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.T2BleMode, m_taper[e.NewPosition]);
                CommonAdjustmentFunctions.SetT2KeyMappings(HIAInstrument, true);
                // The DTMFVC2GToneIndex write runs when the firmware fails the Evanston version
                // check, or whenever a PhysicalVolumeControl adjustment exists.
                if ((!HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(ParentInstrument) ||
                       HIAInstrument.Adjustments["PhysicalVolumeControl"] != null))
                {
                    HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.DTMFVC2GToneIndex,
                        0, 1, false);
                }
            }
            else if (e.NewPosition == 0)
            {
                // Disabling depends on DTMFRemoteProgrammingEnable: if it is present at position
                // 1, T2BleMode becomes RemoteExceptVolLocal with key mappings off; if present at
                // another position, T2BleMode gets the taper value for position 0; if absent,
                // T2BleMode becomes Remote.
                IAdjustment DTMFRemoteProgrammingEnableAdjustment = ParentInstrument.Adjustments["DTMFRemoteProgrammingEnable"];
                if (DTMFRemoteProgrammingEnableAdjustment != null)
                {
                    if (((IPositionAdjustment)DTMFRemoteProgrammingEnableAdjustment).Position == 1)
                    {
                        HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.T2BleMode, (double)T2BleMode.RemoteExceptVolLocal);
                        CommonAdjustmentFunctions.SetT2KeyMappings(HIAInstrument, false);
                    }
                    else
                    {
                        HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.T2BleMode, m_taper[e.NewPosition]);
                    }
                }
                else
                {
                    HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.T2BleMode, (double)T2BleMode.Remote);
                }

                // With a PhysicalVolumeControl adjustment present, the DTMFVC2GToneIndex write
                // uses 0 where the enabling branch uses 1.
                if(HIAInstrument.Adjustments["PhysicalVolumeControl"] != null)
                {
                    HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.DTMFVC2GToneIndex,
                        0, 0, false);
                }
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Runs only on external changes: it sets the digital VC axis ranges first, applies the
        /// position-1 side effects, resyncs beep tones, the MT enable state, indicator availability
        /// and the ear-to-ear adjustments, and only then raises DTMFChanged with false.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;
            // set axis ranges
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition(HIAInstrument, this, e);
            // Turning DTMF volume control on sets PhysicalVolumeControlEnabled to 0, sets
            // GestureRotate to 0 when the analog rotary volume control is enabled, and sets
            // VolumeControlBeepTonesEnabled to 1; turning it off changes none of these.
            if (e.NewPosition == 1)
            {
                // update T2 key mapping
                if (HIAInstrument.Adjustments["PhysicalVolumeControlEnabled"] != null)
                {
                    ((IPositionAdjustment)(HIAInstrument.Adjustments["PhysicalVolumeControlEnabled"])).Position = 0;
                }
                // update T2 gestures
                if(HIAInstrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled)
                {
                    ((IPositionAdjustment)(HIAInstrument.Adjustments["GestureRotate"])).Position = 0;
                }
                // update volume beep tones section when locking in volume uc
                if (HIAInstrument.Adjustments["VolumeControlBeepTonesEnabled"] != null)
                {
                    ((IPositionAdjustment)(HIAInstrument.Adjustments["VolumeControlBeepTonesEnabled"])).Position = 1;
                }
            }
            CommonAdjustmentFunctions.TatraSyncVCBeepToneAdjustments((HIAInstrument)m_parentInstrument);
            CommonAdjustmentFunctions.SetEnableMTWhenDTMFChanges((HIAInstrument)m_parentInstrument);

            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
            
            // The ear-to-ear enable adjustments are updated only when a parent instrument is set.
            if(ParentInstrument != null)
            { 
                CommonAdjustmentFunctions.UpdateEarToEarVolumeControlEnableAdjustment(ParentInstrument);
                CommonAdjustmentFunctions.UpdateEarToEarMemoriesEnableAdjustment(ParentInstrument);
            }

            InvokeDtmfChanged(false);
        }

        /// <summary>
        /// The performance string list is built once from the taper and cached, then indexed by
        /// position, so the position must lie within that list.
        /// </summary>
        protected override void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(base.Name, base.Taper);
                m_performanceListFilled = true;
            }
            base.SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// IsEarLevelControl, IsBalanceControlEnabled and TriggersVolumeIndicators return fixed
        /// values; only the mute toggle and the tinnitus enabled state depend on the position.
        /// </summary>
        public override bool IsEarLevelControl
        {
            get { return false; }
        }

        /// <summary>
        /// True only while the position is 1 and the definition supports V3_TinnitusMgr;
        /// CouldTinnitusLevelControlBeEnabled below checks the feature alone.
        /// </summary>
        public virtual bool IsTinnitusLevelControlEnabled
        {
            get 
            {
                return (base.Position == 1) &&
                    ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.V3_TinnitusMgr);
            }
        }

        public bool IsBalanceControlEnabled
        {
            get
            {
                return false;
            }
        }

        public bool IsMuteToggleEnabled
        {
            // Only enable the mute toggle when the DTMF VC is enabled
            get 
            {
                return (base.Position == 1);
            }
        }

        public bool CouldTinnitusLevelControlBeEnabled
        {
            get 
            {
                return ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.V3_TinnitusMgr);
            }
        }

        public bool TriggersVolumeIndicators { get { return true; } }
    }
}
