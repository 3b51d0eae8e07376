/*
 * Holds one line of text as an ordered list of styled sections, plus a separate list of
 * sub-sections that always use Normal style. The constructors that take text start the line with
 * one section. Both lists are fixed for the life of the object, but they are exposed as mutable
 * List instances, so callers can add to them directly as well as through the Add methods.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public class MixedStyledTextLine
    {
        /// <summary>
        /// Readonly fixes only which list is used; its contents can still change.
        /// </summary>
        readonly List<StyledText> _SectionsOfText = new List<StyledText>();
        readonly List<StyledText> _SubSectionsOfText = new List<StyledText>();

        public MixedStyledTextLine()
        {
        }

        public MixedStyledTextLine(string text)
        {
            AddSection(new StyledText(text, FontStyle.Normal));
        }

        public MixedStyledTextLine(string text, FontStyle style)
        {
            AddSection(new StyledText(text, style));
        }

        public List<StyledText> SectionsOfText
        {
            get { return _SectionsOfText; }
        }

        public List<StyledText> SubSectionsOfText
        {
            get { return _SubSectionsOfText; }
        }

        public void AddSection(string text)
        {
            SectionsOfText.Add(new StyledText(text, FontStyle.Normal));
        }

        public void AddSection(string text, FontStyle style)
        {
            SectionsOfText.Add(new StyledText(text, style));
        }

        public void AddSection(StyledText text)
        {
            SectionsOfText.Add(text);
        }

        /// <summary>
        /// Sub-sections have no style overload, so they are always added as Normal.
        /// </summary>
        public void AddSubSection(string text)
        {
            SubSectionsOfText.Add(new StyledText(text, FontStyle.Normal));
        }
    }
}
