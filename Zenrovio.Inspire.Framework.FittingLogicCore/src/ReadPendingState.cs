/*
 * Undefined is zero and the default; CannotDetermine is a separate, explicit answer.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public enum ReadPendingState
    {
        Undefined,
        CannotDetermine,
        NoReadsPending,
        ReadsPending
    }
}
