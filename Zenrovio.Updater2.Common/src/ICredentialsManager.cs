/*
 * Supplies credentials for a host, reporting through canceled whether the user backed out.
 */
namespace Zenrovio.Updater2.Common
{
	public interface ICredentialsManager
	{
		System.Net.ICredentials GetCredentials(string hostName, bool forcePrompt, out bool canceled, bool showPasswordError);
	}
}
