/*
 * Names spectra A to D; Electrical and BroadBand are aliases of SpectrumDefault, which has the
 * value four.
 */
namespace Zenrovio.Hia.Engineering
{
    public enum SpectrumIdentifier
    {
        SpectrumA,
        SpectrumB,
        SpectrumC,
        SpectrumD,
        SpectrumDefault,
        Electrical = SpectrumDefault,
        BroadBand = SpectrumDefault,
    }
}
