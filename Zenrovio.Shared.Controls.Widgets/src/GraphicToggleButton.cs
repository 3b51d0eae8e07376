using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Zenrovio.Shared.Controls.Widgets
{
	///<summary>
	///A toggle button that changes states.
	///</summary>
	///<overview>
	///<para>Derived from the GraphicButton Class, the GraphicToggleButton Class is a toggle button that changes states.  A standard button can be pushed in and clicked again to pop it back out; this is because it doesn't remember its state - it is either active/pushed or not pushed/inactive.</para>
	///<para>The ToggleButton class subclasses the regular button and remembers whether it has been clicked or not, in which case it displays a different appearance.  This can be used to emulate radio buttons, where only one button in the bunch can be on at any time.</para>
	///<para>To work with ToggleButton's, you can first invoke the SetInactive() method which will set them all to a non-pushed state.  Then, to figure out which one has been pushed, look at the Active property, or write an event handler that is linked to the Toggled event.</para>
	///</overview>
	public class GraphicToggleButton : GraphicButton
	{
		#region Constants

		/// <summary>
		/// Used as AccessibleDescription so screen readers can report the toggle state.
		/// </summary>
		private const string pressed = "Pressed";
		private const string notPressed = "NotPressed";

		#endregion

		#region Fields

		private bool active;	// Whether the Button is Active.

		#endregion

		#region Constructors

		///<summary>
		///Default Constructor. Constructs a new GraphicToggleButton Object.
		///</summary>
		public GraphicToggleButton() : base ()
		{
			// active is always false at construction, so this always sets the not-pressed
			// description.
			if (active)
			{
				// Accessible description for currently pressed
				AccessibleDescription = pressed;
			}
			else
			{
				// Accessible description for not currently pressed
				AccessibleDescription = notPressed;
			}
		}
		#endregion

		#region Events

		///<summary>
		///Occurs when the control is toggled from Active to Inactive and vice-versa.
		///</summary>
		[Category("Graphic Button"), Description("Occurs when the control is toggled from Active to Inactive and vice-versa")]
		public event EventHandler Toggled;

		///<summary>
		///Raises the Toggled event.
		///</summary>
		///<param name="e">The EventArgs for the event.</param>
		protected virtual void OnToggled(EventArgs e)
		{
			if (Toggled != null)
			{
				// Always passes EventArgs.Empty, ignoring the e argument.
				Toggled(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Properties

		///<summary>
		///Gets or sets whether the GraphicToggleButton is Active.
		///</summary>
		///<value>True if the GraphicToggleButton is Active, otherwise false.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				// Setting the same value again raises no Toggled event and does not repaint.
				if (active != value)
				{
					active = value;

					if (active)
					{
						// Accessible description for currently pressed
						AccessibleDescription = pressed;
					}
					else
					{
						// Accessible description for not currently pressed
						AccessibleDescription = notPressed;
					}

					OnToggled(EventArgs.Empty);
					Invalidate();
				}
			}
		}

		///<summary>
		///Sets the GraphicToggleButton to be inactive.
		///</summary>
		public void SetInactive()
		{
			// Writes the field directly, so Toggled is not raised; this lets a group be reset
			// without firing handlers.
			active = false;

			// Accessible description for not currently pressed
			AccessibleDescription = notPressed;

			Invalidate();
		}
		#endregion

		#region Overrides

		///<summary>
		///Raises the Click event.
		///</summary>
		///<param name="e">An EventArgs that contains the event data.</param>
		protected override void OnClick(EventArgs e)
		{
			// The state flips before Click handlers run, so they already see the new Active value.
			Active = !Active;
			base.OnClick (e);
		}
		#endregion

		#region Protected

		///<summary>
		///Gets the image that should be displayed on the GraphicButton based on the user's current action.
		///</summary>
		///<value>The image that should be displayed on the GraphicButton based on the user's current action.</value>
		protected override Image ButtonStateImage
		{
			get
			{
				// if button is disabled
				if (!Enabled)
				{
					return DisabledImage;
				}

				// if button is pushed
				if (IsPushed)
				{
					// Holding the button down always shows the down-over-focused image, whether
					// active or not.
					return DownOverFocusedImage;
				}

				// if button is active
				if (Active)
				{
					// if mouse is over button
					if (ContainsMouse)
					{
						// if button has focus
						if (Focused)
						{
							return DownOverFocusedImage;
						}
						else
						{
							return DownOverImage;
						}
					}
					else
					{
						// if button has focus
						if (Focused)
						{
							return DownFocusedImage;
						}
						else
						{
							return DownImage;
						}
					}
				}

				// if mouse is over button
				if (ContainsMouse)
				{
					// if button has focus
					if (Focused)
					{
						return MouseOverFocusedImage;
					}
					else
					{
						return MouseOverImage;
					}
				}

				// if button has focus
				if (Focused)
				{
					return SelectedImage;
				}

				// otherwise, button is normal
				return NormalImage;
			}
		}
		#endregion
	}
}
