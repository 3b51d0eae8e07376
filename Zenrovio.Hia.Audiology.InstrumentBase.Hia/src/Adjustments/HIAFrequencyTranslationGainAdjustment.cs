namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using InspireStringEnums;
    using Zenrovio.Hia.Engineering.Firmware;

    /// <summary>
    /// Frequency translation for SaSSI gain value
    /// </summary>
    public class HIAFrequencyTranslationGainAdjustment : HIAFrequencyTranslationBase
    {
        /// <summary>
        /// Initializes a new instance of the HIAFrequencyTranslationGainAdjustment class.
        /// </summary>
        public HIAFrequencyTranslationGainAdjustment()
            : base()
        {
            m_name = "FrequencyTranslationGain";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.FTGainTranslation);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.FTGainTranslationGain);
            // All behaviour comes from the base class; this adjustment only maps its taper onto
            // this gain parameter.
            ParamIdentifier = ParamIdentifier.eltIndirectAudFrequencyTranslation1Gain;
        }
    }
}
