using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    /// <summary>
    /// Defines what is exposed on the data logging main page view model
    /// </summary>
    internal interface IDataLogMainPageViewModel
    {
        /// <summary>
        /// The left or right side attribute
        /// </summary>
        Side Side { get; }

        /// <summary>
        /// The header calculated by the Data Log report builder
        /// </summary>
        string Header { get; }

        /// <summary>
        /// A view model that contains all of the information specific to the device information display
        /// </summary>
        DataLogReportDeviceInformationViewModel DeviceInformation { get; }

        /// <summary>
        /// A time string that tells the total amount of hearings aids have been worn since activation
        /// </summary>
        string FullDataLog { get; }

        /// <summary>
        /// The dates of the last 4 battery changes into a single string
        /// </summary>
        string Last4Batteries { get; }

        /// <summary>
        /// The total time worn
        /// </summary>
        string TimeWorn { get; }

        /// <summary>
        /// The total time spent streaming
        /// </summary>
        string TimeStreaming { get; }

        /// <summary>
        /// User Volume view model
        /// </summary>
        IProgressBarViewModel UserVolume { get; }

        /// <summary>
        /// Shortcut open check so that the VCO/UCN screen knows what to display.
        /// </summary>
        DataLogVolumeControlType CurrentVolumeControlType { get; }

        /// <summary>
        /// A list of statistics for memory change information
        /// </summary>
        ObservableCollection<GridVector> PerMemoryUsage { get; }

        /// <summary>
        /// A list of statistics for the most used sound classes
        /// </summary>
        ObservableCollection<GridVector> TimeSpentPerSoundClass { get; }

        /// <summary>
        /// Whether or not tinnitus exists and also if the instrument is paired
        /// </summary>
        bool TinnitusMeasurementExists { get; }

        /// <summary>
        /// The tinnitus level
        /// </summary>
        IProgressBarViewModel TinnitusLevel { get; }

        /// <summary>
        /// The view model information for the input levels data log
        /// </summary>
        ObservableCollection<GridVector> AverageInputLevels { get; }
    }
}
