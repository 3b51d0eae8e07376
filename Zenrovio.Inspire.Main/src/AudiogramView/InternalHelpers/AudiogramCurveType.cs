/*
 * Numbers audiogram curve kinds, with NoType at 0 and LastType at 7 around them.
 */
namespace Zenrovio.Inspire.Main.AudiogramView.InternalHelpers
{
    public enum AudiogramCurveType
    {
        NoType = 0,

        Air = 1,

        Bone = 2,

        MCL = 3,

        UCL = 4,

        SF = 5,

        SFA = 6,

        LastType = 7
    }
}
