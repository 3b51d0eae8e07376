/*
 * Markdown emphasis kinds: bold, italic, or both together.
 */
namespace Zenrovio.Shared.Controls.WPF
{
    public enum MarkdownEmphasisType
    {
        Bold,
        Italic,
        BoldItalic
    }
}
