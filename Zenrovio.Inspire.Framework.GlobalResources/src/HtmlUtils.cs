using System.Globalization;
using System.Net;
using System.Text;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// HTML for links copied to the clipboard, and its CF_HTML clipboard form.
    /// </summary>
    public static class HtmlUtils
    {
        private const string StartFragment = "<!--StartFragment-->";
        private const string EndFragment = "<!--EndFragment-->";
        private const string HeaderFormat = "Version:0.9\r\nStartHTML:{0:D10}\r\nEndHTML:{1:D10}\r\nStartFragment:{2:D10}\r\nEndFragment:{3:D10}\r\n";

        /// <summary>
        /// An anchor to the url showing the link text (the url when there is none), followed by the
        /// separator and the description when one is given; all text is HTML-encoded.
        /// </summary>
        public static string BuildHtmlHyperlink(string url, string linkText, string description, string separator)
        {
            string text = string.IsNullOrEmpty(linkText) ? url : linkText;
            string html = "<a href=\"" + WebUtility.HtmlEncode(url) + "\">" + WebUtility.HtmlEncode(text) + "</a>";
            if (!string.IsNullOrWhiteSpace(description))
            {
                html += WebUtility.HtmlEncode(separator) + WebUtility.HtmlEncode(description);
            }

            return html;
        }

        /// <summary>
        /// Wraps an HTML fragment in the CF_HTML clipboard format: a header giving the UTF-8 byte
        /// offsets of the document and of the fragment within it.
        /// </summary>
        public static string BuildCfHtml(string htmlFragment)
        {
            string prefix = "<html><body>" + StartFragment;
            string suffix = EndFragment + "</body></html>";
            int headerLength = string.Format(CultureInfo.InvariantCulture, HeaderFormat, 0, 0, 0, 0).Length;

            int startHtml = headerLength;
            int startFragment = startHtml + Encoding.UTF8.GetByteCount(prefix);
            int endFragment = startFragment + Encoding.UTF8.GetByteCount(htmlFragment);
            int endHtml = endFragment + Encoding.UTF8.GetByteCount(suffix);

            return string.Format(CultureInfo.InvariantCulture, HeaderFormat, startHtml, endHtml, startFragment, endFragment)
                + prefix + htmlFragment + suffix;
        }
    }
}
