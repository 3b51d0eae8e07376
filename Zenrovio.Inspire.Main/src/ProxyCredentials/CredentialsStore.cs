/*
 * Holds an XML-serializable tree of Windows users, each with per-host NetworkCredential entries.
 * Lookups scan the lists in order, compare with exact, case-sensitive string equality, and return
 * the first match or null. The Ensure methods add an entry only when the lookup misses, so names
 * stay unique when entries are added this way. Load and Save wrap a file stream in a Rijndael
 * CryptoStream built from the caller's key and IV, and they read or write the whole store at once.
 */
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.Main.ProxyCredentials
{
	public class CredentialsStore
	{
		/// <summary>
		/// Serialized as a Users element holding one User element per entry.
		/// </summary>
		[XmlArray("Users")]
		[XmlArrayItem("User")]
		public List<UserCredentialsStore> UserCredentialsStores;

		public CredentialsStore()
		{
			UserCredentialsStores = new List<UserCredentialsStore>();
		}

		/// <summary>
		/// Returns null for an unknown user, which is why callers check ContainsUser first.
		/// </summary>
		public UserCredentialsStore this[string windowsUserName]
		{
			get
			{
				return GetUserCredentialsStore(windowsUserName);
			}
		}

		UserCredentialsStore GetUserCredentialsStore(string windowsUserName)
		{
			foreach (UserCredentialsStore userCredentialsStore in UserCredentialsStores)
			{
				if (userCredentialsStore.UserName == windowsUserName)
				{
					return userCredentialsStore;
				}
			}
			return null;
		}

		public bool ContainsUser(string windowsUserName)
		{
			return GetUserCredentialsStore(windowsUserName) != null;
		}

		public void EnsureContainsUser(string windowsUserName)
		{
			UserCredentialsStore userCredentialStore = GetUserCredentialsStore(windowsUserName);
			if (userCredentialStore == null)
			{
				UserCredentialsStores.Add(new UserCredentialsStore(windowsUserName));
			}
		}

		/// <summary>
		/// A missing file gives a new empty store; no file is written until Save runs.
		/// </summary>
		public static CredentialsStore Load(string fileName, byte[] key, byte[] iv)
		{
			CredentialsStore credentialsStore;
			if (File.Exists(fileName))
			{
				FileStream fileStream = new FileStream(fileName, FileMode.Open);
				Rijndael rijndael = Rijndael.Create();
				CryptoStream cryptoStream =
					new CryptoStream(fileStream,
						rijndael.CreateDecryptor(key, iv), CryptoStreamMode.Read);

				XmlSerializer xmlSerializer = new XmlSerializer(typeof(CredentialsStore));
				// Exceptions from decryption or deserialization pass to the caller.
				credentialsStore = (CredentialsStore)xmlSerializer.Deserialize(cryptoStream);
				cryptoStream.Close();
				fileStream.Close();
			}
			else
			{
				credentialsStore = new CredentialsStore();
			}

			return credentialsStore;
		}

		public void Save(string fileName, byte[] key, byte[] iv)
		{
			// Creates the parent folder and does nothing if it already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			// FileMode.Create truncates any existing file, so the new content replaces it whole.
			FileStream fileStream = new FileStream(fileName, FileMode.Create);
			Rijndael rijndael = Rijndael.Create();
			CryptoStream cryptoStream =
				new CryptoStream(fileStream,
					rijndael.CreateEncryptor(key, iv), CryptoStreamMode.Write);

			XmlSerializer xmlSerializer = new XmlSerializer(typeof(CredentialsStore));
			xmlSerializer.Serialize(cryptoStream, this);
			// Closing the CryptoStream before the file stream writes the final padded block;
			// without it the encrypted file would be incomplete.
			cryptoStream.Close();
			fileStream.Close();
		}
	}

	public class UserCredentialsStore
	{
		[XmlAttribute("Name")]
		public string UserName;
		[XmlArray("Hosts")]
		[XmlArrayItem("Host")]
		public List<HostCredential> HostCredentials;

		/// <summary>
		/// XmlSerializer needs a parameterless constructor; it also starts with an empty host list,
		/// so lookups never meet a null list.
		/// </summary>
		public UserCredentialsStore()
		{
			HostCredentials = new List<HostCredential>();
		}

		public UserCredentialsStore(string userName)
			: this()
		{
			UserName = userName;
		}

		/// <summary>
		/// Returns null for an unknown host.
		/// </summary>
		public HostCredential this[string hostName]
		{
			get
			{
				return GetUserHostCredentialsStore(hostName);
			}
		}

		HostCredential GetUserHostCredentialsStore(string hostName)
		{
			foreach (HostCredential HostCredential in HostCredentials)
			{
				if (HostCredential.HostName == hostName)
				{
					return HostCredential;
				}
			}
			return null;
		}

		public bool ContainsHost(string hostName)
		{
			return GetUserHostCredentialsStore(hostName) != null;
		}

		public void EnsureContainsHost(string hostName)
		{
			HostCredential hostCredential = GetUserHostCredentialsStore(hostName);
			if (hostCredential == null)
			{
				HostCredentials.Add(new HostCredential(hostName));
			}
		}
	}


	public class HostCredential
	{
		[XmlAttribute("Name")]
		public string HostName;
		public NetworkCredential NetworkCredential;

		/// <summary>
		/// Starts with an empty NetworkCredential so that the username and password setters can be
		/// called at once on a new entry.
		/// </summary>
		public HostCredential()
		{
			NetworkCredential = new NetworkCredential();
		}

		public HostCredential(string hostName) :
			this()
		{
			HostName = hostName;
		}

		public HostCredential(string hostName, NetworkCredential networkCredential) :
			this()
		{
			HostName = hostName;
			// Replaces the empty credential created by this().
			NetworkCredential = networkCredential;
		}
	}
}
