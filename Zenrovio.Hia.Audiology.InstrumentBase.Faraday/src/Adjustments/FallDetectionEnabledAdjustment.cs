/*
 * Exposes the fall-alert on/off switch as a discrete adjustment. Each position selects an entry in
 * its taper, and that value is written to the FallAlertEnabled configuration parameter. The taper
 * is loaded when the parent instrument is set, and the performance strings are filled once, on
 * first use. Only an external position change reaches other adjustments: turning the feature off
 * resets FallDetectionSensitivity to position 1, sensitivity is enabled only at position 1, and
 * VoiceLanguage recalculates its enabled states if it supports that. Syncing reads the parameter
 * back from firmware and uses it directly as a position.
 */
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

    public class FallDetectionEnabledAdjustment : HIAInstrumentAdjustmentBase, ISetEnablePropertyExternally
    {
        #region constructor

        /// <summary>
        /// Sets the name that OnParentSet uses as the taper lookup key. It also sets the undo text,
        /// which is reported as enable/disable with its suffix reversed.
        /// </summary>
        public FallDetectionEnabledAdjustment()
        {
            m_name = "FallDetectionEnabled";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.FallDetectionEnabled_Undo);
            m_undoTextType = UndoTextType.EnableDisable;
            m_reverseUndoSuffix = true;
        }

        #endregion constructor

        #region public methods

        /// <summary>
        /// Lets other adjustments switch this one on or off through ISetEnablePropertyExternally.
        /// </summary>
        public void Enable(bool enable)
        {
            this.SetEnabled(enable);
        }

        #endregion public methods

        #region private / protected methods
        protected override void OnParentSet()
        {
            // The taper is loaded once the parent exists, because every later position lookup
            // casts it to List<double> and indexes it.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        /// <summary>
        /// Internal changes, such as those made while syncing, write only this adjustment's own
        /// parameter and never cascade to other adjustments.
        /// </summary>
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
            // The position is an index into the taper, so a position outside the list's range
            // throws.
            double searchingValue = ((List<double>)Taper)[e.NewPosition];
            ParentHIAInstrument.SetParamValue(MemoryTypeID.CfgParam, ParamIdentifier.FallAlertEnabled, (double)searchingValue);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IInstrumentAdjustment falldetectionsensitivity = m_parentInstrument.Adjustments[ "FallDetectionSensitivity" ];
            // At position 0, sensitivity is first moved to position 1 and then disabled. At
            // position 1 it is only enabled, and any other position disables it without moving it.
            if (e.NewPosition == 0)
            {
                ((IPositionAdjustment)falldetectionsensitivity).Position = 1;
            }
            ((ISetEnablePropertyExternally)falldetectionsensitivity).Enable(e.NewPosition == 1);

            // The as-cast skips a VoiceLanguage adjustment that does not implement
            // IRecalculateTaperEnabledStates.
            IRecalculateTaperEnabledStates voicelanguageAdjustment = m_parentInstrument.Adjustments["VoiceLanguage"] as IRecalculateTaperEnabledStates;
            if (voicelanguageAdjustment != null)
            {
                voicelanguageAdjustment.ReCalculateEnabledStates();
            }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // Value and Position are captured before the firmware read so they can be compared
            // with what the firmware holds.
            double tempValue = Value;
            int tempPos = Position;

            // The stored value is truncated to an int and used directly as a taper index; for
            // example, a stored 1.0 selects taper entry 1.
            int positionFromFirmware = (int)this.ParentHIAInstrument.GetParamValue(MemoryTypeID.CfgParam, ParamIdentifier.FallAlertEnabled);
            double searchingValue = ((List<double>)this.Taper)[positionFromFirmware];

            // When the positions already match, the parameter is rewritten only if the sync is
            // untrusted and the cached Value differs from the taper entry. Otherwise nothing
            // changes.
            if (tempPos == positionFromFirmware)
            {
                if (!trusted && tempValue != searchingValue)
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(tempPos, positionFromFirmware, positionFromFirmware));
                return;
            }

            // Trusted firmware data moves the position without writing parameters back, so the
            // performance string has to be refreshed here explicitly.
            if (trusted)
            {
                // update the position.
                this.SetPositionInternallyWithoutParameterChanges(positionFromFirmware);
                CalculateAndSetPerformanceString(positionFromFirmware);
            }
            else
            {
                // pos and value are out of sync in someway
                this.SetPositionInternally(positionFromFirmware);
            }
        }

        /// <summary>
        /// Builds the performance string list from the taper lookup on first call and reuses it
        /// afterwards. The position indexes that list as it indexes the taper.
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
    }

    #endregion C3090
}
