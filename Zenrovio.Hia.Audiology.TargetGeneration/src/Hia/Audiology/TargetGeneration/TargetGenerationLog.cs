using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The steps of the Tesla target generation that the log records.
    /// </summary>
    public enum TargetGenerationStep
    {
        MusicNativeTarget,
        NALNL1NativeTarget,
        NALRRealEarInsertionGain,
        InterpolateToInspireChannelCenterFrequency,
        ApplyBinauralCorrection,
        ApplyAirBoneGap,
        ApplyHighFrequencyRolloff,
        MakeInsertionGainNonNegative,
        ApplySpatialHearingOffsets,
        RealEarInsertionGainFinal,
        EnsureCh1LessThanOrEqualToCh2,
        InterpolateToMVIFrequencySet,
        MVITo2ccGainConversion,
        CouplerGainVentIn,
        CouplerGainRemoveExpansion,
        CouplerGainDirectPathMinus10db,
        CouplerGainNoLessThanDirectPathMinus10db,
        CouplerGainModGApplied,
        CouplerGainClipToModG,
        CouplerGainEqualToModerateBelowFrequencyCrossoverZone,
        AverageTargetInitialCrossoverFrequency,
        AverageTargetFinalCrossoverFrequency,
        LoudTargetInitialCrossoverFrequency,
        LoudTargetFinalCrossoverFrequency,
        ClipTargetToMaxGain,
        MVIFinalTargets,
        EStatAverage,
        EStatOffsetParameterM,
        EStatOffsetParameterB,
        EStatOffsets,
        EStatWithOffsetsApplied
    }

    /// <summary>
    /// A record of the intermediate curves and values of a target generation, step by step. It
    /// records only after StartLog; before that every Log call is ignored.
    /// </summary>
    public class TargetGenerationLog
    {
        private readonly List<string> m_entries = new List<string>();
        private bool m_logging;

        /// <summary>
        /// Starts recording, from an empty log.
        /// </summary>
        public void StartLog()
        {
            m_entries.Clear();
            m_logging = true;
        }

        /// <summary>
        /// Records a copy of a step's curve for an input level.
        /// </summary>
        public void LogCurveForInputLevel(TargetGenerationStep step, int inputLevel, Curve curve)
        {
            if (!m_logging)
            {
                return;
            }

            m_entries.Add(string.Format(CultureInfo.InvariantCulture, "{0} @ {1} dB: {2}", step, inputLevel, curve));
        }

        /// <summary>
        /// Records a step's single value.
        /// </summary>
        public void LogValue(TargetGenerationStep step, double value)
        {
            if (!m_logging)
            {
                return;
            }

            m_entries.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", step, value));
        }

        /// <summary>
        /// The recorded entries, one per line, in the order they were logged.
        /// </summary>
        public override string ToString()
        {
            var log = new StringBuilder();
            foreach (string entry in m_entries)
            {
                log.AppendLine(entry);
            }
            return log.ToString();
        }
    }
}
