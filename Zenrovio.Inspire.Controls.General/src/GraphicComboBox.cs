/*
 * Draws a drop-down list control whose closed face is an image strip (a left cap, a tiled middle
 * and a right cap) with a label string painted over it, and whose list entries are owner-drawn
 * with configurable colors, alignment and text rendering. The mouse and focus overrides keep the
 * mouseIsOver and mouseIsDown flags current, and each change invalidates the control so OnPaint
 * runs DrawGraphic, which asks GetLeftMiddleRightImages for the image set that matches the current
 * state. Setters for the label text, label font, label hint, minimum width, padding, full-image
 * mode and the Normal images call RecalculateLabelSize, which resizes the control and sends a
 * message to its own window handle. The eighteen default images are loaded once by the static
 * constructor and shared by every instance, and the designer ShouldSerialize helpers compare
 * against them by reference.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Zenrovio.Framework.Logging;
using Zenrovio.Shared.Controls.Widgets.AccessibilityObjects;

#endregion

namespace Zenrovio.Inspire.Controls.General
{
	/// <summary>
	/// Builds on AutomationAccessibleControl and uses its combo-box members (Items, ItemHeight,
	/// DrawMode, DropDownStyle and the drop-down, draw and measure hooks); the closed face is
	/// painted entirely by DrawGraphic.
	/// </summary>
	[Designer(typeof(GraphicComboBoxDesigner))]
	[TypeConverter(typeof(GraphicComboBoxTypeConverter))]
	public class GraphicComboBox : AutomationAccessibleControl
	{
		#region Event Members

		/// <summary>
		/// Raised by DrawComboBoxItem only when the item being drawn is selected and focused while
		/// the list is open, so it fires each time the highlighted entry is redrawn in that state.
		/// </summary>
		public event EventHandler ListBoxDrawSelectedItem;

		#endregion

		#region Event Handler Methods

		/// <summary>
		/// The null check covers the case where no handler is attached, in which the event delegate
		/// is null.
		/// </summary>
		protected virtual void OnListBoxDrawSelectedItem(EventArgs e)
		{
			if (ListBoxDrawSelectedItem != null)
				ListBoxDrawSelectedItem(this, e);
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Starts at "Label", the same as the DefaultValue on LabelText, so an unchanged label is
		/// not written by the designer.
		/// </summary>
		private string labelText = "Label";
		/// <summary>
		/// Each instance gets its own Font object; ShouldSerializeLabelFont compares by value
		/// against a fresh default, not by reference.
		/// </summary>
		private Font labelFont = CreateDefaultLabelFont();
		private Color labelColor = SystemColors.ControlText;
		private Color labelDownOverColor = SystemColors.ControlText;
		private Color labelDisabledColor = SystemColors.GrayText;
		private StringAlignment labelAlignment = StringAlignment.Center;
		/// <summary>
		/// Pixels from the left edge for Near alignment, or from the right edge for Far alignment;
		/// Center ignores it.
		/// </summary>
		private int labelIndentation;
		private TextRenderingHint labelTextRenderingHint = TextRenderingHint.AntiAlias;
		/// <summary>
		/// Lower bound on the width computed in RecalculateLabelSize when the three-part strip is
		/// used.
		/// </summary>
		private int minimumWidth = 150;
		/// <summary>
		/// Subtracted from the height when the label is centered vertically and added to the value
		/// sent in RecalculateLabelSize.
		/// </summary>
		private int padding;
		/// <summary>
		/// When true, only the middle image is drawn, at its own size, and it alone sets the
		/// control width and item height.
		/// </summary>
		private bool useMiddleImageAsFullImage;
		/// <summary>
		/// The instance image fields start by referencing the shared static defaults; the static
		/// constructor has already filled these before any instance field initializer runs.
		/// </summary>
		private Image normalLeftImage = normalLeftImageDefault;
		private Image normalMiddleImage = normalMiddleImageDefault;
		private Image normalRightImage = normalRightImageDefault;
		private Image overLeftImage = overLeftImageDefault;
		private Image overMiddleImage = overMiddleImageDefault;
		private Image overRightImage = overRightImageDefault;
		private Image focusLeftImage = focusLeftImageDefault;
		private Image focusMiddleImage = focusMiddleImageDefault;
		private Image focusRightImage = focusRightImageDefault;
		private Image overFocusLeftImage = overFocusLeftImageDefault;
		private Image overFocusMiddleImage = overFocusMiddleImageDefault;
		private Image overFocusRightImage = overFocusRightImageDefault;
		private Image downLeftImage = downLeftImageDefault;
		private Image downMiddleImage = downMiddleImageDefault;
		private Image downRightImage = downRightImageDefault;
		private Image disabledLeftImage = disabledLeftImageDefault;
		private Image disabledMiddleImage = disabledMiddleImageDefault;
		private Image disabledRightImage = disabledRightImageDefault;
		private StringAlignment itemAlignment = StringAlignment.Center;
		private int itemIndentation;
		private TextRenderingHint itemTextRenderingHint = TextRenderingHint.AntiAlias;
		private Color itemForeColor = SystemColors.WindowText;
		private Color itemBackColor = SystemColors.Window;
		private Color itemSelectedForeColor = SystemColors.HighlightText;
		private Color itemSelectedBackColor = SystemColors.Highlight;
		/// <summary>
		/// Set by mouse enter and move, cleared only in WndProc; a change triggers a repaint
		/// through the MouseIsOver setter.
		/// </summary>
		private bool mouseIsOver;
		private bool mouseIsDown;
		/// <summary>
		/// True from OnDropDown until OnDropDownClosed, and read by DrawComboBoxItem to decide
		/// whether to raise ListBoxDrawSelectedItem.
		/// </summary>
		private bool selectionChanging;

		#endregion

		#region Constructors

		public GraphicComboBox()
		{
			// With UserPaint and AllPaintingInWmPaint the face is drawn only by OnPaint, and
			// DoubleBuffer makes that drawing go through an off-screen buffer.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			// Must be enabled before BackColor is set to Transparent, since Control rejects a
			// transparent back color otherwise.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			BackColor = Color.Transparent;
			// OwnerDrawVariable makes the base raise a measure request per item and a draw request
			// per item, handled by OnMeasureItem and OnDrawItem.
			DrawMode = DrawMode.OwnerDrawVariable;
			// DropDownList removes the editable text area, so the face shows the label rather than
			// typed text.
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		#endregion

		#region Accessibility Overrides

		protected override AccessibleObject CreateAccessibilityInstance()
		{
			// Each request gets a new ControlAccessibilityObject wrapping this control.
			return new ControlAccessibilityObject(this);
		}

		#endregion

		#region Public Properties

		[Category("Graphic Combo Box")]
		[Description("The Text of the Label in the Graphic Combo Box")]
		[DefaultValue("Label")]
		public string LabelText
		{
			get { return labelText; }
			// As with the other layout setters, work is done only on a real change: the size is
			// recomputed first so the repaint uses the new width.
			set
			{
				if (labelText != value)
				{
					labelText = value;

					RecalculateLabelSize();

					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("The Font of the Label in the Graphic Combo Box")]
		public Font LabelFont
		{
			get { return labelFont; }
			set
			{
				// The comparison is by reference, so assigning a different but equal Font still
				// recomputes the size and repaints.
				if (!ReferenceEquals(labelFont, value))
				{
					labelFont = value;

					RecalculateLabelSize();

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Hidden from the property grid; the same value appears there as ItemFont and is used to
		/// draw and measure list entries.
		/// </summary>
		[Browsable(false)]
		public override Font Font
		{
			get { return base.Font; }
			set
			{
				base.Font = value;
			}
		}

		/// <summary>
		/// Returns true whenever the font differs by value from the default, so only a changed font
		/// is written by the designer.
		/// </summary>
		private bool ShouldSerializeLabelFont()
		{
			return !LabelFont.Equals(CreateDefaultLabelFont());
		}

		private void ResetLabelFont()
		{
			LabelFont = CreateDefaultLabelFont();
		}

		/// <summary>
		/// Returns a new Font on every call; the caller keeps it, so the field and each comparison
		/// hold their own object.
		/// </summary>
		private static Font CreateDefaultLabelFont()
		{
			return new Font("Microsoft Sans Serif", 8.25f);
		}

		[Category("Graphic Combo Box")]
		[Description("The Color of the Label in the Graphic Combo Box")]
		public Color LabelColor
		{
			get { return labelColor; }
			set
			{
				if (labelColor != value)
				{
					labelColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The ShouldSerializeX and ResetX pairs follow the naming pattern the Windows Forms
		/// designer looks for, controlling whether a value is written and what Reset restores.
		/// </summary>
		private bool ShouldSerializeLabelColor()
		{
			return LabelColor != SystemColors.ControlText;
		}

		private void ResetLabelColor()
		{
			LabelColor = SystemColors.ControlText;
		}

		[Category("Graphic Combo Box")]
		[Description("The Color of the Label in the Graphic Combo Box when the Mouse is Down or Over the GraphicComboBox")]
		public Color LabelDownOverColor
		{
			// Used for the label while the control is enabled and the mouse is over it or pressed.
			get { return labelDownOverColor; }
			set
			{
				if (labelDownOverColor != value)
				{
					labelDownOverColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeLabelDownOverColor()
		{
			return LabelDownOverColor != SystemColors.ControlText;
		}

		private void ResetLabelDownOverColor()
		{
			LabelDownOverColor = SystemColors.ControlText;
		}

		[Category("Graphic Combo Box")]
		[Description("The Color of the Label in the Graphic Combo Box when it is Disabled")]
		public Color LabelDisabledColor
		{
			// Used for the label whenever Enabled is false, taking priority over the hover and
			// press colors.
			get { return labelDisabledColor; }
			set
			{
				if (labelDisabledColor != value)
				{
					labelDisabledColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeLabelDisabledColor()
		{
			return LabelDisabledColor != SystemColors.GrayText;
		}

		private void ResetLabelDisabledColor()
		{
			LabelDisabledColor = SystemColors.GrayText;
		}

		[Category("Graphic Combo Box")]
		[Description("The Horizontal Alignment for the Label in the Graphic Combo Box")]
		[DefaultValue(StringAlignment.Center)]
		public StringAlignment LabelAlignment
		{
			get { return labelAlignment; }
			set
			{
				if (labelAlignment != value)
				{
					labelAlignment = value;
					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("The Indentation of the Label in the Graphic Combo Box when Aligned Near or Far")]
		[DefaultValue(0)]
		public int LabelIndentation
		{
			// Only changes the drawing, so the setter repaints without resizing.
			get { return labelIndentation; }
			set
			{
				if (labelIndentation != value)
				{
					labelIndentation = value;
					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("The Text Rendering Hint for the Graphic Combo Box Label")]
		[DefaultValue(TextRenderingHint.AntiAlias)]
		public TextRenderingHint LabelTextRenderingHint
		{
			// The hint is applied to the paint Graphics in DrawGraphic before the label is
			// measured and drawn.
			get { return labelTextRenderingHint; }
			set
			{
				if (labelTextRenderingHint != value)
				{
					labelTextRenderingHint = value;

					RecalculateLabelSize();
					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("The Minimum Width of the Graphic Combo Box")]
		[DefaultValue(150)]
		public int MinimumWidth
		{
			// Example: left cap 10 px, label 60 px wide, right cap 12 px gives 82, which this
			// default of 150 raises to 150.
			get { return minimumWidth; }
			set
			{
				if (minimumWidth != value)
				{
					minimumWidth = value;

					RecalculateLabelSize();

					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("The Amount of Whitespace between the Graphic and the Drop Down List Box")]
		[DefaultValue(0)]
		public int Padding
		{
			// Changing it recomputes the size because the value sent to the window in
			// RecalculateLabelSize depends on it.
			get { return padding; }
			set
			{
				if (padding != value)
				{
					padding = value;

					RecalculateLabelSize();

					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("Whether to Use the Middle Image as the Full Image")]
		[DefaultValue("false")]
		public bool UseMiddleImageAsFullImage
		{
			// Recomputes the size because the width then comes from the middle image instead of
			// the label and caps.
			get { return useMiddleImageAsFullImage; }
			set
			{
				if (useMiddleImageAsFullImage != value)
				{
					useMiddleImageAsFullImage = value;

					RecalculateLabelSize();
					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("The Left Part of the Graphic when in the Normal State")]
		public Image NormalLeftImage
		{
			get { return normalLeftImage; }
			set
			{
                // A null assignment is ignored and the current image stays in place; every image
                // setter does the same.
                if(value == null) { return; }
				// Only the Normal images feed RecalculateLabelSize, so only their setters
				// recompute the size; the other state images only repaint.
				if (!ReferenceEquals(normalLeftImage, value))
				{
					normalLeftImage = value;

					RecalculateLabelSize();

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeNormalLeftImage()
		{
			// A reference comparison: any image other than the shared default object is
			// serialized, even one with identical pixels.
			return !ReferenceEquals(NormalLeftImage, normalLeftImageDefault);
		}

		private void ResetNormalLeftImage()
		{
			NormalLeftImage = normalLeftImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Middle Part of the Graphic when in the Normal State")]
		public Image NormalMiddleImage
		{
			get { return normalMiddleImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(normalMiddleImage, value))
				{
					normalMiddleImage = value;

					RecalculateLabelSize();

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeNormalMiddleImage()
		{
			return !ReferenceEquals(NormalMiddleImage, normalMiddleImageDefault);
		}

		private void ResetNormalMiddleImage()
		{
			NormalMiddleImage = normalMiddleImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Right Part of the Graphic when in the Normal State")]
		public Image NormalRightImage
		{
			get { return normalRightImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(normalRightImage, value))
				{
					normalRightImage = value;

					RecalculateLabelSize();

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeNormalRightImage()
		{
			return !ReferenceEquals(NormalRightImage, normalRightImageDefault);
		}

		private void ResetNormalRightImage()
		{
			NormalRightImage = normalRightImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Left Part of the Graphic when the Mouse is Over")]
		public Image OverLeftImage
		{
			// The Over, Focus, OverFocus, Down and Disabled images are drawn at their own sizes,
			// while the control width still comes from the Normal images.
			get { return overLeftImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(overLeftImage, value))
				{
					overLeftImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeOverLeftImage()
		{
			return !ReferenceEquals(OverLeftImage, overLeftImageDefault);
		}

		private void ResetOverLeftImage()
		{
			OverLeftImage = overLeftImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Middle Part of the Graphic when the Mouse is Over")]
		public Image OverMiddleImage
		{
			get { return overMiddleImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(overMiddleImage, value))
				{
					overMiddleImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeOverMiddleImage()
		{
			return !ReferenceEquals(OverMiddleImage, overMiddleImageDefault);
		}

		private void ResetOverMiddleImage()
		{
			OverMiddleImage = overMiddleImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Right Part of the Graphic when the Mouse is Over")]
		public Image OverRightImage
		{
			get { return overRightImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(overRightImage, value))
				{
					overRightImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeOverRightImage()
		{
			return !ReferenceEquals(OverRightImage, overRightImageDefault);
		}

		private void ResetOverRightImage()
		{
			OverRightImage = overRightImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Left Part of the Graphic when it has Focus")]
		public Image FocusLeftImage
		{
			get { return focusLeftImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(focusLeftImage, value))
				{
					focusLeftImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFocusLeftImage()
		{
			return !ReferenceEquals(FocusLeftImage, focusLeftImageDefault);
		}

		private void ResetFocusLeftImage()
		{
			FocusLeftImage = focusLeftImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Middle Part of the Graphic when it has Focus")]
		public Image FocusMiddleImage
		{
			get { return focusMiddleImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(focusMiddleImage, value))
				{
					focusMiddleImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFocusMiddleImage()
		{
			return !ReferenceEquals(FocusMiddleImage, focusMiddleImageDefault);
		}

		private void ResetFocusMiddleImage()
		{
			FocusMiddleImage = focusMiddleImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Right Part of the Graphic when it has Focus")]
		public Image FocusRightImage
		{
			get { return focusRightImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(focusRightImage, value))
				{
					focusRightImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFocusRightImage()
		{
			return !ReferenceEquals(FocusRightImage, focusRightImageDefault);
		}

		private void ResetFocusRightImage()
		{
			FocusRightImage = focusRightImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Left Part of the Graphic when it has Focus and the Mouse is Over")]
		public Image OverFocusLeftImage
		{
			get { return overFocusLeftImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(overFocusLeftImage, value))
				{
					overFocusLeftImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeOverFocusLeftImage()
		{
			return !ReferenceEquals(OverFocusLeftImage, overFocusLeftImageDefault);
		}

		private void ResetOverFocusLeftImage()
		{
			OverFocusLeftImage = overFocusLeftImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Middle Part of the Graphic when it has Focus and the Mouse is Over")]
		public Image OverFocusMiddleImage
		{
			get { return overFocusMiddleImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(overFocusMiddleImage, value))
				{
					overFocusMiddleImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeOverFocusMiddleImage()
		{
			return !ReferenceEquals(OverFocusMiddleImage, overFocusMiddleImageDefault);
		}

		private void ResetOverFocusMiddleImage()
		{
			OverFocusMiddleImage = overFocusMiddleImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Right Part of the Graphic when it has Focus and the Mouse is Over")]
		public Image OverFocusRightImage
		{
			get { return overFocusRightImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(overFocusRightImage, value))
				{
					overFocusRightImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeOverFocusRightImage()
		{
			return !ReferenceEquals(OverFocusRightImage, overFocusRightImageDefault);
		}

		private void ResetOverFocusRightImage()
		{
			OverFocusRightImage = overFocusRightImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Left Part of the Graphic when the Mouse is Down")]
		public Image DownLeftImage
		{
			get { return downLeftImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(downLeftImage, value))
				{
					downLeftImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeDownLeftImage()
		{
			return !ReferenceEquals(DownLeftImage, downLeftImageDefault);
		}

		private void ResetDownLeftImage()
		{
			DownLeftImage = downLeftImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Middle Part of the Graphic when the Mouse is Down")]
		public Image DownMiddleImage
		{
			get { return downMiddleImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(downMiddleImage, value))
				{
					downMiddleImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeDownMiddleImage()
		{
			return !ReferenceEquals(DownMiddleImage, downMiddleImageDefault);
		}

		private void ResetDownMiddleImage()
		{
			DownMiddleImage = downMiddleImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Right Part of the Graphic when the Mouse is Down")]
		public Image DownRightImage
		{
			get { return downRightImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(downRightImage, value))
				{
					downRightImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeDownRightImage()
		{
			return !ReferenceEquals(DownRightImage, downRightImageDefault);
		}

		private void ResetDownRightImage()
		{
			DownRightImage = downRightImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Left Part of the Graphic when Disabled")]
		public Image DisabledLeftImage
		{
			get { return disabledLeftImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(disabledLeftImage, value))
				{
					disabledLeftImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeDisabledLeftImage()
		{
			return !ReferenceEquals(DisabledLeftImage, disabledLeftImageDefault);
		}

		private void ResetDisabledLeftImage()
		{
			DisabledLeftImage = disabledLeftImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Middle Part of the Graphic when Disabled")]
		public Image DisabledMiddleImage
		{
			get { return disabledMiddleImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(disabledMiddleImage, value))
				{
					disabledMiddleImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeDisabledMiddleImage()
		{
			return !ReferenceEquals(DisabledMiddleImage, disabledMiddleImageDefault);
		}

		private void ResetDisabledMiddleImage()
		{
			DisabledMiddleImage = disabledMiddleImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Right Part of the Graphic when Disabled")]
		public Image DisabledRightImage
		{
			get { return disabledRightImage; }
			set
			{
                if(value == null) { return; }
				if (!ReferenceEquals(disabledRightImage, value))
				{
					disabledRightImage = value;

					Invalidate();
				}
			}
		}

		private bool ShouldSerializeDisabledRightImage()
		{
			return !ReferenceEquals(DisabledRightImage, disabledRightImageDefault);
		}

		private void ResetDisabledRightImage()
		{
			DisabledRightImage = disabledRightImageDefault;
		}

		[Category("Graphic Combo Box")]
		[Description("The Font of the Combo Box Items in the Graphic Combo Box")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font ItemFont
		{
			// Forwards to Font, which DrawComboBoxItem and MeasureComboBoxItem use for item text.
			get { return Font; }
			set { Font = value; }
		}

		/// <summary>
		/// The attribute matches the field's starting value of Center, so only other values are
		/// serialized.
		/// </summary>
		[Category("Graphic Combo Box")]
		[Description("The Horizontal Alignment of the Combo Box Items in the Graphic Combo Box")]
		[DefaultValue(StringAlignment.Center)]
		public StringAlignment ItemAlignment
		{
			// Read by DrawComboBoxItem each time an entry is drawn.
			get { return itemAlignment; }
			set { itemAlignment = value; }
		}

		[Category("Graphic Combo Box")]
		[Description("The Indentation of the Combo Box Items in the Graphic Combo Box when Aligned Near or Far")]
		[DefaultValue(0)]
		public int ItemIndentation
		{
			get { return itemIndentation; }
			// Pixels from the left of the item for Near, or from the right for Far; Center ignores
			// it.
			set { itemIndentation = value; }
		}

		[Category("Graphic Combo Box")]
		[Description("The Text Rendering Hint for the Graphic Combo Box Items")]
		[DefaultValue(TextRenderingHint.AntiAlias)]
		public TextRenderingHint ItemTextRenderingHint
		{
			get { return itemTextRenderingHint; }
			set
			{
				if (itemTextRenderingHint != value)
				{
					itemTextRenderingHint = value;

					Invalidate();
				}
			}
		}

		[Category("Graphic Combo Box")]
		[Description("The Foreground Color of an Item in the Graphic Combo Box")]
		public Color ItemForeColor
		{
			// The four item colors are read at draw time; selected entries use the Selected pair,
			// others the plain pair.
			get { return itemForeColor; }
			set { itemForeColor = value; }
		}

		private bool ShouldSerializeItemForeColor()
		{
			return ItemForeColor != SystemColors.WindowText;
		}

		private void ResetItemForeColor()
		{
			ItemForeColor = SystemColors.WindowText;
		}

		[Category("Graphic Combo Box")]
		[Description("The Background Color of an Item in the Graphic Combo Box")]
		public Color ItemBackColor
		{
			get { return itemBackColor; }
			set { itemBackColor = value; }
		}

		private bool ShouldSerializeItemBackColor()
		{
			return ItemBackColor != SystemColors.Window;
		}

		private void ResetItemBackColor()
		{
			ItemBackColor = SystemColors.Window;
		}

		[Category("Graphic Combo Box")]
		[Description("The Foreground Color of a Selected Item in the Graphic Combo Box")]
		public Color ItemSelectedForeColor
		{
			get { return itemSelectedForeColor; }
			set { itemSelectedForeColor = value; }
		}

		private bool ShouldSerializeItemSelectedForeColor()
		{
			return ItemSelectedForeColor != SystemColors.HighlightText;
		}

		private void ResetItemSelectedForeColor()
		{
			ItemSelectedForeColor = SystemColors.HighlightText;
		}

		[Category("Graphic Combo Box")]
		[Description("The Background Color of a Selected Item in the Graphic Combo Box")]
		public Color ItemSelectedBackColor
		{
			get { return itemSelectedBackColor; }
			set { itemSelectedBackColor = value; }
		}

		private bool ShouldSerializeItemSelectedBackColor()
		{
			return ItemSelectedBackColor != SystemColors.Highlight;
		}

		private void ResetItemSelectedBackColor()
		{
			ItemSelectedBackColor = SystemColors.Highlight;
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// base.OnPaint is not called here; the whole face comes from DrawGraphic.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawGraphic(e);
		}

		protected override void OnDropDown(EventArgs e)
		{
			// Set before the base call so the list, once it opens and draws its entries, already
			// sees the open state.
			SelectionChanging = true;

			base.OnDropDown(e);
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			SelectionChanging = false;
			// Clears the pressed state when the list closes so the face returns from the Down
			// images.
			MouseIsDown = false;

			base.OnDropDownClosed(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Every entry is drawn by DrawComboBoxItem; the base drawing is not called.
			DrawComboBoxItem(e);
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			MeasureComboBoxItem(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			MouseIsOver = true;

			base.OnMouseEnter(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button sets the pressed state, while OnMouseUp clears it for any
			// button.
			if (e.Button == MouseButtons.Left)
				MouseIsDown = true;

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			MouseIsDown = false;

			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Restores the hover state after WndProc cleared it; the setter ignores repeated true
			// values, so moving the mouse does not repaint on every move.
			MouseIsOver = true;

			base.OnMouseMove(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Focused is read at paint time by GetLeftMiddleRightImages, so invalidating here is
			// enough to switch between the focus and non-focus images.
			Invalidate();

			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Invalidate();

			base.OnLostFocus(e);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			try
			{
				switch (m.Msg)
				{
					// When this message number arrives the hover flag is cleared; it is the only
					// place MouseIsOver becomes false.
					case 0x02A3:
						MouseIsOver = false;
						break;
				}

				// Every message, including the one handled above, still goes to the base window
				// procedure.
				base.WndProc(ref m);
			}
			catch (NullReferenceException)
            {
                //Because we're resizing a lot MANY times there is a race condition where WndProc or
                //base.WndProc are called after the native control is destroyed!
                //We catch the NullReferenceException.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
            }
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// The setter repaints only when the value actually changes, so repeated enter or move
		/// events cost nothing.
		/// </summary>
		private bool MouseIsOver
		{
			get { return mouseIsOver; }
			set
			{
				if (mouseIsOver != value)
				{
					mouseIsOver = value;

					Invalidate();
				}
			}
		}

		private bool MouseIsDown
		{
			get { return mouseIsDown; }
			set
			{
				if (mouseIsDown != value)
				{
					mouseIsDown = value;

					Invalidate();
				}
			}
		}

		private bool SelectionChanging
		{
			get { return selectionChanging; }
			// No repaint here, because the flag affects only list entry drawing and event raising,
			// not the face.
			set { selectionChanging = value; }
		}

		#endregion

		#region Drawing and Measuring Methods
		/// <summary>
		/// Sets ItemHeight and Width from the Normal images and the measured label, then sends a
		/// message to the control's own handle; using CreateGraphics and Handle requires the window
		/// handle to exist or to be created.
		/// </summary>
		private void RecalculateLabelSize()
		{
			using (Graphics g = CreateGraphics())
			{
				if (UseMiddleImageAsFullImage)
				{
					// In full-image mode the middle image alone fixes the size and the label is
					// not measured.
					ItemHeight = NormalMiddleImage.Height;
					Width = NormalMiddleImage.Width;
				}
				else
				{
					// MeasureString returns a SizeF and ToSize truncates it, e.g. 60.8 by 13.4
					// becomes 60 by 13.
					Size labelSize = g.MeasureString(LabelText, LabelFont).ToSize();

					ItemHeight = labelSize.Height;

					// Example: caps of 10 and 12 around a 60 px label give max(82, 150) = 150 with
					// the default minimum; a 200 px label would give 222.
					int recalculatedComboWidth = Math.Max((NormalLeftImage.Width + labelSize.Width + NormalRightImage.Width), MinimumWidth);

					Width = recalculatedComboWidth;
				}
				
				// Sent with wParam -1 and an lParam derived from the Normal middle image height in
				// both modes: a 30 px image with Padding 4 sends 30 - 6 + 4 = 28.
				SendMessage(new HandleRef(this, this.Handle), 0x0153, new IntPtr(-1), new IntPtr(NormalMiddleImage.Height - 6 + Padding));
			}
		}

		/// <summary>
		/// Precedence is disabled, then pressed, then hover (with a separate set when also
		/// focused), then focus alone, falling back to the Normal set.
		/// </summary>
		private void GetLeftMiddleRightImages(out Image leftImage, out Image middleImage, out Image rightImage)
		{
			leftImage = NormalLeftImage;
			middleImage = NormalMiddleImage;
			rightImage = NormalRightImage;
			
			// Disabled wins over everything, so a pressed or hovered disabled control still shows
			// the Disabled images.
			if (!Enabled)
			{
				leftImage = DisabledLeftImage;
				middleImage = DisabledMiddleImage;
				rightImage = DisabledRightImage;
			}
			else if (MouseIsDown)
			{
				leftImage = DownLeftImage;
				middleImage = DownMiddleImage;
				rightImage = DownRightImage;
			}
			else if (MouseIsOver)
			{
				if (Focused)
				{
					leftImage = OverFocusLeftImage;
					middleImage = OverFocusMiddleImage;
					rightImage = OverFocusRightImage;
				}
				else
				{
					leftImage = OverLeftImage;
					middleImage = OverMiddleImage;
					rightImage = OverRightImage;
				}
			}
			else if (Focused)
			{
				leftImage = FocusLeftImage;
				middleImage = FocusMiddleImage;
				rightImage = FocusRightImage;
			}
		}

		private void DrawGraphic(PaintEventArgs e)
		{
			Image leftImage;
			Image middleImage;
			Image rightImage;

			GetLeftMiddleRightImages(out leftImage, out middleImage, out rightImage);
			Size imageLeftSize;
			Size imageMiddleSize;
			Size imageRightSize;

			// Full-image mode draws only the middle image and returns early, so no label text is
			// drawn in this mode.
			if(useMiddleImageAsFullImage)
            {
				 imageMiddleSize = middleImage.Size;
				e.Graphics.DrawImage(middleImage, 0, 0, imageMiddleSize.Width, imageMiddleSize.Height);
				return;
            }
            else
            {
				imageLeftSize = leftImage.Size;
				imageMiddleSize = middleImage.Size;
				imageRightSize = rightImage.Size;

				e.Graphics.DrawImage(leftImage, 0, 0, imageLeftSize.Width, imageLeftSize.Height);
				// Tiles the middle image from the left cap's right edge up to the right cap's left
				// edge; with width 150, caps 10 and 12 and a 7 px middle, tiles start at 10, 17, …
				// 136, and the last one runs under the right cap, which is drawn afterwards.
				for (int xw = imageLeftSize.Width; xw < Size.Width - imageRightSize.Width; xw += imageMiddleSize.Width)
				{
					e.Graphics.DrawImage(middleImage, xw, 0, imageMiddleSize.Width, imageMiddleSize.Height);
				}
				// The right cap is drawn last, flush with the right edge, covering any overhang of
				// the final middle tile.
				e.Graphics.DrawImage(rightImage, Size.Width - imageRightSize.Width, 0, imageRightSize.Width, imageRightSize.Height);
			}

			// The hint is set before measuring so the measured size matches how the label is
			// drawn.
			if (e.Graphics.TextRenderingHint != LabelTextRenderingHint)
				e.Graphics.TextRenderingHint = LabelTextRenderingHint;

			// The label is measured again on each paint, with the paint Graphics and current hint.
			Size labelSize = e.Graphics.MeasureString(LabelText, LabelFont).ToSize();
			int xCoordinate = 0;

			switch (LabelAlignment)
			{
				case StringAlignment.Center:
					// Example: width 150 and a 60 px label give x = 45; Near gives
					// LabelIndentation and Far gives 150 - 60 - LabelIndentation.
					xCoordinate = (this.Width - labelSize.Width) / 2;
					break;
				case StringAlignment.Near:
					xCoordinate = LabelIndentation;
					break;
				case StringAlignment.Far:
					xCoordinate = this.Width - labelSize.Width - LabelIndentation;
					break;
			}

			// Integer division: height 24, Padding 4 and a 13 px label give (24 - 4 - 13) / 2 = 3.
			int yCoordinate = (this.Height - Padding - labelSize.Height) / 2;

			// Disabled uses LabelDisabledColor; otherwise hover or press uses LabelDownOverColor
			// and the rest use LabelColor.
			Color labelColor = Enabled ? MouseIsOver || MouseIsDown ? LabelDownOverColor : LabelColor : LabelDisabledColor;

			using (SolidBrush labelBrush = new SolidBrush(labelColor))
				e.Graphics.DrawString(LabelText, LabelFont, labelBrush, xCoordinate, yCoordinate);
		}

		private void DrawComboBoxItem(DrawItemEventArgs e)
		{
			// Skips calls with no item (index -1) and calls for the edit portion, leaving the face
			// to DrawGraphic and drawing only list entries.
			if (e.Index > -1 && ((e.State & DrawItemState.ComboBoxEdit) == 0))
			{
				bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
				bool hasFocus = (e.State & DrawItemState.Focus) == DrawItemState.Focus;

				// The whole item bounds are filled first so the text sits on the selected or
				// normal background.
				using (Brush backgroundBrush = new SolidBrush(isSelected ? ItemSelectedBackColor : ItemBackColor))
					e.Graphics.FillRectangle(backgroundBrush, e.Bounds);

				if (e.Graphics.TextRenderingHint != ItemTextRenderingHint)
					e.Graphics.TextRenderingHint = ItemTextRenderingHint;

				string itemText = Items[e.Index].ToString();
				// Measured with Font, the same font MeasureComboBoxItem used to size the entry.
				Size itemTextSize = e.Graphics.MeasureString(itemText, Font).ToSize();
				Size e_BoundsSize = e.Bounds.Size;
				int xCoordinate = 0;

				switch (ItemAlignment)
				{
					case StringAlignment.Center:
						// Center and Far offsets are computed from the item width, e.g. a 150 px
						// item and 40 px text center at x = 55.
						xCoordinate = (e_BoundsSize.Width - itemTextSize.Width) / 2;
						break;
					case StringAlignment.Near:
						xCoordinate = ItemIndentation;
						break;
					case StringAlignment.Far:
						xCoordinate = e_BoundsSize.Width - itemTextSize.Width - ItemIndentation;
						break;
				}

				using (Brush foregroundBrush = new SolidBrush(isSelected ? ItemSelectedForeColor : ItemForeColor))
					e.Graphics.DrawString(itemText, Font, foregroundBrush, xCoordinate, e.Bounds.Y);

				// All three conditions must hold: the entry is highlighted, has focus, and the
				// list was opened through OnDropDown.
				if (isSelected && hasFocus && SelectionChanging)
					OnListBoxDrawSelectedItem(EventArgs.Empty);
			}
		}

		private void MeasureComboBoxItem(MeasureItemEventArgs e)
		{
			// The measured height is cast to int, which truncates, e.g. 13.8 becomes 13.
			e.ItemHeight = (int)e.Graphics.MeasureString(Items[e.Index].ToString(), Font).Height;
		}
		#endregion

		#region Resources
		/// <summary>
		/// Native message send used only by RecalculateLabelSize.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern int SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Shared across all instances and referenced by each instance's image fields until
		/// replaced.
		/// </summary>
		private static Image normalLeftImageDefault;
		private static Image normalMiddleImageDefault;
		private static Image normalRightImageDefault;
		private static Image overLeftImageDefault;
		private static Image overMiddleImageDefault;
		private static Image overRightImageDefault;
		private static Image focusLeftImageDefault;
		private static Image focusMiddleImageDefault;
		private static Image focusRightImageDefault;
		private static Image overFocusLeftImageDefault;
		private static Image overFocusMiddleImageDefault;
		private static Image overFocusRightImageDefault;
		private static Image downLeftImageDefault;
		private static Image downMiddleImageDefault;
		private static Image downRightImageDefault;
		private static Image disabledLeftImageDefault;
		private static Image disabledMiddleImageDefault;
		private static Image disabledRightImageDefault;

		/// <summary>
		/// Runs once before the first instance is created; ResourceManager looks up resources named
		/// after this type in its assembly, and each GetObject result is cast to Image.
		/// </summary>
		static GraphicComboBox()
		{
			ResourceManager resources = new ResourceManager(typeof(GraphicComboBox));

			normalLeftImageDefault = (Image)resources.GetObject("normalLeftImageDefault.png");
			normalMiddleImageDefault = (Image)resources.GetObject("normalMiddleImageDefault.png");
			normalRightImageDefault = (Image)resources.GetObject("normalRightImageDefault.png");
			overLeftImageDefault = (Image)resources.GetObject("overLeftImageDefault.png");
			overMiddleImageDefault = (Image)resources.GetObject("overMiddleImageDefault.png");
			overRightImageDefault = (Image)resources.GetObject("overRightImageDefault.png");
			focusLeftImageDefault = (Image)resources.GetObject("focusLeftImageDefault.png");
			focusMiddleImageDefault = (Image)resources.GetObject("focusMiddleImageDefault.png");
			focusRightImageDefault = (Image)resources.GetObject("focusRightImageDefault.png");
			overFocusLeftImageDefault = (Image)resources.GetObject("overFocusLeftImageDefault.png");
			overFocusMiddleImageDefault = (Image)resources.GetObject("overFocusMiddleImageDefault.png");
			overFocusRightImageDefault = (Image)resources.GetObject("overFocusRightImageDefault.png");
			downLeftImageDefault = (Image)resources.GetObject("downLeftImageDefault.png");
			downMiddleImageDefault = (Image)resources.GetObject("downMiddleImageDefault.png");
			downRightImageDefault = (Image)resources.GetObject("downRightImageDefault.png");
			disabledLeftImageDefault = (Image)resources.GetObject("disabledLeftImageDefault.png");
			disabledMiddleImageDefault = (Image)resources.GetObject("disabledMiddleImageDefault.png");
			disabledRightImageDefault = (Image)resources.GetObject("disabledRightImageDefault.png");
		}
		#endregion
	}
}
