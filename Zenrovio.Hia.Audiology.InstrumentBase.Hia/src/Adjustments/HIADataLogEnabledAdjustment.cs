namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// Adjustment that turns the instrument's data logging on or off.
    /// </summary>
    public class HIADataLogEnabledAdjustment : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIADataLogEnabledAdjustment()
        {
            // The name keys both the taper lookup and the performance strings.
            m_name = "DataLogEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.EnableMonitoringTooltip_base);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.EnableMonitoringName);
        }

        /// <summary>
        /// occurs when m_parentInstrument is set, useful for getting and setting firmware and instrument member variables.
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper cannot be loaded before the parent instrument exists.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <inheritdoc />
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Setting; }
        }

        /// <summary>
        /// Called when the position is being synced with the parameter values of the instrument
        /// </summary>
        /// <param name="trusted">any changes will be accepted without informing anything of the changes</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double oldValue = Value;
            int oldPosition = Position;
            // Data logging is a single flag in the extended global block, not a per-memory value.
            double dataLogEnable = ParentHIAInstrument.GetParamValue(MemoryTypeID.ShwMemglobalext, ParamIdentifier.Gb_global_datalog_enable);
            // The raw value snaps to the nearest taper position, so a value between entries shows
            // as the closest setting.
            int newPosition = Taper.FindNearestPositionForValue(dataLogEnable);
            if (oldPosition == newPosition)
            {
                // If the position is unchanged but the value differs, the change is still
                // announced on an untrusted sync.
                if (!trusted && oldValue != dataLogEnable)
                {
                    // all they did is change to a value that is actually different, so inform the world
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                // A trusted sync updates the display only and does not write the flag back.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    // An untrusted sync goes through the normal path, which writes the taper value
                    // back via OnSetPositionInternally.
                    SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Called when on a SetPosition where the position was changed in code rather than because of a user event
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/>
        /// instance containing the event data.</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when on a SetPosition where the position was changed because of a user event
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/>
        /// instance containing the event data.</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        #region Private Methods
        /// <summary>
        /// Changes the things that effect myself.
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The taper value at the new position is written, so the taper defines the firmware
            // encoding of on and off.
            ParentHIAInstrument.SetParamValue(MemoryTypeID.ShwMemglobalext, ParamIdentifier.Gb_global_datalog_enable, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes the things that effect other adjustments.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments()
        {
        }

        /// <summary>
        /// Calculates the performance string and sets it
        /// </summary>
        /// <param name="position">the position to get performance string for</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                // The list is built once per instance. The position must index within it.
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }
        #endregion
    }
}
