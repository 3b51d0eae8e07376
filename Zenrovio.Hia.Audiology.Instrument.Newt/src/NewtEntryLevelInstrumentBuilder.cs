/*
 * Declares a Newt entry-level builder that adds no members of its own, so all its behaviour comes
 * from KuduEntryLevelInstrumentBuilder.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Newt
{
    using System.Reflection;
    using Kudu;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NewtEntryLevelInstrumentBuilder : KuduEntryLevelInstrumentBuilder
    {
        #region Constructors
        public NewtEntryLevelInstrumentBuilder()
        {
        }
        #endregion
    }
}
