using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// A simple flow layout engine.
	/// </summary>
	[ProvideProperty("Margin", typeof(Control))]
	public sealed class SimpleFlowLayout : LayoutEngine
	{

		private class SimpleFlowLayoutProperties : LayoutEngine.ContainerProperties {
			internal int margin = 0;
		}

		/// <summary>
		/// Initializing constructor.
		/// </summary>
		public SimpleFlowLayout()
		{
		}

		/// <summary>
		/// Constructs a new layout engine into an existing container.
		/// </summary>
		/// <param name="container"></param>
		public SimpleFlowLayout(IContainer container) : base(container)
		{
		}

		/// <summary>
		/// Returns the margin (space around) between controls.
		/// </summary>
		/// <param name="control">Control (container, actually) in question</param>
		/// <returns>Its margin</returns>
		[
		Category("Layout Container"),
		DefaultValue(0)
		]
		public int GetMargin(Control control)
		{
			return ((SimpleFlowLayoutProperties) GetContainerProperties(control)).margin;
		}

		/// <summary>
		/// Sets the margin for the given control.  Layout conformance is immediately calculated
		/// and applied.
		/// </summary>
		/// <param name="control">Control (container) being set</param>
		/// <param name="value">New margin</param>
		public void SetMargin(Control control, int value)
		{
			((SimpleFlowLayoutProperties) GetContainerProperties(control)).margin = value;
			control.PerformLayout();
		}

		/// <summary>
		/// Called whenever the parent is about to sync the layout between all items.
		/// </summary>
		/// <param name="sender">Sender of the event</param>
		/// <param name="e">Arguments information</param>
		protected override void OnLayout(object sender, LayoutEventArgs e)
		{
			Control container = (Control)sender;
			SimpleFlowLayoutProperties container1 = (SimpleFlowLayoutProperties) GetContainerProperties(container);
			// w is the x of the next control, h the y of the current row, and rh the tallest
			// control plus margin in that row.
			int w = 0, h = 0, rh = 0;
			
			foreach (Control control in container.Controls)
			{
				// A control wraps only when the row already holds something; a control wider than
				// the container still gets a row of its own.
				if (w + control.Width > container.Width && rh > 0)
				{
					h += rh;
					w = rh = 0;
				}

				// Example: margin 5 with heights 20 and 30 gives a row height of 35.
				rh = System.Math.Max(control.Height + container1.margin, rh);

				control.Left = w;
				control.Top = h;
				
				// The margin follows each control, including the last in a row; it is not added
				// before the first.
				w += control.Width + container1.margin;
			}
		}
		
		/// <summary>
		/// Creates the properties this object must "attach".
		/// </summary>
		/// <param name="control">Container in question</param>
		/// <returns>New instance of <c>SimpleFlowLayoutProperties</c></returns>
		protected override LayoutEngine.ContainerProperties CreateContainerProperties(Control control)
		{
			return new SimpleFlowLayoutProperties();
		}
	}
}
