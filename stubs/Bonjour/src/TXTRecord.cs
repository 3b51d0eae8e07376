// Stand-in for Apple's Bonjour SDK TXTRecord (COM interop, which no registry serves): the key=value strings of a resolved service's DNS TXT record.
using System;
using System.Collections.Generic;
using System.Text;

namespace Bonjour
{
    /// <summary>
    /// Holds the entries of one TXT record; a key is matched without regard to case, as DNS-SD keys are.
    /// </summary>
    public class TXTRecord
    {
        private readonly Dictionary<string, byte[]> values = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        internal TXTRecord(IEnumerable<string> strings)
        {
            foreach (string entry in strings)
            {
                int separator = entry.IndexOf('=');
                string key = separator < 0 ? entry : entry.Substring(0, separator);
                if (key.Length > 0 && !values.ContainsKey(key))
                {
                    values[key] = separator < 0 ? null : Encoding.UTF8.GetBytes(entry.Substring(separator + 1));
                }
            }
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>
        /// The value's bytes, or null for a key given without '=' or not present.
        /// </summary>
        public object GetValueForKey(string key)
        {
            byte[] value;
            return values.TryGetValue(key, out value) ? value : null;
        }
    }
}
