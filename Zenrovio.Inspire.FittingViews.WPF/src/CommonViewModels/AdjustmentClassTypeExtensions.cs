/*
 * Maps each AdjustmentClassType value to the string key used to look that adjustment up in an
 * Adjustments collection, as DirectionalityViewModel does for Directionality and
 * DirectionalityTime. Most cases return a fixed key. Only SMNR and Machine check the instrument:
 * whether its definition supports the ActiveCovellMSolo feature decides which key they return.
 * Types without a case return an empty string.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// Extension class for Adjustment type
    /// </summary>
    public static class AdjustmentClassTypeExtensions
    {
        /// <summary>
        /// Returns the name of the AdjustmentControl
        /// </summary>
        /// <param name="type">The adjustment class type.</param>
        /// <param name="instrument">The instrument.</param>
        /// <returns>The adjustment name.</returns>
        public static string ToAdjustmentName(this AdjustmentClassType type, IAudiologyInstrument instrument)
        {
            // The instrument argument is read only in the SMNR and Machine cases, so the other
            // types never touch instrument.Definition.
            switch (type)
            {
                case AdjustmentClassType.MonauralNoiseReduction:
                    return "MonauralNoiseReduction";
                case AdjustmentClassType.BinauralNoiseReduction:
                    return "BinauralNoiseReductionEnabled";
                case AdjustmentClassType.TransientNoiseReduction:
                    return "TransientNoiseReduction";
                case AdjustmentClassType.SMNR:
                    // SMNR and Machine trade places here. With ActiveCovellMSolo support, SMNR
                    // returns the machine-noise key and Machine returns empty. Without it, SMNR
                    // gets its own single-mic key and Machine returns MachineNoiseGainReduction.
                    return instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ActiveCovellMSolo) ? "MachineNoiseGainReduction" : "SingleMicNoiseReduction";
                case AdjustmentClassType.Quiet:
                    return "QuietGainReduction";
                case AdjustmentClassType.Wind:
                    return "WindNoiseGainReduction";
                case AdjustmentClassType.Machine:
                    // When the feature is supported, this returns the same empty string as the
                    // default branch, so such callers cannot tell Machine apart from an unmapped
                    // type.
                    return instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ActiveCovellMSolo) ? string.Empty : "MachineNoiseGainReduction";
                case AdjustmentClassType.Music:
                    return "MusicAdaptation";
                case AdjustmentClassType.Directionality:
                    return "Directionality";
                case AdjustmentClassType.QuietTime:
                    return "CompressionExpansionTransition";
                case AdjustmentClassType.WindTime:
                    return "WindNoiseAttackRelease";
                case AdjustmentClassType.MachineTime:
                    return "MachineNoiseAttackRelease";
                case AdjustmentClassType.DirectionalityTime:
                    return "DynDirTransitionStep";
                case AdjustmentClassType.WindE2E:
                    return "E2EWindNoiseManagementEnabled";
                case AdjustmentClassType.MachineE2E:
                    return "E2EMachineNoiseEnabled";
                case AdjustmentClassType.MusicE2E:
                    return "E2EMusicAdaptationEnabled";
                case AdjustmentClassType.DirectionalityE2E:
                    return "E2EDynamicDirectionalityEnabled";
                case AdjustmentClassType.DirectionalityPlus:
                    return "DirectionalityPlus";
                case AdjustmentClassType.SpatialHearing:
                    return "SpatialHearingEnabled";
                default:
                    return string.Empty;
            }
        }
    }
}
