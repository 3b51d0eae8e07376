/*
 * Event handlers for a Windows Forms panel that copy each edited control value straight into the
 * left or right fitting object (LeftMDA, RightMDA) or into that side's lock service, plus the
 * control's Dispose. The handlers come in left/right pairs that differ only in which side's
 * controls and objects they touch, so a change to one handler usually needs the same change in its
 * twin. Most handlers write on every change event. The audiogram is the exception: it is copied
 * only when its apply button is clicked. Properties reached through IFittingMdaV6 are written only
 * after a type test, while IFittingMdaV2 properties are reached by a direct cast.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Inspire.Framework.MVC;
using EarbudType = Zenrovio.Hia.Audiology.EarbudType;
using InitialFitExperienceLevel = Zenrovio.Hia.Audiology.InitialFitExperienceLevel;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class MDAPanel : UserControl
    {
        #region Event
        /// <summary>
        /// Writes the selected left earbud type only when LeftMDA implements IFittingMdaV6;
        /// otherwise the selection stays on screen and is not stored. The item's Value is cast to
        /// EarbudType, so the combo must be filled with ComboboxItem entries whose Value holds that
        /// enum.
        /// </summary>
        private void leftEarbudCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
                ((IFittingMdaV6)LeftMDA).EarbudType = (EarbudType)(leftEarbudCombo.SelectedItem as ComboboxItem).Value;
        }


        /// <summary>
        /// The object is viewed as IFittingMdaV6 and then cast to IFittingMdaV1 to reach
        /// ExperienceManagerLevel. The V6 type test gates the write. The item's Value must unbox or
        /// convert to uint.
        /// </summary>
        private void leftOldExperienceLevelCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
                ((IFittingMdaV1)(IFittingMdaV6)LeftMDA).ExperienceManagerLevel = (uint)(leftOldExperienceLevelCombo.SelectedItem as ComboboxItem).Value;
        }

        /// <summary>
        /// Unlike the other combo handlers, this one assigns Value without a cast, so the item's
        /// Value must already suit ExperienceLevelGeneration2TechToolbox.
        /// </summary>
        private void leftNewExperienceLevelCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
                ((IFittingMdaV6)LeftMDA).ExperienceLevelGeneration2TechToolbox = (leftNewExperienceLevelCombo.SelectedItem as ComboboxItem).Value;
        }

        /// <summary>
        /// Same V6 guard as the earbud handler. The item's Value is cast to
        /// InitialFitExperienceLevel.
        /// </summary>
        private void leftInitialFitLevelCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
                ((IFittingMdaV6)LeftMDA).InitialFitExperienceLevel = (InitialFitExperienceLevel)(leftInitialFitLevelCombo.SelectedItem as ComboboxItem).Value;
        }

        private void rightOldExperienceLevelCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (RightMDA is IFittingMdaV6)
                ((IFittingMdaV1)(IFittingMdaV6)RightMDA).ExperienceManagerLevel = (uint)(rightOldExperienceLevelCombo.SelectedItem as ComboboxItem).Value;
        }

        private void rightNewExperienceLevelCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (RightMDA is IFittingMdaV6)
                ((IFittingMdaV6)RightMDA).ExperienceLevelGeneration2TechToolbox = (rightNewExperienceLevelCombo.SelectedItem as ComboboxItem).Value;
        }

        private void rightInitialFitLevelCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (RightMDA is IFittingMdaV6)
                ((IFittingMdaV6)RightMDA).InitialFitExperienceLevel = (InitialFitExperienceLevel)(rightInitialFitLevelCombo.SelectedItem as ComboboxItem).Value;
        }

        private void uneditableTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each side is handled only when its fitting context is valid, so a one-sided fitting
        /// updates only that side. For each side a fresh Audiogram is filled from that side's edit
        /// panel and then pushed into the side's MDA. SaveAudiogram must run before
        /// PutAudiogramIntoMDA, or an empty audiogram would be sent.
        /// </summary>
        private void applyAudiogramChangeButton_Click(object sender, EventArgs e)
        {
            if (_Fitting.LeftContext.IsValidContext)
            {
                Audiogram audiogram = new Audiogram();
                this.leftAudiogramEditTableLayoutPanel.SaveAudiogram(audiogram, Hia.Audiology.Side.Left);
                LeftMDA.PutAudiogramIntoMDA(audiogram, Hia.Audiology.Side.Left);
            }

            if (_Fitting.RightContext.IsValidContext)
            {
                Audiogram audiogram = new Audiogram();
                this.rightAudiogramEditTableLayoutPanel.SaveAudiogram(audiogram, Hia.Audiology.Side.Right);
                RightMDA.PutAudiogramIntoMDA(audiogram, Hia.Audiology.Side.Right);
            }
        }

        /// <summary>
        /// Each receiver and cap-switch checkbox handler mirrors its box's Checked state into the
        /// matching MDA flag on every toggle, including toggles made in code. These handlers make
        /// no context or type check.
        /// </summary>
        private void receiverPromptRightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RightMDA.ReceiverChangePromptOccurred = rightReceiverPromptCheckBox.Checked;
        }

        private void receiverChangeInProgressRightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RightMDA.ReceiverChangeInProgress = rightReceiverChangeInProgressCheckBox.Checked;
        }

        private void receiverPromptLeftCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            LeftMDA.ReceiverChangePromptOccurred = leftReceiverPromptCheckBox.Checked;
        }

        private void receiverChangeInProgressLeftCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            LeftMDA.ReceiverChangeInProgress = leftReceiverChangeInProgressCheckBox.Checked;
        }

        private void realEarCapableRightCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void realEarCapableLeftCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void capSwitchPromptedRightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RightMDA.TouchMemoryAndVolumeControlConfigurationPromptOccurred = rightCapSwitchPromptedCheckBox.Checked;
        }

        private void capSwitchPromptedLeftCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            LeftMDA.TouchMemoryAndVolumeControlConfigurationPromptOccurred = leftCapSwitchPromptedCheckBox.Checked;
        }

        /// <summary>
        /// Intended for numeric text boxes. The filter decides per character, so it does not limit
        /// the length or range of the full text.
        /// </summary>
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            int value;
            // Each key press is tested alone: only a character that parses as a whole Int32 on its
            // own is let through, so digits pass and letters are swallowed. Control keys such as
            // Backspace are always let through so typed digits can be edited. NumberStyles.Any
            // still governs what a single character may be.
            e.Handled = !Char.IsControl(e.KeyChar) && !Int32.TryParse(e.KeyChar.ToString(CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Modifier keys are read through the WPF Keyboard class at click time. Holding Ctrl sets
        /// the left fit time to 1 January 1970 at midnight. Holding Shift sets it to the current
        /// local time. With both held, the Shift branch runs second and wins. A plain click changes
        /// nothing.
        /// </summary>
        private void leftFitTimeTextBox_Click(object sender, EventArgs e)
        {
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                  System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
            {
                LeftMDA.FitTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            }
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift) ||
                  System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift))
            {
                LeftMDA.FitTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Same modifier rules as the left fit time, applied to RightMDA.
        /// </summary>
        private void rightFitTimeTextBox_Click(object sender, EventArgs e)
        {
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                 System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
            {
                RightMDA.FitTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            }
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift) ||
                  System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift))
            {
                RightMDA.FitTime = DateTime.Now;
            }
        }



        /// <summary>
        /// The result of TryParse is ignored. On failure value is 0, so empty or non-numeric text
        /// writes 0 as the display pair. For example, "" gives 0 and "12" gives 12.
        /// NumberStyles.Any with the invariant culture also accepts surrounding spaces and
        /// thousands separators, so "1,024" gives 1024.
        /// </summary>
        private void displayPairLeftTextBox_TextChanged(object sender, EventArgs e)
        {
            int value;
            Int32.TryParse(leftDisplayPairTextBox.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            ((IFittingMdaV2)LeftMDA).DisplayPair = value;
        }

        private void displayPairRightTextBox_TextChanged(object sender, EventArgs e)
        {
            int value;
            Int32.TryParse(rightDisplayPairTextBox.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            ((IFittingMdaV2)RightMDA).DisplayPair = value;
        }

        /// <summary>
        /// The ChangedByBestFitPro, adaptive expansion, formula-conflict and vent handlers copy
        /// Checked into the MDA on every toggle, just like the receiver flags.
        /// </summary>
        private void rightChangedByBestFitProCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RightMDA.ChangedByBestFitPro = rightChangedByBestFitProCheckBox.Checked;
        }

        private void leftChangedByBestFitProCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            LeftMDA.ChangedByBestFitPro = leftChangedByBestFitProCheckBox.Checked;
        }

        /// <summary>
        /// Like the display pair, this and the other IFittingMdaV2 properties below are written
        /// through a direct cast, so the side's MDA must implement IFittingMdaV2.
        /// </summary>
        private void rightActsLikeADRVCCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)RightMDA).FunctionsLikeDigitalRotaryVC = rightActsLikeADRVCCheckBox.Checked;
        }

        private void leftActsLikeADRVCCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)LeftMDA).FunctionsLikeDigitalRotaryVC = leftActsLikeADRVCCheckBox.Checked;
        }

        private void rightAdaptiveExpansionApplied_CheckedChanged(object sender, EventArgs e)
        {
            RightMDA.AdaptiveExpansionApplied = rightAdaptiveExpansionAppliedCheckBox.Checked;
        }

        private void leftAdaptiveExpansionApplied_CheckedChanged(object sender, EventArgs e)
        {
            LeftMDA.AdaptiveExpansionApplied = leftAdaptiveExpansionAppliedCheckBox.Checked;
        }

        private void rightFirstTargetMatchAppliedToMem6_CheckedChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)RightMDA).FirstTargetMatchAppliedToMem6 = rightFirstTargetMatchAppliedToMem6CheckBox.Checked;
        }

        private void leftFirstTargetMatchAppliedToMem6_CheckedChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)LeftMDA).FirstTargetMatchAppliedToMem6 = leftFirstTargetMatchAppliedToMem6CheckBox.Checked;
        }

        private void rightCheckForFittingFormulaConflict_CheckedChanged(object sender, EventArgs e)
        {
            RightMDA.CheckForFittingFormulaConflict = rightCheckForFittingFormulaConflictCheckBox.Checked;
        }

        private void leftCheckForFittingFormulaConflict_CheckedChanged(object sender, EventArgs e)
        {
            LeftMDA.CheckForFittingFormulaConflict = leftCheckForFittingFormulaConflictCheckBox.Checked;
        }

        /// <summary>
        /// The selected item's text is turned back into the enum by name. Enum.Parse is
        /// case-sensitive here and throws ArgumentException when the text is not a
        /// WirelessRemoteType member name, so the combo's items must display exact member names.
        /// </summary>
        private void remoteControlTypeLeftComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)LeftMDA).WirelessRemoteType = (WirelessRemoteType)Enum.Parse(typeof(WirelessRemoteType), leftRemoteControlTypeComboBox.SelectedItem.ToString());
        }

        private void remoteControlTypeRightComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)RightMDA).WirelessRemoteType = (WirelessRemoteType)Enum.Parse(typeof(WirelessRemoteType), rightRemoteControlTypeComboBox.SelectedItem.ToString());

        }

        /// <summary>
        /// Same name-based round trip as the remote type, using WirelessRemoteStyle.
        /// </summary>
        private void remoteControlStyleLeftComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)LeftMDA).WirelessRemoteStyle = (WirelessRemoteStyle)Enum.Parse(typeof(WirelessRemoteStyle), leftRemoteControlStyleComboBox.SelectedItem.ToString());
        }

        private void remoteControlStyleRightComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ((IFittingMdaV2)RightMDA).WirelessRemoteStyle = (WirelessRemoteStyle)Enum.Parse(typeof(WirelessRemoteStyle), rightRemoteControlStyleComboBox.SelectedItem.ToString());
        }

        /// <summary>
        /// Text that fails to parse, including an empty box, leaves the lock service untouched.
        /// Clearing the box therefore does not clear the code. A parsed 0 clears the lock code. Any
        /// other value is written only when it differs from GetLockCode, so re-entering the stored
        /// code makes no SetLockCode call. For example, with 4321 stored, typing "4321" does
        /// nothing, while "0" or "000" clears the code.
        /// </summary>
        private void rightHearingAidLockCodeTextBox_TextChanged(object sender, EventArgs e)
        {
            int lockCode;
            if (Int32.TryParse(rightHearingAidLockCodeTextBox.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out lockCode))
            {
                if (lockCode == 0)
                {
                    RightLockService.ClearLockCode();
                }
                else
                {
                    if (RightLockService.GetLockCode() != lockCode)
                    {
                        RightLockService.SetLockCode(lockCode);
                    }
                }
            }
        }

        /// <summary>
        /// Same parse, clear and compare-before-set rules as the right side, applied through
        /// LeftLockService.
        /// </summary>
        private void leftHearingAidLockCodeTextBox_TextChanged(object sender, EventArgs e)
        {
            int lockCode;
            if (Int32.TryParse(leftHearingAidLockCodeTextBox.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out lockCode))
            {
                if (lockCode == 0)
                {
                    LeftLockService.ClearLockCode();
                }
                else
                {
                    if (LeftLockService.GetLockCode() != lockCode)
                    {
                        LeftLockService.SetLockCode(lockCode);
                    }
                }
            }
        }

        private void leftVentSetByInspire_CheckedChanged(object sender, EventArgs e)
        {
            LeftMDA.VentSetByInspire = leftVentSetByInspireCheckBox.Checked;
        }

        private void rightVentSetByInspire_CheckedChanged(object sender, EventArgs e)
        {
            RightMDA.VentSetByInspire = rightVentSetByInspireCheckBox.Checked;
        }

        /// <summary>
        /// The cloud programming, demo unit, environment change and binaural noise reduction flags
        /// exist only on IFittingMdaV6. Each handler tests the type first and ignores the toggle
        /// for older fitting objects.
        /// </summary>
        private void rightCloudProgrammingCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (RightMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)RightMDA).CloudRemoteProgrammingEnabled = rightCloudProgrammingCheckbox.Checked;
            }
        }

        private void leftCloudProgrammingCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)LeftMDA).CloudRemoteProgrammingEnabled = leftCloudProgrammingCheckbox.Checked;
            }
        }

        private void rightDemoUnitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (RightMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)RightMDA).IsDemoUnit = rightDemoUnitCheckBox.Checked;
            }
        }

        private void leftDemoUnitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)LeftMDA).IsDemoUnit = leftDemoUnitCheckBox.Checked;
            }
        }

        private void rightEnvChangeInProgressCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (RightMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)RightMDA).IsEnvironmentChangeInProgress = rightEnvChangeInProgressCheckBox.Checked;
            }
        }

        private void leftEnvChangeInProgressCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)LeftMDA).IsEnvironmentChangeInProgress = leftEnvChangeInProgressCheckBox.Checked;
            }
        }

        private void righftHasBNRBeenModifiedInFittingSessionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (RightMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)RightMDA).HasBinauralNoiseReductionBeenModifiedInAFittingSession = rightHasBNRBeenModifiedInFittingSessionCheckBox.Checked;
            }
        }

        private void leftHasBNRBeenModifiedInFittingSessionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (LeftMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)LeftMDA).HasBinauralNoiseReductionBeenModifiedInAFittingSession = leftHasBNRBeenModifiedInFittingSessionCheckBox.Checked;
            }
        }
        #endregion




        #region Dispose
        /// <summary>
        /// Follows the standard Windows Forms pattern. The components container is disposed only on
        /// an explicit Dispose call, when disposing is true, and only if it was created. The base
        /// class is always called so the control's own handle and resources are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
