/*
 * Draws up to two compression-ratio texts in white boxes on either side of the control's
 * horizontal center. The right-side text goes in a box ending 3 pixels left of center, and the
 * left-side text goes in a box starting 3 pixels right of center. Each text has its own color,
 * font and content, and every property setter invalidates the control so the next paint picks up
 * the change. DoPaint draws nothing when ShowCompressionRatio is false and skips either side whose
 * text is empty.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    public class BinauralCompressionRatioLabel : AntiAliasLabel
    {
        /// <summary>
        /// Defaults to false, so nothing is drawn until the flag is set.
        /// </summary>
        private bool _ShowCompressionRatio;

        private Color _LeftCompressionRatioForeColor = Color.Black;
        private Color _RightCompressionRatioForeColor = Color.Black;

        /// <summary>
        /// Both sides start with the same 7.25-point font as separate instances; the setters
        /// replace them.
        /// </summary>
        private Font _LeftCompressionRatioFont = new Font("Microsoft Sans Serif", 7.25f);
        private Font _RightCompressionRatioFont = new Font("Microsoft Sans Serif", 7.25f);

        /// <summary>
        /// An empty string means that side is not drawn.
        /// </summary>
        private string _LeftCompressionRatioText = string.Empty;
        private string _RightCompressionRatioText = string.Empty;

        public BinauralCompressionRatioLabel()
        {
        }

        public bool ShowCompressionRatio
        {
            get
            {
                return _ShowCompressionRatio;
            }
            set
            {
                _ShowCompressionRatio = value;
                Invalidate();
            }
        }

        public Color LeftCompressionRatioForeColor
        {
            get
            {
                return _LeftCompressionRatioForeColor;
            }
            set
            {
                _LeftCompressionRatioForeColor = value;
                Invalidate();
            }
        }

        public Color RightCompressionRatioForeColor
        {
            get
            {
                return _RightCompressionRatioForeColor;
            }
            set
            {
                _RightCompressionRatioForeColor = value;
                Invalidate();
            }
        }

        public Font LeftCompressionRatioFont
        {
            get
            {
                return _LeftCompressionRatioFont;
            }
            set
            {
                _LeftCompressionRatioFont = value;
                Invalidate();
            }
        }

        public Font RightCompressionRatioFont
        {
            get
            {
                return _RightCompressionRatioFont;
            }
            set
            {
                _RightCompressionRatioFont = value;
                Invalidate();
            }
        }

        public string LeftCompressionRatioText
        {
            get
            {
                return _LeftCompressionRatioText;
            }
            set
            {
                _LeftCompressionRatioText = value;
                Invalidate();
            }
        }

        public string RightCompressionRatioText
        {
            get
            {
                return _RightCompressionRatioText;
            }
            set
            {
                _RightCompressionRatioText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns true when hidden, and otherwise whether at least one box was drawn. It returns
        /// false when the label is shown but both texts are empty.
        /// </summary>
        protected override bool DoPaint(PaintEventArgs e)
        {
            bool painted = false;

            // Don't paint if we are not to
            if (!ShowCompressionRatio)
            {
                // Returns true even though nothing was drawn.
                return true;
            }

            // Paint the right text
            if (RightCompressionRatioText != string.Empty)
            {
                // The nested using blocks dispose the brushes, pen and string format after each
                // side is painted.
                using (Brush textBrush = new SolidBrush(RightCompressionRatioForeColor))
                {
                    using (Brush fillBrush = new SolidBrush(Color.White))
                    {
                        using (Pen boxPen = new Pen(Color.Black, 1.0f))
                        {
                            using (StringFormat sf = new StringFormat())
                            {
                                Rectangle clientRectangle = this.ClientRectangle;
                                // The measured width sets the box width, so longer text widens the
                                // box toward the left edge.
                                SizeF textSize = e.Graphics.MeasureString(RightCompressionRatioText, RightCompressionRatioFont);

                                // Create location and size of the box containing the right text.
                                RectangleF textBoxRectangle = Rectangle.Empty;
                                // Adds 7 pixels of padding to the text width. The height is one
                                // less than the client height, so the 1-pixel outline's bottom
                                // edge stays inside the control.
                                textBoxRectangle.Width = textSize.Width + 7;
                                textBoxRectangle.Height = clientRectangle.Height - 1;
                                // Example: client width 100 and text width 20 give box width 27
                                // and x = 50 - 27 - 3 = 20, so the box spans 20 to 47. The halving
                                // uses integer division, so width 101 also gives 50.
                                textBoxRectangle.Location = new PointF((clientRectangle.Width / 2) - textBoxRectangle.Width - 3, clientRectangle.Top);

                                // Paint background
                                e.Graphics.FillRectangle(fillBrush, textBoxRectangle);

                                // Draw box
                                e.Graphics.DrawRectangle(boxPen, textBoxRectangle.Left, textBoxRectangle.Top, textBoxRectangle.Width, textBoxRectangle.Height);

                                // Set format of string.
                                sf.Alignment = StringAlignment.Center;
                                // Centers the text both ways inside the box.
                                sf.LineAlignment = StringAlignment.Center;

                                // Quality
                                e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

                                // Draw string to screen.
                                e.Graphics.DrawString(RightCompressionRatioText, RightCompressionRatioFont, textBrush, textBoxRectangle, sf);
                            }
                        }
                    }
                }
                painted = true;
            }

            // Paint the left text.
            if (LeftCompressionRatioText != string.Empty)
            {
                using (Brush textBrush = new SolidBrush(LeftCompressionRatioForeColor))
                {
                    using (Brush fillBrush = new SolidBrush(Color.White))
                    {
                        using (Pen boxPen = new Pen(Color.Black, 1.0f))
                        {
                            using (StringFormat sf = new StringFormat())
                            {
                                Rectangle clientRectangle = this.ClientRectangle;
                                SizeF textSize = e.Graphics.MeasureString(LeftCompressionRatioText, LeftCompressionRatioFont);

                                // Create location and size of the box containing the left text.
                                RectangleF textBoxRectangle = Rectangle.Empty;
                                textBoxRectangle.Width = textSize.Width + 7;
                                textBoxRectangle.Height = clientRectangle.Height - 1;
                                // Mirror of the right box: with client width 100 and text width
                                // 20, the box spans 53 to 80, leaving a 6-pixel gap between the
                                // two boxes.
                                textBoxRectangle.Location = new PointF((clientRectangle.Width / 2) + 3, clientRectangle.Top);

                                // Paint background
                                e.Graphics.FillRectangle(fillBrush, textBoxRectangle);

                                // Draw box
                                e.Graphics.DrawRectangle(boxPen, textBoxRectangle.Left, textBoxRectangle.Top, textBoxRectangle.Width, textBoxRectangle.Height);

                                // Set format of string.
                                sf.Alignment = StringAlignment.Center;
                                sf.LineAlignment = StringAlignment.Center;

                                // Quality
                                e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

                                // Draw string to screen.
                                e.Graphics.DrawString(LeftCompressionRatioText, LeftCompressionRatioFont, textBrush, textBoxRectangle, sf);
                            }
                        }
                    }
                }
                painted = true;
            }

            // True when at least one side was drawn.
            return painted;
        }
    }
}
