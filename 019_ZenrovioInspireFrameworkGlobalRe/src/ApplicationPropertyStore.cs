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
    }
}
