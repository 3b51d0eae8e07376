using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    public partial interface ITinnitusStimulusShapeController
    {
        /// <summary>
        /// The stimulus shape selected for the controller's memory.
        /// </summary>
        AudiologyAdjustmentOption SelectedStimulusShapeOption { get; set; }
    }
}
