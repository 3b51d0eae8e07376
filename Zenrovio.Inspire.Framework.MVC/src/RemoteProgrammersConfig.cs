/*
 * Keeps the remote programmer locations, per-location passwords and last used location, persisted
 * as XML in RemoteProgrammersModel.xml. The file lives under the user's local application data
 * folder, in a subfolder per manufacturer and product name. Instance loads the file on first
 * access and keeps that object for later calls. Callers change its lists and then call Save, which
 * writes the whole object back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.RemoteProgrammerClient;

namespace Zenrovio.Inspire.Framework.MVC
{
	public class RemoteProgrammersConfig
	{
		private static RemoteProgrammersConfig _instance;

		public static RemoteProgrammersConfig Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = Load();
				}

				return _instance;
			}
		}

		private static readonly string ConfigFilePath;

		/// <summary>
		/// Builds the path once per process from PFSVersionManager's values, e.g.
		/// &lt;LocalApplicationData&gt;\&lt;Manufacturer&gt;\&lt;ProductName&gt;\RemoteProgrammersModel.xml.
		/// </summary>
		static RemoteProgrammersConfig()
		{
			ConfigFilePath = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), PFSVersionManager.Instance.Manufacturer), PFSVersionManager.Instance.ProductName),
											   "RemoteProgrammersModel.xml");
		}

		private RemoteProgrammersConfig()
		{
			Locations = new List<RemoteProgrammerLocation>();
			Passwords = new List<RemoteProgrammerPassword>();
		}

		[XmlArray("Locations"), XmlArrayItem("Location")]
		public List<RemoteProgrammerLocation> Locations { get; set; }

		// Currently this just contains passwords, but should be used for any specific 'per save' info on a Remote Programmer
		[XmlArray("Passwords"), XmlArrayItem("Password")]
		public List<RemoteProgrammerPassword> Passwords { get; set; }

		[XmlElement("LastLocation")]
		public RemoteProgrammerLocation LastLocation { get; set; }

		/// <summary>
		/// A missing file yields an empty config. A file that cannot be deserialized shows the
		/// exception message in a message box and also yields an empty config, and the using block
		/// closes the stream in both outcomes.
		/// </summary>
		private static RemoteProgrammersConfig Load()
		{
			if (File.Exists(ConfigFilePath))
			{
				using (Stream locations = new FileStream(ConfigFilePath, FileMode.Open))
				{
					try
					{
						XmlSerializer serializer = new XmlSerializer(typeof (RemoteProgrammersConfig));

						return (RemoteProgrammersConfig) serializer.Deserialize(locations);
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message, e.GetType().ToString());
						return new RemoteProgrammersConfig();
					}
				}
			}

			return new RemoteProgrammersConfig();
		}

		public void Save()
		{
			// FileMode.Create truncates or creates the file, so each save replaces the file's
			// previous contents with this object's state.
			using (Stream locations = new FileStream(ConfigFilePath, FileMode.Create))
			{
				XmlSerializer serializer = new XmlSerializer(typeof (RemoteProgrammersConfig));

				serializer.Serialize(locations, this);
			}
		}
	}

	/// <summary>
	/// Pairs a location string with its password, as one entry of the Passwords list.
	/// </summary>
	public class RemoteProgrammerPassword
	{
		private RemoteProgrammerPassword()
		{
		}

		public RemoteProgrammerPassword(string location, string password)
		{
			Location = location;
			Password = password;
		}

		public string Location { get; set; }
		public string Password { get; set; }
	}
}
