/*
 * Shows target data for a fitting side by side, with the right side in column 0 and the left side
 * in column 1. PopulatePage builds a two-row table holding one choice combo and one DataGrid per
 * side; a combo is filled from TargetChoices only when that side's context is valid. Changing a
 * selection calls UpdateTargetDisplay, which reads the side's instrument Target and binds the grid
 * either to a name/value list of the target's properties or to a frequency/value list from one of
 * its curves. DisplayableCurveList can also turn real-time capture data into DisplayableRegionRow
 * rows.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class TargetPanel : UserControl
    {
        private FittingModel _Fitting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutTarget;
        private System.Windows.Forms.ComboBox m_cboChooseRightTargetDataSet;
        private System.Windows.Forms.ComboBox m_cboChooseLeftTargetDataSet;
        private System.Windows.Forms.DataGrid m_dgRightTarget;
        private System.Windows.Forms.DataGrid m_dgLeftTarget;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent creates the components container and sets font scaling; PopulatePage
        /// then creates and lays out every child control, so the panel is fully built when the
        /// constructor returns.
        /// </summary>
        public TargetPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;
            InitializeComponent();
            this.Dock = DockStyle.Fill;
            PopulatePage();
        }

        private void PopulatePage()
        {
            m_cboChooseRightTargetDataSet = new System.Windows.Forms.ComboBox();
            m_cboChooseLeftTargetDataSet = new System.Windows.Forms.ComboBox();
            m_dgRightTarget = new System.Windows.Forms.DataGrid();
            m_dgLeftTarget = new System.Windows.Forms.DataGrid();
            tableLayoutTarget = new System.Windows.Forms.TableLayoutPanel();

            using (LayoutSentry sentry = new LayoutSentry(tableLayoutTarget, true))
            {
                this.tableLayoutTarget.ColumnCount = 2;
                this.tableLayoutTarget.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
                this.tableLayoutTarget.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
                // Row 0 holds the two combos and row 1 the two grids; column 0 is the right side
                // and column 1 the left side.
                this.tableLayoutTarget.Controls.Add(this.m_cboChooseRightTargetDataSet, 0, 0);
                this.tableLayoutTarget.Controls.Add(this.m_cboChooseLeftTargetDataSet, 1, 0);
                this.tableLayoutTarget.Controls.Add(this.m_dgRightTarget, 0, 1);
                this.tableLayoutTarget.Controls.Add(this.m_dgLeftTarget, 1, 1);
                this.tableLayoutTarget.Dock = System.Windows.Forms.DockStyle.Fill;
                this.tableLayoutTarget.Name = "tableLayoutTarget";
                this.tableLayoutTarget.RowCount = 2;
                // Row heights are percentages of the panel: about 7.3 for the combo row and 92.7
                // for the grid row, adding up to 100.
                this.tableLayoutTarget.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7.281553F));
                this.tableLayoutTarget.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 92.71844F));
                this.tableLayoutTarget.TabIndex = 0;

            // When a side's context is not valid its combo stays empty with no selection, so its
            // SelectedIndexChanged never fires and its grid is never bound.
            if (_Fitting.RightContext.IsValidContext)
            {
                foreach (object targetChoice in TargetChoices.TargetDataChoices)
                {
                    m_cboChooseRightTargetDataSet.Items.Add(targetChoice);
                }

                // Selecting the first item here happens before the handler is attached below, so
                // it does not call UpdateTargetDisplay; the grid stays empty until the user picks
                // a different item.
                m_cboChooseRightTargetDataSet.SelectedIndex = 0;
            }

            // DropDownList lets the user pick only listed items, so SelectedItem is always a
            // TargetChoice whose ToString is one of the TargetChoices constants.
            m_cboChooseRightTargetDataSet.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cboChooseRightTargetDataSet.Size = new System.Drawing.Size(240, 20);
            m_cboChooseRightTargetDataSet.SelectedIndexChanged += new EventHandler(cboChooseRightTargetDataSet_SelectedIndexChanged);

            m_dgRightTarget.BackColor = Color.FromArgb(224, 224, 224);
            m_dgRightTarget.Dock = DockStyle.Fill;
            m_dgRightTarget.HeaderBackColor = ColorTheme.GetColor(ThemeColor.RightSideColor);

            if (_Fitting.LeftContext.IsValidContext)
            {
                foreach (object targetChoice in TargetChoices.TargetDataChoices)
                {
                    m_cboChooseLeftTargetDataSet.Items.Add(targetChoice);
                }

                m_cboChooseLeftTargetDataSet.SelectedIndex = 0;
            }

            m_cboChooseLeftTargetDataSet.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cboChooseLeftTargetDataSet.Size = new System.Drawing.Size(240, 20);
            m_cboChooseLeftTargetDataSet.SelectedIndexChanged += new EventHandler(cboChooseLeftTargetDataSet_SelectedIndexChanged);

            m_dgLeftTarget.BackColor = Color.FromArgb(224, 224, 224);
            m_dgLeftTarget.Dock = DockStyle.Fill;
            m_dgLeftTarget.HeaderBackColor = ColorTheme.GetColor(ThemeColor.LeftSideColor);

            }
            Controls.Add(tableLayoutTarget);                   
        }

        private void cboChooseLeftTargetDataSet_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTargetDisplay(Side.Left);
        }

        private void cboChooseRightTargetDataSet_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTargetDisplay(Side.Right);
        }

        /// <summary>
        /// Rebuilds one side's grid from the current selection. The Target is fetched from the
        /// side's instrument on every call; when it is null the grid keeps whatever it showed
        /// before.
        /// </summary>
        private void UpdateTargetDisplay(Side side)
        {
            Target target = _Fitting.FittingDataManager.GetInstrument(side).Target;
            if (target != null)
            {
                DataGrid displayGrid = null;
                string selectedTarget = string.Empty;

                switch (side)
                {
                    case Side.Right:
                        displayGrid = m_dgRightTarget;
                        // The selection is compared by its display string, which for every
                        // built-in choice equals a TargetChoices constant.
                        selectedTarget = m_cboChooseRightTargetDataSet.SelectedItem.ToString();
                        break;
                    case Side.Left:
                        displayGrid = m_dgLeftTarget;
                        selectedTarget = m_cboChooseLeftTargetDataSet.SelectedItem.ToString();
                        break;
                }

                Curve selectedCurve = null;

                // Clearing first means that a choice which yields no curve, or an unmatched
                // string, leaves the grid empty instead of showing the previous choice.
                displayGrid.DataSource = null;

                GeneralAccessUserPreferencesFacade userPrefFacade = new GeneralAccessUserPreferencesFacade();

                switch (selectedTarget)
                {
                    case TargetChoices.MAXIMUM:
                        // The maximum curve comes from a method on Target, while the other curves
                        // are read from properties.
                        selectedCurve = target.GetMaxTargetCurveForDisplay();
                        break;

                    case TargetChoices.AVERAGE:
                        selectedCurve = target.AverageTargetCurve;
                        break;

                    case TargetChoices.LOUD:
                        selectedCurve = target.LoudTargetCurve;
                        break;

                    case TargetChoices.SOFT:
                        selectedCurve = target.SoftTargetCurve;
                        break;

                    case TargetChoices.RECDCURVE:
                        selectedCurve = target.MeasuredRECDCurve;
                        break;

                    case TargetChoices.GENERAL:
                        // General binds a property name/value list instead of a curve and keeps
                        // selectedCurve null, so the block below does not replace it.
                        displayGrid.DataSource = new DisplayableGeneralTargetPropertyList(target).DisplayableList;
                        selectedCurve = null;
                        break;
                    case TargetChoices.THRESHOLD:
                        selectedCurve = target.SPLThresholdCurve;
                        break;
                    default:
                        break;
                }

                // A null curve from the Target leaves the grid empty; otherwise the grid gets one
                // row per curve key.
                if (null != selectedCurve)
                {
                    displayGrid.DataSource = new DisplayableCurveList(selectedCurve).DisplayableList;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }

    /// <summary>
    /// A read-only name/value pair of strings; a DataGrid bound to a list of these shows
    /// PropertyName and PropertyValue columns.
    /// </summary>
    public class GeneralDisplayablePropertyWrapper
    {
        private string _PropertyName;
        private string _PropertyValue;

        public GeneralDisplayablePropertyWrapper(string propertyName, string propertyValue)
        {
            _PropertyName = propertyName;
            _PropertyValue = propertyValue;
        }

        public string PropertyName
        {
            get { return _PropertyName; }
        }

        public string PropertyValue
        {
            get { return _PropertyValue; }
        }
    }

    /// <summary>
    /// Turns a Target into a list of GeneralDisplayablePropertyWrapper rows, one for each property
    /// that has a getter, for the General choice in TargetPanel.
    /// </summary>
    public class DisplayableGeneralTargetPropertyList
    {
        #region Members

        private ArrayList _DisplayableList;
        #endregion Members

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public DisplayableGeneralTargetPropertyList(Target target)
        {
            _DisplayableList = new ArrayList(10);

            // GetProperties returns public properties in no guaranteed order, so row order is
            // whatever reflection yields.
            PropertyInfo[] piArray = target.GetType().GetProperties();
            foreach (PropertyInfo pi in piArray)
            {
                string propertyName = pi.Name;
                // A public getter is tried first; if there is none, the non-public getter is
                // taken, so a public property with a private getter still gets a row.
                MethodInfo getMethodInfo = pi.GetGetMethod(false);
                if (null == getMethodInfo)
                {
                    getMethodInfo = pi.GetGetMethod(true);
                }

                if (null != getMethodInfo)
                {
                    // The value is read through reflection with the invariant culture; a null
                    // value becomes an empty string and anything else is shown through its
                    // ToString.
                    object currentPropertyValue = target.GetType().InvokeMember(pi.Name, BindingFlags.GetProperty, null, target, null, System.Globalization.CultureInfo.InvariantCulture);
                    _DisplayableList.Add(new GeneralDisplayablePropertyWrapper(propertyName, (currentPropertyValue != null ? currentPropertyValue.ToString() : string.Empty)));
                }
            }            
        }
        #endregion Initialization

        #region Properties

        public ArrayList DisplayableList
        {
            get { return _DisplayableList; }
        }
        #endregion Properties
    }
    
    /// <summary>
    /// Builds the row list a DataGrid binds to: either one DisplayableCurveRow per key of a Curve,
    /// or one DisplayableRegionRow per X point of real-time capture data.
    /// </summary>
    public class DisplayableCurveList
    {
        #region methods & Properties
        //This class returns a sorted list of the frequency and the requested column
        private Curve _Curve;
        private ArrayList _displayableList;
        public ArrayList DisplayableList { get { return _displayableList; } }

        /// <summary>
        /// For normal, non-Real Time display
        /// </summary>
        /// <param name="curve"></param>
        public DisplayableCurveList(Curve curve)
        {
            // A null curve gives an empty list, so binding it shows an empty grid rather than
            // failing.
            if (null == curve)
            {
                _Curve = null;
                _displayableList = new ArrayList();
            }
            else
            {
                _Curve = curve;
                _displayableList = new ArrayList();
                // Rows follow the enumeration order of the curve's Keys; the foreach casts each
                // key to int, and the value is read back through the curve's indexer.
                foreach (int frequency in _Curve.Keys)
                {
                    _displayableList.Add(new DisplayableCurveRow(frequency, _Curve[frequency]));
                }
            }
        }

        #region Subclasses

        public class DisplayableCurveRow
        {
            private int _Frequency;
            private double _SpecificValue;

            public DisplayableCurveRow(int frequency, double specificValue)
            {
                _Frequency = frequency;
                _SpecificValue = specificValue;
            }

            public int Frequency
            {
                get { return _Frequency; }
            }

            public double SpecificValue
            {
                get { return _SpecificValue; }
            }
        }
        #endregion Subclasses

        /// <summary>
        /// For real Time use
        /// </summary>
        /// <param name="capturedData"></param>
        public DisplayableCurveList(Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeCaptureData capturedData)
        {
            // Each X data point becomes one row; every Y series is read at the same index i, so
            // each non-null Y array must be at least as long as XDataPoints.
            _displayableList = new ArrayList();

            for (int i = 0; i <= capturedData.XDataPoints.Length - 1; i++)
            {
                DisplayableRegionRow DRR = new DisplayableRegionRow();
                // The cast truncates toward zero, so an X value of 1000.7 becomes frequency 1000.
                DRR.Frequency = (int)capturedData.XDataPoints[i];

                for (int j = 0; j <= capturedData.YDataPointCount - 1; j++)
                {
                    // A series lacking an average, minimum or maximum array contributes 0 for that
                    // value.
                    double YAverage = 0, YMinimum = 0, YMaximum = 0;

                    if (null != capturedData.GetYDataPoints(j).YAveragePoints)
                    {
                        YAverage = capturedData.GetYDataPoints(j).YAveragePoints[i];
                    }
                    if (null != capturedData.GetYDataPoints(j).YMinimumPoints)
                    {
                        YMinimum = capturedData.GetYDataPoints(j).YMinimumPoints[i];
                    }
                    if (null != capturedData.GetYDataPoints(j).YMaximumPoints)
                    {
                        YMaximum = capturedData.GetYDataPoints(j).YMaximumPoints[i];
                    }

                    // Every series writes to the same row fields, so for Input or Output data the
                    // last series wins; with three Output series, only the values from j = 2 are
                    // kept.
                    if (capturedData.CurrentRealTimeDataType == Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeDataType.Input)
                    {
                        DRR.Input = YAverage;
                        DRR.InputMinimum = YMinimum;
                        DRR.InputMaximum = YMaximum;
                    }
                    else if (capturedData.CurrentRealTimeDataType ==  Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeDataType.Output)
                    {
                        DRR.Output = YAverage;
                        DRR.OutputMinimum = YMinimum;
                        DRR.OutputMaximum = YMaximum;
                    }
                    else
                    {
                        // For any other data type, series 0 fills the output fields and each later
                        // series the input fields; with two series, j = 0 is output and j = 1
                        // input, a third would overwrite the input values, and fields no series
                        // wrote stay 0.
                        if (j > 0)
                        {
                            DRR.Input = YAverage;
                            DRR.InputMinimum = YMinimum;
                            DRR.InputMaximum = YMaximum;
                        }
                        else
                        {
                            DRR.Output = YAverage;
                            DRR.OutputMinimum = YMinimum;
                            DRR.OutputMaximum = YMaximum;
                        }
                    }
                }
                _displayableList.Add(DRR);
            }
        }
        #endregion 
    }
}
