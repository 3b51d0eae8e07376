/*
 * A fitting panel that shows real-time capture, live input and display controls, and keeps their
 * enabled state in step with the fitting model and the real-time managers. Each Update call drops
 * the event subscriptions on the previous capture manager and presentation mediator, stores the
 * new ones, re-initializes the child widgets and subscribes again, so the handlers below always
 * act on the latest model. The capture buttons, wizard button and view combo are then re-evaluated
 * by those handlers whenever polling, pause, ignore or view-mode state changes. Update must run
 * before any button handler, because each one dereferences the stored manager or controller.
 * Dispose removes the same subscriptions.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.FittingPanels
{
    /// <summary>
    /// Represents a panel with the real time capture controls.
    /// </summary>
    public class SoundViewPanel : FittingPanel, IFittingPanelController
    {
        #region Fields
        /// <summary>
        /// Row height passed to CaptureCurvesPanel.Initialize for each capture entry.
        /// </summary>
        private const int SingleCapturePanelSize = 26;
        /// <summary>
        /// Per-row height of the display options panel; Update multiplies it by five rows.
        /// </summary>
        private const int SingleDisplayPanelSize = 23;
        /// <summary>
        /// Number of extra captures checked against the capture limit before a snapshot, an
        /// over-time capture or the wizard starts.
        /// </summary>
        private const int NumberCapturesInWizard = 1;
        /// <summary>
        /// Created in the constructor, after InitializeComponent has built the controls it attaches
        /// to.
        /// </summary>
        private readonly Zenrovio.Inspire.Controls.General.PFSToolTip toolTip;
        /// <summary>
        /// Replaced on every Update; the handlers below read it, so they depend on Update having
        /// run.
        /// </summary>
        private Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeCaptureManager _RealTimeCaptureManager;
        private InspireFittingController _FittingController;
        /// <summary>
        /// Recreated on every Update and disposed with the panel; it stays null until the first
        /// Update.
        /// </summary>
        private RealTimeInputGaugeController _RealTimeInputGaugeController;
        /// <summary>
        /// Backing field for Director, whose getter throws while this is null.
        /// </summary>
        private SoundViewPanelDirector _Director;
        private System.ComponentModel.IContainer components;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextPicker;
        private OutlineGroupBox groupDisplay;
        private OutlineGroupBox groupCaptures;
        private DoubleBufferedTableLayoutPanel tableLayoutMain;
        private RealTimeCaptureCurvesPanel CaptureCurvesPanel;
        private GraphicToggleButton btnCaptureOverTime;
        private GraphicButton btnCaptureSnapshot;
        private RealTimeDisplayOptionsPanel realTimeDisplayOptionsPanel;
        private DoubleBufferedTableLayoutPanel tableLayoutPanelDisplay;
        private ComboBox comboStyles;
        private ComboBox comboViews;
        private RealTimeViewListController realTimeViewListController;
        private RealTimeStyleListController realTimeStyleListController;
        private DoubleBufferedPanel panelDoubleBuffered1;
        private DoubleBufferedTableLayoutPanel tableLayoutPanelCenter;
        private GraphicButton buttonInfo;
        private GraphicButton buttonWizard;
        private DoubleBufferedTableLayoutPanel tableLayoutPanelCenterIcons;
        private RealTimeInputGaugePanel inputGaugePanel;
        private OutlineGroupBox groupInput;
        /// <summary>
        /// Created with the panel; buttonInfo is registered with it on each Update, and
        /// buttonInfo_Click shows it.
        /// </summary>
        private OutlinedGradientBalloonWrapper<SoundViewInfoBalloon> _InfoBalloonWrapper = new OutlinedGradientBalloonWrapper<SoundViewInfoBalloon>();
        #endregion

        /// <summary>
        /// Constructor for the <see cref="SoundViewPanel"/> class.
        /// </summary>
        public SoundViewPanel()
        {
            // Must run first, since the tool tips and calibration meters below use controls
            // created here.
            this.InitializeComponent();

            this.toolTip = Zenrovio.Inspire.Controls.General.PFSToolTip.CreateToolTip(this);
            this.toolTip.SetToolTip(this.btnCaptureSnapshot, UITranslator.GetString(InspireStringEnums.InspireStringKeys.askp_CaptureSnapshot));
            this.toolTip.SetToolTip(this.btnCaptureOverTime, UITranslator.GetString(InspireStringEnums.InspireStringKeys.askp_CaptureOverTime));
            this.toolTip.SetToolTip(this.comboStyles, UITranslator.GetString(InspireStringEnums.InspireStringKeys.inoutdisplay_View_Toolbar_Style));
            this.toolTip.SetToolTip(this.comboViews, UITranslator.GetString(InspireStringEnums.InspireStringKeys.inoutdisplay_View_Toolbar_View));
            this.toolTip.SetToolTip(this.buttonWizard, UITranslator.GetString(InspireStringEnums.InspireStringKeys.inoutdisplay_View_Toolbar_Wizard_Lock));
            SideHelper side = new SideHelper(Side.Both);
            // Visits each single side contained in Side.Both and sets up that side's calibration
            // meter.
            foreach (Side nextSide in side.SingleSideIterator)
            {
                string calibrationDisclaimer = UITranslator.GetString(InspireStringEnums.InspireStringKeys.askpptc_Input_calibration);
                CalibrationMeter meter = this.inputGaugePanel.GetCalibrationMeter(nextSide);
                meter.SetToolTip(this.toolTip, calibrationDisclaimer);
                // Copies the out-of-range colour into the in-range one, so the meter highlight
                // looks the same whether or not the level is in range.
                meter.HighlightColorInRange = meter.HighlightColorNotInRange;
            }
        }

        /// <summary>
        /// Disables the real time calibration meter for the given side,
        /// for cros transmitter gain modification
        /// </summary>
        /// <param name="side">Side must be L or R</param>
        public void HideCrosTransmitterSide(Side side)
        {
            // Hides the meter for this side and tells the capture curves panel which side is the
            // transmitter.
            this.inputGaugePanel.HideCalibrationMeter(side);
            this.CaptureCurvesPanel.CrosTransmitterSide = side;
        }

        #region Properties

        ///<summary>
        /// Sets whether real time updates should be enabled
        ///</summary>
        internal bool EnableRealTimeUpdates
        {
            // Forwards to the gauge controller, which is created in Update, so reading or writing
            // this before the first Update throws a NullReferenceException.
            get
            {
                return _RealTimeInputGaugeController.EnableRealTimeUpdates;
            }
            set
            {
                _RealTimeInputGaugeController.EnableRealTimeUpdates = value;
            }
        }
        #endregion

        #region MVC Updates

        /// <summary>
        /// Updates the panel after the controller has changed the model.
        /// </summary>
        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            // Because && binds tighter than ||, a current music memory on either instrument
            // disables the whole panel; the null checks skip a side with no current memory.
            if (state.LeftFittingInstrument.CurrentMemory != null && state.LeftFittingInstrument.CurrentMemory.IsMusicMECOMemory() ||
                state.RightFittingInstrument.CurrentMemory != null && state.RightFittingInstrument.CurrentMemory.IsMusicMECOMemory())
            {
                Enabled = false;
            }
            else
            {
                Enabled = true;
            }
            // Detaches from the previous capture manager before replacing it, so repeated Update
            // calls do not stack duplicate handlers on it.
            if (this._RealTimeCaptureManager != null)
            {
                this._RealTimeCaptureManager.CaptureOverTimeActiveChanged -= this.RealTimeCaptureManager_CaptureOverTimeActiveChanged;
                this._RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged -= this.RealTimeManager_RealTimeCurrentPollingChanged;
            }
            this._RealTimeCaptureManager = state.FittingDataManager.RealTimeCaptureManager;
            // Same detach step for the previous controller's mediator and display manager events.
            if (this._FittingController != null)
            {
                this._FittingController.RealTimePresentationMediator.AutoStartStopEnabledChanged -= this.RealTimePresentationMediator_AutoStartStopEnabledChanged;
                this._FittingController.RealTimePresentationMediator.RealTimeIgnoredChanged -= this.RealTimePresentationMediator_RealTimeIgnoredChanged;
                this._FittingController.RealTimePresentationMediator.RealTimeViewPausedChanged -= this.RealTimePresentationMediator_RealTimeViewPausedChanged;
                this._FittingController.RealTimePresentationMediator.RealTimeDisplayManager.SupportedViewModeChanged -= this.RealTimeDisplayManager_SupportedViewModeChanged;
            }
            this._FittingController = mainController;

            // call Initialize on all our UI widgets
            this.CaptureCurvesPanel.Initialize(_RealTimeCaptureManager, SingleCapturePanelSize, false, BorderStyle.None);
            // The panel height is derived from the height it reports as needed outside its list,
            // plus a fixed margin.
            this.CaptureCurvesPanel.Height = this.CaptureCurvesPanel.NonListRequiredHeight + 78;


            // Binds each combo box to the current display manager; the view list also receives the
            // model.
            this.realTimeViewListController.Initialize(state, _FittingController.RealTimePresentationMediator.RealTimeDisplayManager, this.comboViews);
            this.realTimeStyleListController.Initialize(_FittingController.RealTimePresentationMediator.RealTimeDisplayManager, this.comboStyles);
            this._RealTimeCaptureManager = state.FittingDataManager.RealTimeCaptureManager;
            this._RealTimeCaptureManager.CaptureOverTimeActiveChanged += this.RealTimeCaptureManager_CaptureOverTimeActiveChanged;
            this._RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged += this.RealTimeManager_RealTimeCurrentPollingChanged;
            this._FittingController.RealTimePresentationMediator.AutoStartStopEnabledChanged += this.RealTimePresentationMediator_AutoStartStopEnabledChanged;
            this._FittingController.RealTimePresentationMediator.RealTimeIgnoredChanged += this.RealTimePresentationMediator_RealTimeIgnoredChanged;
            this._FittingController.RealTimePresentationMediator.RealTimeViewPausedChanged += this.RealTimePresentationMediator_RealTimeViewPausedChanged;
            this._FittingController.RealTimePresentationMediator.RealTimeDisplayManager.SupportedViewModeChanged += this.RealTimeDisplayManager_SupportedViewModeChanged;

            // Needs both _RealTimeCaptureManager and _FittingController set, which is why it
            // follows the assignments and subscriptions above.
            this.RefreshCaptureButtons();

            this.realTimeDisplayOptionsPanel.Initialize(this._FittingController.RealTimePresentationMediator.RealTimeDisplayManager);
            // Five rows of 23 pixels, plus 2 per row at 120 DPI: 5 × 23 = 115 normally, 5 × 25 =
            // 125 at 120 DPI, matching the designer's 115 + dpiOffset.
            this.realTimeDisplayOptionsPanel.Height = 5 * (SingleDisplayPanelSize + (InspireView.Is120DPI ? 2 : 0));
            // Sizes the group to end 5 pixels below the options panel; with Top 22 and height 115
            // this gives 142.
            this.groupDisplay.Height = this.realTimeDisplayOptionsPanel.Top + this.realTimeDisplayOptionsPanel.Height + 5;

            // update enabled state on all our UI widgets
            // Some parts of Sound View look better if they are based on the actual side, as opposed to the supported side.
            // The index bar and the calibration meter reflect the side(s) currently selected by the user.
            Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeManager realTimeManager = state.FittingDataManager.RealTimeManager;
            bool enable = false;
            // Any CurrentSide value other than the three cases leaves enable false.
            switch (state.CurrentSide)
            {
                case Side.Both:
                    enable = realTimeManager.IsInstrumentSourceValidForRealTime(Side.Right) ||
                             realTimeManager.IsInstrumentSourceValidForRealTime(Side.Left);
                    break;
                case Side.Right:
                    enable = realTimeManager.IsInstrumentSourceValidForRealTime(Side.Right);
                    break;
                case Side.Left:
                    enable = realTimeManager.IsInstrumentSourceValidForRealTime(Side.Left);
                    break;
            }
            // The capture list and display options stay enabled when real time is unavailable but
            // captures already exist for the current side, so those captures can still be viewed.
            this.CaptureCurvesPanel.Enabled = this.realTimeDisplayOptionsPanel.Enabled = enable || this._RealTimeCaptureManager.DoRealTimeCapturesExist(state.CurrentSide);
            this.buttonWizard.Enabled = this._RealTimeCaptureManager.RealTimeManager.IsRealTimeCurrentlyPolling(Side.Both);
            // The view combo is only usable in the InputAndOutput view mode;
            // RealTimeDisplayManager_SupportedViewModeChanged repeats this test later.
            this.comboViews.Enabled = enable && this._FittingController.RealTimePresentationMediator.RealTimeDisplayManager.ViewMode == RealTimeDisplayManager.SupportedViewMode.InputAndOutput;
            this.comboStyles.Enabled = enable;

            // dispose of old RealTimeInputGaugeController and save value of EnableRealTimeUpdates
            bool enableRealTimeUpdates = true;
            // Saves the old controller's flag before disposing it, so recreating the controller
            // does not reset the user's setting.
            if (this._RealTimeInputGaugeController != null)
            {
                enableRealTimeUpdates = this._RealTimeInputGaugeController.EnableRealTimeUpdates;
                this._RealTimeInputGaugeController.Dispose();
                this._RealTimeInputGaugeController = null;
            }

            // create new RealTimeInputGaugeController and restore EnableRealTimeUpdates
            this._RealTimeInputGaugeController = new RealTimeInputGaugeController(state, this.inputGaugePanel, this._FittingController.RealTimePresentationMediator);
            this._RealTimeInputGaugeController.EnableRealTimeUpdates = enableRealTimeUpdates;

            // activate/deactivate live input panel
            bool activateLiveInputPanel = false;
            // Iterates each single side of SupportedSide; the live input group is shown if any one
            // side supports hardware calibration or already has captures.
            foreach (Side nextSide in new SideHelper(state.SupportedSide).SingleSideIterator)
            {
                activateLiveInputPanel |= (state.FittingDataManager.RealTimeManager.IsRealTimeSupported(nextSide, RealTimeSupport.HardwareCalibration, false) || this._RealTimeCaptureManager.DoRealTimeCapturesExist(nextSide));
            }
            this.groupInput.Visible = activateLiveInputPanel;
            this._InfoBalloonWrapper.AddSafeLandingControl(this.buttonInfo);
            // Runs after all widgets are refreshed so the base panel sees the final state.
            base.Update(state, mainController);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Mirrors Update's detach steps so the long-lived managers no longer reference this
            // panel or call its handlers after disposal.
            if (disposing)
            {
                if (this._RealTimeCaptureManager != null)
                {
                    this._RealTimeCaptureManager.CaptureOverTimeActiveChanged -= this.RealTimeCaptureManager_CaptureOverTimeActiveChanged;
                    this._RealTimeCaptureManager.RealTimeManager.RealTimeCurrentPollingChanged -= this.RealTimeManager_RealTimeCurrentPollingChanged;
                }
                if (this._FittingController != null)
                {
                    this._FittingController.RealTimePresentationMediator.AutoStartStopEnabledChanged -= this.RealTimePresentationMediator_AutoStartStopEnabledChanged;
                    this._FittingController.RealTimePresentationMediator.RealTimeIgnoredChanged -= this.RealTimePresentationMediator_RealTimeIgnoredChanged;
                    this._FittingController.RealTimePresentationMediator.RealTimeViewPausedChanged -= this.RealTimePresentationMediator_RealTimeViewPausedChanged;
                    this._FittingController.RealTimePresentationMediator.RealTimeDisplayManager.SupportedViewModeChanged -= this.RealTimeDisplayManager_SupportedViewModeChanged;
                }
                if (components != null)
                {
                    components.Dispose();
                }
                // Disposes the gauge controller created by the last Update; it is null if Update
                // never ran.
                if (this._RealTimeInputGaugeController != null)
                {
                    this._RealTimeInputGaugeController.Dispose();
                    this._RealTimeInputGaugeController = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Has to be assigned before it is read; the getter throws rather than returning null.
        /// </summary>
        internal SoundViewPanelDirector Director
        {
            get
            {
                if (this._Director == null)
                {
                    throw new Exception("Director required");
                }
                return this._Director;
            }
            set
            {
                this._Director = value;
            }
        }

        #region Event Handlers
        private void btnCaptureSnapshot_Click(object sender, EventArgs e)
        {
            // CanCapture also shows the limit message when no room is left, so nothing else is
            // needed on refusal.
            if (this.CanCapture())
            {
                RealTimeCaptureDriver newDriver = this._RealTimeCaptureManager.GetNewCaptureDriver(RealTimeCaptureGraphics.GetRealTimeCapturePreconditions());
                // A null driver means no capture can start, and the click is silently ignored.
                if (newDriver != null)
                {
                    newDriver.CaptureSnapshot();
                }
            }
        }

        /// <summary>
        /// Determines based on capture limit whether a new capture can be shown
        /// </summary>
        /// <returns>true if a new capture can be shown</returns>
        private bool CanCapture()
        {
            // Checks room for NumberCapturesInWizard (one) further capture.
            return this.CanCaptureAdditional(NumberCapturesInWizard);
        }

        /// <summary>
        /// Determines based on capture limit whether the specified number of additional captures can be shown
        /// </summary>
        /// <param name="numberOfAdditionalCaptures">number of additional captures to check for</param>
        /// <returns>true if the specified number of additional captures can be shown</returns>
        private bool CanCaptureAdditional(int numberOfAdditionalCaptures)
        {
            // When the manager reports no room, the user gets a message before false is returned,
            // so callers only need to stop.
            bool canCapture = _RealTimeCaptureManager.CanCaptureAdditional(numberOfAdditionalCaptures);
            if (!canCapture)
            {
                string message = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.wizcap_Maximum_Captures_Message),
                    20.ToString(System.Globalization.CultureInfo.CurrentCulture));
                SimpleCustomWpfMessageBox.Show(message, string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Question);
            }
            return canCapture;
        }

        /// <summary>
        /// The limit check applies only when starting; an active over-time capture can always be
        /// stopped.
        /// </summary>
        private void btnCaptureOverTime_Toggled(object sender, EventArgs e)
        {
            if (!_RealTimeCaptureManager.IsCaptureOverTimeActive && !this.CanCapture())
            {
                // Detaches the handler while forcing the button back to inactive, so that change
                // does not run this method again.
                this.btnCaptureOverTime.Toggled -= this.btnCaptureOverTime_Toggled;
                this.btnCaptureOverTime.Active = false;
                this.btnCaptureOverTime.Toggled += this.btnCaptureOverTime_Toggled;
                return;
            }
            // Flips the manager's state; RealTimeCaptureManager_CaptureOverTimeActiveChanged then
            // syncs the button from the manager.
            _RealTimeCaptureManager.SetCaptureOverTimeActive(!_RealTimeCaptureManager.IsCaptureOverTimeActive, RealTimeCaptureGraphics.GetRealTimeCapturePreconditions());
        }

        private void RealTimeCaptureManager_CaptureOverTimeActiveChanged(object sender, EventArgs e)
        {
            // Detaching keeps the button update from running btnCaptureOverTime_Toggled, which
            // would call SetCaptureOverTimeActive again.
            this.btnCaptureOverTime.Toggled -= this.btnCaptureOverTime_Toggled;
            this.btnCaptureOverTime.Active = _RealTimeCaptureManager.IsCaptureOverTimeActive;
            this.btnCaptureOverTime.Toggled += this.btnCaptureOverTime_Toggled;
        }

        private void RealTimeDisplayManager_SupportedViewModeChanged(object sender, EventArgs e)
        {
            // comboStyles.Enabled holds the enable result Update last computed, so this recomputes
            // the view combo's state without repeating the side checks.
            this.comboViews.Enabled = this.comboStyles.Enabled && this._FittingController.RealTimePresentationMediator.RealTimeDisplayManager.ViewMode == RealTimeDisplayManager.SupportedViewMode.InputAndOutput;
        }

        private void RealTimePresentationMediator_RealTimeViewPausedChanged(object sender, EventArgs e)
        {
            this.RefreshCaptureButtons();
        }

        private void RealTimeManager_RealTimeCurrentPollingChanged(object sender, EventArgs e)
        {
            this.RefreshCaptureButtons();
            this.buttonWizard.Enabled = this._RealTimeCaptureManager.RealTimeManager.IsRealTimeCurrentlyPolling(Side.Both);
        }

        private void RealTimePresentationMediator_RealTimeIgnoredChanged(object sender, EventArgs e)
        {
            this.RefreshCaptureButtons();
        }

        /// <summary>
        /// Both capture buttons are enabled only while real time polls for Side.Both and the view
        /// is neither paused nor ignored.
        /// </summary>
        private void RefreshCaptureButtons()
        {
            if (!this._RealTimeCaptureManager.RealTimeManager.IsRealTimeCurrentlyPolling(Side.Both) ||
                this._FittingController.RealTimePresentationMediator.RealTimeViewPaused ||
                this._FittingController.RealTimePresentationMediator.IsRealTimeIgnored)
            {
                this.btnCaptureOverTime.Enabled = false;
                this.btnCaptureSnapshot.Enabled = false;
            }
            else
            {
                this.btnCaptureOverTime.Enabled = true;
                this.btnCaptureSnapshot.Enabled = true;
            }
        }

        private void RealTimePresentationMediator_AutoStartStopEnabledChanged(object sender, EventArgs e)
        {
            // This event can arrive before the first Update has created the gauge controller,
            // since Update subscribes before creating it.
            if (this._RealTimeInputGaugeController != null)
            {
                this._RealTimeInputGaugeController.EnableRealTimeUpdates = this._FittingController.RealTimePresentationMediator.IsAutoStartStopEnabled;
            }
        }

        private void buttonWizard_Click(object sender, EventArgs e)
        {
            // Without a valid sound card the wizard cannot run, so the user is warned and nothing
            // else happens.
            if (!Zenrovio.Inspire.Main.MediaPlayer.VolumeController.IsSoundCardValid)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.misc_LiveInputNoSoundCard_Title),                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.misc_LiveInputNoSoundCard_Message),                    MessageBoxButtons.OK,                    CustomMessageBoxIcon.Warning);
                return;
            }

            // Collects only those sides of the current side whose instrument source is Instrument;
            // the support check below uses just these sides.
            SideHelper sideHelper = new SideHelper();
            foreach (Side side in new SideHelper(this._FittingController.Model.CurrentSide).SingleSideIterator)
            {
                if (this._FittingController.Model.FittingDataManager.GetInstrument(side).Source == FittingInstrumentSource.Instrument)
                {
                    sideHelper.Add(side);
                }
            }
            // Every collected side must support hardware calibration, or the wizard is refused
            // with a warning.
            if (!this._RealTimeCaptureManager.RealTimeManager.IsRealTimeSupportedOnAllSides(sideHelper.Side, RealTimeSupport.HardwareCalibration, false))
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.wizcap_Error_InstrumentNotSupported_Message), string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                return;
            }
            // CanCaptureAdditional shows the limit message itself, so this only returns.
            if (!this.CanCaptureAdditional(NumberCapturesInWizard))
            {
                return;
            }
            // Reached after all three checks pass; navigation to the InputInflation fitting view
            // starts the wizard.
            Zenrovio.Inspire.Framework.MVC.AppController.Instance.NavigateToFitting(FittingViewType.InputInflation);
        }

        private void buttonInfo_Click(object sender, EventArgs e)
        {
            // Shows the info balloon anchored at the button registered as its landing control in
            // Update.
            _InfoBalloonWrapper.ShowBalloon(this.buttonInfo);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the control tree: the captures group on the left, the live input group and info
        /// and wizard icons in the centre, and display options with the view and style combos on
        /// the right. Both capture buttons start hidden here. At 120 DPI, dpiOffset (10) makes the
        /// display group, options panel and combos taller or lower, and the input group widens from
        /// 160 to 200.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ControlTheme contentTheme = new ControlTheme();
            ControlTheme groupCapturesTheme = new ControlTheme();
            GraphicButtonTheme btnCaptureOverTimeTheme = new GraphicButtonTheme();
            GraphicButtonTheme btnCaptureSnapshotTheme = new GraphicButtonTheme();
            ControlTheme groupDisplayTheme = new ControlTheme();
            ControlTheme groupInputTheme = new ControlTheme();
            GraphicButtonTheme buttonInfoTheme = new GraphicButtonTheme();
            GraphicButtonTheme buttonWizardTheme = new GraphicButtonTheme();
            ControlTheme panelTheme = new ControlTheme();
            this.resourceContextPicker = new ResourceContextChooser(this.components);
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.groupCaptures = new OutlineGroupBox();
            this.CaptureCurvesPanel = new RealTimeCaptureCurvesPanel();
            this.btnCaptureOverTime = new GraphicToggleButton();
            this.btnCaptureSnapshot = new GraphicButton();
            this.groupDisplay = new OutlineGroupBox();
            this.realTimeDisplayOptionsPanel = new RealTimeDisplayOptionsPanel();
            this.groupInput = new OutlineGroupBox();
            this.inputGaugePanel = new RealTimeInputGaugePanel();
            this.buttonInfo = new GraphicButton();
            this.buttonWizard = new GraphicButton();
            this.tableLayoutMain = new DoubleBufferedTableLayoutPanel();
            this.panelDoubleBuffered1 = new DoubleBufferedPanel();
            this.tableLayoutPanelDisplay = new DoubleBufferedTableLayoutPanel();
            this.comboStyles = new ComboBox();
            this.comboViews = new ComboBox();
            this.tableLayoutPanelCenter = new DoubleBufferedTableLayoutPanel();
            this.tableLayoutPanelCenterIcons = new DoubleBufferedTableLayoutPanel();
            this.realTimeViewListController = new RealTimeViewListController(this.components);
            this.realTimeStyleListController = new RealTimeStyleListController(this.components);
            this._content.SuspendLayout();
            this.groupCaptures.SuspendLayout();
            this.groupDisplay.SuspendLayout();
            this.groupInput.SuspendLayout();
            this.tableLayoutMain.SuspendLayout();
            this.panelDoubleBuffered1.SuspendLayout();
            this.tableLayoutPanelDisplay.SuspendLayout();
            this.tableLayoutPanelCenter.SuspendLayout();
            this.tableLayoutPanelCenterIcons.SuspendLayout();
            this.SuspendLayout();
            // 
            // _content
            // 
            this._content.Controls.Add(this.tableLayoutMain);
            this._content.Size = new Size(703, 196);
            contentTheme.ForeColor = ThemeColor.PanelText;
            this.controlThemeProvider.SetTheme(this._content, contentTheme);
            // 
            // groupCaptures
            // 
            this.groupCaptures.AntiAliased = true;
            this.groupCaptures.BorderWidth = 1;
            this.groupCaptures.Controls.Add(this.CaptureCurvesPanel);
            this.groupCaptures.Location = new Point(0, 11);
            this.groupCaptures.Name = "groupCaptures";
            this.groupCaptures.Size = new Size(271, 162);
            this.groupCaptures.TabIndex = 0;
            this.groupCaptures.TabStop = false;
            groupCapturesTheme.Font = ThemeFont.GroupHeader;
            groupCapturesTheme.Text = InspireStringEnums.InspireStringKeys.inoutdisplay_Captures;
            this.controlThemeProvider.SetTheme(this.groupCaptures, groupCapturesTheme);
            // 
            // CaptureCurvesPanel
            // 
            this.CaptureCurvesPanel.AlternateBackgroundColorsEnabled = false;
            this.CaptureCurvesPanel.BackColor = Color.Transparent;
            this.CaptureCurvesPanel.ForeColor = Color.FromArgb(88, 89, 91);
            this.CaptureCurvesPanel.Location = new Point(0, 20);
            this.CaptureCurvesPanel.Margin = new Padding(3, 4, 3, 4);
            this.CaptureCurvesPanel.Name = "CaptureCurvesPanel";
            this.CaptureCurvesPanel.Size = new Size(270, 142);
            this.CaptureCurvesPanel.TabIndex = 0;
            // 
            // btnCaptureOverTime
            // 
            this.btnCaptureOverTime.BackColor = Color.Transparent;
            this.btnCaptureOverTime.Location = new Point(136, 1);
            this.btnCaptureOverTime.Name = "btnCaptureOverTime";
            this.btnCaptureOverTime.OverlayImageLocation = new Point(0, 0);
            this.btnCaptureOverTime.OverlayImageSize = new Size(0, 0);
            this.btnCaptureOverTime.ScaleImage = false;
            this.btnCaptureOverTime.Selectable = true;
            this.btnCaptureOverTime.Size = new Size(34, 31);
            this.btnCaptureOverTime.TabIndex = 2;
            btnCaptureOverTimeTheme.ButtonTheme = ButtonTheme.CaptureOverTime;
            this.controlThemeProvider.SetTheme(this.btnCaptureOverTime, btnCaptureOverTimeTheme);
            this.btnCaptureOverTime.UseVisualStyleBackColor = false;
            this.btnCaptureOverTime.Toggled += new EventHandler(this.btnCaptureOverTime_Toggled);
            this.btnCaptureOverTime.Visible = false;
            // 
            // btnCaptureSnapshot
            // 
            this.btnCaptureSnapshot.BackColor = Color.Transparent;
            this.btnCaptureSnapshot.Location = new Point(102, 1);
            this.btnCaptureSnapshot.Name = "btnCaptureSnapshot";
            this.btnCaptureSnapshot.OverlayImageLocation = new Point(0, 0);
            this.btnCaptureSnapshot.OverlayImageSize = new Size(0, 0);
            this.btnCaptureSnapshot.ScaleImage = false;
            this.btnCaptureSnapshot.Selectable = true;
            this.btnCaptureSnapshot.Size = new Size(34, 31);
            this.btnCaptureSnapshot.TabIndex = 1;
            btnCaptureSnapshotTheme.ButtonTheme = ButtonTheme.CaptureSnapshot;
            this.controlThemeProvider.SetTheme(this.btnCaptureSnapshot, btnCaptureSnapshotTheme);
            this.btnCaptureSnapshot.UseVisualStyleBackColor = true;
            this.btnCaptureSnapshot.Click += new EventHandler(this.btnCaptureSnapshot_Click);
            this.btnCaptureSnapshot.Visible = false;
            // 
            // groupDisplay
            // 
            int dpiOffset = InspireView.Is120DPI ? 10 : 0;
            this.groupDisplay.AntiAliased = true;
            this.groupDisplay.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupDisplay.BorderWidth = 1;
            this.tableLayoutPanelDisplay.SetColumnSpan(this.groupDisplay, 2);
            this.groupDisplay.Controls.Add(this.realTimeDisplayOptionsPanel);
            this.groupDisplay.Location = new Point(3, 3);
            this.groupDisplay.Name = "groupDisplay";
            this.groupDisplay.Padding = new Padding(0);
            this.groupDisplay.Size = new Size(272, 137 + dpiOffset);
            this.groupDisplay.TabIndex = 1;
            this.groupDisplay.TabStop = false;
            groupDisplayTheme.Font = ThemeFont.GroupHeader;
            groupDisplayTheme.Text = InspireStringEnums.InspireStringKeys.inoutdisplay_Display;
            this.controlThemeProvider.SetTheme(this.groupDisplay, groupDisplayTheme);
            // 
            // realTimeDisplayOptionsPanel
            // 
            this.realTimeDisplayOptionsPanel.Font = new Font("Segoe UI", 10f);
            this.realTimeDisplayOptionsPanel.Location = new Point(0, 22);
            this.realTimeDisplayOptionsPanel.Margin = new Padding(0);
            this.realTimeDisplayOptionsPanel.Name = "realTimeDisplayOptionsPanel";
            this.realTimeDisplayOptionsPanel.Padding = new Padding(6, 0, 6, 0);
            this.realTimeDisplayOptionsPanel.Size = new Size(270, 115 + dpiOffset);
            this.realTimeDisplayOptionsPanel.TabIndex = 3;
            // 
            // groupInput
            // 
            this.groupInput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            this.groupInput.AntiAliased = true;
            this.groupInput.BorderWidth = 1;
            this.groupInput.Controls.Add(this.inputGaugePanel);
            this.groupInput.Location = new Point(0, 11);
            this.groupInput.Margin = new Padding(0);
            this.groupInput.Name = "groupInput";
            this.groupInput.Padding = new Padding(0);
            this.groupInput.Size = new Size(InspireView.Is120DPI ? 200 : 160, 138);
            this.groupInput.IsTextLimitedToSingleLine = true;
            this.groupInput.TabIndex = 4;
            this.groupInput.TabStop = false;
            groupInputTheme.Font = ThemeFont.GroupHeader;
            groupInputTheme.ForeColor = ThemeColor.PanelText;
            groupInputTheme.Text = InspireStringEnums.InspireStringKeys.inoutdisplay_LiveInput;
            this.controlThemeProvider.SetTheme(this.groupInput, groupInputTheme);
            // 
            // inputGaugePanel
            // 
            this.inputGaugePanel.BorderVisible = false;
            this.inputGaugePanel.Dock = DockStyle.Fill;
            this.inputGaugePanel.Location = new Point(0, 17);
            this.inputGaugePanel.Name = "inputGaugePanel";
            this.inputGaugePanel.Size = new Size(160, 121);
            this.inputGaugePanel.TabIndex = 2;
            // 
            // buttonInfo
            // 
            this.buttonInfo.Anchor = AnchorStyles.Right;
            this.buttonInfo.BackColor = Color.Transparent;
            this.buttonInfo.Location = new Point(0, 5);
            this.buttonInfo.Margin = new Padding(0);
            this.buttonInfo.Name = "buttonInfo";
            this.buttonInfo.OverlayImageLocation = new Point(0, 0);
            this.buttonInfo.OverlayImageSize = new Size(0, 0);
            this.buttonInfo.ScaleImage = false;
            this.buttonInfo.Selectable = false;
            this.buttonInfo.Size = new Size(36, 35);
            this.buttonInfo.TabIndex = 3;
            buttonInfoTheme.ButtonTheme = ButtonTheme.Info;
            this.controlThemeProvider.SetTheme(this.buttonInfo, buttonInfoTheme);
            this.buttonInfo.UseVisualStyleBackColor = true;
            this.buttonInfo.Click += new EventHandler(this.buttonInfo_Click);
            // 
            // buttonWizard
            // 
            this.buttonWizard.Anchor = AnchorStyles.Left;
            this.buttonWizard.BackColor = Color.Transparent;
            this.buttonWizard.Location = new Point(36, 0);
            this.buttonWizard.Margin = new Padding(0);
            this.buttonWizard.Name = "buttonWizard";
            this.buttonWizard.OverlayImageLocation = new Point(0, 0);
            this.buttonWizard.OverlayImageSize = new Size(0, 0);
            this.buttonWizard.ScaleImage = false;
            this.buttonWizard.Selectable = true;
            this.buttonWizard.Size = new Size(45, 45);
            this.buttonWizard.TabIndex = 4;
            buttonWizardTheme.ButtonTheme = ButtonTheme.SoundViewWizard;
            this.controlThemeProvider.SetTheme(this.buttonWizard, buttonWizardTheme);
            this.buttonWizard.UseVisualStyleBackColor = true;
            this.buttonWizard.Click += new EventHandler(this.buttonWizard_Click);
            // 
            // tableLayoutMain
            // 
            this.tableLayoutMain.ColumnCount = 3;
            this.tableLayoutMain.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutMain.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutMain.Controls.Add(this.panelDoubleBuffered1, 0, 0);
            this.tableLayoutMain.Controls.Add(this.tableLayoutPanelDisplay, 2, 0);
            this.tableLayoutMain.Controls.Add(this.tableLayoutPanelCenter, 1, 0);
            this.tableLayoutMain.Dock = DockStyle.Fill;
            this.tableLayoutMain.Location = new Point(0, 0);
            this.tableLayoutMain.Name = "tableLayoutMain";
            this.tableLayoutMain.Padding = new Padding(5, 2, 5, 0);
            this.tableLayoutMain.RowCount = 1;
            this.tableLayoutMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutMain.Size = new Size(703, 196);
            this.tableLayoutMain.TabIndex = 2;
            // 
            // panelDoubleBuffered1
            // 
            this.panelDoubleBuffered1.BackColor = Color.Transparent;
            this.panelDoubleBuffered1.Controls.Add(this.btnCaptureSnapshot);
            this.panelDoubleBuffered1.Controls.Add(this.btnCaptureOverTime);
            this.panelDoubleBuffered1.Controls.Add(this.groupCaptures);
            this.panelDoubleBuffered1.Location = new Point(8, 2);
            this.panelDoubleBuffered1.Margin = new Padding(3, 0, 3, 3);
            this.panelDoubleBuffered1.Name = "panelDoubleBuffered1";
            this.panelDoubleBuffered1.Size = new Size(271, 177);
            this.panelDoubleBuffered1.TabIndex = 4;
            // 
            // tableLayoutPanelDisplay
            // 
            this.tableLayoutPanelDisplay.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelDisplay.ColumnCount = 2;
            this.tableLayoutPanelDisplay.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize, 175f));
            this.tableLayoutPanelDisplay.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize, 101f));
            this.tableLayoutPanelDisplay.Controls.Add(this.comboStyles, 1, 1);
            this.tableLayoutPanelDisplay.Controls.Add(this.comboViews, 0, 1);
            this.tableLayoutPanelDisplay.Controls.Add(this.groupDisplay, 0, 0);
            this.tableLayoutPanelDisplay.Location = new Point(420, 10);
            this.tableLayoutPanelDisplay.Margin = new Padding(0, 8, 0, 0);
            this.tableLayoutPanelDisplay.Name = "tableLayoutPanelDisplay";
            this.tableLayoutPanelDisplay.RowCount = 2;
            this.tableLayoutPanelDisplay.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelDisplay.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelDisplay.Size = new Size(278, 189 + dpiOffset);
            this.tableLayoutPanelDisplay.TabIndex = 1;
            // 
            // comboStyles
            // 
            this.comboStyles.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboStyles.FormattingEnabled = true;
            this.comboStyles.Location = new Point(175, 146 + dpiOffset);
            this.comboStyles.Name = "comboStyles";
            this.comboStyles.Size = new Size(101, 21);
            this.comboStyles.TabIndex = 3;
            // 
            // comboViews
            // 
            this.comboViews.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboViews.FormattingEnabled = true;
            this.comboViews.Location = new Point(3, 146 + dpiOffset);
            this.comboViews.Name = "comboViews";
            this.comboViews.Size = new Size(166, 21);
            this.comboViews.MinimumSize = new Size(166, 21);
            this.comboViews.TabIndex = 2;
            // 
            // tableLayoutPanelCenter
            // 
            this.tableLayoutPanelCenter.BackColor = Color.Transparent;
            this.tableLayoutPanelCenter.ColumnCount = 1;
            this.tableLayoutPanelCenter.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelCenter.Controls.Add(this.groupInput, 0, 0);
            this.tableLayoutPanelCenter.Controls.Add(this.tableLayoutPanelCenterIcons, 0, 1);
            this.tableLayoutPanelCenter.Dock = DockStyle.Fill;
            this.tableLayoutPanelCenter.Location = new Point(282, 2);
            this.tableLayoutPanelCenter.Margin = new Padding(0);
            this.tableLayoutPanelCenter.Name = "tableLayoutPanelCenter";
            this.tableLayoutPanelCenter.Padding = new Padding(0, 11, 0, 0);
            this.tableLayoutPanelCenter.RowCount = 2;
            this.tableLayoutPanelCenter.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanelCenter.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelCenter.Size = new Size(138, 194);
            this.tableLayoutPanelCenter.TabIndex = 5;
            // 
            // tableLayoutPanelCenterIcons
            // 
            this.tableLayoutPanelCenterIcons.Anchor = AnchorStyles.Top;
            this.tableLayoutPanelCenterIcons.AutoSize = true;
            this.tableLayoutPanelCenterIcons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelCenterIcons.ColumnCount = 2;
            this.tableLayoutPanelCenterIcons.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelCenterIcons.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelCenterIcons.Controls.Add(this.buttonWizard, 1, 0);
            this.tableLayoutPanelCenterIcons.Controls.Add(this.buttonInfo, 0, 0);
            this.tableLayoutPanelCenterIcons.Location = new Point(39, 149);
            this.tableLayoutPanelCenterIcons.Margin = new Padding(0);
            this.tableLayoutPanelCenterIcons.Name = "tableLayoutPanelCenterIcons";
            this.tableLayoutPanelCenterIcons.RowCount = 1;
            this.tableLayoutPanelCenterIcons.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelCenterIcons.Size = new Size(81, 45);
            this.tableLayoutPanelCenterIcons.TabIndex = 1;
            // 
            // SoundViewPanel
            // 
            this.Name = "SoundViewPanel";
            this.Size = new Size(707, 233);
            panelTheme.ForeColor = ThemeColor.PanelText;
            this.controlThemeProvider.SetTheme(this, panelTheme);
            this._content.ResumeLayout(false);
            this.groupCaptures.ResumeLayout(false);
            this.groupDisplay.ResumeLayout(false);
            this.groupInput.ResumeLayout(false);
            this.tableLayoutMain.ResumeLayout(false);
            this.panelDoubleBuffered1.ResumeLayout(false);
            this.tableLayoutPanelDisplay.ResumeLayout(false);
            this.tableLayoutPanelCenter.ResumeLayout(false);
            this.tableLayoutPanelCenter.PerformLayout();
            this.tableLayoutPanelCenterIcons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
