using System.Text;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    public abstract partial class Roxo1InstrumentBuilder
    {
        /// <summary>
        /// A Roxo instrument has no binary form of its own: its bytes are the ASCII bytes of its
        /// serialized text (as HIAInstrument.SerializeForUndo writes them), read back as that text.
        /// </summary>
        public override IAudiologyInstrument DeserializeInstrument(byte[] serializedData)
        {
            return this.DeserializeInstrument(Encoding.ASCII.GetString(serializedData));
        }
    }
}
