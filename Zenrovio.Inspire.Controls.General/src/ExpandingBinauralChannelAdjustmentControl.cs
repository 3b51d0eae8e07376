/*
 * A two-sided hearing adjustment widget. A right and a left DualThumbTrackBar each show a loud
 * position on the top thumb and a soft position on the bottom thumb, with per-side and binaural
 * increment and decrement buttons. BindToAdjustment sizes the bars from each adjustment's Taper,
 * subscribes to position, performance-string and IsMax/IsMin events, and resyncs thumbs, labels
 * and button states; UnbindFromAdjustment and Dispose remove those subscriptions. Clicks and drags
 * flow into each side's LoudSoftPushableCombinedAdjustment, while adjustment events push positions
 * back onto the thumbs, blink a bar at a taper end and re-evaluate the buttons. Hover and focus
 * drive Expanded, which widens the bars, shows the extra parts and lets OnPaint draw each side's
 * compression ratio.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
	/// <summary>
	/// Provides an interface for adjusting binaural adjustments.
	/// </summary>
	public partial class ExpandingBinauralChannelAdjustmentControl : ChannelAdjustmentControl<BinauralMultiAdjustment>
	{
		#region Fields

		/// <summary>
		/// Set by a MouseHover on a bar or button and cleared on collapse. MouseMove, MouseLeave
		/// and LostFocus keep the control expanded by mouse position only once this is true.
		/// </summary>
		private bool mouseHasHoveredOverTrackBarsOrButtons;
		/// <summary>
		/// Backing value of Expanded. It starts false, which matches the hidden labels and side
		/// buttons and the 8-pixel center bars set in InitializeComponent.
		/// </summary>
		private bool expanded;
		/// <summary>
		/// Milliseconds counted so far by rightBlinkTimer_Tick in the current blink; reset to 0
		/// when the blink ends.
		/// </summary>
		private int currentRightBlinkDuration;
		private int currentLeftBlinkDuration;
		/// <summary>
		/// Adjustment position captured by HandleBeginTrack and compared in HandleEndTrack to pick
		/// the undo direction text; -1 marks that no drag is in progress.
		/// </summary>
		private int beginTrackAdjustmentPosition = -1;
		/// <summary>
		/// Color written to a bar's BlinkColor while it blinks. The tick handlers compare against
		/// it to toggle, and Color.Empty means not blinking.
		/// </summary>
		private readonly Color blinkColor = Color.Yellow;

		#endregion

		#region Constants

		/// <summary>
		/// Tick interval of both blink timers in milliseconds, and also the step added to the blink
		/// duration counters on each tick.
		/// </summary>
		private const int blinkInterval = 500;
		/// <summary>
		/// Total blink time in milliseconds. Because blinkInterval equals it, a blink ends on the
		/// first tick: BlinkRight sets the color, the tick toggles it to Color.Empty, adds 500 to
		/// reach 500 and stops the timer.
		/// </summary>
		private const int blinkDuration = 500;
		/// <summary>
		/// Pixels between a center bar and its compression ratio text. It is also added to the
		/// text's y offset and counted twice in SuggestedMinimumWidth.
		/// </summary>
		private const int compressionRatioTextPadding = 2;
		/// <summary>
		/// Center bar widths in pixels applied by the Expanded setter. The expanded widths also
		/// enter SuggestedMinimumWidth, and the collapsed ones match the 8 set in
		/// InitializeComponent.
		/// </summary>
		private const int expandedRightDualThumbTrackBarWidth = 19;
		private const int collapsedRightDualThumbTrackBarWidth = 8;
		private const int expandedLeftDualThumbTrackBarWidth = 20;
		private const int collapsedLeftDualThumbTrackBarWidth = 8;

		#endregion

		#region Theme Images Fields

		// Right Loud Top Thumb Theme Images
		private Image rightTopThumbNormalImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbRight);
		/// <summary>
		/// The five state images per thumb are loaded once per instance and kept here. The Expanded
		/// setter hands them to the bars when expanding and replaces them with null when
		/// collapsing.
		/// </summary>
		private Image rightTopThumbOverImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbRightOver);
		private Image rightTopThumbSelectedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbRightSelected);
		private Image rightTopThumbFocusedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbRightFocused);
		private Image rightTopThumbDisabledImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbRightDisabled);

		// Right Soft Bottom Thumb Theme Images
		private Image rightBottomThumbNormalImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbRight);
		private Image rightBottomThumbOverImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbRightOver);
		private Image rightBottomThumbSelectedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbRightSelected);
		private Image rightBottomThumbFocusedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbRightFocused);
		private Image rightBottomThumbDisabledImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbRightDisabled);

		// Left Loud Top Thumb Theme Images
		private Image leftTopThumbNormalImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbLeft);
		/// <summary>
		/// Left bar counterparts of the right images, assigned and cleared by the Expanded setter
		/// in the same way.
		/// </summary>
		private Image leftTopThumbOverImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbLeftOver);
		private Image leftTopThumbSelectedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbLeftSelected);
		private Image leftTopThumbFocusedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbLeftFocused);
		private Image leftTopThumbDisabledImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarTopThumbLeftDisabled);

		// Left Soft Bottom Thumb Theme Images
		private Image leftBottomThumbNormalImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbLeft);
		private Image leftBottomThumbOverImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbLeftOver);
		private Image leftBottomThumbSelectedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbLeftSelected);
		private Image leftBottomThumbFocusedImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbLeftFocused);
		private Image leftBottomThumbDisabledImage = ThemeImageLoader.LoadThemeImage(ThemeImage.VolumeControlFilledCenterBarBottomThumbLeftDisabled);

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ExpandingBinauralChannelAdjustmentControl"/> class.
		/// </summary>
		public ExpandingBinauralChannelAdjustmentControl()
		{
			// User painting, all painting in WM_PAINT and optimized double buffering let OnPaint
			// draw the ratio text over the children without a separate background erase
			// flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Lets the control take a transparent BackColor, as its children do.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// The children must exist before the next two calls, which receive the track bar
			// fields that InitializeComponent creates.
			InitializeComponent();
			// Hands each bar, with its side, to the base class's ManageAdjustmentSelections.
			ManageAdjustmentSelections(leftDualThumbTrackBar, Side.Left);
			ManageAdjustmentSelections(rightDualThumbTrackBar, Side.Right);
		}

		#region Properties

		/// <summary>
		/// Gets the suggested minimum width.
		/// </summary>
		public int SuggestedMinimumWidth
		{
			// Measures with an anti-aliased Graphics, like OnPaint, so the width fits the text as
			// it is drawn. The result is the larger of two widths: both expanded center bars plus
			// each ratio string and its padding, or the two top-thumb normal images side by side.
			get
			{
				// CreateGraphics gives a Graphics for this control, which the using block disposes
				// after measuring.
				using (Graphics g = CreateGraphics())
				{
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

					string rightCompressionRatioString = this.RightCompressionRatioString;
					Size rightCompressionRatioSize = Size.Ceiling(g.MeasureString(rightCompressionRatioString, this.Font));

					string leftCompressionRatioString = LeftCompressionRatioString;
					Size leftCompressionRatioSize = Size.Ceiling(g.MeasureString(leftCompressionRatioString, this.Font));

					// Example: if each ratio string measures 18 pixels, the first term is
					// 19+18+2+20+18+2 = 79. While collapsed the top-thumb images are null, so the
					// second term is 0 and the text width decides.
					return Math.Max(expandedRightDualThumbTrackBarWidth + rightCompressionRatioSize.Width + compressionRatioTextPadding + expandedLeftDualThumbTrackBarWidth + leftCompressionRatioSize.Width + compressionRatioTextPadding,
						(rightDualThumbTrackBar.TopThumbNormalImage != null ? rightDualThumbTrackBar.TopThumbNormalImage.Width : 0) + (leftDualThumbTrackBar.TopThumbNormalImage != null ? leftDualThumbTrackBar.TopThumbNormalImage.Width : 0));
				}
			}
		}

		/// <summary>
		/// Gets the adjustment.
		/// </summary>
		private BinauralMultiAdjustment BinauralLoudSoftPushableCombinedAdjustment
		{
			// Adjustment from the base class, typed as BinauralMultiAdjustment; the side
			// properties below look up their entries in it.
			get { return Adjustment; }
		}

		/// <summary>
		/// Gets the right volume adjustment.
		/// </summary>
		private LoudSoftPushableCombinedAdjustment RightLoudSoftPushableCombinedAdjustment
		{
			// Returns null when no adjustment is bound. Otherwise it returns the entry under the
			// LoudSoftPushableCombinedRight key, and the as cast yields null if that entry is not
			// a LoudSoftPushableCombinedAdjustment.
			get
			{
				if (Adjustment == null)
				{
					return null;
				}
				return BinauralLoudSoftPushableCombinedAdjustment.MultiAdjustments["LoudSoftPushableCombinedRight"] as LoudSoftPushableCombinedAdjustment;
			}
		}

		/// <summary>
		/// Gets the loud adjustment.
		/// </summary>
		private IAdjustment RightLoudAdjustment
		{
			// Null without a bound adjustment; otherwise the GLoud entry of the right combined
			// adjustment. Its Position, Taper and IsMax/IsMin drive the right bar's top thumb and
			// the button states.
			get
			{
				if (Adjustment == null)
				{
					return null;
				}
				return RightLoudSoftPushableCombinedAdjustment.Adjustments["GLoud"] as IAdjustment;
			}
		}

		/// <summary>
		/// Gets the Soft adjustment.
		/// </summary>
		private IAdjustment RightSoftAdjustment
		{
			// Same lookup as RightLoudAdjustment with the GSoft key, which is the source of the
			// right bar's bottom thumb.
			get
			{
				if (Adjustment == null)
				{
					return null;
				}
				return RightLoudSoftPushableCombinedAdjustment.Adjustments["GSoft"] as IAdjustment;
			}
		}

		/// <summary>
		/// Gets the left volume adjustment.
		/// </summary>
		private LoudSoftPushableCombinedAdjustment LeftLoudSoftPushableCombinedAdjustment
		{
			// Mirror of the right-side lookup using the LoudSoftPushableCombinedLeft key.
			get
			{
				if (Adjustment == null)
				{
					return null;
				}
				return BinauralLoudSoftPushableCombinedAdjustment.MultiAdjustments["LoudSoftPushableCombinedLeft"] as LoudSoftPushableCombinedAdjustment;
			}
		}

		/// <summary>
		/// Gets the loud adjustment.
		/// </summary>
		private IAdjustment LeftLoudAdjustment
		{
			// GLoud entry of the left combined adjustment; null when nothing is bound.
			get
			{
				if (Adjustment == null)
				{
					return null;
				}
				return LeftLoudSoftPushableCombinedAdjustment.Adjustments["GLoud"] as IAdjustment;
			}
		}

		/// <summary>
		/// Gets the Soft adjustment.
		/// </summary>
		private IAdjustment LeftSoftAdjustment
		{
			// GSoft entry of the left combined adjustment; null when nothing is bound.
			get
			{
				if (Adjustment == null)
				{
					return null;
				}
				return LeftLoudSoftPushableCombinedAdjustment.Adjustments["GSoft"] as IAdjustment;
			}
		}

		/// <summary>
		/// Accessor over mouseHasHoveredOverTrackBarsOrButtons, used by the mouse, focus and
		/// Expanded code.
		/// </summary>
		private bool MouseHasHoveredOverTrackBarsOrButtons
		{
			get { return mouseHasHoveredOverTrackBarsOrButtons; }
			set { mouseHasHoveredOverTrackBarsOrButtons = value; }
		}

		/// <summary>
		/// Hit-tests the cursor against the interactive parts. For the bars only the center-bar
		/// strip counts: the right bar's rightmost CenterBarWidth pixels and the left bar's
		/// leftmost, matching their Right and Left CenterBarAlignment. The blank rest of each bar
		/// therefore does not keep the control expanded, and disabled parts never count.
		/// </summary>
		private bool IsMouseOverTrackBarsOrButtons
		{
			get
			{
				// Control.MousePosition is in screen coordinates, so it is converted to client
				// coordinates before comparing with child bounds.
				Point mousePosition = Control.MousePosition;
				Point clientMousePosition = PointToClient(mousePosition);

                // Check RightDualThumbTrackBar
				if (rightDualThumbTrackBar.Enabled)
				{
					// Strip at the bar's right edge, CenterBarWidth wide: 8 pixels collapsed, 19
					// expanded.
					Rectangle rightDualThumbTrackBarFrame = new Rectangle(
						rightDualThumbTrackBar.Right - rightDualThumbTrackBar.CenterBarWidth,
						rightDualThumbTrackBar.Top,
						rightDualThumbTrackBar.CenterBarWidth,
						rightDualThumbTrackBar.Height
					);

					if (rightDualThumbTrackBarFrame.Contains(clientMousePosition))
					{
						return true;
					}
				}

                // Check LeftDualThumbTrackBar
				if (leftDualThumbTrackBar.Enabled)
				{
					// Strip at the left bar's left edge. Its height is taken from the right bar,
					// which OnLayout gives the same height.
					Rectangle leftDualThumbTrackBarFrame = new Rectangle(
						leftDualThumbTrackBar.Left,
						leftDualThumbTrackBar.Top,
						leftDualThumbTrackBar.CenterBarWidth,
						rightDualThumbTrackBar.Height
					);

					if (leftDualThumbTrackBarFrame.Contains(clientMousePosition))
					{
						return true;
					}
				}

                // Check RightIncrementButton
				if (rightIncrementButton.Enabled && rightIncrementButton.Visible)
				{
					// Side buttons are hidden while collapsed, so they are tested only when
					// visible. The binaural buttons below stay visible and need only Enabled.
					if (rightIncrementButton.Bounds.Contains(clientMousePosition))
					{
						return true;
					}
				}

                // Check BinauralIncrementButton
				if (binauralIncrementButton.Enabled)
				{
					if (binauralIncrementButton.Bounds.Contains(clientMousePosition))
					{
						return true;
					}
				}

                // Check LeftIncrementButton
				if (leftIncrementButton.Enabled && leftIncrementButton.Visible)
				{
					if (leftIncrementButton.Bounds.Contains(clientMousePosition))
					{
						return true;
					}
				}

                // Check RightDecrementButton
				if (rightDecrementButton.Enabled && rightDecrementButton.Visible)
				{
					if (rightDecrementButton.Bounds.Contains(clientMousePosition))
					{
						return true;
					}
				}

                // Check BinauralDecrementButton
				if (binauralDecrementButton.Enabled)
				{
					if (binauralDecrementButton.Bounds.Contains(clientMousePosition))
					{
						return true;
					}
				}

                // Check LeftDecrementButton
				if (leftDecrementButton.Enabled && leftDecrementButton.Visible)
				{
					if (leftDecrementButton.Bounds.Contains(clientMousePosition))
					{
						return true;
					}
				}

				// No enabled part is under the cursor.
				return false;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is expanded.
		/// </summary>
		private bool Expanded
		{
			get { return expanded; }
			// Only a real change does anything, so repeated MouseMove calls with the same result
			// do not reassign images or invalidate.
			set
			{
				if (expanded != value)
				{
					expanded = value;
					// Expanding widens the center bars and gives the thumbs their images.
					// Collapsing narrows both bars to 8 pixels and sets every thumb image to null.
					rightDualThumbTrackBar.CenterBarWidth = value ? expandedRightDualThumbTrackBarWidth : collapsedRightDualThumbTrackBarWidth;
					rightDualThumbTrackBar.TopThumbNormalImage = value ? rightTopThumbNormalImage : null;
					rightDualThumbTrackBar.TopThumbOverImage = value ? rightTopThumbOverImage : null;
					rightDualThumbTrackBar.TopThumbSelectedImage = value ? rightTopThumbSelectedImage : null;
					rightDualThumbTrackBar.TopThumbFocusedImage = value ? rightTopThumbFocusedImage : null;
					rightDualThumbTrackBar.TopThumbDisabledImage = value ? rightTopThumbDisabledImage : null;
					rightDualThumbTrackBar.BottomThumbNormalImage = value ? rightBottomThumbNormalImage : null;
					rightDualThumbTrackBar.BottomThumbOverImage = value ? rightBottomThumbOverImage : null;
					rightDualThumbTrackBar.BottomThumbSelectedImage = value ? rightBottomThumbSelectedImage : null;
					rightDualThumbTrackBar.BottomThumbFocusedImage = value ? rightBottomThumbFocusedImage : null;
					rightDualThumbTrackBar.BottomThumbDisabledImage = value ? rightBottomThumbDisabledImage : null;
					leftDualThumbTrackBar.CenterBarWidth = value ? expandedLeftDualThumbTrackBarWidth : collapsedLeftDualThumbTrackBarWidth;
					leftDualThumbTrackBar.TopThumbNormalImage = value ? leftTopThumbNormalImage : null;
					leftDualThumbTrackBar.TopThumbOverImage = value ? leftTopThumbOverImage : null;
					leftDualThumbTrackBar.TopThumbSelectedImage = value ? leftTopThumbSelectedImage : null;
					leftDualThumbTrackBar.TopThumbFocusedImage = value ? leftTopThumbFocusedImage : null;
					leftDualThumbTrackBar.TopThumbDisabledImage = value ? leftTopThumbDisabledImage : null;
					leftDualThumbTrackBar.BottomThumbNormalImage = value ? leftBottomThumbNormalImage : null;
					leftDualThumbTrackBar.BottomThumbOverImage = value ? leftBottomThumbOverImage : null;
					leftDualThumbTrackBar.BottomThumbSelectedImage = value ? leftBottomThumbSelectedImage : null;
					leftDualThumbTrackBar.BottomThumbFocusedImage = value ? leftBottomThumbFocusedImage : null;
					leftDualThumbTrackBar.BottomThumbDisabledImage = value ? leftBottomThumbDisabledImage : null;
					// The dB labels and side buttons show only while expanded; the binaural
					// buttons are not touched here and stay visible.
					rightLoudLabel.Visible = value;
					leftLoudLabel.Visible = value;
					rightIncrementButton.Visible = value;
					leftIncrementButton.Visible = value;
					rightDecrementButton.Visible = value;
					leftDecrementButton.Visible = value;
					rightSoftLabel.Visible = value;
					leftSoftLabel.Visible = value;

					// Without this reset, a later MouseMove over a bar could expand the control
					// again without a new hover, since MouseMove requires this flag.
					if (!value)
					{
						MouseHasHoveredOverTrackBarsOrButtons = false; // Reset hover state when collapsing
					}

					// Repaints so that OnPaint draws or omits the compression ratio text.
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets the right compression ratio string.
		/// </summary>
		private string RightCompressionRatioString
		{
			// Reads CompressionRatio from the parent channel of the right loud adjustment, cast to
			// IChannelAdjustment, and formats it with one decimal in the current culture. With no
			// adjustment it formats 0.0. Example: 2.5 gives 2.5 where the culture uses a period
			// and 2,5 where it uses a comma.
			get
			{
				double compressionRatio = 0.0;
				if (RightLoudAdjustment != null)
				{
					compressionRatio = ((IChannelAdjustment)RightLoudAdjustment).ParentChannel.CompressionRatio;
				}
				return string.Format(CultureInfo.CurrentCulture, "{0:F1}", compressionRatio);
			}
		}

		/// <summary>
		/// Gets the left compression ratio string.
		/// </summary>
		private string LeftCompressionRatioString
		{
			// Left counterpart, reading the left loud adjustment's parent channel.
			get
			{
				double compressionRatio = 0.0;
				if (LeftLoudAdjustment != null)
				{
					compressionRatio = ((IChannelAdjustment)LeftLoudAdjustment).ParentChannel.CompressionRatio;
				}
				return string.Format(CultureInfo.CurrentCulture, "{0:F1}", compressionRatio);
			}
		}

		#endregion

		#region Initialization. Refresh & BindToAdjustment functions

		/// <summary>
		/// Thumb ranges run from 0 to Taper.Count - 1, one step per taper entry. Example: a taper
		/// of 21 entries gives a range of 0 to 20. Thumb values are the inverse of positions, see
		/// RefreshLoudPosition.
		/// </summary>
		private void InitializeDualThumbTrackBar(DualThumbTrackBar dualThumbTrackBar, IAdjustment loudAdjustment, IAdjustment softAdjustment)
		{
			dualThumbTrackBar.TopThumbMinimum = 0;
			dualThumbTrackBar.TopThumbMaximum = loudAdjustment.Taper.Count - 1;
			dualThumbTrackBar.BottomThumbMinimum = 0;
			dualThumbTrackBar.BottomThumbMaximum = softAdjustment.Taper.Count - 1;
		}

		/// <summary>
		/// Runs the base binding first, then sets the thumb ranges and subscribes twenty handlers.
		/// Each subscription has a matching removal in UnbindFromAdjustment and in Dispose.
		/// </summary>
		protected override void BindToAdjustment()
		{
			base.BindToAdjustment();

			// Ranges must be set before RefreshAdjustmentControl writes thumb values at the end.
			InitializeDualThumbTrackBar(rightDualThumbTrackBar, RightLoudAdjustment, RightSoftAdjustment);
			InitializeDualThumbTrackBar(leftDualThumbTrackBar, LeftLoudAdjustment, LeftSoftAdjustment);

			// Position events move the thumbs back to the adjustments' positions and blink a bar
			// at a taper end.
			RightLoudAdjustment.PositionChangeAttempted += rightLoudAdjustment_PositionChangeAttempted;
			RightSoftAdjustment.PositionChangeAttempted += rightSoftAdjustment_PositionChangeAttempted;
			LeftLoudAdjustment.PositionChangeAttempted += leftLoudAdjustment_PositionChangeAttempted;
			LeftSoftAdjustment.PositionChangeAttempted += leftSoftAdjustment_PositionChangeAttempted;

			// These keep the dB labels in step with each adjustment's PerformanceString.
			RightLoudAdjustment.PerformanceStringChanged += rightLoudAdjustment_PerformanceStringChanged;
			RightSoftAdjustment.PerformanceStringChanged += rightSoftAdjustment_PerformanceStringChanged;
			LeftLoudAdjustment.PerformanceStringChanged += leftLoudAdjustment_PerformanceStringChanged;
			LeftSoftAdjustment.PerformanceStringChanged += leftSoftAdjustment_PerformanceStringChanged;

			// Limit changes on the loud, soft and combined adjustments re-evaluate the side and
			// binaural button states; only the combined ones also blink.
			RightLoudAdjustment.IsMaxChanged += rightLoudAdjustment_IsMaxChanged;
			RightLoudAdjustment.IsMinChanged += rightLoudAdjustment_IsMinChanged;
			RightSoftAdjustment.IsMaxChanged += rightSoftAdjustment_IsMaxChanged;
			RightSoftAdjustment.IsMinChanged += rightSoftAdjustment_IsMinChanged;
			RightLoudSoftPushableCombinedAdjustment.IsMaxChanged += rightLoudSoftPushableCombinedAdjustment_IsMaxChanged;
			RightLoudSoftPushableCombinedAdjustment.IsMinChanged += rightLoudSoftPushableCombinedAdjustment_IsMinChanged;

			LeftLoudAdjustment.IsMaxChanged += leftLoudAdjustment_IsMaxChanged;
			LeftLoudAdjustment.IsMinChanged += leftLoudAdjustment_IsMinChanged;
			LeftSoftAdjustment.IsMaxChanged += leftSoftAdjustment_IsMaxChanged;
			LeftSoftAdjustment.IsMinChanged += leftSoftAdjustment_IsMinChanged;
			LeftLoudSoftPushableCombinedAdjustment.IsMaxChanged += leftLoudSoftPushableCombinedAdjustment_IsMaxChanged;
			LeftLoudSoftPushableCombinedAdjustment.IsMinChanged += leftLoudSoftPushableCombinedAdjustment_IsMinChanged;

			// Tool tips read ToolTipTextWithSide from the bound adjustments, so they can only be
			// set once an adjustment is bound.
			SetToolTip();
			RefreshAdjustmentControl(); // Initial refresh after binding
		}

		/// <summary>
		/// Removes every subscription made in BindToAdjustment, after the base unbinding runs.
		/// </summary>
		protected override void UnbindFromAdjustment()
		{
			base.UnbindFromAdjustment();

			LeftLoudSoftPushableCombinedAdjustment.IsMaxChanged -= leftLoudSoftPushableCombinedAdjustment_IsMaxChanged;
			LeftLoudSoftPushableCombinedAdjustment.IsMinChanged -= leftLoudSoftPushableCombinedAdjustment_IsMinChanged;
			LeftLoudAdjustment.IsMaxChanged -= leftLoudAdjustment_IsMaxChanged;
			LeftLoudAdjustment.IsMinChanged -= leftLoudAdjustment_IsMinChanged;
			LeftSoftAdjustment.IsMaxChanged -= leftSoftAdjustment_IsMaxChanged;
			LeftSoftAdjustment.IsMinChanged -= leftSoftAdjustment_IsMinChanged;
			RightLoudSoftPushableCombinedAdjustment.IsMaxChanged -= rightLoudSoftPushableCombinedAdjustment_IsMaxChanged;
			RightLoudSoftPushableCombinedAdjustment.IsMinChanged -= rightLoudSoftPushableCombinedAdjustment_IsMinChanged;
			RightLoudAdjustment.IsMaxChanged -= rightLoudAdjustment_IsMaxChanged;
			RightLoudAdjustment.IsMinChanged -= rightLoudAdjustment_IsMinChanged;
			RightSoftAdjustment.IsMaxChanged -= rightSoftAdjustment_IsMaxChanged;
			RightSoftAdjustment.IsMinChanged -= rightSoftAdjustment_IsMinChanged;
			RightLoudAdjustment.PerformanceStringChanged -= rightLoudAdjustment_PerformanceStringChanged;
			RightSoftAdjustment.PerformanceStringChanged -= rightSoftAdjustment_PerformanceStringChanged;
			LeftLoudAdjustment.PerformanceStringChanged -= leftLoudAdjustment_PerformanceStringChanged;
			LeftSoftAdjustment.PerformanceStringChanged -= leftSoftAdjustment_PerformanceStringChanged;
			RightLoudAdjustment.PositionChangeAttempted -= rightLoudAdjustment_PositionChangeAttempted;
			RightSoftAdjustment.PositionChangeAttempted -= rightSoftAdjustment_PositionChangeAttempted;
			LeftLoudAdjustment.PositionChangeAttempted -= leftLoudAdjustment_PositionChangeAttempted;
			LeftSoftAdjustment.PositionChangeAttempted -= leftSoftAdjustment_PositionChangeAttempted;
		}

		/// <summary>
		/// Lays the children out by hand around the vertical center line. The right bar fills the
		/// left half and the left bar the right half, the binaural buttons are centered, and the
		/// side buttons flank them above and below the bars. Layout is suspended so the many
		/// Location and Bounds changes are not each laid out on their own.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			this.SuspendLayout();

			Size rightLoudLabelSize;
			Size rightSoftLabelSize;
			Size leftLoudLabelSize;
			Size leftSoftLabelSize;
			// Label sizes are measured anti-aliased and rounded up, the same way
			// SuggestedMinimumWidth measures text.
			using (Graphics g = CreateGraphics())
			{
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				rightLoudLabelSize = Size.Ceiling(g.MeasureString(rightLoudLabel.Text, rightLoudLabel.Font));
				rightSoftLabelSize = Size.Ceiling(g.MeasureString(rightSoftLabel.Text, rightSoftLabel.Font));
				leftLoudLabelSize = Size.Ceiling(g.MeasureString(leftLoudLabel.Text, leftLoudLabel.Font));
				leftSoftLabelSize = Size.Ceiling(g.MeasureString(leftSoftLabel.Text, leftSoftLabel.Font));
			}

			int width = Width;

			// --- Horizontal positioning ---
			int centerX_local = width / 2;
			// Example for a width of 180: centerX is 90, the right bar spans x 0 to 90 and the
			// left bar x 90 to 180. An odd width of 181 gives the extra pixel to the left bar,
			// which becomes 91 wide.
			int rightSectionStartX_local = 0;
			int leftSectionStartX_local = centerX_local;

			int rightBarControlWidth = centerX_local;
			int leftBarControlWidth = width - centerX_local;

			// The binaural buttons share one x. Example: width 180 and 20-pixel binaural buttons
			// give x 80. A 16-pixel right button then sits at 64, and the left buttons start at
			// 100, right after the binaural increment button.
			int binauralButtonX_local = (width - binauralDecrementButton.Width) / 2;
			int rightIncrementButtonX_local = binauralButtonX_local - rightIncrementButton.Width;
			int leftIncrementButtonX_local = binauralButtonX_local + binauralIncrementButton.Width;
			int binauralDecrementButtonX_local = binauralButtonX_local;
			int rightDecrementButtonX_local = rightIncrementButtonX_local;
			int leftDecrementButtonX_local = leftIncrementButtonX_local;

            // For labels, center the text on the center bar
			int rightLoudLabelX_local = rightSectionStartX_local + (rightDualThumbTrackBar.Width - rightDualThumbTrackBar.CenterBarWidth + (rightDualThumbTrackBar.CenterBarWidth - rightLoudLabelSize.Width) / 2);
			// The right label is centered over the right-aligned center bar: bar width minus
			// CenterBarWidth gives the bar's left edge, then half the spare width is added.
			// Example: width 90, center bar 19, label 30 gives 71 + (19 - 30) / 2 = 71 - 5 = 66.
			// Since 66 + 30 exceeds 90, the label is pulled back to 60 so it stays in the right
			// half.
			if (rightLoudLabelX_local + rightLoudLabelSize.Width > centerX_local) { rightLoudLabelX_local = centerX_local - rightLoudLabelSize.Width; }

			int rightSoftLabelX_local = rightSectionStartX_local + (rightDualThumbTrackBar.Width - rightDualThumbTrackBar.CenterBarWidth + (rightDualThumbTrackBar.CenterBarWidth - rightSoftLabelSize.Width) / 2);
			if (rightSoftLabelX_local + rightSoftLabelSize.Width > centerX_local) { rightSoftLabelX_local = centerX_local - rightSoftLabelSize.Width; }

			// The left center bar starts at the section start, so the label centers on it and is
			// kept from crossing left of the center line. Example: 90 + (20 - 30) / 2 = 85, which
			// is raised to 90.
			int leftLoudLabelX_local = leftSectionStartX_local + (leftDualThumbTrackBar.CenterBarWidth - leftLoudLabelSize.Width) / 2;
			if (leftLoudLabelX_local < centerX_local) { leftLoudLabelX_local = centerX_local; }

			int leftSoftLabelX_local = leftSectionStartX_local + (leftDualThumbTrackBar.CenterBarWidth - leftSoftLabelSize.Width) / 2;
			if (leftSoftLabelX_local < centerX_local) { leftSoftLabelX_local = centerX_local; }
		
			// --- Vertical positioning ---
			int rightLoudLabelY_local = 0; // Top of control
			// Loud labels occupy the top row and the binaural increment button sits right under
			// them; the right loud label's height is used for both sides.
			int leftLoudLabelY_local = rightLoudLabelY_local;
			int binauralIncrementButtonY_local = rightLoudLabelY_local + rightLoudLabelSize.Height;

			// The bars start below the binaural increment button, and the side increment buttons
			// are placed so their bottoms touch the bar tops.
			int trackBarTopY_local = binauralIncrementButtonY_local + binauralIncrementButton.Height;
			int rightIncrementButtonY_local = trackBarTopY_local - rightIncrementButton.Height;
			int leftIncrementButtonY_local = trackBarTopY_local - leftIncrementButton.Height;

            // Calculate track bar height
			int trackBarHeight_local = Height - (rightLoudLabelSize.Height + binauralIncrementButton.Height + rightSoftLabelSize.Height + binauralDecrementButton.Height);

            // Calculate top for controls below the track bars
			int binauralDecrementButtonTop = trackBarTopY_local + trackBarHeight_local;
			// The bar height is whatever remains after the two label rows and the two binaural
			// button rows. Example: Height 180, labels 15 high and buttons 17 high put the bars at
			// y 32 with height 180 - 64 = 116, the decrement buttons at 148 and the soft labels at
			// 165.
			int rightDecrementButtonY_local = binauralDecrementButtonTop;
			int leftDecrementButtonY_local = binauralDecrementButtonTop;
			int rightSoftLabelY_local = binauralDecrementButtonTop + binauralDecrementButton.Height;
			int leftSoftLabelY_local = rightSoftLabelY_local;

			// --- Apply Bounds & Location ---
			rightLoudLabel.Location = new Point(rightLoudLabelX_local, rightLoudLabelY_local);
			leftLoudLabel.Location = new Point(leftLoudLabelX_local, leftLoudLabelY_local);
			binauralIncrementButton.Location = new Point(binauralButtonX_local, binauralIncrementButtonY_local);

			rightIncrementButton.Location = new Point(rightIncrementButtonX_local, rightIncrementButtonY_local); // Above track bar
			leftIncrementButton.Location = new Point(leftIncrementButtonX_local, leftIncrementButtonY_local); // Above track bar

			// The two bars share top and height, and their widths come from splitting the control
			// at the center line.
			rightDualThumbTrackBar.Bounds = new Rectangle(rightSectionStartX_local, trackBarTopY_local, rightBarControlWidth, trackBarHeight_local);
			leftDualThumbTrackBar.Bounds = new Rectangle(leftSectionStartX_local, trackBarTopY_local, leftBarControlWidth, trackBarHeight_local);

			binauralDecrementButton.Location = new Point(binauralDecrementButtonX_local, binauralDecrementButtonTop);

			rightDecrementButton.Location = new Point(rightDecrementButtonX_local, rightDecrementButtonY_local); // Below track bar
			leftDecrementButton.Location = new Point(leftDecrementButtonX_local, leftDecrementButtonY_local); // Below track bar
			rightSoftLabel.Location = new Point(rightSoftLabelX_local, rightSoftLabelY_local); // Below track bar
			leftSoftLabel.Location = new Point(leftSoftLabelX_local, leftSoftLabelY_local); // Below track bar

			// false keeps ResumeLayout from performing the layout queued by the changes above,
			// which would run OnLayout again; base.OnLayout then runs as usual.
			this.ResumeLayout(false); // Apply pending layout changes

			base.OnLayout(e);
		}

		/// <summary>
		/// Each paint first stores the combined ratio string in Text. Then, only when expanded, it
		/// draws each side's compression ratio beside its center bar, vertically centered between
		/// the thumbs.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Text is rebuilt on every paint, even while collapsed, so it holds both sides' ratios
			// as of the last paint.
			Text = GetCompressionRatioString();

			if (!Expanded)
			{
				return;
			}

			// Use a using block for the Brush
			using (Brush foreBrush = new SolidBrush(this.ForeColor))
			{
				// Matches the hint used when measuring in SuggestedMinimumWidth and OnLayout, so
				// the measured and drawn sizes agree.
				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

				string rightCompressionRatioString = this.RightCompressionRatioString;
				// The measured, rounded-up size is used to place the text so it ends just left of
				// the right center bar.
				Point rightCompressionRatioLocation = CalculateRightCompressionRatioLocation(Size.Ceiling(e.Graphics.MeasureString(rightCompressionRatioString, this.Font)));
				e.Graphics.DrawString(rightCompressionRatioString, this.Font, foreBrush, rightCompressionRatioLocation.X, rightCompressionRatioLocation.Y);

				string leftCompressionRatioString = LeftCompressionRatioString;
				// The left ratio text starts just right of the left center bar.
				Point leftCompressionRatioLocation = CalculateLeftCompressionRatioLocation(Size.Ceiling(e.Graphics.MeasureString(leftCompressionRatioString, this.Font)));
				e.Graphics.DrawString(leftCompressionRatioString, this.Font, foreBrush, leftCompressionRatioLocation.X, leftCompressionRatioLocation.Y);
			} // foreBrush disposed here
		}

		/// <summary>
		/// When enabled, the filled center bars get the same hatch back color set in
		/// InitializeComponent; when disabled they turn gray. The base runs last, so EnabledChanged
		/// subscribers see the new colors.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			if (Enabled)
			{
				rightDualThumbTrackBar.FilledCenterBarHatchBackColor = Color.FromArgb(244, 121, 32);
				leftDualThumbTrackBar.FilledCenterBarHatchBackColor = Color.FromArgb(244, 121, 32);
			}
			else
			{
				rightDualThumbTrackBar.FilledCenterBarHatchBackColor = Color.Gray;
				leftDualThumbTrackBar.FilledCenterBarHatchBackColor = Color.Gray;
			}

			base.OnEnabledChanged(e);
		}

		#endregion

		#region Button Click functions

		/// <summary>
		/// With focus outside the control, the button increments the whole right combined
		/// adjustment, and once that is at max it falls back to the loud thumb by lowering
		/// LoudPosition. With focus inside, whichever part has focus on either bar decides what
		/// moves on the right side, and that part takes focus on the right bar.
		/// </summary>
		private void rightIncrementButton_Click(object sender, EventArgs e)
		{
			if (!ContainsFocus) // Focus is outside
			{
				if (!RightLoudSoftPushableCombinedAdjustment.IsMax)
				{
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.Increment();
				}
				else
				{
					rightDualThumbTrackBar.TopThumbHasFocus = true;
					// Lowering a position raises the thumb, because a thumb value is Taper.Count -
					// 1 minus the position.
					RightLoudSoftPushableCombinedAdjustment.LoudPosition--;
				}
			}
			else // Focus is inside
			{
				// Focus on the left bar's part also steers this right button, so both sides'
				// buttons act on the same kind of part. If no part has focus, nothing moves but
				// the control still refreshes.
				if (rightDualThumbTrackBar.TopThumbHasFocus || leftDualThumbTrackBar.TopThumbHasFocus) // Loud thumb has focus
				{
					rightDualThumbTrackBar.TopThumbHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.LoudPosition--;
				}
				else if (rightDualThumbTrackBar.FilledCenterBarHasFocus || leftDualThumbTrackBar.FilledCenterBarHasFocus) // Filled center bar has focus
				{
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.Increment();
				}
				else if (rightDualThumbTrackBar.BottomThumbHasFocus || leftDualThumbTrackBar.BottomThumbHasFocus) // Soft thumb has focus
				{
					rightDualThumbTrackBar.BottomThumbHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.SoftPosition--;
				}
			}
			// Refresh repaints at once, so the ratio text and thumbs show the change before the
			// handler returns.
			this.Refresh();
		}

		/// <summary>
		/// Mirror of the right increment. It calls Decrement on the combined adjustment, or raises
		/// SoftPosition once that is at min; with focus inside, the focused part's position goes up
		/// by one.
		/// </summary>
		private void rightDecrementButton_Click(object sender, EventArgs e)
		{
			if (!ContainsFocus) // Focus is outside
			{
				if (!RightLoudSoftPushableCombinedAdjustment.IsMin)
				{
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.Decrement();
				}
				else
				{
					rightDualThumbTrackBar.BottomThumbHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.SoftPosition++;
				}
			}
			else // Focus is inside
			{
				if (rightDualThumbTrackBar.TopThumbHasFocus || leftDualThumbTrackBar.TopThumbHasFocus) // Loud thumb has focus
				{
					rightDualThumbTrackBar.TopThumbHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.LoudPosition++;
				}
				else if (rightDualThumbTrackBar.FilledCenterBarHasFocus || leftDualThumbTrackBar.FilledCenterBarHasFocus) // Filled center bar has focus
				{
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.Decrement();
				}
				else if (rightDualThumbTrackBar.BottomThumbHasFocus || leftDualThumbTrackBar.BottomThumbHasFocus) // Soft thumb has focus
				{
					rightDualThumbTrackBar.BottomThumbHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.SoftPosition++;
				}
			}
			this.Refresh();
		}

		/// <summary>
		/// Same rules as rightIncrementButton_Click, applied to the left combined adjustment and
		/// the left bar.
		/// </summary>
		private void leftIncrementButton_Click(object sender, EventArgs e)
		{
			if (!ContainsFocus) // Focus is outside
			{
				if (!LeftLoudSoftPushableCombinedAdjustment.IsMax)
				{
					leftDualThumbTrackBar.FilledCenterBarHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.Increment();
				}
				else
				{
					leftDualThumbTrackBar.TopThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.LoudPosition--;
				}
			}
			else // Focus is inside
			{
				if (leftDualThumbTrackBar.TopThumbHasFocus || rightDualThumbTrackBar.TopThumbHasFocus) // Loud thumb has focus
				{
					leftDualThumbTrackBar.TopThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.LoudPosition--;
				}
				else if (leftDualThumbTrackBar.FilledCenterBarHasFocus || rightDualThumbTrackBar.FilledCenterBarHasFocus) // Filled center bar has focus
				{
					leftDualThumbTrackBar.FilledCenterBarHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.Increment();
				}
				else if (leftDualThumbTrackBar.BottomThumbHasFocus || rightDualThumbTrackBar.BottomThumbHasFocus) // Soft thumb has focus
				{
					leftDualThumbTrackBar.BottomThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.SoftPosition--;
				}
			}
			this.Refresh();
		}

		/// <summary>
		/// Same rules as rightDecrementButton_Click, applied to the left side.
		/// </summary>
		private void leftDecrementButton_Click(object sender, EventArgs e)
		{
			if (!ContainsFocus) // Focus is outside
			{
				if (!LeftLoudSoftPushableCombinedAdjustment.IsMin)
				{
					leftDualThumbTrackBar.FilledCenterBarHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.Decrement();
				}
				else
				{
					leftDualThumbTrackBar.BottomThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.SoftPosition++;
				}
			}
			else // Focus is inside
			{
				if (leftDualThumbTrackBar.TopThumbHasFocus || rightDualThumbTrackBar.TopThumbHasFocus) // Loud thumb has focus
				{
					leftDualThumbTrackBar.TopThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.LoudPosition++;
				}
				else if (leftDualThumbTrackBar.FilledCenterBarHasFocus || rightDualThumbTrackBar.FilledCenterBarHasFocus) // Filled center bar has focus
				{
					leftDualThumbTrackBar.FilledCenterBarHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.Decrement();
				}
				else if (leftDualThumbTrackBar.BottomThumbHasFocus || rightDualThumbTrackBar.BottomThumbHasFocus) // Soft thumb has focus
				{
					leftDualThumbTrackBar.BottomThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.SoftPosition++;
				}
			}
			this.Refresh();
		}

		/// <summary>
		/// Moves both sides together. Without inner focus it tries, in order: the binaural combined
		/// Increment when neither side is at max, then lowering both loud positions, then the one
		/// side whose combined adjustment can still increment, then the one side whose loud can
		/// still move. With inner focus, the focused part moves on both sides, and a side at its
		/// limit blinks instead.
		/// </summary>
		private void binauralIncrementButton_Click(object sender, EventArgs e)
		{
			if (!ContainsFocus) // Focus is outside
			{
				if (!RightLoudSoftPushableCombinedAdjustment.IsMax && !LeftLoudSoftPushableCombinedAdjustment.IsMax)
				{
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					// Marking every part of both bars as selected shows that the binaural step
					// moves all of them. MouseLeave, KeyDown and MouseWheel clear these marks.
					rightDualThumbTrackBar.TopThumbIsSelected = true;
					rightDualThumbTrackBar.FilledCenterBarIsSelected = true;
					rightDualThumbTrackBar.BottomThumbIsSelected = true;
					leftDualThumbTrackBar.TopThumbIsSelected = true;
					leftDualThumbTrackBar.FilledCenterBarIsSelected = true;
					leftDualThumbTrackBar.BottomThumbIsSelected = true;
					BinauralLoudSoftPushableCombinedAdjustment.Increment();
				}
				else if (!RightLoudAdjustment.IsMax && !LeftLoudAdjustment.IsMax)
				{
					rightDualThumbTrackBar.TopThumbHasFocus = true;
					rightDualThumbTrackBar.TopThumbIsSelected = true;
					leftDualThumbTrackBar.TopThumbIsSelected = true;
					// The two separate LoudPosition changes are wrapped in one composite undo
					// transaction, labeled with the binaural UndoText and the translated LowerLoud
					// string, so one undo reverses both sides.
					CompositeUndoEventArgs undoArgs = new CompositeUndoEventArgs(BinauralLoudSoftPushableCombinedAdjustment.UndoText + " : " + AudiologyTranslator.GetString(AudiologyStringKeys.LowerLoud));
					OnUndoCompositeTransactionBegin(undoArgs);
					RightLoudSoftPushableCombinedAdjustment.LoudPosition--;
					LeftLoudSoftPushableCombinedAdjustment.LoudPosition--;
					OnUndoCompositeTransactionEnd(undoArgs);
				}
				else if (!RightLoudSoftPushableCombinedAdjustment.IsMax)
				{
					// Reached when at least one combined adjustment and at least one loud
					// adjustment are at max. The right side moves alone if its combined adjustment
					// still can, and its bar takes focus.
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.Increment();
				}
				else if (!LeftLoudSoftPushableCombinedAdjustment.IsMax)
				{
					leftDualThumbTrackBar.FilledCenterBarHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.Increment();
				}
				else if (!RightLoudAdjustment.IsMax)
				{
					// Last fallbacks move a single loud thumb once both combined adjustments are
					// at max.
					rightDualThumbTrackBar.TopThumbHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.LoudPosition--;
				}
				else if (!LeftLoudAdjustment.IsMax)
				{
					leftDualThumbTrackBar.TopThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.LoudPosition--;
				}
			}
			else // Focus is inside
			{
				// With the loud thumb focused, each side's loud position drops by one unless it is
				// at max, in which case that side blinks; both changes share one undo transaction.
				if (rightDualThumbTrackBar.TopThumbHasFocus || leftDualThumbTrackBar.TopThumbHasFocus) // Loud thumb has focus
				{
					rightDualThumbTrackBar.TopThumbIsSelected = true;
					leftDualThumbTrackBar.TopThumbIsSelected = true;
					CompositeUndoEventArgs undoArgs = new CompositeUndoEventArgs(BinauralLoudSoftPushableCombinedAdjustment.UndoText + " : " + AudiologyTranslator.GetString(AudiologyStringKeys.LowerLoud));
					OnUndoCompositeTransactionBegin(undoArgs);
					if (!RightLoudAdjustment.IsMax)
					{
						RightLoudSoftPushableCombinedAdjustment.LoudPosition--;
					}
					else
					{ BlinkRight(); }

					if (!LeftLoudAdjustment.IsMax)
					{
						LeftLoudSoftPushableCombinedAdjustment.LoudPosition--;
					}
					else
					{ BlinkLeft(); }
					OnUndoCompositeTransactionEnd(undoArgs);
				}
				else if (rightDualThumbTrackBar.FilledCenterBarHasFocus || leftDualThumbTrackBar.FilledCenterBarHasFocus) // Filled center bar has focus
				{
					// With the center bar focused, all parts are marked selected, and the binaural
					// Increment runs only when neither side is at max.
					rightDualThumbTrackBar.TopThumbIsSelected = true;
					rightDualThumbTrackBar.FilledCenterBarIsSelected = true;
					rightDualThumbTrackBar.BottomThumbIsSelected = true;
					leftDualThumbTrackBar.TopThumbIsSelected = true;
					leftDualThumbTrackBar.FilledCenterBarIsSelected = true;
					leftDualThumbTrackBar.BottomThumbIsSelected = true;
					if (!RightLoudSoftPushableCombinedAdjustment.IsMax && !LeftLoudSoftPushableCombinedAdjustment.IsMax)
					{
						BinauralLoudSoftPushableCombinedAdjustment.Increment();
					}
					else if (!RightLoudSoftPushableCombinedAdjustment.IsMax)
					{
						// The right side can still increment but the left cannot, so the right
						// side moves alone and the left bar blinks.
						RightLoudSoftPushableCombinedAdjustment.Increment();
						BlinkLeft();
					}
					else
					{
						BlinkRight();
						LeftLoudSoftPushableCombinedAdjustment.Increment();
					}
				}
				else if (rightDualThumbTrackBar.BottomThumbHasFocus || leftDualThumbTrackBar.BottomThumbHasFocus) // Soft thumb has focus
				{
					// With the soft thumb focused, both soft positions drop by one in one undo
					// transaction, and each side already at max blinks. The undo label here also
					// uses the LowerLoud string.
					rightDualThumbTrackBar.BottomThumbIsSelected = true;
					leftDualThumbTrackBar.BottomThumbIsSelected = true;
					CompositeUndoEventArgs undoArgs = new CompositeUndoEventArgs(BinauralLoudSoftPushableCombinedAdjustment.UndoText + " : " + AudiologyTranslator.GetString(AudiologyStringKeys.LowerLoud));
					OnUndoCompositeTransactionBegin(undoArgs);
					if (!RightSoftAdjustment.IsMax)
					{
						RightLoudSoftPushableCombinedAdjustment.SoftPosition--;
					}
					else
					{ BlinkRight(); }
					if (!LeftSoftAdjustment.IsMax)
					{
						LeftLoudSoftPushableCombinedAdjustment.SoftPosition--;
					}
					else
					{ BlinkLeft(); }
					OnUndoCompositeTransactionEnd(undoArgs);
				}
			}
			this.Refresh();
		}

		/// <summary>
		/// Mirror of binauralIncrementButton_Click. It tries the binaural combined Decrement when
		/// neither side is at min, then raising both soft positions, then single-side moves; with
		/// inner focus, the focused part rises by one on each side not at min. Its undo labels use
		/// the translated RaiseLoud string.
		/// </summary>
		private void binauralDecrementButton_Click(object sender, EventArgs e)
		{
			if (!ContainsFocus) // Focus is outside
			{
				if (!RightLoudSoftPushableCombinedAdjustment.IsMin && !LeftLoudSoftPushableCombinedAdjustment.IsMin)
				{
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					rightDualThumbTrackBar.TopThumbIsSelected = true;
					rightDualThumbTrackBar.FilledCenterBarIsSelected = true;
					rightDualThumbTrackBar.BottomThumbIsSelected = true;
					leftDualThumbTrackBar.TopThumbIsSelected = true;
					leftDualThumbTrackBar.FilledCenterBarIsSelected = true;
					leftDualThumbTrackBar.BottomThumbIsSelected = true;
					BinauralLoudSoftPushableCombinedAdjustment.Decrement();
				}
				else if (!RightSoftAdjustment.IsMin && !LeftSoftAdjustment.IsMin)
				{
					// The combined adjustments cannot both decrement, but both soft positions can
					// still rise, so they move in one undo transaction.
					rightDualThumbTrackBar.BottomThumbHasFocus = true;
					rightDualThumbTrackBar.BottomThumbIsSelected = true;
					leftDualThumbTrackBar.BottomThumbIsSelected = true;
					CompositeUndoEventArgs undoArgs = new CompositeUndoEventArgs(BinauralLoudSoftPushableCombinedAdjustment.UndoText + " : " + AudiologyTranslator.GetString(AudiologyStringKeys.RaiseLoud));
					OnUndoCompositeTransactionBegin(undoArgs);
					RightLoudSoftPushableCombinedAdjustment.SoftPosition++;
					LeftLoudSoftPushableCombinedAdjustment.SoftPosition++;
					OnUndoCompositeTransactionEnd(undoArgs);
				}
				else if (!RightLoudSoftPushableCombinedAdjustment.IsMin)
				{
					rightDualThumbTrackBar.FilledCenterBarHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.Decrement();
				}
				else if (!LeftLoudSoftPushableCombinedAdjustment.IsMin)
				{
					leftDualThumbTrackBar.FilledCenterBarHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.Decrement();
				}
				else if (!RightSoftAdjustment.IsMin)
				{
					rightDualThumbTrackBar.BottomThumbHasFocus = true;
					RightLoudSoftPushableCombinedAdjustment.SoftPosition++;
				}
				else if (!LeftSoftAdjustment.IsMin)
				{
					leftDualThumbTrackBar.BottomThumbHasFocus = true;
					LeftLoudSoftPushableCombinedAdjustment.SoftPosition++;
				}
			}
			else // Focus is inside
			{
				// With the loud thumb focused, LoudPosition rises by one on each side not at min,
				// and a side at min blinks instead.
				if (rightDualThumbTrackBar.TopThumbHasFocus || leftDualThumbTrackBar.TopThumbHasFocus) // Loud thumb has focus
				{
					rightDualThumbTrackBar.TopThumbIsSelected = true;
					leftDualThumbTrackBar.TopThumbIsSelected = true;
					CompositeUndoEventArgs undoArgs = new CompositeUndoEventArgs(BinauralLoudSoftPushableCombinedAdjustment.UndoText + " : " + AudiologyTranslator.GetString(AudiologyStringKeys.RaiseLoud));
					OnUndoCompositeTransactionBegin(undoArgs);
					if (!RightLoudAdjustment.IsMin)
					{
						RightLoudSoftPushableCombinedAdjustment.LoudPosition++;
					}
					else
					{ BlinkRight(); }
					if (!LeftLoudAdjustment.IsMin)
					{
						LeftLoudSoftPushableCombinedAdjustment.LoudPosition++;
					}
					else
					{ BlinkLeft(); }
					OnUndoCompositeTransactionEnd(undoArgs);
				}
				else if (rightDualThumbTrackBar.FilledCenterBarHasFocus || leftDualThumbTrackBar.FilledCenterBarHasFocus) // Filled center bar has focus
				{
					rightDualThumbTrackBar.TopThumbIsSelected = true;
					rightDualThumbTrackBar.FilledCenterBarIsSelected = true;
					rightDualThumbTrackBar.BottomThumbIsSelected = true;
					leftDualThumbTrackBar.TopThumbIsSelected = true;
					leftDualThumbTrackBar.FilledCenterBarIsSelected = true;
					leftDualThumbTrackBar.BottomThumbIsSelected = true;
					if (!RightLoudSoftPushableCombinedAdjustment.IsMin && !LeftLoudSoftPushableCombinedAdjustment.IsMin)
					{
						BinauralLoudSoftPushableCombinedAdjustment.Decrement();
					}
					else if (!RightLoudSoftPushableCombinedAdjustment.IsMin)
					{
						RightLoudSoftPushableCombinedAdjustment.Decrement();
						BlinkLeft();
					}
					else
					{
						BlinkRight();
						LeftLoudSoftPushableCombinedAdjustment.Decrement();
					}
				}
				else if (rightDualThumbTrackBar.BottomThumbHasFocus || leftDualThumbTrackBar.BottomThumbHasFocus) // Soft thumb has focus
				{
					// With the soft thumb focused, SoftPosition rises by one on each side unless
					// it is at min, all inside one undo transaction.
					rightDualThumbTrackBar.BottomThumbIsSelected = true;
					leftDualThumbTrackBar.BottomThumbIsSelected = true;
					CompositeUndoEventArgs undoArgs = new CompositeUndoEventArgs(BinauralLoudSoftPushableCombinedAdjustment.UndoText + " : " + AudiologyTranslator.GetString(AudiologyStringKeys.RaiseLoud));
					OnUndoCompositeTransactionBegin(undoArgs);
					if (!RightSoftAdjustment.IsMin)
					{
						RightLoudSoftPushableCombinedAdjustment.SoftPosition++;
					}
					else
					{ BlinkRight(); }
					if (!LeftSoftAdjustment.IsMin)
					{
						LeftLoudSoftPushableCombinedAdjustment.SoftPosition++;
					}
					else
					{ BlinkLeft(); }
					OnUndoCompositeTransactionEnd(undoArgs);
				}
			}
			this.Refresh();
		}

		#endregion

		#region DualThumbTrackBar Thumb event handlers

		/// <summary>
		/// A drag of the right loud thumb starts: this records its position and opens a composite
		/// undo transaction named after the loud adjustment.
		/// </summary>
		private void rightDualThumbTrackBar_TopThumbBeginTrack(object sender, EventArgs e)
		{
			HandleBeginTrack(RightLoudAdjustment.Position, RightLoudAdjustment.UndoText);
		}

		/// <summary>
		/// While dragging, converts the top thumb value back to a loud position and applies it. The
		/// loud PositionChangeAttempted handler is detached meanwhile so it does not rewrite
		/// TopThumbValue during the drag, then it is reattached. Example: a 21-entry taper and
		/// thumb value 15 give LoudPosition 20 - 15 = 5.
		/// </summary>
		private void rightDualThumbTrackBar_TopThumbScroll(object sender, EventArgs e)
		{
			RightLoudAdjustment.PositionChangeAttempted -= rightLoudAdjustment_PositionChangeAttempted;
			int topThumbValue = RightLoudAdjustment.Taper.Count - 1 - rightDualThumbTrackBar.TopThumbValue;
			if (RightLoudSoftPushableCombinedAdjustment.LoudPosition != topThumbValue)
			{
				RightLoudSoftPushableCombinedAdjustment.LoudPosition = topThumbValue;
			}
			RightLoudAdjustment.PositionChangeAttempted += rightLoudAdjustment_PositionChangeAttempted;
			// Reaching either end of the taper, 0 or Count - 1, blinks the right bar; the
			// invalidate then repaints the ratio text.
			if (RightLoudAdjustment.Position == 0 || RightLoudAdjustment.Position == RightLoudAdjustment.Taper.Count - 1)
			{
				BlinkRight();
			}
			this.Invalidate();
		}

		private void rightDualThumbTrackBar_TopThumbEndTrack(object sender, EventArgs e)
		{
			HandleEndTrack(RightLoudAdjustment.Position, RightLoudAdjustment.UndoText);
		}

		/// <summary>
		/// Dragging the filled center bar moves loud and soft together. The start position recorded
		/// is the loud one, and the undo text is the combined adjustment's.
		/// </summary>
		private void rightDualThumbTrackBar_FilledCenterBarBeginTrack(object sender, EventArgs e)
		{
			HandleBeginTrack(RightLoudAdjustment.Position, RightLoudSoftPushableCombinedAdjustment.UndoText);
		}

		/// <summary>
		/// Turns the top thumb's new value into steps on the combined adjustment instead of setting
		/// positions directly, so loud and soft move together. Both position handlers are detached
		/// so that neither thumb is rewritten mid-drag.
		/// </summary>
		private void rightDualThumbTrackBar_FilledCenterBarScroll(object sender, EventArgs e)
		{
			RightLoudAdjustment.PositionChangeAttempted -= rightLoudAdjustment_PositionChangeAttempted;
			RightSoftAdjustment.PositionChangeAttempted -= rightSoftAdjustment_PositionChangeAttempted;
			int oldLoudPosition = RightLoudSoftPushableCombinedAdjustment.LoudPosition;
			int newLoudPosition = RightLoudAdjustment.Taper.Count - 1 - rightDualThumbTrackBar.TopThumbValue;
			// A lower target position means an increment. Example: old loud position 5 and new 3
			// give a difference of -2, so Increment(2) runs; a new position of 8 gives
			// Decrement(3); equal positions make no call.
			int loudPositionDifference = newLoudPosition - oldLoudPosition;
			if (loudPositionDifference < 0)
			{
				loudPositionDifference = -loudPositionDifference; // Use absolute difference
				RightLoudSoftPushableCombinedAdjustment.Increment(loudPositionDifference);
			}
			else if (loudPositionDifference > 0)
			{
				RightLoudSoftPushableCombinedAdjustment.Decrement(loudPositionDifference);
			}
			RightLoudAdjustment.PositionChangeAttempted += rightLoudAdjustment_PositionChangeAttempted;
			RightSoftAdjustment.PositionChangeAttempted += rightSoftAdjustment_PositionChangeAttempted;
			// If the combined adjustment could not reach the target, the loud position differs
			// from it and the bar blinks.
			if (RightLoudAdjustment.Position != newLoudPosition) // Check if hit bounds
			{
				BlinkRight();
			}
			this.Invalidate();
		}

		private void rightDualThumbTrackBar_FilledCenterBarEndTrack(object sender, EventArgs e)
		{
			HandleEndTrack(RightLoudAdjustment.Position, RightLoudSoftPushableCombinedAdjustment.UndoText);
		}

		private void rightDualThumbTrackBar_BottomThumbBeginTrack(object sender, EventArgs e)
		{
			HandleBeginTrack(RightSoftAdjustment.Position, RightSoftAdjustment.UndoText);
		}

		/// <summary>
		/// A bottom thumb drag sets SoftPosition to Taper.Count - 1 minus the thumb value, with the
		/// soft handler detached meanwhile.
		/// </summary>
		private void rightDualThumbTrackBar_BottomThumbScroll(object sender, EventArgs e)
		{
			RightSoftAdjustment.PositionChangeAttempted -= rightSoftAdjustment_PositionChangeAttempted;
			int bottomThumbValue = RightSoftAdjustment.Taper.Count - 1 - rightDualThumbTrackBar.BottomThumbValue;
			if (RightLoudSoftPushableCombinedAdjustment.SoftPosition != bottomThumbValue)
			{
				RightLoudSoftPushableCombinedAdjustment.SoftPosition = bottomThumbValue;
			}
			RightSoftAdjustment.PositionChangeAttempted += rightSoftAdjustment_PositionChangeAttempted;
			if (RightSoftAdjustment.Position == 0 || RightSoftAdjustment.Position == RightSoftAdjustment.Taper.Count - 1)
			{
				BlinkRight();
			}
			this.Invalidate();
		}

		private void rightDualThumbTrackBar_BottomThumbEndTrack(object sender, EventArgs e)
		{
			HandleEndTrack(RightSoftAdjustment.Position, RightSoftAdjustment.UndoText);
		}

		/// <summary>
		/// The left bar handlers repeat the right ones, using the left adjustments, the left bar
		/// and BlinkLeft.
		/// </summary>
		private void leftDualThumbTrackBar_TopThumbBeginTrack(object sender, EventArgs e)
		{
			HandleBeginTrack(LeftLoudAdjustment.Position, LeftLoudAdjustment.UndoText);
		}

		private void leftDualThumbTrackBar_TopThumbScroll(object sender, EventArgs e)
		{
			LeftLoudAdjustment.PositionChangeAttempted -= leftLoudAdjustment_PositionChangeAttempted;
			int topThumbValue = LeftLoudAdjustment.Taper.Count - 1 - leftDualThumbTrackBar.TopThumbValue;
			if (LeftLoudSoftPushableCombinedAdjustment.LoudPosition != topThumbValue)
			{
				LeftLoudSoftPushableCombinedAdjustment.LoudPosition = topThumbValue;
			}
			LeftLoudAdjustment.PositionChangeAttempted += leftLoudAdjustment_PositionChangeAttempted;
			if (LeftLoudAdjustment.Position == 0 || LeftLoudAdjustment.Position == LeftLoudAdjustment.Taper.Count - 1)
			{
				BlinkLeft();
			}
			this.Invalidate();
		}

		private void leftDualThumbTrackBar_TopThumbEndTrack(object sender, EventArgs e)
		{
			HandleEndTrack(LeftLoudAdjustment.Position, LeftLoudAdjustment.UndoText);
		}

		private void leftDualThumbTrackBar_FilledCenterBarBeginTrack(object sender, EventArgs e)
		{
			HandleBeginTrack(LeftLoudAdjustment.Position, LeftLoudSoftPushableCombinedAdjustment.UndoText);
		}

		/// <summary>
		/// Same step translation as rightDualThumbTrackBar_FilledCenterBarScroll, applied to the
		/// left side.
		/// </summary>
		private void leftDualThumbTrackBar_FilledCenterBarScroll(object sender, EventArgs e)
		{
			LeftLoudAdjustment.PositionChangeAttempted -= leftLoudAdjustment_PositionChangeAttempted;
			LeftSoftAdjustment.PositionChangeAttempted -= leftSoftAdjustment_PositionChangeAttempted;
			int oldLoudPosition = LeftLoudSoftPushableCombinedAdjustment.LoudPosition;
			int newLoudPosition = LeftLoudAdjustment.Taper.Count - 1 - leftDualThumbTrackBar.TopThumbValue;
			int loudPositionDifference = newLoudPosition - oldLoudPosition;
			if (loudPositionDifference < 0)
			{
				loudPositionDifference = -loudPositionDifference; // Use absolute difference
				LeftLoudSoftPushableCombinedAdjustment.Increment(loudPositionDifference);
			}
			else if (loudPositionDifference > 0)
			{
				LeftLoudSoftPushableCombinedAdjustment.Decrement(loudPositionDifference);
			}
			LeftLoudAdjustment.PositionChangeAttempted += leftLoudAdjustment_PositionChangeAttempted;
			LeftSoftAdjustment.PositionChangeAttempted += leftSoftAdjustment_PositionChangeAttempted;
			if (LeftLoudAdjustment.Position != newLoudPosition) // Check if hit bounds
			{
				BlinkLeft();
			}
			this.Invalidate();
		}

		private void leftDualThumbTrackBar_FilledCenterBarEndTrack(object sender, EventArgs e)
		{
			HandleEndTrack(LeftLoudAdjustment.Position, LeftLoudSoftPushableCombinedAdjustment.UndoText);
		}

		private void leftDualThumbTrackBar_BottomThumbBeginTrack(object sender, EventArgs e)
		{
			HandleBeginTrack(LeftSoftAdjustment.Position, LeftSoftAdjustment.UndoText);
		}

		private void leftDualThumbTrackBar_BottomThumbScroll(object sender, EventArgs e)
		{
			LeftSoftAdjustment.PositionChangeAttempted -= leftSoftAdjustment_PositionChangeAttempted;
			int bottomThumbValue = LeftSoftAdjustment.Taper.Count - 1 - leftDualThumbTrackBar.BottomThumbValue;
			if (LeftLoudSoftPushableCombinedAdjustment.SoftPosition != bottomThumbValue)
			{
				LeftLoudSoftPushableCombinedAdjustment.SoftPosition = bottomThumbValue;
			}
			LeftSoftAdjustment.PositionChangeAttempted += leftSoftAdjustment_PositionChangeAttempted;
			if (LeftSoftAdjustment.Position == 0 || LeftSoftAdjustment.Position == LeftSoftAdjustment.Taper.Count - 1)
			{
				BlinkLeft();
			}
			this.Invalidate();
		}

		private void leftDualThumbTrackBar_BottomThumbEndTrack(object sender, EventArgs e)
		{
			HandleEndTrack(LeftSoftAdjustment.Position, LeftSoftAdjustment.UndoText);
		}

		/// <summary>
		/// Every BeginTrack handler ends here, and the matching HandleEndTrack closes the composite
		/// undo transaction opened here.
		/// </summary>
		private void HandleBeginTrack(int position, string undoText)
		{
			beginTrackAdjustmentPosition = position;
			OnUndoCompositeTransactionBegin(new CompositeUndoEventArgs(undoText));
		}

		/// <summary>
		/// Chooses the direction label from the start and end positions. A start greater than the
		/// end gives the translated LowerLoud string; anything else, including no movement, gives
		/// the RaiseLoud string. Example: start 8 and end 5 give LowerLoud. The end event's text is
		/// the undo text plus that label.
		/// </summary>
		private void HandleEndTrack(int position, string undoText)
		{
			string directionText;
			if (beginTrackAdjustmentPosition > position)
			{
				directionText = AudiologyTranslator.GetString(AudiologyStringKeys.LowerLoud);
			}
			else
			{
				directionText = AudiologyTranslator.GetString(AudiologyStringKeys.RaiseLoud);
			}
			OnUndoCompositeTransactionEnd(new CompositeUndoEventArgs(undoText + " : " + directionText));
			// Back to the no-drag marker.
			beginTrackAdjustmentPosition = -1;
		}

		#endregion

		#region Mouse & Expand/Collapse handling functions

		/// <summary>
		/// Any hover over a bar or button records the hover, then expands the control when focus is
		/// inside or the cursor is over an enabled part.
		/// </summary>
		private void dualThumbTrackBarOrIncrementDecrementButton_MouseHover(object sender, EventArgs e)
		{
			MouseHasHoveredOverTrackBarsOrButtons = true;
			Expanded = ContainsFocus || IsMouseOverTrackBarsOrButtons;
		}

		private void dualThumbTrackBarOrIncrementDecrementButton_MouseMove(object sender, MouseEventArgs e)
		{
			// After a hover, moving within the parts keeps the control expanded and moving off
			// them collapses it, unless focus is inside.
			Expanded = ContainsFocus || (MouseHasHoveredOverTrackBarsOrButtons && IsMouseOverTrackBarsOrButtons);
		}

		private void dualThumbTrackBarOrIncrementDecrementButton_MouseLeave(object sender, EventArgs e)
		{
			// Collapses on leaving unless focus is inside or the cursor has entered another part,
			// and clears the selection marks left by binaural clicks.
			Expanded = ContainsFocus || (MouseHasHoveredOverTrackBarsOrButtons && IsMouseOverTrackBarsOrButtons);
			ClearDualThumbTrackBarThumbAndFilledCenterBarSelection();
		}

		private void dualThumbTrackBar_GotFocus(object sender, EventArgs e)
		{
			// A focused bar always expands the control.
			Expanded = true;
		}

		private void dualThumbTrackBar_LostFocus(object sender, EventArgs e)
		{
			// If focus is still within the control, don't collapse yet.
			if (!ContainsFocus)
			{
				// The button enable rules change once ContainsFocus is false, so the buttons are
				// re-evaluated before deciding on expansion.
				RefreshIncrementDecrementButtons();
				Expanded = MouseHasHoveredOverTrackBarsOrButtons && IsMouseOverTrackBarsOrButtons; // Re-evaluate expansion based on mouse
			}
		}

		private void dualThumbTrackBar_ThumbOrFilledCenterBarGotFocus(object sender, EventArgs e)
		{
			// Button enabled states depend on which part has focus, so they are refreshed whenever
			// a thumb or the center bar gains it.
			RefreshIncrementDecrementButtons();
		}

		private void dualThumbTrackBar_KeyDown(object sender, KeyEventArgs e)
		{
			// Keyboard and wheel input on a bar clear the all-parts selection left by a binaural
			// click.
			ClearDualThumbTrackBarThumbAndFilledCenterBarSelection();
		}

		private void dualThumbTrackBar_MouseWheel(object sender, MouseEventArgs e)
		{
			ClearDualThumbTrackBarThumbAndFilledCenterBarSelection();
		}

		/// <summary>
		/// Each tick toggles the right bar's BlinkColor between blinkColor and Color.Empty. Once
		/// the counted time reaches blinkDuration, the timer stops and the color is forced off.
		/// </summary>
		private void rightBlinkTimer_Tick(object sender, EventArgs e)
		{
			// Check if the blink color is currently set
			if (rightDualThumbTrackBar.BlinkColor == blinkColor)
			{
				rightDualThumbTrackBar.BlinkColor = Color.Empty; // Turn off blink
			}
			else
			{
				rightDualThumbTrackBar.BlinkColor = blinkColor; // Turn on blink
			}

			currentRightBlinkDuration += blinkInterval;
			if (currentRightBlinkDuration >= blinkDuration)
			{
				rightDualThumbTrackBar.BlinkColor = Color.Empty; // Ensure blink is off
				rightBlinkTimer.Stop();
				currentRightBlinkDuration = 0; // Reset duration for next blink
			}
		}

		/// <summary>
		/// Left counterpart of rightBlinkTimer_Tick.
		/// </summary>
		private void leftBlinkTimer_Tick(object sender, EventArgs e)
		{
			// Check if the blink color is currently set
			if (leftDualThumbTrackBar.BlinkColor == blinkColor)
			{
				leftDualThumbTrackBar.BlinkColor = Color.Empty; // Turn off blink
			}
			else
			{
				leftDualThumbTrackBar.BlinkColor = blinkColor; // Turn on blink
			}

			currentLeftBlinkDuration += blinkInterval;
			if (currentLeftBlinkDuration >= blinkDuration)
			{
				leftDualThumbTrackBar.BlinkColor = Color.Empty; // Ensure blink is off
				leftBlinkTimer.Stop();
				currentLeftBlinkDuration = 0; // Reset duration
			}
		}
		#endregion

		#region Adjustment IPositionAdjustment event handlers

		/// <summary>
		/// Handles position changes of the right loud adjustment from any source. It moves the top
		/// thumb only when the position really changed, blinks the right bar whenever the position
		/// sits at either taper end, and repaints.
		/// </summary>
		private void rightLoudAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			if (e.NewPosition != e.OldPosition)
			{
				RefreshLoudPosition(rightDualThumbTrackBar, RightLoudAdjustment);
			}
			if (RightLoudAdjustment.Position == 0 || RightLoudAdjustment.Position == RightLoudAdjustment.Taper.Count - 1)
			{
				BlinkRight();
			}
			this.Invalidate();
		}

		/// <summary>
		/// Same handling for the right soft adjustment and the bottom thumb.
		/// </summary>
		private void rightSoftAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			if (e.NewPosition != e.OldPosition)
			{
				RefreshSoftPosition(rightDualThumbTrackBar, RightSoftAdjustment);
			}
			if (RightSoftAdjustment.Position == 0 || RightSoftAdjustment.Position == RightSoftAdjustment.Taper.Count - 1)
			{
				BlinkRight();
			}
			this.Invalidate();
		}

		/// <summary>
		/// Left loud counterpart, blinking the left bar.
		/// </summary>
		private void leftLoudAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			if (e.NewPosition != e.OldPosition)
			{
				RefreshLoudPosition(leftDualThumbTrackBar, LeftLoudAdjustment);
			}
			if (LeftLoudAdjustment.Position == 0 || LeftLoudAdjustment.Position == LeftLoudAdjustment.Taper.Count - 1)
			{
				BlinkLeft();
			}
			this.Invalidate();
		}

		/// <summary>
		/// Left soft counterpart, moving the left bar's bottom thumb.
		/// </summary>
		private void leftSoftAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			if (e.NewPosition != e.OldPosition)
			{
				RefreshSoftPosition(leftDualThumbTrackBar, LeftSoftAdjustment);
			}
			if (LeftSoftAdjustment.Position == 0 || LeftSoftAdjustment.Position == LeftSoftAdjustment.Taper.Count - 1)
			{
				BlinkLeft();
			}
			this.Invalidate();
		}

		/// <summary>
		/// Copies the new PerformanceString into the matching dB label; OnLayout measures these
		/// texts when placing the labels.
		/// </summary>
		private void rightLoudAdjustment_PerformanceStringChanged(object sender, EventArgs e)
		{
			RefreshPerformanceString(rightLoudLabel, RightLoudAdjustment);
		}

		private void rightSoftAdjustment_PerformanceStringChanged(object sender, EventArgs e)
		{
			RefreshPerformanceString(rightSoftLabel, RightSoftAdjustment);
		}

		private void leftLoudAdjustment_PerformanceStringChanged(object sender, EventArgs e)
		{
			RefreshPerformanceString(leftLoudLabel, LeftLoudAdjustment);
		}

		private void leftSoftAdjustment_PerformanceStringChanged(object sender, EventArgs e)
		{
			RefreshPerformanceString(leftSoftLabel, LeftSoftAdjustment);
		}

		#endregion

		#region Adjustment IUpDownAdjustment event handlers

		/// <summary>
		/// The combined adjustment reaching max blinks the bar. Any change of the flag re-evaluates
		/// the right and binaural increment buttons, which both read it.
		/// </summary>
		private void rightLoudSoftPushableCombinedAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			if (RightLoudSoftPushableCombinedAdjustment.IsMax)
			{
				BlinkRight();
			}
			RefreshRightIncrementButton();
			RefreshBinauralIncrementButton();
		}

		/// <summary>
		/// Reaching min blinks the bar, and the right decrement button's enabled state is
		/// recomputed.
		/// </summary>
		private void rightLoudSoftPushableCombinedAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			if (RightLoudSoftPushableCombinedAdjustment.IsMin)
			{
				BlinkRight();
			}
			RefreshRightDecrementButton();
			RefreshBinauralDecrementButton(); // Also update binaural decrement as it depends on this and left min
		}

		/// <summary>
		/// Loud and soft limit changes only update the buttons; they do not blink.
		/// </summary>
		private void rightLoudAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			RefreshRightIncrementButton();
			RefreshBinauralIncrementButton();
		}

		private void rightLoudAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			RefreshRightDecrementButton();
			RefreshBinauralDecrementButton();
		}

		private void rightSoftAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			RefreshRightIncrementButton();
			RefreshBinauralIncrementButton();
		}

		private void rightSoftAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			RefreshRightDecrementButton();
			RefreshBinauralDecrementButton();
		}

		/// <summary>
		/// Left counterparts of the right limit handlers.
		/// </summary>
		private void leftLoudSoftPushableCombinedAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			if (LeftLoudSoftPushableCombinedAdjustment.IsMax)
			{
				BlinkLeft();
			}
			RefreshLeftIncrementButton();
			RefreshBinauralIncrementButton();
		}

		private void leftLoudSoftPushableCombinedAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			if (LeftLoudSoftPushableCombinedAdjustment.IsMin)
			{
				BlinkLeft();
			}
			RefreshLeftDecrementButton();
			RefreshBinauralDecrementButton();
		}

		private void leftLoudAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			RefreshLeftIncrementButton();
			RefreshBinauralIncrementButton();
		}

		private void leftLoudAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			RefreshLeftDecrementButton();
			RefreshBinauralDecrementButton();
		}

		private void leftSoftAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			RefreshLeftIncrementButton();
			RefreshBinauralIncrementButton();
		}

		private void leftSoftAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			RefreshLeftDecrementButton();
			RefreshBinauralDecrementButton();
		}
		#endregion

		#region Refresh State functions

		/// <summary>
		/// A full resync after binding: thumbs from positions, labels from performance strings,
		/// then button states.
		/// </summary>
		private void RefreshAdjustmentControl()
		{
			RefreshPositions();
			RefreshPerformanceStrings();
			RefreshIncrementDecrementButtons();
		}

		private void RefreshPositions()
		{
			RefreshLoudPosition(rightDualThumbTrackBar, RightLoudAdjustment);
			RefreshSoftPosition(rightDualThumbTrackBar, RightSoftAdjustment);
			RefreshLoudPosition(leftDualThumbTrackBar, LeftLoudAdjustment);
			RefreshSoftPosition(leftDualThumbTrackBar, LeftSoftAdjustment);
		}

		/// <summary>
		/// Thumb values run opposite to positions. Example: a 21-entry taper with Position 5 puts
		/// the top thumb at 20 - 5 = 15, and Position 0 maps to the highest thumb value.
		/// </summary>
		private void RefreshLoudPosition(DualThumbTrackBar dualThumbTrackBar, IAdjustment loudAdjustment)
		{
			dualThumbTrackBar.TopThumbValue = loudAdjustment.Taper.Count - 1 - loudAdjustment.Position;
		}

		/// <summary>
		/// Same inversion for the soft adjustment and the bottom thumb.
		/// </summary>
		private void RefreshSoftPosition(DualThumbTrackBar dualThumbTrackBar, IAdjustment softAdjustment)
		{
			dualThumbTrackBar.BottomThumbValue = softAdjustment.Taper.Count - 1 - softAdjustment.Position;
		}

		private void RefreshPerformanceStrings()
		{
			RefreshPerformanceString(rightLoudLabel, RightLoudAdjustment);
			RefreshPerformanceString(rightSoftLabel, RightSoftAdjustment);
			RefreshPerformanceString(leftLoudLabel, LeftLoudAdjustment);
			RefreshPerformanceString(leftSoftLabel, LeftSoftAdjustment);
		}

		/// <summary>
		/// Shows the adjustment's PerformanceString as it is.
		/// </summary>
		private void RefreshPerformanceString(AntiAliasLabel label, IAdjustment adjustment)
		{
			label.Text = adjustment.PerformanceString;
		}

		/// <summary>
		/// Runs all six button refreshes; each one reads ContainsFocus and the focused part.
		/// </summary>
		private void RefreshIncrementDecrementButtons()
		{
			RefreshRightIncrementButton();
			RefreshLeftIncrementButton();
			RefreshBinauralIncrementButton();
			RefreshRightDecrementButton();
			RefreshLeftDecrementButton();
			RefreshBinauralDecrementButton();
		}

		/// <summary>
		/// Mirrors rightIncrementButton_Click. With focus outside, the button is usable while the
		/// combined adjustment or, as its fallback, the loud adjustment can still move; with focus
		/// inside, only the focused part's own limit counts. If focus is inside but no part has
		/// focus, Enabled keeps its previous value.
		/// </summary>
		private void RefreshRightIncrementButton()
		{
            // With nothing bound, every button is disabled, and the side properties, which would
            // be null, are not read.
            if (Adjustment == null)
            {
                rightIncrementButton.Enabled = false;
                return;
            }

			if (!ContainsFocus)
			{
				rightIncrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMax || !RightLoudAdjustment.IsMax; // Allow interaction if loud can still move
			}
			else
			{
				if (rightDualThumbTrackBar.TopThumbHasFocus || leftDualThumbTrackBar.TopThumbHasFocus)
				{
					rightIncrementButton.Enabled = !RightLoudAdjustment.IsMax;
				}
				else if (rightDualThumbTrackBar.FilledCenterBarHasFocus || leftDualThumbTrackBar.FilledCenterBarHasFocus)
				{
					rightIncrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMax;
				}
				else if (rightDualThumbTrackBar.BottomThumbHasFocus || leftDualThumbTrackBar.BottomThumbHasFocus)
				{
					rightIncrementButton.Enabled = !RightSoftAdjustment.IsMax;
				}
			}
		}

		/// <summary>
		/// Left counterpart of RefreshRightIncrementButton.
		/// </summary>
		private void RefreshLeftIncrementButton()
		{
            if (Adjustment == null)
            {
                leftIncrementButton.Enabled = false;
                return;
            }

			if (!ContainsFocus)
			{
				 leftIncrementButton.Enabled = !LeftLoudSoftPushableCombinedAdjustment.IsMax || !LeftLoudAdjustment.IsMax; // Allow interaction if loud can still move
			}
			else
			{
				if (leftDualThumbTrackBar.TopThumbHasFocus || rightDualThumbTrackBar.TopThumbHasFocus)
				{
					leftIncrementButton.Enabled = !LeftLoudAdjustment.IsMax;
				}
				else if (leftDualThumbTrackBar.FilledCenterBarHasFocus || rightDualThumbTrackBar.FilledCenterBarHasFocus)
				{
					leftIncrementButton.Enabled = !LeftLoudSoftPushableCombinedAdjustment.IsMax;
				}
				else if (leftDualThumbTrackBar.BottomThumbHasFocus || rightDualThumbTrackBar.BottomThumbHasFocus)
				{
					leftIncrementButton.Enabled = !LeftSoftAdjustment.IsMax;
				}
			}
		}

		/// <summary>
		/// Enabled while any move that binauralIncrementButton_Click could attempt is still
		/// possible. With focus outside, that means any of the two combined or two loud adjustments
		/// below max; with focus inside, either side of the focused part.
		/// </summary>
		private void RefreshBinauralIncrementButton()
		{
            if (Adjustment == null)
            {
                binauralIncrementButton.Enabled = false;
                return;
            }

			if (!ContainsFocus)
			{
				binauralIncrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMax || !LeftLoudSoftPushableCombinedAdjustment.IsMax || !RightLoudAdjustment.IsMax || !LeftLoudAdjustment.IsMax; // Allow interaction if any component can still increment
			}
			else
			{
				if (leftDualThumbTrackBar.TopThumbHasFocus || rightDualThumbTrackBar.TopThumbHasFocus)
				{
					binauralIncrementButton.Enabled = !RightLoudAdjustment.IsMax || !LeftLoudAdjustment.IsMax;
				}
				else if (leftDualThumbTrackBar.FilledCenterBarHasFocus || rightDualThumbTrackBar.FilledCenterBarHasFocus)
				{
					binauralIncrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMax || !LeftLoudSoftPushableCombinedAdjustment.IsMax;
				}
				else if (leftDualThumbTrackBar.BottomThumbHasFocus || rightDualThumbTrackBar.BottomThumbHasFocus)
				{
					binauralIncrementButton.Enabled = !RightSoftAdjustment.IsMax || !LeftSoftAdjustment.IsMax;
				}
			}
		}

		/// <summary>
		/// Decrement counterpart: with focus outside, either the combined adjustment or its soft
		/// fallback must not be at min.
		/// </summary>
		private void RefreshRightDecrementButton()
		{
            if (Adjustment == null)
            {
                rightDecrementButton.Enabled = false;
                return;
            }

			if (!ContainsFocus)
			{
				 rightDecrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMin || !RightSoftAdjustment.IsMin; // Allow interaction if soft can still move
			}
			else
			{
				if (rightDualThumbTrackBar.TopThumbHasFocus || leftDualThumbTrackBar.TopThumbHasFocus)
				{
					rightDecrementButton.Enabled = !RightLoudAdjustment.IsMin;
				}
				else if (rightDualThumbTrackBar.FilledCenterBarHasFocus || leftDualThumbTrackBar.FilledCenterBarHasFocus)
				{
					rightDecrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMin;
				}
				else if (rightDualThumbTrackBar.BottomThumbHasFocus || leftDualThumbTrackBar.BottomThumbHasFocus)
				{
					rightDecrementButton.Enabled = !RightSoftAdjustment.IsMin;
				}
			}
		}

		/// <summary>
		/// Left decrement counterpart.
		/// </summary>
		private void RefreshLeftDecrementButton()
		{
            if (Adjustment == null)
            {
                leftDecrementButton.Enabled = false;
                return;
            }

			if (!ContainsFocus)
			{
				 leftDecrementButton.Enabled = !LeftLoudSoftPushableCombinedAdjustment.IsMin || !LeftSoftAdjustment.IsMin; // Allow interaction if soft can still move
			}
			else
			{
				if (rightDualThumbTrackBar.TopThumbHasFocus || leftDualThumbTrackBar.TopThumbHasFocus)
				{
					leftDecrementButton.Enabled = !LeftLoudAdjustment.IsMin;
				}
				else if (rightDualThumbTrackBar.FilledCenterBarHasFocus || leftDualThumbTrackBar.FilledCenterBarHasFocus)
				{
					leftDecrementButton.Enabled = !LeftLoudSoftPushableCombinedAdjustment.IsMin;
				}
				else if (rightDualThumbTrackBar.BottomThumbHasFocus || leftDualThumbTrackBar.BottomThumbHasFocus)
				{
					leftDecrementButton.Enabled = !LeftSoftAdjustment.IsMin;
				}
			}
		}

		/// <summary>
		/// Enabled while either side can still decrement through any part that
		/// binauralDecrementButton_Click may use.
		/// </summary>
		private void RefreshBinauralDecrementButton()
		{
            if (Adjustment == null)
            {
                binauralDecrementButton.Enabled = false;
                return;
            }

			if (!ContainsFocus)
			{
				binauralDecrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMin || !LeftLoudSoftPushableCombinedAdjustment.IsMin || !RightSoftAdjustment.IsMin || !LeftSoftAdjustment.IsMin; // Allow interaction if any component can still decrement
			}
			else
			{
				if (leftDualThumbTrackBar.TopThumbHasFocus || rightDualThumbTrackBar.TopThumbHasFocus)
				{
					binauralDecrementButton.Enabled = !RightLoudAdjustment.IsMin || !LeftLoudAdjustment.IsMin;
				}
				else if (leftDualThumbTrackBar.FilledCenterBarHasFocus || rightDualThumbTrackBar.FilledCenterBarHasFocus)
				{
					binauralDecrementButton.Enabled = !RightLoudSoftPushableCombinedAdjustment.IsMin || !LeftLoudSoftPushableCombinedAdjustment.IsMin;
				}
				else if (leftDualThumbTrackBar.BottomThumbHasFocus || rightDualThumbTrackBar.BottomThumbHasFocus)
				{
					binauralDecrementButton.Enabled = !RightSoftAdjustment.IsMin || !LeftSoftAdjustment.IsMin;
				}
			}
		}
		#endregion

		#region Blinking functions

		/// <summary>
		/// Turns the blink color on at once; rightBlinkTimer_Tick later turns it off and stops the
		/// timer.
		/// </summary>
		private void BlinkRight()
		{
			rightDualThumbTrackBar.BlinkColor = blinkColor;
			rightBlinkTimer.Start();
		}

		private void BlinkLeft()
		{
			leftDualThumbTrackBar.BlinkColor = blinkColor;
			leftBlinkTimer.Start();
		}

		#endregion

		/// <summary>
		/// Places the right ratio text in this control's coordinates. It ends
		/// compressionRatioTextPadding pixels left of the right-aligned center bar and is
		/// vertically centered on the midpoint of the two thumb positions, then shifted down by the
		/// padding. Example: thumbs at 20 and 80 and a 14-pixel text give y = Top + (20 + 80 - 14)
		/// / 2 + 2 = Top + 45.
		/// </summary>
		private Point CalculateRightCompressionRatioLocation(Size compressionRatioSize)
		{
            // Position relative to this control's LOCAL coordinates
			int x = rightDualThumbTrackBar.Left + rightDualThumbTrackBar.Width - rightDualThumbTrackBar.CenterBarWidth - compressionRatioTextPadding - compressionRatioSize.Width;
			int y = rightDualThumbTrackBar.Top + (rightDualThumbTrackBar.TopThumbPosition + rightDualThumbTrackBar.BottomThumbPosition - compressionRatioSize.Height) / 2 + compressionRatioTextPadding;
			return new Point(x, y); // Return local coordinates
		}

		/// <summary>
		/// The left text starts padding pixels right of the left center bar, with the same vertical
		/// rule.
		/// </summary>
		private Point CalculateLeftCompressionRatioLocation(Size compressionRatioSize)
		{
            // Position relative to this control's LOCAL coordinates
			int x = leftDualThumbTrackBar.Left + leftDualThumbTrackBar.CenterBarWidth + compressionRatioTextPadding;
			int y = leftDualThumbTrackBar.Top + (leftDualThumbTrackBar.TopThumbPosition + leftDualThumbTrackBar.BottomThumbPosition - compressionRatioSize.Height) / 2 + compressionRatioTextPadding;
			return new Point(x, y); // Return local coordinates
		}

		/// <summary>
		/// Clears the selected marks on all three parts of both bars; focus flags are left
		/// untouched.
		/// </summary>
		private void ClearDualThumbTrackBarThumbAndFilledCenterBarSelection()
		{
			ClearDualThumbTrackBarThumbAndFilledCenterBarSelection(rightDualThumbTrackBar);
			ClearDualThumbTrackBarThumbAndFilledCenterBarSelection(leftDualThumbTrackBar);
		}

		private void ClearDualThumbTrackBarThumbAndFilledCenterBarSelection(DualThumbTrackBar dualThumbTrackBar)
		{
			dualThumbTrackBar.TopThumbIsSelected = false;
			dualThumbTrackBar.FilledCenterBarIsSelected = false;
			dualThumbTrackBar.BottomThumbIsSelected = false;
		}

		/// <summary>
		/// Example result: RightCR:2.0;LeftCR:1.5, built from the same strings OnPaint draws.
		/// </summary>
		private string GetCompressionRatioString()
		{
			return "RightCR:" + RightCompressionRatioString + ";LeftCR:" + LeftCompressionRatioString;
		}

		/// <summary>
		/// The binaural buttons show the binaural adjustment's tip text, and each side's labels,
		/// buttons and bar show that side's combined adjustment text. ToolTip comes from the base
		/// class.
		/// </summary>
		private void SetToolTip()
		{
			var temp = ToolTip;
			var binauralToolTipText = BinauralLoudSoftPushableCombinedAdjustment.ToolTipTextWithSide;
			var rightToolTipText = RightLoudSoftPushableCombinedAdjustment.ToolTipTextWithSide;
			var leftToolTipText = LeftLoudSoftPushableCombinedAdjustment.ToolTipTextWithSide;

			temp.SetToolTip(binauralIncrementButton, binauralToolTipText);
			temp.SetToolTip(binauralDecrementButton, binauralToolTipText);

			temp.SetToolTip(rightLoudLabel, rightToolTipText);
			temp.SetToolTip(rightIncrementButton, rightToolTipText);
			temp.SetToolTip(rightDualThumbTrackBar, rightToolTipText);
			temp.SetToolTip(rightDecrementButton, rightToolTipText);
			temp.SetToolTip(rightSoftLabel, rightToolTipText);

			temp.SetToolTip(leftLoudLabel, leftToolTipText);
			temp.SetToolTip(leftIncrementButton, leftToolTipText);
			temp.SetToolTip(leftDualThumbTrackBar, leftToolTipText);
			temp.SetToolTip(leftDecrementButton, leftToolTipText);
			temp.SetToolTip(leftSoftLabel, leftToolTipText);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates every child, applies the button themes and sizes each button to its NormalImage.
		/// The control starts collapsed, with side buttons and labels hidden and 8-pixel center
		/// bars, and all mouse, focus, key, track and click events are wired to the handlers above.
		/// The locations and the 180 by 180 size are placeholders that OnLayout replaces; both
		/// timers belong to components, so Dispose frees them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			//Timers
			this.rightBlinkTimer = new System.Windows.Forms.Timer(this.components);
			this.leftBlinkTimer = new System.Windows.Forms.Timer(this.components);

			// Labels
			this.rightLoudLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.rightSoftLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.leftLoudLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.leftSoftLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();

			// Buttons
			this.rightIncrementButton = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();
			this.binauralIncrementButton = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();
			this.leftIncrementButton = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();
			this.rightDecrementButton = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();
			this.binauralDecrementButton = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();
			this.leftDecrementButton = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();

			// Bars
			this.rightDualThumbTrackBar = new Zenrovio.Shared.Controls.Widgets.DualThumbTrackBar();
			this.leftDualThumbTrackBar = new Zenrovio.Shared.Controls.Widgets.DualThumbTrackBar();

			this.SuspendLayout(); // Suspend before adding controls & setting properties

			// --- Right Loud Label ---
			this.rightLoudLabel.Name = "rightLoudLabel";
			this.rightLoudLabel.TabIndex = 1;
			this.rightLoudLabel.Location = new System.Drawing.Point(75, 17); // Initial placeholder
			this.rightLoudLabel.Text = "-6 dB";
			this.rightLoudLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rightLoudLabel.AutoSize = true;
			this.rightLoudLabel.Visible = false;

			// --- Right Increment Button ---
			this.rightIncrementButton.Name = "rightIncrementButton";
			this.rightIncrementButton.TabIndex = 2;
			this.rightIncrementButton.BackColor = Color.Transparent;
			ThemeManager.Instance.ApplyTheme(this.rightIncrementButton, ButtonTheme.VolumeControlRightIncrement);
			this.rightIncrementButton.Location = new System.Drawing.Point(83, 34); // Initial placeholder
			this.rightIncrementButton.Size = this.rightIncrementButton.NormalImage.Size; // Set size from theme
			this.rightIncrementButton.Visible = false;
			this.rightIncrementButton.Click += new System.EventHandler(this.rightIncrementButton_Click);
			this.rightIncrementButton.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.rightIncrementButton.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.rightIncrementButton.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);

			// --- Right Dual Thumb Track Bar ---
			this.rightDualThumbTrackBar.Name = "rightDualThumbTrackBar";
			this.rightDualThumbTrackBar.TabIndex = 3;
			this.rightDualThumbTrackBar.BackColor = Color.Transparent;
			this.rightDualThumbTrackBar.CenterBarWidth = 8; // Initial width smaller
			this.rightDualThumbTrackBar.CenterBarAlignment = Zenrovio.Shared.Controls.Widgets.CenterBarAlignment.Right;
			this.rightDualThumbTrackBar.UnfilledCenterBarColor = Color.White;
			this.rightDualThumbTrackBar.FilledCenterBarFillStyle = Zenrovio.Shared.Controls.Widgets.FilledCenterBarFillStyle.Hatch;
			this.rightDualThumbTrackBar.FilledCenterBarHatchBackColor = Color.FromArgb(244, 121, 32);
			this.rightDualThumbTrackBar.FilledCenterBarHatchForeColor = Color.White;
			this.rightDualThumbTrackBar.FilledCenterBarFocusedBorderWidth = 2;
			this.rightDualThumbTrackBar.FilledCenterBarFocusedBorderColor = Color.FromArgb(244, 121, 32);
			this.rightDualThumbTrackBar.Location = new System.Drawing.Point(71, 51); // Initial placeholder
			this.rightDualThumbTrackBar.Size = new System.Drawing.Size(90, 95);
			this.rightDualThumbTrackBar.TopThumbBeginTrack += new System.EventHandler(this.rightDualThumbTrackBar_TopThumbBeginTrack);
			this.rightDualThumbTrackBar.TopThumbScroll += new System.EventHandler(this.rightDualThumbTrackBar_TopThumbScroll);
			this.rightDualThumbTrackBar.TopThumbEndTrack += new System.EventHandler(this.rightDualThumbTrackBar_TopThumbEndTrack);
			this.rightDualThumbTrackBar.FilledCenterBarBeginTrack += new System.EventHandler(this.rightDualThumbTrackBar_FilledCenterBarBeginTrack);
			this.rightDualThumbTrackBar.FilledCenterBarScroll += new System.EventHandler(this.rightDualThumbTrackBar_FilledCenterBarScroll);
			this.rightDualThumbTrackBar.FilledCenterBarEndTrack += new System.EventHandler(this.rightDualThumbTrackBar_FilledCenterBarEndTrack);
			this.rightDualThumbTrackBar.BottomThumbBeginTrack += new System.EventHandler(this.rightDualThumbTrackBar_BottomThumbBeginTrack);
			this.rightDualThumbTrackBar.BottomThumbScroll += new System.EventHandler(this.rightDualThumbTrackBar_BottomThumbScroll);
			this.rightDualThumbTrackBar.BottomThumbEndTrack += new System.EventHandler(this.rightDualThumbTrackBar_BottomThumbEndTrack);
			this.rightDualThumbTrackBar.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.rightDualThumbTrackBar.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.rightDualThumbTrackBar.MouseWheel += new MouseEventHandler(dualThumbTrackBar_MouseWheel);
			this.rightDualThumbTrackBar.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);
			this.rightDualThumbTrackBar.GotFocus += new EventHandler(dualThumbTrackBar_GotFocus);
			this.rightDualThumbTrackBar.LostFocus += new EventHandler(dualThumbTrackBar_LostFocus);
			this.rightDualThumbTrackBar.TopThumbGotFocus += new System.EventHandler(this.dualThumbTrackBar_ThumbOrFilledCenterBarGotFocus);
			this.rightDualThumbTrackBar.FilledCenterBarGotFocus += new System.EventHandler(this.dualThumbTrackBar_ThumbOrFilledCenterBarGotFocus);
			this.rightDualThumbTrackBar.BottomThumbGotFocus += new System.EventHandler(this.dualThumbTrackBar_ThumbOrFilledCenterBarGotFocus);
			this.rightDualThumbTrackBar.KeyDown += new KeyEventHandler(dualThumbTrackBar_KeyDown);

			// --- Right Decrement Button ---
			this.rightDecrementButton.Name = "rightDecrementButton";
			this.rightDecrementButton.TabIndex = 4;
			this.rightDecrementButton.BackColor = Color.Transparent;
			ThemeManager.Instance.ApplyTheme(this.rightDecrementButton, ButtonTheme.VolumeControlRightDecrement);
			this.rightDecrementButton.Location = new System.Drawing.Point(83, 146); // Initial placeholder
			this.rightDecrementButton.Size = this.rightDecrementButton.NormalImage.Size;
			this.rightDecrementButton.Visible = false;
			this.rightDecrementButton.Click += new System.EventHandler(this.rightDecrementButton_Click);
			this.rightDecrementButton.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.rightDecrementButton.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.rightDecrementButton.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);

			// --- Right Soft Label ---
			this.rightSoftLabel.Name = "rightSoftLabel";
			this.rightSoftLabel.TabIndex = 5;
			this.rightSoftLabel.Location = new System.Drawing.Point(72, 163); // Initial placeholder
			this.rightSoftLabel.Text = "-19 dB";
			this.rightSoftLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.rightSoftLabel.AutoSize = true;
			this.rightSoftLabel.Visible = false;

			// --- Binaural Increment Button ---
			this.binauralIncrementButton.Name = "binauralIncrementButton";
			this.binauralIncrementButton.TabIndex = 2;
			this.binauralIncrementButton.BackColor = Color.Transparent;
			ThemeManager.Instance.ApplyTheme(this.binauralIncrementButton, ButtonTheme.VolumeControlBinauralIncrement);
			this.binauralIncrementButton.Location = new System.Drawing.Point(83, 34); // Initial placeholder
			this.binauralIncrementButton.Size = this.binauralIncrementButton.NormalImage.Size;
			this.binauralIncrementButton.Click += new System.EventHandler(this.binauralIncrementButton_Click);
			this.binauralIncrementButton.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.binauralIncrementButton.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.binauralIncrementButton.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);

			// --- Binaural Decrement Button ---
			this.binauralDecrementButton.Name = "binauralDecrementButton";
			this.binauralDecrementButton.TabIndex = 2;
			this.binauralDecrementButton.BackColor = Color.Transparent;
			ThemeManager.Instance.ApplyTheme(this.binauralDecrementButton, ButtonTheme.VolumeControlBinauralDecrement);
			this.binauralDecrementButton.Location = new System.Drawing.Point(83, 34); // Initial placeholder, matches increment
			this.binauralDecrementButton.Size = this.binauralDecrementButton.NormalImage.Size;
			this.binauralDecrementButton.Click += new System.EventHandler(this.binauralDecrementButton_Click);
			this.binauralDecrementButton.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.binauralDecrementButton.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.binauralDecrementButton.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);

			// --- Left Loud Label ---
			this.leftLoudLabel.Name = "leftLoudLabel";
			this.leftLoudLabel.TabIndex = 1;
			this.leftLoudLabel.Location = new System.Drawing.Point(75, 17); // Initial placeholder
			this.leftLoudLabel.Text = "-6 dB";
			this.leftLoudLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.leftLoudLabel.AutoSize = true;
			this.leftLoudLabel.Visible = false;

			// --- Left Increment Button ---
			this.leftIncrementButton.Name = "leftIncrementButton";
			this.leftIncrementButton.TabIndex = 2;
			this.leftIncrementButton.BackColor = Color.Transparent;
			ThemeManager.Instance.ApplyTheme(this.leftIncrementButton, ButtonTheme.VolumeControlLeftIncrement);
			this.leftIncrementButton.Location = new System.Drawing.Point(83, 34); // Initial placeholder
			this.leftIncrementButton.Size = this.leftIncrementButton.NormalImage.Size;
			this.leftIncrementButton.Visible = false;
			this.leftIncrementButton.Click += new System.EventHandler(this.leftIncrementButton_Click);
			this.leftIncrementButton.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.leftIncrementButton.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.leftIncrementButton.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);

			// --- Left Dual Thumb Track Bar ---
			this.leftDualThumbTrackBar.Name = "leftDualThumbTrackBar";
			this.leftDualThumbTrackBar.TabIndex = 3;
			this.leftDualThumbTrackBar.BackColor = Color.Transparent;
			this.leftDualThumbTrackBar.CenterBarWidth = 8; // Initial width smaller
			this.leftDualThumbTrackBar.CenterBarAlignment = Zenrovio.Shared.Controls.Widgets.CenterBarAlignment.Left;
			this.leftDualThumbTrackBar.UnfilledCenterBarColor = Color.White;
			this.leftDualThumbTrackBar.FilledCenterBarFillStyle = Zenrovio.Shared.Controls.Widgets.FilledCenterBarFillStyle.Hatch;
			this.leftDualThumbTrackBar.FilledCenterBarHatchBackColor = Color.FromArgb(244, 121, 32);
			this.leftDualThumbTrackBar.FilledCenterBarHatchForeColor = Color.White;
			this.leftDualThumbTrackBar.FilledCenterBarFocusedBorderWidth = 2;
			this.leftDualThumbTrackBar.FilledCenterBarFocusedBorderColor = Color.FromArgb(244, 121, 32);
			this.leftDualThumbTrackBar.Location = new System.Drawing.Point(71, 51); // Initial placeholder
			this.leftDualThumbTrackBar.Size = new System.Drawing.Size(90, 95);
			this.leftDualThumbTrackBar.TopThumbBeginTrack += new System.EventHandler(this.leftDualThumbTrackBar_TopThumbBeginTrack);
			this.leftDualThumbTrackBar.TopThumbScroll += new System.EventHandler(this.leftDualThumbTrackBar_TopThumbScroll);
			this.leftDualThumbTrackBar.TopThumbEndTrack += new System.EventHandler(this.leftDualThumbTrackBar_TopThumbEndTrack);
			this.leftDualThumbTrackBar.FilledCenterBarBeginTrack += new System.EventHandler(this.leftDualThumbTrackBar_FilledCenterBarBeginTrack);
			this.leftDualThumbTrackBar.FilledCenterBarScroll += new System.EventHandler(this.leftDualThumbTrackBar_FilledCenterBarScroll);
			this.leftDualThumbTrackBar.FilledCenterBarEndTrack += new System.EventHandler(this.leftDualThumbTrackBar_FilledCenterBarEndTrack);
			this.leftDualThumbTrackBar.BottomThumbBeginTrack += new System.EventHandler(this.leftDualThumbTrackBar_BottomThumbBeginTrack);
			this.leftDualThumbTrackBar.BottomThumbScroll += new System.EventHandler(this.leftDualThumbTrackBar_BottomThumbScroll);
			this.leftDualThumbTrackBar.BottomThumbEndTrack += new System.EventHandler(this.leftDualThumbTrackBar_BottomThumbEndTrack);
			this.leftDualThumbTrackBar.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.leftDualThumbTrackBar.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.leftDualThumbTrackBar.MouseWheel += new MouseEventHandler(dualThumbTrackBar_MouseWheel);
			this.leftDualThumbTrackBar.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);
			this.leftDualThumbTrackBar.GotFocus += new EventHandler(dualThumbTrackBar_GotFocus);
			this.leftDualThumbTrackBar.LostFocus += new EventHandler(dualThumbTrackBar_LostFocus);
			this.leftDualThumbTrackBar.TopThumbGotFocus += new System.EventHandler(this.dualThumbTrackBar_ThumbOrFilledCenterBarGotFocus);
			this.leftDualThumbTrackBar.FilledCenterBarGotFocus += new System.EventHandler(this.dualThumbTrackBar_ThumbOrFilledCenterBarGotFocus);
			this.leftDualThumbTrackBar.BottomThumbGotFocus += new System.EventHandler(this.dualThumbTrackBar_ThumbOrFilledCenterBarGotFocus);
			this.leftDualThumbTrackBar.KeyDown += new KeyEventHandler(dualThumbTrackBar_KeyDown);

			// --- Left Decrement Button ---
			this.leftDecrementButton.Name = "leftDecrementButton";
			this.leftDecrementButton.TabIndex = 4;
			this.leftDecrementButton.BackColor = Color.Transparent;
			ThemeManager.Instance.ApplyTheme(this.leftDecrementButton, ButtonTheme.VolumeControlLeftDecrement);
			this.leftDecrementButton.Location = new System.Drawing.Point(83, 146); // Initial placeholder
			this.leftDecrementButton.Size = this.leftDecrementButton.NormalImage.Size;
			this.leftDecrementButton.Visible = false;
			this.leftDecrementButton.Click += new System.EventHandler(this.leftDecrementButton_Click);
			this.leftDecrementButton.MouseHover += new EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseHover);
			this.leftDecrementButton.MouseMove += new MouseEventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseMove);
			this.leftDecrementButton.MouseLeave += new System.EventHandler(dualThumbTrackBarOrIncrementDecrementButton_MouseLeave);

			// --- Left Soft Label ---
			this.leftSoftLabel.Name = "leftSoftLabel";
			this.leftSoftLabel.TabIndex = 5;
			this.leftSoftLabel.Location = new System.Drawing.Point(72, 163); // Initial placeholder
			this.leftSoftLabel.Text = "-19 dB";
			this.leftSoftLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.leftSoftLabel.Visible = false;
			this.leftSoftLabel.AutoSize = true;

			// --- Timers ---
			this.rightBlinkTimer.Tick += new System.EventHandler(this.rightBlinkTimer_Tick);
			this.rightBlinkTimer.Interval = blinkInterval;
			this.leftBlinkTimer.Tick += new System.EventHandler(this.leftBlinkTimer_Tick);
			this.leftBlinkTimer.Interval = blinkInterval;

			// --- Add Controls to Parent Control ---
            this.Controls.Add(this.binauralIncrementButton);
			this.Controls.Add(this.binauralDecrementButton);
			this.Controls.Add(this.rightIncrementButton);
			this.Controls.Add(this.rightDualThumbTrackBar);
			this.Controls.Add(this.rightDecrementButton);
			this.Controls.Add(this.leftIncrementButton);
			this.Controls.Add(this.leftDualThumbTrackBar);
			this.Controls.Add(this.leftDecrementButton);
			this.Controls.Add(this.rightLoudLabel);
			this.Controls.Add(this.rightSoftLabel);
			this.Controls.Add(this.leftLoudLabel);
			this.Controls.Add(this.leftSoftLabel);


			this.Name = "ExpandingBinauralChannelAdjustmentControl";
			this.Size = new System.Drawing.Size(180, 180); // Initial placeholder

			this.ResumeLayout(false); // Resume after adding controls and setting properties
		}

		/// <summary>
		/// When disposing with an adjustment still bound, removes the same twenty subscriptions as
		/// UnbindFromAdjustment so the adjustments no longer hold this control through its
		/// handlers. It then disposes the container holding the blink timers, and the base disposal
		/// runs last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (BinauralLoudSoftPushableCombinedAdjustment != null)
				{
					LeftLoudSoftPushableCombinedAdjustment.IsMaxChanged -= leftLoudSoftPushableCombinedAdjustment_IsMaxChanged;
					LeftLoudSoftPushableCombinedAdjustment.IsMinChanged -= leftLoudSoftPushableCombinedAdjustment_IsMinChanged;
					LeftLoudAdjustment.IsMaxChanged -= leftLoudAdjustment_IsMaxChanged;
					LeftLoudAdjustment.IsMinChanged -= leftLoudAdjustment_IsMinChanged;
					LeftSoftAdjustment.IsMaxChanged -= leftSoftAdjustment_IsMaxChanged;
					LeftSoftAdjustment.IsMinChanged -= leftSoftAdjustment_IsMinChanged;
					RightLoudSoftPushableCombinedAdjustment.IsMaxChanged -= rightLoudSoftPushableCombinedAdjustment_IsMaxChanged;
					RightLoudSoftPushableCombinedAdjustment.IsMinChanged -= rightLoudSoftPushableCombinedAdjustment_IsMinChanged;
					RightLoudAdjustment.IsMaxChanged -= rightLoudAdjustment_IsMaxChanged;
					RightLoudAdjustment.IsMinChanged -= rightLoudAdjustment_IsMinChanged;
					RightSoftAdjustment.IsMaxChanged -= rightSoftAdjustment_IsMaxChanged;
					RightSoftAdjustment.IsMinChanged -= rightSoftAdjustment_IsMinChanged;
					RightLoudAdjustment.PerformanceStringChanged -= rightLoudAdjustment_PerformanceStringChanged;
					RightSoftAdjustment.PerformanceStringChanged -= rightSoftAdjustment_PerformanceStringChanged;
					LeftLoudAdjustment.PerformanceStringChanged -= leftLoudAdjustment_PerformanceStringChanged;
					LeftSoftAdjustment.PerformanceStringChanged -= leftSoftAdjustment_PerformanceStringChanged;
					RightLoudAdjustment.PositionChangeAttempted -= rightLoudAdjustment_PositionChangeAttempted;
					RightSoftAdjustment.PositionChangeAttempted -= rightSoftAdjustment_PositionChangeAttempted;
					LeftLoudAdjustment.PositionChangeAttempted -= leftLoudAdjustment_PositionChangeAttempted;
					LeftSoftAdjustment.PositionChangeAttempted -= leftSoftAdjustment_PositionChangeAttempted;
				}

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
