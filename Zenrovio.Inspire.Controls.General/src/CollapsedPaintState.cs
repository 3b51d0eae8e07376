/*
 * Draws the collapsed form of the two-ear gauge; PaintState.CreatePaintState picks this class for
 * the Collapsed mode, and PaintState.DoPaint calls the horizontal or vertical override by
 * Orientation. Each override reads colors, maxima and positions from the
 * ExpandingBinauralAdjustmentControl and splits its gauge rectangle into a right-ear half and a
 * left-ear half. It paints in layers: background fills, partial gauge bars, any blink overlay,
 * then the border and divider. The blink colors it reads are toggled and cleared by PaintState's
 * blink timer, so a non-empty color means a blink phase is showing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Controls.General
{
	/// <summary>
	/// Performs drawing tasks for the Collapsed mode of the gauge control.
	/// </summary>
	class CollapsedPaintState : PaintState
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the CollapsedPaintState class.
		/// </summary>
		/// <param name="paintMode">Identifies the paint mode.</param>
		/// <param name="control">Identifies the associated (parent) control.</param>
		public CollapsedPaintState(BinauralPaintMode paintMode, Control control)
			: base(paintMode, control)
		{
		}

		#endregion

		#region Override methods

		/// <summary>
		/// Paints the collapsed gauge in horizontal orientation.
		/// </summary>
		/// <param name="paintEventArgs">Passes the paint event args.</param>
		protected override void DoHorizontalCollapsedPaint(PaintEventArgs paintEventArgs)
		{
			base.DoHorizontalCollapsedPaint(paintEventArgs);
			ExpandingBinauralAdjustmentControl control =
				GetExpandingBinauralAdjustmentControl();

			Rectangle rect = control.GetGaugeRectangle();
			// The top half belongs to the right ear and the bottom half to the left ear. The
			// bottom half takes Height - Height/2 so no row is lost on odd heights: a height of 21
			// gives a top of 10 rows and a bottom of 11.
			Rectangle topRect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height / 2);
			Rectangle bottomRect =
				new Rectangle(rect.X, rect.Y + rect.Height / 2, rect.Width, rect.Height - rect.Height / 2);

			using (Brush rightFillBrush = new SolidBrush(control.CurrentRightGaugeFillColor))
			{
				using (Brush leftFillBrush = new SolidBrush(control.CurrentLeftGaugeFillColor))
				{
					using (Brush leftBrush = new SolidBrush(control.CurrentLeftGaugeColor))
					{
						using (Brush rightBrush = new SolidBrush(control.CurrentRightGaugeColor))
						{
							using (Pen borderPen = new Pen(control.GaugeBorderColor))
							{
								// A dashed border shows focus; the IndicateFocus setter
								// invalidates the gauge panel when the value changes.
								if (IndicateFocus)
									borderPen.DashStyle =
										System.Drawing.Drawing2D.DashStyle.Dash;
								paintEventArgs.Graphics.FillRectangle(rightFillBrush, topRect);
								paintEventArgs.Graphics.FillRectangle(leftFillBrush, bottomRect);
								Rectangle leftPartialGaugeRect = Rectangle.Empty;
								// Half the height plus one row, so the bar covers the whole bottom
								// half for odd heights as well as even ones.
								leftPartialGaugeRect.Height = rect.Height / 2 + 1;
								// The bar shrinks as the position nears the max. With LeftMax 100,
								// LeftPosition 25 and width 200 it is 75/100*200 = 150. A position
								// at or above max gives 0, and a position at or below 0 gives the
								// full width.
								leftPartialGaugeRect.Width = GetGaugeSize(control.LeftMax, control.LeftPosition, rect.Width);
								leftPartialGaugeRect.Location =
									new Point(rect.Left, rect.Top + rect.Height / 2);
								paintEventArgs.Graphics.FillRectangle(leftBrush, leftPartialGaugeRect);
								Rectangle rightPartialGaugeRect = Rectangle.Empty;
								rightPartialGaugeRect.Height = rect.Height / 2 + 1;
								rightPartialGaugeRect.Width = GetGaugeSize(control.RightMax, control.RightPosition, rect.Width);
								rightPartialGaugeRect.Location = new Point(rect.Left, rect.Top);
								paintEventArgs.Graphics.FillRectangle(rightBrush, rightPartialGaugeRect);
								// The overlay is drawn after the bars, so during a blink phase it
								// hides that ear's bar across the whole row.
								if (!control.CurrentRightGaugeBlinkColor.IsEmpty)
								{
									Rectangle blinkRect = rightPartialGaugeRect;
									blinkRect.Width = rect.Width;
									using (Brush rb = new SolidBrush(control.CurrentRightGaugeBlinkColor))
									{
										paintEventArgs.Graphics.FillRectangle(rb, blinkRect);
									}
								}
								if (!control.CurrentLeftGaugeBlinkColor.IsEmpty)
								{
									Rectangle blinkRect = leftPartialGaugeRect;
									blinkRect.Width = rect.Width;
									using (Brush lb = new SolidBrush(control.CurrentLeftGaugeBlinkColor))
									{
										paintEventArgs.Graphics.FillRectangle(lb, blinkRect);
									}
								}
								Rectangle borderRect = rect;
								// DrawRectangle outlines one pixel beyond width and height, so
								// shrinking by one keeps the right and bottom edges inside rect.
								borderRect.Height -= 1;
								borderRect.Width -= 1;
								paintEventArgs.Graphics.DrawRectangle(borderPen, borderRect);
								// The divider is drawn last so it stays visible over the fills,
								// bars and blink overlays.
								paintEventArgs.Graphics.DrawLine(
									borderPen, new Point(rect.Left, rect.Top + rect.Height / 2),
									new Point(rect.Right, rect.Top + rect.Height / 2));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Paints the collapsed gauge in vertical orientation.
		/// </summary>
		/// <param name="paintEventArgs">Passes the paint event args.</param>
		protected override void DoVerticalCollapsedPaint(PaintEventArgs paintEventArgs)
		{
			base.DoVerticalCollapsedPaint(paintEventArgs);
			ExpandingBinauralAdjustmentControl control =
				GetExpandingBinauralAdjustmentControl();

			Rectangle rect = control.GetGaugeRectangle();
			Rectangle leftRect = new Rectangle(rect.X, rect.Y, rect.Width / 2, rect.Height);
			Rectangle rightRect =
				new Rectangle(rect.X + rect.Width / 2, rect.Y, rect.Width / 2, rect.Height);

			using (Brush rightFillBrush = new SolidBrush(control.CurrentRightGaugeFillColor))
			{
				using (Brush leftFillBrush = new SolidBrush(control.CurrentLeftGaugeFillColor))
				{
					using (Brush leftBrush = new SolidBrush(control.CurrentLeftGaugeColor))
					{
						using (Brush rightBrush = new SolidBrush(control.CurrentRightGaugeColor))
						{
							using (Pen borderPen = new Pen(control.GaugeBorderColor))
							{
								if (IndicateFocus)
									borderPen.DashStyle =
										System.Drawing.Drawing2D.DashStyle.Dash;
								// The fill brushes are crossed here: the left-ear fill goes on the
								// right half and the right-ear fill on the left half.
								paintEventArgs.Graphics.FillRectangle(leftFillBrush, rightRect);
								paintEventArgs.Graphics.FillRectangle(rightFillBrush, leftRect);
								
								Rectangle upperLeftPartialGaugeRect = Rectangle.Empty;
								upperLeftPartialGaugeRect.Width = rect.Width / 2 + 1;
								// Vertical bars rise from the bottom edge. With a height of 100,
								// LeftMax 10 and LeftPosition 4, the bar is 6/10*100 = 60 rows
								// tall and starts 60 rows above rect.Bottom.
								upperLeftPartialGaugeRect.Height = GetGaugeSize(control.LeftMax, control.LeftPosition, rect.Height);
								upperLeftPartialGaugeRect.Location = new Point(rect.Left + rect.Width / 2, rect.Bottom - upperLeftPartialGaugeRect.Height);
								paintEventArgs.Graphics.FillRectangle(leftBrush, upperLeftPartialGaugeRect);

								Rectangle upperRightPartialGaugeRect = Rectangle.Empty;
								upperRightPartialGaugeRect.Width = rect.Width / 2 + 1;
								upperRightPartialGaugeRect.Height = GetGaugeSize(control.RightMax, control.RightPosition, rect.Height);
								upperRightPartialGaugeRect.Location = new Point(rect.Left, rect.Bottom - upperRightPartialGaugeRect.Height);
								paintEventArgs.Graphics.FillRectangle(rightBrush, upperRightPartialGaugeRect);

								// In this orientation the blink overlay is drawn only while that
								// ear's adjustment is enabled.
								if (control.RightAdjustmentEnabled)
								{
									if (!control.CurrentRightGaugeBlinkColor.IsEmpty)
									{
										Rectangle gaugeBlinkRectangle = Rectangle.Empty;
										gaugeBlinkRectangle.Width = rect.Width / 2 + 1;
										gaugeBlinkRectangle.Height = rect.Height;
										// The overlay spans the full gauge height from y 0 of the
										// drawing surface over the left, right-ear column.
										gaugeBlinkRectangle.Location = new Point(rect.Left, 0);
										using (Brush rb = new SolidBrush(control.CurrentRightGaugeBlinkColor))
										{
											paintEventArgs.Graphics.FillRectangle(rb, gaugeBlinkRectangle);
										}
									}
								}
								if (control.LeftAdjustmentEnabled)
								{
									if (!control.CurrentLeftGaugeBlinkColor.IsEmpty)
									{
										Rectangle blinkRect = Rectangle.Empty;
										blinkRect.Width = rect.Width / 2 + 1;
										blinkRect.Height = rect.Height;
										blinkRect.Location =
											new Point(rect.Left + rect.Width / 2, 0);
										using (Brush lb = new SolidBrush(control.CurrentLeftGaugeBlinkColor))
										{
											paintEventArgs.Graphics.FillRectangle(lb, blinkRect);
										}
									}
								}
								Rectangle borderRect = rect;
								borderRect.Width -= 1;
								borderRect.Height -= 1;
								paintEventArgs.Graphics.DrawRectangle(borderPen, borderRect);
								paintEventArgs.Graphics.DrawLine(borderPen, new Point(rect.Left + rect.Width / 2, rect.Top),
									new Point(rect.Left + rect.Width / 2, rect.Bottom));
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
