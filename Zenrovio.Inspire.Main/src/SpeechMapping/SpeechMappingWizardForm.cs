/*
 * Hosts the speech mapping wizard in a fixed dialog whose closing is controlled by a director
 * object rather than by the user. On load the form creates the director, subscribes to its close
 * request, shows it and starts the wizard. Any close attempt is cancelled until the director
 * raises its close request, which sets a flag and then closes the form. Closing hides the
 * director, and disposal unsubscribes and disposes it. After the form closes,
 * PerformPostCloseActions reads the landing view chosen in the panel and uses it to record a
 * return view or navigate, then schedules the real-time view to be shown.
 */
using Zenrovio.Inspire.Framework.MVC;
using System;
    using System.ComponentModel;
    using System.Windows.Forms;
using Zenrovio.Inspire.Main.RealTimeCapture;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Form for use of the Speech Mapping Wizard
    /// </summary>
    public class SpeechMappingWizardForm : ShellFormView, IPostCloseActions
    {
        #region Constructors - Public
        /// <summary>
        /// isInitial decides later, in PerformPostCloseActions, whether the chosen landing view is
        /// stored on the model or navigated to at once.
        /// </summary>
        public SpeechMappingWizardForm(bool isInitial)
        {
            InitializeComponent();
            _isInitial = isInitial;
        }
        #endregion Constructors - Public

        #region Methods - Protected

        protected override void OnLoad(EventArgs e)
        {
            // The director receives this form so it can reach the panel through the internal
            // accessors below.
            _Director = new SpeechMappingWizardDirector(this);
            // The handler is attached before StartWizard, so a close request raised while the
            // wizard starts is still handled.
            _Director.CloseRequest += SpeechMappingWizardDirector_CloseRequest;
            _Director.Show();
            _Director.StartWizard();

            base.OnLoad(e);
        }

        private void SpeechMappingWizardDirector_CloseRequest(object sender, EventArgs e)
        {
            // This flag must be set before Close(); otherwise OnFormClosing cancels the close.
            _EnableClose = true;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Any close the director did not request is cancelled. ControlBox is false, so the
            // dialog has no close button either.
            if (!_EnableClose)
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Raises the <see cref="Form.Closed"/> event and hides the Speech Mapping Wizard.
        /// </summary>
        /// <param name="e">The event arguments</param>   
        protected override void OnClosed(EventArgs e)
        {
            _Director.Hide();
            base.OnClosed(e);
        }

        /// <summary>
        /// Releases the unmanaged resources used by <see cref="SpeechMappingWizardForm"/>.
        /// </summary>
        /// <param name="disposing">True if the control is being disposed; false if the control is being finalized</param>   
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check lets Dispose run when OnLoad never ran, and clearing the field
                // means a second Dispose skips the director.
                if (_Director != null)
                {
                    // The handler is detached before disposal so the director no longer holds this
                    // form's handler.
                    _Director.CloseRequest -= SpeechMappingWizardDirector_CloseRequest;
                    _Director.Dispose();
                    _Director = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion Methods - Protected

        #region Methods - Public
        /// <summary>
        /// Indicates whether the specified workflow is available.
        /// </summary>
        /// <param name="feature">The specified workflow</param>
        /// <returns>true if the specified workflow is available; false otherwise</returns>
        public override bool IsFeatureAvailable(Zenrovio.Inspire.Framework.MVC.FittingFeatures feature)
        {
            // REM, FineTune and Settings are always reported unavailable while the wizard is
            // shown; every other feature defers to the model.
            switch (feature)
            {
                case Zenrovio.Inspire.Framework.MVC.FittingFeatures.REM:
                case Zenrovio.Inspire.Framework.MVC.FittingFeatures.FineTune:
                case Zenrovio.Inspire.Framework.MVC.FittingFeatures.Settings:
                    return false;
                default:
                    return base.Controller.Model.SupportsFeature(feature);
            }
        }

        /// <summary>
        /// Accessor to the SpeechMappingWizardPanel
        /// </summary>
        internal IManipulateSpeechMappingWizardControls IManipulateSpeechMappingWizardControls
        {
            get
            {
                return speechMappingWizardPanel;
            }
        }

        /// <summary>
        /// Accessor to RealTimeInputGaugePanel
        /// </summary>
        internal RealTimeInputGaugePanel InputGaugePanel
        {
            get
            {
                return speechMappingWizardPanel.InputGaugePanel;
            }
        }

        /// <summary>
        /// Returns the value the UserSpecifiedLandingView from the SpeechMappingWizardPanel.
        /// </summary>
        internal FittingViewType UserSpecifiedLandingView
        {
            get
            {
                return IManipulateSpeechMappingWizardControls.UserSpecifiedLandingView;
            }
        }

        /// <summary>
        /// Processes post close actions.
        /// </summary>
        public void PerformPostCloseActions()
        {
            // For example, an initial run where the landing view is None stores None on the model;
            // a later run with None skips both branches.
            if (_isInitial)
            {
                base.Controller.Model.ReturnFittingViewType = this.UserSpecifiedLandingView;
            }
            else if (this.UserSpecifiedLandingView != FittingViewType.None)
            {
                AppController.Instance.NavigateToFitting(this.UserSpecifiedLandingView);
            }

            // The real-time view is only switched on when a landing view was chosen and it is not
            // already presented.
            if (this.UserSpecifiedLandingView != FittingViewType.None &&
               !base.Controller.RealTimePresentationMediator.IsRealTimeViewPresented)
            {
                // The controller is captured in a local so the delegate uses this reference when
                // it runs.
                var inspireFittingController = base.Controller;

                AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                    {
                        // The flag is set before the refresh, so the presentation rules are
                        // refreshed with the view already marked as presented.
                        inspireFittingController.RealTimePresentationMediator.IsRealTimeViewPresented = true;
                        inspireFittingController.RealTimePresentationMediator.RefreshPresentationRules(true);
                    }));
            }
        }
        #endregion Methods - Public

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeechMappingWizardForm));
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.speechMappingWizardPanel = new Zenrovio.Inspire.Main.SpeechMapping.SpeechMappingWizardPanel(this.Controller);
            this.resourceContextChooser = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.SuspendLayout();
            // 
            // speechMappingWizardPanel
            // 
            this.speechMappingWizardPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.speechMappingWizardPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.speechMappingWizardPanel.Location = new System.Drawing.Point(0, 0);
            this.speechMappingWizardPanel.Name = "speechMappingWizardPanel";
            this.speechMappingWizardPanel.Size = new System.Drawing.Size(840, 655);
            this.speechMappingWizardPanel.TabIndex = 0;
            // 
            // SpeechMappingWizardForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(840, 655);
            this.ControlBox = false;
            this.Controls.Add(this.speechMappingWizardPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SpeechMappingWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            controlTheme1.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.HINT_VALUE_1641239);
            this.controlThemeProvider.SetTheme(this, controlTheme1);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        #region Member Variables
        private bool _isInitial = false;
        /// <summary>
        /// Stays false until the director asks to close; OnFormClosing reads it to allow or cancel
        /// closing.
        /// </summary>
        private bool _EnableClose = false;
        /// <summary>
        /// Owned by this form: created in OnLoad and disposed in Dispose.
        /// </summary>
        private SpeechMappingWizardDirector _Director = null;

        private System.ComponentModel.IContainer components = null;
        private Zenrovio.Inspire.Main.SpeechMapping.SpeechMappingWizardPanel speechMappingWizardPanel;
        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser resourceContextChooser;
        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;
        #endregion Member Variables
    }
}
