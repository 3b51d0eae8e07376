using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// Allows a container Control to automatically layout its child
	/// Controls according to a layout algorithm. To use this component,
	/// drop it on a surface and call one of the <c>Set</c> methods to specify
	/// the algorithm for the container. <c>LayoutEngine</c> sets up the environment
	/// to automatically layout controls when necessary.
	/// </summary>
	[ProvideProperty("Enabled", typeof(Control))]
	public class LayoutEngine : Component, IExtenderProvider
	{
		/// <summary>
		/// Container set may properties..
		/// </summary>
		protected class ContainerProperties
		{
			internal bool enabled = false;
		}

		/// <summary>
		/// Item set may properties..
		/// </summary>
		protected class ItemProperties
		{
		}

		/// <summary>
		/// Keyed by control instance; entries are created on first lookup and never removed, so a
		/// property object outlives unbinding and keeps its control reachable.
		/// </summary>
		IDictionary itemProperties = new Hashtable();
		IDictionary containerProperties = new Hashtable();
		/// <summary>
		/// Used as a set: a key means the Layout handler is attached. This guards against
		/// subscribing twice to the same container.
		/// </summary>
		IDictionary listeningTo = new Hashtable();

		/// <summary>
		///  <c>LayoutEngine</c> must be initialized; this constructor attaches to no container.
		/// </summary>
		protected LayoutEngine() : this(null)
		{
		}

		/// <summary>
		/// <c>LayoutEngine</c> must be initialized; this is the initializing constructor.
		/// </summary>
		/// <param name="container">Container to use</param>
		protected LayoutEngine(IContainer container)
		{
			// A null container is allowed so the engine can be created outside a designer
			// container; it then is not disposed along with one.
			if (container != null)
			{
				container.Add(this);
			}
		}

		/// <summary>
		/// Enumerates all containers.
		/// </summary>
		protected System.Collections.IEnumerable ContainerControls
		{
			get
			{
				return containerProperties.Keys;
			}
		}

		/// <summary>
		/// Enumerates all control items.
		/// </summary>
		protected System.Collections.IEnumerable ItemControls
		{
			get
			{
				return itemProperties.Keys;
			}
		}

		/// <summary>
		/// Gets whether or not custom layout is enabled for this control.  When <c>true</c>,
		/// custom layout code will be performed whenever the parent's PerformLayout method is called.
		/// </summary>
		/// <param name="container">Container to get</param>
		/// <returns><c>true</c> if enabled.</returns>
		[
		Category("Layout Container"),
		Description("When enabled, custom layout will be performed to the children of this container."),
		DefaultValue(false)
		]
		public bool GetEnabled(Control container)
		{
			// Asking about an unknown container creates its default properties as a side effect,
			// so a getter also populates the table.
			return ((ContainerProperties) GetContainerProperties(container)).enabled;
		}

		/// <summary>
		/// Sets whether or not custom layout is enabled for this control.  When <c>true</c>,
		/// custom layout code will be performed whenever the parent's PerformLayout method is called.
		/// </summary>
		/// <param name="container">Container to set</param>
		/// <param name="value">Enabled status</param>
		public void SetEnabled(Control container, bool value)
		{
			((ContainerProperties) GetContainerProperties(container)).enabled = value;
			// Enabling binds first and then forces layout, so the first pass already runs through
			// OnContainerLayout with enabled set.
			if (value)
			{
				BindContainerLayout(container);

				//
				// When something is turned on, we need to refresh its contents.
				//
				container.PerformLayout();
			}
			else
			{
				UnbindContainerLayout(container);
			}
		}

		private void BindContainerLayout(Control container)
		{
			// Binding is idempotent; a second enable on the same container does not attach a
			// second Layout handler.
			if (container != null && !listeningTo.Contains(container))
			{
				listeningTo[container] = null;
				container.Layout += new LayoutEventHandler(OnContainerLayout);
				// Runs once per container, after the Layout handler is attached, so subclasses
				// hook child events only for tracked containers.
				OnBindContainer(container);
			}
		}

		private void BindControl(Control control)
		{
			OnBindControl(control);
		}

		/// <summary>
		/// A virtual function which determines if this extender provider can extend the given component.
		/// </summary>
		/// <param name="control">The control</param>
		/// <returns><c>true</c> if the <c>LayoutEngine</c> can extend this control.</returns>
		protected virtual bool CanExtendControl(Control control)
		{
			return true;
		}

		private void ControlsAddedToContainer(object sender, ControlEventArgs e)
		{
			BindControl(e.Control);
		}

		private void ControlsRemovedToContainer(object sender, ControlEventArgs e)
		{
			UnbindControl(e.Control);
		}

		/// <summary>
		/// Virtual method you can override to create your own set of properties.
		/// Return a class which contains the information you need to have stored for the control..
		/// </summary>
		/// <param name="container">Container</param>
		/// <returns>A set of properties for this container</returns>
		protected virtual ContainerProperties CreateContainerProperties(Control container)
		{
			return new ContainerProperties();
		}

		/// <summary>
		/// Virtual method you can override to create your own set of properties.
		/// Return a class which contains the information you need to have stored for the control.
		/// </summary>
		/// <param name="control">Control</param>
		/// <returns>A set of properties for this control.</returns>
		protected virtual ItemProperties CreateItemProperties(Control control)
		{
			return new ItemProperties();
		}

		/// <summary>
		/// Normal Control Dispose code.
		/// </summary>
		/// <param name="disposing">Set this to <c>true</c> to actually dispose this extender.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhooks every container still bound so the disposed engine is not called back
				// from controls that live on.
				foreach (Control c in listeningTo.Keys)
				{
					OnUnbindContainer(c);
					c.Layout -= new LayoutEventHandler(OnContainerLayout);
				}
				// Cleared after the loop, since removing keys while enumerating the Hashtable
				// would throw.
				listeningTo.Clear(); 
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns the set of properties for the container in question..
		/// </summary>
		/// <param name="container">Container to get properties of</param>
		/// <returns>The properties of the container</returns>
		protected object GetContainerProperties(Control container)
		{

			// Hashtable returns null for a missing key, which is what triggers lazy creation here.
			object props = containerProperties[container];
			if (props == null)
			{
				props = CreateContainerProperties(container);
				containerProperties[container] = props;
			}
			return props;
		}

		/// <summary>
		/// Returns the set of properties for this item.
		/// </summary>
		/// <param name="control">The item</param>
		/// <returns>Its properties</returns>
		protected object GetItemProperties(Control control)
		{
			object props = itemProperties[control];
			if (props == null)
			{
				props = CreateItemProperties(control);
				itemProperties[control] = props;
			}
			return props;
		}

		/// <summary>
		/// Virtual method you can override to hook onto the event handlers for the control.
		/// This is called the first time a container is bound.
		/// </summary>
		/// <param name="container">Container being bound</param>
		protected virtual void OnBindContainer(Control container)
		{
			container.ControlAdded += new ControlEventHandler(ControlsAddedToContainer);
			container.ControlRemoved += new ControlEventHandler(ControlsRemovedToContainer);
			// Children already present when the container is bound never raise ControlAdded, so
			// they are bound here explicitly.
			foreach (Control c in container.Controls)
			{
				BindControl(c);
			}
		}

		/// <summary>
		/// Virtual method you can override to hook onto the event handlers for the control.
		/// This is called the first time an item is bound.
		/// </summary>
		/// <param name="control">Control being bound</param>
		protected virtual void OnBindControl(Control control)
		{
		}

		private void OnContainerLayout(object sender, LayoutEventArgs e)
		{
			// The Layout handler stays attached only while enabled, but the flag is checked again
			// so a subclass call path cannot lay out a disabled container.
			if (((ContainerProperties)GetContainerProperties((Control)sender)).enabled)
			{
				OnLayout(sender, e);
			}
		}

		/// <summary>
		/// Virtual method you can override to hook onto the event handlers for the control.
		/// This is called the whenever a container is about to recalc its layout..
		/// </summary>
		/// <param name="sender">Sender of the event</param>
		/// <param name="e">Arguments information</param>
		protected virtual void OnLayout(object sender, LayoutEventArgs e)
		{
		}

		/// <summary>
		/// Virtual method you can override to unhook onto the event handlers for the control.
		/// This is called whenever a container is being unbound.
		/// </summary>
		/// <param name="container">Container</param>
		protected virtual void OnUnbindContainer(Control container)
		{
			container.ControlAdded -= new ControlEventHandler(ControlsAddedToContainer);
			container.ControlRemoved -= new ControlEventHandler(ControlsRemovedToContainer);
			foreach (Control c in container.Controls)
			{
				UnbindControl(c);
			}
		}

		/// <summary>
		/// Virtual method you can override to unhook onto the event handlers for the control.
		/// This is called whenever a control is being unbound.
		/// </summary>
		/// <param name="control">Control</param>
		protected virtual void OnUnbindControl(Control control)
		{
		}

		private void UnbindContainerLayout(Control container)
		{
			// Order matters: child handlers are detached before the container is dropped from the
			// set and its Layout handler removed.
			if (container != null && listeningTo.Contains(container))
			{
				OnUnbindContainer(container);
				listeningTo.Remove(container);
				container.Layout -= new LayoutEventHandler(OnContainerLayout);
			}
		}

		private void UnbindControl(Control control)
		{
			OnUnbindControl(control);
		}

		/// <summary>
		/// This functions allows hosting parent windows to query whether they may use this control.
		/// </summary>
		/// <param name="target">Object in question</param>
		/// <returns><c>true</c> if it may be used.</returns>
		bool IExtenderProvider.CanExtend(object target)
		{
			Control control = target as Control;
			// Non-controls cannot be extended, regardless of what a subclass override returns.
			return (control != null) && this.CanExtendControl(control);
		}
	}
}
