using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Context that allows SubjectiveSpaces to determine active sides and access fitting services.
    /// </summary>
    class SubjectiveSpaceViewModelContext : IFittingViewModelContext
    {
        /// <summary>
        /// Tells subjective spaces which side is current, so left, right or binaural views follow
        /// the selection.
        /// </summary>
        public ICurrentSideProvider CurrentSideProvider { get; set; }

        /// <summary>
        /// Lets subjective spaces check whether they are active before reacting to changes.
        /// </summary>
        public IIsActive IsActiveService { get; set; }

        /// <summary>
        /// Returns the Left Instrument of the fitting session.
        /// </summary>
        public FittingInstrument LeftInstrument { get; set; }

        /// <summary>
        /// Returns the Right Instrument of the fitting session.
        /// </summary>
        public FittingInstrument RightInstrument { get; set; }

        /// <summary>
        /// Shared handler of all navigation events
        /// </summary>
        public INavigationCommands NavigationCommands { get; set; }

        /// <summary> Provide fitting logic for transactions </summary>
        public IBinauralTransactionManager BinauralTransactionManager { get; set; }

        /// <summary> Provide fitting logic for Compatibility Violation </summary>
        public IBinauralCompatibilityProvider BinauralCompatibilityProvider { get; set; }

        /// <summary>
        /// Provide fitting logic for handling standard E2E actions
        /// </summary>
        public IE2EBehavior E2EBehavior { get; set; }

        /// <summary>
        /// Gets the cloud fitting service.
        /// </summary>
        public ICloudFitting CloudFitting { get; set; }
    }
}
