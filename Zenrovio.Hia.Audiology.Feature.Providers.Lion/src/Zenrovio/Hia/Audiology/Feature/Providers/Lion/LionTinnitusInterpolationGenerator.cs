/*
 * Adapts the Koala tinnitus interpolation generator by changing which parameters are hard-coded
 * and which memory type it targets. It has no Export attribute, so MEF's attribute model does not
 * discover it on its own.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.Providers.Koala;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using RegisterMemoryParameterMap = Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint.RegisterMemoryParameterMap;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Lion
{
    internal class LionTinnitusInterpolationGenerator : KoalaTinnitusInterpolationGenerator
    {
        #region Constructors and Destructors

        public LionTinnitusInterpolationGenerator(HIAInstrument hiaInstrument, IAudiologyProviderFactory providerFactory,
                                                  ISoundPointProvider soundPointProvider)
            : base(hiaInstrument, providerFactory, soundPointProvider)
        {
            // Runs after the base constructor, so this one-entry list replaces any value the base
            // assigned; it maps the register parameter TinnitusFrequencyRegister0 onto
            // TinnitusFrequency0, using the Tatra.SoundPoint map type fixed by the alias above.
            HardCodedParameterIdentifiers = new List<RegisterMemoryParameterMap>
            {
                new RegisterMemoryParameterMap(
                    ParamIdentifier.TinnitusFrequencyRegister0,
                    ParamIdentifier.TinnitusFrequency0)
            };
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Always reports register memory as the target memory type, whatever the instrument.
        /// </summary>
        public override MemoryTypeID RegisterMemoryTypeID
        {
            get
            {
                return MemoryTypeID.Register;
            }
        }

        #endregion
    }
}
