/*
 * Base for controllers that open a video chat window from remote programming access keys and a
 * synchronous session context.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Framework.MVC
{
    public abstract class VideoChatController
    {
        public abstract void OpenVideoChatWindow(IRealTimeRemoteProgrammingAccessKeys accessKeys, SynchronousRemoteProgrammingSessionContext context);
    }
}
