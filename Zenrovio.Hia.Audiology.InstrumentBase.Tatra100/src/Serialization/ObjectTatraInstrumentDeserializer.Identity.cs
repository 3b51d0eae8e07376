using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    internal partial class ObjectTatraInstrumentDeserializer
    {
        /// <summary>
        /// The in-memory snapshot holds no identity (its serializer writes none), so the instrument
        /// keeps its own.
        /// </summary>
        public IAudiologyIdentityMdaV1 DeserializeIdentityMDA()
        {
            return m_tatraInstrument.IdentityMDA as IAudiologyIdentityMdaV1;
        }
    }
}
