using System;
using System.Xml.Serialization;

namespace Zenrovio.Updater2.Common
{
    /// <summary>
    /// A named, typed property of a registered application (Version, locale...), sent with a
    /// check for updates. Same shape as ApplicationProperty of Zenrovio.nFusionUpdater.Common.
    /// </summary>
    [Serializable]
    public class ApplicationProperty : IApplicationProperty
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The full name of the value's type, e.g. "System.Version".
        /// </summary>
        [XmlAttribute("Type")]
        public string TypeName { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
