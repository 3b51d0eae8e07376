/*
 * Builds report features for the acoustic analyzer's comfort classes for one side, in two shapes.
 * CreateMany gives each comfort class its own feature with a single unnamed sub-feature, and also
 * appends the music class. Create groups all comfort classes as named sub-features under one
 * translated header and leaves the music class out. Both shapes take their values from the base
 * helper.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringKey = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    public class ComfortClassesFeatureFactory : ComfortClassFeatureFactoryBase
    {
        private readonly Side side;
        private readonly AcousticAnalyzerViewModel acousticAnalyzerViewModel;

        public ComfortClassesFeatureFactory(Side side, AcousticAnalyzerViewModel acousticAnalyzerViewModel)
        {
            this.side = side;
            this.acousticAnalyzerViewModel = acousticAnalyzerViewModel;
        }

        /// <summary>
        /// Result order is the comfort classes in the view model's order, followed by at most one
        /// music-class feature. The class name sits on the feature, so the sub-feature itself
        /// carries no name.
        /// </summary>
        public IEnumerable<FittingReportFeature> CreateMany()
        {
            var features = new List<FittingReportFeature>();

            features.AddRange(acousticAnalyzerViewModel.ComfortClasses.Select(comfortClass =>
            {
                var values = GetSubFeatureValuesForComfortClass(comfortClass, side);
                var subFeatures = new List<FittingReportSubFeature>
                {
                    new FittingReportSubFeature
                    {
                        SubFeatureType = FittingReportSubFeatureType.ComfortClass,
                        Values = values
                    }
                };

                return new FittingReportFeature
                {
                    FeatureName = comfortClass.SoundClassText,
                    SubFeatures = subFeatures
                };
            }));

            // The music class is optional; when it is null, nothing is appended and only the
            // comfort-class features are returned.
            var musicClass = acousticAnalyzerViewModel.MusicClass;
            if (musicClass != null)
            {
                var values = GetSubFeatureValuesForComfortClass(musicClass, side);
                var valueSubFeature = new FittingReportSubFeature
                {
                    SubFeatureType = FittingReportSubFeatureType.ComfortClass,
                    Values = values
                };

                features.Add(new FittingReportFeature
                {
                    FeatureName = musicClass.SoundClassText,
                    SubFeatures = new List<FittingReportSubFeature>
                    {
                        valueSubFeature
                    }
                });
            }

            return features;
        }

        /// <summary>
        /// Unlike CreateMany, this puts each class name on its sub-feature rather than on a feature
        /// of its own. An empty ComfortClasses collection still returns the header feature, with no
        /// sub-features.
        /// </summary>
        public override FittingReportFeature Create()
        {
            var subFeatures = new List<FittingReportSubFeature>();

            subFeatures.AddRange(acousticAnalyzerViewModel.ComfortClasses.Select(nrClass =>
            {
                var values = GetSubFeatureValuesForComfortClass(nrClass, side);

                return new FittingReportSubFeature
                {
                    SubFeatureName = nrClass.SoundClassText,
                    SubFeatureType = FittingReportSubFeatureType.ComfortClass,
                    Values = values
                };
            }));

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKey.ACOUSTICANALYZER_HEADER_REVERB_AC),
                SubFeatures = subFeatures
            };
        }
    }
}
