/*
 * Name-keyed store contract for applications and their properties; unlike IApplicationHelper it
 * takes ApplicationProperty objects, so several can be set at once, including at registration, and
 * property reads return the string value.
 */
namespace Zenrovio.Updater2.Common
{
	public interface IApplicationRegistry
	{
		void Register(string applicationName);

		void Register(string applicationName, params ApplicationProperty[] properties);

		void Unregister(string applicationName);

		bool IsRegistered(string applicationName);

		string GetApplicationProperty(string applicationName, string propertyName);

		void SetApplicationProperty(string applicationName, ApplicationProperty property);

		void SetApplicationProperties(string applicationName, params ApplicationProperty[] properties);

		void RemoveApplicationProperty(string applicationName, string propertyName);
	}
}
