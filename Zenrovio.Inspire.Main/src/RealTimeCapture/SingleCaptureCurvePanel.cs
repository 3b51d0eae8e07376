using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
	/// <summary>
	/// A user control that contains the components that visually represent captured real time data.
	/// Namely the data that has been captured and is available for display on the RTVC grapher.
	/// 
	/// This control does not own the data it represents, but instead is presented the data. It is presented
	/// the data in the constructor and presumes this data will not change over the lifetime of this user control.
	/// This control will watch for changes in the underlying data, and
	/// requests that any UI change in data is changed through the appropriate events.
	/// </summary>
	public class SingleCaptureCurvePanel : UserControl
	{
		private IContainer components;
		private AntiAliasCheckBox chkView;
		private PictureBox picRightDataIndicator;
		private TextBox txtLabel;
		private PictureBox picCurveColor;
		private GraphicButton btnDelete;
		private Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser resourceContextPicker;
		private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;
		private PictureBox picLeftDataIndicator;

    #region Constructor and Destructor

		/// <summary>
		/// Creates and lays out the child controls.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            this.chkView = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.picRightDataIndicator = new System.Windows.Forms.PictureBox();
            this.txtLabel = new System.Windows.Forms.TextBox();
            this.picCurveColor = new System.Windows.Forms.PictureBox();
            this.btnDelete = new Zenrovio.Shared.Controls.Widgets.GraphicButton();
            this.resourceContextPicker = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.picLeftDataIndicator = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picRightDataIndicator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCurveColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeftDataIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // chkView
            // 
            this.chkView.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkView.AutoSize = true;
            this.chkView.Location = new System.Drawing.Point(14, 13);
            this.chkView.Name = "chkView";
            this.chkView.Size = new System.Drawing.Size(15, 14);
            this.chkView.TabIndex = 0;
            this.chkView.UseVisualStyleBackColor = true;
            this.chkView.CheckedChanged += new System.EventHandler(this.chkView_CheckedChanged);
            // 
            // picRightDataIndicator
            // 
            this.picRightDataIndicator.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picRightDataIndicator.Location = new System.Drawing.Point(38, 12);
            this.picRightDataIndicator.Name = "picRightDataIndicator";
            this.picRightDataIndicator.Size = new System.Drawing.Size(7, 15);
            this.picRightDataIndicator.TabIndex = 1;
            this.picRightDataIndicator.TabStop = false;
            // 
            // txtLabel
            // 
            this.txtLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtLabel.Location = new System.Drawing.Point(68, 11);
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new System.Drawing.Size(126, 20);
            this.txtLabel.TabIndex = 2;
            // 
            // picCurveColor
            // 
            this.picCurveColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picCurveColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picCurveColor.Location = new System.Drawing.Point(198, 12);
            this.picCurveColor.Name = "picCurveColor";
            this.picCurveColor.Size = new System.Drawing.Size(17, 17);
            this.picCurveColor.TabIndex = 3;
            this.picCurveColor.TabStop = false;
            this.picCurveColor.Click += new System.EventHandler(this.picCurveColor_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnDelete.BackColor = System.Drawing.Color.Transparent;
            this.btnDelete.Location = new System.Drawing.Point(232, 9);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.btnDelete.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.btnDelete.ScaleImage = false;
            this.btnDelete.Selectable = false;
            this.btnDelete.Size = new System.Drawing.Size(21, 21);
            this.btnDelete.TabIndex = 4;
            graphicButtonTheme1.ButtonTheme = new Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme?(Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.CloseIcons);
            this.controlThemeProvider.SetTheme(this.btnDelete, graphicButtonTheme1);
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // picLeftDataIndicator
            // 
            this.picLeftDataIndicator.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picLeftDataIndicator.Location = new System.Drawing.Point(48, 12);
            this.picLeftDataIndicator.Name = "picLeftDataIndicator";
            this.picLeftDataIndicator.Size = new System.Drawing.Size(7, 15);
            this.picLeftDataIndicator.TabIndex = 5;
            this.picLeftDataIndicator.TabStop = false;
            // 
            // SingleCaptureCurvePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.picLeftDataIndicator);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.picCurveColor);
            this.Controls.Add(this.txtLabel);
            this.Controls.Add(this.picRightDataIndicator);
            this.Controls.Add(this.chkView);
            this.DoubleBuffered = true;
            this.Name = "SingleCaptureCurvePanel";
            this.Size = new System.Drawing.Size(262, 40);
            ((System.ComponentModel.ISupportInitialize)(this.picRightDataIndicator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCurveColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeftDataIndicator)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Constructor
		/// </summary>
		private SingleCaptureCurvePanel()
		{
		}

		/// <summary>
		/// Public constructor
		/// </summary>
		public SingleCaptureCurvePanel( RealTimeCaptureCompositeData realTimeCaptureCompositeData, PFSToolTip toolTip )
		{
			// InitializeComponent must run first, because every line below writes to child
			// controls that it creates.
			InitializeComponent();

			//create a reference to the underlying data 
			_RealTimeCaptureCompositeData = realTimeCaptureCompositeData;

			//apply data to our UI
			chkView.Checked = _RealTimeCaptureCompositeData.CurveVisible;
			// Either indicator image may be null when that side has no capture data or an
			// unhandled data type, which leaves that picture box blank.
			picRightDataIndicator.Image = GetIndicatorImage( Side.Right );
			picLeftDataIndicator.Image = GetIndicatorImage( Side.Left );
			txtLabel.Text = _RealTimeCaptureCompositeData.Label;
			txtLabel.LostFocus += new System.EventHandler( txtLabel_LostFocus );
			picCurveColor.BackColor = _RealTimeCaptureCompositeData.CurveColor;

			//watch for changes from the underlying data
			_RealTimeCaptureCompositeData.CaptureVisibilityChanged += new RealTimeCaptureCompositeData.CaptureVisibilityChangedEventHandler( RealTimeCaptureCompositeData_CaptureVisibilityChanged );
			// These subscriptions hold this panel alive through the data object until Dispose
			// removes them, so a panel that is dropped without being disposed keeps receiving
			// events.
			_RealTimeCaptureCompositeData.CaptureLabelChanged += new RealTimeCaptureCompositeData.CaptureLabelChangedEventHandler( RealTimeCaptureCompositeData_CaptureLabelChanged );
			_RealTimeCaptureCompositeData.CurveColorChanged += new EventHandler<CurveColorChangedEventArgs>( RealTimeCaptureCompositeData_CurveColorChanged );
			_RealTimeCaptureCompositeData.MouseHoverEvent += new RealTimeCaptureCompositeData.GraphicMouseEventHandler( RealTimeCaptureCompositeData_MouseHoverEvent );

			//supply tooltips if supplied
			if ( null != toolTip )
				toolTip.SetToolTip( picCurveColor, UITranslator.GetString( InspireStringEnums.InspireStringKeys.Choose_curve_color ) );
    }

		/// <summary>
		/// Destructor
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The data reference is set only by the public constructor; the private constructor
			// leaves it null, so disposing such an instance would throw here.
			if ( disposing )
			{
				//remove event listeners
				_RealTimeCaptureCompositeData.CaptureVisibilityChanged -= new RealTimeCaptureCompositeData.CaptureVisibilityChangedEventHandler( RealTimeCaptureCompositeData_CaptureVisibilityChanged );
				_RealTimeCaptureCompositeData.CaptureLabelChanged -= new RealTimeCaptureCompositeData.CaptureLabelChangedEventHandler( RealTimeCaptureCompositeData_CaptureLabelChanged );
				_RealTimeCaptureCompositeData.CurveColorChanged -= new EventHandler<CurveColorChangedEventArgs>( RealTimeCaptureCompositeData_CurveColorChanged );
				_RealTimeCaptureCompositeData.MouseHoverEvent -= new RealTimeCaptureCompositeData.GraphicMouseEventHandler( RealTimeCaptureCompositeData_MouseHoverEvent );
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Delete Request delegate

		/// <summary>
		/// A delegate to describe a deletion event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public delegate void DeleteRequestedEventHandler( object sender, CaptureCompositeTransactionEventArgs e );

		/// <summary>
		/// An event that fires when the user requests the curve to be deleted.
		/// <remarks>
		/// The sender provides a reference to the instance of <see cref="SingleCaptureCurvePanel"/>.
		/// </remarks>
		/// </summary>
		public event DeleteRequestedEventHandler DeleteRequested = null;

        #endregion

        #region Event Handlers

        private void picCurveColor_Click( object sender, System.EventArgs e )
		{
			//instantiate the dialog properties that we want
			ColorDialog dlg = new ColorDialog();
			dlg.AllowFullOpen = false;
			dlg.SolidColorOnly = true;
			dlg.Color = picCurveColor.BackColor;

			//show and decide what to do
			if ( dlg.ShowDialog( InspireController.Instance.View ) == DialogResult.Cancel )
				return;

			//set the properties that changed
			_RealTimeCaptureCompositeData.CurveColor = dlg.Color;
			picCurveColor.BackColor = dlg.Color;
		}

		private void chkView_CheckedChanged( object sender, EventArgs e )
		{
			//simply forward this event
			_RealTimeCaptureCompositeData.CurveVisible = chkView.Checked;
		}

		private void RealTimeCaptureCompositeData_CaptureVisibilityChanged( object sender, CaptureVisibilityChangedEventArgs e )
		{
			// The handler is detached while the checkbox is set so the new value is not written
			// straight back into the data that just raised the event.
			chkView.CheckedChanged -= new System.EventHandler( chkView_CheckedChanged );
			chkView.Checked = e.Visible;
			chkView.CheckedChanged += new System.EventHandler( chkView_CheckedChanged );
		}

		private void txtLabel_LostFocus( object sender, EventArgs e )
		{
			// The label is written back only when it differs, so leaving the box without editing
			// raises no CaptureLabelChanged round trip.
			if ( _RealTimeCaptureCompositeData.Label != txtLabel.Text )
				_RealTimeCaptureCompositeData.Label = txtLabel.Text;
		}

		private void RealTimeCaptureCompositeData_CaptureLabelChanged( object sender, CaptureLabelChangedEventArgs e )
		{
			txtLabel.Text = e.Label;
		}

		private void RealTimeCaptureCompositeData_CurveColorChanged( object sender, CurveColorChangedEventArgs e )
		{
			picCurveColor.BackColor = e.Color;
		}

		private void btnDelete_Click( object sender, System.EventArgs e )
		{
			// The panel does not delete anything itself; the subscriber owns removal, and with no
			// subscriber the click does nothing.
			if ( null != DeleteRequested )
				DeleteRequested( this, new CaptureCompositeTransactionEventArgs( _RealTimeCaptureCompositeData ) );
		}

		private void RealTimeCaptureCompositeData_MouseHoverEvent( object sender, GraphicMouseEventArgs e )
		{
			//scroll this curve into view
			Panel parentPanel = this.Parent as Panel;
			if ( null != parentPanel )
			{
				// Hovering the curve on the graph scrolls this row into view only when the parent
				// is a Panel; any other parent skips both the scroll and PanelScrolled.
				parentPanel.ScrollControlIntoView( this );

				//notify parent of the change in scroll position
				if ( null != PanelScrolled )
					PanelScrolled( this, EventArgs.Empty );
			}

			//focus on and highlight the text of the label
			txtLabel.Focus();
			// Focus and SelectAll run even when no scroll happened, so hovering a curve always
			// readies its label for typing.
			txtLabel.SelectAll();
		}

		#endregion

    #region Private Functions

		/// <summary>
		/// Gets the appropriate left/right indicator graphic depending on the side provided.
		/// </summary>
		/// <param name="side"></param>
		/// <returns></returns>
		private Image GetIndicatorImage( Side side )
		{
			// Right selects RightData and any other side value, including values other than LEFT,
			// selects LeftData.
			RealTimeCaptureData data;

			//find the appropriate data
			if ( side == Side.Right )
				data = _RealTimeCaptureCompositeData.RightData;
			else
				data = _RealTimeCaptureCompositeData.LeftData;

			//error check
			if ( null == data )
				return null;

			switch ( data.CurrentRealTimeDataType )
			{
				case RealTimeDataType.REAL_EAR:
					return ThemeManager.Instance.GetThemeImage( (side == Side.Right) ? ThemeImage.Right_RealEar : ThemeImage.Left_RealEar );
				case RealTimeDataType.SIMULATED_EAR:
					return ThemeManager.Instance.GetThemeImage( ( side == Side.Right ) ? ThemeImage.Right_SimulatedEar : ThemeImage.Left_SimulatedEar );
				case RealTimeDataType.SPEECH_MAP:
					return ThemeManager.Instance.GetThemeImage( ( side == Side.Right ) ? ThemeImage.Right_AdaptiveSpeechMap : ThemeImage.Left_AdaptiveSpeechMap );
				default:
					return null;
			}
		}

		#endregion

		#region Public Accessors

		/// <summary>
		/// This property is used to compact the white space of the horizontal axis on the panel
		/// the curve information is shown on.  This is primarily used for task force, when
		/// the panel is not selectable.  Button placement, check box display.  This
		/// was not done as a Resource Method because it is only declared in one view:
		/// <see cref="RealTimeCaptureView"/>.
		/// </summary>
		public void MinimizeHorizontalWhitespace()
		{
			// These positions are tuned for a narrower row; the last control ends at 175 plus the
			// 21 pixel button width, 196, against the default 262 pixel width.
			chkView.Location = new System.Drawing.Point(9, 6);
			picRightDataIndicator.Location = new System.Drawing.Point(28, 5);
			picLeftDataIndicator.Location = new System.Drawing.Point(38, 5);
			txtLabel.Bounds = new System.Drawing.Rectangle(50, 5, 102, txtLabel.Height);
			picCurveColor.Bounds = new System.Drawing.Rectangle(158, 4, 13, 13);
			btnDelete.Location = new System.Drawing.Point(175, 2);
		}

		/// <summary>
		/// This function is used to hide the left or right side data indicator.
		/// This is required because task force doesn't use these icons and instead
		/// opt for TFL and TFR labeling.  This was not done as a Resource Method because it
		/// is only declared in one view : <see cref="RealTimeCaptureView"/>.
		/// </summary>
		/// <param name="side"></param>
		public void HideDataIndicatorForSide( Side side )
		{
			// The indicator is removed from Controls, not hidden, so it is not re-added by later
			// visibility changes; it stays owned but unparented.
			if( side == Side.Left )
				this.Controls.Remove( picLeftDataIndicator );
			else if( side == Side.Right )
				this.Controls.Remove( picRightDataIndicator );
		}

		/// <summary>
		/// Gets or sets whether or not the represented data is visible.
		/// </summary>
		public bool CurveVisible
		{
			get
			{
				return _RealTimeCaptureCompositeData.CurveVisible;
			}
			set
			{
				// Setting this goes through the data object, and the checkbox follows only through
				// the CaptureVisibilityChanged event.
				_RealTimeCaptureCompositeData.CurveVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets the text in the label that describes the curve
		/// </summary>
		public string CurveLabel
		{
			get
			{
				return _RealTimeCaptureCompositeData.Label;
			}
			set
			{
				_RealTimeCaptureCompositeData.Label = value;
			}
		}

		/// <summary>
		/// Gets the Curve ID from the captured data.
		/// </summary>
		public Guid CurveID
		{
			get
			{
				return _RealTimeCaptureCompositeData.ID;
			}
		}

		/// <summary>
		/// Gets or sets the curve label border style.  This is primarily used for task force, when
		/// the text box looks off against the gray background of the water fall.  This
		/// was not done as a Resource Method because it is only declared in one view :
		/// <see cref="RealTimeCaptureView"/>.
		/// </summary>
		public BorderStyle CurveLabelBorderStyle
		{
			get
			{
				return txtLabel.BorderStyle;
			}
			set
			{
				txtLabel.BorderStyle = value;
			}
		}
    #endregion

    #region Events

    /// <summary>
    /// Raised only after a hover actually scrolled the parent panel, so listeners can resync
    /// anything tied to that scroll position.
    /// </summary>
    public event EventHandler PanelScrolled;

		#endregion

		#region Data

		private RealTimeCaptureCompositeData _RealTimeCaptureCompositeData = null;

		#endregion
	}
}
