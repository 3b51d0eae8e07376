/*
 * Reuses the Gorilla low-end taper lookup unchanged, with no overrides.
 */
using Zenrovio.Hia.Audiology.Instrument.Gorilla;

namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
    public class JaguarEntryLevelTaperLookup : GorillaLowEndTaperLookup
    {
    }
}
