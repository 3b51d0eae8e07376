using Zenrovio.Hia.Audiology.Instrument.Opal;
using System.Reflection;

namespace Zenrovio.Dormerex.Audiology.Instrument.Maxum
{
    /// <summary>
    /// Maxum Instrument Builder
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.Instrument.Opal.OpalTwo16InstrumentBuilder" />
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class MaxumInstrumentBuilder : OpalTwo16InstrumentBuilder
    {
    }
}
