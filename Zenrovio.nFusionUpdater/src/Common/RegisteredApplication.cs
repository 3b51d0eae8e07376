/*
 * Keeps an XML-serialized list of applications, each with a name, a Registered flag and named
 * properties, and loads and saves it through PersistedSettingsHelper. Lookups by application name
 * and by property name are linear scans that return the first match or null. AddApplication
 * records a not-yet-registered entry, while RegisterApplication flips that flag or appends a
 * registered entry. Changes stay in memory until Save is called.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.nFusionUpdater.Common
{
   public class RegisteredApplicationStore : IPersistedSettings
   {
      /// <summary>
      /// Each list element is written as an element named Application inside the
      /// RegisteredApplications element.
      /// </summary>
      [XmlArrayItem("Application")]
      public List<RegisteredApplication> RegisteredApplications = new List<RegisteredApplication>();

      private PersistedSettingsHelper<RegisteredApplicationStore> helper = new PersistedSettingsHelper<RegisteredApplicationStore>();

      /// <summary>
      /// Returns null for an unknown name rather than throwing.
      /// </summary>
      public RegisteredApplication this[string applicationName]
      {
         get
         {
            return GetRegisteredApplication(applicationName);
         }
      }

      private RegisteredApplication GetRegisteredApplication(string applicationName)
      {
         foreach (RegisteredApplication application in RegisteredApplications)
         {
            if (application.Name == applicationName)
               return application;
         }
         return null;
      }

      /// <summary>
      /// Returns false and changes nothing if the name is already present, whatever its Registered
      /// flag; otherwise appends an entry with Registered set to false.
      /// </summary>
      public bool AddApplication(string applicationName)
      {
         foreach (RegisteredApplication application in RegisteredApplications)
         {
            if (application.Name == applicationName)
               return false;
         }
         RegisteredApplications.Add(new RegisteredApplication(applicationName) { Registered = false });
         return true;
      }

      /// <summary>
      /// Returns true if the application gets registered
      /// </summary>
      /// <param name="applicationName"></param>
      /// <returns></returns>
      public bool RegisterApplication(string applicationName)
      {
         // Three outcomes: an existing unregistered entry is flipped and true is returned; an
         // existing registered entry returns false unchanged; an unknown name is appended with the
         // default Registered true and true is returned.
         bool returnValue = false;
         foreach (RegisteredApplication application in RegisteredApplications)
         {
            if (application.Name == applicationName)
            {
               if (!application.Registered)
               {
                  application.Registered = true;
                  returnValue = true;
               }
               return returnValue;
            }
         }
         RegisteredApplications.Add(new RegisteredApplication(applicationName));
         return true;
      }

      #region IPersistedSettings
      private string fileName;
      /// <summary>
      /// The loader sets FileName after deserializing, so it is kept out of the XML.
      /// </summary>
      [XmlIgnore()]
      public string FileName
      {
         get
         {
            return fileName;
         }
         set
         {
            fileName = value;
         }
      }
      #endregion
      /// <summary>
      /// A missing file yields a new empty store, which the helper saves at once under that name.
      /// </summary>
      public static RegisteredApplicationStore Load(string fileName)
      {
         return PersistedSettingsHelper<RegisteredApplicationStore>.Load(fileName);
      }

      public void Save()
      {
         PersistedSettingsHelper<RegisteredApplicationStore>.Save(this);
      }

   }

   [Serializable()]
   public class RegisteredApplication
   {
      /// <summary>
      /// Null for the 818 App
      /// </summary>
      [XmlAttribute()]
      public string Name = null;

      /// <summary>
      /// Defaults to true, so entries deserialized without this attribute and those made by the
      /// one-argument constructor count as registered; AddApplication overrides it to false.
      /// </summary>
      [XmlAttribute()]
      public Boolean Registered = true;

      public List<ApplicationProperty> Properties = new List<ApplicationProperty>();

      /// <summary>
      /// Parameterless constructor needed by XmlSerializer.
      /// </summary>
      public RegisteredApplication() { }

      public RegisteredApplication(string applicationName)
      {
         Name = applicationName;
      }

      /// <summary>
      /// Returns null when no property has the given name.
      /// </summary>
      public ApplicationProperty this[string propertyName] { get { return GetApplicationProperty(propertyName); } }

      private ApplicationProperty GetApplicationProperty(string propertyName)
      {
         foreach (ApplicationProperty property in Properties)
         {
            if (property.Name == propertyName)
               return property;
         }
         return null;
      }
   }   
}
