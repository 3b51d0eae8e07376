/*
 * Hosts the real-ear measurement panel for the current fitting, with right, binaural and left side
 * toggles and a Start/Cancel and Close pair. When the form is first shown, it switches the graph
 * to real-ear response and hands the side toggles to a director. It also mutes each instrument
 * that supports muting and records that instrument's earlier mute state, which is restored when
 * the form closes. The measurement command executor drives the rest: its initiated event attaches
 * the completion and error handlers, turns Start into Cancel and locks Close and the side toggles,
 * and its completed event reverses all of that. Controller and its Model must be set before the
 * form is shown, or Initialize throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;

using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.Widgets;



namespace Zenrovio.Inspire.Main.Dialogs
{
    public class RealEarMeasurementDialog : ShellFormView
    {
        #region ' Construction '

        public RealEarMeasurementDialog()
        {
            // With UserPaint and AllPaintingInWmPaint, the background is drawn only in OnPaint.
            // Double buffering stops the gradient from flickering on repaint.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
               ControlStyles.OptimizedDoubleBuffer, true);

            this.InitializeComponent();

            // Relabels two of the panel's own buttons so the panel's first step reads Start and
            // its success step reads Close, the same words as this dialog's buttons.
            this.realEarMeasurementPanel.SetClickOnButtonStringKey(RealEarMeasurementPanel.ButtonID.AdvanceFromInitialInstructionsButton, InspireStringEnums.InspireStringKeys.BUTTON_START);
            this.realEarMeasurementPanel.SetClickOnButtonStringKey(RealEarMeasurementPanel.ButtonID.ContinueAfterSuccessButton, InspireStringEnums.InspireStringKeys.BUTTON_CLOSE);

            // Replaces the designer's placeholder blue-to-white fill from InitializeComponent with
            // theme colours. This must run after InitializeComponent, or the designer values would
            // be applied last.
            this.roundedCornerPanelOutliner.FillColor           = ColorTheme.GetColor(ThemeColor.FloatingPanelTopColor);
            this.roundedCornerPanelOutliner.FillGradientEndColor = ColorTheme.GetColor(ThemeColor.FloatingPanelBottomColor);

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // With no control box there is no title-bar close button, so the Close button or
            // target fit is the normal way out.
            this.ControlBox  = false;
            this.ShowInTaskbar = false;

            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            // These handlers are attached once, in the constructor, unlike the model handlers
            // attached in OnShown. The panel's handler is detached in Dispose.
            this.buttonClose         .Click 			    += this.ButtonClose_Click;
            this.buttonBeginCancel   .Click 				+= this.ButtonBeginCancel_Click;
            this.realEarMeasurementPanel.TargetFitClicked += this.RealEarMeasurementPanel_TargetFitClicked;
        }

        #region OnPaint

        /// <summary>
        /// Paints the whole client area with the themed vertical gradient. The style flags set in
        /// the constructor make this the only background pass.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Control control = this;

            // A zero width or height is skipped because a LinearGradientBrush cannot be built from
            // an empty rectangle and would throw.
            if (control != null && control.Width > 0 && control.Height > 0)
            {
                // The brush is created and disposed on every paint, so theme colour changes show
                // on the next repaint.
                using (LinearGradientBrush br = new LinearGradientBrush(control.ClientRectangle,
                                                                        ColorTheme.GetColor(ThemeColor.FittingLowerToolAreaTopColor),
                                                                        ColorTheme.GetColor(ThemeColor.FittingLowerToolAreaBottomColor),
                                                                        LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(br, this.ClientRectangle);
                }
            }
        }
        #endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Initialize runs before the subscriptions, so Controller and Model have been checked
            // by the time State is used to reach their events.
            this.Initialize();
            this.RealEarMeasurementCommandManager.FeatureCommandInitiated += this.RealEarMeasurementManager_FeatureCommandInitiated;
            // Both sides are subscribed without checking State.SupportedSide, and OnFormClosed
            // detaches the same two instruments.
            this.State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += this.FittingInstrument_SameInstrumentConnectedChanged;
            this.State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += this.FittingInstrument_SameInstrumentConnectedChanged;
            this.State.SideChanged += this.State_SideChanged;
        }

        /// <summary>
        /// Closing goes through ForceClose, which the Close button and target fit both use.
        /// </summary>
        protected override bool RequiresForceClose
        {
            get { return true; }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // These unsubscribe the handlers added in OnShown. The model and instruments outlive
            // the dialog and would otherwise keep it alive and call into a closed form.
            this.RealEarMeasurementCommandManager.FeatureCommandInitiated -= this.RealEarMeasurementManager_FeatureCommandInitiated;
            this.State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= this.FittingInstrument_SameInstrumentConnectedChanged;
            this.State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= this.FittingInstrument_SameInstrumentConnectedChanged;
            this.State.SideChanged -= this.State_SideChanged;
            // Only sides muted by this dialog are in the map, so instruments that don't support
            // mute keep their state untouched on close.
            foreach (KeyValuePair<Side, bool> pair in this._MuteStateToRestore)
            {
                // The second argument differs from the one-argument call used to mute in
                // Initialize.
                State.FittingDataManager.GetInstrument(pair.Key).MuteSideManager.SetMuteState(pair.Value, true);
            }
            
            base.OnFormClosed(e);
        }

        #endregion

        #region ' Properties '

        #endregion

        #region ' Methods '

        #region ' Private Methods '

        /// <summary>
        /// Runs once per dialog from OnShown and sets up everything that needs the fitting
        /// controller, which is not available in the constructor.
        /// </summary>
        private void Initialize()
        {
            // Initialize runs from OnShown, which can fire again; the guard stops the mute states
            // from being captured twice. On a second capture the saved value would already be
            // muted, and Add would throw on the duplicate side.
            if (this._IsInitialized)
            {
                return;
            }
            this._IsInitialized = true;

            // The flag is set before this check, so a failed check is not retried on a later call.
            if (this.Controller == null || this.Controller.Model == null)
            {
                throw new InvalidOperationException("Must be in fitting to perform feedback cancellation");
            }

            if (!this.DesignMode)
            {
                // The graph is switched and the panel is updated before the director is created,
                // so the panel already reflects the current State when the side toggles appear.
                this.Controller.GraphDisplayModeMediator.SwitchToRealEarResponse();
                this.realEarMeasurementPanel.SetContainedMode(RealEarMeasurementPanel.ContainedMode.RealEarDialog);
                this.realEarMeasurementPanel.Update(this.State, this.Controller);
                // The director is given the three side buttons and is created only outside design
                // mode. Dispose therefore checks it for null.
                this._Director = new RealEarMeasurementDirector(this, this.buttonSideRight, this.buttonSideBinaural, this.buttonSideLeft);
                this._Director.Show();

                // Only sides produced by the helper for State.SupportedSide are checked. Of those,
                // only sides whose REM manager reports Mute as supported are muted and recorded,
                // so a side reported otherwise is left as it was.
                foreach (Side side in new SideHelper(State.SupportedSide).SingleSideIterator)
                {
                    FittingInstrument fittingInstrument = this.State.FittingDataManager.GetInstrument(side);
                    if (fittingInstrument.RemSideManager.GetSupportedStatus(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.Mute) == RemSideManager.SupportedStatuses.isSupported)
                    {
                        MuteSideManager muteSideManager = fittingInstrument.MuteSideManager;
                        // Records the mute state from before the dialog, so closing returns the
                        // instrument to how the user left it rather than to unmuted. A side is
                        // added at most once, because Initialize returns early on later calls.
                        this._MuteStateToRestore.Add(side, muteSideManager.InstrumentMuted);
                        muteSideManager.SetMuteState(true);
                    }
                }

                // Start is enabled only when some side can be measured.
                this.buttonBeginCancel.Enabled = this.IsRealEarMeasurementOperationAvailable;
            }
        }

        /// <summary>
        /// Shared by the Close button and the panel's target fit. Both end with the dialog closed
        /// and the director's side toggles hidden.
        /// </summary>
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // The dialog is force-closed first, and the side-button director is hidden after that.
            this.ForceClose();
            this._Director.Hide();
        }

        /// <summary>
        /// Choosing target fit in the panel closes the dialog exactly as the Close button does.
        /// </summary>
        private void RealEarMeasurementPanel_TargetFitClicked(object sender, EventArgs e)
        {
            this.ButtonClose_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // When disposing is false, only the base class runs, and the director and components
            // are left alone.
            if (disposing)
            {
                if (this._Director != null)
                {
                    this._Director.Dispose();
                }
                this._Director = null;
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // The panel's event is detached here, as the constructor subscribed to it and
                // there is no form-closed unsubscribe for it.
                this.realEarMeasurementPanel.TargetFitClicked -= this.RealEarMeasurementPanel_TargetFitClicked;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region ' Protected Methods '

        #endregion

        #endregion

        #region ' Events '

        #endregion

        #region ' Data '
        /// <summary>
        /// Created in Initialize. Used by the Close click and by the initiated and completed
        /// handlers to reach the side button decorator.
        /// </summary>
        private RealEarMeasurementDirector _Director;
        /// <summary>
        /// Set on the first Initialize call and never cleared, so later OnShown calls do nothing.
        /// </summary>
        private bool _IsInitialized;
        /// <summary>
        /// True from FeatureCommandInitiated to FeatureCommandCompleted. ButtonBeginCancel_Click
        /// reads it to choose Begin or Cancel.
        /// </summary>
        private bool _IsRealEarMeasurementInProcess;

        /// <summary>
        /// Resolved through Controller on every access rather than cached. A null Controller makes
        /// every use of State, and of the two properties below, throw.
        /// </summary>
        private FittingModel State
        {
            get { return this.Controller.Model; }
        }

        private RealEarMeasurementManager RealEarMeasurementManager
        {
            get { return this.State.FittingDataManager.RealEarMeasurementManager; }
        }

        /// <summary>
        /// The executor that Begin, Cancel, the side check and the initiated, completed and error
        /// events all go through.
        /// </summary>
        private FeatureCommandExecutor RealEarMeasurementCommandManager
        {
            get { return this.RealEarMeasurementManager.RealEarMeasurementCommandManager; }
        }

        /// <summary>
        /// Raised by the executor once a command has started, whether Start in this dialog or
        /// something else started it.
        /// </summary>
        private void RealEarMeasurementManager_FeatureCommandInitiated(object sender, EventArgs e)
        {
            // The completed and error handlers are attached only while a command is running, and
            // they detach themselves when it completes. Errors from earlier or later commands
            // therefore never reach this dialog.
            this.RealEarMeasurementCommandManager.FeatureCommandCompleted += this.RealEarMeasurementManager_FeatureCommandCompleted;
            this.RealEarMeasurementCommandManager.UnexpectedExceptionEaten += this.RealEarMeasurementManager_UnexpectedExceptionEaten;

            this.buttonBeginCancel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CANCEL);
            // Close and the side buttons stay disabled during a measurement, so the ear can't
            // change and the dialog can't close under a running command. RestoreEnabledStates in
            // the completed handler undoes exactly this save.
            this.buttonClose.Enabled = false;
            this._Director.SideButtonDecorator.SaveThenChangeEnabledStates(false);
            this._IsRealEarMeasurementInProcess = true;
        }

        /// <summary>
        /// Undoes everything the initiated handler did, in the same order of concerns: event
        /// handlers, button text, enabled states and the in-process flag.
        /// </summary>
        private void RealEarMeasurementManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {

            this.RealEarMeasurementCommandManager.FeatureCommandCompleted -= this.RealEarMeasurementManager_FeatureCommandCompleted;
            this.RealEarMeasurementCommandManager.UnexpectedExceptionEaten -= this.RealEarMeasurementManager_UnexpectedExceptionEaten;

            this.buttonBeginCancel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BUTTON_START);
            // Availability is checked again here because the side or the connected instruments may
            // have changed while the measurement ran.
            this.buttonBeginCancel.Enabled = this.IsRealEarMeasurementOperationAvailable;
            this.buttonClose.Enabled = true;
            this._Director.SideButtonDecorator.RestoreEnabledStates();
            this._IsRealEarMeasurementInProcess = false;
        }


        /// <summary>
        /// Reports the error only and leaves the buttons as they are. The completed handler is what
        /// restores them.
        /// </summary>
        private void RealEarMeasurementManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            // The translator is also called with null, so a message box appears even when no
            // exception arrives with the event.
            string messageText = String.Empty;

            if (e != null)
            {
                messageText = REMExceptionHandler.GetTranslatedErrorMessage(e.Exception);
            }
            else
            {
                messageText = REMExceptionHandler.GetTranslatedErrorMessage(null);
            }

            SimpleCustomWpfMessageBox.Show(messageText,
                                           UITranslator.GetString(InspireStringEnums.InspireStringKeys.REAL_EAR_ERROR_MESSAGE_CONFIRMATION),
                                           MessageBoxButtons.OK,
                                           CustomMessageBoxIcon.Warning);
        }

        /// <summary>
        /// A measurement can start only if the command manager finds a valid side for the current
        /// side. Side.None means there is nothing to measure on.
        /// </summary>
        private bool IsRealEarMeasurementOperationAvailable
        {
            // For example, if the current side is Left and the executor finds no valid side for
            // it, the result is Side.None and Start is disabled. Any other result enables Start.
            get { return !(this.RealEarMeasurementCommandManager.DetermineValidSideForFeature(this.State.CurrentSide) == Side.None); }
        }

        /// <summary>
        /// This one button does two jobs; the in-process flag set by the initiated and completed
        /// handlers decides whether a click begins or cancels.
        /// </summary>
        private void ButtonBeginCancel_Click(object sender, EventArgs e)
        {
            // While a measurement runs, the same button is labelled Cancel, and a click stops the
            // command instead of starting another.
            if (!this._IsRealEarMeasurementInProcess)
            {
                // Begin only starts the command. The button text and enabled states change once
                // the manager raises FeatureCommandInitiated.
                this.RealEarMeasurementCommandManager.Begin(this.State.CurrentSide);
            }
            else
            {
                this.RealEarMeasurementCommandManager.Cancel();
            }
        }

        /// <summary>
        /// A change in which instrument is connected can change the valid side, so the Start button
        /// is re-evaluated here.
        /// </summary>
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            this.buttonBeginCancel.Enabled = this.IsRealEarMeasurementOperationAvailable;
        }

        /// <summary>
        /// Switching ears can change the valid side, so Start is re-evaluated here as well.
        /// </summary>
        private void State_SideChanged(object sender, EventArgs e)
        {
            this.buttonBeginCancel.Enabled = this.IsRealEarMeasurementOperationAvailable;
        }

        /// <summary>
        /// Capacity 2 covers the right and left sides, which are the only keys ever added.
        /// </summary>
        private Dictionary<Side, bool> _MuteStateToRestore = new Dictionary<Side, bool>(2);

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns the resource context chooser and the theme provider, and is disposed in Dispose.
        /// </summary>
        private IContainer components;

        private RealEarMeasurementPanel realEarMeasurementPanel;
        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;
        private RoundButton buttonClose;
        private RoundButton buttonBeginCancel;
        private Framework.GlobalResources.Providers.ResourceContextChooser resourceContextChooser;
        private RoundedCornerPanel roundedCornerPanelOutliner;
        private RoundedCornerPanel roundedCornerPanelCanvas;
        private GraphicToggleButton buttonSideRight;
        private GraphicToggleButton buttonSideLeft;
        private GraphicToggleButton buttonSideBinaural;
        private DoubleBufferedTableLayoutPanel tableLayoutPanelBeginCloseButtons;

        /// <summary>
        /// Builds the layout. An outliner panel fills the form, and a canvas panel inside it holds
        /// the Start/Close table at the top right, the three side toggles at the top left, and the
        /// measurement panel docked to the bottom. Button and title texts are given as string keys
        /// through the theme provider rather than set as literal text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.realEarMeasurementPanel = new Zenrovio.Inspire.Main.FittingPanels.RealEarMeasurementPanel();
            this.buttonClose = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.buttonBeginCancel = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.resourceContextChooser = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.buttonSideRight = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
            this.buttonSideLeft = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
            this.buttonSideBinaural = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
            this.roundedCornerPanelOutliner = new Zenrovio.Shared.Controls.Widgets.RoundedCornerPanel();
            this.roundedCornerPanelCanvas = new Zenrovio.Shared.Controls.Widgets.RoundedCornerPanel();
            this.tableLayoutPanelBeginCloseButtons = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.buttonClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonBeginCancel)).BeginInit();
            this.roundedCornerPanelOutliner.SuspendLayout();
            this.roundedCornerPanelCanvas.SuspendLayout();
            this.tableLayoutPanelBeginCloseButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // realEarMeasurementPanel
            // 
            this.realEarMeasurementPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.realEarMeasurementPanel.BackColor = System.Drawing.Color.Transparent;
            this.realEarMeasurementPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.realEarMeasurementPanel.ForceDefaultInitialContent = false;
            this.realEarMeasurementPanel.IsAnimationEnabled = true;
            this.realEarMeasurementPanel.IsRetryRemovedOnBothSidesOnCancel = true;
            this.realEarMeasurementPanel.IsTargetFitAvailable = true;
            this.realEarMeasurementPanel.Location = new System.Drawing.Point(0, 73);
            this.realEarMeasurementPanel.Name = "realEarMeasurementPanel";
            this.realEarMeasurementPanel.Padding = new System.Windows.Forms.Padding(20, 5, 20, 30);
            this.realEarMeasurementPanel.RemoveProbeTubeDescriptionKey = InspireStringEnums.InspireStringKeys.FITTING_REAL_EAR_MEASUREMENT_SUCCESS_REMOVE_PT_COUPLED;
            this.realEarMeasurementPanel.Size = new System.Drawing.Size(776, 480);
            this.realEarMeasurementPanel.TabIndex = 5;
            // 
            // buttonClose
            // 
            this.buttonClose.AutoSize = true;
            this.buttonClose.BackColor = System.Drawing.Color.Transparent;
            this.buttonClose.Location = new System.Drawing.Point(103, 3);
            this.buttonClose.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.buttonClose.MinimumSize = new System.Drawing.Size(88, 27);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(88, 27);
            this.buttonClose.TabIndex = 1;
            roundButtonControlTheme1.RoundButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme.RoundButton;
            roundButtonControlTheme1.Text = InspireStringEnums.InspireStringKeys.BUTTON_CLOSE;
            this.controlThemeProvider.SetTheme(this.buttonClose, roundButtonControlTheme1);
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // buttonBeginCancel
            // 
            this.buttonBeginCancel.AutoSize = true;
            this.buttonBeginCancel.BackColor = System.Drawing.Color.Transparent;
            this.buttonBeginCancel.Location = new System.Drawing.Point(3, 3);
            this.buttonBeginCancel.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.buttonBeginCancel.MinimumSize = new System.Drawing.Size(88, 27);
            this.buttonBeginCancel.Name = "buttonBeginCancel";
            this.buttonBeginCancel.Size = new System.Drawing.Size(88, 27);
            this.buttonBeginCancel.TabIndex = 0;
            roundButtonControlTheme2.RoundButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme.RoundButton;
            roundButtonControlTheme2.Text = InspireStringEnums.InspireStringKeys.BUTTON_START;
            this.controlThemeProvider.SetTheme(this.buttonBeginCancel, roundButtonControlTheme2);
            this.buttonBeginCancel.UseVisualStyleBackColor = true;
            // 
            // buttonSideRight
            // 
            this.buttonSideRight.BackColor = System.Drawing.Color.Transparent;
            this.buttonSideRight.Location = new System.Drawing.Point(27, 11);
            this.buttonSideRight.Name = "buttonSideRight";
            this.buttonSideRight.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.buttonSideRight.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.buttonSideRight.ScaleImage = false;
            this.buttonSideRight.Selectable = true;
            this.buttonSideRight.Size = new System.Drawing.Size(32, 32);
            this.buttonSideRight.TabIndex = 2;
            graphicButtonTheme1.ButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.FittingRightToggle;
            this.controlThemeProvider.SetTheme(this.buttonSideRight, graphicButtonTheme1);
            this.buttonSideRight.UseVisualStyleBackColor = true;
            // 
            // buttonSideLeft
            // 
            this.buttonSideLeft.BackColor = System.Drawing.Color.Transparent;
            this.buttonSideLeft.Location = new System.Drawing.Point(103, 11);
            this.buttonSideLeft.Name = "buttonSideLeft";
            this.buttonSideLeft.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.buttonSideLeft.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.buttonSideLeft.ScaleImage = false;
            this.buttonSideLeft.Selectable = true;
            this.buttonSideLeft.Size = new System.Drawing.Size(32, 32);
            this.buttonSideLeft.TabIndex = 4;
            graphicButtonTheme2.ButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.FittingLeftToggle;
            this.controlThemeProvider.SetTheme(this.buttonSideLeft, graphicButtonTheme2);
            this.buttonSideLeft.UseVisualStyleBackColor = true;
            // 
            // buttonSideBinaural
            // 
            this.buttonSideBinaural.BackColor = System.Drawing.Color.Transparent;
            this.buttonSideBinaural.Location = new System.Drawing.Point(65, 11);
            this.buttonSideBinaural.Name = "buttonSideBinaural";
            this.buttonSideBinaural.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.buttonSideBinaural.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.buttonSideBinaural.ScaleImage = false;
            this.buttonSideBinaural.Selectable = true;
            this.buttonSideBinaural.Size = new System.Drawing.Size(32, 32);
            this.buttonSideBinaural.TabIndex = 3;
            graphicButtonTheme3.ButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.FittingBinauralToggle;
            this.controlThemeProvider.SetTheme(this.buttonSideBinaural, graphicButtonTheme3);
            this.buttonSideBinaural.UseVisualStyleBackColor = true;
            // 
            // roundedCornerPanelOutliner
            // 
            this.roundedCornerPanelOutliner.ArcSize = 14;
            this.roundedCornerPanelOutliner.AutoSize = true;
            this.roundedCornerPanelOutliner.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.roundedCornerPanelOutliner.BackColor = System.Drawing.Color.Transparent;
            this.roundedCornerPanelOutliner.BottomMargin = 10;
            this.roundedCornerPanelOutliner.Controls.Add(this.roundedCornerPanelCanvas);
            this.roundedCornerPanelOutliner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.roundedCornerPanelOutliner.FillColor = System.Drawing.Color.Blue;
            this.roundedCornerPanelOutliner.Filled = true;
            this.roundedCornerPanelOutliner.FillGradientEndColor = System.Drawing.Color.White;
            this.roundedCornerPanelOutliner.LeftMargin = 10;
            this.roundedCornerPanelOutliner.Location = new System.Drawing.Point(0, 0);
            this.roundedCornerPanelOutliner.Name = "roundedCornerPanelOutliner";
            this.roundedCornerPanelOutliner.RightMargin = 10;
            this.roundedCornerPanelOutliner.ShowBorder = false;
            this.roundedCornerPanelOutliner.Size = new System.Drawing.Size(776, 553);
            this.roundedCornerPanelOutliner.TabIndex = 0;
            this.roundedCornerPanelOutliner.TopMargin = 24;
            // 
            // roundedCornerPanelCanvas
            // 
            this.roundedCornerPanelCanvas.ArcSize = 14;
            this.roundedCornerPanelCanvas.AutoSize = true;
            this.roundedCornerPanelCanvas.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.roundedCornerPanelCanvas.BackColor = System.Drawing.Color.Transparent;
            this.roundedCornerPanelCanvas.BottomMargin = 14;
            this.roundedCornerPanelCanvas.Controls.Add(this.tableLayoutPanelBeginCloseButtons);
            this.roundedCornerPanelCanvas.Controls.Add(this.buttonSideRight);
            this.roundedCornerPanelCanvas.Controls.Add(this.buttonSideLeft);
            this.roundedCornerPanelCanvas.Controls.Add(this.buttonSideBinaural);
            this.roundedCornerPanelCanvas.Controls.Add(this.realEarMeasurementPanel);
            this.roundedCornerPanelCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.roundedCornerPanelCanvas.Filled = true;
            this.roundedCornerPanelCanvas.LeftMargin = 14;
            this.roundedCornerPanelCanvas.Location = new System.Drawing.Point(0, 0);
            this.roundedCornerPanelCanvas.Name = "roundedCornerPanelCanvas";
            this.roundedCornerPanelCanvas.RightMargin = 14;
            this.roundedCornerPanelCanvas.Size = new System.Drawing.Size(776, 553);
            this.roundedCornerPanelCanvas.TabIndex = 0;
            this.roundedCornerPanelCanvas.TopMargin = 28;
            // 
            // tableLayoutPanelBeginCloseButtons
            // 
            this.tableLayoutPanelBeginCloseButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelBeginCloseButtons.AutoSize = true;
            this.tableLayoutPanelBeginCloseButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelBeginCloseButtons.ColumnCount = 2;
            this.tableLayoutPanelBeginCloseButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelBeginCloseButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelBeginCloseButtons.Controls.Add(this.buttonBeginCancel, 0, 0);
            this.tableLayoutPanelBeginCloseButtons.Controls.Add(this.buttonClose, 1, 0);
            this.tableLayoutPanelBeginCloseButtons.Location = new System.Drawing.Point(556, 34);
            this.tableLayoutPanelBeginCloseButtons.Name = "tableLayoutPanelBeginCloseButtons";
            this.tableLayoutPanelBeginCloseButtons.RowCount = 1;
            this.tableLayoutPanelBeginCloseButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelBeginCloseButtons.Size = new System.Drawing.Size(194, 33);
            this.tableLayoutPanelBeginCloseButtons.TabIndex = 6;
            // 
            // RealEarMeasurementDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(776, 553);
            this.Controls.Add(this.roundedCornerPanelOutliner);
            this.Name = "RealEarMeasurementDialog";
            controlTheme1.Text = InspireStringEnums.InspireStringKeys.FITTING_REAL_EAR_MEASUREMENT_TITLE;
            this.controlThemeProvider.SetTheme(this, controlTheme1);
            ((System.ComponentModel.ISupportInitialize)(this.buttonClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonBeginCancel)).EndInit();
            this.roundedCornerPanelOutliner.ResumeLayout(false);
            this.roundedCornerPanelOutliner.PerformLayout();
            this.roundedCornerPanelCanvas.ResumeLayout(false);
            this.roundedCornerPanelCanvas.PerformLayout();
            this.tableLayoutPanelBeginCloseButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
