using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Thrown by the updater service when a request needs the user's service manager (the tray
    /// program) and none is connected.
    /// </summary>
    [Serializable]
    public class ServiceManagerNotRunningException : ApplicationException
    {
        public ServiceManagerNotRunningException()
            : base("The updater service manager is not running.")
        {
        }

        protected ServiceManagerNotRunningException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
