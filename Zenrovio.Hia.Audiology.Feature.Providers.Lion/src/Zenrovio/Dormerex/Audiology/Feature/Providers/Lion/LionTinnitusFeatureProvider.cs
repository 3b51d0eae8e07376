/*
 * Makes the Koala tinnitus feature provider available for Tesla instruments through MEF
 * composition, exporting it both as tinnitus diagnostics and as an instrument provider. It
 * declares no members of its own, so all of its behavior comes from the Koala base class.
 */
namespace Zenrovio.Dormerex.Audiology.Feature.Providers.Lion
{
    using System.ComponentModel.Composition;
    using Zenrovio.Dormerex.Audiology.Feature.Diagnostics;
    using Zenrovio.Dormerex.Audiology.Feature.EventBus;
    using Zenrovio.Dormerex.Audiology.Feature.Providers.Koala;
    using Zenrovio.Dormerex.Audiology.InstrumentBase.Tesla100;
    using Zenrovio.Dormerex.Audiology.Instrument.ProviderInterfaces;
    using Zenrovio.Dormerex.Audiology.InternalProviders;

    /// <summary>
    /// Lion Tinnitus feature provider.
    /// </summary>
    [Export(typeof(ITinnitusDiagnostics))]
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class LionTinnitusFeatureProvider : KoalaTinnitusFeatureProvider
    {
        /// <summary>
        /// The MEF container calls this constructor and supplies the instrument, the three event
        /// broadcasters and the support token from its exports. Each argument is passed to the base
        /// constructor in the same order, and this class keeps no state of its own.
        /// </summary>
        [ImportingConstructor]
        public LionTinnitusFeatureProvider(
            TeslaInstrument instrument,
            IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> muteMicEnabledStateChangeBroadcaster,
            IFeatureEventBusBroadcaster<TinnitusStateChange> tinnitusStateChangeBroadcaster,
            IFeatureEventBusBroadcaster<FluctuationStateChange> fluctuationStateChangeBroadcaster,
            TinnitusFeatureSupportToken featureSupportToken)
            : base(instrument, muteMicEnabledStateChangeBroadcaster, tinnitusStateChangeBroadcaster, fluctuationStateChangeBroadcaster, featureSupportToken)
        {
        }
    }
}
