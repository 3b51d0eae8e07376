using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    /// <summary>
    /// Deserializes current gen (xml) Cloud hearing aid data to get an Audiology Instrument.
    /// </summary>
    public class CurrentGenXmlCloudAudiologyInstrumentDeserializer : ICloudAudiologyInstrumentDeserializer
    {
        /// <summary>
        /// Deserialize the current gen serialization.
        /// </summary>
        public IAudiologyInstrument DeserializeAudiologyInstrument(ICloudHearingAidData cloudInstrument)
        {
            // Unlike the JSON deserializer, there is no separate parameter load-and-reflect step
            // here. The builder's result is returned as is.
            IAudiologyInstrument ai = AudiologyInstrumentBuilder.Deserialize(cloudInstrument.ConvertedCurrentGenSerialization, true);
            return ai;
        }
    }
}
