using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The groups of compound adjustments that best fit qualifies.
    /// </summary>
    public enum BestFitAdjustmentType
    {
        Directional,
        AutomaticStreaming,
        VoiceBalance,
        DFSoundPeakLevel
    }

    /// <summary>
    /// An adjustment made of other adjustments, from which parts can be taken out by name.
    /// </summary>
    public interface IAdjustmentCompound : IAdjustment
    {
        void RemoveAdjustment(string adjustmentName);
    }

    /// <summary>
    /// For each group of compound adjustments, the names of the parts that best fit must not set
    /// (they are taken out of the compound adjustments before targeting).
    /// </summary>
    public class BestFitQualificationProviders
    {
        private readonly Dictionary<BestFitAdjustmentType, List<string>> m_filteredQualificationProviders = new Dictionary<BestFitAdjustmentType, List<string>>();

        public BestFitQualificationProviders()
        {
            foreach (BestFitAdjustmentType type in System.Enum.GetValues(typeof(BestFitAdjustmentType)))
            {
                m_filteredQualificationProviders[type] = new List<string>();
            }
        }

        public IDictionary<BestFitAdjustmentType, List<string>> FilteredQualificationProviders
        {
            get { return m_filteredQualificationProviders; }
        }
    }
}
