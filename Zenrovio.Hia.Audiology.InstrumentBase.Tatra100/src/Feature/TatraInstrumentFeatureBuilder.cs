using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature
{
    /// <summary>
    /// This is the instrument specific feature builder for TATRA. TatraInstrumentFeatureBuilder classes are instrument
    /// specific so that Dependency Injection (MEF) (Managed Extensibility Framework) can get at the generic type 
    /// corresponding the the instrument type.
    /// </summary>
    public class TatraInstrumentFeatureBuilder<I> : ITatraFeatureBuilder, IFeatureGateway, IDisposable, ITatraDiagnosticsBuilder where I : TatraInstrument
    {
        /// <summary>
        /// Backing container that allows us to create the Feature Discoverers.
        /// </summary>
        private CompositionContainer _container;

        /// <summary>
        /// This is the class that creates all of the instrument specific providers.  It is built when the 
        /// Container is built and it conforms to the ProviderInterface (IProviderFactory) so it can be passed
        /// to each of the features as they are created. The features can then use this to create the provider
        /// each feature needs.
        /// </summary>
        private TatraInstrumentFeatureProviderBuilder<I> _featureProviderBuilder;

        /// <summary>
        /// A collection of discoverers that build and supply the E2E LongRunning features.
        /// </summary>
#pragma warning disable CS0649 // Field 'TatraInstrumentFeatureBuilder<I>._longRunningFeatureDiscoverers' is never assigned to, and will always have its default value null
        [ImportMany]
        private List<IFeatureDiscovery<ILongRunningFeature>> _longRunningFeatureDiscoverers;
#pragma warning restore CS0649 // Field 'TatraInstrumentFeatureBuilder<I>._longRunningFeatureDiscoverers' is never assigned to, and will always have its default value null

        /// <summary>
        /// A collection of discoverers that build and supply the Short Running (Triggerable) features.
        /// </summary>
#pragma warning disable CS0649 // Field 'TatraInstrumentFeatureBuilder<I>._shortRunningFeatureDiscoverers' is never assigned to, and will always have its default value null
        [ImportMany(AllowRecomposition = true)]
        private List<IFeatureDiscovery<IShortRunningFeature>> _shortRunningFeatureDiscoverers;
#pragma warning restore CS0649 // Field 'TatraInstrumentFeatureBuilder<I>._shortRunningFeatureDiscoverers' is never assigned to, and will always have its default value null
        private bool _disposing = false;

        /// <summary>
        /// Constructor that stores off the instrument and finds all of the supporting providers that have
        /// ProviderAttribute exports which match the instrumentName constraint on the ProviderAttribute.
        /// </summary>
        /// <param name="instrument"></param>
        public TatraInstrumentFeatureBuilder(I instrument, string providerBase)
        {
            Instrument = instrument;
            ProviderBase = providerBase;
        }

        /// <summary>
        /// The base name of the instrument that is used for finding a specific instrument's providers
        /// </summary>
        private string ProviderBase { get; set; }

        /// <summary>
        /// The instrument for which this TatraInstrumentFeatureBuilder is built.  This instance of the instrument
        /// is also the export of that type generically for MEF to hand off when composing.
        /// </summary>
        private I Instrument { get; set; }

        /// <summary>
        /// Method that constructs the composition container.
        /// </summary>
        private void ConstructCompositionContainer()
        {
            // The container is built once and reused; every public entry point calls this first,
            // so later calls are no-ops until Dispose sets it back to null.
            if (_container == null)
            {
                var specificProviderPath = string.Empty;
                if (!string.IsNullOrEmpty(ProviderBase))
                {
                    specificProviderPath = Path.Combine(SDKAppSettings.ConfigPath, string.Format(CultureInfo.InvariantCulture,
                    "Zenrovio.Hia.Audiology.Feature.Providers.{0}.dll", ProviderBase));
                }

                string genericTatraProviderPath = Path.Combine(SDKAppSettings.ConfigPath, "Zenrovio.Hia.Audiology.Feature.Providers.Tatra.dll");

                // With a base name, composition is skipped only when neither the specific nor the
                // generic provider assembly exists; _container then stays null and callers that
                // use it will fail.
                if (!string.IsNullOrEmpty(ProviderBase))
                {
                    if (!File.Exists(specificProviderPath) && !File.Exists(genericTatraProviderPath))
                    {
                        return;
                    }
                }
                // This pattern already matches the generic Tatra provider assembly and any
                // specific one whose base name starts with Tatra, so the explicit AssemblyCatalog
                // below may add a second catalog over the same file.
                var specificProviderCatalog = new DirectoryCatalog(SDKAppSettings.ConfigPath, "*.Audiology.Feature.Providers.Tatra*.dll");
                var featureDiscovererCatalog = new DirectoryCatalog(SDKAppSettings.ConfigPath, "*.Audiology.Feature.*Implementation.dll");
                var eventbusCatalog = new DirectoryCatalog(SDKAppSettings.ConfigPath, "*Feature.EventBus*.dll");
                AssemblyCatalog specificAssemblyCatalog = null;
                if (specificProviderPath != string.Empty)
                {
                    if (File.Exists(specificProviderPath))
                    {
                        // LoadFrom loads the specific provider into this AppDomain; it cannot be
                        // unloaded when the container is disposed.
                        specificAssemblyCatalog = new AssemblyCatalog(Assembly.LoadFrom(specificProviderPath));
                    }
                }
                AggregateCatalog aggregateCatalog = null;
                if (specificAssemblyCatalog != null)
                {
                    aggregateCatalog = new AggregateCatalog(featureDiscovererCatalog, specificAssemblyCatalog, specificProviderCatalog, eventbusCatalog);
                }
                else
                {
                    aggregateCatalog = new AggregateCatalog(featureDiscovererCatalog, specificProviderCatalog, eventbusCatalog);
                }

                _container = new CompositionContainer(aggregateCatalog);

                //only add the instrument to the container if it is the instrument specific implementation
                if (typeof(I) != typeof(TatraInstrument))
                {
                    _container.ComposeExportedValue(Instrument);
                }

                // Support tokens are exported only for features the instrument definition reports,
                // so parts that import a token compose only on instruments that have the feature.
                if (Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.Tinnitus))
                {
                    _container.ComposeExportedValue(new TinnitusFeatureSupportToken());
                    _container.ComposeExportedValue(new TinnitusE2EFeatureSupportToken());
                }

                if (Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.SoundPoint))
                {
                    _container.ComposeExportedValue(new SoundPointFeatureSupportToken());
                }
                if (Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.AutoAcclimatization))
                {
                    _container.ComposeExportedValue(new AutoAcclimatizationFeatureSupportToken());
                }
                //Compose this class as the IFeatureGateway, because it needs/uses level 1 and 2 (long and short-running) features itself
                _container.ComposeExportedValue((IFeatureGateway)this);
                // The same instrument is exported under the base types too, so parts importing
                // TatraInstrument or HIAInstrument resolve to this instrument.
                _container.ComposeExportedValue((TatraInstrument)Instrument);
                _container.ComposeExportedValue((HIAInstrument)Instrument);

                //For now, only 1 Provider Builder per instrument, but may change in the future.
                _featureProviderBuilder = new TatraInstrumentFeatureProviderBuilder<I>(_container, Instrument.Definition);
                // Exported last so the provider builder sees the container after all values above
                // are in place; features import it to get their providers.
                _container.ComposeExportedValue<IAudiologyProviderFactory>(_featureProviderBuilder);
            }
        }

        /// <summary>
        /// Method to fill the collection _longRunnginFeatureDiscoverers with the exports from the Composition.
        /// </summary>
        private void ComposeFeatureDiscoverers()
        {
            ConstructCompositionContainer();
            // ComposeParts fills the ImportMany lists; short-running discoverers allow
            // recomposition, so they refresh when external parts are added or removed.
            _container.ComposeParts(this);
        }

        /// <summary>
        /// Method to start and pre-compose all feature discoverers that are long running.
        /// </summary>
        public void ComposeLongRunningFeatures()
        {
            // Composition runs only once these lists are filled; until then the container and its
            // discoverers do not exist.
            EnsureFeatureDiscoverersCreated();

            //then configure all long-running features
            foreach (IFeatureDiscovery<ILongRunningFeature> featureSupportProvider in _longRunningFeatureDiscoverers.Where(featureSupportProvider => featureSupportProvider.IsFeatureSupported && featureSupportProvider.Lifetime != null))
            {
                (featureSupportProvider as ILongRunningFeature).CreateForLongRunning();
            }
        }

        /// <summary>
        /// This method is used by F to find an appropriate IFeatureDiscovery that can provide an F, and if one
        /// can be found, that F is returned to the caller.
        /// </summary>
        /// <typeparam name="F">The type of feature we want to return, which should also be the type of that that
        /// the appropriate IFeatureDiscovery discovers.</typeparam>
        /// <returns></returns>
        public F GetFeature<F>() where F : IFeature
        {
            //make sure the container is present, populated and MEF has composed all feature discoverers
            EnsureFeatureDiscoverersCreated();

            // Long-running discoverers take precedence; the first that is both supported and
            // usable wins, so with duplicates the catalog order decides.
            IFeatureCreator<F> supportingFeatureDiscoverer = _longRunningFeatureDiscoverers.Where(featureSupportProvider => featureSupportProvider is IFeatureCreator<F>
                && featureSupportProvider.IsFeatureSupported
                && featureSupportProvider.IsFeatureUsable).Select(featureSupportProvider => featureSupportProvider as IFeatureCreator<F>).FirstOrDefault();

            if (supportingFeatureDiscoverer != null)
            {
                return supportingFeatureDiscoverer.Feature.Value;
            }
            else
            {
                var supportingShortTermFeatureDiscoverer = _shortRunningFeatureDiscoverers.Where(shortTermFeatureDiscoverer => shortTermFeatureDiscoverer is IFeatureCreator<F>
                && shortTermFeatureDiscoverer.IsFeatureSupported
                && shortTermFeatureDiscoverer.IsFeatureUsable).Select(shortTermFeatureDiscoverer => shortTermFeatureDiscoverer as IFeatureCreator<F>).FirstOrDefault();
                if (supportingShortTermFeatureDiscoverer != null)
                {
                    return supportingShortTermFeatureDiscoverer.Feature.Value;
                }
            }
            // Returns default (null for reference types) when no discoverer can supply a usable F;
            // callers must check.
            return default(F);
        }

        /// <summary>
        /// This method is used to get a diagnostic from the composition container.
        /// </summary>
        /// <typeparam name="D">The specific diagnostic to retrieve</typeparam>
        /// <returns>An instance of the requested diagnostic</returns>
        public D GetDiagnostics<D>() where D : IDiagnostics
        {
            EnsureFeatureDiscoverersCreated();
            // Returns the first export in container order, or default when none is exported.
            return _container.GetExportedValues<D>().FirstOrDefault();
        }

        /// <summary>
        /// This method is a helper method since all of the contructors just call ConstructCompositionContainer
        /// which will worry about creating the container if it has not been created.  
        /// If the container is not created, it will not be created here
        /// until and unless the IFeatureDiscoverers are Referenced which happens only when:
        /// GetFeature, IsFeatureSupported,  and GetDiagnostics are called on this instance of the 
        /// TatraInstrumentFeatureBuilder
        /// </summary>
        private void EnsureFeatureDiscoverersCreated()
        {
            // An empty list also triggers composition again, so an instrument with no long-running
            // discoverers recomposes on every call.
            if ((_longRunningFeatureDiscoverers == null) || (_longRunningFeatureDiscoverers.Count == 0))
            {
                ComposeFeatureDiscoverers();
            }
        }

        /// <summary>
        /// Method to allow adding an export for an external feature provider. 
        /// </summary>
        /// <typeparam name="E"></typeparam>
        /// <param name="externalFeatureProvider"></param>
        /// <returns></returns>
        public IDisposable AddExternalProviderToFeatureComposition<E>(E externalFeatureProvider) where E : IExternalFeatureProvider
        {

            //make sure the container is constructed so we can compose any new, external exports
            ConstructCompositionContainer();

            // Only one external provider per type E is allowed; a second add while one is present
            // returns null instead of a token.
            if (_container.GetExportedValues<E>().Count() == 0)
            {
                var compositionBatch = new CompositionBatch();
                //use a atomic ComposablePart so it can be removed when no longer needed.
                var composablePart = compositionBatch.AddExportedValue(externalFeatureProvider);
                // Cached providers may hold references resolved before this part existed, so the
                // cache is cleared right after each change to the container.
                _container.Compose(compositionBatch);
                _featureProviderBuilder.ContainerHasBeenModifiedSoClearCaches();

                return new DisposableActionToken(() =>
                {
                    // The check on _container lets the token be disposed after the builder has
                    // been disposed without touching a released container.
                    if (_container != null && _container.GetExportedValues<E>().Any())
                    {
                        var removalBatch = new CompositionBatch();
                        removalBatch.RemovePart(composablePart);
                        _container.Compose(removalBatch);
                        _featureProviderBuilder.ContainerHasBeenModifiedSoClearCaches();
                    }
                });
            }
            else
            {
                // Callers receive null here and must not dispose it.
                return null;
            }
        }


        /// <summary>
        ///  Method to allow more than one Feature Notification Center to exist at a time. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IFeatureNotificationCenter<T> GetFeatureNotificationCenter<T>() where T : INotification
        {
            //make sure the container is constructed so we can compose any new, external exports
            ConstructCompositionContainer();
            return _container.GetExportedValues<IFeatureNotificationCenter<T>>().FirstOrDefault();
        }

        /// <summary>
        /// This method is used to inform the caller if the F feature is supported.
        /// </summary>
        /// <typeparam name="F">The type of feature we want to know about, which should also be the type of that that
        /// the appropriate IFeatureDiscovery discovers.</typeparam>
        /// <returns></returns>
        public bool IsFeatureSupported<F>() where F : IFeature
        {
            EnsureFeatureDiscoverersCreated();

            // Unlike GetFeature, this ignores IsFeatureUsable: a feature may be reported supported
            // yet GetFeature may still return default.
            int supportingFeatureDiscovererCount = _longRunningFeatureDiscoverers.Where(featureSupportProvider => featureSupportProvider is IFeatureCreator<F> && featureSupportProvider.IsFeatureSupported).Select(featureSupportProvider => featureSupportProvider as IFeatureCreator<F>).Count();
            if (supportingFeatureDiscovererCount > 0)
            {
                return true;
            }
            else
            {
                var supportingShortTermFeatureDiscoverer = _shortRunningFeatureDiscoverers.Where(shortTermFeatureDiscoverer => shortTermFeatureDiscoverer is IFeatureCreator<F> && shortTermFeatureDiscoverer.IsFeatureSupported).Select(shortTermFeatureDiscoverer => shortTermFeatureDiscoverer as IFeatureCreator<F>).Count();
                if (supportingShortTermFeatureDiscoverer > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method is used to release the gateway.
        /// </summary>
        public void Dispose()
        {
            // The flag guards against reentry while the container is being torn down, e.g. if
            // releasing the gateway export calls back into Dispose.
            if (_container != null && !_disposing)
            {
                _disposing = true;
                var gatewayExport = _container.GetExport<IFeatureGateway>();
                _container.ReleaseExport(gatewayExport);
                _container.Dispose();
                _container = null;
            }
            // Reset so a builder whose container is rebuilt later can be disposed again.
            _disposing = false;
        }

        /// <summary>
        /// Wraps an action so the caller can undo an addition by disposing; each Dispose runs the
        /// action again.
        /// </summary>
        private class DisposableActionToken : IDisposable
        {
            private readonly Action _disposeAction;

            public DisposableActionToken(Action action)
            {
                _disposeAction = action;
            }

            public void Dispose()
            {
                _disposeAction.Invoke();
            }
        }
    }

}
