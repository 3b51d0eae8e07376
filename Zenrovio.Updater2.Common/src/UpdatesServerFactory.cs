/*
 * Builds the updates server client; every call returns a new internet facade using the configured
 * REST URL.
 */
namespace Zenrovio.Updater2.Common
{
	public static class UpdatesServerFactory
	{
		public static IUpdatesServer GetUpdatesServer(ILoggingServer loggingServer, bool checkForUpdatesFromInternet)
		{
			return new UpdatesServerInternetFacade(Configuration.CheckForUpdatesRestApiUrl);
		}
	}
}
