/*
 * A two-position switch (0 excludes, 1 includes) decides whether the last memory takes part in the
 * memory toggle rotation. It does this by writing a rotation length into
 * ID_LAST_MEMORY_INC_IN_ROT: the full memory count when the last memory is included, one less when
 * it is excluded. Syncing maps that count back to a position, and it forces exclusion, persisting
 * the shorter count, when the last memory's environment is Disabled. After memories are
 * synchronized, a handler on the fourth memory's environment changes enables or disables the
 * control and resets the position, including the same adjustment on the other-side instrument.
 * DesynchronizeMemories removes that handler. External changes also recalculate several indicator
 * states.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Controls whether the 4th memory should be included or not in memory toggle rotation.
    /// </summary>
    public class HIAIncludeLastMemoryInRotation
        : HIAInstrumentAdjustmentBase, Zenrovio.Hia.Audiology.Instrument.IMemorySyncronizeAdjustment
    {
        /// <summary>
        /// Guards against subscribing twice to the fourth memory's event. It is set even when fewer
        /// than four memories exist and nothing was attached.
        /// </summary>
        private bool _memoryChangeEventHandlerInitialized;


        /// <summary>
        /// Constructor
        /// </summary>
        public HIAIncludeLastMemoryInRotation()
        {
            // The same name string is used to find this adjustment on the other-side instrument in
            // Memory4_MemoryEnvironmentPartiallyChanged.
            m_name = "IncludeLastMemoryInRotation";
            m_ToolTipTextBase = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTIncludeLastMemoryInRotation);
            m_undoText = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTIncludeLastMemoryInRotationU);
        }

		/// <inheritdoc/>
        protected override void OnParentSet()
        {
            m_taper = Instrument.TaperLookup.GetAdjustmentTaper
                ("IncludeLastMemoryInRotation");
        }

		/// <inheritdoc/>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.Discrete;
            }
        }

		/// <inheritdoc/>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia = Instrument;
            // Value is kept so that an untrusted sync can detect a stored count that differs from
            // it even when the position is unchanged.
            double origValue = Value;

            int origPosition = Position;
            // The parameter holds a rotation length, not a 0/1 flag. Example: with four memories,
            // 4 maps to position 1 and any other value maps to position 0.
            double memoryToggleVal = hia.GetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_LAST_MEMORY_INC_IN_ROT);

            int dtValue;
            // if last memory is 1, it must be on for this to be set... otherwise, restore and perist it to 0

            if (memoryToggleVal == MemoryCount)
            {
                dtValue = 1;
                // A disabled last memory cannot be in the rotation, so the position is forced to
                // 0. The shortened count is written back here, in both the trusted and untrusted
                // paths.
                if (FittingMda.GetMemoryEnvironment(MemoryCount - 1) == MemoryEnvironment.Disabled)
                {
                    dtValue = 0;
                    memoryToggleVal = MemoryCount - 1;
                    // need to persist 3
                    hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_LAST_MEMORY_INC_IN_ROT, memoryToggleVal);
                }
            }
            else
            {
                dtValue = 0;
            }
            // A matching position with a differing value makes an untrusted sync rewrite the
            // parameter through ChangeThingsThatAffectMyself.
            if (origPosition == dtValue)
            {
                if (!trusted)
                {
                    if (origValue != memoryToggleVal)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(origPosition, dtValue, dtValue));
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    // A trusted sync only moves the slider and updates the text. Apart from the
                    // disabled-memory write above, no parameter is touched.
                    SetPositionInternallyWithoutParameterChanges(dtValue);
                    CalculateAndSetPerformanceString(dtValue);
                }
                else
                {
                    SetPositionInternally(dtValue);
                }
            }
        }

		/// <inheritdoc/>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Internal changes write only this adjustment's parameter and text. They skip the
            // indicator recalculation done for external changes.
            ChangeThingsThatAffectMyself(e);
        }

		/// <inheritdoc/>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // External changes write the parameter first, so the indicator recalculation that
            // follows sees the new rotation length.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }


        #region IMemorySyncronizeAdjustment implementation

		/// <inheritdoc/>
        public void ProcessMemoriesSynchronized()
        {
            // Runs the subscription and the initial enabled state only once per synchronize cycle.
            if (!_memoryChangeEventHandlerInitialized)
            {
                // Memories[3] is the fourth memory, so instruments with fewer than four memories
                // get no handler and keep their current enabled state.
                if (ParentInstrument.Memories.Count >= 4
                    && !_memoryChangeEventHandlerInitialized)
                {
                    ParentInstrument.Memories[3].MemoryEnvironmentPartiallyChanged +=
                        Memory4_MemoryEnvironmentPartiallyChanged;
                    MemoryEnvironment currentMemoryEnvironment = ParentInstrument.Memories[3].MemoryEnvironment;
                    // Only Disabled switches the control off. The listed automatic environments
                    // and every other environment all enable it.
                    switch (currentMemoryEnvironment)
                    {
                        case MemoryEnvironment.MEMORY_AUTO_LIST_LISTEN:
                        case MemoryEnvironment.MEMORY_AUTO_LIST_LISTEN_TELE:
                        case MemoryEnvironment.MEMORY_AUTO_LIST_N_SPEECH:
                        case MemoryEnvironment.MEMORY_AUTO_LIST_N_SPEECH_TELE:
                        case MemoryEnvironment.MEMORY_MT3_AL_NS_LL:
                            SetEnabled(true);
                            break;
                        case MemoryEnvironment.Disabled:
                            SetEnabled(false);
                            break;
                        default:
                            SetEnabled(true);
                            break;
                    }
                }
                // The flag is set outside the count check, so a repeated call does nothing even if
                // no handler was attached.
                _memoryChangeEventHandlerInitialized = true;
            }
        }


        /// <inheritdoc/>
        public void DesynchronizeMemories()
        {
            // The handler is removed only when the flag is set and four memories exist. Clearing
            // the flag lets a later ProcessMemoriesSynchronized subscribe again.
            if (_memoryChangeEventHandlerInitialized
            && ParentInstrument.Memories.Count >= 4
            && _memoryChangeEventHandlerInitialized)
            {
                ParentInstrument.Memories[3].MemoryEnvironmentPartiallyChanged -=
                                Memory4_MemoryEnvironmentPartiallyChanged;
                _memoryChangeEventHandlerInitialized = false;
            }
        }


        ///<summary>
        /// On memory 4 MemoryEnvironmentPartiallyChanged
        ///</summary>
        private void Memory4_MemoryEnvironmentPartiallyChanged(Zenrovio.Hia.Audiology.Instrument.IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // With no other-side instrument or fourth memory, the other side is treated as Normal,
            // which is not automatic.
            IAudiologyInstrument otherSideInstrument = this.ParentInstrument.GetOtherSideInstrument();
            Zenrovio.Hia.Audiology.Instrument.IMemory iMemory = otherSideInstrument?.GetMemory(3);
            var memEnv = iMemory?.MemoryEnvironment ?? MemoryEnvironment.Normal;

            MemoryEnvironment otherMemEnv = memEnv;
            // This is true when the new environment is a manually synced type and the other side's
            // fourth memory is automatic.
            bool otherMemorySynced = newEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.MemoryManualSynced
                                     && otherMemEnv.IsAutomaticMemoryEnvironment();
            // There are three outcomes. Disabled gives position 0 and a disabled control. An
            // automatic or synced-with-automatic environment gives position 0 and an enabled
            // control, and also resets the other side's adjustment from 1 to 0. Any other
            // environment gives position 1 with the control enabled.
            if (newEnvironment.IsAutomaticMemoryEnvironment()
                || otherMemorySynced
                || newEnvironment == MemoryEnvironment.Disabled)
            {
                if (newEnvironment == MemoryEnvironment.Disabled)
                {
                    SetPositionInternally(0);
                    SetEnabled(false);
                }
                else
                {
                    SetPositionInternally(0);
                    SetEnabled(true);
                    // The other side's adjustment is found by name and cast to IPositionAdjustment
                    // and HIAInstrumentAdjustmentBase, so it is expected to be of this family.
                    Zenrovio.Hia.Audiology.Instrument.IInstrumentAdjustment inc4mr = this.ParentInstrument.GetOtherSideInstrument()?.Adjustments["IncludeLastMemoryInRotation"];
                    if (inc4mr != null && ((IPositionAdjustment)inc4mr).Position == 1)
                    {
                        ((HIAInstrumentAdjustmentBase)inc4mr).SetPositionInternally(0);
                    }
                }
            }
            else
            {
                // A manual environment on the fourth memory includes it in the rotation by
                // default.
                SetPositionInternally(1);
                SetEnabled(true);
            }
        }

        #endregion

        /// <summary>
        /// Changes things that affect the adjustment.
        /// </summary>
        /// <param name="e">The <see cref="AdjustmentPositionChangeAttemptedEventArgs"/>.</param>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hia = Instrument;

            // just write whatever position we were passed here...this is the
            // final value we want.   Base class will take care of changing
            // the other parameters that this guy effects
            double memoryToggleVal = MemoryCount;
            // Example with four memories: position 0 writes 3, and position 1 writes 4. Position 1
            // writes 3 instead when the last memory is Disabled.
            if (e.NewPosition == 0)
            {
                // decrement the memory toggle to ignore this 4th slot
                memoryToggleVal--;
            }
            else
            {
                if (hia.Memories[MemoryCount - 1].MemoryEnvironment == MemoryEnvironment.Disabled)
                {
                    // right now, the hia doesn't know whether last memory is enabled... it just toggles between 1 and 
                    // 2... so we need to sync this up with the 4th memory first, before we utilize it
                    memoryToggleVal--;
                    // note that we want to set the parameter to off if it was disabled 
                    e.NewPosition = 0;
                }
            }
            // The count is written in every case, even when the position did not change the value.
            hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_LAST_MEMORY_INC_IN_ROT, memoryToggleVal);

            // The event's NewPosition may have been rewritten to 0 above, so the text reflects the
            // position that was actually applied.
            CalculateAndSetPerformanceString(e.NewPosition);
        }


        private void ChangeThingsThatAffectOtherAdjustments()
        {
            // Each indicator is recalculated only when its feature is supported and the indicator
            // exists, because their available states depend on the rotation length.
            if (ParentInstrument.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.IndicatorTones))
            {
                if (ParentInstrument.IndicatorMgr.Indicators.ContainsKey(Zenrovio.Hia.Audiology.Instrument.IndicatorID.AdjustableMemory1))
                {
                    (ParentInstrument.IndicatorMgr.Indicators[Zenrovio.Hia.Audiology.Instrument.IndicatorID.AdjustableMemory1] as Zenrovio.Hia.Audiology.Instrument.IndicatorBase).CalculateAvailableStateAndEnabledPosition(this.FittingMda.PediatricGroup);
                }
            }
            if (ParentInstrument.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.Slider))
            {
                if (ParentInstrument.IndicatorMgr.Indicators.ContainsKey(Zenrovio.Hia.Audiology.Instrument.IndicatorID.ConsultantAdaptToPower))
                {
                    (ParentInstrument.IndicatorMgr.Indicators[Zenrovio.Hia.Audiology.Instrument.IndicatorID.ConsultantAdaptToPower] as Zenrovio.Hia.Audiology.Instrument.IndicatorBase).CalculateAvailableStateAndEnabledPosition(this.FittingMda.PediatricGroup);
                }
                Zenrovio.Hia.Audiology.Instrument.IndicatorID whichIndicator;
                // An instrument with exactly two base memories refreshes AdjustableMemory2. Any
                // other count refreshes AdjustableMemory4.
                if (ParentInstrument.BaseMemories.Count() == 2)
                {
                    whichIndicator = Zenrovio.Hia.Audiology.Instrument.IndicatorID.AdjustableMemory2;
                }
                else
                {
                    whichIndicator = Zenrovio.Hia.Audiology.Instrument.IndicatorID.AdjustableMemory4;
                }
                if (ParentInstrument.IndicatorMgr.Indicators.ContainsKey(whichIndicator))
                {
                    (ParentInstrument.IndicatorMgr.Indicators[whichIndicator] as Zenrovio.Hia.Audiology.Instrument.IndicatorBase).CalculateAvailableStateAndEnabledPosition(this.FittingMda.PediatricGroup);
                }
            }
        }

        /// <summary>
        /// Calculates and sets the given <paramref name="position"/> performance string.
        /// </summary>
        /// <param name="position">The position to calculate.</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The list is built once from the taper and then indexed by position, so only
            // positions inside the taper are valid.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Returns the number of memories of the instrument.
        /// </summary>
        private int MemoryCount
        {
            get
            {
                // This is the count used for both the rotation length and the index of the last
                // memory, so both follow whatever NumberOfMemories(false) returns.
                return Instrument.NumberOfMemories(false);
            }
        }

        /// <summary>
        /// Returns the Instrument
        /// </summary>
        private HIAInstrument Instrument
        {
            get
            {
                // Every member that uses this property assumes the parent is an HIAInstrument; any
                // other parent throws at the cast.
                return (HIAInstrument)ParentInstrument;
            }
        }

        /// <summary>
        /// Returns the FittingMda as a <see cref="Zenrovio.Hia.Audiology.Instrument.IFittingMdaV1"/>.
        /// </summary>
        private Zenrovio.Hia.Audiology.Instrument.IFittingMdaV1 FittingMda
        {
            get
            {
                // The cast assumes the fitting data implements IFittingMdaV1, which is needed for
                // GetMemoryEnvironment and PediatricGroup.
                return (Zenrovio.Hia.Audiology.Instrument.IFittingMdaV1)ParentInstrument.FittingMDA;
            }
        }
    }
}
