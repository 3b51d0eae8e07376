using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Defines a Medium Push And Hold Enabled adjustment object for Audiology
    /// </summary>
    public class HIAMediumPushAndHoldEnabled : HIAInstrumentAdjustmentBase
    {
        #region Constructor
        /// <summary>
        /// Constructor for HIAMediumPushAndHoldEnabled.
        /// </summary>
        public HIAMediumPushAndHoldEnabled()
        {
            // The tooltip and the undo entry use the same translated text.
            m_name = "MediumPushAndHoldEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ST_MediumLevelSwitchWorks);
            m_undoTextType = UndoTextType.OptionsSettingChanged;
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ST_MediumLevelSwitchWorks);
        }
        #endregion Constructor

        #region AdjustmentBase Overrides
        /// <summary>
        /// The type of this adjustment.  Always AdjustmentType.Continuous
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                // Always continuous, whatever the taper holds.
                return AdjustmentType.Continuous;
            }
        }

        /// <summary>
        /// Sets the taper with settings from the configuration file for this instrument.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }

        /// <summary>
        /// Syncs the adjustment position with the settings in hardware
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument as HIAInstrument;

            double value = Value;
            // The hardware value is mapped to the nearest taper position, so a value between
            // positions still resolves to one of them.
            double newValue = hiaInstrument.GetParamValue(MemoryTypeID.ALGORITHM, Engineering.Firmware.ParamIdentifier._PWSYSCONFREQ);
            int position = Position;
            int newPosition = m_taper.FindNearestPositionForValue(newValue);

            // The position is unchanged, but the stored value may differ from the taper value.
            // When the value is not trusted, it is rewritten so the device holds exactly the taper
            // value.
            if (position == newPosition)
            {
                if (trusted == false && value != newValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(position, newPosition, newPosition));
                }
            }
            else
            {
                // A trusted device value is adopted without writing back; only the position and
                // the display text are updated.
                if (trusted == true)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    // An untrusted value goes through the normal internal set, which writes the
                    // taper value to the device.
                    base.SetPositionInternally(newPosition);
                }
            }

            ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(
                new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition));
        }

        private void ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// This method will be called only when the adjustment is 
        /// actually changed, either internally or externally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // An internal change updates only this adjustment. Other adjustments are recalculated
            // only after an external change.
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This method will be called only when the adjustment is 
        /// actually changed, either internally or externally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion AdjustmentBase Overrides

        /// <summary>
        /// This method will be called only when the adjustment is 
        /// actually changed, either internally or externally
        /// </summary>
        /// <param name="e"></param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument as HIAInstrument;

            // The taper value at the new position is written straight to the firmware parameter.
            hiaInstrument.SetParamValue(MemoryTypeID.ALGORITHM, Engineering.Firmware.ParamIdentifier._PWSYSCONFREQ, m_taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The medium level switch indicator may be missing. Checking the key first avoids a
            // lookup failure when it is absent.
            if (((HIAInstrument)ParentInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.BeepTones) &&
                ((HIAInstrument)ParentInstrument).IndicatorMgr.Indicators.ContainsKey(IndicatorID.MediumLevelSwitch))
            {
                ((IndicatorBase)((HIAInstrument)ParentInstrument).IndicatorMgr.Indicators[IndicatorID.MediumLevelSwitch]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)((HIAInstrument)ParentInstrument).FittingMDA).PediatricGroup);
            }
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            // The list is built once, on first use, and reused afterwards. The position must lie
            // within the taper range.
            if (m_performanceListFilled == false)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
