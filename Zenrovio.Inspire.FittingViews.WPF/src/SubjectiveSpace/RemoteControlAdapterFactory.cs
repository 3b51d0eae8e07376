/*
 * Chooses the remote control transport. It builds a RemoteProgrammer adapter with the given
 * dispatcher, and if that adapter's access point already reports a connection, it starts its
 * session and returns it. Otherwise it starts and returns a new Bonjour adapter; the dispatcher is
 * not passed to that adapter.
 */
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    class RemoteControlAdapterFactory
    {
        private static BonjourRemoteControlAdapter _bonjour = null;
        private static RemoteProgrammerRemoteControlAdapter _remoteProgrammer = null;

        public static IRemoteControlAdapter CreateRemoteControl(Dispatcher dispatcher)
        {
            _remoteProgrammer = new RemoteProgrammerRemoteControlAdapter(dispatcher);

            if (_remoteProgrammer.IsAvailable)
            {
                _remoteProgrammer.StartSession();
                return _remoteProgrammer;
            }
            else
            {
                _bonjour = new BonjourRemoteControlAdapter();
                _bonjour.StartSession();
                return _bonjour;
            }
        }
    }
}
