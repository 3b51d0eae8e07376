using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    /// <summary>
    /// Defines the gain adaptations found on DataLogReportGainAdaptationViewModel
    /// </summary>
    internal interface IDataLogReportGainAdaptationViewModel
    {
        /// <summary>
        /// Header value calculated by the ReportBuilder sent to view model
        /// </summary>
        string Header { get; }

        /// <summary>
        /// A list of gain levels on the given instrument
        /// </summary>
        ObservableCollection<GainAdaptationValuesGroupViewModel> GainAdaptationLevels { get; }
    }
}
