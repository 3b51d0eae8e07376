/*
 * Prints one row of twelve gain values, 200 Hz to 6 kHz, as a sub-report detail section that sits
 * beside light grey shapes. The constructor builds the controls and then replaces the built-in
 * header texts with translated strings. Each data record fills one row: txtBand shows the record's
 * @name, and each band box shows the Value attribute of the gainInfo child whose ID matches its
 * frequency. Vertical lines every 0.5 inch, from 1.5 to 7, split the row into columns.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    /// <summary>
    /// Summary description for Fitting12BandSubReport.
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true)]
    internal sealed class Fitting12BandSubReport : AutoSizingActiveReport, ILocalize
    {
        #region Fields (2) 

        /// <summary>
        /// Disposed only when it is non-null.
        /// </summary>
        private Container components;

        private DataDynamics.ActiveReports.Shape shape1,
            shape2;
        private DataDynamics.ActiveReports.Label lblBandAdjust;
        /// <summary>
        /// The number in each name is the column index from low to high frequency: txtBand0 reads
        /// ID 200 and txtBand11 reads ID 6000.
        /// </summary>
        private DataDynamics.ActiveReports.TextBox txtBand11;
        private DataDynamics.ActiveReports.TextBox txtBand10;
        private DataDynamics.ActiveReports.TextBox txtBand9;
        private DataDynamics.ActiveReports.TextBox txtBand8;
        private DataDynamics.ActiveReports.TextBox txtBand7;
        private DataDynamics.ActiveReports.TextBox txtBand6;
        private DataDynamics.ActiveReports.TextBox txtBand5;
        private DataDynamics.ActiveReports.TextBox txtBand4;
        /// <summary>
        /// Holds the 1500 Hz value, which is index 3 between txtBand2 (1000) and txtBand4 (2000).
        /// </summary>
        private DataDynamics.ActiveReports.TextBox textBox9;
        private DataDynamics.ActiveReports.TextBox txtBand2;
        private DataDynamics.ActiveReports.TextBox txtBand1;
        private DataDynamics.ActiveReports.TextBox txtBand0;
        /// <summary>
        /// Field order does not follow position: line9 sits at 3.5 inches, between line4 at 3 and
        /// line5 at 4.
        /// </summary>
        private DataDynamics.ActiveReports.Line line1;
        private DataDynamics.ActiveReports.Line line2;
        private DataDynamics.ActiveReports.Line line3;
        private DataDynamics.ActiveReports.Line line4;
        private DataDynamics.ActiveReports.Line line5;
        private DataDynamics.ActiveReports.Line line6;
        private DataDynamics.ActiveReports.Line line7;
        private DataDynamics.ActiveReports.Line line8;
        private DataDynamics.ActiveReports.Line line9;
        private DataDynamics.ActiveReports.Line line10;
        private DataDynamics.ActiveReports.Line line11;
        private DataDynamics.ActiveReports.Line line12;
        /// <summary>
        /// The built-in texts such as "1K" only remain if Localize is skipped.
        /// </summary>
        private DataDynamics.ActiveReports.Label lbl200;
        private DataDynamics.ActiveReports.Label lbl500;
        private DataDynamics.ActiveReports.Label lbl1000;
        private DataDynamics.ActiveReports.Label lbl1500;
        private DataDynamics.ActiveReports.Label lbl2000;
        private DataDynamics.ActiveReports.Label lbl2500;
        private DataDynamics.ActiveReports.Label lbl3000;
        private DataDynamics.ActiveReports.Label lbl3500;
        private DataDynamics.ActiveReports.Label lbl4000;
        private DataDynamics.ActiveReports.Label lbl4500;
        private DataDynamics.ActiveReports.Label lbl5000;
        private DataDynamics.ActiveReports.Label lbl6000;
        private DataDynamics.ActiveReports.TextBox txtBand;
        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal Fitting12BandSubReport()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the labels it writes to are only created
            // there.
            Localize(this);
        }

        #endregion Constructors 

        #region Methods (2) 

        /// <summary>
        /// localize strings for text.
        /// </summary>
        /// <param name="target"></param>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            // Only the labels are translated; the band text boxes take their text from data when
            // the report is bound.
            lblBandAdjust.Text = AudiologyTranslator.GetString(AudiologyStringKeys.BandAdjustHz);

            lbl200.Text = AudiologyTranslator.GetString(AudiologyStringKeys.TwoHundredHertz);
            lbl500.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FiveHundredHertz);
            lbl1000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.OneThousandHertz);
            lbl1500.Text = AudiologyTranslator.GetString(AudiologyStringKeys.OnePointFiveThousandHertz);
            lbl2000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.TwoThousandHertz);
            lbl2500.Text = AudiologyTranslator.GetString(AudiologyStringKeys.TwoPointFiveThousandHertz);
            lbl3000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.ThreeThousandHertz);
            lbl3500.Text = AudiologyTranslator.GetString(AudiologyStringKeys.ThreePointFiveThousandHertz);
            lbl4000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FourThousandHertz);
            lbl4500.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FourPointFiveThousandHertz);
            lbl5000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FiveThousandHertz);
            lbl6000.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SixThousandHertz);
        }

        /// <summary>
        /// Release all resources used by the component.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // disposing is false on the finalizer path, so managed components are released only
            // from an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs in both cases, so the base report always releases its own resources.
            base.Dispose(disposing);
        }
        #region ActiveReport Designer generated code


        /// <summary>
        /// Lays out the row in inches. Locations come from the resource file, and Begin/EndInit
        /// wrap the property setup. The 0.25 detail height equals each line's Y2, so the dividers
        /// span the full row. The 7.5 print width equals both shapes' width on an 8.27 by 11.69
        /// page.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Fitting12BandSubReport));
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.lblBandAdjust = new DataDynamics.ActiveReports.Label();
            this.txtBand11 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand10 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand9 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand8 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand7 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand6 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand5 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand4 = new DataDynamics.ActiveReports.TextBox();
            this.textBox9 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand2 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand1 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand0 = new DataDynamics.ActiveReports.TextBox();
            this.line1 = new DataDynamics.ActiveReports.Line();
            this.line2 = new DataDynamics.ActiveReports.Line();
            this.line3 = new DataDynamics.ActiveReports.Line();
            this.line4 = new DataDynamics.ActiveReports.Line();
            this.line5 = new DataDynamics.ActiveReports.Line();
            this.line6 = new DataDynamics.ActiveReports.Line();
            this.line7 = new DataDynamics.ActiveReports.Line();
            this.line8 = new DataDynamics.ActiveReports.Line();
            this.line9 = new DataDynamics.ActiveReports.Line();
            this.line10 = new DataDynamics.ActiveReports.Line();
            this.line11 = new DataDynamics.ActiveReports.Line();
            this.line12 = new DataDynamics.ActiveReports.Line();
            this.lbl200 = new DataDynamics.ActiveReports.Label();
            this.lbl500 = new DataDynamics.ActiveReports.Label();
            this.lbl1000 = new DataDynamics.ActiveReports.Label();
            this.lbl1500 = new DataDynamics.ActiveReports.Label();
            this.lbl2000 = new DataDynamics.ActiveReports.Label();
            this.lbl2500 = new DataDynamics.ActiveReports.Label();
            this.lbl3000 = new DataDynamics.ActiveReports.Label();
            this.lbl3500 = new DataDynamics.ActiveReports.Label();
            this.lbl4000 = new DataDynamics.ActiveReports.Label();
            this.lbl4500 = new DataDynamics.ActiveReports.Label();
            this.lbl5000 = new DataDynamics.ActiveReports.Label();
            this.lbl6000 = new DataDynamics.ActiveReports.Label();
            this.txtBand = new DataDynamics.ActiveReports.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.lblBandAdjust)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl200)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand)).BeginInit();
            // 
            // detail
            // 
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape1,
            this.shape2,
            this.lblBandAdjust,
            this.txtBand11,
            this.txtBand10,
            this.txtBand9,
            this.txtBand8,
            this.txtBand7,
            this.txtBand6,
            this.txtBand5,
            this.txtBand4,
            this.textBox9,
            this.txtBand2,
            this.txtBand1,
            this.txtBand0,
            this.line1,
            this.line2,
            this.line3,
            this.line4,
            this.line5,
            this.line6,
            this.line7,
            this.line8,
            this.line9,
            this.line10,
            this.line11,
            this.line12,
            this.lbl200,
            this.lbl500,
            this.lbl1000,
            this.lbl1500,
            this.lbl2000,
            this.lbl2500,
            this.lbl3000,
            this.lbl3500,
            this.lbl4000,
            this.lbl4500,
            this.lbl5000,
            this.lbl6000,
            this.txtBand});
            this.detail.Height = 0.25F;
            this.detail.Name = "detail";
            // 
            // shape1
            // 
            this.shape1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shape1.Location = ((System.Drawing.PointF)(resources.GetObject("shape1.Location")));
            this.shape1.Name = "shape1";
            this.shape1.Size = new System.Drawing.SizeF(7.5F, 0.13F);
            // 
            // shape2
            // 
            this.shape2.Location = ((System.Drawing.PointF)(resources.GetObject("shape2.Location")));
            this.shape2.Name = "shape2";
            this.shape2.Size = new System.Drawing.SizeF(7.5F, 0.13F);
            // 
            // lblBandAdjust
            // 
            this.lblBandAdjust.Font = new System.Drawing.Font("Arial", 6F);
            this.lblBandAdjust.HyperLink = null;
            this.lblBandAdjust.Location = ((System.Drawing.PointF)(resources.GetObject("lblBandAdjust.Location")));
            this.lblBandAdjust.Name = "lblBandAdjust";
            this.lblBandAdjust.Size = new System.Drawing.SizeF(1.375F, 0.13F);
            this.lblBandAdjust.Text = "Band Adjust (Hz)";
            // 
            // txtBand11
            // 
            this.txtBand11.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand11.DataField = "ns:gainInfo[@ID = \"6000\"]/@Value";
            this.txtBand11.DistinctField = null;
            this.txtBand11.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand11.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand11.Location")));
            this.txtBand11.Name = "txtBand11";
            this.txtBand11.OutputFormat = null;
            this.txtBand11.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand11.Text = null;
            // 
            // txtBand10
            // 
            this.txtBand10.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand10.DataField = "ns:gainInfo[@ID = \"5000\"]/@Value";
            this.txtBand10.DistinctField = null;
            this.txtBand10.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand10.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand10.Location")));
            this.txtBand10.Name = "txtBand10";
            this.txtBand10.OutputFormat = null;
            this.txtBand10.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand10.Text = null;
            // 
            // txtBand9
            // 
            this.txtBand9.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand9.DataField = "ns:gainInfo[@ID = \"4500\"]/@Value";
            this.txtBand9.DistinctField = null;
            this.txtBand9.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand9.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand9.Location")));
            this.txtBand9.Name = "txtBand9";
            this.txtBand9.OutputFormat = null;
            this.txtBand9.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand9.Text = null;
            // 
            // txtBand8
            // 
            this.txtBand8.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand8.DataField = "ns:gainInfo[@ID = \"4000\"]/@Value";
            this.txtBand8.DistinctField = null;
            this.txtBand8.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand8.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand8.Location")));
            this.txtBand8.Name = "txtBand8";
            this.txtBand8.OutputFormat = null;
            this.txtBand8.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand8.Text = null;
            // 
            // txtBand7
            // 
            this.txtBand7.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand7.DataField = "ns:gainInfo[@ID = \"3500\"]/@Value";
            this.txtBand7.DistinctField = null;
            this.txtBand7.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand7.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand7.Location")));
            this.txtBand7.Name = "txtBand7";
            this.txtBand7.OutputFormat = null;
            this.txtBand7.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand7.Text = null;
            // 
            // txtBand6
            // 
            this.txtBand6.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand6.DataField = "ns:gainInfo[@ID = \"3000\"]/@Value";
            this.txtBand6.DistinctField = null;
            this.txtBand6.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand6.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand6.Location")));
            this.txtBand6.Name = "txtBand6";
            this.txtBand6.OutputFormat = null;
            this.txtBand6.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand6.Text = null;
            // 
            // txtBand5
            // 
            this.txtBand5.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand5.DataField = "ns:gainInfo[@ID = \"2500\"]/@Value";
            this.txtBand5.DistinctField = null;
            this.txtBand5.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand5.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand5.Location")));
            this.txtBand5.Name = "txtBand5";
            this.txtBand5.OutputFormat = null;
            this.txtBand5.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand5.Text = null;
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
            this.txtBand4.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand4.Text = null;
            // 
            // textBox9
            // 
            this.textBox9.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.textBox9.DataField = "ns:gainInfo[@ID = \"1500\"]/@Value";
            this.textBox9.DistinctField = null;
            this.textBox9.Font = new System.Drawing.Font("Arial", 6F);
            this.textBox9.Location = ((System.Drawing.PointF)(resources.GetObject("textBox9.Location")));
            this.textBox9.Name = "textBox9";
            this.textBox9.OutputFormat = null;
            this.textBox9.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.textBox9.Text = null;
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
            this.txtBand2.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand2.Text = null;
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
            this.txtBand1.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand1.Text = null;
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
            this.txtBand0.Size = new System.Drawing.SizeF(0.5F, 0.13F);
            this.txtBand0.Text = null;
            // 
            // line1
            // 
            this.line1.LineWeight = 1F;
            this.line1.Name = "line1";
            this.line1.X1 = 1.5F;
            this.line1.X2 = 1.5F;
            this.line1.Y1 = 0F;
            this.line1.Y2 = 0.25F;
            // 
            // line2
            // 
            this.line2.LineWeight = 1F;
            this.line2.Name = "line2";
            this.line2.X1 = 2F;
            this.line2.X2 = 2F;
            this.line2.Y1 = 0F;
            this.line2.Y2 = 0.25F;
            // 
            // line3
            // 
            this.line3.LineWeight = 1F;
            this.line3.Name = "line3";
            this.line3.X1 = 2.5F;
            this.line3.X2 = 2.5F;
            this.line3.Y1 = 0F;
            this.line3.Y2 = 0.25F;
            // 
            // line4
            // 
            this.line4.LineWeight = 1F;
            this.line4.Name = "line4";
            this.line4.X1 = 3F;
            this.line4.X2 = 3F;
            this.line4.Y1 = 0F;
            this.line4.Y2 = 0.25F;
            // 
            // line5
            // 
            this.line5.LineWeight = 1F;
            this.line5.Name = "line5";
            this.line5.X1 = 4F;
            this.line5.X2 = 4F;
            this.line5.Y1 = 0F;
            this.line5.Y2 = 0.25F;
            // 
            // line6
            // 
            this.line6.LineWeight = 1F;
            this.line6.Name = "line6";
            this.line6.X1 = 5F;
            this.line6.X2 = 5F;
            this.line6.Y1 = 0F;
            this.line6.Y2 = 0.25F;
            // 
            // line7
            // 
            this.line7.LineWeight = 1F;
            this.line7.Name = "line7";
            this.line7.X1 = 6F;
            this.line7.X2 = 6F;
            this.line7.Y1 = 0F;
            this.line7.Y2 = 0.25F;
            // 
            // line8
            // 
            this.line8.LineWeight = 1F;
            this.line8.Name = "line8";
            this.line8.X1 = 7F;
            this.line8.X2 = 7F;
            this.line8.Y1 = 0F;
            this.line8.Y2 = 0.25F;
            // 
            // line9
            // 
            this.line9.LineWeight = 1F;
            this.line9.Name = "line9";
            this.line9.X1 = 3.5F;
            this.line9.X2 = 3.5F;
            this.line9.Y1 = 0F;
            this.line9.Y2 = 0.25F;
            // 
            // line10
            // 
            this.line10.LineWeight = 1F;
            this.line10.Name = "line10";
            this.line10.X1 = 4.5F;
            this.line10.X2 = 4.5F;
            this.line10.Y1 = 0F;
            this.line10.Y2 = 0.25F;
            // 
            // line11
            // 
            this.line11.LineWeight = 1F;
            this.line11.Name = "line11";
            this.line11.X1 = 5.5F;
            this.line11.X2 = 5.5F;
            this.line11.Y1 = 0F;
            this.line11.Y2 = 0.25F;
            // 
            // line12
            // 
            this.line12.LineWeight = 1F;
            this.line12.Name = "line12";
            this.line12.X1 = 6.5F;
            this.line12.X2 = 6.5F;
            this.line12.Y1 = 0F;
            this.line12.Y2 = 0.25F;
            // 
            // lbl200
            // 
            this.lbl200.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl200.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl200.HyperLink = null;
            this.lbl200.Location = ((System.Drawing.PointF)(resources.GetObject("lbl200.Location")));
            this.lbl200.Name = "lbl200";
            this.lbl200.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl200.Text = "200";
            // 
            // lbl500
            // 
            this.lbl500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl500.HyperLink = null;
            this.lbl500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl500.Location")));
            this.lbl500.Name = "lbl500";
            this.lbl500.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl500.Text = "500";
            // 
            // lbl1000
            // 
            this.lbl1000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl1000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl1000.HyperLink = null;
            this.lbl1000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl1000.Location")));
            this.lbl1000.Name = "lbl1000";
            this.lbl1000.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl1000.Text = "1K";
            // 
            // lbl1500
            // 
            this.lbl1500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl1500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl1500.HyperLink = null;
            this.lbl1500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl1500.Location")));
            this.lbl1500.Name = "lbl1500";
            this.lbl1500.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl1500.Text = "1.5K";
            // 
            // lbl2000
            // 
            this.lbl2000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl2000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl2000.HyperLink = null;
            this.lbl2000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl2000.Location")));
            this.lbl2000.Name = "lbl2000";
            this.lbl2000.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl2000.Text = "2K";
            // 
            // lbl2500
            // 
            this.lbl2500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl2500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl2500.HyperLink = null;
            this.lbl2500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl2500.Location")));
            this.lbl2500.Name = "lbl2500";
            this.lbl2500.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl2500.Text = "2.5K";
            // 
            // lbl3000
            // 
            this.lbl3000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl3000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl3000.HyperLink = null;
            this.lbl3000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl3000.Location")));
            this.lbl3000.Name = "lbl3000";
            this.lbl3000.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl3000.Text = "3K";
            // 
            // lbl3500
            // 
            this.lbl3500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl3500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl3500.HyperLink = null;
            this.lbl3500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl3500.Location")));
            this.lbl3500.Name = "lbl3500";
            this.lbl3500.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl3500.Text = "3.5K";
            // 
            // lbl4000
            // 
            this.lbl4000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl4000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl4000.HyperLink = null;
            this.lbl4000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl4000.Location")));
            this.lbl4000.Name = "lbl4000";
            this.lbl4000.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl4000.Text = "4K";
            // 
            // lbl4500
            // 
            this.lbl4500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl4500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl4500.HyperLink = null;
            this.lbl4500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl4500.Location")));
            this.lbl4500.Name = "lbl4500";
            this.lbl4500.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl4500.Text = "4.5K";
            // 
            // lbl5000
            // 
            this.lbl5000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl5000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl5000.HyperLink = null;
            this.lbl5000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl5000.Location")));
            this.lbl5000.Name = "lbl5000";
            this.lbl5000.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl5000.Text = "5K";
            // 
            // lbl6000
            // 
            this.lbl6000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl6000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl6000.HyperLink = null;
            this.lbl6000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl6000.Location")));
            this.lbl6000.Name = "lbl6000";
            this.lbl6000.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.lbl6000.Text = "6K";
            // 
            // txtBand
            // 
            this.txtBand.DataField = "@name";
            this.txtBand.DistinctField = null;
            this.txtBand.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand.Location")));
            this.txtBand.Name = "txtBand";
            this.txtBand.OutputFormat = null;
            this.txtBand.Size = new System.Drawing.SizeF(1.375F, 0.1F);
            this.txtBand.Text = null;
            // 
            // Fitting12BandSubReport
            // 
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.detail);
            ((System.ComponentModel.ISupportInitialize)(this.lblBandAdjust)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl200)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl6000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand)).EndInit();
        }


        #endregion ActiveReport Designer generated code
        #endregion Methods 
    }
}
