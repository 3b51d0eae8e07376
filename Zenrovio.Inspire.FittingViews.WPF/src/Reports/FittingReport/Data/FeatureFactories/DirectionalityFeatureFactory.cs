/*
 * Builds the directionality section of the fitting report for one instrument side, using the
 * acoustic analyzer's directionality comfort class. Create always produces a mode row with one
 * value per comfort-class position. It then appends a Directionality Plus row and a Roll-off row
 * when the analyzer reports support for each. Every position is mapped to an instrument memory
 * through the class's memory indices: a disabled memory gives "false", and otherwise the
 * side-specific adjustment gives "true", "false", "n/a" or a choice name. When natural ear is
 * supported, a position whose natural ear setting is "true" has its mode name wrapped in a
 * translated template.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// FittingReportFeatureFactory creation of DIRECTIONALITY feature.
    /// </summary>
    public class DirectionalityFeatureFactory : ComfortClassFeatureFactoryBase
    {
        /// <summary>
        /// Audiology instrument.
        /// </summary>
        private readonly IAudiologyInstrument instrument;

        /// <summary>
        /// Acoustic Analyzer view model.
        /// </summary>
        private readonly AcousticAnalyzerViewModel acousticAnalyzerViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectionalityFeatureFactory"/> class.
        /// </summary>
        /// <param name="instrument">Audiology instrument.</param>
        /// <param name="acousticAnalyzerViewModel">AcousticAnalyzerViewModel.</param>
        public DirectionalityFeatureFactory(IAudiologyInstrument instrument, AcousticAnalyzerViewModel acousticAnalyzerViewModel)
        {
            this.instrument = instrument;
            this.acousticAnalyzerViewModel = acousticAnalyzerViewModel;
        }

        /// <inheritdoc/>
        public override FittingReportFeature Create()
        {
            // With no analyzer view model, or no directionality support, the factory returns null
            // rather than an empty feature.
            if (this.acousticAnalyzerViewModel == null || !this.acousticAnalyzerViewModel.IsDirectionalitySupported)
            {
                return null;
            }

            DirectionalityComfortClassViewModel directionalityClass = this.acousticAnalyzerViewModel.DirectionalityClass;
            // Positions in each adjustment list are matched to instrument memories through this
            // list. ElementAtOrDefault yields 0 for a position past its end, so such a position
            // reads memory 0.
            List<int> memoryIndices = directionalityClass.GetAllMemoryIndices();
            var isImprovedNoiseSystemFeatureOn = this.instrument.Has(AudiologyFeature.ImprovedNoiseSystem);

            // Holds one value per comfort-class position. The natural ear step below rewrites
            // entries of this list in place.
            List<StringValue> directionalityValues = GetSubFeatureValuesForComfortClass(
                directionalityClass,
                this.instrument.Side,
                isImprovedNoiseSystemFeatureOn);

            if (this.acousticAnalyzerViewModel.IsNaturalEarSupported)
            {
                // A disabled memory gives "false" without its adjustment being read. Otherwise the
                // side's natural ear adjustment gives "true", "false", "n/a" or a choice name.
                List<StringValue> naturalEarValues = directionalityClass.NaturalEarAdjustments
                    .Select((viewModel, index) =>
                    {
                        int memoryIndex = memoryIndices.ElementAtOrDefault(index);
                        string naturalEarValue = this.instrument.GetMemory(memoryIndex).Enabled
                            ? GetStringValueForAdjustmentViewModel(viewModel.GetAdjustment(this.instrument.Side))
                            : FalseStringValue;

                        return new StringValue
                        {
                            Value = naturalEarValue,
                        };
                    }).ToList();

                // Positions are matched by index, so directionalityValues must have at least as
                // many entries as naturalEarValues.
                for (int i = 0; i < naturalEarValues.Count(); i++)
                {
                    string naturalEarValue = naturalEarValues[i]?.Value;
                    string directionalityValue = directionalityValues[i]?.Value;
                    // Only a real mode name is wrapped. For example, natural ear "true" with a
                    // choice name as the mode value puts that name into the translated Value
                    // template; "true", "false", "n/a" and null entries are left unchanged.
                    if (naturalEarValue == TrueStringValue && directionalityValue != null && !IsPredefinedStringValue(directionalityValue))
                    {
                        directionalityValues[i].Value = string.Format(
                            CultureInfo.InvariantCulture,
                            AudiologyTranslator.GetString(AudiologyStringKeys.Value),
                            directionalityValues[i].Value);
                    }
                }
            }

            // The mode row is always the first sub feature; the optional rows below are appended
            // after it, Directionality Plus before Roll-off.
            var directionalitySubFeature = new FittingReportSubFeature
            {
                SubFeatureName = UITranslator.GetString(InspireStringKeys.FittingReportInfoReportTitle_Directionality),
                SubFeatureType = FittingReportSubFeatureType.DirectionalityMode,
                Values = directionalityValues
            };
            var directionalityFeature = new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKeys.FittingReportInfoReportTitle_DirectionalityMode),
                SubFeatures = new List<FittingReportSubFeature>
                {
                    directionalitySubFeature
                }
            };

            if (this.acousticAnalyzerViewModel.IsDirectionalityPlusSupported)
            {
                // Uses the same per-position rule as the natural ear row, reading the
                // Directionality Plus adjustment for this instrument's side.
                List<StringValue> directionalityPlusValues = directionalityClass.DirectionalityPlusAdjustments.Select((viewModel, index) =>
                    {
                            int memoryIndex = memoryIndices.ElementAtOrDefault(index);
                            string directionalityPlusValue = this.instrument.GetMemory(memoryIndex).Enabled
                            ? GetStringValueForAdjustmentViewModel(viewModel.GetAdjustment(this.instrument.Side))
                            : FalseStringValue;

                        return new StringValue
                        {
                            Value = directionalityPlusValue,
                        };
                    }).ToList();

                var directionalityPlusSubFeature = new FittingReportSubFeature
                {
                    SubFeatureName = UITranslator.GetString(InspireStringKeys.FittingReportInfoReportTitle_DirectionalityPlus),
                    SubFeatureType = FittingReportSubFeatureType.DirectionalityPlus,
                    Values = directionalityPlusValues
                };

                directionalityFeature.SubFeatures.Add(directionalityPlusSubFeature);
            }

            if (this.acousticAnalyzerViewModel.IsRollOffSupported)
            {
                List<StringValue> rollOffValues = directionalityClass.RollOffAdjustments.Select((rollOffAdjustment, index) =>
                {
                    int memoryIndex = memoryIndices.ElementAtOrDefault(index);
                    // A null roll-off entry reaches the helper as null, and the helper reports
                    // "n/a" for it.
                    string rollOffValue = this.instrument.GetMemory(memoryIndex).Enabled
                        ? GetStringValueForAdjustmentViewModel(rollOffAdjustment?.AdjustmentForSide(this.instrument.Side))
                        : FalseStringValue;

                    return new StringValue
                    {
                        Value = rollOffValue,
                    };
                }).ToList();

                var rollOffSubFeature = new FittingReportSubFeature
                {
                    SubFeatureName = UITranslator.GetString(InspireStringKeys.FittingReportInfoReportTitle_RollOff),
                    SubFeatureType = FittingReportSubFeatureType.RollOff,
                    Values = rollOffValues
                };

                directionalityFeature.SubFeatures.Add(rollOffSubFeature);
            }

            // Holds one to three sub features, depending on which optional rows are supported.
            return directionalityFeature;
        }
    }
}
