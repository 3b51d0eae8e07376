/*
 * Maps one discrete slider position onto four direction-detection threshold parameters in the main
 * function data. The loud threshold comes from the adjustment's own taper, the soft threshold is
 * that value minus 1.5, and the two wind-noise thresholds come from two extra tapers read at the
 * same position. OnParentSet has to run before any position is applied, because it loads all three
 * tapers. Syncing reads only the loud threshold back, finds the nearest taper position, and then
 * either moves the slider without writing anything (trusted) or rewrites the parameters
 * (untrusted). Performance strings are loaded once, on first use, and picked by position.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Manages all functionality relating to the Dynamic Directionality Switching (id = 161) MT_PATIENT_MAIN_FUNC_DATA
    /// QUEST_SLIDE_DYN_DIR_SWITH_1 through 
    /// QUEST_SLIDE_DYN_DIR_SWITH_5 in PATIENT_FnC.DAT
    /// </summary>
    public class HIADynDirSwitchingThresholds
        : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Both wind tapers are indexed with the same position as the main taper, so each needs at
        /// least as many entries as the main taper.
        /// </summary>
        protected Taper m_EnvDetDirWindNoiseHighThreshold;
        protected Taper m_EnvDetDirWindNoiseLowThreshold;

        /// <summary>
        /// Default constructor for the <c>HIADynDirSwitchingThresholds</c> adjustment.
        /// </summary>
        public HIADynDirSwitchingThresholds()
        {
            // Name is also passed to FillPerformanceStringList, so it must match the key the taper
            // lookup knows.
            m_name = "DynDirSwitchingThresholds";
            m_ToolTipTextBase = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTDynDirSwitchingThresholds);
            m_undoText = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTDynDirSwitchingThresholdsU);
            m_undoTextType = UndoTextType.Generic;
        }

		/// <inheritdoc/>
        protected override void OnParentSet()
        {
            // All three tapers are fetched by fixed keys from the parent's lookup, and
            // SetMainParameterValues dereferences them without a null check.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper
                ("DynDirSwitchingThresholds");
            m_EnvDetDirWindNoiseHighThreshold = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper
                ("EnvDetDirWindNoiseHighThreshold");
            m_EnvDetDirWindNoiseLowThreshold = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper
                ("EnvDetDirWindNoiseLowThreshold");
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
            // Value is captured before any change so that drift in the parameter can be detected
            // even when the position does not move.
            double origValue = Value;

            double mainSwitchValue = GetMainParameterValue();
            int mainSwitchPosition = (int)Position;

            //find the position corresponding to the current hearing aid setting
            int newPosition = Taper.FindNearestPositionForValue(mainSwitchValue);

            // The position can match while the stored value differs, because the value is snapped
            // to the nearest taper entry. An untrusted sync then rewrites the parameters so the
            // instrument holds the exact taper value.
            if (mainSwitchPosition == newPosition)
            {
                if (!trusted)
                {
                    if (origValue != mainSwitchValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(mainSwitchPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                // Trusted data is taken as it is: only the slider position and the display text
                // follow the instrument, and no parameter is written.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    // Untrusted data moves the slider through the base class's normal internal
                    // position change.
                    SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Retrieves the value of the main parameter affected by slider movements.
        /// </summary>
        /// <returns>The value of the main parameter.</returns>
        protected virtual double GetMainParameterValue()
        {
            // Only the loud threshold is read. The other three values are derived from the
            // position, so this one parameter alone decides the synced position.
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            return hia.GetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, 
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_ENV_DET_DIR_LOUD_THRESH);
        }

		/// <inheritdoc/>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Internal changes write this adjustment's own parameters and display text, and
            // nothing else.
            ChangeThingsThatAffectMyself(e);
        }

		/// <inheritdoc/>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // External (user) changes also run the hook for other adjustments, after this
            // adjustment's own parameters are written.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetMainParameterValues(e.NewPosition);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Sets the <see cref="HIAInstrument"/> main parameter values.
        /// </summary>
        /// <param name="newPosition">The new position of the adjustment.</param>
        protected virtual void SetMainParameterValues(int newPosition)
        {
            HIAInstrument hia = ((HIAInstrument)ParentInstrument);

            // Example: for a main taper entry of 60 at the new position, the loud threshold is
            // written as 60 and the soft threshold as 58.5. The wind thresholds take whatever the
            // wind tapers hold at that same position.
            double mainSwitchValue = (double)Taper[newPosition];
            double mainEnvDetDirWindNoiseHighThreshold = (double)m_EnvDetDirWindNoiseHighThreshold[newPosition];
            double mainEnvDetDirWindNoiseLowThreshold = (double)m_EnvDetDirWindNoiseLowThreshold[newPosition];

            //for each of the 5 settings the parameters should be set to the following values
            hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, 
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_ENV_DET_DIR_LOUD_THRESH, mainSwitchValue);
            hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, 
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_ENV_DET_DIR_SOFT_THRESH, mainSwitchValue - 1.5);
            hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, 
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_ENV_DET_DIR_WIND_HIGH_THRESH, mainEnvDetDirWindNoiseHighThreshold);
            hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA,
                Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_ENV_DET_DIR_WIND_LOW_THRESH, mainEnvDetDirWindNoiseLowThreshold);
        }

        private static void ChangeThingsThatAffectOtherAdjustments()
        {
        }

        /// <summary>
        /// Calculates and sets the given <paramref name="position"/> performance string.
        /// </summary>
        /// <param name="position">The position to calculate.</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The string list is built once from the main taper and then indexed by position, so
            // the position must lie within the taper's range.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
