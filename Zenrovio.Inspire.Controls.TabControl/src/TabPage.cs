/*
 * Provides a panel-based tab page that paints its background as a linear gradient, along with a
 * designer that controls how the page behaves in the form designer. The gradient colours and mode
 * are read from the parent TabControl on every paint, so the page stores none of them itself.
 * Changing Text asks the parent TabControl to refresh its tabs. The designer blocks resizing
 * inside a TabControl and accepts only a TabControlDesigner parent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Zenrovio.Shared.Controls.Widgets;
namespace Zenrovio.Inspire.Controls.TabControl
{
	[Designer(typeof(TabPageDesigner))]
	public class TabPage : Panel
	{
		[Category("Tab Page")]
		[Description("The Text in the Tab")]
		[Browsable(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				// Only a TabControl parent is notified; any other page just stores the text.
				if (Parent != null && Parent is TabControl)
				{
					((TabControl)Parent).RefreshTabs();
				}
			}
		}

		[Browsable(false)]
		public Color BackColorGradientStart => ((TabControl)Parent).BackColorGradientStart;

		[Browsable(false)]
		public Color BackColorGradientEnd => ((TabControl)Parent).BackColorGradientEnd;

		[Browsable(false)]
		public System.Drawing.Drawing2D.LinearGradientMode BackColorGradientMode => ((TabControl)Parent).BackColorGradientMode;

		public TabPage()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, value: true);
			// Pages start hidden until something makes them visible.
			base.Visible = false;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Equal start and end colours, design mode, no parent or an empty client area fall
			// back to the plain BackColor fill.
			if (Parent != null && !base.DesignMode && BackColorGradientStart != BackColorGradientEnd && ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
			{
				// A disabled page draws both colours with saturation 0, giving a grey version of
				// the gradient.
				using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(ClientRectangle, Enabled ? BackColorGradientStart : RGBHSL.ModifySaturation(BackColorGradientStart, 0.0), Enabled ? BackColorGradientEnd : RGBHSL.ModifySaturation(BackColorGradientEnd, 0.0), BackColorGradientMode))
				{
					e.Graphics.FillRectangle(linearGradientBrush, ClientRectangle);
				}
			}
			else
			{
				base.OnPaintBackground(e);
			}
		}
	}
	public class TabPageDesigner : ScrollableControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				SelectionRules selectionRules = base.SelectionRules;
				if (Control.Parent is TabControl)
				{
					// Clearing AllSizeable removes the resize rules while the page sits in a
					// TabControl; the other rules are kept.
					selectionRules &= ~SelectionRules.AllSizeable;
				}
				return selectionRules;
			}
		}

		public override bool CanBeParentedTo(System.ComponentModel.Design.IDesigner parentDesigner)
		{
			return parentDesigner is TabControlDesigner;
		}

		private void DrawBorder(Graphics graphics)
		{
			Control control = Control;
			// A background with brightness below 0.5 gets a lighter dashed border and a lighter
			// one gets a darker border, so the outline stays visible.
			Color color = (control.BackColor.GetBrightness() < 0.5) ? ControlPaint.Light(control.BackColor) : ControlPaint.Dark(control.BackColor);
			using (Pen pen = new Pen(color))
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				Rectangle clientRectangle = control.ClientRectangle;
				// DrawRectangle reaches one pixel past width and height, so shrinking by one keeps
				// the right and bottom edges inside.
				clientRectangle.Width--;
				clientRectangle.Height--;
				graphics.DrawRectangle(pen, clientRectangle);
			}
		}
	}

}
