/*
 * Provides the tinnitus feature for Tesla instruments by reusing KoalaTinnitusFeatureProvider
 * unchanged and adding only MEF registration. The class is exported under two contracts, so it can
 * be found both as an instrument provider and as the tinnitus diagnostics source.
 */
using System.ComponentModel.Composition;
using Audiology.Feature.Providers.Koala;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Audiology.Feature.Providers.Lion
{
    /// <summary>
    /// Both exports name this same class, so consumers that import ITinnitusDiagnostics and those
    /// that gather Tesla instrument providers both get this type.
    /// </summary>
    [Export(typeof (IAudiologyInstrumentProvider<TeslaInstrument>))]
    [Export(typeof (ITinnitusDiagnostics))]
    internal class LionTinnitusFeatureProvider : KoalaTinnitusFeatureProvider
    {
        #region Constructors and Destructors

        /// <summary>
        /// The four event-bus broadcasters and the support token are all resolved from the MEF
        /// container and forwarded to the Koala base in the same order; how they are used is
        /// decided by the base, not here.
        /// </summary>
        [ImportingConstructor]
        public LionTinnitusFeatureProvider(TeslaInstrument instrument,
                                           IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged>
                                               muteMicEnabledStateChangeBroadcaster,
                                           IFeatureEventBusBroadcaster<TinnitusStateChange>
                                               tinnitusStateChangeBroadcaster,
                                           IFeatureEventBusBroadcaster<FluctuationStateChange>
                                               fluctuationStateChangeBroadcaster,
                                           IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange>
                                               stimulusShapeChangeBroadcaster,
                                           TinnitusFeatureSupportToken featureSupportToken)
            : base(
                instrument, muteMicEnabledStateChangeBroadcaster, tinnitusStateChangeBroadcaster,
                fluctuationStateChangeBroadcaster, stimulusShapeChangeBroadcaster, featureSupportToken)
        {
        }

        #endregion
    }
}
