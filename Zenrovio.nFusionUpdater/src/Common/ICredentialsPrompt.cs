namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Asks the user for credentials when the store has none that fit.
    /// </summary>
    public interface ICredentialsPrompt
    {
        /// <summary>
        /// This method is invoked when CredentialsManager cannot find suitable creds
        /// from the store.
        /// </summary>
        /// <returns>True, if the credentials loaded into userName and password may be used, false if the prompt was canceled and those credentials should not be used.</returns>
        bool PromptForCredentials(ref string userName, ref string password, string hostName, bool showPasswordError);
    }
}
