using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    /// <summary>
    /// Deserializes Cloud hearing aid data to get an Audiology Instrument.
    /// </summary>
    public class JsonCloudAudiologyInstrumentDeserializer : ICloudAudiologyInstrumentDeserializer
    {
        /// <summary>
        /// Deserialize and load parameters so they are current.
        /// </summary>
        public IAudiologyInstrument DeserializeAudiologyInstrument(ICloudHearingAidData cloudInstrument)
        {
            //Parse Cloud data to get HIA - FC and IFittingMda objects.
            ParsedHearingAidComponents parsedHearingAidComponents = CloudFittingFunctions.GetCurrentGenAidComponents(cloudInstrument.ConvertedCurrentGenSerialization);

            //Create the instrument
            IAudiologyInstrument cloudInstrumentRecreated = AudiologyInstrumentBuilder.CreateInstrumentFromNextGenDeserialization(parsedHearingAidComponents.FirmwareConfiguration, parsedHearingAidComponents.AudiologyMda, parsedHearingAidComponents.FittingMda);

            //Load and reflect the parameters.
            CloudFittingFunctions.LoadParametersIntoInstrumentAndReflect(cloudInstrumentRecreated, parsedHearingAidComponents.CurrentGenParameters);
            // Parameters are loaded only after the instrument exists, because the firmware
            // configuration and both MDAs parsed above define what the instrument is. The reflect
            // step then brings the parameters up to date, which is why the result is current when
            // returned.
            return cloudInstrumentRecreated;
        }
    }
}
