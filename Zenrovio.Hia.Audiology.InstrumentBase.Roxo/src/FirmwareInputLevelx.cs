/*
 * Input level bands numbered 0 to 11: below 40, then ten bands each 5 wide from 40 to 90, then
 * above 90.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    using System.Reflection;

    [Obfuscation(Exclude=true)]
    internal enum FirmwareInputLevelx
    {
        Below40,
        Between40and45,
        Between45and50,
        Between50and55,
        Between55and60,
        Between60and65,
        Between65and70,
        Between70and75,
        Between75and80,
        Between80and85,
        Between85and90,
        Above90
    }
}
