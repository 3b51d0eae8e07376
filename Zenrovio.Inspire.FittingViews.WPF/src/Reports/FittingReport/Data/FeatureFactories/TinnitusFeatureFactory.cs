/*
 * Builds the tinnitus section of the fitting report, holding one sub-feature with a sound-stimulus
 * status for each memory. Create looks up the tinnitus feature on the instrument and asks each
 * memory's controller whether a stimulus is available and whether it is enabled. Statuses are the
 * inherited true, false and not-available strings, listed in the order of instrument.Memories.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// Creates the fitting report feature section for tinnitus
    /// </summary>
    public class TinnitusFeatureFactory : FittingReportFeatureFactory
    {
        /// <summary>
        /// Current Instrument.
        /// </summary>
        private readonly IAudiologyInstrument instrument;

        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusFeatureFactory" /> class.
        /// </summary>
        /// <param name="instrument">The audiology instrument.</param>
        public TinnitusFeatureFactory(IAudiologyInstrument instrument)
        {
            this.instrument = instrument;
        }

        #region FittingReportFeature Interface implementation

        /// <summary>
        /// IFittingReportFeature implementation for tinnitus.
        /// </summary>
        /// <returns>The tinnitus report feature, if it exists; otherwise, null.</returns>
        public override FittingReportFeature Create()
        {
            // No instrument, or no tinnitus feature on it, means the section is omitted entirely,
            // so callers must handle a null result.
            if (instrument == null)
            {
                return null;
            }

            Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusFeature feature = instrument.GetFeature<Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusFeature>();
            if (null == feature)
            {
                return null;
            }

            List<StringValue> tinnitusSoundStatus = instrument.Memories
                .Select(memory =>
                {
                    // Starts as not available, and stays that way when the controller is missing
                    // or reports that no stimulus is available.
                    string status = NotAvailableStringValue;
                    // A disabled memory is reported as false without asking the controller.
                    if (!memory.Enabled)
                    {
                        status = FalseStringValue;
                    }
                    else
                    {
                        Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusMemoryController controller = feature.GetMemoryController(memory.MemoryIndex);
                        if (controller != null && controller.StimulusAvailable)
                        {
                            // With a stimulus available, the status follows StimulusEnabled; for
                            // example, available but not enabled gives false, the same as a
                            // disabled memory.
                            if (controller.StimulusEnabled)
                            {
                                status = TrueStringValue;
                            }
                            else
                            {
                                status = FalseStringValue;
                            }
                        }
                    }

                    return new StringValue { Value = status };
                })
            .ToList();
            // Once the feature exists, the section is returned even if every memory reads not
            // available.
            var subfeatures = new List<FittingReportSubFeature>
            {
                new FittingReportSubFeature
                    {
                    SubFeatureName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundBasedTinnitusTreatment),
                    SubFeatureType = FittingReportSubFeatureType.TinnitusStimulus,
                    Values = tinnitusSoundStatus
                }
            };

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TinnitusTabLabel),
                SubFeatures = subfeatures
            };
        }
        #endregion
    }
}
