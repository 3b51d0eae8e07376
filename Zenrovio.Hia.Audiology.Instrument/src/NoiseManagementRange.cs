/*
 * Sorts a quantity into ten ordered ranges, each two units wide, from Below2 (0) to Above18 (9).
 * The numeric value rises with the range.
 */
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true)]
    public enum NoiseManagementRange
    {
        Below2 = 0,
        Between2and4 = 1,
        Between4and6 = 2,
        Between6and8 = 3,
        Between8and10 = 4,
        Between10and12 = 5,
        Between12and14 = 6,
        Between14and16 = 7,
        Between16and18 = 8,
        Above18 = 9,
    }
}
