/*
 * Defines a one-row sub report that shows a named gain setting across ten frequency bands. The row
 * is 0.26 high. It holds a 0.13-high header of ten frequency labels and a row of ten text boxes.
 * Each text box is bound to the `Value` of a `gainInfo` element selected by its frequency `ID`. An
 * eleventh text box shows the record's `name`. The constructor builds the layout and then
 * translates the header text.
 */
#region NameSpaces
#endregion

#region Class

using DataDynamics.ActiveReports;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
    using AudiologyTranslator = Audiology.AudiologyTranslator;

    /// <summary>
    /// Sub report showing the gain adjustment of each of the ten frequency bands.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class Fitting10BandSubReport : AutoSizingActiveReport, ILocalize
    {
        #region Data Members
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
        
        /// <summary>
        /// Background shapes, both 7.5 wide. `shape1` spans the full row height of 0.26, and
        /// `shape2` is a light grey strip 0.13 high.
        /// </summary>
        private Shape shape1;
        private Shape shape2;
        /// <summary>
        /// Column headers for the ten bands, in the same order as `txtBand0` through `txtBand9`.
        /// </summary>
        private Label lbl200;
        private Label lbl500;
        private Label lbl1000;
        private Label lbl1500;
        private Label lbl2000;
        private Label lbl2500;
        private Label lbl3000;
        private Label lbl4000;
        private Label lbl5000;
        private Label lbl6000;
        /// <summary>
        /// Caption over the name column, the same 1.375 width as `txtBand`.
        /// </summary>
        private Label lblBandAdjust;
        /// <summary>
        /// Vertical dividers drawn from y 0.26 up to 0. They sit at x 1.5, 2.25, 3, 3.375, 3.75,
        /// 4.125, 4.5, 5.25, 6 and 6.75, so the 1K to 2.5K columns are half the 0.75 width of the
        /// others.
        /// </summary>
        private Line line1;
        private Line line2;
        private Line line3;
        private Line line4;
        private Line line5;
        private Line line6;
        private Line line7;
        private Line line8;
        private Line line9;
        private Line line10;
        /// <summary>
        /// Value cells, one per band. `txtBand2` is bound to the element whose `ID` is "1000",
        /// under the "1K" header.
        /// </summary>
        private TextBox txtBand0;
        private TextBox txtBand1;
        private TextBox txtBand2;
        private TextBox txtBand3;
        private TextBox txtBand4;
        private TextBox txtBand5;
        private TextBox txtBand6;
        private TextBox txtBand7;
        private TextBox txtBand8;
        private TextBox txtBand9;
        /// <summary>
        /// Bound to the record's `name` attribute, not to a band.
        /// </summary>
        private TextBox txtBand;

        #region Constructor

        /// <summary>
        /// Creates the sub report and localizes its labels.
        /// </summary>
        internal Fitting10BandSubReport()
        {
            InitializeComponent();
            // Must follow `InitializeComponent`, because the labels it writes to are still null
            // until then.
            Localize(this);
        }
        #endregion

        /// <summary>
        /// Ignores `target` and always updates this instance. It sets only the caption and the ten
        /// headers, replacing design-time text such as "1.5K"; the bound text boxes are left
        /// unchanged.
        /// </summary>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            lblBandAdjust.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ComParam_DFGain_COMP_BandAdjustment);
            lbl200.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_200Hz);
            lbl500.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_500Hz);
            lbl1000.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_1000Hz);
            lbl1500.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_1500Hz);
            lbl2000.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_2000Hz);
            lbl2500.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_2500Hz);
            lbl3000.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_3000Hz);
            lbl4000.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_4000Hz);
            lbl5000.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_5000Hz);
            lbl6000.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SPECIAL_KEY_TEXT1_6000Hz);
        }

        #region IDisposable Support
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The component container is released only on an explicit dispose, not when called
            // from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ActiveReport Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Fitting10BandSubReport));
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.lbl200 = new DataDynamics.ActiveReports.Label();
            this.lbl500 = new DataDynamics.ActiveReports.Label();
            this.lbl1000 = new DataDynamics.ActiveReports.Label();
            this.lbl1500 = new DataDynamics.ActiveReports.Label();
            this.lbl2000 = new DataDynamics.ActiveReports.Label();
            this.lbl2500 = new DataDynamics.ActiveReports.Label();
            this.lbl3000 = new DataDynamics.ActiveReports.Label();
            this.lbl4000 = new DataDynamics.ActiveReports.Label();
            this.lbl5000 = new DataDynamics.ActiveReports.Label();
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
            this.line9 = new DataDynamics.ActiveReports.Line();
            this.line10 = new DataDynamics.ActiveReports.Line();
            this.txtBand0 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand1 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand2 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand3 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand4 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand5 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand6 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand7 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand8 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand9 = new DataDynamics.ActiveReports.TextBox();
            this.txtBand = new DataDynamics.ActiveReports.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.lbl200)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2500)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5000)).BeginInit();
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
            ((System.ComponentModel.ISupportInitialize)(this.txtBand8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand9)).BeginInit();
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
            this.lbl2500,
            this.lbl3000,
            this.lbl4000,
            this.lbl5000,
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
            this.line9,
            this.line10,
            this.txtBand0,
            this.txtBand1,
            this.txtBand2,
            this.txtBand3,
            this.txtBand4,
            this.txtBand5,
            this.txtBand6,
            this.txtBand7,
            this.txtBand8,
            this.txtBand9,
            this.txtBand});
            this.detail.Height = 0.26F;
            this.detail.Name = "detail";
            // 
            // shape1
            // 
            this.shape1.Location = ((System.Drawing.PointF)(resources.GetObject("shape1.Location")));
            this.shape1.Name = "shape1";
            this.shape1.Size = new System.Drawing.SizeF(7.5F, 0.26F);
            // 
            // shape2
            // 
            this.shape2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shape2.Location = ((System.Drawing.PointF)(resources.GetObject("shape2.Location")));
            this.shape2.Name = "shape2";
            this.shape2.Size = new System.Drawing.SizeF(7.5F, 0.13F);
            // 
            // lbl200
            // 
            this.lbl200.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl200.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl200.HyperLink = null;
            this.lbl200.Location = ((System.Drawing.PointF)(resources.GetObject("lbl200.Location")));
            this.lbl200.Name = "lbl200";
            this.lbl200.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.lbl200.Text = "200";
            // 
            // lbl500
            // 
            this.lbl500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl500.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl500.HyperLink = null;
            this.lbl500.Location = ((System.Drawing.PointF)(resources.GetObject("lbl500.Location")));
            this.lbl500.Name = "lbl500";
            this.lbl500.Size = new System.Drawing.SizeF(0.75F, 0.13F);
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
            this.lbl3000.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.lbl3000.Text = "3K";
            // 
            // lbl4000
            // 
            this.lbl4000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl4000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl4000.HyperLink = null;
            this.lbl4000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl4000.Location")));
            this.lbl4000.Name = "lbl4000";
            this.lbl4000.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.lbl4000.Text = "4K";
            // 
            // lbl5000
            // 
            this.lbl5000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl5000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl5000.HyperLink = null;
            this.lbl5000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl5000.Location")));
            this.lbl5000.Name = "lbl5000";
            this.lbl5000.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.lbl5000.Text = "5K";
            // 
            // lbl6000
            // 
            this.lbl6000.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.lbl6000.Font = new System.Drawing.Font("Arial", 6F);
            this.lbl6000.HyperLink = null;
            this.lbl6000.Location = ((System.Drawing.PointF)(resources.GetObject("lbl6000.Location")));
            this.lbl6000.Name = "lbl6000";
            this.lbl6000.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.lbl6000.Text = "6K";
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
            this.line4.X1 = 3.375F;
            this.line4.X2 = 3.375F;
            this.line4.Y1 = 0.26F;
            this.line4.Y2 = 0F;
            // 
            // line5
            // 
            this.line5.LineWeight = 1F;
            this.line5.Name = "line5";
            this.line5.X1 = 3.75F;
            this.line5.X2 = 3.75F;
            this.line5.Y1 = 0.26F;
            this.line5.Y2 = 0F;
            // 
            // line6
            // 
            this.line6.LineWeight = 1F;
            this.line6.Name = "line6";
            this.line6.X1 = 4.125F;
            this.line6.X2 = 4.125F;
            this.line6.Y1 = 0.26F;
            this.line6.Y2 = 0F;
            // 
            // line7
            // 
            this.line7.LineWeight = 1F;
            this.line7.Name = "line7";
            this.line7.X1 = 4.5F;
            this.line7.X2 = 4.5F;
            this.line7.Y1 = 0.26F;
            this.line7.Y2 = 0F;
            // 
            // line8
            // 
            this.line8.LineWeight = 1F;
            this.line8.Name = "line8";
            this.line8.X1 = 5.25F;
            this.line8.X2 = 5.25F;
            this.line8.Y1 = 0.26F;
            this.line8.Y2 = 0F;
            // 
            // line9
            // 
            this.line9.LineWeight = 1F;
            this.line9.Name = "line9";
            this.line9.X1 = 6F;
            this.line9.X2 = 6F;
            this.line9.Y1 = 0.26F;
            this.line9.Y2 = 0F;
            // 
            // line10
            // 
            this.line10.LineWeight = 1F;
            this.line10.Name = "line10";
            this.line10.X1 = 6.75F;
            this.line10.X2 = 6.75F;
            this.line10.Y1 = 0.26F;
            this.line10.Y2 = 0F;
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
            this.txtBand0.Size = new System.Drawing.SizeF(0.75F, 0.13F);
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
            this.txtBand1.Size = new System.Drawing.SizeF(0.75F, 0.13F);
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
            this.txtBand2.Size = new System.Drawing.SizeF(0.375F, 0.13F);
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
            this.txtBand3.Size = new System.Drawing.SizeF(0.375F, 0.13F);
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
            this.txtBand4.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.txtBand4.Text = null;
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
            this.txtBand5.Size = new System.Drawing.SizeF(0.375F, 0.13F);
            this.txtBand5.Text = null;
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
            this.txtBand6.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.txtBand6.Text = null;
            // 
            // txtBand7
            // 
            this.txtBand7.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand7.DataField = "ns:gainInfo[@ID = \"4000\"]/@Value";
            this.txtBand7.DistinctField = null;
            this.txtBand7.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand7.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand7.Location")));
            this.txtBand7.Name = "txtBand7";
            this.txtBand7.OutputFormat = null;
            this.txtBand7.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.txtBand7.Text = null;
            // 
            // txtBand8
            // 
            this.txtBand8.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand8.DataField = "ns:gainInfo[@ID = \"5000\"]/@Value";
            this.txtBand8.DistinctField = null;
            this.txtBand8.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand8.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand8.Location")));
            this.txtBand8.Name = "txtBand8";
            this.txtBand8.OutputFormat = null;
            this.txtBand8.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.txtBand8.Text = null;
            // 
            // txtBand9
            // 
            this.txtBand9.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
            this.txtBand9.DataField = "ns:gainInfo[@ID = \"6000\"]/@Value";
            this.txtBand9.DistinctField = null;
            this.txtBand9.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand9.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand9.Location")));
            this.txtBand9.Name = "txtBand9";
            this.txtBand9.OutputFormat = null;
            this.txtBand9.Size = new System.Drawing.SizeF(0.75F, 0.13F);
            this.txtBand9.Text = null;
            // 
            // txtBand
            // 
            this.txtBand.DataField = "@name";
            this.txtBand.DistinctField = null;
            this.txtBand.Font = new System.Drawing.Font("Arial", 6F);
            this.txtBand.Location = ((System.Drawing.PointF)(resources.GetObject("txtBand.Location")));
            this.txtBand.Name = "txtBand";
            this.txtBand.OutputFormat = null;
            this.txtBand.Size = new System.Drawing.SizeF(1.375F, 0.13F);
            this.txtBand.Text = null;
            // 
            // Fitting10BandSubReport
            // 
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5f;
            this.Sections.Add(this.detail);
            ((System.ComponentModel.ISupportInitialize)(this.lbl200)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl1500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl2500)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl3000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl4000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbl5000)).EndInit();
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
            ((System.ComponentModel.ISupportInitialize)(this.txtBand8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBand)).EndInit();
        }

        #endregion
    }
    #endregion
}
