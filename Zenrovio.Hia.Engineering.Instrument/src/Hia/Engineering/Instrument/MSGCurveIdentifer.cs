/*
 * Identifies six curves, an on and an off variant each for omni, directional and HF directional,
 * valued 0 to 5.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public enum MSGCurveIdentifer
    {
        MSGCurveOmniOn = 0,
        MSGCurveOmniOff = 1,
        MSGCurveDirectionalOn = 2,
        MSGCurveDirectionalOff = 3,
        MSGCurveHFDirectionalOn = 4,
        MSGCurveHFDirectionalOff = 5
    }
}
