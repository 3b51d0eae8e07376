namespace Zenrovio.Hia.Audiology.Instrument
{
    using Zenrovio.Hia.Audiology.Definition;

    public partial class AudiologyInstrumentBuilder
    {
        /// <summary>
        /// Whether the definition that the family builder makes from the given configuration supports a feature.
        /// Used before an instrument exists, to choose what to read from the aid. The feature rules of the
        /// definition read the configuration, firmware configuration and catalog; the fitting data area the
        /// callers pass does not enter them.
        /// </summary>
        public static bool SupportsAudiologyFeatureFromConfig(AudiologyInstrumentConfig audConfig, IFittingMda fittingMda, AudiologyFeature feature)
        {
            IInstrumentBuilder builder = CreateInstrumentBuilder(audConfig.ProductFamilyID);
            IAudiologyInstrument instrument = builder.CreateInstrument(audConfig);
            return instrument.Definition.SupportsAudiologyFeature(feature);
        }
    }
}
