/*
 * Three display input levels, ordered Soft, Average and Loud from 0.
 */
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true)]
    public enum DisplayInputLevel
    {
        Soft,
        Average,
        Loud,
    }
}
