/*
 * Keeps the list of known applications and persists it as XML through PersistedSettingsHelper,
 * with each entry written as an Application element. The string indexer finds only entries still
 * flagged Registered, while RegisterApplication adds a new entry or reactivates an unregistered
 * one. Changes stay in memory until Save is called; Load builds an instance from a file.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.Updater2.Common
{
	public class RegisteredApplicationStore : IPersistedSettings
	{
		//FIELDS ------------------------------------------------------------------------------------

		[XmlArrayItem("Application")]
		public List<RegisteredApplication> RegisteredApplications = new List<RegisteredApplication>();

		/// <summary>
		/// The path is kept out of the XML by the XmlIgnore on FileName.
		/// </summary>
		private string fileName;

		private PersistedSettingsHelper<RegisteredApplicationStore> helper = new PersistedSettingsHelper<RegisteredApplicationStore>();
		//------------------------------------------------------------------------------------ FIELDS



		//CONSTRUCTORS ------------------------------------------------------------------------------
		public RegisteredApplicationStore() { }
		//---------------------------------------------------------------------------- CONSTRUCTORS



		//METHODS -----------------------------------------------------------------------------------
		public RegisteredApplication this[string applicationName]
		{
			get 
			{
				return GetRegisteredApplication(applicationName);
			}
		}

		/// <summary>
		/// An unregistered entry with the same name is treated as absent, so the indexer returns
		/// null for it.
		/// </summary>
		private RegisteredApplication GetRegisteredApplication(string applicationName)
		{
			foreach (RegisteredApplication application in RegisteredApplications)
			{
				if ((application.Name == applicationName) && (application.Registered))
				{
					return application;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns true when the call changed state: a new name is appended, an unregistered match
		/// is reactivated; an already registered match returns false. Only the first entry with
		/// that name is checked.
		/// </summary>
		public bool RegisterApplication(string applicationName)
		{
			bool alreadyRegistered = false;

			foreach (RegisteredApplication registeredApplication in RegisteredApplications)
			{
				// Does the application already exist in the list but unregistered
				if (registeredApplication.Name == applicationName)
				{
					if (!registeredApplication.Registered)
					{
						// Need to set it registered
						registeredApplication.Registered = true;
						alreadyRegistered = true;
					}

					return alreadyRegistered;
				}
			}

			RegisteredApplications.Add(new RegisteredApplication(applicationName));
			return true;
		}
		//---------------------------------------------------------------------------------- METHODS

		#region IPersistedSettings Members
		[XmlIgnore]
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public static RegisteredApplicationStore Load(string fileName)
		{
			return PersistedSettingsHelper<RegisteredApplicationStore>.Load(fileName);
		}

		public void Save()
		{
			PersistedSettingsHelper<RegisteredApplicationStore>.Save(this);
		}
		#endregion
	}
}
