namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// This class defines the HIACloudRemoteProgrammingEnabledAdjustment adjustment
    /// </summary>
    /// <remarks>FR 20334</remarks>
    public class HIACloudRemoteProgrammingEnabledAdjustment : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// initializes a new instance of the <see cref="HIACloudRemoteProgrammingEnabledAdjustment"/> class.
        /// </summary>
        public HIACloudRemoteProgrammingEnabledAdjustment()
        {
            // This name must match the taper entry fetched in OnParentSet.
            this.m_name = "CloudRemoteProgrammingEnabled";
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.CloudRemoteProgrammingTooltip_base);
            this.m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.CloudRemoteProgrammingTooltip_base);
            this.m_undoTextType = UndoTextType.ReplaceEnabledWithThis;
        }

        /// <summary>
        /// Gets the type of the adjustment.
        /// </summary>
        /// <value>The type of the adjustment.</value>
        public override AdjustmentType AdjustmentType { get { return AdjustmentType.Setting; } }

        /// <summary>
        /// Occurs when the m_parentInstrument is set
        /// Useful for getting and setting firmware and instrument memory values
        /// </summary>
        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(this.m_name);
            // The performance string is filled as soon as the taper exists, so the display is
            // correct before any sync has run.
            this.CalculateAndSetPerformanceString(this.m_position);
        }

        /// <summary>
        /// Called when the position is being synced with the parameter values of the instrument.
        /// </summary>
        /// <param name="trusted">any changes will be accepted without informing anything of the changes</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument MyParentInstrument = (HIAInstrument)this.ParentInstrument;
            // Only IFittingMdaV6 carries the cloud flag. On any other MDA the value reads as 0 and
            // writes are ignored.
            IFittingMdaV6 fittingMda = MyParentInstrument.FittingMDA as IFittingMdaV6;

            double enabledValue = 0;
            if (fittingMda != null)
            {
                // The boolean flag maps to 1 or 0, and that number is then matched to the nearest
                // taper position.
                enabledValue = fittingMda.CloudRemoteProgrammingEnabled ? 1 : 0;
            }

            double oldValue = this.Value;
            int oldPosition = this.Position;
            int newPosition = this.Taper.FindNearestPositionForValue(enabledValue);

            if (oldPosition == newPosition)
            {
                // If the position is the same but the stored value differs, the change is still
                // announced on an untrusted sync.
                if (!trusted && oldValue != enabledValue)
                {
                    // all they did is change to a value that is actually different, so inform the world
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                // A trusted sync moves the display without writing the flag back to the MDA.
                if (trusted)
                {
                    this.SetPositionInternallyWithoutParameterChanges(newPosition);
                    this.CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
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
            this.ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when on a SetPosition where the position was changed because of a user event
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/>
        /// instance containing the event data.</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
            this.ChangeThingsThatAffectOtherAdjustments(e);
        }

        #region Private Methods
        /// <summary>
        /// Changes the things that effect myself.
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument MyParentInstrument = (HIAInstrument)this.ParentInstrument;
            IFittingMdaV6 fittingMda = MyParentInstrument.FittingMDA as IFittingMdaV6;
            if (fittingMda != null)
            {
                // Position 1 means enabled and every other position means disabled, so the taper
                // must keep "on" at index 1.
                fittingMda.CloudRemoteProgrammingEnabled = e.NewPosition == 1 ? true : false;
            }

            this.CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes the things that effect other adjustments.
        /// </summary>
        /// <param name="e">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Calculates the performance string and sets it
        /// </summary>
        /// <param name="position">the position to get performance string for</param>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!this.m_performanceListFilled)
            {
                this.m_performanceStringList =
                    ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, this.Taper);
                this.m_performanceListFilled = true;
            }

            // The position must be within the performance list, which is built once from the
            // taper.
            this.SetPerformanceString(this.m_performanceStringList[position]);
        }
        #endregion
    }
}
