/*
 * Decides whether media streaming counts as on for one memory, as the yes/no answer for the
 * streaming column. A per-memory streaming setting is used when one exists at the memory's index.
 * Otherwise only the media environment counts as streaming, and only when the optimized streaming
 * adjustment is both enabled and selected.
 */
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.CommonControls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public class DeviceGuideMediaStreamColumnFactory : DeviceGuideStreamColumnFactory
    {
        public DeviceGuideMediaStreamColumnFactory(WirelessConfigurationAccessoriesViewModel accessoriesViewModel) : base(accessoriesViewModel)
        {

        }

        protected override bool GetStreamingStringValue(WirelessConfigurationAccessoriesViewModel accessoriesViewModel, IMemory memory, IAudiologyInstrument instrument)
        {
            // With no audio streaming view model, or with per-memory streaming switched off, every
            // memory reports false.
            if (accessoriesViewModel.AudioStreamingEnabledViewModel == null || !accessoriesViewModel.StreamingPerMemoryEnabled)
            {
                return false;
            }

            //Retrieve the per-instrument settings to do the work.
            var keys = accessoriesViewModel.PerMemoryStreamingEnabledViewModels.Keys;
            // The memory index picks the key at the same position in the key collection. For
            // example, with 3 keys, memory indexes 0 to 2 read a key, and index 3 falls through to
            // the environment fallback.
            if (keys.Count > memory.MemoryIndex)
            {
                var audioStreamingViewModel = keys.ElementAt(memory.MemoryIndex);
                // A null key, or one without an active adjustment, also falls through to the
                // fallback.
                if (audioStreamingViewModel?.ActiveAdjustment != null)
                {
                    return audioStreamingViewModel.ActiveAdjustment.IsSelected;
                }
            }

            //If the per instrument setting is not enabled, then we fallback to assume the server based settings.
            if (memory.MemoryEnvironment == MemoryEnvironment.ZenrovioMedia)
            {
                var optimizedStreamingViewModel = accessoriesViewModel.OptimizedStreamingEnabledViewModel;
                if (optimizedStreamingViewModel?.ActiveAdjustment != null && optimizedStreamingViewModel.ActiveAdjustment.IsEnabled && optimizedStreamingViewModel.ActiveAdjustment.IsSelected)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
