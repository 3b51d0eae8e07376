/*
 * Lists the analysis bandwidth settings; NotApplicable is the default zero value.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public enum AnalysisBandwidth
    {
        NotApplicable,
        ThirdOctave,
        f100Hz,
        f500Hz
    }
}
