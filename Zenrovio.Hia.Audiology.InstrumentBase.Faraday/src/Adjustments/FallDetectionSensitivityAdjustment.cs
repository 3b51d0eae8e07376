/*
 * Exposes fall-alert sensitivity as a discrete adjustment whose taper position selects the value
 * written to the FallAlertSensitivity configuration parameter. It follows the same pattern as the
 * enable adjustment: the taper is loaded when the parent is set, the position indexes the taper,
 * and the performance strings are filled lazily. Its enabled state is driven by
 * FallDetectionEnabled in two ways. That adjustment toggles it when changed externally, and every
 * sync here re-enables it only when that adjustment sits at position 1.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;
using System.Collections.Generic;
using System.Text;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    #region C3090

    public class FallDetectionSensitivityAdjustment : HIAInstrumentAdjustmentBase, ISetEnablePropertyExternally
    {
        #region constructor

        /// <summary>
        /// Unlike the enable adjustment, no undo text type or suffix setting is assigned here.
        /// </summary>
        public FallDetectionSensitivityAdjustment()
        {
            m_name = "FallDetectionSensitivity";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.FallDetectionSensitivity_Undo);
        }

        #endregion constructor

        #region private / protected methods
        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);

        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The new position indexes the taper directly, so it must lie within the taper's
            // range.
            double searchingValue = ((List<double>)this.Taper)[e.NewPosition];
            ParentHIAInstrument.SetParamValue(MemoryTypeID.CfgParam, ParamIdentifier.FallAlertSensitivity, (double)searchingValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }


        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }



        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double tempValue = this.Value;
            int tempPos = this.Position;

            // The firmware value is truncated to an int and treated as the taper position, for
            // example 2.0 becomes position 2.
            int positionFromFirmware = (int)this.ParentHIAInstrument.GetParamValue(MemoryTypeID.CfgParam, ParamIdentifier.FallAlertSensitivity);
            double searchingValue = ((List<double>)this.Taper)[positionFromFirmware];

            // There are three cases. If the position already matches, the parameter is rewritten
            // only when untrusted and the value differs. If trusted, the position moves without a
            // parameter write. If untrusted, a full internal set rewrites the parameter.
            if (tempPos == positionFromFirmware)
            {
                if (!trusted && tempValue != searchingValue)
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(tempPos, positionFromFirmware, positionFromFirmware));
            }
            else if (trusted)
            {
                // No parameter is written on this path, so the performance string is refreshed by
                // hand.
                this.SetPositionInternallyWithoutParameterChanges(positionFromFirmware);
                CalculateAndSetPerformanceString(positionFromFirmware);
            }
            else
            {
                this.SetPositionInternally(positionFromFirmware);
            }

            // The enabled state is recomputed after every sync, whichever branch ran. If the
            // lookup does not yield an IPositionAdjustment, this adjustment ends up disabled.
            bool enabled = false;
            IPositionAdjustment adj = m_parentInstrument.Adjustments["FallDetectionEnabled"] as IPositionAdjustment;
            if (adj != null)
                enabled = adj.Position == 1;

            Enable(enabled);
        }

        /// <summary>
        /// Fills the performance strings once and then indexes them by position, in the same order
        /// as the taper.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        #endregion private / protected methods

        #region public methods

        /// <summary>
        /// Called by FallDetectionEnabledAdjustment when the feature is toggled, and at the end of
        /// each sync here.
        /// </summary>
        public void Enable(bool enable)
        {
            this.SetEnabled(enable);
        }

        #endregion public methods
    }

    #endregion C3090
}
