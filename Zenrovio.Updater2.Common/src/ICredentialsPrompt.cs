/*
 * Prompts for a user name and password, returned through the ref parameters.
 */
namespace Zenrovio.Updater2.Common
{
	public interface ICredentialsPrompt
	{
		bool PromptForCredentials(ref string userName, ref string password, string hostName, bool showPasswordError);
	}
}
