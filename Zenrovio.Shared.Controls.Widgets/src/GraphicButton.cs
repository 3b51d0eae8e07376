using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel.Design.Serialization;

namespace Zenrovio.Shared.Controls.Widgets
{
	#region GraphicButton Class

	///<summary>
	///A control like the button, but with graphics instead of standard button appearance.
	///</summary>
	///<overview>
	///<para>Derived from the Button Class, the GraphicButton is an advanced control for situations where changing the appearance of the button with a graphic would be desired.  The GraphicButton class allows the user to add more than one image to define the state of the button.  It also adds an overlay image so that additional graphics may be drawn on on the main button displayed.</para>
	///</overview>
	///<remarks>Normal FlatStyle will overwrite the user's definitions, so it should only be determined through a graphic.</remarks>
	[TypeConverterAttribute(typeof(GraphicButtonConverter))]
	public class GraphicButton : Button {
		#region Fields

		/// <summary>
		/// Fields are protected so GraphicToggleButton can reuse the down images for its active
		/// state.
		/// </summary>
		protected Image normalImage;	// The Normal Image.
		protected Image selectedImage;	// The Selected Image.
		protected Image mouseOverImage;	// The Mouse Over Image.
		protected Image mouseOverFocusedImage;	// The Mouse Over and Focused Image.
		protected Image downImage;	// The Down Image (also used as the Active Image for ToggleButton).
		protected Image downOverImage;	// The Down and Over Image (also used as the Active and Over Image for ToggleButton).
		protected Image downFocusedImage;	// The Down and Focused Image (also used as the Active and Focused Image for ToggleButton).
		protected Image downOverFocusedImage;	// The Down, Over and Focused Image (also used as the Active, Over and Focused Image for ToggleButton).
		protected Image disabledImage;	// The Disabled Image.

		/// <summary>
		/// Defaults to false, matching the DefaultValue(false) attribute on ScaleImage.
		/// </summary>
		private bool scaleImage;	// Whether to Scale the Images.
		private Image overlayImage;	// The Overlay Image.
		private bool containsMouse;	// Whether the Mouse is over the button.
		/// <summary>
		/// Tracks only the left button; other buttons never make the control look pushed.
		/// </summary>
		private bool isLeftMouseButtonDown;	// Whether the Mouse is Down.
		private bool isSpaceKeyDown;	// Whether the Space Bar is Down.
		/// <summary>
		/// mouseInside comes from each move event and is checked together with containsMouse, so
		/// IsPushed needs both.
		/// </summary>
		private bool mouseInside;	// Whether the Mouse Cursor is Inside the button.
		private Point overlayImageLocation = Point.Empty;	// The Location of the Overlay Image.
		private Size overlayImageSize = Size.Empty;	// The Size of the Overlay Image.

		#endregion

		#region Construction

		///<summary>
		///Default Constructor. Constructs a new GraphicButton Object.
		///</summary>
		public GraphicButton() {
			// enable custom painting of control, but maintain standard WinForm button painting
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

			// set the background color to transparent so that holes can be written in outside panels
			SetStyle(ControlStyles.Opaque, true);
			// Transparent BackColor is only accepted after SupportsTransparentBackColor is set, so
			// this order is required.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;

			// By default OnPaint calls OnPaintBackground itself, because with Opaque set the
			// framework skips the background pass.
			PaintOwnBackground = true;
		}
        #endregion



		#region Properties

