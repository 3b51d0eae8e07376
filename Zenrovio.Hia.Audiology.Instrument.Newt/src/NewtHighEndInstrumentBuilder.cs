/*
 * Declares a Newt high-end builder with no members of its own, taking all behaviour from
 * KuduHighEndInstrumentBuilder.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Newt
{
    using System.Reflection;
    using Kudu;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NewtHighEndInstrumentBuilder : KuduHighEndInstrumentBuilder
    {
        #region Constructors
        public NewtHighEndInstrumentBuilder()
        {
        }
        #endregion
    }
}
