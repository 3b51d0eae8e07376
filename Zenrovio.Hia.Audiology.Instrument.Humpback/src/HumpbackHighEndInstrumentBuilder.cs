using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.RenoRIC;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument.Humpback
{
    /// <summary>
    /// Represents the Humpback High End instrument that uses Zenrovio Instruments Developer Kit and it's user fitting API
    /// to allow service developers the ability to simulate hearing instruments. The Zenrovio Instrument Developer Kit
    /// aims at simulating Zenrovio Hearing Instruments.
    /// 
    /// Humpback instruments are Reno RIC 800.  
    /// </summary>
    public class HumpbackHighEndInstrumentBuilder : RenoRIC800InstrumentBuilder
    {
        #region Overridden Methods

        /// <summary>
        /// Creates a band for a particular index.
        /// </summary>
        /// <param name="index">The index of a band.</param>
        /// <param name="innerBandAdjustment">The an adjustment to be managed by this band.</param>
        /// <param name="parentMemory">The parent memory.</param>
        /// <returns>A new Instance of Band conforming to standards.</returns>
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            // The 12 band tables below have entries for indexes 0 to 11 only. This check turns any
            // other index into an AudiologyException naming the index, instead of an
            // IndexOutOfRangeException from the arrays. If bands are added or removed, the upper
            // limit must change with the table length.
            if (index < 0 || index > 11)
            {
                // The message is formatted with the current culture, so the index text follows the
                // user's number settings.
                throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "BandIndex {0} is not supported for a Humpback High End instrument.", index));
            }

            // The three tables are read in parallel by index and must stay the same length. Each
            // low edge from index 1 on equals the previous band's center, for example low[4] =
            // 1750 = centerFrequency[3].
            int[] centerFrequency = { 250, 750, 1250, 1750, 2250, 2750, 3250, 3750, 4250, 4750, 5750, 7750 };
            // Index 0 starts at 0, so the first band reaches down to the bottom of the range.
            int[] low = { 0, 250, 750, 1250, 1750, 2250, 2750, 3250, 3750, 4250, 4750, 5750 };
            int[] high = { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 6000 };

            // Example for index 3: center 1750, low 1250, high 1500, passed with the given
            // adjustment and parent memory.
            Band band = new Band(
                     index,
                     centerFrequency[index],
                     low[index],
                     high[index],
                     innerBandAdjustment,
                     parentMemory);

            return band;
        }

        /// <summary>
        /// Creates the machine noise gain reduction adjustment for the band.
        /// </summary>
        /// <param name="ai">Used by children for determining which definition version is in use.</param>
        /// <returns>The machine noise gain reduction adjustment for the band.</returns>
        protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Overrides the inherited factory so this model always gets a fresh, plain
            // HIAMachineNoiseGainReductionAdjustment, and ai is not consulted.
            return new HIAMachineNoiseGainReductionAdjustment();
        }


        /// <summary>
        /// High End version of memory builder to create the ThresholdSpectrumType adjustment.
        /// </summary>
        /// <returns> instance of ThresholdSpectrumType.</returns>
        protected override HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            // This model uses the Destiny1600 threshold spectrum type rather than the one its Reno
            // RIC 800 base would create.
            return new RenoRIC.Adjustments.RenoRIC1600ThresholdSpectrumType();
        }
        #endregion

        /// <summary>
        /// Humpback High End interaface to create the Low Battery Beep Tones Frequency adjustment.
        /// </summary>              
        protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            // Returns a new object on every call rather than null, so this model keeps the low
            // battery beep frequency adjustment.
            return new HIALowBatteryBeepTonesFrequency();
        }

        /// <summary>
        /// Humpback High End version of memory builder to create the Memory Change Beep Tones Frequency adjustment.
        /// </summary>              
        protected override HIAMemoryChangeBeepTonesFrequency CreateMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            // Returns null for every call, so this model has no memory change beep frequency
            // adjustment. The same null pattern applies to each override below.
            return null;
        }

        /// <summary>
        /// Humpback High End version of memory builder to create the Memory Change Beep Tones Level adjustment.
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
            // The three standby beep tone factories all return null, so none of the enabled,
            // frequency or level adjustments exist for this model.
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
            // The three telephone beep tone factories all return null for this model, whatever ai
            // holds.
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
            // Self diagnostics is switched off for this model, along with all of its pass and fail
            // beep tone adjustments below.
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
            // The combined fail-and-reminder frequency adjustment is also left out, consistent
            // with the reminder beep tones above.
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
