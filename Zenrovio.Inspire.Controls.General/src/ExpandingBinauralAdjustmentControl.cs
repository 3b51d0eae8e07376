/*
 * Implements a control that draws one gauge for a left and a right adjustment, with buttons that
 * change both sides together or, once expanded, each side alone. Drawing and blinking go through a
 * PaintState chosen by the current paint mode; one is cached per mode and swapped in by
 * SetExpansion as focus and mouse hover change. Buttons, keys and the wheel all lead to the
 * Increment, Decrement, Maximize and Minimize helpers, which move positions and blink any side
 * that did not move. Lower Position means higher setting: 0 is the top and Taper.Count - 1 the
 * bottom.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.General
{
	/// <summary>
	/// Adds expand and collapse, per-side buttons, blinking and keyboard and wheel input on top of
	/// the base class, which supplies the Left, Right and Binaural adjustments.
	/// </summary>
	public class ExpandingBinauralAdjustmentControl : Zenrovio.Inspire.Controls.General.GenericBinauralAdjustmentControl
	{
		/// <summary>
		/// Blink timing values are only stored here and exposed through properties; this class
		/// never reads them itself.
		/// </summary>
		private int _BlinkPeriod = 500;
		private int _BlinkDuration = 1000;
		private Color _GaugeFillColor = Color.White;
		private Color _DisabledGaugeFillColor = Color.LightGray;
		private Color _GaugeBlinkColor = Color.Yellow;
		
		/// <summary>
		/// Side gauge colours start from the theme, and the Current* properties below swap in the
		/// grey disabled colours when a side is disabled.
		/// </summary>
		private Color _CurrentNormalLeftGaugeColor = ColorTheme.GetColor(ThemeColor.LeftSideColor);
		private Color _CurrentNormalRightGaugeColor = ColorTheme.GetColor(ThemeColor.RightSideColor);
		private Color _DisabledLeftGaugeColor = Color.Gray;
		private Color _DisabledRightGaugeColor = Color.Gray;
		/// <summary>
		/// Created lazily by MemoryAdjustments, so it stays null until first read.
		/// </summary>
		private Hashtable _MemoryAdjustments;
		/// <summary>
		/// Empty until a caller sets it; this class only stores and returns it.
		/// </summary>
		private Color _CurrentLeftGaugeBlinkColor = Color.Empty;
		private Color _CurrentRightGaugeBlinkColor = Color.Empty;
		private Color _LeftGaugeBorderColor = Color.Black;
		private Color _RightGaugeBorderColor = Color.Black;
		private Color _GaugeBorderColor = Color.Black;
		private Color _PerformanceStringTextColor = Color.Black;
		private Font _PerformanceStringFont = new Font("Microsoft Sans Serif", 7.25f);
		private bool _showPerformanceString = true;
		/// <summary>
		/// Force flags override the adjustments' own Enabled state; every side-specific action
		/// checks them first and returns early when set.
		/// </summary>
		private bool m_bForceLeftAdjustmentDisabled = false;
		private bool m_bForceRightAdjustmentDisabled = false;
		/// <summary>
		/// Tooltip overrides set through SetToolTipText; when empty, the gauge panel falls back to
		/// the adjustment's own tooltip text.
		/// </summary>
		private string _rightToolTipTextWithSide = String.Empty;
		private string _leftToolTipTextWithSide = String.Empty;

		/// <summary>
		/// Mode used when the active PaintState is next created or swapped; SetExpansion is the
		/// only code that changes it after construction.
		/// </summary>
		private PaintState.BinauralPaintMode _currentPaintMode = PaintState.BinauralPaintMode.Collapsed;
		/// <summary>
		/// The active painter, created on first use by the PaintState property and then replaced by
		/// SetExpansion with a cached one.
		/// </summary>
		private PaintState _paintState;
		/// <summary>
		/// Cache of painters keyed by paint mode, so expanding and collapsing reuse the same object
		/// for each mode.
		/// </summary>
		private Hashtable _paintStates = new Hashtable(2);

	    /// <summary>
	    /// Set by a MouseHover event and cleared whenever the control collapses, so expansion by
	    /// mouse needs a hover before movement alone can keep it open.
	    /// </summary>
	    private bool mouseHasHoveredOverGaugePanelOrButtons;

		private AntiAliasLabel labelTop;
		private AntiAliasLabel labelBottom;
		private DoubleBufferedPanel panelMain;
		internal DoubleBufferedPanel panelGauge;
		internal GraphicButtonNonSelectable verticalIncrementButton;
		internal GraphicButtonNonSelectable verticalDecrementButton;
		internal GraphicButtonNonSelectable horizontalIncrementButton;
		internal GraphicButtonNonSelectable horizontalDecrementButton;
		internal GraphicButtonNonSelectable rightVerticalIncrementButton;
		internal GraphicButtonNonSelectable rightVerticalDecrementButton;
		internal GraphicButtonNonSelectable rightHorizontalIncrementButton;
		internal GraphicButtonNonSelectable rightHorizontalDecrementButton;
		internal GraphicButtonNonSelectable leftVerticalIncrementButton;
		internal GraphicButtonNonSelectable leftVerticalDecrementButton;
		internal GraphicButtonNonSelectable leftHorizontalIncrementButton;
		internal GraphicButtonNonSelectable leftHorizontalDecrementButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor and Destructor

		/// <summary>
		/// Sets up painting styles, builds the child controls, hides labels that have no text,
		/// sizes each button to its normal image and hooks each button's Click to the handler for
		/// its side.
		/// </summary>
		public ExpandingBinauralAdjustmentControl()
		{
			// User painting with double buffering draws the control in one pass and avoids
			// flicker.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Don't show the label if there is no text in it.
			if (labelTop.Text == "")
			{
				// A zero height hides the empty label; labelTop_TextChanged restores its height
				// when text arrives.
				labelTop.Height = 0;
			}

			labelTop.TextChanged += new EventHandler(labelTop_TextChanged);

			// Don't show the label if there is no text in it.
			if (labelBottom.Text == "")
			{
				labelBottom.Height = 0;
			}

			// Both labels share one handler because it acts on whichever label raised the event.
			labelBottom.TextChanged += new EventHandler(labelTop_TextChanged);

			// Set the default background color to transparent, so we don't get dull and blocky
			// looking contrast behind the corner pixels of the small custom shaped buttons.
			BackColor = Color.Transparent;

			// Reading PaintState here creates the collapsed painter before any layout or paint
			// asks for it.
			PaintState.Show();

			// Make sure the buttons are sized properly according to their Normal images.

			verticalIncrementButton.Size = verticalIncrementButton.NormalImage.Size;
			// Layout places buttons from their sizes, so sizing them from their images must happen
			// before the first layout pass.
			verticalDecrementButton.Size = verticalDecrementButton.NormalImage.Size;
			horizontalIncrementButton.Size = horizontalIncrementButton.NormalImage.Size;
			horizontalDecrementButton.Size = horizontalDecrementButton.NormalImage.Size;
			rightVerticalIncrementButton.Size = rightVerticalIncrementButton.NormalImage.Size;
			rightVerticalDecrementButton.Size = rightVerticalDecrementButton.NormalImage.Size;
			rightHorizontalIncrementButton.Size = rightHorizontalIncrementButton.NormalImage.Size;
			rightHorizontalDecrementButton.Size = rightHorizontalDecrementButton.NormalImage.Size;
			leftVerticalIncrementButton.Size = leftVerticalIncrementButton.NormalImage.Size;
			leftVerticalDecrementButton.Size = leftVerticalDecrementButton.NormalImage.Size;
			leftHorizontalIncrementButton.Size = leftHorizontalIncrementButton.NormalImage.Size;
			leftHorizontalDecrementButton.Size = leftHorizontalDecrementButton.NormalImage.Size;

			// Add the Click event handler for each of the Buttons at run time.
			// Do it at Designer Time resulted in the event firing twice.

			verticalIncrementButton.Click += new EventHandler(binauralInstrumentIncrement_Click);
			// Vertical and horizontal buttons of the same role share one handler, because only one
			// of each pair is placed for use in the current orientation.
			verticalDecrementButton.Click += new EventHandler(binauralInstrumentDecrement_Click);
			horizontalIncrementButton.Click += new EventHandler(binauralInstrumentIncrement_Click);
			horizontalDecrementButton.Click += new EventHandler(binauralInstrumentDecrement_Click);

			rightVerticalIncrementButton.Click += new EventHandler(rightInstrumentIncrement_Click);
			rightVerticalDecrementButton.Click += new EventHandler(rightInstrumentDecrement_Click);
			rightHorizontalIncrementButton.Click += new EventHandler(rightInstrumentIncrement_Click);
			rightHorizontalDecrementButton.Click += new EventHandler(rightInstrumentDecrement_Click);

			leftVerticalIncrementButton.Click += new EventHandler(leftInstrumentIncrement_Click);
			leftVerticalDecrementButton.Click += new EventHandler(leftInstrumentDecrement_Click);
			leftHorizontalIncrementButton.Click += new EventHandler(leftInstrumentIncrement_Click);
			leftHorizontalDecrementButton.Click += new EventHandler(leftInstrumentDecrement_Click);

			// Requests a repaint so the new layout and sizes show.
			Invalidate();
		}

		#endregion

		/// <summary>
		/// A Hashtable of IAdjustments to be applied later to an IAdjustment which is being data bound.
		/// </summary>
		public Hashtable MemoryAdjustments
		{
			// Creates the table on first access, so callers always get a non-null table and can
			// add to it directly.
			get
			{
				if (_MemoryAdjustments == null)
				{
					_MemoryAdjustments = new Hashtable(4);
				}
				return _MemoryAdjustments;
			}
		}

		public Orientation Orientation
		{
			// Falls back to Vertical only when no painter exists yet.
			get
			{
				if (_paintState != null)
				{
					return _paintState.Orientation;
				}
				else
				{
					return Orientation.Vertical;
				}
			}
			// Sets orientation on every cached painter and on the active one, so a later swap
			// between modes keeps the same orientation.
			set
			{
				foreach (PaintState paintState in _paintStates.Values)
				{
					paintState.Orientation = value;
				}

				if (_paintState != null)
				{
					_paintState.Orientation = value;
					// Show on the active painter applies the new orientation straight away.
					_paintState.Show();
				}

				Invalidate();
			}
		}

		public Label TopLabel
		{
			get	{ return labelTop; }
		}

        public bool TopLabelVisible
        {
            get { return labelTop.Visible; }
            // Showing forces a fixed 15-pixel height; hiding sets height to 0 so the docked label
            // gives its space back to the main panel.
            set
            {
                labelTop.Visible = value;
                if (value)
                {
                    labelTop.Height = 15;
                    labelTop.Visible = true;
                }
                else
                {
                    labelTop.Height = 0;
                    labelTop.Visible = false;
                }
            }
        }

    public Label BottomLabel
		{
			get	{ return labelBottom; }
		}
		public int BlinkPeriod
		{
			get { return _BlinkPeriod; }
			set { _BlinkPeriod = value; }
		}

		public int BlinkDuration
		{
			get { return _BlinkDuration; }
			set { _BlinkDuration = value; }
		}

		/// <summary>
		/// Changing the flag repaints only the gauge panel; setting the same value does nothing.
		/// </summary>
		public bool ForceLeftAdjustmentDisabled
		{
			get	{ return m_bForceLeftAdjustmentDisabled; }
			set
			{
				if( m_bForceLeftAdjustmentDisabled == value )
				{
					return;
				}

				m_bForceLeftAdjustmentDisabled = value;
				panelGauge.Invalidate();
			}
		}

		public bool ForceRightAdjustmentDisabled
		{
			get { return m_bForceRightAdjustmentDisabled; }
			set
			{
				if (m_bForceRightAdjustmentDisabled == value)
				{
					return;
				}

				m_bForceRightAdjustmentDisabled = value;
				panelGauge.Invalidate();
			}
		}

		public Color GaugeFillColor
		{
			get { return _GaugeFillColor; }
			set
			{
				if (_GaugeFillColor != value)
				{
					_GaugeFillColor = value;
					Invalidate();
				}
			}
		}

		public Color DisabledGaugeFillColor
		{
			get { return _DisabledGaugeFillColor; }
			set
			{
				if (_DisabledGaugeFillColor != value)
				{
					_DisabledGaugeFillColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns the normal fill only when both the control and the right side are enabled,
		/// otherwise the disabled fill.
		/// </summary>
		public Color CurrentRightGaugeFillColor
		{
			get
			{
				if (Enabled && this.RightAdjustmentEnabled)
				{
					return this.GaugeFillColor;
				}
				else
				{
					return this.DisabledGaugeFillColor;
				}
			}
		}

		public Color CurrentLeftGaugeFillColor
		{
			get
			{
				if (Enabled && this.LeftAdjustmentEnabled)
				{
					return this.GaugeFillColor;
				}
				else
				{
					return this.DisabledGaugeFillColor;
				}
			}
		}

		public Color GaugeBlinkColor
		{
			get { return _GaugeBlinkColor; }
			set
			{
				if (_GaugeBlinkColor != value)
				{
					_GaugeBlinkColor = value;
					Invalidate();
				}
			}
		}

		public Color CurrentNormalLeftGaugeColor
		{
			get { return _CurrentNormalLeftGaugeColor; }
			set { _CurrentNormalLeftGaugeColor = value; }
		}

		public Color CurrentNormalRightGaugeColor
		{
			get { return _CurrentNormalRightGaugeColor; }
			set { _CurrentNormalRightGaugeColor = value; }
		}

		public Color DisabledLeftGaugeColor
		{
			get { return _DisabledLeftGaugeColor; }
			set { _DisabledLeftGaugeColor = value; }
		}

		public Color DisabledRightGaugeColor
		{
			get { return _DisabledRightGaugeColor; }
			set { _DisabledRightGaugeColor = value; }
		}

		/// <summary>
		/// Same enabled check as the fill colours, choosing between the normal and the disabled
		/// side colour.
		/// </summary>
		public Color CurrentLeftGaugeColor
		{
			get
			{
				if (Enabled && this.LeftAdjustmentEnabled)
				{
					return this.CurrentNormalLeftGaugeColor;
				}
				else
				{
					return this.DisabledLeftGaugeColor;
				}
			}
		}

		public Color CurrentRightGaugeColor
		{
			get
			{
				if (Enabled && this.RightAdjustmentEnabled)
				{
					return this.CurrentNormalRightGaugeColor;
				}
				else
				{
					return this.DisabledRightGaugeColor;
				}
			}
		}

		public Color CurrentLeftGaugeBlinkColor
		{
			get { return _CurrentLeftGaugeBlinkColor; }
			set { _CurrentLeftGaugeBlinkColor = value; }
		}

		public Color CurrentRightGaugeBlinkColor
		{
			get { return _CurrentRightGaugeBlinkColor; }
			set { _CurrentRightGaugeBlinkColor = value; }
		}

		public Color LeftGaugeBorderColor
		{
			get { return _LeftGaugeBorderColor; }
			set
			{
				if (_LeftGaugeBorderColor != value)
				{
					_LeftGaugeBorderColor = value;
					Invalidate();
				}
			}
		}

		public Color RightGaugeBorderColor
		{
			get { return _RightGaugeBorderColor; }
			set
			{
				if (_RightGaugeBorderColor != value)
				{
					_RightGaugeBorderColor = value;
					Invalidate();
				}
			}
		}

		public Color GaugeBorderColor
		{
			get { return _GaugeBorderColor; }
			set
			{
				if (_GaugeBorderColor != value)
				{
					_GaugeBorderColor = value;
					Invalidate();
				}
			}
		}

		public Color PerformanceStringTextColor
		{
			get { return _PerformanceStringTextColor; }
			set
			{
				if (_PerformanceStringTextColor != value)
				{
					_PerformanceStringTextColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Compares references, so assigning a different Font object with equal settings still
		/// repaints.
		/// </summary>
		public Font PerformanceStringFont
		{
			get { return _PerformanceStringFont; }
			set
			{
				if (_PerformanceStringFont != value)
				{
					_PerformanceStringFont = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The highest usable position is Taper.Count - 1; for a taper of 11 entries that is 10.
		/// </summary>
		public int LeftMax
		{
			// With no left adjustment bound, fixed fallback values are returned.
			get { return LeftAdjustment == null ? 10 : LeftAdjustment.Taper.Count - 1; }
		}

		public int LeftPosition
		{
			get { return LeftAdjustment == null ? 5 : LeftAdjustment.Position; }
		}

		public int RightMax
		{
			get { return RightAdjustment == null ? 100 : RightAdjustment.Taper.Count - 1; }
		}

		public int RightPosition
		{
			get { return RightAdjustment == null ? 10 : RightAdjustment.Position; }
		}

		/// <summary>
		/// Force flag wins; with no adjustment bound the side reports enabled, otherwise the
		/// adjustment's own Enabled decides.
		/// </summary>
		internal bool RightAdjustmentEnabled
		{
			get
			{
				if (m_bForceRightAdjustmentDisabled)
				{
					return false;
				}

				if (RightAdjustment == null)
				{
					return true;
				}

				return RightAdjustment.Enabled;
			}
		}

		/// <summary>
		/// Returns a fixed text when unbound, otherwise the adjustment's current text.
		/// </summary>
		public string RightAdjustmentPerformanceString
		{
			get { return RightAdjustment == null ? "100" : RightAdjustment.PerformanceString; }
		}

		internal bool LeftAdjustmentEnabled
		{
			get
			{
				if (m_bForceLeftAdjustmentDisabled)
				{
					return false;
				}

				if( LeftAdjustment == null)
				{
					return true;
				}

				return LeftAdjustment.Enabled;
			}
		}

		public string LeftAdjustmentPerformanceString
		{
			get { return LeftAdjustment == null ? "120" : LeftAdjustment.PerformanceString; }
		}

	    public bool ShowPerformanceString
	    {
            get { return _showPerformanceString; }
            set { _showPerformanceString = value; }
	    }


		/// <summary>
		/// Returns the cached painter for a mode, creating it on first request and giving it the
		/// current Orientation so all painters agree.
		/// </summary>
		public PaintState GetPaintState(PaintState.BinauralPaintMode paintMode, UserControl userControl)
		{
			if (_paintStates.Contains(paintMode))
			{
				return (PaintState)_paintStates[paintMode];
			}

			_paintStates[paintMode] = PaintState.CreatePaintState(paintMode, userControl);
			((PaintState) _paintStates[paintMode]).Orientation = Orientation;
			return (PaintState)_paintStates[paintMode];
		}

		/// <summary>
		/// Gives callers the gauge panel's drawing area, which panelMain_Layout resizes on every
		/// layout pass.
		/// </summary>
		public Rectangle GetGaugeRectangle()
		{
			return panelGauge.DisplayRectangle;
		}

		/// <summary>
		/// Does nothing when unbound or disabled. The position is written and read back; a
		/// different value means the adjustment refused it, and the right side blinks.
		/// </summary>
		public void SetRightPosition(int position)
		{
			if(RightAdjustment != null && RightAdjustmentEnabled)
			{
				RightAdjustment.Position = position;

				// For example, asking for 12 on a side that stops at 10 reads back something other
				// than 12, so the side blinks.
				if(RightAdjustment.Position != position)
				{
					//Attempted position change rejected, 
					//blink to let the user know that no change occurred
					PaintState.BlinkRight();
				}
			}
		}
		
		public void SetLeftPosition(int position)
		{
            if(LeftAdjustment != null && LeftAdjustmentEnabled)
			{
				LeftAdjustment.Position = position;

				if(LeftAdjustment.Position != position)
				{
					//Attempted position change rejected, 
					//blink to let the user know that no change occurred
					PaintState.BlinkLeft();
				}
			}
		}

		/// <summary>
		/// Stores the side overrides for the gauge panel's mouse-move tooltips, then applies all
		/// three texts to the labels and buttons.
		/// </summary>
		public void SetToolTipText(string binauralToolTipTextWithSide, string rightToolTipTextWithSide, string leftToolTipTextWithSide)
		{
            _rightToolTipTextWithSide = rightToolTipTextWithSide;
            _leftToolTipTextWithSide = leftToolTipTextWithSide;
			SetToolTip(binauralToolTipTextWithSide, rightToolTipTextWithSide, leftToolTipTextWithSide);
		}


        /// <summary>
        /// Creates a painter for the current mode on first use, so every path that blinks or paints
        /// can rely on a non-null painter.
        /// </summary>
        private PaintState PaintState
		{
			get
			{
				if (_paintState == null)
				{
					_paintState = PaintState.CreatePaintState(_currentPaintMode, this);
				}
				return _paintState;
			}
		}

        /// <summary>
        /// Override first, then the adjustment's text, then an empty string, so the result is never
        /// null.
        /// </summary>
        private string RightToolTipTextWithSide
        {
            get
            {
                // Check for overridden tool tip first
                if (!String.IsNullOrEmpty(_rightToolTipTextWithSide))
                    return _rightToolTipTextWithSide;

                // Otherwise check the instrument adjustment tooltip
                if (RightAdjustment != null && RightAdjustment.ToolTipTextWithSide != null)
                    return RightAdjustment.ToolTipTextWithSide;

                return String.Empty;
            }
        }

        private string LeftToolTipTextWithSide
        {
            get
            {
                // Check for overridden tool tip first
                if (!String.IsNullOrEmpty(_leftToolTipTextWithSide))
                    return _leftToolTipTextWithSide;

                // Otherwise check the instrument adjustment tooltip
                if (LeftAdjustment != null && LeftAdjustment.ToolTipTextWithSide != null)
                    return LeftAdjustment.ToolTipTextWithSide;

                return String.Empty;
            }
        }


		#region Control Event Handlers

		/// <summary>
		/// Handles both labels. Empty text collapses the label to zero height; new text on a
		/// collapsed label restores it to one line of its font, and a label that already has height
		/// keeps it.
		/// </summary>
		private void labelTop_TextChanged(object sender, EventArgs e)
		{
			Label label = sender as Label;
			if (label.Text == "")
			{
				label.Height = 0;
			}
			else
			{
				if (label.Height == 0)
				{
					// Text replaced
					label.Height = label.Font.Height;
				}
			}
		}

		#endregion


		/// <summary>
		/// All gauge drawing is delegated to the active painter, so swapping painters changes the
		/// look without touching this handler.
		/// </summary>
		private void panelGauge_Paint(object sender, PaintEventArgs e)
		{
			PaintState.DoPaint(e);
		}

		/// <summary>
		/// Places buttons and the gauge panel for the current paint mode and orientation each time
		/// panelMain lays out.
		/// </summary>
		private void panelMain_Layout(object sender, LayoutEventArgs e)
		{
			switch (PaintState.PaintMode)
			{
				case PaintState.BinauralPaintMode.Collapsed:
				{
					switch (Orientation)
					{
						case Orientation.Vertical:
						{
							// Collapsed vertical: increment button on top, decrement at the
							// bottom, both centred. With a panel 54 wide and a button 18 wide,
							// left is (54 - 18) / 2 = 18.
							verticalDecrementButton.Top = panelMain.Height - verticalDecrementButton.Height;
							verticalDecrementButton.Left = (panelMain.Width - verticalDecrementButton.Width) / 2;

							verticalIncrementButton.Top = 0;
							verticalIncrementButton.Left = (panelMain.Width - verticalIncrementButton.Width) / 2;

							// The gauge fills the gap between the two buttons; with buttons 14
							// tall in a 46-high panel, the decrement top is 32 and the gauge is 32
							// - 14 = 18 high.
							panelGauge.Top = verticalIncrementButton.Bottom;
							panelGauge.Left = verticalIncrementButton.Left;

							panelGauge.Width = Math.Max(verticalIncrementButton.Width, verticalDecrementButton.Width);
							panelGauge.Height = verticalDecrementButton.Top - verticalIncrementButton.Bottom;

							break;
						}
						case Orientation.Horizontal:
						{
							// Collapsed horizontal: decrement on the left edge, increment on the
							// right edge, both centred vertically, with the gauge between them.
							horizontalIncrementButton.Top = (this.panelMain.Height - horizontalIncrementButton.Height) / 2;
							horizontalIncrementButton.Left = panelMain.Width - horizontalIncrementButton.Width;

							horizontalDecrementButton.Top = (panelMain.Height - horizontalDecrementButton.Height) / 2;
							horizontalDecrementButton.Left = 0;

							panelGauge.Top = horizontalDecrementButton.Top;
							panelGauge.Left = horizontalDecrementButton.Right;

							panelGauge.Height = Math.Max(horizontalDecrementButton.Height, horizontalIncrementButton.Height);
							panelGauge.Width = horizontalIncrementButton.Left - horizontalDecrementButton.Right;

							break;
						}
					}
					break;
				}

				case PaintState.BinauralPaintMode.Expanded:
				{
					switch (Orientation)
					{
						case Orientation.Vertical:
						{
							// Expanded vertical: each row holds the right, binaural and left
							// buttons from left to right. The row width is the wider of the two
							// rows; for widths 12, 18, 12 that is 42, centred in a 54-wide control
							// at left (54 - 42) / 2 = 6.
							int width = Math.Max(verticalIncrementButton.Width + this.rightVerticalIncrementButton.Width + leftVerticalIncrementButton.Width
								, verticalDecrementButton.Width + this.rightVerticalDecrementButton.Width + leftVerticalDecrementButton.Width);
							// Uses the control's width; panelMain fills that width because both
							// labels dock top and bottom.
							int left = (this.Width - width) / 2;

							// The tallest top-row button sets the row height, and each button is
							// placed so its bottom edge lines up there. With heights 14, 10, 10,
							// the bottom edge is at 14 and a 10-high button gets top 4.
							int rightVerticalIncrementButtonTop = Math.Max(verticalIncrementButton.Height, Math.Max(rightVerticalIncrementButton.Height, leftVerticalIncrementButton.Height));
							rightVerticalIncrementButton.Top
								= rightVerticalIncrementButtonTop - rightVerticalIncrementButton.Height;
							verticalIncrementButton.Top
								= rightVerticalIncrementButtonTop - verticalIncrementButton.Height;
							leftVerticalIncrementButton.Top
								= rightVerticalIncrementButtonTop - leftVerticalIncrementButton.Height;

							rightVerticalIncrementButton.Left = left;
							verticalIncrementButton.Left = rightVerticalIncrementButton.Right;
							leftVerticalIncrementButton.Left = verticalIncrementButton.Right;

							panelGauge.Width = width;

							// The bottom row lines up on top edges, all placed one tallest-button
							// height above the panel's bottom.
							int rightHorizontalDecrementButtonTop = Math.Max(verticalDecrementButton.Height, Math.Max(rightVerticalDecrementButton.Height, leftVerticalDecrementButton.Height));
							rightVerticalDecrementButton.Top
								= panelMain.Height - rightHorizontalDecrementButtonTop;
							verticalDecrementButton.Top
								= panelMain.Height - rightHorizontalDecrementButtonTop;
							leftVerticalDecrementButton.Top
								= panelMain.Height - rightHorizontalDecrementButtonTop;

							rightVerticalDecrementButton.Left = left;
							verticalDecrementButton.Left = rightVerticalDecrementButton.Right;
							leftVerticalDecrementButton.Left = verticalDecrementButton.Right;

							// The gauge takes the height left between the two rows and the same
							// width and left edge as the rows.
							panelGauge.Height = panelMain.Height
								- rightHorizontalDecrementButtonTop
								- rightVerticalIncrementButtonTop;
							panelGauge.Left = left;
							panelGauge.Top = rightVerticalIncrementButtonTop;
							break;
						}
						case Orientation.Horizontal:
						{
							// Expanded horizontal mirrors the vertical case: buttons stack right,
							// binaural, left from top to bottom, and the stack is centred on the
							// summed height.
							int height = Math.Max(horizontalIncrementButton.Height + this.rightHorizontalIncrementButton.Height + leftHorizontalIncrementButton.Height
								, horizontalDecrementButton.Height + this.rightHorizontalDecrementButton.Height + leftHorizontalDecrementButton.Height);
							int top = (this.panelMain.Height - height) / 2;

							// The widest decrement button sets the left column width; each
							// decrement button is right-aligned against that edge.
							int leftHorizontalDecrementButtonLeft = Math.Max(horizontalDecrementButton.Width, Math.Max(rightHorizontalDecrementButton.Width, leftHorizontalDecrementButton.Width));
							rightHorizontalDecrementButton.Left
								= leftHorizontalDecrementButtonLeft - rightHorizontalDecrementButton.Width;
							horizontalDecrementButton.Left
								= leftHorizontalDecrementButtonLeft - horizontalDecrementButton.Width;
							leftHorizontalDecrementButton.Left
								= leftHorizontalDecrementButtonLeft - leftHorizontalDecrementButton.Width;

							rightHorizontalDecrementButton.Top = top;
							horizontalDecrementButton.Top = rightHorizontalDecrementButton.Bottom;
							leftHorizontalDecrementButton.Top = horizontalDecrementButton.Bottom;

							panelGauge.Height = height;

							// The increment column is left-aligned at panel width minus the widest
							// increment button.
							int rightHorizontalIncrementButtonLeft = Math.Max(horizontalIncrementButton.Width, Math.Max(rightHorizontalIncrementButton.Width, leftHorizontalIncrementButton.Width));
							rightHorizontalIncrementButton.Left
								= panelMain.Width - rightHorizontalIncrementButtonLeft;
							horizontalIncrementButton.Left
								= panelMain.Width - rightHorizontalIncrementButtonLeft;
							leftHorizontalIncrementButton.Left
								= panelMain.Width - rightHorizontalIncrementButtonLeft;

							rightHorizontalIncrementButton.Top = top;
							horizontalIncrementButton.Top = rightHorizontalIncrementButton.Bottom;
							leftHorizontalIncrementButton.Top = horizontalIncrementButton.Bottom;

							// The gauge spans the width between the two columns, starting at the
							// top of the stacks.
							panelGauge.Width = panelMain.Width
								- rightHorizontalIncrementButtonLeft
								- leftHorizontalDecrementButtonLeft;
							panelGauge.Top = rightHorizontalDecrementButton.Top;
							panelGauge.Left = leftHorizontalDecrementButtonLeft;
							break;
						}
					}
					break;
				}
			}
			// Repaints after moving the children so the gauge is redrawn at its new size.
			Invalidate();
		}

		/// <summary>
		/// A hover marks the mouse as having rested over the gauge or buttons; expansion then
		/// follows focus or the mouse still being over them.
		/// </summary>
		private void gaugePanelOrIncrementDecrementButton_MouseHover(object sender, EventArgs e)
		{
		    mouseHasHoveredOverGaugePanelOrButtons = true;
            // Expands, or collapses when neither holds.
            SetExpansion(ContainsFocus || IsMouseOverGaugePanelOrButtons);
		}

        /// <summary>
        /// Movement alone expands only after a hover has been recorded, so passing the mouse
        /// quickly over the control does not expand it.
        /// </summary>
        private void gaugePanelOrIncrementDecrementButton_MouseMove(object sender, MouseEventArgs e)
        {
            // If the instrument is focussed, it must be expanded. If not, we check for the mouse (see below).
            SetExpansion(ContainsFocus || mouseHasHoveredOverGaugePanelOrButtons && IsMouseOverGaugePanelOrButtons);
            HandleMouseMoveForGaugePanel(sender, e);
        }

		/// <summary>
		/// The Leave event fires when moving from one child to another, so the mouse position is
		/// checked again rather than collapsing at once.
		/// </summary>
		private void gaugePanelOrIncrementDecrementButton_MouseLeave(object sender, EventArgs e)
		{
            // If the instrument is focussed, it must be expanded. If not, we check for the mouse.
            SetExpansion(ContainsFocus || mouseHasHoveredOverGaugePanelOrButtons && IsMouseOverGaugePanelOrButtons);
		}

        private bool MouseHasHoveredOverGaugePanelOrButtons
        {
            get { return mouseHasHoveredOverGaugePanelOrButtons; }
            set { mouseHasHoveredOverGaugePanelOrButtons = value; }
        }

        /// <summary>
        /// Converts the screen mouse position into panelMain coordinates and checks the gauge panel
        /// and the buttons of the current orientation.
        /// </summary>
        private bool IsMouseOverGaugePanelOrButtons
        {
            get
            {
                Point location = MousePosition;
                Point relativeLocation = panelMain.PointToClient(location);
                // Disabled children are skipped, so the mouse over a disabled button does not
                // count as over the control.
                if (panelGauge.Enabled)
                {
                    if (panelGauge.Bounds.Contains(relativeLocation))
                    {
                        return true;
                    }
                }

                if (Orientation == Orientation.Vertical)
                {
                    // Side buttons must also be visible, since the collapsed layout does not place
                    // them; the binaural buttons are always placed, so only Enabled is checked.
                    if (rightVerticalIncrementButton.Enabled && rightVerticalIncrementButton.Visible)
                    {
                        if (rightVerticalIncrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (verticalIncrementButton.Enabled)
                    {
                        if (verticalIncrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (leftVerticalIncrementButton.Enabled && leftVerticalIncrementButton.Visible)
                    {
                        if (leftVerticalIncrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }

                    if (rightVerticalDecrementButton.Enabled && rightVerticalDecrementButton.Visible)
                    {
                        if (rightVerticalDecrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (verticalDecrementButton.Enabled)
                    {
                        if (verticalDecrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (leftVerticalDecrementButton.Enabled && leftVerticalDecrementButton.Visible)
                    {
                        if (leftVerticalDecrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (rightHorizontalIncrementButton.Enabled && rightHorizontalIncrementButton.Visible)
                    {
                        if (rightHorizontalIncrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (horizontalIncrementButton.Enabled)
                    {
                        if (horizontalIncrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (leftHorizontalIncrementButton.Enabled && leftHorizontalIncrementButton.Visible)
                    {
                        if (leftHorizontalIncrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }

                    if (rightHorizontalDecrementButton.Enabled && rightHorizontalDecrementButton.Visible)
                    {
                        if (rightHorizontalDecrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (horizontalDecrementButton.Enabled)
                    {
                        if (horizontalDecrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                    if (leftHorizontalDecrementButton.Enabled && leftHorizontalDecrementButton.Visible)
                    {
                        if (leftHorizontalDecrementButton.Bounds.Contains(relativeLocation))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

		/// <summary>
		/// All six click handlers step by one.
		/// </summary>
		private void binauralInstrumentIncrement_Click(object sender, EventArgs e)
		{
			IncrementBinauralInstrument(1);
		}

		private void binauralInstrumentDecrement_Click(object sender, EventArgs e)
		{
			DecrementBinauralInstrument(1);
		}

		private void rightInstrumentIncrement_Click(object sender, EventArgs e)
		{
			IncrementRightInstrument(1);
		}

		private void rightInstrumentDecrement_Click(object sender, EventArgs e)
		{
			DecrementRightInstrument(1);
		}

		private void leftInstrumentIncrement_Click(object sender, EventArgs e)
		{
			IncrementLeftInstrument(1);
		}

		private void leftInstrumentDecrement_Click(object sender, EventArgs e)
		{
			DecrementLeftInstrument(1);
		}

		#region Adjustment Event Handlers

		/// <summary>
		/// Turns the binaural decrement buttons off at the minimum and blinks both sides when the
		/// minimum is reached.
		/// </summary>
		private void binauralAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			verticalDecrementButton.Enabled = !BinauralAdjustment.IsMin;
			horizontalDecrementButton.Enabled = !BinauralAdjustment.IsMin;

			if (BinauralAdjustment.IsMin)
			{
				PaintState.BlinkBinaurally();
			}
		}

		private void binauralAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			verticalIncrementButton.Enabled = !BinauralAdjustment.IsMax;
			horizontalIncrementButton.Enabled = !BinauralAdjustment.IsMax;

			if (BinauralAdjustment.IsMax)
			{
				PaintState.BlinkBinaurally();
			}
		}
		/// <summary>
		/// Reads the state from the sender, so this only works when subscribed to the right
		/// adjustment.
		/// </summary>
		private void rightAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			IAdjustment adjustment = sender as IAdjustment;
			rightVerticalDecrementButton.Enabled = !adjustment.IsMin;
			rightHorizontalDecrementButton.Enabled = !adjustment.IsMin;

			if (adjustment.IsMin)
			{
				PaintState.BlinkRight();
			}
		}

		private void rightAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			IAdjustment adjustment = sender as IAdjustment;
			rightVerticalIncrementButton.Enabled = !adjustment.IsMax;
			rightHorizontalIncrementButton.Enabled = !adjustment.IsMax;

			if (adjustment.IsMax)
			{
				PaintState.BlinkRight();
			}
		}

		private void leftAdjustment_IsMinChanged(object sender, EventArgs e)
		{
			IAdjustment adjustment = sender as IAdjustment;
			leftVerticalDecrementButton.Enabled = !adjustment.IsMin;
			leftHorizontalDecrementButton.Enabled = !adjustment.IsMin;

			if (adjustment.IsMin)
			{
				PaintState.BlinkLeft();
			}
		}

		private void leftAdjustment_IsMaxChanged(object sender, EventArgs e)
		{
			IAdjustment adjustment = sender as IAdjustment;
			leftVerticalIncrementButton.Enabled = !adjustment.IsMax;
			leftHorizontalIncrementButton.Enabled = !adjustment.IsMax;

			if (adjustment.IsMax)
			{
				PaintState.BlinkLeft();
			}
		}

		/// <summary>
		/// Repaints the whole main panel on any attempt, whether accepted or refused.
		/// </summary>
		private void leftAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			panelMain.Invalidate();
		}

		private void rightAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
		{
			panelMain.Invalidate();
		}

		private void leftAdjustment_EnabledChanged(object sender, EventArgs e)
		{
			UpdateAllAdjustmentButtonEnabledStates();
		}

		private void rightAdjustment_EnabledChanged(object sender, EventArgs e)
		{
			UpdateAllAdjustmentButtonEnabledStates();
		}

		/// <summary>
		/// Repaints the gauge and refreshes the control's Text so the text it carries matches the
		/// new performance strings.
		/// </summary>
		private void leftAdjustment_PerformanceStringChanged(object sender, EventArgs e)
		{
			panelGauge.Invalidate();
			RefreshPerformanceStringForSilkTest();
		}
		private void rightAdjustment_PerformanceStringChanged(object sender, EventArgs e)
		{
			panelGauge.Invalidate();
			RefreshPerformanceStringForSilkTest();
		}

		/// <summary>
		/// Sets every button from the adjustments' Enabled, IsMin and IsMax state. Reads all three
		/// adjustments without null checks, so it needs a bound control.
		/// </summary>
		private void UpdateAllAdjustmentButtonEnabledStates()
		{
			// The binaural buttons stay usable while either side is enabled; their min and max
			// limits come from the binaural adjustment.
			if (LeftAdjustment.Enabled | RightAdjustment.Enabled)
			{
				verticalIncrementButton.Enabled = !BinauralAdjustment.IsMax;
				verticalDecrementButton.Enabled = !BinauralAdjustment.IsMin;

				horizontalIncrementButton.Enabled = !BinauralAdjustment.IsMax;
				horizontalDecrementButton.Enabled = !BinauralAdjustment.IsMin;
			}
			else
			{
				verticalIncrementButton.Enabled = false;
				verticalDecrementButton.Enabled = false;

				horizontalIncrementButton.Enabled = false;
				horizontalDecrementButton.Enabled = false;				
			}


			if (LeftAdjustment.Enabled)
			{
				leftVerticalIncrementButton.Enabled = !LeftAdjustment.IsMax;
				leftVerticalDecrementButton.Enabled = !LeftAdjustment.IsMin;

				leftHorizontalIncrementButton.Enabled = !LeftAdjustment.IsMax;
				leftHorizontalDecrementButton.Enabled = !LeftAdjustment.IsMin;
			}
			else
			{
				leftVerticalIncrementButton.Enabled = false;
				leftVerticalDecrementButton.Enabled = false;

				leftHorizontalIncrementButton.Enabled = false;
				leftHorizontalDecrementButton.Enabled = false;				
			}

			if (RightAdjustment.Enabled)
			{
				rightVerticalIncrementButton.Enabled = !RightAdjustment.IsMax;
				rightVerticalDecrementButton.Enabled = !RightAdjustment.IsMin;

				rightHorizontalIncrementButton.Enabled = !RightAdjustment.IsMax;
				rightHorizontalDecrementButton.Enabled = !RightAdjustment.IsMin;
			}
			else
			{
				rightVerticalIncrementButton.Enabled = false;
				rightVerticalDecrementButton.Enabled = false;

				rightHorizontalIncrementButton.Enabled = false;
				rightHorizontalDecrementButton.Enabled = false;				
			}
		}

		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Switching to a different mode swaps in the cached painter for that mode and shows it.
		/// Collapsing always clears the hover flag, even when already collapsed, so a later expand
		/// by mouse needs a new hover.
		/// </summary>
		private void SetExpansion(bool expand)
		{
		    if (expand)
		    {
                if (_currentPaintMode == PaintState.BinauralPaintMode.Expanded)
                    return;
		        _currentPaintMode = PaintState.BinauralPaintMode.Expanded;
            }
		    else
		    {
                MouseHasHoveredOverGaugePanelOrButtons = false;
                if (_currentPaintMode == PaintState.BinauralPaintMode.Collapsed)
                    return;
                _currentPaintMode = PaintState.BinauralPaintMode.Collapsed;
		    }

            // Reuses the painter from the cache, so each mode keeps its focus flag and
            // orientation.
            _paintState = GetPaintState(_currentPaintMode, this);
			if (_paintState != null)
			{
				_paintState.Show();
			}
		}

		/// <summary>
		/// With one side forced off, the step goes to the other side only; with both forced off,
		/// nothing happens.
		/// </summary>
		private void IncrementBinauralInstrument(int incrementCount)
		{
			if (m_bForceLeftAdjustmentDisabled || m_bForceRightAdjustmentDisabled)
			{
				if (!m_bForceLeftAdjustmentDisabled)
				{
					IncrementLeftInstrument(incrementCount);
				}
				else if (!m_bForceRightAdjustmentDisabled)
				{
					IncrementRightInstrument(incrementCount);
				}
				return;
			}

			if (BinauralAdjustment == null)
				return;

			// Positions are saved before the binaural step so each side can be checked afterwards
			// for a refused move.
			int rightAdjustmentLevel = RightAdjustment.Position;
			int leftAdjustmentLevel = LeftAdjustment.Position;

			BinauralAdjustment.Increment(incrementCount);

			// A side whose position did not change could not move; both unchanged blink together,
			// otherwise only the stuck side blinks.
			bool right = RightAdjustment.Position == rightAdjustmentLevel;
			bool left = LeftAdjustment.Position == leftAdjustmentLevel;

			if (left && right)
				PaintState.BlinkBinaurally();
			else if (right)
				PaintState.BlinkRight();
			else if (left)
				PaintState.BlinkLeft();

			// Refresh redraws at once, so the new positions and any blink start show straight
			// away.
			Refresh();
		}

		/// <summary>
		/// Mirror of IncrementBinauralInstrument, calling the binaural Decrement instead.
		/// </summary>
		private void DecrementBinauralInstrument(int decrementCount)
		{
			if (m_bForceLeftAdjustmentDisabled || m_bForceRightAdjustmentDisabled)
			{
				if (!m_bForceLeftAdjustmentDisabled)
				{
					DecrementLeftInstrument(decrementCount);
				}
				else if (!m_bForceRightAdjustmentDisabled)
				{
					DecrementRightInstrument(decrementCount);
				}
				return;
			}

			if (BinauralAdjustment == null)
				return;

			int rightAdjustmentLevel = RightAdjustment.Position;
			int leftAdjustmentLevel = LeftAdjustment.Position;

			BinauralAdjustment.Decrement(decrementCount);

			bool right = RightAdjustment.Position == rightAdjustmentLevel;
			bool left = LeftAdjustment.Position == leftAdjustmentLevel;

			if (left && right)
				PaintState.BlinkBinaurally();
			else if (right)
				PaintState.BlinkRight();
			else if (left)
				PaintState.BlinkLeft();

			Refresh();
		}

		/// <summary>
		/// Incrementing lowers Position, because lower positions are higher settings. At position 0
		/// nothing can move, the position stays the same, and the right side blinks.
		/// </summary>
		private void IncrementRightInstrument(int incrementCount)
		{
			if (m_bForceRightAdjustmentDisabled)
			{
				return;
			}

			if (RightAdjustment == null)
				return;

			int rightAdjustmentLevel = RightAdjustment.Position;

			RightAdjustment.Position -= incrementCount;
 
			if (RightAdjustment.Position == rightAdjustmentLevel)
			{
				PaintState.BlinkRight();
			}

			Refresh();
		}

		/// <summary>
		/// Decrementing raises Position; at Taper.Count - 1 it cannot move, so the side blinks.
		/// </summary>
		private void DecrementRightInstrument(int decrementCount)
		{
			if (m_bForceRightAdjustmentDisabled)
			{
				return;
			}

			if (RightAdjustment == null)
				return;

			int rightAdjustmentLevel = RightAdjustment.Position;

			RightAdjustment.Position += decrementCount;

			if (RightAdjustment.Position == rightAdjustmentLevel)
			{
				PaintState.BlinkRight();
			}

			Refresh();
		}

		private void IncrementLeftInstrument(int incrementCount)
		{
			if (m_bForceLeftAdjustmentDisabled)
			{
				return;
			}

			if (LeftAdjustment == null)
				return;

			int leftAdjustmentLevel = LeftAdjustment.Position;

			LeftAdjustment.Position -= incrementCount;

			if (LeftAdjustment.Position == leftAdjustmentLevel)
			{
				PaintState.BlinkLeft();
			}

			Refresh();
		}

		private void DecrementLeftInstrument(int decrementCount)
		{
			if (m_bForceLeftAdjustmentDisabled)
			{
				return;
			}

			if (LeftAdjustment == null)
				return;

			int leftAdjustmentLevel = LeftAdjustment.Position;

			LeftAdjustment.Position += decrementCount;

			if (LeftAdjustment.Position == leftAdjustmentLevel)
			{
				PaintState.BlinkLeft();
			}

			Refresh();
		}

		/// <summary>
		/// Raises both sides by the larger of the two current positions, enough to bring both to 0.
		/// With right at 3 and left at 7 the step is 7.
		/// </summary>
		private void MaximizeBinauralInstrument()
		{
			if (m_bForceLeftAdjustmentDisabled || m_bForceRightAdjustmentDisabled)
			{
				if (!m_bForceLeftAdjustmentDisabled)
				{
					MaximizeLeftInstrument();
				}
				else if (!m_bForceRightAdjustmentDisabled)
				{
					MaximizeRightInstrument();
				}
				return;
			}

			if (BinauralAdjustment == null)
				return;

			int rightAdjustmentLevel = RightAdjustment.Position;
			int leftAdjustmentLevel = LeftAdjustment.Position;

			BinauralAdjustment.Increment(Math.Max(rightAdjustmentLevel, leftAdjustmentLevel));

			// Blinks the sides whose starting position was not 0, that is, the sides this call
			// moved.
			bool right = rightAdjustmentLevel != 0;
			bool left = leftAdjustmentLevel != 0;

			if (right && left)
				PaintState.BlinkBinaurally();
			else if (right)
				PaintState.BlinkRight();
			else if (left)
				PaintState.BlinkLeft();

			Refresh();
		}

		/// <summary>
		/// Lowers both sides by the larger remaining distance to the bottom. With right at 4 of max
		/// 10 and left at 8 of max 10, the distances are 6 and 2, so the step is 6.
		/// </summary>
		private void MinimizeBinauralInstrument()
		{
			if (m_bForceLeftAdjustmentDisabled || m_bForceRightAdjustmentDisabled)
			{
				if (!m_bForceLeftAdjustmentDisabled)
				{
					MinimizeLeftInstrument();
				}
				else if (!m_bForceRightAdjustmentDisabled)
				{
					MinimizeRightInstrument();
				}
				return;
			}

			if (BinauralAdjustment == null)
				return;

			int rightAdjustmentLevel = RightAdjustment.Position;
			int rightAdjustmentMax   = RightAdjustment.Taper.Count - 1;
			int leftAdjustmentLevel  = LeftAdjustment.Position;
			int leftAdjustmentMax    = LeftAdjustment.Taper.Count - 1;

			BinauralAdjustment.Decrement(Math.Max(rightAdjustmentMax - rightAdjustmentLevel, leftAdjustmentMax - leftAdjustmentLevel));

			// Blinks the sides that did not start at their bottom position.
			bool right = rightAdjustmentLevel != rightAdjustmentMax;
			bool left = leftAdjustmentLevel != leftAdjustmentMax;

			if (right && left)
				PaintState.BlinkBinaurally();
			else if (right)
				PaintState.BlinkRight();
			else if (left)
				PaintState.BlinkLeft();

			Refresh();
		}

		/// <summary>
		/// Already at the top returns without blinking or repainting; otherwise jumps to 0 and
		/// blinks the left side.
		/// </summary>
		private void MaximizeLeftInstrument()
		{
			if (m_bForceLeftAdjustmentDisabled)
			{
				return;
			}

			if (LeftAdjustment == null)
				return;

			if (LeftAdjustment.Position == 0)
				return;

			LeftAdjustment.Position = 0;
			PaintState.BlinkLeft();

			Refresh();
		}

		private void MaximizeRightInstrument()
		{
			if (m_bForceRightAdjustmentDisabled)
			{
				return;
			}

			if (RightAdjustment == null)
				return;

			if (RightAdjustment.Position == 0)
				return;

			RightAdjustment.Position = 0;
			PaintState.BlinkRight();

			Refresh();
		}

		/// <summary>
		/// Jumps straight to the bottom, Taper.Count - 1, blinking only when the position actually
		/// changes.
		/// </summary>
		private void MinimizeLeftInstrument()
		{
			if (m_bForceLeftAdjustmentDisabled)
			{
				return;
			}

			if (LeftAdjustment == null)
				return;

			if (LeftAdjustment.Position == LeftAdjustment.Taper.Count - 1)
				return;

			LeftAdjustment.Position = LeftAdjustment.Taper.Count - 1;
			PaintState.BlinkLeft();

			Refresh();
		}

		private void MinimizeRightInstrument()
		{
			if (m_bForceRightAdjustmentDisabled)
			{
				return;
			}

			if (RightAdjustment == null)
				return;

			if (RightAdjustment.Position == RightAdjustment.Taper.Count - 1)
				return;

			RightAdjustment.Position = RightAdjustment.Taper.Count - 1;
			PaintState.BlinkRight();

			Refresh();
		}

		/// <summary>
		/// Puts both performance strings into the control's Text, such as "Right:x;Left:y;"; an
		/// unbound side is left out.
		/// </summary>
		private void RefreshPerformanceStringForSilkTest()
		{
			this.Text = GetPerformanceStringForSilkTest();
		}

		private string GetPerformanceStringForSilkTest()
		{
			string performanceStringForSilkTest = string.Empty;
			if (RightAdjustment != null)
			{
				performanceStringForSilkTest = "Right:" + RightAdjustment.PerformanceString + ";";
			}
			if (LeftAdjustment != null)
			{
				performanceStringForSilkTest += "Left:" + LeftAdjustment.PerformanceString + ";";
			}
			return performanceStringForSilkTest;
		}

        /// <summary>
        /// Sets all of the tooltip text. NOTE: This will remove any overriden tooltips,
        /// so you need to call this method before calling any other overridden methods.
        /// </summary>
        private void SetToolTip(string binauralToolTipTextWithSide, string rightToolTipTextWithSide, string leftToolTipTextWithSide)
		{
            // The gauge panel gets no tooltip here; its tooltip is chosen on mouse move by side.
            PFSToolTip toolTipControl = this.ToolTip;
            toolTipControl.SetToolTip(labelTop, binauralToolTipTextWithSide);
            toolTipControl.SetToolTip(labelBottom, binauralToolTipTextWithSide);
            toolTipControl.SetToolTip(this.verticalIncrementButton, binauralToolTipTextWithSide);
            toolTipControl.SetToolTip(this.verticalDecrementButton, binauralToolTipTextWithSide);
            toolTipControl.SetToolTip(this.horizontalIncrementButton, binauralToolTipTextWithSide);
            toolTipControl.SetToolTip(this.horizontalDecrementButton, binauralToolTipTextWithSide);

            toolTipControl.SetToolTip(this.rightVerticalIncrementButton, rightToolTipTextWithSide);
            toolTipControl.SetToolTip(this.rightVerticalDecrementButton, rightToolTipTextWithSide);
            toolTipControl.SetToolTip(this.rightHorizontalIncrementButton, rightToolTipTextWithSide);
            toolTipControl.SetToolTip(this.rightHorizontalDecrementButton, rightToolTipTextWithSide);

            toolTipControl.SetToolTip(this.leftVerticalIncrementButton, leftToolTipTextWithSide);
            toolTipControl.SetToolTip(this.leftVerticalDecrementButton, leftToolTipTextWithSide);
            toolTipControl.SetToolTip(this.leftHorizontalIncrementButton, leftToolTipTextWithSide);
            toolTipControl.SetToolTip(this.leftHorizontalDecrementButton, leftToolTipTextWithSide);
 		}

        /// <summary>
        /// Picks the tooltip for the half of the gauge under the mouse. Only a DoubleBufferedPanel
        /// sender is handled, and nothing is done while unbound.
        /// </summary>
        private void HandleMouseMoveForGaugePanel(object sender, MouseEventArgs e)
        {
            // Only for the guage panel mouse move

            DoubleBufferedPanel panel = sender as DoubleBufferedPanel;
            if (panel == null || this.BinauralAdjustment == null)
                return;

            // In vertical mode the right side's buttons sit on the left, so the left half shows
            // the right tooltip. With width 42, X of 22 shows the left tooltip and X of 21 the
            // right one.
            if (this.Orientation == Orientation.Vertical)
            {
                /* In vertical mode, we need to check the X coordinate of the mouse
                 * location */

                if (e.Location.X > panel.Width / 2)
                    SetToolTipOnlyIfChanged(panel, this.LeftToolTipTextWithSide);
                else
                    SetToolTipOnlyIfChanged(panel, this.RightToolTipTextWithSide);
            }
            else
            {
                /* In horizontal mode, we need to check the Y coordinate of the mouse
                 * location */

                if (e.Location.Y > panel.Height / 2)
                    SetToolTipOnlyIfChanged(panel, this.LeftToolTipTextWithSide);
                else
                    SetToolTipOnlyIfChanged(panel, this.RightToolTipTextWithSide);
            }
        }

        /// <summary>
        /// Mouse-move fires often, so the tooltip is only set when the text really differs.
        /// </summary>
        private void SetToolTipOnlyIfChanged(Control control, string newToolTip)
        {
            string originalToolTip = this.ToolTip.GetToolTip(control);
            if (originalToolTip != newToolTip)
            {
                this.ToolTip.SetToolTip(control, newToolTip);
            }
        }


        #endregion

        /// <summary>
        /// Creates the labels, the main panel, twelve buttons and the gauge panel. Labels dock top
        /// and bottom and the main panel fills the rest; every button and the gauge panel send
        /// hover, move and leave to the shared handlers, and the main panel's Layout runs
        /// panelMain_Layout.
        /// </summary>
        private void InitializeComponent()
        {
			this.labelTop = new AntiAliasLabel();
			this.panelMain = new DoubleBufferedPanel();
			this.verticalIncrementButton = new GraphicButtonNonSelectable();
			this.horizontalIncrementButton = new GraphicButtonNonSelectable();
			this.verticalDecrementButton = new GraphicButtonNonSelectable();
			this.horizontalDecrementButton = new GraphicButtonNonSelectable();
			this.leftVerticalIncrementButton = new GraphicButtonNonSelectable();
			this.leftHorizontalIncrementButton = new GraphicButtonNonSelectable();
			this.leftVerticalDecrementButton = new GraphicButtonNonSelectable();
			this.leftHorizontalDecrementButton = new GraphicButtonNonSelectable();
			this.rightVerticalIncrementButton = new GraphicButtonNonSelectable();
			this.rightHorizontalIncrementButton = new GraphicButtonNonSelectable();
			this.rightVerticalDecrementButton = new GraphicButtonNonSelectable();
			this.rightHorizontalDecrementButton = new GraphicButtonNonSelectable();
			this.panelGauge = new DoubleBufferedPanel();
			this.labelBottom = new AntiAliasLabel();
			this.panelMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTop
			// 
			this.labelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTop.HighlightBackColor = System.Drawing.Color.White;
			this.labelTop.HighlightBorderColor = System.Drawing.Color.Black;
			this.labelTop.HighlightText = false;
			this.labelTop.Location = new System.Drawing.Point(0, 0);
			this.labelTop.Name = "labelTop";
			this.labelTop.Size = new System.Drawing.Size(54, 18);
			this.labelTop.TabIndex = 0;
			this.labelTop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.verticalIncrementButton);
			this.panelMain.Controls.Add(this.horizontalIncrementButton);
			this.panelMain.Controls.Add(this.verticalDecrementButton);
			this.panelMain.Controls.Add(this.horizontalDecrementButton);
			this.panelMain.Controls.Add(this.leftVerticalIncrementButton);
			this.panelMain.Controls.Add(this.leftHorizontalIncrementButton);
			this.panelMain.Controls.Add(this.leftVerticalDecrementButton);
			this.panelMain.Controls.Add(this.leftHorizontalDecrementButton);
			this.panelMain.Controls.Add(this.rightVerticalIncrementButton);
			this.panelMain.Controls.Add(this.rightHorizontalIncrementButton);
			this.panelMain.Controls.Add(this.rightVerticalDecrementButton);
			this.panelMain.Controls.Add(this.rightHorizontalDecrementButton);
			this.panelMain.Controls.Add(this.panelGauge);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 18);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(54, 46);
			this.panelMain.TabIndex = 1;
			this.panelMain.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelMain_Layout);
			// 
			// verticalIncrementButton
			// 
			this.verticalIncrementButton.BackColor = System.Drawing.Color.Transparent;
			this.verticalIncrementButton.Location = new System.Drawing.Point(18, 2);
			this.verticalIncrementButton.Name = "verticalIncrementButton";

			ThemeManager.Instance.ApplyTheme(this.verticalIncrementButton, ButtonTheme.KnobBindingInkHighlight); 

			this.verticalIncrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.verticalIncrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.verticalIncrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// horizontalIncrementButton
			// 
			this.horizontalIncrementButton.BackColor = System.Drawing.Color.Transparent;
			this.horizontalIncrementButton.Location = new System.Drawing.Point(46, 36);
			this.horizontalIncrementButton.Name = "horizontalIncrementButton";

			ThemeManager.Instance.ApplyTheme(this.horizontalIncrementButton, ButtonTheme.KnobBindingRightHighlight); 

			this.horizontalIncrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.horizontalIncrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.horizontalIncrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// verticalDecrementButton
			// 
			this.verticalDecrementButton.BackColor = System.Drawing.Color.Transparent;
			this.verticalDecrementButton.Location = new System.Drawing.Point(18, 30);
			this.verticalDecrementButton.Name = "verticalDecrementButton";

			ThemeManager.Instance.ApplyTheme(this.verticalDecrementButton, ButtonTheme.KnobBindingInkThin);

			this.verticalDecrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.verticalDecrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.verticalDecrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// horizontalDecrementButton
			// 
			this.horizontalDecrementButton.BackColor = System.Drawing.Color.Transparent;
			this.horizontalDecrementButton.Location = new System.Drawing.Point(22, 17);
			this.horizontalDecrementButton.Name = "horizontalDecrementButton";

			ThemeManager.Instance.ApplyTheme(this.horizontalDecrementButton, ButtonTheme.KnobBindingRightThin);

			this.horizontalDecrementButton.Size = new System.Drawing.Size(14, 16);
			this.horizontalDecrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.horizontalDecrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.horizontalDecrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// leftVerticalIncrementButton
			// 
			this.leftVerticalIncrementButton.BackColor = System.Drawing.Color.Transparent;
			this.leftVerticalIncrementButton.Location = new System.Drawing.Point(0, 0);
			this.leftVerticalIncrementButton.Name = "leftVerticalIncrementButton";

			ThemeManager.Instance.ApplyTheme(this.leftVerticalIncrementButton, ButtonTheme.KnobBindingLeftHighlight); 

			this.leftVerticalIncrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.leftVerticalIncrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.leftVerticalIncrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// leftHorizontalIncrementButton
			// 
			this.leftHorizontalIncrementButton.BackColor = System.Drawing.Color.Transparent;
			this.leftHorizontalIncrementButton.Location = new System.Drawing.Point(0, 0);
			this.leftHorizontalIncrementButton.Name = "leftHorizontalIncrementButton";

			ThemeManager.Instance.ApplyTheme(this.leftHorizontalIncrementButton, ButtonTheme.KnobBindingUpHighlight); 

			this.leftHorizontalIncrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.leftHorizontalIncrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.leftHorizontalIncrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// leftVerticalDecrementButton
			// 
			this.leftVerticalDecrementButton.BackColor = System.Drawing.Color.Transparent;
			this.leftVerticalDecrementButton.Location = new System.Drawing.Point(0, 0);
			this.leftVerticalDecrementButton.Name = "leftVerticalDecrementButton";

			ThemeManager.Instance.ApplyTheme(this.leftVerticalDecrementButton, ButtonTheme.KnobBindingLeftThin);

			this.leftVerticalDecrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.leftVerticalDecrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.leftVerticalDecrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// leftHorizontalDecrementButton
			// 
			this.leftHorizontalDecrementButton.BackColor = System.Drawing.Color.Transparent;
			this.leftHorizontalDecrementButton.Location = new System.Drawing.Point(0, 0);
			this.leftHorizontalDecrementButton.Name = "leftHorizontalDecrementButton";

			ThemeManager.Instance.ApplyTheme(this.leftHorizontalDecrementButton, ButtonTheme.KnobBindingUpThin);

			this.leftHorizontalDecrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.leftHorizontalDecrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.leftHorizontalDecrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// rightVerticalIncrementButton
			// 
			this.rightVerticalIncrementButton.BackColor = System.Drawing.Color.Transparent;
			this.rightVerticalIncrementButton.Location = new System.Drawing.Point(0, 0);
			this.rightVerticalIncrementButton.Name = "rightVerticalIncrementButton";

			ThemeManager.Instance.ApplyTheme(this.rightVerticalIncrementButton, ButtonTheme.KnobBindingRightThinHighlight); 

			this.rightVerticalIncrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.rightVerticalIncrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.rightVerticalIncrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// rightHorizontalIncrementButton
			// 
			this.rightHorizontalIncrementButton.BackColor = System.Drawing.Color.Transparent;
			this.rightHorizontalIncrementButton.Location = new System.Drawing.Point(0, 0);
			this.rightHorizontalIncrementButton.Name = "rightHorizontalIncrementButton";

			ThemeManager.Instance.ApplyTheme(this.rightHorizontalIncrementButton, ButtonTheme.KnobBindingUpThinHighlight); 

			this.rightHorizontalIncrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.rightHorizontalIncrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.rightHorizontalIncrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// rightVerticalDecrementButton
			// 
			this.rightVerticalDecrementButton.BackColor = System.Drawing.Color.Transparent;
			this.rightVerticalDecrementButton.Location = new System.Drawing.Point(0, 0);
			this.rightVerticalDecrementButton.Name = "rightVerticalDecrementButton";

			ThemeManager.Instance.ApplyTheme(this.rightVerticalDecrementButton, ButtonTheme.KnobBindingRightThinThin);

			this.rightVerticalDecrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.rightVerticalDecrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.rightVerticalDecrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// rightHorizontalDecrementButton
			// 
			this.rightHorizontalDecrementButton.BackColor = System.Drawing.Color.Transparent;
			this.rightHorizontalDecrementButton.Location = new System.Drawing.Point(0, 0);
			this.rightHorizontalDecrementButton.Name = "rightHorizontalDecrementButton";

			ThemeManager.Instance.ApplyTheme(this.rightHorizontalDecrementButton, ButtonTheme.KnobBindingUpThinThin);

			this.rightHorizontalDecrementButton.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.rightHorizontalDecrementButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.rightHorizontalDecrementButton.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// panelGauge
			// 
			this.panelGauge.Location = new System.Drawing.Point(0, 18);
			this.panelGauge.Name = "panelGauge";
			this.panelGauge.Size = new System.Drawing.Size(54, 46);
			this.panelGauge.TabIndex = 1;
			this.panelGauge.Paint += new System.Windows.Forms.PaintEventHandler(this.panelGauge_Paint);
			this.panelGauge.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gaugePanelOrIncrementDecrementButton_MouseMove);
			this.panelGauge.MouseHover += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseHover);
			this.panelGauge.MouseLeave += new System.EventHandler(this.gaugePanelOrIncrementDecrementButton_MouseLeave);
			// 
			// labelBottom
			// 
			this.labelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelBottom.HighlightBackColor = System.Drawing.Color.White;
			this.labelBottom.HighlightBorderColor = System.Drawing.Color.Black;
			this.labelBottom.HighlightText = false;
			this.labelBottom.Location = new System.Drawing.Point(0, 64);
			this.labelBottom.Name = "labelBottom";
			this.labelBottom.Size = new System.Drawing.Size(54, 17);
			this.labelBottom.TabIndex = 4;
			this.labelBottom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ExpandingBinauralAdjustmentControl
			// 
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.labelTop);
			this.Controls.Add(this.labelBottom);
			this.Name = "ExpandingBinauralAdjustmentControl";
			this.Size = new System.Drawing.Size(54, 81);
			this.panelMain.ResumeLayout(false);
			this.ResumeLayout(false);

        }

		/// <summary>
		/// After the base class binds, subscribes to twelve adjustment events, then sets the top
		/// label, button states, tooltips and Text from the new adjustments.
		/// </summary>
		protected override void BindToAdjustment()
		{
			base.BindToAdjustment();

			BinauralAdjustment.IsMinChanged                       += new EventHandler(binauralAdjustment_IsMinChanged);
			BinauralAdjustment.IsMaxChanged                       += new EventHandler(binauralAdjustment_IsMaxChanged);
			LeftAdjustment.IsMinChanged                        += new EventHandler(leftAdjustment_IsMinChanged);
			RightAdjustment.IsMinChanged                       += new EventHandler(rightAdjustment_IsMinChanged);
			LeftAdjustment.IsMaxChanged                        += new EventHandler(leftAdjustment_IsMaxChanged);
			RightAdjustment.IsMaxChanged                       += new EventHandler(rightAdjustment_IsMaxChanged);
			LeftAdjustment.PositionChangeAttempted             += new AdjustmentPositionChangeAttemptedEventHandler(leftAdjustment_PositionChangeAttempted);
			RightAdjustment.PositionChangeAttempted            += new AdjustmentPositionChangeAttemptedEventHandler(rightAdjustment_PositionChangeAttempted);
			LeftAdjustment.EnabledChanged += new EventHandler(leftAdjustment_EnabledChanged);
			RightAdjustment.EnabledChanged += new EventHandler(rightAdjustment_EnabledChanged);
			LeftAdjustment.PerformanceStringChanged += new EventHandler(leftAdjustment_PerformanceStringChanged);
			RightAdjustment.PerformanceStringChanged += new EventHandler(rightAdjustment_PerformanceStringChanged);

			// The top label text comes from the left adjustment only.
			TopLabel.Text = GetAdjustmentLabelText(LeftAdjustment);

			UpdateAllAdjustmentButtonEnabledStates();

            // Uses the adjustments' own tooltips through the private setter, leaving the stored
            // side overrides unchanged.
            SetToolTip(BinauralAdjustment.ToolTipTextWithSide, RightAdjustment.ToolTipTextWithSide, LeftAdjustment.ToolTipTextWithSide);
		    RefreshPerformanceStringForSilkTest();

            Invalidate();
		}

		/// <summary>
		/// Removes the same twelve handlers that BindToAdjustment added, after the base class has
		/// unbound.
		/// </summary>
		protected override void UnbindFromAdjustment()
		{
			base.UnbindFromAdjustment();

			BinauralAdjustment.IsMinChanged                       -= new EventHandler(binauralAdjustment_IsMinChanged);
			BinauralAdjustment.IsMaxChanged                       -= new EventHandler(binauralAdjustment_IsMaxChanged);
            LeftAdjustment.IsMinChanged                        -= new EventHandler(leftAdjustment_IsMinChanged);
            RightAdjustment.IsMinChanged                       -= new EventHandler(rightAdjustment_IsMinChanged);
			LeftAdjustment.IsMaxChanged                        -= new EventHandler(leftAdjustment_IsMaxChanged);
			RightAdjustment.IsMaxChanged                       -= new EventHandler(rightAdjustment_IsMaxChanged);
			LeftAdjustment.PositionChangeAttempted             -= new AdjustmentPositionChangeAttemptedEventHandler(leftAdjustment_PositionChangeAttempted);
			RightAdjustment.PositionChangeAttempted            -= new AdjustmentPositionChangeAttemptedEventHandler(rightAdjustment_PositionChangeAttempted);
			LeftAdjustment.EnabledChanged -= new EventHandler(leftAdjustment_EnabledChanged);
			RightAdjustment.EnabledChanged -= new EventHandler(rightAdjustment_EnabledChanged);
			LeftAdjustment.PerformanceStringChanged -= new EventHandler(leftAdjustment_PerformanceStringChanged);
			RightAdjustment.PerformanceStringChanged -= new EventHandler(rightAdjustment_PerformanceStringChanged);
		}

		/// <summary>
		/// Focus always expands the control and marks the expanded painter as focused before
		/// selection is reported.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
            SetExpansion(true);

			GetPaintState(PaintState.BinauralPaintMode.Expanded, this).IndicateFocus = true;

			OnAdjustmentSelected(new AdjustmentEventArgs(null));

			base.OnGotFocus (e);
		}
		/// <summary>
		/// Stops blinking on the current painter before it may be swapped out, then stays expanded
		/// only when the mouse hovered and is still over the gauge or buttons.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			PaintState.StopBlink();

			GetPaintState(PaintState.BinauralPaintMode.Expanded, this).IndicateFocus = false;

            SetExpansion(mouseHasHoveredOverGaugePanelOrButtons && IsMouseOverGaugePanelOrButtons);
			OnAdjustmentUnselected(new AdjustmentEventArgs(null));

			base.OnLostFocus(e);
		}

        /// <summary>
        /// Claims the arrow, Home, End and page keys as input so they reach OnKeyDown instead of
        /// moving focus to another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            bool result = false;

            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                    result = true;
                    break;
            }

            if (result)
                return true;

            return base.IsInputKey(keyData);
            
        }

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);

			// Up, Left and PageUp increment in vertical mode and decrement in horizontal mode; the
			// other keys are mirrored the same way, and Home and End jump to the top or bottom.
			switch (e.KeyData)
			{
				case Keys.PageUp:
				case Keys.Left:
				case Keys.Up:
					if (Orientation == Orientation.Vertical)
					{
						IncrementBinauralInstrument(1);
					}
					else
					{
						DecrementBinauralInstrument(1);
					}
					break;
				case Keys.PageDown:
				case Keys.Right:
				case Keys.Down:
					if (Orientation == Orientation.Vertical)
					{
						DecrementBinauralInstrument(1);
					}
					else
					{
						IncrementBinauralInstrument(1);
					}
					break;
				case Keys.Home:
					if (Orientation == Orientation.Vertical)
					{
						MaximizeBinauralInstrument();
					}
					else
					{
						MinimizeBinauralInstrument();
					}
					break;
				case Keys.End:
					if (Orientation == Orientation.Vertical)
					{
						MinimizeBinauralInstrument();
					}
					else
					{
						MaximizeBinauralInstrument();
					}
					break;
			}
		}

		/// <summary>
		/// Each 120 units of wheel delta is one step. A delta of 240 gives 2; -120 gives -1, which
		/// takes the second branch with a count of 1. Deltas between -119 and 119 divide to 0 and
		/// also take the second branch, with a count of 0.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			int clicks = e.Delta / 120;
			if (clicks > 0)
			{
				if (Orientation == Orientation.Vertical)
				{
					IncrementBinauralInstrument(clicks);
				}
				else
				{
					DecrementBinauralInstrument(clicks);
				}
			}
			else
			{
				if (Orientation == Orientation.Vertical)
				{
					DecrementBinauralInstrument(-clicks);
				}
				else
				{
					IncrementBinauralInstrument(-clicks);
				}
			}

			base.OnMouseWheel (e);
		}

		/// <summary>
		/// Takes focus when the message id equals 0x21, before normal message handling.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Give the window the ability to set focus if it needs it.

			if (m.Msg == 0x21)
			{
				Focus();
			}

			base.WndProc (ref m);  
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

            // Handlers are removed only when a binaural adjustment is bound, and then the side
            // adjustments are used without their own null checks.
            if (disposing)
            {
                if (BinauralAdjustment != null)
                {
                    BinauralAdjustment.IsMinChanged -= new EventHandler(binauralAdjustment_IsMinChanged);
                    BinauralAdjustment.IsMaxChanged -= new EventHandler(binauralAdjustment_IsMaxChanged);
                    LeftAdjustment.IsMinChanged -= new EventHandler(leftAdjustment_IsMinChanged);
                    RightAdjustment.IsMinChanged -= new EventHandler(rightAdjustment_IsMinChanged);
                    LeftAdjustment.IsMaxChanged -= new EventHandler(leftAdjustment_IsMaxChanged);
                    RightAdjustment.IsMaxChanged -= new EventHandler(rightAdjustment_IsMaxChanged);
                    LeftAdjustment.PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(leftAdjustment_PositionChangeAttempted);
                    RightAdjustment.PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(rightAdjustment_PositionChangeAttempted);
                    LeftAdjustment.EnabledChanged -= new EventHandler(leftAdjustment_EnabledChanged);
                    RightAdjustment.EnabledChanged -= new EventHandler(rightAdjustment_EnabledChanged);
                    LeftAdjustment.PerformanceStringChanged -= new EventHandler(leftAdjustment_PerformanceStringChanged);
                    RightAdjustment.PerformanceStringChanged -= new EventHandler(rightAdjustment_PerformanceStringChanged);
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}
	}
}
