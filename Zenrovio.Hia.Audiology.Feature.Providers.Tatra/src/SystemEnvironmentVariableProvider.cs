using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra
{
    /// <summary>
    /// Provides system environment variables from the audiology sdk.
    /// </summary>
    [Export(typeof (IAudiologyProvider))]
    internal class SystemEnvironmentVariableProvider : ISystemEnvironmentVariableProvider
    {
        /// <summary>
        /// Gets the config path.
        /// </summary>
        /// <value>
        /// The config path.
        /// </value>
        public String ConfigPath
        {
            // Read from SDKAppSettings on every access rather than cached, so it reflects the
            // current setting.
            get { return SDKAppSettings.ConfigPath; }
        }
    }
}
