/*
 * Two curve kinds, with Static as 0 and Dynamic as 1.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum CurveType
    {
        Static,
        Dynamic,
    }
}
