using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    /// <summary>
    /// Deserializes Cloud hearing aid data to get an Audiology Instrument.
    /// </summary>
    public interface ICloudAudiologyInstrumentDeserializer
    {
        /// <summary>
        /// Each implementation reads a different form of the cloud data and returns the rebuilt
        /// instrument.
        /// </summary>
        IAudiologyInstrument DeserializeAudiologyInstrument(ICloudHearingAidData cloudInstrument);
    }
}
