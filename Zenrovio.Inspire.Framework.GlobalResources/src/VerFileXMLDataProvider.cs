/*
 * Reads a version number from an XML file whose root Version element holds Major, Minor, Build and
 * Revision children. It exposes each part as a string, plus the dotted full version. All reading
 * happens once in the constructor, so later changes to the file are not seen.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    internal class VerFileXMLDataProvider
    {
        string _fileName;

        string _majorVersion;
        string _minorVersion;
        string _buildVersion;
        string _revisionVersion;
        string _fullVersion;

        public VerFileXMLDataProvider(string fileName)
        {
            // check if file exists
            if (!File.Exists(fileName))
            {
                // The constructor fails before reading anything when the path does not exist.
                throw new Exception
                    (String.Format(System.Globalization.CultureInfo.InvariantCulture, "Version file {0} doesn't exist", fileName));
            }

            _fileName = fileName;

            // pull out version numbers from version file
            PullVersionNumbers();
        }

        public String Major
        {
            get { return _majorVersion; }
        }

        public String Minor
        {
            get { return _minorVersion; }
        }

        public String Build
        {
            get { return _buildVersion; }
        }

        public String Revision
        {
            get { return _revisionVersion; }
        }

        public String FullVersion
        {
            get { return _fullVersion; }
        }

        private void PullVersionNumbers()
        {
            string majorVersionXPath = "Version/Major";
            string minorVersionXPath = "Version/Minor";
            string buildVersionXPath = "Version/Build";
            string revisionVersionXPath = "Version/Revision";

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(_fileName);

            // Each part is the value of the element's first child, normally its text; a missing
            // element makes SelectSingleNode return null, and this access then throws.
            _majorVersion = xmlDocument.SelectSingleNode(majorVersionXPath).FirstChild.Value;
            _minorVersion = xmlDocument.SelectSingleNode(minorVersionXPath).FirstChild.Value;
            _buildVersion = xmlDocument.SelectSingleNode(buildVersionXPath).FirstChild.Value;
            _revisionVersion = xmlDocument.SelectSingleNode(revisionVersionXPath).FirstChild.Value;
            _fullVersion = String.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}.{3}", _majorVersion, _minorVersion, _buildVersion, _revisionVersion);
        }
    }
}
