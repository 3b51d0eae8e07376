/*
 * Builds the updates-server client and defines the response wrapper. The facade posts each check
 * through WebUtilities.GetUpdate to the configured URL. Connection, service-manager, web and
 * invalid-operation failures propagate to the caller; any other failure is logged and yields null.
 */
using System;

namespace Zenrovio.nFusionUpdater.Common
{
    public static class UpdatesServerFactory
    {
        public static IUpdatesServer GetUpdatesServer(IProxyCredentialsManager proxyCredentialsManager)
        {
            return new UpdatesServerInternetFacade(Configuration.CheckForUpdatesRestApiUrl);
        }
    }

    public class UpdatesServerInternetFacade : IUpdatesServer
    {
        private readonly string webServiceUrl;

        public UpdatesServerInternetFacade(string webServiceUrl)
        {
            this.webServiceUrl = webServiceUrl;
        }

        UpdateWrapper IUpdatesServer.CheckForUpdates2(System.Guid clientId, string clientId2, string application,
            ApplicationProperty[] properties, bool testMode)
        {
            try
            {
                // The request takes its client ids from Configuration, not from the clientId and
                // clientId2 arguments.
                return WebUtilities.GetUpdate(new CheckUpdatesModel(Configuration.ClientId, Configuration.ClientId2, application, properties,
                    testMode), webServiceUrl);
            }
            catch (Exception exception)
            {
                if (exception is NoInternetConnectionException ||
                    exception is ServiceManagerNotRunningException ||
                    exception is System.Net.WebException ||
                    exception is System.InvalidOperationException) throw;

                ErrorLog.LogException(exception, "UpdatesServerInternetFacade getting manifest");

                return null;
            }
        }
    }

    public class UpdateWrapper
    {
        /// <summary>
        /// Null when no update is available, which is how WebUtilities logs the result.
        /// </summary>
        public UpdateBase Update { get; set; }
        public bool IsTimecorrect { get; set; }
    }
}
