using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra
{
    /// <summary>
    /// One instance per TatraInstrument through MEF, like the other Tatra providers.
    /// </summary>
    [Export(typeof (IAudiologyInstrumentProvider<TatraInstrument>))]
    internal class TatraDualCompressionStateProvider : IDualCompressionStateProvider
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraDualCompressionStateProvider"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraDualCompressionStateProvider(TatraInstrument instrument)
        {
            TatraInstrument = instrument;
        }

        #endregion

        private TatraInstrument TatraInstrument { get; set; }

        #region IDualCompressionStateProvider Members

        /// <summary>
        /// Gets a value indicating whether [dual compression adjustents are available]. 
        /// </summary>
        /// <returns>True if dual compression settings are available.</returns>
        public bool IsDualCompressionAvailable(int memoryIndex)
        {
            // The memoryIndex argument is ignored; availability depends only on the instrument
            // definition, so every memory gives the same answer.
            return TatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionRatios);
        }

        #endregion
    }
}
