/*
 * Builds, for one hearing instrument, the per-memory graph entries and the legend image shown on
 * the fitting report. The constructor rejects null arguments and maps each memory that passes the
 * filter to a FittingReportGraphViewModel, fetching its image from the image provider. It then
 * pads the list to an even length and fetches the legend for the instrument's side. All properties
 * are set once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    /// <summary>
    /// The view model for the channel specific graphs.
    /// </summary>
    public class FittingReportGraphsViewModel : ViewModelBase
    {
        public FittingReportGraphsViewModel(IAudiologyInstrument instrument, IGraphImageProvider imageProvider)
        {
            if (instrument == null || imageProvider == null)
            {
                throw new ArgumentNullException();
            }

            SideName = FittingReportUtils.GetSideName(instrument.Side);

            var viewModels = GetGraphViewModels(instrument, imageProvider).AsList();
            // An odd count gets one empty entry appended; for example, three memories give four
            // entries, and the last has no image, caption or settings.
            if (viewModels.Count % 2 != 0)
            {
                viewModels.Add(new FittingReportGraphViewModel());
            }

            GraphViewModels = viewModels;
            Legend = GetGraphLegend(imageProvider, instrument.Side);
        }

        #region Properties

        public string SideName { get; private set; }
        public Image Legend { get; private set; }
        public IEnumerable<FittingReportGraphViewModel> GraphViewModels { get; private set; }

        #endregion
        
        #region Graph methods

        private static IEnumerable<FittingReportGraphViewModel> GetGraphViewModels(IAudiologyInstrument instrument,
            IGraphImageProvider provider)
        {
            // Auto streaming memories are kept only when enabled, and every other memory is kept.
            // The query is lazy and runs when the constructor turns it into a list.
            return instrument == null || provider == null 
                ? Enumerable.Empty<FittingReportGraphViewModel>() 
                : instrument.Memories.Where(memory => !memory.IsAutoStreamingMemory || memory.Enabled).Select(memory =>
                {
                    // Auto streaming memories are captioned by their environment name alone.
                    // Others show the memory label, the one-based index and the environment, so
                    // index 0 in an environment named Quiet ends in "1 - Quiet".
                    var viewModel = new FittingReportGraphViewModel
                    {
                        MemoryText = memory.IsAutoStreamingMemory
                            ? memory.CurrentEnvironmentName
                            : string.Format(CultureInfo.InvariantCulture, "{0} {1} - {2}", AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MemoryColon), memory.MemoryIndex + 1, memory.CurrentEnvironmentName)
                    };

                    // Suspended memories keep only their caption, with no image and no settings
                    // text.
                    if (memory.MemoryEnvironment == MemoryEnvironment.BTESuspended)
                    {
                        return viewModel;
                    }

                    // The image is requested by the instrument's side and the memory's index.
                    viewModel.Image = provider.GetGraphImage(new Size(), instrument.Side, memory.MemoryIndex);

                    // Music MECO memories get an image but no settings text.
                    if (!memory.IsMusicMECOMemory())
                    {
                        viewModel.CurrentSettings = memory.CurrentSettings.ToString(CultureInfo.InvariantCulture);
                    }

                    return viewModel;
                });
        }

        private static Image GetGraphLegend(IGraphImageProvider provider, Side side)
        {
            return provider == null ? null : provider.GetGraphLegend(new Size(), side);
        }

        #endregion
    }
}
