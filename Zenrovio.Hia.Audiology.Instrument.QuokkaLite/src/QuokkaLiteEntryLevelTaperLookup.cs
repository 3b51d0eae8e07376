/*
 * Subclasses the entry-level Quokka taper lookup without adding or overriding anything.
 */
namespace Zenrovio.Hia.Audiology.Instrument.QuokkaLite
{
    using Quokka;

    public class QuokkaLiteEntryLevelTaperLookup : QuokkaEntryLevelTaperLookup
    {
    }
}
