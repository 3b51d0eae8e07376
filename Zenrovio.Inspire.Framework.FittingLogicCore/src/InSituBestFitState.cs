/*
 * Unknown is zero, so a field of this type that is never set reads Unknown.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public enum InSituBestFitState
    {
        Unknown,
        NotUsingInSituBestFit,
        CurrentlyUsingBestFit
    }
}
