/*
 * Describes one memory for the feedback view. Its properties are auto-properties, so changing them
 * raises no change notifications.
 */
using System;
using Zenrovio.Hia.Audiology;
using EnumsLegacy = InspireStringEnums;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    public class MemoryWithPotentialFeedback : PropertyChangedViewModel
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public Side Side { get; set; }
        public bool ReduceFeedback { get; set; }
        public bool HasPotentialFeedback { get; set; }
    }
}
