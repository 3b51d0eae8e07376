/*
 * Registers the Koala sound-point tinnitus provider with MEF for Tatra instruments and adds no
 * behaviour of its own.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.Providers.Koala;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Lion
{
    [Export(typeof (IAudiologyInstrumentProvider<TatraInstrument>))]
    public class LionSoundPointTinnitusProvider : KoalaSoundPointTinnitusProvider
    {
        #region Constructors and Destructors

        /// <summary>
        /// The instrument is imported as the general HIAInstrument type while the export contract
        /// names TatraInstrument; the provider factory and support token go to the base unchanged.
        /// </summary>
        [ImportingConstructor]
        public LionSoundPointTinnitusProvider(HIAInstrument instrument, IAudiologyProviderFactory inProviderFactory,
                                              TinnitusFeatureSupportToken featureSupportToken)
            : base(instrument, inProviderFactory, featureSupportToken)
        {
        }

        #endregion
    }
}
