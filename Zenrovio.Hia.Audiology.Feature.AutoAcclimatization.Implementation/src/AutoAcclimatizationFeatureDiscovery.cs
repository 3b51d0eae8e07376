namespace Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Implementation
{
    using System;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
    using Zenrovio.Hia.Audiology.InternalProviders;
    using System.ComponentModel.Composition;

    /// <summary>
    /// This is a local implementation of IAutoAcclimatizationFeatureDiscovery interface
    /// </summary>
    [Export(typeof(IFeatureDiscovery<ILongRunningFeature>))]
    internal class AutoAcclimatizationFeatureDiscovery : IFeatureCreator<IAutoAcclimatizationFeature>, ILongRunningFeature
    {
        /// <summary>
        /// Null means not yet checked; the provider lookup runs once and the result is cached for
        /// the life of this object.
        /// </summary>
        private Nullable<bool> _isFeatureSupported;

        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        /// <value>
        /// The feature.
        /// </value>
        [Import(typeof(IAutoAcclimatizationFeature), AllowDefault = true)]
        public Lazy<IAutoAcclimatizationFeature> Feature { get; set; }

        [Import(typeof(IAudiologyProviderFactory))]
        private IAudiologyProviderFactory ProviderFactory { get; set; }

        /// <summary>
        /// Returns a value indicating whether the feature is supported.
        /// </summary>
        public bool IsFeatureSupported
        {
            get
            {
                if (_isFeatureSupported == null)
                {
                    // Support means only that the factory returns a provider for this interface;
                    // the provider itself is not queried.
                    _isFeatureSupported = ProviderFactory.GetAudiologyProvider<IInstrumentAutoAcclimatizationProvider>() != null;
                }

                return _isFeatureSupported.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the feature is usable.
        /// </summary>
        public bool IsFeatureUsable
        {
            // The feature counts as usable exactly when it is supported; no further condition is
            // checked.
            get { return this.IsFeatureSupported; }
        }

        /// <summary>
        /// Called when the Feature is created for the session lifetime.
        /// </summary>
        public void CreateForLongRunning()
        {
            // The cast assumes the exported instance is this assembly's
            // AutoAcclimatizationFeature; any other implementation gives null and the next line
            // throws.
            AutoAcclimatizationFeature localFeatureImplementation = this.Feature.Value as AutoAcclimatizationFeature;

            // Subscribes the feature to BestFit notifications once it is created for the session.
            localFeatureImplementation.Initialize();
        }

        /// <summary>
        /// Gets a value indicating the Lifetime of this feature.
        /// </summary>
        public ILongRunningFeature Lifetime 
        {
            get { return this; }
        }
    }
}
