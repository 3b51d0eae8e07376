/*
 * Draws a drop-down list as link-style text: the closed control paints only the selected item's
 * text in blue, underlined while the mouse is over it, and list entries are owner-drawn only while
 * the list is open. Two flags, m_dropDownShowing and m_mouseIsOver, are set by the drop-down and
 * mouse handlers, cleared when a selection is committed, and read by the paint code. Most flag and
 * focus changes call Invalidate so the next paint reflects them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets.AccessibilityObjects;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// A drop-down list drawn like a hyperlink.
	/// </summary>
	public class LinkComboBox : AutomationAccessibleControl
	{
		private bool m_dropDownShowing;
		private bool m_mouseIsOver;

		public LinkComboBox()
		{
			// With DropDownList and OwnerDrawFixed, OnDrawItem draws the list entries; UserPaint
			// with double buffering sends the closed face through OnPaint.
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.Cursor = Cursors.Hand;
			// A transparent back color is accepted only because SupportsTransparentBackColor is
			// set just above.
			BackColor = Color.Transparent;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.SelectedItem != null)
			{
				using (SolidBrush sb = new SolidBrush(CurrentColor))
				{
					// Centres the text vertically with integer division, e.g. height 21 and font
					// height 13 give 10 - 6 = 4.
					PointF point = new PointF(0, this.Height / 2 - this.Font.Height / 2);
					if (this.Focused && this.ShowFocusCues)
					{
						SizeF stringSize = e.Graphics.MeasureString(this.SelectedItem.ToString(), this.Font);
						Rectangle rect1 = new Rectangle((int)point.X, (int)point.Y, (int)stringSize.Width, (int)stringSize.Height);
						ControlPaint.DrawFocusRectangle(e.Graphics, rect1);
					}

					// The underline is shown only while hovered and enabled, so a disabled control
					// never looks clickable.
					if (m_mouseIsOver && Enabled)
						e.Graphics.DrawString(this.SelectedItem.ToString(), new Font(this.Font, FontStyle.Underline), sb, point);
					else
						e.Graphics.DrawString(this.SelectedItem.ToString(), this.Font, sb, point);
				}
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			Invalidate();
			base.OnGotFocus (e);
		}

		

		private Color CurrentColor
		{
			get
			{
				// The disabled color comes from passing this blue through ControlPaint.Dark.
				Color currentColor = Color.Blue;
				if (!Enabled)
					currentColor = ControlPaint.Dark(currentColor, 85);

				return currentColor;
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			Invalidate();
			base.OnSelectedIndexChanged (e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Invalidate();
			base.OnLostFocus (e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Index -1 means there is no item to draw. Unfocused entries get window colors, and
			// focused selected entries get highlight colors. A focused but unselected entry is
			// left undrawn.
			if (e.Index > -1 && m_dropDownShowing)
			{
				if ((e.State & DrawItemState.Focus) == 0)
				{
					using (SolidBrush sb = new SolidBrush(SystemColors.Window))
					{
						// Background
						e.Graphics.FillRectangle(sb, e.Bounds);

						// Text
						sb.Color = SystemColors.WindowText;
						e.Graphics.DrawString(this.Items[e.Index].ToString(), this.Font, sb, e.Bounds.Location);
					}
				}
				else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				{
					using (SolidBrush sb = new SolidBrush(SystemColors.Highlight))
					{
						// Background
						e.Graphics.FillRectangle(sb, e.Bounds);

						// text
						sb.Color = SystemColors.HighlightText;
						e.Graphics.DrawString(this.Items[e.Index].ToString(), this.Font, sb, e.Bounds.Location);
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// The hover flag is set here only while focused, and only on the first move, so later
			// moves do not repaint.
			if (Focused && !m_mouseIsOver)
			{
				m_mouseIsOver = true;
				Invalidate();
			}
			base.OnMouseMove (e);
		}

		protected override void OnDropDown(EventArgs e)
		{
			m_dropDownShowing = true;
			base.OnDropDown (e);
		}

		protected override void OnSelectionChangeCommitted(EventArgs e)
		{
			// Committing closes the list, so both flags are cleared and the face repaints as plain
			// text.
			m_dropDownShowing = false;
			m_mouseIsOver = false;
			Invalidate();
			base.OnSelectionChangeCommitted (e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			m_mouseIsOver = false;
			Invalidate();
			base.OnMouseLeave (e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			m_mouseIsOver = true;
			Invalidate();
			base.OnMouseEnter (e);
		}
	
	}
}
