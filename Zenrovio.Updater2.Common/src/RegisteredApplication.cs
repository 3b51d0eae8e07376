/*
 * XML-serializable record of one application: its name and registered flag as attributes, plus a
 * list of named properties looked up through a string indexer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Zenrovio.Updater2.Common
{
	/// <summary>
	/// This class represents an application in the updater client.
	/// </summary>
	[System.Serializable]
	public class RegisteredApplication
	{
		//FIELDS ------------------------------------------------------------------------------------
		[XmlAttribute]
		public string Name;

		/// <summary>
		/// RegisteredApplicationStore's indexer skips entries whose flag is false, and its
		/// RegisterApplication sets it back to true.
		/// </summary>
		[XmlAttribute]
		public bool Registered = true;

		public List<ApplicationProperty> Properties = new List<ApplicationProperty>();
		//------------------------------------------------------------------------------------ FIELDS



		//CONSTRUCTORS ------------------------------------------------------------------------------
		public RegisteredApplication() { }

		public RegisteredApplication(string applicationName)
		{
			Name = applicationName;
		}
		//---------------------------------------------------------------------------- CONSTRUCTORS



		//METHODS -----------------------------------------------------------------------------------
		public ApplicationProperty this[string propertyName]
		{
			get 
			{
				return GetApplicationProperty(propertyName);
			}
		}

		/// <summary>
		/// Linear scan with case-sensitive string equality; the first property with the name wins,
		/// and null means no match.
		/// </summary>
		private ApplicationProperty GetApplicationProperty(string propertyName)
		{
			foreach (ApplicationProperty property in Properties)
			{
				if (property.Name == propertyName)
				{
					return property;
				}
			}

			return null;
		}
		//---------------------------------------------------------------------------------- METHODS
	}
}
