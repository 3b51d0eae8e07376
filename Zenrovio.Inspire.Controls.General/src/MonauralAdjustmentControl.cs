/*
 * Shows one adjustment as a slider flanked by two arrow buttons, laid out vertically or
 * horizontally, and keeps both in step with the bound adjustment. BindToAdjustment subscribes to
 * the adjustment's change events and sizes both trackbars to the taper. RefreshAdjustmentControl
 * then maps Position onto the visible trackbar in reverse order and enables the arrows from the
 * IsMin and IsMax flags. User input flows the other way: arrow clicks step Position by one, and
 * trackbar drags set it inside a composite undo transaction opened at BeginTrack and closed at
 * EndTrack. When a change is refused or a limit is reached, the visible trackbar flashes yellow
 * through a shared timer.
 */
namespace Zenrovio.Inspire.Controls.General
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;

	using Zenrovio.Framework;

	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Instrument;

	using Zenrovio.Inspire.Framework.GlobalResources;

	using Zenrovio.Shared.Controls.Widgets;

	using TrackBar = Zenrovio.Shared.Controls.Widgets.TrackBar;

	public class MonauralAdjustmentControl : GenericMonauralAdjustmentControl
	{
		private Hashtable _MemoryAdjustments;

		private Orientation _orientation = Orientation.Vertical;
		private Color _normalBackColor = Color.Gray;

		private IContainer components;
		/// <summary>
		/// Owned by components, so Dispose releases it; its 500 ms interval is set in
		/// InitializeComponent and matches blinkInterval.
		/// </summary>
		private Timer blinkTimer;
		private GraphicButtonNonSelectable graphicButtonN;
		private GraphicButtonNonSelectable graphicButtonS;
		private GraphicButtonNonSelectable graphicButtonE;
		private GraphicButtonNonSelectable graphicButtonW;
		private TrackBar verticalAdjustmentTrackbar;
		private TrackBar horizontalAdjustmentTrackbar;
		private AntiAliasLabel topLabel;
		private AntiAliasLabel bottomLabel;
		private DoubleBufferedPanel mainPanel;

		public MonauralAdjustmentControl()
		{
			// SupportsTransparentBackColor must be on before BackColor is set to Color.Transparent
			// further down, or WinForms rejects that value.
			SetStyle( ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |	ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );

			InitializeComponent();

			// _orientation already starts as Vertical, so this assignment skips the setter's body;
			// the explicit SwitchIncrementDecrementButtons call at the end is what sets
			// visibility.
			Orientation = Orientation.Vertical;

			// label_TextChanged only fires when the text changes, so labels that start out empty
			// are collapsed here instead.
			if( topLabel.Text == String.Empty )
			{
				topLabel.Height = 0;
			}
			if( bottomLabel.Text == String.Empty )
			{
				bottomLabel.Height = 0;
			}

			BackColor = Color.Transparent;

			// Keep graphics images at their natural size.
			graphicButtonN.Size = graphicButtonN.NormalImage.Size;
			graphicButtonS.Size = graphicButtonS.NormalImage.Size;
			graphicButtonE.Size = graphicButtonE.NormalImage.Size;
			graphicButtonW.Size = graphicButtonW.NormalImage.Size;
			// The center bars are sized from the arrow images, so this must come after the buttons
			// take their natural size: vertical uses W's height, horizontal uses N's width.
			verticalAdjustmentTrackbar.CenterBarWidth = graphicButtonW.Height;
			horizontalAdjustmentTrackbar.CenterBarWidth = graphicButtonN.Width;

			// The arrows stay out of tab order; a click moves focus to the trackbar instead.
			graphicButtonN.TabStop = false;
			graphicButtonS.TabStop = false;
			graphicButtonE.TabStop = false;
			graphicButtonW.TabStop = false;

			SwitchIncrementDecrementButtons();
		}

		/// <summary>
		/// Created on first read with capacity 4 and never replaced, so every caller gets the same
		/// table.
		/// </summary>
		public Hashtable MemoryAdjustments
		{
			get
			{
				if( _MemoryAdjustments == null )
				{
					_MemoryAdjustments = new Hashtable( 4 );
				}

				return _MemoryAdjustments;
			}
		}

		/// <summary>
		/// Any Orientation other than Horizontal yields the vertical trackbar.
		/// </summary>
		public TrackBar AdjustmentTrackbar
		{
			get
			{
				switch( Orientation )
				{
					case Orientation.Horizontal :
						return horizontalAdjustmentTrackbar;
						
					default:
						return verticalAdjustmentTrackbar;
				}
			}
		}

		#region IAdjustmentControl Members

		public Orientation Orientation
		{
			get
			{
				return _orientation;
			}

			// Only a real change swaps the visible arrows and trackbar; the newly shown trackbar's
			// Value is set by the next RefreshAdjustmentControl, not here.
			set
			{
				if( _orientation != value )
				{
					_orientation = value;

					SwitchIncrementDecrementButtons();
					this.Invalidate();
				}
			}
		}

		public Label TopLabel
		{
			get
			{
				return topLabel;
			}
		}

		public bool TopLabelVisible
		{
			get
			{
				return TopLabel.Visible;
			}

			// Hiding collapses the label to zero height, and showing sets a fixed 15, unlike
			// label_TextChanged, which uses the font height.
			set
			{
				if( TopLabel.Visible != value )
				{
					TopLabel.Visible = value;

					if( TopLabel.Visible )
					{
						TopLabel.Height = 15;
					}
					else
					{
						TopLabel.Height = 0;
					}
				}
			}
		}

		public Label BottomLabel
		{
			get
			{
				return bottomLabel;
			}
		}

		public Color NormalBackColor
		{
			get
			{
				return _normalBackColor;
			}

			set
			{
				_normalBackColor = value;
			}
		}

		#endregion

		/// <summary>
		/// Leaving the control cuts any running flash short and resets its counter.
		/// </summary>
		protected override void OnLeave( EventArgs e )
		{
			StopBlink();

			base.OnLeave( e );
		}

		/// <summary>
		/// Both trackbars are recoloured, not just the visible one, so an orientation switch while
		/// disabled still shows gray.
		/// </summary>
		protected override void OnEnabledChanged( EventArgs e )
		{
			if( Enabled )
			{
				verticalAdjustmentTrackbar.GaugeFilledGradientStartColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_Start );
				verticalAdjustmentTrackbar.GaugeFilledGradientEndColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_End );

				horizontalAdjustmentTrackbar.GaugeFilledGradientStartColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_Start );
				horizontalAdjustmentTrackbar.GaugeFilledGradientEndColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_End );
			}
			else
			{
				verticalAdjustmentTrackbar.GaugeFilledGradientStartColor = Color.Gray;
				verticalAdjustmentTrackbar.GaugeFilledGradientEndColor = Color.Gray;

				horizontalAdjustmentTrackbar.GaugeFilledGradientStartColor = Color.Gray;
				horizontalAdjustmentTrackbar.GaugeFilledGradientEndColor = Color.Gray;
			}

			base.OnEnabledChanged( e );
		}

		/// <summary>
		/// Hooks the three adjustment events, titles the top label and gives both trackbars the
		/// range 0 to Taper.Count - 1 (a 10-step taper gives 0..9), then syncs the display.
		/// </summary>
		protected override void BindToAdjustment()
		{
			base.BindToAdjustment();
			Adjustment.PerformanceStringChanged += new EventHandler( adjustment_PerformanceStringChanged );
			Adjustment.IsMinChanged += new EventHandler( adjustment_IsMinChanged );
			Adjustment.IsMaxChanged += new EventHandler( adjustment_IsMaxChanged );

			TopLabel.Text = AdjustmentControlBase.GetAdjustmentLabelText( Adjustment );

			verticalAdjustmentTrackbar.Minimum = 0;
			verticalAdjustmentTrackbar.Maximum = Adjustment.Taper.Count - 1;

			horizontalAdjustmentTrackbar.Minimum = 0;
			horizontalAdjustmentTrackbar.Maximum = Adjustment.Taper.Count - 1;

			RefreshAdjustmentControl();
		}

		/// <summary>
		/// Handlers are removed with fresh delegates, which works because delegates compare equal
		/// by target and method.
		/// </summary>
		protected override void UnbindFromAdjustment()
		{
			base.UnbindFromAdjustment();
			Adjustment.PerformanceStringChanged -= new EventHandler( adjustment_PerformanceStringChanged );
			Adjustment.IsMinChanged -= new EventHandler( adjustment_IsMinChanged );
			Adjustment.IsMaxChanged -= new EventHandler( adjustment_IsMaxChanged );
		}

		/// <summary>
		/// The trackbar runs opposite to Position: Value = Count - 1 - Position, so with 10 steps
		/// Position 2 shows as Value 7. Only the visible trackbar is set. N and E are disabled at
		/// IsMax, S and W at IsMin.
		/// </summary>
		protected override void RefreshAdjustmentControl()
		{
			if( Orientation == Orientation.Vertical )
			{
				verticalAdjustmentTrackbar.Value = Adjustment.Taper.Count - 1 - Adjustment.Position;
			}
			else
			{
				horizontalAdjustmentTrackbar.Value = Adjustment.Taper.Count - 1 - Adjustment.Position;
			}

			RefreshPerformanceString();

			graphicButtonN.Enabled = !Adjustment.IsMax;
			graphicButtonS.Enabled = !Adjustment.IsMin;
			graphicButtonE.Enabled = !Adjustment.IsMax;
			graphicButtonW.Enabled = !Adjustment.IsMin;

			this.Invalidate();
		}

		private void RefreshPerformanceString()
		{
			bottomLabel.Text = Adjustment.PerformanceString;
		}

		/// <summary>
		/// Shows the arrow pair and trackbar for the current orientation and hides the others; any
		/// other Orientation value changes nothing.
		/// </summary>
		private void SwitchIncrementDecrementButtons()
		{
			switch( Orientation )
			{
				case Orientation.Horizontal :
					graphicButtonN.Visible = false;
					graphicButtonS.Visible = false;
					graphicButtonE.Visible = true;
					graphicButtonW.Visible = true;

					verticalAdjustmentTrackbar.Visible = false;
					horizontalAdjustmentTrackbar.Visible = true;
					break;

				case Orientation.Vertical :
					graphicButtonN.Visible = true;
					graphicButtonS.Visible = true;
					graphicButtonE.Visible = false;
					graphicButtonW.Visible = false;

					verticalAdjustmentTrackbar.Visible = true;
					horizontalAdjustmentTrackbar.Visible = false;
					break;
			}

			this.Invalidate();
		}

		private readonly Color blinkColor = Color.Yellow;

		/// <summary>
		/// Because interval and duration are both 500, blinkTimer_Tick stops after its first tick,
		/// so a blink is a single yellow flash lasting about half a second.
		/// </summary>
		private const int blinkInterval = 500;
		private const int blinkDuration = 500;
		/// <summary>
		/// Milliseconds counted in the current flash; reset by StopBlink and by the final tick.
		/// </summary>
		private int currentBlinkDuration = 0;

		/// <summary>
		/// Colours the trackbar for the current orientation and starts the timer; blinkTimer_Tick
		/// clears the colour again.
		/// </summary>
		private void Blink()
		{
            TrackBar ctrl = null;
            switch( Orientation )
			{
				case Orientation.Horizontal :
					ctrl = horizontalAdjustmentTrackbar;
					break;

				case Orientation.Vertical :
					ctrl = verticalAdjustmentTrackbar;
					break;
			}
            ctrl.BlinkColor = this.blinkColor;

            blinkTimer.Start();
		}

		/// <summary>
		/// Clears the colour on the current orientation's trackbar, stops the timer and resets the
		/// counter so the next Blink runs a full cycle.
		/// </summary>
		private void StopBlink()
		{
            TrackBar ctrl = null;
            switch( Orientation )
			{
				case Orientation.Horizontal :
					ctrl = horizontalAdjustmentTrackbar;
					break;

				case Orientation.Vertical :
					ctrl = verticalAdjustmentTrackbar;
					break;
			}

            ctrl.BlinkColor = Color.Empty;

			blinkTimer.Stop();
			currentBlinkDuration = 0;
		}

		#region IAdjustment Events

		private void adjustment_PerformanceStringChanged( object sender, EventArgs e )
		{
			RefreshPerformanceString();
		}

		/// <summary>
		/// Flashes only on reaching the limit, not on leaving it; the refresh runs in both cases so
		/// the arrows get enabled or disabled.
		/// </summary>
		private void adjustment_IsMinChanged( object sender, EventArgs e )
		{
			if( Adjustment.IsMin )
			{
				Blink();
			}

			RefreshAdjustmentControl();
		}

		private void adjustment_IsMaxChanged( object sender, EventArgs e )
		{
			if( Adjustment.IsMax )
			{
				Blink();
			}

			RefreshAdjustmentControl();
		}

		#endregion

		#region GraphicButton Events

		/// <summary>
		/// Wired to S and W. Focusing the trackbar raises AdjustmentSelected through
		/// adjustmentTrackbar_GotFocus. Position is read back after ++; an unchanged value means
		/// the step was refused, so the trackbar flashes. Refresh repaints at once.
		/// </summary>
		private void graphicButtonIncrement_Click( object sender, EventArgs e )
		{
			if( Orientation == Orientation.Vertical )
			{
				verticalAdjustmentTrackbar.Focus();
			}
			else
			{
				horizontalAdjustmentTrackbar.Focus();
			}

			if( Adjustment != null )
			{
				int oldPosition = Adjustment.Position;
				Adjustment.Position++;
				
				if( Adjustment.Position == oldPosition )
				{
					Blink();
				}
			}
			
			this.Refresh();
		}

		/// <summary>
		/// Mirror of the increment handler, wired to N and E; a step that leaves Position unchanged
		/// flashes the trackbar.
		/// </summary>
		private void graphicButtonDecrement_Click( object sender, EventArgs e )
		{
			if( Orientation == Orientation.Vertical )
			{
				verticalAdjustmentTrackbar.Focus();
			}
			else
			{
				horizontalAdjustmentTrackbar.Focus();
			}

			if( Adjustment != null )
			{
				int oldPosition = Adjustment.Position;
				Adjustment.Position--;

				if( Adjustment.Position == oldPosition )
				{
					Blink();
				}
			}

			this.Refresh();
		}

		#endregion

		#region TrackBar Events

		/// <summary>
		/// Position when a drag began, read by EndTrack to word the undo entry; -1 outside a drag.
		/// </summary>
		private int beginTrackAdjustmentPosition = -1;

		private void adjustmentTrackbar_BeginTrack( object sender, EventArgs e )
		{
			beginTrackAdjustmentPosition = Adjustment.Position;

			OnUndoCompositeTransactionBegin( new CompositeUndoEventArgs( Adjustment.UndoText ) );
		}

		/// <summary>
		/// Converts Value back to Position with the same reversal, so Value 7 of 10 steps gives
		/// Position 2. If Position then differs from what the thumb shows, the trackbar is reset
		/// from Position and flashes.
		/// </summary>
		private void adjustmentTrackbar_Scroll( object sender, EventArgs e )
		{
			TrackBar trackBar = sender as TrackBar;

			if( Adjustment != null )
			{
				int newPosition = Adjustment.Taper.Count - 1 - trackBar.Value;
				if( Adjustment.Position != newPosition )
				{
					Adjustment.Position = newPosition;
				}
			}

			if( Adjustment.Position != Adjustment.Taper.Count - 1 - trackBar.Value )
			{
				RefreshAdjustmentControl();
				Blink();
			}
		}

		/// <summary>
		/// A drag that ends above or at its start is described as increased; only a lower end
		/// position counts as decreased. The text is appended to UndoText after " : ".
		/// </summary>
		private void adjustmentTrackbar_EndTrack( object sender, EventArgs e )
		{
			String actionDescription;

			if( this.beginTrackAdjustmentPosition > Adjustment.Position )
			{
                actionDescription = AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.AdjustmentDecreasedText );
			}
			else
			{
				actionDescription = AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.AdjustmentIncreasedText );
			}

			OnUndoCompositeTransactionEnd( new CompositeUndoEventArgs( Adjustment.UndoText + " : " + actionDescription ) );
			this.beginTrackAdjustmentPosition = -1;
		}
		
		/// <summary>
		/// The event args carry null rather than the adjustment.
		/// </summary>
		private void adjustmentTrackbar_GotFocus( object sender, EventArgs e )
		{
			OnAdjustmentSelected( new AdjustmentEventArgs( null ) );
		}
		
		private void adjustmentTrackbar_LostFocus( object sender, EventArgs e )
		{
			OnAdjustmentUnselected( new AdjustmentEventArgs( null ) );
		}

		#endregion

		#region Layout Events

		private void mainPanel_Layout( object sender, LayoutEventArgs e )
		{
			int horizontalCenterOffset = 0;
			int verticalCenterOffset = 0;

			switch( Orientation )
			{
				case Orientation.Horizontal :
					// Centers the trackbar on the panel height plus one pixel, and the W and E
					// arrows the same way using N's height. A 130-pixel panel and 39-pixel
					// trackbar give (130 - 39) / 2 + 1 = 46.
					horizontalCenterOffset = ( mainPanel.Height - horizontalAdjustmentTrackbar.Height ) / 2 + 1;
					verticalCenterOffset = ( mainPanel.Height - graphicButtonN.Height ) / 2 + 1;

					graphicButtonW.Top = verticalCenterOffset;
					graphicButtonW.Left = 0;

					graphicButtonE.Top = verticalCenterOffset;
					graphicButtonE.Left = mainPanel.Width - graphicButtonE.Width;

					horizontalAdjustmentTrackbar.Top = horizontalCenterOffset;
					horizontalAdjustmentTrackbar.Left = graphicButtonW.Width;
					horizontalAdjustmentTrackbar.Width = mainPanel.Width - graphicButtonW.Width - graphicButtonE.Width;
					break;

				case Orientation.Vertical :
					// Centers the trackbar across the width, pushing an odd remainder right: (180
					// - 39) / 2 + 141 % 2 = 71. The arrows sit a further (39 - 21) / 2 = 9 in, at
					// 80.
					verticalCenterOffset = ( mainPanel.Width - verticalAdjustmentTrackbar.Width ) / 2 + ( mainPanel.Width - verticalAdjustmentTrackbar.Width ) % 2;
					horizontalCenterOffset = ( verticalAdjustmentTrackbar.Width - graphicButtonN.Width ) / 2;

					graphicButtonN.Top = 0;
					graphicButtonN.Left = verticalCenterOffset + horizontalCenterOffset;

					graphicButtonS.Top = mainPanel.Height - graphicButtonS.Height;
					graphicButtonS.Left = verticalCenterOffset + horizontalCenterOffset;

					// The trackbar fills the height between the arrows, e.g. 130 - 19 - 19 = 92.
					verticalAdjustmentTrackbar.Top = graphicButtonN.Height;
					verticalAdjustmentTrackbar.Left = verticalCenterOffset;
					verticalAdjustmentTrackbar.Height = mainPanel.Height - graphicButtonN.Height - graphicButtonS.Height;
					break;
			}

			this.Invalidate();
		}

		#endregion

		/// <summary>
		/// Shared by both labels: empty text collapses a label, and text on a collapsed label gives
		/// it its font height; a label that already has height keeps it.
		/// </summary>
		private void label_TextChanged( object sender, EventArgs e )
		{
			Label label = sender as Label;

			if( label.Text == String.Empty )
			{
				label.Height = 0;
			}
			else if( label.Height == 0 )
			{
				label.Height = label.Font.Height;
			}
		}

		/// <summary>
		/// Each tick flips the current trackbar between yellow and no colour, then adds
		/// blinkInterval; once the total reaches blinkDuration, the colour is cleared and the timer
		/// stopped.
		/// </summary>
		private void blinkTimer_Tick( object sender, EventArgs e )
		{
			TrackBar ctrl = null;
            switch( Orientation )
			{
				case Orientation.Horizontal :
					ctrl = horizontalAdjustmentTrackbar;
					break;

				case Orientation.Vertical :
					ctrl = verticalAdjustmentTrackbar;
					break;
			}

            // Toggle the color.
            if( ctrl.BlinkColor == this.blinkColor )
			{
				ctrl.BlinkColor = Color.Empty;
			}
			else
			{
				ctrl.BlinkColor = this.blinkColor;
			}

            // Allow the adjustment to blink a max of so-many times.
			currentBlinkDuration += blinkInterval;
			if( currentBlinkDuration >= blinkDuration )
			{
				ctrl.BlinkColor = Color.Empty;

				blinkTimer.Stop();
				currentBlinkDuration = 0;
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// The arrows are wired crosswise: N and E call the decrement handler, while S and W call
		/// the increment handler. Both trackbars share one set of handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.blinkTimer = new Timer( this.components );
			this.verticalAdjustmentTrackbar = new TrackBar();
			this.graphicButtonN = new GraphicButtonNonSelectable();
			this.graphicButtonS = new GraphicButtonNonSelectable();
			this.graphicButtonE = new GraphicButtonNonSelectable();
			this.graphicButtonW = new GraphicButtonNonSelectable();
			this.mainPanel = new DoubleBufferedPanel();
			this.horizontalAdjustmentTrackbar = new TrackBar();
			this.topLabel = new AntiAliasLabel();
			this.bottomLabel = new AntiAliasLabel();
			this.mainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// verticalAdjustmentTrackbar
			// 
			this.verticalAdjustmentTrackbar.BlinkColor = Color.Empty;
			this.verticalAdjustmentTrackbar.CenterBarWidth = 21;
			this.verticalAdjustmentTrackbar.GaugeFilledGradientStartColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_Start );
			this.verticalAdjustmentTrackbar.GaugeFilledGradientEndColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_End );
			this.verticalAdjustmentTrackbar.GaugeFilledGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
			this.verticalAdjustmentTrackbar.Location = new Point( 17, 31 );
			this.verticalAdjustmentTrackbar.Name = "verticalAdjustmentTrackbar";
			this.verticalAdjustmentTrackbar.Orientation = Orientation.Vertical;
			ThemeManager.Instance.ApplyTheme( this.verticalAdjustmentTrackbar );
			this.verticalAdjustmentTrackbar.Size = new Size( 39, 72 );
			this.verticalAdjustmentTrackbar.TabIndex = 0;
			this.verticalAdjustmentTrackbar.Text = "verticalAdjustmentTrackbar";
			this.verticalAdjustmentTrackbar.Value = 0;
			this.verticalAdjustmentTrackbar.BeginTrack += new EventHandler( this.adjustmentTrackbar_BeginTrack );
			this.verticalAdjustmentTrackbar.Scroll += new EventHandler( this.adjustmentTrackbar_Scroll );
			this.verticalAdjustmentTrackbar.EndTrack += new EventHandler( this.adjustmentTrackbar_EndTrack );
			this.verticalAdjustmentTrackbar.GotFocus += new EventHandler( this.adjustmentTrackbar_GotFocus );
			this.verticalAdjustmentTrackbar.LostFocus += new EventHandler( this.adjustmentTrackbar_LostFocus );
			// 
			// graphicButtonN
			// 
			this.graphicButtonN.BackColor = Color.Transparent;
			this.graphicButtonN.Location = new Point( 26, 12 );
			this.graphicButtonN.Name = "graphicButtonN";
			ThemeManager.Instance.ApplyTheme( this.graphicButtonN, ButtonTheme.ArrowUp );
			this.graphicButtonN.Size = new Size( 21, 19 );
			this.graphicButtonN.TabIndex = 0;
			this.graphicButtonN.Click += new EventHandler( this.graphicButtonDecrement_Click );
			// 
			// graphicButtonS
			// 
			this.graphicButtonS.BackColor = Color.Transparent;
			this.graphicButtonS.Location = new Point( 26, 103 );
			this.graphicButtonS.Name = "graphicButtonS";
			ThemeManager.Instance.ApplyTheme( this.graphicButtonS, ButtonTheme.ArrowDown );
			this.graphicButtonS.Size = new Size( 21, 19 );
			this.graphicButtonS.TabIndex = 1;
			this.graphicButtonS.Click += new EventHandler( this.graphicButtonIncrement_Click );
			// 
			// graphicButtonE
			// 
			this.graphicButtonE.BackColor = Color.Transparent;
			this.graphicButtonE.Location = new Point( 152, 24 );
			this.graphicButtonE.Name = "graphicButtonE";
			ThemeManager.Instance.ApplyTheme( this.graphicButtonE, ButtonTheme.ArrowRight );
			this.graphicButtonE.Size = new Size( 19, 21 );
			this.graphicButtonE.TabIndex = 2;
			this.graphicButtonE.Click += new EventHandler( this.graphicButtonDecrement_Click );
			// 
			// graphicButtonW
			// 
			this.graphicButtonW.BackColor = Color.Transparent;
			this.graphicButtonW.Location = new Point( 61, 24 );
			this.graphicButtonW.Name = "graphicButtonW";
			ThemeManager.Instance.ApplyTheme( this.graphicButtonW, ButtonTheme.ArrowLeft );
			this.graphicButtonW.Size = new Size( 19, 21 );
			this.graphicButtonW.TabIndex = 3;
			this.graphicButtonW.Click += new EventHandler( this.graphicButtonIncrement_Click );
			// 
			// mainPanel
			// 
			this.mainPanel.Controls.Add( this.horizontalAdjustmentTrackbar );
			this.mainPanel.Controls.Add( this.verticalAdjustmentTrackbar );
			this.mainPanel.Controls.Add( this.graphicButtonN );
			this.mainPanel.Controls.Add( this.graphicButtonS );
			this.mainPanel.Controls.Add( this.graphicButtonE );
			this.mainPanel.Controls.Add( this.graphicButtonW );
			this.mainPanel.Dock = DockStyle.Fill;
			this.mainPanel.Location = new Point( 0, 23 );
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new Size( 180, 130 );
			this.mainPanel.TabIndex = 5;
			this.mainPanel.Layout += new LayoutEventHandler( this.mainPanel_Layout );
			// 
			// horizontalAdjustmentTrackbar
			// 
			this.horizontalAdjustmentTrackbar.BlinkColor = Color.Empty;
			this.horizontalAdjustmentTrackbar.CenterBarWidth = 21;
			this.horizontalAdjustmentTrackbar.GaugeFilledGradientStartColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_Start );
			this.horizontalAdjustmentTrackbar.GaugeFilledGradientEndColor = ColorTheme.GetColor( ThemeColor.TrackBar_Colored_Gradient_End );
			this.horizontalAdjustmentTrackbar.GaugeFilledGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.horizontalAdjustmentTrackbar.Location = new Point( 80, 18 );
			this.horizontalAdjustmentTrackbar.Name = "horizontalAdjustmentTrackbar";
			this.horizontalAdjustmentTrackbar.Orientation = Orientation.Horizontal;
			ThemeManager.Instance.ApplyTheme( this.horizontalAdjustmentTrackbar );
			this.horizontalAdjustmentTrackbar.Size = new Size( 72, 39 );
			this.horizontalAdjustmentTrackbar.TabIndex = 4;
			this.horizontalAdjustmentTrackbar.Text = "horizontalAdjustmentTrackbar";
			this.horizontalAdjustmentTrackbar.Value = 0;
			this.horizontalAdjustmentTrackbar.BeginTrack += new EventHandler( this.adjustmentTrackbar_BeginTrack );
			this.horizontalAdjustmentTrackbar.Scroll += new EventHandler( this.adjustmentTrackbar_Scroll );
			this.horizontalAdjustmentTrackbar.EndTrack += new EventHandler( this.adjustmentTrackbar_EndTrack );
			this.horizontalAdjustmentTrackbar.GotFocus += new EventHandler( this.adjustmentTrackbar_GotFocus );
			this.horizontalAdjustmentTrackbar.LostFocus += new EventHandler( this.adjustmentTrackbar_LostFocus );
			// 
			// topLabel
			// 
			this.topLabel.Dock = DockStyle.Top;
			this.topLabel.HighlightBackColor = Color.White;
			this.topLabel.HighlightBorderColor = Color.Black;
			this.topLabel.HighlightText = false;
			this.topLabel.Location = new Point( 0, 0 );
			this.topLabel.Name = "topLabel";
			this.topLabel.Size = new Size( 180, 23 );
			this.topLabel.TabIndex = 6;
			this.topLabel.TextAlign = ContentAlignment.MiddleCenter;
			this.topLabel.TextChanged += new EventHandler( this.label_TextChanged );
			// 
			// bottomLabel
			// 
			this.bottomLabel.Dock = DockStyle.Bottom;
			this.bottomLabel.HighlightBackColor = Color.White;
			this.bottomLabel.HighlightBorderColor = Color.Black;
			this.bottomLabel.HighlightText = false;
			this.bottomLabel.Location = new Point( 0, 153 );
			this.bottomLabel.Name = "bottomLabel";
			this.bottomLabel.Size = new Size( 180, 23 );
			this.bottomLabel.TabIndex = 7;
			this.bottomLabel.TextAlign = ContentAlignment.MiddleCenter;
			this.bottomLabel.TextChanged += new EventHandler( this.label_TextChanged );
			// 
			// blinkTimer
			// 
			this.blinkTimer.Tick += new EventHandler( this.blinkTimer_Tick );
			this.blinkTimer.Interval = 500;
			// 
			// MonauralAdjustmentControl
			// 
			this.Controls.Add( this.mainPanel );
			this.Controls.Add( this.bottomLabel );
			this.Controls.Add( this.topLabel );
			this.Name = "MonauralAdjustmentControl";
			this.Size = new Size( 180, 176 );
			this.mainPanel.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion

		/// <summary>
		/// components holds the blink timer, so this disposes it; the child controls are disposed
		/// through the base.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}
	}
}
