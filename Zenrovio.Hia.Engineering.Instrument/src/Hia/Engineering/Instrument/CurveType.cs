/*
 * Tells a static curve from a dynamic one; Static is the default zero value.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public enum CurveType
    {
        Static,
        Dynamic
    }
}
