using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.RenoRIC;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Humpback
{
    /// <summary>
    /// Represents the Humpback Low End instrument that uses Zenrovio Instruments Developer Kit and it's user fitting API
    /// to allow service developers the ability to simulate hearing instruments. The Zenrovio Instrument Developer Kit
    /// aims at simulating Zenrovio Hearing Instruments.
    /// 
    /// Humpback Low End instruments are Reno RIC 400.  
    /// </summary>
    public class HumpbackLowEndInstrumentBuilder : RenoRIC400InstrumentBuilder
    {
        /// <summary>
        /// Humpback Low End interaface to create the Low Battery Beep Tones Frequency adjustment.
        /// </summary>              
        protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            // Low End keeps the low battery beep frequency adjustment and returns a new object on
            // each call.
            return new HIALowBatteryBeepTonesFrequency();
        }

        /// <summary>
        /// Humpback Low End version of memory builder to create the Memory Change Beep Tones Frequency adjustment.
        /// </summary>              
        protected override HIAMemoryChangeBeepTonesFrequency CreateMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            // Returning null leaves this model without the memory change beep frequency
            // adjustment. Each override below that returns null follows the same pattern.
            return null;
        }

        /// <summary>
        /// Humpback Low End version of memory builder to create the Memory Change Beep Tones Level adjustment.
        /// </summary> 
        protected override HIAMemoryChangeBeepTonesLevel CreateMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            // This model has no memory change beep level adjustment.
            return null;
        }

        #region Flagship Standby Beep Tones Fitting - FS-2233

        /// <summary>
        /// Creates a HIAStandbyBeepTonesEnabled object.
        /// </summary>
        /// <param name="ai">Audiology instrument object.</param>
        /// <returns>A HIAStandbyBeepTonesEnabled object.</returns>
        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            // All three standby beep tone factories return null for this model.
            return null;
        }
        /// <summary>
        /// Creates a HIAStandbyBeepTonesFrequency object.
        /// </summary>
        /// <param name="ai">Audiology instrument object.</param>
        /// <returns>A HIAStandbyBeepTonesFrequency object.</returns>
        protected override HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates a HIAStandbyBeepTonesLevelAdjustment object.
        /// </summary>
        /// <param name="ai">Audiology instrument object.</param>
        /// <returns>A HIAStandbyBeepTonesLevelAdjustment object.</returns>
        protected override HIAStandbyBeepTonesLevelAdjustment CreateHIAStandbyBeepTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region Flagship Reminder Beep Tones Fitting - FS-2303

        /// <summary>
        /// Creates a ReminderBeepToneEnabled object.
        /// </summary>
        /// <returns>A ReminderBeepToneEnabled object.</returns>
        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            // Both reminder beep tone factories return null.
            return null;
        }

        /// <summary>
        /// Creates a ReminderBeepToneLevel object.
        /// </summary>
        /// <returns>A ReminderBeepToneLevel object.</returns>
        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        #endregion

        #region Flagship Telephone Beep Tones Fitting - FS-2605
        /// <summary>
        /// This method creates instances of HIATelephoneBeepTonesEnabledAdjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>instance of <see cref="Adjustments.HIATelephoneBeepTonesEnabled"/></returns>
        protected override HIAInstrumentAdjustmentBase CreateHIATelephoneBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            // All three telephone beep tone factories return null whatever ai holds.
            return null;
        }

        /// <summary>
        /// This method creates instances of HIATelephoneBeepTonesFrequencyAdjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>instance of <see cref="Adjustments.HIATelephoneBeepTonesFrequencyAdjustment"/></returns>
        protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// This method creates instances of HIATelephoneBeepTonesLevelAdjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>instance of <see cref="Adjustments.HIATelephoneBeepTonesLevel"/></returns>
        protected override HIATelephoneBeepTonesLevelAdjustment CreateHIATelephoneBeepTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region Humpback and Flagship Self Diag Enable Fitting - FS-4338


        /// <summary>
        /// Creates an instance of HIASelfDiagEnable.
        /// </summary>
        /// <returns>HIASelfDiagEnable instance.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            // Self diagnostics is switched off here, along with all of its pass and fail beep tone
            // adjustments below.
            return null;
        }

        #endregion

        #region Flagship Self Diag Beep Tones Fitting - FS-4339

        /// <summary>
        /// Creates an instance of HIASelfDiagFailAndReminderBeepToneFrequency.
        /// </summary>
        /// <returns>HIASelfDiagFailAndReminderBeepToneFrequency instance.</returns>
        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            // The combined fail-and-reminder frequency adjustment is left out as well.
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagFailBeepToneAlert.
        /// </summary>
        /// <returns>HIASelfDiagFailBeepToneAlert instance.</returns>
        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagFailBeepToneEnabled.
        /// </summary>
        /// <returns>HIASelfDiagFailBeepToneEnabled instance.</returns>
        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagFailBeepToneFrequencyAdjustment.
        /// </summary>
        /// <returns>HIASelfDiagFailBeepToneFrequencyAdjustment instance.</returns>
        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagFailBeepToneLevel.
        /// </summary>
        /// <returns>HIASelfDiagFailBeepToneLevel instance.</returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagPassBeepToneAlert.
        /// </summary>
        /// <returns>HIASelfDiagPassBeepToneAlert instance.</returns>
        protected override HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagPassBeepToneEnabled.
        /// </summary>
        /// <returns>HIASelfDiagPassBeepToneEnabled instance.</returns>
        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagPassBeepToneFrequency.
        /// </summary>
        /// <returns>HIASelfDiagPassBeepToneFrequency instance.</returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of HIASelfDiagPassBeepToneLevel.
        /// </summary>
        /// <returns>HIASelfDiagPassBeepToneLevel instance.</returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }
        #endregion
        
        #region Directional Freq Rolloff Fitting - FS-3236

        /// <summary>
        /// Creates a HIADirectionalLowFrequencyRollOffAdjustment object.
        /// </summary>
        /// <param name="ai">Audiology instrument object.</param>
        /// <returns>a HIADirectionalLowFrequencyRollOffAdjustment object.</returns>
        protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
        {
            // This model gets no directional low frequency roll-off adjustment.
            return null;
        }
        #endregion

        #region Humpback and Flagship Noise Only Gain Reduction bug fix - TT-20980
        /// <summary>
        /// Create a HIANoiseOnlyGainReduction object.
        /// </summary>
        /// <param name="definition">used to build this instrument.</param>
        /// <returns>HIANoiseOnlyGainReduction object.</returns>
        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            // Returns null regardless of the definition passed in.
            return null;
        }
        #endregion
    }
}
