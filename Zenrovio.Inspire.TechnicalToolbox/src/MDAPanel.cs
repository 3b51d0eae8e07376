/*
 * A Windows Forms user control that shows two matching sets of editors, one for the left
 * instrument and one for the right, driven by a shared FittingModel. The fitting-model constructor
 * fills each drop-down list once, from enum names or from every raw value in a fixed bit width. It
 * then subscribes LeftFittingMDA_Changed and RightFittingMDA_Changed to each valid side's
 * FittingMDA.Changed event and calls both handlers once straight away. The private accessors give
 * per-side views of the instrument and return null when that side's context is invalid. The
 * Disposed handler removes the subscriptions again, so _Fitting must be set before PopulatePage
 * and BindToFitting run.
 */
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class MDAPanel : UserControl
    {
        /// <summary>
        /// Set only by the fitting-model constructor, so it stays null after the parameterless
        /// constructor. Every accessor, BindToFitting and the Disposed handler dereference it, so
        /// none of them may run on a panel built without a model.
        /// </summary>
        private FittingModel _Fitting;
        /// <summary>
        /// Designer container for components such as the tool tip, released along with the control.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DoubleBufferedTableLayoutPanel tableLayoutPanel;
        private AntiAliasCheckBox rightAutoFitCheckBox;
        private AntiAliasCheckBox rightAllowToBeReadByAnyZenrovioInspireCheckBox;
        private AntiAliasCheckBox rightHasBlankProductLineIDCheckBox;
        private AudiogramEditTableLayoutPanel leftAudiogramEditTableLayoutPanel;
        private AntiAliasCheckBox leftAutoFitCheckBox;
        private AntiAliasCheckBox leftAllowToBeReadByAnyZenrovioInspireCheckBox;
        private AntiAliasCheckBox leftHasBlankProductLineIDCheckBox;
        private RoundButton applyAudiogramChangeButton;
        private ComboBox rightFWUpgradeStatusCombo;
        private ComboBox leftFWUpgradeStatusCombo;
        private AntiAliasCheckBox rightReceiverPromptCheckBox;
        private AntiAliasCheckBox leftReceiverChangeInProgressCheckBox;
        private AntiAliasCheckBox rightReceiverChangeInProgressCheckBox;
        private AntiAliasCheckBox leftReceiverPromptCheckBox;
        private AntiAliasCheckBox rightRealEarCapableCheckBox;
        private AntiAliasCheckBox leftRealEarCapableCheckBox;
        private AntiAliasCheckBox rightTestREMIsPediatricCheckBox;
        private AntiAliasCheckBox leftTestREMIsPediatricCheckBox;
        private AntiAliasCheckBox rightCapSwitchPromptedCheckBox;
        private AntiAliasCheckBox leftCapSwitchPromptedCheckBox;
        private DoubleBufferedTableLayoutPanel leftTextAndComboBoxesPanel;
        private DoubleBufferedTableLayoutPanel rightCheckBoxesPanel;
        private DoubleBufferedTableLayoutPanel leftCheckBoxesPanel;
        private DoubleBufferedTableLayoutPanel rightComboBoxesPanel;
        private DoubleBufferedTableLayoutPanel leftComboBoxesPanel;
        private AntiAliasLabel leftDisplayPairLabel;
        private TextBox leftDisplayPairTextBox;
        private AntiAliasLabel leftRemoteControlTypeLabel;
        private ComboBox leftRemoteControlTypeComboBox;
        private AntiAliasLabel leftRemoteControlStyleLabel;
        private ComboBox leftRemoteControlStyleComboBox;
        private AntiAliasLabel leftHearingAidLockCodeLabel;
        private TextBox leftHearingAidLockCodeTextBox;
        private DoubleBufferedTableLayoutPanel rightTextAndComboBoxesPanel;
        private AntiAliasLabel rightDisplayPairLabel;
        private TextBox rightDisplayPairTextBox;
        private AntiAliasLabel rightRemoteControlTypeLabel;
        private ComboBox rightRemoteControlTypeComboBox;
        private AntiAliasLabel rightRemoteControlStyleLabel;
        private ComboBox rightRemoteControlStyleComboBox;
        private AntiAliasLabel rightHearingAidLockCodeLabel;
        private TextBox rightHearingAidLockCodeTextBox;
        private AntiAliasCheckBox rightChangedByBestFitProCheckBox;
        private AntiAliasCheckBox leftChangedByBestFitProCheckBox;
        private AntiAliasCheckBox leftActsLikeADRVCCheckBox;
        private AntiAliasCheckBox rightActsLikeADRVCCheckBox;
        private AntiAliasCheckBox rightUserTestModeCheckBox;
        private AntiAliasCheckBox leftUserTestModeCheckBox;
        private AntiAliasCheckBox leftAidInTestModeCheckBox;
        private AntiAliasCheckBox rightAidInTestModeCheckBox;
        private AudiogramEditTableLayoutPanel rightAudiogramEditTableLayoutPanel;
        private AntiAliasCheckBox leftAdaptiveExpansionAppliedCheckBox;
        private AntiAliasCheckBox rightAdaptiveExpansionAppliedCheckBox;
        private AntiAliasCheckBox leftFirstTargetMatchAppliedToMem6CheckBox;
        private AntiAliasCheckBox rightFirstTargetMatchAppliedToMem6CheckBox;
        private AntiAliasCheckBox leftCheckForFittingFormulaConflictCheckBox;
        private AntiAliasCheckBox rightCheckForFittingFormulaConflictCheckBox;
        private ToolTip toolTip;
        private ComboBox rightCrosStatusCombo;
        private ComboBox leftCrosStatusCombo;
        private AntiAliasCheckBox leftVentSetByInspireCheckBox;
        private AntiAliasCheckBox rightVentSetByInspireCheckBox;
        private ComboBox rightVentIdCombo;
        private ComboBox leftVentIdCombo;
        private ComboBox rightEarpieceCombo;
        private ComboBox leftEarpieceCombo;
        private ComboBox rightEarbudCombo;
        private ComboBox leftEarbudCombo;
        private ComboBox rightOldExperienceLevelCombo;
        private ComboBox leftOldExperienceLevelCombo;
        private ComboBox rightNewExperienceLevelCombo;
        private ComboBox leftNewExperienceLevelCombo;
        private ComboBox rightInitialFitLevelCombo;
        private ComboBox leftInitialFitLevelCombo;
        private TextBox rightFitTimeTextBox;
        private TextBox leftFitTimeTextBox;
        private AntiAliasLabel rightFitTimeLabel;
        private AntiAliasLabel leftFitTimeLabel;
        private AntiAliasLabel MDAPageNotesLabel;
        private AntiAliasCheckBox leftDemoUnitCheckBox;
        private AntiAliasCheckBox rightDemoUnitCheckBox;
        private AntiAliasLabel rightVentIdLabel;
        private AntiAliasLabel rightEarpieceLabel;
        private AntiAliasLabel rightEarbudLabel;
        private AntiAliasLabel rightOldExperienceLevelLabel;
        private AntiAliasLabel rightNewExperienceLevelLabel;
        private AntiAliasLabel rightInitialFitLevelLabel;
        private AntiAliasLabel rightCrosStatusLabel;
        private AntiAliasLabel rightFWUpgradeStatusLabel;
        private AntiAliasLabel leftVentIdLabel;
        private AntiAliasLabel leftEarpieceLabel;
        private AntiAliasLabel leftEarbudLabel;
        private AntiAliasLabel leftOldExperienceLevelLabel;
        private AntiAliasLabel leftNewExperienceLevelLabel;
        private AntiAliasLabel leftInitialFitLevelLabel;
        private AntiAliasLabel leftCrosStatusLabel;
        private AntiAliasLabel leftFWUpgradeStatusLabel;
        private AntiAliasCheckBox rightCloudProgrammingCheckbox;
        private AntiAliasCheckBox leftCloudProgrammingCheckbox;
        private AntiAliasLabel rightLastCatalogReadLabel;
        private AntiAliasLabel leftLastCatalogReadLabel;
        private TextBox rightLastCatalogReadTextBox;
        private TextBox leftLastCatalogReadTextBox;
        private AntiAliasCheckBox leftEnvChangeInProgressCheckBox;
        private AntiAliasCheckBox rightEnvChangeInProgressCheckBox;
        private AntiAliasCheckBox leftHasBNRBeenModifiedInFittingSessionCheckBox;
        private AntiAliasCheckBox rightHasBNRBeenModifiedInFittingSessionCheckBox;

        /// <summary>
        /// Builds the controls only. The lists stay empty, no event is hooked and _Fitting stays
        /// null, so this form suits design-time hosting rather than live use.
        /// </summary>
        public MDAPanel()
        {
            InitializeComponent();
        }

        public MDAPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;
            // The controls must exist before PopulatePage adds items to their lists.
            InitializeComponent();
            Dock = DockStyle.Fill;  // this forces the panel to expand to fill the tab content area.
            // Runs before BindToFitting so the lists already hold their items when the change
            // handlers are first called.
            PopulatePage();
            BindToFitting();
        }

        /// <summary>
        /// Every list is appended to, not cleared, so a second call would duplicate each entry and
        /// attach the Disposed handler a second time. Right and left lists are filled in the same
        /// loop, which keeps their item positions identical.
        /// </summary>
        private void PopulatePage()
        {
            // Attached here rather than in the shared constructor, so unsubscription happens only
            // for panels that were bound to a fitting model.
            Disposed += new EventHandler(EngineersToolboxMdaPanel_Disposed);

            // These four lists hold plain name strings with no value attached, in the order
            // Enum.GetValues returns, which is sorted by underlying value. Unlike the lists below,
            // their positions need not match the raw numbers.
            foreach (HAFirmwareUpgradeState value in Enum.GetValues(typeof(HAFirmwareUpgradeState)))
            {
                rightFWUpgradeStatusCombo.Items.Add(value.ToString());
                leftFWUpgradeStatusCombo.Items.Add(value.ToString());
            }
            foreach (CrosBiCrosDeviceType value in Enum.GetValues(typeof(CrosBiCrosDeviceType)))
            {
                rightCrosStatusCombo.Items.Add(value.ToString());
                leftCrosStatusCombo.Items.Add(value.ToString());
            }
            foreach (WirelessRemoteStyle value in Enum.GetValues(typeof(WirelessRemoteStyle)))
            {
                rightRemoteControlStyleComboBox.Items.Add(value.ToString());
                leftRemoteControlStyleComboBox.Items.Add(value.ToString());
            }
            foreach (WirelessRemoteType value in Enum.GetValues(typeof(WirelessRemoteType)))
            {
                rightRemoteControlTypeComboBox.Items.Add(value.ToString());
                leftRemoteControlTypeComboBox.Items.Add(value.ToString());
            }
            //4 bit value, 0-15.
            for (int i = 0 ; i < 16 ; i++)
            {
                // Enum.IsDefined throws ArgumentException if the boxed int does not match the
                // enum's underlying type, so this loop assumes each enum here is int-based.
                if (Enum.IsDefined(typeof(ModelingVent), i))
                {
                    rightVentIdCombo.Items.Add(new ComboboxItem(((ModelingVent)i).ToString(), i));
                    leftVentIdCombo.Items.Add(new ComboboxItem(((ModelingVent)i).ToString(), i));
                }
                else
                {
                    rightVentIdCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                    leftVentIdCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                }

                if (Enum.IsDefined(typeof(EarbudType), i))
                {
                    rightEarbudCombo.Items.Add(new ComboboxItem(((EarbudType)i).ToString(), i));
                    leftEarbudCombo.Items.Add(new ComboboxItem(((EarbudType)i).ToString(), i));
                }
                else
                {
                    rightEarbudCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                    leftEarbudCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                }
            }
            // Earpiece values use the 0–7 range, giving eight entries with the same
            // position-equals-value rule.
            for (int i = 0 ; i < 8 ; i++)
            {
                if (Enum.IsDefined(typeof(EarpieceType), i))
                {
                    rightEarpieceCombo.Items.Add(new ComboboxItem(((EarpieceType)i).ToString(), i));
                    leftEarpieceCombo.Items.Add(new ComboboxItem(((EarpieceType)i).ToString(), i));
                }
                else
                {
                    rightEarpieceCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                    leftEarpieceCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                }
            }

            // 2 bit values, 0-3
            for (int i = 0 ; i < 4 ; i++)
            {
                // Four entries, for positions 0 to 3, filled with the same
                // defined-or-"(Undefined)" rule.
                if (Enum.IsDefined(typeof(ExperienceManagerLevel), i))
                {
                    rightOldExperienceLevelCombo.Items.Add(new ComboboxItem(((ExperienceManagerLevel)i).ToString(), i));
                    leftOldExperienceLevelCombo.Items.Add(new ComboboxItem(((ExperienceManagerLevel)i).ToString(), i));
                }
                else
                {
                    rightOldExperienceLevelCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                    leftOldExperienceLevelCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                }
            }

            // 3 bit values, 0-7.
            for (int i = 0 ; i < 8 ; i++)
            {
                // Eight entries, 0 to 7. The old and new experience-level lists use different
                // enums and widths, so they can differ in length.
                if (Enum.IsDefined(typeof(ExperienceLevelGeneration2), i))
                {
                    rightNewExperienceLevelCombo.Items.Add(new ComboboxItem(((ExperienceLevelGeneration2)i).ToString(), i));
                    leftNewExperienceLevelCombo.Items.Add(new ComboboxItem(((ExperienceLevelGeneration2)i).ToString(), i));
                }
                else
                {
                    rightNewExperienceLevelCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                    leftNewExperienceLevelCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                }
            }

            // 2 bit values, 0-3.
            for (int i = 0 ; i < 4 ; i++)
            {
                // Four entries, 0 to 3. This is the last list filled, and it uses the same
                // labelling pattern as the others.
                if (Enum.IsDefined(typeof(InitialFitExperienceLevel), i))
                {
                    rightInitialFitLevelCombo.Items.Add(new ComboboxItem(((InitialFitExperienceLevel)i).ToString(), i));
                    leftInitialFitLevelCombo.Items.Add(new ComboboxItem(((InitialFitExperienceLevel)i).ToString(), i));
                }
                else
                {
                    rightInitialFitLevelCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                    leftInitialFitLevelCombo.Items.Add(new ComboboxItem(i.ToString() + " (Undefined)", i));
                }
            }
        }

        /// <summary>
        /// Returns null when the left context is invalid, so callers must check for null. The
        /// explicit cast throws InvalidCastException if the instrument's FittingMDA does not
        /// implement IFittingMdaV1.
        /// </summary>
        private IFittingMdaV1 LeftMDA
        {
            get
            {
                if (!_Fitting.LeftContext.IsValidContext)
                    return null;
                return (IFittingMdaV1)_Fitting.LeftContext.Instrument.FittingMDA;
            }
        }

        /// <summary>
        /// Mirrors LeftMDA for the right context, with the same null result when the context is
        /// invalid and the same cast rule.
        /// </summary>
        private IFittingMdaV1 RightMDA
        {
            get
            {
                if (!_Fitting.RightContext.IsValidContext)
                    return null;
                return (IFittingMdaV1)_Fitting.RightContext.Instrument.FittingMDA;
            }
        }

        /// <summary>
        /// Gives the right instrument's IdentityMDA as IAudiologyIdentityMdaV1. It returns null for
        /// an invalid right context and throws InvalidCastException if the object lacks that
        /// interface.
        /// </summary>
        private IAudiologyIdentityMdaV1 RightIdentityMda
        {
            get
            {
                if (!_Fitting.RightContext.IsValidContext)
                    return null;
                return (IAudiologyIdentityMdaV1)_Fitting.RightContext.Instrument.IdentityMDA;
            }
        }

        /// <summary>
        /// Left-side twin of RightIdentityMda, using the same null-on-invalid check before the
        /// cast.
        /// </summary>
        private IAudiologyIdentityMdaV1 LeftIdentityMda
        {
            get
            {
                if (!_Fitting.LeftContext.IsValidContext)
                    return null;
                return (IAudiologyIdentityMdaV1)_Fitting.LeftContext.Instrument.IdentityMDA;
            }
        }

        /// <summary>
        /// Asks the left instrument for its lock service through the generic service lookup. It
        /// yields null for an invalid left context, and any other outcome is up to
        /// GetInstrumentService.
        /// </summary>
        private Zenrovio.Hia.Audiology.Instrument.InstrumentServices.IInstrumentLockService LeftLockService
        {
            get
            {
                if (!_Fitting.LeftContext.IsValidContext)
                    return null;
                return _Fitting.LeftContext.Instrument.GetInstrumentService<Zenrovio.Hia.Audiology.Instrument.InstrumentServices.IInstrumentLockService>();
            }
        }

        /// <summary>
        /// Right-side twin of LeftLockService, returning null when the right context is invalid.
        /// </summary>
        private Zenrovio.Hia.Audiology.Instrument.InstrumentServices.IInstrumentLockService RightLockService
        {
            get
            {
                if (!_Fitting.RightContext.IsValidContext)
                    return null;
                return _Fitting.RightContext.Instrument.GetInstrumentService<Zenrovio.Hia.Audiology.Instrument.InstrumentServices.IInstrumentLockService>();
            }
        }

        /// <summary>
        /// Subscribes only the sides whose context is valid. Then it calls both handlers directly,
        /// with this panel as sender and EventArgs.Empty, so the controls show the current state
        /// without waiting for a first change. Each call adds another subscription, while the
        /// Disposed handler removes one per side.
        /// </summary>
        internal void BindToFitting()
        {
            if (_Fitting.LeftContext.IsValidContext)
                _Fitting.LeftContext.Instrument.FittingMDA.Changed += new EventHandler(LeftFittingMDA_Changed);
            if (_Fitting.RightContext.IsValidContext)
                _Fitting.RightContext.Instrument.FittingMDA.Changed += new EventHandler(RightFittingMDA_Changed);
            // Called even when the left context is invalid, so the handler runs in that case too.
            LeftFittingMDA_Changed(this, EventArgs.Empty);
            // Runs unconditionally, the same as the left call, whether or not the right side was
            // subscribed.
            RightFittingMDA_Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unhooks the handlers so the instrument's Changed events stop calling into a disposed
        /// panel and stop holding a reference to it. Validity is checked again here rather than
        /// remembered from BindToFitting, so a side is detached only if its context is valid at
        /// dispose time.
        /// </summary>
        private void EngineersToolboxMdaPanel_Disposed(object sender, EventArgs e)
        {
            if (_Fitting.LeftContext.IsValidContext)
                _Fitting.LeftContext.Instrument.FittingMDA.Changed -= LeftFittingMDA_Changed;
            if (_Fitting.RightContext.IsValidContext)
                _Fitting.RightContext.Instrument.FittingMDA.Changed -= RightFittingMDA_Changed;
        }
    }
}
