/*
 * Prints one 0.26-inch report row of per-frequency band values. A name column is bound to the
 * record's name attribute, and eight value columns are each bound by XPath to the gainInfo element
 * whose ID is one frequency from 200 to 6000. Header labels for the frequencies sit in a 0.13-inch
 * strip, and vertical lines divide the columns. The constructor builds the controls first, then
 * Localize swaps the header texts for translated strings.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
    /// <summary>
    ///		Summary description for Fitting8BandSubReport.
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude=true)]
    internal class Fitting8BandSubReport : AutoSizingActiveReport, ILocalize {
        private Container components;
        private Shape shape1;
        private Shape shape2;
        private Label lbl200;
        private Label lbl500;
        private Label lbl1000;
        private Label lbl1500;
        private Label lbl2000;
        private Label lbl3000;
        private Label lbl4000;
        private Label lbl6000;
        private Label lblBandAdjust;
        /// <summary>
        /// Vertical dividers run from y 0 to 0.26 at x = 1.5 + 0.75k for k = 0 to 7. For example,
        /// line3 is at 1.5 + 1.5 = 3.0, so each value column is 0.75 wide and the last one ends at
        /// the 7.5 print width.
        /// </summary>
        private Line line1;
        private Line line2;
        private Line line3;
        private Line line4;
        private Line line5;
        private Line line6;
        private Line line7;
        private Line line8;
        /// <summary>
        /// Each box shows the Value attribute of the gainInfo whose ID matches the frequency label
        /// above it; an absent element leaves the cell blank.
        /// </summary>
        private TextBox txtBand0;
        private TextBox txtBand1;
        private TextBox txtBand2;
        private TextBox txtBand3;
        private TextBox txtBand4;
        private TextBox txtBand5;
        private TextBox txtBand6;
        private TextBox txtBand7;
        private TextBox txtBand;

        /// <summary>
        /// Localize writes to labels that InitializeComponent creates, so swapping these calls
        /// would dereference null fields.
        /// </summary>
        internal Fitting8BandSubReport() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Localization for ActiveReport Localizing: needed User Control 
            //         ***** DO NOT MODIFY *****
            //
            Localize(this);
        }

        /// <summary>
        /// Only the header texts change here; the bound band values are untouched.
        /// </summary>
        public void Localize(ActiveReport target) {
            lblBandAdjust.Text = AudiologyTranslator.GetString(AudiologyStringKeys.AdvancedStub_Bands);
            lbl200.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band200);
            lbl500.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band500);
            lbl1000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band1K);
            lbl1500.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band1_5K);
            lbl2000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band2K);
            lbl3000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band3K);
            lbl4000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band4K);
            lbl6000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Band6K);
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region ActiveReports Designer generated code
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Fitting8BandSubReport));
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.lbl200 = new DataDynamics.ActiveReports.Label();
            this.lbl500 = new DataDynamics.ActiveReports.Label();
            this.lbl1000 = new DataDynamics.ActiveReports.Label();
            this.lbl1500 = new DataDynamics.ActiveReports.Label();
            this.lbl2000 = new DataDynamics.ActiveReports.Label();
            this.lbl3000 = new DataDynamics.ActiveReports.Label();
            this.lbl4000 = new DataDynamics.ActiveReports.Label();
            this.lbl6000 = new DataDynamics.ActiveReports.Label();
            this.lblBandAdjust = new DataDynamics.ActiveReports.Label();
            this.line1 = new DataDynamics.ActiveReports.Line();
            this.line2 = new DataDynamics.ActiveReports.Line();
            this.line3 = new DataDynamics.ActiveReports.Line();
            this.line4 = new DataDynamics.ActiveReports.Line();
            this.line5 = new DataDynamics.ActiveReports.Line();
            this.line6 = new DataDynamics.ActiveReports.Line();
            this.line7 = new DataDynamics.ActiveReports.Line();
            this.line8 = new DataDynamics.ActiveReports.Line();
            this.txtBand0 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand1 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand2 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand3 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand4 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand5 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand6 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand7 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand = new DataDynamics.ActiveReports.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.lbl200)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBandAdjust)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand)).BeginInit();
            // 
            // detail
            // 
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape1,
            this.shape2,
            this.lbl200,
            this.lbl500,
            this.lbl1000,
            this.lbl1500,
            this.lbl2000,
            this.lbl3000,
            this.lbl4000,
            this.lbl6000,
            this.lblBandAdjust,
            this.line1,
            this.line2,
            this.line3,
            this.line4,
            this.line5,
            this.line6,
            this.line7,
            this.line8,
            this.txtBand0,
            this.txtBand1,
            this.txtBand2,
            this.txtBand3,
            this.txtBand4,
            this.txtBand5,
            this.txtBand6,
            this.txtBand7,
            this.txtBand});
            this.detail.Height = 0.26f;
            this.detail.Name = "detail";
            // 
            // shape1
            // 
            this.shape1.Location = ((System.Drawing.PointF)(resources.GetObject("shape1.Location")));
            this.shape1.Name = "shape1";
            this.shape1.Size = new System.Drawing.SizeF(7.5f, 0.26f);
            // 
            // shape2
            // 
            this.shape2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shape2.Location = ((System.Drawing.PointF)(resources.GetObject("shape2.Location")));
            this.shape2.Name = "shape2";
            this.shape2.Size = new System.Drawing.SizeF(7.5f, 0.13f);
            // 
            // lbl200
            // 
            this.lbl200.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl200.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl200.HyperLink = null;
            this.lbl200.Location = ((System.Drawing.PointF)(resources.GetObject("lbl200.Location")));
            this.lbl200.Name = "lbl200";
            this.lbl200.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl200.Text = "200";
            // 
            // lbl500
            // 
            this.lbl500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl500.HyperLink = null;
            this.lbl500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl500.Location")));
            this.lbl500.Name = "lbl500";
            this.lbl500.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl500.Text = "500";
            // 
            // lbl1000
            // 
            this.lbl1000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl1000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl1000.HyperLink = null;
            this.lbl1000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl1000.Location")));
            this.lbl1000.Name = "lbl1000";
            this.lbl1000.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl1000.Text = "1K";
            // 
            // lbl1500
            // 
            this.lbl1500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl1500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl1500.HyperLink = null;
            this.lbl1500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl1500.Location")));
            this.lbl1500.Name = "lbl1500";
            this.lbl1500.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl1500.Text = "1.5K";
            // 
            // lbl2000
            // 
            this.lbl2000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl2000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl2000.HyperLink = null;
            this.lbl2000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl2000.Location")));
            this.lbl2000.Name = "lbl2000";
            this.lbl2000.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl2000.Text = "2K";
            // 
            // lbl3000
            // 
            this.lbl3000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl3000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl3000.HyperLink = null;
            this.lbl3000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl3000.Location")));
            this.lbl3000.Name = "lbl3000";
            this.lbl3000.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl3000.Text = "3K";
            // 
            // lbl4000
            // 
            this.lbl4000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl4000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl4000.HyperLink = null;
            this.lbl4000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl4000.Location")));
            this.lbl4000.Name = "lbl4000";
            this.lbl4000.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl4000.Text = "4K";
            // 
            // lbl6000
            // 
            this.lbl6000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl6000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl6000.HyperLink = null;
            this.lbl6000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl6000.Location")));
            this.lbl6000.Name = "lbl6000";
            this.lbl6000.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.lbl6000.Text = "6K";
            // 
            // lblBandAdjust
            // 
            this.lblBandAdjust.Font = new System.Drawing.Font("Arial", 6F);
            this.lblBandAdjust.HyperLink = null;
            this.lblBandAdjust.Location = ((System.Drawing.PointF)(resources.GetObject("lblBandAdjust.Location")));
            this.lblBandAdjust.Name = "lblBandAdjust";
            this.lblBandAdjust.Size = new System.Drawing.SizeF(1.375f, 0.13f);
            this.lblBandAdjust.Text = "Band Adjust (Hz)";
            // 
            // line1
            // 
            this.line1.LineWeight = 1F;
            this.line1.Name = "line1";
            this.line1.X1 = 1.5F;
            this.line1.X2 = 1.5F;
            this.line1.Y1 = 0.26F;
            this.line1.Y2 = 0F;
            // 
            // line2
            // 
            this.line2.LineWeight = 1F;
            this.line2.Name = "line2";
            this.line2.X1 = 2.25F;
            this.line2.X2 = 2.25F;
            this.line2.Y1 = 0.26F;
            this.line2.Y2 = 0F;
            // 
            // line3
            // 
            this.line3.LineWeight = 1F;
            this.line3.Name = "line3";
            this.line3.X1 = 3F;
            this.line3.X2 = 3F;
            this.line3.Y1 = 0.26F;
            this.line3.Y2 = 0F;
            // 
            // line4
            // 
            this.line4.LineWeight = 1F;
            this.line4.Name = "line4";
            this.line4.X1 = 3.75F;
            this.line4.X2 = 3.75F;
            this.line4.Y1 = 0.26F;
            this.line4.Y2 = 0F;
            // 
            // line5
            // 
            this.line5.LineWeight = 1F;
            this.line5.Name = "line5";
            this.line5.X1 = 4.5F;
            this.line5.X2 = 4.5F;
            this.line5.Y1 = 0.26F;
            this.line5.Y2 = 0F;
            // 
            // line6
            // 
            this.line6.LineWeight = 1F;
            this.line6.Name = "line6";
            this.line6.X1 = 5.25F;
            this.line6.X2 = 5.25F;
            this.line6.Y1 = 0.26F;
            this.line6.Y2 = 0F;
            // 
            // line7
            // 
            this.line7.LineWeight = 1F;
            this.line7.Name = "line7";
            this.line7.X1 = 6F;
            this.line7.X2 = 6F;
            this.line7.Y1 = 0.26F;
            this.line7.Y2 = 0F;
            // 
            // line8
            // 
            this.line8.LineWeight = 1F;
            this.line8.Name = "line8";
            this.line8.X1 = 6.75F;
            this.line8.X2 = 6.75F;
            this.line8.Y1 = 0.26F;
            this.line8.Y2 = 0F;
            // 
            // txtBand0
            // 
            this.txtBand0.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand0.DataField = "ns:gainInfo[@ID = \"200\"]/@Value";
            this.txtBand0.DistinctField = null;
            this.txtBand0.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand0.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand0.Location")));
            this.txtBand0.Name = "txtBand0";
            this.txtBand0.OutputFormat = null;
            this.txtBand0.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand0.Text = null;
            // 
            // txtBand1
            // 
            this.txtBand1.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand1.DataField = "ns:gainInfo[@ID = \"500\"]/@Value";
            this.txtBand1.DistinctField = null;
            this.txtBand1.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand1.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand1.Location")));
            this.txtBand1.Name = "txtBand1";
            this.txtBand1.OutputFormat = null;
            this.txtBand1.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand1.Text = null;
            // 
            // txtBand2
            // 
            this.txtBand2.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand2.DataField = "ns:gainInfo[@ID = \"1000\"]/@Value";
            this.txtBand2.DistinctField = null;
            this.txtBand2.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand2.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand2.Location")));
            this.txtBand2.Name = "txtBand2";
            this.txtBand2.OutputFormat = null;
            this.txtBand2.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand2.Text = null;
            // 
            // txtBand3
            // 
            this.txtBand3.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand3.DataField = "ns:gainInfo[@ID = \"1500\"]/@Value";
            this.txtBand3.DistinctField = null;
            this.txtBand3.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand3.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand3.Location")));
            this.txtBand3.Name = "txtBand3";
            this.txtBand3.OutputFormat = null;
            this.txtBand3.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand3.Text = null;
            // 
            // txtBand4
            // 
            this.txtBand4.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand4.DataField = "ns:gainInfo[@ID = \"2000\"]/@Value";
            this.txtBand4.DistinctField = null;
            this.txtBand4.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand4.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand4.Location")));
            this.txtBand4.Name = "txtBand4";
            this.txtBand4.OutputFormat = null;
            this.txtBand4.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand4.Text = null;
            // 
            // txtBand5
            // 
            this.txtBand5.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand5.DataField = "ns:gainInfo[@ID = \"3000\"]/@Value";
            this.txtBand5.DistinctField = null;
            this.txtBand5.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand5.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand5.Location")));
            this.txtBand5.Name = "txtBand5";
            this.txtBand5.OutputFormat = null;
            this.txtBand5.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand5.Text = null;
            // 
            // txtBand6
            // 
            this.txtBand6.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand6.DataField = "ns:gainInfo[@ID = \"4000\"]/@Value";
            this.txtBand6.DistinctField = null;
            this.txtBand6.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand6.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand6.Location")));
            this.txtBand6.Name = "txtBand6";
            this.txtBand6.OutputFormat = null;
            this.txtBand6.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand6.Text = null;
            // 
            // txtBand7
            // 
            this.txtBand7.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand7.DataField = "ns:gainInfo[@ID = \"6000\"]/@Value";
            this.txtBand7.DistinctField = null;
            this.txtBand7.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand7.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand7.Location")));
            this.txtBand7.Name = "txtBand7";
            this.txtBand7.OutputFormat = null;
            this.txtBand7.Size = new System.Drawing.SizeF(0.75f, 0.13f);
            this.txtBand7.Text = null;
            // 
            // txtBand
            // 
            this.txtBand.DataField = "@name";
            this.txtBand.DistinctField = null;
            this.txtBand.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand.Location")));
            this.txtBand.Name = "txtBand";
            this.txtBand.OutputFormat = null;
            this.txtBand.Size = new System.Drawing.SizeF(1.375f, 0.13f);
            this.txtBand.Text = null;
            // 
            // Fitting8BandSubReport
            // 
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.detail);
            ((System.ComponentModel.ISupportInitialize)(this.lbl200)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblBandAdjust)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand)).EndInit();

        }
        #endregion
    }
}
