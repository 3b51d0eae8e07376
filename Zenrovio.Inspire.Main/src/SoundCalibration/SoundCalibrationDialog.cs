/*
 * Runs a modal speaker-calibration dialog. Its button labels, enabled states, help text and
 * speaker images all come from the shared SoundCalibrationState instance. The constructor
 * validates the sound card and speaker setup, then decides between live and simulation mode. Live
 * mode needs a real-time manager and a SoundView-capable instrument; there, live hearing-aid input
 * levels drive the thermometer. Every button click stops the pink noise, checks for an instrument
 * swap and for 100% volumes, advances the state, then calls Refresh, which redraws and replays
 * noise for the current speaker. Real-time streaming starts in OnShown and stops in OnClosing,
 * which also releases the state instance and restores the previous sound environment.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using System.Diagnostics;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.SoundCalibration
{
	public class SoundCalibrationDialog : DialogBase
	{
		#region Properties

		/// <summary>
		/// Stays null in simulation mode. It is set only when a manager is passed in and at least
		/// one side supports SoundView, and the null checks elsewhere use it to decide whether
		/// streaming is started, stopped or unsubscribed.
		/// </summary>
		private RealTimeManager _realTimeManager;
		private FittingModel _fittingState;
		/// <summary>
		/// Assigned only in live mode. For Binaural, StartRealTimeForSoundCalibration narrows it to
		/// Left, Right or None, and StopRealTime and both instrument event handlers compare against
		/// that narrowed value.
		/// </summary>
		private Side _activeSide;
		/// <summary>
		/// Collects the sides whose connected instrument's definition supports SoundView; starts
		/// empty.
		/// </summary>
		private SideHelper _soundViewSupportedSide;

		private static Font _legendFont = new Font("Arial", 10);
		private static Font _scaleFont = new Font("Arial", 8);

		private ICommunicationsServiceProvider CommServices
		{
			get
			{
				return Controller.CommServices;
			}
		}
		#endregion

		#region Constructors

		public SoundCalibrationDialog(RealTimeManager realTimeManager, FittingModel fittingState, Side activeSide)
		{
			BackColor = ColorTheme.GetColor(ThemeColor.FormBackground);


			// Playback in the shared media player is stopped, whether it is playing or paused,
			// before any calibration noise can start.
			if (MediaPlayer.MediaPlayerManager.Instance.IsPlayingOrPaused)
			{
				MediaPlayer.MediaPlayerManager.Instance.Stop();
			}
			if (!MediaPlayer.VolumeController.IsSoundCardValid)
			{
				SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.SoundCalibration_InvalidSoundCard), UITranslator.GetString(InspireStringKeys.SoundCalibration_ErrorTitle), MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
				// Throwing from the constructor gives the caller no dialog; the user has already
				// seen the error box.
				throw new CancelException();
			}

			// State was taken from SoundCalibrationState.Instance by its field initializer before
			// this body runs. The speaker setup check below reads it only after this
			// initialization.
			State.Initialize(realTimeManager);
			_fittingState = fittingState;
			// A setup value of -1 is rejected together with NoSpeakers.
			if (State.CurrentSpeakerSetup == SpeakerSetup.NoSpeakers || (int)State.CurrentSpeakerSetup == -1)
			{
				SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.SoundCalibraration_Invalid_configuration_error), UITranslator.GetString(InspireStringKeys.SoundCalibration_ErrorTitle), MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
				throw new CancelException();
			}
			// The static flag is set after the checks that may throw, so it stays false if
			// construction is cancelled.
			_isActive = true;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Paints the white, bordered background behind the speaker images.
			panelSpeakers.Paint += panelSpeakers_Paint;
			_soundViewSupportedSide = new SideHelper();
			// Visits each single side covered by activeSide. Sides with no instrument, or without
			// SoundView support, are left out and get no connection-change handler.
			foreach (Side side in new SideHelper(activeSide).SingleSideIterator)
			{
				FittingInstrument instrument = fittingState.FittingDataManager.GetInstrument(side);

				if (instrument.Instrument != null && instrument.Instrument.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.SoundView))
				{
					_soundViewSupportedSide.Add(side);
					instrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
				}
			}

			// Simulation mode leaves _realTimeManager and _activeSide unset, so OnShown starts no
			// streaming and StopRealTime skips the stream stop.
			if (realTimeManager == null || _soundViewSupportedSide.Side == Side.None)
			{
				// simulation mode...
				thermometer.Enabled = false;
			}
			else
			{
				_realTimeManager = realTimeManager;
				_activeSide = activeSide;
				_realTimeManager.RealTimeDataAvailable += new RealTimeManager.RealTimeDataAvailableHandler(_realTimeManager_RealTimeDataAvailable);

				foreach (Side side in new SideHelper(activeSide).SingleSideIterator)
				{
					fittingState.FittingDataManager.CommServices.GetInterface<IFittingServices>().InstrumentTransitionWhileInFittingEvent += CommunicationsMgr_InstrumentTransitionWhileInFittingEvent;
				}
				thermometer.Enabled = true;
			}

			// Any running counseling-tool playback is stopped before calibration begins.
			if (AppController.Instance.ActiveController is InspireCounselingToolsController)
			{
				(AppController.Instance.ActiveController as InspireCounselingToolsController).StopAll();
			}
			InitializeForm();
			// Fills the help text, button labels and speaker images from the freshly initialized
			// state.
			Refresh();
		}

		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}

			base.Dispose(disposing);
		}
        
		/// <summary>
		/// Set only by HandleInstrumentChanged, so a forced close skips the "calibration not
		/// complete" confirmation in OnClosing.
		/// </summary>
		bool _forceClose = false;

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Streaming starts only once the form is visible, and only in live mode.
			if (_realTimeManager != null)
			{
				StartRealTimeForSoundCalibration();
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Noise stops even if the close is then cancelled.
			StopPinkNoise();

			if (!State.IsCalibrationComplete && !_forceClose)
			{
				string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.SoundCalibration_AUDIOGnosticDeskSeriesCalibrationNotComplete), UITranslator.GetString(InspireStringKeys.InspireHTMLHelpMessages_MessageTitle), MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Exclamation);
				if (result == CustomMessageBoxResult.Cancel)
				{
					e.Cancel = true;
					// Refresh restarts the noise stopped above if the state still marks the
					// current speaker as playing.
					Refresh();
					return;
				}
			}
			if (_realTimeManager != null)
			{
				// Removing a newly created delegate works because delegates compare equal by
				// target and method.
				_realTimeManager.RealTimeDataAvailable -= new RealTimeManager.RealTimeDataAvailableHandler(_realTimeManager_RealTimeDataAvailable);
			}
			// Also runs in simulation mode, where it restores time constants for whatever
			// _activeSide holds; any failure there is logged, not thrown.
			StopRealTime();
			_isActive = false;


			// The shared state instance is released only after its last use by this dialog in
			// OnClosing.
			SoundCalibrationState.ReleaseInstance();

			SoundEnvironmentManager.Instance.RestoreLastSoundEnvironment();
			webBrowserHelpMessage.Navigating -= webBrowserHelpMessage_Navigating;
			base.OnClosing(e);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panelSpeakers;
		private System.Windows.Forms.Panel panelThermometer;
		private GridLayout layoutMaster;
		private LayoutControl masterContainer;
		private RoundButton btnStartOrPauseCalibration;
		private RoundButton btnSpeakerVolumeCalibrated;
		private RoundButton btnCancel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lbldBSPL;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel lblTooQuiet;
		private Zenrovio.Shared.Controls.Widgets.Thermometer thermometer;

		private System.Windows.Forms.PictureBox pictureBoxFrontLeftSpeaker;
		private System.Windows.Forms.PictureBox pictureBoxFrontRightSpeaker;
		private System.Windows.Forms.PictureBox pictureBoxCenterSpeaker;
		private System.Windows.Forms.PictureBox pictureBoxRearLeftSpeaker;
		private System.Windows.Forms.PictureBox pictureBoxRearRightSpeaker;
		private System.Windows.Forms.PictureBox pictureBoxCouch;
		/// <summary>
		/// Gap in pixels between the speaker panel edges and the corner speaker images.
		/// </summary>
		private const int _speakerPanelImagePad = 8;
		private Zenrovio.Inspire.Controls.General.WebBrowser webBrowserHelpMessage;

		/// <summary>
		/// Builds a three-row master grid: help browser, center pane (speaker panel plus
		/// thermometer panel) and a four-column button row. Positions are computed from the 440x300
		/// speaker panel. The center speaker sits at x = 440/2 - 28 = 192, and the couch at (220 -
		/// 68, 150 - 37) = (152, 113). The thermometer fills 300 - (25 + 25) = 250 pixels between
		/// the two labels. It spans 60 to 90 dB, with a diamond target marker at 70.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnStartOrPauseCalibration = new Zenrovio.Shared.Controls.Widgets.RoundButton();
			this.btnSpeakerVolumeCalibrated = new Zenrovio.Shared.Controls.Widgets.RoundButton();
			this.btnCancel = new Zenrovio.Shared.Controls.Widgets.RoundButton();
			this.thermometer = new Zenrovio.Shared.Controls.Widgets.Thermometer();

			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(728, 517);
			this.Name = "SoundCalibrationDialog";

			this.layoutMaster = new GridLayout(3, 1);
			this.layoutMaster.TableStyle.TopPadding = 20;
			this.layoutMaster.TableStyle.LeftPadding = 20;
			this.layoutMaster.TableStyle.RightPadding = 20;
			this.layoutMaster.TableStyle.BottomPadding = 20;
			this.layoutMaster.TableStyle.VerticalCellSpacing = 20;
			this.masterContainer = new LayoutControl(this.layoutMaster);
			this.masterContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.masterContainer.BackColor = Color.Transparent;
			this.Controls.Add(this.masterContainer);

			using (new LayoutSentry(this.masterContainer))
			{
				webBrowserHelpMessage = new Zenrovio.Inspire.Controls.General.WebBrowser();
				webBrowserHelpMessage.Height = 120;
				webBrowserHelpMessage.BackColor = ColorTheme.GetColor(ThemeColor.TextBackground);
				webBrowserHelpMessage.Location = new System.Drawing.Point(2, 2);
				webBrowserHelpMessage.Name = "webBrowserHelpMessage";
				webBrowserHelpMessage.Navigating += webBrowserHelpMessage_Navigating;

				this.layoutMaster.SetCellStyle(this.webBrowserHelpMessage, GridLayout.HAlign.Left, GridLayout.VAlign.Middle);
				this.masterContainer.Controls.Add(this.webBrowserHelpMessage);

				GridLayout glCenter = new GridLayout(1, 3);
				glCenter.AutoSize = true;
				LayoutControl centerPane = new LayoutControl(glCenter);
				centerPane.BackColor = Color.Transparent;

				using (new LayoutSentry(centerPane))
				{
					this.panelSpeakers = new DoubleBufferedPanel();
					this.panelSpeakers.SuspendLayout();
					this.panelSpeakers.BackColor = Color.Transparent;
					this.panelSpeakers.Size = new System.Drawing.Size(440, 300);
					this.panelSpeakers.Name = "panelSpeakers";
					this.panelSpeakers.TabIndex = 0;

					this.pictureBoxFrontLeftSpeaker = new System.Windows.Forms.PictureBox();
					this.pictureBoxFrontRightSpeaker = new System.Windows.Forms.PictureBox();
					this.pictureBoxCenterSpeaker = new System.Windows.Forms.PictureBox();
					this.pictureBoxRearLeftSpeaker = new System.Windows.Forms.PictureBox();
					this.pictureBoxRearRightSpeaker = new System.Windows.Forms.PictureBox();
					this.pictureBoxCouch = new System.Windows.Forms.PictureBox();

					// pictureBoxFrontLeftSpeaker
					// 
					this.pictureBoxFrontLeftSpeaker.BackColor = Color.Transparent;
					this.pictureBoxFrontLeftSpeaker.Name = "pictureBoxFrontLeftSpeaker";
					this.pictureBoxFrontLeftSpeaker.Size = new System.Drawing.Size(48, 50);
					this.pictureBoxFrontLeftSpeaker.Location = new System.Drawing.Point(_speakerPanelImagePad, _speakerPanelImagePad);
					this.pictureBoxFrontLeftSpeaker.TabIndex = 0;
					this.pictureBoxFrontLeftSpeaker.TabStop = false;

					// pictureBoxCenterSpeaker
					// 
					this.pictureBoxCenterSpeaker.BackColor = Color.Transparent;
					this.pictureBoxCenterSpeaker.Name = "pictureBoxCenterSpeaker";
					this.pictureBoxCenterSpeaker.Size = new System.Drawing.Size(64, 50);
					this.pictureBoxCenterSpeaker.Location = new System.Drawing.Point((panelSpeakers.Width / 2) - 28, _speakerPanelImagePad);
					this.pictureBoxCenterSpeaker.TabIndex = 1;
					this.pictureBoxCenterSpeaker.TabStop = false;

					// pictureBoxFrontRightSpeaker
					// 
					this.pictureBoxFrontRightSpeaker.BackColor = Color.Transparent;
					this.pictureBoxFrontRightSpeaker.Name = "pictureBoxFrontRightSpeaker";
					this.pictureBoxFrontRightSpeaker.Size = new System.Drawing.Size(48, 50);
					this.pictureBoxFrontRightSpeaker.Location = new System.Drawing.Point(panelSpeakers.Width - (pictureBoxFrontRightSpeaker.Width + _speakerPanelImagePad), _speakerPanelImagePad);
					this.pictureBoxFrontRightSpeaker.TabIndex = 2;
					this.pictureBoxFrontRightSpeaker.TabStop = false;

					// pictureBoxRearLeftSpeaker
					// 
					this.pictureBoxRearLeftSpeaker.BackColor = Color.Transparent;
					this.pictureBoxRearLeftSpeaker.Name = "pictureBoxRearLeftSpeaker";
					this.pictureBoxRearLeftSpeaker.Size = new System.Drawing.Size(48, 50);
					this.pictureBoxRearLeftSpeaker.Location = new System.Drawing.Point(_speakerPanelImagePad, panelSpeakers.Height - (this.pictureBoxRearLeftSpeaker.Height + _speakerPanelImagePad));
					this.pictureBoxRearLeftSpeaker.TabIndex = 3;
					this.pictureBoxRearLeftSpeaker.TabStop = false;

					// pictureBoxRearRightSpeaker
					// 
					this.pictureBoxRearRightSpeaker.BackColor = Color.Transparent;
					this.pictureBoxRearRightSpeaker.Name = "pictureBoxRearRightSpeaker";
					this.pictureBoxRearRightSpeaker.Size = new System.Drawing.Size(48, 50);
					this.pictureBoxRearRightSpeaker.Location = new System.Drawing.Point(panelSpeakers.Width - (pictureBoxFrontRightSpeaker.Width + _speakerPanelImagePad), panelSpeakers.Height - (this.pictureBoxRearRightSpeaker.Height + _speakerPanelImagePad));
					this.pictureBoxRearRightSpeaker.TabIndex = 4;
					this.pictureBoxRearRightSpeaker.TabStop = false;

					// pictureBoxCouch
					// 
					this.pictureBoxCouch.BackColor = Color.Transparent;
					this.pictureBoxCouch.Name = "pictureBoxCouch";
					this.pictureBoxCouch.Size = new System.Drawing.Size(136, 74);
					this.pictureBoxCouch.Location = new System.Drawing.Point((panelSpeakers.Width / 2) - (this.pictureBoxCouch.Width / 2), (panelSpeakers.Height / 2) - (this.pictureBoxCouch.Height / 2));
					this.pictureBoxCouch.TabIndex = 5;
					this.pictureBoxCouch.TabStop = false;

					panelSpeakers.Controls.Add(this.pictureBoxCouch);
					panelSpeakers.Controls.Add(this.pictureBoxRearRightSpeaker);
					panelSpeakers.Controls.Add(this.pictureBoxRearLeftSpeaker);
					panelSpeakers.Controls.Add(this.pictureBoxFrontRightSpeaker);
					panelSpeakers.Controls.Add(this.pictureBoxFrontLeftSpeaker);
					panelSpeakers.Controls.Add(this.pictureBoxCenterSpeaker);

					centerPane.Controls.Add(this.panelSpeakers);

					this.panelThermometer = new DoubleBufferedPanel();
					this.panelThermometer.SuspendLayout();
					this.panelThermometer.Size = new System.Drawing.Size(200, 300);
					this.panelThermometer.BackColor = Color.Transparent;
					this.panelThermometer.Name = "panelThermometer";

					centerPane.Controls.Add(this.panelThermometer);

					this.lblTooQuiet = new AntiAliasLabel();
					lblTooQuiet.Size = new Size(this.panelThermometer.Width, 25);
					this.lblTooQuiet.Left = this.panelThermometer.Left;
					this.lblTooQuiet.Top = this.panelThermometer.Top;
					lblTooQuiet.TextAlign = ContentAlignment.MiddleCenter;
					lblTooQuiet.BackColor = Color.Transparent;
					panelThermometer.Controls.Add(this.lblTooQuiet);

					this.lbldBSPL = new AntiAliasLabel();
					lbldBSPL.Size = new Size(this.panelThermometer.Width, 25);
					this.lbldBSPL.Left = this.panelThermometer.Left;
					this.lbldBSPL.Top = this.panelThermometer.Height - this.lblTooQuiet.Height;
					lbldBSPL.TextAlign = ContentAlignment.MiddleCenter;
					lbldBSPL.BackColor = Color.Transparent;
					panelThermometer.Controls.Add(this.lbldBSPL);

					thermometer.Top = this.lblTooQuiet.Bottom;
					thermometer.Left = this.panelThermometer.Left;
					thermometer.Width = this.panelThermometer.Width;
					thermometer.Height = this.panelThermometer.Height - (this.lblTooQuiet.Height + this.lbldBSPL.Height);
					thermometer.CenterBarWidth = 16;
					thermometer.MarkerAreaWidth = 12;
					thermometer.LegendAreaHeight = 50;
					thermometer.CenterThermometerHorizontally = true;
					thermometer.CenterBarBackColor = _centerBarBackColor;
					thermometer.CenterBarHighlightedRangeColor = _centerBarHighlightedRangeColorNotInRange;
					thermometer.EndCapHeight = 7;
					thermometer.CenterBarMargin = 3;
					thermometer.CenterBarMarginLeftColor = _centerBarMarginLeftColor;
					thermometer.CenterBarMarginRightColor = _centerBarMarginRightColor;
					thermometer.ScaleAreaWidth = 25;
					thermometer.ScaleTickMarkLength = 5;
					thermometer.ScaleColor = Color.Black;
					string[] arScaleValues = new string[] { "60", "65", "70", "75", "80", "85", "90" };
					thermometer.ScaleValues = arScaleValues;
					thermometer.ScaleFont = _scaleFont;
					thermometer.BackColor = Color.Transparent;

					_soundCalibrationMarkers = new MarkerItem(Zenrovio.Shared.Controls.Widgets.MarkerShape.Diamond, Color.Black, 70, UITranslator.GetString(InspireStringKeys.Common_TargetTags));
					this.thermometer.MarkerList.Add(0, _soundCalibrationMarkers);

					this.thermometer.Maximum = 0;

					this.thermometer.DisplayMinimumAtTop = false;
					this.thermometer.Minimum = 60;
					this.thermometer.Maximum = 90;
					this.thermometer.LowerValue = 0;
					this.thermometer.UpperValue = 0;

					this.panelThermometer.Controls.Add(this.thermometer);
					this.panelThermometer.ResumeLayout();

					this.panelSpeakers.ResumeLayout();
				}
				this.masterContainer.Controls.Add(centerPane);

				GridLayout gl = new GridLayout(1, 4, GridLayout.LayoutStyle.EqualSize, GridLayout.LayoutStyle.EqualSize);
				gl.TableStyle.HorizontalCellSpacing = 5;

				LayoutControl bottomControls = new LayoutControl(gl);

				using (new LayoutSentry(bottomControls))
				{
					// 
					// Field: btnStartOrPauseCalibration
					//
					this.btnStartOrPauseCalibration.Size = new System.Drawing.Size(135, 25);
					this.btnStartOrPauseCalibration.Click += new EventHandler(btnStartOrPauseCalibration_Click);
					ThemeManager.Instance.ApplyTheme(this.btnStartOrPauseCalibration, RoundButtonTheme.ButtonPanel);

					bottomControls.Controls.Add(this.btnStartOrPauseCalibration);

					// 
					// Field: btnSpeakerVolumeCalibrated
					// 
					this.btnSpeakerVolumeCalibrated.Size = new System.Drawing.Size(210, 25);
					this.btnSpeakerVolumeCalibrated.Click += new EventHandler(btnSpeakerVolumeCalibrated_Click);
					ThemeManager.Instance.ApplyTheme(this.btnSpeakerVolumeCalibrated, RoundButtonTheme.ButtonPanel);

					bottomControls.Controls.Add(this.btnSpeakerVolumeCalibrated);


					// 
					// Field: btnCancel
					// 
					this.btnCancel.Size = new System.Drawing.Size(85, 25);
					this.btnCancel.Click += new EventHandler(btnCancel_Click);
					ThemeManager.Instance.ApplyTheme(this.btnCancel, RoundButtonTheme.ButtonPanel);

					gl.SetColumnResizeMode(3, GridLayout.ResizeMode.PreferredSize);
					gl.SetCellStyle(this.btnCancel, GridLayout.HAlign.Right, GridLayout.VAlign.Bottom);
					bottomControls.Controls.Add(this.btnCancel);

					bottomControls.Height = gl.MinimumLayoutSize.Height;
					layoutMaster.SetCellStyle(bottomControls, GridLayout.HAlign.Left, GridLayout.VAlign.Bottom);
				}
				this.masterContainer.Controls.Add(bottomControls);
			}

			this.pictureBoxCouch.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.Couch);
		}

		/// <summary>
		/// Any navigation in the embedded browser is cancelled and replaced by the calibration help
		/// window, so links never load inside the dialog.
		/// </summary>
		private void webBrowserHelpMessage_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
		{
			InspireHelp.DisplayCalibrationHelp(this);
			e.Cancel = true;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Updates the label, bar colour and reading from each live input level in dB SPL.
		/// </summary>
		protected void _realTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
		{
			double dBSPL = e.Data.InputLevelInDbSpl;

			// Identical consecutive readings skip the UI update. The field starts as NaN, and NaN
			// equals nothing, so the first reading always passes.
			if (_previousHearingAiddBSPL == dBSPL)
			{
				return;
			}

			_previousHearingAiddBSPL = dBSPL;

			// Readings from 69 to 71 inclusive count as OK. For example, 68.6 is "not loud enough"
			// in red, while 70.4 turns the bar green and shows "70 dB" through F0 rounding.
			if (dBSPL < _minimumAcceptableRangedbSPL)
			{
				lblTooQuiet.Text = UITranslator.GetString(InspireStringKeys.InspireHTMLHelpMessages_NotLoudEnough);
				thermometer.CenterBarHighlightedRangeColor = _centerBarHighlightedRangeColorNotInRange;
			}
			else if (dBSPL > _maximumAcceptableRangedbSPL)
			{
				lblTooQuiet.Text = UITranslator.GetString(InspireStringKeys.InspireHTMLHelpMessages_TooLoud);
				thermometer.CenterBarHighlightedRangeColor = _centerBarHighlightedRangeColorNotInRange;
			}
			else
			{
				lblTooQuiet.Text = UITranslator.GetString(InspireStringKeys.SoundCalibration_SettingsOk);
				thermometer.CenterBarHighlightedRangeColor = _centerBarHighlightedRangeColorInRange;
			}

			thermometer.UpperValue = dBSPL;
			lbldBSPL.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:F0} dB", dBSPL);
		}

		#endregion

		ArrayList speakerPositions = new ArrayList(5);
		SoundCalibrationState State = SoundCalibrationState.Instance;

		#region private Functions

		/// <summary>
		/// Switches the aid to fast time constants for _activeSide before streaming. Exceptions are
		/// logged and swallowed so the dialog stays open.
		/// </summary>
		private void StartRealTimeForSoundCalibration()
		{
			try
			{

				CommServices.GetInterface<ITimeConstantsServices>().SetAidToFastTimeConstants(_activeSide);

				switch (_activeSide)
				{
					case Side.Left:
					case Side.Right:

						if (!_fittingState.IsSideSimulated(_activeSide) && _soundViewSupportedSide.IsSideIncluded(_activeSide))
						{
							_realTimeManager.StartRealTimeForSoundCalibration(_activeSide);
						}

						break;

					// Left is preferred when it is live and supports SoundView; otherwise Right is
					// tried. If neither qualifies, _activeSide becomes None and nothing streams.
					case Side.Binaural:

						if (!_fittingState.IsSideSimulated(Side.Left) && _soundViewSupportedSide.IsSideIncluded(Side.Left))
						{
							_activeSide = Side.Left;
							_realTimeManager.StartRealTimeForSoundCalibration(Side.Left);
						}
						else
						{
							if (!_fittingState.IsSideSimulated(Side.Right) && _soundViewSupportedSide.IsSideIncluded(Side.Right))
							{
								_activeSide = Side.Right;
								_realTimeManager.StartRealTimeForSoundCalibration(Side.Right);
							}
							else
							{
								_activeSide = Side.None;
							}
						}
						break;
				}
			}
			catch (Exception eCause)
			{
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error("Eating exception, probably because of a sync write during time constant set");
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error(eCause.Message);
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error(eCause.StackTrace);
			}
		}

		/// <summary>
		/// A Binaural value still present here stops the Left stream.
		/// </summary>
		private void StopRealTime()
		{
			if (_realTimeManager != null)
			{
				switch (_activeSide)
				{
					case Side.Left:
					case Side.Binaural:
						_realTimeManager.StopRealTimeForSoundCalibration(Side.Left);
						break;

					case Side.Right:
						_realTimeManager.StopRealTimeForSoundCalibration(Side.Right);
						break;
				}
			}

			try
			{
				CommServices.GetInterface<ITimeConstantsServices>().RestoreAidToOriginalTimeConstants(_activeSide);
			}
			catch (Exception eCause)
			{
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error("Eating exception, probably because of a sync write during time constant set");
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error(eCause.Message);
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error(eCause.StackTrace);
			}
		}

		/// <summary>
		/// Makes the dialog fixed-size, with no minimize or maximize box and no taskbar entry.
		/// </summary>
		private void InitializeForm()
		{
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			this.Icon = null;
			this.Text = UITranslator.GetString(InspireStringKeys.SoundCalibrationDialogTitle);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
		}

		/// <summary>
		/// The listener is placed by the enum member's name. Stopping first ensures only the
		/// requested speaker's event is active.
		/// </summary>
		private void PlayPinkNoise(SpeakerPosition speakerPosition)
		{
			SoundEnvironmentManager.Instance.SoundCalibrationEnvironment.Set3DListenerPosition(Enum.GetName(typeof(SpeakerPosition), speakerPosition));

			SoundEnvironmentManager.Instance.SoundCalibrationEnvironment.Stop();
			SoundEnvironmentManager.Instance.SoundCalibrationEnvironment.SetIsActive(GetEventNameForSpeakerPosition(speakerPosition), true);
		}

		/// <summary>
		/// Maps each position to its sound event name; unlisted positions fall back to the generic
		/// pink noise event.
		/// </summary>
		private string GetEventNameForSpeakerPosition(SpeakerPosition speakerPosition)
		{
			switch (speakerPosition)
			{
				case SpeakerPosition.Center:
					return "CalibrationPinkNoiseCenter";
				case SpeakerPosition.FrontLeft:
					return "CalibrationPinkNoiseFrontLeft";
				case SpeakerPosition.FrontRight:
					return "CalibrationPinkNoiseFrontRight";
				case SpeakerPosition.RearLeft:
					return "CalibrationPinkNoiseRearLeft";
				case SpeakerPosition.RearRight:
					return "CalibrationPinkNoiseRearRight";
				case SpeakerPosition.StereoLeft:
					return "CalibrationPinkNoiseStereoLeft";
				case SpeakerPosition.StereoRight:
					return "CalibrationPinkNoiseStereoRight";
				default:
					return "CalibrationPinkNoise";
			}
		}

		private void StopPinkNoise()
		{
			SoundEnvironmentManager.Instance.SoundCalibrationEnvironment.Stop();
		}

		/// <summary>
		/// Hides Control.Refresh and redraws everything from State. A 5.1 setup updates all five
		/// speaker images, Stereo only the front pair, and other setups leave the images unchanged.
		/// Noise replays whenever the state marks the current speaker as playing.
		/// </summary>
		private void Refresh()
		{

			webBrowserHelpMessage.HTML = "<HTML><BODY><DIV style=\"color:#000000; font-family:'Verdana'; font-size:9pt\">" + State.CurrentHelpText + "</DIV></BODY></HTML>";

			webBrowserHelpMessage.BackColor = Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(ThemeColor.FormBackground);
			this.btnStartOrPauseCalibration.Text = State.GetButtonText(CalibrationButton.ToggleAction);
			this.btnSpeakerVolumeCalibrated.Text = State.GetButtonText(CalibrationButton.Forward);
			this.btnCancel.Text = State.GetButtonText(CalibrationButton.Cancel);

			this.btnStartOrPauseCalibration.Enabled = State.IsButtonEnabled(CalibrationButton.ToggleAction);
			this.btnSpeakerVolumeCalibrated.Enabled = State.IsButtonEnabled(CalibrationButton.Forward);
			this.btnCancel.Enabled = State.IsButtonEnabled(CalibrationButton.Cancel);

			if (State.CurrentSpeakerSetup == SpeakerSetup.FiveOne)
			{
				this.pictureBoxRearLeftSpeaker.Image = State.GetSpeakerImage(SpeakerPosition.RearLeft);
				this.pictureBoxRearRightSpeaker.Image = State.GetSpeakerImage(SpeakerPosition.RearRight);
				this.pictureBoxCenterSpeaker.Image = State.GetSpeakerImage(SpeakerPosition.Center);
				this.pictureBoxFrontLeftSpeaker.Image = State.GetSpeakerImage(SpeakerPosition.FrontLeft);
				this.pictureBoxFrontRightSpeaker.Image = State.GetSpeakerImage(SpeakerPosition.FrontRight);
			}
			else if (State.CurrentSpeakerSetup == SpeakerSetup.Stereo)
			{
				this.pictureBoxFrontLeftSpeaker.Image = State.GetSpeakerImage(SpeakerPosition.FrontLeft);
				this.pictureBoxFrontRightSpeaker.Image = State.GetSpeakerImage(SpeakerPosition.FrontRight);
			}
			if (State.IsCurrentSpeakerPlaying)
			{
				PlayPinkNoise(State.CurrentSpeaker);
			}

			base.Refresh();

		}

		/// <summary>
		/// Returns true only when both master and app volume read exactly 100. In the
		/// ComplianceAndHeadroom stage, answering OK sets both to 100 and lets the click proceed.
		/// In other stages, the state is re-initialized and the dialog refreshed whatever the
		/// answer, and the click is stopped.
		/// </summary>
		private bool CheckVolumes()
		{
			bool failureCase = false;
			if (MediaPlayer.VolumeController.Instance.GetMasterVolume() != 100)
			{
				failureCase = true;
			}
			else if (MediaPlayer.VolumeController.Instance.GetAppVolume() != 100)
			{
				failureCase = true;
			}

			if (failureCase == false)
			{
				return true;
			}
			if (State.CurrentStage == CalibrationStage.ComplianceAndHeadroom)
			{
				string result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.SoundCalibration_VolumeNotSet), UITranslator.GetString(InspireStringKeys.SoundCalibration_VolumeNotSetTitle), MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Exclamation);
				if (result == CustomMessageBoxResult.OK)
				{
					MediaPlayer.VolumeController.Instance.SetAppVolume(100);
					MediaPlayer.VolumeController.Instance.SetMasterVolume(100);
					return true;
				}
			}
			else
			{

				string sMessage = UITranslator.GetString(InspireStringKeys.GainCalibrationDialog_VolumesReset) + "\r\n\r\n" + UITranslator.GetString(InspireStringKeys.SoundCalibration_VolumeNotSet);

				string result = SimpleCustomWpfMessageBox.Show(sMessage, UITranslator.GetString(InspireStringKeys.SoundCalibration_VolumeNotSetTitle), MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Exclamation);
				if (result == UITranslator.GetString(InspireStringKeys.OneButtonDialog_OKButton))
				{
					MediaPlayer.VolumeController.Instance.SetAppVolume(100);
					MediaPlayer.VolumeController.Instance.SetMasterVolume(100);
				}
				State.Initialize(_realTimeManager);
				this.Refresh();
			}
			return false;
		}

		/// <summary>
		/// Once the transition handler has flagged a swap, it shows a message naming the right ear
		/// for Right and the left ear otherwise. It then forces a close and returns true so the
		/// click handler stops.
		/// </summary>
		private bool HandleInstrumentChanged()
		{
			if (_hasInstrumentChanged == false)
			{
				return false;
			}
			string ear;

			if (_activeSide == Side.Right)
			{
				ear = UITranslator.GetString(InspireStringKeys.SoundCalibration_PleaseWaitRightInstrumentEar);
			}
			else
			{
				ear = UITranslator.GetString(InspireStringKeys.SoundCalibration_PleaseWaitLeftInstrumentEar);
			}
			SimpleCustomWpfMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SoundCalibration_PleaseWait_IntrumentChanged_Calibration), ear), UITranslator.GetString(InspireStringKeys.SoundCalibration_InstrumentChangedStop), MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
			_forceClose = true;
			Close();
			return true;
		}

		/// <summary>
		/// The order matters: noise stops, instrument swap and volume checks may abort, then the
		/// state advances and Refresh replays noise if needed.
		/// </summary>
		private void btnStartOrPauseCalibration_Click(object sender, EventArgs e)
		{
			StopPinkNoise();
			if (HandleInstrumentChanged())
			{
				return;
			}
			if (!CheckVolumes())
			{
				return;
			}
			State.ButtonClicked(CalibrationButton.ToggleAction);
			Refresh();
		}

		private void btnSpeakerVolumeCalibrated_Click(object sender, EventArgs e)
		{
			StopPinkNoise();
			if (HandleInstrumentChanged())
			{
				return;
			}

			if (!CheckVolumes())
			{
				return;
			}

			// In the Avoidance stage, only the "SV" answer moves forward. "CV", "NA" or closing
			// the box sends the state Back.
			if (State.CurrentStage == CalibrationStage.Avoidance)
			{
				string sEarSelectTitleText, sEarSelectText;

				if (_realTimeManager == null)
				{
					sEarSelectTitleText = UITranslator.GetString(InspireStringKeys.SoundCalibration_SimulatedHearingAidsButtonClickedMessage);
				}
				else
				{
					sEarSelectTitleText = UITranslator.GetString(InspireStringKeys.SoundCalibration_HearingAidsButtonClicked);
				}


				CustomMessageBoxButton[] messageButtons = new CustomMessageBoxButton[] { new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.SoundCalibration_ContinueToUse_UntillCalibration_Button), "CV"),  new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.SoundCalibration_NeverAskAgain_Button), "NA"), new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.Button_StopHearingAids), "SV") };
				CustomMessageBox custMessageDialog = new CustomMessageBox(sEarSelectTitleText, UITranslator.GetString(InspireStringKeys.SoundCalibration_AvoidSoundDistortion), messageButtons, CustomMessageBoxIcon.None);
				sEarSelectText = custMessageDialog.Show();

				if (sEarSelectText == "SV")
				{
					State.ButtonClicked(CalibrationButton.Forward);
				}
				else
				{
					State.ButtonClicked(CalibrationButton.Back);
				}
			}
			else
			{
				State.ButtonClicked(CalibrationButton.Forward);
			}

			// A completed calibration closes at once; OnClosing then skips its confirmation
			// because IsCalibrationComplete is true.
			if (State.IsCalibrationComplete)
			{
				Close();
				return;
			}
			Refresh();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}



		/// <summary>
		/// Fills the panel white with a 2-pixel light grey border on all four sides.
		/// </summary>
		private void panelSpeakers_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Control c = sender as Control;
			Rectangle rectCell = c.ClientRectangle;

			using (Pen pen = new Pen(Color.LightGray, 2))
			{
				using (SolidBrush backBrush = new SolidBrush(Color.White))
				{
					CommonDrawingFunctions.DrawBorderAndFillControl(c, e.Graphics, backBrush, pen, 2, 2, 2, 2, true, true, true, true);
				}
			}
		}

		/// <summary>
		/// Only ever set to true in this dialog, so after a swap the next button click closes it.
		/// </summary>
		private bool _hasInstrumentChanged = false;
		private MarkerItem _soundCalibrationMarkers;
		/// <summary>
		/// The accepted band of 69 to 71 dB SPL brackets the 70 dB target marker.
		/// </summary>
		private double _minimumAcceptableRangedbSPL = 69;
		private double _maximumAcceptableRangedbSPL = 71;
		private Color _centerBarBackColor = Color.White;
		private Color _centerBarHighlightedRangeColorNotInRange = Color.Red;
		private Color _centerBarHighlightedRangeColorInRange = Color.Green;
		private Color _centerBarMarginLeftColor = Color.LightGray;
		private Color _centerBarMarginRightColor = Color.White;
		/// <summary>
		/// Static, so it is shared by all instances. It is true from a successful construction
		/// until a close that is not cancelled.
		/// </summary>
		private static bool _isActive = false;

		public static bool IsActive
		{
			get
			{
				return _isActive;
			}
		}

		/// <summary>
		/// Acts only for the active side, and only when the instrument can no longer communicate.
		/// It then shows the warning and resets the display to 0 dB.
		/// </summary>
		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			FittingInstrument instrument = sender as FittingInstrument;
			if (_activeSide != instrument.Side)
			{
				return;
			}
			if (instrument.CanCommunicateWithLiveInstrument)
			{
				return;
			}

			lblTooQuiet.Text = UITranslator.GetString(InspireStringKeys.InspireHTMLHelpMessages_InstrumentMayNotBeConnected);
			thermometer.CenterBarHighlightedRangeColor = _centerBarHighlightedRangeColorNotInRange;
			thermometer.UpperValue = 0;
			lbldBSPL.Text = "0 dB";
		}

		/// <summary>
		/// AboutToChange marks the swap for the next button click. FinishedChanging reapplies fast
		/// time constants to the replaced instrument on that side.
		/// </summary>
		private void CommunicationsMgr_InstrumentTransitionWhileInFittingEvent(InstrumentTransitionStateEventArgs e)
		{
			if (e.Side != _activeSide)
			{
				return;
			}
			if (e.TransitionState == InstrumentTransitionState.AboutToChange)
			{
				_hasInstrumentChanged = true;
			}
			else if (e.TransitionState == InstrumentTransitionState.FinishedChanging)
			{

				CommServices.GetInterface<ITimeConstantsServices>().SetAidToFastTimeConstants(e.Side);
			}
		}
		#endregion

		/// <summary>
		/// NaN start value guarantees the first real-time reading is displayed.
		/// </summary>
		private double _previousHearingAiddBSPL = double.NaN;
	}
}
