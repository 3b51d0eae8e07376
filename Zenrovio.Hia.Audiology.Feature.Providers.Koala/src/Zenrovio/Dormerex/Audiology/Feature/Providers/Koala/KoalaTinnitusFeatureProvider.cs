/*
 * Supplies the tinnitus feature for a TeslaInstrument through MEF. The two Export attributes
 * publish this one class under both the instrument-provider and the tinnitus-diagnostics
 * contracts. The importing constructor hands the instrument and three event-bus broadcasters to
 * TinnitusFeatureProviderBase unchanged. On top of that base it adds only a fixed channel grouping
 * chosen by BandCount and a factory for the Tesla engineering adapter.
 */
using Zenrovio.Dormerex.Audiology.Feature.EventBus;
using Zenrovio.Dormerex.Audiology.Feature.Providers.Tatra.Tinnitus;
using Zenrovio.Dormerex.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Dormerex.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Dormerex.Audiology.InternalProviders;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Zenrovio.Dormerex.Audiology.Feature.Providers.Koala
{
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    [Export(typeof(Diagnostics.ITinnitusDiagnostics))]
    internal class KoalaTinnitusFeatureProvider
        : TinnitusFeatureProviderBase<TeslaInstrument>, IAudiologyInstrumentProvider<TeslaInstrument>
    {
        #region Constructors

        [ImportingConstructor]
        public KoalaTinnitusFeatureProvider(
            TeslaInstrument instrument,
            IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> muteMicEnabledStateChangeBroadcaster,
            IFeatureEventBusBroadcaster<TinnitusStateChange> tinnitusStateChangeBroadcaster,
            IFeatureEventBusBroadcaster<FluctuationStateChange> fluctuationStateChangeBroadcaster,
            TinnitusFeatureSupportToken featureSupportToken)
            : base(instrument,
                muteMicEnabledStateChangeBroadcaster,
                tinnitusStateChangeBroadcaster,
                fluctuationStateChangeBroadcaster)
        {
        }

        #endregion

        #region Properties

        public override List<int> ChannelsPerGroup
        {
            get
            {
                // Only band counts of 13 and 16 have a grouping, and each list sums to its count:
                // 3+3+7 = 13 and 3+3+10 = 16.
                switch (BandCount)
                {
                    case 13:
                        // A new list is built on every read, so a caller can change the returned
                        // list without affecting later reads.
                        return new List<int>{3,3,7};
                    case 16:
                        return new List<int>{3,3,10};
                    // Any other band count, including zero, throws on every read of the property
                    // instead of returning an empty list.
                    default:
                        throw new ArgumentException(
                            "The channel group is unknown for a band count of " + BandCount);
                }
            }
        }

        #endregion // Properties

        #region Methods

        protected override Tatra.Tinnitus.Model.TinnitusModelEngineeringInstrumentAdapter
            CreateTinnitusModelEngineeringInstrumentAdapter(
                TeslaInstrument instrument,
                IFrequencySetProvider frequencySetProvider)
        {
            // Passes the instrument and frequency set provider straight to the Tesla model
            // adapter, which the Tatra-level base then uses.
            return new global::Audiology.Feature.Providers.Tesla.Tinnitus.Model.TeslaTinnitusModelEngineeringInstrumentAdapter(instrument, frequencySetProvider);
        }
        #endregion // Methods
    }
}
