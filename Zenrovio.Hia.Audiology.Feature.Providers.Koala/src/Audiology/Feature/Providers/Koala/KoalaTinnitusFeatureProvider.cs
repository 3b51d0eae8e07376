using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Model;
using Audiology.Feature.Providers.Tesla.Tinnitus.Model;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Audiology.Feature.Providers.Koala
{
    /// <summary>
    /// The Koala Tinnitus feature provider
    /// </summary>
    /// <seealso cref="TinnitusFeatureProviderBase{TeslaInstrument}" />
    /// <seealso cref="IAudiologyInstrumentProvider{TeslaInstrument}" />
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    [Export(typeof(ITinnitusDiagnostics))]
    internal class KoalaTinnitusFeatureProvider : TinnitusFeatureProviderBase<TeslaInstrument>, IAudiologyInstrumentProvider<TeslaInstrument>, ITinnitusDiagnostics
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KoalaTinnitusFeatureProvider"/> class.
        /// </summary>
        /// <param name="instrument">The instrument associated with this feature Provider.</param>
        /// <param name="muteMicEnabledStateChangeBroadcaster">The mute mic enabled state change broadcaster.</param>
        /// <param name="tinnitusStateChangeBroadcaster">The tinnitus state change broadcaster.</param>
        /// <param name="fluctuationStateChangeBroadcaster">The fluctuation state change broadcaster.</param>
        /// <param name="stimulusShapeChangeBroadcaster">The stimulus shape change broadcaster.</param>
        /// <param name="featureSupportToken">The feature support token which proves this audiology product family supports this feature.</param>
        [ImportingConstructor]
        public KoalaTinnitusFeatureProvider(TeslaInstrument instrument, 
            IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> muteMicEnabledStateChangeBroadcaster, 
            IFeatureEventBusBroadcaster<TinnitusStateChange> tinnitusStateChangeBroadcaster, 
            IFeatureEventBusBroadcaster<FluctuationStateChange> fluctuationStateChangeBroadcaster,
            IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange> stimulusShapeChangeBroadcaster, 
            TinnitusFeatureSupportToken featureSupportToken ) : 
            base(instrument, muteMicEnabledStateChangeBroadcaster, tinnitusStateChangeBroadcaster, fluctuationStateChangeBroadcaster, stimulusShapeChangeBroadcaster)
        {
        }

        /// <summary>
        /// Gets the channels per group - The channel group values must add up to the total band count for this instrument
        /// </summary>
        public override List<int> ChannelsPerGroup
        {
            get
            {
                // The group sizes must add up to BandCount, so 13 splits as 3 + 3 + 7 and 16 as 3
                // + 3 + 10.
                switch (BandCount)
                {
                    case 13:
                        return new List<int> { 3, 3, 7 };
                    case 16:
                        return new List<int> { 3, 3, 10 };
                    // Any other band count throws on every read of this property, so a new band
                    // count needs its own case here.
                    default:
                        throw new ArgumentException(
                            "The channel group is unknown for a band count of " +
                            BandCount);
                }
            }
        }

        /// <summary>
        /// Creates the tinnitus model engineering instrument adapter.
        /// </summary>
        /// <param name="instrument">The instrument to be used in the model engineering code.</param>
        /// <returns>
        /// The instrument adapter used in the tinnitus model engineering code.
        /// </returns>
        protected override TinnitusModelEngineeringInstrumentAdapter CreateTinnitusModelEngineeringInstrumentAdapter(TeslaInstrument instrument, IFrequencySetProvider frequencySetProvider)
        {
            // The frequency set provider is passed through unchanged so the adapter can map
            // channels to frequencies for this instrument.
            return new TeslaTinnitusModelEngineeringInstrumentAdapter(instrument, frequencySetProvider);
        }
    }
}