		///<summary>
		///Gets or sets the image displayed when the button is enabled and/or other images are not set.
		///</summary>
		///<value>The NormalImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image displayed when the button is enabled and/or other images are not set")
		]
		public Image NormalImage {
			get {
				return normalImage;
			}

			set {
				if (normalImage != value) {
					normalImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the NormalImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the NormalImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeNormalImage() {
			return (normalImage != null);
		}

		///<summary>
		///Resets the NormalImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetNormalImage() {
			NormalImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the button has focus.
		///</summary>
		///<value>The SelectedImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image displayed when the button has focus")
		]
		public Image SelectedImage {
			// Fallback chain: SelectedImage returns NormalImage when unset, so the getter never
			// shows whether a selected image was assigned; code needing that must read the field.
			get {
				// if no "Selected" image, display the "Normal" image instead
				if (selectedImage != null) {
					return selectedImage;
				} else {
					return NormalImage;
				}
			}
			set {
				if (selectedImage != value) {
					selectedImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the SelectedImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the SelectedImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeSelectedImage() {
			return (selectedImage != null);
		}

		///<summary>
		///Resets the SelectedImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetSelectedImage() {
			SelectedImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the mouse is over the button.
		///</summary>
		///<value>The MouseOverImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image to use when the mouse is over the button")
		]
		public Image MouseOverImage {
			get {
				// if no "Mouse Over" image, display the default "Normal" image instead
				if (mouseOverImage != null) {
					return mouseOverImage;
				} else {
					return NormalImage;
				}
			}
			set {
				if (mouseOverImage != value) {
					mouseOverImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the MouseOverImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the MouseOverImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeMouseOverImage() {
			return (mouseOverImage != null);
		}

		///<summary>
		///Resets the MouseOverImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetMouseOverImage() {
			MouseOverImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the mouse is over the button and it has focus.
		///</summary>
		///<value>The MouseOverFocusedImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image to use when the mouse is over the button and it has focus")
		]
		public Image MouseOverFocusedImage {
			// Falls back to MouseOverImage, which in turn falls back to NormalImage.
			get {
				// if no "Mouse Over Focused" image, display the "Mouse Over" image instead
				if (mouseOverFocusedImage != null) {
					return mouseOverFocusedImage;
				} else {
					return MouseOverImage;
				}
			}
			set {
				if (mouseOverFocusedImage != value) {
					mouseOverFocusedImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the MouseOverFocusedImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the MouseOverFocusedImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeMouseOverFocusedImage() {
			return (mouseOverFocusedImage != null);
		}

		///<summary>
		///Resets the MouseOverFocusedImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetMouseOverFocusedImage() {
			MouseOverFocusedImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the button is toggled/down.
		///</summary>
		///<value>The DownImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image to use when the button is toggled")
		]
		public Image DownImage {
			get {
				// if no "Down" image, display the default "Normal" image instead
				if (downImage != null) {
					return downImage;
				} else {
					return NormalImage;
				}
			}
			set {
				if (downImage != value) {
					downImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the DownImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the DownImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeDownImage() {
			return (downImage != null);
		}

		///<summary>
		///Resets the DownImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetDownImage() {
			DownImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the button is toggled/down and the mouse is over it.
		///</summary>
		///<value>The DownOverImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image to use when the button is toggled and the mouse is over it")
		]
		public Image DownOverImage {
			get {
				// if no "Down Over" image, display the default "Down" image instead
				if (downOverImage != null) {
					return downOverImage;
				} else {
					return DownImage;
				}
			}
			set {
				if (downOverImage != value) {
					downOverImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the DownOverImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the DownOverImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeDownOverImage() {
			return (downOverImage != null);
		}

		///<summary>
		///Resets the DownOverImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetDownOverImage() {
			DownOverImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the button is toggled/down and it has focus.
		///</summary>
		///<value>The DownFocusedImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image to use when the button is toggled and it has focus")
		]
		public Image DownFocusedImage {
			get {
				// if no "Down Focused" image, display the default "Down" image instead
				if (downFocusedImage != null) {
					return downFocusedImage;
				} else {
					return DownImage;
				}
			}
			set {
				if (downFocusedImage != value) {
					downFocusedImage = value;
					Invalidate();
				}
			}
		}


		///<summary>
		///Returns true if the DownFocusedImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the DownFocusedImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeDownFocusedImage() {
			return (downFocusedImage != null);
		}

		///<summary>
		///Resets the DownFocusedImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetDownFocusedImage() {
			DownFocusedImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the button is toggled/down, the mouse is over it and it has focus.
		///</summary>
		///<value>The DownOverFocusedImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image to use when the button is toggled and it has focus")
		]
		public Image DownOverFocusedImage {
			// Falls back to DownOverImage, then DownImage, then NormalImage.
			get {
				// if no "Down Over Focused" image, display the default "Down Over" image instead
				if (downOverFocusedImage != null) {
					return downOverFocusedImage;
				} else {
					return DownOverImage;
				}
			}
			set {
				if (downOverFocusedImage != value) {
					downOverFocusedImage = value;
					Invalidate();
				}
			}
		}


		///<summary>
		///Returns true if the DownOverFocusedImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the DownOverFocusedImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeDownOverFocusedImage() {
			return (downOverFocusedImage != null);
		}

		///<summary>
		///Resets the DownOverFocusedImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetDownOverFocusedImage() {
			DownOverFocusedImage = null;
		}

		///<summary>
		///Gets or sets the image displayed when the button is disabled.
		///</summary>
		///<value>The DisabledImage of the GraphicButton.</value>
		[
		Category("Graphic Button"),
		Description("The image to use when the button is disabled")
		]
		public Image DisabledImage {
			get {
				// if no disabled image, display the default "Normal" image.
				if (disabledImage != null) {
					return disabledImage;
				} else {
					return NormalImage;
				}
			}
			set {
				if (disabledImage != value) {
					disabledImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the DisabledImage property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the DisabledImage should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeDisabledImage() {
			return (disabledImage != null);
		}

		///<summary>
		///Resets the DisabledImage property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetDisabledImage() {
			DisabledImage = null;
		}

		///<summary>
		///Gets or sets whether the button can receive focus or not.
		///</summary>
		///<value>True if it can receive focus, otherwise false.</value>
		[
		Category("Graphic Button"),
		Description("Whether the button can receive focus or not")
		]
		public bool Selectable {
			get {
				// Reads the control style directly, so GraphicButtonNonSelectable's constructor
				// setting is reflected here.
				return GetStyle(ControlStyles.Selectable);
			}
			set {
				// enable toggle for button selectability
				SetStyle(ControlStyles.Selectable, value);
			}
		}

		///<summary>
		///Gets or sets whether or not the image should be scaled if it isn't the same size as the button.
		///</summary>
		///<value>True if images should be scaled, otherwise false.</value>
		[
		Category("Graphic Button"),
		Description("Whether or not the image should be scaled if it isn't the same size as the button"),
		DefaultValue(false)
		]
		public bool ScaleImage {
			get {
				return scaleImage;
			}
			set {
				if (scaleImage != value) {
					scaleImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Gets or sets an overlay image on top of the button.
		///</summary>
		///<value>The image to overlay on top of the button.</value>
		[
		Category("Graphic Button"),
		Description("The image to overlay on top of the button"),
		DefaultValue((string)null)
		]
		public Image OverlayImage {
			get {
				return overlayImage;
			}
			set {
				if (overlayImage != value) {
					overlayImage = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Gets or sets the location of the Overlay Image.
		///</summary>
		///<value>Where to position the Overlay Image on top of the button.</value>
		[
		Category("Graphic Button"),
		Description("Where to position the OverlayImage on top of the button")
		]
		public Point OverlayImageLocation {
			get {
				return overlayImageLocation;
			}
			set {
				if (overlayImageLocation != value) {
					overlayImageLocation = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the OverlayImageLocation property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the OverlayImageLocation should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeOverlayImageLocation() {
			// Point.Empty is (0,0), so an overlay placed at the top-left corner counts as unset
			// and is neither serialized nor drawn.
			return (OverlayImageLocation != Point.Empty);
		}

		///<summary>
		///Resets the OverlayImageLocation property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetOverlayImageLocation() {
			OverlayImageLocation = Point.Empty;
		}

		///<summary>
		///Gets or sets the size of the Overlay Image.
		///</summary>
		///<value>How big the Overlay Image should be on top of the button.</value>
		[
		Category("Graphic Button"),
		Description("How big the OverlayImage should be on top of the button")
		]
		public Size OverlayImageSize {
			get {
				return overlayImageSize;
			}
			set {
				if (overlayImageSize != value) {
					overlayImageSize = value;
					Invalidate();
				}
			}
		}

		///<summary>
		///Returns true if the OverlayImageSize property value should be serialized.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<returns>True if the OverlayImageSize should be serialized, otherwise false.</returns>
		protected bool ShouldSerializeOverlayImageSize() {
			return (OverlayImageSize != Size.Empty);
		}

		///<summary>
		///Resets the OverlayImageSize property to its default value.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		protected void ResetOverlayImageSize() {
			OverlayImageSize = Size.Empty;
		}



		///<summary>
		///Gets or sets a value indicating whether the GraphicButton should draw its own Background.
		///</summary>
		///<value>A value indicating whether the GraphicButton should draw its own Background.</value>
		public bool PaintOwnBackground {
			get;
			set;
		}
        #endregion



		#region Events

		///<summary>
		///Occurs when the background of the GraphicButton is painted.
		///</summary>
		public event PaintEventHandler BackgroundPaint;

		#endregion

		#region Hidden Properties (unavailable)

		///<summary>
		///Gets or sets the image that is displayed on the button control. This is unavailable.
		///</summary>
		///<value>This is unavailable.</value>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new Image Image {
			get {
				return base.Image;
			}
			set{
				base.Image = value;
			}
		}

		///<summary>
		///Gets or sets the flat style appearance of the control. This is unavailable.
		///</summary>
		///<value>This is unavailable.</value>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new FlatStyle FlatStyle {
			get {
				return base.FlatStyle;
			}
			set{
				base.FlatStyle = value;
			}
		}

		///<summary>
		///Gets or sets the image list that contains the image displayed on a button control. This is unavailable.
		///</summary>
		///<value>This is unavailable.</value>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new ImageList ImageList {
			get {
				return base.ImageList;
			}
			set{
				base.ImageList = value;
			}
		}

		///<summary>
		///Gets or sets the index value of the image that is displayed on the button control. This is unavailable.
		///</summary>
		///<value>This is unavailable.</value>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new int ImageIndex {
			get {
				return base.ImageIndex;
			}
			set{
				base.ImageIndex = value;
			}
		}

		///<summary>
		///Gets or sets the background image displayed in the control. This is unavailable.
		///</summary>
		///<value>This is unavailable.</value>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new Image BackgroundImage {
			get {
				return base.BackgroundImage;
			}
			set{
				base.BackgroundImage = value;
			}
		}
		#endregion


		#region Protected Properties

		///<summary>
		///Gets whether the mouse cursor is on the GraphicButton or not.
		///</summary>
		///<value>True if the mouse cursor is on the GraphicButton, otherwise false.</value>
		protected bool ContainsMouse {
			get {
				return containsMouse;
			}
		}

		///<summary>
		///Gets whether the left mouse button is down or not.
		///</summary>
		///<value>True if the left mouse button is down, otherwise false.</value>
		protected bool IsLeftMouseButtonDown {
			get {
				return isLeftMouseButtonDown;
			}
		}

		///<summary>
		///Returns true if the GraphicButton appears pushed, otherwise false.
		///</summary>
		///<returns>True if the GraphicButton appears pushed, otherwise false.</returns>
		protected bool IsPushed {
			get {
				// Pushed by mouse only while the left button is held and the pointer is still over
				// the button; pressing Space counts on its own.
				return ((mouseInside && containsMouse && isLeftMouseButtonDown) || isSpaceKeyDown);
			}
		}

		///<summary>
		///Gets the image that should be displayed on the GraphicButton based on the user's current action.
		///</summary>
		///<value>The image that should be displayed on the GraphicButton based on the user's current action.</value>
		protected virtual Image ButtonStateImage {
			get {
				// if button is disabled
				if (!Enabled) {
					return DisabledImage;
				}

				// if button is pushed
				if (IsPushed) {
					// The pushed state shows the most specific down image; through the fallback
					// chain this ends at DownImage or NormalImage when fewer images are set.
					return DownOverFocusedImage;
				}

				// if mouse is over button
				if (ContainsMouse) {
					// if button has focus
					if (Focused) {
						return MouseOverFocusedImage;
					} else {
						return MouseOverImage;
					}
				}

				// if button has focus
				if (Focused) {
					return SelectedImage;
				}

				// otherwise, button is normal
				return NormalImage;
			}
		}


		#endregion



		#region Overrides

		///<summary>
		///Raises the Paint event.
		///</summary>
		///<param name="e">A PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e) {
			// Background goes first, then BackgroundPaint handlers, then the state image, text,
			// focus rectangle and overlay, so later layers draw over earlier ones.
			if (PaintOwnBackground) {
				OnPaintBackground(e);
			}

			if (BackgroundPaint != null) {
				BackgroundPaint(this, e);
			}

			Image image = ButtonStateImage;

			if (image != null) {
				// Scaled images stretch to the full control size; unscaled ones are drawn at their
				// own size from the top-left, cropped if larger than the button.
				if (ScaleImage) {
					e.Graphics.DrawImage(
					  image,
					  0,
					  0,
					  Width,
					  Height);
				} else {
					e.Graphics.DrawImage(
					  image,
					  0,
					  0,
					  image.Size.Width,
					  image.Size.Height);
				}
			}

			using(StringFormat sf = new StringFormat()) {
                // Text is always drawn in SystemColors.ControlText; ForeColor is not used.
                using(Brush textBrush = new SolidBrush(SystemColors.ControlText)) {
				    // Every ContentAlignment value has a case, so the StringFormat is always set
				    // explicitly.
				    switch (TextAlign) {
				        case ContentAlignment.MiddleLeft:
				            sf.Alignment = StringAlignment.Near;
				            sf.LineAlignment = StringAlignment.Center;
					    break;

				        case ContentAlignment.MiddleRight:
				            sf.Alignment = StringAlignment.Far;
				            sf.LineAlignment = StringAlignment.Center;
					    break;

				        case ContentAlignment.MiddleCenter:
				            sf.Alignment = StringAlignment.Center;
				            sf.LineAlignment = StringAlignment.Center;
					    break;

				    case ContentAlignment.TopLeft:
					    sf.Alignment = StringAlignment.Near;
					    sf.LineAlignment = StringAlignment.Near;
					    break;

				    case ContentAlignment.TopRight:
					    sf.Alignment = StringAlignment.Far;
					    sf.LineAlignment = StringAlignment.Near;
					    break;

				    case ContentAlignment.TopCenter:
					    sf.Alignment = StringAlignment.Center;
					    sf.LineAlignment = StringAlignment.Near;
					    break;

				    case ContentAlignment.BottomLeft:
					    sf.Alignment = StringAlignment.Near;
					    sf.LineAlignment = StringAlignment.Far;
					    break;

				    case ContentAlignment.BottomRight:
					    sf.Alignment = StringAlignment.Far;
					    sf.LineAlignment = StringAlignment.Far;
					    break;

				    case ContentAlignment.BottomCenter:
					    sf.Alignment = StringAlignment.Center;
					    sf.LineAlignment = StringAlignment.Far;
					    break;
				}

				e.Graphics.DrawString(
					Text,
				    Font,
				    textBrush,
				    ClientRectangle,
				    sf);
                }
			}

			// The focus rectangle is drawn only when no SelectedImage field is set, inset 4 pixels
			// on each side; a 60x30 button gets a 52x22 rectangle at (4,4).
			if (Focused && (selectedImage == null)) {
				ControlPaint.DrawFocusRectangle(
					e.Graphics,
					new Rectangle(
						4,
						4,
						Size.Width - 8,
						Size.Height - 8));
			}

			// The overlay needs an image, a non-(0,0) location and a non-empty size; any one
			// missing suppresses it.
			if (OverlayImage != null && OverlayImageLocation != Point.Empty && OverlayImageSize != Size.Empty) {
				e.Graphics.DrawImage(OverlayImage, new Rectangle(OverlayImageLocation, OverlayImageSize));
			}
		}

		///<summary>
		///Raises the MouseEnter event.
		///</summary>
		///<param name="e">An EventArgs that contains the event data.</param>
		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter ( e );

			containsMouse = true;
			Invalidate();
		}

		///<summary>
		///Raises the MouseLeave event.
		///</summary>
		///<param name="e">An EventArgs that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave ( e );

			containsMouse = false;
			Invalidate();
		}

		///<summary>
		///Raises the MouseMove event.
		///</summary>
		///<param name="e">A MouseEventArgs that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove ( e );

			// Updated on every move so a press dragged off the button stops looking pushed.
			mouseInside = ClientRectangle.Contains(e.X, e.Y);
		}

		///<summary>
		///Raises the MouseDown event.
		///</summary>
		///<param name="e">A MouseEventArgs that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown ( e );

			if (e.Button == MouseButtons.Left) {
				isLeftMouseButtonDown = true;
			}

			Invalidate();
		}

		///<summary>
		///Raises the MouseUp event.
		///</summary>
		///<param name="e">A MouseEventArgs that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Left) {
				isLeftMouseButtonDown = false;
			}

			Invalidate();
		}

		///<summary>
		///Raises the KeyDown event.
		///</summary>
		///<param name="e">A KeyEventArgs that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);

			// KeyData must equal Space exactly, so Space with a modifier held does not push the
			// button.
			if (e.KeyData == Keys.Space) {
				isSpaceKeyDown = true;
			}

			Invalidate();
		}

		///<summary>
		///Raises the KeyUp event.
		///</summary>
		///<param name="e">A KeyEventArgs that contains the event data.</param>
		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp(e);

			if (e.KeyData == Keys.Space) {
				isSpaceKeyDown = false;
			}

			Invalidate();
		}


		///<summary>
		///Raises the GotFocus event.
		///</summary>
		///<param name="e">An EventArgs that contains the event data.</param>
		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);

			Invalidate();
		}

		///<summary>
		///Raises the LostFocus event.
		///</summary>
		///<param name="e">An EventArgs that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);

			Invalidate();
		}

