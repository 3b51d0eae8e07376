#region using directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

#endregion using directives

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// This button allows for a different image for each state of the button
	/// </summary>
	public class ImageButton : System.Windows.Forms.Button
	{
		#region Fields

		#region Private Fields

		/// <summary>
		/// Represents if the mouse is currently over the button
		/// </summary>
		private bool m_mouseIn;
		/// <summary>
		/// Represents if the mouse is currently pressed down on the button
		/// </summary>
		private bool m_mouseDown;

		/// <summary>
		/// Represents the current state of the button
		/// </summary>
		private ButtonState m_buttonState = ButtonState.undefined; //internal button state container

		/// <summary>
		/// Determines how the image of this button should be displayed to the client
		/// </summary>
		private ImageDisplayOption m_imageDisplay;

		/// <summary>
		/// Represents the standard image (Normal State)
		/// </summary>
		private Image m_normalImage; //normal state image
		/// <summary>
		/// Represents the image when the button is disabled (Disabled State)
		/// </summary>
		private Image m_disabledImage; //disabled state image
		/// <summary>
		/// Represents the image when the mouse button is down on the button after is obtains focus(Down State)
		/// </summary>
		private Image m_downImage; //down state image
		/// <summary>
		/// Represents the image that shows when the mouse is over top of the buitton (MouseOver State)
		/// </summary>
		private Image m_mouseOverImage; //hover state image
		/// <summary>
		/// Represents the image shown when the button has focus (HasFocus State)
		/// </summary>
		private Image m_hasFocusImage; //focused state image

		#endregion Private Fields

		#region Required Designer variable

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion Required Designer variable

		#region Enumerations

		/// <summary>
		/// Represents the current state of the button (internal)
		/// </summary>
		private enum ButtonState
		{
			/// <summary>
			/// normal state
			/// </summary>
			Normal = 0,

			/// <summary>
			/// disabled state
			/// </summary>
			Disabled = 1,

			/// <summary>
			/// down state
			/// </summary>
			Down = 2,

			/// <summary>
			/// mouse over state
			/// </summary>
			MouseOver = 3,

			/// <summary>
			/// has focus state
			/// </summary>
			HasFocus = 4,

			/// <summary>
			/// undefined (can represent any state)
			/// </summary>
			undefined = 5
		}

		/// <summary>
		/// Determines how the client should display the assigned image
		/// </summary>
		public enum ImageDisplayOption
		{
			/// <summary>
			/// Display the image in up-left corner of the ImageButton
			/// </summary>
			TopLeft = 0,

			/// <summary>
			/// Place the image in the center of the ImageButton
			/// </summary>
			Center = 1,

			/// <summary>
			/// Stretch the image to fit the client size of the ImageButton
			/// </summary>
			StretchToFit = 2
		}

		#endregion Enumerations

		#endregion Fields

		#region Constructors/Destructors

		/// <summary>
		/// Represents a button with native support for multiple state images
		/// </summary>
		public ImageButton()
		{
			InitializeComponent();

			// UserPaint hands all drawing to OnPaint, AllPaintingInWmPaint with DoubleBuffer stops
			// flicker, and SupportsTransparentBackColor is required before BackColor can be set to
			// Transparent below.
			SetStyle(ControlStyles.ContainerControl |
				ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer,
				true);

			// Must follow SetStyle; setting Transparent without SupportsTransparentBackColor
			// throws.
			this.BackColor = System.Drawing.Color.Transparent;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Images are only released on an explicit Dispose, never from the finalizer path.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// The caller owns every state image, so the button only drops its references and
				// an image assigned here may be shared with other controls.
				if (m_normalImage != null)
				{
					m_normalImage = null;
				}

				if (m_disabledImage != null)
				{
					m_disabledImage = null;
				}

				if (m_downImage != null)
				{
					m_downImage = null;
				}

				if (m_mouseOverImage != null)
				{
					m_mouseOverImage = null;
				}

				if (m_hasFocusImage != null)
				{
					m_hasFocusImage = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion Constructors/Destructors

		#region Public Properties

		/// <summary>
		/// Represents the image to be used when the button is in its normal state
		/// </summary>
		[Category("Custom"),
		Description("The image for the Normal state.")]
		public System.Drawing.Image NormalImage
		{
			get
			{
				return m_normalImage;
			}
			set
			{
				// The old image is not disposed when replaced; the caller keeps ownership of it.
				m_normalImage = value;
				// Redraws so a change to the image for the current state shows at once.
				this.Invalidate();
			}
		}

		/// <summary>
		/// Represents the image to be used when the button is disabled
		/// </summary>
		[Category("Custom"),
		Description("The image for the Disabled state.")]
		public System.Drawing.Image DisabledImage
		{
			get
			{
				return m_disabledImage;
			}
			set
			{
				m_disabledImage = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Represents the image to be used when the button is down (after it obtains focus and mouse button is pressed down)
		/// </summary>
		[Category("Custom"),
		Description("The image for the Down state.")]
		public System.Drawing.Image DownImage
		{
			get
			{
				return m_downImage;
			}
			set
			{
				m_downImage = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Represents the image to be used when the mouse is over the button
		/// </summary>
		[Category("Custom"),
		Description("The image for the Mouse Over state.")]
		public System.Drawing.Image MouseOverImage
		{
			get
			{
				return m_mouseOverImage;
			}
			set
			{
				m_mouseOverImage = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Represents the image to be used when the button has focus
		/// </summary>
		[Category("Custom"),
		Description("The image for the Has Focus state.")]
		public System.Drawing.Image HasFocusImage
		{
			get
			{
				return m_hasFocusImage;
			}
			set
			{
				m_hasFocusImage = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Determines how the client should display the assigned image
		/// </summary>
		[Category("Custom"),
		Description("Determines how the image is displayed"),
		DefaultValue(ImageDisplayOption.TopLeft)]
		public ImageDisplayOption ImageDisplay
		{
			get { return m_imageDisplay; }
			// Unlike the image setters this does not invalidate, so the new layout shows only at
			// the next repaint.
			set { m_imageDisplay = value; }
		}

		#endregion Public Properties

		#region Overridden Methods

		//all of these are overriden to 'hook' external actions to the control (paint, event triggers, etc)


		/// <summary>
		/// Overridden OnPaint function to handle drawing the native Image for the different states
		/// </summary>
		/// <param name="e">PaintEventArgs</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Paints the background ourselves because UserPaint suppresses the base button
			// drawing, and a transparent back colour must be filled before the image.
			this.OnPaintBackground(e);
			//first let's start by getting the correct state
			ButtonState currentState = CurrentButtonState();
			//compare it to our current state
			if (currentState != m_buttonState)
			{
				//if it is different let us update the button image
				ChangeImage(currentState);
			}


			// Draws Button.Image, which ChangeImage has just pointed at one of the state images; a
			// state with no image set draws nothing.
			if (this.Image != null)
			{
				switch (m_imageDisplay)
				{
					case ImageDisplayOption.Center:
						// Centres by size difference, e.g. a 100x40 button and a 32x32 image give
						// x = 34, y = 4; an image larger than the button yields negative offsets
						// and is cropped evenly.
						int x = (Size.Width - this.Image.Width) / 2;
						int y = (Size.Height - this.Image.Height) / 2;

						e.Graphics.DrawImage(this.Image, x, y);
						break;
					case ImageDisplayOption.TopLeft:
						e.Graphics.DrawImage(this.Image, 0, 0);
						break;
					case ImageDisplayOption.StretchToFit:
						// Scales to the whole control size, ignoring the image's aspect ratio.
						e.Graphics.DrawImage(this.Image, 0, 0, Size.Width, Size.Height);
						break;
				}
			}
		}//function OnPaint(PaintEventArgs e)

		/// <summary>
		/// OnMouseEnter registered to determine if the mouse is inside the button or not
		/// mouseIn declared as true
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			// Each mouse handler only records a flag and invalidates; the visible state is worked
			// out again in OnPaint.
			m_mouseIn = true;
			Invalidate();
		}//function OnMouseEnter(EventArgs e)

		/// <summary>
		/// OnMouseLeave registered to determine if the mouse is inside the button or not
		/// mouseIn declared as false
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_mouseIn = false;
			Invalidate();
		}//function OnMouseLeave(EventArgs e)

		/// <summary>
		/// OnMouseDown registered to determine if the mouse button is pressed or not.
		/// mouseDown declared as true
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);
			m_mouseDown = true;
			Invalidate();
		}//function OnMouseDown(MouseEventArgs e)

		/// <summary>
		/// OnMouseUp registered to determine if the mouse button is pressed or not.
		/// mouseDown declared as false
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
			m_mouseDown = false;
			Invalidate();
		}//function OnMouseUp(MouseEventArgs e)

		/// <summary>
		/// OnMouseMove registered here to determine if the mouse is 'hovering' over the button or not.
		/// hover (mouseIn bool) declared true/false depending on the position of the mouse in reference to the current button
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Only tracked while pressed, so dragging out of a held button drops the Down look and
			// dragging back restores it.
			if (m_mouseDown)
			{
				// Bounds are inclusive of Width and Height, so the pixel one past the right or
				// bottom edge still counts as inside.
				bool inside = ((e.X >= 0 && e.X <= Width) && (e.Y >= 0 && e.Y <= Height));
				if (inside != m_mouseIn)
				{
					m_mouseIn = inside;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// OnEnter registered here to determine if the button has focus.  When focused display the Focused version of the button.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// Focus changes alter the HasFocus state, so a repaint is needed for it to show.
			this.Invalidate();
		}//protected override void OnEnter(EventArgs e)

		/// <summary>
		/// OnLeave registered here to determine if the button has focus. If the button does not have focus the normal version of the button is
		/// instead displayed.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			this.Invalidate();
		}//protected override void OnLeave(EventArgs e)

		#endregion Overridden Methods

		#region Private Methods

		/// <summary>
		/// Determines the current state of the button based on the properties of the button
		/// </summary>
		/// <returns></returns>
		private ButtonState CurrentButtonState()
		{
			// Checks run in priority order: Disabled, then Down, MouseOver, HasFocus, and Normal
			// if none apply.
			ButtonState currentState = ButtonState.Normal;

			//it's disabled... let's check for this first
			//nothing should override a disabled button
			if (!this.Enabled)
			{
				currentState = ButtonState.Disabled;
			}

			//it's down.. and the user is currently hovering it (this is calculated in the mosueMove event
			else if (m_mouseDown && m_mouseIn)
			{
				// Down needs the pointer inside as well, so holding the button with the pointer
				// outside shows Normal or HasFocus.
				currentState = ButtonState.Down;
			}

			//user is just hovering over the button, not clicking the button but the mouse just happens to be on top of it
			else if (m_mouseIn)
			{
				currentState = ButtonState.MouseOver;
			}

			//user is just has focus and is not clicking or hovering over the button, but it's higher than normal state
			//for cross compatiablity between a true button and this button
			else if (this.Focused)
			{
				currentState = ButtonState.HasFocus;
			}

			return currentState;
		}//function CurrentButtonState()

		/// <summary>
		/// Sets the current state of the Button based on the currentState property (as determined by the functions above)
		/// </summary>
		/// <param name="currentState">State of the button as a property.</param>
		private void ChangeImage(ButtonState currentState)
		{
			// The undefined value has no case, so the image is left unchanged for it.
			switch (currentState)
			{
				case ButtonState.Normal:
					// Assigning Button.Image triggers another repaint; the state check in OnPaint
					// stops this from looping.
					this.Image = m_normalImage;
					break;

				case ButtonState.Disabled:
					this.Image = m_disabledImage;
					break;

				case ButtonState.Down:
					this.Image = m_downImage;
					break;

				case ButtonState.MouseOver:
					this.Image = m_mouseOverImage;
					break;

				case ButtonState.HasFocus:
					this.Image = m_hasFocusImage;
					break;
			}
		}

		#endregion Private Methods
	}//class ImageButton
}//namespace Zenrovio.Shared.Controls.Widgets
