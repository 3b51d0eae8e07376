using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Thrown by the application registry for an application that is not registered.
    /// </summary>
    [Serializable]
    public class ApplicationNotRegisteredException : ApplicationException
    {
        public ApplicationNotRegisteredException(string message)
            : base(message)
        {
        }

        protected ApplicationNotRegisteredException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
