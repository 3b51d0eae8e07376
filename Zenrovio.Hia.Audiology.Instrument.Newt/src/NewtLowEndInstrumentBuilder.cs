/*
 * Declares a Newt low-end builder with no members of its own, taking all behaviour from
 * KuduLowEndInstrumentBuilder.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Newt
{
    using System.Reflection;
    using Kudu;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NewtLowEndInstrumentBuilder : KuduLowEndInstrumentBuilder
    {
        #region Constructors
        public NewtLowEndInstrumentBuilder()
        {
        }
        #endregion
    }
}
