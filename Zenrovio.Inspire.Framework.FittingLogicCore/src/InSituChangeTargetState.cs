/*
 * Unknown is zero, so an unset value of this type reads Unknown.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public enum InSituChangeTargetState
    {
        Unknown,
        NotUsingInSituChangeTargets,
        CurrentlyUsingInSituTargets
    }
}
