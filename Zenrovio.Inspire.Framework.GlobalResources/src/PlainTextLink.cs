namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    ///  How to format links in plain text. (AKA Markdown formatting options.)
    /// </summary>
    public enum PlainTextLink
    {
        /// <summary>
        /// Just the raw URL.
        /// </summary>
        RawUrlOnly,

        /// <summary>
        /// The raw URL followed by the description in parentheses
        /// </summary>
        RawThenDescription,

        /// <summary>
        /// The Link Text followed by the URL in parentheses, the description in a second set of parentheses.
        /// </summary>
        LinkTextThenUrlThenDescription,

        /// <summary>
        /// Markdown reference on following lines, with description too.
        /// </summary>
        MarkdownReference
    }
}
