/*
 * Lists the occlusion kinds; NotApplicable is zero and differs from the later None.
 */
namespace Zenrovio.Hia.Engineering
{
    public enum AcousticPlumbingOcclusionType
    {
        NotApplicable,
        EarBud,
        CIC,
        Open,
        None
    }
}
