using System;

namespace Zenrovio.Updater2.Common
{
    /// <summary>
    /// Thrown when a request needs the user's service manager and none is connected.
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
