/*
 * Names the directionality used for maximum stable gain: undefined (0), omni (1) or directional
 * (2).
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum MaxStableGainDirectionalityMode
    {
        Undefined = 0,
        Omni = 1,
        Directional = 2,
    }
}
