using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Globalization;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.Inspire.Main.ProxyCredentials
{
	public class CredentialsManager : ICredentialsManager, IProxyCredentialsManager
	{
		/// <summary>
		/// Kept after loading because every Set call saves the whole store again with the same file
		/// name, key and IV.
		/// </summary>
		byte[] key;
		byte[] iv;
		string fileName;


		CredentialsStore credentialsStore;


		public CredentialsManager(string fileName, byte[] key, byte[] iv)
		{
			this.key = key;
			this.iv = iv;
			this.fileName = fileName;

			LoadCredentialsStore(fileName, key, iv);
		}

		#region ICredentialsManager Members

		ICredentials ICredentialsManager.GetCredentials(string hostName, bool forcePrompt, out bool canceled)
		{
			// See if we already have credentials for this user and host
			//
			string windowsUserName = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}",
				Environment.UserDomainName, Environment.UserName);
			ICredentials credentials = null;
			canceled = false;
			// The single | evaluates both operands, and a true forcePrompt always prompts. For
			// example, a stored entry with forcePrompt false goes to the else branch and returns
			// the stored pair without any dialog.
			if (!DoesEntryExist(windowsUserName, hostName) | forcePrompt)
			{
                // Without an interactive session there is no prompt: canceled becomes true and the
                // result is null.
                if (Environment.UserInteractive)
                {
                    // We don't, prompt for and store the credentials
                    //
                    using (CredentialsForm credentialsForm = new CredentialsForm(hostName, false))
                    {
						// Both values are null when nothing is stored, so the form opens empty.
						credentialsForm.Username = GetUsernameFromStorage(windowsUserName, hostName);
                        credentialsForm.Password = GetPasswordFromStorage(windowsUserName, hostName);
                        // A dialog result other than OK or Cancel leaves credentials null and
                        // canceled false.
                        switch (credentialsForm.ShowDialog())
                        {
                            case DialogResult.OK:
                                credentials = new NetworkCredential(credentialsForm.Username, credentialsForm.Password);
                                // Each Set call saves the file, so one OK writes the store twice.
                                SetUsernameToStorage(windowsUserName, hostName, credentialsForm.Username);
                                SetPasswordToStorage(windowsUserName, hostName, credentialsForm.Password);
                                break;

                            case DialogResult.Cancel:
                                canceled = true;
                                break;
                        }
                    }
                }
                else
                {
                    // we are in non-interactive mode, and did not get credentials for this host from storage
                    canceled = true;
                }
            }
			else
			{
				// Yes we found them, return them
				//
				credentials = new NetworkCredential(GetUsernameFromStorage(windowsUserName, hostName), GetPasswordFromStorage(windowsUserName, hostName));
			}

			return credentials;
		}
		#endregion

		#region IProxyCredentialsManager Members

		ICredentials IProxyCredentialsManager.GetProxyCredentials(System.Uri destination, bool forcePrompt, out bool canceled)
		{
			// GetProxy returns the destination itself when no proxy applies, so hostName is then
			// the destination's own host.
			string hostName = WebRequest.DefaultWebProxy.GetProxy(destination).Host;
			return ((ICredentialsManager)this).GetCredentials(hostName, forcePrompt, out canceled);
		}

		IWebProxy IProxyCredentialsManager.GetProxyWithCredentials(System.Uri destination, bool forcePrompt, out bool canceled)
		{
			IWebProxy proxy = null;
			ICredentials credentials = ((IProxyCredentialsManager)this).GetProxyCredentials(destination, forcePrompt, out canceled);
			if (canceled == false)
			{
				// DefaultWebProxy is process-wide, so these credentials also reach other requests
				// that use it; after a cancel, null is returned instead.
				proxy = WebRequest.DefaultWebProxy;
				proxy.Credentials = credentials;
			}
			return proxy;
		}

		#endregion

		void LoadCredentialsStore(string fileName, byte[] key, byte[] iv)
		{
			// Gives an empty store when the file does not exist.
			credentialsStore = CredentialsStore.Load(fileName, key, iv);
		}

		void SaveCredentialsStore(string fileName, byte[] key, byte[] iv)
		{
			credentialsStore.Save(fileName, key, iv);
		}

		bool DoesEntryExist(string windowsUserName, string hostName)
		{
			// True only when both the user entry and its host entry exist; a null store counts as
			// empty.
			return credentialsStore == null ? false : credentialsStore.ContainsUser(windowsUserName) &&
				credentialsStore[windowsUserName].ContainsHost(hostName);
		}

		/// <summary>
		/// Creates the store if needed and adds the user and host entries only when they are
		/// missing, so repeated calls add no duplicates.
		/// </summary>
		void EnsureEntryExists(string windowsUserName, string hostName)
		{
			if (credentialsStore == null)
			{
				credentialsStore = new CredentialsStore();
			}
			credentialsStore.EnsureContainsUser(windowsUserName);
			credentialsStore[windowsUserName].EnsureContainsHost(hostName);
		}


		string GetUsernameFromStorage(string windowsUserName, string hostName)
		{
			return DoesEntryExist(windowsUserName, hostName) ? credentialsStore[windowsUserName][hostName].NetworkCredential.UserName : null;
		}

		void SetUsernameToStorage(string windowsUserName, string hostName, string username)
		{
			EnsureEntryExists(windowsUserName, hostName);
			credentialsStore[windowsUserName][hostName].NetworkCredential.UserName = username;
			SaveCredentialsStore(fileName, key, iv);
		}

		string GetPasswordFromStorage(string windowsUserName, string hostName)
		{
			return DoesEntryExist(windowsUserName, hostName) ? credentialsStore[windowsUserName][hostName].NetworkCredential.Password : null;
		}

		void SetPasswordToStorage(string windowsUserName, string hostName, string password)
		{
			EnsureEntryExists(windowsUserName, hostName);
			credentialsStore[windowsUserName][hostName].NetworkCredential.Password = password;
			SaveCredentialsStore(fileName, key, iv);
		}
	}
}
