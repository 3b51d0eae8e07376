using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Moq;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Features.Tests
{
    /// <summary>Hands out the providers registered for one instrument, as the instrument's provider builder does.</summary>
    public class Providers : IAudiologyProviderFactory
    {
        private readonly Dictionary<Type, object> _providers = new Dictionary<Type, object>();

        public Providers Add<T>(T provider) where T : IAudiologyProvider
        {
            _providers[typeof(T)] = provider;
            return this;
        }

        public T GetAudiologyProvider<T>() where T : IAudiologyProvider =>
            _providers.TryGetValue(typeof(T), out var provider) ? (T)provider : default(T);
    }

    /// <summary>Composes feature assemblies the way the instrument feature builder does and looks features up like its GetFeature.</summary>
    public class Features
    {
        [ImportMany] private List<IFeatureDiscovery<ILongRunningFeature>> _longRunning = null;
        [ImportMany] private List<IFeatureDiscovery<IShortRunningFeature>> _shortRunning = null;

        public CompositionContainer Container { get; }

        public Features(Providers providers, params string[] assemblies)
        {
            Container = new CompositionContainer(new AggregateCatalog(assemblies.Select(a => new AssemblyCatalog(Assembly.Load(a)))));
            Container.ComposeExportedValue(new TinnitusFeatureSupportToken());
            Container.ComposeExportedValue(new Mock<IFeatureNotificationCenter<IDTMFChangeNotification>>().Object);
            Container.ComposeExportedValue(new Mock<IFeatureGateway>().Object);
            Container.ComposeExportedValue<IAudiologyProviderFactory>(providers);
            Container.ComposeParts(this);
        }

        public IEnumerable<IFeatureDiscovery<IFeatureLifetime>> Discoveries => _longRunning.Concat<IFeatureDiscovery<IFeatureLifetime>>(_shortRunning);

        public void ComposeLongRunningFeatures()
        {
            foreach (var discovery in _longRunning.Where(d => d.IsFeatureSupported && d.Lifetime != null))
            {
                ((ILongRunningFeature)discovery).CreateForLongRunning();
            }
        }

        public F GetFeature<F>() where F : IFeature =>
            Discoveries.Where(d => d is IFeatureCreator<F> && d.IsFeatureSupported && d.IsFeatureUsable)
                .Select(d => ((IFeatureCreator<F>)d).Feature.Value).FirstOrDefault();
    }
}
