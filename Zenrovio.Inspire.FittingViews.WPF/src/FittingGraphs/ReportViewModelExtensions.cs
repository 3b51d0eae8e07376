/*
 * Extension methods that let a view model choose between live data and report data, and fetch the
 * instrument memory at either the live index or the report index.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public static class ReportViewModelExtensions
    {
        public static T GetData<T>(this ISupportMemorySpecificReports viewModel, Func<T> getData, Func<T> getReportData)
        {
            // In report mode only the report callback runs; otherwise only the live one does.
            if (viewModel.CurrentMemoryIndexProvider.IsForReports)
            {
                return getReportData();
            }
            return getData();
        }

        public static IMemory GetCurrentMemory(this ISupportMemorySpecificReports viewModel)
        {
            return viewModel.FittingInstrument.Instrument.GetMemory(viewModel.FittingInstrument.CurrentMemoryIndex);
        }

        public static IMemory GetCurrentMemoryForReport(this ISupportMemorySpecificReports viewModel)
        {
            // Takes its index from the report provider rather than from the fitting instrument.
            return viewModel.FittingInstrument.Instrument.GetMemory(viewModel.CurrentMemoryIndexProvider.CurrentMemoryIndex);
        }
    }
}
