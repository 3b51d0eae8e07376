/*
 * A panel that shapes its window region to a rounded rectangle around its visible child controls
 * and paints a rounded border with optional highlight fills. RefreshRegion rebuilds the region
 * from the outline of the visible children plus Padding whenever layout, size, border thickness,
 * arc radius or a child's visibility changes; OnControlAdded and OnControlRemoved hook and unhook
 * each child's VisibleChanged for that. OnPaintBackground fills and strokes a path chosen by
 * RoundedBorderStyle, then overlays the highlighted control's back color below its top edge and a
 * HighlightColor band TopHighlightedHeight tall at the top. BackColor is shadowed, so the base
 * color stays transparent while the new value only sets the fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	public class AutoResizingPanel : Panel
	{
		public AutoResizingPanel()
		{
			DoubleBuffered = true;
			// The base back color is made transparent; the shadowing BackColor property holds the
			// color used to fill the rounded shape.
			base.BackColor = Color.Transparent;
		}

		/// <summary>
		/// GetBorderGraphicsPath handles only FullRoundedEdges and BottomCurveOfHighlightedControl;
		/// All and Top reach its default case and throw ArgumentException.
		/// </summary>
		public enum RoundedBorderStyles
		{
			FullRoundedEdges,
			BottomCurveOfHighlightedControl,
			// Names that Zenrovio.Inspire.Main uses.
			All,
			Top,
		}

		RoundedBorderStyles _borderStyle;
		public RoundedBorderStyles RoundedBorderStyle
		{
			get
			{
				return this._borderStyle;
			}
			set
			{
				_borderStyle = value;
			}
		}

		/// <summary>
		/// Painting draws the top band only when this is above zero, so the default of -1 leaves it
		/// off.
		/// </summary>
		int _topHighlightedHeight = -1;
		public int TopHighlightedHeight
		{
			get
			{
				return _topHighlightedHeight;
			}
			set
			{
				_topHighlightedHeight = value;
			}
		}

		Color _highlightColor;
		public Color HighlightColor
		{
			get
			{
				return this._highlightColor;
			}
			set
			{
				_highlightColor = value;
			}
		}

		Control _highlightedControl;
		public Control HighlightedControl
		{
			get
			{
				return this._highlightedControl;
			}
			set
			{
				_highlightedControl = value;
			}
		}

		int _borderThickness = 2;
		public int BorderThickness
		{
			get
			{
				return _borderThickness;
			}
			set
			{
				_borderThickness = value;
				RefreshRegion();
			}
		}

		int _arcRadius = 15;
		public int ArcRadius
		{
			get
			{
				return this._arcRadius;
			}
			set
			{
				_arcRadius = value;
				RefreshRegion();
			}
		}

		Color _backColor;
		public new Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.VisibleChanged += Control_VisibleChanged;
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			// Unhooking stops a removed child from still reshaping this panel when its visibility
			// changes.
			e.Control.VisibleChanged -= Control_VisibleChanged;
		}

		void Control_VisibleChanged(object sender, EventArgs e)
		{
			this.RefreshRegion();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this.RefreshRegion();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.RefreshRegion();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			base.OnPaintBackground(e);
			// The border and fills are skipped when the thickness is zero or no child is visible,
			// leaving only the base background.
			if (this.BorderThickness > 0 && HasVisibleControls())
			{
				using (Brush backBrush = new SolidBrush(BackColor))
				using (Pen forePen = new Pen(this.ForeColor, this.BorderThickness))
				using (GraphicsPath path = GetBorderGraphicsPath(this.BorderThickness))
				{
					e.Graphics.FillPath(backBrush, path);
					if (this.HighlightedControl != null)
					{
						using (Brush hiliteControlBrush = new SolidBrush(this.HighlightedControl.BackColor))
						{
							Region region = new Region(path);
							// Intersecting with the strip from the highlighted control's top to
							// the panel's bottom gives only the part of the shape below that edge
							// its back color.
							region.Intersect(new Rectangle(0, this.HighlightedControl.Top, this.Width, this.Height - this.HighlightedControl.Top));
							e.Graphics.FillRegion(hiliteControlBrush, region);
						}
					}
					if (this.TopHighlightedHeight > 0)
					{
						using (Brush topHiliteBrush = new SolidBrush(HighlightColor))
						{
							Region region = new Region(path);
							// The band ends TopHighlightedHeight below the path's top; a path
							// starting at y 3 with a height of 20 is filled from y 0 to 23.
							int bottom = (int)(region.GetBounds(e.Graphics)).Top + this.TopHighlightedHeight;
							region.Intersect(new Rectangle(0, 0, this.Width, bottom));
							e.Graphics.FillRegion(topHiliteBrush, region);
						}
					}
					e.Graphics.DrawPath(forePen, path);
				}
			}
		}

		private IEnumerable<Control> GetVisibleControls()
		{
			foreach (Control control in this.Controls)
				if (control.Visible)
					yield return control;
		}

		GraphicsPath GetBorderGraphicsPath(int borderWidth)
		{
			switch (this.RoundedBorderStyle)
			{
				case RoundedBorderStyles.FullRoundedEdges:
					return GetGraphicsPath(borderWidth);
				case RoundedBorderStyles.BottomCurveOfHighlightedControl:
					{
						// This style outlines only HighlightedControl, so that control must be
						// set. The path is open at the top: it starts 2 × borderWidth below the
						// outline's top, runs down the right edge, turns through a bottom-right
						// arc of diameter 2 × ArcRadius (30 for the default 15), crosses the
						// bottom, turns the bottom-left arc and climbs the left edge.
						Rectangle rect = GraphicsUtil.GetOutliningRectangle(borderWidth, this.Padding, this.HighlightedControl);
						GraphicsPath path = new GraphicsPath();
						int top = rect.Top + borderWidth * 2;
						int d = this.ArcRadius * 2;
						path.AddLine(rect.Right, top, rect.Right, rect.Bottom - this.ArcRadius);
						path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
						path.AddLine(rect.Right - this.ArcRadius, rect.Bottom, rect.Left + this.ArcRadius, rect.Bottom);
						path.AddArc(rect.Left, rect.Bottom - d, d, d, 90, 90);
						path.AddLine(rect.Left, rect.Bottom - this.ArcRadius, rect.Left, top);
						return path;
					}
				default:
					throw new ArgumentException("Invalid enum type");
			}
		}

		bool HasVisibleControls()
		{
			// MoveNext on the lazy enumerator stops at the first visible child instead of walking
			// them all.
			return GetVisibleControls().GetEnumerator().MoveNext();
		}

		void RefreshRegion()
		{
			// Width 0 makes the region follow the children's outline plus Padding; Invalidate then
			// repaints the border inside it.
			this.Region = new Region(GetGraphicsPath(0));
			this.Invalidate();
		}

		private GraphicsPath GetGraphicsPath(int borderWidth)
		{
			return GetGraphicsPath(borderWidth, false);
		}

		GraphicsPath GetGraphicsPath(int borderWidth, bool clipBottomIfOnlyHighlightedControlVisible)
		{
			List<Control> controls = new List<Control>(GetVisibleControls());

			Rectangle rect = GraphicsUtil.GetOutliningRectangle(borderWidth, Padding, controls.ToArray());
			// The complement of None sets every anchor bit, so all four corners are rounded.
			AnchorStyles csAnchors = ~AnchorStyles.None;

			return GraphicsUtil.GetRoundedRectangleGraphicsPath(rect, csAnchors, this.ArcRadius);
		}
	}
}
