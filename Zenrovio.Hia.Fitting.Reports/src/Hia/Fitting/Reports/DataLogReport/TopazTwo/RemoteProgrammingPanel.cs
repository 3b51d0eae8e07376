/*
 * Builds and fills an ActiveReports panel of remote-programming counts for one hearing-instrument
 * side. The constructor creates the layout, overwrites the English default captions with localized
 * text, and stores the side, its color and the self-check flag. It then shows either the detail
 * table or the "Disabled" footer, never both. Section Format handlers fill in the rest as the
 * report renders: the header gets its title and color, empty serial, firmware or date rows are
 * collapsed, and the detail table can add Features and Self Check rows. Value labels get their
 * contents from data fields set on each control.
 */
using System;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using Zenrovio.Hia.Audiology;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using InspireStringEnums;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using System.Text;
using Zenrovio.Hia.Audiology.Feature.Tinnitus;
using System.Globalization;
using DataDynamics.ActiveReports.Chart;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Summary description for RemoteProgrammingPanel.
    /// </summary>
    public class RemoteProgrammingPanel : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Style strings handed to SetupLabel: heading styles for the two column titles,
        /// center-aligned value styles for bound counts, caption styles for row names,
        /// right-aligned values for the serial, firmware and date rows.
        /// </summary>
        private const string StyleHeading = "font-weight: bold; font-size: 11pt; ";
        private const string StyleHeadingCentered = "text-align: center; font-weight: bold; font-size: 11pt; ";
        private const string StyleValueBold = "text-align: center; font-weight: bold; font-size: 8pt; white-space: nowrap; vertical-align: middle; ";
        private const string StyleValueNormal = "text-align: center; font-weight: normal; font-size: 8pt; white-space: nowrap; vertical-align: middle; ";
        private const string StyleCaptionBold = "ddo-char-set: 0; font-weight: bold; font-size: 8pt; white-space: nowrap; vertical-align: middle; ";
        private const string StyleCaptionNormal = "ddo-char-set: 1; font-weight: normal; font-size: 8pt; white-space: nowrap; vertical-align: middle; ";
        private const string StyleValueRight = "text-align: right; font-weight: bold; font-size: 8pt; white-space: nowrap; vertical-align: middle; ";
        private const string StyleInstrumentID = "ddo-char-set: 0; text-align: center; font-weight: bold; font-size: 8pt; vertical-align: middle; ";
        /// <summary>
        /// Default label height in inches, used by the eight-argument SetupLabel overload and by
        /// textBoxFWValue.
        /// </summary>
        private const float RowHeight = 0.16f;

        /// <summary>
        /// Passed as argument 0 of the localized header format string in groupHeader_Format.
        /// </summary>
        private Side _sideID;
        /// <summary>
        /// Looked up once per side in the constructor; fills the group header background and draws
        /// the borders of shapeFunctions and shapeDisabled.
        /// </summary>
        private Color _haInstrumentColor;
        /// <summary>
        /// When true, detail_Format reveals the Features and Self Check rows and moves the
        /// Output-to-Occlusion rows down to make room.
        /// </summary>
        private bool _supportsT2InitiatedSelfCheck;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderDetails;
        private DataDynamics.ActiveReports.GroupFooter groupFooterDetails;
        private DataDynamics.ActiveReports.Label lblModel;
        private DataDynamics.ActiveReports.Label lblHAInstrumentID;
        private DataDynamics.ActiveReports.Label lblSerial;
        private DataDynamics.ActiveReports.Shape shapeSerial;
        private DataDynamics.ActiveReports.Label lblDataLogDates;
        private DataDynamics.ActiveReports.Label lblDataLogDatesValue;
        private DataDynamics.ActiveReports.Label lblFunction;
        private DataDynamics.ActiveReports.Label lblCount;
        private DataDynamics.ActiveReports.Label lblProgrammingValue;
        private DataDynamics.ActiveReports.Label lblProgramming;
        private DataDynamics.ActiveReports.Label lblStartProgrammingValue;
        private DataDynamics.ActiveReports.Label lblStartProgramming;
        private DataDynamics.ActiveReports.Label lblSaveProgrammingValue;
        private DataDynamics.ActiveReports.Label lblSaveProgramming;
        private DataDynamics.ActiveReports.Label lblEndDataValue;
        private DataDynamics.ActiveReports.Label lblDiscardChanges;
        private DataDynamics.ActiveReports.Label lblDiscardChangesValue;
        private DataDynamics.ActiveReports.Label lblEndData;
        private DataDynamics.ActiveReports.Shape shapeFunctions;
        private DataDynamics.ActiveReports.Label lblDecreaseOutputValue;
        private DataDynamics.ActiveReports.Label lblOutputValue;
        private DataDynamics.ActiveReports.Label lblIncreaseOutput;
        private DataDynamics.ActiveReports.Label lblIncreaseOutputValue;
        private DataDynamics.ActiveReports.Label lblDecreaseOutput;
        private DataDynamics.ActiveReports.Label lblOutput;
        private DataDynamics.ActiveReports.Label lblGainDecreaseValue;
        private DataDynamics.ActiveReports.Label lblGainValue;
        private DataDynamics.ActiveReports.Label lblGainIncrease;
        private DataDynamics.ActiveReports.Label lblGainIncreaseValue;
        private DataDynamics.ActiveReports.Label lblGainDecrease;
        private DataDynamics.ActiveReports.Label lblGain;
        private DataDynamics.ActiveReports.Label lblHighFrequencyIncreaseValue;
        private DataDynamics.ActiveReports.Label lblLowFrequencyDecrease;
        private DataDynamics.ActiveReports.Label lblLowFrequencyIncreaseValue;
        private DataDynamics.ActiveReports.Label lblLowFrequencyDecreaseValue;
        private DataDynamics.ActiveReports.Label lblHighFrequencyDecreaseValue;
        private DataDynamics.ActiveReports.Label lblLowFrequencyValue;
        private DataDynamics.ActiveReports.Label lblHighFrequencyDecrease;
        private DataDynamics.ActiveReports.Label lblHighFrequency;
        private DataDynamics.ActiveReports.Label lblLowFrequency;
        private DataDynamics.ActiveReports.Label lblHighFrequencyIncrease;
        private DataDynamics.ActiveReports.Label lblHighFrequencyValue;
        private DataDynamics.ActiveReports.Label lblLowFrequencyIncrease;
        private DataDynamics.ActiveReports.Label lblOcclusionDecrease;
        private DataDynamics.ActiveReports.Label lblOcclusionValue;
        private DataDynamics.ActiveReports.Label lblOcclusionIncrease;
        private DataDynamics.ActiveReports.Label lblOcclusionDecreaseValue;
        private DataDynamics.ActiveReports.Label lblOcclusionIncreaseValue;
        private DataDynamics.ActiveReports.Label lblOcclusion;
        private DataDynamics.ActiveReports.Label lblSerialValue;
        private DataDynamics.ActiveReports.Label lblFW;
        private DataDynamics.ActiveReports.TextBox textBoxFWValue;
        private DataDynamics.ActiveReports.Shape shapeDisabled;
        private DataDynamics.ActiveReports.Label lblDisabled;
        private DataDynamics.ActiveReports.Label lblFeatures;
        private DataDynamics.ActiveReports.Label lblFeaturesValue;
        private DataDynamics.ActiveReports.Label lblSelfCheck;
        private DataDynamics.ActiveReports.Label lblSelfCheckValue;
        readonly private string _headerColor = string.Empty;
        /// <summary>
        /// Empty until Localize runs; passed as arguments 1 and 2 of the header title format.
        /// </summary>
        String STR_EAR = string.Empty;
        String STR_REC = string.Empty;

        /// <summary>
        /// InitializeComponent must run before Localize, because Localize writes into label fields
        /// that only exist after the controls are created.
        /// </summary>
        public RemoteProgrammingPanel(Side side, bool isEnable, bool supportsT2InitiatedSelfCheck)
        {
            InitializeComponent();
            this.Localize(this);

            _sideID = side;
            // The color is stored for the Format handlers, which apply it later during rendering.
            _haInstrumentColor = ServiceUtils.GetInstrumentColorByID(side);
            _supportsT2InitiatedSelfCheck = supportsT2InitiatedSelfCheck;
            // isEnable shows the count table and hides the disabled footer; false does the
            // reverse, so exactly one of the two is printed.
            detail.Visible = isEnable;
            groupFooterDetails.Visible = !(isEnable);
        }

        /// <summary>
        /// Sets the captions on this instance's own labels whatever target is passed, replacing the
        /// English defaults from InitializeComponent; bound value labels are left untouched.
        /// </summary>
        public void Localize(ActiveReport target)
        {
            lblCount.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureCount);
            lblDataLogDates.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureDates);
            lblDecreaseOutput.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureDecreaseOutput);
            lblDiscardChanges.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureDiscardChanges);
            lblEndData.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureEndData);
            lblFunction.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureFunction);
            lblFW.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureHaInstrumentFirmwareVersion);
            lblGain.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureGain);
            lblGainDecrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureGainDecrease);
            lblGainIncrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureGainIncrease);
            lblHighFrequency.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureHighFrequency);
            lblHighFrequencyDecrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureHighFrequencyDecrease);
            lblHighFrequencyIncrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureHighFrequencyIncrease);
            lblIncreaseOutput.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureIncreaseOutput);
            lblLowFrequency.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureLowFrequency);
            lblLowFrequencyDecrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureLowFrequencyDecrease);
            lblLowFrequencyIncrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureLowFrequencyIncrease);
            lblOcclusion.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureOcclusion);
            lblOcclusionDecrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureOcclusionDecrease);
            lblOcclusionIncrease.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureOcclusionIncrease);
            lblOutput.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureOutput);
            lblProgramming.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureProgramming);
            lblSaveProgramming.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureSaveProgramming);
            lblSerial.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureSerialNumber);
            lblStartProgramming.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureStartProgramming);
            
            lblFeatures.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureFeatures);
            lblSelfCheck.Text = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureSelfCheck);
            // These two strings are kept for groupHeader_Format instead of going on a label, since
            // the title is only composed when the header renders.
            STR_EAR = AudiologyTranslator.GetString(AudiologyStringKeys.kSTR_EAR);
            STR_REC = AudiologyTranslator.GetString(AudiologyStringKeys.kSTR_REC);
        }

        /// <summary>
        /// Composes the title from the localized format string with the side, ear and receiver
        /// strings, then puts white text on the instrument color so the header matches the table
        /// borders.
        /// </summary>
        private void groupHeader_Format(object sender, EventArgs e)
        {
            lblHAInstrumentID.Text = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.kRemotePanelPrimRemindLabel), _sideID, STR_EAR, STR_REC);
            lblHAInstrumentID.ForeColor = DataLogColors.TextColors.WhiteText;
            lblModel.ForeColor = DataLogColors.TextColors.WhiteText;
            this.groupHeader.BackColor = _haInstrumentColor;
        }

        /// <summary>
        /// Runs when the detail section renders; all geometry changes are added to current Top and
        /// Height values rather than assigned absolutely.
        /// </summary>
        private void detail_Format(object sender, EventArgs e)
        {
            if (_supportsT2InitiatedSelfCheck)
            {
                // set the overall height of the report to fit the extra lines
                this.detail.Height = 4.6875f;
                // increase the height of the border box
                this.shapeFunctions.Height += 0.3725f;
                // enable the value field to be displayed
                this.lblFeatures.Visible = true;
                // Each revealed label is brought to the front so the filled rounded box, which was
                // added to the section first, does not cover it.
                this.lblFeatures.BringToFront();
                this.lblFeaturesValue.Visible = true;
                this.lblFeaturesValue.BringToFront();
                this.lblSelfCheck.Visible = true;
                this.lblSelfCheck.BringToFront();
                this.lblSelfCheckValue.Visible = true;
                this.lblSelfCheckValue.BringToFront();

                // shift the other label lines down to accommodate the new line
                this.lblOutput.Top += 0.3725f;
                // The Features and Self Check rows were laid out at 1.28125 and 1.46875 in, the
                // same Tops as Output and Increase Output. The 30 labels from Output down to
                // Occlusion Decrease (15 captions, 15 values) move 0.3725 in, about two 0.1875 in
                // rows. Output then lands at 1.65375 in, below the new rows. The Programming block
                // above stays in place.
                this.lblIncreaseOutput.Top += 0.3725f;
                this.lblDecreaseOutput.Top += 0.3725f;
                this.lblGain.Top += 0.3725f;
                this.lblGainIncrease.Top += 0.3725f;
                this.lblGainDecrease.Top += 0.3725f;
                this.lblLowFrequency.Top += 0.3725f;
                this.lblLowFrequencyIncrease.Top += 0.3725f;
                this.lblLowFrequencyDecrease.Top += 0.3725f;
                this.lblHighFrequency.Top += 0.3725f;
                this.lblHighFrequencyIncrease.Top += 0.3725f;
                this.lblHighFrequencyDecrease.Top += 0.3725f;
                this.lblOcclusion.Top += 0.3725f;
                this.lblOcclusionIncrease.Top += 0.3725f;
                this.lblOcclusionDecrease.Top += 0.3725f;
                this.lblOutputValue.Top += 0.3725f;
                this.lblIncreaseOutputValue.Top += 0.3725f;
                this.lblDecreaseOutputValue.Top += 0.3725f;
                this.lblGainValue.Top += 0.3725f;
                this.lblGainIncreaseValue.Top += 0.3725f;
                this.lblGainDecreaseValue.Top += 0.3725f;
                this.lblLowFrequencyValue.Top += 0.3725f;
                this.lblLowFrequencyIncreaseValue.Top += 0.3725f;
                this.lblLowFrequencyDecreaseValue.Top += 0.3725f;
                this.lblHighFrequencyValue.Top += 0.3725f;
                this.lblHighFrequencyIncreaseValue.Top += 0.3725f;
                this.lblHighFrequencyDecreaseValue.Top += 0.3725f;
                this.lblOcclusionValue.Top += 0.3725f;
                this.lblOcclusionIncreaseValue.Top += 0.3725f;
                this.lblOcclusionDecreaseValue.Top += 0.3725f;

                // The bound value goes through Convert.ToInt32: null gives 0 and stays as is, a
                // value of -1 is shown as the localized kRemoteCaptureHigh text, and any other
                // number, e.g. 3, is printed unchanged.
                if (Convert.ToInt32(this.lblFeaturesValue.Value, CultureInfo.CurrentCulture) == -1)
                {
                    this.lblFeaturesValue.Value = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureHigh);
                }

                // Same -1 replacement as the Features row, applied to the self-check count.
                if (Convert.ToInt32(this.lblSelfCheckValue.Value, CultureInfo.CurrentCulture) == -1)
                {
                    this.lblSelfCheckValue.Value = AudiologyTranslator.GetString(AudiologyStringKeys.kRemoteCaptureHigh);
                }
            }

            // set border color on 'Table' object
            this.shapeFunctions.LineColor = _haInstrumentColor;
        }

        /// <summary>
        /// Builds one row per caption and value pair, in top-to-bottom design order (serial 0.02,
        /// firmware 0.21, dates 0.41 in). A row's flag is true only when its value text is not
        /// null, empty or spaces.
        /// </summary>
        private void groupHeaderDetails_Format(object sender, EventArgs e)
        {
            GroupHeaderFormatRow[] rows = new GroupHeaderFormatRow[]
            {
                new GroupHeaderFormatRow(!ReportTools.StringIsNullOrEmptySpaces(lblSerialValue.Text), new ARControl[] { this.lblSerial, this.lblSerialValue }),
                new GroupHeaderFormatRow(!ReportTools.StringIsNullOrEmptySpaces(textBoxFWValue.Text), new ARControl[] { this.lblFW, this.textBoxFWValue }),                
                new GroupHeaderFormatRow(!ReportTools.StringIsNullOrEmptySpaces(lblDataLogDatesValue.Text), new ARControl[] { this.lblDataLogDates, this.lblDataLogDatesValue })                
            };
            // The adapter is anchored at lblSerial's location, the top-left row;
            // groupHeaderDetails has CanGrow set to false, so its height is handled here through
            // SizeToFit.
            GroupHeaderFormatAdapter formater = new GroupHeaderFormatAdapter(groupHeaderDetails, this.lblSerial.Location, rows);
            formater.SizeToFit();
        }

        private void groupFooterDetails_Format(object sender, EventArgs e)
        {
            // Gives the disabled box the same side color as the header and the count table.
            shapeDisabled.LineColor = _haInstrumentColor;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets all four border sides to None, so the control draws no border; the black colors
        /// only take effect if a style is later changed.
        /// </summary>
        private static void SetPlainBorder(ARControl control)
        {
            control.Border.BottomColor = System.Drawing.Color.Black;
            control.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            control.Border.LeftColor = System.Drawing.Color.Black;
            control.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            control.Border.RightColor = System.Drawing.Color.Black;
            control.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            control.Border.TopColor = System.Drawing.Color.Black;
            control.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
        }

        /// <summary>
        /// A null dataField leaves the label unbound, so it prints its static Text. A non-null one
        /// binds the label to that field, and the empty Text is then filled from the data.
        /// </summary>
        private static void SetupLabel(DataDynamics.ActiveReports.Label label, string name, string dataField, string text, string style, float left, float top, float width, float height)
        {
            // The border is cleared first so every label starts borderless before its geometry and
            // style are applied.
            SetPlainBorder(label);
            if (dataField != null)
            {
                label.DataField = dataField;
            }
            label.Height = height;
            // HyperLink is cleared so no label in the panel acts as a link.
            label.HyperLink = null;
            label.Left = left;
            label.Name = name;
            label.Style = style;
            label.Text = text;
            label.Top = top;
            label.Width = width;
        }

        /// <summary>
        /// Single-row overload: the height is RowHeight (0.16 in). The other overload exists for
        /// lblDisabled, which uses 0.2 in.
        /// </summary>
        private static void SetupLabel(DataDynamics.ActiveReports.Label label, string name, string dataField, string text, string style, float left, float top, float width)
        {
            SetupLabel(label, name, dataField, text, style, left, top, width, RowHeight);
        }

        /// <summary>
        /// Shapes are always placed at the section origin (0,0), acting as the box behind that
        /// section's labels; width and height are sized to the section.
        /// </summary>
        private static void SetupShape(DataDynamics.ActiveReports.Shape shape, string name, float width, float height, float roundingRadius)
        {
            SetPlainBorder(shape);
            shape.Height = height;
            shape.Left = 0f;
            shape.Name = name;
            // Radii passed in are 7 for the count table, 9.999999 for the serial box and 60 for
            // the disabled box.
            shape.RoundingRadius = roundingRadius;
            shape.Top = 0f;
            shape.Width = width;
        }

        /// <summary>
        /// Creates every control and calls BeginInit on the listed controls and on the report
        /// before setting properties, then calls EndInit in the same order at the end. Captions sit
        /// near 0.05 in and values at 2 in with a 1 in width, on rows about 0.1875 in apart.
        /// Sections are added as header, detail header, detail, disabled footer and an empty
        /// zero-height footer. PrintWidth is 3.7 in on a letter-size page. textBoxFWValue is set up
        /// by hand because SetupLabel accepts only Label controls.
        /// </summary>
        private void InitializeComponent()
        {
            shapeFunctions = new DataDynamics.ActiveReports.Shape();
            lblFunction = new DataDynamics.ActiveReports.Label();
            lblCount = new DataDynamics.ActiveReports.Label();
            lblProgrammingValue = new DataDynamics.ActiveReports.Label();
            lblProgramming = new DataDynamics.ActiveReports.Label();
            lblStartProgrammingValue = new DataDynamics.ActiveReports.Label();
            lblStartProgramming = new DataDynamics.ActiveReports.Label();
            lblSaveProgrammingValue = new DataDynamics.ActiveReports.Label();
            lblSaveProgramming = new DataDynamics.ActiveReports.Label();
            lblEndDataValue = new DataDynamics.ActiveReports.Label();
            lblDiscardChanges = new DataDynamics.ActiveReports.Label();
            lblDiscardChangesValue = new DataDynamics.ActiveReports.Label();
            lblEndData = new DataDynamics.ActiveReports.Label();
            lblDecreaseOutputValue = new DataDynamics.ActiveReports.Label();
            lblOutputValue = new DataDynamics.ActiveReports.Label();
            lblIncreaseOutput = new DataDynamics.ActiveReports.Label();
            lblIncreaseOutputValue = new DataDynamics.ActiveReports.Label();
            lblDecreaseOutput = new DataDynamics.ActiveReports.Label();
            lblOutput = new DataDynamics.ActiveReports.Label();
            lblGainDecreaseValue = new DataDynamics.ActiveReports.Label();
            lblGainValue = new DataDynamics.ActiveReports.Label();
            lblGainIncrease = new DataDynamics.ActiveReports.Label();
            lblGainIncreaseValue = new DataDynamics.ActiveReports.Label();
            lblGainDecrease = new DataDynamics.ActiveReports.Label();
            lblGain = new DataDynamics.ActiveReports.Label();
            lblHighFrequencyIncreaseValue = new DataDynamics.ActiveReports.Label();
            lblLowFrequencyDecrease = new DataDynamics.ActiveReports.Label();
            lblLowFrequencyIncreaseValue = new DataDynamics.ActiveReports.Label();
            lblLowFrequencyDecreaseValue = new DataDynamics.ActiveReports.Label();
            lblHighFrequencyDecreaseValue = new DataDynamics.ActiveReports.Label();
            lblLowFrequencyValue = new DataDynamics.ActiveReports.Label();
            lblHighFrequencyDecrease = new DataDynamics.ActiveReports.Label();
            lblHighFrequency = new DataDynamics.ActiveReports.Label();
            lblLowFrequency = new DataDynamics.ActiveReports.Label();
            lblHighFrequencyIncrease = new DataDynamics.ActiveReports.Label();
            lblHighFrequencyValue = new DataDynamics.ActiveReports.Label();
            lblLowFrequencyIncrease = new DataDynamics.ActiveReports.Label();
            lblOcclusionDecrease = new DataDynamics.ActiveReports.Label();
            lblOcclusionValue = new DataDynamics.ActiveReports.Label();
            lblOcclusionIncrease = new DataDynamics.ActiveReports.Label();
            lblOcclusionDecreaseValue = new DataDynamics.ActiveReports.Label();
            lblOcclusionIncreaseValue = new DataDynamics.ActiveReports.Label();
            lblOcclusion = new DataDynamics.ActiveReports.Label();
            lblFeatures = new DataDynamics.ActiveReports.Label();
            lblFeaturesValue = new DataDynamics.ActiveReports.Label();
            lblSelfCheck = new DataDynamics.ActiveReports.Label();
            lblSelfCheckValue = new DataDynamics.ActiveReports.Label();
            groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            lblModel = new DataDynamics.ActiveReports.Label();
            lblHAInstrumentID = new DataDynamics.ActiveReports.Label();
            groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            groupHeaderDetails = new DataDynamics.ActiveReports.GroupHeader();
            lblSerial = new DataDynamics.ActiveReports.Label();
            shapeSerial = new DataDynamics.ActiveReports.Shape();
            lblSerialValue = new DataDynamics.ActiveReports.Label();
            lblDataLogDates = new DataDynamics.ActiveReports.Label();
            lblDataLogDatesValue = new DataDynamics.ActiveReports.Label();
            lblFW = new DataDynamics.ActiveReports.Label();
            textBoxFWValue = new DataDynamics.ActiveReports.TextBox();
            groupFooterDetails = new DataDynamics.ActiveReports.GroupFooter();
            shapeDisabled = new DataDynamics.ActiveReports.Shape();
            lblDisabled = new DataDynamics.ActiveReports.Label();

            System.ComponentModel.ISupportInitialize[] initializedControls = new System.ComponentModel.ISupportInitialize[]
            {
                lblFunction, lblCount, lblProgrammingValue, lblProgramming, lblStartProgrammingValue, lblStartProgramming,
                lblSaveProgrammingValue, lblSaveProgramming, lblEndDataValue, lblDiscardChanges, lblDiscardChangesValue, lblEndData,
                lblDecreaseOutputValue, lblOutputValue, lblIncreaseOutput, lblIncreaseOutputValue, lblDecreaseOutput, lblOutput,
                lblGainDecreaseValue, lblGainValue, lblGainIncrease, lblGainIncreaseValue, lblGainDecrease, lblGain,
                lblHighFrequencyIncreaseValue, lblLowFrequencyDecrease, lblLowFrequencyIncreaseValue, lblLowFrequencyDecreaseValue,
                lblHighFrequencyDecreaseValue, lblLowFrequencyValue, lblHighFrequencyDecrease, lblHighFrequency, lblLowFrequency,
                lblHighFrequencyIncrease, lblHighFrequencyValue, lblLowFrequencyIncrease, lblOcclusionDecrease, lblOcclusionValue,
                lblOcclusionIncrease, lblOcclusionDecreaseValue, lblOcclusionIncreaseValue, lblOcclusion, lblFeatures, lblFeaturesValue,
                lblSelfCheck, lblSelfCheckValue, lblModel, lblHAInstrumentID, lblSerial, lblSerialValue, lblDataLogDates,
                lblDataLogDatesValue, lblFW, textBoxFWValue, lblDisabled
            };
            foreach (System.ComponentModel.ISupportInitialize control in initializedControls)
            {
                control.BeginInit();
            }
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();

            // detail section
            detail.ColumnSpacing = 0f;
            detail.Controls.AddRange(new ARControl[]
            {
                shapeFunctions, lblFunction, lblCount, lblProgrammingValue, lblProgramming, lblStartProgrammingValue, lblStartProgramming,
                lblSaveProgrammingValue, lblSaveProgramming, lblEndDataValue, lblDiscardChanges, lblDiscardChangesValue, lblEndData,
                lblDecreaseOutputValue, lblOutputValue, lblIncreaseOutput, lblIncreaseOutputValue, lblDecreaseOutput, lblOutput,
                lblGainDecreaseValue, lblGainValue, lblGainIncrease, lblGainIncreaseValue, lblGainDecrease, lblGain,
                lblHighFrequencyIncreaseValue, lblLowFrequencyDecrease, lblLowFrequencyIncreaseValue, lblLowFrequencyDecreaseValue,
                lblHighFrequencyDecreaseValue, lblLowFrequencyValue, lblHighFrequencyDecrease, lblHighFrequency, lblLowFrequency,
                lblHighFrequencyIncrease, lblHighFrequencyValue, lblLowFrequencyIncrease, lblOcclusionDecrease, lblOcclusionValue,
                lblOcclusionIncrease, lblOcclusionDecreaseValue, lblOcclusionIncreaseValue, lblOcclusion, lblFeatures, lblFeaturesValue,
                lblSelfCheck, lblSelfCheckValue
            });
            detail.Height = 4.291667f;
            detail.Name = "detail";
            detail.Format += new EventHandler(detail_Format);

            shapeFunctions.BackColor = System.Drawing.Color.WhiteSmoke;
            SetupShape(shapeFunctions, "shapeFunctions", 3.6875f, 4.28125f, 7f);
            shapeFunctions.LineWeight = 3f;
            shapeFunctions.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;

            SetupLabel(lblFunction, "lblFunction", null, "Function", StyleHeading, 0.05f, 0.05f, 1f);
            SetupLabel(lblCount, "lblCount", null, "Count", StyleHeadingCentered, 2f, 0.05f, 1f);
            SetupLabel(lblProgrammingValue, "lblProgrammingValue", "@programming", "", StyleValueBold, 2f, 0.3f, 1f);
            SetupLabel(lblProgramming, "lblProgramming", null, "Programming", StyleCaptionBold, 0.05f, 0.3f, 1.6f);
            SetupLabel(lblStartProgrammingValue, "lblStartProgrammingValue", "@startProgramming", "", StyleValueNormal, 2f, 0.5f, 1f);
            SetupLabel(lblStartProgramming, "lblStartProgramming", null, "Start Programming", StyleCaptionNormal, 0.05f, 0.5f, 1.6f);
            SetupLabel(lblSaveProgrammingValue, "lblSaveProgrammingValue", "@saveProgramming", "", StyleValueNormal, 2f, 0.6875f, 1f);
            SetupLabel(lblSaveProgramming, "lblSaveProgramming", null, "Save Programming", StyleCaptionNormal, 0.05f, 0.6875f, 1.6f);
            SetupLabel(lblEndDataValue, "lblEndDataValue", "@endData", "", StyleValueNormal, 2f, 0.875f, 1f);
            SetupLabel(lblDiscardChanges, "lblDiscardChanges", null, "Discard Changes", StyleCaptionNormal, 0.05f, 1.0625f, 1.6f);
            SetupLabel(lblDiscardChangesValue, "lblDiscardChangesValue", "@discardChanges", "", StyleValueNormal, 2f, 1.0625f, 1f);
            SetupLabel(lblEndData, "lblEndData", null, "End Data", StyleCaptionNormal, 0.05f, 0.875f, 1.6f);
            SetupLabel(lblDecreaseOutputValue, "lblDecreaseOutputValue", "@decreaseOutput", "", StyleValueNormal, 2f, 1.65625f, 1f);
            SetupLabel(lblOutputValue, "lblOutputValue", "@output", "", StyleValueBold, 2f, 1.28125f, 1f);
            SetupLabel(lblIncreaseOutput, "lblIncreaseOutput", null, "Increase Output", StyleCaptionNormal, 0.0625f, 1.46875f, 1.6f);
            SetupLabel(lblIncreaseOutputValue, "lblIncreaseOutputValue", "@increaseOutput", "", StyleValueNormal, 2f, 1.46875f, 1f);
            SetupLabel(lblDecreaseOutput, "lblDecreaseOutput", null, "Decrease Output", StyleCaptionNormal, 0.0625f, 1.65625f, 1.6f);
            SetupLabel(lblOutput, "lblOutput", null, "Output", StyleCaptionBold, 0.0625f, 1.28125f, 1.6f);
            SetupLabel(lblGainDecreaseValue, "lblGainDecreaseValue", "@gainDecrease", "", StyleValueNormal, 2f, 2.25f, 1f);
            SetupLabel(lblGainValue, "lblGainValue", "@gain", "", StyleValueBold, 2f, 1.875f, 1f);
            SetupLabel(lblGainIncrease, "lblGainIncrease", null, "Gain Increase", StyleCaptionNormal, 0.0625f, 2.0625f, 1.6f);
            SetupLabel(lblGainIncreaseValue, "lblGainIncreaseValue", "@gainIncrease", "", StyleValueNormal, 2f, 2.0625f, 1f);
            SetupLabel(lblGainDecrease, "lblGainDecrease", null, "Gain Decrease", StyleCaptionNormal, 0.0625f, 2.25f, 1.6f);
            SetupLabel(lblGain, "lblGain", null, "Gain", StyleCaptionBold, 0.0625f, 1.875f, 1.6f);
            SetupLabel(lblHighFrequencyIncreaseValue, "lblHighFrequencyIncreaseValue", "@highFrequencyIncrease", "", StyleValueNormal, 2f, 3.25f, 1f);
            SetupLabel(lblLowFrequencyDecrease, "lblLowFrequencyDecrease", null, "Low Frequency Decrease", StyleCaptionNormal, 0.0625f, 2.84375f, 1.6f);
            SetupLabel(lblLowFrequencyIncreaseValue, "lblLowFrequencyIncreaseValue", "@lowFrequencyIncrease", "", StyleValueNormal, 2f, 2.65625f, 1f);
            SetupLabel(lblLowFrequencyDecreaseValue, "lblLowFrequencyDecreaseValue", "@lowFrequencyDecrease", "", StyleValueNormal, 2f, 2.84375f, 1f);
            SetupLabel(lblHighFrequencyDecreaseValue, "lblHighFrequencyDecreaseValue", "@highFrequencyDecrease", "", StyleValueNormal, 2f, 3.4375f, 1f);
            SetupLabel(lblLowFrequencyValue, "lblLowFrequencyValue", "@lowFrequency", "", StyleValueBold, 2f, 2.46875f, 1f);
            SetupLabel(lblHighFrequencyDecrease, "lblHighFrequencyDecrease", null, "lHigh Frequency Decrease", StyleCaptionNormal, 0.0625f, 3.4375f, 1.6f);
            SetupLabel(lblHighFrequency, "lblHighFrequency", null, "High Frequency", StyleCaptionBold, 0.0625f, 3.0625f, 1.6f);
            SetupLabel(lblLowFrequency, "lblLowFrequency", null, "Low Frequency", StyleCaptionBold, 0.0625f, 2.46875f, 1.6f);
            SetupLabel(lblHighFrequencyIncrease, "lblHighFrequencyIncrease", null, "High Frequency Increase", StyleCaptionNormal, 0.0625f, 3.25f, 1.6f);
            SetupLabel(lblHighFrequencyValue, "lblHighFrequencyValue", "@high", "", StyleValueBold, 2f, 3.0625f, 1f);
            SetupLabel(lblLowFrequencyIncrease, "lblLowFrequencyIncrease", null, "Low Frequency Increase", StyleCaptionNormal, 0.0625f, 2.65625f, 1.6f);
            SetupLabel(lblOcclusionDecrease, "lblOcclusionDecrease", null, "Occlusion Decrease", StyleCaptionNormal, 0.0625f, 4.03125f, 1.6f);
            SetupLabel(lblOcclusionValue, "lblOcclusionValue", "@occlusion", "", StyleValueBold, 2f, 3.65625f, 1f);
            SetupLabel(lblOcclusionIncrease, "lblOcclusionIncrease", null, "Occlusion Increase", StyleCaptionNormal, 0.0625f, 3.84375f, 1.6f);
            SetupLabel(lblOcclusionDecreaseValue, "lblOcclusionDecreaseValue", "@occlusionDecrease", "", StyleValueNormal, 2f, 4.03125f, 1f);
            SetupLabel(lblOcclusionIncreaseValue, "lblOcclusionIncreaseValue", "@occlusionIncrease", "", StyleValueNormal, 2f, 3.84375f, 1f);
            SetupLabel(lblOcclusion, "lblOcclusion", null, "Occlusion", StyleCaptionBold, 0.0625f, 3.65625f, 1.6f);
            SetupLabel(lblFeatures, "lblFeatures", null, "Features", StyleCaptionBold, 0.05f, 1.28125f, 1.6f);
            lblFeatures.Visible = false;
            SetupLabel(lblFeaturesValue, "lblFeaturesValue", "@feature", "", StyleValueBold, 2f, 1.28125f, 1f);
            lblFeaturesValue.Visible = false;
            SetupLabel(lblSelfCheck, "lblSelfCheck", null, "Self Check Diangostic", StyleCaptionNormal, 0.0625f, 1.46875f, 1.6f);
            lblSelfCheck.Visible = false;
            SetupLabel(lblSelfCheckValue, "lblSelfCheckValue", "@selfCheck", "", StyleValueNormal, 2f, 1.4725f, 1f);
            lblSelfCheckValue.Visible = false;

            // group header with instrument side and model
            groupHeader.Controls.AddRange(new ARControl[] { lblModel, lblHAInstrumentID });
            groupHeader.Height = 0.4f;
            groupHeader.Name = "groupHeader";
            groupHeader.Format += new EventHandler(groupHeader_Format);
            SetupLabel(lblModel, "lblModel", "@haInstrumentModel", "", StyleValueBold, 0.05f, 0.22f, 3.6f);
            SetupLabel(lblHAInstrumentID, "lblHAInstrumentID", null, "", StyleInstrumentID, 0.05f, 0.02f, 3.6f);

            groupFooter.Height = 0f;
            groupFooter.Name = "groupFooter";

            // group header with serial number, firmware and dates
            groupHeaderDetails.CanGrow = false;
            groupHeaderDetails.Controls.AddRange(new ARControl[] { lblSerial, shapeSerial, lblSerialValue, lblDataLogDates, lblDataLogDatesValue, lblFW, textBoxFWValue });
            groupHeaderDetails.Height = 0.625f;
            groupHeaderDetails.Name = "groupHeaderDetails";
            groupHeaderDetails.Format += new EventHandler(groupHeaderDetails_Format);
            SetupLabel(lblSerial, "lblSerial", null, "Serial #:", StyleCaptionBold, 0.04f, 0.02f, 1.6f);
            SetupShape(shapeSerial, "shapeSerial", 3.68f, 0.6f, 9.999999f);
            SetupLabel(lblSerialValue, "lblSerialValue", "@haInstrumentSerialNumber", "", StyleValueRight, 1.65f, 0.02f, 2f);
            SetupLabel(lblDataLogDates, "lblDataLogDates", null, "Data log dates:", StyleCaptionBold, 0.04f, 0.41f, 1.6f);
            SetupLabel(lblDataLogDatesValue, "lblDataLogDatesValue", "@dates", "", StyleValueRight, 1.65f, 0.41f, 2f);
            SetupLabel(lblFW, "lblFW", null, "FW:", StyleCaptionBold, 0.04f, 0.21f, 1.6f);

            SetPlainBorder(textBoxFWValue);
            textBoxFWValue.DataField = "@haInstrumentFirmwareVersion";
            textBoxFWValue.Height = RowHeight;
            textBoxFWValue.Left = 1.65f;
            textBoxFWValue.MultiLine = false;
            textBoxFWValue.Name = "textBoxFWValue";
            textBoxFWValue.Style = StyleValueRight;
            textBoxFWValue.Text = null;
            textBoxFWValue.Top = 0.21f;
            textBoxFWValue.Width = 2f;

            // group footer shown when remote programming is disabled
            groupFooterDetails.Controls.AddRange(new ARControl[] { shapeDisabled, lblDisabled });
            groupFooterDetails.Height = 0.35f;
            groupFooterDetails.Name = "groupFooterDetails";
            groupFooterDetails.Format += new EventHandler(groupFooterDetails_Format);

            shapeDisabled.BackColor = System.Drawing.Color.WhiteSmoke;
            SetupShape(shapeDisabled, "shapeDisabled", 3.7f, 0.35f, 60f);
            shapeDisabled.LineWeight = 3f;
            shapeDisabled.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;

            SetupLabel(lblDisabled, "lblDisabled", null, "Disabled", StyleHeading, 0.1f, 0.07f, 1f, 0.2f);

            // report settings
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11f;
            this.PageSettings.PaperWidth = 8.5f;
            this.PrintWidth = 3.7f;
            this.Sections.Add(groupHeader);
            this.Sections.Add(groupHeaderDetails);
            this.Sections.Add(detail);
            this.Sections.Add(groupFooterDetails);
            this.Sections.Add(groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));

            foreach (System.ComponentModel.ISupportInitialize control in initializedControls)
            {
                control.EndInit();
            }
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
    }
}
