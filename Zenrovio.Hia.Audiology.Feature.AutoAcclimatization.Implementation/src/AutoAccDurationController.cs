namespace Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Implementation
{
    using Providers.Common;
    using System.Collections.Generic;

    using Common;
    using Interfaces;
    using EventBus;
    using InternalProviders;

    /// <summary>autoAcc duration controlller</summary>
    internal class AutoAccDurationController : PropertyChangedHelper, IAutoAccDurationController, IFeatureEventHandler<AutoAcclimatizationStateChange>, IFeatureEventHandler<AutoAccDurationStateChange>
    {
        /// <summary>Initializes a new instance of the <see cref="AutoAccDurationController" /> class.</summary>
        /// <param name="audiologyServiceProvider">The audiology service provider.</param>
        /// <param name="autoAccStateChangeEventObserver">The automatic acc state change event observer.</param>
        /// <param name="durationStateChangeEventObserver">The duration state change event observer.</param>
        public AutoAccDurationController(
            IAudiologyProviderFactory audiologyServiceProvider, 
            IFeatureEventBusObserver<AutoAcclimatizationStateChange> autoAccStateChangeEventObserver,
            IFeatureEventBusObserver<AutoAccDurationStateChange> durationStateChangeEventObserver)
        {
            // Fetches its own provider instance from the factory rather than sharing the one held
            // by the feature.
            this.AutoAcclimatizationFeatureProvider = audiologyServiceProvider.GetAudiologyProvider<IInstrumentAutoAcclimatizationProvider>();
            // Registered before Refresh so that bus events from now on also raise the same
            // property notifications.
            autoAccStateChangeEventObserver.Register(this);
            durationStateChangeEventObserver.Register(this);
            // Notifies binders right away so they read the current options and selection.
            Refresh();
        }

        private void Refresh()
        {
            RaisePropertyChanged(() => TotalDurationOptions);
            RaisePropertyChanged(()=>SelectedTotalDurationOption);
        }

        /// <summary>Gets or sets the automatic acc feature provider.</summary>
        /// <value>The automatic acc feature provider.</value>
        private IInstrumentAutoAcclimatizationProvider AutoAcclimatizationFeatureProvider { get; set; }

        /// <summary>Gets the total duration options.</summary>
        /// <value>The total duration options.</value>
        public IEnumerable<AudiologyAdjustmentOption> TotalDurationOptions
        {
            // An iterator, so the provider's list is read each time the sequence is enumerated,
            // not when the property is read.
            get { foreach (var option in AutoAcclimatizationFeatureProvider.TotalDurationOptions)
            {
                yield return option;
            }
            }
        }
        /// <summary>Gets the total duration of the selected.</summary>
        /// <value>The total duration of the selected.</value>
        public AudiologyAdjustmentOption SelectedTotalDurationOption
        {
            get { return AutoAcclimatizationFeatureProvider.SelectedTotalDurationOption; }
            // Raises change only for the selection; the option list is re-announced only through
            // Refresh.
            set { AutoAcclimatizationFeatureProvider.SelectedTotalDurationOption = value; RaisePropertyChanged(()=>SelectedTotalDurationOption); } 
        }

        /// <summary>Gets the time remaining in days.</summary>
        /// <value>The time remaining in days.</value>
        public int TimeRemainingInDays
        { get { return AutoAcclimatizationFeatureProvider.TimeRemainingInDays; } }

        /// <summary>Handles the feature event.</summary>
        /// <param name="featureEvent">The feature event.</param>
        public void HandleFeatureEvent(AutoAcclimatizationStateChange featureEvent)
        {
            // Either bus event re-announces both duration properties; TimeRemainingInDays is never
            // announced.
            Refresh();
        }

        /// <summary>Handles the feature event.</summary>
        /// <param name="featureEvent">The feature event.</param>
        public void HandleFeatureEvent(AutoAccDurationStateChange featureEvent)
        {
            Refresh();
        }
    }
}
