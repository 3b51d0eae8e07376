using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Controls.General
{
	/// <summary>
	/// Base object for the drawing state of the Expanding Gauge control.  
	/// Use the CreatePaintState static method to instantiate the correct paint 
	/// state object.
	/// </summary>
	public class PaintState
	{
		/// <summary>
		/// Creates and returns the described PaintState object.
		/// </summary>
		public static PaintState CreatePaintState(BinauralPaintMode paintMode, UserControl control)
		{
			// Unknown, or any value not listed, falls to a base PaintState whose paint hooks are
			// all empty, so the gauge draws nothing.
			switch (paintMode)
			{
				case BinauralPaintMode.Collapsed:
					return new CollapsedPaintState(paintMode, control);
				case BinauralPaintMode.Expanded:
					return new ExpandedPaintState(paintMode, control);
				default:
					return new PaintState(paintMode, control);
			}
		}

		#region Protected members 
		protected PaintState(BinauralPaintMode paintMode, Control control)
		{
			PaintMode = paintMode;
			Control = control;
		}

		protected Control Control
		{
			get { return _Control; }
			set { _Control = value; }
		}

		/// <summary>
		/// Orientation variable.
		/// Default is vertical.
		/// </summary>
		private System.Windows.Forms.Orientation _Orientation = System.Windows.Forms.Orientation.Vertical;
		#endregion

		#region Public properties
		/// <summary>
		/// If true, indicate that the control has focus.
		/// </summary>
		public bool IndicateFocus
		{
			get { return _IndicateFocus; }
			set
			{
				if (_IndicateFocus != value)
				{
					_IndicateFocus = value;
					// Only the gauge panel is invalidated, so the dashed focus border redraws
					// without repainting the whole control.
					ExpandingBinauralAdjustmentControl c =
						GetExpandingBinauralAdjustmentControl();
					c.panelGauge.Invalidate();
				}
			}
		}

		/// <summary>
		/// The orientation of the control.
		/// </summary>
		public Orientation Orientation
		{
			get { return _Orientation; }
			set { _Orientation = value; }
		}

		#region BinauralPaintMode
		public enum BinauralPaintMode { Unknown, Collapsed, Expanded }
		#endregion

		/// <summary>
		/// The current paint mode: must be one of the values in the BinauralPaintMode enum.
		/// </summary>
		public BinauralPaintMode PaintMode
		{
			get { return _BinauralPaintMode; }
			set { _BinauralPaintMode = value; }
		}
		#endregion

		#region Public members
		/// <summary>
		/// This method encapsulates steps required to display the control.
		/// </summary>
		public void Show()
		{
			ExpandingBinauralAdjustmentControl control =
				GetExpandingBinauralAdjustmentControl();

			BinauralPaintMode mode = PaintMode;
			switch (mode)
			{

				case BinauralPaintMode.Collapsed:

					// Collapsed mode hides every per-ear arrow and keeps only the shared pair that
					// matches the orientation.
					control.rightVerticalIncrementButton.Visible = false;
					control.rightHorizontalIncrementButton.Visible = false;
					control.rightVerticalDecrementButton.Visible = false;
					control.rightHorizontalDecrementButton.Visible = false;

					control.leftVerticalIncrementButton.Visible = false;
					control.leftHorizontalIncrementButton.Visible = false;
					control.leftVerticalDecrementButton.Visible = false;
					control.leftHorizontalDecrementButton.Visible = false;
					// Orientation has only these two values, so every case sets the shared
					// buttons.
					switch (Orientation)
					{
						case Orientation.Horizontal:
							control.verticalIncrementButton.Visible = false;
							control.verticalDecrementButton.Visible = false;
							control.horizontalIncrementButton.Visible = true;
							control.horizontalDecrementButton.Visible = true;
							break;
						case Orientation.Vertical:
							control.verticalIncrementButton.Visible = true;
							control.verticalDecrementButton.Visible = true;
							control.horizontalIncrementButton.Visible = false;
							control.horizontalDecrementButton.Visible = false;
							break;
					}
					break;

				case BinauralPaintMode.Expanded:

					switch (Orientation)
					{
						// Expanded mode shows the shared pair and both per-ear pairs, all on the
						// axis that matches the orientation.
						case Orientation.Horizontal:
							control.verticalIncrementButton.Visible = false;
							control.horizontalIncrementButton.Visible = true;
							control.verticalDecrementButton.Visible = false;
							control.horizontalDecrementButton.Visible = true;

							control.rightVerticalIncrementButton.Visible = false;
							control.rightHorizontalIncrementButton.Visible = true;
							control.rightVerticalDecrementButton.Visible = false;
							control.rightHorizontalDecrementButton.Visible = true;

							control.leftVerticalIncrementButton.Visible = false;
							control.leftHorizontalIncrementButton.Visible = true;
							control.leftVerticalDecrementButton.Visible = false;
							control.leftHorizontalDecrementButton.Visible = true;
							break;

						case Orientation.Vertical:
							control.verticalIncrementButton.Visible = true;
							control.horizontalIncrementButton.Visible = false;
							control.verticalDecrementButton.Visible = true;
							control.horizontalDecrementButton.Visible = false;

							control.rightVerticalIncrementButton.Visible = true;
							control.rightHorizontalIncrementButton.Visible = false;
							control.rightVerticalDecrementButton.Visible = true;
							control.rightHorizontalDecrementButton.Visible = false;

							control.leftVerticalIncrementButton.Visible = true;
							control.leftHorizontalIncrementButton.Visible = false;
							control.leftVerticalDecrementButton.Visible = true;
							control.leftHorizontalDecrementButton.Visible = false;
							break;
					}
					break;
			}
			// Invalidate after the visibility changes so the gauge repaints with the new layout.
			control.Invalidate();
		}

		/// <summary>
		/// This method handles all other Paint event actions.
		/// </summary>
		/// <param name="paintEventArgs"></param>
		public void DoPaint(PaintEventArgs paintEventArgs)
		{
			// Paint goes to the virtual hook that matches both mode and orientation. Subclasses
			// override only the hooks for their own mode.
			switch (PaintMode)
			{
				case BinauralPaintMode.Collapsed:
					switch (Orientation)
					{
						case Orientation.Horizontal:
							DoHorizontalCollapsedPaint(paintEventArgs);
							break;
						case Orientation.Vertical:
							DoVerticalCollapsedPaint(paintEventArgs);
							break;
					}
					break;
				case BinauralPaintMode.Expanded:
					switch (Orientation)
					{
						case Orientation.Horizontal:
							DoHorizontalExpandedPaint(paintEventArgs);
							break; 
						case Orientation.Vertical:
							DoVerticalExpandedPaint(paintEventArgs);
							break;
					}
					break;
			}
		}
		#endregion

		#region Virtual members
		/// <summary>
		/// Paint tasks when the control is collapsed and the orientation is vertical.
		/// </summary>
		/// <param name="paintEventArgs">PaintEventArgs passed by the OnPaint method.</param>
		protected virtual void DoVerticalCollapsedPaint(PaintEventArgs paintEventArgs)
		{
		}
		/// <summary>
		/// Paint tasks when the control is collapsed and the orientation is horizontal.
		/// </summary>
		/// <param name="paintEventArgs">PaintEventArgs passed by the OnPaint method.</param>
		protected virtual void DoHorizontalCollapsedPaint(PaintEventArgs paintEventArgs)
		{
		}
		/// <summary>
		/// Paint tasks when the control is expanded and the orientation is vertical.
		/// </summary>
		/// <param name="paintEventArgs">PaintEventArgs passed by the OnPaint method.</param>
		protected virtual void DoVerticalExpandedPaint(PaintEventArgs paintEventArgs)
		{
		}
		/// <summary>
		/// Paint tasks when the control is expanded and the orientation is horizontal.
		/// </summary>
		/// <param name="paintEventArgs">PaintEventArgs passed by the OnPaint method.</param>
		protected virtual void DoHorizontalExpandedPaint(PaintEventArgs paintEventArgs)
		{
		}

		#endregion

		#region Helper members
		/// <summary>
		/// Returns a gauge size proportional to the distance between position and max.
		/// </summary>
		protected int GetGaugeSize(int max, int position, int maxSize)
		{
			// Position at or past max gives no fill. This check also keeps max of zero or below
			// from reaching the division.
			if (position >= max)
				return 0;
			// Position at or below zero gives the full size.
			if (position <= 0)
				return maxSize;
			// Fill shrinks linearly as position nears max. Example: max 10, position 4, maxSize
			// 100 gives (6/10)*100 = 60. Convert.ToInt32 rounds half to even, so 62.5 becomes 62.
			return System.Convert.ToInt32(((double)(max - position) / (double)(max)) * maxSize);
		}

		/// <summary>
		/// Returns the cast parent of PaintState.Control.
		/// </summary>
		protected ExpandingBinauralAdjustmentControl GetExpandingBinauralAdjustmentControl()
		{
			// Null when the control is not an ExpandingBinauralAdjustmentControl. The blink start
			// methods check for this. IndicateFocus, Show, StopBlink and the paint overrides do
			// not check.
			return _Control as ExpandingBinauralAdjustmentControl;
		}
		#endregion

		#region Binaural blinking methods
		/// <summary>
		/// Causes the associated control to blink the gauge color in both ears. 
		/// </summary>
		public void BlinkBinaurally()
		{
			ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
			if (control != null)
			{
				// A disabled ear is cleared here, so it never flashes even if it was already
				// blinking.
				if (control.RightAdjustmentEnabled)
					_BlinkRight = true;
				else
					_BlinkRight = false;
				if (control.LeftAdjustmentEnabled)
					_BlinkLeft = true;
				else
					_BlinkLeft = false;

				// One timer serves both ears. If it already runs, only the durations are reset,
				// which restarts the flash. A change to BlinkPeriod takes effect only when the
				// timer is next created.
				if (_CommonBlinkTimer == null)
				{
					_CommonBlinkTimer = new Timer();
					_CommonBlinkTimer.Tick += CommonBlinkCallback;
					_CommonBlinkTimer.Interval = control.BlinkPeriod;
					_CommonBlinkTimer.Start();
				}
				else
				{
					_CurrentRightBlinkDuration = 0;
					_CurrentLeftBlinkDuration = 0;
				}
			}
		}

		/// <summary>
		/// Causes the right gauge color to blink.
		/// </summary>
		public void BlinkRight()
		{
			ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
			if (control != null)
			{
				// A disabled right ear returns before the timer is touched. A left blink already
				// in progress keeps running.
				if (control.RightAdjustmentEnabled)
					_BlinkRight = true;
				else
				{
					_BlinkRight = false;
					return;
				}

				if (_CommonBlinkTimer == null)
				{
					_CommonBlinkTimer = new Timer();
					_CommonBlinkTimer.Tick += CommonBlinkCallback;
					_CommonBlinkTimer.Interval = control.BlinkPeriod;
					_CommonBlinkTimer.Start();
				}
				else
					_CurrentRightBlinkDuration = 0;
			}
		}

		/// <summary>
		/// Causes the Left gauge color to blink.
		/// </summary>
		public void BlinkLeft()
		{
			ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
			if (control != null)
			{
				if (control.LeftAdjustmentEnabled)
					_BlinkLeft = true;
				else
				{
					_BlinkLeft = false;
					return;
				}

				if (_CommonBlinkTimer == null)
				{
					_CommonBlinkTimer = new Timer();
					_CommonBlinkTimer.Tick += CommonBlinkCallback;
					_CommonBlinkTimer.Interval = control.BlinkPeriod;
					_CommonBlinkTimer.Start();
				}
				else
				{
					// Only the left count restarts, so a right blink in progress keeps its own
					// remaining time.
					_CurrentLeftBlinkDuration = 0;
				}
			}
		}

		/// <summary>
		/// Ends any and all blinking gauge color and releases the blink timer.
		/// </summary>
		public void StopBlink()
		{
			ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
			// Clearing both colors makes the next paint show the plain gauge. StopBlink does not
			// invalidate the control, so the change appears at the next repaint.
			control.CurrentLeftGaugeBlinkColor = Color.Empty;
			control.CurrentRightGaugeBlinkColor = Color.Empty;
			if (_CommonBlinkTimer != null)
			{
				_CommonBlinkTimer.Tick -= CommonBlinkCallback;
				_CommonBlinkTimer.Dispose();
				_CommonBlinkTimer = null;
			}
			// The blink flags stay set. A later blink call still starts a new timer, because the
			// timer was set to null.
			_CurrentLeftBlinkDuration = 0;
			_CurrentRightBlinkDuration = 0;
		}

		/// <summary>
		/// Timer callback function applies blink switches to ends a blink 
		/// when either blink duration ends.
		/// </summary>
		private void CommonBlinkCallback(object sender, EventArgs e)
		{
			ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
			if (control != null)
			{
				// Each tick flips the shared color between empty and GaugeBlinkColor. Both ears
				// use this one color, so they flash in phase.
				if (!_CommonBlinkColor.IsEmpty)
				{
					_CommonBlinkColor = System.Drawing.Color.Empty;
				}
				else
				{
					_CommonBlinkColor = control.GaugeBlinkColor;
				}
				if (_BlinkLeft)
					control.CurrentLeftGaugeBlinkColor = _CommonBlinkColor;
				if (_BlinkRight)
					control.CurrentRightGaugeBlinkColor = _CommonBlinkColor;
				// Both counts grow every tick, even for an ear that is not blinking. The later
				// reset and the restart in the blink methods keep this from carrying into a new
				// blink.
				_CurrentLeftBlinkDuration += control.BlinkPeriod;
				_CurrentRightBlinkDuration += control.BlinkPeriod;
				// A blink ends on the first tick where the elapsed time is greater than
				// BlinkDuration. Example: period 200 and duration 1000 end it on the sixth tick,
				// at 1200.
				if (_BlinkLeft && _CurrentLeftBlinkDuration > control.BlinkDuration)
				{
					control.CurrentLeftGaugeBlinkColor = Color.Empty;
					_CurrentLeftBlinkDuration = 0;
					_BlinkLeft = false;
				}
				if (_BlinkRight && _CurrentRightBlinkDuration > control.BlinkDuration)
				{
					control.CurrentRightGaugeBlinkColor = Color.Empty;
					_CurrentRightBlinkDuration = 0;
					_BlinkRight = false;
				}

				bool quitLeft = false;
				bool quitRight = false;
				if (!_BlinkRight)
					quitRight = true;
				if (!_BlinkLeft)
					quitLeft = true;
				// The timer is released only when neither ear is still blinking. Once disposed, a
				// later blink call builds a fresh timer.
				if (quitLeft && quitRight)
				{
					_CommonBlinkColor = System.Drawing.Color.Empty;
					// reset the blinking variables
					_CurrentRightBlinkDuration = 0;
					_CurrentLeftBlinkDuration = 0;
					if (_CommonBlinkTimer != null)
					{
						_CommonBlinkTimer.Stop();
						_CommonBlinkTimer.Tick -= CommonBlinkCallback;
						_CommonBlinkTimer.Dispose();
						_CommonBlinkTimer = null;
					}
				}
				// Invalidate so the paint code picks up the blink colors that changed on this
				// tick.
				control.Invalidate();
			}
		}
		#endregion

		#region Private members
		private bool _IndicateFocus;
		private BinauralPaintMode _BinauralPaintMode;
		private Control _Control;

		private bool _BlinkRight;
		private bool _BlinkLeft;
		/// <summary>
		/// Null whenever no blink is running. The blink methods test this to decide between
		/// creating a timer and restarting a duration.
		/// </summary>
		private Timer _CommonBlinkTimer = null;
		private int _CurrentLeftBlinkDuration = 0;
		private int _CurrentRightBlinkDuration = 0;
		private Color _CommonBlinkColor = Color.Empty;
		#endregion
	}
}
