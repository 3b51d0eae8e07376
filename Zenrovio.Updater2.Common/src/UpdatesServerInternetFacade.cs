/*
 * Implements IUpdatesServer by posting a check request through WebUtilities.GetUpdate to the URL
 * given at construction.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Net;
using System;

namespace Zenrovio.Updater2.Common
{
	public class UpdatesServerInternetFacade : IUpdatesServer
	{
		public UpdatesServerInternetFacade(string webServiceUrl)
		{
			this.webServiceUrl = webServiceUrl;
		}

		UpdateBase IUpdatesServer.CheckForUpdates2(Guid clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode)
		{
			try
			{
				return WebUtilities.GetUpdate(new CheckUpdatesModel(Configuration.ClientId, Configuration.ClientId2, application, properties, testMode), webServiceUrl);
			}
			catch (Exception ex)
			{
				// Connectivity, proxy-cancel, service, web and invalid-operation failures
				// propagate to the caller; any other exception is logged and turned into null,
				// which callers cannot tell apart from a response without an update.
				if ((ex is NoInternetConnectionException) ||
					(ex is ProxyCredentialsCanceledException) ||
					(ex is ServiceManagerNotRunningException) ||
					(ex is WebException) ||
					(ex is System.InvalidOperationException))
				{
					throw;
				}
				else
				{
					ErrorLog.LogException(ex, "UpdatesServerInternetFacade getting manifest");
					return null;
				}
			}
		}

		string webServiceUrl;
	}
}
