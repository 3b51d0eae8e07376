using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Inspire.Controls.General;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class MDAPanel : UserControl
    {
        /// <summary>
        /// Builds the panel: right-ear controls in column 0, left-ear in column 1, audiograms
        /// spanning both.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MDAPageNotesLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightVentIdLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightEarpieceLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightEarbudLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightOldExperienceLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightNewExperienceLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightLastCatalogReadLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftLastCatalogReadLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightInitialFitLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightCrosStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightFWUpgradeStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftVentIdLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftEarpieceLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftEarbudLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftOldExperienceLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftNewExperienceLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftInitialFitLevelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftCrosStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftFWUpgradeStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightAutoFitCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftAutoFitCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftHasBlankProductLineIDCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightHasBlankProductLineIDCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.tableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.rightCheckBoxesPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.rightEnvChangeInProgressCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightReceiverPromptCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightVentSetByInspireCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightCapSwitchPromptedCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightReceiverChangeInProgressCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightRealEarCapableCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightTestREMIsPediatricCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightChangedByBestFitProCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightActsLikeADRVCCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightAidInTestModeCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightUserTestModeCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightAdaptiveExpansionAppliedCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightFirstTargetMatchAppliedToMem6CheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightCheckForFittingFormulaConflictCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightCloudProgrammingCheckbox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightDemoUnitCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftCheckBoxesPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.leftReceiverPromptCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftVentSetByInspireCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftCapSwitchPromptedCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftReceiverChangeInProgressCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftRealEarCapableCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftTestREMIsPediatricCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftChangedByBestFitProCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftActsLikeADRVCCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftAidInTestModeCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftUserTestModeCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftAdaptiveExpansionAppliedCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftFirstTargetMatchAppliedToMem6CheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftCheckForFittingFormulaConflictCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftCloudProgrammingCheckbox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftDemoUnitCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftEnvChangeInProgressCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.rightTextAndComboBoxesPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.rightDisplayPairLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightDisplayPairTextBox = new System.Windows.Forms.TextBox();
            this.rightRemoteControlTypeLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightRemoteControlTypeComboBox = new System.Windows.Forms.ComboBox();
            this.rightRemoteControlStyleLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightRemoteControlStyleComboBox = new System.Windows.Forms.ComboBox();
            this.rightHearingAidLockCodeLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightHearingAidLockCodeTextBox = new System.Windows.Forms.TextBox();
            this.rightFitTimeLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightFitTimeTextBox = new System.Windows.Forms.TextBox();
            this.rightCrosStatusCombo = new System.Windows.Forms.ComboBox();
            this.rightVentIdCombo = new System.Windows.Forms.ComboBox();
            this.rightEarpieceCombo = new System.Windows.Forms.ComboBox();
            this.rightEarbudCombo = new System.Windows.Forms.ComboBox();
            this.rightOldExperienceLevelCombo = new System.Windows.Forms.ComboBox();
            this.rightNewExperienceLevelCombo = new System.Windows.Forms.ComboBox();
            this.rightInitialFitLevelCombo = new System.Windows.Forms.ComboBox();
            this.rightLastCatalogReadTextBox = new System.Windows.Forms.TextBox();
            this.rightFWUpgradeStatusCombo = new System.Windows.Forms.ComboBox();
            this.leftTextAndComboBoxesPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.leftDisplayPairLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftDisplayPairTextBox = new System.Windows.Forms.TextBox();
            this.leftRemoteControlTypeLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftRemoteControlTypeComboBox = new System.Windows.Forms.ComboBox();
            this.leftRemoteControlStyleLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftRemoteControlStyleComboBox = new System.Windows.Forms.ComboBox();
            this.leftHearingAidLockCodeLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftHearingAidLockCodeTextBox = new System.Windows.Forms.TextBox();
            this.leftFitTimeLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftFitTimeTextBox = new System.Windows.Forms.TextBox();
            this.leftCrosStatusCombo = new System.Windows.Forms.ComboBox();
            this.leftVentIdCombo = new System.Windows.Forms.ComboBox();
            this.leftEarpieceCombo = new System.Windows.Forms.ComboBox();
            this.leftEarbudCombo = new System.Windows.Forms.ComboBox();
            this.leftOldExperienceLevelCombo = new System.Windows.Forms.ComboBox();
            this.leftNewExperienceLevelCombo = new System.Windows.Forms.ComboBox();
            this.leftInitialFitLevelCombo = new System.Windows.Forms.ComboBox();
            this.leftLastCatalogReadTextBox = new System.Windows.Forms.TextBox();
            this.leftFWUpgradeStatusCombo = new System.Windows.Forms.ComboBox();
            this.rightAudiogramEditTableLayoutPanel = new Zenrovio.Inspire.Controls.General.AudiogramEditTableLayoutPanel();
            this.leftAudiogramEditTableLayoutPanel = new Zenrovio.Inspire.Controls.General.AudiogramEditTableLayoutPanel();
            this.applyAudiogramChangeButton = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.rightComboBoxesPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.leftComboBoxesPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel.SuspendLayout();
            this.rightCheckBoxesPanel.SuspendLayout();
            this.leftCheckBoxesPanel.SuspendLayout();
            this.rightTextAndComboBoxesPanel.SuspendLayout();
            this.leftTextAndComboBoxesPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.applyAudiogramChangeButton)).BeginInit();
            this.SuspendLayout();
            // 
            // MDAPageNotesLabel
            // 
            this.MDAPageNotesLabel.AutoSize = true;
            this.MDAPageNotesLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.MDAPageNotesLabel.HighlightBackColor = System.Drawing.Color.White;
            this.MDAPageNotesLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.MDAPageNotesLabel.HighlightText = false;
            this.MDAPageNotesLabel.Location = new System.Drawing.Point(10, 10);
            this.MDAPageNotesLabel.Margin = new System.Windows.Forms.Padding(10);
            this.MDAPageNotesLabel.Name = "MDAPageNotesLabel";
            this.MDAPageNotesLabel.Size = new System.Drawing.Size(229, 13);
            this.MDAPageNotesLabel.TabIndex = 1;
            this.MDAPageNotesLabel.Text = "Controls marked with * have informative tooltips";
            // 
            // rightVentIdLabel
            // 
            this.rightVentIdLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightVentIdLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rightVentIdLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightVentIdLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightVentIdLabel.HighlightText = false;
            this.rightVentIdLabel.Location = new System.Drawing.Point(3, 120);
            this.rightVentIdLabel.Name = "rightVentIdLabel";
            this.rightVentIdLabel.Size = new System.Drawing.Size(184, 20);
            this.rightVentIdLabel.TabIndex = 0;
            this.rightVentIdLabel.Text = "Right Vent ID:";
            // 
            // rightEarpieceLabel
            // 
            this.rightEarpieceLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightEarpieceLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rightEarpieceLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightEarpieceLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightEarpieceLabel.HighlightText = false;
            this.rightEarpieceLabel.Location = new System.Drawing.Point(3, 140);
            this.rightEarpieceLabel.Name = "rightEarpieceLabel";
            this.rightEarpieceLabel.Size = new System.Drawing.Size(184, 20);
            this.rightEarpieceLabel.TabIndex = 0;
            this.rightEarpieceLabel.Text = "Right Ear Piece:";
            // 
            // rightEarbudLabel
            // 
            this.rightEarbudLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightEarbudLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rightEarbudLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightEarbudLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightEarbudLabel.HighlightText = false;
            this.rightEarbudLabel.Location = new System.Drawing.Point(3, 160);
            this.rightEarbudLabel.Name = "rightEarbudLabel";
            this.rightEarbudLabel.Size = new System.Drawing.Size(184, 20);
            this.rightEarbudLabel.TabIndex = 0;
            this.rightEarbudLabel.Text = "Right Earbud:";
            // 
            // rightOldExperienceLevelLabel
            // 
            this.rightOldExperienceLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightOldExperienceLevelLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rightOldExperienceLevelLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightOldExperienceLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightOldExperienceLevelLabel.HighlightText = false;
            this.rightOldExperienceLevelLabel.Location = new System.Drawing.Point(3, 180);
            this.rightOldExperienceLevelLabel.Name = "rightOldExperienceLevelLabel";
            this.rightOldExperienceLevelLabel.Size = new System.Drawing.Size(184, 20);
            this.rightOldExperienceLevelLabel.TabIndex = 0;
            this.rightOldExperienceLevelLabel.Text = "Right Old Experience Level*:";
            this.toolTip.SetToolTip(this.rightOldExperienceLevelLabel, "pre-Tesla/Milan");
            // 
            // rightNewExperienceLevelLabel
            // 
            this.rightNewExperienceLevelLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.rightNewExperienceLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightNewExperienceLevelLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightNewExperienceLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightNewExperienceLevelLabel.HighlightText = false;
            this.rightNewExperienceLevelLabel.Location = new System.Drawing.Point(3, 200);
            this.rightNewExperienceLevelLabel.Name = "rightNewExperienceLevelLabel";
            this.rightNewExperienceLevelLabel.Size = new System.Drawing.Size(184, 20);
            this.rightNewExperienceLevelLabel.TabIndex = 0;
            this.rightNewExperienceLevelLabel.Text = "Right New Experience Level*:";
            this.toolTip.SetToolTip(this.rightNewExperienceLevelLabel, "used in Milan Inspire and later");
            // 
            // rightLastCatalogReadLabel
            // 
            this.rightLastCatalogReadLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightLastCatalogReadLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rightLastCatalogReadLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightLastCatalogReadLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightLastCatalogReadLabel.HighlightText = false;
            this.rightLastCatalogReadLabel.Location = new System.Drawing.Point(3, 240);
            this.rightLastCatalogReadLabel.Name = "rightLastCatalogReadLabel";
            this.rightLastCatalogReadLabel.Size = new System.Drawing.Size(184, 20);
            this.rightLastCatalogReadLabel.TabIndex = 0;
            this.rightLastCatalogReadLabel.Text = "Right last catalog read:";
            this.toolTip.SetToolTip(this.rightLastCatalogReadLabel, "The last catalog the aid was read under");
            // 
            // leftLastCatalogReadLabel
            // 
            this.leftLastCatalogReadLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftLastCatalogReadLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.leftLastCatalogReadLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftLastCatalogReadLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftLastCatalogReadLabel.HighlightText = false;
            this.leftLastCatalogReadLabel.Location = new System.Drawing.Point(3, 240);
            this.leftLastCatalogReadLabel.Name = "leftLastCatalogReadLabel";
            this.leftLastCatalogReadLabel.Size = new System.Drawing.Size(184, 20);
            this.leftLastCatalogReadLabel.TabIndex = 0;
            this.leftLastCatalogReadLabel.Text = "Left last catalog read:";
            // 
            // rightInitialFitLevelLabel
            // 
            this.rightInitialFitLevelLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.rightInitialFitLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightInitialFitLevelLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightInitialFitLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightInitialFitLevelLabel.HighlightText = false;
            this.rightInitialFitLevelLabel.Location = new System.Drawing.Point(3, 220);
            this.rightInitialFitLevelLabel.Name = "rightInitialFitLevelLabel";
            this.rightInitialFitLevelLabel.Size = new System.Drawing.Size(184, 20);
            this.rightInitialFitLevelLabel.TabIndex = 0;
            this.rightInitialFitLevelLabel.Text = "Initial Fit Experience Level*:";
            this.toolTip.SetToolTip(this.rightInitialFitLevelLabel, "used in Milan Inspire and later");
            // 
            // rightCrosStatusLabel
            // 
            this.rightCrosStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.rightCrosStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightCrosStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightCrosStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightCrosStatusLabel.HighlightText = false;
            this.rightCrosStatusLabel.Location = new System.Drawing.Point(3, 100);
            this.rightCrosStatusLabel.Name = "rightCrosStatusLabel";
            this.rightCrosStatusLabel.Size = new System.Drawing.Size(184, 20);
            this.rightCrosStatusLabel.TabIndex = 0;
            this.rightCrosStatusLabel.Text = "CROS Device Type:";
            // 
            // rightFWUpgradeStatusLabel
            // 
            this.rightFWUpgradeStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.rightFWUpgradeStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightFWUpgradeStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightFWUpgradeStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightFWUpgradeStatusLabel.HighlightText = false;
            this.rightFWUpgradeStatusLabel.Location = new System.Drawing.Point(3, 280);
            this.rightFWUpgradeStatusLabel.Name = "rightFWUpgradeStatusLabel";
            this.rightFWUpgradeStatusLabel.Size = new System.Drawing.Size(184, 20);
            this.rightFWUpgradeStatusLabel.TabIndex = 0;
            this.rightFWUpgradeStatusLabel.Text = "Firmware Upgrade Status:";
            // 
            // leftVentIdLabel
            // 
            this.leftVentIdLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftVentIdLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.leftVentIdLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftVentIdLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftVentIdLabel.HighlightText = false;
            this.leftVentIdLabel.Location = new System.Drawing.Point(3, 120);
            this.leftVentIdLabel.Name = "leftVentIdLabel";
            this.leftVentIdLabel.Size = new System.Drawing.Size(184, 20);
            this.leftVentIdLabel.TabIndex = 0;
            this.leftVentIdLabel.Text = "Left Vent ID:";
            // 
            // leftEarpieceLabel
            // 
            this.leftEarpieceLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftEarpieceLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.leftEarpieceLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftEarpieceLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftEarpieceLabel.HighlightText = false;
            this.leftEarpieceLabel.Location = new System.Drawing.Point(3, 140);
            this.leftEarpieceLabel.Name = "leftEarpieceLabel";
            this.leftEarpieceLabel.Size = new System.Drawing.Size(184, 20);
            this.leftEarpieceLabel.TabIndex = 0;
            this.leftEarpieceLabel.Text = "Left Ear Piece:";
            // 
            // leftEarbudLabel
            // 
            this.leftEarbudLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftEarbudLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.leftEarbudLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftEarbudLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftEarbudLabel.HighlightText = false;
            this.leftEarbudLabel.Location = new System.Drawing.Point(3, 160);
            this.leftEarbudLabel.Name = "leftEarbudLabel";
            this.leftEarbudLabel.Size = new System.Drawing.Size(184, 20);
            this.leftEarbudLabel.TabIndex = 0;
            this.leftEarbudLabel.Text = "Left Earbud:";
            // 
            // leftOldExperienceLevelLabel
            // 
            this.leftOldExperienceLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftOldExperienceLevelLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.leftOldExperienceLevelLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftOldExperienceLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftOldExperienceLevelLabel.HighlightText = false;
            this.leftOldExperienceLevelLabel.Location = new System.Drawing.Point(3, 180);
            this.leftOldExperienceLevelLabel.Name = "leftOldExperienceLevelLabel";
            this.leftOldExperienceLevelLabel.Size = new System.Drawing.Size(184, 20);
            this.leftOldExperienceLevelLabel.TabIndex = 0;
            this.leftOldExperienceLevelLabel.Text = "Left Old Experience Level*:";
            this.toolTip.SetToolTip(this.leftOldExperienceLevelLabel, "pre-Tesla/Milan");
            // 
            // leftNewExperienceLevelLabel
            // 
            this.leftNewExperienceLevelLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.leftNewExperienceLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftNewExperienceLevelLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftNewExperienceLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftNewExperienceLevelLabel.HighlightText = false;
            this.leftNewExperienceLevelLabel.Location = new System.Drawing.Point(3, 200);
            this.leftNewExperienceLevelLabel.Name = "leftNewExperienceLevelLabel";
            this.leftNewExperienceLevelLabel.Size = new System.Drawing.Size(184, 20);
            this.leftNewExperienceLevelLabel.TabIndex = 0;
            this.leftNewExperienceLevelLabel.Text = "Left New Experience Level*:";
            this.toolTip.SetToolTip(this.leftNewExperienceLevelLabel, "used in Milan Inspire and later");
            // 
            // leftInitialFitLevelLabel
            // 
            this.leftInitialFitLevelLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.leftInitialFitLevelLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftInitialFitLevelLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftInitialFitLevelLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftInitialFitLevelLabel.HighlightText = false;
            this.leftInitialFitLevelLabel.Location = new System.Drawing.Point(3, 220);
            this.leftInitialFitLevelLabel.Name = "leftInitialFitLevelLabel";
            this.leftInitialFitLevelLabel.Size = new System.Drawing.Size(184, 20);
            this.leftInitialFitLevelLabel.TabIndex = 0;
            this.leftInitialFitLevelLabel.Text = "Initial Fit Experience Level*:";
            this.toolTip.SetToolTip(this.leftInitialFitLevelLabel, "used in Milan Inspire and later");
            // 
            // leftCrosStatusLabel
            // 
            this.leftCrosStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.leftCrosStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftCrosStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftCrosStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftCrosStatusLabel.HighlightText = false;
            this.leftCrosStatusLabel.Location = new System.Drawing.Point(3, 100);
            this.leftCrosStatusLabel.Name = "leftCrosStatusLabel";
            this.leftCrosStatusLabel.Size = new System.Drawing.Size(184, 20);
            this.leftCrosStatusLabel.TabIndex = 0;
            this.leftCrosStatusLabel.Text = "CROS Device Type:";
            // 
            // leftFWUpgradeStatusLabel
            // 
            this.leftFWUpgradeStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.leftFWUpgradeStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftFWUpgradeStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftFWUpgradeStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftFWUpgradeStatusLabel.HighlightText = false;
            this.leftFWUpgradeStatusLabel.Location = new System.Drawing.Point(3, 280);
            this.leftFWUpgradeStatusLabel.Name = "leftFWUpgradeStatusLabel";
            this.leftFWUpgradeStatusLabel.Size = new System.Drawing.Size(184, 20);
            this.leftFWUpgradeStatusLabel.TabIndex = 0;
            this.leftFWUpgradeStatusLabel.Text = "Firmware Upgrade Status:";
            // 
            // rightAutoFitCheckBox
            // 
            this.rightAutoFitCheckBox.AutoSize = true;
            this.rightAutoFitCheckBox.Location = new System.Drawing.Point(3, 3);
            this.rightAutoFitCheckBox.Name = "rightAutoFitCheckBox";
            this.rightAutoFitCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightAutoFitCheckBox.Size = new System.Drawing.Size(150, 14);
            this.rightAutoFitCheckBox.TabIndex = 0;
            this.rightAutoFitCheckBox.Text = "Right AutoFitHasRun*";
            this.toolTip.SetToolTip(this.rightAutoFitCheckBox, "Determines whether or not to run Auto Path when entering a fitting.");
            this.rightAutoFitCheckBox.UseVisualStyleBackColor = true;
            this.rightAutoFitCheckBox.CheckedChanged += new System.EventHandler(this.resetAutoFitRightCheckBox_CheckedChanged);
            // 
            // leftAutoFitCheckBox
            // 
            this.leftAutoFitCheckBox.AutoSize = true;
            this.leftAutoFitCheckBox.Location = new System.Drawing.Point(3, 3);
            this.leftAutoFitCheckBox.Name = "leftAutoFitCheckBox";
            this.leftAutoFitCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftAutoFitCheckBox.Size = new System.Drawing.Size(143, 14);
            this.leftAutoFitCheckBox.TabIndex = 0;
            this.leftAutoFitCheckBox.Text = "Left AutoFitHasRun*";
            this.toolTip.SetToolTip(this.leftAutoFitCheckBox, "Determines whether or not to run Auto Path when entering a fitting.");
            this.leftAutoFitCheckBox.UseVisualStyleBackColor = true;
            this.leftAutoFitCheckBox.CheckedChanged += new System.EventHandler(this.resetAutoFitLeftCheckBox_CheckedChanged);
            // 
            // leftAllowToBeReadByAnyZenrovioInspireCheckBox
            // 
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.AutoSize = true;
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.Location = new System.Drawing.Point(3, 223);
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.Name = "leftAllowToBeReadByAnyZenrovioInspireCheckBox";
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.Size = new System.Drawing.Size(241, 14);
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.TabIndex = 11;
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.Text = "Left AllowToBeReadByAnyZenrovioInspire";
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.UseVisualStyleBackColor = true;
            this.leftAllowToBeReadByAnyZenrovioInspireCheckBox.CheckedChanged += new System.EventHandler(this.resetLeftAllowToBeReadByAnyZenrovioInspireCheckBox_CheckedChanged);
            // 
            // leftHasBlankProductLineIDCheckBox
            // 
            this.leftHasBlankProductLineIDCheckBox.AutoSize = true;
            this.leftHasBlankProductLineIDCheckBox.Location = new System.Drawing.Point(3, 243);
            this.leftHasBlankProductLineIDCheckBox.Name = "leftHasBlankProductLineIDCheckBox";
            this.leftHasBlankProductLineIDCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftHasBlankProductLineIDCheckBox.Size = new System.Drawing.Size(187, 14);
            this.leftHasBlankProductLineIDCheckBox.TabIndex = 12;
            this.leftHasBlankProductLineIDCheckBox.Text = "Left Has Blank ProductLineID";
            this.leftHasBlankProductLineIDCheckBox.UseVisualStyleBackColor = true;
            this.leftHasBlankProductLineIDCheckBox.CheckedChanged += new System.EventHandler(this.resetLeftHasBlankProductLineIDCheckBox_CheckedChanged);
            // 
            // rightAllowToBeReadByAnyZenrovioInspireCheckBox
            // 
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.AutoSize = true;
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.Location = new System.Drawing.Point(3, 223);
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.Name = "rightAllowToBeReadByAnyZenrovioInspireCheckBox";
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.Size = new System.Drawing.Size(248, 14);
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.TabIndex = 11;
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.Text = "Right AllowToBeReadByAnyZenrovioInspire";
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.UseVisualStyleBackColor = true;
            this.rightAllowToBeReadByAnyZenrovioInspireCheckBox.CheckedChanged += new System.EventHandler(this.resetRightAllowToBeReadByAnyZenrovioInspireCheckBox_CheckedChanged);
            // 
            // rightHasBlankProductLineIDCheckBox
            // 
            this.rightHasBlankProductLineIDCheckBox.AutoSize = true;
            this.rightHasBlankProductLineIDCheckBox.Location = new System.Drawing.Point(3, 243);
            this.rightHasBlankProductLineIDCheckBox.Name = "rightHasBlankProductLineIDCheckBox";
            this.rightHasBlankProductLineIDCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightHasBlankProductLineIDCheckBox.Size = new System.Drawing.Size(194, 14);
            this.rightHasBlankProductLineIDCheckBox.TabIndex = 12;
            this.rightHasBlankProductLineIDCheckBox.Text = "Right Has Blank ProductLineID";
            this.rightHasBlankProductLineIDCheckBox.UseVisualStyleBackColor = true;
            this.rightHasBlankProductLineIDCheckBox.CheckedChanged += new System.EventHandler(this.resetRightHasBlankProductLineIDCheckBox_CheckedChanged);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoScroll = true;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.MDAPageNotesLabel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.rightCheckBoxesPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.leftCheckBoxesPanel, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.rightTextAndComboBoxesPanel, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.leftTextAndComboBoxesPanel, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.rightAudiogramEditTableLayoutPanel, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.leftAudiogramEditTableLayoutPanel, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.applyAudiogramChangeButton, 1, 5);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(893, 892);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // rightCheckBoxesPanel
            // 
            this.rightCheckBoxesPanel.ColumnCount = 2;
            this.rightCheckBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rightCheckBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rightCheckBoxesPanel.Controls.Add(this.rightEnvChangeInProgressCheckBox, 1, 2);
            this.rightCheckBoxesPanel.Controls.Add(this.rightHasBNRBeenModifiedInFittingSessionCheckBox, 1, 3);
            this.rightCheckBoxesPanel.Controls.Add(this.rightAutoFitCheckBox, 0, 0);
            this.rightCheckBoxesPanel.Controls.Add(this.rightReceiverPromptCheckBox, 0, 1);
            this.rightCheckBoxesPanel.Controls.Add(this.rightVentSetByInspireCheckBox, 0, 2);
            this.rightCheckBoxesPanel.Controls.Add(this.rightCapSwitchPromptedCheckBox, 0, 3);
            this.rightCheckBoxesPanel.Controls.Add(this.rightReceiverChangeInProgressCheckBox, 0, 4);
            this.rightCheckBoxesPanel.Controls.Add(this.rightRealEarCapableCheckBox, 0, 5);
            this.rightCheckBoxesPanel.Controls.Add(this.rightTestREMIsPediatricCheckBox, 0, 6);
            this.rightCheckBoxesPanel.Controls.Add(this.rightChangedByBestFitProCheckBox, 0, 7);
            this.rightCheckBoxesPanel.Controls.Add(this.rightActsLikeADRVCCheckBox, 0, 8);
            this.rightCheckBoxesPanel.Controls.Add(this.rightAidInTestModeCheckBox, 0, 9);
            this.rightCheckBoxesPanel.Controls.Add(this.rightUserTestModeCheckBox, 0, 10);
            this.rightCheckBoxesPanel.Controls.Add(this.rightAllowToBeReadByAnyZenrovioInspireCheckBox, 0, 11);
            this.rightCheckBoxesPanel.Controls.Add(this.rightHasBlankProductLineIDCheckBox, 0, 12);
            this.rightCheckBoxesPanel.Controls.Add(this.rightAdaptiveExpansionAppliedCheckBox, 0, 13);
            this.rightCheckBoxesPanel.Controls.Add(this.rightFirstTargetMatchAppliedToMem6CheckBox, 0, 14);
            this.rightCheckBoxesPanel.Controls.Add(this.rightCheckForFittingFormulaConflictCheckBox, 0, 15);
            this.rightCheckBoxesPanel.Controls.Add(this.rightCloudProgrammingCheckbox, 1, 0);
            this.rightCheckBoxesPanel.Controls.Add(this.rightDemoUnitCheckBox, 1, 1);
            this.rightCheckBoxesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightCheckBoxesPanel.Location = new System.Drawing.Point(3, 36);
            this.rightCheckBoxesPanel.Name = "rightCheckBoxesPanel";
            this.rightCheckBoxesPanel.RowCount = 16;
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightCheckBoxesPanel.Size = new System.Drawing.Size(440, 340);
            this.rightCheckBoxesPanel.TabIndex = 0;
            // 
            // rightEnvChangeInProgressCheckBox
            // 
            this.rightEnvChangeInProgressCheckBox.AutoSize = true;
            this.rightEnvChangeInProgressCheckBox.Enabled = false;
            this.rightEnvChangeInProgressCheckBox.Location = new System.Drawing.Point(257, 43);
            this.rightEnvChangeInProgressCheckBox.Name = "rightEnvChangeInProgressCheckBox";
            this.rightEnvChangeInProgressCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightEnvChangeInProgressCheckBox.Size = new System.Drawing.Size(229, 14);
            this.rightEnvChangeInProgressCheckBox.TabIndex = 18;
            this.rightEnvChangeInProgressCheckBox.Text = "Right Environment Change In Progress";
            this.rightEnvChangeInProgressCheckBox.UseVisualStyleBackColor = true;
            this.rightEnvChangeInProgressCheckBox.CheckedChanged += new System.EventHandler(this.rightEnvChangeInProgressCheckBox_CheckedChanged);
            // 
            // rightHasBNRBeenModifiedInFittingSessionCheckBox
            // 
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.AutoSize = true;
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.Enabled = false;
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.Location = new System.Drawing.Point(257, 63);
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.Name = "rightHasBNRBeenModifiedInFittingSessionCheckBox";
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.Size = new System.Drawing.Size(279, 14);
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.TabIndex = 20;
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.Text = "Right Has BNR been modified in a Fitting Session";
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.UseVisualStyleBackColor = true;
            this.rightHasBNRBeenModifiedInFittingSessionCheckBox.CheckedChanged += new System.EventHandler(this.righftHasBNRBeenModifiedInFittingSessionCheckBox_CheckedChanged);
            // 
            // rightReceiverPromptCheckBox
            // 
            this.rightReceiverPromptCheckBox.AutoSize = true;
            this.rightReceiverPromptCheckBox.Location = new System.Drawing.Point(3, 23);
            this.rightReceiverPromptCheckBox.Name = "rightReceiverPromptCheckBox";
            this.rightReceiverPromptCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightReceiverPromptCheckBox.Size = new System.Drawing.Size(204, 14);
            this.rightReceiverPromptCheckBox.TabIndex = 1;
            this.rightReceiverPromptCheckBox.Text = "Right Receiver Prompt Occurred*";
            this.toolTip.SetToolTip(this.rightReceiverPromptCheckBox, "Determines whether or not to show the acoustic options dialog when entering a fitting");
            this.rightReceiverPromptCheckBox.UseVisualStyleBackColor = true;
            this.rightReceiverPromptCheckBox.CheckedChanged += new System.EventHandler(this.receiverPromptRightCheckBox_CheckedChanged);
            // 
            // rightVentSetByInspireCheckBox
            // 
            this.rightVentSetByInspireCheckBox.AutoSize = true;
            this.rightVentSetByInspireCheckBox.Location = new System.Drawing.Point(3, 43);
            this.rightVentSetByInspireCheckBox.Name = "rightVentSetByInspireCheckBox";
            this.rightVentSetByInspireCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightVentSetByInspireCheckBox.Size = new System.Drawing.Size(164, 14);
            this.rightVentSetByInspireCheckBox.TabIndex = 2;
            this.rightVentSetByInspireCheckBox.Text = "Right Vent Set By Inspire";
            this.rightVentSetByInspireCheckBox.UseVisualStyleBackColor = true;
            this.rightVentSetByInspireCheckBox.CheckedChanged += new System.EventHandler(this.rightVentSetByInspire_CheckedChanged);
            // 
            // rightCapSwitchPromptedCheckBox
            // 
            this.rightCapSwitchPromptedCheckBox.AutoSize = true;
            this.rightCapSwitchPromptedCheckBox.Enabled = false;
            this.rightCapSwitchPromptedCheckBox.Location = new System.Drawing.Point(3, 63);
            this.rightCapSwitchPromptedCheckBox.Name = "rightCapSwitchPromptedCheckBox";
            this.rightCapSwitchPromptedCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightCapSwitchPromptedCheckBox.Size = new System.Drawing.Size(215, 14);
            this.rightCapSwitchPromptedCheckBox.TabIndex = 3;
            this.rightCapSwitchPromptedCheckBox.Text = "Right Cap Switch Prompt Occurred*";
            this.toolTip.SetToolTip(this.rightCapSwitchPromptedCheckBox, "Determines whether or not to show the user control dialog when entering a fitting");
            this.rightCapSwitchPromptedCheckBox.UseVisualStyleBackColor = true;
            this.rightCapSwitchPromptedCheckBox.CheckedChanged += new System.EventHandler(this.capSwitchPromptedRightCheckBox_CheckedChanged);
            // 
            // rightReceiverChangeInProgressCheckBox
            // 
            this.rightReceiverChangeInProgressCheckBox.AutoSize = true;
            this.rightReceiverChangeInProgressCheckBox.Location = new System.Drawing.Point(3, 83);
            this.rightReceiverChangeInProgressCheckBox.Name = "rightReceiverChangeInProgressCheckBox";
            this.rightReceiverChangeInProgressCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightReceiverChangeInProgressCheckBox.Size = new System.Drawing.Size(217, 14);
            this.rightReceiverChangeInProgressCheckBox.TabIndex = 4;
            this.rightReceiverChangeInProgressCheckBox.Text = "Right Receiver Change In Progress*";
            this.toolTip.SetToolTip(this.rightReceiverChangeInProgressCheckBox, "True if Inspire was interrupted in the middle of a receiver change");
            this.rightReceiverChangeInProgressCheckBox.UseVisualStyleBackColor = true;
            this.rightReceiverChangeInProgressCheckBox.CheckedChanged += new System.EventHandler(this.receiverChangeInProgressRightCheckBox_CheckedChanged);
            // 
            // rightRealEarCapableCheckBox
            // 
            this.rightRealEarCapableCheckBox.AutoSize = true;
            this.rightRealEarCapableCheckBox.Location = new System.Drawing.Point(3, 103);
            this.rightRealEarCapableCheckBox.Name = "rightRealEarCapableCheckBox";
            this.rightRealEarCapableCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightRealEarCapableCheckBox.Size = new System.Drawing.Size(157, 14);
            this.rightRealEarCapableCheckBox.TabIndex = 5;
            this.rightRealEarCapableCheckBox.Text = "Right Real Ear Capable";
            this.rightRealEarCapableCheckBox.UseVisualStyleBackColor = true;
            this.rightRealEarCapableCheckBox.CheckedChanged += new System.EventHandler(this.realEarCapableRightCheckBox_CheckedChanged);
            // 
            // rightTestREMIsPediatricCheckBox
            // 
            this.rightTestREMIsPediatricCheckBox.AutoSize = true;
            this.rightTestREMIsPediatricCheckBox.Enabled = false;
            this.rightTestREMIsPediatricCheckBox.Location = new System.Drawing.Point(3, 123);
            this.rightTestREMIsPediatricCheckBox.Name = "rightTestREMIsPediatricCheckBox";
            this.rightTestREMIsPediatricCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightTestREMIsPediatricCheckBox.Size = new System.Drawing.Size(224, 14);
            this.rightTestREMIsPediatricCheckBox.TabIndex = 6;
            this.rightTestREMIsPediatricCheckBox.Text = "Right TestREMToneLevel is Pediatric";
            this.rightTestREMIsPediatricCheckBox.UseVisualStyleBackColor = true;
            // 
            // rightChangedByBestFitProCheckBox
            // 
            this.rightChangedByBestFitProCheckBox.AutoSize = true;
            this.rightChangedByBestFitProCheckBox.Enabled = false;
            this.rightChangedByBestFitProCheckBox.Location = new System.Drawing.Point(3, 143);
            this.rightChangedByBestFitProCheckBox.Name = "rightChangedByBestFitProCheckBox";
            this.rightChangedByBestFitProCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightChangedByBestFitProCheckBox.Size = new System.Drawing.Size(190, 14);
            this.rightChangedByBestFitProCheckBox.TabIndex = 7;
            this.rightChangedByBestFitProCheckBox.Text = "Right Changed By BestFit Pro*";
            this.toolTip.SetToolTip(this.rightChangedByBestFitProCheckBox, "A MFG Suite feature mostly used for the VA");
            this.rightChangedByBestFitProCheckBox.UseVisualStyleBackColor = true;
            this.rightChangedByBestFitProCheckBox.CheckedChanged += new System.EventHandler(this.rightChangedByBestFitProCheckBox_CheckedChanged);
            // 
            // rightActsLikeADRVCCheckBox
            // 
            this.rightActsLikeADRVCCheckBox.AutoSize = true;
            this.rightActsLikeADRVCCheckBox.Enabled = false;
            this.rightActsLikeADRVCCheckBox.Location = new System.Drawing.Point(3, 163);
            this.rightActsLikeADRVCCheckBox.Name = "rightActsLikeADRVCCheckBox";
            this.rightActsLikeADRVCCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightActsLikeADRVCCheckBox.Size = new System.Drawing.Size(189, 14);
            this.rightActsLikeADRVCCheckBox.TabIndex = 8;
            this.rightActsLikeADRVCCheckBox.Text = "Right Functions Like a DRVC*";
            this.toolTip.SetToolTip(this.rightActsLikeADRVCCheckBox, "Acts like a Digital Rotary Volume Control when paired with a rotary device");
            this.rightActsLikeADRVCCheckBox.UseVisualStyleBackColor = true;
            this.rightActsLikeADRVCCheckBox.CheckedChanged += new System.EventHandler(this.rightActsLikeADRVCCheckBox_CheckedChanged);
            // 
            // rightAidInTestModeCheckBox
            // 
            this.rightAidInTestModeCheckBox.AutoSize = true;
            this.rightAidInTestModeCheckBox.Enabled = false;
            this.rightAidInTestModeCheckBox.Location = new System.Drawing.Point(3, 183);
            this.rightAidInTestModeCheckBox.Name = "rightAidInTestModeCheckBox";
            this.rightAidInTestModeCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightAidInTestModeCheckBox.Size = new System.Drawing.Size(159, 14);
            this.rightAidInTestModeCheckBox.TabIndex = 9;
            this.rightAidInTestModeCheckBox.Text = "Right Aid In Test Mode*";
            this.toolTip.SetToolTip(this.rightAidInTestModeCheckBox, "Aid in the middle of Hearing Aid Test -> FOG or Reference Test Gain");
            this.rightAidInTestModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // rightUserTestModeCheckBox
            // 
            this.rightUserTestModeCheckBox.AutoSize = true;
            this.rightUserTestModeCheckBox.Enabled = false;
            this.rightUserTestModeCheckBox.Location = new System.Drawing.Point(3, 203);
            this.rightUserTestModeCheckBox.Name = "rightUserTestModeCheckBox";
            this.rightUserTestModeCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightUserTestModeCheckBox.Size = new System.Drawing.Size(150, 14);
            this.rightUserTestModeCheckBox.TabIndex = 10;
            this.rightUserTestModeCheckBox.Text = "Right User Test Mode";
            this.toolTip.SetToolTip(this.rightUserTestModeCheckBox, "Aid in the middle of Hearing Aid Test -> User Gain");
            this.rightUserTestModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // rightAdaptiveExpansionAppliedCheckBox
            // 
            this.rightAdaptiveExpansionAppliedCheckBox.AutoSize = true;
            this.rightAdaptiveExpansionAppliedCheckBox.Location = new System.Drawing.Point(3, 263);
            this.rightAdaptiveExpansionAppliedCheckBox.Name = "rightAdaptiveExpansionAppliedCheckBox";
            this.rightAdaptiveExpansionAppliedCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightAdaptiveExpansionAppliedCheckBox.Size = new System.Drawing.Size(206, 14);
            this.rightAdaptiveExpansionAppliedCheckBox.TabIndex = 13;
            this.rightAdaptiveExpansionAppliedCheckBox.Text = "Right Adaptive Expansion Applied";
            this.toolTip.SetToolTip(this.rightAdaptiveExpansionAppliedCheckBox, "Note that due to the nature of adaptive expansion, this may not reflect the appli" +
        "ed state in simulated instruments.");
            this.rightAdaptiveExpansionAppliedCheckBox.UseVisualStyleBackColor = true;
            this.rightAdaptiveExpansionAppliedCheckBox.CheckedChanged += new System.EventHandler(this.rightAdaptiveExpansionApplied_CheckedChanged);
            // 
            // rightFirstTargetMatchAppliedToMem6CheckBox
            // 
            this.rightFirstTargetMatchAppliedToMem6CheckBox.AutoSize = true;
            this.rightFirstTargetMatchAppliedToMem6CheckBox.Enabled = false;
            this.rightFirstTargetMatchAppliedToMem6CheckBox.Location = new System.Drawing.Point(3, 283);
            this.rightFirstTargetMatchAppliedToMem6CheckBox.Name = "rightFirstTargetMatchAppliedToMem6CheckBox";
            this.rightFirstTargetMatchAppliedToMem6CheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightFirstTargetMatchAppliedToMem6CheckBox.Size = new System.Drawing.Size(243, 14);
            this.rightFirstTargetMatchAppliedToMem6CheckBox.TabIndex = 14;
            this.rightFirstTargetMatchAppliedToMem6CheckBox.Text = "Right First TargetMatch Applied To Mem6";
            this.rightFirstTargetMatchAppliedToMem6CheckBox.UseVisualStyleBackColor = true;
            this.rightFirstTargetMatchAppliedToMem6CheckBox.CheckedChanged += new System.EventHandler(this.rightFirstTargetMatchAppliedToMem6_CheckedChanged);
            // 
            // rightCheckForFittingFormulaConflictCheckBox
            // 
            this.rightCheckForFittingFormulaConflictCheckBox.AutoSize = true;
            this.rightCheckForFittingFormulaConflictCheckBox.Location = new System.Drawing.Point(3, 303);
            this.rightCheckForFittingFormulaConflictCheckBox.Name = "rightCheckForFittingFormulaConflictCheckBox";
            this.rightCheckForFittingFormulaConflictCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightCheckForFittingFormulaConflictCheckBox.Size = new System.Drawing.Size(232, 17);
            this.rightCheckForFittingFormulaConflictCheckBox.TabIndex = 15;
            this.rightCheckForFittingFormulaConflictCheckBox.Text = "Right Check For Fitting Formula Conflict";
            this.rightCheckForFittingFormulaConflictCheckBox.UseVisualStyleBackColor = true;
            this.rightCheckForFittingFormulaConflictCheckBox.CheckedChanged += new System.EventHandler(this.rightCheckForFittingFormulaConflict_CheckedChanged);
            // 
            // rightCloudProgrammingCheckbox
            // 
            this.rightCloudProgrammingCheckbox.AutoSize = true;
            this.rightCloudProgrammingCheckbox.Enabled = false;
            this.rightCloudProgrammingCheckbox.Location = new System.Drawing.Point(257, 3);
            this.rightCloudProgrammingCheckbox.Name = "rightCloudProgrammingCheckbox";
            this.rightCloudProgrammingCheckbox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightCloudProgrammingCheckbox.Size = new System.Drawing.Size(162, 14);
            this.rightCloudProgrammingCheckbox.TabIndex = 16;
            this.rightCloudProgrammingCheckbox.Text = "Right CloudProgramming";
            this.rightCloudProgrammingCheckbox.UseVisualStyleBackColor = true;
            this.rightCloudProgrammingCheckbox.CheckedChanged += new System.EventHandler(this.rightCloudProgrammingCheckbox_CheckedChanged);
            // 
            // rightDemoUnitCheckBox
            // 
            this.rightDemoUnitCheckBox.AutoSize = true;
            this.rightDemoUnitCheckBox.Enabled = false;
            this.rightDemoUnitCheckBox.Location = new System.Drawing.Point(257, 23);
            this.rightDemoUnitCheckBox.Name = "rightDemoUnitCheckBox";
            this.rightDemoUnitCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.rightDemoUnitCheckBox.Size = new System.Drawing.Size(121, 14);
            this.rightDemoUnitCheckBox.TabIndex = 16;
            this.rightDemoUnitCheckBox.Text = "Right DemoUnit";
            this.rightDemoUnitCheckBox.UseVisualStyleBackColor = true;
            this.rightDemoUnitCheckBox.CheckedChanged += new System.EventHandler(this.rightDemoUnitCheckBox_CheckedChanged);
            // 
            // leftCheckBoxesPanel
            // 
            this.leftCheckBoxesPanel.ColumnCount = 2;
            this.leftCheckBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.leftCheckBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.leftCheckBoxesPanel.Controls.Add(this.leftAutoFitCheckBox, 0, 0);
            this.leftCheckBoxesPanel.Controls.Add(this.leftReceiverPromptCheckBox, 0, 1);
            this.leftCheckBoxesPanel.Controls.Add(this.leftVentSetByInspireCheckBox, 0, 2);
            this.leftCheckBoxesPanel.Controls.Add(this.leftCapSwitchPromptedCheckBox, 0, 3);
            this.leftCheckBoxesPanel.Controls.Add(this.leftReceiverChangeInProgressCheckBox, 0, 4);
            this.leftCheckBoxesPanel.Controls.Add(this.leftRealEarCapableCheckBox, 0, 5);
            this.leftCheckBoxesPanel.Controls.Add(this.leftTestREMIsPediatricCheckBox, 0, 6);
            this.leftCheckBoxesPanel.Controls.Add(this.leftChangedByBestFitProCheckBox, 0, 7);
            this.leftCheckBoxesPanel.Controls.Add(this.leftActsLikeADRVCCheckBox, 0, 8);
            this.leftCheckBoxesPanel.Controls.Add(this.leftAidInTestModeCheckBox, 0, 9);
            this.leftCheckBoxesPanel.Controls.Add(this.leftUserTestModeCheckBox, 0, 10);
            this.leftCheckBoxesPanel.Controls.Add(this.leftAllowToBeReadByAnyZenrovioInspireCheckBox, 0, 11);
            this.leftCheckBoxesPanel.Controls.Add(this.leftHasBlankProductLineIDCheckBox, 0, 12);
            this.leftCheckBoxesPanel.Controls.Add(this.leftAdaptiveExpansionAppliedCheckBox, 0, 13);
            this.leftCheckBoxesPanel.Controls.Add(this.leftFirstTargetMatchAppliedToMem6CheckBox, 0, 14);
            this.leftCheckBoxesPanel.Controls.Add(this.leftCheckForFittingFormulaConflictCheckBox, 0, 15);
            this.leftCheckBoxesPanel.Controls.Add(this.leftCloudProgrammingCheckbox, 1, 0);
            this.leftCheckBoxesPanel.Controls.Add(this.leftDemoUnitCheckBox, 1, 1);
            this.leftCheckBoxesPanel.Controls.Add(this.leftEnvChangeInProgressCheckBox, 1, 2);
            this.leftCheckBoxesPanel.Controls.Add(this.leftHasBNRBeenModifiedInFittingSessionCheckBox, 1, 3);
            this.leftCheckBoxesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftCheckBoxesPanel.Location = new System.Drawing.Point(449, 36);
            this.leftCheckBoxesPanel.Name = "leftCheckBoxesPanel";
            this.leftCheckBoxesPanel.RowCount = 16;
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftCheckBoxesPanel.Size = new System.Drawing.Size(441, 340);
            this.leftCheckBoxesPanel.TabIndex = 0;
            // 
            // leftReceiverPromptCheckBox
            // 
            this.leftReceiverPromptCheckBox.AutoSize = true;
            this.leftReceiverPromptCheckBox.Location = new System.Drawing.Point(3, 23);
            this.leftReceiverPromptCheckBox.Name = "leftReceiverPromptCheckBox";
            this.leftReceiverPromptCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftReceiverPromptCheckBox.Size = new System.Drawing.Size(197, 14);
            this.leftReceiverPromptCheckBox.TabIndex = 1;
            this.leftReceiverPromptCheckBox.Text = "Left Receiver Prompt Occurred*";
            this.leftReceiverPromptCheckBox.UseVisualStyleBackColor = true;
            this.leftReceiverPromptCheckBox.CheckedChanged += new System.EventHandler(this.receiverPromptLeftCheckBox_CheckedChanged);
            // 
            // leftVentSetByInspireCheckBox
            // 
            this.leftVentSetByInspireCheckBox.AutoSize = true;
            this.leftVentSetByInspireCheckBox.Location = new System.Drawing.Point(3, 43);
            this.leftVentSetByInspireCheckBox.Name = "leftVentSetByInspireCheckBox";
            this.leftVentSetByInspireCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftVentSetByInspireCheckBox.Size = new System.Drawing.Size(157, 14);
            this.leftVentSetByInspireCheckBox.TabIndex = 2;
            this.leftVentSetByInspireCheckBox.Text = "Left Vent Set By Inspire";
            this.leftVentSetByInspireCheckBox.UseVisualStyleBackColor = true;
            this.leftVentSetByInspireCheckBox.CheckedChanged += new System.EventHandler(this.leftVentSetByInspire_CheckedChanged);
            // 
            // leftCapSwitchPromptedCheckBox
            // 
            this.leftCapSwitchPromptedCheckBox.AutoSize = true;
            this.leftCapSwitchPromptedCheckBox.Enabled = false;
            this.leftCapSwitchPromptedCheckBox.Location = new System.Drawing.Point(3, 63);
            this.leftCapSwitchPromptedCheckBox.Name = "leftCapSwitchPromptedCheckBox";
            this.leftCapSwitchPromptedCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftCapSwitchPromptedCheckBox.Size = new System.Drawing.Size(208, 14);
            this.leftCapSwitchPromptedCheckBox.TabIndex = 3;
            this.leftCapSwitchPromptedCheckBox.Text = "Left Cap Switch Prompt Occurred*";
            this.toolTip.SetToolTip(this.leftCapSwitchPromptedCheckBox, "Determines whether or not to show the user control dialog when entering a fitting");
            this.leftCapSwitchPromptedCheckBox.UseVisualStyleBackColor = true;
            this.leftCapSwitchPromptedCheckBox.CheckedChanged += new System.EventHandler(this.capSwitchPromptedLeftCheckBox_CheckedChanged);
            // 
            // leftReceiverChangeInProgressCheckBox
            // 
            this.leftReceiverChangeInProgressCheckBox.AutoSize = true;
            this.leftReceiverChangeInProgressCheckBox.Location = new System.Drawing.Point(3, 83);
            this.leftReceiverChangeInProgressCheckBox.Name = "leftReceiverChangeInProgressCheckBox";
            this.leftReceiverChangeInProgressCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftReceiverChangeInProgressCheckBox.Size = new System.Drawing.Size(210, 14);
            this.leftReceiverChangeInProgressCheckBox.TabIndex = 4;
            this.leftReceiverChangeInProgressCheckBox.Text = "Left Receiver Change In Progress*";
            this.toolTip.SetToolTip(this.leftReceiverChangeInProgressCheckBox, "True if Inspire was interrupted in the middle of a receiver change");
            this.leftReceiverChangeInProgressCheckBox.UseVisualStyleBackColor = true;
            this.leftReceiverChangeInProgressCheckBox.CheckedChanged += new System.EventHandler(this.receiverChangeInProgressLeftCheckBox_CheckedChanged);
            // 
            // leftRealEarCapableCheckBox
            // 
            this.leftRealEarCapableCheckBox.AutoSize = true;
            this.leftRealEarCapableCheckBox.Location = new System.Drawing.Point(3, 103);
            this.leftRealEarCapableCheckBox.Name = "leftRealEarCapableCheckBox";
            this.leftRealEarCapableCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftRealEarCapableCheckBox.Size = new System.Drawing.Size(150, 14);
            this.leftRealEarCapableCheckBox.TabIndex = 5;
            this.leftRealEarCapableCheckBox.Text = "Left Real Ear Capable";
            this.leftRealEarCapableCheckBox.UseVisualStyleBackColor = true;
            this.leftRealEarCapableCheckBox.CheckedChanged += new System.EventHandler(this.realEarCapableLeftCheckBox_CheckedChanged);
            // 
            // leftTestREMIsPediatricCheckBox
            // 
            this.leftTestREMIsPediatricCheckBox.AutoSize = true;
            this.leftTestREMIsPediatricCheckBox.Enabled = false;
            this.leftTestREMIsPediatricCheckBox.Location = new System.Drawing.Point(3, 123);
            this.leftTestREMIsPediatricCheckBox.Name = "leftTestREMIsPediatricCheckBox";
            this.leftTestREMIsPediatricCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftTestREMIsPediatricCheckBox.Size = new System.Drawing.Size(217, 14);
            this.leftTestREMIsPediatricCheckBox.TabIndex = 6;
            this.leftTestREMIsPediatricCheckBox.Text = "Left TestREMToneLevel is Pediatric";
            this.leftTestREMIsPediatricCheckBox.UseVisualStyleBackColor = true;
            // 
            // leftChangedByBestFitProCheckBox
            // 
            this.leftChangedByBestFitProCheckBox.AutoSize = true;
            this.leftChangedByBestFitProCheckBox.Enabled = false;
            this.leftChangedByBestFitProCheckBox.Location = new System.Drawing.Point(3, 143);
            this.leftChangedByBestFitProCheckBox.Name = "leftChangedByBestFitProCheckBox";
            this.leftChangedByBestFitProCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftChangedByBestFitProCheckBox.Size = new System.Drawing.Size(183, 14);
            this.leftChangedByBestFitProCheckBox.TabIndex = 7;
            this.leftChangedByBestFitProCheckBox.Text = "Left Changed By BestFit Pro*";
            this.toolTip.SetToolTip(this.leftChangedByBestFitProCheckBox, "A MFG Suite feature mostly used for the VA");
            this.leftChangedByBestFitProCheckBox.UseVisualStyleBackColor = true;
            this.leftChangedByBestFitProCheckBox.CheckedChanged += new System.EventHandler(this.leftChangedByBestFitProCheckBox_CheckedChanged);
            // 
            // leftActsLikeADRVCCheckBox
            // 
            this.leftActsLikeADRVCCheckBox.AutoSize = true;
            this.leftActsLikeADRVCCheckBox.Enabled = false;
            this.leftActsLikeADRVCCheckBox.Location = new System.Drawing.Point(3, 163);
            this.leftActsLikeADRVCCheckBox.Name = "leftActsLikeADRVCCheckBox";
            this.leftActsLikeADRVCCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftActsLikeADRVCCheckBox.Size = new System.Drawing.Size(182, 14);
            this.leftActsLikeADRVCCheckBox.TabIndex = 8;
            this.leftActsLikeADRVCCheckBox.Text = "Left Functions Like a DRVC*";
            this.toolTip.SetToolTip(this.leftActsLikeADRVCCheckBox, "Acts like a Digital Rotary Volume Control when paired with a rotary device");
            this.leftActsLikeADRVCCheckBox.UseVisualStyleBackColor = true;
            this.leftActsLikeADRVCCheckBox.CheckedChanged += new System.EventHandler(this.leftActsLikeADRVCCheckBox_CheckedChanged);
            // 
            // leftAidInTestModeCheckBox
            // 
            this.leftAidInTestModeCheckBox.AutoSize = true;
            this.leftAidInTestModeCheckBox.Enabled = false;
            this.leftAidInTestModeCheckBox.Location = new System.Drawing.Point(3, 183);
            this.leftAidInTestModeCheckBox.Name = "leftAidInTestModeCheckBox";
            this.leftAidInTestModeCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftAidInTestModeCheckBox.Size = new System.Drawing.Size(152, 14);
            this.leftAidInTestModeCheckBox.TabIndex = 9;
            this.leftAidInTestModeCheckBox.Text = "Left Aid In Test Mode*";
            this.toolTip.SetToolTip(this.leftAidInTestModeCheckBox, "Aid in the middle of Hearing Aid Test -> FOG or Reference Test Gain");
            this.leftAidInTestModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // leftUserTestModeCheckBox
            // 
            this.leftUserTestModeCheckBox.AutoSize = true;
            this.leftUserTestModeCheckBox.Enabled = false;
            this.leftUserTestModeCheckBox.Location = new System.Drawing.Point(3, 203);
            this.leftUserTestModeCheckBox.Name = "leftUserTestModeCheckBox";
            this.leftUserTestModeCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftUserTestModeCheckBox.Size = new System.Drawing.Size(147, 14);
            this.leftUserTestModeCheckBox.TabIndex = 10;
            this.leftUserTestModeCheckBox.Text = "Left User Test Mode*";
            this.toolTip.SetToolTip(this.leftUserTestModeCheckBox, "Aid in the middle of Hearing Aid Test -> User Test Gain");
            this.leftUserTestModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // leftAdaptiveExpansionAppliedCheckBox
            // 
            this.leftAdaptiveExpansionAppliedCheckBox.AutoSize = true;
            this.leftAdaptiveExpansionAppliedCheckBox.Location = new System.Drawing.Point(3, 263);
            this.leftAdaptiveExpansionAppliedCheckBox.Name = "leftAdaptiveExpansionAppliedCheckBox";
            this.leftAdaptiveExpansionAppliedCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftAdaptiveExpansionAppliedCheckBox.Size = new System.Drawing.Size(199, 14);
            this.leftAdaptiveExpansionAppliedCheckBox.TabIndex = 13;
            this.leftAdaptiveExpansionAppliedCheckBox.Text = "Left Adaptive Expansion Applied";
            this.toolTip.SetToolTip(this.leftAdaptiveExpansionAppliedCheckBox, "Note that due to the nature of adaptive expansion, this may not reflect the appli" +
        "ed state in simulated instruments.");
            this.leftAdaptiveExpansionAppliedCheckBox.UseVisualStyleBackColor = true;
            this.leftAdaptiveExpansionAppliedCheckBox.CheckedChanged += new System.EventHandler(this.leftAdaptiveExpansionApplied_CheckedChanged);
            // 
            // leftFirstTargetMatchAppliedToMem6CheckBox
            // 
            this.leftFirstTargetMatchAppliedToMem6CheckBox.AutoSize = true;
            this.leftFirstTargetMatchAppliedToMem6CheckBox.Enabled = false;
            this.leftFirstTargetMatchAppliedToMem6CheckBox.Location = new System.Drawing.Point(3, 283);
            this.leftFirstTargetMatchAppliedToMem6CheckBox.Name = "leftFirstTargetMatchAppliedToMem6CheckBox";
            this.leftFirstTargetMatchAppliedToMem6CheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftFirstTargetMatchAppliedToMem6CheckBox.Size = new System.Drawing.Size(236, 14);
            this.leftFirstTargetMatchAppliedToMem6CheckBox.TabIndex = 14;
            this.leftFirstTargetMatchAppliedToMem6CheckBox.Text = "Left First TargetMatch Applied To Mem6";
            this.leftFirstTargetMatchAppliedToMem6CheckBox.UseVisualStyleBackColor = true;
            this.leftFirstTargetMatchAppliedToMem6CheckBox.CheckedChanged += new System.EventHandler(this.leftFirstTargetMatchAppliedToMem6_CheckedChanged);
            // 
            // leftCheckForFittingFormulaConflictCheckBox
            // 
            this.leftCheckForFittingFormulaConflictCheckBox.AutoSize = true;
            this.leftCheckForFittingFormulaConflictCheckBox.Location = new System.Drawing.Point(3, 303);
            this.leftCheckForFittingFormulaConflictCheckBox.Name = "leftCheckForFittingFormulaConflictCheckBox";
            this.leftCheckForFittingFormulaConflictCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftCheckForFittingFormulaConflictCheckBox.Size = new System.Drawing.Size(225, 17);
            this.leftCheckForFittingFormulaConflictCheckBox.TabIndex = 15;
            this.leftCheckForFittingFormulaConflictCheckBox.Text = "Left Check For Fitting Formula Conflict";
            this.leftCheckForFittingFormulaConflictCheckBox.UseVisualStyleBackColor = true;
            this.leftCheckForFittingFormulaConflictCheckBox.CheckedChanged += new System.EventHandler(this.leftCheckForFittingFormulaConflict_CheckedChanged);
            // 
            // leftCloudProgrammingCheckbox
            // 
            this.leftCloudProgrammingCheckbox.AutoSize = true;
            this.leftCloudProgrammingCheckbox.Enabled = false;
            this.leftCloudProgrammingCheckbox.Location = new System.Drawing.Point(250, 3);
            this.leftCloudProgrammingCheckbox.Name = "leftCloudProgrammingCheckbox";
            this.leftCloudProgrammingCheckbox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftCloudProgrammingCheckbox.Size = new System.Drawing.Size(155, 14);
            this.leftCloudProgrammingCheckbox.TabIndex = 16;
            this.leftCloudProgrammingCheckbox.Text = "Left CloudProgramming";
            this.leftCloudProgrammingCheckbox.UseVisualStyleBackColor = true;
            this.leftCloudProgrammingCheckbox.CheckedChanged += new System.EventHandler(this.leftCloudProgrammingCheckbox_CheckedChanged);
            // 
            // leftDemoUnitCheckBox
            // 
            this.leftDemoUnitCheckBox.AutoSize = true;
            this.leftDemoUnitCheckBox.Enabled = false;
            this.leftDemoUnitCheckBox.Location = new System.Drawing.Point(250, 23);
            this.leftDemoUnitCheckBox.Name = "leftDemoUnitCheckBox";
            this.leftDemoUnitCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftDemoUnitCheckBox.Size = new System.Drawing.Size(114, 14);
            this.leftDemoUnitCheckBox.TabIndex = 16;
            this.leftDemoUnitCheckBox.Text = "Left DemoUnit";
            this.leftDemoUnitCheckBox.UseVisualStyleBackColor = true;
            this.leftDemoUnitCheckBox.CheckedChanged += new System.EventHandler(this.leftDemoUnitCheckBox_CheckedChanged);
            // 
            // leftEnvChangeInProgressCheckBox
            // 
            this.leftEnvChangeInProgressCheckBox.AutoSize = true;
            this.leftEnvChangeInProgressCheckBox.Enabled = false;
            this.leftEnvChangeInProgressCheckBox.Location = new System.Drawing.Point(250, 43);
            this.leftEnvChangeInProgressCheckBox.Name = "leftEnvChangeInProgressCheckBox";
            this.leftEnvChangeInProgressCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftEnvChangeInProgressCheckBox.Size = new System.Drawing.Size(222, 14);
            this.leftEnvChangeInProgressCheckBox.TabIndex = 17;
            this.leftEnvChangeInProgressCheckBox.Text = "Left Environment Change In Progress";
            this.leftEnvChangeInProgressCheckBox.UseVisualStyleBackColor = true;
            this.leftEnvChangeInProgressCheckBox.CheckedChanged += new System.EventHandler(this.leftEnvChangeInProgressCheckBox_CheckedChanged);
            // 
            // leftHasBNRBeenModifiedInFittingSessionCheckBox
            // 
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.AutoSize = true;
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.Enabled = false;
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.Location = new System.Drawing.Point(250, 63);
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.Name = "leftHasBNRBeenModifiedInFittingSessionCheckBox";
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.Size = new System.Drawing.Size(272, 14);
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.TabIndex = 19;
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.Text = "Left Has BNR been modified in a Fitting Session";
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.UseVisualStyleBackColor = true;
            this.leftHasBNRBeenModifiedInFittingSessionCheckBox.CheckedChanged += new System.EventHandler(this.leftHasBNRBeenModifiedInFittingSessionCheckBox_CheckedChanged);
            // 
            // rightTextAndComboBoxesPanel
            // 
            this.rightTextAndComboBoxesPanel.ColumnCount = 2;
            this.rightTextAndComboBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rightTextAndComboBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightDisplayPairLabel, 0, 0);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightDisplayPairTextBox, 1, 0);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightRemoteControlTypeLabel, 0, 1);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightRemoteControlTypeComboBox, 1, 1);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightRemoteControlStyleLabel, 0, 2);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightRemoteControlStyleComboBox, 1, 2);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightHearingAidLockCodeLabel, 0, 3);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightHearingAidLockCodeTextBox, 1, 3);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightFitTimeLabel, 0, 4);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightFitTimeTextBox, 1, 4);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightCrosStatusLabel, 0, 5);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightCrosStatusCombo, 1, 5);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightVentIdLabel, 0, 6);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightVentIdCombo, 1, 6);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightEarpieceLabel, 0, 7);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightEarpieceCombo, 1, 7);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightEarbudLabel, 0, 8);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightEarbudCombo, 1, 8);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightOldExperienceLevelLabel, 0, 9);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightOldExperienceLevelCombo, 1, 9);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightNewExperienceLevelLabel, 0, 10);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightNewExperienceLevelCombo, 1, 10);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightInitialFitLevelLabel, 0, 11);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightInitialFitLevelCombo, 1, 11);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightLastCatalogReadLabel, 0, 12);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightLastCatalogReadTextBox, 1, 12);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightFWUpgradeStatusCombo, 1, 13);
            this.rightTextAndComboBoxesPanel.Controls.Add(this.rightFWUpgradeStatusLabel, 0, 13);
            this.rightTextAndComboBoxesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightTextAndComboBoxesPanel.Location = new System.Drawing.Point(3, 383);
            this.rightTextAndComboBoxesPanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rightTextAndComboBoxesPanel.Name = "rightTextAndComboBoxesPanel";
            this.rightTextAndComboBoxesPanel.RowCount = 14;
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.rightTextAndComboBoxesPanel.Size = new System.Drawing.Size(440, 300);
            this.rightTextAndComboBoxesPanel.TabIndex = 14;
            // 
            // rightDisplayPairLabel
            // 
            this.rightDisplayPairLabel.AutoSize = true;
            this.rightDisplayPairLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightDisplayPairLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightDisplayPairLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightDisplayPairLabel.HighlightText = false;
            this.rightDisplayPairLabel.Location = new System.Drawing.Point(3, 3);
            this.rightDisplayPairLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.rightDisplayPairLabel.Name = "rightDisplayPairLabel";
            this.rightDisplayPairLabel.Size = new System.Drawing.Size(90, 13);
            this.rightDisplayPairLabel.TabIndex = 0;
            this.rightDisplayPairLabel.Text = "Right DisplayPair:";
            // 
            // rightDisplayPairTextBox
            // 
            this.rightDisplayPairTextBox.Enabled = false;
            this.rightDisplayPairTextBox.Location = new System.Drawing.Point(213, 0);
            this.rightDisplayPairTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightDisplayPairTextBox.Name = "rightDisplayPairTextBox";
            this.rightDisplayPairTextBox.Size = new System.Drawing.Size(175, 20);
            this.rightDisplayPairTextBox.TabIndex = 1;
            this.rightDisplayPairTextBox.TextChanged += new System.EventHandler(this.displayPairRightTextBox_TextChanged);
            this.rightDisplayPairTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // rightRemoteControlTypeLabel
            // 
            this.rightRemoteControlTypeLabel.AutoSize = true;
            this.rightRemoteControlTypeLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightRemoteControlTypeLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightRemoteControlTypeLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightRemoteControlTypeLabel.HighlightText = false;
            this.rightRemoteControlTypeLabel.Location = new System.Drawing.Point(3, 23);
            this.rightRemoteControlTypeLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.rightRemoteControlTypeLabel.Name = "rightRemoteControlTypeLabel";
            this.rightRemoteControlTypeLabel.Size = new System.Drawing.Size(138, 13);
            this.rightRemoteControlTypeLabel.TabIndex = 2;
            this.rightRemoteControlTypeLabel.Text = "Right Remote Control Type:";
            // 
            // rightRemoteControlTypeComboBox
            // 
            this.rightRemoteControlTypeComboBox.Enabled = false;
            this.rightRemoteControlTypeComboBox.Location = new System.Drawing.Point(213, 20);
            this.rightRemoteControlTypeComboBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightRemoteControlTypeComboBox.Name = "rightRemoteControlTypeComboBox";
            this.rightRemoteControlTypeComboBox.Size = new System.Drawing.Size(175, 21);
            this.rightRemoteControlTypeComboBox.TabIndex = 3;
            this.rightRemoteControlTypeComboBox.SelectedValueChanged += new System.EventHandler(this.remoteControlTypeRightComboBox_SelectedValueChanged);
            // 
            // rightRemoteControlStyleLabel
            // 
            this.rightRemoteControlStyleLabel.AutoSize = true;
            this.rightRemoteControlStyleLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightRemoteControlStyleLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightRemoteControlStyleLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightRemoteControlStyleLabel.HighlightText = false;
            this.rightRemoteControlStyleLabel.Location = new System.Drawing.Point(3, 43);
            this.rightRemoteControlStyleLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.rightRemoteControlStyleLabel.Name = "rightRemoteControlStyleLabel";
            this.rightRemoteControlStyleLabel.Size = new System.Drawing.Size(137, 13);
            this.rightRemoteControlStyleLabel.TabIndex = 4;
            this.rightRemoteControlStyleLabel.Text = "Right Remote Control Style:";
            // 
            // rightRemoteControlStyleComboBox
            // 
            this.rightRemoteControlStyleComboBox.Enabled = false;
            this.rightRemoteControlStyleComboBox.Location = new System.Drawing.Point(213, 40);
            this.rightRemoteControlStyleComboBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightRemoteControlStyleComboBox.Name = "rightRemoteControlStyleComboBox";
            this.rightRemoteControlStyleComboBox.Size = new System.Drawing.Size(175, 21);
            this.rightRemoteControlStyleComboBox.TabIndex = 5;
            this.rightRemoteControlStyleComboBox.SelectedValueChanged += new System.EventHandler(this.remoteControlStyleRightComboBox_SelectedValueChanged);
            // 
            // rightHearingAidLockCodeLabel
            // 
            this.rightHearingAidLockCodeLabel.AutoSize = true;
            this.rightHearingAidLockCodeLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightHearingAidLockCodeLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightHearingAidLockCodeLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightHearingAidLockCodeLabel.HighlightText = false;
            this.rightHearingAidLockCodeLabel.Location = new System.Drawing.Point(3, 63);
            this.rightHearingAidLockCodeLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.rightHearingAidLockCodeLabel.Name = "rightHearingAidLockCodeLabel";
            this.rightHearingAidLockCodeLabel.Size = new System.Drawing.Size(148, 13);
            this.rightHearingAidLockCodeLabel.TabIndex = 6;
            this.rightHearingAidLockCodeLabel.Text = "Right Hearing Aid Lock Code:";
            // 
            // rightHearingAidLockCodeTextBox
            // 
            this.rightHearingAidLockCodeTextBox.Enabled = false;
            this.rightHearingAidLockCodeTextBox.Location = new System.Drawing.Point(213, 60);
            this.rightHearingAidLockCodeTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightHearingAidLockCodeTextBox.MaxLength = 4;
            this.rightHearingAidLockCodeTextBox.Name = "rightHearingAidLockCodeTextBox";
            this.rightHearingAidLockCodeTextBox.Size = new System.Drawing.Size(175, 20);
            this.rightHearingAidLockCodeTextBox.TabIndex = 7;
            this.rightHearingAidLockCodeTextBox.TextChanged += new System.EventHandler(this.rightHearingAidLockCodeTextBox_TextChanged);
            this.rightHearingAidLockCodeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // rightFitTimeLabel
            // 
            this.rightFitTimeLabel.AutoSize = true;
            this.rightFitTimeLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightFitTimeLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightFitTimeLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightFitTimeLabel.HighlightText = false;
            this.rightFitTimeLabel.Location = new System.Drawing.Point(3, 83);
            this.rightFitTimeLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.rightFitTimeLabel.Name = "rightFitTimeLabel";
            this.rightFitTimeLabel.Size = new System.Drawing.Size(79, 13);
            this.rightFitTimeLabel.TabIndex = 8;
            this.rightFitTimeLabel.Text = "Right Fit Time*:";
            // 
            // rightFitTimeTextBox
            // 
            this.rightFitTimeTextBox.Location = new System.Drawing.Point(213, 80);
            this.rightFitTimeTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightFitTimeTextBox.Name = "rightFitTimeTextBox";
            this.rightFitTimeTextBox.Size = new System.Drawing.Size(175, 20);
            this.rightFitTimeTextBox.TabIndex = 9;
            this.toolTip.SetToolTip(this.rightFitTimeTextBox, "The last time the aid was in a fitting. You can Ctrl+Click to set it to 0 (1/1/19" +
        "70) or Shift+Click to set it to DateTime.Now");
            this.rightFitTimeTextBox.Click += new System.EventHandler(this.rightFitTimeTextBox_Click);
            this.rightFitTimeTextBox.TextChanged += new System.EventHandler(this.uneditableTextBox_TextChanged);
            this.rightFitTimeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // rightCrosStatusCombo
            // 
            this.rightCrosStatusCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightCrosStatusCombo.FormattingEnabled = true;
            this.rightCrosStatusCombo.Location = new System.Drawing.Point(213, 100);
            this.rightCrosStatusCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightCrosStatusCombo.Name = "rightCrosStatusCombo";
            this.rightCrosStatusCombo.Size = new System.Drawing.Size(175, 21);
            this.rightCrosStatusCombo.TabIndex = 7;
            this.rightCrosStatusCombo.SelectedValueChanged += new System.EventHandler(this.rightCrosStatusCombo_SelectedValueChanged);
            // 
            // rightVentIdCombo
            // 
            this.rightVentIdCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightVentIdCombo.FormattingEnabled = true;
            this.rightVentIdCombo.Location = new System.Drawing.Point(213, 120);
            this.rightVentIdCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightVentIdCombo.Name = "rightVentIdCombo";
            this.rightVentIdCombo.Size = new System.Drawing.Size(175, 21);
            this.rightVentIdCombo.TabIndex = 1;
            this.rightVentIdCombo.SelectedValueChanged += new System.EventHandler(this.rightVentIdCombo_SelectedValueChanged);
            // 
            // rightEarpieceCombo
            // 
            this.rightEarpieceCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightEarpieceCombo.FormattingEnabled = true;
            this.rightEarpieceCombo.Location = new System.Drawing.Point(213, 140);
            this.rightEarpieceCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightEarpieceCombo.Name = "rightEarpieceCombo";
            this.rightEarpieceCombo.Size = new System.Drawing.Size(175, 21);
            this.rightEarpieceCombo.TabIndex = 2;
            this.rightEarpieceCombo.SelectedValueChanged += new System.EventHandler(this.rightEarpieceCombo_SelectedValueChanged);
            // 
            // rightEarbudCombo
            // 
            this.rightEarbudCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightEarbudCombo.FormattingEnabled = true;
            this.rightEarbudCombo.Location = new System.Drawing.Point(213, 160);
            this.rightEarbudCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightEarbudCombo.Name = "rightEarbudCombo";
            this.rightEarbudCombo.Size = new System.Drawing.Size(175, 21);
            this.rightEarbudCombo.TabIndex = 3;
            this.rightEarbudCombo.SelectedValueChanged += new System.EventHandler(this.rightEarbudCombo_SelectedValueChanged);
            // 
            // rightOldExperienceLevelCombo
            // 
            this.rightOldExperienceLevelCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightOldExperienceLevelCombo.FormattingEnabled = true;
            this.rightOldExperienceLevelCombo.Location = new System.Drawing.Point(213, 180);
            this.rightOldExperienceLevelCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightOldExperienceLevelCombo.Name = "rightOldExperienceLevelCombo";
            this.rightOldExperienceLevelCombo.Size = new System.Drawing.Size(175, 21);
            this.rightOldExperienceLevelCombo.TabIndex = 4;
            this.toolTip.SetToolTip(this.rightOldExperienceLevelCombo, "pre-Tesla/Milan");
            this.rightOldExperienceLevelCombo.SelectedValueChanged += new System.EventHandler(this.rightOldExperienceLevelCombo_SelectedValueChanged);
            // 
            // rightNewExperienceLevelCombo
            // 
            this.rightNewExperienceLevelCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightNewExperienceLevelCombo.FormattingEnabled = true;
            this.rightNewExperienceLevelCombo.Location = new System.Drawing.Point(213, 200);
            this.rightNewExperienceLevelCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightNewExperienceLevelCombo.Name = "rightNewExperienceLevelCombo";
            this.rightNewExperienceLevelCombo.Size = new System.Drawing.Size(175, 21);
            this.rightNewExperienceLevelCombo.TabIndex = 5;
            this.toolTip.SetToolTip(this.rightNewExperienceLevelCombo, "in Tesla and above; Milan-and-later");
            this.rightNewExperienceLevelCombo.SelectedValueChanged += new System.EventHandler(this.rightNewExperienceLevelCombo_SelectedValueChanged);
            // 
            // rightInitialFitLevelCombo
            // 
            this.rightInitialFitLevelCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightInitialFitLevelCombo.FormattingEnabled = true;
            this.rightInitialFitLevelCombo.Location = new System.Drawing.Point(213, 220);
            this.rightInitialFitLevelCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightInitialFitLevelCombo.Name = "rightInitialFitLevelCombo";
            this.rightInitialFitLevelCombo.Size = new System.Drawing.Size(175, 21);
            this.rightInitialFitLevelCombo.TabIndex = 6;
            this.toolTip.SetToolTip(this.rightInitialFitLevelCombo, "in Tesla and above; Milan-and-later");
            this.rightInitialFitLevelCombo.SelectedValueChanged += new System.EventHandler(this.rightInitialFitLevelCombo_SelectedValueChanged);
            // 
            // rightLastCatalogReadTextBox
            // 
            this.rightLastCatalogReadTextBox.Enabled = false;
            this.rightLastCatalogReadTextBox.Location = new System.Drawing.Point(213, 240);
            this.rightLastCatalogReadTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightLastCatalogReadTextBox.Name = "rightLastCatalogReadTextBox";
            this.rightLastCatalogReadTextBox.Size = new System.Drawing.Size(175, 20);
            this.rightLastCatalogReadTextBox.TabIndex = 1;
            // 
            // rightFWUpgradeStatusCombo
            // 
            this.rightFWUpgradeStatusCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightFWUpgradeStatusCombo.FormattingEnabled = true;
            this.rightFWUpgradeStatusCombo.Location = new System.Drawing.Point(213, 269);
            this.rightFWUpgradeStatusCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.rightFWUpgradeStatusCombo.Name = "rightFWUpgradeStatusCombo";
            this.rightFWUpgradeStatusCombo.Size = new System.Drawing.Size(175, 21);
            this.rightFWUpgradeStatusCombo.TabIndex = 8;
            this.rightFWUpgradeStatusCombo.SelectedValueChanged += new System.EventHandler(this.rightFWUpgradeStatus_SelectedValueChanged);
            // 
            // leftTextAndComboBoxesPanel
            // 
            this.leftTextAndComboBoxesPanel.ColumnCount = 2;
            this.leftTextAndComboBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.leftTextAndComboBoxesPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftDisplayPairLabel, 0, 0);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftDisplayPairTextBox, 1, 0);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftRemoteControlTypeLabel, 0, 1);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftRemoteControlTypeComboBox, 1, 1);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftRemoteControlStyleLabel, 0, 2);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftRemoteControlStyleComboBox, 1, 2);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftHearingAidLockCodeLabel, 0, 3);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftHearingAidLockCodeTextBox, 1, 3);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftFitTimeLabel, 0, 4);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftFitTimeTextBox, 1, 4);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftCrosStatusLabel, 0, 5);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftCrosStatusCombo, 1, 5);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftVentIdLabel, 0, 6);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftVentIdCombo, 1, 6);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftEarpieceLabel, 0, 7);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftEarpieceCombo, 1, 7);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftEarbudLabel, 0, 8);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftEarbudCombo, 1, 8);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftOldExperienceLevelLabel, 0, 9);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftOldExperienceLevelCombo, 1, 9);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftNewExperienceLevelLabel, 0, 10);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftNewExperienceLevelCombo, 1, 10);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftInitialFitLevelLabel, 0, 11);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftInitialFitLevelCombo, 1, 11);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftLastCatalogReadLabel, 0, 12);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftLastCatalogReadTextBox, 1, 12);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftFWUpgradeStatusCombo, 1, 13);
            this.leftTextAndComboBoxesPanel.Controls.Add(this.leftFWUpgradeStatusLabel, 0, 13);
            this.leftTextAndComboBoxesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftTextAndComboBoxesPanel.Location = new System.Drawing.Point(449, 383);
            this.leftTextAndComboBoxesPanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.leftTextAndComboBoxesPanel.Name = "leftTextAndComboBoxesPanel";
            this.leftTextAndComboBoxesPanel.RowCount = 14;
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.leftTextAndComboBoxesPanel.Size = new System.Drawing.Size(441, 300);
            this.leftTextAndComboBoxesPanel.TabIndex = 14;
            // 
            // leftDisplayPairLabel
            // 
            this.leftDisplayPairLabel.AutoSize = true;
            this.leftDisplayPairLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftDisplayPairLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftDisplayPairLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftDisplayPairLabel.HighlightText = false;
            this.leftDisplayPairLabel.Location = new System.Drawing.Point(3, 3);
            this.leftDisplayPairLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.leftDisplayPairLabel.Name = "leftDisplayPairLabel";
            this.leftDisplayPairLabel.Size = new System.Drawing.Size(83, 13);
            this.leftDisplayPairLabel.TabIndex = 0;
            this.leftDisplayPairLabel.Text = "Left DisplayPair:";
            // 
            // leftDisplayPairTextBox
            // 
            this.leftDisplayPairTextBox.Enabled = false;
            this.leftDisplayPairTextBox.Location = new System.Drawing.Point(213, 0);
            this.leftDisplayPairTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftDisplayPairTextBox.Name = "leftDisplayPairTextBox";
            this.leftDisplayPairTextBox.Size = new System.Drawing.Size(175, 20);
            this.leftDisplayPairTextBox.TabIndex = 1;
            this.leftDisplayPairTextBox.TextChanged += new System.EventHandler(this.displayPairLeftTextBox_TextChanged);
            this.leftDisplayPairTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // leftRemoteControlTypeLabel
            // 
            this.leftRemoteControlTypeLabel.AutoSize = true;
            this.leftRemoteControlTypeLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftRemoteControlTypeLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftRemoteControlTypeLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftRemoteControlTypeLabel.HighlightText = false;
            this.leftRemoteControlTypeLabel.Location = new System.Drawing.Point(3, 23);
            this.leftRemoteControlTypeLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.leftRemoteControlTypeLabel.Name = "leftRemoteControlTypeLabel";
            this.leftRemoteControlTypeLabel.Size = new System.Drawing.Size(131, 13);
            this.leftRemoteControlTypeLabel.TabIndex = 2;
            this.leftRemoteControlTypeLabel.Text = "Left Remote Control Type:";
            // 
            // leftRemoteControlTypeComboBox
            // 
            this.leftRemoteControlTypeComboBox.Enabled = false;
            this.leftRemoteControlTypeComboBox.Location = new System.Drawing.Point(213, 20);
            this.leftRemoteControlTypeComboBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftRemoteControlTypeComboBox.Name = "leftRemoteControlTypeComboBox";
            this.leftRemoteControlTypeComboBox.Size = new System.Drawing.Size(175, 21);
            this.leftRemoteControlTypeComboBox.TabIndex = 3;
            this.leftRemoteControlTypeComboBox.SelectedValueChanged += new System.EventHandler(this.remoteControlTypeLeftComboBox_SelectedValueChanged);
            // 
            // leftRemoteControlStyleLabel
            // 
            this.leftRemoteControlStyleLabel.AutoSize = true;
            this.leftRemoteControlStyleLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftRemoteControlStyleLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftRemoteControlStyleLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftRemoteControlStyleLabel.HighlightText = false;
            this.leftRemoteControlStyleLabel.Location = new System.Drawing.Point(3, 43);
            this.leftRemoteControlStyleLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.leftRemoteControlStyleLabel.Name = "leftRemoteControlStyleLabel";
            this.leftRemoteControlStyleLabel.Size = new System.Drawing.Size(130, 13);
            this.leftRemoteControlStyleLabel.TabIndex = 4;
            this.leftRemoteControlStyleLabel.Text = "Left Remote Control Style:";
            // 
            // leftRemoteControlStyleComboBox
            // 
            this.leftRemoteControlStyleComboBox.Enabled = false;
            this.leftRemoteControlStyleComboBox.Location = new System.Drawing.Point(213, 40);
            this.leftRemoteControlStyleComboBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftRemoteControlStyleComboBox.Name = "leftRemoteControlStyleComboBox";
            this.leftRemoteControlStyleComboBox.Size = new System.Drawing.Size(175, 21);
            this.leftRemoteControlStyleComboBox.TabIndex = 5;
            this.leftRemoteControlStyleComboBox.SelectedValueChanged += new System.EventHandler(this.remoteControlStyleLeftComboBox_SelectedValueChanged);
            // 
            // leftHearingAidLockCodeLabel
            // 
            this.leftHearingAidLockCodeLabel.AutoSize = true;
            this.leftHearingAidLockCodeLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftHearingAidLockCodeLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftHearingAidLockCodeLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftHearingAidLockCodeLabel.HighlightText = false;
            this.leftHearingAidLockCodeLabel.Location = new System.Drawing.Point(3, 63);
            this.leftHearingAidLockCodeLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.leftHearingAidLockCodeLabel.Name = "leftHearingAidLockCodeLabel";
            this.leftHearingAidLockCodeLabel.Size = new System.Drawing.Size(141, 13);
            this.leftHearingAidLockCodeLabel.TabIndex = 6;
            this.leftHearingAidLockCodeLabel.Text = "Left Hearing Aid Lock Code:";
            // 
            // leftHearingAidLockCodeTextBox
            // 
            this.leftHearingAidLockCodeTextBox.Enabled = false;
            this.leftHearingAidLockCodeTextBox.Location = new System.Drawing.Point(213, 60);
            this.leftHearingAidLockCodeTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftHearingAidLockCodeTextBox.MaxLength = 4;
            this.leftHearingAidLockCodeTextBox.Name = "leftHearingAidLockCodeTextBox";
            this.leftHearingAidLockCodeTextBox.Size = new System.Drawing.Size(175, 20);
            this.leftHearingAidLockCodeTextBox.TabIndex = 7;
            this.leftHearingAidLockCodeTextBox.TextChanged += new System.EventHandler(this.leftHearingAidLockCodeTextBox_TextChanged);
            this.leftHearingAidLockCodeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // leftFitTimeLabel
            // 
            this.leftFitTimeLabel.AutoSize = true;
            this.leftFitTimeLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftFitTimeLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftFitTimeLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftFitTimeLabel.HighlightText = false;
            this.leftFitTimeLabel.Location = new System.Drawing.Point(3, 83);
            this.leftFitTimeLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.leftFitTimeLabel.Name = "leftFitTimeLabel";
            this.leftFitTimeLabel.Size = new System.Drawing.Size(72, 13);
            this.leftFitTimeLabel.TabIndex = 8;
            this.leftFitTimeLabel.Text = "Left Fit Time*:";
            // 
            // leftFitTimeTextBox
            // 
            this.leftFitTimeTextBox.Location = new System.Drawing.Point(213, 80);
            this.leftFitTimeTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftFitTimeTextBox.Name = "leftFitTimeTextBox";
            this.leftFitTimeTextBox.Size = new System.Drawing.Size(175, 20);
            this.leftFitTimeTextBox.TabIndex = 9;
            this.toolTip.SetToolTip(this.leftFitTimeTextBox, "The last time the aid was in a fitting. You can Ctrl+Click to set it to 0 (1/1/19" +
        "70) or Shift+Click to set it to DateTime.Now");
            this.leftFitTimeTextBox.Click += new System.EventHandler(this.leftFitTimeTextBox_Click);
            this.leftFitTimeTextBox.TextChanged += new System.EventHandler(this.uneditableTextBox_TextChanged);
            this.leftFitTimeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // leftCrosStatusCombo
            // 
            this.leftCrosStatusCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftCrosStatusCombo.FormattingEnabled = true;
            this.leftCrosStatusCombo.Location = new System.Drawing.Point(213, 100);
            this.leftCrosStatusCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftCrosStatusCombo.Name = "leftCrosStatusCombo";
            this.leftCrosStatusCombo.Size = new System.Drawing.Size(175, 21);
            this.leftCrosStatusCombo.TabIndex = 7;
            this.leftCrosStatusCombo.SelectedValueChanged += new System.EventHandler(this.leftCrosStatusCombo_SelectedValueChanged);
            // 
            // leftVentIdCombo
            // 
            this.leftVentIdCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftVentIdCombo.FormattingEnabled = true;
            this.leftVentIdCombo.Location = new System.Drawing.Point(213, 120);
            this.leftVentIdCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftVentIdCombo.Name = "leftVentIdCombo";
            this.leftVentIdCombo.Size = new System.Drawing.Size(175, 21);
            this.leftVentIdCombo.TabIndex = 1;
            this.leftVentIdCombo.SelectedValueChanged += new System.EventHandler(this.leftVentIdCombo_SelectedValueChanged);
            // 
            // leftEarpieceCombo
            // 
            this.leftEarpieceCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftEarpieceCombo.FormattingEnabled = true;
            this.leftEarpieceCombo.Location = new System.Drawing.Point(213, 140);
            this.leftEarpieceCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftEarpieceCombo.Name = "leftEarpieceCombo";
            this.leftEarpieceCombo.Size = new System.Drawing.Size(175, 21);
            this.leftEarpieceCombo.TabIndex = 2;
            this.leftEarpieceCombo.SelectedValueChanged += new System.EventHandler(this.leftEarpieceCombo_SelectedValueChanged);
            // 
            // leftEarbudCombo
            // 
            this.leftEarbudCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftEarbudCombo.FormattingEnabled = true;
            this.leftEarbudCombo.Location = new System.Drawing.Point(213, 160);
            this.leftEarbudCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftEarbudCombo.Name = "leftEarbudCombo";
            this.leftEarbudCombo.Size = new System.Drawing.Size(175, 21);
            this.leftEarbudCombo.TabIndex = 3;
            this.leftEarbudCombo.SelectedValueChanged += new System.EventHandler(this.leftEarbudCombo_SelectedValueChanged);
            // 
            // leftOldExperienceLevelCombo
            // 
            this.leftOldExperienceLevelCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftOldExperienceLevelCombo.FormattingEnabled = true;
            this.leftOldExperienceLevelCombo.Location = new System.Drawing.Point(213, 180);
            this.leftOldExperienceLevelCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftOldExperienceLevelCombo.Name = "leftOldExperienceLevelCombo";
            this.leftOldExperienceLevelCombo.Size = new System.Drawing.Size(175, 21);
            this.leftOldExperienceLevelCombo.TabIndex = 4;
            this.toolTip.SetToolTip(this.leftOldExperienceLevelCombo, "pre-Tesla/Milan");
            this.leftOldExperienceLevelCombo.SelectedValueChanged += new System.EventHandler(this.leftOldExperienceLevelCombo_SelectedValueChanged);
            // 
            // leftNewExperienceLevelCombo
            // 
            this.leftNewExperienceLevelCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftNewExperienceLevelCombo.FormattingEnabled = true;
            this.leftNewExperienceLevelCombo.Location = new System.Drawing.Point(213, 200);
            this.leftNewExperienceLevelCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftNewExperienceLevelCombo.Name = "leftNewExperienceLevelCombo";
            this.leftNewExperienceLevelCombo.Size = new System.Drawing.Size(175, 21);
            this.leftNewExperienceLevelCombo.TabIndex = 5;
            this.toolTip.SetToolTip(this.leftNewExperienceLevelCombo, "in Tesla and above; Milan-and-later");
            this.leftNewExperienceLevelCombo.SelectedValueChanged += new System.EventHandler(this.leftNewExperienceLevelCombo_SelectedValueChanged);
            // 
            // leftInitialFitLevelCombo
            // 
            this.leftInitialFitLevelCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftInitialFitLevelCombo.FormattingEnabled = true;
            this.leftInitialFitLevelCombo.Location = new System.Drawing.Point(213, 220);
            this.leftInitialFitLevelCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftInitialFitLevelCombo.Name = "leftInitialFitLevelCombo";
            this.leftInitialFitLevelCombo.Size = new System.Drawing.Size(175, 21);
            this.leftInitialFitLevelCombo.TabIndex = 6;
            this.toolTip.SetToolTip(this.leftInitialFitLevelCombo, "in Tesla and above; Milan-and-later");
            this.leftInitialFitLevelCombo.SelectedValueChanged += new System.EventHandler(this.leftInitialFitLevelCombo_SelectedValueChanged);
            // 
            // leftLastCatalogReadTextBox
            // 
            this.leftLastCatalogReadTextBox.Enabled = false;
            this.leftLastCatalogReadTextBox.Location = new System.Drawing.Point(213, 240);
            this.leftLastCatalogReadTextBox.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftLastCatalogReadTextBox.Name = "leftLastCatalogReadTextBox";
            this.leftLastCatalogReadTextBox.Size = new System.Drawing.Size(175, 20);
            this.leftLastCatalogReadTextBox.TabIndex = 1;
            // 
            // leftFWUpgradeStatusCombo
            // 
            this.leftFWUpgradeStatusCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftFWUpgradeStatusCombo.FormattingEnabled = true;
            this.leftFWUpgradeStatusCombo.Location = new System.Drawing.Point(213, 269);
            this.leftFWUpgradeStatusCombo.Margin = new System.Windows.Forms.Padding(23, 0, 3, 0);
            this.leftFWUpgradeStatusCombo.Name = "leftFWUpgradeStatusCombo";
            this.leftFWUpgradeStatusCombo.Size = new System.Drawing.Size(175, 21);
            this.leftFWUpgradeStatusCombo.TabIndex = 8;
            this.leftFWUpgradeStatusCombo.SelectedValueChanged += new System.EventHandler(this.leftFWUpgradeStatus_SelectedValueChanged);
            // 
            // rightAudiogramEditTableLayoutPanel
            // 
            this.rightAudiogramEditTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.SetColumnSpan(this.rightAudiogramEditTableLayoutPanel, 2);
            this.rightAudiogramEditTableLayoutPanel.ForeColor = System.Drawing.Color.Red;
            this.rightAudiogramEditTableLayoutPanel.Location = new System.Drawing.Point(3, 690);
            this.rightAudiogramEditTableLayoutPanel.Name = "rightAudiogramEditTableLayoutPanel";
            this.rightAudiogramEditTableLayoutPanel.Size = new System.Drawing.Size(887, 80);
            this.rightAudiogramEditTableLayoutPanel.TabIndex = 30;
            // 
            // leftAudiogramEditTableLayoutPanel
            // 
            this.leftAudiogramEditTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.SetColumnSpan(this.leftAudiogramEditTableLayoutPanel, 2);
            this.leftAudiogramEditTableLayoutPanel.ForeColor = System.Drawing.Color.Blue;
            this.leftAudiogramEditTableLayoutPanel.Location = new System.Drawing.Point(3, 776);
            this.leftAudiogramEditTableLayoutPanel.Name = "leftAudiogramEditTableLayoutPanel";
            this.leftAudiogramEditTableLayoutPanel.Size = new System.Drawing.Size(887, 80);
            this.leftAudiogramEditTableLayoutPanel.TabIndex = 31;
            // 
            // applyAudiogramChangeButton
            // 
            this.applyAudiogramChangeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.applyAudiogramChangeButton.BackColor = System.Drawing.Color.Transparent;
            this.applyAudiogramChangeButton.Location = new System.Drawing.Point(707, 862);
            this.applyAudiogramChangeButton.Name = "applyAudiogramChangeButton";
            this.applyAudiogramChangeButton.Size = new System.Drawing.Size(183, 18);
            this.applyAudiogramChangeButton.TabIndex = 32;
            this.applyAudiogramChangeButton.Text = "Apply Audiogram Change";
            this.applyAudiogramChangeButton.UseVisualStyleBackColor = true;
            this.applyAudiogramChangeButton.Click += new System.EventHandler(this.applyAudiogramChangeButton_Click);
            // 
            // rightComboBoxesPanel
            // 
            this.rightComboBoxesPanel.Location = new System.Drawing.Point(0, 0);
            this.rightComboBoxesPanel.Name = "rightComboBoxesPanel";
            this.rightComboBoxesPanel.Size = new System.Drawing.Size(200, 100);
            this.rightComboBoxesPanel.TabIndex = 0;
            // 
            // leftComboBoxesPanel
            // 
            this.leftComboBoxesPanel.Location = new System.Drawing.Point(0, 0);
            this.leftComboBoxesPanel.Name = "leftComboBoxesPanel";
            this.leftComboBoxesPanel.Size = new System.Drawing.Size(200, 100);
            this.leftComboBoxesPanel.TabIndex = 0;
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 750;
            // 
            // MDAPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "MDAPanel";
            this.Size = new System.Drawing.Size(893, 892);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.rightCheckBoxesPanel.ResumeLayout(false);
            this.rightCheckBoxesPanel.PerformLayout();
            this.leftCheckBoxesPanel.ResumeLayout(false);
            this.leftCheckBoxesPanel.PerformLayout();
            this.rightTextAndComboBoxesPanel.ResumeLayout(false);
            this.rightTextAndComboBoxesPanel.PerformLayout();
            this.leftTextAndComboBoxesPanel.ResumeLayout(false);
            this.leftTextAndComboBoxesPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.applyAudiogramChangeButton)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
