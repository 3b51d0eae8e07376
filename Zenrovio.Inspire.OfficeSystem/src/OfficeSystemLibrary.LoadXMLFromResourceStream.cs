using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract partial class OfficeSystemLibrary
    {
        /// <summary>
        /// Loads an XML document embedded as a manifest resource of the given assembly.
        /// </summary>
        public XmlDocument LoadXMLFromResourceStream(Assembly assembly, string resourceName)
        {
            // GetManifestResourceStream returns null for an unknown name, which is case-sensitive.
            // Null is turned into an ArgumentException naming the resource and the assembly.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new ArgumentException("Resource '" + resourceName + "' not found in " + assembly.GetName().Name, "resourceName");
                }

                XmlDocument doc = new XmlDocument();
                // Malformed XML is not caught here, so Load's XmlException reaches the caller.
                doc.Load(stream);
                return doc;
            }
        }
    }
}
