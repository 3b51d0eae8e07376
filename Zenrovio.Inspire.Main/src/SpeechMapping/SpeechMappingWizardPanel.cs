/*
 * A WinForms user control that frames a speech-mapping wizard: a row of round buttons, an
 * instructions label, an input gauge group and table-layout cells that a caller fills with its own
 * controls. Callers drive it only through the explicitly implemented
 * IManipulateSpeechMappingWizardControls interface: flag sets choose which buttons are shown and
 * enabled, content setters swap controls into fixed cells, and click events are forwarded straight
 * to the buttons. Painting waits until the controller has a model and then picks the Topaz
 * gradient or a bordered white fill, with both the border and the client panel placed relative to
 * the close button.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    public class SpeechMappingWizardPanel : UserControl, IManipulateSpeechMappingWizardControls
    {
        /// <summary>
        /// Read only through MainController, which throws when this is null, so a null controller
        /// fails on the first paint.
        /// </summary>
        private readonly InspireFittingController _mainController;
        /// <summary>
        /// Null until the controller has a model; after that it caches the Topaz feature check for
        /// the life of the panel.
        /// </summary>
        private bool? _isTopazFitting;
        private FittingViewType _UserSpecifiedLandingView;

        private System.ComponentModel.IContainer components;
        private ResourceContextChooser resourceContextChooser;
        private ControlThemeProvider controlThemeProvider;
        private RoundButton closeButton;
        private RoundButton nextButton;
        private RoundButton recaptureButton;
        private DoubleBufferedTableLayoutPanel clientPanel;
        private RealTimeCapture.RealTimeInputGaugePanel inputGaugePanel;
        private AntiAliasLabel instructionsLabel;
        private DoubleBufferedTableLayoutPanel lowerLeftPanel;
        private RoundButton cancelButton;
        private RoundButton soundCalibrationButton;
        private RoundButton patientCalibrationButton;
        private RoundButton retryButton;
        private OutlineGroupBox groupInput;

        /// <summary>
        /// Cancel and recapture are moved onto the next button's spot, and sound calibration onto
        /// patient calibration's spot, so each pair shares one place and ShowButtons decides which
        /// is seen; only next and close start visible.
        /// </summary>
        public SpeechMappingWizardPanel(InspireFittingController mainController)
        {
            InitializeComponent();

            _mainController = mainController;
            
            retryButton.Visible = false;

            cancelButton.Location = nextButton.Location;
            cancelButton.Visible = false;

            recaptureButton.Location = nextButton.Location;
            recaptureButton.Visible = false;

            soundCalibrationButton.Location = patientCalibrationButton.Location;
            soundCalibrationButton.Visible = false;
            patientCalibrationButton.Visible = false;
            this.BackgroundImage = ThemeDataManager.Instance.GetThemeImage(ThemeImage.IMAGE_MAIN_BACKGROUND_IMAGE);
            // Must run after InitializeComponent, because the bounds depend on the close button's
            // designer position and on the control's current client size.
            clientPanel.Bounds = ClientPanelBounds;
        }

        /// <summary>
        /// Until a model exists nothing beyond the base background is drawn; otherwise Topaz
        /// fittings get the shared gradient fill, and all others get a white fill inside a 3-pixel
        /// border whose colour fades vertically over the control's bounds.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (!IsTopazFitting.HasValue)
            {
                return;
            }

            if (IsTopazFitting.Value)
            {
                CommonDrawingFunctions.FillGradientBackgroundForTopaz(this, e);
            }
            else
            {
                using (var backfill = new SolidBrush(Color.White))
                using(var borderPen = new Pen(new LinearGradientBrush(this.Bounds, ColorTheme.GetColor(ThemeColor.COLOR_COUNSELING_WIZARD_BACKGROUND), ColorTheme.GetColor(ThemeColor.COLOR_COUNSELING_WIZARD_BORDER), LinearGradientMode.Vertical), 3f))
                {
                    Padding margin = DrawingBorderMargin;
                    CommonDrawingFunctions.DrawBorderAndFillControl(this, e.Graphics, backfill, borderPen, margin.Top, margin.Bottom, margin.Left, margin.Right, true, true, true, true);
                }
            }
        }

        internal RealTimeCapture.RealTimeInputGaugePanel InputGaugePanel
        {
            get { return inputGaugePanel; }
        }

        /// <summary>
        /// Recomputed on each read while the model is still null, so an early paint does not fix
        /// the value; the first read with a model stores the answer.
        /// </summary>
        private bool? IsTopazFitting
        {
            get
            {
                if (_isTopazFitting == null && MainController.Model != null)
                {
                    _isTopazFitting = State.SupportsFeature(FittingFeatures.TOPAZ);
                }

                return _isTopazFitting;
            }
        }

        private FittingModel State
        {
            get
            {
                if (MainController.Model == null)
                {
                    throw new System.Exception("FittingModel is null");
                }

                return MainController.Model;
            }
        }

        private InspireFittingController MainController
        {
            get
            {
                if (_mainController == null)
                {
                    throw new System.Exception("InspireFittingController is null");
                }

                return _mainController;
            }
        }      

        /// <summary>
        /// Left and top are fixed; right adds 3 px to the gap right of the close button, and bottom
        /// is twice the gap below it plus its height, so the border ends above the button row. With
        /// the designer values (596x538 control, close button at 455,495 sized 113x23) this gives
        /// Left 40, Top 60, Right 596-568+3=31, Bottom 2*(538-518)+23=63, putting the border's
        /// bottom edge at y 475, above buttons at y 495.
        /// </summary>
        private Padding DrawingBorderMargin
        {
            get
            {
                Padding margin = new Padding(40, 60, ClientRectangle.Right - closeButton.Right + 3, 2 * (ClientRectangle.Bottom - closeButton.Bottom) + closeButton.Height);
                return margin;
            }
        }

        private Rectangle ClientPanelBounds
        {
            get
            {
                Padding margin = DrawingBorderMargin;
                // Insets 5 px inside the border on each side; with the margins from the example
                // above this yields x 45, y 65, width 596-40-31-10=515, height 538-60-63-10=405.
                return new Rectangle(margin.Left + 5, margin.Top + 5, ClientRectangle.Width - margin.Left - margin.Right - 10, ClientRectangle.Height - margin.Top - margin.Bottom - 10);
                
            }
        }

        /// <summary>
        /// Each button is shown only if its flag is in the set, so a combined value can show
        /// several; the same set is then passed to EnableButtons, which leaves every shown button
        /// enabled and every hidden one disabled. To show a button disabled, call EnableButtons
        /// afterwards with a smaller set.
        /// </summary>
        void IManipulateSpeechMappingWizardControls.ShowButtons(ButtonIndicator buttonIndicator)
        {
            nextButton.Visible = (buttonIndicator & ButtonIndicator.Next) == ButtonIndicator.Next;
            closeButton.Visible = (buttonIndicator & ButtonIndicator.Close) == ButtonIndicator.Close;
            retryButton.Visible = (buttonIndicator & ButtonIndicator.Retry) == ButtonIndicator.Retry;
            recaptureButton.Visible = (buttonIndicator & ButtonIndicator.Recapture) == ButtonIndicator.Recapture;
            cancelButton.Visible = (buttonIndicator & ButtonIndicator.Cancel) == ButtonIndicator.Cancel;
            soundCalibrationButton.Visible = (buttonIndicator & ButtonIndicator.SoundCalibration) == ButtonIndicator.SoundCalibration;
            patientCalibrationButton.Visible = (buttonIndicator & ButtonIndicator.PatientCalibration) == ButtonIndicator.PatientCalibration;
            ((IManipulateSpeechMappingWizardControls)this).EnableButtons(buttonIndicator);
        }

        void IManipulateSpeechMappingWizardControls.EnableButtons(ButtonIndicator buttonIndicator)
        {
            nextButton.Enabled = (buttonIndicator & ButtonIndicator.Next) == ButtonIndicator.Next;
            closeButton.Enabled = (buttonIndicator & ButtonIndicator.Close) == ButtonIndicator.Close;
            retryButton.Enabled = (buttonIndicator & ButtonIndicator.Retry) == ButtonIndicator.Retry;
            recaptureButton.Enabled = (buttonIndicator & ButtonIndicator.Recapture) == ButtonIndicator.Recapture;
            cancelButton.Enabled = (buttonIndicator & ButtonIndicator.Cancel) == ButtonIndicator.Cancel;
            soundCalibrationButton.Enabled = (buttonIndicator & ButtonIndicator.SoundCalibration) == ButtonIndicator.SoundCalibration;
            patientCalibrationButton.Enabled = (buttonIndicator & ButtonIndicator.PatientCalibration) == ButtonIndicator.PatientCalibration;
        }

        /// <summary>
        /// Matches a single flag value only; a combined value matches no case and nothing changes.
        /// </summary>
        void IManipulateSpeechMappingWizardControls.SetButtonText(ButtonIndicator buttonIndicator, string text)
        {
            switch (buttonIndicator)
            {
                case ButtonIndicator.Next:
                    nextButton.Text = text;
                    break;
                case ButtonIndicator.Close:
                    closeButton.Text = text;
                    break;
                case ButtonIndicator.Retry:
                    retryButton.Text = text;
                    break;
                case ButtonIndicator.Recapture:
                    recaptureButton.Text = text;
                    break;
                case ButtonIndicator.Cancel:
                    cancelButton.Text = text;
                    break;
                case ButtonIndicator.SoundCalibration:
                    soundCalibrationButton.Text = text;
                    break;
                case ButtonIndicator.PatientCalibration:
                    patientCalibrationButton.Text = text;
                    break;
            }
        }

        /// <summary>
        /// Handlers are attached directly to the button's Click, so the sender they receive is the
        /// button itself, not this panel.
        /// </summary>
        event System.EventHandler IManipulateSpeechMappingWizardControls.CloseButtonClick
        {
            add { closeButton.Click += value; }
            remove { closeButton.Click -= value; }
        }
        event System.EventHandler IManipulateSpeechMappingWizardControls.NextButtonClick
        {
            add { nextButton.Click += value; }
            remove { nextButton.Click -= value; }
        }
        event System.EventHandler IManipulateSpeechMappingWizardControls.RetryButtonClick
        {
            add { retryButton.Click += value; }
            remove { retryButton.Click -= value; }
        }
        event System.EventHandler IManipulateSpeechMappingWizardControls.RecaptureButtonClick
        {
            add { recaptureButton.Click += value; }
            remove { recaptureButton.Click -= value; }
        }

        event System.EventHandler IManipulateSpeechMappingWizardControls.CancelButtonClick
        {
            add { cancelButton.Click += value; }
            remove { cancelButton.Click -= value; }
        }

        event System.EventHandler IManipulateSpeechMappingWizardControls.SoundCalibrationButtonClick
        {
            add { soundCalibrationButton.Click += value; }
            remove { soundCalibrationButton.Click -= value; }
        }

        event System.EventHandler IManipulateSpeechMappingWizardControls.PatientCalibrationButtonClick
        {
            add { patientCalibrationButton.Click += value; }
            remove { patientCalibrationButton.Click -= value; }
        }

        /// <summary>
        /// The next button is made visible and enabled before PerformClick so the programmatic
        /// click reaches NextButtonClick handlers; the button stays visible afterwards.
        /// </summary>
        void IManipulateSpeechMappingWizardControls.MoveNext()
        {
            nextButton.Visible = true;
            nextButton.Enabled = true;
            nextButton.PerformClick();
        }

        void IManipulateSpeechMappingWizardControls.MovePrevious()
        {
        }

        /// <summary>
        /// Toggles the whole group box, its header included, not only the gauge inside it.
        /// </summary>
        bool IManipulateSpeechMappingWizardControls.InputGaugePanelVisible
        {
            get { return groupInput.Visible; }
            set { groupInput.Visible = value; }
        }

        string IManipulateSpeechMappingWizardControls.InstructionsText
        {
            get
            {
                return instructionsLabel.Text;
            }
            set
            {
                instructionsLabel.Text = value;
            }
        }

        /// <summary>
        /// Row 1 of the lower-left panel, below the instructions label, which occupies row 0.
        /// </summary>
        void IManipulateSpeechMappingWizardControls.SetLowerLeftPanelContents(Control control)
        {
            SetContent(lowerLeftPanel, 0, 1, control);
        }

        /// <summary>
        /// Row 0 of the client panel is fixed at 303 px high; the control spans both columns so it
        /// is not confined to the left column.
        /// </summary>
        void IManipulateSpeechMappingWizardControls.SetTopPanelContents(Control control)
        {
            SetContent(clientPanel, 0, 0, control);

            if (control != null)
            {
                clientPanel.SetColumnSpan(control, 2);
            }
        }

        /// <summary>
        /// Row 1 sizes to its content, between the fixed top row and the bottom row holding the
        /// instructions and input gauge.
        /// </summary>
        void IManipulateSpeechMappingWizardControls.SetMiddlePanelContents(Control control)
        {
            SetContent(clientPanel, 0, 1, control);

            if (control != null)
            {
                clientPanel.SetColumnSpan(control, 2);
            }
        }

        /// <summary>
        /// Replaces whatever occupies the cell. Passing the control already there returns early so
        /// it is not removed and re-added, and null simply empties the cell. The removed control is
        /// only detached, not disposed, so the caller still owns it.
        /// </summary>
        private void SetContent(DoubleBufferedTableLayoutPanel panel, int column, int row, Control control)
        {
            var currentControl = panel.GetControlFromPosition(column, row);
            if (currentControl != null)
            {
                if (currentControl.Equals(control))
                {
                    //already set
                    return;
                }

                panel.Controls.Remove(currentControl);
            }

            if (control != null)
            {
                panel.Controls.Add(control, column, row);
            }
        }

        /// <summary>
        /// Only stored here for callers to read back; nothing in this panel uses it.
        /// </summary>
        FittingViewType IManipulateSpeechMappingWizardControls.UserSpecifiedLandingView
        {
            get { return _UserSpecifiedLandingView;}
            set { _UserSpecifiedLandingView = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // The container holds the resource chooser and theme provider, which were created with
            // it in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called once per button, so each button gets its own style instance rather than sharing
        /// one.
        /// </summary>
        private static RoundButtonStyle CreatePushedStyle()
        {
            return new RoundButtonStyle(Color.FromArgb(88, 89, 91), Color.White, Color.FromArgb(204, 204, 204), LinearGradientMode.Vertical, Color.FromArgb(204, 204, 204), Color.FromArgb(204, 204, 204), Color.White, LinearGradientMode.Vertical, Color.FromArgb(88, 89, 91));
        }

        /// <summary>
        /// Layout is suspended while children are created and placed, then resumed. Fonts, colours
        /// and button texts come from the theme provider by key, not from literal strings. The
        /// client panel has two columns (a stretching left one and an auto-sized right one) and
        /// three rows; row 2 holds the lower-left panel with the instructions label and the input
        /// group holding the gauge.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ControlTheme instructionsLabelTheme = new ControlTheme();
            ControlTheme groupInputTheme = new ControlTheme();
            RoundButtonControlTheme closeButtonTheme = new RoundButtonControlTheme();
            RoundButtonControlTheme nextButtonTheme = new RoundButtonControlTheme();
            RoundButtonControlTheme recaptureButtonTheme = new RoundButtonControlTheme();
            RoundButtonControlTheme cancelButtonTheme = new RoundButtonControlTheme();
            RoundButtonControlTheme soundCalibrationButtonTheme = new RoundButtonControlTheme();
            RoundButtonControlTheme patientCalibrationButtonTheme = new RoundButtonControlTheme();
            RoundButtonControlTheme retryButtonTheme = new RoundButtonControlTheme();
            this.resourceContextChooser = new ResourceContextChooser(this.components);
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.instructionsLabel = new AntiAliasLabel();
            this.groupInput = new OutlineGroupBox();
            this.inputGaugePanel = new RealTimeCapture.RealTimeInputGaugePanel();
            this.closeButton = new RoundButton();
            this.nextButton = new RoundButton();
            this.recaptureButton = new RoundButton();
            this.cancelButton = new RoundButton();
            this.soundCalibrationButton = new RoundButton();
            this.patientCalibrationButton = new RoundButton();
            this.retryButton = new RoundButton();
            this.clientPanel = new DoubleBufferedTableLayoutPanel();
            this.lowerLeftPanel = new DoubleBufferedTableLayoutPanel();
            this.groupInput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.closeButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nextButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.recaptureButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.soundCalibrationButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.patientCalibrationButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.retryButton)).BeginInit();
            this.clientPanel.SuspendLayout();
            this.lowerLeftPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // instructionsLabel
            // 
            this.instructionsLabel.AutoSize = true;
            this.instructionsLabel.DisabledTextColor = Color.Empty;
            this.instructionsLabel.Dock = DockStyle.Fill;
            this.instructionsLabel.HighlightBackColor = Color.White;
            this.instructionsLabel.HighlightBorderColor = Color.Black;
            this.instructionsLabel.HighlightText = false;
            this.instructionsLabel.Location = new Point(3, 0);
            this.instructionsLabel.Name = "instructionsLabel";
            this.instructionsLabel.Size = new Size(334, 108);
            this.instructionsLabel.TabIndex = 0;
            this.instructionsLabel.TextAlign = ContentAlignment.MiddleLeft;
            instructionsLabelTheme.Font = ThemeFont.FONT_WIZARD_INSTRUCTIONS;
            instructionsLabelTheme.ForeColor = ThemeColor.COLOR_WIZARD_TEXT;
            this.controlThemeProvider.SetTheme(this.instructionsLabel, instructionsLabelTheme);
            // 
            // groupInput
            // 
            this.groupInput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.groupInput.AntiAliased = true;
            this.groupInput.BorderWidth = 1;
            this.groupInput.Controls.Add(this.inputGaugePanel);
            this.groupInput.Location = new Point(348, 306);
            this.groupInput.Margin = new Padding(5, 3, 15, 3);
            this.groupInput.Name = "groupInput";
            this.groupInput.Size = new Size(160, 108);
            this.groupInput.TabIndex = 2;
            this.groupInput.TabStop = false;
            groupInputTheme.Font = ThemeFont.FONT_GROUPBOX_HEADER;
            groupInputTheme.ForeColor = ThemeColor.COLOR_WIZARD_TEXT;
            groupInputTheme.Text = InspireStringKeys.SPEECH_MAPPING_INPUT;
            this.controlThemeProvider.SetTheme(this.groupInput, groupInputTheme);
            // 
            // inputGaugePanel
            // 
            this.inputGaugePanel.BorderVisible = false;
            this.inputGaugePanel.Dock = DockStyle.Fill;
            this.inputGaugePanel.Location = new Point(3, 20);
            this.inputGaugePanel.Margin = new Padding(0);
            this.inputGaugePanel.Name = "inputGaugePanel";
            this.inputGaugePanel.Size = new Size(154, 85);
            this.inputGaugePanel.TabIndex = 1;
            this.inputGaugePanel.TabStop = false;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.BackColor = Color.Transparent;
            this.closeButton.Location = new Point(455, 495);
            this.closeButton.Name = "closeButton";
            this.closeButton.PushedStyle = CreatePushedStyle();
            this.closeButton.Size = new Size(113, 23);
            this.closeButton.TabIndex = 1;
            closeButtonTheme.RoundButtonTheme = RoundButtonTheme.Default;
            closeButtonTheme.Text = InspireStringKeys.CLOSE;
            this.controlThemeProvider.SetTheme(this.closeButton, closeButtonTheme);
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // nextButton
            // 
            this.nextButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.nextButton.BackColor = Color.Transparent;
            this.nextButton.Location = new Point(336, 496);
            this.nextButton.Name = "nextButton";
            this.nextButton.PushedStyle = CreatePushedStyle();
            this.nextButton.Size = new Size(113, 23);
            this.nextButton.TabIndex = 0;
            nextButtonTheme.RoundButtonTheme = RoundButtonTheme.Default;
            nextButtonTheme.Text = InspireStringKeys.NEXT;
            this.controlThemeProvider.SetTheme(this.nextButton, nextButtonTheme);
            this.nextButton.UseVisualStyleBackColor = true;
            // 
            // recaptureButton
            // 
            this.recaptureButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.recaptureButton.BackColor = Color.Transparent;
            this.recaptureButton.Location = new Point(336, 472);
            this.recaptureButton.Name = "recaptureButton";
            this.recaptureButton.PushedStyle = CreatePushedStyle();
            this.recaptureButton.Size = new Size(113, 23);
            this.recaptureButton.TabIndex = 4;
            recaptureButtonTheme.RoundButtonTheme = RoundButtonTheme.Default;
            recaptureButtonTheme.Text = InspireStringKeys.RECAPTURE;
            this.controlThemeProvider.SetTheme(this.recaptureButton, recaptureButtonTheme);
            this.recaptureButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.BackColor = Color.Transparent;
            this.cancelButton.Location = new Point(336, 451);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.PushedStyle = CreatePushedStyle();
            this.cancelButton.Size = new Size(113, 23);
            this.cancelButton.TabIndex = 5;
            cancelButtonTheme.RoundButtonTheme = RoundButtonTheme.Default;
            cancelButtonTheme.Text = InspireStringKeys.CANCEL;
            this.controlThemeProvider.SetTheme(this.cancelButton, cancelButtonTheme);
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // soundCalibrationButton
            // 
            this.soundCalibrationButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.soundCalibrationButton.BackColor = Color.Transparent;
            this.soundCalibrationButton.Location = new Point(52, 472);
            this.soundCalibrationButton.Name = "soundCalibrationButton";
            this.soundCalibrationButton.PushedStyle = CreatePushedStyle();
            this.soundCalibrationButton.Size = new Size(158, 23);
            this.soundCalibrationButton.TabIndex = 6;
            soundCalibrationButtonTheme.RoundButtonTheme = RoundButtonTheme.Default;
            soundCalibrationButtonTheme.Text = InspireStringKeys.SOUND_CALIBRATION;
            this.controlThemeProvider.SetTheme(this.soundCalibrationButton, soundCalibrationButtonTheme);
            this.soundCalibrationButton.UseVisualStyleBackColor = true;
            // 
            // patientCalibrationButton
            // 
            this.patientCalibrationButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.patientCalibrationButton.BackColor = Color.Transparent;
            this.patientCalibrationButton.Location = new Point(52, 496);
            this.patientCalibrationButton.Name = "patientCalibrationButton";
            this.patientCalibrationButton.PushedStyle = CreatePushedStyle();
            this.patientCalibrationButton.Size = new Size(158, 23);
            this.patientCalibrationButton.TabIndex = 7;
            patientCalibrationButtonTheme.RoundButtonTheme = RoundButtonTheme.Default;
            patientCalibrationButtonTheme.Text = InspireStringKeys.PATIENT_CALIBRATION;
            this.controlThemeProvider.SetTheme(this.patientCalibrationButton, patientCalibrationButtonTheme);
            this.patientCalibrationButton.UseVisualStyleBackColor = true;
            // 
            // retryButton
            // 
            this.retryButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.retryButton.BackColor = Color.Transparent;
            this.retryButton.Location = new Point(217, 496);
            this.retryButton.Name = "retryButton";
            this.retryButton.PushedStyle = CreatePushedStyle();
            this.retryButton.Size = new Size(113, 23);
            this.retryButton.TabIndex = 8;
            retryButtonTheme.RoundButtonTheme = RoundButtonTheme.Default;
            retryButtonTheme.Text = InspireStringKeys.RETRY;
            this.controlThemeProvider.SetTheme(this.retryButton, retryButtonTheme);
            this.retryButton.UseVisualStyleBackColor = true;
            // 
            // clientPanel
            // 
            this.clientPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.clientPanel.BackColor = Color.Transparent;
            this.clientPanel.ColumnCount = 2;
            this.clientPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.clientPanel.ColumnStyles.Add(new ColumnStyle());
            this.clientPanel.Controls.Add(this.lowerLeftPanel, 0, 2);
            this.clientPanel.Controls.Add(this.groupInput, 1, 2);
            this.clientPanel.Location = new Point(35, 34);
            this.clientPanel.Name = "clientPanel";
            this.clientPanel.RowCount = 3;
            this.clientPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 303F));
            this.clientPanel.RowStyles.Add(new RowStyle());
            this.clientPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.clientPanel.Size = new Size(523, 417);
            this.clientPanel.TabIndex = 2;
            // 
            // lowerLeftPanel
            // 
            this.lowerLeftPanel.ColumnCount = 1;
            this.lowerLeftPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.lowerLeftPanel.Controls.Add(this.instructionsLabel, 0, 0);
            this.lowerLeftPanel.Dock = DockStyle.Fill;
            this.lowerLeftPanel.Location = new Point(0, 306);
            this.lowerLeftPanel.Margin = new Padding(0, 3, 3, 3);
            this.lowerLeftPanel.Name = "lowerLeftPanel";
            this.lowerLeftPanel.RowCount = 2;
            this.lowerLeftPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.lowerLeftPanel.RowStyles.Add(new RowStyle());
            this.lowerLeftPanel.Size = new Size(340, 108);
            this.lowerLeftPanel.TabIndex = 0;
            // 
            // SpeechMappingWizardPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.Controls.Add(this.retryButton);
            this.Controls.Add(this.patientCalibrationButton);
            this.Controls.Add(this.soundCalibrationButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.recaptureButton);
            this.DoubleBuffered = true;
            this.Name = "SpeechMappingWizardPanel";
            this.Size = new Size(596, 538);
            this.groupInput.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.closeButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nextButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.recaptureButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.soundCalibrationButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.patientCalibrationButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.retryButton)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.lowerLeftPanel.ResumeLayout(false);
            this.lowerLeftPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
