/*
 * Values equal the dB SPL figures; the _dB_SPL members are aliases.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    public enum OverallInputLevel
    {
        Soft = 50,
        Medium = 65,
        Loud = 80,
        _50dB_SPL = Soft,
        _65dB_SPL = Medium,
        _80dB_SPL = Loud,
    }
}
