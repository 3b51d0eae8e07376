/*
 * Contract for updater services an application calls: report a version, register or unregister
 * applications by name, manage their named string properties, and start an update check or drop
 * pending updates.
 */
using System;

namespace Zenrovio.Updater2.Common
{
	public interface IApplicationHelper
	{
		Version GetVersion();

		void RegisterApplication(string applicationName);

		void UnregisterApplication(string applicationName);

		bool IsApplicationRegistered(string applicationName);

		void SetApplicationProperty(string applicationName, string propertyName, string propertyType, string propertyValue);

		string GetApplicationPropertyValue(string applicationName, string propertyName);

		void RemoveApplicationProperty(string applicationName, string propertyName);

		void CheckForUpdates();

		void RemovePendingUpdates();
	}
}
