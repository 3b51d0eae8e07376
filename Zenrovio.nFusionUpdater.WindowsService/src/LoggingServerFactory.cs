/*
 * Builds the logging server the service reports activity to, as an internet facade aimed at the
 * configured log URL.
 */
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Inspire.Framework.Remoting;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    /// <summary>
    /// Zenrovio.nFusionUpdater.WindowsService.LoggingServerFactory
    /// </summary>
    internal static class LoggingServerFactory
    {

        /// <summary>
        /// Gets the Logging Server.
        /// </summary>
        /// <param name="proxyCredentialsManager"></param>
        /// <returns></returns>
        internal static ILoggingServer GetLoggingServer(IProxyCredentialsManager proxyCredentialsManager)
        {
            // Each call makes a new facade, reading the URL from Configuration at that moment.
            return new LoggingServerInternetFacade(Configuration.LogActivityUrl);         
        }
    }
}
