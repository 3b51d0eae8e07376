/*
 * Builds the feedback canceller section of the fitting report as a single Feedback row, with one
 * value per instrument memory in the order of the instrument's Memories. A disabled memory gives
 * "false", and an enabled one gives its feedback cancellation adjustment's PerformanceString, or
 * "n/a" when no such adjustment is found. Hub devices get no feature.
 */
using System.Collections.Generic;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// FittingReportFeatureFactory creation of FeedbackCanceller feature.
    /// </summary>
    public class FeedbackCancellerFeatureFactory : FittingReportFeatureFactory
    {
        /// <summary>
        /// Audiology instrument.
        /// </summary>
        private readonly IAudiologyInstrument instrument;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackCancellerFeatureFactory"/> class.
        /// </summary>
        /// <param name="instrument">Audiology instrument.</param>
        public FeedbackCancellerFeatureFactory(IAudiologyInstrument instrument)
        {
            this.instrument = instrument;
        }

        /// <inheritdoc/>
        public override FittingReportFeature Create()
        {
            // Hub devices return null, so no feedback section is built for them.
            if (this.instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Hub)
            {
                return null;
            }

            // Every memory yields exactly one entry, so list positions follow memory positions.
            List<StringValue> feedbackValues = this.instrument.Memories.Select(memory =>
            {
                if (!memory.Enabled)
                {
                    return new StringValue
                    {
                        Value = FalseStringValue
                    };
                }

                // Stays "n/a" when the view model finds no feedback cancellation adjustment in
                // this memory.
                string feedbackValue = NotAvailableStringValue;
                IAdjustment feedbackCancellerAdjustment = FeedbackCancellerViewModel.GetFeedbackCancellationAdjustment(memory);
                if (feedbackCancellerAdjustment != null)
                {
                    feedbackValue = feedbackCancellerAdjustment.PerformanceString;
                }

                return new StringValue
                {
                    Value = feedbackValue
                };
            }).ToList();

            // Only one sub feature is built, so this feature always has exactly one row.
            var subFeatures = new List<FittingReportSubFeature>
            {
                new FittingReportSubFeature
                {
                    SubFeatureName = UITranslator.GetString(InspireStringKeys.FittingReportInfoReportTitle_Feedback),
                    SubFeatureType = FittingReportSubFeatureType.Feedback,
                    Values = feedbackValues
                },
            };

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKeys.Snapshot_FeedbackCanceller),
                SubFeatures = subFeatures
            };
        }
    }
}