		///<summary>
		///Disposes the GraphicButton Object.
		///</summary>
		///<param name="disposing">True if it is disposing, otherwise false.</param>
		protected override void Dispose(bool disposing) {
			// Disposes through the property getters, and unset images fall back to NormalImage, so
			// the same Image can be disposed more than once here. Any image shared with other
			// controls is disposed too.
			if (disposing) {
				if (NormalImage != null) {
					NormalImage.Dispose();
				}

				if (SelectedImage != null) {
					SelectedImage.Dispose();
				}

				if (MouseOverImage != null) {
					MouseOverImage.Dispose();
				}

				if (MouseOverFocusedImage != null) {
					MouseOverFocusedImage.Dispose();
				}

				if (DownImage != null) {
					DownImage.Dispose();
				}

				if (DownOverImage != null) {
					DownOverImage.Dispose();
				}

				if (DownFocusedImage != null) {
					DownFocusedImage.Dispose();
				}

				if (DownOverFocusedImage != null) {
					DownOverFocusedImage.Dispose();
				}

				if (DisabledImage != null) {
					DisabledImage.Dispose();
				}

				if (OverlayImage != null) {
					OverlayImage.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion
	}
	#endregion






	#region GraphicButtonConverter Class

	///<summary>
	///A Type Converter for the GraphicButton.
	///</summary>
	///<remarks>This type supports the .NET Framework infrastructure and is not intended to be used directly from your code.</remarks>
	public class GraphicButtonConverter : TypeConverter {
		///<summary>
		///Gets a value indicating whether the GraphicButton object supports properties. This method always returns true.
		///</summary>
		///<param name="context">(not supported)</param>
		///<returns>This method always returns true.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		///<summary>
		///Returns the properties of the GraphicButton, sorted.
		///</summary>
		///<param name="context">(not supported)</param>
		///<param name="value">The GraphicButton object to retrieve properties for.</param>
		///<param name="attributes">An array of attributes to use as a filter (not supported).</param>
		///<returns>The properties of the GraphicButton, sorted.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			// Fixes the property grid order to this list; base Button properties follow them.
			return TypeDescriptor.GetProperties(value, attributes).Sort(
				new string[] {
					 "NormalImage",
					 "SelectedImage",
					 "MouseOverImage",
					 "MouseOverFocusedImage",
					 "DownImage",
					 "DownOverImage",
					 "DownFocusedImage",
					 "DownOverFocusedImage",
					 "DisabledImage",
					 "Selectable",
					 "ScaleImage",
					 "OverlayImage",
					 "OverlayImageLocation",
					 "OverlayImageSize"
				}
			);
		}
	}
	#endregion
}
