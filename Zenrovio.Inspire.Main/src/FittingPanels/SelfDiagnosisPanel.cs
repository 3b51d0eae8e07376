// The WinForms self-check panel hosted in the self-check dialog (its view and view model, SelfCheckDirector and
// SelfDiagnosisPanelDirector).
using System;
using System.Drawing;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.DataLogging;

namespace Zenrovio.Inspire.Main.FittingPanels
{
    /// <summary>
    /// Offers the two self-check routines (run the self check, or set the baseline it compares against) and, once a
    /// side of the current fitting has self-check results, expands to show each side's results (the data-log
    /// self-diagnosis controls). The routine cannot be changed while a routine runs.
    /// </summary>
    public class SelfDiagnosisPanel : UserControl
    {
        private readonly RadioButton _RunSelfCheckOption = new RadioButton();
        private readonly RadioButton _SetBaselineOption = new RadioButton();
        private readonly Label _InstructionsLabel = new Label();
        private readonly TableLayoutPanel _ResultsLayout = new TableLayoutPanel();
        private readonly UserControlDataLogSelfDiagnosis _RightResults = new UserControlDataLogSelfDiagnosis(Side.Right);
        private readonly UserControlDataLogSelfDiagnosis _LeftResults = new UserControlDataLogSelfDiagnosis(Side.Left);
        private FittingModel _Model;
        private SelfDiagnosisManager _AttachedManager;
        private bool _Expanded;

        public SelfDiagnosisPanel()
        {
            SuspendLayout();
            _RunSelfCheckOption.Text = UITranslator.GetString(InspireStringKeys.RunSelfCheckTitle);
            _RunSelfCheckOption.Checked = true;
            _SetBaselineOption.Text = UITranslator.GetString(InspireStringKeys.SetBaseline);
            FlowLayoutPanel options = new FlowLayoutPanel();
            options.Dock = DockStyle.Top;
            options.AutoSize = true;
            foreach (RadioButton option in new[] { _RunSelfCheckOption, _SetBaselineOption })
            {
                option.AutoSize = true;
                option.CheckedChanged += Option_CheckedChanged;
                options.Controls.Add(option);
            }
            _InstructionsLabel.Dock = DockStyle.Top;
            _InstructionsLabel.AutoSize = true;
            _InstructionsLabel.Padding = new Padding(3, 6, 3, 6);
            _ResultsLayout.Dock = DockStyle.Fill;
            _ResultsLayout.ColumnCount = 2;
            _ResultsLayout.RowCount = 1;
            _ResultsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            _ResultsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            _RightResults.Dock = DockStyle.Fill;
            _LeftResults.Dock = DockStyle.Fill;
            _ResultsLayout.Controls.Add(_RightResults, 0, 0);
            _ResultsLayout.Controls.Add(_LeftResults, 1, 0);
            _ResultsLayout.Visible = false;
            Controls.Add(_ResultsLayout);
            Controls.Add(_InstructionsLabel);
            Controls.Add(options);
            BackColor = Color.Transparent;
            ResumeLayout(false);
            ShowInstructions();
        }

        /// <summary>Raised when the user picks the other routine.</summary>
        public event EventHandler SelfCheckRoutineChanged;

        /// <summary>Raised when the results area is shown or hidden.</summary>
        public event EventHandler ExpandedChanged;

        /// <summary>True when the set-baseline routine is picked, false for running the self check.</summary>
        public bool IsSetBaselineSelected
        {
            get { return _SetBaselineOption.Checked; }
        }

        /// <summary>True while the results of the current side(s) are shown.</summary>
        public bool Expanded
        {
            get { return _Expanded; }
            private set
            {
                if (_Expanded != value)
                {
                    _Expanded = value;
                    _ResultsLayout.Visible = value;
                    ExpandedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void Initialize(FittingModel model, InspireFittingController controller)
        {
            Update(model, controller);
        }

        /// <summary>Refreshes each side's results and the expanded state from the fitting's self-check status.</summary>
        public void Update(FittingModel model, InspireFittingController controller)
        {
            _Model = model;
            if (_Model == null)
            {
                return;
            }
            _RightResults.Update(_Model);
            _LeftResults.Update(_Model);
            EnforceSideRules();
        }

        /// <summary>Shows the results of the sides of the current fitting side only; expands when one of them has results.</summary>
        public void EnforceSideRules()
        {
            if (_Model == null)
            {
                return;
            }
            bool anyResults = false;
            foreach (Side side in new[] { Side.Right, Side.Left })
            {
                bool included = _Model.CurrentSide.IsSideIncluded(side);
                (side == Side.Right ? _RightResults : _LeftResults).Visible = included;
                FittingInstrument instrument = side == Side.Right ? _Model.RightFittingInstrument : _Model.LeftFittingInstrument;
                if (included && instrument != null && instrument.Instrument != null)
                {
                    SelfDiagnosisStatus status = instrument.SelfDiagnosisSideManager.GetSelfDiagnosisStatus(false, null);
                    anyResults |= status.validResultsExist || status.canShowDialog;
                }
            }
            Expanded = anyResults;
        }

        /// <summary>While a routine runs the routine choice is locked; it is released when the routine completes.</summary>
        public void AttachToSelfDiagnosisManagerFeatureCommandInitiated()
        {
            DetachFromSelfDiagnosisManagerFeatureCommandInitiated();
            if (_Model == null)
            {
                return;
            }
            _AttachedManager = _Model.FittingDataManager.SelfDiagnosisManager;
            _AttachedManager.BaselineCommandManager.FeatureCommandInitiated += CommandManager_FeatureCommandInitiated;
            _AttachedManager.TestCommandManager.FeatureCommandInitiated += CommandManager_FeatureCommandInitiated;
            _AttachedManager.BaselineCommandManager.FeatureCommandCompleted += CommandManager_FeatureCommandCompleted;
            _AttachedManager.TestCommandManager.FeatureCommandCompleted += CommandManager_FeatureCommandCompleted;
        }

        public void DetachFromSelfDiagnosisManagerFeatureCommandInitiated()
        {
            if (_AttachedManager == null)
            {
                return;
            }
            _AttachedManager.BaselineCommandManager.FeatureCommandInitiated -= CommandManager_FeatureCommandInitiated;
            _AttachedManager.TestCommandManager.FeatureCommandInitiated -= CommandManager_FeatureCommandInitiated;
            _AttachedManager.BaselineCommandManager.FeatureCommandCompleted -= CommandManager_FeatureCommandCompleted;
            _AttachedManager.TestCommandManager.FeatureCommandCompleted -= CommandManager_FeatureCommandCompleted;
            _AttachedManager = null;
            SetRoutineChoiceEnabled(true);
        }

        private void CommandManager_FeatureCommandInitiated(object sender, SideEventArgs e)
        {
            SetRoutineChoiceEnabled(false);
        }

        private void CommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            SetRoutineChoiceEnabled(true);
            EnforceSideRules();
        }

        private void SetRoutineChoiceEnabled(bool enabled)
        {
            _RunSelfCheckOption.Enabled = enabled;
            _SetBaselineOption.Enabled = enabled;
        }

        private void Option_CheckedChanged(object sender, EventArgs e)
        {
            // Each change of choice unchecks one option and checks the other; it is reported once, by the checked one.
            if (((RadioButton)sender).Checked)
            {
                ShowInstructions();
                SelfCheckRoutineChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ShowInstructions()
        {
            _InstructionsLabel.Text = UITranslator.GetString(IsSetBaselineSelected ? InspireStringKeys.SelfCheckBaselineInstructions : InspireStringKeys.SelfCheckRoutineInstructions);
        }
    }
}
