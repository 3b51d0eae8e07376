namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The provider chosen for instruments whose max stable gain is based on the product family
    /// (AudiologyMaxStableGainBasedOnProductFamily). It computes as the basic provider; the product family's own MSG curves
    /// reach it through the instrument model.
    /// </summary>
    public class MaxStableGainDataProviderAdvancedFeatureTemplate : MaxStableGainDataProviderBasicFeatureTemplate
    {
        public MaxStableGainDataProviderAdvancedFeatureTemplate(IAudiologyInstrument instrument)
            : base(instrument)
        {
        }
    }
}
