/*
 * Renders an indicator table for one side: a group header holds a title band and column captions,
 * then each detail row shows the record's @type, @level, @presentation and @state fields. The
 * constructor stores the side and then translates the captions through Localize. When the report
 * starts, the title band takes the side's colour. A zero-height inner group keyed on @uniqueID
 * sits between header and detail. Vertical lines at x 1.35, 2.2 and 3.8 in both header and detail
 * keep the column dividers aligned.
 */
using System;
using System.Reflection;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

using System.Drawing;
using System.ComponentModel;

using InspireStringEnums;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    [Obfuscation(Exclude = true)]
    internal class FittingIndicatorsSubReport : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Set once in the constructor and read only at ReportStart to choose the title band
        /// colour.
        /// </summary>
        private Side _side;

        private Container components;
        private Shape shape3;
        private TextBox txtLevel;
        private TextBox txtPresentation;
        private TextBox txtEnabled;
        private Line line4;
        private Line line5;
        private Line line6;
        private TextBox txtName;
        private GroupHeader groupHeader;
        private Shape Shape1;
        private Shape shape2;
        private Label lblType;
        private Label lblLevel;
        private Label lblPresentation;
        private Label lblEnabled;
        private Line line1;
        private Line line2;
        private Line line3;
        private GroupFooter groupFooter;
        private Label lblIndicators;
        private GroupHeader groupHeaderCounter;
        private GroupFooter groupFooterCounter;

        /// <summary>
        /// Private, so callers must use the constructor that takes a side; it builds every control
        /// that Localize later writes to.
        /// </summary>
        private FittingIndicatorsSubReport()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        internal FittingIndicatorsSubReport(Side side)
            : this()
        {
            _side = side;

            Localize(this);
        }

        public void Localize(ActiveReport target)
        {
            this.lblIndicators.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Indicators);
            this.lblType.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Type);
            this.lblLevel.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Level);
            this.lblPresentation.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Presentation);
            this.lblEnabled.Text = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorState);
        }

        /// <summary>
        /// ReportStart fires before any section is drawn, so the side colour replaces the red
        /// designer default on Shape1 in time.
        /// </summary>
        private void FittingIndicatorsSubReport_ReportStart(object sender, EventArgs e)
        {
            this.Shape1.BackColor = ReportTools.GetColorBySideID(_side);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FittingIndicatorsSubReport));
            this.shape3 = new Shape();
            this.txtLevel = new TextBox();
            this.txtPresentation = new TextBox();
            this.txtEnabled = new TextBox();
            this.line4 = new Line();
            this.line5 = new Line();
            this.line6 = new Line();
            this.txtName = new TextBox();
            this.groupHeader = new GroupHeader();
            this.shape2 = new Shape();
            this.Shape1 = new Shape();
            this.line1 = new Line();
            this.line2 = new Line();
            this.line3 = new Line();
            this.lblIndicators = new Label();
            this.lblEnabled = new Label();
            this.lblLevel = new Label();
            this.lblPresentation = new Label();
            this.lblType = new Label();
            this.groupFooter = new GroupFooter();
            this.groupHeaderCounter = new GroupHeader();
            this.groupFooterCounter = new GroupFooter();
            ((ISupportInitialize)this.txtLevel).BeginInit();
            ((ISupportInitialize)this.txtPresentation).BeginInit();
            ((ISupportInitialize)this.txtEnabled).BeginInit();
            ((ISupportInitialize)this.txtName).BeginInit();
            ((ISupportInitialize)this.lblIndicators).BeginInit();
            ((ISupportInitialize)this.lblEnabled).BeginInit();
            ((ISupportInitialize)this.lblLevel).BeginInit();
            ((ISupportInitialize)this.lblPresentation).BeginInit();
            ((ISupportInitialize)this.lblType).BeginInit();
            //
            // detail
            //
            this.detail.CanShrink = true;
            this.detail.Controls.AddRange(new ARControl[] {
                this.shape3,
                this.txtLevel,
                this.txtPresentation,
                this.txtEnabled,
                this.line4,
                this.line5,
                this.line6,
                this.txtName});
            this.detail.Height = 0.125f;
            this.detail.KeepTogether = true;
            this.detail.Name = "detail";
            //
            // shape3
            //
            this.shape3.Location = (PointF)resources.GetObject("shape3.Location");
            this.shape3.Name = "shape3";
            this.shape3.Size = new SizeF(4.4f, 0.13f);
            //
            // txtLevel
            //
            this.txtLevel.Alignment = TextAlignment.Right;
            this.txtLevel.CanGrow = false;
            this.txtLevel.DataField = "@level";
            this.txtLevel.DistinctField = null;
            this.txtLevel.Font = new Font("Arial", 6f);
            this.txtLevel.Location = (PointF)resources.GetObject("txtLevel.Location");
            this.txtLevel.MultiLine = false;
            this.txtLevel.Name = "txtLevel";
            this.txtLevel.OutputFormat = null;
            this.txtLevel.Size = new SizeF(0.85f, 0.13f);
            this.txtLevel.Text = null;
            this.txtLevel.VerticalAlignment = VerticalTextAlignment.Middle;
            this.txtLevel.WordWrap = false;
            //
            // txtPresentation
            //
            this.txtPresentation.CanGrow = false;
            this.txtPresentation.DataField = "@presentation";
            this.txtPresentation.DistinctField = null;
            this.txtPresentation.Font = new Font("Arial", 6f);
            this.txtPresentation.Location = (PointF)resources.GetObject("txtPresentation.Location");
            this.txtPresentation.MultiLine = false;
            this.txtPresentation.Name = "txtPresentation";
            this.txtPresentation.OutputFormat = null;
            this.txtPresentation.Size = new SizeF(1.5f, 0.13f);
            this.txtPresentation.Text = null;
            this.txtPresentation.WordWrap = false;
            //
            // txtEnabled
            //
            this.txtEnabled.Alignment = TextAlignment.Right;
            this.txtEnabled.CanGrow = false;
            this.txtEnabled.DataField = "@state";
            this.txtEnabled.DistinctField = null;
            this.txtEnabled.Font = new Font("Arial", 6f);
            this.txtEnabled.Location = (PointF)resources.GetObject("txtEnabled.Location");
            this.txtEnabled.MultiLine = false;
            this.txtEnabled.Name = "txtEnabled";
            this.txtEnabled.OutputFormat = null;
            this.txtEnabled.Size = new SizeF(0.5f, 0.125f);
            this.txtEnabled.Text = null;
            this.txtEnabled.VerticalAlignment = VerticalTextAlignment.Middle;
            this.txtEnabled.WordWrap = false;
            //
            // line4
            //
            this.line4.LineWeight = 1f;
            this.line4.Name = "line4";
            this.line4.X1 = 1.35f;
            this.line4.X2 = 1.35f;
            this.line4.Y1 = 0.13f;
            this.line4.Y2 = 0f;
            //
            // line5
            //
            this.line5.LineWeight = 1f;
            this.line5.Name = "line5";
            this.line5.X1 = 2.2f;
            this.line5.X2 = 2.2f;
            this.line5.Y1 = 0.13f;
            this.line5.Y2 = 0f;
            //
            // line6
            //
            this.line6.LineWeight = 1f;
            this.line6.Name = "line6";
            this.line6.X1 = 3.8f;
            this.line6.X2 = 3.8f;
            this.line6.Y1 = 0.13f;
            this.line6.Y2 = 0f;
            //
            // txtName
            //
            this.txtName.CanGrow = false;
            this.txtName.DataField = "@type";
            this.txtName.DistinctField = null;
            this.txtName.Font = new Font("Arial", 6f);
            this.txtName.Location = (PointF)resources.GetObject("txtName.Location");
            this.txtName.MultiLine = false;
            this.txtName.Name = "txtName";
            this.txtName.OutputFormat = null;
            this.txtName.Size = new SizeF(1.3f, 0.13f);
            this.txtName.Text = null;
            this.txtName.WordWrap = false;
            //
            // groupHeader
            //
            this.groupHeader.CanGrow = false;
            this.groupHeader.Controls.AddRange(new ARControl[] {
                this.shape2,
                this.Shape1,
                this.line1,
                this.line2,
                this.line3,
                this.lblIndicators,
                this.lblEnabled,
                this.lblLevel,
                this.lblPresentation,
                this.lblType});
            this.groupHeader.Height = 0.38f;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            //
            // shape2
            //
            this.shape2.BackColor = Color.FromArgb(211, 211, 211);
            this.shape2.Location = (PointF)resources.GetObject("shape2.Location");
            this.shape2.Name = "shape2";
            this.shape2.Size = new SizeF(4.4f, 0.13f);
            //
            // Shape1
            //
            this.Shape1.BackColor = Color.FromArgb(255, 0, 0);
            this.Shape1.LineColor = Color.Transparent;
            this.Shape1.LineWeight = 0f;
            this.Shape1.Location = (PointF)resources.GetObject("Shape1.Location");
            this.Shape1.Name = "Shape1";
            this.Shape1.Size = new SizeF(4.4f, 0.25f);
            //
            // line1
            //
            this.line1.LineWeight = 1f;
            this.line1.Name = "line1";
            this.line1.X1 = 1.35f;
            this.line1.X2 = 1.35f;
            this.line1.Y1 = 0.25f;
            this.line1.Y2 = 0.3799999f;
            //
            // line2
            //
            this.line2.LineWeight = 1f;
            this.line2.Name = "line2";
            this.line2.X1 = 2.2f;
            this.line2.X2 = 2.2f;
            this.line2.Y1 = 0.2520834f;
            this.line2.Y2 = 0.3820833f;
            //
            // line3
            //
            this.line3.LineWeight = 1f;
            this.line3.Name = "line3";
            this.line3.X1 = 3.8f;
            this.line3.X2 = 3.8f;
            this.line3.Y1 = 0.2520834f;
            this.line3.Y2 = 0.3820833f;
            //
            // lblIndicators
            //
            this.lblIndicators.Font = new Font("Arial", 12f, FontStyle.Bold);
            this.lblIndicators.ForeColor = Color.White;
            this.lblIndicators.HyperLink = null;
            this.lblIndicators.Location = (PointF)resources.GetObject("lblIndicators.Location");
            this.lblIndicators.Name = "lblIndicators";
            this.lblIndicators.Size = new SizeF(4.35f, 0.19f);
            this.lblIndicators.Text = "Indicators";
            this.lblIndicators.VerticalAlignment = VerticalTextAlignment.Middle;
            this.lblIndicators.WordWrap = false;
            //
            // lblEnabled
            //
            this.lblEnabled.Alignment = TextAlignment.Right;
            this.lblEnabled.Font = new Font("Arial", 6f);
            this.lblEnabled.HyperLink = null;
            this.lblEnabled.Location = (PointF)resources.GetObject("lblEnabled.Location");
            this.lblEnabled.MultiLine = false;
            this.lblEnabled.Name = "lblEnabled";
            this.lblEnabled.Size = new SizeF(0.5f, 0.125f);
            this.lblEnabled.Text = "On / Off";
            this.lblEnabled.VerticalAlignment = VerticalTextAlignment.Middle;
            this.lblEnabled.WordWrap = false;
            //
            // lblLevel
            //
            this.lblLevel.Alignment = TextAlignment.Right;
            this.lblLevel.Font = new Font("Arial", 6f);
            this.lblLevel.HyperLink = null;
            this.lblLevel.Location = (PointF)resources.GetObject("lblLevel.Location");
            this.lblLevel.MultiLine = false;
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new SizeF(0.85f, 0.13f);
            this.lblLevel.Text = "Level";
            this.lblLevel.VerticalAlignment = VerticalTextAlignment.Middle;
            this.lblLevel.WordWrap = false;
            //
            // lblPresentation
            //
            this.lblPresentation.Font = new Font("Arial", 6f);
            this.lblPresentation.HyperLink = null;
            this.lblPresentation.Location = (PointF)resources.GetObject("lblPresentation.Location");
            this.lblPresentation.MultiLine = false;
            this.lblPresentation.Name = "lblPresentation";
            this.lblPresentation.Size = new SizeF(1.5f, 0.13f);
            this.lblPresentation.Text = "Presentation";
            this.lblPresentation.WordWrap = false;
            //
            // lblType
            //
            this.lblType.Font = new Font("Arial", 6f);
            this.lblType.HyperLink = null;
            this.lblType.Location = (PointF)resources.GetObject("lblType.Location");
            this.lblType.MultiLine = false;
            this.lblType.Name = "lblType";
            this.lblType.Size = new SizeF(1.3f, 0.13f);
            this.lblType.Text = "Type";
            this.lblType.WordWrap = false;
            //
            // groupFooter
            //
            this.groupFooter.CanGrow = false;
            this.groupFooter.Height = 0f;
            this.groupFooter.Name = "groupFooter";
            this.groupFooter.Visible = false;
            //
            // groupHeaderCounter
            //
            this.groupHeaderCounter.CanGrow = false;
            this.groupHeaderCounter.DataField = "@uniqueID";
            this.groupHeaderCounter.Height = 0f;
            this.groupHeaderCounter.KeepTogether = true;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            //
            // groupFooterCounter
            //
            this.groupFooterCounter.CanGrow = false;
            this.groupFooterCounter.Height = 0f;
            this.groupFooterCounter.KeepTogether = true;
            this.groupFooterCounter.Name = "groupFooterCounter";
            this.groupFooterCounter.Visible = false;
            //
            // FittingIndicatorsSubReport
            //
            this.PageSettings.PaperHeight = 11f;
            this.PageSettings.PaperWidth = 8.5f;
            this.PrintWidth = 4.4f;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            this.ReportStart += new EventHandler(this.FittingIndicatorsSubReport_ReportStart);
            ((ISupportInitialize)this.txtLevel).EndInit();
            ((ISupportInitialize)this.txtPresentation).EndInit();
            ((ISupportInitialize)this.txtEnabled).EndInit();
            ((ISupportInitialize)this.txtName).EndInit();
            ((ISupportInitialize)this.lblIndicators).EndInit();
            ((ISupportInitialize)this.lblEnabled).EndInit();
            ((ISupportInitialize)this.lblLevel).EndInit();
            ((ISupportInitialize)this.lblPresentation).EndInit();
            ((ISupportInitialize)this.lblType).EndInit();
        }
    }
}
