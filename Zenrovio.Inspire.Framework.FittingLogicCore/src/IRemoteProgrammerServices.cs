/*
 * Has one method, which fires the bad remote-programmer password event.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IRemoteProgrammerServices
    {
        void FireBadRemoteProgrammerPasswordEvent();
    }
}
