using System;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Thrown when the user cancels the prompt for proxy credentials.
    /// </summary>
    [Serializable]
    public class ProxyCredentialsCanceledException : ApplicationException
    {
        public ProxyCredentialsCanceledException()
            : base("Proxy credentials were not given.")
        {
        }

        protected ProxyCredentialsCanceledException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
