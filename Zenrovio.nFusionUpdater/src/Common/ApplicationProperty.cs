/*
 * Serializable name, type name and value triple describing one application property. The
 * parameterless constructor lets XmlSerializer create instances. Name and TypeName are written as
 * XML attributes named Name and Type, and Value becomes the element's text content. For example, a
 * property could appear as Name="Country" Type="System.String" with the text unknown.
 */
using System;
using System.Xml.Serialization;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Class whose objects will represent application properties
    /// </summary>
    [Serializable()]
    public class ApplicationProperty : IApplicationProperty
    {
        private string name;
        private string typeName;
        private string value;

        public ApplicationProperty() { }

        public ApplicationProperty(string name, string typeName, string value)
        {
            this.Name = name;
            this.TypeName = typeName;
            this.Value = value;
        }

        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute("Type")]
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        [XmlText]
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
