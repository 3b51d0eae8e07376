using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    public partial interface ITinnitusStimulusShapeController
    {
        /// <summary>
        /// The stimulus shapes the controller's memory offers (what the tinnitus feature implements).
        /// </summary>
        System.Collections.Generic.IEnumerable<AudiologyAdjustmentOption> StimulusShapeOptions { get; }

        /// <summary>
        /// The stimulus shape selected for the controller's memory.
        /// </summary>
        AudiologyAdjustmentOption SelectedStimulusShapeOption { get; set; }
    }
}
