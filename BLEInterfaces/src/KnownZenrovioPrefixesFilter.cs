using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace BLEInterfaces
{
    /// <summary>
    /// Holds the known public-address prefixes that the BLE programmer configuration
    /// (BLEProgrammer.config beside this assembly) lists under
    /// //BLEParameters/Programmer/KnownZenrovioPrefixes. The list is read once; a missing or
    /// unreadable file gives an empty list.
    /// </summary>
    internal static class KnownZenrovioPrefixesFilter
    {
        private const string ConfigFileName = "BLEProgrammer.config";
        private const string XPathToKnownPrefixes = "//BLEParameters/Programmer/KnownZenrovioPrefixes/*";

        private static readonly Lazy<List<string>> _prefixes = new Lazy<List<string>>(LoadPrefixes);

        /// <summary>
        /// The address is the twelve hex digits of BLEAddress.ToString().
        /// </summary>
        public static bool IsKnown(string address)
        {
            return _prefixes.Value.Any(prefix => address.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        }

        private static List<string> LoadPrefixes()
        {
            var prefixes = new List<string>();
            try
            {
                var path = Path.Combine(Path.GetDirectoryName(typeof(KnownZenrovioPrefixesFilter).Assembly.Location), ConfigFileName);
                if (!File.Exists(path))
                {
                    return prefixes;
                }

                var doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlNode node in doc.SelectNodes(XPathToKnownPrefixes))
                {
                    // Separators such as ':' are dropped so "00:A1:B2" and "00A1B2" match alike.
                    var prefix = Regex.Replace(node.InnerText, "[^0-9A-Fa-f]", string.Empty);
                    if (prefix.Length > 0)
                    {
                        prefixes.Add(prefix);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Known prefixes could not be read: " + e.Message);
            }

            return prefixes;
        }
    }
}
