using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
	/// <summary>
	/// This class is a panel to make our Input Gauge Calibration meter usable in the FittingSide View to show the
	/// input gain for the right or left ear.
	/// </summary>
	public partial class RealTimeInputGaugePanel : UserControl
	{
		#region Constructors

		/// <summary>
		/// The designer sets the left gauge to a current value of 3; the controller writes 0 to it
		/// before any real-time data arrives.
		/// </summary>
		public RealTimeInputGaugePanel()
		{
			InitializeComponent();
		}

		#endregion

		#region Framework

		/// <summary>
		/// Rounded edge border around the edge of our sides as seen in fitting side.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// The base paint runs first, so the border is drawn over the cleared background and
			// not covered by it.
			base.OnPaintBackground(e);

			// If the border is visible, let's paint it!
			if(BorderVisible == true)
			{
				// Create a pen that we'll use to draw the outline.
				using(Pen outlinePen = new Pen(ColorTheme.GetColor(ThemeColor.FittingSideBackGround), 2.0f))
				{
					// Draw the outline. The pen is now our preferred pen, we need no fill now.
					CommonDrawingFunctions.DrawAndFillRoundedRectangle(ClientRectangle, e.Graphics, null, outlinePen, new Padding(0), 10, true, true, true, true);
				}
			}
		}

		#endregion

		#region Calibration Meter Methods

		/// <summary>
		/// Method that will return the Calibration meter associated with a given side.
		/// </summary>
		/// <param name="side">Side to find the Calibration Meter for.</param>
		/// <returns>CalibrationMeter</returns>
		internal CalibrationMeter GetCalibrationMeter(Side side)
		{
			// Initialize the return variable
			CalibrationMeter retVal = null;

			// Get the control that's linked to the side.
			switch(side)
			{
				// Only Right and Left map to a meter; any other side, Binaural included, returns
				// null, and callers check for that.
				case Side.Right:
					retVal = rightCalibrationMeter;
					break;

				case Side.Left:
					retVal = leftCalibrationMeter;
					break;
			}

			// Done. Return the control, or null if none were found.
			return retVal;
		}

		#endregion

		#region Properties

		private bool _BorderVisible = true;

		/// <summary>
		/// Property to determine if the border will be visible or not.
		/// Value: Default = true
		/// </summary>
		public bool BorderVisible
		{
			get
			{
				return _BorderVisible;
			}

			set
			{
				// If the value's different, let's redraw the border.
				if(_BorderVisible != value)
				{
					// The field is set before the redraw, so the paint pass reads the new value.
					_BorderVisible = value;

					// Force the panel to redraw itself.
					Invalidate();
				}
			}
		}


		/// <summary>
		/// The meter is only removed from the layout and not disposed, and GetCalibrationMeter
		/// still returns it, so the controller keeps writing values to a control that is not shown.
		/// </summary>
		public void HideCalibrationMeter(Side side)
		{
			if (side == Side.Left)
			{
				// Sides other than Left and Right are ignored.
				mainTableLayoutPanel.Controls.Remove(leftCalibrationMeter);
			}
			else if (side == Side.Right)
			{
				mainTableLayoutPanel.Controls.Remove(rightCalibrationMeter);
			}
		}


		#endregion
	}
}
