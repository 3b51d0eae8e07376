/*
 * Runs the last step of the speech-mapping wizard, shown after a capture, where the fitter can
 * recapture, recalibrate or leave the wizard for another fitting view. Show sets up the wizard
 * controls through the director and stops live real-time display in favour of the captured data.
 * It builds a middle panel with the average speech input of the newest speech-mapping capture per
 * side. Hide releases the side lock and clears both panels that Show filled. The lower-left
 * options panel is built once and reused, and its buttons close the wizard and open the chosen
 * view.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using System.Linq;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Handles the logic for when the SpeechMapping Wizard Shows it's final step
    /// </summary>
    public class FinalWizardStep : ISpeechMappingWizardStep
    {
        /// <summary>
        /// Left and right fitting instruments given at construction; only the fine-tuning click
        /// reads them, taking the left one when it has an Instrument and the right one otherwise.
        /// </summary>
        private FittingInstrument _leftFI;
        private FittingInstrument _rightFI;
        /// <summary>
        /// Director that every control, state and real-time call of this step goes through; the
        /// step holds no UI of its own apart from the options panel it builds once.
        /// </summary>
        private SpeechMappingWizardDirector _WizardDirector;
        /// <summary>
        /// Backing field for Canceled; within this class it is only ever set, to false, by Show.
        /// </summary>
        private bool _Canceled;
        /// <summary>
        /// Built on the first read of UserOptionsPanel and kept for later Show calls, so its
        /// buttons and their click handlers are created once per step instance.
        /// </summary>
        private DoubleBufferedTableLayoutPanel _UserOptionsPanel;

        /// <summary>
        /// Constructs a new FinalWizardStep object
        /// </summary>
        /// <param name="wizardDirector"></param>
        /// <param name="leftFI"></param>
        /// <param name="rightFI"></param>
        public FinalWizardStep(SpeechMappingWizardDirector wizardDirector, FittingInstrument leftFI, FittingInstrument rightFI)
        {
            _WizardDirector = wizardDirector;
            _leftFI = leftFI;
            _rightFI = rightFI;
        }

        /// <summary>
        /// Builds a two-column panel with one average-input label per side, or returns null when
        /// the derived side is Side.None or no composite capture data exists yet; Show passes the
        /// result straight to the middle panel, so null leaves it empty.
        /// </summary>
        private DoubleBufferedTableLayoutPanel CreateAverageInputPanel()
        {
            //get the current side we're dealing with
            SideHelper currentSide = _WizardDirector.GetCurrentSide();

            // The sides to report come from the current side and the side the director reports as
            // live-disconnected, combined through GetComplement; only a result other than
            // Side.None leads to a panel.
            SideHelper tempSide = new SideHelper(currentSide.GetComplement(_WizardDirector.GetLiveDisconnectedSide().Side));

            //if the sides are not Unknown (cross-fit broken stethos), and there is some results
            if (tempSide.Side != Side.None && _WizardDirector.RealTimeCaptureManager.CompositeDataCollection.Count > 0)
            {
                // Two 50% columns hold the right-side label in column 0 and the left-side label in
                // column 1; AutoSize with GrowAndShrink lets the panel fit its labels.
                DoubleBufferedTableLayoutPanel resultPanel = new DoubleBufferedTableLayoutPanel();
                resultPanel.ColumnCount = 2;
                resultPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
                resultPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
                resultPanel.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
                resultPanel.Margin = new Padding(3, 0, 3, 0);
                resultPanel.AutoSize = true;
                resultPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                //use the last composite data
                RealTimeCaptureCompositeData compositeData = _WizardDirector.RealTimeCaptureManager.CompositeDataCollection[_WizardDirector.RealTimeCaptureManager.CompositeDataCollection.Count - 1];

                //iterate through all the sides from right to left
                //This is to ensure the Left aligned point is on the right side
                foreach (Side singleSide in tempSide.SingleSideIterator.Reverse())
                {
                    // Reset for each side so a capture found for one side is never reused for the
                    // other.
                    RealTimeCaptureData realTimeCaptureData = null;

                    //loop backwards until the FIRST found composite capture
                    for (int i = _WizardDirector.RealTimeCaptureManager.CompositeDataCollection.Count - 1; i >= 0; i--)
                    {
                        // Walks the composite data from newest to oldest and stops at the first
                        // entry whose capture for this side is a SpeechMappingCapture; entries of
                        // other capture types are skipped, and if none matches the variable ends
                        // null and no label is added for that side.
                        realTimeCaptureData = _WizardDirector.RealTimeCaptureManager.CompositeDataCollection[i].GetRealTimeCaptureData(singleSide);
                        if (realTimeCaptureData != null && realTimeCaptureData.CaptureType == CaptureType.SpeechMappingCapture)
                        {
                            //composite capture
                            break;
                        }

                        //clear sub capture just incase
                        realTimeCaptureData = null;
                    }

                    //if composite capture was found
                    if (realTimeCaptureData != null)
                    {
                        AntiAliasLabel averageInputLabel = new AntiAliasLabel();
                        averageInputLabel.AutoSize = true;
                        // The "###.##" pattern prints at most two decimals and drops trailing
                        // zeros, so 65.456 dB SPL shows as "65.46" and 70.0 as "70".
                        averageInputLabel.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SpeechMapFinalStepAvgSpeechInput),
                            string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###.##}", realTimeCaptureData.StatisticalAverageInputLevelInDbSpl));
                        averageInputLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom);
                        averageInputLabel.Font = FontTheme.GetFont(ThemeFont.AntiAliasSerif9Font);
                        averageInputLabel.ForeColor = ColorTheme.GetColor(ThemeColor.GrayColor);

                        //Scoot over into different columns
                        //Right goes in column 0
                        //Left goes in column 1, on the right side
                        resultPanel.Controls.Add(averageInputLabel, singleSide == Side.Left ? 1 : 0, 0);
                    }
                }

                // Returned even when no side had a speech-mapping capture, in which case it holds
                // no labels.
                return resultPanel;
            }

            return null;
        }

        #region Implementation of ISpeechMappingWizardStep

        /// <summary>
        /// Shows this step
        /// </summary>
        public void Show(ISpeechMappingWizardStep oldStep)
        {
            // Cleared on every Show so a value from an earlier visit does not carry over.
            Canceled = false;

            // Close and Recapture are always offered here; PatientCalibration is added below only
            // when the calibrated side overlaps the current side.
            ButtonIndicator indicator = ButtonIndicator.Close | ButtonIndicator.Recapture;

            SideHelper calibratedSide = new SideHelper(_WizardDirector.State.GetSpeechMappingCalibratedSide());
            if (calibratedSide.DoesSideIntersect(_WizardDirector.State.CurrentSide))
            {
                indicator |= ButtonIndicator.PatientCalibration;
                _WizardDirector.IManipulateWizardControls.SetButtonText(ButtonIndicator.PatientCalibration, UITranslator.GetString(InspireStringKeys.SpeechMapRecalibrateButtonDefault));
            }

            _WizardDirector.IManipulateWizardControls.ShowButtons(indicator);

            _WizardDirector.IManipulateWizardControls.InputGaugePanelVisible = false;

            // When the previous step reports it was canceled, the bands-or-direction instructions
            // replace the final-step ones and the options panel is not put in the lower-left area.
            bool fromCanceledStep = (oldStep != null && oldStep.Canceled);
            _WizardDirector.IManipulateWizardControls.InstructionsText =
                    UITranslator.GetString(fromCanceledStep ? InspireStringKeys.SpeechMapBandsOrDirectionInstructions : InspireStringKeys.SpeechMapFinalStepInstructions)
                + System.Environment.NewLine + System.Environment.NewLine
                + UITranslator.GetString(InspireStringKeys.SpeechMapContinueLaterInstructions);


            if (!fromCanceledStep)
            {
                _WizardDirector.IManipulateWizardControls.SetLowerLeftPanelContents(UserOptionsPanel);
            }

            // Rebuilt on every Show so the labels reflect the newest capture; a null result clears
            // the middle panel.
            _WizardDirector.IManipulateWizardControls.SetMiddlePanelContents(CreateAverageInputPanel());

            _WizardDirector.TopPanelContent = SpeechMappingWizardDirector.TopPanelType.Graphs;

            //Lock the graphs side buttons to the current side
            _WizardDirector.GraphsSideButtonDecorator.LockCurrentSide();

            // Stops live real-time display and swaps its decoration for the capture decoration, so
            // the graphs show captured data; the pre-capture step does the reverse.
            _WizardDirector.StopRealTime();
            _WizardDirector.UnDecorateRealTime();
            _WizardDirector.DecorateRealTimeCapture();
        }

        /// <summary>
        /// Undoes Show
        /// </summary>
        public void Hide(ISpeechMappingWizardStep newStep)
        {
            // Undoes the side lock taken in Show and clears both panels Show may have filled, so
            // the next step starts with empty lower-left and middle areas.
            _WizardDirector.GraphsSideButtonDecorator.UnlockCurrentSide();

            _WizardDirector.IManipulateWizardControls.SetLowerLeftPanelContents(null);
            _WizardDirector.IManipulateWizardControls.SetMiddlePanelContents(null);
        }

        /// <summary>
        /// Other steps can request this step be cancel
        /// </summary>
        public void Cancel()
        {

        }

        /// <summary>
        /// The step id of this step
        /// </summary>
        public SpeechMappingWizardSteps StepId
        {
            get { return SpeechMappingWizardSteps.Final; }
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
        /// The upper panel above "Other Adjustment options" with the buttons to launch other views.
        /// </summary>
        private DoubleBufferedTableLayoutPanel UserOptionsPanel
        {
            get
            {
                // Created only on the first read; the fine-tuning or band choice below is
                // therefore fixed by the feature support at that moment.
                if (_UserOptionsPanel == null)
                {
                    _UserOptionsPanel = new DoubleBufferedTableLayoutPanel();
                    RoundButton expertAssistantWithSoundViewButton = new RoundButton();
                    RoundButton fineTuningOrBandWithSoundViewButton = new RoundButton();
                    RoundButton quickFitWithSoundViewButton = new RoundButton();
                    _UserOptionsPanel.AutoSize = true;
                    _UserOptionsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    _UserOptionsPanel.ColumnCount = 1;
                    _UserOptionsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                    _UserOptionsPanel.Controls.Add(quickFitWithSoundViewButton, 0, 0);
                    _UserOptionsPanel.Controls.Add(fineTuningOrBandWithSoundViewButton, 0, 1);
                    _UserOptionsPanel.Controls.Add(expertAssistantWithSoundViewButton, 0, 2);
                    _UserOptionsPanel.Name = "UserOptionsPanel";
                    _UserOptionsPanel.Padding = new Padding(20, 0, 0, 0);
                    _UserOptionsPanel.RowCount = 3;
                    _UserOptionsPanel.RowStyles.Add(new RowStyle());
                    _UserOptionsPanel.RowStyles.Add(new RowStyle());
                    _UserOptionsPanel.RowStyles.Add(new RowStyle());
                    _UserOptionsPanel.TabIndex = 0;

                    //quick fit button
                    ThemeManager.Instance.ApplyTheme(quickFitWithSoundViewButton, RoundButtonTheme.EnabledWhiteRoundButton);
                    quickFitWithSoundViewButton.Name = "QuickFitWithSoundViewButton";
                    quickFitWithSoundViewButton.Size = new System.Drawing.Size(250, 23);
                    quickFitWithSoundViewButton.TabIndex = 0;
                    quickFitWithSoundViewButton.Text = UITranslator.GetString(InspireStringKeys.SpeechMapFinalStepQuickFitButton);
                    quickFitWithSoundViewButton.Click += new System.EventHandler(QuickFitWithSoundViewButton_Click);

                    //Fine tuning
                    ThemeManager.Instance.ApplyTheme(fineTuningOrBandWithSoundViewButton, RoundButtonTheme.EnabledWhiteRoundButton);
                    fineTuningOrBandWithSoundViewButton.Size = new System.Drawing.Size(250, 23);
                    fineTuningOrBandWithSoundViewButton.TabIndex = 1;

                    // With FineTuning support the middle button opens fine tuning with sound view;
                    // without it the same button is renamed and relabelled to open the band view
                    // instead.
                    if (_WizardDirector.State.SupportsFeature(FittingFeatures.FineTuning))
                    {
                        fineTuningOrBandWithSoundViewButton.Name = "FineTuningWithSoundViewButton";
                        fineTuningOrBandWithSoundViewButton.Text = UITranslator.GetString(InspireStringKeys.SpeechmapFinalStepFineTuningWithSoundViewButton);
                        fineTuningOrBandWithSoundViewButton.Click += new System.EventHandler(FineTuningWithSoundViewButton_Click);
                    }
                    else
                    {
                        fineTuningOrBandWithSoundViewButton.Name = "BandWithSoundViewButton";
                        fineTuningOrBandWithSoundViewButton.Text = UITranslator.GetString(InspireStringKeys.SpeechMapFinalStepBandWithSoundViewButton);
                        fineTuningOrBandWithSoundViewButton.Click += new System.EventHandler(BandWithSoundViewButton_Click);
                    }

                    //Expert assistance
                    ThemeManager.Instance.ApplyTheme(expertAssistantWithSoundViewButton, RoundButtonTheme.EnabledWhiteRoundButton);
                    expertAssistantWithSoundViewButton.Name = "ExpertAssistantWithSoundViewButton";
                    expertAssistantWithSoundViewButton.Size = new System.Drawing.Size(250, 23);
                    expertAssistantWithSoundViewButton.TabIndex = 2;
                    expertAssistantWithSoundViewButton.Text = UITranslator.GetString(InspireStringKeys.SpeechmapFinalStepExpertAssistantWithSoundView);
                    expertAssistantWithSoundViewButton.Click += new System.EventHandler(expertAssistantWithSoundViewButton_Click);
                }
                return _UserOptionsPanel;
            }
        }

        /// <summary>
        /// Handles click event of the expert assistance with sound view button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void expertAssistantWithSoundViewButton_Click(object sender, System.EventArgs e)
        {
            _WizardDirector.CloseAndGoToView(FittingViewType.ExpertAssistantWithSoundView);
        }

        /// <summary>
        /// Handles a click on the BandWithSoundViewButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BandWithSoundViewButton_Click(object sender, System.EventArgs e)
        {
            _WizardDirector.CloseAndGoToView(FittingViewType.BandWithSoundView);
        }

        /// <summary>
        /// Handles a click on the FineTuningWithSoundViewButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FineTuningWithSoundViewButton_Click(object sender, System.EventArgs e)
        {
            // Since the instrument cannot change after the visible tabs are determined then this condition is okay.
            var instrument = _leftFI?.Instrument != null ? _leftFI : _rightFI;
            // An instrument whose definition supports the Lyric audiology feature gets the Lyric
            // fine-tuning view; every other instrument gets the standard one.
            if (instrument.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.Lyric))
            {
                _WizardDirector.CloseAndGoToView(FittingViewType.LyricFineTuningWithSoundView);
            }
            else
            {
                _WizardDirector.CloseAndGoToView(FittingViewType.FineTuningWithSoundView);
            }
        }

        /// <summary>
        /// Handles a click on the QuickFitWithSoundViewButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuickFitWithSoundViewButton_Click(object sender, System.EventArgs e)
        {
            _WizardDirector.CloseAndGoToView(FittingViewType.QuickFitWithSoundView);
        }

        #endregion
    }
}
