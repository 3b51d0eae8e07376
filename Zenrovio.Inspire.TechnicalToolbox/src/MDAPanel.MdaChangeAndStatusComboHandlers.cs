/*
 * Copies the fitting records of the right and left hearing instruments (RightMDA, LeftMDA, plus
 * the identity records and lock services) into the panel's controls, and writes single control
 * edits back. The two *_Changed handlers do the refresh: controls are enabled only when a record
 * is loaded, and some only when the record implements IFittingMdaV2 or IFittingMdaV6 or the
 * instrument definition supports a feature. Each remaining handler moves one control's value into
 * the record, the identity record, the instrument or the device for one side. If those handlers
 * are attached to the controls' change events, setting Checked, SelectedItem or SelectedIndex
 * during a refresh also runs them and writes the shown values straight back.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class MDAPanel : UserControl
    {
        /// <summary>
        /// Event handler for all right fitting MDA check boxes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void RightFittingMDA_Changed(object sender, EventArgs e)
        {
            // Both controls get the same flag, so with no right record they are greyed out but
            // keep whatever text and state they showed before.
            rightHearingAidLockCodeTextBox.Enabled = rightCheckForFittingFormulaConflictCheckBox.Enabled = RightMDA != null;
            // A chained assignment evaluates `RightMDA != null` once and passes that single bool
            // leftward through every Enabled property in the chain.
            rightChangedByBestFitProCheckBox.Enabled = rightRealEarCapableCheckBox.Enabled = rightHasBlankProductLineIDCheckBox.Enabled = 
                rightAllowToBeReadByAnyZenrovioInspireCheckBox.Enabled = rightUserTestModeCheckBox.Enabled = rightAidInTestModeCheckBox.Enabled = 
                rightCapSwitchPromptedCheckBox.Enabled = rightTestREMIsPediatricCheckBox.Enabled = rightReceiverChangeInProgressCheckBox.Enabled = 
                rightReceiverPromptCheckBox.Enabled = rightAudiogramEditTableLayoutPanel.Enabled = 
                rightCrosStatusCombo.Enabled = rightFWUpgradeStatusCombo.Enabled = rightVentIdCombo.Enabled = rightVentSetByInspireCheckBox.Enabled = 
                rightAutoFitCheckBox.Enabled = RightMDA != null;

            // The && short-circuits, so the instrument definition is only queried when a record
            // exists. With a record loaded, _Fitting.RightContext.Instrument must be non-null
            // here.
            rightAdaptiveExpansionAppliedCheckBox.Enabled = RightMDA != null && _Fitting.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveExpansionThresholds);
            
            // The `is` test is false for null, so inside this block RightMDA is always non-null.
            // The first four controls therefore become enabled, and the Mem6 box depends only on
            // the feature check. For a non-V2 record these controls keep their earlier Enabled
            // state.
            if (RightMDA is IFittingMdaV2)
            {
                rightDisplayPairTextBox.Enabled = RightMDA != null;
                rightRemoteControlTypeComboBox.Enabled = RightMDA != null;
                rightRemoteControlStyleComboBox.Enabled = RightMDA != null;
                rightActsLikeADRVCCheckBox.Enabled = RightMDA != null;
                rightFirstTargetMatchAppliedToMem6CheckBox.Enabled = RightMDA != null && _Fitting.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ApplyTargetMatchToMem6DuringFirstFit);
            }

            // Values are loaded only for a present record. With RightMDA null the controls were
            // just disabled but still show the previous record's values.
            if (RightMDA != null)
            {
                rightAutoFitCheckBox.Checked = RightMDA.AutoFitHasRun;
                rightAllowToBeReadByAnyZenrovioInspireCheckBox.Checked = RightMDA.AllowedToBeReadByAnyZenrovioInspire;
                // The product line flag comes from RightIdentityMda, a separate record from
                // RightMDA. The box is checked exactly when the ID is 0.
                rightHasBlankProductLineIDCheckBox.Checked = RightIdentityMda.ProductLineId == 0;

                // The selection is matched against the enum member's name as a string, so the
                // combo's items must be those names as strings. A boxed enum value would not
                // compare equal to them.
                rightFWUpgradeStatusCombo.SelectedItem = RightMDA.HAFirmwareUpgradeStatus.ToString();

                // VentID is used directly as an item position, so vent IDs must match the combo's
                // item order. An ID of 3 selects the fourth item, and an ID at or beyond the item
                // count makes the setter throw ArgumentOutOfRangeException.
                rightVentIdCombo.SelectedIndex = RightMDA.VentID;

                // "UTC" is only appended as a label. The time itself is formatted with the current
                // culture and not converted here.
                rightFitTimeTextBox.Text = string.Format(CultureInfo.CurrentCulture, "{0} UTC", RightMDA.FitTime.ToString(CultureInfo.CurrentCulture));
                // These fields exist only on V6 records. An older record takes the else branch,
                // which disables the controls instead.
                if (RightMDA is IFittingMdaV6)
                {
                    // The record is cast once and held in a local for the reads below.
                    IFittingMdaV6 rightMDAv6 = (IFittingMdaV6)RightMDA;

                    rightCrosStatusCombo.SelectedItem = rightMDAv6.CrosBiCrosDeviceType.ToString();
                    // The enum is cast to int and used as an index, so each EarpieceType value
                    // must equal its item's position. A value of 2 selects the third item.
                    rightEarpieceCombo.SelectedIndex = (int)rightMDAv6.EarpieceType;
                    rightEarbudCombo.SelectedIndex = (int)rightMDAv6.EarbudType;
                    // ExperienceManagerLevel is read through the IFittingMdaV1 interface, so the
                    // V1 member is the one used.
                    rightOldExperienceLevelCombo.SelectedIndex = (int)((IFittingMdaV1)rightMDAv6).ExperienceManagerLevel;
                    // This property is already an int and is used as the index without a cast.
                    rightNewExperienceLevelCombo.SelectedIndex = rightMDAv6.ExperienceLevelGeneration2TechToolbox;
                    rightInitialFitLevelCombo.SelectedIndex = (int)rightMDAv6.InitialFitExperienceLevel;
                    rightCloudProgrammingCheckbox.Checked = rightMDAv6.CloudRemoteProgrammingEnabled;
                    rightCloudProgrammingCheckbox.Enabled = true;
                    rightDemoUnitCheckBox.Checked = rightMDAv6.IsDemoUnit;
                    rightDemoUnitCheckBox.Enabled = true;
                    // The text shows the number and then the enum's ToString with " - " between
                    // them. For example, a value of 3 renders as "3 - " followed by the member
                    // name, or "3 - 3" if 3 is no defined member. The number uses the invariant
                    // culture.
                    rightLastCatalogReadTextBox.Text = ((int)rightMDAv6.LastCatalogRead).ToString(CultureInfo.InvariantCulture) + " - " + rightMDAv6.LastCatalogRead;
                    // This box is display only: it is disabled in both branches.
                    rightLastCatalogReadTextBox.Enabled = false;
                    rightEnvChangeInProgressCheckBox.Checked = rightMDAv6.IsEnvironmentChangeInProgress;
                    rightEnvChangeInProgressCheckBox.Enabled = true;
                    rightHasBNRBeenModifiedInFittingSessionCheckBox.Checked = rightMDAv6.HasBinauralNoiseReductionBeenModifiedInAFittingSession;
                    rightHasBNRBeenModifiedInFittingSessionCheckBox.Enabled = true;
                }
                else
                {
                    // The CROS combo, enabled by the chain above, is switched off again for non-V6
                    // records. None of these controls have their content cleared, and the
                    // experience level combos are left untouched in this branch.
                    rightCrosStatusCombo.Enabled = false;
                    rightEarpieceCombo.Enabled = false;
                    rightEarbudCombo.Enabled = false;
                    rightCloudProgrammingCheckbox.Enabled = false;
                    rightDemoUnitCheckBox.Enabled = false;
                    rightLastCatalogReadTextBox.Enabled = false;
                    rightEnvChangeInProgressCheckBox.Enabled = false;
                    rightHasBNRBeenModifiedInFittingSessionCheckBox.Enabled = false;
                }

                // The grid is told the side so it edits the right ear's audiogram.
                rightAudiogramEditTableLayoutPanel.LoadAudiogram(RightMDA.GetAudiogramCopy(false), Side.Right);
                rightReceiverPromptCheckBox.Checked = RightMDA.ReceiverChangePromptOccurred;
                rightReceiverChangeInProgressCheckBox.Checked = RightMDA.ReceiverChangeInProgress;
                rightTestREMIsPediatricCheckBox.Checked = RightMDA.IsTestREMToneLevelSetToPediatric;
                rightCapSwitchPromptedCheckBox.Checked = RightMDA.TouchMemoryAndVolumeControlConfigurationPromptOccurred;
                rightAidInTestModeCheckBox.Checked = RightMDA.AidInTestMode;
                rightUserTestModeCheckBox.Checked = RightMDA.UserTestMode;
                rightChangedByBestFitProCheckBox.Checked = RightMDA.ChangedByBestFitPro;
                // The lock code comes from RightLockService rather than from the record and is
                // formatted with the current culture.
                rightHearingAidLockCodeTextBox.Text = RightLockService.GetLockCode().ToString(CultureInfo.CurrentCulture);
                rightAdaptiveExpansionAppliedCheckBox.Checked = RightMDA.AdaptiveExpansionApplied;
                rightCheckForFittingFormulaConflictCheckBox.Checked = RightMDA.CheckForFittingFormulaConflict;
                rightVentSetByInspireCheckBox.Checked = RightMDA.VentSetByInspire;

                // This second V2 block fills the values. The enabling was done above, before the
                // null check.
                if (RightMDA is IFittingMdaV2)
                {
                    // Each line casts RightMDA to IFittingMdaV2 again to reach the V2 members.
                    rightDisplayPairTextBox.Text = ((IFittingMdaV2)RightMDA).DisplayPair.ToString(CultureInfo.CurrentCulture);
                    // Both remote control combos select by the enum's name string, as the firmware
                    // status combo does.
                    rightRemoteControlTypeComboBox.SelectedItem = ((IFittingMdaV2)RightMDA).WirelessRemoteType.ToString();
                    rightRemoteControlStyleComboBox.SelectedItem = ((IFittingMdaV2)RightMDA).WirelessRemoteStyle.ToString();
                    rightActsLikeADRVCCheckBox.Checked = ((IFittingMdaV2)RightMDA).FunctionsLikeDigitalRotaryVC;
                    rightFirstTargetMatchAppliedToMem6CheckBox.Checked = ((IFittingMdaV2)RightMDA).FirstTargetMatchAppliedToMem6;
                }
            }
        }

        /// <summary>
        /// Event handler for all left fitting MDA check boxes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void LeftFittingMDA_Changed(object sender, EventArgs e)
        {            
            // Mirrors the right-side refresh step for step, using LeftMDA, LeftIdentityMda,
            // LeftLockService and _Fitting.LeftContext.
            leftHearingAidLockCodeTextBox.Enabled = leftCheckForFittingFormulaConflictCheckBox.Enabled = LeftMDA != null;
            leftChangedByBestFitProCheckBox.Enabled = leftRealEarCapableCheckBox.Enabled = leftHasBlankProductLineIDCheckBox.Enabled = 
                leftAllowToBeReadByAnyZenrovioInspireCheckBox.Enabled = leftUserTestModeCheckBox.Enabled = leftAidInTestModeCheckBox.Enabled =
                leftCapSwitchPromptedCheckBox.Enabled = leftTestREMIsPediatricCheckBox.Enabled = leftReceiverChangeInProgressCheckBox.Enabled =
                leftReceiverPromptCheckBox.Enabled = leftAudiogramEditTableLayoutPanel.Enabled = 
                leftCrosStatusCombo.Enabled = leftFWUpgradeStatusCombo.Enabled = leftVentIdCombo.Enabled = leftVentSetByInspireCheckBox.Enabled = 
                leftAutoFitCheckBox.Enabled = LeftMDA != null;

            // With a left record loaded, _Fitting.LeftContext.Instrument must be non-null for the
            // feature query.
            leftAdaptiveExpansionAppliedCheckBox.Enabled = LeftMDA != null && _Fitting.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveExpansionThresholds);
            
            // A non-null V2 record is implied by the `is` test, so only the Mem6 box can end up
            // disabled here.
            if (LeftMDA is IFittingMdaV2)
            {
                leftDisplayPairTextBox.Enabled = LeftMDA != null;
                leftRemoteControlTypeComboBox.Enabled = LeftMDA != null;
                leftRemoteControlStyleComboBox.Enabled = LeftMDA != null;
                leftActsLikeADRVCCheckBox.Enabled = LeftMDA != null;
                leftFirstTargetMatchAppliedToMem6CheckBox.Enabled = LeftMDA != null && _Fitting.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ApplyTargetMatchToMem6DuringFirstFit);
            }

            // With no left record the controls stay disabled and keep their previous values.
            if (LeftMDA != null)
            {
                leftAutoFitCheckBox.Checked = LeftMDA.AutoFitHasRun;
                leftAllowToBeReadByAnyZenrovioInspireCheckBox.Checked = LeftMDA.AllowedToBeReadByAnyZenrovioInspire;
                leftHasBlankProductLineIDCheckBox.Checked = LeftIdentityMda.ProductLineId == 0;

                leftFWUpgradeStatusCombo.SelectedItem = LeftMDA.HAFirmwareUpgradeStatus.ToString();

                // The vent ID is used as a position, so it must lie within the combo's item range.
                leftVentIdCombo.SelectedIndex = LeftMDA.VentID;

                leftFitTimeTextBox.Text = string.Format(CultureInfo.CurrentCulture, "{0} UTC", LeftMDA.FitTime.ToString(CultureInfo.CurrentCulture));
                
                // Only V6 records carry the fields below.
                if (LeftMDA is IFittingMdaV6)
                {
                    IFittingMdaV6 leftMDAv6 = (IFittingMdaV6)LeftMDA;

                    leftCrosStatusCombo.SelectedItem = leftMDAv6.CrosBiCrosDeviceType.ToString();
                    // EarpieceType and EarbudType are used as indices, so their numeric values
                    // must match the combos' item order.
                    leftEarpieceCombo.SelectedIndex = (int)leftMDAv6.EarpieceType;
                    leftEarbudCombo.SelectedIndex = (int)leftMDAv6.EarbudType;
                    leftOldExperienceLevelCombo.SelectedIndex = (int)((IFittingMdaV1)leftMDAv6).ExperienceManagerLevel;
                    leftNewExperienceLevelCombo.SelectedIndex = leftMDAv6.ExperienceLevelGeneration2TechToolbox;
                    leftInitialFitLevelCombo.SelectedIndex = (int)leftMDAv6.InitialFitExperienceLevel;
                    leftCloudProgrammingCheckbox.Checked = leftMDAv6.CloudRemoteProgrammingEnabled;
                    leftCloudProgrammingCheckbox.Enabled = true;
                    leftDemoUnitCheckBox.Checked = leftMDAv6.IsDemoUnit;
                    leftDemoUnitCheckBox.Enabled = true;
                    // The number and name are shown together, for example "3 - " followed by the
                    // member name.
                    leftLastCatalogReadTextBox.Text = ((int)leftMDAv6.LastCatalogRead).ToString(CultureInfo.InvariantCulture) + " - " + leftMDAv6.LastCatalogRead;
                    leftLastCatalogReadTextBox.Enabled = false;
                    leftEnvChangeInProgressCheckBox.Checked = leftMDAv6.IsEnvironmentChangeInProgress;
                    leftEnvChangeInProgressCheckBox.Enabled = true;
                    leftHasBNRBeenModifiedInFittingSessionCheckBox.Checked = leftMDAv6.HasBinauralNoiseReductionBeenModifiedInAFittingSession;
                    leftHasBNRBeenModifiedInFittingSessionCheckBox.Enabled = true;
                }
                else
                {
                    // Older records disable the V6 controls without clearing what they show.
                    leftCrosStatusCombo.Enabled = false;
                    leftEarpieceCombo.Enabled = false;
                    leftEarbudCombo.Enabled = false;
                    leftCloudProgrammingCheckbox.Enabled = false;
                    leftDemoUnitCheckBox.Enabled = false;
                    leftLastCatalogReadTextBox.Enabled = false;
                    leftEnvChangeInProgressCheckBox.Enabled = false;
                    leftHasBNRBeenModifiedInFittingSessionCheckBox.Enabled = false;
                }

                // The grid is told the side so it edits the left ear's audiogram.
                leftAudiogramEditTableLayoutPanel.LoadAudiogram(LeftMDA.GetAudiogramCopy(false), Side.Left);
                leftReceiverPromptCheckBox.Checked = LeftMDA.ReceiverChangePromptOccurred;
                leftReceiverChangeInProgressCheckBox.Checked = LeftMDA.ReceiverChangeInProgress;
                leftTestREMIsPediatricCheckBox.Checked = LeftMDA.IsTestREMToneLevelSetToPediatric;
                leftCapSwitchPromptedCheckBox.Checked = LeftMDA.TouchMemoryAndVolumeControlConfigurationPromptOccurred;
                leftAidInTestModeCheckBox.Checked = LeftMDA.AidInTestMode;
                leftUserTestModeCheckBox.Checked = LeftMDA.UserTestMode;
                leftChangedByBestFitProCheckBox.Checked = LeftMDA.ChangedByBestFitPro;
                // The lock code is read from LeftLockService, not from the record.
                leftHearingAidLockCodeTextBox.Text = LeftLockService.GetLockCode().ToString(CultureInfo.CurrentCulture);
                leftAdaptiveExpansionAppliedCheckBox.Checked = LeftMDA.AdaptiveExpansionApplied;
                leftCheckForFittingFormulaConflictCheckBox.Checked = LeftMDA.CheckForFittingFormulaConflict;
                leftVentSetByInspireCheckBox.Checked = LeftMDA.VentSetByInspire;

                if (LeftMDA is IFittingMdaV2)
                {
                    // Each V2 value is read through a fresh cast of LeftMDA.
                    leftDisplayPairTextBox.Text = ((IFittingMdaV2)LeftMDA).DisplayPair.ToString(CultureInfo.CurrentCulture);
                    leftRemoteControlTypeComboBox.SelectedItem = ((IFittingMdaV2)LeftMDA).WirelessRemoteType.ToString();
                    leftRemoteControlStyleComboBox.SelectedItem = ((IFittingMdaV2)LeftMDA).WirelessRemoteStyle.ToString();
                    leftActsLikeADRVCCheckBox.Checked = ((IFittingMdaV2)LeftMDA).FunctionsLikeDigitalRotaryVC;
                    leftFirstTargetMatchAppliedToMem6CheckBox.Checked = ((IFittingMdaV2)LeftMDA).FirstTargetMatchAppliedToMem6;
                }
            }
        }

        #region Event Handlers

        /// <summary>
        /// Resets the right auto fit.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void resetAutoFitRightCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The handler writes the box state straight into the record with no null check, so if
            // it runs while RightMDA is null the assignment throws NullReferenceException.
            RightMDA.AutoFitHasRun = rightAutoFitCheckBox.Checked;
        }

        /// <summary>
        /// Resets the left auto fit.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void resetAutoFitLeftCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // This handler is the left counterpart and likewise expects LeftMDA to be loaded.
            LeftMDA.AutoFitHasRun = leftAutoFitCheckBox.Checked;
        }

        /// <summary>
        /// Sets whether the right hearing instrument may be read by any application version.
        /// </summary>
        private void resetRightAllowToBeReadByAnyZenrovioInspireCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The flag goes into the record only. Nothing in this handler sends it to the
            // instrument.
            RightMDA.AllowedToBeReadByAnyZenrovioInspire = rightAllowToBeReadByAnyZenrovioInspireCheckBox.Checked;
        }

        /// <summary>
        /// Sets whether the left hearing instrument may be read by any application version.
        /// </summary>
        private void resetLeftAllowToBeReadByAnyZenrovioInspireCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // As on the right, LeftMDA must be non-null when the box changes.
            LeftMDA.AllowedToBeReadByAnyZenrovioInspire = leftAllowToBeReadByAnyZenrovioInspireCheckBox.Checked;
        }

        /// <summary>
        /// Blanks the product line ID of the right hearing instrument
        /// </summary>
        private void resetRightHasBlankProductLineIDCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The handler acts only on checking. Unchecking leaves the product line ID at 0 and
            // sends nothing.
            if (rightHasBlankProductLineIDCheckBox.Checked)
            {
                ((IAudiologyIdentityMda)RightIdentityMda).AccessMode = AudiologyIdentityMdaAccessMode.FullAccess;
                // The ID is written between raising the identity record's AccessMode to FullAccess
                // and returning it to Normal. The cast to IAudiologyIdentityMda is what exposes
                // AccessMode.
                RightIdentityMda.ProductLineId = 0;
                ((IAudiologyIdentityMda)RightIdentityMda).AccessMode = AudiologyIdentityMdaAccessMode.Normal;
                // Besides changing the in-memory identity record, a blank-product-line command is
                // sent to the instrument. The instrument is found by RightMDA.Side through its
                // communication services' binaural feature command interface.
                _Fitting.FittingDataManager.GetInstrument(RightMDA.Side).SideCommServices.GetInterface<IBinauralFeatureCommandServices>().FeatureCommandAgent.WriteBlankProductLineID(RightMDA.Side);
            }
        }

        /// <summary>
        /// Blanks the product line ID of the left hearing instrument
        /// </summary>
        private void resetLeftHasBlankProductLineIDCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // As on the right, only checking has an effect.
            if (leftHasBlankProductLineIDCheckBox.Checked)
            {
                ((IAudiologyIdentityMda)LeftIdentityMda).AccessMode = AudiologyIdentityMdaAccessMode.FullAccess;
                // AccessMode is raised to FullAccess around this write and set back to Normal
                // right after.
                LeftIdentityMda.ProductLineId = 0;
                ((IAudiologyIdentityMda)LeftIdentityMda).AccessMode = AudiologyIdentityMdaAccessMode.Normal;
                // The blank-ID command goes to the instrument for LeftMDA.Side.
                _Fitting.FittingDataManager.GetInstrument(LeftMDA.Side).SideCommServices.GetInterface<IBinauralFeatureCommandServices>().FeatureCommandAgent.WriteBlankProductLineID(LeftMDA.Side);
            }
        }

        /// <summary>
        /// Event handler for Right FW Upgrade status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rightFWUpgradeStatus_SelectedValueChanged(object sender, EventArgs e)
        {
            // This reverses the refresh, which stored the enum name as the item, by parsing the
            // item's text back to HAFirmwareUpgradeState. Enum.Parse throws ArgumentException for
            // text that is no member, and a null SelectedItem throws on ToString. There is no
            // check on RightMDA here.
            RightMDA.HAFirmwareUpgradeStatus = (HAFirmwareUpgradeState)Enum.Parse(typeof(HAFirmwareUpgradeState), rightFWUpgradeStatusCombo.SelectedItem.ToString());
        }

        /// <summary>
        /// Event handler for Left FW Upgrade status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void leftFWUpgradeStatus_SelectedValueChanged(object sender, EventArgs e)
        {
            // The status field exists on every record version, so it is written for any loaded
            // left record.
            if (LeftMDA != null)
            {
                // As on the right, the selected text must parse to a HAFirmwareUpgradeState
                // member.
                LeftMDA.HAFirmwareUpgradeStatus = (HAFirmwareUpgradeState)Enum.Parse(typeof(HAFirmwareUpgradeState), leftFWUpgradeStatusCombo.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Event handler for Right Cros Status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rightCrosStatusCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // The value is written to the right instrument object, not to RightMDA, although the
            // refresh reads it from the V6 record. The handler does nothing while no instrument is
            // attached.
            if (_Fitting.RightContext.Instrument != null)
            {
                // The item text is parsed back to the enum that the refresh selected by name.
                _Fitting.RightContext.Instrument.CrosBiCrosDeviceType = (CrosBiCrosDeviceType)Enum.Parse(typeof(CrosBiCrosDeviceType), rightCrosStatusCombo.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Event handler for Left Cros Status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void leftCrosStatusCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // This handler writes to the left instrument and skips the write when none is
            // attached.
            if (_Fitting.LeftContext.Instrument != null)
            {
                _Fitting.LeftContext.Instrument.CrosBiCrosDeviceType = (CrosBiCrosDeviceType)Enum.Parse(typeof(CrosBiCrosDeviceType), leftCrosStatusCombo.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Event handler for Right Vent ID
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rightVentIdCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // The items are ComboboxItem objects. A different item type makes the `as` cast yield
            // null, and reading Value then throws. The refresh selects by VentID as a position
            // while this writes the item's Value, so the two agree only when each item's Value
            // equals its index. For example, ID 2 selects index 2, and that item's Value is what
            // gets written.
            RightMDA.VentID = (rightVentIdCombo.SelectedItem as ComboboxItem).Value;
        }

        /// <summary>
        /// Event handler for Left Vent ID
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void leftVentIdCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // The same position and Value agreement applies on the left side.
            LeftMDA.VentID = ( leftVentIdCombo.SelectedItem as ComboboxItem ).Value;
        }

        /// <summary>
        /// Event handler for Right Earpiece
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rightEarpieceCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // Non-V6 records are ignored. The refresh uses (int)EarpieceType as the item index, so
            // each item's Value should equal its position for a round trip to keep the same type.
            if (RightMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)RightMDA).EarpieceType = (EarpieceType)(rightEarpieceCombo.SelectedItem as ComboboxItem).Value;
            }
        }

        /// <summary>
        /// Event handler for Left Earpiece
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void leftEarpieceCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // This handler writes the left earpiece type, but only for V6 records.
            if (LeftMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)LeftMDA).EarpieceType = (EarpieceType)(leftEarpieceCombo.SelectedItem as ComboboxItem).Value;
            }
        }
        
        /// <summary>
        /// Event handler for Earbud
        /// Sets the right earbud type to the selected value
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void rightEarbudCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // The right earbud type is written only for V6 records. The item's Value is cast to
            // the fully qualified EarbudType enum, and the refresh reads the same field as an
            // index.
            if (RightMDA is IFittingMdaV6)
            {
                ((IFittingMdaV6)RightMDA).EarbudType = (Zenrovio.Hia.Audiology.EarbudType)(rightEarbudCombo.SelectedItem as ComboboxItem).Value;
            }
        }
        #endregion Event Handlers
    }
}
