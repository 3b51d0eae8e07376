using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.FeatureNotification;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature
{
    /// <summary>
    /// Represents a feature gateway for instrument types.
    /// </summary>
    public interface ITatraFeatureBuilder : IFeatureGateway, IDisposable
    {
        /// <summary>
        /// Gets a reference to a feature notification center of the specified type.
        /// </summary>
        /// <typeparam name="T">The feature notification type to retrieve for.</typeparam>
        /// <returns>The feature notification center of the specified type.</returns>
        IFeatureNotificationCenter<T> GetFeatureNotificationCenter<T>() where T : INotification;

        /// <summary>
        /// Adds an external feature provider to the feature composition.
        /// </summary>
        /// <typeparam name="E">The type of external feature provider.</typeparam>
        /// <param name="externalFeatureProvider">The provider to use as the external feature provider.</param>
        /// <returns>A disposable reference, for removing the external feature provider from the feature composition.</returns>
        IDisposable AddExternalProviderToFeatureComposition<E>(E externalFeatureProvider) where E : IExternalFeatureProvider;

        /// <summary>
        /// Composes all long running features.
        /// </summary>
        void ComposeLongRunningFeatures();
    }
}
