using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InternalProviders;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature
{
    /// <summary>
    /// This class is used to create the Instrument specific providers. It conforms to the IProviderFactory which is typed
    /// with the ProviderInterface IProvider.  This allows the feature to get this class and use it to retrieve the specific
    /// provider instance they need to construct their feature.
    /// </summary>
    /// <typeparam name="I"></typeparam>
    internal class TatraInstrumentFeatureProviderBuilder<I> : IAudiologyProviderFactory where I : TatraInstrument
    {
        /// <summary>
        /// backing container so we can get the exports from it.
        /// </summary>
        private readonly AudiologyInstrumentDefinition _instrumentDefinition;
        /// <summary>
        /// Shares the feature builder's container; it is not disposed here.
        /// </summary>
        private CompositionContainer _container;

        /// <summary>
        /// Backing cache so that any instance of T will be returned as a singleton for the TatraInstrumentFeatureBuilder
        ///  corresponding to that instrument type.
        /// </summary>
        private Dictionary<System.Type, object> _cachedProviders = new Dictionary<System.Type, object>();

        /// <summary>
        /// Constructs a TatraInstrumentFeatureProviderBuilder given the container it should pull the providers from. 
        /// </summary>
        /// <param name="container"></param>
        public TatraInstrumentFeatureProviderBuilder(CompositionContainer container, AudiologyInstrumentDefinition definition)
        {
            _container = container;
            _instrumentDefinition = definition;
        }

        /// <summary>
        /// Call this anytime the container is is modified so that any cached provider may be refreshed on return request.
        /// </summary>
        public void ContainerHasBeenModifiedSoClearCaches()
        {
            _cachedProviders.Clear();
        }

        /// <summary>
        /// Method to return an instance of the provider requested. First checking if the instance exists in the cache, if not, 
        /// it extracts an IAudiologyInstrumentProvider{I} where I is this instance's Instrument type that
        /// also corresponds with <TYPE> as the IProvider type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetAudiologyProvider<T>() where T : IAudiologyProvider
        {
            // Null results are cached too, so a provider missing at first lookup stays null until
            // the cache is cleared.
            if (!_cachedProviders.ContainsKey(typeof(T)))
            {
                _cachedProviders.Add(typeof(T), GetAudiologyProvider_Private<T>());
            }
            return (T)_cachedProviders[typeof(T)];
        }

        private T GetAudiologyProvider_Private<T>()
        {
            //There are 4 ways this is supported. 
            //1) The Instrument Specific Way (this is done in the Zenrovio.Hia.Audiology.Feature.Instrument build)
            var instrumentSpecificProviders = _container.GetExportedValues<IAudiologyInstrumentProvider<I>>().Where(specificProvider => specificProvider is T);
            //2) using TatraInstrument as the Instrument type for instrument specific exports.
            var tatraProviderList = _container.GetExportedValues<IAudiologyInstrumentProvider<TatraInstrument>>().Where(tatraProvider => tatraProvider is T);
            //3) using HIAInstrument as the Instrument type for instrument specific exports.
            var HIAProviderList = _container.GetExportedValues<IAudiologyInstrumentProvider<HIAInstrument>>().Where(hiaProvider => hiaProvider is T);
            //4) the Legacy way, IAudiologyProvider is supported for backwardly compatibility.
            var generalProviderList = _container.GetExportedValues<IAudiologyProvider>().Where(generalAudiologyProvider => generalAudiologyProvider is T);
            // Lookup order is instrument type I, then TatraInstrument, then HIAInstrument, then
            // plain IAudiologyProvider; the first group with any match decides, even if it yields
            // default.
            var instrumentSpecificProvidersCount = instrumentSpecificProviders.Count();
            if (instrumentSpecificProvidersCount > 0)
            {
                string specificProviderTypeName = typeof(T).Name;
                // Matching is on the requested type's name; for example a type named
                // ITinnitusProvider is returned only when the definition supports Tinnitus, and a
                // null definition always gives default.
                if (specificProviderTypeName.Contains("tinnitus") || specificProviderTypeName.Contains("Tinnitus"))
                {
                    if (_instrumentDefinition != null && _instrumentDefinition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus))
                    {
                        return (T)instrumentSpecificProviders.First();
                    }
                    else
                    {
                        return default(T);
                    }
                }
                else if (specificProviderTypeName.Contains("autoacc") || specificProviderTypeName.Contains("AutoAcc"))
                {
                    if (_instrumentDefinition != null && _instrumentDefinition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                    {
                        return (T)instrumentSpecificProviders.First();
                    }
                    else
                    {
                        return default(T);
                    }
                }
                else
                {
                    return (T)instrumentSpecificProviders.FirstOrDefault();
                }

            }
            else if (tatraProviderList.Count() > 0)
            {
                string tatraSpecificProviderTypeName = typeof(T).Name;
                if (tatraSpecificProviderTypeName.Contains("tinnitus") || tatraSpecificProviderTypeName.Contains("Tinnitus"))
                {
                    if (_instrumentDefinition != null && _instrumentDefinition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus))
                    {
                        return (T)tatraProviderList.First();
                    }
                    else
                    {
                        return default(T);
                    }
                }
                else if (tatraSpecificProviderTypeName.Contains("autoacc") || tatraSpecificProviderTypeName.Contains("AutoAcc"))
                {
                    if (_instrumentDefinition != null && _instrumentDefinition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                    {
                        return (T)tatraProviderList.First();
                    }
                    else
                    {
                        return default(T);
                    }
                }
                else
                {
                    return (T)tatraProviderList.FirstOrDefault();
                }
            }
            else if (HIAProviderList.Count() > 0)
            {
                return (T)HIAProviderList.FirstOrDefault();
            }
            else if (generalProviderList.Count() > 0)
            {
                return (T)generalProviderList.FirstOrDefault();
            }
            return default(T);
        }
    }
}
