using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Provides the Feedback Cancellation services from a given Inspire Fitting Controller.
    /// </summary>
    [Export(typeof(IFeedbackCancellationServicesProvider))]
    class FeedbackCancellationServicesProvider : IFeedbackCancellationServicesProvider
    {
        private readonly InspireFittingController _controller;

        /// <summary>
        /// Constructor for the FeedbackCancellationServicesProvider class.
        /// </summary>
        /// <param name="controller">Controller needed to access necessary services for the Feedback Cancellation.</param>
        [ImportingConstructor]
        public FeedbackCancellationServicesProvider(InspireFittingController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// FittingDataManger from the present state.
        /// </summary>
        private FittingDataManager FittingDataManager
        {
            // Read through the controller on every access, so the services always follow whichever
            // model the controller holds at that moment.
            get { return _controller.Model.FittingDataManager; }
        }

        /// <summary>
        /// Gets the FeedbackCancellationCommandExecuter.
        /// </summary>
        public IFeatureCommandExecutor FeedbackCancellationCommandExecutor
        {
            // The executor is looked up each time rather than cached, so a change of active
            // feedback intercept manager is picked up.
            get { return FittingDataManager.ActiveFeedbackInterceptManager; }
        }

        /// <summary>
        /// Gets the feature name.
        /// </summary>
        public string FeatureName
        {
            // Returns the translated synonym that wins for the current fitting data, so the name
            // can differ between fittings.
            get { return FittingDataManager.GetWinningTranslatedSynonym(Hia.Audiology.Synonyms.FeedbackCancellation); }
        }
    }
}
