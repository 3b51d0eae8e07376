/*
 * Builds the memory heading row of the fitting report: one label per memory environment from the
 * acoustic analyzer, optionally followed by an ear-to-ear label. Each label uses the side-specific
 * cell text and falls back to the shared text when that is blank. It is prefixed with the memory
 * index unless the environment is an auto streaming memory.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// FittingReportFeatureFactory creation of Memory feature.
    /// </summary>
    public class MemoryFeatureFactory : FittingReportFeatureFactory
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
        /// Value indicating whether to include EarToEar data.
        /// </summary>
        private readonly bool includeEarToEar;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryFeatureFactory"/> class.
        /// </summary>
        /// <param name="instrument">Audiology instrument.</param>
        /// <param name="acousticAnalyzerViewModel">Acoustic analyzer view model.</param>
        /// <param name="includeEarToEar">Value indicating whether to include EarToEar data.</param>
        public MemoryFeatureFactory(
            IAudiologyInstrument instrument,
            AcousticAnalyzerViewModel acousticAnalyzerViewModel,
            bool includeEarToEar)
        {
            this.instrument = instrument;
            this.acousticAnalyzerViewModel = acousticAnalyzerViewModel;
            this.includeEarToEar = includeEarToEar;
        }

        /// <inheritdoc/>
        public override FittingReportFeature Create()
        {
            // One label per memory environment, in the analyzer's order.
            List<StringValue> memoryValues = this.acousticAnalyzerViewModel.MemoryEnvironments.Select((memoryEnvironment) =>
            {
                string environmentName = GetMemoryText(memoryEnvironment.CellViewModel, this.instrument.Side);
                // Auto streaming memories show only the name; the others get their index as a
                // prefix, so index 2 with name Quiet gives "2 - Quiet".
                string memoryValue = memoryEnvironment.IsAutoStreamingMemory ?
                    environmentName :
                    string.Format(CultureInfo.CurrentCulture, "{0} - {1}", memoryEnvironment.MemoryIndex, environmentName);
                return new StringValue
                {
                    Value = memoryValue
                };
            }).ToList();

            // The ear-to-ear label needs both the constructor flag and analyzer support. It is
            // appended last, so the row then has one more entry than there are memory
            // environments.
            if (this.includeEarToEar && this.acousticAnalyzerViewModel.IsEarToEarSupported)
            {
                memoryValues.Add(new StringValue
                {
                    Value = UITranslator.GetString(InspireStringKeys.EarToEarShortcut)
                });
            }

            var subFeatures = new List<FittingReportSubFeature>
            {
                new FittingReportSubFeature
                    {
                        // The single row is left unnamed.
                        SubFeatureName = string.Empty,
                        SubFeatureType = FittingReportSubFeatureType.Memory,
                        Values = memoryValues
                    }
            };

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKeys.TabItem_Memory),
                SubFeatures = subFeatures
            };
        }

        /// <summary>
        /// Gets the memory text.
        /// </summary>
        /// <param name="cellViewModel">Acoustic analyzer cell view model.</param>
        /// <param name="side">Side.</param>
        /// <returns>
        /// Memory text.
        /// </returns>
        private static string GetMemoryText(AcousticAnalyzerCellViewModel cellViewModel, Side side)
        {
            // Side.Right reads RightText and any other side reads LeftText; a null, empty or
            // whitespace-only side text falls back to the shared Text.
            string text = side == Side.Right ? cellViewModel.RightText : cellViewModel.LeftText;
            if (string.IsNullOrWhiteSpace(text))
            {
                text = cellViewModel.Text;
            }

            return text;
        }
    }
}
