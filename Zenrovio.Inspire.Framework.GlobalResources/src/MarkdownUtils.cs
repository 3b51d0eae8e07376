namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Markdown text for links copied to the clipboard.
    /// </summary>
    public static class MarkdownUtils
    {
        /// <summary>
        /// A reference-style link: "[linkText][1]", then on the following lines the reference
        /// "[1]: url", with the description as its title when one is given.
        /// </summary>
        public static string BuildMarkdownReferenceStyleLink(string url, string linkText, string description)
        {
            string text = string.IsNullOrEmpty(linkText) ? url : linkText;
            string reference = "[1]: " + url;
            if (!string.IsNullOrWhiteSpace(description))
            {
                reference += " \"" + description.Replace("\"", "\\\"") + "\"";
            }

            return "[" + text + "][1]" + System.Environment.NewLine + System.Environment.NewLine + reference;
        }
    }
}
