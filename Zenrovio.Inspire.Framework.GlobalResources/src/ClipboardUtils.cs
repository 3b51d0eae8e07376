namespace Zenrovio.Inspire.Framework.GlobalResources
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Windows;

    /// <summary>
    /// Utility methods for the global system clipboard (WPF).
    /// </summary>
    /// <remarks>
    /// WPF exposes <see cref="Clipboard"/>. This class adds helpers to create and publish a <b>rich
    /// clipboard</b> that contains both a <see cref="DataFormats.Html">CF_HTML</see> representation
    /// and the matching <see cref="DataFormats.UnicodeText"/> representation for consistent behavior
    /// across apps.
    /// </remarks>
    public static class ClipboardUtils
    {
        #region Methods

        /// <summary>
        /// Copies a link to the system clipboard as both plain text and HTML.
        /// </summary>
        /// <param name="url">The absolute URL to reference.</param>
        /// <param name="linkText">The visible text for anchors or Markdown links.</param>
        /// <param name="description">Optional descriptor placed after the primary text.</param>
        /// <param name="separator">Punctuation/whitespace inserted between link text and description (default <c>": "</c>).</param>
        /// <param name="includeHtml">If <see langword="true"/>, publishes <see cref="DataFormats.Html">CF_HTML</see>; otherwise only plain text.</param>
        /// <param name="plainTextMode">Controls how the plain-text fallback is rendered (see <see cref="PlainTextLink"/>).</param>
        public static void CopyRichLink(string url, string linkText, string description = null, string separator = ": ", bool includeHtml = true, PlainTextLink plainTextMode = PlainTextLink.RawUrlOnly)
        {
            string plainTextContent;
            // With url "U", linkText "Home", separator ": " and description "main page", the modes
            // give: "U"; "U: main page"; "Home (U): main page"; or the Markdown reference form. A
            // blank description drops the separator and description.
            switch (plainTextMode)
            {
                case PlainTextLink.RawUrlOnly:
                    plainTextContent = url;
                    break;
                case PlainTextLink.RawThenDescription:
                    plainTextContent = string.IsNullOrWhiteSpace(description)
                        ? url
                        : url + separator + description;
                    break;
                case PlainTextLink.LinkTextThenUrlThenDescription:
                    plainTextContent = string.IsNullOrWhiteSpace(description)
                        ? linkText + " (" + url + ")"
                        : linkText + " (" + url + ")" + separator + description;
                    break;
                case PlainTextLink.MarkdownReference:
                    plainTextContent = MarkdownUtils.BuildMarkdownReferenceStyleLink(url, linkText, description);
                    break;
                // Unknown enum values fall back to the raw URL.
                default:
                    plainTextContent = url;
                    break;
            }

            // The HTML body is built even when includeHtml is false, but it is used only inside
            // the block below.
            string htmlBody = HtmlUtils.BuildHtmlHyperlink(url, linkText, description, separator);

            DataObject dataObject = new DataObject();
            dataObject.SetData(DataFormats.UnicodeText, plainTextContent);

            if (includeHtml)
            {
                // Puts the message as CF_HTML on the clipboard
                dataObject.SetData(DataFormats.Html, HtmlUtils.BuildCfHtml(htmlBody));

                // also store the raw HTML fragment under the format of its own type
                dataObject.SetData(htmlBody);
            }

            // copy: true keeps the data on the clipboard after this application exits.
            Clipboard.SetDataObject(dataObject, copy: true);
        }

        #endregion
    }
}
