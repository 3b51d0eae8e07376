using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.IndriInchworm
{
    /// <summary>
    /// Indri/Inchworm low-end instrument.
    /// </summary>
    public class IndriInchwormLowEndTaperLookup : OpalTwo6TaperLookup
    {
        #region ITaperLookup Members

        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Add Indri/Inchworm low-end adjustment case(s) before calling base so that
            // they are found before the implementation in the base classes is called.
            switch (adjustmentName)
            {
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    // Two steps, off and 0.125; both the plain and the _ProAkustik name get the
                    // same range here.
                    return new Taper(new[] { 0d, 0.125 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
        #endregion
    }

    /// <summary>
    /// Indri/Inchworm entry-level instrument.
    /// </summary>
    public class IndriInchwormEntryLevelTaperLookup : OpalTwo4TaperLookup
    {
        #region ITaperLookup Members

        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Add Indri/Inchworm entry-level adjustment case(s) before calling base so that
            // they are found before the implementation in the base classes is called.
            switch (adjustmentName)
            {
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    // Same two-step range as the low-end tier, so both names offer only off or
                    // 0.125.
                    return new Taper(new[] { 0d, 0.125 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
        #endregion
    }

    /// <summary>
    /// Indri/Inchworm flagship instrument.
    /// </summary>
    public class IndriInchwormFlagshipTaperLookup : ImpalaFlagshipTaperLookup
    {
        #region ITaperLookup Members

        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Add Indri/Inchworm flagship adjustment case(s) before calling base so that
            // they are found before the implementation in the base classes is called.
            switch (adjustmentName)
            {
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    // Flagship offers five steps; the last two are 0.374 and 0.499 rather than
                    // exact multiples of 0.125, so keep them as written.
                    return new Taper(new[] { 0d, 0.125, 0.25, 0.374, 0.499 });
                case "DynDirSwitchingThresholds":
                    // Thresholds in dB, ordered from -46 down to -52; the index picked by the user
                    // selects one of these three.
                    return new Taper(new[] { -46d, -49d, -52d }); // dB
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
        #endregion
    }

    /// <summary>
    /// Indri/Inchworm high-end instrument.
    /// </summary>
    public class IndriInchwormHighEndTaperLookup : ImpalaHighEndTaperLookup
    {
        #region ITaperLookup Members

        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Add Indri/Inchworm high-end adjustment case(s) before calling base so that
            // they are found before the implementation in the base classes is called.
            switch (adjustmentName)
            {
                case "WindNoiseGainReduction":
                    // Unlike the other tiers, the plain and _ProAkustik names differ here: the
                    // plain one has three steps up to 0.25, the _ProAkustik one only two.
                    return new Taper(new[] { 0d, 0.125, 0.25 });
                case "WindNoiseGainReduction_ProAkustik":
                    return new Taper(new[] { 0d, 0.125 });
                case "QuietGainReductionRIC_ProAkustik":
                    // This range runs downward from 1 to 0.7, so the first step is the larger
                    // value.
                    return new Taper(new[] { 1d, 0.7 });
                case "SMNRMaximumAttenuationIIC_ProAkustik":
                    // Both values are negative: -1 then -6.
                    return new Taper(new[] { -1d, -6d });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <inheritdoc/>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // One label slot per taper step; the cases below fill only indexes 0 and 1, so each of
            // them needs a taper of at least two steps or the write throws
            // IndexOutOfRangeException.
            var ret = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                // These names get fixed two-channel and one-channel labels instead of the base
                // labels; any slot past index 1 stays null.
                case "QuietGainReduction_ProAkustik":
                case "SMNRMaximumAttenuation_ProAkustik":
                case "WindNoiseGainReduction_ProAkustik":
                case "SingleMicNoiseReduction_ProAkustik":
                    ret[0] = AudiologyTranslator.GetString(AudiologyStringKeys.TwoChannel_Increased_Gain_Reduction);
                    ret[1] = AudiologyTranslator.GetString(AudiologyStringKeys.OneChannel_Increased_Gain_Reduction);
                    return ret;
            }

            // Names not listed above, including the plain names without _ProAkustik, keep the base
            // class labels.
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
        #endregion
    }

    /// <summary>
    /// Indri/Inchworm mid-level instrument.
    /// </summary>
    public class IndriInchwormMidLevelTaperLookup : ImpalaMidLevelTaperLookup
    {
        #region ITaperLookup Members

        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Add mid-level adjustment case(s) before calling base so that
            // they are found before the implementation in the base classes is called.
            switch (adjustmentName)
            {
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    return new Taper(new[] { 0d, 0.125 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
        #endregion
    }

    /// <summary>
    /// Indri/Inchworm entry level instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IndriInchwormEntryLevelInstrumentBuilder : ImpalaEntryLevelInstrumentBuilder
    {
        #region IAudiologyInstrumentBuilder Members
        /// <inheritdoc/>
        public override HIATaperLookup GetTaperLookup()
        {
            // Ties this builder to the entry-level taper ranges defined above.
            return new IndriInchwormEntryLevelTaperLookup();
        }
        #endregion IAudiologyInstrumentBuilder Members

        #region ImpalaInstrumentBuilder Members
        /// <inheritdoc/>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Indri/Inchworm entry-level instruments support XM 2.0 Wind Noise Gain Reduction dB attenuation.
            // Swap base class implemented WNGR.  
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <inheritdoc/>
        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            // This should only get invoked if the directionality is set to "PureOmni", because otherwise the appropriate
            // software should have been loaded from the catalog.
            return new HIAOldDirectionalityUsingAADParameters();
        }

        /// <inheritdoc/>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The "IndriInchworm" key is passed to select this family's feature set; the same key
            // is used by every tier in this file. If the instrument is not a TatraInstrument, the
            // as-cast passes null.
            return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, "IndriInchworm");
        }

        #endregion ImpalaInstrumentBuilder Members
    }

    /// <summary>
    /// Indri/Inchworm flagship instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IndriInchwormFlagshipInstrumentBuilder : ImpalaFlagshipInstrumentBuilder
    {
        #region IAudiologyInstrumentBuilder Members
        /// <inheritdoc/>
        public override HIATaperLookup GetTaperLookup()
        {
            return new IndriInchwormFlagshipTaperLookup();
        }
        #endregion IAudiologyInstrumentBuilder Members

        #region ImpalaInstrumentBuilder Members
        /// <inheritdoc/>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Indri/Inchworm flagship instruments support XM 2.0 Wind Noise Gain Reduction dB attenuation.
            // Swap base class implemented WNGR.  
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <inheritdoc/>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, "IndriInchworm");
        }

        #endregion ImpalaInstrumentBuilder Members
    }

    /// <summary>
    /// Indri/Inchworm high-end instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public partial class IndriInchwormHighEndInstrumentBuilder : ImpalaHighEndInstrumentBuilder
    {
        #region IAudiologyInstrumentBuilder Members
        /// <inheritdoc/>
        public override HIATaperLookup GetTaperLookup()
        {
            return new IndriInchwormHighEndTaperLookup();
        }
        #endregion IAudiologyInstrumentBuilder Members

        #region ImpalaInstrumentBuilder Members
        /// <inheritdoc/>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Indri/Inchworm high-end instruments support XM 2.0 Wind Noise Gain Reduction dB attenuation.
            // Swap base class implemented WNGR.  
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <inheritdoc/>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            // Null leaves this tier without a dynamic-directionality threshold adjustment, so the
            // base Impala high-end one is not created.
            return null;
        }

        /// <inheritdoc/>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, "IndriInchworm");
        }

        #endregion ImpalaInstrumentBuilder Members
    }

    /// <summary>
    /// Indri/Inchworm low-end instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IndriInchwormLowEndInstrumentBuilder : ImpalaLowEndInstrumentBuilder
    {
        #region IAudiologyInstrumentBuilder Members
        /// <inheritdoc/>
        public override HIATaperLookup GetTaperLookup()
        {
            return new IndriInchwormLowEndTaperLookup();
        }
        #endregion IAudiologyInstrumentBuilder Members

        #region ImpalaInstrumentBuilder Members
        /// <inheritdoc/>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Indri/Inchworm low-end instruments support XM 2.0 Wind Noise Gain Reduction dB attenuation.
            // Swap base class implemented WNGR (except on Bayonet_HcRie which does not support it).  
            return (ai.Definition.Catalog == Catalog.Bayonet && ai.Definition.AudiologyInstrumentConfig.Style == Definition.Style.MustDispense_Ric_Bayonet && ai.Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Boldt_HcRie)
                ? null
                : new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <inheritdoc/>
        protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Bayonet_HcRie low-end instruments do not support Machine Noise Gain Reduction
            return (ai.Definition.Catalog == Catalog.Bayonet && ai.Definition.AudiologyInstrumentConfig.Style == Definition.Style.MustDispense_Ric_Bayonet && ai.Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Boldt_HcRie)
                ? null
                : base.CreateHIAMachineNoiseGainReductionAdjustment(ai);
        }

        /// <inheritdoc/>
        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            // This should only get invoked if the directionality is set to "PureOmni", because otherwise the appropriate
            // software should have been loaded from the catalog.
            return new TatraDirectionalityAdjustment();
        }

        /// <inheritdoc/>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, "IndriInchworm");
        }
        #endregion ImpalaInstrumentBuilder Members
    }

    /// <summary>
    /// Indri/Inchworm mid-level instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IndriInchwormMidLevelInstrumentBuilder : ImpalaMidLevelInstrumentBuilder
    {
        #region IAudiologyInstrumentBuilder Members
        /// <inheritdoc/>
        public override HIATaperLookup GetTaperLookup()
        {
            return new IndriInchwormMidLevelTaperLookup();
        }
        #endregion IAudiologyInstrumentBuilder Members

        #region ImpalaInstrumentBuilder Members
        /// <inheritdoc/>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Indri/Inchworm mid-level instruments support XM 2.0 Wind Noise Gain Reduction dB attenuation.
            // Swap base class implemented WNGR.  
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <inheritdoc/>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            // Null leaves the mid-level tier without dynamic-directionality thresholds.
            return null;
        }

        /// <inheritdoc/>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, "IndriInchworm");
        }

        /// <inheritdoc/>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // The Bayonet mid-level catalog leaves out this and the four adjustments below;
            // returning null drops them, and every other catalog keeps the base adjustment.
            return ai.Definition.Catalog == Catalog.BayonetMidLevel
                ? null
                : base.CreateDTMFUnlockBeepToneFrequencyAdjustment(ai);
        }

        /// <inheritdoc/>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.Catalog == Catalog.BayonetMidLevel
                ? null
                : base.CreateDTMFUnlockBeepToneLevelAdjustment(ai);
        }

        /// <inheritdoc/>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.Catalog == Catalog.BayonetMidLevel
                ? null
                : base.CreateDTMFUnlockBeepToneEnabledAdjustment(ai);
        }

        /// <inheritdoc/>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            return ai.Definition.Catalog == Catalog.BayonetMidLevel
                ? null
                : base.CreateAudioStreamingOverrideEnabled(ai);
        }

        /// <inheritdoc/>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            return ai.Definition.Catalog == Catalog.BayonetMidLevel
                ? null
                : base.CreateAudioStreamingMicrophoneEnabledPerMemory(ai);
        }

        #endregion ImpalaInstrumentBuilder Members
    }
}
