/*
 * Top-level view model for the indicators screen, composed of the global indicator container and
 * the composite indicator container. Activation and deactivation are passed to both children. Each
 * activation also selects the first composite indicator. Disposal and sound-card availability are
 * forwarded to the children, and ShowGlobalIndicators is a notifying flag for the view.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// View model for Indicators UC
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class IndicatorsViewModel : AdjustmentFittingViewModel, IDisposable
    {
        /// <summary>
        /// The global indicators section is shown by default until ShowGlobalIndicators is set to
        /// false.
        /// </summary>
        private bool _ShowGlobalIndicators = true;

        [ImportingConstructor]
        public IndicatorsViewModel(
            GlobalIndicatorContainerViewModel globalIndicatorContainerViewModel,
            CompositeIndicatorContainerViewModel compositeIndicatorContainerViewModel,
            IFittingViewModelContext context)
            : base(context)
        {
            this.GlobalIndicatorContainerViewModel = globalIndicatorContainerViewModel;
            this.CompositeIndicatorContainerViewModel = compositeIndicatorContainerViewModel;

            // Any indicator already marked active on the composite container starts deselected.
            // SetActive later selects the first composite indicator.
            if (this.CompositeIndicatorContainerViewModel.ActiveIndicator != null)
            {
                this.CompositeIndicatorContainerViewModel.ActiveIndicator.IsSelected = false;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            // Both children are disposed through AttemptDispose; this class holds no subscriptions
            // of its own.
            AdjustmentBindingUtilities.AttemptDispose(this.GlobalIndicatorContainerViewModel);
            AdjustmentBindingUtilities.AttemptDispose(this.CompositeIndicatorContainerViewModel);
        }

        #endregion

        protected override void SetActive()
        {
            // The base activation runs first, then both children are activated. Activating the
            // global container is what hooks its voice-language and write-transaction events.
            base.SetActive();

            this.GlobalIndicatorContainerViewModel.IsActive = true;
            this.CompositeIndicatorContainerViewModel.IsActive = true;

            // The first composite indicator is selected on every activation; with an empty list,
            // nothing is selected.
            CompositeIndicatorViewModel firstCompositeIndicatorVm = this.CompositeIndicatorContainerViewModel.CompositeIndicators.FirstOrDefault();
            if (firstCompositeIndicatorVm != null)
            {
                firstCompositeIndicatorVm.IsSelected = true;
            }
        }

        protected override void SetInactive()
        {
            // Deactivating the children makes them detach their event handlers, so they stop
            // reacting while the screen is inactive.
            base.SetInactive();

            this.GlobalIndicatorContainerViewModel.IsActive = false;
            this.CompositeIndicatorContainerViewModel.IsActive = false;
        }

        /// <summary>
        /// Gets the global indicator container view model.
        /// </summary>
        /// <value>The global indicator container view model.</value>
        public GlobalIndicatorContainerViewModel GlobalIndicatorContainerViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the composite indicator container view model.
        /// </summary>
        /// <value>The composite indicator container view model.</value>
        public CompositeIndicatorContainerViewModel CompositeIndicatorContainerViewModel
        {
            get;
            private set;
        }

        public void SetSoundAvailiable(bool availiable)
        {
            // Sound availability affects only the composite indicators; the global container is
            // not told.
            this.CompositeIndicatorContainerViewModel.SetSoundCardAvailable(availiable);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show global indicators].
        /// </summary>
        /// <value><c>true</c> if [show global indicators]; otherwise, <c>false</c>.</value>
        public bool ShowGlobalIndicators
        {
            get
            {
                return _ShowGlobalIndicators;
            }
            set
            {
                // SetProperty stores the value and raises change notification under the given
                // property name.
                this.SetProperty(ref _ShowGlobalIndicators, value, "ShowGlobalIndicators");
            }
        }
    }
}
