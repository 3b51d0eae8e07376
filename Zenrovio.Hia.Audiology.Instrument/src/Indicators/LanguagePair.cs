/*
 * Pairs a numeric ID, held as a double, with a name.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public struct LanguagePair
    {
        public double ID;
        public string Name;
    }
}
