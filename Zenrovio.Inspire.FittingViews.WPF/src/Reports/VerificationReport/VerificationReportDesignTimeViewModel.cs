/*
 * Stubbed report view model that fills the verification report designer with fixed content. The
 * constructor composes the design-time device information, audiogram and captures view models, and
 * builds legend items through the legend items factory from a design-time legend. It also fills a
 * fixed adaptive feature list whose first rows follow the runtime factory's order of feedback
 * canceller, then directionality. The memory strings and HasCaptures are constants.
 */
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// Stubbed view model.
    /// </summary>
    public class VerificationReportDesignTimeViewModel : IVerificationReportVM {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationReportDesignTimeViewModel"/> class.
        /// </summary>
        public VerificationReportDesignTimeViewModel() {
            DeviceInfo = new VerificationReportDesignTimeDeviceInformationViewModel();
            AudiogramInfo = new VerificationReportDesignTimeAudiogramViewModel();
            CapturesVM = new VerificationReportDesignTimeCaptures();
            // Legend items come from the regular factory, fed a design-time legend, and are copied
            // into an observable collection.
            VerificationReportLegendItemsFactory factory = new VerificationReportLegendItemsFactory(new VerificationReportDesignTimeLegend(), true);
            LegendItems = new ObservableCollection<VerificationReportLegendItem>(factory.GetItems());

            System.Collections.Generic.List<AdaptiveFeature> adaptiveFeaturesList = new System.Collections.Generic.List<AdaptiveFeature>();
            // The sample values take the same shapes the runtime factory produces, such as a
            // performance string with an initialized suffix or a roll-off choice in parentheses.
            adaptiveFeaturesList.Add(new AdaptiveFeature("Feedback Canceler", "Adaptive (Initialized)"));
            adaptiveFeaturesList.Add(new AdaptiveFeature("Directionality", "Adaptive (N/A)"));
            adaptiveFeaturesList.Add(new AdaptiveFeature("Quiet", "3"));
            adaptiveFeaturesList.Add(new AdaptiveFeature("Wind", "3"));
            adaptiveFeaturesList.Add(new AdaptiveFeature("Machine Noise", "3"));
            adaptiveFeaturesList.Add(new AdaptiveFeature("Speech & Noise", "3"));
            adaptiveFeaturesList.Add(new AdaptiveFeature("Music", "3"));
            // The last row has an empty name and an empty value.
            adaptiveFeaturesList.Add(new AdaptiveFeature(string.Empty, string.Empty));
            // The list is copied into an observable collection for binding.
            AdaptiveFeatures = new ObservableCollection<AdaptiveFeature>(adaptiveFeaturesList);
        }

        /// <summary>
        /// <see cref="IVerificationReportDeviceInformationVM"/>
        /// </summary>
        public IVerificationReportDeviceInformationVM DeviceInfo { get; }

        /// <summary>
        /// <see cref="IVerificationReportAudiogramVM"/>
        /// </summary>
        public IVerificationReportAudiogramVM AudiogramInfo { get; }

        /// <summary>
        /// <see cref="FittingGraphViewModel"/>
        /// </summary>
        public FittingGraphViewModel GraphVM { get; }

        /// <summary>
        /// <see cref="IReportCapturesViewModel"/>
        /// </summary>
        public IReportCapturesViewModel CapturesVM { get; }

        /// <summary>
        /// <see cref="AdaptiveFeature"/>
        /// </summary>
        public ObservableCollection<AdaptiveFeature> AdaptiveFeatures { get; }

        /// <summary>
        /// <see cref="VerificationReportLegendItem"/>
        /// </summary>
        public ObservableCollection<VerificationReportLegendItem> LegendItems { get; }

        /// <summary>
        /// Returns "Memory 1: Normal" 
        /// </summary>
        public string MemoryEnvironmentString => "Memory 1: Normal";

        /// <summary>
        /// Returns "114/18/18"
        /// </summary>
        public string MemorySettingsString => "114/18/18";

        /// <summary>
        /// Returns true, we want to see the capture placeholder
        /// </summary>
        public bool HasCaptures => true;
    }
}
