/*
 * A themed, anti-aliased label that behaves like a hover link: it underlines any font assigned to
 * it, and while the pointer is over it, it swaps the cursor and can show an HTML tool tip. A tool
 * tip appears only after SetToolTipText has been called; until then, hovering changes just the
 * cursor. The tool tip proxy is created lazily on the first enter or leave after text is set. The
 * enter and leave handlers pair Show with Hide and SetCursor with RestoreCursor.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
    public class HoverLinkLabel : AntiAliasLabel
    {
        public HoverLinkLabel()
        {
            ForeColor = ColorTheme.GetColor(ThemeColor.HoverLinkText);
        }

        #region Public Methods

        public void SetToolTipText(string text)
        {
            Font toolTipFont = FontTheme.GetFont(ThemeFont.ToolTip);
            // The font fragment and the body are joined into one string. The point size is
            // formatted with the invariant culture, so a size such as 8.25 keeps its dot rather
            // than becoming 8,25 under a comma-decimal locale.
            htmlToolTipText = HtmlUtilities.MakeFont(toolTipFont.Name,
                                                     toolTipFont.SizeInPoints.ToString(CultureInfo.InvariantCulture)) +
                              HtmlUtilities.MakeBody("white",
                                                     "black",
                                                     "silver",
                                                     "vert",
                                                     text);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Defaults to Cursors.Hand, and only derived types can read it.
        /// </summary>
        public Cursor MouseEnterCursor
        {
            protected get
            {
                return mouseEnterCursor;
            }
            set
            {
                mouseEnterCursor = value;
            }
        }

        #endregion

        #region Protected Overrides

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Assigning Font below raises this handler again, but the new font already has
            // Underline set, so this check ends the recursion.
            if ((Font.Style & FontStyle.Underline) == 0)
            {
                Font = new Font(Font,
                                FontStyle.Underline);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Without tool tip text, no proxy is created or shown, and only the cursor is changed.
            if (htmlToolTipText != null)
            {
                if (htmlToolTip == null)
                {
                    htmlToolTip = new HTMLToolTipProxy();
                }
                if (htmlToolTip != null)
                {
                    htmlToolTip.Show(htmlToolTipText);
                }
            }
            CursorManager.Instance.SetCursor(mouseEnterCursor,
                                             this);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Pairs with the SetCursor call in OnMouseEnter, passing the same cursor and this
            // label, along with Cursors.Default.
            CursorManager.Instance.RestoreCursor(mouseEnterCursor,
                                                 Cursors.Default,
                                                 this);
            if (htmlToolTipText != null)
            {
                if (htmlToolTip == null)
                {
                    htmlToolTip = new HTMLToolTipProxy();
                }
                if (htmlToolTip != null)
                {
                    htmlToolTip.Hide(true);
                }
            }
        }

        #endregion

        #region Instance Variables

        private HTMLToolTipProxy htmlToolTip;
        private string htmlToolTipText;
        private Cursor mouseEnterCursor = Cursors.Hand;

        #endregion
    }
}
