namespace Zenrovio.Inspire.Framework.GlobalResources
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// The application properties kept in an XML file (e.g. InspireProperties.xml), one
    /// ApplicationProperty element per property.
    /// </summary>
    [XmlRoot("ApplicationPropertyStore")]
    public class ApplicationPropertyStore : List<ApplicationProperty>
    {
        /// <summary>
        /// The property of that name, or null when the store has none.
        /// </summary>
        public ApplicationProperty this[string name]
        {
            get { return this.FirstOrDefault(p => p.Name == name); }
        }

        public static ApplicationPropertyStore Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return (ApplicationPropertyStore)new XmlSerializer(typeof(ApplicationPropertyStore)).Deserialize(stream);
            }
        }

        private static ApplicationPropertyStore inspirePropertiesInstance;

        /// <summary>
        /// The file that Save writes; set for the store of InspireProperties.xml.
        /// </summary>
        private string fileName;

        /// <summary>
        /// The properties of InspireProperties.xml in the local application data folder, read once;
        /// empty when the file is absent or cannot be read.
        /// </summary>
        public static ApplicationPropertyStore InspirePropertiesInstance
        {
            get
            {
                if (inspirePropertiesInstance == null)
                {
                    string file = Path.Combine(AppSettings.LocalApplicationDataDirectory, "InspireProperties.xml");
                    ApplicationPropertyStore store = null;
                    try
                    {
                        if (File.Exists(file))
                        {
                            store = Load(file);
                        }
                    }
                    catch (System.InvalidOperationException)
                    {
                    }

                    store = store ?? new ApplicationPropertyStore();
                    store.fileName = file;
                    inspirePropertiesInstance = store;
                }

                return inspirePropertiesInstance;
            }
        }

        /// <summary>
        /// Replaces the property of the same name, or adds it when the store has none.
        /// </summary>
        public void AddOrUpdateProperty(ApplicationProperty property)
        {
            int index = this.FindIndex(p => p.Name == property.Name);
            if (index < 0)
            {
                this.Add(property);
            }
            else
            {
                base[index] = property;
            }
        }

        /// <summary>
        /// Writes the store back to its file.
        /// </summary>
        public void Save()
        {
            using (var stream = File.Create(this.fileName))
            {
                new XmlSerializer(typeof(ApplicationPropertyStore)).Serialize(stream, this);
            }
        }
    }
}
