/*
 * Implements a vertical Windows Forms track bar with two thumbs, each with its own integer range.
 * The top thumb moves in the upper half and the bottom thumb in the lower half, and the "filled"
 * span of the center bar between them can be dragged to move both at once. Each thumb's value maps
 * to a Y coordinate through a lookup table, which is rebuilt when its range, its images or the
 * control height change; higher values sit higher on screen. Mouse, wheel and key handlers set the
 * value properties, whose setters move the thumb and invalidate, and then raise Scroll events
 * bracketed by BeginTrack and EndTrack. Focus is tracked per part (top thumb, filled bar, bottom
 * thumb), with at most one part focused at a time, and it drives both keyboard handling and which
 * thumb image is painted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
	[TypeConverter(typeof(DualThumbTrackBarConverter))]
	public class DualThumbTrackBar : Control
    {
		#region Private Instance Fields
		/// <summary>
		/// Top thumb state. The TopThumbValue setter keeps the value within
		/// m_topThumbMinimum..m_topThumbMaximum, and TopThumbImage chooses one of the five images
		/// for each state.
		/// </summary>
		private int m_topThumbValue = 25;
		private int m_topThumbMinimum;
		private int m_topThumbMaximum = 50;
		private Image m_topThumbNormalImage;
		private Image m_topThumbOverImage;
		private Image m_topThumbSelectedImage;
		private Image m_topThumbFocusedImage;
		private Image m_topThumbDisabledImage;
		/// <summary>
		/// Horizontal shift in pixels that GetThumbImageRectangle adds to the image's X, so it
		/// moves both the painted image and its hit area.
		/// </summary>
		private int m_topThumbImageOffset;
		private bool m_topThumbIsSelected;

		/// <summary>
		/// Bottom thumb state, kept by the same rules as the top thumb but against its own
		/// independent range.
		/// </summary>
		private int m_bottomThumbValue = 25;
		private int m_bottomThumbMinimum;
		private int m_bottomThumbMaximum = 50;
		private Image m_bottomThumbNormalImage;
		private Image m_bottomThumbOverImage;
		private Image m_bottomThumbSelectedImage;
		private Image m_bottomThumbFocusedImage;
		private Image m_bottomThumbDisabledImage;
		private int m_bottomThumbImageOffset;
		private bool m_bottomThumbIsSelected;

		/// <summary>
		/// Width in pixels of the center bar column. The filled part shares this width, so it sets
		/// the hit area of both.
		/// </summary>
		private int m_centerBarWidth = 20;
		/// <summary>
		/// Static, so every instance shares it: the last Tab, Shift+Tab or mouse down on any
		/// DualThumbTrackBar decides whether OnGotFocus gives the top or the bottom part focus when
		/// focus arrives from outside.
		/// </summary>
		private static bool tabbingForward = true;
		/// <summary>
		/// Floor that the CenterBarWidth setter applies.
		/// </summary>
		private const int MIN_CENTER_BAR_WIDTH = 8;
		private CenterBarAlignment m_centerBarAlignment;

		/// <summary>
		/// Unfilled bar styling. These defaults match the ones used by the ShouldSerialize and
		/// Reset methods below.
		/// </summary>
		private int m_unfilledCenterBarBorderWidth = 1;
		private Color m_unfilledCenterBarBorderColor = Color.Black;
		private Color m_unfilledCenterBarColor = Color.White;

		/// <summary>
		/// Filled bar styling. While the filled bar has focus the focused width, color and dash
		/// style replace the normal ones; a selected bar takes the focused width and color but not
		/// the dash style.
		/// </summary>
		private int m_filledCenterBarBorderWidth = 1;
		private Color m_filledCenterBarBorderColor = Color.Black;
		private int m_filledCenterBarFocusedBorderWidth = 2;
		private Color m_filledCenterBarFocusedBorderColor = Color.Black;
		private DashStyle m_filledCenterBarFocusedBorderStyle;
		private FilledCenterBarFillStyle m_filledCenterBarFillStyle;
		private Color m_filledCenterBarFillColor = Color.Gray;
		private Color m_filledCenterBarGradientStartColor = Color.Gray;
		private Color m_filledCenterBarGradientEndColor = Color.LightGray;
		private LinearGradientMode m_filledCenterBarGradientMode;
		private HatchStyle m_filledCenterBarHatchStyle = HatchStyle.ForwardDiagonal;
		private Color m_filledCenterBarHatchForeColor = Color.Black;
		private Color m_filledCenterBarHatchBackColor = Color.Gray;

		/// <summary>
		/// Locked makes the filled-bar drag, the wheel and the keys refuse to move past a limit, so
		/// the gap between the two values is kept; other values let each thumb clamp on its own.
		/// </summary>
		private FilledCenterBarScrollBehavior m_filledCenterBarScrollBehavior = FilledCenterBarScrollBehavior.Locked;
		private bool m_filledCenterBarIsSelected;

		/// <summary>
		/// Y coordinates, in client pixels, of the thumb centers. They are always read from the
		/// lookup tables and are never taken from the mouse directly.
		/// </summary>
		private int m_topThumbPosition;
		private int m_bottomThumbPosition;

		/// <summary>
		/// Part focus flags. The HasFocus setters keep at most one of these true.
		/// </summary>
		private bool m_topThumbHasFocus;
		private bool m_bottomThumbHasFocus;
		private bool m_filledCenterBarHasFocus;

		/// <summary>
		/// Tallest height among the five top thumb images, or 0 when none is set. It shortens the
		/// top thumb's travel so the image stays inside the upper half.
		/// </summary>
		private int m_topThumbImageMaxThickness;
		private bool m_mouseIsDownOnTheTopThumb;
		/// <summary>
		/// True once a Scroll event has fired in the current tracking sequence. It makes BeginTrack
		/// fire only on the first scroll and gates EndTrack.
		/// </summary>
		private bool m_topThumbHaveScrolled;
		/// <summary>
		/// Value reported by TopThumbPreviousValue until TopThumbValue first changes.
		/// </summary>
		private int m_topThumbPreviousValue = 50;

		private int m_bottomThumbImageMaxThickness;
		private bool m_mouseIsDownOnTheBottomThumb;
		private bool m_bottomThumbHaveScrolled;
		private int m_bottomThumbPreviousValue = 50;

		/// <summary>
		/// Filled-bar counterparts of the thumb drag and tracking flags.
		/// </summary>
		private bool m_mouseIsDownOnFilledCenterBar;
		private bool m_filledCenterBarHaveScrolled;

		/// <summary>
		/// Hover flags. Their setters keep at most one true, and they decide when the Over images
		/// are drawn.
		/// </summary>
		private bool m_mouseIsOverTopThumbInteractiveArea;
		private bool m_mouseIsOverFilledCenterBarInteractiveArea;
		private bool m_mouseIsOverBottomThumbInteractiveArea;
		/// <summary>
		/// Color.Empty turns the blink overlay off; any other color is painted over the unfilled
		/// part of the center bar.
		/// </summary>
		private Color m_blinkColor = Color.Empty;

		/// <summary>
		/// Lookup tables indexed by value minus minimum, where each entry is the thumb's Y for that
		/// value. RecalculateTopThumbPosition and RecalculateBottomThumbPosition rebuild them, and
		/// they must exist before a value setter runs.
		/// </summary>
		private int[] m_topThumbValueToTopThumbPosition;
		private int[] m_bottomThumbValueToBottomThumbPosition;
		/// <summary>
		/// Distance between the thumb center and the point where the mouse grabbed it. Drags
		/// subtract it so the thumb does not jump to put its center under the cursor.
		/// </summary>
		private int m_offsetFromThumbPosition;
		/// <summary>
		/// Filled-bar drag state captured at mouse down: the start Y, the pixels per value step and
		/// both values. Each move is then computed from the start rather than step by step.
		/// </summary>
		private int positionMouseIsDownOnFilledCenterBar;
		private int numberOfPixelsBetweenEachThumbPosition;
		private int topThumbValueOnMouseDown;
		private int bottomThumbValueOnMouseDown;

		/// <summary>
		/// Guards that tell OnGotFocus that focus came from code or from a click, so it does not
		/// choose a part by tab direction.
		/// </summary>
		private bool settingFocusProgrammitically;
		private bool settingFocusViaMouseDown;
		/// <summary>
		/// Starts equal to initialHeight, so the first layout at the constructor's size does not
		/// rebuild the tables the constructor already built. OnLayout compares against it and
		/// rebuilds only when the height changes.
		/// </summary>
		private int previousHeight = 200;
		private const int initialHeight = 200;
		#endregion

		#region Constructor
		/// <summary>
		/// Sets the painting styles, gives a default size of 40 by 200 and builds both position
		/// tables. The tables have to exist before any value setter runs, because the setters index
		/// into them.
		/// </summary>
		public DualThumbTrackBar()
		{
			// All painting happens in OnPaint with double buffering, so a moving thumb does not
			// flicker.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Control accepts a transparent BackColor only once SupportsTransparentBackColor is
			// enabled, so this style must be set before the next statement.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
			// ResizeRedraw repaints on every resize, including width changes, which OnLayout
			// ignores.
			SetStyle(ControlStyles.ResizeRedraw, true);
			Size = new Size(40, initialHeight);

			RecalculateTopThumbPosition();
			RecalculateBottomThumbPosition();
		}
		#endregion

		#region Public Instance Properties
		#region Top Thumb Properties
		/// <summary>
		/// The setter clamps into the range, saves the old value as the previous value and moves
		/// the thumb to the table entry for the new value. Assigning the current value, or a value
		/// that clamps to it, changes nothing. No Scroll event is raised here; the input handlers
		/// raise those.
		/// </summary>
		[Description("The Current Value for the Top Thumb")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(25)]
		public int TopThumbValue
		{
			get
			{
				return m_topThumbValue;
			}
			set
			{
				// Example: with a range of 0..50, assigning 70 stores 50 and assigning -3 stores
				// 0.
				int checkedValue = Math.Max(Math.Min(value, TopThumbMaximum), TopThumbMinimum);
				if (m_topThumbValue != checkedValue)
				{
					m_topThumbPreviousValue = m_topThumbValue;
					m_topThumbValue = checkedValue;
					// The table index is the value minus the minimum, so value 25 in a 0..50 range
					// reads entry 25.
					TopThumbPosition = m_topThumbValueToTopThumbPosition[m_topThumbValue - TopThumbMinimum];
				}
			}
		}

		/// <summary>
		/// Throws ArgumentException for a minimum above the current maximum. Otherwise it stores
		/// the minimum, clamps the current value into the new range and rebuilds the position
		/// table. A minimum equal to the maximum is allowed and gives a single-value range.
		/// </summary>
		[Description("The Minimum Value the Top Thumb Can Represent")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(0)]
		public int TopThumbMinimum
		{
			get
			{
				return m_topThumbMinimum;
			}
			set
			{
				if (value > TopThumbMaximum)
				{
					throw new ArgumentException("DualThumbTrackBar: TopThumbMinimum can't be greater than TopThumbMaximum!");
				}
				else if (m_topThumbMinimum != value)
				{
					m_topThumbMinimum = value;
					TopThumbValue = Math.Max(Math.Min(TopThumbValue, TopThumbMaximum), TopThumbMinimum);
					RecalculateTopThumbPosition();
				}
			}
		}

		/// <summary>
		/// Mirror of TopThumbMinimum. A maximum below the minimum throws. An equal one gives a
		/// one-entry table whose single position is the lowest point of the top travel.
		/// </summary>
		[Description("The Maximum Value the Top Thumb Can Represent")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(50)]
		public int TopThumbMaximum
		{
			get
			{
				return m_topThumbMaximum;
			}
			set
			{
				if (value < TopThumbMinimum)
				{
					throw new ArgumentException("DualThumbTrackBar: TopThumbMaximum can't be less than TopThumbMinimum!");
				}
				else if (m_topThumbMaximum != value)
				{
					m_topThumbMaximum = value;
					TopThumbValue = Math.Max(Math.Min(TopThumbValue, TopThumbMaximum), TopThumbMinimum);
					RecalculateTopThumbPosition();
				}
			}
		}

		/// <summary>
		/// Each of the five image setters recomputes the tallest image and rebuilds the position
		/// table, because thumb travel depends on image height. Assigning the same image again
		/// still does both.
		/// </summary>
		[Description("The Normal Image for the Top Thumb")]
		[Category("DualThumbTrackBar")]
		public Image TopThumbNormalImage
		{
			get
			{
				return m_topThumbNormalImage;
			}
			set
			{
				m_topThumbNormalImage = value;
				RecalculateTopThumbImageMaxThickness();
				RecalculateTopThumbPosition();
				Invalidate();
			}
		}

		/// <summary>
		/// Uses the designer's ShouldSerialize and Reset naming pattern: the image is written to
		/// designer code only when set, and Reset clears it.
		/// </summary>
		private bool ShouldSerializeTopThumbNormalImage()
		{
			return TopThumbNormalImage != null;
		}

		private void ResetTopThumbNormalImage()
		{
			TopThumbNormalImage = null;
		}

		/// <summary>
		/// Shown while the mouse hovers the top thumb or the filled bar. OnMouseMove also counts
		/// any point outside the thumbs and the center bar as filled-bar hover.
		/// </summary>
		[Description("The Image for the Top Thumb When the Mouse is Over the Dual Thumb Track Bar")]
		[Category("DualThumbTrackBar")]
		public Image TopThumbOverImage
		{
			get
			{
				return m_topThumbOverImage;
			}
			set
			{
				m_topThumbOverImage = value;
				RecalculateTopThumbImageMaxThickness();
				RecalculateTopThumbPosition();
				Invalidate();
			}
		}

		private bool ShouldSerializeTopThumbOverImage()
		{
			return TopThumbOverImage != null;
		}

		private void ResetTopThumbOverImage()
		{
			TopThumbOverImage = null;
		}

		[Description("The Image for the Top Thumb When it is 'Selected'")]
		[Category("DualThumbTrackBar")]
		public Image TopThumbSelectedImage
		{
			get
			{
				return m_topThumbSelectedImage;
			}
			set
			{
				m_topThumbSelectedImage = value;
				RecalculateTopThumbImageMaxThickness();
				RecalculateTopThumbPosition();
				Invalidate();
			}
		}

		private bool ShouldSerializeTopThumbSelectedImage()
		{
			return TopThumbSelectedImage != null;
		}

		private void ResetTopThumbSelectedImage()
		{
			TopThumbSelectedImage = null;
		}

		/// <summary>
		/// Drawn when the control is focused and either the top thumb or the filled bar holds part
		/// focus. TopThumbImage returns this image while the filled bar has focus, so leaving it
		/// null keeps Shift+Tab from moving part focus from the filled bar to the top thumb.
		/// </summary>
		[Description("The Image for the Top Thumb When It Has Focus")]
		[Category("DualThumbTrackBar")]
		public Image TopThumbFocusedImage
		{
			get
			{
				return m_topThumbFocusedImage;
			}
			set
			{
				m_topThumbFocusedImage = value;
				RecalculateTopThumbImageMaxThickness();
				RecalculateTopThumbPosition();
				Invalidate();
			}

		}

		private bool ShouldSerializeTopThumbFocusedImage()
		{
			return TopThumbFocusedImage != null;
		}

		private void ResetTopThumbFocusedImage()
		{
			TopThumbFocusedImage = null;
		}

		/// <summary>
		/// Takes priority over every other state while the control is disabled; if it is null, no
		/// top thumb is drawn in that state.
		/// </summary>
		[Description("The Image for the Top Thumb When the Dual Thumb Track Bar is Disabled")]
		[Category("DualThumbTrackBar")]
		public Image TopThumbDisabledImage
		{
			get
			{
				return m_topThumbDisabledImage;
			}
			set
			{
				m_topThumbDisabledImage = value;
				RecalculateTopThumbImageMaxThickness();
				RecalculateTopThumbPosition();
				Invalidate();
			}
		}

		private bool ShouldSerializeTopThumbDisabledImage()
		{
			return TopThumbDisabledImage != null;
		}

		private void ResetTopThumbDisabledImage()
		{
			TopThumbDisabledImage = null;
		}

		/// <summary>
		/// Positive values move the image right in every alignment. The position tables are
		/// unaffected because thumb travel is vertical.
		/// </summary>
		[Description("The Horizontal Offset for the Top Thumb Image")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(0)]
		public int TopThumbImageOffset
		{
			get
			{
				return m_topThumbImageOffset;
			}
			set
			{
				if (m_topThumbImageOffset != value)
				{
					m_topThumbImageOffset = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// When true, the Selected image replaces the Over and Normal images, unless the focused
		/// image applies.
		/// </summary>
		[Description("Whether or Not the Top Thumb is 'Selected'")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(false)]
		public bool TopThumbIsSelected
		{
			get
			{
				return m_topThumbIsSelected;
			}
			set
			{
				if (m_topThumbIsSelected != value)
				{
					m_topThumbIsSelected = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Bottom Thumb Properties
		/// <summary>
		/// Uses the same clamping and table lookup as TopThumbValue, against the bottom range and
		/// table. Neither setter compares one thumb's value with the other's.
		/// </summary>
		[Description("The Current Value for the Bottom Thumb")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(25)]
		public int BottomThumbValue
		{
			get
			{
				return m_bottomThumbValue;
			}
			set
			{
				int checkedValue = Math.Max(Math.Min(value, BottomThumbMaximum), BottomThumbMinimum);
				if (m_bottomThumbValue != checkedValue)
				{
					m_bottomThumbPreviousValue = m_bottomThumbValue;
					m_bottomThumbValue = checkedValue;
					BottomThumbPosition = m_bottomThumbValueToBottomThumbPosition[m_bottomThumbValue - BottomThumbMinimum];
				}
			}
		}

		/// <summary>
		/// Same rules as TopThumbMinimum, applied to the bottom range and table.
		/// </summary>
		[Description("The Minimum Value the Bottom Thumb Can Represent")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(0)]
		public int BottomThumbMinimum
		{
			get
			{
				return m_bottomThumbMinimum;
			}
			set
			{
				if (value > BottomThumbMaximum)
				{
					throw new ArgumentException("DualThumbTrackBar: BottomThumbMinimum can't be greater than BottomThumbMaximum!");
				}
				else if (m_bottomThumbMinimum != value)
				{
					m_bottomThumbMinimum = value;
					BottomThumbValue = Math.Max(Math.Min(BottomThumbValue, BottomThumbMaximum), BottomThumbMinimum);
					RecalculateBottomThumbPosition();
				}
			}
		}

		/// <summary>
		/// Same rules as TopThumbMaximum, applied to the bottom range and table.
		/// </summary>
		[Description("The Maximum Value the Bottom Thumb Can Represent")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(50)]
		public int BottomThumbMaximum
		{
			get
			{
				return m_bottomThumbMaximum;
			}
			set
			{
				if (value < BottomThumbMinimum)
				{
					throw new ArgumentException("DualThumbTrackBar: BottomThumbMaximum can't be less than BottomThumbMinimum!");
				}
				else if (m_bottomThumbMaximum != value)
				{
					m_bottomThumbMaximum = value;
					BottomThumbValue = Math.Max(Math.Min(BottomThumbValue, BottomThumbMaximum), BottomThumbMinimum);
					RecalculateBottomThumbPosition();
				}
			}
		}

		/// <summary>
		/// As with the top images, each setter recomputes BottomThumbImageMaxThickness and rebuilds
		/// the bottom table, which moves the bottom thumb's travel limits.
		/// </summary>
		[Description("The Normal Image for the Bottom Thumb")]
		[Category("DualThumbTrackBar")]
		public Image BottomThumbNormalImage
		{
			get
			{
				return m_bottomThumbNormalImage;
			}
			set
			{
				m_bottomThumbNormalImage = value;
				RecalculateBottomThumbImageMaxThickness();
				RecalculateBottomThumbPosition();
				Invalidate();
			}
		}

		private bool ShouldSerializeBottomThumbNormalImage()
		{
			return BottomThumbNormalImage != null;
		}

		private void ResetBottomThumbNormalImage()
		{
			BottomThumbNormalImage = null;
		}

		[Description("The Image for the Bottom Thumb When the Mouse is Over the Dual Thumb Track Bar")]
		[Category("DualThumbTrackBar")]
		public Image BottomThumbOverImage
		{
			get
			{
				return m_bottomThumbOverImage;
			}
			set
			{
				m_bottomThumbOverImage = value;
				RecalculateBottomThumbImageMaxThickness();
				RecalculateBottomThumbPosition();
				Invalidate();
			}
		}

		private bool ShouldSerializeBottomThumbOverImage()
		{
			return BottomThumbOverImage != null;
		}

		private void ResetBottomThumbOverImage()
		{
			BottomThumbOverImage = null;
		}

		[Description("The Image for the Bottom Thumb When it is 'Selected'")]
		[Category("DualThumbTrackBar")]
		public Image BottomThumbSelectedImage
		{
			get
			{
				return m_bottomThumbSelectedImage;
			}
			set
			{
				m_bottomThumbSelectedImage = value;
				RecalculateBottomThumbImageMaxThickness();
				RecalculateBottomThumbPosition();
				Invalidate();
			}
		}

		private bool ShouldSerializeBottomThumbSelectedImage()
		{
			return BottomThumbSelectedImage != null;
		}

		private void ResetBottomThumbSelectedImage()
		{
			BottomThumbSelectedImage = null;
		}

		/// <summary>
		/// Mirror of TopThumbFocusedImage: if it is null, Tab cannot move part focus from the
		/// filled bar to the bottom thumb.
		/// </summary>
		[Description("The Image for the Bottom Thumb When It Has Focus")]
		[Category("DualThumbTrackBar")]
		public Image BottomThumbFocusedImage
		{
			get
			{
				return m_bottomThumbFocusedImage;
			}
			set
			{
				m_bottomThumbFocusedImage = value;
				RecalculateBottomThumbImageMaxThickness();
				RecalculateBottomThumbPosition();
				Invalidate();
			}

		}

		private bool ShouldSerializeBottomThumbFocusedImage()
		{
			return BottomThumbFocusedImage != null;
		}

		private void ResetBottomThumbFocusedImage()
		{
			BottomThumbFocusedImage = null;
		}

		[Description("The Image for the Bottom Thumb When the Dual Thumb Track Bar is Disabled")]
		[Category("DualThumbTrackBar")]
		public Image BottomThumbDisabledImage
		{
			get
			{
				return m_bottomThumbDisabledImage;
			}
			set
			{
				m_bottomThumbDisabledImage = value;
				RecalculateBottomThumbImageMaxThickness();
				RecalculateBottomThumbPosition();
				Invalidate();
			}
		}

		private bool ShouldSerializeBottomThumbDisabledImage()
		{
			return BottomThumbDisabledImage != null;
		}

		private void ResetBottomThumbDisabledImage()
		{
			BottomThumbDisabledImage = null;
		}

		[Description("The Horizontal Offset for the Bottom Thumb Image")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(0)]
		public int BottomThumbImageOffset
		{
			get
			{
				return m_bottomThumbImageOffset;
			}
			set
			{
				if (m_bottomThumbImageOffset != value)
				{
					m_bottomThumbImageOffset = value;
					Invalidate();
				}
			}
		}

		[Description("Whether or Not the Bottom Thumb is 'Selected'")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(false)]
		public bool BottomThumbIsSelected
		{
			get
			{
				return m_bottomThumbIsSelected;
			}
			set
			{
				if (m_bottomThumbIsSelected != value)
				{
					m_bottomThumbIsSelected = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Center Bar Properties
		/// <summary>
		/// Values below 8 are stored as 8, so 3 becomes 8. The setter repaints even when the width
		/// is unchanged.
		/// </summary>
		[Description("The Width of the Center Bar")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(20)]
		public int CenterBarWidth
		{
			get
			{
				return m_centerBarWidth;
			}
			set
			{
				if (value < MIN_CENTER_BAR_WIDTH)
				{
					m_centerBarWidth = MIN_CENTER_BAR_WIDTH;
				}
				else
				{
					m_centerBarWidth = value;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Sets the horizontal placement of the center bar and the thumb images. Any value other
		/// than Center, Left or Right yields empty rectangles for the bar and thumbs, and no point
		/// falls inside those.
		/// </summary>
		[Description("How the Center Bar is Aligned in the Client Area")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(CenterBarAlignment.Center)]
		public CenterBarAlignment CenterBarAlignment
		{
			get
			{
				return m_centerBarAlignment;
			}
			set
			{
				if (m_centerBarAlignment != value)
				{
					m_centerBarAlignment = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Unfilled Center Bar Border Properties
		/// <summary>
		/// A width below 1 skips the unfilled border entirely.
		/// </summary>
		[Description("The Border Width of the 'Unfilled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(1)]
		public int UnfilledCenterBarBorderWidth
		{
			get
			{
				return m_unfilledCenterBarBorderWidth;
			}
			set
			{
				if (m_unfilledCenterBarBorderWidth != value)
				{
					m_unfilledCenterBarBorderWidth = value;
					Invalidate();
				}
			}
		}

		[Description("The Border Color of the 'Unfilled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color UnfilledCenterBarBorderColor
		{
			get
			{
				return m_unfilledCenterBarBorderColor;
			}
			set
			{
				if (m_unfilledCenterBarBorderColor != value)
				{
					m_unfilledCenterBarBorderColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Each ShouldSerialize and Reset pair for a color uses the same default as its field
		/// initializer (Color.Black here), so the designer writes only changed colors.
		/// </summary>
		private bool ShouldSerializeUnfilledCenterBarBorderColor()
		{
			return UnfilledCenterBarBorderColor != Color.Black;
		}

		private void ResetUnfilledCenterBarBorderColor()
		{
			UnfilledCenterBarBorderColor = Color.Black;
		}
		#endregion

		#region Unfilled Center Bar Color Properties
		[Description("The Color of the 'Unfilled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color UnfilledCenterBarColor
		{
			get
			{
				return m_unfilledCenterBarColor;
			}
			set
			{
				if (m_unfilledCenterBarColor != value)
				{
					m_unfilledCenterBarColor = value;
					Invalidate();
				}
			}
		}


		private bool ShouldSerializeUnfilledCenterBarColor()
		{
			return UnfilledCenterBarColor != Color.White;
		}

		private void ResetUnfilledCenterBarColor()
		{
			UnfilledCenterBarColor = Color.White;
		}
		#endregion

		#region Filled Center Bar Border Properties
		/// <summary>
		/// Used while the filled bar has neither focus nor selection. DrawFilledCenterBarBorder
		/// also skips the whole filled border, focused or not, when this is below 1.
		/// </summary>
		[Description("The Border Width of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(1)]
		public int FilledCenterBarBorderWidth
		{
			get
			{
				return m_filledCenterBarBorderWidth;
			}
			set
			{
				if (m_filledCenterBarBorderWidth != value)
				{
					m_filledCenterBarBorderWidth = value;
					Invalidate();
				}
			}
		}

		[Description("The Border Color of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color FilledCenterBarBorderColor
		{
			get
			{
				return m_filledCenterBarBorderColor;
			}
			set
			{
				if (m_filledCenterBarBorderColor != value)
				{
					m_filledCenterBarBorderColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFilledCenterBarBorderColor()
		{
			return FilledCenterBarBorderColor != Color.Black;
		}

		private void ResetFilledCenterBarBorderColor()
		{
			FilledCenterBarBorderColor = Color.Black;
		}

		/// <summary>
		/// Replaces FilledCenterBarBorderWidth while the filled bar has focus or is selected.
		/// </summary>
		[Description("The Border Width of the 'Filled' Portion of the Center Bar When It Has Focus.")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(2)]
		public int FilledCenterBarFocusedBorderWidth
		{
			get
			{
				return m_filledCenterBarFocusedBorderWidth;
			}
			set
			{
				if (m_filledCenterBarFocusedBorderWidth != value)
				{
					m_filledCenterBarFocusedBorderWidth = value;
					Invalidate();
				}
			}
		}

		[Description("The Border Color of the 'Filled' Portion of the Center Bar When It Has Focus.")]
		[Category("DualThumbTrackBar")]
		public Color FilledCenterBarFocusedBorderColor
		{
			get
			{
				return m_filledCenterBarFocusedBorderColor;
			}
			set
			{
				if (m_filledCenterBarFocusedBorderColor != value)
				{
					m_filledCenterBarFocusedBorderColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFilledCenterBarFocusedBorderColor()
		{
			return FilledCenterBarFocusedBorderColor != Color.Black;
		}

		private void ResetFilledCenterBarFocusedBorderColor()
		{
			FilledCenterBarFocusedBorderColor = Color.Black;
		}

		/// <summary>
		/// Applied only while the filled bar has focus; a selected but unfocused bar uses the
		/// focused width and color with a solid line.
		/// </summary>
		[Description("The Border Style for the 'Filled' Portion of the Center Bar When It Has Focus")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(DashStyle.Solid)]
		public DashStyle FilledCenterBarFocusedBorderStyle
		{
			get
			{
				return m_filledCenterBarFocusedBorderStyle;
			}
			set
			{
				if (m_filledCenterBarFocusedBorderStyle != value)
				{
					m_filledCenterBarFocusedBorderStyle = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Filled Center Bar Fill Properties
		/// <summary>
		/// Gradient and Hatch select the matching brush in FillFilledCenterBar; any other value
		/// fills with FilledCenterBarFillColor.
		/// </summary>
		[Description("The Style for the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public FilledCenterBarFillStyle FilledCenterBarFillStyle
		{
			get
			{
				return m_filledCenterBarFillStyle;
			}
			set
			{
				if (m_filledCenterBarFillStyle != value)
				{
					m_filledCenterBarFillStyle = value;
					Invalidate();
				}
			}
		}

		[Description("The Color for the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color FilledCenterBarFillColor
		{
			get
			{
				return m_filledCenterBarFillColor;
			}
			set
			{
				if (m_filledCenterBarFillColor != value)
				{
					m_filledCenterBarFillColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFilledCenterBarFillColor()
		{
			return FilledCenterBarFillColor != Color.Gray;
		}

		private void ResetFilledCenterBarFillColor()
		{
			FilledCenterBarFillColor = Color.Gray;
		}

		[Description("The Starting Color for the Gradient of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color FilledCenterBarGradientStartColor
		{
			get
			{
				return m_filledCenterBarGradientStartColor;
			}
			set
			{
				if (m_filledCenterBarGradientStartColor != value)
				{
					m_filledCenterBarGradientStartColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFilledCenterBarGradientStartColor()
		{
			return FilledCenterBarGradientStartColor != Color.Gray;
		}

		private void ResetFilledCenterBarGradientStartColor()
		{
			FilledCenterBarGradientStartColor = Color.Gray;
		}

		[Description("The Ending Color for the Gradient of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color FilledCenterBarGradientEndColor
		{
			get
			{
				return m_filledCenterBarGradientEndColor;
			}
			set
			{
				if (m_filledCenterBarGradientEndColor != value)
				{
					m_filledCenterBarGradientEndColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFilledCenterBarGradientEndColor()
		{
			return FilledCenterBarGradientEndColor != Color.LightGray;
		}

		private void ResetFilledCenterBarGradientEndColor()
		{
			FilledCenterBarGradientEndColor = Color.LightGray;
		}

		/// <summary>
		/// The gradient spans the filled rectangle itself, so it stretches and shrinks as the
		/// thumbs move.
		/// </summary>
		[Description("The Gradient Mode for the Gradient of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(LinearGradientMode.Horizontal)]
		public LinearGradientMode FilledCenterBarGradientMode
		{
			get
			{
				return m_filledCenterBarGradientMode;
			}
			set
			{
				if (m_filledCenterBarGradientMode != value)
				{
					m_filledCenterBarGradientMode = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// FillFilledCenterBar pins the hatch origin to the vertical middle of the filled part on
		/// each paint.
		/// </summary>
		[Description("The Hatch Style for the Hatch of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(HatchStyle.ForwardDiagonal)]
		public HatchStyle FilledCenterBarHatchStyle
		{
			get
			{
				return m_filledCenterBarHatchStyle;
			}
			set
			{
				if (m_filledCenterBarHatchStyle != value)
				{
					m_filledCenterBarHatchStyle = value;
					Invalidate();
				}
			}
		}

		[Description("The Foreground Color for the Hatch of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color FilledCenterBarHatchForeColor
		{
			get
			{
				return m_filledCenterBarHatchForeColor;
			}
			set
			{
				if (m_filledCenterBarHatchForeColor != value)
				{
					m_filledCenterBarHatchForeColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFilledCenterBarHatchForeColor()
		{
			return FilledCenterBarHatchForeColor != Color.Black;
		}

		private void ResetFilledCenterBarHatchForeColor()
		{
			FilledCenterBarHatchForeColor = Color.Black;
		}

		[Description("The Background Color for the Hatch of the 'Filled' Portion of the Center Bar.")]
		[Category("DualThumbTrackBar")]
		public Color FilledCenterBarHatchBackColor
		{
			get
			{
				return m_filledCenterBarHatchBackColor;
			}
			set
			{
				if (m_filledCenterBarHatchBackColor != value)
				{
					m_filledCenterBarHatchBackColor = value;
					Invalidate();
				}
			}
		}

		private bool ShouldSerializeFilledCenterBarHatchBackColor()
		{
			return FilledCenterBarHatchBackColor != Color.Gray;
		}

		private void ResetFilledCenterBarHatchBackColor()
		{
			FilledCenterBarHatchBackColor = Color.Gray;
		}
		#endregion

		#region FilledCenterBar Behavior Properties
		/// <summary>
		/// The setter stores the value without repainting, because the behavior affects only input
		/// handling.
		/// </summary>
		[Description("How the Filled Center Bar Scrolls the Top and Bottom Thumbs")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(FilledCenterBarScrollBehavior.Locked)]
		public FilledCenterBarScrollBehavior FilledCenterBarScrollBehavior
		{
			get
			{
				return m_filledCenterBarScrollBehavior;
			}
			set
			{
				m_filledCenterBarScrollBehavior = value;
			}
		}

		/// <summary>
		/// Selecting the filled bar gives its border the focused width and color, but not the
		/// focused dash style.
		/// </summary>
		[Description("Whether or Not the Filled Center Bar is 'Selected'")]
		[Category("DualThumbTrackBar")]
		[DefaultValue(false)]
		public bool FilledCenterBarIsSelected
		{
			get
			{
				return m_filledCenterBarIsSelected;
			}
			set
			{
				if (m_filledCenterBarIsSelected != value)
				{
					m_filledCenterBarIsSelected = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Previous Values
		/// <summary>
		/// Value held before the latest change through TopThumbValue, including changes caused by
		/// clamping when the range moves. It reads 50 until the first change.
		/// </summary>
		[Browsable(false)]
		public int TopThumbPreviousValue
		{
			get
			{
				return m_topThumbPreviousValue;
			}
		}

		[Browsable(false)]
		public int BottomThumbPreviousValue
		{
			get
			{
				return m_bottomThumbPreviousValue;
			}
		}
		#endregion

		#region BlinkColor Property
		/// <summary>
		/// Hidden from the designer and not serialized. A non-empty color repaints the unfilled bar
		/// in that color, and Color.Empty turns the overlay off; the control never changes this
		/// itself.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BlinkColor
		{
			get
			{
				return m_blinkColor;
			}
			set
			{
				if (m_blinkColor != value)
				{
					m_blinkColor = value;
					Invalidate();
				}
			}
		}
		#endregion
		#endregion

		#region Public / Non-public Instance Properties
		/// <summary>
		/// Y of the top thumb's center. It is read-only outside the class, is set from the lookup
		/// table by the value setter and by the table rebuild, and repaints when it changes.
		/// </summary>
		[Browsable(false)]
		public int TopThumbPosition
		{
			get
			{
				return m_topThumbPosition;
			}
			private set
			{
				if (m_topThumbPosition != value)
				{
					m_topThumbPosition = value;
					Invalidate();
				}
			}
		}

		[Browsable(false)]
		public int BottomThumbPosition
		{
			get
			{
				return m_bottomThumbPosition;
			}
			private set
			{
				if (m_bottomThumbPosition != value)
				{
					m_bottomThumbPosition = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Setting true is ignored while TopThumbImage is null, so a thumb with no image for its
		/// current state cannot take part focus. Otherwise the setter clears the other parts' focus
		/// and focuses the control under a guard, then raises TopThumbGotFocus only if the flag
		/// actually changed. Setting false raises TopThumbLostFocus only if the flag was true.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TopThumbHasFocus
		{
			get
			{
				return m_topThumbHasFocus;
			}
			set
			{
				if (value)
				{
					if (TopThumbImage != null)
					{
						// Clearing the other parts first raises their LostFocus events before this
						// part's GotFocus.
						BottomThumbHasFocus = false;
						FilledCenterBarHasFocus = false;
						if (!Focused)
						{
							// The guard must wrap Focus(), because OnGotFocus runs during that
							// call and would otherwise reassign part focus by tab direction.
							settingFocusProgrammitically = true;
							Focus();
							settingFocusProgrammitically = false;
						}
						if (m_topThumbHasFocus != value)
						{
							m_topThumbHasFocus = value;
							Invalidate();
							OnTopThumbGotFocus(EventArgs.Empty);
						}
					}
				}
				else
				{
					if (m_topThumbHasFocus != value)
					{
						m_topThumbHasFocus = value;
						Invalidate();
						OnTopThumbLostFocus(EventArgs.Empty);
					}
				}
			}
		}

		public event EventHandler TopThumbGotFocus;

		/// <summary>
		/// Raised from the TopThumbHasFocus setter right after the flag turns true and a repaint is
		/// requested.
		/// </summary>
		protected virtual void OnTopThumbGotFocus(EventArgs e)
		{
			if (TopThumbGotFocus != null)
			{
				TopThumbGotFocus(this, e);
			}
		}

		public event EventHandler TopThumbLostFocus;

		protected virtual void OnTopThumbLostFocus(EventArgs e)
		{
			if (TopThumbLostFocus != null)
			{
				TopThumbLostFocus(this, e);
			}
		}

		/// <summary>
		/// Mirror of TopThumbHasFocus, gated on BottomThumbImage instead.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BottomThumbHasFocus
		{
			get
			{
				return m_bottomThumbHasFocus;
			}
			set
			{
				if (value)
				{
					if (BottomThumbImage != null)
					{
						TopThumbHasFocus = false;
						FilledCenterBarHasFocus = false;
						if (!Focused)
						{
							settingFocusProgrammitically = true;
							Focus();
							settingFocusProgrammitically = false;
						}
						if (m_bottomThumbHasFocus != value)
						{
							m_bottomThumbHasFocus = value;
							Invalidate();
							OnBottomThumbGotFocus(EventArgs.Empty);
						}
					}
				}
				else
				{
					if (m_bottomThumbHasFocus != value)
					{
						m_bottomThumbHasFocus = value;
						Invalidate();
						OnBottomThumbLostFocus(EventArgs.Empty);
					}
				}
			}
		}

		public event EventHandler BottomThumbGotFocus;
		
		protected virtual void OnBottomThumbGotFocus(EventArgs e)
		{
			if (BottomThumbGotFocus != null)
			{
				BottomThumbGotFocus(this, e);
			}
		}
		
		public event EventHandler BottomThumbLostFocus;
		
		protected virtual void OnBottomThumbLostFocus(EventArgs e)
		{
			if (BottomThumbLostFocus != null)
			{
				BottomThumbLostFocus(this, e);
			}
		}

		/// <summary>
		/// Unlike the thumb versions there is no image check, so the filled bar can take part focus
		/// in any state. That is why OnGotFocus and OnMouseDown use it as the fallback part.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FilledCenterBarHasFocus
		{
			get
			{
				return m_filledCenterBarHasFocus;
			}
			set
			{
				if (value)
				{
					TopThumbHasFocus = false;
					BottomThumbHasFocus = false;
					if (!Focused)
					{
						settingFocusProgrammitically = true;
						Focus();
						settingFocusProgrammitically = false;
					}
				}
				// The events fire only when the flag actually flips.
				if (m_filledCenterBarHasFocus != value)
				{
					m_filledCenterBarHasFocus = value;
					Invalidate();
					if (value)
					{
						OnFilledCenterBarGotFocus(EventArgs.Empty);
					}
					else
					{
						OnFilledCenterBarLostFocus(EventArgs.Empty);
					}
				}
			}
		}

		public event EventHandler FilledCenterBarGotFocus;

		protected virtual void OnFilledCenterBarGotFocus(EventArgs e)
		{
			if (FilledCenterBarGotFocus != null)
			{
				FilledCenterBarGotFocus(this, e);
			}
		}

		public event EventHandler FilledCenterBarLostFocus;

		protected virtual void OnFilledCenterBarLostFocus(EventArgs e)
		{
			if (FilledCenterBarLostFocus != null)
			{
				FilledCenterBarLostFocus(this, e);
			}
		}

		/// <summary>
		/// Raised only by OnTopThumbScroll, just before the first Scroll of a tracking sequence.
		/// </summary>
		public event EventHandler TopThumbBeginTrack;

		protected virtual void OnTopThumbBeginTrack(EventArgs e)
		{
			if (TopThumbBeginTrack != null)
			{
				TopThumbBeginTrack(this, e);
			}
		}

		public event EventHandler TopThumbScroll;

		/// <summary>
		/// Repaints synchronously with Refresh so the thumb follows a drag at once. It raises
		/// BeginTrack before the first Scroll of a sequence, then Scroll, then marks the sequence
		/// as started.
		/// </summary>
		protected virtual void OnTopThumbScroll(EventArgs e)
		{
			Refresh();
			if (!TopThumbHaveScrolled)
			{
				OnTopThumbBeginTrack(EventArgs.Empty);
			}
			if (TopThumbScroll != null)
			{
				TopThumbScroll(this, e);
			}
			TopThumbHaveScrolled = true;
		}

		public event EventHandler TopThumbEndTrack;

		/// <summary>
		/// Raises EndTrack only if a Scroll fired since the last end, then resets the marker, so a
		/// click or key release without movement raises nothing. Mouse up, key up and each wheel
		/// step call this.
		/// </summary>
		protected virtual void OnTopThumbEndTrack(EventArgs e)
		{
			if (TopThumbHaveScrolled)
			{
				if (TopThumbEndTrack != null)
				{
					TopThumbEndTrack(this, e);
				}
				TopThumbHaveScrolled = false;
			}
		}

		public event EventHandler BottomThumbBeginTrack;

		protected virtual void OnBottomThumbBeginTrack(EventArgs e)
		{
			if (BottomThumbBeginTrack != null)
			{
				BottomThumbBeginTrack(this, e);
			}
		}
		
		public event EventHandler BottomThumbScroll;
		
		/// <summary>
		/// Same sequence as OnTopThumbScroll, tracked with BottomThumbHaveScrolled.
		/// </summary>
		protected virtual void OnBottomThumbScroll(EventArgs e)
		{
			Refresh();
			if (!BottomThumbHaveScrolled)
			{
				OnBottomThumbBeginTrack(EventArgs.Empty);
			}
			if (BottomThumbScroll != null)
			{
				BottomThumbScroll(this, e);
			}
			BottomThumbHaveScrolled = true;
		}
		
		public event EventHandler BottomThumbEndTrack;
		
		protected virtual void OnBottomThumbEndTrack(EventArgs e)
		{
			if (BottomThumbHaveScrolled)
			{
				if (BottomThumbEndTrack != null)
				{
					BottomThumbEndTrack(this, e);
				}
				BottomThumbHaveScrolled = false;
			}
		}

		public event EventHandler FilledCenterBarBeginTrack;

		protected virtual void OnFilledCenterBarBeginTrack(EventArgs e)
		{
			if (FilledCenterBarBeginTrack != null)
			{
				FilledCenterBarBeginTrack(this, e);
			}
		}

		public event EventHandler FilledCenterBarScroll;

		/// <summary>
		/// Same sequence for the filled bar. It fires once per input step, even when both thumbs
		/// moved.
		/// </summary>
		protected virtual void OnFilledCenterBarScroll(EventArgs e)
		{
			Refresh();
			if (!FilledCenterBarHaveScrolled)
			{
				OnFilledCenterBarBeginTrack(EventArgs.Empty);
			}
			if (FilledCenterBarScroll != null)
			{
				FilledCenterBarScroll(this, e);
			}
			FilledCenterBarHaveScrolled = true;
		}

		public event EventHandler FilledCenterBarEndTrack;

		/// <summary>
		/// Uses the same gate as OnTopThumbEndTrack, for the filled-bar sequence.
		/// </summary>
		protected virtual void OnFilledCenterBarEndTrack(EventArgs e)
		{
			if (FilledCenterBarHaveScrolled)
			{
				if (FilledCenterBarEndTrack != null)
				{
					FilledCenterBarEndTrack(this, e);
				}
				FilledCenterBarHaveScrolled = false;
			}
		}
		#endregion

		#region Protected Instance Methods
		/// <summary>
		/// Rebuilds both tables only when the height differs from the last height seen, since thumb
		/// positions depend on height alone. Example: growing from 200 to 400 pixels with no images
		/// widens the top travel from 0..99 to 0..199.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if (previousHeight != Height)
			{
				previousHeight = Height;
				RecalculateTopThumbPosition();
				RecalculateBottomThumbPosition();
				Invalidate();
			}
			base.OnLayout(levent);
		}

		/// <summary>
		/// DrawDualThumbTrackBar paints the bar before the base raises Paint, so Paint handlers
		/// draw on top of it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawDualThumbTrackBar(e.Graphics);
			base.OnPaint(e);
		}

		/// <summary>
		/// Runs the base first. Then, only when neither guard is set, it picks the entry part: the
		/// top thumb when tabbing forward or the bottom thumb when tabbing backward. If that thumb
		/// has no image for its state, the filled bar gets focus instead.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (!settingFocusProgrammitically && !settingFocusViaMouseDown)
			{
				if (tabbingForward)
				{
					if (TopThumbImage != null)
					{
						TopThumbHasFocus = true;
					}
					else
					{
						FilledCenterBarHasFocus = true;
					}
				}
				else
				{
					if (BottomThumbImage != null)
					{
						BottomThumbHasFocus = true;
					}
					else
					{
						FilledCenterBarHasFocus = true;
					}
				}
			}
		}

		/// <summary>
		/// Clears every part's focus and raises the LostFocus events that apply, so no focus border
		/// remains, since the filled border does not check Focused.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			TopThumbHasFocus = false;
			FilledCenterBarHasFocus = false;
			BottomThumbHasFocus = false;
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Focuses the control under the mouse guard, then hit-tests a left click in priority
		/// order: top thumb image, bottom thumb image, filled bar, then the rest of the center bar
		/// split at half height. A thumb hit starts a thumb drag and a filled-bar hit starts a bar
		/// drag. A click on the unfilled bar jumps that half's thumb to the cursor without starting
		/// a drag.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A click counts as forward tabbing, so the next focus entry from outside starts at
			// the top thumb.
			tabbingForward = true;
			settingFocusViaMouseDown = true;
			Focus();
			settingFocusViaMouseDown = false;
			Point mousePosition = new Point(e.X, e.Y);
			if (e.Button == MouseButtons.Left)
			{
				if (GetThumbImageRectangle(TopThumbPosition, TopThumbImage, TopThumbImageOffset).Contains(mousePosition))
				{
					// Records where in the image the grab happened. Example: thumb center at 50
					// and a click at 54 give an offset of 4, which OnMouseMove subtracts so the
					// thumb keeps that offset under the cursor.
					m_offsetFromThumbPosition = mousePosition.Y - TopThumbPosition;
					MouseIsDownOnTheTopThumb = true;
					TopThumbHasFocus = true;
				}
				else if (GetThumbImageRectangle(BottomThumbPosition, BottomThumbImage, BottomThumbImageOffset).Contains(mousePosition))
				{
					m_offsetFromThumbPosition = mousePosition.Y - BottomThumbPosition;
					MouseIsDownOnTheBottomThumb = true;
					BottomThumbHasFocus = true;
				}
				else if (FilledCenterBarRectangle.Contains(mousePosition))
				{
					MouseIsDownOnFilledCenterBar = true;
					positionMouseIsDownOnFilledCenterBar = mousePosition.Y;
					topThumbValueOnMouseDown = TopThumbValue;
					bottomThumbValueOnMouseDown = BottomThumbValue;
					// The step size comes from the half where the click landed, because the two
					// ranges can differ.
					if (mousePosition.Y < Height / 2)
					{
						// Pixels per value step, truncated. Example: a height of 400 with 20-pixel
						// top images gives a travel of 10..189 over 0..50, so 179/50 = 3.58
						// becomes 3.
						numberOfPixelsBetweenEachThumbPosition = (int) (((double) (TopThumbPositionMax - TopThumbPositionMin)) /
							((double) (TopThumbMaximum - TopThumbMinimum)));
					}
					else
					{
						numberOfPixelsBetweenEachThumbPosition = (int) (((double) (BottomThumbPositionMax - BottomThumbPositionMin)) /
							((double) (BottomThumbMaximum - BottomThumbMinimum)));
					}
					// Forces at least 1 pixel per step, so the division in OnMouseMove cannot
					// divide by zero. At a height of 200 and a range of 0..50 the raw step 79/50
					// already truncates to 1.
					numberOfPixelsBetweenEachThumbPosition = Math.Max(numberOfPixelsBetweenEachThumbPosition, 1);
					FilledCenterBarHasFocus = true;
				}
				else
				{
					// Clears the drag flags so later moves update only the hover state.
					MouseIsDownOnTheTopThumb = false;
					MouseIsDownOnTheBottomThumb = false;
					MouseIsDownOnFilledCenterBar = false;
					if (CenterBarRectangle.Contains(mousePosition))
					{
						// A Y above the control's midpoint addresses the top thumb; a Y at or
						// below it addresses the bottom thumb.
						if (mousePosition.Y < Height / 2)
						{
							SetTopThumbValueFromMousePosition(mousePosition);
							TopThumbHasFocus = true;
						}
						else
						{
							SetBottomThumbValueFromMousePosition(mousePosition);
							BottomThumbHasFocus = true;
						}
					}
				}
			}
			// Fallback for any mouse down that leaves no part focused, such as a click outside the
			// center bar or a thumb that refused focus for lack of an image.
			if (!TopThumbHasFocus && !FilledCenterBarHasFocus && !BottomThumbHasFocus)
			{
				FilledCenterBarHasFocus = true;
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// During a thumb drag, the offset-corrected Y is mapped to a value. During a filled-bar
		/// drag, both values move by the whole steps between the start Y and the current Y.
		/// Otherwise only the hover flags change.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (MouseIsDownOnTheTopThumb)
			{
				// Subtracting the grab offset maps the cursor back to where the thumb center
				// should be.
				Point mousePosition = new Point(e.X, e.Y - m_offsetFromThumbPosition);
				SetTopThumbValueFromMousePosition(mousePosition);
			}
			else if (MouseIsDownOnTheBottomThumb)
			{
				Point mousePosition = new Point(e.X, e.Y - m_offsetFromThumbPosition);
				SetBottomThumbValueFromMousePosition(mousePosition);
			}
			else if (MouseIsDownOnFilledCenterBar)
			{
				int oldTopThumbValue = TopThumbValue;
				int oldBottomThumbValue = BottomThumbValue;
				// Upward motion gives a positive change because higher values sit higher, and
				// integer division truncates toward zero. Example: start Y 100, current Y 93 and 3
				// pixels per step give 7/3 = 2, so both values rise by 2 from their mouse-down
				// values.
				int amountToChange = (positionMouseIsDownOnFilledCenterBar - e.Y) / numberOfPixelsBetweenEachThumbPosition;
				int newTopThumbValue = topThumbValueOnMouseDown + amountToChange;
				int newBottomThumbValue = bottomThumbValueOnMouseDown + amountToChange;
				if (FilledCenterBarScrollBehavior == FilledCenterBarScrollBehavior.Locked)
				{
					// Direction is judged against the current values, not the mouse-down ones. If
					// either thumb is already at its limit in that direction, the move is dropped;
					// otherwise the change is cut so both stay in range and their difference is
					// kept.
					if (newTopThumbValue < oldTopThumbValue || newBottomThumbValue < oldBottomThumbValue)
					{
						if (oldTopThumbValue == TopThumbMinimum || oldBottomThumbValue == BottomThumbMinimum)
						{
							return;
						}
						// Each cut only moves the change toward zero, so after both checks neither
						// thumb passes its minimum. Example: mouse-down values 30 and 20 with a
						// change of -25 pass the top check, the bottom check makes it -20, and the
						// values end at 10 and 0 with the gap of 10 intact.
						if (topThumbValueOnMouseDown + amountToChange < TopThumbMinimum)
						{
							amountToChange = TopThumbMinimum - topThumbValueOnMouseDown;
						}
						if (bottomThumbValueOnMouseDown + amountToChange < BottomThumbMinimum)
						{
							amountToChange = BottomThumbMinimum - bottomThumbValueOnMouseDown;
						}
					}
					else if (newTopThumbValue > oldTopThumbValue || newBottomThumbValue > oldBottomThumbValue)
					{
						if (oldTopThumbValue == TopThumbMaximum || oldBottomThumbValue == BottomThumbMaximum)
						{
							return;
						}
						if (topThumbValueOnMouseDown + amountToChange > TopThumbMaximum)
						{
							amountToChange = TopThumbMaximum - topThumbValueOnMouseDown;
						}
						if (bottomThumbValueOnMouseDown + amountToChange > BottomThumbMaximum)
						{
							amountToChange = BottomThumbMaximum - bottomThumbValueOnMouseDown;
						}
					}
				}
				// Outside Locked, each setter clamps on its own, so the gap narrows while the drag
				// stays past a limit and returns when the drag comes back.
				TopThumbValue = topThumbValueOnMouseDown + amountToChange;
				BottomThumbValue = bottomThumbValueOnMouseDown + amountToChange;
				// Scroll fires once for each move that changed at least one value.
				if (TopThumbValue != oldTopThumbValue || BottomThumbValue != oldBottomThumbValue)
				{
					OnFilledCenterBarScroll(EventArgs.Empty);
				}
			}
			else
			{
				// Hover uses the same hit order as mouse down. Any point outside the thumbs and
				// the center bar counts as filled-bar hover, which shows both thumbs' Over images.
				Point mousePosition = new Point(e.X, e.Y);
				if (GetThumbImageRectangle(TopThumbPosition, TopThumbImage, TopThumbImageOffset).Contains(mousePosition))
				{
					MouseIsOverTopThumbInteractiveArea = true;
				}
				else if (GetThumbImageRectangle(BottomThumbPosition, BottomThumbImage, BottomThumbImageOffset).Contains(mousePosition))
				{
					MouseIsOverBottomThumbInteractiveArea = true;
				}
				else if (FilledCenterBarRectangle.Contains(mousePosition))
				{
					MouseIsOverFilledCenterBarInteractiveArea = true;
				}
				else if (CenterBarRectangle.Contains(mousePosition))
				{
					if (mousePosition.Y < Height / 2)
					{
						MouseIsOverTopThumbInteractiveArea = true;
					}
					else
					{
						MouseIsOverBottomThumbInteractiveArea = true;
					}
				}
				else
				{
					MouseIsOverFilledCenterBarInteractiveArea = true;
				}
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Ends every drag, zeros the captured drag state, then closes the tracking sequences. Each
		/// EndTrack method raises its event only for a part that scrolled.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			MouseIsDownOnTheTopThumb = false;
			MouseIsDownOnTheBottomThumb = false;
			MouseIsDownOnFilledCenterBar = false;
			m_offsetFromThumbPosition = 0;
			positionMouseIsDownOnFilledCenterBar = 0;
			numberOfPixelsBetweenEachThumbPosition = 0;
			topThumbValueOnMouseDown = 0;
			bottomThumbValueOnMouseDown = 0;
			OnTopThumbEndTrack(EventArgs.Empty);
			OnBottomThumbEndTrack(EventArgs.Empty);
			OnFilledCenterBarEndTrack(EventArgs.Empty);
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Each 120 units of Delta is one value step, truncated, so a standard notch moves by 1 and
		/// a smaller delta moves nothing. Each wheel step is a complete tracking sequence: Scroll
		/// followed by EndTrack.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			int change = e.Delta / 120;
			// A positive Delta raises the focused thumb's value, which moves it up.
			if (TopThumbHasFocus)
			{
				int originalValue = TopThumbValue;
				TopThumbValue = originalValue + change;
				if (TopThumbValue != originalValue)
				{
					OnTopThumbScroll(EventArgs.Empty);
					OnTopThumbEndTrack(EventArgs.Empty);
				}
			}
			else if (BottomThumbHasFocus)
			{
				int originalValue = BottomThumbValue;
				BottomThumbValue = originalValue + change;
				if (BottomThumbValue != originalValue)
				{
					OnBottomThumbScroll(EventArgs.Empty);
					OnBottomThumbEndTrack(EventArgs.Empty);
				}
			}
			else
			{
				// With no thumb focused, the wheel moves both thumbs under the same Locked rules
				// as the filled-bar drag. A change of 0 takes the positive branch and moves
				// nothing.
				int originalTopThumbValue = TopThumbValue;
				int originalBottomThumbValue = BottomThumbValue;
				if (FilledCenterBarScrollBehavior == FilledCenterBarScrollBehavior.Locked)
				{
					if (change < 0)
					{
						if (originalTopThumbValue == TopThumbMinimum || originalBottomThumbValue == BottomThumbMinimum)
						{
							return;
						}
						// Example: values 3 and 8 with minimums of 0 and a change of -5; the top
						// check cuts the change to -3, giving 0 and 5.
						if (originalTopThumbValue + change < TopThumbMinimum)
						{
							change = TopThumbMinimum - originalTopThumbValue;
						}
						if (originalBottomThumbValue + change < BottomThumbMinimum)
						{
							change = BottomThumbMinimum - originalBottomThumbValue;
						}
					}
					else
					{
						if (originalTopThumbValue == TopThumbMaximum || originalBottomThumbValue == BottomThumbMaximum)
						{
							return;
						}
						if (originalTopThumbValue + change > TopThumbMaximum)
						{
							change = TopThumbMaximum - originalTopThumbValue;
						}
						if (originalBottomThumbValue + change > BottomThumbMaximum)
						{
							change = BottomThumbMaximum - originalBottomThumbValue;
						}
					}
				}
				TopThumbValue = originalTopThumbValue + change;
				BottomThumbValue = originalBottomThumbValue + change;
				if (TopThumbValue != originalTopThumbValue || BottomThumbValue != originalBottomThumbValue)
				{
					OnFilledCenterBarScroll(EventArgs.Empty);
					OnFilledCenterBarEndTrack(EventArgs.Empty);
				}
			}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// Clearing all three hover flags returns both thumbs to their Normal or Selected images.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			MouseIsOverTopThumbInteractiveArea = false;
			MouseIsOverFilledCenterBarInteractiveArea = false;
			MouseIsOverBottomThumbInteractiveArea = false;
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Tab and Shift+Tab are claimed only while another part of this control lies in that
		/// direction, and claiming them moves part focus as a side effect: forward runs top thumb,
		/// filled bar, bottom thumb, and backward runs the reverse. At the last part the key goes
		/// to base handling, so focus leaves the control as usual. Arrow, Home, End and Page keys
		/// are always claimed, so they reach OnKeyDown instead of moving focus between controls.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			bool isInputKey = false;
			if (keyData == Keys.Tab)
			{
				tabbingForward = true;
				if (TopThumbHasFocus)
				{
					FilledCenterBarHasFocus = true;
					isInputKey = true;
				}
				else if ((FilledCenterBarHasFocus) && (BottomThumbImage != null))
				{
					BottomThumbHasFocus = true;
					isInputKey = true;
				}
			}
			else if (keyData == (Keys.Tab | Keys.Shift))
			{
				// Stored in the shared static flag, which OnGotFocus reads when focus next arrives
				// from outside.
				tabbingForward = false;
				if (BottomThumbHasFocus)
				{
					FilledCenterBarHasFocus = true;
					isInputKey = true;
				}
				else if ((FilledCenterBarHasFocus) && (TopThumbImage != null))
				{
					TopThumbHasFocus = true;
					isInputKey = true;
				}
			}
			else if ((keyData == Keys.Up) || (keyData == Keys.Right) || (keyData == Keys.Down) || 
				(keyData == Keys.Left) || (keyData == Keys.Home) || (keyData == Keys.End) || 
				(keyData == Keys.PageDown) || (keyData == Keys.PageUp))
			{
				isInputKey = true;
			}
			if (isInputKey)
			{
				return true;
			}
			else
			{
				return base.IsInputKey(keyData);
			}
		}

		/// <summary>
		/// Steps the focused thumb, or both thumbs when neither thumb has part focus, by one value
		/// per key press. Up, Left and PageUp raise values and move thumbs up; Down, Right and
		/// PageDown lower them; the Page keys step by 1 like the arrows. KeyData includes
		/// modifiers, so combinations such as Shift+Up match no case.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			int oldTopThumbValue;
			int oldBottomThumbValue;
			switch (e.KeyData)
			{
				case Keys.PageUp:
				case Keys.Left:
				case Keys.Up:
					if (TopThumbHasFocus)
					{
						oldTopThumbValue = TopThumbValue;
						++TopThumbValue;
						if (TopThumbValue != oldTopThumbValue)
						{
							OnTopThumbScroll(EventArgs.Empty);
						}
					}
					else if (BottomThumbHasFocus)
					{
						oldBottomThumbValue = BottomThumbValue;
						++BottomThumbValue;
						if (BottomThumbValue != oldBottomThumbValue)
						{
							OnBottomThumbScroll(EventArgs.Empty);
						}
					}
					else
					{
						oldTopThumbValue = TopThumbValue;
						oldBottomThumbValue = BottomThumbValue;
						// In Locked mode the step is refused if either thumb is already at its
						// maximum, which keeps the gap.
						if (FilledCenterBarScrollBehavior == FilledCenterBarScrollBehavior.Locked)
						{
							if (oldTopThumbValue == TopThumbMaximum || oldBottomThumbValue == BottomThumbMaximum)
							{
								return;
							}
						}
						// Outside Locked, each setter clamps separately, so at a limit only the
						// other thumb moves.
						++TopThumbValue;
						++BottomThumbValue;
						if (TopThumbValue != oldTopThumbValue || BottomThumbValue != oldBottomThumbValue)
						{
							OnFilledCenterBarScroll(EventArgs.Empty);
						}
					}
					break;
				case Keys.PageDown:
				case Keys.Right:
				case Keys.Down:
					if (TopThumbHasFocus)
					{
						oldTopThumbValue = TopThumbValue;
						--TopThumbValue;
						if (TopThumbValue != oldTopThumbValue)
						{
							OnTopThumbScroll(EventArgs.Empty);
						}
					}
					else if (BottomThumbHasFocus)
					{
						oldBottomThumbValue = BottomThumbValue;
						--BottomThumbValue;
						if (BottomThumbValue != oldBottomThumbValue)
						{
							OnBottomThumbScroll(EventArgs.Empty);
						}
					}
					else
					{
						oldTopThumbValue = TopThumbValue;
						oldBottomThumbValue = BottomThumbValue;
						if (FilledCenterBarScrollBehavior == FilledCenterBarScrollBehavior.Locked)
						{
							if (oldTopThumbValue == TopThumbMinimum || oldBottomThumbValue == BottomThumbMinimum)
							{
								return;
							}
						}
						--TopThumbValue;
						--BottomThumbValue;
						if (TopThumbValue != oldTopThumbValue || BottomThumbValue != oldBottomThumbValue)
						{
							OnFilledCenterBarScroll(EventArgs.Empty);
						}
					}
					break;
				case Keys.Home:
					// Home sends a focused thumb to its maximum, the top of its travel.
					if (TopThumbHasFocus)
					{
						oldTopThumbValue = TopThumbValue;
						TopThumbValue = TopThumbMaximum;
						if (TopThumbValue != oldTopThumbValue)
						{
							OnTopThumbScroll(EventArgs.Empty);
						}
					}
					else if (BottomThumbHasFocus)
					{
						oldBottomThumbValue = BottomThumbValue;
						BottomThumbValue = BottomThumbMaximum;
						if (BottomThumbValue != oldBottomThumbValue)
						{
							OnBottomThumbScroll(EventArgs.Empty);
						}
					}
					else
					{
						oldTopThumbValue = TopThumbValue;
						oldBottomThumbValue = BottomThumbValue;
						// Both thumbs move by the smaller headroom under every scroll behavior, so
						// the gap is kept. Example: values 40 and 20 with maximums of 50 have
						// headroom 10 and 30, so both rise by 10, to 50 and 30.
						int ableToChangeTopThumb = TopThumbMaximum - oldTopThumbValue;
						int ableToChangeBottomThumb = BottomThumbMaximum - oldBottomThumbValue;
						if (ableToChangeTopThumb < ableToChangeBottomThumb)
						{
							TopThumbValue += ableToChangeTopThumb;
							BottomThumbValue += ableToChangeTopThumb;
						}
						else
						{
							TopThumbValue += ableToChangeBottomThumb;
							BottomThumbValue += ableToChangeBottomThumb;
						}
						if (TopThumbValue != oldTopThumbValue || BottomThumbValue != oldBottomThumbValue)
						{
							OnFilledCenterBarScroll(EventArgs.Empty);
						}
					}
					break;
				case Keys.End:
					if (TopThumbHasFocus)
					{
						oldTopThumbValue = TopThumbValue;
						TopThumbValue = TopThumbMinimum;
						if (TopThumbValue != oldTopThumbValue)
						{
							OnTopThumbScroll(EventArgs.Empty);
						}
					}
					else if (BottomThumbHasFocus)
					{
						oldBottomThumbValue = BottomThumbValue;
						BottomThumbValue = BottomThumbMinimum;
						if (BottomThumbValue != oldBottomThumbValue)
						{
							OnBottomThumbScroll(EventArgs.Empty);
						}
					}
					else
					{
						oldTopThumbValue = TopThumbValue;
						oldBottomThumbValue = BottomThumbValue;
						// Mirror of Home, with room measured down to each minimum. Example: values
						// 40 and 20 with minimums of 0 have room 40 and 20, so both drop by 20, to
						// 20 and 0.
						int ableToChangeTopThumb = oldTopThumbValue - TopThumbMinimum;
						int ableToChangeBottomThumb = oldBottomThumbValue - BottomThumbMinimum;
						if (ableToChangeTopThumb < ableToChangeBottomThumb)
						{
							TopThumbValue -= ableToChangeTopThumb;
							BottomThumbValue -= ableToChangeTopThumb;
						}
						else
						{
							TopThumbValue -= ableToChangeBottomThumb;
							BottomThumbValue -= ableToChangeBottomThumb;
						}
						if (TopThumbValue != oldTopThumbValue || BottomThumbValue != oldBottomThumbValue)
						{
							OnFilledCenterBarScroll(EventArgs.Empty);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Releasing any key closes the open tracking sequences. Holding an arrow key therefore
		/// gives one BeginTrack, repeated Scroll events and one EndTrack.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			OnTopThumbEndTrack(EventArgs.Empty);
			OnBottomThumbEndTrack(EventArgs.Empty);
			OnFilledCenterBarEndTrack(EventArgs.Empty);
		}
		#endregion

		#region Private Instance Properties And Methods
		#region Center Bar
		/// <summary>
		/// Full-height column of CenterBarWidth placed by alignment. Example: a control width of 40
		/// and a bar width of 20 with Center give X = 10.
		/// </summary>
		private Rectangle CenterBarRectangle
		{
			get
			{
				if (CenterBarAlignment == CenterBarAlignment.Center)
				{
					return new Rectangle((Width - CenterBarWidth)/2, 0, CenterBarWidth, Height);
				}
				else if (CenterBarAlignment == CenterBarAlignment.Left)
				{
					return new Rectangle(0, 0, CenterBarWidth, Height);
				}
				else if (CenterBarAlignment == CenterBarAlignment.Right)
				{
					return new Rectangle(Width - CenterBarWidth, 0, CenterBarWidth, Height);
				}
				else
				{
					return Rectangle.Empty;
				}
			}
		}

		/// <summary>
		/// The same column limited to the span from the top thumb's Y to the bottom thumb's Y,
		/// inclusive, hence the +1. Example: positions 50 and 150 give Y 50 and height 101.
		/// </summary>
		private Rectangle FilledCenterBarRectangle
		{
			get
			{
				if (CenterBarAlignment == CenterBarAlignment.Center)
				{
					return new Rectangle((Width - CenterBarWidth) / 2, TopThumbPosition, CenterBarWidth, (BottomThumbPosition - TopThumbPosition) + 1);
				}
				else if (CenterBarAlignment == CenterBarAlignment.Left)
				{
					return new Rectangle(0, TopThumbPosition, CenterBarWidth, (BottomThumbPosition - TopThumbPosition) + 1);
				}
				else if (CenterBarAlignment == CenterBarAlignment.Right)
				{
					return new Rectangle(Width - CenterBarWidth, TopThumbPosition, CenterBarWidth, (BottomThumbPosition - TopThumbPosition) + 1);
				}
				else
				{
					return Rectangle.Empty;
				}
			}
		}
		#endregion

		#region Top Thumb
		/// <summary>
		/// Picks the image for the current state in priority order: disabled; focused (control
		/// focused and the top thumb or filled bar holds part focus); selected; hover over the top
		/// thumb or filled bar; then normal. A null result hides the thumb, makes its hit rectangle
		/// empty and stops it taking part focus.
		/// </summary>
		private Image TopThumbImage
		{
			get
			{
				Image topThumbImageToUse = null;
				if (!Enabled)
				{
					topThumbImageToUse = TopThumbDisabledImage;
				}
				else
				{
					if ((Focused) && ((TopThumbHasFocus) || (FilledCenterBarHasFocus)))
					{
						topThumbImageToUse = TopThumbFocusedImage;
					}
					else
					{
						if (TopThumbIsSelected)
						{
							topThumbImageToUse = TopThumbSelectedImage;
						}
						else if ((MouseIsOverTopThumbInteractiveArea) || (MouseIsOverFilledCenterBarInteractiveArea))
						{
							topThumbImageToUse = TopThumbOverImage;
						}
						else
						{
							topThumbImageToUse = TopThumbNormalImage;
						}
					}
				}
				return topThumbImageToUse;
			}
		}

		private int TopThumbImageMaxThickness
		{
			get
			{
				return m_topThumbImageMaxThickness;
			}
		}

		/// <summary>
		/// Largest height of the five images, or 0 when none is set. Widths are ignored because
		/// thumbs travel vertically.
		/// </summary>
		private void RecalculateTopThumbImageMaxThickness()
		{
			Size imageSize = new Size();
			if (TopThumbNormalImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, TopThumbNormalImage.Height);
			}
			if (TopThumbOverImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, TopThumbOverImage.Height);
			}
			if (TopThumbSelectedImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, TopThumbSelectedImage.Height);
			}
			if (TopThumbFocusedImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, TopThumbFocusedImage.Height);
			}
			if (TopThumbDisabledImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, TopThumbDisabledImage.Height);
			}
			m_topThumbImageMaxThickness = imageSize.Height;
		}

		/// <summary>
		/// Top travel runs from half the image thickness below the top edge to just above the
		/// midpoint. Example: a height of 200 with 20-pixel images gives Min 10 and Max
		/// (200-20)/2-1 = 89.
		/// </summary>
		private int TopThumbPositionMin
		{
			get
			{
				return TopThumbImageMaxThickness/2;
			}
		}

		private int TopThumbPositionMax
		{
			get
			{
				return (Height - TopThumbImageMaxThickness)/2 - 1;
			}
		}

		/// <summary>
		/// Drag flags: mouse down sets the flag for the part grabbed, mouse up clears all of them,
		/// and OnMouseMove checks them in top, bottom, filled order.
		/// </summary>
		private bool MouseIsDownOnTheTopThumb
		{
			get
			{
				return m_mouseIsDownOnTheTopThumb;
			}
			set
			{
				m_mouseIsDownOnTheTopThumb = value;
			}
		}

		/// <summary>
		/// Tracking-sequence marker, written only by OnTopThumbScroll and OnTopThumbEndTrack.
		/// </summary>
		private bool TopThumbHaveScrolled
		{
			get
			{
				return m_topThumbHaveScrolled;
			}
			set
			{
				m_topThumbHaveScrolled = value;
			}
		}
		#endregion

		#region Bottom Thumb
		/// <summary>
		/// Same priority as TopThumbImage, using the bottom flags and images.
		/// </summary>
		private Image BottomThumbImage
		{
			get
			{
				Image bottomThumbImageToUse = null;
				if (!Enabled)
				{
					bottomThumbImageToUse = BottomThumbDisabledImage;
				}
				else
				{
					if ((Focused) && ((BottomThumbHasFocus) || (FilledCenterBarHasFocus)))
					{
						bottomThumbImageToUse = BottomThumbFocusedImage;
					}
					else
					{
						if (BottomThumbIsSelected)
						{
							bottomThumbImageToUse = BottomThumbSelectedImage;
						}
						else if ((MouseIsOverBottomThumbInteractiveArea) || (MouseIsOverFilledCenterBarInteractiveArea))
						{
							bottomThumbImageToUse = BottomThumbOverImage;
						}
						else
						{
							bottomThumbImageToUse = BottomThumbNormalImage;
						}
					}
				}
				return bottomThumbImageToUse;
			}
		}

		private int BottomThumbImageMaxThickness
		{
			get
			{
				return m_bottomThumbImageMaxThickness;
			}
		}

		private void RecalculateBottomThumbImageMaxThickness()
		{
			Size imageSize = new Size();
			if (BottomThumbNormalImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, BottomThumbNormalImage.Height);
			}
			if (BottomThumbOverImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, BottomThumbOverImage.Height);
			}
			if (BottomThumbSelectedImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, BottomThumbSelectedImage.Height);
			}
			if (BottomThumbFocusedImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, BottomThumbFocusedImage.Height);
			}
			if (BottomThumbDisabledImage != null)
			{
				imageSize.Height = Math.Max(imageSize.Height, BottomThumbDisabledImage.Height);
			}
			m_bottomThumbImageMaxThickness = imageSize.Height;
		}
		
		/// <summary>
		/// Bottom travel starts half a thickness below the midpoint and ends half a thickness above
		/// the bottom edge. Example: a height of 200 with 20-pixel images gives Min (200+20)/2 =
		/// 110 and Max 200-10-1 = 189. Top travel ends below the midpoint and bottom travel starts
		/// at or after it, so the two never overlap.
		/// </summary>
		private int BottomThumbPositionMin
		{
			get
			{
				return (Height + BottomThumbImageMaxThickness)/2;
			}
		}
		
		private int BottomThumbPositionMax
		{
			get
			{
				return Height - BottomThumbImageMaxThickness/2 - 1;
			}
		}
		
		private bool MouseIsDownOnTheBottomThumb
		{
			get
			{
				return m_mouseIsDownOnTheBottomThumb;
			}
			set
			{
				m_mouseIsDownOnTheBottomThumb = value;
			}
		}
		
		private bool BottomThumbHaveScrolled
		{
			get
			{
				return m_bottomThumbHaveScrolled;
			}
			set
			{
				m_bottomThumbHaveScrolled = value;
			}
		}
		#endregion

		#region Filled Center Bar
		private bool MouseIsDownOnFilledCenterBar
		{
			get
			{
				return m_mouseIsDownOnFilledCenterBar;
			}
			set
			{
				m_mouseIsDownOnFilledCenterBar = value;
			}
		}

		private bool FilledCenterBarHaveScrolled
		{
			get
			{
				return m_filledCenterBarHaveScrolled;
			}
			set
			{
				m_filledCenterBarHaveScrolled = value;
			}
		}
		#endregion

		#region Mouse Over
		/// <summary>
		/// Setting true clears the other two hover flags through their fields; setting false
		/// changes only this flag. It repaints only on a change.
		/// </summary>
		private bool MouseIsOverTopThumbInteractiveArea
		{
			get
			{
				return m_mouseIsOverTopThumbInteractiveArea;
			}
			set
			{
				if (m_mouseIsOverTopThumbInteractiveArea != value)
				{
					if (value)
					{
						m_mouseIsOverTopThumbInteractiveArea = true;
						m_mouseIsOverFilledCenterBarInteractiveArea = false;
						m_mouseIsOverBottomThumbInteractiveArea = false;
					}
					else
					{
						m_mouseIsOverTopThumbInteractiveArea = false;
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Setting true clears both thumb hover flags, and both thumbs then show their Over images
		/// through the shared filled-bar check.
		/// </summary>
		private bool MouseIsOverFilledCenterBarInteractiveArea
		{
			get
			{
				return m_mouseIsOverFilledCenterBarInteractiveArea;
			}
			set
			{
				if (m_mouseIsOverFilledCenterBarInteractiveArea != value)
				{
					if (value)
					{
						m_mouseIsOverTopThumbInteractiveArea = false;
						m_mouseIsOverFilledCenterBarInteractiveArea = true;
						m_mouseIsOverBottomThumbInteractiveArea = false;
					}
					else
					{
						m_mouseIsOverFilledCenterBarInteractiveArea = false;
					}
					Invalidate();
				}
			}
		}
		
		private bool MouseIsOverBottomThumbInteractiveArea
		{
			get
			{
				return m_mouseIsOverBottomThumbInteractiveArea;
			}
			set
			{
				if (m_mouseIsOverBottomThumbInteractiveArea != value)
				{
					if (value)
					{
						m_mouseIsOverTopThumbInteractiveArea = false;
						m_mouseIsOverFilledCenterBarInteractiveArea = false;
						m_mouseIsOverBottomThumbInteractiveArea = true;
					}
					else
					{
						m_mouseIsOverBottomThumbInteractiveArea = false;
					}
					Invalidate();
				}
			}
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Skips drawing for a zero-sized control. The order builds up the layers: unfilled fill,
		/// blink overlay, filled fill, the unfilled border clipped away from the filled part, the
		/// filled border, and the thumbs last so they cover the bar.
		/// </summary>
		private void DrawDualThumbTrackBar(Graphics g)
		{
			if ((Height == 0) || (Width == 0) || (CenterBarWidth == 0))
			{
				return;
			}
			FillUnfilledCenterBar(g);
			FillUnfilledCenterBarWithBlinkColorIfNecessary(g);
			FillFilledCenterBar(g);
			DrawUnfilledCenterBarBorder(g);
			DrawFilledCenterBarBorder(g);
			DrawThumbs(g);
		}

		#region CenterBar

		/// <summary>
		/// Clipping out the filled rectangle keeps the unfilled color out of the filled part;
		/// ResetClip restores the Graphics for the next step.
		/// </summary>
		private void FillUnfilledCenterBar(Graphics g)
		{
			using (Brush brush = new SolidBrush(UnfilledCenterBarColor))
			{
				Rectangle rectangle = CenterBarRectangle;
				g.SmoothingMode = SmoothingMode.Default;
				g.SetClip(FilledCenterBarRectangle, CombineMode.Exclude);
				g.FillRectangle(brush, rectangle);
				g.ResetClip();
			}
		}

		/// <summary>
		/// Builds one brush for the fill style, fills with it and disposes it in the finally block.
		/// </summary>
		private void FillFilledCenterBar(Graphics g)
		{
			Brush brush = null;
			try
			{
				Rectangle rectangle = FilledCenterBarRectangle;
				if (FilledCenterBarFillStyle == FilledCenterBarFillStyle.Gradient)
				{
					g.SmoothingMode = SmoothingMode.Default;
					brush = new LinearGradientBrush(FilledCenterBarRectangle, FilledCenterBarGradientStartColor,
						FilledCenterBarGradientEndColor, FilledCenterBarGradientMode);
				}
				else if (FilledCenterBarFillStyle == FilledCenterBarFillStyle.Hatch)
				{
					// Anchoring the hatch origin to the filled part's middle ties the pattern to
					// the bar rather than to the control. The rectangle then shrinks by one pixel
					// each way, and antialiasing is turned on for this style only.
					g.RenderingOrigin = new Point(g.RenderingOrigin.X, rectangle.Y + rectangle.Height/2);
					rectangle.Width -= 1;
					rectangle.Height -= 1;
					g.SmoothingMode = SmoothingMode.AntiAlias;
					brush = new HatchBrush(FilledCenterBarHatchStyle, FilledCenterBarHatchForeColor,
						FilledCenterBarHatchBackColor);
				}
				else
				{
					g.SmoothingMode = SmoothingMode.Default;
					brush = new SolidBrush(FilledCenterBarFillColor);
				}
				g.FillRectangle(brush, rectangle);
			}
			finally
			{
				brush.Dispose();
			}
		}

		/// <summary>
		/// Painted after the unfilled color under the same clip, so it covers the whole unfilled
		/// bar and leaves the filled part alone.
		/// </summary>
		private void FillUnfilledCenterBarWithBlinkColorIfNecessary(Graphics g)
		{
			if (!BlinkColor.IsEmpty)
			{
				using (Brush brush = new SolidBrush(BlinkColor))
				{
					Rectangle rectangle = CenterBarRectangle;
					g.SmoothingMode = SmoothingMode.Default;
					g.SetClip(FilledCenterBarRectangle, CombineMode.Exclude);
					g.FillRectangle(brush, rectangle);
					g.ResetClip();
				}
			}
		}

		/// <summary>
		/// Insets the rectangle by half the pen width and shrinks it by the full width, because a
		/// pen straddles the outline. Example: a 3-pixel pen on a 20-pixel bar moves X by 1 and
		/// makes Width 17, so the stroke covers exactly the bar's 20 columns.
		/// </summary>
		private void DrawUnfilledCenterBarBorder(Graphics g)
		{
			if (UnfilledCenterBarBorderWidth < 1)
			{
				return;
			}
			Rectangle barRectangle = CenterBarRectangle;
			barRectangle.X += UnfilledCenterBarBorderWidth/2;
			barRectangle.Y += UnfilledCenterBarBorderWidth/2;
			barRectangle.Width -= 1 + UnfilledCenterBarBorderWidth - 1;
			barRectangle.Height -= 1 + UnfilledCenterBarBorderWidth - 1;
			using (Pen pen = new Pen(UnfilledCenterBarBorderColor, UnfilledCenterBarBorderWidth))
			{
				g.SmoothingMode = SmoothingMode.Default;
				g.SetClip(FilledCenterBarRectangle, CombineMode.Exclude);
				g.DrawRectangle(pen, barRectangle);
				g.ResetClip();
			}
		}

		private void DrawFilledCenterBarBorder(Graphics g)
		{
			// Focus or selection picks the focused width and color. The check below tests the
			// unfocused width, so a value under 1 there skips the border in every state.
			int penWidth = (FilledCenterBarHasFocus) || (FilledCenterBarIsSelected) ? FilledCenterBarFocusedBorderWidth : FilledCenterBarBorderWidth;
			if (FilledCenterBarBorderWidth < 1)
			{
				return;
			}
			Rectangle barRectangle = FilledCenterBarRectangle;
			barRectangle.X += penWidth / 2;
			barRectangle.Y += penWidth / 2;
			barRectangle.Width -= 1 + penWidth - 1;
			barRectangle.Height -= 1 + penWidth - 1;
			Color penColor = (FilledCenterBarHasFocus) || (FilledCenterBarIsSelected) ? FilledCenterBarFocusedBorderColor : FilledCenterBarBorderColor;
			using (Pen pen = new Pen(penColor, penWidth))
			{
				// The dash style applies only with focus, not for selection alone.
				pen.DashStyle = FilledCenterBarHasFocus ? FilledCenterBarFocusedBorderStyle : DashStyle.Solid;
				g.SmoothingMode = SmoothingMode.Default;
				g.DrawRectangle(pen, barRectangle);
			}
		}
		#endregion

		#region Thumbs
		/// <summary>
		/// Each thumb is drawn at its image's own size, centered vertically on its position.
		/// </summary>
		private void DrawThumbs(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.Default;
			Image topThumbImage = TopThumbImage;
			if (topThumbImage != null)
			{
				g.DrawImage(topThumbImage, GetThumbImageRectangle(TopThumbPosition, topThumbImage ,TopThumbImageOffset));
			}
			Image bottomThumbImage = BottomThumbImage;
			if (bottomThumbImage != null)
			{
				g.DrawImage(bottomThumbImage, GetThumbImageRectangle(BottomThumbPosition, bottomThumbImage, BottomThumbImageOffset));
			}
		}
		#endregion
		#endregion

		#region Top and Bottom Thumb Positions
		/// <summary>
		/// Builds one entry per value from minimum to maximum, mapping the minimum to the lowest Y
		/// of the top travel and the maximum to the highest. Entries fall in even steps, rounded by
		/// Convert.ToInt32, where ties go to the even number. Example: travel 10..89 and range
		/// 0..50 give value 0 at 89, value 50 at 10, and value 25 at 10 + round(39.5) = 50. A
		/// single-value range gives one entry at the lowest Y.
		/// </summary>
		private void RecalculateTopThumbPosition()
		{
			int topThumbPositionMin = TopThumbPositionMin;
			int topThumbPositionMax = TopThumbPositionMax;
			double change = (double) (topThumbPositionMax - topThumbPositionMin);
			int min = TopThumbMinimum;
			int max = TopThumbMaximum;
			double range = (double) (max - min);
			int count = max - min + 1;
			m_topThumbValueToTopThumbPosition = new int[count];
			for (int i = 0; i < count; ++i)
			{
				double imageValuePercentage = range > 0 ? 1.0 - (double) i/range : 1.0;
				m_topThumbValueToTopThumbPosition[i] = topThumbPositionMin + Convert.ToInt32(change*imageValuePercentage);
			}
			// Must follow the table build. The current value is already in range because the range
			// setters clamp it before calling this.
			TopThumbPosition = m_topThumbValueToTopThumbPosition[TopThumbValue - min];
		}
		
		/// <summary>
		/// Same construction over the bottom travel and range.
		/// </summary>
		private void RecalculateBottomThumbPosition()
		{
			int bottomThumbPositionMin = BottomThumbPositionMin;
			int bottomThumbPositionMax = BottomThumbPositionMax;
			double change = (double) (bottomThumbPositionMax - bottomThumbPositionMin);
			int min = BottomThumbMinimum;
			int max = BottomThumbMaximum;
			double range = (double) (max - min);
			int count = max - min + 1;
			m_bottomThumbValueToBottomThumbPosition = new int[count];
			for (int i = 0; i < count; ++i)
			{
				double imageValuePercentage = range > 0 ? 1.0 - (double) i/range : 1.0;
				m_bottomThumbValueToBottomThumbPosition[i] = bottomThumbPositionMin + Convert.ToInt32(change*imageValuePercentage);
			}
			BottomThumbPosition = m_bottomThumbValueToBottomThumbPosition[BottomThumbValue - min];
		}
		#endregion

		#region General Purpose
		/// <summary>
		/// The image rectangle is centered vertically on the position. Horizontally it is centered
		/// in the whole control for Center, or flush with the left or right edge, then shifted by
		/// the offset. A null image or an unknown alignment yields Rectangle.Empty, which contains
		/// no point, so such a thumb cannot be hit.
		/// </summary>
		private Rectangle GetThumbImageRectangle(int thumbPosition, Image thumbImage, int thumbImageOffset)
		{
			if (thumbImage == null)
			{
				return Rectangle.Empty;
			}
			if (CenterBarAlignment == CenterBarAlignment.Center)
			{
				return new Rectangle((Width - thumbImage.Width)/2 + thumbImageOffset, thumbPosition - thumbImage.Height/2,
					thumbImage.Width, thumbImage.Height);
			}
			else if (CenterBarAlignment == CenterBarAlignment.Left)
			{
				return new Rectangle(thumbImageOffset, thumbPosition - thumbImage.Height/2, thumbImage.Width, thumbImage.Height);
			}
			else if (CenterBarAlignment == CenterBarAlignment.Right)
			{
				return new Rectangle(Width - thumbImage.Width + thumbImageOffset, thumbPosition - thumbImage.Height/2,
					thumbImage.Width, thumbImage.Height);
			}
			else
			{
				return Rectangle.Empty;
			}
		}
		#endregion

		#region Get Thumb Values From Mouse Position
		/// <summary>
		/// Moves the top thumb to the value nearest the Y and raises Scroll only if the value
		/// changed.
		/// </summary>
		private void SetTopThumbValueFromMousePosition(Point mousePosition)
		{
			int topThumbValueFromMousePosition = FindTopThumbValueFromMousePosition(mousePosition.Y);
			if (TopThumbValue != topThumbValueFromMousePosition)
			{
				TopThumbValue = topThumbValueFromMousePosition;
				OnTopThumbScroll(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Searches from the current value toward the cursor, so small drags need short walks; a
		/// cursor above the thumb means a higher value.
		/// </summary>
		private int FindTopThumbValueFromMousePosition(int mousePosition)
		{
			if (mousePosition < TopThumbPosition)
			{
				return FindTopThumbValueByIteratingUpwardsOverThumbPositions(mousePosition);
			}
			else
			{
				return FindTopThumbValueByIteratingDownwardsOverThumbPositions(mousePosition);
			}
		}

		/// <summary>
		/// Table Y decreases as the index grows. The first neighbor at or above the cursor brackets
		/// it, and the pair's midpoint picks the nearer value, with ties going to the higher.
		/// Example: entries 48 and 46 for values 26 and 27 with the cursor at 47 give a midpoint of
		/// 47; 47 &gt; 47 fails, so the result is 27. A cursor past the last entry returns the
		/// maximum.
		/// </summary>
		private int FindTopThumbValueByIteratingUpwardsOverThumbPositions(int mousePosition)
		{
			int topThumbPositionCount = TopThumbMaximum - TopThumbMinimum + 1;
			for (int i = TopThumbValue - TopThumbMinimum; i < topThumbPositionCount - 1; ++i)
			{
				int topThumbPosition1 = m_topThumbValueToTopThumbPosition[i + 1];
				if (mousePosition >= topThumbPosition1)
				{
					int topThumbPosition0 = m_topThumbValueToTopThumbPosition[i];
					if (mousePosition > (topThumbPosition0 + topThumbPosition1)/2)
					{
						return i + TopThumbMinimum;
					}
					else
					{
						return i + TopThumbMinimum + 1;
					}
				}
			}
			return TopThumbMaximum;
		}
		
		/// <summary>
		/// Mirror walk toward lower values. A cursor below the lowest entry returns the minimum,
		/// and a tie at the midpoint again goes to the higher value.
		/// </summary>
		private int FindTopThumbValueByIteratingDownwardsOverThumbPositions(int mousePosition)
		{
			for (int i = TopThumbValue - TopThumbMinimum; i > 0; --i)
			{
				int topThumbPosition0 = m_topThumbValueToTopThumbPosition[i-1];
				if (mousePosition <= topThumbPosition0)
				{
					int topThumbPosition1 = m_topThumbValueToTopThumbPosition[i];
					if (mousePosition > (topThumbPosition1 + topThumbPosition0)/2)
					{
						return i + TopThumbMinimum - 1;
					}
					else
					{
						return i + TopThumbMinimum;
					}
				}
			}
			return TopThumbMinimum;
		}

		/// <summary>
		/// Same nearest-value search on the bottom table, raising the bottom Scroll event only on a
		/// change.
		/// </summary>
		private void SetBottomThumbValueFromMousePosition(Point mousePosition)
		{
			int bottomThumbValueFromMousePosition = FindBottomThumbValueFromMousePosition(mousePosition.Y);
			if (BottomThumbValue != bottomThumbValueFromMousePosition)
			{
				BottomThumbValue = bottomThumbValueFromMousePosition;
				OnBottomThumbScroll(EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// A cursor above the bottom thumb means a higher value, so the search walks upward.
		/// </summary>
		private int FindBottomThumbValueFromMousePosition(int mousePosition)
		{
			if (mousePosition < BottomThumbPosition)
			{
				return FindBottomThumbValueByIteratingUpwardsOverThumbPositions(mousePosition);
			}
			else
			{
				return FindBottomThumbValueByIteratingDownwardsOverThumbPositions(mousePosition);
			}
		}

		/// <summary>
		/// Same bracketing walk as the top version over the bottom table, returning
		/// BottomThumbMaximum past the last entry.
		/// </summary>
		private int FindBottomThumbValueByIteratingUpwardsOverThumbPositions(int mousePosition)
		{
			int bottomThumbPositionCount = BottomThumbMaximum - BottomThumbMinimum + 1;
			for (int i = BottomThumbValue - BottomThumbMinimum; i < bottomThumbPositionCount - 1; ++i)
			{
				int bottomThumbPosition1 = m_bottomThumbValueToBottomThumbPosition[i + 1];
				if (mousePosition >= bottomThumbPosition1)
				{
					int bottomThumbPosition0 = m_bottomThumbValueToBottomThumbPosition[i];
					if (mousePosition > (bottomThumbPosition0 + bottomThumbPosition1)/2)
					{
						return i + BottomThumbMinimum;
					}
					else
					{
						return i + BottomThumbMinimum + 1;
					}
				}
			}
			return BottomThumbMaximum;
		}
		
		/// <summary>
		/// Mirror walk over the bottom table, returning BottomThumbMinimum below the lowest entry.
		/// </summary>
		private int FindBottomThumbValueByIteratingDownwardsOverThumbPositions(int mousePosition)
		{
			for (int i = BottomThumbValue - BottomThumbMinimum; i > 0; --i)
			{
				int bottomThumbPosition0 = m_bottomThumbValueToBottomThumbPosition[i-1];
				if (mousePosition <= bottomThumbPosition0)
				{
					int bottomThumbPosition1 = m_bottomThumbValueToBottomThumbPosition[i];
					if (mousePosition > (bottomThumbPosition1 + bottomThumbPosition0)/2)
					{
						return i + BottomThumbMinimum - 1;
					}
					else
					{
						return i + BottomThumbMinimum;
					}
				}
			}
			return BottomThumbMinimum;
		}
		#endregion
		#endregion

		#region Protected Overriden Methods
		/// <summary>
		/// Only defers to the base. Images assigned to the thumb properties are not disposed here
		/// and are left to whoever assigned them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion
    }
}
