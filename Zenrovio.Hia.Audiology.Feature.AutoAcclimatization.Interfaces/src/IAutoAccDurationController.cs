using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces
{
    /// <summary>
    /// The total duration of the auto acclimatization of one instrument: the options to choose from, the
    /// chosen one and the days left.
    /// </summary>
    public interface IAutoAccDurationController
    {
        /// <summary>
        /// The durations the instrument offers, matched to a selection by their position.
        /// </summary>
        IEnumerable<AudiologyAdjustmentOption> TotalDurationOptions { get; }

        /// <summary>
        /// The duration now chosen; setting it writes it to the instrument.
        /// </summary>
        AudiologyAdjustmentOption SelectedTotalDurationOption { get; set; }

        /// <summary>
        /// Days until the auto acclimatization is complete.
        /// </summary>
        int TimeRemainingInDays { get; }
    }
}
