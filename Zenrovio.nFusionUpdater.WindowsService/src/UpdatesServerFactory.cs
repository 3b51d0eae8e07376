using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    /// <summary>
    /// Zenrovio.nFusionUpdater.WindowsService.UpdatesServerFactory
    /// </summary>
    internal static class UpdatesServerFactory
    {
        /// <summary>
        /// Gets the updates server.
        /// </summary>
        /// <param name="networkUpdatesServer">The network updates server.</param>
        /// <param name="proxyCredentialsManager">The proxy credentials manager.</param>
        /// <returns></returns>
		internal static IUpdatesServer GetUpdatesServer(IUpdatesServer networkUpdatesServer, IProxyCredentialsManager proxyCredentialsManager)
        {
			// The result depends only on the proxy manager; the network server argument is not
			// used.
			return Common.UpdatesServerFactory.GetUpdatesServer(proxyCredentialsManager);
        }
    }
}
