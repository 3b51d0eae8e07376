/*
 * Five remote kinds; None is zero and the default when unset.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public enum RemoteControlType
    {
        None,
        Advanced,
        Intermediate,
        Basic,
        CPED
    }
}
