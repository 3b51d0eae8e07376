/*
 * Obtains proxy credentials, or a ready proxy carrying them, for a destination URI; canceled
 * reports whether prompting was abandoned.
 */
using System;

namespace Zenrovio.Updater2.Common
{
	public interface IProxyCredentialsManager
	{
		System.Net.ICredentials GetProxyCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError);

		System.Net.IWebProxy GetProxyWithCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError);
	}
}
