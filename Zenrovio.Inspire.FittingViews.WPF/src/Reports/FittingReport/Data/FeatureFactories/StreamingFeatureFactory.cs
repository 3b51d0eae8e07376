/*
 * Builds the streaming section of the fitting report for one instrument, with a streaming status
 * and a remote microphone status for each memory. Create first decides whether the section applies
 * at all. It then maps every memory in ai.Memories through GetSurfLinkStringValue and
 * GetMicSettingStringValue, which read the per-memory view models held by the accessories view
 * model. Each helper reduces that state to one of the inherited true, false or not-available
 * strings, and GetStringValueForAdjustmentViewModel does the final conversion for a single side's
 * adjustment. Both helpers look up per-memory collections by MemoryIndex, so those collections
 * must be ordered by memory.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// This class creates the streaming report section.
    /// </summary>
    public class StreamingFeatureFactory : FittingReportFeatureFactory
    {
        /// <summary>
        /// The instrument
        /// </summary>
        private readonly IAudiologyInstrument ai;

        /// <summary>
        /// The accessories view model
        /// </summary>
        private readonly WirelessConfigurationAccessoriesViewModel accessoriesViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamingFeatureFactory"/> class.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <param name="accessoriesViewModel">The accessories view model.</param>
        public StreamingFeatureFactory(IAudiologyInstrument ai, WirelessConfigurationAccessoriesViewModel accessoriesViewModel)
        {
            this.ai = ai;
            this.accessoriesViewModel = accessoriesViewModel;
        }

        #region FittingReportFeature interface implementation

        /// <summary>
        /// IFittingReportFeature implementation for streaming.
        /// </summary>
        /// <returns>The streaming report feature, if it exists; otherwise, null.</returns>
        public override FittingReportFeature Create()
        {
            // Without the accessories view model there is no streaming state to report, so the
            // whole section is left out rather than filled with not-available values.
            if (accessoriesViewModel == null)
            {
                return null;
            }

            // The section is also omitted when per-memory streaming is off, or when the
            // instrument's CrosBiCrosDeviceType is Cros; any other value of that type keeps the
            // section.
            if (!accessoriesViewModel.StreamingPerMemoryEnabled || (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros))
            {
                return null;
            }

            FittingReportFeature streamingFeature = new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.streamingTabLabel),
                SubFeatures = new List<FittingReportSubFeature>()
            };

            // surflink streaming status
            List<StringValue> surflinkStreamingValues = ai.Memories.Select(memory =>
            {
                // Values are produced in the order of ai.Memories, so the n-th value in this
                // sub-feature belongs to the n-th memory.
                string status = GetSurfLinkStringValue(accessoriesViewModel, memory, ai);
                return new StringValue { Value = status };
            })
            .ToList();

            streamingFeature.SubFeatures.Add(new FittingReportSubFeature
            {
                SubFeatureName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SurflinkStreamingTitle),
                SubFeatureType = FittingReportSubFeatureType.SurfLink,
                Values = surflinkStreamingValues
            });

            // mic setting status
            List<StringValue> microphoneSettingValues = ai.Memories.Select(memory =>
            {
                // Uses the same memory order as the streaming values, so both sub-features hold
                // one entry per memory and line up with each other.
                string status = GetMicSettingStringValue(accessoriesViewModel, memory, ai);
                return new StringValue { Value = status };
            })
            .ToList();

            streamingFeature.SubFeatures.Add(new FittingReportSubFeature
            {
                SubFeatureName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteMicTitle),
                SubFeatureType = FittingReportSubFeatureType.RemoteMic,
                Values = microphoneSettingValues
            });

            return streamingFeature.SubFeatures.Any() ? streamingFeature : null;
        }

        /// <summary>
        /// Gets the mic setting string value.
        /// </summary>
        /// <param name="accessoriesViewModel">The accessories view model.</param>
        /// <param name="memory">The memory.</param>
        /// <param name="ai">The audiology instrument.</param>
        private static string GetMicSettingStringValue(WirelessConfigurationAccessoriesViewModel accessoriesViewModel, IMemory memory, IAudiologyInstrument ai)
        {
            BinauralOptionAdjustmentCompositeViewModel[] attenuationViewModels = accessoriesViewModel.PerMemoryStreamingAttenuationViewModels;

            if (!attenuationViewModels.Any())
            {
                return NotAvailableStringValue;
            }

            // A memory whose index falls outside the attenuation array gets the not-available
            // value; for example, with three view models, MemoryIndex 2 is read and MemoryIndex 3
            // is not.
            if (attenuationViewModels.Count() <= memory.MemoryIndex)
            {
                return NotAvailableStringValue;
            }

            BinauralOptionAdjustmentCompositeViewModel viewModel = attenuationViewModels[memory.MemoryIndex];
            // A null slot means that memory has no attenuation adjustment to report.
            if (viewModel == null)
            {
                return NotAvailableStringValue;
            }

            // The tinnitus flag is set only when the instrument supports tinnitus and that
            // memory's controller has both the stimulus and microphone mute enabled.
            bool tinnitusStimulus = false;
            if (ai.SupportsTinnitusFeature())
            {
                var feature = ai.GetFeature<Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusFeature>();
                var controller = feature.GetMemoryController(memory.MemoryIndex);
                tinnitusStimulus = controller.StimulusEnabled && controller.MicrophoneMuteEnabled;
            }
            // The flag is passed to GetStringValueForAdjustmentViewModel along with the adjustment
            // for the instrument's own side, taken from the binaural view model.
            return GetStringValueForAdjustmentViewModel(viewModel.AdjustmentForSide(ai.Side), tinnitusStimulus);
        }

        /// <summary>
        /// Gets the surf link string value.
        /// </summary>
        /// <param name="accessoriesViewModel">The accessories view model.</param>
        /// <param name="memory">The memory.</param>
        /// <param name="instrument">The instrument.</param>
        internal static string GetSurfLinkStringValue(WirelessConfigurationAccessoriesViewModel accessoriesViewModel, IMemory memory, IAudiologyInstrument instrument)
        {
            // A missing audio-streaming view model or disabled per-memory streaming means nothing
            // can be judged for any memory.
            if (accessoriesViewModel.AudioStreamingEnabledViewModel == null || !accessoriesViewModel.StreamingPerMemoryEnabled)
            {
                return NotAvailableStringValue;
            }

            // Records whether any source gave a definite answer, so that the final result can tell
            // false apart from not available.
            bool hasAtLeastOneAdjustment = false;

            BinauralOptionAdjustmentCompositeViewModel[] attenuationViewModels = accessoriesViewModel.PerMemoryStreamingAttenuationViewModels;
            // The mobile mic attenuation is checked first. A selected choice on an enabled
            // adjustment for this side is enough to report true without looking at the
            // streaming-enabled adjustment.
            if (accessoriesViewModel.ShowMobileMicStreamingOptions && attenuationViewModels.Count() > memory.MemoryIndex)
            {
                IOptionAdjustmentViewModel attenuation = attenuationViewModels.ElementAt(memory.MemoryIndex)?.AdjustmentForSide(instrument.Side);
                if (attenuation != null && attenuation.IsEnabled)
                {
                    if (attenuation.SelectedChoice != null)
                    {
                        return TrueStringValue;
                    }

                    // Enabled with no selected choice counts as a false answer, unless the
                    // streaming-enabled check below returns true.
                    hasAtLeastOneAdjustment = true;
                }
            }

            if (accessoriesViewModel.IsAudioStreamingEnabled)
            {
                Dictionary<BinauralBooleanAdjustmentCompositeViewModel, BinauralToolTip>.KeyCollection streamingEnabledViewModels = accessoriesViewModel.PerMemoryStreamingEnabledViewModels.Keys;
                if (streamingEnabledViewModels.Count > memory.MemoryIndex)
                {
                    // The key at position MemoryIndex in the dictionary's key collection is taken
                    // as this memory's view model, so the keys must enumerate in memory order; the
                    // tooltip values are not used here.
                    BinauralBooleanAdjustmentCompositeViewModel streamingEnabledViewModel = streamingEnabledViewModels.ElementAt(memory.MemoryIndex);
                    // The optimized flag applies only to auto-streaming memories, and only when
                    // optimized streaming is on in the accessories view model.
                    bool optimizedStreaming = memory.IsAutoStreamingMemory && accessoriesViewModel.OptimizedStreaming;
                    string streamingStatus = GetStringValueForAdjustmentViewModel(streamingEnabledViewModel.GetAdjustment(instrument.Side), optimizedStreaming);
                    if (string.Equals(streamingStatus, TrueStringValue, System.StringComparison.InvariantCulture))
                    {
                        return TrueStringValue;
                    }

                    // Only an explicit false counts as an answer; any other string from the
                    // helper, such as not available, leaves the flag unchanged.
                    hasAtLeastOneAdjustment = hasAtLeastOneAdjustment || string.Equals(streamingStatus, FalseStringValue, System.StringComparison.InvariantCulture);
                }
            }

            // Worked case: attenuation enabled with no choice and a streaming status of not
            // available gives false, while neither source giving an answer gives not available.
            return hasAtLeastOneAdjustment ? FalseStringValue : NotAvailableStringValue;
        }
        #endregion
    }
}
