using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// ViewModel for the Wireless Configuration Page under the HiLink tab.
    /// </summary>
    /// <seealso cref="FittingViewModel" />
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class WirelessConfigurationViewModel : FittingViewModel
    {
        /// <summary>
        /// Gets the sub ViewModel for Ear2EarSync.
        /// </summary>
        public Ear2EarSynchronizationViewModel Ear2EarSynchronizationViewModel { get; private set; }

        /// <summary>
        /// Gets the sub ViewModel for Accessories.
        /// </summary>
        public WirelessConfigurationAccessoriesViewModel WirelessConfigurationAccessoriesViewModel { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessConfigurationViewModel" /> class.
        /// </summary>
        /// <param name="ear2EarSynchronizationViewModel">The view model for the Ear2EarSync panel.</param>
        /// <param name="wirelessConfigurationAccessoriesViewModel">The view model for the Accessories panel.</param>
        /// <param name="context">Container for injected services needed by the framework.</param>
        [ImportingConstructor]
        public WirelessConfigurationViewModel(Ear2EarSynchronizationViewModel ear2EarSynchronizationViewModel,
                                              WirelessConfigurationAccessoriesViewModel wirelessConfigurationAccessoriesViewModel,
                                              IFittingViewModelContext context)
            : base(context)
        {
            // Either sub view model may be null; the activation methods below check for that
            // rather than assuming both panels exist.
            Ear2EarSynchronizationViewModel = ear2EarSynchronizationViewModel;
            WirelessConfigurationAccessoriesViewModel = wirelessConfigurationAccessoriesViewModel;
        }

        /// <summary>
        /// Fires when the Wireless Configuration screen is active.
        /// </summary>
        protected override void SetActive()
        {
            // The page is activated before its panels, so the panels only become active once the
            // page itself is.
            base.SetActive();

            // Each panel is switched on separately; a missing panel is skipped without affecting
            // the other.
            if (Ear2EarSynchronizationViewModel != null)
            {
                Ear2EarSynchronizationViewModel.IsActive = true;
            }

            if (WirelessConfigurationAccessoriesViewModel != null)
            {
                WirelessConfigurationAccessoriesViewModel.IsActive = true;
            }
        }

        /// <summary>
        /// Fires when the Wireless Configuration screen is not active.
        /// </summary>
        protected override void SetInactive()
        {
            // Shutdown runs in reverse order of activation: panels first, then the page.
            if (Ear2EarSynchronizationViewModel != null)
            {
                Ear2EarSynchronizationViewModel.IsActive = false;
            }

            if (WirelessConfigurationAccessoriesViewModel != null)
            {
                WirelessConfigurationAccessoriesViewModel.IsActive = false;
            }

            // The base is deactivated last, so the page is still active while its panels turn off.
            base.SetInactive();
        }
    }
}
