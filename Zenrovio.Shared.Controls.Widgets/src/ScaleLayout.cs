using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// Implements a scaling layout algorithm, where items are scaled proportionally
	/// within their parent container.
	/// Scaling is only performed when the <c>Enabled</c> property is <c>true</c>.
	/// This component implements <c>ISupportsInitialize</c> so that it may
	/// stop doing work during the initialization process.
	/// </summary>
	[ProvideProperty("Scale", typeof(Control))]
	public sealed class ScaleLayout : LayoutEngine, ISupportInitialize
	{
		private class ScaleItemProperties : LayoutEngine.ItemProperties {
			internal bool scale = false;
		}

		/// <summary>
		/// Stores each child's four edge distances as fractions of the container's client size, so
		/// the child keeps the same relative margins when the container resizes.
		/// </summary>
		private class ScaleInfo
		{
			float leftRatio, topRatio;
			float rightRatio, bottomRatio;
			bool active;

			public ScaleInfo(Control child, Control container, bool active)
			{
				Rectangle bounds = container.ClientRectangle;

				// A zero-width or zero-height client area makes these divisions give Infinity or
				// NaN, not an exception.
				leftRatio = (float)child.Left / (float)bounds.Width;
				topRatio = (float)child.Top / (float)bounds.Height;
				// Example: width 200, child Left 20, Right 120 gives leftRatio 0.1 and rightRatio
				// 0.4; at width 400 the child becomes Left 40 and width 200.
				rightRatio = (float)(bounds.Width - child.Right) / (float)bounds.Width;
				bottomRatio = (float)(bounds.Height - child.Bottom) / (float)bounds.Height;
				this.active = active;
			}

			public void SetBounds(Control child, Control container)
			{
				// Inactive entries are kept in the dictionary only so the count check in OnLayout
				// matches the child count; they are never moved.
				if (active)
				{
					Rectangle bounds = container.ClientRectangle;
					int leftEdge = (int)Math.Round(leftRatio * bounds.Width, MidpointRounding.AwayFromZero);
					int topEdge = (int)Math.Round(topRatio * bounds.Height, MidpointRounding.AwayFromZero);
					// Width is taken from the rounded right edge minus the rounded left edge, so
					// neighbouring children that share an edge stay flush after rounding.
					int width = (int) Math.Round(bounds.Width - (rightRatio * bounds.Width), MidpointRounding.AwayFromZero) - leftEdge;
					int height = (int) Math.Round(bounds.Height - (bottomRatio * bounds.Height), MidpointRounding.AwayFromZero) - topEdge;
					child.SetBounds(leftEdge, topEdge, width, height);
				}
			}

			public override string ToString()
			{
				return String.Format(CultureInfo.InvariantCulture, "{{{0}, {1}, {2}, {3}}}", leftRatio, topRatio, rightRatio, bottomRatio);
			}
		}

		bool initializing;
		/// <summary>
		/// Set while children are repositioned, so the LocationChanged and SizeChanged events this
		/// causes do not recapture ratios mid-layout.
		/// </summary>
		bool inLayout;
		IDictionary containerSizes = new Hashtable();

		/// <summary>
		/// Initializing Constructor of the <c>ScaleLayout</c> class
		/// </summary>
		public ScaleLayout() : this(null)
		{
		}

		/// <summary>
		/// Constructs a new <c>ScaleLayout</c> inside an existing <c>IContainer</c>.
		/// </summary>
		/// <param name="container">Container to autoattach too.</param>
		public ScaleLayout(IContainer container) : base(container)
		{
		}

		/// <summary>
		/// Gets whether or not scaling is enabled for the desired control
		/// </summary>
		/// <param name="control">Control in question</param>
		/// <returns><c>true</c> if enabled.</returns>
		[
		Category("Layout Item"),
		DefaultValue(false)
		]
		public bool GetScale(Control control)
		{
			return ((ScaleItemProperties)GetItemProperties(control)).scale;
		}

		/// <summary>
		/// Sets whether or not scaling is enabled for the control in question.
		/// </summary>
		/// <param name="control">Control to set</param>
		/// <param name="value">Enabled value.</param>
		public void SetScale(Control control, bool value)
		{
			((ScaleItemProperties)GetItemProperties(control)).scale = value;
			// Without a parent there is nothing to measure against; the flag is stored and used on
			// the next capture.
			if (control.Parent != null)
			{
				if (value)
				{
					UpdateLayout(control.Parent);
				}
				else
				{
					// Dropping the entry makes the count mismatch in OnLayout, so the next layout
					// recaptures every child.
					GetControlSizes(control.Parent).Remove(control);
				}
			}
		}

		/// <summary>
		/// Called by <c>LayoutEngine</c> itself to create the control item properties object.
		/// </summary>
		/// <param name="control">Control being added</param>
		/// <returns>A new <c>ItemProperties</c> object created by this layout engine.</returns>
		protected override LayoutEngine.ItemProperties CreateItemProperties(System.Windows.Forms.Control control)
		{
			return new ScaleItemProperties();
		}

		private void ControlBoundsChanged(object sender, EventArgs e)
		{
			if (!this.inLayout)
			{
				// A user or code move outside layout becomes the child's new proportional
				// position.
				UpdateLayout(((Control)sender).Parent);
			}
		}

		private IDictionary GetControlSizes(Control container)
		{
			IDictionary ps = (IDictionary)containerSizes[container];

			if (ps == null)
			{
				ps = new Hashtable();
				containerSizes[container] = ps;
			}
			return ps;
		}

		/// <summary>
		/// Hooks into the control when it is bound.
		/// </summary>
		/// <param name="control">Control being added</param>
		protected override void OnBindControl(Control control)
		{
			control.LocationChanged += new EventHandler(this.ControlBoundsChanged);
			control.SizeChanged += new EventHandler(this.ControlBoundsChanged);
			base.OnBindControl(control);
		}

		/// <summary>
		/// Called when a control is about to be synchronized with
		/// the rest of the controls in its container, assuming that the
		/// container is enabled.
		/// </summary>
		/// <param name="sender">Emittor of the event.</param>
		/// <param name="e">Event arguments</param>
		protected override void OnLayout(object sender, LayoutEventArgs e)
		{
			if (initializing)
			{
				return;
			}
			Control container = (Control)sender;
			IDictionary dict = GetControlSizes(container);

			// A child's own Bounds change recaptures ratios for that child's children, not for
			// this container.
			if (e.AffectedControl != null && e.AffectedControl != container && e.AffectedProperty != null)
			{
				if (e.AffectedProperty.Equals("Bounds"))
				{
					UpdateLayout(e.AffectedControl);
				}
			}
			else if (dict.Count != container.Controls.Count)
			{
				UpdateLayout(container);
			}
			// Reset in finally so an exception while positioning cannot leave bound-change
			// tracking switched off.
			this.inLayout = true;
			try
			{
				foreach (DictionaryEntry entry in dict)
				{
					((ScaleInfo)entry.Value).SetBounds((Control)entry.Key, container);
				}
			}
			finally
			{
				this.inLayout = false;
			}
		}

		/// <summary>
		/// Unhooks from the control events
		/// </summary>
		/// <param name="control"></param>
		protected override void OnUnbindControl(Control control)
		{
			control.LocationChanged -= new EventHandler(this.ControlBoundsChanged);
			control.SizeChanged -= new EventHandler(this.ControlBoundsChanged);
			base.OnUnbindControl(control);
		}

		/// <summary>
		/// Manually performs layout on all controls in all containers which have been
		/// bound at one point or another, matching scaling factors from the container
		/// when the controls were initialized.
		/// </summary>
		public void UpdateLayout()
		{
			if (!initializing)
			{
				foreach (Control container in ContainerControls)
				{
					UpdateLayout(container);
				}
			}
		}

		private void UpdateLayout(Control container)
		{
			if (!initializing)
			{
				IDictionary dict = GetControlSizes(container);

				// Cleared before rebuilding so that removed children do not keep stale entries.
				dict.Clear();
				foreach (Control child in container.Controls)
				{
					dict[child] = new ScaleInfo(child, container, ((ScaleItemProperties) GetItemProperties(child)).scale);
				}
			}
		}

		/// <summary>
		/// From ISupportInitialize, implemented so that we stop doing updates
		/// for all the controls whenever we are setting up the object.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			// While set, both layout and ratio capture are skipped, so designer-generated setup
			// does not record half-built positions.
			initializing = true;
		}

		/// <summary>
		/// From ISupportInitialize, implemented so that once we are done being
		/// set up, we immediately pick up and calculate offsets for all current
		/// controls previously bound in the new window.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			initializing = false;
			// Ratios are captured once, from the final initialized positions.
			UpdateLayout();
		}
	}
}
