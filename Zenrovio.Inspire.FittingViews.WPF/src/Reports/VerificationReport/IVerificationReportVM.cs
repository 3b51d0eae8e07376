using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
    /// <summary>
    /// ViewModel interface for the Verification Report
    /// </summary>
    public interface IVerificationReportVM
    {
        /// <summary>
        /// Device Information associated with current side
        /// </summary>
        IVerificationReportDeviceInformationVM DeviceInfo { get; }

        /// <summary>
        /// Audiogram information associated with current side
        /// </summary>
        IVerificationReportAudiogramVM AudiogramInfo { get; }

        /// <summary>
        /// View Model containing the graph information
        /// </summary>
        FittingGraphViewModel GraphVM { get; }

        /// <summary>
        /// String containing the environment name associated with the active memory
        /// </summary>
        string MemoryEnvironmentString { get; }

        /// <summary>
        /// String containing the memory activity settings
        /// </summary>
        string MemorySettingsString { get; }

        /// <summary>
        /// List of legend items
        /// </summary>
        ObservableCollection<VerificationReportLegendItem> LegendItems { get; }

        /// <summary>
        /// List of adaptive features
        /// </summary>
        ObservableCollection<AdaptiveFeature> AdaptiveFeatures { get; }

        /// <summary>
        /// Capture information
        /// </summary>
        IReportCapturesViewModel CapturesVM { get; }

        /// <summary>
        /// False if there are no captures to display, true if there are at least one capture
        /// </summary>
        bool HasCaptures { get; }
    }
}
