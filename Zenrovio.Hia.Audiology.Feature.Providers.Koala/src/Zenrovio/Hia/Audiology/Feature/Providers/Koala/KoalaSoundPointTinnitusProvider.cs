using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Koala
{
    /// <summary>
    /// The Koala Sound Point Tinnitus Provider
    /// </summary>
    /// <seealso cref="SoundPointTinnitusProvider" />
    [Export(typeof(IAudiologyInstrumentProvider<TatraInstrument>))]
    public class KoalaSoundPointTinnitusProvider : SoundPointTinnitusProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KoalaSoundPointTinnitusProvider"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="inProviderFactory">The provider factory.</param>
        /// <param name="featureSupportToken">The feature support token which proves this audiology product family supports this feature.</param>
        [ImportingConstructor]
        public KoalaSoundPointTinnitusProvider(HIAInstrument instrument, IAudiologyProviderFactory inProviderFactory, TinnitusFeatureSupportToken featureSupportToken)
            : base(instrument, inProviderFactory, featureSupportToken)
        {
        }


        /// <summary>
        /// Gets a value indicating whether [this audiology product family supports sound point feature].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [this audiology product family supports sound point feature]; otherwise, <c>false</c>.
        /// </value>
        public override bool DoesProductFamilySupportSoundPoint
        {
            get
            {
                // Always true, so this family supports sound point no matter which product is
                // connected.
                return true;
            }
        }

        /// <summary>
        /// Creates the interpolation generator.
        /// </summary>
        /// <param name="providerFactory">The provider factory.</param>
        /// <returns>The tinnitus interpolation generator</returns>
        protected override IInterpolationGenerator CreateInterpolationGenerator(IAudiologyProviderFactory providerFactory)
        {
            // Passes this provider as the sound point provider, so the generator calls back into
            // this instance.
            return new KoalaTinnitusInterpolationGenerator(_hiaInstrument, providerFactory, this);
        }

        /// <summary>
        /// Gets the gain target reader.
        /// </summary>
        /// <returns>The tinntus gain target reader.</returns>
        protected override ISoundPointGainTargetProvider GetGainTargetReader()
        {
            // Shares the Tesla reader; this provider and its factory are handed in for the reader
            // to query.
            return new TeslaGainTargetReader(this, _providerFactory);
        }

        /// <summary>
        /// Gets the interpolator.
        /// </summary>
        /// <returns>The tinnitus sound point interpolator</returns>
        protected override IParameterValueMatrixSerializer GetInterpolator()
        {
            return new TeslaSoundPointInterpolator(_hiaInstrument, _providerFactory, this);
        }

        /// <summary>
        /// Gets the maximum y's the channels allowed per sound point toggle.
        /// </summary>
        /// <value>
        /// The maximum number of channels on the instrument
        /// </value>
        public override int MaxChannels
        {
            get 
            {
                // The channel count comes from the product tier and not from the instrument's
                // actual band count, so it has to agree with the band counts handled in
                // ChannelsPerGroup.
                var tier = _hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier();
                switch (tier)
                {
                    // Platinum and Tierless products get 13 channels; every other tier, including
                    // any tier added later, gets 16.
                    case ProductTier.Platinum:
                    case ProductTier.Tierless:
                        return 13;
                    default:
                        return 16;
                }
            }
        }
    }
}
