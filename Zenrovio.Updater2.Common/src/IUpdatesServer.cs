/*
 * Asks an updates server for the update available to an application, given its properties.
 */
using System;

namespace Zenrovio.Updater2.Common
{
	public interface IUpdatesServer
	{
		UpdateBase CheckForUpdates2(Guid clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode);
	}
}
