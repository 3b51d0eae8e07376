/*
 * Lists the kinds of acoustic plumbing icon; Unspecified, value zero, is the enum's default.
 */
namespace Zenrovio.Hia.Engineering
{
    public enum AcousticPlumbingIconType
    {
        Unspecified,
        ClosedUnfiltered,
        ClosedGreenFilter,
        ClosedWhiteFilter,
        OpenEar,
        Occluded,
        RIC,
        RICWithOcclusionPlug
    }
}
