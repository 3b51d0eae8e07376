/*
 * Appends a string to a StringBuilder wrapped in the markers for a chosen markdown emphasis. If
 * the string already contains a match for that emphasis's pattern anywhere, it is appended
 * unchanged instead. The line variant does the same and then adds a newline.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Zenrovio.Shared.Controls.WPF
{
    public static class MarkdownStringBuilderExtensions
    {
        private static readonly Regex _boldMarkdownRegex = new Regex(@"\*\*(.*?)\*\*", RegexOptions.Compiled);
        /// <summary>
        /// The lookarounds reject an asterisk that touches another asterisk, so bold markers do not
        /// count as italic. For example, "**b**" has no italic match and is wrapped as "***b***".
        /// </summary>
        private static readonly Regex _italicMarkdownRegex = new Regex(@"(?<!\*)\*([^*]+?)\*(?!\*)", RegexOptions.Compiled);
        private static readonly Regex _boldItalicMarkdownRegex = new Regex(@"\*\*\*(.*?)\*\*\*", RegexOptions.Compiled);

        /// <summary>
        /// "hi" with Bold becomes "**hi**". "a **b** c" with Bold already matches, so it is
        /// appended as is. An unknown emphasis value throws before anything is appended.
        /// </summary>
        public static void AppendMarkdown(this StringBuilder stringBuilder, string value, MarkdownEmphasisType emphasis)
        {
            var emphasisString = emphasis switch
            {
                MarkdownEmphasisType.Bold => "**",
                MarkdownEmphasisType.Italic => "*",
                MarkdownEmphasisType.BoldItalic => "***",
                _ => throw new ArgumentOutOfRangeException(nameof(emphasis), emphasis, null)
            };

            var matches = emphasis switch
            {
                MarkdownEmphasisType.Bold => _boldMarkdownRegex.Matches(value),
                MarkdownEmphasisType.Italic => _italicMarkdownRegex.Matches(value),
                MarkdownEmphasisType.BoldItalic => _boldItalicMarkdownRegex.Matches(value),
                _ => throw new ArgumentOutOfRangeException(nameof(emphasis), emphasis, null)
            };

            //if there is at least one match, the emphasis has been inputted in markdown, so we can just append it.
            if (matches.Count == 0)
            {
                value = emphasisString + value + emphasisString;
            }

            stringBuilder.Append(value);
        }

        public static void AppendLineMarkdown(this StringBuilder stringBuilder, string value, MarkdownEmphasisType emphasis)
        {
            AppendMarkdown(stringBuilder, value, emphasis);
            stringBuilder.AppendLine();
        }
    }
}
