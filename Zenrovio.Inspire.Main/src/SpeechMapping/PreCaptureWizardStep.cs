/*
 * Runs the speech-mapping wizard step shown before a capture, where live real-time measurements
 * are displayed. Show sets up buttons and instructions and turns on the input gauge. It then
 * narrows a multi-side selection to the calibrated side and locks the graphs to the current side.
 * It puts a lazily built group of loud, average and soft display options in the lower-left panel,
 * then switches from capture decoration to live decoration and starts real-time. Hide releases the
 * lock and clears the lower-left panel.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Shared.Controls.Widgets;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Handles the logic for when the SpeechMapping Wizard Shows it's PreCapture step
    /// </summary>
    public class PreCaptureWizardStep : ISpeechMappingWizardStep
    {
        private SpeechMappingWizardDirector _WizardDirector;
        private bool _Canceled;
        private OutlineGroupBox _DisplayOptionGroup;
        /// <summary>
        /// Height in pixels given to each display-option row built by CreateOption.
        /// </summary>
        private const int DisplayOptionPanelHeight = 19;

        /// <summary>
        /// Constructs a new PreCaptureWizardStep object
        /// </summary>
        /// <param name="wizardDirector"></param>
        public PreCaptureWizardStep(SpeechMappingWizardDirector wizardDirector)
        {
            _WizardDirector = wizardDirector;
        }

        #region Implementation of ISpeechMappingWizardStep

        /// <summary>
        /// Shows this step
        /// </summary>
        public void Show(ISpeechMappingWizardStep oldStep)
        {
            Canceled = false;

            ButtonIndicator indicator = ButtonIndicator.Next | ButtonIndicator.Close;

            SideHelper calibratedSide = new SideHelper(_WizardDirector.State.GetSpeechMappingCalibratedSide());
            if (calibratedSide.DoesSideIntersect(_WizardDirector.State.CurrentSide))
            {
                indicator |= ButtonIndicator.PatientCalibration;
                _WizardDirector.IManipulateWizardControls.SetButtonText(ButtonIndicator.PatientCalibration, UITranslator.GetString(InspireStringKeys.SpeechMapRecalibrateButtonDefault));
            }

            _WizardDirector.IManipulateWizardControls.ShowButtons(indicator);

            // The input gauge is shown here so levels can be watched before capturing; the final
            // step hides it.
            _WizardDirector.IManipulateWizardControls.InputGaugePanelVisible = true;

            _WizardDirector.IManipulateWizardControls.InstructionsText = UITranslator.GetString(InspireStringKeys.SpeechMapPreRetieveStepInstructions1) + System.Environment.NewLine + System.Environment.NewLine + UITranslator.GetString(InspireStringKeys.SpeechMapPreRetieveStepInstructions2);

            // Called before the side lock below, so the lock applies to the narrowed selection and
            // not to the wider one.
            EnsureOnlyCalibratedSelectedSide();

            //Lock the graphs side buttons to the current side
            _WizardDirector.GraphsSideButtonDecorator.LockCurrentSide();

            _WizardDirector.IManipulateWizardControls.SetLowerLeftPanelContents(DisplayOptionGroup);

            _WizardDirector.TopPanelContent = SpeechMappingWizardDirector.TopPanelType.Graphs;

            // Live decoration goes on and capture decoration comes off before real-time starts,
            // the reverse of the final step's order.
            _WizardDirector.DecorateRealTime();
            _WizardDirector.UnDecorateRealTimeCapture();

            _WizardDirector.StartRealTime();
        }

        /// <summary>
        /// Undoes Show
        /// </summary>
        /// <returns></returns>
        public void Hide(ISpeechMappingWizardStep newStep)
        {
            // Releases the lock taken in Show; real-time is left running here.
            _WizardDirector.GraphsSideButtonDecorator.UnlockCurrentSide();

            _WizardDirector.IManipulateWizardControls.SetLowerLeftPanelContents(null);
        }

        /// <summary>
        /// Other steps can request this step be Cancel
        /// </summary>
        public void Cancel()
        {

        }

        /// <summary>
        /// The step id of this step
        /// </summary>
        public SpeechMappingWizardSteps StepId
        {
            get { return SpeechMappingWizardSteps.PreSpeechCapture; }
        }

        /// <summary>
        /// Did this step get Canceled?  Used by Display Options / AutoWarmUp to tell if this step was canceled or was it timed out
        /// </summary>
        public bool Canceled
        {
            get { return _Canceled; }
            private set { _Canceled = value; }
        }

        /// <summary>
        /// If there are three sides selected then change to just the side we are calibrating against
        /// </summary>
        private void EnsureOnlyCalibratedSelectedSide()
        {
            // Intersects the current side with the calibrated side; the selection changes only
            // when the current side is not a single side and that intersection differs from it, so
            // a selection spanning several sides is narrowed to the calibrated part.
            SideHelper speechMappingCalibratedSide = new SideHelper(_WizardDirector.GetCurrentSide().GetIntersection(_WizardDirector.State.GetSpeechMappingCalibratedSide()));
            if (!_WizardDirector.GetCurrentSide().IsSingleSide && speechMappingCalibratedSide.Side != _WizardDirector.GetCurrentSide().Side)
            {
                _WizardDirector.SelectSide(speechMappingCalibratedSide.Side);
            }
        }

        #endregion

        /// <summary>
        /// The "Display Option" group box
        /// </summary>
        private OutlineGroupBox DisplayOptionGroup
        {
            get
            {
                // Built once and reused by later Show calls, so the three option panels are
                // initialized only once per step instance.
                if (_DisplayOptionGroup == null)
                {
                    _DisplayOptionGroup = new OutlineGroupBox();
                    _DisplayOptionGroup.AntiAliased = true;
                    _DisplayOptionGroup.Text = UITranslator.GetString(InspireStringKeys.SpeechMapPreRetieveStepDisplayOptions);
                    _DisplayOptionGroup.Font = FontTheme.GetFont(ThemeFont.AntiAliasSerif11BoldFont);
                    _DisplayOptionGroup.ForeColor = ColorTheme.GetColor(ThemeColor.GrayColor);

                    DoubleBufferedPanel displayOptionHolder = new DoubleBufferedPanel();
                    displayOptionHolder.Font = FontTheme.GetFont(ThemeFont.AntiAliasSerif9Font);
                    displayOptionHolder.Padding = new Padding(6, 22, 6, 4);
                    // Holder size is 200 plus left and right padding wide, 212 pixels, and 59 plus
                    // top and bottom padding minus 2 high, (59 + 22 + 4) - 2 = 83 pixels; the
                    // group box takes the same size.
                    const int SizeUnits = 59;
                    displayOptionHolder.Size = new System.Drawing.Size(200 + displayOptionHolder.Padding.Left + displayOptionHolder.Padding.Right,
                        (SizeUnits + displayOptionHolder.Padding.Top + displayOptionHolder.Padding.Bottom) - 2);
                    displayOptionHolder.Location = new System.Drawing.Point(0, 0);
                    // With DockStyle.Top the control added last is docked first and sits on top,
                    // so soft appears above average and loud at the bottom.
                    displayOptionHolder.Controls.Add(CreateOption(_WizardDirector.LoudAdapter));
                    displayOptionHolder.Controls.Add(CreateOption(_WizardDirector.AverageAdapter));
                    displayOptionHolder.Controls.Add(CreateOption(_WizardDirector.SoftAdapter));

                    _DisplayOptionGroup.Size = displayOptionHolder.Size;
                    _DisplayOptionGroup.Controls.Add(displayOptionHolder);
                }
                return _DisplayOptionGroup;
            }
        }

        /// <summary>
        /// Creates a Option control from a given SpeechMappingDisplayOptionAdapter object
        /// </summary>
        /// <param name="displayOptionAdapter"></param>
        /// <returns></returns>
        private SingleRealTimeDisplayOptionPanel CreateOption(SpeechMappingDisplayOptionAdapter displayOptionAdapter)
        {
            SingleRealTimeDisplayOptionPanel panel = new SingleRealTimeDisplayOptionPanel();
            panel.Height = DisplayOptionPanelHeight;
            // The adapter passed in supplies the option's content; the height is set before
            // Initialize, and docking to the top stacks the rows inside the holder.
            panel.Initialize(displayOptionAdapter);
            panel.Dock = DockStyle.Top;
            return panel;
        }
    }
}
