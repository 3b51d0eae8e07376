/*
 * Builds a single spatial-hearing feature for one side, or null when the analyzer or its
 * spatial-hearing class is missing. The class's display text names the feature. A single unnamed
 * sub-feature holds the values from the shared comfort-class helper.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    public class SpatialHearingFeatureFactory : ComfortClassFeatureFactoryBase
    {
        private readonly Side _side;
        private readonly AcousticAnalyzerViewModel _acousticAnalyzerViewModel;

        public SpatialHearingFeatureFactory(Side side, AcousticAnalyzerViewModel acousticAnalyzerViewModel)
        {
            _side = side;
            _acousticAnalyzerViewModel = acousticAnalyzerViewModel;
        }

        public override FittingReportFeature Create()
        {
            // The null-conditional access lets a null analyzer view model yield null rather than
            // throw.
            var spatialHearingComfortClassViewModel = _acousticAnalyzerViewModel?.SpatialHearingClass;
            if (spatialHearingComfortClassViewModel == null)
                return null;

            var values = GetSubFeatureValuesForComfortClass(spatialHearingComfortClassViewModel, _side);
            var subFeatures = new List<FittingReportSubFeature>
            {
                new FittingReportSubFeature
                {
                    // The sub-feature type marks these values as spatial hearing, though they are
                    // built in the same way as comfort-class values.
                    SubFeatureType = FittingReportSubFeatureType.SpatialHearing,
                    Values = values
                }
            };

            return new FittingReportFeature
            {
                FeatureName = spatialHearingComfortClassViewModel.SoundClassText,
                SubFeatures = subFeatures
            };
        }
    }
}
