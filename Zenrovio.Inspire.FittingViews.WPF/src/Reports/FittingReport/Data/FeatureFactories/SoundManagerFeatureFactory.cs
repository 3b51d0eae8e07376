/*
 * Builds the noise-suppression report feature for one side from the sound manager's
 * sound-enhancement classes. Each class becomes one named sub-feature, and its values come from
 * the shared comfort-class helper. The monaural noise-reduction class is relabelled with the
 * automatic-adjustments header.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringKey = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    public class SoundManagerFeatureFactory : ComfortClassFeatureFactoryBase
    {
        private readonly Side _side;
        private readonly SoundManagerViewModel _soundManagerViewModel;

        public SoundManagerFeatureFactory(Side side, SoundManagerViewModel soundManagerViewModel)
        {
            _side = side;
             _soundManagerViewModel = soundManagerViewModel;
        }

        public override FittingReportFeature Create()
        {
            // A null view model, or no sound-enhancement support, gives null instead of an empty
            // feature.
            if (_soundManagerViewModel == null || !_soundManagerViewModel.IsSoundEnhancementSupported)
                return null;

            var subFeatures = new List<FittingReportSubFeature>();

            // There is one sub-feature per enhancement class, in the view model's order, each with
            // the adjustment values plus any ear-to-ear value.
            subFeatures.AddRange(_soundManagerViewModel.SoundEnhancementClasses.Select(nrClass =>
            {
                var values = GetSubFeatureValuesForComfortClass(nrClass, _side);

                return new FittingReportSubFeature
                {
                    SubFeatureName = GetSubFeatureName(nrClass),
                    SubFeatureType = FittingReportSubFeatureType.ComfortClass,
                    Values = values
                };
            }));

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKey.ACOUSTICANALYZER_HEADER_NOISESUPPRESSION),
                SubFeatures = subFeatures
            };
        }

        /// <summary>
        /// Only MonauralNoiseReduction gets the translated automatic-adjustments label; every other
        /// class keeps its own SoundClassText.
        /// </summary>
        private static string GetSubFeatureName(ComfortClassViewModel nrClass)
        {
            if (nrClass.ClassType == AdjustmentClassType.MonauralNoiseReduction)
                return UITranslator.GetString(InspireStringKey.ACOUSTICANALYZER_REPORT_AUTOMATIC_ADJUSTMENTS_HEADER);

            return nrClass.SoundClassText;
        }
    }
}
