/*
 * Turns one feature line into a list entry, reading its nesting from placeholder markers. "{0}"
 * makes the line a sub item at the first indent. If the previous item is also a sub item, "{1}"
 * makes this line its child at the second indent, and without "{1}" the line shares the previous
 * item's parent. The previous item is flagged as containing sub items, and "{0}" is removed from
 * the stored text. Items must be built in display order, each given the one before it.
 */
using System;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    public class FeatureText
    {
        public FeatureText(string text, FeatureText previousText = null)
        {
            // Example: "Bar" has no marker, so it stays top level. "{0}Foo" after it gets Parent
            // Bar. "{0}{1}Baz" after that gets Parent Foo at the second indent. text must not be
            // null, since Contains is called on it.
            if (text.Contains("{0}"))
            {
                this.SetListPropertiesForFirstIndent();
                this.IsSubItem = true;
                if (previousText != null)
                {
                    if (previousText.IsSubItem)
                    {
                        if (text.Contains("{1}"))
                        {
                            this.Parent = previousText;
                            previousText.ContainsSubItems = true;
                            text = text.Replace("{1}", string.Empty);
                            this.SetListPropertiesForSecondIndent();
                        }
                        else
                        {
                            this.Parent = previousText.Parent;
                            previousText.ContainsSubItems = true;
                        }
                    }
                    else
                    {
                        this.Parent = previousText;
                        previousText.ContainsSubItems = true;
                    }
                }
            }

            // Every "{0}" is removed, not just the leading one.
            this.Text = text.Replace("{0}", string.Empty);
        }

        private void SetListPropertiesForSecondIndent()
        {
            _leftTextMargin = 5;
            _leftBulletMargin = 17;
            _indentedRectangularHeight = 4;
            _indentedRectangularWidth = 4;
        }

        private void SetListPropertiesForFirstIndent()
        {
            _leftTextMargin = 3;
            _leftBulletMargin = 3;
            _indentedRectangularHeight = 1;
            _indentedRectangularWidth = 7;
        }

        /// <summary>
        /// These stay zero for lines without "{0}", which gives top-level entries no margins or
        /// bullet size.
        /// </summary>
        private int _leftTextMargin;
        private int _leftBulletMargin;
        private int _indentedRectangularHeight;
        private int _indentedRectangularWidth;

        /// <summary>
        /// Set from outside by the item that follows, when that item is built with this one as its
        /// previous text.
        /// </summary>
        public bool ContainsSubItems { get; set;}

        public bool IsSubItem { get; private set; }

        public string Text { get; private set; }

        public FeatureText Parent { get; private set; }

        public int LeftTextMargin { get { return _leftTextMargin; } }

        public int LeftBulletMargin { get { return _leftBulletMargin; } }

        public int IndentedRectangularHeight { get { return _indentedRectangularHeight; } }

        public int IndentedRectangularWidth { get { return _indentedRectangularWidth; } }
    }
}
