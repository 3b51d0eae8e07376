/*
 * Puts this library's credential interfaces over the base credentials manager. The constructor
 * wraps the caller's prompt in an adapter the base class accepts. Each explicit interface member
 * forwards to the base library's interface member of the same name on this instance. The host or
 * destination, the flags, the canceled result and the returned credentials or proxy pass through
 * unchanged.
 */
using System;
using System.Net;

namespace Zenrovio.Updater2.Common
{
    /// <summary>
    /// The encrypted proxy credentials store of Zenrovio.nFusionUpdater.Common, seen through the
    /// credentials interfaces of this library.
    /// </summary>
    public class CredentialsManager : Zenrovio.nFusionUpdater.Common.CredentialsManager, ICredentialsManager, IProxyCredentialsManager
    {
        /// <summary>
        /// The adapter is built here because the base constructor takes only the base library's
        /// prompt type.
        /// </summary>
        public CredentialsManager(string fileName, byte[] key, byte[] iv, ICredentialsPrompt prompt, string windowsUserName)
            : base(fileName, key, iv, new PromptAdapter(prompt), windowsUserName)
        {
        }

        /// <summary>
        /// Explicit implementations are reachable only through an ICredentialsManager or
        /// IProxyCredentialsManager reference. The cast picks the base library's interface, so the
        /// call does not come back here.
        /// </summary>
        ICredentials ICredentialsManager.GetCredentials(string hostName, bool forcePrompt, out bool canceled, bool showPasswordError)
        {
            return ((Zenrovio.nFusionUpdater.Common.ICredentialsManager)this).GetCredentials(hostName, forcePrompt, out canceled, showPasswordError);
        }

        ICredentials IProxyCredentialsManager.GetProxyCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError)
        {
            return ((Zenrovio.nFusionUpdater.Common.IProxyCredentialsManager)this).GetProxyCredentials(destination, forcePrompt, out canceled, showPasswordError);
        }

        IWebProxy IProxyCredentialsManager.GetProxyWithCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError)
        {
            return ((Zenrovio.nFusionUpdater.Common.IProxyCredentialsManager)this).GetProxyWithCredentials(destination, forcePrompt, out canceled, showPasswordError);
        }

        private sealed class PromptAdapter : Zenrovio.nFusionUpdater.Common.ICredentialsPrompt
        {
            private readonly ICredentialsPrompt prompt;

            public PromptAdapter(ICredentialsPrompt prompt)
            {
                this.prompt = prompt;
            }

            /// <summary>
            /// ref hands the user's edits to user name and password back to the base class
            /// unchanged.
            /// </summary>
            public bool PromptForCredentials(ref string userName, ref string password, string hostName, bool showPasswordError)
            {
                return prompt.PromptForCredentials(ref userName, ref password, hostName, showPasswordError);
            }
        }
    }

    /// <summary>
    /// Asks the user for proxy credentials with the dialog of Zenrovio.nFusionUpdater.Common.
    /// </summary>
    public class CredentialsPrompt : Zenrovio.nFusionUpdater.Common.CredentialsPrompt, ICredentialsPrompt
    {
    }
}
