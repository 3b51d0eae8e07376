using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using RegisterMemoryParameterMap = Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint.RegisterMemoryParameterMap;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Koala
{
    /// <summary>
    /// The Koala tinnitus interpolation generator
    /// </summary>
    internal class KoalaTinnitusInterpolationGenerator : TinnitusInterpolationGenerator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KoalaTinnitusInterpolationGenerator"/> class.
        /// </summary>
        /// <param name="hiaInstrument">The hia instrument.</param>
        /// <param name="providerFactory">The provider factory.</param>
        /// <param name="soundPointProvider">The sound point provider.</param>
        public KoalaTinnitusInterpolationGenerator(
            HIAInstrument hiaInstrument,
            IAudiologyProviderFactory providerFactory,
            ISoundPointProvider soundPointProvider) :
            base(hiaInstrument, providerFactory, soundPointProvider)
        {
            // Replaces whatever the base constructor assigned, so this family uses only this
            // single hard-coded register memory parameter pair.
            HardCodedParameterIdentifiers = new List<RegisterMemoryParameterMap>
            {
                new RegisterMemoryParameterMap( (ParamIdentifier)8938, (ParamIdentifier)9250)
            };
        }

        /// <summary>
        /// Gets the register memory type ID.
        /// </summary>
        /// <value>
        /// The register memory type ID.
        /// </value>
        public override MemoryTypeID RegisterMemoryTypeID
        {
            // Picks which memory type the generator reads and writes for tinnitus register
            // parameters.
            get { return MemoryTypeID.KoalaTinnitusRegParam; }
        }
    }
}
