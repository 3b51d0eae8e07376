/*
 * A Label that paints anti-aliased text, with an optional filled and outlined box behind the text
 * and an optional color for disabled text. A subclass can override DoPaint and return true to take
 * over painting completely. When DisabledTextColor is set, base painting is bypassed: the label
 * draws its image and text itself, calling the base Label's non-public Animate and
 * CreateStringFormat methods through reflection to reuse its image animation and string format.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	public class AntiAliasLabel : Label
	{
		private bool _HighlightText = false;
		private Color _HighlightBorderColor = Color.Black;
		private Color _HighlightBackColor = Color.White;
        private Color disabledTextColor = Color.Empty;

		protected virtual bool DoPaint(PaintEventArgs e)
		{
			return false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.DoPaint(e))
			{
				return;
			}
			else
			{
				e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

				if (HighlightText)
				{
					using (Pen outlinePen = new Pen(this.HighlightBorderColor, 1))
					using (SolidBrush backColorBrush = new SolidBrush(this.HighlightBackColor))
					{
						Rectangle clientRectangle = this.ClientRectangle;
						// Passing this.Size as the layout area makes the measurement wrap to the
						// control's size, so the box matches the wrapped text.
						SizeF textSize = e.Graphics.MeasureString(this.Text, this.Font, this.Size);
						PointF textStartPoint = new Point(0, 0);
						switch (this.TextAlign)
						{
							// Every Middle and Bottom alignment centers the box horizontally; for
							// Width 100 and text width 60, x is 20, and a Middle label 30 high
							// with text 14 high gets y = 8. Top alignments keep the box at (0, 0).
							case ContentAlignment.MiddleCenter:
							case ContentAlignment.MiddleLeft:
							case ContentAlignment.MiddleRight:
								textStartPoint = new PointF((this.Width - textSize.Width) / 2, (clientRectangle.Height - textSize.Height) / 2);
								break;
							case ContentAlignment.BottomCenter:
							case ContentAlignment.BottomLeft:
							case ContentAlignment.BottomRight:
								textStartPoint = new PointF((this.Width - textSize.Width) / 2, (clientRectangle.Height - textSize.Height));
								break;
							case ContentAlignment.TopCenter:
							case ContentAlignment.TopLeft:
								break;
							case ContentAlignment.TopRight:
								break;
						}

						RectangleF textBorder = new RectangleF(textStartPoint, textSize);

						// The fill is drawn before the outline so the border stays on top of it.
						e.Graphics.FillRectangle(backColorBrush, textBorder);
						e.Graphics.DrawRectangle(outlinePen, textBorder.Left, textBorder.Top, textBorder.Width, textBorder.Height);
					}
				}

                if (DisabledTextColor != Color.Empty)
                {
                    // BaseType is Label, whose non-public members are looked up here by name and
                    // signature.
                    Type baseType = typeof(AntiAliasLabel).BaseType;

                    var animateMethod = baseType.GetMethod("Animate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new Type[0], null);
                    animateMethod.Invoke(this, null);

				    System.Drawing.ImageAnimator.UpdateFrames();

				    // Paint image if one is assigned.
				    Image img = this.Image;
				    if(img != null)
					    DrawImage(e.Graphics, img, this.ClientRectangle, this.RtlTranslateAlignment(this.ImageAlign));

				    // An enabled label keeps ForeColor; a disabled one uses DisabledTextColor.
				    Color cd = this.Enabled ? this.ForeColor : this.DisabledTextColor;

                    var craeteStringFormatMethod = baseType.GetMethod("CreateStringFormat", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				    // The StringFormat returned through reflection is disposed by the using block
				    // after the text is drawn.
				    using(StringFormat currentStringFormat = (StringFormat)craeteStringFormatMethod.Invoke(this, null)) 
				    {
					    using(Brush drawingBrush = new SolidBrush(cd)) 
					    {
						    e.Graphics.DrawString(this.Text, this.Font, drawingBrush, this.ClientRectangle, currentStringFormat);
					    }
				    }
                }
                else
                    base.OnPaint(e);
			}
		}

		public bool HighlightText
		{
			get
			{
				return _HighlightText; 
			}
			set
			{
				_HighlightText = value;
			}
		}

		public Color HighlightBorderColor
		{
			get
			{
				return _HighlightBorderColor;
			}
			set
			{
				_HighlightBorderColor = value;
			}
		}

		public Color HighlightBackColor
		{
			get
			{
				return _HighlightBackColor;
			}
			set
			{
				_HighlightBackColor = value;
			}
		}

		public Color DisabledTextColor
		{
			get
			{
				return disabledTextColor;
			}

			set
			{
				// Repainting only on a real change avoids needless invalidation when the same
				// color is assigned again.
				if (this.disabledTextColor != value)
				{
					this.disabledTextColor = value;
					Invalidate();
				}
			}
		}
	}
}
