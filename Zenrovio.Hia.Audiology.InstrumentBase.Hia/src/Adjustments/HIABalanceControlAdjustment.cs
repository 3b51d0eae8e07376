namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System.Collections.Generic;
    using System.Linq;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    ///  An HIA specific version of the BalanceControl adjustment (FR10323)
    /// </summary>
    public class HIABalanceControlAdjustment : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIABalanceControlAdjustment()
        {
            // The name is the key for the taper lookup in OnParentSet and for the performance
            // strings, so it must match the configured taper name.
            m_name = "BalanceControl";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.BalanceControlTooltip_base);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.BalanceControlTooltip_base);
            m_undoTextType = UndoTextType.ReplaceAsetVolumeAdjustedWithThis;
        }

        #region IAdjustment
        /// <summary>
        /// Gets the AdjustmentType value.
        /// </summary>
        /// <value>The type of the adjustment.</value>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Setting; }
        }

        /// <summary>
        /// Raises the parent set event.
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is fetched only once the parent exists, because the lookup lives on the
            // instrument. Any sync or position change before this has no taper to work with.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Called when on a SetPosition where the position was changed in code rather than because of a user event
        /// </summary>
        /// <param name="e">
        /// The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/>
        /// instance containing the event data.
        /// </param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // A change made in code updates this adjustment's own parameters only. It does not
            // recalculate the dependent indicators.
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when on a SetPosition where the position was changed because of a user event
        /// </summary>
        /// <param name="e">
        /// The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/>
        /// instance containing the event data.
        /// </param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // A user change writes the gain first and then recalculates the indicators, so the
            // indicators see the new value.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Called when the position is being synced with the parameter values of the instrument.
        /// </summary>
        /// <param name="trusted">any changes will be accepted without informing anything of the changes</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument MyParentInstrument = (HIAInstrument)ParentInstrument;
            int OldPosition = m_position;
            double oldValue = Value;
            // Only the current memory is read. ChangeThingsThatAffectMyself writes the same gain
            // to every memory, so any memory is expected to hold the same value.
            double balanceGain = MyParentInstrument.GetParamValue(MemoryTypeID.ShwMemcurrent, ParamIdentifier.As_bc_gain, 0);
            // The raw parameter holds the taper value that was written, and the nearest position
            // is then found for that taper value.
            double ParameterValue = balanceGain;
            int newPosition = Taper.FindNearestPositionForValue((int)ParameterValue);

            // If the position is unchanged but the value differs, the change is still announced
            // when the sync is not trusted, so listeners learn the underlying value changed.
            if (OldPosition == newPosition)
            {
                if (!trusted && oldValue != ParameterValue)
                {
                    // all they did is change to a value that is actually different, so inform the world
                    OnSetPositionInternally(
                        new AdjustmentPositionChangeAttemptedEventArgs(OldPosition, newPosition, newPosition));
                }
            }
            else
            {
                // A trusted sync moves the position without writing parameters or raising change
                // handling. Only the displayed performance string is refreshed.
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
        }

        /// <summary>
        /// Calculates the performance string and sets it
        /// </summary>
        /// <param name="position">the position to get performance string for</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The performance strings are built lazily, once per instance, from the taper. Later
            // taper changes are not reflected in them.
            if (!m_performanceListFilled)
            {
                m_performanceStringList =
                    ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            // The position must be a valid index into the list, which has one entry per taper
            // position.
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Changes the things that effect myself.
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This is the taper value for the new position, not the previous value. It is written
            // identically to every memory.
            double OldValue = Taper[e.NewPosition];
            HIAInstrument MyParentInstrument = (HIAInstrument)ParentInstrument;

            // The memory index is mapped to its firmware block so the balance gain stays equal
            // across all memories.
            foreach (IMemory MemoryToChange in ParentInstrument.GetAllMemories())
            {
                MemoryTypeID FirmwareMemoryToChange = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryToChange.MemoryIndex);
                MyParentInstrument.SetParamValue(FirmwareMemoryToChange, ParamIdentifier.As_bc_gain, OldValue);
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes the things that effect other adjustments.
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
        }
        #endregion

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Gets the CROS device types supported by this adjustment.
        /// </summary>
        /// <value>The supported types.</value>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.StandardPlus,
                    CrosBiCrosDeviceType.HearingInstrument
                };
            }
        }

        /// <summary>
        /// Calculates the Enabled position for this instance.
        /// </summary>
        public void CalculateEnabledPosition()
        {
            // The control is enabled only when at least one memory has a CrosBiCrosMode adjustment
            // set to HearingInstrument. Memories without that adjustment are skipped rather than
            // causing a failure.
            bool enabled = ParentInstrument.Memories.Any(
                memory => memory.Adjustments["CrosBiCrosMode"] != null &&
                    ((IPositionAdjustment)memory.Adjustments["CrosBiCrosMode"]).Position == (int)CrosBiCrosDeviceType.HearingInstrument);
            SetEnabled(enabled);
        }
        #endregion
    }
}
