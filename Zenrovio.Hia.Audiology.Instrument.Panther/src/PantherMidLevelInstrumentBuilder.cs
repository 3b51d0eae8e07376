namespace Zenrovio.Hia.Audiology.Instrument.Panther
{
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
    using Zenrovio.Hia.Audiology.Instrument.Newt;

    /// <summary>
    ///     Panther - Mid-Level Builder
    ///
    ///     Mid-Level Instrument
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PantherMidLevelInstrumentBuilder
        : NewtMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Create the HIA Platform Specific OtherSpeechGainReduction Adjustment Implementation 
        /// </summary>
        /// <param name="definition">The specific Audiology Instrument Definition for this platform</param>
        /// <returns>OtherSpeechGainReductionAdjustment implementation</returns>
        protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(
            AudiologyInstrumentDefinition definition)
        {
            // Returning null leaves this platform without the other-speech gain reduction that the
            // Newt mid-level builder would otherwise supply. Callers of this factory must accept a
            // null result rather than expect an adjustment object.
            return null;
        }

        /// <summary>
        /// Create the HIA Platform Specific NoiseOnlyGainReduction Adjustment Implementation (Single Mic Noise Reduction) 
        /// </summary>
        /// <param name="definition">The specific Audiology Instrument Definition for this platform</param>
        /// <returns>NoiseOnlyGainReductionAdjustment implementation</returns>
        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(
            AudiologyInstrumentDefinition definition)
        {
            // Null here drops the noise-only gain reduction inherited from the Newt mid-level
            // setup, whatever the definition says it supports.
            return null;
        }

        /// <summary>
        /// Create the HIA Platform Specific HIASingleMicNoiseReductionAdjustment Adjustment Implementation 
        /// </summary>
        /// <param name="ai">The specific Audiology Instrument for this platform</param>
        /// <returns>HIASingleMicNoiseReductionAdjustment Adjustment Implementation</returns>
        protected override HIASingleMicNoiseReductionAdjustment CreateHIASingleMicNoiseReductionAdjustment(
               IAudiologyInstrument ai)
        {
            // The instrument-wide single-mic noise reduction is never built for this tier. Where
            // the feature is offered, it comes only through the per-memory adjustment below.
            return null;
        }

        /// <summary>
        /// Create the HIA Platform Specific HIASingleMicNoiseReductionAdjustment (Memory)
        /// </summary>
        /// <param name="ai"> The instrument </param>
        /// <returns>HIASingleMicNoiseReductionAdjustment Memory Implementation</returns>
        protected override MonauralNoiseReductionAdjustment CreateMonauralNoiseReductionAdjustment(
            IAudiologyInstrument ai)
        {
            // The device definition decides per instrument whether per-memory noise reduction
            // exists. Without this check every device would get a memory adjustment its definition
            // does not list.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseReduction))
            {
                return null;
            }

            // Built from the whole instrument, not just its definition, unlike the two
            // gain-reduction factories above, which receive only the definition.
            return new MonauralNoiseReductionAdjustment(ai);
        }
    }
}
