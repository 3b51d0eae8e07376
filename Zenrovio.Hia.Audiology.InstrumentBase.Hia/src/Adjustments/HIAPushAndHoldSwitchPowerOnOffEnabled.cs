using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Start = Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Enables power on/off on the push-and-hold button and drives the long-press gesture from it.
    /// </summary>
    public class HIAPushAndHoldSwitchPowerOnOffEnabled : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Creates a new HIAPushAndHoldSwitchPowerOnOffEnabled.
        /// </summary>
        public HIAPushAndHoldSwitchPowerOnOffEnabled()
        {
            m_name = AudiologyAdjustmentType.PushAndHoldSwitchPowerOnOffEnabled.ToString();

            m_undoTextType = UndoTextType.Name;
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.PushAndHold) + ": " + AudiologyTranslator.GetString(AudiologyStringKeys.HIAPushAndHoldSwitchPowerOnOffEnabledToolTip); //Push & Hold Button: Power On/Off Switch State
        }

        /// <summary>
        /// Returns the E2E psuedo child index, or, if it is a normal adjustment,the current position.
        /// </summary>
        /// <returns>The E2E psuedo child index, or the current position if not a psuedo child</returns>
        public override int EarToEarPsuedoChildAdjustmentPosition()
        {
            // This adjustment has no pseudo child, so its own position is returned.
            return this.Position;
        }

        /// <summary>
        /// Called after the instrument has been set.
        /// Used to initialize the adjustment based 
        /// on the values in the instrument.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public override string ToolTipTextBase
        {
            get
            {
                // The tooltip base is refreshed from the instrument's synonym on every read, so it
                // follows the current instrument.
                m_ToolTipTextBase = m_parentInstrument.GetTranslatedSynonym(Synonyms.Name024);
                return base.ToolTipTextBase;
            }
        }

        /// <summary>
        /// Gets the type of this adjustment.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.HardwareAdjustment;
            }
        }

        /// <summary>
        /// Synchronizes this HIAPushAndHoldSwitchPowerOnOffEnabled adjustment's position with
        /// the parent instrument's parameters.
        /// </summary>
        /// <param name="trusted">
        /// True if the Adjustment's value is considered to be the most trustworthy value.
        /// If the Adjustments value differs from the instrument parameter's values, the
        /// instruments parameters will be changed to match this adjustment's value. 
        /// False if the instrument's parameter values are considered to be the most trustworthy value.
        /// If the Adjustments value differs from the instrument parameter's values, this adjustment's
        /// value will be changed to match the instruments parameter values.
        /// </param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia = (HIAInstrument)this.ParentInstrument;
            double currentValue = this.Value;

            int currentPosition = this.Position;

            // The position comes from a virtual method, so a subclass can map other parameters to
            // the position.
            int newPosition = GetAdjustmentPositionFromParameters();

            // The comparison uses the taper value at the mapped position rather than the raw
            // parameter. Any raw value that snaps to the same position counts as unchanged.
            double newValue = this.Taper[newPosition];

            if (currentPosition == newPosition)
            {
                if (!trusted)
                {
                    if (currentValue != newValue)
                    {
                        // This will trigger the audit trail and ... set the parameter.
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    this.SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Changes the parameter and performance string.
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Changes the stuff that depends on this adjustment, including
        /// other adjustments, memories, ... 
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Changes the parameter and performance string.
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //set the power on/off enabled value
            SetParametersBasedOnPosition(e.NewPosition);

            // The long-press adjustment is optional. Null means it is absent or is not an
            // IGestureAdjustment.
            IGestureAdjustment longPress = ParentInstrument.Adjustments[AudiologyAdjustmentType.GestureLongPress.ToString()] as IGestureAdjustment;
            if (longPress != null) //always enable long press if Push-N-Hold On is Enabled Memory Switching is enabled. Always disable it when the Push-N-Hold is Disabled.
            {
                ((IPositionAdjustment)longPress).Position = (Position == 1) ? 20 : 0;
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// The indicator is recalculated for the pediatric group only when the feature and the
        /// indicator are present. Subclasses may add more dependants.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HIAFittingIndicators))
            {
                if (ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.PowerOnOffSwitch))
                {
                    (ParentInstrument.IndicatorMgr.Indicators[IndicatorID.PowerOnOffSwitch] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)ParentInstrument.FittingMDA).PediatricGroup);
                }
            }
        }

        /// <summary>
        /// Reads the Type1 parameter and returns the nearest taper position. Override it together
        /// with SetParametersBasedOnPosition so the two stay inverse.
        /// </summary>
        protected virtual int GetAdjustmentPositionFromParameters()
        {
            HIAInstrument hia = (HIAInstrument)this.ParentInstrument;

            double value = hia.GetParamValue(MemoryTypeID.Type1, ParamIdentifier.PUSH_N_HOLD_PWR_ONOFF_EN);
            int newPosition = this.Taper.FindNearestPositionForValue(value);
            return newPosition;
        }

        /// <summary>
        /// Writes the exact taper value for the position to the Type1 parameter.
        /// </summary>
        protected virtual void SetParametersBasedOnPosition(int position)
        {
            HIAInstrument hia = (HIAInstrument)this.ParentInstrument;
            hia.SetParamValue(MemoryTypeID.Type1, ParamIdentifier.PUSH_N_HOLD_PWR_ONOFF_EN, ((List<double>)this.Taper)[position]);
        }

        /// <summary>
        /// Calculates the performance string, and assigns it
        /// to this adjustment's performance string value.
        /// </summary>
        /// <param name="position">The adjustment position to
        /// get the performance string for.</param>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
