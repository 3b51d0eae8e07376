using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// WebServiceFittingCondition
    /// </summary>
    internal class WebServiceFittingCondition : SimulatedInstrumentFittingCondition
    {
        /// <summary>
        /// Creates an audiology instrument within 
        /// </summary>
        /// <returns>IAudiologyInstrument</returns>
        private static IAudiologyInstrument CreateWebServiceInstrument()
        {
            AudiologyInstrumentConfig aic = default(AudiologyInstrumentConfig);
            // Fixed configuration IDs pick the one product this web-service fitting always
            // simulates.
            aic.CircuitFeaturePackageID = 178;
            aic.DesignGroupID = 1163;
            aic.Matrix = new Matrix("135/70");
            aic.ProductFamilyID = 729;
            aic.ProductLineIncludeID = 6056;
            aic.StyleID = 18;
            // Firmware comes from the resolver, not from a connected aid.
            var firmware = FirmwareDefinitionResolver.FirmwareDefinitionType;
            return AudiologyInstrumentBuilder.CreateInstrument(aic, firmware);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceFittingCondition"/> class
        /// Use default constructor for web services wireless fitting
        /// </summary>
        public WebServiceFittingCondition()
            : base(CreateWebServiceInstrument(), Side.Right, new FittingAudiogramComposer())
        {
        }
    }
}
