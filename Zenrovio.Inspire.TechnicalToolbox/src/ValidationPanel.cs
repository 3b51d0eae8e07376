/*
 * WinForms panel that switches the OCL mode parameter per memory slot on a fitting's left and
 * right instruments. After InitializeComponent lays out the fixed labels and panels, five
 * radio-button columns are built, for Memory 1 to 4 and StreamBoost, if either side supports the
 * feature. Each column is built from the option table in GetTaperForValidationFeature, and the
 * option matching the current values is checked. A click parses the slot index back from its
 * column's name and writes the option's values to each supporting side. It then optionally runs a
 * best fit and calls each side's change notifications.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.MVC;
using System.Drawing;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class ValidationPanel : UserControl
    {
        /// <summary>
        /// Each switch below maps a feature, so adding one needs cases in
        /// ContextSupportsValidationFeature, GetTaperForValidationFeature,
        /// GetParamsForValidationFeature and GetPanelForValidationFeature. Their defaults return
        /// false, an empty table, an empty list and null.
        /// </summary>
        private enum ValidationFeature
        {
            OROCL
       }

        private FittingModel _Fitting;
        private Zenrovio.Shared.Controls.Widgets.OptionControls.Label _descriptionLabel;
        private System.Windows.Forms.Label _oclModeLabel;
        private FlowLayoutPanel _oclModePanel;

        private System.Windows.Forms.Label _opmarPlusLabel;
        private FlowLayoutPanel _opmarPlusPanel;

        private FlowLayoutPanel _bestFitModePanel;
        /// <summary>
        /// The checkbox is created only when the OCL columns are built, and it is read only from
        /// clicks on buttons built in that same pass.
        /// </summary>
        private CheckBox _bestFitCheckbox;

        public ValidationPanel(FittingModel fittingModel)
        {
            this._Fitting = fittingModel;
            this.Dock = DockStyle.Fill;
            InitializeComponent();
            PopulatePage();
        }

        private void PopulatePage()
        {
            CreateItemsForValidationFeature(ValidationFeature.OROCL);
        }

        private bool ContextSupportsValidationFeature(SideContext context, ValidationFeature feature)
        {
            // An invalid context or a side with no instrument never supports a feature, so the
            // cast below only sees a present instrument.
            if (!context.IsValidContext || context.Instrument == null)
                return false;

            switch (feature)
            {
                // Both the product-family check and a TDspOclMode definition in the Gamma memory
                // are required; the other slots' memories are not checked. The cast requires an
                // HIAInstrument.
                case ValidationFeature.OROCL:
                    // 2.4 Gig Quebec and newer -- but... older box fw doesn't params exist
                    return context.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsQuebecOrNewer2_4GHz() && ((HIAInstrument)context.Instrument).GetParamDefinition(MemoryTypeID.Gamma, ParamIdentifier.TDspOclMode) != null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// One supporting side is enough to build the columns. DeterminePositionOfValidationFeature
        /// must run last because it finds the columns by name in the panel filled here.
        /// </summary>
        private void CreateItemsForValidationFeature(ValidationFeature feature)
        {
            // if the feature is not supported on either side, don't bother creating the UI
            if (!ContextSupportsValidationFeature(_Fitting.LeftContext, feature)
                    && !ContextSupportsValidationFeature(_Fitting.RightContext, feature))
                return;


            // Slot i is labelled Memory i+1 for 0 to 3 and StreamBoost for 4, matching
            // GetMemoryType's Gamma to Gamma3 and OpmarPlus.
            for (int i = 0; i < 5; i++)
            {
                FlowLayoutPanel panelForMemoryIndex = new FlowLayoutPanel();
                panelForMemoryIndex.FlowDirection = FlowDirection.TopDown;
                // The column is named by its plain index because oclMode_Changed parses it back
                // and DeterminePositionOfValidationFeature finds it by that name.
                panelForMemoryIndex.Name = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                panelForMemoryIndex.Size = new System.Drawing.Size(110, 130);
                panelForMemoryIndex.TabIndex = i + 1;
                System.Windows.Forms.Label label = new System.Windows.Forms.Label() { Text = (i == 4) ? "StreamBoost" : "Memory " + (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture), Width = 200, Name = i.ToString(System.Globalization.CultureInfo.InvariantCulture) };
                List<RadioButton> rbList = new List<RadioButton>();
                Dictionary<string, List<Tuple<ParamIdentifier, double>>> options = GetTaperForValidationFeature(feature);
                foreach (KeyValuePair<string, List<Tuple<ParamIdentifier, double>>> option in options)
                {
                    RadioButton rb = new RadioButton() { Text = option.Key, Width = 200, Name = option.Key };
                    // Click is not raised when Checked is set in code, so showing the current
                    // state writes nothing back. Buttons sharing one column form one exclusive
                    // group.
                    if (feature == ValidationFeature.OROCL)
                        rb.Click += new EventHandler(oclMode_Changed);
                    rbList.Add(rb);
                }

                panelForMemoryIndex.Controls.Add(label);
                panelForMemoryIndex.Controls.AddRange(rbList.ToArray());

                GetPanelForValidationFeature(feature).Controls.Add(panelForMemoryIndex);
            }

            // add the best fit checkbox for OCL mode
            if (feature == ValidationFeature.OROCL)
            {
                _bestFitCheckbox = new CheckBox() { Text = "Best Fit when OCL mode changes", Width = 300, Checked = false };
                _bestFitModePanel.Controls.Add(_bestFitCheckbox);
            }

            // now work out where we are at the moment
            DeterminePositionOfValidationFeature(feature);
        }

        /// <summary>
        /// The table is rebuilt on each call and drives both the button names and the matching.
        /// Each entry lists every parameter/value pair that must hold for its option to show as
        /// active.
        /// </summary>
        private Dictionary<string, List<Tuple<ParamIdentifier, double>>> GetTaperForValidationFeature(ValidationFeature feature)
        {
            switch (feature)
            {
                case ValidationFeature.OROCL:
                    // for output referred, OCLMode is set to 1, for wide bandwidth OCL, OCLMode is set to 0
                    return new Dictionary<string, List<Tuple<ParamIdentifier, double>>>() 
                    { 
                        { "Output Referred", new List<Tuple<ParamIdentifier, double>>() { new Tuple<ParamIdentifier, double>(ParamIdentifier.TDspOclMode, 1) } }, 
                        { "Wideband", new List<Tuple<ParamIdentifier, double>>() { new Tuple<ParamIdentifier, double>(ParamIdentifier.TDspOclMode, 0) } } 
                    };
                default:
                    return new Dictionary<string, List<Tuple<ParamIdentifier, double>>>();
            }
        }

        /// <summary>
        /// The list must name every parameter used in the option entries, since matching looks each
        /// one up among the values read for these identifiers.
        /// </summary>
        private List<ParamIdentifier> GetParamsForValidationFeature(ValidationFeature feature)
        {
            // this is all the params that need to be set; if any one is not set to the value expected, then we don't show this taper as being active
            switch (feature)
            {
                case ValidationFeature.OROCL:
                    return new List<ParamIdentifier>() { ParamIdentifier.TDspOclMode };
                default:
                    return new List<ParamIdentifier>();
            }
        }

        private void DeterminePositionOfValidationFeature(ValidationFeature feature)
        {
            List<ParamIdentifier> parametersForFeature = GetParamsForValidationFeature(feature);
            for (int i = 0; i < 5; i++)
            {
                // get the value of the feature parameters
                Dictionary<ParamIdentifier, double> currentParameters = new Dictionary<ParamIdentifier, double>();
                // GetParameterValue prefers the right side and yields -1 when both sides define
                // the parameter with different values.
                foreach (ParamIdentifier pID in parametersForFeature)
                    currentParameters.Add(pID, GetParameterValue(i, pID, (HIAInstrument)_Fitting.RightContext.Instrument, (HIAInstrument)_Fitting.LeftContext.Instrument));

                // for each option for the feature
                Dictionary<string, List<Tuple<ParamIdentifier, double>>> options = GetTaperForValidationFeature(feature);
                string optionToShow = string.Empty;
                foreach (string optionName in options.Keys)
                {
                    // An option is tried only when it lists as many pairs as there are values
                    // read; the first full match wins. Example: TDspOclMode 1 selects "Output
                    // Referred", 0 selects "Wideband", and -1 matches neither, leaving
                    // optionToShow empty so no button stays checked.
                    if (options[optionName].Count == currentParameters.Count)
                    {
                        bool allParamsMatch = true;
                        foreach (Tuple<ParamIdentifier, double> paramValuePair in options[optionName])
                        {
                            // Doubles are compared exactly, so 1.0000001 would match no option.
                            if (currentParameters[paramValuePair.Item1] != paramValuePair.Item2)
                            {
                                allParamsMatch = false;
                                break;
                            }
                        }

                        // the option parameters all match the current values
                        if (allParamsMatch)
                        {
                            optionToShow = optionName;
                            break;
                        }
                    }
                }

                // Find with false searches only _oclModePanel's direct children, the slot columns.
                // The [0] relies on the column for this index already existing.
                foreach (Control control in GetPanelForValidationFeature(feature).Controls.Find(i.ToString(System.Globalization.CultureInfo.InvariantCulture), false)[0].Controls)
                {
                    if (control is RadioButton)
                    {
                        RadioButton rb = (RadioButton)control;
                        rb.Checked = (rb.Name == optionToShow);
                    }
                }
            }
        }

        /// <summary>
        /// Callers use the result's Controls directly, so any feature that builds UI needs a case
        /// here instead of the null default.
        /// </summary>
        private Control GetPanelForValidationFeature(ValidationFeature feature)
        {
            switch (feature)
            {
                case ValidationFeature.OROCL:
                    return _oclModePanel;
                default:
                    return null;
            }
        }

        void oclMode_Changed(object sender, EventArgs e)
        {
            Cursor current = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            ValidationFeature feature = ValidationFeature.OROCL;

            // find the selected radio button
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                // find the taper for the feature
                List<Tuple<ParamIdentifier, double>> paramValues = GetTaperForValidationFeature(feature)[rb.Name];

                // set the taper into the taper arrays for the feature
                int parentIndex = int.Parse(rb.Parent.Name, System.Globalization.CultureInfo.InvariantCulture);
                // Example: clicking "Wideband" under "Memory 3" parses the column name "2", maps
                // it to Gamma2 and sets TDspOclMode to 0 there.
                MemoryTypeID memoryType = GetMemoryType(parentIndex);

                // Each side is checked on its own, so a side lacking an instrument or the
                // parameter is skipped while the other is still written.
                if (ContextSupportsValidationFeature(_Fitting.RightContext, feature))
                {
                    foreach (Tuple<ParamIdentifier, double> paramValuePair in paramValues)
                        ((HIAInstrument)_Fitting.RightContext.Instrument).SetParamValue(memoryType, paramValuePair.Item1, paramValuePair.Item2);
                }
                if (ContextSupportsValidationFeature(_Fitting.LeftContext, feature))
                {
                    foreach (Tuple<ParamIdentifier, double> paramValuePair in paramValues)
                        ((HIAInstrument)_Fitting.LeftContext.Instrument).SetParamValue(memoryType, paramValuePair.Item1, paramValuePair.Item2);
                }

                // we never know what UI will be on show at the moment, so any abstractly calculated used value will need navigating to and
                // some sanity checking on performanceResult to be done
                OnOCLModeChanged();
            }

            Cursor.Current = current;
        }

        private void OnOCLModeChanged()
        {
            // Both sides are refreshed only after both writes; each call skips a side that does
            // not support the feature.
            OclModeChanged(_Fitting.RightContext, _Fitting.RightFittingInstrument);
            OclModeChanged(_Fitting.LeftContext, _Fitting.LeftFittingInstrument);
        }

        private void OclModeChanged(SideContext sideContext, FittingInstrument fittingInstrument)
        {
            if (!this.ContextSupportsValidationFeature(sideContext, ValidationPanel.ValidationFeature.OROCL))
                return;

            // The best fit runs only when the checkbox is ticked, and before the two calls below,
            // so they follow the fitted values.
            if (_bestFitCheckbox.Checked)
                sideContext.DoBestFit(BestFitMode.TargetMatch, true, true);

            fittingInstrument.ForceModelAndTargetsChangedEvent();
            ((HIAInstrument)fittingInstrument.Instrument).FireParameterDataChanged();
        }

        /// <summary>
        /// Returns the right value when a right instrument exists, otherwise the left, and -1 when
        /// neither exists or when both sides define the parameter with different values.
        /// </summary>
        private double GetParameterValue(int memoryIndex, ParamIdentifier parameter, HIAInstrument rightInstrument, HIAInstrument leftInstrument)
        {
            // -1 marks both a missing instrument and disagreeing sides. No option uses -1, so
            // either case leaves the slot with no button checked.
            double rightValue = -1;
            double leftValue = -1;
            MemoryTypeID memoryType = GetMemoryType(memoryIndex);
            if (rightInstrument != null)
                rightValue = rightInstrument.GetParamValue(memoryType, parameter);
            if (leftInstrument != null)
                leftValue = leftInstrument.GetParamValue(memoryType, parameter);
            // A mismatch counts only when both instruments define the parameter for this memory.
            // Example: right 1 and left 0, both defined, gives -1; if the left lacks the
            // definition, the right's 1 is returned.
            if (leftInstrument != null && rightInstrument != null
                    && leftInstrument.GetParamDefinition(memoryType, parameter) != null
                    && rightInstrument.GetParamDefinition(memoryType, parameter) != null
                    && leftValue != rightValue)
            {
                // the sides differ, so no single option matches both
                return -1;
            }
            return rightInstrument != null ? rightValue : leftValue;
        }

        /// <summary>
        /// Callers pass only slot indexes 0 to 4; any other index falls to Audiogram.
        /// </summary>
        private MemoryTypeID GetMemoryType(int memoryIndex)
        {
            switch (memoryIndex)
            {
                case 0: return MemoryTypeID.Gamma;

                case 1: return MemoryTypeID.Gamma1;

                case 2: return MemoryTypeID.Gamma2;

                case 3: return MemoryTypeID.Gamma3;

                case 4: return MemoryTypeID.OpmarPlus;

                default: return MemoryTypeID.Audiogram;
            }
        }

        #region Dispose, InitializeComponent

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._descriptionLabel = new Zenrovio.Shared.Controls.Widgets.OptionControls.Label();
            this._oclModeLabel = new System.Windows.Forms.Label();
            this._oclModePanel = new FlowLayoutPanel();
            this._opmarPlusLabel = new System.Windows.Forms.Label();
            this._opmarPlusPanel = new FlowLayoutPanel();
            this._bestFitModePanel = new FlowLayoutPanel();

            this.SuspendLayout();

            int yloc = 10;

            // OROCL mode panel
            _descriptionLabel.AntiAlias = false;
            _descriptionLabel.AutoSize = true;
            _descriptionLabel.DisabledTextColor = System.Drawing.Color.Empty;
            _descriptionLabel.Font = new Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _descriptionLabel.Location = new System.Drawing.Point(10, yloc);
            _descriptionLabel.Name = "_descriptionLabel";
            _descriptionLabel.Row = -1;
            _descriptionLabel.Size = new System.Drawing.Size(811, 15);
            yloc += 15;
            _descriptionLabel.TabIndex = 0;
            _descriptionLabel.Text = "This page holds special controls used for validation and verification of new features. Items on this page are subject to change without notice!";

            _oclModeLabel.AutoSize = true;
            _oclModeLabel.Location = new System.Drawing.Point(10, yloc);
            _oclModeLabel.Name = "oclModeLabel";
            _oclModeLabel.Size = new System.Drawing.Size(250, 13);
            yloc += 13;
            _oclModeLabel.TabIndex = 1;
            _oclModeLabel.Text = "Toggle between output referred and wideband OCL";

            _oclModePanel.AutoSize = false;
            _oclModePanel.FlowDirection = FlowDirection.LeftToRight;
            _oclModePanel.Location = new System.Drawing.Point(10, yloc);
            _oclModePanel.Name = "0";
            _oclModePanel.Size = new System.Drawing.Size(700, 80);
            yloc += 80;
            _oclModePanel.TabIndex = 2;

            _bestFitModePanel.AutoSize = true;
            _bestFitModePanel.Location = new System.Drawing.Point(10, yloc);
            _bestFitModePanel.Name = "_bestFitModePanel";
            _bestFitModePanel.Size = new System.Drawing.Size(168, 40);
            yloc += 40;
            _bestFitModePanel.TabIndex = 3;

            _opmarPlusLabel.AutoSize = true;
            _opmarPlusLabel.Location = new System.Drawing.Point(10, yloc);
            _opmarPlusLabel.Name = "oclModeLabel";
            _opmarPlusLabel.Size = new System.Drawing.Size(250, 13);
            yloc += 13;
            _opmarPlusLabel.TabIndex = 4;
            _opmarPlusLabel.Text = "Turn OPMAR Plus on or off";

            _opmarPlusPanel.AutoSize = false;
            _opmarPlusPanel.FlowDirection = FlowDirection.LeftToRight;
            _opmarPlusPanel.Location = new System.Drawing.Point(10, yloc);
            _opmarPlusPanel.Name = "0";
            _opmarPlusPanel.Size = new System.Drawing.Size(700, 80);
            yloc += 80;
            _opmarPlusPanel.TabIndex = 5;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(_oclModeLabel);
            this.Controls.Add(_oclModePanel);
            this.Controls.Add(_opmarPlusLabel);
            this.Controls.Add(_opmarPlusPanel);
            this.Controls.Add(_bestFitModePanel);
            this.Controls.Add(_descriptionLabel);
            this.Name = "ValidationPanel";
            this.Size = new System.Drawing.Size(915, yloc);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #endregion
    }
}
