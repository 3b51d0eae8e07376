using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// This class is used to house the framework for the tone generation user control.
    /// </summary>
    public class ToneGenerationPanel : UserControl
    {
        /// <summary>
        /// This is a reference to the fitting that is being worked on.
        /// </summary>
        private FittingModel _Fitting;

        #region Data members
        /// <summary>
        /// This is the instrument that is connected for the left general context.
        /// </summary>
        private IAudiologyInstrument m_leftConnectedInstrument = null;

        /// <summary>
        /// This is the instrument that is connected for the right general context.
        /// </summary>
        private IAudiologyInstrument m_rightConnectedInstrument = null;
        #endregion Data members

        #region GUI Controls
        /// <summary>
        /// This is the text box that holds the frequency of the tone.
        /// </summary>
        private TextBox m_toneFrequencyTextBox;

        /// <summary>
        /// This is the combo box that holds the selectable outputs for the tone.
        /// </summary>
        private ComboBox m_toneLevelComboBox;

        /// <summary>
        /// This is the control that will allow the user to switch the side from which they are playing the tone.
        /// </summary>
        private RadioButton m_leftRadioButton;

        /// <summary>
        /// This is the control that will allow the user to switch the side from which they are playing the tone.
        /// </summary>
        private RadioButton m_rightRadioButton;

        /// <summary>
        /// Start tone button.
        /// </summary>
        private RoundButton m_startButton;

        /// <summary>
        /// Stop tone button.
        /// </summary>
        private RoundButton m_stopButton;
        #endregion GUI Controls

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// This is the constructor for the tone generation panel.
        /// </summary>
        /// <param name="fittingModel">This is the fitting file that the user is working on.</param>
        public ToneGenerationPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;
            InitializeComponent();
            Dock = DockStyle.Fill;
            PopulatePage();
        }

        /// <summary>
        /// This is the constructor for the tone generation panel.
        /// </summary>
        /// <param name="fittingModel">This is the fitting file that the user is working on.</param>
        /// <param name="commServices">This is the communication services provider associated with the fitting file that the user is working on.</param>
        public ToneGenerationPanel(FittingModel fittingModel, ICommunicationsServiceProvider commServices)
        {
            _Fitting = fittingModel;
            InitializeComponent();
            Dock = DockStyle.Fill;
            PopulatePage();
        }

        /// <summary>
        /// This function is used to populate the tone generation page.
        /// </summary>
        private void PopulatePage()
        {
            bool liveFit = true;

            // The panel counts as a live fit only if no supported side is simulated; one simulated
            // side disables tone generation for both.
            foreach (Side side in new SideHelper((Side)_Fitting.SupportedSide).SingleSideIterator)
            {
                if (_Fitting.IsSideSimulated(side))
                {
                    liveFit = false;
                    break;
                }
            }

            // Each side's connected instrument is captured once here; StopButton_Click later uses
            // these to decide which radio buttons to re-enable.
            m_leftConnectedInstrument = _Fitting.FittingDataManager.GetInstrument(Side.Left).SideCommServices.GetInterface<ISideConnectionServices>().AudiologyInstrumentConnected;
            m_rightConnectedInstrument = _Fitting.FittingDataManager.GetInstrument(Side.Right).SideCommServices.GetInterface<ISideConnectionServices>().AudiologyInstrumentConnected;

            // Controls are only created in this branch, so every handler below assumes a live fit
            // with at least one connected side.
            if ((liveFit == true) && ((m_leftConnectedInstrument != null) || (m_rightConnectedInstrument != null)))
            {
                Label toneFrequencyLabel = new Label
                {
                    Font = FontTheme.GetFont(ThemeFont.Normal),
                    ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue),
                    Text = "Frequency:",
                    TextAlign = ContentAlignment.MiddleRight,
                    Width = 90,
                    Location = new Point(25, 50)
                };
                Controls.Add(toneFrequencyLabel);

                m_toneFrequencyTextBox = new TextBox();
                // Four digits caps entry at 9999 Hz, which also keeps int.Parse from overflowing
                // on this text.
                m_toneFrequencyTextBox.MaxLength = 4;
                m_toneFrequencyTextBox.Width = 100;
                m_toneFrequencyTextBox.TextAlign = HorizontalAlignment.Right;
                m_toneFrequencyTextBox.Location = new Point(125, 50);
                // Blocking non-digit keys keeps the text parseable by int.Parse, though pasted
                // text can still get through.
                m_toneFrequencyTextBox.KeyPress += NumericTextBox_KeyPress;
                m_toneFrequencyTextBox.Leave += this.ToneFrequencyTextBox_Leave;
                Controls.Add(m_toneFrequencyTextBox);

                Label toneFrequencyUnits = new Label
                {
                    Font = FontTheme.GetFont(ThemeFont.Normal),
                    ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue),
                    Text = "Hz",
                    TextAlign = ContentAlignment.MiddleLeft,
                    Location = new Point(235, 50)
                };
                Controls.Add(toneFrequencyUnits);

                Label toneLevelLabel = new Label
                {
                    Font = FontTheme.GetFont(ThemeFont.Normal),
                    ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue),
                    Text = "Level:",
                    TextAlign = ContentAlignment.MiddleRight,
                    Width = 90,
                    Location = new Point(25, 75)
                };
                Controls.Add(toneLevelLabel);

                m_toneLevelComboBox = new ComboBox();
                m_toneLevelComboBox.MaxLength = 4;
                m_toneLevelComboBox.Width = 100;
                // DropDownList limits the level to values offered by ToneFrequencyTextBox_Leave,
                // so the level can never exceed the computed maximum output.
                m_toneLevelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                m_toneLevelComboBox.Location = new Point(125, 75);
                Controls.Add(m_toneLevelComboBox);

                Label toneLevelUnits = new Label
                {
                    Font = FontTheme.GetFont(ThemeFont.Normal),
                    ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue),
                    Text = "dB",
                    TextAlign = ContentAlignment.MiddleLeft,
                    Location = new Point(235, 75)
                };
                Controls.Add(toneLevelUnits);

                m_leftRadioButton = new RadioButton();
                m_leftRadioButton.Enabled = (m_leftConnectedInstrument != null);
                // Left is checked by default whenever it is connected; right is checked only when
                // left is not.
                m_leftRadioButton.Checked = m_leftRadioButton.Enabled;
                m_leftRadioButton.Font = FontTheme.GetFont(ThemeFont.Normal);
                m_leftRadioButton.ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
                m_leftRadioButton.Text = "Left Instrument";
                m_leftRadioButton.TextAlign = ContentAlignment.MiddleLeft;
                m_leftRadioButton.Width = 180;
                m_leftRadioButton.Location = new Point(125, 100);
                Controls.Add(m_leftRadioButton);

                m_rightRadioButton = new RadioButton();
                m_rightRadioButton.Enabled = (m_rightConnectedInstrument != null);
                m_rightRadioButton.Font = FontTheme.GetFont(ThemeFont.Normal);
                m_rightRadioButton.ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
                m_rightRadioButton.Text = "Right Instrument";
                m_rightRadioButton.TextAlign = ContentAlignment.MiddleLeft;
                m_rightRadioButton.Width = 180;
                // We need to set the checked state after we set the text since we don't want the width of the radio button
                // to change by adding the text where we want the check.  In other words, each radio button should only
                // have a single connected indiciator.
                m_rightRadioButton.Checked = (m_leftRadioButton.Checked == false);
                m_rightRadioButton.Location = new Point(125, 125);
                Controls.Add(m_rightRadioButton);

                m_startButton = new RoundButton();
                m_startButton.Font = FontTheme.GetFont(ThemeFont.NormalSmall);
                m_startButton.ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
                m_startButton.Width = 75;
                m_startButton.Text = "Start";
                m_startButton.Location = new Point(95, 175);
                m_startButton.Click += this.StartButton_Click;
                Controls.Add(m_startButton);

                m_stopButton = new RoundButton();
                m_stopButton.Font = FontTheme.GetFont(ThemeFont.NormalSmall);
                m_stopButton.ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
                m_stopButton.Width = 75;
                m_stopButton.Text = "Stop";
                m_stopButton.Enabled = false;
                m_stopButton.Location = new Point(180, 175);
                m_stopButton.Click += this.StopButton_Click;
                Controls.Add(m_stopButton);

                // Seeding 1000 Hz and running the leave handler fills the level list before the
                // user touches anything.
                m_toneFrequencyTextBox.Text = "1000";
                // Called directly with a null sender, which the handler never reads.
                ToneFrequencyTextBox_Leave(null, EventArgs.Empty);
            }
            else
            {
                Label message = new Label();
                message.Font = FontTheme.GetFont(ThemeFont.NormalSmallBold);
                message.ForeColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
                message.Text = "In order to generate tones you must have a connected instrument and be in a live fitting.";
                message.Location = new Point(25, 50);
                message.AutoSize = true;
                Controls.Add(message);
            }
        }

        /// <summary>
        /// Checks value in the text box if valid with user output limitations.
        /// </summary>
        /// <param name="instrument">Used to determine frequency limits for the connected instrument.</param>
        /// <returns>True if the text box has an acceptable value.</returns>
        private bool IsToneFrequencyValid(IAudiologyInstrument instrument)
        {
            var isValid = false;

            if (instrument != null)
            {
                if (m_toneFrequencyTextBox.Text != string.Empty)
                {
                    // The KeyPress filter only lets digits through, but pasted text can still hold
                    // other characters, so the parse may fail.
                    int entry;
                    if (!int.TryParse(m_toneFrequencyTextBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out entry))
                    {
                        SimpleCustomWpfMessageBox.Show("The Tone frequency must be a whole number", "Value Out Of Bounds", MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                        m_toneFrequencyTextBox.Text = "1000";
                        m_toneFrequencyTextBox.Focus();
                        return false;
                    }
                    int[] testFrequencies = instrument.Model.FrequencySetProvider.CurveFrequencies;
                    var toneFreqMinimum = testFrequencies.First();
                    // The top of the range is trimmed by 500 Hz; for example, if the curve ends at
                    // 8000 Hz, entries above 7500 Hz are rejected.
                    var toneFreqMaximum = testFrequencies.Last() - 500;  // Never trust output at the edge of the frequency range.

                    if ((entry < toneFreqMinimum) || (entry > toneFreqMaximum))
                    {
                        SimpleCustomWpfMessageBox.Show("The value entered must be between " + toneFreqMinimum + " and " + toneFreqMaximum + " Hz", "Value Out Of Bounds", MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                        // The text is reset to the default rather than left out of range, but the
                        // method still returns false for this call.
                        m_toneFrequencyTextBox.Text = "1000";
                        m_toneFrequencyTextBox.Focus();
                    }
                    else
                    {
                        isValid = true;
                    }
                }
                else
                {
                    SimpleCustomWpfMessageBox.Show("The Tone frequency cannot be blank", "Not enough data", MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                    m_toneFrequencyTextBox.Text = "1000";
                    m_toneFrequencyTextBox.Focus();
                }
            }

            return isValid;
        }

        /// <summary>
        /// This function checks to be sure that the key press in this box was just a number.
        /// </summary>
        /// <param name="sender">Standard for control events, not used.</param>
        /// <param name="e">Standard for control events, not used.</param>
        private void NumericTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace (8) and Delete (127) must pass through or the user could not edit the
            // text.
            if (e.KeyChar == 8 || e.KeyChar == 127)
            {
                return;
            }

            if ((e.KeyChar < '0') || (e.KeyChar > '9'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event handler to ensure frequency entered in text box is valid when user has lost focus.
        /// </summary>
        /// <param name="sender">Standard for control events, not used.</param>
        /// <param name="e">Standard for control events, not used.</param>
        private void ToneFrequencyTextBox_Leave(object sender, EventArgs e)
        {
            CursorManager.Instance.SetCursor(Cursors.WaitCursor, this);
            try
            {
                var fittingInstrument = GetSelectedFittingInstrument();
                // When the frequency is invalid the text is reset, and the reset value is checked
                // so the level list matches the frequency shown.
                if (IsToneFrequencyValid(fittingInstrument.Instrument) || ((fittingInstrument.Instrument != null) && IsToneFrequencyValid(fittingInstrument.Instrument)))
                {
                    int toneFrequency = int.Parse(m_toneFrequencyTextBox.Text, CultureInfo.CurrentCulture);
                    int toneMaxOutput = GetMaxOutput(toneFrequency); // get the max output from the Zenrovio output limitation algorithm.
                    int toneLevel = 0;
                    bool setToMax = true;
                    // The current level is read before the list is cleared so that it can be kept
                    // if it is still offered at the new frequency.
                    if (m_toneLevelComboBox.Text.Length > 0)
                    {
                        toneLevel = int.Parse(m_toneLevelComboBox.Text, CultureInfo.CurrentCulture);
                    }

                    // clear the combo box
                    m_toneLevelComboBox.Items.Clear();

                    // Offers 91 levels in 1 dB steps from the maximum down; for example, a maximum
                    // of 120 gives 120 to 30.
                    for (int index = toneMaxOutput; index >= (toneMaxOutput - 90); index--)
                    {
                        m_toneLevelComboBox.Items.Add(index.ToString(CultureInfo.CurrentCulture));

                        if (toneLevel == index)
                        {
                            setToMax = false;
                        }
                    }

                    // If the previous level falls outside the new range, the selection drops to
                    // the maximum rather than to an unlisted value.
                    if (setToMax == true)
                    {
                        m_toneLevelComboBox.Text = toneMaxOutput.ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        m_toneLevelComboBox.Text = toneLevel.ToString(CultureInfo.CurrentCulture);
                    }
                }
            }
            finally
            {
                CursorManager.Instance.RestoreCursor(Cursors.WaitCursor, Cursors.Default, this);
            }
        }

        /// <summary>
        /// This is the event handler for when the start button is pressed on the tone generation page.
        /// </summary>
        /// <param name="sender">Standard for control events, not used.</param>
        /// <param name="e">Standard for control events, not used.</param>
        private void StartButton_Click(object sender, EventArgs e)
        {
            CursorManager.Instance.SetCursor(Cursors.WaitCursor, this);
            try
            {
                FittingInstrument fittingInstrument = GetSelectedFittingInstrument();

                // A side can be configured yet disconnected; this check avoids sending a tone
                // command to an absent device.
                if (fittingInstrument.SideCommServices.GetInterface<ISideConnectionStatusServices>().LastInstrumentConnectionStatus == false)
                {
                    SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.InvariantCulture, "Please connect a Hearing Instrument to the {0} side.", fittingInstrument.Side), "Connect Instrument", MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                    m_toneFrequencyTextBox.Focus();
                    return;
                }

                if (IsToneFrequencyValid(fittingInstrument.Instrument))
                {
                    // Inputs are locked while the tone plays so that Stop sends the same side,
                    // frequency and level that Start used.
                    m_toneFrequencyTextBox.Enabled = false;
                    m_toneLevelComboBox.Enabled = false;
                    m_leftRadioButton.Enabled = false;
                    m_rightRadioButton.Enabled = false;
                    m_startButton.Enabled = false;
                    m_stopButton.Enabled = true;

                    // The first argument true starts the tone; StopButton_Click sends false with
                    // the same frequency and level.
                    fittingInstrument.SideCommServices.GetInterface<IBinauralFeatureCommandServices>().FeatureCommandAgent.GenerateTone(true, int.Parse(m_toneFrequencyTextBox.Text, CultureInfo.CurrentCulture), int.Parse(m_toneLevelComboBox.Text, CultureInfo.CurrentCulture));
                }
            }
            finally
            {
                CursorManager.Instance.RestoreCursor(Cursors.WaitCursor, Cursors.Default, this);
            }
        }

        /// <summary>
        /// Method to determin fitting instrument from the side radio buttons.
        /// </summary>
        /// <returns>Fitting instrument associated with selected side radio button.</returns>
        private FittingInstrument GetSelectedFittingInstrument()
        {
            // Left wins whenever it is checked; otherwise the right side is assumed even if it is
            // not connected.
            var side = (m_leftRadioButton.Checked) ? Side.Left : Side.Right;
            return _Fitting.FittingDataManager.GetInstrument(side);
        }

        /// <summary>
        /// This is the event handler for when the stop button is pressed on the tone generation page.
        /// </summary>
        /// <param name="sender">Standard for control events, not used.</param>
        /// <param name="e">Standard for control events, not used.</param>
        private void StopButton_Click(object sender, EventArgs e)
        {
            // The side is re-read from the radio buttons, which stay disabled during playback, so
            // it matches the side that started the tone.
            Side side = (m_leftRadioButton.Checked) ? Side.Left : Side.Right;

            CursorManager.Instance.SetCursor(Cursors.WaitCursor, this);
            try
            {
                if (_Fitting.FittingDataManager.GetInstrument(side).SideCommServices.GetInterface<ISideConnectionStatusServices>().LastInstrumentConnectionStatus == true)
                {
                    // Stop repeats the frequency and level from the disabled controls so the
                    // command matches the Start call.
                    _Fitting.FittingDataManager.GetInstrument(side).SideCommServices.GetInterface<IBinauralFeatureCommandServices>().FeatureCommandAgent.GenerateTone(false, int.Parse(m_toneFrequencyTextBox.Text, CultureInfo.CurrentCulture), int.Parse(m_toneLevelComboBox.Text, CultureInfo.CurrentCulture));
                }
                else
                {
                    SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.InvariantCulture, "The {0} Hearing Instrument has become disconnected.", side.ToString()), "Connect Instrument", MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                    m_toneFrequencyTextBox.Focus();
                }

                // The controls are restored even after a disconnect warning, so the user is never
                // stuck with Start disabled.
                m_toneFrequencyTextBox.Enabled = true;
                m_toneLevelComboBox.Enabled = true;
                // Only sides that were connected when the page was built are re-enabled.
                m_leftRadioButton.Enabled = (m_leftConnectedInstrument != null);
                m_rightRadioButton.Enabled = (m_rightConnectedInstrument != null);
                m_startButton.Enabled = true;
                m_stopButton.Enabled = false;
            }
            finally
            {
                CursorManager.Instance.RestoreCursor(Cursors.WaitCursor, Cursors.Default, this);
            }
        }

        /// <summary>
        /// Get the max output setting for the OAL.
        /// </summary>
        /// <param name="freq">Frequency, validated and set in the frequency text box.</param>
        /// <returns>The Zenrovio MPO at the requested frequency, 0 if no instruments are connected.</returns>
        private int GetMaxOutput(int freq)
        {
            // Rounds to the nearest 100 Hz so the key exists in the result list; for example, 1249
            // becomes 1200 and 1250 becomes 1300 (banker's rounding would turn 1250 into 1200).
            freq = (int)Decimal.Round(freq / 100m, 0) * 100;

            Side side = (m_leftRadioButton.Checked) ? Side.Left : Side.Right;

            var freqCurve = new Curve(new[] { freq });

            // Set the instrument so that it has no volume control compensation.
            IAudiologyInstrument instrument = side == Side.Right ? _Fitting.RightContext.Instrument : _Fitting.LeftContext.Instrument;

            if (null == instrument)
            {
                // A zero maximum still yields a level list running down from 0 to -90.
                return 0;
            }

            // The calculation runs on a clone so that test mode never touches the live instrument.
            instrument = (IAudiologyInstrument)instrument.Clone();
            // CalculationOnly mode computes values without affecting the hardware.
            instrument.EnterTestMode(Hia.Audiology.Instrument.TestMode.UserGain);

            // Save to state of CurveCalculation.TrackCalculations so it can be restored in the finally block.
            bool originalTrackResults = CurveCalculation.TrackCalculations;
            try
            {
                // Turn off curve result tracking so it there will not be a memory leak.
                CurveCalculation.TrackCalculations = false;

                // Maximum output is taken as the insertion response to a 90 dB pure tone on a
                // device-to-device coupler.
                ModelCalculation mc = new ModelCalculation(instrument.Model, AudiologyModelCalculationType.AcousticOutput, ModelConsumerType.Default, 0, new[] { 90 })
                {
                    Coupler = Coupler.TwoCC,
                    InputStimulus = InputStimulus.Sinusoid,
                };
                // The indexer throws KeyNotFoundException if the rounded frequency is not among
                // the calculated points.
                return (int)Decimal.Round((decimal)((SortedList<int, double>)mc.CalculateSingleResult().GetResult())[freq], 0);
            }
            finally
            {
                // Restore the original state.
                CurveCalculation.TrackCalculations = originalTrackResults;
                // Test mode is exited in the finally block so the clone is restored even when the
                // calculation throws.
                instrument.ExitTestMode();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
