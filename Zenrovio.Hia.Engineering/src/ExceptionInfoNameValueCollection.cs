/*
 * Gives the name-value collection attached to engineering exceptions a readable text form, one
 * indented "Name: ... Value: ..." line per key after a header line.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Globalization;

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// A NameValueCollection used to include additional information in an Exception class.
    /// </summary>
    public class ExceptionInfoNameValueCollection :
        NameValueCollection
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("NameValueCollection:\r\n");
            // A key added several times appears once, its values joined by commas through the
            // NameValueCollection indexer.
            foreach (String strKey in this.AllKeys)
            {
                sb.Append(string.Format(CultureInfo.InvariantCulture,
                    "  Name: {0} Value: {1}\r\n", strKey, this[strKey]));
            }
            return (sb.ToString());
        }
    }
}
