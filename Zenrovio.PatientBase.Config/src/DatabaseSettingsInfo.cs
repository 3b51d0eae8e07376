/*
 * One tracked database entry, serialized as an XML element named Database whose location, name and
 * status are attributes.
 */
using System;
using System.Xml.Serialization;

namespace Zenrovio.PatientBase.Config
{
    [Serializable]
    [XmlType("Database")]
    public class DatabaseSettingsInfo
    {
        [XmlAttribute("dblocation")]
        public string DbLocation { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("status")]
        public DbStatus Status { get; set; }
    }
}
